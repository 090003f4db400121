/*
 * Wraps a Rect, a value type, in a class so holders share one instance.
 */
using UnityEngine;

public class LTRect
{
	public Rect rect;
	
	public LTRect(float x, float y, float width, float height)
	{
        rect = new Rect(x, y, width, height);
	}
}
