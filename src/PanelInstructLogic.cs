/*
 * Drives a step-by-step instruction panel. showInstruct starts a named sequence in the panel's own
 * InstructMgr, and each click on the next button either advances and redraws or, after the last
 * step, dispatches InstructFinished. Awake wires the click handler, caches the sibling LevelResMgr
 * and initialises the manager, and it runs before any of this. Each redraw fills both labels and
 * matches configured head entries to headList sprites by index.
 */
using UnityEngine;
using System.Collections.Generic;
using ExtensionMethods;

public class PanelInstructLogic : MonoBehaviour
{

    LevelResMgr _levelResMgr = null;
    InstructMgr instructMgr = new InstructMgr();

    public UILabel labelTitle;
    public UILabel labelInfo;
    public GameObject btnNext;
    public List<UISprite> headList = new List<UISprite>();

    // Use this for initialization
    void Awake()
    {
        if (btnNext)
        {
            UIButtonDelegate btn = btnNext.SafeComponent<UIButtonDelegate>();
            if (btn)
            {
                btn.onClickHandler = _onClickNext;
            }
        }   

        _levelResMgr = this.GetComponent<LevelResMgr>();

        instructMgr.init();
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void showInstruct(string instructName)
    {
        this.instructMgr.startInstruct(instructName);

        InstructCfgInfo instructInfo = instructMgr.getCurrentInsturctInfo();
        this._setInstructUI(instructInfo);

    }

    void _setInstructUI(InstructCfgInfo instructInfo)
    {
        // Without step data or a cached LevelResMgr nothing is redrawn, so the previous step's
        // text and heads stay on screen.
        if (instructInfo == null || _levelResMgr == null)
        {
            return;
        }

        if (labelTitle)
        {
            string title = instructInfo.title;
            if (Global.Instance != null && Global.Instance.LocalPlayer != null)
            {
                // When a local player exists, the #player_name# placeholder becomes a fixed name;
                // otherwise the raw text shows.
                title = title.Replace("#player_name#", "战狼");
            }
            labelTitle.text = title;
        }

        if (labelInfo)
        {
            string info = instructInfo.info;
            if (Global.Instance != null && Global.Instance.LocalPlayer != null)
            {
                info = info.Replace("#player_name#", "战狼");
            }
            labelInfo.text = info;

        }

        // i keeps sprite slots aligned with head entries even past null slots. With three slots
        // and two heads, slots 0 and 1 are filled and slot 2 is hidden. An unfound atlas leaves
        // its slot unchanged.
        int i = 0;
        foreach (UISprite head in this.headList)
        {
            if (head)
            {
                if (i < instructInfo.headList.Count)
                {
                    InstructHeadInfo headInfo = instructInfo.headList[i];

                    UIAtlas atlas = _levelResMgr.findAtlas(headInfo.atlas);
                    if (atlas)
                    {
                        head.gameObject.SetActive(true);
                        head.atlas = atlas;
                        head.spriteName = headInfo.head;
                        head.MakePixelPerfect();
                        head.transform.localPosition = headInfo.center;
                        head.transform.localScale = new Vector3(headInfo.scale, headInfo.scale, 1.0f);

                    }
                }
                else
                {
                    head.gameObject.SetActive(false);
                }
            }

            i++;
        }
    }

    void _onClickNext()
    {
        // A false result means the sequence is over, so the labels keep the last step and event
        // listeners take over.
        if (instructMgr.nextInstruct())
        {
            InstructCfgInfo instructInfo = instructMgr.getCurrentInsturctInfo();
            this._setInstructUI(instructInfo);
        }
        else
        {
            Evt.Dispatch("InstructFinished");
        }
    }

    void OnEnable()
    {
        // Runs on every enable, so keyboard navigation gets a default button each time the panel
        // reopens.
        UIKeyboardCtrlManager.selectDefaultButton(0.5f);
    }
}
