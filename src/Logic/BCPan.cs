/*
 * Explorer leaf node for a Pan object in the document explorer, with the fixed name "Pan" and icon
 * "pan", and drawn through RCPan. Its context root is a fresh BCPanRoot around a new VDCPanRoot
 * for the same Pan, created on every call. Insert is always refused. Deletion is enabled only in
 * the default mode with Edgtr.Inst.Sedu or Edgtr.Inst.Nied set, and Delete itself returns success
 * without changing the Pan.
 */
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.RenderClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.ADK.UI.Services;

using ELDENIA.DataStore.Engine;
using ELDENIA.Arena3D.Design;


namespace ELDENIA.Arena.Logic
{
    [BusinessClassAttribute("ELDENIA.Arena3D.Design.Pan")]
    public class BCPan : BCExplorerBase
    {
 
        #region Construction
        public BCPan(ELDENIA.Arena3D.Design.Pan obj)
            : this(new DataMemberInfo(obj))
        {
        }

        public BCPan(DataMemberInfo data)
            : base(data)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The name is constant and does not depend on the Pan's data.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Pan";
            }
        }
        #endregion

        /// <summary>
        /// A leaf node, so it has no children.
        /// </summary>
        public override BCExplorerBase[] GetChildren() {return null;}

        public override BCExplorerRootBase GetContextRoot()
        {
            // A new wrapper and root are built on each call; nothing is cached between calls.
            VDCPanRoot panRoot = new VDCPanRoot(Data);
            return new BCPanRoot(panRoot);
        }

        public override string ExplorerID
        {
            get
            {
                return "DocumentExplorerToolWindow";
            }
        }

        /// <summary>
        /// File Name of the  Image ( or sub-image ).
        /// If you want to insert your own image, you must define a picture list that contains the desired picture, and
        ///  register that picture list with identifier with the GraphicsServiceProvider
        /// </summary>
        public override string IconKey
        {
            get
            {
                return "pan";
            }
        }
        /// <summary>
        /// The new modifier hides the base Data with a Pan-typed version. The cast throws if the
        /// wrapped object is not a Pan.
        /// </summary>
        public new ELDENIA.Arena3D.Design.Pan Data
        {
            get
            {
                return (ELDENIA.Arena3D.Design.Pan)base.Data;
            }
        }

        public override RCBase GetRenderClass(object sender, IconDisplayFormat iconFormat, bool updateImmediately)
        {
            return new RCPan(this, iconFormat, updateImmediately , sender);
        }

        /// <summary>
        /// Nothing can be inserted under a Pan node.
        /// </summary>
        public override bool Insert(InsertInfo info)
        {
            return false;
        }

        public override bool IsDeleteEnabled 
        {
            get 
            { 
                // Both parts must hold: the current mode is Default, and at least one of the two
                // Edgtr.Inst flags is set.
                return ModeServiceProvider.Instance.CurrentMode.Default 
                    && (Edgtr.Inst.Sedu||Edgtr.Inst.Nied); 
            } 
        }

        /// <summary>
        /// Returns true without touching the Pan or the DeleteInfo.
        /// </summary>
        public override bool Delete(DeleteInfo info) 
        {
            return true; 
        }


    }
}
