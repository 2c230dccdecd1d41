/*
 * Runs one round of play: it resets score and HP, waits for the ready animation, spawns targets,
 * takes damage and ends the round. A round ends when the targets run out, when the last HP is
 * lost, or when Space is pressed. Each of these opens the finish screen, which is given SaveLevel
 * by name. SaveLevel stores a passed result through SequenceLoader, then shows the OK/Retry
 * buttons and sets CentralNumberController.isRetryStatus so the next plus or multiply command
 * picks menu or replay.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour {
    public bool isPlaying;
    public bool gameFinished = false;
    public AudioSource[] audio;
    
    private Graphic graphic;
    private TargetController targetController;
    private VisualEffect visualEffect;
    private SequenceLoader loader;

    // Use this for initialization
    void Start()
    {
        graphic = GetComponent<Graphic>();
        targetController = GetComponent<TargetController>();
        visualEffect = GetComponent<VisualEffect>();
        loader = GetComponent<SequenceLoader>();
        StartCoroutine(loader.InitXML());

        iTween.AudioTo(Camera.mainCamera.gameObject, 0.8F, 1F, 2F);

        CurrentLevel.score = 0;
        CurrentLevel.HP = 5;

        CurrentLevel.current.Init();
        Const.Log("GameController: Init score and level index");

        // LevelReady is passed by name; play and gesture unlocking start only from there, not from
        // Start.
        StartCoroutine(visualEffect.ReadyAnimation(gameObject, "LevelReady"));
        Const.Log("GameController: Call ready animation");
    }

    void LevelReady()
    {
        isPlaying = true;
        LoadTarget();

        // Code is read as decimal digits from units to thousands: plus, minus, multiply, rotate. A
        // digit above zero unlocks that gesture. Example: 1011 unlocks PLUS, MINUS and ROTATE but
        // not MULTIPLY.
        var code = CurrentLevel.current.Code;
        if (code % 10 > 0)
            KinectGestureController.SetUnlock("PLUS", true);
        code /= 10;

        if (code % 10 > 0)
            KinectGestureController.SetUnlock("MINUS", true);
        code /= 10;

        if (code % 10 > 0)
            KinectGestureController.SetUnlock("MULTIPLY", true);
        code /= 10;

        if (code % 10 > 0)
            KinectGestureController.SetUnlock("ROTATE", true);

        Const.Log("GameController: Load first target");
    }

    public void LoadTarget()
    {
        if (!CurrentLevel.current.HasFinished())
            StartCoroutine(targetController.SpawnTarget(gameObject));
        else
        {
            gameFinished = true;
            KinectGestureController.SetUnlockAll(false);
            StartCoroutine(visualEffect.ShowGameFinishScreen(gameObject, "SaveLevel"));
        }
    }

    public IEnumerator HitByTarget(GameObject target)
    {
        targetController.DestroyTarget(target);

        if (!gameFinished)
        {
            CurrentLevel.HP -= 1;
            // HP starts at 5, so hits leave 4..0. The background becomes hit image 5 - HP, so the
            // first hit shows 1 and the fifth shows 5. The heart named HP plus the new value is
            // removed, with its position read before Destroy.
            if (CurrentLevel.HP >= 0)
            {
                GameObject.Find("BG").renderer.material.mainTexture = Resources.Load("Art/Background/spaceship_cockpit_hit" + (5 - CurrentLevel.HP)) as Texture2D;

                StartCoroutine(visualEffect.CameraShake(0.6F, 20f, 10f));
                StartCoroutine(visualEffect.HeartBreak(GameObject.Find("HP" + CurrentLevel.HP).transform.position));
                Destroy(GameObject.Find("HP" + CurrentLevel.HP));
            }
            // Each finishing path sets gameFinished first, so later hits only destroy their
            // targets.
            if (CurrentLevel.HP <= 0)
            {
                gameFinished = true;
                KinectGestureController.SetUnlockAll(false);
                StartCoroutine(visualEffect.ShowGameFinishScreen(gameObject, "SaveLevel"));
                Const.Log(name + ": game finish, you die");
            }
            else
            {
                Const.Log(name + ": hasTargetsLeft " + targetController.hasTargetsLeft());
                if (!targetController.hasTargetsLeft())
                    LoadTarget();
            }
        }
        yield return null;
    }

    public void SaveLevel()
    {
        // Progress is stored only for a round survived with at least the level's required Score.
        // The next level is unlocked unless this is the last level or the next one is already
        // open, and the XML is then loaded again.
        if (CurrentLevel.HP > 0 && CurrentLevel.score >= CurrentLevel.current.Score)
        {
            loader.UpdateXml(CurrentLevel.levelNum, (int) CurrentLevel.score, CurrentLevel.starNum, true);
            if (CurrentLevel.levelNum != LevelInfo.levels.Length - 1 && !LevelInfo.levels[CurrentLevel.levelNum + 1].Unlocked)
            {
                loader.UpdateXml(CurrentLevel.levelNum + 1, 0, 0, true);
            }
            StartCoroutine(loader.LoadXML());
        }
        StartCoroutine(ReadyForRetry());
    }

    IEnumerator ReadyForRetry()
    {
        yield return StartCoroutine(visualEffect.PopUpOKRetryButton(0.8F));
        CentralNumberController.isRetryStatus = true;
        // These two gestures now act as the OK and Retry buttons handled by
        // CentralNumberController.
        KinectGestureController.SetUnlock("PLUS", true);
        KinectGestureController.SetUnlock("MULTIPLY", true);
    }
	
	// Update is called once per frame
	void Update () {
	    if (!gameFinished && Input.GetKeyDown(KeyCode.Space))
	    {
	        gameFinished = true;
            KinectGestureController.SetUnlockAll(false);
            StartCoroutine(visualEffect.ShowGameFinishScreen(gameObject, "SaveLevel"));
        }
	}
}
