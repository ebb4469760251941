/*
 * Represents the optimizations folder node of a Visualization, with a fixed display name. Its ID
 * is formed from the visualization ID, e.g. "V1" gives "V1_FOLDER_Optimizations".
 */
using ELDENIA.ADK.UI.VirtualDataClasses;
using ELDENIA.Arena3D.Design;

namespace ELDENIA.Arena.Logic
{
    public class VDCOptimizations : VirtualDataClass
    {
        public VDCOptimizations(Visualization vis)
            : base(vis)
        {
            m_ID = string.Format("{0}_FOLDER_Optimizations", vis.ID);
            m_IsValid = true;
        }

        #region Public Properties

        public override string Name { get { return "OptQuest Optimizations"; } }

        public Visualization RelatedDataObject { get { return base.RelatedDataObject as Visualization; } }

        #endregion
    }
}
