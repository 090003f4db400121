/*
 * Holds per-object settings that ShadowBaking reads when it places floor and wall shadow
 * projectors for the mesh on this GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShadowBakingSettings : MonoBehaviour {
	public ShadowType type;
	public ShadowType wallType;
	public WallShadowDecals wallDecals;
	public float shadowSize = 1.5f;
	public float shadowThickness = 0.1f;
	public float wallSize = 1.2f;
	public float wallHeight = 0.5f;
	public float customWallYOffset = 0f;
	
	/// <summary>
	/// ShadowBaking fills these lists, and the next bake destroys their contents.
	/// </summary>
	public List<GameObject> shadowFloorProjectors = new List<GameObject>();
	public List<GameObject> shadowWallProjectors = new List<GameObject>();
	
	public Vector3 optionalPositionOffset = Vector3.zero;
}
