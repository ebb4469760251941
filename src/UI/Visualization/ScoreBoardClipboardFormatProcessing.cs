using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// The scoreboard's clipboard formats: "XML Spreadsheet", the XML that spreadsheet applications exchange
    /// (a Workbook with Styles and one Worksheet Table of Rows and Cells; the scoreboard's own cell type and
    /// number format go into attributes of the "vd" namespace), and "Scoreboard Selected Cells", the serialized
    /// <see cref="CellTable"/> that also tells the source grid and whether the cells were cut.
    /// </summary>
    public static class ScoreBoardClipboardFormatProcessing
    {
        private const string SpreadsheetNamespace = "urn:schemas-microsoft-com:office:spreadsheet";
        private const string SpreadsheetAppNamespace = "urn:schemas-microsoft-com:office:excel";
        private const string DashboardNamespace = "urn:eldenia:visualization:scoreboard";

        #region Writing

        /// <summary>
        /// The selected cells as spreadsheet XML (UTF-8), positioned at the start.
        /// </summary>
        public static MemoryStream CreateXMLSpreadsheet(ScoreBoardGrid grid)
        {
            CellTable table = CreateCellTable(grid, DragDropEffects.Copy);
            MemoryStream stream = new MemoryStream();
            XmlTextWriter w = new XmlTextWriter(stream, new UTF8Encoding(false));
            // the prefixes are written as they stand, declared on the Workbook element
            w.Namespaces = false;

            w.WriteStartDocument();
            w.WriteStartElement("Workbook");
            w.WriteAttributeString("xmlns", SpreadsheetNamespace);
            w.WriteAttributeString("xmlns:x", SpreadsheetAppNamespace);
            w.WriteAttributeString("xmlns:ss", SpreadsheetNamespace);
            w.WriteAttributeString("xmlns:vd", DashboardNamespace);

            w.WriteStartElement("Styles");
            foreach (Style style in table.Styles)
            {
                style.ToXml(w);
            }
            w.WriteEndElement();

            w.WriteStartElement("Worksheet");
            w.WriteAttributeString("ss:Name", "Sheet1");
            w.WriteStartElement("Table");
            int row = -1;
            int column = -1;
            foreach (CellTableItem item in table.Cells)
            {
                if (item.Row != row)
                {
                    if (row >= 0)
                    {
                        w.WriteEndElement();
                    }
                    w.WriteStartElement("Row");
                    // rows and cells that follow a gap say where they are (1-based)
                    if (item.Row != row + 1)
                    {
                        w.WriteAttributeString("ss:Index", (item.Row + 1).ToString());
                    }
                    row = item.Row;
                    column = -1;
                }
                w.WriteStartElement("Cell");
                if (item.Column != column + 1)
                {
                    w.WriteAttributeString("ss:Index", (item.Column + 1).ToString());
                }
                if (item.StyleId != null)
                {
                    w.WriteAttributeString("ss:StyleID", item.StyleId);
                }
                if (item.Data != null)
                {
                    item.Data.ToXml(w);
                }
                w.WriteEndElement();
                column = item.Column;
            }
            if (row >= 0)
            {
                w.WriteEndElement();
            }
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndDocument();
            w.Flush();

            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// The selected cells as a serialized cell table marked with this grid and the requested operation.
        /// </summary>
        public static MemoryStream CreateScoreBoardSelectedCellsFormat(ScoreBoardGrid grid, DragDropEffects requestedOperation)
        {
            CellTable table = CreateCellTable(grid, requestedOperation);
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, table);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Every selected cell within the bounds of the selection, in row order, with a style of its own ("s1",
        /// "s2", ...) where its style differs from the default; unselected cells inside the bounds are left out.
        /// </summary>
        private static CellTable CreateCellTable(ScoreBoardGrid grid, DragDropEffects requestedOperation)
        {
            CellTable table = new CellTable();
            table.Origin = grid.GetHashCode().ToString();
            table.Request = requestedOperation;

            CellPoint topLeft = grid.SelectedCells.GetTopLeftCellPoint();
            if (topLeft == CellPoint.Empty)
            {
                return table;
            }
            table.Row = topLeft.Row;
            table.Column = topLeft.Column;

            foreach (DataGridViewCell cell in grid.SelectedCells)
            {
                CellTableItem item = new CellTableItem();
                item.Row = cell.RowIndex - topLeft.Row;
                item.Column = cell.ColumnIndex - topLeft.Column;
                item.Data = CellData.FromDataGridViewCell(cell);
                Style style = Style.FromDataGridViewCellStyle(cell, "s" + (table.Styles.Count + 1), null);
                if (style != null)
                {
                    table.Styles.Add(style);
                    item.StyleId = style.Attributes.Id;
                }
                table.Cells.Add(item);
            }
            table.Cells.Sort((a, b) => (a.Row != b.Row) ? a.Row.CompareTo(b.Row) : a.Column.CompareTo(b.Column));
            return table;
        }

        #endregion

        #region Reading

        /// <summary>
        /// The cell table of a "Scoreboard Selected Cells" stream. The stream may already be closed; only the
        /// types of a cell table are accepted.
        /// </summary>
        public static CellTable GetCellTableFromBinaryStream(MemoryStream stream)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new CellTableBinder();
            using (MemoryStream copy = new MemoryStream(stream.ToArray()))
            {
                return (CellTable)formatter.Deserialize(copy);
            }
        }

        /// <summary>
        /// The cells of the first worksheet of spreadsheet XML, as a copied (not cut) table of unknown origin.
        /// The stream may already be closed and may end in zero bytes, as some applications leave them.
        /// </summary>
        public static CellTable GetCellTableFromXmlStream(MemoryStream stream)
        {
            byte[] bytes = stream.ToArray();
            int length = bytes.Length;
            while (length > 0 && bytes[length - 1] == 0)
            {
                length--;
            }

            CellTable table = new CellTable();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.IgnoreWhitespace = true;
            using (XmlReader r = XmlReader.Create(new MemoryStream(bytes, 0, length), settings))
            {
                bool inStyles = false;
                int row = -1;
                int column = -1;
                CellTableItem item = null;
                while (!r.EOF)
                {
                    if (r.NodeType == XmlNodeType.EndElement && r.Name == "Styles")
                    {
                        inStyles = false;
                    }
                    else if (r.NodeType == XmlNodeType.Element)
                    {
                        switch (r.Name)
                        {
                            case "Styles":
                                inStyles = !r.IsEmptyElement;
                                break;
                            case "Style":
                                if (inStyles)
                                {
                                    // Style.FromXml reads up to the end tag, which an empty element does not have
                                    table.Styles.Add(r.IsEmptyElement
                                        ? new Style(StyleAttributes.FromXml(r, table.Styles), null, null, null, null, null, null)
                                        : Style.FromXml(r, table.Styles));
                                }
                                break;
                            case "Worksheet":
                                // only the first worksheet is read
                                if (row >= 0 || column >= 0)
                                {
                                    return table;
                                }
                                break;
                            case "Row":
                                row = ReadIndex(r, row);
                                column = -1;
                                break;
                            case "Cell":
                                column = ReadIndex(r, column);
                                item = new CellTableItem() { Row = row, Column = column, StyleId = r.GetAttribute("ss:StyleID") };
                                table.Cells.Add(item);
                                break;
                            case "Data":
                                if (item != null)
                                {
                                    item.Data = CellData.FromXml(r);
                                }
                                break;
                            case "Comment":
                                // a comment's own data and fonts are not cell content
                                r.Skip();
                                continue;
                        }
                    }
                    r.Read();
                }
            }
            return table;
        }

        /// <summary>
        /// The 0-based position of a row or cell: its 1-based ss:Index, or the one after the previous.
        /// </summary>
        private static int ReadIndex(XmlReader r, int previous)
        {
            int index;
            if (int.TryParse(r.GetAttribute("ss:Index"), out index) && index > 0)
            {
                return index - 1;
            }
            return previous + 1;
        }

        /// <summary>
        /// Lets only the types a cell table is made of be read: the program's own, and those of the framework
        /// libraries it uses (strings, lists, the drag-drop effects).
        /// </summary>
        private sealed class CellTableBinder : SerializationBinder
        {
            private static readonly Assembly[] Allowed = { typeof(CellTable).Assembly, typeof(object).Assembly, typeof(DragDropEffects).Assembly };

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, FindAssembly, null);
                if (type == null)
                {
                    throw new SerializationException("The type " + typeName + " is not part of a cell table.");
                }
                return type;
            }

            private static Assembly FindAssembly(AssemblyName name)
            {
                return Array.Find(Allowed, a => a.GetName().Name == name.Name);
            }
        }

        #endregion

        #region Pasting

        /// <summary>
        /// Writes the table's cells into the grid from (row, column) on; cells beyond the grid's edge and
        /// inactive cells are skipped. A move from this same grid first empties the source cells. With useStyles
        /// the cells also take the table's styles (cells without one get the default style).
        /// </summary>
        public static void PasteCellTable(ScoreBoardGrid grid, int row, int column, DragDropEffects transferType, CellTable table, bool useStyles)
        {
            if (transferType == DragDropEffects.Move && table.Origin == grid.GetHashCode().ToString() && table.Row >= 0)
            {
                foreach (CellTableItem item in table.Cells)
                {
                    DataGridViewCell source = GetCell(grid, table.Row + item.Row, table.Column + item.Column);
                    if (source != null)
                    {
                        CellData.ClearDataGridViewCell(source);
                        if (useStyles)
                        {
                            Style.ClearDataGridViewCellStyle(source);
                        }
                    }
                }
            }

            foreach (CellTableItem item in table.Cells)
            {
                DataGridViewCell cell = GetCell(grid, row + item.Row, column + item.Column);
                if (cell == null)
                {
                    continue;
                }
                if (useStyles)
                {
                    Style style = (item.StyleId != null) ? table.Styles[item.StyleId] : null;
                    if (style != null)
                    {
                        style.ToDataGridViewCellStyle(cell);
                    }
                    else
                    {
                        Style.ClearDataGridViewCellStyle(cell);
                    }
                }
                if (item.Data != null)
                {
                    item.Data.ToDataGridViewCell(cell);
                }
                else
                {
                    CellData.ClearDataGridViewCell(cell);
                }
            }
            grid.Invalidate();
        }

        /// <summary>
        /// The cell at that place, or null outside the grid or for an inactive cell.
        /// </summary>
        private static DataGridViewCell GetCell(ScoreBoardGrid grid, int row, int column)
        {
            if (row < 0 || column < 0 || row >= grid.RowCount || column >= grid.ColumnCount)
            {
                return null;
            }
            DataGridViewCell cell = grid.Rows[row].Cells[column];
            return (cell is ScoreBoardGridInactiveCell) ? null : cell;
        }

        #endregion
    }
}
