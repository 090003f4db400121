/*
 * Moves a player setup from an old model onto a new one. CopyModel first copies the Animation and
 * AnimationStateController components and the renderer settings of each child. It then reparents
 * camera and weapon transforms from the old hierarchy under named bones of the new one. Finally it
 * points scene scripts at the new body and destroys the old model. CopyComponent and
 * FindRecursively are its helpers for copying components and looking objects up by name.
 */
using UnityEngine;

public class PlayerRigCopyScript : MonoBehaviour
{
  public GameObject sourceOldPlayerModel;
  public GameObject destinationNewPlayerModel;

  public void CopyComponent(Component oldComponent, GameObject newGameObject)
  {
    // An existing component of the same type on the target is reused, and one is added only when
    // none exists.
    Component newComponent = newGameObject.GetComponent(oldComponent.GetType());
    
    //Create component in new GameObject if it does not have/contain one
    if (newComponent == null)
    {
      newComponent = newGameObject.AddComponent(oldComponent.GetType());
    }

    //Copy the values of the old component fields inside the new one
    System.Reflection.FieldInfo[] fields = oldComponent.GetType().GetFields();
    
    foreach (System.Reflection.FieldInfo field in fields)
    {
      field.SetValue(newComponent, field.GetValue(oldComponent));
    }

    //Special case: Transform must use position and rotation
    if (oldComponent as Transform)
    {
      (newComponent as Transform).position = (oldComponent as Transform).position;
      (newComponent as Transform).rotation = (oldComponent as Transform).rotation;
    }
  }

  public void CopyModel()
  {
    //Copy model components (animation's & stuff from root game object)
    CopyComponent(sourceOldPlayerModel.GetComponent<Animation>(), destinationNewPlayerModel);
    CopyComponent(sourceOldPlayerModel.GetComponent<AnimationStateController>(), destinationNewPlayerModel);

    //Copy objects renderer properties:

    int childCount = sourceOldPlayerModel.transform.childCount;

    // Only direct children of the old model are visited. Each one is matched by name to a direct
    // child of the new model through Transform.Find.
    for (int i = 0; i < childCount; ++i)
    {
      Transform child = sourceOldPlayerModel.transform.GetChild(i);
      Renderer oldRenderer = child.GetComponent<Renderer>();

      Transform newChild = destinationNewPlayerModel.transform.Find(child.name);
      // A child is skipped if it has no Renderer or no child of the same name in the new model.
      if (oldRenderer && newChild)
      {
        // Passing the child Transform copies its world position and rotation onto the matching new
        // child.
        CopyComponent(child, newChild.gameObject);
        newChild.GetComponent<Renderer>().material = child.GetComponent<Renderer>().sharedMaterial;
        newChild.tag = child.tag;
        newChild.gameObject.layer = child.gameObject.layer;

        if (child.name == "hand")
        {
          newChild.gameObject.AddComponent<PlayerGlowsAndJacket>();
        }
      }
    }

    //Move interesting objects over to the new model:

    //Link camera container position
    Transform oldModel = sourceOldPlayerModel.transform;
    Transform newModel = destinationNewPlayerModel.transform;

    Transform camerasContainer = FindRecursively(oldModel, "Cameras Container");
    Transform head = FindRecursively(newModel, "Base HumanHead");

    // The cameras container leaves the old hierarchy for the new head, so the DestroyImmediate at
    // the end does not remove it.
    camerasContainer.parent = head;

    //Copy object from weapon scripts
    Transform objectA = null;
    Transform oldObject = FindRecursively(oldModel, "ak-47_bulletSource");
    Transform newObject = FindRecursively(newModel, "AK_Bone03");
    // Each bullet source is moved rather than copied; setting parent keeps its world pose.
    oldObject.parent = newObject;

    oldObject = FindRecursively(oldModel, "desert_eagle_bulletSource");
    newObject = FindRecursively(newModel, "M9_Bone03");
    oldObject.parent = newObject;

    oldObject = FindRecursively(oldModel, "m9_bulletSource");
    // newObject is not reassigned here, so the m9 bullet source goes under the same M9_Bone03 as
    // the desert eagle source.
    oldObject.parent = newObject;

    oldObject = FindRecursively(oldModel, "m16_bulletSource");
    // The m16 aiming object goes under the same new parent as its bullet source.
    objectA = FindRecursively(oldModel, "m16_aiming");
    newObject = FindRecursively(newModel, "m16 1");
    oldObject.parent = newObject;
    objectA.parent = newObject;

    oldObject = FindRecursively(oldModel, "m249_bulletSource");
    newObject = FindRecursively(newModel, "m249_bone");
    oldObject.parent = newObject;

    oldObject = FindRecursively(oldModel, "mk11_bulletSource");
    newObject = FindRecursively(newModel, "mk11_bone");
    oldObject.parent = newObject;

    oldObject = FindRecursively(oldModel, "hk_mp5_bulletSource");
    newObject = FindRecursively(newModel, "mp5_reload");
    oldObject.parent = newObject;

    oldObject = FindRecursively(oldModel, "spas-12_bulletSource");
    newObject = FindRecursively(newModel, "spas-12 1");
    oldObject.parent = newObject;

    oldObject = FindRecursively(oldModel, "dao12_bulletSource");
    newObject = FindRecursively(newModel, "dao12_bone");
    oldObject.parent = newObject;

    oldObject = FindRecursively(oldModel, "f2000_bulletSource");
    newObject = FindRecursively(newModel, "f2000_1");
    oldObject.parent = newObject;

    oldObject = FindRecursively(oldModel, "p90_bulletSource");
    newObject = FindRecursively(newModel, "p90_1");
    oldObject.parent = newObject;

    oldObject = FindRecursively(oldModel, "uts_15_bulletSource");
    newObject = FindRecursively(newModel, "uts_15_1");
    oldObject.parent = newObject;

    oldObject = FindRecursively(oldModel, "minigun_bulletSource");
    newObject = FindRecursively(newModel, "minigun 1");
    oldObject.parent = newObject;

    // The controller is added to a direct child named "minigun". Its minigunCanon is the
    // "minigun_rotate" child of the "minigun 1" transform found just above.
    MinigunController mc = newModel.Find("minigun").gameObject.AddComponent<MinigunController>();
    mc.minigunCanon = newObject.Find("minigun_rotate");

    // Both references are set on the object named "Player container", which is looked up by name
    // twice.
    GameObject.Find("Player container").GetComponent<PlayerWeapon>().playerBody = destinationNewPlayerModel;
    GameObject.Find("Player container").GetComponent<CameraControllerInitializer>().PlayerBody = destinationNewPlayerModel;

    // GameObject.Find returns only active objects. If PrepareToPlay is not found, an error
    // checkpoint is logged and no playerBody is set on it.
    if (GameObject.Find("PrepareToPlay") == null)
    {
      TestFlightUnity.
          PassCheckpointWithLogError("Before executing copy script, make PrepareToPlay (Anchor - Center) active");
    }
    else
    {
      GameObject.Find("PrepareToPlay").GetComponent<PrepareToPlay>().playerBody = destinationNewPlayerModel.transform;
    }

    // Runs last because every step above reads from the old hierarchy. Objects reparented earlier
    // are no longer under it, so they are kept.
    DestroyImmediate(sourceOldPlayerModel);
  }

  /// <summary>
  /// Depth-first, pre-order search below parent that skips parent itself. It returns the first
  /// transform whose name matches exactly, or null if none does.
  /// </summary>
  Transform FindRecursively(Transform parent, string searchedName)
  {
    for (int i = 0; i < parent.childCount; ++i)
    {
      Transform child = parent.GetChild(i);

      if (child.name == searchedName)
        return child;

      Transform searchChild = FindRecursively(child, searchedName);

      if (searchChild != null)
      {
        return searchChild;
      }
    }
    return null;
  }
}
