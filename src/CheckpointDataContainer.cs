/*
 * Groups one location's checkpoint assets with its default rewards and a link to the next
 * location, stored as a serialized asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CheckpointDataContainer : ScriptableObject
{
    public static readonly char sep = System.IO.Path.DirectorySeparatorChar;
    public static readonly string AssetDatabasePath = "Assets" + sep + "Resources" + sep + "Info" + sep;

	[SerializeField]
    public int LocationIndex = 0;

    [SerializeField]
    public float defaultLevelReward = 0;

    [SerializeField]
    public float defaultComboReward = 0;

    [SerializeField]
    private List<CheckpointData> checkpointsData = new List<CheckpointData>();

    [SerializeField]
    public int NextLocationIndex = -1;

    [SerializeField]
    public string NextLocationSceneName = String.Empty;

    /// <summary>
    /// Returns the stored list itself, so changes made through it change the asset's list.
    /// </summary>
    public List<CheckpointData> CheckpointsData
    {
        get { return checkpointsData; }
    }
}
