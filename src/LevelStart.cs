/*
 * A rank star whose lit image is hidden on Awake and then toggled through setLight, which
 * LevelSlotInfo calls once per star.
 */
using UnityEngine;

public class LevelStart : MonoBehaviour
{
	public GameObject ImgLightStar;

	private void Awake()
	{
		this.setLight(false);
	}

	private void Update()
	{
	}

	public void setLight(bool isLight)
	{
		if (this.ImgLightStar)
		{
			this.ImgLightStar.SetActive(isLight);
		}
	}
}
