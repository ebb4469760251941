/*
 * Base user control that draws a 2-pixel selection frame in m_color, blue by default, while
 * IsControlSelected is true. Setting the flag invalidates the control, so the frame appears or
 * disappears on the next paint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ELDENIA.Arena.UI.Visualization
{
	public class SelectControl : UserControl
	{
		public SelectControl() : base()
		{
			// Double buffering with all painting done in WM_PAINT avoids flicker when the frame is
			// redrawn.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			m_color = Color.Blue;
		}

		private bool m_selected;
		protected Color m_color;

		[System.ComponentModel.Browsable(false)]
		public virtual bool IsControlSelected
		{
			get
			{
				return m_selected;
			}
			set
			{
				m_selected = value;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (IsControlSelected)
				using (Pen pen = new Pen(m_color, 2.0f))
					e.Graphics.DrawRectangle(pen, ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2);
		}
	}
}
