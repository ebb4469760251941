/*
 * Draws a row-header cell as a split toolbar button: the left part raises Click, and a 12-pixel
 * strip on the right opens a context menu. Mouse enter, leave, down and up update hover and
 * pressed flags and invalidate the cell, and Paint turns those flags into a toolbar state.
 * UpdateMembers recomputes the button and arrow rectangles and the cursor position both when
 * painting and when clicking. With visual styles a shared renderer draws the parts; without them
 * ControlPaint draws classic buttons.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;

using System.Xml.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

#endregion

namespace ELDENIA.Arena.UI.Visualization
{
    internal class ScoreBoardGridRowHeaderToolbarButtonCell : ScoreBoardGridRowHeaderCell
    {
        #region Static variables

        private static VisualStyleElement _buttonElement;
        private static VisualStyleElement _arrowElement;

        /// <summary>
        /// Shared by all cells and null when visual styles are off. Each draw is preceded by a
        /// SetRenderer call because the shared renderer must be re-targeted to the right element
        /// and state first.
        /// </summary>
        private static VisualStyleRenderer _renderer;

        #endregion

        #region Member variables

        /// <summary>
        /// Set on mouse down over this cell. It is cleared on mouse up, or, if the menu is open,
        /// when the menu closes.
        /// </summary>
        private bool m_clicked;
        private bool m_over;
        private ToolbarButtonStyle m_buttonStyle;
        /// <summary>
        /// Last bounds passed to UpdateMembers, in grid client coordinates; the button and arrow
        /// rectangles are split from them.
        /// </summary>
        private Rectangle m_cell;
        private Rectangle m_buttonBounds;
        private Rectangle m_arrowBounds;
        private Point m_mousePoint;
        private ContextMenuStrip m_ctxMenu;

        #endregion

        #region Events

        public event EventHandler Click;

        #endregion

        #region Constructors/Destructors

        static ScoreBoardGridRowHeaderToolbarButtonCell()
        {
            // Without visual styles the renderer stays null, which sends Paint down the
            // ControlPaint path.
            if (Application.RenderWithVisualStyles)
            {
                _buttonElement = VisualStyleElement.ToolBar.DropDownButton.Normal;
                _arrowElement = VisualStyleElement.ToolBar.SplitButtonDropDown.Normal;

                _renderer = new VisualStyleRenderer(_buttonElement);
            }
        }

        public ScoreBoardGridRowHeaderToolbarButtonCell()
        {
            m_ctxMenu = new ContextMenuStrip();
            // The handler clears the pressed look whenever the menu closes, however it was closed.
            m_ctxMenu.Closed += new ToolStripDropDownClosedEventHandler(ContextMenuStrip_Closed);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The menu is created by this cell, so it is unhooked and disposed here on
                // explicit disposal.
                m_ctxMenu.Closed -= new ToolStripDropDownClosedEventHandler(ContextMenuStrip_Closed);
                m_ctxMenu.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Public properties

        public ToolStripItemCollection ContextMenuItems { get { return m_ctxMenu.Items; } }

        public override bool Resizable { get { return false; } }

        public ToolbarButtonStyle ButtonStyle { get { return m_buttonStyle; } set { m_buttonStyle = value; } }

        #endregion

        #region Overrides

        /// <summary>
        /// The clone shares this cell's Click subscribers and gets copies of the menu items.
        /// </summary>
        public override object Clone()
        {
            object clone = base.Clone();

            (clone as ScoreBoardGridRowHeaderToolbarButtonCell).Click = Click;
            // Each item is rebuilt with CopyMenuItem rather than added directly, because adding a
            // ToolStripItem to another collection takes it out of this menu.
            foreach (ToolStripItem item in ContextMenuItems)
                (clone as ScoreBoardGridRowHeaderToolbarButtonCell).ContextMenuItems.Add(CopyMenuItem(item));

            return clone;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
            int rowIndex, DataGridViewElementStates dataGridViewElementState,
            object value, object formattedValue,
            string errorText, DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // When the selection backcolor is set for a button style cell,
            // it paints over all cell borders (after Draw something looses
            // its borders)
            if (ButtonStyle == ToolbarButtonStyle.Flat && dataGridViewElementState.HasFlag(DataGridViewElementStates.Selected))
                dataGridViewElementState &= ~DataGridViewElementStates.Selected;

            // Hover gives Hot, and pressing, checked afterwards, overrides it with Pressed, so a
            // held button under the mouse paints pressed. The classic ButtonState follows the same
            // steps.
            ToolBarState state = ToolBarState.Normal;
            ButtonState classicButtonState = ButtonState.Flat;

            UpdateMembers(cellBounds);

            if (m_over)
            {
                state = ToolBarState.Hot;
                classicButtonState = ButtonState.Normal;
            }

            if (m_clicked)
            {
                state = ToolBarState.Pressed;
                classicButtonState = ButtonState.Pushed;
            }

            switch (state)
            {
                default:
                case ToolBarState.Normal:
                    // In the normal state the base paints the whole cell first and the button
                    // parts are drawn over it. The classic path draws only the arrow, one pixel
                    // lower and one shorter.
                    base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

                    if (_renderer != null)
                    {
                        SetRenderer(_buttonElement, state);
                        _renderer.DrawBackground(graphics, m_buttonBounds);

                        SetRenderer(_arrowElement, state);
                        _renderer.DrawBackground(graphics, m_arrowBounds);
                    }
                    else
                        ControlPaint.DrawComboButton(graphics, m_arrowBounds.X, m_arrowBounds.Y + 1, m_arrowBounds.Width, m_arrowBounds.Height - 1, classicButtonState);
                    break;

                case ToolBarState.Hot:
                case ToolBarState.Pressed:
                    // Hot and pressed draw the button chrome first, then let the base paint
                    // everything except the background, so the cell content shows on top of the
                    // chrome.
                    if (_renderer != null)
                    {
                        SetRenderer(_buttonElement, state);
                        _renderer.DrawBackground(graphics, m_buttonBounds);

                        SetRenderer(_arrowElement, state);
                        _renderer.DrawBackground(graphics, m_arrowBounds);
                    }
                    else
                    {
                        // The classic button is inset by two pixels on the left and one at the
                        // top.
                        ControlPaint.DrawButton(graphics, m_buttonBounds.X + 2, m_buttonBounds.Y + 1, m_buttonBounds.Width - 2, m_buttonBounds.Height - 1, classicButtonState);
                        ControlPaint.DrawComboButton(graphics, m_arrowBounds.X, m_arrowBounds.Y, m_arrowBounds.Width, m_arrowBounds.Height, classicButtonState);
                    }

                    base.Paint(graphics, clipBounds, cellBounds,
                        rowIndex, dataGridViewElementState,
                        value, formattedValue,
                        errorText, cellStyle,
                        advancedBorderStyle, paintParts & ~DataGridViewPaintParts.Background);
                    break;
            }
        }

        protected virtual void OnClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }

        protected override void OnMouseEnter(int rowIndex)
        {
            m_over = true;
            // Invalidating makes Paint run again and pick up the hover flag.
            DataGridView.InvalidateCell(this);

            base.OnMouseEnter(rowIndex);
        }

        protected override void OnMouseLeave(int rowIndex)
        {
            m_over = false;
            DataGridView.InvalidateCell(this);

            base.OnMouseLeave(rowIndex);
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseDown(e);

            // The grid reports mouse downs for any cell, so only one addressed to this cell's
            // column and row presses it.
            if (e.ColumnIndex == ColumnIndex && e.RowIndex == RowIndex)
            {
                m_clicked = true;

                // Capturing the mouse on the grid lets the release reach the grid even outside the
                // cell. The MouseUp handler removes itself on its first call, so it runs once per
                // press.
                DataGridView.Capture = true;
                DataGridView.MouseUp += new MouseEventHandler(DataGridView_MouseUp);

                DataGridView.InvalidateCell(this);
            }
        }

        private void DataGridView_MouseUp(object sender, MouseEventArgs e)
        {
            DataGridView dgv = (sender as DataGridView);

            dgv.MouseUp -= new MouseEventHandler(DataGridView_MouseUp);
            dgv.Capture = false;

            // While the menu is open the pressed look stays, and ContextMenuStrip_Closed clears it
            // later. m_cell holds the bounds from the last UpdateMembers.
            if (m_ctxMenu.Visible == false)
            {
                m_clicked = false;
                dgv.Invalidate(m_cell);
            }
        }

        protected override void OnClick(DataGridViewCellEventArgs e)
        {
            base.OnClick(e);

            if (e.ColumnIndex == ColumnIndex && e.RowIndex == RowIndex)
            {
                // Bounds and cursor are recomputed here because the cell may have moved since
                // Paint last stored them.
                UpdateMembers(DataGridView.GetCellDisplayRectangle(ColumnIndex, RowIndex, false));

                // A point in the button part raises Click, and a point in the arrow strip opens
                // the menu below the cell's bottom-left corner in screen coordinates. A point
                // anywhere else does nothing.
                if (m_buttonBounds.Contains(m_mousePoint))
                {
                    OnClick();
                    return;
                }

                if (m_arrowBounds.Contains(m_mousePoint))
                {
                    m_ctxMenu.Show(DataGridView.PointToScreen(new Point(m_cell.Left, m_cell.Bottom)));
                    return;
                }
            }
        }

        #endregion

        #region Private methods

        private void UpdateMembers(Rectangle cellBounds)
        {
            m_cell = cellBounds;
            // The last 12 pixels form the arrow strip, e.g. cell bounds (0, 0, 80, 20) give a
            // button of (0, 0, 68, 20) and an arrow of (68, 0, 12, 20).
            m_buttonBounds = new Rectangle(cellBounds.Left, cellBounds.Top, cellBounds.Width - 12, cellBounds.Height);
            m_arrowBounds = new Rectangle(cellBounds.Right - 12, cellBounds.Top, 12, cellBounds.Height);
            // The cursor is converted to grid client coordinates, the same space as the cell
            // bounds, so the Contains tests compare like with like.
            m_mousePoint = DataGridView.PointToClient(Cursor.Position);
        }

        private static ToolStripItem CopyMenuItem(ToolStripItem item)
        {
            // Separators become new separators. Every other item becomes a ToolStripMenuItem
            // carrying Text, Image, Name, Tag and Enabled. Its click calls PerformClick on the
            // source item, so the handlers attached there run.
            if (item is ToolStripSeparator)
                return new ToolStripSeparator();

            ToolStripMenuItem copy = new ToolStripMenuItem(item.Text, item.Image, delegate(object sender, EventArgs e) { item.PerformClick(); });
            copy.Name = item.Name;
            copy.Tag = item.Tag;
            copy.Enabled = item.Enabled;
            return copy;
        }

        private void SetRenderer(VisualStyleElement element, ToolBarState state)
        {
            // The toolbar state's integer value is passed as the style state, replacing the
            // element's own Normal state.
            _renderer.SetParameters(element.ClassName, element.Part, (int)state);
        }

        private void ContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Runs on every closing of the menu, so the pressed look ends as soon as the menu goes
            // away.
            m_clicked = false;
            DataGridView.InvalidateCell(this);
        }

        #endregion
    }
}
