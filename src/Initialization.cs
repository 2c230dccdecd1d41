using UnityEngine;

public class Initialization : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Bootstrap scene that only forwards to the title scene.
		Application.LoadLevel("Title");
	}
	
	// Update is called once per frame
	void Update () {}
}
