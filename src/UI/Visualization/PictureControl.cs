/*
 * Shows an image in a picture box that fills a dashboard control. The user picks the image through
 * the properties object's open dialog, from the context menu item, a double-click or F2, or by
 * dropping either a project resource file or a Content Library thumbnail. Image bytes that are not
 * yet in the project are copied into its graphic resources by SaveFileToProjectResources, which
 * can rename the file to keep names unique. For copy and paste, CreateDataItem packs the resource
 * name and stream into tags, and ProcessTransferDataTags stores them again before setting the
 * image.
 */
using System;
using System.Collections;
using System.Linq;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.Arena.Logic;
using ELDENIA.Arena3D.Design;
using ELDENIA.Arena.Localization;

namespace ELDENIA.Arena.UI.Visualization
{
	/// <summary>
	/// Picture / Simple Logo control
	/// </summary>
	public class PictureControl : DashboardControl
	{
		public const string ControlId = "PictureControl";

		/// <summary>
		/// Compared case-insensitively with the file extension while dragging, so "Logo.PNG"
		/// matches ".png"; any other extension leaves the drag effect at None.
		/// </summary>
		private static string[] IMAGE_EXTENSIONS_SUPPORTED = { ".png", ".bmp", ".jpg", ".jpeg", ".gif", ".ico", ".emf", ".wmf" };

		private DragHelper m_dragHelper;
		protected ToolStripMenuItem m_item;
		private IContainer components;

		public PictureControl()
		{
			InitializeComponent();
            this.DisplayName = CServiceManager.Instance.ApplicationResourceReader.GetString("", "PictureControl.DisplayName");
			// InitializeComponent must run first because pictureBox1 is created there; the helper
			// is disposed in ControlDisposing.
			this.m_dragHelper = new DragHelper(this.pictureBox1, this);
			this.InitProperties(new PictureControlProperties(this));
		}

		protected override void ControlDisposing()
		{
			this.m_dragHelper.Dispose();

			base.ControlDisposing();
		}

		protected override void InitializeContextMenu(ContextMenuStrip menuStrip)
		{
			// base first
			base.InitializeContextMenu(menuStrip);

			// new item
			this.m_item = new ToolStripMenuItem();
			this.m_item.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "PictureControl.m_item.Text");
			this.m_item.Font = new Font(this.m_item.Font, FontStyle.Bold);
			this.m_item.Click += Item_Click;

			// finalize
			menuStrip.Items.Insert(0, this.m_item);
			// Inserting at 0 and then at 1 puts the item first, with a separator directly below it
			// and above the items added by the base class.
			menuStrip.Items.Insert(1, new ToolStripSeparator());
		}

		public override void UpdateState()
		{
			base.UpdateState();

			// m_item is created in InitializeContextMenu, so that must have run before this.
			m_item.Enabled = !this.LayoutPanel.Locked;
		}

		#region picture handling

		/// <summary>
		/// The menu item, double-click and F2 all lead here, so the lock is checked again; only the
		/// menu item is disabled by UpdateState.
		/// </summary>
		protected virtual void OnItemClick()
		{
			if (!this.LayoutPanel.Locked)
    			((PictureControlProperties)this.Properties).ShowImageOpenDialog();
		}

		private void Item_Click(object sender, EventArgs e)
		{
			this.OnItemClick();
		}

		private void pictureBox1_MouseClick(object sender, MouseEventArgs e)
		{
			// The picture box covers the whole control and takes its clicks, so selection is
			// forwarded explicitly.
			this.Select();
		}

		private void pictureBox1_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			this.OnItemClick();

		}

		#endregion

		private void PictureControl_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyData includes modifier keys, so Shift+F2 does not match.
			if( e.KeyData == Keys.F2 )
			{
				// show open image dialog if user hits F2
				this.OnItemClick();
				e.Handled = true;
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);

			// With a 150x150 box, a 300x200 background image switches to Zoom, and a 100x100 image
			// stays centred. Only the background image is handled here, since Image already uses
			// SizeMode Zoom.
			if( this.pictureBox1.BackgroundImage != null )
			{
				// if image size is larger than container then changes to stretch mode
				if( this.pictureBox1.BackgroundImage.Size.Height > this.pictureBox1.Size.Height || this.pictureBox1.BackgroundImage.Size.Width > this.pictureBox1.Size.Width )
					this.pictureBox1.BackgroundImageLayout = ImageLayout.Zoom;
				else
					this.pictureBox1.BackgroundImageLayout = ImageLayout.Center;
			}
		}

		#region drag drop

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			// Starts as None, so only the cases accepted below allow a drop.
			drgevent.Effect = DragDropEffects.None;
			if( IsEditable )
			{
				// Three sources are handled: project data items, Content Library thumbnails, and
				// anything else, which is passed on to the layout panel.
				if (drgevent.Data.GetDataPresent(ELDENIA.ADK.UI.DtoHelper.FormatName))
				{
					DataItem[] items = DtoHelper.DataItemsFromDataObject(drgevent.Data);
					if (items != null && items.Length > 0)
					{
						// accepts image object
						var firstItem = items[0];
						if (firstItem.FullClassName == typeof(ResourceFile).FullName &&
							 firstItem.Tags != null && firstItem.Tags.ContainsKey("Name"))
						{
							// For a resource item, the "Name" tag holds the file name whose
							// extension is checked.
							string ext = Path.GetExtension((string)firstItem.Tags["Name"]);
							if (IMAGE_EXTENSIONS_SUPPORTED.Any(e => string.Compare(ext, e, true) == 0))
							{
								drgevent.Effect = DragDropEffects.Copy;
							}
						}
					}
				}
				else if (drgevent.Data.GetDataPresent("Coliseum:ThumbInfo:1.0"))
				{
					// support for Content Library
					string uri = drgevent.Data.GetData("Coliseum:ThumbInfo:1.0") as string;

					// accepts image object
					string ext = Path.GetExtension(Thumbnails.GetSourceFileName(uri));
					if (IMAGE_EXTENSIONS_SUPPORTED.Any(e => string.Compare(ext, e, true) == 0))
					{
						drgevent.Effect = DragDropEffects.Copy;
					}
				}
				else
				{
					// by default allows to respond to framework
					((IDropTarget)this.LayoutPanel).OnDragOver(drgevent);
				}
			}

			// then by default excludes framework to queue the event to any other control
			base.OnDragOver(drgevent);
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			if( IsEditable )
			{
				if (drgevent.Data.GetDataPresent(ELDENIA.ADK.UI.DtoHelper.FormatName))
				{
					DataItem[] items = DtoHelper.DataItemsFromDataObject(drgevent.Data);
					if (items != null && items.Length > 0)
					{
						// accepts image object
						var firstItem = items[0];
						if (firstItem.FullClassName == typeof(ResourceFile).FullName &&
							 firstItem.Tags != null && firstItem.Tags.ContainsKey("Name"))
						{
							((PictureControlProperties)Properties).ImageResource = (string)firstItem.Tags["Name"];
						}
					}
				}
				else if (drgevent.Data.GetDataPresent("Coliseum:ThumbInfo:1.0"))
				{
					// support for Content Library
					string uri = drgevent.Data.GetData("Coliseum:ThumbInfo:1.0") as string;
					// Library data or a file on disk is saved as a new resource. If the thumbnail
					// already refers to a project resource, nothing is saved and its file name is
					// used directly.
					ThumbData td = Thumbnails.GetThumbData(uri);

					string name = Path.GetFileName(td.File);
					if( td.LibraryResourceFile != null )
					{
						// Saving may rename name to a unique variant, and that name is what the
						// image is then set to.
						this.SaveFileToProjectResources(td.LibraryResourceFile.Data, ref name);
					}
					else if( td.ResourceFile == null )
					{
						// The file is opened with FileShare.ReadWrite so that a file another
						// process has open can still be read.
						this.SaveFileToProjectResources(new FileStream(td.File, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), ref name);
					}

					((PictureControlProperties)Properties).ImageResource = name;
				}
				else
				{
					// by default allows to respond to framework
					((IDropTarget)this.LayoutPanel).OnDragDrop(drgevent);
				}
			}

			// then by default excludes framework to queue the event to any other control
			base.OnDragDrop(drgevent);
		}

		/// <summary>
		/// The stream is only added when the resource exists and has data; the name tag is always
		/// written.
		/// </summary>
		public override DataItem CreateDataItem()
		{
			DataItem item = base.CreateDataItem();

			// keep ids of image resource as cloned object is probably gonna not have a name
			item.Tags = new SortedList();
			item.Tags.Add("ImageResourceName", ((PictureControlProperties)Properties).ImageResource);
			ResourceFile rf = GetResourceFile(((PictureControlProperties)Properties).ImageResource);
			if (rf != null && rf.ResourceStream != null)
				item.Tags.Add("ImageResource", rf.ResourceStream);

			return item;
		}

		public override DataObject CreateDataObject(DragDropEffects requestedOperation)
		{
			DataObject data = base.CreateDataObject(requestedOperation);
			// The base class may return null, so a fresh object is used in that case; a displayed
			// Image is then added as a bitmap format.
			if( data == null )
				data = new DataObject();

			{
				Image image = this.pictureBox1.Image;
				if( image != null )
					data.SetImage(image);
			}

			return data;
		}

		protected override void ProcessTransferDataTags(SortedList tags)
		{
			if( tags.ContainsKey("ImageResourceName") )
			{
				string name = (string)tags["ImageResourceName"];
				// "ImageResource" can be absent, which gives null here; then
				// SaveFileToProjectResources adds nothing, and only the name is applied.
				Stream data = (Stream)tags["ImageResource"];
				this.SaveFileToProjectResources(data, ref name);
				((PictureControlProperties)Properties).SetImage(this, name);
			}
		}

		#endregion

		protected ELDENIA.Arena3D.Design.Visualization DataRoot
		{
			get
			{
				// The as-cast yields null when the document root is not a visualization.
				return ((BCObjectBase)CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot).Data as ELDENIA.Arena3D.Design.Visualization;
			}
		}

		public ResourceFile GetResourceFile(string name)
		{
			return this.DataRoot.Library.GraphicResources.GetByName(name);
		}

		/// <summary>
		/// Appends a counter before the extension until the library accepts the name: if "logo.png"
		/// is taken, it tries "logo(1).png", then "logo(2).png", and so on.
		/// </summary>
		public ResourceFile AddResourceFile(string name)
		{
			// check duplication
			String uniqueName = name;
			int index = 0;
			while (!this.DataRoot.Library.IsResourceFileNameUnique(null, uniqueName))
			{
				index++;
				uniqueName = string.Format("{0}({1}){2}", Path.GetFileNameWithoutExtension(name), index, Path.GetExtension(name));
			}
			return this.DataRoot.Library.GraphicResources.Add(uniqueName, ResourceType.BackgroundImage);
		}

		public void SaveFileToProjectResources(Stream stream, ref string fileName)
		{
			// gets resource
			ResourceFile rf = this.GetResourceFile(fileName);

			// An existing resource is reused when it has data and either no stream is given or the
			// lengths match. For example, a stored 1000-byte "logo.png" and an incoming 1200-byte
			// stream give a new "logo(1).png".
			bool needToAdd = rf == null;

			if (rf != null)
			{
				Stream dataStream = rf.ResourceStream;
				needToAdd = dataStream == null || (stream != null && dataStream.Length != stream.Length);
			}

			if (needToAdd)
			{
				MemoryStream ms = null;
				if (stream != null)
				{
					ms = new MemoryStream();

					// Rewinds seekable streams so the whole content is copied even if they were
					// read before.
					if (stream.CanSeek)
						stream.Position = 0L;

					stream.CopyTo(ms);
					stream.Close();
				}

				if (ms != null)
				{
					rf = this.AddResourceFile(fileName);
					// Hands the possibly renamed resource name back to the caller through the ref
					// parameter.
					fileName = rf.Name;
					rf.ResourceStream = ms;
					// Marks the document as dirty and announces the new resource so other views
					// can update.
					CStateServiceProvider.Instance.SetState(new DataAccess_Dirty(true));
					CStateServiceProvider.Instance.SetState(new DataAccess_ObjectModified(new BCResourceFile(rf), ModificationType.Changed));
				}
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Public so that PictureControlProperties and DragHelper can reach the picture box; it is
		/// assigned in InitializeComponent.
		/// </summary>
		public System.Windows.Forms.PictureBox pictureBox1;

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.White;
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(150, 150);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox1.BackgroundImageLayout = ImageLayout.Center;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseClick);
			this.pictureBox1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDoubleClick);
			// 
			// PictureControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pictureBox1);
			this.AllowDrop = true;
			this.DisplayName = "Picture";
			this.IconKey = "image";
			this.Name = "";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PictureControl_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
