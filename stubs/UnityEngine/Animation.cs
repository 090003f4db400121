// Engine stand-in: Animation, AnimationState, AnimationClip and AnimationCurve. Clips hold their length; a played
// clip counts as playing until its length has passed, and curves evaluate their keys for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public partial class AnimationClip : Object
	{
		/// <summary>
		/// Read-only in Unity and taken from the clip's curves; here it is a settable value that
		/// defaults to one second.
		/// </summary>
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public partial class AnimationState
	{
		internal Animation owner;
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public float speed { get; set; } = 1f;
		/// <summary>
		/// Unity advances time while the state plays; this stub never does, and judges playing from
		/// the real time since Play or Rewind instead.
		/// </summary>
		public float time { get; set; }
		public float length { get { return clip == null ? 0f : clip.length; } }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		/// <summary>
		/// Both overloads are ignored here; in Unity they restrict the state to animating that
		/// transform and, by default, its children.
		/// </summary>
		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
	}

	public partial class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = states.FirstOrDefault(x => x.name == name);
				return s;
			}
		}
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			states.Add(new AnimationState { owner = this, clip = clip, name = newName, wrapMode = clip == null ? WrapMode.Default : clip.wrapMode });
		}
		public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }

		public bool isPlaying { get { return states.Any(IsRunning); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && IsRunning(s); }
		bool IsRunning(AnimationState s)
		{
			if (!s.enabled) return false;
			WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
			if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
			return Time.time - s.startTime < s.length / Mathf.Max(0.0001f, Mathf.Abs(s.speed));
		}

		public bool Play() { return clip != null ? Play(clip.name) : states.Count > 0 && Play(states[0].name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState other in states) if (other != s && (mode == PlayMode.StopAll || other.layer == s.layer)) other.enabled = false;
			s.enabled = true;
			s.weight = 1f;
			s.time = 0f;
			s.startTime = Time.time;
			return true;
		}
		/// <summary>
		/// Unity fades the clip in over fadeLength while fading the others out; these overloads
		/// switch at once, as Play does.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public void Stop() { foreach (AnimationState s in states) s.enabled = false; }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.enabled = false; }
		public void Rewind() { foreach (AnimationState s in states) { s.time = 0f; s.startTime = Time.time; } }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) { s.time = 0f; s.startTime = Time.time; } }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
	}

	public partial class AnimationState
	{
		internal float startTime;
	}

	[Serializable]
	public partial struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public partial class AnimationCurve
	{
		public Keyframe[] keys { get; set; }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		/// <summary>Hermite interpolation between the keys around time, clamped at the ends.</summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
			for (int i = 0; i < keys.Length - 1; i++)
			{
				Keyframe a = keys[i], b = keys[i + 1];
				if (time > b.time) continue;
				float dt = b.time - a.time;
				float t = dt > 0f ? (time - a.time) / dt : 0f;
				float t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
					+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}
}
