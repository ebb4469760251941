/*
 * Turns a value's stored formatting, a type code plus a .NET format string on some context object,
 * into choices of format kind, separator, precision, date pattern, culture and date offset, and
 * turns those choices back into a type and a string. Reads go through GetFormatting, which parses
 * the stored pair. The public Set methods rebuild the string from its parts and write it through
 * the abstract hooks. Getters ask the GetContext callback for a fresh context, while the Set
 * methods take the context as an argument. UpdateProperties hides the fields that do not apply to
 * the current kind.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.Arena.UI.Visualization
{
	/// <summary>
	/// Abstract class that implements a FormattingCollection that exposes Format, Precision, and Culture properties. 
	/// </summary>
    public abstract class Formatting : PGWBase
    {
        #region member functions
        /// <summary>
        /// There are two families of hooks. The Get and SetFormatting members read and write the
        /// raw type, string, culture and offset on a context. The Set members that take an old and
        /// a new value are called by the property setters.
        /// </summary>
        protected abstract System.TypeCode GetDataType(object context);
        protected abstract string GetDataFormat(object context);
        protected abstract System.Globalization.CultureInfo GetDataCulture(object context);
        protected abstract bool GetDataUseArenaDateTimeOffset(object context);
        protected abstract double GetDataDateTimeOffset(object context);
        protected abstract void SetFormattingDataType(object context, System.TypeCode value);
        protected abstract void SetFormattingDataFormat(object context, string value);
        protected abstract void SetFormattingCulture(object context, System.Globalization.CultureInfo value);
        protected abstract void SetFormattingUseArenaDateTimeOffset(object context, bool value);
        protected abstract void SetFormattingDateTimeOffset(object context, double value);
        protected abstract void SetFormat(FormatEnum oldValue, FormatEnum value);
        protected abstract void SetUseSeparator(bool oldValue, bool value);
        protected abstract void SetPrecision(int oldValue, int value);
        protected abstract void SetUseArenaDateTimeOffset(bool oldValue, bool value);
        protected abstract void SetDateTimeOffset(double oldValue, double value);
        protected abstract void SetDateTimeFormat(DateTimeFormatEnum oldValue, DateTimeFormatEnum value);
        protected abstract void SetCulture(System.Globalization.CultureInfo oldValue, System.Globalization.CultureInfo value);
        #endregion member fuctions

        /// <summary>
        ///  Constructor - stores the context callback and initializes the property visibility.
        /// </summary>
        public Formatting(Func<object> getContext): base(null)
        {
            // The callback must be stored before UpdateProperties runs, because that call reads
            // the context through it.
            GetContext = getContext;
            UpdateProperties(GetContext());
        }

        /// <summary>
        /// Callback that returns a context from which to pull the format values
        /// </summary>
        public Func<object> GetContext { get; private set; }

        #region object overrides

        /// <summary>
        /// Returns the same fixed text whatever the current format is.
        /// </summary>
        public override string ToString() { return "(Format)"; }

        #endregion

		#region convenience functions

		/// <summary>
		/// Each of these four helpers runs the full GetFormatting parse and returns one of its
		/// outputs, so every read queries the context again for the type and the string.
		/// </summary>
		protected FormatEnum GetFormat(object context)
		{
			FormatEnum format; 
			bool useSeparator;
            int precision;
            DateTimeFormatEnum dtFormat;
			GetFormatting(context, out format, out useSeparator, out precision, out dtFormat);
			return format;
		}

		protected bool GetUseSeparator(object context)
		{
			FormatEnum format; 
			bool useSeparator;
            int precision;
            DateTimeFormatEnum dtFormat;
			GetFormatting(context, out format, out useSeparator, out precision, out dtFormat);
			return useSeparator;
		}

		protected int GetPrecision(object context)
		{
			FormatEnum format; 
			bool useSeparator;
            int precision;
            DateTimeFormatEnum dtFormat;
			GetFormatting(context, out format, out useSeparator, out precision, out dtFormat);
			return precision;
		}

        protected DateTimeFormatEnum GetDateTimeFormat(object context)
        {
            FormatEnum format;
            bool useSeparator;
            int precision;
            DateTimeFormatEnum dtFormat;
            GetFormatting(context, out format, out useSeparator, out precision, out dtFormat);
            return dtFormat;
        }

		/// <summary>
		/// A DateTime type selects the date branch, which reads only the first letter. Any other
		/// type reads the first letter as a numeric format and the rest of the string as the
		/// precision.
		/// </summary>
		protected void GetFormatting(object context, out FormatEnum format, out bool useSeparator, out int precision, out DateTimeFormatEnum dtFormat)
		{
			// These defaults are returned when the string is empty or its letter is not
			// recognised.
			format = FormatEnum.Auto; 
			useSeparator = false;
			precision = 0;
            dtFormat = DateTimeFormatEnum.ShortDate;

			string sformat;

			// If the data type is a DateTime, it is formatted as such,
			// regardless of the format string
			var dataType = GetDataType(context);
			if (dataType == System.TypeCode.DateTime)
				format = FormatEnum.DateTime;

			// A null string is treated as empty, so the Length checks below never see null.
			sformat = GetDataFormat(context);
			if (sformat == null)
				sformat = string.Empty;

			if (format == FormatEnum.Auto)
			{
				if (sformat.Length > 0)
				{   
					// ToUpper makes lower-case strings parse the same way, so 'n2' gives Number
					// with a separator, just like 'N2'. The letter 'O' matches but leaves the
					// format at Auto.
					switch (sformat.ToUpper()[0])
					{
						case 'C':
							format = FormatEnum.Currency;
							break;
						case 'D':
							format = FormatEnum.Decimal;
							break;
						case 'E':
							format = FormatEnum.Scientific;
							break;
						// F and N both map to Number, and only N sets the separator; this is how
						// SetUseSeparator's N or F choice is read back.
						case 'F':
							format = FormatEnum.Number;
							break;
						case 'N':
							format = FormatEnum.Number;
							useSeparator = true;
							break;
						case 'O':
                            break;
						case 'P':
							format = FormatEnum.Percentage;
							break;
					}

					// A failed parse leaves the precision at 0. For example, 'C2' gives 2 and 'Cx'
					// gives 0, and a lone letter such as 'C' also gives 0.
					if (sformat.Length > 1)
						int.TryParse(sformat.Substring(1), out precision);
				}
			}
            else
            {
                // Interpret the formatting string...

                if (sformat.Length > 0)
                {
                    // Unlike the numeric branch, this match is case-sensitive, because upper and
                    // lower letters are different date patterns. M and m, and Y and y, are the
                    // only pairs that map alike. An unmatched letter keeps ShortDate.
                    switch (sformat[0])
                    {
                        case 'D': // This is the 'Long' date pattern
                            dtFormat = DateTimeFormatEnum.LongDate;
                            break;
                        case 'T': // This is the 'Long' time pattern
                            dtFormat = DateTimeFormatEnum.LongTime;
                            break;
                        case 'F': // This is the 'Long' date and time pattern, '
                            dtFormat = DateTimeFormatEnum.LongDateTime;
                            break;
                        case 'G': // This is the 'Long' general date and time pattern
                            dtFormat = DateTimeFormatEnum.LongGeneralDateTime;
                            break;
                        case 'U': // This is the 'Long' universal date and time pattern
                            dtFormat = DateTimeFormatEnum.LongUniversalDateTime;
                            break;
                        case 'M': // This is the month and day pattern
                        case 'm':
                            dtFormat = DateTimeFormatEnum.MonthDay;
                            break;
                        case 'Y': // This is the 'Long' year and month pattern
                        case 'y':
                            dtFormat = DateTimeFormatEnum.YearMonth;
                            break;

                        case 'd': // This is the 'Short' date pattern
                            dtFormat = DateTimeFormatEnum.ShortDate;
                            break;
                        case 't': // This is the 'Short' time pattern
                            dtFormat = DateTimeFormatEnum.ShortTime;
                            break;
                        case 'f': // This is the 'Short' date and time pattern
                            dtFormat = DateTimeFormatEnum.ShortDateTime;
                            break;
                        case 'g': // This is the 'Short' general date and time pattern
                            dtFormat = DateTimeFormatEnum.ShortGeneralDateTime;
                            break;
                        case 'u': // This is the 'Short' universal date and time pattern
                            dtFormat = DateTimeFormatEnum.ShortUniversalDateTime;
                            break;
                    }
                }
            }
		}

		/// <summary>
		/// This is the inverse of GetFormatting's date branch: each value maps to the letter that
		/// branch reads back as the same value, so LongTime gives 'T'. An unlisted value gives an
		/// empty string.
		/// </summary>
		protected string GetDateTimeFormatString(DateTimeFormatEnum dtFormat)
		{
			var format = string.Empty;
			switch (dtFormat)
			{
				case DateTimeFormatEnum.LongDate: // This is the 'Long' date pattern
					format = "D";
					break;
				case DateTimeFormatEnum.LongTime: // This is the 'Long' time pattern
					format = "T";
					break;
				case DateTimeFormatEnum.LongDateTime: // This is the 'Long' date and time pattern
					format = "F";
					break;
				case DateTimeFormatEnum.LongGeneralDateTime: // This is the 'Long' general date and time pattern
					format = "G";
					break;
				case DateTimeFormatEnum.LongUniversalDateTime: // This is the 'Long' universal date and time pattern
					format = "U";
					break;
				case DateTimeFormatEnum.MonthDay: // This is the month and day pattern
					format = "M";
					break;
				case DateTimeFormatEnum.YearMonth: // This is the 'Long' year and month pattern
					format = "Y";
					break;

				case DateTimeFormatEnum.ShortDate: // This is the 'Short' date pattern
					format = "d";
					break;
				case DateTimeFormatEnum.ShortTime: // This is the 'Short' time pattern
					format = "t";
					break;
				case DateTimeFormatEnum.ShortDateTime: // This is the 'Short' date and time pattern
					format = "f";
					break;
				case DateTimeFormatEnum.ShortGeneralDateTime: // This is the 'Short' general date and time pattern
					format = "g";
					break;
				case DateTimeFormatEnum.ShortUniversalDateTime: // This is the 'Short' universal date and time pattern
					format = "u";
					break;
			}

			return format;
		}

		#endregion convenience functions

        /// <summary>
        /// After the base refresh, the visibility rules are applied again against a fresh context,
        /// so the hidden fields follow the current format.
        /// </summary>
        protected override void RefreshProperties()
        {
            base.RefreshProperties();
            UpdateProperties(GetContext());
        }

        /// <summary>
        /// Sets HideFlag on the six dependent descriptors according to the parsed kind. Every case
        /// assigns all six, so no flag is left over from a previous kind.
        /// </summary>
        protected void UpdateProperties(object context)
		{
			var format = GetFormat(context);
			switch (format)
			{
				case FormatEnum.Auto:
				{
					PropertyDescriptors["UseSeparator"].HideFlag = true;
					PropertyDescriptors["Precision"].HideFlag = true;
					PropertyDescriptors["UseArenaDateTimeOffset"].HideFlag = true;
					PropertyDescriptors["DateTimeOffset"].HideFlag = true;
                    PropertyDescriptors["DateTimeFormat"].HideFlag = true;
					PropertyDescriptors["Culture"].HideFlag = true;
					break;
				}

				case FormatEnum.DateTime:
				{
					PropertyDescriptors["UseSeparator"].HideFlag = true;
					PropertyDescriptors["Precision"].HideFlag = true;
					PropertyDescriptors["UseArenaDateTimeOffset"].HideFlag = false;
					// The explicit offset is offered only when the arena offset is switched off.
					if (UseArenaDateTimeOffset)
						PropertyDescriptors["DateTimeOffset"].HideFlag = true;
					else
						PropertyDescriptors["DateTimeOffset"].HideFlag = false;
                    PropertyDescriptors["DateTimeFormat"].HideFlag = false;
					PropertyDescriptors["Culture"].HideFlag = false;
					break;
				}

					// The case where only precision matters
				case FormatEnum.Number:
				{
					PropertyDescriptors["UseSeparator"].HideFlag = false;
					PropertyDescriptors["Precision"].HideFlag = false;
					PropertyDescriptors["UseArenaDateTimeOffset"].HideFlag = true;
					PropertyDescriptors["DateTimeOffset"].HideFlag = true;
					PropertyDescriptors["DateTimeFormat"].HideFlag = true;
					PropertyDescriptors["Culture"].HideFlag = false;
					break;
				}

                // Currency, Decimal, Percentage and Scientific, as GetFormatting returns them,
                // land here: precision and culture apply, but the separator does not.
                default:
                {
                    PropertyDescriptors["UseSeparator"].HideFlag = true;
                    PropertyDescriptors["Precision"].HideFlag = false;
                    PropertyDescriptors["UseArenaDateTimeOffset"].HideFlag = true;
                    PropertyDescriptors["DateTimeOffset"].HideFlag = true;
                    PropertyDescriptors["DateTimeFormat"].HideFlag = true;
                    PropertyDescriptors["Culture"].HideFlag = false;
                    break;
                }
			}
        }

        #region FormattingCollection Properties

		[TypeConverter(typeof(CustomEnumConverter))]
		[TypeConverterItems(FormatEnum.Number, FormatEnum.Decimal, FormatEnum.Auto, FormatEnum.Currency, FormatEnum.Percentage, FormatEnum.Scientific, FormatEnum.DateTime)]
		public virtual FormatEnum Format
        {
			get { return this.GetFormat(GetContext()); }
            // With FormatEnum arguments, the compiler picks the abstract SetFormat(FormatEnum,
            // FormatEnum) overload rather than SetFormat(object, FormatEnum). The other property
            // setters below resolve to their old-and-new hooks in the same way.
            set { this.SetFormat(this.Format, value); }
		}

		/// <summary>
		/// Writes the type code first and then a string for the new kind. The precision is read
		/// from the string still in place, so it carries over: 'N3' switched to Percentage becomes
		/// 'P3', and a date format such as 'F' switched to Currency gives 'C0'.
		/// </summary>
		public void SetFormat(object context, FormatEnum value)
		{
			int precision;
			switch (value)
			{
				case FormatEnum.Auto:
				{
					// Auto stores a String type and an empty string, which GetFormatting reads
					// back as Auto.
					SetFormattingDataType(context, System.TypeCode.String);
					SetFormattingDataFormat(context, string.Empty);
					break;
				}
				case FormatEnum.Currency:
				{
					SetFormattingDataType(context, System.TypeCode.Double);
					SetFormattingDataFormat(context, "C" + this.GetPrecision(context));
					break;
				}
				case FormatEnum.DateTime:
				{
					SetFormattingDataType(context, System.TypeCode.DateTime);
					// A DateTime format starts as 'F', which is read back as LongDateTime.
					SetFormattingDataFormat(context, "F");
					break;
				}
				case FormatEnum.Number:
				{
					SetFormattingDataType(context, System.TypeCode.Double);
					precision = this.GetPrecision(context);
					// The current separator choice is kept, so 'N2' stays 'N2' and 'F2' stays
					// 'F2'.
					SetFormattingDataFormat(context, this.GetUseSeparator(context) ? "N" + precision : "F" + precision);
					break;
				}
				case FormatEnum.Percentage:
				{
					SetFormattingDataType(context, System.TypeCode.Double);
					SetFormattingDataFormat(context, "P" + this.GetPrecision(context));
					break;
				}
				case FormatEnum.Scientific:
				{
					SetFormattingDataType(context, System.TypeCode.Double);
					SetFormattingDataFormat(context, "E" + this.GetPrecision(context));
					break;
				}
				case FormatEnum.Decimal:
				{
					// Decimal stores an Int64 type, while the other numeric kinds store Double.
					SetFormattingDataType(context, System.TypeCode.Int64);
					SetFormattingDataFormat(context, "D" + this.GetPrecision(context));
					break;
				}
			}

			// The new kind changes which fields apply, so visibility is recomputed with the same
			// context.
			this.UpdateProperties(context);
		}

		public bool UseSeparator
		{
			get { return this.GetUseSeparator(GetContext()); }
			set { this.SetUseSeparator(this.UseSeparator, value); }
		}

		/// <summary>
		/// Does nothing for DateTime types. Otherwise the string becomes N or F plus the current
		/// precision; for example, 'N2' with false gives 'F2'.
		/// </summary>
		public void SetUseSeparator(object context, bool value)
		{
			System.TypeCode typeCode = this.GetDataType(context);
			if (typeCode != System.TypeCode.DateTime)
			{
				var precision = this.GetPrecision(context);
				SetFormattingDataFormat(context, value ? "N" + precision : "F" + precision);
			}
		}

		public int Precision
		{
			get { return this.GetPrecision(GetContext()); }
			set { this.SetPrecision(this.Precision, value); }
		}

		/// <summary>
		/// For non-DateTime types, the first letter is kept and the digits are replaced, so 'C2'
		/// with 4 gives 'C4'. An empty string takes 'G', giving 'G4'. A value outside 0 to 10
		/// throws before anything is written, while DateTime types return without checking the
		/// range.
		/// </summary>
		public void SetPrecision(object context, int value)
		{
			System.TypeCode typeCode = this.GetDataType(context);
			if (typeCode != System.TypeCode.DateTime)
			{
				if (value < 0 || value > 10)
					throw new System.ArgumentOutOfRangeException("value", "Value must range from 0 to 10.");

				var sFormat = this.GetDataFormat(context);
				var formatLetter = "G";
				if (sFormat.Length > 0)
				{
					formatLetter = sFormat[0].ToString();
				}
				SetFormattingDataFormat(context, formatLetter + value.ToString());
			}
		}

		public bool UseArenaDateTimeOffset
		{
			get
			{
                return GetDataUseArenaDateTimeOffset(GetContext());
			}
			set
			{
                SetUseArenaDateTimeOffset(UseArenaDateTimeOffset, value);
			}
		}

		/// <summary>
		/// Toggling the arena offset decides whether DateTimeOffset is shown, so visibility is
		/// recomputed. SetDateTimeOffset and SetCulture do not do this, because no flag depends on
		/// them.
		/// </summary>
		public void SetUseArenaDateTimeOffset(object context, bool value)
		{
			SetFormattingUseArenaDateTimeOffset(context, value);
			UpdateProperties(context);
		}

		[TypeConverter(typeof(DateTimeConverter))]
		public DateTime DateTimeOffset
		{
			get
			{
                // The offset is stored as an OLE Automation date double and converted on every
                // read and write. The setter passes the stored double as the old value.
                return DateTime.FromOADate(GetDataDateTimeOffset(GetContext()));
            }
			set
			{
                SetDateTimeOffset(GetDataDateTimeOffset(GetContext()), value.ToOADate());
            }
		}

        public void SetDateTimeOffset(object context, double value)
        {
            SetFormattingDateTimeOffset(context, value);
        }

		public DateTimeFormatEnum DateTimeFormat
		{
			get { return this.GetDateTimeFormat(GetContext()); }
			set { this.SetDateTimeFormat(DateTimeFormat, value); }
		}

		/// <summary>
		/// Applies only to DateTime types: the chosen value is turned back into its pattern letter,
		/// so ShortTime writes 't'.
		/// </summary>
		public void SetDateTimeFormat(object context, DateTimeFormatEnum value)
		{
			var typeCode = this.GetDataType(context);
			if (typeCode == System.TypeCode.DateTime)
			{
				this.SetFormattingDataFormat(context, GetDateTimeFormatString(value));
			}
		}

        [TypeConverter(typeof(CultureTypeConverter))]
        public CultureInfo Culture
        {
            get { return this.GetDataCulture(GetContext()); }
            set { this.SetCulture(this.Culture, value); }
        }

        public void SetCulture(object context, CultureInfo value)
        {
            SetFormattingCulture(context, value);
        }

    #endregion FormattingCollection Properties
    }
}
