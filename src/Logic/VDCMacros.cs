/*
 * Represents the fixed "Macros" folder node of a Visualization. Its ID joins the visualization ID
 * with a folder suffix, e.g. "V1" gives "V1_FOLDER_Macros".
 */
using ELDENIA.ADK.UI.VirtualDataClasses;
using ELDENIA.Arena3D.Design;

namespace ELDENIA.Arena.Logic
{
    public class VDCMacros : VirtualDataClass
    {
        public VDCMacros(Visualization vis)
            : base(vis)
        {
            m_ID = string.Format("{0}_FOLDER_Macros", vis.ID);
            m_IsValid = true;
        }

        #region Public Properties

        public override string Name { get { return "Macros"; } }

        public Visualization RelatedDataObject { get { return base.RelatedDataObject as Visualization; } }

        #endregion
    }
}
