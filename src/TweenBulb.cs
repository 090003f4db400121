/*
 * Every time the object is enabled, its scale jumps to zero, grows to 1.5 times its starting local
 * scale in 0.1 s, then settles back to that scale in 0.1 s.
 */
using UnityEngine;
using UnityHelpers;

public class TweenBulb : MonoBehaviour
{
	public delegate void OnComplete();
	public OnComplete onComplete;
	
	// Use this for initialization
	void OnEnable ()
	{
		// The starting scale is read before it is zeroed, and it becomes the scale the tween
		// settles to.
		Vector3 target = transform.localScale;
		Vector3 zero = Vector3.zero;
		Vector3 surprise = target * 1.5f;
		
		transform.localScale = zero;
		
		ScaleTo scaleUp = new ScaleTo(surprise, 0.1f);
		ScaleTo scaleBack = new ScaleTo(target, 0.1f);
		
		Sequence sequence = new Sequence(scaleUp, scaleBack);
		// onComplete is checked only when the object is enabled; the lambda still reads the field
		// at the end, so a delegate swapped in later is the one called.
		if (onComplete != null)
		{
			sequence.AddAction(new Call(() => onComplete()));
		}
		sequence.Start(gameObject);
	}
}
