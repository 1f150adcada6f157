// Stand-in for the Unity engine: not Unity's code and not a rebuild of it. It holds only the members
// that the scripts in src/ call, written from those calls, so they build and run here; Host is the
// engine's part (launch, run one frame, release a key, click a GUI button by its label).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo ("Tests")]
#pragma warning disable 660, 661
namespace UnityEngine
{
	public class Object
	{
		internal static List<(Object obj, float time)> doomed = new List<(Object, float)> ();
		internal bool destroyed;
		public string name;

		// A destroyed object equals null and tests false, as in Unity.
		public static implicit operator bool (Object o) => !ReferenceEquals (o, null) && !o.destroyed;
		public static bool operator == (Object a, Object b) => a || b ? ReferenceEquals (a, b) : true;
		public static bool operator != (Object a, Object b) => !(a == b);

		internal virtual void Kill () => destroyed = true;

		/// <summary>
		/// The copy is always active and has no children, and its transform has no parent, unlike
		/// Unity, which copies the original's active state and its whole hierarchy.
		/// </summary>
		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation)
		{
			var copy = new GameObject (original.name) { tag = original.tag };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var c in original.components) {
				var clone = (Component)c.MemberwiseClone ();
				if (clone is MonoBehaviour m)
					m.awake = m.started = false;
				copy.Attach (clone);
			}
			return copy;
		}

		public static void Destroy (Object obj, float t = 0f) => doomed.Add ((obj, Time.time + t));
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			scene.Add (this);
		}

		public T AddComponent<T> () where T : Component, new () => (T)Attach (new T ());

		internal Component Attach (Component c)
		{
			c.gameObject = this;
			components.Add (c);
			SetActive (activeSelf);
			return c;
		}

		// Awakens the scripts not yet awake once the object is active.
		public void SetActive (bool value)
		{
			activeSelf = value;
			foreach (var m in components.OfType<MonoBehaviour> ().ToList ())
				if (value && !m.awake) {
					m.awake = true;
					m.Call ("Awake");
				}
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		public static GameObject FindWithTag (string tag) => scene.Find (o => o.activeSelf && o.tag == tag);

		public static GameObject FindGameObjectWithTag (string tag) => FindWithTag (tag);

		/// <summary>
		/// A method name that no script defines is skipped silently here, while Unity by default
		/// logs an error when a message has no receiver.
		/// </summary>
		public void SendMessage (string methodName, object value = null)
		{
			foreach (var m in components.OfType<MonoBehaviour> ().ToList ())
				m.Call (methodName, value);
		}

		internal override void Kill ()
		{
			base.Kill ();
			scene.Remove (this);
			components.ForEach (c => c.destroyed = true);
			scene.Where (o => ReferenceEquals (o.transform.parent, transform)).ToList ().ForEach (o => o.Kill ());
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	public class Transform : Component
	{
		/// <summary>
		/// A child's position is not moved by its parent here, unlike Unity.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation;
		public Transform parent;
		public Transform root => parent ? parent.root : this;

		public Vector3 forward {
			get {
				float x = rotation.eulerAngles.x * MathF.PI / 180, y = rotation.eulerAngles.y * MathF.PI / 180;
				return new Vector3 (MathF.Cos (x) * MathF.Sin (y), -MathF.Sin (x), MathF.Cos (x) * MathF.Cos (y));
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;

		internal void Call (string method, object value = null)
		{
			var m = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke (this, m.GetParameters ().Length == 0 ? null : new[] { value });
		}

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			var c = new Coroutine { owner = this, routine = routine };
			Host.coroutines.Add (c);
			c.Step ();
			return c;
		}

		public void InvokeRepeating (string methodName, float time, float repeatRate) => StartCoroutine (Repeat (methodName, time, repeatRate));

		IEnumerator Repeat (string methodName, float time, float repeatRate)
		{
			yield return new WaitForSeconds (time);
			while (true) {
				Call (methodName);
				yield return new WaitForSeconds (repeatRate);
			}
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		Coroutine waitFor;
		float until;

		internal bool Ready => !done && owner && (waitFor == null ? Time.time >= until : waitFor.done);

		internal void Step ()
		{
			done = !routine.MoveNext ();
			waitFor = routine.Current as Coroutine;
			until = Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0f);
			// One that waits for this one goes on as soon as it ends.
			if (done)
				Host.coroutines.Where (c => c.waitFor == this).ToList ().ForEach (c => c.Step ());
		}
	}

	public static class Host
	{
		internal static List<Coroutine> coroutines = new List<Coroutine> ();

		// A fresh start of the app: empty scene, time at 0; PlayerPrefs stay.
		public static void Launch ()
		{
			Clear ();
			Time.time = 0;
			Time.timeScale = 1;
			AudioListener.pause = Application.quit = false;
			Application.url = null;
			AdmobAd.instance = null;
		}

		public static void ReleaseKey (KeyCode key) => Input.released.Add (key);

		public static void Click (string label) => GUILayout.clicked.Add (label);

		// Runs one frame of step seconds; returns the level that Application.LoadLevel asked for, else null.
		public static object Frame (float step)
		{
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			var scripts = Scripts ();
			foreach (var m in scripts.Where (m => !m.started).ToList ()) {
				m.started = true;
				m.Call ("Start");
			}
			scripts.ForEach (m => m.Call ("Update"));
			coroutines.Where (c => c.Ready).ToList ().ForEach (c => c.Step ());
			coroutines.RemoveAll (c => c.done || !c.owner);
			Scripts ().ForEach (m => m.Call ("OnGUI"));
			foreach (var d in Object.doomed.Where (d => Time.time >= d.time).ToList ()) {
				Object.doomed.Remove (d);
				d.obj.Kill ();
			}
			Input.released.Clear ();
			GUILayout.clicked.Clear ();
			var level = Application.level;
			if (level != null)
				Clear ();
			return level;
		}

		static List<MonoBehaviour> Scripts () => GameObject.scene.Where (o => o.activeSelf).SelectMany (o => o.components.OfType<MonoBehaviour> ()).Where (m => m.enabled).ToList ();

		static void Clear ()
		{
			GameObject.scene.ToList ().ForEach (o => o.Kill ());
			coroutines.Clear ();
			Object.doomed.Clear ();
			Application.level = null;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	// Keeps the Euler angles it was made from.
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion Euler (float x, float y, float z) => new Quaternion { eulerAngles = new Vector3 (x, y, z) };
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf
	{
		public static float Lerp (float a, float b, float t) => a + (b - a) * Math.Clamp (t, 0f, 1f);
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1;
	}

	public static class Screen
	{
		public static int width, height;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		internal static HashSet<KeyCode> released = new HashSet<KeyCode> ();

		public static bool GetKeyUp (KeyCode key) => released.Contains (key);
	}

	public static class Application
	{
		internal static object level;
		public static bool quit;
		public static string url;

		public static void LoadLevel (int index) => level = index;

		public static void LoadLevel (string name) => level = name;

		/// <summary>
		/// Quit only sets a flag here, where a Unity player would exit.
		/// </summary>
		public static void Quit () => quit = true;

		public static void OpenURL (string url) => Application.url = url;
	}

	/// <summary>
	/// Values live only in memory for this process and hold ints alone, unlike Unity, which saves
	/// them to the device.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int> ();

		public static int GetInt (string key, int defaultValue) => ints.TryGetValue (key, out var v) ? v : defaultValue;

		public static void SetInt (string key, int value) => ints[key] = value;

		public static void DeleteAll () => ints.Clear ();
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);
	}

	public class GUI
	{
		public delegate void WindowFunction (int id);
	}

	public class GUIStyle { }

	public static class GUILayout
	{
		internal static HashSet<string> clicked = new HashSet<string> ();

		public static Rect Window (int id, Rect screenRect, GUI.WindowFunction func, string text)
		{
			func (id);
			return screenRect;
		}

		/// <summary>
		/// Nothing is drawn and the style is ignored; a button reports a click only when Host.Click
		/// named its text this frame.
		/// </summary>
		public static bool Button (string text, GUIStyle style) => clicked.Contains (text);
	}

	public class AudioListener
	{
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public int timesPlayed;

		public void Play () => timesPlayed++;
	}

	public class Collider : Component { }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class GUITexture : Behaviour
	{
		public Color color;
		public Texture texture;
		public Rect pixelInset;
	}

	public class GUIText : Behaviour
	{
		public Vector2 pixelOffset;
	}

	public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
