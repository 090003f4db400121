// Stand-in for the Edelweiss decal system's runtime projector, decals mesh, cutter and rotation helper: they hold their values; no geometry is built.
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	public class DecalProjector
	{
		public Vector3 Position;
		public Quaternion Rotation;
		public Vector3 Scale;
		public float CullingAngle;
		public float MeshOffset;
		public int UV1RectangleIndex;
		public int UV2RectangleIndex;

		public DecalProjector(Vector3 position, Quaternion rotation, Vector3 scale, float cullingAngle, float meshOffset, int uv1RectangleIndex, int uv2RectangleIndex)
		{
			Position = position;
			Rotation = rotation;
			Scale = scale;
			CullingAngle = cullingAngle;
			MeshOffset = meshOffset;
			UV1RectangleIndex = uv1RectangleIndex;
			UV2RectangleIndex = uv2RectangleIndex;
		}
	}

	/// <summary>The projectors of one decals component and the meshes they were projected onto.</summary>
	public class DecalsMesh
	{
		public readonly DS_Decals Decals;
		public readonly List<DecalProjector> Projectors = new List<DecalProjector>();
		public readonly List<Mesh> Meshes = new List<Mesh>();

		public DecalsMesh(DS_Decals decals)
		{
			Decals = decals;
		}

		public void AddProjector(DecalProjector projector) { Projectors.Add(projector); }
		public void RemoveProjector(DecalProjector projector) { Projectors.Remove(projector); }
		public void Add(Mesh mesh, Matrix4x4 worldToMeshMatrix, Matrix4x4 meshToWorldMatrix) { Meshes.Add(mesh); }
		public void OffsetActiveProjectorVertices() { }
	}

	public class DecalsMeshCutter
	{
		public void CutDecalsPlanes(DecalsMesh decalsMesh) { }
	}

	public static class ProjectorRotationUtility
	{
		/// <summary>A rotation whose local -Y points along the projection direction, with local Z turned toward the up hint.</summary>
		public static Quaternion ProjectorRotation(Vector3 projectionDirection, Vector3 upwards)
		{
			Vector3 up = -projectionDirection.normalized;
			Vector3 forward = Vector3.ProjectOnPlane(upwards, up);
			if (forward.sqrMagnitude < 1E-06f) forward = Vector3.ProjectOnPlane(Vector3.forward, up);
			if (forward.sqrMagnitude < 1E-06f) forward = Vector3.ProjectOnPlane(Vector3.right, up);
			return Quaternion.LookRotation(forward, up);
		}
	}
}
