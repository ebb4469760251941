/*
 * Represents the "Pans" folder node under a Visualization. The ID appends a folder suffix to the
 * visualization ID, e.g. "V1" becomes "V1_FOLDER_Pans".
 */
using ELDENIA.ADK.UI.VirtualDataClasses;
using ELDENIA.Arena3D.Design;

namespace ELDENIA.Arena.Logic
{
    public class VDCPans : VirtualDataClass
    {
        public VDCPans(Visualization vis)
            : base(vis)
        {
            m_ID = string.Format("{0}_FOLDER_Pans", vis.ID);
            m_IsValid = true;
        }

        #region Public Properties

        public override string Name { get { return "Pans"; } }

        public Visualization RelatedDataObject { get { return base.RelatedDataObject as Visualization; } }

        #endregion
    }
}
