/*
 * Each time the panel is enabled, it asks the rank list singleton to refresh its UI and select a
 * slot; Start only records that it has run.
 */
using UnityEngine;

public class PanelLeaderboard : MonoBehaviour
{
    private void Start()
    {
        this.started = true;
    }

    private void OnEnable()
    {
        UI_RankList.Instance.FirstRefreshUI();
        UI_RankList.Instance.SelectSlot();
    }

    public UIScrollView listScrollView;

    public GameObject loadingIndicator;

    public GameObject militaryRankPlace;

    public SlotLevelSummary slot;

    public float slotOffset = 90;

    private SlotLevelSummary[] slots;

    private bool started;
}
