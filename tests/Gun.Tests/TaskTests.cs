/*
 * Builds task, score, bonus and player managers from freshly created ScriptableObjects and
 * GameObjects, then drives them through the named events the game dispatches, such as
 * TaskKillEvent, TaskCollectEvent, switchToSecondary and TaskPerfectEvent. The tests check task
 * amounts, mission order, payouts in UserPreferences.SoftCurrency, daily-word progress and red
 * point visibility. Most helpers create their object inactive, fill its fields and then activate
 * it, so the component's Awake runs only after its configuration is in place. Some tests call
 * Restart and rebuild the same objects to check what carries over between runs. The kill tester
 * classes are checked directly by stepping EngineLoop frames between kills.
 */
using System;
using UnityEngine;
using UnityHelpers;
using Xunit;

namespace GunTests;

using Assert = Xunit.Assert;

/// <summary>Task sets, the daily challenge, level missions and red points, driven by the game's own events.</summary>
public class TaskTests : EngineTest
{
	/// <summary>
	/// Creates a task asset of type T with a name and a persistence flag. TaskSet passes persistent
	/// to most of its tasks, and the restart tests read that progress back after Restart.
	/// </summary>
	static T MakeTask<T>(string name, bool persistent = false) where T : TaskWithAmount
	{
		T task = ScriptableObject.CreateInstance<T>();
		task.name = name;
		task.persistent = persistent;
		return task;
	}

	/// <summary>
	/// Fills Mission.tasksPerMission slots from the tuples in order, so a caller passing fewer
	/// pairs gets an IndexOutOfRangeException, and any extra pairs are ignored; every call here
	/// passes three pairs.
	/// </summary>
	static Mission MakeMission(string name, params (TaskWithAmount task, int amount)[] tasks)
	{
		Mission mission = ScriptableObject.CreateInstance<Mission>();
		mission.name = name;
		for (int i = 0; i < Mission.tasksPerMission; i++)
			mission.taskInstances[i] = new Mission.TaskInstance { task = tasks[i].task, amount = tasks[i].amount };
		return mission;
	}

	static Missions MakeMissions(params Mission[] array)
	{
		Missions missions = ScriptableObject.CreateInstance<Missions>();
		missions.array = array;
		return missions;
	}

	/// <summary>A prefab-like object, not awake, as the scene's assets are.</summary>
	static T Prefab<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		// The object is deactivated before the component is added, so the component's Awake does
		// not run. The collect tests later dispatch this name with "(Clone)" appended, the name
		// Unity gives an instantiated copy.
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Adds an AudioSource beside the manager while the object is inactive, assigns both mission
	/// sets and the rewards, and only then activates it. levelMissions may be null when a test uses
	/// no level missions.
	/// </summary>
	static TaskManager StartTaskManager(Missions missions, Missions levelMissions, params TaskManager.Reward[] rewards)
	{
		GameObject go = new GameObject("TaskManager");
		go.SetActive(false);
		go.AddComponent<AudioSource>();
		TaskManager manager = go.AddComponent<TaskManager>();
		manager.missions = missions;
		manager.levelMissions = levelMissions;
		manager.rewards = rewards;
		go.SetActive(true);
		return manager;
	}

	/// <summary>
	/// Added to an active object, so the ScoreManager starts at once.
	/// </summary>
	static void StartScoreManager()
	{
		GameObject go = new GameObject("ScoreManager");
		go.AddComponent<ScoreManager>();
	}

	/// <summary>The run's player, as a level scene holds it (not started: no frames run while it lives).</summary>
	static PlayerManager StartPlayer()
	{
		// Creates a LocationInfo on an object named PlayerManager._levels before the player object
		// is built.
		new GameObject(PlayerManager._levels).AddComponent<LocationInfo>();
		GameObject go = new GameObject("PlayerManager");
		go.SetActive(false);
		PlayerManager player = go.AddComponent<PlayerManager>();
		// The camera owner is assigned while the player object is still inactive, so it is already
		// set when activation triggers Awake.
		player.CameraControllerOwner = new GameObject("CameraControllerOwner");
		go.SetActive(true);
		return player;
	}

	/// <summary>What EnemyHitHelpers sends when an enemy dies.</summary>
	static void Kill(Enemy enemy, bool headshot = false)
	{
		// The weapon argument is null; the two bools are the headshot flag and a second flag that
		// is always false here.
		Evt<WeaponItem, Enemy, bool, bool>.Dispatch("TaskKillEvent", null, enemy, headshot, false);
		// The player is told only when one exists, so tests that never call StartPlayer still send
		// the task event.
		if (PlayerManager.exists) PlayerManager.instance.onKillEnemy(enemy, headshot, false);
	}

	/// <summary>
	/// Two missions named prefix+"1" and prefix+"2". The first mission's kill, collect and use
	/// tasks all take persistent, and its collect task watches the drop_coin prefab. The second
	/// mission builds new tasks, passes persistent only to its kill task, and gives its collect
	/// task no prefab. Amounts are kill 2, collect 2 and use 1 in the first mission, and kill 3,
	/// collect 1 and use 1 in the second.
	/// </summary>
	static Missions TaskSet(string prefix, bool persistent = false)
	{
		TaskUseWeapon useWeapon = MakeTask<TaskUseWeapon>("use", persistent);
		TaskCollect collect = MakeTask<TaskCollect>("collect", persistent);
		collect.itemPrefab = Prefab<DroppedItem>("drop_coin");
		Mission first = MakeMission(prefix + "1", (MakeTask<TaskKill>("kill", persistent), 2), (collect, 2), (useWeapon, 1));
		Mission second = MakeMission(prefix + "2", (MakeTask<TaskKill>("kill", persistent), 3), (MakeTask<TaskCollect>("collect"), 1), (MakeTask<TaskUseWeapon>("use"), 1));
		return MakeMissions(first, second);
	}

	[Fact]
	public void TaskSetAdvancesOnGameplayEventsAndPaysOnce()
	{
		StartScoreManager();
		StartPlayer();
		CoinItem coins = ScriptableObject.CreateInstance<CoinItem>();
		coins.itemKey = "coins";
		// A single reward of 100 coins, which the test expects to be paid once when the first
		// mission completes.
		TaskManager manager = StartTaskManager(TaskSet("set"), null, new TaskManager.Reward { amount = 100, item = coins });
		Enemy enemy = Prefab<Enemy>("soldier");
		Mission first = manager.CurrentMission;
		Assert.Equal("set1", first.name);
		float before = UserPreferences.SoftCurrency;

		// The first kill leaves the kill task (amount 2) unfinished, and the second kill finishes
		// it.
		Kill(enemy);
		Assert.False(first.tasks[0].IsDone());
		Kill(enemy);
		Assert.True(first.tasks[0].IsDone());
		// Only the "(Clone)" name counts: after one match and one "other", the collect amount is
		// 1.
		Evt<string>.Dispatch("TaskCollectEvent", "drop_coin(Clone)");
		Evt<string>.Dispatch("TaskCollectEvent", "other");
		Assert.Equal(1, first.tasks[1].GetAmount());
		Evt<string>.Dispatch("TaskCollectEvent", "drop_coin(Clone)");
		// The second coin completes the collect task and the weapon switch completes the use task.
		// With all three tasks done, the balance is expected to rise by exactly 100, and set2
		// becomes current both in memory and in the saved database.
		Evt<string>.Dispatch("switchToSecondary", "shotgun");

		Assert.True(first.tasks[1].IsDone() && first.tasks[2].IsDone());
		Assert.Equal(before + 100, UserPreferences.SoftCurrency);
		Assert.Equal("set2", manager.CurrentMission.name);
		Assert.Equal("set2", TaskManager.DataBase.CurrentMission());
	}

	[Fact]
	public void EachCollectTaskCountsItsOwnDifferentItems()
	{
		StartScoreManager();
		StartPlayer();
		// Both collect tasks accept either prefab and set different, so repeated items of one kind
		// count once.
		DroppedItem coin = Prefab<DroppedItem>("drop_coin"), gem = Prefab<DroppedItem>("drop_gem");
		TaskCollect[] collects = new TaskCollect[2];
		for (int i = 0; i < 2; i++)
		{
			collects[i] = MakeTask<TaskCollect>("collect", true);
			collects[i].different = true;
			collects[i].itemPrefabs = new[] { coin, gem };
		}
		Mission first = MakeMission("diff1", (collects[0], 2), (MakeTask<TaskPerfect>("perfect"), 1), (MakeTask<TaskUseWeapon>("use"), 1));
		Mission second = MakeMission("diff2", (collects[1], 1), (MakeTask<TaskPerfect>("perfect"), 1), (MakeTask<TaskUseWeapon>("use"), 1));
		TaskManager manager = StartTaskManager(MakeMissions(first, second), null);

		// Two coins leave the amount at 1. The gem then brings it to 2, and the perfect and
		// weapon-switch events finish the other two tasks, which moves the manager on to diff2.
		Evt<string>.Dispatch("TaskCollectEvent", "drop_coin(Clone)");
		Evt<string>.Dispatch("TaskCollectEvent", "drop_coin(Clone)");
		Assert.Equal(1, manager.CurrentMission.tasks[0].GetAmount());
		Evt<string>.Dispatch("TaskCollectEvent", "drop_gem(Clone)");
		Evt.Dispatch("TaskPerfectEvent");
		Evt<string>.Dispatch("switchToSecondary", "shotgun");

		// The next mission's collect task starts with nothing collected.
		Assert.Equal("diff2", manager.CurrentMission.name);
		// A single coin meets diff2's amount of 1, even though the first mission's collect task
		// has already seen a coin.
		Evt<string>.Dispatch("TaskCollectEvent", "drop_coin(Clone)");
		Assert.True(manager.CurrentMission.tasks[0].IsDone());
	}

	[Fact]
	public void TaskProgressSurvivesRestart()
	{
		StartScoreManager();
		StartPlayer();
		// Persistent tasks, so one kill is expected to be saved as an amount of 1.
		TaskManager manager = StartTaskManager(TaskSet("keep", true), null);
		Enemy enemy = Prefab<Enemy>("soldier");
		Kill(enemy);
		Assert.Equal(1, manager.CurrentMission.tasks[0].GetAmount());

		// The scene is cleared and rebuilt from new task assets with the same names. The saved
		// mission keep1 and its kill count of 1 come back, so one more kill reaches the amount of
		// 2.
		Restart();
		StartScoreManager();
		StartPlayer();
		manager = StartTaskManager(TaskSet("keep", true), null);
		Assert.Equal("keep1", manager.CurrentMission.name);
		Assert.Equal(1, manager.CurrentMission.tasks[0].GetAmount());
		Kill(Prefab<Enemy>("soldier"));
		Assert.True(manager.CurrentMission.tasks[0].IsDone());

		// A saved mission that the set no longer holds, as after an update, starts the set from its first mission.
		Restart();
		StartScoreManager();
		StartPlayer();
		Assert.Equal("new1", StartTaskManager(TaskSet("new", true), null).CurrentMission.name);
	}

	[Fact]
	public void TaskPastItsAmountStaysDoneAndRewardIsNotPaidTwice()
	{
		StartScoreManager();
		StartPlayer();
		CoinItem coins = ScriptableObject.CreateInstance<CoinItem>();
		coins.itemKey = "coins";
		TaskManager manager = StartTaskManager(TaskSet("twice", true), null, new TaskManager.Reward { amount = 50, item = coins });
		Mission first = manager.CurrentMission;
		Enemy enemy = Prefab<Enemy>("soldier");
		// Five kills against an amount of 2: the task is done and Remains reports 0, not a
		// negative count.
		for (int i = 0; i < 5; i++) Kill(enemy);
		Assert.True(first.tasks[0].IsDone());
		Assert.Equal(0, first.tasks[0].Remains());
		Assert.Equal(0, manager.CurrentMission.tasks[0].GetAmount());
		Evt<string>.Dispatch("TaskCollectEvent", "drop_coin");
		Evt<string>.Dispatch("TaskCollectEvent", "drop_coin");
		// The balance is read after the switch that completes the first mission. The repeated
		// switch and collect events after it are expected to add nothing.
		Evt<string>.Dispatch("switchToSecondary", "shotgun");
		float paid = UserPreferences.SoftCurrency;
		Evt<string>.Dispatch("switchToSecondary", "shotgun");
		Evt<string>.Dispatch("TaskCollectEvent", "drop_coin");

		Restart();
		StartScoreManager();
		// Rebuilt without a player. twice2 is current and the balance still equals paid, so
		// neither the extra events nor the restart paid the reward again.
		manager = StartTaskManager(TaskSet("twice", true), null, new TaskManager.Reward { amount = 50, item = coins });
		Assert.Equal("twice2", manager.CurrentMission.name);
		Assert.Equal(paid, UserPreferences.SoftCurrency);
	}

	/// <summary>
	/// The words form the daily challenge list in order. The tests expect the first completed word
	/// to pay 10, the first coinsRewards entry, and the next day's word to pay 20.
	/// </summary>
	static BonusManager StartBonusManager(params string[] words)
	{
		WordsSet set = ScriptableObject.CreateInstance<WordsSet>();
		set.words.AddRange(words);
		GameObject go = new GameObject("BonusManager");
		go.SetActive(false);
		BonusManager bonus = go.AddComponent<BonusManager>();
		bonus.wordsSet = set;
		bonus.coinsRewards = new[] { 10, 20, 30, 40 };
		bonus.mysteryBoxReward = 1;
		go.SetActive(true);
		return bonus;
	}

	[Fact]
	public void DailyChallengeCompletesAndPaysOncePerDay()
	{
		BonusManager bonus = StartBonusManager("ab", "cd");
		// The time stamp is refreshed before any daily query reads the clock.
		MonoSingleton<GetTimeStamp>.instance.Refresh();
		Assert.Equal("ab", DailyChallengeController.CurrentWord());
		Assert.Equal("a", DailyChallengeController.LetterForSpawn());
		float before = UserPreferences.SoftCurrency;

		bonus.CollectLetter("a");
		Assert.Equal(1, DailyChallengeController.AmountOfCollectedLetters());
		bonus.CollectLetter("b");
		Assert.True(DailyChallengeController.CurrentWordIsCollected());
		Assert.Equal(before + 10, UserPreferences.SoftCurrency);
		// A letter sent after the word is complete: LetterForSpawn becomes null and the balance is
		// unchanged.
		bonus.CollectLetter("b");
		Assert.Null(DailyChallengeController.LetterForSpawn());
		Assert.Equal(before + 10, UserPreferences.SoftCurrency);

		// The next day, as the clock reports it.
		DailyChallengeController.set_serverTimestamp = DailyChallengeController.GetNextTime() + 60;
		Assert.Equal("cd", DailyChallengeController.CurrentWord());
		Assert.Equal(1, DailyChallengeController.DaysInARow());
		bonus.CollectLetter("c");
		bonus.CollectLetter("d");
		Assert.Equal(before + 30, UserPreferences.SoftCurrency);
	}

	[Fact]
	public void DailyWordDropsInTheRunAfterTheMenuAndPaysOnce()
	{
		// The menu syncs the clock, then the run's scene is loaded.
		StartBonusManager("GUN");
		new GameObject("MainMenu").AddComponent<MainMenuLogic>();
		Application.LoadLevel("ShipEndlessLoading");
		EngineLoop.Frame();
		RunScene scene = new RunScene();
		// The loaded scene's BonusManager instance is configured after the frame. Each letter maps
		// to a prefab named after it, which is how GameObject.Find locates the spawned letter
		// below.
		BonusManager bonus = BonusManager.instance;
		bonus.coinsRewards = new[] { 10, 20, 30, 40 };
		bonus.letterSet = ScriptableObject.CreateInstance<LetterSet>();
		foreach (string letter in new[] { "G", "U", "N" })
		{
			bonus.letterSet.characters.Add(letter);
			bonus.letterSet.prefabs.Add(RunScene.Prefab(letter));
		}
		// A module's letter slot a metre ahead of the player.
		Module module = ScriptableObject.CreateInstance<Module>();
		module._lettersSetsIndices = new() { 0 };
		module._lettersPrefabs = new() { RunScene.Prefab("drop_letter") };
		// The slot's prefab is marked as a letter drop, so its DroppedItem carries
		// DroppableItemEnum.letter.
		module._lettersPrefabs[0].AddComponent<DroppedItem>().itemType = DroppableItemEnum.letter;
		module._lettersTransforms = new() { new Module.TransformData(new GameObject("slot").transform) { position = new Vector3(-1, 0, 0) } };
		// The module after the start one, as its levels bring it in; the player enters it on taking up the path.
		ModuleInfo info = new GameObject("ModuleInfo").AddComponent<ModuleInfo>();
		// bonusDist is set on the module info before it is pushed into the scene's manager.
		info.bonusDist = 8;
		scene.manager.PushNewModule(info);
		scene.AddPath("Level 0", true, new EnemyWave[] { null });
		scene.Play();
		EngineLoop.Frame();
		float coins = UserPreferences.SoftCurrency;

		// Each module drops the next letter of the word; shot, it is collected.
		foreach (string letter in new[] { "G", "U", "N" })
		{
			// Each AddModule followed by one frame is expected to place the next letter of GUN as
			// an object named after it, which ActivateBonus then collects.
			bonus.AddModule(module, Vector3.zero);
			EngineLoop.Frame();
			GameObject.Find(letter).GetComponent<DroppedItem>().ActivateBonus();
		}
		// All three letters collected in order complete the word, which pays 10 exactly once, and
		// the scene records no errors.
		Assert.True(DailyChallengeController.CurrentWordIsCollected());
		Assert.Equal(coins + 10, UserPreferences.SoftCurrency);
		Assert.Empty(scene.errors);
	}

	[Fact]
	public void LevelMissionTasksCountDuringTheLevel()
	{
		// Level tasks are perfect with amount 1, multi-kill with amount 2 and chain with amount 2.
		Mission level = MakeMission("level_mission_1", (MakeTask<TaskPerfect>("perfect"), 1), (MakeTask<TaskKillMulti>("multi"), 2), (MakeTask<TaskKillEx>("chain"), 2));
		TaskManager manager = StartTaskManager(TaskSet("main"), MakeMissions(level));
		LevelMissionManager levels = manager.getLevelMissionMgr();
		// The level mission is started by name before any player exists, and the test keeps the
		// mission object that CurrentMission returns.
		levels.InitCurrentMission("level_mission_1");
		Mission mission = levels.CurrentMission;
		StartScoreManager();
		PlayerManager player = StartPlayer();

		Evt.Dispatch("TaskPerfectEvent");
		Enemy enemy = Prefab<Enemy>("soldier");
		Kill(enemy);
		Kill(enemy);
		Kill(enemy);
		// The player's per-frame tester check turns the three quick kills into a multi-kill.
		player.SendMessage("updateTesters");

		// Expected state: perfect done, multi-kill at 1 of 2, and the three-kill chain done, which
		// makes two passed tasks.
		Assert.True(mission.tasks[0].IsDone());
		Assert.Equal(1, mission.tasks[1].GetAmount());
		Assert.True(mission.tasks[2].IsDone());
		Assert.Equal(2, levels.AmountOfPassedTasksInMission("level_mission_1"));
		// After ExitCurrentMission, a later multi-kill event is expected not to count, leaving the
		// multi-kill task at 1.
		levels.ExitCurrentMission();
		Evt.Dispatch("TaskMultiKillEvent");
		Assert.Equal(1, mission.tasks[1].GetAmount());
	}

	[Fact]
	public void MultiKillCountsOnlyWithinItsTimeWindow()
	{
		MultiKillTester tester = new MultiKillTester();
		tester.init();
		Enemy enemy = Prefab<Enemy>("soldier");
		// Three kills 20 frames apart are expected to give no multi-kill. After init resets the
		// tester, three kills 5 frames apart give exactly one.
		for (int i = 0; i < 3; i++)
		{
			tester.onKillEnemy(enemy, false, false);
			EngineLoop.Frames(20);
		}
		Assert.Equal(0, tester.eventCount);

		tester.init();
		for (int i = 0; i < 3; i++)
		{
			tester.onKillEnemy(enemy, false, false);
			EngineLoop.Frames(5);
		}
		Assert.Equal(1, tester.eventCount);
	}

	[Fact]
	public void ChainKillShowsTimeLeftAndBreaksWhenItRunsOut()
	{
		KillInTimeTester chain = new KillInTimeTester();
		chain.init();
		Enemy enemy = Prefab<Enemy>("soldier");
		chain.onKillEnemy(enemy, false, false);
		// 45 frames after the first kill, the time left is expected at 50 percent to one decimal
		// place. The second kill sets killCount to 1, and after 100 more frames the chain breaks:
		// the count returns to 0 and the percent goes below zero.
		for (int i = 0; i < 45; i++) { EngineLoop.Frame(); chain.update(); }
		Assert.Equal(50f, chain.getLastTimePercent(), 1);
		chain.onKillEnemy(enemy, false, false);
		Assert.Equal(1, chain.killCount);
		for (int i = 0; i < 100; i++) { EngineLoop.Frame(); chain.update(); }
		Assert.Equal(0, chain.killCount);
		Assert.True(chain.getLastTimePercent() < 0);
	}

	[Fact]
	public void PerfectWaveEndsWhenTheKillChainBreaks()
	{
		PerfectTest perfect = new PerfectTest();
		perfect.init();
		// init is called before start, and the kill tester is updated by hand each frame.
		perfect.start();
		Enemy enemy = Prefab<Enemy>("soldier");
		perfect.onKillEnemy(enemy, false, false);
		// A second kill 30 frames later keeps the wave working. After 120 idle frames the next
		// kill finds the chain broken, and isWorking is false.
		for (int i = 0; i < 30; i++) { EngineLoop.Frame(); perfect.tester.update(); }
		perfect.onKillEnemy(enemy, false, false);
		Assert.True(perfect.isWorking);
		for (int i = 0; i < 120; i++) { EngineLoop.Frame(); perfect.tester.update(); }
		perfect.onKillEnemy(enemy, false, false);
		Assert.False(perfect.isWorking);
	}

	[Fact]
	public void ReinitClonesTheMissionsAgainAndLeavesTheAssetsAlone()
	{
		StartScoreManager();
		StartPlayer();
		Missions set = TaskSet("again");
		Mission asset = set.array[0];
		// The level set holds one mission, Level1, whose three tasks are all perfect tasks.
		TaskManager manager = StartTaskManager(set, MakeMissions(MakeMission("Level1", (MakeTask<TaskPerfect>("perfect"), 1), (MakeTask<TaskPerfect>("p2"), 1), (MakeTask<TaskPerfect>("p3"), 1))));
		Kill(Prefab<Enemy>("soldier"));

		// Both managers are reinitialised. The set still holds the same asset, whose tasks[0] is
		// still null, while CurrentMission is a different object named again1, so the manager
		// works on a copy.
		manager.Reinit();
		manager.getLevelMissionMgr().Reinit();
		Assert.Same(asset, set.array[0]);
		Assert.Null(asset.tasks[0]);
		Assert.NotSame(asset, manager.CurrentMission);
		Assert.Equal("again1", manager.CurrentMission.name);
		// Two kills reach the copied kill task's amount of 2.
		Kill(Prefab<Enemy>("soldier"));
		Kill(Prefab<Enemy>("soldier"));
		Assert.True(manager.CurrentMission.tasks[0].IsDone());
	}

	/// <summary>
	/// A UILabel is added before the UIText on the same child object of parent.
	/// </summary>
	static UIText Text(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.AddComponent<UILabel>();
		return go.AddComponent<UIText>();
	}

	[Fact]
	public void LevelMissionScreenShowsTheLevelsTasks()
	{
		TaskCollect collect = MakeTask<TaskCollect>("collect");
		collect.itemPrefab = Prefab<DroppedItem>("drop_coin");
		// The description string is what the first row's description label is expected to show.
		collect.description = "collect_coins";
		Mission level = MakeMission("Level1", (collect, 2), (MakeTask<TaskPerfect>("perfect"), 1), (MakeTask<TaskUseWeapon>("use"), 1));
		StartScoreManager();
		TaskManager manager = StartTaskManager(TaskSet("main"), MakeMissions(level));
		// The level's config names its mission.
		Global.Instance.levelManager.setCurrentLevel(1);
		Assert.Equal("Level1", manager.getLevelMissionMgr().CurrentMission.name);
		// One coin leaves collect at 1 of 2, and the perfect event finishes the second task.
		Evt<string>.Dispatch("TaskCollectEvent", "drop_coin(Clone)");
		Evt.Dispatch("TaskPerfectEvent");

		GameObject screenGo = new GameObject("LevelMissionScreen");
		// The screen is built inactive, with three empty children under slots and a separate row
		// template holding description and progress labels and a done mark. It is then activated
		// and given one frame.
		screenGo.SetActive(false);
		LevelMissionScreen screen = screenGo.AddComponent<LevelMissionScreen>();
		Transform slots = new GameObject("slots").transform;
		slots.parent = screenGo.transform;
		for (int i = 0; i < 3; i++) new GameObject("slot" + i).transform.parent = slots;
		GameObject slot = new GameObject("slot");
		MissionScreenLevelTaskSlot row = slot.AddComponent<MissionScreenLevelTaskSlot>();
		row.descriptionLabel = Text("description", slot.transform);
		row.progressLabel = Text("progress", slot.transform);
		row.doneMark = new GameObject("done");
		row.doneMark.transform.parent = slot.transform;
		screen.slots = slots;
		screen.slot = slot;
		screen.progressLabel = Text("progress", screenGo.transform);
		screenGo.SetActive(true);
		EngineLoop.Frame();

		// Rows are found under slots, three in all. The first shows "1 / 2" with its done mark
		// hidden, the second is marked done, and the screen label starts with "1/3" for one
		// finished task out of three.
		MissionScreenLevelTaskSlot[] rows = slots.GetComponentsInChildren<MissionScreenLevelTaskSlot>();
		Assert.Equal(3, rows.Length);
		Assert.Equal("collect_coins", rows[0].descriptionLabel.text);
		Assert.Equal("1 / 2", rows[0].progressLabel.text);
		Assert.False(rows[0].doneMark.activeSelf);
		Assert.True(rows[1].doneMark.activeSelf);
		Assert.StartsWith("1/3", screen.progressLabel.text);
	}

	/// <summary>
	/// The category is inactive, and its collection holds the given items in order.
	/// </summary>
	static GearCategory ShopCategory(string name, params GearItem[] items)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		GearCategory category = go.AddComponent<GearCategory>();
		category.collection = ScriptableObject.CreateInstance<GearItemCollection>();
		category.collection.items.AddRange(items);
		return category;
	}

	static WeaponItem Weapon(string key, int price)
	{
		WeaponItem weapon = ScriptableObject.CreateInstance<WeaponItem>();
		weapon.itemKey = key;
		weapon.price = price;
		return weapon;
	}

	[Fact]
	public void ShopRedPointShowsAnAffordableWeaponUntilItIsBought()
	{
		WeaponItem pistol = Weapon("pistol", 100);
		WeaponItem rifle = Weapon("rifle", 300);
		// The pistol goes through the array overload of BuyItem first, so the rifle is the weapon
		// later reported as the first one not unlocked.
		PersistentDataAccessors.BuyItem(0, 0, 0, 0, new GearItem[] { pistol });
		GameObject mainDot = new GameObject("dot");
		GameObject shop = new GameObject("Shop");
		shop.SetActive(false);
		RedPoint_Main main = shop.AddComponent<RedPoint_Main>();
		main.Weapons = ShopCategory("Weapons", pistol, rifle);
		main.Boosts = ShopCategory("Boosts");
		main.Powerups = ShopCategory("Powerups");
		main.RedPoint = mainDot;
		GameObject buttonDot = new GameObject("dot");
		GameObject button = new GameObject("WeaponsButton");
		button.SetActive(false);
		RedPoint point = button.AddComponent<RedPoint>();
		point.mRedPointType = RedPointType.RT_SHOPWEAPONS;
		point.RedPointObj = buttonDot;
		shop.SetActive(true);
		button.SetActive(true);

		// At 200 coins the 300-coin rifle is out of reach, so both dots stay off after a frame. At
		// 500 coins both turn on, and the rifle is the weapon reported.
		UserPreferences.SoftCurrency = 200;
		EngineLoop.Frame();
		Assert.False(mainDot.activeSelf);
		Assert.False(buttonDot.activeSelf);

		UserPreferences.SoftCurrency = 500;
		EngineLoop.Frame();
		Assert.True(mainDot.activeSelf);
		Assert.True(buttonDot.activeSelf);
		Assert.Same(rifle, RedPoint_Main.Get().GetFirstNotUnlockedWeapon());

		// Buying the rifle returns true, and after one frame both dots turn off, since no weapon
		// is left to unlock.
		Assert.True(PersistentDataAccessors.BuyItem(rifle));
		EngineLoop.Frame();
		Assert.False(mainDot.activeSelf);
		Assert.False(buttonDot.activeSelf);
	}
}
