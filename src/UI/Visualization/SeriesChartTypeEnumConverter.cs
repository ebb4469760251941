using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;
using System.Resources;

namespace ELDENIA.Arena.UI.Visualization {
    public class SeriesChartTypeEnumConverter : CustomEnumConverter
    {
        public SeriesChartTypeEnumConverter(Type enumType)
            : base(enumType) { }

        /// <summary>This function takes an enum value and returns a string value.</summary>
        /// <param name="context">The description context. Used to retrieve the edited instance.</param>
        /// <param name="culture">Specifies the CultureInfo class that represents information about a specific culture.</param>
        /// <param name="value">The value to convert.</param>
        /// <param name="destinationType">The destination type.</param>
        /// <returns>String value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The value -1 marks series of mixed types; the grid then shows the distinct types
            // joined, for example "Line + Column".
            if (value is SeriesChartType && (int)value == -1 && context.Instance is SeriesChartProperties)
            {
                SeriesChartProperties item = (SeriesChartProperties)context.Instance;
                var seriesTypes = new List<string>();
                // The instance's Parent must be an MSChartControl, or the cast throws.
                foreach (var s in ((MSChartControl)item.Parent).chart1.Series)
                {
                    seriesTypes.Add(s.ChartType.ToString());
                }

                // Distinct keeps the first-seen order, so the text follows the order of the
                // series.
                return string.Join(" + ", seriesTypes.Distinct());
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
