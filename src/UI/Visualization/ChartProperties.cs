/*
 * Exposes the settings of a Windows Forms chart to a property grid and saves them as one XML
 * string. ChartProperties wraps the Chart held by an MSChartControl and splits its settings into
 * nested grid objects: the border skin, an axis object per axis (each owning a scale and a
 * formatting object), and the data label formatting. All of them read from the shared chart and
 * write through the parent's History, so a grid edit becomes an undoable action whose do and undo
 * lambdas look the control up again by its root path. SetControlProperties and
 * GetControlProperties turn the chart, plus culture and date-offset settings kept on
 * MSChartControl, into XML and back. ConvertFromCore copies settings from another ChartProperties
 * without history, and RefreshProperties hides grid entries that do not apply to the chart's
 * current state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.Arena.UI;
using ELDENIA.Arena.UI.Actions;
using ELDENIA.Arena.UI.Extensions;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.Arena.UI.Visualization.Design;

namespace ELDENIA.Arena.UI.Visualization
{
    [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.ChartProperties")]
    public partial class ChartProperties : DashboardControlProperties, ITrackbarEditorFeedback
    {
        /// <summary>
        /// The chart that getters read and that direct helpers such as trackbar previews write.
        /// Undoable setters do not use it inside their lambdas; they resolve the control from a
        /// root path when the action runs. It is assigned before the nested objects are built
        /// because the axis constructor calls its axis getter on this field to learn the axis name,
        /// and every nested getter reaches the chart through it.
        /// </summary>
        protected Chart m_control;
        /// <summary>
        /// Chart type given at construction and returned by Type and DefaultUIType.
        /// RefreshProperties compares it with Column and Bar to decide whether any data label
        /// position entry is offered. It is separate from ChartType, which is read from the series
        /// and changes when the user picks another type.
        /// </summary>
        protected SeriesChartType m_type;
        /// <summary>
        /// Axis editors for X and Y. Each holds a getter that picks its axis from ChartAreas[0] of
        /// whichever chart it is handed, so the same object can work on m_control or on a chart
        /// resolved later from history.
        /// </summary>
        ChartPropertiesAxis m_xaxis;
        ChartPropertiesAxis m_yaxis;
        /// <summary>
        /// Number, date and culture formatting applied to the data labels of every series at once;
        /// its context is this ChartProperties, which it casts back to reach the chart.
        /// </summary>
        DataLabelsFormatting m_dlFormat;
        /// <summary>
        /// Border skin editor, shown in the grid through the Border struct and read from another
        /// instance through BorderInternal during conversion.
        /// </summary>
        ChartPropertiesBorderSkin m_borderSkin;
        /// <summary>
        /// Font wrappers built over TitleFont, LegendFont and DataLabelsFont. Their lambdas route
        /// edits back through those properties, so a font change made in the font editor lands in
        /// History like any other edit.
        /// </summary>
        DashboardFont m_dasboardTitleFont;
        DashboardFont m_dashboardLegendFont;
        DashboardFont m_dashboardDataLabelsFont;

        /// <summary>
        /// Casts the parent to MSChartControl, so any other DashboardControl makes construction
        /// throw InvalidCastException. The nested objects come from virtual factories called after
        /// m_control and m_type are set; a subclass can override a factory to supply its own axis,
        /// border, format or font object, but the override runs before the subclass constructor
        /// body, so it cannot rely on fields that body sets.
        /// </summary>
        public ChartProperties(DashboardControl parent, SeriesChartType type)
            : base(parent)
        {
            this.m_control = ((MSChartControl)parent).chart1;
            this.m_type = type;

            this.m_xaxis = CreateXAxis();
            this.m_yaxis = CreateYAxis();
            this.m_dlFormat = this.CreateDataLabelsFormat();
            this.m_borderSkin = this.CreateBorder();
            this.m_dasboardTitleFont = CreateTitleFont();
            this.m_dashboardLegendFont = CreateLegendFont();
            this.m_dashboardDataLabelsFont = CreateDataLabelsFont();
        }

        [Browsable(false)]
        public SeriesChartType Type
        {
            get { return this.m_type; }
        }

        [Browsable(false)]
        public virtual SeriesChartType DefaultUIType
        {
            get { return this.m_type; }
        }

        /// <summary>
        /// Pushes the flag down to every nested editor so the grid blocks edits on axis, scale,
        /// format, border and font entries as well as on the top-level ones. The axis object
        /// forwards it further to its scale and formatting objects, so one assignment here covers
        /// the whole tree.
        /// </summary>
        public override bool IsReadOnly
        {
            get { return base.IsReadOnly; }
            set
            {
                base.IsReadOnly = value;
                m_xaxis.IsReadOnly = value;
                m_yaxis.IsReadOnly = value;
                m_dlFormat.IsReadOnly = value;
                m_borderSkin.IsReadOnly = value;
                this.m_dasboardTitleFont.IsReadOnly = value;
                this.m_dashboardLegendFont.IsReadOnly = value;
                this.m_dashboardDataLabelsFont.IsReadOnly = value;
            }
        }

        /// <summary>
        /// Loads a layout string produced by GetControlProperties, or by the older format that
        /// holds only the chart's own XML. A null or empty layout leaves the chart and the grid
        /// untouched. Any exception while reading is caught and dropped, so a malformed layout
        /// keeps whatever had already been loaded before the failure, and Refresh still runs so the
        /// grid shows the chart's actual state.
        /// </summary>
        public override void SetControlProperties(string layout)
        {
            if (!string.IsNullOrEmpty(layout))
            {
                try
                {
                    StringReader props = new StringReader(layout);
                    XmlTextReader reader = new XmlTextReader(props);
                    // With no resolver the reader does not fetch external DTDs or entities that a
                    // layout string might reference.
                    reader.XmlResolver = null;
                    // Advance to the first element first (either Control or ChartProperties)
                    do { } while (reader.Read() && reader.NodeType != XmlNodeType.Element);

                    // MS chart control always persists 'Chart' as the root element.
                    // We will also enclose the Chartcontrol's values inside 'ChartProperties'
                    // element so that we can add our custom properties. Doing so should also
                    // allow us to load older chart present in existing dashboards that do not
                    // contain this root element.
                    if (reader.Name == "Chart") // Older serialization mechanism
                    {
                        // Older layouts: the reader is positioned on the Chart element itself, so
                        // the chart serializer reads it directly. No culture, offset or flag
                        // values are read in this branch, so MSChartControl keeps the ones it
                        // already has.
                        m_control.Serializer.Load(reader);
                    }
                    else
                    {
                        // Consumes the wrapper start tag and moves to its first child, which
                        // GetControlProperties always writes as the chart serializer's output.
                        reader.ReadStartElement("ChartProperties");

                        // Deserialize chart control xml included in this root element into a separate reader.
                        StringReader sr = new StringReader(reader.ReadOuterXml());
                        // The chart XML was copied out with ReadOuterXml, which also moves the
                        // main reader past the chart element; loading from a separate reader keeps
                        // the chart serializer from reading on into the custom elements that
                        // follow, and leaves the main reader positioned on the first of them.
                        m_control.Serializer.Load(sr);
                        sr.Close();

                        // Reads the custom elements and then the wrapper's end tag. An unexpected
                        // element makes either call throw; the catch below absorbs that after the
                        // chart itself has already been loaded, so the chart keeps the loaded XML
                        // while later custom values stay as they were.
                        ReadCustomProperties(reader);
                        reader.ReadEndElement();
                    }

                    reader.Close();
                }
                catch (System.Exception) { }

                Refresh();
            }
        }

        /// <summary>
        /// Reads the custom elements in exactly the order WriteCustomProperties writes them;
        /// ReadElementString checks each element name, so a reordered or missing element throws and
        /// stops the load midway, leaving the values before it applied. Cultures are rebuilt from
        /// the names written by CultureInfo.ToString, offsets are parsed with the invariant
        /// culture, and flags use bool.Parse, which accepts the True and False text that
        /// bool.ToString writes. An override that adds elements has to read them in the order its
        /// writer override uses.
        /// </summary>
        protected virtual void ReadCustomProperties(XmlReader reader)
        {
            MSChartControl mscc = (MSChartControl)this.Parent;
            mscc.SetAxisCulture(AxisName.X, new CultureInfo(reader.ReadElementString("XAxisCulture")));
            mscc.SetAxisCulture(AxisName.Y, new CultureInfo(reader.ReadElementString("YAxisCulture")));
            mscc.DataLabelCulture = new CultureInfo(reader.ReadElementString("DataLabelCulture"));
            // Invariant parsing matches the invariant formatting used when writing. Under a
            // culture whose decimal separator is a comma, text such as 0.25 would be read as a
            // different number, or fail, if the current culture were used.
            mscc.SetAxisDateTimeOffset(AxisName.X, double.Parse(reader.ReadElementString("XAxisOffset"), CultureInfo.InvariantCulture));
            mscc.SetAxisDateTimeOffset(AxisName.Y, double.Parse(reader.ReadElementString("YAxisOffset"), CultureInfo.InvariantCulture));
            mscc.DataLabelDateTimeOffset = double.Parse(reader.ReadElementString("DataLabelOffset"), CultureInfo.InvariantCulture);
            mscc.SetAxisUseArenaDateTimeOffset(AxisName.X, bool.Parse(reader.ReadElementString("XAxisUseArenaOffset")));
            mscc.SetAxisUseArenaDateTimeOffset(AxisName.Y, bool.Parse(reader.ReadElementString("YAxisUseArenaOffset")));
            mscc.DataLabelUseArenaDateTimeOffset = bool.Parse(reader.ReadElementString("DataLabelUseArenaOffset"));
        }

        /// <summary>
        /// Builds the layout that SetControlProperties reads back: a ChartProperties element
        /// wrapping the chart serializer's output followed by the custom elements. The chart's
        /// SuppressExceptions flag is turned on before saving and is not reset afterwards. The text
        /// is taken from the StringBuilder after the writer is closed, so the closing tag has
        /// already been flushed into it. The ChartPalette setter also calls this method to snapshot
        /// the whole chart for undo.
        /// </summary>
        public override string GetControlProperties()
        {
            StringBuilder stringBuilder = new StringBuilder();
            this.m_control.SuppressExceptions = true;
            StringWriter stringWriter = new StringWriter(stringBuilder);
            XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);
            xmlTextWriter.WriteStartElement("ChartProperties");
            this.m_control.Serializer.Save(xmlTextWriter);
            WriteCustomProperties(xmlTextWriter);
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.Close();
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes the per-axis and data label culture, date offset and offset flag, which are kept
        /// on MSChartControl rather than in the chart's own XML and so need their own elements. The
        /// order of these nine writes defines the order ReadCustomProperties requires. Example: an
        /// X offset of 0.5 is written as the text 0.5 under every culture because of the invariant
        /// formatting.
        /// </summary>
        protected virtual void WriteCustomProperties(XmlWriter writer)
        {
            MSChartControl mscc = (MSChartControl)this.Parent;
            writer.WriteElementString("XAxisCulture", mscc.GetAxisCulture(AxisName.X).ToString());
            writer.WriteElementString("YAxisCulture", mscc.GetAxisCulture(AxisName.Y).ToString());
            writer.WriteElementString("DataLabelCulture", mscc.DataLabelCulture.ToString());
            writer.WriteElementString("XAxisOffset", mscc.GetAxisDateTimeOffset(AxisName.X).ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("YAxisOffset", mscc.GetAxisDateTimeOffset(AxisName.Y).ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("DataLabelOffset", mscc.DataLabelDateTimeOffset.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("XAxisUseArenaOffset", mscc.GetAxisUseArenaDateTimeOffset(AxisName.X).ToString());
            writer.WriteElementString("YAxisUseArenaOffset", mscc.GetAxisUseArenaDateTimeOffset(AxisName.Y).ToString());
            writer.WriteElementString("DataLabelUseArenaOffset", mscc.DataLabelUseArenaDateTimeOffset.ToString());
        }

        /// <summary>
        /// Recomputes which grid entries are visible from the chart's current state, then refreshes
        /// the nested editors so their own hide flags follow, and calls the base method last.
        /// Example: turning 3D off hides Inclination and Rotation, and setting BackGradientStyle to
        /// None hides BackSecondaryColor, since only a gradient uses a second colour. Every
        /// undoable setter in this file refreshes the properties after it runs, so these flags
        /// track each edit and each undo.
        /// </summary>
        protected override void RefreshProperties()
        {
            if (this.Enable3DStyle)
            {
                PropertyDescriptors["Inclination"].HideFlag = false;
                PropertyDescriptors["Rotation"].HideFlag = false;
            }
            else
            {
                PropertyDescriptors["Inclination"].HideFlag = true;
                PropertyDescriptors["Rotation"].HideFlag = true;
            }

            PropertyDescriptors["BackSecondaryColor"].HideFlag = this.BackGradientStyle == GradientStyle.None;

            // Data label position entries are offered only when this object was created for a
            // Column or Bar chart. Inside that branch the current series type picks which entry to
            // show: the four bar-style types use BarDataLabelsPosition, and the listed point,
            // line, column and area types use DataLabelsPosition. Example: a Column chart whose
            // series were switched to StackedBar shows only BarDataLabelsPosition.
            if (Type == SeriesChartType.Column || Type == SeriesChartType.Bar)
            {
                // A series type not listed below, or the -1 that ChartType reports when
                // GetChartType cannot produce one shared type, matches no case, so both entries
                // keep whatever hide flags they had before.
                switch (this.ChartType)
                {
                    case SeriesChartType.Bar:
                    case SeriesChartType.StackedBar:
                    case SeriesChartType.StackedBar100:
                    case SeriesChartType.RangeBar:
                        this.PropertyDescriptors["DataLabelsPosition"].HideFlag = true;
                        this.PropertyDescriptors["BarDataLabelsPosition"].HideFlag = false;
                        break;
                    case SeriesChartType.Point:
                    case SeriesChartType.Bubble:
                    case SeriesChartType.Line:
                    case SeriesChartType.Spline:
                    case SeriesChartType.StepLine:
                    case SeriesChartType.Column:
                    case SeriesChartType.StackedColumn:
                    case SeriesChartType.StackedColumn100:
                    case SeriesChartType.Area:
                    case SeriesChartType.SplineArea:
                    case SeriesChartType.StackedArea:
                    case SeriesChartType.StackedArea100:
                        this.PropertyDescriptors["DataLabelsPosition"].HideFlag = false;
                        this.PropertyDescriptors["BarDataLabelsPosition"].HideFlag = true;
                        break;
                }
            }
            else
            {
                PropertyDescriptors["DataLabelsPosition"].HideFlag = true;
                PropertyDescriptors["BarDataLabelsPosition"].HideFlag = true;
            }

            // Only the scale and format objects of each axis, the data label format and the border
            // have their own hide rules refreshed here; the axis objects themselves are not
            // refreshed by this method.
            m_xaxis.ScaleInternal.Refresh();
            m_xaxis.FormatInternal.Refresh();
            m_yaxis.ScaleInternal.Refresh();
            m_yaxis.FormatInternal.Refresh();
            m_dlFormat.Refresh();
            m_borderSkin.Refresh();

            base.RefreshProperties();
        }

        /// <summary>
        /// Accepts any ChartProperties, including subclasses for other chart types, because
        /// ConvertFromCore reads only members that ChartProperties defines.
        /// </summary>
        public override bool CanConvertFrom(LayoutControlProperties properties)
        {
            return properties as ChartProperties != null;
        }

        /// <summary>
        /// Copies presentation settings from another chart's properties onto this chart by calling
        /// the Set helpers directly, so nothing is recorded in History and no grid refresh runs
        /// inside this method. The order of some steps matters because certain helpers overwrite
        /// values that others set, as noted below. A source that is not a ChartProperties is
        /// ignored.
        /// </summary>
        protected override void ConvertFromCore(LayoutControlProperties properties)
        {
            ChartProperties chartProperties = properties as ChartProperties;
            if (chartProperties != null)
            {
                // Title
                SetTitle(this.m_control, chartProperties.Title);
                SetTitlePosition(this.m_control, chartProperties.TitlePosition);
                // Fonts are cloned so the two charts do not share one Font instance, which is
                // disposable; a null font is passed through unchanged.
                SetTitleFont(this.m_control, chartProperties.TitleFont != null ? (Font)chartProperties.TitleFont.Clone() : null);
                SetTitleColor(this.m_control, chartProperties.TitleColor);
                SetTitleBackColor(this.m_control, chartProperties.TitleBackColor);

                // Legend
                SetLegendPosition(this.m_control, chartProperties.LegendPosition);
                SetLegendFont(this.m_control, chartProperties.LegendFont != null ? (Font)chartProperties.LegendFont.Clone() : null);
                SetLegendColor(this.m_control, chartProperties.LegendColor);
                SetLegendBackColor(this.m_control, chartProperties.LegendBackColor);
                SetLegendBorder(this.m_control, chartProperties.LegendBorder);
                SetLegendBorderColor(this.m_control, chartProperties.LegendBorderColor);
                SetLegendBorderWidth(this.m_control, chartProperties.LegendBorderWidth);

                // 3D Options
                SetEnable3DStyle(this.m_control, chartProperties.Enable3DStyle);
                SetInclination(this.m_control, chartProperties.Inclination);
                SetRotation(this.m_control, chartProperties.Rotation);

                // X Axis
                m_xaxis.SetAxisTitle(this.m_control, chartProperties.m_xaxis.Title);
                m_xaxis.SetAxisTitleOrientation(this.m_control, chartProperties.m_xaxis.TitleOrientation);
                m_xaxis.SetAxisDisplay(this.m_control, chartProperties.m_xaxis.Display);
                m_xaxis.SetAxisGridLines(this.m_control, chartProperties.m_xaxis.GridLines);
                // SetXAxisLabels sets AxisX.Interval to 1 or 0 depending on the labels, so the
                // source's X interval is copied right after it to end up as the final value.
                SetXAxisLabels(this.m_control, chartProperties.XAxisLabels);

                // Scale
                m_xaxis.ScaleInternal.SetAxisInterval(this.m_control, chartProperties.m_xaxis.ScaleInternal.Interval);

                // Format
                m_xaxis.FormatInternal.SetFormat(this, chartProperties.m_xaxis.FormatInternal.Format);
                // Each formatting value goes through the context-taking setter with this object as
                // context, which writes to the chart and MSChartControl without touching History;
                // this is the same path the formatting objects' undo lambdas use.
                m_xaxis.FormatInternal.SetPrecision(this, chartProperties.m_xaxis.FormatInternal.Precision);
                m_xaxis.FormatInternal.SetDateTimeFormat(this, chartProperties.m_xaxis.FormatInternal.DateTimeFormat);
                m_xaxis.FormatInternal.SetCulture(this, chartProperties.m_xaxis.FormatInternal.Culture);
                m_xaxis.FormatInternal.SetUseSeparator(this, chartProperties.m_xaxis.FormatInternal.UseSeparator);
                m_xaxis.FormatInternal.SetUseArenaDateTimeOffset(this, chartProperties.m_xaxis.FormatInternal.UseArenaDateTimeOffset);
                // The source's offset is read as a date and turned into an OLE Automation date
                // with ToOADate, the double form that MSChartControl stores and that
                // ReadCustomProperties parses.
                m_xaxis.FormatInternal.SetDateTimeOffset(this, chartProperties.m_xaxis.FormatInternal.DateTimeOffset.ToOADate());

                // Y Axis
                m_yaxis.SetAxisTitle(this.m_control, chartProperties.m_yaxis.Title);
                // Copies the Y axis title, orientation and display the same way as for X; Y gets
                // scale limits and a label format in addition.
                m_yaxis.SetAxisTitleOrientation(this.m_control, chartProperties.m_yaxis.TitleOrientation);
                m_yaxis.SetAxisDisplay(this.m_control, chartProperties.m_yaxis.Display);

                // Scale
                m_yaxis.ScaleInternal.SetAxisScale(this.m_control, chartProperties.m_yaxis.ScaleInternal.Scale);
                // The scale mode is copied before the limits: switching to Custom pins the chart's
                // current automatic limits, and the source's explicit Minimum and Maximum then
                // replace them. A source in Auto mode reports NaN for both, which puts them back
                // to automatic. Each limit setter recomputes the interval through RefreshInterval,
                // so the interval is copied after both limits to keep the source's value.
                m_yaxis.ScaleInternal.SetMinimum(this.m_control, chartProperties.m_yaxis.ScaleInternal.Minimum);
                m_yaxis.ScaleInternal.SetMaximum(this.m_control, chartProperties.m_yaxis.ScaleInternal.Maximum);
                m_yaxis.ScaleInternal.SetAxisInterval(this.m_control, chartProperties.m_yaxis.ScaleInternal.Interval);

                m_yaxis.SetAxisGridLines(this.m_control, chartProperties.m_yaxis.GridLines);
                // The Y label format writes LabelStyle.Format, the same field the Y formatting
                // object reads and writes as its data format, so the format settings copied below
                // act on that same value.
                m_yaxis.SetAxisLabelFormat(this.m_control, chartProperties.m_yaxis.LabelFormat);

                // Format
                m_yaxis.FormatInternal.SetFormat(this, chartProperties.m_yaxis.FormatInternal.Format);
                m_yaxis.FormatInternal.SetPrecision(this, chartProperties.m_yaxis.FormatInternal.Precision);
                m_yaxis.FormatInternal.SetDateTimeFormat(this, chartProperties.m_yaxis.FormatInternal.DateTimeFormat);
                m_yaxis.FormatInternal.SetCulture(this, chartProperties.m_yaxis.FormatInternal.Culture);
                m_yaxis.FormatInternal.SetUseSeparator(this, chartProperties.m_yaxis.FormatInternal.UseSeparator);
                m_yaxis.FormatInternal.SetUseArenaDateTimeOffset(this, chartProperties.m_yaxis.FormatInternal.UseArenaDateTimeOffset);
                m_yaxis.FormatInternal.SetDateTimeOffset(this, chartProperties.m_yaxis.FormatInternal.DateTimeOffset.ToOADate());

                // Design
                SetChartAreaBackColor(this.m_control, chartProperties.ChartAreaBackColor);
                // BackColor fills the whole chart control, while ChartAreaBackColor, copied just
                // before, fills only the plot area of ChartAreas[0].
                SetBackColor(this.m_control, chartProperties.BackColor);
                SetBackSecondaryColor(this.m_control, chartProperties.BackSecondaryColor);
                SetBackGradientStyle(this.m_control, chartProperties.BackGradientStyle);

                // Border
                m_borderSkin.SetStyle(this.m_control, chartProperties.BorderInternal.Style);
                // Border skin values are copied through this chart's own border object; its
                // helpers take the chart as a parameter and do not involve History.
                m_borderSkin.SetBackColor(this.m_control, chartProperties.BorderInternal.BackColor);
                m_borderSkin.SetBackSecondaryColor(this.m_control, chartProperties.BorderInternal.BackSecondaryColor);
                m_borderSkin.SetGradientStyle(this.m_control, chartProperties.BorderInternal.GradientStyle);
                m_borderSkin.SetPageColor(this.m_control, chartProperties.BorderInternal.PageColor);

                // Chart Palette
                SetChartPalette(this.m_control, chartProperties.ChartPalette);

                // Data Labels
                this.SetDataLabelsPosition(this.m_control, chartProperties.DataLabelsPosition);
                // Data labels are applied after the palette, since SetChartPalette clears series
                // and point colours but leaves label colours alone. Both position setters write
                // IsValueShownAsLabel on every series and the bar setter runs second, so its
                // result decides whether labels are shown; each also writes its own label-style
                // custom property.
                this.SetBarDataLabelsPosition(this.m_control, chartProperties.BarDataLabelsPosition);
                this.SetDataLabelsFont(this.m_control, chartProperties.DataLabelsFont);
                this.SetDataLabelsColor(this.m_control, chartProperties.DataLabelsColor);
                // The data label format uses the context overloads with this object as context,
                // the same path the format undo lambdas take, so nothing is added to History here
                // either.
                this.m_dlFormat.SetFormat(this, chartProperties.m_dlFormat.Format);
                this.m_dlFormat.SetPrecision(this, chartProperties.m_dlFormat.Precision);
                this.m_dlFormat.SetDateTimeFormat(this, chartProperties.m_dlFormat.DateTimeFormat);
                this.m_dlFormat.SetCulture(this, chartProperties.m_dlFormat.Culture);
                this.m_dlFormat.SetUseSeparator(this, chartProperties.m_dlFormat.UseSeparator);
                this.m_dlFormat.SetUseArenaDateTimeOffset(this, chartProperties.m_dlFormat.UseArenaDateTimeOffset);
                this.m_dlFormat.SetDateTimeOffset(this, chartProperties.m_dlFormat.DateTimeOffset.ToOADate());
            }
        }

        #region Category: Basic

        [Category("CatBasic")]
        [EditorAttribute(typeof(ExpressionAssistantTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual Expressions ExpressionAssistant
        {
            // Read-only; the grid shows the parent's Expressions through
            // ExpressionAssistantTypeEditor named in the attribute.
            get { return Parent.Expressions; }
        }

        [Category("CatBasic")]
        [EditorAttribute(typeof(ChartTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(SeriesChartTypeEnumConverter))]
        [TypeConverterResourceAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.SeriesChartTypeEnumValues", typeof(ChartProperties))]
        public virtual SeriesChartType ChartType
        {
            // Reports the type shared by every series, or the -1 value from GetChartType when no
            // single type can be found.
            get { return GetChartType(this.m_control.Series); }
            set
            {
                // The undo keeps each series' own type instead of one value, so a chart with mixed
                // types gets them back. Example: series at [Line, Column] set to Bar undo to
                // [Line, Column], while the combined getter would only have reported -1.
                List<SeriesChartType> oldVal = this.m_control.Series.Transform(series => series.ChartType).ToList();
                // Every undoable setter in this file follows this shape: capture the old value and
                // the root path now, then let the do and undo lambdas resolve the MSChartControl
                // from that path when they run instead of using m_control, apply the change to its
                // chart, and refresh that control's grid properties so hide flags follow.
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetChartType(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                 {
                     MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                     SetChartTypes(msc.chart1, oldVal);
                     msc.Properties.Refresh();
                     return true;
                 });
            }
        }

        /// <summary>
        /// Relies on the Equal extension to return the value all series share; when it throws
        /// InvalidOperationException the method returns -1 cast to SeriesChartType, which is not a
        /// named member of the enum and so matches no case in RefreshProperties' switch.
        /// </summary>
        protected SeriesChartType GetChartType(SeriesCollection col)
        {
            try
            {
                return col.Equal(series => series.ChartType);
            }
            catch (InvalidOperationException)
            {
                return (SeriesChartType)(-1);   // No valid series yet
            }
        }

        /// <summary>
        /// Applies one type to every series; a chart with no series is left as it is.
        /// </summary>
        protected void SetChartType(Chart chart, SeriesChartType type)
        {
            foreach (Series series in chart.Series)
            {
                series.ChartType = type;
            }
        }

        /// <summary>
        /// Assigns types by position in series order, so the list needs at least one entry per
        /// series, which the snapshot taken by the ChartType setter provides; a shorter list makes
        /// the indexer throw ArgumentOutOfRangeException partway through, after earlier series have
        /// already changed.
        /// </summary>
        protected void SetChartTypes(Chart chart, List<SeriesChartType> types)
        {
            int index = 0;
            foreach (Series series in chart.Series)
            {
                series.ChartType = types[index++];
            }
        }

        #endregion // Category: Basic

        #region Category: Title
        [Category("CatTitle")]
        public string Title
        {
            // Every title getter and Set helper calls ChartExtension.ValidateTitle before indexing
            // Titles[0], so all title members read and write the chart's first title.
            get
            {
                ChartExtension.ValidateTitle(this.m_control);
                return this.m_control.Titles[0].Text;
            }
            set
            {
                string oldVal = this.Title;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetTitle(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetTitle(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        /// <summary>
        /// Used by the Title setter's lambdas and by ConvertFromCore; it takes the chart as a
        /// parameter so the same helper serves m_control and a chart resolved from history.
        /// </summary>
        protected void SetTitle(Chart chart, string value)
        {
            ChartExtension.ValidateTitle(chart);
            chart.Titles[0].Text = value;
        }

        [Category("CatTitle")]
        public ElementPosition TitlePosition
        {
            get { return this.GetTitlePosition(this.m_control); }
            set
            {
                ElementPosition oldVal = this.TitlePosition;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetTitlePosition(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetTitlePosition(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        /// <summary>
        /// A hidden title reports None whatever its docking is; a visible one maps its docking and
        /// ContentAlignment through the matching GetElementPosition overload. Example: a visible
        /// title docked Top with MiddleRight alignment reports TopFar.
        /// </summary>
        protected ElementPosition GetTitlePosition(Chart chart)
        {
            ChartExtension.ValidateTitle(chart);
            Title title = chart.Titles[0];
            if (title.Visible)
            {
                return GetElementPosition(title.Docking, title.Alignment);
            }
            else
            {
                return ElementPosition.None;
            }
        }

        /// <summary>
        /// Visibility comes from the return value of GetDockingAlignment: None, or any value
        /// outside the named positions, hides the title and parks it at Top with MiddleCenter,
        /// while every named position shows it. Example: LeftNear gives Docking.Left with
        /// MiddleRight alignment, which GetTitlePosition reads back as LeftNear.
        /// </summary>
        protected void SetTitlePosition(Chart chart, ElementPosition value)
        {
            ChartExtension.ValidateTitle(chart);
            Title title = chart.Titles[0];
            Docking docking;
            ContentAlignment alignment;
            title.Visible = GetDockingAlignment(value, out docking, out alignment);
            title.Docking = docking;
            title.Alignment = alignment;
        }

        [Category("CatTitle")]
        [Editor(typeof(ELDENIA.Arena.UI.Visualization.Design.DashboardFontEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(DashboardFontTypeConverter))]
        public virtual PGWStruct TitleDashboardFont
        {
            // The grid shows a struct view of the font wrapper; assignments to this property are
            // discarded, and edits reach TitleFont through the wrapper's getter and setter
            // lambdas.
            get { return this.m_dasboardTitleFont.ToStruct(); }
            set { return; }
        }

        public DashboardFont GetTitleDashboardFont()
        {
            return this.m_dasboardTitleFont;
        }

        /// <summary>
        /// The lambdas go through the TitleFont property rather than the chart, so a font chosen in
        /// the font editor is recorded in History; the string is handed through to DashboardFont
        /// along with them.
        /// </summary>
        protected DashboardFont CreateTitleFont()
        {
            return new DashboardFont(() => { return this.TitleFont; },
                                     (font) => { this.TitleFont = font; },
                                     "the control title");
        }

        /// <summary>
        /// Hidden from the grid, which shows TitleDashboardFont instead; ConvertFromCore and the
        /// font wrapper use this property directly.
        /// </summary>
        [Browsable(false)]
        public Font TitleFont
        {
            get
            {
                ChartExtension.ValidateTitle(this.m_control);
                return this.m_control.Titles[0].Font;
            }
            set
            {
                Font oldVal = this.TitleFont;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetTitleFont(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetTitleFont(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetTitleFont(Chart chart, Font value)
        {
            ChartExtension.ValidateTitle(chart);
            chart.Titles[0].Font = value;
        }

        [Category("CatTitle")]
        public Color TitleColor
        {
            get
            {
                ChartExtension.ValidateTitle(this.m_control);
                return this.m_control.Titles[0].ForeColor;
            }
            set
            {
                Color oldVal = this.TitleColor;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetTitleColor(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetTitleColor(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetTitleColor(Chart chart, Color value)
        {
            ChartExtension.ValidateTitle(chart);
            chart.Titles[0].ForeColor = value;
        }

        [Category("CatTitle")]
        public Color TitleBackColor
        {
            get
            {
                ChartExtension.ValidateTitle(this.m_control);
                return this.m_control.Titles[0].BackColor;
            }
            set
            {
                Color oldVal = this.TitleBackColor;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetTitleBackColor(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetTitleBackColor(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetTitleBackColor(Chart chart, Color value)
        {
            ChartExtension.ValidateTitle(chart);
            chart.Titles[0].BackColor = value;
        }

        #endregion // Category: Title

        #region Category: Legend
        [Category("CatLegend")]
        public virtual ElementPosition LegendPosition
        {
            // Reads the first legend's placement through GetLegendPosition, which reports None for
            // a disabled legend.
            get { return this.GetLegendPosition(this.m_control); }
            set
            {
                ElementPosition oldVal = this.LegendPosition;
                // Records whether the chart had any legend when the change was made. On undo, a
                // chart that had none gets its Legends collection cleared instead of receiving the
                // old position.
                bool existed = this.m_control.Legends.Count > 0;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetLegendPosition(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    if (existed)
                        SetLegendPosition(msc.chart1, oldVal);
                    else
                        msc.chart1.Legends.Clear();
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        /// <summary>
        /// Maps a title's docking and ContentAlignment to a position, ignoring the vertical part of
        /// the alignment. For Top and Bottom, left-aligned means Near and right-aligned Far. For
        /// Left docking the mapping is mirrored, left-aligned giving LeftFar and right-aligned
        /// LeftNear, while Right docking maps left to RightNear; this matches what the
        /// ContentAlignment GetDockingAlignment writes, so positions round-trip. Example:
        /// Docking.Left with BottomRight returns LeftNear. Any other docking, or an alignment
        /// outside the nine cases, returns None.
        /// </summary>
        protected ElementPosition GetElementPosition(Docking docking, ContentAlignment alignment)
        {
            switch (docking)
            {
                case Docking.Top:
                    switch (alignment)
                    {
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.BottomLeft:
                            return ElementPosition.TopNear;
                        case ContentAlignment.TopCenter:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.BottomCenter:
                            return ElementPosition.TopCenter;
                        case ContentAlignment.TopRight:
                        case ContentAlignment.MiddleRight:
                        case ContentAlignment.BottomRight:
                            return ElementPosition.TopFar;
                    }
                    break;

                case Docking.Left:
                    switch (alignment)
                    {
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.BottomLeft:
                            return ElementPosition.LeftFar;
                        case ContentAlignment.TopCenter:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.BottomCenter:
                            return ElementPosition.LeftCenter;
                        case ContentAlignment.TopRight:
                        case ContentAlignment.MiddleRight:
                        case ContentAlignment.BottomRight:
                            return ElementPosition.LeftNear;
                    }
                    break;

                case Docking.Right:
                    switch (alignment)
                    {
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.BottomLeft:
                            return ElementPosition.RightNear;
                        case ContentAlignment.TopCenter:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.BottomCenter:
                            return ElementPosition.RightCenter;
                        case ContentAlignment.TopRight:
                        case ContentAlignment.MiddleRight:
                        case ContentAlignment.BottomRight:
                            return ElementPosition.RightFar;
                    }
                    break;

                case Docking.Bottom:
                    switch (alignment)
                    {
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.BottomLeft:
                            return ElementPosition.BottomNear;
                        case ContentAlignment.TopCenter:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.BottomCenter:
                            return ElementPosition.BottomCenter;
                        case ContentAlignment.TopRight:
                        case ContentAlignment.MiddleRight:
                        case ContentAlignment.BottomRight:
                            return ElementPosition.BottomFar;
                    }
                    break;
            }
            return ElementPosition.None;
        }

        /// <summary>
        /// Legend version: Near, Center and Far map straight onto the Near, Center and Far position
        /// for each docking side, with no mirroring for Left. Example: Docking.Left with Near
        /// returns LeftNear. A docking or alignment outside these cases returns None.
        /// </summary>
        protected ElementPosition GetElementPosition(Docking docking, StringAlignment alignment)
        {
            switch (docking)
            {
                case Docking.Top:
                    switch (alignment)
                    {
                        case StringAlignment.Near:
                            return ElementPosition.TopNear;
                        case StringAlignment.Center:
                            return ElementPosition.TopCenter;
                        case StringAlignment.Far:
                            return ElementPosition.TopFar;
                    }
                    break;

                case Docking.Left:
                    switch (alignment)
                    {
                        case StringAlignment.Near:
                            return ElementPosition.LeftNear;
                        case StringAlignment.Center:
                            return ElementPosition.LeftCenter;
                        case StringAlignment.Far:
                            return ElementPosition.LeftFar;
                    }
                    break;

                case Docking.Right:
                    switch (alignment)
                    {
                        case StringAlignment.Near:
                            return ElementPosition.RightNear;
                        case StringAlignment.Center:
                            return ElementPosition.RightCenter;
                        case StringAlignment.Far:
                            return ElementPosition.RightFar;
                    }
                    break;

                case Docking.Bottom:
                    switch (alignment)
                    {
                        case StringAlignment.Near:
                            return ElementPosition.BottomNear;
                        case StringAlignment.Center:
                            return ElementPosition.BottomCenter;
                        case StringAlignment.Far:
                            return ElementPosition.BottomFar;
                    }
                    break;
            }
            return ElementPosition.None;
        }

        /// <summary>
        /// Inverse of the ContentAlignment GetElementPosition. It always assigns both out values
        /// and uses Middle alignments only. It returns false for None or any unnamed position,
        /// writing Top and MiddleCenter as placeholders. LeftNear and LeftFar swap MiddleRight and
        /// MiddleLeft so that reading the result back gives the same position; Right docking needs
        /// no swap.
        /// </summary>
        protected bool GetDockingAlignment(ElementPosition position, out Docking docking, out ContentAlignment alignment)
        {
            switch (position)
            {
                case ElementPosition.TopNear:
                    docking = Docking.Top;
                    alignment = ContentAlignment.MiddleLeft;
                    break;
                case ElementPosition.TopCenter:
                    docking = Docking.Top;
                    alignment = ContentAlignment.MiddleCenter;
                    break;
                case ElementPosition.TopFar:
                    docking = Docking.Top;
                    alignment = ContentAlignment.MiddleRight;
                    break;
                case ElementPosition.RightNear:
                    docking = Docking.Right;
                    alignment = ContentAlignment.MiddleLeft;
                    break;
                case ElementPosition.RightCenter:
                    docking = Docking.Right;
                    alignment = ContentAlignment.MiddleCenter;
                    break;
                case ElementPosition.RightFar:
                    docking = Docking.Right;
                    alignment = ContentAlignment.MiddleRight;
                    break;
                case ElementPosition.LeftNear:
                    docking = Docking.Left;
                    alignment = ContentAlignment.MiddleRight;
                    break;
                case ElementPosition.LeftCenter:
                    docking = Docking.Left;
                    alignment = ContentAlignment.MiddleCenter;
                    break;
                case ElementPosition.LeftFar:
                    docking = Docking.Left;
                    alignment = ContentAlignment.MiddleLeft;
                    break;
                case ElementPosition.BottomNear:
                    docking = Docking.Bottom;
                    alignment = ContentAlignment.MiddleLeft;
                    break;
                case ElementPosition.BottomCenter:
                    docking = Docking.Bottom;
                    alignment = ContentAlignment.MiddleCenter;
                    break;
                case ElementPosition.BottomFar:
                    docking = Docking.Bottom;
                    alignment = ContentAlignment.MiddleRight;
                    break;
                default:
                    docking = Docking.Top;
                    alignment = ContentAlignment.MiddleCenter;
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Legend version: every named position maps its side to Docking and its Near, Center or
        /// Far to the matching StringAlignment, so the StringAlignment GetElementPosition reads it
        /// back unchanged. None or an unnamed position returns false with Right and Near as
        /// placeholders.
        /// </summary>
        protected bool GetDockingAlignment(ElementPosition position, out Docking docking, out StringAlignment alignment)
        {
            switch (position)
            {
                case ElementPosition.TopNear:
                    docking = Docking.Top;
                    alignment = StringAlignment.Near;
                    break;
                case ElementPosition.TopCenter:
                    docking = Docking.Top;
                    alignment = StringAlignment.Center;
                    break;
                case ElementPosition.TopFar:
                    docking = Docking.Top;
                    alignment = StringAlignment.Far;
                    break;
                case ElementPosition.RightNear:
                    docking = Docking.Right;
                    alignment = StringAlignment.Near;
                    break;
                case ElementPosition.RightCenter:
                    docking = Docking.Right;
                    alignment = StringAlignment.Center;
                    break;
                case ElementPosition.RightFar:
                    docking = Docking.Right;
                    alignment = StringAlignment.Far;
                    break;
                case ElementPosition.LeftNear:
                    docking = Docking.Left;
                    alignment = StringAlignment.Near;
                    break;
                case ElementPosition.LeftCenter:
                    docking = Docking.Left;
                    alignment = StringAlignment.Center;
                    break;
                case ElementPosition.LeftFar:
                    docking = Docking.Left;
                    alignment = StringAlignment.Far;
                    break;
                case ElementPosition.BottomNear:
                    docking = Docking.Bottom;
                    alignment = StringAlignment.Near;
                    break;
                case ElementPosition.BottomCenter:
                    docking = Docking.Bottom;
                    alignment = StringAlignment.Center;
                    break;
                case ElementPosition.BottomFar:
                    docking = Docking.Bottom;
                    alignment = StringAlignment.Far;
                    break;
                default:
                    docking = Docking.Right;
                    alignment = StringAlignment.Near;
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reports None for a disabled legend whatever its docking is, otherwise maps docking and
        /// StringAlignment to a position. ValidateLegend runs before Legends[0] is indexed, as in
        /// every legend member.
        /// </summary>
        protected ElementPosition GetLegendPosition(Chart chart)
        {
            ChartExtension.ValidateLegend(chart);
            Legend legend = chart.Legends[0];
            if (legend.Enabled)
            {
                return GetElementPosition(legend.Docking, legend.Alignment);
            }
            else
            {
                return ElementPosition.None;
            }
        }

        /// <summary>
        /// The legend is enabled exactly when the position is a named one; None disables it and
        /// parks it at Right, Near. Example: BottomCenter gives Docking.Bottom and
        /// StringAlignment.Center with the legend enabled.
        /// </summary>
        protected void SetLegendPosition(Chart chart, ElementPosition value)
        {
            ChartExtension.ValidateLegend(chart);
            Legend legend = chart.Legends[0];
            Docking docking;
            StringAlignment alignment;
            legend.Enabled = GetDockingAlignment(value, out docking, out alignment);
            legend.Docking = docking;
            legend.Alignment = alignment;
        }

        [Category("CatLegend")]
        [Editor(typeof(ELDENIA.Arena.UI.Visualization.Design.DashboardFontEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(DashboardFontTypeConverter))]
        public virtual PGWStruct LegendDashboardFont
        {
            // Struct view of the legend font wrapper; assignments are discarded, and edits travel
            // through the wrapper to LegendFont, which records them in History.
            get { return this.m_dashboardLegendFont.ToStruct(); }
            set { return; }
        }

        public DashboardFont GetLegendDashboardFont()
        {
            return this.m_dashboardLegendFont;
        }

        /// <summary>
        /// Virtual so a subclass can supply a different wrapper; the default routes through
        /// LegendFont, keeping edits undoable.
        /// </summary>
        protected virtual DashboardFont CreateLegendFont()
        {
            return new DashboardFont(() => { return this.LegendFont; },
            (font) => { this.LegendFont = font; },
            "the legend");
        }

        /// <summary>
        /// Hidden from the grid, which shows LegendDashboardFont instead; ConvertFromCore copies a
        /// clone of the source's value through SetLegendFont.
        /// </summary>
        [Browsable(false)]
        public Font LegendFont
        {
            get
            {
                ChartExtension.ValidateLegend(this.m_control);
                return this.m_control.Legends[0].Font;
            }
            set
            {
                Font oldVal = this.LegendFont;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetLegendFont(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetLegendFont(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetLegendFont(Chart chart, Font value)
        {
            ChartExtension.ValidateLegend(chart);
            chart.Legends[0].Font = value;
        }

        [Category("CatLegend")]
        public virtual Color LegendColor
        {
            get
            {
                ChartExtension.ValidateLegend(this.m_control);
                return this.m_control.Legends[0].ForeColor;
            }
            set
            {
                Color oldVal = this.LegendColor;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetLegendColor(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetLegendColor(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetLegendColor(Chart chart, Color value)
        {
            ChartExtension.ValidateLegend(chart);
            chart.Legends[0].ForeColor = value;
        }

        [Category("CatLegend")]
        public virtual Color LegendBackColor
        {
            get
            {
                ChartExtension.ValidateLegend(this.m_control);
                return this.m_control.Legends[0].BackColor;
            }
            set
            {
                Color oldVal = this.LegendBackColor;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetLegendBackColor(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetLegendBackColor(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetLegendBackColor(Chart chart, Color value)
        {
            ChartExtension.ValidateLegend(chart);
            chart.Legends[0].BackColor = value;
        }

        /// <summary>
        /// The enum converter shows localized names for the dash style used as the legend border.
        /// </summary>
        [Category("CatLegend")]
        [TypeConverter(typeof(CustomEnumConverter))]
        [TypeConverterResourceAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.ChartDashStyleEnumValues", typeof(ChartProperties))]
        public virtual ChartDashStyle LegendBorder
        {
            get
            {
                ChartExtension.ValidateLegend(this.m_control);
                return this.m_control.Legends[0].BorderDashStyle;
            }
            set
            {
                ChartDashStyle oldVal = this.LegendBorder;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetLegendBorder(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetLegendBorder(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetLegendBorder(Chart chart, ChartDashStyle value)
        {
            ChartExtension.ValidateLegend(chart);
            chart.Legends[0].BorderDashStyle = value;
        }

        [Category("CatLegend")]
        public virtual Color LegendBorderColor
        {
            get
            {
                ChartExtension.ValidateLegend(this.m_control);
                return this.m_control.Legends[0].BorderColor;
            }
            set
            {
                Color oldVal = this.LegendBorderColor;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetLegendBorderColor(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetLegendBorderColor(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetLegendBorderColor(Chart chart, Color value)
        {
            ChartExtension.ValidateLegend(chart);
            chart.Legends[0].BorderColor = value;
        }

        /// <summary>
        /// Border width of the first legend in pixels, as the chart stores it; the value goes
        /// through History without range checks here.
        /// </summary>
        [Category("CatLegend")]
        public virtual int LegendBorderWidth
        {
            get
            {
                ChartExtension.ValidateLegend(this.m_control);
                return this.m_control.Legends[0].BorderWidth;
            }
            set
            {
                int oldVal = this.LegendBorderWidth;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetLegendBorderWidth(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetLegendBorderWidth(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetLegendBorderWidth(Chart chart, int value)
        {
            ChartExtension.ValidateLegend(chart);
            chart.Legends[0].BorderWidth = value;
        }
        #endregion // Category: Legend

        #region Category: 3DOptions

        /// <summary>
        /// Reads and writes Area3DStyle of ChartAreas[0]. Because the lambdas refresh the grid,
        /// toggling this shows or hides Inclination and Rotation right away through
        /// RefreshProperties.
        /// </summary>
        [Category("Cat3DOptions")]
        public bool Enable3DStyle
        {
            get { return this.m_control.ChartAreas[0].Area3DStyle.Enable3D; }
            set
            {
                bool oldVal = this.Enable3DStyle;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetEnable3DStyle(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetEnable3DStyle(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetEnable3DStyle(Chart chart, bool value)
        {
            chart.ChartAreas[0].Area3DStyle.Enable3D = value;
        }

        /// <summary>
        /// The trackbar is limited to -90 through 90. A direct assignment passes the current value
        /// as the undo value, so one assignment is one undo step.
        /// </summary>
        [Category("Cat3DOptions")]
        [TrackbarEditorProperties(-90, 90)]
        [Editor(typeof(TrackbarEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public int Inclination // Tilt
        {
            get { return this.m_control.ChartAreas[0].Area3DStyle.Inclination; }
            set
            {
                ActionInclination(value, this.Inclination);
            }
        }

        protected void SetInclination(Chart chart, int value)
        {
            chart.ChartAreas[0].Area3DStyle.Inclination = value;
        }

        /// <summary>
        /// Takes the old value as a parameter instead of reading it, because during a trackbar drag
        /// the chart already holds preview values; the commit path passes the value from before the
        /// drag so undo returns there.
        /// </summary>
        protected void ActionInclination(int value, int oldVal)
        {
            ActionHistoryPath path = this.GetRootPath();
            this.History.DoAction(s =>
            {
                MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                SetInclination(msc.chart1, value);
                msc.Properties.Refresh();
                return true;
            }, s =>
            {
                MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                SetInclination(msc.chart1, oldVal);
                msc.Properties.Refresh();
                return true;
            });
        }

        /// <summary>
        /// The trackbar is limited to -180 through 180; like Inclination, a direct assignment is
        /// recorded through ActionRotation with the current value as undo.
        /// </summary>
        [Category("Cat3DOptions")]
        [TrackbarEditorProperties(-180, 180)]
        [Editor(typeof(TrackbarEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public int Rotation // Slant
        {
            get { return this.m_control.ChartAreas[0].Area3DStyle.Rotation; }
            set
            {
                ActionRotation(value, this.Rotation);
            }
        }

        protected void SetRotation(Chart chart, int value)
        {
            chart.ChartAreas[0].Area3DStyle.Rotation = value;
        }

        protected void ActionRotation(int value, int oldVal)
        {
            ActionHistoryPath path = this.GetRootPath();
            this.History.DoAction(s =>
            {
                MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                SetRotation(msc.chart1, value);
                msc.Properties.Refresh();
                return true;
            }, s =>
            {
                MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                SetRotation(msc.chart1, oldVal);
                msc.Properties.Refresh();
                return true;
            });
        }

        /// <summary>
        /// Dispatches on the edited property's name. Preview writes straight to m_control for live
        /// feedback with no history and no grid refresh; Commit records one undoable action from
        /// the original value to the final one and raises OnPropertyChanged. Example: dragging
        /// Inclination from 10 through 20 to 30 previews 20 and 30, then commits 30 with 10 as the
        /// undo value. Other property names and change types are ignored.
        /// </summary>
        void ITrackbarEditorFeedback.TrackbarEditorValueChanged(ITypeDescriptorContext context, object value, object originalValue, TrackbarEditorFeedbackValueChangeType changeType)
        {
            switch (context.PropertyDescriptor.Name)
            {
                case "Inclination":
                    switch (changeType)
                    {
                        case TrackbarEditorFeedbackValueChangeType.Commit:
                            ActionInclination((int)value, (int)originalValue);
                            OnPropertyChanged();
                            break;
                        case TrackbarEditorFeedbackValueChangeType.Preview:
                            SetInclination(this.m_control, (int)value);
                            break;
                    }
                    break;
                case "Rotation":
                    switch (changeType)
                    {
                        case TrackbarEditorFeedbackValueChangeType.Commit:
                            ActionRotation((int)value, (int)originalValue);
                            OnPropertyChanged();
                            break;
                        case TrackbarEditorFeedbackValueChangeType.Preview:
                            SetRotation(this.m_control, (int)value);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Hidden from the grid but still undoable through ActionClustered; it reads and writes
        /// Area3DStyle.IsClustered of ChartAreas[0].
        /// </summary>
        [Category("Cat3DOptions")]
        [Browsable(false)]
        public bool Clustered
        {
            get { return this.m_control.ChartAreas[0].Area3DStyle.IsClustered; }
            set
            {
                ActionClustered(value, this.Clustered);
            }
        }

        protected void SetClustered(Chart chart, bool value)
        {
            chart.ChartAreas[0].Area3DStyle.IsClustered = value;
        }

        protected void ActionClustered(bool value, bool oldVal)
        {
            ActionHistoryPath path = this.GetRootPath();
            this.History.DoAction(s =>
            {
                MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                SetClustered(msc.chart1, value);
                msc.Properties.Refresh();
                return true;
            }, s =>
            {
                MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                SetClustered(msc.chart1, oldVal);
                msc.Properties.Refresh();
                return true;
            });
        }
        #endregion // Category: 3DOptions

        #region Category: Axes
        /// <summary>
        /// Labels live on the points of the first series; setting and undoing both go through
        /// SetXAxisLabels, which also changes the X axis interval.
        /// </summary>
        [Category("CatAxes")]
        [TypeConverter(typeof(ListConverter))]
        public virtual string[] XAxisLabels
        {
            get { return GetXAxisLabels(); }
            set
            {
                string[] oldVal = XAxisLabels;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetXAxisLabels(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetXAxisLabels(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        /// <summary>
        /// One label per point of the first series, in point order; a chart with no series yields
        /// an empty array, so the grid always gets an array.
        /// </summary>
        protected string[] GetXAxisLabels()
        {
            if (this.m_control.Series.Count > 0)
            {
                return this.m_control.Series[0].Points.Transform(point => point.AxisLabel).ToArray();
            }
            return new string[] { };
        }

        /// <summary>
        /// Does nothing when the chart has no series. An interval of 1 puts a label slot at every
        /// point so each custom label can be shown; when no label has text the interval returns to
        /// 0, the chart's automatic setting. Example: [Q1, null, Q3] sets 1, while [null, null] or
        /// an empty array sets 0. AllValuesSet then writes the values onto the first series' points
        /// as axis labels.
        /// </summary>
        protected void SetXAxisLabels(Chart chart, string[] value)
        {
            if (this.m_control.Series.Count > 0)
            {
                if (value != null && value.Length > 0 && !value.All(item => string.IsNullOrEmpty(item)))
                {
                    this.m_control.ChartAreas[0].AxisX.Interval = 1;
                }
                else
                {
                    this.m_control.ChartAreas[0].AxisX.Interval = 0;
                }
                this.m_control.Series[0].Points.AllValuesSet(value, (point, val) => point.AxisLabel = val);
            }
        }
        #endregion // Category: Axes

        #region Category: Design
        [Category("CatDesign")]
        public Color ChartAreaBackColor
        {
            get { return this.m_control.ChartAreas[0].BackColor; }
            set
            {
                Color oldVal = this.m_control.ChartAreas[0].BackColor;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetChartAreaBackColor(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetChartAreaBackColor(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetChartAreaBackColor(Chart chart, Color value)
        {
            chart.ChartAreas[0].BackColor = value;
        }

        /// <summary>
        /// BackColor, BackSecondaryColor and BackGradientStyle apply to the whole chart control,
        /// not the plot area.
        /// </summary>
        [Category("CatDesign")]
        public Color BackColor
        {
            get { return this.m_control.BackColor; }
            set
            {
                Color oldVal = this.m_control.BackColor;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetBackColor(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetBackColor(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetBackColor(Chart chart, Color value)
        {
            chart.BackColor = value;
        }

        /// <summary>
        /// Shown in the grid only when BackGradientStyle is not None, since RefreshProperties hides
        /// it otherwise.
        /// </summary>
        [Category("CatDesign")]
        public Color BackSecondaryColor
        {
            get { return this.m_control.BackSecondaryColor; }
            set
            {
                Color oldVal = this.m_control.BackSecondaryColor;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetBackSecondaryColor(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetBackSecondaryColor(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetBackSecondaryColor(Chart chart, Color value)
        {
            chart.BackSecondaryColor = value;
        }

        /// <summary>
        /// Changing the gradient style also changes whether BackSecondaryColor is visible, because
        /// the lambdas refresh the grid after applying it.
        /// </summary>
        [Category("CatDesign")]
        [Editor(typeof(GradientEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(CustomEnumConverter))]
        [TypeConverterResourceAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.GradientStyleEnumValues", typeof(ChartProperties))]
        public GradientStyle BackGradientStyle
        {
            get { return this.m_control.BackGradientStyle; }
            set
            {
                GradientStyle oldVal = this.m_control.BackGradientStyle;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetBackGradientStyle(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetBackGradientStyle(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        protected void SetBackGradientStyle(Chart chart, GradientStyle value)
        {
            chart.BackGradientStyle = value;
        }
        #endregion // Category: Design

        #region Category: Border
        /// <summary>
        /// Grid object for the chart's border skin. It reads from the parent's m_control and
        /// records changes in the parent's History with the same do and undo pattern as the parent;
        /// its internal Set helpers take the chart as a parameter and are also called by
        /// ConvertFromCore.
        /// </summary>
        [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.ChartPropertiesBorderSkin")]
        [TypeConverter(typeof(PropertiesTypeConverter))]
        public class ChartPropertiesBorderSkin : PGWBase
        {
            private ChartProperties m_parent;

            public ChartPropertiesBorderSkin(ChartProperties parent)
                : base(null)
            {
                this.m_parent = parent;
                // Runs the hide rules once so the grid shows the right entries for the chart's
                // initial skin style before any edit.
                this.RefreshProperties();
            }

            public override string ToString()
            {
                return "(Border)";
            }

            /// <summary>
            /// Picks visible entries from the skin style. None hides all four colour entries;
            /// Emboss, Raised and Sunken show only PageColor; every other style shows all four,
            /// with BackSecondaryColor hidden while GradientStyle is None. Example: FrameThin1 with
            /// a gradient shows BackColor, BackSecondaryColor, GradientStyle and PageColor.
            /// </summary>
            protected override void RefreshProperties()
            {
                switch (this.Style)
                {
                    case BorderSkinStyle.None:
                        this.PropertyDescriptors["BackColor"].HideFlag = true;
                        this.PropertyDescriptors["BackSecondaryColor"].HideFlag = true;
                        this.PropertyDescriptors["GradientStyle"].HideFlag = true;
                        this.PropertyDescriptors["PageColor"].HideFlag = true;
                        break;

                    case BorderSkinStyle.Emboss:
                    case BorderSkinStyle.Raised:
                    case BorderSkinStyle.Sunken:
                        this.PropertyDescriptors["BackColor"].HideFlag = true;
                        this.PropertyDescriptors["BackSecondaryColor"].HideFlag = true;
                        this.PropertyDescriptors["GradientStyle"].HideFlag = true;
                        this.PropertyDescriptors["PageColor"].HideFlag = false;
                        break;

                    default:
                        this.PropertyDescriptors["BackColor"].HideFlag = false;
                        this.PropertyDescriptors["BackSecondaryColor"].HideFlag = this.GradientStyle == GradientStyle.None;
                        this.PropertyDescriptors["GradientStyle"].HideFlag = false;
                        this.PropertyDescriptors["PageColor"].HideFlag = false;
                        break;
                }
                base.RefreshProperties();
            }

            [TypeConverter(typeof(CustomEnumConverter))]
            [TypeConverterResourceAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.BorderSkinStyleEnumValues", typeof(ChartProperties.ChartPropertiesBorderSkin))]
            public BorderSkinStyle Style
            {
                // Changing the style through the grid refreshes the parent's properties, which in
                // turn refreshes this object's hide rules.
                get { return this.m_parent.m_control.BorderSkin.SkinStyle; }
                set
                {
                    BorderSkinStyle oldVal = this.m_parent.m_control.BorderSkin.SkinStyle;
                    ActionHistoryPath path = this.m_parent.GetRootPath();
                    this.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetStyle(msc.chart1, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetStyle(msc.chart1, oldVal);
                        msc.Properties.Refresh();
                        return true;
                    });
                }
            }

            internal void SetStyle(Chart chart, BorderSkinStyle value)
            {
                chart.BorderSkin.SkinStyle = value;
            }

            public Color BackColor
            {
                get { return this.m_parent.m_control.BorderSkin.BackColor; }
                set
                {
                    Color oldVal = this.m_parent.m_control.BorderSkin.BackColor;
                    ActionHistoryPath path = this.m_parent.GetRootPath();
                    this.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetBackColor(msc.chart1, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetBackColor(msc.chart1, oldVal);
                        msc.Properties.Refresh();
                        return true;
                    });
                }
            }

            internal void SetBackColor(Chart chart, Color value)
            {
                chart.BorderSkin.BackColor = value;
            }

            public Color BackSecondaryColor
            {
                get { return this.m_parent.m_control.BorderSkin.BackSecondaryColor; }
                set
                {
                    Color oldVal = this.BackSecondaryColor;
                    ActionHistoryPath path = this.m_parent.GetRootPath();
                    this.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetBackSecondaryColor(msc.chart1, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetBackSecondaryColor(msc.chart1, oldVal);
                        msc.Properties.Refresh();
                        return true;
                    });
                }
            }

            internal void SetBackSecondaryColor(Chart chart, Color value)
            {
                chart.BorderSkin.BackSecondaryColor = value;
            }

            [TypeConverter(typeof(CustomEnumConverter))]
            [Editor(typeof(GradientEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverterResourceAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.GradientStyleEnumValues", typeof(ChartProperties.ChartPropertiesBorderSkin))]
            public GradientStyle GradientStyle
            {
                get { return this.m_parent.m_control.BorderSkin.BackGradientStyle; }
                set
                {
                    GradientStyle oldVal = this.m_parent.m_control.BorderSkin.BackGradientStyle;
                    ActionHistoryPath path = this.m_parent.GetRootPath();
                    this.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetGradientStyle(msc.chart1, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetGradientStyle(msc.chart1, oldVal);
                        msc.Properties.Refresh();
                        return true;
                    });
                }
            }

            internal void SetGradientStyle(Chart chart, GradientStyle value)
            {
                chart.BorderSkin.BackGradientStyle = value;
            }

            public Color PageColor
            {
                get { return this.m_parent.m_control.BorderSkin.PageColor; }
                set
                {
                    Color oldVal = this.m_parent.m_control.BorderSkin.PageColor;
                    ActionHistoryPath path = this.m_parent.GetRootPath();
                    this.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetPageColor(msc.chart1, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetPageColor(msc.chart1, oldVal);
                        msc.Properties.Refresh();
                        return true;
                    });
                }
            }

            internal void SetPageColor(Chart chart, Color value)
            {
                chart.BorderSkin.PageColor = value;
            }
        }

        /// <summary>
        /// Gives ConvertFromCore access to another instance's border object; hidden so the grid
        /// uses the Border struct.
        /// </summary>
        [Browsable(false)]
        public ChartPropertiesBorderSkin BorderInternal
        {
            get { return m_borderSkin; }
        }

        [Category("CatDesign")]
        [TypeConverter(typeof(PropertiesTypeConverter))]
        public PGWStruct Border
        {
            // Struct view of the border object; assignments are discarded and edits go through the
            // border object's own properties, which record History.
            get { return m_borderSkin.ToStruct(); }
            set { return; }
        }

        /// <summary>
        /// Virtual so a subclass can supply its own border object; called from the constructor
        /// after m_control is set.
        /// </summary>
        protected virtual ChartPropertiesBorderSkin CreateBorder() { return new ChartPropertiesBorderSkin(this); }

        [Category("CatDesign")]
        [Editor(typeof(ColorPaletteEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(CustomEnumConverter))]
        [TypeConverterResourceAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.ChartColorPaletteEnumValues", typeof(ChartProperties))]
        public virtual ChartColorPalette ChartPalette
        {
            // Reads the palette from the chart. The undo snapshots the whole serialized layout
            // instead of the old palette, because applying a palette also clears explicit series
            // and point colours that one value could not restore. Undo reloads that snapshot
            // through SetControlProperties, bringing back those colours along with every other
            // saved setting.
            get { return this.m_control.Palette; }
            set
            {
                string oldState = GetControlProperties();
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetChartPalette(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    ((ChartProperties)msc.Properties).SetControlProperties(oldState);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        /// <summary>
        /// Explicit colours on a series or point take precedence over the palette, so they are
        /// reset to Color.Empty on every series and point before the palette is set; otherwise the
        /// new palette would show only on elements that had no colour of their own.
        /// </summary>
        protected void SetChartPalette(Chart chart, ChartColorPalette value)
        {
            foreach (Series series in chart.Series)
            {
                // When a color is set for a series, the color is applied to its data points and will override the chart palette
                if (!series.Color.IsEmpty)
                {
                    series.Color = Color.Empty;
                }

                foreach (DataPoint point in series.Points)
                {
                    // The same goes for the data point color
                    if (!point.Color.IsEmpty)
                    {
                        point.Color = Color.Empty;
                    }
                }
            }

            chart.Palette = value;
        }
        #endregion // Category: Border


        #region Category: Data Labels

        /// <summary>
        /// Reads the combined position of all series; RefreshProperties shows this entry only for
        /// Column and Bar charts whose series are not a bar type.
        /// </summary>
        [Category("CatDataLabels")]
        public DataLabelsPosition DataLabelsPosition
        {
            get { return this.GetDataLabelsPosition(); }
            set
            {
                DataLabelsPosition oldVal = this.DataLabelsPosition;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetDataLabelsPosition(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetDataLabelsPosition(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        /// <summary>
        /// Combines the per-series positions: when all series agree that position is returned,
        /// otherwise None. Example: two series at Above and one at Below report None, the same
        /// value the grid shows when labels are off.
        /// </summary>
        protected DataLabelsPosition GetDataLabelsPosition()
        {
            var positions = this.m_control.Series.Transform(series => GetDataLabelsPosition(series)).ToList();
            if (positions.AllEqual()) { return positions.First(); }
            else return Arena.UI.Visualization.DataLabelsPosition.None;
        }

        /// <summary>
        /// Labels switched off report None. When labels are on, the LabelStyle custom property maps
        /// back to a position, Top to Above and Bottom to Below, matching what
        /// SetDataLabelsPosition writes; an unset or unrecognized style reports Above.
        /// </summary>
        protected DataLabelsPosition GetDataLabelsPosition(Series series)
        {
            if (series.IsValueShownAsLabel)
            {
                string labelStyle = series.GetCustomProperty("LabelStyle");
                if (!string.IsNullOrEmpty(labelStyle))
                {
                    switch (labelStyle)
                    {
                        case "Left":
                            return Arena.UI.Visualization.DataLabelsPosition.Left;
                        case "Right":
                            return Arena.UI.Visualization.DataLabelsPosition.Right;
                        case "Top":
                            return Arena.UI.Visualization.DataLabelsPosition.Above;
                        case "Bottom":
                            return Arena.UI.Visualization.DataLabelsPosition.Below;
                        case "Center":
                            return Arena.UI.Visualization.DataLabelsPosition.Center;
                    }
                }
                // Technically should not reach here, but for safety we'll return this as a catchall for series data labels only
                return Arena.UI.Visualization.DataLabelsPosition.Above;
            }
            return Arena.UI.Visualization.DataLabelsPosition.None;
        }

        /// <summary>
        /// Applies one position to every series, so after a set the combined getter reports that
        /// value for a chart with at least one series.
        /// </summary>
        protected void SetDataLabelsPosition(Chart chart, DataLabelsPosition value)
        {
            foreach (Series series in chart.Series)
            {
                SetDataLabelsPosition(series, value);
            }
        }

        /// <summary>
        /// Each visible position turns value labels on and writes the LabelStyle text that the
        /// getter maps back. None turns labels off and resets LabelStyle to Top, so labels turned
        /// on later by another path start above the points. A value outside these cases leaves the
        /// series unchanged.
        /// </summary>
        protected void SetDataLabelsPosition(Series series, DataLabelsPosition value)
        {
            switch (value)
            {
                case Arena.UI.Visualization.DataLabelsPosition.Above:
                    series.IsValueShownAsLabel = true;
                    series.SetCustomProperty("LabelStyle", "Top");
                    break;
                case Arena.UI.Visualization.DataLabelsPosition.Below:
                    series.IsValueShownAsLabel = true;
                    series.SetCustomProperty("LabelStyle", "Bottom");
                    break;
                case Arena.UI.Visualization.DataLabelsPosition.Left:
                    series.IsValueShownAsLabel = true;
                    series.SetCustomProperty("LabelStyle", "Left");
                    break;
                case Arena.UI.Visualization.DataLabelsPosition.Right:
                    series.IsValueShownAsLabel = true;
                    series.SetCustomProperty("LabelStyle", "Right");
                    break;
                case Arena.UI.Visualization.DataLabelsPosition.Center:
                    series.IsValueShownAsLabel = true;
                    series.SetCustomProperty("LabelStyle", "Center");
                    break;
                case Arena.UI.Visualization.DataLabelsPosition.None:
                    series.IsValueShownAsLabel = false;
                    series.SetCustomProperty("LabelStyle", "Top");
                    break;
            }
        }

        /// <summary>
        /// Bar-chart counterpart of DataLabelsPosition, stored in the BarLabelStyle custom
        /// property; RefreshProperties shows it only when the series use a bar type.
        /// </summary>
        [Category("CatDataLabels")]
        public BarDataLabelsPosition BarDataLabelsPosition
        {
            get { return this.GetBarDataLabelsPosition(); }
            set
            {
                BarDataLabelsPosition oldVal = this.BarDataLabelsPosition;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetBarDataLabelsPosition(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetBarDataLabelsPosition(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        /// <summary>
        /// All series agreeing give that position; any disagreement reports None.
        /// </summary>
        protected BarDataLabelsPosition GetBarDataLabelsPosition()
        {
            var positions = this.m_control.Series.Transform(series => GetBarDataLabelsPosition(series)).ToList();
            if (positions.AllEqual()) { return positions.First(); }
            else return Arena.UI.Visualization.BarDataLabelsPosition.None;
        }

        /// <summary>
        /// Labels switched off report None; when on, the BarLabelStyle text maps to Left, Right,
        /// Outside or Center, and an unset or unrecognized style reports Outside.
        /// </summary>
        protected BarDataLabelsPosition GetBarDataLabelsPosition(Series series)
        {
            if (series.IsValueShownAsLabel)
            {
                string labelStyle = series.GetCustomProperty("BarLabelStyle");
                if (!string.IsNullOrEmpty(labelStyle))
                {
                    switch (labelStyle)
                    {
                        case "Left":
                            return Arena.UI.Visualization.BarDataLabelsPosition.Left;
                        case "Right":
                            return Arena.UI.Visualization.BarDataLabelsPosition.Right;
                        case "Outside":
                            return Arena.UI.Visualization.BarDataLabelsPosition.Outside;
                        case "Center":
                            return Arena.UI.Visualization.BarDataLabelsPosition.Center;
                    }
                }
                // Technically should not reach here, but for safety we'll return this as a catchall for series data labels only
                return Arena.UI.Visualization.BarDataLabelsPosition.Outside;
            }
            return Arena.UI.Visualization.BarDataLabelsPosition.None;
        }

        protected void SetBarDataLabelsPosition(Chart chart, BarDataLabelsPosition value)
        {
            foreach (Series series in chart.Series)
            {
                SetBarDataLabelsPosition(series, value);
            }
        }

        /// <summary>
        /// Each visible position turns labels on and writes the BarLabelStyle text that the getter
        /// maps back; None turns labels off and clears the style. A value outside these cases
        /// leaves the series unchanged.
        /// </summary>
        protected void SetBarDataLabelsPosition(Series series, BarDataLabelsPosition value)
        {
            switch (value)
            {
                case Arena.UI.Visualization.BarDataLabelsPosition.Outside:
                    series.IsValueShownAsLabel = true;
                    series.SetCustomProperty("BarLabelStyle", "Outside");
                    break;
                case Arena.UI.Visualization.BarDataLabelsPosition.Left:
                    series.IsValueShownAsLabel = true;
                    series.SetCustomProperty("BarLabelStyle", "Left");
                    break;
                case Arena.UI.Visualization.BarDataLabelsPosition.Right:
                    series.IsValueShownAsLabel = true;
                    series.SetCustomProperty("BarLabelStyle", "Right");
                    break;
                case Arena.UI.Visualization.BarDataLabelsPosition.Center:
                    series.IsValueShownAsLabel = true;
                    series.SetCustomProperty("BarLabelStyle", "Center");
                    break;
                case Arena.UI.Visualization.BarDataLabelsPosition.None:
                    series.IsValueShownAsLabel = false;
                    series.SetCustomProperty("BarLabelStyle", "");  // Default (Outside)
                    break;
            }
        }

        [Category("CatDataLabels")]
        [Editor(typeof(ELDENIA.Arena.UI.Visualization.Design.DashboardFontEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(DashboardFontTypeConverter))]
        public virtual PGWStruct DataLabelsDashboardFont
        {
            // Struct view of the data label font wrapper; assignments are discarded, and edits
            // reach DataLabelsFont through the wrapper, which records them in History.
            get { return this.m_dashboardDataLabelsFont.ToStruct(); }
            set { return; }
        }

        public DashboardFont GetDataLabelsDashboardFont()
        {
            return this.m_dashboardDataLabelsFont;
        }

        /// <summary>
        /// The wrapper routes through DataLabelsFont, whose setter writes the same font to every
        /// series.
        /// </summary>
        protected virtual DashboardFont CreateDataLabelsFont()
        {
            return new DashboardFont(() => { return this.DataLabelsFont; },
                                     (font) => { this.DataLabelsFont = font; },
                                     "the data labels");
        }

        /// <summary>
        /// Hidden from the grid, which shows DataLabelsDashboardFont instead.
        /// </summary>
        [Browsable(false)]
        public Font DataLabelsFont
        {
            get
            {
                return GetDataLabelsFont();
            }
            set
            {
                Font oldVal = this.DataLabelsFont;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetDataLabelsFont(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetDataLabelsFont(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        /// <summary>
        /// Returns the font shared by all series, or null when they differ, which the font editor
        /// receives as its current value.
        /// </summary>
        protected Font GetDataLabelsFont()
        {
            var fonts = this.m_control.Series.Transform(series => series.Font).ToList();
            if (fonts.AllEqual()) { return fonts.First(); }
            else return null;
        }

        /// <summary>
        /// Writes the same font instance to every series.
        /// </summary>
        protected void SetDataLabelsFont(Chart chart, Font value)
        {
            foreach (Series series in chart.Series)
            {
                series.Font = value;
            }
        }

        [Category("CatDataLabels")]
        public virtual Color DataLabelsColor
        {
            get
            {
                return GetDataLabelsColor();
            }
            set
            {
                Color oldVal = this.DataLabelsColor;
                ActionHistoryPath path = this.GetRootPath();
                this.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetDataLabelsColor(msc.chart1, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.GetContextByRootPath(path);
                    SetDataLabelsColor(msc.chart1, oldVal);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        /// <summary>
        /// Returns the label colour shared by all series, or Color.Empty when they differ.
        /// </summary>
        protected Color GetDataLabelsColor()
        {
            var colors = this.m_control.Series.Transform(series => series.LabelForeColor).ToList();
            if (colors.AllEqual()) { return colors.First(); }
            else return Color.Empty;
        }

        protected void SetDataLabelsColor(Chart chart, Color value)
        {
            foreach (Series series in chart.Series)
            {
                series.LabelForeColor = value;
            }
        }

        /// <summary>
        /// The item list fixes which formatting members appear under the data labels entry and in
        /// what order; the setter discards assignments, and edits go through the formatting object.
        /// </summary>
        [Category("CatDataLabels")]
        [TypeConverterItems("Format", "Precision", "UseSeparator", "DateTimeFormat", "UseArenaDateTimeOffset", "DateTimeOffset", "Culture")]
        [TypeConverter(typeof(PropertiesTypeConverter))]
        public virtual PGWStruct DataLabelsFormat
        {
            get { return m_dlFormat.ToStruct(); }
            set { return; }
        }

        public DataLabelsFormatting GetDataLabelsFormat()
        {
            return m_dlFormat;
        }

        [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.DataLabelsFormatting")]
        public partial class DataLabelsFormatting : Formatting
        {
            /// <summary>
            /// The formatting context cast back to ChartProperties; CreateDataLabelsFormat passes
            /// the owning ChartProperties to the constructor, and the history wrappers use it for
            /// the root path and History.
            /// </summary>
            protected ChartProperties Parent
            {
                get { return (ChartProperties)this.GetContext(); }
            }

            /// <summary>
            /// Accepts only a ChartProperties context and returns its parent cast to
            /// MSChartControl; any other context throws ArgumentException. The context overloads
            /// are called with msc.Properties in the undo lambdas and with the target
            /// ChartProperties in ConvertFromCore.
            /// </summary>
            protected MSChartControl GetChartControl(object context)
            {
                if (context is ChartProperties)
                    return (MSChartControl)((ChartProperties)context).Parent;
                else
                    throw new ArgumentException();
            }

            protected Chart GetChart(object context)
            {
                return this.GetChartControl(context).chart1;
            }

            /// <summary>
            /// Limits the format choices offered for data labels to these six values.
            /// </summary>
            [TypeConverterItems(FormatEnum.Number, FormatEnum.Auto, FormatEnum.Currency, FormatEnum.Percentage, FormatEnum.Scientific, FormatEnum.DateTime)]
            public override FormatEnum Format
            {
                get { return base.Format; }
                set { base.Format = value; }
            }

            /// <summary>
            /// Derives the value kind from the series' Y value type through EqualOrDefault: any
            /// date or time type maps to DateTime, String to String, and every other type,
            /// including Auto and the numeric types, to Double.
            /// </summary>
            protected override TypeCode GetDataType(object context)
            {
                ChartValueType type = this.GetChart(context).Series.EqualOrDefault(series => series.YValueType);
                switch (type)
                {
                    case ChartValueType.DateTime:
                    case ChartValueType.Date:
                    case ChartValueType.Time:
                    case ChartValueType.DateTimeOffset:
                        return TypeCode.DateTime;
                    case ChartValueType.String:
                        return TypeCode.String;
                    default:
                        return TypeCode.Double;
                }
            }

            /// <summary>
            /// Returns the label format shared by every series; when the series differ string.Empty
            /// is returned instead.
            /// </summary>
            protected override string GetDataFormat(object context)
            {
                var formats = this.GetChart(context).Series.Transform(series => series.LabelFormat).ToList();
                if (formats.AllEqual()) { return formats.First(); }
                else return string.Empty;
            }

            /// <summary>
            /// The offset flag, the offset and the culture for data labels live on MSChartControl
            /// rather than on a series; these are the values WriteCustomProperties saves under the
            /// DataLabel element names.
            /// </summary>
            protected override bool GetDataUseArenaDateTimeOffset(object context)
            {
                return this.GetChartControl(context).DataLabelUseArenaDateTimeOffset;
            }

            protected override double GetDataDateTimeOffset(object context)
            {
                return this.GetChartControl(context).DataLabelDateTimeOffset;
            }

            protected override CultureInfo GetDataCulture(object context)
            {
                return this.GetChartControl(context).DataLabelCulture;
            }

            /// <summary>
            /// DateTime makes every series' Y values DateTime; any other kind, including String,
            /// puts them back to Auto.
            /// </summary>
            protected override void SetFormattingDataType(object context, TypeCode value)
            {
                Chart chart = this.GetChart(context);

                foreach (Series series in chart.Series)
                {
                    switch (value)
                    {
                        case TypeCode.DateTime:
                            series.YValueType = ChartValueType.DateTime;
                            break;
                        default:
                            series.YValueType = ChartValueType.Auto;
                            break;
                    }
                }
            }

            /// <summary>
            /// Writes one format string to the LabelFormat of every series, so after a write the
            /// combined getter returns that string.
            /// </summary>
            protected override void SetFormattingDataFormat(object context, string value)
            {
                Chart chart = this.GetChart(context);
                foreach (Series series in chart.Series)
                {
                    series.LabelFormat = value;
                }
            }

            /// <summary>
            /// After changing a value kept on MSChartControl, the chart is refreshed through
            /// ChartExtension so labels are drawn with the new setting.
            /// </summary>
            protected override void SetFormattingUseArenaDateTimeOffset(object context, bool value)
            {
                MSChartControl msc = GetChartControl(context);
                msc.DataLabelUseArenaDateTimeOffset = value;
                ChartExtension.RefreshChart(msc.chart1);
            }

            protected override void SetFormattingDateTimeOffset(object context, double value)
            {
                MSChartControl msc = GetChartControl(context);
                msc.DataLabelDateTimeOffset = value;
                ChartExtension.RefreshChart(msc.chart1);
            }

            protected override void SetFormattingCulture(object context, CultureInfo value)
            {
                MSChartControl msc = GetChartControl(context);
                msc.DataLabelCulture = value;
                ChartExtension.RefreshChart(msc.chart1);
            }

            /// <summary>
            /// History wrappers for the base Formatting setters. Each records one action whose
            /// lambdas resolve the control by root path and call the context-taking overload with
            /// that control's Properties, then refresh the grid; the old value arrives as a
            /// parameter, so undo writes exactly the value seen when the change was made. The
            /// remaining wrappers below follow the same shape.
            /// </summary>
            protected override void SetFormat(FormatEnum oldValue, FormatEnum value)
            {
                ActionHistoryPath path = this.Parent.GetRootPath();
                this.Parent.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.Parent.GetContextByRootPath(path);
                    SetFormat(msc.Properties, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.Parent.GetContextByRootPath(path);
                    SetFormat(msc.Properties, oldValue);
                    msc.Properties.Refresh();
                    return true;
                });
            }

            protected override void SetUseSeparator(bool oldValue, bool value)
            {
                ActionHistoryPath path = this.Parent.GetRootPath();
                this.Parent.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.Parent.GetContextByRootPath(path);
                    SetUseSeparator(msc.Properties, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.Parent.GetContextByRootPath(path);
                    SetUseSeparator(msc.Properties, oldValue);
                    msc.Properties.Refresh();
                    return true;
                });
            }

            protected override void SetPrecision(int oldValue, int value)
            {
                ActionHistoryPath path = this.Parent.GetRootPath();
                this.Parent.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.Parent.GetContextByRootPath(path);
                    SetPrecision(msc.Properties, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.Parent.GetContextByRootPath(path);
                    SetPrecision(msc.Properties, oldValue);
                    msc.Properties.Refresh();
                    return true;
                });
            }

            protected override void SetUseArenaDateTimeOffset(bool oldValue, bool value)
            {
                ActionHistoryPath path = this.Parent.GetRootPath();
                this.Parent.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.Parent.GetContextByRootPath(path);
                    SetUseArenaDateTimeOffset(msc.Properties, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.Parent.GetContextByRootPath(path);
                    SetUseArenaDateTimeOffset(msc.Properties, oldValue);
                    msc.Properties.Refresh();
                    return true;
                });
            }

            protected override void SetDateTimeOffset(double oldValue, double value)
            {
                ActionHistoryPath path = this.Parent.GetRootPath();
                this.Parent.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.Parent.GetContextByRootPath(path);
                    SetDateTimeOffset(msc.Properties, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.Parent.GetContextByRootPath(path);
                    SetDateTimeOffset(msc.Properties, oldValue);
                    msc.Properties.Refresh();
                    return true;
                });
            }

            protected override void SetDateTimeFormat(DateTimeFormatEnum oldValue, DateTimeFormatEnum value)
            {
                ActionHistoryPath path = this.Parent.GetRootPath();
                this.Parent.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.Parent.GetContextByRootPath(path);
                    SetDateTimeFormat(msc.Properties, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.Parent.GetContextByRootPath(path);
                    SetDateTimeFormat(msc.Properties, oldValue);
                    msc.Properties.Refresh();
                    return true;
                });
            }

            protected override void SetCulture(CultureInfo oldValue, CultureInfo value)
            {
                ActionHistoryPath path = this.Parent.GetRootPath();
                this.Parent.History.DoAction(s =>
                {
                    MSChartControl msc = (MSChartControl)this.Parent.GetContextByRootPath(path);
                    SetCulture(msc.Properties, value);
                    msc.Properties.Refresh();
                    return true;
                }, s =>
                {
                    MSChartControl msc = (MSChartControl)this.Parent.GetContextByRootPath(path);
                    SetCulture(msc.Properties, oldValue);
                    msc.Properties.Refresh();
                    return true;
                });
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply its own data label formatting; called from the
        /// constructor after m_control is set.
        /// </summary>
        protected virtual DataLabelsFormatting CreateDataLabelsFormat()
        {
            return new DataLabelsFormatting(this);
        }
        #endregion // Category: Data Labels

        #region Category: Axis
        /// <summary>
        /// The item list shapes the X entry: gridlines appear as the on or off ShowGridLines, and
        /// there is no Scale entry, whereas YAxis lists the full GridLines choice and Scale.
        /// </summary>
        [Category("CatAxes")]
        [TypeConverterItems("Title", "TitleOrientation", "Display", "ShowGridLines", "Interval", "Format")]
        [TypeConverter(typeof(PropertiesTypeConverter))]
        public virtual PGWStruct XAxis
        {
            get { return m_xaxis.ToStruct(); }
            set { return; }
        }

        public ChartPropertiesAxis GetXAxis()
        {
            return m_xaxis;
        }

        /// <summary>
        /// The getter picks AxisX of ChartAreas[0] on whatever chart it is handed, so the axis
        /// object works on m_control and on charts resolved from history alike.
        /// </summary>
        protected virtual ChartPropertiesAxis CreateXAxis()
        {
            return new ChartPropertiesAxis(this, chart => chart.ChartAreas[0].AxisX);
        }

        [Category("CatAxes")]
        [TypeConverter(typeof(PropertiesTypeConverter))]
        [TypeConverterItems("Title", "TitleOrientation", "Display", "GridLines", "Interval", "Scale", "Format")]
        public virtual PGWStruct YAxis
        {
            get { return m_yaxis.ToStruct(); }
            set { return; }
        }

        public ChartPropertiesAxis GetYAxis()
        {
            return m_yaxis;
        }

        protected virtual ChartPropertiesAxis CreateYAxis()
        {
            // Same as CreateXAxis but for AxisY; the axis name read in the axis constructor then
            // picks Y-specific resources and value types.
            return new ChartPropertiesAxis(this, chart => chart.ChartAreas[0].AxisY);
        }

        [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.ChartPropertiesAxis")]
        public partial class ChartPropertiesAxis : PGWBase
        {
            /// <summary>
            /// Owning ChartProperties, used for the live chart, History, the root path and
            /// resources.
            /// </summary>
            protected ChartProperties m_parent;
            /// <summary>
            /// Returns this object's axis from a given chart; every read and write in the axis,
            /// scale and formatting objects goes through it rather than holding an Axis reference.
            /// </summary>
            protected Func<Chart, Axis> m_axisGetter;
            protected ChartPropertiesAxisScale m_scale;
            protected ChartPropertiesAxisFormatting m_format;
            /// <summary>
            /// Localized text looked up in the parent's resources under ChartPropertiesAxis
            /// followed by the axis name, for example ChartPropertiesAxisX; it is passed to
            /// FormatResourceValues for this object and for the scale object.
            /// </summary>
            protected string m_axisFormatId;

            /// <summary>
            /// The axis name comes from running the getter on the parent's m_control, so the parent
            /// must have its chart set before the axis is built. m_axisFormatId is assigned before
            /// CreateAxisScale because the scale constructor reads it from this object.
            /// </summary>
            public ChartPropertiesAxis(ChartProperties parent, Func<Chart, Axis> axisGetter)
                : base(null)
            {
                this.m_parent = parent;
                this.m_axisGetter = axisGetter;
                string axisName = this.m_axisGetter(this.m_parent.m_control).AxisName.ToString();
                System.Resources.ResourceManager rm = m_parent.GetResourceManager();
                this.m_axisFormatId = rm.GetString("ChartPropertiesAxis" + axisName);
                this.m_scale = CreateAxisScale();
                this.m_format = CreateAxisFormatting();
                FormatResourceValues(m_axisFormatId);
            }

            public override string ToString()
            {
                return "(Axis)";
            }

            /// <summary>
            /// Forwards the flag to the scale and formatting objects so they block edits along with
            /// the axis.
            /// </summary>
            public override bool IsReadOnly
            {
                get { return base.IsReadOnly; }
                set
                {
                    base.IsReadOnly = value;
                    m_scale.IsReadOnly = value;
                    m_format.IsReadOnly = value;
                }
            }

            /// <summary>
            /// An on or off view of GridLines: reading gives true when either grid is enabled, and
            /// setting true enables only the major grid. Example: an axis with both grids reads
            /// true, and setting true again leaves just the major grid.
            /// </summary>
            public bool ShowGridLines
            {
                get { return this.GridLines != GridLines.None; }
                set { this.GridLines = value ? GridLines.Major : GridLines.None; }
            }

            /// <summary>
            /// Read from the live axis; set through History with SetAxisGridLines, which the do and
            /// undo lambdas run on the resolved chart.
            /// </summary>
            public GridLines GridLines
            {
                get { return GetAxisGridLines(this.m_axisGetter(this.m_parent.m_control)); }
                set
                {
                    GridLines oldVal = this.GridLines;
                    ActionHistoryPath path = this.m_parent.GetRootPath();
                    this.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetAxisGridLines(msc.chart1, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetAxisGridLines(msc.chart1, oldVal);
                        msc.Properties.Refresh();
                        return true;
                    });
                }
            }

            /// <summary>
            /// Builds the value by OR-ing a flag for each enabled grid, so an axis with neither
            /// grid gives None.
            /// </summary>
            protected GridLines GetAxisGridLines(Axis axis)
            {
                GridLines value = GridLines.None;
                if (axis.MajorGrid.Enabled)
                {
                    value |= GridLines.Major;
                }
                if (axis.MinorGrid.Enabled)
                {
                    value |= GridLines.Minor;
                }
                return value;
            }

            /// <summary>
            /// Handles the four named values; any other value leaves both grids as they are.
            /// </summary>
            internal void SetAxisGridLines(Chart chart, GridLines value)
            {
                Axis axis = this.m_axisGetter(chart);
                switch (value)
                {
                    case GridLines.None:
                        axis.MajorGrid.Enabled = false;
                        axis.MinorGrid.Enabled = false;
                        break;
                    case GridLines.Minor:
                        axis.MajorGrid.Enabled = false;
                        axis.MinorGrid.Enabled = true;
                        break;
                    case GridLines.Major:
                        axis.MajorGrid.Enabled = true;
                        axis.MinorGrid.Enabled = false;
                        break;
                    case GridLines.MajorMinor:
                        axis.MajorGrid.Enabled = true;
                        axis.MinorGrid.Enabled = true;
                        break;
                }
            }

            /// <summary>
            /// Struct view of the scale object; assignments are discarded and edits go through the
            /// scale object's own properties.
            /// </summary>
            [TypeConverter(typeof(PropertiesTypeConverter))]
            public virtual PGWStruct Scale
            {
                get { return m_scale.ToStruct(); }
                set { return; }
            }

            /// <summary>
            /// Gives ConvertFromCore and RefreshProperties access to the scale object; hidden from
            /// the grid.
            /// </summary>
            [Browsable(false)]
            public virtual ChartPropertiesAxisScale ScaleInternal
            {
                get { return m_scale; }
            }

            protected virtual ChartPropertiesAxisScale CreateAxisScale()
            {
                return new ChartPropertiesAxisScale(this);
            }

            /// <summary>
            /// Combines whether the axis is shown, reversed and labelled into one choice, read and
            /// written through the two helpers below.
            /// </summary>
            public virtual AxisDisplay Display
            {
                get { return GetAxisDisplay(this.m_axisGetter(this.m_parent.m_control)); }
                set
                {
                    AxisDisplay oldVal = this.Display;
                    ActionHistoryPath path = this.m_parent.GetRootPath();
                    this.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetAxisDisplay(msc.chart1, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetAxisDisplay(msc.chart1, oldVal);
                        msc.Properties.Refresh();
                        return true;
                    });
                }
            }

            /// <summary>
            /// AxisEnabled.Auto counts as shown. Example: an enabled, reversed axis with labels off
            /// reports ReversedNoLabels; a disabled axis reports None whatever its other flags are.
            /// </summary>
            protected AxisDisplay GetAxisDisplay(Axis axis)
            {
                if (axis.Enabled == AxisEnabled.Auto || axis.Enabled == AxisEnabled.True)
                {
                    if (axis.IsReversed)
                    {
                        if (!axis.LabelStyle.Enabled)
                        {
                            return AxisDisplay.ReversedNoLabels;
                        }
                        else
                        {
                            return AxisDisplay.ReversedLabels;
                        }
                    }
                    else
                    {
                        if (!axis.LabelStyle.Enabled)
                        {
                            return AxisDisplay.NoLabels;
                        }
                        else
                        {
                            return AxisDisplay.Labels;
                        }
                    }
                }
                else
                {
                    return AxisDisplay.None;
                }
            }

            /// <summary>
            /// None also clears reversal and turns labels back on, so an axis later shown again
            /// starts unreversed with labels. A value outside the five cases leaves the axis as it
            /// is.
            /// </summary>
            internal void SetAxisDisplay(Chart chart, AxisDisplay value)
            {
                Axis axis = this.m_axisGetter(chart);
                switch (value)
                {
                    case AxisDisplay.None:
                        axis.Enabled = AxisEnabled.False;
                        axis.IsReversed = false;
                        axis.LabelStyle.Enabled = true;
                        break;
                    case AxisDisplay.Labels:
                        axis.Enabled = AxisEnabled.True;
                        axis.IsReversed = false;
                        axis.LabelStyle.Enabled = true;
                        break;
                    case AxisDisplay.NoLabels:
                        axis.Enabled = AxisEnabled.True;
                        axis.IsReversed = false;
                        axis.LabelStyle.Enabled = false;
                        break;
                    case AxisDisplay.ReversedLabels:
                        axis.Enabled = AxisEnabled.True;
                        axis.IsReversed = true;
                        axis.LabelStyle.Enabled = true;
                        break;
                    case AxisDisplay.ReversedNoLabels:
                        axis.Enabled = AxisEnabled.True;
                        axis.IsReversed = true;
                        axis.LabelStyle.Enabled = false;
                        break;
                }
            }

            public string Title
            {
                get { return this.m_axisGetter(this.m_parent.m_control).Title; }
                set
                {
                    string oldVal = this.Title;
                    ActionHistoryPath path = this.m_parent.GetRootPath();
                    this.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetAxisTitle(msc.chart1, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetAxisTitle(msc.chart1, oldVal);
                        msc.Properties.Refresh();
                        return true;
                    });
                }
            }

            internal void SetAxisTitle(Chart chart, string value)
            {
                this.m_axisGetter(chart).Title = value;
            }

            /// <summary>
            /// Hidden from the grid; reads and writes go to the scale object's Interval, which
            /// records the change in History.
            /// </summary>
            [Browsable(false)]
            [TypeConverter(typeof(CustomResourceConverter))]
            [TypeConverterResourceAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.AxisIntervalValues", typeof(ChartProperties))]
            [TypeConverterItems(0d, 1d, 1000d, 1e+6, 1e+9)]
            public virtual double Interval
            {
                get { return this.m_scale.Interval; }
                set { this.m_scale.Interval = value; }
            }

            [TypeConverter(typeof(CustomEnumConverter))]
            [TypeConverterResourceAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.TextOrientationEnumValues", typeof(ChartProperties))]
            public TextOrientation TitleOrientation
            {
                // TextOrientation of the axis, which here serves as the orientation of its title;
                // undoable through SetAxisTitleOrientation.
                get { return this.m_axisGetter(this.m_parent.m_control).TextOrientation; }
                set
                {
                    TextOrientation oldVal = this.TitleOrientation;
                    ActionHistoryPath path = this.m_parent.GetRootPath();
                    this.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetAxisTitleOrientation(msc.chart1, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetAxisTitleOrientation(msc.chart1, oldVal);
                        msc.Properties.Refresh();
                        return true;
                    });
                }
            }

            internal void SetAxisTitleOrientation(Chart chart, TextOrientation value)
            {
                Axis axis = this.m_axisGetter(chart);
                axis.TextOrientation = value;
            }

            /// <summary>
            /// Shares LabelStyle.Format with the formatting object, whose data format reads and
            /// writes the same field, so a change made through either one shows up in the other.
            /// </summary>
            [TypeConverter(typeof(CustomResourceConverter))]
            [TypeConverterResourceAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.LabelFormatValues", typeof(ChartProperties))]
            public string LabelFormat
            {
                get { return this.m_axisGetter(this.m_parent.m_control).LabelStyle.Format; }
                set
                {
                    string oldVal = this.LabelFormat;
                    ActionHistoryPath path = this.m_parent.GetRootPath();
                    this.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetAxisLabelFormat(msc.chart1, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.m_parent.GetContextByRootPath(path);
                        SetAxisLabelFormat(msc.chart1, oldVal);
                        msc.Properties.Refresh();
                        return true;
                    });
                }
            }

            internal void SetAxisLabelFormat(Chart chart, string value)
            {
                Axis axis = this.m_axisGetter(chart);
                axis.LabelStyle.Format = value;
            }

            /// <summary>
            /// Struct view of the formatting object; the item list sets which members are shown and
            /// in what order, and assignments are discarded.
            /// </summary>
            [TypeConverterItems("Format", "Precision", "UseSeparator", "DateTimeFormat", "UseArenaDateTimeOffset", "DateTimeOffset", "Culture")]
            [TypeConverter(typeof(PropertiesTypeConverter))]
            public virtual PGWStruct Format
            {
                get { return m_format.ToStruct(); }
                set { return; }
            }

            /// <summary>
            /// Gives ConvertFromCore and RefreshProperties access to the formatting object; hidden
            /// from the grid.
            /// </summary>
            [Browsable(false)]
            public ChartPropertiesAxisFormatting FormatInternal
            {
                get { return m_format; }
            }

            /// <summary>
            /// Virtual so a subclass can supply its own formatting object; called from the
            /// constructor after the axis getter is set.
            /// </summary>
            protected virtual ChartPropertiesAxisFormatting CreateAxisFormatting()
            {
                return new ChartPropertiesAxisFormatting(this);
            }

            [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.ChartPropertiesAxisScale")]
            [TypeConverterItems("Scale", "Minimum", "Maximum", "Interval")]
            [TypeConverter(typeof(PropertiesTypeConverter))]
            public class ChartPropertiesAxisScale : PGWBase
            {
                /// <summary>
                /// Owning axis object; the chart is reached through its m_parent and the axis
                /// through its getter.
                /// </summary>
                protected ChartPropertiesAxis m_parent;

                /// <summary>
                /// Uses the owning axis's resource text, so the axis must set m_axisFormatId before
                /// creating this object. Minimum and Maximum start hidden and RefreshProperties
                /// then shows them only if the axis is not fully automatic.
                /// </summary>
                public ChartPropertiesAxisScale(ChartPropertiesAxis parent)
                    : base(null)
                {
                    this.m_parent = parent;
                    this.FormatResourceValues(m_parent.m_axisFormatId);
                    this.PropertyDescriptors["Minimum"].HideFlag = true;
                    this.PropertyDescriptors["Maximum"].HideFlag = true;
                    this.RefreshProperties();
                }

                /// <summary>
                /// Minimum and Maximum are shown only while at least one limit is fixed, that is,
                /// while Scale reports Custom.
                /// </summary>
                protected override void RefreshProperties()
                {
                    if (this.AutoScale)
                    {
                        this.PropertyDescriptors["Minimum"].HideFlag = true;
                        this.PropertyDescriptors["Maximum"].HideFlag = true;
                    }
                    else
                    {
                        this.PropertyDescriptors["Minimum"].HideFlag = false;
                        this.PropertyDescriptors["Maximum"].HideFlag = false;
                    }
                    base.RefreshProperties();
                }

                public override string ToString()
                {
                    return "(Scale)";
                }

                [TypeConverter(typeof(CustomResourceConverter))]
                [TypeConverterItems(0d, 1d, 1000d, 1e+6, 1e+9)]
                [TypeConverterResourceAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.AxisIntervalValues", typeof(ChartProperties))]
                public double Interval
                {
                    // Reads the axis interval from the live chart; undoable writes go through
                    // SetAxisInterval on the resolved chart.
                    get { return this.m_parent.m_axisGetter(this.m_parent.m_parent.m_control).Interval; }
                    set
                    {
                        double oldVal = this.Interval;
                        ActionHistoryPath path = this.m_parent.m_parent.GetRootPath();
                        this.m_parent.m_parent.History.DoAction(s =>
                        {
                            MSChartControl msc = (MSChartControl)this.m_parent.m_parent.GetContextByRootPath(path);
                            SetAxisInterval(msc.chart1, value);
                            msc.Properties.Refresh();
                            return true;
                        }, s =>
                        {
                            MSChartControl msc = (MSChartControl)this.m_parent.m_parent.GetContextByRootPath(path);
                            SetAxisInterval(msc.chart1, oldVal);
                            msc.Properties.Refresh();
                            return true;
                        });
                    }
                }

                /// <summary>
                /// Sets the interval directly; a later SetMinimum or SetMaximum recomputes it
                /// through RefreshInterval and overwrites this value.
                /// </summary>
                internal void SetAxisInterval(Chart chart, double value)
                {
                    Axis axis = this.m_parent.m_axisGetter(chart);
                    axis.Interval = value;
                }

                /// <summary>
                /// Auto or Custom, switched through AutoScale; undo restores the previous mode.
                /// </summary>
                public AxisScale Scale
                {
                    get { return GetAxisScale(this.m_parent.m_axisGetter(this.m_parent.m_parent.m_control)); }
                    set
                    {
                        AxisScale oldVal = this.Scale;
                        ActionHistoryPath path = this.m_parent.m_parent.GetRootPath();
                        this.m_parent.m_parent.History.DoAction(s =>
                        {
                            MSChartControl msc = (MSChartControl)this.m_parent.m_parent.GetContextByRootPath(path);
                            SetAxisScale(msc.chart1, value);
                            msc.Properties.Refresh();
                            return true;
                        }, s =>
                        {
                            MSChartControl msc = (MSChartControl)this.m_parent.m_parent.GetContextByRootPath(path);
                            SetAxisScale(msc.chart1, oldVal);
                            msc.Properties.Refresh();
                            return true;
                        });
                    }
                }

                /// <summary>
                /// Reports Auto only when both limits are automatic on the live chart, and Custom
                /// otherwise, for example when only the maximum is fixed.
                /// </summary>
                protected AxisScale GetAxisScale(Axis axis)
                {
                    if (this.AutoScale)
                    {
                        return AxisScale.Auto;
                    }
                    else
                    {
                        return AxisScale.Custom;
                    }
                }

                /// <summary>
                /// Switches through AutoScale, which acts on the owning ChartProperties' m_control;
                /// a value outside Auto and Custom changes nothing.
                /// </summary>
                internal void SetAxisScale(Chart chart, AxisScale value)
                {
                    Axis axis = this.m_parent.m_axisGetter(chart);
                    switch (value)
                    {
                        case AxisScale.Auto:
                            this.AutoScale = true;
                            break;
                        case AxisScale.Custom:
                            this.AutoScale = false;
                            break;
                    }
                }

                /// <summary>
                /// Reads a non-public instance field named _autoMaximum on the axis through
                /// reflection and unboxes it to bool. If that field does not exist on the runtime's
                /// Axis type, InvokeMember throws MissingFieldException.
                /// </summary>
                protected bool GetAutoMaximum()
                {
                    Axis axis = this.m_parent.m_axisGetter(this.m_parent.m_parent.m_control);
                    return (bool)axis.GetType().InvokeMember("_autoMaximum", System.Reflection.BindingFlags.GetField | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, axis, null);
                }

                /// <summary>
                /// Same reflective read as GetAutoMaximum, for the non-public _autoMinimum field.
                /// </summary>
                protected bool GetAutoMinimum()
                {
                    Axis axis = this.m_parent.m_axisGetter(this.m_parent.m_parent.m_control);
                    return (bool)axis.GetType().InvokeMember("_autoMinimum", System.Reflection.BindingFlags.GetField | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, axis, null);
                }

                /// <summary>
                /// True only when both limits are automatic. Setting true assigns NaN to both
                /// limits, which the chart treats as automatic. Setting false first refreshes the
                /// chart so its automatic limits are computed for the current data, then writes
                /// those values back as fixed limits, so the axis keeps its present range but stops
                /// adapting. Example: if the chart has computed 0 and 50, the axis becomes fixed at
                /// 0 and 50.
                /// </summary>
                protected bool AutoScale
                {
                    get
                    {
                        return this.GetAutoMinimum() && this.GetAutoMaximum();
                    }
                    set
                    {
                        if (value)
                        {
                            // Each limit setter runs RefreshInterval: after the first call one
                            // limit may still be fixed and an interval is computed, and after the
                            // second both are automatic, so the interval is reset to 0.
                            this.SetMinimum(this.m_parent.m_parent.m_control, double.NaN);
                            this.SetMaximum(this.m_parent.m_parent.m_control, double.NaN);
                        }
                        else
                        {
                            // Refreshing before the reads makes GetMinimum and GetMaximum return
                            // limits computed for the chart's current data.
                            ChartExtension.RefreshChart(this.m_parent.m_parent.m_control);
                            this.SetMinimum(this.m_parent.m_parent.m_control, this.GetMinimum());
                            this.SetMaximum(this.m_parent.m_parent.m_control, this.GetMaximum());
                        }
                    }
                }

                /// <summary>
                /// Reports NaN while the minimum is automatic, so the undo value captured here puts
                /// the limit back to automatic when the old state was automatic.
                /// </summary>
                [TypeConverter(typeof(CustomResourceConverter))]
                [TypeConverterResourceAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.ScaleMinMaxValues", typeof(ChartProperties.ChartPropertiesAxis.ChartPropertiesAxisScale))]
                public double Minimum
                {
                    get
                    {
                        if (this.GetAutoMinimum())
                        {
                            return double.NaN;
                        }
                        else
                        {
                            return this.GetMinimum();
                        }
                    }
                    set
                    {
                        double oldVal = this.Minimum;
                        ActionHistoryPath path = this.m_parent.m_parent.GetRootPath();
                        this.m_parent.m_parent.History.DoAction(s =>
                        {
                            MSChartControl msc = (MSChartControl)this.m_parent.m_parent.GetContextByRootPath(path);

                            SetMinimum(msc.chart1, value);
                            msc.Properties.Refresh();
                            return true;
                        }, s =>
                        {
                            MSChartControl msc = (MSChartControl)this.m_parent.m_parent.GetContextByRootPath(path);

                            SetMinimum(msc.chart1, oldVal);
                            msc.Properties.Refresh();
                            return true;
                        });
                    }
                }

                /// <summary>
                /// Returns the axis value whether or not it is automatic; Minimum uses it only when
                /// the limit is fixed.
                /// </summary>
                protected double GetMinimum()
                {
                    Axis axis = this.m_parent.m_axisGetter(this.m_parent.m_parent.m_control);

                    return axis.Minimum;
                }

                /// <summary>
                /// Assigning NaN returns the limit to automatic; either way the interval is
                /// recomputed afterwards.
                /// </summary>
                internal void SetMinimum(Chart chart, double value)
                {
                    Axis axis = this.m_parent.m_axisGetter(chart);
                    axis.Minimum = value;
                    this.RefreshInterval(chart);
                }

                /// <summary>
                /// Reports NaN while the maximum is automatic, so undoing a change from automatic
                /// restores automatic.
                /// </summary>
                [TypeConverter(typeof(CustomResourceConverter))]
                [TypeConverterResourceAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.ScaleMinMaxValues", typeof(ChartProperties.ChartPropertiesAxis.ChartPropertiesAxisScale))]
                public double Maximum
                {
                    get
                    {
                        if (this.GetAutoMaximum())
                        {
                            return double.NaN;
                        }
                        else
                        {
                            return this.GetMaximum();
                        }
                    }
                    set
                    {
                        double oldVal = this.Maximum;
                        ActionHistoryPath path = this.m_parent.m_parent.GetRootPath();
                        this.m_parent.m_parent.History.DoAction(s =>
                        {
                            MSChartControl msc = (MSChartControl)this.m_parent.m_parent.GetContextByRootPath(path);

                            SetMaximum(msc.chart1, value);
                            msc.Properties.Refresh();
                            return true;
                        }, s =>
                        {
                            MSChartControl msc = (MSChartControl)this.m_parent.m_parent.GetContextByRootPath(path);

                            SetMaximum(msc.chart1, oldVal);
                            msc.Properties.Refresh();
                            return true;
                        });
                    }
                }

                protected double GetMaximum()
                {
                    Axis axis = this.m_parent.m_axisGetter(this.m_parent.m_parent.m_control);

                    return axis.Maximum;
                }

                /// <summary>
                /// Mirrors SetMinimum for the upper limit, recomputing the interval after the
                /// assignment.
                /// </summary>
                internal void SetMaximum(Chart chart, double value)
                {
                    Axis axis = this.m_parent.m_axisGetter(chart);
                    axis.Maximum = value;
                    this.RefreshInterval(chart);
                }

                /// <summary>
                /// When either limit is fixed, refreshes the chart so both limits are current, then
                /// uses a third of the range as the interval if that is a whole number, and half
                /// the range otherwise. Example: 0 to 90 gives 30, which is whole, so 30 is used; 0
                /// to 10 gives 3.33, so 5 is used; 0 to 1 gives 0.5. When both limits are automatic
                /// the interval is set to 0 so the chart chooses it.
                /// </summary>
                protected virtual void RefreshInterval(Chart chart)
                {
                    if (!this.GetAutoMaximum() || !this.GetAutoMinimum())
                    {
                        // Fix for when it starts/ends really close to the major interval, creating a large label gap
                        ChartExtension.RefreshChart(chart);
                        double min = this.m_parent.m_axisGetter(chart).Minimum;
                        double max = this.m_parent.m_axisGetter(chart).Maximum;
                        double interval = (max - min) / 3;
                        if (interval == (int)interval)
                        {
                            this.m_parent.m_axisGetter(chart).Interval = interval;
                        }
                        else
                        {
                            this.m_parent.m_axisGetter(chart).Interval = (max - min) / 2;
                        }
                    }
                    else
                    {
                        this.m_parent.m_axisGetter(chart).Interval = 0;
                    }
                }
            }

            [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.ChartPropertiesAxisFormatting")]
            public partial class ChartPropertiesAxisFormatting : Formatting
            {
                /// <summary>
                /// The formatting context cast back to the owning axis object; its axis getter
                /// decides which axis this formatting reads and writes, whatever context a call
                /// passes.
                /// </summary>
                protected ChartPropertiesAxis Parent
                {
                    get { return (ChartPropertiesAxis)this.GetContext(); }
                }

                /// <summary>
                /// Accepts an axis object, reaching the control through its owning ChartProperties,
                /// or a ChartProperties itself, which ConvertFromCore and the undo lambdas pass;
                /// any other context throws ArgumentException. The context only chooses the chart,
                /// and the axis still comes from this object's Parent.
                /// </summary>
                protected MSChartControl GetChartControl(object context)
                {
                    if (context is ChartPropertiesAxis)
                        return (MSChartControl)((ChartPropertiesAxis)context).m_parent.Parent;
                    else if (context is ChartProperties)
                        return (MSChartControl)((ChartProperties)context).Parent;
                    else
                        throw new ArgumentException();
                }

                protected Chart GetChart(object context)
                {
                    return GetChartControl(context).chart1;
                }

                /// <summary>
                /// Limits the format choices offered for an axis to these six values.
                /// </summary>
                [TypeConverterItems(FormatEnum.Number, FormatEnum.Auto, FormatEnum.Currency, FormatEnum.Percentage, FormatEnum.Scientific, FormatEnum.DateTime)]
                public override FormatEnum Format
                {
                    get { return base.Format; }
                    set { base.Format = value; }
                }

                /// <summary>
                /// The axis name picks which series value type to inspect, X values for the X axis
                /// and Y values for the Y axis; any other axis leaves Auto. Date and time types map
                /// to DateTime, String to String, and the rest to Double. Example: series with
                /// DateTime X values make the X axis formatting treat its data as dates.
                /// </summary>
                protected override TypeCode GetDataType(object context)
                {
                    ChartValueType type = ChartValueType.Auto;
                    switch (this.Parent.m_axisGetter(this.GetChart(context)).AxisName)
                    {
                        case AxisName.X:
                            type = this.GetChart(context).Series.EqualOrDefault(series => series.XValueType);
                            break;
                        case AxisName.Y:
                            type = this.GetChart(context).Series.EqualOrDefault(series => series.YValueType);
                            break;
                    }

                    switch (type)
                    {
                        case ChartValueType.DateTime:
                        case ChartValueType.Date:
                        case ChartValueType.Time:
                        case ChartValueType.DateTimeOffset:
                            return TypeCode.DateTime;
                        case ChartValueType.String:
                            return TypeCode.String;
                        default:
                            return TypeCode.Double;
                    }
                }

                /// <summary>
                /// Reads the same LabelStyle.Format field that the axis LabelFormat property
                /// exposes.
                /// </summary>
                protected override string GetDataFormat(object context)
                {
                    return this.Parent.m_axisGetter(this.GetChart(context)).LabelStyle.Format;
                }

                /// <summary>
                /// Cultures, offsets and offset flags are kept on MSChartControl per axis name;
                /// these are the values WriteCustomProperties saves for X and Y.
                /// </summary>
                protected override CultureInfo GetDataCulture(object context)
                {
                    return GetChartControl(context).GetAxisCulture(this.Parent.m_axisGetter(GetChart(context)).AxisName);
                }

                protected override bool GetDataUseArenaDateTimeOffset(object context)
                {
                    return GetChartControl(context).GetAxisUseArenaDateTimeOffset(this.Parent.m_axisGetter(this.GetChart(context)).AxisName);
                }

                protected override double GetDataDateTimeOffset(object context)
                {
                    return GetChartControl(context).GetAxisDateTimeOffset(this.Parent.m_axisGetter(this.GetChart(context)).AxisName);
                }

                /// <summary>
                /// Only the value type matching this axis changes: X value types for the X axis and
                /// Y value types for the Y axis, on every series. DateTime sets DateTime, any other
                /// kind sets Auto, and an axis other than X or Y changes nothing.
                /// </summary>
                protected override void SetFormattingDataType(object context, TypeCode value)
                {
                    Chart chart = this.GetChart(context);
                    Axis axis = this.Parent.m_axisGetter(chart);
                    switch (axis.AxisName)
                    {
                        case AxisName.X:
                            foreach (Series series in chart.Series)
                            {
                                switch (value)
                                {
                                    case TypeCode.DateTime:
                                        series.XValueType = ChartValueType.DateTime;
                                        break;
                                    default:
                                        series.XValueType = ChartValueType.Auto;
                                        break;
                                }
                            }
                            break;
                        case AxisName.Y:
                            foreach (Series series in chart.Series)
                            {
                                switch (value)
                                {
                                    case TypeCode.DateTime:
                                        series.YValueType = ChartValueType.DateTime;
                                        break;
                                    default:
                                        series.YValueType = ChartValueType.Auto;
                                        break;
                                }
                            }
                            break;
                    }
                }

                /// <summary>
                /// Writes the same field as the axis LabelFormat property, so both entries show the
                /// new format.
                /// </summary>
                protected override void SetFormattingDataFormat(object context, string value)
                {
                    Chart chart = this.GetChart(context);
                    Axis axis = this.Parent.m_axisGetter(chart);
                    axis.LabelStyle.Format = value;
                }

                /// <summary>
                /// Stores the flag per axis on MSChartControl, then refreshes the chart so axis
                /// labels use the new setting.
                /// </summary>
                protected override void SetFormattingUseArenaDateTimeOffset(object context, bool value)
                {
                    MSChartControl msc = GetChartControl(context);
                    msc.SetAxisUseArenaDateTimeOffset(this.Parent.m_axisGetter(this.GetChart(context)).AxisName, value);
                    ChartExtension.RefreshChart(msc.chart1);
                }

                protected override void SetFormattingDateTimeOffset(object context, double value)
                {
                    MSChartControl msc = GetChartControl(context);
                    msc.SetAxisDateTimeOffset(this.Parent.m_axisGetter(this.GetChart(context)).AxisName, value);
                    ChartExtension.RefreshChart(msc.chart1);
                }

                protected override void SetFormattingCulture(object context, CultureInfo value)
                {
                    MSChartControl msc = GetChartControl(context);
                    msc.SetAxisCulture(this.Parent.m_axisGetter(this.GetChart(context)).AxisName, value);
                    ChartExtension.RefreshChart(msc.chart1);
                }

                /// <summary>
                /// History wrappers for the base Formatting setters of an axis. The root path and
                /// History come from the owning ChartProperties, and each lambda resolves the
                /// control by path and calls the context-taking overload with that control's
                /// Properties, whose GetChartControl branch for ChartProperties finds the chart.
                /// The wrappers below follow the same shape.
                /// </summary>
                protected override void SetFormat(FormatEnum oldValue, FormatEnum value)
                {
                    ActionHistoryPath path = this.Parent.m_parent.GetRootPath();
                    this.Parent.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.Parent.m_parent.GetContextByRootPath(path);
                        SetFormat(msc.Properties, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.Parent.m_parent.GetContextByRootPath(path);
                        SetFormat(msc.Properties, oldValue);
                        msc.Properties.Refresh();
                        return true;
                    });
                }

                protected override void SetUseSeparator(bool oldValue, bool value)
                {
                    ActionHistoryPath path = this.Parent.m_parent.GetRootPath();
                    this.Parent.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.Parent.m_parent.GetContextByRootPath(path);
                        SetUseSeparator(msc.Properties, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.Parent.m_parent.GetContextByRootPath(path);
                        SetUseSeparator(msc.Properties, oldValue);
                        msc.Properties.Refresh();
                        return true;
                    });
                }

                protected override void SetPrecision(int oldValue, int value)
                {
                    ActionHistoryPath path = this.Parent.m_parent.GetRootPath();
                    this.Parent.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.Parent.m_parent.GetContextByRootPath(path);
                        SetPrecision(msc.Properties, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.Parent.m_parent.GetContextByRootPath(path);
                        SetPrecision(msc.Properties, oldValue);
                        msc.Properties.Refresh();
                        return true;
                    });
                }

                protected override void SetUseArenaDateTimeOffset(bool oldValue, bool value)
                {
                    ActionHistoryPath path = this.Parent.m_parent.GetRootPath();
                    this.Parent.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.Parent.m_parent.GetContextByRootPath(path);
                        SetUseArenaDateTimeOffset(msc.Properties, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.Parent.m_parent.GetContextByRootPath(path);
                        SetUseArenaDateTimeOffset(msc.Properties, oldValue);
                        msc.Properties.Refresh();
                        return true;
                    });
                }

                protected override void SetDateTimeOffset(double oldValue, double value)
                {
                    ActionHistoryPath path = this.Parent.m_parent.GetRootPath();
                    this.Parent.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.Parent.m_parent.GetContextByRootPath(path);
                        SetDateTimeOffset(msc.Properties, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.Parent.m_parent.GetContextByRootPath(path);
                        SetDateTimeOffset(msc.Properties, oldValue);
                        msc.Properties.Refresh();
                        return true;
                    });
                }

                protected override void SetDateTimeFormat(DateTimeFormatEnum oldValue, DateTimeFormatEnum value)
                {
                    ActionHistoryPath path = this.Parent.m_parent.GetRootPath();
                    this.Parent.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.Parent.m_parent.GetContextByRootPath(path);
                        SetDateTimeFormat(msc.Properties, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.Parent.m_parent.GetContextByRootPath(path);
                        SetDateTimeFormat(msc.Properties, oldValue);
                        msc.Properties.Refresh();
                        return true;
                    });
                }

                protected override void SetCulture(CultureInfo oldValue, CultureInfo value)
                {
                    ActionHistoryPath path = this.Parent.m_parent.GetRootPath();
                    this.Parent.m_parent.History.DoAction(s =>
                    {
                        MSChartControl msc = (MSChartControl)this.Parent.m_parent.GetContextByRootPath(path);
                        SetCulture(msc.Properties, value);
                        msc.Properties.Refresh();
                        return true;
                    }, s =>
                    {
                        MSChartControl msc = (MSChartControl)this.Parent.m_parent.GetContextByRootPath(path);
                        SetCulture(msc.Properties, oldValue);
                        msc.Properties.Refresh();
                        return true;
                    });
                }
            }
        }
        #endregion // Category: Axis
    }
}
