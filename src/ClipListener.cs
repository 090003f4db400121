/*
 * Keeps a gear UI element in line with saved data: the clip count label, a two-child "plus"
 * indicator, and which weapon icon is shown. It refreshes on enable, on the "OnWeaponChanged"
 * event (registered in Start, unregistered in OnDestroy), and every frame when onUpdate is set.
 * The last count and the last weapon key are cached so unchanged values cause no UI writes. When
 * gearPanel is set, clicking this object asks the gear panel for clipTabIndex and the clip's item.
 */
using UnityEngine;

public class ClipListener : MonoBehaviour
{
    public GearItem clip;
    public BehaviorArray weaponItems;
    public UIText clipLabel;
    public int clipTabIndex;
    public GearLogic gearPanel;
    public bool onUpdate;
    /// <summary>
    /// -1 makes the first refresh write the label for any non-negative amount.
    /// </summary>
    private int previousClipLabel = -1;
    private string previousKey = string.Empty;
    public Transform PlusManager;

    void Awake()
    {
        if ( gearPanel != null )
        {
            // The handler only stores requests on the gear panel. It sets GearCategory.dontReroll
            // before doing so.
            UIButtonDelegate del = gameObject.SafeComponent<UIButtonDelegate>();
            del.onClickHandler = () =>
            {
                GearCategory.dontReroll = true;
                gearPanel.requestTabIndex = clipTabIndex;
                gearPanel.requestItem = clip.itemKey;
            };
        }
    }

    void OnEnable()
    {
        UpdateClipLabel();
        UpdateWeaponIcon();
        PlusShow();
    }

    void Start()
    {
        UpdateWeaponIcon();

        EvtBase<EvtDelegate>.Register("OnWeaponChanged", OnWeaponChanged);
    }

    public void OnDestroy()
    {
        EvtBase<EvtDelegate>.Unregister("OnWeaponChanged", OnWeaponChanged);
    }

    void Update()
    {
        if ( onUpdate )
        {
            UpdateClipLabel();
            UpdateWeaponIcon();
        }
    }

    void OnWeaponChanged()
    {
        UpdateClipLabel();
        UpdateWeaponIcon();
    }

    void UpdateClipLabel()
    {
        if ( clipLabel != null
          && clip != null )
        {
            int amount = PersistentDataAccessors.AmountOfItem(clip);
            if (amount != previousClipLabel)
            {
                // For example, an amount of 3 shows as "3#". The plus indicator is recomputed only
                // when the count changes.
                clipLabel.text = amount + "#";
                previousClipLabel = amount;
                PlusShow();
            }
        }
    }

    void PlusShow()
    {
        int amount = PersistentDataAccessors.AmountOfItem(clip);
        if (PlusManager != null)
        {
            // With fewer than 5 clips, child 1 is shown and child 0 is hidden; with 5 or more it
            // is the reverse. For example, 4 clips shows child 1. PlusManager needs at least two
            // children.
            if (amount < 5)
            {
                PlusManager.GetChild(0).gameObject.SetActive(false);
                PlusManager.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                PlusManager.GetChild(0).gameObject.SetActive(true);
                PlusManager.GetChild(1).gameObject.SetActive(false);
            }
        }
        else
        {
            Debug.LogError("PlusManagerIs null ! " + gameObject.name);
        }
    }

    void UpdateWeaponIcon()
    {
        if ( weaponItems != null ){
            string key = PersistentDataAccessors.GetEquippedItemInSlot("weapon");
            // The cached key skips the loop while the equipped weapon is unchanged. Only the child
            // whose name equals the key stays active, and a key that matches no name hides them
            // all.
            if ( key != previousKey )
            {
                previousKey = key;
                foreach ( var item in weaponItems.array ){
                    item.SetActive(item.name == key);
                }
            }
        }
    }
}
