/*
 * Shows one expression as a single labelled column. The chart holds one series with one point, and
 * the point stores the expression text as its custom property. The point's Y value is updated
 * whenever the expression's value changes during a simulation. Its default action opens an
 * expression editor instead of the data editor that the base control opens.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Schema;
//imports specific to Chart
using System.Windows.Forms.DataVisualization.Charting;

namespace ELDENIA.Arena.UI.Visualization
{
    public class LevelChartControl : MSChartControl
    {
        // Control ID for this user control
        public const string ControlId = "LevelChartControl";

        public LevelChartControl()
        {
            DisplayName = "Level";
            IconKey = "level";
            InitProperties(new LevelChartProperties(this));
        }

        protected override void InitializeContextMenu(ContextMenuStrip menuStrip)
        {
            base.InitializeContextMenu(menuStrip);

            // m_item is created by the base call just above, so the relabelling has to come after
            // it.
            m_item.Text = ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.ExpressionBuilder");
        }

        protected override void InitializeLayout()
        {
            //use a bar char
            GenerateChart(SeriesChartType.Column, 1, 1, true, false);
            // The axes are hidden and the value is printed centred on the column, so the chart
            // shows only the bar and its number.
            chart1.ChartAreas[0].BackColor = Color.Transparent;
            chart1.ChartAreas[0].AxisX.Enabled = AxisEnabled.False;
            chart1.ChartAreas[0].AxisY.Enabled = AxisEnabled.False;
            chart1.Series[0].IsValueShownAsLabel = true;
            chart1.Series[0].SetCustomProperty("LabelStyle", "Center");
        }

        protected override void OnItemClick()
        {
            //overriding the default behavior
            if (!this.LayoutPanel.Locked)
            {
                // Reached from double-click, F2, the context menu item and navigation; nothing
                // opens while the layout is locked.
                BuildExpression();
            }
        }

        public void BuildExpression()
        {
            // Whatever the editor returns is cast to string, so it must return a string or null.
            ExpressionEditor editor = new ExpressionEditor();
            ((LevelChartProperties)Properties).Expression = (string)editor.EditValue(Properties, ((LevelChartProperties)Properties).Expression);
        }

        #region Properties

        // the level value
        public DataPoint LevelPoint
        {
            // Assumes the one-series, one-point layout built by InitializeLayout; without it this
            // index fails.
            get { return chart1.Series[0].Points[0]; }
        }

        // expression string
        public string Expression
        {
            get { return LevelPoint.GetCustomProperty("expression"); }
            set { LevelPoint.SetCustomProperty("expression", value); }
        }

        protected override void LoadExpressions()
        {
            // Rebuilds the list from the point's stored text: an empty or missing expression
            // leaves it empty, otherwise it holds exactly one Expression.
            Expressions.Clear();

            string expression = LevelPoint.GetCustomProperty("expression");

            if (!string.IsNullOrEmpty(expression))
            {
                Expressions.Add(new Expression(expression));
            }
        }

        protected void InitLevelChart()
        {
            // Only the single-expression case draws; with no expression the point keeps its
            // current value.
            if (this.Expressions.Count == 1)
            {
                LevelPoint.SetValueY(this.Expressions[0].Value);
                chart1.RefreshChart();
            }
        }

        #endregion

        #region Events

        #region Level Events

        protected override void OnReplicationChanged()
        {
            base.OnReplicationChanged();

            // after the initial loads, initialize the chart.
            this.InitLevelChart();
        }

        public override void FinishSimulation(ELDENIA.Arena.SimanDataProvider.RuntimeState state)
        {
            //reload the expressions
            base.FinishSimulation(state);

            //clean up everything
            ResetLayout();
        }

        protected override void OnExpressionValueChanged(ExpressionEventArgs args)
        {
            base.OnExpressionValueChanged(args);

            //draw the new value
            DrawLevel(args.Expression);
        }

        #endregion

        //draw the new Level
        private void DrawLevel(Expression expr)
        {
            // Any value that isn't a double leaves the column unchanged.
            if (expr.Value is double)
            {
                LevelPoint.SetValueY(expr.Value);
                chart1.RefreshChart();
            }
        }

        #endregion
    }
}
