/*
 * Property-grid object for a LayoutControl that raises LayoutControlPropertyChanged with the
 * parent whenever a grid property changes, content refreshes, or ConvertFrom succeeds. Snapshot
 * get and set go through GetControlProperties and SetControlProperties, which do nothing in this
 * base, so derived classes override them along with InitDefaults, CanConvertFrom and
 * ConvertFromCore. Renames are recorded in the parent form's action history as a do/undo pair, and
 * history access requires ParentForm to implement IActionHistoryContext.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel;
using ELDENIA.ADK.Utility;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.Arena.UI.Visualization
{
    [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Layout.LayoutControlProperties")]
    public class LayoutControlProperties : PGWBase, IActionHistoryContext, ISnapshotState
    {
        public LayoutControlProperties(LayoutControl parent)
            : base(parent)
        {
            m_parent = parent;
        }

        LayoutControl m_parent;

        [Browsable(false)]
        public LayoutControl Parent
        {
            get { return m_parent; }
        }

        [Browsable(false)]
        public event Action<LayoutControl> LayoutControlPropertyChanged;

        #region ISnapshotState implementation

        /// <summary>
        /// Stores and restores state as the string from GetControlProperties.
        /// </summary>
        object ISnapshotState.Snapshot
        {
            get
            {
                return GetControlProperties();
            }
            set
            {
                // Any non-string value throws InvalidCastException in this cast.
                SetControlProperties((string)value);
            }
        }

        #endregion

        #region Public virtual Methods

        public virtual void InitDefaults()
        {
        }

        public virtual void SetControlProperties(string layout)
        {
        }

        public virtual string GetControlProperties()
        {
            return null;
        }

        #endregion

        #region Public/Protected virtual Methods

        public virtual bool CanConvertFrom(LayoutControlProperties properties)
        {
            return false;
        }

        protected virtual void ConvertFromCore(LayoutControlProperties properties)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Copies settings only when CanConvertFrom accepts the source, then notifies listeners;
        /// returns whether anything was copied.
        /// </summary>
        public bool ConvertFrom(LayoutControlProperties properties)
        {
            if (CanConvertFrom(properties))
            {
                ConvertFromCore(properties);
                OnPropertyChanged();

                return true;
            }

            return false;
        }

        #endregion

        #region Protected Methods

        protected virtual void OnPropertyChanged()
        {
            if (LayoutControlPropertyChanged != null)
                LayoutControlPropertyChanged(Parent);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Every property-grid edit is reported through the parameterless notification, whichever
        /// property changed.
        /// </summary>
        protected override void OnPropertyChanged(PropertyDescriptor propertyDescriptor, PropertyDescriptor parentPropertyDescriptor)
        {
            OnPropertyChanged();
        }

        protected override void OnRefreshContent()
        {
            base.OnRefreshContent();
            OnPropertyChanged();
        }

        [Browsable(false)]
        public override string DisplayName
        {
            get
            {
                // Falls back to the control's DisplayName when its Name is null or empty.
                if (!string.IsNullOrEmpty(Parent.Name))
                {
                    return Parent.Name;
                }
                else
                {
                    return Parent.DisplayName;
                }
            }
        }

        #endregion

        #region Public Properties

        [Category("CatBasic")]
        public virtual string Name
        {
            get 
            {
                return Parent.Name;
            }
            set
            {
                // Captures the current name before the action so undo can restore it.
                string oldVal = Name;

                // Each lambda looks up the control by root path instead of capturing it, so do and
                // undo act on whatever control is found at that path when they run.
                ActionHistoryPath path = GetRootPath();

                History.DoAction(
                    (ActionState s) =>
                    {
                        LayoutControl ctrl = (LayoutControl)GetContextByRootPath(path, null);

                        // The requested name is passed through GetUniqueName, so the applied name
                        // may differ from value.
                        SetName(ctrl, ctrl.GetUniqueName(value));

                        ctrl.Properties.Refresh();
                        ctrl.Properties.OnNameChanged();

                        return true;
                    },
                    (ActionState s) =>
                    {
                        LayoutControl ctrl = (LayoutControl)GetContextByRootPath(path, null);

                        // Undo restores the exact old name without a uniqueness check.
                        SetName(ctrl, oldVal);

                        ctrl.Properties.Refresh();
                        ctrl.Properties.OnNameChanged();

                        return true;
                    });
            }
        }

        protected void SetName(LayoutControl ctrl, string value)
        {
            ctrl.Name = value;
        }
        #endregion

        #region IActionHistoryContext Implementation

        [Browsable(false)]
        public bool IsHistoryEnabled
        {
            // Throws if ParentForm does not implement IActionHistoryContext.
            get { return ((IActionHistoryContext)Parent.ParentForm).IsHistoryEnabled; }
        }

        [Browsable(false)]
        public ActionHistory History
        {
            get { return((IActionHistoryContext)Parent.ParentForm).History; }
        }

        public ActionHistoryPath GetRootPath()
        {
            return Parent.GetRootPath();
        }

        public object GetContextByRootPath(ActionHistoryPath path, string objName = null)
        {
            // Resolves the path from the layout root, casts the result to LayoutPanel and returns
            // its hosted control; objName is not used.
            return ((LayoutPanel)Parent.Root.GetContextByRootPath(path, null)).Control;
        }

        #endregion
    }
}
