/*
 * Tracks one touch gesture in one of three modes: a single trigger, a left and right pair, or a
 * triggers array. Update sets isCharging from which triggers are entered right now. It returns
 * true once when all of the mode's isCheck flags are set, and clears those flags so the same
 * touches are not reported twice. Activate and Reset set or clear isReady on the triggers of the
 * active mode.
 */
using UnityEngine;

[System.Serializable]
public class SimpleTriggerPath {
    public string name;
    public bool isDouble = true;
    // only one of these two fields are avaliable
    public bool isSingle;   // single trigger
    public DoubleTrigger singleTrigger;

    // only isDouble is true, left and right avaliable
    public DoubleTrigger leftTrigger;
    public DoubleTrigger rightTrigger;

    public DoubleTrigger[] triggers;

    public bool isCharging;
    public string funcName;

	public virtual void Start () {
	}
    
	public virtual bool Update () {
        // isSingle is tested first, so it takes priority over isDouble, which defaults to true.
        if (isSingle) {
            // single trigger
            isCharging = singleTrigger.isIn;
            // update isCheck
            if (singleTrigger.isCheck) {
                singleTrigger.isCheck = false;
                Debug.Log("check");
                return true;
            }
        } else if (isDouble) {
            if (leftTrigger.isIn && rightTrigger.isIn) {
                isCharging = true;
            } else {
                isCharging = false;
            }
            // check status
            if (leftTrigger.isCheck && rightTrigger.isCheck) {
                leftTrigger.isCheck = false;
                rightTrigger.isCheck = false;
                return true;
            }
        } else {
            // Multi-trigger charging
            isCharging = true;
            int num = 0;

            bool isRes = true;
            foreach (DoubleTrigger dt in triggers) {
                if (dt.isIn)
                    num++;
                isRes = isRes && dt.isCheck;
            }
            if (num < 2)
                isCharging = false;
            // Fires only when every trigger's isCheck is set, and an empty array fires on every
            // frame.
            if (isRes) {
                foreach (DoubleTrigger dt in triggers) {
                    dt.isCheck = false;
                }
                return true;
            }
        }
        return false;
	}

    public void Activate() {
        if (isSingle) {
            singleTrigger.isReady = true;
        } else if (isDouble) {
            leftTrigger.isReady = true;
            rightTrigger.isReady = true;
        } else {
            foreach (DoubleTrigger dt in triggers) {
                dt.isReady = true;
            }
        }
    }

    public void Reset() {
        if (isSingle) {
            singleTrigger.isReady = false;
        } else if (isDouble) {
            leftTrigger.isReady = false;
            rightTrigger.isReady = false;
        } else {
            foreach (DoubleTrigger dt in triggers) {
                dt.isReady = false;
            }
        }
    }
}
