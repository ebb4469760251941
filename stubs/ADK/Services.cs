// Stand-in for the host framework's smaller services (ELDENIA.ADK.UI.Services): package-service interface,
// graphics (blank placeholder images), status bar, queued tasks, undo state, package mode and help.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ELDENIA.ADK.UI.States;

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>A plug-in service; the host initializes it once a document is loaded.</summary>
    public interface IPackageService : IDisposable
    {
        void Initialize();
    }

    /// <summary>An image of the graphics service and its index in <see cref="GraphicsServiceProvider.ImageList24x16"/>.</summary>
    public class PictureItem
    {
        internal PictureItem(string key, int index, Image image)
        {
            Key = key;
            Index = index;
            Image = image;
        }

        public string Key { get; private set; }

        public int Index { get; private set; }

        public Image Image { get; private set; }
    }

    /// <summary>Hands out the icons by key; every key gets a blank placeholder image.</summary>
    public class GraphicsServiceProvider
    {
        private static GraphicsServiceProvider s_instance;
        private readonly ImageList m_images = new ImageList();

        private GraphicsServiceProvider()
        {
            m_images.ImageSize = new Size(24, 16);
            m_images.ColorDepth = ColorDepth.Depth32Bit;
        }

        public static GraphicsServiceProvider Instance
        {
            get { return s_instance ?? (s_instance = new GraphicsServiceProvider()); }
        }

        /// <summary>The 24x16 icons, keyed by their names.</summary>
        public ImageList ImageList24x16
        {
            get { return m_images; }
        }

        /// <summary>Index of the icon with this key (added as a blank image when new); -1 for no key.</summary>
        public int GetPictureIndex(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return -1;
            }
            if (!m_images.Images.ContainsKey(key))
            {
                m_images.Images.Add(key, new Bitmap(m_images.ImageSize.Width, m_images.ImageSize.Height));
            }
            return m_images.Images.IndexOfKey(key);
        }

        /// <summary>The icon with this key (never null).</summary>
        public PictureItem GetPictureItem(string key)
        {
            int index = GetPictureIndex(key ?? string.Empty);
            return new PictureItem(key, index, index < 0 ? new Bitmap(m_images.ImageSize.Width, m_images.ImageSize.Height) : m_images.Images[index]);
        }
    }

    /// <summary>The panels of a status bar by name; null for an unknown name.</summary>
    public class StatusBarPanelLookup
    {
        private readonly StatusBar m_statusBar;

        internal StatusBarPanelLookup(StatusBar statusBar)
        {
            m_statusBar = statusBar;
        }

        public StatusBarPanel this[string name]
        {
            get
            {
                foreach (StatusBarPanel panel in m_statusBar.Panels)
                {
                    if (panel.Name == name)
                    {
                        return panel;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>The host's status bar: a main status panel and named panels added by the host.</summary>
    public class StatusBarServiceProvider
    {
        private const string ReadyText = "Ready";
        private static StatusBarServiceProvider s_instance;
        private readonly StatusBar m_statusBar = new StatusBar();
        private readonly StatusBarPanel m_statusPanel = new StatusBarPanel();

        private StatusBarServiceProvider()
        {
            m_statusBar.ShowPanels = true;
            m_statusPanel.Name = "Status";
            m_statusPanel.AutoSize = StatusBarPanelAutoSize.Spring;
            m_statusPanel.Text = ReadyText;
            m_statusBar.Panels.Add(m_statusPanel);
            StatusBarPanels = new StatusBarPanelLookup(m_statusBar);
        }

        public static StatusBarServiceProvider Instance
        {
            get { return s_instance ?? (s_instance = new StatusBarServiceProvider()); }
        }

        /// <summary>The status bar control (the shell docks it).</summary>
        public StatusBar StatusBar
        {
            get { return m_statusBar; }
        }

        public StatusBarPanelLookup StatusBarPanels { get; private set; }

        /// <summary>The main status panel.</summary>
        public StatusBarPanel StatusPanel
        {
            get { return m_statusPanel; }
        }

        /// <summary>Adds a named panel (e.g. "Immediate").</summary>
        public StatusBarPanel AddPanel(string name)
        {
            StatusBarPanel panel = new StatusBarPanel();
            panel.Name = name;
            panel.AutoSize = StatusBarPanelAutoSize.Contents;
            m_statusBar.Panels.Add(panel);
            return panel;
        }

        public void ResetStatus()
        {
            m_statusPanel.Text = ReadyText;
        }

        public void BeginBusyStatus(string text = null)
        {
            m_statusPanel.Text = text ?? "Working...";
        }

        public void EndBusyStatus()
        {
            ResetStatus();
        }
    }

    /// <summary>Runs queued tasks once their conditions hold (polled on a timer and after every state change).</summary>
    public class ApplicationServerServiceProvider
    {
        private static ApplicationServerServiceProvider s_instance;
        private readonly List<KeyValuePair<Func<bool>, Action>> m_tasks = new List<KeyValuePair<Func<bool>, Action>>();
        private Timer m_timer;
        private bool m_running;

        private ApplicationServerServiceProvider()
        {
        }

        public static ApplicationServerServiceProvider Instance
        {
            get { return s_instance ?? (s_instance = new ApplicationServerServiceProvider()); }
        }

        /// <summary>Runs <paramref name="task"/> with <paramref name="arg"/> once <paramref name="waitCondition"/> is true.</summary>
        public void AddTask<T>(Func<bool> waitCondition, Action<T> task, T arg)
        {
            Enqueue(waitCondition, () => task(arg));
        }

        /// <summary>Runs <paramref name="task"/> at the next poll.</summary>
        public void AddTask<T1, T2>(Action<T1, T2> task, T1 arg1, T2 arg2)
        {
            Enqueue(() => true, () => task(arg1, arg2));
        }

        /// <summary>Runs every queued task whose condition holds (a condition that throws does not hold yet).</summary>
        public void RunPendingTasks()
        {
            if (m_running)
            {
                return;
            }
            m_running = true;
            try
            {
                foreach (KeyValuePair<Func<bool>, Action> task in m_tasks.ToArray())
                {
                    bool ready;
                    try
                    {
                        ready = task.Key();
                    }
                    catch (Exception)
                    {
                        ready = false;
                    }
                    if (ready)
                    {
                        m_tasks.Remove(task);
                        try
                        {
                            task.Value();
                        }
                        catch (Exception ex)
                        {
                            CReports.ReportError(ex);
                        }
                    }
                }
            }
            finally
            {
                m_running = false;
            }
            if (m_tasks.Count == 0 && m_timer != null)
            {
                m_timer.Stop();
            }
        }

        private void Enqueue(Func<bool> condition, Action action)
        {
            m_tasks.Add(new KeyValuePair<Func<bool>, Action>(condition, action));
            if (m_timer == null)
            {
                m_timer = new Timer();
                m_timer.Interval = 200;
                m_timer.Tick += (sender, e) => RunPendingTasks();
            }
            m_timer.Start();
        }
    }

    /// <summary>Application-wide commands: the undo/redo state of the active editor.</summary>
    public class ApplicationServiceProvider
    {
        private static ApplicationServiceProvider s_instance;

        private ApplicationServiceProvider()
        {
        }

        public static ApplicationServiceProvider Instance
        {
            get { return s_instance ?? (s_instance = new ApplicationServiceProvider()); }
        }

        public bool UndoEnabled { get; private set; }

        public bool RedoEnabled { get; private set; }

        /// <summary>The history of the active editor, if it keeps one.</summary>
        public ActionHistory ActiveHistory
        {
            get
            {
                IActionHistoryContext context = EditorWindowsServiceProvider.Instance.ActiveEditorWindow as IActionHistoryContext;
                return context == null ? null : context.History;
            }
        }

        public void UpdateUndoEnableStatus(bool enabled)
        {
            UndoEnabled = enabled;
        }

        /// <summary>Forgets the undo history of every open editor.</summary>
        public void ClearActionHistory()
        {
            foreach (Form editor in EditorWindowsServiceProvider.Instance.EditorWindows)
            {
                IActionHistoryContext context = editor as IActionHistoryContext;
                if (context != null && context.History != null)
                {
                    context.History.Clear();
                }
            }
            UpdateUndoRedoEnabledStates();
        }

        /// <summary>Undo and redo are enabled in the default mode when the active history allows them.</summary>
        public void UpdateUndoRedoEnabledStates()
        {
            ActionHistory history = ActiveHistory;
            bool defaultMode = ModeServiceProvider.Instance.CurrentMode.Default;
            UndoEnabled = defaultMode && history != null && history.CanUndo;
            RedoEnabled = defaultMode && history != null && history.CanRedo;
        }
    }

    /// <summary>The package mode ("Edit" is the default mode, "Simulate" the other).</summary>
    public class ModeServiceProvider
    {
        private const string DefaultModeId = "Edit";
        private static ModeServiceProvider s_instance;

        private ModeServiceProvider()
        {
            CurrentMode = new PackageMode(DefaultModeId, true);
        }

        public static ModeServiceProvider Instance
        {
            get { return s_instance ?? (s_instance = new ModeServiceProvider()); }
        }

        public PackageMode CurrentMode { get; private set; }

        /// <summary>Switches the mode and publishes <see cref="Application_PackageMode"/>.</summary>
        public void SetPackageMode(string modeId)
        {
            CurrentMode = new PackageMode(modeId, modeId == DefaultModeId);
            CStateServiceProvider.Instance.SetState(new Application_PackageMode(CurrentMode));
        }
    }

    /// <summary>Opens help topics (files in <see cref="HelpFolder"/>).</summary>
    public class CHelpServiceProvider
    {
        private static CHelpServiceProvider s_instance;

        private CHelpServiceProvider()
        {
        }

        public static CHelpServiceProvider Instance
        {
            get { return s_instance ?? (s_instance = new CHelpServiceProvider()); }
        }

        /// <summary>The folder holding the help topics; null when there is none.</summary>
        public string HelpFolder { get; set; }

        /// <summary>Opens the topic's file; false when it does not exist.</summary>
        public bool OpenContextHelp(string topic)
        {
            if (string.IsNullOrEmpty(HelpFolder) || string.IsNullOrEmpty(topic))
            {
                return false;
            }
            string path = Path.Combine(HelpFolder, topic);
            if (!File.Exists(path))
            {
                return false;
            }
            Process.Start(path);
            return true;
        }
    }
}
