/*
 * Billboard behaviour that runs every frame: it turns the object toward Camera.main and, when
 * fixScale is set, scales it in proportion to its distance from that camera. With holdRotationZ
 * set, only the Y angle from the look rotation is kept.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
  public bool fixScale = false;
  public float fixedScale = 1f;

  public bool holdRotationZ = false;

  void Update()
  {

    if (holdRotationZ)
    {
      // Turn to face the camera, keeping the current X and Z rotation
      Camera camera = Camera.main;
      float rX = transform.localRotation.eulerAngles.x;
      float rZ = transform.localRotation.eulerAngles.z;

      // Looks at the camera position mirrored through the object, so forward points from the
      // camera through the object. An object at (0,0,5) with the camera at the origin looks at
      // (0,0,10).
      transform.LookAt(transform.position * 2f - camera.transform.position);
      Quaternion cameraRotation = transform.localRotation;
      Vector3 euler = cameraRotation.eulerAngles;
      // The saved local X and Z Euler angles are put back, so only the Y turn takes effect.
      euler.x = rX;
      euler.z = rZ;

      cameraRotation.eulerAngles = euler;
      transform.localRotation = cameraRotation;

      if (fixScale)
      {

        float distance = (transform.position - camera.transform.position).magnitude;
        // Scale grows linearly with distance: fixedScale 1, distance 10 and near plane 0.5 give a
        // scale of 20 on every axis.
        float targetScale = fixedScale * distance / camera.nearClipPlane;
        transform.localScale = new Vector3(targetScale, targetScale, targetScale);
      }
      
    }
    else
    {
      // Turn to face the camera
      Camera camera = Camera.main;
      transform.LookAt(transform.position * 2f - camera.transform.position);

      if (fixScale)
      {

        float distance = (transform.position - camera.transform.position).magnitude;
        float targetScale = fixedScale * distance / camera.nearClipPlane;
        transform.localScale = new Vector3(targetScale, targetScale, targetScale);
      }
      
    }


  }
}
