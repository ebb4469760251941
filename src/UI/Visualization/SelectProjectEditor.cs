/*
 * Lets a property grid choose a project through a modal dialog and store it as a path. ProjectItem
 * wraps either an open model or a bare file path. When the chosen item has no path, EditValue asks
 * it to generate an unused ".doe" name beside the current document, creates a new model and saves
 * it there. The returned path is just the file name when the project sits in the document's
 * folder, otherwise the full path.
 */
using ELDENIA.Arena.SimanDataProvider;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.ADK.UI;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.Arena.UI.Visualization
{
    public class ProjectItem
    {
        public ProjectItem(IModel model)
        {
            m_Model = model;
            m_FullName = model.FullName;
        }

        public ProjectItem(string fullName)
        {
            m_Model = null;
            m_FullName = fullName;
        }

        /// <summary>
        /// Only fills in a name when none is set, picking the first file that does not exist yet.
        /// </summary>
        public void GenerateFullName(string deriveFromPath)
        {
            if (String.IsNullOrEmpty(m_FullName))
            {
                // Example: for C:\work\plant.doe, candidates run plant.doe, plant1.doe,
                // plant2.doe; if the first two exist the name becomes plant2.doe.
                string template = Path.GetDirectoryName(deriveFromPath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(deriveFromPath) + "{0}.doe";

                // Assigning inside the test leaves m_FullName holding the last candidate tried,
                // which is the first free one.
                if (File.Exists(m_FullName = String.Format(template, String.Empty)))
                {
                    int index = 1;
                    while (File.Exists(m_FullName = String.Format(template, index)))
                    {
                        ++index;
                    }
                }
            }
        }

        public string GetRelatedPath(string deriveFromPath)
        {
            // String.Equals is ordinal, so folders that differ only in letter case count as
            // different and the full path is returned.
            if (String.Equals(Path.GetDirectoryName(deriveFromPath), Path.GetDirectoryName(m_FullName)))
            {
                return Path.GetFileName(m_FullName);
            }
            else
            {
                return m_FullName;
            }
        }

        public override string ToString()
        {
            if (m_Model != null)
            {
                return m_Model.Name;
            }
            else
            {
                // An item built from a path alone has no model and shows as the create-new entry.
                return "[Create new project]";
            }
        }

        public IModel Model
        {
            get
            {
                return m_Model;
            }
        }

        public string FullName
        {
            get
            {
                return m_FullName;
            }
        }		

        private IModel m_Model = null;
        private string m_FullName =null;	
    }

    internal class SelectProjectEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // A read-only property gets no edit button.
            if (context.PropertyDescriptor.IsReadOnly)
            {
                return UITypeEditorEditStyle.None;
            }
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            SelectProjectDialog dlg = new SelectProjectDialog();
            if (dlg.ShowDialog(CServiceManager.Instance.Parent) == DialogResult.OK)
            {
                string currentPath = CDataAccessServiceProvider.Instance.DocumentPort.DocumentFullName;

                // An item without a path stands for a new project: it gets a generated name and a
                // new model is saved under it before the path is returned.
                if (String.IsNullOrEmpty(dlg.SelectedProject.FullName))
                {
                    dlg.SelectedProject.GenerateFullName(currentPath);

                    IModels models = ArenaServiceProvider.Instance.Application.Models;
                    IModel model = models.Add();
                    model.SaveAs(dlg.SelectedProject.FullName);
                }

                return dlg.SelectedProject.GetRelatedPath(currentPath);
            }

            // Cancelling the dialog leaves the property value unchanged.
            return value;
        }
    }
}
