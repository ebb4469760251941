// Stand-in for ComCtrlsNet.RichToolTip of the ComCtrlsNet common-controls library: a tooltip window that shows
// rich text (RTF) at a screen point.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ComCtrlsNet
{
    /// <summary>Shows RTF text in a pop-up at a screen point, wrapped to the width given at construction.</summary>
    public class RichToolTip : IDisposable
    {
        private readonly PopupForm m_popup;
        private readonly RichTextBox m_text;

        /// <param name="maxWidth">the width, in pixels, at which the text wraps</param>
        public RichToolTip(int maxWidth)
        {
            m_text = new RichTextBox();
            m_text.BorderStyle = BorderStyle.None;
            m_text.ReadOnly = true;
            m_text.TabStop = false;
            m_text.ScrollBars = RichTextBoxScrollBars.None;
            m_text.BackColor = SystemColors.Info;
            m_text.Dock = DockStyle.Fill;
            m_popup = new PopupForm();
            m_popup.BackColor = SystemColors.Info;
            m_popup.Width = maxWidth;
            m_popup.Controls.Add(m_text);
        }

        public bool Visible
        {
            get { return m_popup.Visible; }
        }

        /// <summary>
        /// Shows the RTF text with the tooltip's top-left corner at the screen point, as high as the text needs.
        /// The window is shown before the text is set: Mono's RichTextBox fails when it first lays out, on being
        /// shown, rich text set while it was hidden.
        /// </summary>
        public void Show(Point screenPos, string rtfText)
        {
            m_popup.Show(screenPos);
            m_text.Rtf = rtfText;
            int last = Math.Max(0, m_text.TextLength - 1);
            m_popup.Height = m_text.GetPositionFromCharIndex(last).Y + m_text.Font.Height + 4 + m_popup.Padding.Vertical;
            m_popup.Show(screenPos);
        }

        public void Hide()
        {
            m_popup.Hide();
        }

        public void Dispose()
        {
            m_popup.Dispose();
        }
    }
}
