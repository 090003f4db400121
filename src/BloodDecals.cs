/*
 * Projects blood and bullet-hole decals onto meshes hit by raycasts, using the Edelweiss decal
 * system. Start instantiates the decals prefab and builds the shared DecalsMesh and cutter. Each
 * public Create method first moves the UV rectangle index to choose a texture region, then
 * CreateBullet projects a decal at the hit. Projectors are kept oldest first, so the oldest is
 * dropped once maxBulletDecals is reached.
 */
using Edelweiss.DecalSystem;
using ExtensionMethods;
using UnityEngine;
using TestFlight;

public class BloodDecals : MonoBehaviour {
	public GameObject decalsPrefab;

	DS_Decals m_Decals;

	DecalsMesh m_DecalsMesh;

	DecalsMeshCutter m_DecalsMeshCutter;

	/// <summary>
	/// Index into CurrentUvRectangles that picks the texture region for the next decal; all Create
	/// methods share it.
	/// </summary>
	int m_UVRectangleIndex;

	/// <summary>
	/// Oldest first; index 0 is the one removed when the cap is reached.
	/// </summary>
	readonly System.Collections.Generic.List<DecalProjector> m_DecalProjectors = new System.Collections.Generic.List<DecalProjector>();

	public float cullingAngle = 90.0f;

	public float decalProjectorOffset = 0.5f;

	public Vector3 decalProjectorScale = new Vector3(0.2f, 2.0f, 0.2f);

	public int maxBulletDecals = 80;

	public float meshOffset = 0.02f;

	/// <summary>
	/// Wraps to 0 past the end, cycling through every rectangle in order; for example, with 4
	/// rectangles, 3 becomes 0.
	/// </summary>
	void NextUVRectangleIndex() {
	    m_UVRectangleIndex++;
	    if (m_UVRectangleIndex >= m_Decals.CurrentUvRectangles.Length) {
	        m_UVRectangleIndex = 0;
	    }
	}

	/// <summary>
	/// Steps at least once, then continues until a rectangle name contains pattern, so at least one
	/// name must match or the loop never exits.
	/// </summary>
	void NextUVRectangleIndexWithString(string pattern) {
        do {
            m_UVRectangleIndex++;
            if (m_UVRectangleIndex >= m_Decals.CurrentUvRectangles.Length) {
                m_UVRectangleIndex = 0;
            }
        } while (!m_Decals.CurrentUvRectangles[m_UVRectangleIndex].name.Contains(pattern));
    }

	void Start() {
        var decalsGameObject = Instantiate(decalsPrefab) as GameObject;
        // Every Create method relies on the objects built below, so the prefab must contain a
        // DS_Decals.
        m_Decals = decalsGameObject.GetComponentInChildren<DS_Decals>();

        if (m_Decals == null) {
            TestFlightUnity.PassCheckpointWithLogError("The 'decalsPrefab' does not contain a 'DS_Decals' instance!");
        } else {
            m_DecalsMesh = new DecalsMesh(m_Decals);
            m_DecalsMeshCutter = new DecalsMeshCutter();
        }
    }

    void Update() {
    }

    public void CreateBloodDecal(Vector3 position, Ray ray, RaycastHit hit) {
        NextUVRectangleIndex();
        CreateBullet(position, ray, hit);
    }

    public void CreateMetalBullet(Vector3 position, Ray ray, RaycastHit hit) {
        NextUVRectangleIndexWithString("Metal");
        CreateBullet(position, ray, hit);
    }

    public void CreateWoodenBullet(Vector3 position, Ray ray, RaycastHit hit) {
        NextUVRectangleIndexWithString("Wood");
        CreateBullet(position, ray, hit);
    }

    public void CreateConcreteBullet(Vector3 position, Ray ray, RaycastHit hit) {
        NextUVRectangleIndexWithString("Concrete");
        CreateBullet(position, ray, hit);
    }

    public void CreateGenericBullet(Vector3 position, Ray ray, RaycastHit hit) {
        NextUVRectangleIndexWithString("Generic");
        CreateBullet(position, ray, hit);
    }

    void CreateBullet(Vector3 position, Ray ray, RaycastHit hit) {
        if (hit.collider == null) {
            return;
        }

        // Only meshes with readable vertex data can take decals; any other hit is skipped without
        // a message.
        var meshFilter = hit.collider.gameObject.GetComponentOnSelfOrInChilds<MeshFilter>();
        if (meshFilter == null) {
            return;
        }

        var mesh = meshFilter.mesh;
        if (mesh == null || !mesh.isReadable) {
            return;
        }

        // At the cap, the oldest projector is removed from both the list and the decals mesh
        // before the new one is added.
        if (m_DecalProjectors.Count >= maxBulletDecals) {
            var decalProjector = m_DecalProjectors[0];
            m_DecalProjectors.RemoveAt(0);
            m_DecalsMesh.RemoveProjector(decalProjector);
        }

        // Steps back along the ray toward the shooter; for example, with an offset of 0.5, the
        // projector sits 0.5 units before the hit point.
        var pos = position - decalProjectorOffset * ray.direction.normalized;
        // Aims along the inverted surface normal, then adds a random yaw so repeated decals
        // differ.
        var rot = ProjectorRotationUtility.ProjectorRotation(-hit.normal, Vector3.up);
        var rurRotation = Quaternion.Euler(0, UnityEngine.Random.Range(0.0f, 360.0f), 0);
        rot *= rurRotation;
        if (mesh != null) {
            var decalProjector = new DecalProjector(pos, rot, decalProjectorScale, cullingAngle, meshOffset, m_UVRectangleIndex, m_UVRectangleIndex);
            m_DecalProjectors.Add(decalProjector);
            m_DecalsMesh.AddProjector(decalProjector);

            // The collider's matrices map the mesh into world space for projection and back.
            var worldToLocal = hit.collider.transform.worldToLocalMatrix;
            var localToWorld = hit.collider.transform.localToWorldMatrix;
            m_DecalsMesh.Add(mesh, worldToLocal, localToWorld);

            // Geometry is cut to the projectors, pushed off the surface by meshOffset, and then
            // passed to DS_Decals for display.
            m_DecalsMeshCutter.CutDecalsPlanes(m_DecalsMesh);
            m_DecalsMesh.OffsetActiveProjectorVertices();
            m_Decals.UpdateDecalsMeshes(m_DecalsMesh);
        }
    }
}
