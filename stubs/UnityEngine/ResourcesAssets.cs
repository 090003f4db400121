// Engine stand-in: the assets a build holds in its Resources folders (prefabs and the like), as an in-memory
// table that Resources.Load answers from before it looks for a data file.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Puts an asset at a Resources path, as the project's asset folder would hold it.</summary>
		public static void Register(string path, Object asset) { assets[path] = asset; }

		/// <summary>Every loaded object of the type, inactive ones and the registered assets included.</summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in EngineLoop.AllGameObjects())
				foreach (Component c in go.components)
					if (c is T t) found.Add(t);
			return found.ToArray();
		}

		internal static bool IsAsset(GameObject root) { return assets.ContainsValue(root); }

		static Object RegisteredAsset(string path, System.Type type)
		{
			Object asset;
			return assets.TryGetValue(path, out asset) && asset && type.IsInstanceOfType(asset) ? asset : null;
		}
	}
}
