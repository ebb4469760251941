using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Resources;

namespace ELDENIA.Arena.UI.Visualization {
    /// <summary>An Enum converter which loads the values from a special attribute.</summary>
    public class CustomEnumConverter : EnumConverter {
        /// <summary>
        /// Maps each enum value to its display name in both directions, so a value can be turned
        /// into a name and a name back into a value.
        /// </summary>
        protected DuplexDictionary<object, string> m_standardValues = new DuplexDictionary<object, string>();

        public CustomEnumConverter(Type enumType) : base(enumType) { }

        /// <summary>Refreshes the list of standard values for a given context.</summary>
        /// <param name="context">The description context - used to retrieve special attribute.</param>
        protected virtual void RefreshStandardValues(ITypeDescriptorContext context) {
            if (context != null) {
                // The map is filled once per converter instance from the first context that
                // reaches here; later contexts reuse it even if their attributes differ.
                if (m_standardValues.Count == 0) {
                    // Both attributes are read from the property being edited, so a property
                    // without them gets every enum value under its plain name.
                    TypeConverterItemsAttribute filter = context.PropertyDescriptor.Attributes[typeof(TypeConverterItemsAttribute)] as TypeConverterItemsAttribute;
                    TypeConverterResourceAttribute resourceAttribute = context.PropertyDescriptor.Attributes[typeof(TypeConverterResourceAttribute)] as TypeConverterResourceAttribute;
                    ArrayList values = new ArrayList();

                    // load items, apply the items filter if it's present
                    if (filter != null && !filter.KeepAll) {
                        values.AddRange(filter.Items);
                    }
                    else {
                        values.AddRange(EnumType.GetEnumValues());
                    }

                    // load resources
                    ResourceManager rsTable = null;
                    if (resourceAttribute != null) {
                        rsTable = new ResourceManager(resourceAttribute.Resource, resourceAttribute.Assembly);
                    }

                    // fill in dictionary with values and description
                    foreach (object o in values) {
                        // A resource entry is looked up by the value's name, for example "Line"; a
                        // missing entry falls back to that name.
                        string overridenValue = null;
                        if (rsTable != null) {
                            overridenValue = rsTable.GetString(o.ToString());
                        }
                        overridenValue = overridenValue ?? o.ToString();
                        // A value whose resource string is empty is left out of the dropdown, and
                        // it also cannot be converted to or from its name here.
                        if (!String.IsNullOrEmpty(overridenValue)) {
                            m_standardValues.Add(o, overridenValue);
                        }
                    }
                    // sort values if needed
                    if (filter != null && filter.Sort) {
                        // Sorting is by display name, so the dropdown order follows the localized
                        // text and not the enum order.
                        m_standardValues.SortValues();
                    }
                }
            }
        }

        /// <summary>Gets the standard values collection.</summary>
        /// <param name="context">The description context.</param>
        /// <returns>The values collection.</returns>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            RefreshStandardValues(context);
            // The dropdown lists the enum values themselves; their shown text comes from
            // ConvertTo.
            return new TypeConverter.StandardValuesCollection(m_standardValues.Keys);
        }

        /// <summary>Determines if the converter can convert from a string.</summary>
        /// <param name="context">Description context.</param>
        /// <param name="sourceType">Source type.</param>
        /// <returns>True for string, otherwise - base.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            if (sourceType == typeof(string)) {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>This function takes a string value and returns an enum value for a given enum type.</summary>
        /// <param name="context">The description context. Used to retrieve special attributes.</param>
        /// <param name="culture">Specifies the CultureInfo class that represents information about a specific culture.</param>
        /// <param name="value">The value to convert.</param>
        /// <returns>Enum value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
            // A null context leaves the map empty, so every string goes to the base enum parsing.
            RefreshStandardValues(context);
            // The display name is checked first, so a localized name typed or picked in the grid
            // maps back to its value.
            if (value is string && m_standardValues.ContainsValue((string)value)) {
                return m_standardValues.GetByValue((string)value);
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>Determines if the converter can convert to a string.</summary>
        /// <param name="context">Description context.</param>
        /// <param name="destinationType">Destination type.</param>
        /// <returns>True for string, otherwise - base.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            if (destinationType == typeof(string)) { 
                return true; 
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>Converts a given value to a string value.</summary>
        /// <param name="context">The description context used to get special attributes.</param>
        /// <param name="culture">Specifies the CultureInfo class that represents information about a specific culture.</param>
        /// <param name="value">The value to convert.</param>
        /// <param name="destinationType">The destination type.</param>
        /// <returns>String value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
            RefreshStandardValues(context);
            // Values not in the map, such as values left out by the filter, fall back to the base
            // enum text.
            if (destinationType == typeof(string) && m_standardValues.ContainsKey(value)) {
                return m_standardValues.GetByKey(value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
