/*
 * Drives the level-select menu's visuals: a set of per-level card objects built by Init, a
 * charging bar that tracks a held Plus gesture, and tweened transitions for switching cards,
 * moving the level number and diving the camera in or out. Init must run after LevelInfo.levels is
 * filled and before MenuMove, since it builds the card array from the level table. Level numbers
 * passed in are one-based and become zero-based indices into levelTex, the card array and
 * LevelInfo.levels. Each coroutine waits out its own tween time so a caller can yield on it.
 */
using UnityEngine;
using System.Collections;

public class MenuVisualEffect : MonoBehaviour {
    public GameObject levelNumObj;
    public GameObject refPrefab;
    public GameObject refOrigin;
    public KinectGestureCharger kgc;
    /// <summary>
    /// Last gesture block read from kgc slot 0, refreshed each frame while charging is allowed.
    /// </summary>
    private KinectGestureCharger.GestureBlock gb;
    public GameObject chargingBar;
    public GameObject diveGoal;
    public GameObject levelPrefab;
    public Texture2D[] levelTex;
    public GameObject levelObj;
    public GameObject leftArrow;
    public GameObject rightArrow;

    /// <summary>
    /// Set by LockCharge; once true, Update stops touching the bar, and nothing in this class
    /// clears it.
    /// </summary>
    private bool chargeLock = false;

    /// <summary>
    /// Card objects, one per level texture, shown only as the moving pair during MenuMove; levelObj
    /// is the card shown at rest.
    /// </summary>
    private GameObject[] levels;
    private int levelNum;

    private bool hasInit = false;

	// Use this for initialization
	void Start () {
	}

    public void Init()
    {
        // The card count comes from levelTex, so LevelInfo.levels must hold at least as many
        // entries or the unlock check below goes out of range.
        levelNum = levelTex.Length;
        levels = new GameObject[levelNum];

        for (int i = 0; i < levelNum; i++)
        {
            levels[i] = Instantiate(levelPrefab) as GameObject;
            // Cards start hidden; MenuMove shows them only for the length of a switch.
            levels[i].renderer.enabled = false;
            if (LevelInfo.levels[i].Unlocked == false)
            {
                levels[i].renderer.material.mainTexture = Resources.Load("Art/Menu/level_locked") as Texture2D;
            }
            else
            {
                levels[i].renderer.material.mainTexture = levelTex[i];
            }
        }

        hasInit = true;
    }

	// Update is called once per frame
	void Update () {
        // wheelNum is one-based, so wheel 1 checks LevelInfo.levels[0]; a locked level never shows
        // charge progress.
        if (hasInit && chargeLock == false && LevelInfo.levels[CurrentLevel.wheelNum-1].Unlocked == true)
        {
            gb = kgc.GetGestureBlock(0);
            if (gb != null && gb.gestureName == "Plus")
            {
                // Bar width is the fraction of the hold completed, clamped to 0..1: 1.5 of 3
                // seconds gives a half-width bar, and any overrun stays at full width.
                float v = Mathf.Clamp01(gb.currentTime / gb.totalTime);
                chargingBar.GetComponentInChildren<Renderer>().enabled = true;
                chargingBar.transform.localScale = new Vector3(v, 1f, 1f);
            }
            else
            {
                // Any other gesture, or none, hides the bar and collapses it so the next charge
                // grows from zero.
                chargingBar.GetComponentInChildren<Renderer>().enabled = false;
                chargingBar.transform.localScale = new Vector3(0f, 1f, 1f);
            }
        }
	}

    public void LockCharge()
    {
        // Freezes the bar full; Update's chargeLock test then leaves it untouched.
        chargeLock = true;
        chargingBar.GetComponentInChildren<Renderer>().enabled = true;
        chargingBar.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public IEnumerator NumberMove(int targetNum, float time)
    {
        // The flying number is a copy spawned at refOrigin with its transform, and it starts fully
        // transparent.
        GameObject movingNum = Instantiate(refPrefab, refOrigin.transform.position, refOrigin.transform.rotation) as GameObject;
        movingNum.transform.localScale = refOrigin.transform.localScale;
        movingNum.GetComponent<TextMesh>().text = targetNum.ToString();

        Color initColor = movingNum.renderer.material.color;
        initColor.a = 0;
        movingNum.renderer.material.color = initColor;

        // Blanking the real label while the copy travels keeps two numbers from showing at once;
        // the label gets its new text only after the wait.
        levelNumObj.GetComponent<TextMesh>().text = string.Empty;

        iTween.MoveTo(movingNum, iTween.Hash("position", levelNumObj.transform.position, "time", time,
                                             "easetype", iTween.EaseType.linear));
        iTween.ScaleTo(movingNum, iTween.Hash("scale", levelNumObj.transform.localScale, "time", time,
                                              "easetype", iTween.EaseType.linear));
        iTween.FadeTo(movingNum, iTween.Hash("alpha", 1, "time", time, "easetype", iTween.EaseType.easeOutCubic));

        yield return new WaitForSeconds(time);
        levelNumObj.GetComponent<TextMesh>().text = targetNum.ToString();

        // The copy is not yielded on here; it fades out over 0.2 s in its own coroutine after the
        // label takes over.
        StartCoroutine(DestroyMovingNum(movingNum, 0.2f));
    }

    private IEnumerator DestroyMovingNum(GameObject numObj, float time)
    {
        iTween.FadeTo(numObj, iTween.Hash("amount", 0, "time", time, "easetype", iTween.EaseType.easeInQuad));
        yield return new WaitForSeconds(time);
        // Unity's null test is also true for an object already destroyed, so this skips a second
        // Destroy.
        if (numObj != null)
            Destroy(numObj);
    }

    public IEnumerator CameraDive(float time)
    {
        // The camera moves to diveGoal over time while a black overlay fades in from time/6 for
        // two-thirds of time, so the fade ends at 5/6 of time; with time 3 it runs from 0.5 s to
        // 2.5 s. The coroutine returns then, while the move still has its last sixth to go.
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", diveGoal.transform.position, "time", time, 
                                                          "easetype", iTween.EaseType.easeInOutQuad));

        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(iTween.Hash("amount", 1, "delay", time/6f, "time", time/3f*2f, "easetype", iTween.EaseType.linear));

        yield return new WaitForSeconds(time/6f*5f);
    }

    public IEnumerator CameraDiveFrom(float time)
    {
        // Reverse of CameraDive: the camera starts at diveGoal and returns to its current position
        // while the overlay fades from black with the same timing, and the coroutine again returns
        // at 5/6 of time.
        iTween.MoveFrom(Camera.main.gameObject, iTween.Hash("position", diveGoal.transform.position, "time", time,
                                                          "easetype", iTween.EaseType.easeInOutQuad));

        iTween.CameraFadeAdd();
        iTween.CameraFadeFrom(iTween.Hash("amount", 1, "delay", time / 6f, "time", time / 3f * 2f, "easetype", iTween.EaseType.linear));

        yield return new WaitForSeconds(time / 6f * 5f);
    }

    public IEnumerator MenuMove(int targetNum, bool isRotateRight, float time)
    {
        Debug.Log(targetNum);

        // targetNum is one-based, so the incoming card is levels[targetNum-1].
        GameObject target = levels[targetNum-1];
        GameObject previous;
        Vector3 previousNextPos;

        if (isRotateRight)
        {
            // Rotating right, the outgoing card is the level after the target, the target enters
            // from the left arrow and the outgoing card leaves toward the right; with 3 levels and
            // targetNum 1 this is index 1, while rotating left wraps to index 2.
            previous = levels[GetNextNumber(targetNum-1, true)];
            target.transform.position = leftArrow.transform.position;
            previousNextPos = rightArrow.transform.position;
        }
        else
        {
            previous = levels[GetNextNumber(targetNum-1, false)];
            target.transform.position = rightArrow.transform.position;
            previousNextPos = leftArrow.transform.position;
        }

        Vector3 targetNextPos = levelObj.transform.position;

        // set previous level to main position
        previous.transform.position = levelObj.transform.position;
        // The outgoing card takes the resting card's exact place, size and full opacity, so
        // nothing visibly jumps when levelObj is hidden next.
        previous.transform.localScale = levelObj.transform.localScale;
        previous.renderer.material.color = new Color(1, 1, 1, 1);
        previous.renderer.enabled = true;

        // hide current level
        levelObj.renderer.enabled = false;

        // levelObj is retextured while hidden, so when it reappears at the end it already shows
        // the target level, or the locked art if that level is locked.
        if (LevelInfo.levels[targetNum - 1].Unlocked == false)
        {
            levelObj.renderer.material.mainTexture = Resources.Load("Art/Menu/level_locked") as Texture2D;
        }
        else
        {
            levelObj.renderer.material.mainTexture = levelTex[targetNum - 1];
        }

        // The incoming card grows from zero scale and full transparency to the resting card's
        // scale and position, while the outgoing one shrinks, fades and slides to the other arrow.
        target.transform.localScale = new Vector3(0f, 0f, 0f);
        target.renderer.material.color = new Color(1f, 1f, 1f, 0f);
        target.renderer.enabled = true;

        iTween.MoveTo(target, iTween.Hash("position", targetNextPos, "time", time, "easetype", iTween.EaseType.easeOutCubic));
        iTween.ScaleTo(target, iTween.Hash("scale", levelObj.transform.localScale, "time", time, "easetype", iTween.EaseType.easeOutCubic));
        iTween.FadeTo(target, iTween.Hash("alpha", 1, "time", time, "easetype", iTween.EaseType.easeOutCubic));

        iTween.MoveTo(previous, iTween.Hash("position", previousNextPos, "time", time, "easetype", iTween.EaseType.easeOutCubic));
        iTween.ScaleTo(previous, iTween.Hash("scale", Vector3.zero, "time", time, "easetype", iTween.EaseType.easeOutCubic));
        iTween.FadeTo(previous, iTween.Hash("alpha", 0, "time", time, "easetype", iTween.EaseType.easeOutCubic));

        yield return new WaitForSeconds(time);
        // After the tweens the resting card is shown again and both moving cards hidden, so only
        // levelObj is visible between switches.
        levelObj.renderer.enabled = true;
        target.renderer.enabled = false;
        previous.renderer.enabled = false;
    }

    /// <summary>
    /// Steps a zero-based index forward or back with wraparound via Mathf.Repeat: with 4 levels, 3
    /// forward gives 0 and 0 back gives 3.
    /// </summary>
    private int GetNextNumber(int current, bool isNext)
    {
        if (isNext)
            return (int)Mathf.Repeat(current + 1, levelNum);
        else
            return (int)Mathf.Repeat(current - 1, levelNum);
    }
}
