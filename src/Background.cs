/*
 * Reference-counted visibility: content stays active while Show calls outnumber Hide calls,
 * checked every frame.
 */
using UnityEngine;

public class Background : MonoBehaviour {

	public GameObject content;
	int counter;

	public void Show() {
		counter++;
	}

	public void Hide() {
		counter--;
	}

	void Update () {
		content.SetActive (counter > 0);
	}
}
