// Stand-in for the game engine (namespaces UnityEngine and UnityEngine.UI), not the engine itself:
// plain objects and components with the members the game calls, plus the engine's own part, a frame
// loop (Engine.Step) that calls Awake, OnEnable, Start, Update and OnDisable by name and runs coroutines.
// There is no art and no sound device: renderers keep their sortingOrder, Animator.Play keeps the state
// name, and AudioSource.Play prints the clip it would play.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// The engine's frame loop, the objects of the open scene and its running coroutines.
	public static class Engine
	{
		public static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Routine> Routines = new List<Routine>();
		public static int frameCount;
		/// the scene last loaded by LoadScene, null while the first one runs
		public static string LoadedScene;
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

		/// Destroys every object and starts a new world with the clock at zero.
		public static void Reset()
		{
			foreach (GameObject o in Objects.ToArray()) Object.Destroy(o);
			Routines.Clear();
			Time.time = 0; Time.timeScale = 1; frameCount = 0;
			LoadedScene = null;
			Input.Reset();
		}

		/// Runs one frame of dt seconds: Start for new behaviours, Update for all, then due coroutines.
		public static void Step(float dt)
		{
			Input.NextFrame();
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			frameCount++;
			List<MonoBehaviour> live = Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in live.Where(b => !b.started && b.gameObject.activeInHierarchy))
			{
				b.started = true;
				Send(b, "Start");
			}
			foreach (MonoBehaviour b in live.Where(b => b.gameObject.activeInHierarchy)) Send(b, "Update");
			foreach (Routine r in Routines.ToArray())
			{
				if (Routines.Contains(r) && frameCount >= r.frame && Time.time >= r.time)
				{
					Routines.Remove(r);
					Resume(r);
				}
			}
		}

		internal static void Resume(Routine r)
		{
			if (!r.routine.MoveNext()) return;
			r.frame = frameCount + 1;
			r.time = Time.time + ((r.routine.Current as WaitForSeconds)?.seconds ?? 0);
			Routines.Add(r);
		}

		/// Unloads every object not kept across loads, and takes the new scene's name.
		public static void LoadScene(string name)
		{
			foreach (GameObject o in Objects.Where(o => !o.kept).ToArray()) Object.Destroy(o);
			LoadedScene = name;
		}

		/// Calls the method of that name on the component, whatever its access, as the engine does.
		internal static void Send(Component c, string name)
		{
			if (!_methods.TryGetValue((c.GetType(), name), out MethodInfo m))
			{
				for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				_methods[(c.GetType(), name)] = m;
			}
			m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	internal class Routine
	{
		public MonoBehaviour owner;
		public IEnumerator routine;
		public int frame;
		public float time;
	}

	public class Object
	{
		static int _lastID;
		int _id = ++_lastID;
		public virtual string name { get; set; }
		internal virtual bool Alive => true;

		public int GetInstanceID() { return _id; }
		internal Object Copy()
		{
			Object copy = (Object)MemberwiseClone();
			copy._id = ++_lastID;
			return copy;
		}
		public override string ToString() { return name; }

		/// As in the engine, a destroyed object equals null.
		public static bool operator ==(Object a, Object b)
		{
			bool aliveA = !ReferenceEquals(a, null) && a.Alive;
			return aliveA ? ReferenceEquals(a, b) : (ReferenceEquals(b, null) || !b.Alive);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = new GameObject(original.name);
			copy.SetActive(false);
			copy.components.Clear();
			foreach (Component c in original.components)
			{
				Component component = (Component)c.Copy();
				component.awake = component.started = false;
				copy.Attach(component);
			}
			copy.transform = copy.GetComponent<Transform>();
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.SetActive(original.activeSelf);
			return copy;
		}

		public static void Destroy(GameObject gameObject)
		{
			gameObject.SetActive(false);
			gameObject.destroyed = true;
			Engine.Objects.Remove(gameObject);
		}

		public static void DontDestroyOnLoad(GameObject target) { target.kept = true; }

		/// Every component of that type on an active object, in an array of that type.
		public static Object[] FindObjectsOfType(Type type)
		{
			Component[] found = Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
			Array result = Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return (Object[])result;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept, destroyed;
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && !destroyed;
		public GameObject gameObject => this;
		internal override bool Alive => !destroyed;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			Engine.Objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			Attach(component);
			return component;
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			if (activeSelf) Enable(component);
		}

		static void Enable(Component component)
		{
			if (!component.awake)
			{
				component.awake = true;
				Engine.Send(component, "Awake");
			}
			Engine.Send(component, "OnEnable");
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		/// Activating wakes and enables the components; deactivating disables them and stops their coroutines.
		public void SetActive(bool value)
		{
			if (value == activeSelf || destroyed) return;
			activeSelf = value;
			foreach (Component component in components.ToArray())
			{
				if (value) Enable(component);
				else Engine.Send(component, "OnDisable");
			}
			if (!value) Engine.Routines.RemoveAll(r => r.owner.gameObject == this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awake, started;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal override bool Alive => gameObject != null;
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class MonoBehaviour : Component
	{
		/// Runs the coroutine to its first yield; the frame loop resumes it from there.
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Resume(new Routine { owner = this, routine = routine });
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;
	}

	public class Camera : MonoBehaviour
	{
		public static Camera main => (Camera)FindObjectsOfType(typeof(Camera)).FirstOrDefault();
	}

	public class Renderer : Component { public int sortingOrder; }
	public class SpriteRenderer : Renderer { }
	public class MeshRenderer : Renderer { }

	public class Animator : Component
	{
		/// the state last played
		public string State;
		public void Play(string stateName) { State = stateName; }
	}

	public class BoxCollider2D : Component
	{
		public Vector2 size = Vector2.one;
		public Bounds bounds => new Bounds(transform.position, size);
	}

	public class Sprite : Object { }
	public class AudioClip : Object { }
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool playOnAwake = true, loop, isPlaying;
		public float spatialBlend;
		public AudioRolloffMode rolloffMode;
		public void Play()
		{
			isPlaying = true;
			Console.WriteLine("[sound] " + clip + (loop ? " (loop)" : ""));
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override string ToString() { return $"({x:0.00}, {y:0.00}, {z:0.00})"; }
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public struct Bounds
	{
		public Vector3 min, max;
		public Bounds(Vector3 center, Vector3 size)
		{
			min = center - size * 0.5f;
			max = center + size * 0.5f;
		}
	}

	public static class Random
	{
		static readonly System.Random _random = new System.Random();
		/// an int from min included to max excluded
		public static int Range(int min, int max) { return max > min ? _random.Next(min, max) : min; }
		/// a float from min to max, both included
		public static float Range(float min, float max) { return min + (float)_random.NextDouble() * (max - min); }
	}

	public static class Mathf
	{
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1;
	}

	public static class Application
	{
		public static int targetFrameRate;
	}

	/// A button pressed is down for the next frame only; an axis keeps the value it is given.
	public static class Input
	{
		static HashSet<string> _pressed = new HashSet<string>(), _down = new HashSet<string>();
		static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

		public static void PressButton(string name) { _pressed.Add(name); }
		public static void SetAxis(string name, float value) { _axes[name] = value; }
		public static bool GetButtonDown(string name) { return _down.Contains(name); }
		public static float GetAxis(string name) { return _axes.TryGetValue(name, out float value) ? value : 0; }
		public static float GetAxisRaw(string name) { return Math.Sign(GetAxis(name)); }

		internal static void NextFrame()
		{
			_down = _pressed;
			_pressed = new HashSet<string>();
		}

		internal static void Reset()
		{
			_pressed.Clear();
			_down.Clear();
			_axes.Clear();
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}
}

namespace UnityEngine.UI
{
	public class Text : Component { public string text = ""; }
	public class Image : Component { public Sprite sprite; }
}
