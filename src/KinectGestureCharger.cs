/*
 * Holds gestures that must be charged before they fire, one slot per group number. Register fills
 * a slot, and each Charge call for a gesture name adds the frame time to the matching slots. A
 * slot that reaches its total time sends its callback to the KinectGestureController and is
 * removed. After any slot fires, Register is ignored for 0.3 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KinectGestureCharger : MonoBehaviour {
	public class GestureBlock {
		public string gestureName;
		public int priority;
		public string callback;
		public string argument;
		public float totalTime;
		public float currentTime;

		public GestureBlock(int priority, string gestureName, string callback, string argument, float time) {
			this.priority = priority;
			this.gestureName = gestureName;
			this.callback = callback;
			this.argument = argument;
			this.totalTime = time;
		}

		/// <summary>
		/// Counts up from zero and stays true once currentTime reaches totalTime; 0.6 seconds takes
		/// about 36 frames at 60 fps.
		/// </summary>
		public bool Charge(float deltaTime) {
			currentTime += deltaTime;
			if (currentTime >= totalTime) {
				return true;
			}
			return false;
		}
	}

	KinectGestureController kgc;
	Dictionary<int, GestureBlock> chargingDic = new Dictionary<int, GestureBlock>();
	float timer = 0f;
	bool isRegisterReady = true;

	// Use this for initialization
	void Start () {
		kgc = GetComponent<KinectGestureController>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Register(int groupNum, int priority, string gestureName, string callback, string argument, float time) {
		if (!isRegisterReady) {
			return;
		}
		// A stored block holds its slot only against lower priorities: an existing priority 2
		// blocks a new priority 1, while an equal priority replaces it and charging restarts from
		// zero.
		if (chargingDic.ContainsKey(groupNum) && chargingDic[groupNum].priority > priority) {
			return;
		}
		chargingDic[groupNum] = new GestureBlock(priority, gestureName, callback, argument, time);
	}

	public void Remove(string gestureName) {
		List<int> removeList = new List<int>();
		foreach (int i in chargingDic.Keys) {
			if (chargingDic[i].gestureName == gestureName) {
				removeList.Add(i);
			}
		}
		foreach (int i in removeList) {
			chargingDic.Remove(i);
		}
	}

	void Charge(string gestureName) {
		// Keys are collected and removed after the loop because a Dictionary cannot change while
		// it is being enumerated.
		List<int> removeList = new List<int>();
		foreach (int groupNum in chargingDic.Keys) {
			if ((chargingDic[groupNum].gestureName == gestureName) && chargingDic[groupNum].Charge(Time.deltaTime) ) {
				kgc.SendMessage(chargingDic[groupNum].callback, chargingDic[groupNum].argument, SendMessageOptions.DontRequireReceiver);
				removeList.Add(groupNum);

				if (isRegisterReady) {
					isRegisterReady = false;
					StartCoroutine(RegisterCoolDown(0.3f));
				}
			}
		}
		foreach (int key in removeList) {
			chargingDic.Remove(key);
		}

	}

	private IEnumerator RegisterCoolDown(float time) {
		timer = 0;
		while (timer < time) {
			timer += Time.deltaTime;
			yield return null;
		}
		isRegisterReady = true;
	}

	public GestureBlock GetGestureBlock(int groupNum) {
		if (chargingDic.ContainsKey(groupNum)) {
			return chargingDic[groupNum];
		}
		return null;
	}
}
