/*
 * At Start it registers this object as the navigation pointer and publishes its menu flag. Each
 * frame it pulses the red arrow's alpha while both arrows are assigned.
 */
using UnityEngine;

public class UIPointerPanel : MonoBehaviour {

    public bool isInMenu;
    public UISprite arrow_red;
    public UISprite arrow_yellow;

    private float timer = 0.0f;
    public float fade_speed = 0.3f;

	// Use this for initialization
	void Start () 
    {
        UIKeyboardCtrlManager.setHandPointUI(gameObject);
        UIKeyboardCtrlManager.setInMenu(isInMenu);
	}

	// Update is called once per frame
    void Update()
    {
        if(arrow_red && arrow_yellow)
        {
            timer += fade_speed;
            // The sine is mapped into 0..1. With fade_speed 0.3 added each frame, one cycle takes
            // about 21 frames.
            float value = Mathf.Sin(timer) * 0.5f + 0.5f;
            arrow_red.alpha = Mathf.Clamp(value, 0.0f, 1.0f);
        }
    }
}
