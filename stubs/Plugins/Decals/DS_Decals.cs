// Stand-in for the Edelweiss decal system's decals component: holds its UV rectangles and the last decals mesh handed to it; nothing is drawn.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	public class DS_Decals : MonoBehaviour
	{
		public UVRectangle[] uvRectangles = new UVRectangle[0];
		public DecalsMesh LastDecalsMesh { get; private set; }

		public UVRectangle[] CurrentUvRectangles { get { return uvRectangles; } }

		public void UpdateDecalsMeshes(DecalsMesh decalsMesh)
		{
			LastDecalsMesh = decalsMesh;
		}
	}

	/// <summary>A named area of the decals texture.</summary>
	public class UVRectangle
	{
		public string name = "";
	}

	/// <summary>A projector placed in the scene as a component.</summary>
	public class DS_DecalProjector : MonoBehaviour
	{
		public int uv1RectangleIndex;
		public int uv2RectangleIndex;
		public float cullingAngle = 90f;
	}
}
