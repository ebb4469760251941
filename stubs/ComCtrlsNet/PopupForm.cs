// Stand-in for ComCtrlsNet.PopupForm of the ComCtrlsNet common-controls library: a borderless pop-up window
// shown at a screen point without taking the focus from the control that opened it.
using System.Drawing;
using System.Windows.Forms;

namespace ComCtrlsNet
{
    /// <summary>
    /// A borderless, topmost pop-up form with a one-pixel frame. Show(Point) places it at a screen point and
    /// shows it through ShowTool, which keeps it on the screen and leaves the focus where it is.
    /// </summary>
    public class PopupForm : Form
    {
        public PopupForm()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Padding = new Padding(1);
        }

        /// <summary>When set, the pop-up is drawn slightly see-through.</summary>
        public bool Transparent
        {
            set { this.Opacity = value ? 0.9 : 1.0; }
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>Shows the pop-up with its top-left corner at the screen point.</summary>
        public void Show(Point screenPos)
        {
            this.Location = screenPos;
            ShowTool();
        }

        /// <summary>Moves the pop-up inside the working area of its screen, then shows it.</summary>
        protected virtual void ShowTool()
        {
            Rectangle area = Screen.FromPoint(this.Location).WorkingArea;
            this.Location = new Point(
                System.Math.Max(area.Left, System.Math.Min(this.Left, area.Right - this.Width)),
                System.Math.Max(area.Top, System.Math.Min(this.Top, area.Bottom - this.Height)));
            if (!this.Visible)
            {
                // Mono focuses a form, or its first control, each time it is shown, whatever ShowWithoutActivation
                // says; a disabled form takes no focus, so the pop-up is enabled only once it shows.
                this.Enabled = false;
                this.Show();
                this.Enabled = true;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}
