/*
 * Supplies the explorer root node for a dashboard. Its children come from the layout panel of
 * whichever editor window is active when GetChildren is called, not from the stored dashboard
 * object. The wrapper's List setting chooses between two views: a flat list of every layout
 * control, or a single top node that BCLayoutPanel then expands level by level. GetToolboxGroups
 * offers chart controls and split containers for the panel, but only when Edgtr.Inst.Niedu is
 * true. The base ID is read from the wrapped VDCDashboardRoot, and Status records whether reading
 * it succeeded.
 */
using System.Collections.Generic;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.RenderClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.DataStore.Engine;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
namespace ELDENIA.Arena.Logic {
	/// <summary>
	/// The attribute string names the VDCDashboardRoot type that the constructors accept and wrap.
	/// </summary>
	[BusinessClassAttribute("ELDENIA.Arena.Logic.VDCDashboardRoot")]
	public class BCDashboardRoot : BCExplorerRootBase{
		#region Construction
		/// <summary>
		/// Dashboard taken from the wrapper once, at construction.
		/// </summary>
		Arena3D.Design.Dashboard _data;

		/// <summary>
		/// Convenience overload that wraps the VDCDashboardRoot in a DataMemberInfo and delegates
		/// to the main constructor.
		/// </summary>
		public BCDashboardRoot(VDCDashboardRoot obj)
			: this(new DataMemberInfo(obj)) {
		}

		public BCDashboardRoot(DataMemberInfo data)
			: base(data) {
			// The cast throws InvalidCastException if data.Data is not a VDCDashboardRoot, so
			// construction fails for any other wrapped type.
			this._data = ((VDCDashboardRoot)data.Data).RelatedDataObject;
		}
		#endregion
		
		#region Data Accessors
		public VDCDashboardRoot Data {
			get {
				return ((VDCDashboardRoot)base.Data);
			}
		}
		#endregion

		#region Interface IBCExplorerRootBase
        public override IconDisplayFormat IconFormat {
            get {
                return IconDisplayFormat.Text;
            }
        }

		/// <summary>
		/// Returns the ID of the related data object.
		/// </summary>
		protected override string InitBCBaseID() {
			// Status is reset to NORMAL first so an earlier ERROR does not persist after a
			// successful read. Any exception from the cast or the property read switches Status to
			// ERROR, and the method returns a null ID.
			this.Status = BusinessClassStatus.NORMAL;
			try {
				return ((VDCDashboardRoot)this.UnderlyingData).RelatedDataObjectID;
			}
			catch {
				this.Status = BusinessClassStatus.ERROR;
			}
			return null;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the children of this business class.  Those children can be 
		/// other business classes, or IBCDataTargetItems.
		/// </summary>		
		public override BCExplorerBase[] GetChildren() {
            // Children depend on the active editor, not on this node's data. Null is returned when
            // no editor is active or the active editor is not an ILayoutPanelEditor.
            EditorWindowBase editor = EditorWindowsServiceProvider.Instance.ActiveEditorWindow;           
            if (editor != null) {
                if (editor is ILayoutPanelEditor) {
                    LayoutPanel panel = ((ILayoutPanelEditor)editor).Panel;
                    List<BCExplorerBase> bcs = new List<BCExplorerBase>();
                    DisplayList display = Data.List;
                    switch (display) {
                       // Flat view: one business class per control in panel.AllControls, in that
                       // collection's order, with no nesting.
                       case DisplayList.Flat:
                            foreach (LayoutControl ctrl in panel.AllControls) {
                                bcs.Add(ctrl.GetBusinessClass());
                            }
                            break;
                       case DisplayList.Hierarchical:
                            // Hierarchical view yields at most one node. A container panel is
                            // wrapped in BCLayoutPanel, whose GetChildren recurses into
                            // sub-panels. A leaf panel yields its control's business class. An
                            // empty non-container panel adds nothing, so an empty array is
                            // returned.
                            if (panel.IsContainerPanel) 
                                bcs.Add(new BCLayoutPanel(new VDCLayoutPanel(panel)));
                            else if (!panel.IsEmptyPanel)                      
                                bcs.Add(panel.Control.GetBusinessClass()); 
                            break;
                    }
                    // If List holds neither value, the switch adds nothing and an empty array is
                    // returned rather than null.
                    return bcs.ToArray();
                }
            }
            return null;
		}
		#endregion

		#region Properties
		
		public override string ExplorerID {
			get {
				return "EditorExplorerToolWindow";
			}
		}

		public override string  IconKey {
			get  {
				return "dashboard";
			}
		}

		public override string  HelpTopic {
			get {
				return "Dashboard_Basics.htm";
			}
		}
		#endregion

        #region Toolbox Interface
        public override ToolboxGroup[] GetToolboxGroups() {
            // When Edgtr.Inst.Niedu is false, no toolbox groups are returned at all.
            if (Edgtr.Inst.Niedu) {
                GraphicsServiceProvider graphics = GraphicsServiceProvider.Instance;
                //Controls group
                ToolboxGroup controlsGroup = new ToolboxGroup("Controls");
                // Each item pairs a display label with a picture index looked up by key in
                // GraphicsServiceProvider, and a ToolboxType naming the control type to create.
                controlsGroup.Items.Add(new ToolboxItem("Bar", graphics.GetPictureIndex("flowchart"), new ToolboxType("MSBarChartControl")));
                controlsGroup.Items.Add(new ToolboxItem("Column", graphics.GetPictureIndex("columnchart"), new ToolboxType("MSColumnChartControl")));
                controlsGroup.Items.Add(new ToolboxItem("Histogram", graphics.GetPictureIndex("histogram"), new ToolboxType("HistogramChartControl")));
                controlsGroup.Items.Add(new ToolboxItem("Level", graphics.GetPictureIndex("level"), new ToolboxType("LevelChartControl")));
                controlsGroup.Items.Add(new ToolboxItem("Picture", graphics.GetPictureIndex("image"), new ToolboxType("PictureControl")));
                controlsGroup.Items.Add(new ToolboxItem("Pie", graphics.GetPictureIndex("piechart"), new ToolboxType("MSPieChartControl")));
                controlsGroup.Items.Add(new ToolboxItem("Plot", graphics.GetPictureIndex("plotchart"), new ToolboxType("MSPlotChartControl")));
                controlsGroup.Items.Add(new ToolboxItem("Scoreboard", graphics.GetPictureIndex("scoreboard"), new ToolboxType("ScoreBoardControl")));
                controlsGroup.Items.Add(new ToolboxItem("Text Box", graphics.GetPictureIndex("richtextbox"), new ToolboxType("RichTextBoxControl")));
                controlsGroup.Expanded = true;

                //Containers group
                ToolboxGroup containersGroup = new ToolboxGroup("Containers");
                // The split items use the same picture keys, "hwins" and "vwins", that
                // BCLayoutPanel uses for horizontal and vertical panels.
                containersGroup.Items.Add(new ToolboxItem("Split Horizontally", graphics.GetPictureIndex("hwins"), new ToolboxType("SplitHorizontally")));
                containersGroup.Items.Add(new ToolboxItem("Split Vertically", graphics.GetPictureIndex("vwins"), new ToolboxType("SplitVertically")));
                containersGroup.Expanded = true;

                // Controls come first and containers second; both groups start expanded.
                return new ToolboxGroup[] { controlsGroup, containersGroup };
            }
            return null;
        }
        #endregion
    }
}
