/*
 * Binds the open visualization document to a simulation engine and drives simulation runs from the
 * Run menu. Outside playback the engine is an ArenaEngine over an Arena model; in playback it is a
 * SimanPBFInterpreter reading a playback file. The Engine, Model and Visualization getters rebuild
 * the cached engine, model and visualization on demand, and Reset clears them all. Menu handlers
 * go through PrepareSimulationStart, which resets, validates the explorer tree's design and
 * runtime, and then calls Start, Step, FastForward, Pause or Stop on the engine. Engine events
 * come back through handlers wired in OnEngineChanged and update the published
 * Visualization_SimulationMode state, the status bar panels, disabled menus and the package mode.
 * Run speed and animation settings are kept in step between the document and the engine through
 * DataAccess_ObjectModified states.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;

using ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Navigation;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.Logging;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.ToolWindows;

using ELDENIA.Arena.Logic;
using ELDENIA.Arena.SimanDataProvider;

using ELDENIA.Arena.UI.Visualization.States;

using ELDENIA.Arena3D.Design;
using ELDENIA.Arena.UI.Visualization;

using ComCtrlsNet;


namespace ELDENIA.Arena.UI.Services.Visualization
{
   /// <summary>
   /// The service is started on load and lists CDataAccessServiceProvider, whose Instance the
   /// constructor reads immediately.
   /// </summary>
   [ServiceProvider(ServiceStartup.OnLoad, new string[] { "CDataAccessServiceProvider" })]
   public class ArenaServiceProvider : IPackageService, INavigationService
   {
      private const string BUSY_STATUS_VERIFICATION = "Checking...";
      // Property names carried in DataAccess_ObjectModified.ChangedProperty;
      // ObjectModifiedStateChange compares against them to pick the engine property to update, and
      // both this class's own run-speed and animation states are stamped with them.
      private const string RunSpeedProperty = "SimulationSpeedFactor";
      private const string EnableArenaAnimationProperty = "EnableArenaAnimation";

      // Texts written to the main status panel by Engine_RunModeChanged and its replication
      // handler; EndSimulation clears the panel instead of writing a text.
      private const string STATUS_RUNNING = "Running...";
      private const string STATUS_PAUSED = "Paused";
      private const string STATUS_ENTITY_STEP = "Entity step";


      // Current engine. Replace it only through the Engine setter so that event subscriptions are
      // detached from the old engine and attached to the new one in pairs; event handlers and
      // NavigateObject read this field directly to avoid triggering lazy initialization.
      private SimulationEngine m_engine = null;
      // Set once the playback interpreter has been built, so InitSimulationEngine does not build a
      // new one on every Engine read; only the playback branch uses it, and Reset clears it.
      private bool m_engineInitialized = false;

      // Filled by RefreshArenaProperties from the running Arena application; both stay null until
      // a model is obtained.
      private IModel m_model = null;
      private VisualizationObject m_visualization = null;

      private CStateServiceProvider m_stateService;
      private CDataAccessServiceProvider m_dasp;

      // True while no model is bound; IsModelAlive falls back to this flag when m_model is null or
      // probing it throws.
      private bool m_modelUnbound = true;
      // While true, ObtainArenaModel shows the project selection dialog when the project file is
      // missing; cancelling the dialog clears it so later refreshes stop prompting until Reset
      // sets it again.
      private bool m_projectFileRequired = true;

      // Status bar panels looked up by name on first use and cached; a failed lookup leaves them
      // null and is retried on the next write.
      private StatusBarPanel m_immediateStatus = null;
	   private StatusBarPanel m_doeStatus;

      // Cached expression symbols plus the model's last-modified time they were built from;
      // GetExpressionSymbols reloads them when the model's time differs from this stamp.
      private ExpressionSymbols m_ExpressionSymbols = null;
      private DateTime m_ExpressionSymbolsTimeStamp;
      // Set when End is requested and cleared when the engine reports EndSimulation or on Reset;
      // it stops a second Stop request and lets the document-closing rule skip its prompt while a
      // stop is under way.
      private bool m_engineStopInProgress;

      // True when no run is in progress or the last replication has ended; Stop, Go and
      // FastForward mode changes clear it.
      private bool m_IsRunCompleted = true;


      // Subscribes to object-modified states so document edits of run speed and animation reach
      // the engine, and publishes an initial EndSimulation mode so run-mode queries start from the
      // ended state.
      public ArenaServiceProvider()
      {
         m_stateService=CStateServiceProvider.Instance;
         m_dasp=CDataAccessServiceProvider.Instance;

         m_stateService.SubscribeState(ObjectModifiedStateChange, typeof(DataAccess_ObjectModified));
         m_stateService.SetState(new Visualization_SimulationMode(RunMode.EndSimulation));
      }

      #region IPackageService Members

      // Starts from a clean state: no engine, no model, prompting for a project file enabled, and
      // the DOE panel refreshed from the document.
      public void Initialize()
      {
         Reset();
      }

      #endregion

      #region IDisposable Members

      // Assigning null to Engine runs OnEngineChanging, which unhooks, closes and disposes the
      // current engine.
      public void Dispose()
      {
         m_stateService.UnsubscribeState(ObjectModifiedStateChange, typeof(DataAccess_ObjectModified));
         m_ExpressionSymbols = null;
         Engine = null;
      }

      #endregion

      // Looks up the single registered instance in the service manager, so static callers such as
      // the state rule below reach the same object the framework created.
      public static ArenaServiceProvider Instance
      {
         get
         {
            return (ArenaServiceProvider)CServiceManager.Instance.Services[typeof(ArenaServiceProvider)];
         }
      }


      // Returns the same flag as IsSimulationCompleted.
      public bool IsRunCompleted()
      {
         return m_IsRunCompleted;
      }

      #region Arena Engine


      // Every read first calls InitSimulationEngine, so reading Engine can build the playback
      // interpreter or, outside playback, refresh the Arena binding, which may show the project
      // selection dialog and create a new ArenaEngine; the result can still be null when no model
      // could be bound.
      public SimulationEngine Engine
      {
         #region read
         get
         {
            InitSimulationEngine();
            return m_engine;
         }
         #endregion

         #region write
         // Assigning the same reference does nothing; otherwise the old engine is detached and
         // disposed before the new one is attached. Exceptions from either step are reported
         // through CReports and not rethrown to the caller.
         protected set
         {
            try 
            {
               if (!Object.ReferenceEquals(value, m_engine))
               {
                  OnEngineChanging();
                  m_engine=value;
                  OnEngineChanged();
               }
            }
            catch (Exception x)
            {
               CReports.ReportError(x);
            }
         }
         #endregion
      }

      #region StatusChanged

      // Backing delegate for EngineStatusChanged; OnStatusUpdated invokes it after
      // ArenaServiceProvider_StatusChanged has handled errors.
      private ArenaStatusEventHandler m_arenaStatusChanged;

      public event ArenaStatusEventHandler EngineStatusChanged
      {
         #region add
         add
         {
            m_arenaStatusChanged += value;
         }
         #endregion

         #region remove
         remove
         {
            m_arenaStatusChanged -= value;
         }
         #endregion
      }
      #endregion

      // Mirrors OnEngineChanged: every handler attached there is removed here before the engine is
      // closed and disposed, so a disposed engine cannot call back into this service.
      protected void OnEngineChanging()
      {

         if (m_engine!=null)
         {
            m_engine.Close();

            m_engine.Properties.TimeUnitsPerFrameChanged -= new EventHandler(Properties_TimeUnitsPerFrameChanged);

            m_engine.RunReplicationChanged -= new Action<SimulationEngine, RunReplication>(Engine_RunReplicationChanged);
            m_engine.RunModeChanged -= new EventHandler(Engine_RunModeChanged);

            m_engine.State.TimeEvent -= new TimeEventHandler(Engine_State_TimeEvent);
            m_engine.State.ReplicationChanged -= new EventHandler(Engine_State_ReplicationChanged);
            m_engine.State.SystemCleared -= new EventHandler(Engine_State_SystemCleared);
            m_engine.State.SystemRestarted -= new EventHandler(Engine_State_SystemRestarted);

            if (m_engine is ArenaEngine)
            {
               ((ArenaEngine)m_engine).StatusChanged -= new ArenaStatusEventHandler(ArenaServiceProvider_StatusChanged);
            }

            m_engine.Dispose();
            m_engine = null;
         }
      }

      // Attaches run-mode, clock, replication and speed handlers to the new engine; the status
      // handler exists only on ArenaEngine, so a playback interpreter raises no
      // EngineStatusChanged events.
      protected void OnEngineChanged()
      {
         if (m_engine!=null)
         {
            m_engine.RunModeChanged+=new EventHandler(Engine_RunModeChanged);

            m_engine.State.TimeEvent+=new TimeEventHandler(Engine_State_TimeEvent);
            m_engine.State.ReplicationChanged+=new EventHandler(Engine_State_ReplicationChanged);
            m_engine.State.SystemCleared+=new EventHandler(Engine_State_SystemCleared);
            m_engine.State.SystemRestarted+=new EventHandler(Engine_State_SystemRestarted);

            m_engine.RunReplicationChanged+=new Action<SimulationEngine, RunReplication>(Engine_RunReplicationChanged);

            m_engine.Properties.TimeUnitsPerFrameChanged+=new EventHandler(Properties_TimeUnitsPerFrameChanged);

            if (m_engine is ArenaEngine)
            {
               ((ArenaEngine)m_engine).StatusChanged += new ArenaStatusEventHandler(ArenaServiceProvider_StatusChanged);
            }
         }
      }

      // An engine stopped with an error adds an E_ARENA_FAILURE_0 item to the task list, carrying
      // navigation info for the "Arena" area so NavigateObject can activate the Arena window from
      // it; every status, error or not, is then forwarded to EngineStatusChanged subscribers.
      void ArenaServiceProvider_StatusChanged(object sender, ArenaStatusEventArgs e)
      {
         if (e.Status == StatusType.EngineStoppedWithError)
         {
            TaskListControl taskList = TaskListControl.Instance;
            taskList.LogManager.AddItem(ValidationHelper.CreateError(CreateNavigationInfo("Arena"), "E_ARENA_FAILURE_0", new string[0]));
            taskList.ActivateTool(true);
         }

         OnStatusUpdated(sender, e);
      }

      protected void OnStatusUpdated(object sender, ArenaStatusEventArgs e)
      {
         if (m_arenaStatusChanged != null)
         {
            m_arenaStatusChanged(sender, e);
         }
      }

      // Publishes the engine's current run mode only while a document is loaded and an engine
      // exists; otherwise the previously published mode stays, and GetRunMode keeps returning it.
      private void SetSimulationMode()
      {
         if (m_dasp.DocumentPort.IsLoaded && m_engine!=null)
         {
            m_stateService.SetState(new Visualization_SimulationMode(m_engine.RunMode));
         }
      }

      // Disables file, edit and options commands for the duration of a run; the EndSimulation case
      // of Engine_RunModeChanged restores them with Application_DisabledMenuItems.Reset.
      private void DisableMenuItems()
      {
          Application_DisabledMenuItems.Set(
             "File/NewDocument", "File/Open", "File/Save", "File/SaveAs", "File/RecentDocuments",
             "Edit/Cut", "Edit/Copy", "Edit/Paste", "View/Refresh", "Edit/Undo", "Edit/Redo", "Edit/Delete", "Tools/Options");
      }

      // Translates each engine run mode into UI state. For Go: run not completed, mode published,
      // "Running..." shown, commands disabled and the package switched to "Simulate". Pause and
      // EntityStep leave m_IsRunCompleted unchanged, and EndSimulation undoes everything a Go did.
      private void Engine_RunModeChanged(object sender, EventArgs e)
      {
         switch (m_engine.RunMode)
         {
            // Stop only clears the completed flag and publishes the mode; status text, menus and
            // package mode are left for EndSimulation to reset.
            case RunMode.Stop:
               {
                  m_IsRunCompleted = false;
                  SetSimulationMode();
               };break;

            case RunMode.FastForward:
               {
                  m_IsRunCompleted = false;
                  SetSimulationMode();
                  SetStatusText(STATUS_RUNNING);
                  DisableMenuItems();
                  ModeServiceProvider.Instance.SetPackageMode("Simulate");
               };break;

            case RunMode.Go:
               {
                  m_IsRunCompleted = false;
                  SetSimulationMode();
                  SetStatusText(STATUS_RUNNING);
                  DisableMenuItems();
                  ModeServiceProvider.Instance.SetPackageMode("Simulate");
               };break;

            // Ends the progress label that PauseSimulationWithMenuHandler opened before calling
            // Engine.Pause.
            case RunMode.Pause:
               {
                  SetSimulationMode();
                  CProgress.End();
                  SetStatusText(STATUS_PAUSED);
                  m_stateService.SetState(new DisableToolbarItem_EditorWndChg());
               };break;

            case RunMode.EntityStep:
               {
                  SetSimulationMode();
                  SetStatusText(STATUS_ENTITY_STEP);
               };break;

            // Final cleanup of a run: clears the stop-in-progress flag, marks the run completed,
            // ends the progress label opened by the End handler, re-enables commands, returns to
            // "Edit" mode and clears both status panels.
            case RunMode.EndSimulation:
               {
                  m_engineStopInProgress = false;
                  m_IsRunCompleted = true;
                  SetSimulationMode();
                  CProgress.End();
                  Application_DisabledMenuItems.Reset();
                  ModeServiceProvider.Instance.SetPackageMode("Edit");
                  SetStatusText(null);
                  SetImmediateStatus("");
                  m_stateService.SetState(new DisableToolbarItem_EditorWndChg());
               } break;
            // Any other mode, such as Running, only publishes the mode.
            default: SetSimulationMode();break;
         }
      }

      // When the last replication ends the run counts as completed, so the Step and FastForward
      // menu conditions then depend on IsSimulationStopped alone.
      private void Engine_RunReplicationChanged(SimulationEngine sender, RunReplication state)
      {
         if (state == RunReplication.EndReplication)
         {
            m_IsRunCompleted = true;
            SetSimulationMode();
            SetStatusText("End of run");
         }
      }

      // Writes to the "Immediate" panel; if the panel does not exist the text is dropped and the
      // lookup is repeated on the next call.
      private void SetImmediateStatus(string text)
      {
         if (m_immediateStatus==null)
         {
            m_immediateStatus=StatusBarServiceProvider.Instance.StatusBarPanels["Immediate"];
         }
         if (m_immediateStatus!=null)
         {
            m_immediateStatus.Text=text;
         }
      }

      // Null or empty text restores the default status instead of showing an empty panel.
      private void SetStatusText(string text)
      {
         if (String.IsNullOrEmpty(text))
         {
            StatusBarServiceProvider.Instance.ResetStatus();
         }
         else
         {
            StatusBarServiceProvider.Instance.StatusPanel.Text=text;
         }
      }

      // A restart, a cleared system or a replication change all redisplay the clock at time 0
      // through the same formatting path as a real time event.
      private void Engine_State_SystemRestarted(object sender, EventArgs e)
      {
         Engine_State_TimeEvent(sender, new TimeEventArgs(0.0, 0.0));
      }

      private void Engine_State_SystemCleared(object sender, EventArgs e)
      {
         Engine_State_TimeEvent(sender, new TimeEventArgs(0.0, 0.0));
      }

      private void Engine_State_ReplicationChanged(object sender, EventArgs args)
      {
         Engine_State_TimeEvent(sender, new TimeEventArgs(0.0, 0.0));
      }

      // Shows "replication/total,  time units". Example: replication 2 of 5 at time 12.5 gives
      // "2/5,  12.5000 " followed by the base time unit; replication 0, before the first one
      // starts, is displayed as 1.
      private void Engine_State_TimeEvent(object sender, TimeEventArgs args)
      {
		   int replication = m_engine.State.Replication;
         string txt = string.Format("{0}/{1},  {2} {3}", (replication==0?1:replication), m_engine.Properties.NumberOfReplications, args.Time.ToString("f4"), m_engine.Properties.BaseTimeUnits);
         SetImmediateStatus(txt);
      }

	   // Same lazy lookup as SetImmediateStatus, for the panel named "Doe".
	   private void SetDoeStatus(string text)
	   {
		   if ( m_doeStatus == null )
		   {
			   m_doeStatus=StatusBarServiceProvider.Instance.StatusBarPanels["Doe"];
		   }
		   if ( m_doeStatus != null )
		   {
			   m_doeStatus.Text=text;
		   }
	   }

      #endregion

      #region Time Management -> RunSpeed


      // Engine-side speed change: copies the new TimeUnitsPerFrame into the document, marks it
      // dirty and publishes an object-modified state tagged with RunSpeedProperty, with this
      // service marked as a sender to ignore so the value is not written back to the engine
      // through ObjectModifiedStateChange.
      private void Properties_TimeUnitsPerFrameChanged(object sender, EventArgs e)
      {
         BCVisualization visualization=m_dasp.DocumentPort.DocumentRoot as BCVisualization;
         visualization.Data.TimeUnitsPerFrame=m_engine.Properties.TimeUnitsPerFrame;

         m_stateService.SetState(new DataAccess_Dirty(true));
         DataAccess_ObjectModified state=new DataAccess_ObjectModified(visualization, ModificationType.ValueModification);
         state.ChangedProperty=RunSpeedProperty;
         state.IgnoreSender(this);
         m_stateService.SetState(state);
      }

      // Document-side changes flow to the engine here. Run speed is applied only while a run is
      // active (mode other than EndSimulation), because InitSimulation copies it at start;
      // animation is applied whenever an engine exists. Both values are read from the document
      // root, not from the state object.
      private void ObjectModifiedStateChange(StateBase state)
      {
         if (state is DataAccess_ObjectModified)
         {
            DataAccess_ObjectModified objModifedState = (DataAccess_ObjectModified)state;

            if (objModifedState.Value is BCVisualization)
            {
               if ((objModifedState.ChangedProperty == RunSpeedProperty) && (m_engine != null) && (m_engine.RunMode != RunMode.EndSimulation))
               {
                  m_engine.Properties.TimeUnitsPerFrame = ((BCVisualization)m_dasp.DocumentPort.DocumentRoot).Data.TimeUnitsPerFrame;
               }
               else if ((objModifedState.ChangedProperty == EnableArenaAnimationProperty) && (m_engine != null))
               {
                  m_engine.Properties.EnableAnimation = ((BCVisualization)m_dasp.DocumentPort.DocumentRoot).Data.EnableArenaAnimation;
               }
            }
         }
      }

      #endregion

      #region Arena model management

      // Returns the playback file in playback mode and the project file otherwise, as stored in
      // the document data.
      public string SimulationModelFile
      {
         get
         {
            ELDENIA.Arena3D.Design.Visualization data=Root.Data;
            if (data.Playback)
            {
               return data.PlaybackFile;
            }
            else
            {
               return data.ProjectFile;
            }
         }
      }

      // Shows the same file choice as SimulationModelFile in the "Doe" panel.
      public void RefreshDoeStatus()
      {
         ELDENIA.Arena3D.Design.Visualization data=Root.Data;
         if (data.Playback)
         {
            SetDoeStatus(data.PlaybackFile);
         }
         else
         {
            SetDoeStatus(data.ProjectFile);
         }
      }

      // Probes the cached model by reading FullName; a null model or a throwing FullName both fall
      // back to the unbound flag, so the property is true exactly when a probe succeeds or a model
      // was bound earlier and the flag is still false.
      protected bool IsModelAlive
      {
         get
         {
            try
            {
               if (m_model != null)
               {
                  string s=m_model.FullName;
                  return true;
               }
            }
            catch{}

            return !m_modelUnbound;
         }
      }

      // Does nothing while the model is alive. Otherwise it drops the engine (only outside
      // playback), clears the visualization, binds a model through ObtainArenaModel and, for a
      // bound model, rebuilds the visualization and the ArenaEngine.
      protected void RefreshArenaProperties()
      {
         if (!IsModelAlive)
         {
            // In playback the engine is the interpreter that InitSimulationEngine built; only the
            // model is bound here.
            if (!Root.Data.Playback)
            {
               Engine=null;
            }
            m_visualization = null;

            // The active window is captured before touching the Arena application and restored
            // twice, matching the workaround notes beside the SetForegroundWindow calls.
            IntPtr hWnd=User32.GetActiveWindow();

            ArenaObject arena = Application;
            User32.SetForegroundWindow(hWnd); //+ workaround while the arena application is not closed

            m_model = ObtainArenaModel(arena);

            // The assignment inside the test sets m_modelUnbound to true exactly when no model was
            // obtained, so the visualization and, outside playback, a new ArenaEngine are created
            // only for a bound model; without a model, Engine stays null.
            if(!(m_modelUnbound = null == m_model))
            {
               // The animation flag from the document is passed to the new ArenaEngine, so the
               // engine starts with the setting that ObjectModifiedStateChange later keeps in
               // step.
               m_visualization = arena.GetVisualization(m_model);
               bool isAnimationEnabled = Root.Data.EnableArenaAnimation;
               if (!Root.Data.Playback)
               {
                  Engine = new ArenaEngine(arena, m_model, isAnimationEnabled);
               }

            }
            

            // The DOE panel is refreshed whether or not a model was bound.
            RefreshDoeStatus();

            User32.SetForegroundWindow(hWnd); //+ workaround while the arena application is not closed
         }
      }

      // Every caller shares the single ArenaObject.Instance.
      public ArenaObject Application
      {
         get
         {
            return ArenaObject.Instance;
         }
      }

      // Both getters refresh the Arena binding first, so reading them can open the project
      // selection dialog and replace the engine when the cached model is no longer alive.
      public IModel Model
      {
         get
         {
            RefreshArenaProperties();

            return m_model;
         }
      }

      public VisualizationObject Visualization
      {
         get
         {
            RefreshArenaProperties();

            return m_visualization;
         }
      }

      // Direct cast of the loaded document root; callers go on to dereference Data, so a
      // visualization document must be open.
      protected BCVisualization Root
      {
         get
         {
            return (BCVisualization)m_dasp.DocumentPort.DocumentRoot;
         }
      }

      // Resolves the Arena model for the document. When prompting is enabled and the stored
      // project path is empty or missing, the user picks a project; a project with no full name is
      // generated beside the visualization, from the dialog's model or a new one, and saved. A
      // changed choice is written back to the document as a relative path and the document is
      // marked dirty. Finally an existing file is opened, preferring Root.ArenaModel, and
      // activated.
      protected IModel ObtainArenaModel(ArenaObject arena)
      {
         IModel model = null;
         string file = Root.ArenaProjectFilePath;

         if (m_projectFileRequired)
         {
            if (string.IsNullOrEmpty(file) || !System.IO.File.Exists(file))
            {
               // the specified Arena project file is invalid or doesn't exist, 

               // try to locate Arena project file relative to the visualization definition
               //
               SelectProjectDialog dialog = new SelectProjectDialog();
               DialogResult result = dialog.ShowDialog(CServiceManager.Instance.Parent);

               if (result == DialogResult.OK)
               {
                  if (string.IsNullOrEmpty(dialog.SelectedProject.FullName))
                  {
                     // Indicates defualtProject used. Will need to create project file from template.
                     dialog.SelectedProject.GenerateFullName(Root.Data.Path);
                     if (dialog.SelectedProject.Model == null)
                     {
                        model = arena.Models.Add();
                     }
                     else
                     {
                        model = dialog.SelectedProject.Model;
                     }

                     model.SaveAs(dialog.SelectedProject.FullName);

                  }


                  // The new relative path is stored and the absolute path re-read from Root, so
                  // the opening step below works on the file just chosen or generated.
                  if (file != dialog.SelectedProject.FullName)
                  {
                     Root.Data.ProjectFile = dialog.SelectedProject.GetRelatedPath(Root.Data.Path);
                     m_stateService.SetState(new DataAccess_Dirty(true));
                     file = Root.ArenaProjectFilePath;
                  }
               }
               else
               {
                  // do not try to select model while user doesn't select any other model
                  //
                  m_projectFileRequired = false;
               }
            }
         }

         // Failures while opening or activating are swallowed; the method then returns whatever
         // model is held at that point, which is null unless a template model was created above or
         // the open succeeded before activation failed.
         try
         {
            if (File.Exists(file))
            {
               model = Root.ArenaModel;
               if (model == null)
               {
                  model = arena.Models.Open(file);
               }
               model.Activate();
            }
         }
         catch{}

         return model;
      }

      #endregion

      #region Simulations Engine

      // Triggers lazy initialization first; false in playback, where the engine is the
      // interpreter, and when no model could be bound.
      public bool IsArenaEngine
      {
         get
         {
            InitSimulationEngine();
            return (m_engine is ArenaEngine);
         }
      }

      // Goes through the Visualization getter, so it may refresh the binding; true only when Arena
      // reports a running model whose state is not Stopped.
      protected bool IsAnyModelRunning
      {
         get
         {
            return (this.Visualization != null &&
                     this.Visualization.RunningModel != null &&
                     this.Visualization.RunningModel.State != smStateType.Stopped);
         }
      }

      // In playback the interpreter is built once per Reset. A relative playback path keeps only
      // its file name and is placed in the visualization document's folder: a document in folder
      // D:\work with playback path runs\a.pbf gives D:\work\a.pbf. Outside playback this only
      // refreshes the Arena binding.
      protected void InitSimulationEngine()
      {
         if (Root.Data.Playback)
         {
            if (!m_engineInitialized)
            {
               string pbfPath = Root.Data.PlaybackFile;
               if (!Path.IsPathRooted(pbfPath))
               {
                  // if the path isn't rooted, it is supposed that related to the project folder
                  //
                  string visualizationPath = Root.Data.Path;
                  pbfPath = Path.GetDirectoryName(visualizationPath) + Path.DirectorySeparatorChar + Path.GetFileName(pbfPath);
               }
               Engine=new SimanPBFInterpreter(pbfPath);

			   m_engineInitialized = true;
            }
         }
         else
         {
            RefreshArenaProperties();
         }
      }

      // The engine receives the document's run speed only after validation succeeds; Validate has
      // already initialized the engine, so Engine is read here without rebuilding it.
      public bool InitSimulation()
      {
         if (Validate())
         {
            Engine.Properties.TimeUnitsPerFrame=Root.Data.TimeUnitsPerFrame;
            return true;
         }
         return false;
      }

      // Clears every cached binding and restores the flags so the next Engine, Model or
      // Visualization read rebuilds from scratch, including prompting for a missing project file
      // again.
      public void Reset()
      {
         m_engineStopInProgress = false;

         m_engineInitialized = false;
         m_modelUnbound = true;
         m_projectFileRequired = true;

         Engine=null;
         m_model=null;
         m_visualization=null;

         m_ExpressionSymbols=null;

         RefreshDoeStatus();
      }

      // Walks the explorer tree breadth-first using a list that grows while an index moves through
      // it, so each object is visited once in level order. The &= keeps validating every object
      // after the first failure so all problems are logged. With cleanUpOnErrorsOnly true and no
      // errors, AfterValidationDispose is skipped so the following runtime pass in Validate adds
      // to the same log and counters.
      public bool ValidateProjectDesign(ProjectValidationScope scope, bool cleanUpOnErrorsOnly)
      {
         // projection where at least one object is not valid then it returns false
         bool allObjectsAreValid = true;

         // list of objects to be validates
         List<BCExplorerBase> bcObjects = new List<BCExplorerBase>();
         try
         {
            ValidationHelper.BeforeValidationInit();

            BCExplorerRootBase bcRoot = DocumentExplorerToolWindow.Instance.RootNode.SCReference as BCExplorerRootBase;
            if (bcRoot == null)
            {
               // A missing root is thrown here and caught below, so it surfaces as an unexpected
               // validation error in the log instead of reaching the caller.
               throw new NullReferenceException("project root cannot be null");
            }
            bcObjects.Add(bcRoot);

            int index = 0;
            while (index < bcObjects.Count)
            {
               BCExplorerBase bcExplorerObj = bcObjects[index++];
               if (bcExplorerObj is IProjectValidation)
               {
                  // LogItems is passed by reference so each object can add its findings to the
                  // shared validation log.
                  allObjectsAreValid &= ((IProjectValidation)bcExplorerObj).ValidateDesign(scope, ref ValidationHelper.LogItems);
               }

               BCExplorerBase[] children = bcExplorerObj.GetChildren();
               if (children != null && children.Length > 0)
               {
                  bcObjects.AddRange(children);
               }
            }
         }
         catch (Exception x)
         {
            ValidationHelper.LogItems.Add(ValidationHelper.CreateError(null, "E_UNEXPECTED_VALIDATION_ERROR_1", x.Message));
            allObjectsAreValid = false;
         }
         finally
         {
            // Cleanup runs when errors were found or when full cleanup was requested.
            if (ValidationHelper.CounterOfErrors > 0 || (cleanUpOnErrorsOnly == false))
            {
               ValidationHelper.AfterValidationDispose();
            }
         }

         return allObjectsAreValid;
      }

      // Runtime checks need live Arena data: the filter flags are set on the visualization before
      // validating, and a null visualization makes the property access throw, which is caught and
      // logged as an unexpected validation error. The validation helper is always disposed
      // afterwards.
      public bool ValidateProjectRuntime()
      {
         bool allObjectsAreValid;

         try
         {
            BCExplorerRootBase bcRoot = DocumentExplorerToolWindow.Instance.RootNode.SCReference as BCExplorerRootBase;
            if (bcRoot == null)
            {
               throw new NullReferenceException("project root cannot be null");
            }

            //... pre-cache extendable objects types used by expressions for smart validation
            VisualizationObject visObj = this.Visualization;
            visObj.FilterMmfConveyors = true;
            visObj.FilterMmfEntities = true;
            visObj.FilterMmfInternalStatusExpressions = true;
            visObj.FilterMmfQueues = true;
            visObj.FilterMmfResources = true;
            visObj.FilterMmfRoutes = true;
            visObj.FilterMmfStatusExpressions = true;
            visObj.FilterMmfStorages = true;
            visObj.FilterMmfTransporters = true;

            allObjectsAreValid = ValidateProjectRuntimeIteration(new BCExplorerBase[] {bcRoot});
         }
         catch (Exception x)
         {
            ValidationHelper.LogItems.Add(ValidationHelper.CreateError(null, "E_UNEXPECTED_VALIDATION_ERROR_1", x.Message));
            allObjectsAreValid = false;
         }
         finally
         {
            ValidationHelper.AfterValidationDispose();
         }

         return allObjectsAreValid;
      }

      // Depth-first and stops at the first object whose runtime validation fails, unlike the
      // design pass, which visits every object; a null or empty child array counts as valid.
      private bool ValidateProjectRuntimeIteration(BCExplorerBase[] bcObjects)
      {
         if (bcObjects != null && bcObjects.Length > 0)
         {
            foreach (BCExplorerBase bcExplorerObj in bcObjects)
            {
               if ((bcExplorerObj is IProjectValidation) && !((IProjectValidation)bcExplorerObj).ValidateRuntime(ref ValidationHelper.LogItems))
               {
                  return false;
               }
               BCExplorerBase[] children = bcExplorerObj.GetChildren();
               if (!ValidateProjectRuntimeIteration(children))
               {
                  return false;
               }
            }
         }
         return true;
      }

      // Applies pending editor changes, initializes the engine, then runs the design pass and,
      // only if it passes, the runtime pass under a progress label. The result is the runtime
      // outcome, so it is false when editors refuse to apply, design fails, runtime fails or
      // anything throws.
      public bool Validate()
      {
         if (!EditorWindowsServiceProvider.Instance.ApplyChanges())
         {
            return false;
         }

         InitSimulationEngine();

         CServiceManager.Instance.Parent.Cursor = System.Windows.Forms.Cursors.WaitCursor;
         bool designValid = false;
         bool runtimeValid = false;
         try 
         {
            string message = CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.Verifying");
            CProgress.ShowLabel(message, delegate(CProgress p)
            {
               // Active scope with cleanup deferred on success, so the runtime pass logs into the
               // same helper state.
               if ((designValid = ValidateProjectDesign(ProjectValidationScope.Active, true)) == true)
               {
                  runtimeValid = ValidateProjectRuntime();
               }
            });

            // The cursor is restored before the message box so the dialog is not shown with a wait
            // cursor.
            if (designValid == false)
            {
               CServiceManager.Instance.Parent.Cursor = System.Windows.Forms.Cursors.Default;
               MessageBox.Show(string.Format(CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.VisualizationFailed"), 
                  ValidationHelper.CounterOfErrors, ValidationHelper.CounterOfWarnings),
                  "Error", 
                  MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (runtimeValid == false)
            {
               CServiceManager.Instance.Parent.Cursor = System.Windows.Forms.Cursors.Default;
               MessageBox.Show(
                  String.Format(string.Format(CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.StartupFailed"),
                  ValidationHelper.CounterOfErrors, ValidationHelper.CounterOfWarnings), ReportIcon.Error),
                  "Error",
                  MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Warnings alone also open the task list; the argument says whether errors are
            // present.
            if (ValidationHelper.CounterOfErrors > 0 || ValidationHelper.CounterOfWarnings > 0)
            {
               ValidationHelper.ShowLogItemsInTaskList(ValidationHelper.CounterOfErrors > 0);
            }
         }
         catch (Exception x)
         {
            CReports.ReportError(x);
         }
         finally
         {
            CServiceManager.Instance.Parent.Cursor = System.Windows.Forms.Cursors.Default;
         }

         return runtimeValid;
      }

      // Reads the mode last published to the state service rather than asking the engine, so it
      // works without an engine; with no published state it reports EndSimulation.
      public RunMode GetRunMode()
      {
         Visualization_SimulationMode state=(Visualization_SimulationMode)m_stateService.GetState(typeof(Visualization_SimulationMode));
         if (state!=null)
         {
            return state.RunMode;
         }
         
         return RunMode.EndSimulation;
      }

      // Running counts as running here even though Engine_RunModeChanged handles it only through
      // its default case.
      public bool IsSimulationRunning()
      {
         return m_dasp.DocumentPort.IsLoaded && ((GetRunMode() == RunMode.Go) || (GetRunMode() == RunMode.FastForward) || (GetRunMode() == RunMode.Running));
      }

      public bool IsFastForwardRunning()
      {
         if (m_dasp.DocumentPort.IsLoaded && ((GetRunMode() == RunMode.FastForward)))
         {
            return true;
         }
         return false;
      }

      // Returns false when no document is loaded, so menu conditions built on it treat that case
      // as not stopped.
      public bool IsSimulationStopped()
      {
         if (m_dasp.DocumentPort.IsLoaded)
         {
            RunMode mode=GetRunMode();
            return (mode==RunMode.Stop)||(mode==RunMode.EndSimulation);
         }
         return false;
      }

      public bool IsSimulationStopInProgress
      {
         get
         {
            return this.m_engineStopInProgress;
         }
      }

      // Same flag as IsRunCompleted.
      public bool IsSimulationCompleted()
      {
         return m_IsRunCompleted;
      }

      // Enabled while the simulation is stopped. The whole check runs inside a progress label:
      // apply editor changes, rebuild the engine from a Reset (which may prompt for a project) and
      // validate all objects with full cleanup. The exit flag is only tested after that delegate
      // returns, so the reset and validation still run when ApplyChanges fails.
      [MenuItemSeparator("Run", 6500)]
      [MenuItemServiceProviderMethod("Run/Verify", "&Check Visualization", 6501, "verify", "Check visualization design", Shortcut.F4, 
         "service.ArenaServiceProvider.IsSimulationStopped")]
      public void VerifyDesignMenuHandler(object sender, EventArgs e)
      {
         try
         {
            bool exit = false;
            bool designValid = false;
            string message = CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.CheckingData");
            CProgress.ShowLabel(message, delegate(CProgress p) 
            {
               if (!EditorWindowsServiceProvider.Instance.ApplyChanges())
               {
                  exit = true;
               }

               CServiceManager.Instance.Parent.Cursor = System.Windows.Forms.Cursors.WaitCursor;
               StatusBarServiceProvider.Instance.BeginBusyStatus(ArenaServiceProvider.BUSY_STATUS_VERIFICATION);

               //+ Clenup and create new engine
               Reset();
               InitSimulationEngine();

               designValid = ValidateProjectDesign(ProjectValidationScope.All, false);
            });

            if (exit)
            {
               return;
            }

            string resultMessage;

            // A valid design still reports its warning count when there is any, using a different
            // message when there are none.
            if (designValid)
            {
               if (ValidationHelper.CounterOfWarnings > 0)
               {
                  resultMessage=string.Format(CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.VisualizationNoErrors"), ValidationHelper.CounterOfWarnings);
               }
               else
               {
                  resultMessage = CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.VisualizationNoErrors2");
               }

               CServiceManager.Instance.Parent.Cursor = System.Windows.Forms.Cursors.Default;
               MessageBox.Show(resultMessage, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
               CServiceManager.Instance.Parent.Cursor = System.Windows.Forms.Cursors.Default;
               MessageBox.Show(string.Format(CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.VisualizationErrors"), ValidationHelper.CounterOfErrors, ValidationHelper.CounterOfWarnings),
                  "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Any error or warning opens the task list with its log items.
            if (ValidationHelper.CounterOfErrors > 0 || ValidationHelper.CounterOfWarnings > 0)
            {
               ValidationHelper.ShowLogItemsInTaskList(true);
            }
         }
         catch (Exception x)
         {
            CServiceManager.Instance.Parent.Cursor = System.Windows.Forms.Cursors.Default;
            CReports.ReportError(x);
         }
         finally
         {
            // The busy status is ended in finally, so the early return on exit also clears it.
            StatusBarServiceProvider.Instance.EndBusyStatus();
         }
      }

      // Already active runs (Pause, EntityStep, Go, FastForward) continue without new preparation.
      // From Stop or EndSimulation everything is rebuilt: Reset, ask to end a model Arena is
      // already running, then InitSimulation validates and configures the engine. Any other mode
      // returns false.
      private bool PrepareSimulationStart()
      {
         switch (GetRunMode())
         {
            case RunMode.Pause :
            case RunMode.EntityStep :
            case RunMode.Go :
            case RunMode.FastForward :
               return true;

            case RunMode.EndSimulation :
            case RunMode.Stop :
               {
                  Reset();
                  if (IsArenaEngine && IsAnyModelRunning)
                  {
                     // check if the Arena project is already running
                     string runningModelMessage = string.Format(CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.RunningModel1") 
                                                                                           + CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.RunningModel2")
                                                                                           + CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.RunningModel3"),
                                                                                           Environment.NewLine, this.Visualization.RunningModel.FullName);
                     // Answering No leaves the other model running and cancels the start.
                     if (CReports.ReportInfo(runningModelMessage, MessageBoxButtons.YesNo) == DialogResult.No)
                     {
                        return false;
                     }

                     this.Visualization.RunningModel.End();

                     //+ wait 10 seconds to terminate the running model
                     try
                     {
                        CServiceManager.Instance.Parent.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                        // Polls every 100 ms: the counter goes from 100 below zero after 101
                        // sleeps, about 10 seconds, before the first prompt; each Retry sets it to
                        // 50, giving about 5 more seconds. The loop reads the cached field, not
                        // the Visualization getter, so no refresh happens while waiting.
                        int n = 100;
                        while (m_visualization.RunningModel != null)
                        {
                           //+ waiting for end of running model
                           System.Threading.Thread.Sleep(100);
                           n--;
                           if ( n < 0 )
                           {
                              if ( CReports.ReportInfo(string.Format(CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.NotResponding1")
                                                                                                                             + CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.NotResponding2")
                                                                                                                             + CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.NotResponding3"),
                                                                                                                             Environment.NewLine), MessageBoxButtons.RetryCancel, MessageBoxIcon.Question) == DialogResult.Retry )
                              {
                                 n = 50;
                              }
                              else
                              {
                                 return false;
                              }
                           }
                        }
                     }
                     finally
                     {
                        CServiceManager.Instance.Parent.Cursor = System.Windows.Forms.Cursors.Default;
                     }
                  }

                  if (InitSimulation())
                  {
                     return true;
                  }
                  
               } break;
         }

         return false;
      }

      // Enabled when nothing is running or while fast-forwarding. PrepareSimulationStart is
      // evaluated on every click, so from a stopped state it resets and validates first; Start is
      // called for a fresh start, or for an engine whose RunMode text is "FastForward".
      [MenuItemServiceProviderMethod("Run/Go", "&Go", 6100, "StartSimulation", "Start Arena simulation", Shortcut.F5, 
         "!service.ArenaServiceProvider.IsSimulationRunning or service.ArenaServiceProvider.IsFastForwardRunning ")]
      public void StartSimulationWithMenuHandler(object sender, EventArgs e)
      {
         try
         {
            bool isSimulationRunning = IsSimulationRunning();
            bool isAnySimStarted = PrepareSimulationStart();
            bool isEngineNotNull = null != Engine; 

            if ((!isSimulationRunning && isAnySimStarted && isEngineNotNull) || (isEngineNotNull && Engine.RunMode.ToString().Equals("FastForward")))
            {
                  Engine.Start();
            }
               
         }
         catch (Exception x)
         {
            CReports.ReportError(x);
         }
      }

      // Enabled while a run is incomplete or the simulation is stopped; a stopped simulation is
      // prepared (reset and validated) before the first step.
      [MenuItemServiceProviderMethod("Run/Step", "S&tep", 6200, "StepSimulation", "Step Arena simulation", Shortcut.None, 
         "!service.ArenaServiceProvider.IsSimulationCompleted OR service.ArenaServiceProvider.IsSimulationStopped")]
      public void StepSimulationWithMenuHandler(object sender, EventArgs e)
      {
         try
         {
            if (IsSimulationCompleted() == false || IsSimulationStopped())
            {
                if (PrepareSimulationStart() && (Engine != null))
                {
                   Engine.Step();
                }
            }
         }
         catch (Exception x)
         {
            CReports.ReportError(x);
         }
      }

      // Same conditions and preparation as Step, ending in FastForward on the engine.
      [MenuItemServiceProviderMethod("Run/FastForward", "&FastForward", 6250, "FastForwardSimulation", "FastForward Arena simulation", Shortcut.None,
         "!service.ArenaServiceProvider.IsSimulationCompleted OR service.ArenaServiceProvider.IsSimulationStopped")]
      public void FastForwardSimulationWithMenuHandler(object sender, EventArgs e)
      {
         try
         {
            if ((IsSimulationCompleted() == false) || (IsSimulationStopped()))
            {
               if (PrepareSimulationStart() && (Engine != null))
               {
                  Engine.FastForward();
               }
            }
         }
         catch (Exception x)
         {
            CReports.ReportError(x);
         }
      }

      // The progress label opened here is closed by the Pause case of Engine_RunModeChanged when
      // the engine reports the mode change.
      [MenuItemServiceProviderMethod("Run/Pause", "&Pause", 6300, "PauseSimulation", "Pause Arena simulation", Shortcut.None, 
         "service.ArenaServiceProvider.IsSimulationRunning AND !service.ArenaServiceProvider.IsSimulationCompleted")]
      public void PauseSimulationWithMenuHandler(object sender, EventArgs e)
      {
         try
         {
            if (IsSimulationRunning() && IsSimulationCompleted()==false && (Engine!=null))
            {
               CProgress.ShowLabel(CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.Pausing"));

               Engine.Pause();
            }
         }
         catch(Exception x)
         {
            CReports.ReportError(x);
         }
      }

      // The flag is set before Stop so repeated End clicks are ignored until the EndSimulation
      // mode arrives, which clears the flag and closes the progress label opened here.
      [MenuItemServiceProviderMethod("Run/End", "&End", 6400, "StopSimulation", "End Arena simulation", Shortcut.AltF5, 
         "!service.ArenaServiceProvider.IsSimulationStopped ")]
      public void StopSimulationWithMenuHandler(object sender, EventArgs e)
      {
         try
         {
            if (m_engineStopInProgress == false && IsSimulationStopped() == false  && (Engine != null))
            {
               m_engineStopInProgress = true;
               CProgress.ShowLabel(CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.Ending"));

               Engine.Stop();
            }
         }
         catch(Exception x)
         {
            CReports.ReportError(x);
         }
      }

      // Disposes the engine through the Engine setter without calling Stop; the document-closing
      // state rule uses it.
      public void KillSimulatioOnClosing()
      {
         Engine = null;
      }

      #endregion

      #region Arena Animation
      // Backs the checked state of the Enable Arena Animation menu item.
      public bool IsArenaAnimationEnabled()
      {
         BCVisualization visualization = (BCVisualization)m_dasp.DocumentPort.DocumentRoot;

         return visualization.Data.EnableArenaAnimation;
      }

      // Enabled only while stopped. Toggles the document flag, marks the document dirty and
      // publishes a state tagged with EnableArenaAnimationProperty without ignoring this sender,
      // so this service's own subscription can push the new value to an existing engine.
      [MenuItemServiceProviderMethod("Run/EnableArenaAnimation", "Enable Arena &Animation", 6500, null, "Enable Arena Animation", Shortcut.None, 
         "service.ArenaServiceProvider.IsSimulationStopped",
         null, "service.ArenaServiceProvider.IsArenaAnimationEnabled"),
      MenuItemSeparator("Run", 6499)]
      public void EnableArenaAnimation(object sender, System.EventArgs e)
      {
         BCVisualization visualization = (BCVisualization)m_dasp.DocumentPort.DocumentRoot;

         visualization.Data.EnableArenaAnimation = !visualization.Data.EnableArenaAnimation;
         m_dasp.DocumentPort.SetDocumentDirty();

         DataAccess_ObjectModified state=new DataAccess_ObjectModified(visualization, ELDENIA.ADK.UI.ModificationType.ValueModification);
         state.ChangedProperty = EnableArenaAnimationProperty;
         m_stateService.SetState(state);
      }
      #endregion

      /// <summary>
      /// Obtains list of simulation objects by object type
      /// </summary>
      /// <param name="objectType">Arena object type</param>
      /// <returns>List of siman object names</returns>
      public List<string> GetSimanObjectNameList(SimanObjectSpace objectType)
      {
         // Returns null in playback and after a failure, and an empty list when no visualization
         // is bound; the first failure in the process is reported, later ones only return null
         // because the flag is shared by all readers.
         List<string> returnValue = null;
         if (!Root.Data.Playback)
         {
            try
            {
               returnValue = new List<string>();
               VisualizationObject visualization = this.Visualization;
               if (visualization != null)
               {
                  returnValue.AddRange(visualization.GetSimanObjects((int)objectType));
               }
            }
            catch (Exception x)
            {
               if (!reportedOnceFlag)
               {
                  string message = CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.FailedToGetData");
                  // The resource message may contain a literal backslash-r-backslash-n sequence,
                  // which is turned into a real line break before the object type is inserted.
                  CReports.ReportError(new Exception(string.Format(message.Replace("\\r\\n", "\r\n"), objectType.ToString()), x));
                  reportedOnceFlag = true;
               }
               returnValue = null;
            }
         }

         return returnValue;
      }

      /// <summary>
      /// Checks the arena application instance is ready to run DOE (Design of Experiments)
      /// </summary>
      /// <returns>True if the arena application instance is ready</returns>
      public bool ModelReferenceCheck()
      {
         // Reading Model may refresh the binding and prompt for a project; a null result is
         // reported to the user and returns false.
         if (Model == null)
         {
            CReports.ReportInfo(CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.OperationFailed"),
               System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            return false;
         }
         else
         {
            return true;
         }
      }

      /// <summary>
      /// Gets all expression symbols used by ARENA for static type check in expression editors
      /// </summary>
      public ExpressionSymbols GetExpressionSymbols()
      {
         // In playback only static symbols are loaded, once, and only when a model is bound; if
         // the model check fails the cache stays null and the next call tries again. A static-data
         // failure throws after the status and cursor have been restored.
         if (Root.Data.Playback)
         {
            if (m_ExpressionSymbols == null)
            {
               try
               {
                  StatusBarServiceProvider.Instance.StatusPanel.Text = "Working...";
                  CServiceManager.Instance.Parent.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                  if (ModelReferenceCheck())
                  {
                     m_ExpressionSymbols = new ExpressionSymbols();
                     if (!m_ExpressionSymbols.LoadStaticData())
                     {
                        throw new Exception("Initialization of ARENA expression symbols failed:  loading of static data failed");
                     }
                  }
               }
               finally
               {
                  StatusBarServiceProvider.Instance.ResetStatus();
                  CServiceManager.Instance.Parent.Cursor = Cursors.Default;
               }
            }
         }
         else
         {
            // Outside playback the model's last-modified time decides freshness; without a model
            // the cached stamp is used, so no reload happens.
            DateTime modelTimeStamp = (Model != null) ? Model.LastModifiedDateTime : m_ExpressionSymbolsTimeStamp;
            if (m_ExpressionSymbols == null)
            {
               // Errors are collected and rethrown as one exception only after the status panel
               // and cursor are restored; the stamp is recorded only when static data loaded.
               string exceptionMsg = null;
               try
               {
                  StatusBarServiceProvider.Instance.StatusPanel.Text = "Working...";
                  CServiceManager.Instance.Parent.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                  m_ExpressionSymbols = new ExpressionSymbols();
                  if (m_ExpressionSymbols.LoadStaticData())
                  {
                     m_ExpressionSymbols.GetUserDefinedModules();
                     m_ExpressionSymbols.GetUserDefinedElements();
                     m_ExpressionSymbolsTimeStamp = modelTimeStamp;
                  }
                  else
                  {
                     exceptionMsg = " loading of static data failed";
                  }
               }
               catch (Exception x)
               {
                  exceptionMsg = x.Message;
               }
               finally
               {
                  StatusBarServiceProvider.Instance.ResetStatus();
                  CServiceManager.Instance.Parent.Cursor = System.Windows.Forms.Cursors.Default;
               }
               if (exceptionMsg != null)
               {
                  throw new Exception("Initialization of ARENA expression symbols failed: " + exceptionMsg);
               }
            }
            else
            {
               // An existing cache is reloaded in place when the model changed since it was built,
               // then restamped.
               if (m_ExpressionSymbolsTimeStamp != modelTimeStamp)
               {
                  try
                  {
                     StatusBarServiceProvider.Instance.StatusPanel.Text = "Working...";
                     CServiceManager.Instance.Parent.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                     m_ExpressionSymbols.ReloadSymbols();
                  }
                  finally
                  {
                     StatusBarServiceProvider.Instance.ResetStatus();
                     CServiceManager.Instance.Parent.Cursor = System.Windows.Forms.Cursors.Default;
                  }
                  m_ExpressionSymbolsTimeStamp = modelTimeStamp;
               }
            }
         }

         return m_ExpressionSymbols;
      }

      #region SIMAN objects readers interface

      /// <summary>
      /// Obtains list of siman objects by object type
      /// </summary>
      /// <param name="objectType">Arena object type</param>
      /// <returns>List of siman objects collections</returns>
      [Obsolete("Slow, not optimized method for reading siman objects.")]
      public List<ISimanObject> GetSimanObjectsList(SimanObjectSpace objectType)
      {
         // Reads each object by type and position, skipping null entries; same playback, empty and
         // failure results as GetSimanObjectNameList.
         List<ISimanObject> returnValue = null;
         if (!Root.Data.Playback)
         {
            try
            {
               returnValue = new List<ISimanObject>();
               VisualizationObject visualization = this.Visualization;
               if (visualization != null)
               {
                  int count = visualization.SimanObjects.Count((int)objectType);
                  if (count > 0)
                  {
                     for (int i = 0; i < count; i++)
                     {
                        ISimanObject simanObj = visualization.SimanObjects[(int)objectType, i];
                        if (simanObj != null)
                        {
                           returnValue.Add(simanObj);
                        }
                     }
                  }
               }
            }
            catch (Exception x)
            {
               if (!reportedOnceFlag)
               {
                  string message = CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.FailedToGetData");
                  CReports.ReportError(new Exception(string.Format(message.Replace("\\r\\n", "\r\n"), objectType.ToString()), x));
                  reportedOnceFlag = true;
               }
               returnValue = null;
            }
         }
         return returnValue;
      }

      /// <summary>
      /// Returns a list of string arrays that are containing object identifiers.
      /// </summary>
      public List<string[]> GetSimanObjectsID(SimanObjectSpace objectType)
      {
         // Wraps each identifier in a one-element array so the result has the same row shape as
         // the property readers. Unlike the other readers it never returns null: playback gives an
         // empty list and a failure returns the rows collected so far.
         List<string[]> idRows = new List<string[]>();
         string[] idRow = null;

         if (!Root.Data.Playback)
         {
            try
            {
               VisualizationObject visualization = this.Visualization;
               if (visualization != null)
               {
                  string[] objectIds = visualization.GetSimanObjects((int)objectType);
                  foreach (string id in objectIds)
                  {
                     idRow = new string[1];
                     idRow[0] = id;
                     idRows.Add(idRow);
                  }
               }
            }
            catch (Exception x)
            {
               if (!reportedOnceFlag)
               {
                  string message = CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.FailedToGetData");
                  CReports.ReportError(new Exception(string.Format(message.Replace("\\r\\n", "\r\n"), objectType.ToString()), x));
                  reportedOnceFlag = true;
               }
            }
         }
         return idRows;
      }

      /// <summary>
      /// Obtains list of siman objects by specified properties
      /// </summary>
      /// <param name="objectType">Object type</param>
      /// <param name="propertyNames">Properties list</param>
      /// <returns>List of objects' properties arrays</returns>
      public List<string[]> GetSimanObjectsList(SimanObjectSpace objectType, params string[] propertyNames)
      {
         // The engine returns an object array whose elements are string arrays of the requested
         // property values per object; an unexpected shape throws and is handled like any other
         // failure.
         List<string[]> returnValue = null;
         if (!Root.Data.Playback)
         {
            try
            {
               returnValue = new List<string[]>();
               VisualizationObject visualization = this.Visualization;
               if (visualization != null)
               {
                  object[] props = (object[])visualization.GetSimanObjectsByNames((int)objectType, propertyNames);

                  foreach (string[] simanObj in props)
                  {
                     returnValue.Add(simanObj);
                  }
               }
            }
            catch (Exception x)
            {
               if (!reportedOnceFlag)
               {
                  string message = CServiceManager.Instance.ApplicationResourceReader.GetString(string.Empty, "ArenaServiceProvider.FailedToGetData");
                  CReports.ReportError(new Exception(string.Format(message.Replace("\\r\\n", "\r\n"), objectType.ToString()), x));
                  reportedOnceFlag = true;
               }
               returnValue = null;
            }
         }
         return returnValue;
      }

      /// <summary>
      /// Obtains list of siman objects by specified properties
      /// </summary>
      /// <param name="listNames">List of properties per SIMAN object type</param>
      /// <returns>List of lists of properties arrays</returns>
      public List<List<string[]>> GetSimanObjectsList(object[] listNames)
      {
         // Each outer element corresponds to one entry of listNames and becomes its own list of
         // property rows.
         List<List<string[]>> returnValue = null;
         if (!Root.Data.Playback)
         {
            try
            {
               returnValue = new List<List<string[]>>();
               VisualizationObject visualization = this.Visualization;
               if (visualization != null)
               {
                  foreach (object[] outer in (object[])visualization.GetAllSimanObjects(listNames))
                  {
                     List<string[]> innerList = new List<string[]>();
                     foreach (string[] inner in outer)
                     {
                        innerList.Add(inner);
                     }
                     returnValue.Add(innerList);
                  }
               }
            }
            catch (Exception x)
            {
               if (!reportedOnceFlag)
               {
                  CReports.ReportError(new Exception("Failed to obtain SIMAN data from Arena application instance." + 
                     "\r\n\r\nPlease verify if Arena application is opened and related simulation project is loaded. ", x));
                  reportedOnceFlag = true;
               }
               returnValue = null;
            }
         }
         return returnValue;
      }

      #endregion

      #region INavigationService Members

      // The class name identifies this service in navigation segments created by
      // CreateNavigationInfo.
      public string ID
      {
         get { return typeof(ArenaServiceProvider).Name; }
      }

      public INavigationService ParentService
      {
         get { return NavigationServiceProvider.Instance; }
      }

      public NavigationServicePriority Priority
      {
         get { return NavigationServicePriority.Custom; }
      }

      // Handles only the "Arena" area and only for an ArenaEngine, activating the Arena
      // application; the attribute is checked with Contains before it is indexed.
      public bool NavigateObject(NavigationInfo navigationInfo)
      {
         if (navigationInfo.NavigationPath.NavigationAttributes.Contains(NavigationAttributeType.Area) &&
            (navigationInfo.NavigationPath.NavigationAttributes[NavigationAttributeType.Area].Value == "Arena") &&
            (m_engine is ArenaEngine))
         {
            ((ArenaEngine)m_engine).ArenaObject.Activate();
            return true;
         }
         return false;
      }

      // Only the string "Arena" gets navigation info, with a rule to throw on failure; any other
      // target returns null.
      public NavigationInfo CreateNavigationInfo(object targetObject)
      {
         if ((targetObject is string) && ((string)targetObject == "Arena"))
         {
            NavigationSegment ns = new NavigationSegment(ID,
               new NavigationAttribute[] { new NavigationAttribute(NavigationAttributeType.Area, "Arena") });

            return new NavigationInfo(ns, NavigationFailureRule.ThrowException);
         }
         return null;
      }

      #endregion
      
      #region StateRules

      // Runs on DataAccess_DocumentOpened states at priority 5 and acts only when the state
      // carries false.
      [StateRule("DataAccess_DocumentOpened", 5)]
      class DocumentOpenedStateRule : StateRuleBase
      {
         public DocumentOpenedStateRule(string packageId, int priority)
            : base(packageId, priority)
         {
         }

         /// <summary>
         /// When a run is neither stopped nor already stopping, a completed run is disposed
         /// silently and an incomplete one only after the user confirms; declining returns Abort to
         /// cancel the state change. Exceptions are reported and the rule continues.
         /// </summary>
         public override RuleResult Apply(ref StateBase newState)
         {
            RuleResult returnValue = RuleResult.Continue;
            try
            {
               DataAccess_DocumentOpened state = newState as DataAccess_DocumentOpened;
               if (state != null && !state.Value)
               {
                  ArenaServiceProvider sp = ArenaServiceProvider.Instance;
                  if (!sp.IsSimulationStopped() && !sp.IsSimulationStopInProgress)
                  {
                     if (sp.IsSimulationCompleted() ||
                         CReports.ReportInfo("Do you wish to end the simulation model run and close this project?", MessageBoxButtons.YesNo, MessageBoxIcon.Question)==DialogResult.Yes)
                     {
                        sp.KillSimulatioOnClosing();
                     }
                     else
                     {
                        returnValue=RuleResult.Abort;
                     }
                  }
               }
            }
            catch (Exception x)
            {
               CReports.ReportError(x);    
            }

            return returnValue;
         }
      }

      #endregion

      // Shared by every SIMAN reader in the process so at most one data-failure message is shown;
      // nothing here sets it back to false.
      private static bool reportedOnceFlag = false;
   }
}
