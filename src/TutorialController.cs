/*
 * Runs one gesture lesson, chosen by the static tutorialType that the caller sets before loading
 * this scene. Start hooks InputHandler to the InputController and launches the matching lesson
 * coroutine; InputHandler only latches flags, which the lesson polls to step through voice clips,
 * Kinect gesture unlocks and a slide panel driven by TutorialSlide. Each lesson ends by locking
 * all gestures, fading to black and loading the menu after the rotate lesson or MainGame after the
 * others. Space skips to the same fade and load, and isLeaving stops Space from starting another
 * once either path has begun.
 */
using UnityEngine;
using System.Collections;

public class TutorialController : MonoBehaviour {
    /// <summary>
    /// Static, so the value set before a scene load is still there in Start; the rotate lesson is
    /// the default.
    /// </summary>
    public static TutorialType tutorialType = TutorialType.ROTATE;

    public enum TutorialType
    {
        ROTATE,
        PLUS,
        MINUS,
        MULTIPLY
    }

    public Texture2D[] rotateLeftTex;
    public Texture2D[] rotateRightTex;
    public Texture2D[] plusTex;
    public Texture2D[] minusTex;
    public Texture2D[] multiplyTex;
    public Texture2D[] selectTex;

    public GameObject tutorialObj;

    public AudioClip goodjob;
    public AudioClip gotit;
    public AudioClip excellent;
    public AudioClip welcome;

    public AudioClip nav0;
    public AudioClip nav1;
    public AudioClip nav2;
    public AudioClip nav3;
    public AudioClip nav4;

    public AudioClip plus1;
    public AudioClip plus2;
    public AudioClip minus1;
    public AudioClip minus2;
    public AudioClip multiply1;
    public AudioClip multiply2;



    private InputController inputController;

    /// <summary>
    /// Latched true by InputHandler and never cleared here; the lessons poll these to advance.
    /// </summary>
    private bool isRotateLeft;
    private bool isRotateRight;
    private bool isPlus;
    private bool isMinus;
    private bool isMultiply;

    private Vector3 tutorialObjScale;
    private VisualEffect visualEffect;

    /// <summary>
    /// While true, right-rotation commands are ignored, so the second rotate step cannot be passed
    /// early; RotateTutorial clears it when that step begins.
    /// </summary>
    private bool lockRight = true;

    /// <summary>
    /// Set once a fade-and-load has begun, so Space starts no second one.
    /// </summary>
    private bool isLeaving;

	// Use this for initialization
	void Start () {
        inputController = GetComponent<InputController>();
        inputController.inputEvents += InputHandler;

        // The panel's scene size is the target PopUpTutorialObj grows back to.
        tutorialObjScale = tutorialObj.transform.localScale;

        switch (tutorialType)
        {
            case TutorialType.ROTATE:
            StartCoroutine(RotateTutorial());
            break;
            case TutorialType.PLUS:
            StartCoroutine(PlusTutorial());
            break;
            case TutorialType.MINUS:
            StartCoroutine(MinusTutorial());
            break;
            case TutorialType.MULTIPLY:
            StartCoroutine(MultiplyTutorial());
            break;
        }

        // Each lesson yields once before its first action, so visualEffect is set here before any
        // lesson needs it.
        visualEffect = GetComponent<VisualEffect>();
	}



	// Update is called once per frame
	void Update () {
	    // Space starts the fade-and-load unless one is already running.
	    if(!isLeaving && Input.GetKeyDown(KeyCode.Space)){
	        StartCoroutine(skipTutorial());
	    }
	}

	IEnumerator skipTutorial(){
		isLeaving = true;
		yield return StartCoroutine(visualEffect.FadeToBlack(2f));
		// Skipping the rotate lesson leads to the menu, any other lesson to MainGame.
		if (tutorialType == TutorialType.ROTATE)
			Application.LoadLevel("menu");
		else
			Application.LoadLevel("MainGame");
	}

    void InputHandler(InputController.Command command)
    {
        switch (command)
        {
            case InputController.Command.COMMAND_RIGHT_UP:
                isRotateLeft = true;
            break;
            case InputController.Command.COMMAND_RIGHT_DOWN:
            if (!lockRight)
                isRotateRight = true;
            break;
            case InputController.Command.COMMAND_PLUS:
            isPlus = true;
            break;
            case InputController.Command.COMMAND_MINUS:
            isMinus = true;
            break;
            case InputController.Command.COMMAND_MULTIPLY:
            isMultiply = true;
            break;
        }
    }

    private IEnumerator PopUpTutorialObj(float time)
    {
        // The panel is shown from zero scale and bounces up to its saved size; the caller waits
        // out the full time.
        tutorialObj.transform.localScale = Vector3.zero;
        tutorialObj.renderer.enabled = true;
        iTween.ScaleTo(tutorialObj, iTween.Hash("scale", tutorialObjScale, "time", time, "easetype", iTween.EaseType.easeOutBounce));
        yield return new WaitForSeconds(time);
    }

    private IEnumerator ShrinkTutorialObj(float time)
    {
        iTween.ScaleTo(tutorialObj, iTween.Hash("scale", Vector3.zero, "time", time, "easetype", iTween.EaseType.easeOutExpo));
        yield return new WaitForSeconds(time);
        // Hidden only after the shrink ends, so it stays visible while collapsing.
        tutorialObj.renderer.enabled = false;
    }

    private IEnumerator RotateTutorial()
    {
        yield return null;
        audio.clip = nav0;
        audio.Play();
        // Polling isPlaying holds the lesson until the clip ends, so nav0 and nav1 play in full
        // and in order.
        while(audio.isPlaying)
            yield return null;

        audio.clip = nav1;
        audio.Play();
        while (audio.isPlaying)
            yield return null;

        // Rotation is unlocked only after the intro clips.
        KinectGestureController.SetUnlock("ROTATE", true);
        tutorialObj.GetComponent<TutorialSlide>().tutorialTex = rotateLeftTex;
        tutorialObj.renderer.material.mainTexture = rotateLeftTex[0];
        yield return StartCoroutine(PopUpTutorialObj(0.8f));
        tutorialObj.GetComponent<TutorialSlide>().StartSlideShow();

        audio.clip = nav2;
        audio.Play();

        while (!isRotateLeft) yield return null;

        // Reached once a COMMAND_RIGHT_UP has set isRotateLeft.
        audio.clip = gotit;
        audio.Play();
        yield return StartCoroutine(ShrinkTutorialObj(0.3f));

        // The left-rotate slides keep cycling through the shrink; StopSlideShow below ends that
        // loop so StartSlideShow can restart from the first right-rotate slide.
        tutorialObj.GetComponent<TutorialSlide>().tutorialTex = rotateRightTex;
        tutorialObj.renderer.material.mainTexture = rotateRightTex[0];
        tutorialObj.GetComponent<TutorialSlide>().StopSlideShow();
        yield return StartCoroutine(PopUpTutorialObj(0.8f));

        // Right rotation counts only from here, once the right-rotate slides are up.
        lockRight = false;
        tutorialObj.GetComponent<TutorialSlide>().StartSlideShow();

        audio.clip = nav3;
        audio.Play();

        while (!isRotateRight) yield return null;

        audio.clip = goodjob;
        audio.Play();
        yield return StartCoroutine(ShrinkTutorialObj(0.3f));

        tutorialObj.GetComponent<TutorialSlide>().tutorialTex = selectTex;
        tutorialObj.renderer.material.mainTexture = selectTex[0];
        tutorialObj.GetComponent<TutorialSlide>().StopSlideShow();
        yield return StartCoroutine(PopUpTutorialObj(0.8f));

        // Rotation is relocked and Plus unlocked, so only Plus can finish this lesson.
        KinectGestureController.SetUnlock("ROTATE", false);
        KinectGestureController.SetUnlock("PLUS", true);

        tutorialObj.GetComponent<TutorialSlide>().StartSlideShow();

        audio.clip = nav4;
        audio.Play();

        while (!isPlus) yield return null;

        audio.clip = excellent;
        audio.Play();
        tutorialObj.GetComponent<TutorialSlide>().StopSlideShow();
        KinectGestureController.SetUnlockAll(false);

        // Set before the fade so Space cannot start a second one during it.
        isLeaving = true;
        yield return StartCoroutine(visualEffect.FadeToBlack(2f));
        Application.LoadLevel("menu");
    }

    private IEnumerator PlusTutorial()
    {
        yield return null;
        audio.clip = plus1;
        audio.Play();

        // The half-second gap lets plus1 start before the gesture unlocks and the slides pop up.
        yield return new WaitForSeconds(0.5f);

        KinectGestureController.SetUnlock("PLUS", true);
        tutorialObj.GetComponent<TutorialSlide>().tutorialTex = plusTex;
        tutorialObj.renderer.material.mainTexture = plusTex[0];
        yield return StartCoroutine(PopUpTutorialObj(0.8f));

        tutorialObj.GetComponent<TutorialSlide>().StartSlideShow();

        while (!isPlus) yield return null;

        audio.clip = plus2;
        audio.Play();
        tutorialObj.GetComponent<TutorialSlide>().StopSlideShow();
        KinectGestureController.SetUnlockAll(false);
        // After the feedback clip starts, 5.5 s pass, then a 2 s fade, before MainGame loads.
        yield return new WaitForSeconds(5.5f);

        isLeaving = true;
        yield return StartCoroutine(visualEffect.FadeToBlack(2f));
        Application.LoadLevel("MainGame");
    }

    private IEnumerator MinusTutorial()
    {
        yield return null;
        audio.clip = minus1;
        audio.Play();

        yield return new WaitForSeconds(0.5f);

        KinectGestureController.SetUnlock("MINUS", true);
        tutorialObj.GetComponent<TutorialSlide>().tutorialTex = minusTex;
        tutorialObj.renderer.material.mainTexture = minusTex[0];
        yield return StartCoroutine(PopUpTutorialObj(0.8f));

        tutorialObj.GetComponent<TutorialSlide>().StartSlideShow();

        while (!isMinus) yield return null;

        audio.clip = minus2;
        audio.Play();

        tutorialObj.GetComponent<TutorialSlide>().StopSlideShow();
        KinectGestureController.SetUnlockAll(false);
        // Same ending as PlusTutorial: wait 5.5 s, fade 2 s, load MainGame.
        yield return new WaitForSeconds(5.5f);

        isLeaving = true;
        yield return StartCoroutine(visualEffect.FadeToBlack(2f));
        Application.LoadLevel("MainGame");
    }

    private IEnumerator MultiplyTutorial()
    {
        yield return null;
        audio.clip = multiply1;
        audio.Play();

        yield return new WaitForSeconds(0.5f);

        KinectGestureController.SetUnlock("MULTIPLY", true);
        tutorialObj.GetComponent<TutorialSlide>().tutorialTex = multiplyTex;
        tutorialObj.renderer.material.mainTexture = multiplyTex[0];
        yield return StartCoroutine(PopUpTutorialObj(0.8f));

        tutorialObj.GetComponent<TutorialSlide>().StartSlideShow();

        while (!isMultiply) yield return null;

        audio.clip = multiply2;
        audio.Play();

        tutorialObj.GetComponent<TutorialSlide>().StopSlideShow();
        KinectGestureController.SetUnlockAll(false);
        // Same ending as the other gesture lessons.
        yield return new WaitForSeconds(5.5f);

        isLeaving = true;
        yield return StartCoroutine(visualEffect.FadeToBlack(2f));
        Application.LoadLevel("MainGame");
    }
}
