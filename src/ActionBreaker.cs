/*
 * When this object is destroyed, asks the action manager to stop actions whose target is this
 * object.
 */
using UnityEngine;

public class ActionBreaker : MonoBehaviour
{
    private void OnDestroy()
    {
        UnityHelpers.ActionManager.AbortTarget(gameObject);
    }
}
