/*
 * Task-list entry for a validation error: high priority, shown with the "error" icon and tooltip,
 * and severity 1, one less than the warning entry's 2.
 */
using ELDENIA.ADK.UI.Logging;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Navigation;

namespace ELDENIA.Arena.UI.Visualization
{
    [TaskListItemType()]
    public class ValidationErrorItem : TaskListItemBase
    {
        private const string ICON_TOOLTIP = "Error";

        /// <summary>
        /// The description and navigation info are handed to TaskListItemBase unchanged, which
        /// decides how they are shown and followed.
        /// </summary>
        public ValidationErrorItem(string taskDescription, NavigationInfo navigationInfo)
            : base(taskDescription, TaskListItemPriority.High, false, navigationInfo)
        {
        }

        public override string IconKey
        {
            get
            {
                return "error";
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
                return 1;
            }
        }
    }
}
