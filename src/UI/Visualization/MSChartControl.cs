/*
 * Wraps a chart in a dashboard control and gives its subclasses a default layout, a bold
 * context-menu item, label formatting and navigation. Double-click, F2, the menu item and
 * NavigateObject without a member name all reach the virtual OnItemClick, which by default opens
 * the data editor unless the layout is locked. Axis and data-point labels are re-formatted through
 * the chart's FormatNumber event from three settings sets: X axis, Y axis and data labels. Each
 * set holds a culture, a manual offset in days and a flag that uses the simulation's start time
 * instead. InitializeContextMenu must run before UpdateState, since it creates the menu item.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using System.Globalization;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Schema;
//imports specific to Chart
using System.Windows.Forms.DataVisualization.Charting;
using ELDENIA.ADK.UI.Navigation;

namespace ELDENIA.Arena.UI.Visualization
{
    public abstract partial class MSChartControl : DashboardControl, INavigationService
    {
        /// <summary>
        /// Per-target flags: when true, the simulation start time from InitSimulation is used as
        /// the date offset and the matching manual offset below is ignored.
        /// </summary>
        private bool m_xUseArenaOffset = true;
        private bool m_yUseArenaOffset = true;
        private bool m_dlUseArenaOffset = true;
        private DragHelper m_dragHelper;
        protected ToolStripMenuItem m_item;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Cultures used to format X-axis, Y-axis and data-point labels.
        /// </summary>
        private CultureInfo m_xCulture;
        private CultureInfo m_yCulture;
        private CultureInfo m_dlCulture;
        /// <summary>
        /// Manual offsets, in OLE Automation date days, added to a date-typed value before it is
        /// converted to DateTime for display.
        /// </summary>
        private double m_xdtOffset;
        private double m_ydtOffset;
        private double m_dldtOffset;
        /// <summary>
        /// Stays at its default value until InitSimulation sets it.
        /// </summary>
        private DateTime m_arenaStartDateTime;

        public MSChartControl()
        {
            // Three separate writable copies, so a change made to one culture's settings doesn't
            // show up in the others.
            m_xCulture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            m_yCulture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            m_dlCulture = (CultureInfo)CultureInfo.CurrentCulture.Clone();

            InitializeComponent();

            // Handlers are attached after InitializeComponent, which creates chart1.
            chart1.MouseClick += new MouseEventHandler(chart1_MouseClick);
            chart1.DoubleClick += new EventHandler(chart1_DoubleClick);
            chart1.KeyDown += new KeyEventHandler(chart1_KeyDown);
            chart1.FormatNumber += new EventHandler<FormatNumberEventArgs>(chart1_FormatNumber);

            m_dragHelper = new DragHelper(chart1, this);
        }

        //called before the application gets disposed
        protected override void ControlDisposing()
        {
            // The drag helper is released before the base teardown runs.
            m_dragHelper.Dispose();
            base.ControlDisposing();
        }

        //called after the control is loaded
        public override void ResetLayout()
        {
            // With no stored settings, the default chart is built and then saved into the property
            // bag; otherwise the base class handles the stored settings.
            if (string.IsNullOrEmpty(m_propertyBag))
            {
                InitializeLayout();
                RefreshPropertyBag();
            }
            else
                base.ResetLayout();
        }
        //called to generate a new control
        protected virtual void InitializeLayout()
        {
            GenerateChart(1, 5);
        }

        //methods to create a default control
        protected void GenerateChart(int series, int points)
        {
            // Uses the chart type chosen in ChartProperties, with 3D and the legend on.
            GenerateChart(((ChartProperties)Properties).Type, series, points, true, true);
        }

        protected void GenerateChart(SeriesChartType type, int series, int points, bool enable3D, bool showLegend)
        {
            // Layout is suspended while series are added, so the chart isn't re-laid out for each
            // new series.
            chart1.SuspendLayout();

            for (int i = 0; i < series; i++)
                chart1.Series.Add(ChartExtension.GenerateSeries(type, 0, 100, points));

            //enable 3d
            chart1.ChartAreas[0].Area3DStyle.Enable3D = enable3D;

            // add the legend
            ChartExtension.ValidateLegend(chart1);
            // Legends[0] is indexed right after ValidateLegend, so a legend must exist by this
            // point; the same holds for Titles[0] in InitNewControl.
            chart1.Legends[0].Enabled = showLegend;

            // add the title
            ChartExtension.ValidateTitle(chart1);

            chart1.ResumeLayout();
        }

        //context menu
        protected override void InitializeContextMenu(ContextMenuStrip menuStrip)
        {
            base.InitializeContextMenu(menuStrip);

            //add a sub menu containing all types
            m_item = new ToolStripMenuItem();
            m_item.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.DataSpreadsheet");
            m_item.Font = new Font(m_item.Font, FontStyle.Bold);
            m_item.Click += new System.EventHandler(Item_Click);
            // Inserted at the top with a separator under it. Bold marks it as the same default
            // action that double-click and F2 trigger.
            menuStrip.Items.Insert(0, m_item);
            menuStrip.Items.Insert(1, new ToolStripSeparator());
        }

        #region Properties

        public override void InitNewControl()
        {
            base.InitNewControl();

            chart1.Titles[0].Text = Name;
        }

        public override void InitSimulation(ELDENIA.Arena.SimanDataProvider.RuntimeState state)
        {
            // Stored before the base call, because the base raises OnReplicationChanged and
            // subclasses may redraw labels there with the new start time.
            m_arenaStartDateTime = state.DateTimeOffset;

            // Calls OnReplicationChanged() which is overriden by derived classes.
            base.InitSimulation(state);
        }

        public bool DataLabelUseArenaDateTimeOffset
        {
            get { return m_dlUseArenaOffset; }
            set { m_dlUseArenaOffset = value; }
        }

        public double DataLabelDateTimeOffset
        {
            get { return m_dldtOffset; }
            set { m_dldtOffset = value; }
        }

        public CultureInfo DataLabelCulture
        {
            get { return m_dlCulture; }
            set { m_dlCulture = value; }
        }

        /// <summary>
        /// Any axis other than Y, including X2 and Y2, reads the X setting.
        /// </summary>
        public bool GetAxisUseArenaDateTimeOffset(AxisName axis)
        {
            if (axis == AxisName.Y)
            {
                return m_yUseArenaOffset;
            }
            else
            {
                return m_xUseArenaOffset;
            }
        }

        /// <summary>
        /// Only X and Y are stored; other axes are ignored here, while the getter maps them to X.
        /// </summary>
        public void SetAxisUseArenaDateTimeOffset(AxisName axis, bool value)
        {
            switch (axis)
            {
                case AxisName.X:
                    m_xUseArenaOffset = value;
                    break;

                case AxisName.Y:
                    m_yUseArenaOffset = value;
                    break;
            }
        }

        /// <summary>
        /// Same axis mapping as the flag accessors: reads fall back to X, and writes for other axes
        /// do nothing.
        /// </summary>
        public double GetAxisDateTimeOffset(AxisName axis)
        {
            if (axis == AxisName.Y)
            {
                return m_ydtOffset;
            }
            else
            {
                return m_xdtOffset;
            }
        }

        public void SetAxisDateTimeOffset(AxisName axis, double value)
        {
            switch (axis)
            {
                case AxisName.X:
                    m_xdtOffset = value;
                    break;

                case AxisName.Y:
                    m_ydtOffset = value;
                    break;
            }
        }

        /// <summary>
        /// Same mapping again for cultures; FormatNumberCore also picks the Y culture only for
        /// AxisName.Y.
        /// </summary>
        public CultureInfo GetAxisCulture(AxisName axis)
        {
            if (axis == AxisName.Y)
            {
                return m_yCulture;
            }
            else
            {
                return m_xCulture;
            }
        }

        public void SetAxisCulture(AxisName axis, CultureInfo value)
        {
            switch (axis)
            {
                case AxisName.X:
                    m_xCulture = value;
                    break;

                case AxisName.Y:
                    m_yCulture = value;
                    break;
            }
        }

        public override void UpdateState()
        {
            base.UpdateState();

            // m_item must already exist from InitializeContextMenu; the item is greyed out while
            // the layout is locked.
            m_item.Enabled = !this.LayoutPanel.Locked;
        }

        #endregion

        #region Events

        protected virtual void OnItemClick()
        {
            OpenDataEditor(null);
        }

        protected ExpressionAssistantTypeEditor OpenDataEditor(string selectedItemTag)
        {
            ExpressionAssistantTypeEditor editor = null;

            // Returns null when locked, so callers get no editor back.
            if (!this.LayoutPanel.Locked)
            {
                editor = new ExpressionAssistantTypeEditor();
                editor.EditValue(Properties, ((ChartProperties)Properties).ExpressionAssistant, selectedItemTag);
            }

            return editor;
        }

        //formats axis labels and data labels with the configured culture and date offset
        protected virtual string FormatNumberCore(object sender, double value, string format, ChartValueType valueType, string localizedValue, object senderTag, ChartElementType elementType)
        {
            // Starts from the chart's format, defaulting to "G", and from the chart's own
            // localizedValue, which is returned unchanged when no culture is chosen below.
            string numberFormat = string.IsNullOrWhiteSpace(format) ? "G" : format;
            CultureInfo culture = null;
            double dateTimeOffset = 0;

            switch (elementType)
            {
                case ChartElementType.AxisLabels:
                    if (sender is Axis)
                    {
                        Axis axis = (Axis)sender;
                        // Axis labels use the axis label format instead of the event's format;
                        // only AxisName.Y takes the Y settings, and every other axis takes the X
                        // settings.
                        numberFormat = axis.LabelStyle.Format;

                        if (axis.AxisName == AxisName.Y)
                        {
                            culture = m_yCulture;
                            dateTimeOffset = m_yUseArenaOffset ? m_arenaStartDateTime.ToOADate() : m_ydtOffset;
                        }
                        else
                        {
                            culture = m_xCulture;
                            dateTimeOffset = m_xUseArenaOffset ? m_arenaStartDateTime.ToOADate() : m_xdtOffset;
                        }
                    }
                    break;

                case ChartElementType.DataPoint:
                    // Data-point labels always use the first series' label format and the
                    // data-label settings, whichever series raised the event.
                    numberFormat = chart1.Series[0].LabelFormat;
                    culture = m_dlCulture;
                    dateTimeOffset = m_dlUseArenaOffset ? m_arenaStartDateTime.ToOADate() : m_dldtOffset;
                    break;
            }

            // Other element types and non-Axis senders leave culture null, so the chart's text is
            // kept.
            if (culture != null)
            {
                // A format that throws, for example one that doesn't suit the value type, is
                // swallowed and the chart's own text is returned.
                try
                {
                    switch (valueType)
                    {
                        case ChartValueType.DateTime:
                        case ChartValueType.Date:
                        case ChartValueType.Time:
                        case ChartValueType.DateTimeOffset:
                            // For example, a value of 0.25 with offset 0 and format "HH:mm"
                            // becomes the OA date 0.25 and prints 06:00.
                            localizedValue = string.Format(culture, "{0:" + numberFormat + "}", DateTime.FromOADate(value + dateTimeOffset));
                            break;

                        default:
                            object formattedValue = value;

                            // Standard "D" formatting accepts integers only, so the double is
                            // truncated first: 12.7 with "D3" prints 012.
                            if (numberFormat.StartsWith("D", StringComparison.CurrentCultureIgnoreCase))
                            {
                                formattedValue = (long)value;
                            }

                            localizedValue = string.Format(culture, "{0:" + numberFormat + "}", formattedValue);
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }

            return localizedValue;
        }

        private void chart1_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicking the chart selects the dashboard control, since the chart fills it.
            Select();
        }

        private void chart1_DoubleClick(object sender, EventArgs e)
        {
            OnItemClick();
        }

        private void chart1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F2)
            {
                OnItemClick();
                // Marked handled so the F2 key isn't processed further.
                e.Handled = true;
            }
        }

        private void Item_Click(object sender, EventArgs e)
        {
            OnItemClick();
        }

        private void chart1_FormatNumber(object sender, FormatNumberEventArgs e)
        {
            // The virtual FormatNumberCore lets subclasses change label text; its result replaces
            // the chart's own.
            e.LocalizedValue = FormatNumberCore(sender, e.Value, e.Format, e.ValueType, e.LocalizedValue, e.SenderTag, e.ElementType);
        }

        #endregion

        #region Navigation

        /// <summary>
        /// Parent Service that this service depends on
        /// </summary>
        public INavigationService ParentService
        {
            get
            {
                // Null when the parent form doesn't implement INavigationService.
                return ParentForm as INavigationService;
            }
        }

        /// <summary>
        /// Priority level of this navigation service
        /// </summary>
        public NavigationServicePriority Priority
        {
            get { return NavigationServicePriority.Low; }
        }

        /// <summary>
        /// Navigate to the given object and return whether current element can handle the navigation
        /// </summary>
        /// <param name="navigationInfo">navigation information</param>
        /// <returns>bool value indicating whether current element can handle the navigation</returns>
        public virtual bool NavigateObject(NavigationInfo navigationInfo)
        {
            bool retval = false;

            try
            {
                // A PropertyGridMemberName attribute with a value opens the data editor with that
                // item preselected; otherwise the default action runs.
                NavigationAttribute navigationAttribute = navigationInfo.NavigationPath.NavigationAttributes[NavigationAttributeType.PropertyGridMemberName];

                if (navigationAttribute != null && !string.IsNullOrEmpty(navigationAttribute.Value))
                {
                    OpenDataEditor(navigationAttribute.Value);
                }
                else
                {
                    OnItemClick();
                }

                // True once either path returns, including when a locked layout means no editor
                // opened; only an exception gives false, after it is reported.
                retval = true;
            }
            catch (Exception ex)
            {
                CReports.ReportError(ex);
            }

            return retval;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.SuspendLayout();
            // 
            // chartArea1
            // 
            chartArea1.Name = "ChartArea1";
            this.chart1.ChartAreas.Add(chartArea1);
            this.chart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chart1.Location = new System.Drawing.Point(0, 0);
            this.chart1.Name = "chart1";
            this.chart1.Size = new System.Drawing.Size(221, 168);
            this.chart1.SuppressExceptions = true;
            this.chart1.TabIndex = 0;
            this.chart1.Text = "chart1";
            // 
            // MSChartControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chart1);
            this.Name = "";
            this.Size = new System.Drawing.Size(221, 168);
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Created in InitializeComponent; subclasses configure it directly.
        /// </summary>
        public Chart chart1;

        #endregion
    }
}
