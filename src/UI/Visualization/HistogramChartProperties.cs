/*
 * Property-grid model for the histogram dashboard control. Each public setter records a do/undo
 * pair in the action history; both actions look up the control again from the root path captured
 * at set time and apply the change through a protected Set helper, which ConvertFromCore and
 * InitDefaults also call directly. The bound helpers reject any lower and upper bound pair whose
 * difference is not positive. Column count and exterior columns change the number of points in the
 * histogram series, and undo for those two restores a full snapshot of the control properties
 * instead of replaying the old value. Several inherited legend and chart settings are marked not
 * browsable.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.Arena.SimanDataProvider;

namespace ELDENIA.Arena.UI.Visualization
{
    [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.HistogramChartProperties")]
    public class HistogramChartProperties : ChartProperties
    {
        /// <summary>
        /// The base is always built as a column chart; ChartType is hidden from the grid further
        /// down.
        /// </summary>
        public HistogramChartProperties(DashboardControl parent)
            : base(parent, SeriesChartType.Column)
        {
        }

        public override bool CanConvertFrom(LayoutControlProperties properties)
        {
            // Conversion is accepted only from another histogram's properties.
            return properties is HistogramChartProperties;
        }

        protected override void ConvertFromCore(LayoutControlProperties properties)
        {
            base.ConvertFromCore(properties);
            HistogramChartProperties histogramProperties = properties as HistogramChartProperties;

            if (histogramProperties != null)
            {
                SetExpression((HistogramChartControl)Parent, histogramProperties.Expression);
                // The bound setters check against the bound currently on this control, so the
                // copy order is chosen to let each copied bound pass its check.
                if (histogramProperties.Minimum >= ((HistogramChartControl)Parent).Maximum)
                {
                    SetMaximum((HistogramChartControl)Parent, histogramProperties.Maximum);
                    SetMinimum((HistogramChartControl)Parent, histogramProperties.Minimum);
                }
                else
                {
                    SetMinimum((HistogramChartControl)Parent, histogramProperties.Minimum);
                    SetMaximum((HistogramChartControl)Parent, histogramProperties.Maximum);
                }
                // Columns are sized under this control's current exterior setting first;
                // SetShowExteriorColumns then only adds or removes the two edge points, so the
                // interior count copied here survives.
                SetNumberOfColumns((HistogramChartControl)Parent, histogramProperties.NumberOfColumns);
                SetShowExteriorColumns((HistogramChartControl)Parent, histogramProperties.ShowExteriorColumns);
                SetFillColor((HistogramChartControl)Parent, histogramProperties.FillColor);
            }
        }

        public override void InitDefaults()
        {
            base.InitDefaults();
            // A new histogram gets one interior column on top of the base defaults.
            SetNumberOfColumns((HistogramChartControl)Parent, 1);
        }

        #region "Virtual Properties"

        /// <summary>
        /// The overrides in this region only change grid attributes and the axis and label objects
        /// handed to the base; their getters and setters pass straight to the base.
        /// </summary>
        [Browsable(false)]
        public override Expressions ExpressionAssistant
        {
            get
            {
                return base.ExpressionAssistant;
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
        public override System.Drawing.Color LegendBackColor
        {
            get
            {
                return base.LegendBackColor;
            }
            set
            {
                base.LegendBackColor = value;
            }
        }

        [Browsable(false)]
        public override ChartDashStyle LegendBorder
        {
            get
            {
                return base.LegendBorder;
            }
            set
            {
                base.LegendBorder = value;
            }
        }

        [Browsable(false)]
        public override System.Drawing.Color LegendBorderColor
        {
            get
            {
                return base.LegendBorderColor;
            }
            set
            {
                base.LegendBorderColor = value;
            }
        }

        [Browsable(false)]
        public override int LegendBorderWidth
        {
            get
            {
                return base.LegendBorderWidth;
            }
            set
            {
                base.LegendBorderWidth = value;
            }
        }

        [Browsable(false)]
        public override System.Drawing.Color LegendColor
        {
            get
            {
                return base.LegendColor;
            }
            set
            {
                base.LegendColor = value;
            }
        }

        [Browsable(false)]
        public override PGWStruct LegendDashboardFont
        {
            get
            {
                return base.LegendDashboardFont;
            }
        }

        [Browsable(false)]
        public override ElementPosition LegendPosition
        {
            get
            {
                return base.LegendPosition;
            }
            set
            {
                base.LegendPosition = value;
            }
        }

        [TypeConverterItems(new object[] { "Title", "TitleOrientation", "Display", "ShowGridLines", "Interval" })]
        public override PGWStruct XAxis
        {
            get
            {
                return base.XAxis;
            }
            // Assignments to XAxis are discarded; the getter still returns the base value.
            set
            {
            }
        }

        [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.HistogramChartPropertiesXAxis")]
        class HistogramChartPropertiesXAxis : ChartPropertiesAxis
        {
            public HistogramChartPropertiesXAxis(ChartProperties parent)
                : base(parent, (Chart chart) => chart.ChartAreas[0].AxisX)
            {
            }

            [TypeConverterItems(new object[] { 0d, 1d })]
            [Browsable(true)]
            public override double Interval 
            {
                get
                {
                    return base.Interval;
                }
                set
                {
                    base.Interval = value;
                }
            }
        }

        protected override ChartPropertiesAxis CreateXAxis()
        {
            return new HistogramChartPropertiesXAxis(this);
        }

        public override string HelpTopic
        {
            get
            {
                return "Dashboard_Controls_-_Histogram.htm";
            }
        }

        [TypeConverterItems(new object[] { "Title", "TitleOrientation", "Display", "GridLines" })]
        public override PGWStruct YAxis
        {
            get
            {
                return base.YAxis;
            }
        }

        [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.HistogramDataLabelsFormatting")]
        class HistogramDataLabelsFormatting : DataLabelsFormatting
        {
            public HistogramDataLabelsFormatting(ChartProperties context)
                : base(context)
            {
            }

            [TypeConverterItems(new object[] { FormatEnum.Number, FormatEnum.Auto, FormatEnum.Scientific})]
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

        protected override DataLabelsFormatting CreateDataLabelsFormat()
        {
            return new HistogramDataLabelsFormatting(this);
        }
        #endregion

        /// <summary>
        /// Grid-facing entry for the expression. Choosing the placeholder text opens the expression
        /// editor instead of storing it; the editor's result then arrives through Expression, so
        /// the placeholder itself is never saved.
        /// </summary>
        [TypeConverter(typeof(ExpressionConverter))]
        [Category("CatBasic")]
        public string ExpressionBuilder
        {
            get
            {
                return Expression;
            }
            set
            {
                if (value == "<Build Expression...>")
                {
                    ((HistogramChartControl)Parent).BuildExpression();
                    return;
                }

                Expression = value;
            }
        }

        /// <summary>
        /// Hidden from the grid; it holds the real value and records each change in the history.
        /// </summary>
        [Editor(typeof(ExpressionEditor), typeof(UITypeEditor))]
        [Browsable(false)]
        [Category("CatBasic")]
        public string Expression
        {
            get
            {
                return ((HistogramChartControl)Parent).Expression;
            }
            set
            {
                // The old value is captured before DoAction so the undo action can write it back.
                string oldVal = Expression;
                ActionHistoryPath path = GetRootPath();

                // Both actions resolve the control from the root path each time they run rather
                // than holding the current instance.
                History.DoAction(s =>
                {
                    HistogramChartControl ctrl = (HistogramChartControl)GetContextByRootPath(path);
                    SetExpression(ctrl, value);
                    ctrl.Properties.Refresh();
                    return true;
                },
                s =>
                {
                    HistogramChartControl ctrl = (HistogramChartControl)GetContextByRootPath(path);
                    SetExpression(ctrl, oldVal);
                    ctrl.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetExpression(HistogramChartControl ctrl, string value)
        {
            ctrl.Expression = value;
        }

        [Category("CatBasic")]
        public double Minimum
        {
            get
            {
                return ((HistogramChartControl)Parent).Minimum;
            }
            set
            {
                double oldVal = Minimum;
                ActionHistoryPath path = GetRootPath();

                History.DoAction(s =>
                {
                    HistogramChartControl ctrl = (HistogramChartControl)GetContextByRootPath(path);
                    SetMinimum(ctrl, value);
                    ctrl.Properties.Refresh();
                    return true;
                },
                s =>
                {
                    HistogramChartControl ctrl = (HistogramChartControl)GetContextByRootPath(path);
                    SetMinimum(ctrl, oldVal);
                    ctrl.Properties.Refresh();
                    return true;
                });
            }
        }

        /// <summary>
        /// The new lower bound must leave a positive width below the current Maximum: with Maximum
        /// 10, 9.5 is accepted while 10 or 12 throws before the control changes.
        /// </summary>
        protected void SetMinimum(HistogramChartControl ctrl, double value)
        {
            if (ctrl.Maximum - value <= 0)
            {
                throw new ArgumentOutOfRangeException("value", "Difference between Upper Bound and Lower Bound must be greater than zero.");
            }

            ctrl.Minimum = value;
        }

        [Category("CatBasic")]
        public double Maximum
        {
            get
            {
                return ((HistogramChartControl)Parent).Maximum;
            }
            set
            {
                double oldVal = Maximum;
                ActionHistoryPath path = GetRootPath();

                History.DoAction(s =>
                {
                    HistogramChartControl ctrl = (HistogramChartControl)GetContextByRootPath(path);
                    SetMaximum(ctrl, value);
                    ctrl.Properties.Refresh();
                    return true;
                },
                s =>
                {
                    HistogramChartControl ctrl = (HistogramChartControl)GetContextByRootPath(path);
                    SetMaximum(ctrl, oldVal);
                    ctrl.Properties.Refresh();
                    return true;
                });
            }
        }

        /// <summary>
        /// Mirror of SetMinimum: the new upper bound must exceed the current Minimum, so with
        /// Minimum 0 a value of 0 throws.
        /// </summary>
        protected void SetMaximum(HistogramChartControl ctrl, double value)
        {
            if (value - ctrl.Minimum <= 0)
            {
                throw new ArgumentOutOfRangeException("value", "Difference between Upper Bound and Lower Bound must be greater than zero.");
            }

            ctrl.Maximum = value;
        }

        /// <summary>
        /// Counts interior columns only; the two exterior points are not included.
        /// </summary>
        [Category("CatBasic")]
        public int NumberOfColumns
        {
            get
            {
                return GetNumberOfColumns((HistogramChartControl)Parent);
            }
            set
            {
                // Undo restores this whole snapshot, because the change adds or removes points,
                // rather than resizing back to the old count.
                string oldState = GetControlProperties();
                ActionHistoryPath path = GetRootPath();

                History.DoAction(s =>
                {
                    HistogramChartControl ctrl = (HistogramChartControl)GetContextByRootPath(path);
                    SetNumberOfColumns(ctrl, value);
                    ctrl.Properties.Refresh();
                    return true;
                },
                s =>
                {
                    HistogramChartControl ctrl = (HistogramChartControl)GetContextByRootPath(path);
                    ctrl.Properties.SetControlProperties(oldState);
                    ctrl.Properties.Refresh();
                    return true;
                });
            }
        }

        /// <summary>
        /// Example: 7 points with exterior columns shown gives 5. The exterior flag is read from
        /// this object's Parent, not from ctrl; they are the same control when called from the
        /// getter.
        /// </summary>
        protected int GetNumberOfColumns(HistogramChartControl ctrl)
        {
            int n = ctrl.HistogramSeries.Points.Count;

            if (ShowExteriorColumns)
            {
                n -= 2;
            }

            return n;
        }

        /// <summary>
        /// Resizes the series to value interior points plus two exterior points when those are
        /// shown, keeping the exterior points at both ends. The control's bucket list is not
        /// rebuilt here; that happens in its InitHistogram.
        /// </summary>
        protected void SetNumberOfColumns(HistogramChartControl ctrl, int value)
        {
            // Zero or negative counts are rejected before any point changes.
            if (value < 1)
            {
                throw new ArgumentOutOfRangeException("value", "Value must be greater than zero.");
            }

            int count = ctrl.HistogramSeries.Points.Count;
            int newCount = value + (ShowExteriorColumns ? 2 : 0);

            if (newCount > count)
            {
                DataPoint[] points = ctrl.chart1.GeneratePoints(newCount - count);
                // With exterior columns the last point is the upper exterior, so new points go
                // just before it; otherwise they are appended. Example: 3 interior columns with
                // exteriors (5 points) raised to 5 gives 7 points, two inserted at index 4,
                // pushing the upper exterior to index 6.
                int index = ShowExteriorColumns ? count - 1 : count;

                foreach (DataPoint p in points)
                {
                    ctrl.HistogramSeries.Points.Insert(index, p);
                }
            }
            else if (newCount < count)
            {
                // Removal starts at the last interior point and walks backward so the exterior
                // points stay: 7 points with exteriors lowered to 3 columns removes indices 5 and
                // then 4.
                int index = ShowExteriorColumns ? count - 2 : count - 1;

                for (int i = 0; i < (count - newCount); i++)
                {
                    ctrl.HistogramSeries.Points.RemoveAt(index - i);
                }
            }

            ctrl.chart1.RefreshChart();
        }

        [Category("CatBasic")]
        public bool ShowExteriorColumns
        {
            get
            {
                return ((HistogramChartControl)Parent).ShowExteriorColumns;
            }
            set
            {
                // Toggling adds or removes points, so undo restores the full snapshot taken here,
                // as NumberOfColumns does.
                string oldState = GetControlProperties();
                ActionHistoryPath path = GetRootPath();

                History.DoAction(s =>
                {
                    HistogramChartControl ctrl = (HistogramChartControl)GetContextByRootPath(path);
                    SetShowExteriorColumns(ctrl, value);
                    ctrl.Properties.Refresh();
                    return true;
                },
                s =>
                {
                    HistogramChartControl ctrl = (HistogramChartControl)GetContextByRootPath(path);
                    ctrl.Properties.SetControlProperties(oldState);
                    ctrl.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetShowExteriorColumns(HistogramChartControl ctrl, bool value)
        {
            // Nothing happens if the flag already matches, so the two edge points are never added
            // or removed twice.
            if (ctrl.ShowExteriorColumns != value)
            {
                ctrl.ShowExteriorColumns = value;
    
                if (value)
                {
                    // One new point goes first and one last, around the unchanged interior points.
                    DataPoint[] points = ctrl.chart1.GeneratePoints(2);
                    ctrl.HistogramSeries.Points.Insert(0, points[0]);
                    ctrl.HistogramSeries.Points.Add(points[1]);
                }
                else
                {
                    // Removes the first point, then whichever point is last after that removal.
                    ctrl.HistogramSeries.Points.RemoveAt(0);
                    ctrl.HistogramSeries.Points.RemoveAt(ctrl.HistogramSeries.Points.Count - 1);
                }
            }
        }

        /// <summary>
        /// The fill color is the color of the histogram series itself; undo writes back the color
        /// read before the change.
        /// </summary>
        [Category("CatDesign")]
        public Color FillColor
        {
            get
            {
                return ((HistogramChartControl)Parent).HistogramSeries.Color;
            }
            set
            {
                Color oldVal = FillColor;
                ActionHistoryPath path = GetRootPath();

                History.DoAction(s =>
                {
                    HistogramChartControl ctrl = (HistogramChartControl)GetContextByRootPath(path);
                    SetFillColor(ctrl, value);
                    ctrl.Properties.Refresh();
                    return true;
                },
                s =>
                {
                    HistogramChartControl ctrl = (HistogramChartControl)GetContextByRootPath(path);
                    SetFillColor(ctrl, oldVal);
                    ctrl.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetFillColor(HistogramChartControl ctrl, Color value)
        {
            ctrl.HistogramSeries.Color = value;
        }
    }
}
