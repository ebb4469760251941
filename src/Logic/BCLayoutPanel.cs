/*
 * Explorer node for one layout panel, turning the dashboard's split-panel tree into explorer
 * nodes. A panel that holds a control shows that control as its only child. A container panel
 * shows one child per non-empty sub-panel, and recurses by creating new BCLayoutPanel nodes for
 * nested containers. The icon follows the panel's split orientation.
 */
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.Arena.Logic {
	/// <summary>
	/// Business classes for the VDCLayoutPanel.
	/// </summary>
	[BusinessClassAttribute("ELDENIA.Arena.Logic.VDCLayoutPanel")]
	public class BCLayoutPanel : BCExplorerBase {	

		#region Construction
		
		public BCLayoutPanel(VDCLayoutPanel obj)
			: this(new DataMemberInfo(obj)) {
		}

		/// <summary>
		/// Creates a new instance of BCLayoutPanel with the specified 
		/// underlying data object.
		/// </summary>
		/// <param name="data">Underlying data wrapper</param>
		public BCLayoutPanel(DataMemberInfo data)
			: base(data) {
		}
		#endregion

		#region Interface Business Classes
		public override string ExplorerID {
			get {
				return "EditorExplorerToolWindow";
			}
		}
		#endregion
		#region Data Accessors
		public VDCLayoutPanel Data {
			get {
				return ((VDCLayoutPanel)base.Data);
			}
		}
		#endregion

		#region Public Methods		
		/// <summary>
		/// Control is tested before Panels, so a panel holding a control never lists sub-panels.
		/// Empty sub-panels are skipped, so the result can be shorter than Panels. An empty panel
		/// returns null rather than an empty array.
		/// </summary>
		public override BCExplorerBase[] GetChildren() {		
			if (!Data.RelatedDataObject.IsEmptyPanel) {
                LayoutControl ctrl = Data.RelatedDataObject.Control;
                if (ctrl != null) {
                    return new BCExplorerBase[] { ctrl.GetBusinessClass() };
                }
                else {
                    List<BCExplorerBase> childNodes = new List<BCExplorerBase>();
                    BCExplorerBase childNode;
                    foreach (LayoutPanel child in Data.RelatedDataObject.Panels) {
                        childNode = null;
                        if (child.IsContainerPanel)
                            childNode = new BCLayoutPanel(new VDCLayoutPanel(child));
                        else if (!child.IsEmptyPanel)
						    childNode = child.Control.GetBusinessClass();
                        if (childNode != null)
						    childNodes.Add(childNode);
                    }
                    return childNodes.ToArray();
                }
			}
           
       
			return null;
		}
		#endregion

		#region Properties
		public override string IconKey {
			get {
				// Horizontal maps to "hwins" and Vertical to "vwins"; any other Orientation value
				// falls back to "Folder".
				switch (Data.RelatedDataObject.Orientation) {
					case Orientation.Horizontal:
						return "hwins";
					case Orientation.Vertical:
						return "vwins";
					default:
						return "Folder";
				}
			}
		}

		public override IComparer Comparer {
			get {
				return null;
			}
		}
		
		#endregion

	}
}
