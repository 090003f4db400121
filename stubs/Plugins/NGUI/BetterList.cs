// Stands in for NGUI's BetterList<T>: a list with a public size, as NGUI's static registries use.
using System.Collections.Generic;

public class BetterList<T>
{
	readonly List<T> items = new List<T>();

	public int size { get { return items.Count; } }
	public T this[int i] { get { return items[i]; } set { items[i] = value; } }
	public void Add(T item) { items.Add(item); }
	public bool Remove(T item) { return items.Remove(item); }
}
