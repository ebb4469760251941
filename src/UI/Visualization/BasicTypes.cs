/*
 * Enumerations for the visualization UI: line, border and fill styles, toolbar buttons, stamp
 * actions, layout changes, validation scope, and many chart settings such as label placement,
 * number and date formats, grid lines and axes. Several chart enums carry a CustomEnumConverter
 * together with a localization resource name and their own type for property-grid conversion.
 * BorderLine is a flags set whose composite members are unions of the single bits.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;

using ELDENIA.ADK.UI;

namespace ELDENIA.Arena.UI.Visualization
{
    public enum LineStyle
    {
        None,
        Thin,
        Normal,
        Thick
    }
    
    public enum ToolbarButtonStyle
    {
        PushButton,
        ToggleButton,
        /// <summary>
        /// Square and Flat are two separate members on one line, with values 2 and 3.
        /// </summary>
        Square, Flat
    }

    /// <summary>
    /// The values are distinct powers of two, so a combination such as EditedBy | DateTime = 3 can
    /// still be told apart from single actions.
    /// </summary>
    public enum StampActions
    {
        EditedBy = 1, 
        DateTime = 2,
        Custom = 4
    }
    /// <summary>
    /// Add, Remove and Update take the implicit values 0, 1 and 2.
    /// </summary>
    public enum LayoutChangeType
    {
        Add,
        Remove,
        Update
    }

    /// <summary>
    /// All and Active pick which part of the project design validation covers, as passed to
    /// IProjectValidation.ValidateDesign.
    /// </summary>
    public enum ProjectValidationScope
    {
        All,
        Active
    }

    public enum Border
    {
        Top,
        Left,
        Bottom,
        Right
    }
    
    /// <summary>
    /// The composites are unions of single bits: Outline = 1|2|4|8 = 15, Inside =
    /// Vertical|Horizontal = 16|32 = 48, and All = 15|48 = 63. Test single lines with a bitwise
    /// AND.
    /// </summary>
    [Flags]
    public enum BorderLine
    {
        None = 0,
        Top = 1,
        Left = 2,
        Bottom = 4,
        Right = 8,
        Outline = 15,
        Vertical = 16,
        Horizontal = 32,
        Inside = 48,
        All = 63
    }

    public enum FillDirection
    {
        Up,
        Down,
        Right,
        Left
    }

    /// <summary>
    /// None is first, so a default ElementPosition is 0 (None); the members have no explicit
    /// values, so inserting one shifts the numbers of all that follow.
    /// </summary>
    [TypeConverter(typeof(CustomEnumConverter))]
    [TypeConverterResource("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.ElementPositionEnumValues", typeof(ElementPosition))]
    public enum ElementPosition
    {
        None,
        TopNear,
        TopCenter,
        TopFar,
        LeftNear,
        LeftCenter,
        LeftFar,
        BottomNear,
        BottomCenter,
        BottomFar,
        RightNear,
        RightCenter,
        RightFar
    }

    /// <summary>
    /// Names the two wizard steps, ChartType then SeriesValues, with implicit values 0 and 1.
    /// </summary>
    public enum ChartWizardPage
    {
        ChartType,
        SeriesValues
    }

    public enum DataLabelsPosition
    {
        None,
        Above,
        Below,
        Center,
        Left,
        Right
    }

    /// <summary>
    /// Bar labels use Outside instead of the Above and Below that DataLabelsPosition offers.
    /// </summary>
    public enum BarDataLabelsPosition
    {
        None,
        Outside,
        Center,
        Left,
        Right
    }

    public enum Styles
    {
        Classic,
        Solid
    }

    public enum BorderStyles
    {
        Classic,
        None
    }

    [TypeConverter(typeof(CustomEnumConverter))]
    [TypeConverterResource("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.DrawingStyleEnumValues", typeof(DrawingStyleEnum))]
	public enum DrawingStyleEnum 
    {
        Default,
        Cylinder
    }

    [TypeConverter(typeof(CustomEnumConverter))]
    [TypeConverterResource("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.FormatEnumValues", typeof(FormatEnum))]
    public enum FormatEnum 
    {
        Auto,
        Currency,
        Decimal,
        Number,
        Percentage,
        Scientific,
        DateTime
    }

    [TypeConverter(typeof(CustomEnumConverter))]
    [TypeConverterResource("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.PieLabelStyleEnumValues", typeof(PieLabelStyle))]
    public enum PieLabelStyle 
    {
        Inside,
        Outside,
        Disabled
    }

    [TypeConverter(typeof(CustomEnumConverter))]
    [TypeConverterResource("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.DateTimeFormatEnumValues", typeof(DateTimeFormatEnum))]
    public enum DateTimeFormatEnum 
    {
        ShortDate,
        LongDate,
        ShortTime,
        LongTime,
        ShortDateTime,
        LongDateTime,
        ShortGeneralDateTime,
        LongGeneralDateTime,
        ShortUniversalDateTime,
        LongUniversalDateTime,
        MonthDay,
        YearMonth
    }

    [TypeConverter(typeof(CustomEnumConverter))]
    [TypeConverterResource("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.GridLinesEnumValues", typeof(GridLines))]
    public enum GridLines 
    {
        None, 
        Major, 
        Minor, 
        MajorMinor
    }

    [TypeConverter(typeof(CustomEnumConverter))]
    [TypeConverterResource("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.AxisDisplayEnumValues", typeof(AxisDisplay))]
    public enum AxisDisplay 
    {
        None, 
        Labels,
        NoLabels,
        ReversedLabels,
        ReversedNoLabels
    }
    
    [TypeConverter(typeof(CustomEnumConverter))]
    [TypeConverterResource("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.AxisScaleEnumValues", typeof(AxisScale))]
    public enum AxisScale 
    {
        Auto, 
        Custom
    }

    /// <summary>
    /// Passed to ITrackbarEditorFeedback.TrackbarEditorValueChanged to tell a committed value from
    /// a preview while the trackbar is moving.
    /// </summary>
    public enum TrackbarEditorFeedbackValueChangeType
    {
        Commit,
        Preview
    }
}
