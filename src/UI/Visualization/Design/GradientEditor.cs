/*
 * Draws a black-to-white sample of a GradientStyle value in a property grid's paint box.
 * PaintValue maps each style to a brush. The four directional styles and the two centred ones go
 * through Fill with a LinearGradientMode, and the centred ones also get a triangular blend. Center
 * uses a path gradient over an ellipse, and any other value paints plain white. Every brush and
 * path is disposed right after its fill.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms.DataVisualization.Charting;

namespace ELDENIA.Arena.UI.Visualization.Design
{
    /// <summary>
    /// Paints a sample of a GradientStyle value, from black to white, beside the value in the grid
    /// and in its drop-down; the values themselves come from the property's converter.
    /// </summary>
    public class GradientEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // True, so the grid reserves the paint box and calls PaintValue for it.
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            if (!(e.Value is GradientStyle))
            {
                return;
            }
            Rectangle r = e.Bounds;
            // A LinearGradientBrush cannot be built on an empty rectangle, so boxes without width
            // or height are skipped.
            if (r.Width <= 0 || r.Height <= 0)
            {
                return;
            }
            Graphics g = e.Graphics;
            Color from = Color.Black;
            Color to = Color.White;
            switch ((GradientStyle)e.Value)
            {
                case GradientStyle.LeftRight:
                    Fill(g, r, from, to, LinearGradientMode.Horizontal, false);
                    break;
                case GradientStyle.TopBottom:
                    Fill(g, r, from, to, LinearGradientMode.Vertical, false);
                    break;
                case GradientStyle.DiagonalLeft:
                    Fill(g, r, from, to, LinearGradientMode.ForwardDiagonal, false);
                    break;
                case GradientStyle.DiagonalRight:
                    Fill(g, r, from, to, LinearGradientMode.BackwardDiagonal, false);
                    break;
                case GradientStyle.HorizontalCenter:
                    // HorizontalCenter changes colour from top to bottom towards a horizontal
                    // middle line, so it needs the vertical mode.
                    Fill(g, r, from, to, LinearGradientMode.Vertical, true);
                    break;
                case GradientStyle.VerticalCenter:
                    // VerticalCenter changes colour from left to right towards a vertical middle
                    // line, so it needs the horizontal mode.
                    Fill(g, r, from, to, LinearGradientMode.Horizontal, true);
                    break;
                case GradientStyle.Center:
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        // The ellipse is twice the box's size and centred on it. Its edge
                        // therefore lies beyond the box's corners, and the box shows only the
                        // inner part of the radial blend: black at the centre, not yet fully white
                        // at the corners.
                        path.AddEllipse(r.X - r.Width / 2, r.Y - r.Height / 2, r.Width * 2, r.Height * 2);
                        using (PathGradientBrush brush = new PathGradientBrush(path))
                        {
                            brush.CenterColor = from;
                            // One surround colour serves every point of the path.
                            brush.SurroundColors = new Color[] { to };
                            g.FillRectangle(brush, r);
                        }
                    }
                    break;
                default:
                    // Values without a gradient fall here and show as plain white.
                    g.FillRectangle(Brushes.White, r);
                    break;
            }
        }

        /// <summary>
        /// A linear gradient; a centred one runs from the edges to the middle line.
        /// </summary>
        private static void Fill(Graphics g, Rectangle r, Color from, Color to, LinearGradientMode mode, bool centered)
        {
            using (LinearGradientBrush brush = new LinearGradientBrush(r, from, to, mode))
            {
                if (centered)
                {
                    // With focus 0.5 the blend reaches the end colour in the middle and returns to
                    // the start colour at both edges.
                    brush.SetBlendTriangularShape(0.5f);
                }
                g.FillRectangle(brush, r);
            }
        }
    }
}
