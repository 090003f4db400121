/*
 * Plays a gear-specific clip when the user buys or upgrades an item. The gear name is looked up in
 * specialSoundsGearNames, and the clip at the same index in specialSoundsClips is played. The
 * handlers are registered only while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using ExtensionMethods;

public class SpecificBuySounds : MonoBehaviour {
    public List<AudioClip> specialSoundsClips;
    public List<string> specialSoundsGearNames;

	// Use this for initialization
	void Start () {
	}
	
    void OnEnable()
    {
        EvtBase<EvtDelegate<GearItem>>.Register("UserBuyItem", HandleBuy);
        EvtBase<EvtDelegate<GearItem, string, GearItemUpgrade>>.Register("UserUpgradeItem", HandleUpgrade);
    }

    void OnDisable()
    {
        EvtBase<EvtDelegate<GearItem>>.Unregister("UserBuyItem", HandleBuy);
        EvtBase<EvtDelegate<GearItem, string, GearItemUpgrade>>.Unregister("UserUpgradeItem", HandleUpgrade);
    }

    void HandleUpgrade(GearItem item, string statName, GearItemUpgrade upgrade)
    {
        // Upgrades use the same lookup as buys; the stat name and the upgrade are ignored.
        PlaySound(item.gearName);
    }

    void HandleBuy(GearItem item)
    {
        PlaySound(item.gearName);
    }

    void PlaySound(string gearName)
    {
        // After the loop, i is the first matching index, or the name count if no name matches.
        int i = 0;
        foreach (string name in specialSoundsGearNames)
        {
            if (name == gearName)
            {
                break;
            }
            ++i;
        }

        // The index check stops an unmatched name from playing when there are no more clips than
        // names, e.g. 3 names, 3 clips and no match give i = 3, so no sound plays.
        if (i < specialSoundsClips.Count)
        {
            AudioSource audioSource = gameObject.SafeComponent<AudioSource>();
            audioSource.PlayOneShot(specialSoundsClips[i]);
            return;
        }
    }
}
