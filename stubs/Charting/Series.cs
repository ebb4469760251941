// Stand-in for System.Windows.Forms.DataVisualization.Charting: series, data points and what they share
// (colours, labels and custom properties).
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// What a series and a data point share. A point's own setting, when set (a colour, a font, a label format), wins
    /// over its series' when painting. Custom properties are name/value pairs, written as the CustomProperties text
    /// "name=value, name2=value2" with commas inside values escaped as "\,".
    /// </summary>
    public class DataPointCustomProperties : ChartNamedElement
    {
        internal static readonly Font DefaultFont = new Font("Microsoft Sans Serif", 8F);

        private readonly List<KeyValuePair<string, string>> m_customProperties = new List<KeyValuePair<string, string>>();
        private Color m_color = Color.Empty;
        private Color m_labelForeColor;
        private Font m_font;
        private bool m_isValueShownAsLabel;
        private string m_labelFormat = string.Empty;
        private string m_legendText = string.Empty;
        private string m_axisLabel = string.Empty;
        private MarkerStyle m_markerStyle = MarkerStyle.None;

        internal DataPointCustomProperties(Color labelForeColor, Font font)
        {
            m_labelForeColor = labelForeColor;
            m_font = font;
        }

        public Color Color
        {
            get { return m_color; }
            set { m_color = value; Invalidate(); }
        }

        public Color LabelForeColor
        {
            get { return m_labelForeColor; }
            set { m_labelForeColor = value; Invalidate(); }
        }

        public Font Font
        {
            get { return m_font; }
            set { m_font = value; Invalidate(); }
        }

        public bool IsValueShownAsLabel
        {
            get { return m_isValueShownAsLabel; }
            set { m_isValueShownAsLabel = value; Invalidate(); }
        }

        public string LabelFormat
        {
            get { return m_labelFormat; }
            set { m_labelFormat = value ?? string.Empty; Invalidate(); }
        }

        public string LegendText
        {
            get { return m_legendText; }
            set { m_legendText = value ?? string.Empty; Invalidate(); }
        }

        public string AxisLabel
        {
            get { return m_axisLabel; }
            set { m_axisLabel = value ?? string.Empty; Invalidate(); }
        }

        public MarkerStyle MarkerStyle
        {
            get { return m_markerStyle; }
            set { m_markerStyle = value; Invalidate(); }
        }

        /// <summary>All custom properties as one text, "name=value, name2=value2"; commas in values are written "\,".</summary>
        public string CustomProperties
        {
            get
            {
                StringBuilder text = new StringBuilder();
                foreach (KeyValuePair<string, string> pair in m_customProperties)
                {
                    text.Append(text.Length > 0 ? ", " : string.Empty).Append(pair.Key).Append('=').Append(pair.Value.Replace(",", "\\,"));
                }
                return text.ToString();
            }
            set
            {
                m_customProperties.Clear();
                string text = value ?? string.Empty;
                int start = 0;
                for (int i = 0; i <= text.Length; i++)
                {
                    if (i == text.Length || (text[i] == ',' && (i == 0 || text[i - 1] != '\\')))
                    {
                        string entry = text.Substring(start, i - start).TrimStart();
                        int equals = entry.IndexOf('=');
                        if (equals > 0)
                        {
                            SetCustomProperty(entry.Substring(0, equals).Trim(), entry.Substring(equals + 1).Replace("\\,", ","));
                        }
                        start = i + 1;
                    }
                }
                Invalidate();
            }
        }

        /// <summary>The value of a custom property; empty when it is not set.</summary>
        public string GetCustomProperty(string name)
        {
            int index = IndexOfCustomProperty(name);
            return index < 0 ? string.Empty : m_customProperties[index].Value;
        }

        public void SetCustomProperty(string name, string value)
        {
            KeyValuePair<string, string> pair = new KeyValuePair<string, string>(name, value ?? string.Empty);
            int index = IndexOfCustomProperty(name);
            if (index < 0)
            {
                m_customProperties.Add(pair);
            }
            else
            {
                m_customProperties[index] = pair;
            }
            Invalidate();
        }

        public void DeleteCustomProperty(string name)
        {
            int index = IndexOfCustomProperty(name);
            if (index >= 0)
            {
                m_customProperties.RemoveAt(index);
                Invalidate();
            }
        }

        private int IndexOfCustomProperty(string name)
        {
            return m_customProperties.FindIndex(pair => pair.Key == name);
        }
    }

    /// <summary>A series of data points drawn with one chart type.</summary>
    public class Series : DataPointCustomProperties
    {
        private readonly DataPointCollection m_points;
        private SeriesChartType m_chartType = SeriesChartType.Column;
        private string m_chartArea = string.Empty;
        private ChartValueType m_xValueType = ChartValueType.Auto;
        private ChartValueType m_yValueType = ChartValueType.Auto;
        private int m_yValuesPerPoint = 1;

        public Series()
            : base(Color.Black, DefaultFont)
        {
            m_points = new DataPointCollection(this);
        }

        public Series(string name)
            : this()
        {
            Name = name;
        }

        public SeriesChartType ChartType
        {
            get { return m_chartType; }
            set { m_chartType = value; Invalidate(); }
        }

        /// <summary>Name of the chart area the series is drawn in; empty means the first.</summary>
        public string ChartArea
        {
            get { return m_chartArea; }
            set { m_chartArea = value ?? string.Empty; Invalidate(); }
        }

        public ChartValueType XValueType
        {
            get { return m_xValueType; }
            set { m_xValueType = value; Invalidate(); }
        }

        public ChartValueType YValueType
        {
            get { return m_yValueType; }
            set { m_yValueType = value; Invalidate(); }
        }

        /// <summary>How many Y values each point holds (a bubble's second value is its size).</summary>
        public int YValuesPerPoint
        {
            get { return m_yValuesPerPoint; }
            set { m_yValuesPerPoint = value; }
        }

        public DataPointCollection Points
        {
            get { return m_points; }
        }
    }

    /// <summary>A data point: an X value and one or more Y values (the first is drawn).</summary>
    public class DataPoint : DataPointCustomProperties
    {
        private double m_xValue;
        private double[] m_yValues = new double[1];

        public DataPoint()
            : base(Color.Empty, null)
        {
        }

        public DataPoint(double xValue, double yValue)
            : this()
        {
            m_xValue = xValue;
            m_yValues[0] = yValue;
        }

        public double XValue
        {
            get { return m_xValue; }
            set { m_xValue = value; Invalidate(); }
        }

        public double[] YValues
        {
            get { return m_yValues; }
            set { m_yValues = value ?? new double[1]; Invalidate(); }
        }

        /// <summary>Sets the Y values from numbers, or from dates (as OLE automation dates).</summary>
        public void SetValueY(params object[] yValue)
        {
            double[] values = new double[yValue.Length];
            for (int i = 0; i < yValue.Length; i++)
            {
                values[i] = yValue[i] is DateTime ? ((DateTime)yValue[i]).ToOADate() : Convert.ToDouble(yValue[i], CultureInfo.InvariantCulture);
            }
            YValues = values;
        }

        public DataPoint Clone()
        {
            DataPoint clone = new DataPoint();
            ChartSerializer.CopyProperties(this, clone);
            return clone;
        }
    }

    /// <summary>The points of a series.</summary>
    public class DataPointCollection : ChartElementCollection<DataPoint>
    {
        internal DataPointCollection(Series series)
            : base(series)
        {
        }

        /// <summary>Adds a point with the given Y values and returns it.</summary>
        public DataPoint Add(params double[] y)
        {
            DataPoint point = new DataPoint { YValues = (double[])y.Clone() };
            Add(point);
            return point;
        }

        /// <summary>Adds a point at (x, y) and returns its index.</summary>
        public int AddXY(double xValue, double yValue)
        {
            Add(new DataPoint(xValue, yValue));
            return Count - 1;
        }
    }
}
