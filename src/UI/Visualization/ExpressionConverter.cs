using System.Collections.Generic;
using System.ComponentModel;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Drop-down for an expression property: the current expression and the entry that opens the
    /// expression builder, which the property's setter recognises; any other text may be typed.
    /// </summary>
    public class ExpressionConverter : StringConverter
    {
        private const string BuildExpressionEntry = "<Build Expression...>";

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<string> values = new List<string>();
            string current = (context != null && context.Instance != null && context.PropertyDescriptor != null) ? context.PropertyDescriptor.GetValue(context.Instance) as string : null;
            if (!string.IsNullOrEmpty(current))
            {
                values.Add(current);
            }
            values.Add(BuildExpressionEntry);
            return new StandardValuesCollection(values);
        }
    }
}
