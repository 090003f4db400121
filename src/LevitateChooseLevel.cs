/*
 * While enabled, this bobs the object forever along an axis around its starting local position,
 * and puts it back there on disable.
 */
using UnityEngine;

public class LevitateChooseLevel : MonoBehaviour
{
	public float duration = 0.5f;
	public Vector3 axis = Vector3.up;
	public float pathLength = 50.0f;
	Vector3 original;
	
	UnityHelpers.RepeatForever action;
	
	void OnEnable()
	{
		// The action is rebuilt on each enable, so the start position is captured again from
		// wherever the object sits at that moment.
		CreateAction();
		action.Start(gameObject);
	}
	
	void OnDisable()
	{
		action.Abort();
		action = null;
		transform.localPosition = original;
	}
	
	void CreateAction()
	{
		axis.Normalize();
		
		float halfLength = pathLength * 0.5f;
		original = transform.localPosition;
		// The path runs original, pos2, original, pos1, original, with each leg taking duration.
		// At default settings the object swings 25 units each way, and a full cycle takes 2
		// seconds. Legs that leave original use convex easing, and legs that return use concave
		// easing.
		var pos1 = original + axis * halfLength;
		var pos2 = original - axis * halfLength;
		var step1 = new UnityHelpers.MoveLocalTo(pos2, duration);
		var act1 = new UnityHelpers.EaseSine01Convex(step1);
		var step2 = new UnityHelpers.MoveLocalTo(original, duration);
		var act2 = new UnityHelpers.EaseSine01Concave(step2);
		var step3 = new UnityHelpers.MoveLocalTo(pos1, duration);
		var act3 = new UnityHelpers.EaseSine01Convex(step3);
		var step4 = new UnityHelpers.MoveLocalTo(original, duration);
		var act4 = new UnityHelpers.EaseSine01Concave(step4);
		var seq = new UnityHelpers.Sequence(act1, act2, act3, act4);
		action = new UnityHelpers.RepeatForever(seq);
	}
	
	
}
