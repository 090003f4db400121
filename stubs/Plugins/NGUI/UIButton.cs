// Stands in for NGUI's UIButton: runs its onClick delegates when clicked.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// The button whose onClick delegates are running.
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// A button takes clicks while its collider (if any) is enabled.
	public bool isEnabled
	{
		get { Collider col = collider; return enabled && (col == null || col.enabled); }
		set { Collider col = collider; if (col != null) col.enabled = value; else enabled = value; }
	}

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}
