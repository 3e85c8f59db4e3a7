// Stand-in for the Unity engine: runs the scripts' lifecycle frame by frame; no physics, drawing or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) {} }
	public class RequireComponent : Attribute { public RequireComponent(Type type) {} }
	public class HideInInspector : Attribute {}

	public enum Space { World, Self }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public float magnitude => (float)Math.Sqrt(Dot(this, this));
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 operator *(float f, Vector3 a) => new Vector3(f * a.x, f * a.y, f * a.z);
		public static Vector3 operator *(Vector3 a, float f) => f * a;
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			double half = angle * Math.PI / 360;
			Vector3 v = (float)(Math.Sin(half) / axis.magnitude) * axis;
			return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
		}
		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}
		public override string ToString() => $"({x:0.000}, {y:0.000}, {z:0.000}, {w:0.000})";
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
	}

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
		public int fingerId;
	}

	public static class Input { public static Touch[] touches = new Touch[0]; }
	/// <summary>
	/// The screen is fixed at 1280 by 720 here, where Unity reports the real screen size.
	/// </summary>
	public static class Screen { public static int width = 1280, height = 720; }
	/// <summary>
	/// Always 0.02 s here, where Unity gives each frame's measured time.
	/// </summary>
	public static class Time { public static float deltaTime => Engine.frameTime; }
	public static class Debug { public static void Log(object message) => Console.WriteLine(message); }
	public static class AudioListener { public static float volume = 1; }

	public static class Application {
		public static string persistentDataPath = AppContext.BaseDirectory;
		public static void OpenURL(string url) => Console.WriteLine("open " + url);
	}

	public class WaitForSeconds {
		public readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class GameObject {
		public string name;
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		/// <summary>
		/// Deactivating calls OnDisable, but activating calls no OnEnable, and children stay
		/// active. In Unity, activating calls OnEnable, and deactivating a parent makes its
		/// children inactive in the hierarchy.
		/// </summary>
		public void SetActive(bool value) {
			if (activeSelf && !value) {
				foreach (Behaviour b in components.OfType<Behaviour>().Where(b => b.enabled)) b.Call("OnDisable");
			}
			activeSelf = value;
		}
		public bool CompareTag(string tag) => this.tag == tag;
		/// <summary>
		/// No Awake or OnEnable runs here; Unity calls both at once when a component is added to an
		/// active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public void SendMessage(string methodName, object value = null) {
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) received |= b.Call(methodName, value);
			if (!received) Console.WriteLine($"SendMessage {methodName} has no receiver on {name}");
		}
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);
	}

	public class Component {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

		internal bool Call(string methodName, object value = null) {
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) return false;
			method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
			return true;
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion localRotation = Quaternion.identity;
		public Transform parent;
		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		/// <summary>
		/// relativeTo is ignored and the turn is always about world axes; in Unity, Space.Self
		/// turns about the object's own axes.
		/// </summary>
		public void Rotate(Vector3 axis, float angle, Space relativeTo) {
			rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		internal bool started;
		public bool enabled {
			get => isEnabled;
			set {
				if (isEnabled && !value) Call("OnDisable");
				isEnabled = value;
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(routine);
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
		public static Camera main => Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == "MainCamera" && o.GetComponent<Camera>()?.enabled == true)?.GetComponent<Camera>();
	}

	/// <summary>
	/// Nothing moves the body here: velocity changes only when code sets it, whereas Unity applies
	/// gravity, drag and contacts at each physics step.
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true;
		public float drag, angularDrag;
	}

	public class AudioClip { public string name; }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool mute;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop or Pause, since no clip ever ends here; Unity clears it
		/// when the clip finishes.
		/// </summary>
		public void Play() { isPlaying = true; Console.WriteLine("play " + clip?.name); }
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Console.WriteLine($"play once {clip?.name} at {volumeScale}");
	}

	public struct ContactPoint { public Vector3 point, normal; }

	public class Collision {
		public GameObject gameObject;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Vector3 relativeVelocity;
	}

	/// <summary>
	/// The host's side of the stand-in: frames, coroutines, scene loading and quitting.
	/// </summary>
	public static class Engine {
		public const float frameTime = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(Stack<IEnumerator> stack, double wakeAt)> routines = new List<(Stack<IEnumerator>, double)>();
		static double time;

		/// <summary>Empties the world, as loading a scene does.</summary>
		public static void Load() {
			objects.Clear();
			routines.Clear();
			Input.touches = new Touch[0];
		}

		/// <summary>Runs one frame: Start where due, FixedUpdate, Update, then the coroutines.</summary>
		public static void Frame() {
			time += frameTime;
			var waiting = routines.ToList();
			routines.Clear();
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started)) {
				b.started = true;
				b.Call("Start");
			}
			foreach (MonoBehaviour b in Behaviours()) b.Call("FixedUpdate");
			foreach (MonoBehaviour b in Behaviours()) b.Call("Update");
			foreach (var routine in waiting) {
				if (routine.wakeAt > time + 1e-6) routines.Add(routine);
				else Step(routine.stack);
			}
		}

		/// <summary>What quitting does: OnDisable on every enabled behaviour that has started.</summary>
		public static void Quit() {
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) b.Call("OnDisable");
		}

		static List<MonoBehaviour> Behaviours() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

		internal static void StartCoroutine(IEnumerator routine) => Step(new Stack<IEnumerator>(new[] { routine }));

		static void Step(Stack<IEnumerator> stack) {
			while (stack.Count > 0) {
				if (!stack.Peek().MoveNext()) {
					stack.Pop();
				} else if (stack.Peek().Current is IEnumerator inner) {
					stack.Push(inner);
				} else {
					double wait = stack.Peek().Current is WaitForSeconds w ? w.seconds : 0;
					routines.Add((stack, time + wait));
					return;
				}
			}
		}
	}
}
