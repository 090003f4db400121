// Stands in for NGUI's UICamera: the UI event camera; keeps the selected and hovered objects. Input is inert.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> list = new List<UICamera>();
	static GameObject mSelected;

	public static GameObject hoveredObject;

	Camera mCam;

	public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

	/// The camera of the first UI event camera.
	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera c in list) if (c != null && c.enabled) return c.cachedCamera;
			return null;
		}
	}

	/// Changing the selection sends OnSelect(false) to the old object and OnSelect(true) to the new one.
	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static bool IsHighlighted(GameObject go) { return go != null && hoveredObject == go; }

	/// Casts a ray from the screen position through each UI camera.
	public static bool Raycast(Vector3 inPos, out RaycastHit hit)
	{
		foreach (UICamera c in list)
		{
			Camera cam = c != null && c.enabled ? c.cachedCamera : null;
			if (cam == null) continue;
			if (Physics.Raycast(cam.ScreenPointToRay(inPos), out hit, cam.farClipPlane - cam.nearClipPlane, cam.cullingMask)) return true;
		}
		hit = new RaycastHit();
		return false;
	}

	void Awake() { list.Add(this); }
	void OnDestroy() { list.Remove(this); }
}
