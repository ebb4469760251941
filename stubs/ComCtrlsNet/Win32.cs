// Stand-in for the Win32 helpers of the ComCtrlsNet common-controls library (User32, POINT, Macro).
// There is no user32 on Linux, so each call does its work in managed WinForms code.
using System;
using System.Windows.Forms;

namespace ComCtrlsNet
{
    /// <summary>A point in client coordinates, as Win32 hands it out.</summary>
    public struct POINT
    {
        public int x;
        public int y;
    }

    /// <summary>Word helpers for message parameters.</summary>
    public static class Macro
    {
        public static ushort LOWORD(uint value)
        {
            return (ushort)(value & 0xFFFF);
        }

        public static ushort HIWORD(uint value)
        {
            return (ushort)(value >> 16);
        }
    }

    /// <summary>The window calls the program makes, done on the WinForms objects behind the handles.</summary>
    public static class User32
    {
        private const int WM_MOUSEWHEEL = 0x020A;

        /// <summary>The handle of the application's active form, or zero when none is active.</summary>
        public static IntPtr GetActiveWindow()
        {
            Form form = Form.ActiveForm;
            return form != null ? form.Handle : IntPtr.Zero;
        }

        /// <summary>Activates the form of the handle; false when the handle is no form of this application.</summary>
        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            Form form = Control.FromHandle(hWnd) as Form;
            if (form == null)
            {
                return false;
            }
            form.Activate();
            return true;
        }

        /// <summary>
        /// Delivers a message to the control of the handle. Only the mouse wheel on a list box is understood:
        /// it scrolls the list by the system's wheel lines per notch. Every other message is ignored.
        /// </summary>
        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            ListBox list = Control.FromHandle(hWnd) as ListBox;
            if (msg == WM_MOUSEWHEEL && list != null)
            {
                int notches = (short)Macro.HIWORD(unchecked((uint)(long)wParam)) / SystemInformation.MouseWheelScrollDelta;
                int lines = SystemInformation.MouseWheelScrollLines;
                if (lines <= 0)
                {
                    lines = Math.Max(1, list.ClientSize.Height / Math.Max(1, list.ItemHeight));
                }
                list.TopIndex = Math.Max(0, Math.Min(list.Items.Count - 1, list.TopIndex - notches * lines));
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// The caret of the focused text box, in its client coordinates: the position of the character at the
        /// selection start, or just after the last character when the caret stands at the end of the text.
        /// False when no text box has the focus.
        /// </summary>
        public static bool GetCaretPos(ref POINT point)
        {
            TextBoxBase box = FocusedControl() as TextBoxBase;
            if (box == null)
            {
                return false;
            }
            int index = box.SelectionStart;
            System.Drawing.Point pos;
            if (index > 0 && index == box.TextLength)
            {
                char last = box.Text[index - 1];
                pos = box.GetPositionFromCharIndex(index - 1);
                if (last == '\n')
                {
                    pos = new System.Drawing.Point(box.GetPositionFromCharIndex(0).X, pos.Y + box.Font.Height);
                }
                else
                {
                    pos.X += TextRenderer.MeasureText(last.ToString(), box.Font, System.Drawing.Size.Empty, TextFormatFlags.NoPadding).Width;
                }
            }
            else
            {
                pos = box.GetPositionFromCharIndex(index);
            }
            point.x = pos.X;
            point.y = pos.Y;
            return true;
        }

        private static Control FocusedControl()
        {
            foreach (Form form in Application.OpenForms)
            {
                Control control = form;
                while (control != null && control.ContainsFocus)
                {
                    if (control.Focused)
                    {
                        return control;
                    }
                    Control inner = null;
                    foreach (Control child in control.Controls)
                    {
                        if (child.ContainsFocus)
                        {
                            inner = child;
                            break;
                        }
                    }
                    control = inner;
                }
            }
            return null;
        }
    }
}
