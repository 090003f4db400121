/*
 * Places this object each frame at a fractional point of a reference rect, extending UIAnchor with
 * float anchor, scale and base values per axis. The rect comes from an attached UIPanel, which
 * gives the whole screen in root units when unclipped or its clip range otherwise. Without a panel
 * it comes from an attached UIWidget's scaled bounds, and without either from the uiCamera's pixel
 * rect. Camera results are converted from screen to world space. Panel and widget results are
 * rounded and transformed to world space by the panel or the widget's parent. With runOnlyOnce in
 * play mode, the component destroys itself after one placement.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Anchor (float)")]
public class UIFloatAnchor : UIAnchor
{
	public Vector2 anchor = new Vector2(0.5f, 0.5f);

	/// <summary>
	/// The effective fraction per axis is anchor * anchorScale + anchorBase. For example, anchor
	/// 0.5, scale 2 and base -0.5 give 0.5.
	/// </summary>
	public Vector2 anchorScale = new Vector2(1f, 1f);

	public Vector2 anchorBase = new Vector2(0f, 0f);

	public UIFloatAnchor()
	{
	}

	private void Update()
	{
		// Positioning is skipped while mAnim plays, so the anchor does not overwrite positions the
		// animation sets.
		if (this.mAnim != null && this.mAnim.enabled && this.mAnim.isPlaying)
		{
			return;
		}
		bool useCamera = false;
		UIPanel panel = base.gameObject.GetComponent<UIPanel>();
		UIWidget widget = base.gameObject.GetComponent<UIWidget>();
		if (panel != null)
		{
			if (panel.clipping == UIDrawCall.Clipping.None)
			{
				// Sizes the rect in root-scaled units. For example, activeHeight 720 on a
				// 1440px-high screen gives scale 0.25, so a 1920-wide screen spans x from -480 to
				// 480.
				float scale = (!(this.mRoot != null)) ? 0.5f : ((float)this.mRoot.activeHeight / Screen.height * 0.5f);
				this.mRect.xMin = -(float)Screen.width * scale;
				this.mRect.yMin = -(float)Screen.height * scale;
				this.mRect.xMax = -this.mRect.xMin;
				this.mRect.yMax = -this.mRect.yMin;
			}
			else
			{
				// clipRange holds the centre in x and y and the size in z and w. The min corner is
				// the centre minus half the size, so centre 0 and width 400 give x = -200.
				Vector4 clipRange = panel.clipRange;
				this.mRect.x = clipRange.x - clipRange.z * 0.5f;
				this.mRect.y = clipRange.y - clipRange.w * 0.5f;
				this.mRect.width = clipRange.z;
				this.mRect.height = clipRange.w;
			}
		}
		else if (widget != null)
		{
			Transform cachedTransform = widget.cachedTransform;
			Vector3 localScale = cachedTransform.localScale;
			Vector3 localPosition = cachedTransform.localPosition;
			Vector3 size = widget.relativeSize;
			Vector3 offset = widget.pivotOffset;
			// The min corner becomes localPosition plus (pivotOffset.x * width, (pivotOffset.y -
			// 1) * height), where width and height are relativeSize times local scale.
			offset.y -= 1f;
			offset.x *= widget.relativeSize.x * localScale.x;
			offset.y *= widget.relativeSize.y * localScale.y;
			this.mRect.x = localPosition.x + offset.x;
			this.mRect.y = localPosition.y + offset.y;
			this.mRect.width = size.x * localScale.x;
			this.mRect.height = size.y * localScale.y;
		}
		else
		{
			// With no panel, no widget and no uiCamera, there is no rect, and the object is left
			// where it is.
			if (!(this.uiCamera != null))
			{
				return;
			}
			useCamera = true;
			this.mRect = this.uiCamera.pixelRect;
		}
		// The factor is a fraction of the rect's width and height, measured from its min corner.
		// For a centred panel rect from -480 to 480 a factor of 0.5 gives 0.
		Vector3 position = new Vector3(this.mRect.xMin + this.mRect.width * (this.anchor.x * this.anchorScale.x + this.anchorBase.x) + this.relativeOffset.x * this.mRect.width, this.mRect.yMin + this.mRect.height * (this.anchor.y * this.anchorScale.y + this.anchorBase.y) + this.relativeOffset.y * this.mRect.height, 0f);
		if (useCamera)
		{
			if (this.uiCamera.orthographic)
			{
				// Orthographic cameras snap to whole pixels before the screen-to-world conversion.
				position.x = Mathf.Round(position.x);
				position.y = Mathf.Round(position.y);
			}
			// The object's current depth from the camera is kept, so ScreenToWorldPoint lands on
			// the object's own plane.
			position.z = this.uiCamera.WorldToScreenPoint(this.mTrans.position).z;
			position = this.uiCamera.ScreenToWorldPoint(position);
		}
		else
		{
			position.x = Mathf.Round(position.x);
			position.y = Mathf.Round(position.y);
			if (panel != null)
			{
				position = panel.cachedTransform.TransformPoint(position);
			}
			else if (widget != null)
			{
				Transform parent = widget.cachedTransform.parent;
				if (parent != null)
				{
					position = parent.TransformPoint(position);
				}
			}
			// Only x and y are anchored. World z stays as it was.
			position.z = this.mTrans.position.z;
		}
		// The transform is written only when the position actually changed.
		if (this.mTrans.position != position)
		{
			this.mTrans.position = position;
		}
		if (this.runOnlyOnce && Application.isPlaying)
		{
			UnityEngine.Object.Destroy(this);
		}
	}
}
