/*
 * Explorer tool window that shows the tree belonging to the active editor window rather than the
 * whole document. When an editor is activated, the window asks the editor's data object for its
 * context root and loads that tree. It remembers the selected and expanded nodes per root ID, so
 * returning to an editor restores them. With no root it shows a no-data label. Tree selection is
 * published as the Application_CurrentObject state, and inserts from menus or toolbars are routed
 * to the current node, then reported as dirty and modified.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ComCtrlsNet;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.RenderClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.Arena.UI.Visualization.ToolWindows
{
    /// <summary>
    /// Registers the window with the tool-window service, including its help page name and the
    /// Ctrl+Shift+E shortcut.
    /// </summary>
    [ToolWnd("editorexplorer", "Editor_Explorer.htm", true, false, Shortcut.CtrlShiftE, "Edit")]
    public class EditorExplorerToolWindow : ExplorerToolWindowBase
    {
        #region Member Variables
        /// <summary>
        /// Name of the resource file that CreateResourceManagerInstance searches for in this
        /// assembly.
        /// </summary>
        private const string VISUALIZATION_TOOL_WINDOW_RESOURCE_FILE = "ToolWindowsResources";
        private System.Windows.Forms.Label m_LabelNoData;
        private CStateServiceProvider m_StateService = CStateServiceProvider.Instance;

        /// <summary>
        /// Snapshot of one tree's layout: the ID of the selected node and the IDs of the expanded
        /// nodes.
        /// </summary>
        private class ExplorerMemoInfo
        {
            public string CurrentNode { get; private set; }
            public string[] ExpandedNodes { get; private set; }

            public ExplorerMemoInfo(string currentNode, params string [] expandedNodes)
            {
                CurrentNode = currentNode;
                ExpandedNodes = expandedNodes;
            }
        }

        /// <summary>
        /// Layouts keyed by root ID. Saving the same root again overwrites its entry, and entries
        /// are never removed here, so they last for the window's lifetime.
        /// </summary>
        Dictionary<string, ExplorerMemoInfo> m_ExplorerMemos = new Dictionary<string,ExplorerMemoInfo>();
        #endregion
        #region Other Stuff
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_LabelNoData = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_LabelNoData
            // 
            this.m_LabelNoData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_LabelNoData.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LabelNoData.ForeColor = System.Drawing.Color.DimGray;
            this.m_LabelNoData.Location = new System.Drawing.Point(0, 0);
            this.m_LabelNoData.Name = "m_LabelNoData";
            this.m_LabelNoData.Size = new System.Drawing.Size(150, 150);
            this.m_LabelNoData.TabIndex = 0;
            this.m_LabelNoData.Text = "There is currently no data to display.";
            this.m_LabelNoData.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Controls.Add(this.m_LabelNoData);
            this.Controls.SetChildIndex(this.m_LabelNoData, 0);
            this.ResumeLayout(false);
            
            m_StateService.SubscribeState(OnCurrentObjectChangedHandler, typeof(Application_CurrentObject));
            m_StateService.SubscribeState(OnRefreshStateHandler, typeof(Application_Refresh), false);
        }
        #endregion

        #region Contruct / Dispose / Localize

        /// <summary>
        /// This constructor is for Designer purposes only.
        /// To instantiate the ExplorerToolWindow use any of other overloads of constructor.
        /// </summary>
        [Obsolete("This constructor is for Designer purposes only. To instantiate the ExplorerToolWindow use any of other overloads of constructor.", true)]
        public EditorExplorerToolWindow()
        {
            InitializeComponent();

            Localize();
        }

        public EditorExplorerToolWindow(ToolWindowsServiceProvider twsp)
            : base(twsp)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            Localize();
        }

        private void Localize()
        {
            // Replaces the designer's default label text with the localized string from the
            // application resources.
            m_LabelNoData.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "EditorExplorerToolWindow.m_LabelNoData.Text");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribing pairs with the two subscriptions made in InitializeComponent.
            // Exceptions during this cleanup are swallowed so base disposal still runs.
            if (disposing)
            {
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                    m_StateService.UnsubscribeState(OnCurrentObjectChangedHandler, typeof(Application_CurrentObject));
                    m_StateService.UnsubscribeState(OnRefreshStateHandler, typeof(Application_Refresh));
                }
                catch (Exception)
                {
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>Creates instance of ResourceManager which loads resources from assembly resources.</summary>
        /// <remarks>In case of localization we have an option of creating additional resources files for application and loading resources from them using LoadResourcesFromAssembly method.</remarks>
        protected override System.Resources.ResourceManager CreateResourceManagerInstance()
        {
            try
            {
                // Returns null instead of throwing when the resource file cannot be found or
                // loaded.
                return new System.Resources.ResourceManager(ResourceHelper.SearchAssemblyResourceFile(this.GetType().Assembly, VISUALIZATION_TOOL_WINDOW_RESOURCE_FILE), this.GetType().Assembly);
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        #endregion
        #region ExplorerToolWindow Members

        protected override void InitializeTree()
        {
            this._iconFormat = IconDisplayFormat.Small;
            // Small icons are drawn from the shared 24x16 image list.
            this._ExplorerCtrl.ImageList = GraphicsServiceProvider.Instance.ImageList24x16;

            InitializeCulture();
        }

        /// <summary>
        /// Builds the tree for a context root, or clears it when the root is null. If building the
        /// render class throws, an empty render carrying the error message is shown instead. A
        /// saved layout for the same root ID reselects its node during initialization and then
        /// re-expands the saved nodes. The busy status is ended even if loading fails.
        /// </summary>
        protected void LoadTree(BCExplorerRootBase bcRoot)
        {
            RCBase render = null;

            try
            {
                if (bcRoot != null)
                    render = bcRoot.GetRenderClass(this, _iconFormat, false);
            }
            catch (Exception ex)
            {
                render = RCBase.CreateEmpty(ex.Message, _iconFormat, this);
            }

            if (render != null)
            {
                StatusBarServiceProvider sbsp = StatusBarServiceProvider.Instance;
                sbsp.BeginBusyStatus();
                try
                {
                    _ExplorerCtrl.ReleaseExplorer();
                    string nodeID = null;
                    ExplorerMemoInfo mi = null;
                    // bcRoot cannot be null here, because render is only assigned after bcRoot was
                    // found non-null.
                    if(m_ExplorerMemos.ContainsKey(bcRoot.ID))
                    {
                        mi = m_ExplorerMemos[bcRoot.ID];
                        nodeID = mi.CurrentNode;
                    }
                    _ExplorerCtrl.InitializeTree(render, nodeID);
                    if(mi != null && mi.ExpandedNodes != null)
                    {
                        _ExplorerCtrl.ExpandedNodesIDs = mi.ExpandedNodes;
                    }
                }
                catch (Exception ex)
                {
                    CReports.ReportError(ex);
                }
                finally
                {
                    sbsp.EndBusyStatus();
                }
            }
            else
            {
                _ExplorerCtrl.ReleaseExplorer();
                // Forcing the state clears any selection still published from the previous tree.
                this.SetStateExplorer_CurrentObject(null, true, true);
            }
        }

        protected override string ToolWindowName
        {
            get
            {
                return "EditorExplorer";
            }
        }

        /// <summary>
        /// Unless forced, publishing is skipped in two cases: the current state already holds an
        /// object with the same ID, or both the state and the new object are empty. For example,
        /// selecting the node already published as current leaves the state alone. Errors are
        /// reported rather than thrown.
        /// </summary>
        protected override void SetStateExplorer_CurrentObject(BCBase scCurrentObject, bool noFocusRestrictions, bool forceSetState)
        {
            try
            {
                bool updateState = true;

                if (!forceSetState)
                {
                    Application_CurrentObject state = m_StateService.GetState(typeof(Application_CurrentObject)) as Application_CurrentObject;

                    if (state != null && state.Value != null)
                    {
                        if (scCurrentObject != null && state.Value.ID == scCurrentObject.ID)
                            updateState = false;
                    }
                    else if (scCurrentObject == null)
                        updateState = false;
                }

                if (updateState)
                {
                    Application_CurrentObject newState = new Application_CurrentObject(scCurrentObject, this);
                    newState.IgnoreSender(this);
                    m_StateService.SetState(newState);
                }
            }
            catch (Exception ex)
            {
                CReports.ReportError(ex);
            }
        }

        #endregion
        #region State Handlers/Rule

        /// <summary>
        /// Runs for DataAccess_DocumentLoaded with priority 49. It looks up the registered window
        /// lazily, forwards the state to OnDocumentLoadedHandler, and always lets the state apply.
        /// </summary>
        [StateRule("DataAccess_DocumentLoaded", 49)]
        private class DocumentLoadedStateRule : StateRuleBase
        {
            private EditorExplorerToolWindow _explorer = null;

            public DocumentLoadedStateRule(string packageId, int priority) : base(packageId, priority)
            {
            }

            public override RuleResult Apply(ref StateBase newState)
            {
                try
                {
                    // A failed lookup is ignored, so the rule just passes the state through until
                    // a window exists.
                    if (_explorer == null)
                        _explorer = Instance;
                }
                catch { }

                if(_explorer != null)
                    _explorer.OnDocumentLoadedHandler(newState);

                return RuleResult.ApplyState;
            }
        }

        protected override ELDENIA.ADK.UI.Services.DataAccessPort DataAccessDocumentPort
        {
            get
            {
                return CDataAccessServiceProvider.Instance.DocumentPort;
            }
        }
        /// <summary>
        /// Stores the layout of the tree currently shown under its root ID. It must run before
        /// LoadTree replaces the tree, or that layout is lost.
        /// </summary>
        private void SaveExplorerLayout()
        {
            if (RootNode != null)
            {
                BCExplorerRootBase r = RootNode.SCReference as BCExplorerRootBase;
                if (r != null)
                {
                    m_ExplorerMemos[r.ID] = new ExplorerMemoInfo(CurrentNodeID, _ExplorerCtrl.ExpandedNodesIDs);
                }
            }
        }

        #endregion
        #region Custom Methods
        private void SetDefaultBannerVisibility(bool value)
        {
            m_LabelNoData.Visible = value;
        }

        /// <summary>
        /// On activation, the tree is reloaded only if the activated data matches the active editor
        /// window's data object by ID. On deactivation, it is cleared when no editor windows remain
        /// or the deactivated data still matches the active one. Any other state type also clears
        /// the tree. Layout is saved before each reload triggered by an editor change.
        /// </summary>
        protected override void OnLastEditorChange(StateBase state)
        {
            EditorWindows_LastEditorChange editorChange = state as EditorWindows_LastEditorChange;
            if (editorChange != null)
            {
                ELDENIA.ADK.UI.Editors.EditorWindow ew = EditorWindowsServiceProvider.Instance.ActiveEditorWindow;

                switch (editorChange.Action)
                {
                    case EditorChangeAction.Activated:
                        {
                            if (ew != null && ew.DataObject != null &&
                                ew.DataObject.ID == editorChange.Data.ID)
                            {
                                BCExplorerRootBase newRoot = null;
                                // Data objects that are not explorer items give no context root,
                                // so the banner is shown and the tree is cleared.
                                if (editorChange.Data is BCExplorerBase)
                                {
                                    newRoot = ((BCExplorerBase)editorChange.Data).GetContextRoot();
                                }
                                SetDefaultBannerVisibility(newRoot == null);

                                // Save the explorer layout.
                                SaveExplorerLayout();
                                LoadTree(newRoot);
                            }

                            break;
                        }
                    case EditorChangeAction.Deactivated:
                        {
                            if (EditorWindowsServiceProvider.Instance.EditorWindows.Count == 0 ||
                                (ew != null && ew.DataObject != null &&
                                ew.DataObject.ID == editorChange.Data.ID))
                            {
                                SetDefaultBannerVisibility(true);

                                // Save the explorer layout.
                                SaveExplorerLayout();
                                LoadTree(null);
                            }

                            break;
                        }
                    default:
                        break;
                }
            }
            else
            {
                SetDefaultBannerVisibility(true);
                LoadTree(null);
            }
        }

        /// <summary>
        /// When this window holds focus, its current object is republished with forcing, so it
        /// replaces a selection made elsewhere; errors are ignored.
        /// </summary>
        protected override void OnFocusedControlChange(StateBase state)
        {
            try
            {
                if (this.ContainsFocus)
                {
                    if (RootNode != null)
                        SetStateExplorer_CurrentObject(CurrentObject, true, true);
                }
            }
            catch
            { }
        }

        #endregion

        /// <summary>
        /// Same context-root lookup as on activation, taken from whichever editor window is active
        /// now; null when there is none.
        /// </summary>
        protected override BCExplorerRootBase GetExplorerRoot()
        {
            EditorWindow ew = EditorWindowsServiceProvider.Instance.ActiveEditorWindow;
            if (ew != null)
            {
                BCExplorerBase ec = ew.DataObject as BCExplorerBase;
                if (ec != null)
                    return ec.GetContextRoot();
            }
            return null;
        }

        /// <summary>
        /// A refresh state updates the whole tree from its root node; with no tree loaded nothing
        /// happens.
        /// </summary>
        private void OnRefreshStateHandler(StateBase state)
        {
            if(RootNode != null)
                RootNode.UpdateNode(true);
        }


        public static EditorExplorerToolWindow Instance
        {
            get
            {
                // The registered instance from the tool-window service, or null if none of this
                // type is registered.
                return ToolWindowsServiceProvider.Instance[typeof(EditorExplorerToolWindow)] as EditorExplorerToolWindow;
            }
        }

        public override void InsertObject(object Sender, EventArgs e)
        {
            InsertObject(Sender, e, false);
        }

        /// <summary>
        /// The action parameter of a menu item or toolbar button goes into InsertInfo; other
        /// senders pass an empty string. If the current node accepts the insert, the document is
        /// marked dirty. Each inserted item is wrapped in a business class if needed and announced
        /// as inserted. Errors are reported, not thrown.
        /// </summary>
        protected override void InsertObject(object Sender, EventArgs e, bool includingRefresh)
        {
            try
            {
                string param = "";

                if (Sender is MenuItemEx)
                    param = ((MenuItemEx)Sender).ActionParameter;
                else if (Sender is ToolBarButtonEx)
                    param = ((ToolBarButtonEx)Sender).ActionParameter;
                InsertInfo info = new InsertInfo(null, "", param);
                RCBase node = _ExplorerCtrl.CurrentNode;
                if (node != null && node.Insert(info))
                {
                    object[] values = info.InsertedList;
                    if (values != null && values.Length > 0)
                    {
                        SetStateDataAccess_Dirty();

                        if (includingRefresh)
                            RefreshTree();

                        BCBase bc;
                        foreach (object o in values)
                        {
                            bc = null;

                            bc = o as BCBase;
                            if (bc == null)
                                bc = CDataAccessServiceProvider.Instance.CreateBusinessClass(o);

                            if (bc != null)
                            {
                                CStateServiceProvider.Instance.SetState(new DataAccess_ObjectModified(bc, ModificationType.Inserted));
                            }
                        }
                    }


                    // Runs whenever the node accepted the insert, even if nothing was returned, so
                    // the node is refreshed and expanded to show new children.
                    _ExplorerCtrl.CurrentNode.UpdateNode(true);
                    _ExplorerCtrl.CurrentNode.Expand();


                    // A node ID supplied by the insert moves the selection onto that node.
                    if (info.SelectNodeID != null && info.SelectNodeID != "")
                        _ExplorerCtrl.CurrentNodeID = info.SelectNodeID;
                }
            }
            catch (Exception ex)
            {
                CReports.ReportError(this, ex);
            }
        }
    }
}
