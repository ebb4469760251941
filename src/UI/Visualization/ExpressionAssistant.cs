using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// The chart's data spreadsheet: edits the expressions of a chart's series and values
    /// (ChartProperties.ExpressionAssistant) in an ExpressionGridControl and writes them back to the
    /// chart on OK. Series and values added in the grid go into the chart at once; the snapshot
    /// taken by HistorySnapshotUITypeEditor undoes them on Cancel.
    /// </summary>
    public class ExpressionAssistant : Form, IUITypeEditorDlg
    {
        #region Private Members

        private ChartProperties m_properties;
        private ExpressionGridControl m_grid;
        private List<int> m_shape;
        private bool m_isDirty;

        /// <summary>
        /// 1-based number of the expression to select when the dialog is shown, 0 for none.
        /// </summary>
        private int m_selectedItem;

        #endregion

        public ExpressionAssistant(IPropertyEditor propEditor)
        {
            m_properties = (ChartProperties)propEditor;

            InitializeComponent();

            m_grid.ChartControl = ((MSChartControl)m_properties.Parent).chart1;
            m_grid.MainType = m_properties.Type;
            m_grid.LoadData();
            m_shape = GetShape();
        }

        #region IUITypeEditorDlg Members

        /// <summary>
        /// True after OK when an expression was edited or series or values were added.
        /// </summary>
        public bool IsDirty
        {
            get { return m_isDirty; }
        }

        public object Value
        {
            get { return m_properties.ExpressionAssistant; }
        }

        /// <summary>
        /// The tag is the 1-based number of an expression in the order in which the chart holds
        /// them (series by series and, except in line charts, value by value), as design
        /// validation counts them.
        /// </summary>
        public void SetSelectedItem(string itemTag)
        {
            int.TryParse(itemTag, out m_selectedItem);
        }

        IPropertyEditor IPropertyEditorProvider.Properties
        {
            get { return m_properties; }
        }

        #endregion

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            int number = 0;
            for (int column = 0; column < m_grid.ExpressionColumns; column++)
            {
                int rows = (m_grid.MainType == SeriesChartType.Line) ? 1 : m_grid.ChartControl.Series[column].Points.Count;
                for (int row = 0; row < rows; row++)
                {
                    if (++number == m_selectedItem && row < m_grid.ExpressionRows)
                    {
                        m_grid.SetCurrentExpression(row, column);
                    }
                }
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            if (DialogResult == DialogResult.OK)
            {
                m_grid.grid.EndEdit();
                m_isDirty = m_grid.IsDirty || !m_shape.SequenceEqual(GetShape());
                m_grid.CommitData();
            }
        }

        /// <summary>
        /// The number of series and the number of values of each, to tell whether the grid added
        /// any.
        /// </summary>
        private List<int> GetShape()
        {
            List<int> shape = new List<int>();
            shape.Add(m_grid.ChartControl.Series.Count);
            foreach (Series series in m_grid.ChartControl.Series)
            {
                shape.Add(series.Points.Count);
            }
            return shape;
        }

        private void InitializeComponent()
        {
            Panel buttons = new Panel();
            Button ok = new Button();
            Button cancel = new Button();
            m_grid = new ExpressionGridControl();

            m_grid.Name = "expressionGrid";
            m_grid.Dock = DockStyle.Fill;

            ok.Name = "okButton";
            ok.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Ok");
            ok.DialogResult = DialogResult.OK;
            ok.Dock = DockStyle.Right;

            cancel.Name = "cancelButton";
            cancel.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Cancel");
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Dock = DockStyle.Right;

            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 30;
            buttons.Padding = new Padding(0, 4, 0, 0);
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);

            Controls.Add(m_grid);
            Controls.Add(buttons);

            Text = "Expression Assistant";
            Padding = new Padding(8);
            ClientSize = new System.Drawing.Size(620, 440);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = cancel;
        }
    }
}
