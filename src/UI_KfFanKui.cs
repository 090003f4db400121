/*
 * Opens and closes a panel by playing its tween and toggling the mask, then has
 * UIKeyboardCtrlManager select the default button after a 0.1 delay.
 */
using UnityEngine;

public class UI_KfFanKui : MonoBehaviour {
    
    public UIPlayTween UIPlayTween;
    public GameObject Mask;
    
    private static UI_KfFanKui _instance;

    /// <summary>
    /// Finds the scene's instance on first use and caches it.
    /// </summary>
    public static UI_KfFanKui Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (UI_KfFanKui)FindObjectOfType(typeof(UI_KfFanKui));
            }
            return _instance;
        }
    }

    public void OpenKfFanKui() {
        UIPlayTween.Play (true);
        Mask.SetActive (true);
        UIKeyboardCtrlManager.selectDefaultButton(0.1f);
    }

    public void CloseKfFanKui() {
        UIPlayTween.Play (false);
        Mask.SetActive (false);
        UIKeyboardCtrlManager.selectDefaultButton(0.1f);
    }


}
