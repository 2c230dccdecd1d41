/*
 * Keeps a sliding window of recent bone positions, sampled each frame from the assigned
 * Transforms, and derives a smoothed velocity for each bone from that window. Start must run
 * first, because it maps bone names to indexes and sizes the velocity array. Each Update then
 * appends a snapshot and, once more than four are held, drops the oldest and recomputes the
 * velocities. The public checks look bones up by name: CheckVelocity tests the direction of
 * movement at once, while the CheckDirection methods start coroutines that poll the newest
 * snapshot's bone-to-bone vector against a target direction and message a target object when it
 * falls within the allowed angle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class KinectGestureFilter : MonoBehaviour {
    /// <summary>
    /// Describes one bone-pair test: the vector from boneStart to boneEnd must lie within angleDiff
    /// degrees of dir.
    /// </summary>
    public struct ChkDirStruct {
        public string boneStart;
        public string boneEnd;
        public Vector3 dir;
        public float angleDiff;
    }

    /// <summary>
    /// Filled in Start from each Transform's name, so two bones with the same name make Start throw
    /// on Add.
    /// </summary>
    public Dictionary<string, int> boneDic = new Dictionary<string, int>();
    public Transform[] bones;
    /// <summary>
    /// Stays all zero until the buffer first holds five snapshots; after that it is recomputed
    /// every frame.
    /// </summary>
    public Vector3[] boneVelocity;
    private int boneSize;

    /// <summary>
    /// Index 0 holds the oldest snapshot and the last index the newest; each snapshot stores one
    /// position per bone, in the order of bones.
    /// </summary>
    private List<Vector3[]> buffer = new List<Vector3[]>();
    private int bufferSize = 4;

	// Use this for initialization
	void Start () {
        boneSize = bones.Length;
        for (int i = 0; i < boneSize; i++)
            boneDic.Add(bones[i].name, i);
        boneVelocity = new Vector3[boneSize];
	}
	
	// Update is called once per frame
	void Update () {
        // A new array is made each frame so the snapshots already stored in the buffer are not
        // overwritten.
        Vector3[] positions = new Vector3[boneSize];
        for (int i = 0; i < boneSize; i++)
            positions[i] = bones[i].position;
        buffer.Add(positions);
        // Velocities are computed only once a fifth snapshot arrives; removing the oldest leaves
        // four, so later reads of index bufferSize - 1 see the newest frame.
        if (buffer.Count > bufferSize) {
            buffer.RemoveAt(0);
            int half = bufferSize / 2;
            for (int i = 0; i < boneSize; i++) {
                boneVelocity[i] = Vector3.zero;
                for (int j = 0; j < half; j++) {
                    // With half = 2 this adds snapshot 2 minus snapshot 0 and snapshot 3 minus
                    // snapshot 1, then divides by 2. For example, y positions 0, 1, 2, 3 give (2 +
                    // 2) / 2 = 2, which is movement across two frames rather than one.
                    boneVelocity[i] += buffer[j + half][i] - buffer[j][i];
                }
                boneVelocity[i] /= half;
            }
        }
	}
    //################# Gesture ################//

    /*  Check if the movement of single bone isMatch to given direction.
     *  Return true if their dot product is not negative.
     */ 
    public bool CheckVelocity(string boneName, Vector3 dir) {
        // Unknown bone names return false instead of throwing.
        if (!boneDic.ContainsKey(boneName))
            return false;
        // A non-negative dot product means the velocity is within 90 degrees of dir; a zero
        // velocity, as before the buffer fills, always passes.
        if (Vector3.Dot(boneVelocity[boneDic[boneName]], dir) >= 0f)
            return true;
        else
            return false;
    }
    /*
     *  If boneStart, boneEnd and angleDiff conform to gesture in 'time' 
     *  seconds, call the callback.
     */
    public void CheckDirection(ChkDirStruct chkDirStruct, float delayTime, float time, GameObject target, string callback, object argument) {
        CheckDirection(
                        chkDirStruct.boneStart,
                        chkDirStruct.boneEnd,
                        chkDirStruct.dir,
                        chkDirStruct.angleDiff,
                        delayTime,
                        time,
                        target,
                        callback,
                        argument);
    }
    public void CheckDirection(string boneStart,
                               string boneEnd,
                               Vector3 dir,
                               float angleDiff,
                               float delayTime,
                               float time,
                               GameObject target,
                               string callback,
                               object argument) {
        // Unknown names start no coroutine, so the callback is never sent.
        if (!boneDic.ContainsKey(boneStart) || !boneDic.ContainsKey(boneEnd))
            return;
        StartCoroutine(_checkDirection(
                        boneDic[boneStart],
                        boneDic[boneEnd],
                        dir,
                        angleDiff,
                        delayTime,
                        time,
                        target,
                        callback,
                        argument));
    }
    private IEnumerator _checkDirection(int boneStart,
                                        int boneEnd,
                                        Vector3 dir,
                                        float angleDiff,
                                        float delayTime,
                                        float time,
                                        GameObject target,
                                        string callback,
                                        object argument) {
        float timer = 0f;
        // The time window starts only after this delay, so the total wait can be up to delayTime
        // plus time.
        yield return new WaitForSeconds(delayTime);
        while (timer < time) {
            // Reads the newest snapshot, so at least four Update calls must have run first or the
            // index is out of range.
            float angle = Vector3.Angle(buffer[bufferSize - 1][boneEnd] - buffer[bufferSize - 1][boneStart], dir);
            // The first frame that matches sends the message once and ends the coroutine;
            // DontRequireReceiver avoids an error when the target has no such method.
            if (angle <= angleDiff) {
                target.SendMessage(callback, argument, SendMessageOptions.DontRequireReceiver);
                yield break;
            }
            // The timer advances after each yield, so the first check happens at timer 0, and
            // checking stops once the summed frame times reach time.
            yield return null;
            timer += Time.deltaTime;
        }
    }
    /*
     *   Two Gesture Check.
     */
    public void CheckDirectionDouble(ChkDirStruct chkDirStruct1,
                                     ChkDirStruct chkDirStruct2,
                                     float delayTime,
                                     float time,
                                     GameObject target,
                                     string callback,
                                     object argument) {
        // All four bone names must be known; otherwise nothing starts and no message is ever sent.
        if (!boneDic.ContainsKey(chkDirStruct1.boneStart) 
            || !boneDic.ContainsKey(chkDirStruct1.boneEnd) 
            || !boneDic.ContainsKey(chkDirStruct2.boneStart) 
            || !boneDic.ContainsKey(chkDirStruct2.boneEnd))
            return;
        StartCoroutine(_checkDirectionDouble(
                        chkDirStruct1,
                        chkDirStruct2,
                        delayTime,
                        time,
                        target,
                        callback,
                        argument));
    }
    private IEnumerator _checkDirectionDouble(ChkDirStruct chkDirStruct1,
                                              ChkDirStruct chkDirStruct2,
                                              float delayTime,
                                              float time,
                                              GameObject target,
                                              string callback,
                                              object argument) {
        // The names are resolved once, after the caller has checked that all of them exist.
        int boneStart1 = boneDic[chkDirStruct1.boneStart];
        int boneStart2 = boneDic[chkDirStruct2.boneStart];
        int boneEnd1 = boneDic[chkDirStruct1.boneEnd];
        int boneEnd2 = boneDic[chkDirStruct2.boneEnd];
        Vector3 dir1 = chkDirStruct1.dir;
        Vector3 dir2 = chkDirStruct2.dir;
        float angleDiff1 = chkDirStruct1.angleDiff;
        float angleDiff2 = chkDirStruct2.angleDiff;

        float timer = 0f;
        yield return new WaitForSeconds(delayTime);
        while (timer < time) {
            float angle1 = Vector3.Angle(buffer[bufferSize - 1][boneEnd1] - buffer[bufferSize - 1][boneStart1], dir1);
            float angle2 = Vector3.Angle(buffer[bufferSize - 1][boneEnd2] - buffer[bufferSize - 1][boneStart2], dir2);
            // Both pairs must match in the same frame; matching each one in a different frame does
            // not count.
            if (angle1 <= angleDiff1 && angle2 <= angleDiff2) {
                target.SendMessage(callback, argument, SendMessageOptions.DontRequireReceiver);
                yield break;
            }
            yield return null;
            timer += Time.deltaTime;
        }
    }
}
