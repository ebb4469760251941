/*
 * Exposes a scoreboard grid's layout and per-cell styling as property-grid properties, saves it to
 * and loads it from an XML string, and records most edits in the undo history.
 * GetControlProperties writes column widths, row heights and, for each cell, its type, value,
 * font, colors, format, border, culture, offset and alignment into one table document, and
 * SetControlProperties reads that document back in the same order. Cell properties work on the
 * grid's current selection: getters reduce the selected cells to one shown value, and setters
 * register a do lambda and an undo lambda with History. Those lambdas find the properties object
 * again by root path, and most cell-style undos replay an XML snapshot taken just before the
 * change. The nested formatting class handles number and date formatting the same way, through a
 * CellsContext that pairs a properties object with a list of cell points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.Arena.UI.Visualization.Design;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Grid options (Rows, Columns, ShowGrid) and cell options (font, colors, borders, formatting,
    /// alignment) are shown in the property grid. Each cell option acts on whatever cells m_control
    /// has selected at the moment it is read or set.
    /// </summary>
    [PGWResourceFileAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.ScoreBoard.ScoreBoardControlProperties")]
    public class ScoreBoardControlProperties : DashboardControlProperties
    {
        /// <summary>
        /// The grid being edited, taken from the parent control in the constructor. Every read,
        /// write and serialization in this class goes through it, and the history lambdas reach the
        /// resolved instance's grid through props.m_control.
        /// </summary>
        protected ScoreBoardGrid m_control;
        /// <summary>
        /// Child property object for number and date formatting. CellFormat refreshes it before
        /// reading it, and IsReadOnly is passed on to it.
        /// </summary>
        protected ScoreBoardControlPropertiesCellFormatting m_formatting;
        /// <summary>
        /// Child font object whose getter and setter delegates go to CellFont, so it reads and
        /// changes the current selection.
        /// </summary>
        protected DashboardFont m_cellFont;

        public ScoreBoardControlProperties(ScoreBoardControl parent)
            : base(parent)
        {
            m_control = parent.dataGridView1;
            // The lambda runs each time the formatting object asks for its context, so it sees the
            // selection at that moment rather than the selection at construction.
            m_formatting = new ScoreBoardControlPropertiesCellFormatting(this, () => m_control.SelectedCells.ToPoints());
            m_cellFont = CreateCellFont();
        }

        public override void InitDefaults()
        {
            base.InitDefaults();
            try
            {
                // A new control starts as a 10 by 10 grid, inside the 1 to 50 range that
                // SetColumnsCount and SetRowsCount enforce. Any exception raised while sizing is
                // caught and ignored, leaving the grid at whatever size it had.
                SetColumnsCount(m_control, 10);
                SetRowsCount(m_control, 10);
            }
            catch { }
        }
        /// <summary>
        /// Serializes the whole grid into one XML string: a table element with columns, rows and
        /// grid attributes, holding a columns element with one width per column, a rows element
        /// with one height per row, and a cells element with one row element per grid row, each
        /// holding one cell element per cell. SetControlProperties reads elements in exactly this
        /// order, and the cell-style undo actions use this string as their snapshot.
        /// </summary>
        public override string GetControlProperties()
        {
            StringBuilder builder = new StringBuilder();
            // The writer fills builder through the StringWriter. The text is only complete once
            // Close runs at the end.
            XmlTextWriter writer = new XmlTextWriter(new System.IO.StringWriter(builder));

            writer.WriteStartElement("table");
            // The counts come first so the reader can size the grid before it walks the width and
            // height lists.
            writer.WriteAttributeString("columns", m_control.Columns.Count.ToString());
            writer.WriteAttributeString("rows", m_control.Rows.Count.ToString());
            writer.WriteAttributeString("grid", m_control.ShowGrid.ToString());

            writer.WriteStartElement("columns");
            foreach (DataGridViewColumn column in m_control.Columns)
            {
                // Widths, and the heights below, are written in grid order, one element each,
                // which is the order the reader assigns them back.
                writer.WriteElementString("column", column.Width.ToString());
            }
            writer.WriteEndElement();

            writer.WriteStartElement("rows");
            foreach (DataGridViewRow row in m_control.Rows)
            {
                writer.WriteElementString("row", row.Height.ToString());
            }
            writer.WriteEndElement();

            writer.WriteStartElement("cells");
            {
                foreach (DataGridViewRow row in m_control.Rows)
                {
                    writer.WriteStartElement("row");

                    // The foreach casts every cell to ScoreBoardGridFormattedCell and throws
                    // InvalidCastException for any other cell type. SetColumnsCount supplies that
                    // type as the column template.
                    foreach (ScoreBoardGridFormattedCell cell in row.Cells)
                    {
                        writer.WriteStartElement("cell");

                        writer.WriteAttributeString("type", cell.TypeCode.ToString());
                        // The value goes through InvariantValueString, the same property
                        // SetControlProperties assigns when loading.
                        writer.WriteAttributeString(
                            "value", cell.InvariantValueString);

                        // Font attributes are written only for cells that have their own font. On
                        // load, a missing fontName clears the cell's font, so the round trip keeps
                        // unset fonts unset.
                        if (cell.Style.Font != null)
                        {
                            writer.WriteAttributeString("fontName", cell.Style.Font.Name);
                            // The size uses the invariant culture, so 10.5 is written as "10.5".
                            // float.Parse with the same culture reads it back whatever the user's
                            // decimal separator is.
                            writer.WriteAttributeString(
                               "fontSize",
                               cell.Style.Font.Size.ToString(
                                   CultureInfo.InvariantCulture));
                            writer.WriteAttributeString(
                                "fontStyle",
                                cell.Style.Font.Style.ToString());
                        }
                        // Color.Empty means no color was set, so it is left out, and the reader
                        // turns a missing attribute back into Color.Empty. ColorTranslator.ToHtml
                        // writes known colors by name and others as a #RRGGBB string, and FromHtml
                        // accepts both forms.
                        if (cell.Style.BackColor != Color.Empty)
                        {
                            writer.WriteAttributeString("backColor",
                                ColorTranslator.ToHtml(cell.Style.BackColor));
                        }
                        if (cell.Style.ForeColor != Color.Empty)
                        {
                            writer.WriteAttributeString("foreColor",
                                ColorTranslator.ToHtml(cell.Style.ForeColor));
                        }

                        // Blank formats are skipped. The reader assigns whatever GetAttribute
                        // returns, which is null when the attribute is absent.
                        if (!string.IsNullOrWhiteSpace(cell.Style.Format))
                        {
                            writer.WriteAttributeString("format", cell.Style.Format);
                        }

                        // Borders are written only when set. The reader calls Reset when the
                        // attribute is missing and FromString otherwise, so BorderStyle's ToString
                        // and FromString must stay in step.
                        if (!cell.BorderStyle.IsEmpty)
                        {
                            writer.WriteAttributeString("border", cell.BorderStyle.ToString());
                        }

                        // Culture, the offset flag, the offset and the alignment are always
                        // written. The offset uses the invariant culture, so 1.5 becomes "1.5" and
                        // double.Parse with the same culture reads it back.
                        writer.WriteAttributeString("culture", cell.Culture.ToString());
                        writer.WriteAttributeString("useArenaOffset",
                            cell.UseArenaDateTimeOffset.ToString());
                        writer.WriteAttributeString(
                            "offset",
                            cell.DateTimeOffset.ToString(
                                    CultureInfo.InvariantCulture));

                        writer.WriteAttributeString("alignment",
                            cell.Style.Alignment.ToString());

                        // A cell has attributes only and no content, so the writer emits it as an
                        // empty element. The reader relies on this when it steps past the element
                        // with a single Read.
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                }

                // These two calls close the cells element and then the table element.
                writer.WriteEndElement();
                writer.WriteEndElement();

                // Close flushes any pending writer output into builder before the string is taken.
                writer.Close();

                return builder.ToString();
            }
        }

        /// <summary>
        /// Setting the flag also sets it on the formatting and font child objects, so their
        /// sub-properties follow the parent's read-only state.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return base.IsReadOnly;
            }
            set
            {
                base.IsReadOnly = value;
                m_formatting.IsReadOnly = value;
                m_cellFont.IsReadOnly = value;
            }
        }
        /// <summary>
        /// Rebuilds the grid from a string produced by GetControlProperties; null or empty input
        /// leaves the grid unchanged. Parsing runs in sequence and expects elements in the writer's
        /// order. Any exception stops the load where it happened and is caught here, so settings
        /// applied before that point stay in place.
        /// </summary>
        public override void SetControlProperties(string layout)
        {
            if (!string.IsNullOrEmpty(layout))
            {
                try
                {
                    XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(layout));
                    // With no resolver, the reader does not fetch external resources referenced by
                    // the document.
                    reader.XmlResolver = null;

                    // The first Read lands on the table element, whose attributes hold the counts
                    // and the grid flag.
                    reader.Read();

                    // Resizing must happen before the width and height lists are read, because
                    // those loops walk m_control's columns and rows and each iteration consumes
                    // one element. A 3-column table therefore reads exactly three column values.
                    // Counts outside 1 to 50 throw and end the load.
                    SetColumnsCount(m_control, int.Parse(reader.GetAttribute("columns")));
                    SetRowsCount(m_control, int.Parse(reader.GetAttribute("rows")));

                    string grid = reader.GetAttribute("grid");
                    // A missing grid attribute leaves ShowGrid as it is.
                    if (!string.IsNullOrEmpty(grid))
                    {
                        m_control.ShowGrid = bool.Parse(grid);
                    }

                    // Steps into table and then into columns, checking that name.
                    reader.ReadStartElement();
                    reader.ReadStartElement("columns");
                    foreach (DataGridViewColumn column in m_control.Columns)
                    {
                        column.Width = int.Parse(reader.ReadElementString());
                    }
                    reader.ReadEndElement();

                    // The rows section is read only when present. Without it, rows keep the
                    // heights they got from resizing, and the reader is already sitting on cells.
                    if (reader.Name == "rows")
                    {
                        reader.ReadStartElement();
                        foreach (DataGridViewRow row in m_control.Rows)
                        {
                            row.Height = int.Parse(reader.ReadElementString());
                        }
                        reader.ReadEndElement();
                    }

                    // Enters cells. From here each grid row consumes one row element and each cell
                    // one cell element.
                    reader.ReadStartElement();
                    {
                        foreach (DataGridViewRow row in m_control.Rows)
                        {
                            reader.ReadStartElement();
                            foreach (ScoreBoardGridFormattedCell cell in row.Cells)
                            {
                                // A cell with attributes carries its full style. Font, colors,
                                // format and border are always assigned, either from their
                                // attribute or to a cleared state, so no earlier style survives
                                // the load. Type, culture, offset flag, offset and alignment keep
                                // the cell's current value when their attribute is missing.
                                if (reader.HasAttributes)
                                {
                                    string typeName = reader.GetAttribute("type");
                                    if (!string.IsNullOrEmpty(typeName))
                                        cell.TypeCode = (TypeCode)Enum.Parse(
                                            typeof(TypeCode), typeName);
                                    cell.InvariantValueString =
                                        reader.GetAttribute("value");

                                    string fontName = reader.GetAttribute("fontName");
                                    if (!string.IsNullOrEmpty(fontName))
                                    {
                                        // Once fontName is present, size and style are required. A
                                        // missing fontSize makes float.Parse throw, which ends the
                                        // load.
                                        float fontSize = float.Parse(
                                            reader.GetAttribute("fontSize"),
                                            CultureInfo.InvariantCulture);
                                        FontStyle fontStyle = (FontStyle)Enum.Parse(
                                            typeof(FontStyle),
                                            reader.GetAttribute("fontStyle"));
                                        cell.Style.Font = new Font(
                                            fontName, fontSize, fontStyle);
                                    }
                                    else
                                    {
                                        cell.Style.Font = null;
                                    }

                                    string color = reader.GetAttribute("backColor");
                                    if (!string.IsNullOrEmpty(color))
                                    {
                                        cell.Style.BackColor =
                                            ColorTranslator.FromHtml(color);
                                    }
                                    else
                                    {
                                        cell.Style.BackColor = Color.Empty;
                                    }
                                    color = reader.GetAttribute("foreColor");
                                    if (!string.IsNullOrEmpty(color))
                                    {
                                        cell.Style.ForeColor =
                                            ColorTranslator.FromHtml(color);
                                    }
                                    else
                                    {
                                        cell.Style.ForeColor = Color.Empty;
                                    }

                                    // Format is assigned even when the attribute is absent, giving
                                    // null, which matches the writer leaving blank formats out.
                                    cell.Style.Format = reader.GetAttribute("format");

                                    string border = reader.GetAttribute("border");
                                    if (!string.IsNullOrEmpty(border))
                                    {
                                        cell.BorderStyle.FromString(border);
                                    }
                                    else
                                    {
                                        cell.BorderStyle.Reset();
                                    }

                                    string culture = reader.GetAttribute("culture");
                                    if (!string.IsNullOrEmpty(culture))
                                    {
                                        cell.Culture = new CultureInfo(culture);
                                    }

                                    string useOffset =
                                        reader.GetAttribute("useArenaOffset");
                                    if (!string.IsNullOrEmpty(useOffset))
                                    {
                                        cell.UseArenaDateTimeOffset = bool.Parse(useOffset);
                                    }

                                    string offset =
                                        reader.GetAttribute("offset");
                                    if (!string.IsNullOrEmpty(offset))
                                    {
                                        cell.DateTimeOffset = double.Parse(offset, CultureInfo.InvariantCulture);
                                    }

                                    string align = reader.GetAttribute("alignment");
                                    if (!string.IsNullOrEmpty(align))
                                    {
                                        cell.Style.Alignment =
                                            (DataGridViewContentAlignment)Enum.Parse(
                                            typeof(DataGridViewContentAlignment), align);
                                    }

                                    // The cell was written as an empty element, so one Read moves
                                    // on to the next cell or to the row's end tag.
                                    reader.Read();
                                }
                                else
                                {
                                    // A cell element without attributes is read as plain text and
                                    // stored straight into Value.
                                    cell.Value = reader.ReadElementString();
                                }
                            }
                            // Closes the current row element before the next grid row is read.
                            reader.ReadEndElement();
                        }
                        // These two calls close the cells element and then the table element.
                        reader.ReadEndElement();
                        reader.ReadEndElement();

                        reader.Close();

                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Brings the formatting child up to date with the current selection before the base
        /// refresh runs.
        /// </summary>
        protected override void RefreshProperties()
        {
            m_formatting.Refresh();
            base.RefreshProperties();
        }

        #region ScoreBoardControl Options
        /// <summary>
        /// Changing the row count can be undone. Shrinking, for example from 10 to 8, first shows a
        /// warning that entered values may be lost, and any answer other than OK cancels without
        /// touching history. Growing asks nothing.
        /// </summary>
        [CategoryAttribute("CatBasic")]
        public int Rows
        {
            get
            {
                return m_control.Rows.Count;
            }
            set
            {
                bool cancel = false;
                if (value < m_control.Rows.Count)
                {
                    cancel = CReports.ReportInfo(
                        "Attempt to reduce the number of rows may cause the possibility of losing values you have already entered into the grid.",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK;
                }
                if (!cancel)
                {
                    int oldVal = m_control.Rows.Count;
                    // The lambdas look the control up by root path when they run instead of
                    // capturing this, so redo and undo act on whichever properties instance the
                    // path then resolves to. oldVal is captured now, so undo restores the count
                    // from before the change.
                    var path = GetRootPath();
                    History.DoAction(s =>
                    {
                        ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                        SetRowsCount(props.m_control, value);
                        props.Refresh();
                        return true;
                    },
                    s =>
                    {
                        ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                        SetRowsCount(props.m_control, oldVal);
                        props.Refresh();
                        return true;
                    });
                }
            }
        }
        /// <summary>
        /// Valid counts are 1 to 50 inclusive: 1 and 50 pass, while 0 and 51 throw
        /// ArgumentOutOfRangeException. InitDefaults, SetControlProperties and the history lambdas
        /// all size rows through here, so they share the same check.
        /// </summary>
        public void SetRowsCount(ScoreBoardGrid grid, int value)
        {
            if (value < 1 || value > 50)
            {
                throw new ArgumentOutOfRangeException("count",
                    "Value must range from 1 to 50.");
            }
            grid.SetRowsCount(value);
        }

        /// <summary>
        /// Follows the same flow as Rows: it warns on shrink, then records a change whose undo
        /// restores the old column count.
        /// </summary>
        [CategoryAttribute("CatBasic")]
        public int Columns
        {
            get
            {
                return m_control.Columns.Count;
            }
            set
            {
                bool cancel = false;
                if (value < m_control.Columns.Count)
                {
                    cancel = CReports.ReportInfo(
                        "Attempt to reduce the number of columns may cause the possibility of losing values you have already entered into the grid.",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK;
                }
                if (!cancel)
                {
                    int oldVal = m_control.Columns.Count;
                    var path = GetRootPath();
                    History.DoAction(s =>
                    {
                        ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                        SetColumnsCount(props.m_control, value);
                        props.Refresh();
                        return true;
                    },
                    s =>
                    {
                        ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                        SetColumnsCount(props.m_control, oldVal);
                        props.Refresh();
                        return true;
                    });
                }
            }
        }
        /// <summary>
        /// Uses the same 1 to 50 range as SetRowsCount. New columns get a fresh
        /// ScoreBoardGridFormattedCell as their cell template, which is the type that
        /// GetControlProperties and the formatting code cast cells to.
        /// </summary>
        public void SetColumnsCount(ScoreBoardGrid grid, int value)
        {
            if (value < 1 || value > 50)
            {
                throw new ArgumentOutOfRangeException("count",
                    "Value must range from 1 to 50.");
            }
            grid.SetColumnsCount(value, new ScoreBoardGridFormattedCell());
        }

        /// <summary>
        /// Toggling grid lines can be undone and needs no confirmation; undo restores the value
        /// read before the change.
        /// </summary>
        [CategoryAttribute("CatBasic")]
        public bool ShowGrid
        {
            get
            {
                return m_control.ShowGrid;
            }
            set
            {
                bool oldVal = m_control.ShowGrid;
                var path = GetRootPath();
                History.DoAction(s =>
                {
                    ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                    props.m_control.ShowGrid = value;
                    props.Refresh();
                    return true;
                },
                s =>
                {
                    ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                    props.m_control.ShowGrid = oldVal;
                    props.Refresh();
                    return true;
                });
            }
        }
        #endregion

        #region Cells properies
        /// <summary>
        /// Reduces the listed cells to one value string by applying EqualOrDefault to
        /// InvariantValueString.
        /// </summary>
        public string GetCellValue(CellPointList col)
        {
            return col.GetCells(m_control).EqualOrDefault<ScoreBoardGridFormattedCell, string>(
                cell => cell.InvariantValueString);
        }

        /// <summary>
        /// Writes the same value string to every listed cell directly. Unlike the property setters,
        /// it records no history entry and triggers no refresh.
        /// </summary>
        public void SetCellValue(CellPointList col, string value)
        {
            foreach (ScoreBoardGridFormattedCell cell in
                col.GetCells(m_control))
            {
                cell.InvariantValueString = value;
            }
        }
        #endregion

        #region Cell Font
        /// <summary>
        /// Shows the selection's font through the DashboardFont child. The setter discards the
        /// assigned value; the child's setter delegate, built in CreateCellFont, assigns CellFont,
        /// and that records a change that can be undone.
        /// </summary>
        [TypeConverterAttribute(typeof(DashboardFontTypeConverter))]
        [EditorAttribute(typeof(DashboardFontEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [CategoryAttribute("CatCell")]
        public PGWStruct CellDashboardFont
        {
            get
            {
                return m_cellFont.ToStruct();
            }
            set
            {
                return;
            }
        }

        /// <summary>
        /// Links the child font object to CellFont in both directions. The text argument refers to
        /// the selected cells, which is what CellFont reads and writes.
        /// </summary>
        protected DashboardFont CreateCellFont()
        {
            return new DashboardFont(() => CellFont, (font) => CellFont = font,
                "the selected cell or cells");
        }

        /// <summary>
        /// Hidden from the property grid and used by the DashboardFont delegates. Both directions
        /// turn the current selection into a point list at the moment of the call.
        /// </summary>
        [BrowsableAttribute(false)]
        public Font CellFont
        {
            get
            {
                return GetCellFont(m_control.SelectedCells.ToPoints());
            }
            set
            {
                ActionSetCellFont(m_control.SelectedCells.ToPoints(), value);
            }
        }
        /// <summary>
        /// Records a font change for the given cells that can be undone. Undo does not remember
        /// each cell's old font; it replays the full XML snapshot taken here, which restores every
        /// cell setting GetControlProperties saves. The cells list is captured, so redo targets the
        /// same points even after the selection changes.
        /// </summary>
        public void ActionSetCellFont(CellPointList cells, Font value)
        {
            string oldState = GetControlProperties();
            var path = GetRootPath();
            History.DoAction(s =>
            {
                ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                props.SetCellFont(cells, value);
                props.Refresh();
                return true;
            },
            s =>
            {
                ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                props.SetControlProperties(oldState);
                props.Refresh();
                return true;
            });
        }
        /// <summary>
        /// When the reduction yields null, the grid's own Font is returned instead, so there is
        /// always a font to show.
        /// </summary>
        public Font GetCellFont(CellPointList col)
        {
            return col.GetCells(m_control)
                .EqualOrDefault<ScoreBoardGridCell, Font>(cell => cell.Style.Font) ?? m_control.Font;
        }

        /// <summary>
        /// Applies the font to each listed cell without a history entry; only the Action methods
        /// record undo.
        /// </summary>
        protected void SetCellFont(CellPointList col, Font font)
        {
            foreach (ScoreBoardGridCell cell in col.GetCells(m_control))
            {
                cell.Style.Font = font;
            }
        }
        #endregion

        #region Cell BackColor

        /// <summary>
        /// Background color of the current selection; writes go through ActionSetCellBackColor so
        /// they can be undone.
        /// </summary>
        [CategoryAttribute("CatCell")]
        public Color CellBackColor
        {
            get
            {
                return GetCellBackColor(m_control.SelectedCells.ToPoints());
            }
            set
            {
                ActionSetCellBackColor(m_control.SelectedCells.ToPoints(), value);
            }
        }
        /// <summary>
        /// Uses the same snapshot-based undo as ActionSetCellFont: redo applies the color to the
        /// captured cells, and undo replays the XML taken here.
        /// </summary>
        public void ActionSetCellBackColor(CellPointList cells, Color value)
        {
            string oldState = GetControlProperties();
            var path = GetRootPath();
            History.DoAction(s =>
            {
                ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                props.SetCellBackColor(cells, value);
                props.Refresh();
                return true;
            },
            s =>
            {
                ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                props.SetControlProperties(oldState);
                props.Refresh();
                return true;
            });
        }
        /// <summary>
        /// Unlike GetCellFont, this has no fallback: the reduced color is returned as is.
        /// </summary>
        public Color GetCellBackColor(CellPointList col)
        {
            return col.GetCells(m_control).EqualOrDefault<ScoreBoardGridCell, Color>(
                cell => cell.Style.BackColor);
        }

        /// <summary>
        /// Applies the color to each listed cell without a history entry.
        /// </summary>
        protected void SetCellBackColor(CellPointList col, Color color)
        {
            foreach (ScoreBoardGridCell cell in col.GetCells(m_control))
            {
                cell.Style.BackColor = color;
            }
        }
        #endregion

        #region Cell ForeColor

        /// <summary>
        /// Text color of the current selection; writes go through ActionSetCellForeColor so they
        /// can be undone.
        /// </summary>
        [CategoryAttribute("CatCell")]
        public Color CellForeColor
        {
            get
            {
                return GetCellForeColor(m_control.SelectedCells.ToPoints());
            }
            set
            {
                ActionSetCellForeColor(m_control.SelectedCells.ToPoints(), value);
            }
        }
        /// <summary>
        /// Uses the same snapshot-based undo as ActionSetCellFont.
        /// </summary>
        public void ActionSetCellForeColor(CellPointList cells, Color value)
        {
            string oldState = GetControlProperties();
            var path = GetRootPath();
            History.DoAction(s =>
            {
                ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                props.SetCellForeColor(cells, value);
                props.Refresh();
                return true;
            },
            s =>
            {
                ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                props.SetControlProperties(oldState);
                props.Refresh();
                return true;
            });
        }
        /// <summary>
        /// Reduces the selection's text colors with EqualOrDefault, with no fallback value.
        /// </summary>
        public Color GetCellForeColor(CellPointList col)
        {
            return col.GetCells(m_control).EqualOrDefault<ScoreBoardGridCell, Color>(
                cell => cell.Style.ForeColor);
        }

        /// <summary>
        /// Applies the text color to each listed cell without a history entry.
        /// </summary>
        protected void SetCellForeColor(CellPointList col, Color color)
        {
            foreach (ScoreBoardGridCell cell in col.GetCells(m_control))
            {
                cell.Style.ForeColor = color;
            }
        }
        #endregion

        #region Cell Borders

        /// <summary>
        /// The getter returns fixed text for the property grid to show, and the setter ignores
        /// assigned values. The Editor attribute attaches ScoreBoardGridCellBorderEditor to this
        /// property.
        /// </summary>
        [CategoryAttribute("CatCell")]
        [EditorAttribute(typeof(ScoreBoardGridCellBorderEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public object CellBorderLines
        {
            get
            {
                return "(Borders)";
            }
            set
            {
                return;
            }
        }

        /// <summary>
        /// Collects the line style of one border edge across the cells. With two or more entries,
        /// it returns the shared style when all match and (LineStyle)(-1) when they differ: styles
        /// A, A give A, while A, B give -1. With zero or one entry, EqualOrDefault decides.
        /// </summary>
        public LineStyle GetBorderLineStyle(CellPointList cells, BorderLine border)
        {
            var lines = CellBorderLineStyle.GetLineStyles(
                cells.GetCells(m_control), border);

            if (lines.Count > 1)
            {
                List<LineStyle> lineStyles = lines.Transform<CellBorderLineStyle, LineStyle>(
                    cbls => cbls.Line);

                if (lineStyles.AllEqual())
                {
                    return lineStyles.First();
                }
                return (LineStyle)(-1);
            }
            return lines.EqualOrDefault<CellBorderLineStyle, LineStyle>(cbls => cbls.Line);
        }

        /// <summary>
        /// Applies the same reduction to the edge color, except that differing colors give
        /// Color.Empty.
        /// </summary>
        public Color GetBorderLineColor(CellPointList cells, BorderLine border)
        {
            var lines = CellBorderLineStyle.GetLineStyles(
                cells.GetCells(m_control), border);

            if (lines.Count > 1)
            {
                List<Color> colors = lines.Transform<CellBorderLineStyle, Color>(
                    cbls => cbls.Color);

                if (colors.AllEqual())
                {
                    return colors.First();
                }
                return Color.Empty;
            }
            return lines.EqualOrDefault<CellBorderLineStyle, Color>(cbls => cbls.Color);
        }

        /// <summary>
        /// Shared by the three border setters: the action runs on every line style of the chosen
        /// edge across the cells. Undo replays the XML snapshot taken before the change. Both
        /// directions invalidate the grid so the borders repaint, and unlike the other cell actions
        /// they do not call Refresh.
        /// </summary>
        protected void ActionSetBorderLine(
             CellPointList cells, BorderLine border,
             Action<CellBorderLineStyle> action)
        {
            string oldGridState = GetControlProperties();
            var path = GetRootPath();
            History.DoAction(s =>
            {
                ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                // The line styles are looked up again inside the lambda from props.m_control, so
                // redo edits the grid the path resolves to at that time.
                foreach (var item in CellBorderLineStyle.GetLineStyles(
                    cells.GetCells(props.m_control), border)
                    )
                {
                    action(item);
                }
                // Force the Invalidation of the grid
                props.m_control.Invalidate();

                return true;
            },
            s =>
            {
                ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                // Revert the action
                props.SetControlProperties(oldGridState);
                // Force the Invalidation of the grid
                props.m_control.Invalidate();

                return true;
            });
        }
        /// <summary>
        /// Changes only the edge's color and leaves its line style as it was.
        /// </summary>
        public void ActionSetBorderLineColor(
            CellPointList cells, BorderLine border, Color value)
        {
            ActionSetBorderLine(cells, border,
                (CellBorderLineStyle item) => item.Color = value);
        }

        /// <summary>
        /// Changes only the edge's line style and leaves its color as it was.
        /// </summary>
        public void ActionSetBorderLineStyle(
            CellPointList cells, BorderLine border, LineStyle style)
        {
            ActionSetBorderLine(cells, border,
                (CellBorderLineStyle item) => item.Line = style);
        }

        /// <summary>
        /// Sets style and color in one history entry, so a single undo reverts both.
        /// </summary>
        public void ActionSetBorderLineTuple(
            CellPointList cells, BorderLine border, LineStyle style, Color color)
        {
            ActionSetBorderLine(cells, border,
                (CellBorderLineStyle item) =>
                {
                    item.Line = style;
                    item.Color = color;
                });
        }
        #endregion

        #region Cell Formatting
        /// <summary>
        /// Exposes the formatting child as expandable sub-properties in the listed order. The
        /// getter refreshes the child first so the returned struct reflects the current selection.
        /// The setter ignores values; changes are recorded by the child's Set overrides below.
        /// </summary>
        [TypeConverterAttribute(typeof(PropertiesTypeConverter))]

        [CategoryAttribute("CatCell")]
        [TypeConverterItemsAttribute(new object[] {
         "Format",
         "Precision",
         "UseSeparator",
         "DateTimeFormat",
         "UseArenaDateTimeOffset",
         "DateTimeOffset",
         "Culture"})]
        public PGWStruct CellFormat
        {
            get
            {
                m_formatting.Refresh();
                return m_formatting.ToStruct();
            }
            set
            {
                return;
            }
        }
        #endregion

        /// <summary>
        /// Fixed help page name for this control.
        /// </summary>
        public override string HelpTopic
        {
            get { return "Dashboard_Controls_-_Scoreboard.htm"; }
        }

        #region Text Align
        /// <summary>
        /// Alignment of the current selection; CustomEnumConverter shows the enum names from the
        /// named resource.
        /// </summary>
        [TypeConverterAttribute(typeof(CustomEnumConverter))]
        [CategoryAttribute("CatCell")]
        [TypeConverterResourceAttribute(
            "ELDENIA.Arena.UI.Localization.VisCore.Dashboard.ScoreBoard.DataGridViewContentAlignmentEnumValues",
            typeof(ScoreBoardControlProperties))]
        public DataGridViewContentAlignment CellTextAlignment
        {
            get
            {
                return GetCellTextAlignment(m_control.SelectedCells.ToPoints());
            }
            set
            {
                ActionSetCellTextAllignment(m_control.SelectedCells.ToPoints(), value);
            }
        }
        /// <summary>
        /// Reduces the selection's alignments with EqualOrDefault.
        /// </summary>
        public DataGridViewContentAlignment GetCellTextAlignment(CellPointList col)
        {
            return col.GetCells(m_control).EqualOrDefault<ScoreBoardGridCell, DataGridViewContentAlignment>(
                cell => cell.Style.Alignment);
        }

        /// <summary>
        /// Uses the same snapshot-based undo as the other cell style actions: redo sets the
        /// alignment on the captured cells, and undo replays the XML taken here.
        /// </summary>
        public void ActionSetCellTextAllignment(
            CellPointList cells, DataGridViewContentAlignment value)
        {
            string oldState = GetControlProperties();
            var path = GetRootPath();
            History.DoAction(s =>
            {
                ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                props.SetCellTextAlignment(cells, value);
                props.Refresh();
                return true;
            },
            s =>
            {
                ScoreBoardControlProperties props = (ScoreBoardControlProperties)((ScoreBoardControl)(GetContextByRootPath(path))).Properties;
                props.SetControlProperties(oldState);
                props.Refresh();
                return true;
            });
        }
        /// <summary>
        /// Applies the alignment to each listed cell without a history entry.
        /// </summary>
        protected void SetCellTextAlignment(CellPointList col,
            DataGridViewContentAlignment value)
        {
            foreach (ScoreBoardGridCell cell in col.GetCells(m_control))
            {
                cell.Style.Alignment = value;
            }
        }
        #endregion

        /// <summary>
        /// Formatting child for the selected cells. The GetData overrides reduce the context's
        /// cells to one value, the SetFormatting overrides write a value to every cell, and the
        /// two-argument Set overrides wrap each change in a history action.
        /// </summary>
        [PGWResourceFileAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.ScoreBoard.ScoreBoardControlPropertiesCellFormatting")]
        public class ScoreBoardControlPropertiesCellFormatting : Formatting
        {
            /// <summary>
            /// cells() is called inside the factory rather than here, so each context the base
            /// builds holds the selection at the time that context is created.
            /// </summary>
            public ScoreBoardControlPropertiesCellFormatting(ScoreBoardControlProperties parent, Func<CellPointList> cells) : base(() => new CellsContext(parent, cells())) { }

            /// <summary>
            /// Reads the parent from a newly built context each time rather than storing it.
            /// </summary>
            protected ScoreBoardControlProperties Parent
            {
                get
                {
                    return ((CellsContext)(GetContext())).Parent;
                }
            }

            /// <summary>
            /// Limits the values offered for Format to these six; get and set forward to the base.
            /// </summary>
            [TypeConverterItemsAttribute(new object[] { FormatEnum.Number, FormatEnum.Auto, FormatEnum.Currency, FormatEnum.Percentage, FormatEnum.Scientific, FormatEnum.DateTime })]
            public override FormatEnum Format
            {
                get
                {
                    return base.Format;
                }
                set
                {
                    base.Format = value;
                }
            }

            /// <summary>
            /// Every override below accepts only a CellsContext; any other context object throws
            /// ArgumentException.
            /// </summary>
            protected CellsContext GetCellsContext(object context)
            {
                if (context is CellsContext)
                {
                    return (CellsContext)context;
                }
                throw new ArgumentException();
            }

            /// <summary>
            /// Reduces the cells' TypeCode with EqualOrDefault. The next four overrides do the same
            /// for format, culture, offset flag and offset.
            /// </summary>
            protected override TypeCode GetDataType(object context)
            {
                return GetCellsContext(context).EqualOrDefault<ScoreBoardGridFormattedCell, TypeCode>(
                    cell => cell.TypeCode);
            }

            protected override string GetDataFormat(object context)
            {
                return GetCellsContext(context).EqualOrDefault<ScoreBoardGridFormattedCell, string>(
                    cell => cell.Style.Format);
            }

            protected override CultureInfo GetDataCulture(object context)
            {
                return GetCellsContext(context).EqualOrDefault<ScoreBoardGridFormattedCell, CultureInfo>(
                    cell => cell.Culture);
            }

            protected override bool GetDataUseArenaDateTimeOffset(object context)
            {
                return GetCellsContext(context).EqualOrDefault<ScoreBoardGridFormattedCell, bool>(
                    cell => cell.UseArenaDateTimeOffset);
            }

            protected override double GetDataDateTimeOffset(object context)
            {
                return GetCellsContext(context).EqualOrDefault<ScoreBoardGridFormattedCell, double>(
                    cell => cell.DateTimeOffset);
            }

            /// <summary>
            /// This and the next four overrides write straight to every cell the context
            /// enumerates, with no history entry.
            /// </summary>
            protected override void SetFormattingDataType(object context, TypeCode value)
            {
                foreach (ScoreBoardGridFormattedCell cell in GetCellsContext(context))
                {
                    cell.TypeCode = value;
                }
            }

            protected override void SetFormattingDataFormat(object context, string value)
            {
                foreach (ScoreBoardGridFormattedCell cell in GetCellsContext(context))
                {
                    cell.Style.Format = value;
                }
            }

            protected override void SetFormattingCulture(object context, CultureInfo value)
            {
                foreach (ScoreBoardGridFormattedCell cell in GetCellsContext(context))
                {
                    cell.Culture = value;
                }
            }

            protected override void SetFormattingUseArenaDateTimeOffset(object context, bool value)
            {
                foreach (ScoreBoardGridFormattedCell cell in GetCellsContext(context))
                {
                    cell.UseArenaDateTimeOffset = value;
                }
            }

            protected override void SetFormattingDateTimeOffset(object context, double value)
            {
                foreach (ScoreBoardGridFormattedCell cell in GetCellsContext(context))
                {
                    cell.DateTimeOffset = value;
                }
            }

            /// <summary>
            /// Records a format change for the cells selected now, so it can be undone. The point
            /// list is taken once, up front, so later undo and redo hit the same cells. Each lambda
            /// resolves the control by path, wraps its properties in a new CellsContext, calls the
            /// context overload with the new or old value, and refreshes. Undo restores only
            /// oldValue, not a full snapshot.
            /// </summary>
            protected override void SetFormat(FormatEnum oldValue, FormatEnum value)
            {
                CellPointList cells = ((CellsContext)(GetContext())).Cells;
                var path = Parent.GetRootPath();
                Parent.History.DoAction(s =>
                {
                    var root = (ScoreBoardControl)(Parent.GetContextByRootPath(path));
                    SetFormat(new CellsContext((ScoreBoardControlProperties)(root.Properties), cells), value);
                    root.Properties.Refresh();
                    return true;
                },
                s =>
                {
                    var root = (ScoreBoardControl)(Parent.GetContextByRootPath(path));
                    SetFormat(new CellsContext((ScoreBoardControlProperties)(root.Properties), cells), oldValue);
                    root.Properties.Refresh();
                    return true;
                });
            }

            /// <summary>
            /// Uses the same history pattern as SetFormat, for the separator flag.
            /// </summary>
            protected override void SetUseSeparator(bool oldValue, bool value)
            {
                CellPointList cells = ((CellsContext)(GetContext())).Cells;
                var path = Parent.GetRootPath();
                Parent.History.DoAction(s =>
                {
                    var root = (ScoreBoardControl)(Parent.GetContextByRootPath(path));
                    SetUseSeparator(new CellsContext((ScoreBoardControlProperties)(root.Properties), cells), value);
                    root.Properties.Refresh();
                    return true;
                },
                s =>
                {
                    var root = (ScoreBoardControl)(Parent.GetContextByRootPath(path));
                    SetUseSeparator(new CellsContext((ScoreBoardControlProperties)(root.Properties), cells), oldValue);
                    root.Properties.Refresh();
                    return true;
                });
            }

            /// <summary>
            /// Uses the same history pattern as SetFormat, for precision; undo reapplies oldValue
            /// to the captured cells.
            /// </summary>
            protected override void SetPrecision(int oldValue, int value)
            {
                CellPointList cells = ((CellsContext)(GetContext())).Cells;
                var path = Parent.GetRootPath();
                Parent.History.DoAction(s =>
                {
                    var root = (ScoreBoardControl)(Parent.GetContextByRootPath(path));
                    SetPrecision(new CellsContext((ScoreBoardControlProperties)(root.Properties), cells), value);
                    root.Properties.Refresh();
                    return true;
                },
                s =>
                {
                    var root = (ScoreBoardControl)(Parent.GetContextByRootPath(path));
                    SetPrecision(new CellsContext((ScoreBoardControlProperties)(root.Properties), cells), oldValue);
                    root.Properties.Refresh();
                    return true;
                });
            }

            /// <summary>
            /// Uses the same history pattern as SetFormat, for the offset flag.
            /// </summary>
            protected override void SetUseArenaDateTimeOffset(bool oldValue, bool value)
            {
                CellPointList cells = ((CellsContext)(GetContext())).Cells;
                var path = Parent.GetRootPath();
                Parent.History.DoAction(s =>
                {
                    var root = (ScoreBoardControl)(Parent.GetContextByRootPath(path));
                    SetUseArenaDateTimeOffset(new CellsContext((ScoreBoardControlProperties)(root.Properties), cells), value);
                    root.Properties.Refresh();
                    return true;
                },
                s =>
                {
                    var root = (ScoreBoardControl)(Parent.GetContextByRootPath(path));
                    SetUseArenaDateTimeOffset(new CellsContext((ScoreBoardControlProperties)(root.Properties), cells), oldValue);
                    root.Properties.Refresh();
                    return true;
                });
            }

            /// <summary>
            /// Uses the same history pattern as SetFormat, for the offset value.
            /// </summary>
            protected override void SetDateTimeOffset(double oldValue, double value)
            {
                CellPointList cells = ((CellsContext)(GetContext())).Cells;
                var path = Parent.GetRootPath();
                Parent.History.DoAction(s =>
                {
                    var root = (ScoreBoardControl)(Parent.GetContextByRootPath(path));
                    SetDateTimeOffset(new CellsContext((ScoreBoardControlProperties)(root.Properties), cells), value);
                    root.Properties.Refresh();
                    return true;
                },
                s =>
                {
                    var root = (ScoreBoardControl)(Parent.GetContextByRootPath(path));
                    SetDateTimeOffset(new CellsContext((ScoreBoardControlProperties)(root.Properties), cells), oldValue);
                    root.Properties.Refresh();
                    return true;
                });
            }

            /// <summary>
            /// Uses the same history pattern as SetFormat, for the date and time format.
            /// </summary>
            protected override void SetDateTimeFormat(DateTimeFormatEnum oldValue, DateTimeFormatEnum value)
            {
                CellPointList cells = ((CellsContext)(GetContext())).Cells;
                var path = Parent.GetRootPath();
                Parent.History.DoAction(s =>
                {
                    var root = (ScoreBoardControl)(Parent.GetContextByRootPath(path));
                    SetDateTimeFormat(new CellsContext((ScoreBoardControlProperties)(root.Properties), cells), value);
                    root.Properties.Refresh();
                    return true;
                },
                s =>
                {
                    var root = (ScoreBoardControl)(Parent.GetContextByRootPath(path));
                    SetDateTimeFormat(new CellsContext((ScoreBoardControlProperties)(root.Properties), cells), oldValue);
                    root.Properties.Refresh();
                    return true;
                });
            }

            /// <summary>
            /// Uses the same history pattern as SetFormat, for the culture.
            /// </summary>
            protected override void SetCulture(CultureInfo oldValue, CultureInfo value)
            {
                CellPointList cells = ((CellsContext)(GetContext())).Cells;
                var path = Parent.GetRootPath();
                Parent.History.DoAction(s =>
                {
                    var root = (ScoreBoardControl)(Parent.GetContextByRootPath(path));
                    SetCulture(new CellsContext((ScoreBoardControlProperties)(root.Properties), cells), value);
                    root.Properties.Refresh();
                    return true;
                },
                s =>
                {
                    var root = (ScoreBoardControl)(Parent.GetContextByRootPath(path));
                    SetCulture(new CellsContext((ScoreBoardControlProperties)(root.Properties), cells), oldValue);
                    root.Properties.Refresh();
                    return true;
                });
            }

            /// <summary>
            /// Pairs a properties object with a list of cell points. Enumeration resolves the
            /// points against Parent.m_control every time, so one context always yields the grid's
            /// current cell objects at those points.
            /// </summary>
            protected class CellsContext : IEnumerable
            {
                public CellsContext(ScoreBoardControlProperties parent,
                    CellPointList cells)
                {
                    Parent = parent;
                    Cells = cells;
                }
                public ScoreBoardControlProperties Parent
                {
                    get;
                    private set;
                }

                public CellPointList Cells
                {
                    get;
                    private set;
                }

                public IEnumerator GetEnumerator()
                {
                    return Cells.GetCells(Parent.m_control).GetEnumerator();
                }
            }
        }
    }
}
