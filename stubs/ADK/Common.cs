// Stand-in for the host framework's common types (ELDENIA.ADK.UI): enums, the data wrapper handed to business
// classes, insert/rename/delete requests, product information and small resource helpers.
using System;
using System.Reflection;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI
{
    /// <summary>How an explorer node shows its icon.</summary>
    public enum IconDisplayFormat
    {
        Small,
        Text,
        LargeIconOnly,
        OpenIcon
    }

    /// <summary>
    /// Edit mode of a document or business class. The plug-in tests "editable" under four names, which are one value here.
    /// </summary>
    public enum EditMode
    {
        ReadOnly = 0,
        Edit = 1,
        Editable = Edit,
        CAN_UPDATE = Edit,
        Stopped = Edit
    }

    /// <summary>Kind of change carried by the object-modified state.</summary>
    public enum ModificationType
    {
        Modify,
        ValueModification,
        Inserted,
        ObjectAdded,
        Relationship,
        Changed,
        Preload
    }

    /// <summary>Wraps the data object that a business class is built around.</summary>
    public class DataMemberInfo
    {
        private readonly object m_data;

        public DataMemberInfo(object data)
        {
            m_data = data;
        }

        public object Data
        {
            get { return m_data; }
        }
    }

    /// <summary>An insert request sent to an explorer node; the node fills InsertedList.</summary>
    public class InsertInfo
    {
        public InsertInfo(object context, string name, string dataClass)
        {
            Context = context;
            Name = name;
            DataClass = dataClass;
        }

        public object Context { get; private set; }

        public string Name { get; private set; }

        public string DataClass { get; private set; }

        public object[] InsertedList { get; set; }

        public string SelectNodeID { get; set; }
    }

    /// <summary>A rename request sent to an explorer node.</summary>
    public class RenameInfo
    {
        public RenameInfo(string newName)
        {
            NewName = newName;
        }

        public string NewName { get; set; }

        /// <summary>True when the node marked the document dirty itself.</summary>
        public bool DirtyStatusHandled { get; set; }

        /// <summary>Objects to refresh after the rename; null for none.</summary>
        public object[] UpdateList { get; set; }
    }

    /// <summary>A delete request sent to an explorer node.</summary>
    public class DeleteInfo
    {
        public DeleteInfo()
        {
            DeleteNotificationList = new BusinessClasses.BCObjectBase[0];
        }

        /// <summary>Business classes to announce as deleted (never null when handed to the node).</summary>
        public BusinessClasses.BCObjectBase[] DeleteNotificationList { get; set; }

        /// <summary>Nodes to refresh after the delete.</summary>
        public BusinessClasses.BCExplorerBase[] RefreshList { get; set; }
    }

    /// <summary>Base of every editor window of the host.</summary>
    public class EditorWindowBase : Form
    {
    }

    /// <summary>The host's property grid.</summary>
    public class PropertyGridEx : PropertyGrid
    {
    }

    /// <summary>General facts about the running product.</summary>
    public class GeneralProperties
    {
        private static readonly GeneralProperties s_instance = new GeneralProperties();

        private GeneralProperties()
        {
            ProductName = Application.ProductName;
        }

        public static GeneralProperties Instance
        {
            get { return s_instance; }
        }

        public string ProductName { get; set; }
    }

    /// <summary>Setup facts of the host.</summary>
    public static class ADKSetup
    {
        /// <summary>The host's product information.</summary>
        public static class ProductInfo
        {
            /// <summary>The host's build version, as stamped into documents.</summary>
            public static string BuildVersion
            {
                get { return typeof(ADKSetup).Assembly.GetName().Version.ToString(); }
            }
        }
    }

    /// <summary>Finds resource tables embedded in an assembly.</summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// Returns the base name of the embedded resource table called <paramref name="name"/> (with or without its
        /// namespace), or null when the assembly holds none.
        /// </summary>
        public static string SearchAssemblyResourceFile(Assembly assembly, string name)
        {
            foreach (string resource in assembly.GetManifestResourceNames())
            {
                if (resource.EndsWith(".resources", StringComparison.Ordinal))
                {
                    string baseName = resource.Substring(0, resource.Length - ".resources".Length);
                    if (baseName == name || baseName.EndsWith("." + name, StringComparison.Ordinal))
                    {
                        return baseName;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>Reads properties of data objects that the host knows only by their names.</summary>
    internal static class DataReflection
    {
        public static object GetProperty(object data, string name)
        {
            if (data == null)
            {
                return null;
            }
            // The most derived declaration wins, so a property hidden with "new" does not make the lookup ambiguous.
            for (Type type = data.GetType(); type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property.GetValue(data, null);
                }
            }
            return null;
        }
    }
}
