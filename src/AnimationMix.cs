/*
 * Describes a layered animation overlay: a state set plus the bone paths, layer, weight and
 * recursion flag that AnimationStateController.Play applies as mixing transforms. Clone gives the
 * copy its own state set but shares the bone path array; Destroy releases the state set, then this
 * object.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationMix : ScriptableObject {
	public AnimationStateSet animationSet = null;
	public string[] bonesPaths = null;
	public int layer = 1;
	public float weight = 0.5f;
	public bool recursive = false;

	public AnimationMix Clone() {
		AnimationMix animationMix = ScriptableObject.CreateInstance<AnimationMix> ();
		animationMix.animationSet = animationSet.Clone ();
		// The array reference is shared, so editing elements of one copy's bonesPaths changes the
		// other's too.
		animationMix.bonesPaths = bonesPaths;
		animationMix.layer = layer;
		animationMix.weight = weight;
		animationMix.recursive = recursive;
		return animationMix;
	}

	public void Destroy() {
		if(animationSet) {
			animationSet.Destroy();
			animationSet = null;
		}
		Destroy (this);
	}

	public void InitRuntime() {
		animationSet.InitRuntime ();
	}
}
