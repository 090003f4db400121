/*
 * Represents a pickup dropped in the level. ActivateBonus applies its effect by itemType (coins,
 * powerups, weapon switches, clip refills, letters), broadcasts the activateBonus event, disables
 * the collider and then calls HideHologram. ShowHologram builds an optional floating NGUI label
 * over the item, and Update blinks it, or the mesh, by shrinking autoHideLenght until it hides.
 * HiddingInProgress is state shared by HideHologram and Update: it blocks a second hide and stops
 * the blinking while an exit animation or delayed callback is pending. Awake swaps in a letter
 * model for letter drops, and the clip and weapon cases rely on the PlayerWeapon cached in Start.
 */
using System;
using UnityEngine;
using UnityHelpers;
using ExtensionMethods;

public class DroppedItem : MonoBehaviour
{
	public GearItem item;
	public DroppableItemEnum itemType;
	/// <summary>
	/// Set when a letter drop got no prefab, and ShowHologram then returns at once.
	/// </summary>
	public bool hologramIsNotAbleToShow = false;
	public GameObject ingame_drop;
	public GameObject hologramPrefab;
	/// <summary>
	/// autoHideLenght is the current blink interval and is multiplied by autoHideMultiplier after
	/// each blink. With 1.5 and 0.7 it goes 1.5, 1.05, 0.735 and so on, and on the 13th shrink it
	/// falls to 0.02 or below (1.5 × 0.7^13 ≈ 0.0145), which hides the hologram.
	/// </summary>
	public float autoHideLenght = 1.5f, autoHideMultiplier = 0.7f;
	public bool destroyAfterActivate = false;
	/// <summary>
	/// isVisible tracks the last MakeVisible state. autoHideTimer is compared against
	/// autoHideLenght in Update and is zeroed by ShowHologram and by each blink.
	/// </summary>
	bool isVisible = true; float autoHideTimer = 0;
	/// <summary>
	/// True while a HideHologram animation or delayed callback is pending. While set, HideHologram
	/// does nothing and Update does not blink.
	/// </summary>
	public bool HiddingInProgress { get; private set; }
	GameObject coinPrefab;
	public AudioClip onDestroySound;
	public bool moveOnDestroy = false;
	public GameObject particles;
	public GameObject dropIcon;
	public bool createdFromPool = false;
	public bool releasedToPool = false;
	/// <summary>
	/// Text placed on the hologram's label child.
	/// </summary>
	public string title = string.Empty;
	/// <summary>
	/// When set, the owning enemy is notified through PowerupWaitFinished once the item is
	/// activated.
	/// </summary>
	[HideInInspector]
	public Enemy enemyOwner = null;
	public Component tween = null;
	#region unity
	PlayerWeapon playerWeapon = null;
	MeshRenderer meshRenderer = null;

	void Awake()
	{
		// Only letter drops replace their model, chosen at spawn.
		if(itemType == DroppableItemEnum.letter)
		{
			// Clears the placeholder children so only the chosen letter model remains.
			foreach( Transform child in this.transform )
				UnityEngine.GameObject.Destroy( child.gameObject );
			
			GameObject prefab = null; string letterName = string.Empty;
			// BonusManager fills prefab and letterName by ref, and a null prefab means no letter
			// was provided.
			BonusManager.instance.GetLetterPrefabForInstantiateNow( ref prefab, ref letterName );
			if( prefab != null )
			{
				GameObject obj = GameObject.Instantiate( prefab ) as GameObject;
				if( obj != null )
				{
					obj.transform.parent = this.transform;
					// Copies the prefab's local transform so the model sits under this item as it
					// was authored.
					obj.transform.localScale = prefab.transform.localScale;
					obj.transform.localPosition = prefab.transform.localPosition;
					obj.transform.localRotation = prefab.transform.localRotation;
						
					// The object's name carries the letter to ActivateBonus, which passes it to
					// CollectLetter.
					this.gameObject.name = letterName;
				}
			}
			//	destroy item
			else
			{
				// Without a letter, the collider is removed first so the item can't be picked up
				// during the 0.5 s before it is destroyed, and the hologram is blocked.
				Collider col = GetComponent<Collider>();
				if( col != null ) UnityEngine.GameObject.Destroy( col );
				
				UnityEngine.GameObject.Destroy( this.gameObject, 0.5f );
				hologramIsNotAbleToShow = true;
			}
		}
	}

	void Start()
	{
		// Requires an object tagged Player that has a PlayerWeapon.
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		playerWeapon = player.GetComponent<PlayerWeapon>();
		// The first MeshRenderer in the children is the blink target when no hologram exists.
		meshRenderer = this.gameObject.FindGameObjectWithComponentInChilds<MeshRenderer>();
	}

	public void ShowHologram()
	{
		if(hologramIsNotAbleToShow) return;

		if(hologramPrefab)
		{
			hologram = GameObject.Instantiate(hologramPrefab) as GameObject;
			hologram.transform.parent = transform;
			hologram.transform.localScale = hologramPrefab.transform.localScale;
			hologram.transform.localPosition = hologramPrefab.transform.localPosition;

			GameObject spriteObject = hologram.FindGameObjectWithNameInChilds("sprite");
			var destScale = spriteObject.transform.localScale;
			// The sprite starts at zero scale and eases out to its prefab scale over 0.5 s.
			spriteObject.transform.localScale = Vector3.zero;
			var sprite = spriteObject.GetComponent<UISprite>();
			// Depth 4 for sprites, 5 for the drop icon and 6 for labels stacks the text above the
			// icon and the icon above the background.
			sprite.depth = 4;

			GameObject labelObject = hologram.FindGameObjectWithNameInChilds("label");
			labelObject.GetComponent<UILabel>().text = title;
			labelObject.GetComponent<UILabel>().depth = 6;

			GameObject shootToPickLabelObject = hologram.FindGameObjectWithNameInChilds("shootToPickLabel");
			shootToPickLabelObject.GetComponent<UILabel>().depth = 6;

			var scaleTo = new ScaleTo(destScale, 0.5f);
			var easeAction = new EaseExponentialOut(scaleTo);
			easeAction.Start(spriteObject);


			
			// The optional second sprite pops in the same way.
			GameObject sprite2Object = hologram.FindGameObjectWithNameInChilds("sprite2");
			if (sprite2Object != null)
			{
				var destScale2 = sprite2Object.transform.localScale;
				sprite2Object.transform.localScale = Vector3.zero;
				var sprite2 = sprite2Object.GetComponent<UISprite>();
				sprite2.depth = 4;
				
				var scaleTo2 = new ScaleTo(destScale2, 0.5f);
				var easeAction2 = new EaseExponentialOut(scaleTo2);
				easeAction2.Start(sprite2Object);
			}


			if(dropIcon)
			{
				GameObject dropIconIns = GameObject.Instantiate(dropIcon) as GameObject;
				dropIconIns.transform.parent = hologram.transform;
				dropIconIns.transform.localScale = dropIcon.transform.localScale;
				dropIconIns.transform.localPosition = dropIcon.transform.localPosition;
				dropIconIns.GetComponentInChildren<UISprite>().depth = 5;

				// Moves the icon 20 units up with sine easing over 1.47 s, repeated by
				// RepeatForever. The action is kept in iconFlying so HideHologram can abort it.
				MoveLocalTo moveLocalTo = new MoveLocalTo(dropIconIns.transform.localPosition + Vector3.up * 20f, 1.47f);
				EaseSineInOut easeSineInOut = new EaseSineInOut(moveLocalTo);
				iconFlying = new RepeatForever(easeSineInOut);
				iconFlying.Start(dropIconIns);
			}
		}

		// Showing the hologram restarts the blink cycle.
		autoHideTimer = 0;
		isVisible = true;
	}

	void Update()
	{
		// Blinking is frozen while the game is paused.
		if(PlayerManager.instance.paused) return;

		if(!HiddingInProgress)
		{
			if(isVisible)
			{
				// Each time the timer reaches the current length, the timer resets and the length
				// shrinks. Above 0.02 the item is hidden for one blink. At or below 0.02,
				// HideHologram(true) runs, which skips the exit animations.
				if(autoHideTimer >= autoHideLenght)
				{
					autoHideTimer = 0;
					autoHideLenght *= autoHideMultiplier;
					if(autoHideLenght > 0.02f) MakeVisible(false);
					else HideHologram(true);
				}
			}
			else
			{
				// A hidden item is shown again on the next unpaused frame, so each blink lasts one
				// frame.
				MakeVisible(true);
				isVisible = true;
			}
		}
	}

	public void MakeVisible(bool visible)
	{
		isVisible = visible;

		// Fades the hologram panel when there is one. The mesh renderer is toggled only when no
		// hologram was built.
		if(hologram != null)
		{
			hologram.GetComponent<UIPanel>().alpha = visible ? 1 : 0;
		}
		else if(meshRenderer != null)
		{			
			meshRenderer.enabled = visible;
		}
	}
	#endregion

	#region logic

	public void OnEnable()
	{
		// Each time a coin is enabled, its SimpleRotateItem is reset with a duration of 3.
		if(itemType == DroppableItemEnum.coin)
		{
			SimpleRotateItem simpleRotateItem = gameObject.GetComponent<SimpleRotateItem>();
			if(simpleRotateItem != null)
			{
				simpleRotateItem.duration = 3f;
				simpleRotateItem.Reset();
			}
		}
	}

	public void ActivateBonus()
	{
		switch(itemType)
		{
		case DroppableItemEnum.star:
			break;
		case DroppableItemEnum.coin_bag:
			{
				// Six coins are thrown physically and the rest are credited at once. With
				// bonusZoneCoinsValue 20, CollectCoin(14) runs now, and both task events are
				// dispatched 20 times in all.
				int fallingCount = 6;
				int totalCount = ScoreManager.Instance.bonusZoneCoinsValue - fallingCount;
				ScoreManager.Instance.CollectCoin(totalCount);
				for(int i = 0; i < totalCount; i++)
				{
					Evt<string>.Dispatch("TaskCollectEvent", "drop_coin");
					Evt<string>.Dispatch("TaskCollectWithoutVacuumEvent", "drop_coin");
				}

				for(int i = 0; i < fallingCount; i++)
				{
					Evt<string>.Dispatch("TaskCollectEvent", "drop_coin");
					Evt<string>.Dispatch("TaskCollectWithoutVacuumEvent", "drop_coin");

					// Coins spawn 0.05 s apart, from 0.05 s to 0.30 s, at the item's position as
					// it is when each call fires. This object is passed as the call's owner.
					UnityHelpers.Delayed.Call(0.05f + i * 0.05f, () =>
					{
						GameObject spawnedCoin = CoinsPool.instance.GetCoin().gameObject;
						if(spawnedCoin != null)
						{
							spawnedCoin.transform.position = transform.position;
							EnemyHitHelpers.CoinDrop(spawnedCoin.rigidbody, spawnedCoin.GetComponent<SimpleRotateItem>());	
						}
					}, gameObject);
				}
			}
		break;
		case DroppableItemEnum.coin:
				ScoreManager.Instance.CollectCoin(1);
			break;
		case DroppableItemEnum.coin_vacuum:
			// Each powerup case activates the matching EquipmentManager powerup and counts one
			// collected item.
			EquipmentManager.Instance.ActivatePowerup<CoinVacuumItem>();
			ScoreManager.Instance.CollectItem();
			break;
		case DroppableItemEnum.medal:
			ScoreManager.Instance.CollectMedal();
			break;
		case DroppableItemEnum.medikit:
			EquipmentManager.Instance.ActivatePowerup<MedikitItem>();
			ScoreManager.Instance.CollectItem();
			break;
		case DroppableItemEnum.awesome_ammo:
			EquipmentManager.Instance.ActivatePowerup<AwesomeAmmoItem>();
			ScoreManager.Instance.CollectItem();
			break;
		case DroppableItemEnum.bullet_time:
			EquipmentManager.Instance.ActivatePowerup<BulletTimeItem>();
			ScoreManager.Instance.CollectItem();
			break;
		case DroppableItemEnum.die_hard:
			EquipmentManager.Instance.ActivatePowerup<DieHardItem>();
			ScoreManager.Instance.CollectItem();
			break;
		case DroppableItemEnum.mystery_box:
			EquipmentManager.Instance.ActivatePowerup<MysteryBoxItem>();
			ScoreManager.Instance.CollectItem();
			break;
		case DroppableItemEnum.mega_clip:
			EquipmentManager.Instance.ActivatePowerup<MegaClipItem>();
			ScoreManager.Instance.CollectItem();
			break;
		case DroppableItemEnum.clip:
			playerWeapon.ApplySecondaryClip();
			break;
		case DroppableItemEnum.AK_47:
			// Weapon drops switch the player's weapon by key string, always passing false as the
			// second argument.
			playerWeapon.Switch("ak-47", false);
			break;
		case DroppableItemEnum.M16:
			playerWeapon.Switch("m16", false);
			break;
		case DroppableItemEnum.SPAS_12:
			playerWeapon.Switch("spas-12", false);
			break;
		case DroppableItemEnum.M249:
			playerWeapon.Switch("m249", false);
			break;
		case DroppableItemEnum.MK11:
			playerWeapon.Switch("mk11", false);
			break;
		case DroppableItemEnum.HK_MP5:
			playerWeapon.Switch("hk_mp5", false);
			break;
		case DroppableItemEnum.minigun:
			playerWeapon.Switch("minigun", false);
			break;
		case DroppableItemEnum.P90:
			playerWeapon.Switch("p90", false);
			break;
		case DroppableItemEnum.F2000:
			playerWeapon.Switch("f2000", false);
			break;
		case DroppableItemEnum.DAO12:
			playerWeapon.Switch("dao12", false);
			break;
		case DroppableItemEnum.letter:
			// A name still containing "drop" is not passed to CollectLetter, and Awake sets the
			// name to a letter only when a prefab was found.
			if(!this.gameObject.name.Contains("drop"))
				BonusManager.instance.CollectLetter(this.gameObject.name);
			break;
		default:
			DDebug.LogWarning("Unsupported drop item enum " + itemType); break;
		}
		
		// Broadcast for every type, including unsupported ones. EffectLayer matches the item
		// against its boost by itemKey.
		Evt<GearItem>.Dispatch("activateBonus", item);

		// Disabling the collider prevents a second activation, and a missing collider is logged as
		// a checkpoint error.
		Collider col = gameObject.GetComponent<Collider>();
		if(col != null) col.enabled = false;
		else TestFlightUnity.PassCheckpointWithLogError("No collider in dropped item - potential null - " + this.name);

		AudioSource coinSource = gameObject.GetComponent<AudioSource>();
		if(coinSource != null && coinSource.clip != null)
			coinSource.Play();

		// The owning enemy is notified before the hide starts.
		if(enemyOwner != null) enemyOwner.PowerupWaitFinished();
		HideHologram();
	}
	
	/// <summary>
	/// hologram is the instance built by ShowHologram and is null when none was built. iconFlying
	/// is the drop icon's repeating move.
	/// </summary>
	private GameObject hologram = null;
	private RepeatForever iconFlying = null;
	public void HideHologram(bool auto = false)
	{
		if(HiddingInProgress) return;
		
		if(iconFlying != null)
		{
			iconFlying.Abort();
			iconFlying = null;
		}
		
		if(hologram != null && !auto)
		{
			HiddingInProgress = true;

			//	hologram
			GameObject icon = hologram.FindGameObjectWithNameInChilds("sprite");
			// The pop-out runs only for an explicit hide. The sprite grows to 1.5× over 0.5 s and
			// shrinks to zero in 0.1 s, then the callback destroys the item if asked and clears
			// the flag about 0.6 s after the start.
			icon.GetComponent<UISprite>().alpha = 1;
			new Sequence(
				new EaseExponentialOut(new EaseSineInOut(new ScaleTo(hologram.transform.localScale * 1.5f, 0.5f))),
				new EaseExponentialIn(new ScaleTo(Vector3.zero, 0.1f)),
				new Call(delegate() {
					if(destroyAfterActivate) GameObject.Destroy(this.gameObject);
					
					HiddingInProgress = false;
				})
			).Start(hologram.gameObject);
			
			//	label
			UIPanel panel = hologram.GetComponent<UIPanel>();
			// Alpha is restored in case a blink left the panel hidden.
			panel.alpha = 1;
			// The label rises 100 units while fading to 0 over 0.2 s.
			GameObject label = hologram.FindGameObjectWithNameInChilds("label");
			new Simultaneity(
				new MoveLocalBy(Vector3.up * 100, 0.2f),
				new FadeUIWidgetTo(0, 0.2f)
			).Start(label);
		}

		if(moveOnDestroy && !auto)
		{
			HiddingInProgress = true;

			if(particles)
				particles.SetActive(true);
			
			// The item shrinks to zero over 1.75 s while rising 20 units over 2 s. When the
			// hologram branch also ran, its 0.6 s callback clears HiddingInProgress first.
			new ScaleTo(Vector3.zero, 1.75f).Start(gameObject);
			new Sequence(
				new EaseExponentialOut(new MoveBy(Vector3.up * 20f, 2f)),
		 		new Call(delegate() {
					// Uses Unity's destroyed-object comparison in case the item was destroyed
					// before the 2 s sequence ended.
					if(this != null && gameObject != null)
					{
						if(destroyAfterActivate) GameObject.Destroy(this.gameObject);
			
						HiddingInProgress = false;
					}
				})
			).Start(gameObject);
		}

		// This is the fallback when no animation started, which includes every auto hide. The flag
		// clears after 0.01 s, and a destroyAfterActivate item is removed 10 s later.
		if(!HiddingInProgress)
		{
			HiddingInProgress = true;
			
			Delayed.Call(0.01f, delegate() {
				if(destroyAfterActivate) GameObject.Destroy(this.gameObject, 10f);
				
				HiddingInProgress = false;
			}, gameObject);
		}
	}

	void OnDestroy()
	{
		// Assets are unloaded only when a coinPrefab reference was held.
		if(coinPrefab != null)
		{
			coinPrefab = null;
			Resources.UnloadUnusedAssets();
		}
	}
	#endregion
}
