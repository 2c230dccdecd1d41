/*
 * Turns input commands into wheel turns, answer checks and end-of-round choices. Start subscribes
 * InputHandler to the sibling InputController's event. Turn commands rotate the wheel one step
 * with a slide sound, and operator commands ask the TargetController to check a Sum, Minus or
 * Multiply answer. After GameController sets isRetryStatus at the end of a round, plus goes back
 * to the menu and multiply replays the level, each after fading the music and the screen.
 */
using UnityEngine;
using System.Collections;

public class CentralNumberController : MonoBehaviour {
    /// <summary>
    /// Static, so it outlives the scene reload done by Retry; Start resets it for the new round.
    /// </summary>
    public static bool isRetryStatus = false;

    /// <summary>
    /// Operator values are single bits so they can be combined into a mask; OPERATOR_ALL is 1 | 2 |
    /// 4.
    /// </summary>
    public const int OPERATOR_PLUS = 1;
    public const int OPERATOR_MINUS = 2;
    public const int OPERATOR_MULTIPLY = 4;
    public const int OPERATOR_ALL = 7;
 
    private InputController inputController;
    private TargetController targetController;
    private VisualEffect visualEffect;
    public NumberOnWheelController wheel;

    void Start() {
        targetController = GetComponent<TargetController>();
        inputController = GetComponent<InputController>();
        inputController.inputEvents += InputHandler;
        
        isRetryStatus = false;

        visualEffect = GetComponent<VisualEffect>();
    }
	
	void Update () {
	
	}

    void InputHandler(InputController.Command command)
    {
        switch (command)
        {
            case InputController.Command.COMMAND_RIGHT_UP:
                GameObject.Find("Audio0").GetComponent<AudioSource>().PlayOneShot(Resources.Load("Sounds/SoundEffect/Slide") as AudioClip);
                wheel.RotateWheel(1);
                break;

            case InputController.Command.COMMAND_RIGHT_DOWN:
                GameObject.Find("Audio0").GetComponent<AudioSource>().PlayOneShot(Resources.Load("Sounds/SoundEffect/Slide") as AudioClip);
                wheel.RotateWheel(-1);
                break;

            case InputController.Command.COMMAND_PLUS:
                if (!isRetryStatus)
                    targetController.CheckResult("Sum");
                else
                {
                    visualEffect.LockCharge(true);
                    StartCoroutine(BackMenu());
                }
                break;

            case InputController.Command.COMMAND_MINUS:
                targetController.CheckResult("Minus");
                break;

            case InputController.Command.COMMAND_MULTIPLY:
                if (!isRetryStatus)
                    targetController.CheckResult("Multiply");
                else
                {
                    visualEffect.LockCharge(false);
                    StartCoroutine(Retry());
                }
                break;

            default:
                break;
        }
    }

    IEnumerator Retry()
    {
        // Fades the main camera's audio to volume 0 at pitch 1 over one second. The scene loads
        // only after the fade-to-black coroutine has finished.
        iTween.AudioTo(Camera.mainCamera.gameObject, 0F, 1F, 1F);
        yield return StartCoroutine(visualEffect.FadeToBlack(1F));
        // A saved round reloads the level list, so the replay takes its level, with the new best, from it.
        CurrentLevel.current = LevelInfo.levels[CurrentLevel.levelNum];
        Application.LoadLevel(Application.loadedLevel);
    }

    IEnumerator BackMenu()
    {
        iTween.AudioTo(Camera.mainCamera.gameObject, 0F, 1F, 1F);
        yield return StartCoroutine(visualEffect.FadeToBlack(1F));
        Application.LoadLevel("menu");
    }
}
