using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Extended spreadsheet datagrid cell that supports calculation/expression
    /// for values that maybe different than the visual display of its value.
    /// </summary>
    public class ScoreBoardGridCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Kept in step with Value by SetValue, which re-extracts it from every new string value
        /// unless suppressed.
        /// </summary>
        protected string m_expression;
        private ScoreBoardGridMergeInfo m_mergeInfo;
        private ScoreBoardGridCellBorderLineStyle m_borderStyle;
        private object m_oldValue;
        private bool m_changedByEditing;
        private bool m_suspendExpressionChange;

        public ScoreBoardGridCell()
        {
            this.m_mergeInfo = ScoreBoardGridMergeInfo.Empty;
            // Each cell owns its own border style object, starting with no lines.
            this.m_borderStyle = new ScoreBoardGridCellBorderLineStyle(this, LineStyle.None);
        }


        /// <summary>
        /// Owning grid of the cell.
        /// </summary>
        public ScoreBoardGrid Grid
        {
            get
            {
                // Throws InvalidCastException if the cell is hosted in a grid that is not a
                // ScoreBoardGrid, and returns null before the cell is added to a grid.
                return (ScoreBoardGrid)this.DataGridView;
            }
        }



        /// <summary>
        /// Text of the cell's calculation/expression, if any).
        /// </summary>
        public string Expression
        {
            get
            {
                return m_expression;
            }
            set
            {
                // Assigning the same text does nothing. A different text sets Value, and SetValue
                // then parses the expression back out of it.
                if (value != m_expression)
                {
                    SetValueFromExpression(value);
                }
            }
        }


        /// <summary>
        /// Return the cell's value when it was last set.
        /// </summary>
        public object OldValue
        {
            get
            {
                return m_oldValue;
            }
        }


        /// <summary>
        /// A flag to indicate the cell's value changed during edit mode.
        /// </summary>
        public bool IsEdited
        {
            get
            {
                return m_changedByEditing;
            }
        }


        protected virtual void SetValueFromExpression(string expression)
        {
            if (!string.IsNullOrEmpty(expression))
            {
                // ExpressionValueFormat must contain "{0}". GetExpression relies on the same
                // pattern to recover the expression text.
                this.Value = string.Format(this.Grid.ExpressionValueFormat, expression);
            }
            else
            {
                // Clearing the expression also clears the displayed value.
                this.Value = string.Empty;
            }
        }

        public virtual void RefreshValueFromExpression()
        {
            if (!string.IsNullOrEmpty(this.Expression))
            {
                SetValueFromExpression(this.Expression);
            }
        }


        public virtual void SetExpressionValue(object value)
        {
            // Shows a computed result without losing the expression that produced it, because
            // SetValue skips re-extraction while this flag is set.
            m_suspendExpressionChange = true;
            try
            {
                this.Value = value;
            }
            finally
            {
                m_suspendExpressionChange = false;
            }
        }



        /// <remarks>
        /// Internal use for GetScoreCell expression extraction.
        /// </remarks>
        protected string GetExpression(object value)
        {
            if (value is string)
            {
                // The format is inserted into a regex unescaped, so any regex metacharacters in
                // ExpressionValueFormat act as pattern syntax.
                Regex regex = new Regex(string.Format(Grid.ExpressionValueFormat, @"(.*)"));
                Match match = regex.Match((string)value);
                if (match.Success)
                {
                    // Returns the greedy capture, which is everything the "{0}" slot matched.
                    return match.Groups[1].Value;
                }
            }
            // Non-string values and strings without the pattern give null, which clears the
            // expression.
            return null;
        }


        /// <summary>
        /// Set's the value of the cell and keeps track of changes.
        /// </summary>
        protected override bool SetValue(int rowIndex, object value)
        {
            // keep track of old value
            m_changedByEditing = this.IsInEditMode ? value != this.Value : false;
            // Records the previous value before the base class replaces it.
            m_oldValue = this.Value;
            if (!m_suspendExpressionChange)
            {
                // if it has a parsable expression, extract it.
                m_expression = GetExpression(value); // might be null
            }
            // Runs for every assignment, including those from editing, Expression and
            // SetExpressionValue.
            return base.SetValue(rowIndex, value);
        }


        public ScoreBoardGridCellBorderLineStyle BorderStyle
        {
            get
            {
                return this.m_borderStyle;
            }
            set
            {
                this.m_borderStyle = value;
            }
        }



        protected bool ShowGrid
        {
            get
            {
                if (this.Grid == null)
                {
                    // With no grid attached, gridlines are drawn by default.
                    return true;
                }
                return this.Grid.ShowGrid;
            }
        }


        /// <summary>
        /// Main Paint method used to draw a standard cell image.
        /// </summary>
        protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // call the base method
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            // Borders are drawn after the base paint, so they sit on top of the cell's background
            // and content.
            DrawBorderStyle(graphics, cellBounds);
        }


        /// <summary>
        /// Get's the border style of the next (row) cell that is 1 below the current cell
        /// </summary>
        protected ScoreBoardGridCellBorderLineStyle GetBottomNextCellBorderStyle()
        {
            // The last row has no neighbour below, so a fresh no-line style stands in for it. The
            // cast assumes every cell in the grid is a ScoreBoardGridCell.
            if (this.DataGridView != null && this.RowIndex < (this.DataGridView.Rows.Count - 1))
            {
                return ((ScoreBoardGridCell)this.DataGridView.Rows[this.RowIndex + 1].Cells[this.ColumnIndex]).BorderStyle;
            }
            return new ScoreBoardGridCellBorderLineStyle(this, LineStyle.None);
        }


        /// <summary>
        /// Get's the border style of the next (column) cell that is 1 to the right of the current cell
        /// </summary>
        protected ScoreBoardGridCellBorderLineStyle GetRightNextCellBorderStyle()
        {
            if (this.DataGridView != null && this.ColumnIndex < (this.DataGridView.Columns.Count - 1))
            {
                return ((ScoreBoardGridCell)this.DataGridView.Rows[this.RowIndex].Cells[this.ColumnIndex + 1]).BorderStyle;
            }
            return new ScoreBoardGridCellBorderLineStyle(this, LineStyle.None);
        }


        /// <summary>
        /// Get's the border style of the next (row/column) cell that is 1 below and 1 to the right of the current cell
        /// </summary>
        protected ScoreBoardGridCellBorderLineStyle GetBottomRightNextCellBorderStyle()
        {
            if (this.DataGridView != null && this.ColumnIndex < (this.DataGridView.Columns.Count - 1) && this.RowIndex < (this.DataGridView.Rows.Count - 1))
            {
                return ((ScoreBoardGridCell)this.DataGridView.Rows[this.RowIndex + 1].Cells[this.ColumnIndex + 1]).BorderStyle;
            }
            return new ScoreBoardGridCellBorderLineStyle(this, LineStyle.None);
        }


        /// <summary>
        /// Get's the major (largest) different line between the current cell and the cell 1 bottom
        /// </summary>
        protected CellBorderLineStyle GetBottomMajorLine()
        {
            CellBorderLineStyle thisStyle = this.BorderStyle.BottomLine;
            CellBorderLineStyle nextStyle = this.GetBottomNextCellBorderStyle().TopLine;
            // Ties go to the neighbour's line. Comparison uses the LineStyle order, so a heavier
            // style wins the shared edge.
            return thisStyle.Line <= nextStyle.Line ? nextStyle : thisStyle;
        }


        /// <summary>
        /// Get's the major (largest) different line between the current cell and the cell 1 to the right
        /// </summary>
        protected CellBorderLineStyle GetRightMajorLine()
        {
            CellBorderLineStyle thisStyle = this.BorderStyle.RightLine;
            CellBorderLineStyle nextStyle = this.GetRightNextCellBorderStyle().LeftLine;
            return thisStyle.Line <= nextStyle.Line ? nextStyle : thisStyle;
        }


        /// <summary>
        /// Get's the major (largest) different line between the current cell and the cell 1 bottom and right
        /// </summary>
        protected CellBorderLineStyle GetBottomRightMajorLine()
        {
            CellBorderLineStyle thisRightStyle = this.BorderStyle.RightLine;
            CellBorderLineStyle thisBottomStyle = this.BorderStyle.BottomLine;

            ScoreBoardGridCellBorderLineStyle bottomNextCellStyle = this.GetBottomNextCellBorderStyle();
            CellBorderLineStyle bottomNextTopStyle = bottomNextCellStyle.TopLine;
            CellBorderLineStyle bottomNextRightStyle = bottomNextCellStyle.RightLine;

            ScoreBoardGridCellBorderLineStyle rightNextCellStyle = this.GetRightNextCellBorderStyle();
            CellBorderLineStyle rightNextLeftStyle = rightNextCellStyle.LeftLine;
            CellBorderLineStyle rightNextBottomStyle = rightNextCellStyle.BottomLine;

            ScoreBoardGridCellBorderLineStyle nextCellStyle = this.GetBottomRightNextCellBorderStyle();
            CellBorderLineStyle nextLeftStyle = nextCellStyle.LeftLine;
            CellBorderLineStyle nextTopStyle = nextCellStyle.TopLine;

            // The corner takes the heaviest of all eight lines that meet where the four cells
            // touch.
            return (new CellBorderLineStyle[] { 
                thisRightStyle, thisBottomStyle,
                bottomNextTopStyle, bottomNextRightStyle, 
                rightNextLeftStyle, rightNextBottomStyle,
                nextLeftStyle, nextTopStyle }).Max();
        }


        /// <summary>
        /// Get's the major (largest) different line between the current cell bottom and the cell 1 bottom and right
        /// </summary>
        protected CellBorderLineStyle GetBottomCellRightMajorLine()
        {
            ScoreBoardGridCellBorderLineStyle bottomNextCellStyle = this.GetBottomNextCellBorderStyle();
            CellBorderLineStyle bottomNextRightStyle = bottomNextCellStyle.RightLine;

            ScoreBoardGridCellBorderLineStyle nextCellStyle = this.GetBottomRightNextCellBorderStyle();
            CellBorderLineStyle nextLeftStyle = nextCellStyle.LeftLine;

            return (new CellBorderLineStyle[] { bottomNextRightStyle, nextLeftStyle }).Max();
        }


        protected CellBorderLineStyle GetRightCellBottomMajorLine()
        {
            ScoreBoardGridCellBorderLineStyle rightCellNextStyle = this.GetRightNextCellBorderStyle();
            CellBorderLineStyle rightCellNextBottomStyle = rightCellNextStyle.BottomLine;

            ScoreBoardGridCellBorderLineStyle nextCellStyle = this.GetBottomRightNextCellBorderStyle();
            CellBorderLineStyle nextTopStyle = nextCellStyle.TopLine;

            return (new CellBorderLineStyle[] { rightCellNextBottomStyle, nextTopStyle }).Max();
        }


        /// <summary>
        /// Draw's a cell's bottom line, with a  our specific (legacy) line type support
        /// </summary>
        protected void DrawBottomLine(Graphics graphics, CellBorderLineStyle style, int top, int left, int bottom, int right)
        {
            switch (style.Line)
            {
                case LineStyle.Thin:
                    using (Pen pen = new Pen(style.Color, 1.0F))
                    {
                        // A thin line stops one pixel short on the right, leaving the corner pixel
                        // for DrawBorderStyle to fill.
                        graphics.DrawLine(pen, left, bottom - 1, right - 1, bottom - 1);
                    }
                    break;
                case LineStyle.Normal:
                case LineStyle.Thick:
                    using (Pen pen = new Pen(style.Color, 2.0F))
                    {
                        // A 2-pixel pen centred on bottom - 1 spills into the next row, and the
                        // line runs to right so it meets the neighbouring thick line.
                        graphics.DrawLine(pen, left, bottom - 1, right, bottom - 1);
                    }
                    break;
                default:
                    if (this.ShowGrid)
                    {
                        graphics.DrawLine(Pens.DarkGray, left, bottom - 1, right - 1, bottom - 1);
                    }
                    break;
            }
        }


        /// <summary>
        /// Draw's a cell's right line, with a  our specific (legacy) line type support
        /// </summary>
        protected void DrawRightLine(Graphics graphics, CellBorderLineStyle style, int top, int left, int bottom, int right)
        {
            switch (style.Line)
            {
                case LineStyle.Thin:
                    using (Pen pen = new Pen(style.Color, 1.0F))
                    {
                        graphics.DrawLine(pen, right - 1, top, right - 1, bottom - 1);
                    }
                    break;
                case LineStyle.Normal:
                case LineStyle.Thick:
                    using (Pen pen = new Pen(style.Color, 2.0F))
                    {
                        graphics.DrawLine(pen, right - 1, top, right - 1, bottom);
                    }
                    break;
                default:
                    if (this.ShowGrid)
                    {
                        graphics.DrawLine(Pens.DarkGray, right - 1, top, right - 1, bottom - 1);
                    }
                    break;
            }
        }


        /// <summary>
        /// Draw's a cell's corner, of the right and bottom corner is present.
        /// </summary>
        protected void DrawBorderStyle(Graphics graphics, Rectangle cellBounds)
        {
            int top = cellBounds.Top;
            int left = cellBounds.Left;
            int bottom = cellBounds.Bottom;
            int right = cellBounds.Right;

            // A merged cell draws its borders around the whole merged area instead of its own
            // bounds.
            if (this.MergeInfo.IsMerged)
            {
                Rectangle mergedBounds = MergeInfo.Bounds;
                top = mergedBounds.Top;
                left = mergedBounds.Left;
                bottom = mergedBounds.Bottom;
                right = mergedBounds.Right;
            }

            // use the two major values to draw the current cell
            CellBorderLineStyle bottomStyle = this.GetBottomMajorLine();
            CellBorderLineStyle rightStyle = this.GetRightMajorLine();
            // The heavier line is drawn second so it covers the lighter one where they overlap.
            if (rightStyle > bottomStyle)
            {
                this.DrawBottomLine(graphics, bottomStyle, top, left, bottom, right);
                this.DrawRightLine(graphics, rightStyle, top, left, bottom, right);
            }
            else
            {
                this.DrawRightLine(graphics, rightStyle, top, left, bottom, right);
                this.DrawBottomLine(graphics, bottomStyle, top, left, bottom, right);
            }

            // determine the major style/line that should be applied to the corner
            // check out all the cell's that intersect on that corner
            CellBorderLineStyle bottomCellRightStyle = this.GetBottomCellRightMajorLine();
            CellBorderLineStyle rightCellBottomStyle = this.GetRightCellBottomMajorLine();
            // The one-pixel corner takes the heaviest line meeting there, so thin and thick lines
            // join without a gap.
            CellBorderLineStyle cornerStyle = (new CellBorderLineStyle[] { bottomStyle, rightStyle, bottomCellRightStyle, rightCellBottomStyle }).Max();

            // we need to fill in the right bottom corner of the cell if there is a line with thickness
            using (SolidBrush brush = new SolidBrush(cornerStyle.Color))
            {
                switch (cornerStyle.Line)
                {
                    case LineStyle.Thin:
                    case LineStyle.Normal:
                    case LineStyle.Thick:
                        // just fill the one pixel corner
                        graphics.FillRectangle(brush, right - 1, bottom - 1, 1, 1);
                        break;
                    default:
                        if (this.ShowGrid)
                        {
                            graphics.FillRectangle(Pens.DarkGray.Brush, right - 1, bottom - 1, 1, 1);
                        }
                        break;
                }

                // pad the cell's right side one more if the right next cell bottom is thick
                if (bottomCellRightStyle.Line == LineStyle.Normal || bottomCellRightStyle.Line == LineStyle.Thick)
                {
                    // A thick line on an adjacent edge overlaps this cell by one pixel, so the
                    // pixels next to the corner are filled to keep the join square.
                    graphics.FillRectangle(brush, right - 2, bottom - 1, 1, 1);
                }

                // pad the cell's bottom side one more if the bottom next cell right is thick
                if (rightCellBottomStyle.Line == LineStyle.Normal || rightCellBottomStyle.Line == LineStyle.Thick)
                {
                    graphics.FillRectangle(brush, right - 1, bottom - 2, 1, 1);
                }

                // pad the cell's bottom corner if the bottom and right are the same
                if ((rightCellBottomStyle.Line == bottomCellRightStyle.Line) && (rightCellBottomStyle.Line == LineStyle.Normal || rightCellBottomStyle.Line == LineStyle.Thick))
                {
                    graphics.FillRectangle(brush, right - 2, bottom - 2, 1, 1);
                }
            }

            // if it's the first row, draw the top line. This is the only way, 
            // becuase we don't want to clip the portion shared by the cell below.
            if (this.RowIndex == 0)
            {
                switch (this.BorderStyle.TopLine.Line)
                {
                    case LineStyle.Thin:
                        using (Pen pen = new Pen(this.BorderStyle.TopLine.Color, 1.0F))
                        {
                            graphics.DrawLine(pen, left, top, right - 1, top);
                        }
                        break;
                    case LineStyle.Normal:
                    case LineStyle.Thick:
                        using (Pen pen = new Pen(this.BorderStyle.TopLine.Color, 2.0F))
                        {
                            // Offset by one so the 2-pixel pen stays inside the cell and is not
                            // clipped at the grid's top edge.
                            graphics.DrawLine(pen, left, top + 1, right, top + 1);
                        }
                        break;
                    default:
                        if (this.ShowGrid)
                        {
                            graphics.DrawLine(Pens.DarkGray, left, top, right - 1, top);
                        }
                        break;
                }
            }


            // if it's the first column, draw the left line. Clip it where it intersects
            //    cells below this one.
            if (this.ColumnIndex == 0)
            {
                switch (this.BorderStyle.LeftLine.Line)
                {
                    case LineStyle.Thin:
                        using (Pen pen = new Pen(this.BorderStyle.LeftLine.Color, 1.0F))
                        {
                            graphics.DrawLine(pen, left, top, left, bottom - 1);
                        }
                        break;
                    case LineStyle.Normal:
                    case LineStyle.Thick:
                        using (Pen pen = new Pen(this.BorderStyle.LeftLine.Color, 2.0F))
                        {
                            graphics.DrawLine(pen, left + 1, top, left + 1, bottom);
                        }
                        break;
                    default:
                        if (this.ShowGrid)
                        {
                            graphics.DrawLine(Pens.DarkGray, left, top, left, bottom - 1);
                        }
                        break;
                }
            }
        }


        public ScoreBoardGridMergeInfo MergeInfo
        {
            get
            {
                return m_mergeInfo;
            }
            set
            {
                m_mergeInfo = value;
            }
        }


        // data cell overrides

        /// <summary>
        /// Returns the type of the editing control to use to edit the cell.
        /// </summary>
        /// <remarks>
        /// The editing control type should derive from Control and
        /// implement the IDataGridViewEditingControl interface. 
        /// </remarks>
        /// <value>The type of the editing control that
        /// is used to edit the cell.</value>
        public override Type EditType
        {
            get
            {
                return typeof(ScoreBoardGridIntellisenseEditingControl);
            }
        }



        /// <summary>
        /// Determines the appropriate position for the editing panel and sizes the control accordingly.
        /// Call this method when you implement your own PositionEditingControl method,
        /// e.g., to set a custom size for the editing panel and to allocate space for
        /// potential borders between the cell and its surrounding area.
        /// Apply the result to the panel's Bounds property.
        /// </summary>
        /// <param name="cellBounds">The boundaries of the displayed data cell.</param>
        /// <param name="cellClip">The clip rectangle of the displayed data cell.</param>
        /// <param name="cellStyle">A DataGridViewCellStyle that represents the cell's style properties.</param>
        /// <param name="singleVerticalBorderAdded">Indicates whether only one vertical border is added to the panel.</param>
        /// <param name="singleHorizontalBorderAdded">Indicates whether only one horizontal border is added to the panel.</param>
        /// <param name="isFirstDisplayedColumn">Indicates whether this cell is in the first column that is no frozen.</param>
        /// <param name="isFirstDisplayedRow">Indicates whether this cell is in the first row that is not frozen.</param>
        /// <returns>A Rectangle that represents the location where the editing control is placed on top of the grid.</returns>
        public override Rectangle PositionEditingPanel(Rectangle cellBounds, Rectangle cellClip, DataGridViewCellStyle cellStyle, bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded, bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
        {
            Rectangle rect = base.PositionEditingPanel(cellBounds, cellClip, cellStyle, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);

            // Only the intellisense editor resizes the panel. The new size is written to both the
            // returned rectangle and the live panel.
            if (this.DataGridView.EditingControl is ScoreBoardGridIntellisenseEditingControl)
            {
                ScoreBoardGridIntellisenseEditingControl ec = (ScoreBoardGridIntellisenseEditingControl)this.DataGridView.EditingControl;
                Size size = ec.GetEditingPanelSize(this.DataGridView.EditingPanel.Size);
                rect.Size = this.DataGridView.EditingPanel.Size = size;
            }

            return rect;
        }



        /// <summary>
        /// Positions an editing control over or near the cell.
        /// </summary>
        /// <param name="setLocation"><strong>true</strong> to set the control's location; otherwise, <strong>false</strong>.</param>
        /// <param name="setSize"><strong>true</strong> to set the control's size; otherwise, <strong>false</strong>.</param>
        /// <param name="cellBounds">The boundaries of the displayed data cell.</param>
        /// <param name="cellClip">The clip rectangle of the displayed data cell.</param>
        /// <param name="cellStyle">A DataGridViewCellStyle that represents the cell's style properties.</param>
        /// <param name="singleVerticalBorderAdded">Indicates whether only one vertical border is added to the panel.</param>
        /// <param name="singleHorizontalBorderAdded">Indicates whether only one horizontal border is added to the panel.</param>
        /// <param name="isFirstDisplayedColumn">Indicates whether this cell is in the first column that is not frozen.</param>
        /// <param name="isFirstDisplayedRow">Indicates whether this cell is in the first row that is not frozen.</param>
        public override void PositionEditingControl(bool setLocation, bool setSize, Rectangle cellBounds, Rectangle cellClip, DataGridViewCellStyle cellStyle, bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded, bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
        {
            base.PositionEditingControl(setLocation, setSize, cellBounds, cellClip, cellStyle, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);

            // scroll the editing control is appropriately, which doesn't happen automatically.
            if (this.DataGridView.EditingControl is ScoreBoardGridIntellisenseEditingControl)
            {
                ScoreBoardGridIntellisenseEditingControl ec = (ScoreBoardGridIntellisenseEditingControl)this.DataGridView.EditingControl;
                // Scrolls to the start first and then back to the caret, so a long text shows its
                // beginning when the caret allows it.
                int oldIndex = ec.SelectionStart;
                ec.SelectionStart = 0;
                ec.ScrollToCaret();
                ec.SelectionStart = oldIndex;
                ec.ScrollToCaret();
            }
        }
    }
}
