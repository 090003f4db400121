/*
 * Counts collected items whose names match a configured prefab. collectType chooses which event is
 * listened to. A match on itemPrefab always counts. A match in itemPrefabs counts every time,
 * unless different is set. With different, each distinct name counts once, and the list of names
 * already counted is stored as JSON under a key tied to this task's key. That list is loaded when
 * the task is entered.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


using TPMiniJSON;
using CodeStage.AntiCheat.ObscuredTypes;


[System.Serializable]
public class TaskCollect : TaskWithAmount
{
	public enum TaskCollectType {
		withVacuum = 1,
		withoutVacuum = 2,
		both = 0
	};
   
	[SerializeField]
	public DroppedItem itemPrefab;
	[SerializeField]
	public DroppedItem[] itemPrefabs;
	[SerializeField]
	public TaskCollectType collectType;
	[SerializeField]
	public bool different = false;

	private List<string> collectedItems = new List<string>();

	/// <summary>
	/// Register and Unregister both call this, so collectType must not change in between or the
	/// handler stays registered. Values outside the enum fall to the default "TaskCollectEvent".
	/// </summary>
	string EventName() {
		switch (collectType) {
		default:
		case TaskCollectType.both:
			return "TaskCollectEvent";
		case TaskCollectType.withVacuum:
			return "TaskCollectWithVacuumEvent";
		case TaskCollectType.withoutVacuum:
			return "TaskCollectWithoutVacuumEvent";
		}
	}

	public override void OnEnter() {
		if (different) {
			DeserializeList();
		}
		// Loads the list before the base OnEnter runs.
		base.OnEnter();

	}

	protected override void RegisterTaskEvent()
	{
		EvtBase<EvtDelegate<string>>.Register(EventName(), HandleTaskCollectEvent);
	}

	protected override void UnregisterTaskEvent()
	{
		EvtBase<EvtDelegate<string>>.Unregister(EventName(), HandleTaskCollectEvent);
	}

	void HandleTaskCollectEvent(string data) {
		if (data != null && (data as string) != null) {
			// Spawned objects carry "(Clone)", so "Coin(Clone)" is compared as "Coin".
			data = data.Replace("(Clone)", string.Empty);
			if (itemPrefab != null && data == itemPrefab.name) {
				HandleTaskEvent();
			}else if (itemPrefabs != null && itemPrefabs.Length > 0) {
				// A name that appears twice in itemPrefabs is handled once for each match.
				foreach (var ip in itemPrefabs) {
					if (data == ip.name) {
						HandleCollectedItem(data);
					}
				}
			}
		}
	}

	void HandleCollectedItem(string item) {
		if (different) {
			if (!collectedItems.Contains(item)) {
				collectedItems.Add(item);
				SerializeList();
				HandleTaskEvent();
			}

		}else {
			HandleTaskEvent();
		}
	}

	void DeserializeList() {
		if (different) {
			// Each task keeps its own list of distinct items, under its own key.
			var str = ObscuredPrefs.GetString("TaskCollect_collectedItems:" + key, string.Empty);
			if (string.IsNullOrEmpty(str)) {
				collectedItems = new List<string>();
			} else {
				// The stored text is a JSON array of strings, for example ["Coin","Gem"].
				var objects = Json.Deserialize(str) as List<object>;
				collectedItems = new List<string>(objects.Count);
				foreach (var o in objects) {
					collectedItems.Add((string) o);
				}
			}
		}
	}

	void SerializeList() {
		if (different && collectedItems != null && collectedItems.Count > 0) {
			var result = Json.Serialize(collectedItems);
			ObscuredPrefs.SetString("TaskCollect_collectedItems:" + key, result);
			ObscuredPrefs.Save();
		}
	}
}
