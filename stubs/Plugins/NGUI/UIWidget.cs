// Stands in for NGUI's UIWidget: the base of every drawn UI element; here it only holds its values.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	Transform mTrans;
	/// Counts MarkAsChanged calls: the stand-in has no geometry to rebuild.
	protected int mChanges;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; color = c; }
	}

	public int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); } }
	public int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// The size before the transform's scale.
	public Vector2 relativeSize { get { return new Vector2(mWidth, mHeight); } }

	/// Where the top-left corner lies from the pivot, in widget sizes: x 0 to -1 (left), y 0 to 1 (up).
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2(-(p % 3) * 0.5f, (p / 3) * 0.5f);
		}
	}

	/// The four corners in world space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = po.x * mWidth, y1 = po.y * mHeight;
			float x1 = x0 + mWidth, y0 = y1 - mHeight;
			Transform t = cachedTransform;
			return new Vector3[]
			{
				t.TransformPoint(x0, y0, 0f),
				t.TransformPoint(x0, y1, 0f),
				t.TransformPoint(x1, y1, 0f),
				t.TransformPoint(x1, y0, 0f),
			};
		}
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
		MarkAsChanged();
	}

	/// Places the widget so its bottom-left corner is at (x, y) in the parent's space, with the given size.
	public void SetRect(float x, float y, float width, float height)
	{
		Vector2 po = pivotOffset;
		SetDimensions(Mathf.RoundToInt(width), Mathf.RoundToInt(height));
		Vector3 pos = cachedTransform.localPosition;
		pos.x = x - po.x * mWidth;
		pos.y = y + (1f - po.y) * mHeight;
		cachedTransform.localPosition = pos;
	}

	/// Snaps the position to whole units.
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		cachedTransform.localPosition = pos;
	}

	public virtual void MarkAsChanged() { mChanges++; }
}
