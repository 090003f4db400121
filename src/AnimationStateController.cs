/*
 * Drives a legacy Animation component from six string state fields: direction, moving, posture,
 * action, weapon and kind. The fields are packed into a six-element array in that order and
 * resolved to clips through a runtime clone of the assigned AnimationStateSet; each resolved clip
 * is added to the Animation before it is used. Update compares the fields with last frame's values
 * and cross-fades to the resolved clip whenever any has changed. Other methods rescale playback
 * speed, layer AnimationMix overlays on bones, and pause or resume through a nesting counter.
 * Start must run before lookups, because it creates the clone and fetches the Animation.
 */
using UnityEngine;
using System.Collections.Generic;
using ExtensionMethods;

[RequireComponent(typeof(Animation))]
public class AnimationStateController : MonoBehaviour {
// animation	
	public static readonly float defaultAnimSwitchTime = 0.3f;

	public AnimationStateSet stateSet = null;

	[HideInInspector]
	public string stateDirection = " ";
	[HideInInspector]
	public string stateMoving = " ";
	[HideInInspector]
	public string statePosture = " ";
	[HideInInspector]
	public string stateAction = " ";
	[HideInInspector]
	public string stateWeapon = " ";
	[HideInInspector]
	public string stateKind = " ";

	private string previousDirection = " ";
	private string previousMoving = " ";
	private string previousPosture = " ";
	private string previousAction = " ";
	private string previousWeapon = " ";
	private string previousKind = " ";
	
	private Animation anim = null;
	public bool debugLogs = false;
	
	/// <summary>
	/// Nesting depth for Pause/Resume; the Animation is disabled while it is above zero.
	/// </summary>
	private int pause = 0;

	void Start() {
		if (stateSet == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("stateSet is null " + this);
			return;
		}
		// Replaces the assigned asset with its clone before InitRuntime, so runtime setup and the
		// Destroy in OnDestroy act on this instance's copy and not on the shared asset.
		stateSet = stateSet.Clone ();
		stateSet.InitRuntime ();
		
		anim = gameObject.SafeComponent<Animation> ();
	}
	
	void OnDestroy() {
		if(stateSet) {
			stateSet.Destroy();
			stateSet = null;
		}
	}
	
	public string CurrentClipName(bool strictMatch = false) {
		AnimationClip currentClip = CurrentClip(strictMatch);
		return currentClip ? currentClip.name : null;
	}

	public string GetClipName(string direction, string moving, string posture, string action, string weapon, string kind, bool strictMatch = false) {
		AnimationClip clip = GetClip(direction, moving, posture, action, weapon, kind, strictMatch);
		return clip ? clip.name : null;
	}

	public string[] GetClipNames(string direction, string moving, string posture, string action, string weapon, string kind, bool strictMatch = false) {
		List<AnimationClip> clips = GetClips(direction, moving, posture, action, weapon, kind, strictMatch);
		string[] names = new string[clips.Count];
		int count = 0;
		foreach(AnimationClip clip in clips) {
			names[count++] = clip.name;
		}
		return names;
	}

	private AnimationClip CurrentClip(bool strictMatch = false) {
		return GetClip (stateDirection, stateMoving, statePosture, stateAction, stateWeapon, stateKind, strictMatch);
	}
	
	private AnimationClip GetClip(string direction, string moving, string posture, string action, string weapon, string kind, bool strictMatch = false) {
		if (stateSet == null) {
			TestFlightUnity.PassCheckpointWithLogError("StateSet is null!");
			return null;
		}
		
		// The array order here must match the order the state set expects: direction, moving,
		// posture, action, weapon, kind.
		AnimationClip clip = stateSet.GetState (new string[] {direction, moving, posture, action, weapon, kind}, strictMatch);
		if(clip) {
			if (anim == null) {
				TestFlightUnity.PassCheckpointWithLogError("Anim is null!");
				return null;
			}
			// Clips are registered with the Animation lazily under their own name, so later name
			// lookups such as anim[name] and CrossFade find them.
			if( !anim.GetClip( clip.name ) ) anim.AddClip( clip, clip.name );
		} else {
			DDebug.LogWarning("Can't get clip for state: direction=" + direction + ", moving=" + moving + ", posture=" + posture + ", action=" + action + ", weapon=" + weapon + ", kind=" + kind + ", strictMatch=" + strictMatch);
		}

		return clip;
	}

	private List<AnimationClip> GetClips(string direction, string moving, string posture, string action, string weapon, string kind, bool strictMatch = false) {
		List<AnimationClip> clips = stateSet.GetStates (new string[] {direction, moving, posture, action, weapon, kind}, strictMatch);
		if(clips.Count > 0) {
			foreach(AnimationClip clip in clips) {
				if( clip != null && !anim.GetClip( clip.name ) ) anim.AddClip( clip, clip.name );
			}
		} else {
			DDebug.LogWarning("Can't get any clip for state: direction=" + direction + ", moving=" + moving + ", posture=" + posture + ", action=" + action + ", weapon=" + weapon + ", kind=" + kind + ", strictMatch=" + strictMatch);
		}

		return clips;
	}

	public void UnloadAnimationsExceptWeapons(params string[] weapons) {
		stateSet.UnloadAnimationsExcept (weapons);
	}

	public float GetCurrentLength() {
		AnimationState animState = anim [CurrentClipName ()];
		if (animState != null) {
			// Returns the real-time duration: a 2 s clip at speed 2 gives 1 s; a speed of 0
			// returns 0 instead of dividing by zero.
			return animState.speed != 0 ? animState.length/animState.speed : 0f;
		} else {
			return 0;
		}
	}

	public void SetCurrentLengthDefault() {
		AnimationState animState = anim [CurrentClipName ()];
		if (animState != null) {
			animState.speed = 1f;
		}
	}
	
	public void SetCurrentLength(float length) {
		AnimationState animState = anim [CurrentClipName ()];
		if (animState != null) {
			// Speed is chosen so the clip fills the requested time: a 2 s clip asked to last 4 s
			// gets speed 0.5; a length of 0 resets speed to 1.
			animState.speed = length == 0 ? 1f : animState.length/length;
		}
	}
	
	public void SetCurrentSpeed(float speed) {
		AnimationState animState = anim [CurrentClipName ()];
		if (animState != null) {
			animState.speed = speed;
		}
	}

	public void SetStateLengthDefault(string direction, string moving, string posture, string action, string weapon, string kind, bool strictMatch = false) {
		AnimationState animState = anim [GetClipName (direction, moving, posture, action, weapon, kind, strictMatch)];
		if (animState != null) {
			animState.speed = 1f;
		}
	}

	public void SetStateLength(float length, string direction, string moving, string posture, string action, string weapon, string kind, bool strictMatch = false) {
		AnimationState animState = anim [GetClipName (direction, moving, posture, action, weapon, kind, strictMatch)];
		if (animState != null) {
			animState.speed = length == 0 ? 1f : animState.length/length;
		}
	}

	public void SetStatesLengthDefault(string direction, string moving, string posture, string action, string weapon, string kind, bool strictMatch = false) {
		string[] clips = GetClipNames (direction, moving, posture, action, weapon, kind, strictMatch);
		foreach (string clip in clips) {
			AnimationState animState = anim [clip];
			if (animState != null) {
				animState.speed = 1f;
			}
		}
	}

	public void SetStatesLength(float length, string direction, string moving, string posture, string action, string weapon, string kind, bool strictMatch = false) {
		string[] clips = GetClipNames (direction, moving, posture, action, weapon, kind, strictMatch);
		foreach (string clip in clips) {
			AnimationState animState = anim [clip];
			// Lengths within float.Epsilon of zero reset the speed to 1, so a near-zero request
			// never produces a huge speed.
			animState.speed = Mathf.Abs (length) < float.Epsilon ? 1f : animState.length / length;
		}
	}
	
	// strictMatch means every entry of state must match (that is neither "" nor " ")
	public void SetCurrentAnim(float animTime = 0.3f, bool strictMatch = false, bool rewindCurrentAnimation = false) {
		string clip = CurrentClipName (strictMatch);
		if (clip != null) {
			// Rewinding first makes an already playing clip restart from time 0 instead of
			// continuing where it was.
			if (rewindCurrentAnimation) {
				anim.Rewind(clip);
			}
			anim.CrossFade (clip, animTime, PlayMode.StopAll);
			if( debugLogs ) DDebug.Log("CrossFade: " + clip);
		}
	}

	public void SetCurrentAnimImmediately() {
		string clip = CurrentClipName ();
		if (clip != null) {
			// Stopping every clip before a zero-time cross-fade makes a clip that is already
			// playing snap back to its start.
			if (anim.IsPlaying (clip)) {
				anim.Stop ();
			}
			anim.CrossFade (clip, 0);
			if( debugLogs ) DDebug.Log("CrossFade: " + clip);
		}
	}
	
	void Update() {
		if (stateSet == null) {
			TestFlightUnity.PassCheckpointWithLogError("stateSet is null " + this);
			return;
		}
		
		// Any single changed field triggers a cross-fade with SetCurrentAnim's defaults: 0.3 s,
		// non-strict matching, no rewind.
		if ((previousDirection != stateDirection) ||
		    (previousMoving != stateMoving) ||
		    (previousPosture != statePosture) ||
		    (previousAction != stateAction) ||
		    (previousWeapon != stateWeapon) ||
		    (previousKind != stateKind)
		    		) {
			SetCurrentAnim();
		}
		// The previous values are copied every frame, including frames with no change, so each
		// change triggers only one cross-fade.
		previousDirection = stateDirection;
		previousMoving = stateMoving;
		previousPosture = statePosture;
		previousAction = stateAction;
		previousWeapon = stateWeapon;
		previousKind = stateKind;
	}

	public void Play(AnimationMix mix) {
		if(mix) {
			// The overlay clip is looked up in the mix's own state set using the controller's
			// current state fields.
			AnimationClip clip = mix.animationSet.GetState (new string[] {stateDirection, stateMoving, statePosture, stateAction, stateWeapon, stateKind});
			if(clip != null) {
				if( !anim.GetClip( clip.name ) ) anim.AddClip( clip, clip.name );
				AnimationState animState = anim [clip.name];
				foreach(var path in mix.bonesPaths) {
					// Each bone path is resolved relative to this transform; mixing transforms are
					// added on every Play call.
					animState.AddMixingTransform(transform.FindChild(path), mix.recursive);
				}

				animState.layer = mix.layer;
				animState.weight = mix.weight;

				// Stopping before the cross-fade restarts the overlay from its beginning even when
				// it is already playing.
				anim.Stop(clip.name);
				anim.CrossFade(clip.name);
			}
		}
	}

	public void Stop(AnimationMix mix) {
		if(mix) {
			AnimationClip clip = mix.animationSet.GetState (new string[] {stateDirection, stateMoving, statePosture, stateAction, stateWeapon, stateKind});
			if(clip != null) {
				anim.Stop(clip.name);
			}
		}
	}
	
	public void Pause() {
		// Only the first Pause disables the Animation; two Pause calls and one Resume leave it
		// still disabled. The Animation is fetched here as well, because Pause may be called
		// before Start.
		++pause;
		if(pause == 1) {
			if(anim == null) {
				anim = gameObject.SafeComponent<Animation>();
			}
			anim.enabled = false;
		}
	}
	
	public void Resume() {
		--pause;
		// Only the Resume that brings the count back to zero re-enables playback.
		if(pause == 0) {
			anim.enabled = true;
		}
	}
}
