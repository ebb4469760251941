/*
 * A modal dialog loads the RTF and back colour of the control behind a property editor into its
 * own text box, lets the user restyle the selection, and sets one flag on any change. OK copies
 * the RTF back only when that flag is set, while Cancel or Escape leaves the control as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Dialog that edits the rich text of a rich text box control: font and colour of the selected
    /// text, bold, italic and underline. OK with changes writes the text into the control, so the
    /// opening editor records the change as one undo step from the control's snapshots.
    /// </summary>
    public class RichEditor : Form, IUITypeEditorDlg
    {
        private IPropertyEditor m_properties;
        /// <summary>
        /// The control being edited, taken from the property set's parent; its Rtf is read on
        /// opening and written only by OK.
        /// </summary>
        private RichTextBoxControl m_control;
        /// <summary>
        /// Set by typing and by every formatting command; OK and IsDirty read it.
        /// </summary>
        private bool m_dirty;
        private RichTextBox rtbText;
        private ToolStrip toolStrip;
        private Button btOK;
        private Button btCancel;

        public RichEditor(IPropertyEditor properties)
        {
            m_properties = properties;
            // Throws InvalidCastException unless the editor is a LayoutControlProperties whose
            // Parent is a RichTextBoxControl.
            m_control = (RichTextBoxControl)((LayoutControlProperties)properties).Parent;

            InitializeComponent();

            Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "RichEditor.Text");
            btOK.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Ok");
            btCancel.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Cancel");

            rtbText.BackColor = m_control.RtfBackColor;
            if (!string.IsNullOrEmpty(m_control.Rtf))
            {
                rtbText.Rtf = m_control.Rtf;
            }
            // Attached after loading, so only the user's edits count as changes.
            rtbText.TextChanged += delegate { m_dirty = true; };
            DialogResult = DialogResult.Cancel;
        }

        #region IUITypeEditorDlg Members

        public IPropertyEditor Properties
        {
            get { return m_properties; }
        }

        public bool IsDirty
        {
            get { return m_dirty; }
        }

        /// <summary>
        /// The edited text as RTF.
        /// </summary>
        public object Value
        {
            get { return rtbText.Rtf; }
        }

        /// <summary>
        /// The text has no items to select.
        /// </summary>
        public void SetSelectedItem(string itemTag)
        {
        }

        #endregion

        private void btOK_Click(object sender, EventArgs e)
        {
            if (m_dirty)
            {
                // An untouched text is not written back, so the control's Rtf keeps its old value.
                m_control.Rtf = rtbText.Rtf;
            }
            // The OK button has no DialogResult of its own, so setting the form's here closes it
            // after the write.
            DialogResult = DialogResult.OK;
        }

        private void Font_Click(object sender, EventArgs e)
        {
            using (FontDialog dlg = new FontDialog())
            {
                // SelectionFont is null when the selection mixes fonts; the box's font then serves
                // as the starting choice.
                dlg.Font = rtbText.SelectionFont ?? rtbText.Font;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    rtbText.SelectionFont = dlg.Font;
                    m_dirty = true;
                }
            }
        }

        private void Color_Click(object sender, EventArgs e)
        {
            using (ColorDialog dlg = new ColorDialog())
            {
                dlg.Color = rtbText.SelectionColor;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    rtbText.SelectionColor = dlg.Color;
                    m_dirty = true;
                }
            }
        }

        /// <summary>
        /// Switches one style of the selected text: on unless the selection already has it.
        /// </summary>
        private void ToggleStyle(FontStyle style)
        {
            Font font = rtbText.SelectionFont ?? rtbText.Font;
            // XOR flips one flag and keeps the rest: Bold|Italic ^ Bold gives Italic, and Italic ^
            // Bold gives Bold|Italic.
            rtbText.SelectionFont = new Font(font, font.Style ^ style);
            m_dirty = true;
        }

        /// <summary>
        /// The fill box is added first, so the later tool strip and button panel dock to their
        /// edges first and the text takes the space between them.
        /// </summary>
        private void InitializeComponent()
        {
            this.rtbText = new RichTextBox();
            this.toolStrip = new ToolStrip();
            this.btOK = new Button();
            this.btCancel = new Button();
            Panel buttons = new Panel();
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.Add("Font...", null, new EventHandler(this.Font_Click));
            this.toolStrip.Items.Add("Color...", null, new EventHandler(this.Color_Click));
            this.toolStrip.Items.Add(new ToolStripSeparator());
            this.toolStrip.Items.Add("B", null, delegate { ToggleStyle(FontStyle.Bold); }).Font = new Font(this.toolStrip.Font, FontStyle.Bold);
            this.toolStrip.Items.Add("I", null, delegate { ToggleStyle(FontStyle.Italic); }).Font = new Font(this.toolStrip.Font, FontStyle.Italic);
            this.toolStrip.Items.Add("U", null, delegate { ToggleStyle(FontStyle.Underline); }).Font = new Font(this.toolStrip.Font, FontStyle.Underline);
            // 
            // rtbText
            // 
            this.rtbText.AcceptsTab = true;
            this.rtbText.Dock = DockStyle.Fill;
            this.rtbText.HideSelection = false;
            // 
            // buttons
            // 
            buttons.Dock = DockStyle.Bottom;
            buttons.Size = new Size(480, 36);
            this.btOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btOK.Location = new Point(318, 7);
            this.btOK.Size = new Size(75, 23);
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(399, 7);
            this.btCancel.Size = new Size(75, 23);
            buttons.Controls.Add(this.btOK);
            buttons.Controls.Add(this.btCancel);
            // 
            // RichEditor
            // 
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(480, 320);
            this.Controls.Add(this.rtbText);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(buttons);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }
    }
}
