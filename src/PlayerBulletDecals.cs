/*
 * Places bullet-hole decals on the meshes that shots hit. Start creates the decals prefab and the
 * one DecalsMesh and cutter that all hits share. Each public Create method moves to the next UV
 * rectangle whose name holds a material word, then calls CreateBullet. CreateBullet projects the
 * decal onto the hit mesh, dropping the oldest decal once the cap is reached, and rebuilds the
 * rendered decal meshes.
 */
using System.Collections.Generic;
using Edelweiss.DecalSystem;
using UnityEngine;
using ExtensionMethods;

public class PlayerBulletDecals : MonoBehaviour
{
    public GameObject decalsPrefab;

    public float cullingAngle = 90.0f;
    public float decalProjectorOffset = 0.5f;

    public Vector3 decalProjectorScale = new Vector3(0.2f, 2.0f, 0.2f);

    public int maxBulletDecals = 80;
    public float meshOffset = 0.02f;

    /// <summary>
    /// Start leaves the mesh and the cutter unset when the prefab has no DS_Decals.
    /// </summary>
    private DS_Decals m_Decals;
    private DecalsMesh m_DecalsMesh;
    private DecalsMeshCutter m_DecalsMeshCutter;
    /// <summary>
    /// One index is shared by all material types and passed to every new projector.
    /// </summary>
    private int m_UVRectangleIndex;
    /// <summary>
    /// Projectors are kept in creation order, so index 0 is always the oldest decal.
    /// </summary>
    private readonly List<DecalProjector> m_DecalProjectors = new List<DecalProjector>();

    /// <summary>
    /// Steps through the rectangles and wraps around: with four rectangles, index 3 goes back to 0.
    /// </summary>
    void NextUVRectangleIndex()
    {
        m_UVRectangleIndex++;

        if (m_UVRectangleIndex >= m_Decals.CurrentUvRectangles.Length)
        {
            m_UVRectangleIndex = 0;
        }
    }

    /// <summary>
    /// Always moves at least one step, then keeps stepping until a name contains the pattern. With
    /// [Metal1, Wood1, Metal2] and the index at 0, "Metal" skips Wood1 and stops at 2, so matching
    /// rectangles take turns.
    /// </summary>
    void NextUVRectangleIndexWithString(string pattern)
    {

        do
        {
            m_UVRectangleIndex++;

            if (m_UVRectangleIndex >= m_Decals.CurrentUvRectangles.Length)
            {
                m_UVRectangleIndex = 0;
            }
        } while (!m_Decals.CurrentUvRectangles[m_UVRectangleIndex].name.Contains(pattern));
          
    }

    // Use this for initialization
    void Start()
    {
        GameObject newObject = Instantiate(decalsPrefab) as GameObject;
        m_Decals = newObject.GetComponentInChildren<DS_Decals>();

        if (m_Decals == null)
        {
            TestFlightUnity.PassCheckpointWithLogError(
                "The 'decalsPrefab' does not contain a 'DS_Decals' instance!");
            return;
        }
        m_DecalsMesh = new DecalsMesh(m_Decals);
        m_DecalsMeshCutter = new DecalsMeshCutter();
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    public void CreateMetalBullet(Vector3 position, Ray ray,RaycastHit hit)
    {
        NextUVRectangleIndexWithString("Metal");;
        CreateBullet(position,ray,hit);
    }
         
    public void CreateWoodenBullet(Vector3 position, Ray ray,RaycastHit hit)
    {
        NextUVRectangleIndexWithString("Wood");;
        CreateBullet(position,ray,hit);
    }

    public void CreateConcreteBullet(Vector3 position, Ray ray,RaycastHit hit)
    {
        NextUVRectangleIndexWithString("Concrete");;
        CreateBullet(position,ray,hit);
    }

    public void CreateGenericBullet(Vector3 position, Ray ray,RaycastHit hit)
    {
        NextUVRectangleIndexWithString("Generic");
        CreateBullet(position,ray,hit);
    }

    private void CreateBullet(Vector3 position, Ray ray, RaycastHit hit)
    {
        // Hits farther away than GrowingObject.minDistance leave no decal.
        if (hit.distance > GrowingObject.minDistance)
        {
            return;
        }

        if (hit.collider == null)
        {
            return;
        }
        // Find the MeshFilter component to retrieve the mesh
        var meshFilter = hit.collider.gameObject.GetComponentOnSelfOrInChilds<MeshFilter>();
        if (meshFilter == null)
        {
            return;
        }

        // Get the mesh
        var targetMesh = meshFilter.mesh;
        // Mesh data must be readable from script for the decal system to clip it.
        if (targetMesh == null || !targetMesh.isReadable)
        {
            return;
        }

        // At the cap the oldest projector is dropped from both the list and the mesh first. With
        // 80 as the cap, the 81st hit removes the first decal, so the count never rises above the
        // cap.
        if (m_DecalProjectors.Count >= this.maxBulletDecals)
        {
            // Remove the first element of the array
            DecalProjector toRemove = m_DecalProjectors[0];

            m_DecalProjectors.RemoveAt(0);

            m_DecalsMesh.RemoveProjector(toRemove);
        }

        // Pulls the projector back along the shot by decalProjectorOffset, toward the shooter.
        var projectorPosition = position - decalProjectorOffset * ray.direction.normalized;
        // The projector faces into the surface, against the hit normal, with world up as its
        // reference.
        var projectorRotation = ProjectorRotationUtility.ProjectorRotation(-hit.normal, Vector3.up);

        // A random spin about the projector's own Y axis keeps repeated holes from looking the
        // same.
        Quaternion randomRotation = Quaternion.Euler(0.0f, Random.Range(0.0f,360f), 0.0f);
        projectorRotation *= randomRotation;

        var decalProjector = new DecalProjector(projectorPosition, projectorRotation,
                                                decalProjectorScale, cullingAngle, meshOffset,
                                                m_UVRectangleIndex, m_UVRectangleIndex);

        // Steps run in this order: register the projector, add the target geometry, cut, offset,
        // then update the rendered meshes.
        m_DecalProjectors.Add(decalProjector);
        m_DecalsMesh.AddProjector(decalProjector);

        // The matrices come from the collider's transform, even when the mesh came from a child.
        var targetWorldToLocalMatrix = hit.collider.transform.worldToLocalMatrix;
        var targetLocalToWorldMatrix = hit.collider.transform.localToWorldMatrix;

        m_DecalsMesh.Add(targetMesh, targetWorldToLocalMatrix, targetLocalToWorldMatrix);

        // Cut Decals Planes
        m_DecalsMeshCutter.CutDecalsPlanes(m_DecalsMesh);

        // Offset Vertices From Active Projector Geometry
        m_DecalsMesh.OffsetActiveProjectorVertices();

        // Update Decal Meshes
        m_Decals.UpdateDecalsMeshes(m_DecalsMesh);
    }
}
