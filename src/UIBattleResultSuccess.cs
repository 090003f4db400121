/*
 * Result screen for a won battle. It marks whether a next level exists, and its buttons record the
 * player's choice in Global before exiting to the main menu.
 */
using UnityEngine;

public class UIBattleResultSuccess : UIBattleResult
{
    public GameObject spriteYellow;
    public GameObject spriteGray;


    void OnEnable()
    {
        if (spriteYellow && spriteGray)
        {
            int level = Global.Instance.levelManager.getCurrentLevel();
            // Yellow shows while the current level is below the level count and gray once it
            // reaches it, so level 5 of 5 shows gray.
            spriteYellow.SetActive(level < Global.Instance.levelManager.getMaxLevelCount());
            spriteGray.SetActive(level >= Global.Instance.levelManager.getMaxLevelCount());
        }
    }

    public override void onClickLeft()
    {
        Global.Instance.selectResultInStage = Global.SelectInStageResult.SelectInStageResult_Success_Menu;
        UnityHelpers.MonoSingleton<PlayerManager>.instance.ExitToMainMenu(true);
    }

    public override void onClickRight()
    {
        int level = Global.Instance.levelManager.getCurrentLevel();
        // Uses the same test as OnEnable, so on the last level the next-level click does nothing.
        if (level < Global.Instance.levelManager.getMaxLevelCount())
        {
            Global.Instance.selectResultInStage = Global.SelectInStageResult.SelectInStageResult_Success_Next;
            UnityHelpers.MonoSingleton<PlayerManager>.instance.ExitToMainMenu(true);
        }
    }
}
