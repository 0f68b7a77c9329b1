// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.AI): only the members the
// scripts call, plus Engine, the little the host needs to register scenes, run frames and start or
// end a trigger contact. Nothing is rendered; sound calls do nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 MoveTowards (Vector3 from, Vector3 to, float step) {
			Vector3 d = new Vector3 (to.x - from.x, to.y - from.y, to.z - from.z);
			float length = (float)Math.Sqrt (d.x * d.x + d.y * d.y + d.z * d.z);
			if (length <= step) return to;
			return new Vector3 (from.x + d.x * step / length, from.y + d.y * step / length, from.z + d.z * step / length);
		}
		public override string ToString () { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion { }

	public class Object {
		public string name;
		/// <summary>
		/// Only a GameObject can be destroyed in this stub, and any other object fails the cast,
		/// unlike Unity, which also destroys components.
		/// </summary>
		public static void Destroy (Object obj) { Engine.dead.Add ((GameObject)obj); }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}
		/// <summary>
		/// Only sets the flag and sends no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public void SetActive (bool value) { activeSelf = value; }
		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
		public T AddComponent<T> () where T : Component, new () {
			T component = new T { gameObject = this };
			components.Add (component);
			return component;
		}
		/// <summary>
		/// Matches the whole name only, unlike Unity, where a name containing / is read as a path.
		/// </summary>
		public static GameObject Find (string name) { return Engine.objects.FirstOrDefault (o => o.activeInHierarchy && o.name == name); }
		public static GameObject FindWithTag (string tag) { return Engine.objects.FirstOrDefault (o => o.activeInHierarchy && o.tag == tag); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
		Transform up;
		List<Transform> children = new List<Transform> ();
		/// <summary>
		/// Setting null throws here, unlike Unity, where null unparents the transform; the old
		/// parent also keeps the child in its list.
		/// </summary>
		public Transform parent { get { return up; } set { up = value; value.children.Add (this); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public void Invoke (string methodName, float time) { Engine.invokes.Add ((this, methodName, Engine.now + time)); }
		public void CancelInvoke (string methodName) { Engine.invokes.RemoveAll (i => i.script == this && i.method == methodName); }
		public void StartCoroutine (string methodName) {
			IEnumerator routine = (IEnumerator)GetType ().GetMethod (methodName, Engine.Any).Invoke (this, null);
			Engine.Step ((this, routine, 0f));
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class Camera : Behaviour {
		public static Camera main { get { return GameObject.FindWithTag ("MainCamera")?.GetComponent<Camera> (); } }
	}

	public class AudioClip : Object { }

	public class Sprite : Object { }

	public class AudioSource : Behaviour {
		public bool mute, loop;
		public float volume = 1;
		public AudioClip clip;
		public void Play () { }
		public void PlayOneShot (AudioClip clip) { }
	}

	public class Collider : Component { }

	public class SphereCollider : Collider {
		public bool isTrigger;
	}

	public static class PlayerPrefs {
		internal static SortedDictionary<string, int> prefs = new SortedDictionary<string, int> ();
		public static int GetInt (string key) { return prefs.GetValueOrDefault (key); }
		public static void SetInt (string key, int value) { prefs[key] = value; }
		public static void DeleteAll () { prefs.Clear (); }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime;
	}

	public static class Input {
		public static Vector3 acceleration;
	}

	public static class Application {
		public static int loadedLevel { get { return Engine.loaded; } }
		public static void LoadLevel (int index) { Engine.next = index; }
		public static void LoadLevel (string name) { Engine.next = Array.FindIndex (Engine.scenes, s => s.name == name); }
		/// <summary>
		/// Loads at the next frame, like LoadLevel, and returns nothing, unlike Unity, which
		/// returns an AsyncOperation.
		/// </summary>
		public static void LoadLevelAsync (string name) { LoadLevel (name); }
		public static void OpenURL (string url) { Console.WriteLine ("OpenURL " + url); }
		public static void Quit () {
			Console.WriteLine ("Application.Quit");
			Engine.quit = true;
		}
	}

	/// <summary>
	/// The host's side of the engine: the scenes in build order, the frame loop and trigger contacts.
	/// </summary>
	public static class Engine {
		public const float frameTime = 0.02f;
		internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		public static (string name, Action build)[] scenes;
		public static List<GameObject> objects = new List<GameObject> ();
		public static bool quit;
		internal static int loaded = -1, next = -1;
		internal static float now;
		internal static List<GameObject> dead = new List<GameObject> ();
		internal static List<(MonoBehaviour script, string method, float at)> invokes = new List<(MonoBehaviour, string, float)> ();
		static List<(MonoBehaviour script, IEnumerator routine, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)> ();
		static List<(GameObject a, GameObject b)> contacts = new List<(GameObject, GameObject)> ();

		public static IEnumerable<T> Components<T> () { return objects.SelectMany (o => o.components).OfType<T> ().ToList (); }

		public static void Frame () {
			if (next >= 0) {
				objects.Clear ();
				invokes.Clear ();
				routines.Clear ();
				contacts.Clear ();
				loaded = next;
				next = -1;
				scenes[loaded].build ();
				// Awake goes to every script of the new scene, including scripts on hidden
				// objects, unlike Unity, which calls it when the object first becomes active.
				foreach (MonoBehaviour script in Components<MonoBehaviour> ()) Call (script, "Awake");
			}
			Time.deltaTime = frameTime * Time.timeScale;
			now += Time.deltaTime;
			if (Time.timeScale > 0) {
				Run ("FixedUpdate");
				foreach (var c in contacts.ToList ()) {
					if (c.a.activeInHierarchy && c.b.activeInHierarchy) {
						Send (c.a, "OnTriggerStay", c.b);
						Send (c.b, "OnTriggerStay", c.a);
					}
				}
			}
			foreach (var i in invokes.Where (i => i.at <= now).ToList ()) {
				invokes.Remove (i);
				Call (i.script, i.method);
			}
			foreach (var r in routines.Where (r => r.at <= now).ToList ()) {
				routines.Remove (r);
				Step (r);
			}
			Run ("Update");
			Run ("LateUpdate");
			objects.RemoveAll (dead.Contains);
			dead.Clear ();
		}

		/// <summary>
		/// Calls a lifecycle method on each live script, with its Start first when it has not yet run.
		/// </summary>
		static void Run (string method) {
			foreach (MonoBehaviour script in Components<MonoBehaviour> ()) {
				if (script.enabled && script.gameObject.activeInHierarchy) {
					if (!script.started) {
						script.started = true;
						Call (script, "Start");
					}
					Call (script, method);
				}
			}
		}

		internal static void Step ((MonoBehaviour script, IEnumerator routine, float at) r) {
			try {
				if (r.routine.MoveNext ()) routines.Add ((r.script, r.routine, now + ((r.routine.Current as WaitForSeconds)?.seconds ?? 0)));
			} catch (Exception e) {
				Debug.Log (e);
			}
		}

		/// <summary>
		/// Calls a script's method by name, public or private, when it has one; an exception is logged.
		/// </summary>
		public static void Call (MonoBehaviour script, string method, params object[] args) {
			try {
				script.GetType ().GetMethod (method, Any)?.Invoke (script, args);
			} catch (TargetInvocationException e) {
				Debug.Log (e.InnerException);
			}
		}

		public static void Touch (GameObject a, GameObject b, bool enter) {
			if (enter) contacts.Add ((a, b)); else contacts.RemoveAll (c => c == (a, b) || c == (b, a));
			Send (a, enter ? "OnTriggerEnter" : "OnTriggerExit", b);
			Send (b, enter ? "OnTriggerEnter" : "OnTriggerExit", a);
		}

		static void Send (GameObject to, string message, GameObject other) {
			foreach (MonoBehaviour script in to.components.OfType<MonoBehaviour> ().ToList ()) Call (script, message, other.GetComponent<Collider> ());
		}
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text;
	}

	public class Image : Component {
		public Sprite sprite;
	}

	public class Slider : Component {
		public float value;
	}
}

namespace UnityEngine.AI {

	/// <summary>
	/// Moves its object straight toward its destination at speed units a second.
	/// </summary>
	public class NavMeshAgent : MonoBehaviour {
		public float speed = 3.5f;
		Vector3? destination;
		public void SetDestination (Vector3 target) { destination = target; }
		void Update () {
			if (destination != null) transform.position = Vector3.MoveTowards (transform.position, destination.Value, speed * Time.deltaTime);
		}
	}
}
