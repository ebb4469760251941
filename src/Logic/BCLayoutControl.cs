/*
 * Explorer node for a single control placed on a dashboard layout panel. Almost every member
 * forwards to the wrapped control (Data.RelatedDataObject): the icon, the property editor,
 * drag-source and drop-target behaviour, renaming through Properties.Name, and deletion through
 * its LayoutPanel.ActionRemove. Rename and delete are enabled only while the control exists, is
 * not disposed and its panel is not locked. Deletion additionally requires the root panel to hold
 * more than one control. The static GetLayoutControlById resolves a "documentID|index" string by
 * opening that document's editor and searching its controls.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.RenderClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.Arena.Logic {
	/// <summary>
	/// Business classes for the VDCLayoutControl.
	/// </summary>
	[BusinessClassAttribute("ELDENIA.Arena.Logic.VDCLayoutControl")]
	public class BCLayoutControl : BCExplorerBase, IDataTargetItem, IDataSourceControl {	

		#region Construction
		
		public BCLayoutControl(VDCLayoutControl obj)
			: this(new DataMemberInfo(obj)) {
		}

		/// <summary>
		/// Creates a new instance of BCLayoutControl with the specified 
		/// underlying data object.
		/// </summary>
		/// <param name="data">Underlying data wrapper</param>
		public BCLayoutControl(DataMemberInfo data)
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
		public VDCLayoutControl Data {
			get {
				return ((VDCLayoutControl)base.Data);
			}
		}
		#endregion

		#region Public Methods
		
		/// <summary>
		/// A layout control is a leaf in the explorer tree, so it has no children.
		/// </summary>
		public override BCExplorerBase[] GetChildren() {		
			return null;
		}

		#endregion

		#region Properties
		public override string  IconKey {
			get  {
				return Data.RelatedDataObject.IconKey;
			}
		}

        public override IPropertyEditor PropertyEditor {
            get {
                return Data.RelatedDataObject.Properties;
            }
        }

		public override RCBase GetRenderClass(object sender, IconDisplayFormat iconFormat, bool updateImmediately) {
			return new RCLayoutControl(this, iconFormat, updateImmediately, sender);
		}

		public override IComparer Comparer {
			get {
				return null;
			}
		}

		#endregion


		#region IBCExplorerBase

		/// <summary>
		/// Rename additionally requires the control not to be IsEmpty. The &amp;&amp; chain
		/// short-circuits, so a null RelatedDataObject yields false before any of its members are
		/// read.
		/// </summary>
		public override bool IsRenameEnabled {
			get {
				return Data.RelatedDataObject != null 
					&& !Data.RelatedDataObject.IsDisposed 
					&& !Data.RelatedDataObject.IsEmpty
					&& !Data.RelatedDataObject.LayoutPanel.Locked;
			}
		}

		/// <summary>
		/// The new name is written through the control's property object. On success,
		/// DirtyStatusHandled is set and UpdateList is cleared before true is returned. An
		/// exception is reported through CReports and yields false.
		/// </summary>
		public override bool Rename(RenameInfo info) {
			try {
				Data.RelatedDataObject.Properties.Name = info.NewName;
				info.DirtyStatusHandled = true;
				info.UpdateList = null;
			}
			catch (Exception ex) {
				CReports.ReportError(ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// The count test keeps the last control from being removed. For example, a root panel
		/// whose AllControls holds exactly one control disables Delete for that control.
		/// </summary>
		public override bool IsDeleteEnabled {
			get {
				return Data.RelatedDataObject != null 
					&& !Data.RelatedDataObject.IsDisposed
					&& !Data.RelatedDataObject.LayoutPanel.Locked
					&& Data.RelatedDataObject.LayoutPanel.RootPanel.AllControls.Count > 1;
			}
		}

		/// <summary>
		/// There is no exception handling here, and the method always returns true once
		/// ActionRemove returns.
		/// </summary>
		public override bool Delete(DeleteInfo info) {
            Data.RelatedDataObject.LayoutPanel.ActionRemove();            
            info.DeleteNotificationList = null;
			return true;
		}
		#endregion
		
		#region IBCDataTargetItem
		public System.Windows.Forms.DataObject CreateDataObject(DragDropEffects requestedOperation) {
			return Data.RelatedDataObject.CreateDataObject(requestedOperation);
		}

		public DragDropEffects GetSourceEffects() {
			return Data.RelatedDataObject.GetSourceEffects();
		}

		/// <summary>
		/// Private backing delegate for SourceContextChanged; the explicit add and remove accessors
		/// only combine handlers into it.
		/// </summary>
		private event DTOContextChangedEventHandler m_hndDTOContextChanged;

		public event DTOContextChangedEventHandler SourceContextChanged {
			add {
				m_hndDTOContextChanged += value;
			}

			remove {
				m_hndDTOContextChanged -= value;
			}
		}

		public void TransferData(TransferDataDTArgs tda) {
			Data.RelatedDataObject.TransferData(tda);
		}

		public DragDropEffects GetTargetEffects(IDataObject data) {
			return Data.RelatedDataObject.GetTargetEffects(data);
		}

        /// <summary>
        /// Example: "D|3" looks up the object with ID "D" in the document root, opens its editor,
        /// and returns the control whose Index is 3. A null id throws at Split, before the try
        /// block. A missing '|', a non-numeric index or a failed cast is caught inside the try and
        /// yields null. Find also returns null when no Index matches.
        /// </summary>
        public static LayoutControl GetLayoutControlById(string id) {
            LayoutControl ctrl = null;
            CDataAccessServiceProvider dasp = CDataAccessServiceProvider.Instance;
            string[] pieces = id.Split(new char[] { '|' });
            try {
                IMember doc = (IMember)dasp.DocumentPort.DocumentRoot.GetObjectByID(pieces[0]);
                int index = Int32.Parse(pieces[1]);
                BCObjectBase bc = (BCObjectBase)dasp.CreateBusinessClass(doc);
                ILayoutPanelEditor editor = (ILayoutPanelEditor)EditorWindowsServiceProvider.Instance.OpenEditor(bc);
                ctrl = editor.Panel.AllControls.Find(delegate(LayoutControl item) {
                    return item.Index == index;
                });
            }
            catch { }
            return ctrl;
        }
		#endregion
	}
}
