/*
 * A small Windows Forms editor for the borders of a table cell: it draws four outer lines and two
 * inner lines through the middle, and clicking a line moves it to the next style. Each paint first
 * rebuilds the anchor points and then the hit rectangles that depend on them. After that it draws
 * grey guides, the styled lines, and finally a highlight under the cursor. Mouse moves and clicks
 * hit-test against the rectangles from the last paint. Style changes go through SetBorder, which
 * repaints and raises LineStyleChanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ELDENIA.Arena.UI.Visualization
{
    internal class CellBorderPanel : Panel
    {
        /// <summary>
        /// Raised once per SetBorder call with the group that was passed in, such as Outline or
        /// All, and not once for each line it changed.
        /// </summary>
        public event Action<BorderLine, LineStyle> LineStyleChanged;

        /// <summary>
        /// Anchor points from the last paint: the four corners, then the midpoints of the top,
        /// bottom, left and right edges. RefreshPoints rebuilds them.
        /// </summary>
        private Point _tlp, _trp, _blp, _brp, _tp, _bp, _lp, _rp;
        /// <summary>
        /// Hit zones for the top, bottom, left, right, horizontal and vertical lines, rebuilt from
        /// the anchor points. Until the first paint they are empty rectangles, so HitTest finds
        /// nothing.
        /// </summary>
        private Rectangle _tr, _br, _lr, _rr, _hr, _vr;

        private LineStyle m_topLine;
        private LineStyle m_leftLine;
        private LineStyle m_bottomLine;
        private LineStyle m_rightLine;
        private LineStyle m_horizontalLine;
        private LineStyle m_verticalLine;

        private Color m_color = Color.Black;

        public CellBorderPanel()
        {
            // Double buffering with all painting done in WM_PAINT keeps the frequent repaints
            // during mouse moves from flickering.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public LineStyle TopLine
        {
            get { return m_topLine; }
            set { SetBorder(BorderLine.Top, value); }
        }
        public LineStyle LeftLine
        {
            get { return m_leftLine; }
            set { SetBorder(BorderLine.Left, value); }
        }
        public LineStyle BottomLine
        {
            get { return m_bottomLine; }
            set { SetBorder(BorderLine.Bottom, value); }
        }
        public LineStyle RightLine
        {
            get { return m_rightLine; }
            set { SetBorder(BorderLine.Right, value); }
        }

        public LineStyle HorizontalLine
        {
            get { return m_horizontalLine; }
            set { SetBorder(BorderLine.Horizontal, value); }
        }
        public LineStyle VerticalLine
        {
            get { return m_verticalLine; }
            set { SetBorder(BorderLine.Vertical, value); }
        }

        public System.Drawing.Color DrawColor
        {
            get { return m_color; }
            set
            {
                m_color = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Group values set several fields at once: Outline sets the four edges, Inside sets the
        /// two inner lines, and All sets all six. Any other value changes no field, but the panel
        /// still repaints and raises the event.
        /// </summary>
        public void SetBorder(BorderLine border, LineStyle style)
        {
            switch (border)
            {
                case BorderLine.Outline:
                    m_topLine = m_bottomLine = m_leftLine = m_rightLine = style;
                    break;
                case BorderLine.Top:
                    m_topLine = style;
                    break;
                case BorderLine.Left:
                    m_leftLine = style;
                    break;
                case BorderLine.Bottom:
                    m_bottomLine = style;
                    break;
                case BorderLine.Right:
                    m_rightLine = style;
                    break;
                case BorderLine.Vertical:
                    m_verticalLine = style;
                    break;
                case BorderLine.Horizontal:
                    m_horizontalLine = style;
                    break;
                case BorderLine.Inside:
                    m_horizontalLine = m_verticalLine = style;
                    break;
                case BorderLine.All:
                    m_topLine = m_bottomLine = m_leftLine = m_rightLine = m_horizontalLine = m_verticalLine = style;
                    break;
            }

            // The repaint is requested before listeners are notified, so a handler that reads the
            // properties already sees the new style.
            Invalidate();

            OnLineStyleChanged(border, style);
        }

        protected virtual void OnLineStyleChanged(BorderLine borderLine, LineStyle style)
        {
            if (LineStyleChanged != null)
                LineStyleChanged(borderLine, style);
        }

        /// <summary>
        /// The corners sit 7 px inside the left and top edges and 8 px inside the right and bottom
        /// edges, which is 7 px from the last pixel. With Width 100 and Height 60, _trp is (92, 7),
        /// _bp is (50, 52) and _lp is (7, 30).
        /// </summary>
        protected void RefreshPoints()
        {
            _tlp = new Point(7, 7);
            _trp = new Point(this.Width - 8, 7);
            _blp = new Point(7, this.Height - 8);
            _brp = new Point(this.Width - 8, this.Height - 8);
            _tp = new Point(this.Width / 2, 7);
            _bp = new Point(this.Width / 2, this.Height - 8);
            _lp = new Point(7, this.Height / 2);
            _rp = new Point(this.Width - 8, this.Height / 2);
        }

        /// <summary>
        /// Must run after RefreshPoints because every zone is placed from the points. Each edge
        /// zone is 20 px thick and lies inside the panel. With Width 100, _tr spans x 7 to 91 and y
        /// 1 to 20, and _rr starts at x 79. The zones for the inner lines are centred, running 10
        /// px either side of the midpoint.
        /// </summary>
        protected void RefreshRectangles()
        {
            _tr = new Rectangle(_tlp.X, _tlp.Y - 6, this.Width - 15, 20);
            _br = new Rectangle(_blp.X, _blp.Y + 7 - 20, this.Width - 15, 20);
            _lr = new Rectangle(_tlp.X - 6, _tlp.Y, 20, this.Height - 15);
            _rr = new Rectangle(_trp.X + 7 - 20, _trp.Y, 20, this.Height - 15);
            _vr = new Rectangle(_tp.X - 10, _tp.Y, 20, this.Height - 15);
            _hr = new Rectangle(_lp.X, _lp.Y - 10, this.Width - 15, 20);
        }

        protected void DrawHelpers(Graphics graphics)
        {
            // Pens.DarkGray is a shared stock pen, so it is not disposed here, unlike the pens
            // created in the other draw methods.
            Pen pen = Pens.DarkGray;
            

            // Each corner gets two short guides running out to 3 px from the panel edge, like crop
            // marks.
            graphics.DrawLine(pen, _tlp, new Point(3, _tlp.Y));
            graphics.DrawLine(pen, _tlp, new Point(_tlp.X, 3));

            graphics.DrawLine(pen, _trp, new Point(this.Width - 4, _trp.Y));
            graphics.DrawLine(pen, _trp, new Point(_trp.X, 3));

            graphics.DrawLine(pen, _blp, new Point(3, _blp.Y));
            graphics.DrawLine(pen, _blp, new Point(_blp.X, this.Height - 4));

            graphics.DrawLine(pen, _brp, new Point(this.Width - 4, _brp.Y));
            graphics.DrawLine(pen, _brp, new Point(_brp.X, this.Height - 4));

            // Each edge midpoint gets a guide out to the edge and a 10 px cross tick, marking
            // where the inner lines start.
            graphics.DrawLine(pen, _tp, new Point(_tp.X, 3));
            graphics.DrawLine(pen, _tp.X - 5, _tp.Y, _tp.X + 5, _tp.Y);

            graphics.DrawLine(pen, _bp, new Point(_bp.X, this.Height - 4));
            graphics.DrawLine(pen, _bp.X - 5, _bp.Y, _bp.X + 5, _bp.Y);

            graphics.DrawLine(pen, _lp, new Point(3, _lp.Y));
            graphics.DrawLine(pen, _lp.X, _lp.Y - 5, _lp.X, _lp.Y + 5);

            graphics.DrawLine(pen, _rp, new Point(this.Width - 4, _rp.Y));
            graphics.DrawLine(pen, _rp.X, _rp.Y - 5, _rp.X, _rp.Y + 5);
        }

        protected void DrawStyles(Graphics graphics)
        {
            // Styles other than Thin, Normal, Thick and None fall to the default cases and are
            // drawn as a light grey dotted line, whatever DrawColor is.
            Pen dotPen = new Pen(Brushes.LightGray, 1);
            dotPen.DashStyle = DashStyle.Dot;
            Pen thinPen = new Pen(m_color, 1);
            // Normal and Thick share this 2 px pen, so the two styles look the same here. Only
            // Thin uses the 1 px pen.
            Pen thickPen = new Pen(m_color, 2);

            try
            {
                switch (TopLine)
                {
                    case LineStyle.Thin:
                        graphics.DrawLine(thinPen, _tlp, _trp);
                        break;
                    case LineStyle.Normal:
                    case LineStyle.Thick:
                        graphics.DrawLine(thickPen, _tlp, _trp);
                        break;
                    case LineStyle.None:
                        break;
                    default:
                        graphics.DrawLine(dotPen, _tlp, _trp);
                        break;
                }

                switch (BottomLine)
                {
                    case LineStyle.Thin:
                        graphics.DrawLine(thinPen, _blp, _brp);
                        break;
                    case LineStyle.Normal:
                    case LineStyle.Thick:
                        graphics.DrawLine(thickPen, _blp, _brp);
                        break;
                    case LineStyle.None:
                        break;
                    default:
                        graphics.DrawLine(dotPen, _blp, _brp);
                        break;
                }

                switch (LeftLine)
                {
                    case LineStyle.Thin:
                        graphics.DrawLine(thinPen, _tlp, _blp);
                        break;
                    case LineStyle.Normal:
                    case LineStyle.Thick:
                        graphics.DrawLine(thickPen, _tlp, _blp);
                        break;
                    case LineStyle.None:
                        break;
                    default:
                        graphics.DrawLine(dotPen, _tlp, _blp);
                        break;
                }

                switch (RightLine)
                {
                    case LineStyle.Thin:
                        graphics.DrawLine(thinPen, _trp, _brp);
                        break;
                    case LineStyle.Normal:
                    case LineStyle.Thick:
                        graphics.DrawLine(thickPen, _trp, _brp);
                        break;
                    case LineStyle.None:
                        break;
                    default:
                        graphics.DrawLine(dotPen, _trp, _brp);
                        break;
                }

                switch (HorizontalLine)
                {
                    case LineStyle.Thin:
                        graphics.DrawLine(thinPen, _lp, _rp);
                        break;
                    case LineStyle.Normal:
                    case LineStyle.Thick:
                        graphics.DrawLine(thickPen, _lp, _rp);
                        break;
                    case LineStyle.None:
                        break;
                    default:
                        graphics.DrawLine(dotPen, _lp, _rp);
                        break;
                }
                switch (VerticalLine)
                {
                    case LineStyle.Thin:
                        graphics.DrawLine(thinPen, _tp, _bp);
                        break;
                    case LineStyle.Normal:
                    case LineStyle.Thick:
                        graphics.DrawLine(thickPen, _tp, _bp);
                        break;
                    case LineStyle.None:
                        break;
                    default:
                        graphics.DrawLine(dotPen, _tp, _bp);
                        break;
                }
            }
            finally
            {
                dotPen.Dispose();
                thinPen.Dispose();
                thickPen.Dispose();
            }
        }

        protected void DrawHighlightedLine(Graphics graphics)
        {
            System.Drawing.Pen pen = new Pen(ProfessionalColors.ButtonCheckedGradientMiddle, 2);
            try
            {
                // This reads the live cursor position instead of m_highlighed. Because every zone
                // lies inside the client area, a cursor outside the panel hits nothing and no
                // highlight is drawn.
                Point clientPoint = this.PointToClient(Cursor.Position);

                // Group values and None have no case, so nothing is highlighted for them.
                switch (HitTest(clientPoint))
                {
                    case BorderLine.Left:
                        graphics.DrawLine(pen, _tlp, _blp);
                        break;
                    case BorderLine.Top:
                        graphics.DrawLine(pen, _tlp, _trp);
                        break;
                    case BorderLine.Right:
                        graphics.DrawLine(pen, _trp, _brp);
                        break;
                    case BorderLine.Bottom:
                        graphics.DrawLine(pen, _blp, _brp);
                        break;
                    case BorderLine.Horizontal:
                        graphics.DrawLine(pen, _lp, _rp);
                        break;
                    case BorderLine.Vertical:
                        graphics.DrawLine(pen, _tp, _bp);
                        break;
                }
            }
            finally
            {
                pen.Dispose();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Points and rectangles are recomputed on every paint, so size changes are picked up
            // the next time the panel paints. The order matters because the rectangles are built
            // from the points.
            RefreshPoints();
            RefreshRectangles();

            DrawHelpers(e.Graphics);
            DrawStyles(e.Graphics);
            // Drawn last so the highlight covers the styled line underneath.
            DrawHighlightedLine(e.Graphics);
        }

        /// <summary>
        /// Steps to the next underlying enum value while the style is below Thick, and wraps from
        /// Thick, or anything above it, back to None. The += only changes the local copy of the
        /// parameter.
        /// </summary>
        protected LineStyle ToggleLineStyle(LineStyle style)
        {
            if (style < LineStyle.Thick)
                return style += 1;

            return LineStyle.None;
        }

        /// <summary>
        /// The zones overlap, so the order of the checks decides ties. Near a corner, top and
        /// bottom win over left and right. Edges win over the inner lines, and at the centre
        /// Vertical wins over Horizontal.
        /// </summary>
        protected BorderLine HitTest(Point p)
        {
            if (_tr.Contains(p))
                return BorderLine.Top;
            if (_br.Contains(p))
                return BorderLine.Bottom;
            if (_lr.Contains(p))
                return BorderLine.Left;
            if (_rr.Contains(p))
                return BorderLine.Right;
            if (_vr.Contains(p))
                return BorderLine.Vertical;
            if (_hr.Contains(p))
                return BorderLine.Horizontal;

            return BorderLine.None;
        }

        /// <summary>
        /// Holds the line hit by the last mouse move. It only serves to skip redundant repaints;
        /// painting does its own hit test.
        /// </summary>
        private BorderLine m_highlighed;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            var line = HitTest(e.Location);
            // Returning early when the line is unchanged avoids a repaint and a cursor reset on
            // every pixel of movement.
            if (line == m_highlighed)
                return;

            m_highlighed = line;

            Cursor = m_highlighed != BorderLine.None ? Cursors.Hand : Cursors.Default;

            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clearing the field makes the next move back into the panel count as a change, and
            // the repaint removes the highlight.
            m_highlighed = BorderLine.None;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Any mouse button toggles the line under the pointer. The assignment goes through the
            // property setter and SetBorder, so it repaints and raises LineStyleChanged with the
            // single line that changed.
            switch (HitTest(e.Location))
            {
                case BorderLine.Top:
                    TopLine = ToggleLineStyle(TopLine);
                    break;
                case BorderLine.Bottom:
                    BottomLine = ToggleLineStyle(BottomLine);
                    break;
                case BorderLine.Left:
                    LeftLine = ToggleLineStyle(LeftLine);
                    break;
                case BorderLine.Right:
                    RightLine = ToggleLineStyle(RightLine);
                    break;
                case BorderLine.Vertical:
                    VerticalLine = ToggleLineStyle(VerticalLine);
                    break;
                case BorderLine.Horizontal:
                    HorizontalLine = ToggleLineStyle(HorizontalLine);
                    break;
            }
        }
    }
}
