/*
 * Tracks what enters a trigger collider. Callers register per-tag or per-layer actions that run on
 * every stay callback, and per-tag or per-layer flags that enter and stay set true and exit sets
 * false, read back through Check. Layer -1 serves as a catch-all key: Schedule adds a -1 flag, a
 * -1 action runs for layers without their own action, and flags for unregistered layers are
 * written under -1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FitTrigger : MonoBehaviour {
    /// <summary>
    /// Tag actions; at most one per tag.
    /// </summary>
    private readonly Dictionary<string, Action<GameObject>> actions = new Dictionary<string, Action<GameObject>>();
    /// <summary>
    /// Layer actions; the key -1 is the fallback for any other layer.
    /// </summary>
    private readonly Dictionary<int, Action<GameObject>> actionsByLayer = new Dictionary<int, Action<GameObject>>();
    /// <summary>
    /// Tag flags, each true while a collider with that tag touches the trigger.
    /// </summary>
    private readonly Dictionary<string, bool> masks = new Dictionary<string, bool>();
    private readonly Dictionary<int, bool> masksByLayer = new Dictionary<int, bool>();
    void Start () {
		
	}

    /// <summary>
    /// A duplicate tag is logged and keeps the first action; a null action is logged but still
    /// stored.
    /// </summary>
    public void ScheduleTriggerByTag(Action<GameObject> action, string tag)
    {
        if (action == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("action is null, tag=" + tag);
        }
        if (this.actions.ContainsKey(tag))
        {
            TestFlightUnity.PassCheckpointWithLogError("Action already added: " + tag);
            return;
        }
        this.actions.Add(tag, action);
    }

    public void UnscheduleTriggerByTag(string tag)
    {
        this.actions.Remove(tag);
    }

    public void ScheduleTriggerByLayer(Action<GameObject> action, int layer)
    {
        if (action == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("action is null, layer=" + layer);
        }
        // Unlike tags, a duplicate layer is ignored without logging.
        if (this.actionsByLayer.ContainsKey(layer))
        {
            return;
        }
        this.actionsByLayer.Add(layer, action);
    }

    public void UnscheduleTriggerByLayer(int layer)
    {
        this.actionsByLayer.Remove(layer);
    }

    public void ScheduleMaskByTag(string tag)
    {
        if (tag == null)
        {
            return;
        }
        if (!this.masks.ContainsKey(tag))
        {
            // New flags start false until a collider enters.
            this.masks.Add(tag, false);
        }
    }

    public void UnscheduleMaskByTag(string tag)
    {
        if (tag == null)
        {
            return;
        }
        if (this.masks.ContainsKey(tag))
        {
            this.masks.Remove(tag);
        }
    }

    public void ScheduleMaskByLayer(int layer)
    {
        if (this.masksByLayer.ContainsKey(layer))
        {
            return;
        }
        this.masksByLayer.Add(layer, false);
    }

    public void UnscheduleMaskByLayer(int layer)
    {
        if (this.masksByLayer.ContainsKey(layer))
        {
            this.masksByLayer.Remove(layer);
        }
    }

    /// <summary>
    /// Adds the catch-all flag for layers that have no flag of their own.
    /// </summary>
    public void Schedule()
    {
        if (!this.masksByLayer.ContainsKey(-1))
        {
            this.masksByLayer.Add(-1, false);
        }
    }

    public void Unschedule()
    {
        if (this.masksByLayer.ContainsKey(-1))
        {
            this.masksByLayer.Remove(-1);
        }
    }

    /// <summary>
    /// An unknown or null tag reads as false.
    /// </summary>
    public bool Check(string tag)
    {
        return tag != null && this.masks.ContainsKey(tag) && this.masks[tag];
    }

    public bool Check(int layer)
    {
        return this.masksByLayer.ContainsKey(layer) && this.masksByLayer[layer];
    }

    void OnTriggerStay(Collider other)
    {
        if (this.actions.ContainsKey(other.tag))
        {
            this.actions[other.tag](other.gameObject);
        }
        if (this.actionsByLayer.ContainsKey(other.gameObject.layer))
        {
            this.actionsByLayer[other.gameObject.layer](other.gameObject);
        }
        else if (this.actionsByLayer.ContainsKey(-1))
        {
            this.actionsByLayer[-1](other.gameObject);
        }
        if (this.masks.ContainsKey(other.tag))
        {
            this.masks[other.tag] = true;
        }
        if (this.masksByLayer.ContainsKey(other.gameObject.layer))
        {
            this.masksByLayer[other.gameObject.layer] = true;
            return;
        }
        // The dictionary indexer adds key -1 if it is missing, so contact from an unregistered
        // layer creates the catch-all flag even without Schedule.
        this.masksByLayer[-1] = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (this.masks.ContainsKey(other.tag))
        {
            this.masks[other.tag] = true;
        }
        if (this.masksByLayer.ContainsKey(other.gameObject.layer))
        {
            this.masksByLayer[other.gameObject.layer] = true;
            return;
        }
        this.masksByLayer[-1] = true;
    }

    void OnTriggerExit(Collider other)
    {
        if (this.masks.ContainsKey(other.tag))
        {
            this.masks[other.tag] = false;
        }
        if (this.masksByLayer.ContainsKey(other.gameObject.layer))
        {
            this.masksByLayer[other.gameObject.layer] = false;
            return;
        }
        // Flags are plain booleans, not counts: one collider leaving sets the flag false even
        // while another with the same tag or layer is still inside.
        this.masksByLayer[-1] = false;
    }

}
