/*
 * Property-grid model for a level chart on a dashboard. It shows the control's expression, fill
 * color, draw style and preview value as editable properties. Each setter runs as an undoable
 * history action that finds the control again from its root path, applies the value and refreshes
 * the grid. Legend, X-axis and palette settings from the general chart properties are overridden
 * with Browsable(false), and the chart type is limited to Bar or Column. Factory overrides supply
 * a level-specific Y axis, data-label font and data-label formatting, and a nested axis scale sets
 * the interval from the visible range.
 */
using System;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.Arena.UI.Visualization.Mvp;

using System.ComponentModel;

namespace ELDENIA.Arena.UI.Visualization
{
    [PGWResourceFileAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.LevelChartProperties")]
    public class LevelChartProperties : ChartProperties
    {
        /// <summary>
        /// Column is passed to the base as the series chart type this control starts with.
        /// </summary>
        public LevelChartProperties(DashboardControl parent)
            : base(parent, System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Column)
        {
        }

        /// <summary>
        /// Only another LevelChartProperties counts as a source, so other chart property kinds are
        /// refused even though they share the base class.
        /// </summary>
        public override bool CanConvertFrom(LayoutControlProperties properties)
        {
            return properties is LevelChartProperties;
        }

        protected override void ConvertFromCore(LayoutControlProperties properties)
        {
            // The base copies the shared chart settings first. The four level values are then
            // written straight to Parent through the Set helpers, so the copy adds no undo entries
            // and does not call Properties.Refresh.
            base.ConvertFromCore(properties);
            LevelChartProperties levelProperties = properties as LevelChartProperties;
            // The cast gives null when a different type is passed, and then only the base settings
            // are copied.
            if (levelProperties != null)
            {
                SetExpression((LevelChartControl)Parent, levelProperties.Expression);
                SetFillColor((LevelChartControl)Parent, levelProperties.FillColor);
                SetDrawStyle((LevelChartControl)Parent, levelProperties.DrawStyle);
                SetPreviewValue((LevelChartControl)Parent, levelProperties.PreviewValue);
            }
        }
        
        /// <summary>
        /// This override and those below keep inherited members out of the property grid while
        /// passing get and set through to the base unchanged.
        /// </summary>
        [Browsable(false)]
        public override ELDENIA.Arena.UI.Visualization.Expressions ExpressionAssistant
        {
            get
            {
                return base.ExpressionAssistant;
            }
        }

        [Browsable(false)]
        public override ELDENIA.ADK.UI.ToolWindows.PGWStruct XAxis
        {
            get
            {
                return base.XAxis;
            }
        }

        [Browsable(false)]
        public override string[] XAxisLabels
        {
            get
            {
                return base.XAxisLabels;
            }
            set
            {
                base.XAxisLabels = value;
            }
        }

        [Browsable(false)]
        public override System.Windows.Forms.DataVisualization.Charting.ChartColorPalette ChartPalette
        {
            get
            {
                return base.ChartPalette;
            }
            set
            {
                base.ChartPalette = value;
            }
        }

        [Browsable(false)]
        public override System.Drawing.Color LegendBackColor
        {
            get
            {
                return base.LegendBackColor;
            }
            set
            {
                base.LegendBackColor = value;
            }
        }

        [Browsable(false)]
        public override System.Windows.Forms.DataVisualization.Charting.ChartDashStyle LegendBorder
        {
            get
            {
                return base.LegendBorder;
            }
            set
            {
                base.LegendBorder = value;
            }
        }

        [Browsable(false)]
        public override System.Drawing.Color LegendBorderColor
        {
            get
            {
                return base.LegendBorderColor;
            }
            set
            {
                base.LegendBorderColor = value;
            }
        }

        [Browsable(false)]
        public override int LegendBorderWidth
        {
            get
            {
                return base.LegendBorderWidth;
            }
            set
            {
                base.LegendBorderWidth = value;
            }
        }

        [Browsable(false)]
        public override System.Drawing.Color LegendColor
        {
            get
            {
                return base.LegendColor;
            }
            set
            {
                base.LegendColor = value;
            }
        }

        [Browsable(false)]
        public override ELDENIA.ADK.UI.ToolWindows.PGWStruct LegendDashboardFont
        {
            get
            {
                return base.LegendDashboardFont;
            }
        }

        [Browsable(false)]
        public override ElementPosition LegendPosition
        {
            get
            {
                return base.LegendPosition;
            }
            set
            {
                base.LegendPosition = value;
            }
        }

        /// <summary>
        /// The attribute names Bar and Column as the chart types for this property; the getter and
        /// setter only delegate to the base.
        /// </summary>
        [TypeConverterItems(System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Bar, System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Column)]
        public override System.Windows.Forms.DataVisualization.Charting.SeriesChartType ChartType
        {
            get
            {
                return base.ChartType;
            }
            set
            {
                base.ChartType = value;
            }
        }

        /// <summary>
        /// This is the visible entry for the expression, because Expression itself is hidden from
        /// the grid and only edited through here or its editor.
        /// </summary>
        [TypeConverter(typeof(ExpressionConverter))]
        [Category("CatBasic")]
        public string ExpressionBuilder
        {
            get
            {
                return this.Expression;
            }
            set
            {
                // Picking the builder item opens the expression builder on the control and returns
                // early, so the stored expression stays as it was and no history entry is made.
                if (value == "<Build Expression...>")
                {
                    ((LevelChartControl)Parent).BuildExpression();
                    return;
                }

                // Any other text goes through the Expression setter, which makes the change
                // undoable.
                this.Expression = value;
            }
        }

        [Browsable(false)]
        [Category("CatBasic")]
        [Editor(typeof(ExpressionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Expression
        {
            get
            {
                return ((LevelChartControl)Parent).Expression;
            }
            set
            {
                // The old value is read before the action is recorded so the undo lambda can put
                // it back.
                string oldVal = this.Expression;
                // The lambdas keep the root path instead of Parent and look up the control from it
                // each time they run.
                ActionHistoryPath path = GetRootPath();
                // The first lambda applies the new value and the second restores the old one. Both
                // refresh the control's property grid and return true.
                History.DoAction(
                    s =>
                    {
                        LevelChartControl ctrl = (LevelChartControl)GetContextByRootPath(path);
                        SetExpression(ctrl, value);
                        ctrl.Properties.Refresh();
                        return true;
                    },
                    s =>
                    {
                        LevelChartControl ctrl = (LevelChartControl)GetContextByRootPath(path);
                        SetExpression(ctrl, oldVal);
                        ctrl.Properties.Refresh();

                        return true;
                    }
                );
            }
        }
        protected void SetExpression(LevelChartControl ctrl, string value)
        {
            ctrl.Expression = value;
        }

        [Category("CatDesign")]
        public System.Drawing.Color FillColor
        {
            get 
            {
               // The fill color lives on the control's LevelPoint, so reading it needs no stored
               // copy here.
               return ((LevelChartControl)Parent).LevelPoint.Color;
            }
            set
            {
                // Same undo pattern as Expression: capture the old color and root path, then
                // record apply and restore actions.
                System.Drawing.Color oldVal = this.FillColor;
                ActionHistoryPath path = GetRootPath();
                History.DoAction(
                    s =>
                    {
                        LevelChartControl ctrl = (LevelChartControl)GetContextByRootPath(path);
                        SetFillColor(ctrl, value);
                        ctrl.Properties.Refresh();
                        return true;
                    },
                    s =>
                    {
                        LevelChartControl ctrl = (LevelChartControl)GetContextByRootPath(path);
                        SetFillColor(ctrl, oldVal);
                        ctrl.Properties.Refresh();

                        return true;
                    }
                );
            }
        }
        protected void SetFillColor(LevelChartControl ctrl, System.Drawing.Color value)
        {
            ctrl.LevelPoint.Color = value;
        }

        [Category("CatDesign")]
        public DrawingStyleEnum DrawStyle
        {
            get
            {
                // The draw style is read back from the chart series rather than kept in a field.
                return GetDrawStyle((LevelChartControl)Parent);
            }
            set
            {
                // Same undo pattern as Expression, with the current style captured as the value to
                // restore.
                DrawingStyleEnum oldVal = this.DrawStyle;
                ActionHistoryPath path = GetRootPath();
                History.DoAction(
                    s =>
                    {
                        LevelChartControl ctrl = (LevelChartControl)GetContextByRootPath(path);
                        SetDrawStyle(ctrl, value);
                        ctrl.Properties.Refresh();
                        return true;
                    },
                    s =>
                    {
                        LevelChartControl ctrl = (LevelChartControl)GetContextByRootPath(path);
                        SetDrawStyle(ctrl, oldVal);
                        ctrl.Properties.Refresh();

                        return true;
                    }
                );
            }
        }
        protected DrawingStyleEnum GetDrawStyle(LevelChartControl ctrl)
        {
            // The style is kept as the "DrawingStyle" custom property on the first series. A
            // missing or empty value means DrawingStyleEnum.Default.
            string storedStyle = ctrl.chart1.Series[0].GetCustomProperty("DrawingStyle");
            if (!string.IsNullOrEmpty(storedStyle))
            {
                // Enum.Parse throws if the stored text is not a name of DrawingStyleEnum.
                return (DrawingStyleEnum)Enum.Parse(typeof(DrawingStyleEnum), storedStyle);
            }

            return DrawingStyleEnum.Default;
        }
        protected void SetDrawStyle(LevelChartControl ctrl, DrawingStyleEnum value)
        {
            // The enum's name is written, which is the form GetDrawStyle parses back. RefreshChart
            // then redraws the chart with the new style.
            ctrl.chart1.Series[0].SetCustomProperty("DrawingStyle", value.ToString());
            ctrl.chart1.RefreshChart();
        }

        [Category("CatBasic")]
        public double PreviewValue
        {
            get
            {
                // The preview value is the first Y value of the control's LevelPoint.
                return ((LevelChartControl)Parent).LevelPoint.YValues[0];
            }
            set
            {
                // Same undo pattern as the other setters, with the current Y value as the one to
                // restore.
                double oldVal = PreviewValue;
                ActionHistoryPath path = GetRootPath();
                History.DoAction(
                    s =>
                    {
                        LevelChartControl ctrl = (LevelChartControl)GetContextByRootPath(path);
                        SetPreviewValue(ctrl, value);
                        ctrl.Properties.Refresh();
                        return true;
                    },
                    s =>
                    {
                        LevelChartControl ctrl = (LevelChartControl)GetContextByRootPath(path);
                        SetPreviewValue(ctrl, oldVal);
                        ctrl.Properties.Refresh();

                        return true;
                    }
                );
            }
        }
        protected void SetPreviewValue(LevelChartControl ctrl, double value)
        {
            // The point's Y value is set and the chart refreshed so the level shows the new
            // preview at once.
            ctrl.LevelPoint.SetValueY(value);
            ctrl.chart1.RefreshChart();
        }

        protected override ChartPropertiesAxis CreateYAxis()
        {
            // The Y axis wrapper is bound to AxisY of the first chart area; the delegate fetches
            // it from whatever chart it is given.
            return new LevelChartPropertiesAxis(this, chart => chart.ChartAreas[0].AxisY);
        }

        protected override DashboardFont CreateDataLabelsFont()
        {
            // The font wrapper reads and writes DataLabelsFont through the two delegates and is
            // given "the data label" as its text.
            return new DashboardFont(() => DataLabelsFont, font => DataLabelsFont = font, "the data label");
        }

        protected override DataLabelsFormatting CreateDataLabelsFormat()
        {
            // Returns the level-specific formatting class nested below.
            return new LevelChartDataLabelsFormatting(this);
        }

        #region Help Topic

        public override string HelpTopic
        {
            // The help file name shown for this control's properties.
            get { return @"Dashboard_Controls_-_Level.htm"; }
        }

        #endregion

        #region LevelChartPropertiesAxis Class

        /// <summary>
        /// Differs from the base axis only in the scale object it creates.
        /// </summary>
        public class LevelChartPropertiesAxis:ChartPropertiesAxis
        {
            public LevelChartPropertiesAxis(ChartProperties parent, Func<System.Windows.Forms.DataVisualization.Charting.Chart, System.Windows.Forms.DataVisualization.Charting.Axis> axisGetter)
                : base(parent, axisGetter)
            { }

            /// <summary>
            /// Gives the axis the level scale, which changes how the interval is worked out.
            /// </summary>
            protected override ChartPropertiesAxisScale CreateAxisScale()
            {
                return new LevelChartPropertiesAxisScale(this);
            }

            #region LevelChartPropertiesAxisScale Class

            public class LevelChartPropertiesAxisScale:ChartPropertiesAxisScale
            {
                public LevelChartPropertiesAxisScale(ChartPropertiesAxis parent) : base(parent) { }

                protected override void RefreshInterval(System.Windows.Forms.DataVisualization.Charting.Chart chart)
                {
                    // When both bounds are automatic, Interval is set to 0, which the chart
                    // library treats as automatic.
                    if (GetAutoMaximum() && GetAutoMinimum())
                    {
                        ((LevelChartPropertiesAxis)m_parent).m_axisGetter(chart).Interval = 0;
                        return;
                    }

                    // The chart is refreshed first so Minimum and Maximum hold the bounds now in
                    // use before they are read.
                    chart.RefreshChart();
                    double min = ((LevelChartPropertiesAxis)m_parent).m_axisGetter(chart).Minimum;
                    double max = ((LevelChartPropertiesAxis)m_parent).m_axisGetter(chart).Maximum;
                    ((LevelChartPropertiesAxis)m_parent).m_axisGetter(chart).Interval = (max - min) / 2;
                }
            }

            #endregion
        }
        
        #endregion



        #region LevelChartDataLabelsFormatting

        /// <summary>
        /// Adds nothing to the base formatting except its own localization resource file.
        /// </summary>
        [PGWResourceFileAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.LevelChartDataLabelsFormatting")]
        public class LevelChartDataLabelsFormatting : ChartProperties.DataLabelsFormatting
        {
            /// <summary>
            /// The context is passed straight to the base formatting class.
            /// </summary>
            public LevelChartDataLabelsFormatting(ChartProperties context) : base(context) { }

        }

        #endregion


    }
}
