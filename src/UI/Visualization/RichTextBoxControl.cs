/*
 * Implements a dashboard text box that shows read-only rich text, along with the property object
 * the grid and layout storage work through. The properties class saves and loads colors, border,
 * word wrap and RTF as a small XML fragment, and wraps every grid edit in a History action. Each
 * do or undo delegate looks the control up again by its root path rather than keeping a reference
 * to it. Double-click, F2 and the bold context-menu item all go through EditRichText, which opens
 * the rich text editor only while the layout is unlocked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Xml;
using System.IO;
using System.Windows.Forms;

using ELDENIA.ADK;
using ELDENIA.ADK.TypeGallery;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Localization;
using ELDENIA.ADK.UI.Browsers;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.ADK.UI.ToolWindows.PropGrid;

using ELDENIA.Arena;
using ELDENIA.Arena.SimanDataProvider;
using ELDENIA.Arena.UI.Transactions;

namespace ELDENIA.Arena.UI.Visualization
{
	[PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Textbox.RichTextBoxControlProperties")]
	public class RichTextBoxControlProperties : DashboardControlProperties
	{
		public RichTextBoxControlProperties(RichTextBoxControl parent)
			:
			base(parent)
		{
		}

		/// <summary>
		/// Only plain text box settings can be converted, so an existing plain text box can be
		/// turned into this rich one.
		/// </summary>
		public override bool CanConvertFrom(LayoutControlProperties properties)
		{
			return properties is TextboxControlProperties;
		}

		protected override void ConvertFromCore(LayoutControlProperties properties)
		{
			base.ConvertFromCore(properties);

			// The as-cast skips the copy when the type differs, but the base conversion above
			// still runs. Plain Text goes into RawText, so it arrives without formatting.
			TextboxControlProperties textBoxProperties = properties as TextboxControlProperties;
			if (textBoxProperties != null)
			{
				((RichTextBoxControl)Parent).RtfBackColor = textBoxProperties.BackColor;
				((RichTextBoxControl)Parent).RtfForeColor = textBoxProperties.ForeColor;
				((RichTextBoxControl)Parent).BorderColor = textBoxProperties.BorderColor;
				((RichTextBoxControl)Parent).BorderLineWidth = textBoxProperties.BorderLineWidth;
				((RichTextBoxControl)Parent).BorderDashStyle = textBoxProperties.BorderDashStyle;

				((RichTextBoxControl)Parent).RawText = textBoxProperties.Text;
			}
		}

		/// <summary>
		/// Elements are matched by name at any depth and unknown names are skipped. A null or empty
		/// layout leaves every current value in place.
		/// </summary>
		public override void SetControlProperties(string layout)
		{
			if (!String.IsNullOrEmpty(layout))
			{
				// Any exception from malformed XML or an unparsable color, number, enum or bool
				// stops loading without a message, and values applied before it stay set.
				try
				{
					XmlTextReader reader = new XmlTextReader(new StringReader(layout));
					// A layout that contains a DOCTYPE throws here. The catch below swallows it,
					// so nothing more is read.
					reader.DtdProcessing = DtdProcessing.Prohibit;

					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.Element)
						{
							switch (reader.Name)
							{
								case "backColor":
									((RichTextBoxControl)Parent).RtfBackColor = ColorTranslator.FromHtml(reader.ReadString());
									break;
								case "foreColor":
									((RichTextBoxControl)Parent).RtfForeColor = ColorTranslator.FromHtml(reader.ReadString());
									break;
								case "borderColor":
									((RichTextBoxControl)Parent).BorderColor = ColorTranslator.FromHtml(reader.ReadString());
									break;
								case "borderLineWidth":
									((RichTextBoxControl)Parent).BorderLineWidth = int.Parse(reader.ReadString());
									break;
								case "borderDashStyle":
									((RichTextBoxControl)Parent).BorderDashStyle = (DashStyle)Enum.Parse(typeof(DashStyle), reader.ReadString());
									break;
								case "wordWrap":
									((RichTextBoxControl)Parent).WordWrap = bool.Parse(reader.ReadString());
									break;
								case "text":
									((RichTextBoxControl)Parent).Rtf = reader.ReadString();

									break;
							}
						}
					}

					reader.Close();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Writes one textbox element whose children use the names SetControlProperties reads, so a
		/// save followed by a load restores the same state. For example, width 2 and wrap on give
		/// &lt;borderLineWidth&gt;2&lt;/borderLineWidth&gt; and
		/// &lt;wordWrap&gt;True&lt;/wordWrap&gt;, which int.Parse and bool.Parse accept. On any
		/// failure the error is reported and null is returned.
		/// </summary>
		public override string GetControlProperties()
		{
			try
			{
				StringBuilder sb = new StringBuilder();
				XmlTextWriter writer = new XmlTextWriter(new StringWriter(sb));

				writer.WriteStartElement("textbox");

				writer.WriteElementString("backColor", ColorTranslator.ToHtml(((RichTextBoxControl)Parent).RtfBackColor));
				writer.WriteElementString("foreColor", ColorTranslator.ToHtml(((RichTextBoxControl)Parent).RtfForeColor));
				writer.WriteElementString("borderColor", ColorTranslator.ToHtml(((RichTextBoxControl)Parent).BorderColor));
				writer.WriteElementString("borderLineWidth", ((RichTextBoxControl)Parent).BorderLineWidth.ToString());
				writer.WriteElementString("borderDashStyle", ((RichTextBoxControl)Parent).BorderDashStyle.ToString());
				writer.WriteElementString("wordWrap", ((RichTextBoxControl)Parent).WordWrap.ToString());

				// A null Rtf produces an empty element, which loads back as an empty string and so
				// still shows the placeholder.
				writer.WriteElementString("text", ((RichTextBoxControl)Parent).Rtf);

				writer.WriteEndElement();
				writer.Close();

				return sb.ToString();
			}
			catch (Exception ex)
			{
				CReports.ReportError(ex);
			}

			return null;
		}

		/// <summary>
		/// A null Rtf makes the control show DefaultRTF while Rtf still returns null.
		/// </summary>
		public override void InitDefaults()
		{
			base.InitDefaults();

			((RichTextBoxControl)Parent).Rtf = null;
		}


		#region Text Color

		[Browsable(false)]
		public string RawText
		{
			get
			{
				return ((RichTextBoxControl)Parent).RawText;
			}
			// The old value and root path are captured before the action. The delegates resolve
			// the control from the path each time they run, so undo and redo act on whatever
			// instance sits at that path. Refresh updates the grid afterwards. The setters below
			// follow the same pattern.
			set
			{
				string oldVal = RawText;
				ActionHistoryPath path = GetRootPath();

				History.DoAction(
					 delegate(ActionState s)
					 {
						 RichTextBoxControl textBox = (RichTextBoxControl)GetContextByRootPath(path);

						 // RawText replaces the content without formatting and does not change the
						 // stored Rtf.
						 textBox.RawText = value;
						 textBox.Properties.Refresh();

						 return true;
					 },

					 delegate(ActionState s)
					 {
						 RichTextBoxControl textBox = (RichTextBoxControl)GetContextByRootPath(path);

						 textBox.RawText = oldVal;
						 textBox.Properties.Refresh();

						 return true;
					 }
				);
			}
		}

		/// <summary>
		/// Hidden from the grid. It exposes the stored Rtf, so setting empty text stores the empty
		/// string but displays DefaultRTF.
		/// </summary>
		[Browsable(false)]
		public string RichTextFormat
		{
			get
			{
				return ((RichTextBoxControl)Parent).Rtf;
			}
			set
			{
				string oldVal = RichTextFormat;
				ActionHistoryPath path = GetRootPath();

				History.DoAction(
					 delegate(ActionState s)
					 {
						 RichTextBoxControl textBox = (RichTextBoxControl)GetContextByRootPath(path);

						 textBox.Rtf = value;
						 textBox.Properties.Refresh();

						 return true;
					 },

					 delegate(ActionState s)
					 {
						 RichTextBoxControl textBox = (RichTextBoxControl)GetContextByRootPath(path);

						 textBox.Rtf = oldVal;
						 textBox.Properties.Refresh();

						 return true;
					 }
				);
			}
		}

		/// <summary>
		/// Gets or sets the background color of the text box.
		/// </summary>
		/// <value>The background color.</value>
		[Category("CatDesign")]
		public System.Drawing.Color BackColor
		{
			get
			{
				return ((RichTextBoxControl)Parent).RtfBackColor;
			}
			set
			{
				Color oldVal = ((RichTextBoxControl)Parent).RtfBackColor;
				ActionHistoryPath path = GetRootPath();

				History.DoAction(
					 delegate(ActionState s)
					 {
						 RichTextBoxControl textBox = (RichTextBoxControl)GetContextByRootPath(path);

						 textBox.RtfBackColor = value;
						 textBox.Properties.Refresh();

						 return true;
					 },

					 delegate(ActionState s)
					 {
						 RichTextBoxControl textBox = (RichTextBoxControl)GetContextByRootPath(path);

						 textBox.RtfBackColor = oldVal;
						 textBox.Properties.Refresh();

						 return true;
					 }
				);
			}
		}

		/// <summary>
		/// No setter: the Editor attribute gives the grid a button that opens RichEditTypeEditor,
		/// and the getter only supplies the label shown in the cell.
		/// </summary>
		[Category("CatBasic")]
		[Editor(typeof(RichEditTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string TextEditor
		{
			get
			{
				return "(Edit)";
			}
		}

		#endregion

		#region Border Style

		/// <summary>
		/// Gets or sets the border color of the text box.
		/// </summary>
		/// <value>The color of the border.</value>
		[Category("CatDesign")]
		public System.Drawing.Color BorderColor
		{
			get
			{
				return ((RichTextBoxControl)Parent).BorderColor;
			}
			set
			{
				Color oldVal = ((RichTextBoxControl)Parent).BorderColor;
				ActionHistoryPath path = GetRootPath();

				History.DoAction(
					 delegate(ActionState s)
					 {
						 RichTextBoxControl textBox = (RichTextBoxControl)GetContextByRootPath(path);

						 textBox.BorderColor = value;
						 textBox.Properties.Refresh();

						 return true;
					 },

					 delegate(ActionState s)
					 {
						 RichTextBoxControl textBox = (RichTextBoxControl)GetContextByRootPath(path);

						 textBox.BorderColor = oldVal;
						 textBox.Properties.Refresh();

						 return true;
					 }
				);
			}
		}

		/// <summary>
		/// Gets or sets the width of the border.
		/// </summary>
		/// <value>The width of the border.</value>
		[Category("CatDesign")]
		public int BorderLineWidth
		{
			get
			{
				return ((RichTextBoxControl)Parent).BorderLineWidth;
			}
			set
			{
				int oldVal = ((RichTextBoxControl)Parent).BorderLineWidth;
				ActionHistoryPath path = GetRootPath();

				History.DoAction(
					 delegate(ActionState s)
					 {
						 RichTextBoxControl textBox = (RichTextBoxControl)GetContextByRootPath(path);

						 // The control's setter also updates its Padding, so undo restores the
						 // inset as well as the drawn width.
						 textBox.BorderLineWidth = value;
						 textBox.Properties.Refresh();

						 return true;
					 },

					 delegate(ActionState s)
					 {
						 RichTextBoxControl textBox = (RichTextBoxControl)GetContextByRootPath(path);

						 textBox.BorderLineWidth = oldVal;
						 textBox.Properties.Refresh();

						 return true;
					 }
				);
			}
		}

		#endregion

		/// <summary>
		/// Gets or sets the word wrap.
		/// </summary>
		/// <value>The word wrap.</value>
		[Category("CatDesign")]
		public bool WordWrap
		{
			get
			{
				return ((RichTextBoxControl)Parent).WordWrap;
			}
			set
			{
				bool oldVal = WordWrap;
				ActionHistoryPath path = GetRootPath();

				History.DoAction(
					 delegate(ActionState s)
					 {
						 RichTextBoxControl textBox = (RichTextBoxControl)GetContextByRootPath(path);

						 textBox.WordWrap = value;
						 textBox.Properties.Refresh();

						 return true;
					 },

					 delegate(ActionState s)
					 {
						 RichTextBoxControl textBox = (RichTextBoxControl)GetContextByRootPath(path);

						 textBox.WordWrap = oldVal;
						 textBox.Properties.Refresh();

						 return true;
					 }
				);
			}
		}

		public override string HelpTopic
		{
			get
			{
				return "Dashboard_Controls_-_Text_Box.htm";
			}
		}
	}

	/// <summary>
	/// Hosts a docked RichTextBoxExtended and draws its own border around it. The RTF that was set
	/// is kept separately from what the inner box shows.
	/// </summary>
	public class RichTextBoxControl : DashboardControl
	{
		public const string ControlId = "RichTextBoxControl";
		/// <summary>
		/// Placeholder RTF shown whenever the content has no text. It is never stored in m_rtf, so
		/// saving does not persist it.
		/// </summary>
		public const string DefaultRTF = @"{\rtf1 {\colortbl ;\red105\green105\blue105;}\cf1 Double-click to insert text\cf0}}";

		private Color m_borderColor;
		private int m_borderLineWidth;
		private DashStyle m_borderDashStyle;

		public RichTextBoxExtended richTextBox1;
		private DragHelper m_dragHelper;

		protected ToolStripMenuItem m_item;

		#region Construction/Destruction

		/// <summary>
		/// The RTF exactly as last assigned, including null. The inner box may show DefaultRTF
		/// instead, so Rtf returns this field and not the box content.
		/// </summary>
		private string m_rtf;

		/// <summary>
		/// m_item is used two lines below, so InitializeContextMenu must already have run. The
		/// localized strings replace the defaults set in InitializeComponent.
		/// </summary>
		public RichTextBoxControl()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			InitializeComponent();

			m_item.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "RichEditor.Text");

			DisplayName = CServiceManager.Instance.ApplicationResourceReader.GetString("", "RichTextBoxControl.DisplayName");

			m_dragHelper = new DragHelper(richTextBox1, this);
			InitProperties(new RichTextBoxControlProperties(this));

			// Sharing the menu means a right-click over the text shows the same menu as the
			// control's border area.
			richTextBox1.ContextMenuStrip = ContextMenuStrip;
		}

		/// <summary>
		/// The editor item is put first and shown bold, with a separator at index 1 between it and
		/// the base items.
		/// </summary>
		protected override void InitializeContextMenu(ContextMenuStrip menuStrip)
		{
			base.InitializeContextMenu(menuStrip);

			m_item = new ToolStripMenuItem();
			m_item.Text = "Text Editor";
			m_item.Font = new Font(m_item.Font, FontStyle.Bold);
			m_item.Click += new EventHandler(item_Click);

			menuStrip.Items.Insert(0, m_item);
			menuStrip.Items.Insert(1, new ToolStripSeparator());
		}

		public override void UpdateState()
		{
			base.UpdateState();
			// Matches the locked check in EditRichText, so a disabled item and a blocked
			// double-click agree.
			m_item.Enabled = !LayoutPanel.Locked;
		}

		private void item_Click(object sender, System.EventArgs e)
		{
			EditRichText();
		}

		/// <summary>
		/// The drag helper is disposed before the base teardown runs.
		/// </summary>
		protected override void ControlDisposing()
		{
			m_dragHelper.Dispose();

			base.ControlDisposing();
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// The inner box is read-only and its toolbar hidden, so content changes only through the
		/// editor dialog. Double-click and F2 are wired on both the wrapper and the inner box.
		/// </summary>
		private void InitializeComponent()
		{
			this.richTextBox1 = new RichTextBoxExtended();
			this.SuspendLayout();
			// 
			// richTextBox1
			// 
			this.richTextBox1.AcceptsTab = false;
			this.richTextBox1.AutoWordSelection = false;
			this.richTextBox1.DetectURLs = true;
			this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBox1.Location = new System.Drawing.Point(0, 0);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ReadOnly = true;
			this.richTextBox1.RichTextBox.BackColor = System.Drawing.Color.White;
			this.richTextBox1.RichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.richTextBox1.RichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBox1.RichTextBox.Location = new System.Drawing.Point(0, 0);
			this.richTextBox1.RichTextBox.Name = "rtb1";
			this.richTextBox1.RichTextBox.ReadOnly = true;
			this.richTextBox1.RichTextBox.Size = new System.Drawing.Size(242, 195);
			this.richTextBox1.RichTextBox.TabIndex = 1;
			this.richTextBox1.RichTextBox.DoubleClick += new System.EventHandler(this.richTextBox1_RichTextBox_DoubleClick);
			this.richTextBox1.RichTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.richTextBox1_RichTextBox_KeyDown);
			this.richTextBox1.ShowBold = true;
			this.richTextBox1.ShowCenterJustify = true;
			this.richTextBox1.ShowColors = true;
			this.richTextBox1.ShowCopy = true;
			this.richTextBox1.ShowCut = true;
			this.richTextBox1.ShowFont = true;
			this.richTextBox1.ShowFontSize = true;
			this.richTextBox1.ShowItalic = true;
			this.richTextBox1.ShowLeftJustify = true;
			this.richTextBox1.ShowOpen = false;
			this.richTextBox1.ShowPaste = true;
			this.richTextBox1.ShowRedo = true;
			this.richTextBox1.ShowRightJustify = true;
			this.richTextBox1.ShowSave = false;
			this.richTextBox1.ShowStamp = true;
			this.richTextBox1.ShowStrikeout = true;
			this.richTextBox1.ShowToolBarText = false;
			this.richTextBox1.ShowUnderline = true;
			this.richTextBox1.ShowUndo = true;
			this.richTextBox1.Size = new System.Drawing.Size(242, 195);
			this.richTextBox1.StampAction = StampActions.EditedBy;
			this.richTextBox1.StampColor = System.Drawing.Color.Blue;
			this.richTextBox1.TabIndex = 0;
			this.richTextBox1.Toolbar.AutoSize = false;
			this.richTextBox1.Toolbar.ButtonSize = new System.Drawing.Size(16, 16);
			this.richTextBox1.Toolbar.Divider = false;
			this.richTextBox1.Toolbar.DropDownArrows = true;
			this.richTextBox1.Toolbar.Location = new System.Drawing.Point(0, 0);
			this.richTextBox1.Toolbar.Name = "tb1";
			this.richTextBox1.Toolbar.ShowToolTips = true;
			this.richTextBox1.Toolbar.Size = new System.Drawing.Size(242, 26);
			this.richTextBox1.Toolbar.TabIndex = 0;
			this.richTextBox1.Toolbar.Visible = false;
			this.richTextBox1.Click += new System.EventHandler(this.richTextBox1_Click);
			this.richTextBox1.DoubleClick += new System.EventHandler(this.richTextBox1_DoubleClick);
			// 
			// RichTextBoxControl
			// 
			this.Controls.Add(this.richTextBox1);
			DisplayName = "Text Box";
			IconKey = "richtextbox";
			this.Name = "";
			this.Size = new System.Drawing.Size(242, 195);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Property to allow setting and retrieving the rich formatted text.
		/// </summary>
		public string Rtf
		{
			get
			{
				return m_rtf;
			}
			set
			{
				m_rtf = value;

				// Null becomes an empty string. If the loaded RTF has no plain text, for example
				// null or "{\rtf1 }", the placeholder is loaded instead, while m_rtf keeps the
				// value that was given.
				richTextBox1.RichTextBox.Rtf = value ?? string.Empty;
				if (string.IsNullOrEmpty(richTextBox1.RichTextBox.Text))
				{
					richTextBox1.RichTextBox.Rtf = DefaultRTF;
				}
				// Mono places no caret after Rtf is set, and reading the selection's alignment would throw.
				richTextBox1.RichTextBox.Select(0, 0);
			}
		}

		/// <summary>
		/// Property that allows control of the cells raw text.
		/// </summary>
		public string RawText
		{
			get
			{
				// While the placeholder is displayed, this returns its text rather than an empty
				// string.
				return richTextBox1.RichTextBox.Text;
			}
			set
			{
				// Writes only to the inner box; m_rtf and therefore Rtf and the saved layout are
				// left unchanged.
				richTextBox1.RichTextBox.Text = value;
			}

		}

		#region Text Textbox

		/// <summary>
		/// Property that controls whether text wraps in the cell.
		/// </summary>
		public bool WordWrap
		{
			get
			{
				return richTextBox1.RichTextBox.WordWrap;
			}
			set
			{
				richTextBox1.RichTextBox.WordWrap = value;
			}
		}

		/// <summary>
		/// Property that controls the font color of then text in the cell.
		/// </summary>
		public Color RtfForeColor
		{
			get
			{
				return richTextBox1.RichTextBox.ForeColor;
			}
			set
			{
				richTextBox1.RichTextBox.ForeColor = value;
			}
		}

		/// <summary>
		/// Property that controls the backgorund color of the text area.
		/// </summary>
		public Color RtfBackColor
		{
			get
			{
				return richTextBox1.RichTextBox.BackColor;
			}
			set
			{
				richTextBox1.RichTextBox.BackColor = value;
			}
		}

		#endregion

		#region Borders
		/// <summary>
		/// The border color of the cell 
		/// </summary>
		public Color BorderColor
		{
			get { return m_borderColor; }
			set
			{
				m_borderColor = value;
				// Invalidate makes OnPaint redraw the border with the new color.
				Invalidate();
			}
		}

		/// <summary>
		/// The border width of the cell
		/// </summary>
		public int BorderLineWidth
		{
			get { return m_borderLineWidth; }
			set
			{
				m_borderLineWidth = value;
				// Padding equal to the width on every side insets the docked inner box, so it does
				// not cover the border drawn in the control's margin.
				Padding = new Padding(value);
			}
		}

		/// <summary>
		/// The border style for the cell
		/// </summary>
		public DashStyle BorderDashStyle
		{
			get { return m_borderDashStyle; }
			set
			{
				m_borderDashStyle = value;
				Invalidate();
			}
		}
		#endregion

		protected override void OnExpressionValueChanged(ExpressionEventArgs args)
		{
			base.OnExpressionValueChanged(args);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// A width of 0 or less draws no border.
			if (m_borderLineWidth > 0)
			{
				using (Pen pen = new Pen(new SolidBrush(m_borderColor), m_borderLineWidth))
				{
					pen.DashStyle = m_borderDashStyle;

					// The pen is centered on the rectangle outline, so the rectangle is inset by
					// half the width and shrunk by the full width to keep the stroke inside the
					// client area. For width 3 on a 242×195 control, originPos is 1 and the
					// rectangle is (1, 1, 239, 192).
					int penSize = (int)pen.Width;
					int originPos = (int)(pen.Width / 2);
					Rectangle rect = new Rectangle(ClientRectangle.X + originPos, ClientRectangle.Y + originPos, ClientRectangle.Width - penSize, ClientRectangle.Height - penSize);
					e.Graphics.DrawRectangle(pen, rect);
				}
			}
		}

		public override void InitSimulation(RuntimeState state)
		{
			base.InitSimulation(state);
		}

		public override void FinishSimulation(RuntimeState state)
		{
			base.FinishSimulation(state);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);

			// Clicks on the margin around the inner box give this control focus and its selected
			// outline.
			Select();
		}

		#region Event Handlers

		private void richTextBox1_Click(object sender, EventArgs e)
		{
			Select(); // this is needed, so we can get focus and show the 'selected' box around the control
		}

		private void richTextBox1_DoubleClick(object sender, System.EventArgs e)
		{
			EditRichText();
		}

		private void richTextBox1_RichTextBox_DoubleClick(object sender, System.EventArgs e)
		{
			EditRichText();
		}

		private void richTextBox1_RichTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F2)
			{
				EditRichText();
				// Handled keeps F2 from reaching the read-only box.
				e.Handled = true;
			}
		}

		/// <summary>
		/// Passes Properties as the editing context and the stored Rtf, not the displayed
		/// placeholder, to the type editor. The editor builds its RichEditor dialog through
		/// GetUITypeEditorDlgInstance.
		/// </summary>
		public void EditRichText()
		{
			if (!LayoutPanel.Locked)
			{
				RichEditTypeEditor richEdit = new RichEditTypeEditor();

				richEdit.EditValue(Properties, Rtf);
			}
		}

		#endregion

		#region Text Actions

		/// <summary>
		/// An undoable RTF change. Instead of refreshing the grid, it notifies the layout panel of
		/// an Update on both do and undo.
		/// </summary>
		public void ActionSetRtf(string value)
		{
			string oldValue = Rtf;
			ActionHistoryPath path = GetRootPath();

			History.DoAction(
				 delegate(ActionState s)
				 {
					 RichTextBoxControl textBox = (RichTextBoxControl)GetContextByRootPath(path);
					 textBox.Rtf = value;
					 textBox.LayoutPanel.InvokeLayoutChanged(LayoutChangeType.Update);

					 return true;
				 },

				 delegate(ActionState s)
				 {
					 RichTextBoxControl textBox = (RichTextBoxControl)GetContextByRootPath(path);
					 textBox.Rtf = oldValue;
					 textBox.LayoutPanel.InvokeLayoutChanged(LayoutChangeType.Update);

					 return true;
				 }
			);
		}

		#endregion
	}
}
