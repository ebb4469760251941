/*
 * Shows the value of one expression on a level bar below a title. The constructor builds the bar
 * and title, gives them to a properties object, and attaches drag handling to the bar. The
 * expression builder can be opened in three ways: its context-menu entry, a double click on the
 * title or bar, or F2 on the bar. None of these opens it while the layout is locked. During a run,
 * every double value of the expression is truncated to an int and shown on the bar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.Arena.SimanDataProvider;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Dashboard level bar: a title above a <see cref="LevelBar"/> that shows the value of one expression
    /// during a run (stored as "LevelControl", settings in LevelControlProperties' &lt;level&gt; XML).
    /// </summary>
    public class LevelControl : DashboardControl
    {
        public const string ControlId = "LevelControl";

        public LevelBar progressBar1;
        public Label lblTitle;
        protected DragHelper m_dragHelper;
        protected ToolStripMenuItem m_item;

        public LevelControl()
        {
            // The bar and the title must exist before LevelControlProperties takes them.
            InitializeComponent();
            InitProperties(new LevelControlProperties(this));
            m_dragHelper = new DragHelper(progressBar1, this);
        }

        public string Expression { get; set; }

        protected override void ControlDisposing()
        {
            // Releases the drag helper made in the constructor before the base class disposes the
            // rest.
            m_dragHelper.Dispose();
            base.ControlDisposing();
        }

        protected override void InitializeContextMenu(ContextMenuStrip menuStrip)
        {
            base.InitializeContextMenu(menuStrip);

            m_item = new ToolStripMenuItem();
            m_item.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.ExpressionBuilder");
            m_item.Font = new Font(m_item.Font, FontStyle.Bold);
            m_item.Click += Item_Click;
            // Inserting at indexes 0 and 1 puts the item and a separator ahead of the entries the
            // base class added.
            menuStrip.Items.Insert(0, m_item);
            menuStrip.Items.Insert(1, new ToolStripSeparator());
        }

        public override void UpdateState()
        {
            base.UpdateState();
            // Follows the same lock that OnItemClick checks, each time the base state is
            // refreshed.
            m_item.Enabled = !LayoutPanel.Locked;
        }

        protected override void LoadExpressions()
        {
            // Clearing first drops any earlier expression, so a null or empty Expression leaves
            // the list empty.
            Expressions.Clear();
            if (!string.IsNullOrEmpty(Expression))
            {
                Expressions.Add(new Expression(Expression));
            }
        }

        protected override void OnExpressionValueChanged(ExpressionEventArgs args)
        {
            base.OnExpressionValueChanged(args);
            if (args.Expression.Value is double)
            {
                // Values of other types are ignored. The cast truncates toward zero, so 42.9 shows
                // as 42 and -0.5 as 0.
                progressBar1.Value = (int)(double)args.Expression.Value;
            }
        }

        /// <summary>
        /// After a run the bar goes back to its stored value.
        /// </summary>
        public override void FinishSimulation(RuntimeState state)
        {
            base.FinishSimulation(state);
            ResetLayout();
        }

        protected virtual void OnItemClick()
        {
            if (!LayoutPanel.Locked)
            {
                // The editor starts from the current expression, and its result is written back
                // through the properties object.
                ExpressionEditor editor = new ExpressionEditor();
                ((LevelControlProperties)Properties).Expression = (string)editor.EditValue(Properties, ((LevelControlProperties)Properties).Expression);
            }
        }

        private void Item_Click(object sender, EventArgs e)
        {
            OnItemClick();
        }

        private void Part_MouseClick(object sender, MouseEventArgs e)
        {
            Select();
        }

        private void Part_DoubleClick(object sender, EventArgs e)
        {
            OnItemClick();
        }

        private void progressBar1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F2)
            {
                OnItemClick();
                // Marking the key handled stops F2 from going on to other key handlers.
                e.Handled = true;
            }
        }

        private void InitializeComponent()
        {
            this.progressBar1 = new LevelBar();
            this.lblTitle = new Label();
            this.SuspendLayout();
            //
            // lblTitle
            //
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(185, 20);
            this.lblTitle.Text = "Level";
            this.lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            this.lblTitle.MouseClick += Part_MouseClick;
            this.lblTitle.DoubleClick += Part_DoubleClick;
            //
            // progressBar1
            //
            this.progressBar1.Dock = DockStyle.Fill;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.TabIndex = 0;
            this.progressBar1.MouseClick += Part_MouseClick;
            this.progressBar1.DoubleClick += Part_DoubleClick;
            this.progressBar1.KeyDown += progressBar1_KeyDown;
            //
            // LevelControl
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lblTitle);
            this.DisplayName = "Level";
            this.IconKey = "level";
            this.Name = ControlId;
            this.Size = new Size(185, 164);
            this.ResumeLayout(false);
        }
    }
}
