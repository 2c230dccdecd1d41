// Working replacement of the iTween tweening library, written from the game's calls only. Each
// tween is a component on its object that runs over game time after its delay, ends exactly on its
// end value, and sends onupdate each step and oncomplete once at the end by SendMessage. Every ease
// type follows one (linear) curve.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInQuart, easeOutExpo, easeOutBounce }

	/// <summary>The full-screen fade made by CameraFadeAdd; its material colour's alpha is the fade.</summary>
	public static GameObject cameraFade;

	Hashtable args;
	float delay;
	float time;
	double startTime;
	Func<Action<float>> begin;
	Action<float> apply;
	object value;
	bool stopped;

	public static Hashtable Hash(params object[] args) {
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	static float Float(Hashtable args, string key, float fallback) {
		return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	/// <summary>begin runs when the delay is over: it reads the start values and returns the step.</summary>
	static iTween Launch(GameObject target, Hashtable args, Func<Action<float>> begin) {
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.delay = Float(args, "delay", 0f);
		tween.time = Float(args, "time", 1f);
		tween.startTime = Engine.time;
		tween.begin = begin;
		return tween;
	}

	void Update() {
		double elapsed = Engine.time - startTime - delay;
		if (stopped || elapsed < -1e-6)
			return;
		if (apply == null)
			apply = begin();
		float t = elapsed >= time - 1e-6 ? 1f : (float)(elapsed / time);
		apply(t);
		if (args.Contains("onupdate"))
			gameObject.SendMessage((string)args["onupdate"], args.Contains("onupdateparams") ? args["onupdateparams"] : value, SendMessageOptions.DontRequireReceiver);
		if (t < 1f)
			return;
		stopped = true;
		Destroy(this);
		if (args.Contains("oncomplete")) {
			GameObject target = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			target.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) {
		MoveTo(target, Hash("position", position, "time", time));
	}

	/// <summary>To position (a Vector3 or a Transform's position at the start), or along path.</summary>
	public static void MoveTo(GameObject target, Hashtable args) {
		Transform transform = target.transform;
		Launch(target, args, () => {
			if (args.Contains("path")) {
				Vector3[] path = (Vector3[])args["path"];
				return t => transform.position = PointOnPath(path, t);
			}
			Vector3 from = transform.position;
			Transform goal = args["position"] as Transform;
			Vector3 to = goal != null ? goal.position : (Vector3)args["position"];
			return t => transform.position = Vector3.Lerp(from, to, t);
		});
	}

	/// <summary>Jumps to position, or to z alone, and moves back to where it was.</summary>
	public static void MoveFrom(GameObject target, Hashtable args) {
		Transform transform = target.transform;
		Vector3 to = transform.position;
		Vector3 from = args.Contains("position") ? (Vector3)args["position"] : new Vector3(to.x, to.y, Float(args, "z", to.z));
		transform.position = from;
		Launch(target, args, () => t => transform.position = Vector3.Lerp(from, to, t));
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time) {
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		Transform transform = target.transform;
		Vector3 to = (Vector3)args["scale"];
		Launch(target, args, () => {
			Vector3 from = transform.localScale;
			return t => transform.localScale = Vector3.Lerp(from, to, t);
		});
	}

	/// <summary>The renderer's material colour to alpha (or amount).</summary>
	public static void FadeTo(GameObject target, Hashtable args) {
		Renderer renderer = target.renderer;
		float to = Float(args, "alpha", Float(args, "amount", 0f));
		Launch(target, args, () => {
			if (renderer == null)
				return t => {};
			float from = renderer.material.color.a;
			return t => renderer.material.color.a = Mathf.Lerp(from, to, t);
		});
	}

	/// <summary>To the Euler angles in rotation.</summary>
	public static void RotateTo(GameObject target, Hashtable args) {
		Transform transform = target.transform;
		Vector3 to = (Vector3)args["rotation"];
		Launch(target, args, () => {
			Vector3 from = transform.rotation.eulerAngles;
			return t => transform.rotation = Quaternion.Euler(Mathf.Lerp(from.x, to.x, t), Mathf.Lerp(from.y, to.y, t), Mathf.Lerp(from.z, to.z, t));
		});
	}

	/// <summary>A float from from to to; onupdate gets the value.</summary>
	public static void ValueTo(GameObject target, Hashtable args) {
		float from = Float(args, "from", 0f);
		float to = Float(args, "to", 0f);
		iTween tween = null;
		tween = Launch(target, args, () => t => tween.value = Mathf.Lerp(from, to, t));
	}

	/// <summary>Shakes by up to x and y, less as it goes, and ends back in place.</summary>
	public static void ShakePosition(GameObject target, Hashtable args) {
		Transform transform = target.transform;
		float x = Float(args, "x", 0f);
		float y = Float(args, "y", 0f);
		Launch(target, args, () => {
			Vector3 rest = transform.position;
			return t => transform.position = rest + new Vector3(UnityEngine.Random.Range(-x, x), UnityEngine.Random.Range(-y, y), 0) * (1f - t);
		});
	}

	/// <summary>The object's AudioSource to volume and pitch.</summary>
	public static void AudioTo(GameObject target, float volume, float pitch, float time) {
		AudioSource source = target.audio;
		Launch(target, Hash("time", time), () => {
			float fromVolume = source.volume;
			float fromPitch = source.pitch;
			return t => {
				source.volume = Mathf.Lerp(fromVolume, volume, t);
				source.pitch = Mathf.Lerp(fromPitch, pitch, t);
			};
		});
	}

	/// <summary>A clear full-screen fade, made once a scene.</summary>
	public static GameObject CameraFadeAdd() {
		if (cameraFade == null) {
			cameraFade = new GameObject("iTween Camera Fade");
			cameraFade.AddComponent<Renderer>().material.color = new Color(0, 0, 0, 0);
		}
		return cameraFade;
	}

	public static void CameraFadeTo(Hashtable args) {
		if (cameraFade != null)
			FadeTo(cameraFade, args);
	}

	/// <summary>The fade jumps to amount and goes back to what it was.</summary>
	public static void CameraFadeFrom(Hashtable args) {
		if (cameraFade == null)
			return;
		Material fade = cameraFade.renderer.material;
		float back = fade.color.a;
		fade.color.a = Float(args, "amount", 1f);
		args["amount"] = back;
		FadeTo(cameraFade, args);
	}

	public static Vector3 PointOnPath(Transform[] path, float percent) {
		return PointOnPath(Array.ConvertAll(path, p => p.position), percent);
	}

	/// <summary>The point at that fraction of a Catmull-Rom curve through the points.</summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent) {
		int n = path.Length;
		var p = new Vector3[n + 2];
		Array.Copy(path, 0, p, 1, n);
		p[0] = path[0] + (path[0] - path[1]);
		p[n + 1] = path[n - 1] + (path[n - 1] - path[n - 2]);
		int sections = n - 1;
		int current = Math.Min((int)(Mathf.Clamp01(percent) * sections), sections - 1);
		float u = Mathf.Clamp01(percent) * sections - current;
		Vector3 a = p[current], b = p[current + 1], c = p[current + 2], d = p[current + 3];
		return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	/// <summary>Ends the object's tweens; they send nothing more.</summary>
	public static void Stop(GameObject target) {
		foreach (Component c in target.components)
			if (c is iTween) {
				((iTween)c).stopped = true;
				Destroy(c);
			}
	}
}
