/*
 * Groups four border line styles, one each for the top, bottom, left and right side of one parent
 * cell. It converts them to a comma-joined string and back in that same side order.
 */
using System;

namespace ELDENIA.Arena.UI.Visualization
{
    public class ScoreBoardGridCellBorderLineStyle
    {

        private ScoreBoardGridCell m_parent;
        private CellBorderLineStyle m_TopLine;
        private CellBorderLineStyle m_BottomLine;
        private CellBorderLineStyle m_LeftLine;
        private CellBorderLineStyle m_RightLine;

        public ScoreBoardGridCellBorderLineStyle(ScoreBoardGridCell parent, LineStyle style)
        {
            m_parent = parent;
            Init(style);
        }

        /// <summary>
        /// Creates new objects instead of updating the old ones, so after Reset any line reference
        /// read earlier from TopLine and the like no longer belongs to this instance.
        /// </summary>
        protected void Init(LineStyle style)
        {
            m_TopLine = new CellBorderLineStyle(m_parent, Border.Top, style);
            m_BottomLine = new CellBorderLineStyle(m_parent, Border.Bottom, style);
            m_LeftLine = new CellBorderLineStyle(m_parent, Border.Left, style);
            m_RightLine = new CellBorderLineStyle(m_parent, Border.Right, style);
        }

        public CellBorderLineStyle TopLine
        {
            get { return m_TopLine; }
        }
        public CellBorderLineStyle BottomLine
        {
            get { return m_BottomLine; }
        }
        public CellBorderLineStyle LeftLine
        {
            get { return m_LeftLine; }
        }
        public CellBorderLineStyle RightLine
        {
            get { return m_RightLine; }
        }

        public bool IsEmpty
        {
            // True only when all four sides are LineStyle.None.
            get { return TopLine.Line == BottomLine.Line && TopLine.Line == LeftLine.Line && TopLine.Line == RightLine.Line && TopLine.Line == LineStyle.None; }
        }

        public void Reset()
        {
            Init(LineStyle.None);
        }

        public override string ToString()
        {
            return string.Join(",", new string[] { m_TopLine.ToString(), m_BottomLine.ToString(), m_LeftLine.ToString(), m_RightLine.ToString() });
        }

        /// <summary>
        /// Parses in place into the existing line objects, in the same order ToString writes them.
        /// It needs at least four parts, and parts after the fourth are ignored.
        /// </summary>
        public void FromString(string border)
        {
            string[] parts = border.Split(new char[] { ',' });
            m_TopLine.FromString(parts[0]);
            m_BottomLine.FromString(parts[1]);
            m_LeftLine.FromString(parts[2]);
            m_RightLine.FromString(parts[3]);
        }
    }
}
