// Stands in for NGUI's UIAnchor: the fields a subclass anchors with; it finds its camera and root on start.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera = null;
	public bool runOnlyOnce = true;
	public Vector2 relativeOffset = Vector2.zero;

	protected Transform mTrans;
	protected Animation mAnim;
	protected Rect mRect = new Rect();
	protected UIRoot mRoot;

	protected void Awake()
	{
		mTrans = transform;
		mAnim = GetComponent<Animation>();
	}

	protected void Start()
	{
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
	}
}
