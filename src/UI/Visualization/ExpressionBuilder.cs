/*
 * Lets the user compose an expression string, with Value and IsDirty reporting the text box
 * against the starting text. With a symbol table, LoadTree fills the tree and LoadElementTypes the
 * element-type list. Selecting a leaf makes Tree_AfterSelect rebuild one input row per
 * placeholder, and Add_Click substitutes those inputs into the item's expression. Both Add_Click
 * and a double-click in the element list go through InsertText. m_promptBoxes lines up with the
 * placeholders and m_elementTypeIds with the element-type combo, so both are indexed positionally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib;

namespace ArenaVis
{
    /// <summary>
    /// The Expression Builder dialog. The tree shows the display items of the expression symbols
    /// (ExpressionSymbols.TreeInfo) by their tree path; a selected item shows its description and
    /// one input per prompt, offering the names of the prompt's drop-down list, and "Add to
    /// Expression" inserts the item's expression with %1, %2, ... replaced by the inputs. The
    /// element list inserts the name of a model element; Check runs the ExpressionChecker.
    /// </summary>
    public class ExpressionBuilder : Form, IUITypeEditorDlg
    {
        #region Private Members

        private IPropertyEditor m_propEditor;
        private ExpressionSymbols m_symbols;
        /// <summary>
        /// The starting text, with null turned into empty; IsDirty compares against it.
        /// </summary>
        private string m_originalExpression;

        /// <summary>
        /// The input of each prompt of the selected item; input i stands for %(i+1).
        /// </summary>
        private List<ComboBox> m_promptBoxes;

        /// <summary>
        /// The element list of each entry of m_elementTypes.
        /// </summary>
        private List<SIMANObjectIDs> m_elementTypeIds;

        private TreeView m_tree;
        private Label m_description;
        private TableLayoutPanel m_prompts;
        private Button m_add;
        private ComboBox m_elementTypes;
        private ListBox m_elements;
        private TextBox m_expression;
        private Label m_status;
        private Button m_check;
        private ToolTip m_toolTip;

        #endregion

        public ExpressionBuilder(IPropertyEditor propEditor, string expression, ExpressionSymbols symbols)
        {
            m_propEditor = propEditor;
            m_symbols = symbols;
            // Null becomes empty, so IsDirty does not report a change for an empty text box.
            m_originalExpression = expression ?? string.Empty;
            m_promptBoxes = new List<ComboBox>();
            m_elementTypeIds = new List<SIMANObjectIDs>();

            InitializeComponent();

            m_expression.Text = m_originalExpression;

            // Without a symbol table (no model in playback) only the text can be edited.
            m_check.Enabled = m_symbols != null;
            if (m_symbols != null)
            {
                // The tree and element lists are filled only here, so the handlers that read
                // m_symbols are reached only when it is set.
                LoadTree();
                LoadElementTypes();
            }
        }

        #region IUITypeEditorDlg Members

        public bool IsDirty
        {
            // The text is compared as it stands, so editing back to the starting text reads as
            // unchanged.
            get { return m_expression.Text != m_originalExpression; }
        }

        public object Value
        {
            get { return m_expression.Text; }
        }

        /// <summary>
        /// Selects the tree item whose tree path and name, joined by '\', equal the tag, e.g.
        /// "Elements\Queues\Queue length".
        /// </summary>
        public void SetSelectedItem(string itemTag)
        {
            // Find with searchAllChildren matches node keys, which LoadTree sets to the path plus
            // the display name. An empty or null tag selects nothing, and the first match wins.
            TreeNode[] nodes = string.IsNullOrEmpty(itemTag) ? new TreeNode[0] : m_tree.Nodes.Find(itemTag, true);
            if (nodes.Length > 0)
            {
                // Setting SelectedNode raises AfterSelect, which builds the prompt rows for the
                // item.
                m_tree.SelectedNode = nodes[0];
            }
        }

        IPropertyEditor IPropertyEditorProvider.Properties
        {
            get { return m_propEditor; }
        }

        #endregion

        #region Symbol Tree

        /// <summary>
        /// One folder node per tree path segment (keyed by the path up to it, ending in '\') and
        /// one leaf per display item (keyed by its path and name), in the order of the item keys.
        /// </summary>
        private void LoadTree()
        {
            m_tree.BeginUpdate();
            // Ordering by key fixes both the order of the leaves and the order in which folders
            // are first created.
            foreach (DisplayItemInfo item in m_symbols.TreeInfo.DisplayItemInfo.Values.OrderBy(i => i.Key))
            {
                TreeNodeCollection nodes = m_tree.Nodes;
                string path = string.Empty;
                // Empty segments from doubled or trailing backslashes are dropped; a null path
                // puts the item at the root.
                foreach (string folder in (item.TreePath ?? string.Empty).Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Folder keys end in a backslash and leaf keys do not: with "A\B" as path and
                    // "C" as name, the folders are "A\" and "A\B\" and the leaf is "A\B\C". A
                    // folder and a leaf of the same name therefore never share a key.
                    path = path + folder + '\\';
                    // Searching only this level finds a folder created for an earlier item with
                    // the same path.
                    TreeNode[] found = nodes.Find(path, false);
                    nodes = ((found.Length > 0) ? found[0] : nodes.Add(path, folder)).Nodes;
                }

                TreeNode node = nodes.Add(path + item.DisplayName, item.DisplayName);
                // Only leaves carry an item, which AfterSelect and Add_Click read back; folders
                // keep a null Tag.
                node.Tag = item;
                node.ToolTipText = item.Description;
            }
            m_tree.EndUpdate();
        }

        /// <summary>
        /// Shows the description and the prompts of the selected item: one row per prompt, and one
        /// per placeholder beyond them (a module's own items name the module instance as %1).
        /// </summary>
        private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Folders have no DisplayItemInfo, so selecting one clears the rows and disables Add.
            DisplayItemInfo item = e.Node.Tag as DisplayItemInfo;

            m_prompts.SuspendLayout();
            // Disposing a control also removes it from the panel, so the loop ends once the panel
            // is empty.
            while (m_prompts.Controls.Count > 0)
            {
                m_prompts.Controls[0].Dispose();
            }
            m_promptBoxes.Clear();

            m_description.Text = (item != null) ? item.Description : string.Empty;
            m_add.Enabled = item != null;

            if (item != null)
            {
                // The row count is the larger of the prompt count and the highest %n in the
                // expression. For example, two prompts with an expression using %3 give three
                // rows, the third with no prompt.
                int count = item.Prompts.Count;
                foreach (Match match in Regex.Matches(item.Expression ?? string.Empty, @"%(\d+)"))
                {
                    count = Math.Max(count, int.Parse(match.Groups[1].Value));
                }

                for (int i = 0; i < count; i++)
                {
                    DisplayPromptInfo prompt = (i < item.Prompts.Count) ? item.Prompts[i] : null;

                    Label label = new Label();
                    label.AutoSize = true;
                    label.Anchor = AnchorStyles.Left;
                    // A row without a prompt is labelled from the item's DefID followed by "
                    // Name".
                    label.Text = ((prompt != null) ? prompt.Prompt : (Utility.SimanObjectIDToName(item.DefID) + " Name").Trim()) + ":";

                    ComboBox box = new ComboBox();
                    box.Dock = DockStyle.Fill;
                    box.Items.AddRange(GetChoices(item, prompt));
                    if (prompt != null)
                    {
                        box.Text = prompt.Default;
                        m_toolTip.SetToolTip(box, prompt.Description);
                    }

                    // Column 0 holds the label and column 1 the input, one row per placeholder.
                    m_prompts.Controls.Add(label, 0, i);
                    m_prompts.Controls.Add(box, 1, i);
                    m_promptBoxes.Add(box);
                }
            }
            m_prompts.ResumeLayout();
        }

        /// <summary>
        /// The names a prompt offers: with LoadDropDown, the element list, quick list and hidden
        /// list numbered by its DropDownList; for a placeholder without a prompt, the instances of
        /// the item's module definition.
        /// </summary>
        private object[] GetChoices(DisplayItemInfo item, DisplayPromptInfo prompt)
        {
            List<string> choices = new List<string>();
            if (prompt == null)
            {
                // A placeholder without a prompt offers the quick list of the item's own
                // definition.
                choices.AddRange(m_symbols.GetQuickList(item.DefID));
            }
            else if (prompt.LoadDropDown && prompt.DropDownList >= 0)
            {
                choices.AddRange(m_symbols.GetElementList((SIMANObjectIDs)prompt.DropDownList));
                choices.AddRange(m_symbols.GetQuickList((SIMANObjectIDs)prompt.DropDownList));
                // A null hidden list counts as holding no names.
                choices.AddRange(m_symbols.GetHiddenList(prompt.DropDownList) ?? new List<string>());
            }
            // Names repeated across the lists are dropped without regard to case, keeping the
            // first spelling.
            return choices.Distinct(StringComparer.OrdinalIgnoreCase).Cast<object>().ToArray();
        }

        private void Add_Click(object sender, EventArgs e)
        {
            // A double-click on a folder also reaches here and inserts nothing.
            DisplayItemInfo item = (m_tree.SelectedNode != null) ? m_tree.SelectedNode.Tag as DisplayItemInfo : null;
            if (item != null)
            {
                // Highest numbers first, so that %1 does not replace the front of %10.
                string text = item.Expression ?? string.Empty;
                for (int i = m_promptBoxes.Count; i > 0; i--)
                {
                    // A blank input replaces its placeholder with nothing. For example, with
                    // inputs "Q1" and "2", "NQ(%1) + %2" becomes "NQ(Q1) + 2".
                    text = text.Replace("%" + i, m_promptBoxes[i - 1].Text.Trim());
                }
                InsertText(text);
            }
        }

        #endregion

        #region Element List

        /// <summary>
        /// Offers every element list of the model that holds names.
        /// </summary>
        private void LoadElementTypes()
        {
            // Every SIMANObjectIDs value is tried, and only those with names are kept, in enum
            // order.
            foreach (SIMANObjectIDs id in Enum.GetValues(typeof(SIMANObjectIDs)))
            {
                if (m_symbols.GetElementList(id).Count > 0)
                {
                    // The ids are added in step with the combo items, so a selected index maps
                    // straight to its id.
                    m_elementTypeIds.Add(id);
                    m_elementTypes.Items.Add(Utility.SimanObjectIDToName(id));
                }
            }

            if (m_elementTypes.Items.Count > 0)
            {
                // Selecting the first entry raises SelectedIndexChanged, which fills the element
                // list.
                m_elementTypes.SelectedIndex = 0;
            }
        }

        private void ElementTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_elements.Items.Clear();
            if (m_elementTypes.SelectedIndex >= 0)
            {
                // The combo index doubles as the index into m_elementTypeIds.
                m_elements.Items.AddRange(m_symbols.GetElementList(m_elementTypeIds[m_elementTypes.SelectedIndex]).ToArray());
            }
        }

        private void Elements_DoubleClick(object sender, EventArgs e)
        {
            if (m_elements.SelectedItem != null)
            {
                InsertText((string)m_elements.SelectedItem);
            }
        }

        #endregion

        #region Expression

        /// <summary>
        /// Replaces the selection of the expression, or inserts at the caret.
        /// </summary>
        private void InsertText(string text)
        {
            // The caret ends after the new text, and focus returns to the text box, so typing or a
            // further insert continues from there.
            m_expression.SelectedText = text;
            m_expression.Focus();
        }

        /// <summary>
        /// Shows the checker's message and selects the part of the expression it points at.
        /// </summary>
        private void Check_Click(object sender, EventArgs e)
        {
            // A new checker is made for each click, so no state carries over between checks.
            ExpressionChecker checker = new ExpressionChecker(m_symbols);
            bool valid = checker.CheckExpression(m_expression.Text);

            // The checker's message is shown whether or not the check passed; editing the text
            // clears it.
            m_status.Text = checker.ErrorMessage;
            if (!valid)
            {
                // The stop position is treated as the last character of the span, hence the +1,
                // and both ends are clipped to the text length. With start 4 and stop 6 in a
                // 10-character text, three characters are selected; a stop past the end selects up
                // to the end.
                int start = Math.Min(checker.ErrorStartPos, m_expression.TextLength);
                int stop = Math.Min(checker.ErrorStopPos + 1, m_expression.TextLength);
                m_expression.Select(start, Math.Max(0, stop - start));
                m_expression.Focus();
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The tooltip is a component outside the Controls tree, so the form disposes it
                // here.
                m_toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docked controls are laid out in reverse of the order they were added, so the Fill
        /// control in each container is added first and takes what is left. In the right panel the
        /// description therefore sits at the top, followed by the prompt rows, the Add button, the
        /// Elements label and the type combo, with the element list filling the rest.
        /// </summary>
        private void InitializeComponent()
        {
            SplitContainer split = new SplitContainer();
            Panel addPanel = new Panel();
            Label elementsLabel = new Label();
            Panel bottom = new Panel();
            Label expressionLabel = new Label();
            Panel buttons = new Panel();
            Button ok = new Button();
            Button cancel = new Button();
            m_tree = new TreeView();
            m_description = new Label();
            m_prompts = new TableLayoutPanel();
            m_add = new Button();
            m_elementTypes = new ComboBox();
            m_elements = new ListBox();
            m_expression = new TextBox();
            m_status = new Label();
            m_check = new Button();
            m_toolTip = new ToolTip();

            m_tree.Name = "symbolTree";
            m_tree.Dock = DockStyle.Fill;
            m_tree.HideSelection = false;
            m_tree.ShowNodeToolTips = true;
            m_tree.AfterSelect += Tree_AfterSelect;
            m_tree.NodeMouseDoubleClick += (s, e) => Add_Click(s, e);

            m_description.Dock = DockStyle.Top;
            m_description.Height = 36;

            m_prompts.Name = "promptTable";
            m_prompts.Dock = DockStyle.Top;
            m_prompts.AutoSize = true;
            m_prompts.ColumnCount = 2;
            m_prompts.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            m_prompts.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

            m_add.Name = "addButton";
            m_add.Text = "Add to Expression";
            m_add.Enabled = false;
            m_add.Width = 130;
            m_add.Dock = DockStyle.Right;
            m_add.Click += Add_Click;
            addPanel.Dock = DockStyle.Top;
            addPanel.Height = 30;
            addPanel.Padding = new Padding(0, 4, 0, 0);
            addPanel.Controls.Add(m_add);

            elementsLabel.Dock = DockStyle.Top;
            elementsLabel.Height = 24;
            elementsLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            elementsLabel.Text = "Elements:";

            m_elementTypes.Name = "elementTypes";
            m_elementTypes.Dock = DockStyle.Top;
            m_elementTypes.DropDownStyle = ComboBoxStyle.DropDownList;
            m_elementTypes.SelectedIndexChanged += ElementTypes_SelectedIndexChanged;

            m_elements.Name = "elementList";
            m_elements.Dock = DockStyle.Fill;
            m_elements.IntegralHeight = false;
            m_elements.DoubleClick += Elements_DoubleClick;

            split.Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(m_tree);
            split.Panel2.Padding = new Padding(6, 0, 0, 0);
            split.Panel2.Controls.Add(m_elements);
            split.Panel2.Controls.Add(m_elementTypes);
            split.Panel2.Controls.Add(elementsLabel);
            split.Panel2.Controls.Add(addPanel);
            split.Panel2.Controls.Add(m_prompts);
            split.Panel2.Controls.Add(m_description);

            expressionLabel.Dock = DockStyle.Top;
            expressionLabel.Height = 24;
            expressionLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            expressionLabel.Text = "Current expression:";

            m_expression.Name = "expressionText";
            m_expression.Dock = DockStyle.Fill;
            m_expression.Multiline = true;
            m_expression.ScrollBars = ScrollBars.Vertical;
            m_expression.TextChanged += (s, e) => m_status.Text = string.Empty;

            m_status.Name = "statusLabel";
            m_status.Dock = DockStyle.Fill;
            m_status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            m_check.Name = "checkButton";
            m_check.Text = "Check";
            m_check.Dock = DockStyle.Right;
            m_check.Click += Check_Click;

            ok.Name = "okButton";
            ok.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Ok");
            ok.DialogResult = DialogResult.OK;
            ok.Dock = DockStyle.Right;

            cancel.Name = "cancelButton";
            cancel.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Cancel");
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Dock = DockStyle.Right;

            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 30;
            buttons.Padding = new Padding(0, 4, 0, 0);
            buttons.Controls.Add(m_status);
            buttons.Controls.Add(m_check);
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);

            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 120;
            bottom.Controls.Add(m_expression);
            bottom.Controls.Add(expressionLabel);
            bottom.Controls.Add(buttons);

            Controls.Add(split);
            Controls.Add(bottom);

            Text = "Expression Builder";
            Padding = new Padding(8);
            ClientSize = new System.Drawing.Size(640, 480);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
