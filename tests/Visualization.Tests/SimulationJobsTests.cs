// Tests of the runs, checks and expressions: a run of a model file, the checks and their texts, binding a model, the
// symbol table, the Expression Builder and the other expression editors, and scoreboard formulas. Each test runs in the
// shell booted by the start, on a document of its own linked to a model file of the engine stand-in, in a temp folder;
// it clicks the shell's Run menu, and answers the dialogs and message boxes the program shows as a user would.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms.Design;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Logging;
using ELDENIA.ADK.UI.Navigation;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.Arena.Logic;
using ELDENIA.Arena.SimanDataProvider;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib;
using Xunit;
using Document = ELDENIA.Arena3D.Design.Visualization;
using LayoutItem = ELDENIA.Arena3D.Design.Control;

namespace Visualization.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each Fact, so every test gets its own folder, report list,
    /// box list and answer. Each test goes through Run, which also sets m_shell.
    /// </summary>
    public class SimulationJobsTests
    {
        /// <summary>
        /// A model file of the engine stand-in: QueueLength(Queue 1) = 1 + t, ResourceBusy(Clerk) = t / 2, Queue_Wait = 5,
        /// one replication of 4 minutes.
        /// </summary>
        private const string ModelText =
            "<Model runLength='4'>" +
            "<Space name='QueueNames' elements='Queues' module='Queue'><Object name='Queue 1'><Function name='QueueLength' start='1' rate='1'/></Object></Space>" +
            "<Space name='Resource' elements='Resources' module='Resource'><Object name='Clerk'><Function name='ResourceBusy' rate='0.5'/></Object></Space>" +
            "<Space name='VariableNames' elements='Variables'><Object name='Queue_Wait' start='5'/></Space>" +
            "</Model>";

        /// <summary>
        /// The Guid in N format has no dashes, so the folder name is unique per instance. Run
        /// creates the folder before the test and deletes it recursively afterwards, and both the
        /// document and the model file are written into it.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "simjobs-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Texts of the reports raised while a test runs, in order. Run collects them by replacing
        /// CReports.TestAnswer.
        /// </summary>
        private readonly List<string> m_reports = new List<string>();
        /// <summary>
        /// Captions of the modal windows that Click's default answerer closed, in the order they
        /// appeared.
        /// </summary>
        private readonly List<string> m_boxes = new List<string>();
        /// <summary>
        /// The answer each report gets. It is OK unless a test changes it, and Run sets it to Yes
        /// before its final close.
        /// </summary>
        private DialogResult m_answer = DialogResult.OK;
        /// <summary>
        /// Set by Run from the booted shell. Click reads its main menu, so Click only works inside
        /// Run.
        /// </summary>
        private ShellWindow m_shell;

        #region Helpers

        /// <summary>
        /// The model file the document is linked to when opened. Open writes ModelText here unless
        /// the model is to be missing.
        /// </summary>
        private string ModelPath
        {
            get { return Path.Combine(m_dir, "Plant.doe"); }
        }

        private static CDataAccessServiceProvider Data
        {
            get { return CDataAccessServiceProvider.Instance; }
        }

        private static ArenaServiceProvider Arena
        {
            get { return ArenaServiceProvider.Instance; }
        }

        private static BCVisualization Root
        {
            // Casts the open document's root, so this throws InvalidCastException if any other
            // kind of root is open.
            get { return (BCVisualization)Data.DocumentPort.DocumentRoot; }
        }

        /// <summary>
        /// Runs <paramref name="test"/> in the shell booted by the start, with reports answered by m_answer and kept; then
        /// closes the test's document (ending its run) and opens the boot's document again, as after the boot.
        /// </summary>
        private void Run(Action test)
        {
            Booted.Run(shell =>
            {
                m_shell = shell;
                // The previous answerer is kept so the finally block can restore it for the boot
                // and for later tests.
                Func<string, string, MessageBoxButtons, DialogResult> answers = CReports.TestAnswer;
                // Name of the boot's document, reopened at the end so the next test starts from
                // the state the boot left.
                string previous = Data.DocumentPort.DocumentFullName;
                // Every report is recorded and answered without a box. The lambda reads m_answer
                // at call time, so a test may change the answer midway, as
                // ClosingDuringARun_AsksFirst does.
                CReports.TestAnswer = (caption, text, buttons) => { m_reports.Add(text); return m_answer; };
                // Created before test() because Open writes the model file and the document into
                // this folder.
                Directory.CreateDirectory(m_dir);
                try
                {
                    test();
                }
                finally
                {
                    // The steps run in order. The answer becomes Yes first, so a question about
                    // ending a run cannot keep the document open. Then the document is closed, the
                    // answerer restored and the folder deleted once the document using it is
                    // closed. Last, the boot's document is reopened.
                    m_answer = DialogResult.Yes;
                    Data.CloseDocument();
                    CReports.TestAnswer = answers;
                    Directory.Delete(m_dir, true);
                    Booted.OpenAgain(previous);
                }
            });
        }

        /// <summary>
        /// Writes a document (filled by <paramref name="fill"/>) and, unless <paramref name="missingModel"/>, the model file,
        /// then opens the document with the model file linked, as the start opens its arguments.
        /// </summary>
        private BCVisualization Open(Action<Document> fill = null, bool missingModel = false)
        {
            // With missingModel the document is still opened against ModelPath, but no file exists
            // there. The binding tests rely on this to reach the project dialog.
            if (!missingModel)
            {
                File.WriteAllText(ModelPath, ModelText);
            }
            // A fresh document model. fill may add dashboards to it before it is saved.
            Document document = Document.CreateDocument();
            if (fill != null)
            {
                fill(document);
            }
            // The document is always View.a23 in the test folder. The binding tests expect new
            // models named after it: View.doe, or View1.doe when View.doe is taken.
            string path = Path.Combine(m_dir, "View.a23");
            document.Save(path);
            // The document is opened through the data access service with ModelPath linked. A
            // false result fails the test here rather than at a later, less clear assertion.
            Assert.True(Data.OpenDocument(path, true, ModelPath));
            // Returns the root of the document now open through the service, not the document
            // model built above.
            return Root;
        }

        /// <summary>A dashboard of the document with one control of the given type.</summary>
        private static LayoutItem AddControl(Document document, string type, string name, string propertyBag, bool autoStart = true)
        {
            // Each call adds another dashboard named Board. Every test calls it at most once per
            // document, so OpenDashboard's First finds that one.
            ELDENIA.Arena3D.Design.Dashboard dashboard = document.Dashboards.Add("Board");
            // The check test passes false; every other caller keeps true.
            dashboard.AutoStart = autoStart;
            LayoutItem control = (LayoutItem)dashboard.Layout.SetComponentControl();
            control.Type = type;
            control.Name = name;
            // The check test passes an XML bag whose text element is empty, which Verify then
            // reports as a warning.
            control.PropertyBag = propertyBag;
            return control;
        }

        /// <summary>Opens the dashboard's editor, as a double click on it in the Document Explorer does.</summary>
        private static DashboardEditor OpenDashboard()
        {
            // Dashboards sit two levels below the root, under folder nodes, so the search flattens
            // the children of the root's children. First throws if the document has no dashboard.
            BCDashboard dashboard = Root.GetChildren().SelectMany(folder => folder.GetChildren()).OfType<BCDashboard>().First();
            // The cast holds because DashboardEditor is the editor type registered for dashboards,
            // as ShellTests checks.
            return (DashboardEditor)EditorWindowsServiceProvider.Instance.OpenEditor(dashboard);
        }

        /// <summary>
        /// Clicks an item of the shell's Run menu; false when it is disabled (its rule does not hold). The dialogs and
        /// message boxes the program shows meanwhile are answered by <paramref name="answer"/>, by default OK, their
        /// captions kept.
        /// </summary>
        private bool Click(string path, Func<Form, DialogResult> answer = null)
        {
            // Items of the Run drop-down are looked up by key, and the keys are the full menu
            // paths such as Run/Step.
            ToolStripItem item = ((ToolStripMenuItem)m_shell.MainMenuStrip.Items["Run"]).DropDownItems[path];
            // IsEnabled is read before the click because the click can change the run state that
            // the item's rule depends on.
            bool enabled = MenuServiceProvider.Instance.MenuItems.Single(i => i.Path == path).IsEnabled;
            // ModalAnswers.Run answers each modal window shown during the click. The default
            // answerer records the window's caption in m_boxes and returns OK.
            ModalAnswers.Run(answer ?? (dialog => { m_boxes.Add(dialog.Text); return DialogResult.OK; }), () => item.PerformClick());
            return enabled;
        }

        private static List<string> Tasks()
        {
            LogItemCollection items = TaskListControl.Instance.LogManager.Items;
            // Collects the task list descriptions by index, in list order.
            return Enumerable.Range(0, items.Count).Select(i => items[i].Description).ToList();
        }

        private static string Panel(string name)
        {
            // Text of a named status bar panel. For example, Immediate shows replication and clock
            // as "1/1,  1.0000 Minutes", and Doe shows the model file name.
            return StatusBarServiceProvider.Instance.StatusBarPanels[name].Text;
        }

        /// <summary>Lets the message loop run (the engine's timer, the program's UI work) until the condition holds.</summary>
        private static void Pump(Func<bool> condition)
        {
            // The wait is capped at ten seconds. Each pass runs pending messages and then sleeps 5
            // ms, so the loop does not spin the CPU.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            // The condition is checked again after the loop, so a timeout fails the test instead
            // of returning quietly.
            Assert.True(condition());
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants of parent. Single throws unless exactly one control has the
            // name, and the cast throws if it is of another type.
            return (T)parent.Controls.Find(name, true).Single();
        }

        #endregion

        #region Run control

        /// <summary>A registered status expression follows the model file while Step advances the run.</summary>
        [Fact]
        public void Step_DashboardExpressionTakesTheModelFileValues()
        {
            Run(() =>
            {
                Open(document => AddControl(document, "TextboxControl", "Box", null));
                // The expression is set through the properties, and Expressions is then keyed by
                // the bare text "QueueLength(Queue 1)", without the leading "=" and the trailing
                // line break.
                TextboxControl box = OpenDashboard().Panel.AllControls.OfType<TextboxControl>().Single();
                ((TextboxControlProperties)box.Properties).Expression = "=QueueLength(Queue 1)\r\n";

                // Worked values: QueueLength is 1 + t. The first step brings the clock to 1
                // minute, so the value is 2. The second step brings it to 2 minutes, so the value
                // is 3.
                Assert.True(Click("Run/Step"));
                Assert.Equal(2.0, box.Expressions["QueueLength(Queue 1)"].Value);
                Assert.Equal("Entity step", StatusBarServiceProvider.Instance.StatusPanel.Text);
                // Replication 1 of 1, at 1.0000 minutes after the first step.
                Assert.Equal("1/1,  1.0000 Minutes", Panel("Immediate"));
                Assert.True(Click("Run/Step"));
                Assert.Equal(3.0, box.Expressions["QueueLength(Queue 1)"].Value);
                // Verify is disabled while the run is in progress, so the click returns false.
                Assert.False(Click("Run/Verify"));
            });
        }

        [Fact]
        public void GoAndEnd_LockEditingInSimulateModeUntilTheRunEnds()
        {
            Run(() =>
            {
                Open();
                Assert.True(Click("Run/Go"));
                Assert.Equal(RunMode.Go, Arena.GetRunMode());
                Assert.True(Arena.IsSimulationRunning());
                // Go switches the shell into Simulate mode. The disabled-menu state then lists
                // File/Save among the paths blocked during the run.
                Assert.Equal("Simulate", ModeServiceProvider.Instance.CurrentMode.Id);
                Assert.Contains("File/Save", ((Application_DisabledMenuItems)CStateServiceProvider.Instance.GetState(typeof(Application_DisabledMenuItems))).MenuPaths);
                // A second Go is refused while the run is going.
                Assert.False(Click("Run/Go"));

                Assert.True(Click("Run/End"));
                Assert.True(Arena.IsSimulationStopped());
                // After End, the disabled list is empty and the mode is back to Edit. End itself
                // is then disabled.
                Assert.Empty(((Application_DisabledMenuItems)CStateServiceProvider.Instance.GetState(typeof(Application_DisabledMenuItems))).MenuPaths);
                Assert.Equal("Edit", ModeServiceProvider.Instance.CurrentMode.Id);
                Assert.False(Click("Run/End"));
            });
        }

        [Fact]
        public void FastForward_RunsToTheEndOfTheReplication()
        {
            Run(() =>
            {
                Open();
                Assert.True(Click("Run/FastForward"));
                // FastForward returns before the run ends, so Pump lets the engine's timer work
                // until the run completes or ten seconds pass.
                Pump(() => Arena.IsSimulationCompleted());
                Assert.Equal("End of run", StatusBarServiceProvider.Instance.StatusPanel.Text);
                // runLength='4' in ModelText makes the final clock 4.0000 minutes.
                Assert.Equal("1/1,  4.0000 Minutes", Panel("Immediate"));
                // Once the replication has completed, neither Step nor Pause is enabled.
                Assert.False(Click("Run/Step"));
                Assert.False(Click("Run/Pause"));
            });
        }

        [Fact]
        public void Pause_HoldsTheClock()
        {
            Run(() =>
            {
                Open();
                Assert.True(Click("Run/Go"));
                Assert.True(Click("Run/Pause"));
                Assert.Equal(RunMode.Pause, Arena.GetRunMode());
                Assert.Equal("Paused", StatusBarServiceProvider.Instance.StatusPanel.Text);
                // The clock text is taken right after pausing. Messages are then run across a 120
                // ms wait, and the text must not change, so the timer no longer advances the
                // clock.
                string time = Panel("Immediate");
                Application.DoEvents();
                Thread.Sleep(120);
                Application.DoEvents();
                Assert.Equal(time, Panel("Immediate"));
                // Go is enabled while paused and resumes the run.
                Assert.True(Click("Run/Go"));
                Assert.Equal(RunMode.Go, Arena.GetRunMode());
            });
        }

        #endregion

        #region Checks

        /// <summary>The check lists the formatted warning of a dashboard's empty text box; the item navigates to it.</summary>
        [Fact]
        public void CheckVisualization_ListsTheEmptyTextBoxWarning()
        {
            Run(() =>
            {
                // This dashboard does not start automatically, and its rich text box has an empty
                // text element, which is what the check flags.
                Open(document => AddControl(document, "RichTextBoxControl", "Note", "<textbox><text/></textbox>", false));
                // Verify shows one modal box captioned Warning, which Click's default answerer
                // closes with OK.
                Assert.True(Click("Run/Verify"));

                Assert.Equal(new[] { "Warning" }, m_boxes);
                Assert.Equal(new[] { "Dashboard 'Board', control 'Note': the text is empty." }, Tasks());
                TaskListItemBase item = (TaskListItemBase)TaskListControl.Instance.LogManager.Items[0];
                Assert.Equal("warning", item.IconKey);
                // The item's navigation info leads back to the control: after navigating, the
                // dashboard editor's selected control is Note.
                Assert.True(NavigationServiceProvider.Instance.NavigateObject(item.NavigationInfo));
                Assert.Equal("Note", OpenDashboard().Panel.SelectedControl.Name);
            });
        }

        #endregion

        #region Animation, run speed, closing, engine failure

        [Fact]
        public void EnableAnimation_TogglesTheDocumentAndTheLiveEngine()
        {
            Run(() =>
            {
                BCVisualization root = Open();
                // The engine is taken before the click, so the assertions below see the change on
                // the live engine as well as on the document.
                SimulationEngine engine = Arena.Engine;
                Assert.True(engine.Properties.EnableAnimation);

                // The one click clears the flag in the document data, which marks the document
                // dirty, and on the engine. The service's own answer follows from that.
                Assert.True(Click("Run/EnableArenaAnimation"));
                Assert.False(root.Data.EnableArenaAnimation);
                Assert.False(engine.Properties.EnableAnimation);
                Assert.True(Data.DocumentPort.IsDirty);
                Assert.False(Arena.IsArenaAnimationEnabled());
            });
        }

        [Fact]
        public void RunSpeed_StaysInStepBetweenEngineAndDocument()
        {
            Run(() =>
            {
                BCVisualization root = Open();
                // A property wrapper over the root gives the property grid's view of the document.
                // It is used below to set the speed the way the grid would.
                PGWBase properties = PGWBase.CreatePropertyWrapper(root, false);
                // The step starts a run, so Arena.Engine is the live engine changed next.
                Assert.True(Click("Run/Step"));

                // A change made on the engine is written back into the document data and marks it
                // dirty.
                Arena.Engine.Properties.TimeUnitsPerFrame = 3;
                Assert.Equal(3, root.Data.TimeUnitsPerFrame);
                Assert.True(Data.DocumentPort.IsDirty);

                // Going the other way, setting SimulationSpeedFactor through the wrapper sets the
                // engine's TimeUnitsPerFrame to the same 0.5.
                TypeDescriptor.GetProperties(properties)["SimulationSpeedFactor"].SetValue(properties, 0.5);
                Assert.Equal(0.5, Arena.Engine.Properties.TimeUnitsPerFrame);
                Assert.True(Click("Run/Step"));
                // Worked numbers: the first step left the clock at 1 minute, and at 0.5 time units
                // per step the next step brings it to 1.5000.
                Assert.Equal("1/1,  1.5000 Minutes", Panel("Immediate"));
            });
        }

        [Fact]
        public void ClosingDuringARun_AsksFirst()
        {
            Run(() =>
            {
                Open();
                Assert.True(Click("Run/Go"));

                m_answer = DialogResult.No;
                // With No, CloseDocument asks exactly once, returns false and leaves the run
                // going.
                Assert.False(Data.CloseDocument());
                Assert.Equal(new[] { "Do you wish to end the simulation model run and close this project?" }, m_reports);
                Assert.Equal(RunMode.Go, Arena.Engine.RunMode);

                m_answer = DialogResult.Yes;
                // The engine is held before closing, so the next assertion reads the run mode of
                // the engine that was running.
                SimulationEngine engine = Arena.Engine;
                Assert.True(Data.CloseDocument());
                Assert.Equal(RunMode.EndSimulation, engine.RunMode);
            });
        }

        [Fact]
        public void EngineFailure_BecomesATaskItemThatNavigatesToTheApplication()
        {
            Run(() =>
            {
                Open();
                // A model file that reads correctly gives an ArenaEngine.
                Assert.IsType<ArenaEngine>(Arena.Engine);
                // The model is overwritten with unreadable text and dated a minute ahead, so the
                // file counts as changed since it was last read.
                File.WriteAllText(ModelPath, "not a model");
                File.SetLastWriteTime(ModelPath, DateTime.Now.AddMinutes(1));

                // The Go item is still enabled and the click returns true. The failure shows up as
                // one error item in the task list, not as an exception.
                Assert.True(Click("Run/Go"));
                Assert.Equal(new[] { "The simulation application failed." }, Tasks());
                TaskListItemBase item = (TaskListItemBase)TaskListControl.Instance.LogManager.Items[0];
                Assert.Equal("error", item.IconKey);
                Assert.True(NavigationServiceProvider.Instance.NavigateObject(item.NavigationInfo));
            });
        }

        #endregion

        #region Binding the model

        /// <summary>Selects "[Create new project]" in the project dialog and presses OK.</summary>
        private static DialogResult CreateNewProject(Form dialog)
        {
            ListBox projects = Find<ListBox>(dialog, "projectList");
            // The last entry of the project list is the create option. Selecting it and returning
            // OK answers the dialog as a user choosing a new model.
            projects.SelectedIndex = projects.Items.Count - 1;
            Assert.Equal("[Create new project]", projects.SelectedItem.ToString());
            return DialogResult.OK;
        }

        [Fact]
        public void MissingProjectFile_TheProjectDialogCreatesANewModel()
        {
            Run(() =>
            {
                BCVisualization root = Open(null, true);
                // With no model file, Step first shows the project dialog, and CreateNewProject
                // answers it.
                Assert.True(Click("Run/Step", CreateNewProject));

                // The new model takes the document's name (View.a23 gives View.doe). The document
                // stores the name alone, while the service holds the full path beside the
                // document.
                Assert.Equal("View.doe", root.Data.ProjectFile);
                Assert.Equal(Path.Combine(m_dir, "View.doe"), Arena.Model.FullName);
                Assert.True(File.Exists(Arena.Model.FullName));
                Assert.True(Data.DocumentPort.IsDirty);
                // The step then goes ahead on the new model, leaving the run in entity step mode.
                Assert.Equal(RunMode.EntityStep, Arena.GetRunMode());
                Assert.Equal("View.doe", Panel("Doe"));
            });
        }

        /// <summary>Cancelling the project dialog leaves no model: the run does not start, and only the check says why.</summary>
        [Fact]
        public void Go_WithTheProjectDialogCancelledDoesNotStart()
        {
            Run(() =>
            {
                Open(null, true);
                // Every modal window is cancelled and its caption kept: first the project dialog,
                // then a box captioned Error.
                Assert.True(Click("Run/Go", dialog => { m_boxes.Add(dialog.Text); return DialogResult.Cancel; }));
                Assert.Equal(new[] { "Select Project", "Error" }, m_boxes);
                // No report is raised, and the run stays stopped.
                Assert.Empty(m_reports);
                Assert.True(Arena.IsSimulationStopped());
            });
        }

        [Fact]
        public void ProjectFileEditor_MakesANewModelBesideTheDocument()
        {
            Run(() =>
            {
                BCVisualization root = Open();
                // View.doe already exists, so the new model takes the next name, View1.doe.
                File.WriteAllText(Path.Combine(m_dir, "View.doe"), ModelText);
                PGWBase properties = PGWBase.CreatePropertyWrapper(root, false);
                PropertyDescriptor projectFile = TypeDescriptor.GetProperties(properties)["ProjectFile"];
                // The same editor the property grid would use for ProjectFile, called here with no
                // context and no provider. The dialog it shows is answered by CreateNewProject.
                UITypeEditor editor = (UITypeEditor)projectFile.GetEditor(typeof(UITypeEditor));

                object value = null;
                ModalAnswers.Run(CreateNewProject, () => value = editor.EditValue(null, null, projectFile.GetValue(properties)));
                // EditValue only returns the new name; setting it through the descriptor is what
                // rebinds the model.
                projectFile.SetValue(properties, value);

                Assert.Equal("View1.doe", root.Data.ProjectFile);
                Assert.Equal(Path.Combine(m_dir, "View1.doe"), Arena.Model.FullName);
                // The new model has no queues, unlike ModelText, so the ID list is empty.
                Assert.Empty(Arena.GetSimanObjectsID(SimanObjectSpace.QueueNames));
            });
        }

        /// <summary>A playback file (of the model file format) recorded with other values than the model gives.</summary>
        [Fact]
        public void Playback_RunsTheRecordedFileNotTheModel()
        {
            Run(() =>
            {
                // The recording runs for 2 and starts its queue length at 10 with no rate, so its
                // values differ from the model's 1 + t.
                File.WriteAllText(Path.Combine(m_dir, "Run.pbf"), "<Model runLength='2'>" +
                    "<Space name='QueueNames'><Object name='Queue 1'><Function name='QueueLength' start='10'/></Object></Space>" +
                    "<StatusExpression>QueueLength(Queue 1)</StatusExpression></Model>");
                Open(document => AddControl(document, "TextboxControl", "Box", null));
                // The playback file is a setting of the document file (the document model has no setter for it).
                string path = Path.Combine(m_dir, "View.a23");
                System.Xml.XmlDocument file = new System.Xml.XmlDocument();
                // The file is edited as XML. The element that carries TimeUnitsPerFrame gets a
                // PlaybackFile attribute holding a name relative to the document.
                file.Load(path);
                ((System.Xml.XmlElement)file.SelectSingleNode("//*[@TimeUnitsPerFrame]")).SetAttribute("PlaybackFile", "Run.pbf");
                file.Save(path);
                // The edited file is opened again with the same model linked, so the playback
                // setting is read from it.
                Assert.True(Data.OpenDocument(path, true, ModelPath));
                TextboxControl box = OpenDashboard().Panel.AllControls.OfType<TextboxControl>().Single();
                ((TextboxControlProperties)box.Properties).Expression = "QueueLength(Queue 1)";

                // Stepping runs the SimanPBFInterpreter as the engine. The box reads 10 from the
                // recording, not the 2 the model would give after one step.
                Assert.True(Click("Run/Step"));
                Assert.IsType<SimanPBFInterpreter>(Arena.Engine);
                Assert.Equal(10.0, box.Expressions[0].Value);
                // The notice that playback replaces the model run appears exactly twice in the
                // task list.
                Assert.Equal(2, Tasks().Count(t => t == "The visualization plays back the file 'Run.pbf' instead of running the model."));
                // While playing back, the object list query returns null.
                Assert.Null(Arena.GetSimanObjectsList(SimanObjectSpace.QueueNames, "Name"));
            });
        }

        [Fact]
        public void ObjectLists_AreReadFromTheModelFile()
        {
            Run(() =>
            {
                Open();
                // The first column of each ID row is the element name. The resource list row holds
                // the name and an XML fragment of its Name field.
                Assert.Equal(new[] { "Queue 1" }, Arena.GetSimanObjectsID(SimanObjectSpace.QueueNames).Select(row => row[0]));
                Assert.Equal(new[] { "Clerk", "<Name>\"Clerk\"</Name>" }, Arena.GetSimanObjectsList(SimanObjectSpace.Resource, "Name").Single());

                // After the model is made unreadable and dated ahead, list queries give null and
                // ID queries give an empty result.
                File.WriteAllText(ModelPath, "not a model");
                File.SetLastWriteTime(ModelPath, DateTime.Now.AddMinutes(1));
                Assert.Null(Arena.GetSimanObjectsList(SimanObjectSpace.Resource, "Name"));
                Assert.Empty(Arena.GetSimanObjectsID(SimanObjectSpace.QueueNames));
                // Only the first failure of the process is reported (no other test makes one).
                Assert.Single(m_reports);
            });
        }

        #endregion

        #region Symbol table and checker

        [Fact]
        public void SymbolTable_HoldsTheModelElementsAndFollowsTheModelFile()
        {
            Run(() =>
            {
                Open();
                // The symbols include built-ins such as SimTime and the model's variables. Names
                // match regardless of case, so queue_wait finds Queue_Wait.
                ExpressionSymbols symbols = Arena.GetExpressionSymbols();
                Assert.True(symbols.SymbolExists("SimTime"));
                Assert.True(symbols.SymbolExists("queue_wait"));
                Assert.Equal(new[] { "Queue 1" }, symbols.GetElementList(SIMANObjectIDs.QueuesList));

                // A second queue is inserted before the first. The same symbols object then lists
                // both in file order, so it is refreshed in place rather than replaced.
                File.WriteAllText(ModelPath, ModelText.Replace("<Object name='Queue 1'>", "<Object name='Queue 2'/><Object name='Queue 1'>"));
                File.SetLastWriteTime(ModelPath, DateTime.Now.AddMinutes(1));
                Assert.Same(symbols, Arena.GetExpressionSymbols());
                Assert.Equal(new[] { "Queue 2", "Queue 1" }, symbols.GetElementList(SIMANObjectIDs.QueuesList));
            });
        }

        [Fact]
        public void Checker_KnowsNamesFunctionsAndSyntax()
        {
            Run(() =>
            {
                Open();
                ExpressionChecker checker = new ExpressionChecker(Arena.GetExpressionSymbols());
                string[] results = new[] { "QueueLength(Queue 1) * 2 + Queue_Wait", "Nope(Queue 1)", "Nope + 1", "Round(1, 2, 3)", "Abs()",
                    "(1 + 2", "1 + * 2", "Length(2) + Text(1)", "1 + < 2", "1 + <= 2", "SimTime(1)" }
                    .Select(e => checker.CheckExpression(e) + " " + checker.ErrorMessage + " " + checker.ErrorStartPos).ToArray();
                // Error positions are zero-based character offsets. In "1 + * 2" the stray
                // operator is at 4. In "Length(2) + Text(1)" the mismatch starts at 12, where Text
                // begins. SimTime is known as a variable, not a function.
                Assert.Equal(new[] { "True No error. 0", "False Unknown function. 0", "False Unknown variable. 0", "False Too many arguments. 0",
                    "False Not enough arguments. 0", "False Right parenthesis missing. 0", "False Illegal use of operator. 4",
                    "False Data type mismatch. 12", "False Illegal use of operator. 4", "False Illegal use of operator. 4",
                    "False Unknown function. 0" }, results);
            });
        }

        #endregion

        #region Editors and converters

        /// <summary>The Expression Builder, opened through ExpressionEditor, gives the edited expression back.</summary>
        [Fact]
        public void ExpressionBuilder_GivesTheBuiltExpressionBack()
        {
            Run(() =>
            {
                Open();
                // Grid serves as both the context and the provider for the editor. Its Dialog
                // callback answers the modal window the editor shows.
                Grid service = new Grid(null, null);
                service.Dialog = dialog =>
                {
                    TreeView tree = Find<TreeView>(dialog, "symbolTree");
                    // Selecting the queue-length node fills promptTable with a single combo box
                    // that lists the model's one queue.
                    tree.SelectedNode = tree.Nodes.Find(@"Elements\Queues\Queue length", true).Single();
                    ComboBox queue = Find<TableLayoutPanel>(dialog, "promptTable").Controls.OfType<ComboBox>().Single();
                    Assert.Equal(new object[] { "Queue 1" }, queue.Items.Cast<object>());
                    queue.Text = "Queue 1";
                    TextBox expression = Find<TextBox>(dialog, "expressionText");
                    // The caret is put at the end of the text, so Add appends the call after the
                    // "2 * " passed to EditValue.
                    expression.Select(expression.TextLength, 0);
                    Find<Button>(dialog, "addButton").PerformClick();
                    // Check is run on the built text and must report no error before OK is
                    // returned.
                    Find<Button>(dialog, "checkButton").PerformClick();
                    Assert.Equal("No error.", Find<Label>(dialog, "statusLabel").Text);

                    // The element name node offers only DefaultEntity in its combo box.
                    tree.SelectedNode = tree.Nodes.Find(@"Model\Element name", true).Single();
                    ComboBox element = Find<TableLayoutPanel>(dialog, "promptTable").Controls.OfType<ComboBox>().Single();
                    Assert.Equal(new object[] { "DefaultEntity" }, element.Items.Cast<object>());
                    return DialogResult.OK;
                };
                // The builder starts from "2 * " and returns it with the queue call appended.
                Assert.Equal("2 * QueueLength(Queue 1)", new ExpressionEditor().EditValue(service, service, "2 * "));
            });
        }

        [Fact]
        public void ExpressionBuilder_DoesNotOpenWithoutAModel()
        {
            Run(() =>
            {
                Open(null, true);
                object value = null;
                // Any window is cancelled. With no model, the editor returns the value it was
                // given and raises one report.
                ModalAnswers.Run(dialog => DialogResult.Cancel, () => value = new ExpressionEditor().EditValue(new Grid(null, null), new Grid(null, null), "1"));
                Assert.Equal("1", value);
                Assert.Equal(new[] { "The operation failed: no simulation model is open." }, m_reports);
            });
        }

        /// <summary>The column chart of an open dashboard, given two series of two values (in place of its sample), each with its expression.</summary>
        private ChartProperties ColumnChart()
        {
            Open(document => AddControl(document, "MSColumnChartControl", "Chart", null));
            MSColumnChartControl chart = OpenDashboard().Panel.AllControls.OfType<MSColumnChartControl>().Single();
            // The sample series are cleared, so the chart holds exactly two series of two points
            // each.
            chart.chart1.Series.Clear();
            foreach (string name in new[] { "A", "B" })
            {
                Series series = new Series(name);
                for (int i = 0; i < 2; i++)
                {
                    DataPoint point = new DataPoint();
                    // Each point's expression is its series name plus its index: A0, A1, B0, B1.
                    point.SetCustomProperty("expression", name + i);
                    series.Points.Add(point);
                }
                chart.chart1.Series.Add(series);
            }
            return (ChartProperties)chart.Properties;
        }

        /// <summary>
        /// The chart's expressions in the Expression Assistant's grid (the chart wizard's ExpressionGridControl): an edit
        /// survives re-entering another cell's expression, and OK writes it to the chart.
        /// </summary>
        [Fact]
        public void ExpressionAssistant_WritesTheEditedExpressionsToTheChart()
        {
            Run(() =>
            {
                ChartProperties properties = ColumnChart();
                PropertyDescriptor assistant = TypeDescriptor.GetProperties(properties)["ExpressionAssistant"];
                Grid service = new Grid(properties, assistant);
                UITypeEditor editor = (UITypeEditor)assistant.GetEditor(typeof(UITypeEditor));
                service.Dialog = dialog =>
                {
                    ExpressionGridControl grid = Find<ExpressionGridControl>(dialog, "expressionGrid");
                    // Two rows and two columns. The edits below show that a column is a series and
                    // a row is a point of it.
                    Assert.Equal(2, grid.ExpressionRows);
                    Assert.Equal(2, grid.ExpressionColumns);
                    // Column 0 is series A, so these set A's first point to a new expression and
                    // its second point back to A1.
                    grid.grid.Rows[0].Cells[0].Value = "QueueLength(Queue 1)";
                    grid.grid.Rows[1].Cells[0].Value = "A1";
                    return DialogResult.OK;
                };
                // OK writes the grid back, so series A's points read the new first expression and
                // A1.
                editor.EditValue(service, service, assistant.GetValue(properties));

                Series series = ((MSChartControl)properties.Parent).chart1.Series[0];
                Assert.Equal(new[] { "QueueLength(Queue 1)", "A1" }, series.Points.Select(point => point.GetCustomProperty("expression")));
            });
        }

        /// <summary>The data label format of a chart expands into the properties its attribute lists, in that order.</summary>
        [Fact]
        public void Converters_ExpandTheListedPropertiesInOrderAndShowDates()
        {
            Run(() =>
            {
                ChartProperties properties = ColumnChart();
                PropertyDescriptor format = TypeDescriptor.GetProperties(properties)["DataLabelsFormat"];
                Grid context = new Grid(properties, format);
                // GetProperties is called again after each change, so each list reflects the
                // value's current settings.
                object value = format.GetValue(properties);
                Assert.True(format.Converter.GetPropertiesSupported(context));
                // The format is set to DateTime and the offset flag turned off before the final
                // list is read.
                format.Converter.GetProperties(context, value)["Format"].SetValue(value, FormatEnum.DateTime);
                format.Converter.GetProperties(context, value)["UseArenaDateTimeOffset"].SetValue(value, false);

                PropertyDescriptorCollection items = format.Converter.GetProperties(context, value);
                Assert.Equal(new[] { "Format", "DateTimeFormat", "UseArenaDateTimeOffset", "DateTimeOffset", "Culture" },
                    items.Cast<PropertyDescriptor>().Select(item => item.Name));
                TypeConverter date = items["DateTimeOffset"].Converter;
                // DateTime.MinValue converts to an empty string rather than a date.
                Assert.Equal("", date.ConvertToString(DateTime.MinValue));
                DateTime time = new DateTime(2024, 3, 1, 8, 30, 0);
                System.Globalization.DateTimeFormatInfo culture = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
                // Any other time is shown with the current culture's short date and long time
                // patterns.
                Assert.Equal(time.ToString(culture.ShortDatePattern + " " + culture.LongTimePattern), date.ConvertToString(time));
            });
        }

        #endregion

        #region Scoreboard cells

        /// <summary>Types the text, opens the completion list from the context menu and presses Enter.</summary>
        private static void Complete(IntellisenseHelper helper, TextBox box, string text)
        {
            box.Text = text;
            // The caret goes to the end, so completion works on the word just typed.
            box.SelectionStart = box.TextLength;
            box.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(item => item.Text == "Open Intellisense").PerformClick();
            // A window message carrying Keys.Enter is built for the box's handle and fed straight
            // to the helper's filter, which must report it as handled.
            Message enter = Message.Create(box.Handle, 0x100, (IntPtr)Keys.Enter, IntPtr.Zero);
            Assert.True(((IMessageFilter)helper).PreFilterMessage(ref enter));
        }

        /// <summary>
        /// Mono puts its own text box into a cell being edited (its DataGridView ignores a cell's EditType), so the
        /// completion that the scoreboard's editing control sets up on itself is set up on a text box here, the same way.
        /// </summary>
        [Fact]
        public void Completion_InsertsTheSymbolOfTheTypedWord()
        {
            Run(() =>
            {
                Open();
                using (Form form = new Form())
                {
                    TextBox cell = new TextBox();
                    form.Controls.Add(cell);
                    List<SenseItem> items = new List<SenseItem>();
                    // The fixed items form the completion list; @ROW is among them.
                    IntellisenseHelper.InitIntellisenseFixedItems(items);
                    using (IntellisenseHelper helper = new IntellisenseHelper(cell, items.ToArray()))
                    {
                        form.Show();
                        // "QueueL" completes to the whole function name, and the text before the
                        // word is kept.
                        Complete(helper, cell, "2 * QueueL");
                        Assert.Equal("2 * QueueLength", cell.Text);
                        Complete(helper, cell, "@R");
                        // "@R" completes to "@ROW(1)" with the argument selected, ready to be
                        // typed over.
                        Assert.Equal("@ROW(1)", cell.Text);
                        Assert.Equal("1", cell.SelectedText);
                    }
                }
            });
        }

        [Fact]
        public void FillFormula_NumbersTheRowsAndColumnsOfTheSelection()
        {
            Run(() =>
            {
                Open(document => AddControl(document, "ScoreBoardControl", "Scores", null));
                DashboardEditor editor = OpenDashboard();
                // Unlicensed, the panel is locked; the fill rule behind the lock is what this test runs.
                Assert.True(editor.Panel.Locked);
                editor.Panel.Locked = false;
                editor.Show();
                {
                    ScoreBoardControl board = editor.Panel.AllControls.OfType<ScoreBoardControl>().Single();
                    ((ScoreBoardControlProperties)board.Properties).Columns = 2;
                    ((ScoreBoardControlProperties)board.Properties).Rows = 3;
                    ScoreBoardGrid grid = board.dataGridView1;
                    // Editing starts at the top-left cell.
                    grid.CurrentCell = grid.Rows[0].Cells[0];
                    // One typed cell is one undo step.
                    int steps = editor.History.Count;
                    Assert.True(grid.BeginEdit(true));
                    grid.EditingControl.Text = "probe";
                    Assert.True(grid.EndEdit());
                    Assert.Equal(steps + 1, editor.History.Count);
                    editor.History.Undo();
                    // Undo leaves the cell null or empty; the ?? lets both compare as empty.
                    Assert.Equal("", grid.Rows[0].Cells[0].Value ?? "");
                    // All six cells of the 3 by 2 grid are selected, so the formula typed next
                    // fills each of them.
                    for (int row = 0; row < 3; row++)
                    {
                        grid.Rows[row].Cells[0].Selected = grid.Rows[row].Cells[1].Selected = true;
                    }
                    Assert.True(grid.BeginEdit(true));
                    // @ROW(n) counts on from n down the selection, and @COL(n) counts on across
                    // it.
                    grid.EditingControl.Text = "Q@ROW(3)/@COL(1)";
                    Assert.True(grid.EndEdit());
                    // Worked cells: row 0 gives 3 and row 2 gives 5, while column 0 gives 1 and
                    // column 1 gives 2. So the last cell is Q5/2.
                    Assert.Equal(new[] { "Q3/1", "Q3/2", "Q4/1", "Q4/2", "Q5/1", "Q5/2" },
                        Enumerable.Range(0, 6).Select(i => grid.Rows[i / 2].Cells[i % 2].Value));
                }
            });
        }

        #endregion
    }
}
