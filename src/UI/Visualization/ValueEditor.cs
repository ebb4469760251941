/*
 * Asks for a whole count from 1 to 100, starting at 1, with Enter and Escape bound to OK and
 * Cancel. Callers set ValueText before showing it and read Value after OK.
 */
using System;
using System.Windows.Forms;

using ELDENIA.ADK.UI;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Small dialog asking for a count, e.g. of the series or values to add to a chart's
    /// expression grid.
    /// </summary>
    public class ValueEditor : Form
    {
        #region Private Members

        private Label m_label;
        private NumericUpDownEx m_value;

        #endregion

        public ValueEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The prompt shown above the input box.
        /// </summary>
        public string ValueText
        {
            set { m_label.Text = value; }
        }

        /// <summary>
        /// The entered count, at least 1.
        /// </summary>
        public decimal Value
        {
            get { return m_value.Value; }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Focusing and selecting the text once the form is visible lets typing replace the
            // default 1 straight away.
            m_value.Focus();
            m_value.SelectAll();
        }

        private void InitializeComponent()
        {
            Button ok = new Button();
            Button cancel = new Button();
            m_label = new Label();
            m_value = new NumericUpDownEx();

            m_label.SetBounds(12, 12, 236, 20);

            m_value.Name = "valueBox";
            m_value.Minimum = 1;
            m_value.Maximum = 100;
            m_value.Value = 1;
            m_value.SetBounds(12, 36, 236, 20);

            ok.Name = "okButton";
            ok.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Ok");
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(92, 70, 75, 23);

            cancel.Name = "cancelButton";
            cancel.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Cancel");
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(173, 70, 75, 23);

            Controls.AddRange(new Control[] { m_label, m_value, ok, cancel });

            ClientSize = new System.Drawing.Size(260, 105);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
