/*
 * Keeps a one-to-one mapping between keys and values in two dictionaries, one forward and one
 * reverse, so either side can be looked up directly. Every mutating method changes both maps
 * together, and SetByKey drops any old pair that shares the new key or the new value. Lookups by
 * indexer throw when the item is missing. Sorting copies, orders and re-adds the entries of both
 * maps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ELDENIA.ADK.UI;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Values become keys of the reverse map, so they must be unique and non-null just like the
    /// keys.
    /// </summary>
    public class DuplexDictionary<TKey, TValue>
    {
        #region Constructors
        public DuplexDictionary()
        {
            m_Dictionary = new Dictionary<TKey, TValue>();
            m_reverseDictionary = new Dictionary<TValue, TKey>();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Throws KeyNotFoundException when the key is absent; use ContainsKey first if unsure.
        /// </summary>
        public TValue GetByKey(TKey key)
        {
            return m_Dictionary[key];
        }

        /// <summary>
        /// A key or value already present in another pair removes that old pair from both
        /// dictionaries, so the two maps keep mirroring each other.
        /// </summary>
        public void SetByKey(TKey key, TValue value)
        {
            TValue oldValue;
            if (m_Dictionary.TryGetValue(key, out oldValue))
                m_reverseDictionary.Remove(oldValue);
            TKey oldKey;
            // Example: with pairs (a,1) and (b,2), SetByKey(a,2) removes 1 from the reverse map,
            // then finds 2 mapped to b and removes b, leaving only (a,2) in both maps.
            if (m_reverseDictionary.TryGetValue(value, out oldKey))
                m_Dictionary.Remove(oldKey);
            m_Dictionary[key] = value;
            m_reverseDictionary[value] = key;
        }

        public TKey GetByValue(TValue value)
        {
            return m_reverseDictionary[value];
        }

        /// <summary>
        /// Same as SetByKey, with the value given first.
        /// </summary>
        public void SetByKey2(TValue value, TKey key)
        {
            SetByKey(key, value);
        }

        public void Add(TKey key, TValue value)
        {
            // Unlike SetByKey, a duplicate key or value makes Dictionary.Add throw instead of
            // replacing the old pair.
            m_Dictionary.Add(key, value);
            m_reverseDictionary.Add(value, key);
        }

        public bool ContainsKey(TKey key)
        {
            return m_Dictionary.ContainsKey(key);
        }

        public bool ContainsValue(TValue value)
        {
            return m_reverseDictionary.ContainsKey(value);
        }

        public Dictionary<TKey, TValue>.KeyCollection Keys
        {
            get
            {
                return m_Dictionary.Keys;
            }
        }

        public Dictionary<TValue, TKey>.KeyCollection Values
        {
            get
            {
                return m_reverseDictionary.Keys;
            }
        }

        public bool Remove(TKey key)
        {
            // The value is fetched by indexer, so a missing key throws KeyNotFoundException
            // instead of returning false.
            return m_reverseDictionary.Remove(m_Dictionary[key]) && m_Dictionary.Remove(key);
        }

        public bool Remove(TValue value)
        {
            return m_Dictionary.Remove(m_reverseDictionary[value]) && m_reverseDictionary.Remove(value);
        }

        public void SortKeys()
        {
            // The forward key is the reverse value, so both maps are ordered by the same field and
            // Keys and Values stay in step.
            SortBy(m_Dictionary, item => item.Key);
            SortBy(m_reverseDictionary, item => item.Value);
        }

        public void SortValues()
        {
            SortBy(m_Dictionary, item => item.Value);
            SortBy(m_reverseDictionary, item => item.Key);
        }

        protected void SortBy<K,V>(Dictionary<K,V> dictionary, Func<KeyValuePair<K, V>, object> property)
        {
            List<KeyValuePair<K, V>> dictionaryList = new List<KeyValuePair<K, V>>(dictionary);
            // Comparer.Default compares through IComparable, so the sort throws if the selected
            // items are not comparable to each other.
            dictionaryList.Sort((x, y) => Comparer.Default.Compare(property(x), property(y)));

            // Entries are re-added from the sorted copy, so the dictionary ends with the same
            // pairs in the new insertion order.
            dictionary.Clear();
            foreach (var kvp in dictionaryList)
            {
                dictionary.Add(kvp.Key, kvp.Value);
            }
        }

        public void Clear()
        {
            m_Dictionary.Clear();
            m_reverseDictionary.Clear();
        }

        #endregion

        #region Properties

        public int Count
        {
            get
            {
                // Both maps hold the same number of pairs, so the forward map's count is used.
                return m_Dictionary.Count;
            }
        }

        #endregion

        #region Data

        protected Dictionary<TKey, TValue> m_Dictionary = null;
        protected Dictionary<TValue, TKey> m_reverseDictionary = null;

        #endregion
    }
}
