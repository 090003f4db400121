// Engine stand-in: UnityEngine.Object, the base of every engine object, with Destroy, Instantiate and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace UnityEngine
{
	public partial class Object
	{
		static int nextId = 1;
		readonly int instanceId = nextId++;
		internal bool destroyed;

		public string name { get; set; }
		public HideFlags hideFlags { get; set; }

		/// <summary>
		/// Unlike Unity, which puts the full type name in brackets (for example "Crate
		/// (UnityEngine.GameObject)"), this stub uses the short type name, giving "Crate
		/// (GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return instanceId; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			EngineLoop.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj)
		{
			if (!obj) return;
			obj.DestroyNow();
		}

		internal virtual void DestroyNow() { destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return CloneObject(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return CloneObject(original, position, rotation); }

		static Object CloneObject(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go)
			{
				GameObject copy = go.Clone(null);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
				return copy;
			}
			if (original is Component c)
			{
				GameObject copy = c.gameObject.Clone(null);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
				int index = c.gameObject.components.IndexOf(c);
				return copy.components[index];
			}
			// As Unity: a fresh instance (its [NonSerialized] fields as a new one has them) given a deep copy of the serialized data.
			Object clone = (Object)Activator.CreateInstance(original.GetType(), true);
			CopySerialized(original, clone, typeof(Object));
			clone.name = original.name + "(Clone)";
			return clone;
		}

		internal static void CopySerialized(object from, object to, Type stop)
		{
			for (Type t = from.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly)
					{
						object v = CopyValue(f.GetValue(from));
						if (v != NotSerialized) f.SetValue(to, v);
					}
		}

		static readonly object NotSerialized = new object();

		static object CopyValue(object v)
		{
			if (v == null || v is Object || v is string || v.GetType().IsValueType) return v;
			if (v is Array arr)
			{
				Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) { object e = CopyValue(arr.GetValue(i)); if (e != NotSerialized) copy.SetValue(e, i); }
				return copy;
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v) { object c = CopyValue(e); list.Add(c == NotSerialized ? null : c); }
				return list;
			}
			if (!type.IsSerializable || type.Assembly == typeof(object).Assembly) return NotSerialized;
			object obj = Activator.CreateInstance(type, true);
			CopySerialized(v, obj, typeof(object));
			return obj;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.AllGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.components)
					if (c && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	/// <summary>
	/// Unity also defines DontSaveInBuild (16) and DontUnloadUnusedAsset (32), which this stub
	/// lacks as named members, though DontSave and HideAndDontSave keep Unity's combined values.
	/// </summary>
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSave = 52, HideAndDontSave = 61 }
}
