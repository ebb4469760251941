/*
 * Dashboard histogram that counts simulation expression values into columns. Its settings
 * (expression, lower and upper bound, exterior columns) are stored as string custom properties on
 * the first chart series, and HistogramChartProperties edits them and adds or removes that series'
 * points. When the system restarts or the replication changes, InitHistogram turns the current
 * point count and bounds into a list of HistogramInterval buckets and links each visible point to
 * one. Each double value then reported through OnExpressionValueChanged raises the count of the
 * first bucket whose upper edge it does not exceed, and redraws that column.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.Arena.SimanDataProvider;

namespace ELDENIA.Arena.UI.Visualization
{
    public class HistogramChartControl : MSChartControl
    {
        public const string ControlId = "HistogramChartControl";
        
        /// <summary>
        /// Buckets in ascending order of upper edge: a lower exterior, one per interior column,
        /// then an upper exterior; rebuilt by InitHistogram.
        /// </summary>
        private List<HistogramInterval> m_intervals;

        public HistogramChartControl()
        {
            m_intervals = new List<HistogramInterval>();

            DisplayName = "Histogram";
            IconKey = "histogram";
            InitProperties(new HistogramChartProperties(this));
        }

        protected override void InitializeContextMenu(ContextMenuStrip menuStrip)
        {
            base.InitializeContextMenu(menuStrip);
            m_item.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.ExpressionBuilder");
        }

        protected override void InitializeLayout()
        {
            chart1.ChartAreas[0].AxisX.Interval = 1;
            GenerateChart(SeriesChartType.Column, 1, 1, true, false);
            // These defaults are written straight to the series custom properties, bypassing the
            // range checks and undo history of HistogramChartProperties.
            Minimum = 0;
            Maximum = 1;
            ShowExteriorColumns = false;
        }

        protected override void LoadExpressions()
        {
            // At most one expression is loaded: the one stored on the series, and none if that
            // text is empty or missing.
            this.Expressions.Clear();
            string expr = HistogramSeries.GetCustomProperty("expression");

            if (!string.IsNullOrEmpty(expr))
            {
                this.Expressions.Add(new Expression(expr));
            }
        }

        protected override void OnItemClick()
        {
            // Opening the editor is ignored while the layout panel is locked.
            if (!LayoutPanel.Locked)
                BuildExpression();
        }

        public void BuildExpression()
        {
            // The edited text is stored through HistogramChartProperties.Expression, so the change
            // is recorded in the undo history.
            ExpressionEditor editor = new ExpressionEditor();
            ((HistogramChartProperties)Properties).Expression = (string)editor.EditValue(Properties, ((HistogramChartProperties)Properties).Expression);
        }

        public string Expression
        {
            get
            {
                return HistogramSeries.GetCustomProperty("expression");
            }
            set
            {
                HistogramSeries.SetCustomProperty("expression", value);
            }
        }

        /// <summary>
        /// Stored as an invariant-culture string so a value such as 2.5 reads back the same under
        /// any locale; a missing value reads as 0.
        /// </summary>
        public double Minimum
        {
            get
            {
                string min = HistogramSeries.GetCustomProperty("min");

                if (string.IsNullOrEmpty(min))
                {
                    return 0;
                }

                return double.Parse(min, CultureInfo.InvariantCulture);
            }
            set
            {
                HistogramSeries.SetCustomProperty("min", value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Same invariant-culture storage as Minimum; a missing value also reads as 0.
        /// </summary>
        public double Maximum
        {
            get
            {
                string max = HistogramSeries.GetCustomProperty("max");

                if (string.IsNullOrEmpty(max))
                {
                    return 0;
                }

                return double.Parse(max, CultureInfo.InvariantCulture);
            }
            set
            {
                HistogramSeries.SetCustomProperty("max", value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Stored as bool.ToString, that is "True" or "False", which bool.Parse reads back; a
        /// missing value reads as false.
        /// </summary>
        public bool ShowExteriorColumns
        {
            get
            {
                string exterior = HistogramSeries.GetCustomProperty("exteriors");

                if (string.IsNullOrEmpty(exterior))
                {
                    return false;
                }

                return bool.Parse(exterior);
            }
            set
            {
                HistogramSeries.SetCustomProperty("exteriors", value.ToString());
            }
        }

        /// <summary>
        /// All histogram points and settings belong to the first series of the chart.
        /// </summary>
        public Series HistogramSeries
        {
            get
            {
                return chart1.Series[0];
            }
        }

        /// <summary>
        /// A restart and a replication change both start counting again from zero, since
        /// InitHistogram replaces every bucket.
        /// </summary>
        protected override void OnSystemRestarted()
        {
            InitHistogram();
        }

        protected override void OnReplicationChanged()
        {
            base.OnReplicationChanged();
            InitHistogram();
        }

        public override void FinishSimulation(RuntimeState state)
        {
            base.FinishSimulation(state);
            ResetLayout();
        }

        protected override void OnExpressionValueChanged(ExpressionEventArgs args)
        {
            base.OnExpressionValueChanged(args);
            DrawHistogram(args.Expression);
        }

        /// <summary>
        /// Rebuilds the buckets from the current points and bounds and zeroes every visible column.
        /// n counts interior columns only, each of width w, with upper edges Minimum + k*w; columns
        /// can only be set to at least one, which keeps n above zero.
        /// </summary>
        private void InitHistogram()
        {
            m_intervals.Clear();

            int n = HistogramSeries.Points.Count - (ShowExteriorColumns ? 2 : 0);
            // Example: Minimum 0, Maximum 10, exterior columns shown and 7 points give n = 5, w =
            // 2 and edges 0, 2, 4, 6, 8, 10 and double.MaxValue, so bucket k is drawn by point k.
            double upperEdge = Minimum, w = ((Maximum - Minimum) / n);
            // Lower exterior bucket: collects values at or below Minimum. It exists even when
            // hidden, so such values never land in the first interior column.
            m_intervals.Add(new HistogramInterval(Minimum, ShowExteriorColumns));

            for (int i = 0; i < n; i++)
            {
                m_intervals.Add(new HistogramInterval(upperEdge += w)); 
            }

            // Upper exterior bucket: collects everything above the last interior edge, whether
            // shown or not.
            m_intervals.Add(new HistogramInterval(double.MaxValue, ShowExteriorColumns));
            // Without exterior columns there are n points for n + 2 buckets, so point i maps to
            // bucket i + 1, skipping the hidden lower exterior; hidden buckets keep a null Point.
            int bucketOffset = ShowExteriorColumns ? 0 : 1;

            for (int i = 0; i < HistogramSeries.Points.Count; i++)
            {
                DataPoint p = HistogramSeries.Points[i];
                HistogramInterval h = m_intervals[i + bucketOffset];

                // Fresh buckets have a frequency of 0, so this clears each column.
                p.SetValueY(h.Frequency);
                h.Point = p;
            }
            
            chart1.RefreshChart();
        }

        /// <summary>
        /// Buckets cover (previous edge, To], so the first edge not below the value wins: with
        /// edges 0, 2, 4, a value of 3.5 counts in the bucket ending at 4 and a value of exactly 2
        /// in the one ending at 2. Values that are not boxed doubles are ignored, and NaN or
        /// positive infinity match no bucket.
        /// </summary>
        private void DrawHistogram(Expression expr)
        {
            if (expr.Value is double)
            {
                foreach (HistogramInterval h in m_intervals)
                {
                    if ((double)expr.Value <= h.To)
                    {
                        h.Frequency++;

                        // A hidden exterior bucket still counts the value but has no point to
                        // update.
                        if (!h.Shown)
                        {
                            break;
                        }

                        h.Point.SetValueY(h.Frequency);
                        break;
                    }
                }

                chart1.RefreshChart();
            }
        }
    }

    /// <summary>
    /// One histogram bucket: its inclusive upper edge, running count, whether it has a column on
    /// the chart, and the point that draws it.
    /// </summary>
    class HistogramInterval
    {
        private double m_to;
        private DataPoint m_point;
        private int m_frequency;
        private bool m_shown;

        /// <summary>
        /// Point defaults to null and Shown to true unless given.
        /// </summary>
        public HistogramInterval(double to)
            : this(to, null, true)
        {
        }

        public HistogramInterval(double to, bool shown)
            : this(to, null, shown)
        {
        }

        public HistogramInterval(double to, DataPoint point)
            : this(to, point, true)
        {
        }

        public HistogramInterval(double to, DataPoint point, bool shown)
        {
            m_to = to;
            m_point = point;
            m_frequency = 0;
            m_shown = shown;
        }

        public double To
        {
            get
            {
                return m_to;
            }
        }

        public DataPoint Point
        {
            get
            {
                return m_point;
            }
            set
            {
                m_point = value;
            }
        }

        public int Frequency
        {
            get
            {
                return m_frequency;
            }
            set
            {
                m_frequency = value;
            }
        }

        public bool Shown
        {
            get
            {
                return m_shown;
            }
            set
            {
                m_shown = value;
            }
        }
    }
}
