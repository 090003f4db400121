using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace GunTests;

using Assert = Xunit.Assert;

/// <summary>The run: chapter configs, the special weapon, wave completion and config rows.</summary>
public class RunTests : EngineTest
{
	[Fact]
	public void WeaponFiresEmptiesReloadsAndSwitches()
	{
		RunScene scene = new RunScene();
		scene.Play();
		PlayerWeapon weapon = scene.weapon;
		// With bullets in it, the bought weapon in the slot is taken out first.
		EngineLoop.Frames(10);
		Assert.Equal("ak-47", weapon.CurrentWeapon.itemKey);
		Assert.True(weapon.IsCurrentWeaponSecondary());

		weapon.ShootStart();
		EngineLoop.Frames(4);
		Assert.InRange(weapon.CurrentWeaponBulletsLeft(), 1, 3);
		// Its clip empties and the pistol comes back.
		Assert.True(RunScene.RunUntil(() => weapon.CurrentWeapon.itemKey == "desert_eagle"));
		Assert.Equal(0, weapon.SecondaryWeaponBulletsLeft());
		// The pistol fires its clip out and reloads by itself.
		Assert.True(RunScene.RunUntil(() => weapon.CurrentWeaponBulletsLeft() == 0));
		weapon.ShootStop();
		Assert.True(RunScene.RunUntil(() => weapon.CurrentWeaponBulletsLeft() == 3, 30));
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void ChapterModeLoadsChaptersLevelsAndModules()
	{
		LevelCMgr levels = new LevelCMgr();
		Assert.True(levels.init());

		Assert.Equal(2, levels.getChapterCount());
		Assert.Equal(3, levels.getChapterCfgInfo(1).levelCfgTables.Count);
		Assert.Equal(2, levels.getChapterIDByLevel(4));
		LevelCfgInfo first = levels.getLevelCfgInfo(1);
		Assert.Equal("level_1_start", first.startInstruct);
		Assert.Equal(3, first.taskIDList.Count);
		Assert.Equal(1, first.getBalanceLevel("soldier"));

		// The first level starts unlocked, the rest locked, and the states are kept in prefs.
		Assert.Equal(GameConsts.LevelState.ELS_UNLOCK, levels.getLevelState(1));
		Assert.Equal(GameConsts.LevelState.ELS_LOCK, levels.getLevelState(2));

		levels.setCurrentLevel(1);
		Assert.Equal(new[] { "street_start", "street_1", "street_2" }, levels.getCurLevelModule());
		Assert.Equal(1, ObscuredPrefs.GetInt(GameConsts.CURRENT_LEVEL));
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
			Assert.True(levels.init());
			Assert.Equal(1, levels.getMaxLevelCount());
			Assert.Equal(2, levels.getLevelCfgInfo(1).waveCount);
			Assert.Null(levels.getLevelCfgInfo(3));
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
		Assert.True(balance.Init());
		// Without a current level the default is doubled.
		Assert.Equal(20f, balance.GetEnemyHp("soldier", 10f));
		Assert.Equal(15f, balance.EnemyBalanceTable["soldier_helmet"].baseHP);
	}

	[Fact]
	public void InstructStepsFollowEachOther()
	{
		InstructMgr instruct = new InstructMgr();
		Assert.True(instruct.init());
		instruct.startInstruct("level_1_start");
		InstructCfgInfo step = instruct.getCurrentInsturctInfo();
		Assert.Equal("Commander", step.title);
		Assert.Equal(new Vector3(-200, 40, 0), step.headList[0].center);
		Assert.True(instruct.nextInstruct());
		Assert.False(instruct.nextInstruct());
		instruct.startInstruct("no_such_instruct");
		Assert.Null(instruct.getCurrentInsturctInfo());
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
		Assert.False(controller.SpeedIsMax);
		EngineLoop.Frames(15);
		Assert.True(controller.SpeedIsMax);
		Assert.NotEqual(Quaternion.identity, controller.minigunCanon.localRotation);

		controller.OnWeaponHide();
		Assert.False(controller.SpeedIsMax);
	}

	[Fact]
	public void WaveIsNotDoneWhileAGrenadeFlies()
	{
		EnemyWave wave = ScriptableObject.CreateInstance<EnemyWave>();
		wave.spawns = new System.Collections.Generic.List<Spawn>();
		Assert.True(wave.IsWaveDone());

		GrenadeExplosion grenade = new GameObject("grenade").AddComponent<GrenadeExplosion>();
		grenade.wave = wave;
		grenade.StartCounting();
		Assert.False(wave.IsWaveDone());

		// Shot down by the player: it explodes once, is gone at the end of the frame, and the wave may end.
		grenade.StartExplosion();
		grenade.StartExplosion();
		EngineLoop.Frame();
		Assert.True(wave.IsWaveDone());
	}
}
