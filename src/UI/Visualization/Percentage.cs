/*
 * Parses percent text by copying the current culture's percent settings into a currency format and
 * parsing with NumberStyles.Currency.
 */
using System;
using System.Globalization;

namespace ELDENIA.Arena.UI.Visualization
{
	public static class Percentage
	{
		/// <summary>
		/// Translate the culture's PercentPositivePattern and PercentNegativePattern values into
		/// currency pattern indices. The arrays have 4 and 12 entries and are indexed directly by
		/// those values.
		/// </summary>
		static int[] positivePatterns = { 3, 1, 0, 2 };
		static int[] negativePatterns = { 8, 5, 1, 2, 3, 6, 7, 9, 10, 11, 12, 13 };

		public static bool TryParse(string value, out double result)
		{
			// Works on a clone because the current culture's NumberFormatInfo may be read-only.
			NumberFormatInfo percentInfo = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
			percentInfo.CurrencyDecimalDigits = percentInfo.PercentDecimalDigits;
			percentInfo.CurrencyDecimalSeparator = percentInfo.PercentDecimalSeparator;
			percentInfo.CurrencyGroupSeparator = percentInfo.PercentGroupSeparator;
			percentInfo.CurrencyGroupSizes = percentInfo.PercentGroupSizes;
			percentInfo.CurrencyNegativePattern = negativePatterns[percentInfo.PercentNegativePattern];
			percentInfo.CurrencyPositivePattern = positivePatterns[percentInfo.PercentPositivePattern];
			percentInfo.CurrencySymbol = percentInfo.PercentSymbol;
			if (Double.TryParse(value, System.Globalization.NumberStyles.Currency, percentInfo, out result))
			{
				// Converts to a fraction: with '%' as the symbol and '.' as the separator, "12.5%"
				// parses to 12.5 and is returned as 0.125.
				result /= 100;
				return true;
			}
			return false;
		}
	}
}
