/*
 * Polls every configured DoubleTriggerPath each frame and turns its true/false result into
 * one-shot messages to the KinectGestureController on the same object: the start message on the
 * frame a path turns true, the end message on the frame it turns false.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoubleTriggerManager : MonoBehaviour {

	public DoubleTriggerPath[] pathArray;
	KinectGestureController kgc;
	
	public Dictionary<string, DoubleTriggerPath> pathDic = new Dictionary<string, DoubleTriggerPath>();
	public Dictionary<string, bool> pathStatus = new Dictionary<string, bool>();

	// Use this for initialization
	void Start () {
		foreach (DoubleTriggerPath tp in pathArray) {
			// Paths are keyed by name, so two paths with the same name make Add throw during
			// Start.
			pathDic.Add(tp.name, tp);
			pathStatus.Add(tp.name, false);
		}
		kgc = GetComponent<KinectGestureController>();
	}
	
	// Update is called once per frame
	void Update () {

		foreach (DoubleTriggerPath tp in pathDic.Values) {
			if (tp.Update(Time.deltaTime)) {
				if (!pathStatus[tp.name]) {
					pathStatus[tp.name] = true;
					kgc.SendMessage(tp.startFuncName, tp, SendMessageOptions.DontRequireReceiver);
				}
			} else {
				if (pathStatus[tp.name]) {
					pathStatus[tp.name] = false;
					kgc.SendMessage(tp.endFuncName, tp, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
