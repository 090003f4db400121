/*
 * Singleton holding graphics quality options: camera far-clip distances, device lists and
 * low-quality textures. Init starts from the default far distance, SetHighCameraFar switches
 * between the default and low values, and private helpers lower the engine quality level or swap
 * textures.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityHelpers;

public class QualityManager : MonoSingleton<QualityManager>
{
	public List<Material> ChangeTextureOnThisMaterial = new List<Material>();
	[HideInInspector]
	public float currentCameraFar = 50f;
	public List<iPhoneGeneration> DecreaseFarCameraDevices = new List<iPhoneGeneration>{iPhoneGeneration.iPhone4, iPhoneGeneration.iPhone4S, iPhoneGeneration.iPad2Gen, iPhoneGeneration.iPadMini1Gen};
	public float defaultCameraFar = 50f;
	public float lowCameraFar = 35f;
	public List<iPhoneGeneration> LowQualityDevices = new List<iPhoneGeneration>{iPhoneGeneration.iPhone4, iPhoneGeneration.iPhone4S, iPhoneGeneration.iPad2Gen};
	public List<Texture> LowQualityTextures = new List<Texture>();
	public List<iPhoneGeneration> UltraLowQualityDevices = new List<iPhoneGeneration>{iPhoneGeneration.iPhone4};

	public void SetHighCameraFar(bool high)
	{
		if(high)
			currentCameraFar = defaultCameraFar;
		else
			currentCameraFar = lowCameraFar;
	}
	
	#region IInitializable implementation
	
	public override void Init ()
	{
		currentCameraFar = defaultCameraFar;
		DDebug.Log("Normal device, not decreasing quality");
		DDebug.Log(QualitySettings.names[QualitySettings.GetQualityLevel()]);
	}
	
	private void SetLowQualitySetting()
	{
		QualitySettings.SetQualityLevel(1, true);
	}
	
	private void SetUltraLowQualitySetting()
	{
		QualitySettings.SetQualityLevel(2, true);
	}
	
	/// <summary>
	/// Takes textures in order, one per material entry, so LowQualityTextures needs at least as
	/// many items as the material list. A material repeated in consecutive entries gets its main
	/// texture first, then slot ids 1, 2 and so on: for [A, A, B], A gets T0 as its main texture
	/// and T1 in slot 1, and B gets T2.
	/// </summary>
	private void DecreaseTexturesQuality()
	{
		int i = 0;
		Material mat = null;
		int texSlot = 0;
		foreach(Material m in ChangeTextureOnThisMaterial)
		{
			if(mat == m)
			{
				m.SetTexture(++texSlot, LowQualityTextures[i++]);
			}
			else
			{
				m.mainTexture = LowQualityTextures[i++];
				texSlot = 0;
			}
			mat = m;
		}
	}
	#endregion
}
