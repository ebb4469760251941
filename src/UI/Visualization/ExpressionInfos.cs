/*
 * Keeps one expression string per (series id, point id) pair, in two structures kept in step: a
 * nested sorted dictionary for lookup by the pair and a list that holds insertion order. Add,
 * Remove and Clear update both structures. Enumeration, Count, Contains and CopyTo use only the
 * list. SetExpression sits on top of Find and Add to insert or update a single pair.
 */
using System;



using System.Collections;

using System.Collections.Generic;



namespace ELDENIA.Arena.UI.Visualization

{
    public class ExpressionInfos : ICollection<ExpressionInfo>

    {

        /// <summary>
        /// Outer key is the series id and inner key is the point id. An entry is reached only when
        /// both keys exist.
        /// </summary>
        SortedDictionary<int, SortedDictionary<int, ExpressionInfo>> m_table;



        /// <summary>
        /// Holds the same items in the order they were added, so enumeration does not follow the
        /// sorted key order of m_table.
        /// </summary>
        List<ExpressionInfo> m_list;



        public ExpressionInfos()

        {

            m_table = new SortedDictionary<int, SortedDictionary<int, ExpressionInfo>>();

            m_list = new List<ExpressionInfo>();

        }



        /// <summary>
        /// Checks both levels before indexing, so a missing series or a missing point returns null
        /// instead of throwing KeyNotFoundException.
        /// </summary>
        public ExpressionInfo Find(int seriesId, int pointId)

        {

            if (m_table.ContainsKey(seriesId) && m_table[seriesId].ContainsKey(pointId))

                return m_table[seriesId][pointId];

            return null;

        }



        /// <summary>
        /// Returns true when something changed. For example, ("a", 1, 2) on an empty collection
        /// adds an item and returns true. Repeating ("a", 1, 2) returns false, and ("b", 1, 2) then
        /// changes the existing item in place and returns true.
        /// </summary>
        public bool SetExpression(string expression, int seriesId, int pointId)

        {

            ExpressionInfo info= Find(seriesId, pointId);

            if (info == null)

                Add(new ExpressionInfo(expression, seriesId, pointId));

            else if (info.Expression != expression)

                info.Expression = expression;

            else

                return false;

            return true;

        }



        #region ICollection<ExpressionInfo> Members



        /// <summary>
        /// Creates the inner dictionary on first use of a series. SortedDictionary.Add throws
        /// ArgumentException when the pair is already present, so SetExpression calls Find before
        /// adding.
        /// </summary>
        public void Add(ExpressionInfo item)

        {

            m_list.Add(item);

            if(!m_table.ContainsKey(item.SeriesId))

                m_table.Add(item.SeriesId, new SortedDictionary<int,ExpressionInfo>());

            m_table[item.SeriesId].Add(item.PointId, item);

        }



        public void Clear()

        {

            m_list.Clear();

            m_table.Clear();

        }



        public bool Contains(ExpressionInfo item)

        {

            // ExpressionInfo does not override Equals, so this is a reference comparison, not a
            // match on ids.
            return m_list.Contains(item);

        }



        public void CopyTo(ExpressionInfo[] array, int arrayIndex)

        {

            m_list.CopyTo(array, arrayIndex);

        }



        public int Count

        {

            get { return m_list.Count; }

        }



        bool ICollection<ExpressionInfo>.IsReadOnly

        {

            get { return false; }

        }



        public bool Remove(ExpressionInfo item)

        {

            bool ok= m_list.Remove(item);

            // The inner entry is removed only if the list held the item. A series dictionary that
            // becomes empty stays in m_table.
            if (ok)

                m_table[item.SeriesId].Remove(item.PointId);

            return ok;

        }



        #endregion



        #region IEnumerable<ExpressionInfo> Members



        public IEnumerator<ExpressionInfo> GetEnumerator()

        {

            return m_list.GetEnumerator();

        }



        #endregion



        #region IEnumerable Members



        IEnumerator IEnumerable.GetEnumerator()

        {

            return m_list.GetEnumerator();

        }



        #endregion

    }



    /// <summary>
    /// The series and point ids are fixed by the constructor because they are the keys in
    /// ExpressionInfos. Only Expression and Tag can change afterwards.
    /// </summary>
    public class ExpressionInfo

    {

        string m_expr;

        int m_seriesIndex;

        int m_pointIndex;

        object m_tag;



        public ExpressionInfo(string expression, int seriesId, int pointId)

        {

            m_expr = expression;

            m_seriesIndex = seriesId;

            m_pointIndex = pointId;

        }



        public string Expression

        {

            get { return m_expr; }

            set { m_expr = value; }

        }



        public int SeriesId

        {

            get { return m_seriesIndex; }

        }



        public int PointId

        {

            get { return m_pointIndex; }

        }



        public object Tag

        {

            get { return m_tag; }

            set { m_tag = value; }

        }

    }

}
