// Stand-in for the host framework's business-class bases (ELDENIA.ADK.UI.BusinessClasses): the wrappers around
// document objects that the explorers, editors and property window work with.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Reflection;
using ELDENIA.ADK.UI.RenderClasses;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.ADK.UI.BusinessClasses
{
    /// <summary>Status of a business class. NORMAL and OK, ERROR and Error are the same values.</summary>
    public enum BusinessClassStatus
    {
        NORMAL = 0,
        OK = NORMAL,
        ERROR = 1,
        Error = ERROR,
        Deactivated = 2
    }

    /// <summary>An object the property window can edit.</summary>
    public interface IPropertyEditor
    {
        void OnPropertyChanged(PropertyDescriptor propertyDescriptor, PropertyDescriptor parentPropertyDescriptor);
    }

    /// <summary>An object that hands out its property editor.</summary>
    public interface IPropertyEditorProvider
    {
        IPropertyEditor Properties { get; }
    }

    /// <summary>Describes a changed property.</summary>
    public class PropertyChangedArgs : System.EventArgs
    {
        public PropertyChangedArgs(PropertyDescriptor property, ModificationType modificationType)
        {
            Property = property;
            PropertyName = property == null ? null : property.Name;
            ModificationType = modificationType;
        }

        public PropertyDescriptor Property { get; private set; }

        public string PropertyName { get; private set; }

        public ModificationType ModificationType { get; set; }
    }

    /// <summary>Raised after a property of a property wrapper changed.</summary>
    public delegate void PropertyChangedHandler(object sender, PropertyChangedArgs args);

    /// <summary>Base of every business class.</summary>
    public abstract class BCBase
    {
        private readonly object m_data;
        private string m_id;

        protected BCBase(object data)
        {
            m_data = data;
            Status = BusinessClassStatus.NORMAL;
        }

        /// <summary>The ID of the business class (worked out once by <see cref="InitBCBaseID"/>).</summary>
        public string ID
        {
            get
            {
                if (m_id == null)
                {
                    m_id = InitBCBaseID();
                }
                return m_id;
            }
        }

        /// <summary>The data object the business class wraps.</summary>
        public object UnderlyingData
        {
            get { return m_data; }
        }

        public BusinessClassStatus Status { get; protected set; }

        public bool IsStatusValid
        {
            get { return Status == BusinessClassStatus.NORMAL; }
        }

        /// <summary>The data object's name (its Name property).</summary>
        public virtual string Name
        {
            get
            {
                object name = DataReflection.GetProperty(m_data, "Name");
                return name == null ? ID : name.ToString();
            }
        }

        /// <summary>The short class name of the data object.</summary>
        public virtual string Type
        {
            get { return m_data == null ? null : m_data.GetType().Name; }
        }

        /// <summary>The data object's ID (its ID property).</summary>
        protected virtual string InitBCBaseID()
        {
            object id = DataReflection.GetProperty(m_data, "ID");
            return id == null ? null : id.ToString();
        }

        /// <summary>The edit mode of this business class in a document of the given edit mode.</summary>
        protected EditMode GetEditMode(EditMode documentEditMode)
        {
            return IsStatusValid ? documentEditMode : EditMode.ReadOnly;
        }
    }

    /// <summary>A business class around one data object.</summary>
    public class BCObjectBase : BCBase
    {
        public BCObjectBase(DataMemberInfo data)
            : base(data.Data)
        {
        }

        public object Data
        {
            get { return UnderlyingData; }
        }

        /// <summary>Path of a file an imported object was read from.</summary>
        public string strFileName { get; set; }
    }

    /// <summary>A business class shown as a node of an explorer tree.</summary>
    public class BCExplorerBase : BCObjectBase
    {
        public BCExplorerBase(DataMemberInfo data)
            : base(data)
        {
        }

        /// <summary>Child nodes; null for none.</summary>
        public virtual BCExplorerBase[] GetChildren()
        {
            return null;
        }

        /// <summary>Root of the context tree that selecting this node shows (Editor Explorer); null for none.</summary>
        public virtual BCExplorerRootBase GetContextRoot()
        {
            return null;
        }

        /// <summary>ID of the explorer that shows this node.</summary>
        public virtual string ExplorerID
        {
            get { return null; }
        }

        /// <summary>Key of the node's icon in the graphics service.</summary>
        public virtual string IconKey
        {
            get { return null; }
        }

        public virtual bool IsRenameEnabled
        {
            get { return false; }
        }

        public virtual bool Rename(RenameInfo info)
        {
            return false;
        }

        public virtual bool IsDeleteEnabled
        {
            get { return false; }
        }

        public virtual bool Delete(DeleteInfo info)
        {
            return false;
        }

        /// <summary>Whether the node may be deleted now; reports why not when <paramref name="verbose"/>.</summary>
        public virtual bool DeleteValidation(bool verbose = true)
        {
            return true;
        }

        public virtual string HelpTopic
        {
            get { return null; }
        }

        /// <summary>Lower values sort first among siblings.</summary>
        public virtual int SortingPriority
        {
            get { return 100; }
        }

        public virtual bool StartExpanded
        {
            get { return false; }
        }

        public virtual bool Insert(InsertInfo info)
        {
            return false;
        }

        /// <summary>The property wrapper registered for the data object's class, or null.</summary>
        public virtual IPropertyEditor PropertyEditor
        {
            get
            {
                bool readOnly = GetEditMode(CDataAccessServiceProvider.Instance.DocumentPort.DocumentEditMode) == EditMode.ReadOnly;
                return PGWBase.CreatePropertyWrapper(this, readOnly);
            }
        }

        public virtual RCBase GetRenderClass(object sender, IconDisplayFormat iconFormat, bool updateImmediately)
        {
            return new RCBase(this, iconFormat, updateImmediately, sender);
        }

        /// <summary>Orders the children; the default sorts by SortingPriority, then Name; null keeps their order.</summary>
        public virtual IComparer Comparer
        {
            get { return PriorityComparer.Default; }
        }

        public virtual Color ForeColor
        {
            get { return SystemColors.WindowText; }
        }

        /// <summary>The data object that owns this node's data object; null for none.</summary>
        public virtual IMember ParentData
        {
            get { return null; }
        }
    }

    /// <summary>Sorts explorer business classes by SortingPriority, then Name.</summary>
    internal sealed class PriorityComparer : IComparer
    {
        public static readonly PriorityComparer Default = new PriorityComparer();

        public int Compare(object x, object y)
        {
            BCExplorerBase a = (BCExplorerBase)x;
            BCExplorerBase b = (BCExplorerBase)y;
            int result = a.SortingPriority.CompareTo(b.SortingPriority);
            return result != 0 ? result : string.Compare(a.Name, b.Name, System.StringComparison.CurrentCulture);
        }
    }

    /// <summary>The root of an explorer tree.</summary>
    public class BCExplorerRootBase : BCExplorerBase
    {
        public BCExplorerRootBase(DataMemberInfo data)
            : base(data)
        {
        }

        public virtual IconDisplayFormat IconFormat
        {
            get { return IconDisplayFormat.Small; }
        }

        /// <summary>Toolbox groups offered while this root is the context; null for none.</summary>
        public virtual ToolboxGroup[] GetToolboxGroups()
        {
            return null;
        }
    }

    /// <summary>The root business class of a document.</summary>
    public abstract class BCRootBase : BCExplorerRootBase
    {
        protected BCRootBase(DataMemberInfo data)
            : base(data)
        {
        }

        /// <summary>Writes the document to <paramref name="documentPath"/>.</summary>
        public abstract void Save(string documentPath);

        /// <summary>
        /// The document object with this ID: walks the root data object's public properties and collections (objects
        /// of the document model's assembly, not upwards through Root or Owner); null when none has it.
        /// </summary>
        public virtual object GetObjectByID(string id)
        {
            if (Data == null || id == null)
            {
                return null;
            }
            Assembly model = Data.GetType().Assembly;
            List<object> visited = new List<object>();
            Queue<object> pending = new Queue<object>();
            pending.Enqueue(Data);
            while (pending.Count > 0)
            {
                object item = pending.Dequeue();
                if (visited.Exists(seen => ReferenceEquals(seen, item)))
                {
                    continue;
                }
                visited.Add(item);
                if (id.Equals(DataReflection.GetProperty(item, "ID")))
                {
                    return item;
                }
                List<object> next = new List<object>();
                if (item is IEnumerable)
                {
                    next.AddRange(((IEnumerable)item).Cast<object>());
                }
                foreach (PropertyInfo property in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!property.PropertyType.IsValueType && property.PropertyType != typeof(string)
                        && property.GetIndexParameters().Length == 0 && property.Name != "Root" && property.Name != "Owner")
                    {
                        next.Add(property.GetValue(item, null));
                    }
                }
                foreach (object child in next)
                {
                    if (child != null && child.GetType().Assembly == model)
                    {
                        pending.Enqueue(child);
                    }
                }
            }
            return null;
        }
    }
}
