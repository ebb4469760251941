/*
 * Property-grid model for the plot dashboard control, a line-type series chart. It adds an
 * undoable EnableZoom setting, persists it as an extra XML element after the base's custom
 * properties, and hides it from the grid while 3D style is on. Nested axis classes limit the chart
 * type, X axis format and Y axis display choices, and several inherited data label and axis label
 * settings are marked not browsable.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.Arena.UI.Visualization
{
    [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.PlotChartProperties")]
    public class PlotChartProperties : SeriesChartProperties
    {
        public PlotChartProperties(DashboardControl parent)
            : base(parent, SeriesChartType.Line)
        {
        }

        /// <summary>
        /// The grid's default chart type is FastLine, although the base is built with Line.
        /// </summary>
        public override SeriesChartType DefaultUIType
        {
            get
            {
                return SeriesChartType.FastLine;
            }
        }

        public override void InitDefaults()
        {
            // New plots start their X axis at 0.
            m_control.ChartAreas[0].AxisX.Minimum = 0;
        }

        public override bool CanConvertFrom(LayoutControlProperties properties)
        {
            // Any series chart can convert to a plot except a pie chart.
            return (properties is SeriesChartProperties && !(((SeriesChartProperties)properties).Type == SeriesChartType.Pie));
        }

        protected override void ConvertFromCore(LayoutControlProperties properties)
        {
            base.ConvertFromCore(properties);
            PlotChartProperties plotProperties = properties as PlotChartProperties;

            // Zoom is copied only from another plot; other series charts leave this control's
            // current zoom setting in place.
            if (plotProperties != null)
            {
                SetEnableZoom((MSPlotChartControl)Parent, plotProperties.EnableZoom);
            }
        }

        /// <summary>
        /// Must read in the order WriteCustomProperties writes: base elements first, then
        /// EnableZoom, since XmlReader.ReadElementString throws if the next element has another
        /// name. Properties are refreshed before EnableZoom is read, so the hide flag reflects the
        /// 3D setting just loaded. Text that bool.TryParse rejects leaves zoom as it was.
        /// </summary>
        protected override void ReadCustomProperties(XmlReader reader)
        {
            base.ReadCustomProperties(reader);
            RefreshProperties();
            bool enableZoom;

            if (bool.TryParse(reader.ReadElementString("EnableZoom"), out enableZoom))
            {
                SetEnableZoom((MSPlotChartControl)Parent, enableZoom);
            }
        }

        protected override void WriteCustomProperties(XmlWriter writer)
        {
            base.WriteCustomProperties(writer);
            // bool.ToString writes True or False, which bool.TryParse reads back.
            writer.WriteElementString("EnableZoom", this.EnableZoom.ToString());
        }

        protected override void RefreshProperties()
        {
            // The hide flag is updated only while the chart control exists and is not disposed;
            // base.RefreshProperties runs either way.
            if (m_control != null && !m_control.IsDisposed)
            {
                if (Enable3DStyle == true)
                    this.PropertyDescriptors["EnableZoom"].HideFlag = true;
                else
                    this.PropertyDescriptors["EnableZoom"].HideFlag = false;
            }
            base.RefreshProperties();
        }

        [Category("CatAxes")]
        public bool EnableZoom
        {
            get
            {
                return ((MSPlotChartControl)Parent).EnableZoom;
            }
            set
            {
                // The old value is captured for undo; both actions resolve the control from the
                // root path when they run.
                bool oldVal = EnableZoom;
                ActionHistoryPath path = GetRootPath();

                History.DoAction(s =>
                {
                    MSPlotChartControl ctrl = (MSPlotChartControl)GetContextByRootPath(path);
                    SetEnableZoom(ctrl, value);
                    ctrl.Properties.Refresh();
                    return true;
                },
                s =>
                {
                    MSPlotChartControl ctrl = (MSPlotChartControl)GetContextByRootPath(path);
                    SetEnableZoom(ctrl, oldVal);
                    ctrl.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetEnableZoom(MSPlotChartControl ctrl, bool value)
        {
            ctrl.EnableZoom = value;
        }

        /// <summary>
        /// Data label settings are hidden from the grid for plots.
        /// </summary>
        [Browsable(false)]
        public override System.Drawing.Color DataLabelsColor
        {
            get
            {
                return base.DataLabelsColor;
            }
            set
            {
                base.DataLabelsColor = value;
            }
        }

        [Browsable(false)]
        public override PGWStruct DataLabelsDashboardFont
        {
            get
            {
                return base.DataLabelsDashboardFont;
            }
        }

        [Browsable(false)]
        public override PGWStruct DataLabelsFormat
        {
            get
            {
                return base.DataLabelsFormat;
            }
        }

        /// <summary>
        /// Chart type choices are listed as the four line kinds only.
        /// </summary>
        [TypeConverterItems(new object[] { SeriesChartType.Line, SeriesChartType.Spline, SeriesChartType.StepLine, SeriesChartType.FastLine })]
        public override SeriesChartType ChartType
        {
            get
            {
                return base.ChartType;
            }
            set
            {
                base.ChartType = value;
            }
        }

        [Browsable(false)]
        public override string[] XAxisLabels
        {
            get
            {
                return base.XAxisLabels;
            }
            set
            {
                base.XAxisLabels = value;
            }
        }

        public override string HelpTopic
        {
            get
            {
                return "Dashboard_Controls_-_Plot.htm";
            }
        }

        [TypeConverterItems(new object[] { "Title", "TitleOrientation", "Scale", "GridLines", "Interval", "Format" })]
        public override PGWStruct XAxis
        {
            get
            {
                return base.XAxis;
            }
        }

        [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.PlotChartPropertiesXAxis")]
        class PlotChartPropertiesXAxis : ChartPropertiesAxis
        {
            public PlotChartPropertiesXAxis(ChartProperties parent)
                : base(parent, (Chart chart) => chart.ChartAreas[0].AxisX)
            {
            }

            [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.PlotChartPropertiesAxisFormatting")]
            class PlotChartPropertiesXAxisFormatting : ChartPropertiesAxisFormatting
            {
                public PlotChartPropertiesXAxisFormatting(ChartPropertiesAxis parent)
                    : base(parent)
                {
                }

                [TypeConverterItems(new object[] { FormatEnum.Number, FormatEnum.Auto, FormatEnum.Scientific, FormatEnum.DateTime })]
                public override FormatEnum Format
                {
                    get
                    {
                        return base.Format;
                    }
                    set
                    {
                        base.Format = value;
                    }
                }
            }

            protected override ChartPropertiesAxisFormatting CreateAxisFormatting()
            {
                return new PlotChartPropertiesXAxisFormatting(this);
            }
        }

        protected override ChartPropertiesAxis CreateXAxis()
        {
            return new PlotChartPropertiesXAxis(this);
        }

        protected override ChartPropertiesAxis CreateYAxis()
        {
            return new PlotChartPropertiesYAxis(this);
        }
             
        /// <summary>
        /// Y axis read from the first chart area; Display lists Labels, NoLabels and None.
        /// </summary>
        class PlotChartPropertiesYAxis : ChartPropertiesAxis
        {
            public PlotChartPropertiesYAxis(ChartProperties parent)
                : base(parent, (Chart chart) => chart.ChartAreas[0].AxisY)
            {
            }

            [TypeConverterItems(new object[] { AxisDisplay.Labels, AxisDisplay.NoLabels, AxisDisplay.None })]
            public override AxisDisplay Display
            {
                get
                {
                    return base.Display;
                }
                set
                {
                    base.Display = value;
                }
            }

            [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.PlotChartPropertiesAxisFormatting")]
            class PlotChartPropertiesYAxisFormatting : ChartPropertiesAxisFormatting
            {
                public PlotChartPropertiesYAxisFormatting(ChartPropertiesAxis parent)
                    : base(parent)
                {
                }
            }

            protected override ChartPropertiesAxisFormatting CreateAxisFormatting()
            {
                return new PlotChartPropertiesYAxisFormatting(this);
            }
        }
    }
}
