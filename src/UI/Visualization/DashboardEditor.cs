/*
 * Hosts one dashboard's layout panel in an editor window and switches it between editing and
 * simulation. On construction it loads the stored layout into panel1, applies the edit-mode lock
 * and subscribes to package mode changes. A switch to "Edit" or "Simulate" finishes the current
 * mode before starting the other. In simulation mode the editor listens to the engine and starts
 * the panel's simulation when a replication starts. Layout edits go through an action history
 * whose position is compared with the last applied index to set Dirty. Apply writes the layout
 * back to the data object. Layout changes are published as data-modified states, and navigation
 * selects a control by dashboard ID and control index.
 */
#region

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Logging;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Navigation;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.Arena.Logic;
using ELDENIA.Arena.SimanDataProvider;
using ELDENIA.Arena.UI.Helper;
using ELDENIA.Arena.UI.ToolWindows.Visualization;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.ADK.UI.Defines;
using ELDENIA.Arena3D.Design;
using History = ELDENIA.ADK.UI.ActionHistory;
using Control = ELDENIA.Arena3D.Design.Control;

#endregion

namespace ELDENIA.Arena.UI.Visualization
{
    [EditorWnd(EditorWindowID, "ELDENIA.Arena3D.Design.Dashboard", "service.ArenaServiceProvider.IsSimulationStopped", false)]
    public class DashboardEditor : EditorWindow, ILayoutPanelEditor, IActionHistoryContext, INavigationService
    {
        

        #region Constructors

        public const string EditorWindowID = "Dashboard";

        private SimulationEngine m_simeng;

        private History m_history;
        /// <summary>
        /// History index at which changes were last applied; -1 means no applied point exists in
        /// the current history.
        /// </summary>
        private int m_historyApplyChangesIndex = -1;

        private CStateServiceProvider SSP;
        private CDataAccessServiceProvider DSP;
        private ArenaServiceProvider ASP;

        private IContainer components;
        private DashboardPanel panel1;

        /// <summary>
        /// The order matters: InitializeComponent must create panel1 before Localize and
        /// InitializeLayout touch it, and the history exists before any layout change can be
        /// recorded.
        /// </summary>
        public DashboardEditor(EditorWindowsServiceProvider ewsp, BCDashboard obj)
            : base(ewsp, obj)
        {
            SSP = CStateServiceProvider.Instance;
            DSP = CDataAccessServiceProvider.Instance;
            ASP = ArenaServiceProvider.Instance;

            InitializeComponent();

            Localize();

            m_history = new History();
            m_history.Updated += m_history_Updated;

            InitializeLayout();
            // An editor opens only while the simulation is stopped, so in edit mode: the lock applies at once.
            InitEditMode();


            // Subscribing last means mode changes only arrive once the panel, layout and history
            // are ready. The handler runs on the UI thread because it touches panel1.
            SSP.SubscribeState(ModeChangeHandler, typeof (Application_PackageMode), runOnUIThread: true);
        }

        private void Localize()
        {
            Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "DashboardEditor.Text");
        }

        private void ModeChangeHandler(StateBase state)
        {

            // Mode IDs other than "Edit" and "Simulate" are ignored.
            switch (((Application_PackageMode)state).Mode.Id)
            {
                case "Edit":

                    FinishSimulationMode();
                    InitEditMode();
                    break;
                case "Simulate":


                    FinishEditMode();
                    InitSimulationMode();
                    break;

            }


        }

        /// <summary>
        /// Finishes both modes so that the panel lock and the engine subscription are released
        /// whatever mode is active, then drops the state subscription and the history listener.
        /// </summary>
        protected void EditorDispose(bool disposing)
        {
            if (disposing)
            {
                FinishEditMode();
                FinishSimulationMode();
                SSP.UnsubscribeState(ModeChangeHandler, typeof(Application_PackageMode));

                if (m_history != null)
                {
                    m_history.Updated -= m_history_Updated;
                    m_history = null;
                }
            }
        }

        protected void InitEditMode()
        {
            // The panel lock is taken from the value of Edgtr.Inst.Red.
            this.panel1.Locked = Edgtr.Inst.Red;
        }


        protected void FinishEditMode()
        {
            // Locks the panel and clears the selection, so no control stays selected once
            // simulation starts.
            this.panel1.Locked = true;
            this.panel1.SelectedControl = null;
        }


        protected void InitSimulationMode()
        {
            // Stores the current engine; FinishSimulationMode relies on this field to know whether
            // there is anything to undo.
            m_simeng = ASP.Engine;
            m_simeng.RunReplicationChanged += SimEng_RunReplicationChanged;
        }

        protected void FinishSimulationMode()
        {
            // Does nothing if simulation mode was never started, so calling it from edit mode or
            // at dispose is harmless.
            if (m_simeng != null)
            {
                m_simeng.RunReplicationChanged -= SimEng_RunReplicationChanged;
                this.panel1.FinishSimulation(m_simeng.State);
                m_simeng = null;
            }
        }

        private void SimEng_RunReplicationChanged(SimulationEngine sender, RunReplication state)
        {
            // The handler removes itself on its first call. So each InitSimulationMode reacts to
            // one replication change only, and only a Started state initializes the panel.
            m_simeng.RunReplicationChanged -= SimEng_RunReplicationChanged;

            if (state == RunReplication.Started)
            {

                this.panel1.InitSimulation(m_simeng.State);

            }


        }


        #endregion

        #region public Properties

        public BCDashboard DataObject
        {
            get { return (BCDashboard)base.DataObject; }
        }

        public DashboardPanel Panel
        {
            get { return panel1; }
        }



        #endregion

        #region Events

        private void btnResetLayout_Click(object sender, EventArgs e)
        {
            // The controls are rebuilt from the designer defaults. The earlier client size is
            // restored so that the window keeps its size instead of taking the designer's 586x407.
            Size s = ClientSize;

            Controls.Clear();
            InitializeComponent();
            Localize();
            SuspendLayout();
            ClientSize = s;
            ResumeLayout();

        }
        #endregion


        protected void InitializeLayout()
        {
            panel1.ID = DataObject.ID;
            panel1.LoadLayout(DataObject.Data.Layout);
        }

        protected override void AfterShowEditor()
        {
        }

        #region Layout actions

        void m_history_Updated(History sender, ActionHistoryUpdateType updateType)
        {
            switch (updateType)
            {
                case ActionHistoryUpdateType.ApplyChanges:

                    // When the history shrinks below the applied index, that point is lost, so the
                    // index returns to -1. For example, index 5 with only 3 entries left becomes
                    // -1.
                    if (m_historyApplyChangesIndex > m_history.Count - 1)
                        m_historyApplyChangesIndex = -1;

                    break;
                case ActionHistoryUpdateType.DoAction:
                case ActionHistoryUpdateType.Undo:

                    // The editor is clean exactly when the history is back at the applied
                    // position. For example, if changes were applied at index 2, a new action
                    // moves to 3 and sets Dirty; undoing back to 2 clears it.
                    if (m_historyApplyChangesIndex == History.LastDoneIndex)
                    {
                        if (Dirty)
                            Dirty = false;
                    }
                    else
                    {
                        if (!Dirty)
                            Dirty = true;
                    }

                    break;
            }
        }

        #endregion

        protected override void OnApplyChanges(ref PromptResult result)
        {
            // Only an OK result writes the panel layout into the data object and marks the current
            // history position as the clean point.
            if (result == PromptResult.OK)
            {
                this.panel1.StoreLayout(DataObject.Data.Layout);
                m_historyApplyChangesIndex = History.LastDoneIndex;
            }
            base.OnApplyChanges(ref result);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The check only applies while a simulation is running and no stop is already in
            // progress. A completed run closes without asking; otherwise the user must answer Yes,
            // and No cancels the close.
            if (!ASP.IsSimulationStopped() && !ASP.IsSimulationStopInProgress)
            {
                if (ASP.IsSimulationCompleted() || CReports.ReportInfo(CServiceManager.Instance.ApplicationResourceReader.GetString("", "DashboardEditor.EndModelRun"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // m_closePrompt chooses between stopping through the menu handler and killing
                    // the simulation as part of closing.
                    if (m_closePrompt)
                    {
                        ASP.StopSimulationWithMenuHandler(this, EventArgs.Empty);

                    }
                    else
                    {
                        ASP.KillSimulatioOnClosing();
                    }
                }
                else
                {
                    e.Cancel = true;
                }
            }
            base.OnClosing(e);
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // The selected control's own help topic is tried first. The dashboard overview page is
            // used when there is no topic or it fails to open.
            LayoutControl control=panel1.SelectedControl;
            if (control != null && control.Properties != null)
            {
                string topic = control.Properties.HelpTopic;
                if (topic!=null)
                {
                    hevent.Handled = CHelpServiceProvider.Instance.OpenContextHelp(topic);
                }
            }


            if (!hevent.Handled)
                hevent.Handled = CHelpServiceProvider.Instance.OpenContextHelp("Dashboard_Window_Overview.htm");

            base.OnHelpRequested(hevent);
        }

        private void panel1_LayoutChanged(LayoutPanel sender,LayoutChangeType change)
        {
            BCExplorerBase bc = DataObject.GetContextRoot();
            // Changes in nested panels are reported on the parent panel's node, unless the context
            // root lists its nodes flat.
            if (!sender.IsRootPanel && ((VDCDashboardRoot)bc.Data).List != DisplayList.Flat)
            {
                bc = new BCLayoutPanel(new VDCLayoutPanel(sender.ParentPanel));
            }

            // Adding, removing or moving controls is reported as a relationship change on the
            // node. A plain update is reported on the changed control's business class, and only
            // if the panel holds a control.
            if (change != LayoutChangeType.Update)
            {
                SSP.SetState(new DataAccess_ObjectModified(bc, ModificationType.Relationship));
            }
            else if (sender.Control != null)
            {
                SSP.SetState(new DataAccess_ObjectModified(sender.Control.GetBusinessClass()));
            }
        }

        private LayoutControl panel1_GetControlInstance(object sender, LayoutControlType controlType)
        {
            // Maps the stored type name to a new control instance; an unknown type name returns
            // null.
            switch (controlType.Type)
            {
                case TextboxControl.ControlId:
                    return new TextboxControl();
                case "RichTextBoxControl":
                    return new RichTextBoxControl();
                case "MSPlotChartControl":
                    return new MSPlotChartControl();
                case "MSPieChartControl":
                    return new MSPieChartControl();
                case "MSColumnChartControl":
                    return new MSColumnChartControl();
                case "HistogramChartControl":
                    return new HistogramChartControl();
                case "MSBarChartControl":
                    return new MSBarChartControl();
                case "PictureControl":
                    return new PictureControl();
                case "ScoreBoardControl":
                    return new ScoreBoardControl();
                case "LevelControl":
                    return new LevelControl();
                case "LevelChartControl":
                    return new LevelChartControl();
                case "LevelGauge":
                    return new LevelGauge();

            }

            return null;
        }

        #region IDrawingEditor and IActionHistoryContext Member

        public bool IsHistoryEnabled
        {
            get
            {
                // Undo and redo are available only while a document is loaded and the simulation
                // is stopped.
                return DSP.DocumentPort.IsLoaded && ASP.IsSimulationStopped();
            }
        }

        public History History
        {
            get { return m_history; }
        }

        #endregion

        #region IActionHistoryContext Member

        public ActionHistoryPath GetRootPath()
        {
            return panel1.GetRootPath();
        }


        public object GetContextByRootPath(ActionHistoryPath path,string objName = null)
        {
            // objName is ignored; the panel resolves the path alone.
            return panel1.GetContextByRootPath(path);
        }

        protected override IEnumerable<System.Windows.Forms.Control> ProvideActiveControlSet()
        {
            // The base controls come first and then the dashboard panel, so the panel also counts
            // as active.
            foreach (System.Windows.Forms.Control ctrl in base.ProvideActiveControlSet())
                yield return ctrl;
            yield return this.panel1;
        }


        #endregion

        public bool Validate(ref List<TaskListItemBase> items)
        {
            bool result = true;

            // Every dashboard control is validated, even after a failure, so that all task items
            // are collected. The result is false if any control fails.
            foreach (LayoutControl ctrl in panel1.AllControls)
                if (ctrl as DashboardControl != null)
                    if (!((DashboardControl)ctrl).Validate(ref items))
                        result = false;

            return result;
        }

        #region INavigationService Member

        public string ID
        {
            get { return EditorWindowID; }
        }

        public INavigationService ParentService
        {
            get { return m_serviceprovider; }
        }

        public NavigationServicePriority Priority
        {
            get { return NavigationServicePriority.High; }
        }

        public bool NavigateObject(NavigationInfo navigationInfo)
        {
            bool isSuccess = false;
            try
            {
                // A control is found by the ID "DashboardID|Index", for example "D7|3". If the
                // control implements navigation itself and the path has a further segment, the
                // rest of the navigation is handed to it.
                if (!string.IsNullOrEmpty(navigationInfo.NavigationPath.DataObjectID))
                {
                    object obj =
                        CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot.GetObjectByID(
                            navigationInfo.NavigationPath.DataObjectID);
                    if (obj is Control)
                    {
                        Control control = (Control)obj;
                        string id = String.Format("{0}|{1}", DataObject.ID, control.Index);
                        LayoutControl layoutCtrl = BCLayoutControl.GetLayoutControlById(id);
                        if (layoutCtrl != null)
                        {
                            layoutCtrl.Select();
                            if ((layoutCtrl is INavigationService) && navigationInfo.MoveToNextSegment())
                            {
                                isSuccess = ((INavigationService)layoutCtrl).NavigateObject(navigationInfo);
                            }
                            else
                            {
                                isSuccess = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported and the method returns false.
                CReports.ReportError(ex);
            }
            return isSuccess;
        }

        public NavigationInfo CreateNavigationInfo(object targetObject)
        {
            // Building navigation info from an object is not supported by this editor and always
            // throws.
            throw new NotSupportedException();
        }
        #endregion

        LayoutPanel ILayoutPanelEditor.Panel
        {
            get { return panel1; }
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed first, then the editor's mode and state cleanup,
            // then the base window.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            EditorDispose(disposing);
            base.Dispose(disposing);
        }

        /// <summary>
        /// The panel's LayoutChanged and GetControlInstance events are wired here. Because the
        /// layout reset calls this method again, the rebuilt panel is wired the same way.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new DashboardPanel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AllowDrop = true;
            this.panel1.CanBeSelected = true;
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.IsControlSelected = false;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new Padding(2);
            this.panel1.SelectedControl = null;
            this.panel1.Size = new Size(586, 407);
            this.panel1.TabIndex = 0;
            this.panel1.LayoutChanged += panel1_LayoutChanged;
            this.panel1.GetControlInstance += panel1_GetControlInstance;
            // 
            // DashboardEditor
            // 
            this.AutoApply = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(586, 407);
            this.Controls.Add(this.panel1);
            this.Name = "DashboardEditor";
            this.Text = "Dashboard Editor";
            this.ResumeLayout(false);
        }
    }
}
