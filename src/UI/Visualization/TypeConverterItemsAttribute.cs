namespace ELDENIA.Arena.UI.Visualization {
    using System;

    /// <summary>
    /// Use the TypeConverterItems to give the items for a dropdown list.
    /// </summary>    
    public class TypeConverterItemsAttribute : Attribute {
        private readonly object[] m_items;
        private bool m_keepAll;
        private bool m_sort;

        /// <summary>
        /// Initializes a new instance of the TypeConverterItemsAttribute without items.
        /// </summary>
        public TypeConverterItemsAttribute() {
            // Without items, Items returns null, so callers must check before use.
            m_items = null;
        }

        /// <summary>
        /// Initializes a new instance of the TypeConverterItemsAttribute with the specified items.
        /// </summary>
        /// <param name="items">The items to be listed in the dropdown list.</param>
        public TypeConverterItemsAttribute(params object[] items) {
            // The array is kept as given, not copied.
            m_items = items;
        }

        /// <summary>
        /// Returns the items associated with the attribute.
        /// </summary>
        /// <value>The items associated with the attribute.</value>
        public object[] Items {
            get {
                return m_items;
            }
        }

        /// <summary>
        /// Gets / sets if the default values are kept all else they are replaced by the values of the lookup table.
        /// </summary>
        /// <value>A value indicating wether to keep all default values or not.</value>
        public bool KeepAll {
            get {
                return m_keepAll;
            }
            set {
                m_keepAll = value;
            }
        }

        /// <summary>
        /// Gets / sets a value indicating wether to sort the display values or not.
        /// </summary>
        /// <value>A value indicating wether to sort the display values or not.</value>
        public bool Sort {
            get {
                return m_sort;
            }
            set {
                m_sort = value;
            }
        }
    }
}
