/*
 * Shows a currency amount in a UILabel or a UIText and pulses it when the value changes. When
 * customEvent is empty, Update polls the soft or hard currency in UserPreferences every frame;
 * otherwise, the value comes from the int event named by customEvent, registered in Start. Values
 * that arrive while the object is inactive are stored and applied on enable.
 */
using UnityEngine;
using UnityHelpers;

public class CurrencyListener : MonoBehaviour
{
    public bool soft;

    public string customEvent;

    public bool anim;

    public GameObject icon;

    private UILabel label;

    private UIText text;

    private Vector3 originalScale;

    /// <summary>
    /// Value that arrived while the object was inactive. 0 means nothing is pending, so a pending 0
    /// is not replayed on enable.
    /// </summary>
    private int refreshOnEnable = 0;

    private Action currentAnim;
    
    private Action currentIconAnim;

    private Vector3 originalIconPosition = Vector3.zero;

	private int theValue = -1;
	
	void Start()
	{
		this.label = base.GetComponent<UILabel>();
		this.text = base.GetComponent<UIText>();
		this.originalScale = base.transform.localScale;
		if (this.icon != null)
		{
			this.originalIconPosition = this.icon.transform.localPosition;
		}
		// theValue is still -1 here, so 0 counts as a change and gets written.
		this.UpdateCurrency(0);
		EvtBase<EvtDelegate<int>>.Register(this.customEvent, new EvtDelegate<int>(this.UpdateCurrency));
	}
	
	private void OnEnable()
	{
		if (this.refreshOnEnable > 0)
		{
			this.UpdateCurrency(this.refreshOnEnable);
			this.refreshOnEnable = 0;
		}
	}
	
	private void OnDisable()
	{
	}
	
	private void OnDestroy()
	{
		EvtBase<EvtDelegate<int>>.Unregister(this.customEvent, new EvtDelegate<int>(this.UpdateCurrency));
	}
	
	private void Update()
	{
		string str = (this.label != null) ? this.label.text : this.text.text;
		// Reads back the number on screen each frame, so the change check compares against what is
		// displayed. The text must parse as an integer.
		this.theValue = int.Parse(str);
		if (string.IsNullOrEmpty(this.customEvent))
		{
			if (this.soft)
			{
				this.UpdateCurrency(Mathf.RoundToInt(UserPreferences.SoftCurrency));
			}
			else
			{
				this.UpdateCurrency(Mathf.RoundToInt(UserPreferences.HardCurrency));
			}
		}
	}
	
	private void UpdateCurrency(int newValueInt)
	{
		// Inactive objects defer the update until OnEnable.
		if (!base.gameObject.activeInHierarchy)
		{
			this.refreshOnEnable = newValueInt;
			return;
		}
		if (this.theValue != newValueInt)
		{
			this.theValue = newValueInt;
			if (this.label != null)
			{
				this.label.text = this.theValue.ToString();
			}
			else
			{
				this.text.text = this.theValue.ToString();
			}
			if (this.anim)
			{
				if (this.currentAnim != null)
				{
					this.currentAnim.Abort();
					this.currentAnim = null;
				}
				// The pulse scales to 1.1x in 0.05 s, then eases back over 0.3 s. Both targets
				// come from the scale captured in Start, so aborting a pulse midway still ends at
				// the normal size.
				Vector3 b = this.originalScale * 1.1f;
				this.currentAnim = new Sequence(new FiniteTimeAction[]
				{
					new ScaleTo(b, 0.05f, false),
					new EaseExponentialOut(new ScaleTo(this.originalScale, 0.3f, false)),
					new Call(delegate()
					{
						// Clearing the field when the pulse finishes means the next change has no
						// finished action to abort.
						this.currentAnim = null;
					})
				});
				if (base.gameObject != null && base.gameObject.activeSelf)
				{
					this.currentAnim.Start(base.gameObject);
				}
				if (this.icon != null)
				{
					Vector3 a = this.originalIconPosition;
					a += Vector3.left * 10f;
					if (this.currentIconAnim != null)
					{
						this.currentIconAnim.Abort();
						this.currentIconAnim = null;
					}
					// The icon jumps 10 units left instantly, then eases back to its starting
					// position over 0.3 s.
					this.currentIconAnim = new Sequence(new FiniteTimeAction[]
					{
						new MoveLocalTo(a, 0f, false),
						new EaseExponentialOut(new MoveLocalTo(this.originalIconPosition, 0.3f, false)),
						new Call(delegate()
						{
							this.currentIconAnim = null;
						})
					});
					if (this.icon != null && this.icon.activeSelf)
					{
						this.currentIconAnim.Start(this.icon);
					}
				}
			}
		}
	}
}
