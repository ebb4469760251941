/*
 * Plot chart control that traces expression values over simulation time as fast-line series.
 * LoadExpressions binds series to expressions through each series' "expression" custom property
 * and gives each expression a list of series. Before a run, InitSimulation picks the factor that
 * turns engine time into days for date-typed X axes, subscribes to time events and applies the
 * zoom setting. InitChartGraphics clears each bound series and gives it a fresh SeriesData
 * tracker, which DrawPlotValue needs. Values arrive from expression changes and time events, and
 * FinishSimulation unsubscribes and clears the series.
 */
using System;
using System.Windows.Forms.DataVisualization.Charting;
using ELDENIA.Arena.SimanDataProvider;
using ELDENIA.Arena.UI.Services.Visualization;
using System.Collections.Generic;

namespace ELDENIA.Arena.UI.Visualization
{
	public class MSPlotChartControl : MSChartControl
	{
		public const string ControlId = "MSPlotChartControl";

		#region Constructors
		public MSPlotChartControl() : base()
		{
			DisplayName = "Plot";
			IconKey = "plotchart";
			InitProperties(new PlotChartProperties(this));
		}
		#endregion

		#region Public properties
		private bool m_enableZoom;
		public bool EnableZoom
		{
			get { return m_enableZoom; }
			set { m_enableZoom = value; }
		}
		#endregion

		#region Private helper classes
		/// <summary>
		/// Per-series drawing state kept in Series.Tag. It holds the count of calls since the last
		/// added point, the last pending point, and the time of the last value change, where -1
		/// means none yet.
		/// </summary>
		class SeriesData
		{
			public int PointsCount;
			public DataPoint LastPoint;
			public double Time = -1;
		}
		#endregion

		#region Overriden members
		protected override void InitializeLayout()
		{
			GenerateChart(SeriesChartType.FastLine, 2, 5, false, true);
		}

		protected override void LoadExpressions()
		{
			Expressions.Clear();
			if (chart1.Series.Count > 0)
			{
				foreach (Series s in chart1.Series)
				{
					string exprName = s.GetCustomProperty("expression");
					if (!string.IsNullOrEmpty(exprName))
					{
						// Search for existing expression
						Expression expr = Expressions.GetExpressionByName(exprName);
						if (expr != null && expr.Tag is List<Series>)
							((List<Series>)expr.Tag).Add(s);
						else
						{
							if (expr == null)
								expr = new Expression(exprName);
							List<Series> sList = new List<Series>();
							sList.Add(s);
							expr.Tag = sList;
							Expressions.Add(expr);
						}
					}
				}
			}
		}

		/// <summary>
		/// Initialize chart call it before the system started.
		/// </summary>
		public override void InitSimulation(RuntimeState state)
		{
			base.InitSimulation(state);

			// The factor turns a time in base units into days, because date-typed chart X values
			// count days; for example, 36 hours times 1/24 gives 1.5. Units not listed here keep
			// the previous factor.
			switch (ArenaServiceProvider.Instance.Engine.Properties.BaseTimeUnits)
			{
				case EngineTimeUnits.Days:
					m_timeMultiplicator = 1;
					break;
				case EngineTimeUnits.Hours:
					m_timeMultiplicator = 1.0 / 24;
					break;
				case EngineTimeUnits.Minutes:
					m_timeMultiplicator = 1.0 / 24 / 60;
					break;
				case EngineTimeUnits.Seconds:
					m_timeMultiplicator = 1.0 / 24 / 3600;
					break;
			}
			// This subscription is paired with the removal in FinishSimulation.
			state.TimeEvent += new TimeEventHandler(state_TimeEvent);

			// Zoom is applied only here, so a change to EnableZoom during a run takes effect at
			// the next start.
			chart1.ChartAreas[0].CursorX.IsUserSelectionEnabled = m_enableZoom;
			chart1.ChartAreas[0].CursorY.IsUserSelectionEnabled = m_enableZoom;
			chart1.ChartAreas[0].AxisX.ScaleView.Zoomable = m_enableZoom;
			chart1.ChartAreas[0].AxisY.ScaleView.Zoomable = m_enableZoom;
		}

		protected void InitChartGraphics()
		{
			foreach (Expression expr in Expressions)
				if (expr.Tag is List<Series>)
					foreach (Series s in (List<Series>)expr.Tag)
					{
						s.Points.Clear();
						// DrawPlotValue casts Tag to SeriesData, so this must run before any value
						// is drawn.
						s.Tag = new SeriesData();
					}
			this.chart1.RefreshChart();
		}

		protected override void OnSystemRestarted()
		{
			InitChartGraphics();
		}

		protected override void OnReplicationChanged()
		{
			base.OnReplicationChanged();
			InitChartGraphics();
		}

		/// <summary>
		/// 	This function called  by engine after the replication is end
		/// </summary>
		public override void FinishSimulation(RuntimeState state)
		{
			base.FinishSimulation(state);
			// Removing a new delegate for the same method detaches the handler added in
			// InitSimulation.
			state.TimeEvent -= new TimeEventHandler(state_TimeEvent);
			this.chart1.Series.Clear();
			ResetLayout();
		}

		void state_TimeEvent(object sender, TimeEventArgs args)
		{
			// Only when a replication is running: any series whose last value change is older than
			// the step's previous time gets the current value drawn at that time, so a flat line
			// extends to the present.
			if (State.Replication > 0)
				// Draw value if gone to end. Draw all up to time event
				for (int i = 0; i < Expressions.Count; i++)
				{
					Expression expr = Expressions[i];
					if (expr.Value is double && expr.Tag is List<Series>)
						foreach (Series s in (List<Series>)expr.Tag)
							if (((SeriesData)s.Tag).Time < args.OldTime)
								DrawPlotValue(s, args.OldTime, (double)expr.Value);
				}
		}

		protected override void OnExpressionValueChanged(ExpressionEventArgs args)
		{
			base.OnExpressionValueChanged(args);
			if (args.Expression.Value is double && args.Expression.Tag is List<Series>)
				foreach (Series s in (List<Series>)args.Expression.Tag)
				{
					((SeriesData)s.Tag).Time = args.ChangeTime;
					DrawPlotValue(s, args.ChangeTime, (double)args.Expression.Value);
				}
		}

		double m_timeMultiplicator;

		/// <summary>
		/// Thins the series: a point is added only when Y changes or after more than five calls
		/// without an add, and the pending last point is added first, so a change shows as a step.
		/// Example: values 3, 3, 3 then 4 add (x0,3) on the first call, then (x2,3) and (x3,4) on
		/// the fourth.
		/// </summary>
		void DrawPlotValue(Series series, double x, double y)
		{
			switch (series.XValueType)
			{
				case ChartValueType.DateTime:
				case ChartValueType.Date:
				case ChartValueType.Time:
				case ChartValueType.DateTimeOffset:
					// Date-typed axes take X in days.
					x *= m_timeMultiplicator;
					break;
			}
			SeriesData data = (SeriesData)series.Tag;
			data.PointsCount++;
			if (data.LastPoint == null || data.LastPoint.YValues[0] != y || data.PointsCount > 5)
			{
				if (data.LastPoint != null)
					series.Points.Add(data.LastPoint);
				series.Points.AddXY(x, y);
				this.chart1.RefreshChart();
				data.PointsCount = 0;
			}
			data.LastPoint = new DataPoint(x, y);
		}
		#endregion
	}
}
