/*
 * Data-only component holding a prefab reference and a mesh.
 */
using UnityEngine;

public class PrefabLink : MonoBehaviour
{
	public GameObject prefab;
	public Mesh mesh;
}
