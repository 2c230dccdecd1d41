// Stand-in of the Unity engine's services: Debug, Application, Time, Input and KeyCode, Resources,
// TextAsset and WWW (file:/// URLs read from disk). Only what the game and the host call.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public enum LogType { Error, Log }

	public static class Debug {
		public static void Log(object message) { Application.Report(message, LogType.Log); }
		public static void LogError(object message) { Application.Report(message, LogType.Error); }
	}

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		/// <summary>The running program's folder unless the host or a test sets another.</summary>
		public static string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get { return Engine.SceneName(loadedLevel); } }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(string name) {
			int index = Engine.SceneIndex(name);
			if (index < 0)
				Debug.LogError("Level '" + name + "' couldn't be loaded");
			else
				Engine.RequestLoad(index);
		}

		public static void LoadLevel(int index) { Engine.RequestLoad(index); }

		internal static void Report(object message, LogType type) {
			if (logMessageReceived != null)
				logMessageReceived(message == null ? "Null" : message.ToString(), string.Empty, type);
		}
	}

	public static class Time {
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time { get { return (float)Engine.time; } }
	}

	public enum KeyCode { Space, O, I, P, KeypadMultiply, KeypadPlus, KeypadMinus, RightArrow, LeftArrow }

	public static class Input {
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> now = new HashSet<KeyCode>();
		static HashSet<KeyCode> before = new HashSet<KeyCode>();

		/// <summary>The host presses or releases a key; frames see it from the next one on.</summary>
		public static void Hold(KeyCode key, bool down) {
			if (down)
				held.Add(key);
			else
				held.Remove(key);
		}

		internal static void Step() {
			before = now;
			now = new HashSet<KeyCode>(held);
		}

		public static bool GetKey(KeyCode key) { return now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && before.Contains(key); }
	}

	public class TextAsset : Object {
		public string text;
	}

	public static class Resources {
		/// <summary>
		/// A text file in the Resources folder beside the program, as a TextAsset; else what the host
		/// registered under that path; else null.
		/// </summary>
		public static Object Load(string path) {
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (Directory.Exists(folder))
				foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
					return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			Object resource;
			Engine.resources.TryGetValue(path, out resource);
			return resource;
		}
	}

	/// <summary>Reads a file:/// URL at once; error is set when the file is missing.</summary>
	public class WWW {
		public string text;
		public string error;

		public WWW(string url) {
			string path = url.Substring("file://".Length);
			path = Path.DirectorySeparatorChar == '/' ? "/" + path.TrimStart('/') : path.TrimStart('/');
			if (File.Exists(path))
				text = File.ReadAllText(path);
			else
				error = "Couldn't open file " + path;
		}
	}
}
