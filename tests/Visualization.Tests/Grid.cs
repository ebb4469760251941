using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Visualization.Tests
{
    /// <summary>
    /// What the property grid hands to converters and type editors for one of its items; instead of the grid showing
    /// them, its dialogs (shown without their modal loop) and drop-downs are driven by <see cref="Dialog"/>.
    /// </summary>
    internal sealed class Grid : ITypeDescriptorContext, IWindowsFormsEditorService
    {
        public Func<Control, DialogResult> Dialog;

        public Grid(object instance, PropertyDescriptor item)
        {
            Instance = instance;
            PropertyDescriptor = item;
        }

        public object Instance { get; private set; }

        public PropertyDescriptor PropertyDescriptor { get; private set; }

        public TypeConverter Converter
        {
            get { return PropertyDescriptor.Converter; }
        }

        public UITypeEditor Editor
        {
            get { return (UITypeEditor)PropertyDescriptor.GetEditor(typeof(UITypeEditor)); }
        }

        public object Value
        {
            get { return PropertyDescriptor.GetValue(Instance); }
        }

        public IContainer Container
        {
            get { return null; }
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
        }

        public void OnComponentChanged()
        {
        }

        public bool OnComponentChanging()
        {
            return true;
        }

        public void CloseDropDown()
        {
        }

        public void DropDownControl(Control control)
        {
            Dialog(control);
        }

        /// <summary>
        /// Shows the dialog modeless and lets <see cref="Dialog"/> work it; then, as at the end of a modal loop, the dialog
        /// is told that it closes with the button pressed and is hidden, not disposed, so that its values can be read.
        /// </summary>
        public DialogResult ShowDialog(Form dialog)
        {
            dialog.Show();
            dialog.DialogResult = Dialog(dialog);
            typeof(Form).GetMethod("OnFormClosing", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(dialog, new object[] { new FormClosingEventArgs(CloseReason.UserClosing, false) });
            dialog.Hide();
            return dialog.DialogResult;
        }
    }
}
