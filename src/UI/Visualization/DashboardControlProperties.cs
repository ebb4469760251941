/*
 * Property-grid object for a DashboardControl that keeps all LayoutControlProperties behavior and
 * only retypes Parent, which casts the base parent and throws InvalidCastException if it is
 * another LayoutControl.
 */
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel;
using ELDENIA.ADK.Utility;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.Arena.UI.Visualization
{
    public class DashboardControlProperties : LayoutControlProperties
    {
        public DashboardControlProperties(LayoutControl parent)
            : base(parent)
        {
        }

        [Browsable(false)]
        public DashboardControl Parent
        {
            get { return (DashboardControl)((LayoutControlProperties)this).Parent; }
        }
    }
}
