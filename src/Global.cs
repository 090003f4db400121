using System;
using UnityEngine;

/// <summary>
/// The game's state that lives across scenes: the local player and the server settings (both read
/// back from prefs), the level and enemy balance tables, and the choices carried from one scene to
/// the next.
/// </summary>
public class Global {

	/// <summary>
	/// What the player chose on the result screen of a stage; the loader reads it to pick the next
	/// scene.
	/// </summary>
	public enum SelectInStageResult
	{
		SelectInStageResult_None,
		SelectInStageResult_Failed_Menu,
		SelectInStageResult_Failed_Retry,
		SelectInStageResult_Success_Menu,
		SelectInStageResult_Success_Next
	}

	/// <summary>
	/// How the last stage ended.
	/// </summary>
	public enum BattleResultInStage
	{
		BattleResultInStage_None,
		BattleResultInStage_Success,
		BattleResultInStage_Failed,
		BattleResultInStage_ManualExit
	}

	private static Global instance;

	public static Global Instance {
		get {
			if (instance == null)
			{
				instance = new Global();
			}
			return instance;
		}
	}

	public Player LocalPlayer;
	public GunMisc LocalMisc;
	public LevelCMgr levelManager;
	public EnemyBalance enemyBalance;

	public GameConsts.ControlType controlType = GameConsts.ControlType.CTRL_TYPE_UNKNOWN;

	/// <summary>
	/// Transport and data check codes stamped into each request; empty until the game is given
	/// codes.
	/// </summary>
	public string GameTCode = string.Empty;
	public string GameVCode = string.Empty;

	public SelectInStageResult selectResultInStage = SelectInStageResult.SelectInStageResult_None;
	public BattleResultInStage battleResultInStage = BattleResultInStage.BattleResultInStage_None;

	/// <summary>
	/// The notice has been shown in this session.
	/// </summary>
	public bool hasShowMessage = false;

	/// <summary>
	/// Loading background picked last, kept so the next loading screen shows the same one.
	/// </summary>
	public int LoadingBkIndex = 0;

	private Global()
	{
		// A missing or unreadable save starts a new profile.
		LocalPlayer = Player.Load();
		if (LocalPlayer == null)
		{
			LocalPlayer = new Player();
			LocalPlayer.InstalledTime = DateTime.Now;
		}

		LocalMisc = GunMisc.Load();
		if (LocalMisc == null)
		{
			LocalMisc = new GunMisc();
		}

		levelManager = new LevelCMgr();
		if (!levelManager.init())
		{
			Debug.LogError("Global: level config failed to load.");
		}

		enemyBalance = new EnemyBalance();
		if (!enemyBalance.Init())
		{
			Debug.LogError("Global: enemy balance failed to load.");
		}
	}

	/// <summary>
	/// Makes levelID the current level and scales the enemies for it, before its scene loads.
	/// </summary>
	public void onEnterLevel(int levelID)
	{
		selectResultInStage = SelectInStageResult.SelectInStageResult_None;
		battleResultInStage = BattleResultInStage.BattleResultInStage_None;
		levelManager.setCurrentLevel(levelID);
		enemyBalance.resetValue();
	}
}
