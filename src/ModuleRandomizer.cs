/*
 * Chooses module indices for successive modules from a seeded, repeatable sequence. Init sorts
 * modules into bonus, boss and normal lists and shuffles a queue of unused indices for each.
 * GetRandomIndex advances a module counter and decides whether a bonus or boss module is due.
 * Randomize then takes the first queued index that differs from the last pick, is outside its
 * non-zero group and is allowed at the current counter. When a queue runs out, used indices go
 * back in and are reshuffled; a debug list of more than one module replaces all of this with a
 * fixed cycle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityHelpers;

public class ModuleRandomizer
{
   /// <summary>
   /// Number of GetRandomIndex calls since Init; the first call sees 1. The balance ranges are
   /// compared against this counter.
   /// </summary>
   int currentModuleIndex = 0;
   int lastReturned = -1;
   int[] ranges;
   private Module[] allModules;
   private int bonusCounter = 0,
                bossCounter = 0;
   /// <summary>
   /// Inclusive min and max of calls between bonus or boss picks, taken from LocationInfo; -1 in
   /// either end turns that kind off.
   /// </summary>
   int[] bonusRange = { -1, -1 }, bossRange = { -1, -1 };
   List<int> bonusIndices = new List<int>(),
              bossIndices = new List<int>();
   long seed;
   /// <summary>
   /// Drawn once per instance from [10, 2147483646); ResetSeed restores it, so every Init replays
   /// the same sequence.
   /// </summary>
   readonly long originalSeed;
   /// <summary>
   /// Position in debugIndices; -1 before the first debug pick.
   /// </summary>
   int debugIndex = -1;
   bool debugIndexFirstUsed = false;
   List<int> debugIndices = new List<int>(),
             normalIndices = new List<int>();
   List<int> maskUnused_bonus = new List<int>(),
             maskUnused_boss = new List<int>(),
             maskUnused_normal = new List<int>();
   List<int> maskUsed_bonus = new List<int>(),
             maskUsed_boss = new List<int>(),
             maskUsed_normal = new List<int>();

   public ModuleRandomizer(LocationInfo info, ModuleContainer container, Module[] allModules_) {
      originalSeed = UnityEngine.Random.Range(10, 2147483646);
      Init(info, container, allModules_);
   }

   /// <summary>
   /// Resets all counters and lists and rebuilds them from the container and module array.
   /// </summary>
   public void Init(LocationInfo info, ModuleContainer container, Module[] allModules_)
   {
      ResetSeed();
      currentModuleIndex = 0;
      lastReturned = -1;
      debugIndex = -1;
      debugIndexFirstUsed = false;
      // ranges[i] is the first counter value of balance range i; range i ends just before ranges[i
      // + 1], and the last range is open-ended.
      ranges = PlayerManager.instance.balance.GetModuleRanges();
      allModules = allModules_;

      var wholeList = container.modules;
      var debugList = DebugModuleList.GetList();

      bonusRange[0] = info.bonusRangeMin;
      bonusRange[1] = info.bonusRangeMax;
      bossRange[0] = info.bossRangeMin;
      bossRange[1] = info.bossRangeMax;

      debugIndices = new List<int>();
      normalIndices = new List<int>();
      bonusIndices = new List<int>();
      bossIndices = new List<int>();
      bonusCounter = 0;
      bossCounter = 0;

      // A debug list is used only with more than one entry; a name missing from the container is
      // logged and makes Init return before the lists are built.
      if (debugList != null && debugList.Count > 1)
      {
         foreach (var i in debugList)
         {
            var index = wholeList.IndexOf(i);
            if (index < 0)
            {
               TestFlightUnity.PassCheckpointWithLogError("Something is wrong, index < 0");
               return;
            }
            debugIndices.Add(index);
         }
      }
      else
      {
         debugList = null;
      }

      // A module flagged both bonus and boss counts as bonus.
      for (var i = 0; i < allModules.Length; i++)
      {
         var m = allModules[i];
         if (m.bonus)
            bonusIndices.Add(i);
         else if (m.boss)
            bossIndices.Add(i);
         else
            normalIndices.Add(i);
      }

		// Each unused queue starts as a copy of its index list and is shuffled twice.
		maskUsed_normal = new List<int>();
		maskUsed_bonus = new List<int>();
		maskUsed_boss = new List<int>();
		maskUnused_normal = new List<int>(normalIndices);
		maskUnused_bonus = new List<int>(bonusIndices);
		maskUnused_boss = new List<int>(bossIndices);
		Mix(ref maskUnused_normal);
		Mix(ref maskUnused_bonus);
		Mix(ref maskUnused_boss);
		Mix(ref maskUnused_normal);
		Mix(ref maskUnused_bonus);
		Mix(ref maskUnused_boss);
   }

   public void ResetSeed()
   {
      seed = originalSeed;
   }

   /// <summary>
   /// Does count swaps of two seeded random positions; both may be the same, so an element can stay
   /// in place.
   /// </summary>
   void Mix(ref List<int> collection)
   {
      var count = collection.Count;
      for (var i = 0; i < count; i++)
      {
         var a = RandomInt(0, count);
         var b = RandomInt(0, count);
         var temporary = collection[a];
         collection[a] = collection[b];
         collection[b] = temporary;
      }
   }

   /// <summary>
   /// Example: with ranges {0, 10, 25}, a module listing range 1 is allowed for counters 10 to 24
   /// and range 2 from 25 on. Range ids past the table are ignored.
   /// </summary>
   bool CheckModuleIsAvailableForCurrentModuleIndex(int index)
   {
      var _ranges = allModules[index]._ranges;
      foreach(var i in _ranges)
      {
         if (i >= ranges.Length)
            continue;
         var min = ranges[i];
         var max = (i + 1) >= ranges.Length? int.MaxValue : ranges[i + 1] - 1;
         if (min <= currentModuleIndex && currentModuleIndex <= max)
            return true;
      }
      return false;
   }

   bool CheckIsAnyAvailable(List<int> arr)
   {
      foreach(var i in arr)
      {
         if (CheckModuleIsAvailableForCurrentModuleIndex(i))
            return true;
      }
      return false;
   }

   /// <summary>
   /// In debug mode, returns the debug indices cyclically; the first entry is used once and later
   /// wraps restart at 1. For example, 3 entries give 0, 1, 2, 1, 2, 1, …
   /// </summary>
   public int GetRandomIndex()
   {
      currentModuleIndex++;
      if (debugIndices.Count > 1)
      {
         debugIndex = (debugIndex + 1) % debugIndices.Count;
         if (debugIndex == 0)
         {
            if (debugIndexFirstUsed)
               debugIndex = 1;
            else
               debugIndexFirstUsed = true;
         }
         lastReturned = debugIndices[debugIndex];
         return lastReturned;
      }
      
      // Both counters grow on each normal call; a bonus is checked before a boss, and only the
      // kind that fires resets its counter.
      bonusCounter++;
      bossCounter++;
      if (bonusIndices.Count > 0 && ShouldRandomizeInRange(bonusCounter, bonusRange) && CheckIsAnyAvailable(bonusIndices))
      {
            bonusCounter = 0;
            return lastReturned = Randomize(maskUsed_bonus, maskUnused_bonus);
      }
      if (bossIndices.Count > 0 && ShouldRandomizeInRange(bossCounter, bossRange) && CheckIsAnyAvailable(bossIndices))
      {
            bossCounter = 0;
            return lastReturned = Randomize(maskUsed_boss, maskUnused_boss); 	
      }
      // Returns -1 when no normal module fits the current counter.
      if (CheckIsAnyAvailable(normalIndices))
            return lastReturned = Randomize(maskUsed_normal, maskUnused_normal);
      
      TestFlightUnity.PassCheckpointWithLogError("Module can't be loaded at this time! CurrentModuleIndex:" + currentModuleIndex);
      return -1;
   }

   /// <summary>
   /// Example with range {3, 6}: counters 1 and 2 never fire; 3 fires with chance 1/4, 4 with 1/3,
   /// 5 with 1/2; 6 or more always fires.
   /// </summary>
   bool ShouldRandomizeInRange(int index, int[] range)
   {
      if (range[0] == -1 || range[1] == -1)
         return false;
      if (index >= range[1])
         return true;
      if (index < range[0])
            return false;
      return RandomInt(index, range[1] + 1) == index;
   }

   /// <summary>
   /// Makes at most two rounds over the queue; the second runs after used indices are moved back
   /// and reshuffled, and -1 is returned if both fail.
   /// </summary>
   int Randomize(List<int> maskUsed, List<int> maskUnused)
   {
      var result = 0;
      // Group 0 means ungrouped, so consecutive ungrouped modules are allowed.
      var lastReturnedGroup = lastReturned >= 0? allModules[lastReturned].Group : 0;
      for (var roundtrip = 0; roundtrip < 2; roundtrip++)
      {
         if (maskUnused.Count > 0)
         {
            var i = 0;
            // Stops at the first fitting index, or at the last entry, which is checked again
            // below.
            do 
            {
               result = maskUnused[i++];
            } while(i < maskUnused.Count && 
               (result == lastReturned || 
                        (allModules[result].Group == lastReturnedGroup && 
                         lastReturnedGroup != 0) || 
                        !CheckModuleIsAvailableForCurrentModuleIndex(result)));

            if (result != lastReturned && 
				(allModules[result].Group != lastReturnedGroup ||
				lastReturnedGroup == 0) &&
				CheckModuleIsAvailableForCurrentModuleIndex(result))
					{
						// Moves the front entry into the found slot and drops the front, taking
						// the found index out of the queue while the rest stay in place.
						maskUnused[i - 1] = maskUnused[0];
						maskUnused.RemoveAt(0);
						maskUsed.Add(result);
						return result;
					}
         }
         maskUnused.AddRange(maskUsed);
         maskUsed.Clear();
         Mix(ref maskUnused);
      }
      TestFlightUnity.PassCheckpointWithLogError("Something weired happened: can't randomize next module.");
      return -1;
   }

   int RandomInt(int from, int to)
   {
      // Multiplicative congruential step with prime modulus 4294967291; the product fits in a long
      // because seed stays below the modulus. The result lies in [from, to).
      seed = (seed * 279470273L) % 4294967291L;
      return (int)(seed % (to - from) + from);
   }
}
