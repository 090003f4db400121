/*
 * On wake, registers this object's ModuleInfo with PlayerManager, then offsets the object by the
 * position of the object PopLastAdded returns.
 */
using UnityHelpers;
using UnityEngine;

public class LevelsImporter : MonoBehaviour
{
    void Awake()
    {
        MonoSingleton<PlayerManager>.instance.PushNewModule(this.GetComponent<ModuleInfo>());

        GameObject lastAdded = MonoSingleton<ModuleManager>.instance.PopLastAdded();
        // With no returned object, the position stays as is and nothing is pushed as levels.
        if (lastAdded != null)
        {
            gameObject.transform.position += lastAdded.transform.position;
            MonoSingleton<PlayerManager>.instance.PushNewLevels(gameObject);
        }
    }
}
