/*
 * Represents the root node of a Pan, always named "Pan", with an ID built from the pan's ID, e.g.
 * "P1" gives "P1_PAN_ROOT".
 */
using ELDENIA.Arena3D.Design;
using ELDENIA.ADK.UI.VirtualDataClasses;

namespace ELDENIA.Arena.Logic
{
    public class VDCPanRoot : VirtualDataClass
    {
        public VDCPanRoot(Pan pan)
            : base(pan)
        {
            m_ID = string.Format("{0}_PAN_ROOT", pan.ID);
            m_IsValid = true;
        }

        #region Public Properties

        public override string Name { get { return "Pan"; } }

        public Pan RelatedDataObject { get { return base.RelatedDataObject as Pan; } }

        #endregion
    }
}
