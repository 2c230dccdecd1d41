/*
 * Copies the level score and hit countdown into text meshes each frame, and offers a coroutine
 * that waits three seconds plus a frame, then messages the caller.
 */
using UnityEngine;
using System.Collections;

public class Graphic : MonoBehaviour {
	
	public TextMesh score;
	public TextMesh comboText;
	public TextMesh combo;
	public TextMesh time;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		score.text = CurrentLevel.score + string.Empty;
		// Rounded up, so 2.3 seconds left shows as 3.
		time.text = Mathf.CeilToInt(CurrentLevel.hitCountdown) + string.Empty;
	}

	public IEnumerator ReadyAnimation(GameObject source, string onFinish ) {
		yield return new WaitForSeconds(3f);
		yield return null;
		source.SendMessage(onFinish);
	}
}
