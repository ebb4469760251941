using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// A type converter whose drop-down values and their display texts come from a lookup table
    /// that derived classes fill in RefreshStandardValues.
    /// </summary>
    public class CustomValuesConverter : TypeConverter
    {
        /// <summary>
        /// Maps each standard value to its display text in both directions.
        /// </summary>
        protected DuplexDictionary<object, string> m_standardValues = new DuplexDictionary<object, string>();

        /// <summary>
        /// Fills m_standardValues for the given context; the base adds nothing.
        /// </summary>
        protected virtual void RefreshStandardValues(ITypeDescriptorContext context)
        {
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Values outside the list may be typed; derived classes convert them.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            RefreshStandardValues(context);
            return new StandardValuesCollection(m_standardValues.Keys);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// A display text of the table gives its value; anything else goes to the base.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            RefreshStandardValues(context);
            if (value is string && m_standardValues.ContainsValue((string)value))
            {
                return m_standardValues.GetByValue((string)value);
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// A value of the table gives its display text; anything else goes to the base.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            RefreshStandardValues(context);
            if (destinationType == typeof(string) && value != null && m_standardValues.ContainsKey(value))
            {
                return m_standardValues.GetByKey(value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
