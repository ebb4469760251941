// Stand-in for System.Windows.Forms.DataVisualization.Charting: the chart area with its axes, 3D settings and cursors.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>The plotting area of a chart, with an X and a Y axis.</summary>
    public class ChartArea : ChartNamedElement
    {
        private readonly Axis m_axisX;
        private readonly Axis m_axisY;
        private readonly ChartArea3DStyle m_area3DStyle;
        private readonly Cursor m_cursorX;
        private readonly Cursor m_cursorY;
        private Color m_backColor = Color.Empty;
        private bool m_xIndexed = true;

        public ChartArea()
        {
            m_axisX = new Axis(this, AxisName.X);
            m_axisY = new Axis(this, AxisName.Y);
            m_area3DStyle = new ChartArea3DStyle { m_owner = this };
            m_cursorX = new Cursor { m_owner = this };
            m_cursorY = new Cursor { m_owner = this };
        }

        public Axis AxisX
        {
            get { return m_axisX; }
        }

        public Axis AxisY
        {
            get { return m_axisY; }
        }

        public ChartArea3DStyle Area3DStyle
        {
            get { return m_area3DStyle; }
        }

        public Cursor CursorX
        {
            get { return m_cursorX; }
        }

        public Cursor CursorY
        {
            get { return m_cursorY; }
        }

        public Color BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; Invalidate(); }
        }

        /// <summary>Whether the points stand at 1, 2, 3 ... along X (none has an X value).</summary>
        internal bool XIndexed
        {
            get { return m_xIndexed; }
        }

        /// <summary>
        /// Works out the automatic minimum and maximum of both axes from the points of the series drawn in this area.
        /// Until this runs, an automatic Minimum or Maximum reads NaN.
        /// </summary>
        public void RecalculateAxesScale()
        {
            Chart chart = Chart;
            double xMin = double.NaN, xMax = double.NaN, yMin = double.NaN, yMax = double.NaN;
            bool indexed = true;
            int count = 0;
            if (chart != null)
            {
                foreach (Series series in chart.Series)
                {
                    if (!string.IsNullOrEmpty(series.ChartArea) && series.ChartArea != Name)
                    {
                        continue;
                    }
                    count = Math.Max(count, series.Points.Count);
                    foreach (DataPoint point in series.Points)
                    {
                        indexed &= point.XValue == 0;
                        xMin = Min(xMin, point.XValue);
                        xMax = Max(xMax, point.XValue);
                        foreach (double y in point.YValues)
                        {
                            yMin = Min(yMin, y);
                            yMax = Max(yMax, y);
                        }
                    }
                }
            }
            // Points without X values stand at 1, 2, 3 ... with a step of room on each side.
            m_xIndexed = indexed;
            m_axisX.SetAutoRange(indexed ? 0 : xMin, indexed ? count + 1 : xMax, indexed);
            m_axisY.SetAutoRange(yMin, yMax, false);
        }

        private static double Min(double a, double b)
        {
            return double.IsNaN(a) || b < a ? b : a;
        }

        private static double Max(double a, double b)
        {
            return double.IsNaN(a) || b > a ? b : a;
        }
    }

    /// <summary>3D settings of a chart area (kept, not painted).</summary>
    public class ChartArea3DStyle : ChartElement
    {
        private bool m_enable3D;
        private bool m_isClustered;
        private int m_inclination = 30;
        private int m_rotation = 30;
        private int m_wallWidth = 7;

        public bool Enable3D
        {
            get { return m_enable3D; }
            set { m_enable3D = value; Invalidate(); }
        }

        public bool IsClustered
        {
            get { return m_isClustered; }
            set { m_isClustered = value; Invalidate(); }
        }

        public int Inclination
        {
            get { return m_inclination; }
            set { m_inclination = value; Invalidate(); }
        }

        public int Rotation
        {
            get { return m_rotation; }
            set { m_rotation = value; Invalidate(); }
        }

        public int WallWidth
        {
            get { return m_wallWidth; }
            set { m_wallWidth = value; Invalidate(); }
        }
    }

    /// <summary>Cursor of a chart area along one axis (kept, not acted on).</summary>
    public class Cursor : ChartElement
    {
        private bool m_isUserSelectionEnabled;

        public bool IsUserSelectionEnabled
        {
            get { return m_isUserSelectionEnabled; }
            set { m_isUserSelectionEnabled = value; }
        }
    }
}
