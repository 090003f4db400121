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
	public GameObject levels, player, body;
	public LocationInfo location;
	public PlayerManager manager;
	public PlayerWeapon weapon;
	public PlayerHealth health;
	public UIManager ui;
	public EquipmentManager equipment;
	public ScoreManager score;
	public WeaponItem pistol, rifle;
	public RebirthItem rebirth;
	public readonly List<string> errors = new List<string>();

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

	/// <summary>A voice set of one silent line each; surface sounds empty.</summary>
	static PlayerSoundSet Sounds()
	{
		PlayerSoundSet sounds = ScriptableObject.CreateInstance<PlayerSoundSet>();
		SoundAsset[] line = { ScriptableObject.CreateInstance<SoundAsset>() };
		sounds.death = sounds.beingHit = sounds.headshotTaunt = sounds.killTaunt = sounds.healed = sounds.revive = sounds.levelStart = sounds.waveStart = line;
		sounds.walkSounds = sounds.climbSounds = sounds.metalSounds = sounds.woodSounds = sounds.objectSounds = new AudioClip[0];
		return sounds;
	}

	public RunScene(bool endless = true, params WeaponItem[] weapons)
	{
		Application.RegisterLogCallback((text, stack, type) => { if (type == LogType.Exception) errors.Add(text); });

		ObscuredPrefs.SetInt("tutorialPassed", 1);
		new GameObject("Tutorial").AddComponent<TutorialManager>();

		GameObject tasks = new GameObject("TaskManager");
		tasks.SetActive(false);
		tasks.AddComponent<AudioSource>();
		TaskManager taskManager = tasks.AddComponent<TaskManager>();
		taskManager.missions = ScriptableObject.CreateInstance<Missions>();
		Mission mission = ScriptableObject.CreateInstance<Mission>();
		mission.name = "mission";
		for (int i = 0; i < Mission.tasksPerMission; i++)
		{
			TaskKill kill = ScriptableObject.CreateInstance<TaskKill>();
			kill.name = "kill" + i;
			mission.taskInstances[i] = new Mission.TaskInstance { task = kill, amount = 100 };
		}
		taskManager.missions.array = new[] { mission };
		taskManager.ranks = ScriptableObject.CreateInstance<RanksDefinition>();
		taskManager.ranks.ranks = new List<RanksDefinition.Rank> { new RanksDefinition.Rank() };
		tasks.SetActive(true);

		levels = new GameObject(PlayerManager._levels);
		location = levels.AddComponent<LocationInfo>();
		location.endless = endless;

		pistol = Weapon("desert_eagle", 10, 3);
		rifle = Weapon("ak-47", 20, 4);
		rebirth = Item<RebirthItem>("rebirth");
		equipment = new GameObject("EquipmentManager").AddComponent<EquipmentManager>();
		equipment.allAvailableInGameWeapons = Collection(weapons.Length > 0 ? weapons : new GearItem[] { pistol, rifle });
		equipment.allAvailableInGamePowerups = Collection(rebirth);
		equipment.afterRevivePowerups = Collection();
		equipment.droppedWeaponPrefabs = new List<DroppedItem>();
		equipment.weaponSlotName = "weapon";
		equipment.defaultEquippedWeapon = pistol;
		// The bought rifle is in the weapon slot; the pistol stays the primary.
		PersistentDataAccessors.EquipItemToSlot("weapon", rifle.itemKey);

		score = new GameObject("ScoreManager").AddComponent<ScoreManager>();

		GameObject bullets = new GameObject("BulletsPool");
		bullets.SetActive(false);
		BulletsPool pool = bullets.AddComponent<BulletsPool>();
		pool.enemyBulletPrefab = pool.playerBulletPrefab = new GameObject("bullet");
		bullets.SetActive(true);

		player = new GameObject("Player");
		player.SetActive(false);
		player.AddComponent<AudioSource>();
		body = Child("Player_model", player);
		AnimationStateSet states = ScriptableObject.CreateInstance<AnimationStateSet>();
		foreach (string action in new[] { "idle", "shoot", "reload", "hideWeapon", "showWeapon" })
			states.AddState(new AnimationClip { name = action, length = 0.1f }, " ", " ", " ", action, " ", " ");
		body.AddComponent<AnimationStateController>().stateSet = states;
		foreach (GearItem item in equipment.allAvailableInGameWeapons.items)
			AddWeaponModel(item.itemKey);

		player.AddComponent<CameraController>().PlayerBody = body;
		ui = player.AddComponent<UIManager>();
		ui.revivePanel = Child("RevivePanel", player);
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
		managerObject.SetActive(true);
		player.SetActive(true);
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
