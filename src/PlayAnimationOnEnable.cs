/*
 * Each time the object is enabled, plays the default clip of its Animation, if it has one.
 */
using UnityEngine;

public class PlayAnimationOnEnable : MonoBehaviour
{
    void OnEnable()
    {
        Animation anim = GetComponent<Animation>();
        if(anim != null)
        {
            anim.Play();
        }
    }
}
