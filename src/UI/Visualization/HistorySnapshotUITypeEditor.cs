/*
 * Shows a modal editor dialog for a property and records a confirmed change in the owner's action
 * history as before and after snapshots. Callers outside a property grid use EditValue with an
 * IPropertyEditor. That wraps the editor in an EditValueProvider, which serves as both the
 * descriptor context and the editor service, and then passes it into the standard
 * UITypeEditor.EditValue. That method captures the snapshot, shows the dialog built by the
 * subclass's GetUITypeEditorDlgInstance, and passes the outcome to ProcessShowDialogResult.
 * ChartWizardTypeEditor supplies a ChartWizard as that dialog.
 */
using System;




using System.ComponentModel;

using System.Windows.Forms.Design;

using System.Drawing.Design;

using ELDENIA.ADK;

using ELDENIA.ADK.UI;

using ELDENIA.ADK.UI.BusinessClasses;

using ELDENIA.ADK.UI.ToolWindows;

using System.Windows.Forms;



namespace ELDENIA.Arena.UI.Visualization

{
    public class HistorySnapshotUITypeEditor : System.Drawing.Design.UITypeEditor

    {

        /// <summary>
        /// Tag of the item the dialog should preselect. It is set by the three-argument EditValue,
        /// read during the next dialog, and then cleared.
        /// </summary>
        protected string _itemToSelect;



        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)

        {

            // A read-only PGWBase instance gets no edit button. Any other instance, including one
            // that is not a PGWBase, gets a modal dialog.
            PGWBase cntxt = context.Instance as PGWBase;

            if (cntxt != null && cntxt.IsReadOnly)

                return UITypeEditorEditStyle.None;

            return UITypeEditorEditStyle.Modal;

        }



        public object EditValue(IPropertyEditor context, object value)

        {

            return EditValue(context, value, (string)null);

        }



        public object EditValue(IPropertyEditor context, object value, string selectedItemTag)

        {

            // The provider is passed twice because it is both the ITypeDescriptorContext and the
            // IServiceProvider that returns itself as the editor service.
            EditValueProvider provider = new EditValueProvider(context, "Undefined");

            this._itemToSelect = selectedItemTag;

            return this.EditValue(provider, provider, value);

        }



        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)

        {

            IWindowsFormsEditorService edSvc = null;

            if (provider != null)

            {

                edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            }



            if (edSvc != null)

            {

                IPropertyEditor prop = context.Instance as IPropertyEditor;

                // Subclasses must override this method, because the base version throws. The
                // returned dialog must also derive from Form for the cast in ShowDialog.
                IUITypeEditorDlg dlg = this.GetUITypeEditorDlgInstance(prop, value);

                if (dlg != null)

                {

                    object previousState = null;

                    // The snapshot is taken before the dialog opens so that a cancel, or an undo,
                    // can restore the state from before editing.
                    if (prop is ISnapshotState)

                        previousState = ((ISnapshotState)prop).Snapshot;

                    if (!string.IsNullOrEmpty(this._itemToSelect))

                        dlg.SetSelectedItem(this._itemToSelect);

                    DialogResult dlgRes = edSvc.ShowDialog((Form)dlg);

                    value = this.ProcessShowDialogResult(context, prop, value, previousState, dlg, dlgRes);

                }

                // Cleared even when no dialog was created, so that a preselection is never carried
                // over to a later edit.
                _itemToSelect = null;

            }

            return value;

        }



        protected virtual IUITypeEditorDlg GetUITypeEditorDlgInstance(IPropertyEditor propEditor, object value)

        {

            throw new NotImplementedException();

        }



        protected virtual object ProcessShowDialogResult(ITypeDescriptorContext context,

            IPropertyEditor propEditor, object previousValue, object previousState,

            IUITypeEditorDlg dlg, DialogResult dialogResult)

        {

            // The value changes only on OK with a dirty dialog. In every other case the original
            // value is returned.
            object val = previousValue;

            if (dialogResult == DialogResult.OK)

            {

                if (dlg.IsDirty)

                {

                    val = dlg.Value;

                    if (propEditor is IActionHistoryContext && propEditor is ISnapshotState)

                    {

                        IActionHistoryContext cntxt = (IActionHistoryContext)propEditor;

                        object state = null;

                        state = ((ISnapshotState)propEditor).Snapshot;

                        // The undo and redo steps keep the root path, not propEditor. Each time
                        // one runs, it looks up the properties object again through
                        // GetContextByRootPath.
                        ActionHistoryPath path = cntxt.GetRootPath();

                        // The first delegate applies the snapshot taken after the dialog, and the
                        // second applies the one taken before it.
                        cntxt.History.DoAction(

                            ActionHistoryItem.CreateDone(

                            delegate(ActionState s)

                            {

                                ((ISnapshotState)((IPropertyEditorProvider)cntxt.GetContextByRootPath(path, null)).Properties).Snapshot = state;

                                return true;

                            },

                            delegate(ActionState s)

                            {

                                ((ISnapshotState)((IPropertyEditorProvider)cntxt.GetContextByRootPath(path, null)).Properties).Snapshot = previousState;

                                return true;

                            }));

                    }

                    // Listeners receive context.PropertyDescriptor. Through EditValueProvider this
                    // is the name-only descriptor called "Undefined".
                    if (propEditor != null)

                        propEditor.OnPropertyChanged(context.PropertyDescriptor, null);

                }

            }

            else

            {

                // On cancel or any other result the snapshot from before the dialog is written
                // back, which discards what the dialog put into it.
                if (propEditor is ISnapshotState)

                    ((ISnapshotState)propEditor).Snapshot = previousState;

            }

            return val;

        }



        /// <summary>
        /// Supplies what EditValue reads from its context: the wrapped editor as Instance, a
        /// descriptor that carries only a name, and itself as the editor service. The other
        /// interface members throw.
        /// </summary>
        public class EditValueProvider : IWindowsFormsEditorService, ITypeDescriptorContext

        {

            /// <summary>

            /// fields

            /// </summary>

            private IPropertyEditor m_instance;

            private PropertyDescriptor m_descriptor;



            /// <summary>

            /// constructors

            /// </summary>

            public EditValueProvider(string propertyName) : this(null, propertyName) { }

            public EditValueProvider(IPropertyEditor instance, string propertyName)

            {

                m_instance = instance;

                m_descriptor = new EmptyPropertyDescriptor(propertyName);

            }



            /// <summary>

            /// interface IWindowsFormsEditorService

            /// </summary>

            public void CloseDropDown()

            {

                throw new NotImplementedException();

            }



            public void DropDownControl(Control control)

            {

                throw new NotImplementedException();

            }



            public DialogResult ShowDialog(Form dialog)

            {

                // Shows the dialog owned by CServiceManager.Instance.Parent.
                return dialog.ShowDialog(CServiceManager.Instance.Parent);

            }



            /// <summary>

            /// interface ITypeDescriptorContext

            /// </summary>

            public IContainer Container

            {

                get { throw new NotImplementedException(); }

            }



            public object Instance

            {

                get { return m_instance; }

            }



            public void OnComponentChanged()

            {

                throw new NotImplementedException();

            }



            public bool OnComponentChanging()

            {

                throw new NotImplementedException();

            }



            public PropertyDescriptor PropertyDescriptor

            {

                get { return m_descriptor; }

            }



            /// <summary>

            /// interface IServiceProvider

            /// </summary>

            public object GetService(Type serviceType)

            {

                if (serviceType == typeof(IWindowsFormsEditorService))

                {

                    return this;

                }

                return null;

            }



            /// <summary>
            /// Carries only a name. Reads return null and writes are ignored.
            /// </summary>
            private class EmptyPropertyDescriptor : PropertyDescriptor

            {

                public EmptyPropertyDescriptor(string name): base(name, new Attribute[0]) { }



                public override bool ShouldSerializeValue(object component) { return false; }

                public override void SetValue(object component, object value) { }

                public override void ResetValue(object component) { }

                public override object GetValue(object component) { return null; }

                public override bool CanResetValue(object component) { return false; }

                public override Type PropertyType { get { return null; } }

                public override bool IsReadOnly { get { return false; } }

                public override Type ComponentType { get { return null; } }

            }



        }

    }



    public class ChartWizardTypeEditor : HistorySnapshotUITypeEditor

    {

        protected override IUITypeEditorDlg GetUITypeEditorDlgInstance(IPropertyEditor propEditor, object value)

        {

            return new ChartWizard(propEditor);

        }

    }

}
