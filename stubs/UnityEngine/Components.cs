// Stand-in for the Unity engine's other components and services: cameras, animators, audio,
// renderers, input, screen and the immediate-mode GUI, whose labels and buttons the host reads.
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60;

		// The active, enabled camera tagged MainCamera.
		public static Camera main {
			get {
				foreach (GameObject go in World.Objects()) {
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled && go.activeInHierarchy && go.tag == "MainCamera") {
						return c;
					}
				}
				return null;
			}
		}

		// A plain perspective projection; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint (Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float focal = Screen.height / 2f / (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float z = local.z == 0 ? 1e-5f : local.z;
			return new Vector3(Screen.width / 2f + local.x / z * focal, Screen.height / 2f + local.y / z * focal, local.z);
		}
	}

	public class Animator : Behaviour {
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat (string name, float value) {
			floats[name] = value;
		}

		public float GetFloat (string name) {
			return floats.TryGetValue(name, out float value) ? value : 0;
		}
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool playOnAwake = true;
		[System.NonSerialized]
		float playStart = -1;

		internal override void EngineAwake () {
			if (playOnAwake) {
				Play();
			}
		}

		public void Play () {
			playStart = Time.time;
		}

		// Playing for its clip's length.
		public bool isPlaying {
			get { return playStart >= 0 && clip != null && Time.time < playStart + clip.length; }
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class Texture : Object {
	}

	/// <summary>Set by the host: axes hold their value, a key is down for one frame.</summary>
	public static class Input {
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> keysDown = new HashSet<string>();

		public static void SetAxis (string axisName, float value) {
			axes[axisName] = value;
		}

		public static void PressKey (string name) {
			keysDown.Add(name);
		}

		internal static void EndFrame () {
			keysDown.Clear();
		}

		public static float GetAxis (string axisName) {
			return axes.TryGetValue(axisName, out float value) ? value : 0;
		}

		public static bool GetKeyDown (string name) {
			return keysDown.Contains(name);
		}
	}

	public static class Screen {
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
	}

	public class GUIStyle {
		public TextAnchor alignment;
		public int fontSize;

		public GUIStyle () {
		}

		public GUIStyle (string styleName) {
		}

		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public class GUISkin {
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

		public GUIStyle GetStyle (string styleName) {
			if (!styles.TryGetValue(styleName, out GUIStyle style)) {
				style = new GUIStyle(styleName);
				styles[styleName] = style;
			}
			return style;
		}
	}

	/// <summary>
	/// Records what each OnGUI pass draws; a button returns true in the pass after the host taps a
	/// point inside its rect.
	/// </summary>
	public static class GUI {
		public static Color color = new Color(1, 1, 1, 1);
		public static int depth;
		public static GUISkin skin = new GUISkin();

		/// <summary>What the last OnGUI pass drew: labels with their text, buttons with null.</summary>
		public static readonly List<KeyValuePair<Rect, string>> drawn = new List<KeyValuePair<Rect, string>>();
		static readonly List<KeyValuePair<Rect, string>> drawing = new List<KeyValuePair<Rect, string>>();
		static Vector2? tap;

		public static void Tap (float x, float y) {
			tap = new Vector2(x, y);
		}

		internal static void BeginPass () {
			drawing.Clear();
		}

		internal static void EndPass () {
			tap = null;
			drawn.Clear();
			drawn.AddRange(drawing);
		}

		public static bool Button (Rect position, Texture image, GUIStyle style) {
			drawing.Add(new KeyValuePair<Rect, string>(position, null));
			return tap.HasValue && position.Contains(tap.Value);
		}

		public static void Label (Rect position, string text, GUIStyle style) {
			drawing.Add(new KeyValuePair<Rect, string>(position, text));
		}
	}
}
