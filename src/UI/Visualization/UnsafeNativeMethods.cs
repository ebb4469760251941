namespace ELDENIA.Arena.UI.Visualization {
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// The window focus and drag-and-drop calls the controls need, done through WinForms itself, because the
    /// native window libraries are not present on every platform the program runs on.
    /// </summary>
    internal static class UnsafeNativeMethods {
        /// <summary>
        /// Handle of the focused control of the active form, or IntPtr.Zero.
        /// </summary>
        public static IntPtr GetFocus() {
            Control control = Form.ActiveForm;
            while (control is ContainerControl && ((ContainerControl)control).ActiveControl != null) {
                control = ((ContainerControl)control).ActiveControl;
            }
            return (control != null && control.ContainsFocus) ? control.Handle : IntPtr.Zero;
        }

        /// <summary>
        /// Focuses the control of the handle and returns the handle that had the focus before.
        /// </summary>
        public static IntPtr SetFocus(HandleRef hWnd) {
            IntPtr previous = GetFocus();
            Control control = Control.FromHandle(hWnd.Handle);
            if (control != null) {
                control.Focus();
            }
            return previous;
        }

        /// <summary>
        /// Managed controls register no native drop target, so there is nothing to revoke: always succeeds (0).
        /// </summary>
        public static int RevokeDragDrop(HandleRef hwnd) {
            return 0;
        }
    }
}
