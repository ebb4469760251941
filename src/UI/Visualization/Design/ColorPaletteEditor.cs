/*
 * Draws a strip of sample colours for a ChartColorPalette value in a property grid. PaintValue
 * asks GetColors for the palette's colours and splits the paint box into one equal band per
 * colour. GetColors builds a throwaway Chart with empty series, lets it assign its palette colours
 * to them and reads them back. The result is cached per palette in a static dictionary shared by
 * all editor instances and guarded by a lock.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.DataVisualization.Charting;

namespace ELDENIA.Arena.UI.Visualization.Design
{
    /// <summary>
    /// Paints the first colours of a ChartColorPalette value beside the value in the grid and in its
    /// drop-down; the values themselves come from the property's converter.
    /// </summary>
    public class ColorPaletteEditor : UITypeEditor
    {
        /// <summary>
        /// Number of series, and so of colour bands, sampled for each palette.
        /// </summary>
        private const int SampleColors = 4;

        /// <summary>
        /// The sample colours of each palette, taken once from a chart that applies the palette.
        /// </summary>
        private static readonly Dictionary<ChartColorPalette, Color[]> s_colors = new Dictionary<ChartColorPalette, Color[]>();

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // True, so the grid reserves the small paint box and calls PaintValue for it.
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // Values of another type and zero-width boxes are left unpainted.
            if (!(e.Value is ChartColorPalette) || e.Bounds.Width <= 0)
            {
                return;
            }
            Color[] colors = GetColors((ChartColorPalette)e.Value);
            Rectangle r = e.Bounds;
            for (int i = 0; i < colors.Length; i++)
            {
                // Band edges come from the band index rather than a running width, so rounding
                // never leaves a gap. For a 21-pixel box and four colours the edges are 0, 5, 10,
                // 15 and 21, giving bands 5, 5, 5 and 6 wide.
                int left = r.X + r.Width * i / colors.Length;
                int right = r.X + r.Width * (i + 1) / colors.Length;
                using (SolidBrush brush = new SolidBrush(colors[i]))
                {
                    e.Graphics.FillRectangle(brush, left, r.Y, right - left, r.Height);
                }
            }
        }

        private static Color[] GetColors(ChartColorPalette palette)
        {
            Color[] colors;
            // The dictionary is static, so the lock guards it across callers; the chart is built
            // inside the lock, so each palette is sampled once.
            lock (s_colors)
            {
                if (!s_colors.TryGetValue(palette, out colors))
                {
                    using (Chart chart = new Chart())
                    {
                        chart.Palette = palette;
                        for (int i = 0; i < SampleColors; i++)
                        {
                            // ApplyPaletteColors colours the series the chart holds, so one series
                            // per sample is added first.
                            chart.Series.Add(new Series());
                        }
                        chart.ApplyPaletteColors();
                        colors = new Color[SampleColors];
                        for (int i = 0; i < SampleColors; i++)
                        {
                            // Each series' Color now holds its palette colour; the colours are
                            // copied out before the chart is disposed.
                            colors[i] = chart.Series[i].Color;
                        }
                    }
                    s_colors.Add(palette, colors);
                }
            }
            return colors;
        }
    }
}
