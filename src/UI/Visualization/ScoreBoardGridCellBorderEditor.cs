/*
 * Property-grid editor that shows a border editor control in a drop-down under the property, for
 * objects of type ScoreBoardControlProperties.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace ELDENIA.Arena.UI.Visualization
{
    internal class ScoreBoardGridCellBorderEditor : UITypeEditor
    {
        private IWindowsFormsEditorService edSvc = null;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override Boolean IsDropDownResizable
        {
            get { return false; }
        }

        public override Boolean GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// Opens nothing without a context instance and an editor service. DropDownControl returns
        /// only when the drop-down closes, so the control is disposed after use. The incoming value
        /// is returned unchanged; the control receives the properties instance itself.
        /// </summary>
        public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            if ((context != null) && (context.Instance != null) && (provider != null))
            {
                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if ((edSvc != null) && (context.Instance is ScoreBoardControlProperties))
                {
                    ScoreBoardGridCellBorderEditorControl gridBorderEditorControl = new ScoreBoardGridCellBorderEditorControl((ScoreBoardControlProperties)context.Instance);
                    edSvc.DropDownControl(gridBorderEditorControl);
                    gridBorderEditorControl.Dispose();
                }
            }
            return value;
        }
    }
}
