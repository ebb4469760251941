/*
 * Tests for the dashboard editor that run inside the shell started by Booted.Run. Run shows the
 * shell, creates a document from the "Dashboard" template in this test's own temp folder, and
 * passes the now active editor to the test. The test then works the editor through the same paths
 * a user has: main-menu clicks, plug-in menu items, context-menu items found by their localised
 * text, and toolbox or explorer drops from Drags. The two Tree helpers write the live panel tree
 * and the stored layout in one string format, so a round trip is checked by comparing two strings.
 * Dispose puts the shell back before it deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Logging;
using ELDENIA.ADK.UI.Navigation;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.Arena.Logic;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.Arena.UI.Visualization.ToolWindows;
using ELDENIA.Arena3D.Design;
using Xunit;
using static Visualization.Tests.Drags;
using WinControl = System.Windows.Forms.Control;

namespace Visualization.Tests
{
    /// <summary>
    /// The dashboard editor and its controls, and their layout's round trip through the document, driven in the shell that
    /// the start boots, through its menus, the controls' own menu items, drops and the Run menu. The licence check locks
    /// the panel (Red); behind it the tests unlock the panel as the editor's edit mode does for a licensed copy.
    /// </summary>
    public class EditorJobsTests : IDisposable
    {
        /// <summary>QueueLength(Queue 1) = 2 + t; one replication of 10 minutes.</summary>
        private const string Model = "<Model runLength='10'><Space name='QueueNames' elements='Queues' module='Queue'>" +
            "<Object name='Queue 1'><Function name='QueueLength' start='2' rate='1'/></Object></Space></Model>";
        /// <summary>
        /// The model gives this queue length as 2 + t. The tests therefore expect 3 after one
        /// Run/Step and 4 after two. Scoreboard cells use it with a leading "=", which turns the
        /// cell into an expression cell.
        /// </summary>
        private const string QueueExpression = "QueueLength(Queue 1)";

        /// <summary>
        /// xUnit makes a new instance of the class for each fact, so each test gets its own folder.
        /// The name is a GUID in "N" format (32 hex digits, no hyphens). Dispose deletes the folder
        /// recursively.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "editorjobs-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Run sets this field, and so does the live-values test, which boots the shell itself.
        /// Click reads the main menu from it, so Click works only after one of those has run.
        /// </summary>
        private ShellWindow m_shell;

        public EditorJobsTests()
        {
            // The folder must exist before CreateDocument or Visualization.Save writes Document
            // into it.
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            // Leaves the shell as the boot left it (hidden, without window handles, which later tests' grids notice) with a
            // new document from the template, outside this test's folder.
            Booted.Run(shell =>
            {
                shell.Hide();
                typeof(WinControl).GetMethod("DestroyHandle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(shell, null);
                // Done inside Booted.Run, so the shell has moved on to another document before the
                // folder that holds Board.a23 is deleted.
                CDataAccessServiceProvider.Instance.CreateDocument(Path.Combine(Path.GetTempPath(), "Visualization1.a23"), "Dashboard");
            });
            // The recursive delete also removes Plant.doe and the help folder that some tests
            // create here.
            Directory.Delete(m_dir, true);
        }

        #region Helpers

        private string Document
        {
            // Every test uses the same file name inside its own folder. Save, reopen and
            // OpenDocument all go through this path.
            get { return Path.Combine(m_dir, "Board.a23"); }
        }

        /// <summary>Runs the test in the booted shell, on a new document from the "Dashboard" template and its open editor.</summary>
        private void Run(Action<DashboardEditor> test)
        {
            Booted.Run(shell =>
            {
                // Store the shell before the test body runs, because Click depends on m_shell.
                m_shell = shell;
                shell.Show();
                // CreateDocument returns false on failure, and the test stops here. On success the
                // template's dashboard editor is the active window that Editor reads.
                Assert.True(CDataAccessServiceProvider.Instance.CreateDocument(Document, "Dashboard"));
                test(Editor);
            });
        }

        private static DashboardEditor Editor
        {
            // The cast throws if the active editor window is not a DashboardEditor.
            get { return (DashboardEditor)EditorWindowsServiceProvider.Instance.ActiveEditorWindow; }
        }

        /// <summary>The licence check locks the panel in edit mode; this unlocks it as edit mode does for a licensed copy.</summary>
        private static DashboardPanel Unlock(DashboardEditor editor)
        {
            // Fails first if the panel is not locked. A test therefore also notices when the
            // licence check stops locking the panel.
            Assert.True(editor.Panel.Locked);
            // Unlocking changes a flag only. It adds no undo entry, so History counts start at
            // zero after Unlock.
            editor.Panel.Locked = false;
            return editor.Panel;
        }

        /// <summary>Clicks an item of the shell's main menu ("Edit/Undo").</summary>
        private void Click(string path)
        {
            // The first path segment names the top-level item ("Edit"). The drop-down item is then
            // found by the full path, so "File/Save" looks up "File" and then "File/Save".
            ToolStripMenuItem menu = (ToolStripMenuItem)m_shell.MainMenuStrip.Items[path.Split('/')[0]];
            menu.DropDownItems[path].PerformClick();
        }

        /// <summary>Clicks a plug-in menu item ("Run/Step").</summary>
        private static void RunMenu(string path)
        {
            // Single throws unless exactly one plug-in item has this path. The handler is invoked
            // with a null sender.
            MenuServiceProvider.Instance.MenuItems.Single(item => item.Path == path).Invoke(null, EventArgs.Empty);
        }

        /// <summary>Clicks an item of a control's context menu, named by its text's resource key.</summary>
        private static void Menu(LayoutControl control, string key)
        {
            // The resource key becomes the text the menu actually shows. Matching on that text
            // keeps the lookup right under any UI language, and Single fails if no item, or more
            // than one, carries the text.
            string text = CServiceManager.Instance.ApplicationResourceReader.GetString("", key);
            control.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(item => item.Text == text).PerformClick();
        }

        private static void Insert(LayoutPanel panel, string type)
        {
            // Drops a toolbox entry onto the panel, the way a toolbox drag does.
            // "SplitHorizontally" and "SplitVertically" act as entries too, and they split the
            // panel instead of placing a control.
            Drop(panel, new ToolboxType(type));
        }

        /// <summary>The panel tree: "(V a b)" for a split, "Type:Name:Index" for a control.</summary>
        private static string Tree(LayoutPanel panel)
        {
            if (panel.IsContainerPanel)
            {
                // The orientation's first letter marks the split: Vertical gives "V" and
                // Horizontal gives "H". The child panels follow in order, each written by this
                // same method.
                return "(" + panel.Orientation.ToString()[0] + " " + string.Join(" ", panel.Panels.Select(Tree)) + ")";
            }
            LayoutControl control = panel.Control;
            // A leaf writes its class name, its display name and its index, for example
            // "MSPieChartControl:Pie 1:2".
            return control.GetType().Name + ":" + control.Name + ":" + control.Index;
        }

        /// <summary>The stored tree, written as <see cref="Tree(LayoutPanel)"/> writes a panel's.</summary>
        private static string Tree(ELDENIA.Arena3D.Design.Layout.IPanel panel)
        {
            // A stored panel holds either a container with exactly two panels or a control.
            // Anything else makes the IControl cast below throw.
            ELDENIA.Arena3D.Design.Layout.IContainer split = panel.Component as ELDENIA.Arena3D.Design.Layout.IContainer;
            if (split != null)
            {
                return "(" + split.Orientation.ToString()[0] + " " + Tree(split.Panel1) + " " + Tree(split.Panel2) + ")";
            }
            IControl control = (IControl)panel.Component;
            // The stored Type string is compared with the live class name, so the two Tree methods
            // give equal strings for the same layout.
            return control.Type + ":" + control.Name + ":" + control.Index;
        }

        /// <summary>Sets a property of the control's properties as the property window does.</summary>
        private static void SetProperty(LayoutControl control, string name, object value)
        {
            // Goes through the property descriptor, as a property grid does. A name that does not
            // exist gives a null descriptor, and the call throws.
            System.ComponentModel.TypeDescriptor.GetProperties(control.Properties)[name].SetValue(control.Properties, value);
        }

        #endregion

        #region Open, apply, reopen

        /// <summary>
        /// Splits with three controls, an empty rich text box among them, are stored in the document and come back in a
        /// new editor, with a scoreboard cell's colour.
        /// </summary>
        [Fact]
        public void StoredLayoutWithSplitsAndThreeControls_LoadsBackIntoANewEditorPanel()
        {
            Run(editor =>
            {
                // A new template holds one label control named "Container" with index 0.
                Assert.Equal("LabelControl:Container:0", Tree(editor.Panel));
                Menu(Unlock(editor).Control, "General.SplitVertically");
                Insert(editor.Panel.Panels[0], "MSColumnChartControl");
                // "SplitHorizontally" dropped on the right half splits that half into two stacked
                // panels.
                Insert(editor.Panel.Panels[1], "SplitHorizontally");
                Insert(editor.Panel.Panels[1].Panels[0], "ScoreBoardControl");
                Insert(editor.Panel.Panels[1].Panels[1], "RichTextBoxControl");
                string tree = Tree(editor.Panel);
                // Indices 0 to 2 follow the order of insertion, and names are numbered per type
                // ("Column 1").
                Assert.Equal("(V MSColumnChartControl:Column 1:0 (H ScoreBoardControl:Scoreboard 1:1 RichTextBoxControl:Rich text box 1:2))", tree);
                ScoreBoardControl scoreboard = (ScoreBoardControl)editor.Panel.Panels[1].Panels[0].Control;
                // CellBackColor acts on the grid's current selection, so a cell is made current
                // first.
                scoreboard.dataGridView1.CurrentCell = scoreboard.dataGridView1.Rows[0].Cells[0];
                ((ScoreBoardControlProperties)scoreboard.Properties).CellBackColor = Color.Yellow;

                Click("File/Save");
                Assert.False(editor.Dirty);
                // After the save, the dashboard's stored layout must write the same tree string as
                // the live panel.
                Dashboard dashboard = ((BCDashboard)editor.DataObject).Data;
                Assert.Equal(tree, Tree(dashboard.Layout));
                // Reopens the file from disk. The dashboard is then found two levels under the
                // root, below a folder, and it must be the only one.
                Assert.True(CDataAccessServiceProvider.Instance.OpenDocument(Document));
                BCDashboard stored = ((BCVisualization)CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot)
                    .GetChildren().SelectMany(folder => folder.GetChildren()).OfType<BCDashboard>().Single();
                DashboardEditor reopened = (DashboardEditor)EditorWindowsServiceProvider.Instance.OpenEditor(stored);
                // A new editor instance proves the layout was rebuilt from the stored data, not
                // reused.
                Assert.NotSame(editor, reopened);
                Assert.Equal(tree, Tree(reopened.Panel));
                Assert.Equal(stored.ID, reopened.Panel.ID);
                Assert.Equal(5, ((MSColumnChartControl)reopened.Panel.Panels[0].Control).chart1.Series[0].Points.Count);
                // The cell colour set before the save survives the reopen.
                Assert.Equal(Color.Yellow, ((ScoreBoardControl)reopened.Panel.Panels[1].Panels[0].Control).dataGridView1.Rows[0].Cells[0].Style.BackColor);
                Assert.False(reopened.Dirty);
            });
        }

        /// <summary>The dirty mark follows the undo position and returns to clean where the last apply was.</summary>
        [Fact]
        public void Dirty_FollowsTheUndoPositionAroundTheLastApply_TheTabShowsIt()
        {
            Run(editor =>
            {
                // The editor sits in a tab page whose text gains a "*" while the editor is dirty.
                TabPage tab = (TabPage)editor.Parent;
                Assert.Equal("Dashboard 1", tab.Text);
                // A single split is one undo step, so one Undo returns to the clean state.
                Unlock(editor).ActionSplitPanel(Orientation.Horizontal);
                Assert.True(editor.Dirty);
                Assert.Equal("Dashboard 1*", tab.Text);
                Click("Edit/Undo");
                Assert.False(editor.Dirty);
                Assert.Equal("Dashboard 1", tab.Text);
                Click("Edit/Redo");
                Assert.True(editor.Dirty);
                // Saving at the redo position makes that position the clean one. Undo from it is
                // now dirty, and Redo back to it is clean again.
                Click("File/Save");
                Assert.False(editor.Dirty);
                Click("Edit/Undo");
                Assert.True(editor.Dirty);
                Click("Edit/Redo");
                Assert.False(editor.Dirty);
            });
        }

        #endregion

        #region Layout editing

        /// <summary>Licence: in edit mode the panel is locked; the toolbox is empty and edits and drops are refused.</summary>
        [Fact]
        public void LicenceCheck_LocksThePanelAndEmptiesTheToolbox()
        {
            Run(editor =>
            {
                // With the licence check active, the dashboard root offers no toolbox groups.
                Assert.Null(((BCDashboardRoot)editor.DataObject.GetContextRoot()).GetToolboxGroups());
                LayoutPanel panel = editor.Panel;
                Assert.True(panel.Locked);
                Menu(panel.Control, "General.SplitVertically");
                Insert(panel, "MSColumnChartControl");
                Assert.Equal("LabelControl:Container:0", Tree(panel));
                // The refused split and drop leave both the tree and the undo history unchanged.
                Assert.Equal(0, editor.History.Count);
            });
        }

        /// <summary>Splits, a splitter move and each toolbox control, all undone and redone; the explorer follows.</summary>
        [Fact]
        public void SplitResizeAndInsertEachToolboxControl_UndoAndRedo()
        {
            Run(editor =>
            {
                LayoutPanel panel = Unlock(editor);
                // The panel splits into two stacked panels, and the lower one is then split side
                // by side.
                Insert(panel, "SplitHorizontally");
                Insert(panel.Panels[1], "SplitVertically");
                // Only the outer split container is a direct child of the root panel.
                LayoutSplitContainer split = panel.Controls.OfType<LayoutSplitContainer>().Single();
                // The splitter is put at a quarter of the height. Height divided by distance gives
                // about 4, and the range allows for rounding. The move is the third history step.
                split.SplitterDistance = split.Height / 4;
                Assert.Equal(3, editor.History.Count);
                Assert.InRange(split.DistanceRatio, 3.5, 4.5);
                string[] types = { "MSBarChartControl", "MSColumnChartControl", "HistogramChartControl", "LevelChartControl",
                    "PictureControl", "MSPieChartControl", "MSPlotChartControl", "ScoreBoardControl", "RichTextBoxControl" };
                // Each type replaces the control in the top panel and adds one undo step. The last
                // one, RichTextBoxControl, stays.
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
                // 3 layout steps, 9 replacements and the pie insert give 13 steps.
                Assert.Equal(3 + types.Length + 1, steps);
                for (int i = 0; i < steps; i++)
                {
                    Click("Edit/Undo");
                }
                Assert.Equal("LabelControl:Container:0", Tree(panel));
                // Undoing the pie insert also removes its node from the editor explorer.
                Assert.DoesNotContain("Pie 1", Nodes(EditorExplorerToolWindow.Instance.RootNode));
                for (int i = 0; i < steps; i++)
                {
                    Click("Edit/Redo");
                }
                Assert.Equal(tree, Tree(panel));
                // The redone splitter move restores the ratio as well as the tree.
                Assert.InRange(panel.Controls.OfType<LayoutSplitContainer>().Single().DistanceRatio, 3.5, 4.5);
            });
        }

        private static List<string> Nodes(TreeNode node)
        {
            // Collects the texts of all descendants, depth first in preorder. The node's own text
            // is left out.
            return node.Nodes.Cast<TreeNode>().SelectMany(child => new[] { child.Text }.Concat(Nodes(child))).ToList();
        }

        /// <summary>A control dragged onto another panel moves (Shift) or copies (Ctrl); a copy gets a new index and name.</summary>
        [Fact]
        public void DragOntoAnotherPanel_MovesOrCopiesTheControl()
        {
            Run(editor =>
            {
                LayoutPanel panel = Unlock(editor);
                Menu(panel.Control, "General.SplitHorizontally");
                Insert(panel.Panels[0], "MSPieChartControl");
                LayoutControl pie = panel.Panels[0].Control;
                // KeyState 4 is Shift, which asks for a move. The drop on the other panel swaps
                // the two controls: the pie moves to the lower panel and the label moves up.
                Assert.Equal(DragDropEffects.Move, Drop(panel.Panels[1], pie.GetData(), 4));
                Assert.Equal("(H LabelControl:Container:1 MSPieChartControl:Pie 1:0)", Tree(panel));
                // KeyState 8 is Ctrl, which asks for a copy. The copy replaces the label, takes
                // index 1 and gets " 1" added to its name.
                Assert.Equal(DragDropEffects.Copy, Drop(panel.Panels[0], panel.Panels[1].Control.GetData(), 8));
                Assert.Equal("(H MSPieChartControl:Pie 1 1:1 MSPieChartControl:Pie 1:0)", Tree(panel));
                Click("Edit/Undo");
                Click("Edit/Undo");
                // The two undos revert the copy and then the move, which returns the state that
                // followed the pie insert.
                Assert.Equal("(H MSPieChartControl:Pie 1:0 LabelControl:Container:1)", Tree(panel));
            });
        }

        /// <summary>Edit/Cut and Edit/Paste move the selected control; Edit/Copy and Edit/Paste copy it; both undo.</summary>
        [Fact]
        public void CutCopyAndPaste_ThroughTheEditMenu()
        {
            Run(editor =>
            {
                LayoutPanel panel = Unlock(editor);
                Menu(panel.Control, "General.SplitVertically");
                Insert(panel.Panels[0], "MSBarChartControl");
                // Cut, Copy and Paste act on the selected control, so a control is selected before
                // each menu click.
                panel.Panels[0].Control.Select();
                Click("Edit/Cut");
                panel.Panels[1].Control.Select();
                Click("Edit/Paste");
                // The cut bar ends up in the right panel, and the left panel gets a label control
                // again.
                Assert.Equal("(V LabelControl:Container:0 MSBarChartControl:Bar 1:1)", Tree(panel));
                Click("Edit/Copy");
                panel.Panels[0].Control.Select();
                Click("Edit/Paste");
                // The copy made from the pasted bar gets the next free index and a suffixed name,
                // "Bar 1 1".
                Assert.Equal("(V MSBarChartControl:Bar 1 1:0 MSBarChartControl:Bar 1:1)", Tree(panel));
                Assert.True(panel.Panels[0].Control.Selected);
                // A single undo reverts only the second paste.
                Click("Edit/Undo");
                Assert.Equal("(V LabelControl:Container:0 MSBarChartControl:Bar 1:1)", Tree(panel));
            });
        }

        /// <summary>Remove a control, delete its container, rename a control; each undoes.</summary>
        [Fact]
        public void RemoveDeleteContainerAndRename_Undo()
        {
            Run(editor =>
            {
                LayoutPanel panel = Unlock(editor);
                Menu(panel.Control, "General.SplitVertically");
                Insert(panel.Panels[0], "LevelChartControl");
                Insert(panel.Panels[1], "LevelChartControl");
                string tree = Tree(panel);
                Assert.Equal("(V LevelChartControl:Level 1:0 LevelChartControl:Level 2:1)", tree);
                // Removing a control leaves a label "Container" in the panel, with the removed
                // control's index 0.
                Menu(panel.Panels[0].Control, "General.RemoveControl");
                Assert.Equal("(V LabelControl:Container:0 LevelChartControl:Level 2:1)", Tree(panel));
                Click("Edit/Undo");
                // Deleting the right container collapses the split, and the left control becomes
                // the root panel's control.
                Menu(panel.Panels[1].Control, "General.DeleteContainer");
                Assert.Equal("LevelChartControl:Level 1:0", Tree(panel));
                Click("Edit/Undo");
                Assert.Equal(tree, Tree(panel));
                // Taking a name that another control already has adds " 1": "Level 1" becomes
                // "Level 1 1".
                panel.Panels[1].Control.Properties.Name = "Level 1";
                Assert.Equal("Level 1 1", panel.Panels[1].Control.Name);
                Click("Edit/Undo");
                Assert.Equal(tree, Tree(panel));
            });
        }

        #endregion

        #region Controls

        /// <summary>Undoing a text change reaches the control that stands in the panel now, not a rebuilt-away one.</summary>
        [Fact]
        public void RichTextBox_UndoOfTextAfterTheControlWasRebuilt()
        {
            Run(editor =>
            {
                LayoutPanel panel = Unlock(editor);
                Insert(panel, "RichTextBoxControl");
                RichTextBoxControl box = (RichTextBoxControl)panel.Control;
                // A new rich text box has no RTF yet.
                Assert.Null(box.Rtf);
                box.ActionSetRtf(@"{\rtf1\ansi Hello}");
                // The text is set in one step. The control is then removed, and the undo rebuilds
                // it as a new instance.
                Menu(box, "General.RemoveControl");
                Click("Edit/Undo");
                RichTextBoxControl rebuilt = (RichTextBoxControl)panel.Control;
                Assert.NotSame(box, rebuilt);
                Assert.Equal("Hello", rebuilt.RawText.Trim());
                // This undo reverts the text step on the rebuilt instance, since the box it was
                // recorded on is gone.
                Click("Edit/Undo");
                Assert.Null(rebuilt.Rtf);
                Click("Edit/Redo");
                Assert.Equal("Hello", rebuilt.RawText.Trim());
            });
        }

        /// <summary>An image resource dropped from the explorer onto a panel becomes a picture control showing it.</summary>
        [Fact]
        public void ImageResourceDroppedOnAPanel_BecomesAPictureControl()
        {
            Run(editor =>
            {
                LayoutPanel panel = Unlock(editor);
                BCVisualization root = (BCVisualization)CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot;
                // Adds an image resource to the document's library and then gives it a 4 by 4 PNG
                // as content.
                ResourceFile image = root.Data.Library.GraphicResources.Add("Dot.png", ResourceType.Images);
                MemoryStream png = new MemoryStream();
                new Bitmap(4, 4).Save(png, System.Drawing.Imaging.ImageFormat.Png);
                image.ResourceStream = png;
                // Announces the modification. The node lookup below expects the document explorer
                // to list the resource, found by the ID of a BCResourceFile wrapper.
                CStateServiceProvider.Instance.SetState(new DataAccess_ObjectModified(root, ModificationType.Modify));
                TreeNode node = ExplorerControl.FindNode(DocumentExplorerToolWindow.Instance.RootNode.Nodes, new BCResourceFile(image).ID);
                // DragFrom gives what the explorer hands to DoDragDrop. Dropping it on the panel
                // reports Copy and puts a picture control there.
                Assert.Equal(DragDropEffects.Copy, Drop(panel, DragFrom(node)));
                PictureControl picture = (PictureControl)panel.Control;
                Assert.Equal("Dot.png", ((PictureControlProperties)picture.Properties).ImageResource);
                Assert.Equal(new Size(4, 4), picture.pictureBox1.Image.Size);
                // The resource's file name is kept in the stored property bag, so the picture can
                // be reloaded.
                Assert.Contains("Dot.png", picture.StoreLayout().PropertyBag);
            });
        }

        /// <summary>"=expression" cells, a colour and a border, copied in the spreadsheet format and pasted; undo.</summary>
        [Fact]
        public void Scoreboard_CellsStylesAndBordersCopyAndPasteThroughTheClipboard()
        {
            Run(editor =>
            {
                LayoutPanel panel = Unlock(editor);
                Insert(panel, "ScoreBoardControl");
                ScoreBoardControl scoreboard = (ScoreBoardControl)panel.Control;
                ScoreBoardGrid grid = scoreboard.dataGridView1;
                ScoreBoardControlProperties properties = (ScoreBoardControlProperties)scoreboard.Properties;
                // The history count right after the insert is the point the later undo loop
                // returns to.
                int inserted = editor.History.Count;
                // The "=" prefix makes this an expression cell. Its Expression holds the text
                // without the "=".
                grid.Rows[0].Cells[0].Value = "=" + QueueExpression;
                grid.Rows[0].Cells[1].Value = "Queue";
                Assert.Equal(QueueExpression, ((ScoreBoardGridCell)grid.Rows[0].Cells[0]).Expression);
                grid.CurrentCell = grid.Rows[0].Cells[0];
                // The current cell and its right neighbour form a one-row, two-cell selection. The
                // colour and the thick outline apply to it.
                grid.Rows[0].Cells[1].Selected = true;
                properties.CellBackColor = Color.Yellow;
                properties.ActionSetBorderLineStyle(grid.SelectedCells.ToPoints(), BorderLine.Outline, LineStyle.Thick);
                int steps = editor.History.Count;
                scoreboard.Select();
                // Copy puts the cells on the clipboard in the "XML Spreadsheet" format as well.
                Click("Edit/Copy");
                Assert.True(Clipboard.GetDataObject().GetDataPresent("XML Spreadsheet"));
                grid.CurrentCell = grid.Rows[2].Cells[1];
                // Pasting at row 2, column 1 keeps the offsets of the copied block, so the values
                // land in (2,1) and (2,2). The paste is one undo step.
                Click("Edit/Paste");
                Assert.Equal(steps + 1, editor.History.Count);
                Assert.Equal("=" + QueueExpression, grid.Rows[2].Cells[1].Value);
                Assert.Equal("Queue", grid.Rows[2].Cells[2].Value);
                CellPointList pasted = grid.SelectedCells.ToPoints();
                // Colours are compared by ARGB, because Color equality also compares whether a
                // colour is named.
                Assert.Equal(Color.Yellow.ToArgb(), properties.GetCellBackColor(pasted).ToArgb());
                // The outline was pasted with the cells, so the pasted block's top border is
                // thick.
                Assert.Equal(LineStyle.Thick, properties.GetBorderLineStyle(pasted, BorderLine.Top));
                Click("Edit/Undo");
                // "?? \"\"" treats a null and an empty cell alike.
                Assert.Equal("", grid.Rows[2].Cells[1].Value ?? "");
                // Undoes the border, the colour and the cell edits, back to the state right after
                // the insert. The scoreboard instance is kept throughout.
                for (int i = inserted; i < steps; i++)
                {
                    Click("Edit/Undo");
                }
                Assert.Same(scoreboard, panel.Control);
                Assert.Equal("", grid.Rows[0].Cells[0].Value ?? "");
                Assert.NotEqual(Color.Yellow.ToArgb(), properties.GetCellBackColor(grid.SelectedCells.ToPoints()).ToArgb());
            });
        }

        /// <summary>
        /// A validation message leads to its control (a scoreboard error to its cell); F1 asks for its topic; pictures go
        /// to the clipboard.
        /// </summary>
        [Fact]
        public void ValidationMessageNavigatesToTheControl_HelpAndPictures()
        {
            Run(editor =>
            {
                LayoutPanel panel = Unlock(editor);
                Menu(panel.Control, "General.SplitVertically");
                Insert(panel.Panels[0], "RichTextBoxControl");
                Insert(panel.Panels[1], "ScoreBoardControl");
                ScoreBoardGrid grid = ((ScoreBoardControl)panel.Panels[1].Control).dataGridView1;
                // The closing parenthesis is missing, so validation reports an error on this cell.
                grid.Rows[1].Cells[2].Value = "=QueueLength(Queue 1";
                Click("File/Save");
                List<TaskListItemBase> items = new List<TaskListItemBase>();
                BCDashboard dashboard = (BCDashboard)editor.DataObject;
                // The checker asks for a model; the user cancels the project dialog.
                ModalAnswers.Run(dialog => DialogResult.Cancel, () => dashboard.ValidateDesign(ProjectValidationScope.All, ref items));
                panel.Locked = true; // as the licence check leaves it: no expression editor opens on the cell
                // Baseline for the report count. Navigating and copying must not add error
                // reports.
                int reports = Booted.Reports.Count;
                // Navigating to the error selects the scoreboard and only the faulty cell, row 1,
                // column 2.
                Assert.True(NavigationServiceProvider.Instance.NavigateObject(items.Single(item => item is ValidationErrorItem).NavigationInfo));
                Assert.True(panel.Panels[1].Control.Selected);
                Assert.Same(grid.Rows[1].Cells[2], grid.SelectedCells.Cast<DataGridViewCell>().Single());
                // The empty rich text box gives its own message, and navigating to it selects that
                // control.
                Assert.True(NavigationServiceProvider.Instance.NavigateObject(items.Single(item => item.Description.Contains("text is empty")).NavigationInfo));
                Assert.True(panel.Panels[0].Control.Selected);
                Assert.Equal(reports, Booted.Reports.Count);

                Assert.Equal("Dashboard_Controls_-_Text_Box.htm", panel.Panels[0].Control.Properties.HelpTopic);
                string folder = Path.Combine(m_dir, "help");
                Directory.CreateDirectory(folder);
                // With an empty help folder the help request stays unhandled, as asserted. The
                // folder is then reset to null for later tests.
                CHelpServiceProvider.Instance.HelpFolder = folder;
                HelpEventArgs help = new HelpEventArgs(Point.Empty);
                typeof(WinControl).GetMethod("OnHelpRequested", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(editor, new object[] { help });
                Assert.False(help.Handled);
                CHelpServiceProvider.Instance.HelpFolder = null;

                // Both picture copies must finish without a report. The layout bitmap has exactly
                // the panel's client size.
                Menu(panel.Panels[0].Control, "General.CopyControlClipboard");
                Menu(panel.Panels[0].Control, "General.CopyDashboardClipboard");
                Assert.Equal(reports, Booted.Reports.Count);
                using (Bitmap picture = panel.GetLayoutBitmap())
                {
                    Assert.Equal(panel.ClientSize, picture.Size);
                }
                // Leaves a short text on the clipboard in place of the copied pictures.
                Clipboard.SetText("-");
            });
        }

        #endregion

        #region Live values

        /// <summary>
        /// A stored dashboard opened with a model file; each control is bound to the same
        /// expression, and Run/Step shows the model's values in each; Run/End brings back the design view.
        /// </summary>
        [Fact]
        public void Run_EachControlShowsTheValuesOfItsExpression()
        {
            string model = Path.Combine(m_dir, "Plant.doe");
            File.WriteAllText(model, Model);
            // Builds the document directly from the design model, without the editor, and marks
            // the dashboard to start automatically.
            ELDENIA.Arena3D.Design.Visualization document = ELDENIA.Arena3D.Design.Visualization.CreateDocument();
            Dashboard stored = document.Dashboards.Add("Live");
            stored.AutoStart = true;
            string[] types = { "MSColumnChartControl", "MSBarChartControl", "MSPieChartControl", "MSPlotChartControl",
                "HistogramChartControl", "LevelChartControl", "LevelGauge", "TextboxControl", "LevelControl" };
            // Each split puts one control in Panel1 at ratio 2 and nests the next split in Panel2.
            // This gives nine controls, in the order of types, with one last free panel.
            ELDENIA.Arena3D.Design.Layout.IPanel free = stored.Layout;
            foreach (string type in types)
            {
                ELDENIA.Arena3D.Design.Layout.IContainer split = free.SetComponentContainer();
                split.DistanceRatio = 2;
                IControl control = split.SetPanel1Panel().SetComponentControl();
                control.Type = type;
                control.Name = type;
                free = split.SetPanel2Panel();
            }
            document.Save(Document);
            Booted.Run(shell =>
            {
                m_shell = shell;
                shell.Show();
                // Opens the dashboard document together with the model file written above.
                Assert.True(CDataAccessServiceProvider.Instance.OpenDocument(Document, true, model));
                BCDashboard bc = ((BCVisualization)CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot)
                    .GetChildren().SelectMany(folder => folder.GetChildren()).OfType<BCDashboard>().Single();
                DashboardEditor editor = (DashboardEditor)EditorWindowsServiceProvider.Instance.OpenEditor(bc);
                LayoutPanel panel = Unlock(editor);
                // The list is read before the scoreboard insert. Indices 0 to 8 below follow the
                // order of types, and the scoreboard is read afterwards as the last control of a
                // new list.
                List<LayoutControl> controls = panel.AllControls;
                Insert(controls.Last().LayoutPanel, "ScoreBoardControl");
                // Binds every series, and every point in it, of each MS chart to the queue
                // expression through the "expression" custom property.
                foreach (MSChartControl chart in controls.OfType<MSChartControl>())
                {
                    foreach (System.Windows.Forms.DataVisualization.Charting.Series series in chart.chart1.Series)
                    {
                        series.SetCustomProperty("expression", QueueExpression);
                        foreach (System.Windows.Forms.DataVisualization.Charting.DataPoint point in series.Points)
                        {
                            point.SetCustomProperty("expression", QueueExpression);
                        }
                    }
                }
                ((HistogramChartControl)controls[4]).Maximum = 10;
                SetProperty(controls[6], "Expression", QueueExpression);
                SetProperty(controls[7], "Expression", QueueExpression);
                ((LevelControl)controls[8]).Expression = QueueExpression;
                ScoreBoardControl scoreboard = (ScoreBoardControl)panel.AllControls.Last();
                scoreboard.dataGridView1.Rows[1].Cells[1].Value = "=" + QueueExpression;

                // Reads the column chart's first-series Y values. They are taken before the run so
                // Run/End can be checked against them.
                Func<double[]> columns = () => ((MSChartControl)controls[0]).chart1.Series[0].Points.Select(p => p.YValues[0]).ToArray();
                double[] design = columns();
                // Two steps put the queue length at 2 + 2 = 4, and running locks the panel.
                RunMenu("Run/Step");
                RunMenu("Run/Step");
                Assert.True(panel.Locked);
                Assert.All(controls.Take(3).Cast<MSChartControl>().SelectMany(c => c.chart1.Series[0].Points), p => Assert.Equal(4.0, p.YValues[0]));
                // The plot chart keeps its history, so its distinct values are 2, 3 and 4.
                Assert.Equal(new[] { 2.0, 3.0, 4.0 }, ((MSChartControl)controls[3]).chart1.Series[0].Points.Select(p => p.YValues[0]).Distinct());
                Assert.Equal(3.0, ((HistogramChartControl)controls[4]).HistogramSeries.Points[0].YValues[0]);
                Assert.Equal(4.0, ((MSChartControl)controls[5]).chart1.Series[0].Points[0].YValues[0]);
                Assert.Equal(4, ((LevelGauge)controls[6]).slidingScale1.Value);
                Assert.Equal(4.0, ((DashboardControl)controls[7]).Expressions[QueueExpression].Value);
                Assert.Equal(4, ((LevelControl)controls[8]).progressBar1.Value);
                // During the run the scoreboard hides its column headers and shows values in place
                // of formulas.
                Assert.False(scoreboard.dataGridView1.ColumnHeadersVisible);
                Assert.Equal("4", scoreboard.dataGridView1.Rows[1].Cells[1].FormattedValue);

                // Run/End restores the formula, the headers and the design-time chart values.
                RunMenu("Run/End");
                Assert.Equal("=" + QueueExpression, scoreboard.dataGridView1.Rows[1].Cells[1].Value);
                Assert.True(scoreboard.dataGridView1.ColumnHeadersVisible);
                Assert.Equal(design, columns());
                // A new run starts over, so one step gives 3 where two steps gave 4.
                RunMenu("Run/Step");
                Assert.Equal("3", scoreboard.dataGridView1.Rows[1].Cells[1].FormattedValue);
                Assert.Equal(3, ((LevelGauge)controls[6]).slidingScale1.Value);

                // Closing the editor during the run asks to end it; No keeps both, Yes ends the run and closes.
                Func<string, string, MessageBoxButtons, DialogResult> answer = CReports.TestAnswer;
                // Records each question the close asks. The original answerer is restored in
                // finally, so later tests keep it.
                List<string> asked = new List<string>();
                try
                {
                    // No leaves the run and the editor open.
                    CReports.TestAnswer = (caption, text, buttons) => { asked.Add(text); return DialogResult.No; };
                    Click("File/CloseEditor");
                    Assert.Contains(editor, EditorWindowsServiceProvider.Instance.EditorWindows);
                    // Yes ends the run and closes the editor.
                    CReports.TestAnswer = (caption, text, buttons) => { asked.Add(text); return DialogResult.Yes; };
                    Click("File/CloseEditor");
                }
                finally
                {
                    CReports.TestAnswer = answer;
                }
                string question = CServiceManager.Instance.ApplicationResourceReader.GetString("", "DashboardEditor.EndModelRun");
                // The end-run question was asked exactly twice, once for each close.
                Assert.Equal(new[] { question, question }, asked);
                Assert.DoesNotContain(editor, EditorWindowsServiceProvider.Instance.EditorWindows);
                Assert.True(ArenaServiceProvider.Instance.IsSimulationStopped());
            });
        }

        #endregion
    }
}
