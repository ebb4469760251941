// Stand-in for the host framework's service manager (ELDENIA.ADK.UI.CServiceManager): registers a plug-in
// assembly by its attributes, creates its service providers, and reads the application's string table.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Logging;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.ADK.UI
{
    /// <summary>The host's registry of plug-ins and their services.</summary>
    public class CServiceManager
    {
        private static CServiceManager s_instance;

        private readonly List<Assembly> m_packages = new List<Assembly>();
        private readonly ServiceCollection m_services = new ServiceCollection();
        private Form m_parent;

        private CServiceManager()
        {
            ApplicationResourceReader = new ApplicationResourceReader();
        }

        public static CServiceManager Instance
        {
            get { return s_instance ?? (s_instance = new CServiceManager()); }
        }

        /// <summary>The plug-ins' service providers by type; an on-request service is created on its first lookup.</summary>
        public ServiceCollection Services
        {
            get { return m_services; }
        }

        /// <summary>The main window (a hidden form until the shell sets its own).</summary>
        public Form Parent
        {
            get { return m_parent ?? (m_parent = new Form()); }
            set { m_parent = value; }
        }

        /// <summary>The first registered plug-in assembly; it holds the application's string tables.</summary>
        public Assembly ApplicationResourceAssembly { get; private set; }

        /// <summary>Reads "ELDENIA.Arena.UI.Localization.ApplicationStrings" of <see cref="ApplicationResourceAssembly"/>.</summary>
        public ApplicationResourceReader ApplicationResourceReader { get; private set; }

        /// <summary>
        /// Registers a plug-in assembly (once): its business classes, property wrappers, editors, tool windows, states,
        /// state rules, task-list item types and menu items, found by their attributes; then creates its OnLoad
        /// service providers, each after the services it depends on.
        /// </summary>
        public void RegisterPackage(Assembly assembly)
        {
            if (m_packages.Contains(assembly))
            {
                return;
            }
            m_packages.Add(assembly);
            if (ApplicationResourceAssembly == null)
            {
                ApplicationResourceAssembly = assembly;
            }

            string packageId = assembly.GetName().Name;
            List<Type> onLoad = new List<Type>();
            foreach (Type type in GetTypes(assembly))
            {
                RegisterType(type, packageId, onLoad);
            }
            foreach (Type type in onLoad)
            {
                m_services.Create(type);
            }
        }

        /// <summary>Calls <see cref="IPackageService.Initialize"/> of every created service (after a document loaded).</summary>
        public void InitializeServices()
        {
            foreach (object service in m_services.Instances)
            {
                IPackageService packageService = service as IPackageService;
                if (packageService != null)
                {
                    packageService.Initialize();
                }
            }
        }

        private void RegisterType(Type type, string packageId, List<Type> onLoad)
        {
            foreach (object attribute in GetRegistrationAttributes(type))
            {
                if (attribute is ServiceProviderAttribute)
                {
                    ServiceProviderAttribute service = (ServiceProviderAttribute)attribute;
                    m_services.Register(type, service);
                    if (service.Startup == ServiceStartup.OnLoad)
                    {
                        onLoad.Add(type);
                    }
                }
                else if (attribute is BusinessClassAttribute)
                {
                    CDataAccessServiceProvider.Instance.BusinessClassTypes[((BusinessClassAttribute)attribute).DataClassFullName] = type;
                }
                else if (attribute is PropertyWrapperClassAttribute)
                {
                    PGWBase.WrapperTypes[((PropertyWrapperClassAttribute)attribute).DataClassFullName] = type;
                }
                else if (attribute is EditorWndAttribute)
                {
                    EditorWindowsServiceProvider.Instance.EditorTypes[((EditorWndAttribute)attribute).DataObjectTypeName] =
                        new EditorRegistration(type, (EditorWndAttribute)attribute);
                }
                else if (attribute is ToolWndAttribute)
                {
                    ToolWindowsServiceProvider.Instance.RegisterToolWindow(type, ((ToolWndAttribute)attribute).Id);
                }
                else if (attribute is StateAttribute)
                {
                    CStateServiceProvider.Instance.StateTypes.Add(type);
                }
                else if (attribute is StateRuleAttribute)
                {
                    StateRuleAttribute rule = (StateRuleAttribute)attribute;
                    StateRuleBase instance = (StateRuleBase)Activator.CreateInstance(type,
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                        new object[] { packageId, rule.Priority }, null);
                    CStateServiceProvider.Instance.AddRule(rule.StateTypeName, instance, rule is StatePostRuleAttribute);
                }
                else if (attribute is TaskListItemTypeAttribute)
                {
                    TaskListControl.ItemTypes.Add(type);
                }
            }
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                MenuServiceProvider.Instance.RegisterMethod(type, method);
            }
        }

        /// <summary>
        /// The registration attributes (of ELDENIA.ADK.UI.Registration) on a member; other attributes are not built.
        /// </summary>
        internal static List<object> GetRegistrationAttributes(MemberInfo member)
        {
            List<object> result = new List<object>();
            foreach (Type attributeType in member.GetCustomAttributesData().Select(data => data.AttributeType).Distinct())
            {
                if (attributeType.Namespace == typeof(ServiceProviderAttribute).Namespace)
                {
                    result.AddRange(member.GetCustomAttributes(attributeType, false).Where(a => a.GetType() == attributeType));
                }
            }
            return result;
        }

        private static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return Array.FindAll(ex.Types, t => t != null);
            }
        }
    }

    /// <summary>The plug-ins' service providers.</summary>
    public class ServiceCollection
    {
        private readonly Dictionary<Type, ServiceProviderAttribute> m_registered = new Dictionary<Type, ServiceProviderAttribute>();
        private readonly Dictionary<Type, object> m_instances = new Dictionary<Type, object>();
        private readonly List<Type> m_creating = new List<Type>();

        /// <summary>The service of that type; an on-request service is created now. Null for an unknown type.</summary>
        public object this[Type serviceType]
        {
            get { return m_registered.ContainsKey(serviceType) ? Create(serviceType) : null; }
        }

        internal IEnumerable<object> Instances
        {
            get { return new List<object>(m_instances.Values); }
        }

        /// <summary>The service whose class has this (short) name, created if need be; null if none.</summary>
        public object FindByName(string className)
        {
            foreach (Type type in m_registered.Keys)
            {
                if (type.Name == className)
                {
                    return Create(type);
                }
            }
            return null;
        }

        internal void Register(Type type, ServiceProviderAttribute attribute)
        {
            m_registered[type] = attribute;
        }

        internal object Create(Type type)
        {
            object service;
            if (m_instances.TryGetValue(type, out service) || m_creating.Contains(type))
            {
                return service;
            }
            m_creating.Add(type);
            try
            {
                foreach (string dependency in m_registered[type].DependsOn)
                {
                    FindByName(dependency);
                }
                service = Activator.CreateInstance(type);
                m_instances[type] = service;
            }
            finally
            {
                m_creating.Remove(type);
            }
            if (service is IPackageService && CDataAccessServiceProvider.Instance.DocumentPort.IsLoaded)
            {
                ((IPackageService)service).Initialize();
            }
            return service;
        }
    }

    /// <summary>Reads the application's string table; a missing table or key gives back the key.</summary>
    public class ApplicationResourceReader
    {
        private const string TableName = "ELDENIA.Arena.UI.Localization.ApplicationStrings";
        private ResourceManager m_resources;
        private bool m_missing;

        internal ApplicationResourceReader()
        {
        }

        public string GetString(string key)
        {
            Assembly assembly = CServiceManager.Instance.ApplicationResourceAssembly;
            if (m_missing || assembly == null)
            {
                return key;
            }
            try
            {
                if (m_resources == null)
                {
                    m_resources = new ResourceManager(TableName, assembly);
                }
                return m_resources.GetString(key) ?? key;
            }
            catch (MissingManifestResourceException)
            {
                m_missing = true;
                return key;
            }
        }

        /// <summary>Reads <paramref name="key"/>; the section is always "" and ignored.</summary>
        public string GetString(string section, string key)
        {
            return GetString(key);
        }
    }
}
