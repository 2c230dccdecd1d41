using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, with Application.dataPath in a temporary folder, and keeps the
/// errors that the game logs.
/// </summary>
public abstract class GameTest : IDisposable {
	protected readonly List<string> errors = new List<string>();
	readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest() {
		Directory.CreateDirectory(dataPath);
		Application.dataPath = dataPath;
		Application.logMessageReceived += Collect;
		Host.Start();
	}

	void Collect(string message, string stackTrace, LogType type) {
		if (type == LogType.Error)
			errors.Add(message);
	}

	public void Dispose() {
		Application.logMessageReceived -= Collect;
		Directory.Delete(dataPath, true);
	}

	protected string SavedFile {
		get { return Path.Combine(dataPath, "StreamingAssets", "LevelSequence.xml"); }
	}

	protected static void Run(params string[] commands) {
		foreach (string command in commands)
			Host.Run(command);
	}

	protected static string Scene {
		get { return Application.loadedLevelName; }
	}

	protected static GameObject Find(string name) {
		return GameObject.Find(name);
	}

	protected static string Text(string name) {
		return Find(name).GetComponent<TextMesh>().text;
	}

	protected static string Texture(string name) {
		Texture2D texture = Find(name).renderer.material.mainTexture;
		return texture == null ? null : texture.name;
	}

	/// <summary>Loads a scene as a script does, and runs its first frame.</summary>
	protected static void Load(string scene) {
		Application.LoadLevel(scene);
		Engine.Step();
		Engine.Step();
	}

	protected static void Drain(IEnumerator routine) {
		while (routine.MoveNext()) {
		}
	}

	/// <summary>The level list loaded, a level of these meteor codes chosen, and its round up to the first wave.</summary>
	protected static void Play(int code, params int[] targets) {
		Drain(new GameObject("Loader").AddComponent<SequenceLoader>().LoadXML());
		CurrentLevel.current = new Level(targets, Array.ConvertAll(targets, t => 15f), code, 0, 0, true);
		CurrentLevel.levelNum = 0;
		Load("MainGame");
		Run("wait 6.5");
	}

	/// <summary>The commands that reach the scene's InputController from now on.</summary>
	protected static List<InputController.Command> Commands() {
		var fired = new List<InputController.Command>();
		Find("MainController").GetComponent<InputController>().inputEvents += command => fired.Add(command);
		return fired;
	}
}
