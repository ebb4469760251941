/*
 * Describes a rectangular merged cell range by its top-left and bottom-right cells. Building one
 * writes it into the MergeInfo of every cell in the range, and Remove writes the shared Empty
 * back, so the cells themselves hold the merge state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ELDENIA.Arena.UI.Visualization
{
    public class ScoreBoardGridMergeInfo
    {
        /// <summary>
        /// Has no corners, so its constructor touches no cell and IsMerged is false.
        /// </summary>
        public static readonly ScoreBoardGridMergeInfo Empty = new ScoreBoardGridMergeInfo(null, null);

        private ScoreBoardGridCell m_tlCell;
        private ScoreBoardGridCell m_brCell;

        /// <summary>
        /// The new instance is not returned; it registers itself in the cells' MergeInfo through
        /// the constructor.
        /// </summary>
        public static void Create(ScoreBoardGridCell topleftcell, ScoreBoardGridCell bottomrightcell)
        {
            new ScoreBoardGridMergeInfo(topleftcell, bottomrightcell);
        }

        protected ScoreBoardGridMergeInfo(ScoreBoardGridCell topleftcell, ScoreBoardGridCell bottomrightcell)
        {
            m_tlCell = topleftcell;
            m_brCell = bottomrightcell;
            SetMergeInfo(this);
        }

        public bool IsMerged
        {
            get { return m_tlCell != null; }
        }

        public ScoreBoardGridCell TopLeftCell
        {
            get { return m_tlCell; }
        }

        public ScoreBoardGridCell BottomRightCell
        {
            get { return m_brCell; }
        }

        public void Remove()
        {
            SetMergeInfo(Empty);
        }

        public Rectangle Bounds
        {
            get
            {
                // Needs both corners; the result is the union of the two corner cells' display
                // rectangles.
                ScoreBoardGrid grid = TopLeftCell.Grid;
                Rectangle topLeftBounds = grid.GetCellDisplayRectangle(TopLeftCell.ColumnIndex, TopLeftCell.RowIndex, false);
                Rectangle bottomRightBounds = grid.GetCellDisplayRectangle(BottomRightCell.ColumnIndex, BottomRightCell.RowIndex, false);
                return Rectangle.Union(topLeftBounds, bottomRightBounds);
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is ScoreBoardGridMergeInfo)
            {
                // Two infos are equal when they hold the same corner cell references.
                return ((ScoreBoardGridMergeInfo)obj).TopLeftCell == TopLeftCell && ((ScoreBoardGridMergeInfo)obj).BottomRightCell == BottomRightCell;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        protected void SetMergeInfo(ScoreBoardGridMergeInfo info)
        {
            // The lambda is an assignment whose value is info, so TProperty is
            // ScoreBoardGridMergeInfo and the returned list goes unused.
            MergedCellProperty(c => c.MergeInfo = info);
        }

        protected delegate TProperty PropertyAccessor<TProperty>(ScoreBoardGridCell cell);



        /// <summary>
        /// Applies accessor to each cell of the range, row by row across inclusive bounds. For
        /// example, corners at row 1 column 2 and row 2 column 3 give four results in the order
        /// (1,2), (1,3), (2,2), (2,3). Each cell must be a ScoreBoardGridCell or the cast throws. A
        /// missing corner, or a bottom-right above or left of the top-left, gives an empty list.
        /// </summary>
        protected List<TProperty> MergedCellProperty<TProperty>(PropertyAccessor<TProperty> accessor)
        {
            List<TProperty> result = new List<TProperty>();
            if (TopLeftCell != null && BottomRightCell != null)
            {
                ScoreBoardGrid grid = TopLeftCell.Grid;
                for (int r = TopLeftCell.RowIndex; r <= BottomRightCell.RowIndex; r++)
                {
                    for (int c = TopLeftCell.ColumnIndex; c <= BottomRightCell.ColumnIndex; c++)
                    {
                        result.Add(accessor((ScoreBoardGridCell)grid.Rows[r].Cells[c]));
                    }
                }
            }
            return result;
        }
    }
}
