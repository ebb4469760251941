// Stand-in for the host framework's property wrappers (ELDENIA.ADK.UI.ToolWindows: PGWBase, PGWStruct,
// PGWResourceFileAttribute): a wrapper shows its own public properties in the property grid, with names,
// descriptions and categories read from its [PGWResourceFile] table, hides some on demand (HideFlag) and those not
// [Browsable], honours IsReadOnly, and reports changes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;

namespace ELDENIA.ADK.UI.ToolWindows
{
    /// <summary>
    /// Names the resource table ("ResourceManager base name" in the wrapper's assembly) of a property wrapper. Keys:
    /// "&lt;Property&gt;" (display name), "&lt;Property&gt;.Description", and each [Category] value (category text).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class PGWResourceFileAttribute : Attribute
    {
        public PGWResourceFileAttribute(string resourceBaseName)
        {
            ResourceBaseName = resourceBaseName;
        }

        public string ResourceBaseName { get; private set; }
    }

    /// <summary>A property of a wrapper as the grid sees it: localized texts, HideFlag, the wrapper's IsReadOnly.</summary>
    public class PGWPropertyDescriptor : PropertyDescriptor
    {
        private readonly PropertyDescriptor m_inner;
        private readonly PGWBase m_owner;
        private readonly string m_displayName;
        private readonly string m_description;
        private readonly string m_category;

        internal PGWPropertyDescriptor(PropertyDescriptor inner, PGWBase owner)
            : base(inner)
        {
            m_inner = inner;
            m_owner = owner;
            m_displayName = owner.GetResourceText(inner.Name) ?? inner.Name;
            m_description = owner.GetResourceText(inner.Name + ".Description") ?? string.Empty;
            m_category = inner.Category == null ? null : owner.GetResourceText(inner.Category) ?? inner.Category;
        }

        /// <summary>True hides the property from the grid.</summary>
        public bool HideFlag { get; set; }

        public override string DisplayName
        {
            get { return m_owner.FormatResourceText(m_displayName); }
        }

        public override string Description
        {
            get { return m_owner.FormatResourceText(m_description); }
        }

        public override string Category
        {
            get { return m_owner.FormatResourceText(m_category); }
        }

        public override Type ComponentType
        {
            get { return m_inner.ComponentType; }
        }

        public override bool IsReadOnly
        {
            get { return m_owner.IsReadOnly || m_inner.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return m_inner.PropertyType; }
        }

        public override bool CanResetValue(object component)
        {
            return !IsReadOnly && m_inner.CanResetValue(Target(component));
        }

        public override object GetValue(object component)
        {
            return m_inner.GetValue(Target(component));
        }

        public override void ResetValue(object component)
        {
            PGWBase target = Target(component);
            m_inner.ResetValue(target);
            target.NotifyPropertyChanged(this);
        }

        /// <summary>Sets the value on the wrapper, then tells the wrapper (OnPropertyChanged).</summary>
        public override void SetValue(object component, object value)
        {
            PGWBase target = Target(component);
            m_inner.SetValue(target, value);
            target.NotifyPropertyChanged(this);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return m_inner.ShouldSerializeValue(Target(component));
        }

        /// <summary>The wrapper the grid passes (several may be selected at once), else this descriptor's own.</summary>
        private PGWBase Target(object component)
        {
            return component as PGWBase ?? m_owner;
        }
    }

    /// <summary>The descriptors of a wrapper by property name; null for an unknown name.</summary>
    public class PGWPropertyDescriptorCollection
    {
        private readonly Dictionary<string, PGWPropertyDescriptor> m_items = new Dictionary<string, PGWPropertyDescriptor>();
        private readonly List<PGWPropertyDescriptor> m_ordered = new List<PGWPropertyDescriptor>();

        internal PGWPropertyDescriptorCollection()
        {
        }

        public PGWPropertyDescriptor this[string name]
        {
            get
            {
                PGWPropertyDescriptor descriptor;
                return m_items.TryGetValue(name, out descriptor) ? descriptor : null;
            }
        }

        internal IEnumerable<PGWPropertyDescriptor> All
        {
            get { return m_ordered; }
        }

        internal void Add(PGWPropertyDescriptor descriptor)
        {
            m_items[descriptor.Name] = descriptor;
            m_ordered.Add(descriptor);
        }
    }

    /// <summary>
    /// Base of the property wrappers. A wrapper shows its own public properties (not those of PGWBase) and builds
    /// their descriptors in its constructor.
    /// </summary>
    public class PGWBase : ICustomTypeDescriptor, IPropertyEditor
    {
        private static readonly Dictionary<string, Type> s_wrapperTypes = new Dictionary<string, Type>();
        private static readonly Dictionary<Type, ResourceManager> s_resources = new Dictionary<Type, ResourceManager>();
        private static readonly HashSet<Type> s_missingResources = new HashSet<Type>();

        protected BCBase m_BCBaseObject;
        private readonly PGWPropertyDescriptorCollection m_descriptors = new PGWPropertyDescriptorCollection();
        private bool m_readOnly;
        private object[] m_formatArgs;

        public PGWBase(object context)
            : this(context, false)
        {
        }

        public PGWBase(object context, bool readOnly)
        {
            m_BCBaseObject = context as BCBase;
            m_readOnly = readOnly;
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(GetType()))
            {
                if (typeof(PGWBase).GetProperty(property.Name) == null)
                {
                    m_descriptors.Add(new PGWPropertyDescriptor(property, this));
                }
            }
        }

        /// <summary>Property wrapper classes ([PropertyWrapperClass]) by the full class name of the data object.</summary>
        public static IDictionary<string, Type> WrapperTypes
        {
            get { return s_wrapperTypes; }
        }

        /// <summary>The registered wrapper for the business class's data object, built around it; null when none.</summary>
        public static PGWBase CreatePropertyWrapper(BCBase bc, bool readOnly)
        {
            Type type;
            if (bc == null || bc.UnderlyingData == null || !s_wrapperTypes.TryGetValue(bc.UnderlyingData.GetType().FullName, out type))
            {
                return null;
            }
            return (PGWBase)Activator.CreateInstance(type, bc, readOnly);
        }

        public event PropertyChangedHandler PropertyChanged;

        public event EventHandler RefreshContent;

        [Browsable(false)]
        public virtual bool IsReadOnly
        {
            get { return m_readOnly; }
            set { m_readOnly = value; }
        }

        /// <summary>The name shown for the wrapped object.</summary>
        [Browsable(false)]
        public virtual string DisplayName
        {
            get { return m_BCBaseObject == null ? GetType().Name : m_BCBaseObject.Name; }
        }

        [Browsable(false)]
        public virtual string HelpTopic
        {
            get
            {
                BCExplorerBase bc = m_BCBaseObject as BCExplorerBase;
                return bc == null ? null : bc.HelpTopic;
            }
        }

        protected PGWPropertyDescriptorCollection PropertyDescriptors
        {
            get { return m_descriptors; }
        }

        /// <summary>Recomputes the properties' visibility (HideFlag), then tells the views to refresh.</summary>
        public void Refresh()
        {
            RefreshProperties();
            OnRefreshContent();
        }

        /// <summary>A grid item that shows this wrapper's properties as sub-properties.</summary>
        public PGWStruct ToStruct()
        {
            return new PGWStruct(this);
        }

        /// <summary>The resource table of the most derived [PGWResourceFile]; null when there is none.</summary>
        public ResourceManager GetResourceManager()
        {
            ResourceManager manager;
            Type type = GetType();
            if (!s_resources.TryGetValue(type, out manager))
            {
                PGWResourceFileAttribute attribute = (PGWResourceFileAttribute)Attribute.GetCustomAttribute(type, typeof(PGWResourceFileAttribute), true);
                manager = attribute == null ? null : new ResourceManager(attribute.ResourceBaseName, type.Assembly);
                s_resources[type] = manager;
            }
            return manager;
        }

        public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            RefreshProperties();
            List<PropertyDescriptor> result = new List<PropertyDescriptor>();
            foreach (PGWPropertyDescriptor descriptor in m_descriptors.All)
            {
                if (!descriptor.HideFlag && descriptor.IsBrowsable && Matches(descriptor, attributes))
                {
                    result.Add(descriptor);
                }
            }
            return new PropertyDescriptorCollection(result.ToArray());
        }

        void IPropertyEditor.OnPropertyChanged(PropertyDescriptor propertyDescriptor, PropertyDescriptor parentPropertyDescriptor)
        {
            OnPropertyChanged(propertyDescriptor, parentPropertyDescriptor);
        }

        /// <summary>Fills the {0}, {1}... placeholders of the localized texts.</summary>
        protected void FormatResourceValues(params object[] args)
        {
            m_formatArgs = args;
        }

        /// <summary>Sets the HideFlags from the current values; the base shows everything as it is.</summary>
        protected virtual void RefreshProperties()
        {
        }

        protected virtual void OnRefreshContent()
        {
            if (RefreshContent != null)
            {
                RefreshContent(this, EventArgs.Empty);
            }
        }

        /// <summary>Called after a property was set through the grid or an editor; announces a value change.</summary>
        protected virtual void OnPropertyChanged(PropertyDescriptor propertyDescriptor, PropertyDescriptor parentPropertyDescriptor)
        {
            OnPropertyChanged(new PropertyChangedArgs(propertyDescriptor, ModificationType.ValueModification));
        }

        /// <summary>Marks the document dirty, publishes the object-modified state and raises PropertyChanged.</summary>
        protected virtual void OnPropertyChanged(PropertyChangedArgs args)
        {
            if (m_BCBaseObject != null)
            {
                CDataAccessServiceProvider.Instance.DocumentPort.SetDocumentDirty();
                DataAccess_ObjectModified state = new DataAccess_ObjectModified(m_BCBaseObject, args.ModificationType);
                state.ChangedProperty = args.PropertyName;
                CStateServiceProvider.Instance.SetState(state);
            }
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        /// <summary>Announces that the wrapped object's name changed (the explorers show the new name).</summary>
        protected void OnNameChanged()
        {
            if (m_BCBaseObject != null)
            {
                DataAccess_ObjectModified state = new DataAccess_ObjectModified(m_BCBaseObject, ModificationType.Modify);
                state.ChangedProperty = "Name";
                CStateServiceProvider.Instance.SetState(state);
            }
            else
            {
                CStateServiceProvider.Instance.SetState(new Application_Refresh());
            }
        }

        internal void NotifyPropertyChanged(PropertyDescriptor descriptor)
        {
            OnPropertyChanged(descriptor, null);
        }

        /// <summary>The text of <paramref name="key"/> in the wrapper's table; null when the table or key is missing.</summary>
        internal string GetResourceText(string key)
        {
            ResourceManager manager = GetResourceManager();
            if (manager == null || key == null || s_missingResources.Contains(GetType()))
            {
                return null;
            }
            try
            {
                return manager.GetString(key);
            }
            catch (MissingManifestResourceException)
            {
                s_missingResources.Add(GetType());
                return null;
            }
        }

        internal string FormatResourceText(string text)
        {
            if (text == null || m_formatArgs == null || m_formatArgs.Length == 0)
            {
                return text;
            }
            try
            {
                return string.Format(text, m_formatArgs);
            }
            catch (FormatException)
            {
                return text;
            }
        }

        private static bool Matches(PropertyDescriptor descriptor, Attribute[] filter)
        {
            if (filter == null)
            {
                return true;
            }
            foreach (Attribute attribute in filter)
            {
                Attribute own = descriptor.Attributes[attribute.GetType()];
                if (own == null ? !attribute.IsDefaultAttribute() : !attribute.Match(own))
                {
                    return false;
                }
            }
            return true;
        }

        #region ICustomTypeDescriptor

        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return null;
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return null;
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return new EventDescriptorCollection(null);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return new EventDescriptorCollection(null);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return GetProperties(null);
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion
    }

    /// <summary>Shows a wrapper's properties as the sub-properties of one grid item.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PGWStruct : CustomTypeDescriptor
    {
        private readonly PGWBase m_instance;

        public PGWStruct(PGWBase instance)
            : base(TypeDescriptor.GetProvider(typeof(PGWStruct)).GetTypeDescriptor(typeof(PGWStruct)))
        {
            m_instance = instance;
        }

        /// <summary>The wrapper.</summary>
        public object Instance
        {
            get { return m_instance; }
        }

        public override string ToString()
        {
            return m_instance.ToString();
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return m_instance.GetProperties(null);
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return m_instance.GetProperties(attributes);
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return m_instance;
        }
    }
}
