/*
 * Calls Start on each TriggerPath and then arms it. Each frame, when a path reports a finished
 * sequence, it sends functionName[checkedNum], with the path as argument, to the
 * KinectGestureController on this object. TriggerPath itself only ever sets checkedNum to 0.
 */
using UnityEngine;

public class TriggerPathManager : MonoBehaviour {
    public TriggerPath[] paths;
    KinectGestureController kgc;

    // Use this for initialization
    void Start() {
        foreach (TriggerPath path in paths) {
            path.Start();
            path.ActivatePath();
        }
        kgc = GetComponent<KinectGestureController>();
    }

    // Update is called once per frame
    void Update() {
        foreach (TriggerPath path in paths) {
            if (path.Update()) {
                // Force sending
                kgc.SendMessage(path.functionName[path.checkedNum], path, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
