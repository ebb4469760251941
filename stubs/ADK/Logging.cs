// Stand-in for the host framework's logging (ELDENIA.ADK.UI.Logging): log and task-list items and the log
// manager behind the task list.
using System;
using System.Collections.Generic;
using ELDENIA.ADK.UI.Navigation;

namespace ELDENIA.ADK.UI.Logging
{
    /// <summary>Priority of a task-list item.</summary>
    public enum TaskListItemPriority
    {
        High,
        Normal,
        Low
    }

    /// <summary>An entry of a log.</summary>
    public class LogItemBase
    {
        public LogItemBase(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }

    /// <summary>An entry of the task list: a description, a priority and the way to the object concerned.</summary>
    public abstract class TaskListItemBase : LogItemBase
    {
        protected TaskListItemBase(string description, TaskListItemPriority priority, bool completed, NavigationInfo navigationInfo)
            : base(description)
        {
            Priority = priority;
            Completed = completed;
            NavigationInfo = navigationInfo;
        }

        public TaskListItemPriority Priority { get; private set; }

        public bool Completed { get; set; }

        /// <summary>The way to the object concerned; null for none.</summary>
        public NavigationInfo NavigationInfo { get; private set; }

        /// <summary>Key of the item's icon in the graphics service.</summary>
        public abstract string IconKey { get; }

        public abstract string IconToolTip { get; }

        /// <summary>Lower values are more severe.</summary>
        public abstract int Severity { get; }
    }

    /// <summary>The entries of a log.</summary>
    public class LogItemCollection
    {
        private readonly List<LogItemBase> m_items;

        internal LogItemCollection(List<LogItemBase> items)
        {
            m_items = items;
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public LogItemBase this[int index]
        {
            get { return m_items[index]; }
        }
    }

    /// <summary>Keeps log entries.</summary>
    public interface ILogManager
    {
        LogItemCollection Items { get; }

        void AddItem(LogItemBase item);

        void AddItemRange(TaskListItemBase[] items);

        void RemoveItem(int index);
    }

    /// <summary>A plain log manager that tells when its entries changed.</summary>
    public class LogManager : ILogManager
    {
        private readonly List<LogItemBase> m_items = new List<LogItemBase>();

        public LogManager()
        {
            Items = new LogItemCollection(m_items);
        }

        public event EventHandler Changed;

        public LogItemCollection Items { get; private set; }

        public void AddItem(LogItemBase item)
        {
            m_items.Add(item);
            OnChanged();
        }

        public void AddItemRange(TaskListItemBase[] items)
        {
            m_items.AddRange(items);
            OnChanged();
        }

        public void RemoveItem(int index)
        {
            m_items.RemoveAt(index);
            OnChanged();
        }

        private void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }
}
