/*
 * Spawns dropped pickups from a prefab list, plays a drop animation that ends by showing the
 * item's hologram, and reports the drop-chance bonus of a bought item. Init resets
 * EquipmentManager's weapon drop pool and keeps weapon drops off on the very first game.
 * Trail-weapon replacement is handed to EquipmentManager.RandomDropTrailWeapon.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityHelpers;

public class DroppedItemPool : MonoSingleton<DroppedItemPool>
{
	public DroppedItem[] droppedItemPrefabs;
	public bool waitForLastPowerup = true;
	public float lastPowerupDelay = 1.5f;
	
	public override void Init()
	{
		// FirstGame defaults to true, so CanDropWeapon is false on the first run. Saving false
		// here turns weapon drops on for every later run.
		EquipmentManager.Instance.CanDropWeapon = !ObscuredPrefs.GetBool("FirstGame", true);
		ObscuredPrefs.SetBool("FirstGame", false);
		ObscuredPrefs.Save();

		EquipmentManager.Instance.ResetRandomDrop();
	}
	
	public float GetDroppedItemDropChanceBonus(DroppableItemEnum type)
	{
		// Only the first prefab of the matching type is checked. The result is -1 when no prefab
		// matches or the item is not bought; otherwise the saved drop-chance upgrade level indexes
		// dropIncreaseUpgrades directly.
		foreach (DroppedItem dropedItem in droppedItemPrefabs)
		{
			if (dropedItem != null && dropedItem.itemType == type)
			{
				if (PersistentDataAccessors.ItemIsBought(dropedItem.item))
				{
					return dropedItem.item.dropIncreaseUpgrades[PersistentDataAccessors.IsItemUpgraded(dropedItem.item, GameConsts.UPGRADE_NAME_DROP_CHANCE)].theValue;
				}
				
				return -1f;
			}
		}
		
		return -1f;
	}
	
	public static DroppedItem InstantiateDroppedItem(GameObject prefab, Vector3 pos, Enemy owner = null)
	{
		GameObject go = Instantiate (prefab, pos, Quaternion.identity) as GameObject;
		DroppedItem dropedItem = go.GetComponent<DroppedItem> ();

		// With no tween set, the item rises 2 units over 0.5s. After a 0.5s delay it falls back
		// over another 0.5s, and ShowHologram is called on it when the fall completes.
		if (dropedItem.tween == null)
		{
			LeanTween.moveLocalY(go, pos.y + 2f, 0.5f, new Hashtable {{"ease", LeanTweenType.easeOutSine}});
			LeanTween.moveLocalY(go, pos.y, 0.5f, new Hashtable 
			{
				{"ease", LeanTweenType.easeInSine},
				{"delay", 0.5f},
				{"onComplete", "ShowHologram"},
				{"onCompleteTarget", go},
			});
		}
		else
		{
			TweenBulb tween = go.GetComponent<TweenBulb>();
			tween.onComplete = () =>
			{
				go.GetComponent<DroppedItem> ().ShowHologram ();
			};
			tween.enabled = true;
		}

		DroppedItem droppedItem = go.GetComponent<DroppedItem>();
		droppedItem.enemyOwner = owner;

		return droppedItem;
	}
	
	public void CreateDroppedItem(DroppableItemEnum type, Vector3 position, Enemy owner = null)
	{
		// Unlike the bonus lookup, this spawns every prefab whose type matches, not just the first
		// one.
		foreach (DroppedItem dropedItem in droppedItemPrefabs)
		{
			if (dropedItem != null && dropedItem.itemType == type)
			{
				InstantiateDroppedItem(dropedItem.gameObject, position, owner);
			}
		}
	}
	
	public DroppedItem CreateDroppedItemFromPrefab(GameObject dropItemPrefab, Vector3 position)
	{
		return InstantiateDroppedItem(dropItemPrefab, position);
	}

	public DroppedItem ReplaceWithTrailWeapon(DroppedItem originItem)
	{
		return EquipmentManager.Instance.RandomDropTrailWeapon(originItem);
	}
}
