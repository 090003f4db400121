/*
 * Scene-wide access point for the gameplay panels and popups, reached through the static Instance.
 * Each show method activates a panel and locks camera input through the CameraController on the
 * same object. The matching hide method or popup callback unlocks it again. Popup methods wrap the
 * caller's success and cancel callbacks so the unlock happens first, followed by the caller's
 * callback when it is not null. The camera controller is looked up in Start, so these methods need
 * Start to have run.
 */
using UnityEngine;
using UnityHelpers;

public class UIManager : MonoBehaviour
{
	public static UIManager Instance 
	{ 
		get;
		private set;
	}
	
	public ArmoryTryPopup armoryTryPopup;
	public AddBulletsPopup addBulletsPopup;
	public ReplenishClipPopup replenishClipPopup;
	public PurchaseClipPopup purchaseClipPopup;

	public GameObject friendName;
	public InfoPanel infoPanel;
	public GameObject inventory;
	public GameObject killed;
	public GameObject killedHostages;
	public InfoPanel okCancelPanel;
	public InfoPanel operationInProgress;
	public GameObject pauseMenu;
	public GameObject prepareToPlay;
	public GameObject revivePanel;
	public GameObject notEnoughEagles;

	private CameraController _cameraController;

	/// <summary>
	/// Makes Instance start as null for the type.
	/// </summary>
	static UIManager()
	{
		UIManager.Instance = null;
	}

	private void Awake()
	{
		// A second UIManager logs an error and stops here. The first one stays as Instance, and
		// the duplicate's own panels are left as they are.
		if (UIManager.Instance != null)
		{
			TestFlightUnity.PassCheckpointWithLogError("Only one of UIManager instance on scene should exists!");
			return;
		}
		
		UIManager.Instance = this;
		
		this.revivePanel.SetActive(false);
		this.pauseMenu.SetActive(false);
		this.inventory.SetActive(false);
	}

	private void Start()
	{
		_cameraController = gameObject.GetComponent<CameraController>();
        DDebug.Log("_cameraController: " + _cameraController);
	}
	
	private void OnDestroy()
	{
		// Only the registered instance clears Instance, so destroying a rejected duplicate leaves
		// it set.
		if (UIManager.Instance == this)
		{
			UIManager.Instance = null;
		}
	}

	/// <summary>
	/// Pending hide for notEnoughEagles; ShowNotEnoughEagles aborts and replaces it.
	/// </summary>
	private UnityHelpers.Action notEnoughAction;
	
	public void ShowRevivePanelKilled()
	{
		this.killed.SetActive(true);
		this.killedHostages.SetActive(false);
		ShowRevivePanel();
	}
	
	public void ShowRevivePanelKilledHostages()
	{
		this.killed.SetActive(false);
		this.killedHostages.SetActive(true);
		ShowRevivePanel();
	}

	void ShowRevivePanel()
	{
		// The method is passed by name as a string, so renaming InternalShowRevivePanel breaks
		// this call without a compile error. Camera input is locked at once, while the panel
		// appears one second later.
		LeanTween.delayedCall(gameObject, 1f, "InternalShowRevivePanel");
		_cameraController.LockUserControlls();
	}

	public void HideRevivePanel()
	{
		this.revivePanel.SetActive(false);
		if(friendName != null)
		{
			this.friendName.SetActive(true);
		}
		_cameraController.UnlockUserControlls();
	}

	public void ShowPauseMenu()
	{
		this.pauseMenu.SetActive(true);
		if(friendName != null)
		{
			this.friendName.SetActive(false);
		}
		_cameraController.LockUserControlls();
	}
	
	public void HidePauseMenu()
	{
		this.pauseMenu.SetActive(false);
		if(friendName != null)
		{
			this.friendName.SetActive(true);
		}
		_cameraController.UnlockUserControlls();
	}

	private void InternalShowRevivePanel()
	{
		if(friendName != null)
		{
			this.friendName.SetActive(false);
		}
		this.revivePanel.SetActive(true);
	}
	
	public void LockUserControlls()
	{
		if(friendName != null)
		{
			this.friendName.SetActive(true);
		}
		_cameraController.LockUserControlls();
	}
	
	public void UnlockUserControlls()
	{
		if(friendName != null)
		{
			this.friendName.SetActive(true);
		}
		_cameraController.UnlockUserControlls();
	}

	public void ShowInventory()
	{
		this.inventory.SetActive(true);
		_cameraController.LockUserControlls();
	}

	public void HideInventory()
	{
		this.inventory.SetActive(false);
		_cameraController.UnlockUserControlls();
	}

	public void ShowPrepareToPlay()
	{
		prepareToPlay.SetActive(true);
	}

	public void HidePrepareToPlay()
	{
		prepareToPlay.SetActive(false);

		// FPS statistics are reset half a second after the panel is hidden; the delayed call is
		// bound to this object.
		Delayed.Call(0.5f, delegate
		{
			FPSCounter.ResetOverallStats();	
		}, gameObject);
	}
	
	public void ShowArmoryTryPanel(WeaponItem weaponItem,EvtDelegate cbSuccess, EvtDelegate cbCancel)
	{
		_cameraController.LockUserControlls();

		// Unlocks before forwarding, so camera input is back by the time cbSuccess runs. A null
		// callback only unlocks.
		EvtDelegate cbSuccessExt = delegate
		{
			_cameraController.UnlockUserControlls();

			if(cbSuccess != null)
			{
				cbSuccess();
			}
		};

		EvtDelegate cbCancelExt = delegate
		{
			_cameraController.UnlockUserControlls();
			
			if(cbCancel != null)
			{
				cbCancel();
			}
		};
		
		this.armoryTryPopup.PushPanel(weaponItem, cbSuccessExt, cbCancelExt);
	}
	
	public void ShowAddBulletsPanel(EvtDelegate cbSuccess, EvtDelegate cbCancel)
	{
		_cameraController.LockUserControlls();
		
		EvtDelegate cbSuccessExt = delegate
		{
			_cameraController.UnlockUserControlls();
			
			if(cbSuccess != null)
			{
				cbSuccess();
			}
		};
		
		EvtDelegate cbCancelExt = delegate
		{
			_cameraController.UnlockUserControlls();
			
			if(cbCancel != null)
			{
				cbCancel();
			}
		};
		
		this.addBulletsPopup.PushPanel(cbSuccessExt, cbCancelExt);
	}

	public void ShowReplenishClipPanel(EvtDelegate cbBoughtClip, EvtDelegate cbBoughtMegaClip, EvtDelegate cbCancel)
	{
		_cameraController.LockUserControlls();
		
		// Each of the three outcomes unlocks camera input once before forwarding to its own
		// callback.
		EvtDelegate cbBoughtClipExt = delegate
		{
			_cameraController.UnlockUserControlls();
			
			if(cbBoughtClip != null)
			{
				cbBoughtClip();
			}
		};
		
		EvtDelegate cbBoughtMegaClipExt = delegate
		{
			_cameraController.UnlockUserControlls();
			
			if(cbBoughtMegaClip != null)
			{
				cbBoughtMegaClip();
			}
		};
		
		EvtDelegate cbCancelExt = delegate
		{
			_cameraController.UnlockUserControlls();
			
			if(cbCancel != null)
			{
				cbCancel();
			}
		};
		
		this.replenishClipPopup.PushPanel(cbBoughtClipExt, cbBoughtMegaClipExt, cbCancelExt);
	}

	public void ShowPurchaseClipPopup(int neededCurrency, bool currencyIsSoft, EvtDelegate cbSuccess, EvtDelegate cbCancel)
	{
		_cameraController.LockUserControlls();
		
		EvtDelegate cbSuccessExt = delegate
		{
			_cameraController.UnlockUserControlls();
			
			if(cbSuccess != null)
			{
				cbSuccess();
			}
		};
		
		EvtDelegate cbCancelExt = delegate
		{
			_cameraController.UnlockUserControlls();
			
			if(cbCancel != null)
			{
				cbCancel();
			}
		};
		
		this.purchaseClipPopup.PushPanel(neededCurrency, currencyIsSoft, cbSuccessExt, cbCancelExt);
	}

	public void ShowNotEnoughEagles()
	{
		// Aborting the pending hide restarts the 0.5 s window, so repeated calls keep the message
		// up until 0.5 s after the last one.
		if (notEnoughAction != null)
		{
			notEnoughAction.Abort();
			notEnoughAction = null;
		}

		notEnoughEagles.SetActive(true);
		notEnoughAction = new UnityHelpers.Sequence(
			new UnityHelpers.DelayTime(0.5f),
			new UnityHelpers.Call(() => {
				notEnoughAction = null;
				notEnoughEagles.SetActive(false);
			})
			);
		notEnoughAction.Start(notEnoughEagles);
	}
	
	public void ResetAll()
	{
		// All PlayerPrefs keys are deleted and saved first. The default currency amounts and the
		// TaskManager reinit follow the wipe.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		UserPreferences.SoftCurrency = UserPreferences.defaultSoftCurrency;
		UserPreferences.HardCurrency = UserPreferences.defaultHardCurrency;

		MonoSingleton<TaskManager>.instance.Reinit();
	}


	/// <summary>
	/// Single entry point to lock or unlock camera input by flag, without touching friendName.
	/// </summary>
	public void setCameraLocked(bool locked)
	{
		if(locked)
		{
			_cameraController.LockUserControlls();
		}
		else
		{
			_cameraController.UnlockUserControlls();
		}
	}
}
