/*
 * Extends DataGridView into a spreadsheet-style grid: it resizes its row and column sets with
 * numbered row headers and lettered column headers, moves cell data through the clipboard in three
 * formats, keeps inactive cells out of selection and, with a single selection, out of arrow-key
 * moves, and after an edit refills the selection from one cell's expression. Copy and cut fill a
 * DataObject through SetData; paste chooses the effect with GetEffects, reads the payload with
 * GetData and writes it with PasteData. Each cell mouse-down snapshots column widths and row
 * heights for the resize events, and m_entered stops RegenerateValues from re-entering through its
 * own writes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.ADK.UI;
using System.IO;
using ELDENIA.DataStore.Common;
using ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib;
using ELDENIA.Arena3DObjects.CommonDialogs;

namespace ELDENIA.Arena.UI.Visualization
{
    public class ScoreBoardGrid : DataGridView
    {
        /// <summary>
        /// Column widths captured at the last cell mouse-down, indexed by column index;
        /// OnColumnWidthChanged reads the entry for the resized column as its previous width.
        /// </summary>
        private List<int> m_oldColumnWidth;
        /// <summary>
        /// Row heights captured at the same moment, indexed by row index, for OnRowHeightChanged.
        /// </summary>
        private List<int> m_oldRowHeight;
        private bool m_CellsSelectOnHeaderClick;
        /// <summary>
        /// Set while RegenerateValues is writing cells; the value changes it causes can lead back
        /// to RegenerateValues through OnCellValueChanged, and this flag makes those nested calls
        /// do nothing.
        /// </summary>
        private bool m_entered;

        #region Events

        private event EventHandler m_cellBorderLineStyleChanged;
        public event EventHandler CellBorderLineStyleChanged
        {
            // Subscribing swaps in the combined delegate with a compare-and-exchange and retries
            // whenever another thread replaced the field between the read and the swap, so
            // concurrent adds and removes are not lost.
            add
            {
                EventHandler expected;
                EventHandler current = m_cellBorderLineStyleChanged;
                do
                {
                    expected = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref m_cellBorderLineStyleChanged, combined, expected);
                }
                while ((object)current != (object)expected);
            }
            // Removal uses the same retry loop; removing a handler that was never added leaves the
            // delegate list unchanged.
            remove
            {
                EventHandler expected;
                EventHandler current = m_cellBorderLineStyleChanged;
                do
                {
                    expected = current;
                    EventHandler removed = (EventHandler)Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref m_cellBorderLineStyleChanged, removed, expected);
                }
                while ((object)current != (object)expected);
            }
        }

        #endregion

        private bool m_showGrid = true;
        private string m_ExpressionValueFormat = "={0}";


        /// <summary>
        /// Cells start with no built-in border and one pixel of padding. Clipboard shortcuts start
        /// off, and OnKeyDown ignores copy, cut and paste keys until EnableClipboard is set.
        /// UseClipboardStyles starts true and is handed to the cell-table paste.
        /// </summary>
        public ScoreBoardGrid()
        {
            m_oldColumnWidth = new List<int>();
            m_oldRowHeight = new List<int>();
            CellBorderStyle = DataGridViewCellBorderStyle.None;
            DefaultCellStyle.Padding = new Padding(1);
            EnableClipboard = false;
            UseClipboardStyles = true;
        }


        public bool ApplyVisualStylesToHeaderCells
        {
            // True only when the application renders with visual styles and the grid's own
            // EnableHeadersVisualStyles is on.
            get { return Application.RenderWithVisualStyles && EnableHeadersVisualStyles; }
        }

        public bool ShowGrid
        {
            get { return m_showGrid; }
            // Setting the value repaints the whole control.
            set { m_showGrid = value; Invalidate(); }
        }

        public bool CellsSelectOnHeaderClick
        {
            get { return m_CellsSelectOnHeaderClick; }
            set { m_CellsSelectOnHeaderClick = value; }
        }
        public string ExpressionValueFormat
        {
            get { return m_ExpressionValueFormat; }
            set { m_ExpressionValueFormat = value; }
        }

        public void SetRowsCount(int count)
        {
            // rowDelta is the number of rows to add, or to remove when negative. For example, 5 rows and
            // count 3 gives rowDelta = -2, so rows 4 and 3 are removed.
            int rowDelta = count - Rows.Count;
            // A count equal to Rows.Count changes nothing, and a count of 0 removes every row.
            if (rowDelta > 0)
            {
                for (int i = 0; i < rowDelta; i++)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    int rowIndex = Rows.Add(row);
                    // The header cell is replaced after Add, once the index is known, and shows
                    // the 1-based row number, so index 0 shows 1.
                    row.HeaderCell = new ScoreBoardGridRowHeaderCell();
                    row.HeaderCell.Value = (rowIndex + 1).ToString();
                }
            }
            else if (rowDelta < 0)
            {
                int start = Rows.Count + rowDelta - 1;
                for (int i = Rows.Count - 1; i > start; i--)
                {
                    Rows.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Works like SetRowsCount, with every new column built from cellTemplate.
        /// </summary>
        public void SetColumnsCount(int count, DataGridViewCell cellTemplate)
        {
            int columnDelta = count - Columns.Count;
            if (columnDelta > 0)
            {
                for (int i = 0; i < columnDelta; i++)
                {
                    DataGridViewColumn col = new DataGridViewColumn(cellTemplate);
                    col.HeaderCell = new ScoreBoardGridColumnHeaderCell();
                    int columnIndex = Columns.Add(col);
                    // The header letters come from the index that Add returned. For example, index
                    // 51 gives prefix 1 and letter 25, which produces AZ.
                    col.HeaderText = ColumnIndexToExcellColumnIndex(columnIndex);
                    // Sorting is turned off per column, so header clicks never reorder the rows.
                    col.SortMode = DataGridViewColumnSortMode.NotSortable;
                }
            }
            else if (columnDelta < 0)
            {
                // Removal runs from the last column down to index count, as in the row case.
                int start = Columns.Count + columnDelta - 1;
                for (int i = Columns.Count - 1; i > start; i--)
                {
                    Columns.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Fills dataObject for a copy (Copy) or a cut (Move). While a cell is being edited, the
        /// editing control is handed to DtoHelper to copy or cut; when both flags are set, copying
        /// wins.
        /// </summary>
        public void SetData(DataObject dataObject, DragDropEffects requestedOperation)
        {
            if (IsCurrentCellInEditMode)
            {
                if (requestedOperation.HasFlag(DragDropEffects.Copy))
                {
                    DtoHelper.CopyFromStandardControl(dataObject, EditingControl);
                }
                else if (requestedOperation.HasFlag(DragDropEffects.Move))
                {
                    DtoHelper.CutFromStandardControl(dataObject, EditingControl);
                }
            }
            else
            {
                // Outside edit mode, the plain text is only the top-left selected cell's value,
                // using the invariant string for formatted cells; a null or empty text adds no
                // text format.
                DataGridViewCell topLeftCell = SelectedCells.GetTopLeftCell();
                ScoreBoardGridFormattedCell tlcell = topLeftCell as ScoreBoardGridFormattedCell;
                string text = (tlcell != null) ? tlcell.InvariantValueString : ((topLeftCell.Value != null) ? topLeftCell.Value.ToString() : null);
                if (!string.IsNullOrEmpty(text))
                {
                    dataObject.SetText(text);
                }
            }

            // Both custom formats are added in every case, in or out of edit mode, and the
            // processing helper builds them from the grid itself.
            dataObject.SetData("XML Spreadsheet", ScoreBoardClipboardFormatProcessing.CreateXMLSpreadsheet(this));
            dataObject.SetData("Scoreboard Selected Cells", ScoreBoardClipboardFormatProcessing.CreateScoreBoardSelectedCellsFormat(this, requestedOperation));
        }


        /// <summary>
        /// The scoreboard format is checked first and allows Copy. Move is added only when the
        /// table's Origin equals this grid's GetHashCode() as a string. Plain text or an XML
        /// spreadsheet allows Copy only, and anything else gives None.
        /// </summary>
        public DragDropEffects GetEffects(IDataObject dataObject)
        {
            DragDropEffects result = DragDropEffects.None;
            if (dataObject.GetDataPresent("Scoreboard Selected Cells"))
            {
                result = DragDropEffects.Copy;
                MemoryStream ms = dataObject.GetData("Scoreboard Selected Cells") as MemoryStream;
                if (ms != null)
                {
                    CellTable ct = ScoreBoardClipboardFormatProcessing.GetCellTableFromBinaryStream(ms);
                    if (ct.Origin == this.GetHashCode().ToString())
                    {
                        result |= DragDropEffects.Move;
                    }
                }
            }
            else if (dataObject.GetDataPresent(typeof(string))
                || dataObject.GetDataPresent("XML Spreadsheet"))
            {
                result = DragDropEffects.Copy;
            }
            return result;
        }

        /// <summary>
        /// Returns the first payload found in this order: scoreboard cell table, XML spreadsheet as
        /// a cell table, plain string, or else null. Both table formats are skipped while a cell is
        /// in edit mode, so the editor only gets text. When a table format is present but is not a
        /// MemoryStream, the result is null and the later formats are not tried.
        /// </summary>
        public object GetData(IDataObject dataObject)
        {
            object result = null;
            if (!IsCurrentCellInEditMode && dataObject.GetDataPresent("Scoreboard Selected Cells"))
            {
                MemoryStream ms = dataObject.GetData("Scoreboard Selected Cells") as MemoryStream;
                if (ms != null)
                {
                    result = ScoreBoardClipboardFormatProcessing.GetCellTableFromBinaryStream(ms);
                    ms.Close();
                }
            }
            else if (!IsCurrentCellInEditMode && dataObject.GetDataPresent("XML Spreadsheet"))
            {
                MemoryStream ms = dataObject.GetData("XML Spreadsheet") as MemoryStream;
                if (ms != null)
                {
                    result = ScoreBoardClipboardFormatProcessing.GetCellTableFromXmlStream(ms);
                    ms.Close();
                }
            }
            else if (dataObject.GetDataPresent(typeof(string)))
            {
                result = dataObject.GetData(typeof(string));
            }
            return result;
        }

        /// <summary>
        /// An empty top-left point pastes nothing. The processing helper pastes a cell table
        /// outward from the top-left point, using the given effect and UseClipboardStyles. A string
        /// goes into the editing control while editing, and otherwise replaces only the top-left
        /// cell's value. Other data types are ignored.
        /// </summary>
        public void PasteData(CellPoint topLeftCell, DragDropEffects transferType, object data)
        {
            if (topLeftCell != CellPoint.Empty)
            {
                if (data is CellTable)
                {
                    ScoreBoardClipboardFormatProcessing.PasteCellTable(this, topLeftCell.Row, topLeftCell.Column, transferType, (CellTable)data, UseClipboardStyles);
                    if (transferType == DragDropEffects.Move)
                    {
                        Clipboard.Clear();//clear clipboard if items were cut
                    }
                }
                else if (data is string)
                {
                    if (IsCurrentCellInEditMode)
                    {
                        DtoHelper.PasteToStandardControl(EditingControl, new DataObject(data));
                    }
                    else
                    {
                        Rows[topLeftCell.Row].Cells[topLeftCell.Column].Value = data;
                    }
                }
            }
        }

        public bool EnableClipboard { get; set; }
        public bool UseClipboardStyles { get; set; }

        /// <summary>
        /// Copy and cut differ only in the effect passed to SetData; either one replaces the whole
        /// system clipboard content.
        /// </summary>
        protected virtual void OnCopyItem()
        {
            DataObject data = new DataObject();
            SetData(data, DragDropEffects.Copy);
            Clipboard.SetDataObject(data);
        }

        protected virtual void OnCutItem()
        {
            DataObject data = new DataObject();
            SetData(data, DragDropEffects.Move);
            Clipboard.SetDataObject(data);
        }

        /// <summary>
        /// Pastes at the top-left of the selection; nothing happens when the clipboard is empty or
        /// no cell is selected.
        /// </summary>
        protected virtual void OnPasteItem()
        {
            IDataObject data = Clipboard.GetDataObject();
            if (data != null)
            {
                CellPoint topLeftCell = SelectedCells.GetTopLeftCellPoint();
                if (topLeftCell != CellPoint.Empty)
                {
                    DragDropEffects effect = GetEffects(data);
                    if (data.GetDataPresent("Scoreboard Selected Cells"))
                    {
                        MemoryStream ms = data.GetData("Scoreboard Selected Cells") as MemoryStream;
                        if (ms != null)
                        {
                            CellTable ct = ScoreBoardClipboardFormatProcessing.GetCellTableFromBinaryStream(ms);
                            DragDropEffects request = ct.Request;

                            // Here effect is Copy or Copy|Move from GetEffects, and request is the
                            // table's own Request. Move is chosen only when both allow it,
                            // otherwise Copy. For example, effect Copy|Move with request Move
                            // gives Move, while effect Copy alone, or request Copy, gives Copy.
                            effect &= (DragDropEffects.Copy | DragDropEffects.Move);

                            if ((effect & request & DragDropEffects.Move) == DragDropEffects.Move)
                            {
                                effect = DragDropEffects.Move;
                            }
                            else if ((effect & DragDropEffects.Copy) == DragDropEffects.Copy)
                            {
                                effect = DragDropEffects.Copy;
                            }
                            else
                            {
                                effect = DragDropEffects.None;
                            }

                            ms.Close();
                        }
                    }
                    // Without the scoreboard format, the effect stays as GetEffects returned it:
                    // Copy for XML or text.
                    PasteData(topLeftCell, effect, GetData(data));
                }
            }
        }

        /// <summary>
        /// Copy is Ctrl+C or Ctrl+Insert, cut is Ctrl+X, and paste is Ctrl+V or Shift+Insert. They
        /// are matched exactly against KeyData, so an extra modifier such as Alt does not match.
        /// The base handler still runs after a shortcut is marked handled.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (EnableClipboard)
            {
                switch (e.KeyData)
                {
                    case Keys.Control | Keys.C:
                    case Keys.Control | Keys.Insert:
                        OnCopyItem();
                        e.Handled = true;
                        break;
                    case Keys.Control | Keys.X:
                        OnCutItem();
                        e.Handled = true;
                        break;
                    case Keys.Control | Keys.V:
                    case Keys.Shift | Keys.Insert:
                        OnPasteItem();
                        e.Handled = true;
                        break;
                }
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Zero-based index to spreadsheet letters. 0 gives A, 25 gives Z, 26 gives AA and 27 gives
        /// AB. The recursion uses prefixIndex - 1 because the letter digits have no zero. A negative index
        /// gives an empty string.
        /// </summary>
        protected string ColumnIndexToExcellColumnIndex(int index)
        {
            if (index >= 0)
            {
                int prefixIndex = index / 26;
                int letterIndex = index % 26;

                // Each call strips one letter. 701 gives prefix 26 and letter 25; the call on 25
                // returns Z, so the result is ZZ. 702 gives prefix 27; the call on 26 returns AA,
                // so the result is AAA.
                return string.Format("{0}{1}", prefixIndex > 0 ? ColumnIndexToExcellColumnIndex(prefixIndex - 1) : string.Empty, (char)('A' + letterIndex));
            }
            return string.Empty;
        }

        /// <summary>
        /// The reported old width is the mouse-down snapshot for this column, or 0 when the
        /// snapshot has no entry at its index, as for columns added since the last cell press.
        /// </summary>
        protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
        {
            base.OnColumnWidthChanged(new ScoreBoardGridColumnEventArgs(e, m_oldColumnWidth.Count > e.Column.Index ? m_oldColumnWidth[e.Column.Index] : 0));
        }

        /// <summary>
        /// Same as the column case, using the row-height snapshot.
        /// </summary>
        protected override void OnRowHeightChanged(DataGridViewRowEventArgs e)
        {
            base.OnRowHeightChanged(new ScoreBoardGridRowEventArgs(e, m_oldRowHeight.Count > e.Row.Index ? m_oldRowHeight[e.Row.Index] : 0));
        }

        /// <summary>
        /// When several selected cells form a rectangle and the current cell is not its top-left,
        /// the current cell moves to that corner. The selected cells are copied before the move and
        /// selected again after it, so the full rectangle stays selected.
        /// </summary>
        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            base.OnCellBeginEdit(e);
            if (SelectedCells.Count > 1)
            {
                int firstRow, firstColumn, rowCount, columnCount;
                if (SelectedCells.GetRectangleSelectionBounds(out firstRow, out firstColumn, out rowCount, out columnCount))
                {
                    if (firstRow != CurrentCell.RowIndex || firstColumn != CurrentCell.ColumnIndex)
                    {
                        DataGridViewCell[] selCells = new DataGridViewCell[SelectedCells.Count];
                        SelectedCells.CopyTo(selCells, 0);
                        CurrentCell = Rows[firstRow].Cells[firstColumn];
                        foreach (DataGridViewCell cell in selCells)
                        {
                            cell.Selected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes the cell's OldValue in the event args, or null for header indexes and for cells
        /// that are not ScoreBoardGridCell. Only a change on such a cell with IsEdited set refills
        /// the selection through RegenerateValues.
        /// </summary>
        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            ScoreBoardGridCell cell = null;
            if (e.RowIndex > -1 && e.ColumnIndex > -1)
            {
                cell = Rows[e.RowIndex].Cells[e.ColumnIndex] as ScoreBoardGridCell;
            }
            base.OnCellValueChanged(new ScoreBoardGridCellEventArgs(e, cell != null ? cell.OldValue : null));
            if (cell != null && cell.IsEdited)
            {
                RegenerateValues();
            }
        }

        /// <summary>
        /// Fills the whole selection from the current cell's expression, stepping the row and
        /// column references cell by cell.
        /// </summary>
        protected void RegenerateValues()
        {
            // Does nothing while already running or with no selection; the finally block clears
            // the guard even if a write throws. A selection that is not a rectangle also changes
            // nothing.
            if (!m_entered && SelectedCells.Count > 0)
            {
                try
                {
                    m_entered = true;
                    int firstRow, firstColumn, rowCount, columnCount;
                    if (SelectedCells.GetRectangleSelectionBounds(out firstRow, out firstColumn, out rowCount, out columnCount))
                    {
                        DataGridViewCell sourceCell = this.CurrentCell;
                        // The source is the current cell when it is inside the selection,
                        // otherwise the rectangle's top-left cell; a null source value leaves
                        // every cell as it is.
                        sourceCell = sourceCell != null && sourceCell.Selected ? sourceCell : Rows[firstRow].Cells[firstColumn];
                        if (sourceCell.Value != null)
                        {
                            ValueItem values = new ValueItem(sourceCell.FormattedValue.ToString());
                            // GetFirst(ROW) runs once, while GetFirst(COL) runs again at the start
                            // of each row. The column position therefore restarts on every row,
                            // and the row position advances across the whole rectangle.
                            values.GetFirst(Formula.Cmd.ROW);
                            for (int y = 0; y < rowCount; y++)
                            {
                                values.GetFirst(Formula.Cmd.COL);
                                for (int x = 0; x < columnCount; x++)
                                {
                                    // A cell that holds the text already is left alone, so the edited cell records no second step.
                                    if (!Equals(Rows[firstRow + y].Cells[firstColumn + x].Value, values.ToString()))
                                    {
                                        Rows[firstRow + y].Cells[firstColumn + x].Value = values.ToString();
                                    }
                                    values.GetNext(Formula.Cmd.COL);
                                }
                                values.GetNext(Formula.Cmd.ROW);
                            }
                        }
                    }
                }
                finally
                {
                    m_entered = false;
                }
            }
        }

        /// <summary>
        /// Any request to select an inactive cell through this core becomes a deselect. Header
        /// indexes of -1 are passed through unchanged.
        /// </summary>
        protected override void SetSelectedCellCore(int columnIndex, int rowIndex, bool selected)
        {
            if (columnIndex != -1 && rowIndex != -1 && (Rows[rowIndex].Cells[columnIndex] as ScoreBoardGridInactiveCell) != null)
            {
                selected = false;
            }
            base.SetSelectedCellCore(columnIndex, rowIndex, selected);
        }

        /// <summary>
        /// Acts only when CellsSelectOnHeaderClick is on and any edit in progress commits. Any
        /// button on a column header selects that whole column, with row 0 as the current cell. On
        /// a row header, every button moves the current cell to the row's first cell, and only the
        /// right button clears the selection and selects the row. On the corner, the current cell
        /// goes to 0,0 and a right click selects everything.
        /// </summary>
        protected virtual void OnHeaderCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            if (m_CellsSelectOnHeaderClick)
            {
                if (EndEdit())
                {
                    if (e.RowIndex == -1 && e.ColumnIndex != -1) //Column header
                    {
                        ClearSelection();
                        if (Rows.Count > 0)
                        {
                            this.CurrentCell = Rows[0].Cells[e.ColumnIndex];
                        }
                        foreach (DataGridViewRow row in Rows)
                        {
                            row.Cells[e.ColumnIndex].Selected = true;
                        }
                    }
                    else if (e.ColumnIndex == -1 && e.RowIndex != -1) //Row header
                    {
                        if (e.Button.HasFlag(MouseButtons.Right))
                        {
                            ClearSelection();
                        }
                        if (Rows[e.RowIndex].Cells.Count > 0)
                        {
                            this.CurrentCell = Rows[e.RowIndex].Cells[0];
                        }
                        if (e.Button.HasFlag(MouseButtons.Right))
                        {
                            Rows[e.RowIndex].Selected = true;
                        }
                    }
                    else if (e.RowIndex == -1 && e.ColumnIndex == -1)
                    {
                        if (Rows.Count > 0 && Rows[0].Cells.Count > 0)
                        {
                            this.CurrentCell = Rows[0].Cells[0];
                        }
                        if (e.Button.HasFlag(MouseButtons.Right))
                        {
                            this.SelectAll();
                        }
                    }
                }
            }
        }

        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            // A press on an inactive cell returns before the base handler, so it neither selects
            // it nor moves the current cell.
            if (e.RowIndex > -1 && e.ColumnIndex > -1 && (Rows[e.RowIndex].Cells[e.ColumnIndex] as ScoreBoardGridInactiveCell) != null)
            {
                return;
            }

            // Sizes are recorded before any resize this press can start, so the width and height
            // handlers can report the size as it was.
            m_oldColumnWidth.Clear();
            foreach (DataGridViewColumn col in Columns)
            {
                m_oldColumnWidth.Add(col.Width);
            }

            m_oldRowHeight.Clear();
            foreach (DataGridViewRow row in Rows)
            {
                m_oldRowHeight.Add(row.Height);
            }

            if (e.RowIndex == -1 || e.ColumnIndex == -1)
            {
                OnHeaderCellMouseDown(e);
            }

            base.OnCellMouseDown(e);

            // A right click on a cell outside the selection makes that cell current and selected;
            // a right click inside the selection keeps the existing selection.
            if (e.Button == MouseButtons.Right && e.RowIndex > -1 && e.ColumnIndex > -1)
            {
                DataGridViewCell cell = Rows[e.RowIndex].Cells[e.ColumnIndex];
                if (!cell.Selected)
                {
                    CurrentCell = cell;
                    cell.Selected = true;
                }
            }
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            // Delete writes an empty string into every selected cell and reports the key handled,
            // without starting an edit.
            if (e.KeyCode == Keys.Delete)
            {
                foreach (DataGridViewCell cell in SelectedCells)
                {
                    cell.Value = string.Empty;
                }
                return true;
            }
            else if (SelectedCells.Count <= 1 && GetNextCell(e.KeyCode) is ScoreBoardGridInactiveCell)
            {
                return false;
            }
            else
            {
                return base.ProcessDataGridViewKey(e);
            }
        }

        /// <summary>
        /// Only arrow keys move the position. A horizontal move at the first or last visible column
        /// keeps the column and returns the current cell. A vertical move past the first or last
        /// visible row gets -1 from the row lookup and returns null. For example, Up on row 0 gives
        /// null, while Left on column 0 gives the current cell.
        /// </summary>
        protected DataGridViewCell GetNextCell(Keys keys)
        {
            if (CurrentCell == null)
            {
                return null;
            }

            int c = CurrentCell.ColumnIndex;
            int r = CurrentCell.RowIndex;

            switch (keys)
            {
                case Keys.Right:
                    DataGridViewColumn colNext = Columns.GetNextColumn(Columns[c], DataGridViewElementStates.Visible, DataGridViewElementStates.None);
                    if (colNext != null)
                    {
                        c = colNext.Index;
                    }
                    break;
                case Keys.Left:
                    DataGridViewColumn colPrev = Columns.GetPreviousColumn(Columns[c], DataGridViewElementStates.Visible, DataGridViewElementStates.None);
                    if (colPrev != null)
                    {
                        c = colPrev.Index;
                    }
                    break;
                case Keys.Up:
                    r = Rows.GetPreviousRow(CurrentCell.RowIndex, DataGridViewElementStates.Visible, DataGridViewElementStates.None);
                    break;
                case Keys.Down:
                    r = Rows.GetNextRow(CurrentCell.RowIndex, DataGridViewElementStates.Visible, DataGridViewElementStates.None);
                    break;
            }

            if (c > -1 && r > -1)
            {
                return Rows[r].Cells[c];
            }
            return null;
        }

        /// <summary>
        /// Passing false means no default error dialog is shown when no DataError handler is
        /// attached.
        /// </summary>
        protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
        {
            //Have to not throw Exception
            base.OnDataError(false, e);
        }

        /// <summary>
        /// Public entry for raising CellBorderLineStyleChanged from outside the grid.
        /// </summary>
        public void InvokeCellBorderLineStyleChanged()
        {
            OnCellBorderLineStyleChanged();
        }
        /// <summary>
        /// Raises the event on the caller's thread with this grid as sender; with no subscribers
        /// nothing happens.
        /// </summary>
        protected virtual void OnCellBorderLineStyleChanged()
        {
            if (m_cellBorderLineStyleChanged != null)
            {
                m_cellBorderLineStyleChanged(this, EventArgs.Empty);
            }
        }
    }
}
