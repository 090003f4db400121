/*
 * Counts timeToSwitch down every frame, shows the remaining seconds on an optional label, and
 * loads sceneName once the count reaches zero.
 */
using UnityEngine;

public class SwitchSceneAfterTime : MonoBehaviour
{
	public string sceneName;
	public UILabel counterLabel;
	public float timeToSwitch = 3f;
	
	public void Start()
	{
		UpdateLabel();
	}

	public void Update()
	{
		// Once the count reaches zero this check fails, so the scene load is requested only once.
		if (timeToSwitch > 0f)
		{
			timeToSwitch -= Time.deltaTime;
			UpdateLabel();
			if (timeToSwitch <= 0f)
			{
				Application.LoadLevel (sceneName);
				// It's good to collect garbage as we leave a scene.
				System.GC.Collect();
			}
		}
	}
	
	private void UpdateLabel()
	{
		if (counterLabel != null)
		{
			// Rounding up makes 2.3 seconds read "3s left...".
			counterLabel.text = Mathf.Ceil(timeToSwitch).ToString("0") + "s left...";
		}
	}
}
