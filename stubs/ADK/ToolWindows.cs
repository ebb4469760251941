// Stand-in for the host framework's tool windows (ELDENIA.ADK.UI.ToolWindows and
// ELDENIA.ADK.UI.Services.ToolWindowsServiceProvider) as plain WinForms controls: the registry of [ToolWnd]
// windows, the property window, the explorer base with its tree, the document explorer, the task list and a blank
// thumbnails window.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Logging;
using ELDENIA.ADK.UI.Navigation;
using ELDENIA.ADK.UI.RenderClasses;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>Carries a tool window.</summary>
    public class ToolWindowEventArgs : EventArgs
    {
        public ToolWindowEventArgs(ToolWindow toolWindow)
        {
            ToolWindow = toolWindow;
        }

        public ToolWindow ToolWindow { get; private set; }
    }

    /// <summary>The tool windows by name; null for an unknown name.</summary>
    public class ToolWindowLookup
    {
        private readonly ToolWindowsServiceProvider m_owner;

        internal ToolWindowLookup(ToolWindowsServiceProvider owner)
        {
            m_owner = owner;
        }

        public ToolWindow this[string name]
        {
            get
            {
                foreach (KeyValuePair<Type, string> entry in m_owner.ToolWindowTypes)
                {
                    if (entry.Value == name)
                    {
                        return m_owner[entry.Key];
                    }
                }
                return null;
            }
        }
    }

    /// <summary>Creates the tool windows (host windows and the plug-ins' [ToolWnd] classes) once, on first use.</summary>
    public class ToolWindowsServiceProvider : INavigationService
    {
        private static ToolWindowsServiceProvider s_instance;
        private readonly Dictionary<Type, string> m_types = new Dictionary<Type, string>();
        private readonly Dictionary<Type, ToolWindow> m_windows = new Dictionary<Type, ToolWindow>();

        private ToolWindowsServiceProvider()
        {
            ToolWindows = new ToolWindowLookup(this);
            RegisterToolWindow(typeof(DocumentExplorerToolWindow), typeof(DocumentExplorerToolWindow).Name);
            RegisterToolWindow(typeof(PropertyToolWindow), typeof(PropertyToolWindow).Name);
            RegisterToolWindow(typeof(TaskListControl), typeof(TaskListControl).Name);
            RegisterToolWindow(typeof(ThumbnailsToolWindow), "ThumbnailsTW");
        }

        public static ToolWindowsServiceProvider Instance
        {
            get { return s_instance ?? (s_instance = new ToolWindowsServiceProvider()); }
        }

        /// <summary>Raised when a tool window asks to be shown; the shell shows its pane.</summary>
        public event EventHandler<ToolWindowEventArgs> ToolWindowActivated;

        /// <summary>Registered tool window classes and their names.</summary>
        public IDictionary<Type, string> ToolWindowTypes
        {
            get { return m_types; }
        }

        public ToolWindowLookup ToolWindows { get; private set; }

        /// <summary>The tool window of that class, created on first use; null for an unregistered class.</summary>
        public ToolWindow this[Type toolWindowType]
        {
            get
            {
                ToolWindow window;
                if (!m_windows.TryGetValue(toolWindowType, out window) && m_types.ContainsKey(toolWindowType))
                {
                    window = (ToolWindow)Activator.CreateInstance(toolWindowType, this);
                    window.Name = m_types[toolWindowType];
                    m_windows[toolWindowType] = window;
                }
                return window;
            }
        }

        internal void RegisterToolWindow(Type type, string name)
        {
            m_types[type] = name;
        }

        internal void OnActivated(ToolWindow window)
        {
            if (ToolWindowActivated != null)
            {
                ToolWindowActivated(this, new ToolWindowEventArgs(window));
            }
        }

        #region INavigationService

        public string ID
        {
            get { return typeof(ToolWindowsServiceProvider).Name; }
        }

        public INavigationService ParentService
        {
            get { return NavigationServiceProvider.Instance; }
        }

        public NavigationServicePriority Priority
        {
            get { return NavigationServicePriority.Low; }
        }

        /// <summary>The next segment names an explorer window; selects the node with the segment's object ID there.</summary>
        public bool NavigateObject(NavigationInfo navigationInfo)
        {
            if (!navigationInfo.MoveToNextSegment())
            {
                return false;
            }
            ExplorerToolWindowBase explorer = ToolWindows[navigationInfo.NavigationPath.ServiceID] as ExplorerToolWindowBase;
            if (explorer == null || !explorer.SelectNode(navigationInfo.NavigationPath.DataObjectID))
            {
                return false;
            }
            explorer.ActivateTool(true);
            return true;
        }

        public NavigationInfo CreateNavigationInfo(object targetObject)
        {
            BCBase bc = targetObject as BCBase;
            return bc == null ? null : new NavigationInfo(new[]
            {
                new NavigationSegment(ID),
                new NavigationSegment(typeof(DocumentExplorerToolWindow).Name,
                    new[] { new NavigationAttribute(NavigationAttributeType.ObjectID, bc.ID) })
            });
        }

        #endregion
    }
}

namespace ELDENIA.ADK.UI.ToolWindows
{
    /// <summary>A window the shell shows in a pane.</summary>
    public class ToolWindow : UserControl
    {
        /// <summary>Shows the window (through the shell) and, if asked, focuses it.</summary>
        public void ActivateTool(bool setFocus)
        {
            Visible = true;
            ToolWindowsServiceProvider.Instance.OnActivated(this);
            if (setFocus)
            {
                Focus();
            }
        }
    }

    /// <summary>The property window: a property grid on the current object's property wrapper.</summary>
    public class PropertyToolWindow : ToolWindow
    {
        private readonly PropertyGridEx m_grid = new PropertyGridEx();

        public PropertyToolWindow(ToolWindowsServiceProvider serviceProvider)
        {
            m_grid.Dock = DockStyle.Fill;
            Controls.Add(m_grid);
            Text = "Properties";
            CStateServiceProvider.Instance.SubscribeState(OnCurrentObjectChanged, typeof(Application_CurrentObject));
            StateBase current = CStateServiceProvider.Instance.GetState(typeof(Application_CurrentObject));
            if (current != null)
            {
                OnCurrentObjectChanged(current);
            }
        }

        public static PropertyToolWindow Instance
        {
            get { return (PropertyToolWindow)ToolWindowsServiceProvider.Instance[typeof(PropertyToolWindow)]; }
        }

        /// <summary>The property editor shown, or null.</summary>
        public object SelectedObject
        {
            get { return m_grid.SelectedObject; }
            set
            {
                PGWBase old = m_grid.SelectedObject as PGWBase;
                if (old != null)
                {
                    old.RefreshContent -= OnWrapperRefresh;
                }
                m_grid.SelectedObject = value;
                PGWBase wrapper = value as PGWBase;
                if (wrapper != null)
                {
                    wrapper.RefreshContent += OnWrapperRefresh;
                }
            }
        }

        public void RefreshContent()
        {
            m_grid.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CStateServiceProvider.Instance.UnsubscribeState(OnCurrentObjectChanged, typeof(Application_CurrentObject));
            }
            base.Dispose(disposing);
        }

        private void OnCurrentObjectChanged(StateBase state)
        {
            BCExplorerBase bc = ((Application_CurrentObject)state).Value as BCExplorerBase;
            SelectedObject = bc == null ? null : bc.PropertyEditor;
        }

        private void OnWrapperRefresh(object sender, EventArgs e)
        {
            RefreshContent();
        }
    }

    /// <summary>The tree of an explorer window: one <see cref="RCBase"/> per business class.</summary>
    public class ExplorerControl : TreeView
    {
        private TreeNode m_doubleClickNode;
        private TreeNode m_notifiedNode;

        public ExplorerControl()
        {
            HideSelection = false;
        }

        /// <summary>Raised when the selected node changed.</summary>
        public event EventHandler CurrentNodeChanged;

        public RCBase RootNode
        {
            get { return Nodes.Count > 0 ? Nodes[0] as RCBase : null; }
        }

        public RCBase CurrentNode
        {
            get { return SelectedNode as RCBase; }
        }

        /// <summary>ID of the selected node's business class; setting it selects that node (if present).</summary>
        public string CurrentNodeID
        {
            get { return CurrentNode == null ? null : CurrentNode.Name; }
            set
            {
                TreeNode node = FindNode(Nodes, value);
                if (node != null)
                {
                    SelectedNode = node;
                    NotifySelected(node);
                }
            }
        }

        /// <summary>IDs of the expanded nodes.</summary>
        public string[] ExpandedNodesIDs
        {
            get
            {
                List<string> ids = new List<string>();
                CollectExpanded(Nodes, ids);
                return ids.ToArray();
            }
            set
            {
                foreach (string id in value)
                {
                    TreeNode node = FindNode(Nodes, id);
                    if (node != null)
                    {
                        node.Expand();
                    }
                }
            }
        }

        /// <summary>Shows the tree under <paramref name="root"/> and selects the node with <paramref name="selectNodeId"/>.</summary>
        public void InitializeTree(RCBase root, string selectNodeId)
        {
            BeginUpdate();
            try
            {
                Nodes.Clear();
                Nodes.Add(root);
                root.UpdateNode(true);
                root.Expand();
                SelectedNode = FindNode(Nodes, selectNodeId) ?? root;
            }
            finally
            {
                EndUpdate();
            }
            NotifySelected(SelectedNode);
        }

        public void ReleaseExplorer()
        {
            Nodes.Clear();
            m_notifiedNode = null;
        }

        /// <summary>The node with that ID in <paramref name="nodes"/> or below; null if none.</summary>
        public static TreeNode FindNode(TreeNodeCollection nodes, string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            foreach (TreeNode node in nodes)
            {
                TreeNode found = node.Name == id ? node : FindNode(node.Nodes, id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            NotifySelected(e.Node);
        }

        /// <summary>Tells the node and the window about a new selection once (also without a window handle).</summary>
        private void NotifySelected(TreeNode selected)
        {
            if (selected == m_notifiedNode)
            {
                return;
            }
            m_notifiedNode = selected;
            RCBase node = selected as RCBase;
            if (node != null)
            {
                node.OnSelected();
            }
            if (CurrentNodeChanged != null)
            {
                CurrentNodeChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            m_doubleClickNode = e.Clicks == 2 ? GetNodeAt(e.Location) : null;
            base.OnMouseDown(e);
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            e.Cancel |= IsBlockedDoubleClick(e.Node);
            base.OnBeforeExpand(e);
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            e.Cancel |= IsBlockedDoubleClick(e.Node);
            base.OnBeforeCollapse(e);
        }

        /// <summary>A double click opens the editor registered for the node's data object.</summary>
        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseDoubleClick(e);
            m_doubleClickNode = null;
            RCBase node = e.Node as RCBase;
            if (node != null && EditorWindowsServiceProvider.Instance.GetEditorRegistration(node.SCReference) != null)
            {
                EditorWindowsServiceProvider.Instance.OpenEditor(node.SCReference);
            }
        }

        private bool IsBlockedDoubleClick(TreeNode node)
        {
            RCBase rc = node as RCBase;
            return node == m_doubleClickNode && rc != null && !rc.ExpandOnDoubleClick;
        }

        private static void CollectExpanded(TreeNodeCollection nodes, List<string> ids)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.IsExpanded)
                {
                    ids.Add(node.Name);
                }
                CollectExpanded(node.Nodes, ids);
            }
        }
    }

    /// <summary>Base of the explorer windows: a tree of business classes that publishes the selected one.</summary>
    public abstract class ExplorerToolWindowBase : ToolWindow
    {
        protected IContainer components;
        protected IconDisplayFormat _iconFormat = IconDisplayFormat.Small;
        protected ExplorerControl _ExplorerCtrl;
        private ResourceManager m_resources;
        private bool m_selecting;

        /// <summary>For the designer only.</summary>
        protected ExplorerToolWindowBase()
        {
            _ExplorerCtrl = new ExplorerControl();
            _ExplorerCtrl.Dock = DockStyle.Fill;
            Controls.Add(_ExplorerCtrl);
        }

        protected ExplorerToolWindowBase(ToolWindowsServiceProvider serviceProvider)
            : this()
        {
            _ExplorerCtrl.CurrentNodeChanged += OnCurrentNodeChanged;
            CStateServiceProvider.Instance.SubscribeState(OnLastEditorChange, typeof(EditorWindows_LastEditorChange));
            CStateServiceProvider.Instance.SubscribeState(OnObjectModified, typeof(DataAccess_ObjectModified));
            InitializeTree();
        }

        /// <summary>The root node of the tree; null when empty.</summary>
        public RCBase RootNode
        {
            get { return _ExplorerCtrl.RootNode; }
        }

        /// <summary>ID of the selected node's business class.</summary>
        public string CurrentNodeID
        {
            get { return _ExplorerCtrl.CurrentNodeID; }
        }

        /// <summary>The selected business class.</summary>
        public BCBase CurrentObject
        {
            get { return _ExplorerCtrl.CurrentNode == null ? null : _ExplorerCtrl.CurrentNode.SCReference; }
        }

        protected abstract string ToolWindowName { get; }

        protected abstract DataAccessPort DataAccessDocumentPort { get; }

        /// <summary>Selects the node with this ID; false when the tree has none.</summary>
        public bool SelectNode(string id)
        {
            if (ExplorerControl.FindNode(_ExplorerCtrl.Nodes, id) == null)
            {
                return false;
            }
            _ExplorerCtrl.CurrentNodeID = id;
            return true;
        }

        /// <summary>Inserts what the sender's action names (its Tag) under the selected node.</summary>
        public virtual void InsertObject(object sender, EventArgs e)
        {
            InsertObject(sender, e, true);
        }

        /// <summary>Inserts under the selected node; marks the document dirty and announces the inserted objects.</summary>
        protected virtual void InsertObject(object sender, EventArgs e, bool includingRefresh)
        {
            ToolStripItem item = sender as ToolStripItem;
            InsertInfo info = new InsertInfo(null, "", item == null ? "" : item.Tag as string);
            RCBase node = _ExplorerCtrl.CurrentNode;
            if (node == null || !node.Insert(info) || info.InsertedList == null)
            {
                return;
            }
            SetStateDataAccess_Dirty();
            foreach (object inserted in info.InsertedList)
            {
                BCBase bc = inserted as BCBase ?? CDataAccessServiceProvider.Instance.CreateBusinessClass(inserted);
                if (bc != null)
                {
                    CStateServiceProvider.Instance.SetState(new DataAccess_ObjectModified(bc, ModificationType.Inserted));
                }
            }
            if (includingRefresh)
            {
                RefreshTree();
            }
        }

        protected abstract void InitializeTree();

        protected abstract BCExplorerRootBase GetExplorerRoot();

        protected virtual ResourceManager CreateResourceManagerInstance()
        {
            return null;
        }

        /// <summary>Takes the window's caption from its resources ("&lt;ToolWindowName&gt;.Text"), else its name.</summary>
        protected void InitializeCulture()
        {
            m_resources = CreateResourceManagerInstance();
            string text = null;
            try
            {
                text = m_resources == null ? null : m_resources.GetString(ToolWindowName + ".Text");
            }
            catch (MissingManifestResourceException)
            {
            }
            Text = text ?? ToolWindowName;
        }

        /// <summary>Publishes the selected object as <see cref="Application_CurrentObject"/> (not back to this window).</summary>
        protected virtual void SetStateExplorer_CurrentObject(BCBase currentObject, bool noFocusRestrictions, bool forceSetState)
        {
            Application_CurrentObject state = new Application_CurrentObject(currentObject, this);
            state.IgnoreSender(this);
            CStateServiceProvider.Instance.SetState(state);
        }

        protected virtual void OnLastEditorChange(StateBase state)
        {
        }

        protected virtual void OnFocusedControlChange(StateBase state)
        {
        }

        /// <summary>
        /// Selects the node of the object another window made current. A node of the same type that stands for another
        /// object under that ID (one the current object replaced, as a dropped control replaces another) is rebuilt first.
        /// </summary>
        protected void OnCurrentObjectChangedHandler(StateBase state)
        {
            BCBase current = ((Application_CurrentObject)state).Value;
            RCBase node = current == null ? null : ExplorerControl.FindNode(_ExplorerCtrl.Nodes, current.ID) as RCBase;
            if (node != null && node.SCReference != current && node.SCReference.GetType() == current.GetType())
            {
                RefreshTree();
            }
            if (node != null)
            {
                m_selecting = true;
                try
                {
                    _ExplorerCtrl.CurrentNodeID = current.ID;
                }
                finally
                {
                    m_selecting = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds the tree from <see cref="GetExplorerRoot"/> when a document was loaded (selecting the root without
        /// publishing it); empties it when unloaded.
        /// </summary>
        protected void OnDocumentLoadedHandler(StateBase state)
        {
            StateBoolean loaded = state as StateBoolean;
            _ExplorerCtrl.ReleaseExplorer();
            BCExplorerRootBase root = loaded == null || loaded.Value ? GetExplorerRoot() : null;
            if (root != null)
            {
                m_selecting = true;
                try
                {
                    _ExplorerCtrl.InitializeTree(root.GetRenderClass(this, _iconFormat, false), null);
                }
                finally
                {
                    m_selecting = false;
                }
            }
        }

        protected void SetStateDataAccess_Dirty()
        {
            CStateServiceProvider.Instance.SetState(new DataAccess_Dirty(true));
        }

        /// <summary>Rebuilds the nodes, keeping the selection and the expanded nodes.</summary>
        protected void RefreshTree()
        {
            if (RootNode == null)
            {
                return;
            }
            string current = CurrentNodeID;
            string[] expanded = _ExplorerCtrl.ExpandedNodesIDs;
            m_selecting = true;
            try
            {
                // Nodes about to be dropped must not hand the selection on to their neighbours.
                _ExplorerCtrl.SelectedNode = null;
                RootNode.UpdateNode(true);
                _ExplorerCtrl.ExpandedNodesIDs = expanded;
                _ExplorerCtrl.CurrentNodeID = current;
            }
            finally
            {
                m_selecting = false;
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            OnFocusedControlChange(null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CStateServiceProvider.Instance.UnsubscribeState(OnLastEditorChange, typeof(EditorWindows_LastEditorChange));
                CStateServiceProvider.Instance.UnsubscribeState(OnObjectModified, typeof(DataAccess_ObjectModified));
            }
            base.Dispose(disposing);
        }

        /// <summary>A change announced by any window (an inserted, removed or changed object) rebuilds the nodes.</summary>
        private void OnObjectModified(StateBase state)
        {
            RefreshTree();
        }

        private void OnCurrentNodeChanged(object sender, EventArgs e)
        {
            if (!m_selecting)
            {
                SetStateExplorer_CurrentObject(CurrentObject, false, false);
            }
        }
    }

    /// <summary>The document explorer: the tree of the open document's business classes.</summary>
    public class DocumentExplorerToolWindow : ExplorerToolWindowBase
    {
        public DocumentExplorerToolWindow(ToolWindowsServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            CStateServiceProvider.Instance.SubscribeState(OnDocumentLoadedHandler, typeof(DataAccess_DocumentLoaded));
            CStateServiceProvider.Instance.SubscribeState(OnCurrentObjectChangedHandler, typeof(Application_CurrentObject));
            if (DataAccessDocumentPort.IsLoaded)
            {
                OnDocumentLoadedHandler(new DataAccess_DocumentLoaded(true));
            }
        }

        public static DocumentExplorerToolWindow Instance
        {
            get { return (DocumentExplorerToolWindow)ToolWindowsServiceProvider.Instance[typeof(DocumentExplorerToolWindow)]; }
        }

        protected override string ToolWindowName
        {
            get { return "DocumentExplorer"; }
        }

        protected override DataAccessPort DataAccessDocumentPort
        {
            get { return CDataAccessServiceProvider.Instance.DocumentPort; }
        }

        protected override void InitializeTree()
        {
            _iconFormat = IconDisplayFormat.Small;
            _ExplorerCtrl.ImageList = GraphicsServiceProvider.Instance.ImageList24x16;
            InitializeCulture();
        }

        protected override BCExplorerRootBase GetExplorerRoot()
        {
            return DataAccessDocumentPort.DocumentRoot;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CStateServiceProvider.Instance.UnsubscribeState(OnDocumentLoadedHandler, typeof(DataAccess_DocumentLoaded));
                CStateServiceProvider.Instance.UnsubscribeState(OnCurrentObjectChangedHandler, typeof(Application_CurrentObject));
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>The task list: validation messages; a double click navigates to the object concerned.</summary>
    public class TaskListControl : ToolWindow
    {
        private static readonly List<Type> s_itemTypes = new List<Type>();
        private readonly LogManager m_logManager = new LogManager();
        private readonly ListView m_list = new ListView();

        public TaskListControl(ToolWindowsServiceProvider serviceProvider)
        {
            m_list.Dock = DockStyle.Fill;
            m_list.View = View.Details;
            m_list.FullRowSelect = true;
            m_list.Columns.Add("Description", 600);
            m_list.SmallImageList = GraphicsServiceProvider.Instance.ImageList24x16;
            m_list.ItemActivate += OnItemActivate;
            Controls.Add(m_list);
            Text = "Task List";
            m_logManager.Changed += (sender, e) => FillList();
        }

        public static TaskListControl Instance
        {
            get { return (TaskListControl)ToolWindowsServiceProvider.Instance[typeof(TaskListControl)]; }
        }

        /// <summary>The task-list item classes the registered plug-ins declare ([TaskListItemType]).</summary>
        public static IList<Type> ItemTypes
        {
            get { return s_itemTypes; }
        }

        public ILogManager LogManager
        {
            get { return m_logManager; }
        }

        private void FillList()
        {
            m_list.BeginUpdate();
            m_list.Items.Clear();
            for (int i = 0; i < m_logManager.Items.Count; i++)
            {
                LogItemBase item = m_logManager.Items[i];
                TaskListItemBase task = item as TaskListItemBase;
                ListViewItem row = new ListViewItem(item.Description);
                if (task != null)
                {
                    GraphicsServiceProvider.Instance.GetPictureIndex(task.IconKey);
                    row.ImageKey = task.IconKey;
                    row.ToolTipText = task.IconToolTip;
                }
                row.Tag = item;
                m_list.Items.Add(row);
            }
            m_list.EndUpdate();
        }

        private void OnItemActivate(object sender, EventArgs e)
        {
            TaskListItemBase task = m_list.SelectedItems.Count > 0 ? m_list.SelectedItems[0].Tag as TaskListItemBase : null;
            if (task != null && task.NavigationInfo != null)
            {
                NavigationServiceProvider.Instance.NavigateObject(task.NavigationInfo);
            }
        }
    }

    /// <summary>The thumbnails window, holding its control "teThumbnailsCtrl" blank (the stand-in draws no thumbnails).</summary>
    public class ThumbnailsToolWindow : ToolWindow
    {
        public ThumbnailsToolWindow(ToolWindowsServiceProvider serviceProvider)
        {
            Controls.Add(new Control { Name = "teThumbnailsCtrl", Dock = DockStyle.Fill });
            Text = "Thumbnails";
        }
    }

    /// <summary>A file of the content library.</summary>
    public class ThumbLibraryFile
    {
        public ThumbLibraryFile(Stream data)
        {
            Data = data;
        }

        public Stream Data { get; private set; }
    }

    /// <summary>What a content-library thumbnail stands for.</summary>
    public class ThumbData
    {
        public ThumbData(string file, ThumbLibraryFile libraryResourceFile, object resourceFile)
        {
            File = file;
            LibraryResourceFile = libraryResourceFile;
            ResourceFile = resourceFile;
        }

        /// <summary>Path of the file.</summary>
        public string File { get; private set; }

        /// <summary>The library's copy of the file; null for a plain file.</summary>
        public ThumbLibraryFile LibraryResourceFile { get; private set; }

        /// <summary>The project resource the thumbnail shows; null when it is not one.</summary>
        public object ResourceFile { get; private set; }
    }

    /// <summary>The content library (thumbnails dragged with the format "Coliseum:ThumbInfo:1.0" and a uri).</summary>
    public static class Thumbnails
    {
        /// <summary>The file a thumbnail uri stands for (a file uri's local path, else the uri itself).</summary>
        public static string GetSourceFileName(string uri)
        {
            Uri parsed;
            return Uri.TryCreate(uri, UriKind.Absolute, out parsed) && parsed.IsFile ? parsed.LocalPath : uri;
        }

        /// <summary>The thumbnail's data: here always a plain file.</summary>
        public static ThumbData GetThumbData(string uri)
        {
            return new ThumbData(GetSourceFileName(uri), null, null);
        }
    }
}
