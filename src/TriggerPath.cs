/*
 * Recognizes an ordered sequence of TriggerObjects keyed by their order field, which must run from
 * 0 to total - 1. Start links each object's TriggerDetect callback and fills the dictionary, and
 * ActivatePath arms order 0. Update waits for the first object to be checked, then arms one object
 * at a time. It starts over if the next object is not checked within its timeLimit. After the last
 * one it sets isRecognized, and the following Update returns true once.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TriggerPath {
    public string name;
    public TriggerObject[] pathArray;
    public bool isOnTrack;
    public bool isRecognized;
    public int current;
    public int total;
    public float time;
    public string[] functionName;

    public int checkedNum;

    public Dictionary<int, TriggerObject> path = new Dictionary<int, TriggerObject>();
    
	public virtual void Start () {
        //******Setup**********//
        total = pathArray.Length;
        // A repeated order value makes Add throw; Update also needs at least two entries.
        if (pathArray.Length > 0) {
            foreach (TriggerObject to in pathArray) {
                to.td.CallBackFunc = to.CallBackFunc;
                path.Add(to.order, to);
            }
        }
	}
    
	public virtual bool Update () {
        if (isRecognized) {
            // enabled
            //found it.
            isRecognized = false;
            return true;
        }
        if (!isOnTrack) {
            // disabled
            if (path[0].isChecked) {
                path[0].isChecked = false;
                // Only the next object is armed, so touching later ones out of order has no
                // effect.
                path[1].isReady = true;
                isOnTrack = true;
                current = 0;
                time = 0;
                checkedNum = 0;
            }
        } else {
            // current is the index of the object matched last, so the one expected next is current
            // + 1.
            if (path[current + 1].isChecked) {
                // on track. found the next one.
                path[current + 1].isChecked = false;
                time = 0;
                // For example, with total 4: matching 1 moves current from 0 to 1, matching 2
                // moves it to 2, and matching 3 while current is 2 completes the sequence.
                if (current == total - 2) {
                    // current one is the last one. 
                    current = 0;
                    path[0].isReady = true;
                    isRecognized = true;
                    isOnTrack = false;
                } else {
                    // Arms the object after the one just matched, then advances current to it.
                    path[current + 2].isReady = true;   // enable next next one
                    current++;
                }
            } else if (time >= path[current + 1].timeLimit) {
                // not found current one in time. reset
                isOnTrack = false;
                path[current + 1].isReady = false;
                path[0].isReady = true;
                time = 0;
                current = 0;
                checkedNum = 0;
            } else {
                time += Time.deltaTime;
            }
        }
        return false;
	}

    /// <summary>
    /// Disarms every object, so ActivatePath is needed before the sequence can start again.
    /// </summary>
    public virtual void ResetPath() {
        path[0].isChecked = false;
        path[0].isReady = false;
        for (int i = 1; i < total; i++) {
            path[i].isChecked = false;
            path[i].isReady = false;
        }
        isOnTrack = false;
        current = 0;
        time = 0;
    }

    public virtual void ActivatePath() {
        path[0].isReady = true;
    }
}
