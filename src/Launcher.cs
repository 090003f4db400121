/*
 * Runs a pre-run panel in endless mode where the player can buy or use a weapon, ammo clips, a
 * score booster and a head start before a countdown ends. Start hides HUD elements, then either
 * gives way when a LauncherStart listener vetoes it or waits for ModuleOrderedEvent. The first
 * such event builds the panel: each item shows a use button when owned, otherwise a buy button
 * with price and currency icon, and the click handlers go through PersistentDataAccessors. Close
 * runs from a timer or a later module event, restores the HUD, and applies a head start chosen
 * during the panel.
 */
using System;
using ExtensionMethods;
using UnityEngine;

public class Launcher : MonoBehaviour
{
    public GameObject button_scoreBooster;
    public GameObject button_buyScoreBooster;
    public GameObject button_desertEagle;
    public GameObject button_useDesertEagle;
    public GameObject button_headStart;
    public GameObject button_useHeadStart;
    public GameObject button_ammoClip;

    public GameObject info_desertEagleEquipped;
    public GameObject info_scoreBoosterEquipped;
    public GameObject info_headStartEquipped;

    public UIText label_ammoClipAmount;
    public UIText label_scoreBoosterAmount;
    public UIText label_headStartAmount;

    public UIText label_desertEaglePriceLabel;
    public UIText label_ammoClipPriceLabel;
    public UIText label_scoreBoosterPriceLabel;
    public UIText label_headStartPriceLabel;

    public CurrencyIcon icon_desertEagleCurrencyType;
    public CurrencyIcon icon_ammoClipCurrencyType;
    public CurrencyIcon icon_scoreBoosterCurrencyType;
    public CurrencyIcon icon_headStartCurrencyType;

    public UIText startCounter;
    /// <summary>
    /// Seconds of countdown; a fractional part is shown as a shorter first step.
    /// </summary>
    public float countingTime = 6f;

    public GameObject notEnoughCoins;
    public GameObject notEnoughEagles;
    public GameObject[] inactiveDuringLauncher;
    public GameObject content;
    public GameObject coinsCounter;

    public ScoreBooster scoreBoosterItem;
    public HeadStartItem headStartItem;
    public WeaponItem desertEagleItem;
    public ClipItem clipItem;


    public PlayerWeapon playerWeapon;

    /// <summary>
    /// Counts ModuleOrderedEvent calls: the first opens the panel, any later one closes it.
    /// </summary>
    private int moduleCounter = 0;

    /// <summary>
    /// Pending hide of a warning, shared by both warnings, so a new warning aborts the previous
    /// timer.
    /// </summary>
    private UnityHelpers.Action notEnoughCoinsAction = null;

    /// <summary>
    /// Set by the head start use or buy click and read in Close, where the powerup is actually
    /// activated.
    /// </summary>
    private bool headStartClicked = false;

    void Start()
    {
        // Outside endless mode the panel stays hidden and no events are registered.
        if (!UnityHelpers.MonoSingleton<PlayerManager>.instance.IsEndless())
        {
            DDebug.Log("Launcher exit");
            content.SetActive(false);
            return;
        }
        
        bool launcherAllowed = true;
        
        // Any LauncherStart listener that invokes this action blocks the panel; the flag is read
        // right after Dispatch returns, so only calls made during dispatch count.
        System.Action onlyOneHinderLauncher = () => { launcherAllowed = false; };
        Evt<System.Action>.Dispatch("LauncherStart", onlyOneHinderLauncher);

        if (!launcherAllowed)
        {
            content.SetActive(false);

            // Disable HUD elements
            foreach (GameObject g in inactiveDuringLauncher)
                g.SetActive(false);
            
            // When blocked, ModuleOrderedEvent is never registered, so the panel never opens and
            // the HUD returns only on showHud.
            EvtBase<EvtDelegate>.Register("showHud", ShowHud);
            
            return;
        }
        
        EvtBase<EvtDelegate>.Register("ModuleOrderedEvent", HandleModuleOrderedEvent);

        // Disable HUD elements
        foreach (GameObject g in inactiveDuringLauncher)
            g.SetActive(false);

        // Content stays hidden until the first ModuleOrderedEvent.
        content.SetActive(false);
        notEnoughCoins.SetActive(false);
        notEnoughEagles.SetActive(false);
    }

    /// <summary>
    /// Unregisters itself, so the HUD is restored once per registration.
    /// </summary>
    private void ShowHud()
    {
        // Enable inactive HUD elements if any
        foreach (GameObject g in inactiveDuringLauncher)
            g.SetActive(true);

        EvtBase<EvtDelegate>.Unregister("showHud", ShowHud);
    }

    /// <summary>
    /// Removes the module handler even when Close never ran.
    /// </summary>
    void OnDestroy()
    {
        EvtBase<EvtDelegate>.Unregister("ModuleOrderedEvent", HandleModuleOrderedEvent);
    }

    public void HandleModuleOrderedEvent()
    {
        moduleCounter++;
        if (moduleCounter == 1)
        {
            // Enable content
            content.SetActive(true);
            
            UIButtonDelegate delegateButton = null;
            
            // Handle DesertEagle        
            if (desertEagleItem != null)
            {
                // An owned weapon gets the use button; otherwise the buy button with price and
                // currency icon is shown.
                int amount = PersistentDataAccessors.AmountOfItem(desertEagleItem);
                if (amount > 0)
                {
                    if (button_desertEagle != null)
                        button_desertEagle.SetActive(false);

                    if (info_desertEagleEquipped != null)
                        info_desertEagleEquipped.SetActive(false);

                    // Handle use button
                    if (button_useDesertEagle != null)
                    {
                        button_useDesertEagle.SetActive(true);
                        delegateButton = button_useDesertEagle.SafeComponent<UIButtonDelegate>();
                        delegateButton.onClickHandler = () =>
                        {
                            // One owned item is consumed; the weapon switch and equipped info
                            // happen only if that succeeds.
                            if (PersistentDataAccessors.ConsumeItem(desertEagleItem))
                            {
                                UseDesertEagle();

                                button_useDesertEagle.SetActive(false);
                                if (info_desertEagleEquipped != null)
                                    info_desertEagleEquipped.SetActive(true);

                                UIKeyboardCtrlManager.selectDefaultButton(0.1f);
                            }
                        };
                    }
                }
                else
                {
                    // Turn off use button
                    if (button_useDesertEagle != null)
                        button_useDesertEagle.SetActive(false);
                    if (info_desertEagleEquipped != null)
                        info_desertEagleEquipped.SetActive(false);

                    // Turn on buy button
                    if (button_desertEagle != null)
                    {
                        button_desertEagle.SetActive(true);
                        if (label_desertEaglePriceLabel != null)
                            label_desertEaglePriceLabel.text = desertEagleItem.Price.ToString();

                        if (icon_desertEagleCurrencyType != null)
                            icon_desertEagleCurrencyType.SetSoft(desertEagleItem.CurrencyTypeIsSoft);

                        delegateButton = button_desertEagle.SafeComponent<UIButtonDelegate>();
                        delegateButton.onClickHandler = () =>
                        {
                            // The && means ConsumeItem runs only after a successful purchase, so a
                            // bought item is used straight away; failure of either step shows the
                            // weapon warning.
                            if (PersistentDataAccessors.BuyItem((GearItem)desertEagleItem) && PersistentDataAccessors.ConsumeItem(desertEagleItem))
                            {
                                UseDesertEagle();

                                button_desertEagle.SetActive(false);
                                if (info_desertEagleEquipped != null)
                                    info_desertEagleEquipped.SetActive(true);

                                UIKeyboardCtrlManager.selectDefaultButton(0.1f);
                            }
                            else NotEnoughEagles();
                        };
                    }
                }
            }

            // The clip button is shown whenever it is assigned, whatever the owned amount; clips
            // are bought, not used, here.
            if (clipItem != null)
            {
                if (label_ammoClipAmount != null)
                    label_ammoClipAmount.text = PersistentDataAccessors.AmountOfItem(clipItem).ToString();
                // Handle buy clip button
                if (button_ammoClip != null)
                {
                    button_ammoClip.SetActive(true);
                    if (label_ammoClipPriceLabel != null)
                        label_ammoClipPriceLabel.text = clipItem.Price.ToString();

                    if (icon_ammoClipCurrencyType != null)
                        icon_ammoClipCurrencyType.SetSoft(clipItem.CurrencyTypeIsSoft);

                    delegateButton = button_ammoClip.SafeComponent<UIButtonDelegate>();
                    delegateButton.onClickHandler = () =>
                    {
                        // A successful purchase dispatches SetSecondaryClipAmount; the amount
                        // label below is refreshed after every click, successful or not.
                        if (PersistentDataAccessors.BuyItem((GearItem)clipItem))
                            Evt.Dispatch("SetSecondaryClipAmount");
                        else NotEnoughCoins();

                        if (label_ammoClipAmount != null)
                            label_ammoClipAmount.text = PersistentDataAccessors.AmountOfItem(clipItem).ToString();
                    };
                }
            }

            if (scoreBoosterItem != null)
            {
                if (label_scoreBoosterAmount != null)
                    label_scoreBoosterAmount.text = PersistentDataAccessors.AmountOfItem(scoreBoosterItem).ToString();

                // An owned booster gets the use button; otherwise the buy button is shown.
                if (PersistentDataAccessors.AmountOfItem(scoreBoosterItem) > 0)
                {
                    
                    if (button_buyScoreBooster != null)
                        button_buyScoreBooster.SetActive(false);
                    if (info_scoreBoosterEquipped != null)
                        info_scoreBoosterEquipped.SetActive(false);
                    
                    // Handle use button
                    if (button_scoreBooster != null)
                    {
                        button_scoreBooster.SetActive(true);
                        delegateButton = button_scoreBooster.SafeComponent<UIButtonDelegate>();
                        // Consumes one booster and adds its Multiplier, rounded to int, to
                        // TemporaryScoreMultiplier: a Multiplier of 2.4 adds 2; the button is
                        // hidden, so it applies once per panel.
                        delegateButton.onClickHandler = () =>
                        {
                            PersistentDataAccessors.ConsumeItem(scoreBoosterItem);
                            button_scoreBooster.SetActive(false);
                            ScoreManager.Instance.TemporaryScoreMultiplier +=
                                Mathf.RoundToInt(scoreBoosterItem.Multiplier);
                            if (info_scoreBoosterEquipped != null)
                                info_scoreBoosterEquipped.SetActive(true);
                            if (label_scoreBoosterAmount != null)
                                label_scoreBoosterAmount.text = PersistentDataAccessors.AmountOfItem(scoreBoosterItem).ToString();
                            
                            UIKeyboardCtrlManager.selectDefaultButton(0.1f);
                        };
                    }
                }
                else
                {
                    // Turn off use button
                    if (button_scoreBooster != null)
                        button_scoreBooster.SetActive(false);
                    if (info_scoreBoosterEquipped != null)
                        info_scoreBoosterEquipped.SetActive(false);
                    
                    // Turn on score booster buy button
                    if (button_buyScoreBooster != null)
                    {
                        button_buyScoreBooster.SetActive(true);
                        if (label_scoreBoosterPriceLabel != null)
                            label_scoreBoosterPriceLabel.text = scoreBoosterItem.Price.ToString();
                        if (icon_scoreBoosterCurrencyType != null)
                            icon_scoreBoosterCurrencyType.SetSoft(scoreBoosterItem.CurrencyTypeIsSoft);

                        delegateButton = button_buyScoreBooster.SafeComponent<UIButtonDelegate>();
                        delegateButton.onClickHandler = () =>
                        {
                            DDebug.Log("try buy score booster");
                            // Buy and consume in one click, as for the weapon; the keyboard
                            // default button is reselected whether or not the purchase succeeded.
                            if (PersistentDataAccessors.BuyItem((GearItem)scoreBoosterItem) && PersistentDataAccessors.ConsumeItem(scoreBoosterItem))
                            {
                                button_buyScoreBooster.SetActive(false);
                                ScoreManager.Instance.TemporaryScoreMultiplier +=
                                    Mathf.RoundToInt(scoreBoosterItem.Multiplier);
                                if (info_scoreBoosterEquipped != null)
                                    info_scoreBoosterEquipped.SetActive(true);
                                if (label_scoreBoosterAmount != null)
                                    label_scoreBoosterAmount.text = PersistentDataAccessors.AmountOfItem(scoreBoosterItem).ToString();
                            }
                            else NotEnoughCoins();
                            UIKeyboardCtrlManager.selectDefaultButton(0.1f);
                        };
                    }
                }
            }

            if (headStartItem != null)
            {
                if (label_headStartAmount != null)
                    label_headStartAmount.text = PersistentDataAccessors.AmountOfItem(headStartItem).ToString();

                // Owning a head start shows the use button; otherwise the buy button.
                if (PersistentDataAccessors.AmountOfItem(headStartItem) > 0)
                {
                    if (button_headStart != null)
                        button_headStart.SetActive(false);
                    if (info_headStartEquipped != null)
                        info_headStartEquipped.SetActive(false);

                    // Handle use button
                    if (button_useHeadStart != null)
                    {
                        button_useHeadStart.SetActive(true);
                        delegateButton = button_useHeadStart.SafeComponent<UIButtonDelegate>();
                        // Using only sets headStartClicked; the head start is activated later in
                        // Close.
                        delegateButton.onClickHandler = () =>
                        {
                            PersistentDataAccessors.ConsumeItem(headStartItem);
                            button_useHeadStart.SetActive(false);
                            headStartClicked = true;
                            if (info_headStartEquipped != null)
                                info_headStartEquipped.SetActive(true);
                            if (label_headStartAmount != null)
                                label_headStartAmount.text = PersistentDataAccessors.AmountOfItem(headStartItem).ToString();
                            
                            UIKeyboardCtrlManager.selectDefaultButton(0.1f);
                        };
                    }
                }
                else
                {
                    // Turn off use button
                    if (button_useHeadStart != null)
                        button_useHeadStart.SetActive(false);
                    if (info_headStartEquipped != null)
                        info_headStartEquipped.SetActive(false);

                    // Turn on buy button
                    if (button_headStart != null)
                    {
                        button_headStart.SetActive(true);
                        if (label_headStartPriceLabel != null)
                            label_headStartPriceLabel.text = headStartItem.Price.ToString();

                        if (icon_headStartCurrencyType != null)
                            icon_headStartCurrencyType.SetSoft(headStartItem.CurrencyTypeIsSoft);

                        delegateButton = button_headStart.SafeComponent<UIButtonDelegate>();
                        delegateButton.onClickHandler = () =>
                        {
                            DDebug.Log("try buy head start");
                            // A successful buy and consume also only sets headStartClicked,
                            // deferring activation to Close.
                            if (PersistentDataAccessors.BuyItem((GearItem)headStartItem) && PersistentDataAccessors.ConsumeItem(headStartItem))
                            {
                                button_headStart.SetActive(false);
                                headStartClicked = true;
                                if (info_headStartEquipped != null)
                                    info_headStartEquipped.SetActive(true);
                                if (label_headStartAmount != null)
                                    label_headStartAmount.text = PersistentDataAccessors.AmountOfItem(headStartItem).ToString();
                            }
                            else NotEnoughCoins();
                            UIKeyboardCtrlManager.selectDefaultButton(0.1f);
                        };
                    }
                }
            }
            
            // handle starting counter
            if (startCounter != null)
            {
                // Whole seconds and the fractional remainder: 6 gives deltaTime 0 and amount 6,
                // showing 6 then 5 at 1s down to 0 at 6s; 3.5 shows 4, then 3 at 0.5s, 2 at 1.5s,
                // 1 at 2.5s and 0 at 3.5s.
                float deltaTime = this.countingTime - Mathf.Floor(this.countingTime);
                int amount = Mathf.FloorToInt(this.countingTime);
                
                startCounter.text = Mathf.Ceil(this.countingTime).ToString();
                if(deltaTime > 0) // if time == 3.5f we start count from 3
                {
                    UnityHelpers.Delayed.Call(deltaTime, () => startCounter.text = amount.ToString(), this.gameObject);
                }
                for (int i = 0; i < amount; i++)
                {
                    // Copied because a for-loop variable is shared by every closure; without the
                    // copy each delayed call would read the final value.
                    int _i = i;
                    UnityHelpers.Delayed.Call(deltaTime + (i+1), () => startCounter.text = (amount - 1 - _i).ToString(), this.gameObject);
                }
            }
            
            // hide coinsCounter shortly before the counter ends
            if (coinsCounter != null)
            {
                // Starts hiding the coins counter half a second before the countdown ends; the
                // counter object needs a UIInOut component.
                UnityHelpers.Delayed.Call(countingTime - 0.5f, () => { coinsCounter.GetComponent<UIInOut>().Out(); }, this.gameObject);
            }
            
            // The panel closes three seconds after the countdown reaches its end.
            UnityHelpers.Delayed.Call(countingTime + 3f, Close, this.gameObject);
            UIKeyboardCtrlManager.selectDefaultButton( 0.1f );

        }
        else if (moduleCounter > 1)
        {
            // Any module event after the first closes the panel at once.
            this.Close();            

        }
    }

    private void Close()
    {
        // Close can come from a delayed call after the object was destroyed or deactivated;
        // Unity's overloaded == makes a destroyed object compare equal to null.
        if (this != null && gameObject != null && gameObject.activeSelf)
        {
            // Unregistered first so later module events no longer reach this component.
            EvtBase<EvtDelegate>.Unregister("ModuleOrderedEvent", HandleModuleOrderedEvent);

            content.SetActive(false);

            foreach (GameObject g in inactiveDuringLauncher)
                g.SetActive(true);

            if (headStartClicked)
            {
                // Cleared before activation, so a second Close, such as from the delayed call,
                // cannot activate the head start again.
                headStartClicked = false;
                EquipmentManager.Instance.ActivatePowerup<HeadStartItem>();
                Evt<GearItem>.Dispatch("activateBonus", headStartItem);
            }

            // The CameraController is looked up on the playerWeapon object; nothing is changed
            // when it is absent.
            var camCtrl = playerWeapon.GetComponent<CameraController>();
            if (camCtrl != null)
                camCtrl.SetVerticalOffset(45);
            
            UIKeyboardCtrlManager.hideUIPointer();
        }
    }

    private void UseDesertEagle()
    {
        // Sets primary weapon index 1 before calling Switch, then reports the use to ScoreManager.
        playerWeapon.primaryWeaponIndex = 1;
        playerWeapon.Switch(string.Empty, false, 0.5f);
        ScoreManager.Instance.DesertEagleUsed();
    }

    /// <summary>
    /// Shows the coins warning for half a second; any pending hide is aborted first, so an earlier
    /// timer cannot cut the new warning short.
    /// </summary>
    private void NotEnoughCoins()
    {
        if (notEnoughCoins != null)
        {
            if (notEnoughCoinsAction != null)
            {
                notEnoughCoinsAction.Abort();
                notEnoughCoinsAction = null;
            }

            notEnoughCoins.SetActive(true);
            notEnoughCoinsAction = new UnityHelpers.Sequence(
                new UnityHelpers.DelayTime(0.5f),
                new UnityHelpers.Call(() =>
                {
                    notEnoughCoinsAction = null;
                    notEnoughCoins.SetActive(false);
                })
            );

            notEnoughCoinsAction.Start(notEnoughCoins);
        }
    }

    /// <summary>
    /// Same pattern for the weapon warning, using the same notEnoughCoinsAction field as the coins
    /// warning.
    /// </summary>
    private void NotEnoughEagles()
    {
        if (notEnoughCoins != null)
        {
            if (notEnoughCoinsAction != null)
            {
                notEnoughCoinsAction.Abort();
                notEnoughCoinsAction = null;
            }

            notEnoughEagles.SetActive(true);
            notEnoughCoinsAction = new UnityHelpers.Sequence(
                new UnityHelpers.DelayTime(0.5f),
                new UnityHelpers.Call(() =>
                {
                    notEnoughCoinsAction = null;
                    notEnoughEagles.SetActive(false);
                })
            );

            notEnoughCoinsAction.Start(notEnoughEagles);
        }
    }
}
