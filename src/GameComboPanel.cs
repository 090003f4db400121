/*
 * Hands this panel's combo label and show/hide panel to the score manager on start, so the manager
 * drives the combo display, and takes them back on destroy. It also plays combo sounds by index.
 * Nothing happens when no score manager exists.
 */
using UnityEngine;

public class GameComboPanel : MonoBehaviour
{
    public UILabel comboLabel;

    public UISmoothShowAndHide comboPanel;

    public AudioClip[] comboSounds;

    private void Start()
    {
        ScoreManager instance = ScoreManager.Instance;
        if (instance == null)
        {
            return;
        }

        base.gameObject.SetActive(false);
        instance.comboLabel = this.comboLabel;
        instance.comboPanel = this.comboPanel;
    }

    public void PlayComboSound(int index)
    {
        // An index at or past the array length plays nothing.
        if (this.comboSounds != null && index < this.comboSounds.Length)
        {
            NGUITools.PlaySound(this.comboSounds[index]);
        }
    }

    private void OnDestroy()
    {
        ScoreManager instance = ScoreManager.Instance;
        if (instance == null)
        {
            return;
        }

        // Only references that still point at this panel's widgets are cleared, so another panel's
        // registration stays.
        if (instance.comboLabel == this.comboLabel)
        {
            instance.comboLabel = null;
        }

        if (instance.comboPanel == this.comboPanel)
        {
            instance.comboPanel = null;
        }
    }
}
