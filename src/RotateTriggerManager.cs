/*
 * Registers rotate paths by name and readies their triggers. Each frame it sends the path's
 * rightFuncName or leftFuncName, according to its isRight, to the KinectGestureController when
 * that path reports a step. A single canRotate flag shared by all paths blocks further sends for
 * 0.15 seconds after any send.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RotateTriggerManager : MonoBehaviour {

    public RotateTriggerPath[] pathArray;
    public Dictionary<string, RotateTriggerPath> pathDic = new Dictionary<string, RotateTriggerPath>();
    KinectGestureController kgc;
    bool canRotate = true;

	// Use this for initialization
	void Start () {
        foreach (RotateTriggerPath path in pathArray) {
            pathDic.Add(path.name, path);
            path.Activate();
        }
        kgc = GetComponent<KinectGestureController>();
	}
	
	// Update is called once per frame
	void Update () {
        foreach (RotateTriggerPath path in pathDic.Values) {
            // path.Update is called before canRotate is tested, so each path's tracking keeps
            // advancing during the cool-down, and a step reported then is dropped.
            if (path.Update() && canRotate) {
                if (path.isRight) {
                    Debug.Log(path.rightFuncName);
                    kgc.SendMessage(path.rightFuncName, path, SendMessageOptions.DontRequireReceiver);
                } else {
                    Debug.Log(path.leftFuncName);
                    kgc.SendMessage(path.leftFuncName, path, SendMessageOptions.DontRequireReceiver);
                }
                // restrict next rotate trigger immediately
                canRotate = false;
                // Later paths in the same loop already see canRotate as false, so at most one
                // message goes out per frame.
                StartCoroutine(RotateCoolDown(0.15f));
            }
        }
	}

    // cool down time of the rotate trigger
    IEnumerator RotateCoolDown(float time) {
        yield return new WaitForSeconds(time);
        canRotate = true;
    }

}
