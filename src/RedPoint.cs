/*
 * Keeps a red dot in step with one kind of alert, chosen by mRedPointType. Store-driven kinds are
 * recomputed through RedPoint_Main in Start and whenever the saved soft or hard currency differs
 * from the last values seen. Each frame, CheckUI also refreshes the page-specific kinds while
 * their shop page is current, and it mirrors player flags directly for the ranking, check-in and
 * activity kinds.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RedPoint : MonoBehaviour {
    public RedPointType mRedPointType;
    public GameObject RedPointObj = null;

    /// <summary>
    /// These hold the last balances seen by IsMoneyChange and start at 0, so a zero balance on the
    /// first frame counts as unchanged; Start has already refreshed by then.
    /// </summary>
    private int thisMoney = 0;
    private int thisEagle = 0;

    public void Start()
    {
        RefreshRedPointUI();
    }

    void Update()
    {
        if (IsMoneyChange())
        {
            RefreshRedPointUI();
        }     

        CheckUI();
    }

    /// <summary>
    /// Both balances are read from the same keys every frame, and any difference updates the cached
    /// pair and reports true once.
    /// </summary>
    public bool IsMoneyChange()
    {
        int money = ObscuredPrefs.GetInt("softCurrencyKey");
        int eagle = ObscuredPrefs.GetInt("hardCurrencyKey");
        if (money != thisMoney || eagle != thisEagle)
        {
            thisMoney = money;
            thisEagle = eagle;
            return true;
        }

        return false;
    }

    private void CheckUI()
    {
        switch (mRedPointType)
        {
            // The shop tab kinds need no per-frame work and refresh only when the currency
            // changes.
            case RedPointType.RT_SHOPBOOSTS:
                break;
            case RedPointType.RT_SHOPWEAPONS:
                break;
            case RedPointType.RT_SHOPPOWERUPS:
                break;
            case RedPointType.RT_WEAPONUNLOCK:
                // While the weapons page is current, the weapon kinds refresh every frame, not
                // only when the currency changes.
                if (RedPoint_Main.Get().IsCurPage(RedPoint_Main.Get().Weapons))
                {
                    RefreshRedPointUI();
                }
                break;
            case RedPointType.RT_WEAPONLEVELUP:
                if (RedPoint_Main.Get().IsCurPage(RedPoint_Main.Get().Weapons))
                {
                    RefreshRedPointUI();
                }
                break;
            case RedPointType.RT_BOOTSBUY:
                if (RedPoint_Main.Get().IsCurPage(RedPoint_Main.Get().Boosts))
                {
                    RefreshRedPointUI();
                }
                break;
            case RedPointType.RT_POWERUPSBUY:
                if (RedPoint_Main.Get().IsCurPage(RedPoint_Main.Get().Powerups))
                {
                    RefreshRedPointUI();
                }
                break;
            case RedPointType.RT_RANKLIST:
                // The flag kinds call SetActive only when the flag differs from the dot's
                // activeInHierarchy, which reads false while any parent is inactive.
                if (Global.Instance.LocalPlayer.CanRankReward != RedPointObj.activeInHierarchy)
                {
                    RedPointObj.SetActive(Global.Instance.LocalPlayer.CanRankReward);
                }
                break;
            case RedPointType.RT_EVERDAYACHIEVE:
                if (Global.Instance.LocalPlayer.CheckinAttrib.CanCheckin != RedPointObj.activeInHierarchy)
                {
                    RedPointObj.SetActive(Global.Instance.LocalPlayer.CheckinAttrib.CanCheckin);
                }
                break;
            case RedPointType.RT_ACTIVITY01:
                if (Global.Instance.LocalPlayer.NationalActivity.CanAchieveAward != RedPointObj.activeInHierarchy)
                {
                    RedPointObj.SetActive(Global.Instance.LocalPlayer.NationalActivity.CanAchieveAward);
                }
                break;
            case RedPointType.RT_ACTIVITY02:
                if (Global.Instance.LocalPlayer.EliteActivity.CanAchieveAward != RedPointObj.activeInHierarchy)
                {
                    RedPointObj.SetActive(Global.Instance.LocalPlayer.EliteActivity.CanAchieveAward);
                }
                break;
            case RedPointType.RT_ACTIVITYS:
                // The combined dot shows when either activity has an award. For example, with
                // national true, elite false and the dot hidden, the elite test is equal but the
                // national test differs, so the dot is set active.
                if (Global.Instance.LocalPlayer.NationalActivity.CanAchieveAward != RedPointObj.activeInHierarchy || Global.Instance.LocalPlayer.EliteActivity.CanAchieveAward != RedPointObj.activeInHierarchy)
                {
                    RedPointObj.SetActive(Global.Instance.LocalPlayer.NationalActivity.CanAchieveAward||Global.Instance.LocalPlayer.EliteActivity.CanAchieveAward);
                }
                break;
            default:
                break;           
        }
    }

    void RefreshRedPointUI()
    {
        // The flag kinds fall to default here and are left to CheckUI.
        switch (mRedPointType)
        {
            case RedPointType.RT_SHOPBOOSTS:
                RedPointObj.SetActive(RedPoint_Main.Get().CheckBoosts());
                break;
            case RedPointType.RT_SHOPWEAPONS:
                RedPointObj.SetActive(RedPoint_Main.Get().CheckWeapons());
                break;
            case RedPointType.RT_SHOPPOWERUPS:
                RedPointObj.SetActive(RedPoint_Main.Get().CheckPowerups());
                break;
            case RedPointType.RT_WEAPONUNLOCK:
                RedPointObj.SetActive(RedPoint_Main.Get().CheckCurItem(RedPoint_Main.Get().Weapons));
                break;
            case RedPointType.RT_WEAPONLEVELUP:
                // The level-up and boots-buy kinds are always cleared on refresh.
                RedPointObj.SetActive(false);
                break;
            case RedPointType.RT_BOOTSBUY:
                RedPointObj.SetActive(false);
                break;
            case RedPointType.RT_POWERUPSBUY:
                RedPointObj.SetActive(RedPoint_Main.Get().CheckCurPowerupsCanBeLevelUp());
                break;
            default:
                break;
        }
    }
}
