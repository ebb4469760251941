/*
 * Shows the value of one expression on a sliding-scale instrument on a dashboard. The Expression
 * string becomes the base class's expression list in LoadExpressions. Changed values come back
 * through OnExpressionValueChanged and move the scale. The expression is edited through
 * OnItemClick, which three paths reach: the bold context-menu item, F2 and a double-click. It acts
 * only while the layout panel is unlocked and writes through LevelGaugeProperties, so the edit
 * goes into the action history. Finishing a simulation resets the layout.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ELDENIA.Arena.SimanDataProvider;
using TB.Instruments;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.PropertyGrids.Editors;

namespace ELDENIA.Arena.UI.Visualization
{
    public partial class LevelGauge : DashboardControl
    {
        #region Constructors
        public LevelGauge()
        {
            // This must run first, because it creates slidingScale1, and the properties object and
            // the drag helper both take that instance in their constructors.
            InitializeComponent();
            // Replaces the display name set by the designer code with the string read from
            // application resources.
            DisplayName = CServiceManager.Instance.ApplicationResourceReader.GetString("", "LevelGauge.DisplayName");
            InitProperties(new LevelGaugeProperties(this));
            m_dragHelper = new DragHelper(this.slidingScale1, this);
        }
        
        #endregion

        #region Fields
        /// <summary>
        /// The designer code assigns this as the control's Name.
        /// </summary>
        public const string ControlId = "LevelGauge";
        protected DragHelper m_dragHelper;
        protected ToolStripMenuItem m_item;

        #endregion //Fields

        #region Base class Overrides
        protected override void ControlDisposing()
        {
            // The drag helper was created over slidingScale1, so it is disposed before the base
            // class tears the control down.
            m_dragHelper.Dispose();
            base.ControlDisposing();
        }

        protected override void InitializeContextMenu(ContextMenuStrip menuStrip)
        {
            base.InitializeContextMenu(menuStrip);


            // The item is kept in m_item so that UpdateState can enable or disable it later.
            m_item = new ToolStripMenuItem();
            m_item.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.ExpressionBuilder");
            m_item.Font = new Font(m_item.Font, FontStyle.Bold);
            m_item.Click += new System.EventHandler(Item_Click);
            // Index 0 with the separator at index 1 puts this item above everything the base menu
            // added.
            menuStrip.Items.Insert(0, m_item);
            menuStrip.Items.Insert(1, new ToolStripSeparator());
        }
        public override void UpdateState()
        {
            base.UpdateState();
            // This mirrors the lock check in OnItemClick, so the menu item looks disabled whenever
            // a click on it would do nothing.
            m_item.Enabled = !LayoutPanel.Locked;
        }
        #endregion //Base class Overrides

        #region Methods
        public string Expression { get; set; }

        protected override void LoadExpressions()
        {
            // After this the list holds at most one expression, and a null or empty Expression
            // leaves it empty.
            Expressions.Clear();
            if (!string.IsNullOrEmpty(Expression))
            {
                Expressions.Add(new Expression(Expression));
            }
        }
        public override void InitSimulation(RuntimeState state)
        {
            base.InitSimulation(state);
        }
        public override void FinishSimulation(RuntimeState state)
        {
            base.FinishSimulation(state);
            ResetLayout();
        }
        protected override void OnExpressionValueChanged(ExpressionEventArgs args)
        {
            base.OnExpressionValueChanged(args);
            if (args.Expression.Value is double)
            {
                // The value keeps its fraction, so 37.9 shows as 37.9 and -2.7 as -2.7. A value of
                // any other type, a boxed int included, leaves the scale unchanged.
                SetValue((double)args.Expression.Value);
            }
        }
        protected virtual void OnItemClick()
        {
            if (!this.LayoutPanel.Locked)
            {
                // The edited string goes through the properties setter rather than straight to
                // Expression, so the change is recorded as an undoable action.
                ExpressionEditor editor = new ExpressionEditor();
                ((LevelGaugeProperties)Properties).Expression = (string)editor.EditValue(Properties, ((LevelGaugeProperties)Properties).Expression);
            }
        }
        private	void SetValue(double value)
        {
            slidingScale1.Value = value;
        }
        #endregion

        #region Events
        private void slidingScale1_MouseClick(object sender, MouseEventArgs e)
        {
            Select();
        }
        private void slidingScale1_BackColorChanged(object sender, EventArgs e)
        {
        }
        private void slidingScale1_QueryContinueDrag(object sender, System.Windows.Forms.QueryContinueDragEventArgs e)
        {
            if (e.EscapePressed)
            {
                // Esc stops a drag in progress.
                e.Action = System.Windows.Forms.DragAction.Cancel;
            }
        }
        void Item_Click(object sender, System.EventArgs e)
        {
            OnItemClick();
        }
        private void slidingScale1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F2)
            {
                OnItemClick();
                // Marking F2 handled keeps the key from being processed further once the editor
                // has been opened.
                e.Handled = true;
            }
        }
        private void slidingScale1_DoubleClick(object sender, EventArgs e)
        {
            OnItemClick();
        }
        #endregion
    }
}
