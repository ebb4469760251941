// Stand-in for the host framework's state service (ELDENIA.ADK.UI.Services.CStateServiceProvider): publishes
// states to subscribers, runs the plug-in's state rules before and its post rules after a state is set.
using System;
using System.Collections.Generic;
using System.Threading;
using ELDENIA.ADK.UI.States;

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>Keeps the last state of each type, its subscribers and the state rules.</summary>
    public class CStateServiceProvider
    {
        private static CStateServiceProvider s_instance;

        private readonly Dictionary<Type, StateBase> m_states = new Dictionary<Type, StateBase>();
        private readonly Dictionary<Type, List<Subscription>> m_subscriptions = new Dictionary<Type, List<Subscription>>();
        private readonly List<RuleEntry> m_rules = new List<RuleEntry>();
        private readonly List<RuleEntry> m_postRules = new List<RuleEntry>();
        private readonly List<Type> m_stateTypes = new List<Type>();

        private CStateServiceProvider()
        {
        }

        public static CStateServiceProvider Instance
        {
            get { return s_instance ?? (s_instance = new CStateServiceProvider()); }
        }

        /// <summary>The state classes the registered plug-ins declare ([State]).</summary>
        public IList<Type> StateTypes
        {
            get { return m_stateTypes; }
        }

        /// <summary>Adds a rule that runs before (or, as post rule, after) states named by its state name are set.</summary>
        public void AddRule(string stateName, StateRuleBase rule, bool postRule)
        {
            List<RuleEntry> rules = postRule ? m_postRules : m_rules;
            rules.Add(new RuleEntry(stateName, rule));
            rules.Sort((a, b) => a.Rule.Priority.CompareTo(b.Rule.Priority));
        }

        /// <summary>The last state of that type that was set, or null.</summary>
        public StateBase GetState(Type stateType)
        {
            StateBase state;
            return m_states.TryGetValue(stateType, out state) ? state : null;
        }

        /// <summary>
        /// Calls <paramref name="handler"/> whenever a state of that type is set; with <paramref name="runOnUIThread"/>
        /// on the thread (synchronization context) that subscribed.
        /// </summary>
        public void SubscribeState(Action<StateBase> handler, Type stateType, bool runOnUIThread = false)
        {
            List<Subscription> list;
            if (!m_subscriptions.TryGetValue(stateType, out list))
            {
                m_subscriptions[stateType] = list = new List<Subscription>();
            }
            list.Add(new Subscription(handler, runOnUIThread ? SynchronizationContext.Current : null));
        }

        public void UnsubscribeState(Action<StateBase> handler, Type stateType)
        {
            List<Subscription> list;
            if (m_subscriptions.TryGetValue(stateType, out list))
            {
                list.RemoveAll(s => s.Handler == handler);
            }
        }

        /// <summary>
        /// Runs the rules of the state (ascending priority), stores it, calls its subscribers (except those of the
        /// sender it ignores), runs the post rules and polls the queued tasks. Returns false when a rule aborted.
        /// </summary>
        public bool SetState(StateBase state)
        {
            string name = state.GetType().Name;
            foreach (RuleEntry entry in m_rules.ToArray())
            {
                if (entry.StateName != name)
                {
                    continue;
                }
                RuleResult result = entry.Rule.Apply(ref state);
                if (result == RuleResult.Abort)
                {
                    return false;
                }
                if (result == RuleResult.ApplyState)
                {
                    break;
                }
            }

            m_states[state.GetType()] = state;
            List<Subscription> list;
            if (m_subscriptions.TryGetValue(state.GetType(), out list))
            {
                foreach (Subscription subscription in list.ToArray())
                {
                    if (state.IgnoredSender == null || subscription.Handler.Target != state.IgnoredSender)
                    {
                        subscription.Notify(state);
                    }
                }
            }

            foreach (RuleEntry entry in m_postRules.ToArray())
            {
                if (entry.StateName == name)
                {
                    entry.Rule.Apply(ref state);
                }
            }

            ApplicationServerServiceProvider.Instance.RunPendingTasks();
            return true;
        }

        private sealed class RuleEntry
        {
            public RuleEntry(string stateName, StateRuleBase rule)
            {
                StateName = stateName;
                Rule = rule;
            }

            public string StateName { get; private set; }

            public StateRuleBase Rule { get; private set; }
        }

        private sealed class Subscription
        {
            private readonly SynchronizationContext m_context;

            public Subscription(Action<StateBase> handler, SynchronizationContext context)
            {
                Handler = handler;
                m_context = context;
            }

            public Action<StateBase> Handler { get; private set; }

            public void Notify(StateBase state)
            {
                if (m_context != null && SynchronizationContext.Current != m_context)
                {
                    m_context.Send(s => Handler(state), null);
                }
                else
                {
                    Handler(state);
                }
            }
        }
    }
}
