/*
 * Forwards type conversion for a property to the converter registered for that property's declared
 * type, so a property marked with this converter behaves like its value type in the grid. Each
 * override resolves that inner converter from context.PropertyDescriptor.PropertyType. Conversions
 * go through the edited object when it implements IProvideFeedback, so it sees and answers each
 * conversion. Without a context, or when the inner converter is this same class, the base
 * TypeConverter behaviour is used.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using ADK=ELDENIA.ADK.UI;

namespace ELDENIA.Arena.UI.Visualization
{
    // A TypeConverter class that delegates key methods of TypeConverter to a converter that has been wrapped in a FeedbackWrapper object.
    public class FeedbackTypeConverter : TypeConverter
    {
        public FeedbackTypeConverter()
        {
        }

        /// <summary>
        /// A non-null context must carry a PropertyDescriptor, since its PropertyType is read with
        /// no check. The is-FeedbackTypeConverter test stops delegation to another instance of this
        /// class, which would call straight back into this method without end.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (context != null)
            {
                TypeConverter valueConverter = TypeDescriptor.GetConverter(context.PropertyDescriptor.PropertyType);

                if (!(valueConverter is FeedbackTypeConverter))
                    return valueConverter.CanConvertTo(destinationType);
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            if (context != null)
            {
                TypeConverter valueConverter = TypeDescriptor.GetConverter(context.PropertyDescriptor.PropertyType);

                if (!(valueConverter is FeedbackTypeConverter))
                {
                    // The edited object receives the resolved converter along with the arguments
                    // and returns the result itself; any other instance gets the plain inner
                    // conversion.
                    if (context.Instance != null && context.Instance is IProvideFeedback)
                        return ((IProvideFeedback)context.Instance).ConvertTo(valueConverter, context, culture, value,
                            destinationType);
                    else
                        return valueConverter.ConvertTo(context, culture, value, destinationType);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (context != null)
            {
                TypeConverter valueConverter = TypeDescriptor.GetConverter(context.PropertyDescriptor.PropertyType);

                if (!(valueConverter is FeedbackTypeConverter))
                    return valueConverter.CanConvertFrom(sourceType);
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (context != null)
            {
                TypeConverter valueConverter = TypeDescriptor.GetConverter(context.PropertyDescriptor.PropertyType);

                if (!(valueConverter is FeedbackTypeConverter))
                {
                    // Same routing as ConvertTo: an IProvideFeedback instance handles conversion
                    // from the source value, otherwise the inner converter does.
                    if (context.Instance != null && context.Instance is IProvideFeedback)
                        return ((IProvideFeedback)context.Instance).ConvertFrom(valueConverter, context, culture, value);
                    else
                        return valueConverter.ConvertFrom(context, culture, value);
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Creating a new value from subproperties is offered only when the inner converter
        /// supports it and the property is writable. Unlike the other overrides, a null context
        /// gives false rather than the base answer.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                TypeConverter valueConverter = TypeDescriptor.GetConverter(context.PropertyDescriptor.PropertyType);

                if (!(valueConverter is FeedbackTypeConverter) && valueConverter.GetCreateInstanceSupported())
                    return !(context.PropertyDescriptor.IsReadOnly);
            }

            return false;
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            if (context != null)
            {
                TypeConverter valueConverter = TypeDescriptor.GetConverter(context.PropertyDescriptor.PropertyType);

                if (!(valueConverter is FeedbackTypeConverter))
                    return valueConverter.CreateInstance(context, propertyValues);
            }

            return base.CreateInstance(context, propertyValues);
        }
    }
}
