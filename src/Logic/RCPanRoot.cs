/*
 * Renders the explorer node for a BCPanRoot.
 */
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.Arena.Logic;

namespace ELDENIA.Arena.Logic
{
    public class RCPanRoot : ELDENIA.ADK.UI.RenderClasses.RCBase
    {
        public RCPanRoot(BCPanRoot BusinessClass, IconDisplayFormat iconFormat, bool WithUpdateNode, object context)
            : base(BusinessClass, iconFormat, WithUpdateNode, context) { }

        /// <summary>
        /// Empty override with no base call, so selecting the root runs nothing here.
        /// </summary>
        protected override void OnSelected()
        {
        }
    }
}
