/*
 * Deactivates every listed GameObject whenever this component is disabled.
 */
using UnityEngine;

public class DeactivateOnDisable : MonoBehaviour
{
    public GameObject[] objects;

    void OnDisable()
    {
        for (int i = 0; i < objects.Length; ++i)
            objects[i].SetActive(false);
    }
}
