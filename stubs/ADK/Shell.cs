// Stand-in for the host application's main window: one plain WinForms form built only from what the host
// stand-in's registries hold (document types, insert classes, menu items, editors, tool windows, status bar panels). Standard
// controls only: SplitContainers and TabControls instead of docking, no layout persistence, blank placeholder icons.
// The menus are in Shell.Menus.cs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.RenderClasses;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.ADK.UI
{
    /// <summary>
    /// The host's main window: menu bar, explorer panes, editor tabs, property window, toolbox, task list and status bar.
    /// </summary>
    public partial class ShellWindow : Form
    {
        private readonly TabControl m_editors = new TabControl();
        private readonly TabControl m_explorerPane = new TabControl();
        private readonly TabControl m_toolPane = new TabControl();
        private readonly TabControl m_toolboxPane = new TabControl();
        private readonly TabControl m_propertyPane = new TabControl();
        private readonly TabControl m_taskPane = new TabControl();
        private readonly TreeView m_toolbox = new TreeView();

        public ShellWindow()
        {
            Text = GeneralProperties.Instance.ProductName;
            Width = 1240;
            Height = 850;
            CServiceManager.Instance.Parent = this;

            m_editors.Dock = DockStyle.Fill;
            m_editors.SelectedIndexChanged += OnEditorTabChanged;
            m_editors.ContextMenuStrip = new ContextMenuStrip();
            m_editors.ContextMenuStrip.Items.Add("&Close", null, (sender, e) => CloseActiveEditor());

            m_toolbox.ImageList = GraphicsServiceProvider.Instance.ImageList24x16;
            m_toolbox.ItemDrag += OnToolboxItemDrag;
            AddPage(m_toolboxPane, "Toolbox", m_toolbox);

            SplitContainer right = Split(Orientation.Horizontal, m_toolboxPane, m_propertyPane, FixedPanel.Panel1, 240);
            SplitContainer top = Split(Orientation.Vertical, m_editors, right, FixedPanel.Panel2, 300);
            SplitContainer centre = Split(Orientation.Horizontal, top, m_taskPane, FixedPanel.Panel2, 180);
            SplitContainer left = Split(Orientation.Horizontal, m_explorerPane, m_toolPane, FixedPanel.Panel1, 380);
            Controls.Add(Split(Orientation.Vertical, left, centre, FixedPanel.Panel1, 260));

            StatusBarServiceProvider statusBar = StatusBarServiceProvider.Instance;
            statusBar.AddPanel("Immediate");
            statusBar.AddPanel("Doe");
            Controls.Add(statusBar.StatusBar);
            InitializeMenus();

            EditorWindowsServiceProvider.Instance.EditorWindowOpened += OnEditorWindowOpened;
            ToolWindowsServiceProvider.Instance.ToolWindowActivated += OnToolWindowActivated;
            CStateServiceProvider.Instance.SubscribeState(OnDocumentChanged, typeof(DataAccess_Dirty));
            CStateServiceProvider.Instance.SubscribeState(OnDocumentChanged, typeof(DataAccess_DocumentLoaded));
            CStateServiceProvider.Instance.SubscribeState(OnDocumentChanged, typeof(DataAccess_ObjectModified));
            CStateServiceProvider.Instance.SubscribeState(OnLastEditorChange, typeof(EditorWindows_LastEditorChange));
            ShowToolWindows();
        }

        /// <summary>
        /// Registers a plug-in with the host (<see cref="CServiceManager.RegisterPackage"/>), then adds its menu items and
        /// shows its tool windows.
        /// </summary>
        public void RegisterPackage(Assembly assembly)
        {
            CServiceManager.Instance.RegisterPackage(assembly);
            ShowToolWindows();
            BuildPackageMenus();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel)
            {
                e.Cancel = !ConfirmSave() || !CDataAccessServiceProvider.Instance.CloseDocument();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EditorWindowsServiceProvider.Instance.EditorWindowOpened -= OnEditorWindowOpened;
                ToolWindowsServiceProvider.Instance.ToolWindowActivated -= OnToolWindowActivated;
                CStateServiceProvider.Instance.UnsubscribeState(OnDocumentChanged, typeof(DataAccess_Dirty));
                CStateServiceProvider.Instance.UnsubscribeState(OnDocumentChanged, typeof(DataAccess_DocumentLoaded));
                CStateServiceProvider.Instance.UnsubscribeState(OnDocumentChanged, typeof(DataAccess_ObjectModified));
                CStateServiceProvider.Instance.UnsubscribeState(OnLastEditorChange, typeof(EditorWindows_LastEditorChange));
                Controls.Remove(StatusBarServiceProvider.Instance.StatusBar);
            }
            base.Dispose(disposing);
        }

        #region Panes

        /// <summary>Two controls side by side (Vertical) or one above the other; the fixed panel keeps its size.</summary>
        private SplitContainer Split(Orientation orientation, Control first, Control second, FixedPanel fixedPanel, int fixedSize)
        {
            SplitContainer split = new SplitContainer();
            split.Size = ClientSize;
            split.Dock = DockStyle.Fill;
            split.Orientation = orientation;
            split.FixedPanel = fixedPanel;
            int length = orientation == Orientation.Vertical ? split.Width : split.Height;
            split.SplitterDistance = fixedPanel == FixedPanel.Panel1 ? fixedSize : length - fixedSize - split.SplitterWidth;
            first.Dock = DockStyle.Fill;
            second.Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(first);
            split.Panel2.Controls.Add(second);
            return split;
        }

        private static TabPage AddPage(TabControl pane, string text, Control content)
        {
            TabPage page = new TabPage(text);
            content.Dock = DockStyle.Fill;
            page.Controls.Add(content);
            pane.TabPages.Add(page);
            return page;
        }

        /// <summary>Shows the host's tool windows and the plug-ins' [ToolWnd] windows that are visible on start.</summary>
        private void ShowToolWindows()
        {
            foreach (Type type in ToolWindowsServiceProvider.Instance.ToolWindowTypes.Keys.ToList())
            {
                ToolWndAttribute attribute = (ToolWndAttribute)Attribute.GetCustomAttribute(type, typeof(ToolWndAttribute));
                if (attribute == null || attribute.VisibleOnStart)
                {
                    ShowPane(ToolWindowsServiceProvider.Instance[type], false);
                }
            }
        }

        /// <summary>Puts a tool window into its pane (once): document explorer (and thumbnails), property window, task list, or the tool pane.</summary>
        private void ShowPane(ToolWindow window, bool select)
        {
            TabPage page = window.Parent as TabPage;
            if (page == null)
            {
                TabControl pane = window is DocumentExplorerToolWindow || window is ThumbnailsToolWindow ? m_explorerPane
                    : window is PropertyToolWindow ? m_propertyPane
                    : window is TaskListControl ? m_taskPane : m_toolPane;
                page = AddPage(pane, window.Text, window);
                ExplorerControl tree = window.Controls.OfType<ExplorerControl>().FirstOrDefault();
                if (tree != null)
                {
                    HookExplorer(tree);
                }
            }
            if (select)
            {
                ((TabControl)page.Parent).SelectedTab = page;
            }
        }

        private void OnToolWindowActivated(object sender, ToolWindowEventArgs e)
        {
            ShowPane(e.ToolWindow, true);
        }

        #endregion

        #region Explorer trees

        /// <summary>When set (by a test only), takes the data of a drag started in an explorer instead of the modal drag loop.</summary>
        public static Action<DataObject> TestDrag { get; set; }

        /// <summary>Gives an explorer tree its context menu, label editing (rename), dragging and drops.</summary>
        private void HookExplorer(ExplorerControl tree)
        {
            tree.LabelEdit = true;
            tree.AllowDrop = true;
            tree.ItemDrag += OnExplorerItemDrag;
            tree.DragOver += (sender, e) =>
            {
                IDataTargetItem target = DropTarget(tree, e);
                e.Effect = target == null ? DragDropEffects.None : target.GetTargetEffects(e.Data) & e.AllowedEffect;
            };
            tree.DragDrop += (sender, e) => Transfer(DropTarget(tree, e), e.Data);
            tree.ContextMenuStrip = new ContextMenuStrip();
            tree.ContextMenuStrip.Opening += (sender, e) => e.Cancel = !RefreshCommands(tree.ContextMenuStrip.Items);
            tree.CurrentNodeChanged += (sender, e) => FillContextMenu(tree);
            tree.MouseDown += (sender, e) =>
            {
                TreeNode node = e.Button == MouseButtons.Right ? tree.GetNodeAt(e.Location) : null;
                if (node != null)
                {
                    tree.SelectedNode = node;
                }
            };
            tree.BeforeLabelEdit += (sender, e) =>
            {
                BCExplorerBase bc = GetBusinessClass(e.Node);
                e.CancelEdit = bc == null || !bc.IsRenameEnabled;
            };
            tree.AfterLabelEdit += OnAfterLabelEdit;
        }

        /// <summary>
        /// The context menu of the tree's selected node: the plug-ins' context-menu items for its data class, then
        /// an insert item for each data class registered as insertable under its data class, Rename and Delete.
        /// </summary>
        private void FillContextMenu(ExplorerControl tree)
        {
            ToolStripItemCollection items = tree.ContextMenuStrip.Items;
            items.Clear();
            BCExplorerBase bc = GetBusinessClass(tree.SelectedNode);
            if (bc == null)
            {
                return;
            }
            foreach (MenuItemRegistration registration in MenuServiceProvider.Instance.GetContextMenuItems(bc))
            {
                items.Add(CreateItem(registration));
            }
            if (items.Count > 0)
            {
                items.Add(new ToolStripSeparator());
            }
            ExplorerToolWindowBase explorer = (ExplorerToolWindowBase)tree.Parent;
            foreach (KeyValuePair<string, string> insertClass in CDataAccessServiceProvider.Instance.GetInsertClasses(bc))
            {
                ToolStripMenuItem insert = CreateItem(null, insertClass.Value, Keys.None, () => true, explorer.InsertObject);
                insert.Tag = insertClass.Key;
                items.Add(insert);
            }
            items.Add(CreateItem(null, "Rena&me", Keys.F2, () => bc.IsRenameEnabled, (sender, e) => RenameCurrentObject()));
            items.Add(CreateItem(null, "&Delete", Keys.Delete, () => bc.IsDeleteEnabled, (sender, e) => DeleteCurrentObject()));
            RefreshCommands(items);
        }

        /// <summary>Drags the node's item (as Edit &gt; Copy copies it) when its business class lets it go.</summary>
        private static void OnExplorerItemDrag(object sender, ItemDragEventArgs e)
        {
            IDataSourceItem source = GetBusinessClass((TreeNode)e.Item) as IDataSourceItem;
            DragDropEffects effects = source == null ? DragDropEffects.None : source.GetSourceEffects();
            if (effects == DragDropEffects.None)
            {
                return;
            }
            DataObject data = ItemData(source);
            if (TestDrag != null)
            {
                TestDrag(data);
            }
            else
            {
                ((TreeView)sender).DoDragDrop(data, effects);
            }
        }

        /// <summary>The business class of the node under the mouse, when it takes drops.</summary>
        private static IDataTargetItem DropTarget(TreeView tree, DragEventArgs e)
        {
            return GetBusinessClass(tree.GetNodeAt(tree.PointToClient(new Point(e.X, e.Y)))) as IDataTargetItem;
        }

        private static BCExplorerBase GetBusinessClass(TreeNode node)
        {
            RCBase rc = node as RCBase;
            return rc == null ? null : rc.SCReference as BCExplorerBase;
        }

        /// <summary>The object selected in an explorer or an editor.</summary>
        private static BCExplorerBase CurrentObject
        {
            get
            {
                Application_CurrentObject state = CStateServiceProvider.Instance.GetState(typeof(Application_CurrentObject)) as Application_CurrentObject;
                return state == null ? null : state.Value as BCExplorerBase;
            }
        }

        /// <summary>Starts editing the label of the current object's node in the explorer that shows it.</summary>
        private void RenameCurrentObject()
        {
            BCExplorerBase bc = CurrentObject;
            if (bc == null || !bc.IsRenameEnabled)
            {
                return;
            }
            foreach (ToolWindow window in new[] { m_explorerPane, m_toolPane }.SelectMany(pane => pane.TabPages.Cast<TabPage>())
                .SelectMany(page => page.Controls.OfType<ExplorerToolWindowBase>()))
            {
                ExplorerControl tree = window.Controls.OfType<ExplorerControl>().First();
                TreeNode node = ExplorerControl.FindNode(tree.Nodes, bc.ID);
                if (node != null)
                {
                    ShowPane(window, true);
                    tree.SelectedNode = node;
                    node.BeginEdit();
                    return;
                }
            }
        }

        /// <summary>Renames the node's business class; the tree shows the name the business class kept.</summary>
        private void OnAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            e.CancelEdit = true;
            BCExplorerBase bc = GetBusinessClass(e.Node);
            if (e.Label == null || bc == null)
            {
                return;
            }
            RenameInfo info = new RenameInfo(e.Label);
            if (!bc.Rename(info))
            {
                return;
            }
            e.Node.Text = info.NewName;
            if (!info.DirtyStatusHandled)
            {
                CDataAccessServiceProvider.Instance.DocumentPort.SetDocumentDirty();
            }
            // The explorer rebuilds its nodes on the modified state, so that waits until the label edit has ended.
            Action notify = () => CStateServiceProvider.Instance.SetState(new DataAccess_ObjectModified(bc, ModificationType.Modify));
            if (IsHandleCreated)
            {
                BeginInvoke(notify);
            }
            else
            {
                notify();
            }
        }

        /// <summary>Deletes the current object (after its validation and a question), closing its editor.</summary>
        private void DeleteCurrentObject()
        {
            BCExplorerBase bc = CurrentObject;
            if (bc == null || !bc.IsDeleteEnabled || !bc.DeleteValidation(true)
                || CReports.ReportInfo(string.Format("Delete '{0}'?", bc.Name), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            DeleteInfo info = new DeleteInfo();
            if (!bc.Delete(info))
            {
                return;
            }
            foreach (BCObjectBase deleted in info.DeleteNotificationList ?? new BCObjectBase[0])
            {
                EditorWindow editor = EditorWindowsServiceProvider.Instance.EditorWindows[deleted];
                if (editor != null)
                {
                    editor.CloseEditor(false);
                }
            }
            CDataAccessServiceProvider.Instance.DocumentPort.SetDocumentDirty();
            CStateServiceProvider.Instance.SetState(Application_CurrentObject.None);
            foreach (BCBase changed in info.RefreshList ?? new BCBase[] { CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot })
            {
                CStateServiceProvider.Instance.SetState(new DataAccess_ObjectModified(changed, ModificationType.Modify));
            }
            CStateServiceProvider.Instance.SetState(new Application_Refresh());
        }

        #endregion

        #region Editors and toolbox

        /// <summary>Shows a newly opened editor in a tab of the editor area.</summary>
        private void OnEditorWindowOpened(object sender, EditorWindowEventArgs e)
        {
            EditorWindow editor = e.Editor;
            editor.TopLevel = false;
            editor.FormBorderStyle = FormBorderStyle.None;
            TabPage page = AddPage(m_editors, EditorTitle(editor), editor);
            page.Tag = editor;
            editor.DirtyChanged += (s, a) => page.Text = EditorTitle(editor);
            editor.FormClosed += (s, a) => editor.Dispose();
            editor.Disposed += (s, a) => page.Dispose();
            editor.Show();
            m_editors.SelectedTab = page;
        }

        /// <summary>The editor's name, with "*" while it holds changes.</summary>
        private static string EditorTitle(EditorWindow editor)
        {
            return (editor.DataObject == null ? editor.Text : editor.DataObject.Name) + (editor.Dirty ? "*" : "");
        }

        private EditorWindow ActiveEditor
        {
            get { return m_editors.SelectedTab == null ? null : m_editors.SelectedTab.Tag as EditorWindow; }
        }

        private void OnEditorTabChanged(object sender, EventArgs e)
        {
            if (ActiveEditor != null)
            {
                EditorWindowsServiceProvider.Instance.ActivateEditor(ActiveEditor);
            }
        }

        /// <summary>Closes the editor of the selected tab; pending changes are applied or the close cancelled.</summary>
        private void CloseActiveEditor()
        {
            if (ActiveEditor != null)
            {
                ActiveEditor.CloseEditor(true);
            }
        }

        /// <summary>Selects the tab of the activated editor and fills the toolbox from its context root.</summary>
        private void OnLastEditorChange(StateBase state)
        {
            EditorWindow active = EditorWindowsServiceProvider.Instance.ActiveEditorWindow;
            TabPage page = m_editors.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == active && active != null);
            if (page != null)
            {
                m_editors.SelectedTab = page;
            }
            BCExplorerBase data = active == null ? null : active.DataObject;
            BCExplorerRootBase root = data == null ? null : data.GetContextRoot();
            m_toolbox.BeginUpdate();
            m_toolbox.Nodes.Clear();
            foreach (ToolboxGroup group in (root == null ? null : root.GetToolboxGroups()) ?? new ToolboxGroup[0])
            {
                TreeNode groupNode = m_toolbox.Nodes.Add(group.Text);
                foreach (ToolboxItem item in group.Items)
                {
                    TreeNode itemNode = groupNode.Nodes.Add(item.Text);
                    itemNode.ImageIndex = itemNode.SelectedImageIndex = item.ImageIndex;
                    itemNode.Tag = item.Type;
                }
                if (group.Expanded)
                {
                    groupNode.Expand();
                }
            }
            m_toolbox.EndUpdate();
        }

        /// <summary>Drags a toolbox entry's <see cref="ToolboxType"/> (onto an editor).</summary>
        private void OnToolboxItemDrag(object sender, ItemDragEventArgs e)
        {
            ToolboxType type = ((TreeNode)e.Item).Tag as ToolboxType;
            if (type != null)
            {
                m_toolbox.DoDragDrop(new DataObject(type), DragDropEffects.Copy);
            }
        }

        /// <summary>Shows the document's name and dirty mark in the caption, and the editors' names in their tabs.</summary>
        private void OnDocumentChanged(StateBase state)
        {
            DataAccessPort port = CDataAccessServiceProvider.Instance.DocumentPort;
            bool dirty = state is DataAccess_Dirty ? ((DataAccess_Dirty)state).Value : port.IsDirty;
            Text = port.IsLoaded
                ? string.Format("{0}{1} - {2}", System.IO.Path.GetFileName(port.DocumentFullName), dirty ? "*" : "", GeneralProperties.Instance.ProductName)
                : GeneralProperties.Instance.ProductName;
            foreach (TabPage page in m_editors.TabPages)
            {
                page.Text = EditorTitle((EditorWindow)page.Tag);
            }
        }

        #endregion
    }
}
