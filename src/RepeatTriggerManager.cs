/*
 * Registers each configured RepeatTriggerPath by name and readies its triggers. Each frame it
 * forwards every path whose Update reports a firing to the KinectGestureController on this object,
 * by SendMessage with the path's funcName. A duplicate path name makes Start throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class RepeatTriggerManager : MonoBehaviour {
    public RepeatTriggerPath[] pathArray;
    public Dictionary<string, RepeatTriggerPath> pathDic = new Dictionary<string, RepeatTriggerPath>();
    KinectGestureController kgc;

	// Use this for initialization
	void Start () {
        foreach (RepeatTriggerPath path in pathArray) {
            pathDic.Add(path.name, path);
            path.Activate();
        }
        kgc = GetComponent<KinectGestureController>();
	}
	
	// Update is called once per frame
	void Update () {
        foreach (RepeatTriggerPath path in pathDic.Values) {
            if (path.Update()) {
                Debug.Log(path.funcName);
                kgc.SendMessage(path.funcName, path, SendMessageOptions.DontRequireReceiver);
            }
        }
	}
}
