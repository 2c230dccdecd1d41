/*
 * Drives the level-select menu. Awake wires the component references, subscribes to input commands
 * and starts a sequence that runs the loader's XML coroutine alongside a camera dive, then shows
 * stars and score and unlocks the PLUS and ROTATE gestures. Rotation commands turn the wheel, play
 * a slide sound and animate the menu. The PLUS command, once loading has finished and the level
 * under the wheel is unlocked, dives the camera and loads a scene chosen by level number. Level
 * data comes from LevelInfo.levels, indexed by the one-based CurrentLevel.wheelNum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuNumberController : MonoBehaviour {
    /// <summary>
    /// The values are bit flags, and 7 is 1 | 2 | 4; in this class only PLUS and MINUS are
    /// compared, against level numbers.
    /// </summary>
    public const int OPERATOR_PLUS = 1;
    public const int OPERATOR_MINUS = 2;
    public const int OPERATOR_MULTIPLY = 4;
    public const int OPERATOR_ALL = 7;

    private InputController inputController;
    private MenuVisualEffect visualEffect;
    private SequenceLoader loader;

    public NumberOnWheelController wheel;

    public AudioSource audio;

    private void Awake() {
        loader = GetComponent<SequenceLoader>();
        inputController = GetComponent<InputController>();
        visualEffect = GetComponent<MenuVisualEffect>();
        // Subscribes before loading starts, so the handler checks loader.Loaded before acting on
        // the wheel.
        inputController.inputEvents += InputHandler;
        StartCoroutine(Init());

        // fade in audio
        iTween.AudioTo(Camera.mainCamera.gameObject, 1f, 1f, 2f);
    }

    IEnumerator Init() {
        // visualEffect.Init runs only after LoadLevel, including its camera dive, has finished.
        yield return StartCoroutine(LoadLevel());
        visualEffect.Init();
    }
    
    private void Update() {

    }

    private void InputHandler(InputController.Command command) {
        switch (command) {
            case InputController.Command.COMMAND_RIGHT_UP:
                if (loader.Loaded) {
                    wheel.RotateWheel(1);
                    StartCoroutine(SelectEffet(true));
                }
                break;
            case InputController.Command.COMMAND_RIGHT_DOWN:
                if (loader.Loaded) {
                    wheel.RotateWheel(-1);
                    StartCoroutine(SelectEffet(false));
                }
                break;
            case InputController.Command.COMMAND_PLUS:
                // wheelNum is one-based, so 1 is subtracted to index the levels array.
                if (loader.Loaded && LevelInfo.levels[CurrentLevel.wheelNum - 1].Unlocked) {
                    visualEffect.LockCharge();
                    StartCoroutine(DiveToLevel(CurrentLevel.wheelNum));
                }
                break;
        }
    }

    IEnumerator LoadLevel() {
        // The XML load is started without waiting; this coroutine waits only on the four-second
        // camera dive before reading the level info.
        StartCoroutine(loader.LoadXML());
        yield return StartCoroutine(visualEffect.CameraDiveFrom(4f));
        UpdateLevelInfo();

        // set rotate and unlock trigger after diving and animation
        KinectGestureController.SetUnlock("PLUS", true);
        KinectGestureController.SetUnlock("ROTATE", true);
    }

    IEnumerator SelectEffet(bool isRotateRight) {

        // play sound effect
        audio.PlayOneShot(Resources.Load("Sounds/SoundEffect/Slide") as AudioClip);

        // The menu animation is started without waiting, so the stars and score change at once
        // while the animation plays.
        StartCoroutine(visualEffect.MenuMove(CurrentLevel.wheelNum, isRotateRight, 0.5f));

        UpdateLevelInfo();
        yield break;
    }

    void UpdateLevelInfo() {
        int wheelNum = CurrentLevel.wheelNum - 1;   // index of array storing level info
        Level level = LevelInfo.levels[wheelNum];
        int star = level.Stars;
        int score = level.Score;

        // There are three star slots, Star0 to Star2, and the first star of them get the filled
        // material. For example, 2 fills Star0 and Star1 and leaves Star2 empty, and any value of
        // 3 or more fills all three.
        for (int i = 0; i < 3; i++) {
            if (i < star) {
                GameObject.Find("Star" + i.ToString()).renderer.material =
                    Resources.Load("Art/EndScreen/EndStar") as Material;
            } else {
                GameObject.Find("Star" + i.ToString()).renderer.material =
                    Resources.Load("Art/EndScreen/EndStarEmpty") as Material;
            }
        }
        GameObject.Find("ScoreTop").GetComponent<TextMesh>().text = score.ToString();
    }

    IEnumerator DiveToLevel(int levelNum) {
        // play sound effect
        audio.PlayOneShot(Resources.Load("Sounds/SoundEffect/Launch") as AudioClip);

        // fade out menu audio
        iTween.AudioTo(Camera.mainCamera.gameObject, 0f, 1f, 3f);

        // The scene switches after the 2-second dive plus 2 more seconds.
        yield return StartCoroutine(visualEffect.CameraDive(2f));
        yield return new WaitForSeconds(2f);
        CurrentLevel.current = LevelInfo.levels[levelNum - 1];
        // levelNum is one-based, while the stored levelNum is zero-based.
        CurrentLevel.levelNum = levelNum - 1;
        // Level 1 loads the instruction scene, level 2 the minus tutorial, level 5 the multiply
        // tutorial, and any other level the main game.
        if (levelNum == OPERATOR_PLUS) {
            Application.LoadLevel("instruction");
        }
        else if (levelNum == OPERATOR_MINUS) {
            TutorialController.tutorialType = TutorialController.TutorialType.MINUS;
            Application.LoadLevel("tutorial");
        }
        else if(levelNum == 5){
            TutorialController.tutorialType = TutorialController.TutorialType.MULTIPLY;
            Application.LoadLevel("tutorial");
        }
        else {
            Application.LoadLevel("MainGame");
        }
        
    }
}
