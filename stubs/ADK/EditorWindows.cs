// Stand-in for the host framework's editor windows (ELDENIA.ADK.UI.Editors.EditorWindow and
// ELDENIA.ADK.UI.Services.EditorWindowsServiceProvider): the registry of [EditorWnd] editors by data class,
// opening, activating, applying and closing them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.Navigation;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;

namespace ELDENIA.ADK.UI.Editors
{
    /// <summary>Answer to "apply the changes of this editor?".</summary>
    public enum PromptResult
    {
        OK,
        No,
        Cancel
    }

    /// <summary>An editor window for one business class.</summary>
    public class EditorWindow : EditorWindowBase
    {
        private readonly BCExplorerBase m_dataObject;
        private bool m_dirty;
        protected bool m_closePrompt = true;
        protected EditorWindowsServiceProvider m_serviceprovider;

        public EditorWindow(EditorWindowsServiceProvider serviceProvider, BCExplorerBase dataObject)
        {
            m_serviceprovider = serviceProvider;
            m_dataObject = dataObject;
        }

        /// <summary>The business class this editor edits.</summary>
        public BCExplorerBase DataObject
        {
            get { return m_dataObject; }
        }

        /// <summary>True while the editor holds changes not yet applied to the document.</summary>
        public bool Dirty
        {
            get { return m_dirty; }
            set
            {
                if (m_dirty != value)
                {
                    m_dirty = value;
                    if (DirtyChanged != null)
                    {
                        DirtyChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>Raised when <see cref="Dirty"/> changed.</summary>
        public event EventHandler DirtyChanged;

        /// <summary>Apply changes without asking.</summary>
        public bool AutoApply { get; set; }

        /// <summary>
        /// Applies pending changes to the document (asking first unless AutoApply); false when the user cancelled.
        /// </summary>
        public bool ApplyChanges()
        {
            if (!Dirty)
            {
                return true;
            }
            PromptResult result = PromptResult.OK;
            if (!AutoApply)
            {
                DialogResult answer = CReports.ReportInfo(string.Format("Apply the changes of '{0}'?", Text),
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                result = answer == DialogResult.Yes ? PromptResult.OK : answer == DialogResult.No ? PromptResult.No : PromptResult.Cancel;
            }
            OnApplyChanges(ref result);
            return result != PromptResult.Cancel;
        }

        /// <summary>Closes the editor; with <paramref name="prompt"/> pending changes are applied first (or the close cancelled).</summary>
        public void CloseEditor(bool prompt)
        {
            m_closePrompt = prompt;
            Close();
        }

        /// <summary>Called after the host showed the editor.</summary>
        protected internal virtual void AfterShowEditor()
        {
        }

        /// <summary>Applies the changes when <paramref name="result"/> is OK; marks the document dirty.</summary>
        protected virtual void OnApplyChanges(ref PromptResult result)
        {
            if (result == PromptResult.OK)
            {
                Dirty = false;
                CDataAccessServiceProvider.Instance.DocumentPort.SetDocumentDirty();
            }
        }

        /// <summary>The controls that belong to the editor for focus and clipboard commands.</summary>
        protected virtual IEnumerable<Control> ProvideActiveControlSet()
        {
            yield break;
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            m_serviceprovider.ActivateEditor(this);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel && m_closePrompt && !ApplyChanges())
            {
                e.Cancel = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_serviceprovider.RemoveEditor(this);
            }
            base.Dispose(disposing);
        }
    }
}

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>A registered [EditorWnd] editor class.</summary>
    public class EditorRegistration
    {
        internal EditorRegistration(Type editorType, EditorWndAttribute attribute)
        {
            EditorType = editorType;
            Attribute = attribute;
        }

        public Type EditorType { get; private set; }

        public EditorWndAttribute Attribute { get; private set; }
    }

    /// <summary>The open editor windows.</summary>
    public class EditorWindowsCollection : IEnumerable<EditorWindow>
    {
        private readonly List<EditorWindow> m_items = new List<EditorWindow>();

        internal EditorWindowsCollection()
        {
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public EditorWindow this[int index]
        {
            get { return m_items[index]; }
        }

        /// <summary>The editor of this business class (same ID), or null.</summary>
        public EditorWindow this[BCBase bc]
        {
            get { return bc == null ? null : FindById(bc.ID); }
        }

        /// <summary>The editor whose business class has this ID, or null.</summary>
        public EditorWindow FindById(string id)
        {
            return m_items.Find(editor => editor.DataObject != null && editor.DataObject.ID == id);
        }

        internal bool Contains(EditorWindow editor)
        {
            return m_items.Contains(editor);
        }

        internal void Add(EditorWindow editor)
        {
            m_items.Add(editor);
        }

        internal void Remove(EditorWindow editor)
        {
            m_items.Remove(editor);
        }

        public IEnumerator<EditorWindow> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>Opens the [EditorWnd] editor of a business class and keeps track of the open editors.</summary>
    public class EditorWindowsServiceProvider : INavigationService
    {
        private static EditorWindowsServiceProvider s_instance;
        private readonly EditorWindowsCollection m_editors = new EditorWindowsCollection();
        private readonly Dictionary<string, EditorRegistration> m_editorTypes = new Dictionary<string, EditorRegistration>();
        private readonly List<BCExplorerBase> m_bcList = new List<BCExplorerBase>();

        private EditorWindowsServiceProvider()
        {
        }

        public static EditorWindowsServiceProvider Instance
        {
            get { return s_instance ?? (s_instance = new EditorWindowsServiceProvider()); }
        }

        /// <summary>Raised when an editor was created; the shell shows it (otherwise it is shown as its own window).</summary>
        public event EventHandler<EditorWindowEventArgs> EditorWindowOpened;

        /// <summary>Registered editors by the full class name of the data object they edit.</summary>
        public IDictionary<string, EditorRegistration> EditorTypes
        {
            get { return m_editorTypes; }
        }

        public EditorWindowsCollection EditorWindows
        {
            get { return m_editors; }
        }

        public EditorWindow ActiveEditorWindow { get; private set; }

        /// <summary>The business classes of open optimizations (optimizer import).</summary>
        public List<BCExplorerBase> bcList
        {
            get { return m_bcList; }
        }

        public void AddBcOpt(BCExplorerBase bc)
        {
            m_bcList.Add(bc);
        }

        /// <summary>The registered editor for the business class's data object, when its condition holds; else null.</summary>
        public EditorRegistration GetEditorRegistration(BCBase bc)
        {
            EditorRegistration registration;
            if (bc == null || bc.UnderlyingData == null
                || !m_editorTypes.TryGetValue(bc.UnderlyingData.GetType().FullName, out registration))
            {
                return null;
            }
            return MenuServiceProvider.EvaluateCondition(registration.Attribute.EnableCondition, true) ? registration : null;
        }

        /// <summary>Activates the open editor of <paramref name="bc"/> or opens its registered editor; null when none.</summary>
        public EditorWindow OpenEditor(BCBase bc)
        {
            EditorWindow editor = m_editors[bc];
            if (editor == null)
            {
                EditorRegistration registration = GetEditorRegistration(bc);
                if (registration == null)
                {
                    return null;
                }
                editor = (EditorWindow)Activator.CreateInstance(registration.EditorType, this, bc);
                m_editors.Add(editor);
                if (EditorWindowOpened != null)
                {
                    EditorWindowOpened(this, new EditorWindowEventArgs(editor));
                }
                else
                {
                    editor.Show();
                }
                editor.AfterShowEditor();
            }
            ActivateEditor(editor);
            return editor;
        }

        /// <summary>Makes <paramref name="editor"/> the active one and publishes <see cref="EditorWindows_LastEditorChange"/>.</summary>
        public void ActivateEditor(EditorWindow editor)
        {
            if (ActiveEditorWindow == editor)
            {
                return;
            }
            ActiveEditorWindow = editor;
            CStateServiceProvider.Instance.SetState(new EditorWindows_LastEditorChange(EditorChangeAction.Activated, editor.DataObject));
        }

        /// <summary>Applies the pending changes of every editor; false when the user cancelled.</summary>
        public bool ApplyChanges()
        {
            foreach (EditorWindow editor in m_editors)
            {
                if (!editor.ApplyChanges())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Closes every editor without asking.</summary>
        public void CloseAll()
        {
            for (int i = m_editors.Count - 1; i >= 0; i--)
            {
                m_editors[i].CloseEditor(false);
            }
        }

        internal void RemoveEditor(EditorWindow editor)
        {
            if (!m_editors.Contains(editor))
            {
                return;
            }
            m_editors.Remove(editor);
            if (ActiveEditorWindow == editor)
            {
                ActiveEditorWindow = m_editors.Count > 0 ? m_editors[m_editors.Count - 1] : null;
            }
            CStateServiceProvider.Instance.SetState(new EditorWindows_LastEditorChange(EditorChangeAction.Deactivated, editor.DataObject));
            if (ActiveEditorWindow != null)
            {
                CStateServiceProvider.Instance.SetState(new EditorWindows_LastEditorChange(EditorChangeAction.Activated, ActiveEditorWindow.DataObject));
            }
        }

        #region INavigationService

        public string ID
        {
            get { return typeof(EditorWindowsServiceProvider).Name; }
        }

        public INavigationService ParentService
        {
            get { return NavigationServiceProvider.Instance; }
        }

        public NavigationServicePriority Priority
        {
            get { return NavigationServicePriority.High; }
        }

        /// <summary>
        /// Opens the editor of the object named by the current segment's ObjectID and hands the next segment to it.
        /// </summary>
        public bool NavigateObject(NavigationInfo navigationInfo)
        {
            DataAccessPort port = CDataAccessServiceProvider.Instance.DocumentPort;
            string id = navigationInfo.NavigationPath.DataObjectID;
            if (!port.IsLoaded || string.IsNullOrEmpty(id))
            {
                return false;
            }
            EditorWindow editor = m_editors.FindById(id);
            if (editor == null)
            {
                BCBase bc = CDataAccessServiceProvider.Instance.CreateBusinessClass(port.DocumentRoot.GetObjectByID(id));
                editor = bc == null ? null : OpenEditor(bc);
            }
            else
            {
                ActivateEditor(editor);
            }
            if (editor == null)
            {
                return false;
            }
            INavigationService inner = editor as INavigationService;
            return !navigationInfo.MoveToNextSegment() || (inner != null && inner.NavigateObject(navigationInfo));
        }

        public NavigationInfo CreateNavigationInfo(object targetObject)
        {
            BCBase bc = targetObject as BCBase;
            return bc == null ? null : new NavigationInfo(new[]
            {
                new NavigationSegment(ID, new[] { new NavigationAttribute(NavigationAttributeType.ObjectID, bc.ID) })
            });
        }

        #endregion
    }

    /// <summary>Carries an editor window.</summary>
    public class EditorWindowEventArgs : EventArgs
    {
        public EditorWindowEventArgs(EditorWindow editor)
        {
            Editor = editor;
        }

        public EditorWindow Editor { get; private set; }
    }
}
