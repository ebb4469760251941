// Stand-in for the drawing of System.Windows.Forms.DataVisualization.Charting.Chart: paints plainly the titles, the
// legend and the first chart area with its axes and each series' points as bars, a line or pie slices. No 3D, no styles
// beyond colour.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>Paints one chart on one Graphics.</summary>
    internal class ChartPainter
    {
        private readonly Chart m_chart;
        private readonly Graphics m_graphics;
        private readonly Color[] m_palette;

        public ChartPainter(Chart chart, Graphics graphics)
        {
            m_chart = chart;
            m_graphics = graphics;
            m_palette = GetPalette(chart.Palette);
        }

        public void Paint(Rectangle bounds)
        {
            using (SolidBrush brush = new SolidBrush(m_chart.BackColor))
            {
                m_graphics.FillRectangle(brush, bounds);
            }
            Rectangle rest = Rectangle.Inflate(bounds, -4, -4);
            foreach (Title title in m_chart.Titles.Where(t => t.Visible && t.Text.Length > 0))
            {
                Font font = title.Font ?? DataPointCustomProperties.DefaultFont;
                Size size = Measure(title.Text, font);
                string align = title.Alignment.ToString();
                Rectangle box = Dock(ref rest, title.Docking, size, align.EndsWith("Left") ? StringAlignment.Near : align.EndsWith("Right") ? StringAlignment.Far : StringAlignment.Center);
                Fill(title.BackColor, box);
                DrawText(title.Text, font, title.ForeColor, box.Location);
            }
            // Only the first enabled legend is drawn here, whereas the library lays out and draws
            // every enabled legend of the chart.
            Legend legend = m_chart.Legends.FirstOrDefault(l => l.Enabled);
            if (legend != null)
            {
                PaintLegend(legend, ref rest);
            }
            // Only the first chart area is painted, and only when more than 10 pixels remain each
            // way; the library positions and paints every visible chart area.
            if (m_chart.ChartAreas.Count > 0 && rest.Width > 10 && rest.Height > 10)
            {
                PaintArea(m_chart.ChartAreas[0], rest);
            }
        }

        #region Legend

        private void PaintLegend(Legend legend, ref Rectangle rest)
        {
            List<KeyValuePair<string, Color>> entries = new List<KeyValuePair<string, Color>>();
            List<Series> series = m_chart.Series.ToList();
            if (series.Count > 0 && IsPie(series[0]))
            {
                int i = 0;
                foreach (DataPoint point in series[0].Points)
                {
                    string text = point.LegendText.Length > 0 ? point.LegendText : point.AxisLabel.Length > 0 ? point.AxisLabel : "Point " + (i + 1);
                    entries.Add(new KeyValuePair<string, Color>(text, GetColor(series[0], point, i++)));
                }
            }
            else
            {
                for (int i = 0; i < series.Count; i++)
                {
                    entries.Add(new KeyValuePair<string, Color>(series[i].LegendText.Length > 0 ? series[i].LegendText : series[i].Name, GetColor(series[i], null, i)));
                }
            }
            if (entries.Count == 0)
            {
                return;
            }
            Font font = legend.Font ?? DataPointCustomProperties.DefaultFont;
            bool row = legend.Docking == Docking.Top || legend.Docking == Docking.Bottom;
            int lineHeight = Measure("Ag", font).Height;
            int[] widths = entries.Select(e => lineHeight + 4 + Measure(e.Key, font).Width).ToArray();
            Size size = row ? new Size(widths.Sum() + 4, lineHeight + 4) : new Size(widths.Max() + 4, entries.Count * lineHeight + 4);
            Rectangle box = Dock(ref rest, legend.Docking, size, legend.Alignment);
            Fill(legend.BackColor, box);
            if (!legend.BorderColor.IsEmpty && legend.BorderWidth > 0 && legend.BorderDashStyle != ChartDashStyle.NotSet)
            {
                using (Pen pen = new Pen(legend.BorderColor, legend.BorderWidth))
                {
                    pen.DashStyle = (DashStyle)Enum.Parse(typeof(DashStyle), legend.BorderDashStyle.ToString());
                    m_graphics.DrawRectangle(pen, box.X, box.Y, box.Width - 1, box.Height - 1);
                }
            }
            Point at = new Point(box.X + 2, box.Y + 2);
            for (int i = 0; i < entries.Count; i++)
            {
                Fill(entries[i].Value, new Rectangle(at.X, at.Y + 2, lineHeight - 4, lineHeight - 4));
                DrawText(entries[i].Key, font, legend.ForeColor, new Point(at.X + lineHeight, at.Y));
                at = row ? new Point(at.X + widths[i], at.Y) : new Point(at.X, at.Y + lineHeight);
            }
        }

        #endregion

        #region Chart area

        private void PaintArea(ChartArea area, Rectangle rest)
        {
            List<Series> series = m_chart.Series.Where(s => s.ChartArea.Length == 0 || s.ChartArea == area.Name).ToList();
            if (series.Count > 0 && IsPie(series[0]))
            {
                // A Doughnut or Pyramid series is painted as a plain filled pie here, whereas the
                // library draws a ring for Doughnut and a stacked pyramid for Pyramid.
                PaintPie(series[0], rest);
                return;
            }
            area.RecalculateAxesScale();
            // Bar charts lay the X axis (the categories) upright and the Y axis (the values) across.
            bool horizontal = series.Any(s => (s.ChartType >= SeriesChartType.Bar && s.ChartType <= SeriesChartType.StackedBar100) || s.ChartType == SeriesChartType.RangeBar);
            Axis upright = horizontal ? area.AxisX : area.AxisY;
            Axis across = horizontal ? area.AxisY : area.AxisX;
            Font font = DataPointCustomProperties.DefaultFont;
            int lineHeight = Measure("Ag", font).Height;

            List<KeyValuePair<double, string>> uprightLabels = GetLabels(area, upright, series);
            List<KeyValuePair<double, string>> acrossLabels = GetLabels(area, across, series);
            int left = uprightLabels.Select(l => Measure(l.Value, font).Width).DefaultIfEmpty(0).Max() + (upright.Title.Length > 0 ? lineHeight : 0) + 4;
            int bottom = (acrossLabels.Any(l => l.Value.Length > 0) ? lineHeight : 0) + (across.Title.Length > 0 ? lineHeight : 0) + 4;
            Rectangle plot = new Rectangle(rest.X + left, rest.Y + lineHeight / 2, rest.Width - left - 8, rest.Height - bottom - lineHeight / 2);
            if (plot.Width < 4 || plot.Height < 4)
            {
                return;
            }
            Fill(area.BackColor, plot);

            using (Pen gridPen = new Pen(Color.LightGray))
            {
                foreach (KeyValuePair<double, string> label in uprightLabels)
                {
                    float y = Map(upright, label.Key, plot, true);
                    if (upright.MajorGrid.Enabled)
                    {
                        m_graphics.DrawLine(gridPen, plot.Left, y, plot.Right, y);
                    }
                    DrawText(label.Value, font, Color.Black, new Point(plot.Left - 2 - Measure(label.Value, font).Width, (int)y - lineHeight / 2));
                }
                foreach (KeyValuePair<double, string> label in acrossLabels)
                {
                    float x = Map(across, label.Key, plot, false);
                    if (across.MajorGrid.Enabled)
                    {
                        m_graphics.DrawLine(gridPen, x, plot.Top, x, plot.Bottom);
                    }
                    DrawText(label.Value, font, Color.Black, new Point((int)x - Measure(label.Value, font).Width / 2, plot.Bottom + 2));
                }
            }
            if (upright.Enabled != AxisEnabled.False)
            {
                m_graphics.DrawLine(Pens.Black, plot.Left, plot.Top, plot.Left, plot.Bottom);
                GraphicsState state = m_graphics.Save();
                m_graphics.TranslateTransform(rest.X, plot.Top + plot.Height / 2 + Measure(upright.Title, font).Width / 2);
                m_graphics.RotateTransform(-90);
                DrawText(upright.Title, font, Color.Black, Point.Empty);
                m_graphics.Restore(state);
            }
            if (across.Enabled != AxisEnabled.False)
            {
                m_graphics.DrawLine(Pens.Black, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
                DrawText(across.Title, font, Color.Black, new Point(plot.Left + plot.Width / 2 - Measure(across.Title, font).Width / 2, rest.Bottom - lineHeight));
            }

            m_graphics.SetClip(plot);
            // The stacked bar and column types are placed side by side like plain bars, one slot
            // per series, whereas the library stacks them on one another (and scales the 100 types
            // to a full total).
            List<Series> bars = series.Where(IsBar).ToList();
            for (int i = 0; i < series.Count; i++)
            {
                PaintSeries(area, series[i], i, bars.IndexOf(series[i]), bars.Count, plot, horizontal);
            }
            m_graphics.ResetClip();
        }

        /// <summary>
        /// The steps of an axis with their labels (empty while labels are off): the numbers, or for points at 1, 2, 3 ...
        /// the points' axis labels where set.
        /// </summary>
        private List<KeyValuePair<double, string>> GetLabels(ChartArea area, Axis axis, List<Series> series)
        {
            List<KeyValuePair<double, string>> labels = new List<KeyValuePair<double, string>>();
            double step = axis.PaintInterval;
            if (axis.Enabled == AxisEnabled.False || !(step > 0) || series.Count == 0)
            {
                return labels;
            }
            bool isX = axis.AxisName == AxisName.X;
            ChartValueType valueType = isX ? series[0].XValueType : series[0].YValueType;
            double start = isX && area.XIndexed ? axis.Minimum + step : Math.Ceiling(axis.Minimum / step) * step;
            for (double value = start; value <= axis.Maximum + step / 1e6; value += step)
            {
                string text = axis.LabelStyle.Enabled ? null : string.Empty;
                int index = (int)Math.Round(value) - 1;
                if (isX && area.XIndexed)
                {
                    if (index < 0 || index >= series.Max(s => s.Points.Count))
                    {
                        continue;
                    }
                    text = text ?? series.Where(s => index < s.Points.Count && s.Points[index].AxisLabel.Length > 0).Select(s => s.Points[index].AxisLabel).FirstOrDefault();
                }
                labels.Add(new KeyValuePair<double, string>(value, text ?? FormatNumber(axis, ChartElementType.AxisLabels, valueType, value, axis.LabelStyle.Format)));
            }
            return labels;
        }

        private void PaintSeries(ChartArea area, Series series, int seriesIndex, int barIndex, int barCount, Rectangle plot, bool horizontal)
        {
            Axis position = area.AxisX;
            Axis value = area.AxisY;
            double unit = Math.Abs(Map(position, 1, plot, horizontal) - Map(position, 0, plot, horizontal));
            double step = area.XIndexed ? 1 : (position.Maximum - position.Minimum) / Math.Max(1, series.Points.Count);
            float width = (float)Math.Max(1, unit * step * 0.8 / Math.Max(1, barCount));
            List<PointF> line = new List<PointF>();
            for (int j = 0; j < series.Points.Count; j++)
            {
                DataPoint point = series.Points[j];
                if (point.YValues.Length == 0)
                {
                    continue;
                }
                double x = area.XIndexed ? j + 1 : point.XValue;
                // Only the first Y value is used, so a RangeBar runs from zero (or the nearer axis
                // limit) to it, whereas the library draws a range bar between a point's first and
                // second Y values.
                double y = point.YValues[0];
                float along = Map(position, x, plot, horizontal);
                float to = Map(value, y, plot, !horizontal);
                if (barIndex >= 0)
                {
                    float from = Map(value, Math.Max(value.Minimum, Math.Min(value.Maximum, 0)), plot, !horizontal);
                    along += (barIndex - barCount / 2f) * width;
                    RectangleF bar = horizontal
                        ? new RectangleF(Math.Min(from, to), along, Math.Abs(to - from), width)
                        : new RectangleF(along, Math.Min(from, to), width, Math.Abs(to - from));
                    using (SolidBrush brush = new SolidBrush(GetColor(series, point, seriesIndex)))
                    {
                        m_graphics.FillRectangle(brush, bar);
                    }
                    along += width / 2;
                }
                PointF at = horizontal ? new PointF(to, along) : new PointF(along, to);
                line.Add(at);
                PaintLabel(series, point, y, at);
            }
            // Every series that is not a bar, column or pie type (area, spline, point and so on)
            // is drawn here as a straight two-pixel polyline, or a small square when it has one
            // point, whereas the library fills areas, curves splines and draws markers for points.
            if (barIndex < 0 && line.Count > 0)
            {
                using (Pen pen = new Pen(GetColor(series, null, seriesIndex), 2))
                {
                    if (line.Count > 1)
                    {
                        m_graphics.DrawLines(pen, line.ToArray());
                    }
                    else
                    {
                        m_graphics.DrawRectangle(pen, line[0].X - 2, line[0].Y - 2, 4, 4);
                    }
                }
            }
        }

        private void PaintPie(Series series, Rectangle rest)
        {
            double total = series.Points.Sum(p => p.YValues.Length > 0 ? Math.Abs(p.YValues[0]) : 0);
            int diameter = Math.Min(rest.Width, rest.Height) - 8;
            if (!(total > 0) || diameter < 4)
            {
                return;
            }
            Rectangle circle = new Rectangle(rest.X + (rest.Width - diameter) / 2, rest.Y + (rest.Height - diameter) / 2, diameter, diameter);
            float angle = -90;
            for (int i = 0; i < series.Points.Count; i++)
            {
                DataPoint point = series.Points[i];
                double y = point.YValues.Length > 0 ? point.YValues[0] : 0;
                float sweep = (float)(Math.Abs(y) / total * 360);
                using (SolidBrush brush = new SolidBrush(GetColor(series, point, i)))
                {
                    m_graphics.FillPie(brush, circle, angle, sweep);
                }
                double middle = (angle + sweep / 2) * Math.PI / 180;
                PaintLabel(series, point, y, new PointF(circle.X + diameter / 2f + (float)(Math.Cos(middle) * diameter / 3), circle.Y + diameter / 2f + (float)(Math.Sin(middle) * diameter / 3)));
                angle += sweep;
            }
        }

        /// <summary>Draws the value label of a point centred over the given place, if the point or its series shows labels.</summary>
        private void PaintLabel(Series series, DataPoint point, double value, PointF at)
        {
            if (!series.IsValueShownAsLabel && !point.IsValueShownAsLabel)
            {
                return;
            }
            string text = FormatNumber(series, ChartElementType.DataPoint, series.YValueType, value, point.LabelFormat.Length > 0 ? point.LabelFormat : series.LabelFormat);
            Font font = point.Font ?? series.Font ?? DataPointCustomProperties.DefaultFont;
            Size size = Measure(text, font);
            DrawText(text, font, point.LabelForeColor.IsEmpty ? series.LabelForeColor : point.LabelForeColor, new Point((int)at.X - size.Width / 2, (int)at.Y - size.Height));
        }

        #endregion

        #region Helpers

        /// <summary>Turns a number into a label and lets the chart's FormatNumber handlers change it.</summary>
        private string FormatNumber(ChartElement sender, ChartElementType elementType, ChartValueType valueType, double value, string format)
        {
            string text;
            try
            {
                bool date = valueType == ChartValueType.DateTime || valueType == ChartValueType.Date || valueType == ChartValueType.Time || valueType == ChartValueType.DateTimeOffset;
                text = date ? DateTime.FromOADate(value).ToString(format.Length > 0 ? format : "d", CultureInfo.CurrentCulture)
                    : value.ToString(format.Length > 0 ? format : "G", CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                text = value.ToString(CultureInfo.CurrentCulture);
            }
            return m_chart.OnFormatNumber(sender, new FormatNumberEventArgs(elementType, valueType, value, sender.Tag, format, text)) ?? string.Empty;
        }

        /// <summary>Place of a value along an axis, within the plot rectangle (upright: from the bottom up).</summary>
        private static float Map(Axis axis, double value, Rectangle plot, bool upright)
        {
            // The mapping is always linear; an axis set to a logarithmic scale in the library is
            // not mapped by its logarithm here.
            double range = axis.Maximum - axis.Minimum;
            double f = range > 0 ? (value - axis.Minimum) / range : 0;
            f = axis.IsReversed ? 1 - f : f;
            return (float)(upright ? plot.Bottom - f * plot.Height : plot.Left + f * plot.Width);
        }

        /// <summary>Takes room of the given size at one side of rest and returns where the element goes.</summary>
        private static Rectangle Dock(ref Rectangle rest, Docking docking, Size size, StringAlignment alignment)
        {
            bool row = docking == Docking.Top || docking == Docking.Bottom;
            int room = row ? rest.Width - size.Width : rest.Height - size.Height;
            int offset = alignment == StringAlignment.Near ? 0 : alignment == StringAlignment.Center ? room / 2 : room;
            Rectangle box;
            switch (docking)
            {
                case Docking.Top:
                    box = new Rectangle(rest.X + offset, rest.Y, size.Width, size.Height);
                    rest = new Rectangle(rest.X, rest.Y + size.Height, rest.Width, rest.Height - size.Height);
                    break;
                case Docking.Bottom:
                    box = new Rectangle(rest.X + offset, rest.Bottom - size.Height, size.Width, size.Height);
                    rest.Height -= size.Height;
                    break;
                case Docking.Left:
                    box = new Rectangle(rest.X, rest.Y + offset, size.Width, size.Height);
                    rest = new Rectangle(rest.X + size.Width, rest.Y, rest.Width - size.Width, rest.Height);
                    break;
                default:
                    box = new Rectangle(rest.Right - size.Width, rest.Y + offset, size.Width, size.Height);
                    rest.Width -= size.Width;
                    break;
            }
            return box;
        }

        private Size Measure(string text, Font font)
        {
            return Size.Ceiling(m_graphics.MeasureString(text, font));
        }

        private void DrawText(string text, Font font, Color color, Point at)
        {
            using (SolidBrush brush = new SolidBrush(color.IsEmpty ? Color.Black : color))
            {
                m_graphics.DrawString(text, font, brush, at);
            }
        }

        private void Fill(Color color, Rectangle box)
        {
            if (!color.IsEmpty)
            {
                using (SolidBrush brush = new SolidBrush(color))
                {
                    m_graphics.FillRectangle(brush, box);
                }
            }
        }

        /// <summary>The point's colour, else its series', else the palette's colour for the given index.</summary>
        private Color GetColor(Series series, DataPoint point, int index)
        {
            if (point != null && !point.Color.IsEmpty)
            {
                return point.Color;
            }
            return series.Color.IsEmpty || (point != null && IsPie(series)) ? m_palette[index % m_palette.Length] : series.Color;
        }

        private static bool IsPie(Series series)
        {
            // Doughnut and Pyramid count as pies in this stub, so they share the pie painting and
            // legend with one entry per point.
            return series.ChartType == SeriesChartType.Pie || series.ChartType == SeriesChartType.Doughnut || series.ChartType == SeriesChartType.Pyramid;
        }

        private static bool IsBar(Series series)
        {
            SeriesChartType type = series.ChartType;
            return (type >= SeriesChartType.Bar && type <= SeriesChartType.StackedColumn100) || type == SeriesChartType.RangeBar;
        }

        internal static Color[] GetPalette(ChartColorPalette palette)
        {
            string names;
            switch (palette)
            {
                case ChartColorPalette.Bright: names = "Green Blue Purple Lime Fuchsia Teal"; break;
                case ChartColorPalette.Grayscale: names = "DimGray Gray DarkGray Silver LightGray Gainsboro"; break;
                case ChartColorPalette.Excel: names = "SlateBlue Brown Khaki PaleTurquoise Purple LightCoral"; break;
                case ChartColorPalette.Light: names = "Lavender LavenderBlush PeachPuff LemonChiffon MistyRose Honeydew"; break;
                case ChartColorPalette.Pastel: names = "SkyBlue LimeGreen MediumOrchid LightCoral SteelBlue YellowGreen"; break;
                case ChartColorPalette.EarthTones: names = "Sienna Peru DarkOliveGreen Goldenrod SaddleBrown Tan"; break;
                case ChartColorPalette.SemiTransparent: names = "Red Green Blue Gold DarkViolet Teal"; break;
                case ChartColorPalette.Berry: names = "BlueViolet MediumOrchid RoyalBlue MediumVioletRed Blue Orchid"; break;
                case ChartColorPalette.Chocolate: names = "Sienna Chocolate DarkRed Peru Brown SandyBrown"; break;
                case ChartColorPalette.Fire: names = "Gold Red DeepPink Crimson DarkOrange Magenta"; break;
                case ChartColorPalette.SeaGreen: names = "SeaGreen MediumAquamarine SteelBlue DarkCyan CadetBlue MediumSeaGreen"; break;
                default: names = "RoyalBlue Orange OrangeRed SteelBlue Silver MidnightBlue"; break;
            }
            int alpha = palette == ChartColorPalette.SemiTransparent ? 150 : 255;
            return names.Split(' ').Select(n => Color.FromArgb(alpha, Color.FromName(n))).ToArray();
        }

        #endregion
    }
}
