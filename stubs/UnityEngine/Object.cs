// Stand-in for the Unity engine's object model: objects, GameObjects, components and transforms.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator == (Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals (object other) {
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode () {
			return base.GetHashCode();
		}

		public override string ToString () {
			// Unity's Object.ToString adds the type in parentheses after the name; this stub gives
			// the bare name.
			return name;
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			return World.Instantiate(original, position, rotation);
		}

		public static void Destroy (Object obj) {
			World.Destroy(obj);
		}

		public static void DontDestroyOnLoad (Object target) {
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T> () where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType (Type type) {
			foreach (GameObject go in World.Objects()) {
				if (go.activeInHierarchy) {
					Component c = go.GetComponent(type);
					if (c != null) {
						return c;
					}
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab;
		internal bool keepOnLoad;
		bool active = true;

		public string tag = "Untagged";
		public int layer;

		public GameObject (string name) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			World.Add(this);
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			// Only the flag changes here: unlike Unity, no OnEnable, OnDisable or first Awake runs
			// when the object is switched on or off.
			active = value;
		}

		internal void Attach (Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T> () where T : Component {
			return (T)AddComponent(typeof(T));
		}

		// Adds the [RequireComponent] types first; Awake runs at once for an object in the world.
		public Component AddComponent (Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(required.m_Type0) == null) {
					AddComponent(required.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (!isPrefab) {
				World.Awake(c);
			}
			return c;
		}

		public T GetComponent<T> () {
			foreach (Component c in components) {
				if (c is T t) {
					return t;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T> () {
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (c is T t) {
					found.Add(t);
				}
			}
			return found.ToArray();
		}

		public Component GetComponent (Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		public static GameObject Find (string name) {
			// Unity treats a name with a slash as a path through the hierarchy; here the whole
			// string must equal one active object's name.
			foreach (GameObject go in World.Objects()) {
				if (go.activeInHierarchy && go.name == name) {
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			List<GameObject> found = new List<GameObject>();
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws a UnityException.
			foreach (GameObject go in World.Objects()) {
				if (go.activeInHierarchy && go.tag == tag) {
					found.Add(go);
				}
			}
			return found.ToArray();
		}

		public void SendMessage (string methodName) {
			SendMessage(methodName, null);
		}

		// Calls the method of that name, public or private, on each component of this object.
		public void SendMessage (string methodName, object value) {
			foreach (Component c in components.ToArray()) {
				World.Call(c, methodName, value);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public string tag {
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T> () {
			return gameObject.GetComponents<T>();
		}

		internal virtual void EngineAwake () {
		}
	}

	public class Behaviour : Component {
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			// A plain flag in this stub, whereas Unity calls OnEnable or OnDisable on a
			// MonoBehaviour when enabled changes.
			set { isEnabled = value; }
		}
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized]
		internal bool started;

		public void InvokeRepeating (string methodName, float time, float repeatRate) {
			World.InvokeRepeating(this, methodName, time, repeatRate);
		}

		public void CancelInvoke (string methodName) {
			World.CancelInvoke(this, methodName);
		}
	}

	public class Transform : Component {
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Transform root {
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		// A direct child by name.
		public Transform Find (string name) {
			// Unity's Transform.Find also follows a slash-separated path down to deeper
			// descendants; this stub compares each direct child's name with the whole string.
			foreach (Transform child in children) {
				if (child.name == name) {
					return child;
				}
			}
			return null;
		}

		public Transform FindChild (string name) {
			return Find(name);
		}

		public Vector3 TransformDirection (Vector3 direction) {
			return rotation * direction;
		}

		public Vector3 TransformDirection (float x, float y, float z) {
			return TransformDirection(new Vector3(x, y, z));
		}

		public void Rotate (float xAngle, float yAngle, float zAngle) {
			localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void Rotate (Vector3 eulerAngles) {
			Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z);
		}

		public void LookAt (Vector3 worldPosition) {
			rotation = Quaternion.LookRotation(worldPosition - position);
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type m_Type0;

		public RequireComponent (Type requiredComponent) {
			m_Type0 = requiredComponent;
		}
	}

	public class UnityException : Exception {
	}
}
