/*
 * Presents a LayoutControl as a virtual data node. Its ID is the control's own ID, and its owner
 * is a new node for the panel that holds the control. Its root is worked out from the hosting
 * form, and its name from the control's properties.
 */
#region Using Directives


using ELDENIA.ADK.UI.VirtualDataClasses;

using ELDENIA.Arena.UI.Visualization;
#endregion

namespace ELDENIA.Arena.Logic
{
    public class VDCLayoutControl : VirtualDataClass
    {
        #region Constructors/Destructors

        public VDCLayoutControl(LayoutControl control)
            : base(control)
        {
            m_IsValid = true;
        }
        #endregion

        #region Overrides

        protected override void InitVirtualDataClassID()
        {
            // The node ID and the related-object ID both take the control's ID, so the node is
            // identified exactly as the control is.
            m_RelatedDataObjectID = m_ID = RelatedDataObject.ID;
        }

        #endregion

        #region Public properties

        public override object Root
        {
            get
            {
                // When the control sits in an EditorWindow, the root is the data of the context
                // root of that editor's data object; otherwise the base lookup applies.
                if (RelatedDataObject.ParentForm != null && RelatedDataObject.ParentForm is ELDENIA.ADK.UI.Editors.EditorWindow)
                    return ((ELDENIA.ADK.UI.BusinessClasses.BCExplorerBase)((ELDENIA.ADK.UI.Editors.EditorWindow)RelatedDataObject.ParentForm).DataObject).GetContextRoot().Data;

                return base.Root;
            }
        }

        /// <summary>
        /// A fresh wrapper is built on each read, over the parent of the control's LayoutPanel.
        /// </summary>
        public override object Owner { get { return new VDCLayoutPanel(RelatedDataObject.LayoutPanel.ParentPanel); } }

        public LayoutControl RelatedDataObject { get { return (LayoutControl)base.RelatedDataObject; } }

        public override string Name
        {
            get
            {
                // A set Properties.Name wins. With Properties but no name, e.g. DisplayName
                // "Chart", the result is "Unnamed Chart". Without Properties the bare DisplayName
                // is used.
                if (RelatedDataObject.Properties != null)
                {
                    if (!string.IsNullOrEmpty(RelatedDataObject.Properties.Name))
                        return RelatedDataObject.Properties.Name;

                    return string.Format("Unnamed {0}", RelatedDataObject.DisplayName);
                }

                return RelatedDataObject.DisplayName;
            }
        }
        #endregion
    }
}
