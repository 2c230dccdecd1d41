// Stand-in of the Unity engine's built-in components and assets (Renderer, Material, Texture2D,
// TextMesh, Camera, Light, AudioSource, AudioClip, ParticleSystem, TrailRenderer, Collider): they
// keep their values and draw, play or simulate nothing, except AudioSource's play time.
using System.Collections.Generic;

namespace UnityEngine {
	public class Texture2D : Object {
		public Texture2D(int width, int height) {}
	}

	public class Material : Object {
		public Texture2D mainTexture;
		public Color color = new Color(1, 1, 1, 1);
		public Vector2 mainTextureOffset;

		public Material() {}

		public Material(Material source) {
			name = source.name;
			mainTexture = source.mainTexture;
			color = source.color;
			mainTextureOffset = source.mainTextureOffset;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		Material own;

		/// <summary>The renderer's own copy of its material.</summary>
		public Material material {
			get { return own ?? (own = new Material()); }
			set { own = value == null ? null : new Material(value); }
		}

		internal override Component Clone() {
			var copy = (Renderer)base.Clone();
			copy.material = own;
			return copy;
		}
	}

	public class TrailRenderer : Renderer {
		public float time;
		public float startWidth;
		public float endWidth;
	}

	public class TextMesh : Component {
		public string text = string.Empty;
	}

	public class Camera : Component {
		/// <summary>The scene's first camera.</summary>
		public static Camera main {
			get {
				foreach (GameObject go in Engine.SceneObjects()) {
					Camera camera = go.GetComponent<Camera>();
					if (camera != null)
						return camera;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }
	}

	public class Light : Component {
		public float range;
		public float intensity;
	}

	public class Collider : Component {}

	public class ParticleSystem : Component {
		public float emissionRate;
	}

	public class AudioClip : Object {
		public float length;
	}

	/// <summary>isPlaying stays true for the clip's length of game time after Play.</summary>
	public class AudioSource : Component {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		bool played;
		double playEnd;

		public bool isPlaying { get { return clip != null && played && (loop || Engine.time < playEnd); } }

		public void Play() {
			played = true;
			playEnd = Engine.time + (clip != null ? clip.length : 0);
		}

		public void PlayOneShot(AudioClip clip) {}
	}
}
