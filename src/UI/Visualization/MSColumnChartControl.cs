/*
 * Drives a chart whose data points carry an "expression" custom property. LoadExpressions groups
 * the points by that name into each Expression's Tag as a list of points. A value change writes
 * the expression's value as the Y value of every point in that list, then refreshes the chart. A
 * replication change rewrites all points from the current values, and finishing a simulation
 * resets the layout.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace ELDENIA.Arena.UI.Visualization
{
    public class MSColumnChartControl : MSChartControl
    {
        public const string ControlId = "MSColumnChartControl";
        /// <summary>
        /// Constructor
        /// </summary>
        public MSColumnChartControl()
        {
            DisplayName = "Column";
            IconKey = "columnchart";
            InitProperties(new ColumnChartProperties(this));
        }

        protected override void InitializeLayout()
        {
            // An interval of 1 gives every X position its own tick.
            this.chart1.ChartAreas[0].AxisX.Interval = 1;
            GenerateChart(2, 5);
        }

        protected override void LoadExpressions()
        {
            // The collection is rebuilt from the chart's points; a name shared by several points
            // maps to one expression that holds all of them.
            Expressions.Clear();
            foreach (Series s in chart1.Series)
                foreach (DataPoint dp in s.Points)
                {
                    string exprName = dp.GetCustomProperty("expression");
                    if (!string.IsNullOrEmpty(exprName))
                    {
                        Expression expr = Expressions.GetExpressionByName(exprName);
                        if (expr != null && expr.Tag is List<DataPoint>)
                        {
                            ((List<DataPoint>)expr.Tag).Add(dp);
                        }
                        else
                        {
                            if (expr == null)
                                expr = new Expression(exprName);

                            expr.Tag = new List<DataPoint>(new DataPoint[] { dp });
                            Expressions.Add(expr);
                        }
                    }
                }
        }

        /// <summary>
        /// Pushes every expression's current value into its points, then refreshes once for all of
        /// them.
        /// </summary>
        protected void InitChart()
        {
            foreach (Expression expr in Expressions)
            {
                if (expr.Tag is List<DataPoint>)
                    foreach (DataPoint dp in (List<DataPoint>)expr.Tag)
                        dp.SetValueY(new object[] { expr.Value });
            }
            chart1.RefreshChart();
        }

        protected override void OnReplicationChanged()
        {
            base.OnReplicationChanged();
            InitChart();
        }
        
        public override void FinishSimulation(ELDENIA.Arena.SimanDataProvider.RuntimeState state)
        {
            base.FinishSimulation(state);
            ResetLayout();
        }

        protected override void OnExpressionValueChanged(ExpressionEventArgs args)
        {
            base.OnExpressionValueChanged(args);
            DrawExpression(args.Expression);
        }

        /// <summary>
        /// An expression whose Tag is not a point list is ignored.
        /// </summary>
        private void DrawExpression(Expression expr)
        {
            if (expr.Tag is List<DataPoint>)
            {
                foreach (DataPoint dp in (List<DataPoint>)expr.Tag)
                    dp.SetValueY(new object[] { expr.Value });
                chart1.RefreshChart();
            }
        }



    }
}
