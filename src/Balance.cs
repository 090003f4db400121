using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Per-module balance tables: each prop_ field is a list of steps that is expanded into an array
/// indexed by module.
/// </summary>
[Serializable]
public class Balance : ScriptableObject
{
	public string[] properties;

	[NonSerialized]
	private Dictionary<string, float[]> batch;

	public void CreateInit()
	{
		FieldInfo[] fields = GetType().GetFields();
		// Finds fields with "prop_" in their name by reflection and makes sure each holds a list.
		properties = Enumerable.ToArray(Enumerable.Where(Array.ConvertAll(fields, (FieldInfo field) => field.Name), (string name) => name.Contains("prop_")));
		string[] array = properties;
		foreach (string name in array)
		{
			List<BalanceProperty> value = SystemExtensions.GetValue<List<BalanceProperty>>(this, name);
			if (value == null)
			{
				value = new List<BalanceProperty>();
				SystemExtensions.SetValue(this, name, value);
			}
		}
	}

	public float GetDefault(string propName)
	{
		return SystemExtensions.GetValue<float>(this, "def_" + propName);
	}

	public float Get(string propName, float def)
	{
		int num = UnityHelpers.MonoSingleton<PlayerManager>.instance.CurrentModuleIndex();
		// int.MaxValue from CurrentModuleIndex means no module, so the default is used.
		if (num == int.MaxValue)
		{
			return def;
		}
		return GetPropValue(propName, num, def);
	}

	private float GetPropValue(string prop, int moduleIndex, float def)
	{
		if (batch == null)
		{
			Batch();
		}
		// Properties are looked up without the "prop_" prefix; an unknown name throws.
		float[] array = batch[prop];
		if (array == null)
		{
			return def;
		}
		if (moduleIndex < 1)
		{
			moduleIndex = 1;
		}
		int num = moduleIndex - 1;
		// Modules below 1 read the first entry; those beyond the table reuse the last entry.
		if (num >= array.Length)
		{
			return array[array.Length - 1];
		}
		return array[num];
	}

	private void Batch()
	{
		batch = new Dictionary<string, float[]>();
		string[] array = properties;
		foreach (string text in array)
		{
			List<BalanceProperty> value = SystemExtensions.GetValue<List<BalanceProperty>>(this, text);
			if (value == null)
			{
				continue;
			}
			// The array length is the last step's _from, so steps must be ascending by _from.
			int num = ((value.Count <= 0) ? 0 : Enumerable.Last(value)._from);
			float[] array2 = ((num <= 0) ? null : new float[num]);
			for (int j = 0; j < num; j++)
			{
				array2[j] = 0f;
			}
			for (int k = 0; k < value.Count - 1; k++)
			{
				BalanceProperty balanceProperty = value[k];
				BalanceProperty balanceProperty2 = value[k + 1];
				// Each step fills from its own _from to the slot before the next step. For
				// example, steps (1,5),(3,8) give [5,5,8].
				for (int l = balanceProperty._from - 1; l <= balanceProperty2._from - 2; l++)
				{
					array2[l] = balanceProperty._value;
				}
			}
			if (array2 != null)
			{
				array2[num - 1] = Enumerable.Last(value)._value;
			}
			// An empty list maps to null, so lookups return the caller's default.
			batch.Add(text.Replace("prop_", string.Empty), array2);
		}
	}
}
