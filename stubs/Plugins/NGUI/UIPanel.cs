// Stands in for NGUI's UIPanel and UIDrawCall.Clipping: a panel holds its alpha and clip region; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = Vector4.zero;
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	Transform mTrans;
	/// Counts Refresh calls: the stand-in has no draw calls to rebuild.
	int mRefreshes;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }

	/// Clip centre (x, y) and size (z, w) in the panel's local units.
	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

	/// How far scrolled content has moved the clip region.
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	/// The visible size: the clip region's, or the whole screen in UI units without clipping.
	public Vector2 GetViewSize()
	{
		if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
		float adj = UIRoot.GetPixelSizeAdjustment(gameObject);
		return new Vector2(Screen.width * adj, Screen.height * adj);
	}

	public void Refresh() { mRefreshes++; }
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, AlphaClip = 2, SoftClip = 3 }
}
