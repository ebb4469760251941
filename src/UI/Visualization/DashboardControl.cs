/*
 * Binds a set of named Expressions to live simulation status expressions and re-raises their value
 * changes as ExpressionValueChanged events. InitSimulation links each matching runtime status
 * expression to the Expression with the same expression text. It then subscribes to that
 * expression's value changes and to the runtime state's replication and restart events. Each
 * change is copied into the Expression and reported with the simulation time and the previous
 * value. FinishSimulation, called with the same state, undoes every subscription and link.
 * Validate fills the set through the LoadExpressions hook and registers it with ValidationHelper.
 */
using System;
using System.Collections.Generic;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Logging;

namespace ELDENIA.Arena.UI.Visualization
{
    public class DashboardControl : LayoutControl
    {
        #region Expressions

        private List<ELDENIA.Arena.SimanDataProvider.StatusExpression> m_RuntimeExpressions;
        private Expressions m_expressions;

        protected DashboardControl()
            : base()
        {
            m_RuntimeExpressions = new List<ELDENIA.Arena.SimanDataProvider.StatusExpression>();
            m_expressions = new Expressions();
        }

        public Expressions Expressions
        {
            get
            {
                return m_expressions;
            }
        }

        /// <summary>
        /// Hook for derived controls to fill Expressions. Validate calls it on every validation,
        /// before registering.
        /// </summary>
        protected virtual void LoadExpressions() { }

        /// <summary>
        /// Fills the expression set through the hook, then hands its Siman form to
        /// ValidationHelper; the result is true.
        /// </summary>
        public bool Validate(ref List<TaskListItemBase> items)
        {
            bool ret = true;

            LoadExpressions();
            ValidationHelper.RegisterStatusExpressions(Expressions.GetSimanExpressions());

            return ret;
        }

        #endregion

        #region Simulation

        ELDENIA.Arena.SimanDataProvider.RuntimeState m_runtimeState;

        protected ELDENIA.Arena.SimanDataProvider.RuntimeState State
        {
            get { return m_runtimeState; }
        }

        public virtual void InitSimulation(ELDENIA.Arena.SimanDataProvider.RuntimeState state)
        {
            m_runtimeState = state;

            // Only entries whose key ObjId is -240 are bound. The lookup uses the runtime entry's
            // expression text. An Expression that already has a RuntimeExpression is skipped, so
            // with duplicate texts the first entry in enumeration order wins and only that one
            // gets the change handler.
            foreach (KeyValuePair<ELDENIA.Arena.SimanDataProvider.StatusExprTableKey, ELDENIA.Arena.SimanDataProvider.StatusExpression> sePair in state.StatusExpressions)
            {
                if (sePair.Key.ObjId == -240)
                {
                    Expression expression = Expressions[sePair.Value.Expression];
                    if ((expression != null) && (expression.RuntimeExpression == null))
                    {
                        expression.RuntimeExpression = sePair.Value;
                        sePair.Value.ValueChanged += DashboardControl_StatusExpressionValueChanged;
                    }
                }
            }

            // These handlers are removed only by FinishSimulation; a second InitSimulation without
            // it subscribes them again, so each event is handled twice.
            state.ReplicationChanged += new EventHandler(state_ReplicationChanged);
            state.SystemRestarted += new EventHandler(state_SystemRestarted);
        }

        private void DashboardControl_StatusExpressionValueChanged(object sender, ELDENIA.Arena.SimanDataProvider.ValueEventArgs e)
        {
            ELDENIA.Arena.SimanDataProvider.StatusExpression se = (ELDENIA.Arena.SimanDataProvider.StatusExpression)sender;
            SetExpressionValue(se, e.OldValue);
        }

        /// <summary>
        /// Copies the runtime value into the Expression with the same text and raises the event
        /// only when the stored value differs. Unlike InitSimulation there is no null check, so the
        /// text must name an existing Expression.
        /// </summary>
        protected void SetExpressionValue(ELDENIA.Arena.SimanDataProvider.StatusExpression expr, object oldValue)
        {
            Expression expression = Expressions[expr.Expression];
            if (expression.Value != (object)expr.Value)
            {
                expression.Value = expr.Value;
                this.OnExpressionValueChanged(new ExpressionEventArgs(expression, expr.TNow, oldValue));
            }
        }

        /// <summary>
        /// Overrides should call the base method, or subscribers to ExpressionValueChanged stop
        /// being notified.
        /// </summary>
        protected virtual void OnExpressionValueChanged(ExpressionEventArgs args)
        {
            if (ExpressionValueChanged != null)
                ExpressionValueChanged(this, args);
        }

        void state_ReplicationChanged(object sender, EventArgs e)
        {
            this.OnReplicationChanged();
        }

        void state_SystemRestarted(object sender, EventArgs e)
        {
            this.OnSystemRestarted();
        }

        public event ExpressionEventHandler ExpressionValueChanged;

        /// <summary>
        /// Must be given the same state passed to InitSimulation so the handlers detach.
        /// RuntimeExpression links are cleared, so a later InitSimulation rebinds them.
        /// </summary>
        public virtual void FinishSimulation(ELDENIA.Arena.SimanDataProvider.RuntimeState state)
        {
            state.ReplicationChanged -= state_ReplicationChanged;
            state.SystemRestarted -= state_SystemRestarted;
            if (m_expressions != null)
            {
                foreach (Expression exp in m_expressions)
                {
                    if (exp.RuntimeExpression != null)
                    {
                        exp.RuntimeExpression.ValueChanged -= DashboardControl_StatusExpressionValueChanged;
                        exp.RuntimeExpression = null;
                    }
                }
            }
            m_runtimeState = null;
        }

        /// <summary>
        /// On a new replication, each bound Expression takes the current runtime value directly.
        /// This bypasses SetExpressionValue, so no ExpressionValueChanged is raised here.
        /// </summary>
        protected virtual void OnReplicationChanged()
        {
            foreach (Expression exp in Expressions)
            {
                if (exp.RuntimeExpression != null)
                {
                    exp.Value = exp.RuntimeExpression.Value;
                }
            }
        }

        /// <summary>
        /// Empty hook that derived dashboards override to react to a restart.
        /// </summary>
        protected virtual void OnSystemRestarted()
        {
        }

        #endregion
    }
}
