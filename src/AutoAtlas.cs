/*
 * Keeps this sprite's atlas in step with its sprite name, switching to the first listed atlas
 * containing that name whenever the name changes, including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UISprite))]
public class AutoAtlas : MonoBehaviour
{
	public UIAtlas[] atlases;
	
	private UISprite sprite;
	private string lastSpriteName = string.Empty;
	
	void Awake()
	{
		sprite = this.GetComponent<UISprite>();
		Refresh();
	}
	
	void Refresh()
	{
		lastSpriteName = sprite.spriteName;
		foreach (UIAtlas atlas in atlases)
		{
			if (atlas.GetSprite(lastSpriteName) != null)
			{
				sprite.atlas = atlas;
				break;
			}
		}
	}
	
	void Update()
	{
		if (lastSpriteName != sprite.spriteName)
			Refresh();
	}
}
