// Stand-in for System.Windows.Forms.DataVisualization.Charting: legend, title and border skin of a chart.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>The legend: one entry per series (per point of the first series for pie charts).</summary>
    public class Legend : ChartNamedElement
    {
        private bool m_enabled = true;
        private ChartDashStyle m_borderDashStyle = ChartDashStyle.Solid;
        private Color m_backColor = Color.Empty;
        private Color m_borderColor = Color.Empty;
        private Color m_foreColor = Color.Black;
        private Docking m_docking = Docking.Right;
        private Font m_font = DataPointCustomProperties.DefaultFont;
        private int m_borderWidth = 1;
        private StringAlignment m_alignment = StringAlignment.Near;

        public Legend()
        {
        }

        public Legend(string name)
        {
            Name = name;
        }

        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; Invalidate(); }
        }

        public ChartDashStyle BorderDashStyle
        {
            get { return m_borderDashStyle; }
            set { m_borderDashStyle = value; Invalidate(); }
        }

        public Color BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get { return m_borderColor; }
            set { m_borderColor = value; Invalidate(); }
        }

        public Color ForeColor
        {
            get { return m_foreColor; }
            set { m_foreColor = value; Invalidate(); }
        }

        public Docking Docking
        {
            get { return m_docking; }
            set { m_docking = value; Invalidate(); }
        }

        public Font Font
        {
            get { return m_font; }
            set { m_font = value; Invalidate(); }
        }

        /// <summary>
        /// This stub stores any width as given, including a negative one; the library's Legend
        /// throws ArgumentOutOfRangeException for a negative border width.
        /// </summary>
        public int BorderWidth
        {
            get { return m_borderWidth; }
            set { m_borderWidth = value; Invalidate(); }
        }

        public StringAlignment Alignment
        {
            get { return m_alignment; }
            set { m_alignment = value; Invalidate(); }
        }
    }

    /// <summary>A title of the chart.</summary>
    public class Title : ChartNamedElement
    {
        private string m_text = string.Empty;
        private bool m_visible = true;
        private Color m_backColor = Color.Empty;
        private Color m_foreColor = Color.Black;
        private ContentAlignment m_alignment = ContentAlignment.MiddleCenter;
        private Docking m_docking = Docking.Top;
        private Font m_font = DataPointCustomProperties.DefaultFont;

        public string Text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; Invalidate(); }
        }

        public bool Visible
        {
            get { return m_visible; }
            set { m_visible = value; Invalidate(); }
        }

        public Color BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; Invalidate(); }
        }

        public Color ForeColor
        {
            get { return m_foreColor; }
            set { m_foreColor = value; Invalidate(); }
        }

        public ContentAlignment Alignment
        {
            get { return m_alignment; }
            set { m_alignment = value; Invalidate(); }
        }

        public Docking Docking
        {
            get { return m_docking; }
            set { m_docking = value; Invalidate(); }
        }

        public Font Font
        {
            get { return m_font; }
            set { m_font = value; Invalidate(); }
        }
    }

    /// <summary>Frame around the chart (kept, not painted).</summary>
    public class BorderSkin : ChartElement
    {
        private BorderSkinStyle m_skinStyle = BorderSkinStyle.None;
        private Color m_backColor = Color.Gray;
        private Color m_backSecondaryColor = Color.Empty;
        private Color m_pageColor = Color.White;
        private GradientStyle m_backGradientStyle = GradientStyle.None;

        /// <summary>
        /// Unlike the library's BorderSkin, whose setters invalidate the chart so it is redrawn,
        /// the setters of this stub only store the value.
        /// </summary>
        public BorderSkinStyle SkinStyle
        {
            get { return m_skinStyle; }
            set { m_skinStyle = value; }
        }

        public Color BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; }
        }

        public Color BackSecondaryColor
        {
            get { return m_backSecondaryColor; }
            set { m_backSecondaryColor = value; }
        }

        public Color PageColor
        {
            get { return m_pageColor; }
            set { m_pageColor = value; }
        }

        public GradientStyle BackGradientStyle
        {
            get { return m_backGradientStyle; }
            set { m_backGradientStyle = value; }
        }
    }
}
