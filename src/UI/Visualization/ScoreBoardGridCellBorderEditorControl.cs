using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Drop-down border picker for the selected scoreboard cells: a preview whose edges and inner lines are
    /// clicked through the line styles, buttons that clear the borders or draw the outline or all lines, and
    /// colour swatches that choose the colour of the lines drawn next. Every change is an undoable action of the
    /// properties; the cells are those selected when the picker opens.
    /// </summary>
    internal class ScoreBoardGridCellBorderEditorControl : UserControl
    {
        private static readonly Color[] Swatches =
            { Color.Black, Color.DimGray, Color.Silver, Color.Red, Color.Orange, Color.Green, Color.Blue, Color.Purple };

        private readonly ScoreBoardControlProperties m_properties;
        private readonly CellPointList m_cells;
        private readonly CellBorderPanel m_panel;

        public ScoreBoardGridCellBorderEditorControl(ScoreBoardControlProperties properties)
        {
            m_properties = properties;
            m_cells = ((ScoreBoardControl)properties.Parent).dataGridView1.SelectedCells.ToPoints();

            m_panel = new CellBorderPanel();
            m_panel.Dock = DockStyle.Fill;
            m_panel.BackColor = Color.White;
            m_panel.TopLine = properties.GetBorderLineStyle(m_cells, BorderLine.Top);
            m_panel.LeftLine = properties.GetBorderLineStyle(m_cells, BorderLine.Left);
            m_panel.BottomLine = properties.GetBorderLineStyle(m_cells, BorderLine.Bottom);
            m_panel.RightLine = properties.GetBorderLineStyle(m_cells, BorderLine.Right);
            m_panel.HorizontalLine = properties.GetBorderLineStyle(m_cells, BorderLine.Horizontal);
            m_panel.VerticalLine = properties.GetBorderLineStyle(m_cells, BorderLine.Vertical);
            Color color = properties.GetBorderLineColor(m_cells, BorderLine.All);
            m_panel.DrawColor = color.IsEmpty ? Color.Black : color;
            // subscribed after the preview is set up, so only the user's changes reach the cells
            m_panel.LineStyleChanged += Panel_LineStyleChanged;

            FlowLayoutPanel presets = CreateRow();
            presets.Controls.Add(CreateButton("None", BorderLine.All, LineStyle.None));
            presets.Controls.Add(CreateButton("Outline", BorderLine.Outline, LineStyle.Thin));
            presets.Controls.Add(CreateButton("All", BorderLine.All, LineStyle.Thin));

            FlowLayoutPanel colors = CreateRow();
            foreach (Color swatch in Swatches)
            {
                Button button = new Button();
                button.FlatStyle = FlatStyle.Flat;
                button.BackColor = swatch;
                button.Size = new Size(18, 18);
                button.Margin = new Padding(2);
                button.Click += (s, e) => m_panel.DrawColor = ((Button)s).BackColor;
                colors.Controls.Add(button);
            }

            Size = new Size(180, 160);
            Controls.Add(m_panel);
            Controls.Add(presets);
            Controls.Add(colors);
        }

        private static FlowLayoutPanel CreateRow()
        {
            FlowLayoutPanel row = new FlowLayoutPanel();
            row.Dock = DockStyle.Bottom;
            row.Height = 26;
            return row;
        }

        private Button CreateButton(string text, BorderLine border, LineStyle style)
        {
            Button button = new Button();
            button.Text = text;
            button.Size = new Size(54, 22);
            button.Margin = new Padding(1);
            button.Click += (s, e) => m_panel.SetBorder(border, style);
            return button;
        }

        private void Panel_LineStyleChanged(BorderLine border, LineStyle style)
        {
            m_properties.ActionSetBorderLineTuple(m_cells, border, style, m_panel.DrawColor);
        }
    }
}
