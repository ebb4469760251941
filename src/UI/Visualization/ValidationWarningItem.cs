/*
 * Task-list entry for a validation warning: normal priority, shown with the "warning" icon and
 * tooltip, and severity 2, one more than the error entry's 1.
 */
using ELDENIA.ADK.UI.Logging;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Navigation;

namespace ELDENIA.Arena.UI.Visualization
{
    [TaskListItemType()]
    public class ValidationWarningItem : TaskListItemBase
    {
        private const string ICON_TOOLTIP = "Warning";

        /// <summary>
        /// Only the priority passed to TaskListItemBase differs from the error entry's constructor;
        /// the other arguments are the same.
        /// </summary>
        public ValidationWarningItem(string taskDescription, NavigationInfo navigationInfo)
            : base(taskDescription, TaskListItemPriority.Normal, false, navigationInfo)
        {
        }

        public override string IconKey
        {
            get
            {
                return "warning";
            }
        }

        public override string IconToolTip
        {
            get
            {
                return ICON_TOOLTIP;
            }
        }

        public override int Severity
        {
            get
            {
                return 2;
            }
        }
    }
}
