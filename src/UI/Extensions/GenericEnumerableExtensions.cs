using System;
using System.Collections.Generic;

namespace ELDENIA.Arena.UI.Extensions
{
	/// <summary>
	/// Typed counterparts of the list helpers in ELDENIA.Arena.UI.Visualization.EnumerableExtensions,
	/// for typed collections such as Series or Points, whose lambdas the untyped versions cannot infer.
	/// </summary>
	public static class GenericEnumerableExtensions
	{
		public static List<TOutput> Transform<TInput, TOutput>(this IEnumerable<TInput> items, Func<TInput, TOutput> getProp)
		{
			List<TOutput> list = new List<TOutput>();
			foreach (TInput item in items)
			{
				list.Add(getProp(item));
			}
			return list;
		}

		/// <summary>
		/// The value shared by all items; throws InvalidOperationException when there are no items
		/// or their values differ.
		/// </summary>
		public static TProperty Equal<TItem, TProperty>(this IEnumerable<TItem> items, Func<TItem, TProperty> getPropValue)
		{
			TProperty value;
			if (TryGetEqual(items, getPropValue, out value))
			{
				return value;
			}
			throw new InvalidOperationException("Items not equal");
		}

		/// <summary>
		/// The value shared by all items, or default when there are no items or their values differ.
		/// </summary>
		public static TProperty EqualOrDefault<TItem, TProperty>(this IEnumerable<TItem> items, Func<TItem, TProperty> getPropValue)
		{
			TProperty value;
			TryGetEqual(items, getPropValue, out value);
			return value;
		}

		/// <summary>
		/// Sets the values to the items pairwise, up to the end of the shorter sequence; null values set nothing.
		/// </summary>
		public static void AllValuesSet<TItem, TValue>(this IEnumerable<TItem> items, IEnumerable<TValue> values, Action<TItem, TValue> setter)
		{
			if (values == null)
			{
				return;
			}
			using (IEnumerator<TItem> itemEnum = items.GetEnumerator())
			using (IEnumerator<TValue> valueEnum = values.GetEnumerator())
			{
				while (itemEnum.MoveNext() && valueEnum.MoveNext())
				{
					setter(itemEnum.Current, valueEnum.Current);
				}
			}
		}

		private static bool TryGetEqual<TItem, TProperty>(IEnumerable<TItem> items, Func<TItem, TProperty> getPropValue, out TProperty value)
		{
			value = default(TProperty);
			bool first = true;
			foreach (TItem item in items)
			{
				TProperty itemValue = getPropValue(item);
				if (first)
				{
					value = itemValue;
					first = false;
				}
				else if (!EqualityComparer<TProperty>.Default.Equals(value, itemValue))
				{
					value = default(TProperty);
					return false;
				}
			}
			return !first;
		}
	}
}
