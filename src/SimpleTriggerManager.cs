/*
 * Registers simple paths by name and readies their triggers. Each frame it forwards every path
 * that fires to the KinectGestureController by funcName. It also sends Charge to the
 * KinectGestureCharger on every frame a path is charging, and Remove once on the frame charging
 * stops. wasCharging holds each path's charging state from the frame before.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleTriggerManager : MonoBehaviour {
    public SimpleTriggerPath[] pathArray;
    public Dictionary<string, SimpleTriggerPath> pathDic = new Dictionary<string, SimpleTriggerPath>();
    Dictionary<string, bool> wasCharging = new Dictionary<string, bool>();
    KinectGestureController kgc;
    KinectGestureCharger charger;

	// Use this for initialization
	void Start () {
        foreach (SimpleTriggerPath path in pathArray) {
            pathDic.Add(path.name, path);
            wasCharging.Add(path.name, false);
            path.Activate();
        }
        kgc = GetComponent<KinectGestureController>();
        charger = GetComponent<KinectGestureCharger>();
	}
	
	// Update is called once per frame
	void Update () {
        foreach (SimpleTriggerPath path in pathDic.Values) {
            if (path.Update()) {
                Debug.Log(path.funcName);
                kgc.SendMessage(path.funcName, path, SendMessageOptions.DontRequireReceiver);
            }
            if (path.isCharging) {
                charger.SendMessage("Charge", path.funcName, SendMessageOptions.DontRequireReceiver);
            } else if (wasCharging[path.name]) {
                charger.SendMessage("Remove", path.funcName, SendMessageOptions.DontRequireReceiver);
            }
            wasCharging[path.name] = path.isCharging;
        }
	}
}
