/*
 * Hides the font editor's button for read-only properties in a property grid, while other
 * properties keep the base font picker's edit style.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace ELDENIA.Arena.UI.Visualization
{
    internal class FontEditor : System.Drawing.Design.FontEditor
    {
        public override UITypeEditorEditStyle
            GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // A null context skips this check and falls through to the base style.
            if ((context != null)
                && context.PropertyDescriptor.IsReadOnly)
            {
                return UITypeEditorEditStyle.None;
            }
            return base.GetEditStyle(context);
        }
    }
}
