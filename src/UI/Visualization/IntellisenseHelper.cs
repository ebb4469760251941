/*
 * Adds code completion to a WinForms text box. Typing, Ctrl+Space, the context menu or cursor keys
 * drive a popup list of SenseItems, with a rich-text help tooltip shown beside it. Key and text
 * events on the hooked control decide when to open or close them, while an application-wide
 * message filter grabs Tab, Enter, Escape, Up, Down and the mouse wheel before the control sees
 * them. Items come from the ItemsNeeded callback plus a static set; they are sorted and mirrored
 * into a keyword list that the selection logic searches by binary search. All text scanning splits
 * words at the characters in KeywordSeparatingChars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using ComCtrlsNet;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Create one per text box, and dispose it to unhook the control's events and remove the
    /// message filter from Application.
    /// </summary>
    public class IntellisenseHelper : IDisposable, IMessageFilter
    {
        private TextBoxBase m_ctrl;
        private RichToolTip m_tooltip;
        private ListViewPopup m_listpopup;
        /// <summary>
        /// Full list shown in the popup, rebuilt on each load; its index order matches
        /// m_itemKeywords.
        /// </summary>
        private List<SenseItem> m_items;
        private List<SenseItem> m_fixedItems;
        /// <summary>
        /// Keywords of m_items in the same order, null until the first load; FocusItem uses an
        /// index into it directly as the list index.
        /// </summary>
        private List<string> m_itemKeywords;
        /// <summary>
        /// Set by Delete in KeyDown and cleared by every other key down, so the TextChanged raised
        /// by a Delete is ignored.
        /// </summary>
        private bool m_charRemove;

        public event ItemsNeededHandler ItemsNeeded;

        /// <summary>
        /// Characters that end a word when scanning left or right of the caret.
        /// </summary>
        private string m_signs = ",()=+-*/%";


        /// <summary>
        /// The control's events stay hooked until Dispose; fixedItems seeds FixedItems, but that
        /// list is replaced when items are loaded.
        /// </summary>
        public IntellisenseHelper(TextBoxBase hookCtrl, params SenseItem[] fixedItems)
        {
            this.m_ctrl = hookCtrl;

            m_fixedItems = new List<SenseItem>();
            m_fixedItems.AddRange(fixedItems);

            m_items = new List<SenseItem>();

            // An existing context menu is reused so its items survive; the helper only appends its
            // own entry.
            if (m_ctrl.ContextMenuStrip == null)
            {
                this.m_ctrl.ContextMenuStrip = new ContextMenuStrip();
            }
            ToolStripItem openItem = new ToolStripMenuItem();
            openItem.Text = "Open Intellisense";
            openItem.Click += new EventHandler(OpenItem_Click);
            m_ctrl.ContextMenuStrip.Items.Add(openItem);

            m_ctrl.KeyDown += new KeyEventHandler(Ctrl_KeyDown);
            m_ctrl.KeyUp += new KeyEventHandler(Ctrl_KeyUp);
            m_ctrl.LostFocus += new EventHandler(Ctrl_LostFocus);
            m_ctrl.TextChanged += new EventHandler(Ctrl_TextChanged);

            this.m_listpopup = new ListViewPopup();
            m_listpopup.List.MouseDoubleClick += new MouseEventHandler(List_MouseDoubleClick);
            m_listpopup.List.SelectedIndexChanged += new EventHandler(List_SelectedIndexChanged);

            this.m_tooltip = new RichToolTip(500);

            // Registering the filter lets PreFilterMessage handle keys before the control does.
            Application.AddMessageFilter(this);
        }

        public void Dispose()
        {
            // Removed first so no filtered message reaches the helper while it is being torn down.
            Application.RemoveMessageFilter(this);

            if (m_ctrl != null)
            {
                m_ctrl.TextChanged -= new EventHandler(Ctrl_TextChanged);
                m_ctrl.KeyUp -= new KeyEventHandler(Ctrl_KeyUp);
                m_ctrl.KeyDown -= new KeyEventHandler(Ctrl_KeyDown);
                m_ctrl.LostFocus -= new EventHandler(Ctrl_LostFocus);
                // Drops the whole context menu, including one the control had before the helper
                // appended to it.
                m_ctrl.ContextMenuStrip = null;
                m_ctrl = null;
            }
            if (m_listpopup != null)
            {
                m_listpopup.Dispose();
                m_listpopup = null;
            }
            if (m_tooltip != null)
            {
                m_tooltip.Dispose();
                m_tooltip = null;
            }
        }

        /// <summary>
        /// OnItemsNeeded clears and refills this list from InitIntellisenseFixedItems on every
        /// load.
        /// </summary>
        public List<SenseItem> FixedItems
        {
            get { return m_fixedItems; }
        }

        /// <summary>
        /// Must not be null, because IsSign calls Contains on it.
        /// </summary>
        public string KeywordSeparatingChars
        {
            get { return m_signs; }
            set { m_signs = value; }
        }

        #region Event Handlers

        private void Ctrl_LostFocus(object sender, EventArgs e)
        {
            CloseIntellisense();
        }

        private void Ctrl_KeyDown(object sender, KeyEventArgs e)
        {
            m_charRemove = false;

            // KeyData holds the key together with its modifiers, so each case matches only that
            // exact combination.
            switch (e.KeyData)
            {
                case (Keys.Space | Keys.Control): //Open intellisense
                    OpenIntellisense(); 
                    // Suppressing the key press keeps the space from being typed into the text.
                    e.SuppressKeyPress = true; 
                    return;
                case (Keys.Space | Keys.Shift | Keys.Control): //Open help
                    OpenHelp(); 
                    e.SuppressKeyPress = true; 
                    return;
                case (Keys.Delete):
                    CloseIntellisense();
                    // Marks the coming TextChanged as a removal so it does not reopen the list.
                    m_charRemove = true;
                    break;
            }
        }

        /// <summary>
        /// On each edit except Delete, first re-selects the list item matching the word around the
        /// caret, then acts on the character just typed: a letter or '@' may open the list, '(' or
        /// ',' opens help for the enclosing function, and ')' closes both.
        /// </summary>
        private void Ctrl_TextChanged(object sender, EventArgs e)
        {
            if (m_charRemove)
            {
                return;
            }

            //Check selection
            CheckItemSelection();

            //Get char left of the caret
            int caretPos = m_ctrl.SelectionStart;
            // A caret at the start leaves no character to inspect.
            if (caretPos <= 0)
            {
                return;
            }
            char ch = m_ctrl.Text[caretPos - 1];

            //If isletter then close tooltip and show list
            if (char.IsLetter(ch) || ch == '@')//stub letter
            {
                //find first non white space char left
                char ch2 = '\0';
                // Scans back over whitespace. ch2 stays '\0' only when the typed character is the
                // first in the text; otherwise it is the nearest character before it that is not
                // whitespace, or the first character if everything before is whitespace.
                int p = caretPos - 2;
                while (p >= 0 && char.IsWhiteSpace(ch2 = m_ctrl.Text[p]))
                {
                    p--;
                }

                //open list
                if (m_listpopup.List.SelectedItem != null && (IsSign(ch2) || ch2 == '\0'))
                {
                    // Because ch2 is the character just before the typed one, only the first
                    // character of a word can open the list, e.g. typing the 'S' of "x+S" while an
                    // item is selected.
                    OpenIntellisense();
                    return;
                }

                //hide help if nothing is selected
                if (m_listpopup.List.SelectedItem == null)
                {
                    // Letters typed with nothing matched hide help left over from an earlier
                    // selection.
                    HideTooltip();
                }
            }
            //if last char typed was '(' or ',' then show tooltip
            else if (ch == '(' || ch == ',')
            {
                OpenHelp();
                return;
            }
            //close tooltip and list
            else if (ch == ')')
            {
                CloseIntellisense();
            }
        }

        /// <summary>
        /// Cursor keys only move the caret, so on release MoveOnSenseItem rechecks whether the open
        /// list or help still fits the new caret position.
        /// </summary>
        private void Ctrl_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Right:
                    if (m_listpopup.Visible | m_tooltip.Visible)
                    {
                        MoveOnSenseItem();
                    }
                    break;
            }
        }

        private void OpenItem_Click(object sender, EventArgs e)
        {
            OpenIntellisense();
        }

        void List_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            SubstituteText();
            CloseIntellisense();
        }

        /// <summary>
        /// Help follows the highlighted item only while the list is open.
        /// </summary>
        void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_listpopup.Visible)
            {
                ShowTooltip();
            }
        }
        #endregion

        #region IMessageFilter Members

        /// <summary>
        /// Returning true swallows the message so the control never sees it; returning false lets
        /// it through unchanged.
        /// </summary>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            try
            {
                // Only messages addressed to the hooked control's handle are handled; keys in
                // other windows pass through.
                if (m.HWnd == this.m_ctrl.Handle)//if message is destinated for this control
                {
                    switch (m.Msg)
                    {
                        // 0x100 is WM_KEYDOWN; WParam carries the virtual-key code, which equals
                        // the Keys value of the key without modifiers.
                        case 0x100://key down of any type
                            switch ((int)m.WParam)
                            {
                                case (int)Keys.Tab:
                                case (int)Keys.Enter:
                                    if (this.m_listpopup.Visible)
                                    {
                                        // Tab or Enter is swallowed only when an item was
                                        // substituted; with nothing selected the key still reaches
                                        // the control.
                                        bool substituted = SubstituteText();
                                        CloseIntellisense();
                                        return substituted;
                                    }
                                    break;
                                case (int)Keys.Escape:
                                    if (this.m_listpopup.Visible || this.m_tooltip.Visible)
                                    {
                                        CloseIntellisense();
                                        return true;
                                    }
                                    break;
                                case (int)Keys.Up:
                                    if (!this.m_listpopup.Visible)
                                        break;
                                    this.m_listpopup.List.MoveUp();
                                    return true;
                                case (int)Keys.Down:
                                    if (!this.m_listpopup.Visible)
                                        break;
                                    this.m_listpopup.List.MoveDown();
                                    return true;
                                case (int)Keys.Right:
                                    break;
                            }
                            break;
                        // 0x20A is WM_MOUSEWHEEL; while the list is open, wheel input aimed at the
                        // text box scrolls the list instead.
                        case 0x20A: //send mouse wheel directly to list 
                            if (m_listpopup.Visible)
                            {
                                ComCtrlsNet.User32.SendMessage(m_listpopup.List.Handle, m.Msg, m.WParam, m.LParam);
                                return true;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure unhooks the helper completely, which also removes this filter,
                // before the error is reported.
                Dispose();
                ADK.UI.CReports.ReportError(ex);
            }

            return false;
        }

        #endregion

        #region Tooltips

        /// <summary>
        /// Needs a selected item; an empty tooltip hides the help instead of showing an empty box.
        /// </summary>
        private void ShowTooltip()
        {
            if (this.m_listpopup.List.SelectedItem != null)
            {
                string tooltip = ((SenseItem)m_listpopup.List.SelectedItem).Tooltip;
                if (!string.IsNullOrEmpty(tooltip))
                {
                    try
                    {
                        if (m_listpopup.Visible)
                        {
                            // While the list is open, help sits at the list's top-right corner in
                            // screen coordinates; otherwise it goes where the list would appear.
                            this.m_tooltip.Show(this.m_listpopup.List.PointToScreen(new Point(m_listpopup.List.Right, m_listpopup.List.Top)), tooltip);
                        }
                        else
                        {
                            this.m_tooltip.Show(GetPopupPosition(), tooltip);
                        }
                       
                    }
                    catch (Exception ex)
                    {
                        ADK.UI.CReports.ReportError(ex);
                        HideTooltip();
                    }
                }
                else
                {
                    HideTooltip();
                }
            }
        }

        private void HideTooltip()
        {
            if (m_tooltip.Visible)
            {
                this.m_tooltip.Hide();
            }
        }
        #endregion

        #region General Control Methods

        /// <summary>
        /// Win32 caret position, in client coordinates of the window that owns the caret.
        /// </summary>
        private Point GetCaretPosition()
        {
            ComCtrlsNet.POINT pt = new POINT();
            ComCtrlsNet.User32.GetCaretPos(ref pt);
            return new Point(pt.x, pt.y);
        }

        private int GetCaretCharIndex()
        {
            int caretPos = m_ctrl.GetCharIndexFromPosition(this.GetCaretPosition());
            // A caret past the last character maps to that last character, so one is added to
            // point after it.
            if (m_ctrl.SelectionStart > 0 && m_ctrl.SelectionStart == m_ctrl.Text.Length)
            {
                //Eject at end of text
                caretPos++;
            }
            return caretPos;
        }

        protected Point GetPopupPosition()
        {
            Point point = Point.Empty;

            // A multiline box gets the popup one font height below the caret's top, under the
            // current line; a single-line box gets it 2 pixels below the box.
            if (this.m_ctrl.Multiline) //display above next line
            {
                Point caret = GetCaretPosition();
                point = this.m_ctrl.PointToScreen(new Point(caret.X, caret.Y + m_ctrl.Font.Height));
            }
            else //display below box
            {
                point = this.m_ctrl.PointToScreen(new Point(0, this.m_ctrl.ClientRectangle.Height + 2));
            }

            return point;
        }

        #endregion

        #region List Methods

        /// <summary>
        /// Focuses and selects the function whose argument list encloses the caret, then shows its
        /// help; with no match FocusItem clears the selection and ShowTooltip does nothing.
        /// </summary>
        protected void OpenHelp()
        {
            FocusItem(GetTooltipWordStub(), true);
            ShowTooltip();
        }

        protected void OpenIntellisense()
        {
            // Items are reloaded only when the list is hidden, so opening it again keeps the
            // current list.
            if (!m_listpopup.Visible)
            {
                OnItemsNeeded();
            }

            //find word stub to left and right of cursor
            CheckItemSelection();

            //display
            if (!m_listpopup.Visible)
            {
                m_listpopup.Show(GetPopupPosition());
            }
            ShowTooltip();
        }

        protected void CloseIntellisense()
        {
            HideTooltip();
            if (m_listpopup.Visible)
            {
                ((Control)m_listpopup).Hide();
            }
        }

        /// <summary>
        /// The list's selected entry cast to SenseItem, or null when nothing is selected.
        /// </summary>
        protected SenseItem SelectedItem
        {
            get
            {
                if (m_listpopup.List.SelectedItem != null)
                {
                    return (SenseItem)m_listpopup.List.SelectedItem;
                }
                return null;
            }
        }

        /// <summary>
        /// Called after caret moves. Operator precedence makes the condition three alternatives: it
        /// closes everything when the open list has no word at the caret, when the selected item no
        /// longer starts with that word, or when the caret is inside no function call. Otherwise it
        /// refreshes help if only help was showing.
        /// </summary>
        protected void MoveOnSenseItem()
        {
            //get current word directly before caret
            string wordStub = this.GetWordStub(SearchDirection.Bidirectional);

            //get word stub at the end of text, we are making an assumption here that 
            //only when the first parameter of a function is being edited will intellisense 
            //items be present for user
            string functionStub = GetTooltipWordStub();

            if(m_listpopup.Visible && string.IsNullOrEmpty(wordStub) || 
                m_listpopup.Visible && SelectedItem!=null && !SelectedItem.Substitute.StartsWith(wordStub, StringComparison.OrdinalIgnoreCase) || 
                string.IsNullOrEmpty(functionStub))
            {
                CloseIntellisense();
                return;
            }

            if (!m_listpopup.Visible && m_tooltip.Visible)
            {
                this.OpenHelp();
            }
        }

        protected void CheckItemSelection()
        {
            SelectWordStub(GetWordStub(SearchDirection.Bidirectional));
            // Scrolls the focused item to the top of the visible list.
            m_listpopup.List.TopIndex = m_listpopup.List.FocusedIndex;
        }

        /// <summary>
        /// Replaces the word at the caret with the selected item's Substitute and returns whether
        /// anything was replaced.
        /// </summary>
        protected bool SubstituteText()
        {
            SenseItem item = SelectedItem;
            if (item != null)
            {
                int position = GetCaretCharIndex();
                int idx_end = position;
                string substitute = item.Substitute;

                string backwardStub = GetWordStub(SearchDirection.Backward);
                string forwardStub = GetWordStub(SearchDirection.Forward);

                // Text right of the caret is replaced only when there is a word left of it. E.g.
                // in "x+SUM" with the caret after "SU", backward stub "SU" and forward stub "M"
                // give position 4-2=2 and end 4+1=5, so "SUM" is replaced. With no backward stub,
                // the substitute is inserted at the caret.
                if (!string.IsNullOrEmpty(backwardStub))
                {
                    position = position - backwardStub.Length;
                    if (!string.IsNullOrEmpty(forwardStub))
                    {
                        idx_end = idx_end + forwardStub.Length;
                    }
                }

                m_ctrl.SelectionStart = position;
                m_ctrl.SelectionLength = idx_end - position;
                m_ctrl.SelectedText = substitute;

                // Optionally selects a span of the inserted text, offset from its start.
                if (item.SubstituteSelectionStart > -1)
                {
                    m_ctrl.SelectionStart = position + item.SubstituteSelectionStart;
                    m_ctrl.SelectionLength = item.SubstituteSelectionLength;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads items lazily the first time the keyword list is needed.
        /// </summary>
        protected void CheckItemKeywords()
        {
            if (m_itemKeywords == null)
            {
                OnItemsNeeded();
            }
        }

        /// <summary>
        /// Rebuilds all items from the callback result plus the fixed items, sorts them, then
        /// pushes them to the popup and the keyword list; a missing handler or a null result leaves
        /// only the fixed items.
        /// </summary>
        protected virtual void OnItemsNeeded()
        {
            //Ask for intellisense items
            List<SenseItem> newItems = null;
            if (ItemsNeeded != null)
            {
                newItems = ItemsNeeded();
            }

            //Load up all the items we now have to display
            m_items.Clear();
            // Fixed items are recreated from the static set each time, replacing whatever
            // FixedItems held.
            m_fixedItems.Clear();

            InitIntellisenseFixedItems(m_fixedItems);

            if (m_fixedItems != null)
            {
                m_items.AddRange(m_fixedItems);
            }
            if (newItems != null)
            {
                m_items.AddRange(newItems);
            }

            // The popup keeps this order, and FocusItem binary-searches the keywords built from
            // it, so items and keywords must stay in step.
            m_items.Sort();

            RefreshLists();
        }

        /// <summary>
        /// Adds the two generated-number items with RTF help, then the items built from the arena
        /// service's expression symbols when it returns any.
        /// </summary>
        public static void InitIntellisenseFixedItems(List<SenseItem> fixedItems)
        {
            fixedItems.AddRange(new SenseItem[]
            {
                new SenseItem("@COL", "@COL(1)", @"{\rtf @COL(\b from\b0 )\par Add generated column number\par   \b\i from:\b0  number to generate from, default is 1\i0}", 5, 1),
                new SenseItem("@ROW", "@ROW(1)", @"{\rtf @ROW(\b from\b0 )\par Add generated row number\par   \b\i from:\b0  number to generate from, default is 1\i0}", 5, 1)
            });

            var exprSymbols = Services.Visualization.ArenaServiceProvider.Instance.GetExpressionSymbols();
            if (exprSymbols != null)
            {
                fixedItems.AddRange(IntellisenseExtensions.GetStaticIntellisenseItems(exprSymbols));
            }
        }

        protected void RefreshLists()
        {
            // BeginUpdate and EndUpdate batch the refill into one repaint.
            m_listpopup.List.BeginUpdate();
            m_listpopup.List.ClearItems();

            foreach (SenseItem item in m_items)
            {
                m_listpopup.List.AddItem(item);
            }

            m_listpopup.List.EndUpdate();
            // A fresh list starts with no selection; CheckItemSelection or FocusItem picks one
            // later.
            this.m_listpopup.List.SelectedIndex = -1;

            // Keyword list parallels m_items by index.
            m_itemKeywords = m_items.Transform<SenseItem, string>(item => item.Keyword);
        }

        /// <summary>
        /// Returns the name before the innermost unclosed '(' left of the caret, or empty when
        /// there is none.
        /// </summary>
        protected string GetTooltipWordStub()
        {
            StringBuilder builder = new StringBuilder();
            int index = GetCaretCharIndex();

            if (index > 0)
            {
                index--;
                // Scans left, counting ')' as -1 and '(' as +1, until depth reaches 1; the loop's
                // decrement then leaves index on the character before that '('. E.g. in "SUM(a,
                // MAX(b), " the inner "MAX(b)" nets 0, the '(' after SUM makes depth 1, and the
                // stub read back is "SUM". Without an open '(', index ends at -1 and the stub is
                // empty.
                if (index > 0)
                {
                    //find last opening parenthasis
                    for (int depth = 0; depth < 1 && index >= 0; index--)
                    {
                        switch (m_ctrl.Text[index])
                        {
                            case ')':
                                depth--;
                                break;
                            case '(':
                                depth++;
                                break;
                        }
                    }

                    GetWordStubBwd(builder, index);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// The backward part is built first and the forward part appended, so Bidirectional yields
        /// the whole word around the caret, e.g. "SUM" for "x+SU|M(".
        /// </summary>
        protected string GetWordStub(SearchDirection dir)
        {
            StringBuilder builder = new StringBuilder();
            int caretIndex = GetCaretCharIndex();

            if(dir.HasFlag(SearchDirection.Backward))
            {
                GetWordStubBwd(builder, caretIndex - 1);
            }
            if (dir.HasFlag(SearchDirection.Forward))
            {
                GetWordStubFwd(builder, caretIndex);
            }

            return builder.ToString();
        }

        protected bool IsSign(char value)
        {
            return m_signs.Contains(value);
        }

        /// <summary>
        /// Collects characters from 'from' rightwards up to the next separator or the end, then
        /// trims trailing whitespace; whitespace inside the run is kept.
        /// </summary>
        protected void GetWordStubFwd(StringBuilder builder, int from)
        {
            string text = m_ctrl.Text;
            for (int index = from; index < m_ctrl.TextLength && !IsSign(text[index]); index++)
            {
                builder.Append(text[index]);
            }

            for (int i = builder.Length - 1; i >= 0; i--)
            {
                if (!char.IsWhiteSpace(builder[i]))
                    break;
                builder.Remove(i, 1);
            }
        }

        /// <summary>
        /// Mirrors GetWordStubFwd leftwards, stopping at a separator or the start and trimming
        /// leading whitespace; a negative 'from' yields nothing. E.g. "a+ SUM" scanned from its
        /// last index gives " SUM", trimmed to "SUM".
        /// </summary>
        protected void GetWordStubBwd(StringBuilder builder, int from)
        {
            string text = m_ctrl.Text;
            for (int index = from; index >= 0 && !IsSign(text[index]); index--)
            {
                builder.Insert(0, text[index]);
            }

            while (builder.Length > 0 && char.IsWhiteSpace(builder[0]))
            {
                builder.Remove(0, 1);
            }
        }

        /// <summary>
        /// Bidirectional holds both bits, so HasFlag matches it for either direction.
        /// </summary>
        [Flags]
        protected enum SearchDirection
        {
            Forward = 1,
            Backward = 2,
            Bidirectional = 3
        }

        /// <summary>
        /// Finds the keyword nearest the stub in sort order and focuses it, selecting it only when
        /// the shorter of the two is, ignoring case, a full prefix of the other.
        /// </summary>
        protected void SelectWordStub(string wordStub)
        {
            CheckItemKeywords();

            //Get nearest match downward
            string nearestMatch = string.Empty;
            bool select = false;

            if (!string.IsNullOrEmpty(wordStub) && m_itemKeywords != null)
            {
                //COPY list and load stub in
                List<string> sorted = new List<string>(m_itemKeywords);
                sorted.Add(wordStub);
                sorted.Sort();
                //GET hint for nearest item
                int i2 = sorted.BinarySearch(wordStub);
                int dist1 = 0;
                int dist2 = 0;
                if (i2 > 0)
                {
                    dist1 = StringProximity(wordStub, sorted[i2 - 1]);
                }
                if (i2 < sorted.Count - 1)
                {
                    dist2 = StringProximity(wordStub, sorted[i2 + 1]);
                }
                //SET item at lower of the two distances
                if (i2 > 0 && dist1 >= dist2)
                {
                    nearestMatch = sorted[i2 - 1];
                    select = wordStub.Length < nearestMatch.Length
                        ? wordStub.Length == dist1
                        : nearestMatch.Length == dist1;
                }
                else if (i2 < sorted.Count - 1)
                {
                    nearestMatch = sorted[i2 + 1];
                    select = wordStub.Length < nearestMatch.Length
                        ? wordStub.Length == dist2
                        : nearestMatch.Length == dist2;
                }
            }

            FocusItem(nearestMatch, select);
        }

        /// <summary>
        /// Focuses the keyword found by a case-insensitive binary search; a missing keyword gives
        /// -1, which clears focus and selection. When select is false, the selection is cleared
        /// even if the keyword is found.
        /// </summary>
        protected void FocusItem(string item, bool select)
        {
            CheckItemKeywords();

            if (m_itemKeywords != null)
            {
                //Get Focus item (auto sorted by list)
                int i = m_itemKeywords.BinarySearch(item, StringComparer.OrdinalIgnoreCase);
                // BinarySearch returns a negative complement when the keyword is not found; every
                // such value becomes -1.
                if (i < -1)
                {
                    i = -1;
                }
                //Focus item
                this.m_listpopup.List.FocusedIndex = i;
                if (select)
                {
                    this.m_listpopup.List.SelectedIndex = i;
                }
                else
                {
                    this.m_listpopup.List.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Counts the leading characters two strings share after lowercasing, e.g. "Sum" and
        /// "sUbst" give 2.
        /// </summary>
        protected int StringProximity(string root, string clone)
        {
            root = root.ToLower();
            clone = clone.ToLower();

            int count = 0;
            int r = root.Length;
            int c = clone.Length;
            char rc, cc;
            for (int i = 0; i < (r < c ? r : c); i++)
            {
                rc = root[i];
                cc = clone[i];
                if (rc != cc)
                {
                    break;
                }
                count++;
            }
            return count;
        }

        #endregion
    }
}
