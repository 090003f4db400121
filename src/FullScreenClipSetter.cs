/*
 * Sizes a UIPanel's soft clip region to the screen width, measured in the panel's units, and
 * shifts the panel so that the clip stays centred on its parent. Start calls ApplyClipRange, which
 * sets the clip's x centre and moves the panel by the opposite amount, and then ApplyWidth, which
 * sets the clip's width. Both get the width from ComputeWidth: screen pixels times the UIRoot
 * pixel adjustment, rounded up, then divided by the UICamera's x scale.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class FullScreenClipSetter : MonoBehaviour
{
    public int elementSize = 226;
    void Start()
    {
        ApplyClipRange();
        ApplyWidth();
    }

    void Update ()
    {
    }
    
    private float ComputeWidth()
    {
        float width = Screen.width;
        float pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(this.gameObject);
        
        width = Mathf.Ceil(width * pixelSizeAdjustment);

        UICamera cam = NGUITools.FindInParents<UICamera>(gameObject);
        float scale = cam.transform.localScale.x;
        
        width /= scale;
        return width;
    }
    
    private void ApplyClipRange()
    {
        int width = (int)ComputeWidth();
        // The division is between ints, so it truncates. A width of 1136 with elementSize 226
        // gives dx 455. The panel then sits at x -455, its clip centre lands at 0, and the panel
        // origin lies half an element (113) in from the clip's left edge.
        float dx = (width - elementSize)/2;
        
        UIPanel panel = GetComponent<UIPanel>();

        panel.clipping = UIDrawCall.Clipping.SoftClip;
        panel.clipSoftness = Vector2.zero;

        Vector4 clipRange = panel.clipRange;
        clipRange.x = dx;        
        panel.clipRange = clipRange;
        
        Vector3 pos = this.transform.localPosition;
        pos.x = -dx;
        this.transform.localPosition = pos;
    }
    
    private void ApplyWidth()
    {
        float width = ComputeWidth();

        UIPanel panel = GetComponent<UIPanel>();
        Vector4 clipRange = panel.clipRange;
        clipRange.z = width;
        panel.clipRange = clipRange;
    }

    private void OnScroll(float delta)
    {
        // Scrolling is forwarded only when a UIScrollView is on this object and this component is
        // active.
        UIScrollView scrollView = gameObject.GetComponent<UIScrollView>();
        if (scrollView && NGUITools.GetActive(this))
        {
            scrollView.Scroll(delta);
        }
    }
}
