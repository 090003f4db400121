using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace GunTests;

using Assert = Xunit.Assert;

/// <summary>The run, wired as its scene holds it: weapons, enemies and waves, modules, score, death and revive, the summary; chapter mode and its configs.</summary>
public class RunTests : EngineTest
{
	public override void Dispose()
	{
		NetWriter.ServerAddress = null;
		base.Dispose();
	}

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
	public void SkinEquippedInTheArmoryAddsItsFireRateInTheRun()
	{
		WeaponItem rifle = RunScene.Weapon("ak-47", 20, 30);
		rifle.availableSkins = new[] { ScriptableObject.CreateInstance<WeaponSkin>(), ScriptableObject.CreateInstance<WeaponSkin>() };
		rifle.availableSkins[1].uniqueKey = "ak-47_gold";
		rifle.availableSkins[1].rateOfFire = 20;
		PersistentDataAccessors.SetEquippedSkin("ak-47", "ak-47_gold");
		RunScene scene = new RunScene(rifle);
		scene.Play();
		EngineLoop.Frames(10);

		// Rate 10 + 20: a shot each frame of 1/30 s instead of each third frame.
		scene.weapon.ShootStart();
		EngineLoop.Frames(9);
		Assert.InRange(scene.weapon.CurrentWeaponBulletsLeft(), 20, 22);
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void SpecialWeaponFiresOnlyOnceSpunUp()
	{
		WeaponItem minigun = RunScene.Weapon("minigun", 5, 20);
		minigun.betweenShotsSounds = minigun.stopShootingSounds = new[] { new AudioClip() };
		RunScene scene = new RunScene(minigun);
		MinigunController controller = scene.Model("minigun").AddComponent<MinigunController>();
		controller.minigunCanon = scene.Model("minigun").transform;
		controller.TimeToMaxSpeed = 0.5f;
		scene.Play();
		PlayerWeapon weapon = scene.weapon;
		Assert.True(RunScene.RunUntil(() => weapon.CurrentWeapon.itemKey == "minigun" && !weapon.shooting));
		EngineLoop.Frames(10);

		weapon.ShootStart();
		EngineLoop.Frames(10);
		Assert.Equal(20, weapon.CurrentWeaponBulletsLeft());
		EngineLoop.Frames(10);
		Assert.True(controller.SpeedIsMax);
		Assert.True(weapon.CurrentWeaponBulletsLeft() < 20);
		weapon.ShootStop();
		EngineLoop.Frames(20);
		Assert.False(controller.SpeedIsMax);
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void EndlessRunOrdersModulesAndPlacesThemEndToEnd()
	{
		RunScene scene = new RunScene();
		int ordered = 0;
		Evt.Register("ModuleOrderedEvent", () => ordered++);
		scene.Play();
		ModuleManager modules = ModuleManager.instance;
		Transform world = GameObject.Find("Static").transform;
		Assert.Equal(3, Sets(world).Count);

		modules.OrderNewModule();
		Assert.Equal(1, modules.Current);
		Assert.Equal(1, ordered);
		List<Transform> sets = Sets(world);
		Assert.Equal(4, sets.Count);
		// Each 10 m module is put against the one before it, towards -x, with its crate taken from the pool.
		Assert.Equal(new[] { 0f, -10f, -20f, -30f }, sets.ConvertAll(t => t.position.x));
		Assert.All(sets, t => Assert.Equal(1, t.childCount));
		Assert.NotNull(modules.PopLastAdded());

		// The next order drops the oldest module and gives its crate back to the pool.
		modules.OrderNewModule();
		Assert.Equal(4, Sets(world).Count);
		Assert.Empty(scene.errors);
	}

	static List<Transform> Sets(Transform world)
	{
		List<Transform> sets = new List<Transform>();
		foreach (Transform t in world)
			if (t.name.StartsWith("Objects-") && !t.gameObject.GetComponent<ModuleBB>().Equals(null) && t.gameObject.activeSelf)
				sets.Add(t);
		return sets;
	}

	[Fact]
	public void EnemyOfAWaveShootsByItsPlanAndThePlayerLosesHealth()
	{
		RunScene scene = new RunScene();
		scene.Play();
		// Its half-second wait before shooting is a quarter-second wait repeated twice.
		GameObject path = RunScene.ShootingPath(new Vector3(0, 0, 10));
		EnemyCommandRepeat wait = ScriptableObject.CreateInstance<EnemyCommandRepeat>();
		wait.amount = 2;
		wait.otherCommand = ScriptableObject.CreateInstance<EnemyCommandDelay>();
		((EnemyCommandDelay)wait.otherCommand).duration = 0.25f;
		path.GetComponent<EnemyPath>()._points[0].command.commands[0] = wait;
		EnemyWave wave = RunScene.Wave(RunScene.EnemyPrefab(4), path);
		wave.Start();
		Assert.True(RunScene.RunUntil(() => wave.spawns[0].enemy != null, 5));
		// It aims first, then every shot after the first second hits for 4, doubled in the endless run (no level's
		// balance); a hit gives a short grace.
		EngineLoop.Frames(30);
		Assert.Equal(30, scene.health.Health);
		Assert.True(RunScene.RunUntil(() => scene.health.Health < 30, 60));
		Assert.Equal(22, scene.health.Health);
		EngineLoop.Frames(30);
		Assert.Equal(22, scene.health.Health);
		Assert.True(RunScene.RunUntil(() => scene.health.Health < 22, 60));
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void EnemyCounterStaysBlankWhileNoHitIsQueued()
	{
		RunScene scene = new RunScene();
		scene.Play();
		// It shoots for a quarter of a second, too short to reach its first hit at 1 s.
		GameObject path = RunScene.ShootingPath(new Vector3(0, 0, 10));
		EnemyCommandDelay burst = ScriptableObject.CreateInstance<EnemyCommandDelay>();
		burst.duration = 0.25f;
		path.GetComponent<EnemyPath>()._points[0].command.commands.InsertRange(2, new EnemyCommand[] { burst, ScriptableObject.CreateInstance<EnemyCommandStopShooting>() });
		GameObject prefab = RunScene.EnemyPrefab(4);
		GameObject counter = new GameObject("Counter");
		counter.transform.parent = prefab.transform;
		counter.AddComponent<UILabel>();
		prefab.GetComponent<EnemyShooting>().counterObject = counter;
		EnemyWave wave = RunScene.Wave(prefab, path);
		wave.Start();
		Assert.True(RunScene.RunUntil(() => wave.spawns[0].enemy != null, 5));
		UILabel label = wave.spawns[0].enemy.GetComponent<EnemyShooting>().counterObject.GetComponent<UILabel>();
		EngineLoop.Frames(60);
		Assert.Equal("", label.text);
		Assert.Equal(30, scene.health.Health);
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void GrenadeFliesAtTheVelocityItsBalanceGives()
	{
		RunScene scene = new RunScene();
		scene.player.AddComponent<Fx_GrenadeHit>();
		scene.Play();
		GameObject prefab = RunScene.EnemyPrefab(4);
		EnemyShooting shooting = prefab.GetComponent<EnemyShooting>();
		shooting.grenadeThrower = true;
		shooting.grenadeAngle = 0;
		shooting.bullet.AddComponent<GrenadeExplosion>();
		// The endless run's balance slows its grenades from 40 to 2 units a second.
		BalanceEnemy balance = ScriptableObject.CreateInstance<BalanceEnemy>();
		balance.CreateInit();
		balance.prop_bulletVelocityGrenade.Add(new BalanceProperty { _from = 1, _value = 2 });
		prefab.GetComponent<Enemy>().balance = balance;
		EnemyWave wave = RunScene.Wave(prefab, RunScene.ShootingPath(new Vector3(0, 0, 10)));
		wave.Start();
		// Once thrown, it flies about 10 units for about 5 seconds.
		Assert.True(RunScene.RunUntil(() => GameObject.Find("enemy_bullet(Clone)") != null, 120));
		EngineLoop.Frames(120);
		Assert.Equal(30, scene.health.Health);
		Assert.True(RunScene.RunUntil(() => scene.health.Health < 30, 60));
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void EnemyOfALevelHitsForItsBalanceTablesHurt()
	{
		RunScene scene = new RunScene(null, 1);
		scene.Play();
		EnemyWave wave = RunScene.Wave(RunScene.EnemyPrefab(4), RunScene.ShootingPath(new Vector3(0, 0, 10)));
		wave.Start();
		// The first level's soldier hits after 3 to 10 s (the table's shoot column), for the table's 1, not the prefab's 4.
		Assert.True(RunScene.RunUntil(() => scene.health.Health < 30, 600));
		Assert.Equal(29, scene.health.Health);
		Assert.Empty(scene.errors);
		// Leaving for the menu ends the level's mission, whose tasks would otherwise count later tests' kills.
		scene.manager.ExitToMainMenu();
	}

	[Fact]
	public void ShotsKillTheWaveScoreAndComboRiseCoinsAreCollected()
	{
		RunScene scene = new RunScene();
		scene.Play();
		PlayerWeapon weapon = scene.weapon;
		Assert.True(RunScene.RunUntil(() => weapon.IsCurrentWeaponSecondary()));
		EngineLoop.Frames(10);
		EnemyWave wave = RunScene.Wave(RunScene.EnemyPrefab(4), RunScene.ShootingPath(new Vector3(-2, 0, 10)), RunScene.ShootingPath(new Vector3(2, 0, 10)));
		wave.Start();
		Assert.True(RunScene.RunUntil(() => wave.spawns[1].enemy != null, 5));
		float coins = UserPreferences.SoftCurrency;
		Assert.False(wave.IsWaveDone());

		// The engine's physics is inert, so each shot's hit is applied as the weapon's bullet would land it.
		foreach (Spawn spawn in wave.spawns)
		{
			weapon.ShootStart();
			EngineLoop.Frame();
			weapon.ShootStop();
			EnemyHitHelpers.HitEnemyLogic(spawn.enemy, weapon.CurrentWeapon.Damage, spawn.enemy.transform.position, weapon.CurrentWeapon, false);
			Assert.False(spawn.enemy.alive);
			EngineLoop.Frames(3);
		}
		ScoreManager score = ScoreManager.Instance;
		Assert.Equal(2, score.KillCount);
		Assert.Equal(2, weapon.CurrentWeapon.ClipCapacity - weapon.CurrentWeaponBulletsLeft());
		// Two kills of 100 each, and the second kill chained onto the first adds the combo bonus of 100.
		Assert.Equal(1, scene.manager.chainKillTester.killCount);
		Assert.Equal(300, score.GetStageScore);
		// Each kill pays its gold value of 2: one coin at once, and one dropped that flies to the player and is collected.
		Assert.Equal(4, score.CoinsCollected);
		Assert.Equal(coins + 4, UserPreferences.SoftCurrency);

		// With both dead the wave is done; the bodies sink and are removed after the die animation.
		Assert.True(wave.IsWaveDone());
		Enemy body = wave.spawns[0].enemy;
		Assert.True(RunScene.RunUntil(() => !body, 200));
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void KilledEnemyDropsItsRolledPowerupAndTheWaveWaitsForItsPickup()
	{
		RunScene scene = new RunScene();
		MedikitItem medikit = RunScene.Item<MedikitItem>("medikit");
		medikit.dropIncreaseUpgrades = new[] { new GearItemUpgrade() };
		scene.equipment.allAvailableInGamePowerups.items.Add(medikit);
		DroppedItem drop = RunScene.Prefab("drop_medikit").AddComponent<DroppedItem>();
		drop.item = medikit;
		drop.itemType = DroppableItemEnum.medikit;
		drop.gameObject.AddComponent<SphereCollider>();
		new GameObject("DroppedItemPool").AddComponent<DroppedItemPool>().droppedItemPrefabs = new[] { drop };
		GameObject prefab = RunScene.EnemyPrefab(4);
		prefab.AddComponent<DropItemComponent>().items = new[] { new DroppableItem { item = DroppableItemEnum.medikit, probability = 100 } };
		scene.Play();
		EnemyWave wave = RunScene.Wave(prefab, RunScene.ShootingPath(new Vector3(0, 0, 10)));
		wave.Start();
		Assert.True(RunScene.RunUntil(() => wave.spawns[0].enemy != null, 5));

		Enemy enemy = wave.spawns[0].enemy;
		EnemyHitHelpers.HitEnemyLogic(enemy, 100, enemy.transform.position, scene.weapon.CurrentWeapon, false);
		DroppedItem dropped = GameObject.Find("drop_medikit(Clone)").GetComponent<DroppedItem>();
		Assert.Equal(enemy.transform.position, dropped.transform.position);
		// The last enemy's power-up holds the wave until it is shot.
		EngineLoop.Frames(20);
		Assert.False(wave.IsWaveDone());
		dropped.ActivateBonus();
		Assert.True(wave.IsWaveDone());
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void DeathOpensTheRevivePanelAndARebirthItemContinuesTheRun()
	{
		RunScene scene = new RunScene();
		PersistentDataAccessors.AddItemFree(scene.rebirth, 1);
		scene.Play();
		int revived = 0;
		Evt.Register("PlayerDidRevive", () => revived++);

		Assert.True(scene.health.TakeDamage(1000));
		Assert.Equal(0, scene.health.Health);
		Assert.True(scene.manager.paused);
		// The panel follows a second after the death, offering the rebirth item in stock.
		Assert.True(RunScene.RunUntil(() => scene.ui.revivePanel.activeSelf, 40));
		Assert.True(scene.revivePanel.btnRevive.activeSelf);
		Assert.False(scene.revivePanel.btnReviveMoney.activeSelf);

		scene.revivePanel.btnRevive.SendMessage("OnClick");
		Assert.Equal(1, revived);
		Assert.Equal(0, PersistentDataAccessors.AmountOfItem(scene.rebirth));
		Assert.False(scene.ui.revivePanel.activeSelf);
		Assert.False(scene.manager.paused);
		Assert.Equal(30, scene.health.Health);
		EngineLoop.Frames(5);
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void WithoutRevivalTheRunEndsInTheSummaryWithItsBestScoreKept()
	{
		RunScene scene = new RunScene();
		scene.reviveProgress.ReviveMaxTime = 2;
		scene.Play();
		// No game server: the best score is kept on the device, the send reports an error and changes nothing.
		NetWriter.ServerAddress = RunScene.StoppedServer();
		long sentBefore = Global.Instance.LocalPlayer.RankAttrib.GunStageScore;
		ScoreManager.Instance.AddToStageScore(250);

		scene.health.TakeDamage(1000);
		Assert.Equal(250, PersistentDataAccessors.GetMissionHighScore(ScoreManager.SHIP_ENDLESS_MISSION));
		Assert.Equal(sentBefore, Global.Instance.LocalPlayer.RankAttrib.GunStageScore);
		Assert.True(RunScene.RunUntil(() => scene.ui.revivePanel.activeSelf, 40));
		Assert.False(scene.revivePanel.btnRevive.activeSelf);

		// The revive countdown runs out: the failed result shows the run's score.
		Assert.True(RunScene.RunUntil(() => scene.result.gameObject.activeSelf, 90));
		Assert.True(scene.result.uiFailed.gameObject.activeSelf);
		Assert.False(scene.result.uiSuccess.gameObject.activeSelf);
		Assert.Equal("250", scene.result.uiFailed.labelScore.text);
		Assert.Equal(Global.BattleResultInStage.BattleResultInStage_Failed, Global.Instance.battleResultInStage);
		Assert.Empty(scene.errors);
	}

	/// <summary>The level summary as its scene holds it, counted up to its high-score line, then closed.</summary>
	static string SummaryHighScore()
	{
		EvtDelegate<System.Action> showMysteryBox = done => done();
		EvtBase<EvtDelegate<System.Action>>.Register("showMysteryBox", showMysteryBox);
		GameObject go = new GameObject("PanelLevelSummary");
		go.SetActive(false);
		PanelLevelSummary summary = go.AddComponent<PanelLevelSummary>();
		summary.bottomBar = new GameObject("bottomBar");
		summary.shareButton = new GameObject("share");
		summary.yourHighScore = GearScreens.Label(go, "highscore");
		new GameObject("rankList").AddComponent<UI_ResultRankList>();
		go.SetActive(true);
		EngineLoop.Frames(70);
		EvtBase<EvtDelegate<System.Action>>.Unregister("showMysteryBox", showMysteryBox);
		go.SetActive(false);
		return summary.yourHighScore.text;
	}

	[Fact]
	public void DeathBelowTheKeptBestSendsNothingAndABetterOneSendsItsScore()
	{
		GameServer.Server server = new GameServer.Server();
		server.Start(0);
		NetWriter.ServerAddress = "localhost:" + server.Port;
		PersistentDataAccessors.SetMissionHighScore(ScoreManager.SHIP_ENDLESS_MISSION, 90);
		RunScene scene = new RunScene();
		PersistentDataAccessors.AddItemFree(scene.rebirth, 1);
		scene.Play();
		ScoreManager.Instance.AddToStageScore(35);
		scene.health.TakeDamage(1000);
		// The summary reads the kept best as the previous high score and shows it.
		Assert.Equal(90, ScoreManager.lastResults["PreviousHighScore"]);
		Assert.Equal(0, (int)Global.Instance.LocalPlayer.RankAttrib.GunStageScore);
		Assert.Equal("YOUR HIGHSCORE: 90", SummaryHighScore());

		Assert.True(RunScene.RunUntil(() => scene.ui.revivePanel.activeSelf, 40));
		scene.revivePanel.btnRevive.SendMessage("OnClick");
		ScoreManager.Instance.AddToStageScore(85);
		scene.health.TakeDamage(1000);
		server.Stop();
		Assert.Equal(90, ScoreManager.lastResults["PreviousHighScore"]);
		Assert.Equal(120, (int)Global.Instance.LocalPlayer.RankAttrib.GunStageScore);
		Assert.Equal(120, PersistentDataAccessors.GetMissionHighScore(ScoreManager.SHIP_ENDLESS_MISSION));
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void PlayerWalksThePathAndMovesOnOnlyOnceTheWaveIsDone()
	{
		RunScene scene = new RunScene();
		EnemyWave wave = RunScene.Wave(RunScene.EnemyPrefab(1), RunScene.ShootingPath(new Vector3(0, 0, 10)));
		scene.AddPath("Level 0", true, null, wave, null);
		int wavesEnded = 0;
		Evt.Register("EndWaveEvent", () => wavesEnded++);
		scene.Play();

		// The player walks to the wave's point and its enemy comes out.
		Assert.True(RunScene.RunUntil(() => wave.spawns[0].enemy != null, 200));
		// Taking up the path ordered the next module.
		Assert.Equal(1, ModuleManager.instance.Current);
		Enemy enemy = wave.spawns[0].enemy;
		Vector3 wavePoint = scene.player.transform.position;
		EngineLoop.Frames(90);
		Assert.Equal(wavePoint, scene.player.transform.position);
		Assert.Equal(0, wavesEnded);

		EnemyHitHelpers.HitEnemyLogic(enemy, 100, enemy.transform.position, scene.weapon.CurrentWeapon, false);
		Assert.True(RunScene.RunUntil(() => wavesEnded == 1, 5));
		// A second later the player goes on to the next point.
		Assert.True(RunScene.RunUntil(() => scene.player.transform.position != wavePoint, 60));
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void DamageGoesThroughArmourAndHealthStaysWithinItsBounds()
	{
		RunScene scene = new RunScene();
		scene.Play();
		PlayerHealth health = scene.health;
		health.Armour = 10;
		// Armour takes the first 10 and lets half of it through: 10 * 0.5 + 20 = 25.
		Assert.True(health.TakeDamage(30));
		Assert.Equal(5, health.Health);
		Assert.Equal(0, health.Armour);
		// A short grace follows each hit.
		Assert.False(health.TakeDamage(1));
		EngineLoop.Frames(50);
		Assert.False(health.TakeDamage(0));
		// Any hit counts for at least 1.
		Assert.True(health.TakeDamage(0.2f));
		Assert.Equal(4, health.Health);
		EngineLoop.Frames(50);
		// Health never goes below 0, and the dead take no more damage.
		Assert.True(health.TakeDamage(100));
		Assert.Equal(0, health.Health);
		Assert.False(health.TakeDamage(5));
		health.ReviveHealth(500);
		Assert.Equal(100, health.Health);
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void ScoreMultipliersAddAndABoosterScalesThem()
	{
		RunScene scene = new RunScene();
		scene.Play();
		ScoreManager score = ScoreManager.Instance;
		score.AddToStageScore(10);
		Assert.Equal(10, score.GetStageScore);
		score.PersistenScoreMultiplier = 2;
		score.TemporaryScoreMultiplier = 0.5f;
		score.AddToStageScore(10);
		Assert.Equal(35, score.GetStageScore);
		ScoreBooster booster = RunScene.Item<ScoreBooster>("score_booster");
		booster.multiplier = 2;
		booster.isMultiplier = true;
		score.ApplyScoreBooster(booster);
		score.AddToStageScore(10);
		Assert.Equal(85, score.GetStageScore);
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void ChapterLevelStartsFromTheMenuEndsWithStarsSavedAndUploaded()
	{
		GameServer.Server server = new GameServer.Server();
		server.Start(0);
		NetWriter.ServerAddress = "localhost:" + server.Port;
		try
		{
			// A fresh install: the level states are seeded (Global, made once per process, may predate this test's prefs).
			Global.Instance.levelManager.initSaveData();
			// The menu: the chapter panel with a slot for each level of the chapter.
			PanelLevelLogic panel = RunScene.LevelPanel(1);
			LevelSlotInfo slot = panel.slotUIList[0];
			Assert.Equal(1, slot._levelID);
			Assert.False(slot._isLock);
			// The server's answer, the player's star rank, comes on the next frame.
			EngineLoop.Frame();
			Assert.Equal("1", panel.label_rank.text);

			// Choosing the level makes it current and loads the level scene.
			slot.btn.SendMessage("OnClick");
			EngineLoop.Frame();
			Assert.Equal("ShipEndlessLoading", Application.loadedLevelName);
			Assert.Equal(1, Global.Instance.levelManager.getCurrentLevel());

			RunScene scene = new RunScene(null, -1);
			scene.player.AddComponent<CameraAnimations>();
			// The prepare screen's tap hands over to the level's start instruction; with no instruction panel in the
			// scene, play starts at once.
			PrepareToPlay prepare = scene.ui.prepareToPlay.AddComponent<PrepareToPlay>();
			prepare.lookUp = new GameObject("LookUp");
			prepare.tapToPlay = new GameObject("TapToPlay");
			prepare.sprites = new UITexture[0];
			scene.AddPath("Level 0", true, (EnemyWave)null);
			Assert.True(RunScene.RunUntil(() => scene.manager.PlayerInited, 30));
			prepare.OnClick();
			Assert.False(scene.manager.paused);
			GameObject boss = RunScene.EnemyPrefab(4);
			boss.GetComponent<Enemy>().boss = true;
			EnemyWave wave = RunScene.Wave(boss, RunScene.ShootingPath(new Vector3(0, 0, 10)));
			wave.Start();
			Assert.True(RunScene.RunUntil(() => wave.spawns[0].enemy != null, 5));

			// Killing the boss ends the level: a second later it is passed, the next one unlocked, the result shown.
			Enemy enemy = wave.spawns[0].enemy;
			EnemyHitHelpers.HitEnemyLogic(enemy, 100, enemy.transform.position, scene.weapon.CurrentWeapon, false);
			Assert.True(RunScene.RunUntil(() => scene.result.gameObject.activeSelf, 60));
			Assert.True(scene.result.uiSuccess.gameObject.activeSelf);
			LevelCMgr levels = Global.Instance.levelManager;
			Assert.Equal(GameConsts.LevelState.ELS_PASS, levels.getLevelState(1));
			Assert.Equal(GameConsts.LevelState.ELS_UNLOCK, levels.getLevelState(2));
			// One kill: the first star of the level's three.
			levels.getLevelTaskInfo(1, out int stars, out int total);
			Assert.Equal(1, stars);
			Assert.Equal(3, total);
			Assert.Empty(scene.errors);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void ChapterLevelTwoKillsAPlayerWhoStopsShootingAndRetryEntersItAgain()
	{
		// Level 1 passed in an earlier run; level 2 is chosen in the menu.
		LevelCMgr levels = Global.Instance.levelManager;
		levels.initSaveData();
		levels.setCurrentLevel(1);
		levels.onCurrentLevelPassed();
		RunScene.LevelPanel(2).slotUIList[1].btn.SendMessage("OnClick");
		EngineLoop.Frame();
		Assert.Equal("ShipEndlessLoading", Application.loadedLevelName);

		// The level's riflemen and helmeted riflemen, two of each from one prefab each.
		RunScene scene = new RunScene(null, -1);
		scene.Play();
		GameObject soldier = RunScene.EnemyPrefab(1), helmet = RunScene.EnemyPrefab(1);
		helmet.GetComponent<Enemy>().enemyType = "soldier_helmet";
		EnemyWave soldiers = RunScene.Wave(soldier, RunScene.ShootingPath(new Vector3(0, 0, 10)), RunScene.ShootingPath(new Vector3(2, 0, 10)));
		EnemyWave helmets = RunScene.Wave(helmet, RunScene.ShootingPath(new Vector3(-2, 0, 10)), RunScene.ShootingPath(new Vector3(4, 0, 10)));
		soldiers.Start();
		helmets.Start();
		Assert.True(RunScene.RunUntil(() => soldiers.spawns[1].enemy != null && helmets.spawns[1].enemy != null, 5));

		// The player kills the first of each and shoots no more; the other two kill him.
		foreach (Enemy enemy in new[] { soldiers.spawns[0].enemy, helmets.spawns[0].enemy })
			EnemyHitHelpers.HitEnemyLogic(enemy, 100, enemy.transform.position, scene.weapon.CurrentWeapon, false);
		Assert.True(RunScene.RunUntil(() => scene.result.gameObject.activeSelf, 200 * 30));
		Assert.True(scene.result.uiFailed.gameObject.activeSelf);
		Assert.Equal("2", scene.result.uiFailed.labelKo.text);

		// Retry goes through the menu's loading scene, which enters level 2 again.
		scene.result.uiFailed.BtnRight.SendMessage("OnClick");
		EngineLoop.Frame();
		Assert.Equal(GameConsts.SCENE_MAIN_MENU, Application.loadedLevelName);
		new GameObject("Loader").AddComponent<LoaderLogicToMainMenu>().sceneName = "MainMenu";
		Assert.True(RunScene.RunUntil(() => Application.loadedLevelName == "ShipEndlessLoading", 60));
		Assert.Equal(2, levels.getCurrentLevel());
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

		// On a device whose culture writes decimals with a comma the table reads the same.
		CultureInfo before = CultureInfo.CurrentCulture;
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try
		{
			balance = new EnemyBalance();
			Assert.True(balance.Init());
		}
		finally
		{
			CultureInfo.CurrentCulture = before;
		}
		Assert.Equal(1.5f, balance.EnemyBalanceTable["soldier_helmet"].baseHurt);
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
