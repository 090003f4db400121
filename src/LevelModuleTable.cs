/*
 * Reads an XML resource that maps level names to lists of module names and answers lookups by
 * level name. Start is private and the class is not a MonoBehaviour, so Unity never calls it; init
 * has to be called directly before getModuleList returns anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using ExtensionMethods;


public class LevelModulesInfo
{
	public string key = string.Empty;

	public List<string> moduleNames = new List<string>();
}

public class LevelModuleTable
{
	private Dictionary<string, LevelModulesInfo> levelModuleInfoList = new Dictionary<string, LevelModulesInfo>();

	private void Start()
	{
		this.init();
	}

	private void Update()
	{
	}

	/// <summary>
	/// Expects a levels root whose children carry a name and hold module nodes with a name. Returns
	/// false only when the root is missing; exceptions are logged and true is returned with the
	/// table filled up to that point.
	/// </summary>
	public bool init()
	{
        levelModuleInfoList.Clear();
        TextAsset textAsset = (TextAsset)Resources.Load("Configs/level/level_module_cfg", typeof(TextAsset));
		XmlDocument xmlDocument = new XmlDocument();
		try
		{
			xmlDocument.LoadXml(textAsset.text);
			XmlNode levelsNode = xmlDocument.SelectSingleNode("levels");
			if (levelsNode == null)
			{
				Debug.Log("LevelCMgr.init level, root element not found!");
				return false;
			}
			foreach (XmlNode levelNode in levelsNode.ChildNodes)
			{
				XmlNode levelNameAttr = levelNode.Attributes.GetNamedItem("name");
				if (levelNameAttr != null)
				{
					LevelModulesInfo levelModulesInfo = new LevelModulesInfo();
					// Enumerating an XmlNode visits its child nodes.
					foreach (XmlNode moduleNode in levelNode)
					{
						if (moduleNode != null)
						{
							XmlNode moduleNameAttr = moduleNode.Attributes.GetNamedItem("name");
							if (moduleNameAttr != null)
							{
								levelModulesInfo.moduleNames.Add(moduleNameAttr.Value);
							}
						}
					}
					// A repeated level name overwrites the earlier entry; a level with no named
					// modules still gets an empty list.
					this.levelModuleInfoList[levelNameAttr.Value] = levelModulesInfo;
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("GunMisc.LoadDefaultConfig() Exception: " + ex);
		}
		return true;
	}

	/// <summary>
	/// The key matched is a level's name attribute. Returns the stored list itself, so edits by the
	/// caller change the table; returns null for unknown names.
	/// </summary>
	public List<string> getModuleList(string moduleName)
	{
		if (this.levelModuleInfoList.ContainsKey(moduleName))
		{
			return this.levelModuleInfoList[moduleName].moduleNames;
		}
		return null;
	}
}
