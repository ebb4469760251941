// Stand-in for the host application's main window, part 2: the menu bar. The host's File, Edit and View commands,
// the plug-ins' [MenuItemServiceProviderMethod] items under their paths, and a show command for each [ToolWnd]
// window; enabled, visible and checked states are worked out whenever a menu opens or a shortcut is pressed.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.ADK.UI
{
    public partial class ShellWindow
    {
        private readonly MenuStrip m_menu = new MenuStrip();

        /// <summary>A menu item whose enabled, visible and checked states are asked for when its menu opens.</summary>
        private sealed class CommandItem : ToolStripMenuItem
        {
            private readonly Func<bool> m_enabled;
            private readonly Func<bool> m_visible;
            private readonly Func<bool> m_checked;
            private readonly EventHandler m_run;

            public CommandItem(string name, string text, Keys keys, Func<bool> enabled, Func<bool> visible, Func<bool> isChecked,
                EventHandler run)
                : base(text)
            {
                Name = name ?? text;
                Keys = keys;
                if (keys != Keys.None)
                {
                    ShortcutKeyDisplayString = TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString(keys);
                }
                m_enabled = enabled;
                m_visible = visible;
                m_checked = isChecked;
                m_run = run;
            }

            /// <summary>The shortcut; the shell handles it itself so that text boxes keep their editing keys.</summary>
            public Keys Keys { get; private set; }

            /// <summary>Asks the conditions again; a condition that throws does not hold.</summary>
            public void UpdateState()
            {
                Enabled = Ask(m_enabled);
                Available = Ask(m_visible);
                Checked = Ask(m_checked);
            }

            /// <summary>Runs the command if it is enabled now (errors are reported), then shows its new states.</summary>
            public void Execute()
            {
                UpdateState();
                if (!Enabled || !Available)
                {
                    return;
                }
                try
                {
                    m_run(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    CReports.ReportError(ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex);
                }
                UpdateState();
            }

            protected override void OnClick(EventArgs e)
            {
                base.OnClick(e);
                Execute();
            }

            private static bool Ask(Func<bool> condition)
            {
                try
                {
                    return condition();
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        private void InitializeMenus()
        {
            MainMenuStrip = m_menu;
            Controls.Add(m_menu);
            BuildMenus();
        }

        /// <summary>Builds the host's menus, then adds the plug-ins' items and the tool windows' show commands.</summary>
        private void BuildPackageMenus()
        {
            BuildMenus();
            foreach (MenuItemRegistration registration in MenuServiceProvider.Instance.MenuItems
                .OrderBy(item => item.Order).ThenBy(item => !item.IsSeparator))
            {
                if (registration.IsSeparator)
                {
                    AddSeparator(GetMenu(registration.Path).DropDownItems);
                }
                else
                {
                    int slash = registration.Path.LastIndexOf('/');
                    GetMenu(slash < 0 ? registration.Path : registration.Path.Substring(0, slash)).DropDownItems.Add(CreateItem(registration));
                }
            }
            foreach (Type type in ToolWindowsServiceProvider.Instance.ToolWindowTypes.Keys)
            {
                ToolWndAttribute attribute = (ToolWndAttribute)Attribute.GetCustomAttribute(type, typeof(ToolWndAttribute));
                if (attribute != null)
                {
                    ToolWindow window = ToolWindowsServiceProvider.Instance[type];
                    ToolStripItemCollection items = GetMenu(attribute.MenuName).DropDownItems;
                    AddSeparator(items);
                    items.Add(CreateItem(attribute.Id, window.Text, (Keys)attribute.Shortcut, () => true, (sender, e) => window.ActivateTool(true)));
                }
            }
        }

        private void BuildMenus()
        {
            m_menu.Items.Clear();
            DataAccessPort port = CDataAccessServiceProvider.Instance.DocumentPort;

            ToolStripMenuItem newDocument = CreateItem("File/NewDocument", "&New", Keys.None, () => true, (sender, e) => { });
            newDocument.DropDownItems.Add(new ToolStripMenuItem());
            newDocument.DropDownOpening += (sender, e) => FillNewMenu(newDocument.DropDownItems);
            GetMenu("File").DropDownItems.AddRange(new ToolStripItem[]
            {
                newDocument,
                CreateItem("File/Open", "&Open...", Keys.Control | Keys.O, () => true, (sender, e) => OpenDocument()),
                new ToolStripSeparator(),
                CreateItem("File/Save", "&Save", Keys.Control | Keys.S, () => port.IsLoaded, (sender, e) => SaveDocument(port.DocumentFullName)),
                CreateItem("File/SaveAs", "Save &As...", Keys.None, () => port.IsLoaded, (sender, e) => SaveDocument(null)),
                CreateItem("File/Close", "&Close", Keys.None, () => port.IsLoaded, (sender, e) => CloseDocument()),
                CreateItem("File/CloseEditor", "Close &Editor", Keys.Control | Keys.F4, () => ActiveEditor != null, (sender, e) => CloseActiveEditor()),
                new ToolStripSeparator(),
                CreateItem("File/Exit", "E&xit", Keys.None, () => true, (sender, e) => Close())
            });

            ApplicationServiceProvider application = ApplicationServiceProvider.Instance;
            GetMenu("Edit").DropDownItems.AddRange(new ToolStripItem[]
            {
                CreateItem("Edit/Undo", "&Undo", Keys.Control | Keys.Z, () => UpdateUndoRedo().UndoEnabled, (sender, e) => application.ActiveHistory.Undo()),
                CreateItem("Edit/Redo", "&Redo", Keys.Control | Keys.Y, () => UpdateUndoRedo().RedoEnabled, (sender, e) => application.ActiveHistory.Redo()),
                new ToolStripSeparator(),
                CreateItem("Edit/Cut", "Cu&t", Keys.Control | Keys.X, () => CanCopy(DragDropEffects.Move), (sender, e) => Copy(DragDropEffects.Move)),
                CreateItem("Edit/Copy", "&Copy", Keys.Control | Keys.C, () => CanCopy(DragDropEffects.Copy), (sender, e) => Copy(DragDropEffects.Copy)),
                CreateItem("Edit/Paste", "&Paste", Keys.Control | Keys.V, CanPaste, (sender, e) => Paste()),
                CreateItem("Edit/Delete", "&Delete", Keys.Delete, () => CurrentObject != null && CurrentObject.IsDeleteEnabled, (sender, e) => DeleteCurrentObject()),
                CreateItem("Edit/Rename", "Rena&me", Keys.F2, () => CurrentObject != null && CurrentObject.IsRenameEnabled, (sender, e) => RenameCurrentObject())
            });

            GetMenu("View").DropDownItems.Add(CreateItem("View/Refresh", "&Refresh", Keys.None, () => true,
                (sender, e) => CStateServiceProvider.Instance.SetState(new Application_Refresh())));
        }

        /// <summary>The menu with this path ("Run", "Run/Sub"), created (at the end of its parent) when missing.</summary>
        private ToolStripMenuItem GetMenu(string path)
        {
            ToolStripItemCollection items = m_menu.Items;
            ToolStripMenuItem menu = null;
            foreach (string name in path.Split('/'))
            {
                menu = items.OfType<ToolStripMenuItem>().FirstOrDefault(item => item.Name == name);
                if (menu == null)
                {
                    menu = new ToolStripMenuItem("&" + name);
                    menu.Name = name;
                    ToolStripMenuItem opened = menu;
                    menu.DropDownOpening += (sender, e) => RefreshCommands(opened.DropDownItems);
                    items.Add(menu);
                }
                items = menu.DropDownItems;
            }
            return menu;
        }

        private static void AddSeparator(ToolStripItemCollection items)
        {
            if (items.Count > 0 && !(items[items.Count - 1] is ToolStripSeparator))
            {
                items.Add(new ToolStripSeparator());
            }
        }

        /// <summary>An item for a plug-in's registered menu or context-menu command.</summary>
        private static CommandItem CreateItem(MenuItemRegistration registration)
        {
            CommandItem item = new CommandItem(registration.Path, registration.Text, (Keys)registration.Shortcut,
                () => registration.IsEnabled, () => registration.IsVisible, () => registration.IsChecked, registration.Invoke);
            item.ToolTipText = registration.ToolTip;
            return item;
        }

        /// <summary>An item for a host command; a path that <see cref="Application_DisabledMenuItems"/> names is disabled.</summary>
        private static CommandItem CreateItem(string path, string text, Keys keys, Func<bool> enabled, EventHandler run)
        {
            return new CommandItem(path, text, keys, () => !IsDisabled(path) && enabled(), () => true, () => false, run);
        }

        private static bool IsDisabled(string path)
        {
            Application_DisabledMenuItems disabled =
                CStateServiceProvider.Instance.GetState(typeof(Application_DisabledMenuItems)) as Application_DisabledMenuItems;
            return path != null && disabled != null && disabled.MenuPaths.Contains(path);
        }

        /// <summary>Updates the commands' states (also in submenus); true when any of them is visible.</summary>
        private static bool RefreshCommands(ToolStripItemCollection items)
        {
            bool any = false;
            foreach (ToolStripItem item in items)
            {
                CommandItem command = item as CommandItem;
                if (command != null)
                {
                    command.UpdateState();
                    any |= command.Available;
                }
            }
            return any;
        }

        /// <summary>Runs the command of a shortcut, unless the key belongs to the text box or grid that has the focus.</summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            CommandItem command = FindCommand(m_menu.Items, keyData);
            if (command != null && !(IsTextKey(keyData) && IsTextFocused()))
            {
                command.Execute();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private static CommandItem FindCommand(ToolStripItemCollection items, Keys keys)
        {
            foreach (ToolStripItem item in items)
            {
                CommandItem command = item as CommandItem;
                if (command != null && command.Keys == keys)
                {
                    return command;
                }
                ToolStripMenuItem menu = item as ToolStripMenuItem;
                command = menu == null ? null : FindCommand(menu.DropDownItems, keys);
                if (command != null)
                {
                    return command;
                }
            }
            return null;
        }

        /// <summary>Keys without Alt other than function keys are editing keys of text boxes and grids.</summary>
        private static bool IsTextKey(Keys keys)
        {
            Keys code = keys & Keys.KeyCode;
            return (keys & Keys.Alt) == 0 && (code < Keys.F1 || code > Keys.F24);
        }

        private bool IsTextFocused()
        {
            Control control = this;
            Control focused = null;
            while (control != null)
            {
                focused = control;
                control = control.Controls.Cast<Control>().FirstOrDefault(child => child.ContainsFocus);
            }
            for (; focused != null; focused = focused.Parent)
            {
                if (focused is TextBoxBase || focused is DataGridView || focused is PropertyGrid || focused is ComboBox || focused is UpDownBase)
                {
                    return true;
                }
            }
            return false;
        }

        #region File

        /// <summary>One New entry per registered document type and template.</summary>
        private void FillNewMenu(ToolStripItemCollection items)
        {
            items.Clear();
            foreach (KeyValuePair<string, DocumentManagementBase> type in CDataAccessServiceProvider.Instance.DocumentTypes)
            {
                string extension = type.Key;
                string[] templates = type.Value.DocumentExtensions[extension].Templates;
                foreach (string template in templates.Length > 0 ? templates : new string[] { null })
                {
                    items.Add(string.Format("{0} (*.{1})", template ?? "Document", extension.ToLowerInvariant()), null,
                        (sender, e) => NewDocument(extension, template));
                }
            }
        }

        private static string FileFilter(IEnumerable<string> extensions)
        {
            return string.Join("|", extensions.Select(ext => string.Format("{0} documents (*.{1})|*.{1}", ext, ext.ToLowerInvariant())));
        }

        private void NewDocument(string extension, string template)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = FileFilter(new[] { extension });
                if (dialog.ShowDialog(this) == DialogResult.OK && ConfirmSave())
                {
                    Report(() => CDataAccessServiceProvider.Instance.CreateDocument(dialog.FileName, template));
                }
            }
        }

        private void OpenDocument()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = FileFilter(CDataAccessServiceProvider.Instance.DocumentTypes.Keys);
                if (dialog.ShowDialog(this) == DialogResult.OK && ConfirmSave())
                {
                    Report(() => CDataAccessServiceProvider.Instance.OpenDocument(dialog.FileName));
                }
            }
        }

        /// <summary>Saves the document (the editors' changes applied first) under <paramref name="path"/>, or one the user picks.</summary>
        private bool SaveDocument(string path)
        {
            if (path == null)
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    string extension = Path.GetExtension(CDataAccessServiceProvider.Instance.DocumentPort.DocumentFullName).TrimStart('.');
                    dialog.Filter = FileFilter(new[] { extension.ToUpperInvariant() });
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                    {
                        return false;
                    }
                    path = dialog.FileName;
                }
            }
            return Report(() => CDataAccessServiceProvider.Instance.SaveDocument(path));
        }

        private void CloseDocument()
        {
            if (ConfirmSave())
            {
                CDataAccessServiceProvider.Instance.CloseDocument();
            }
        }

        /// <summary>
        /// Asks whether to save a document with changes (in the document or in its editors); false when the user
        /// cancelled or the save failed.
        /// </summary>
        private bool ConfirmSave()
        {
            DataAccessPort port = CDataAccessServiceProvider.Instance.DocumentPort;
            if (!port.IsLoaded || (!port.IsDirty && !EditorWindowsServiceProvider.Instance.EditorWindows.Any(editor => editor.Dirty)))
            {
                return true;
            }
            DialogResult answer = CReports.ReportInfo(string.Format("Save the changes to '{0}'?", Path.GetFileName(port.DocumentFullName)),
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            return answer == DialogResult.No || (answer == DialogResult.Yes && SaveDocument(port.DocumentFullName));
        }

        /// <summary>Runs a document command; an error is reported and counts as failure.</summary>
        private static bool Report(Func<bool> command)
        {
            try
            {
                return command();
            }
            catch (Exception ex)
            {
                CReports.ReportError(ex);
                return false;
            }
        }

        #endregion

        #region Edit

        private static ApplicationServiceProvider UpdateUndoRedo()
        {
            ApplicationServiceProvider.Instance.UpdateUndoRedoEnabledStates();
            return ApplicationServiceProvider.Instance;
        }

        /// <summary>What the current object lets copy or cut (as a control or as a dragged item).</summary>
        private static bool CanCopy(DragDropEffects effect)
        {
            BCBase bc = CurrentObject;
            DragDropEffects allowed = bc is IDataSourceControl ? ((IDataSourceControl)bc).GetSourceEffects()
                : bc is IDataSourceItem ? ((IDataSourceItem)bc).GetSourceEffects() : DragDropEffects.None;
            return (allowed & effect) != DragDropEffects.None;
        }

        private static void Copy(DragDropEffects effect)
        {
            BCBase bc = CurrentObject;
            IDataSourceControl control = bc as IDataSourceControl;
            MenuServiceProvider.ToClipboard(control != null ? control.CreateDataObject(effect) : ItemData((IDataSourceItem)bc), effect);
        }

        /// <summary>The data object of a copied or dragged item.</summary>
        private static DataObject ItemData(IDataSourceItem source)
        {
            return DtoHelper.CreateDataObject(new[] { source.CreateDataItem() });
        }

        private static bool CanPaste()
        {
            IDataTargetItem target = CurrentObject as IDataTargetItem;
            IDataObject data = target == null ? null : Clipboard.GetDataObject();
            return data != null && target.GetTargetEffects(data) != DragDropEffects.None;
        }

        /// <summary>Pastes the clipboard into the current object.</summary>
        private static void Paste()
        {
            Transfer(CurrentObject as IDataTargetItem, Clipboard.GetDataObject());
        }

        /// <summary>Pastes or drops into the target and announces the objects the transfer changed.</summary>
        private static void Transfer(IDataTargetItem target, IDataObject data)
        {
            TransferDataDTArgs args = MenuServiceProvider.Instance.Transfer(target, data);
            if (args == null)
            {
                return;
            }
            foreach (object changed in args.ObjectsToUpdate ?? new object[] { target })
            {
                BCBase bc = changed as BCBase ?? CDataAccessServiceProvider.Instance.CreateBusinessClass(changed);
                if (bc != null)
                {
                    CStateServiceProvider.Instance.SetState(new DataAccess_ObjectModified(bc, ModificationType.Modify));
                }
            }
        }

        #endregion
    }
}
