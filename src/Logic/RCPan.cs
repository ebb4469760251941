/*
 * Renders a pan node in the explorer; because ExpandOnDoubleClick returns false, double-clicking
 * does not expand it.
 */
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.Arena3D.Design;
using ELDENIA.Arena.Logic;

namespace ELDENIA.Arena.Logic
{
    public class RCPan : ELDENIA.ADK.UI.RenderClasses.RCBase
    {
        public RCPan(BCExplorerBase BusinessClass, IconDisplayFormat iconFormat, bool WithUpdateNode, object context)
            : base(BusinessClass, iconFormat, WithUpdateNode, context) { }

        public override bool ExpandOnDoubleClick
        {
            get { return false; }
        }
    }
}
