using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: runs the game's scenes on the engine stand-in, from the boot scene on, a frame of
/// 1/60 s at a time, and takes typed commands: keys held, waits, Kinect zone touches, joint moves
/// and a look at the screen.
/// </summary>
public static class Host {
	static void Main() {
		Application.logMessageReceived += (message, stackTrace, type) =>
			Console.WriteLine(type == LogType.Error ? "Error: " + message : message);
		Start();
		string line;
		while ((line = Console.ReadLine()) != null && Run(line)) {
		}
	}

	/// <summary>Loads the boot scene and runs it into the title's first frame.</summary>
	public static void Start() {
		Engine.Reset();
		Scenes.Register();
		Engine.LoadNow(0);
		Engine.Step();
		Engine.Step();
	}

	/// <summary>Carries out one command; false once it is quit.</summary>
	public static bool Run(string line) {
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		KeyCode key;
		if (words.Length == 0)
			return true;
		if (words[0] == "quit")
			return false;
		if (words[0] == "wait")
			Frames(words, 1);
		else if (words[0] == "screen")
			foreach (string shown in Screen())
				Console.WriteLine(shown);
		else if (words[0] == "touch" && words.Length > 1)
			Touch(words);
		else if (words[0] == "joint" && words.Length == 5 && GameObject.Find(words[1]) != null)
			GameObject.Find(words[1]).transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
		else if (!char.IsDigit(words[0][0]) && Enum.TryParse(words[0], out key)) {
			Input.Hold(key, true);
			Frames(words, 1);
			Input.Hold(key, false);
			Engine.Step();
		} else
			Console.WriteLine("unknown command: " + line);
		return true;
	}

	/// <summary>The scene's name, then each object with its renderer enabled: name, texture and text.</summary>
	public static List<string> Screen() {
		var lines = new List<string> { "scene " + Application.loadedLevelName };
		foreach (GameObject go in Engine.SceneObjects()) {
			Renderer renderer = go.renderer;
			if (renderer == null || !renderer.enabled)
				continue;
			Material material = renderer.material;
			string line = go.name + " " + (material.mainTexture != null ? material.mainTexture.name : material.name ?? "-");
			TextMesh text = go.GetComponent<TextMesh>();
			lines.Add(text != null ? line + " \"" + text.text + "\"" : line);
		}
		return lines;
	}

	/// <summary>
	/// The hands are in the zones: OnTriggerEnter and OnTriggerStay before the first frame, Stay
	/// before each frame after, and OnTriggerExit before the frame after the last.
	/// </summary>
	static void Touch(string[] words) {
		int count = Seconds(words[words.Length - 1]) != null ? words.Length - 2 : words.Length - 1;
		var zones = new List<GameObject>();
		var hands = new List<Collider>();
		for (int i = 1; i <= count; i++) {
			GameObject zone = GameObject.Find(words[i]);
			if (zone == null) {
				Console.WriteLine("unknown zone: " + words[i]);
				return;
			}
			zones.Add(zone);
			hands.Add(GameObject.Find(words[i].Contains("Left") ? "HandLeft" : "HandRight").GetComponent<Collider>());
		}
		int frames = FrameCount(words, count + 1);
		for (int f = 0; f <= frames; f++) {
			for (int i = 0; i < zones.Count; i++) {
				if (f == 0)
					zones[i].SendMessage("OnTriggerEnter", hands[i], SendMessageOptions.DontRequireReceiver);
				zones[i].SendMessage(f < frames ? "OnTriggerStay" : "OnTriggerExit", hands[i], SendMessageOptions.DontRequireReceiver);
			}
			Engine.Step();
		}
	}

	static void Frames(string[] words, int index) {
		for (int f = FrameCount(words, index); f > 0; f--)
			Engine.Step();
	}

	/// <summary>The frames in the seconds at words[index]; one frame when there are none.</summary>
	static int FrameCount(string[] words, int index) {
		float? seconds = index < words.Length ? Seconds(words[index]) : null;
		return seconds == null ? 1 : Math.Max(1, (int)Math.Round(seconds.Value / Time.deltaTime));
	}

	static float? Seconds(string word) {
		float value;
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (float?)null;
	}

	static float Number(string word) {
		return Seconds(word) ?? 0f;
	}
}
