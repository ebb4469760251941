using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Logging;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.Arena.Logic;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.Arena.UI.Visualization.ToolWindows;
using ELDENIA.Arena3D.Design;
using Xunit;
using WinControl = System.Windows.Forms.Control;

namespace Visualization.Tests
{
    /// <summary>
    /// Issue 14 (and the layout round trip of issue 9): the dashboard editor and its controls, driven in the shell that
    /// the start boots, through its menus, the controls' own menu items, drops and the Run menu. The licence check locks
    /// the panel (Red); behind it the tests unlock the panel as the editor's edit mode does for a licensed copy.
    /// </summary>
    public class EditorJobsTests : IDisposable
    {
        /// <summary>QueueLength(Queue 1) = 2 + t; one replication of 10 minutes.</summary>
        private const string Model = "<Model runLength='10'><Space name='QueueNames' elements='Queues' module='Queue'>" +
            "<Object name='Queue 1'><Function name='QueueLength' start='2' rate='1'/></Object></Space></Model>";
        private const string X = "QueueLength(Queue 1)";

        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "editorjobs-" + Guid.NewGuid().ToString("N"));
        private ShellWindow m_shell;

        public EditorJobsTests()
        {
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            Booted.Run(shell => CDataAccessServiceProvider.Instance.CloseDocument());
            Directory.Delete(m_dir, true);
        }

        #region Helpers

        private string Document
        {
            get { return Path.Combine(m_dir, "Board.a23"); }
        }

        /// <summary>Runs the test in the booted shell, on a new document from the "Dashboard" template and its open editor.</summary>
        private void Run(Action<DashboardEditor> test)
        {
            Booted.Run(shell =>
            {
                m_shell = shell;
                shell.Show();
                Assert.True(CDataAccessServiceProvider.Instance.CreateDocument(Document, "Dashboard"));
                test(Editor);
            });
        }

        private static DashboardEditor Editor
        {
            get { return (DashboardEditor)EditorWindowsServiceProvider.Instance.ActiveEditorWindow; }
        }

        /// <summary>The licence check locks the panel in edit mode; this unlocks it as edit mode does for a licensed copy.</summary>
        private static DashboardPanel Unlock(DashboardEditor editor)
        {
            Assert.True(editor.Panel.Locked);
            editor.Panel.Locked = false;
            return editor.Panel;
        }

        /// <summary>Clicks an item of the shell's main menu ("Edit/Undo").</summary>
        private void Click(string path)
        {
            ToolStripMenuItem menu = (ToolStripMenuItem)m_shell.MainMenuStrip.Items[path.Split('/')[0]];
            menu.DropDownItems[path].PerformClick();
        }

        /// <summary>Clicks a plug-in menu item ("Run/Step").</summary>
        private static void RunMenu(string path)
        {
            MenuServiceProvider.Instance.MenuItems.Single(item => item.Path == path).Invoke(null, EventArgs.Empty);
        }

        /// <summary>Clicks an item of a control's context menu, named by its text's resource key.</summary>
        private static void Menu(LayoutControl control, string key)
        {
            string text = CServiceManager.Instance.ApplicationResourceReader.GetString("", key);
            control.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(item => item.Text == text).PerformClick();
        }

        /// <summary>Drags <paramref name="data"/> over <paramref name="target"/> and drops it; returns the effect shown.</summary>
        private static DragDropEffects Drop(WinControl target, object data, int keys = 0)
        {
            DragEventArgs e = new DragEventArgs(data as IDataObject ?? new DataObject(data), keys, 0, 0,
                DragDropEffects.Copy | DragDropEffects.Move, DragDropEffects.Copy);
            ((IDropTarget)target).OnDragOver(e);
            ((IDropTarget)target).OnDragDrop(e);
            return e.Effect;
        }

        private static void Insert(LayoutPanel panel, string type)
        {
            Drop(panel, new ToolboxType(type));
        }

        /// <summary>The panel tree: "(V a b)" for a split, "Type:Name:Index" for a control.</summary>
        private static string Tree(LayoutPanel panel)
        {
            if (panel.IsContainerPanel)
            {
                return "(" + panel.Orientation.ToString()[0] + " " + string.Join(" ", panel.Panels.Select(Tree)) + ")";
            }
            LayoutControl control = panel.Control;
            return control.GetType().Name + ":" + control.Name + ":" + control.Index;
        }

        /// <summary>The stored tree, written as <see cref="Tree(LayoutPanel)"/> writes a panel's.</summary>
        private static string Tree(ELDENIA.Arena3D.Design.Layout.IPanel panel)
        {
            ELDENIA.Arena3D.Design.Layout.IContainer split = panel.Component as ELDENIA.Arena3D.Design.Layout.IContainer;
            if (split != null)
            {
                return "(" + split.Orientation.ToString()[0] + " " + Tree(split.Panel1) + " " + Tree(split.Panel2) + ")";
            }
            IControl control = (IControl)panel.Component;
            return control.Type + ":" + control.Name + ":" + control.Index;
        }

        private static string Text(LayoutControl control)
        {
            return string.Join("|", control.Controls.Cast<WinControl>().Select(child => child.Text));
        }

        #endregion

        #region A1, A2: open, apply, reopen

        /// <summary>Issue 9 and A1/A2: a split with two controls is stored in the document and comes back in a new editor.</summary>
        [Fact]
        public void StoredLayoutWithASplitAndTwoControls_LoadsBackIntoANewEditorPanel()
        {
            Run(editor =>
            {
                Assert.Equal("LabelControl:Container:0", Tree(editor.Panel));
                Menu(Unlock(editor).Control, "General.SplitVertically");
                Insert(editor.Panel.Panels[0], "MSColumnChartControl");
                Insert(editor.Panel.Panels[1], "ScoreBoardControl");
                string tree = Tree(editor.Panel);
                Assert.Equal("(V MSColumnChartControl:Column 1:0 ScoreBoardControl:Scoreboard 1:1)", tree);

                Click("File/Save");
                Assert.False(editor.Dirty);
                Dashboard dashboard = ((BCDashboard)editor.DataObject).Data;
                Assert.Equal(tree, Tree(dashboard.Layout));
                Assert.True(CDataAccessServiceProvider.Instance.OpenDocument(Document));
                BCDashboard stored = ((BCVisualization)CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot)
                    .GetChildren().SelectMany(folder => folder.GetChildren()).OfType<BCDashboard>().Single();
                DashboardEditor reopened = (DashboardEditor)EditorWindowsServiceProvider.Instance.OpenEditor(stored);
                Assert.NotSame(editor, reopened);
                Assert.Equal(tree, Tree(reopened.Panel));
                Assert.Equal(stored.ID, reopened.Panel.ID);
                Assert.Equal(5, ((MSColumnChartControl)reopened.Panel.Panels[0].Control).chart1.Series[0].Points.Count);
                Assert.False(reopened.Dirty);
            });
        }

        /// <summary>A2: the dirty mark follows the undo position and returns to clean where the last apply was.</summary>
        [Fact]
        public void Dirty_FollowsTheUndoPositionAroundTheLastApply()
        {
            Run(editor =>
            {
                Unlock(editor).ActionSplitPanel(Orientation.Horizontal);
                Assert.True(editor.Dirty);
                Click("Edit/Undo");
                Assert.False(editor.Dirty);
                Click("Edit/Redo");
                Assert.True(editor.Dirty);
                Click("File/Save");
                Assert.False(editor.Dirty);
                Click("Edit/Undo");
                Assert.True(editor.Dirty);
                Click("Edit/Redo");
                Assert.False(editor.Dirty);
            });
        }

        #endregion

        #region B: layout editing

        /// <summary>B11, licence: in edit mode the panel is locked; the toolbox is empty and edits and drops are refused.</summary>
        [Fact]
        public void LicenceCheck_LocksThePanelAndEmptiesTheToolbox()
        {
            Run(editor =>
            {
                Assert.Null(((BCDashboardRoot)editor.DataObject.GetContextRoot()).GetToolboxGroups());
                LayoutPanel panel = editor.Panel;
                Assert.True(panel.Locked);
                Menu(panel.Control, "General.SplitVertically");
                Assert.Equal(DragDropEffects.None, Drop(panel, new ToolboxType("MSColumnChartControl")) & DragDropEffects.Move);
                Assert.Equal("LabelControl:Container:0", Tree(panel));
                Assert.Equal(0, editor.History.Count);
            });
        }

        /// <summary>B1-B3, A8, A10: splits, a splitter move and each toolbox control, all undone and redone; the explorer follows.</summary>
        [Fact]
        public void SplitResizeAndInsertEachToolboxControl_UndoAndRedo()
        {
            Run(editor =>
            {
                LayoutPanel panel = Unlock(editor);
                Insert(panel, "SplitHorizontally");
                Insert(panel.Panels[1], "SplitVertically");
                LayoutSplitContainer split = panel.Controls.OfType<LayoutSplitContainer>().Single();
                split.SplitterDistance = split.Height / 4;
                Assert.Equal(3, editor.History.Count);
                Assert.InRange(split.DistanceRatio, 3.5, 4.5);
                string[] types = { "MSBarChartControl", "MSColumnChartControl", "HistogramChartControl", "LevelChartControl",
                    "PictureControl", "MSPieChartControl", "MSPlotChartControl", "ScoreBoardControl", "RichTextBoxControl" };
                foreach (string type in types)
                {
                    Insert(panel.Panels[0], type);
                    Assert.Equal(type, panel.Panels[0].Control.GetType().Name);
                }
                Insert(panel.Panels[1].Panels[1], "MSPieChartControl");
                string tree = Tree(panel);
                Assert.Equal("(H RichTextBoxControl:Rich text box 1:0 (V LabelControl:Container:1 MSPieChartControl:Pie 1:2))", tree);
                Assert.Contains("Pie 1", Nodes(EditorExplorerToolWindow.Instance.RootNode));

                int steps = editor.History.Count;
                Assert.Equal(3 + types.Length + 1, steps);
                for (int i = 0; i < steps; i++)
                {
                    Click("Edit/Undo");
                }
                Assert.Equal("LabelControl:Container:0", Tree(panel));
                Assert.DoesNotContain("Pie 1", Nodes(EditorExplorerToolWindow.Instance.RootNode));
                for (int i = 0; i < steps; i++)
                {
                    Click("Edit/Redo");
                }
                Assert.Equal(tree, Tree(panel));
                Assert.InRange(panel.Controls.OfType<LayoutSplitContainer>().Single().DistanceRatio, 3.5, 4.5);
            });
        }

        private static List<string> Nodes(TreeNode node)
        {
            return node.Nodes.Cast<TreeNode>().SelectMany(child => new[] { child.Text }.Concat(Nodes(child))).ToList();
        }

        #endregion
    }
}
