// Stand-in for the host framework's dialog helpers (ELDENIA.ADK.UI.Dialogs and ELDENIA.ADK.UI.ThreeDotsEditExtension):
// a text box with a "..." browse button, the browse dialogs it opens, and the new-document dialog's context.
using System;
using System.IO;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Dialogs;

namespace ELDENIA.ADK.UI.Dialogs
{
    /// <summary>A browse dialog of the host.</summary>
    public abstract class CommonDialogEx
    {
        public abstract DialogResult ShowDialog(IWin32Window owner);

        /// <summary>What the user chose.</summary>
        public abstract string Value { get; }
    }

    /// <summary>Lets the user choose a folder.</summary>
    public class FolderBrowserDialogEx : CommonDialogEx
    {
        private readonly FolderBrowserDialog m_dialog = new FolderBrowserDialog();

        private FolderBrowserDialogEx(string description)
        {
            m_dialog.Description = description;
        }

        public static FolderBrowserDialogEx GetInstance(string description)
        {
            return new FolderBrowserDialogEx(description);
        }

        public string SelectedPath
        {
            get { return m_dialog.SelectedPath; }
            set { m_dialog.SelectedPath = value; }
        }

        public override string Value
        {
            get { return SelectedPath; }
        }

        public override DialogResult ShowDialog(IWin32Window owner)
        {
            return m_dialog.ShowDialog(owner);
        }
    }

    /// <summary>The document a new-document dialog works for.</summary>
    public class DialogDocument
    {
        private readonly string m_fullName;

        public DialogDocument(string fullName)
        {
            m_fullName = fullName;
        }

        public string GetDocumentFullName()
        {
            return m_fullName;
        }

        /// <summary>The folder of the document.</summary>
        public string Location
        {
            get { return Path.GetDirectoryName(m_fullName); }
        }
    }

    /// <summary>The context a new-document dialog gives its custom extensions.</summary>
    public class NewDialogCustomExtension
    {
        public NewDialogCustomExtension(DialogDocument currentDocument)
        {
            CurrentDocument = currentDocument;
        }

        public DialogDocument CurrentDocument { get; private set; }
    }
}

namespace ELDENIA.ADK.UI
{
    /// <summary>A text box with a "..." button that opens a browse dialog.</summary>
    public class ThreeDotsEditExtension : UserControl
    {
        private readonly TextBox m_textBox = new TextBox();
        private readonly Button m_button = new Button();

        public ThreeDotsEditExtension(NewDialogCustomExtension customExtension)
        {
            CustomExtension = customExtension;
            m_button.Text = "...";
            m_button.Width = 30;
            m_button.Dock = DockStyle.Right;
            m_button.Click += (sender, e) => OnBrowseButtonClicked();
            m_textBox.Dock = DockStyle.Fill;
            Controls.Add(m_textBox);
            Controls.Add(m_button);
        }

        protected NewDialogCustomExtension CustomExtension { get; private set; }

        /// <summary>The dialog the button opens; null for none.</summary>
        protected virtual CommonDialogEx GetBrowseDialog()
        {
            return null;
        }

        /// <summary>Opens the browse dialog and puts what was chosen into the text box.</summary>
        protected virtual void OnBrowseButtonClicked()
        {
            CommonDialogEx dialog = GetBrowseDialog();
            if (dialog != null && dialog.ShowDialog(this) == DialogResult.OK)
            {
                m_textBox.Text = dialog.Value;
            }
        }
    }
}
