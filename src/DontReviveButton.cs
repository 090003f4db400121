/*
 * Click handler that calls DecreaseTimer on the assigned quick-revive progress.
 */
using UnityEngine;

public class DontReviveButton : MonoBehaviour
{ 
    public QuickReviveProgress progress;

    private void OnClick()
    {
        this.progress.DecreaseTimer();
    }
}
