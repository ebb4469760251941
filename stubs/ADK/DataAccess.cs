// Stand-in for the host framework's data access (ELDENIA.ADK.UI.Services: CDataAccessServiceProvider,
// DataAccessPort, DocumentManagementBase): the open document, the business-class registry, the document types
// by extension, and creating, opening, saving and closing documents.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.States;

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>The open document as the host sees it.</summary>
    public class DataAccessPort
    {
        /// <summary>Indexes of the folder icons (kept for the plug-in's alias).</summary>
        public static class FolderGraphicsIndex
        {
        }

        public EditMode DocumentEditMode { get; internal set; }

        /// <summary>The root business class of the open document; null when none is open.</summary>
        public BCRootBase DocumentRoot { get; internal set; }

        public string DocumentFullName { get; internal set; }

        public bool IsLoaded
        {
            get { return DocumentRoot != null; }
        }

        public bool IsDirty { get; internal set; }

        /// <summary>Marks the document dirty (publishes <see cref="DataAccess_Dirty"/>).</summary>
        public void SetDocumentDirty()
        {
            CStateServiceProvider.Instance.SetState(new DataAccess_Dirty(true));
        }
    }

    /// <summary>The integration package that holds documents (none in this host).</summary>
    public class IntegrationDataAccessPort : DataAccessPort
    {
        /// <summary>The document management of the integration package; null when there is none.</summary>
        public object DocumentManagement { get; internal set; }
    }

    /// <summary>How a document type is stored.</summary>
    public enum DocumentExtensionCategory
    {
        FileDocumentCategory,
        FolderDocumentCategory
    }

    /// <summary>A registered document extension.</summary>
    public class DocumentExtensionInfo
    {
        public DocumentExtensionInfo(DocumentExtensionCategory category, string[] templates)
        {
            DocumentCategory = category;
            Templates = templates;
        }

        public DocumentExtensionCategory DocumentCategory { get; private set; }

        /// <summary>Templates offered for a new document, e.g. "Dashboard".</summary>
        public string[] Templates { get; private set; }
    }

    /// <summary>The extensions of a document management, by upper-case extension; null for an unknown one.</summary>
    public class DocumentExtensionInfoCollection
    {
        private readonly Dictionary<string, DocumentExtensionInfo> m_items = new Dictionary<string, DocumentExtensionInfo>();

        public DocumentExtensionInfo this[string upperExtension]
        {
            get
            {
                DocumentExtensionInfo info;
                return upperExtension != null && m_items.TryGetValue(upperExtension, out info) ? info : null;
            }
            set { m_items[upperExtension] = value; }
        }
    }

    /// <summary>A document format number and the version that wrote it.</summary>
    public class DocumentFormat
    {
        public DocumentFormat(int format, string version)
        {
            Format = format;
            Version = version;
        }

        public int Format { get; private set; }

        public string Version { get; private set; }
    }

    /// <summary>The culture tag of a document type.</summary>
    public class CultureInfoEx
    {
        public CultureInfoEx(string name, string version)
        {
            Name = name;
            Version = version;
        }

        public string Name { get; private set; }

        public string Version { get; private set; }
    }

    /// <summary>Base of a plug-in's document handling: the host calls it to create, load and identify documents.</summary>
    public abstract class DocumentManagementBase
    {
        private readonly DocumentExtensionInfoCollection m_extensions = new DocumentExtensionInfoCollection();

        public DocumentExtensionInfoCollection DocumentExtensions
        {
            get { return m_extensions; }
        }

        /// <summary>Validates and creates a document; null when refused or failed.</summary>
        public BCRootBase CreateDocument(string documentPath, string documentTemplate, object[] args)
        {
            return CreateDocumentValidation(documentPath, documentTemplate, args)
                ? CreateDocumentInternal(documentPath, documentTemplate, args) : null;
        }

        /// <summary>
        /// Adds an existing document (copied from <paramref name="sourcePath"/> to <paramref name="targetPath"/>) to the
        /// integration package and loads it; null when that failed.
        /// </summary>
        public BCRootBase AddExistingDocument(ref string targetPath, ref string sourcePath)
        {
            return AddExistingDocumentInternal(ref targetPath, ref sourcePath);
        }

        public abstract DocumentFormat GetDocumentFormat(string documentPath);

        public abstract DocumentFormat GetCurrentDocumentFormat();

        public abstract CultureInfoEx CultureInfo { get; }

        public abstract BCRootBase LoadDocument(string documentPath, object[] args, bool writeAccess);

        public abstract string GetDocumentIDInternal(string documentPath);

        public abstract string UpdateDocumentIDInternal(string documentPath);

        public abstract BCExplorerBase[] GetPackageFolderChildren(BCRootBase integrationRoot);

        protected abstract bool AddForeignDocumentInternal(string targetPath, string sourcePath, string nativeDocumentRefPath, string role);

        protected abstract BCRootBase AddExistingDocumentInternal(ref string targetPath, ref string sourcePath);

        protected virtual bool CreateDocumentValidation(string documentPath, string documentTemplate, object[] args)
        {
            return true;
        }

        protected abstract BCRootBase CreateDocumentInternal(string documentPath, string documentTemplate, object[] args);

        /// <summary>The extension of the path without its dot.</summary>
        protected string GetFileExtension(string path)
        {
            return Path.GetExtension(path).TrimStart('.');
        }
    }

    /// <summary>Base of an integration package's document handling.</summary>
    public abstract class IntegrationManagementBase : DocumentManagementBase
    {
        /// <summary>The documents of a category inside the package.</summary>
        public abstract BCExplorerBase[] GetNativeDocuments(BCRootBase integrationRoot, string category);
    }

    /// <summary>
    /// The host's data access: the open document (<see cref="DocumentPort"/>), the business classes by data class,
    /// and the document types by extension.
    /// </summary>
    public class CDataAccessServiceProvider
    {
        private static CDataAccessServiceProvider s_instance;
        private readonly DataAccessPort m_documentPort = new DataAccessPort();
        private readonly IntegrationDataAccessPort m_integrationPort = new IntegrationDataAccessPort();
        private readonly Dictionary<string, Type> m_businessClassTypes = new Dictionary<string, Type>();
        private readonly Dictionary<string, DocumentManagementBase> m_documentTypes = new Dictionary<string, DocumentManagementBase>();
        private readonly Dictionary<string, KeyValuePair<string, string[]>> m_insertClasses = new Dictionary<string, KeyValuePair<string, string[]>>();

        private CDataAccessServiceProvider()
        {
            CStateServiceProvider.Instance.SubscribeState(OnDirty, typeof(DataAccess_Dirty));
        }

        public static CDataAccessServiceProvider Instance
        {
            get { return s_instance ?? (s_instance = new CDataAccessServiceProvider()); }
        }

        public DataAccessPort DocumentPort
        {
            get { return m_documentPort; }
        }

        public IntegrationDataAccessPort IntegrationPort
        {
            get { return m_integrationPort; }
        }

        /// <summary>Business class types ([BusinessClass]) by the full class name of their data objects.</summary>
        public IDictionary<string, Type> BusinessClassTypes
        {
            get { return m_businessClassTypes; }
        }

        /// <summary>Document managements by upper-case extension (e.g. "A23").</summary>
        public IDictionary<string, DocumentManagementBase> DocumentTypes
        {
            get { return m_documentTypes; }
        }

        /// <summary>The registered business class for the data object's class, built around it; null when none.</summary>
        public BCBase CreateBusinessClass(object data)
        {
            Type type;
            if (data == null || !m_businessClassTypes.TryGetValue(data.GetType().FullName, out type))
            {
                return null;
            }
            return (BCBase)Activator.CreateInstance(type, new DataMemberInfo(data));
        }

        /// <summary>Registers a document type: its extension (e.g. "A23"), its management, category and templates.</summary>
        public void RegisterDocumentType(string extension, DocumentManagementBase management, DocumentExtensionCategory category,
            params string[] templates)
        {
            string key = extension.TrimStart('.').ToUpperInvariant();
            management.DocumentExtensions[key] = new DocumentExtensionInfo(category, templates);
            m_documentTypes[key] = management;
        }

        /// <summary>
        /// Registers a data class that the explorers offer to insert, with its menu text, under the nodes whose data objects
        /// are of one of <paramref name="parentDataClasses"/> (as a plug-in's registration file lists them).
        /// </summary>
        public void RegisterInsertClass(string dataClass, string text, params string[] parentDataClasses)
        {
            m_insertClasses[dataClass] = new KeyValuePair<string, string[]>(text, parentDataClasses);
        }

        /// <summary>The data classes (with their menu texts) that may be inserted under the node of <paramref name="parent"/>.</summary>
        public List<KeyValuePair<string, string>> GetInsertClasses(BCBase parent)
        {
            string parentClass = parent == null || parent.UnderlyingData == null ? null : parent.UnderlyingData.GetType().FullName;
            return m_insertClasses.Where(entry => Array.IndexOf(entry.Value.Value, parentClass) >= 0)
                .Select(entry => new KeyValuePair<string, string>(entry.Key, entry.Value.Key)).ToList();
        }

        /// <summary>
        /// Creates a document through the management of its extension (the template travels as first argument, as
        /// the managements read it) and opens it. Returns false when none was made or another document stays open.
        /// </summary>
        public bool CreateDocument(string documentPath, string template)
        {
            DocumentManagementBase management = GetManagement(documentPath);
            if (management == null || !CloseDocument())
            {
                return false;
            }
            BCRootBase root = management.CreateDocument(documentPath, template, new object[] { template });
            return root != null && Open(root, documentPath, true);
        }

        /// <summary>Opens a document through the management of its extension. Returns false when it could not be opened.</summary>
        public bool OpenDocument(string documentPath, bool writeAccess = true, params object[] args)
        {
            DocumentManagementBase management = GetManagement(documentPath);
            if (management == null || !CloseDocument())
            {
                return false;
            }
            BCRootBase root = management.LoadDocument(documentPath, args, writeAccess);
            return root != null && Open(root, documentPath, writeAccess);
        }

        /// <summary>Applies the editors' changes and saves the open document (under a new path when given).</summary>
        public bool SaveDocument(string documentPath = null)
        {
            if (!m_documentPort.IsLoaded || !EditorWindowsServiceProvider.Instance.ApplyChanges())
            {
                return false;
            }
            string path = documentPath ?? m_documentPort.DocumentFullName;
            m_documentPort.DocumentRoot.Save(path);
            m_documentPort.DocumentFullName = path;
            CStateServiceProvider.Instance.SetState(new DataAccess_Dirty(false));
            return true;
        }

        /// <summary>
        /// Closes the open document: publishes <see cref="DataAccess_DocumentOpened"/>(false) (a rule may abort the
        /// close, then false is returned), closes the editors and unloads the document.
        /// </summary>
        public bool CloseDocument()
        {
            if (!m_documentPort.IsLoaded)
            {
                return true;
            }
            if (!CStateServiceProvider.Instance.SetState(new DataAccess_DocumentOpened(false)))
            {
                return false;
            }
            EditorWindowsServiceProvider.Instance.CloseAll();
            IDisposable data = m_documentPort.DocumentRoot.Data as IDisposable;
            m_documentPort.DocumentRoot = null;
            m_documentPort.DocumentFullName = null;
            m_documentPort.DocumentEditMode = EditMode.ReadOnly;
            CStateServiceProvider.Instance.SetState(new DataAccess_Dirty(false));
            CStateServiceProvider.Instance.SetState(new DataAccess_DocumentLoaded(false));
            if (data != null)
            {
                data.Dispose();
            }
            return true;
        }

        private DocumentManagementBase GetManagement(string documentPath)
        {
            DocumentManagementBase management;
            string key = Path.GetExtension(documentPath).TrimStart('.').ToUpperInvariant();
            return m_documentTypes.TryGetValue(key, out management) ? management : null;
        }

        private bool Open(BCRootBase root, string documentPath, bool writeAccess)
        {
            m_documentPort.DocumentRoot = root;
            m_documentPort.DocumentFullName = Path.GetFullPath(documentPath);
            m_documentPort.DocumentEditMode = writeAccess ? EditMode.Edit : EditMode.ReadOnly;
            CServiceManager.Instance.InitializeServices();
            CStateServiceProvider.Instance.SetState(new DataAccess_DocumentLoaded(true));
            CStateServiceProvider.Instance.SetState(new DataAccess_DocumentOpened(true));
            ModeServiceProvider.Instance.SetPackageMode(ModeServiceProvider.Instance.CurrentMode.Id);
            return true;
        }

        private void OnDirty(StateBase state)
        {
            m_documentPort.IsDirty = ((DataAccess_Dirty)state).Value;
        }
    }
}
