using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace GunTests;

/// <summary>
/// The game scene of a run, built as the scene file would: the level root, the player with camera, health and
/// weapons, the player manager, the UI manager and the equipment. Fields are set before the first frame runs Start.
/// </summary>
public class RunScene
{
	public GameObject levels, player, body, modules;
	public LocationInfo location;
	public PlayerManager manager;
	public PlayerWeapon weapon;
	public PlayerHealth health;
	public UIManager ui;
	public EquipmentManager equipment;
	public ScoreManager score;
	public RevivePanel revivePanel;
	public QuickReviveProgress reviveProgress;
	public PanelBattleResult result;
	public WeaponItem pistol, rifle;
	public RebirthItem rebirth;
	public readonly List<string> errors = new List<string>();

	/// <summary>Where prefabs wait: an inactive root, so they are not awake, while their copies are.</summary>
	static GameObject shelf;

	public static GameObject Prefab(string name)
	{
		if (!shelf) { shelf = new GameObject("Assets"); shelf.SetActive(false); }
		return Child(name, shelf);
	}

	public static T Item<T>(string key) where T : GearItem
	{
		T item = ScriptableObject.CreateInstance<T>();
		item.itemKey = key;
		item.gearName = key;
		item.name = key;
		return item;
	}

	public static WeaponItem Weapon(string key, float damage, int clip)
	{
		WeaponItem weapon = Item<WeaponItem>(key);
		weapon.damage = damage;
		weapon.clipCapacity = clip;
		weapon.rateOfFire = 10;
		weapon.reloadTime = 0.5f;
		weapon.switchTime = 0.1f;
		weapon.accuracy = 1;
		weapon.animationWeaponName = key;
		weapon.shootSounds = weapon.startShootingSounds = weapon.stopShootingSounds = weapon.betweenShotsSounds = weapon.echoSounds = new AudioClip[0];
		return weapon;
	}

	static GearItemCollection Collection(params GearItem[] items)
	{
		GearItemCollection collection = ScriptableObject.CreateInstance<GearItemCollection>();
		collection.items.AddRange(items);
		return collection;
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>A weapon model on the body: tagged "weapon", with its bullet source and muzzle flash.</summary>
	public GameObject AddWeaponModel(string key)
	{
		GameObject model = Child(key, body);
		model.tag = "weapon";
		GameObject source = Child(key + "_bulletSource", body);
		Child("muzzle", Child("MuzzleFx", source)).AddComponent<ParticleEmitter>();
		return model;
	}

	/// <summary>A set of one silent line or clip each.</summary>
	static PlayerSoundSet Sounds()
	{
		PlayerSoundSet sounds = ScriptableObject.CreateInstance<PlayerSoundSet>();
		SoundAsset[] line = { ScriptableObject.CreateInstance<SoundAsset>() };
		sounds.death = sounds.beingHit = sounds.headshotTaunt = sounds.killTaunt = sounds.healed = sounds.revive = sounds.levelStart = sounds.waveStart = line;
		sounds.walkSounds = sounds.climbSounds = sounds.metalSounds = sounds.woodSounds = sounds.objectSounds = new[] { new AudioClip() };
		return sounds;
	}

	/// <summary>The model of an equipped weapon on the player's body.</summary>
	public GameObject Model(string key)
	{
		return body.transform.Find(key).gameObject;
	}

	/// <summary>
	/// An endless run's scene. The pistol is the primary weapon; the bought one (a rifle unless given) is in the
	/// weapon slot.
	/// </summary>
	public RunScene(WeaponItem bought = null, int level = 0)
	{
		Application.RegisterLogCallback((text, stack, type) => { if (type == LogType.Exception) errors.Add(text); });

		ObscuredPrefs.SetInt("tutorialPassed", 1);
		new GameObject("Tutorial").AddComponent<TutorialManager>();

		if (!UnityHelpers.MonoSingleton<TaskManager>.exists)
			Tasks();

		// The level chosen in the menu (Global outlives the scenes): none for the endless run, -1 for as chosen.
		if (level >= 0)
			Global.Instance.onEnterLevel(level);

		levels = new GameObject(PlayerManager._levels);
		location = levels.AddComponent<LocationInfo>();
		location.endless = true;
		location.moduleContainer = ScriptableObject.CreateInstance<ModuleContainer>();
		location.moduleContainer._modules = new List<string> { "street_start", "street_1", "street_2" };

		pistol = Weapon("desert_eagle", 10, 3);
		rifle = bought ?? Weapon("ak-47", 20, 4);
		rebirth = Item<RebirthItem>("rebirth");
		rebirth.price = 5;
		rebirth.consumable = true;
		equipment = new GameObject("EquipmentManager").AddComponent<EquipmentManager>();
		equipment.allAvailableInGameWeapons = Collection(pistol, rifle);
		equipment.allAvailableInGamePowerups = Collection(rebirth);
		equipment.afterRevivePowerups = Collection();
		equipment.droppedWeaponPrefabs = new List<DroppedItem>();
		equipment.weaponSlotName = "weapon";
		equipment.defaultEquippedWeapon = pistol;
		// The bought rifle is in the weapon slot; the pistol stays the primary.
		PersistentDataAccessors.EquipItemToSlot("weapon", rifle.itemKey);

		score = new GameObject("ScoreManager").AddComponent<ScoreManager>();
		score.coinsCollectedEvent = "CoinsCollected";

		GameObject bullets = new GameObject("BulletsPool");
		bullets.SetActive(false);
		BulletsPool pool = bullets.AddComponent<BulletsPool>();
		pool.enemyBulletPrefab = pool.playerBulletPrefab = Prefab("bullet");
		bullets.SetActive(true);

		new GameObject("Dynamic");
		GameObject bonusObject = new GameObject("BonusManager");
		bonusObject.SetActive(false);
		BonusManager bonus = bonusObject.AddComponent<BonusManager>();
		bonus.wordsSet = ScriptableObject.CreateInstance<WordsSet>();
		bonus.wordsSet.words.Add("GUN");
		bonusObject.SetActive(true);
		CoinsPool coins = new GameObject("CoinsPool").AddComponent<CoinsPool>();
		GameObject coin = Prefab("drop_coin");
		coin.AddComponent<Rigidbody>();
		coin.AddComponent<SimpleRotateItem>();
		coin.AddComponent<DroppedItem>().itemType = DroppableItemEnum.coin;
		coins.coinPrefab = coin.GetComponent<DroppedItem>();

		player = new GameObject("Player");
		player.tag = "Player";
		player.SetActive(false);
		player.AddComponent<AudioSource>();
		body = Child("Player_model", player);
		body.AddComponent<AnimationStateController>().stateSet = States("idle", "shoot", "reload", "hideWeapon", "showWeapon");
		foreach (GearItem item in equipment.allAvailableInGameWeapons.items)
			AddWeaponModel(item.itemKey);

		CameraController camera = player.AddComponent<CameraController>();
		camera.PlayerBody = body;
		ui = player.AddComponent<UIManager>();
		ui.revivePanel = Child("RevivePanel", player);
		revivePanel = ui.revivePanel.AddComponent<RevivePanel>();
		revivePanel.progress = reviveProgress = Child("Progress", ui.revivePanel).AddComponent<QuickReviveProgress>();
		revivePanel.btnRevive = Child("BtnRevive", ui.revivePanel);
		revivePanel.btnReviveMoney = Child("BtnReviveMoney", ui.revivePanel);
		ReviveButton button = revivePanel.btnRevive.AddComponent<ReviveButton>();
		button.progress = reviveProgress;
		button.parent = revivePanel;
		ui.pauseMenu = Child("PauseMenu", player);
		ui.inventory = Child("Inventory", player);
		ui.killed = Child("Killed", player);
		ui.killedHostages = Child("KilledHostages", player);
		ui.prepareToPlay = Child("PrepareToPlay", player);
		health = player.AddComponent<PlayerHealth>();
		health.HealthAnimation = health.ArmourAnimation = player.AddComponent<Animation>();
		health.playerSoundSet = Sounds();
		player.AddComponent<Fx_MuzzleFlash>();
		weapon = player.AddComponent<PlayerWeapon>();
		weapon.playerBody = body;
		weapon.playerCamera = Child("Camera", player).AddComponent<Camera>();
		weapon.playerSoundSet = health.playerSoundSet;
		weapon.aimSign = Child("AimSign", player);
		weapon.reloadNotification = Child("ReloadNotification", player).AddComponent<UISmoothShowAndHide>();
		weapon.bulletsLeftLabel = Child("BulletsLeft", player).AddComponent<UILabel>();
		weapon.bulletsLeftAnimation = weapon.reloadButtonAnimation = weapon.bulletsLeftLabel.gameObject.AddComponent<Animation>();
		weapon.autoReload = true;
		camera.playerWeaponComponent = weapon;
		GameObject hpBar = Child("EnemyHp", player);
		hpBar.AddComponent<UISlider>();
		Child("Foreground", hpBar).AddComponent<UISprite>();
		Child("Background", hpBar).AddComponent<UISprite>();
		weapon.enemyHpProgressBar = hpBar.AddComponent<EnemyHealthBar>();

		GameObject managerObject = new GameObject("PlayerManager");
		managerObject.SetActive(false);
		AmbientSoundManager ambient = managerObject.AddComponent<AmbientSoundManager>();
		ambient.musicSource = ambient.gameSource = ambient.additionsSource = managerObject.AddComponent<AudioSource>();
		ambient.menuMusic.Add(new AudioClip());
		ambient.gameAmbient.Add(new AudioClip());
		ambient.gameAmbientAdditions.Add(new AudioClip());
		manager = managerObject.AddComponent<PlayerManager>();
		manager.CameraControllerOwner = player;
		manager.loadingObj = Child("Loading", managerObject);
		manager.ReviveCost = new List<int> { 1, 2 };
		manager.playerHealth = health;
		manager.playerSoundSet = health.playerSoundSet;
		manager.panelBattleResult = result = Child("BattleResult", managerObject).AddComponent<PanelBattleResult>();
		result.uiSuccess = Child("Success", result.gameObject).AddComponent<UIBattleResultSuccess>();
		result.uiFailed = Child("Failed", result.gameObject).AddComponent<UIBattleResultFailed>();
		result.uiFailed.labelScore = Child("Score", result.uiFailed.gameObject).AddComponent<UILabel>();
		result.uiFailed.labelKo = Child("Ko", result.uiFailed.gameObject).AddComponent<UILabel>();
		result.uiFailed.BtnRight = Child("Retry", result.uiFailed.gameObject);
		result.gameObject.SetActive(false);
		manager.balance = ScriptableObject.CreateInstance<BalanceGlobal>();
		manager.balance.CreateInit();
		// One band of modules from the first on.
		manager.balance.prop_moduleRanges.Add(new BalanceProperty { _from = 0 });
		managerObject.SetActive(true);
		player.SetActive(true);

		// The module assets as the game's Resources folder holds them.
		GameObject crate = Prefab("crate");
		foreach (string name in Global.Instance.levelManager.getCurLevelModule() ?? location.moduleContainer.modules)
			Resources.Register(global::Module.ModulesPathForResources + name + ".module", Module(name, crate));
		modules = new GameObject("ModuleManager");
		modules.AddComponent<ModuleManager>();
	}

	static AnimationStateSet States(params string[] actions)
	{
		AnimationStateSet states = ScriptableObject.CreateInstance<AnimationStateSet>();
		foreach (string action in actions)
			states.AddState(new AnimationClip { name = action, length = 0.1f }, " ", " ", " ", action, " ", " ");
		return states;
	}

	/// <summary>
	/// A terrorist prefab (not awake, as an asset is): it stands and shoots at the player by its plan, every shot
	/// a hit after the first second.
	/// </summary>
	public static GameObject EnemyPrefab(float damage)
	{
		GameObject prefab = Prefab("terrorist");
		prefab.AddComponent<Rigidbody>();
		prefab.AddComponent<SimpleHitController>();
		prefab.AddComponent<AnimationStateController>().stateSet = States("idle", "shoot", "reload", "die");
		Child("bulletSpawnPoint", prefab);
		Enemy enemy = prefab.AddComponent<Enemy>();
		enemy.enemyType = "soldier";
		enemy.hp = 10;
		enemy.goldKillValue = 2;
		enemy.prefabsToAdd = enemy.enemyPointerPrefabs = new GameObject[0];
		// No voice: the engine stand-in's AddComponent by name does not find its own AudioSource, so the enemy has none.
		enemy.soundSets = new TerroristSoundSet[0];
		enemy.hit = ScriptableObject.CreateInstance<AnimationMix>();
		enemy.hit.animationSet = States("hit");
		EnemyShooting shooting = prefab.AddComponent<EnemyShooting>();
		shooting.bullet = Prefab("enemy_bullet");
		shooting.damage = damage;
		shooting.startHitMin = shooting.startHitMax = 1;
		shooting.continueHitMin = shooting.continueHitMax = 0;
		shooting.reloadingEnabled = false;
		return prefab;
	}

	static EnemyCommandDelay Delay(float duration)
	{
		EnemyCommandDelay delay = ScriptableObject.CreateInstance<EnemyCommandDelay>();
		delay.duration = duration;
		return delay;
	}

	/// <summary>The menu's chapter panel with a slot for each of the chapter's first levels, filled.</summary>
	public static PanelLevelLogic LevelPanel(int slots)
	{
		Tasks();
		new GameObject("MainMenu").AddComponent<MainMenuLogic>();
		PanelLevelLogic panel = new GameObject("PanelLevel").AddComponent<PanelLevelLogic>();
		for (int s = 0; s < slots; s++)
		{
			LevelSlotInfo slot = new GameObject("Slot").AddComponent<LevelSlotInfo>();
			slot.btn = Child("Button", slot.gameObject);
			for (int i = 0; i < 3; i++)
			{
				LevelStart star = new GameObject("Star").AddComponent<LevelStart>();
				star.ImgLightStar = new GameObject("Light");
				slot.StarList.Add(star);
			}
			panel.slotUIList.Add(slot);
		}
		panel.label_rank = new GameObject("Rank").AddComponent<UILabel>();
		EngineLoop.Frame();
		panel.initUI();
		return panel;
	}

	/// <summary>A module asset: one crate in a 10 m box.</summary>
	public static Module Module(string name, GameObject crate)
	{
		Module module = ScriptableObject.CreateInstance<Module>();
		module.name = name;
		module._prefabs = new List<GameObject> { crate };
		module._transforms = new List<Module.TransformData> { new Module.TransformData(crate.transform) };
		module.boundsSize = new Vector3(10, 5, 10);
		module._ranges = new List<int> { 0 };
		return module;
	}

	/// <summary>A path of one point where the enemy starts shooting and waits.</summary>
	public static GameObject ShootingPath(Vector3 position)
	{
		GameObject go = new GameObject("path");
		EnemyPath path = go.AddComponent<EnemyPath>();
		WayPoint point = ScriptableObject.CreateInstance<WayPoint>();
		point.position = position;
		point.command = ScriptableObject.CreateInstance<EnemyCommandCustom>();
		point.command.commands.Add(Delay(0.5f));
		point.command.commands.Add(ScriptableObject.CreateInstance<EnemyCommandStartShooting>());
		point.command.commands.Add(Delay(60));
		path._points.Add(point);
		return go;
	}

	/// <summary>
	/// A stretch of the level the player walks (a child of the level root, as the scene has it): a point per
	/// entry, each holding its wave or none, the player free to turn and shoot on them.
	/// </summary>
	public PlayerPath AddPath(string name, bool starting, params EnemyWave[] waves)
	{
		GameObject go = Child(name, levels);
		go.AddComponent<PathContainer>().Init();
		PlayerPath path = go.AddComponent<PlayerPath>();
		path.startingPath = starting;
		for (int i = 0; i < waves.Length; i++)
		{
			PlayerPoint point = ScriptableObject.CreateInstance<PlayerPoint>();
			point.container = path;
			point.position = new Vector3(-2 * i, 0, 0);
			point.startingPoint = starting && i == 0;
			point.rotationEnabled = point.shootingEnabled = true;
			point.enemyWave = waves[i];
			path._points.Add(point);
			if (waves[i] != null)
				go.GetComponent<PathContainer>()._waves.Add(waves[i]);
		}
		return path;
	}

	/// <summary>A wave of one enemy on each path, as a player point holds it.</summary>
	public static EnemyWave Wave(GameObject enemyPrefab, params GameObject[] paths)
	{
		EnemyWave wave = ScriptableObject.CreateInstance<EnemyWave>();
		wave.spawns = new List<Spawn>();
		foreach (GameObject path in paths)
		{
			Spawn spawn = Spawn.InstantiateNew();
			spawn.prefab = enemyPrefab;
			spawn.path = path;
			spawn.spawnType = SpawnType.Enemy;
			wave.spawns.Add(spawn);
		}
		return wave;
	}

	static Mission KillMission(string name, params int[] kills)
	{
		Mission mission = ScriptableObject.CreateInstance<Mission>();
		mission.name = name;
		for (int i = 0; i < Mission.tasksPerMission; i++)
		{
			TaskKill kill = ScriptableObject.CreateInstance<TaskKill>();
			kill.name = name + "_kill" + i;
			mission.taskInstances[i] = new Mission.TaskInstance { task = kill, amount = kills[i] };
		}
		return mission;
	}

	/// <summary>
	/// The task manager (it outlives scenes): a main mission of long kill tasks, and the first two levels'
	/// missions, whose three stars are one kill, two kills and ten kills.
	/// </summary>
	public static TaskManager Tasks()
	{
		GameObject go = new GameObject("TaskManager");
		go.SetActive(false);
		go.AddComponent<AudioSource>();
		TaskManager manager = go.AddComponent<TaskManager>();
		manager.missions = ScriptableObject.CreateInstance<Missions>();
		manager.missions.array = new[] { KillMission("mission", 100, 100, 100) };
		manager.levelMissions = ScriptableObject.CreateInstance<Missions>();
		manager.levelMissions.array = new[] { KillMission("Level1", 1, 2, 10), KillMission("Level2", 1, 2, 10) };
		manager.ranks = ScriptableObject.CreateInstance<RanksDefinition>();
		manager.ranks.ranks = new List<RanksDefinition.Rank> { new RanksDefinition.Rank() };
		go.SetActive(true);
		return manager;
	}

	/// <summary>The address of a game server stand-in that has stopped: nothing answers there.</summary>
	public static string StoppedServer()
	{
		GameServer.Server server = new GameServer.Server();
		server.Start(0);
		server.Stop();
		return "localhost:" + server.Port;
	}

	/// <summary>Runs frames until the condition holds; false if it did not within the limit.</summary>
	public static bool RunUntil(System.Func<bool> condition, int limit = 300)
	{
		for (int i = 0; i < limit && !condition(); i++)
			EngineLoop.Frame();
		return condition();
	}

	/// <summary>The first frame starts everything; the prepare-to-play screen is closed as its button does.</summary>
	public void Play()
	{
		EngineLoop.Frame();
		manager.HidePrepareToPlay();
	}
}
