/*
 * Paints the column headers of a ScoreBoardGrid with the themed header-item image when the grid's
 * ApplyVisualStylesToHeaderCells is set. The look is normal, hot or pressed, chosen from the
 * header's button state, a mouse-over flag and selection. After that, the base cell paints
 * everything except the background. Mouse enter and leave keep the flag that Paint reads. In
 * right-to-left layouts the header is drawn into an off-screen bitmap and mirrored before it is
 * copied to the cell. A nested static helper owns one lazily created VisualStyleRenderer that
 * every header draw reuses.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


namespace ELDENIA.Arena.UI.Visualization
{
	internal class ScoreBoardGridColumnHeaderCell : DataGridViewColumnHeaderCell
	{
		#region Customer Header Drawing Renderer

		/// <summary>
		/// Static drawing helper with no instances; its only state is the shared renderer, which
		/// each DrawHeader call reparameterises before drawing.
		/// </summary>
		class ScoreBoardGridColumnHeaderCellRenderer
		{
			static readonly VisualStyleElement HeaderElement = VisualStyleElement.Header.Item.Normal;
			static VisualStyleRenderer visualStyleRenderer;

			// Private constructor to prevent instantiation.
			private ScoreBoardGridColumnHeaderCellRenderer()
			{
			}

			/// <summary>
			/// headerState is a HeaderItemState value cast to int. In the hot state, two 2x2 bottom
			/// corners are first painted with the normal element, and then the whole bounds are
			/// painted in the requested state, limited to the clip.
			/// </summary>
			public static void DrawHeader(Graphics g, Rectangle bounds, int headerState)
			{
				// ClipBounds is a RectangleF; Truncate drops the fractions so it fits the integer
				// clip rectangles used below.
				Rectangle clip = Rectangle.Truncate(g.ClipBounds);

				// Special-case the hot state.
				if ((int)HeaderItemState.Hot == headerState)
				{
					// Draw normal end at the bottom-left.
					VisualStyleRenderer.SetParameters(HeaderElement);
					// Example: bounds (10,0,80,24) gives a corner at (10,22,2,2), which is then
					// cut down to the current clip.
					Rectangle leftBounds = new Rectangle(bounds.Left, bounds.Bottom - 2, 2, 2);
					leftBounds.Intersect(clip);
					VisualStyleRenderer.DrawBackground(g, bounds, leftBounds);

					// Draw normal end at the bottom-right.
					Rectangle rightBounds = new Rectangle(bounds.Right - 2, bounds.Bottom - 2, 2, 2);
					rightBounds.Intersect(clip);
					VisualStyleRenderer.DrawBackground(g, bounds, rightBounds);
				}

				// Draw the middle part.
				VisualStyleRenderer.SetParameters(HeaderElement.ClassName, HeaderElement.Part, headerState);
				// Passing the full bounds with a separate clip lets the theme size its image to
				// the whole cell while only the visible part is painted.
				VisualStyleRenderer.DrawBackground(g, bounds, clip);
			}

			/// <summary>
			/// Created on first use; because one instance is shared, every draw sets its parameters
			/// first.
			/// </summary>
			public static VisualStyleRenderer VisualStyleRenderer
			{
				get
				{
					if (visualStyleRenderer == null)
						visualStyleRenderer = new VisualStyleRenderer(HeaderElement);
					return visualStyleRenderer;
				}
			}
		}

		#endregion

		#region Constructors

		public ScoreBoardGridColumnHeaderCell()
		{
			Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Hard cast: hosting the cell in any other DataGridView type throws InvalidCastException,
		/// and a cell outside any grid gets null.
		/// </summary>
		public ScoreBoardGrid Grid
		{
			get { return (ScoreBoardGrid)DataGridView; }
		}

		public override bool Resizable
		{
			get { return false; }
		}

		#endregion

		#region Overrides

		protected override void OnMouseEnter(int rowIndex)
		{
			base.OnMouseEnter(rowIndex);
			// Read by Paint to choose the hot look.
			m_mouseOverColumn = true;
		}

		protected override void OnMouseLeave(int rowIndex)
		{
			m_mouseOverColumn = false;
			base.OnMouseLeave(rowIndex);
		}

		/// <summary>
		/// The themed background is only drawn when the grid opts in and Background is among the
		/// requested parts; otherwise everything goes to the base unchanged.
		/// </summary>
		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates dataGridViewElementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			if (Grid.ApplyVisualStylesToHeaderCells && paintParts.HasFlag(DataGridViewPaintParts.Background))
			{
				bool selected = dataGridViewElementState.HasFlag(DataGridViewElementStates.Selected);

				int state = (int)HeaderItemState.Normal;

				// A non-normal header ButtonState wins over hover, and hover wins over selection;
				// selection reuses the pressed look.
				if (ButtonState != ButtonState.Normal)
				{
					state = (int)HeaderItemState.Pressed;
				}
				else if (m_mouseOverColumn)
				{
					state = (int)HeaderItemState.Hot;
				}
				else if (selected)
				{
					state = (int)HeaderItemState.Pressed;
				}

				// The theme image is not mirrored for right-to-left, so it is drawn upright into a
				// cell-sized bitmap and then flipped horizontally.
				if (DataGridView.RightToLeft == RightToLeft.Yes)
				{
					Bitmap bitmap = null;

					// Don't use clipBounds.
					if (bitmap == null
						|| bitmap.Width < cellBounds.Width
						|| bitmap.Width > 2 * cellBounds.Width
						|| bitmap.Height < cellBounds.Height
						|| bitmap.Height > 2 * cellBounds.Height)
					{
						bitmap = new Bitmap(cellBounds.Width, cellBounds.Height);
					}

					// Paint the header cell in bitmap
					using (Graphics bitmapGraphics = Graphics.FromImage(bitmap))
						ScoreBoardGridColumnHeaderCellRenderer.DrawHeader(bitmapGraphics,
								new Rectangle(0, 0, cellBounds.Width, cellBounds.Height), state);

					// Flip
					bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);

					// Draw flipped image without using clipping.
					graphics.DrawImage(bitmap, cellBounds,
							 new Rectangle(bitmap.Width - cellBounds.Width, 0, cellBounds.Width, cellBounds.Height),
							 GraphicsUnit.Pixel);
					bitmap.Dispose();
				}
				else
				{
					ScoreBoardGridColumnHeaderCellRenderer.DrawHeader(graphics, cellBounds, state);
				}

				// Background is removed so the base call keeps the themed background while still
				// painting text, sort glyph and borders.
				paintParts &= ~DataGridViewPaintParts.Background;
			}

			// Invoke base class implementation
			base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
		}

		#endregion

		#region Private/Protected Members

		private bool m_mouseOverColumn;

		#endregion
	}
}
