/*
 * Fades a SysFontText by its parent's vertical position inside a scroll view's clip area. The text
 * is opaque in the middle, ramps linearly to transparent over the clip softness at each edge, and
 * is fully transparent outside. The ranges are computed in OnEnable, so they stay fixed until the
 * component is re-enabled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SysFontScrollViewClipper : MonoBehaviour 
{	
	private Transform cachedTransform;	
	private Vector2 lowerDisappearRange;
	public UIScrollView scrollView;	
	private Transform scrollViewTransform;	
	private SysFontText sysFontText;	
	private Vector2 upperDisappearRange;
	private UIWidget widget;
	
	private void OnEnable()
	{
		widget = GetComponent<UIWidget>();
		sysFontText = GetComponent<SysFontText>();
		scrollViewTransform = scrollView.transform;
		
		// Half the view height, e.g. a 400-high view with softness 20 gives a lower ramp of -200
		// to -180 and an upper ramp of 180 to 200.
		float time = scrollView.panel.GetViewSize().y / 2f;
		lowerDisappearRange.x = -time;
		lowerDisappearRange.y = lowerDisappearRange.x + scrollView.panel.clipSoftness.y;
		upperDisappearRange.x = time - scrollView.panel.clipSoftness.y;
		upperDisappearRange.y = upperDisappearRange.x + scrollView.panel.clipSoftness.y;
		cachedTransform = transform.parent;		
	}
	
	private void Update()
	{
		// The parent's y offset by the panel's clip offset, so it is measured against the visible
		// region.
		float time = cachedTransform.localPosition.y - scrollView.panel.clipOffset.y;
		
		Color color = sysFontText.FontColor;
		
		// Everthing out of scroll view will be totaly transparent
		if(time < lowerDisappearRange.x) { 
			color.a = 0.0f; 
		} else if(time > upperDisappearRange.y) {
			color.a = 0.0f; 
		} else if(time > lowerDisappearRange.y && time < upperDisappearRange.x) {
			color.a = 1.0f;
		} else if(time < lowerDisappearRange.y) {
			// Inside the lower ramp, e.g. -190 in the example above gives alpha 0.5.
			color.a = (time - lowerDisappearRange.x) / (lowerDisappearRange.y - lowerDisappearRange.x);
		} else {			
			color.a = (upperDisappearRange.y - time) / (upperDisappearRange.y - upperDisappearRange.x);			
		}
		
		sysFontText.FontColor = color;
	}
}
