/*
 * Pairs inspector-set keys with atlases by position on Awake, then looks atlases up by key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelResMgr : MonoBehaviour
{
	public List<string> keyList = new List<string>();

	public List<UIAtlas> atlas = new List<UIAtlas>();

	private Dictionary<string, UIAtlas> Key2AtlasTable = new Dictionary<string, UIAtlas>();

	/// <summary>
	/// Key i maps to atlas i; keys past the atlas count are skipped, extra atlases go unused, and a
	/// repeated key keeps the later atlas.
	/// </summary>
	private void Awake()
	{
		int index = 0;
		foreach (string key in this.keyList)
		{
			if (index < this.atlas.Count)
			{
				this.Key2AtlasTable[key] = this.atlas[index];
			}
			index++;
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Null for an unknown key or before Awake has filled the table.
	/// </summary>
	public UIAtlas findAtlas(string atlasName)
	{
		if (this.Key2AtlasTable.ContainsKey(atlasName))
		{
			return this.Key2AtlasTable[atlasName];
		}
		return null;
	}
}
