/*
 * A CameraController variant whose Awake only removes the component.
 */
using UnityEngine;

public class EditorCameraController : CameraController
{
    public override void Awake()
    {
        Destroy(this);
    }
}
