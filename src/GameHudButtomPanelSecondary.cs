/*
 * Drives the secondary bottom HUD panel. It slides in when the player switches to the secondary
 * weapon or to another weapon, and slides out on a switch to primary. Handlers for the same string
 * events as the primary panel are registered in Awake and removed in OnDestroy; each one sets the
 * weapon icon and label, then calls Show or Hide. Show and Hide share currentAction, showed and
 * wantShown, so one slide runs at a time and a late request is applied when it ends. Update polls
 * the current weapon's clip for the count label and fill slider.
 */
using UnityEngine;
using ExtensionMethods;

public class GameHudButtomPanelSecondary : MonoBehaviour 
{
	private readonly Vector3 offset = new Vector3(0, -10000, 0);
	private readonly Vector3 originalLocalPosition = Vector3.zero;

	public float hideDuration = 1.0f;
	public GameObject labelSwitch;
	public GameObject labelTrail;
	public float showDuration = 1.0f;
	private int bulletsLeft;
	private GameObject clipAmount;
	private GameObject clipAmountSlider;
	private UnityHelpers.Action currentAction = null;
	private PlayerWeapon playerWeapon;
	private bool showed = false;
	private bool wantShown = false;
	private GameObject weaponIcons;

	void Awake()
	{
		weaponIcons = gameObject.FindGameObjectWithNameInChilds("weaponIcons");
		clipAmount = gameObject.FindGameObjectWithNameInChilds("clipAmount");
		clipAmountSlider = gameObject.FindGameObjectWithNameInChilds("clipAmountSlider");
		
		//Hide panel: move it off screen by offset
		transform.localPosition = originalLocalPosition;
		transform.position += offset;
        // Listeners are registered in Awake, while playerWeapon is only set in Start. This works
        // because the handlers touch only icons, labels and slides, never playerWeapon.
        RegisterListeners();
	}
	
	private void Start()
	{
	    var player = GameObject.FindGameObjectWithTag("Player");
	    playerWeapon = player.GetComponent<PlayerWeapon>();
	}

    public void RegisterListeners()
    {
		EvtBase<EvtDelegate<string>>.Register("switchToPrimary", SwitchToPrimary);
		EvtBase<EvtDelegate<string>>.Register("switchToSecondary", SwitchToSecondary);
		EvtBase<EvtDelegate<string>>.Register("switchToOther", SwitchToOther);
    }

    public void UnegisterListeners()
    {
		EvtBase<EvtDelegate<string>>.Unregister("switchToOther", SwitchToOther);
		EvtBase<EvtDelegate<string>>.Unregister("switchToSecondary", SwitchToSecondary);
		EvtBase<EvtDelegate<string>>.Unregister("switchToPrimary", SwitchToPrimary);
    }

    private void OnDestroy()
    {
        UnegisterListeners();
    }

	private void Update()
	{
        int val = playerWeapon.CurrentWeaponBulletsLeft();
        if (val != bulletsLeft)
        {
            int max = playerWeapon.CurrentWeaponClipCapacity();
            bulletsLeft = val;
            clipAmount.GetComponent<UIText>().text = bulletsLeft.ToString();
            // The fill is bullets over clip capacity, e.g. 15 of 30 gives 0.5. The float casts
            // keep the fraction that int division would drop, and with a capacity of 0 the float
            // division yields infinity or NaN.
            clipAmountSlider.GetComponent<UISlider>().sliderValue = ((float)val) / ((float)max);
        }
	}
	
	private void SwitchToSecondary(string weapon)
	{
		SetWeaponIcon(weapon);
		Show();
		labelSwitch.SetActive(true);
		labelTrail.SetActive(false);
	}

	private void SwitchToPrimary(string weapon)
	{
		Hide();
	}

	private void SwitchToOther(string weapon)
	{
		SetWeaponIcon(weapon);
		Show();
		// labelSwitch shows for the secondary weapon and labelTrail shows for any other weapon;
		// they are never both active.
		labelSwitch.SetActive(false);
		labelTrail.SetActive(true);
	}

	private void SetWeaponIcon(string weapon)
	{
		var icons = weaponIcons.GetComponent<BehaviorArray>().array;
		foreach (var icon in icons)
		{
			icon.SetActive(icon.name == weapon);
		}
        NGUIHelpers.RefreshPanelForGameObject(weaponIcons);
	}

	private void Show()
	{
		wantShown = true;
		if (showed || currentAction != null) return;
		currentAction = new UnityHelpers.Sequence(
			new UnityHelpers.EaseExponentialOut(new UnityHelpers.MoveLocalTo(originalLocalPosition, showDuration)),
			new UnityHelpers.Call(() =>
			{
				currentAction = null;
				showed = true;
				if (!wantShown) Hide();
			}),
			new UnityHelpers.UpdateValue(0, 1, 0.3f, v =>
			{
				clipAmountSlider.GetComponent<UISlider>().sliderValue = v;
			})
		);
		// The slider tween runs after the callback has cleared currentAction, so a new slide can
		// start while the slider fills from 0 to 1 over 0.3. Update overwrites the slider only
		// when the bullet count changes.
		currentAction.Start(gameObject);
	}

	private void Hide()
	{
		wantShown = false;
		if (!showed || currentAction != null) return;
		currentAction = new UnityHelpers.Sequence(
			new UnityHelpers.EaseExponentialIn(new UnityHelpers.MoveLocalTo(originalLocalPosition + offset, hideDuration)),
			new UnityHelpers.Call(() =>
			{
				currentAction = null;
				showed = false;
				if (wantShown) Show();
			})
		);
		currentAction.Start(gameObject);
	}
}
