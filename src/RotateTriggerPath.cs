using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RotateTriggerPath {
    public string name;
    public DoubleTrigger[] triggers;
    public bool isActive;
    public bool isRight;
    public int currentTrigger;
    float timer;
    /// <summary>
    /// Seconds the gesture stays active after recognition; after that a new circle must be started.
    /// </summary>
    public float activeTime = 2f;
    public string leftFuncName;
    public string rightFuncName;

    /// <summary>
    /// One candidate circle starting from a touched trigger; the first step sets its direction.
    /// </summary>
    public class TrailBlock {
        public int currentTrigger;  // current triggered trigger
        public int nextTrigger;     // the next trigger it needs to touch
        public int totalTrigger;    // total number of triggers
        public float timer;
        public float totalTime = 1f;    // total time before the gesture counts a failure

        public bool isRight;    // it moves right?
        public int currentNum = 1;   // current number of triggers that the gesture bounces
        /// <summary>
        /// With 4, the starting touch plus three neighbours in one direction completes the circle.
        /// </summary>
        public int totalNum = 4;     // total number of triggers that the gesture bounces
        public TrailBlock(int currentTrigger, int totalTrigger) {
            this.currentTrigger = currentTrigger;
            this.totalTrigger = totalTrigger;
        }
        /* retun true if it is timeout. */
        public bool TimerUpdate() {
            timer += Time.deltaTime;
            if (timer >= totalTime)
                return true;
            else
                return false;
        }
        /* return true if get the right trigger. */
        public bool TriggerUpdate(int trigger) {
            // Only the first step may go either way; later steps must follow the chosen direction.
            if (currentNum == 1) {   // previous trigger is legal
                // check if next trigger is right
                if (trigger == GetNextTrigger(currentTrigger, true)) {
                    isRight = true;
                    MoveToNext();
                } else if (trigger == GetNextTrigger(currentTrigger, false)) {
                    isRight = false;
                    MoveToNext();
                }
                // if not legal, do nothing
            } else {
                // if nextTrigger legal, move
                if (nextTrigger == trigger) {
                    MoveToNext();
                }
            }
            if (currentNum >= totalNum)
                return true;
            else
                return false;
        }
        public void MoveToNext() {
            timer = 0f;
            currentNum++;
            currentTrigger = GetNextTrigger(currentTrigger, isRight);
            nextTrigger = GetNextTrigger(currentTrigger, isRight);
        }
        /// <summary>
        /// Steps one place around the ring with wraparound, e.g. 0 to the left of 5 triggers is 4.
        /// </summary>
        public int GetNextTrigger(int current, bool isRight) {
            if (isRight) {
                current++;
                if (current >= totalTrigger)
                    current -= totalTrigger;
            } else {
                current--;
                if (current < 0)
                    current += totalTrigger;
            }
            return current;
        }
    }

    Dictionary<int, TrailBlock> trails = new Dictionary<int, TrailBlock>();

	public virtual void Start () {
	}
    
	public virtual bool Update () {
        if (!isActive) {
            // update timer and remove trails which timeout
            List<int> removeKeys = new List<int>();
            // Entries are removed after the loop because a Dictionary cannot change while it is
            // being enumerated.
            foreach (int key in trails.Keys) {
                if (trails[key].TimerUpdate()) {
                    removeKeys.Add(key);
                }
            }
            foreach (int key in removeKeys) {
                trails.Remove(key);
            }
            // check if some trigger start a new trail
            for (int i = 0; i < triggers.Length; i++) {
                DoubleTrigger trigger = triggers[i];
                if (trigger.isCheck) {
                    // trigger is consumed
                    trigger.isCheck = false;
                    // check if it falls on a previous trail's next trigger
                    foreach (TrailBlock block in trails.Values) {
                        if (block.TriggerUpdate(i)) {
                            currentTrigger = i;
                            timer = 0;
                            isActive = true;
                            Debug.Log("ACTIVE!!!!!!!!!!");
                            break;
                        }
                    }
                    // On recognition all trails are dropped and later triggers stay unchecked
                    // until the next frame.
                    if (isActive) {
                        trails.Clear();
                        break;
                    }
                    // if not, start a new trail
                    trails[i] = new TrailBlock(i, triggers.Length);
                }
            }
            return false;
        } else {
            timer += Time.deltaTime;
            if (timer >= activeTime) {
                isActive = false;
                return false;
            }
            // time not timeout. check current gesture trail
            for (int i = 0; i < triggers.Length; i++) {
                DoubleTrigger trigger = triggers[i];
                if (trigger.isCheck) {
                    trigger.isCheck = false;
                    // While active, only a touch two or three places away counts as a step, e.g.
                    // from 1 of 8 going right, 3 or 4.
                    if (i == GetNextTrigger(currentTrigger, true, 2) ||
                        i == GetNextTrigger(currentTrigger, true, 3)) {
                            isRight = true;
                            currentTrigger = i;
                            return true;
                    } else if (i == GetNextTrigger(currentTrigger, false, 2) ||
                        i == GetNextTrigger(currentTrigger, false, 3)) {
                            isRight = false;
                            currentTrigger = i;
                            return true;
                    }
                }
            }
            return false;
        }
	}
    public int GetNextTrigger(int current, bool isRight) {
        return GetNextTrigger(current, isRight, 1);
    }
    public int GetNextTrigger(int current, bool isRight, int delta) {
        if (isRight) {
            current += delta;
            // A loop, not a single subtraction, so delta may exceed the ring size.
            while (current >= triggers.Length)
                current -= triggers.Length;
        } else {
            current -= delta;
            while (current < 0)
                current += triggers.Length;
        }
        return current;
    }

    public void Activate() {
        foreach (DoubleTrigger dt in triggers) {
            dt.isReady = true;
        }
    }

    public void Reset() {
        foreach (DoubleTrigger dt in triggers) {
            dt.isReady = false;
        }
    }
}
