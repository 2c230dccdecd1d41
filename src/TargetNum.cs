using UnityEngine;

/// <summary>
/// The component on each meteor: its slot in the wave and what a hit on it is worth.
/// </summary>
public class TargetNum : MonoBehaviour {
	public int index;
	float flightTime;
	float startTime;

	public void Init(int index, float flightTime) {
		this.index = index;
		this.flightTime = flightTime;
		startTime = Time.time;
	}

	/// <summary>
	/// 100 when just launched, falling to 0 as the time flown reaches the flight time.
	/// </summary>
	public float Score {
		get { return 100f * Mathf.Clamp01(1f - (Time.time - startTime) / flightTime); }
	}

	/// <summary>
	/// Stops the flight, so no hit message follows.
	/// </summary>
	public void DestroyTarget() {
		iTween.Stop(gameObject);
	}
}
