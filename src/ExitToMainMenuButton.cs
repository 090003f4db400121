/*
 * On click, announces the exit, refreshes the last results, marks the battle as manually exited
 * and returns to the main menu.
 */
using UnityEngine;

public class ExitToMainMenuButton : MonoBehaviour
{
    private void OnClick()
    {
        Evt.Dispatch("ExitToMainMenuClicked");
        ScoreManager.Instance.RefreshLastResults();

        Global.Instance.battleResultInStage = Global.BattleResultInStage.BattleResultInStage_ManualExit;
        PlayerManager.instance.ExitToMainMenu(true);
    }
}
