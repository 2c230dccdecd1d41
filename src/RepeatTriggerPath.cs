/*
 * Reports a held gesture repeatedly. Update returns true on the first frame the mode's triggers
 * are all entered, then again after each coolDownTime while they stay entered, and releasing the
 * gesture re-arms it at once. The mode is picked with isSingle taking priority over isDouble, and
 * the triggers array is used only when both are false.
 */
using UnityEngine;

[System.Serializable]
public class RepeatTriggerPath {
    public string name;
    public bool isSingle;
    public bool isDouble = true;
    public string funcName;
    public DoubleTrigger singleTrigger;
    public DoubleTrigger leftTrigger;
    public DoubleTrigger rightTrigger;
    public DoubleTrigger[] triggers;
    public float coolDownTime;
    float timer;
    bool isReady = true;

	public virtual void Start () {
	}
    
	public virtual bool Update () {
        bool isActive = false;
        if (isSingle) {
            // single trigger
            if (singleTrigger.isIn) {
                isActive = true;
            }
        } else if (isDouble) {
            // double trigger
            if (leftTrigger.isIn && rightTrigger.isIn) {
                isActive = true;
            }
        } else {
            // multi trigger
            bool isRes = true;
            // In multi mode every trigger must be entered, and an empty array counts as active.
            foreach (DoubleTrigger dt in triggers) {
                isRes = isRes && dt.isIn;
            }
            if (isRes)
                isActive = true;
        }
        if (isActive) {
            if (isReady) {
                isReady = false;
                timer = 0f;
                return true;
            }
            timer += Time.deltaTime;
            // For example, with coolDownTime 0.5 it fires on the first frame, re-arms on the frame
            // the timer reaches 0.5 (returning false), and fires again on the next active frame.
            if (timer >= coolDownTime) {
                isReady = true;
                timer = 0f;
            }
            return false;
        } else {
            isReady = true;
            timer = 0f;
            return false;
        }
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

    /// <summary>
    /// Clears isReady on the same triggers the current mode uses, which Activate sets.
    /// </summary>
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
