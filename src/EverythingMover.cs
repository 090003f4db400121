/*
 * Shifts the level, dynamic and static roots, the player container, both decal containers and the
 * bonus positions by the same distance along x, so the whole scene moves together. Nodes are found
 * by name on first use and cached in static fields shared by every call.
 */
using UnityEngine;
using UnityHelpers;

public class EverythingMover : MonoBehaviour {
    private static Transform dynamicNode;
    private static Transform staticNode;
    private static Transform bloodDecals;
    private static Transform bulletDecals;
    private static Transform playerContainer;
    private static Transform levels = null;

    /// <summary>
    /// The playerContainer argument is only used while the cache is empty; later calls reuse the
    /// cached transform. For example, a distance of -100 moves each node 100 units left.
    /// </summary>
    public static void MoveEverythingForward(GameObject playerContainer, float distance) {
        if (EverythingMover.playerContainer == null)
        {
            EverythingMover.playerContainer = playerContainer.transform;
        }
        if (levels == null)
        {
            levels = GetTransform("Levels");
        }
        if (dynamicNode == null)
        {
            dynamicNode = GetTransform("Dynamic");
        }
        if (staticNode == null)
        {
            staticNode = GetTransform("Static");
        }
        if (bloodDecals == null)
        {
            bloodDecals = GetTransform("Blood Decals(Clone)");
        }
        if (bulletDecals == null)
        {
            bulletDecals = GetTransform("Bullet Decals(Clone)");
        }

        Vector3 displacement = new Vector3(distance, 0, 0);

        levels.position += displacement;
        dynamicNode.position += displacement;
        staticNode.position += displacement;
        EverythingMover.playerContainer.position += displacement;
        bloodDecals.position += displacement;
        bulletDecals.position += displacement;
        MonoSingleton<BonusManager>.instance.MovePositionsForward(displacement);
    }

    /// <summary>
    /// Logs a checkpoint error and returns null when no object has this name. The position update
    /// that follows would then throw. Because Unity treats a destroyed Transform as null, a scene
    /// reload makes the caller look the node up again.
    /// </summary>
    private static Transform GetTransform(string gameObjectName)
    {
        GameObject gameObject = GameObject.Find(gameObjectName);
        if (gameObject == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("MoveEverythingForward|GetTransform null");
        }
        return gameObject == null ? null : gameObject.transform;

    }
}
