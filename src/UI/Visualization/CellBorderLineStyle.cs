/*
 * Holds the line style and color of one side of a grid cell's border, and keeps the touching side
 * of the neighboring cell in step with it. Setting Line or Color goes through SetStyle, which
 * writes the matching fields of the adjacent cell directly and then asks the owning ScoreBoardGrid
 * to raise its border-changed notification. ToString and FromString turn a style into
 * colon-separated text and back. Comparison and ordering look only at the line style, while
 * GetLineStyles gathers styles from a set of cells by border group through
 * ScoreBoardGridExtensions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ELDENIA.Arena.UI.Visualization
{
  public class CellBorderLineStyle : IComparable
  {
    private Border m_border;
    private LineStyle m_Line;
    private Color m_color;
    /// <summary>
    /// May be null; SetStyle then changes only this object's own fields.
    /// </summary>
    private ScoreBoardGridCell m_parent;

    public CellBorderLineStyle(ScoreBoardGridCell parent, Border border, LineStyle line)
    {
      m_parent = parent;
      m_border = border;
      m_Line = line;
      // A new side starts out black with the given line style.
      m_color = Color.Black;
    }

    public Border Border
    {
      get { return m_border; }
    }

    public LineStyle Line
    {
      get { return m_Line; }
      // Changing only the line keeps the current color, and the Color setter likewise keeps the
      // current line, so both paths share SetStyle's neighbor update.
      set { SetStyle(value, m_color); }
    }

    public Color Color
    {
      get { return m_color; }
      set { SetStyle(m_Line, value); }
    }

    protected void SetStyle(LineStyle style, Color color)
    {
      m_Line = style;
      m_color = color;

      // Without a parent cell or a grid, only this object's fields change, with no neighbor update
      // and no notification.
      if (m_parent != null)
      {
        if (m_parent.Grid != null)
        {
          switch (this.Border)
          {
            case Border.Top:
              // Row 0 has no cell above it; otherwise the cell one row up in the same column
              // shares this edge as its bottom. For example, setting the top of row 3, column 2
              // also sets the bottom of row 2, column 2.
              if (m_parent.RowIndex > 0)
              {
                ScoreBoardGridCell prevcell =
                  (ScoreBoardGridCell)
                  m_parent.Grid.Rows[m_parent.RowIndex - 1].Cells[m_parent.ColumnIndex];

                // Writing the neighbor's fields rather than its Line or Color property keeps that
                // neighbor from running SetStyle and mirroring the change back again.
                prevcell.BorderStyle.BottomLine.m_Line = style;
                prevcell.BorderStyle.BottomLine.m_color = color;
              }
              break;

            case Border.Left:
              if (m_parent.ColumnIndex > 0)
              {
                ScoreBoardGridCell prevcell =
                  (ScoreBoardGridCell)
                  m_parent.Grid.Rows[m_parent.RowIndex].Cells[m_parent.ColumnIndex - 1];

                prevcell.BorderStyle.RightLine.m_Line = style;
                prevcell.BorderStyle.RightLine.m_color = color;
              }
              break;

            case Border.Bottom:
              // Rows.Count - 1 is the last row index, so the bottom side of the last row has no
              // neighbor to update.
              if (m_parent.RowIndex < m_parent.Grid.Rows.Count - 1)
              {
                ScoreBoardGridCell nextcell =
                  (ScoreBoardGridCell)
                  m_parent.Grid.Rows[m_parent.RowIndex + 1].Cells[m_parent.ColumnIndex];

                nextcell.BorderStyle.TopLine.m_Line = style;
                nextcell.BorderStyle.TopLine.m_color = color;
              }
              break;

            case Border.Right:
              // The rightmost column has no cell to its right, so only this side changes there.
              if (m_parent.ColumnIndex < m_parent.Grid.Columns.Count - 1)
              {
                ScoreBoardGridCell nextcell =
                  (ScoreBoardGridCell)
                  m_parent.Grid.Rows[m_parent.RowIndex].Cells[m_parent.ColumnIndex + 1];

                nextcell.BorderStyle.LeftLine.m_Line = style;
                nextcell.BorderStyle.LeftLine.m_color = color;
              }
              break;
          }
          ((ScoreBoardGrid)m_parent.DataGridView).InvokeCellBorderLineStyleChanged();
        }
      }
    }

    /// <summary>
    /// Two styles are equal when line and color match, whatever border side or cell they belong to.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj is CellBorderLineStyle)
      {
        return
          this.Line == ((CellBorderLineStyle)obj).Line &&
          this.Color == ((CellBorderLineStyle)obj).Color;
      }
      return base.Equals(obj);
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Produces the line style name, a colon, then the HTML form of the color, which is the format
    /// FromString reads back.
    /// </summary>
    public override string ToString()
    {
      return String.Join(":", new string[] { Line.ToString(), System.Drawing.ColorTranslator.ToHtml(m_color) });
    }

    /// <summary>
    /// The text needs at least two colon-separated parts with a valid LineStyle name first. The
    /// fields are set directly, so no neighbor update or notification happens.
    /// </summary>
    public void FromString(string style)
    {
      string[] parts = style.Split(':');
      m_Line = (LineStyle)Enum.Parse(typeof(LineStyle), parts[0]);
      m_color = System.Drawing.ColorTranslator.FromHtml(parts[1]);
    }

    /// <summary>
    /// Shallow copy: the clone keeps the same parent cell, so setting Line or Color on it still
    /// updates neighbors and notifies that cell's grid.
    /// </summary>
    public CellBorderLineStyle Clone()
    {
      return (CellBorderLineStyle)this.MemberwiseClone();
    }

    #region IComparable Members

    /// <summary>
    /// Orders by line style alone; anything that is not a CellBorderLineStyle compares as equal
    /// (0).
    /// </summary>
    public int CompareTo(object obj)
    {
      if (obj is CellBorderLineStyle)
        return this.Line.CompareTo(((CellBorderLineStyle)obj).Line);
      else
        return 0;
    }

    /// <summary>
    /// Both operands must be non-null, since their Line is read directly.
    /// </summary>
    public static bool operator >(CellBorderLineStyle a, CellBorderLineStyle b)
    {
      return a.Line > b.Line;
    }

    public static bool operator <(CellBorderLineStyle a, CellBorderLineStyle b)
    {
      return a.Line < b.Line;
    }

    /// <summary>
    /// Single-side groups return the helper's list as is. Outline, Inside and All join lists in the
    /// order top, bottom, left, right, then inside vertical and inside horizontal, and any other
    /// value gives an empty list.
    /// </summary>
    public static List<CellBorderLineStyle> GetLineStyles(IEnumerable<ScoreBoardGridCell> cells, BorderLine border)
    {
      List<CellBorderLineStyle> styles = null;
      switch (border)
      {
        case BorderLine.Top: return ScoreBoardGridExtensions.GetTopOutlineStyles(cells);
        case BorderLine.Bottom: return ScoreBoardGridExtensions.GetBottomOutlineStyles(cells);
        case BorderLine.Left: return ScoreBoardGridExtensions.GetLeftOutlineStyles(cells);
        case BorderLine.Right: return ScoreBoardGridExtensions.GetRightOutlineStyles(cells);

        case BorderLine.Outline:
          styles = new List<CellBorderLineStyle>();
          styles.AddRange(ScoreBoardGridExtensions.GetTopOutlineStyles(cells));
          styles.AddRange(ScoreBoardGridExtensions.GetBottomOutlineStyles(cells));
          styles.AddRange(ScoreBoardGridExtensions.GetLeftOutlineStyles(cells));
          styles.AddRange(ScoreBoardGridExtensions.GetRightOutlineStyles(cells));
          break;

        case BorderLine.Vertical: return ScoreBoardGridExtensions.GetInsideVerticalStyles(cells);
        case BorderLine.Horizontal: return ScoreBoardGridExtensions.GetInsideHorizontalStyles(cells);

        case BorderLine.Inside:
          styles = new List<CellBorderLineStyle>();
          styles.AddRange(ScoreBoardGridExtensions.GetInsideVerticalStyles(cells));
          styles.AddRange(ScoreBoardGridExtensions.GetInsideHorizontalStyles(cells));
          break;

        case BorderLine.All:
          styles = new List<CellBorderLineStyle>();
          styles.AddRange(ScoreBoardGridExtensions.GetTopOutlineStyles(cells));
          styles.AddRange(ScoreBoardGridExtensions.GetBottomOutlineStyles(cells));
          styles.AddRange(ScoreBoardGridExtensions.GetLeftOutlineStyles(cells));
          styles.AddRange(ScoreBoardGridExtensions.GetRightOutlineStyles(cells));
          styles.AddRange(ScoreBoardGridExtensions.GetInsideVerticalStyles(cells));
          styles.AddRange(ScoreBoardGridExtensions.GetInsideHorizontalStyles(cells));
          break;

        default:
          styles = new List<CellBorderLineStyle>();
          break;
      }
      return styles;
    }

    #endregion IComparable Members
  }
}
