/*
 * Drives the bottom HUD panel for the primary weapon. It shows the primary and secondary ammo
 * counts, the equipped-weapon icons and the wait/ready indicators, and it slides itself on and off
 * screen. Awake finds the named child objects and the Player's PlayerWeapon, then parks the panel
 * off screen. Start fills in the icons and indicators, slides the panel in and subscribes to
 * weapon-switch and cooldown events, and OnDestroy removes those subscriptions. Update polls
 * PlayerWeapon every frame, and Show and Hide share currentAction, showed and wantShown so that
 * only one slide runs at a time.
 */
using UnityEngine;
using ExtensionMethods;

public class GameHudButtomPanel : MonoBehaviour
{
	/// <summary>
	/// This is how far the panel moves down to hide. Hide slides it to originalLocalPosition plus
	/// this offset, and Show slides it back to originalLocalPosition.
	/// </summary>
	private readonly Vector3 offset = new Vector3(0, -10000, 0);
	private readonly Vector3 originalLocalPosition = Vector3.zero;

	public float hideDuration = 1.0f;
	public Vector3 OriginalLocalPosition { get { return originalLocalPosition; }}
	public float showDuration = 1.0f;
	private UnityHelpers.Action currentAction = null;
	private GameObject leftWeaponIcons;
	private PlayerWeapon playerWeapon;
	private int primaryBulletsLeft;
	private GameObject primaryClipAmount;
	private GameObject ready;
	private GameObject rightWeaponIcons;
	private bool secondary;
	private GameObject secondaryBulletsAmount;
	private int secondaryBulletsLeft;
	private GameObject secondaryClipAmount;

	public GameObject secondaryPanel;
	private bool showed = false;
	private bool wantShown = false;
	private GameObject wait;
	private UnityHelpers.Action waitAnim = null;


	void Awake()
	{
		if (secondaryPanel != null)
		{
			secondaryPanel.SetActive(true);
		}

		leftWeaponIcons = gameObject.FindGameObjectWithNameInChilds("leftWeaponIcons");
		rightWeaponIcons = gameObject.FindGameObjectWithNameInChilds("rightWeaponIcons");

		wait = gameObject.FindGameObjectWithNameInChilds("wait");
		ready = gameObject.FindGameObjectWithNameInChilds("ready");

		// For the "secondaryClipAmount" child, the text sits on its "label" child, and the count
		// in Update is written to that label as well.
		secondaryClipAmount = gameObject.FindGameObjectWithNameInChilds("secondaryClipAmount").FindGameObjectWithNameInChilds("label");
		primaryClipAmount = gameObject.FindGameObjectWithNameInChilds("primaryClipAmount");
		secondaryBulletsAmount = secondaryClipAmount;
		wait.SetActive(false);

		// Requires an object tagged Player that carries PlayerWeapon. FindGameObjectWithTag
		// returns null when no such object exists, and the next line would then throw.
		var player = GameObject.FindGameObjectWithTag("Player");
		playerWeapon = player.GetComponent<PlayerWeapon>();

		//Hide panel: move it off screen by offset
		transform.localPosition = originalLocalPosition;
		var pos = transform.position;
		transform.position = pos + offset;
	}

	private void Start()
	{
		// Start runs after every Awake, so the child lookups and playerWeapon are already set.
		// showed is still false at this point, so Show starts the slide in.
		SetSecondaryEquippedWeaponIcon();
		SetSecondaryClipAmount();
		wait.SetActive(false);
		ready.SetActive(SecondaryWeaponIsReady());
		Show();
		RegisterListeners();
		// OnWeaponChanged is registered outside RegisterListeners, so calling UnregisterListeners
		// alone leaves it subscribed. OnDestroy removes both.
		EvtBase<EvtDelegate>.Register("OnWeaponChanged", OnEquippedWeaponChanged);
	}

	private void OnEquippedWeaponChanged()
	{
		SetSecondaryEquippedWeaponIcon();
	}

	public void RegisterListeners()
	{
		EvtBase<EvtDelegate<string>>.Register("switchToPrimary", SwitchToPrimary);
		EvtBase<EvtDelegate<string>>.Register("switchToSecondary", SwitchToSecondary);
		EvtBase<EvtDelegate<string>>.Register("switchToOther", SwitchToOther);
		EvtBase<EvtDelegate>.Register("secondaryWeaponCooldownEnd", CooldownEnd);
		EvtBase<EvtDelegate>.Register("SetSecondaryClipAmount", SetSecondaryClipAmount);
	}

	public void UnregisterListeners()
	{
		EvtBase<EvtDelegate<string>>.Unregister("switchToOther", SwitchToOther);
		EvtBase<EvtDelegate<string>>.Unregister("switchToSecondary", SwitchToSecondary);
		EvtBase<EvtDelegate<string>>.Unregister("switchToPrimary", SwitchToPrimary);
		EvtBase<EvtDelegate>.Unregister("secondaryWeaponCooldownEnd", CooldownEnd);
		EvtBase<EvtDelegate>.Unregister("SetSecondaryClipAmount", SetSecondaryClipAmount);
	}

	private void OnDestroy()
	{
		EvtBase<EvtDelegate>.Unregister("OnWeaponChanged", OnEquippedWeaponChanged);
		UnregisterListeners();
	}

	private void Update()
	{
		// The cached counts start at 0, and text is written only when a count differs from the
		// cache. A clip that is already empty at start therefore leaves the label as authored
		// until the count changes.
		int val = playerWeapon.PrimaryWeaponBulletsLeft();
		if (val != primaryBulletsLeft)
		{
			primaryBulletsLeft = val;
			primaryClipAmount.GetComponent<UIText>().text = primaryBulletsLeft.ToString();
		}

		// While InfinityClip is set, InfinityBullets is shown in place of the secondary clip
		// count, and it also drives the wait and ready indicators.
		val = playerWeapon.InfinityClip ? playerWeapon.InfinityBullets : playerWeapon.SecondaryWeaponBulletsLeft();
		if (val != secondaryBulletsLeft)
		{
			secondaryBulletsLeft = val;
			secondaryBulletsAmount.GetComponent<UIText>().text = secondaryBulletsLeft.ToString();
			// After a change, wait and ready are always opposite: 0 or fewer bullets shows wait,
			// and 1 or more shows ready.
			wait.SetActive(val <= 0);
			ready.SetActive(val > 0);
		}
	}

	private void SwitchToSecondary(string weapon)
	{
		secondary = true;
		ready.SetActive(false);
		SetSecondaryClipAmount();
		Hide();
	}

	private void SwitchToPrimary(string weapon)
	{
		SetPrimaryEquippedWeaponIcon(weapon);
		// secondary still holds the previous state here, so the wait label is considered only when
		// switching back from the secondary weapon.
		if (SecondaryWeaponIsReady() && secondary)
		{
			ShowWaitLabel();
		}
		secondary = false;
		SetSecondaryClipAmount();
		Show();
	}

	private void SwitchToOther(string weapon)
	{
		if (SecondaryWeaponIsReady() && secondary)
		{
			ShowWaitLabel();
		}
		secondary = false;
		SetSecondaryClipAmount();
		Hide();
	}

	private void CooldownEnd()
	{
		HideWaitLabel();
		ready.SetActive(true);
	}

	private void SetSecondaryClipAmount()
	{
	}

	private void SetSecondaryEquippedWeaponIcon()
	{
		// This is the same key as GameConsts.SLOT_WEAPON. Only an icon whose object name exactly
		// matches the stored item name stays active.
		var equippedWeapon = PersistentDataAccessors.GetEquippedItemInSlot ("weapon");
		var icons = leftWeaponIcons.GetComponent<BehaviorArray>().array;
        foreach (var icon in icons)
		{
			icon.SetActive(icon.name == equippedWeapon);
		}
        NGUIHelpers.RefreshPanelForGameObject(leftWeaponIcons);
	}

	private void SetPrimaryEquippedWeaponIcon(string weapon)
	{
		var icons = rightWeaponIcons.GetComponent<BehaviorArray>().array;
		foreach (var icon in icons)
		{
			icon.SetActive(icon.name == weapon);
		}
        NGUIHelpers.RefreshPanelForGameObject(leftWeaponIcons);
	}

	/// <summary>
	/// Returns false when the slot is null or empty or when playerWeapon is missing. Otherwise it
	/// returns true only if at least one secondary bullet is left.
	/// </summary>
	private bool SecondaryWeaponIsReady()
	{
		var equippedWeapon = PersistentDataAccessors.GetEquippedItemInSlot("weapon");
		if (string.IsNullOrEmpty(equippedWeapon)) return false;
		return (playerWeapon != null && playerWeapon.SecondaryWeaponBulletsLeft() > 0);
	}

	private void Show()
	{
		// A show or hide asked for while a slide is still running is kept and applied when the
		// slide ends.
		wantShown = true;
		if (showed || currentAction != null) return;
		// Example: Hide is called during a slide-in. It sets wantShown to false and returns. When
		// the slide ends, the callback sets showed to true, sees that wantShown is false and
		// starts Hide.
		currentAction = new UnityHelpers.Sequence(
			new UnityHelpers.EaseExponentialOut(new UnityHelpers.MoveLocalTo(originalLocalPosition, showDuration)),
			new UnityHelpers.Call(() =>
			{
				currentAction = null;
				showed = true;
				if (!wantShown) Hide();
			})
		);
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

	private void ShowWaitLabel()
	{
		if (waitAnim != null)
		{
			waitAnim.Abort();
		}
		// Whatever the caller checked, wait becomes visible only when the secondary clip is empty.
		wait.SetActive(playerWeapon.SecondaryWeaponBulletsLeft() == 0);
	}

	private void HideWaitLabel()
	{
		if (waitAnim != null)
		{
			waitAnim.Abort();
		}
		waitAnim = null;
		wait.SetActive(playerWeapon.SecondaryWeaponBulletsLeft() == 0);
	}
}
