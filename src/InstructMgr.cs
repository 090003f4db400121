using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Globalization;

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
	/// Rebuilds the table from the bundled XML. It returns false only when the root element is
	/// missing. A parse error is logged, keeps whatever was read before it, and still returns true.
	/// </summary>
	public bool init()
	{
		this.instructInfoTable.Clear();
		TextAsset textAsset = (TextAsset)Resources.Load("Configs/instruct/instruct", typeof(TextAsset));
		XmlDocument xmlDocument = new XmlDocument();
		try
		{
			xmlDocument.LoadXml(textAsset.text);
			XmlNode xmlNode = xmlDocument.SelectSingleNode("InstructGroup");
			if (xmlNode == null)
			{
				Debug.Log("instruct cfg.init level, root element not found!");
				return false;
			}
			foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
			{
				XmlNode xmlNode3 = xmlNode2.Attributes.GetNamedItem("key");
				if (xmlNode3 == null)
				{
					continue;
				}
				string value = xmlNode3.Value;
				// A repeated key replaces the earlier group's list.
				this.instructInfoTable[value] = new List<InstructCfgInfo>();
				foreach (XmlNode xmlNode4 in xmlNode2.ChildNodes)
				{
					XmlNode xmlNode5 = xmlNode4.Attributes.GetNamedItem("title");
					XmlNode xmlNode6 = xmlNode4.Attributes.GetNamedItem("info");
					// Entries without both a title and an info are skipped.
					if (xmlNode5 == null || xmlNode6 == null)
					{
						continue;
					}
					InstructCfgInfo instructCfgInfo = new InstructCfgInfo();
					instructCfgInfo.title = xmlNode5.Value;
					instructCfgInfo.info = xmlNode6.Value;
					foreach (XmlNode xmlNode7 in xmlNode4.ChildNodes)
					{
						XmlNode xmlNode8 = xmlNode7.Attributes.GetNamedItem("atlas");
						XmlNode xmlNode9 = xmlNode7.Attributes.GetNamedItem("sprite");
						XmlNode xmlNode10 = xmlNode7.Attributes.GetNamedItem("center");
						XmlNode xmlNode11 = xmlNode7.Attributes.GetNamedItem("scale");
						// A head is added only when all four attributes are present.
						if (xmlNode8 != null && xmlNode9 != null && xmlNode10 != null && xmlNode11 != null)
						{
							InstructHeadInfo instructHeadInfo = new InstructHeadInfo();
							instructHeadInfo.atlas = xmlNode8.Value;
							instructHeadInfo.head = xmlNode9.Value;
							// center holds three numbers split on spaces, e.g. "10 -5 0". Any
							// other count leaves it at zero.
							this.getVector3FromString(xmlNode10.Value, " ", out instructHeadInfo.center);
							instructHeadInfo.scale = float.Parse(xmlNode11.Value, CultureInfo.InvariantCulture);
							instructCfgInfo.headList.Add(instructHeadInfo);
						}
					}
					this.instructInfoTable[value].Add(instructCfgInfo);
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
	/// Moves to the next entry. It returns false at the last entry or when no group is started, and
	/// the index then stays where it is.
	/// </summary>
	public bool nextInstruct()
	{
		if (this._currentInstructList != null)
		{
			int num = this._index + 1;
			if (num >= this._currentInstructList.Count)
			{
				return false;
			}
			this._index = num;
			return true;
		}
		return false;
	}

	/// <summary>
	/// An unknown name leaves no current list, so getCurrentInsturctInfo returns null.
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

	public void getVector3FromString(string val, string flag, out Vector3 outValue)
	{
		outValue = Vector3.zero;
		// Every character in flag is a separator. Doubled separators give empty parts, so the
		// count is no longer 3.
		string[] array = val.Split(flag.ToCharArray());
		if (array.Length == 3)
		{
			outValue.x = float.Parse(array[0], CultureInfo.InvariantCulture);
			outValue.y = float.Parse(array[1], CultureInfo.InvariantCulture);
			outValue.z = float.Parse(array[2], CultureInfo.InvariantCulture);
		}
	}

	public InstructCfgInfo getCurrentInsturctInfo()
	{
		if (this._currentInstructList != null && this._index < this._currentInstructList.Count)
		{
			return this._currentInstructList[this._index];
		}
		return null;
	}
}
