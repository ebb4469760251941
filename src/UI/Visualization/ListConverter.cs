/*
 * Lets a property grid show an array-valued property as an expandable node whose children are its
 * elements. ConvertTo gives the collapsed node the fixed text "(Labels)", and
 * GetPropertiesSupported turns on expansion. GetProperties builds one nested descriptor per
 * element, which reads and writes that array slot directly.
 */
namespace ELDENIA.Arena.UI.Visualization {
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.ComponentModel.Design.Serialization;
    using Microsoft.Win32;

    public class ListConverter : CollectionConverter {
        /// <summary>
        /// ListConverter - Constructor
        /// </summary>
        public ListConverter() {
        }

        /// <summary>
        /// A null destination type is rejected before any conversion.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if (destinationType == null) {
                throw new ArgumentNullException("destinationType");
            }

            // Only arrays get the placeholder text; other values go to CollectionConverter.
            if (destinationType == typeof(string) && value is Array) {
                return "(Labels)";
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
            PropertyDescriptor[] properties = null;

            // Only the first dimension is enumerated. A non-array value leaves properties null,
            // which PropertyDescriptorCollection treats as an empty collection.
            if (value.GetType().IsArray) {
                int length = ((Array)value).GetLength(0);

                properties = new PropertyDescriptor[length];

                Type type = value.GetType();
                Type elementType = type.GetElementType();

                for(int j = 0; j < length; j++) {
                    // Each element takes the read-only state of the property being expanded.
                    properties[j] = new ArrayPropertyDescriptor(type, elementType, j,
                        context.PropertyDescriptor.IsReadOnly);
                }
            }

            return new PropertyDescriptorCollection(properties);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
            return true;
        }

        private class ArrayPropertyDescriptor : SimplePropertyDescriptor {
            private int index;
            private bool readOnly;

            /// <summary>
            /// Shown names are one-based while index stays zero-based, so element 0 appears as
            /// "[1]".
            /// </summary>
            public ArrayPropertyDescriptor(Type arrayType, Type elementType, 
                    int index, bool readOnly) :
                    base(arrayType, "[" + (index + 1) + "]", elementType, null) {
                this.index = index;
                this.readOnly = readOnly;
            }

            public override object GetValue(object instance) {
                if (instance is Array) {
                    Array instanceArray = (Array)instance;
                    // If the array given is shorter than this index, null is returned.
                    if (instanceArray.GetLength(0) > index) {
                        return instanceArray.GetValue(index);
                    }
                }
                return null;
            }

            public override void SetValue(object instance, object value) {
                if (instance is Array) {
                    Array instanceArray = (Array)instance;
                    if (instanceArray.GetLength(0) > index) {
                        instanceArray.SetValue(value, index);
                    }                    
                    // Change notification is raised for any array instance, including when the
                    // index was past its end and nothing was stored.
                    OnValueChanged(instance, EventArgs.Empty);
                }
            }

            public override bool IsReadOnly {
                get {
                    return this.readOnly;
                }
            }
        }
    }
}
