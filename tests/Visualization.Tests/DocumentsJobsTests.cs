// Jobs of the documents, the Document Explorer, its property grids and the Editor Explorer, and the document's round
// trip through BCVisualization. Each test runs in the shell booted by the start and makes its document the way the
// shell's File > New does, in a temp folder; the licence check stays in force, so the guarded jobs are shown refused
// and then done through the code that the check guards.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ComCtrlsNet;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.RenderClasses;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.Arena.Logic;
using ELDENIA.Arena.SimanDataProvider;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.Arena.UI.ToolWindows.Visualization;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.Arena.UI.Visualization.ToolWindows;
using ELDENIA.Arena3D.Design;
using ELDENIA.Arena3D.Design.Layout;
using Xunit;
using static Visualization.Tests.Drags;
using Container = ELDENIA.Arena3D.Design.Container;
using Control = ELDENIA.Arena3D.Design.Control;
using IContainer = ELDENIA.Arena3D.Design.Layout.IContainer;
using Vis = ELDENIA.Arena3D.Design.Visualization;

namespace Visualization.Tests
{
    /// <summary>
    /// Each fact boots into the one shared shell through Run and checks shell state. The shell and
    /// its singletons outlive a fact, so every fact depends on ShellWithDocument putting back the
    /// previous document and report hook when it ends.
    /// </summary>
    public class DocumentsJobsTests
    {
        /// <summary>
        /// Joined with a type name to form the ActionParameter of a menu item handed to
        /// InsertObject; for example Design + "Dashboard" gives "ELDENIA.Arena3D.Design.Dashboard".
        /// </summary>
        private const string Design = "ELDENIA.Arena3D.Design.";

        #region Helpers

        /// <summary>A new document "v.a23" in a temp folder of the booted shell; reports get <see cref="Answer"/> and are kept.</summary>
        private sealed class ShellWithDocument : IDisposable
        {
            /// <summary>
            /// A new Guid in "N" form (32 hex digits, no hyphens) names the folder, so one
            /// session's files do not clash with another's or with leftovers in the temp path.
            /// </summary>
            public readonly string Folder = Path.Combine(Path.GetTempPath(), "docjobs-" + Guid.NewGuid().ToString("N"));
            /// <summary>
            /// Each report text sent through CReports.TestAnswer while the session lives is
            /// appended here in order. Tests count the entries or read them to check which messages
            /// were raised.
            /// </summary>
            public readonly List<string> Reports = new List<string>();
            /// <summary>
            /// Returned for every report, so a test can set it before a call to choose how a
            /// question is answered; it is Yes unless changed.
            /// </summary>
            public DialogResult Answer = DialogResult.Yes;
            /// <summary>
            /// Field initializers run before the constructor body, so this captures the hook in
            /// place before the session replaces it, and Dispose puts it back.
            /// </summary>
            private readonly Func<string, string, MessageBoxButtons, DialogResult> m_answers = CReports.TestAnswer;
            /// <summary>
            /// Also captured before the constructor creates the new document, so Dispose can reopen
            /// whatever the shared shell had open before.
            /// </summary>
            private readonly string m_previous = Data.DocumentPort.DocumentFullName;

            public ShellWithDocument(string template)
            {
                // The folder has to exist before CreateDocument saves "v.a23" into it.
                Directory.CreateDirectory(Folder);
                // The hook is swapped before the document is created, so any message raised during
                // creation is recorded as well.
                CReports.TestAnswer = (caption, text, buttons) => { Reports.Add(text); return Answer; };
                // The template is passed on as given; the facts use "Dashboard" for a document
                // with one dashboard and null for one with none.
                Assert.True(Data.CreateDocument(PathOf("v.a23"), template));
            }

            public BCVisualization Root
            {
                // Reads the port on every call, so after OpenDocument or a further CreateDocument
                // it returns the root that is loaded now. The cast holds for the A23 documents
                // made here.
                get { return (BCVisualization)Data.DocumentPort.DocumentRoot; }
            }

            public string PathOf(string name)
            {
                // Every file a test makes goes in the session folder, so the recursive delete in
                // Dispose removes them all.
                return Path.Combine(Folder, name);
            }

            public void Dispose()
            {
                // The document lives in Folder, so it is closed before the folder is deleted.
                Data.CloseDocument();
                CReports.TestAnswer = m_answers;
                // The recursive flag also removes subfolders that tests create, such as "package".
                Directory.Delete(Folder, true);
                // The shell is shared by all tests.
                Booted.OpenAgain(m_previous);
            }
        }

        /// <summary>Runs <paramref name="test"/> in the booted shell on a new document made as File &gt; New makes it.</summary>
        private static void Run(string template, Action<ShellWithDocument> test)
        {
            // The shell argument goes unused; the session reaches the shell through its singleton
            // providers.
            Booted.Run(shell =>
            {
                // The using block runs Dispose even when an assertion inside the test throws, so
                // the next fact starts from the restored shell.
                using (ShellWithDocument session = new ShellWithDocument(template))
                {
                    test(session);
                }
            });
        }

        private static CDataAccessServiceProvider Data
        {
            get { return CDataAccessServiceProvider.Instance; }
        }

        private static ExplorerControl Tree(ExplorerToolWindowBase explorer)
        {
            // An explorer window's tree is its first ExplorerControl child; First throws if there
            // is none.
            return explorer.Controls.OfType<ExplorerControl>().First();
        }

        /// <summary>The node reached from the root through the child nodes with these texts.</summary>
        private static RCBase Node(ExplorerToolWindowBase explorer, params string[] path)
        {
            // Starts at the single root node, so an empty path returns the root itself.
            TreeNode node = Tree(explorer).Nodes[0];
            foreach (string text in path)
            {
                // Single throws when no child, or more than one child, has the text, so a wrong or
                // duplicated step fails right there. Node(explorer, "Dashboards", "Dashboard 1")
                // walks root, then "Dashboards", then "Dashboard 1".
                node = node.Nodes.Cast<TreeNode>().Single(child => child.Text == text);
            }
            // Explorer nodes are RCBase, whose SCReference the tests use to reach the business
            // class behind a node.
            return (RCBase)node;
        }

        private static string[] Children(ExplorerToolWindowBase explorer, params string[] path)
        {
            // Texts come back in tree order, so assertions on them check the order as well as the
            // contents.
            return Node(explorer, path).Nodes.Cast<TreeNode>().Select(node => node.Text).ToArray();
        }

        private static void Select(ExplorerToolWindowBase explorer, params string[] path)
        {
            // Selection goes through the control's current node id, which is the node's Name; the
            // property window follows it.
            Tree(explorer).CurrentNodeID = Node(explorer, path).Name;
        }

        /// <summary>Clicks the item with this text in the shell's context menu of the node.</summary>
        private static void Click(ExplorerToolWindowBase explorer, string text, params string[] path)
        {
            // The node is selected first so that the context menu acts on it.
            Select(explorer, path);
            // The text must match exactly, ampersand included ("New &Dashboard"); Single fails if
            // the menu has no such item.
            Tree(explorer).ContextMenuStrip.Items.Cast<ToolStripItem>().Single(item => item.Text == text).PerformClick();
        }

        /// <summary>Tells the explorers that the document changed (as the host does after a change).</summary>
        private static void Modified(BCBase bc)
        {
            // Tests that add items straight to the data call this so the explorer trees pick up
            // the change.
            CStateServiceProvider.Instance.SetState(new DataAccess_ObjectModified(bc, ModificationType.Modify));
        }

        /// <summary>
        /// Adds a dashboard (the code behind the licence check) whose stored layout is a vertical split holding a picture
        /// control "Logo" that shows <paramref name="image"/> and a scoreboard "Table".
        /// </summary>
        private static Dashboard AddDashboard(Vis vis, string image)
        {
            // Goes through BCDashboards, the code behind the guarded menu item, and keeps the data
            // object it wraps.
            Dashboard dashboard = BCDashboards.AddDashboard(vis).Data;
            IContainer split = dashboard.Layout.SetComponentContainer();
            split.Orientation = Orientation.Vertical;
            // The save-and-open fact reads this ratio back, together with the orientation, after
            // reopening the document.
            split.DistanceRatio = 0.5;
            IControl logo = split.SetPanel1Panel().SetComponentControl();
            logo.Type = "PictureControl";
            // Indexes 0 and 1 match the order the Editor Explorer lists the controls: "Logo", then
            // "Table".
            logo.Index = 0;
            logo.Name = "Logo";
            // The picture's file name in the property bag is what marks that graphic file as used
            // by this dashboard, even while the dashboard is closed.
            logo.PropertyBag = "<PictureBox><BackColor>#FFFFFF</BackColor><SizeMode>Zoom</SizeMode><FileName>" + image + "</FileName></PictureBox>";
            IControl table = split.SetPanel2Panel().SetComponentControl();
            table.Type = "ScoreBoardControl";
            table.Index = 1;
            table.Name = "Table";
            return dashboard;
        }

        private static string[] Names(IEnumerable<ELDENIA.DataStore.Engine.DataObject> items)
        {
            // Reduces items to their names, in collection order, so assertions can compare plain
            // string arrays.
            return items.Select(item => item.Name).ToArray();
        }

        #endregion

        [Fact]
        public void NewDocument_FromTemplateWithModelFile_RefusesUnknownExtension()
        {
            Run("Dashboard", session =>
            {
                // "Dashboard": saved at once, named after its file, its one dashboard open in an editor.
                Assert.True(File.Exists(session.PathOf("v.a23")));
                // The root takes its name from the file name without its extension, so "v.a23"
                // gives "v".
                Assert.Equal("v", session.Root.Name);
                Assert.Equal(ADKSetup.ProductInfo.BuildVersion, session.Root.Data.AppBuildNumberCreated);
                Assert.Equal(new[] { "Dashboard 1" }, Names(session.Root.Data.Dashboards));
                Assert.Equal("Dashboard 1", EditorWindowsServiceProvider.Instance.ActiveEditorWindow.DataObject.Name);

                // A null template gives an empty document, and the editor of the document it
                // replaces is closed.
                Assert.True(Data.CreateDocument(session.PathOf("blank.a23"), null));
                Assert.Empty(session.Root.Data.Dashboards);
                Assert.Equal(0, EditorWindowsServiceProvider.Instance.EditorWindows.Count);

                // The model file (second argument) is linked by its name in the document's folder, else by its path.
                DocumentManagementBase management = Data.DocumentTypes["A23"];
                // Lies outside the session folder, so it cannot be stored as a bare file name.
                string elsewhere = Path.Combine(Path.GetTempPath(), "model.doe");
                // The second element of the arguments array carries the model path. A model in the
                // new document's own folder is stored as just "model.doe".
                Assert.Equal("model.doe", ((BCVisualization)management.CreateDocument(session.PathOf("m.a23"), null,
                    new object[] { null, session.PathOf("model.doe") })).Data.ProjectFile);
                Assert.Equal(elsewhere, ((BCVisualization)management.CreateDocument(session.PathOf("n.a23"), null,
                    new object[] { null, elsewhere })).Data.ProjectFile);

                // An unsupported extension is refused and reported in upper case, so "x.txt" is
                // quoted as 'TXT'.
                Assert.Null(management.CreateDocument(session.PathOf("x.txt"), null, new object[0]));
                Assert.Equal("The file type is not supported: 'TXT'.", session.Reports.Single());

                // A document that can't be saved where asked is reported, and none is handed back.
                Assert.Null(management.CreateDocument(session.PathOf(Path.Combine("missing", "y.a23")), null, new object[0]));
                // No "missing" subfolder exists, so the save fails. That adds a second report to
                // the TXT one, which makes the count 2.
                Assert.Equal(2, session.Reports.Count);
            });
        }

        [Fact]
        public void SaveAndOpen_KeepBothDashboardsTheirLayoutsAndTheModelLink()
        {
            Run("Dashboard", session =>
            {
                // Inserting a second dashboard from the explorer is refused; the code behind the check adds it.
                Click(DocumentExplorerToolWindow.Instance, "New &Dashboard", "Dashboards");
                // The refused click leaves the template's single dashboard.
                Assert.Equal(1, session.Root.Data.Dashboards.Count);
                // The added dashboard is named "Dashboard 2", as the check after reopening shows.
                AddDashboard(session.Root.Data, "logo.png");

                // Saving while the simulation application has the linked model open tells the model the document's path.
                IModel model = ArenaObject.Instance.Models.Add();
                // The model is saved in the document's folder so that the name "model.doe" on the
                // next line resolves next to v.a23.
                model.SaveAs(session.PathOf("model.doe"));
                session.Root.Data.ProjectFile = "model.doe";
                // Saving stamps AppBuildNumberModified with the running build and writes the
                // document's path into the open model.
                Assert.True(Data.SaveDocument());
                Assert.Equal(ADKSetup.ProductInfo.BuildVersion, session.Root.Data.AppBuildNumberModified);
                Assert.Equal(session.PathOf("v.a23"), model.VisualizationFileName);

                // Reopening reloads from disk, so the checks that follow read what was written,
                // not the objects kept in memory.
                Assert.True(Data.OpenDocument(session.PathOf("v.a23")));
                Assert.False(Data.DocumentPort.IsDirty);
                Assert.Equal("model.doe", session.Root.Data.ProjectFile);
                Dashboard[] dashboards = session.Root.Data.Dashboards.ToArray();
                Assert.Equal(new[] { "Dashboard 1", "Dashboard 2" }, Names(dashboards));
                // The template's dashboard has no stored layout component, while the added one
                // keeps its whole split.
                Assert.Null(dashboards[0].Layout.Component);
                Container split = (Container)dashboards[1].Layout.Component;
                Control logo = (Control)split.Panel1.Component;
                // The five values are compared as one array, so a single failure shows all of
                // them.
                Assert.Equal(new object[] { Orientation.Vertical, 0.5, "PictureControl", "Logo", "ScoreBoardControl" },
                    new object[] { split.Orientation, split.DistanceRatio, logo.Type, logo.Name, ((Control)split.Panel2.Component).Type });
                Assert.Contains("<FileName>logo.png</FileName>", logo.PropertyBag);

                // Opened with a model file from another folder: linked by its path, and the document is dirty.
                string other = Path.Combine(Path.GetTempPath(), "other.doe");
                // The extra arguments supply a model path; since it is outside the document's
                // folder it is stored in full, and the document becomes dirty.
                Assert.True(Data.OpenDocument(session.PathOf("v.a23"), true, other));
                Assert.Equal(other, session.Root.Data.ProjectFile);
                Assert.True(Data.DocumentPort.IsDirty);
            });
        }

        [Fact]
        public void AddExistingDocument_ThenReadAndUpdateFormatAndID()
        {
            Run("Dashboard", session =>
            {
                DocumentManagementBase management = Data.DocumentTypes["A23"];
                string source = session.PathOf("v.a23");
                // The target is placed in a "package" subfolder and first filled with other text,
                // so the add has to replace an existing file.
                string target = Path.Combine(Directory.CreateDirectory(session.PathOf("package")).FullName, "copy.a23");
                File.WriteAllText(target, "older file");
                // The source is made read-only to check that the copy does not keep the flag. It
                // is reset right after so that Dispose can delete the folder.
                File.SetAttributes(source, FileAttributes.ReadOnly);
                // Both paths are passed by ref; after the call the returned document's Path equals
                // target.
                BCVisualization added = (BCVisualization)management.AddExistingDocument(ref target, ref source);
                File.SetAttributes(source, FileAttributes.Normal);
                Assert.Equal(target, added.Data.Path);
                Assert.Equal(new[] { "Dashboard 1" }, Names(added.Data.Dashboards));
                // Only the ReadOnly bit is masked out; zero means the copy can be written.
                Assert.Equal((FileAttributes)0, File.GetAttributes(target) & FileAttributes.ReadOnly);
                string missing = session.PathOf("missing.a23");
                // A source that does not exist gives null instead of a document.
                Assert.Null(management.AddExistingDocument(ref target, ref missing));

                // The format is read from the file itself, and a file that does not exist reads as
                // 0.
                Assert.Equal(18, management.GetDocumentFormat(source).Format);
                Assert.Equal(0, management.GetDocumentFormat(missing).Format);
                // The current format's number matches what the freshly made file reports; the
                // three values are compared as they stand.
                Assert.Equal(new object[] { 18, "15.1", "AVD.ALF" }, new object[] { management.GetCurrentDocumentFormat().Format,
                    management.GetCurrentDocumentFormat().Version, management.CultureInfo.Name });

                // Writes a new id into the file and returns it. Reading it back gives the same
                // string, and a second update gives a different one.
                string id = management.UpdateDocumentIDInternal(source);
                Guid guid;
                Assert.True(Guid.TryParse(id, out guid));
                Assert.Equal(id, management.GetDocumentIDInternal(source));
                Assert.NotEqual(id, management.UpdateDocumentIDInternal(source));
                // For a file that does not exist, reading the id throws, and the message quotes
                // the full path.
                Assert.Equal("The file '" + missing + "' does not exist.",
                    Assert.ThrowsAny<Exception>(() => management.GetDocumentIDInternal(missing)).Message);
            });
        }

        [Fact]
        public void DocumentTree_ShowsEachFolderOnlyWhenItHoldsItems()
        {
            Run(null, session =>
            {
                DocumentExplorerToolWindow explorer = DocumentExplorerToolWindow.Instance;
                // On an empty document only "Graphic Files" shows; the other folders appear once
                // they hold items.
                Assert.Equal(new[] { "Graphic Files" }, Children(explorer));

                Vis vis = session.Root.Data;
                // The two resource types get different icons, which are checked below.
                vis.Library.GraphicResources.Add("logo.png", ResourceType.BMP);
                vis.Library.GraphicResources.Add("plant.dwg", ResourceType.CAD);
                BCDashboards.AddDashboard(vis);
                BCOptimizations.AddOptimization(vis);
                BCMacros.AddMacro(vis);
                BCPans.AddPan(vis);
                Modified(session.Root);
                // The display name of the optimizations folder is taken from VDCOptimizations
                // instead of being written out here.
                string optimizations = new VDCOptimizations(vis).Name;
                // The folders follow a fixed order: Graphic Files, Dashboards, Macros,
                // optimizations, Pans. This is not the order the items were added (dashboard,
                // optimization, macro, pan).
                Assert.Equal(new[] { "Graphic Files", "Dashboards", "Macros", optimizations, "Pans" }, Children(explorer));
                Assert.Equal(new[] { "logo.png", "plant.dwg" }, Children(explorer, "Graphic Files"));
                Assert.Equal(new[] { "Dashboard 1", "Macro 1", "Optimization 1", "Pan" }, new[] { "Dashboards", "Macros", optimizations, "Pans" }
                    .SelectMany(folder => Children(explorer, folder)));
                // Image keys per kind of node: "bitmapg" for the BMP resource, "meshfile" for the
                // CAD one, and the generic "Folder" key for the Pans folder.
                Assert.Equal(new[] { "project", "folderResources", "bitmapg", "meshfile", "Folder", "dashboard", "pan" },
                    new[] { Node(explorer), Node(explorer, "Graphic Files"), Node(explorer, "Graphic Files", "logo.png"),
                        Node(explorer, "Graphic Files", "plant.dwg"), Node(explorer, "Pans"), Node(explorer, "Dashboards", "Dashboard 1"),
                        Node(explorer, "Pans", "Pan") }.Select(node => node.ImageKey));
            });
        }

        [Fact]
        public void Insert_RefusedBehindLicence_ImportNamesItemsAfterTheirFiles()
        {
            Run(null, session =>
            {
                DocumentExplorerToolWindow explorer = DocumentExplorerToolWindow.Instance;
                // With no path, each insert item is clicked on the document root node.
                foreach (string item in new[] { "New &Dashboard", "New &Optimization", "New &Macro", "New &Pan" })
                {
                    Click(explorer, item);
                }
                // The refused inserts add no folders and leave the document clean.
                Assert.Equal(new[] { "Graphic Files" }, Children(explorer));
                Assert.False(Data.DocumentPort.IsDirty);

                // Imports are not guarded: the file name without its extension names the new item; only a pan of the
                // same name makes a question, and Yes replaces it.
                List<int> asked = new List<int>();
                // Only the last extension is dropped, so "plan.v2.opt" becomes "plan.v2" and
                // "plan" stays "plan". The second "line.pan" meets the pan already imported and
                // raises the question.
                foreach (string file in new[] { "plan.v2.opt", "plan", "line.pan", "line.pan" })
                {
                    // Empty files are enough to be imported here.
                    File.WriteAllText(session.PathOf(file), string.Empty);
                    // The file dialog gets the file; a message box is counted and answered Yes (or its only button).
                    int boxes = 0;
                    // Each modal dialog raised while the click runs is passed to this handler,
                    // which returns None after answering it.
                    ModalAnswers.Run(dialog =>
                    {
                        // OpenFile fills in a file dialog and returns false for any other dialog;
                        // those dialogs are counted as message boxes and answered.
                        if (!ModalAnswers.OpenFile(dialog, session.PathOf(file)))
                        {
                            boxes++;
                            List<Button> buttons = ModalAnswers.Descendants(dialog).OfType<Button>().ToList();
                            (buttons.FirstOrDefault(b => b.Text.Replace("&", "") == "Yes") ?? buttons.First()).PerformClick();
                        }
                        return DialogResult.None;
                    }, () => Click(explorer, file.EndsWith(".pan") ? "Import Pa&n File..." : "&Import Optimization File..."));
                    asked.Add(boxes);
                }
                // Only the fourth import asked a question.
                Assert.Equal(new[] { 0, 0, 0, 1 }, asked);
                // The optimization folder lists "plan" before "plan.v2".
                Assert.Equal(new[] { "plan", "plan.v2" }, Children(explorer, new VDCOptimizations(session.Root.Data).Name));
                // Answering Yes replaced the pan, so one "line" remains.
                Assert.Equal(new[] { "line" }, Names(session.Root.Data.Pans));
                Assert.True(Data.DocumentPort.IsDirty);
            });
        }

        [Fact]
        public void Dashboard_RenameDeleteAndCopyByDrop_BehindLicence()
        {
            Run("Dashboard", session =>
            {
                DocumentExplorerToolWindow explorer = DocumentExplorerToolWindow.Instance;
                // SCReference leads from the explorer node to the business class it shows.
                BCDashboard dashboard = (BCDashboard)Node(explorer, "Dashboards", "Dashboard 1").SCReference;
                BCDashboards folder = (BCDashboards)Node(explorer, "Dashboards").SCReference;
                // The drag data is built straight from the dashboard's data item, because dragging
                // from the explorer starts no drag.
                IDataObject drag = DtoHelper.CreateDataObject(new[] { dashboard.CreateDataItem() });
                Assert.False(dashboard.IsRenameEnabled || dashboard.IsDeleteEnabled);
                // Dragged from the explorer it starts no drag; dropped on the folder or the document it adds nothing.
                Assert.Null(DragFrom(Node(explorer, "Dashboards", "Dashboard 1")));
                // The two effects are OR-ed together, and None is zero, so the result is None only
                // if both drops refused.
                Assert.Equal(DragDropEffects.None, Drop(Node(explorer, "Dashboards"), drag) | Drop(Node(explorer), drag));
                Assert.Equal(1, session.Root.Data.Dashboards.Count);

                // Behind the check: a drop on the folder or on the document adds a copy under a free name.
                folder.TransferData(new TransferDataDTArgs(drag, DragDropEffects.Copy));
                // Each drop adds a copy under the next free number, so the folder drop gives
                // "Dashboard 2" and the root drop "Dashboard 3".
                session.Root.TransferData(new TransferDataDTArgs(drag, DragDropEffects.Copy));
                Assert.Equal(new[] { "Dashboard 1", "Dashboard 2", "Dashboard 3" }, Names(session.Root.Data.Dashboards));
                // The copies get IDs of their own; all three differ.
                Assert.Equal(3, session.Root.Data.Dashboards.Select(d => d.ID).Distinct().Count());

                // The name asked for differs from the existing "Dashboard 2" only in case. Rename
                // returns true, and NewName ends up "dashboard 1", as asserted.
                RenameInfo rename = new RenameInfo("dashboard 2");
                Assert.True(dashboard.Rename(rename));
                Assert.Equal("dashboard 1", rename.NewName);
                DeleteInfo delete = new DeleteInfo();
                // Delete lists the dashboard itself for notification and the document root for
                // refresh.
                Assert.True(dashboard.Delete(delete));
                Assert.Same(dashboard, delete.DeleteNotificationList.Single());
                Assert.Same(session.Root.Data, ((BCVisualization)delete.RefreshList.Single()).Data);
                // The deleted "Dashboard 1" is gone; the two copies remain under their numbered
                // names.
                Assert.Equal(new[] { "Dashboard 2", "Dashboard 3" }, Names(session.Root.Data.Dashboards));
            });
        }

        [Fact]
        public void OptimizationAndMacroCopies_LandInTheirOwnFolders()
        {
            Run(null, session =>
            {
                Vis vis = session.Root.Data;
                // Kept so that its ID can be compared with the source named in the copy state.
                BCOptimization optimization = (BCOptimization)BCOptimizations.AddOptimization(vis);
                BCMacros.AddMacro(vis);
                Modified(session.Root);
                DocumentExplorerToolWindow explorer = DocumentExplorerToolWindow.Instance;
                string folder = new VDCOptimizations(vis).Name;
                BCOptimizations optimizations = (BCOptimizations)Node(explorer, folder).SCReference;
                BCMacros macros = (BCMacros)Node(explorer, "Macros").SCReference;
                // Both are dragged from the explorer; dropped on their folders they are refused.
                IDataObject optimizationDrag = DragFrom(Node(explorer, folder, "Optimization 1"));
                IDataObject macroDrag = DragFrom(Node(explorer, "Macros", "Macro 1"));
                // The two effects are OR-ed together, so None means both drops were refused.
                Assert.Equal(DragDropEffects.None, Drop(Node(explorer, folder), optimizationDrag) | Drop(Node(explorer, "Macros"), macroDrag));

                // Behind the check: the copy's business class joins the editor service's list, the copy state names both.
                optimizations.TransferData(new TransferDataDTArgs(optimizationDrag, DragDropEffects.Copy));
                // The macro copy is made after the optimization copy, yet the state read next
                // still names the optimization copy.
                macros.TransferData(new TransferDataDTArgs(macroDrag, DragDropEffects.Copy));
                Assert.Equal(new[] { "Optimization 1", "Optimization 2", "Macro 1", "Macro 2" }, Names(vis.Optimizations).Concat(Names(vis.Macros)));
                // The state names the dragged optimization as its source and the copy as new. The
                // copy's business class is also the last entry in the editor service's list.
                StateNodeOpt copied = (StateNodeOpt)CStateServiceProvider.Instance.GetState(typeof(StateNodeOpt));
                Assert.Equal(new[] { optimization.ID, vis.Optimizations.Last().ID, vis.Optimizations.Last().ID },
                    new[] { copied.SourceId, copied.NewId, EditorWindowsServiceProvider.Instance.bcList.Last().ID });
            });
        }

        [Fact]
        public void GraphicFiles_ImagesOfClosedDashboardsStay_UnusedOnesGo()
        {
            Run(null, session =>
            {
                Vis vis = session.Root.Data;
                // "logo.png" is used by the dashboard added below and "old.png" by nothing, so the
                // two are treated differently.
                vis.Library.GraphicResources.Add("logo.png", ResourceType.BMP);
                vis.Library.GraphicResources.Add("old.png", ResourceType.BMP);
                AddDashboard(vis, "logo.png");
                Modified(session.Root);
                BCResourceFile logo = (BCResourceFile)Node(DocumentExplorerToolWindow.Instance, "Graphic Files", "logo.png").SCReference;
                BCResourceFile old = (BCResourceFile)Node(DocumentExplorerToolWindow.Instance, "Graphic Files", "old.png").SCReference;
                // Neither file offers delete while the check is in force.
                Assert.False(logo.IsDeleteEnabled || old.IsDeleteEnabled);

                // Behind the check: the closed dashboard's picture keeps its file; an unused file is deleted.
                Assert.False(logo.DeleteValidation(true));
                // Validation with true reports why the used file is refused, and this is the only
                // report so far.
                Assert.Equal("The graphic file is in use by a dashboard and cannot be deleted.", session.Reports.Single());
                Assert.True(old.DeleteValidation(true));
                DeleteInfo delete = new DeleteInfo();
                Assert.True(old.Delete(delete));
                // Only the deleted file is listed for notification.
                Assert.Same(old, delete.DeleteNotificationList.Single());
                Assert.Equal(new[] { "logo.png" }, Names(vis.Library.GraphicResources));

                // "Remove Unused Graphic Files" is disabled behind the check; the command it guards asks, then removes.
                vis.Library.GraphicResources.Add("unused.png", ResourceType.BMP);
                // The disabled item leaves both files in place.
                Click(DocumentExplorerToolWindow.Instance, "&Remove Unused Graphic Files", "Graphic Files");
                Assert.Equal(new[] { "logo.png", "unused.png" }, Names(vis.Library.GraphicResources));
                // Cleared so that Single below sees only the report from the cleanup.
                session.Reports.Clear();
                // The handler is called directly with no sender. Its question lists the unused
                // files, numbered after a line break, and the default Yes answer lets the removal
                // go ahead.
                VisualizationServiceProvider.Instance.CleanUnusedResources(null, EventArgs.Empty);
                Assert.Contains("\r\n1) unused.png", session.Reports.Single());
                // The dashboard's picture is never offered for removal.
                Assert.DoesNotContain("logo", session.Reports.Single());
                Assert.Equal(new[] { "logo.png" }, Names(vis.Library.GraphicResources));
                Assert.True(Data.DocumentPort.IsDirty);
                // A second run finds nothing left to remove and says so.
                VisualizationServiceProvider.Instance.CleanUnusedResources(null, EventArgs.Empty);
                Assert.Equal("No unused graphic files were found.", session.Reports.Last());
            });
        }

        [Fact]
        public void PropertiesCommand_AndTheGridsOfExplorerObjects()
        {
            Run("Dashboard", session =>
            {
                Vis vis = session.Root.Data;
                vis.Library.GraphicResources.Add("logo.png", ResourceType.BMP);
                Modified(session.Root);
                DocumentExplorerToolWindow explorer = DocumentExplorerToolWindow.Instance;
                ToolWindow activated = null;
                // Records which tool window the service reports as activated.
                EventHandler<ToolWindowEventArgs> onActivated = (sender, e) => activated = e.ToolWindow;
                ToolWindowsServiceProvider.Instance.ToolWindowActivated += onActivated;
                try
                {
                    // Root, folder, resource, folder and dashboard, matched to the wrappers by
                    // index; both folders use PGWGenericFolder.
                    string[][] paths = { new string[0], new[] { "Graphic Files" }, new[] { "Graphic Files", "logo.png" },
                        new[] { "Dashboards" }, new[] { "Dashboards", "Dashboard 1" } };
                    Type[] wrappers = { typeof(PGWVisualization), typeof(PGWGenericFolder), typeof(PGWResourceFile), typeof(PGWGenericFolder), typeof(PGWDashboard) };
                    for (int i = 0; i < paths.Length; i++)
                    {
                        Select(explorer, paths[i]);
                        // Selection alone puts the node's wrapper in the property window.
                        Assert.IsType(wrappers[i], PropertyToolWindow.Instance.SelectedObject);
                        // Reset so the next check sees only what the Properties click activates.
                        activated = null;
                        Click(explorer, "&Properties", paths[i]);
                        Assert.Same(PropertyToolWindow.Instance, activated);
                    }
                }
                finally
                {
                    // Unsubscribed in finally so the shared service does not keep the handler
                    // after the fact ends, even on failure.
                    ToolWindowsServiceProvider.Instance.ToolWindowActivated -= onActivated;
                }

                // The dashboard's page is read-only behind the check, the folders' always; the document's is not.
                Assert.True(((PGWBase)PropertyToolWindow.Instance.SelectedObject).IsReadOnly);
                Select(explorer, "Graphic Files", "logo.png");
                PropertyDescriptor type = TypeDescriptor.GetProperties(PropertyToolWindow.Instance.SelectedObject)["Type"];
                // The resource's Type property shows in the Basic category and returns the BMP
                // type it was added with.
                Assert.Equal(new object[] { "Type", "Basic", ResourceType.BMP }, new[] { type.DisplayName, type.Category, type.GetValue(PropertyToolWindow.Instance.SelectedObject) });
                Select(explorer, "Graphic Files");
                Assert.True(((PGWBase)PropertyToolWindow.Instance.SelectedObject).IsReadOnly);
                Select(explorer);
                PGWVisualization page = (PGWVisualization)PropertyToolWindow.Instance.SelectedObject;
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(page);
                Assert.Equal("Simulation speed factor", properties["SimulationSpeedFactor"].DisplayName);
                // The speed factor writes vis.TimeUnitsPerFrame.
                properties["SimulationSpeedFactor"].SetValue(page, 2.5);
                // A blank name is not taken, and the root keeps "v".
                properties["Name"].SetValue(page, " ");
                Assert.Equal(new object[] { 2.5, "v", true }, new object[] { vis.TimeUnitsPerFrame, vis.Name, Data.DocumentPort.IsDirty });

                // The Editor Explorer's root: the dashboard's page with the (hidden) list mode.
                Select(EditorExplorerToolWindow.Instance, Children(EditorExplorerToolWindow.Instance)[0]);
                // Selecting the root after a child leaves the root's page in the property window.
                Select(EditorExplorerToolWindow.Instance);
                PGWDashboardRoot root = (PGWDashboardRoot)PropertyToolWindow.Instance.SelectedObject;
                // Filtered to browsable properties and sorted by name; only AutoStart and Name
                // show, and the list mode is not among them.
                Assert.Equal(new[] { "AutoStart", "Name" }, TypeDescriptor.GetProperties(root, new Attribute[] { BrowsableAttribute.Yes })
                    .Cast<PropertyDescriptor>().Select(p => p.Name).OrderBy(n => n));
            });
        }

        [Fact]
        public void SetProjectFileFromOutside_AndUndoFollowsThePackageMode()
        {
            Run("Dashboard", session =>
            {
                VisualizationServiceProvider service = VisualizationServiceProvider.Instance;
                // This path is not the open document's, so the call is ignored.
                service.SetProjectFile(session.PathOf("other.a23"), session.PathOf("model.doe"));
                // The work is queued, and running the pending tasks applies it before the checks.
                ApplicationServerServiceProvider.Instance.RunPendingTasks();
                Assert.Empty(session.Root.Data.ProjectFile);
                Assert.False(Data.DocumentPort.IsDirty);
                service.SetProjectFile(session.PathOf("v.a23"), session.PathOf("model.doe"));
                ApplicationServerServiceProvider.Instance.RunPendingTasks();
                // The model sits beside the open document, so it is stored by name alone, and the
                // document becomes dirty.
                Assert.Equal("model.doe", session.Root.Data.ProjectFile);
                Assert.True(Data.DocumentPort.IsDirty);

                // Publishing the package mode makes the undo button follow the active editor's (empty) history.
                ApplicationServiceProvider.Instance.UpdateUndoEnableStatus(true);
                // Undo was switched on just before, so the false read next comes from publishing
                // the mode.
                ModeServiceProvider.Instance.SetPackageMode("Edit");
                Assert.False(ApplicationServiceProvider.Instance.UndoEnabled);
            });
        }

        [Fact]
        public void EditorExplorer_FollowsTheActiveDashboardEditor()
        {
            Run("Dashboard", session =>
            {
                EditorExplorerToolWindow explorer = EditorExplorerToolWindow.Instance;
                // The template's dashboard editor, reactivated near the end.
                EditorWindow first = EditorWindowsServiceProvider.Instance.ActiveEditorWindow;
                AddDashboard(session.Root.Data, "logo.png");
                Modified(session.Root);
                // Opening the second dashboard makes it the active editor, and the Editor Explorer
                // follows it.
                EditorWindow editor = EditorWindowsServiceProvider.Instance.OpenEditor(
                    Node(DocumentExplorerToolWindow.Instance, "Dashboards", "Dashboard 2").SCReference);
                Assert.Equal(new[] { "Editor Explorer", "Dashboard 2" }, new[] { explorer.Text, Node(explorer).Text });
                Assert.Equal(new[] { "Logo", "Table" }, Children(explorer));
                // Each control type has its own icon: "image" for the picture and "scoreboard" for
                // the scoreboard.
                Assert.Equal(new[] { "image", "scoreboard" }, Node(explorer).Nodes.Cast<TreeNode>().Select(node => node.ImageKey));

                // A control selected in the tree is selected in the editor and its properties are shown.
                Select(explorer, "Table");
                // The dashboard editor gives access to its layout panel through
                // ILayoutPanelEditor.
                LayoutPanel panel = ((ILayoutPanelEditor)editor).Panel;
                Assert.Equal("Table", panel.SelectedControl.Properties.Name);
                // The property window holds the very properties object of the selected control.
                Assert.Same(panel.SelectedControl.Properties, PropertyToolWindow.Instance.SelectedObject);

                // Behind the check (the Edit mode the host publishes locks the panel): no rename, delete, drag, toolbox or insert.
                ModeServiceProvider.Instance.SetPackageMode("Edit");
                // The Edit mode locks the panel, so everything checked below is refused.
                BCLayoutControl table = (BCLayoutControl)Node(explorer, "Table").SCReference;
                Assert.False(table.IsRenameEnabled || table.IsDeleteEnabled);
                Assert.Equal(DragDropEffects.None, table.GetSourceEffects());
                Assert.Null(((BCExplorerRootBase)Node(explorer).SCReference).GetToolboxGroups());
                // Inserting through the explorer adds no dashboard; the count stays at 2.
                explorer.InsertObject(new MenuItemEx { ActionParameter = Design + "Dashboard" }, EventArgs.Empty);
                Assert.Equal(2, session.Root.Data.Dashboards.Count);

                // The selected control, renamed through its node (panel unlocked here), takes a toolbox drop without an
                // error; the new control takes its index (so its ID) and is selected.
                panel.Locked = false;
                Assert.True(table.Rename(new RenameInfo("Totals")));
                // Processes pending window messages before the tree is read.
                Application.DoEvents();
                Assert.Equal(new[] { "Logo", "Totals" }, Children(explorer));
                // Panels[1] is the second panel, which holds the renamed control, so the new
                // control takes its place.
                Drop(panel.Panels[1], new ToolboxType("MSPieChartControl"));
                Assert.Empty(session.Reports);
                // The new control takes the next free default name and is selected.
                Assert.Equal("Pie 1", panel.SelectedControl.Properties.Name);
                Assert.Equal(new[] { "Logo", "Pie 1" }, Children(explorer));

                // Each dashboard's tree comes back with its selection; without editors the window shows its label.
                EditorWindowsServiceProvider.Instance.ActivateEditor(first);
                // Activating the first editor brings back its own tree.
                Assert.Equal("Dashboard 1", Node(explorer).Text);
                EditorWindowsServiceProvider.Instance.ActivateEditor(editor);
                // The second dashboard's tree returns with the node selected earlier.
                Assert.Equal("Pie 1", Tree(explorer).SelectedNode.Text);
                EditorWindowsServiceProvider.Instance.CloseAll();
                // With every editor closed the tree is empty, and the window shows its label
                // instead.
                Assert.Empty(Tree(explorer).Nodes);
                Assert.Equal("There is currently no data to display.", explorer.Controls.OfType<Label>().Single().Text);
            });
        }
    }
}
