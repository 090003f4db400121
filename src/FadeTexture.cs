/*
 * Fades a full-screen UITexture overlay in and out with LeanTween. Start hides it: disabled, zero
 * scale, tinted with color. Each fade re-enables it and scales it to 10000x10000, and LeanTween
 * calls setAlpha by name to drive alpha from its current value.
 */
using UnityEngine;

public class FadeTexture : MonoBehaviour

{
	public Color color;
	UITexture texture;
	void Start ()
	{
		texture = gameObject.GetComponent<UITexture>();
		texture.color = color;
		texture.enabled = false;
		texture.gameObject.transform.localScale = Vector3.zero;
	}
	
	public void StartFadeIn()
	{
		UITexture texture = gameObject.GetComponent<UITexture>();
		texture.enabled = true;
		texture.gameObject.transform.localScale = new Vector3(10000,10000,1);
		LeanTween.value (gameObject, "setAlpha", texture.alpha, 1.0f, 1.0f);
	}
	
	public void StartFadeOut()
	{
		UITexture texture = gameObject.GetComponent<UITexture>();
		texture.enabled = true;
		texture.gameObject.transform.localScale = new Vector3(10000,10000,1);
		LeanTween.value (gameObject, "setAlpha", texture.alpha, 0.0f, 0.5f);
		// The 0.5s delay matches the fade-out length, so the texture is disabled once its alpha
		// has reached 0.
		LeanTween.delayedCall (gameObject, 0.5f, "disableTexture");
	}
	
	void setAlpha(float alpha)
	{
		texture.alpha = alpha;
	}
	
	void disableTexture()
	{
		texture.enabled = false;
	}
}
