/*
 * Lists every model open in the simulation application, followed by one entry without a model, and
 * preselects the first entry. SelectedProject hands back whichever entry is picked. The OK button
 * follows whether an entry is selected, and double-clicking a selected entry closes the dialog
 * with OK.
 */
using System;
using System.Windows.Forms;

using ELDENIA.ADK.UI;
using ELDENIA.Arena.SimanDataProvider;
using ELDENIA.Arena.UI.Services.Visualization;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Lets the user choose the simulation project of the visualization: one of the models open in
    /// the simulation application, or "[Create new project]" (a ProjectItem without a FullName,
    /// for which the callers generate a file name and save a new model).
    /// </summary>
    public class SelectProjectDialog : Form
    {
        #region Private Members

        private ListBox m_projects;
        private Button m_ok;
        private Button m_cancel;

        #endregion

        public SelectProjectDialog()
        {
            InitializeComponent();

            foreach (IModel model in ArenaServiceProvider.Instance.Application.Models)
            {
                m_projects.Items.Add(new ProjectItem(model));
            }
            // The cast picks the string constructor for the model-less entry. It is added last, so
            // the list is never empty and index 0 is always valid; it is the first entry only when
            // no model is open.
            m_projects.Items.Add(new ProjectItem((string)null));

            m_projects.SelectedIndex = 0;
        }

        /// <summary>
        /// The chosen entry; its ToString gives the model name or "[Create new project]".
        /// </summary>
        public ProjectItem SelectedProject
        {
            get { return (ProjectItem)m_projects.SelectedItem; }
        }

        private void InitializeComponent()
        {
            Label label = new Label();
            Panel buttons = new Panel();
            m_projects = new ListBox();
            m_ok = new Button();
            m_cancel = new Button();

            label.Dock = DockStyle.Top;
            label.Height = 36;
            label.Text = "Select the simulation project of this visualization, or create a new one:";

            m_projects.Name = "projectList";
            m_projects.Dock = DockStyle.Fill;
            m_projects.IntegralHeight = false;
            m_projects.SelectedIndexChanged += (s, e) => m_ok.Enabled = m_projects.SelectedItem != null;
            m_projects.DoubleClick += (s, e) => { if (m_projects.SelectedItem != null) { DialogResult = DialogResult.OK; } };

            m_ok.Name = "okButton";
            m_ok.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Ok");
            m_ok.DialogResult = DialogResult.OK;
            m_ok.Dock = DockStyle.Right;

            m_cancel.Name = "cancelButton";
            m_cancel.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Cancel");
            m_cancel.DialogResult = DialogResult.Cancel;
            m_cancel.Dock = DockStyle.Right;

            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 30;
            buttons.Padding = new Padding(0, 4, 0, 0);
            buttons.Controls.Add(m_ok);
            buttons.Controls.Add(m_cancel);

            Controls.Add(m_projects);
            Controls.Add(buttons);
            Controls.Add(label);

            Text = "Select Project";
            Padding = new Padding(8);
            ClientSize = new System.Drawing.Size(360, 260);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = m_ok;
            CancelButton = m_cancel;
        }
    }
}
