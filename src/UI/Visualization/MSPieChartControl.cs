/*
 * Pie chart control that binds the points of the first series to expressions and shows their
 * values. LoadExpressions rebuilds the expression list from each point's "expression" custom
 * property and tags each expression with the list of points naming it. InitChart and
 * DrawExpression copy an expression's value into the Y value of every point in that list and then
 * redraw. Percentage labels are measured against the sum of absolute Y values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using ELDENIA.Arena.SimanDataProvider;
using ELDENIA.Arena.UI.Services.Visualization;

namespace ELDENIA.Arena.UI.Visualization
{
	public class MSPieChartControl : MSChartControl
	{
		public const string ControlId = "MSPieChartControl";

		public MSPieChartControl() : base()
		{
			DisplayName = "Pie";
			IconKey = "piechart";
			InitProperties(new PieChartProperties(this));
		}

		protected override void LoadExpressions()
		{
			// Rebuilds from scratch, so bindings from an earlier layout do not carry over.
			Expressions.Clear();
			if (this.chart1.Series.Count > 0)
			{
				foreach (DataPoint dp in this.chart1.Series[0].Points)
				{
					string exprName = dp.GetCustomProperty("expression");
					if (!string.IsNullOrEmpty(exprName))
					{
						// Search for existing expression
						Expression expr = Expressions.GetExpressionByName(exprName);
						// Points naming the same expression share one list. An expression whose
						// Tag is not yet a point list gets a new one-point list.
						if (expr != null && expr.Tag is List<DataPoint>)
							((List<DataPoint>)expr.Tag).Add(dp);
						else
						{
							if (expr == null)
								expr = new Expression(exprName);

							List<DataPoint> dpList = new List<DataPoint>();
							dpList.Add(dp);
							expr.Tag = dpList;

							this.Expressions.Add(expr);
						}
					}
				}
			}
		}

		protected void InitChart()
		{
			foreach (Expression expr in Expressions)
				if (expr.Tag is List<DataPoint>)
					foreach (DataPoint dp in (List<DataPoint>)expr.Tag)
						dp.SetValueY(expr.Value);
			this.chart1.RefreshChart();
		}

		protected override void OnReplicationChanged()
		{
			base.OnReplicationChanged();
			// A replication change rewrites every bound point from the current expression values.
			InitChart();
		}

		public override void FinishSimulation(RuntimeState state)
		{
			base.FinishSimulation(state);
			this.ResetLayout();
		}

		protected override string FormatNumberCore(object sender, double value, string format, ChartValueType valueType, string localizedValue, object senderTag, ChartElementType elementType)
		{
			// If label is percentage do the percentage.
			if (format.StartsWith("p", true, null))
			{
				double total = 0;
				if (this.chart1.Series.Count > 0)
					foreach (DataPoint dp in this.chart1.Series[0].Points)
						if (dp.YValues.Length > 0)
							total += Math.Abs(dp.YValues[0]);
				// The format check ignores case. Example: points 2, -3 and 5 give a total of 10,
				// so the value -3 becomes 0.3, which a "p" format shows as 30%.
				value = Math.Abs(value) / total;
			}

			return base.FormatNumberCore(sender, value, format, valueType, localizedValue, senderTag, elementType);
		}

		protected override void OnExpressionValueChanged(ExpressionEventArgs args)
		{
			base.OnExpressionValueChanged(args);
			DrawExpression(args.Expression);
		}

		void DrawExpression(Expression expr)
		{
			// Expressions that are not bound to points are skipped, and no redraw happens for
			// them.
			if (expr.Tag is List<DataPoint>)
			{
				foreach (DataPoint dp in (List<DataPoint>)expr.Tag)
					dp.SetValueY(expr.Value);
				this.chart1.RefreshChart();
			}
		}
	}
}
