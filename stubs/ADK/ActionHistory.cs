// Stand-in for the host framework's undo/redo history (ELDENIA.ADK.UI.ActionHistory and its helpers).
using System.Collections.Generic;

namespace ELDENIA.ADK.UI
{
    /// <summary>State handed to a do or undo step (carries nothing).</summary>
    public class ActionState
    {
    }

    /// <summary>A do or undo step; returns true when it succeeded.</summary>
    public delegate bool ActionStep(ActionState state);

    /// <summary>What changed in an <see cref="ActionHistory"/> (a redo does its action again: DoAction).</summary>
    public enum ActionHistoryUpdateType
    {
        ApplyChanges,
        DoAction,
        Undo
    }

    /// <summary>Raised after an <see cref="ActionHistory"/> changed.</summary>
    public delegate void ActionHistoryUpdatedHandler(ActionHistory sender, ActionHistoryUpdateType updateType);

    /// <summary>One recorded step of an <see cref="ActionHistory"/>.</summary>
    public class ActionHistoryItem
    {
        private ActionHistoryItem(string name, ActionStep redo, ActionStep undo)
        {
            Name = name;
            Redo = redo;
            Undo = undo;
        }

        public string Name { get; private set; }

        public ActionStep Redo { get; private set; }

        public ActionStep Undo { get; private set; }

        /// <summary>An item for a change that is already applied.</summary>
        public static ActionHistoryItem CreateDone(string name, ActionStep redo, ActionStep undo)
        {
            return new ActionHistoryItem(name, redo, undo);
        }

        /// <summary>An item for a change that is already applied.</summary>
        public static ActionHistoryItem CreateDone(ActionStep redo, ActionStep undo)
        {
            return new ActionHistoryItem(null, redo, undo);
        }
    }

    /// <summary>Where in an editor an undo step finds its object again.</summary>
    public class ActionHistoryPath
    {
        public ActionHistoryPath(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    /// <summary>An object whose changes an <see cref="ActionHistory"/> records.</summary>
    public interface IActionHistoryContext
    {
        bool IsHistoryEnabled { get; }

        ActionHistory History { get; }

        ActionHistoryPath GetRootPath();

        object GetContextByRootPath(ActionHistoryPath path, string objName = null);
    }

    /// <summary>Undo/redo history: a list of steps and the index of the last done one.</summary>
    public class ActionHistory
    {
        private readonly List<ActionHistoryItem> m_items = new List<ActionHistoryItem>();
        private int m_lastDoneIndex = -1;
        private bool m_stepping;

        public event ActionHistoryUpdatedHandler Updated;

        /// <summary>Number of recorded steps (done and undone).</summary>
        public int Count
        {
            get { return m_items.Count; }
        }

        /// <summary>Index of the last done step; -1 when none is done.</summary>
        public int LastDoneIndex
        {
            get { return m_lastDoneIndex; }
        }

        public bool CanUndo
        {
            get { return m_lastDoneIndex >= 0; }
        }

        public bool CanRedo
        {
            get { return m_lastDoneIndex < m_items.Count - 1; }
        }

        /// <summary>Runs <paramref name="redo"/> at once and records the pair; returns what redo returned.</summary>
        public bool DoAction(ActionStep redo, ActionStep undo)
        {
            bool done = redo(new ActionState());
            Record(ActionHistoryItem.CreateDone(redo, undo));
            return done;
        }

        /// <summary>Records a step that is already done.</summary>
        public bool DoAction(ActionHistoryItem item)
        {
            Record(item);
            return true;
        }

        public bool Undo()
        {
            if (!CanUndo)
            {
                return false;
            }
            bool done = Step(m_items[m_lastDoneIndex].Undo);
            m_lastDoneIndex--;
            OnUpdated(ActionHistoryUpdateType.Undo);
            return done;
        }

        public bool Redo()
        {
            if (!CanRedo)
            {
                return false;
            }
            m_lastDoneIndex++;
            bool done = Step(m_items[m_lastDoneIndex].Redo);
            OnUpdated(ActionHistoryUpdateType.DoAction);
            return done;
        }

        /// <summary>Forgets every step.</summary>
        public void Clear()
        {
            m_items.Clear();
            m_lastDoneIndex = -1;
            OnUpdated(ActionHistoryUpdateType.ApplyChanges);
        }

        /// <summary>Runs an undo or redo step; the actions it causes on the way belong to it and are not recorded.</summary>
        private bool Step(ActionStep step)
        {
            m_stepping = true;
            try
            {
                return step(new ActionState());
            }
            finally
            {
                m_stepping = false;
            }
        }

        private void Record(ActionHistoryItem item)
        {
            if (m_stepping)
            {
                return;
            }
            // A new step drops the undone steps after the last done one.
            m_items.RemoveRange(m_lastDoneIndex + 1, m_items.Count - m_lastDoneIndex - 1);
            m_items.Add(item);
            m_lastDoneIndex = m_items.Count - 1;
            OnUpdated(ActionHistoryUpdateType.DoAction);
        }

        private void OnUpdated(ActionHistoryUpdateType type)
        {
            if (Updated != null)
            {
                Updated(this, type);
            }
        }
    }
}
