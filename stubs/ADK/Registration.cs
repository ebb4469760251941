// Stand-in for the host framework's registration attributes (ELDENIA.ADK.UI.Registration), by which the host
// finds a plug-in's services, business classes, property wrappers, editors, tool windows, states and menu items.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI.Registration
{
    /// <summary>When the host creates a service provider.</summary>
    public enum ServiceStartup
    {
        /// <summary>When the plug-in is registered.</summary>
        OnLoad,

        /// <summary>On its first lookup.</summary>
        OnRequest
    }

    /// <summary>Marks a plug-in service provider; names the service classes it needs first.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceProviderAttribute : Attribute
    {
        public ServiceProviderAttribute(ServiceStartup startup, string[] dependsOnServiceNames)
        {
            Startup = startup;
            DependsOn = dependsOnServiceNames ?? new string[0];
        }

        public ServiceStartup Startup { get; private set; }

        public string[] DependsOn { get; private set; }
    }

    /// <summary>Marks the business class of the data class with the given full name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BusinessClassAttribute : Attribute
    {
        public BusinessClassAttribute(string dataClassFullName)
        {
            DataClassFullName = dataClassFullName;
        }

        public string DataClassFullName { get; private set; }
    }

    /// <summary>Marks the property wrapper of the data class with the given full name.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class PropertyWrapperClassAttribute : Attribute
    {
        public PropertyWrapperClassAttribute(string dataClassFullName)
        {
            DataClassFullName = dataClassFullName;
        }

        public string DataClassFullName { get; private set; }
    }

    /// <summary>Marks the editor window of the data class with the given full name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EditorWndAttribute : Attribute
    {
        public EditorWndAttribute(string editorId, string dataObjectTypeName, string enableCondition, bool multipleInstances)
        {
            DataObjectTypeName = dataObjectTypeName;
            EnableCondition = enableCondition;
        }

        public string DataObjectTypeName { get; private set; }

        /// <summary>Menu-style condition ("service.Class.Method") that must hold to open the editor.</summary>
        public string EnableCondition { get; private set; }
    }

    /// <summary>Marks a tool window of the plug-in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ToolWndAttribute : Attribute
    {
        public ToolWndAttribute(string id, string helpTopic, bool visibleOnStart, bool floating, Shortcut shortcut, string menuName)
        {
            Id = id;
            HelpTopic = helpTopic;
            VisibleOnStart = visibleOnStart;
            Shortcut = shortcut;
            MenuName = menuName;
        }

        public string Id { get; private set; }

        public string HelpTopic { get; private set; }

        public bool VisibleOnStart { get; private set; }

        public Shortcut Shortcut { get; private set; }

        /// <summary>Main menu under which the window's show command sits.</summary>
        public string MenuName { get; private set; }
    }

    /// <summary>Marks a state class of the plug-in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StateAttribute : Attribute
    {
    }

    /// <summary>Marks a rule class (built with (packageId, priority)) that runs before the named state is set.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class StateRuleAttribute : Attribute
    {
        public StateRuleAttribute(string stateTypeName, int priority)
        {
            StateTypeName = stateTypeName;
            Priority = priority;
        }

        /// <summary>Class name of the state.</summary>
        public string StateTypeName { get; private set; }

        /// <summary>Rules run in ascending priority.</summary>
        public int Priority { get; private set; }
    }

    /// <summary>Marks a rule class that runs after the named state was set.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class StatePostRuleAttribute : StateRuleAttribute
    {
        public StatePostRuleAttribute(string stateTypeName, int priority)
            : base(stateTypeName, priority)
        {
        }
    }

    /// <summary>Marks a task-list item class of the plug-in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TaskListItemTypeAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a service method as a main-menu command. Conditions name public bool methods of services
    /// ("service.Class.Method"), combined with !, AND, OR.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class MenuItemServiceProviderMethodAttribute : Attribute
    {
        public MenuItemServiceProviderMethodAttribute(string menuPath, string text, int order, string imageKey, string toolTip,
            Shortcut shortcut, string enabledCondition)
            : this(menuPath, text, order, imageKey, toolTip, shortcut, enabledCondition, null, null)
        {
        }

        public MenuItemServiceProviderMethodAttribute(string menuPath, string text, int order, string imageKey, string toolTip,
            Shortcut shortcut, string enabledCondition, string visibleCondition, string checkedCondition)
        {
            MenuPath = menuPath;
            Text = text;
            Order = order;
            ImageKey = imageKey;
            ToolTip = toolTip;
            Shortcut = shortcut;
            EnabledCondition = enabledCondition;
            VisibleCondition = visibleCondition;
            CheckedCondition = checkedCondition;
        }

        /// <summary>Path of the item, e.g. "Run/Go".</summary>
        public string MenuPath { get; private set; }

        public string Text { get; private set; }

        public int Order { get; private set; }

        public string ImageKey { get; private set; }

        public string ToolTip { get; private set; }

        public Shortcut Shortcut { get; private set; }

        public string EnabledCondition { get; private set; }

        public string VisibleCondition { get; private set; }

        public string CheckedCondition { get; private set; }
    }

    /// <summary>
    /// Marks a service method as a context-menu command of explorer nodes. After the shortcut come, first, up to three
    /// conditions (enabled, visible, checked: entries that are null or start with "service." or "!service."), then the
    /// full class names of the data objects whose nodes show the item.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenuItemServiceProviderMethodAttribute : Attribute
    {
        public ContextMenuItemServiceProviderMethodAttribute(string id, string text, int order, string imageKey, string toolTip,
            Shortcut shortcut, params string[] conditionsAndDataClasses)
        {
            Id = id;
            Text = text;
            Order = order;
            ImageKey = imageKey;
            ToolTip = toolTip;
            Shortcut = shortcut;
            List<string> conditions = new List<string>();
            int index = 0;
            while (index < conditionsAndDataClasses.Length && conditions.Count < 3 && IsCondition(conditionsAndDataClasses[index]))
            {
                conditions.Add(conditionsAndDataClasses[index++]);
            }
            conditions.AddRange(new string[3 - conditions.Count]);
            EnabledCondition = conditions[0];
            VisibleCondition = conditions[1];
            CheckedCondition = conditions[2];
            DataClasses = new string[conditionsAndDataClasses.Length - index];
            Array.Copy(conditionsAndDataClasses, index, DataClasses, 0, DataClasses.Length);
        }

        public string Id { get; private set; }

        public string Text { get; private set; }

        public int Order { get; private set; }

        public string ImageKey { get; private set; }

        public string ToolTip { get; private set; }

        public Shortcut Shortcut { get; private set; }

        public string EnabledCondition { get; private set; }

        public string VisibleCondition { get; private set; }

        public string CheckedCondition { get; private set; }

        /// <summary>Full class names of the data objects whose nodes show the item.</summary>
        public string[] DataClasses { get; private set; }

        private static bool IsCondition(string entry)
        {
            return entry == null || entry.TrimStart().StartsWith("service.", StringComparison.Ordinal)
                || entry.TrimStart().StartsWith("!service.", StringComparison.Ordinal);
        }
    }

    /// <summary>Puts a separator into a main menu before the item of the given order.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class MenuItemSeparatorAttribute : Attribute
    {
        public MenuItemSeparatorAttribute(string menu, int order)
        {
            Menu = menu;
            Order = order;
        }

        public string Menu { get; private set; }

        public int Order { get; private set; }
    }
}
