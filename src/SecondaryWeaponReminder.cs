/*
 * Periodically dispatches "use_secondaryWeapon" when the player's weapon is not the secondary one
 * and the tutorial has been passed. Either weapon-switch event restarts the countdown, and each
 * time the countdown expires the interval grows by 10 seconds, whether or not the reminder was
 * sent.
 */
using UnityEngine;

public class SecondaryWeaponReminder : MonoBehaviour {
    public float remindEvery = 25.0f;
    
    /// <summary>
    /// The first check comes after 15 seconds rather than after remindEvery.
    /// </summary>
    private float timer = 15.0f;

	// Use this for initialization
	void Start () {
        EvtBase<EvtDelegate<string>>.Register("switchToSecondary", new EvtDelegate<string>(SwitchEvent));
        EvtBase<EvtDelegate<string>>.Register("switchToPrimary", new EvtDelegate<string>(SwitchEvent));
	}
	
    void OnDestroy()
    {
        EvtBase<EvtDelegate<string>>.Unregister("switchToSecondary", new EvtDelegate<string>(SwitchEvent));
        EvtBase<EvtDelegate<string>>.Unregister("switchToPrimary", new EvtDelegate<string>(SwitchEvent));
    }
       
    private void SwitchEvent(string item)
    {        
        // The item string is ignored, so switching in either direction restarts the full wait.
        timer = remindEvery;
    }

	// Update is called once per frame
	void Update () {
        timer -= Time.deltaTime;

        if (timer < 0.0f)
        {
            PlayerWeapon weapon = PlayerManager.instance.CameraControllerOwner.GetComponent<PlayerWeapon>();
            if (weapon != null && (weapon.IsCurrentWeaponSecondary() == false) && TutorialManager.instance.TutorialPassed())
            {
                Evt.Dispatch("use_secondaryWeapon");                
            }
            // The interval grows even when nothing was dispatched, e.g. 25, then 35, then 45
            // seconds between checks.
            remindEvery += 10.0f;            
            timer = remindEvery;
        }	       
	}
}
