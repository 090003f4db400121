/*
 * Destroys only this component on Awake; the GameObject stays.
 */
using UnityEngine;

namespace UnityHelpers {
public class UVMesh : MonoBehaviour{
	
	public void Awake() {
		Destroy(this);
	}
}
}
