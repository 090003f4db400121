/*
 * Quality provider for a Renderer. It loads each stored path with Resources.Load and assigns the
 * results as the renderer's shared materials, one slot per path in list order.
 */
using UnityEngine;

namespace UnityHelpers
{
  [RequireComponent(typeof(Renderer))]
  public class RendererQualityProvider : QualityProvider
  {
    public override Material[] GetAttachedMaterials()
    {
      return GetComponent<Renderer>().sharedMaterials;
    }

    public override void DetachMaterials(Material defaultMaterial)
    {
      // A renderer with no materials is left alone. Otherwise both lists must be non-empty before
      // the default material replaces the shared material; if not, an error checkpoint is logged.
      if (GetComponent<Renderer>().sharedMaterials.Length > 0)
      {
        if (materialsLQ.Count > 0 && materials.Count > 0)
        {
          GetComponent<Renderer>().sharedMaterial = defaultMaterial;
        }
        else
        {
          TestFlightUnity.PassCheckpointWithLogError(
            "You can not call DetachMaterials before build LQ materials!");
        }
      }
    }

    protected override void AttachMaterialsLQ()
    {
      // An empty list leaves the renderer's current materials in place.
      if (materialsLQ.Count > 0)
      {
        Renderer renderer = GetComponent<Renderer>();

        // The array has one slot per path. For example, materialsLQ holding two paths gives the
        // renderer two material slots.
        Material[] materialsArray = new Material[materialsLQ.Count];

        for (int i = 0; i < materialsLQ.Count; i++)
        {
          // A path that loads nothing, or loads something other than a Material, leaves a null
          // slot, because the as cast returns null.
          materialsArray[i] = Resources.Load(materialsLQ[i]) as Material;
        }

        renderer.sharedMaterials = materialsArray;
      }
    }

    protected override void AttachMaterialsHQ()
    {
      if (materials.Count > 0)
      {
        Renderer renderer = GetComponent<Renderer>();

        Material[] materialsArray = new Material[materials.Count];

        for (int i = 0; i < materials.Count; i++)
        {
          materialsArray[i] = Resources.Load(materials[i]) as Material;
        }

        renderer.sharedMaterials = materialsArray;
      }
    }
  }
}
