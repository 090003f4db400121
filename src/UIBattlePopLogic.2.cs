/*
 * Battle HUD popup that shows one named icon with a value text, then fades in, holds and fades
 * out. Start builds a name-to-icon table from two parallel inspector lists. showPop activates the
 * matching icon, sets the value and restarts the state machine. Update then moves it through hide,
 * fadein, show and fadeout using one shared timer. The same component also drives an HP bar and a
 * combo label.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBattlePopLogic : MonoBehaviour {

    public List<string> popNames = new List<string>();
    public List<GameObject> popIcons = new List<GameObject>();

    public UILabel popValue = null;
    public UIWidget popUI = null;
    public UILabel labelCombo = null;
    private Dictionary<string, GameObject> name2IconTable = new Dictionary<string, GameObject>();
    private string curState = "hide";
    public float fadeTime = 0.3f;
    public float showTime = 0.8f;
    private float timer = 0;

    public HPProgressBar processBar = null;

    void Start( )
    {
        int index = 0;
        foreach( string name in popNames )
        {
            // A name beyond the end of popIcons gets no entry, and a repeated name keeps the icon
            // at its last position.
            if(index < popIcons.Count)
                name2IconTable[name] = popIcons[index];
            index ++;
        }
    }

	// Update is called once per frame
    void Update()
    {
        if (curState == "hide")
        {

        }
        else if (curState == "fadein")
        {
            if (timer < fadeTime)
            {
                // Alpha rises linearly: with fadeTime 0.3 and timer 0.15 it is 0.5.
                float alpha = Mathf.Clamp(timer / fadeTime, 0, 1);
                if (popUI)
                {
                    popUI.alpha = alpha;
                }
                timer += Time.deltaTime;
            }
            else
            {
                if (popUI)
                {
                    popUI.alpha = 1;
                }
                // The timer is reset on every state change, so each phase measures its own
                // duration.
                timer = 0;
                curState = "show";
            }
        }
        else if (curState == "show")
        {
            if (timer < showTime)
            {
                timer += Time.deltaTime;
            }
            else
            {
                curState = "fadeout";
                timer = 0;
            }
        }
        else if (curState == "fadeout")
        {
            if (timer < fadeTime)
            {
                // Mirrors the fade-in: timer 0.1 of fadeTime 0.3 gives alpha of about 0.67.
                float alpha = Mathf.Clamp((fadeTime - timer) / fadeTime, 0, 1);
                if (popUI)
                {
                    popUI.alpha = alpha;
                }
                timer += Time.deltaTime;
            }
            else
            {
                if (popUI)
                {
                    // The popup ends deactivated, and showPop activates it again.
                    popUI.gameObject.SetActive(false);
                    popUI.alpha = 0;
                }
                timer = 0;
                curState = "hide";
            }
        }
    }

    public void showPop( string popName , string value )
    {
        bool matched = false;
        // Every icon except the one named popName is hidden. If no name matches, all icons are
        // hidden and the popup is not restarted.
        foreach( KeyValuePair<string, GameObject> pair in name2IconTable )
        {
            if(pair.Value)
            {
                if( pair.Key.Equals( popName ))
                {
                    matched = true;
                }
                pair.Value.SetActive(pair.Key.Equals(popName));
            }
        }

        if ( matched && popValue ) 
        {
            popValue.text = value;
            if (popUI)
            {
                popUI.gameObject.SetActive(true);
                popUI.alpha = 0;
                // Calling again mid-animation restarts the fade from transparent.
                timer = 0;
                curState = "fadein";
            }
        }
    }

    public void showPercent(float percent)
    {
        if (processBar)
        {
            // The bar is hidden when percent is 0.01 or less, but its value is still set.
            processBar.gameObject.SetActive(percent > 0.01f);
            processBar.setHPPercent(percent);
        }
    }

    public void setCombo(int combo)
    {
        if (labelCombo)
        {
            // The combo count is appended to a fixed caption.
            labelCombo.text = "连续击杀X" + combo.ToString();
        }
    }
}
