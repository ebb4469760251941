/*
 * Explorer folder node, labelled "Graphic Files", for a Library's graphic resources. It lists each
 * resource file not marked as an application resource as a BCResourceFile child. The node lives in
 * the document explorer with sorting priority 5, and its name is fixed regardless of the library's
 * data.
 */
using System.Collections.Generic;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.RenderClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.Arena3D.Design;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.Arena.Logic {
	[BusinessClassAttribute("ELDENIA.Arena3D.Design.Library")]
	public class BCLibrary : BCExplorerBase {
		private const string LABEL = "Graphic Files";

		#region Construction
		public BCLibrary(ELDENIA.Arena3D.Design.Library obj)
			: this(new DataMemberInfo(obj)) {
		}

		public BCLibrary(DataMemberInfo data)
			: base(data) {
		}
		#endregion
		#region Data Accessors
		public ELDENIA.Arena3D.Design.Library Data {
			get {
				return ((ELDENIA.Arena3D.Design.Library)base.Data);
			}
		}
		#endregion
		#region Properties
		/// <summary>
		/// The label is constant, so renaming or changing the library never changes the shown name.
		/// </summary>
		public override string Name {
			get {
				return LABEL;
			}
		}

		public override string IconKey {
			get {
				return "folderResources";
			}
		}

		public override BCExplorerBase[] GetChildren() {
			List<BCExplorerBase> children = new List<BCExplorerBase>();
			// The children are rebuilt on every call, in GraphicResources order. Application
			// resources are filtered out, so the count can be smaller than the collection.
			foreach (ResourceFile file in Data.GraphicResources) {
				if (!file.IsApplicationResource) {
					children.Add(new BCResourceFile(file));
				}
			}
			return children.ToArray();
		}

		public override string ExplorerID {
			get {
				return "DocumentExplorerToolWindow";
			}
		}

		public override int SortingPriority {
			get {
				return 5;
			}
		}

		public override string HelpTopic {
			get {
				return "Graphic_Files.htm";
			}
		}
		#endregion

	}

}
