/*
 * Array helpers that leave their input untouched; each returns a new array.
 */
using System.Collections.Generic;
using System.Linq;

public class ArrayLib {
	public static T[] AddExtraElement<T>(T[] array, T element) {
		T[] result = new T[array.Length + 1];
		array.CopyTo(result, 0);
		result[array.Length] = element;
		return result;
	}

	public static T[] Merge<T>(T[] first, T[] second) {
		return first.Concat(second).ToArray();
	}

	/// <summary>
	/// An index outside 0..Length-1 throws from List.RemoveAt.
	/// </summary>
	public static T[] RemoveAt<T>(T[] array, int index) {
		List<T> list = new List<T>(array);
		list.RemoveAt(index);
		return list.ToArray();
	}

	public static T[] RemoveNull<T>(T[] array) where T : class {
		return array.Where(item => item != null).ToArray();
	}

	/// <summary>
	/// Uses the type's default equality, so every item equal to element goes, nulls included when
	/// element is null.
	/// </summary>
	public static T[] removeSpecificElements<T>(T[] array, T element) {
		return array.Where(item => !EqualityComparer<T>.Default.Equals(item, element)).ToArray();
	}
}
