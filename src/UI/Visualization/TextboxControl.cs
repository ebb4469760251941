/*
 * A dashboard control that shows the value of a single expression as formatted text, with an
 * optional border and chosen alignment. Each new expression value is passed through Format and
 * repainted. The text is reset to a formatted zero when the format changes or a simulation
 * finishes. The expression can be edited from a bold context-menu item, by double-click or with
 * F2, but only while the layout panel is unlocked.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.Arena.SimanDataProvider;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.Arena.UI.Visualization;

#endregion

namespace ELDENIA.Arena.UI.Visualization
{
    public class TextboxControl : DashboardControl
    {
        public const string ControlId = "TextboxControl";
        public string Expression { get; set; }
        private string m_format;
        private string m_displayText;
        private ContentAlignment m_textAlignment = ContentAlignment.TopLeft;
        #region Border properies
        private Color m_borderColor;
        private int m_borderLineWidth;
        private DashStyle m_borderDashStyle;
        #endregion

        private DragHelper m_dragHelper;

        #region Constructor & Init
        /// <summary>
        /// Double buffering is turned on before the designer setup. The drag helper is attached to
        /// this same control, and the properties object wraps it.
        /// </summary>
        public TextboxControl()
        {
            // This call is required by the Windows.Forms Designer.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            InitializeComponent();
            m_dragHelper = new DragHelper(this,this);
            InitProperties(new TextboxControlProperties(this));
        }

        protected override void ControlDisposing()
        {
            // The drag helper is released before the base disposal.
            m_dragHelper.Dispose();
            base.ControlDisposing();
        }


        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            DisplayName = "Textbox";
            Format = "{0:f2}";
            Name = ControlId;
            ResumeLayout(false);
        }
        #endregion

        public string Format
        {
            get { return m_format; }
            set
            {
                // Only a real change reformats. The text is redrawn with zero because the current
                // expression value is not kept.
                if (value != m_format)
                {
                    m_format = value;
                    SetText(0d);
                }          
            }
        }

        /// <summary>
        /// Gets or sets the text alignment.
        /// </summary>
        public ContentAlignment TextAlignment
        {
            get { return m_textAlignment; }
            set
            {
                m_textAlignment = value;
                Invalidate();
            }
        }

        public Color BorderColor
        {
            get { return m_borderColor; }
            set
            {
                m_borderColor = value;
                Invalidate();
            }
        }

        public int BorderLineWidth
        {
            get { return m_borderLineWidth; }
            set
            {
                m_borderLineWidth = value;
                Invalidate();
            }
        }

        public DashStyle BorderDashStyle
        {
            get { return m_borderDashStyle; }
            set
            {
                m_borderDashStyle = value;
                Invalidate();
            }
        }

        protected override void LoadExpressions()
        {
            Expressions.Clear();
            // At most one expression is loaded, and an empty or null Expression leaves the list
            // empty.
            if (!string.IsNullOrEmpty(Expression))
            {
                Expressions.Add(new Expression(Expression));
            }
        }

        protected override void OnExpressionValueChanged(ExpressionEventArgs args)
        {
            base.OnExpressionValueChanged(args);
            // Values are ignored while no expression is loaded.
            if (Expressions.Count > 0)
            {
                SetText(args.Expression.Value);
            }
        }

        private void SetText(object expressionValue)
        {
            // String.Format applies m_format to the value; with the default "{0:f2}", 3.14159
            // becomes "3.14".
            m_displayText = string.Format(m_format, expressionValue);
            Invalidate();
        }

        /// <summary>
        /// Gets the appropriate TextFormatFlags for the given ContentAlignment value.
        /// </summary>
        protected TextFormatFlags GetTextFormatFlagsFromContentAlignment(ContentAlignment alignment)
        {
            // TopLeft is not listed and falls to Default, which draws at the top left.
            switch (alignment)
            {
                case ContentAlignment.MiddleCenter:
                    return TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                case ContentAlignment.MiddleLeft:
                    return TextFormatFlags.VerticalCenter;
                case ContentAlignment.TopCenter:
                    return TextFormatFlags.HorizontalCenter;
                case ContentAlignment.TopRight:
                    return TextFormatFlags.Right;
                case ContentAlignment.BottomCenter:
                    return TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.BottomLeft:
                    return TextFormatFlags.Bottom;
                case ContentAlignment.BottomRight:
                    return TextFormatFlags.Bottom | TextFormatFlags.Right;
                case ContentAlignment.MiddleRight:
                    return TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
                default:
                    return TextFormatFlags.Default;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (m_borderLineWidth > 0)
            {
                using (Pen p = new Pen(new SolidBrush(m_borderColor), m_borderLineWidth))
                {
                    p.DashStyle = m_borderDashStyle;
                    // The border is inset by half the pen width so that the stroke stays inside
                    // the control. A width of 3 gives a half of 1 after the cast, so the rectangle
                    // starts at (1,1) and is 3 pixels narrower and shorter.
                    int penWidth = (int)p.Width;
                    int halfPenWidth = (int)(p.Width / 2);
                    Rectangle rect = new Rectangle(ClientRectangle.X + halfPenWidth, ClientRectangle.Y + halfPenWidth,
                                                ClientRectangle.Width - penWidth,
                                                ClientRectangle.Height - penWidth);
                    e.Graphics.DrawRectangle(p, rect);
                }
            }

            // The text area shrinks by the full border width on every side. A 100x40 control with
            // width 3 gives a 94x34 area at (3,3).
            Rectangle r = Rectangle.Inflate(ClientRectangle, -m_borderLineWidth, -m_borderLineWidth);

            TextRenderer.DrawText(e.Graphics, m_displayText, Font, r, ForeColor, GetTextFormatFlagsFromContentAlignment(m_textAlignment) | TextFormatFlags.WordBreak);

        }

        public override void FinishSimulation(RuntimeState state)
        {
            base.FinishSimulation(state);
            // After a run the text goes back to the formatted zero.
            SetText(0d);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            Select();
        }

        protected ToolStripMenuItem m_item;
        protected override void InitializeContextMenu(ContextMenuStrip menuStrip)
        {
            base.InitializeContextMenu(menuStrip);

            m_item = new ToolStripMenuItem();
            m_item.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.ExpressionBuilder");
            m_item.Font = new Font(m_item.Font, FontStyle.Bold);
            m_item.Click += Item_Click;

            // The expression item and a separator are placed at the top of the menu, above the
            // base entries.
            menuStrip.Items.Insert(0, m_item);
            menuStrip.Items.Insert(1, new ToolStripSeparator());

        }


        public override void UpdateState()
        {
            base.UpdateState();
            // m_item is created in InitializeContextMenu, so this expects the menu to have been
            // built already.
            m_item.Enabled = !LayoutPanel.Locked;
        }

        private void Item_Click(object sender, EventArgs e)
        {
            OnItemClick();
        }

        protected virtual void OnItemClick()
        {
            // A locked panel makes this a no-op. Otherwise the expression editor's result is
            // written through the properties object.
            if (!LayoutPanel.Locked)
            {
                ExpressionEditor editor = new ExpressionEditor();

                ((TextboxControlProperties)Properties).Expression = (string)editor.EditValue(Properties, ((TextboxControlProperties)Properties).Expression);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            OnItemClick();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // F2 opens the editor, and the key is marked handled.
            if (e.KeyData == Keys.F2)
            {
                OnItemClick();
                e.Handled = true;
            }
        }


    }



}
