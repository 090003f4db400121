/*
 * Enables or disables one assigned component when the player's pause flag changes, acting only on
 * transitions.
 */
using UnityEngine;

public class PauseComponent : MonoBehaviour
{
    public Component component;

    private bool wasPaused;

    void Update()
    {
        bool paused = PlayerManager.instance.paused;
        if (paused && !wasPaused)
        {
            SetComponentEnabled(false);
        }
        else if (!paused && wasPaused)
        {
            SetComponentEnabled(true);
        }

        // Starts false, so if the game is paused on the first frame the component is disabled at
        // once.
        wasPaused = paused;
    }

    void SetComponentEnabled(bool enabled)
    {
        // Only Animation and MonoBehaviour components are switched. A null field or any other
        // component type is ignored.
        if (component != null)
        {
            if (component is Animation)
            {
                (component as Animation).enabled = enabled;
            }
            else if (component is MonoBehaviour)
            {
                (component as MonoBehaviour).enabled = enabled;
            }
        }
    }
}
