/*
 * Loads an XML instruction config into a table of entry lists keyed by group, then acts as a
 * cursor over one group: startInstruct picks the group, getCurrentInsturctInfo returns the current
 * entry and nextInstruct moves forward. Each entry holds a title, an info text and a list of head
 * sprites with atlas, center and scale. The table starts empty, so init must run before
 * startInstruct can find any group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Globalization;

/// <summary>
/// One head picture of an entry: atlas name, sprite name in head, a center read from three
/// space-separated numbers, and a scale.
/// </summary>
public class InstructHeadInfo
{
	public string atlas = string.Empty;

	public string head = string.Empty;

	public Vector3 center = default(Vector3);

	public float scale = 1f;
}

public class InstructCfgInfo
{
	public string title = string.Empty;

	public string info = string.Empty;

	public List<InstructHeadInfo> headList = new List<InstructHeadInfo>();
}

public class InstructMgr
{
	private List<InstructCfgInfo> _currentInstructList;

	private int _index;

	private Dictionary<string, List<InstructCfgInfo>> instructInfoTable = new Dictionary<string, List<InstructCfgInfo>>();

	/// <summary>
	/// Expects an InstructGroup root whose children carry a key, entries with title and info, and
	/// head nodes with atlas, sprite, center and scale. Returns false only when the root is
	/// missing; any exception is logged and true is returned, with the table holding whatever was
	/// read before it.
	/// </summary>
	public bool init()
	{
		this.instructInfoTable.Clear();
		TextAsset textAsset = (TextAsset)Resources.Load("Configs/instruct/instruct", typeof(TextAsset));
		XmlDocument xmlDocument = new XmlDocument();
		try
		{
			// A missing resource makes textAsset null, which throws here and lands in the catch.
			xmlDocument.LoadXml(textAsset.text);
			XmlNode rootNode = xmlDocument.SelectSingleNode("InstructGroup");
			if (rootNode == null)
			{
				Debug.Log("instruct cfg.init level, root element not found!");
				return false;
			}
			foreach (XmlNode groupNode in rootNode.ChildNodes)
			{
				XmlNode keyAttr = groupNode.Attributes.GetNamedItem("key");
				if (keyAttr == null)
				{
					continue;
				}
				string key = keyAttr.Value;
				// A repeated key replaces the earlier group's list rather than merging with it.
				this.instructInfoTable[key] = new List<InstructCfgInfo>();
				foreach (XmlNode entryNode in groupNode.ChildNodes)
				{
					XmlNode titleAttr = entryNode.Attributes.GetNamedItem("title");
					XmlNode infoAttr = entryNode.Attributes.GetNamedItem("info");
					// An entry lacking title or info is dropped together with all its heads.
					if (titleAttr == null || infoAttr == null)
					{
						continue;
					}
					InstructCfgInfo instructCfgInfo = new InstructCfgInfo();
					instructCfgInfo.title = titleAttr.Value;
					instructCfgInfo.info = infoAttr.Value;
					foreach (XmlNode headNode in entryNode.ChildNodes)
					{
						XmlNode atlasAttr = headNode.Attributes.GetNamedItem("atlas");
						XmlNode spriteAttr = headNode.Attributes.GetNamedItem("sprite");
						XmlNode centerAttr = headNode.Attributes.GetNamedItem("center");
						XmlNode scaleAttr = headNode.Attributes.GetNamedItem("scale");
						// A head is kept only when all four attributes are present.
						if (atlasAttr != null && spriteAttr != null && centerAttr != null && scaleAttr != null)
						{
							InstructHeadInfo instructHeadInfo = new InstructHeadInfo();
							instructHeadInfo.atlas = atlasAttr.Value;
							instructHeadInfo.head = spriteAttr.Value;
							this.getVector3FromString(centerAttr.Value, " ", out instructHeadInfo.center);
							// Invariant culture so "1.5" parses the same on devices that use a
							// comma as decimal separator.
							instructHeadInfo.scale = float.Parse(scaleAttr.Value, CultureInfo.InvariantCulture);
							instructCfgInfo.headList.Add(instructHeadInfo);
						}
					}
					this.instructInfoTable[key].Add(instructCfgInfo);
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
	/// Moves forward only if another entry exists. With three entries the index goes 0, 1, 2 and
	/// the next call returns false, leaving it at 2; with no group selected it also returns false.
	/// </summary>
	public bool nextInstruct()
	{
		if (this._currentInstructList != null)
		{
			int nextIndex = this._index + 1;
			if (nextIndex >= this._currentInstructList.Count)
			{
				return false;
			}
			this._index = nextIndex;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Always restarts at the first entry; an unknown name leaves no current list, so lookups
	/// return null and nextInstruct returns false.
	/// </summary>
	public void startInstruct(string instructName)
	{
		this._index = 0;
		this._currentInstructList = null;
		if (this.instructInfoTable.ContainsKey(instructName))
		{
			this._currentInstructList = this.instructInfoTable[instructName];
		}
	}

	/// <summary>
	/// Splits on every character of flag. Anything other than exactly three parts, such as "1 2" or
	/// a double space that adds an empty part, yields Vector3.zero; "0.5 -1 2" gives (0.5, -1, 2).
	/// </summary>
	public void getVector3FromString(string val, string flag, out Vector3 outValue)
	{
		outValue = Vector3.zero;
		string[] parts = val.Split(flag.ToCharArray());
		if (parts.Length == 3)
		{
			outValue.x = float.Parse(parts[0], CultureInfo.InvariantCulture);
			outValue.y = float.Parse(parts[1], CultureInfo.InvariantCulture);
			outValue.z = float.Parse(parts[2], CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// Null when no group is selected or the group has no entries, since index 0 is not below a
	/// count of 0.
	/// </summary>
	public InstructCfgInfo getCurrentInsturctInfo()
	{
		if (this._currentInstructList != null && this._index < this._currentInstructList.Count)
		{
			return this._currentInstructList[this._index];
		}
		return null;
	}
}
