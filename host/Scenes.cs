/*
 * Builds every scene of the start in code and registers the shared prefabs and path resources.
 * Register adds six scene builders in build order, so Initialization is index 0 and Title index 1;
 * Engine.LoadNow calls a builder later, after Register has filled the static prefab fields the
 * builders read. Each builder makes the main camera, the controller scripts and the objects and
 * inspector values those scripts look up. KinectRig sets the static zones transform before any
 * Zone or Divide call, because ZoneObject places each new zone under it. Art and sound fields get
 * blank placeholders through Placeholders, Tex and Clip.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The scene builders of the start, in the build order the scripts load them by: each makes in code
/// the objects, components and inspector values that a scene's scripts look up. Art and sound are
/// blank placeholders, named.
/// </summary>
public static class Scenes {
	static GameObject target;
	static GameObject number;
	static GameObject levelSprite;
	static GameObject refNumber;
	static GameObject operatorSign;
	static GameObject particle;
	static GameObject lightning;
	static Transform zones;

	public static void Register() {
		Engine.AddScene("Initialization", () => Obj("Initialization").AddComponent<Initialization>());
		Engine.AddScene("Title", Title);
		Engine.AddScene("tutorial", Tutorial);
		Engine.AddScene("menu", Menu);
		Engine.AddScene("instruction", Instruction);
		Engine.AddScene("MainGame", MainGame);

		// Prefabs are marked by Engine.Prefab, so LoadNow keeps them when it clears a scene, and
		// every later scene reuses them.
		target = Prefab("Target0", "meteor");
		target.AddComponent<TargetNum>();
		// The meteor prefab gets a child text object named Value, empty and enabled, at z -1 under
		// it.
		Text("Value", "", true, 0, 0, -1, target.transform);
		number = Prefab("Number", null);
		number.AddComponent<TextMesh>();
		number.AddComponent<Number>();
		levelSprite = Prefab("LevelSprite", "level");
		refNumber = Prefab("RefNumber", null);
		refNumber.AddComponent<TextMesh>();
		operatorSign = Prefab("Operator", "operator");
		particle = Engine.Prefab(Obj("Particle"));
		particle.AddComponent<ParticleSystem>();
		lightning = Engine.Prefab(Obj("Lightning"));
		lightning.AddComponent<LightningBolt>();

		Engine.AddResource("Prefabs/Target0", target);
		for (int i = 1; i <= 5; i++)
			Engine.AddResource("Art/Background/spaceship_cockpit_hit" + i, Tex("spaceship_cockpit_hit" + i));
		// The resource name is the part after the last slash: "Art/Menu/level_locked" gives a
		// texture named "level_locked".
		foreach (string path in new string[] { "Art/EndScreen/level_completed", "Art/EndScreen/level_failed", "Art/Menu/level_locked" })
			Engine.AddResource(path, Tex(path.Substring(path.LastIndexOf('/') + 1)));
		// These three paths get a Material, not a Texture2D.
		foreach (string path in new string[] { "Art/EndScreen/EndStar", "Art/EndScreen/EndStarEmpty", "Materials/TrailMat" })
			Engine.AddResource(path, new Material { name = path.Substring(path.LastIndexOf('/') + 1) });
		// Each clip lasts 2 s (see Clip), so the stub AudioSource reports isPlaying for 2 s of
		// game time after Play.
		foreach (string path in new string[] { "Sounds/Win", "Sounds/Lose", "Sounds/SoundEffect/LaserReady", "Sounds/SoundEffect/LaserShoot",
				"Sounds/SoundEffect/GainPoints", "Sounds/SoundEffect/Slide", "Sounds/SoundEffect/Launch", "Sounds/SoundEffect/Bump" })
			Engine.AddResource(path, Clip(path.Substring(path.LastIndexOf('/') + 1)));
	}

	static void Title() {
		MainCamera();
		// MainController has a renderer enabled with no texture here, so Host's screen command
		// lists it on the title.
		GameObject main = Shown("MainController", true, null);
		main.AddComponent<InputController>();
		// Each public Texture2D[] field of TitleController gets two placeholders.
		Placeholders(main.AddComponent<TitleController>(), 2);
		KinectRig();
	}

	static void Tutorial() {
		MainCamera();
		GameObject main = Obj("MainController");
		main.AddComponent<InputController>();
		TutorialController tutorial = main.AddComponent<TutorialController>();
		Placeholders(tutorial, 3);
		main.AddComponent<AudioSource>();
		// KinectRig runs first as the argument, so the charger exists before VisualEffect gets it.
		Effects(main, KinectRig());
		// The slide starts hidden and is scaled 10 by 1 by 10.
		tutorial.tutorialObj = Shown("TutorialObj", false, null);
		tutorial.tutorialObj.transform.localScale = new Vector3(10, 1, 10);
		tutorial.tutorialObj.AddComponent<TutorialSlide>().interval = 1f;
	}

	static void Menu() {
		MainCamera();
		GameObject main = Obj("MainController");
		main.AddComponent<SequenceLoader>();
		main.AddComponent<InputController>();
		MenuNumberController menu = main.AddComponent<MenuNumberController>();
		MenuVisualEffect effect = main.AddComponent<MenuVisualEffect>();
		menu.audio = main.AddComponent<AudioSource>();
		menu.wheel = Wheel();
		effect.kgc = KinectRig();
		effect.chargingBar = Shown("ChargingBar", false, "charging_bar", 0, -8, 0);
		effect.diveGoal = Obj("DiveGoal", 0, 0, 50);
		effect.levelPrefab = levelSprite;
		// Slot i holds the texture named "level" + (i + 1), so level1 to level9, and levelObj
		// shows level1 at first.
		effect.levelTex = new Texture2D[9];
		for (int i = 0; i < 9; i++)
			effect.levelTex[i] = Tex("level" + (i + 1));
		effect.levelObj = Shown("Level", true, null);
		effect.levelObj.renderer.material.mainTexture = effect.levelTex[0];
		effect.leftArrow = Obj("LeftArrow", -8, 0, 0);
		effect.rightArrow = Obj("RightArrow", 8, 0, 0);
		// i * 2 - 2 puts the three stars at x -2, 0 and 2.
		for (int i = 0; i < 3; i++)
			Shown("Star" + i, true, null, i * 2 - 2, 4, 0);
		Text("ScoreTop", "0", true, 0, 3, 0, null);
	}

	static void Instruction() {
		MainCamera();
		GameObject main = Obj("MainController");
		InstructionController instruction = main.AddComponent<InstructionController>();
		Placeholders(instruction, 3);
		main.AddComponent<AudioSource>();
		instruction.slide = Shown("Slide", false, null).AddComponent<InstructionSlide>();
	}

	static void MainGame() {
		MainCamera();
		GameObject main = Obj("MainController");
		main.AddComponent<InputController>();
		main.AddComponent<SequenceLoader>();
		main.AddComponent<GameController>();
		Graphic graphic = main.AddComponent<Graphic>();
		main.AddComponent<TargetController>();
		VisualEffect effect = Effects(main, KinectRig());
		main.AddComponent<CentralNumberController>().wheel = Wheel();

		// Score sits top left at (-10, 8) and the countdown top right at (10, 8).
		graphic.score = Text("Score", "0", true, -10, 8, 0, null).GetComponent<TextMesh>();
		graphic.time = Text("Countdown", "0", true, 10, 8, 0, null).GetComponent<TextMesh>();
		Shown("BG", true, "spaceship_cockpit", 0, 0, 20);
		// Five hearts at x -12 to -8, y 6.
		for (int i = 0; i < 5; i++)
			Shown("HP" + i, true, "heart", i - 12, 6, 0);
		for (int i = 0; i < 3; i++)
			Obj("MeteorAnim" + i).AddComponent<SpriteManager>();
		Text("Ref0", "", true, -4, -2, 0, null);
		Text("Ref1", "", true, 4, -2, 0, null);
		for (int i = 0; i < 3; i++)
			Obj("Audio" + i).AddComponent<AudioSource>();
		// The end screen, its score text and its stars all start hidden.
		Shown("EndScreen", false, null);
		Text("EndScore", "", false, 0, -2, 0, null);
		for (int i = 0; i < 3; i++)
			Shown("EndStar" + i, false, "EndStar", i * 2 - 2, 2, 0);
		Shown("Ready", false, "ready");
		Shown("Go", false, "go");

		// These are set after Effects, which already filled the charging bars.
		effect.diveGoal = Obj("DiveGoal", 0, 0, 50);
		effect.combo = Obj("Combo", -10, 6, 0);
		effect.operatorPoint = Obj("OperatorPoint", 0, -2, 0);
		effect.burstLight = Obj("BurstLight");
		effect.burstLight.AddComponent<Light>();
		effect.refOrigin = Obj("RefOrigin", 0, -6, 0);
		effect.operatorOrigin = Obj("OperatorOrigin", 0, -2, 0);
		effect.okBG = Shown("OK", false, "ok", -4, -6, 0);
		effect.okCharge = Shown("OKCharge", false, "ok_charge", -4, -6, 0);
		effect.retryBG = Shown("Retry", false, "retry", 4, -6, 0);
		effect.retryCharge = Shown("RetryCharge", false, "retry_charge", 4, -6, 0);
		effect.readyGoAudio = Obj("ReadyGoAudio");
		effect.readyGoAudio.AddComponent<AudioSource>();
		// One particle prefab serves all four particle fields, and one lightning prefab both
		// lightning fields.
		effect.hitParticlePrefab = effect.comboBurstParticlePrefab = particle;
		effect.heartParticlePrefab = effect.explodeParticlePrefab = particle;
		effect.lightningPrefeb = effect.lightningPrefebLight = lightning;
		effect.refPrefab = refNumber;
		effect.operatorPrefab = operatorSign;
	}

	/// <summary>The charging bars that VisualEffect shows while a gesture is held.</summary>
	static VisualEffect Effects(GameObject main, KinectGestureCharger charger) {
		VisualEffect effect = main.AddComponent<VisualEffect>();
		Placeholders(effect, 1);
		effect.kgc = charger;
		// The bar runs from x -5 to x 5 at y -8; the background, bar and operator bar start
		// hidden.
		effect.chargingStart = Obj("ChargingStart", -5, -8, 0);
		effect.chargingEnd = Obj("ChargingEnd", 5, -8, 0);
		effect.chargingBG = Shown("ChargingBG", false, null, 0, -8, 0);
		effect.chargingBar = Shown("ChargingBar", false, null, 0, -8, 0);
		effect.operatorBar = Shown("OperatorBar", false, null, 0, -7, 0);
		return effect;
	}

	static NumberOnWheelController Wheel() {
		// Nine numbers on a circle of radius 3 around (8, -4), each copied from the Number prefab
		// that carries a TextMesh and a Number.
		NumberOnWheelController wheel = Obj("Wheel", 8, -4, 0).AddComponent<NumberOnWheelController>();
		wheel.numberPrefab = number;
		wheel.itemNum = 9;
		wheel.radius = 3;
		return wheel;
	}

	static void MainCamera() {
		// Each scene makes just this one Camera, so the stub's Camera.main finds it.
		GameObject camera = Obj("Main Camera", 0, 0, -10);
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
	}

	/// <summary>
	/// The Kinect's part: the gesture controller with its charger, filter and managers, the tracked
	/// joints at a standing pose with the arms down, and the gesture zones under KinectTriggerAdjust.
	/// </summary>
	static KinectGestureCharger KinectRig() {
		// Each call builds a whole new rig and repoints zones to its zone parent.
		GameObject rig = Obj("Kinect");
		var joints = new Dictionary<string, Transform>();
		string[] names = { "HandLeft", "ElbowLeft", "HandRight", "ElbowRight", "Chest", "Hip" };
		float[] x = { -0.25f, -0.25f, 0.25f, 0.25f, 0, 0 };
		float[] y = { 0.85f, 1.1f, 0.85f, 1.1f, 1.3f, 0.9f };
		for (int i = 0; i < names.Length; i++) {
			// Joints sit at z 2 under the rig, hands at y 0.85 below the elbows at 1.1. Host's
			// touch command looks up HandLeft and HandRight by name and passes their Collider, and
			// its joint command moves any of them by name.
			GameObject joint = Obj(names[i], x[i], y[i], 2, rig.transform);
			joint.AddComponent<Collider>();
			joints[names[i]] = joint.transform;
		}
		// Zones are children of this object at (0, 0.1, 2), so KinectTriggerAdjust moves them
		// together.
		GameObject zoneParent = Obj("GestureZones", 0, 0.1f, 2, rig.transform);
		zones = zoneParent.transform;
		KinectTriggerAdjust adjust = zoneParent.AddComponent<KinectTriggerAdjust>();
		adjust.chest = joints["Chest"];
		adjust.hip = joints["Hip"];
		adjust.defaultDist = 0.3f;

		rig.AddComponent<KinectGestureController>();
		KinectGestureCharger charger = rig.AddComponent<KinectGestureCharger>();
		rig.AddComponent<KinectGestureFilter>().bones = new Transform[] { joints["HandLeft"], joints["ElbowLeft"], joints["HandRight"], joints["ElbowRight"] };
		// Plus and Multiply need a zone on each side; each Minus path fires from one zone alone,
		// and both call Minus.
		rig.AddComponent<SimpleTriggerManager>().pathArray = new SimpleTriggerPath[] {
			new SimpleTriggerPath { name = "Plus", funcName = "Plus", leftTrigger = Zone("Plus_Left"), rightTrigger = Zone("Plus_Right") },
			new SimpleTriggerPath { name = "Multiply", funcName = "Multiply", leftTrigger = Zone("Multiply_Left"), rightTrigger = Zone("Multiply_Right") },
			new SimpleTriggerPath { name = "Minus_Left", funcName = "Minus", isSingle = true, singleTrigger = Zone("Minus_Left") },
			new SimpleTriggerPath { name = "Minus_Right", funcName = "Minus", isSingle = true, singleTrigger = Zone("Minus_Right") }
		};
		// Each rotation zone repeats its call at most once per 0.5 s.
		rig.AddComponent<RepeatTriggerManager>().pathArray = new RepeatTriggerPath[] {
			new RepeatTriggerPath { name = "RotateLeft", funcName = "RotateLeft", isSingle = true, singleTrigger = Zone("RotateLeft"), coolDownTime = 0.5f },
			new RepeatTriggerPath { name = "RotateRight", funcName = "RotateRight", isSingle = true, singleTrigger = Zone("RotateRight"), coolDownTime = 0.5f }
		};
		rig.AddComponent<DoubleTriggerManager>().pathArray = new DoubleTriggerPath[] {
			new DoubleTriggerPath { name = "Double", leftTrigger = Zone("Double_Left"), rightTrigger = Zone("Double_Right") }
		};
		// Each divide path is three zones, six in all.
		rig.AddComponent<TriggerPathManager>().paths = new TriggerPath[] { Divide("Divide_Left"), Divide("Divide_Right") };
		// The circle zones are named Circle_0 to Circle_7; their names hold neither Left nor
		// Right, so they sit at x 0 and Host's touch presses them with HandRight.
		DoubleTrigger[] circle = new DoubleTrigger[8];
		for (int i = 0; i < 8; i++)
			circle[i] = Zone("Circle_" + i);
		rig.AddComponent<RotateTriggerManager>().pathArray = new RotateTriggerPath[] {
			new RotateTriggerPath { name = "Circle", triggers = circle, leftFuncName = "RotateLeft", rightFuncName = "RotateRight" }
		};
		return charger;
	}

	static GameObject ZoneObject(string name) {
		// Name decides the side, so RotateLeft and Divide_Left_Top go to x -0.5.
		float side = name.Contains("Left") ? -0.5f : (name.Contains("Right") ? 0.5f : 0f);
		// childCount is read before the new zone joins, so zones step up by 0.2 in creation order
		// and wrap below 1.2: the first is at y 0 and the third at 0.4.
		GameObject zone = Obj(name, side, 0.2f * zones.childCount % 1.2f, 0, zones);
		zone.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
		return zone;
	}

	static DoubleTrigger Zone(string name) {
		return ZoneObject(name).AddComponent<DoubleTrigger>();
	}

	/// <summary>A stroke down through a top, a middle and a bottom zone.</summary>
	static TriggerPath Divide(string name) {
		string[] steps = { "_Top", "_Mid", "_Bottom" };
		TriggerObject[] path = new TriggerObject[3];
		for (int i = 0; i < 3; i++)
			path[i] = new TriggerObject { name = name + steps[i], td = ZoneObject(name + steps[i]).AddComponent<TriggerDetect>(), timeLimit = 0.5f, order = i };
		return new TriggerPath { name = name, pathArray = path, functionName = new string[] { "Divide" } };
	}

	/// <summary>Fills the public art and sound fields with blank placeholders named after them.</summary>
	static void Placeholders(Component script, int count) {
		// Only public fields are looked at; fields of other types are left as they are.
		foreach (FieldInfo field in script.GetType().GetFields()) {
			if (field.FieldType == typeof(AudioClip))
				field.SetValue(script, Clip(field.Name));
			else if (field.FieldType == typeof(Texture2D))
				field.SetValue(script, Tex(field.Name));
			else if (field.FieldType == typeof(Texture2D[])) {
				// An array field named f with count 3 gets textures f0, f1 and f2.
				Texture2D[] textures = new Texture2D[count];
				for (int i = 0; i < count; i++)
					textures[i] = Tex(field.Name + i);
				field.SetValue(script, textures);
			}
		}
	}

	static Texture2D Tex(string name) {
		return new Texture2D(1, 1) { name = name };
	}

	static AudioClip Clip(string name) {
		return new AudioClip { name = name, length = 2f };
	}

	static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, Transform parent = null) {
		GameObject go = new GameObject(name);
		// The parent is set before localPosition, so x, y and z count from the parent.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Shown(string name, bool enabled, string texture, float x = 0, float y = 0, float z = 0) {
		GameObject go = Obj(name, x, y, z);
		Renderer renderer = go.AddComponent<Renderer>();
		renderer.enabled = enabled;
		if (texture != null)
			renderer.material.mainTexture = Tex(texture);
		return go;
	}

	static GameObject Text(string name, string text, bool enabled, float x, float y, float z, Transform parent) {
		GameObject go = Shown(name, enabled, null, x, y, z);
		// Unlike Obj, the parent is set after the position.
		go.transform.parent = parent;
		go.AddComponent<TextMesh>().text = text;
		return go;
	}

	static GameObject Prefab(string name, string texture) {
		GameObject go = Engine.Prefab(Obj(name));
		// A null texture leaves the material without a main texture.
		go.AddComponent<Renderer>().material.mainTexture = texture == null ? null : Tex(texture);
		return go;
	}
}
