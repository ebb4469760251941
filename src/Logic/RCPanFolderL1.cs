/*
 * Renders the explorer node for a BCPanFolderL1 first-level pan folder.
 */
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.RenderClasses;
using ELDENIA.Arena3D.Design;
using ELDENIA.Arena.Logic;


namespace ELDENIA.Arena.Logic
{
    public class RCPanFolderL1 : ELDENIA.ADK.UI.RenderClasses.RCBase
    {
        public RCPanFolderL1(BCPanFolderL1 BusinessClass, IconDisplayFormat iconFormat, bool WithUpdateNode, object context)
            : base(BusinessClass, iconFormat, WithUpdateNode, context) { }

        /// <summary>
        /// Empty override with no base call, so selecting the folder runs no action from this
        /// class.
        /// </summary>
        protected override void OnSelected()
        {
        }
    }
}
