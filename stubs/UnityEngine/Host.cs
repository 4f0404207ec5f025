// Stand-in for the Unity player loop: the host (the example or a test) calls Host.Frame to run one
// frame. It sends the messages Unity sends (Awake, OnEnable, Start, Update, LateUpdate, OnGUI,
// OnDisable, OnDestroy, OnApplicationPause), runs coroutines and applies Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		private class Routine
		{
			public MonoBehaviour owner;
			public Coroutine handle;
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object wait;
			public float resumeAt;
			public bool done;
		}

		private static readonly List<GameObject> s_objects = new List<GameObject>();
		private static readonly List<Routine> s_routines = new List<Routine>();
		private static readonly List<Object> s_destroyQueue = new List<Object>();
		private static readonly List<KeyValuePair<Object, float>> s_delayedDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Raised once a frame, before Update; the engine's modules tick on it.</summary>
		public static event Action FrameTick;

		/// <summary>Raised by Reset, so modules can clear their own state.</summary>
		public static event Action Resetting;

		internal static IEnumerable<GameObject> SceneObjects { get { return s_objects.Where(g => !g.m_destroyed).ToList(); } }

		internal static void Register(GameObject go) { s_objects.Add(go); }

		internal static Component Create(Type type)
		{
			return (Component)Activator.CreateInstance(type, true);
		}

		internal static object CreateObject(Type type) { return Activator.CreateInstance(type, true); }

		#region messages
		private static MethodInfo FindMethod(Type type, string name)
		{
			lock (s_methods)
			{
				if (s_methods.TryGetValue((type, name), out MethodInfo found)) return found;
				for (Type t = type; t != null && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
						.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
					if (found != null) break;
				}
				s_methods[(type, name)] = found;
				return found;
			}
		}

		/// <summary>Calls a message method by name whatever its access; exceptions are logged as Unity does.</summary>
		internal static object Invoke(object target, string name, object arg)
		{
			MethodInfo method = FindMethod(target.GetType(), name);
			if (method == null) return null;
			try
			{
				return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		private static void Send(Component c, string name)
		{
			object result = Invoke(c, name, null);
			if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
		}

		private static void Awaken(Component c)
		{
			if (c.m_destroyed) return;
			if (!c.m_awake)
			{
				c.m_awake = true;
				Send(c, "Awake");
			}
			if (c is Behaviour b && b.m_enabled && !c.m_destroyed && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
		}

		internal static void Added(Component c)
		{
			if (c.gameObject.activeInHierarchy) Awaken(c);
		}

		/// <summary>Awakens a whole freshly instantiated tree, parents first.</summary>
		internal static void AddedTree(GameObject root)
		{
			if (!root.activeInHierarchy) return;
			foreach (Component c in root.m_components.ToArray()) Awaken(c);
			foreach (Transform child in root.transform.m_children.ToArray()) AddedTree(child.gameObject);
		}

		internal static void ActiveChanged(GameObject go, bool active, bool root = true)
		{
			if (go.m_destroyed || (!root && !go.m_activeSelf)) return;
			foreach (Component c in go.m_components.ToArray())
			{
				if (active) Awaken(c);
				else if (c is Behaviour b && b.m_enabled && c.m_awake) Send(c, "OnDisable");
			}
			if (!active) s_routines.Where(r => r.owner.gameObject == go).ToList().ForEach(r => r.done = true);
			foreach (Transform child in go.transform.m_children.ToArray()) ActiveChanged(child.gameObject, active, false);
		}

		internal static void EnabledChanged(Behaviour b, bool enabled)
		{
			if (enabled) Awaken(b);
			else if (b.m_awake) Send(b, "OnDisable");
		}

		private static IEnumerable<Behaviour> LiveBehaviours()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_components.ToArray())
				{
					if (c is Behaviour b && b.m_enabled && !b.m_destroyed && go.activeInHierarchy) yield return b;
				}
			}
		}

		private static void SendToAll(string name, bool started)
		{
			foreach (Behaviour b in LiveBehaviours())
			{
				if (b is MonoBehaviour && (!started || b.m_started)) Send(b, name);
			}
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (Behaviour b in LiveBehaviours()) if (b is MonoBehaviour) Invoke(b, "OnApplicationPause", paused);
		}

		public static void ApplicationQuit() { SendToAll("OnApplicationQuit", false); }
		#endregion

		#region frames
		/// <summary>Runs one frame of deltaTime seconds (real time); game time advances by deltaTime * Time.timeScale.</summary>
		public static void Frame(float deltaTime = 1f / 60f)
		{
			Time.Advance(deltaTime);

			foreach (var pair in s_delayedDestroys.ToArray())
			{
				if (pair.Value <= Time.time)
				{
					s_delayedDestroys.Remove(pair);
					DestroyAtEndOfFrame(pair.Key);
				}
			}

			foreach (Behaviour b in LiveBehaviours())
			{
				if (b is MonoBehaviour && b.m_awake && !b.m_started)
				{
					b.m_started = true;
					Send(b, "Start");
				}
			}

			FrameTick?.Invoke();

			// No FixedUpdate message and no physics step run here, unlike Unity, which calls
			// FixedUpdate zero or more times a frame, at fixedDeltaTime steps, before Update.
			SendToAll("Update", true);

			RunRoutines(false);

			SendToAll("LateUpdate", true);

			// OnGUI is sent once a frame here, whereas Unity may call it several times a frame,
			// once for each GUI event such as layout and repaint.
			SendToAll("OnGUI", true);

			RunRoutines(true);

			ApplyDestroys();

			Input.EndFrame();
		}

		public static void Frames(int count, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < count; i++) Frame(deltaTime);
		}

		/// <summary>Runs frames of deltaTime until the given number of seconds of frame time has passed.</summary>
		public static void RunFor(float seconds, float deltaTime = 1f / 60f)
		{
			for (float t = 0; t < seconds; t += deltaTime) Frame(deltaTime);
		}

		/// <summary>Runs frames until the condition holds or maxFrames ran; true if it holds.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 600, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < maxFrames && !condition(); i++)
			{
				Frame(deltaTime);
				if (i % 10 == 9) System.Threading.Thread.Sleep(1);
			}
			return condition();
		}

		/// <summary>Destroys every scene object at once and clears the engine's state (tests start here).</summary>
		public static void Reset()
		{
			// OnDestroy handlers may create objects again (a singleton touched on the way out): those
			// go too, and whatever is still left is dropped without messages.
			for (int pass = 0; pass < 3; pass++)
			{
				foreach (GameObject go in s_objects.ToArray())
				{
					if (!go.m_destroyed && go.transform.parent == null) DestroyNow(go);
				}
			}
			foreach (GameObject go in s_objects)
			{
				go.m_destroyed = true;
				go.m_components.ForEach(c => c.m_destroyed = true);
			}
			s_objects.Clear();
			s_routines.Clear();
			s_destroyQueue.Clear();
			s_delayedDestroys.Clear();
			Time.Reset();
			Input.Reset();
			Resources.ClearCache();
			PlayerPrefs.Reload();
			Application.openedURLs.Clear();
			DropDestroyedHandlers();
			Resetting?.Invoke();
		}

		/// <summary>
		/// The scripts' static events drop the handlers of the objects Reset destroyed, as they would
		/// be gone with the process.
		/// </summary>
		private static void DropDestroyedHandlers()
		{
			string engine = typeof(Host).Assembly.GetName().Name;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly == typeof(Host).Assembly || !assembly.GetReferencedAssemblies().Any(a => a.Name == engine)) continue;
				foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
				{
					foreach (EventInfo e in type.GetEvents(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					{
						FieldInfo field = type.GetField(e.Name, BindingFlags.Static | BindingFlags.NonPublic);
						if (field?.GetValue(null) is Delegate handlers)
						{
							field.SetValue(null, Delegate.Combine(handlers.GetInvocationList().Where(d => !(d.Target is Object o && o == null)).ToArray()));
						}
					}
				}
			}
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner == null ? "" : owner.name) + "' is inactive!");
				return null;
			}
			var r = new Routine { owner = owner, handle = new Coroutine() };
			r.handle.m_routine = routine;
			r.stack.Push(routine);
			s_routines.Add(r);
			Step(r);
			return r.handle;
		}

		private static void Step(Routine r)
		{
			while (!r.done)
			{
				if (r.owner == null || !r.owner.gameObject.activeInHierarchy)
				{
					Finish(r);
					return;
				}
				IEnumerator top = r.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(r);
					return;
				}
				if (r.done) return;
				if (!moved)
				{
					r.stack.Pop();
					if (r.stack.Count == 0)
					{
						Finish(r);
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					r.stack.Push(nested);
					continue;
				}
				r.wait = current;
				if (current is WaitForSeconds w) r.resumeAt = Time.time + w.m_seconds;
				return;
			}
		}

		private static void Finish(Routine r)
		{
			r.done = true;
			r.handle.m_done = true;
			s_routines.Remove(r);
		}

		private static bool Ready(Routine r, bool endOfFrame)
		{
			object wait = r.wait;
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (wait is WaitForSeconds) return Time.time >= r.resumeAt;
			if (wait is CustomYieldInstruction custom) return !custom.keepWaiting;
			if (wait is AsyncOperation op) return op.isDone;
			if (wait is Coroutine co) return co.m_done;
			// A WaitForFixedUpdate falls through to here, so it resumes in the pass after Update,
			// not after a fixed step as in Unity.
			return true;
		}

		private static void RunRoutines(bool endOfFrame)
		{
			foreach (Routine r in s_routines.ToArray())
			{
				if (r.done) continue;
				bool ready;
				try
				{
					ready = Ready(r, endOfFrame);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(r);
					continue;
				}
				if (ready) Step(r);
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine handle)
		{
			if (handle == null) return;
			foreach (Routine r in s_routines.Where(r => r.owner == owner && r.handle == handle).ToList()) Finish(r);
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return;
			foreach (Routine r in s_routines.Where(r => r.owner == owner && r.handle.m_routine == routine).ToList()) Finish(r);
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Routine r in s_routines.Where(r => r.owner == owner).ToList()) Finish(r);
		}
		#endregion

		#region destroy
		internal static void DestroyLater(Object obj, float seconds)
		{
			s_delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + seconds));
		}

		internal static void DestroyAtEndOfFrame(Object obj)
		{
			if (!s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj);
		}

		private static void ApplyDestroys()
		{
			while (s_destroyQueue.Count > 0)
			{
				Object obj = s_destroyQueue[0];
				s_destroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				bool active = go.activeInHierarchy;
				foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_components.ToArray()) DestroyComponent(c, active);
				go.transform.m_parent?.m_children.Remove(go.transform);
				go.transform.m_parent = null;
				go.m_destroyed = true;
				s_objects.Remove(go);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component.");
			}
			else if (obj is Component c)
			{
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.m_components.Remove(c);
			}
			else
			{
				obj.m_destroyed = true;
			}
		}

		private static void DestroyComponent(Component c, bool active)
		{
			if (c.m_destroyed) return;
			if (active && c is Behaviour b && b.m_enabled && c.m_awake) Send(c, "OnDisable");
			if (c.m_awake) Send(c, "OnDestroy");
			if (c is MonoBehaviour mb) s_routines.Where(r => r.owner == mb).ToList().ForEach(Finish);
			c.m_destroyed = true;
		}
		#endregion
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator m_routine;
		internal bool m_done;
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext() { return keepWaiting; }

		public virtual void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float m_until;

		public WaitForSecondsRealtime(float time) { m_until = Time.realtimeSinceStartup + time; }

		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_until; } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> m_predicate;

		public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }

		public override bool keepWaiting { get { return m_predicate(); } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> m_predicate;

		public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }

		public override bool keepWaiting { get { return !m_predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; } = true;

		/// <summary>
		/// progress is only ever 0 or 1 in this stub, while Unity reports values in between as the
		/// operation runs.
		/// </summary>
		public virtual float progress { get { return isDone ? 1f : 0f; } }

		public event Action<AsyncOperation> completed;

		internal void Complete()
		{
			isDone = true;
			completed?.Invoke(this);
		}
	}
}
