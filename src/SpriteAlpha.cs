/*
 * Copies opacity onto the sibling UISprite's alpha on enable and every frame, in edit mode too, so
 * inspector changes show at once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteAlpha : MonoBehaviour
{
    public float opacity = 1;

    UISprite sprite;

    void OnEnable()
    {
        sprite = GetComponent<UISprite>();

        if (sprite)
        {
            sprite.alpha = opacity;
        }
    }

    void Update()
    {
        if (sprite)
        {
            sprite.alpha = opacity;
        }
    }
}
