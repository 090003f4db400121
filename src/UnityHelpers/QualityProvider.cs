/*
 * Base for components that keep two ordered lists of Resources paths, one for high and one for low
 * quality materials. At Start it attaches one set of materials. Subclasses decide how the paths
 * become materials on an object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityHelpers
{
  public class QualityConfig
  {
    public const int qualityDivisor = 2;
  }

  public abstract class QualityProvider : MonoBehaviour
  {
    public List<string> materials;
    public List<string> materialsLQ;

    public abstract Material[] GetAttachedMaterials();
    public abstract void DetachMaterials(Material defaultMaterial);
    
    protected abstract void AttachMaterialsLQ();
    protected abstract void AttachMaterialsHQ();

    void Start()
    {
      ProvideMaterialsWithProperQuality();
    }

    void ProvideMaterialsWithProperQuality()
    {
      // The set is chosen from the camera controller's targetScale: 0.75 selects high quality,
      // while exactly 0.5 or anything below selects low.
      if (UICameraController.instance.targetScale > 0.5f)
      {
        AttachMaterialsHQ();
      }
      else
      {
        AttachMaterialsLQ();
      }
    }

    public void CleanMaterials()
    {
      materials = null;
      materialsLQ = null;
    }

    /// <summary>
    /// The list is created on first use, and a repeated path is ignored. First-insertion order is
    /// kept, and subclasses use that order as material slot order.
    /// </summary>
    public void AddMaterial(string resPath)
    {
      if (materials == null)
      {
        materials = new List<string>();
      }

      if (!materials.Contains(resPath))
        materials.Add(resPath);
    }

    public void AddMaterialLQ(string resPath)
    {
      if (materialsLQ == null)
      {
        materialsLQ = new List<string>();
      }

      if (!materialsLQ.Contains(resPath))
        materialsLQ.Add(resPath);
    }

    /// <summary>
    /// Always attaches the high quality set, whatever targetScale is.
    /// </summary>
    public void AttachMaterials()
    {
      AttachMaterialsHQ();
    }
  }
}
