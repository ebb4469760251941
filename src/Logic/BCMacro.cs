using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.Arena3D.Design;

namespace ELDENIA.Arena.Logic
{
    /// <summary>
    /// Explorer node for a macro of the visualization; it has no children.
    /// </summary>
    [BusinessClassAttribute("ELDENIA.Arena3D.Design.Macro")]
    public class BCMacro : BCExplorerBase
    {
        #region Construction
        public BCMacro(Macro obj)
            : this(new DataMemberInfo(obj))
        {
        }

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
    }
}
