using UnityEngine;

[System.Serializable]
public class TriggerObject {
    public string name;   // Fingertip_Left, Fingertip_Right, Chest, Hip, Knee_Left, Knee_Right
    public TriggerDetect td;    // TriggerDetect object to detect when hit
    public float timeLimit;     // time limit to hit this trigger from the last
    // status getters and setters
    public bool isReady;
    public bool isChecked;
    public int order;

    public void CallBackFunc() {
        // Disarms on the first hit, so repeated contacts mark it checked only once.
        if (isReady) {
            isReady = false;
            isChecked = true;
        }
    }
}
