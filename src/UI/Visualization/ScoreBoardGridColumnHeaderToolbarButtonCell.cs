/*
 * Turns a column header into a split toolbar button: the left part raises Click, and a 12-pixel
 * strip on the right opens a context menu that callers fill through ContextMenuItems. Mouse enter,
 * leave and down set hover and pressed flags and invalidate the cell. Paint reads those flags to
 * choose toolbar visual-style states, or classic ControlPaint buttons when visual styles were off
 * when the type was first used. The pressed look stays while the menu is open and is cleared by
 * the menu's Closed event or, if no menu is showing, by the grid's next mouse-up. UpdateMembers
 * recomputes the part rectangles and the cursor position before each paint and click test.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


namespace ELDENIA.Arena.UI.Visualization
{
	internal class ScoreBoardGridColumnHeaderToolbarButtonCell : ScoreBoardGridColumnHeaderCell
	{
		#region Constructors

		/// <summary>
		/// Each cell owns its menu; its Closed handler releases the pressed look once the menu goes
		/// away.
		/// </summary>
		public ScoreBoardGridColumnHeaderToolbarButtonCell()
		{
			m_ctxMenu = new ContextMenuStrip();
			m_ctxMenu.Closed += ContextMenuStrip_Closed;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unhooked before disposal so the disposed menu no longer references this cell.
				m_ctxMenu.Closed -= ContextMenuStrip_Closed;
				m_ctxMenu.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Properties

		public ToolbarButtonStyle ButtonStyle
		{
			get { return m_buttonStyle; }
			set { m_buttonStyle = value; }
		}

		public ToolStripItemCollection ContextMenuItems
		{
			get { return m_ctxMenu.Items; }
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised by OnClick() only when a click lands on the button part, not the arrow.
		/// </summary>
		public event EventHandler Click;

		#endregion

		#region Overrides

		/// <summary>
		/// The clone shares the Click handlers; copies of the menu items are added to the clone's own
		/// menu and forward their clicks to the original items.
		/// </summary>
		public override object Clone()
		{
			// The casts rely on base.Clone producing an instance of this same type; assigning the
			// event field shares the same handler delegate with the clone.
			object clone = base.Clone();
			((ScoreBoardGridColumnHeaderToolbarButtonCell)clone).Click = Click;
			foreach (ToolStripItem item in ContextMenuItems)
				((ScoreBoardGridColumnHeaderToolbarButtonCell)clone).ContextMenuItems.Add(CopyMenuItem(item));

			return clone;
		}

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates dataGridViewElementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			// Square buttons never show the grid's selected-header look.
			if (ButtonStyle == ToolbarButtonStyle.Square && dataGridViewElementState.HasFlag(DataGridViewElementStates.Selected))
				dataGridViewElementState &= ~DataGridViewElementStates.Selected;

			ToolBarState buttonState = ToolBarState.Normal;
			ButtonState classicButtonState = ButtonState.Flat;

			// Rectangles and cursor position must match these cellBounds before the hover and
			// pressed flags are turned into drawing.
			UpdateMembers(cellBounds);

			if (m_over)
			{
				buttonState = ToolBarState.Hot;
				classicButtonState = ButtonState.Normal;
			}

			// Pressed overrides hover: a hovered, clicked button is drawn pushed.
			if (m_clicked)
			{
				buttonState = ToolBarState.Pressed;
				classicButtonState = ButtonState.Pushed;
			}

			switch (buttonState)
			{
				// Idle: the base paints the whole header first and the button parts are drawn over
				// it; in classic mode only the arrow is drawn.
				case ToolBarState.Normal:
					base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
					if (_renderer != null)
					{
						SetRenderer(_buttonElement, buttonState);
						_renderer.DrawBackground(graphics, m_buttonBounds);

						SetRenderer(_arrowElement, buttonState);
						_renderer.DrawBackground(graphics, m_arrowBounds);
					}
					else
					{
						ControlPaint.DrawComboButton(graphics, m_arrowBounds.X, m_arrowBounds.Y + 1, m_arrowBounds.Width, m_arrowBounds.Height - 1, classicButtonState);
					}
					break;

				// Hot or pressed: the button is drawn first and the base then adds text and
				// borders without its background, so the button stays visible.
				default:
					if (_renderer != null)
					{
						SetRenderer(_buttonElement, buttonState);
						_renderer.DrawBackground(graphics, m_buttonBounds);

						SetRenderer(_arrowElement, buttonState);
						_renderer.DrawBackground(graphics, m_arrowBounds);
					}
					else
					{
						// The offsets keep the classic button one pixel inside on the left and two
						// pixels below the top edge of the header.
						ControlPaint.DrawButton(graphics, m_buttonBounds.X + 1, m_buttonBounds.Y + 2, m_buttonBounds.Width - 1, m_buttonBounds.Height - 2, classicButtonState);
						ControlPaint.DrawComboButton(graphics, m_arrowBounds.X, m_arrowBounds.Y + 1, m_arrowBounds.Width, m_arrowBounds.Height - 1, classicButtonState);
					}

					//
					// Do not draw selected backgound for the clicked cell.
					//
					base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.Background);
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
			DataGridView.InvalidateCell(this);
			base.OnMouseEnter(rowIndex);
		}

		protected override void OnMouseLeave(int rowIndex)
		{
			m_over = false;
			DataGridView.InvalidateCell(this);
			base.OnMouseLeave(rowIndex);
		}

		/// <summary>
		/// Only a left press on this very cell starts a press. The grid captures the mouse so the
		/// release is seen even outside the cell, and MouseUp is subscribed for that one release.
		/// </summary>
		protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (e.ColumnIndex == ColumnIndex && e.RowIndex == RowIndex && e.Button == MouseButtons.Left)
			{
				m_clicked = true;
				DataGridView.Capture = true;
				DataGridView.MouseUp += DataGridView_MouseUp;
				DataGridView.InvalidateCell(this);
			}
		}

		/// <summary>
		/// One-shot handler: it removes itself and releases capture. If the arrow opened the menu,
		/// the pressed state is left for ContextMenuStrip_Closed to clear.
		/// </summary>
		void DataGridView_MouseUp(object sender, MouseEventArgs e)
		{
			DataGridView dataGridView = (DataGridView)sender;
			dataGridView.MouseUp -= DataGridView_MouseUp;
			dataGridView.Capture = false;

			if (!m_ctxMenu.Visible)
			{
				m_clicked = false;
				dataGridView.Invalidate(m_cell);
			}
		}

		protected override void OnClick(DataGridViewCellEventArgs e)
		{
			base.OnClick(e);

			if (e.ColumnIndex == ColumnIndex && e.RowIndex == RowIndex)
			{
				// The hit test uses the cursor position read now, against the cell's current
				// display rectangle, not coordinates from the event arguments.
				UpdateMembers(DataGridView.GetCellDisplayRectangle(ColumnIndex, RowIndex, false));
				if (m_buttonBounds.Contains(m_mousePoint))
				{
					OnClick();
				}
				else if (m_arrowBounds.Contains(m_mousePoint))
				{
					// The menu opens under the cell's bottom-left corner, converted to screen
					// coordinates.
					m_ctxMenu.Show(DataGridView.PointToScreen(new Point(m_cell.Left, m_cell.Bottom)));
				}
			}
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Shared by all instances; these stay null unless visual styles were on when the static
		/// constructor ran, and Paint uses the null renderer to choose classic drawing.
		/// </summary>
		private static VisualStyleElement _buttonElement;
		private static VisualStyleElement _arrowElement;
		private static VisualStyleRenderer _renderer;

		private bool m_clicked;
		private bool m_over;
		private ToolbarButtonStyle m_buttonStyle;

		private Rectangle m_cell;
		private Rectangle m_buttonBounds;
		private Rectangle m_arrowBounds;
		private Point m_mousePoint;

		private ContextMenuStrip m_ctxMenu;

		private void UpdateMembers(Rectangle cellBounds)
		{
			m_cell = cellBounds;
			// Example: a cell at x 0 with width 100 gives a button from 0 to 88 and a 12-wide
			// arrow from 88 to 100.
			m_buttonBounds = new Rectangle(cellBounds.Left, cellBounds.Top, cellBounds.Width - 12, cellBounds.Height);
			m_arrowBounds = new Rectangle(cellBounds.Right - 12, cellBounds.Top, 12, cellBounds.Height);
			m_mousePoint = DataGridView.PointToClient(Cursor.Position);
		}

		/// <summary>
		/// Separators become new separators. Any other item becomes a menu item carrying only text,
		/// image, name, tag and enabled state, and clicking it calls PerformClick on the source
		/// item.
		/// </summary>
		private static ToolStripItem CopyMenuItem(ToolStripItem item)
		{
			if (item is ToolStripSeparator)
				return new ToolStripSeparator();

			ToolStripMenuItem copy = new ToolStripMenuItem(item.Text, item.Image, (s, e) => item.PerformClick());
			copy.Name = item.Name;
			copy.Tag = item.Tag;
			copy.Enabled = item.Enabled;
			return copy;
		}

		private void SetRenderer(VisualStyleElement element, ToolBarState state)
		{
			_renderer.SetParameters(element.ClassName, element.Part, (int)state);
		}

		#endregion

		#region Static Constructor

		/// <summary>
		/// Runs once per process, so the choice between themed and classic drawing is fixed at that
		/// moment.
		/// </summary>
		static ScoreBoardGridColumnHeaderToolbarButtonCell()
		{
			if (Application.RenderWithVisualStyles)
			{
				_buttonElement = VisualStyleElement.ToolBar.DropDownButton.Normal;
				_arrowElement = VisualStyleElement.ToolBar.SplitButtonDropDown.Normal;
				_renderer = new VisualStyleRenderer(_buttonElement);
			}
		}

		#endregion

		#region Event Handlers

		void ContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			m_clicked = false;
			DataGridView.InvalidateCell(this);
		}

		#endregion
	}
}
