/*
 * Records whether a matching collider is inside this trigger volume, and ignores all contacts
 * until isReady is set.
 */
using UnityEngine;

[System.Serializable]
public class DoubleTrigger : MonoBehaviour {

	public bool isReady;
	/// <summary>
	/// Set on entry and cleared on exit; DoubleTriggerPath.TimerCheck also clears it when a swipe
	/// window closes.
	/// </summary>
	public bool isCheck;
	public bool isIn;
	public string colliderName = string.Empty;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider col) {
		if (isReady) {
			// An empty colliderName accepts any collider; otherwise the object name must match
			// exactly.
			if ((colliderName == string.Empty) || (col.gameObject.name == colliderName)) {
				isCheck = true;
			}
		}
	}
	
	void OnTriggerExit(Collider col) {
		if (isReady) {
			if ((colliderName == string.Empty) || (col.gameObject.name == colliderName)) {
				isCheck = false;
				isIn = false;
			}
		}
	}
	
	void OnTriggerStay(Collider col) {
		if (isReady) {
			if ((colliderName == string.Empty) || (col.gameObject.name == colliderName)) {
				isIn = true;
			}
		}
	}
}
