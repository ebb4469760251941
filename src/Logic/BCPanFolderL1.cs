/*
 * Supplies the explorer node for one first-level folder under a pan. It wraps a VDCPanFolderL1,
 * appears in the EditorExplorerToolWindow with the Folder icon and type, and hands its display to
 * an RCPanFolderL1 built from itself.
 */
using System;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.RenderClasses;
using ELDENIA.Arena.Logic;
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.Arena.Logic
{
    [BusinessClass("ELDENIA.Arena.Logic.VDCPanFolderL1")]
    public class BCPanFolderL1 : BCExplorerBase
	{

        public BCPanFolderL1(VDCPanFolderL1 vdc) : this(new DataMemberInfo(vdc))
        {
        }
        public BCPanFolderL1(DataMemberInfo data) : base(data)
		{
		}

        /// <summary>
        /// The constructors accept any DataMemberInfo, so a data object of another type makes this
        /// cast throw on first use.
        /// </summary>
        protected VDCPanFolderL1 Data
        {
            get { return (VDCPanFolderL1)base.Data; }
        }

		public override BCExplorerBase[] GetChildren()
		{
			// Returns null; the folder creates no child nodes.
			return null;
		}

		public override string ExplorerID 
		{ 
			get{ return "EditorExplorerToolWindow"; }
		}

		public override string Type 
		{ 
			get{ return "Folder"; }
		}

		public override int SortingPriority 
		{ 
			get{ return 50; }
		}

		public override string IconKey 
		{ 
			get{ return "Folder"; }
		}

		public override RCBase GetRenderClass(object sender, IconDisplayFormat iconFormat, bool updateImmediately)
        {
            return new RCPanFolderL1(this, iconFormat, updateImmediately, sender);
		}
    }
}
