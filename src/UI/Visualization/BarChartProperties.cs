/*
 * Property set for horizontal bar charts. It reuses the column chart properties, starts as Bar
 * through the protected base constructor, narrows the chart-type list to the three bar variants
 * and names its own help page.
 */
using System.Windows.Forms.DataVisualization.Charting;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.Arena.UI.Visualization
{
	[PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.BarChartProperties")]
	public class BarChartProperties : ColumnChartProperties
	{
		public BarChartProperties(DashboardControl parent)
			: base(parent, SeriesChartType.Bar)
		{ }

        /// <summary>
        /// These delegating overrides exist only to carry the narrower list of bar types.
        /// </summary>
        [TypeConverterItems(SeriesChartType.Bar, SeriesChartType.StackedBar, SeriesChartType.StackedBar100)]
        public override SeriesChartType ChartType
        {
            get { return base.ChartType; }
            set { base.ChartType = value; }
        }

        public override string HelpTopic
        {
            get
            {
                return @"Dashboard_Controls_-_Bar.htm";
            }
        }
    }
}
