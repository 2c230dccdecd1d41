/*
 * Runs the title screen: a picture flips between two gesture textures every second, Plus is
 * unlocked one frame in, and the first Plus command fades out view and music before loading the
 * tutorial scene's rotate lesson.
 */
using UnityEngine;
using System.Collections;

public class TitleController : MonoBehaviour {

    public const int OPERATOR_PLUS = 0x01;
    public const int OPERATOR_MINUS = 0x02;
    public const int OPERATOR_MULTIPLY = 0x04;
    public const int OPERATOR_ALL = 0x07;

    public Texture2D[] gesture;
    private InputController inputController;
    private bool toNextScene;
    private int i;
	// Use this for initialization
    void Start()
    {

        StartCoroutine(ChangePicture());
        StartCoroutine(UnlockGesture());
    }

    private IEnumerator UnlockGesture()
    {
        yield return null;
        KinectGestureController.SetUnlock("PLUS", true);
    }

    private IEnumerator ChangePicture()
    {
        yield return new WaitForSeconds(1f);
        // i flips between 0 and 1, so gesture needs at least two textures; the coroutine then
        // starts a fresh copy of itself to repeat forever.
        i = 1-i;
        renderer.material.mainTexture = gesture[i];
        StartCoroutine(ChangePicture());
    }
	
	// Update is called once per frame
	void Update () {
	}

    void Awake()
    {
        inputController = GetComponent<InputController>();
        // Subscribed in Awake, so input from the first frame reaches the handler.
        inputController.inputEvents += InputHandler;
    }

    void InputHandler(InputController.Command command)
    {
        switch (command)
        {
            case InputController.Command.COMMAND_PLUS:
                // toNextScene stops repeated Plus commands from starting a second transition.
                if (!toNextScene)
                {
                    toNextScene = true;
                    StartCoroutine(SwitchToNextScene());
                }
                break;
        }
    }

    private IEnumerator SwitchToNextScene()
    {
        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(iTween.Hash("amount", 1, "time", 2, "easetype", iTween.EaseType.linear));
        iTween.AudioTo(Camera.mainCamera.gameObject, 0, 1, 3);
        // Waits out the 3 s audio fade, which outlasts the 2 s screen fade.
        yield return new WaitForSeconds(3f);
        TutorialController.tutorialType = TutorialController.TutorialType.ROTATE;
        Application.LoadLevel("tutorial");
    }
}
