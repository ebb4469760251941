/*
 * Shows the image files of one folder in a list and turns the chosen one into a
 * LibraryBrowserItem. The constructor lists the folder browsed last, or the user's Pictures folder
 * on first use, and LoadFolder refills the list whenever the browse button or the Return key in
 * the folder box gives a new folder. Picking a row enables OK. OK, or activating a row, reads the
 * file into memory, sets SelectedItem and closes the dialog with OK.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ELDENIA.Arena3D.Design;

namespace ELDENIA.Arena.UI.Dialogs.Visualization
{
    /// <summary>
    /// An entry chosen in the library browser: its name and its data (a LibraryResource).
    /// </summary>
    public class LibraryBrowserItem
    {
        public LibraryBrowserItem(string name, object data)
        {
            Name = name;
            Data = data;
        }

        public string Name { get; private set; }

        public object Data { get; private set; }
    }

    /// <summary>
    /// Lets the user pick an image of a library folder; on OK the chosen file's
    /// content is read into a LibraryResource of the type given. The folder last browsed is offered
    /// again the next time.
    /// </summary>
    public class LibraryBrowserDialog : Form
    {
        /// <summary>
        /// Extensions are matched against the file's lowercased extension, so "Photo.PNG" is
        /// listed; entries here must therefore stay lowercase.
        /// </summary>
        private static readonly string[] s_extensions = { ".png", ".bmp", ".jpg", ".jpeg", ".gif", ".ico", ".emf", ".wmf" };
        /// <summary>
        /// Static, so every instance of the dialog shares it for the life of the process. It is
        /// only updated for a folder that exists, so a mistyped path does not replace it.
        /// </summary>
        private static string s_folder;

        private ResourceType m_type;
        private TextBox txtFolder;
        private Button btBrowse;
        private ListView lstFiles;
        private Button btOK;
        private Button btCancel;

        public LibraryBrowserDialog(ResourceType type)
        {
            m_type = type;
            InitializeComponent();
            LoadFolder(s_folder ?? Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
        }

        /// <summary>
        /// The entry chosen; null until the dialog is closed with OK.
        /// </summary>
        public LibraryBrowserItem SelectedItem { get; private set; }

        private string SelectedFile
        {
            // Each row's Tag holds the full path written by LoadFolder, and MultiSelect is off, so
            // at most one file is ever selected.
            get { return lstFiles.SelectedItems.Count > 0 ? (string)lstFiles.SelectedItems[0].Tag : null; }
        }

        private void LoadFolder(string folder)
        {
            txtFolder.Text = folder;
            lstFiles.BeginUpdate();
            lstFiles.Items.Clear();
            // A null, empty or missing folder leaves the list empty and s_folder unchanged, while
            // the text box still shows what was entered.
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                s_folder = folder;
                string[] files = Directory.GetFiles(folder);
                Array.Sort(files, StringComparer.CurrentCultureIgnoreCase);
                foreach (string file in files)
                {
                    if (Array.IndexOf(s_extensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
                    {
                        ListViewItem item = new ListViewItem(Path.GetFileName(file));
                        item.Tag = file;
                        lstFiles.Items.Add(item);
                    }
                }
            }
            lstFiles.EndUpdate();
            // Clearing the rows also drops the selection, so OK is disabled again after every
            // reload.
            EnableOK();
        }

        private void EnableOK()
        {
            btOK.Enabled = SelectedFile != null;
        }

        private void btBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                // The folder chooser starts from whatever the box shows, even text that is not a
                // valid folder.
                dlg.SelectedPath = txtFolder.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    LoadFolder(dlg.SelectedPath);
                }
            }
        }

        private void txtFolder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                LoadFolder(txtFolder.Text);
                e.Handled = true;
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            string file = SelectedFile;
            // ItemActivate is wired to this handler as well, so it can run without a selection;
            // the guard keeps the dialog open then.
            if (file == null)
            {
                return;
            }
            string name = Path.GetFileName(file);
            // The whole file is read at once; an I/O error from the read leaves SelectedItem and
            // DialogResult unchanged.
            MemoryStream data = new MemoryStream(File.ReadAllBytes(file));
            SelectedItem = new LibraryBrowserItem(name, new LibraryResource(name, m_type, data));
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.txtFolder = new TextBox();
            this.btBrowse = new Button();
            this.lstFiles = new ListView();
            this.btOK = new Button();
            this.btCancel = new Button();
            // 
            // txtFolder
            // 
            this.txtFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtFolder.Location = new Point(8, 8);
            this.txtFolder.Size = new Size(428, 20);
            this.txtFolder.KeyDown += new KeyEventHandler(this.txtFolder_KeyDown);
            // 
            // btBrowse
            // 
            this.btBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btBrowse.Location = new Point(442, 7);
            this.btBrowse.Size = new Size(30, 22);
            this.btBrowse.Text = "...";
            this.btBrowse.Click += new EventHandler(this.btBrowse_Click);
            // 
            // lstFiles
            // 
            this.lstFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lstFiles.HideSelection = false;
            this.lstFiles.Location = new Point(8, 36);
            this.lstFiles.MultiSelect = false;
            this.lstFiles.Size = new Size(464, 260);
            this.lstFiles.View = View.List;
            this.lstFiles.SelectedIndexChanged += delegate { EnableOK(); };
            this.lstFiles.ItemActivate += new EventHandler(this.btOK_Click);
            // 
            // btOK
            // 
            this.btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btOK.Location = new Point(316, 304);
            this.btOK.Size = new Size(75, 23);
            this.btOK.Text = "OK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(397, 304);
            this.btCancel.Size = new Size(75, 23);
            this.btCancel.Text = "Cancel";
            // 
            // LibraryBrowserDialog
            // 
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(480, 335);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.txtFolder, this.btBrowse, this.lstFiles, this.btOK, this.btCancel });
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Library";
        }
    }
}
