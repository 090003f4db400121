// Stands in for NGUI's UIKeyNavigation: arrow keys move the UI selection to the nearest navigable object in that direction.
using UnityEngine;

public class UIKeyNavigation : MonoBehaviour
{
	/// Every enabled navigable object.
	public static BetterList<UIKeyNavigation> list = new BetterList<UIKeyNavigation>();

	protected virtual void OnEnable() { list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }

	/// The centre of the object's widget in world space, or its position without one.
	protected static Vector3 GetCenter(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w == null) return go.transform.position;
		Vector3[] corners = w.worldCorners;
		return (corners[0] + corners[2]) * 0.5f;
	}

	/// The nearest other navigable object within 45 degrees of the direction (given in local space).
	protected virtual GameObject Get(Vector3 myDir, bool horizontal)
	{
		Transform t = transform;
		myDir = t.TransformDirection(myDir);
		Vector3 myCenter = GetCenter(gameObject);
		float min = float.MaxValue;
		GameObject closest = null;
		for (int i = 0; i < list.size; ++i)
		{
			UIKeyNavigation nav = list[i];
			if (nav == this) continue;
			Vector3 val = GetCenter(nav.gameObject) - myCenter;
			if (Vector3.Dot(myDir, val.normalized) < 0.707f) continue;
			val = t.InverseTransformDirection(val);
			if (horizontal) val.y *= 2f;
			else val.x *= 2f;
			float mag = val.sqrMagnitude;
			if (mag > min) continue;
			closest = nav.gameObject;
			min = mag;
		}
		return closest;
	}
}
