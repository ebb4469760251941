/*
 * Grid cell that stores its value in a form chosen by TypeCode: text for String, DateTime for
 * DateTime, and double for every other code. Values arriving through SetValue, a TypeCode change
 * or a date expression result pass through ChangeValueType, which parses and converts with
 * Culture. InvariantValueString reads and writes a culture-independent text form, with dates
 * written as OLE Automation numbers. Display text is built by string.Format using the style's
 * Format string and Culture.
 */
using System;
using System.ComponentModel;

using System.Windows.Forms;
using System.Globalization;


namespace ELDENIA.Arena.UI.Visualization
{
	public class ScoreBoardGridFormattedCell : ScoreBoardGridCell
	{
		public ScoreBoardGridFormattedCell()
		{
			m_culture = CultureInfo.CurrentCulture;
			m_typeCode = TypeCode.String;
		}

		#region Properties

		public CultureInfo Culture
		{
			get { return m_culture;  }
			// Only repaints; the stored value is not reconverted for the new culture.
			set
			{
				m_culture = value;
				OnCultureChanged();
			}
		}

		public bool UseArenaDateTimeOffset
		{
			get { return m_useArenaDateTimeOffset; }
			set { m_useArenaDateTimeOffset = value; }
		}

		/// <summary>
		/// Added in days to a date result's OLE Automation number, but only when
		/// UseArenaDateTimeOffset is false.
		/// </summary>
		public double DateTimeOffset
		{
			get { return m_dateTimeOffset; }
			set
			{
				m_dateTimeOffset = value;
				OnDateTimeOffsetChanged();
			}
		}

		public TypeCode TypeCode
		{
			get { return m_typeCode; }
			// Changing the type immediately converts the current value to the new form.
			set
			{
				m_typeCode = value;
				OnTypeCodeChanged();
			}
		}

		/// <summary>
		/// A string value is always reported as String, whatever TypeCode is set to.
		/// </summary>
		protected virtual TypeCode GetTypeCode(object value)
		{
			TypeCode typeCode = m_typeCode;
			if (value is string)
				typeCode = TypeCode.String;
			return typeCode;
		}

		/// <summary>
		/// Getter: a value that is not IConvertible, including null, yields an empty string; for
		/// example the double 3.5 gives "3.5" in any culture, and dates give their OLE Automation
		/// number.
		/// </summary>
		public string InvariantValueString
		{
			get
			{
				string retVal = string.Empty;

				if (Value is IConvertible)
				{
					IConvertible convertVal = (IConvertible)Value;
					TypeCode typeCode = GetTypeCode(Value);

					if (typeCode == TypeCode.DateTime)
						retVal = ((DateTime)convertVal).ToOADate().ToString(CultureInfo.InvariantCulture);
					else
						retVal = convertVal.ToString(CultureInfo.InvariantCulture);
				}

				return retVal;
			}
			set
			{
				TypeCode typeCode = m_typeCode;
				// Empty text, and text that GetExpression finds an expression in, is stored as a
				// string whatever TypeCode says.
				if (string.IsNullOrEmpty(value) || !string.IsNullOrEmpty(GetExpression(value)))
					typeCode = TypeCode.String;

				switch (typeCode)
				{
					case TypeCode.DateTime:
						// Double.Parse throws FormatException on text that is not an
						// invariant-culture number.
						Value = DateTime.FromOADate(Double.Parse(value, CultureInfo.InvariantCulture));
						break;
					case TypeCode.String:
						Value = value;
						break;
					default:
						// All non-date, non-string type codes are stored as double, parsed with
						// the invariant culture.
						Value = Double.Parse(value, CultureInfo.InvariantCulture);
						break;
				}
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Every value written through the cell is normalised to the TypeCode's form before the
		/// base stores it.
		/// </summary>
		protected override bool SetValue(int rowIndex, object value)
		{
			value = ChangeValueType(value);

			return base.SetValue(rowIndex, value);
		}

		/// <summary>
		/// Values that are not IConvertible are returned unchanged, and text that cannot be
		/// converted stays as text.
		/// </summary>
		protected object ChangeValueType(object value)
		{
			if (value is IConvertible)
			{
				IConvertible convertVal = (IConvertible)value;
				TypeCode sourceTypeCode = convertVal.GetTypeCode();

				switch (m_typeCode)
				{
					case TypeCode.String:
						switch (sourceTypeCode)
						{
							case TypeCode.String:
								break;
							case TypeCode.DateTime:
								// Dates become text through the current style's Format and
								// Culture, the same path used for display.
								value = GetFormattedValueString(Style, value);
								break;
							default:
								value = convertVal.ToString(m_culture);
								break;
						}
						break;
					case TypeCode.DateTime:
						switch (sourceTypeCode)
						{
							case TypeCode.DateTime:
								break;
							case TypeCode.String:
								DateTime dateTimeValue;
								// Text is first tried as a date in Culture; if that fails, it is
								// tried as a number that is then read as an OLE Automation date.
								if (DateTime.TryParse((string)convertVal, m_culture, DateTimeStyles.AllowWhiteSpaces, out dateTimeValue))
								{
									value = dateTimeValue;
									break;
								}

								double doubleValueForDateTime;
								if (Double.TryParse((string)convertVal, NumberStyles.Any, m_culture, out doubleValueForDateTime))
									convertVal = doubleValueForDateTime;
								else
									break;
								
								// convertVal now holds the parsed double, so the default branch
								// turns it into a date.
								goto default;
							default:
								value = DateTime.FromOADate(convertVal.ToDouble(m_culture));
								break;
						}
						break;
					default:
						switch (convertVal.GetTypeCode())
						{
							case TypeCode.DateTime:
									value = ((DateTime)convertVal).ToOADate();
								break;
							case TypeCode.String:
								double doubleValueForNumeric;
								// Text is tried as a Culture number, then through
								// Percentage.TryParse; if both fail, the text is kept as a string.
								if (Double.TryParse((string)convertVal, NumberStyles.Any, m_culture, out doubleValueForNumeric))
									value = doubleValueForNumeric;
								else if (Percentage.TryParse((string)convertVal, out doubleValueForNumeric))
									value = doubleValueForNumeric;

								break;
							default:
								value = convertVal.ToDouble(m_culture);
								break;
						}
						break;
				}
			}

			return value;
		}

		#endregion

		#region Expression Suppor

		public override void SetExpressionValue(object value)
		{
			// Only date results are shifted; any other result is passed to the base unchanged.
			if (GetTypeCode(value) == TypeCode.DateTime)
			{
				value = ChangeValueType(value);
				double dateTimeOffset = 0;
				if (UseArenaDateTimeOffset)
				{
					DateTime dateTime = ELDENIA.Arena.UI.Services.Visualization.ArenaServiceProvider.Instance.Engine.State.DateTimeOffset;
					dateTimeOffset = dateTime.ToOADate();
				}
				else
				{
					dateTimeOffset = DateTimeOffset;
				}
				// Example: a result whose OLE Automation number is 10.0, with an offset of 0.5,
				// becomes 10.5, twelve hours later.
				value = DateTime.FromOADate(((DateTime)value).ToOADate() + dateTimeOffset);
			}

			base.SetExpressionValue(value);
		}

		public override void RefreshValueFromExpression()
		{
			base.RefreshValueFromExpression();
		}
	
		#endregion

		#region Value Formatting Support

		protected string GetFormattedValueString(DataGridViewCellStyle cellStyle, object value)
		{
			TypeCode sourceTypeCode = GetTypeCode(value);
			// With an Int64 TypeCode and a "D" format, the stored double is unboxed and narrowed
			// to Int64 because the D specifier needs an integer. For example, 42.0 becomes 42 and
			// then "42".
			if (sourceTypeCode == TypeCode.Int64 && cellStyle.Format.StartsWith("D", StringComparison.CurrentCultureIgnoreCase) && value != null)
				value = (Int64)(double)value;

			return string.Format(m_culture, "{0:" + cellStyle.Format + "}", value);
		}

		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
		{
			return GetFormattedValueString(cellStyle, value);
		}

		#endregion

		#region Notify Change Methods

		protected virtual void OnApplyExpressionFormatChanged()
		{
			DataGridView.InvalidateCell(this);
		}

		protected virtual void OnCultureChanged()
		{
			if (DataGridView != null)
				DataGridView.InvalidateCell(this);
		}

		protected virtual void OnDateTimeOffsetChanged()
		{
			if (DataGridView != null)
				DataGridView.InvalidateCell(this);
		}

		protected virtual void OnTypeCodeChanged()
		{
			// Reassigning Value sends the converted value back through SetValue and its
			// conversion.
			Value = ChangeValueType(Value);
		}

		#endregion

		#region Private/Protected Members

		private CultureInfo m_culture;
		private double m_dateTimeOffset;
		private TypeCode m_typeCode;
		/// <summary>
		/// Defaults to the offset from the arena engine's state instead of DateTimeOffset.
		/// </summary>
		private bool m_useArenaDateTimeOffset = true;

		#endregion
	}
}
