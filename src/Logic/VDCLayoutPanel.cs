/*
 * Presents a LayoutPanel as a virtual data node. It is identified by the panel object's hash code,
 * owned by a node for its parent panel and named after its orientation.
 */
#region Using Directives

using System.Windows.Forms;

using ELDENIA.ADK.UI.VirtualDataClasses;

using ELDENIA.Arena.UI.Visualization;
#endregion

namespace ELDENIA.Arena.Logic
{
    public class VDCLayoutPanel : VirtualDataClass
    {
        #region Constructors/Destructors

        public VDCLayoutPanel(LayoutPanel panel)
            : base(panel)
        {
            m_IsValid = true;
        }

        #endregion

        #region Overrides

        protected override void InitVirtualDataClassID()
        {
            // Both IDs come from the panel's hash code, e.g. hash 42 gives "42_LAYOUT_PANEL", so
            // wrappers built over the same panel object get equal IDs.
            m_RelatedDataObjectID = m_ID = string.Format("{0}_LAYOUT_PANEL", RelatedDataObject.GetHashCode());
        }

        #endregion

        #region Public properties

        public override object Root
        {
            get
            {
                if (RelatedDataObject.ParentForm != null && RelatedDataObject.ParentForm is ELDENIA.ADK.UI.Editors.EditorWindow)
                    return ((ELDENIA.ADK.UI.BusinessClasses.BCExplorerRootBase)((ELDENIA.ADK.UI.Editors.EditorWindow)RelatedDataObject.ParentForm).DataObject).GetContextRoot().Data;

                return base.Root;
            }
        }

        /// <summary>
        /// Each read builds a new wrapper for the parent panel.
        /// </summary>
        public override object Owner { get { return new VDCLayoutPanel(RelatedDataObject.ParentPanel); } }

        public LayoutPanel RelatedDataObject { get { return (LayoutPanel)base.RelatedDataObject; } }

        public override string Name
        {
            get
            {
                // The value -1 is not a defined Orientation member and yields an empty name;
                // otherwise, e.g., Vertical gives "Vertical Container".
                if (RelatedDataObject.Orientation != (Orientation)(-1))
                    return string.Format("{0} Container", RelatedDataObject.Orientation);

                return string.Empty;
            }
        }
        #endregion
    }
}
