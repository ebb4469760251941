/*
 * One user control holds the inner rich text box below a flat tool bar; each button made by
 * AddButton is mapped to the action it runs, and a single ButtonClick handler looks that action
 * up. Style and alignment actions go through SetSelectionFont or Align, which end in
 * UpdateButtons, and selection moves call UpdateButtons too, so the toggle buttons follow the
 * selection. The size button opens a menu of fixed sizes instead of running an action, while the
 * file, clipboard, colour and stamp actions work on the inner box directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace ELDENIA.Arena.UI.Visualization
{
	/// <summary>
	/// A rich text box under a tool bar of file, clipboard, undo, font, alignment, colour and stamp buttons; each
	/// Show* property shows or hides its button. A click in the text counts as a click on this control, and the
	/// control's context menu is the text box's too.
	/// </summary>
	public class RichTextBoxExtended : UserControl
	{
		/// <summary>
		/// Point sizes offered by the Size drop-down, one menu item each, in this order.
		/// </summary>
		private static readonly float[] FontSizes = { 8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 28, 36, 48, 72 };

		private readonly RichTextBoxInternal m_richTextBox;
		private readonly ToolBar m_toolBar;
		private readonly Dictionary<ToolBarButton, Action> m_actions = new Dictionary<ToolBarButton, Action>();
		private readonly ToolBarButton m_save, m_open, m_cut, m_copy, m_paste, m_undo, m_redo;
		private readonly ToolBarButton m_bold, m_italic, m_underline, m_strikeout;
		private readonly ToolBarButton m_left, m_center, m_right, m_font, m_fontSize, m_colors, m_stamp;
		/// <summary>
		/// Starts true because every ToolBarButton is created with its name as its text.
		/// </summary>
		private bool m_showToolBarText = true;

		public RichTextBoxExtended()
		{
			m_richTextBox = new RichTextBoxInternal();
			m_richTextBox.Dock = DockStyle.Fill;
			m_richTextBox.Click += (s, e) => OnClick(e);
			// Keeps the toggle buttons in step when the caret or selection moves.
			m_richTextBox.SelectionChanged += (s, e) => UpdateButtons();

			m_toolBar = new ToolBar();
			m_toolBar.Appearance = ToolBarAppearance.Flat;
			m_toolBar.Dock = DockStyle.Top;
			// A button with no entry in the map, such as the Size button, does nothing on a click.
			m_toolBar.ButtonClick += (s, e) => { Action action; if (m_actions.TryGetValue(e.Button, out action)) action(); };

			m_save = AddButton("Save", ToolBarButtonStyle.PushButton, SaveFile);
			m_open = AddButton("Open", ToolBarButtonStyle.PushButton, OpenFile);
			m_cut = AddButton("Cut", ToolBarButtonStyle.PushButton, () => m_richTextBox.Cut());
			m_copy = AddButton("Copy", ToolBarButtonStyle.PushButton, () => m_richTextBox.Copy());
			m_paste = AddButton("Paste", ToolBarButtonStyle.PushButton, () => m_richTextBox.Paste());
			m_undo = AddButton("Undo", ToolBarButtonStyle.PushButton, () => m_richTextBox.Undo());
			m_redo = AddButton("Redo", ToolBarButtonStyle.PushButton, () => m_richTextBox.Redo());
			m_bold = AddButton("Bold", ToolBarButtonStyle.ToggleButton, () => ToggleFontStyle(FontStyle.Bold));
			m_italic = AddButton("Italic", ToolBarButtonStyle.ToggleButton, () => ToggleFontStyle(FontStyle.Italic));
			m_underline = AddButton("Underline", ToolBarButtonStyle.ToggleButton, () => ToggleFontStyle(FontStyle.Underline));
			m_strikeout = AddButton("Strikeout", ToolBarButtonStyle.ToggleButton, () => ToggleFontStyle(FontStyle.Strikeout));
			m_left = AddButton("Left", ToolBarButtonStyle.ToggleButton, () => Align(HorizontalAlignment.Left));
			m_center = AddButton("Center", ToolBarButtonStyle.ToggleButton, () => Align(HorizontalAlignment.Center));
			m_right = AddButton("Right", ToolBarButtonStyle.ToggleButton, () => Align(HorizontalAlignment.Right));
			m_font = AddButton("Font", ToolBarButtonStyle.PushButton, ChooseFont);
			// A null action gives it no map entry; its sizes come only from the drop-down menu.
			m_fontSize = AddButton("Size", ToolBarButtonStyle.DropDownButton, null);
			m_fontSize.DropDownMenu = CreateFontSizeMenu();
			m_colors = AddButton("Color", ToolBarButtonStyle.PushButton, ChooseColor);
			m_stamp = AddButton("Stamp", ToolBarButtonStyle.PushButton, InsertStamp);

			StampAction = StampActions.EditedBy;
			StampColor = Color.Blue;

			// The fill box is added before the tool bar, so the tool bar docks to the top first
			// and the text fills the rest.
			Controls.Add(m_richTextBox);
			Controls.Add(m_toolBar);
		}

		#region Parts

		public RichTextBox RichTextBox
		{
			get { return m_richTextBox; }
		}

		public ToolBar Toolbar
		{
			get { return m_toolBar; }
		}

		#endregion

		#region Text box settings

		/// <summary>
		/// These settings read and write the inner box and hold no state of their own.
		/// </summary>
		public bool AcceptsTab
		{
			get { return m_richTextBox.AcceptsTab; }
			set { m_richTextBox.AcceptsTab = value; }
		}

		public bool AutoWordSelection
		{
			get { return m_richTextBox.AutoWordSelection; }
			set { m_richTextBox.AutoWordSelection = value; }
		}

		public bool DetectURLs
		{
			get { return m_richTextBox.DetectUrls; }
			set { m_richTextBox.DetectUrls = value; }
		}

		public bool ReadOnly
		{
			get { return m_richTextBox.ReadOnly; }
			set { m_richTextBox.ReadOnly = value; }
		}

		/// <summary>
		/// What the stamp button writes: the user's name, the date and time, or both (flags).
		/// </summary>
		public StampActions StampAction { get; set; }

		public Color StampColor { get; set; }

		#endregion

		#region Buttons shown

		/// <summary>
		/// Each Show property stores nothing itself; it reads and sets its button's Visible flag.
		/// </summary>
		public bool ShowSave { get { return m_save.Visible; } set { m_save.Visible = value; } }
		public bool ShowOpen { get { return m_open.Visible; } set { m_open.Visible = value; } }
		public bool ShowCut { get { return m_cut.Visible; } set { m_cut.Visible = value; } }
		public bool ShowCopy { get { return m_copy.Visible; } set { m_copy.Visible = value; } }
		public bool ShowPaste { get { return m_paste.Visible; } set { m_paste.Visible = value; } }
		public bool ShowUndo { get { return m_undo.Visible; } set { m_undo.Visible = value; } }
		public bool ShowRedo { get { return m_redo.Visible; } set { m_redo.Visible = value; } }
		public bool ShowBold { get { return m_bold.Visible; } set { m_bold.Visible = value; } }
		public bool ShowItalic { get { return m_italic.Visible; } set { m_italic.Visible = value; } }
		public bool ShowUnderline { get { return m_underline.Visible; } set { m_underline.Visible = value; } }
		public bool ShowStrikeout { get { return m_strikeout.Visible; } set { m_strikeout.Visible = value; } }
		public bool ShowLeftJustify { get { return m_left.Visible; } set { m_left.Visible = value; } }
		public bool ShowCenterJustify { get { return m_center.Visible; } set { m_center.Visible = value; } }
		public bool ShowRightJustify { get { return m_right.Visible; } set { m_right.Visible = value; } }
		public bool ShowFont { get { return m_font.Visible; } set { m_font.Visible = value; } }
		public bool ShowFontSize { get { return m_fontSize.Visible; } set { m_fontSize.Visible = value; } }
		public bool ShowColors { get { return m_colors.Visible; } set { m_colors.Visible = value; } }
		public bool ShowStamp { get { return m_stamp.Visible; } set { m_stamp.Visible = value; } }

		/// <summary>
		/// Whether the buttons carry their names; the names always serve as tool tips.
		/// </summary>
		public bool ShowToolBarText
		{
			get { return m_showToolBarText; }
			set
			{
				m_showToolBarText = value;
				// Hidden buttons are relabelled too, so one shown later matches the setting.
				foreach (ToolBarButton button in m_toolBar.Buttons)
				{
					// ToolTipText still holds the name, so turning text back on restores it;
					// turned off, the Bold button keeps an empty caption and the tool tip Bold.
					button.Text = value ? button.ToolTipText : string.Empty;
				}
			}
		}

		#endregion

		protected override void OnContextMenuStripChanged(EventArgs e)
		{
			// Copied on every change, so a later assignment, null included, also reaches the inner
			// box.
			m_richTextBox.ContextMenuStrip = ContextMenuStrip;
			base.OnContextMenuStripChanged(e);
		}

		#region Button actions

		private ToolBarButton AddButton(string name, ToolBarButtonStyle style, Action action)
		{
			// The name is both caption and tool tip; ShowToolBarText later blanks only the
			// caption.
			ToolBarButton button = new ToolBarButton(name);
			button.Style = style;
			button.ToolTipText = name;
			m_toolBar.Buttons.Add(button);
			if (action != null)
			{
				m_actions.Add(button, action);
			}
			return button;
		}

		private ContextMenu CreateFontSizeMenu()
		{
			ContextMenu menu = new ContextMenu();
			foreach (float size in FontSizes)
			{
				// A fresh local on each turn, so each item's handler captures its own size.
				float s = size;
				// Only the size changes: picking 14 on a 10-point bold Arial selection gives
				// 14-point bold Arial, while a mixed selection takes the box's family and style.
				menu.MenuItems.Add(size.ToString(CultureInfo.CurrentCulture), (o, e) => SetSelectionFont(new Font(SelectionFont.FontFamily, s, SelectionFont.Style)));
			}
			return menu;
		}

		/// <summary>
		/// The font of the selection, or the box's font when the selection mixes fonts.
		/// </summary>
		private Font SelectionFont
		{
			get { return m_richTextBox.SelectionFont ?? m_richTextBox.Font; }
		}

		private void SetSelectionFont(Font font)
		{
			m_richTextBox.SelectionFont = font;
			// Every font change ends here, so the toggles show the result, e.g. after a bold font
			// is picked in ChooseFont the Bold button is pushed.
			UpdateButtons();
		}

		private void ToggleFontStyle(FontStyle style)
		{
			Font font = SelectionFont;
			// XOR flips only the given flag: Bold|Underline ^ Underline gives Bold. The current
			// state comes from the selection's font, not from the button's Pushed flag.
			SetSelectionFont(new Font(font, font.Style ^ style));
		}

		private void Align(HorizontalAlignment alignment)
		{
			m_richTextBox.SelectionAlignment = alignment;
			// UpdateButtons then pushes only the chosen alignment and releases the other two.
			UpdateButtons();
		}

		/// <summary>
		/// Pushes the style and alignment buttons that match the selection.
		/// </summary>
		private void UpdateButtons()
		{
			Font font = SelectionFont;
			// With a mixed selection the box's font stands in, so the buttons show its style
			// rather than the mix.
			m_bold.Pushed = font.Bold;
			m_italic.Pushed = font.Italic;
			m_underline.Pushed = font.Underline;
			m_strikeout.Pushed = font.Strikeout;
			m_left.Pushed = m_richTextBox.SelectionAlignment == HorizontalAlignment.Left;
			m_center.Pushed = m_richTextBox.SelectionAlignment == HorizontalAlignment.Center;
			m_right.Pushed = m_richTextBox.SelectionAlignment == HorizontalAlignment.Right;
		}

		private void ChooseFont()
		{
			using (FontDialog dialog = new FontDialog())
			{
				dialog.Font = SelectionFont;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					SetSelectionFont(dialog.Font);
				}
			}
		}

		private void ChooseColor()
		{
			using (ColorDialog dialog = new ColorDialog())
			{
				dialog.Color = m_richTextBox.SelectionColor;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					m_richTextBox.SelectionColor = dialog.Color;
				}
			}
		}

		/// <summary>
		/// Writes the stamp in the stamp colour at the caret, e.g. "Edited by jdoe 05/03/2024 10:15:00".
		/// </summary>
		private void InsertStamp()
		{
			List<string> parts = new List<string>();
			// Each set flag adds one part, and the parts are joined with a space; with neither
			// flag set nothing is inserted.
			if ((StampAction & StampActions.EditedBy) == StampActions.EditedBy)
			{
				parts.Add("Edited by " + Environment.UserName);
			}
			if ((StampAction & StampActions.DateTime) == StampActions.DateTime)
			{
				// The current culture's general date and time pattern.
				parts.Add(DateTime.Now.ToString(CultureInfo.CurrentCulture));
			}
			if (parts.Count > 0)
			{
				// The caret colour is saved and restored around the insert, so text typed after
				// the stamp keeps its earlier colour rather than StampColor.
				Color color = m_richTextBox.SelectionColor;
				m_richTextBox.SelectionColor = StampColor;
				m_richTextBox.SelectedText = string.Join(" ", parts.ToArray());
				m_richTextBox.SelectionColor = color;
			}
		}

		private void OpenFile()
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = "Rich Text Format (*.rtf)|*.rtf|Text (*.txt)|*.txt";
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					// FilterIndex is 1-based: the first entry (*.rtf) loads as RTF, the second as
					// plain text.
					m_richTextBox.LoadFile(dialog.FileName, dialog.FilterIndex == 1 ? RichTextBoxStreamType.RichText : RichTextBoxStreamType.PlainText);
				}
			}
		}

		private void SaveFile()
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = "Rich Text Format (*.rtf)|*.rtf|Text (*.txt)|*.txt";
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					// Same mapping as OpenFile, so the chosen filter decides the format written.
					m_richTextBox.SaveFile(dialog.FileName, dialog.FilterIndex == 1 ? RichTextBoxStreamType.RichText : RichTextBoxStreamType.PlainText);
				}
			}
		}

		#endregion
	}
}
