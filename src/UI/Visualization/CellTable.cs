using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Cells copied from a scoreboard or read from a spreadsheet, with their styles, placed relative to the
    /// top-left cell of the range. Origin and Request tell where the cells came from and whether they were cut.
    /// </summary>
    [Serializable]
    public class CellTable
    {
        private readonly List<CellTableItem> m_cells = new List<CellTableItem>();
        private readonly CellStyles m_styles = new CellStyles();

        public CellTable()
        {
            Row = -1;
            Column = -1;
            Request = DragDropEffects.Copy;
        }

        /// <summary>
        /// Hash code (as text) of the grid the cells were copied from; null for cells from elsewhere.
        /// </summary>
        public string Origin { get; set; }

        /// <summary>
        /// Copy when the cells were copied, Move when they were cut.
        /// </summary>
        public DragDropEffects Request { get; set; }

        /// <summary>
        /// Row of the range's top-left cell in the source grid, -1 when not known.
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// Column of the range's top-left cell in the source grid, -1 when not known.
        /// </summary>
        public int Column { get; set; }

        /// <summary>
        /// The cells in row order, then column order.
        /// </summary>
        public List<CellTableItem> Cells
        {
            get { return m_cells; }
        }

        public CellStyles Styles
        {
            get { return m_styles; }
        }
    }

    /// <summary>
    /// One cell of a <see cref="CellTable"/>: its place in the range, its data (null for an empty cell) and the
    /// ID of its style (null for none).
    /// </summary>
    [Serializable]
    public class CellTableItem
    {
        public int Row;
        public int Column;
        public CellData Data;
        public string StyleId;
    }

    /// <summary>
    /// The styles of a spreadsheet, found by their IDs.
    /// </summary>
    [Serializable]
    public class CellStyles : IEnumerable<Style>
    {
        private readonly List<Style> m_styles = new List<Style>();

        /// <summary>
        /// The style with that ID, or null.
        /// </summary>
        public Style this[string id]
        {
            get { return m_styles.Find(s => s.Attributes != null && s.Attributes.Id == id); }
        }

        public int Count
        {
            get { return m_styles.Count; }
        }

        public void Add(Style style)
        {
            m_styles.Add(style);
        }

        public IEnumerator<Style> GetEnumerator()
        {
            return m_styles.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
