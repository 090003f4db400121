using System;
using UnityEngine;

/// <summary>
/// Component handles drop bonuses from Enemy.
/// </summary>
[ExecuteInEditMode]
public class DropItemComponent : MonoBehaviour
{
	public float nothingProbability;
	public DroppableItem[] items;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
  public DroppableItem DropItem()
  {
		// Roll is in 0..100, so item probabilities act as percentages; whatever the entries leave
		// below 100 yields null, the "nothing" outcome.
		float roll = UnityEngine.Random.Range(0f, 100f);
		float sum = 0;

    foreach (DroppableItem item in items)
    {
      float bonusChance = UnityHelpers.MonoSingleton<DroppedItemPool>.instance.GetDroppedItemDropChanceBonus(item.item);
      
      // A negative pool bonus excludes the item entirely: its own probability is not added to the
      // running sum either.
      if(bonusChance >= 0)
      {
        sum += (item.probability + bonusChance); 
        
        // Cumulative pick: with probabilities 20 and 30 and no bonus, a roll of 35 gives the
        // second item, a roll of 60 gives null.
        if(roll < sum)
        {
          return item;
        }
      }
    }
      
		return null;
	}
}

[Serializable]
public class DroppableItem 
{
	[SerializeField]
	public DroppableItemEnum item;
	
	[SerializeField]
	public float probability;
}
