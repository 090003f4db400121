/*
 * Base asset for tuning values that change with module number. A subclass declares public
 * List<BalanceProperty> fields named with "prop_" and float fields named with "def_". CreateInit
 * finds the prop_ fields by reflection and creates empty lists for any that are null. On first
 * lookup, Batch expands each list into a flat array with one value per module. Get asks
 * PlayerManager for the current module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class Balance : ScriptableObject
{
	public string[] properties;

	[NonSerialized]
	private Dictionary<string, float[]> batch;

	public void CreateInit()
	{
		FieldInfo[] fields = GetType().GetFields();
		// Any public field whose name contains "prop_" matches, not only those that start with it.
		properties = Enumerable.ToArray(Enumerable.Where(Array.ConvertAll(fields, (FieldInfo field) => field.Name), (string name) => name.Contains("prop_")));
		foreach (string name in properties)
		{
			List<BalanceProperty> steps = SystemExtensions.GetValue<List<BalanceProperty>>(this, name);
			if (steps == null)
			{
				steps = new List<BalanceProperty>();
				SystemExtensions.SetValue(this, name, steps);
			}
		}
	}

	public float GetDefault(string propName)
	{
		return SystemExtensions.GetValue<float>(this, "def_" + propName);
	}

	public float Get(string propName, float def)
	{
		int moduleIndex = UnityHelpers.MonoSingleton<PlayerManager>.instance.CurrentModuleIndex();
		// int.MaxValue is treated as no current module, so the caller's default is returned.
		if (moduleIndex == int.MaxValue)
		{
			return def;
		}
		return GetPropValue(propName, moduleIndex, def);
	}

	private float GetPropValue(string prop, int moduleIndex, float def)
	{
		if (batch == null)
		{
			Batch();
		}
		// The cache is built once. A list with no steps, or one whose last _from is 0 or less,
		// maps to null and yields def.
		float[] values = batch[prop];
		if (values == null)
		{
			return def;
		}
		// Module numbers start at 1. Lower numbers clamp to the first entry, and numbers past the
		// end reuse the last value.
		if (moduleIndex < 1)
		{
			moduleIndex = 1;
		}
		int index = moduleIndex - 1;
		if (index >= values.Length)
		{
			return values[values.Length - 1];
		}
		return values[index];
	}

	private void Batch()
	{
		batch = new Dictionary<string, float[]>();
		foreach (string fieldName in properties)
		{
			List<BalanceProperty> steps = SystemExtensions.GetValue<List<BalanceProperty>>(this, fieldName);
			if (steps == null)
			{
				continue;
			}
			// Example: steps (_from 1, value 5), (3, 8) and (6, 10) give length 6, with indices
			// 0–1 set to 5, 2–4 to 8 and 5 to 10. Module 9 then returns 10.
			int length = ((steps.Count <= 0) ? 0 : Enumerable.Last(steps)._from);
			float[] values = ((length <= 0) ? null : new float[length]);
			for (int j = 0; j < length; j++)
			{
				values[j] = 0f;
			}
			for (int k = 0; k < steps.Count - 1; k++)
			{
				BalanceProperty step = steps[k];
				BalanceProperty nextStep = steps[k + 1];
				for (int l = step._from - 1; l <= nextStep._from - 2; l++)
				{
					values[l] = step._value;
				}
			}
			if (values != null)
			{
				values[length - 1] = Enumerable.Last(steps)._value;
			}
			// The key drops "prop_", so prop_hp is looked up as "hp".
			batch.Add(fieldName.Replace("prop_", string.Empty), values);
		}
	}
}
