/*
 * Maps a three-step quality choice onto the project's Unity quality levels and the scene objects
 * that depend on it. Index 0 is the highest step and 2 the lowest. The Unity level is the position
 * of "AndroidFullAA" plus a per-step offset, plus one when antialiasing is off. Each apply runs
 * after a short delay and also sets resolution, skyboxes, water and camera far distance from
 * per-step tables. A change to antialiasing makes the app quit, so quality steps that need a
 * different antialiasing state ask for confirmation first.
 */
using UnityEngine;

public class QualityController : UnityEngine.MonoBehaviour
{
	private const int qualityLevels = 3;

	public UIToggle antialiasingCheckbox;

	public CameraQualitySetter[] camerasToUpdate;

	public UnityEngine.GameObject[] skyboxHigh;

	public UnityEngine.GameObject[] skyboxLow;

	public UnityEngine.GameObject waterHigh;

	public InfoPanel okCancelPanel;

	public InfoPanel operationInProgress;

	public UIText qualityName;

	private bool antialiasing = true;

	private readonly bool[] antialiasingForLevel = new bool[]
	{
		true,
		true,
		false
	};

	private readonly bool[] cameraFarForLevel = new bool[]
	{
		true,
		false,
		false
	};

	private bool firstUpdate = true;

	private bool fullRes = true;

	private readonly bool[] fullResForName = new bool[]
	{
		true,
		true,
		false
	};

	private readonly bool[] highSkyboxForLevel = new bool[]
	{
		true,
		false,
		false
	};

	/// <summary>
	/// This field is static and set only on the first Awake, so the reduced resolution is always
	/// computed from the native size and never from an already reduced one.
	/// </summary>
	private static int height;

	private int quality;

	/// <summary>
	/// These are offsets from startingQualityNumber and sit two apart, because each step has an
	/// antialiased level with a non-antialiased level right above it.
	/// </summary>
	private readonly int[] qualityLevelForName = new int[]
	{
		0,
		2,
		4
	};

	private readonly string[] qualityNames = new string[]
	{
		"LOW",
		"MEDIUM",
		"HIGH"
	};

	private int startingQualityNumber;

	/// <summary>
	/// If no Unity quality level has this name, startingQualityNumber stays 0.
	/// </summary>
	private readonly string startingQualityLevel = "AndroidFullAA";

	private readonly bool[] waterForLevel = new bool[]
	{
		true,
		false,
		false
	};

	private static int width;

	public QualityController()
	{
	}

	private void Awake()
	{
		if (width == 0 && height == 0)
		{
			width = UnityEngine.Screen.width;
			height = UnityEngine.Screen.height;
		}
		// The antialiasing flag comes from the active Unity quality level, not from saved prefs.
		this.antialiasing = (UnityEngine.QualitySettings.antiAliasing > 0);
		if (this.antialiasingCheckbox != null)
		{
			this.antialiasingCheckbox.startsActive = this.antialiasing;
			this.antialiasingCheckbox.value = this.antialiasing;
			EventDelegate.Add(this.antialiasingCheckbox.onChange, new EventDelegate.Callback(this.SwitchAntialiasing));
		}
		int levelIndex = 0;
		string[] names = UnityEngine.QualitySettings.names;
		// If the name appears more than once, the last match wins.
		for (int i = 0; i < names.Length; i++)
		{
			string levelName = names[i];
			if (levelName == this.startingQualityLevel)
			{
				this.startingQualityNumber = levelIndex;
			}
			levelIndex++;
		}

		// With no saved value, step 0 is used. The display index 3 - quality - 1 maps 0 to HIGH, 1
		// to MEDIUM and 2 to LOW.
		this.quality = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("QUALITY_SETTING", 0);
		if (this.qualityName != null)
		{
			this.qualityName.text = Localization.Get(this.qualityNames[3 - this.quality - 1]);
		}
		this.SetQuality();
	}

	private void Start()
	{
		if (this.operationInProgress == null && UIManager.Instance != null)
		{
			this.operationInProgress = UIManager.Instance.operationInProgress;
		}
		if (this.okCancelPanel == null && UIManager.Instance != null)
		{
			this.okCancelPanel = UIManager.Instance.okCancelPanel;
		}
	}

	public void SwitchAntialiasing()
	{
		DDebug.LogWarning("ON CHANGE!");
		bool current = UIToggle.current.value;
		this.SetAntialiasing(current);
	}

	private void SetAntialiasing(bool current)
	{
		// Passing the current value does nothing. A real change reapplies the level and quits the
		// app 0.1 seconds later.
		if (current != this.antialiasing)
		{
			this.antialiasing = current;
		}
		else
		{
			return;
		}
		this.SetQuality();
		UnityHelpers.Delayed.Call(0.1f, delegate ()
		{
			UnityEngine.Application.Quit();
		}, null);
	}

	private void SetQuality()
	{
		if (this.operationInProgress != null)
		{
			this.operationInProgress.ShowPanel();
		}
		// The work runs after a 0.1 second delay, with the progress panel shown in the meantime
		// and hidden at the end.
		UnityHelpers.Delayed.Call(0.1f, delegate ()
		{
			// For example, start index 3 with MEDIUM (quality 1) and antialiasing off gives level
			// 3 + 2 + 1 = 6.
			UnityEngine.QualitySettings.SetQualityLevel(this.startingQualityNumber + this.qualityLevelForName[this.quality] + ((!this.antialiasing) ? 1 : 0), true);
			if (this.qualityName != null)
			{
				this.qualityName.text = Localization.Get(this.qualityNames[3 - this.quality - 1]);
			}

			bool wantFullRes = this.fullResForName[this.quality];
			// SetResolution runs only when the full-resolution flag actually flips.
			if (wantFullRes != this.fullRes)
			{
				this.fullRes = wantFullRes;
				this.SetResQuality();
			}
			this.SetSkyboxQuality();
			this.SetWaterQuality();
			this.SetCameraFarQuality();
			DDebug.LogWarning(string.Concat(new object[]
		{
			"QUALITY = ",
			this.quality,
			" FULL = ",
			this.fullRes,
			" AA = ",
			this.antialiasing
		}));
			if (this.operationInProgress != null)
			{
				this.operationInProgress.HidePanel();
			}
		}, base.gameObject);
	}

	private void SetResQuality()
	{
		if (this.fullRes)
		{
			UnityEngine.Screen.SetResolution(width, height, true);
		}
		else
		{
			// Reduced mode uses two thirds of the stored size, so 1920x1080 becomes 1280x720.
			UnityEngine.Screen.SetResolution(UnityEngine.Mathf.RoundToInt((float)width * 0.6666667f), UnityEngine.Mathf.RoundToInt((float)height * 0.6666667f), true);
		}
	}

	private void SetSkyboxQuality()
	{
		bool useHighSkybox = this.highSkyboxForLevel[this.quality];
		if (this.skyboxHigh != null)
		{
			GameObject[] highSkyboxes = this.skyboxHigh;
			for (int i = 0; i < highSkyboxes.Length; i++)
			{
				GameObject highSkybox = highSkyboxes[i];
				if (highSkybox != null)
				{
					highSkybox.SetActive(useHighSkybox);
				}
			}
		}
		if (this.skyboxLow != null)
		{
			GameObject[] lowSkyboxes = this.skyboxLow;
			for (int j = 0; j < lowSkyboxes.Length; j++)
			{
				GameObject lowSkybox = lowSkyboxes[j];
				if (lowSkybox != null)
				{
					lowSkybox.SetActive(!useHighSkybox);
				}
			}
		}
	}

	private void SetWaterQuality()
	{
		if (this.waterHigh != null)
		{
			this.waterHigh.SetActive(this.waterForLevel[this.quality]);
		}
	}

	private void SetCameraFarQuality()
	{
		// Sets the shared far-distance flag, then asks each listed camera setter to refresh.
		QualityManager.instance.SetHighCameraFar(this.cameraFarForLevel[this.quality]);
		if (this.camerasToUpdate != null)
		{
			CameraQualitySetter[] cameraSetters = this.camerasToUpdate;
			for (int i = 0; i < cameraSetters.Length; i++)
			{
				CameraQualitySetter cameraQualitySetter = cameraSetters[i];
				cameraQualitySetter.Refresh();
			}
		}
	}

	public void IncreaseQuality()
	{
		if (this.quality > 0)
		{
			this.quality--;
			// When the new step needs a different antialiasing state, the change waits on a
			// confirm panel. Confirm toggles antialiasing, which reapplies and quits, while cancel
			// restores the previous step and reapplies it.
			if (this.antialiasing != this.antialiasingForLevel[this.quality])
			{
				this.okCancelPanel.onConfirmClick = delegate (UnityEngine.GameObject g)
				{
					this.SetAntialiasing(!this.antialiasing);
				};
				this.okCancelPanel.onCancelClick = delegate (UnityEngine.GameObject g)
				{
					this.quality++;
					this.SetQuality();
				};
				this.okCancelPanel.message.text = Localization.Get("key0198");
				this.okCancelPanel.ShowPanel();
			}
			else
			{
				this.SetQuality();
			}
			// The new step is saved at once, before the player answers the panel.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("QUALITY_SETTING", this.quality);
		}
	}

	public void DecreaseQuality()
	{
		// The step is incremented first and backed out at 3, so at LOW (2) the call changes and
		// saves nothing.
		this.quality++;
		if (this.quality == 3)
		{
			this.quality--;
		}
		else
		{
			if (this.antialiasing != this.antialiasingForLevel[this.quality])
			{
				this.okCancelPanel.onConfirmClick = delegate (UnityEngine.GameObject g)
				{
					this.SetAntialiasing(!this.antialiasing);
				};
				this.okCancelPanel.onCancelClick = delegate (UnityEngine.GameObject g)
				{
					this.quality--;
					this.SetQuality();
				};
				this.okCancelPanel.message.text = Localization.Get("key0199");

				this.okCancelPanel.ShowPanel();
			}
			else
			{
				this.SetQuality();
			}
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("QUALITY_SETTING", this.quality);
		}
	}
}
