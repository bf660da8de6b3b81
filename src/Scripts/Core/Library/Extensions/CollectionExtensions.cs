using System.Collections;
using System.Collections.Generic;

public static class CollectionExtensions
{
	public static bool is_null_or_empty(this ICollection collection)
	{
		return collection == null || collection.Count == 0;
	}

	public static bool is_index_valid(this ICollection collection, int index)
	{
		return collection != null && index >= 0 && index < collection.Count;
	}

	public static T first<T>(this List<T> list)
	{
		return list.Count > 0 ? list[0] : default(T);
	}

	// Removes and returns the last entry (default when empty).
	public static T pop<T>(this List<T> list)
	{
		if (list.Count == 0)
		{
			return default(T);
		}
		T last = list[list.Count - 1];
		list.RemoveAt(list.Count - 1);
		return last;
	}

	public static T get_random_entry<T>(this List<T> list)
	{
		if (list.Count == 0)
		{
			return default(T);
		}
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
}
