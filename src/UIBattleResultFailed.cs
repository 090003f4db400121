/*
 * Result screen for a lost battle. On enable it shows the yellow button only when the current
 * level is above 0 and the gray one only at level 0. Its buttons record the chosen outcome in
 * Global and exit to the main menu.
 */
using UnityEngine;

public class UIBattleResultFailed : UIBattleResult
{
    public GameObject BtnYellow;
    public GameObject BtnGray;
    public void OnEnable()
    {
        if (BtnYellow && BtnGray)
        {
            BtnYellow.SetActive(Global.Instance.levelManager.getCurrentLevel() > 0);
            BtnGray.SetActive(Global.Instance.levelManager.getCurrentLevel() == 0);
        }
    }

    public override void onClickLeft()
    {
        Global.Instance.selectResultInStage = Global.SelectInStageResult.SelectInStageResult_Failed_Menu;
        UnityHelpers.MonoSingleton<PlayerManager>.instance.ExitToMainMenu(true);
    }

    public override void onClickRight()
    {
        // At level 0 the retry click does nothing, which matches the gray button shown there.
        if (Global.Instance.levelManager.getCurrentLevel() > 0)
        {
            Global.Instance.selectResultInStage = Global.SelectInStageResult.SelectInStageResult_Failed_Retry;
            UnityHelpers.MonoSingleton<PlayerManager>.instance.ExitToMainMenu(true);
        }
    }
}
