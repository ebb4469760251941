using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.Arena3D.Design;

namespace ELDENIA.Arena.Logic
{
    /// <summary>
    /// Explorer node for a macro of the visualization; it has no children and can be dragged
    /// or copied onto the macros folder (BCMacros).
    /// </summary>
    [BusinessClassAttribute("ELDENIA.Arena3D.Design.Macro")]
    public class BCMacro : BCExplorerBase, IDataSourceItem
    {
        #region Construction
        public BCMacro(DataMemberInfo data)
            : base(data)
        {
        }
        #endregion

        /// <summary>
        /// The macro this node stands for.
        /// </summary>
        public new Macro Data
        {
            get
            {
                return (Macro)base.Data;
            }
        }

        public override string ExplorerID
        {
            get
            {
                return "DocumentExplorerToolWindow";
            }
        }

        #region IDataSourceItem Members

        /// <summary>
        /// The dragged or copied item: this node's ID and the macro's transfer string, which
        /// BCMacros.TransferData pastes.
        /// </summary>
        public DataItem CreateDataItem()
        {
            DataItem item = DtoHelper.CreateDataItem(this);
            item.Data = Data.CreateXferString();
            return item;
        }

        /// <summary>
        /// A copy, as for an optimization; the macros folder decides whether it takes it.
        /// </summary>
        public DragDropEffects GetSourceEffects()
        {
            return DragDropEffects.Copy;
        }

        #endregion
    }
}
