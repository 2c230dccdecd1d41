/*
 * Runs one wave of number targets and checks the player's results against them. SpawnTarget
 * generates the numbers, launches the targets toward the player, and shows the reference value on
 * one side with a question mark on the other. CheckResult turns a gesture into a number from that
 * reference and CurrentLevel.wheelNum. CheckResultEffect plays the effects and destroys every
 * target whose value matches. checkLock allows one check at a time, and the hit that removes the
 * last target asks GameController for the next wave.
 */
using UnityEngine;
using System.Collections;

public class TargetController : MonoBehaviour {

	GameController gameController;

	/// <summary>
	/// Three animators found by name in Awake; target i drives meteorAnim[i], so a wave must have
	/// at most three targets.
	/// </summary>
	SpriteManager[] meteorAnim;
	VisualEffect visualEffect;

	// Game status
	bool checkLock = false;
	int questionSide; // 0 left 1 right
	int currentRef;
	/// <summary>
	/// Parallel to currentTargetObject: slot i holds the value of target i, or -9999 once it is
	/// destroyed.
	/// </summary>
	int[] targetValue;
	GameObject[] currentTargetObject;

	// Use this for initialization
	void Awake () {
		meteorAnim = new SpriteManager[3];
		for (int i = 0; i < 3; i++) {
			meteorAnim[i] = GameObject.Find("MeteorAnim" + i.ToString()).GetComponent<SpriteManager>();
			meteorAnim[i].addAnimation("move", 0, 3);
			meteorAnim[i].playAnimation("move", true);
		}
		gameController = GetComponent<GameController>();
		visualEffect = GameObject.Find("MainController").GetComponent<VisualEffect>();
	}

	public IEnumerator SpawnTarget(GameObject context) {
		int type = CurrentLevel.current.GetTarget();

		Const.Log(string.Format("TargetController: Get type {0}", type.ToString()));
		Const.Log(string.Format("TargetController: Call NumberGenerator.Generate with type {0}", type.ToString()));
		NumberGenerator.TargetInfo info = NumberGenerator.Generate(type, CurrentLevel.wheelNum);

		int targetNum = info.targets.Length;
		currentTargetObject = new GameObject[targetNum];
		targetValue = new int[targetNum];
		// Counted down in Update: with currentSpeed 4 and three targets it starts at 5.5 seconds.
		CurrentLevel.hitCountdown = CurrentLevel.current.currentSpeed+targetNum * 0.5f;

		for (int i = 0; i < targetNum; i++) {
			// Targets appear half a second apart, so the side references below are written only
			// after the last one is out.
			yield return new WaitForSeconds(0.5f);
			// Initialize Target
			float x = Random.Range(-50, 50);
			// Random.Range with int arguments excludes the upper bound, so x is a whole number
			// from -50 to 49 and y from -30 to 29.
			float y = Random.Range(-30, 30);
			float z = 1000;

			Const.Log("TargetController: Instantiate target");
			GameObject target = Instantiate(Resources.Load("Prefabs/Target0"), new Vector3(x, y, z), Quaternion.Euler(-90, 0, 0)) as GameObject;
			iTween.MoveTo (target, new Vector3 (x, y, 120f), 0.5f);
			target.GetComponent<TargetNum>().Init(i, CurrentLevel.current.currentSpeed);
			Const.Log(string.Format("TargetController: treating i={0}", i));
			currentTargetObject[i] = target;

			Const.Log("TargetController: target animation");
			meteorAnim[i].animator = target;
			Const.Log(string.Format("TargetController: update target value {0}", info.targets[i]));
			target.transform.FindChild("Value").GetComponent<TextMesh>().text = info.targets[i].ToString();
			targetValue[i] = info.targets[i];
			Const.Log("TargetController: Use iTween to move the target");
			// The 0.5-second delay matches the approach tween above; the target then flies
			// linearly to the player over currentSpeed seconds and calls HitByTarget on context
			// with itself.
			iTween.MoveTo(target, iTween.Hash(
				"delay", 0.5f,
				"time", CurrentLevel.current.currentSpeed,
				"position", new Vector3(0f, 0f, 10f),
				"easetype", iTween.EaseType.linear,
				"oncomplete", "HitByTarget",
				"oncompletetarget", context,
				"oncompleteparams", target
			));
		}

		Const.Log("TargetController: update side references");
		GameObject.Find("Ref" + info.side).GetComponent<TextMesh>().text = info.reference.ToString();
		currentRef = info.reference;

		GameObject.Find("Ref" + (1-info.side)).GetComponent<TextMesh>().text = "?";
		// Ref objects are numbered 0 and 1, so 1 - side picks the other one.
		questionSide = 1 - info.side;

		yield return null;
	}

	// check visual effect and then invoke checkresult
	public void CheckResult(string gestureName) {
		Const.Log("Ready to check " + gestureName);
		if (!checkLock) {
			// The operator effect is skipped while a check runs, but the number below is still
			// computed and then refused by CheckResult(int).
			StartCoroutine(visualEffect.TriggerOperator(gestureName, 0.4f));
		}

		switch (gestureName) {
			case "Sum":
				CheckResult(currentRef + CurrentLevel.wheelNum);
				break;
			case "Minus":
				// Reference 3 on the right with wheelNum 8 gives 8 - 3 = 5; reference 8 on the
				// left with wheelNum 3 gives 8 - 3 = 5. Names other than the three cases compute
				// nothing.
				if (questionSide == 0) {
					CheckResult(CurrentLevel.wheelNum - currentRef);
				} else if (questionSide == 1) {
					CheckResult(currentRef - CurrentLevel.wheelNum);
				} else {
					Debug.LogError("questionSide value is not correct");
				}
				break;
			case "Multiply":
				CheckResult(CurrentLevel.wheelNum * currentRef);
				break;

		}
	}

	// really check the result
	public void CheckResult(int num) {
		if (checkLock) {
			return;
		}
		StartCoroutine(CheckResultEffect(num));
		
	}

	private IEnumerator CheckResultEffect(int num) {
		// Held until the coroutine ends, so gestures that arrive during the effects are ignored.
		checkLock = true;
		GameObject.Find("Audio2").GetComponent<AudioSource>().PlayOneShot(Resources.Load("Sounds/SoundEffect/LaserReady") as AudioClip);
		// effect
		yield return StartCoroutine(visualEffect.NumberCombineMove(CurrentLevel.wheelNum, questionSide, 0.4f));
		yield return StartCoroutine(visualEffect.GenerateEffect(num, 0.5f));

		GameObject.Find("Audio1").GetComponent<AudioSource>().PlayOneShot(Resources.Load("Sounds/SoundEffect/LaserShoot") as AudioClip);
		bool isDestroy = false;
		// Every target with the matching value is hit, not just the first; destroyed slots hold
		// -9999 and normally no longer match.
		for (int i=0; i<targetValue.Length; i++) {
			if (targetValue[i] == num) {
				Const.Log("TargetController: Number matches, call DestroyNum function");
				if (DestroyNum(i)) {
					isDestroy = true;
				}
			}
		}
		if (!isDestroy) {
			yield return new WaitForSeconds(1f);
			GameObject.Find("Ref" + questionSide).GetComponent<TextMesh>().text = "?";
		}

		checkLock = false;
	}

	public bool hasTargetsLeft() {
		bool hasTarget = false;
		for (int i=0; i<targetValue.Length; i++) {
			if (currentTargetObject[i] != null) {
				hasTarget = true;
				break;
			}
		}
		return hasTarget;
	}

	public bool DestroyNum(int index) {
		if (currentTargetObject[index] != null) {
			int score = (int)(currentTargetObject[index].GetComponent<TargetNum>().Score);
			StartCoroutine(HitNum(currentTargetObject[index], score));
			return true;
		} else {
			Debug.LogError("Try to destroy empty target object");
		}
		return false;
		
	}

	private IEnumerator HitNum(GameObject target, int score) {
		// Copied before DestroyTarget destroys the object, because the particle effect below still
		// needs the position.
		Vector3 pos = target.transform.position;
		yield return StartCoroutine(visualEffect.Shoot(target, 0.3f));
		DestroyTarget(target);
		// Checked right after this target is cleared, so only the hit that empties the last slot
		// sees true.
		bool wasLast = !hasTargetsLeft();

		yield return StartCoroutine(visualEffect.ProjectileParticlesToCombo(pos, 0.8f));

		GameObject.Find("Audio2").GetComponent<AudioSource>().PlayOneShot(Resources.Load("Sounds/SoundEffect/GainPoints") as AudioClip);

		// The hit that removed the last target loads the next wave, before the score animation starts.
		if (wasLast) {
			gameController.LoadTarget();
		}
		StartCoroutine(AddScore(score, 0.5f));

	}

	public void DestroyTarget(GameObject target) {
		int index = target.GetComponent<TargetNum>().index;
		// The null check makes a repeat call for an already cleared index do nothing.
		if (currentTargetObject[index] != null)
		{
			Const.Log(name + ": Destroy target" + index);
			targetValue[index] = -9999;
			target.GetComponent<TargetNum>().DestroyTarget();
			Destroy(currentTargetObject[index]);
			currentTargetObject[index] = null;
			Destroy(target);
		}
	}

	private IEnumerator AddScore(int score, float length) {
		float timer = 0f;
		// Accumulates in a float because per-frame increments are fractional; only the whole points
		// not yet added go to the score, so animations running at once add up, and the final total
		// can fall a little short of the full amount.
		float temp = 0f;
		int added = 0;
		while (timer < length) {
			// Score 100 over 0.5 seconds at 0.02-second frames adds 4 points a frame.
			temp += (score * Time.deltaTime/length);
			CurrentLevel.score += (int)temp - added;
			added = (int)temp;
			timer += Time.deltaTime;
			yield return null;
		}
	}

	void Update() {
		if (gameController.isPlaying && !gameController.gameFinished) {
			// Outside play the countdown is held at 0.
			CurrentLevel.hitCountdown -= Time.deltaTime ;
		} else {
			CurrentLevel.hitCountdown = 0;
		}
	}
}
