// Stand-in for the LeanTween tween library (its Hashtable-options API): tweens advance each frame by Time.deltaTime from a hidden runner object and send their onComplete messages.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only five eases are defined here, while LeanTween's own LeanTweenType has many more, such as
/// easeInQuad and easeOutBack.
/// </summary>
public enum LeanTweenType
{
	linear,
	easeOutQuad,
	easeInSine,
	easeOutSine,
	easeInOutCubic
}

public static class LeanTween
{
	class Tween
	{
		public int id;
		public GameObject gameObject;
		public float delay, time, passed;
		public bool started, paused;
		public LeanTweenType ease;
		public Func<Vector3> from;
		public Vector3 start, to;
		public Action<Vector3> apply;
		public string onComplete;
		public GameObject onCompleteTarget;
		public object onCompleteParam;
		public string onUpdate;
	}

	/// <summary>
	/// This list has no upper bound, while LeanTween keeps a fixed maximum of simultaneous tweens,
	/// 400 unless init is given another, and logs an error past it.
	/// </summary>
	static readonly List<Tween> tweens = new List<Tween>();
	static int lastId;
	static LeanTweenRunner runner;

	public static int delayedCall(GameObject gameObject, float delayTime, string callback)
	{
		return delayedCall(gameObject, delayTime, callback, null, null);
	}

	/// <summary>Sends callback (with param as its argument, when given) to gameObject after delayTime.</summary>
	public static int delayedCall(GameObject gameObject, float delayTime, string callback, object param, Hashtable optional)
	{
		Tween t = Add(gameObject, delayTime, optional, null, Vector3.zero, null);
		t.onComplete = callback;
		t.onCompleteParam = param;
		return t.id;
	}

	public static int move(GameObject gameObject, Vector3 to, float time)
	{
		Transform tr = gameObject.transform;
		return Add(gameObject, time, null, () => tr.position, to, v => tr.position = v).id;
	}

	public static int moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform tr = gameObject.transform;
		return Add(gameObject, time, null, () => tr.localPosition, to, v => tr.localPosition = v).id;
	}

	public static int moveLocalY(GameObject gameObject, float to, float time) { return moveLocalY(gameObject, to, time, null); }
	public static int moveLocalY(GameObject gameObject, float to, float time, Hashtable optional)
	{
		Transform tr = gameObject.transform;
		return Add(gameObject, time, optional, () => new Vector3(tr.localPosition.y, 0f, 0f), new Vector3(to, 0f, 0f),
			v => { Vector3 p = tr.localPosition; p.y = v.x; tr.localPosition = p; }).id;
	}

	public static int scaleY(GameObject gameObject, float to, float time)
	{
		Transform tr = gameObject.transform;
		return Add(gameObject, time, null, () => new Vector3(tr.localScale.y, 0f, 0f), new Vector3(to, 0f, 0f),
			v => { Vector3 s = tr.localScale; s.y = v.x; tr.localScale = s; }).id;
	}

	/// <summary>Turns the world euler angles to the given ones.</summary>
	public static int rotate(GameObject gameObject, Vector3 to, float time) { return rotate(gameObject, to, time, null); }
	public static int rotate(GameObject gameObject, Vector3 to, float time, Hashtable optional)
	{
		Transform tr = gameObject.transform;
		return Add(gameObject, time, optional, () => tr.eulerAngles, to, v => tr.eulerAngles = v).id;
	}

	public static int rotateLocal(GameObject gameObject, Vector3 to, float time, Hashtable optional)
	{
		Transform tr = gameObject.transform;
		return Add(gameObject, time, optional, () => tr.localEulerAngles, to, v => tr.localEulerAngles = v).id;
	}

	/// <summary>Turns the world euler z angle to the given degrees, keeping x and y.</summary>
	public static int rotateZ(GameObject gameObject, float to, float time, Hashtable optional)
	{
		Transform tr = gameObject.transform;
		return Add(gameObject, time, optional, () => new Vector3(tr.eulerAngles.z, 0f, 0f), new Vector3(to, 0f, 0f),
			v => { Vector3 e = tr.eulerAngles; e.z = v.x; tr.eulerAngles = e; }).id;
	}

	/// <summary>Sends callback with the tweened float, from "from" to "to", each frame.</summary>
	public static int value(GameObject gameObject, string callback, float from, float to, float time)
	{
		Tween t = Add(gameObject, time, null, () => new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), null);
		t.onUpdate = callback;
		return t.id;
	}

	public static void cancel(GameObject gameObject)
	{
		tweens.RemoveAll(t => t.gameObject == gameObject);
	}

	public static void cancel(GameObject gameObject, int id)
	{
		tweens.RemoveAll(t => t.id == id && t.gameObject == gameObject);
	}

	/// <summary>Holds the tweens of objects carrying any of the given components.</summary>
	public static void PauseTypes<T1, T2, T3, T4>() where T1 : Component where T2 : Component where T3 : Component where T4 : Component
	{
		SetPaused(true, typeof(T1), typeof(T2), typeof(T3), typeof(T4));
	}

	public static void ResumeTypes<T1, T2, T3, T4>() where T1 : Component where T2 : Component where T3 : Component where T4 : Component
	{
		SetPaused(false, typeof(T1), typeof(T2), typeof(T3), typeof(T4));
	}

	static void SetPaused(bool paused, params Type[] types)
	{
		foreach (Tween t in tweens)
		{
			if (!t.gameObject) continue;
			foreach (Type type in types)
				if (t.gameObject.GetComponent(type) != null) t.paused = paused;
		}
	}

	static Tween Add(GameObject gameObject, float time, Hashtable optional, Func<Vector3> from, Vector3 to, Action<Vector3> apply)
	{
		Tween t = new Tween { id = ++lastId, gameObject = gameObject, time = time, from = from, to = to, apply = apply };
		if (optional != null)
		{
			if (optional["ease"] is LeanTweenType ease) t.ease = ease;
			if (optional["delay"] != null) t.delay = Convert.ToSingle(optional["delay"]);
			t.onComplete = optional["onComplete"] as string;
			t.onCompleteTarget = optional["onCompleteTarget"] as GameObject;
			t.onCompleteParam = optional["onCompleteParam"];
		}
		tweens.Add(t);
		if (!runner)
		{
			GameObject go = new GameObject("~LeanTween");
			go.hideFlags = HideFlags.HideAndDontSave;
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTweenRunner>();
		}
		return t;
	}

	/// <summary>Advances every running tween by one frame; called by the runner's Update.</summary>
	internal static void Advance(float dt)
	{
		foreach (Tween t in tweens.ToArray())
		{
			if (!tweens.Contains(t)) continue;
			if (!t.gameObject)
			{
				tweens.Remove(t);
				continue;
			}
			if (t.paused) continue;
			if (t.delay > 0f)
			{
				t.delay -= dt;
				continue;
			}
			if (!t.started)
			{
				t.started = true;
				if (t.from != null) t.start = t.from();
			}
			t.passed += dt;
			float ratio = t.time > 0f ? Mathf.Clamp01(t.passed / t.time) : 1f;
			if (t.from != null)
			{
				Vector3 v = t.start + (t.to - t.start) * Ease(t.ease, ratio);
				if (t.apply != null) t.apply(v);
				if (t.onUpdate != null) t.gameObject.SendMessage(t.onUpdate, v.x, SendMessageOptions.DontRequireReceiver);
			}
			if (ratio < 1f) continue;
			tweens.Remove(t);
			if (t.onComplete != null)
			{
				GameObject target = t.onCompleteTarget ? t.onCompleteTarget : t.gameObject;
				target.SendMessage(t.onComplete, t.onCompleteParam, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	static float Ease(LeanTweenType ease, float r)
	{
		switch (ease)
		{
			case LeanTweenType.easeOutQuad: return r * (2f - r);
			case LeanTweenType.easeInSine: return 1f - Mathf.Cos(r * Mathf.PI / 2f);
			case LeanTweenType.easeOutSine: return Mathf.Sin(r * Mathf.PI / 2f);
			case LeanTweenType.easeInOutCubic:
				if (r < 0.5f) return 4f * r * r * r;
				float f = 2f * r - 2f;
				return 0.5f * f * f * f + 1f;
			default: return r;
		}
	}
}

/// <summary>The hidden object whose Update drives LeanTween, as its own MonoBehaviour does in the engine.</summary>
public class LeanTweenRunner : MonoBehaviour
{
	void Update()
	{
		LeanTween.Advance(Time.deltaTime);
	}
}
