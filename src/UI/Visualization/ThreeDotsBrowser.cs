namespace ELDENIA.Arena.UI.Visualization
{
    using System;
    using System.Windows.Forms;
    using ELDENIA.ADK.UI;
    using ELDENIA.ADK.UI.Dialogs;
    using ELDENIA.Arena.UI.Visualization;
    using System.IO;

    public class ThreeDotsBrowser : ELDENIA.ADK.UI.ThreeDotsEditExtension
    {
        /// <summary>
        /// The folder browser that is displayed when editing the text box associated with the extension or the text box.
        /// </summary>
        private FolderBrowserDialogEx m_browser;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ThreeDotsBrowser(NewDialogCustomExtension extension)
            : base(extension)
        {
            // The dialog comes from GetInstance rather than a constructor, and it is the object
            // handed to the base class on every browse.
            this.InitializeComponent();

            // create the browser dialog
            this.m_browser = FolderBrowserDialogEx.GetInstance("");
        }

        /// <summary>
        /// Initialize the Three Dots Browser component.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "ThreeDotsBrowser";
            this.Size = new System.Drawing.Size(416, 40);
        }

        /// <summary>
        /// Gets the browse dialog.
        /// </summary>
        protected override CommonDialogEx GetBrowseDialog()
        {
            return this.m_browser;
        }

        /// <summary>
        /// Gets the directory location based on the current document
        /// </summary>
        protected string DirectoryLocation
        {
            get
            {
                try
                {
                    // An ArgumentException from resolving the document path yields an empty string
                    // instead of an error. Any other exception still propagates.
                    return Path.GetDirectoryName(this.CustomExtension.CurrentDocument.GetDocumentFullName());
                }
                catch (ArgumentException)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Shows the browse dialog.
        /// </summary>
        protected override void OnBrowseButtonClicked()
        {
            // Set the initial directory in the browse dialog by setting the SelectedPath to the document's location
            m_browser.SelectedPath = this.CustomExtension.CurrentDocument.Location;

            // show the dialog
            base.OnBrowseButtonClicked();
        }
    }
}
