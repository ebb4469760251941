namespace ELDENIA.Arena.UI.Visualization
{
    using System;
    using System.Xml.XPath;
    using System.IO;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using ELDENIA.ADK.UI;
    using ELDENIA.ADK.UI.BusinessClasses;
    using ELDENIA.ADK.UI.Registration;
    using ELDENIA.ADK.UI.Services;
    using ELDENIA.ADK.UI.States;
    using ELDENIA.DataStore;
    using ELDENIA.DataStore.Engine;
    using ELDENIA.Arena.UI.Services.Visualization;
    using ELDENIA.Arena.Logic;
    using ELDENIA.Arena3D.Design;
    using Container = ELDENIA.DataStore.Container;

    /// <summary>
    /// Implements the extension point for document management for foreign documents.
    /// </summary>
    public class VisualizationDocumentManagement : DocumentManagementBase
    {
        private CDataAccessServiceProvider m_DataService;

        /// <summary>
        /// Constructor.
        /// </summary>
        public VisualizationDocumentManagement()
        {
        }

        private IntegrationDataAccessPort IntegrationPort
        {
            get
            {
                return DataService.IntegrationPort;
            }
        }

        private BCRootBase IntegrationRoot
        {
            get
            {
                return IntegrationPort.DocumentRoot;
            }
        }

        private IntegrationManagementBase IntegrationManagement
        {
            get
            {
                return DataService.IntegrationPort.DocumentManagement as IntegrationManagementBase;
            }
        }

        private CDataAccessServiceProvider DataService
        {
            get
            {
                if (m_DataService == null)
                {
                    m_DataService = CDataAccessServiceProvider.Instance;
                }
                return m_DataService;
            }
        }

        protected override bool AddForeignDocumentInternal(string targetPath, string sourcePath, string nativeDocumentRefPath, string role)
        {
            return false;
        }

        /// <summary>
        /// Adds an existing document to the integrated document root.
        /// </summary>
        /// <param name="targetPath">The full path to place the document when adding it to the integrated document root.</param>
        /// <param name="sourcePath">The full path of the source document to be added to the integrated document root.</param>
        protected override BCRootBase AddExistingDocumentInternal(ref string targetPath, ref string sourcePath)
        {
            BCVisualization visData = null;

            try
            {
                // Don't just load the visualization from the source path; its doeFile path may be invalid. Load it from the target.
                var sourceFile = new FileInfo(sourcePath);
                var targetFile = new FileInfo(targetPath);
                // When source and target name the same file, ignoring case, the copy is skipped,
                // because a file cannot be copied over itself.
                if (targetFile.FullName.ToLower() != sourceFile.FullName.ToLower())
                {
                    // overwrite any previous file 
                    sourceFile.CopyTo(targetFile.FullName, true);
                    // Attributes are reset so that a read-only source does not leave a read-only
                    // copy.
                    File.SetAttributes(targetFile.FullName, FileAttributes.Normal);
                }

                // Refresh drops any cached file state taken before the copy, so the load sees the
                // file that is now on disk.
                targetFile.Refresh();

                // Loading from the target keeps the document's relative project file path
                // resolving against its new folder. Any failure is reported and null is returned.
                visData = BCVisualization.LoadDocument(targetFile.FullName, false);
            }
            catch (Exception ex)
            {
                CReports.ReportError(ex);
                visData = null;
            }

            return visData;
        }

        protected override bool CreateDocumentValidation(string documentPath, string documentTemplate, object[] args)
        {
            // by default make sure the document extension is supported
            bool success = true;

            // Extensions are looked up in upper case, so the registry keys are expected in upper
            // case.
            string extension = GetFileExtension(documentPath).ToUpper();
            DocumentExtensionInfo info = DocumentExtensions[extension];
            if (info == null)
            {
                CReports.ReportInfo(CServiceManager.Instance.ApplicationResourceReader.GetString(
                    "", "VisualizationDocumentManagement.InvalidExtension") + extension + "'.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// This will "assign" the provided Simulation (Arena) dictionary (doe) file to the newly added Visualization document.
        /// </summary>
        /// <param name="root">The visualization business class.</param>
        /// <param name="documentFullName">The full path of the visualization document.</param>
        /// <param name="doeFile">The model file to associate.</param>
        /// <param name="setDirty">Whether to mark the document as dirty when the association changes.</param>
        protected void AssignArenaModelFile(BCVisualization root, string documentFullName, string doeFile, bool setDirty)
        {
            // a model file in the same folder as the visualization is stored by its file name only
            string doeDir = string.IsNullOrWhiteSpace(doeFile) ? string.Empty : Path.GetDirectoryName(doeFile);
            string visDir = Path.GetDirectoryName(documentFullName);
            string doeFileName = string.Empty;
            // Folders are compared ignoring case. An empty doe file gives an empty folder, which
            // does not match, so the empty value is stored as it stands.
            if (string.Compare(doeDir, visDir, true) == 0)
            {
                doeFileName = Path.GetFileName(doeFile);
            }
            else
            {
                doeFileName = doeFile;
            }

            ELDENIA.Arena3D.Design.Visualization vis = root.Data;
            // Only a real change is written, and it marks the document dirty only when the caller
            // asks.
            if (string.Compare(vis.ProjectFile, doeFileName, true) != 0)
            {
                vis.ProjectFile = doeFileName;

                if (setDirty)
                {
                    CStateServiceProvider.Instance.SetState(new DataAccess_Dirty(true));
                }
            }
        }

        /// <summary>
        /// Allows the extension to create documents when requested.
        /// </summary>
        /// <param name="documentPath">The full path and filename of the document of this type to be created.</param>
        /// <param name="documentTemplate">The document template to use when creating, or null indicating the default should be used.</param>
        /// <param name="args">Additional arguments to use in creating the document, non-null, empty by default.</param>
        /// <returns>A new document representing the newly created document of this extension type, or null if not supported.</returns>
        protected override BCRootBase CreateDocumentInternal(string documentPath, string documentTemplate, object[] args)
        {
            BCRootBase visData = null;
            string extension = GetFileExtension(documentPath).ToUpper();
            DocumentExtensionInfo info = DocumentExtensions[extension];
            if (info == null)
            {
                return null;
            }
            switch (info.DocumentCategory)   
            {
                case DocumentExtensionCategory.FileDocumentCategory:
                    try
                    {
                        string fileName = Path.GetFileNameWithoutExtension(documentPath);

                        string template = null;
                        // The first argument is the template and the second is the model file.
                        // Either can be absent.
                        if (args != null && args.Length > 0)
                        {
                            template = (string)args[0];
                        }

                        visData = BCVisualization.CreateDocument(template);

                        (visData as BCVisualization).Data.Name = fileName;

                        if (args != null && args.Length > 1)
                        {
                            AssignArenaModelFile(visData as BCVisualization, documentPath, (string)args[1], false);
                        }

                        // Saving right after creation puts the file on disk. If creation fails,
                        // the report is made and the data is disposed so no half-built document is
                        // returned.
                        visData.Save(documentPath);
                    }
                    catch (Exception ex)
                    {
                        CReports.ReportError(ex);
                        if (visData != null)
                            ((IDisposable)visData.Data).Dispose();
                        visData = null;
                    }
                    break;
                case DocumentExtensionCategory.FolderDocumentCategory:
                    // Folder documents are not supported here, so they yield null.
                    visData = null;
                    break;
            }
            if (visData != null)
            {
                return visData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a DocumentFormat value based on information determined from the file.
        /// </summary>
        /// <param name="documentPath">The full path to the file, including extension.</param>
        /// <returns>A DocumentFormat object representing the format of the file as determined from reading the document.</returns>
        public override DocumentFormat GetDocumentFormat(string documentPath)
        {
            try
            {
                Container con = new Container();
                (con as IContainer).LoadFile(documentPath, false);
                string versionFormat = (con as IContainer).GetCommonHeaderPropertyValue(CommonHeaderPropertiesEnum.VersionFormat.ToString().ToLower());
                (con as IContainer).Dispose();
                // When the version cannot be read or parsed, format 0 is returned instead of
                // throwing.
                return new DocumentFormat(Int32.Parse(versionFormat), "15.1");
            }
            catch
            {
                return new DocumentFormat(0, "15.1");
            }
        }

        /// <summary>
        /// Returns the DocumentFormat used by the current version of this extension.
        /// </summary>
        /// <returns>The DocumentFormat for this extension.</returns>
        public override DocumentFormat GetCurrentDocumentFormat()
        {
            return new DocumentFormat(18, "15.1");
        }

        /// <summary>
        /// Culture info used by this extension.
        /// </summary>
        public override CultureInfoEx CultureInfo
        {
            get
            {
                return new CultureInfoEx("AVD.ALF", "15.1");
            }
        }

        /// <summary>
        /// Loads a document with the given type based on its full path.
        /// </summary>
        /// <param name="documentPath">The full path to the document.</param>
        /// <returns>The loaded document, or null if the extension is not supported.</returns>
        public override BCRootBase LoadDocument(string documentPath, object[] args, bool writeAccess)
        {
            BCRootBase visData = null;
            string extension = Path.GetExtension(documentPath);
            // The leading dot is dropped and the case is lowered. Only "a23" loads, and any other
            // extension returns null.
            extension = extension.Substring(1).ToLower();
            switch (extension)
            {
                case "a23":
                    visData = BCVisualization.LoadDocument(documentPath, writeAccess);
                    if (args != null && args.Length > 0)
                    {
                        // Associating a model on load marks the document dirty when its project
                        // file changes.
                        AssignArenaModelFile((visData as BCVisualization), documentPath, (string)args[0], true);
                    }
                    break;
            }
            return visData;
        }

        /// <summary>
        /// Gets the document ID for a document.
        /// </summary>
        /// <param name="documentPath">The full path to the document.</param>
        /// <returns>The uniqueID of the document.</returns>
        public override string GetDocumentIDInternal(string documentPath)
        {
            string uniqueID = null;
            FileInfo info = new FileInfo(documentPath);
            if (info.Exists)
            {
                IContainer container = null;
                try
                {
                    // The file is opened without write access, because the ID is only read. A read
                    // failure is reported and null is returned.
                    container = new Container(info, false);
                    uniqueID = container.GetCommonHeaderPropertyValue(CommonHeaderPropertiesEnum.UniqueID.ToString());
                }
                catch (Exception ex)
                {
                    CReports.ReportError(ex);
                }
                finally
                {
                    if (container != null)
                        container.Dispose();
                }
            }
            else
            {
                // If the document is not on disk we cannot return an ID
                throw new Exception(string.Format(CServiceManager.Instance.ApplicationResourceReader.GetString(
                    "", "VisualizationDocumentManagement.FileDoesNotExist"), documentPath));
            }
            return uniqueID;
        }

        /// <summary>
        /// Updates the document ID for a document.
        /// </summary>
        /// <param name="documentPath">The full path to the document.</param>
        /// <returns>The new UniqueID of the document.</returns>
        public override string UpdateDocumentIDInternal(string documentPath)
        {
            string uniqueID = null;
            FileInfo info = new FileInfo(documentPath);
            if (info.Exists)
            {
                IContainer container = null;
                try
                {
                    container = new Container(info, true);
                    container.SetCommonHeaderPropertyValue(CommonHeaderPropertiesEnum.UniqueID.ToString(), System.Guid.NewGuid().ToString());
                    container.UpdateContainer();
                    uniqueID = container.GetCommonHeaderPropertyValue(CommonHeaderPropertiesEnum.UniqueID.ToString());
                }
                catch (Exception ex)
                {
                    CReports.ReportError(ex);
                }
                finally
                {
                    if (container != null)
                    {
                        container.Close();
                        container.Dispose();
                    }
                }
            }
            else
            {
                // If the document is not on disk we cannot return an ID
                throw new Exception(string.Format(CServiceManager.Instance.ApplicationResourceReader.GetString(
                    "", "VisualizationDocumentManagement.FileDoesNotExist"), documentPath));
            }
            return uniqueID;
        }

        /// <summary>
        /// Returns the children under the package folder for the given root document.
        /// </summary>
        /// <param name="integrationRoot">The integrated document root.</param>
        /// <returns>The native visualization documents under the package folder.</returns>
        public override BCExplorerBase[] GetPackageFolderChildren(BCRootBase integrationRoot)
        {
            return IntegrationManagement.GetNativeDocuments(integrationRoot, "Visualization");
        }
    }
}
