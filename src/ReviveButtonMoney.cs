/*
 * Forwards clicks to the parent panel's OnClickBuy; the Unity null check skips the call when no
 * panel is assigned.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ReviveButtonMoney : MonoBehaviour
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
    if (parent)
    {
      parent.OnClickBuy();
    }
  }
}
