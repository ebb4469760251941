// Stand-in for the simulation engines (ELDENIA.Arena.SimanDataProvider): SimulationEngine runs a model file of the
// stand-in's own format (ModelFile.cs) on a clock of simulated time, ArenaEngine a model open in the simulation
// application (ArenaObject), SimanPBFInterpreter a playback file of the same format. No simulation is rebuilt: the
// status expressions take the values that the model file gives for each simulated time.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ELDENIA.Arena.SimanDataProvider
{
    /// <summary>
    /// Runs a model: Start and FastForward move the clock by Properties.TimeUnitsPerFrame on a WinForms timer, Step
    /// moves it once; at each step every status expression of the run is evaluated again. A replication ends at the
    /// model's run length; after the last one the run is complete and waits for Stop.
    /// </summary>
    public abstract class SimulationEngine : IDisposable
    {
        /// <summary>Milliseconds between two steps in Go and in FastForward.</summary>
        private const int GoInterval = 50;
        private const int FastForwardInterval = 1;

        private readonly EngineProperties m_properties = new EngineProperties();
        private readonly RuntimeState m_state = new RuntimeState();
        private readonly Timer m_timer = new Timer();
        private RunMode m_runMode = RunMode.EndSimulation;
        private ModelFile m_model;
        private double m_time;
        private bool m_completed;

        internal SimulationEngine()
        {
            m_timer.Tick += new EventHandler(Timer_Tick);
        }

        public event Action<SimulationEngine, RunReplication> RunReplicationChanged;
        public event EventHandler RunModeChanged;

        public EngineProperties Properties
        {
            get { return m_properties; }
        }

        public RuntimeState State
        {
            get { return m_state; }
        }

        public RunMode RunMode
        {
            get { return m_runMode; }
        }

        /// <summary>The model file of a run that begins now.</summary>
        internal abstract ModelFile ReadModel();

        /// <summary>The status expressions that a run of the model reports.</summary>
        internal abstract IEnumerable<string> GetStatusExpressions(ModelFile model);

        internal virtual void OnRunBegun()
        {
        }

        internal virtual void OnRunEnded()
        {
        }

        /// <summary>The model file could not be read when a run was to begin.</summary>
        internal virtual void OnRunFailed(Exception x)
        {
            throw new InvalidOperationException("The simulation model cannot be run: " + x.Message, x);
        }

        public void Start()
        {
            Run(RunMode.Go, GoInterval);
        }

        public void FastForward()
        {
            Run(RunMode.FastForward, FastForwardInterval);
        }

        public void Step()
        {
            if (BeginRun())
            {
                m_timer.Stop();
                SetRunMode(RunMode.EntityStep);
                Advance();
            }
        }

        public void Pause()
        {
            if (m_model != null)
            {
                m_timer.Stop();
                SetRunMode(RunMode.Pause);
            }
        }

        /// <summary>Ends the run (the state keeps its last values) and reports EndSimulation.</summary>
        public void Stop()
        {
            m_timer.Stop();
            if (m_model != null)
            {
                m_model = null;
                OnRunEnded();
                m_state.OnSystemCleared();
            }
            SetRunMode(RunMode.EndSimulation);
        }

        /// <summary>Ends a run in progress before the engine's owner lets it go.</summary>
        public void Close()
        {
            Stop();
        }

        public void Dispose()
        {
            Stop();
            m_timer.Dispose();
        }

        private void Run(RunMode mode, int interval)
        {
            if (BeginRun())
            {
                SetRunMode(mode);
                m_timer.Interval = interval;
                m_timer.Start();
            }
        }

        /// <summary>
        /// Begins a run unless one is under way; false when the run under way is complete or none could begin.
        /// A run begins in Go, the mode in which the program switches its dashboards live, and reports Started, then
        /// SystemRestarted (the system starts at time 0), before the first values, so that the dashboards are bound to
        /// the status expressions and have set up their drawing when these arrive.
        /// </summary>
        private bool BeginRun()
        {
            if (m_model != null)
            {
                return !m_completed;
            }

            List<string> expressions = new List<string>();
            ModelFile model;
            try
            {
                model = ReadModel();
                m_properties.NumberOfReplications = model.Replications;
                m_properties.BaseTimeUnits = model.BaseTimeUnits;
                m_state.DateTimeOffset = model.StartDate ?? DateTime.Today;
                expressions.AddRange(GetStatusExpressions(model));
            }
            catch (Exception x)
            {
                OnRunFailed(x);
                return false;
            }

            m_state.StatusExpressions.Clear();
            for (int i = 0; i < expressions.Count; i++)
            {
                m_state.StatusExpressions.Add(new StatusExprTableKey(StatusExprTableKey.DashboardObjId, i),
                   new StatusExpression(expressions[i], Formula.TryParse(expressions[i], model)));
            }

            m_model = model;
            m_completed = false;
            m_time = 0.0;
            m_state.Replication = 1;
            OnRunBegun();

            SetRunMode(RunMode.Go);
            OnRunReplicationChanged(RunReplication.Started);
            m_state.OnSystemRestarted();
            UpdateValues();
            CheckCompleted();
            return !m_completed;
        }

        /// <summary>One step: the clock moves on (up to the run length), or the next replication begins at 0.</summary>
        private void Advance()
        {
            double runLength = m_model.RunLength;
            if (m_time < runLength)
            {
                double oldTime = m_time;
                m_time = Math.Min(m_time + m_properties.TimeUnitsPerFrame, runLength);
                m_state.OnTimeEvent(m_time, oldTime);
            }
            else
            {
                m_time = 0.0;
                m_state.Replication++;
                m_state.OnReplicationChanged();
            }
            UpdateValues();
            CheckCompleted();
        }

        private void UpdateValues()
        {
            foreach (StatusExpression expression in m_state.StatusExpressions.Values)
            {
                expression.Update(m_time);
            }
        }

        /// <summary>At the end of the last replication the clock stops and EndReplication is reported.</summary>
        private void CheckCompleted()
        {
            if (m_time >= m_model.RunLength && m_state.Replication >= m_properties.NumberOfReplications)
            {
                m_completed = true;
                m_timer.Stop();
                OnRunReplicationChanged(RunReplication.EndReplication);
            }
        }

        private void SetRunMode(RunMode mode)
        {
            if (m_runMode != mode)
            {
                m_runMode = mode;
                if (RunModeChanged != null)
                {
                    RunModeChanged(this, EventArgs.Empty);
                }
            }
        }

        private void OnRunReplicationChanged(RunReplication state)
        {
            if (RunReplicationChanged != null)
            {
                RunReplicationChanged(this, state);
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            Advance();
        }
    }

    /// <summary>
    /// The engine of the simulation application, running one of its models with the status expressions
    /// registered through the model's VisualizationObject.
    /// </summary>
    public class ArenaEngine : SimulationEngine
    {
        private readonly ArenaObject m_arenaObject;
        private readonly Model m_model;

        public ArenaEngine(ArenaObject app, IModel model, bool enableAnimation)
        {
            m_arenaObject = app;
            m_model = (Model)model;
            Properties.EnableAnimation = enableAnimation;
        }

        public event ArenaStatusEventHandler StatusChanged;

        public ArenaObject ArenaObject
        {
            get { return m_arenaObject; }
        }

        internal override ModelFile ReadModel()
        {
            return m_model.Definition;
        }

        internal override IEnumerable<string> GetStatusExpressions(ModelFile model)
        {
            return (m_model.Visualization != null) ? m_model.Visualization.RegisteredStatusExpressions : new List<string>();
        }

        internal override void OnRunBegun()
        {
            m_model.RunningEngine = this;
        }

        internal override void OnRunEnded()
        {
            m_model.RunningEngine = null;
        }

        /// <summary>The application reports a model it cannot run as an engine stopped with an error.</summary>
        internal override void OnRunFailed(Exception x)
        {
            if (StatusChanged != null)
            {
                StatusChanged(this, new ArenaStatusEventArgs(StatusType.EngineStoppedWithError));
            }
            else
            {
                base.OnRunFailed(x);
            }
        }
    }

    /// <summary>
    /// Plays back a recorded run: a file of the model file format whose StatusExpression elements are the
    /// recorded status expressions.
    /// </summary>
    public class SimanPBFInterpreter : SimulationEngine
    {
        private readonly string m_path;

        public SimanPBFInterpreter(string pbfPath)
        {
            m_path = pbfPath;
        }

        internal override ModelFile ReadModel()
        {
            return ModelFile.Load(m_path);
        }

        internal override IEnumerable<string> GetStatusExpressions(ModelFile model)
        {
            return model.GetRecordedStatusExpressions();
        }
    }
}
