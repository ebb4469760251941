using ELDENIA.ADK.UI.Navigation;

namespace ELDENIA.Arena.UI.Visualization
{
    public abstract partial class MSChartControl
    {
        /// <summary>
        /// A property-grid member name of the chart's data editor (a string) gives a one-segment path that
        /// NavigateObject opens on that member; any other target gives null.
        /// </summary>
        public NavigationInfo CreateNavigationInfo(object targetObject)
        {
            string member = targetObject as string;
            if (string.IsNullOrEmpty(member))
            {
                return null;
            }

            NavigationSegment segment = new NavigationSegment(ID,
                new NavigationAttribute[] { new NavigationAttribute(NavigationAttributeType.PropertyGridMemberName, member) });
            return new NavigationInfo(segment, NavigationFailureRule.ShowError);
        }
    }
}
