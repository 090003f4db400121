/*
 * Shows a count as a row of slices, each switched on or off, and can animate only the newest lit
 * slice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SliceComparer : IComparer<SlicedProgressBarSlice> {
		public int Compare (SlicedProgressBarSlice x, SlicedProgressBarSlice y) {
			return new System.Collections.CaseInsensitiveComparer ().Compare (x.name, y.name);
		}
}

public class SlicedProgressBar : MonoBehaviour {
	public List<SlicedProgressBarSlice> slices = new List<SlicedProgressBarSlice>();

	void Awake() {
		// An empty Inspector list is filled from the direct children and sorted by name ignoring
		// case, so child names set the slice order.
		if (slices.Count == 0) {
			foreach (Transform child in transform) {
				SlicedProgressBarSlice slice = child.gameObject.GetComponent<SlicedProgressBarSlice>();
				slices.Add(slice);
			}
			slices.Sort(new SliceComparer() as IComparer<SlicedProgressBarSlice>);
		}
	}

	public void SetAmount(int amount, bool anim = false) {
		for (int i = 0; i < slices.Count; i++) {
			// With amount 3, slices 0 to 2 turn on and only slice 2 animates.
			slices[i].SetEnabled(i < amount, anim && i + 1 == amount);
		}
	}

	public void SetMaxAmount (int amount) {
		for (int i = 0; i < slices.Count; i++) {
			slices[i].gameObject.SetActive(i < amount);
		}
	}

}
