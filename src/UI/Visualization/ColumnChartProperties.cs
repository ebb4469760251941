/*
 * Property set for column charts and, through the protected constructor that takes a starting
 * chart type, the base for bar charts; the public constructor starts as Column. ChartType is
 * overridden only to attach the list of chart types offered here. CreateXAxis supplies a nested
 * axis class that is bound to the chart's first area, shows Interval and hides Format.
 */
using System.ComponentModel;
using System.Windows.Forms.DataVisualization.Charting;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.Arena.UI.Visualization
{
	public class ColumnChartProperties : SeriesChartProperties
	{
		public ColumnChartProperties(DashboardControl parent)
			: this(parent, SeriesChartType.Column)
		{ }

        protected ColumnChartProperties(DashboardControl parent, SeriesChartType type)
			: base(parent, type)
		{ }

        [TypeConverterItems(SeriesChartType.Point, SeriesChartType.Bubble, SeriesChartType.Line, SeriesChartType.Spline, SeriesChartType.StepLine, SeriesChartType.Column, SeriesChartType.StackedColumn, SeriesChartType.StackedColumn100, SeriesChartType.Area, SeriesChartType.SplineArea, SeriesChartType.StackedArea, SeriesChartType.StackedArea100)]
        public override SeriesChartType ChartType
        {
            get { return base.ChartType; }
            set { base.ChartType = value; }
        }

		#region Axis Subclasses

        protected override ChartPropertiesAxis CreateXAxis()
        {
            return new ColumnChartPropertiesXAxis(this);
        }

        public override string HelpTopic
        {
            get
            {
                return @"Dashboard_Controls_-_Column.htm";
            }
        }

        [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.ColumnChartPropertiesXAxis")]
        private class ColumnChartPropertiesXAxis : ChartPropertiesAxis
        {
            /// <summary>
            /// The selector lambda returns the X axis of the chart's first area.
            /// </summary>
            public ColumnChartPropertiesXAxis(ChartProperties parent)
                : base(parent, (chart) => chart.ChartAreas[0].AxisX)
            {
            }

            /// <summary>
            /// Interval and Format are overridden only to change their Browsable setting; both
            /// bodies delegate to the base.
            /// </summary>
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

            [Browsable(false)]
            public override PGWStruct Format
            {
                get
                {
                    return base.Format;
                }
            }
        }
		#endregion Axis Subclasses
	}
}
