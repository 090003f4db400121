/*
 * Loads a CSV text asset from Resources/csv and indexes its rows by their first column. The first
 * line gives the column names, and each later line becomes a column-to-value map stored under its
 * first value. The typed getters all read through getStringValue, which returns an empty string
 * for a missing row or column.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSVInfo
{
	public Dictionary<string,Dictionary<string,string>> csvTable = new Dictionary<string, Dictionary<string, string>>();
	public List<string> paramList = new List<string>();
	
	public CSVInfo()
	{
	}
	
	public bool Init(string csvInfo)
	{
		TextAsset textasset = Resources.Load("csv/" + csvInfo, typeof(TextAsset)) as TextAsset;
		if (textasset)
		{   
			string StrCSVData = textasset.ToString();
			// Splitting on both \r and \n with empty entries removed handles either line ending
			// and drops blank lines.
			string[] lines = StrCSVData.Split("\r\n".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			
			int lineIndex = 0;
			foreach (string line in lines)
			{
				// Empty fields are dropped too, so "a,,c" yields two values that map to the first
				// two columns.
				string[] result = line.Split(",".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
				Dictionary<string,string> rowMap = new Dictionary<string, string>();
				
				int rowIdx = 0;
				foreach (string var in result)
				{
					if(lineIndex == 0)
					{
						paramList.Add(var);
					}
					else //line
					{
						if(rowIdx < paramList.Count)
						{
							rowMap[paramList[rowIdx]] = var;
						}
					}
					rowIdx ++;
				}
				
				// The header line leaves rowMap empty and is skipped. A later row with the same
				// first value replaces the earlier one.
				if(rowMap.Count > 0 && paramList.Count > 0 && rowMap.ContainsKey(paramList[0]))
				{
					string key=  rowMap[paramList[0]];
					csvTable[key] = rowMap;//add rowkey
				}
				lineIndex++;
			}
		}
		return false;
	}
	
	//get value
	public string getStringValue(string key,string param)
	{
		if(csvTable.ContainsKey(key))
		{
			Dictionary<string,string> rowMap = csvTable[key];
			if(rowMap != null && rowMap.ContainsKey(param))
			{
				return rowMap[param];
			}
		}
		return string.Empty;
	}
	
	//get valueInt
	public int getIntValue(string key,string param)
	{
		// A missing cell gives an empty string, which int.Parse rejects with a FormatException.
		return int.Parse(getStringValue(key,param));
	}

        //get valueFloat
	public float getFloatValue(string key,string param)
	{
		return float.Parse(getStringValue(key,param), System.Globalization.CultureInfo.InvariantCulture);
	}
	
	//valueBool
	public bool getBoolValue(string key,string param)
	{
		 return bool.Parse(getStringValue(key,param));
	}
	
	
	//get
	public List<string> getStringGroup(string paramList)
	{
		// Collects the named column's value from each row that has it, in the dictionary's
		// enumeration order.
		List<string> lst = new List<string>();
		foreach (KeyValuePair<string,Dictionary<string,string>> kvp in csvTable)
		{
			if(kvp.Value.ContainsKey(paramList))
			{
				lst.Add(kvp.Value[paramList]);
			}
		}
		return lst;
	}
}
