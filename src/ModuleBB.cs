/*
 * Plain component holding a box size and center, both zero by default, with no behavior.
 */
using UnityEngine;

public class ModuleBB : MonoBehaviour {

	public Vector3 size = Vector3.zero;
	public Vector3 center = Vector3.zero;

}
