/*
 * Adds LINQ-like helpers to the non-generic IEnumerable, casting each element to a type argument
 * the caller supplies. Transform projects items into a list through a ChangeItem delegate.
 * EqualOrDefault and Equal pass that list to AllEqual to find a property value that every item
 * shares. SetToAll and AllValuesSet write values into items through a SetValue delegate.
 * ToEnumerable wraps a non-generic sequence in an IEnumerable<T> that casts each element only when
 * it is read, so generic LINQ can run over it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ELDENIA.Arena.UI.Visualization
{
	/// <summary>
	/// Provides some LinQ style of extension methods to
	/// IEnumerable and IEnumerable<T></summary>
	public static class EnumerableExtensions
	{
		/// <summary>
		/// Projection used by Transform, EqualOrDefault and Equal to read one value from an item.
		/// </summary>
		public delegate TResult ChangeItem<TItem, TResult>(TItem item);

		/// <summary>
		/// Setter used by SetToAll and AllValuesSet to write one value into an item.
		/// </summary>
		public delegate void SetValue<TItem, TValue>(TItem item, TValue value);


		/// <summary>
		/// Returns default(TItem) for an empty sequence; if the first element is of another type,
		/// the cast throws InvalidCastException.
		/// </summary>
		public static TItem FirstOrDefault<TItem>(this IEnumerable enumerable)
		{
			IEnumerator e = enumerable.GetEnumerator();
			if (e.MoveNext())
				return (TItem)e.Current;

			return default(TItem);
		}

		/// <summary>
		/// Builds the list eagerly. The foreach casts every element to TInput, so one element of
		/// the wrong type throws partway through. An empty source gives an empty list.
		/// </summary>
		public static List<TOutput> Transform<TInput, TOutput>(this IEnumerable enumerable, ChangeItem<TInput, TOutput> getProp)
		{
			var list = new List<TOutput>();
			foreach (TInput item in enumerable)
			{
				list.Add(getProp(item));
			}
			return list;
		}

		/// <summary>
		/// Assigns the same value to every item, casting each to TItem as it goes.
		/// </summary>
		public static void SetToAll<TItem, TValue>(this IEnumerable enumerable, TValue value, SetValue<TItem, TValue> setter)
		{
			foreach (TItem item in enumerable)
				setter(item, value);
		}

		/// <summary>
		/// Pairs items and values by position and stops at the shorter sequence, so with 3 items
		/// and 2 values the third item is left untouched. An item that is not a TItem is skipped
		/// but still uses up its paired value.
		/// </summary>
		public static void AllValuesSet<TItem, TValue>(this IEnumerable items, IEnumerable<TValue> values, SetValue<TItem, TValue> setter)
		{
			IEnumerator itemEnum = items.GetEnumerator();
			IEnumerator<TValue> valueEnum = values.GetEnumerator();
			while ((itemEnum.MoveNext()) && (valueEnum.MoveNext()))
			{
				object itemObj = itemEnum.Current;
				TValue val = valueEnum.Current;
				if (itemObj is TItem)
					setter((TItem)itemObj, val);
			}
		}

		/// <summary>
		/// Compares each element to the first with Object.Equals, so two nulls count as equal. An
		/// empty sequence gives false and a single element gives true.
		/// </summary>
		public static bool AllEqual(this IEnumerable enumerable)
		{
			IEnumerator e = enumerable.GetEnumerator();
			if (e.MoveNext())
			{
				object val = e.Current;
				while (e.MoveNext())
				{
					if (!Object.Equals(val, e.Current))
						return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Because AllEqual is false for an empty list, an empty collection also returns the
		/// default, and First is reached only on a non-empty list.
		/// </summary>
		public static TProperty EqualOrDefault<TItem, TProperty>(this IEnumerable col, ChangeItem<TItem, TProperty> getPropValue)
		{
			List<TProperty> propCol = Transform(col, getPropValue);
			if (AllEqual(propCol))
			{
				return propCol.First();
			}
			return default(TProperty);
		}

		/// <summary>
		/// Unlike EqualOrDefault, this throws InvalidOperationException both when the values differ
		/// and when the collection is empty.
		/// </summary>
		public static TProperty Equal<TItem, TProperty>(this IEnumerable col, ChangeItem<TItem, TProperty> getPropValue)
		{
			List<TProperty> propCol = Transform(col, getPropValue);
			if (AllEqual(propCol))
			{
				return propCol.First();
			}
			throw new InvalidOperationException("Items not equal");
		}

		/// <summary>
		/// Returns true for an empty sequence and stops at the first item that fails the predicate.
		/// </summary>
		public static bool All(this IEnumerable source, Func<object, bool> predicate)
		{
			foreach (var item in source)
			{
				if (!predicate(item))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Casts each element to T before testing it. Returns false for an empty sequence.
		/// </summary>
		public static bool Any<T>(this IEnumerable source, Func<T, bool> predicate)
		{
			foreach (T item in source)
			{
				if (predicate(item))
					return true;
			}
			return false;
		}

		public static IEnumerable<T> ToEnumerable<T>(this IEnumerable enumerable)
		{
			return new EnumerableImp<T>(enumerable);
		}

		/// <summary>
		/// Adapter returned by ToEnumerable. It keeps the source and casts an element only when
		/// Current is read, so nothing is cast up front.
		/// </summary>
		sealed class EnumerableImp<T> : IEnumerable<T>
		{
			IEnumerable m_enumerable;
			public EnumerableImp(IEnumerable enumerable)
			{
				m_enumerable = enumerable;
			}

			public IEnumerator<T> GetEnumerator()
			{
				return new EnumeratorImp<T>(m_enumerable.GetEnumerator());
			}

			/// <summary>
			/// The non-generic path returns the source's own enumerator, with no casting.
			/// </summary>
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return m_enumerable.GetEnumerator();
			}

			sealed class EnumeratorImp<T2> : IEnumerator<T2>
			{
				IEnumerator m_enumerator;
				public EnumeratorImp(IEnumerator enumerator)
				{
					m_enumerator = enumerator;
				}

				public T2 Current
				{
					get { return (T2)m_enumerator.Current; }
				}

				public void Dispose()
				{
				}

				object System.Collections.IEnumerator.Current
				{
					get { return m_enumerator.Current; }
				}

				public bool MoveNext()
				{
					return m_enumerator.MoveNext();
				}

				public void Reset()
				{
					m_enumerator.Reset();
				}
			}
		}
	}
}
