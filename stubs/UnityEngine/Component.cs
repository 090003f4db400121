// Engine stand-in: Component, Behaviour and MonoBehaviour, with the lifecycle, coroutines and Invoke that the engine runs.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public partial class Component : Object
	{
		GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner == null ? null : owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public new string name { get { return owner == null ? base.name : owner.name; } set { if (owner == null) base.name = value; else owner.name = value; } }

		internal virtual void AttachTo(GameObject go) { owner = go; }

		internal Component CloneFor(GameObject go)
		{
			Component copy;
			if (this is MonoBehaviour && GetType().Assembly != typeof(Component).Assembly)
			{
				// A script, as the engine copies it: a new instance given a copy of the serialized fields.
				copy = (Component)Activator.CreateInstance(GetType(), true);
				CopySerialized(this, copy, typeof(MonoBehaviour));
				((Behaviour)copy).enabled = ((Behaviour)this).enabled;
			}
			else copy = (Component)MemberwiseClone();
			copy.destroyed = false;
			copy.ResetForClone();
			copy.AttachTo(go);
			return copy;
		}
		internal virtual void ResetForClone() { }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (owner != null) owner.RemoveComponent(this);
			destroyed = true;
		}

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }

		public Collider collider { get { return owner.collider; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Animation animation { get { return owner.animation; } }
		public AudioSource audio { get { return owner.audio; } }
		public Camera camera { get { return owner.camera; } }
	}

	public partial class Behaviour : Component
	{
		bool enabledFlag = true;
		internal bool awoken;
		internal bool started;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (gameObject == null || !gameObject.activeInHierarchy) return;
				if (!awoken) { OnActivated(); return; }
				if (value) { EngineLoop.SendLifecycle(this, "OnEnable"); EngineLoop.QueueStart(this); }
				else EngineLoop.SendLifecycle(this, "OnDisable");
			}
		}

		internal override void ResetForClone() { awoken = false; started = false; }

		/// <summary>The object became active in the hierarchy: Awake once, then OnEnable.</summary>
		internal void OnActivated()
		{
			if (!awoken)
			{
				awoken = true;
				EngineLoop.SendLifecycle(this, "Awake");
				if (destroyed || !gameObject.activeInHierarchy) return;
			}
			if (enabledFlag)
			{
				EngineLoop.SendLifecycle(this, "OnEnable");
				EngineLoop.QueueStart(this);
			}
		}

		internal void OnDeactivated()
		{
			if (!awoken) return;
			if (this is MonoBehaviour mb) EngineLoop.StopCoroutines(mb);
			if (enabledFlag) EngineLoop.SendLifecycle(this, "OnDisable");
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, false);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { null } : null);
			return EngineLoop.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutine(this, methodName); }

		public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal object waitingOn;
		internal float resumeTime;
		internal int lastStepFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
