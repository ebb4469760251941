using System;
using ELDENIA.Arena3D.Design;
using ELDENIA.ADK.UI.VirtualDataClasses;

namespace ELDENIA.Arena.Logic
{
    /// <summary>
    /// Folder classes to display subfolders of a PAN that contains items
    /// Displayed in the explorer window only but can be extended.
    /// </summary>
    public class VDCPanFolderL1 : VirtualDataClass
    {
        #region Private Members
        private PanFolderType m_Type;
        private string m_Name;
        #endregion

        public VDCPanFolderL1(Pan pan, PanFolderType type)
            : base(pan)
        {
            m_Type = type;
            // The ID combines the pan ID and the enum name, so each pan has at most one folder of
            // each type.
            m_ID = string.Format("{0}_{1}", pan.ID, type.ToString());
            m_IsValid = true;
        }

        #region Public Properties

        public Visualization Root { get { return (Visualization)RelatedDataObject.Root; } }

        /// <summary>
        /// Return the Name of the Folder based on the PanFolder Type
        /// </summary>
        private string GetFolderNameFromType()
        {
            switch (m_Type)
            {
                case PanFolderType.Scenarios:
                    return "Scenarios";
                case PanFolderType.Controls:
                    return "Controls";
                case PanFolderType.Responses:
                    return "Responses";
                case PanFolderType.Charts:
                    return "Charts";
                default:
                    // Any enum value that is not listed shows as "error" and is never rejected.
                    return "error";
            }
        }

        /// <summary>
        /// The name is worked out once and cached, which is sound because m_Type is set only in the
        /// constructor.
        /// </summary>
        public override string Name { get { if (m_Name == null) m_Name = GetFolderNameFromType(); return m_Name; } }
        public PanFolderType Type { get { return m_Type; } }

        public Pan RelatedDataObject { get { return base.RelatedDataObject as Pan; } }

        public bool IsImpty() { return false; }

        #endregion
    }
}
