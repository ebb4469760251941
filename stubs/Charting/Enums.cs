// Stand-in for System.Windows.Forms.DataVisualization.Charting: the enumerations that the dashboard code uses.
// Member names are those of the charting API, because the chart XML and the property grid's resource tables key on them.
namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>Kind of drawing of a series; (SeriesChartType)(-1) is the callers' "mixed types" mark.</summary>
    public enum SeriesChartType
    {
        Point,
        Bubble = 2,
        Line,
        Spline,
        StepLine,
        FastLine,
        Bar,
        StackedBar,
        StackedBar100,
        Column,
        StackedColumn,
        StackedColumn100,
        Area,
        SplineArea,
        StackedArea,
        StackedArea100,
        Pie,
        Doughnut,
        RangeBar = 23,
        Radar = 25,
        Pyramid = 34
    }

    /// <summary>Type of the X or Y values of a series.</summary>
    public enum ChartValueType
    {
        Auto,
        Double,
        Single,
        Int32,
        Int64,
        UInt32,
        UInt64,
        String,
        DateTime,
        Date,
        Time,
        DateTimeOffset
    }

    /// <summary>Colour set used for series and points without a colour of their own.</summary>
    public enum ChartColorPalette
    {
        None,
        Bright,
        Grayscale,
        Excel,
        Light,
        Pastel,
        EarthTones,
        SemiTransparent,
        Berry,
        Chocolate,
        Fire,
        SeaGreen,
        BrightPastel
    }

    /// <summary>Line style of a border.</summary>
    public enum ChartDashStyle
    {
        NotSet,
        Dash,
        DashDot,
        DashDotDot,
        Dot,
        Solid
    }

    /// <summary>Orientation of an axis title.</summary>
    public enum TextOrientation
    {
        Auto,
        Horizontal,
        Rotated90,
        Rotated270,
        Stacked
    }

    /// <summary>Gradient of a background (kept, not painted).</summary>
    public enum GradientStyle
    {
        None,
        LeftRight,
        TopBottom,
        Center,
        DiagonalLeft,
        DiagonalRight,
        HorizontalCenter,
        VerticalCenter
    }

    /// <summary>Frame around the chart (kept, not painted).</summary>
    public enum BorderSkinStyle
    {
        None,
        Emboss,
        Raised,
        Sunken,
        FrameThin1,
        FrameThin2,
        FrameThin3,
        FrameThin4,
        FrameThin5,
        FrameThin6,
        FrameTitle1,
        FrameTitle2,
        FrameTitle3,
        FrameTitle4,
        FrameTitle5,
        FrameTitle6,
        FrameTitle7,
        FrameTitle8
    }

    /// <summary>Whether an axis is shown.</summary>
    public enum AxisEnabled
    {
        Auto,
        True,
        False
    }

    /// <summary>Name of an axis of a chart area.</summary>
    public enum AxisName
    {
        X,
        Y
    }

    /// <summary>Side of the chart that a title or legend sits on.</summary>
    public enum Docking
    {
        Top,
        Right,
        Bottom,
        Left
    }

    /// <summary>Marker of a point (kept, not painted).</summary>
    public enum MarkerStyle
    {
        None,
        Square,
        Circle,
        Diamond,
        Triangle,
        Cross,
        Star4,
        Star5,
        Star6,
        Star10
    }

    /// <summary>Kind of chart element whose number is being formatted.</summary>
    public enum ChartElementType
    {
        AxisLabels,
        DataPoint
    }
}
