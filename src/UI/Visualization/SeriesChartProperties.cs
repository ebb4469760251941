/*
 * Base property set for series charts. It exposes the control's series collection with an editor
 * and builds new series in the current chart type. It also converts from another series chart by
 * copying its series and points.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.DataVisualization.Charting;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.Arena.UI.Visualization
{
	[PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.SeriesChartProperties")]
	public class SeriesChartProperties : ChartProperties
	{
		public SeriesChartProperties(DashboardControl parent, SeriesChartType type)
			: base(parent, type)
		{
		}

		/// <summary>
		/// Any series chart property set, including the column and bar subclasses, can be converted
		/// from.
		/// </summary>
		public override bool CanConvertFrom(LayoutControlProperties properties)
		{
			return properties is SeriesChartProperties;
		}

		/// <summary>
		/// Replaces this chart's series with copies of the source chart's series. Each copy keeps
		/// its name, colour, x value type, "expression" property and points, and its data labels
		/// and y value type (a new control has no series yet for the base to set them on).
		/// </summary>
		protected override void ConvertFromCore(LayoutControlProperties properties)
		{
			base.ConvertFromCore(properties);

			SeriesChartProperties chartProps = properties as SeriesChartProperties;
			if (chartProps != null)
			{
                // The existing series are cleared first, so the result mirrors the source rather
                // than appending to it.
                Series.Clear();

                foreach (Series series in chartProps.Series)
				{
                    // When the source and target chart types match, each series keeps its own
                    // type; otherwise every series takes the target type, so Column to Bar turns
                    // them all into Bar.
                    var newSeries = new Series
                    {
						Name = series.Name,
                        ChartType = chartProps.Type == Type ? series.ChartType : Type,
						XValueType = series.XValueType,
						Color = series.Color,
						IsValueShownAsLabel = series.IsValueShownAsLabel,
						Font = series.Font,
						LabelForeColor = series.LabelForeColor,
						LabelFormat = series.LabelFormat,
						YValueType = series.YValueType,
					};

					// The LabelStyle and BarLabelStyle custom properties are carried across along
					// with "expression".
					newSeries.SetCustomProperty("expression", series.GetCustomProperty("expression"));
					newSeries.SetCustomProperty("LabelStyle", series.GetCustomProperty("LabelStyle"));
					newSeries.SetCustomProperty("BarLabelStyle", series.GetCustomProperty("BarLabelStyle"));

					foreach (DataPoint point in series.Points)
					{
                        // Only the first Y value is copied, and a point with no Y values gets 0;
                        // for example, Y values 5 and 2 become just 5.
                        var newPoint = new DataPoint
                        {
						    AxisLabel = point.AxisLabel,
							Color = point.Color,
							YValues = new double[] { (point.YValues.Length > 0) ? point.YValues[0] : 0 },
						};
					
						newPoint.SetCustomProperty("expression", point.GetCustomProperty("expression"));
						
						newSeries.Points.Add(newPoint);
					}

					Series.Add(newSeries);
				}
			}
		}

		public Series GetNewSeries()
		{
			// When ChartType holds the value -1, DefaultUIType is used instead.
			SeriesChartType type = (ChartType != (SeriesChartType)(-1)) ? ChartType : DefaultUIType;
			return ChartExtension.GenerateSeries(m_control, type);
		}

        [Category("CatBasic")]
        [Editor(typeof(SeriesCollectionEditor), typeof(UITypeEditor))]
        public virtual SeriesCollection Series
        {
            get { return m_control.Series; }
        }
    }
}
