/*
 * Shortly after Start, chooses a splash texture by exact screen size and by whether Platform
 * reports an official build, and assigns it to the UITexture on the same object. OnDestroy
 * detaches, destroys and unloads that texture to release its memory.
 */
using System;
using UnityEngine;
using UnityHelpers;

[RequireComponent(typeof(UITexture))]
public class LoadGalnoviaSplashTexture : MonoBehaviour
{
	public string iPadRetinaSplashName = string.Empty;

	public string iPadSplashName = string.Empty;

	public string iPhoneSplashName = string.Empty;

	public string iPadRetinaSplashName2 = string.Empty;

	public string iPadSplashName2 = string.Empty;

	public string iPhoneSplashName2 = string.Empty;

	private void Start()
	{
		Delayed.Call(0.1f, delegate()
		{
			// True selects the names ending in 2.
			bool flag = Platform.Instance.IsOfficial();
			UITexture component = base.gameObject.GetComponent<UITexture>();
			// Only exact sizes match: 1024x768 is stretched to the screen, and every other size
			// falls through to the phone texture at native pixel size.
			if (Screen.width == 1024 && Screen.height == 768)
			{
				component.mainTexture = Resources.Load<Texture>((!flag) ? this.iPadSplashName : this.iPadSplashName2);
				component.width = Screen.width;
				component.height = Screen.height;
			}
			else if (Screen.width == 2048 && Screen.height == 1536)
			{
				component.mainTexture = Resources.Load<Texture>((!flag) ? this.iPadRetinaSplashName : this.iPadRetinaSplashName2);
				component.MakePixelPerfect();
			}
			else
			{
				component.mainTexture = Resources.Load<Texture>((!flag) ? this.iPhoneSplashName : this.iPhoneSplashName2);
				component.MakePixelPerfect();
			}
			// For 2048x1536 the pixel-perfect size is then overridden to 1024x768, half the screen
			// on each axis.
			if (Screen.width == 2048 && Screen.height == 1536)
			{
				component.width = 1024;
				component.height = 768;
			}
		}, base.gameObject);
	}

	/// <summary>
	/// Clearing mainTexture and destroying the component before UnloadAsset leaves the texture
	/// unreferenced by this object; UnloadUnusedAssets then frees any other orphaned resources.
	/// </summary>
	private void OnDestroy()
	{
		UITexture component = base.gameObject.GetComponent<UITexture>();
		Texture mainTexture = component.mainTexture;
		component.mainTexture = null;
		UnityEngine.Object.Destroy(component);
		Resources.UnloadAsset(mainTexture);
		Resources.UnloadUnusedAssets();
	}
}
