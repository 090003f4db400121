/*
 * Shows battle pop-ups for PlayerManager. Start makes hidden copies of the pop panel and
 * combo-title prototypes. Update activates the combo title at y 60 and tweens it to y 180 over 0.8
 * s. While the title stays active, Update does nothing.
 */
using UnityEngine;

public class UIBattlePopLogic : MonoBehaviour
{
	public GameObject panelPopPrototype, comboTitlePrototype;
	public UILabel labelCombo, labelChaneTime;
	public GameObject panelCombo;
	private GameObject panelPopGo, comboTitleGo;
	
	// Use this for initialization
	void Start ()
	{
		if (panelPopPrototype != null)
		{
			panelPopGo = TestFlightUnity.CTObjectUtility.CreateObjFromPrototype (panelPopPrototype);
			panelPopGo.SetActive (false);
		}
		if (comboTitlePrototype != null)
		{
			comboTitleGo = TestFlightUnity.CTObjectUtility.CreateObjFromPrototype (comboTitlePrototype);
			comboTitleGo.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (comboTitleGo != null)
		{
			if (comboTitleGo.activeInHierarchy)
			{
				return;
			}
			comboTitleGo.SetActive (true);
			comboTitleGo.transform.position = new Vector3 (0, 60, 0);
			LeanTween.moveLocal (comboTitleGo, new Vector3 (0, 180, 0), 0.8f);
		}
	}

	/// <summary>
	/// Ignored while a pop is still showing. It plays the named sprite animation, hides the static
	/// sprite and sets the score text.
	/// </summary>
	public void showPop (string pop, string scoreShow)
	{
		if (panelPopGo == null)
		{
			return;
		}
		if (panelPopGo.activeInHierarchy)
		{
			return;
		}
		UISpliteAnimation _uiSplieAnimation = panelPopGo.GetComponent<UISpliteAnimation> ();
		UILabel labelScore = panelPopGo.GetComponentInChildren<UILabel> ();
		if (_uiSplieAnimation && labelScore)
		{
			Debug.Log ("showPop:" + pop);
			_uiSplieAnimation.enabled = true;
			_uiSplieAnimation.play (pop, "", 3, 6, false);
			UISprite _uiSprite = panelPopGo.GetComponentInChildren<UISprite> ();
			if (_uiSprite)
			{
				_uiSprite.enabled = false;
			}
			panelPopGo.SetActive (true);
			labelScore.text = scoreShow;
		}
	}

	/// <summary>
	/// Combos below 10 are not shown; higher values set the number sprite.
	/// </summary>
	public void setCombo (int combo)
	{
		if (combo < 10)
		{
			return;
		}
		if (panelCombo)
		{
			panelCombo.SetActive (true);
		}
		if (labelCombo)
		{
			UISprite _uiSprite = labelCombo.GetComponent<UISprite> ();
			if (_uiSprite)
			{
				TestFlightUnity.CTResourceLoader.SetSpriteName (_uiSprite, "Num_SP:" + combo, true);
			}
		}
	}

	/// <summary>
	/// Negative values blank the label; example: 12.34 shows "12.3%".
	/// </summary>
	public void showPercent (float value)
	{
		if (value >= 0)
		{
			if (labelChaneTime)
			{
				labelChaneTime.text = string.Format ("{0:f1}", value) + "%";
			}
		} else
		{
			if (labelChaneTime)
			{
				labelChaneTime.text = string.Empty;
			}
		}
	}
}
