/*
 * Extension methods that read a grid cell selection. They turn it into points, find its corner
 * cells, measure its bounding box, and gather the border line styles on the selection's outer edge
 * or along the inner edges shared by selected neighbours. Each style collector first checks
 * GetRectangleSelectionBounds and returns an empty list unless the cells fill their bounding box
 * exactly. It then places each cell as a corner, edge or interior cell of that box and adds the
 * matching BorderStyle lines in the collection's own order. Public overloads for
 * DataGridViewSelectedCellCollection and IEnumerable<ScoreBoardGridCell> cast to IEnumerable so
 * the call reaches the shared private body.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ELDENIA.Arena.UI.Visualization
{
    public static class ScoreBoardGridExtensions
    {
        /// <summary>
        /// One point per selected cell, in the collection's enumeration order; an empty selection
        /// gives an empty list.
        /// </summary>
        public static CellPointList ToPoints(this DataGridViewSelectedCellCollection col)
        {
            CellPointList retval = new CellPointList();
            foreach (DataGridViewCell cell in col)
            {
                retval.Add(new CellPoint(cell.RowIndex, cell.ColumnIndex));
            }
            return retval;
        }

        public static DataGridViewCell GetTopLeftCell(this DataGridViewSelectedCellCollection col)
        {
            // The first cell is used only to detect an empty selection and to reach the grid that
            // owns the cells.
            DataGridViewCell first = EnumerableExtensions.FirstOrDefault<DataGridViewCell>(col);
            if (first != null)
            {
                var columnIndexes = EnumerableExtensions.Transform<DataGridViewCell, int>(col, cell => cell.ColumnIndex);
                var rowIndexes = EnumerableExtensions.Transform<DataGridViewCell, int>(col, cell => cell.RowIndex);
                // The smallest row and smallest column are taken separately, so the result need
                // not be selected. For example, cells (0,2) and (3,0) give the cell at (0,0).
                return first.DataGridView.Rows[rowIndexes.Min()].Cells[columnIndexes.Min()];
            }
            return null;
        }
        public static CellPoint GetTopLeftCellPoint(this DataGridViewSelectedCellCollection col)
        {
            DataGridViewCell topLeft = col.GetTopLeftCell();
            if (topLeft != null)
            {
                return new CellPoint(topLeft.RowIndex, topLeft.ColumnIndex);
            }
            // No selected cell gives CellPoint.Empty rather than a point built from a null cell.
            return CellPoint.Empty;
        }
        public static DataGridViewCell GetBottomRightCell(this DataGridViewSelectedCellCollection col)
        {
            DataGridViewCell first = EnumerableExtensions.FirstOrDefault<DataGridViewCell>(col);
            if (first != null)
            {
                var columnIndexes = EnumerableExtensions.Transform<DataGridViewCell, int>(col, cell => cell.ColumnIndex);
                var rowIndexes = EnumerableExtensions.Transform<DataGridViewCell, int>(col, cell => cell.RowIndex);
                // The largest row and column are taken separately. For cells (0,2) and (3,0) this
                // returns (3,2), even though that cell is not selected.
                return first.DataGridView.Rows[rowIndexes.Max()].Cells[columnIndexes.Max()];
            }
            return null;
        }

        public static bool GetRectangleSelectionBounds(this DataGridViewSelectedCellCollection col, out int firstRow, out int firstCol, out int rows, out int cols)
        {
            // The cast to IEnumerable binds the call to the private overload; without it this
            // method would resolve to itself and recurse.
            return GetRectangleSelectionBounds(col as IEnumerable, out firstRow, out firstCol, out rows, out cols);
        }
        /// <summary>
        /// The out values are always set, even when the result is false. An empty selection sets
        /// them all to zero and gives false.
        /// </summary>
        private static bool GetRectangleSelectionBounds(this IEnumerable col, out int firstRow, out int firstCol, out int rows, out int cols)
        {
            List<int> columnIndexes = EnumerableExtensions.Transform<DataGridViewCell, int>(col, cell => cell.ColumnIndex);
            List<int> rowIndexes = EnumerableExtensions.Transform<DataGridViewCell, int>(col, cell => cell.RowIndex);
            // An empty selection leaves here, before Min and Max, which throw on an empty
            // sequence.
            if (rowIndexes.Count == 0)
            {
                firstRow = firstCol = rows = cols = 0;
                return false;
            }
            firstRow = rowIndexes.Min();
            firstCol = columnIndexes.Min();
            // Bounding box size. For example, rows 2 to 4 give rows = 4 - 2 + 1 = 3.
            rows = rowIndexes.Max() - firstRow + 1;
            cols = columnIndexes.Max() - firstCol + 1;

            
            // The selection counts as a rectangle only when its cell count fills the bounding box.
            // For example, cells (1,1), (1,2), (2,1) span a 2 by 2 box of 4 positions but hold
            // only 3 cells, so the result is false. With distinct cells inside the box, an equal
            // count means no position is missing.
            if (rows * cols != columnIndexes.Count) return false;
            return true;
        }


        public static List<CellBorderLineStyle> GetOutlineStyles(this DataGridViewSelectedCellCollection col)
        {
            // The cast selects the private IEnumerable overload, as in the bounds wrapper.
            return GetOutlineStyles(col as IEnumerable);
        }
        /// <summary>
        /// Gathers one style per cell side lying on the rectangle's outer edge, so an R by C
        /// rectangle yields 2C + 2R entries. For example, a 2 by 3 selection gives 3 top, 3 bottom,
        /// 2 left and 2 right styles, 10 in all, and a single cell gives its four lines. Interior
        /// cells match no branch and add nothing.
        /// </summary>
        private static List<CellBorderLineStyle> GetOutlineStyles(this IEnumerable col)
        {
            List<CellBorderLineStyle> retval = new List<CellBorderLineStyle>();
            int firstRow, firstCol, rows, cols;
            if (col.GetRectangleSelectionBounds(out firstRow, out firstCol, out rows, out cols))
            {
                // Each element is cast to ScoreBoardGridCell, and styles are appended in
                // enumeration order, not by position.
                foreach (ScoreBoardGridCell cell in col)
                {
                    if (cell.RowIndex == firstRow && cell.ColumnIndex == firstCol)
                    {
                        retval.Add(cell.BorderStyle.TopLine);
                        retval.Add(cell.BorderStyle.LeftLine);
                        // Only the first matching branch runs for a cell. In a one-row or
                        // one-column selection, this corner is also a bottom or right cell, so
                        // these guarded adds supply the sides that a later branch would never
                        // reach.
                        if (rows == 1) retval.Add(cell.BorderStyle.BottomLine);
                        if (cols == 1) retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.RowIndex == firstRow && cell.ColumnIndex > firstCol && cell.ColumnIndex < (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.TopLine);
                        if (rows == 1) retval.Add(cell.BorderStyle.BottomLine);
                    }
                    else if (cell.RowIndex == firstRow && cell.ColumnIndex == (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.TopLine);
                        retval.Add(cell.BorderStyle.RightLine);
                        // In a one-row selection the last cell's bottom is on the outline too; for
                        // a 1 by 3 selection this makes 3 + 2 + 3 = 8 entries.
                        if (rows == 1) retval.Add(cell.BorderStyle.BottomLine);
                    }
                    else if (cell.ColumnIndex == firstCol && cell.RowIndex > firstRow && cell.RowIndex < (firstRow + rows - 1))
                    {
                        retval.Add(cell.BorderStyle.LeftLine);
                        if (cols == 1) retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex == firstCol)
                    {
                        retval.Add(cell.BorderStyle.BottomLine);
                        retval.Add(cell.BorderStyle.LeftLine);
                        // In a one-column selection this bottom cell also carries the right edge,
                        // because the right-edge branches come later and never see it.
                        if (cols == 1) retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex > firstCol && cell.ColumnIndex < (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.BottomLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex == (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.BottomLine);
                        retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.ColumnIndex == (firstCol + cols - 1) && cell.RowIndex > firstRow && cell.RowIndex < (firstRow + rows - 1))
                    {
                        // Middle cells of the last column; the first-row and last-row branches
                        // have already taken this column's ends.
                        retval.Add(cell.BorderStyle.RightLine);
                    }
                }
            }
            return retval;
        }

        public static List<CellBorderLineStyle> GetTopOutlineStyles(this DataGridViewSelectedCellCollection col)
        {
            return GetTopOutlineStyles(col as IEnumerable);
        }
        /// <summary>
        /// Accepts any sequence of grid cells, such as the one returned by CellPointList.GetCells;
        /// the cast avoids recursion as above.
        /// </summary>
        public static List<CellBorderLineStyle> GetTopOutlineStyles(this IEnumerable<ScoreBoardGridCell> col)
        {
            return GetTopOutlineStyles(col as IEnumerable);
        }
        /// <summary>
        /// Only first-row cells contribute, one TopLine each, so the result has cols entries. The
        /// three branches split that row into its first, middle and last cells.
        /// </summary>
        private static List<CellBorderLineStyle> GetTopOutlineStyles(this IEnumerable col)
        {
            List<CellBorderLineStyle> retval = new List<CellBorderLineStyle>();
            int firstRow, firstCol, rows, cols;
            if (col.GetRectangleSelectionBounds(out firstRow, out firstCol, out rows, out cols))
            {
                foreach (ScoreBoardGridCell cell in col)
                {
                    if (cell.RowIndex == firstRow && cell.ColumnIndex == firstCol)
                    {
                        retval.Add(cell.BorderStyle.TopLine);
                    }
                    else if (cell.RowIndex == firstRow && cell.ColumnIndex > firstCol && cell.ColumnIndex < (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.TopLine);
                    }
                    else if (cell.RowIndex == firstRow && cell.ColumnIndex == (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.TopLine);
                    }
                }
            }
            return retval;
        }

        public static List<CellBorderLineStyle> GetBottomOutlineStyles(this DataGridViewSelectedCellCollection col)
        {
            return GetBottomOutlineStyles(col as IEnumerable);
        }
        public static List<CellBorderLineStyle> GetBottomOutlineStyles(this IEnumerable<ScoreBoardGridCell> col)
        {
            return GetBottomOutlineStyles(col as IEnumerable);
        }
        /// <summary>
        /// In a one-row selection the bottom edge is the first row, so only the first-row branches
        /// add, each guarded by rows == 1; otherwise the last-row branches do. Either way there are
        /// cols entries. For example, a 3 by 4 selection gives the four bottom lines of row
        /// firstRow + 2.
        /// </summary>
        private static List<CellBorderLineStyle> GetBottomOutlineStyles(this IEnumerable col)
        {
            List<CellBorderLineStyle> retval = new List<CellBorderLineStyle>();
            int firstRow, firstCol, rows, cols;
            if (col.GetRectangleSelectionBounds(out firstRow, out firstCol, out rows, out cols))
            {
                foreach (ScoreBoardGridCell cell in col)
                {
                    if (cell.RowIndex == firstRow && cell.ColumnIndex == firstCol)
                    {
                        // When rows > 1 the first row is skipped, because its bottom lines are
                        // inner edges.
                        if (rows == 1) retval.Add(cell.BorderStyle.BottomLine);
                    }
                    else if (cell.RowIndex == firstRow && cell.ColumnIndex > firstCol && cell.ColumnIndex < (firstCol + cols - 1))
                    {
                        if (rows == 1) retval.Add(cell.BorderStyle.BottomLine);
                    }
                    else if (cell.RowIndex == firstRow && cell.ColumnIndex == (firstCol + cols - 1))
                    {
                        if (rows == 1) retval.Add(cell.BorderStyle.BottomLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex == firstCol)
                    {
                        retval.Add(cell.BorderStyle.BottomLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex > firstCol && cell.ColumnIndex < (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.BottomLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex == (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.BottomLine);
                    }
                }
            }
            return retval;
        }

        public static List<CellBorderLineStyle> GetLeftOutlineStyles(this DataGridViewSelectedCellCollection col)
        {
            return GetLeftOutlineStyles(col as IEnumerable);
        }
        public static List<CellBorderLineStyle> GetLeftOutlineStyles(this IEnumerable<ScoreBoardGridCell> col)
        {
            return GetLeftOutlineStyles(col as IEnumerable);
        }
        /// <summary>
        /// Gathers the LeftLine of every first-column cell: top, bottom and the rows between, rows
        /// entries in all. A one-row selection matches only the first branch.
        /// </summary>
        private static List<CellBorderLineStyle> GetLeftOutlineStyles(this IEnumerable col)
        {
            List<CellBorderLineStyle> retval = new List<CellBorderLineStyle>();
            int firstRow, firstCol, rows, cols;
            if (col.GetRectangleSelectionBounds(out firstRow, out firstCol, out rows, out cols))
            {
                foreach (ScoreBoardGridCell cell in col)
                {
                    if (cell.RowIndex == firstRow && cell.ColumnIndex == firstCol)
                    {
                        retval.Add(cell.BorderStyle.LeftLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex == firstCol)
                    {
                        retval.Add(cell.BorderStyle.LeftLine);
                    }
                    else if (cell.ColumnIndex == firstCol && cell.RowIndex > firstRow && cell.RowIndex < (firstRow + rows - 1))
                    {
                        retval.Add(cell.BorderStyle.LeftLine);
                    }
                }
            }
            return retval;
        }

        public static List<CellBorderLineStyle> GetRightOutlineStyles(this DataGridViewSelectedCellCollection col)
        {
            return GetRightOutlineStyles(col as IEnumerable);
        }
        public static List<CellBorderLineStyle> GetRightOutlineStyles(this IEnumerable<ScoreBoardGridCell> col)
        {
            return GetRightOutlineStyles(col as IEnumerable);
        }
        /// <summary>
        /// Gathers the RightLine of each last-column cell, rows entries in all. When cols == 1 the
        /// last column is also the first, so the top and bottom cells land in first-column
        /// branches, which add the right side only under the cols == 1 guard. The middle rows still
        /// match the last-column branch.
        /// </summary>
        private static List<CellBorderLineStyle> GetRightOutlineStyles(this IEnumerable col)
        {
            List<CellBorderLineStyle> retval = new List<CellBorderLineStyle>();
            int firstRow, firstCol, rows, cols;
            if (col.GetRectangleSelectionBounds(out firstRow, out firstCol, out rows, out cols))
            {
                foreach (ScoreBoardGridCell cell in col)
                {
                    if (cell.RowIndex == firstRow && cell.ColumnIndex == firstCol)
                    {
                        if (cols == 1) retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.RowIndex == firstRow && cell.ColumnIndex == (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.ColumnIndex == (firstCol + cols - 1) && cell.RowIndex > firstRow && cell.RowIndex < (firstRow + rows - 1))
                    {
                        retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex == firstCol)
                    {
                        // In a one-column selection the bottom cell is caught here before the
                        // last-column branch below, so the guard supplies its right side.
                        if (cols == 1) retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex == (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.ColumnIndex == firstCol && cell.RowIndex > firstRow && cell.RowIndex < (firstRow + rows - 1))
                    {
                        if (cols == 1) retval.Add(cell.BorderStyle.RightLine);
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Gathers the sides of each cell that face another selected cell, so every inner edge
        /// appears twice, once from each neighbour. For example, a 2 by 2 selection gives 8
        /// entries, and a single cell gives none. Unlike the other collectors, it takes only the
        /// selected-cell collection and has no IEnumerable overload.
        /// </summary>
        public static List<CellBorderLineStyle> GetInsideStyles(this DataGridViewSelectedCellCollection col)
        {
            List<CellBorderLineStyle> retval = new List<CellBorderLineStyle>();
            int firstRow, firstCol, rows, cols;
            // This binds to the public bounds wrapper, which passes on to the private rectangle
            // check.
            if (col.GetRectangleSelectionBounds(out firstRow, out firstCol, out rows, out cols))
            {
                foreach (ScoreBoardGridCell cell in col)
                {
                    if (cell.RowIndex == firstRow && cell.ColumnIndex == firstCol)
                    {
                        // The guards drop sides that face outside the selection when it is only
                        // one row or one column thick.
                        if (rows > 1) retval.Add(cell.BorderStyle.BottomLine);
                        if (cols > 1) retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.RowIndex == firstRow && cell.ColumnIndex == (firstCol + cols - 1))
                    {
                        if (rows > 1) retval.Add(cell.BorderStyle.BottomLine);
                        // In a one-column selection the top cell matches the first branch instead,
                        // so this left side is always shared with a selected neighbour.
                        retval.Add(cell.BorderStyle.LeftLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex == firstCol)
                    {
                        // A one-row selection never gets here, because its bottom-left cell is the
                        // first cell or is caught by an earlier first-row branch.
                        retval.Add(cell.BorderStyle.TopLine);
                        if (cols > 1) retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex == (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.TopLine);
                        retval.Add(cell.BorderStyle.LeftLine);
                    }
                    else if (cell.RowIndex == firstRow && cell.ColumnIndex > firstCol && cell.ColumnIndex < (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.LeftLine);
                        // A middle cell of the first row has selected cells on both sides; its
                        // bottom is inner only when there is a second row.
                        if (rows > 1) retval.Add(cell.BorderStyle.BottomLine);
                        retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.ColumnIndex == (firstCol + cols - 1) && cell.RowIndex > firstRow && cell.RowIndex < (firstRow + rows - 1))
                    {
                        retval.Add(cell.BorderStyle.TopLine);
                        // With cols == 1 this branch also takes the middle cells of a single
                        // column, whose left side faces outside, hence the guard.
                        if (cols > 1) retval.Add(cell.BorderStyle.LeftLine);
                        retval.Add(cell.BorderStyle.BottomLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex > firstCol && cell.ColumnIndex < (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.TopLine);
                        retval.Add(cell.BorderStyle.LeftLine);
                        retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.ColumnIndex == firstCol && cell.RowIndex > firstRow && cell.RowIndex < (firstRow + rows - 1))
                    {
                        // Middle cells of the first column have selected cells above, below and to
                        // the right.
                        retval.Add(cell.BorderStyle.TopLine);
                        retval.Add(cell.BorderStyle.BottomLine);
                        retval.Add(cell.BorderStyle.RightLine);
                    }
                    else
                    {
                        // Interior cells: all four sides face selected neighbours.
                        retval.Add(cell.BorderStyle.TopLine);
                        retval.Add(cell.BorderStyle.BottomLine);
                        retval.Add(cell.BorderStyle.LeftLine);
                        retval.Add(cell.BorderStyle.RightLine);
                    }
                }
            }
            return retval;
        }

        public static List<CellBorderLineStyle> GetInsideVerticalStyles(this DataGridViewSelectedCellCollection col)
        {
            return GetInsideVerticalStyles(col as IEnumerable);
        }
        public static List<CellBorderLineStyle> GetInsideVerticalStyles(this IEnumerable<ScoreBoardGridCell> col)
        {
            return GetInsideVerticalStyles(col as IEnumerable);
        }
        /// <summary>
        /// Gathers the Left and Right sides shared between horizontally adjacent selected cells,
        /// counted from both sides. For example, a 3 by 3 selection has two inner vertical lines of
        /// three segments each, giving 12 entries. A single column gives none.
        /// </summary>
        private static List<CellBorderLineStyle> GetInsideVerticalStyles(this IEnumerable col)
        {
            List<CellBorderLineStyle> retval = new List<CellBorderLineStyle>();
            int firstRow, firstCol, rows, cols;
            if (col.GetRectangleSelectionBounds(out firstRow, out firstCol, out rows, out cols))
            {
                foreach (ScoreBoardGridCell cell in col)
                {
                    if (cell.RowIndex == firstRow && cell.ColumnIndex == firstCol)
                    {
                        // In a one-column selection the right side of each cell faces outside, so
                        // only wider selections add it.
                        if (cols > 1) retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.RowIndex == firstRow && cell.ColumnIndex == (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.LeftLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex == firstCol)
                    {
                        if (cols > 1) retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex == (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.LeftLine);
                    }
                    else if (cell.RowIndex == firstRow && cell.ColumnIndex > firstCol && cell.ColumnIndex < (firstCol + cols - 1))
                    {
                        // Middle cells of the first row lie between two selected cells, so both
                        // vertical sides are inner.
                        retval.Add(cell.BorderStyle.LeftLine);
                        retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.ColumnIndex == (firstCol + cols - 1) && cell.RowIndex > firstRow && cell.RowIndex < (firstRow + rows - 1))
                    {
                        // For a single column this branch takes the middle cells, and their left
                        // side is outside the selection.
                        if (cols > 1) retval.Add(cell.BorderStyle.LeftLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex > firstCol && cell.ColumnIndex < (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.LeftLine);
                        retval.Add(cell.BorderStyle.RightLine);
                    }
                    else if (cell.ColumnIndex == firstCol && cell.RowIndex > firstRow && cell.RowIndex < (firstRow + rows - 1))
                    {
                        retval.Add(cell.BorderStyle.RightLine);
                    }
                    else
                    {
                        // Interior cells: both vertical sides face selected neighbours.
                        retval.Add(cell.BorderStyle.LeftLine);
                        retval.Add(cell.BorderStyle.RightLine);
                    }
                }
            }
            return retval;
        }

        public static List<CellBorderLineStyle> GetInsideHorizontalStyles(this DataGridViewSelectedCellCollection col)
        {
            return GetInsideHorizontalStyles(col as IEnumerable);
        }
        public static List<CellBorderLineStyle> GetInsideHorizontalStyles(this IEnumerable<ScoreBoardGridCell> col)
        {
            return GetInsideHorizontalStyles(col as IEnumerable);
        }
        /// <summary>
        /// Gathers the Top and Bottom sides shared between vertically adjacent selected cells,
        /// counted from both sides. For example, a 3 by 1 column gives 4 entries: the top cell's
        /// bottom, the middle cell's top and bottom, and the bottom cell's top. A single row gives
        /// none, since each of its cells falls in a first-row branch guarded by rows &gt; 1.
        /// </summary>
        private static List<CellBorderLineStyle> GetInsideHorizontalStyles(this IEnumerable col)
        {
            List<CellBorderLineStyle> retval = new List<CellBorderLineStyle>();
            int firstRow, firstCol, rows, cols;
            if (col.GetRectangleSelectionBounds(out firstRow, out firstCol, out rows, out cols))
            {
                foreach (ScoreBoardGridCell cell in col)
                {
                    if (cell.RowIndex == firstRow && cell.ColumnIndex == firstCol)
                    {
                        if (rows > 1) retval.Add(cell.BorderStyle.BottomLine);
                    }
                    else if (cell.RowIndex == firstRow && cell.ColumnIndex == (firstCol + cols - 1))
                    {
                        if (rows > 1) retval.Add(cell.BorderStyle.BottomLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex == firstCol)
                    {
                        // Bottom-row cells have a selected cell above only, so they add just their
                        // top side; a one-row selection never reaches here.
                        retval.Add(cell.BorderStyle.TopLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex == (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.TopLine);
                    }
                    else if (cell.RowIndex == firstRow && cell.ColumnIndex > firstCol && cell.ColumnIndex < (firstCol + cols - 1))
                    {
                        if (rows > 1) retval.Add(cell.BorderStyle.BottomLine);
                    }
                    else if (cell.ColumnIndex == (firstCol + cols - 1) && cell.RowIndex > firstRow && cell.RowIndex < (firstRow + rows - 1))
                    {
                        // Middle rows of the last column have selected cells above and below.
                        retval.Add(cell.BorderStyle.TopLine);
                        retval.Add(cell.BorderStyle.BottomLine);
                    }
                    else if (cell.RowIndex == (firstRow + rows - 1) && cell.ColumnIndex > firstCol && cell.ColumnIndex < (firstCol + cols - 1))
                    {
                        retval.Add(cell.BorderStyle.TopLine);
                    }
                    else if (cell.ColumnIndex == firstCol && cell.RowIndex > firstRow && cell.RowIndex < (firstRow + rows - 1))
                    {
                        retval.Add(cell.BorderStyle.TopLine);
                        retval.Add(cell.BorderStyle.BottomLine);
                    }
                    else
                    {
                        // Interior cells: both horizontal sides face selected neighbours.
                        retval.Add(cell.BorderStyle.TopLine);
                        retval.Add(cell.BorderStyle.BottomLine);
                    }
                }
            }
            return retval;
        }
    }
}
