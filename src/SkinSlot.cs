/*
 * Holds a skin entry's lock marker, its name label, the owning panel and its index.
 */
using UnityEngine;

public class SkinSlot : MonoBehaviour {
	public GameObject go_lock;
	public UIText label;

	public SkinPanel skinPanelReference;
	public int currentOffset;
}
