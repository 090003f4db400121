using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>The run: chapter configs, the special weapon, wave completion and config rows.</summary>
public class RunTests : EngineTest
{
	[Fact]
	public void ChapterModeLoadsChaptersLevelsAndModules()
	{
		LevelCMgr levels = new LevelCMgr();
		Xunit.Assert.True(levels.init());

		Xunit.Assert.Equal(2, levels.getChapterCount());
		Xunit.Assert.Equal(3, levels.getChapterCfgInfo(1).levelCfgTables.Count);
		Xunit.Assert.Equal(2, levels.getChapterIDByLevel(4));
		LevelCfgInfo first = levels.getLevelCfgInfo(1);
		Xunit.Assert.Equal("level_1_start", first.startInstruct);
		Xunit.Assert.Equal(3, first.taskIDList.Count);
		Xunit.Assert.Equal(1, first.getBalanceLevel("soldier"));

		// The first level starts unlocked, the rest locked, and the states are kept in prefs.
		Xunit.Assert.Equal(GameConsts.LevelState.ELS_UNLOCK, levels.getLevelState(1));
		Xunit.Assert.Equal(GameConsts.LevelState.ELS_LOCK, levels.getLevelState(2));

		levels.setCurrentLevel(1);
		Xunit.Assert.Equal(new[] { "street_start", "street_1", "street_2" }, levels.getCurLevelModule());
		Xunit.Assert.Equal(1, ObscuredPrefs.GetInt(GameConsts.CURRENT_LEVEL));
	}

	[Fact]
	public void LevelRowThatDoesNotParseEndsTheLoadButKeepsEarlierRows()
	{
		string root = Path.Combine(dataPath, "Resources");
		Directory.CreateDirectory(Path.Combine(root, "Configs", "level"));
		File.WriteAllText(Path.Combine(root, "Configs", "level", "level_cfg.xml"),
			"<levels>" +
			"<level id=\"1\" start_instruct=\"\" end_instruct=\"\" module_cfg=\"a\" wave_count=\"2\" mission_cfg=\"M1\"><tasks/></level>" +
			"<level id=\"2\" start_instruct=\"\" end_instruct=\"\" module_cfg=\"b\" wave_count=\"many\" mission_cfg=\"M2\"><tasks/></level>" +
			"<level id=\"3\" start_instruct=\"\" end_instruct=\"\" module_cfg=\"c\" wave_count=\"4\" mission_cfg=\"M3\"><tasks/></level>" +
			"</levels>");
		foreach (string name in new[] { "chapter_cfg", "level_module_cfg", "level_misc_cfg" })
			File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "Configs", "level", name + ".xml"), Path.Combine(root, "Configs", "level", name + ".xml"));
		Environment.SetEnvironmentVariable("RESOURCES_PATH", root);
		try
		{
			LevelCMgr levels = new LevelCMgr();
			Xunit.Assert.True(levels.init());
			Xunit.Assert.Equal(1, levels.getMaxLevelCount());
			Xunit.Assert.Equal(2, levels.getLevelCfgInfo(1).waveCount);
			Xunit.Assert.Null(levels.getLevelCfgInfo(3));
		}
		finally
		{
			Environment.SetEnvironmentVariable("RESOURCES_PATH", null);
		}
	}

	[Fact]
	public void EnemyBalanceScalesByLevelFromItsTable()
	{
		EnemyBalance balance = new EnemyBalance();
		Xunit.Assert.True(balance.Init());
		// Without a current level the default is doubled.
		Xunit.Assert.Equal(20f, balance.GetEnemyHp("soldier", 10f));
		Xunit.Assert.Equal(15f, balance.EnemyBalanceTable["soldier_helmet"].baseHP);
	}

	[Fact]
	public void InstructStepsFollowEachOther()
	{
		InstructMgr instruct = new InstructMgr();
		Xunit.Assert.True(instruct.init());
		instruct.startInstruct("level_1_start");
		InstructCfgInfo step = instruct.getCurrentInsturctInfo();
		Xunit.Assert.Equal("Commander", step.title);
		Xunit.Assert.Equal(new Vector3(-200, 40, 0), step.headList[0].center);
		Xunit.Assert.True(instruct.nextInstruct());
		Xunit.Assert.False(instruct.nextInstruct());
		instruct.startInstruct("no_such_instruct");
		Xunit.Assert.Null(instruct.getCurrentInsturctInfo());
	}

	[Fact]
	public void MinigunFiresOnlyOnceSpunUpAndStopsWhenHidden()
	{
		GameObject minigun = new GameObject("minigun");
		MinigunController controller = minigun.AddComponent<MinigunController>();
		controller.minigunCanon = new GameObject("minigun_rotate").transform;
		controller.TimeToMaxSpeed = 0.5f;

		controller.OnShootingStart();
		EngineLoop.Frames(5);
		Xunit.Assert.False(controller.SpeedIsMax);
		EngineLoop.Frames(15);
		Xunit.Assert.True(controller.SpeedIsMax);
		Xunit.Assert.NotEqual(Quaternion.identity, controller.minigunCanon.localRotation);

		controller.OnWeaponHide();
		Xunit.Assert.False(controller.SpeedIsMax);
	}

	[Fact]
	public void WaveIsNotDoneWhileAGrenadeFlies()
	{
		EnemyWave wave = ScriptableObject.CreateInstance<EnemyWave>();
		wave.spawns = new System.Collections.Generic.List<Spawn>();
		Xunit.Assert.True(wave.IsWaveDone());

		GrenadeExplosion grenade = new GameObject("grenade").AddComponent<GrenadeExplosion>();
		grenade.wave = wave;
		grenade.StartCounting();
		Xunit.Assert.False(wave.IsWaveDone());

		// Shot down by the player: it explodes once, is gone at the end of the frame, and the wave may end.
		grenade.StartExplosion();
		grenade.StartExplosion();
		EngineLoop.Frame();
		Xunit.Assert.True(wave.IsWaveDone());
	}
}
