/*
 * Blends the run animation at half weight on layer 1, limited by a mixing transform to the right
 * thigh and its children.
 */
using UnityEngine;

public class TestMixing : MonoBehaviour {

	void Start () {
        AnimationState state = animation["terrorist_run"];
        Transform trans = transform.FindChild("Base HumanPelvis/Base HumanRThigh");
        state.AddMixingTransform(trans);
        state.layer = 1;
        state.weight = 0.5f;
        animation.Play(state.name);
	}
	
}
