/*
 * Holds a scene name set in the Inspector and has no behaviour.
 */
using UnityEngine;

public class SceneSelector : MonoBehaviour {
	public string scene;
}
