/*
 * On enable, including in edit mode, scales an attached UISprite's transform to the screen's pixel
 * width and height, with a z scale of 1.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UISpriteFullScreen : MonoBehaviour
{
	private void OnEnable()
	{
		UISprite component = base.GetComponent<UISprite>();
		if (component != null)
		{
			component.transform.localScale = new Vector3((float)Screen.width, (float)Screen.height, 1f);
		}
	}
}
