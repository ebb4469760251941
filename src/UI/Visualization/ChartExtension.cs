/*
 * Fills a chart with random sample data and makes sure it has a title and a legend. The
 * chart-bound overloads read the Y axis of the first chart area, use 0 and 100 when its bounds are
 * unset (NaN), and pass them to the range-based overloads. Those overloads draw every value from
 * one shared Random.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;
using System.Linq;
using System.Drawing;

namespace ELDENIA.Arena.UI.Visualization {
    public static class ChartExtension {
        static Random _random;

        static ChartExtension() {
            _random = new Random();
        }

        /// <summary>
        /// Returns a uniform value in [min, max), truncated to a whole number when the range is
        /// wider than 4. For example, with min 0 and max 100, a draw of 0.4567 gives 45.67, which
        /// becomes 45; with min 0 and max 2, 0.4567 gives 0.9134, kept as is.
        /// </summary>
        static double GetNext(double min, double max) {
            double val = (_random.NextDouble() * (max - min)) + min;
            if ((max - min) > 4) {
                val = Math.Truncate(val);
            }

            return val;
        }

        static double GetMin(this Axis axis) {
            if (!double.IsNaN(axis.Minimum)) return axis.Minimum;
            else return 0;
        }

        static double GetMax(this Axis axis) {
            if (!double.IsNaN(axis.Maximum)) return axis.Maximum;
            else return 100;
        }

        public static Series GenerateSeries(this Chart ch, SeriesChartType type) {
            var axis = ch.ChartAreas[0].AxisY;

            // The point count matches the longest existing series, or is 5 when the chart has
            // none.
            return GenerateSeries(type, axis.GetMin(), axis.GetMax(), ch.Series.Count > 0 ? ch.Series.Max(s=>s.Points.Count) : 5);
        }

        public static Series GenerateSeries(SeriesChartType type, double min, double max, int points ) {

            var s = new Series();
            s.ChartType = type;

            for (int i = 0; i < points; i++) {
                s.Points.Add(GetNext(min, max));
            }

            return s;
        }

        public static DataPoint[] GeneratePoints(this Chart ch, int count) {
            var axis = ch.ChartAreas[0].AxisY;

            return GeneratePoints(axis.GetMin(), axis.GetMax(), count);
        }

        public static DataPoint[] GeneratePoints(double min, double max, int count) {
            var values = new List<DataPoint>();
            for (int i = 0; i < count; i++) {
                DataPoint p = new DataPoint();
                p.SetValueY(GetNext(min, max));
                values.Add(p);
            }

            return values.ToArray();
        }

        public static void ValidateTitle(this Chart chart) {
            if (chart.Titles.Count == 0) {
                chart.Titles.Add(new System.Windows.Forms.DataVisualization.Charting.Title());
            }
        }

        public static void ValidateLegend(this Chart chart) {
            if (chart.Legends.Count == 0) {
                // The legend is added only when none exists, so repeated calls never add
                // duplicates; it starts disabled.
                var lg = new Legend("Legend1");
                lg.Enabled = false;
                lg.BackColor = Color.Transparent;
                chart.Legends.Add(lg);

            }
        }

        public static void RefreshChart(this Chart chart) {
            // Only the first chart area's axes are rescaled.
            chart.ChartAreas[0].RecalculateAxesScale();
        }
    }
}
