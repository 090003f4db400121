/*
 * On its first frame, dispatches the showMysteryBox event with no argument.
 */
using UnityEngine;

public class ShowMysteryBoxAtStart : MonoBehaviour {

	void Start () {
		Evt<System.Action>.Dispatch("showMysteryBox", null);
	}
	
}
