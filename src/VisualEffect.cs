/*
 * Drives the on-screen feedback for a gesture-driven arithmetic round. Each frame it reads the
 * first gesture block from kgc and turns its charge progress into the operator and charging bars,
 * or into the OK and retry bars while CentralNumberController.isRetryStatus is set. Other objects
 * start the public coroutines to play one-off effects: lightning shots, number and operator
 * flights, camera dives, the ready/go intro and the end screen. ReadyAnimation and
 * ShowGameFinishScreen report back by sending the onFinish message to the given source. Many
 * effects find scene objects by name, so objects such as Ref0, Ref1, EndScreen, EndScore, EndStar0
 * and Audio2 must exist in the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VisualEffect : MonoBehaviour {
	public GameObject diveGoal = null;
	public GameObject hitParticlePrefab = null;
	public GameObject comboBurstParticlePrefab = null;
	public GameObject combo = null;
	public GameObject numberPrefab = null;
	public NumberOnWheelController wheelLeft = null;
	public NumberOnWheelController wheelRight = null;
	public GameObject operatorPoint = null;
	public GameObject lightningPrefeb = null;
	public GameObject generateParticlePrefab = null;

	public KinectGestureCharger kgc;
	/// <summary>
	/// Latest gesture block read from kgc; a null block makes Update hide the bars of the current
	/// branch.
	/// </summary>
	KinectGestureCharger.GestureBlock gb;
	/// <summary>
	/// Name of the gesture whose textures are on screen, so textures are only swapped when the
	/// gesture changes; cleared when no gesture is present.
	/// </summary>
	string lastGestureName;
	Vector3 chargingStartPos;
	Vector3 chargingEndPos;
	public GameObject chargingStart;
	public GameObject chargingEnd;

	Material trailMat;

	public GameObject operatorObj;
	public GameObject burstLight;
	public GameObject refOrigin;
	public GameObject operatorOrigin;
	public GameObject refPrefab;
	public GameObject operatorPrefab;

	public Material opMatGreen;
	public Material opMatBlue;
	public Material opMatRed;
	public Material opMatLight;

	public GameObject chargingBG;
	public GameObject chargingBar;

	public Texture2D plusTex;
	public Texture2D minusTex;
	public Texture2D multiplyTex;
	public Texture2D plusBG;
	public Texture2D minusBG;
	public Texture2D multiplyBG;

	public Texture2D lockTexBG;

	public GameObject operatorSign;
	public GameObject operatorSignBG;

	public GameObject heartParticlePrefab;
	public GameObject explodeParticlePrefab;
	public GameObject lightningPrefebLight;

	public GameObject okBG;
	public GameObject okCharge;
	public GameObject retryBG;
	public GameObject retryCharge;

	public GameObject operatorBar;

	public Texture2D opPlusTex;
	public Texture2D opMinusTex;
	public Texture2D opMultiplyTex;

	public GameObject readyGoAudio;

	/// <summary>
	/// Set by LockCharge; while true, the retry branch of Update leaves the OK and retry bars as
	/// they are. Nothing in this class clears it.
	/// </summary>
	bool chargeLock;

	// Use this for initialization
	void Start () 
	{
		// The trail material is loaded once here for ProjectileParticlesToCombo. Clearing
		// isRetryStatus makes Update start in the operator-charging branch.
		trailMat = Resources.Load("Materials/TrailMat") as Material;
		chargingStartPos = chargingStart.transform.position;
		chargingEndPos = chargingEnd.transform.position;
		CentralNumberController.isRetryStatus = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (CentralNumberController.isRetryStatus)
		{
			if (!chargeLock)
			{
				// Only Plus and Multiply fill a bar: Plus fills OK and Multiply fills retry. The
				// other bar is hidden and emptied so only one shows; any other gesture name leaves
				// both bars unchanged.
				gb = kgc.GetGestureBlock(0);
				if(gb != null)
				{
					switch(gb.gestureName)
					{
					case "Plus":
					{
						// The fill is elapsed time over total charge time, clamped to 0..1 and
						// used as the x scale; 0.6 s of a 1.2 s charge gives half width.
						float rate = Mathf.Clamp01(gb.currentTime/gb.totalTime);
						okCharge.GetComponentInChildren<Renderer>().enabled = true;
						okCharge.transform.localScale = new Vector3(rate, 1, 1);
						retryCharge.GetComponentInChildren<Renderer>().enabled = false;
						retryCharge.transform.localScale = new Vector3(0, 1, 1);
						break;
					}
					case "Multiply":
					{
						float rate = Mathf.Clamp01(gb.currentTime/gb.totalTime);
						retryCharge.GetComponentInChildren<Renderer>().enabled = true;
						retryCharge.transform.localScale = new Vector3(rate, 1, 1);
						okCharge.GetComponentInChildren<Renderer>().enabled = false;
						okCharge.transform.localScale = new Vector3(0, 1, 1);
						break;
					}
					}
				}
			else
			{
				// With no gesture, both bars are hidden and emptied.
				okCharge.GetComponentInChildren<Renderer>().enabled = false;
				okCharge.transform.localScale = new Vector3(0, 1, 1);
				
				retryCharge.GetComponentInChildren<Renderer>().enabled = false;
				retryCharge.transform.localScale = new Vector3(0, 1, 1);
			}
			}

		}
		else
		{
			gb = kgc.GetGestureBlock(0);
			if (gb != null)
			{
				// Lock state and textures are only worked out when the gesture differs from the
				// one seen last frame.
				if (lastGestureName != gb.gestureName)
				{
					bool Lock = false;
					switch(gb.gestureName)
					{
					case "Plus":
					case "Sum":
					{
						// A gesture is locked when its operator is not unlocked in
						// KinectGestureController. Sum is treated the same as Plus here and below.
						Lock = !KinectGestureController.GetUnlock("PLUS");
						break;
					}
					case "Minus":
					{
						Lock = !KinectGestureController.GetUnlock("MINUS");
						break;
					}
					case "Multiply":
					{
						Lock = !KinectGestureController.GetUnlock("MULTIPLY");
						break;
					}
					}

					switch(gb.gestureName)
					{
					case "Plus":
					case "Sum":
					{
						operatorBar.renderer.material.mainTexture = opPlusTex;
						break;
					}
					case "Minus":
					{
						operatorBar.renderer.material.mainTexture = opMinusTex;
						break;
					}
					case "Multiply":
					{
						operatorBar.renderer.material.mainTexture = opMultiplyTex;
						break;
					}
					}

					operatorBar.renderer.enabled = true;

					// A locked gesture shows the lock background and returns before
					// lastGestureName is set. The lock check therefore repeats every frame, and
					// the charging bar is not grown.
					if(Lock)
					{
						chargingBG.renderer.material.mainTexture = lockTexBG;
						chargingBG.renderer.enabled = true;
						return;
					}
					else
					{
						switch(gb.gestureName)
						{
						case "Plus":
						{
							chargingBar.GetComponentInChildren<Renderer>().material.mainTexture = plusTex;
							
							chargingBG.renderer.material.mainTexture = plusBG;
							break;
						}
						case "Sum":
						{
							chargingBar.GetComponentInChildren<Renderer>().material.mainTexture = plusTex;
							
							chargingBG.renderer.material.mainTexture = plusBG;
							break;
						}
						case "Minus":
						{
							chargingBar.GetComponentInChildren<Renderer>().material.mainTexture = minusTex;
							
							chargingBG.renderer.material.mainTexture = minusBG;
							break;
						}
						case "Multiply":
						{
							chargingBar.GetComponentInChildren<Renderer>().material.mainTexture = multiplyTex;
							
							chargingBG.renderer.material.mainTexture = multiplyBG;
							break;
						}
						}
					}
				}
				lastGestureName = gb.gestureName;
				// The charging bar width uses the same clamped elapsed/total fraction as the retry
				// bars.
				float rate = Mathf.Clamp01(gb.currentTime/gb.totalTime);
				chargingBG.renderer.enabled = true;
				chargingBar.GetComponentInChildren<Renderer>().enabled = true;
				chargingBar.transform.localScale = new Vector3(rate, 1, 1);
			}
			else
			{
				operatorBar.renderer.enabled = false;
				chargingBG.renderer.enabled = false;
				chargingBar.GetComponentInChildren<Renderer>().enabled = false;
				chargingBar.transform.localScale = new Vector3(0, 1, 1);

				// Clearing the name makes the next gesture, even a repeat of the same one,
				// re-apply its textures.
				lastGestureName = string.Empty;
			}
		}


	}

	/// <summary>
	/// Freezes the retry choice: fills the chosen bar to full width and sets chargeLock so Update
	/// stops changing either bar.
	/// </summary>
	public void LockCharge(bool isOK)
	{
		chargeLock = true;
		if (isOK)
		{
			okCharge.GetComponentInChildren<Renderer>().enabled = true;
			okCharge.transform.localScale = new Vector3(1, 1, 1);
		}
		else
		{
			retryCharge.GetComponentInChildren<Renderer>().enabled = true;
			retryCharge.transform.localScale = new Vector3(1, 1, 1);
		}
	}

	public IEnumerator ShowGameFinishScreen(GameObject source, string onFinish)
	{


		// Fades the camera's audio volume to 0 over 2 seconds, matching the wait below, before the
		// win or lose clip is swapped in.
		iTween.AudioTo(Camera.mainCamera.gameObject,0,1,2);
		yield return new WaitForSeconds(2);
		// Any remaining HP counts as a win.
		if (CurrentLevel.HP > 0) 
		{
			Camera.mainCamera.gameObject.GetComponent<AudioSource>().clip = Resources.Load("Sounds/Win") as AudioClip;
			GameObject.Find ("EndScreen").renderer.material.mainTexture = Resources.Load("Art/EndScreen/level_completed") as Texture2D;
		} 
		else 
		{
			Camera.mainCamera.gameObject.GetComponent<AudioSource>().clip = Resources.Load("Sounds/Lose") as AudioClip;
			GameObject.Find ("EndScreen").renderer.material.mainTexture = Resources.Load("Art/EndScreen/level_failed") as Texture2D;	
		}
		Camera.mainCamera.gameObject.GetComponent<AudioSource>().loop = false;
		Camera.mainCamera.gameObject.GetComponent<AudioSource>().Play();
		// Plays the result clip once and raises the volume back to 1 over 1 second.
		iTween.AudioTo(Camera.mainCamera.gameObject,1,1,1);



		GameObject.Find("EndScreen").renderer.enabled = true;
		GameObject.Find("EndScore").renderer.enabled = true;
		yield return new WaitForSeconds(0.5f);
		// Stars are half the HP rounded up by integer division: HP 0 gives 0, 1 gives 1, 4 gives 2
		// and 5 gives 3. EndStar0 up to EndStar(starNum-1) must exist in the scene.
		int starNum = (CurrentLevel.HP + 1) / 2;
		CurrentLevel.starNum = starNum;
		for (int i = 0; i < starNum; i++)
		{
			GameObject.Find("EndStar" + i).renderer.enabled = true;
			iTween.MoveFrom (GameObject.Find("EndStar" + i), iTween.Hash("time", 0.5f, "z",-5));
		}
		yield return new WaitForSeconds(0.2f);
		if (starNum > 0)
		{
			StartCoroutine(CameraShake(0.2f, 1, 1));
			GameObject.Find ("Audio2").GetComponent<AudioSource>().PlayOneShot(Resources.Load("Sounds/SoundEffect/Bump") as AudioClip);
		}

		float timer = 0;
		float temp = 0;
		TextMesh tm = GameObject.Find("EndScore").GetComponent<TextMesh>();
		// Counts the score up over about one second, each frame adding score times deltaTime. For
		// example, 500 points at 0.02 s per frame adds 10 per frame over 50 frames.
		while(timer < 1)
		{
			temp += CurrentLevel.score * Time.deltaTime;
			tm.text = ((int)temp).ToString();
			timer += Time.deltaTime;
			yield return null;
		}

		// Frame timing can leave temp short of or past the score, so the exact value is written
		// before source is notified.
		tm.text = CurrentLevel.score.ToString();
		source.SendMessage(onFinish);
		yield return null;
	}

	public IEnumerator ReadyAnimation(GameObject source, string onFinish)
	{
		// Runs the 2 second dive-in and then the ready/go sequence one after the other, and only
		// then sends onFinish to source.
		yield return StartCoroutine(CameraDiveFrom(2));
		yield return StartCoroutine(ShowReadyGo());
		source.SendMessage(onFinish);
	}

	IEnumerator ShowReadyGo()
	{
		// Each word pops in from a large scale to its resting size in 0.5 s, shrinks slightly
		// during a linear hold, then scales to zero. Ready holds for 2 s while its sound plays and
		// Go holds for 1 s; the final shrink of Go is not awaited.
		GameObject ready = GameObject.Find("Ready");
		GameObject go = GameObject.Find("Go");
		ready.renderer.enabled = true;
		ready.transform.localScale = new Vector3(100.32f, 1, 62.6f);
		iTween.ScaleTo(ready, new Vector3(36.1f, 1, 22.56f), 0.5f);
		yield return new WaitForSeconds(0.5f);
		iTween.ScaleTo(ready, iTween.Hash("time", 2, "scale", new Vector3(31.11f, 1, 19.44f), "easetype", iTween.EaseType.linear));
		readyGoAudio.audio.Play();
		yield return new WaitForSeconds(2);
		iTween.ScaleTo(ready, new Vector3(0, 0, 0), 0.5f);
		go.renderer.enabled = true;
		go.transform.localScale = new Vector3(100.32f, 1, 62.6f);
		iTween.ScaleTo(go, new Vector3(36.1f, 1, 22.56f), 0.5f);
		yield return new WaitForSeconds(0.5f);
		iTween.ScaleTo(go, iTween.Hash("time", 1f, "scale", new Vector3(31.11f, 1, 19.44f), "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(1);
		iTween.ScaleTo(go, new Vector3(0, 0, 0), 0.5f);
	}

	public IEnumerator CameraDive(float time)
	{
		// Moves the camera to diveGoal over time while a full-screen fade starts at time/6 and
		// lasts two thirds of time, so it ends at 5/6 of time. The coroutine returns then, while
		// the move still runs; with time 2 the fade runs from 0.33 s to 1.67 s.
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", diveGoal.transform.position, "time", time, "easetype", iTween.EaseType.easeInOutQuad));
		iTween.CameraFadeAdd();
		iTween.CameraFadeTo(iTween.Hash("amount", 1, "delay", time / 6, "time", time / 3 * 2, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(time / 6 * 5);
	}

	public IEnumerator CameraDiveFrom(float time)
	{
		// Mirrors CameraDive: the camera starts at diveGoal and moves back to where it is now,
		// while the fade clears with the same timing.
		iTween.MoveFrom(Camera.main.gameObject, iTween.Hash("position", diveGoal.transform.position, "time", time, "easetype", iTween.EaseType.easeInOutQuad));
		iTween.CameraFadeAdd();
		iTween.CameraFadeFrom(iTween.Hash("amount", 1, "delay", time / 6, "time", time / 3 * 2, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(time / 6 * 5);
	}

	public IEnumerator Shoot(GameObject target, float time)
	{
		if (target == null)
		{
			yield break;
		}

		// The bolt is drawn from startPoint to endPoint. endPoint starts on top of it and is
		// dragged to the target, so the bolt grows toward the target while the burst light's range
		// rises from 0 to 45.
		GameObject startPoint = Instantiate(lightningPrefeb, operatorPoint.transform.position, Quaternion.identity) as GameObject;
		GameObject endPoint = new GameObject("endPoint");
		endPoint.transform.position = startPoint.transform.position;
		startPoint.GetComponent<LightningBolt>().target = endPoint.transform;
		SetLightIntensity(2);
		SetLightRange(0);
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 45f, "time", time, "easetype", iTween.EaseType.easeOutCubic, "onupdate", "SetLightRange"));
		yield return StartCoroutine(RelativeMove(endPoint, new Transform[] {operatorPoint.transform, target.transform}, time));
		// The target may be destroyed during the move, which also makes RelativeMove stop early,
		// so it is checked again. If it remains, it shrinks away, the light dims and an explosion
		// spawns. The bolt's start is then dragged along the same path in half the time, so the
		// bolt collapses onto the target.
		if (target != null)
		{
			iTween.ScaleTo(target, iTween.Hash("scale", new Vector3(0, 0, 0), "time", time/2, "easetype", iTween.EaseType.easeOutQuad));
			iTween.ValueTo(gameObject, iTween.Hash("from", 2f, "to", 0f, "time", time / 2.0f, "easetype", iTween.EaseType.easeOutCubic, "onupdate", "SetLightIntensity"));
			GameObject explodeParticle = Instantiate(explodeParticlePrefab, target.transform.position, Quaternion.identity) as GameObject;
			yield return StartCoroutine(RelativeMove(startPoint, new Transform[] {operatorPoint.transform, target.transform}, time/2.0f));
			StartCoroutine(ClearEffect(explodeParticle, 2));
		}
		// The target, the bolt and its end marker are removed when the shot ends.
		Destroy(target);
		Destroy(startPoint);
		Destroy(endPoint);
	}

	public IEnumerator ProjectileParticlesToCombo(Vector3 targetPos, float time)
	{
		// Flies a trailing hit particle from targetPos to the combo object along a three-point
		// curve whose middle point sits 8 units above the combo's height. A start at (0,0,0) and
		// combo at (10,4,0) give a middle point of (5,12,0).
		Vector3 startPos = targetPos;
		Vector3 endPos = combo.transform.position;
		Vector3 midPos = (startPos + endPos) / 2;
		midPos.y = endPos.y + 8;
		Vector3[] path = new Vector3[3] {startPos, midPos, endPos};
		GameObject particle = Instantiate(hitParticlePrefab, startPos, Quaternion.identity) as GameObject;
		TrailRenderer tr = particle.AddComponent<TrailRenderer>();
		tr.material = trailMat;
		tr.time = 0.4f;
		tr.startWidth = 0.4f;
		tr.endWidth = 0.4f;
		// On arrival iTween calls DestroyParticle on this object, passing the particle.
		iTween.MoveTo(particle, iTween.Hash("path", path, "time", time, "easetype", iTween.EaseType.easeInQuart, "orienttopath", true, "oncompletetarget", gameObject, "oncomplete", "DestroyParticle", "oncompleteparams", particle));
		yield return new WaitForSeconds(time);
	}


	IEnumerator DestroyParticle(GameObject particle)
	{
		// Stops emission so particles already emitted can die out, adds a burst at the same spot,
		// and removes both after 2 seconds.
		particle.GetComponent<ParticleSystem>().emissionRate = 0;
		GameObject burstParticle = Instantiate(comboBurstParticlePrefab, particle.transform.position, particle.transform.rotation) as GameObject;
		yield return new WaitForSeconds(2);
		
		Destroy(particle);
		Destroy(burstParticle);
	}

	public IEnumerator NumberCombineMove(int targetNum, int questionSide, float time)
	{
		// Flies a copy of the number from refOrigin to the Ref object for questionSide, fading it
		// in from transparent while it moves and scales to match. The target text is blanked first
		// and filled in on arrival, so the number shows only once. The copy then fades out and is
		// destroyed.
		GameObject targetRef = GameObject.Find("Ref" + questionSide);
		GameObject movingNum = Instantiate(refPrefab, refOrigin.transform.position, refOrigin.transform.rotation) as GameObject;
		movingNum.transform.localScale = refOrigin.transform.localScale;
		movingNum.GetComponent<TextMesh>().text = targetNum.ToString();
		Color initColor = movingNum.renderer.material.color;
		initColor.a = 0;
		movingNum.renderer.material.color = initColor;
		targetRef.GetComponent<TextMesh>().text = string.Empty;
		iTween.MoveTo(movingNum, iTween.Hash("position", targetRef.transform.position, "time", time, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(movingNum, iTween.Hash("scale", targetRef.transform.localScale, "time", time, "easetype", iTween.EaseType.linear));
		iTween.FadeTo(movingNum, iTween.Hash("alpha", 1, "time", time, "easetype", iTween.EaseType.easeOutCubic));

		yield return new WaitForSeconds(time);
		targetRef.GetComponent<TextMesh>().text = targetNum.ToString();
		StartCoroutine(DestroyMovingNum(movingNum, 0.5f));
	}

	IEnumerator DestroyMovingNum(GameObject numObj, float time)
	{
		// Fades the object out and then destroys it, if it still exists; the null check covers
		// objects destroyed elsewhere during the wait.
		iTween.FadeTo(numObj, iTween.Hash("amount", 0, "time", time, "easetype", iTween.EaseType.easeInQuad));
		yield return new WaitForSeconds(time);
		if (numObj != null)
		{
			Destroy(numObj);
		}
	}

	public IEnumerator NumberCombineEffect(float time)
	{
		// Places 8 small bolts evenly on a circle of radius 1.5 around operatorPoint, one unit
		// closer on z. The angle is i/8 of a full turn, so bolt 2 sits at 90 degrees, 1.5 units
		// above. Each bolt targets the previous one.
		float radius = 1.5f;
		int totalNum = 8;
		GameObject[] bolbs = new GameObject[totalNum];
		for (int i = 0; i < totalNum; i++)
		{
			float angle = (float)i / (float)totalNum * 2 * Mathf.PI;
			Vector3 pos = operatorPoint.transform.position + new Vector3(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle), -1);
			bolbs[i] = Instantiate(lightningPrefeb, pos, Quaternion.identity) as GameObject;
			if (i > 0)
			{
				bolbs[i].GetComponent<LightningBolt>().target = bolbs[i - 1].transform;
			}
			bolbs[i].GetComponent<LightningBolt>().speed = 0.5f;
			bolbs[i].GetComponent<LightningBolt>().scale = 0.5f;
			iTween.MoveTo(bolbs[i], iTween.Hash("position", operatorPoint.transform, "time", time, "easetype", iTween.EaseType.easeInQuad));

		}
		// Linking the first bolt to the last closes the ring. All bolts converge on operatorPoint
		// over time and then fade out.
		bolbs[0].GetComponent<LightningBolt>().target = bolbs[totalNum - 1].transform;
		yield return new WaitForSeconds(time);
		for (int i = 0; i < totalNum; i++)
		{
			StartCoroutine(DestroyMovingNum(bolbs[i], 0.4f));
		}
	}

	public IEnumerator GenerateEffect(int resultNum, float time)
	{
		// Two bolts grow from Ref0 and Ref1 toward operatorPoint over time. Waiting on the second
		// alone is enough because both use the same duration.
		Transform pos0 = GameObject.Find("Ref0").transform;
		Transform pos1 = GameObject.Find("Ref1").transform;
		GameObject startPoint0 = Instantiate(lightningPrefebLight, pos0.position, Quaternion.identity) as GameObject;
		GameObject endPoint0 = new GameObject("endPoint");
		GameObject startPoint1 = Instantiate(lightningPrefebLight, pos1.position, Quaternion.identity) as GameObject;
		GameObject endPoint1 = new GameObject("endPoint");
		endPoint0.transform.position = startPoint0.transform.position;
		startPoint0.GetComponent<LightningBolt>().target = endPoint0.transform;
		endPoint1.transform.position = startPoint1.transform.position;
		startPoint1.GetComponent<LightningBolt>().target = endPoint1.transform;
		StartCoroutine(RelativeMove(endPoint0, new Transform[2] {pos0, operatorPoint.transform}, time));
		yield return StartCoroutine(RelativeMove(endPoint1, new Transform[2] {pos1, operatorPoint.transform}, time));
		// The start points then follow in half the time, so the bolts retract into the operator;
		// all four objects are cleared 0.1 s after that.
		StartCoroutine(RelativeMove(startPoint0, new Transform[2] {pos0, operatorPoint.transform}, time / 2));
		StartCoroutine(RelativeMove(startPoint1, new Transform[2] {pos1, operatorPoint.transform}, time / 2));
		StartCoroutine(ClearEffect(startPoint0, time / 2 + 0.1f));
		StartCoroutine(ClearEffect(endPoint0, time / 2 + 0.1f));
		StartCoroutine(ClearEffect(startPoint1, time / 2 + 0.1f));
		StartCoroutine(ClearEffect(endPoint1, time / 2 + 0.1f));
		// The result number spawns just behind operatorPoint (z + 1). Over 2 * time it rises 12.5
		// units while fading and shrinking, and is then destroyed; this coroutine returns without
		// waiting for it.
		Vector3 pos = operatorPoint.transform.position;
		pos.z = pos.z + 1;
		GameObject result = Instantiate(refPrefab, pos, Quaternion.identity) as GameObject;
		result.GetComponent<TextMesh>().text = resultNum.ToString();
		pos.y += 12.5f;
		iTween.MoveTo(result, iTween.Hash("position", pos, "time", 2 * time, "easetype", iTween.EaseType.easeOutExpo));
		iTween.FadeTo(result, iTween.Hash("amount", 0, "time", 2 * time, "easetype", iTween.EaseType.easeInCubic));
		iTween.ScaleTo(result, iTween.Hash("scale", new Vector3(0.7f, 0.7f, 0.7f), "time", 2 * time, "easetype", iTween.EaseType.easeOutExpo));
		StartCoroutine(ClearEffect(result, 2 * time));

	}

	IEnumerator ClearEffect(GameObject obj, float time)
	{
		yield return new WaitForSeconds(time);
		Destroy(obj);
	}

	/// <summary>
	/// Moves target along a path through the transforms' current positions, so the path follows
	/// them if they move. Progress is elapsed time over totalTime, clamped to 0..1. The loop stops
	/// after placing target for the frame where elapsed time passes totalTime. It stops at once,
	/// leaving target where it is, if any path transform has been destroyed.
	/// </summary>
	IEnumerator RelativeMove(GameObject target, Transform[] path, float totalTime)
	{
		float timer = 0;
		while(true)
		{
			timer += Time.deltaTime;
			float rate = Mathf.Clamp01(timer / (float)totalTime);

			foreach (Transform trans in path)
			{
				if (trans == null)
				{
					yield break;
				}
			}

			Vector3 pos = iTween.PointOnPath(path, rate);
			target.transform.position = pos;
			if (timer > totalTime)
			{
				break;
			}
			yield return null;
		}
	}

	public IEnumerator TriggerOperator(string gestureName, float time)
	{

		// Spawns the operator sign at the operator bar with zero scale and gives it the texture
		// for the gesture; names other than Sum, Plus, Minus and Multiply keep the prefab's
		// texture. It then flies to operatorOrigin while growing to that object's scale, and fades
		// out over 1.5 s.
		Vector3 pos = operatorOrigin.transform.position;
		GameObject movingOperator = Instantiate(operatorPrefab) as GameObject;
		movingOperator.transform.position = operatorBar.transform.position;
		movingOperator.transform.localScale = Vector3.zero;
		Vector3 scale = operatorOrigin.transform.localScale;
		Debug.Log(scale);
		switch (gestureName)
		{
		case "Sum":
		case "Plus":
		{
			movingOperator.renderer.material.mainTexture = opPlusTex;
			break;
		}
		case "Minus":
		{
			movingOperator.renderer.material.mainTexture = opMinusTex;
			break;
		}
		case "Multiply":
		{
			movingOperator.renderer.material.mainTexture = opMultiplyTex;
			break;
		}
		}
		iTween.MoveTo(movingOperator, iTween.Hash("position", pos, "time", time, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(movingOperator, iTween.Hash("scale", scale, "time", time, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds(time);
		StartCoroutine(DestroyMovingNum(movingOperator, 1.5f));
	}

	/// <summary>
	/// Called by name from iTween's onupdate in Shoot, like SetLightIntensity, so renaming either
	/// method stops those tweens reaching the light.
	/// </summary>
	void SetLightRange(float range)
	{
		burstLight.light.range = range;
	}

	void SetLightIntensity(float intensity)
	{
		burstLight.light.intensity = intensity;
	}

	public IEnumerator HeartBreak(Vector3 pos)
	{
		// Spawns heart particles and removes them after 3 seconds; the coroutine itself ends at
		// once.
		GameObject heartParticle = Instantiate(heartParticlePrefab, pos, Quaternion.identity) as GameObject;
		StartCoroutine(ClearEffect(heartParticle, 3));
		yield break;
	}

	public IEnumerator CameraShake(float time, float x, float y)
	{
		iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", x, "y", y, "time", time));
		yield return new WaitForSeconds(time);
	}

	public IEnumerator PopUpOKRetryButton(float time)
	{
		// Both buttons pop from zero to okBG's starting scale with a bounce; retryBG also grows to
		// okBG's scale.
		Vector3 scale = okBG.transform.localScale;
		okBG.transform.localScale = Vector3.zero;
		okBG.renderer.enabled = true;
		retryBG.transform.localScale = Vector3.zero;
		retryBG.renderer.enabled = true;
		iTween.ScaleTo(okBG, iTween.Hash("scale", scale, "time", time, "easetype", iTween.EaseType.easeOutBounce));
		iTween.ScaleTo(retryBG, iTween.Hash("scale", scale, "time", time, "easetype", iTween.EaseType.easeOutBounce));
		yield return new WaitForSeconds(time);
	}

	public IEnumerator FadeToBlack(float time)
	{
		// Covers the screen with iTween's camera fade over time and waits until the fade is done.
		iTween.CameraFadeAdd();
		iTween.CameraFadeTo(iTween.Hash("amount", 1, "time", time, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(time);
	}
}
