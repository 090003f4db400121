/*
 * Base class for end-of-battle result screens. It shows coin, score and knockout counts in
 * optional labels and routes left and right button clicks to virtual handlers, which subclasses
 * override. The buttons are wired in Awake.
 */
using UnityEngine;
using ExtensionMethods;

public class UIBattleResult : MonoBehaviour {

	// Use this for initialization
    void Awake() {
        if (BtnLeft)
        {
            UIButtonDelegate leftBtnDelegate = BtnLeft.SafeComponent<UIButtonDelegate>();
            // Because the handlers are virtual, binding them here sends clicks to the subclass
            // override; the base versions do nothing.
            if (leftBtnDelegate)
            {
                leftBtnDelegate.onClickHandler = onClickLeft;
            }
        }

        if (BtnRight)
        {
            UIButtonDelegate rightBtnDelegate = BtnRight.SafeComponent<UIButtonDelegate>();
            if (rightBtnDelegate)
            {
                rightBtnDelegate.onClickHandler = onClickRight;
            }
        }
    }

    void Start()
    {

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public GameObject BtnLeft;
    public GameObject BtnRight;

    public UILabel labelCoin;
    public UILabel labelScore;
    public UILabel labelKo;
    public virtual void onClickLeft()
    {

    }

    public virtual void onClickRight()
    {

    }

    public void setResult(int coin, int score, int koCount)
    {
        // Each label is optional, and a missing one is skipped.
        if (labelCoin)
        {
            labelCoin.text = coin.ToString();
        }

        if (labelScore)
        {
            labelScore.text = score.ToString();
        }

        if (labelKo)
        {
            labelKo.text = koCount.ToString();
        }
    }

    public void setVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
