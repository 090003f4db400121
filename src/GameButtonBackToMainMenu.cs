using UnityEngine;

/// <summary>
/// On click, records a manual exit as the battle result, then leaves for the main menu.
/// </summary>
public class GameButtonBackToMainMenu : MonoBehaviour
{
    private void OnClick()
    {   
        Global.Instance.battleResultInStage = Global.BattleResultInStage.BattleResultInStage_ManualExit;

        PlayerManager.instance.ExitToMainMenu(true);
    }
}
