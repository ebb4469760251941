/*
 * Converts spreadsheet cell values and cell styles between three forms: XML read through an
 * XmlReader, XML written through an XmlWriter, and WinForms DataGridView cells. CellData carries
 * one cell's text with two type codes, one written as the ss:Type attribute and one as the vd:Type
 * attribute. Style holds optional sub-styles (alignment, borders, font, interior, number format,
 * protection). When its own sub-style is null, it uses the one from the parent style named in its
 * attributes. Most sub-style classes here pair XML read and write with a grid apply, a grid
 * capture and a static clear that resets the grid cell. Style.FromXml takes a CellStyles lookup so
 * that an ss:Parent id can be resolved to a Style while the XML is read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;

namespace ELDENIA.Arena.UI.Visualization
{
  // classes for reading from XML, writing to XML, and writing to the grid's
  // DataGridView
  #region Worksheet/Data
	[System.Serializable()]
  public class CellData
  {
    /// <summary>
    /// Type written as ss:Type. For a formatted grid cell it holds the cell's type, or String when
    /// that cell has an expression; it is used for the grid cell only when Code is Empty.
    /// </summary>
    protected TypeCode _Code = TypeCode.Empty;
    /// <summary>
    /// Type written as vd:Type; when not Empty it takes precedence over _Code when a grid cell is
    /// filled.
    /// </summary>
    public TypeCode Code = TypeCode.Empty;
    public string Value;

    /// <summary>
    /// Maps a TypeCode to the name used in both Type attributes. Every numeric code collapses to
    /// "Number", and FromXml reads "Number" back as Double, so an Int32 cell comes back as Double
    /// after a round trip. Codes not listed, such as Empty, Boolean or Object, return null, and
    /// ToXml then omits that attribute.
    /// </summary>
    protected string GetTypeName(TypeCode type)
    {
      switch (type)
      {
        case TypeCode.SByte:
        case TypeCode.Byte:
        case TypeCode.Int16:
        case TypeCode.UInt16:
        case TypeCode.Int32:
        case TypeCode.UInt32:
        case TypeCode.Int64:
        case TypeCode.UInt64:
        case TypeCode.Single:
        case TypeCode.Double:
        case TypeCode.Decimal:
          return "Number";

        case TypeCode.DateTime:
          return "DateTime";

        case TypeCode.String:
          return "String";

        default:
          return null;
      }
    }

    /// <summary>
    /// Returns null unless the reader is positioned on a Data element. A missing or unrecognised
    /// type attribute leaves the matching code at Empty.
    /// </summary>
    public static CellData FromXml(XmlReader r)
    {
      CellData d = null;
      if (r.NodeType == XmlNodeType.Element && r.Name == "Data")
      {
        d = new CellData();

        switch (r.GetAttribute("ss:Type"))
        {
          case "DateTime":
            d._Code = TypeCode.DateTime;
            break;
          case "Number":
            d._Code = TypeCode.Double;
            break;
          case "String":
            d._Code = TypeCode.String;
            break;
        }

        switch (r.GetAttribute("vd:Type"))
        {
          case "DateTime":
            d.Code = TypeCode.DateTime;
            break;
          case "Number":
            d.Code = TypeCode.Double;
            break;
          case "String":
            d.Code = TypeCode.String;
            break;
        }

        // Reads the element's text content and advances the reader, so callers must not expect it
        // to still be on the Data start tag afterwards.
        d.Value = r.ReadString();
      }

      return d;
    }

		/// <summary>
		/// Writes CellData object to the Xml for a Workbook.
		/// </summary>
    public void ToXml(XmlWriter w)
    {
      // A null Value writes nothing at all, while an empty Value still writes a Data element
      // carrying its type attributes but no text.
      if (Value != null)
      {
        w.WriteStartElement("Data");

        string ssTypeName = GetTypeName(_Code);
        if (!string.IsNullOrEmpty(ssTypeName))
        {
          w.WriteAttributeString("ss:Type", ssTypeName);
        }

        string vdTypeName = GetTypeName(Code);
        if (!string.IsNullOrEmpty(vdTypeName))
        {
          w.WriteAttributeString("vd:Type", vdTypeName);
        }

        if (!string.IsNullOrEmpty(Value))
        {
          w.WriteString(Value);
        }

        w.WriteEndElement();
      }
    }

    public static void ClearDataGridViewCell(DataGridViewCell cell)
    {
      // The type is reset to String on formatted cells so that a later value is not read under the
      // old type.
      if (cell is ScoreBoardGridFormattedCell)
      {
        ScoreBoardGridFormattedCell sc = (ScoreBoardGridFormattedCell)cell;
        sc.TypeCode = TypeCode.String;
      }
      cell.Value = null;
    }

    /// <summary>
    /// A null Value leaves the cell untouched, so it does not clear old contents;
    /// ClearDataGridViewCell does that.
    /// </summary>
    public void ToDataGridViewCell(DataGridViewCell cell)
    {
      if (Value != null)
      {
        if (cell is ScoreBoardGridFormattedCell)
        {
          ScoreBoardGridFormattedCell sc = (ScoreBoardGridFormattedCell)cell;
          if (Code != TypeCode.Empty)
          {
            sc.TypeCode = Code;
          }
          else
          {
            sc.TypeCode = _Code;
          }
          // Non-DateTime values go through the cell's InvariantValueString, while DateTime values
          // are assigned to Value as the raw string.
          if (sc.TypeCode != TypeCode.DateTime)
          {
            sc.InvariantValueString = Value;
          }
          else
          {
            sc.Value = Value;
          }
        }
        else
        {
          cell.Value = Value;
        }
      }
    }

    /// <summary>
    /// Turns a grid cell's value into the string stored in Data. The DateTime check comes first, so
    /// a formatted cell holding a DateTime still uses the fixed layout: four-digit year, two-digit
    /// month, day, hour, minute and second, 'T' between date and time, three-digit milliseconds and
    /// no time zone.
    /// </summary>
    protected static string GetCellValue(DataGridViewCell cell)
    {
      string s = null;
      if (cell.Value is DateTime)
      {
        DateTime t = (DateTime)cell.Value;
        s = string.Format("{0:d4}-{1:d2}-{2:d2}T{3:d2}:{4:d2}:{5:d2}.{6:d3}", t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second, t.Millisecond);
      }
      else
      {
        if (cell is ScoreBoardGridFormattedCell)
        {
          s = ((ScoreBoardGridFormattedCell)cell).InvariantValueString;
        }
        else
        {
          if (cell.Value != null)
          {
            s = cell.Value.ToString();
          }
        }
      }
      return s;
    }

		/// <summary>
		/// Creates CellData object from ScoreBoardGridCell.
		/// </summary>
    public static CellData FromDataGridViewCell(DataGridViewCell cell)
    {
      CellData d = null;

      string s = GetCellValue(cell);
      if (!string.IsNullOrEmpty(s))
      {
        // Plain cells are stored with ss:Type String and no vd:Type.
        d = new CellData() { _Code = TypeCode.String, Value = s };
        if (cell is ScoreBoardGridFormattedCell)
        {
          ScoreBoardGridFormattedCell sc = (ScoreBoardGridFormattedCell)cell;
          d.Code = sc.TypeCode;
          // Example: a formatted cell of type Double with a non-empty Expression gives ss:Type
          // "String" and vd:Type "Number"; without an expression both would be "Number".
          d._Code = string.IsNullOrEmpty(sc.Expression) ? sc.TypeCode : TypeCode.String;
        }
      }

      return d;
    }
  }
  #endregion

  #region Style
	/// <summary>
	/// The private sub-style fields hold only this style's own values, while the public properties
	/// add parent fallback. The getters dereference Attributes whenever the own value is null, so
	/// Attributes must be set before they are read.
	/// </summary>
	[System.Serializable()]
  public class Style
  {
    public StyleAttributes Attributes;
    private Alignment _Alignment;
    private StyleBorders _Borders;
    private StyleFont _Font;
    private Interior _Interior;
    private NumberFormat _NumberFormat;
    private Protection _Protection;

    public Style()
    {
    }

    public Style(StyleAttributes idname, Alignment alignment, StyleBorders border, StyleFont font, Interior interior, NumberFormat numberformat, Protection protection)
    {
      Attributes = idname;
      _Alignment = alignment;
      _Borders = border;
      _Font = font;
      _Interior = interior;
      _NumberFormat = numberformat;
      _Protection = protection;
    }

    /// <summary>
    /// Returns the own value, or else the parent's effective value. Because the parent's property
    /// applies the same rule, a chain of parents is walked until a non-null value or a style
    /// without a parent is found. The other five properties follow the same pattern.
    /// </summary>
    public Alignment Alignment
    {
      get
      {
        if (_Alignment == null && Attributes.Parent != null)
        {
          return Attributes.Parent.Alignment;
        }
        else
        {
          return _Alignment;
        }
      }
    }

    public StyleBorders Borders
    {
      get
      {
        if (_Borders == null && Attributes.Parent != null)
        {
          return Attributes.Parent.Borders;
        }
        else
        {
          return _Borders;
        }
      }
    }

    public StyleFont Font
    {
      get
      {
        if (_Font == null && Attributes.Parent != null)
        {
          return Attributes.Parent.Font;
        }
        else
        {
          return _Font;
        }
      }
    }

    public Interior Interior
    {
      get
      {
        if (_Interior == null && Attributes.Parent != null)
        {
          return Attributes.Parent.Interior;
        }
        else
        {
          return _Interior;
        }
      }
    }

    public NumberFormat NumberFormat
    {
      get
      {
        if (_NumberFormat == null && Attributes.Parent != null)
        {
          return Attributes.Parent.NumberFormat;
        }
        else
        {
          return _NumberFormat;
        }
      }
    }

    public Protection Protection
    {
      get
      {
        if (_Protection == null && Attributes.Parent != null)
        {
          return Attributes.Parent.Protection;
        }
        else
        {
          return _Protection;
        }
      }
    }

		/// <summary>
		/// Writes Style object to the Xml of a Workbook.
		/// </summary>
    public void ToXml(XmlWriter w)
    {
      // Writes only the style's own sub-styles, not inherited ones, so inheritance survives
      // through the ss:Parent attribute. Attributes are written right after the start tag because
      // XmlWriter requires attributes before any child element.
      w.WriteStartElement("Style");

      if (Attributes != null)
      {
        Attributes.ToXml(w);
      }
      if (_Alignment != null)
      {
        _Alignment.ToXml(w);
      }
      if (_Borders != null)
      {
        _Borders.ToXml(w);
      }
      if (_Font != null)
      {
        _Font.ToXml(w);
      }
      if (_Interior != null)
      {
        _Interior.ToXml(w);
      }
      if (_NumberFormat != null)
      {
        _NumberFormat.ToXml(w);
      }
      if (_Protection != null)
      {
        _Protection.ToXml(w);
      }

      w.WriteEndElement();
    }

    /// <summary>
    /// The reader must be on the Style element; it reads to the matching end tag. A child element
    /// found before any Style start would fail because style is still null.
    /// </summary>
    public static Style FromXml(XmlReader r, CellStyles styles)
    {
      // Each child case hands the reader to that sub-style's reader. The Borders reader consumes
      // everything up to its own end tag, while the others read only the attributes of the current
      // element. If the input ends before a Style end tag, the style built so far is returned.
      Style style = null;
      do
      {
        switch (r.NodeType)
        {
          case XmlNodeType.Element:
            switch (r.Name)
            {
              case "Style":
                style = new Style();
                style.Attributes = StyleAttributes.FromXml(r, styles);
                break;

              case "Alignment":
                style._Alignment = Alignment.FromXml(r);
                break;

              case "Borders":
                style._Borders = StyleBorders.FromXml(r);
                break;

              case "Font":
                style._Font = StyleFont.FromXml(r);
                break;

              case "Interior":
                style._Interior = Interior.FromXml(r);
                break;

              case "NumberFormat":
                style._NumberFormat = NumberFormat.FromXml(r);
                break;

              case "Protection":
                style._Protection = Protection.FromXml(r);
                break;
            }
            break;
          case XmlNodeType.EndElement:
            if (r.Name == "Style")
            {
              return style;
            }
            break;
        }
      } while (r.Read());

      return style;
    }

    /// <summary>
    /// Resets every aspect of the cell's style, including borders and number format, which act on
    /// the cell rather than on cell.Style.
    /// </summary>
    public static void ClearDataGridViewCellStyle(DataGridViewCell cell)
    {
      Alignment.ClearDataGridViewCellStyle(cell.Style);
      StyleBorders.ClearDataGridViewCellStyle(cell);
      StyleFont.ClearDataGridViewCellStyle(cell.Style);
      Interior.ClearDataGridViewCellStyle(cell.Style);
      NumberFormat.ClearDataGridViewCellStyle(cell);
      Protection.ClearDataGridViewCellStyle(cell.Style);
    }

		/// <summary>
		/// Converts Style object to DataGridViewCell style.  If any substyles are not present they are set to defaults/empty values.
		/// </summary>
    public void ToDataGridViewCellStyle(DataGridViewCell cell)
    {
      // Uses the public properties, so inherited sub-styles are applied to the cell, unlike ToXml.
      // Inside this class, Alignment, Interior, NumberFormat and Protection written alone resolve
      // to the types' static clear methods when used as a member access on the type name.
      if (this.Alignment != null)
      {
        this.Alignment.ToDataGridViewCellStyle(cell.Style);
      }
      else
      {
        Alignment.ClearDataGridViewCellStyle(cell.Style);
      }

      if (Borders != null)
      {
        this.Borders.ToDataGridViewCellStyle(cell);
      }
      else
      {
        StyleBorders.ClearDataGridViewCellStyle(cell);
      }

      if (Font != null)
      {
        Font.ToDataGridViewCellStyle(cell.Style);
      }
      else
      {
        StyleFont.ClearDataGridViewCellStyle(cell.Style);
      }

      if (this.Interior != null)
      {
        this.Interior.ToDataGridViewCellStyle(cell.Style);
      }
      else
      {
        Interior.ClearDataGridViewCellStyle(cell.Style);
      }

      if (this.NumberFormat != null)
      {
        this.NumberFormat.ToDataGridViewCellStyle(cell);
      }
      else
      {
        NumberFormat.ClearDataGridViewCellStyle(cell);
      }

      if (this.Protection != null)
      {
        this.Protection.ToDataGridViewCellStyle(cell.Style);
      }
      else
      {
        Protection.ClearDataGridViewCellStyle(cell.Style);
      }
    }

		/// <summary>
		/// Creates Style from DataGridViewCell style.
		/// </summary>
    public static Style FromDataGridViewCellStyle(DataGridViewCell cell, string id, string name)
    {
      // Captures every aspect of the cell. No Parent is set, so the returned style is flat.
      Alignment alignment = Alignment.FromDataGridViewCellStyle(cell.Style);
      StyleBorders borders = StyleBorders.FromDataGridViewCellStyle(cell);
      StyleFont font = StyleFont.FromDataGridViewCellStyle(cell.Style);
      Interior interior = Interior.FromDataGridViewCellStyle(cell.Style);
      NumberFormat numberFormat = NumberFormat.FromDataGridViewCellStyle(cell);
      Protection protection = Protection.FromDataGridViewCellStyle(cell.Style);

      // A null result means the cell has no style. For a ScoreBoardGridCell,
      // StyleBorders.FromDataGridViewCellStyle always returns an object, so such cells always get
      // a Style.
      if (alignment != null || borders != null || font != null || interior != null || numberFormat != null || protection != null)
      {
        return new Style()
        {
          Attributes = new StyleAttributes() { Id = id, Name = name },
          _Alignment = alignment,
          _Borders = borders,
          _Font = font,
          _Interior = interior,
          _NumberFormat = numberFormat,
          _Protection = protection
        };
      }

      return null;
    }
	}

	[System.Serializable()]
  public class StyleAttributes
	{
		public string Id;
		public string Name;
		public Style Parent;

    public void ToXml(XmlWriter w)
    {
      // ss:ID is always written; ss:Name and ss:Parent only when present.
      w.WriteAttributeString("ss:ID", Id);
      if (Name != null)
      {
        w.WriteAttributeString("ss:Name", Name);
      }
      if (Parent != null)
      {
        // The parent is stored by its id, so the parent style must have Attributes set.
        w.WriteAttributeString("ss:Parent", Parent.Attributes.Id);
      }
    }

    /// <summary>
    /// An element with no attributes yields id, name and parent all null. A non-empty ss:Parent is
    /// resolved through the CellStyles indexer at read time.
    /// </summary>
    public static StyleAttributes FromXml(XmlReader r, CellStyles styles)
    {
      string id = null;
      string name = null;
      Style parent = null;
      if (r.HasAttributes)
      {
        id = r.GetAttribute("ss:ID");
        name = r.GetAttribute("ss:Name");
        string parentId = r.GetAttribute("ss:Parent");
        if (!string.IsNullOrEmpty(parentId))
        {
          parent = styles[parentId];
        }
      }
      return new StyleAttributes()
      {
        Id = id,
        Name = name,
        Parent = parent
      };
    }
	}

	[System.Serializable()]
  public class Alignment
	{
		/// <summary>
		/// Horizontal and Vertical hold the attribute strings exactly as read.
		/// </summary>
		public string Horizontal;
		public string Vertical;

    public void ToXml(XmlWriter w)
    {
      w.WriteStartElement("Alignment");
      if (Horizontal != null)
      {
        w.WriteAttributeString("ss:Horizontal", Horizontal);
      }
      if (Vertical != null)
      {
        w.WriteAttributeString("ss:Vertical", Vertical);
      }
      w.WriteEndElement();
    }

    public static Alignment FromXml(XmlReader r)
    {
      string horizontal = null;
      string vertical = null;
      if (r.HasAttributes)
      {
        horizontal = r.GetAttribute("ss:Horizontal");
        vertical = r.GetAttribute("ss:Vertical");
      }
      return new Alignment()
      {
        Horizontal = horizontal,
        Vertical = vertical
      };
    }

    public static void ClearDataGridViewCellStyle(DataGridViewCellStyle style)
    {
      style.Alignment = DataGridViewContentAlignment.NotSet;
    }

    /// <summary>
    /// Only the nine exact, case-sensitive pairs of Top/Center/Bottom with Left/Center/Right are
    /// mapped, with XML "Center" as the vertical becoming Middle. Any other value, or a pair with
    /// one side missing, sets NotSet. For example, Horizontal "Left" with a null Vertical gives
    /// NotSet.
    /// </summary>
    public void ToDataGridViewCellStyle(DataGridViewCellStyle style)
    {
      if (Vertical == "Top" && Horizontal == "Left")
      {
        style.Alignment = DataGridViewContentAlignment.TopLeft;
      }
      else
      {
        if (Vertical == "Top" && Horizontal == "Center")
        {
          style.Alignment = DataGridViewContentAlignment.TopCenter;
        }
        else
        {
          if (Vertical == "Top" && Horizontal == "Right")
          {
            style.Alignment = DataGridViewContentAlignment.TopRight;
          }
          else
          {
            if (Vertical == "Center" && Horizontal == "Left")
            {
              style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            }
            else
            {
              if (Vertical == "Center" && Horizontal == "Center")
              {
                style.Alignment = DataGridViewContentAlignment.MiddleCenter;
              }
              else
              {
                if (Vertical == "Center" && Horizontal == "Right")
                {
                  style.Alignment = DataGridViewContentAlignment.MiddleRight;
                }
                else
                {
                  if (Vertical == "Bottom" && Horizontal == "Left")
                  {
                    style.Alignment = DataGridViewContentAlignment.BottomLeft;
                  }
                  else
                  {
                    if (Vertical == "Bottom" && Horizontal == "Center")
                    {
                      style.Alignment = DataGridViewContentAlignment.BottomCenter;
                    }
                    else
                    {
                      if (Vertical == "Bottom" && Horizontal == "Right")
                      {
                        style.Alignment = DataGridViewContentAlignment.BottomRight;
                      }
                      else
                      {
                        style.Alignment = DataGridViewContentAlignment.NotSet;
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// NotSet returns null, so no Alignment element is written. A value outside the listed cases
    /// returns an Alignment with both fields null.
    /// </summary>
    public static Alignment FromDataGridViewCellStyle(DataGridViewCellStyle style)
    {
      Alignment a = new Alignment();

      switch (style.Alignment)
      {
        case DataGridViewContentAlignment.TopLeft:
          a.Horizontal = "Left";
          a.Vertical = "Top";
          break;
        case DataGridViewContentAlignment.TopCenter:
          a.Horizontal = "Center";
          a.Vertical = "Top";
          break;
        case DataGridViewContentAlignment.TopRight:
          a.Horizontal = "Right";
          a.Vertical = "Top";
          break;
        case DataGridViewContentAlignment.MiddleLeft:
          a.Horizontal = "Left";
          a.Vertical = "Center";
          break;
        case DataGridViewContentAlignment.MiddleCenter:
          a.Horizontal = "Center";
          a.Vertical = "Center";
          break;
        case DataGridViewContentAlignment.MiddleRight:
          a.Horizontal = "Right";
          a.Vertical = "Center";
          break;
        case DataGridViewContentAlignment.BottomLeft:
          a.Horizontal = "Left";
          a.Vertical = "Bottom";
          break;
        case DataGridViewContentAlignment.BottomCenter:
          a.Horizontal = "Center";
          a.Vertical = "Bottom";
          break;
        case DataGridViewContentAlignment.BottomRight:
          a.Horizontal = "Right";
          a.Vertical = "Bottom";
          break;
        case DataGridViewContentAlignment.NotSet:
          a = null;
          break;
      }

      return a;
    }
	}

	[System.Serializable()]
  public class StyleBorders
	{
		/// <summary>
		/// Stays null when no Border child was read or when no side had a line.
		/// </summary>
		public List<StyleBorder> Borders;

    public void ToXml(XmlWriter w)
    {
      w.WriteStartElement("Borders");

      if (Borders != null)
      {
        foreach (StyleBorder b in Borders)
        {
          b.ToXml(w);
        }
      }

      w.WriteEndElement();
    }

    /// <summary>
    /// The reader must be on the Borders element, because a Border met first would find borders
    /// still null. It reads up to the matching end tag.
    /// </summary>
    public static StyleBorders FromXml(XmlReader r)
    {
      StyleBorders borders = null;
      
      do 
      {
        switch (r.NodeType)
        {
          case XmlNodeType.Element:
            switch (r.Name)
            {
              case "Borders":
                borders = new StyleBorders();
                // An empty <Borders/> element has no end tag node, so the method returns here
                // instead of reading past it.
                if (r.IsEmptyElement)
                {
                  return borders;
                }
                break;

              case "Border":
                if (borders.Borders == null)
                {
                  borders.Borders = new List<StyleBorder>();
                }
                borders.Borders.Add(StyleBorder.FromXml(r));
                break;
            }
            break;
          case XmlNodeType.EndElement:
            if (r.Name == "Borders")
            {
              return borders;
            }
            break;
        }

      } while (r.Read());

      return borders;
    }

    /// <summary>
    /// Only ScoreBoardGridCell has border lines; other cells are left unchanged.
    /// </summary>
    public static void ClearDataGridViewCellStyle(DataGridViewCell cell)
    {
      if (cell is ScoreBoardGridCell)
      {
        ScoreBoardGridCell sc = (ScoreBoardGridCell)cell;
        sc.BorderStyle.Reset();
      }
    }
		/// <summary>
		/// Converts StyleBorders object to DataGridViewCell style.
		/// </summary>
    public void ToDataGridViewCellStyle(DataGridViewCell cell)
    {
      // Clearing first makes sides missing from the list end up reset instead of keeping their old
      // lines.
      ClearDataGridViewCellStyle(cell);
      if (Borders != null)
      {
        foreach (StyleBorder b in Borders)
        {
          b.ToDataGridViewCellStyle(cell);
        }
      }
    }

    /// <summary>
    /// Sides are collected as top, bottom, left, right, and sides without a line are skipped. A
    /// ScoreBoardGridCell with no lines still returns an empty StyleBorders, which writes as an
    /// empty Borders element; other cells return null.
    /// </summary>
    public static StyleBorders FromDataGridViewCellStyle(DataGridViewCell cell)
    {
      StyleBorders borders = null;

      if (cell is ScoreBoardGridCell)
      {
        ScoreBoardGridCell sc = (ScoreBoardGridCell)cell;

        StyleBorder top = StyleBorder.FromDataGridViewCellStyle(sc.BorderStyle.TopLine);
        StyleBorder bottom = StyleBorder.FromDataGridViewCellStyle(sc.BorderStyle.BottomLine);
        StyleBorder left = StyleBorder.FromDataGridViewCellStyle(sc.BorderStyle.LeftLine);
        StyleBorder right = StyleBorder.FromDataGridViewCellStyle(sc.BorderStyle.RightLine);

        borders = new StyleBorders();
        if (top != null || bottom != null || left != null || right != null)
        {
          borders.Borders = new List<StyleBorder>();
          if (top != null)
          {
            borders.Borders.Add(top);
          }
          if (bottom != null)
          {
            borders.Borders.Add(bottom);
          }
          if (left != null)
          {
            borders.Borders.Add(left);
          }
          if (right != null)
          {
            borders.Borders.Add(right);
          }
        }
      }

      return borders;
    }
	}

	[System.Serializable()]
	public class StyleBorder
	{
		public string Position;
		public string LineStyle;
		public string Color;
		/// <summary>
		/// Weight doubles as the grid's LineStyle value: ToDataGridViewCellStyle casts it to
		/// LineStyle, and FromDataGridViewCellStyle stores (int)Line.
		/// </summary>
		public int Weight;

    public void ToXml(XmlWriter w)
    {
      w.WriteStartElement("Border");

      if (!string.IsNullOrEmpty(Position))
      {
        w.WriteAttributeString("ss:Position", Position);
      }
      if (!string.IsNullOrEmpty(LineStyle))
      {
        w.WriteAttributeString("ss:LineStyle", LineStyle);
      }
      // Weight is always written, even when it is 0.
      w.WriteAttributeString("ss:Weight", Weight.ToString());

      if (!string.IsNullOrEmpty(Color))
      {
        w.WriteAttributeString("ss:Color", Color);
      }

      w.WriteEndElement();
    }

    public static StyleBorder FromXml(XmlReader r)
    {
      StyleBorder b = null;
      if (r.NodeType == XmlNodeType.Element && r.Name == "Border")
      {
        b = new StyleBorder();

        if (r.HasAttributes)
        {
          b.Position = r.GetAttribute("ss:Position");
          b.LineStyle = r.GetAttribute("ss:LineStyle");
          string weightText = r.GetAttribute("ss:Weight");
          if (!string.IsNullOrEmpty(weightText))
          {
            // On an unparsable weight, TryParse stores 0 in Weight.
            int.TryParse(weightText, out b.Weight);
          }
          b.Color = r.GetAttribute("ss:Color");
        }
      }

      return b;
    }

		/// <summary>
		/// Converts StyleBorder to appropriate CellBorderLineStyle property of target cell.
		/// </summary>
		public void ToDataGridViewCellStyle(DataGridViewCell cell)
    {
      if (cell is ScoreBoardGridCell)
      {
        ScoreBoardGridCell sc = (ScoreBoardGridCell)cell;

        CellBorderLineStyle line = null;

        // An empty or unrecognised Position changes nothing.
        if (!string.IsNullOrEmpty(Position))
        {
          switch (Position)
          {
            case "Top":
              line = sc.BorderStyle.TopLine;
              break;

            case "Bottom":
              line = sc.BorderStyle.BottomLine;
              break;

            case "Left":
              line = sc.BorderStyle.LeftLine;
              break;

            case "Right":
              line = sc.BorderStyle.RightLine;
              break;
          }

          if (line != null)
          {
            // The ss:LineStyle string is not consulted; only Weight decides the line.
            line.Line = (LineStyle)Weight;
            if (!string.IsNullOrEmpty(Color))
            {
              // ColorTranslator.FromHtml accepts values such as "#RRGGBB" and named colours.
              line.Color = ColorTranslator.FromHtml(Color);
            }
          }
        }
      }
    }

		/// <summary>
		/// Converts CellBorderLineStyle to StyleBorder object.
		/// </summary>
    public static StyleBorder FromDataGridViewCellStyle(CellBorderLineStyle style)
    {
      // A line equal to LineStyle's default value counts as no border and yields null. Position
      // takes the name of the Border value, and only Top, Bottom, Left and Right are recognised
      // when it is applied back. LineStyle is always written as "Continuous".
      if (style.Line != default(LineStyle))
      {
        return new StyleBorder()
        {
          Position = style.Border.ToString(),
          LineStyle = "Continuous",
          Color = ColorTranslator.ToHtml(style.Color),
          Weight = (int)style.Line
        };
      }
      else
      {
        return null;
      }
    }
	}

	[System.Serializable()]
	public class StyleFont
	{
		public string Name;
    /// <summary>
    /// 238 is kept when no x:CharSet attribute is present, and it is always written.
    /// </summary>
    public byte CharSet = 238;
		public string Color;
		public string Underline;
		public bool Italic;
		public bool Bold;
		public bool Strikeout;
    /// <summary>
    /// NaN marks "size not set". ToXml then omits ss:Size, and the grid falls back to the default
    /// font size.
    /// </summary>
    public float Size = float.NaN;

    public void ToXml(XmlWriter w)
    {
      w.WriteStartElement("Font");

      if (Name != null)
      {
        w.WriteAttributeString("ss:FontName", Name);
      }
      w.WriteAttributeString("x:CharSet", CharSet.ToString());
      if (Color != null)
      {
        w.WriteAttributeString("ss:Color", Color);
      }
      if (Italic)
      {
        w.WriteAttributeString("ss:Italic", "1");
      }
      if (Bold)
      {
        w.WriteAttributeString("ss:Bold", "1");
      }
      if (Underline != null)
      {
        w.WriteAttributeString("ss:Underline", Underline);
      }
      if (Strikeout)
      {
        w.WriteAttributeString("ss:StrikeThrough", "1");
      }
      if (!float.IsNaN(Size))
      {
        // Rounded with Math.Round's default banker's rounding before the cast: 10.5 is written as
        // 10 and 11.5 as 12.
        w.WriteAttributeString("ss:Size", ((short)Math.Round(Size)).ToString());
      }
      w.WriteEndElement();
    }

    public static StyleFont FromXml(XmlReader r)
    {
      string fontName = null;

      byte charSet = 238;
      string color = null;

      string underline = null;
      bool italic = false;
      bool bold = false;
      bool strikeout = false;

      float size = float.NaN;

      if (r.HasAttributes)
      {
        fontName = r.GetAttribute("ss:FontName");
        string charSetText = r.GetAttribute("x:CharSet");
        if (!string.IsNullOrEmpty(charSetText))
        {
          // byte.Parse throws on text that is not a number from 0 to 255, unlike the TryParse used
          // for the size.
          charSet = byte.Parse(charSetText);
        }
        color = r.GetAttribute("ss:Color");
        string italicText = r.GetAttribute("ss:Italic");
        if (!string.IsNullOrEmpty(italicText))
        {
          // Only the exact text "1" counts as true; any other non-empty value is false.
          italic = (italicText == "1");
        }
        string boldText = r.GetAttribute("ss:Bold");
        if (!string.IsNullOrEmpty(boldText))
        {
          bold = (boldText == "1");
        }
        underline = r.GetAttribute("ss:Underline");
        string strikeoutText = r.GetAttribute("ss:StrikeThrough");
        if (!string.IsNullOrEmpty(strikeoutText))
        {
          strikeout = (strikeoutText == "1");
        }
        string sizeText = r.GetAttribute("ss:Size");
        if (!string.IsNullOrEmpty(sizeText))
        {
          // If parsing fails, TryParse stores 0 in size rather than keeping NaN.
          float.TryParse(sizeText, out size);
        }
      }

      return new StyleFont()
      {
        Name = fontName,
        CharSet = charSet,
        Color = color,
        Italic = italic,
        Bold = bold,
        Underline = underline,
        Strikeout = strikeout,
        Size = size
      };
    }

    public static void ClearDataGridViewCellStyle(DataGridViewCellStyle style)
    {
      // Clears both the font and the text colour, since StyleFont covers both.
      style.Font = null;
      style.ForeColor = System.Drawing.Color.Empty;
    }

		/// <summary>
		/// Converts StyleFont object to DataGridViewCell style.
		/// </summary>
    public void ToDataGridViewCellStyle(DataGridViewCellStyle style)
    {
      // A font is built only when some font property is set. A style with only Color changes
      // ForeColor and leaves style.Font unchanged.
      if (!string.IsNullOrEmpty(Name) || !float.IsNaN(Size) || Italic || Bold || !string.IsNullOrEmpty(Underline) || Strikeout)
      {
        FontStyle fontStyle = FontStyle.Regular;
        if (Italic)
        {
          fontStyle = fontStyle | FontStyle.Italic;
        }
        if (Bold)
        {
          fontStyle = fontStyle | FontStyle.Bold;
        }
        if (!string.IsNullOrEmpty(Underline))
        {
          // Any Underline value other than "None", compared without regard to case, becomes a
          // plain underline, so "Single" and "Double" look the same in the grid.
          if (string.Compare(Underline, "None", true) != 0)
          {
            fontStyle = fontStyle | FontStyle.Underline;
          }
        }
        if (Strikeout)
        {
          fontStyle = fontStyle | FontStyle.Strikeout;
        }

        // The size is given in points, and NaN falls back to the system default font size.
        style.Font = new Font(Name, float.IsNaN(Size) ? SystemFonts.DefaultFont.Size : Size, fontStyle, GraphicsUnit.Point, CharSet);
      }
      if (!string.IsNullOrEmpty(Color))
      {
        style.ForeColor = ColorTranslator.FromHtml(Color);
      }
    }

		/// <summary>
		/// Converts DataGridViewCell style to StyleFont object.  If style object is not non-default, returns null.
		/// </summary>
    public static StyleFont FromDataGridViewCellStyle(DataGridViewCellStyle style)
    {
      StyleFont f = null;

      // Returns null when neither a font nor a text colour is set.
      if (style.Font != null || !style.ForeColor.IsEmpty)
      {
        f = new StyleFont();

        if (style.Font != null)
        {
          Font font = style.Font;
          f.Name = font.FontFamily.Name;
          f.CharSet = font.GdiCharSet;
          f.Italic = font.Italic;
          f.Bold = font.Bold;
          // Written as "Single" or "None"; "None" reads back as no underline.
          f.Underline = font.Underline ? "Single" : "None";
          f.Strikeout = font.Strikeout;
          // font.Size is in the font's own unit, which is points for fonts built by
          // ToDataGridViewCellStyle.
          f.Size = font.Size;
        }

        if (!style.ForeColor.IsEmpty)
        {
          f.Color = ColorTranslator.ToHtml(style.ForeColor);
        }
      }

      return f;
    }
	}

	[System.Serializable()]
	public class Interior
	{
		public string Color;
		public string Pattern;

    public void ToXml(XmlWriter w)
    {
      w.WriteStartElement("Interior");

      if (Color != null)
      {
        w.WriteAttributeString("ss:Color", Color);
        // Pattern is written only together with Color. FromXml reads only Color, so Pattern is
        // null after a read.
        w.WriteAttributeString("ss:Pattern", Pattern);
      }

      w.WriteEndElement();
    }

    public static Interior FromXml(XmlReader r)
    {
      string color = null;
      if (r.HasAttributes)
      {
        color = r.GetAttribute("ss:Color");
      }
      return new Interior()
      {
        Color = color
      };
    }

    public static void ClearDataGridViewCellStyle(DataGridViewCellStyle style)
    {
      style.BackColor = System.Drawing.Color.Empty;
    }

		/// <summary>
		/// Maps "Interior" style to DataGridViewCell style.
		/// </summary>
    public void ToDataGridViewCellStyle(DataGridViewCellStyle style)
    {
      // A null or empty Color leaves BackColor unchanged; clearing is done by
      // ClearDataGridViewCellStyle.
      if (!string.IsNullOrEmpty(Color))
      {
        style.BackColor = ColorTranslator.FromHtml(Color);
      }
    }

    public static Interior FromDataGridViewCellStyle(DataGridViewCellStyle style)
    {
      Interior interior = null;
      // An empty BackColor yields null, so no Interior element is written. Any other colour is
      // stored with the Solid pattern.
      if (!style.BackColor.IsEmpty)
      {
        interior = new Interior()
        {
          Color = ColorTranslator.ToHtml(style.BackColor),
          Pattern = "Solid" // do not map other patterns
        };
      }

      return interior;
    }
	}
  #endregion
}
