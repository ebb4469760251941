/*
 * A grid cell that can be neither edited, selected nor given a value. It reports read-only, hides
 * its selected state, has no editor type, drops every write and paints only a white background.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ELDENIA.Arena.UI.Visualization
{
    public class ScoreBoardGridInactiveCell : ScoreBoardGridCell
    {
        public ScoreBoardGridInactiveCell()
        {
        }

        public override Type FormattedValueType
        {
            get { return typeof(string); }
        }

        public override bool ReadOnly
        {
            get
            {
                return true;
            }
            // Assignments are ignored, so the grid can never make the cell editable.
            set
            {
            }
        }
        public override bool Selected
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public override DataGridViewElementStates State
        {
            get
            {
                // The Selected bit is masked out, so painting and state checks never see this cell
                // as selected.
                return base.State & ~DataGridViewElementStates.Selected;
            }
        }

        public override Type EditType
        {
            get
            {
                return null;
            }
        }

        protected override bool SetValue(int rowIndex, object value)
        {
            // Reports success while storing nothing, so writes such as the grid's Delete handling
            // leave the cell as it was.
            return true;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Only the background part is drawn; text, borders and focus are skipped, so a value
            // is never shown.
            if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
            {
                graphics.FillRectangle(System.Drawing.Brushes.White, cellBounds);
            }
        }
    }
}
