/*
 * Renders a layout control node; selecting the node also selects the underlying layout object.
 */
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.RenderClasses;
using ELDENIA.Arena3D.Design;
using ELDENIA.Arena.Logic;


namespace ELDENIA.Arena.Logic
{
    public class RCLayoutControl : ELDENIA.ADK.UI.RenderClasses.RCBase
    {
        public RCLayoutControl(BCExplorerBase BusinessClass, IconDisplayFormat iconFormat, bool WithUpdateNode, object context)
            : base(BusinessClass, iconFormat, WithUpdateNode, context) { }

        /// <summary>
        /// Follows SCReference to its VDCLayoutControl data and calls Select(false) on the related
        /// object; any other reference type makes a cast throw.
        /// </summary>
        protected override void OnSelected()
        {
            ((VDCLayoutControl)((BCObjectBase)SCReference).Data).RelatedDataObject.Select(false);
        }
    }
}
