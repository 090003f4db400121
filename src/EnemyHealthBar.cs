/*
 * Shows an enemy's HP slider when it is hit and fades it out after a delay. The foreground and
 * background sprites are the slider's first two children and start invisible.
 */
using UnityEngine;

public class EnemyHealthBar: MonoBehaviour
{
	public UISlider progressBar;

	public float killBarDisappearTime = 0.5f;
	public float hitDisappearTime = 2.5f;
	public float fadeOutTime = 0.5f;

	private UISprite foreground;
	private UISprite background;

	void Start()
	{
		progressBar = gameObject.GetComponent<UISlider>();
		foreground = progressBar.transform.GetChild(0).gameObject.GetComponent<UISprite>();
		background = progressBar.transform.GetChild(1).gameObject.GetComponent<UISprite>();
		foreground.alpha = 0;
		background.alpha = 0;
	}

	public void enemyHit(float hpProgress)
	{
		// Cancelling pending tweens keeps an earlier fade from hiding the bar again. The bar fades
		// out after a short delay when hpProgress is 0 or less, and after a longer one otherwise.
		LeanTween.cancel(gameObject);
		LeanTween.cancel(foreground.gameObject);
		LeanTween.cancel(background.gameObject);
		foreground.alpha = 1;
		background.alpha = 1;

		progressBar.sliderValue = hpProgress;

		if(hpProgress > 0)
		{
			UnityHelpers.Delayed.Call(hitDisappearTime, Disappear, gameObject);
		}
		else
		{
			UnityHelpers.Delayed.Call(killBarDisappearTime, Disappear, gameObject);
		}
	}

	public void Disappear()
	{
		if(this != null && gameObject != null)
		{
			new UnityHelpers.FadeUIWidgetTo(0f, fadeOutTime).Start(background.gameObject);
			new UnityHelpers.FadeUIWidgetTo(0f, fadeOutTime).Start(foreground.gameObject);
		}
	}
}
