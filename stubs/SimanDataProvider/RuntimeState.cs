// Stand-in for the simulation engine's run-time types (ELDENIA.Arena.SimanDataProvider): run modes, the run-time
// state with its status expressions, the engine settings and the event arguments, as the program uses them.
using System;
using System.Collections.Generic;

namespace ELDENIA.Arena.SimanDataProvider
{
    /// <summary>
    /// What an engine is doing.
    /// </summary>
    public enum RunMode
    {
        Stop,
        Go,
        FastForward,
        Pause,
        EntityStep,
        Running,
        EndSimulation
    }

    /// <summary>
    /// Marks of a run: its beginning and the end of its last replication.
    /// </summary>
    public enum RunReplication
    {
        Started,
        EndReplication
    }

    /// <summary>
    /// Whether a model is being run.
    /// </summary>
    public enum smStateType
    {
        Stopped,
        Running
    }

    /// <summary>
    /// Status reports of the simulation application's engine.
    /// </summary>
    public enum StatusType
    {
        EngineStoppedWithError
    }

    /// <summary>
    /// The unit of simulated time.
    /// </summary>
    public enum EngineTimeUnits
    {
        Seconds,
        Minutes,
        Hours,
        Days
    }

    /// <summary>
    /// The clock moved from OldTime to Time.
    /// </summary>
    public class TimeEventArgs : EventArgs
    {
        private readonly double m_time;
        private readonly double m_oldTime;

        public TimeEventArgs(double time, double oldTime)
        {
            m_time = time;
            m_oldTime = oldTime;
        }

        public double Time
        {
            get { return m_time; }
        }

        public double OldTime
        {
            get { return m_oldTime; }
        }
    }

    public delegate void TimeEventHandler(object sender, TimeEventArgs e);

    /// <summary>
    /// A status expression took a new value; OldValue is the one before.
    /// </summary>
    public class ValueEventArgs : EventArgs
    {
        private readonly object m_oldValue;

        internal ValueEventArgs(object oldValue)
        {
            m_oldValue = oldValue;
        }

        public object OldValue
        {
            get { return m_oldValue; }
        }
    }

    /// <summary>
    /// A status report of the simulation application's engine.
    /// </summary>
    public class ArenaStatusEventArgs : EventArgs
    {
        private readonly StatusType m_status;

        internal ArenaStatusEventArgs(StatusType status)
        {
            m_status = status;
        }

        public StatusType Status
        {
            get { return m_status; }
        }
    }

    public delegate void ArenaStatusEventHandler(object sender, ArenaStatusEventArgs e);

    /// <summary>
    /// Key of a status expression in RuntimeState.StatusExpressions: ObjId tells who registered it (-240: the
    /// dashboards, through VisualizationObject.StatusExpressions), the position keeps keys apart.
    /// </summary>
    public struct StatusExprTableKey
    {
        /// <summary>ObjId of the expressions registered for the dashboards.</summary>
        internal const int DashboardObjId = -240;

        private readonly int m_objId;
        private readonly int m_position;

        internal StatusExprTableKey(int objId, int position)
        {
            m_objId = objId;
            m_position = position;
        }

        public int ObjId
        {
            get { return m_objId; }
        }

        public override bool Equals(object obj)
        {
            return (obj is StatusExprTableKey) && ((StatusExprTableKey)obj).m_objId == m_objId && ((StatusExprTableKey)obj).m_position == m_position;
        }

        public override int GetHashCode()
        {
            return m_objId ^ m_position;
        }
    }

    /// <summary>
    /// An expression the engine evaluates at each step of a run; ValueChanged tells of each new value.
    /// </summary>
    public class StatusExpression
    {
        private readonly string m_expression;
        private readonly Func<double, double> m_formula;
        private object m_value;
        private double m_tnow;

        /// <summary>formula: the expression's value at a simulated time; null when the model cannot evaluate it
        /// (its value then stays null).</summary>
        internal StatusExpression(string expression, Func<double, double> formula)
        {
            m_expression = expression;
            m_formula = formula;
        }

        public event EventHandler<ValueEventArgs> ValueChanged;

        public string Expression
        {
            get { return m_expression; }
        }

        /// <summary>The value at TNow (a double), or null before the run or when the model cannot evaluate it.</summary>
        public object Value
        {
            get { return m_value; }
        }

        /// <summary>The simulated time of the last evaluation.</summary>
        public double TNow
        {
            get { return m_tnow; }
        }

        /// <summary>Evaluates the expression at simulated time; ValueChanged is raised when the value differs.</summary>
        internal void Update(double time)
        {
            if (m_formula != null)
            {
                double value = m_formula(time);
                object oldValue = m_value;
                m_tnow = time;
                if (!(oldValue is double) || (double)oldValue != value)
                {
                    m_value = value;
                    if (ValueChanged != null)
                    {
                        ValueChanged(this, new ValueEventArgs(oldValue));
                    }
                }
            }
        }
    }

    /// <summary>
    /// The state of an engine's run: replication, calendar time of time 0, status expressions, and the events of
    /// the clock.
    /// </summary>
    public class RuntimeState
    {
        private readonly Dictionary<StatusExprTableKey, StatusExpression> m_statusExpressions = new Dictionary<StatusExprTableKey, StatusExpression>();
        private int m_replication;
        private DateTime m_dateTimeOffset;

        public event TimeEventHandler TimeEvent;
        public event EventHandler ReplicationChanged;
        public event EventHandler SystemCleared;
        public event EventHandler SystemRestarted;

        /// <summary>The status expressions of the run, set up when it begins.</summary>
        public IDictionary<StatusExprTableKey, StatusExpression> StatusExpressions
        {
            get { return m_statusExpressions; }
        }

        /// <summary>The replication under way, from 1; 0 before the first run.</summary>
        public int Replication
        {
            get { return m_replication; }
            internal set { m_replication = value; }
        }

        /// <summary>The calendar date and time of simulated time 0.</summary>
        public DateTime DateTimeOffset
        {
            get { return m_dateTimeOffset; }
            internal set { m_dateTimeOffset = value; }
        }

        internal void OnTimeEvent(double time, double oldTime)
        {
            if (TimeEvent != null)
            {
                TimeEvent(this, new TimeEventArgs(time, oldTime));
            }
        }

        internal void OnReplicationChanged()
        {
            Raise(ReplicationChanged);
        }

        internal void OnSystemCleared()
        {
            Raise(SystemCleared);
        }

        internal void OnSystemRestarted()
        {
            Raise(SystemRestarted);
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// An engine's settings: speed, animation, and what the model file says of replications and time units.
    /// </summary>
    public class EngineProperties
    {
        private double m_timeUnitsPerFrame = 1.0;
        private bool m_enableAnimation;
        private int m_numberOfReplications = 1;
        private EngineTimeUnits m_baseTimeUnits = ModelFile.DefaultTimeUnits;

        public event EventHandler TimeUnitsPerFrameChanged;

        /// <summary>Simulated time per step of the clock.</summary>
        public double TimeUnitsPerFrame
        {
            get { return m_timeUnitsPerFrame; }
            set
            {
                if (m_timeUnitsPerFrame != value)
                {
                    m_timeUnitsPerFrame = value;
                    if (TimeUnitsPerFrameChanged != null)
                    {
                        TimeUnitsPerFrameChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>Whether the simulation application animates its model while it runs (it has no window here).</summary>
        public bool EnableAnimation
        {
            get { return m_enableAnimation; }
            set { m_enableAnimation = value; }
        }

        public int NumberOfReplications
        {
            get { return m_numberOfReplications; }
            internal set { m_numberOfReplications = value; }
        }

        public EngineTimeUnits BaseTimeUnits
        {
            get { return m_baseTimeUnits; }
            internal set { m_baseTimeUnits = value; }
        }
    }
}
