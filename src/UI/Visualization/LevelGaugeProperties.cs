/*
 * Exposes the gauge's scale settings and its expression to the property grid, and saves and
 * restores them as a small XML fragment. GetControlProperties writes one LevelGauge element with a
 * child element for each setting. SetControlProperties matches those child names, in any order,
 * and applies each value to the scale. Every settable property wraps its change in a pair of
 * lambdas, one applying the new value and one restoring the old, and passes them to
 * History.DoAction. Both lambdas find the gauge through a root path captured at set time instead
 * of using m_control, then refresh the grid.
 */
using System;
using ELDENIA.ADK.UI.BusinessClasses;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.ComponentModel;
using System.Xml;
using ELDENIA.ADK.UI.ToolWindows;
using System.Drawing.Design;
using System.Windows.Forms;
using TB.Instruments;

namespace ELDENIA.Arena.UI.Visualization
{
    [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Level.LevelGaugeProperties")]
    class LevelGaugeProperties : DashboardControlProperties
    {
        /// <summary>
        /// This is the scale instance taken from the parent gauge. The getters and the XML methods
        /// read and write it directly.
        /// </summary>
        protected SlidingScale m_control;

        public LevelGaugeProperties(LevelGauge parent)
            : base(parent)
        {
            // The parent must already have run InitializeComponent, or this captures null.
            m_control = parent.slidingScale1;
        }

        public override string GetControlProperties()
        {
            StringBuilder sBuilder = new StringBuilder();
            // The writer fills sBuilder through a StringWriter. No WriteStartDocument call is
            // made, so the result is a bare element with no XML declaration.
            XmlTextWriter xWriter = new XmlTextWriter(new System.IO.StringWriter(sBuilder));
            xWriter.WriteStartElement("LevelGauge");
            // ColorTranslator.ToHtml writes a known color by name, for example White as "White",
            // and any other color as #RRGGBB. Alpha is not written. FromHtml reads both forms
            // back.
            xWriter.WriteElementString("backcolor", ColorTranslator.ToHtml(m_control.BackColor));
            // Invariant culture keeps 37.5 as "37.5" even where the decimal separator is a comma.
            // This matches the invariant parse on load.
            xWriter.WriteElementString("value",m_control.Value.ToString(CultureInfo.InvariantCulture));
            xWriter.WriteElementString("scaleRange", m_control.ScaleRange.ToString(CultureInfo.InvariantCulture));
            xWriter.WriteElementString("largeTicksCount", m_control.LargeTicksCount.ToString());
            xWriter.WriteElementString("largeTicksLength", m_control.LargeTicksLength.ToString());
            xWriter.WriteElementString("smallTicksCount", m_control.SmallTickCount.ToString());
            xWriter.WriteElementString("smallTicksLength", m_control.SmallTickLength.ToString());
            // bool.ToString gives "True" or "False", which bool.Parse accepts on load.
            xWriter.WriteElementString("shadowEnabled", m_control.ShadowEnabled.ToString());
            xWriter.WriteElementString("shadowColor",ColorTranslator.ToHtml(m_control.ShadowColor));
            xWriter.WriteElementString("needleColor", ColorTranslator.ToHtml(m_control.NeedleColor));
            // Enum values are stored by name, for example "Horizontal", and are read back with
            // Enum.Parse.
            xWriter.WriteElementString("orientation", m_control.Orientation.ToString());
            xWriter.WriteElementString("borderstyle", m_control.BorderStyle.ToString());
            xWriter.WriteElementString("expression",((LevelGauge)Parent).Expression);
            xWriter.WriteEndElement();
            // Closing the writer flushes any buffered output into sBuilder, so ToString below sees
            // the complete element.
            xWriter.Close();

            return sBuilder.ToString();
        }

        public override void SetControlProperties(string layout)
        {
            // A null or empty layout leaves every current setting unchanged.
            if (!string.IsNullOrEmpty(layout))
            {
                // An exception anywhere below, such as a bad number, an unknown enum name or
                // malformed XML, is swallowed by the empty catch. Settings applied before that
                // point stay, and the rest of the fragment is not read.
                try
                {
                    XmlTextReader xReader = new XmlTextReader(new System.IO.StringReader(layout));
                    // A DOCTYPE in the layout makes Read throw, and a null resolver means no
                    // external resources are fetched.
                    xReader.DtdProcessing = DtdProcessing.Prohibit;
                    xReader.XmlResolver = null;
                    // Every node is visited, and only element names are matched, at any depth. The
                    // LevelGauge root and unknown names fall through to the default case. If a
                    // name appears twice, the later value is the one kept.
                    while (xReader.Read())
                    {
                        if (xReader.NodeType == XmlNodeType.Element)
                        {
                            switch (xReader.Name)
                            {
                                case "backcolor":
                                    // ReadString returns the element's text content and moves the
                                    // reader past it.
                                    m_control.BackColor = ColorTranslator.FromHtml(xReader.ReadString());
                                    break;
                                case "value":
                                    m_control.Value = double.Parse(xReader.ReadString(),CultureInfo.InvariantCulture);
                                    break;
                                case "scaleRange":
                                    m_control.ScaleRange = double.Parse(xReader.ReadString(),CultureInfo.InvariantCulture) ;
                                    break;
                                case "largeTicksCount":
                                    // int.Parse uses the current culture here, just as the
                                    // ToString calls on the save side do.
                                    m_control.LargeTicksCount =int.Parse(xReader.ReadString());
                                    break;
                                case "largeTicksLength":
                                    m_control.LargeTicksLength =int.Parse(xReader.ReadString());
                                    break;
                                case "smallTicksCount":
                                    m_control.SmallTickCount = int.Parse(xReader.ReadString());
                                    break;
                                case "smallTicksLength":
                                    m_control.SmallTickLength = int.Parse(xReader.ReadString());
                                    break;
                                case "shadowEnabled":
                                    m_control.ShadowEnabled = bool.Parse(xReader.ReadString());
                                    break;
                                case "shadowColor":
                                    m_control.ShadowColor = ColorTranslator.FromHtml(xReader.ReadString());
                                    break;
                                case "needleColor":
                                    m_control.NeedleColor = ColorTranslator.FromHtml(xReader.ReadString());
                                    break;
                                case "orientation":
                                    // Enum.Parse is case-sensitive by default, so "horizontal"
                                    // would throw and stop the load.
                                    m_control.Orientation = (Orientation)Enum.Parse(typeof(Orientation),xReader.ReadString());
                                    break;
                                case "borderstyle":
                                    m_control.BorderStyle = (BorderStyle)Enum.Parse(typeof(BorderStyle),xReader.ReadString());
                                    break;
                                case "expression":
                                    ((LevelGauge)Parent).Expression=xReader.ReadString();
                                    break;
                                default:
                                    break;
                
                            }
                        }
                    }
                    // This is reached only when every element parsed without an exception.
                    xReader.Close();
 
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Moves the needle directly through an undoable action, without changing the expression.
        /// Its getter is what the grid shows.
        /// </summary>
        public double PreviewValue
        {
            get { return m_control.Value; }
            set 
            {
                // The current value is captured before DoAction, so the undo lambda restores what
                // was displayed at set time. For example, setting 40 to 75 gives an undo back to
                // 40.
                double oldVal = m_control.Value;
                // Both lambdas resolve the gauge from this path each time they run, rather than
                // holding m_control or Parent.
                ELDENIA.ADK.UI.ActionHistoryPath rootPath = GetRootPath();
                // The first lambda applies the new value and the second restores oldVal. Both
                // return true.
                History.DoAction((s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.Value = value;
                    // Refreshing keeps the property grid in step with the value the lambda just
                    // wrote.
                    ctl.Properties.Refresh();
                    return true;
                }
                , (s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.Value = oldVal;
                    ctl.Properties.Refresh();
                    return true;
                }
                );
            }
        }

        [Category("CatAppearance")]
        public Color BackColor
        {
            // This is the scale's background. The designer code sets it to White, and it is saved
            // as "backcolor".
            get { return m_control.BackColor; }
            set 
            {
                Color oldVal = m_control.BackColor;
                ELDENIA.ADK.UI.ActionHistoryPath rootPath = GetRootPath();
                History.DoAction((s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.BackColor = value;
                    ctl.Properties.Refresh();
                    return true;
                }
                , (s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.BackColor = oldVal;
                    ctl.Properties.Refresh();
                    return true;
                }
                );


            }
        }
        /// <summary>
        /// Exposes the scale's BorderStyle under the name Border. It is saved in the layout as
        /// "borderstyle".
        /// </summary>
        [Category("CatAppearance")]
        public BorderStyle Border
        {
            get { return m_control.BorderStyle; }
            set
            {
                BorderStyle oldVal = m_control.BorderStyle;
                ELDENIA.ADK.UI.ActionHistoryPath rootPath = GetRootPath();
                History.DoAction((s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.BorderStyle = value;
                    ctl.Properties.Refresh();
                    return true;
                }
                , (s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.BorderStyle = oldVal;
                    ctl.Properties.Refresh();
                    return true;
                }
                );
            }
        }
        /// <summary>
        /// The grid opens the same ExpressionEditor here that OnItemClick opens from the menu, F2
        /// or a double-click.
        /// </summary>
        [Category("CatBasic")]
        [Editor(typeof(ExpressionEditor), typeof(UITypeEditor))]
        public string Expression
        {
            // The value lives on the gauge, not on the scale, because LoadExpressions reads it
            // there.
            get { return ((LevelGauge)Parent).Expression; }
            set 
            {
                // The old value comes through the getter, and so from the parent gauge.
                string oldVal = Expression;
                ELDENIA.ADK.UI.ActionHistoryPath rootPath = GetRootPath();
                History.DoAction((s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    // This writes the gauge's Expression, not the scale, so the needle only moves
                    // once the expression list is rebuilt from it and produces a double.
                    ctl.Expression = value;
                    ctl.Properties.Refresh();
                    return true;
                }
                , (s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.Expression = oldVal;
                    ctl.Properties.Refresh();
                    return true;
                }
                );
            }
        }

        /// <summary>
        /// DefaultValue only affects the grid: a value other than 100.0 shows in bold, and Reset
        /// returns to 100.0. It does not set the scale's initial range.
        /// </summary>
        [Category("CatAppearance")]
        [DefaultValue(typeof(double), "100.0")]
        [Description("The visible range of the scale.")]
        public double ScaleRange
        {
            get { return m_control.ScaleRange; }
            set 
            {
                // The old value is read through this property's getter, which returns the live
                // scale value.
                double oldVal = this.ScaleRange;
                ELDENIA.ADK.UI.ActionHistoryPath rootPath = GetRootPath();
                History.DoAction((s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.ScaleRange = value;
                    ctl.Properties.Refresh();
                    return true;
                }
                , (s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.ScaleRange = oldVal;
                    ctl.Properties.Refresh();
                    return true;
                }
                );
            }
        }
 
        /// <summary>
        /// The XML element name "largeTicksCount" matches this property name. The grid's default of
        /// 5 is not applied to the scale.
        /// </summary>
        [DefaultValue(typeof(int), "5")]
        [Category("CatAppearance")]
        [Description("The number of large ticks.")]
        public int LargeTicksCount
        {
            get { return m_control.LargeTicksCount; }
            set 
            {
                int oldVal = this.LargeTicksCount;
                ELDENIA.ADK.UI.ActionHistoryPath rootPath = GetRootPath();
                History.DoAction((s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.LargeTicksCount = value;
                    ctl.Properties.Refresh();
                    return true;
                }
                , (s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.LargeTicksCount = oldVal;
                    ctl.Properties.Refresh();
                    return true;
                }
                );
            }
        }
        [Category("CatAppearance")]
        [Description("The length of large ticks.")]
        [DefaultValue(typeof(int), "15")]
        public int LargeTicksLength
        {
            // This is stored under "largeTicksLength" and parsed with int.Parse on load.
            get { return m_control.LargeTicksLength; }
            set
            {
                int oldVal = this.LargeTicksLength;
                ELDENIA.ADK.UI.ActionHistoryPath rootPath = GetRootPath();
                History.DoAction((s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.LargeTicksLength = value;
                    ctl.Properties.Refresh();
                    return true;
                }
                , (s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.LargeTicksLength = oldVal;
                    ctl.Properties.Refresh();
                    return true;
                }
                );
            }
        }

        /// <summary>
        /// The grid name SmallTicksCount maps to the scale's SmallTickCount. In the layout it is
        /// stored as "smallTicksCount".
        /// </summary>
        [Description("The number of small ticks.")]
        [Category("CatAppearance")]
        [DefaultValue(typeof(int), "4")]
        public int SmallTicksCount
        {
            get { return m_control.SmallTickCount; }
            set 
            {
                int oldVal = this.SmallTicksCount;
                ELDENIA.ADK.UI.ActionHistoryPath rootPath = GetRootPath();
                History.DoAction((s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.SmallTickCount = value;
                    ctl.Properties.Refresh();
                    return true;
                }
                , (s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.SmallTickCount = oldVal;
                    ctl.Properties.Refresh();
                    return true;
                }
                );
            }
        }
        /// <summary>
        /// Maps to the scale's SmallTickLength and is saved as "smallTicksLength".
        /// </summary>
        [DefaultValue(typeof(int), "10")]
        [Category("CatAppearance")]
        [Description("The length of small ticks.")]
        public int SmallTicksLength
        {
            get { return m_control.SmallTickLength; }
            set 
            {
                int oldVal = this.SmallTicksLength;
                ELDENIA.ADK.UI.ActionHistoryPath rootPath = GetRootPath();
                History.DoAction((s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.SmallTickLength = value;
                    ctl.Properties.Refresh();
                    return true;
                }
                , (s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.SmallTickLength = oldVal;
                    ctl.Properties.Refresh();
                    return true;
                }
                );
            }
        }
        /// <summary>
        /// This is saved as the text "True" or "False", and a load applies it through bool.Parse.
        /// </summary>
        [Description("Is the shadow enabled?")]
        [DefaultValue(typeof(bool), "true")]
        [Category("CatAppearance")]
        public bool ShadowEnabled
        {
            get { return m_control.ShadowEnabled; }
            set 
            {
                bool oldVal = this.ShadowEnabled;
                ELDENIA.ADK.UI.ActionHistoryPath rootPath = GetRootPath();
                History.DoAction((s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.ShadowEnabled = value;
                    ctl.Properties.Refresh();
                    return true;
                }
                , (s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.ShadowEnabled = oldVal;
                    ctl.Properties.Refresh();
                    return true;
                }
                );
            }
        }
        /// <summary>
        /// Saved with ColorTranslator.ToHtml, so Black is stored as "Black".
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [Category("CatAppearance")]
        [Description("The shadow color of the component.")]
        public Color ShadowColor
        {
            get { return m_control.ShadowColor; }
            set 
            {
                Color oldVal = ShadowColor;
                ELDENIA.ADK.UI.ActionHistoryPath rootPath = GetRootPath();
                History.DoAction((s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.ShadowColor = value;
                    ctl.Properties.Refresh();
                    return true;
                }
                , (s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.ShadowColor = oldVal;
                    ctl.Properties.Refresh();
                    return true;
                }
                );
            }
        }
        /// <summary>
        /// The needle color is saved as "needleColor", through the same HTML color form used for
        /// the other colors.
        /// </summary>
        [Category("CatAppearance")]
        [Description("The color of the scala needle.")]
        [DefaultValue(typeof(Color), "Blue")]
        public Color NeedleColor
        {
            get { return m_control.NeedleColor; }
            set 
            {
                Color oldVal = this.NeedleColor;
                ELDENIA.ADK.UI.ActionHistoryPath rootPath = GetRootPath();
                History.DoAction((s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.NeedleColor = value;
                    ctl.Properties.Refresh();
                    return true;
                }
                , (s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.NeedleColor = oldVal;
                    ctl.Properties.Refresh();
                    return true;
                }
                );
            }
        }
        /// <summary>
        /// This is saved by enum name under "orientation". A name Enum.Parse cannot match ends the
        /// load at that element.
        /// </summary>
        [Description("The orientation of the control.")]
        [DefaultValue(typeof(Orientation), "Horizontal")]
        [Category("CatAppearance")]
        public Orientation Orientation
        {
            get { return m_control.Orientation; }
            set 
            {
                // The old orientation is read through this property's getter before the actions
                // are built, so undo restores the value displayed at set time.
                Orientation oldVal = this.Orientation;
                ELDENIA.ADK.UI.ActionHistoryPath rootPath = GetRootPath();
                History.DoAction((s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.Orientation = value;
                    ctl.Properties.Refresh();
                    return true;
                }
                , (s) =>
                {
                    LevelGauge ctl = (LevelGauge)GetContextByRootPath(rootPath);
                    ctl.slidingScale1.Orientation = oldVal;
                    ctl.Properties.Refresh();
                    return true;
                }
                );
            }
        }
    }
}
