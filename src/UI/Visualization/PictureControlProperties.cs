/*
 * Backs the property grid of a dashboard picture control: it reads and writes the picture box's
 * back color, size mode and image resource name, and saves them as a small XML fragment. Each user
 * edit of these settings goes through History.DoAction with a paired do and undo delegate, and
 * each delegate finds the control again by its root path. Image names resolve through the parent
 * control's resource files, and a placeholder background shows when none resolves. While the image
 * editor runs, it reports the chosen stream and file name through IUITypeEditorFeedback, and
 * ShowImageOpenDialog then saves them into the project resources.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Navigation;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.Arena3D.Design;
using System.IO;
using ELDENIA.Arena.UI.Dialogs.Visualization;
using System.Drawing.Drawing2D;
using ELDENIA.Arena.SimanDataProvider;
using System.Drawing.Design;

namespace ELDENIA.Arena.UI.Visualization
{
    [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Picture.PictureControlProperties")]
    public class PictureControlProperties : DashboardControlProperties, IProvideFeedback, IUITypeEditorFeedback
    {
        //Private Members
        private PictureBox m_control;
        /// <summary>
        /// Name of the image resource. It is saved as the FileName element and shown as the Image
        /// property's text, and it becomes null after InitDefaults.
        /// </summary>
        private string m_fileName = string.Empty;
        /// <summary>
        /// EditorFeedback sets these two while the image editor runs, and ShowImageOpenDialog uses
        /// them. The name is empty when the edited stream is not a file stream.
        /// </summary>
        private string m_editorFileName;
        private Stream m_editorStream;

        public PictureControlProperties(PictureControl parent)
            : base(parent)
        {
            m_control = parent.pictureBox1;
        }

        protected Image GetImageResource(string name)
        {
            // Returns null when the parent has no resource file by that name, and ReloadImage
            // treats that as no image.
            ResourceFile resFile = ((PictureControl)Parent).GetResourceFile(name);
            if (resFile != null)
            {
                return ImageHelper.FromStreamSafe(resFile.ResourceStream);
            }
            return null;
        }

        #region Methods
        /// <summary>
        /// Applies a layout made by GetControlProperties. Elements are matched by name only, so
        /// their order and nesting do not matter and unknown elements are skipped. A FileName
        /// element loads the image at once.
        /// </summary>
        public override void SetControlProperties(string layout)
        {
            if (!string.IsNullOrEmpty(layout))
            {
                try
                {
                    XmlTextReader reader = new XmlTextReader(new StringReader(layout));
                    // Turns off resolution of external entities while the layout string is read.
                    reader.XmlResolver = null;
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.Name)
                            {
                                case "BackColor":
                                    m_control.BackColor = ColorTranslator.FromHtml(reader.ReadString());
                                    break;
                                case "SizeMode":
                                    // Enum.Parse throws on a name that is not a PictureBoxSizeMode
                                    // member. The catch below then ends parsing, and whatever was
                                    // applied before that point stays.
                                    m_control.SizeMode = (PictureBoxSizeMode)Enum.Parse(typeof(PictureBoxSizeMode), reader.ReadString());
                                    break;
                                case "FileName":
                                    m_fileName = reader.ReadString();
                                    SetImage(((PictureControl)Parent), m_fileName);
                                    break;
                            }
                        }
                    }
                    reader.Close();
                }
                catch { /* Continue */ }
            }
        }


        /// <summary>
        /// Writes what SetControlProperties reads, in the shape
        /// &lt;PictureBox&gt;&lt;BackColor&gt;White&lt;/BackColor&gt;&lt;SizeMode&gt;Zoom&lt;/SizeMode&gt;&lt;FileName&gt;logo.png&lt;/FileName&gt;&lt;/PictureBox&gt;.
        /// It returns null after reporting any error.
        /// </summary>
        public override string GetControlProperties()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                XmlTextWriter writer = new XmlTextWriter(new StringWriter(sb));
                writer.WriteStartElement("PictureBox");
                writer.WriteElementString("BackColor", ColorTranslator.ToHtml(m_control.BackColor));
                writer.WriteElementString("SizeMode", m_control.SizeMode.ToString());
                writer.WriteElementString("FileName", m_fileName);
                writer.WriteEndElement();
                writer.Close();
                return sb.ToString();
            }
            catch (Exception exception)
            {
                CReports.ReportError(exception);
            }
            return null;
        }

        public override void InitDefaults()
        {
            base.InitDefaults();
            // Resets the image name to null and reloads the picture through SetImage, without
            // adding anything to the undo history.
            SetImage(((PictureControl)Parent), null);
        }
        #endregion

        #region Properties
        [Category("CatDesign")]
        public Color BackColor
        {
            get { return m_control.BackColor; }
            set
            {
                // The old color and the root path are captured before DoAction, so undo restores
                // the color from before the edit. The delegates look the control up by path each
                // time they run instead of holding m_control.
                Color oldVal = m_control.BackColor;
                ActionHistoryPath path = GetRootPath();
                History.DoAction(delegate(ActionState s)
                {
                    PictureControl ctrl = ((PictureControl)GetContextByRootPath(path));
                    ctrl.pictureBox1.BackColor = value;
                    ctrl.Properties.Refresh();
                    return true;
                }
                       , delegate(ActionState s)
                {
                    PictureControl ctrl = ((PictureControl)GetContextByRootPath(path));
                    ctrl.pictureBox1.BackColor = oldVal;
                    ctrl.Properties.Refresh();
                    return true;
                });
            }
        }

        /// <summary>
        /// Records an image change as an undoable action. Undo restores the name that was current
        /// when this method was called, which may be empty or null.
        /// </summary>
        public void ActionImage(string fileName)
        {
            string oldFileName = m_fileName;
            ActionHistoryPath path = GetRootPath();
            History.DoAction(delegate(ActionState s)
            {
                PictureControl ctrl = ((PictureControl)GetContextByRootPath(path));
                SetImage(ctrl, fileName);
                ctrl.Properties.Refresh();
                return true;
            }
            , delegate(ActionState s)
            {
                PictureControl ctrl = ((PictureControl)GetContextByRootPath(path));
                SetImage(ctrl, oldFileName);
                ctrl.Properties.Refresh();
                return true;
            });
        }

        public void SetImage(PictureControl pCtrl, string fileName)
        {
            // Writes into the target control's own properties object, which can be a different
            // instance from this one when a history delegate calls it.
            PictureControlProperties props = (PictureControlProperties)pCtrl.Properties;
            props.m_fileName = fileName;
            props.ReloadImage();
        }

        /// <summary>
        /// Resolves m_fileName again on each call. A missing resource puts the placeholder in the
        /// background, and a found image clears the background so the placeholder is not drawn
        /// behind the picture.
        /// </summary>
        public void ReloadImage()
        {
            m_control.Image = GetImageResource(m_fileName);
            if (m_control.Image == null)
            {
                m_control.BackgroundImage = Visualization.images_globe_text;
            }
            else
            {
                m_control.BackgroundImage = null;
            }
        }

        [Category("CatBasic")]
        [TypeConverter(typeof(LibraryFileConverter))]
        public string ImageResource
        { 
            get { return m_fileName; }
            set 
            { 


                // The converter's list offers these two entries alongside the library file names.
                // Picking either one opens a browser instead of storing the text.
                if (value == "<Browse folders...>")
                {
                    ShowImageOpenDialog();
                }
                else if (value == "<Browse library...>")
                {
                    LibraryBrowserDialog dlg = new LibraryBrowserDialog(ResourceType.Images);
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        value = dlg.SelectedItem.Name;
                        LibraryResource resource = dlg.SelectedItem.Data as LibraryResource;
                        if (resource != null)
                        {
                            string fileName = resource.Name;
                            ((PictureControl)Parent).SaveFileToProjectResources(resource.Data, ref fileName);
                            ActionImage(fileName);
                        }
                    }
                    // The dialog is disposed whatever its result.
                    dlg.Dispose();
                }
                else
                {
                    // Any other text is taken as a resource name just as it is.
                    ActionImage(value);
                }
            }
        }

        public void ShowImageOpenDialog()
        {
            ImageEditor editor = new ImageEditor();
            // The context names the property "Image", which is the name EditorFeedback checks for
            // before it captures the editor's stream and file name.
            ITypeDescriptorContext ctx = new HistorySnapshotUITypeEditor.EditValueProvider(this, "Image");
            Image image = m_control.Image;
            Image newimage = (Image)editor.EditValue(ctx, ctx, image);
            // Saves only when the dialog was confirmed and returned a different Image instance.
            // The stream and name that get saved come from EditorFeedback, not from newimage.
            if (editor.DialogResult == DialogResult.OK && newimage != image)
            {
                ((PictureControl)Parent).SaveFileToProjectResources(m_editorStream, ref m_editorFileName);
                ActionImage(m_editorFileName);
            }
        }

        #region IUITypeEditorFeedback Members

        void IUITypeEditorFeedback.EditorFeedback(ITypeDescriptorContext context, UITypeEditor editor)
        {
            if (context.PropertyDescriptor.Name == "Image")
            {
                m_editorStream = ((ImageEditor)editor).OriginalStream;
                // Only a FileStream carries a file name, so any other stream gives an empty name
                // for the save.
                m_editorFileName = m_editorStream is FileStream ? Path.GetFileName(((FileStream)m_editorStream).Name) : string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// The drop-down lists only the four size modes given below, in that order, with display
        /// text from the named resource.
        /// </summary>
        [Category("CatBasic")]
        [TypeConverter(typeof(CustomEnumConverter))]
        [TypeConverterResource("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Picture.PictureBoxSizeModeEnumValues", typeof(PictureControlProperties))]
        [TypeConverterItems(new object[] { PictureBoxSizeMode.Zoom,
                                           PictureBoxSizeMode.CenterImage,
                                           PictureBoxSizeMode.Normal,
                                           PictureBoxSizeMode.StretchImage })]
        public PictureBoxSizeMode Layout
        {
            get { return m_control.SizeMode; }
            set 
            {
                // Uses the same do and undo pattern as BackColor, applied to the picture box size
                // mode.
                PictureBoxSizeMode oldVal = m_control.SizeMode;
                ActionHistoryPath path = GetRootPath();
                History.DoAction(delegate(ActionState s)
                {
                    PictureControl ctrl = ((PictureControl)GetContextByRootPath(path));
                    ctrl.pictureBox1.SizeMode = value;
                    ctrl.Properties.Refresh();
                    return true;
                }
                       , delegate(ActionState s)
                {
                    PictureControl ctrl = ((PictureControl)GetContextByRootPath(path));
                    ctrl.pictureBox1.SizeMode = oldVal;
                    ctrl.Properties.Refresh();
                    return true;
                });
            }
        }
        #endregion

        #region Help
        public override String HelpTopic { get { return "Dashboard_Controls_-_Picture.htm"; } }
        #endregion

        #region IProvideFeedback Members

        object IProvideFeedback.ConvertTo(TypeConverter mainConverter, ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // For string targets, the "Image" property shows the image name and every other
            // property shows empty text. Other target types go to the main converter.
            if (destinationType == typeof(string))
            {
                if (context.PropertyDescriptor.Name == "Image")
                {
                    return m_fileName;
                }
                return string.Empty;
            }
            return mainConverter.ConvertTo(context, culture, value, destinationType);
        }

        object IProvideFeedback.ConvertFrom(TypeConverter mainConverter, ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Convert only applies to string, try the normal conversion
            return mainConverter.ConvertFrom(context, culture, value);
        }
        #endregion
    }
}
