/*
 * Shows chart expressions in an editable grid and writes edited expressions back to the chart as
 * the "expression" custom property. RefreshData reads ChartControl according to MainType into row
 * and column headers and m_infos, then LoadInfos rebuilds the grid while m_loading is set. User
 * edits flow through grid_CellValueChanged into m_infos and set IsDirty, and CommitData later
 * pushes them to the chart. ChartControl and MainType must be set before LoadData or any add
 * action. The add-row and add-column header buttons grow the chart first, then rebuild the grid
 * through RefreshData.
 */
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.ToolWindows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Forms.DataVisualization.Charting;
using System.ComponentModel;

namespace ELDENIA.Arena.UI.Visualization
{
    public partial class ExpressionGridControl : System.Windows.Forms.UserControl
    {
        #region Private Members

        /// <summary>
        /// Created and configured in InitializeComponent; grid column index is the series index and
        /// grid row index is the point index.
        /// </summary>
        public ScoreBoardGrid grid;

        /// <summary>
        /// Expressions keyed by series and point index; only LoadData clears it, so while IsDirty
        /// it carries user edits across RefreshData rebuilds.
        /// </summary>
        private ExpressionInfos m_infos;
        /// <summary>
        /// Row headers rebuilt on every RefreshData, in point-index order; CommitData reads their
        /// Delete flags.
        /// </summary>
        private List<RowInfo> m_rowInfos;
        /// <summary>
        /// Column headers rebuilt on every RefreshData, in series-index order; CommitData reads
        /// their Delete flags and names new series from them.
        /// </summary>
        private List<ColumnInfo> m_colInfos;
        /// <summary>
        /// Set by RefreshData for some chart types and never reset there, so once true it stays
        /// true for this control.
        /// </summary>
        private bool m_addRow;
        private bool m_addCol;

        /// <summary>
        /// True only while LoadInfos fills the grid, so grid_CellValueChanged does not treat
        /// programmatic writes as user edits.
        /// </summary>
        private bool m_loading;

        #endregion

        public ExpressionGridControl()
            : base()
        {
            InitializeComponent();
            // Replaces the designer's menu text with the localized resource string.
            expressionBuilderToolStripMenuItem.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.ExpressionBuilder");

            m_infos = new ExpressionInfos();
            m_rowInfos = new List<RowInfo>();
            m_colInfos = new List<ColumnInfo>();

            ContextMenuStrip.Opening += new CancelEventHandler(ContextMenuStrip_Opening);

            grid.CellValueChanged += new DataGridViewCellEventHandler(grid_CellValueChanged);
            expressionBuilderToolStripMenuItem.Click += new EventHandler(expressionBuilderToolStripMenuItem_Click);
        }

        #region Public Properties

        /// <summary>
        /// Set only from grid edits and not cleared by LoadData or CommitData.
        /// </summary>
        public bool IsDirty { get; protected set; }
        /// <summary>
        /// Every load, commit and add method dereferences this chart, so it must be assigned first.
        /// </summary>
        public Chart ChartControl { get; set; }
        /// <summary>
        /// Chooses the grid layout in RefreshData; types other than Bar, Column, Line and Pie read
        /// nothing from the chart.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SeriesChartType MainType { get; set; }

        /// <summary>
        /// Row headers from the last refresh, not counting the add row or extra rows made only for
        /// stored expressions.
        /// </summary>
        public int ExpressionRows
        {
            get { return m_rowInfos.Count; }
        }

        /// <summary>
        /// Column headers from the last refresh, not counting the add column.
        /// </summary>
        public int ExpressionColumns
        {
            get { return m_colInfos.Count; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// After the clear the dirty lookup finds nothing, so every expression is read fresh from
        /// the chart's custom properties.
        /// </summary>
        public void LoadData()
        {
            m_infos.Clear();

            RefreshData();
        }

        /// <summary>
        /// Rebuilds headers and expressions from the chart, then repopulates the grid; used by
        /// LoadData and after rows or series are added.
        /// </summary>
        private void RefreshData()
        {
            m_colInfos.Clear();
            m_rowInfos.Clear();

            switch (MainType)
            {
                // One column per series and one row per point index, so the row count follows the
                // longest series.
                case SeriesChartType.Bar:
                case SeriesChartType.Column:
                    #region Bar and Column

                    {
                        m_addCol = true;
                        m_addRow = true;

                        foreach (Series series in ChartControl.Series)
                        {
                            m_colInfos.Add(new ColumnInfo(series.Name));

                            int seriesIndex = ChartControl.Series.IndexOf(series);
                            foreach (DataPoint point in series.Points)
                            {
                                int pointIndex = series.Points.IndexOf(point);

                                // A row is added only the first time an index is reached. For
                                // series A with 3 points and B with 5, A adds rows 0–2 and B adds
                                // rows 3 and 4.
                                if (m_rowInfos.Count == pointIndex)
                                {
                                    // Empty labels get a 1-based fallback name, so point index 2
                                    // becomes "Value 3".
                                    string rowName = string.IsNullOrEmpty(point.AxisLabel) ? "Value " + (pointIndex + 1).ToString() : point.AxisLabel;
                                    m_rowInfos.Add(new RowInfo(rowName));
                                }

                                string expr = string.Empty;
                                // A pending edit in m_infos wins over the chart's stored value
                                // while the control is dirty.
                                if (IsDirty && m_infos.Find(seriesIndex, pointIndex) != null)
                                {
                                    expr = m_infos.Find(seriesIndex,pointIndex).Expression;
                                }
                                else
                                {
                                    expr = point.GetCustomProperty("expression");
                                }

                                // Empty expressions are not stored, so those cells stay blank.
                                if (!string.IsNullOrEmpty(expr))
                                {
                                    m_infos.SetExpression(expr, seriesIndex, pointIndex);
                                }
                            }
                        }
                    }

                    #endregion
                    break;

                // A single "Time" row with one column per series; each series holds its expression
                // on itself at point index 0.
                case SeriesChartType.Line:
                    #region Line

                    {
                        m_addCol = true;

                        m_rowInfos.Add(new RowInfo("Time"));

                        foreach (Series series in ChartControl.Series)
                        {
                            m_colInfos.Add(new ColumnInfo(series.Name));

                            string expr = string.Empty;
                            int seriesIndex = ChartControl.Series.IndexOf(series);
                            int pointIndex = 0;
                            if (IsDirty && m_infos.Find(seriesIndex, pointIndex) != null)
                            {
                                expr = m_infos.Find(seriesIndex, pointIndex).Expression;
                            }
                            else
                            {
                                expr = series.GetCustomProperty("expression");
                            }

                            if (!string.IsNullOrEmpty(expr))
                            {
                                m_infos.SetExpression(expr, seriesIndex, pointIndex);
                            }
                        }
                    }

                    #endregion
                    break;

                // Only the first series is read, so the chart needs at least one series; one "Pie"
                // column and one row per point named by its legend text.
                case SeriesChartType.Pie:
                    #region Pie

                    {
                        m_addRow = true;

                        m_colInfos.Add(new ColumnInfo("Pie"));

                        foreach (DataPoint point in ChartControl.Series[0].Points)
                        {
                            int pointIndex = ChartControl.Series[0].Points.IndexOf(point);

                            string rowName = string.IsNullOrEmpty(point.LegendText) ? "Value " + (pointIndex + 1).ToString() : point.LegendText;
                            m_rowInfos.Add(new RowInfo(rowName));

                            string expr = string.Empty;
                            int seriesIndex = 0;
                            if (IsDirty && m_infos.Find(seriesIndex, pointIndex) != null)
                            {
                                expr = m_infos.Find(seriesIndex, pointIndex).Expression;
                            }
                            else
                            {
                                expr = point.GetCustomProperty("expression");
                            }

                            if (!string.IsNullOrEmpty(expr))
                            {
                                m_infos.SetExpression(expr, seriesIndex, pointIndex);
                            }
                        }
                    }

                    #endregion
                    break;
            }

            // The finally block clears m_loading even if grid population throws, so later edits
            // are still tracked.
            try
            {
                m_loading = true;
                LoadInfos();
            }
            finally
            {
                m_loading = false;
            }
        }

        /// <summary>
        /// Rebuilds all grid columns and rows from m_colInfos, m_rowInfos and m_infos.
        /// </summary>
        private void LoadInfos()
        {
            grid.Rows.Clear();
            grid.Columns.Clear();

            foreach (ColumnInfo info in m_colInfos)
            {
                DataGridViewColumn c = new DataGridViewColumn(new ScoreBoardGridCell());
                c.HeaderCell = new ScoreBoardGridColumnHeaderCell();
                c.HeaderText = info.Name;
                c.SortMode = DataGridViewColumnSortMode.NotSortable;

                grid.Columns.Add(c);
            }

            // Extra inactive column whose header button adds one series on click, or asks for a
            // count through its "Add Series" menu item.
            if (m_addCol)
            {
                DataGridViewColumn c = new DataGridViewColumn(new ScoreBoardGridInactiveCell());
                c.HeaderCell = new ScoreBoardGridColumnHeaderToolbarButtonCell();
                c.HeaderText = "Click to add to Series";
                ((ScoreBoardGridColumnHeaderToolbarButtonCell)c.HeaderCell).ContextMenuItems.Add("Add Series").Click += new EventHandler(addSeriesToolStripMenuItem_Click);
                ((ScoreBoardGridColumnHeaderToolbarButtonCell)c.HeaderCell).Click += AddSingleColumn_Click;
                c.SortMode = DataGridViewColumnSortMode.NotSortable;

                grid.Columns.Add(c);
            }

            // Starting at -1 gives zero expression-driven rows when m_infos is empty.
            int maxPointId = -1;
            foreach (ExpressionInfo info in m_infos)
            {
                maxPointId = Math.Max(maxPointId, info.PointId);
            }

            // Rows cover both headers and stored expressions. For example, 3 row headers plus an
            // expression at PointId 5 give 6 rows.
            int rowCount = Math.Max(maxPointId + 1, m_rowInfos.Count);

            grid.SetRowsCount(rowCount);

            // The add row goes after all data rows and has one inactive cell per data column, plus
            // one for the add column if present.
            if (m_addRow)
            {
                DataGridViewRow r = new DataGridViewRow();
                for (int i = 0; i < m_colInfos.Count + (m_addCol ? 1 : 0); i++)
                {
                    r.Cells.Add(new ScoreBoardGridInactiveCell());
                }
                var h = new ScoreBoardGridRowHeaderToolbarButtonCell();
                h.Value = "Click to add to Values";
                h.ContextMenuItems.Add("Add Values").Click += new EventHandler(addValuesToolStripMenuItem_Click);
                h.Click += AddSingleRow_Click;

                r.HeaderCell = h;
                grid.Rows.Add(r);
            }

            // Only the first m_rowInfos.Count rows get names; rows created only for expressions
            // keep no header text.
            foreach (RowInfo info in m_rowInfos)
            {
                grid.Rows[m_rowInfos.IndexOf(info)].HeaderCell.Value = info.Name;
            }

            // Each stored expression lands in the data cell at row PointId and column SeriesId.
            foreach (ExpressionInfo info in m_infos)
            {
                ScoreBoardGridCell c = (ScoreBoardGridCell)grid.Rows[info.PointId].Cells[info.SeriesId];
                c.Value = info.Expression;
            }
        }

        /// <summary>
        /// Applies pending edits only when dirty, then removes rows and series whose Delete flag is
        /// set.
        /// </summary>
        public void CommitData()
        {
            if (IsDirty)
            {
                foreach (ExpressionInfo info in m_infos)
                {
                    // Missing series are created, named after the matching column header, until
                    // SeriesId is a valid index.
                    while (ChartControl.Series.Count <= info.SeriesId)
                    {
                        ChartControl.Series.Add(new Series(m_colInfos[info.SeriesId].Name));
                    }

                    DataPointCustomProperties prop = null;
                    switch (MainType)
                    {
                        // Line charts keep the expression on the series itself rather than on a
                        // point.
                        case SeriesChartType.Line:
                            prop = ChartControl.Series[info.SeriesId];
                            break;

                        default:
                            // The series is padded with empty points until PointId exists.
                            while (ChartControl.Series[info.SeriesId].Points.Count <= info.PointId)
                            {
                                ChartControl.Series[info.SeriesId].Points.Add(new DataPoint());
                            }

                            prop = ChartControl.Series[info.SeriesId].Points[info.PointId];
                            break;
                    }

                    prop.SetCustomProperty("expression", info.Expression);
                }

                // Deleting in reverse removes higher indexes first, so lower ones stay valid; with
                // rows 1 and 3 flagged, removing 3 first leaves row 1 in place. Each flagged row
                // index is removed from every series.
                foreach (RowInfo info in m_rowInfos.AsEnumerable().Reverse())
                {
                    if (info.Delete)
                    {
                        int index = m_rowInfos.IndexOf(info);
                        foreach (Series series in ChartControl.Series)
                        {
                            series.Points.RemoveAt(index);
                        }
                    }
                }

                // Reverse order again keeps the remaining column indexes aligned with series
                // indexes while removing.
                foreach (ColumnInfo info in m_colInfos.AsEnumerable().Reverse())
                {
                    if (info.Delete)
                    {
                        int index = m_colInfos.IndexOf(info);
                        ChartControl.Series.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// The arguments are grid row and column indexes, which match point and series indexes.
        /// </summary>
        public void SetCurrentExpression(int row,int column)
        {
            grid.CurrentCell = grid.Rows[row].Cells[column];
        }

        #endregion

        #region Private Methods

        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells (index -1) and writes made during LoadInfos are ignored.
            if (e.RowIndex != -1 && e.ColumnIndex != -1 && !m_loading)
            {
                ScoreBoardGridCell c = (ScoreBoardGridCell)grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                // OR-ing means an edit that SetExpression reports as unchanged never clears
                // earlier dirtiness.
                IsDirty |= m_infos.SetExpression(c.Expression, e.ColumnIndex, e.RowIndex);
            }
        }

        private void expressionBuilderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExpressionEditor editor = new ExpressionEditor();
            ScoreBoardGridCell c = grid.CurrentCell as ScoreBoardGridCell;

            if (c != null)
            {
                // The edited result is written back into the cell's Expression.
                c.Expression = (string)editor.EditValue(null, c.Expression);
            }
        }

        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            ScoreBoardGridCell c = grid.CurrentCell as ScoreBoardGridCell;

            // The builder is enabled only when exactly one cell is selected and the current cell
            // is a data cell.
            expressionBuilderToolStripMenuItem.Enabled = c != null && grid.SelectedCells.Count == 1;
        }

        #endregion

        #region Grid Management

        /// <summary>
        /// Appends count generated points to every series, then rebuilds; m_infos is not cleared,
        /// so pending edits stay.
        /// </summary>
        protected void AddRows(int count)
        {
            foreach (Series series in ChartControl.Series)
            {
                foreach (DataPoint point in ChartExtension.GeneratePoints(ChartControl, count))
                {
                    series.Points.Add(point);
                }
            }

            RefreshData();
        }

        /// <summary>
        /// Appends count generated series of the current MainType, then rebuilds.
        /// </summary>
        protected void AddColumns(int count)
        {
            for (int i = 0; i < count; i++)
            {
                ChartControl.Series.Add(ChartExtension.GenerateSeries(ChartControl, MainType));
            }

            RefreshData();
        }

        #endregion

        #region Helpers

        private void AddSingleRow_Click(object sender, EventArgs e)
        {
            AddRows(1);
        }

        private void AddSingleColumn_Click(object sender, EventArgs e)
        {
            AddColumns(1);
        }

        private void addValuesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var editor = new ValueEditor();
            editor.Text = "Add Values";
            editor.ValueText = "Enter number of values to add:";

            if (editor.ShowDialog() == DialogResult.OK)
            {
                // The dialog's value is cast to int before rows are added.
                AddRows((int)editor.Value);
            }

            // The dialog is disposed whether or not it was confirmed.
            editor.Dispose();
        }

        private void addSeriesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var editor = new ValueEditor();
            editor.Text = "Add Series";
            editor.ValueText = "Enter number of series to add:";

            if (editor.ShowDialog() == DialogResult.OK)
            {
                AddColumns((int)editor.Value);
            }

            editor.Dispose();
        }

        #endregion

    }

    /// <summary>
    /// Numeric editor that selects its whole text on request and revalidates on every text change.
    /// </summary>
    internal class NumericUpDownEx : NumericUpDown
    {
        public NumericUpDownEx()
            : base()
        {
        }

        public void SelectAll()
        {
            this.Select(0, this.Text.Length);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            // Validates the typed text at once, then puts the caret at the end so further typing
            // appends.
            ValidateEditText();
            this.Select(this.Text.Length, 0);
        }
    }

}
