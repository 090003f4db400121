/*
 * Drives the screen shown before play starts. OnEnable sets the global control type and shows only
 * the matching prepare object and tip. Start picks gyro or swipe mode from user preferences; gyro
 * shows a look-up prompt and waits for the "TutorialPlayerLooksUp" event before offering tap to
 * play. OnClick hides the screen through PlayerManager, unloads the sprite textures and destroys
 * this object. A "controlsTypeChanged" event switches modes while the screen is open.
 */
using UnityEngine;

public class PrepareToPlay : MonoBehaviour
{
	public GameObject lookUp;
	public Transform playerBody;
	public GameObject tapToPlay;

	private ControlsType currentControlsType;
	/// <summary>
	/// Blocks OnClick while the gyro look-up step is pending. It is cleared by the look-up event or
	/// by switching to swipe.
	/// </summary>
	private bool waitForLookUp = true;

    public GameObject gyroBackground;
    public GameObject swipeBackground;
    public GameObject okBackground;

    public GameObject prepareJoystick;
    public GameObject prepareRemote;
    public GameObject prepareGun;

    public UILabel labelTipJoystick;
    public UILabel labelTipRemote;
    public UILabel labelTipGun;

    public void Awake()
    {
    }

    public UITexture[] sprites = new UITexture[4];

	public void OnEnable()
	{
        // The control type is set to remote before the checks, so of the three pairs only the
        // remote prepare object and tip end up active. A pair is skipped if either of its
        // references is unset.
        Global.Instance.controlType = GameConsts.ControlType.CTRL_TYPE_REMOTE;

        if (prepareJoystick && labelTipJoystick)
        {
            prepareJoystick.SetActive(Global.Instance.controlType == GameConsts.ControlType.CTRL_TYPE_JOYSTICK);
            labelTipJoystick.gameObject.SetActive(Global.Instance.controlType == GameConsts.ControlType.CTRL_TYPE_JOYSTICK);
        }
        if (prepareRemote && labelTipRemote)
        {
            prepareRemote.SetActive(Global.Instance.controlType == GameConsts.ControlType.CTRL_TYPE_REMOTE);
            labelTipRemote.gameObject.SetActive(Global.Instance.controlType == GameConsts.ControlType.CTRL_TYPE_REMOTE);
        }
        if (prepareGun && labelTipGun)
        {
            prepareGun.SetActive(Global.Instance.controlType == GameConsts.ControlType.CTRL_TYPE_GUN);
            labelTipGun.gameObject.SetActive(Global.Instance.controlType == GameConsts.ControlType.CTRL_TYPE_GUN);
        }


        Evt.Register("controlsTypeChanged", OnControlTypeChanged);

        UIKeyboardCtrlManager.selectDefaultButton(0.1f);
    }

    public void OnDisable()
    {
        UIKeyboardCtrlManager.hideUIPointer();

        Evt.Unregister("controlsTypeChanged", OnControlTypeChanged);
    }

	public void Start()
	{
		if (UserPreferences.currentControlsType == ControlsType.GYRO)
		{
			currentControlsType = ControlsType.GYRO;
			var cameraController = UnityHelpers.MonoSingleton<PlayerManager>.instance.playerHealth.GetComponent<CameraController>();
			// Without a CameraController the look-up event is never registered, so waitForLookUp
			// stays true and OnClick keeps returning early.
			if (cameraController != null)
			{
				cameraController.SetVerticalOffset(25);

				Evt.Register("TutorialPlayerLooksUp", PlayerIsLookingUp);
				cameraController.MonitorLooksUp();
			}

			lookUp.SetActive(true);
			tapToPlay.SetActive(false);
		}
		else
		{
			currentControlsType = ControlsType.SWIPE;

			waitForLookUp = false;

			lookUp.SetActive(false);
			tapToPlay.SetActive(true);
		}
	}

	void PlayerIsLookingUp()
	{
		Evt.Unregister("TutorialPlayerLooksUp", PlayerIsLookingUp);

		var cameraController = UnityHelpers.MonoSingleton<PlayerManager>.instance.playerHealth.GetComponent<CameraController>();
		if (cameraController != null)
		{
			cameraController.FinishMonitorLooksUp();
		}

		waitForLookUp = false;
		
		lookUp.SetActive(false);
        // okBackground appears only in gyro mode, once the look-up step is passed.
        okBackground.SetActive(UserPreferences.currentControlsType == ControlsType.GYRO);
        tapToPlay.SetActive(true);
	}

	public void OnClick()
	{
		if (UnityHelpers.MonoSingleton<PlayerManager>.instance.PlayerInited == false)
		{
			return;
		}

		if (waitForLookUp == true)
		{
			return;
		}

		// Unregisters again before destruction, because the handler belongs to this instance.
		Evt.Unregister("TutorialPlayerLooksUp", PlayerIsLookingUp);
		
		LevelCfgInfo curLevelCfg = Global.Instance.levelManager.getCurLevelInfo();
		// A level with a non-empty startInstruct closes through the instruction path instead of
		// going straight to play.
		if (curLevelCfg != null && curLevelCfg.startInstruct != string.Empty)
		{	
			UnityHelpers.MonoSingleton<PlayerManager>.instance.hidePrepareToInstruct();
		}
		else
		{	
			UnityHelpers.MonoSingleton<PlayerManager>.instance.HidePrepareToPlay();	
		}

		foreach (var sprite in sprites)
		{
			// The texture is detached from the sprite before Resources.UnloadAsset, so the sprite
			// doesn't keep pointing at the unloaded asset.
			var temp = sprite.mainTexture;
            sprite.mainTexture = null;
            Resources.UnloadAsset(temp);
        }
		Destroy(gameObject);
	}

	private void OnControlTypeChanged()
	{
		// Acts only on a real change. Unregistering first keeps a switch back to gyro from adding
		// a second subscription.
		if (currentControlsType != UserPreferences.currentControlsType)
		{
			Evt.Unregister("TutorialPlayerLooksUp", PlayerIsLookingUp);

			if (UserPreferences.currentControlsType == ControlsType.GYRO)
			{
				currentControlsType = ControlsType.GYRO;
				var cameraController = UnityHelpers.MonoSingleton<PlayerManager>.instance.playerHealth.GetComponent<CameraController>();
				if (cameraController != null)
				{
					cameraController.SetVerticalOffset(25);
					
					Evt.Register("TutorialPlayerLooksUp", PlayerIsLookingUp);
					cameraController.MonitorLooksUp();
				}
			
				// Entering gyro mode again restores the wait, even if the player looked up
				// earlier.
				waitForLookUp = true;

                okBackground.SetActive(false);
                swipeBackground.SetActive(false);
                gyroBackground.SetActive(true);

				lookUp.SetActive(true);
				tapToPlay.SetActive(false);
			}
			else
			{
				currentControlsType = ControlsType.SWIPE;

				waitForLookUp = false;

                okBackground.SetActive(false);
                gyroBackground.SetActive(false);
                swipeBackground.SetActive(true);

				lookUp.SetActive(false);
				tapToPlay.SetActive(true);
			}
		}
	}


}
