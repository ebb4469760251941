/*
 * A column chart control that only swaps in the bar display name, icon key and property set.
 */
namespace ELDENIA.Arena.UI.Visualization
{
    public class MSBarChartControl : MSColumnChartControl
    {
        public const string ControlId = "MSBarChartControl";
        public MSBarChartControl() : base()
        {
            DisplayName = "Bar";
            IconKey = "flowchart";
            InitProperties(new BarChartProperties(this));
        }
    }
}
