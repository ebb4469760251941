/*
 * Pairs each of the two wizard pages with a PageNavigator by position, so index 0 is the chart
 * type page and index 1 is the series values page. ShowPage is the only place that switches pages.
 * It keeps m_currentPage and m_loaded up to date, calls a page's LoadPageData on its first
 * showing, and enables Back and Next for that position. Finish calls SavePageData only on pages
 * that were loaded, then closes with OK. The nine sample charts are built in InitializeComponent,
 * each inside a SelectControl frame of a 3×3 grid.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using ComCtrlsNet;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Two-page wizard for a chart control: the chart type page (a list of main types and nine sample
    /// charts of the selected type's variants, one of which a click selects) and the series values
    /// page (the chart's value expressions in a grid). The wizard control does no navigation of its
    /// own, so this form shows the pages and loads each page the first time it is shown; Finish saves
    /// every loaded page into the chart. Value is the chart type of the selected sample.
    /// </summary>
    public class ChartWizard : Form, IUITypeEditorDlg
    {
        public Chart chart1;
        public Chart chart2;
        public Chart chart3;
        public Chart chart4;
        public Chart chart5;
        public Chart chart6;
        public Chart chart7;
        public Chart chart8;
        public Chart chart9;
        public ListView listView1;
        public ImageList imageList1;
        public TableLayoutPanel tableLayoutPanel1;
        public ExpressionGridControl expressionGrid;

        private IPropertyEditor m_properties;
        private WizardControl m_wizardControl;
        private WizardPage m_pageChartType;
        private WizardPage m_pageSeriesValues;
        /// <summary>
        /// m_pages, m_navigators and m_loaded are all indexed by (int)ChartWizardPage and must keep
        /// the same length and order.
        /// </summary>
        private WizardPage[] m_pages;
        private PageNavigator[] m_navigators;
        /// <summary>
        /// A page is marked true as soon as it is shown for the first time. Finish uses this so
        /// that a page that was never loaded is never saved.
        /// </summary>
        private bool[] m_loaded;
        private ChartWizardPage m_currentPage;
        private Button btBack;
        private Button btNext;
        private Button btFinish;
        private Button btCancel;

        public ChartWizard(IPropertyEditor properties)
        {
            m_properties = properties;

            InitializeComponent();

            btCancel.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Cancel");

            // The pages find this form through the wizard control's ParentForm, so they are created
            // once the control sits on the form; the order follows ChartWizardPage.
            m_pages = new WizardPage[] { m_pageChartType, m_pageSeriesValues };
            m_navigators = new PageNavigator[] {
                new PageChartType(m_wizardControl, m_pageChartType),
                new PageSeriesValues(m_wizardControl, m_pageSeriesValues) };
            m_loaded = new bool[m_pages.Length];
            // Any close other than Finish reports Cancel, because only btFinish_Click sets OK.
            DialogResult = DialogResult.Cancel;

            // The chart type page is loaded here, so it is always among the pages that Finish
            // saves.
            ShowPage(ChartWizardPage.ChartType);
        }

        #region IUITypeEditorDlg Members

        public IPropertyEditor Properties
        {
            get { return m_properties; }
        }

        public bool IsDirty { get; set; }

        /// <summary>
        /// The chart type of the selected sample chart; null while none is selected.
        /// </summary>
        public object Value
        {
            get
            {
                // Charts are checked from chart1 to chart9, and the first selected one that has a
                // series gives the value.
                foreach (Chart chart in new Chart[] { chart1, chart2, chart3, chart4, chart5, chart6, chart7, chart8, chart9 })
                {
                    // Only a shown sample can be selected, and a new list selection deselects all.
                    if (((SelectControl)chart.Parent).IsControlSelected && chart.Series.Count > 0)
                    {
                        return chart.Series[0].ChartType;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Selects the main chart type whose list item has the given tag (a SeriesChartType name).
        /// </summary>
        public void SetSelectedItem(string itemTag)
        {
            foreach (ListViewItem item in listView1.Items)
            {
                if (item.Tag != null && item.Tag.ToString() == itemTag)
                {
                    item.Selected = true;
                    item.EnsureVisible();
                    break;
                }
            }
        }

        #endregion

        private void ShowPage(ChartWizardPage page)
        {
            m_currentPage = page;
            for (int i = 0; i < m_pages.Length; i++)
            {
                // For page SeriesValues (1), page 0 is hidden and page 1 is shown.
                m_pages[i].Visible = i == (int)page;
            }
            if (!m_loaded[(int)page])
            {
                m_loaded[(int)page] = true;
                m_navigators[(int)page].LoadPageData();
            }
            // Back is disabled on the first page and Next on the last, which keeps m_currentPage -
            // 1 and m_currentPage + 1 within range in the click handlers.
            btBack.Enabled = page > ChartWizardPage.ChartType;
            btNext.Enabled = page < ChartWizardPage.SeriesValues;
        }

        private void btBack_Click(object sender, EventArgs e)
        {
            ShowPage(m_currentPage - 1);
        }

        private void btNext_Click(object sender, EventArgs e)
        {
            ShowPage(m_currentPage + 1);
        }

        private void btFinish_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < m_navigators.Length; i++)
            {
                if (m_loaded[i])
                {
                    m_navigators[i].SavePageData();
                }
            }
            // Without a selected sample the loaded pages are still saved and the dialog still
            // returns OK, but IsDirty is not set.
            if (Value != null)
            {
                IsDirty = true;
            }
            DialogResult = DialogResult.OK;
        }

        private Chart CreateSampleChart(int index)
        {
            Chart chart = new Chart();
            chart.Dock = DockStyle.Fill;
            chart.Name = "chart" + (index + 1);
            chart.Visible = false;

            SelectControl frame = new SelectControl();
            frame.Dock = DockStyle.Fill;
            frame.Padding = new Padding(3);
            frame.Controls.Add(chart);
            // Fills the 3×3 grid row by row: index 5 goes to column 5 % 3 = 2 and row 5 / 3 = 1.
            tableLayoutPanel1.Controls.Add(frame, index % 3, index / 3);
            return chart;
        }

        /// <summary>
        /// The buttons are right-aligned in 81-pixel steps: Back sits at 640 - 4 × 81 = 316 and
        /// Cancel at 559, which leaves a 6-pixel gap between 75-pixel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_wizardControl = new WizardControl();
            this.m_pageChartType = new WizardPage();
            this.m_pageSeriesValues = new WizardPage();
            this.listView1 = new ListView();
            this.imageList1 = new ImageList();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.expressionGrid = new ExpressionGridControl();
            this.btBack = new Button();
            this.btNext = new Button();
            this.btFinish = new Button();
            this.btCancel = new Button();
            Panel buttons = new Panel();
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new Size(16, 16);
            // 
            // listView1
            // 
            this.listView1.Dock = DockStyle.Left;
            this.listView1.HideSelection = false;
            this.listView1.MultiSelect = false;
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.Size = new Size(140, 360);
            this.listView1.View = View.List;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.RowCount = 3;
            for (int i = 0; i < 3; i++)
            {
                this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3F));
                this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 33.3F));
            }
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.chart1 = CreateSampleChart(0);
            this.chart2 = CreateSampleChart(1);
            this.chart3 = CreateSampleChart(2);
            this.chart4 = CreateSampleChart(3);
            this.chart5 = CreateSampleChart(4);
            this.chart6 = CreateSampleChart(5);
            this.chart7 = CreateSampleChart(6);
            this.chart8 = CreateSampleChart(7);
            this.chart9 = CreateSampleChart(8);
            // 
            // m_pageChartType
            // 
            this.m_pageChartType.Dock = DockStyle.Fill;
            this.m_pageChartType.Controls.Add(this.tableLayoutPanel1);
            this.m_pageChartType.Controls.Add(this.listView1);
            // 
            // m_pageSeriesValues
            // 
            this.expressionGrid.Dock = DockStyle.Fill;
            this.m_pageSeriesValues.Dock = DockStyle.Fill;
            this.m_pageSeriesValues.Controls.Add(this.expressionGrid);
            // 
            // m_wizardControl
            // 
            this.m_wizardControl.Dock = DockStyle.Fill;
            this.m_wizardControl.Controls.Add(this.m_pageChartType);
            this.m_wizardControl.Controls.Add(this.m_pageSeriesValues);
            // 
            // buttons
            // 
            buttons.Dock = DockStyle.Bottom;
            buttons.Size = new Size(640, 36);
            this.btBack.Text = "< Back";
            this.btBack.Click += new EventHandler(this.btBack_Click);
            this.btNext.Text = "Next >";
            this.btNext.Click += new EventHandler(this.btNext_Click);
            this.btFinish.Text = "Finish";
            this.btFinish.Click += new EventHandler(this.btFinish_Click);
            this.btCancel.DialogResult = DialogResult.Cancel;
            Button[] row = { this.btBack, this.btNext, this.btFinish, this.btCancel };
            for (int i = 0; i < row.Length; i++)
            {
                row[i].Anchor = AnchorStyles.Top | AnchorStyles.Right;
                row[i].Size = new Size(75, 23);
                row[i].Location = new Point(640 - (row.Length - i) * 81, 7);
                buttons.Controls.Add(row[i]);
            }
            // 
            // ChartWizard
            // 
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(640, 440);
            this.Controls.Add(this.m_wizardControl);
            this.Controls.Add(buttons);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Chart Wizard";
        }
    }
}
