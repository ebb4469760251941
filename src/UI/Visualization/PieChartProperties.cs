/*
 * Adapts the shared series-chart properties to a pie chart. It hides the axis, series and
 * chart-type entries from the property grid, and shows the points through a collection editor. It
 * also shows the label style, stored as the series custom property "PieLabelStyle" and changed
 * through undoable history actions. `ChartTypeEditor` paints a preview image for a chart-type
 * value, taken from the charting library's design resources. `DataPointCollectionEditor` opens the
 * data-point dialog for the `Points` list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.DataVisualization.Charting;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.Arena.UI.Visualization
{
    [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.PieChartProperties")]
    public class PieChartProperties : SeriesChartProperties
    {
        public PieChartProperties(DashboardControl parent)
            : base(parent, SeriesChartType.Pie)
        {

        }

        /// <summary>
        /// The pie is always read from the first series of the control.
        /// </summary>
        protected Series PieSeries
        {
            get { return m_control.Series[0]; }
        }

        public override bool CanConvertFrom(LayoutControlProperties properties)
        {
            return properties is PieChartProperties;
        }

        /// <summary>
        /// After the base conversion, it copies the label style and each point's "Exploded" custom
        /// property by index. The loop runs over this chart's point count and reads the source
        /// point at the same index.
        /// </summary>
        protected override void ConvertFromCore(LayoutControlProperties properties)
        {
            base.ConvertFromCore(properties);

            PieChartProperties pieProperties = properties as PieChartProperties;
            if (pieProperties != null)
            {
                SetStyle(PieSeries, pieProperties.Style);
                for (int i = 0; i < PieSeries.Points.Count; i++)
                {
                    PieSeries.Points[i].SetCustomProperty("Exploded", pieProperties.PieSeries.Points[i].GetCustomProperty("Exploded"));
                }
            }
        }

        public override void InitDefaults()
        {
            base.InitDefaults();
            // A new pie chart starts with labels drawn inside the slices.
            SetStyle(PieSeries, PieLabelStyle.Inside);
        }

        #region UI properties

        /// <summary>
        /// This override and the ones below keep the base behaviour but hide these entries from the
        /// property grid.
        /// </summary>
        [Browsable(false)]
        public override SeriesCollection Series
        {
            get
            {
                return base.Series;
            }
        }

        [Browsable(false)]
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
        public override PGWStruct XAxis
        {
            get
            {
                return base.XAxis;
            }
        }
        [Browsable(false)]
        public override string[] XAxisLabels
        {
            get { return base.XAxisLabels; }
            set { base.XAxisLabels = value; }
        }
        [Browsable(false)]
        public override PGWStruct YAxis
        {
            get
            {
                return base.YAxis;
            }
        }
        
        /// <summary>
        /// Supplies the pie variant, which narrows the label formats offered.
        /// </summary>
        protected override DataLabelsFormatting CreateDataLabelsFormat()
        {
            return new PieDataLabelsFormatting(this);
        }
        #endregion

        public override string HelpTopic
        {
            get { return "Dashboard_Controls_-_Pie.htm"; }
        }


        #region UI properties

        [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.PieDataLabelsFormatting")]
        private class PieDataLabelsFormatting : DataLabelsFormatting
        {
            public PieDataLabelsFormatting(ChartProperties parent)
                : base(parent)
            { }

            /// <summary>
            /// Limits the format drop-down to these five values.
            /// </summary>
            [TypeConverterItems(new object[] {FormatEnum.Number, FormatEnum.Auto, FormatEnum.Currency, 
            FormatEnum.Percentage, FormatEnum.Scientific})]
            public override FormatEnum Format
            {
                get { return base.Format; }
                set { base.Format = value; }
            }
        }

        [Editor(typeof(DataPointCollectionEditor), typeof(UITypeEditor))]
        [Category("CatBasic")]
        public DataPointCollection Points { get { return PieSeries.Points; } }

        [Category("CatDataLabels")]
        public PieLabelStyle Style
        {
            get
            {
                // A missing or empty custom property reads as `Disabled`; otherwise the stored
                // enum name is parsed back.
                if (!string.IsNullOrEmpty(PieSeries.GetCustomProperty("PieLabelStyle")))
                {
                    return (PieLabelStyle)Enum.Parse(typeof(PieLabelStyle), PieSeries.GetCustomProperty("PieLabelStyle"));
                }
                return PieLabelStyle.Disabled;
            }
            set
            {
                // The old value and the root path are captured before the action. Do and undo each
                // find the control again through the path instead of keeping this instance, then
                // apply the style, refresh the chart and the grid, and report success.
                PieLabelStyle oldVal = Style;
                ActionHistoryPath path = GetRootPath();
                History.DoAction(
                    s =>
                    {
                        MSChartControl ctrl = (MSChartControl)GetContextByRootPath(path, null);
                        PieChartProperties props = (PieChartProperties)ctrl.Properties;
                        SetStyle(props.PieSeries, value);
                        ctrl.chart1.RefreshChart();
                        props.Refresh();
                        return true;
                    },
                    s =>
                    {
                        MSChartControl ctrl = (MSChartControl)GetContextByRootPath(path, null);
                        PieChartProperties props = (PieChartProperties)ctrl.Properties;
                        SetStyle(props.PieSeries, oldVal);
                        ctrl.chart1.RefreshChart();
                        props.Refresh();
                        return true;
                    }
                );
            }
        }

        /// <summary>
        /// Switches value labels on, stores the style name, and deletes any "LabelStyle" custom
        /// property from the series.
        /// </summary>
        protected void SetStyle(Series chartSeries, PieLabelStyle value)
        {
            chartSeries.IsValueShownAsLabel = true;
            chartSeries.SetCustomProperty("PieLabelStyle", value.ToString());
            chartSeries.DeleteCustomProperty("LabelStyle");
        }

    }
    #endregion

    #region ChartTypeEditor
    public class ChartTypeEditor : UITypeEditor
    {
        /// <summary>
        /// Returning true makes the property grid reserve a preview box, which `PaintValue` fills.
        /// </summary>
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Looks up `"&lt;name&gt;ChartType"` in the charting assembly's
        /// `"&lt;namespace&gt;.Design"` resources. For example, `StackedBar100` becomes
        /// "100%StackedBarChartType" and `Column` becomes "ColumnChartType". Returns null when no
        /// name is found.
        /// </summary>
        public static System.Drawing.Image GetChartPreviewImage(SeriesChartType type)
        {
            string typeName = GetChartTypeName(type);
            if (!string.IsNullOrEmpty(typeName))
            {
                System.Resources.ResourceManager manager =
                    new System.Resources.ResourceManager(typeof(System.Windows.Forms.DataVisualization.Charting.Chart).
                        Namespace + ".Design", typeof(System.Windows.Forms.DataVisualization.Charting.Chart).Assembly);
                if (manager != null)
                {
                    return (System.Drawing.Image)manager.GetObject(typeName + "ChartType");
                }
            }
            return null;
        }

        /// <summary>
        /// The three 100%-stacked types get names beginning with "100%"; every other type uses its
        /// enum name.
        /// </summary>
        protected static string GetChartTypeName(SeriesChartType type)
        {
            switch (type)
            {
                case SeriesChartType.StackedArea100:
                    return "100%StackedArea";
                case SeriesChartType.StackedBar100:
                    return "100%StackedBar";
                case SeriesChartType.StackedColumn100:
                    return "100%StackedColumn";
                default:
                    return Enum.GetName(typeof(SeriesChartType), type);
            }
        }

        /// <summary>
        /// Draws only for `SeriesChartType` values that have a preview image, scaled into
        /// `e.Bounds`; other values leave the box empty.
        /// </summary>
        public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
        {
            if (e.Value is SeriesChartType)
            {
                System.Drawing.Image img = GetChartPreviewImage((SeriesChartType)e.Value);

                if (img != null)
                {
                    e.Graphics.DrawImage(img, e.Bounds);
                }
            }

        }
    }
    #endregion

    #region DataPointsCollectionEditor
    class DataPointCollectionEditor : HistorySnapshotUITypeEditor
    {
        protected override IUITypeEditorDlg GetUITypeEditorDlgInstance(IPropertyEditor propEditor, object value)
        {
            // The edited value is cast to `IList<DataPoint>`, so the dialog works on the series'
            // own point list.
            return new DataPointCollectionEditorDlg(propEditor, (IList<DataPoint>)value);
        }
    }
    #endregion
}
