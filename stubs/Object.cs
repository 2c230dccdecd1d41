// Stand-in of the Unity engine's object model (Object, GameObject, Component, Transform):
// destroyed objects compare equal to null, Instantiate copies a hierarchy, SendMessage reaches
// the methods of every behaviour on an object. Only what the game, iTween and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Keeps scene objects in Engine.objects, makes destroyed ones equal null, copies a hierarchy
	/// for Instantiate and remaps fields that point into it, and finds SendMessage receivers by
	/// reflection.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) {
			if ((object)obj != null)
				Engine.destroyQueue.Add(obj);
		}

		public static Object Instantiate(Object original) {
			// Only a GameObject can be copied here, because a component throws on this cast,
			// unlike Unity, which copies the component's object and returns the new component.
			GameObject source = (GameObject)original;
			return Instantiate(original, source.transform.position, source.transform.rotation);
		}

		/// <summary>A live copy of the object, its children and components; Awake runs at once.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<object, object>();
			var created = new List<Component>();
			GameObject copy = Copy((GameObject)original, map, created);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component c in created) {
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object value = f.GetValue(c);
						if (value != null && map.ContainsKey(value))
							f.SetValue(c, map[value]);
					}
				}
			}
			foreach (Component c in created)
				Engine.Added(c);
			return copy;
		}

		static GameObject Copy(GameObject source, Dictionary<object, object> map, List<Component> created) {
			var copy = new GameObject(source.name);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.rotation = source.transform.rotation;
			foreach (Component c in source.components) {
				if (c is Transform)
					continue;
				Component clone = c.Clone();
				clone.gameObject = copy;
				copy.components.Add(clone);
				map[c] = clone;
				created.Add(clone);
			}
			foreach (Transform child in source.transform.children)
				Copy(child.gameObject, map, created).transform.parent = copy.transform;
			return copy;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool isPrefab;
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		/// <summary>Prefabs, and their children, are not in the scene.</summary>
		internal bool IsPrefab {
			get { return isPrefab || (transform.parent != null && transform.parent.gameObject.IsPrefab); }
		}

		internal bool IsLive { get { return !destroyed && !IsPrefab; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Engine.Added(component);
			return component;
		}

		public T GetComponent<T>() where T : class {
			foreach (Component c in components)
				if (c is T)
					return c as T;
			return null;
		}

		public T GetComponentInChildren<T>() where T : class {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>This object's components first, then its children's, depth first.</summary>
		public T[] GetComponentsInChildren<T>() where T : class {
			var result = new List<T>();
			Collect(result);
			return result.ToArray();
		}

		void Collect<T>(List<T> result) where T : class {
			foreach (Component c in components)
				if (c is T)
					result.Add(c as T);
			foreach (Transform child in transform.children)
				child.gameObject.Collect(result);
		}

		/// <summary>A live scene object of that name.</summary>
		public static GameObject Find(string name) {
			// Names are compared whole, so a name with a slash is not followed as a path, unlike
			// Unity's GameObject.Find.
			foreach (GameObject go in Engine.objects)
				if (go.IsLive && go.name == name)
					return go;
			return null;
		}

		/// <summary>
		/// Calls the method of that name on every behaviour of the object: the one whose parameter
		/// fits value, else one without parameters. A method returning IEnumerator runs as a coroutine.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (destroyed)
				return;
			bool received = false;
			foreach (Component c in components.ToArray()) {
				MonoBehaviour behaviour = c as MonoBehaviour;
				if (behaviour == null)
					continue;
				MethodInfo method = Engine.FindMessageMethod(c.GetType(), methodName, value);
				if (method == null)
					continue;
				received = true;
				object[] args = method.GetParameters().Length == 0 ? new object[0] : new object[] { value };
				object result = Engine.Invoke(behaviour, method, args);
				if (result is IEnumerator)
					behaviour.StartCoroutine((IEnumerator)result);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			gameObject.SendMessage(methodName, value, options);
		}

		/// <summary>The copy that Instantiate makes; fields are copied as they are.</summary>
		internal virtual Component Clone() { return (Component)MemberwiseClone(); }
	}

	/// <summary>position is the parent's position plus localPosition; no parent rotation or scale.</summary>
	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent {
			get { return parentTransform; }
			// localPosition stays as it was, so the world position moves with the new parent,
			// unlike Unity, which keeps the world position.
			set {
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform FindChild(string name) {
			foreach (Transform child in children)
				if (child.name == name)
					return child;
			return null;
		}
	}
}
