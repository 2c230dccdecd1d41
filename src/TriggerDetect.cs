using UnityEngine;

public class TriggerDetect : MonoBehaviour {

    public delegate void SendSignal();
    public SendSignal CallBackFunc;
    public string colliderName = string.Empty;  // only detect the collider with this name

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider col) {
        // An empty colliderName accepts any collider.
        if (colliderName == string.Empty || col.gameObject.name == colliderName) {
            if (this.name == "Divide_Left_Mid") {
                Debug.Log("haha");
            }
            // Throws if nothing has set CallBackFunc before the first trigger contact.
            CallBackFunc();
        }
    }

}
