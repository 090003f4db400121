// Stands in for NGUI's Localization: a key-to-text dictionary for the current language.
using System.Collections.Generic;

public static class Localization
{
	static readonly Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public static string language = "English";

	/// The text for the key, or the key itself when there is none.
	public static string Get(string key)
	{
		if (key == null) return null;
		string val;
		return mDictionary.TryGetValue(key, out val) ? val : key;
	}

	public static void Set(string key, string value) { mDictionary[key] = value; }
}
