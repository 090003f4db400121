/*
 * Runs a guided tutorial that walks the player through buying a weapon, one step at a time, with
 * pointing arrows. Init starts the coroutine only when the saved hk_mp5 value is zero or below.
 * The coroutine alternates between showing a tween or an arrow over a target button and polling
 * IsNext every 0.1 s. GoToNext or doOnClick advance each step by setting IsNext, and the coroutine
 * clears it again before the next wait. While it runs, AddModify.Instance.isLeadPurchase is true,
 * and arrow keys are locked whenever an arrow points at a button.
 */
using System.Collections;


/// <summary>
/// One tutorial target: the button, the object given keyboard focus, and the arrow with its
/// placement offsets.
/// </summary>
[System.Serializable]
public class LeadBtn
{
	public UnityEngine.GameObject BtnObj;
	
	public UnityEngine.GameObject BtnMaskObj;
	
	public float ShowRange;
	
	public UnityEngine.GameObject Arrow;
	
	/// <summary>
	/// Offset from the button to the arrow, added in world space.
	/// </summary>
	public UnityEngine.Vector3 ArrowOffSet;
	
	/// <summary>
	/// Local-space movement of the arrow tween, which runs from twice this offset to once this
	/// offset.
	/// </summary>
	public UnityEngine.Vector3 ArrowTweenSet;
}

public class LeadPurchaseAK47New : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject Mask;
	
	public UnityEngine.Camera UICamera;
	
	public UIPlayTween LeadPurchaseStart;
	
	public UIPlayTween LeadPurchaseEnd;
	
	public LeadBtn OpenWeapon;
	
	public LeadBtn OpenWeapon2;
	
	public LeadBtn BuyAK47;
	
	public LeadBtn ExitLead;
	
	/// <summary>
	/// The step currently pointed at; doOnClick forwards clicks to its button.
	/// </summary>
	private LeadBtn nowObj;
	
	private bool IsNext;
	
	public LeadPurchaseAK47New()
	{
	}
	
	public void Init()
	{
		bool flag = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("hk_mp5") <= 0;
	    if (flag)
		{
			base.StartCoroutine(this.IELeadPurchaseArrow());
		}
	}
	
	public void GoToNext()
	{
		this.IsNext = true;
	}
	
	public void ObjSetActiveFalse(UnityEngine.GameObject obj)
	{
		obj.SetActive(false);
	}
	
	/// <summary>
	/// Places the arrow in world space, then builds the tween around the resulting local position.
	/// For example, an ArrowTweenSet of (0, 20, 0) moves the arrow from 40 units above that point
	/// to 20 units above it.
	/// </summary>
	private void SettingArrow(LeadBtn leadBtn)
	{
		this.nowObj = leadBtn;
		leadBtn.Arrow.SetActive(true);
		leadBtn.Arrow.transform.position = leadBtn.BtnObj.transform.position + leadBtn.ArrowOffSet;
		UnityEngine.Vector3 localPosition = leadBtn.Arrow.transform.localPosition;
		(leadBtn.Arrow.GetComponent<TweenPosition>()).@from = localPosition + 2f * leadBtn.ArrowTweenSet;
		(leadBtn.Arrow.GetComponent<TweenPosition>()).to = localPosition + leadBtn.ArrowTweenSet;
		bool flag = leadBtn.BtnObj != null;
		if (flag)
		{
			UIKeyboardCtrlManager.setSelectButtonDelay(leadBtn.BtnMaskObj, 0f);
		}
	}
	
	private IEnumerator IELeadPurchaseArrow()
	{
		AddModify.Instance.isLeadPurchase = true;
		this.Mask.SetActive(false);
		UIKeyboardCtrlManager.isLockArrowKey = false;
		this.LeadPurchaseStart.Play(true);
		// Each wait polls IsNext every 0.1 s, so a step advances up to 0.1 s after the request.
		for (;;)
		{
			bool flag = this.IsNext;
			if (flag)
			{
				break;
			}
			yield return new UnityEngine.WaitForSeconds(0.1f);
		}
		this.LeadPurchaseStart.Play(false);
		this.IsNext = false;
		this.Mask.SetActive(true);
		// Arrow keys are unlocked while the arrow is placed and locked again once it points at its
		// button.
		UIKeyboardCtrlManager.isLockArrowKey = false;
		// Points at OpenWeapon2 when its button is active in the hierarchy, otherwise at
		// OpenWeapon.
		this.SettingArrow((!this.OpenWeapon2.BtnObj.activeInHierarchy) ? this.OpenWeapon : this.OpenWeapon2);
		UIKeyboardCtrlManager.isLockArrowKey = true;
		for (;;)
		{
			bool flag2 = this.IsNext;
			if (flag2)
			{
				break;
			}
			yield return new UnityEngine.WaitForSeconds(0.1f);
		}
		this.IsNext = false;
		// Hides the finished step's arrow through nowObj, which SettingArrow set.
		this.nowObj.Arrow.SetActive(false);
		this.Mask.SetActive(false);
		UIKeyboardCtrlManager.isLockArrowKey = false;
		this.LeadPurchaseEnd.Play(true);
		UIKeyboardCtrlManager.selectDefaultButton(0.3f);
		for (;;)
		{
			bool flag3 = this.IsNext;
			if (flag3)
			{
				break;
			}
			yield return new UnityEngine.WaitForSeconds(0.1f);
		}
		this.LeadPurchaseEnd.Play(false);
		this.IsNext = false;
		this.Mask.SetActive(true);
		UIKeyboardCtrlManager.isLockArrowKey = false;
		this.SettingArrow(this.BuyAK47);
		UIKeyboardCtrlManager.isLockArrowKey = true;
		for (;;)
		{
			bool flag4 = this.IsNext;
			if (flag4)
			{
				break;
			}
			yield return new UnityEngine.WaitForSeconds(0.1f);
		}
		this.nowObj.Arrow.SetActive(false);
		this.IsNext = false;
		UIKeyboardCtrlManager.isLockArrowKey = false;
		this.SettingArrow(this.ExitLead);
		UIKeyboardCtrlManager.isLockArrowKey = true;
		for (;;)
		{
			bool flag5 = this.IsNext;
			if (flag5)
			{
				break;
			}
			yield return new UnityEngine.WaitForSeconds(0.1f);
		}
		this.nowObj.Arrow.SetActive(false);
		this.IsNext = false;
		this.Mask.SetActive(false);
		UIKeyboardCtrlManager.isLockArrowKey = false;
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
		// The tutorial flag is cleared only after the last step.
		AddModify.Instance.isLeadPurchase = false;
		yield break;
	}
	
	/// <summary>
	/// Once a step has been set, this always advances it, but it sends OnClick to the target button
	/// only when that button is active in the hierarchy.
	/// </summary>
	public void doOnClick()
	{
		bool flag = this.nowObj != null;
		if (flag)
		{
			bool activeInHierarchy = this.nowObj.BtnObj.activeInHierarchy;
			if (activeInHierarchy)
			{
				this.nowObj.BtnObj.SendMessage("OnClick");
			}
			this.IsNext = true;
		}
	}
	
	/// <summary>
	/// Enabling and disabling both reselect a default button after 1 s.
	/// </summary>
	private void OnEnable()
	{
		UIKeyboardCtrlManager.selectDefaultButton(1f);
	}
	
	private void OnDisable()
	{
		UIKeyboardCtrlManager.selectDefaultButton(1f);
	}
}
