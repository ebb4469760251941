/*
 * Text box editor for grid cells that adds intellisense, an expression-builder menu entry and
 * text-driven sizing of the editing panel. The intellisense helper gets the fixed items at
 * construction and asks for dynamic items through ItemsNeeded, which takes them from the current
 * expression symbols. Choosing the menu entry edits the current cell's expression in a dialog,
 * then reloads the editor text from the cell.
 */
using System;
using System.Windows.Forms;
using ELDENIA.Arena.UI.Services.Visualization;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.Arena3DObjects.CommonDialogs;
using ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib;

namespace ELDENIA.Arena.UI.Visualization
{
    public class ScoreBoardGridIntellisenseEditingControl : DataGridViewTextBoxEditingControl
    {

        private IntellisenseHelper m_intellisense;
        private Size m_propSize = Size.Empty;

        public ScoreBoardGridIntellisenseEditingControl()
        {
            List<SenseItem> items = new List<SenseItem>();
            IntellisenseHelper.InitIntellisenseFixedItems(items);
            m_intellisense = new IntellisenseHelper(this, items.ToArray());
            m_intellisense.ItemsNeeded += m_intellisense_ItemsNeeded;

            // The entry is added only when a context menu is already attached; its text comes from
            // the resource reader.
            if (ContextMenuStrip != null)
            {
                ToolStripItem expressionBuilderItem = new ToolStripMenuItem();
                expressionBuilderItem.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.ExpressionBuilder");
                expressionBuilderItem.Click += stripItem_Click;
                ContextMenuStrip.Items.Add(expressionBuilderItem);
            }
        }

        private List<SenseItem> m_intellisense_ItemsNeeded()
        {
            ExpressionSymbols symbols = ArenaServiceProvider.Instance.GetExpressionSymbols();
            if (symbols != null)
            {
                return symbols.GetDynamicIntellisenseItems();
            }
            // Returns null when no expression symbols are available.
            return null;
        }
        private void stripItem_Click(object sender, EventArgs e)
        {

            ExpressionEditor editor = new ExpressionEditor();
            ScoreBoardGridCell cell = EditingControlDataGridView.CurrentCell as ScoreBoardGridCell;
            if (cell != null)
            {
                // The dialog result is stored as the cell's Expression. The editor then shows the
                // cell's Value, or empty text when Value is not a string.
                cell.Expression = (string)editor.EditValue(null, cell.Expression);
                this.Text = cell.Value as string;
                this.SelectAll();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_intellisense.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Each text change collapses the editing panel to an empty size, but only once the
            // panel has a window handle.
            if (EditingControlDataGridView.EditingPanel.IsHandleCreated)
            {
                EditingControlDataGridView.EditingPanel.Size = Size.Empty;
            }
        }

        public Size GetEditingPanelSize(Size editingPanelSize)
        {
            Size maxSize = new Size(EditingControlDataGridView.DisplayRectangle.Width - EditingControlDataGridView.EditingPanel.Left, EditingControlDataGridView.DisplayRectangle.Height - EditingControlDataGridView.EditingPanel.Top);
            Size textSize = TextRenderer.MeasureText(Text, Font, maxSize);
            // The size never drops below the one given and grows toward the measured text only up
            // to the room left in the display area. For example, given 80x20, text measuring
            // 150x18 and room of 120x300, the result is 120x20.
            int width = Math.Max(editingPanelSize.Width, Math.Min(maxSize.Width, textSize.Width));
            int height = Math.Max(editingPanelSize.Height, Math.Min(maxSize.Height, textSize.Height));
            return new Size(width, height);
        }

    }

}
