// Stand-in for the Unity engine's scene, objects, components and player loop: not Unity, only the
// members the game's scripts call, done plainly, plus Engine for the host that runs the frames.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		// Removes the object and its children from the scene at once.
		public static void Destroy(Object o) {
			if (o is GameObject g) {
				g.transform.parent = null;
				Engine.Remove(g);
			}
		}

		// One scene only, so there is nothing to keep.
		public static void DontDestroyOnLoad(Object o) {
		}

		public static Object Instantiate(Object original) {
			GameObject copy = Copy((GameObject)original, null);
			foreach (GameObject g in Engine.Tree(copy).ToList()) {
				Engine.Send(g, "Awake");
			}
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent) {
			GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name) { tag = original.tag };
			copy.SetActive(original.activeSelf);
			copy.transform.position = original.transform.position;
			copy.transform.eulerAngles = original.transform.eulerAngles;
			copy.transform.parent = parent;
			foreach (Component c in original.components) {
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			foreach (Transform child in original.transform.children) {
				Copy(child.gameObject, copy.transform);
			}
			return copy;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		public readonly List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.scene.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			if (c is MonoBehaviour b) {
				Engine.Call(b, "Awake");
			}
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		public static GameObject FindGameObjectWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component {
		internal bool started;
	}

	public enum Space { World }

	// Positions are world positions; turning a parent does not move its children.
	public class Transform : Component {
		public Vector3 position;
		public Vector3 eulerAngles;
		public readonly List<Transform> children = new List<Transform>();
		Transform _parent;

		public Transform parent {
			get => _parent;
			set {
				_parent?.children.Remove(this);
				_parent = value;
				_parent?.children.Add(this);
			}
		}

		public Transform root => parent == null ? this : parent.root;

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) {
			eulerAngles = new Vector3(eulerAngles.x + xAngle, eulerAngles.y + yAngle, eulerAngles.z + zAngle);
		}
	}

	public enum ForceMode { VelocityChange }

	public class Rigidbody : Component {
		public bool isKinematic;
		public Vector3 velocity;

		public void AddForce(float x, float y, float z, ForceMode mode) {
			velocity = new Vector3(velocity.x + x, velocity.y + y, velocity.z + z);
		}

		internal void Step(float dt) {
			velocity.y -= 9.81f * dt;
			Vector3 p = transform.position;
			transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z + velocity.z * dt);
		}
	}

	public static class Resources {
		static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

		// For the host: a prefab is kept under its path, out of the scene.
		public static void Add(string path, GameObject prefab) {
			Engine.Remove(prefab);
			prefabs[path] = prefab;
		}

		public static Object Load(string path, System.Type systemTypeInstance) =>
			prefabs.TryGetValue(path, out Object o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;
	}

	public static class Application {
		public static bool quitRequested;

		public static string persistentDataPath =>
			System.IO.Directory.CreateDirectory(System.Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
				?? System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "carving")).FullName;

		public static void Quit() {
			quitRequested = true;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			System.Console.WriteLine(message);
		}
	}

	// For the host: the scene's objects in the order they were made, and the frame.
	public static class Engine {
		public static readonly List<GameObject> scene = new List<GameObject>();

		internal static IEnumerable<GameObject> Tree(GameObject g) =>
			new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));

		internal static void Remove(GameObject g) {
			foreach (GameObject o in Tree(g)) {
				scene.Remove(o);
			}
		}

		// Calls the message on the object's scripts, as a touch on it does.
		public static void Send(GameObject target, string message) {
			foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList()) {
				Call(b, message);
			}
		}

		// An exception in a script is logged and the frame goes on.
		internal static void Call(MonoBehaviour b, string message) {
			try {
				b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
			} catch (TargetInvocationException e) {
				Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}

		// Start only for scripts not yet started, the other messages only for started ones.
		static void Each(string message) {
			foreach (MonoBehaviour b in scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList()) {
				if (scene.Contains(b.gameObject) && b.gameObject.activeInHierarchy && (message == "Start") != b.started) {
					b.started = true;
					Call(b, message);
				}
			}
		}

		public static void Frame() {
			Each("Start");
			Each("Update");
			foreach (Rigidbody r in scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody>()).ToList()) {
				if (r != null && !r.isKinematic) {
					r.Step(0.02f);
				}
			}
			GUI.labels.Clear();
			Each("OnGUI");
		}
	}
}
