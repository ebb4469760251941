using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.Arena3D.Design;

namespace ELDENIA.Arena.Logic
{
    /// <summary>
    /// Explorer node for an optimization of the visualization; it has no children and can be
    /// dragged as a copy onto the optimizations folder (BCOptimizations).
    /// </summary>
    [BusinessClassAttribute("ELDENIA.Arena3D.Design.Optimization")]
    public class BCOptimization : BCExplorerBase, IDataSourceItem
    {
        #region Construction
        public BCOptimization(DataMemberInfo data)
            : base(data)
        {
        }
        #endregion

        /// <summary>
        /// The optimization this node stands for.
        /// </summary>
        public new Optimization Data
        {
            get
            {
                return (Optimization)base.Data;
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
        /// The dragged item: this node's ID and the optimization's transfer string, as
        /// BCOptimizations.TransferData reads them.
        /// </summary>
        public DataItem CreateDataItem()
        {
            DataItem data = DtoHelper.CreateDataItem(this);
            data.Data = Data.CreateXferString();
            return data;
        }

        /// <summary>
        /// Always a copy: dragging leaves the optimization untouched, and the drop target decides
        /// whether it accepts it.
        /// </summary>
        public DragDropEffects GetSourceEffects()
        {
            return DragDropEffects.Copy;
        }

        #endregion
    }
}
