// Stands in for NGUI's UIAtlas and UISpriteData: a named list of sprite rectangles.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[SerializeField] Material material;
	[SerializeField] float mPixelSize = 1f;

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }
	public Material spriteMaterial { get { return material; } set { material = value; } }

	/// UI units per atlas pixel (2 for a half-resolution atlas).
	public float pixelSize { get { return mPixelSize; } set { mPixelSize = value; } }

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sp in mSprites) if (sp.name == name) return sp;
		return null;
	}
}

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
}
