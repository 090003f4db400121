/*
 * Loads two named textures from Resources, combines them with TextureCombiner and sets the result
 * as the main texture of every Renderer on this object. A missing manager or texture logs a
 * checkpoint error and stops it early.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class PlayerGlowsAndJacket : MonoBehaviour
{
    private Texture2D combinedTexture;

    void Start()
    {
        // Non-null only after an earlier successful run, so the combine happens at most once.
        if (combinedTexture != null)
        {
            return;
        }

        // The instance is only checked for existence and isn't used afterwards.
        EquipmentManager equipmentManager = EquipmentManager.Instance;
        if (equipmentManager == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("EquipmentManager instance not exists.");
            return;
        }

        string[] textureNames = new string[]
        {
            "player_hands_specOps",
            "player_arms_brownJacket",
        };
        int i = 0;

        Texture2D[] textures = new Texture2D[textureNames.Length];
        foreach (string texName in textureNames)
        {
            Object texObject = Resources.Load(texName);
            Texture2D texture = texObject as Texture2D;
            if (texture == null)
            {
                TestFlightUnity.PassCheckpointWithLogError("Can't load texture '" + texName + "'.");
                return;
            }
            textures[i++] = texture;
        }

        combinedTexture = TextureCombiner.CombineTextures(textures, false);
        if (combinedTexture == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("Generated texture is invalid.");
        }

        foreach (Renderer renderer in GetComponents<Renderer>())
        {
            Material material = renderer.material;
            // renderer.material gives each renderer its own material instance, so the shared
            // material asset is left untouched.
            material.mainTexture = combinedTexture;
        }
    }
}
