/*
 * Logs a fixed test message whenever the object is clicked.
 */
using UnityEngine;

public class NGUIEventTest : MonoBehaviour {

	void OnClick()
	{
		DDebug.Log( "Test on click" );
	}

}
