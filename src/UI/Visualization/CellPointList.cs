/*
 * Keeps an ordered list of row and column points and turns them into the grid's own cells when
 * asked. CellPointList passes every IList member straight to a private List<CellPoint>. FromRect
 * fills that list in row-major order. GetCells pairs the live list with a ScoreBoardGrid in a lazy
 * sequence. Its enumerator walks the same backing list and looks up each cell in the grid only
 * when Current is read, so the grid must already hold every listed row and column by then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ELDENIA.Arena.UI.Visualization
{
    public class CellPointList : IList<CellPoint>
    {
        /// <summary>
        /// Backing store. The nested enumerator reads this field directly, so GetCells reflects
        /// whatever the list holds when enumeration runs.
        /// </summary>
        private List<CellPoint> m_cellPoints;

        /// <summary>
        /// Adds height rows by width columns of points, with the column changing fastest. For
        /// example, FromRect(2, 3, 2, 2) gives (2,3), (2,4), (3,3), (3,4). A zero or negative
        /// height or width leaves the loops empty and gives an empty list.
        /// </summary>
        public static CellPointList FromRect(int row, int col, int height, int width)
        {
            CellPointList retval = new CellPointList();
            for (int i = row; i < row + height; i++)
                for (int j = col; j < col + width; j++)
                {
                    retval.Add(new CellPoint(i, j));
                }
            return retval;
        }

        public CellPointList()
        {
            m_cellPoints = new List<CellPoint>();
        }

        /// <summary>
        /// Nothing is looked up here. Points added after this call but before enumeration are
        /// included, and each foreach starts a fresh enumerator.
        /// </summary>
        public IEnumerable<ScoreBoardGridCell> GetCells(ScoreBoardGrid control)
        {
            return new CellsEnumerable(this, control);
        }

        #region IList<CellPoint> Members

        public int IndexOf(CellPoint item)
        {
            return m_cellPoints.IndexOf(item);
        }

        public void Insert(int index, CellPoint item)
        {
            m_cellPoints.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            m_cellPoints.RemoveAt(index);
        }

        public CellPoint this[int index]
        {
            get
            {
                return m_cellPoints[index];
            }
            set
            {
                m_cellPoints[index] = value;
            }
        }

        #endregion

        #region ICollection<CellPoint> Members

        public void Add(CellPoint item)
        {
            m_cellPoints.Add(item);
        }

        public void Clear()
        {
            m_cellPoints.Clear();
        }

        public bool Contains(CellPoint item)
        {
            return m_cellPoints.Contains(item);
        }

        public void CopyTo(CellPoint[] array, int arrayIndex)
        {
            m_cellPoints.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return m_cellPoints.Count; }
        }

        public bool IsReadOnly
        {
            // List<T> reports false through ICollection<T>, so this list can always be changed.
            get { return ((ICollection<CellPoint>)m_cellPoints).IsReadOnly; }
        }

        public bool Remove(CellPoint item)
        {
            return m_cellPoints.Remove(item);
        }

        #endregion

        #region IEnumerable<CellPoint> Members

        public IEnumerator<CellPoint> GetEnumerator()
        {
            return m_cellPoints.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Sequence wrapper holding the parent list and grid; each GetEnumerator call gives an
        /// independent enumerator positioned before the first point.
        /// </summary>
        private class CellsEnumerable : IEnumerable<ScoreBoardGridCell>
        {
            private CellPointList m_parent;
            private ScoreBoardGrid m_control;

            public CellsEnumerable(CellPointList parent, ScoreBoardGrid control)
            {
                m_parent = parent;
                m_control = control;
            }
            #region IEnumerable<ScoreBoardGridCell> Members

            public IEnumerator<ScoreBoardGridCell> GetEnumerator()
            {
                return new CellsEnumerator(m_parent, m_control);
            }

            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion
        }

        /// <summary>
        /// Moves over the parent's points and converts each to a grid cell on demand, so MoveNext
        /// never touches the grid.
        /// </summary>
        private class CellsEnumerator : IEnumerator<ScoreBoardGridCell>
        {
            private CellPointList m_parent;
            private ScoreBoardGrid m_control;
            private IEnumerator<CellPoint> m_enumerator;

            public CellsEnumerator(CellPointList parent, ScoreBoardGrid control)
            {
                m_parent = parent;
                m_control = control;
                // Enumerates the parent's backing list itself, not a copy. Adding or removing
                // points during a foreach makes the List<T> enumerator throw on the next MoveNext.
                m_enumerator = m_parent.m_cellPoints.GetEnumerator();
            }
            #region IEnumerator<ScoreBoardGridCell> Members

            public ScoreBoardGridCell Current
            {
                get {
                    // Looks up the grid row by the point's Row, then that row's cell by Column. A
                    // point outside the grid throws here, and a cell that is not a
                    // ScoreBoardGridCell fails the cast.
                    return (ScoreBoardGridCell)m_control.Rows[m_enumerator.Current.Row].Cells[m_enumerator.Current.Column];
                }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                // Disposal and, below, Reset and MoveNext go to the inner list enumerator, which
                // holds all position state.
                m_enumerator.Dispose();
            }

            #endregion

            #region IEnumerator Members

            object System.Collections.IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                return m_enumerator.MoveNext();
            }

            public void Reset()
            {
                m_enumerator.Reset();
            }

            #endregion
        }
    }
}
