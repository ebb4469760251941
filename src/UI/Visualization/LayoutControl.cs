/*
 * Base WinForms control that sits inside a LayoutPanel and carries the editing behaviour shared by
 * all dashboard controls. Its context menu splits, clears or removes the hosting panel, forwards
 * cut, copy and paste to the menu service, and puts bitmaps on the clipboard. Selection goes
 * through the root panel, which deselects the previously selected control, and it publishes the
 * control's business class as the current object for the property window. It keeps a numeric index
 * and a name unique among all controls under the root panel, and saves or restores them with a
 * property bag through IControl layouts. Drag and drop wraps the stored layout in a DataItem. Most
 * members dereference LayoutPanel, which is null unless the parent is a LayoutPanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.Arena.Logic;
using ELDENIA.ADK.UI.Logging;

namespace ELDENIA.Arena.UI.Visualization
{
    public class LayoutControl : UserControl, ILayoutControl, IActionHistoryContext, IPropertyEditorProvider, IDragSource, IDataTargetItem
    {
        #region Fields

        /// <summary>
        /// Filled lazily by SSP. ControlDisposing resets the state only if SSP was read at least
        /// once.
        /// </summary>
        private CStateServiceProvider _ssp;
        /// <summary>
        /// True only inside Select(false). It stops the focus change and the property window update
        /// that a selection would otherwise cause.
        /// </summary>
        bool m_suspendUpdates;
        /// <summary>
        /// Kept unique among the root panel's controls and used as the second part of ID.
        /// </summary>
        private int m_index;
        /// <summary>
        /// Cached when the control gets a parent. It is not cleared when the parent is removed, so
        /// Root keeps the last root panel.
        /// </summary>
        private LayoutPanel m_rootPanel;
        /// <summary>
        /// Serialized property values, captured from Properties or taken from a loaded layout.
        /// ResetLayout applies them back.
        /// </summary>
        protected string m_propertyBag;
        public event Action<LayoutControl> SelectedChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Selectable lets the control take keyboard focus; the two paint styles give
        /// double-buffered drawing. Initialize is virtual and runs from here, so a derived override
        /// executes before the derived constructor body and cannot rely on fields set there.
        /// </summary>
        protected LayoutControl()
        {
            // for keyboard input
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            Initialize();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Builds a new context menu and routes its Opening event to the OnContextMenuOpening hook.
        /// Layout stays suspended on both the control and the menu while the items are added.
        /// </summary>
        protected virtual void Initialize()
        {
            ContextMenuStrip = new ContextMenuStrip();
            ContextMenuStrip.Opening += ContextMenuStrip_Opening;

            SuspendLayout();
            ContextMenuStrip.SuspendLayout();

            InitializeContextMenu(ContextMenuStrip);

            ContextMenuStrip.ResumeLayout();
            ResumeLayout();
        }

        protected ToolStripMenuItem splitPanelHorizontallyToolStripMenuItem;
        protected ToolStripMenuItem splitPanelVerticallyToolStripMenuItem;
        protected ToolStripMenuItem removePanelToolStripMenuItem;
        protected ToolStripMenuItem cleanupPanelToolStripMenuItem;
        protected ToolStripMenuItem copyToClipboardToolStripMenuItem;
        protected ToolStripMenuItem copyAllToClipboardToolStripMenuItem;
        protected ToolStripMenuItem cutToolStripMenuItem;
        protected ToolStripMenuItem copyToolStripMenuItem;
        protected ToolStripMenuItem pasteToolStripMenuItem;

        /// <summary>
        /// Derived controls may override this to change the menu. The items are kept in protected
        /// fields so an OnContextMenuOpening override can enable or hide them; the texts come from
        /// resource keys and the images from graphics keys.
        /// </summary>
        protected virtual void InitializeContextMenu(ContextMenuStrip menuStrip)
        {
            //
            // splitPanelHorizontallyToolStripMenuItem
            //
            this.splitPanelHorizontallyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitPanelHorizontallyToolStripMenuItem.Image = ELDENIA.ADK.UI.Services.GraphicsServiceProvider.Instance.GetPictureItem("hwins").Image;
            this.splitPanelHorizontallyToolStripMenuItem.Name = "splitPanelHorizontallyToolStripMenuItem";
            this.splitPanelHorizontallyToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.splitPanelHorizontallyToolStripMenuItem.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.SplitHorizontally");
            this.splitPanelHorizontallyToolStripMenuItem.Click += new System.EventHandler(this.splitPanelHorizontallyToolStripMenuItem_Click);
            // 
            // splitPanelVerticallyToolStripMenuItem
            // 
            this.splitPanelVerticallyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitPanelVerticallyToolStripMenuItem.Image = ELDENIA.ADK.UI.Services.GraphicsServiceProvider.Instance.GetPictureItem("vwins").Image;
            this.splitPanelVerticallyToolStripMenuItem.Name = "splitPanelVerticallyToolStripMenuItem";
            this.splitPanelVerticallyToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.splitPanelVerticallyToolStripMenuItem.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.SplitVertically");
            this.splitPanelVerticallyToolStripMenuItem.Click += new System.EventHandler(this.splitPanelVerticallyToolStripMenuItem_Click);
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cutToolStripMenuItem.Image = ELDENIA.ADK.UI.Services.GraphicsServiceProvider.Instance.GetPictureItem("Cut").Image;
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            this.cutToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.cutToolStripMenuItem.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Cut");
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem.Image = ELDENIA.ADK.UI.Services.GraphicsServiceProvider.Instance.GetPictureItem("Copy").Image;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.copyToolStripMenuItem.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Copy"); ;
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem.Image = ELDENIA.ADK.UI.Services.GraphicsServiceProvider.Instance.GetPictureItem("Paste").Image;
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.pasteToolStripMenuItem.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Paste"); ;
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            //
            // cleanupPanelToolStripMenuItem
            //
            this.cleanupPanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cleanupPanelToolStripMenuItem.Image = ELDENIA.ADK.UI.Services.GraphicsServiceProvider.Instance.GetPictureItem("cleaner").Image;
            this.cleanupPanelToolStripMenuItem.Name = "cleanupPanelToolStripMenuItem";
            this.cleanupPanelToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.cleanupPanelToolStripMenuItem.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.RemoveControl");
            this.cleanupPanelToolStripMenuItem.Click += new System.EventHandler(this.cleanupPanelToolStripMenuItem_Click);
            // 
            // removePanelToolStripMenuItem
            // 
            this.removePanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removePanelToolStripMenuItem.Image = ELDENIA.ADK.UI.Services.GraphicsServiceProvider.Instance.GetPictureItem("DeleteSmall").Image;
            this.removePanelToolStripMenuItem.Name = "removePanelToolStripMenuItem";
            this.removePanelToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.removePanelToolStripMenuItem.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.DeleteContainer");
            this.removePanelToolStripMenuItem.Click += new System.EventHandler(this.removePanelToolStripMenuItem_Click);
            //
            // copyToClipboardToolStripMenuItem
            //
            this.copyToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToClipboardToolStripMenuItem.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.CopyControlClipboard");
            this.copyToClipboardToolStripMenuItem.Click += new System.EventHandler(this.copyToClipboardToolStripMenuItem_Click);
            //
            // copyAllToClipboardToolStripMenuItem
            //
            this.copyAllToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyAllToClipboardToolStripMenuItem.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.CopyDashboardClipboard");
            this.copyAllToClipboardToolStripMenuItem.Click += new System.EventHandler(this.copyAllToClipboardToolStripMenuItem_Click);

            System.Windows.Forms.ToolStripSeparator toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            // Menu order is split commands, then cut, copy and paste, then clear and remove, then
            // the two bitmap copies, with a separator between groups. The bitmap items have no
            // image or explicit size.
            menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.splitPanelHorizontallyToolStripMenuItem,
            this.splitPanelVerticallyToolStripMenuItem,
            toolStripSeparator1,
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            toolStripSeparator2,
            this.cleanupPanelToolStripMenuItem,
            this.removePanelToolStripMenuItem,
            toolStripSeparator3,
            this.copyToClipboardToolStripMenuItem,
            this.copyAllToClipboardToolStripMenuItem});

        }

        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            OnContextMenuOpening(e);
        }

        /// <summary>
        /// Called before the menu shows. Setting e.Cancel suppresses it.
        /// </summary>
        protected virtual void OnContextMenuOpening(CancelEventArgs e) { }

        /// <summary>
        /// Copies this control's image. Any failure, including a zero-sized client area, is
        /// reported instead of thrown, and the bitmap is disposed in finally either way.
        /// </summary>
        private void copyToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Bitmap b = null;
            try
            {
                b = GetControlBitmap();
                Clipboard.SetImage(b);
            }
            catch (System.Exception x)
            {
                CReports.ReportError(x);
            }
            finally
            {
                if (b != null) b.Dispose();
            }
        }

        /// <summary>
        /// Same as the single-control copy, but the image is the whole layout of the root panel.
        /// </summary>
        private void copyAllToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Bitmap b = null;
            try
            {
                b = LayoutPanel.RootPanel.GetLayoutBitmap();
                Clipboard.SetImage(b);
            }
            catch (System.Exception x)
            {
                CReports.ReportError(x);
            }
            finally
            {
                if (b != null) b.Dispose();
            }
        }

        private void removePanelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Panel actions are carried out by the hosting LayoutPanel, not by this control.
            LayoutPanel.ActionRemove();
        }

        private void cleanupPanelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LayoutPanel.ActionCleanup();
        }

        private void splitPanelVerticallyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LayoutPanel.ActionSplitPanel(Orientation.Vertical);
        }

        private void splitPanelHorizontallyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LayoutPanel.ActionSplitPanel(Orientation.Horizontal);
        }

        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Cut, copy and paste go to the application-wide menu service, with the clicked menu
            // item as sender.
            MenuServiceProvider.Instance.OnCutItem(sender, e);
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MenuServiceProvider.Instance.OnCopyItem(sender, e);
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MenuServiceProvider.Instance.OnPasteItem(sender, e);
        }
        #endregion

        #region SSP

		/// <summary>
		/// Caches the singleton state provider on first read.
		/// </summary>
		protected CStateServiceProvider SSP
		{
			get
			{
                if (_ssp == null) _ssp = CStateServiceProvider.Instance;
                return _ssp;
			}
		}

        #endregion

        #region Disposing

        /// <summary>
        /// Resets the current object so the property window no longer shows this control.
        /// Exceptions are swallowed so disposal always continues.
        /// </summary>
        protected virtual void ControlDisposing()
        {
            try
            {
                if (_ssp != null) _ssp.SetState(Application_CurrentObject.None);
            }
            catch {}
        }

        protected override void Dispose(bool disposing)
        {
            // Runs only on explicit disposal, not from the finalizer path.
            if (disposing) ControlDisposing();
            base.Dispose(disposing);
        }

        #endregion

        #region Root

        /// <summary>
        /// Records the root panel whenever the control is attached to a parent.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            if (Parent != null) m_rootPanel = LayoutPanel.RootPanel;
            base.OnParentChanged(e);
        }

        public LayoutPanel Root
        {
            get { return m_rootPanel; }
        }

        #endregion

        #region ID && Index

        /// <summary>
        /// Repairs the index first if another control shares it, so reading ID may change Index.
        /// The result joins the root ID and index with a bar: for a root ID "R1" and index 3 it is
        /// "R1|3".
        /// </summary>
        public string ID
        {
            get
            {
                if (IsIndexUnique(LayoutPanel.RootPanel.AllControls) == false)
                    CreateUniqueIndex();

                return string.Join("|", new object[] { LayoutPanel.RootPanel.ID, Index });
            }
        }

        public int Index
        {
            get { return m_index; }
            protected set { m_index = value; }
        }

        /// <summary>
        /// True when no other control in the sequence has this index; an empty sequence gives true.
        /// </summary>
        protected bool IsIndexUnique(IEnumerable<LayoutControl> ctrls)
        {
            return !ctrls.Any(ctrl => (ctrl != this) && (ctrl.Index == m_index));
        }

        /// <summary>
        /// Searches upward from 0 for the first free index. For example, if other controls use 0, 1
        /// and 3, the result is 2. The controls are copied to an array so each pass scans the same
        /// snapshot.
        /// </summary>
        public void CreateUniqueIndex()
        {
            m_index = 0;

            var controls = LayoutPanel.RootPanel.AllControls.ToArray();
            while (IsIndexUnique(controls) == false) m_index++;
        }

        #endregion

        #region Panel

        /// <summary>
        /// Null whenever the parent is not a LayoutPanel.
        /// </summary>
        public LayoutPanel LayoutPanel
        {
            get { return Parent as LayoutPanel; }
        }

        #endregion

        #region Empty Data

        /// <summary>
        /// Public read-only; it can only be set through the ILayoutControl interface below.
        /// </summary>
        private bool m_isEmpty;
        public bool IsEmpty
        {
            get { return m_isEmpty; }
        }

        #region ILayoutControl Members

        bool ILayoutControl.IsEmpty
        {
            get { return m_isEmpty; }
            set { m_isEmpty = value; }
        }

        #endregion

        #endregion

        #region State & Selection

        private bool m_isSelected;
        private string m_iconKey = "singleWin";
        private bool m_canSelect = true;

        public string DisplayName { get; set; }
        public string IconKey { get { return m_iconKey; } set { m_iconKey = value; } }
        public bool CanBeSelected { get { return m_canSelect; } set { m_canSelect = value; } }

        /// <summary>
        /// When CanBeSelected is false, the assignment is ignored, including a deselect. Selecting
        /// clears the flag of the root's previously selected control, which raises its own change
        /// notification. OnSelectedChanged fires even if the value did not change.
        /// </summary>
        public bool Selected
        {
            get { return m_isSelected; }
            set
            {
                if (m_canSelect == false) return;

                if (value == true)
                {
                    var selected = LayoutPanel.RootPanel.SelectedControl;
                    if ((selected != null) && (selected != this)) selected.Selected = false;
                }

                m_isSelected = value;
                OnSelectedChanged();
            }
        }

        public void Select()
        {
            this.Select(true);
        }

        /// <summary>
        /// With performUpdate false, the flag suppresses focus and the property window update for
        /// this call only. The finally block restores it even if selection throws.
        /// </summary>
        public void Select(bool performUpdate)
        {
            m_suspendUpdates = !performUpdate;

            try
            {
                Selected = true;
                if (m_suspendUpdates == false) Focus();
            }
            finally { m_suspendUpdates = false; }
        }

        #endregion

        #region Properties

        private LayoutControlProperties m_properties;
        public LayoutControlProperties Properties { get { return m_properties; } }

        #endregion

        #region Identification

        public string GetUniqueName(string baseName)
        {
            return GetUniqueName(baseName, 0);
        }
        /// <summary>
        /// Index 0 or less tries the bare name, higher values try "name n". Any other control with
        /// that exact name moves to the next number. For example, with "Chart" and "Chart 1" taken,
        /// index 0 yields "Chart 2". The recursion depth grows with the number of taken names.
        /// </summary>
        private string GetUniqueName(string baseName, int index)
        {
            string result = (index <= 0) ? baseName : string.Format("{0} {1}", baseName, index);

            foreach (var c in LayoutPanel.RootPanel.AllControls)
            {
                if (c != this)
                {
                    if (string.Compare(c.Name, result) == 0)
                    {
                        index++;
                        return GetUniqueName(baseName, index);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Makes index and name unique against the other controls. A taken name gets a number
        /// appended, so a taken "Chart 1" becomes "Chart 1 1".
        /// </summary>
        public void RefreshUniqueProperties()
        {
            CreateUniqueIndex();

            this.Name = GetUniqueName(this.Name, 0);
        }

        #endregion

        #region Initializing

        /// <summary>
        /// Starting at index 1 means a new control is named "DisplayName 1" even when the bare name
        /// is free. Property defaults are applied after the name is set.
        /// </summary>
        public virtual void InitNewControl()
        {
            CreateUniqueIndex();
            Name = GetUniqueName(DisplayName, 1);

            if (m_properties != null)
            {
                m_properties.InitDefaults();
                m_properties.Refresh();
            }
        }

        /// <summary>
        /// Subscribes to property changes so the bag follows edits, then calls the OnInitProperties
        /// hook.
        /// </summary>
        protected void InitProperties(LayoutControlProperties properties)
        {
            m_properties = properties;
            if (m_properties != null) m_properties.LayoutControlPropertyChanged += new Action<LayoutControl>(Properties_PropertyChanged);

            OnInitProperties();
        }

        protected virtual void OnInitProperties() { }

        /// <summary>
        /// Needs Properties to be set; it reads the current values into the bag.
        /// </summary>
        protected void RefreshPropertyBag()
        {
            m_propertyBag = m_properties.GetControlProperties();
        }

        private void Properties_PropertyChanged(LayoutControl sender)
        {
            // While the hosting panel is locked, changes are not captured, so ResetLayout goes
            // back to the last bag taken while unlocked.
            if ((this.LayoutPanel == null) || (this.LayoutPanel.Locked == false)) RefreshPropertyBag();
        }

        #endregion

        #region Layout

        /// <summary>
        /// Fills a new ControlLayout through the virtual overload, so derived data is included.
        /// </summary>
        public ELDENIA.Arena3D.Design.IControl StoreLayout()
        {
            ControlLayout layout = new ControlLayout();

            StoreLayout(layout);

            return layout;
        }

        /// <summary>
        /// Records the short type name, index, name and the live property values, not the stored
        /// bag.
        /// </summary>
        public virtual void StoreLayout(ELDENIA.Arena3D.Design.IControl layout)
        {
            layout.Type = GetType().Name;     
            layout.Index = Index;
            layout.Name = Name;

            if (m_properties != null) layout.PropertyBag = m_properties.GetControlProperties();
        }

        /// <summary>
        /// The bag is only stored here, and only if Properties exists and the bag is non-empty.
        /// ResetLayout is what applies it.
        /// </summary>
        public virtual void LoadLayout(ELDENIA.Arena3D.Design.IControl layout)
        {
            Index = layout.Index;
            Name = layout.Name;
            if ((m_properties != null) && !String.IsNullOrEmpty(layout.PropertyBag))
            {
                m_propertyBag = layout.PropertyBag;
            }
        }

        /// <summary>
        /// Reapplies the stored bag to Properties, undoing changes made since it was captured.
        /// </summary>
        public virtual void ResetLayout()
        {
            if (m_properties != null)
            {
                m_properties.SetControlProperties(m_propertyBag);
            }
        }

        #endregion

        #region Update State

        /// <summary>
        /// Makes the properties read-only while the panel is locked, and reruns OnSelectedChanged
        /// so the property window picks up the new state.
        /// </summary>
        public virtual void UpdateState()
        {
            var locked = LayoutPanel.Locked;

            if (Properties != null)
            {
                Properties.IsReadOnly = locked;
                OnSelectedChanged();
            }

            Invalidate();
        }

        #endregion

        #region BusinessClasses

        BCExplorerBase m_businessClass;
        /// <summary>
        /// Created once and reused, wrapping this control.
        /// </summary>
        public BCExplorerBase GetBusinessClass()
        {
            if (m_businessClass == null) m_businessClass = 
                new ELDENIA.Arena.Logic.BCLayoutControl(
                    new ELDENIA.Arena.Logic.VDCLayoutControl(this));

            return m_businessClass;
        }

        /// <summary>
        /// Publishes the business class with the active editor window as the current object. It is
        /// skipped during Select(false), and errors are reported.
        /// </summary>
        protected void SetPropertiesToolWindowContent()
        {
            try
            {
                if (m_suspendUpdates == false)
                {
                    var o = new Application_CurrentObject(GetBusinessClass(), EditorWindowsServiceProvider.Instance.ActiveEditorWindow);
                    SSP.SetState(o);
                }
            }
            catch (System.Exception x)
            {
                CReports.ReportError(x);
            }
        }

        /// <summary>
        /// Raises SelectedChanged, repaints the hosting panel and, for a selected control, updates
        /// the property window. Deselecting leaves the current object unchanged.
        /// </summary>
        protected virtual void OnSelectedChanged()
        {
            if (SelectedChanged != null) SelectedChanged(this);
            LayoutPanel.Invalidate();

            if (Selected == true) SetPropertiesToolWindowContent();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Captures the client area; the caller owns and must dispose the bitmap. A zero width or
        /// height makes the Bitmap constructor throw.
        /// </summary>
        protected Bitmap GetControlBitmap()
        {
            Bitmap result;

            result = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
            this.DrawToBitmap(result, ClientRectangle);
                
            return result;
        }

        /// <summary>
        /// Editing needs both document edit mode and an unlocked panel.
        /// </summary>
        protected virtual bool IsEditable
        {
            get { return (CDataAccessServiceProvider.Instance.DocumentPort.DocumentEditMode == EditMode.Edit) && (LayoutPanel.Locked == false); }
        }

        #endregion

        #region History

        /// <summary>
        /// The parent form must implement IActionHistoryContext; otherwise the cast fails.
        /// </summary>
        public bool IsHistoryEnabled
        {
            get { return ((IActionHistoryContext)ParentForm).IsHistoryEnabled; }
        }

        public ActionHistory History
        {
            get { return ((IActionHistoryContext)ParentForm).History; }
        }

        public ActionHistoryPath GetRootPath()
        {
            return LayoutPanel.GetRootPath();
        }

        /// <summary>
        /// Resolves the path from the cached root panel and returns the control hosted by the panel
        /// it reaches.
        /// </summary>
        public object GetContextByRootPath(ActionHistoryPath path, string objName = null)
        {
            return ((LayoutPanel)Root.GetContextByRootPath(path, null)).Control;
        }

        #endregion

        #region IPropertyEditorProvider Memebers

        IPropertyEditor IPropertyEditorProvider.Properties
        {
            get { return this.Properties; }
        }

        #endregion

        #region DragDrop

        public virtual bool CanDrag(Point startLocation)
        {
            return !LayoutPanel.Locked;
        }

        /// <summary>
        /// Selects this control, then offers its image as RTF and as a bitmap, plus a
        /// LayoutControlType entry wrapping the control.
        /// </summary>
        public virtual object GetData()
        {
            this.Select();

            DataObject dataObject = new DataObject();
            Bitmap controlImage = GetControlBitmap();
            RTF.RichTextFormat richText = new RTF.RichTextFormat();
            string rtfImageString = richText.GetImageRtf(controlImage);
            
            dataObject.SetData(DataFormats.Rtf, rtfImageString);
            dataObject.SetImage(controlImage);
            dataObject.SetData(new LayoutControlType(typeof(LayoutControl).Name, this));

            return dataObject;
        }

        public virtual DragDropEffects GetEffects()
        {
            if (IsEditable == false) return DragDropEffects.None;
            return DragDropEffects.Copy | DragDropEffects.Move;
        }

        /// <summary>
        /// Only the first dropped item is used. A move clears the source panel only when the source
        /// control is in another panel and its current layout equals the dragged data; the copy
        /// then goes into this panel and the clipboard is cleared. After either transfer, the new
        /// control receives any tags, is selected, and its business class is returned for refresh.
        /// </summary>
        public virtual void TransferData(TransferDataDTArgs tda)
        {
            IDataObject data = tda.Data;
            if (data.GetDataPresent(DtoHelper.FormatName))
            {
                DataItem[] items = DtoHelper.DataItemsFromDataObject(data);
                if ((items != null) && (items.Length > 0))
                {
                    var target = LayoutPanel;

                    switch (tda.TransferType)
                    {
                        case DragDropEffects.Move:
                            var orgControl = ELDENIA.Arena.Logic.BCLayoutControl.GetLayoutControlById(items[0].DataID);
                            if ((orgControl != null) && (orgControl.LayoutPanel != target) && 
                                    orgControl.StoreLayout().Equals(items[0].Data))
                            {
                                orgControl.LayoutPanel.ActionCleanup();
                            }

                            target.ActionCopy((ControlLayout)items[0].Data);
                            Clipboard.Clear();
                            break;
                        case DragDropEffects.Copy:
                            target.ActionCopy((ControlLayout)items[0].Data);
                            break;
                    }

                    if (target.Control != null)
                    {
                        if (items[0].Tags != null) target.Control.ProcessTransferDataTags(items[0].Tags);

                        target.Control.Select();

                        tda.ObjectsToUpdate = new Object[] { target.Control.GetBusinessClass() };
                    }
                }
            }
        }
        #endregion

        #region IDataTargetItem Members

        /// <summary>
        /// Accepts only layout-control items while editable, and refuses an item whose DataID
        /// equals this control's ID so a control cannot be dropped on itself.
        /// </summary>
        public virtual DragDropEffects GetTargetEffects(IDataObject data)
        {
            DragDropEffects effect = DragDropEffects.None;
            
            if (data.GetDataPresent(DtoHelper.FormatName) && (IsEditable == true))
            {
                var items = DtoHelper.DataItemsFromDataObject(data);
                if ((items != null) && (items.Length > 0) &&
                    (items[0].FullClassName == typeof(LayoutControl).FullName) &&
                    (items[0].DataID != ID))
                {
                    effect = DragDropEffects.Copy | DragDropEffects.Move;
                }
            }

            return effect;
        }

        /// <summary>
        /// Hook for derived controls to apply tags carried by a dropped item.
        /// </summary>
        protected virtual void ProcessTransferDataTags(SortedList tags)
        {
        }

        #endregion

        #region IDragSource Members

        /// <summary>
        /// Wraps the stored layout with the document name and this control's ID; that ID is what
        /// GetTargetEffects and TransferData compare against.
        /// </summary>
        public virtual DataItem CreateDataItem()
        {
            var layout = StoreLayout();
            DataItem item = new DataItem(
                "Visualization", 
                CDataAccessServiceProvider.Instance.DocumentPort.DocumentFullName,
                layout, DataItemType.Object, ID,
                typeof(LayoutControl).FullName, 
                DragDropEffects.Copy | DragDropEffects.Move);

            return item;
        }

        /// <summary>
        /// Empty controls and non-editable layouts cannot be dragged out.
        /// </summary>
        public virtual DragDropEffects GetSourceEffects()
        {
            if ((IsEmpty) || (IsEditable == false)) return DragDropEffects.None;
            return DragDropEffects.Copy | DragDropEffects.Move;
        }

        public virtual DataObject CreateDataObject(DragDropEffects requestedOperation)
        {
            return DtoHelper.CreateDataObject(new DataItem[] { CreateDataItem() });
        }

        #endregion
    }
}
