/*
 * Each time this object is enabled, plays a purchase-complete effect on the child named "sprite",
 * then deactivates the object. The sprite's width is tweened in three steps over 0.9 seconds: 0 to
 * 391.4 in 0.2 s, then to 412 in 0.5 s, then to 1236 in 0.2 s. A second sequence waits 0.7 seconds
 * and fades alpha to zero in 0.1 s, during the last widening step.
 */
using UnityEngine;
using UnityHelpers;
using ExtensionMethods;

public class BuyComplete : MonoBehaviour {
	
	void OnEnable() {
		float duration1 = 0.2f;
		float duration2 = 0.5f;
		float duration3 = 0.2f;

        GameObject spriteLine = gameObject.FindGameObjectWithNameInChilds("sprite");
		UISprite sprite = spriteLine.GetComponent<UISprite>();
		sprite.alpha = 1;
		sprite.width = 0;
		
		UpdateValue incrScaleValue = new UpdateValue(0f, 391.4f, duration1, delegate(float timeRate) {
            // Widths are truncated to int, so 391.4 shows as 391.
            sprite.width = (int)timeRate;
        });
		
		UpdateValue wait = new UpdateValue(391.4f, 412, duration2, delegate(float timeRate) {
            sprite.width = (int)timeRate;
        });
		
		UpdateValue incrAlphaValue = new UpdateValue(412, 1236, duration3, delegate(float timeRate) {
            sprite.width = (int)timeRate;
        });
		
		Call call = new Call(delegate() {
			this.gameObject.SetActive(false);
		});
		
		Sequence seq = new Sequence(new FiniteTimeAction[]{incrScaleValue, wait, incrAlphaValue, call});
		seq.Start(gameObject);

		DelayTime delay = new DelayTime(duration1 + duration2);
		FadeUISpriteTo fadeOut = new FadeUISpriteTo(0, duration3 * 0.5f);
		Sequence seq2 = new Sequence(new FiniteTimeAction[] { delay, fadeOut });
		seq2.Start(spriteLine);
	}

	void OnDisable() {
		
	}
	
	
}
