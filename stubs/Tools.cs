// Working replacement for the tools library imported as MoreMountains.Tools, written from the game's calls:
// singletons, events and their listeners, a debug log, a state machine, an object pooler, a sound manager,
// a scene loader and a camera shaker.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MoreMountains.Tools
{
	/// A component the scene holds once: Instance is the one in the scene, else a new one.
	public class Singleton<T> : MonoBehaviour where T : Component, new()
	{
		protected static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = (T)FindObjectsOfType(typeof(T)).FirstOrDefault() ?? new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return _instance;
			}
		}
	}

	/// A singleton kept across scene loads.
	public class PersistentSingleton<T> : Singleton<T> where T : Component, new()
	{
		protected virtual void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	public class PersistentHumbleSingleton<T> : PersistentSingleton<T> where T : Component, new() { }

	public interface MMEventListener<T>
	{
		void OnMMEvent(T eventType);
	}

	/// Hands each event to every listener registered for its type.
	public static class MMEventManager
	{
		internal static readonly Dictionary<System.Type, List<object>> _listeners = new Dictionary<System.Type, List<object>>();

		public static void TriggerEvent<T>(T newEvent)
		{
			if (!_listeners.TryGetValue(typeof(T), out List<object> listeners)) return;
			foreach (MMEventListener<T> listener in listeners.ToArray())
			{
				listener.OnMMEvent(newEvent);
			}
		}
	}

	public static class EventRegister
	{
		public static void MMEventStartListening<T>(this MMEventListener<T> caller)
		{
			if (!MMEventManager._listeners.TryGetValue(typeof(T), out List<object> listeners))
			{
				MMEventManager._listeners[typeof(T)] = listeners = new List<object>();
			}
			if (!listeners.Contains(caller)) listeners.Add(caller);
		}

		public static void MMEventStopListening<T>(this MMEventListener<T> caller)
		{
			if (MMEventManager._listeners.TryGetValue(typeof(T), out List<object> listeners)) listeners.Remove(caller);
		}
	}

	public static class MMDebug
	{
		/// Prints the message after the game time.
		public static void DebugLogTime(string message)
		{
			System.Console.WriteLine($"[{Time.time:0.00}] {message}");
		}
	}

	public class StateMachine<T> where T : struct
	{
		public T CurrentState { get; protected set; }
		protected string _name;
		protected bool _logChanges;

		public StateMachine(string name, bool logChanges)
		{
			_name = name;
			_logChanges = logChanges;
		}

		public virtual void ChangeState(T newState)
		{
			CurrentState = newState;
			if (_logChanges) MMDebug.DebugLogTime(_name + " state : " + newState);
		}
	}

	/// A prefab to pool, and how many copies of it.
	public class MultipleObjectPoolerObject
	{
		public GameObject GameObjectToPool;
		public int PoolSize;
	}

	/// Makes inactive copies of each prefab of its Pool on Start, named as it, and hands them out while inactive.
	public class MultipleObjectPooler : MonoBehaviour
	{
		public List<MultipleObjectPoolerObject> Pool = new List<MultipleObjectPoolerObject>();
		protected List<GameObject> _pooledGameObjects = new List<GameObject>();

		protected virtual void Start()
		{
			foreach (MultipleObjectPoolerObject pooled in Pool)
			{
				for (int i = 0; i < pooled.PoolSize; i++)
				{
					GameObject copy = Instantiate(pooled.GameObjectToPool, transform.position, transform.rotation);
					copy.SetActive(false);
					_pooledGameObjects.Add(copy);
				}
			}
		}

		/// An inactive copy of the named prefab, or null when all of them are out.
		public virtual GameObject GetPooledGameObjectOfType(string type)
		{
			return _pooledGameObjects.FirstOrDefault(pooled => pooled.name == type && !pooled.activeSelf);
		}
	}

	public class SoundManager : PersistentSingleton<SoundManager>
	{
		public virtual void PlayBackgroundMusic(AudioSource musicAudioSource, bool play)
		{
			if (play) musicAudioSource.Play();
		}

		/// Plays the clip once from a new source at that location.
		public virtual AudioSource PlaySound(AudioClip sfx, Vector3 location, bool destroyAfterPlay)
		{
			AudioSource source = new GameObject("TempAudio").AddComponent<AudioSource>();
			source.transform.position = location;
			source.clip = sfx;
			source.Play();
			if (destroyAfterPlay) Destroy(source.gameObject);
			return source;
		}
	}

	public static class LoadingSceneManager
	{
		public static void LoadScene(string sceneToLoad)
		{
			System.Console.WriteLine("Loading scene " + sceneToLoad);
			Engine.LoadScene(sceneToLoad);
		}
	}

	public class CameraShaker : MonoBehaviour
	{
		/// Moves the object at random around its position for that long, then puts it back.
		public virtual IEnumerator Shake(float duration, float magnitude)
		{
			Vector3 originalPosition = transform.position;
			for (float elapsed = 0; elapsed < duration; elapsed += Time.deltaTime)
			{
				transform.position = originalPosition + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * magnitude;
				yield return null;
			}
			transform.position = originalPosition;
		}
	}
}
