/*
 * Uses the internal revive when PlayerManager reports one as available. Otherwise it attempts
 * RevivePlayer with the countdown, and if that fails it resumes the countdown and calls
 * NotEnoughCoins on the panel.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ReviveButton : MonoBehaviour
{

  public UIText priceLabel;

  public CurrencyIcon currencyIcon;

  public QuickReviveProgress progress;

  public RevivePanel parent;

	void OnEnable()
	{

	}

	void OnClick()
	{
    if (PlayerManager.instance.ReviveIsAvailable)
    {
      UIKeyboardCtrlManager.hideUIPointer();
      PlayerManager.instance.InternalRevivePlayer();
    }
    else
    {
      bool success = PlayerManager.instance.RevivePlayer(progress);
      if (!success)
      {
        progress.progressPaused = false;
        parent.NotEnoughCoins();
      }
    }
	}
}
