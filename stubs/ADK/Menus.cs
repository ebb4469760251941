// Stand-in for the host framework's menu service (ELDENIA.ADK.UI.Services.MenuServiceProvider): the registry of
// the plug-ins' main-menu and context-menu commands, their conditions, and the clipboard commands.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.States;

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>One registered menu command or separator.</summary>
    public class MenuItemRegistration
    {
        internal MenuItemRegistration(Type serviceType, MethodInfo method)
        {
            ServiceType = serviceType;
            Method = method;
        }

        /// <summary>Main menu: the item path ("Run/Go") or, for a separator, the menu ("Run"). Context menu: the item ID.</summary>
        public string Path { get; internal set; }

        public string Text { get; internal set; }

        public int Order { get; internal set; }

        public string ImageKey { get; internal set; }

        public string ToolTip { get; internal set; }

        public Shortcut Shortcut { get; internal set; }

        public string EnabledCondition { get; internal set; }

        public string VisibleCondition { get; internal set; }

        public string CheckedCondition { get; internal set; }

        /// <summary>Context menu only: full class names of the data objects whose nodes show the item.</summary>
        public string[] DataClasses { get; internal set; }

        public bool IsSeparator { get; internal set; }

        public Type ServiceType { get; private set; }

        public MethodInfo Method { get; private set; }

        /// <summary>False when the condition fails or the path is disabled by <see cref="Application_DisabledMenuItems"/>.</summary>
        public bool IsEnabled
        {
            get
            {
                Application_DisabledMenuItems disabled =
                    CStateServiceProvider.Instance.GetState(typeof(Application_DisabledMenuItems)) as Application_DisabledMenuItems;
                if (disabled != null && Array.IndexOf(disabled.MenuPaths, Path) >= 0)
                {
                    return false;
                }
                return MenuServiceProvider.EvaluateCondition(EnabledCondition, true);
            }
        }

        public bool IsVisible
        {
            get { return MenuServiceProvider.EvaluateCondition(VisibleCondition, true); }
        }

        public bool IsChecked
        {
            get { return MenuServiceProvider.EvaluateCondition(CheckedCondition, false); }
        }

        /// <summary>Calls the command on its service.</summary>
        public void Invoke(object sender, EventArgs e)
        {
            object service = Method.IsStatic ? null : CServiceManager.Instance.Services[ServiceType];
            Method.Invoke(service, new object[] { sender, e });
        }
    }

    /// <summary>The menu commands of the plug-ins, and the host's Cut/Copy/Paste.</summary>
    public class MenuServiceProvider
    {
        private static MenuServiceProvider s_instance;
        private readonly List<MenuItemRegistration> m_menuItems = new List<MenuItemRegistration>();
        private readonly List<MenuItemRegistration> m_contextMenuItems = new List<MenuItemRegistration>();

        private MenuServiceProvider()
        {
        }

        public static MenuServiceProvider Instance
        {
            get { return s_instance ?? (s_instance = new MenuServiceProvider()); }
        }

        /// <summary>Main-menu items and separators, ordered by Order.</summary>
        public IList<MenuItemRegistration> MenuItems
        {
            get { return m_menuItems.AsReadOnly(); }
        }

        /// <summary>Context-menu items, ordered by Order.</summary>
        public IList<MenuItemRegistration> ContextMenuItems
        {
            get { return m_contextMenuItems.AsReadOnly(); }
        }

        /// <summary>The context-menu items for a node whose business class wraps a data object of that class.</summary>
        public List<MenuItemRegistration> GetContextMenuItems(BCBase bc)
        {
            string dataClass = bc == null || bc.UnderlyingData == null ? null : bc.UnderlyingData.GetType().FullName;
            return m_contextMenuItems.FindAll(item => Array.IndexOf(item.DataClasses, dataClass) >= 0);
        }

        /// <summary>
        /// Evaluates a condition such as "!service.A.IsX or service.A.IsY AND service.B.IsZ" (AND binds tighter than OR)
        /// against the public bool methods of the services; an empty condition gives <paramref name="empty"/>.
        /// </summary>
        public static bool EvaluateCondition(string condition, bool empty)
        {
            if (string.IsNullOrWhiteSpace(condition))
            {
                return empty;
            }
            foreach (string alternative in Regex.Split(condition, @"\s+OR\s+", RegexOptions.IgnoreCase))
            {
                bool all = true;
                foreach (string term in Regex.Split(alternative, @"\s+AND\s+", RegexOptions.IgnoreCase))
                {
                    all &= EvaluateTerm(term.Trim());
                }
                if (all)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool EvaluateTerm(string term)
        {
            bool negate = term.StartsWith("!", StringComparison.Ordinal);
            string[] parts = term.TrimStart('!').Split('.');
            bool value = false;
            if (parts.Length == 3 && parts[0] == "service")
            {
                object service = CServiceManager.Instance.Services.FindByName(parts[1]);
                MethodInfo method = service == null ? null : service.GetType().GetMethod(parts[2], Type.EmptyTypes);
                value = method != null && method.ReturnType == typeof(bool) && (bool)method.Invoke(service, null);
            }
            return negate ? !value : value;
        }

        internal void RegisterMethod(Type serviceType, MethodInfo method)
        {
            foreach (object attribute in CServiceManager.GetRegistrationAttributes(method))
            {
                MenuItemServiceProviderMethodAttribute item = attribute as MenuItemServiceProviderMethodAttribute;
                ContextMenuItemServiceProviderMethodAttribute contextItem = attribute as ContextMenuItemServiceProviderMethodAttribute;
                MenuItemSeparatorAttribute separator = attribute as MenuItemSeparatorAttribute;
                MenuItemRegistration registration = new MenuItemRegistration(serviceType, method);
                if (item != null)
                {
                    registration.Path = item.MenuPath;
                    registration.Text = item.Text;
                    registration.Order = item.Order;
                    registration.ImageKey = item.ImageKey;
                    registration.ToolTip = item.ToolTip;
                    registration.Shortcut = item.Shortcut;
                    registration.EnabledCondition = item.EnabledCondition;
                    registration.VisibleCondition = item.VisibleCondition;
                    registration.CheckedCondition = item.CheckedCondition;
                    Add(m_menuItems, registration);
                }
                else if (separator != null)
                {
                    registration.Path = separator.Menu;
                    registration.Order = separator.Order;
                    registration.IsSeparator = true;
                    Add(m_menuItems, registration);
                }
                else if (contextItem != null)
                {
                    registration.Path = contextItem.Id;
                    registration.Text = contextItem.Text;
                    registration.Order = contextItem.Order;
                    registration.ImageKey = contextItem.ImageKey;
                    registration.ToolTip = contextItem.ToolTip;
                    registration.Shortcut = contextItem.Shortcut;
                    registration.EnabledCondition = contextItem.EnabledCondition;
                    registration.VisibleCondition = contextItem.VisibleCondition;
                    registration.CheckedCondition = contextItem.CheckedCondition;
                    registration.DataClasses = contextItem.DataClasses;
                    Add(m_contextMenuItems, registration);
                }
            }
        }

        private static void Add(List<MenuItemRegistration> list, MenuItemRegistration registration)
        {
            list.Add(registration);
            list.Sort((a, b) => a.Order.CompareTo(b.Order));
        }

        /// <summary>Cuts the selection of the focused control (or the context menu's control) to the clipboard.</summary>
        public void OnCutItem(object sender, EventArgs e)
        {
            ToClipboard(sender, DragDropEffects.Move);
        }

        /// <summary>Copies the selection of the focused control (or the context menu's control) to the clipboard.</summary>
        public void OnCopyItem(object sender, EventArgs e)
        {
            ToClipboard(sender, DragDropEffects.Copy);
        }

        /// <summary>Pastes the clipboard into the focused control (or the context menu's control).</summary>
        public void OnPasteItem(object sender, EventArgs e)
        {
            Paste(FindControl<IDataTargetItem>(sender));
        }

        /// <summary>Pastes the clipboard into <paramref name="target"/>; returns the transfer, or null when nothing was pasted.</summary>
        public TransferDataDTArgs Paste(IDataTargetItem target)
        {
            return Transfer(target, Clipboard.GetDataObject());
        }

        /// <summary>Drops or pastes <paramref name="data"/> on <paramref name="target"/>; returns the transfer, or null when nothing was transferred.</summary>
        public TransferDataDTArgs Transfer(IDataTargetItem target, IDataObject data)
        {
            if (data == null || target == null)
            {
                return null;
            }
            DragDropEffects allowed = target.GetTargetEffects(data);
            DataItem[] items = DtoHelper.DataItemsFromDataObject(data);
            DragDropEffects wanted = items != null && items.Length > 0 && items[0].Effects == DragDropEffects.Move
                ? DragDropEffects.Move : DragDropEffects.Copy;
            if ((allowed & wanted) == DragDropEffects.None)
            {
                return null;
            }
            TransferDataDTArgs args = new TransferDataDTArgs(data, wanted);
            target.TransferData(args);
            CDataAccessServiceProvider.Instance.DocumentPort.SetDocumentDirty();
            return args;
        }

        private static void ToClipboard(object sender, DragDropEffects effect)
        {
            IDataSourceControl source = FindControl<IDataSourceControl>(sender);
            if (source != null && (source.GetSourceEffects() & effect) != DragDropEffects.None)
            {
                ToClipboard(source.CreateDataObject(effect), effect);
            }
        }

        /// <summary>Puts <paramref name="data"/> on the clipboard, its items marked as cut (Move) or copied (Copy).</summary>
        public static void ToClipboard(DataObject data, DragDropEffects effect)
        {
            DataItem[] items = DtoHelper.DataItemsFromDataObject(data);
            if (items != null)
            {
                foreach (DataItem item in items)
                {
                    item.Effects = effect;
                }
            }
            Clipboard.SetDataObject(data, false);
        }

        /// <summary>The context menu's control or the focused control, or the nearest parent, that is a <typeparamref name="T"/>.</summary>
        private static T FindControl<T>(object sender) where T : class
        {
            ToolStripItem item = sender as ToolStripItem;
            ContextMenuStrip menu = item == null ? null : item.Owner as ContextMenuStrip;
            Control control = menu != null ? menu.SourceControl : null;
            if (control == null && Form.ActiveForm != null)
            {
                control = Form.ActiveForm.ActiveControl;
            }
            while (control != null && !(control is T))
            {
                control = control.Parent;
            }
            return control as T;
        }
    }
}
