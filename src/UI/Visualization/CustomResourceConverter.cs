/*
 * Supplies property-grid dropdown values and their display texts for a property, using attributes
 * on its descriptor. RefreshStandardValues fills the inherited lookup table once. It takes values
 * from a TypeConverterItemsAttribute list or from every key of a resource file named by a
 * TypeConverterResourceAttribute, and gives each value its resource string as a description.
 * ConvertFrom and ConvertTo both refresh first. They then translate between descriptions and
 * values through that table, falling back to the property type's own converter and then to the
 * base converter.
 */
namespace ELDENIA.Arena.UI.Visualization {
    using System;
    using System.Collections;
    using System.Reflection;
    using System.ComponentModel;
    using System.Globalization;
    using Microsoft.Win32;
    using System.Resources;

    /// <summary>
    /// Defines a type converter that supports lookup tables in resource files.
    /// </summary>
    public class CustomResourceConverter : CustomValuesConverter {
        /// <summary>
        /// Converter of the property type itself, kept for values the table cannot map. It is left
        /// null when that converter is another CustomResourceConverter, so fallback never passes
        /// through a second resource converter.
        /// </summary>
        protected TypeConverter m_itemConverter;

        public CustomResourceConverter() {
        }

        /// <summary>
        /// Refresh the standard values.
        /// </summary>
        protected override void RefreshStandardValues(ITypeDescriptorContext context) {
            // The table is built only while it is empty, so later calls reuse it. Without a
            // context nothing is built, and conversions work on whatever the table already holds.
            if (context != null && m_standardValues.Count == 0) {
                // Get standard values from item converter (only if present)
                m_itemConverter = TypeDescriptor.GetConverter(context.PropertyDescriptor.PropertyType);
                if (m_itemConverter is CustomResourceConverter) {
                    m_itemConverter = null;
                }

                // Get TypeConverterItemsAttribute
                TypeConverterItemsAttribute itemsAttribute = context.PropertyDescriptor.Attributes[typeof(TypeConverterItemsAttribute)] as TypeConverterItemsAttribute;

                // Get TypeConverterResourceAttribute
                TypeConverterResourceAttribute resourceAttribute = context.PropertyDescriptor.Attributes[typeof(TypeConverterResourceAttribute)] as TypeConverterResourceAttribute;
                ResourceManager rManager = null;
                if (resourceAttribute != null) {
                    rManager = new ResourceManager(resourceAttribute.Resource, resourceAttribute.Assembly);
                }

                // Determine all the standard values that are listed as attributes
                ArrayList values = new ArrayList();
                // Listed items are used unless KeepAll is set. With KeepAll, or with no items
                // attribute, every key of the invariant-culture resource set becomes a value,
                // converted to the property type. For example, Items {1, 2} without KeepAll gives
                // the values 1 and 2.
                if (itemsAttribute != null && !itemsAttribute.KeepAll) {
                    // Append all items listed in attribute
                    values.AddRange(itemsAttribute.Items);
                } else if (rManager != null) {
                    // Append all resource items listed in resource file
                    values.AddRange(EnumerableExtensions.Transform<DictionaryEntry, object>(rManager.GetResourceSet(CultureInfo.InvariantCulture, true, true), entry => Convert.ChangeType(entry.Key, context.PropertyDescriptor.PropertyType)));
                }

                // Create lookup tables
                foreach (object value in values) {
                    string description = null;
                    if (rManager != null) {
                        description = rManager.GetString(value.ToString());
                    }
                    description = description ?? value.ToString();
                    // A value whose description ends up empty, such as one whose resource string
                    // is empty, is left out of the dropdown.
                    if (!string.IsNullOrEmpty(description)) {
                        m_standardValues.Add(value, description);
                    }
                }

                // Sort lookup table
                if (itemsAttribute != null && itemsAttribute.Sort) {
                    // Sorting happens only when an items attribute asks for it.
                    m_standardValues.SortValues();
                }
            }
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            RefreshStandardValues(context);
            if (value is string) {
                // A string equal to a stored description converts back to the value it was added
                // with. Other strings go to the item converter, or to the base converter.
                if (m_standardValues.ContainsValue((string)value)) {
                    return m_standardValues.GetByValue((string)value);
                } else if (m_itemConverter != null) {
                    return m_itemConverter.ConvertFrom(context, culture, value);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            RefreshStandardValues(context);
            if (destinationType == typeof(string)) {
                // Values in the table show their description. Other values are formatted by the
                // item converter if there is one.
                if (m_standardValues.ContainsKey(value)) {
                    return m_standardValues.GetByKey(value);
                } else if (m_itemConverter != null) {
                    return m_itemConverter.ConvertTo(context, culture, value, destinationType);
                }
            }
            return base.ConvertTo (context, culture, value, destinationType);
        }
    } // class CustomResourceConverter
}
