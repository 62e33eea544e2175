// Stand-in for the Unity engine's player loop: one world of GameObjects, scenes, prefabs and frames,
// with Application, Time, Resources, Debug and PlayerPrefs. It renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Runs a headless imitation of the engine's player loop over one list of GameObjects, with
	/// scenes kept as registered builder delegates and prefabs held outside that list. Frame
	/// advances the clock by a fixed step and runs each message, found by reflection and cached per
	/// type and name, before it applies deferred destroys and any level load requested through
	/// Application. Instantiate copies a hierarchy and points references inside it at the copies.
	/// Reset clears all of this shared static state between runs.
	/// </summary>
	public static class World {
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly HashSet<Object> pendingDestroys = new HashSet<Object>();
		static readonly List<Invoke> invokes = new List<Invoke>();
		static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool buildingPrefab;
		static List<Component> sceneAwakes;
		internal static int pendingLevel = -1;
		internal static int loadedLevel = -1;

		/// <summary>Set by Application.Quit: the host's loop ends.</summary>
		public static bool quit;

		class Invoke {
			public MonoBehaviour owner;
			public string method;
			public float next;
			public float rate;
		}

		/// <summary>Registers a scene builder under its name, in build order.</summary>
		public static void RegisterScene (string name, Action builder) {
			scenes.Add(new KeyValuePair<string, Action>(name, builder));
		}

		/// <summary>Builds a prefab: the objects made inside build live outside the world.</summary>
		public static GameObject Prefab (Func<GameObject> build) {
			buildingPrefab = true;
			try {
				return build();
			} finally {
				buildingPrefab = false;
			}
		}

		/// <summary>Empties the world, the scenes, the prefabs and the clock.</summary>
		public static void Reset () {
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components) {
					c.destroyed = true;
				}
			}
			objects.Clear();
			scenes.Clear();
			prefabs.Clear();
			pendingDestroys.Clear();
			invokes.Clear();
			coroutines.Clear();
			Physics.Reset();
			pendingLevel = -1;
			loadedLevel = -1;
			quit = false;
			Time.time = 0;
		}

		internal static void Add (GameObject go) {
			if (buildingPrefab) {
				go.isPrefab = true;
			} else {
				objects.Add(go);
			}
		}

		/// <summary>The objects in the world, for the host to show.</summary>
		public static GameObject[] Objects () {
			return objects.ToArray();
		}

		// While a scene is built, Awake waits until its objects are set up, as in a loaded scene.
		internal static void Awake (Component c) {
			if (sceneAwakes != null) {
				sceneAwakes.Add(c);
				return;
			}
			if (!c.gameObject.activeInHierarchy) {
				return;
			}
			c.EngineAwake();
			if (c is MonoBehaviour) {
				Call(c, "Awake", null);
			}
		}

		internal static int SceneIndex (string name) {
			return scenes.FindIndex(scene => scene.Key == name);
		}

		internal static string SceneName (int index) {
			return index >= 0 && index < scenes.Count ? scenes[index].Key : null;
		}

		static MethodInfo FindMethod (Type type, string name) {
			string key = type.FullName + ":" + name;
			if (!methods.TryGetValue(key, out MethodInfo found)) {
				for (Type t = type; t != null && found == null; t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && m.GetParameters().Length <= 1) {
							found = m;
							break;
						}
					}
				}
				methods[key] = found;
			}
			return found;
		}

		/// <summary>Calls a message by name; one that returns IEnumerator runs as a coroutine.</summary>
		internal static void Call (Component c, string name, object value) {
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) {
				return;
			}
			object result = Run(c, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			if (result is IEnumerator routine && c is MonoBehaviour mb) {
				coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(mb, routine));
				Step(coroutines.Count - 1);
			}
		}

		// An exception in a script is logged and the frame goes on, as in the engine.
		static object Run (object target, MethodInfo m, object[] args) {
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		static void Step (int index) {
			KeyValuePair<MonoBehaviour, IEnumerator> co = coroutines[index];
			bool more = false;
			try {
				// Only MoveNext is called, once per frame, so whatever a routine yields is
				// ignored, unlike Unity, which holds a routine that yields WaitForSeconds until
				// that time has passed.
				more = co.Value.MoveNext();
			} catch (Exception e) {
				Debug.LogError(e);
			}
			if (!more) {
				coroutines.RemoveAt(index);
			}
		}

		internal static void InvokeRepeating (MonoBehaviour owner, string method, float time, float rate) {
			invokes.Add(new Invoke { owner = owner, method = method, next = Time.time + time, rate = rate });
		}

		internal static void CancelInvoke (MonoBehaviour owner, string method) {
			invokes.RemoveAll(i => i.owner == owner && i.method == method);
		}

		internal static void Destroy (Object obj) {
			if (obj != null) {
				pendingDestroys.Add(obj);
			}
		}

		static void DestroyNow (Object obj) {
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.children.ToArray()) {
					DestroyNow(child.gameObject);
				}
				if (go.transform.parent != null) {
					go.transform.parent.children.Remove(go.transform);
				}
				objects.Remove(go);
				foreach (Component c in go.components) {
					c.destroyed = true;
				}
			} else if (obj is Component c) {
				c.gameObject.components.Remove(c);
			}
			obj.destroyed = true;
		}

		static List<MonoBehaviour> Behaviours () {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray()) {
				if (go.activeInHierarchy) {
					foreach (Component c in go.components.ToArray()) {
						if (c is MonoBehaviour mb && mb.enabled) {
							list.Add(mb);
						}
					}
				}
			}
			return list;
		}

		static void Broadcast (string message, bool startedOnly) {
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb != null && (mb.started || !startedOnly) && mb.enabled && mb.gameObject.activeInHierarchy) {
					Call(mb, message, null);
				}
			}
		}

		/// <summary>Sends a message to every MonoBehaviour in the world.</summary>
		public static void SendToAll (string message) {
			Broadcast(message, false);
		}

		/// <summary>
		/// One frame of 0.02 s: pending Starts, FixedUpdate, physics events, Update, invokes and
		/// coroutines, OnGUI, then destroys and a pending level load.
		/// </summary>
		public static void Frame () {
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour mb in Behaviours()) {
				if (!mb.started && mb != null) {
					mb.started = true;
					Call(mb, "Start", null);
				}
			}
			// FixedUpdate runs once per frame here, unlike Unity, where the fixed timestep decides
			// how many times it runs in a frame.
			Broadcast("FixedUpdate", true);
			Physics.Step();
			Broadcast("Update", true);
			foreach (Invoke i in invokes.ToArray()) {
				if (i.owner == null) {
					invokes.Remove(i);
				} else if (Time.time >= i.next - 0.0001f && invokes.Contains(i)) {
					i.next += i.rate;
					Call(i.owner, i.method, null);
				}
			}
			for (int n = coroutines.Count - 1; n >= 0; n--) {
				if (coroutines[n].Key == null) {
					coroutines.RemoveAt(n);
				} else {
					Step(n);
				}
			}
			GUI.BeginPass();
			Broadcast("OnGUI", true);
			GUI.EndPass();
			Input.EndFrame();
			foreach (Object obj in new List<Object>(pendingDestroys)) {
				DestroyNow(obj);
			}
			pendingDestroys.Clear();
			if (pendingLevel >= 0) {
				LoadNow(pendingLevel);
			}
		}

		static void LoadNow (int index) {
			pendingLevel = -1;
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null && !go.keepOnLoad) {
					DestroyNow(go);
				}
			}
			loadedLevel = index;
			sceneAwakes = new List<Component>();
			scenes[index].Value();
			List<Component> awakes = sceneAwakes;
			sceneAwakes = null;
			foreach (Component c in awakes) {
				Awake(c);
			}
		}

		/// <summary>
		/// Copies a GameObject with its children: each component a fresh instance with its public
		/// fields copied (every field of the engine's own), references into the copied hierarchy
		/// pointing at the copies.
		/// </summary>
		internal static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			if (original == null) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Component originalComponent = original as Component;
			GameObject source = originalComponent != null ? originalComponent.gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject copy = CopyTree(source, null, map, made);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component from && !(from is Transform)) {
					CopyFields(from, (Component)pair.Value, map);
				}
			}
			foreach (GameObject go in made) {
				Add(go);
			}
			if (!copy.isPrefab) {
				foreach (GameObject go in made) {
					foreach (Component c in go.components.ToArray()) {
						Awake(c);
					}
				}
			}
			return originalComponent != null ? map[originalComponent] : copy;
		}

		static GameObject CopyTree (GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> made) {
			bool building = buildingPrefab;
			buildingPrefab = true;
			GameObject copy = new GameObject(source.name);
			buildingPrefab = building;
			copy.isPrefab = building;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			made.Add(copy);
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			foreach (Component c in source.components) {
				if (!(c is Transform)) {
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.Attach(n);
					map[c] = n;
				}
			}
			foreach (Transform child in source.transform.children) {
				CopyTree(child.gameObject, copy.transform, map, made);
			}
			return copy;
		}

		static void CopyFields (Component from, Component to, Dictionary<Object, Object> map) {
			Assembly engine = typeof(Component).Assembly;
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Private fields of game scripts are not copied here even with SerializeField,
					// which Unity's Instantiate would copy.
					if (f.IsDefined(typeof(NonSerializedAttribute)) || (!f.IsPublic && t.Assembly != engine)) {
						continue;
					}
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap (object value, Dictionary<Object, Object> map) {
			if (value is Object o && map.TryGetValue(o, out Object mapped)) {
				return mapped;
			}
			if (value is Array array) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) {
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			return value;
		}
	}

	public static class Application {
		/// <summary>The host's setting: true for a web player with a keyboard, false for a touch device.</summary>
		public static bool isWebPlayer { get; set; }

		public static int loadedLevel { get { return World.loadedLevel; } }

		public static string loadedLevelName { get { return World.SceneName(World.loadedLevel); } }

		// Replaces the world at the end of the frame.
		public static void LoadLevel (string name) {
			int index = World.SceneIndex(name);
			if (index < 0) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			World.pendingLevel = index;
		}

		public static void LoadLevel (int index) {
			LoadLevel(World.SceneName(index));
		}

		public static void Quit () {
			World.SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
			World.quit = true;
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		/// <summary>
		/// A fixed step, unlike Unity, where deltaTime is the measured length of the last frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
	}

	public static class Resources {
		/// <summary>Registers a prefab built with World.Prefab under the name that Load takes.</summary>
		public static void Register (string name, GameObject prefab) {
			World.prefabs[name] = prefab;
		}

		public static Object Load (string name) {
			if (name != null && World.prefabs.TryGetValue(name, out GameObject prefab)) {
				return prefab;
			}
			// Unity's Resources.Load gives null for a missing name without logging an error; this
			// stub logs one as well.
			Debug.LogError("Resources.Load: no resource named '" + name + "'");
			return null;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine(message);
		}

		public static void LogError (object message) {
			Console.WriteLine("Error: " + message);
		}
	}

	/// <summary>
	/// Kept in memory and, where the host names a file, loaded from and saved to it as readable
	/// text, one key a line ("int Kills=3", "string NBBUID=abc").
	/// </summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		public static void Load (string path) {
			file = path;
			values.Clear();
			if (path == null || !File.Exists(path)) {
				return;
			}
			foreach (string line in File.ReadAllLines(path)) {
				int space = line.IndexOf(' ');
				int equals = line.IndexOf('=');
				if (space < 0 || equals < space) {
					continue;
				}
				string key = line.Substring(space + 1, equals - space - 1);
				string value = line.Substring(equals + 1);
				if (line.StartsWith("int ")) {
					values[key] = int.Parse(value);
				} else {
					values[key] = value;
				}
			}
		}

		public static int GetInt (string key) {
			return values.TryGetValue(key, out object v) && v is int i ? i : 0;
		}

		public static void SetInt (string key, int value) {
			values[key] = value;
		}

		public static string GetString (string key) {
			return values.TryGetValue(key, out object v) && v is string s ? s : "";
		}

		public static void SetString (string key, string value) {
			values[key] = value ?? "";
		}

		public static bool HasKey (string key) {
			return values.ContainsKey(key);
		}

		public static void Save () {
			// With no file named through Load, Save keeps the values only in memory, unlike Unity,
			// which writes them to the platform's storage.
			if (file == null) {
				return;
			}
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in values) {
				lines.Add((pair.Value is int ? "int " : "string ") + pair.Key + "=" + pair.Value);
			}
			File.WriteAllLines(file, lines);
		}
	}
}
