// Stand-in for System.Windows.Forms.DataVisualization.Charting: an axis of a chart area with its grids and label style.
namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// An axis of a chart area. Minimum and Maximum are automatic while set to NaN; an automatic bound reads NaN until
    /// the chart area works out its scale (RecalculateAxesScale or painting), and the worked-out value after that.
    /// An Interval of 0 is automatic.
    /// </summary>
    public class Axis : ChartElement
    {
        private readonly AxisName m_axisName;
        private readonly Grid m_majorGrid;
        private readonly Grid m_minorGrid;
        private readonly LabelStyle m_labelStyle;
        private readonly AxisScaleView m_scaleView;
        private AxisEnabled m_enabled = AxisEnabled.Auto;
        private bool m_isReversed;
        private double m_interval;
        private double m_minimum = double.NaN;
        private double m_maximum = double.NaN;
        private string m_title = string.Empty;
        private TextOrientation m_textOrientation = TextOrientation.Auto;

        // Whether each bound is automatic. The names are part of the contract: the chart property code reads these
        // two fields by reflection.
        private bool _autoMinimum = true;
        private bool _autoMaximum = true;

        // The scale worked out by SetAutoRange.
        private double m_scaleMinimum = double.NaN;
        private double m_scaleMaximum = double.NaN;
        private double m_scaleInterval = double.NaN;

        internal Axis(ChartArea area, AxisName name)
        {
            m_owner = area;
            m_axisName = name;
            m_majorGrid = new Grid(this, true);
            m_minorGrid = new Grid(this, false);
            m_labelStyle = new LabelStyle { m_owner = this };
            m_scaleView = new AxisScaleView { m_owner = this };
        }

        public AxisName AxisName
        {
            get { return m_axisName; }
        }

        public AxisEnabled Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; Invalidate(); }
        }

        public bool IsReversed
        {
            get { return m_isReversed; }
            set { m_isReversed = value; Invalidate(); }
        }

        public double Interval
        {
            get { return m_interval; }
            set { m_interval = value; Invalidate(); }
        }

        public double Minimum
        {
            get { return _autoMinimum ? m_scaleMinimum : m_minimum; }
            set
            {
                _autoMinimum = double.IsNaN(value);
                m_minimum = value;
                Invalidate();
            }
        }

        public double Maximum
        {
            get { return _autoMaximum ? m_scaleMaximum : m_maximum; }
            set
            {
                _autoMaximum = double.IsNaN(value);
                m_maximum = value;
                Invalidate();
            }
        }

        public Grid MajorGrid
        {
            get { return m_majorGrid; }
        }

        public Grid MinorGrid
        {
            get { return m_minorGrid; }
        }

        public LabelStyle LabelStyle
        {
            get { return m_labelStyle; }
        }

        public AxisScaleView ScaleView
        {
            get { return m_scaleView; }
        }

        public string Title
        {
            get { return m_title; }
            set { m_title = value ?? string.Empty; Invalidate(); }
        }

        public TextOrientation TextOrientation
        {
            get { return m_textOrientation; }
            set { m_textOrientation = value; Invalidate(); }
        }

        /// <summary>The label step used for painting: the set Interval, else the worked-out one.</summary>
        internal double PaintInterval
        {
            get
            {
                double range = Maximum - Minimum;
                return m_interval > 0 && range / m_interval <= 1000 ? m_interval : m_scaleInterval;
            }
        }

        /// <summary>
        /// Works out the automatic bounds from the data range. Values (indexed = false) get a range from zero rounded
        /// out to a round step; point positions 1..n (indexed = true) keep the given range with a whole step.
        /// </summary>
        internal void SetAutoRange(double min, double max, bool indexed)
        {
            if (double.IsNaN(min))
            {
                min = 0;
                max = indexed ? 1 : 100;
            }
            if (!indexed)
            {
                min = Math.Min(min, 0);
                max = Math.Max(max, 0);
            }
            min = _autoMinimum ? min : m_minimum;
            max = _autoMaximum ? max : m_maximum;
            if (max <= min)
            {
                if (_autoMaximum)
                {
                    max = min + 1;
                }
                else
                {
                    min = max - 1;
                }
            }
            double step = indexed ? Math.Max(1, Math.Round(NiceStep((max - min) / 10))) : NiceStep((max - min) / 5);
            if (!indexed)
            {
                min = _autoMinimum ? Math.Floor(min / step) * step : min;
                max = _autoMaximum ? Math.Ceiling(max / step) * step : max;
            }
            m_scaleMinimum = min;
            m_scaleMaximum = max;
            m_scaleInterval = step;
        }

        /// <summary>1, 2 or 5 times a power of ten, at least the given raw step.</summary>
        private static double NiceStep(double raw)
        {
            if (!(raw > 0) || double.IsInfinity(raw))
            {
                return 1;
            }
            double power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double f = raw / power;
            return (f <= 1 ? 1 : f <= 2 ? 2 : f <= 5 ? 5 : 10) * power;
        }

        private bool ShouldSerializeMinimum()
        {
            return !_autoMinimum;
        }

        private bool ShouldSerializeMaximum()
        {
            return !_autoMaximum;
        }
    }

    /// <summary>Grid lines of an axis.</summary>
    public class Grid : ChartElement
    {
        private bool m_enabled;

        internal Grid(Axis axis, bool enabled)
        {
            m_owner = axis;
            m_enabled = enabled;
        }

        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; Invalidate(); }
        }
    }

    /// <summary>Labels of an axis.</summary>
    public class LabelStyle : ChartElement
    {
        private bool m_enabled = true;
        private string m_format = string.Empty;

        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; Invalidate(); }
        }

        public string Format
        {
            get { return m_format; }
            set { m_format = value ?? string.Empty; Invalidate(); }
        }
    }

    /// <summary>Zoom setting of an axis (kept, not acted on).</summary>
    public class AxisScaleView : ChartElement
    {
        private bool m_zoomable = true;

        public bool Zoomable
        {
            get { return m_zoomable; }
            set { m_zoomable = value; }
        }
    }
}
