/*
 * Forwards NGUI's OnClick to onClickHandler. It is skipped while disabled or when no handler is
 * set.
 */
using UnityEngine;

public class UIButtonDelegate : MonoBehaviour
{
    public delegate void UIDelegate();
    public UIDelegate onClickHandler;

	void OnClick ()
	{
        if (enabled && onClickHandler != null)
        {
            onClickHandler();
        }
        
	}
}
