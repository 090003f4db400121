/*
 * Queues deferred spawn actions for bonus pickups together with their world positions, and runs
 * each one in Update once its x falls in the window [camera x - bonusDist, camera x). Spawned
 * objects move from the pending pair of lists into a spawned pair, where their entries are removed
 * once the recorded x is 3 or more units above the camera x. Within each pair, lists are
 * index-aligned: every add or remove here touches both lists together. The class also checks
 * daily-challenge letters against the current word and grants coins or mystery boxes when a word
 * is completed.
 */
using System.Collections.Generic;
using ExtensionMethods;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityHelpers;

public class BonusManager : MonoSingleton<BonusManager>
{
	#region init
	
	/// <summary>
	/// Creates the pickup when invoked and returns it; each delegate instance is also a key in
	/// movedForwardOffsets, so delegate identity matters.
	/// </summary>
	public delegate GameObject DropAction();
    
	private LocationInfo _locationInfo = null;
	
	/// <summary>
	/// Pending drops: bonusDrops[i] is fired when bonusDropsPositions[i] enters the camera window.
	/// </summary>
	private readonly List<DropAction> bonusDrops = new List<DropAction>();
	/// <summary>
	/// Spawned drops: bonusDropsExists[i] is tracked against bonusDropsPositionsExists[i] until its
	/// exit test passes.
	/// </summary>
	private readonly List<GameObject> bonusDropsExists = new List<GameObject>();
	private readonly List<Vector3> bonusDropsPositions = new List<Vector3>();
	private readonly List<Vector3> bonusDropsPositionsExists = new List<Vector3>();
	
    /// <summary>
    /// Total shift per pending drop from MovePositionsForward, since each closure keeps the
    /// position it was queued with; the entry is applied and removed when that drop fires.
    /// </summary>
    private readonly Dictionary<DropAction, Vector3> movedForwardOffsets = new Dictionary<DropAction, Vector3>();

    /// <summary>
    /// Indexed by rewardType 0 to 3 in CollectLetter; rewardType 4 gives mysteryBoxReward boxes
    /// instead.
    /// </summary>
    public int[] coinsRewards = new int[4]; 
    public int mysteryBoxReward = 5;
 
	public AudioClip challangeDoneSound;
	
	private bool isMenu = false;
	
	public LetterSet letterSet;
	
	public MysteryBoxItem mysteryBoxItem;
	public WordsSet wordsSet;
	
	private GameObject dynamicLayer = null;
	
	public override void Init()
	{
		DailyChallengeController.Init(this);
	}
	
	private void Start()
	{
		// Menu mode is fixed at Start by whether an object named MenuLogic exists; Update returns
		// at once in that mode.
		isMenu = (GameObject.Find("MenuLogic") != null);
		dynamicLayer = GameObject.Find ("Dynamic");
	}

    public void OnEnter()
    {
        if (isMenu)
            return;
    }

    /// <summary>
    /// Both queues are shifted, and each pending drop's offset is accumulated: calls with (10,0,0)
    /// then (5,0,0) leave (15,0,0) to add to the spawned object.
    /// </summary>
    public void MovePositionsForward(Vector3 distance)
	{
		for (int i = 0; i < bonusDropsPositions.Count; i++)
		{
			bonusDropsPositions[i] += distance;
			var drop = bonusDrops[i];
			if (movedForwardOffsets.ContainsKey(drop))
				movedForwardOffsets[drop] += distance;
			else movedForwardOffsets.Add(drop, distance);
		}
		for (int i = 0; i < bonusDropsPositionsExists.Count; i++)
			bonusDropsPositionsExists[i] += distance;
	}
	
	public bool DropIsEmpty()
	{
		return bonusDrops.Count == 0 && bonusDropsExists.Count == 0;
	}

	/// <summary>
	/// Null actions are skipped before either list grows, so the pair stays aligned.
	/// </summary>
	public void PushBonusDrop(DropAction action, Vector3 position)
	{
		if (action == null) return;
		bonusDrops.Add(action);
		bonusDropsPositions.Add(position);
	}

	/// <summary>
	/// Lets a caller hand in an object it created so the same exit test in Update removes it.
	/// </summary>
	public void AddToDropExit(Vector3 droppedPosition, GameObject droppedItem)
	{
		bonusDropsPositionsExists.Add(droppedPosition);
		bonusDropsExists.Add(droppedItem);
	}
	
	/// <summary>
	/// Nothing is created here: the closure captures pos, scale, rotation and parent, and is queued
	/// under the same pos.
	/// </summary>
	private void InstantiateBonus(GameObject prefab, Module.TransformData tr, Vector3 offset, Transform parent) {
		var pos = tr.position + offset;
		
		DropAction dropAction = () =>
		{
			var droppedItem = MonoSingleton<DroppedItemPool>.instance.CreateDroppedItemFromPrefab(prefab, pos);

			droppedItem.transform.localScale = tr.scale;
			droppedItem.transform.rotation = tr.rotation;
			droppedItem.gameObject.transform.parent = parent;
            
			return droppedItem.gameObject;
		};
		
		PushBonusDrop(dropAction, pos);
	}
	
	public void AddModule(Module module, Vector3 offset) {
                
		// Looked up again, then created if still absent, so AddModule works even if called before
		// Start or with no Dynamic object in the scene.
		if (dynamicLayer == null)
			dynamicLayer = GameObject.Find ("Dynamic");
        
		if (dynamicLayer == null)
			dynamicLayer = new GameObject ("Dynamic");
        
		// Each index starts a group in lettersPrefabs and one random prefab is queued per group;
		// with indices [0,3] and 5 prefabs, the first group picks from 0 to 2 and the last from 3
		// to 4, as the int Random.Range excludes its upper bound.
		var letterIndices = module.GetList<int>("lettersSetsIndices");
		if (letterIndices.Count > 0)
		{
			var letterPrefabs = module.GetList<GameObject>("lettersPrefabs");
			var letterTrs = module.GetList<Module.TransformData>("lettersTransforms");
			
			for (int i = 0; i < letterIndices.Count; i++)
			{
				var startIndex = letterIndices[i];
				var endIndex = i < letterIndices.Count - 1 ? letterIndices[i+1] : letterPrefabs.Count;
				var randomIndex = UnityEngine.Random.Range(startIndex, endIndex);
				var letterPrefab = letterPrefabs[randomIndex];
				var letterTr = letterTrs[randomIndex];
				
				InstantiateBonus(letterPrefab, letterTr, offset, dynamicLayer.transform);
			}
		}
		
		// bonusPrefabs and bonusTransforms are read in parallel by index, one queued drop per
		// pair.
		var prefabs = module.GetList<GameObject>("bonusPrefabs");
		var trs = module.GetList<Module.TransformData>("bonusTransforms");
		
		for (int j = 0; j < prefabs.Count; j++) {
			var prefab = prefabs[j];
			var tr = trs[j];
			
			InstantiateBonus(prefab, tr, offset, dynamicLayer.transform);
		}
	}
	
	void Update()
	{
		if (isMenu)
			return;
        
		// Cached lazily; until PlayerManager provides it, Update does nothing.
		if (_locationInfo == null)
			_locationInfo = MonoSingleton<PlayerManager>.instance.locationInfo;
        
		if (_locationInfo == null)
			return;
        
		if (!_locationInfo.endless && !_locationInfo.isModule)
			return;
        
		if (MonoSingleton<PlayerManager>.instance.paused)
			return;
        
        
		var currentModuleInfo = MonoSingleton<PlayerManager>.instance.CurrentModule();
		if (currentModuleInfo == null)
			return;
        
		Vector3 p = MonoSingleton<PlayerManager>.instance.CameraControllerOwner.transform.position;

		// manage drop queue
		if (bonusDropsPositions.Count > 0) {
			for (int i = 0; i < bonusDropsPositions.Count; i++) {
				Vector3 DmonsterPos = bonusDropsPositions [i];
				// Camera x 100 with bonusDist 20 fires drops whose x is at least 80 and below 100.
				if (DmonsterPos.x >= p.x - currentModuleInfo.bonusDist && DmonsterPos.x < p.x) {
					var bonusDrop = bonusDrops[i];
                    
					var offset = Vector3.zero;
					if (movedForwardOffsets.ContainsKey(bonusDrop))
					{
						offset = movedForwardOffsets[bonusDrop];
						movedForwardOffsets.Remove(bonusDrop);
					}

					GameObject droppedBonus = bonusDrop();
					// The offset is added after creation because the closure placed the object at
					// its original queued position.
					droppedBonus.transform.position += offset;
					bonusDrops.RemoveAt (i);
					bonusDropsPositions.RemoveAt (i);
					// Step back so the element that slid into slot i is tested too.
					i--;

					// The recorded x is the queued one, shifted by MovePositionsForward, not the
					// object's transform position.
					bonusDropsPositionsExists.Add (DmonsterPos);
					bonusDropsExists.Add (droppedBonus);
				}
			}
		}

		// manage drop exits
		if (bonusDropsExists.Count > 0) {
			for (int i = 0; i < bonusDropsExists.Count; i++) {
				Vector3 DmonsterPos = bonusDropsPositionsExists [i];
				// Only an object with a DroppedItem component that is not mid-hide is destroyed;
				// the tracking entry is removed in every case, including a null object.
				if (DmonsterPos.x - p.x >= 3f) {
					if (bonusDropsExists [i] != null) { // exists exit hide 
                        var dropItem = bonusDropsExists[i].GetComponent<DroppedItem>();
                        if (dropItem != null && !dropItem.HiddingInProgress)
                            GameObject.Destroy(bonusDropsExists[i]);
					}
					bonusDropsPositionsExists.RemoveAt (i);
					bonusDropsExists.RemoveAt (i);
					i--;
				}
			}
		}
	}
	
	/// <summary>
	/// The ref arguments are left untouched unless wordsSet is assigned and the controller allows a
	/// spawn; prefab becomes null if letterSet has no match.
	/// </summary>
	public void GetLetterPrefabForInstantiateNow(ref GameObject prefab, ref string letter)
	{
		DailyChallengeController.Update();
		if (wordsSet != null && DailyChallengeController.SpawnLetterIsAvailable())
		{
			letter = DailyChallengeController.LetterForSpawn();
			prefab = LetterPrefabForChar(letter);
		}
	}
	
	/// <summary>
	/// The expected letter is the one at index AmountOfCollectedLetters in the current word; a true
	/// result from Collect marks the word as finished.
	/// </summary>
	public void CollectLetter(string letter)
	{
		if (!DailyChallengeController.CurrentWordIsCollected())
		{
			var currentWord = DailyChallengeController.CurrentWord();
			var letters = currentWord.ToCharArray();
			var amountOfCollectedLetters = DailyChallengeController.AmountOfCollectedLetters();
			var letterToCollect = letters[amountOfCollectedLetters].ToString();
			
			if (letterToCollect == letter)
			{
                if (DailyChallengeController.Collect()) // Complete
                {
                   
                    Evt<string>.Dispatch("LetterCollected", currentWord);
                    Evt<string>.Dispatch ("WordCollectedEvent", currentWord);
                    Evt.Dispatch("challengeCompleted");
                    ObscuredPrefs.SetInt("dailyClaim", 1); // active daily button flag
                    ObscuredPrefs.Save();
					
                    NGUITools.PlaySound(challangeDoneSound);

                    // Capped at 4: two days in a row pays coinsRewards[2], seven days gives the
                    // mystery box.
                    int rewardType = Mathf.Min(4, DailyChallengeController.DaysInARow());
                   
                    if (rewardType == 4)
                    {
                        PersistentDataAccessors.AddItemFree(mysteryBoxItem, mysteryBoxReward);
                    } else {
                        UserPreferences.SoftCurrency += coinsRewards [rewardType];
                        GlobalTalkingDate.DateCount ("Send", "RiChangTZ", coinsRewards[rewardType], 0);
                    }
                }
                else
                {
                    Evt<string>.Dispatch("LetterCollected", currentWord);
                }
			} else { // Log Error
				
				TestFlightUnity.PassCheckpointWithLogError("Something goes wrong. Try to collect wrong letter. " +
                    "word=" + currentWord + ", " + "letterToCollect=" + letterToCollect + ", " + "letter=" + letter);
            }
		} else { // Log Error
			TestFlightUnity.PassCheckpointWithLogError("Something goes wrong. Try to collect letter if currentWord is collected. " +
                "letter=" + letter);
        }
	}
	
	/// <summary>
	/// Linear search by string equality; the match index is used in prefabs, so both lists must be
	/// aligned.
	/// </summary>
	private GameObject LetterPrefabForChar(string letter)
	{
		for (int i = 0; i < letterSet.characters.Count; i++)
		{
			if (letterSet.characters[i].Equals(letter))
			{
				return letterSet.prefabs[i];
			}
		}
		
		return null;
	}
	
	#endregion
}
