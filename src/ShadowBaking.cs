/*
 * Bakes shadows as decal projectors. For each object with ShadowBakingSettings it places one floor
 * projector and, for low objects, up to four wall projectors, parented under the scene objects
 * named FloorShadowDecals and WallShadowDecals. All members are static, and each entry point first
 * calls CheckShadowDecals to find those two parents. The shadow type name is used as a pattern
 * that selects a UV rectangle from the decal atlas, and that shared index is stamped on the
 * projectors created next. Objects tilted on x or z get soft shadow variants, world-space bounds
 * and fewer wall decals.
 */
using UnityEngine;
using System.Collections.Generic;
using ExtensionMethods;
using Edelweiss.DecalSystem;

public class ShadowBaking : MonoBehaviour {


	private static DS_Decals shadowFloorDecals;
private static DS_Decals shadowWallDecals = null;

	public static DS_Decals ShadowFloorDecals {
		get {
			CheckShadowDecals();
			return shadowFloorDecals;
		}
	}

	public static DS_Decals ShadowWallDecals {
		get {
			CheckShadowDecals();
			return shadowWallDecals;
		}
	}

	/// <summary>
	/// Floor and wall selection share this index, so the floor projector must be created before the
	/// wall search moves it. Each search starts one past the last pick, so objects with the same
	/// type cycle through the matching rectangles.
	/// </summary>
	private static int m_UVRectangleIndex = 0;

	/// <summary>
	/// Destroys every DS_DecalProjector that GetComponentSOnSelfOrInChilds finds under either
	/// parent, whether or not any settings component lists it.
	/// </summary>
	public static void CleanProjectors() {
		CheckShadowDecals();

		if(shadowWallDecals == null || shadowFloorDecals == null) {
			TestFlightUnity.PassCheckpointWithLogError("No shadow decals available!");
			return;
		}
		
		//Destroy exist projectors
		List<DS_DecalProjector> allChildrenForWallParent = shadowWallDecals.gameObject.GetComponentSOnSelfOrInChilds<DS_DecalProjector>();
		foreach(DS_DecalProjector projector in allChildrenForWallParent) {
			GameObject.DestroyImmediate(projector.gameObject);
		}
		
		List<DS_DecalProjector> allChildrenForFloorParent = shadowFloorDecals.gameObject.GetComponentSOnSelfOrInChilds<DS_DecalProjector>();
		foreach(DS_DecalProjector projector in allChildrenForFloorParent) {
			GameObject.DestroyImmediate(projector.gameObject);
		}
	}

	/// <summary>
	/// Searches only beneath the scene object named Static.
	/// </summary>
	public static void CreateShadowsForAllObjects() {
		GameObject staticObjects = GameObject.Find("Static");
		
		List<ShadowBakingSettings> shadowBakingSettings = staticObjects.GetComponentSOnSelfOrInChilds<ShadowBakingSettings>();
		foreach(ShadowBakingSettings settings in shadowBakingSettings) {
			CreateShadowsForObject(settings);
		}
	}

	/// <summary>
	/// Collapses the hard, medium and soft variants of the rectangle, square and gradient shapes to
	/// that shape's soft variant. Every other value becomes circleSoft.
	/// </summary>
	private static ShadowType GetSoftType (ShadowType type){
		switch (type) {
			case ShadowType.rectangleHard:
			case ShadowType.rectangleMedium:
			case ShadowType.rectangleSoft:
				return ShadowType.rectangleSoft;
			case ShadowType.squareHard:
			case ShadowType.squareMedium:
			case ShadowType.squareSoft:
				return ShadowType.squareSoft;
			case ShadowType.gradientHard:
			case ShadowType.gradientMedium:
			case ShadowType.gradientSoft:
				return ShadowType.gradientSoft;
			default:
				return ShadowType.circleSoft;
		}
	}

	public static void CreateShadowsForObject(ShadowBakingSettings settings) {
		CheckShadowDecals ();

		if(shadowWallDecals == null || shadowFloorDecals == null) {
			TestFlightUnity.PassCheckpointWithLogError("No shadow decals available!");
			return;
		}
		
		//Destroy exist projectors
		foreach(GameObject projector in settings.shadowFloorProjectors) {
			GameObject.DestroyImmediate(projector);
		}
		// Replacing the lists after destroying their entries makes a rebake replace the object's
		// projectors rather than add to them.
		settings.shadowFloorProjectors = new List<GameObject>();
		
		foreach(GameObject projector in settings.shadowWallProjectors) {
			GameObject.DestroyImmediate(projector);
		}
		settings.shadowWallProjectors = new List<GameObject>();
		
		// The settings component sits on the mesh object, and that object's parent supplies the
		// position and rotation used for placement. The mesh gives local bounds and the renderer
		// gives world bounds.
		Transform objectTransform = settings.gameObject.transform.parent;
		MeshFilter meshFilter = settings.gameObject.GetComponent<MeshFilter>();
		MeshRenderer meshRenderer = settings.gameObject.GetComponent<MeshRenderer>();
		
		ShadowType floorShadowType = settings.type;
		ShadowType wallShadowType = settings.wallType;
		bool makeSoft = false;
		Vector3 testRotation = objectTransform.rotation.eulerAngles;
		// Tilted means an x or z Euler angle above 5 and below 355 degrees. For example, x = 10
		// counts as tilted, while x = 358 or x = 5 does not.
		if(testRotation.x > 5f && testRotation.x < 355f || testRotation.z > 5f && testRotation.z < 355f)
		{
			// WHEN PARENT IS ROTATED AT ALL
			makeSoft = true;
		}
		if(makeSoft)
		{
			floorShadowType = GetSoftType(floorShadowType);
			wallShadowType = GetSoftType(wallShadowType);
		}
		// The pattern is the enum name, so the chosen UV rectangle is the next one whose name
		// contains, for example, squareSoft.
		NextFloorUVRectangleIndexWithString(floorShadowType.ToString());
		settings.shadowFloorProjectors.Add(CreateFloorProjector(settings, objectTransform, meshFilter.sharedMesh.bounds, meshRenderer.bounds));
		
		NextWallUVRectangleIndexWithString(wallShadowType.ToString());
		// Walls are baked only when the parent is below 0.5 in world y. Tilted objects still get
		// all four walls under fourDecals, but no walls under twoDecals or oneUltraSurround.
		if(objectTransform.position.y < 0.5f) { //Ignore walls for high objects
			if(settings.wallDecals == WallShadowDecals.fourDecals) {
				settings.shadowWallProjectors.Add(CreateWallProjectorX(settings, objectTransform, meshFilter.sharedMesh.bounds, meshRenderer.bounds, -1f));	//Left
				settings.shadowWallProjectors.Add(CreateWallProjectorX(settings, objectTransform, meshFilter.sharedMesh.bounds, meshRenderer.bounds, 1f));	//Right
				settings.shadowWallProjectors.Add(CreateWallProjectorZ(settings, objectTransform, meshFilter.sharedMesh.bounds, meshRenderer.bounds, -1f)); //Back
				settings.shadowWallProjectors.Add(CreateWallProjectorZ(settings, objectTransform, meshFilter.sharedMesh.bounds, meshRenderer.bounds, 1f));	//Front
			} else if(settings.wallDecals == WallShadowDecals.twoDecals) {
				if(!makeSoft) {
					settings.shadowWallProjectors.Add(CreateWallProjectorX(settings, objectTransform, meshFilter.sharedMesh.bounds, meshRenderer.bounds, -1f));	//Left
					settings.shadowWallProjectors.Add(CreateWallProjectorX(settings, objectTransform, meshFilter.sharedMesh.bounds, meshRenderer.bounds, 1f));	//Right
				}
			} else if(settings.wallDecals == WallShadowDecals.oneUltraSurround) {
				if(!makeSoft) {
					settings.shadowWallProjectors.Add(CreateWallProjectorSurround(settings, objectTransform, meshFilter.sharedMesh.bounds, meshRenderer.bounds, -1f));
				}
			}
		}
	}

	/// <summary>
	/// Untilted objects keep their own rotation and are sized from the local mesh bounds. Tilted
	/// objects keep only their yaw, are centred on the renderer's world bounds and are sized from
	/// those bounds. The projector's height is shadowThickness.
	/// </summary>
	private static GameObject CreateFloorProjector(ShadowBakingSettings settings, Transform objectTransform, Bounds localBounds, Bounds globalBounds) {

		GameObject projector = new GameObject("Floor");
		
		DS_DecalProjector DS_projector = projector.AddComponent<DS_DecalProjector>();
		
		bool makeSoft = false;
		Vector3 position = objectTransform.position;
		Vector3 rotation = objectTransform.rotation.eulerAngles;
		Vector3 projectorSize;
		float ratio;
		float baseBorderOffset = settings.shadowSize - 1f;
		float maxBordersOffset = 1f;
		if(rotation.x > 5f && rotation.x < 355f || rotation.z > 5f && rotation.z < 355f)
		{
			// WHEN PARENT IS ROTATED AT ALL
			makeSoft = true;
		}
		if(!makeSoft) {
			// The projector sits at y = 0.015 when the pivot is at or below that, and 0.025 above
			// the pivot otherwise.
			if(objectTransform.position.y <= 0.015f) {
				position.y = 0.015f;
			} else {
				position.y += 0.025f;
			}
			
			// Both branches grow each side by the same absolute margin, (shadowSize − 1) times the
			// shorter side. Example: bounds of 4 × 2 with shadowSize 1.5 give ratio 2, so x = 4 ×
			// (1 + 0.5/2) = 5 and z = 2 × 1.5 = 3, and each side gains 1.
			ratio = localBounds.size.x/localBounds.size.z;
			
			if(ratio > 1)
			{
				projectorSize = new Vector3(localBounds.size.x * (1f + baseBorderOffset/ratio), settings.shadowThickness, localBounds.size.z * settings.shadowSize);
			} else {
				projectorSize = new Vector3(localBounds.size.x * settings.shadowSize, settings.shadowThickness, localBounds.size.z * (1f + baseBorderOffset * ratio));
			}
		} else {
			position.x = globalBounds.center.x;
			position.z = globalBounds.center.z;
			// Uses the bottom of the world bounds plus 0.015, and never goes lower than 0.015.
			if(globalBounds.center.y - globalBounds.extents.y <= 0.015f) {
				position.y = 0.015f;
			} else {
				position.y += 0.015f;
				position.y = globalBounds.center.y - globalBounds.extents.y + 0.015f;
			}
			rotation.x = 0f;
			rotation.z = 0f;
			
			ratio = globalBounds.size.x/globalBounds.size.z;
			
			if(ratio > 1)
			{
				projectorSize = new Vector3(globalBounds.size.x * (1f + baseBorderOffset/ratio), settings.shadowThickness, globalBounds.size.z * settings.shadowSize);
			} else {
				projectorSize = new Vector3(globalBounds.size.x * settings.shadowSize, settings.shadowThickness, globalBounds.size.z * (1f + baseBorderOffset * ratio));
			}
		}
		
		
		projector.transform.position = position;
		projector.transform.rotation = Quaternion.Euler(rotation);
		// Translate works in the projector's local axes, so the offset follows the object's yaw.
		projector.transform.Translate(settings.optionalPositionOffset);
		
		projectorSize = projectorSize*maxBordersOffset;
		projector.transform.localScale = projectorSize;
		
		// Parenting happens after placement, and the parent setter keeps the world pose that was
		// just set.
		projector.transform.parent = shadowFloorDecals.transform;
		
		// Both UV channels take the rectangle picked by the last floor search.
		DS_projector.uv1RectangleIndex = m_UVRectangleIndex;
		DS_projector.uv2RectangleIndex = m_UVRectangleIndex;
		
		return projector;
	}

	/// <summary>
	/// Builds a wall projector as wide as the object's x size times wallSize and wallWeight tall.
	/// After the 90-degree x tilt, sign −1 and +1 give y turns of 0 and 180 degrees, so the two
	/// calls face opposite sides.
	/// </summary>
	private static GameObject CreateWallProjectorX(ShadowBakingSettings settings, Transform objectTransform, Bounds localBounds, Bounds globalBounds, float sign) {
		GameObject projector = new GameObject("Wall X "+ sign);

		DS_DecalProjector DS_projector = projector.AddComponent<DS_DecalProjector>();

		Vector3 position = objectTransform.position;
		Vector3 projectorSize = new Vector3(localBounds.size.x * settings.wallSize, settings.shadowThickness, settings.wallHeight);
		Vector3 rotation = objectTransform.rotation.eulerAngles;

		bool makeSoft = false;

		if(rotation.x > 5f && rotation.x < 355f || rotation.z > 5f && rotation.z < 355f)
		{
			// WHEN PARENT IS ROTATED AT ALL
			makeSoft = true;
		}
		
		if(makeSoft)
		{
			position.x = globalBounds.center.x;
			position.z = globalBounds.center.z;
			position.y = globalBounds.center.y - globalBounds.extents.y;
		}

		projector.transform.position = position;
		rotation.x = 0f;
		rotation.z = 0f;
		projector.transform.rotation = Quaternion.Euler(rotation);
		projector.transform.Translate(settings.optionalPositionOffset);
		projector.transform.rotation = projector.transform.rotation * Quaternion.Euler(90f, sign * 90f + 90f, 0f);
		// Moves the projector along its own tilted y axis by half the object's z depth plus 0.05,
		// and along its z axis by customWallYOffset − 0.25.
		projector.transform.Translate(0f, localBounds.size.z/2f + 0.05f, -0.25f + settings.customWallYOffset);
		
		if(makeSoft)
		{
			// Tilted objects get double the thickness.
			projectorSize.y *= 2f;
		}

		projector.transform.localScale = projectorSize;
		projector.transform.parent = shadowWallDecals.transform;

		DS_projector.uv1RectangleIndex = m_UVRectangleIndex;
		DS_projector.uv2RectangleIndex = m_UVRectangleIndex;
		
		return projector;
	}

	/// <summary>
	/// Works like CreateWallProjectorX with the axes swapped: the width comes from the z size, the
	/// offset from half the x size, and the y turn is sign × 90 degrees, that is −90 or 90.
	/// </summary>
	private static GameObject CreateWallProjectorZ(ShadowBakingSettings settings, Transform objectTransform, Bounds localBounds, Bounds globalBounds, float sign) {
		GameObject projector = new GameObject("Wall Y "+ sign);

		DS_DecalProjector DS_projector = projector.AddComponent<DS_DecalProjector>();

		Vector3 position = objectTransform.position;
		Vector3 projectorSize = new Vector3(localBounds.size.z * settings.wallSize, settings.shadowThickness, settings.wallHeight);
		Vector3 rotation = objectTransform.rotation.eulerAngles;
		bool makeSoft = false;
		
		if(rotation.x > 5f && rotation.x < 355f || rotation.z > 5f && rotation.z < 355f)
		{
			// WHEN PARENT IS ROTATED AT ALL
			makeSoft = true;
		}
		
		if(makeSoft)
		{
			position.x = globalBounds.center.x;
			position.z = globalBounds.center.z;
			position.y = globalBounds.center.y - globalBounds.extents.y;
		}
		
		projector.transform.position = position;
		rotation.x = 0f;
		rotation.z = 0f;
		projector.transform.position = position;
		projector.transform.rotation = Quaternion.Euler(rotation);
		projector.transform.Translate(settings.optionalPositionOffset);
		projector.transform.rotation = projector.transform.rotation * Quaternion.Euler(90f, sign * 90f, 0f);
		projector.transform.Translate(0f, localBounds.size.x/2f + 0.05f, -0.25f + settings.customWallYOffset);
		
		if(makeSoft)
		{
			projectorSize.y *= 2f;
		}
		
		projector.transform.localScale = projectorSize;
		projector.transform.parent = shadowWallDecals.transform;
		
		
		DS_projector.uv1RectangleIndex = m_UVRectangleIndex;
		DS_projector.uv2RectangleIndex = m_UVRectangleIndex;
		
		return projector;
	}

	/// <summary>
	/// Matches CreateWallProjectorX for sign −1 but sets cullingAngle to 180. Its only caller
	/// passes −1.
	/// </summary>
	private static GameObject CreateWallProjectorSurround(ShadowBakingSettings settings, Transform objectTransform, Bounds localBounds, Bounds globalBounds, float sign) {
		GameObject projector = new GameObject("Wall Surround "+ sign);
		
		DS_DecalProjector DS_projector = projector.AddComponent<DS_DecalProjector>();
		
		Vector3 position = objectTransform.position;
		Vector3 projectorSize = new Vector3(localBounds.size.x * settings.wallSize, settings.shadowThickness, settings.wallHeight);
		Vector3 rotation = objectTransform.rotation.eulerAngles;
		bool makeSoft = false;
		
		if(rotation.x > 5f && rotation.x < 355f || rotation.z > 5f && rotation.z < 355f)
		{
			// WHEN PARENT IS ROTATED AT ALL
			makeSoft = true;
		}
		
		if(makeSoft)
		{
			position.x = globalBounds.center.x;
			position.z = globalBounds.center.z;
			position.y = globalBounds.center.y - globalBounds.extents.y;
		}
		
		projector.transform.position = position;
		rotation.x = 0f;
		rotation.z = 0f;
		projector.transform.position = position;
		projector.transform.rotation = Quaternion.Euler(rotation);
		projector.transform.Translate(settings.optionalPositionOffset);
		projector.transform.rotation = projector.transform.rotation * Quaternion.Euler(90f, sign * 90f + 90f, 0f);
		projector.transform.Translate(0f, localBounds.size.z/2f + 0.05f, -0.25f + settings.customWallYOffset);
		
		if(makeSoft)
		{
			projectorSize.y *= 2f;
		}
		
		projector.transform.localScale = projectorSize;
		projector.transform.parent = shadowWallDecals.transform;

		DS_projector.uv1RectangleIndex = m_UVRectangleIndex;
		DS_projector.uv2RectangleIndex = m_UVRectangleIndex;
		DS_projector.cullingAngle = 180f;
		
		return projector;
	}

	/// <summary>
	/// Looks up each parent by name only while its cached reference is null. On every call it
	/// destroys any object named ShadowDecals if one exists.
	/// </summary>
	private static void CheckShadowDecals() {
		if(shadowFloorDecals == null) {
			shadowFloorDecals = GameObject.Find("FloorShadowDecals").GetComponent<DS_Decals>();
		}
		
		if(shadowWallDecals == null) {
			shadowWallDecals = GameObject.Find("WallShadowDecals").GetComponent<DS_Decals>();
		}
		
		GameObject oldParent = GameObject.Find("ShadowDecals");
		if(oldParent) {
			GameObject.DestroyImmediate(oldParent);
		}
	}

	/// <summary>
	/// Advances the shared index at least once, wrapping to 0 past the last wall rectangle, until a
	/// rectangle name contains the pattern. At least one name must match or the loop never ends.
	/// Example with 5 rectangles, matches at 1 and 4, and index 2: 3 fails and 4 matches; on the
	/// next call 5 wraps to 0, which fails, and 1 matches.
	/// </summary>
	private static void NextWallUVRectangleIndexWithString(string pattern) {
		if(shadowWallDecals == null) {
			return;
		}
		
		do {
			m_UVRectangleIndex ++;
			
			if(m_UVRectangleIndex >= shadowWallDecals.CurrentUvRectangles.Length) {
				m_UVRectangleIndex = 0;
			}
		} while(shadowWallDecals.CurrentUvRectangles[m_UVRectangleIndex].name.Contains(pattern) == false);
	}
	
	/// <summary>
	/// Runs the same search over the floor rectangles. With only one match, the index wraps all the
	/// way round back to it.
	/// </summary>
	private static void NextFloorUVRectangleIndexWithString(string pattern) {
		if(shadowFloorDecals == null) {
			return;
		}
		
		do {
			m_UVRectangleIndex ++;
			
			if(m_UVRectangleIndex >= shadowFloorDecals.CurrentUvRectangles.Length) {
				m_UVRectangleIndex = 0;
			}
		} while(shadowFloorDecals.CurrentUvRectangles[m_UVRectangleIndex].name.Contains(pattern) == false);
	}
}
