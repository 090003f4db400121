// Engine stand-in: the frame loop that plays the engine's part (Start, Update, coroutines, Invoke, LateUpdate,
// destruction at the end of the frame, scene loads). UnityPlayer and the tests call Frame() once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> pendingStart = new List<Behaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
		internal static string pendingLevel;
		internal static List<AsyncOperation> pendingOperations = new List<AsyncOperation>();

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
		}

		/// <summary>Destroys every object and clears the engine's state, as a fresh start of the player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) go.DestroyNow();
			objects.Clear();
			pendingStart.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			pendingOperations.Clear();
			pendingLevel = null;
			Time.Reset();
			Application.loadedLevelName = "";
			PlayerPrefs.Reload();
		}

		/// <summary>Runs one frame: FixedUpdate, Start, Update, coroutines, LateUpdate, OnGUI, end of frame, destruction and scene loads.</summary>
		public static void Frame()
		{
			Time.Advance();
			RunStarts();
			// FixedUpdate runs exactly once per frame here; Unity runs it zero or more times per
			// frame, as many times as fixedDeltaTime steps fit in the elapsed time.
			foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.started) SendLifecycle(mb, "FixedUpdate");
			RunInvokes();
			foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.started) SendLifecycle(mb, "Update");
			RunCoroutines(false);
			foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.started) SendLifecycle(mb, "LateUpdate");
			GUI.drawn.Clear();
			// OnGUI is called once per frame here, while Unity calls it once per GUI event, which
			// means at least a layout and a repaint call.
			foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.started) SendLifecycle(mb, "OnGUI");
			RunCoroutines(true);
			RunDestroys();
			LoadPendingLevel();
		}

		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

		internal static IEnumerable<GameObject> AllGameObjects() { return objects.Where(g => !g.destroyed).ToArray(); }
		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void Unregister(GameObject go)
		{
			objects.Remove(go);
			coroutines.RemoveAll(c => c.owner.gameObject == go);
			invokes.RemoveAll(i => i.owner.gameObject == go);
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled) list.Add(mb);
			}
			return list;
		}

		static void RunStarts()
		{
			while (pendingStart.Count > 0)
			{
				Behaviour[] batch = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (Behaviour b in batch)
				{
					if (b.started || b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
					b.started = true;
					SendLifecycle(b, "Start");
				}
			}
		}
		internal static void QueueStart(Behaviour b) { if (!b.started && !pendingStart.Contains(b)) pendingStart.Add(b); }

		internal static void SendLifecycle(Behaviour b, string message)
		{
			if (b is MonoBehaviour mb) Invoke(mb, message, null, false);
		}

		internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
		{
			var key = (type, name, withArgument ? 1 : 0);
			if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
			MethodInfo found = null;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == (withArgument ? 1 : 0)) { found = m; break; }
					if (found == null && n <= 1) found = m;
				}
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls a message by name as the engine does: any access, no argument or one; an IEnumerator result runs as a coroutine.</summary>
		internal static bool Invoke(MonoBehaviour mb, string name, object argument, bool withArgument)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, withArgument && argument != null);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 1 ? new[] { argument } : null;
			object result;
			try
			{
				result = m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return true;
			}
			if (result is IEnumerator routine) StartCoroutine(mb, routine, name);
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.lastStepFrame = Time.frameCount;
			while (c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (!more) { c.stack.Pop(); continue; }
				object current = top.Current;
				if (current is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitingOn = current;
				if (current is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
				return;
			}
			Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			c.stack.Clear();
			coroutines.Remove(c);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.waitingOn;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (c.lastStepFrame == Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= c.resumeTime;
			if (w is Coroutine other) return other.done;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || !coroutines.Contains(c)) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				if (Ready(c, endOfFrame)) Step(c);
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == owner && c.methodName == methodName)
					Finish(c);
		}
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines.ToArray()) if (c.owner == owner) Finish(c);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}
		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (!invokes.Contains(e) || Time.time < e.time) continue;
				if (!e.owner) { invokes.Remove(e); continue; }
				if (e.repeat > 0f) e.time += e.repeat; else invokes.Remove(e);
				if (e.owner.gameObject.activeInHierarchy || e.repeat <= 0f) Invoke(e.owner, e.method, null, false);
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}
		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> pair in pendingDestroy.ToArray())
			{
				if (pair.Value > Time.time) continue;
				pendingDestroy.Remove(pair);
				if (pair.Key) pair.Key.DestroyNow();
			}
		}

		internal static void LoadPendingLevel()
		{
			AsyncOperation activated = null;
			foreach (AsyncOperation op in pendingOperations.ToArray())
			{
				op.progress = 0.9f;
				if (!op.allowSceneActivation || activated != null || pendingLevel != null) continue;
				activated = op;
				pendingOperations.Remove(op);
				pendingLevel = op.level;
			}
			if (pendingLevel == null) return;
			string level = pendingLevel;
			pendingLevel = null;
			bool additive = level.StartsWith("+");
			if (additive) level = level.Substring(1);
			Debug.Log("[Scene] Load " + level + (additive ? " (additive)" : "") + " at frame " + Time.frameCount);
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
				pendingDestroy.RemoveAll(p => !p.Key);
				Application.loadedLevelName = level;
				Application.loadedLevel = Application.LevelIndex(level);
			}
			if (activated != null) { activated.progress = 1f; activated.isDone = true; }
			foreach (MonoBehaviour mb in LiveBehaviours()) Invoke(mb, "OnLevelWasLoaded", Application.loadedLevel, true);
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
				if (t != null) return t;
			}
			return null;
		}
	}
}
