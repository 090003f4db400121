/*
 * Shows the end-of-battle panel. onShowBattleResult stores the outcome, then shows either the
 * success or failure view or, on a success that raised the rank, the level-up view first.
 * Confirming the level-up hides it and calls showBattleResult again with the stored values. Both
 * paths then ask UIKeyboardCtrlManager to select a default button.
 */
using UnityEngine;

public class PanelBattleResult : MonoBehaviour
{
    public UIBattleResult uiSuccess;
    public UIBattleResult uiFailed;
    public GameObject uiLevelUp;
    public GameObject btnCfmLevelUp;
    public UILabel labelScoreLevelUp;
    public UILabel labelCoinLevelUp;
    public UILabel labelHPLevelUp;
    public GameObject newLevelIcon;

    /// <summary>
    /// Outcome kept by onShowBattleResult so onClickCfmLevelUp can still show the result after the
    /// level-up view is confirmed.
    /// </summary>
    private bool _isSuccess;
    private int _oldLevel;
    private int _newLevel;
    private int _score;
    private int _coin;
    private int _koCount;

    void Awake()
    {
        if (btnCfmLevelUp)
        {
            UIButtonDelegate btn = btnCfmLevelUp.SafeComponent<UIButtonDelegate>();

            if (btn)
            {
                btn.onClickHandler = onClickCfmLevelUp;
            }
        }
    }

    void Start()
    {

    }

    void Update()
    {
    }

	
	private void onClickCfmLevelUp()
	{
		setLevelUpVisible(false);
        showBattleResult(_isSuccess, _coin, _score, _koCount);

		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}

    public void showLevelUpUI(int oldLevel, int newLevel)
    {
        setLevelUpVisible(true);
        RanksDefinition.Rank newLevelInfo = TaskManager.GetRankInfoByRankID(newLevel);
        RanksDefinition.Rank oldLevelInfo = TaskManager.GetRankInfoByRankID(oldLevel);

        // If either rank is unknown, the level-up view stays visible and its labels keep their
        // previous text.
        if (newLevelInfo == null || oldLevelInfo == null)
            return;

        if (labelCoinLevelUp)
        {
            // The gold bonus difference is shown as a percentage with one decimal place; for
            // example, a difference of 0.05 gives +5.0%.
            labelCoinLevelUp.text = "+" + (newLevelInfo.addGold - oldLevelInfo.addGold).ToString(".0%");
        }

        if (labelScoreLevelUp)
        {
            labelScoreLevelUp.text = "x" + (newLevelInfo.addScore - oldLevelInfo.addScore).ToString();
        }

        if (labelHPLevelUp)
        {
            labelHPLevelUp.text = "+" + (newLevelInfo.addHP - oldLevelInfo.addHP).ToString();
        }
        
        if( newLevelIcon != null)
        {
            // Old rank icon children are destroyed and RefreshMilitaryRank fills the holder again.
            // Any child sprite whose name contains _small then switches to the same name without
            // it and is resized to that sprite's native size by MakePixelPerfect.
            foreach (Transform child in newLevelIcon.transform)
            {
                Destroy(child.gameObject);
            }

			TaskManager.RefreshMilitaryRank( newLevelIcon, null, null );

            foreach (Transform child in newLevelIcon.transform)
            {
                UISprite sprite = child.GetComponent<UISprite>();

                if (sprite != null && sprite.spriteName.Contains("_small"))
                {
                    sprite.spriteName = sprite.spriteName.Replace("_small", string.Empty);
                    sprite.MakePixelPerfect();
                }
            }
        }
    }

    public void showBattleResult(bool isSuccess, int coin, int score, int ko)
    {
        // Both views are hidden first so that only the view for this outcome is shown.
        hideBattleResult();
        UIBattleResult ui = null;
        if (isSuccess)
        {
            ui = uiSuccess;
        }
        else
        {
            ui = uiFailed;
        }

        if (ui)
        {
            ui.setVisible(true);
            ui.setResult(coin, score, ko);
        }
    }

    public void onShowBattleResult(int oldLevel, int newLevel, bool isSuccess, int coin, int score, int ko)
    {
        gameObject.SetActive(true);
        _isSuccess = isSuccess;
        _coin = coin;
        _score = score;
        _koCount = ko;

        // The level-up view comes first only when the battle was won and the rank rose; the result
        // view waits for the confirm click.
        if (isSuccess && oldLevel < newLevel)
        {            
            setLevelUpVisible(true);
            showLevelUpUI(oldLevel, newLevel);
        }
        else
        {
            showBattleResult(_isSuccess, coin, score, ko);
        }
        
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
    }

    public void hideBattleResult()
    {
        if (uiSuccess)
        {
            uiSuccess.setVisible(false);
        }

        if (uiFailed)
        {
            uiFailed.setVisible(false);
        }
    }

    public void hideAll()
    {
        hideBattleResult();
        setLevelUpVisible(false);
    }

    public void setLevelUpVisible(bool visible)
    {
        if (uiLevelUp)
        {
            uiLevelUp.gameObject.SetActive(visible);
        }
    }
}
