// Stand-in of the Unity engine's player loop, for the host that drives it: scenes are registered
// as builders, resources by path, and each Step is one frame of 1/60 s: pending Starts, every
// Update, coroutines, then the end of the frame (destroys, a pending scene load).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static List<string> sceneNames = new List<string>();
		static List<Action> sceneBuilders = new List<Action>();
		static List<Component> pendingAwake;
		static int pendingLoad = -1;
		internal static int frame;
		internal static double time;

		/// <summary>Forgets every object, scene, resource, held key and the game time.</summary>
		public static void Reset() {
			foreach (GameObject go in objects.ToArray())
				DestroyNow(go);
			destroyQueue.Clear();
			resources.Clear();
			sceneNames.Clear();
			sceneBuilders.Clear();
			pendingLoad = -1;
			frame = 0;
			time = 0;
			Input.held.Clear();
			Input.Step();
			Input.Step();
		}

		/// <summary>Registers the next scene of the build order.</summary>
		public static void AddScene(string name, Action build) {
			sceneNames.Add(name);
			sceneBuilders.Add(build);
		}

		public static void AddResource(string path, Object resource) {
			resources[path] = resource;
		}

		/// <summary>Makes an original to copy: out of the scene, never updated, kept across loads.</summary>
		public static GameObject Prefab(GameObject original) {
			original.isPrefab = true;
			return original;
		}

		public static IEnumerable<GameObject> SceneObjects() {
			foreach (GameObject go in objects.ToArray())
				if (go.IsLive)
					yield return go;
		}

		internal static int SceneIndex(string name) {
			return sceneNames.IndexOf(name);
		}

		internal static string SceneName(int index) {
			return index >= 0 && index < sceneNames.Count ? sceneNames[index] : null;
		}

		internal static void RequestLoad(int index) {
			if (index < 0 || index >= sceneBuilders.Count)
				Debug.LogError("Level " + index + " couldn't be loaded");
			else
				pendingLoad = index;
		}

		/// <summary>Loads the scene now: every scene object goes, the builder runs, then Awake.</summary>
		public static void LoadNow(int index) {
			foreach (GameObject go in objects.ToArray())
				if (!go.IsPrefab)
					DestroyNow(go);
			Application.loadedLevel = index;
			pendingAwake = new List<Component>();
			sceneBuilders[index]();
			List<Component> awake = pendingAwake;
			pendingAwake = null;
			foreach (Component c in awake)
				if (!c.destroyed && c.gameObject.IsLive)
					Awake(c);
		}

		internal static void Added(Component c) {
			if (pendingAwake != null)
				pendingAwake.Add(c);
			else if (c.gameObject.IsLive)
				Awake(c);
		}

		static void Awake(Component c) {
			MethodInfo method = FindMessageMethod(c.GetType(), "Awake", null);
			if (c is MonoBehaviour && method != null)
				Invoke(c, method, new object[0]);
		}

		/// <summary>One frame of game time.</summary>
		public static void Step() {
			frame++;
			time += Time.deltaTime;
			Input.Step();
			List<MonoBehaviour> behaviours = LiveBehaviours();
			foreach (MonoBehaviour b in behaviours) {
				if (b.started || b.destroyed)
					continue;
				b.started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in behaviours)
				if (b.started && !b.destroyed)
					Call(b, "Update");
			foreach (MonoBehaviour b in LiveBehaviours())
				foreach (Coroutine c in b.coroutines.ToArray())
					if (c.Ready && !b.destroyed)
						c.Step();
			EndOfFrame();
		}

		static void EndOfFrame() {
			while (destroyQueue.Count > 0) {
				Object[] queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object obj in queue) {
					if (obj is GameObject)
						DestroyNow((GameObject)obj);
					else if (obj is Component && !obj.destroyed) {
						Component c = (Component)obj;
						c.gameObject.components.Remove(c);
						Forget(c);
					}
				}
			}
			if (pendingLoad >= 0) {
				int index = pendingLoad;
				pendingLoad = -1;
				LoadNow(index);
			}
		}

		static void DestroyNow(GameObject go) {
			if (go.destroyed)
				return;
			foreach (Transform child in go.transform.children.ToArray())
				DestroyNow(child.gameObject);
			go.destroyed = true;
			foreach (Component c in go.components)
				Forget(c);
			if (go.transform.parent != null)
				go.transform.parent.children.Remove(go.transform);
			objects.Remove(go);
		}

		static void Forget(Component c) {
			c.destroyed = true;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
				foreach (Coroutine routine in b.coroutines.ToArray())
					routine.Stop();
		}

		static List<MonoBehaviour> LiveBehaviours() {
			var result = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (go.IsLive)
					foreach (Component c in go.components)
						if (c is MonoBehaviour)
							result.Add((MonoBehaviour)c);
			return result;
		}

		static void Call(MonoBehaviour b, string name) {
			MethodInfo method = FindMessageMethod(b.GetType(), name, null);
			if (method != null)
				Invoke(b, method, new object[0]);
		}

		static Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

		/// <summary>
		/// The method of that name, of any visibility, whose one parameter fits value's type; else
		/// the one without parameters.
		/// </summary>
		internal static MethodInfo FindMessageMethod(Type type, string name, object value) {
			string key = type.FullName + ":" + name;
			MethodInfo[] methods;
			if (!methodCache.TryGetValue(key, out methods)) {
				var found = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1)
							found.Add(m);
				methods = methodCache[key] = found.ToArray();
			}
			MethodInfo none = null;
			foreach (MethodInfo m in methods) {
				ParameterInfo[] parameters = m.GetParameters();
				if (parameters.Length == 0)
					none = none ?? m;
				else if (value != null && parameters[0].ParameterType.IsInstanceOfType(value))
					return m;
			}
			return none;
		}

		/// <summary>A script's exception is logged, as the engine does, and the frame goes on.</summary>
		internal static object Invoke(object target, MethodInfo method, object[] args) {
			object result = null;
			Run(() => { result = method.Invoke(target, args); return true; });
			return result;
		}

		internal static bool Run(Func<bool> body) {
			try {
				return body();
			} catch (Exception e) {
				if (e is TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
				return false;
			}
		}
	}
}
