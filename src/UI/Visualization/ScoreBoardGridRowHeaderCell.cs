/*
 * Row header cell for ScoreBoardGrid. The base class paints the background, borders and other
 * parts, and this cell draws the formatted text itself. Content parts are removed before the base
 * call, and the text is then drawn with TextRenderer inside a rectangle inset from the borders.
 * Its flags are mapped from the style's alignment, wrap mode and right-to-left setting. The text
 * colour comes from the themed header item when the grid applies visual styles to headers, and
 * from the cell style otherwise.
 */
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;


namespace ELDENIA.Arena.UI.Visualization
{
	internal class ScoreBoardGridRowHeaderCell : DataGridViewRowHeaderCell
	{
		private static VisualStyleRenderer visualStyleRenderer;

		/// <summary>
		/// Right-to-left swaps left and right alignment: MiddleRight gives VerticalCenter|Right
		/// left-to-right but only VerticalCenter (plus RightToLeft) in right-to-left. Any unlisted
		/// value, such as NotSet, is centred both ways.
		/// </summary>
		private static TextFormatFlags ComputeTextFormatFlagsForCellStyleAlignment(bool rightToLeft, DataGridViewContentAlignment alignment, DataGridViewTriState wrapMode)
		{
			TextFormatFlags flags;

			switch (alignment)
			{
				case DataGridViewContentAlignment.TopLeft:
					flags = TextFormatFlags.Default;
					if (rightToLeft)
						flags |= TextFormatFlags.Right;
					break;
				case DataGridViewContentAlignment.TopCenter:
					flags = TextFormatFlags.HorizontalCenter;
					break;
				case DataGridViewContentAlignment.TopRight:
					flags = TextFormatFlags.Default;
					if (!rightToLeft)
						flags |= TextFormatFlags.Right;
					break;
				case DataGridViewContentAlignment.MiddleLeft:
					flags = TextFormatFlags.VerticalCenter;
					if (rightToLeft)
						flags |= TextFormatFlags.Right;
					break;
				case DataGridViewContentAlignment.MiddleCenter:
					flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
					break;
				case DataGridViewContentAlignment.BottomCenter:
					flags = TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
					break;
				case DataGridViewContentAlignment.BottomRight:
					flags = TextFormatFlags.Bottom;
					if (!rightToLeft)
						flags |= TextFormatFlags.Right;
					break;
				case DataGridViewContentAlignment.MiddleRight:
					flags = TextFormatFlags.VerticalCenter;
					if (!rightToLeft)
						flags |= TextFormatFlags.Right;
					break;
				case DataGridViewContentAlignment.BottomLeft:
					flags = TextFormatFlags.Bottom;
					if (rightToLeft)
						flags |= TextFormatFlags.Right;
					break;
				default:
					flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
					break;
			}

			// Only an explicit False wrap mode keeps a single line; True and NotSet both wrap on
			// words.
			if (wrapMode == DataGridViewTriState.False)
			{
				flags |= TextFormatFlags.SingleLine;
			}
			else
			{
				flags |= TextFormatFlags.WordBreak;
			}

			// NoPrefix keeps '&' as a literal character, and PreserveGraphicsClipping keeps the
			// text inside the graphics' current clip.
			flags |= TextFormatFlags.NoPrefix;
			flags |= TextFormatFlags.PreserveGraphicsClipping;

			if (rightToLeft)
				flags |= TextFormatFlags.RightToLeft;

			return flags;
		}

		/// <summary>
		/// Lazily created and used only to read the themed header text colour.
		/// </summary>
		private static VisualStyleRenderer VisualStyleRenderer
		{
			get
			{
				if (visualStyleRenderer == null)
					visualStyleRenderer = new VisualStyleRenderer(VisualStyleElement.Header.Item.Normal);
				return visualStyleRenderer;
			}
		}

		public ScoreBoardGridRowHeaderCell()
		{
			Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
		}

		public ScoreBoardGrid Grid
		{
			get { return (ScoreBoardGrid)DataGridView; }
		}

		public override bool Resizable
		{
			get { return false; }
		}

		#region Overrides

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			DataGridViewPaintParts originalPaintParts = paintParts;

			// Content parts are stripped so the base draws no text; originalPaintParts keeps the
			// caller's request for the foreground check below.
			if (paintParts.HasFlag(DataGridViewPaintParts.ContentBackground) || paintParts.HasFlag(DataGridViewPaintParts.ContentForeground))
			{
				paintParts &= ~DataGridViewPaintParts.ContentBackground;
				paintParts &= ~DataGridViewPaintParts.ContentForeground;
			}

			// Call the base class members.
			base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

			Rectangle contentBounds = cellBounds;
			// BorderWidths stores left, top, right and bottom widths as X, Y, Width and Height.
			// Its Right and Bottom therefore equal left+right and top+bottom: with 1-pixel
			// borders, a 40x20 cell gives 38x18 content offset by 1.
			Rectangle borderWidths = this.BorderWidths(advancedBorderStyle);
			contentBounds.Offset(borderWidths.X, borderWidths.Y);
			contentBounds.Width -= borderWidths.Right;
			contentBounds.Height -= borderWidths.Bottom;

			string formattedString = formattedValue as string;

			if (!string.IsNullOrEmpty(formattedString))
			{
				// Paint the formatted value of the cell.
				Rectangle textBounds = contentBounds;
				// Insets the text by 4 pixels on the left, 5 on the right and 1 on the top and
				// bottom.
				textBounds.Offset(4, 1);
				textBounds.Width -= 9;
				textBounds.Height -= 2;
				TextFormatFlags flags = ComputeTextFormatFlagsForCellStyleAlignment(DataGridView.RightToLeft == RightToLeft.Yes, cellStyle.Alignment, cellStyle.WrapMode);

				// Text is drawn only when the caller asked for the content foreground.
				if (originalPaintParts.HasFlag(DataGridViewPaintParts.ContentForeground))
				{
					Color textForeColor;
					
					if (Grid.ApplyVisualStylesToHeaderCells)
					{
						textForeColor = VisualStyleRenderer.GetColor(ColorProperty.TextColor);
					}
					else
					{
						// The selected row uses the style's selection colour, and every other row
						// uses the normal fore colour.
						textForeColor = (cellState.HasFlag(DataGridViewElementStates.Selected)) ? cellStyle.SelectionForeColor : cellStyle.ForeColor;
					}

					if ((flags & TextFormatFlags.SingleLine) != 0)
					{
						// Do not use path ellipsis. That's used for the column header instead.
						flags |= TextFormatFlags.EndEllipsis;
					}

					TextRenderer.DrawText(
						graphics,
						formattedString,
						cellStyle.Font,
						textBounds,
						textForeColor,
						flags);
				}
			}
		}

		#endregion
	}
}
