// Stand-in for Unity's engine (UnityEngine): the frame loop, virtual time, input, logging, the
// application and PlayerPrefs. No wall clock drives frames: each one adds a fixed 1/30 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Runs frames the way Unity orders them: Start for new behaviours, FixedUpdate, Update,
	/// coroutines, LateUpdate, the tween hook, end-of-frame coroutines, then deferred destroys.
	/// </summary>
	internal static class EngineLoop
	{
		internal const float FrameTime = 1f / 30f;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static event Action LateTick;

		private static readonly List<Action> nextFrame = new List<Action>();
		private static readonly List<Object> pendingDestroy = new List<Object>();
		private static readonly List<CoroutineState> coroutines = new List<CoroutineState>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static float scaledTime;
		internal static bool escapeDown;

		internal static void NextFrame(Action action) => nextFrame.Add(action);

		/// <summary>
		/// Scene objects, depth first, optionally only those active in the hierarchy.
		/// </summary>
		internal static IEnumerable<GameObject> LiveObjects(bool activeOnly)
		{
			var stack = new Stack<GameObject>(roots.ToArray().Reverse());
			while (stack.Count > 0)
			{
				GameObject go = stack.Pop();
				if (go.destroyed || (activeOnly && !go.activeSelf))
				{
					continue;
				}
				yield return go;
				for (int i = go.transform.children.Count - 1; i >= 0; i--)
				{
					stack.Push(go.transform.children[i].gameObject);
				}
			}
		}

		internal static void Frame()
		{
			Time.unscaledDeltaTime = FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.realtimeSinceStartup += FrameTime;
			scaledTime += Time.deltaTime;
			Input.ReadFingers();

			Action[] queued = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (Action action in queued)
			{
				Guard(action);
			}
			SceneManagement.SceneManager.LoadPending();

			// Start runs before a behaviour's first Update, also for those that an earlier Start made.
			Func<MonoBehaviour, bool> due = b => !b.started && b && b.enabled && b.gameObject.activeInHierarchy;
			List<MonoBehaviour> behaviours;
			while ((behaviours = ActiveBehaviours()).Any(due))
			{
				foreach (MonoBehaviour b in behaviours.Where(due).ToList())
				{
					if (due(b))
					{
						b.started = true;
						Send(b, "Start");
					}
				}
			}
			// FixedUpdate runs exactly once per frame in this stub, right before Update; Unity
			// calls it on its own fixed timestep, which can mean zero or several calls in one
			// frame.
			SendAll(behaviours, "FixedUpdate");
			SendAll(behaviours, "Update");
			StepCoroutines(false);
			SendAll(ActiveBehaviours(), "LateUpdate");
			Guard(() => LateTick?.Invoke());
			StepCoroutines(true);
			FlushDestroys();
			escapeDown = false;
		}

		private static List<MonoBehaviour> ActiveBehaviours()
		{
			return LiveObjects(true).SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken).ToList();
		}

		private static void SendAll(List<MonoBehaviour> behaviours, string message)
		{
			foreach (MonoBehaviour b in behaviours)
			{
				if (b && b.started && b.enabled && b.gameObject.activeInHierarchy)
				{
					Send(b, message);
				}
			}
		}

		internal static void Send(Component target, string message)
		{
			MethodInfo method = FindMethod(target.GetType(), message, 0);
			if (method != null)
			{
				Invoke(target, method, null);
			}
		}

		/// <summary>
		/// A method of that name, public or not, declared on the type or a base; -1 takes any
		/// count of parameters up to one.
		/// </summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			if (!methods.TryGetValue((type, name, parameterCount), out MethodInfo found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && !m.IsGenericMethod && (parameterCount < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == parameterCount));
				}
				methods[(type, name, parameterCount)] = found;
			}
			return found;
		}

		internal static object Invoke(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void CallAwake(MonoBehaviour behaviour)
		{
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Send(behaviour, "Awake");
			}
		}

		/// <summary>
		/// Awakes every behaviour not yet awoken in the active part of the tree.
		/// </summary>
		internal static void AwakeTree(GameObject go)
		{
			if (!go.activeSelf || go.destroyed)
			{
				return;
			}
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
			{
				CallAwake(b);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				AwakeTree(child.gameObject);
			}
		}

		internal static void Destroy(Object obj, bool immediate)
		{
			if (obj == null)
			{
				return;
			}
			if (immediate)
			{
				DestroyNow(obj);
			}
			else if (!pendingDestroy.Contains(obj))
			{
				pendingDestroy.Add(obj);
			}
		}

		internal static void FlushDestroys()
		{
			Object[] pending = pendingDestroy.ToArray();
			pendingDestroy.Clear();
			foreach (Object obj in pending)
			{
				DestroyNow(obj);
			}
		}

		private static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.components.ToArray())
				{
					DestroyComponent(c);
				}
				Transform parent = go.transform.parent;
				if (parent != null)
				{
					parent.children.Remove(go.transform);
				}
				roots.Remove(go);
				go.destroyed = true;
			}
			else if (obj is Transform t)
			{
				DestroyNow(t.gameObject);
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		private static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour b && b.awoken)
			{
				Send(b, "OnDestroy");
			}
			c.gameObject.components.Remove(c);
			coroutines.RemoveAll(state => state.owner == c);
			c.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var state = new CoroutineState { owner = owner, handle = new Coroutine() };
			state.stack.Push(routine);
			coroutines.Add(state);
			Step(state);
			return state.handle;
		}

		private static void StepCoroutines(bool endOfFrame)
		{
			foreach (CoroutineState state in coroutines.ToArray())
			{
				// Coroutines of an object that is inactive in the hierarchy are only skipped here
				// and carry on when it is active again; Unity stops them for good when the object
				// is deactivated.
				if (!state.owner || !state.owner.gameObject.activeInHierarchy)
				{
					continue;
				}
				if ((state.wait is WaitForEndOfFrame) == endOfFrame && state.Ready())
				{
					Step(state);
				}
			}
		}

		private static void Step(CoroutineState state)
		{
			state.wait = null;
			while (state.stack.Count > 0)
			{
				IEnumerator top = state.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
					state.stack.Clear();
					break;
				}
				if (!more)
				{
					state.stack.Pop();
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					state.stack.Push(nested);
					continue;
				}
				state.wait = top.Current;
				if (state.wait is WaitForSeconds seconds)
				{
					seconds.until = scaledTime + seconds.seconds;
				}
				return;
			}
			state.handle.finished = true;
			coroutines.Remove(state);
		}

		private class CoroutineState
		{
			internal MonoBehaviour owner;
			internal Coroutine handle;
			internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			internal object wait;

			internal bool Ready()
			{
				switch (wait)
				{
					case WaitForSeconds seconds:
						return scaledTime >= seconds.until - 1e-4f;
					case AsyncOperation operation:
						return operation.isDone;
					case Coroutine other:
						return other.finished;
					default:
						return true;
				}
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		internal float until;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed portrait size in this stub; Unity reports the actual screen or window size in
		/// pixels.
		/// </summary>
		public static int width => 1080;
		public static int height => 1920;
	}

	public enum RuntimePlatform
	{
		Android
	}

	public static class Application
	{
		/// <summary>
		/// Always Android in this stub, whatever the host; Unity reports the platform the player
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		/// <summary>
		/// A fixed value in this stub; Unity returns the bundle identifier set in the player
		/// settings.
		/// </summary>
		public static string identifier => "com.example.detective";

		public static void Quit() => Player.quitRequested = true;

		/// <summary>
		/// Only printed to standard output in this stub; Unity opens the URL in the system's
		/// browser or handler app.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);
	}

	public static class Handheld
	{
		/// <summary>
		/// Only printed in this stub; Unity vibrates the device.
		/// </summary>
		public static void Vibrate() => Console.WriteLine("[Vibrate]");
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);

		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

		internal static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
	}

	public enum KeyCode
	{
		Escape
	}

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	/// <summary>
	/// The player feeds the Escape key and the fingers held on the screen.
	/// </summary>
	public static class Input
	{
		internal static Vector2[] fingers = new Vector2[0];
		private static Touch[] touches = new Touch[0];

		public static int touchCount => touches.Length;

		public static Touch GetTouch(int index) => touches[index];

		/// <summary>
		/// Only Escape can ever read as down in this stub; Unity reports a press of any key.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && EngineLoop.escapeDown;

		/// <summary>
		/// At the start of a frame: each finger where the player holds it, with its move since the
		/// last frame (none for a finger that has just come down).
		/// </summary>
		internal static void ReadFingers()
		{
			var next = new Touch[fingers.Length];
			for (int i = 0; i < next.Length; i++)
			{
				next[i].position = fingers[i];
				next[i].deltaPosition = i < touches.Length ? fingers[i] - touches[i].position : Vector2.zero;
			}
			touches = next;
		}
	}

	/// <summary>
	/// Values kept in a JSON file, written on Save: PLAYERPREFS_FILE, else PlayerPrefs.json in the
	/// working folder.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, JsonElement> values;

		private static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string path && path.Length > 0 ? path : "PlayerPrefs.json";

		private static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static void DeleteKey(string key) => Values.Remove(key);

		public static void DeleteAll() => Values.Clear();

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;

		public static void SetInt(string key, int value) => Values[key] = JsonSerializer.SerializeToElement(value);

		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;

		public static void SetFloat(string key, float value) => Values[key] = JsonSerializer.SerializeToElement(value);

		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

		public static void SetString(string key, string value) => Values[key] = JsonSerializer.SerializeToElement(value);

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
