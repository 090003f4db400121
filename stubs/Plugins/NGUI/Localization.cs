// Stands in for NGUI's Localization: a key-to-text dictionary for the current language.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string> mDictionary;

	public static string language = "English";

	/// The text for the key, or the key itself when there is none.
	public static string Get(string key)
	{
		if (key == null) return null;
		if (mDictionary == null) Load();
		string val;
		return mDictionary.TryGetValue(key, out val) ? val : key;
	}

	/// Reads the language's table from Resources, as NGUI does: a "key = value" line per key.
	static void Load()
	{
		mDictionary = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>(language);
		if (asset == null) return;
		foreach (string line in asset.text.Split('\n'))
		{
			string[] split = line.Split(new[] { '=' }, 2);
			if (split.Length == 2) mDictionary[split[0].Trim()] = split[1].Trim();
		}
	}
}
