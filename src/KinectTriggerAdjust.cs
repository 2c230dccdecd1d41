using UnityEngine;

/// <summary>
/// Rescales this object's hit zones to the player's build, using the vertical chest-to-hip distance
/// as the measure.
/// </summary>
public class KinectTriggerAdjust : MonoBehaviour {

    public Transform chest;
    public Transform hip;
    /// <summary>
    /// Must be nonzero, since the first Reset divides by it.
    /// </summary>
    public float defaultDist;
    private float currentDist;
    private float lastDist;

    private bool isStable = false;
    private bool isResetReady = false;
    private int stableCount = 0;

    // thresholds
    private float minDist = 0.25f;
    /// <summary>
    /// Measured distances outside (minDist, maxDist) never trigger a resize.
    /// </summary>
    private float maxDist = 0.53f;
    /// <summary>
    /// Also used as the minimum size change worth a resize.
    /// </summary>
    private float stableEpsilon = 0.2f;

    private int stableMaxCount = 5;


	// Use this for initialization
	void Start () {
        currentDist = defaultDist;
	}
	
	// Update is called once per frame
	void Update () {
        // Check distance
        float dist = chest.position.y - hip.position.y;

        // Check if last two frame has big change? If big, not stable due to motion.
        if (Mathf.Abs(dist - lastDist) > stableEpsilon) {
            // Only a jump of more than stableEpsilon in one frame arms a reset, so a slow drift
            // never resizes.
            isStable = false;
            isResetReady = true;
            stableCount = 0;
            Debug.Log(dist);
        }
        // Check if stable. Must be stable for some frames
        else if (!isStable) {
            stableCount++;
            if (stableCount >= stableMaxCount) {
                isStable = true;
                stableCount = 0;
            }
        }
        else if (isResetReady) {
            isResetReady = false;
            Debug.Log("near Reset " + dist);
            // if stable and near, do reset if dist is different
            if (dist < maxDist && dist > minDist && Mathf.Abs(dist - currentDist) > stableEpsilon) {
                Reset(dist);
            }
        }

        // lastDist starts at 0, so the first frame counts as a jump and arms a reset.
        lastDist = dist;
	}

    // Reset character hitbox size according to distance between chest and hip.
    void Reset(float dist) {
        Debug.Log("Reset");
        // Ratio to the current size, e.g. 0.45 / 0.36 = 1.25 scales everything up by a quarter.
        float diff = dist / currentDist;
        // GetComponentsInChildren also returns this transform, so its localPosition is scaled here
        // once with the zones.
        foreach (Transform child in transform.GetComponentsInChildren<Transform>()) {
            child.localPosition *= diff;
            // Only leaf zones are scaled; scaling parents too would compound the factor on their
            // children.
            if (child.childCount == 0)
                child.localScale *= diff;
        }
        currentDist = dist;
    }
}
