/*
 * Property-grid editor for expressions: it inherits history-snapshot editing from its base and
 * opens an ExpressionAssistant dialog bound to the property editor it is given.
 */
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.Arena.UI.Visualization;

namespace ELDENIA.Arena.UI.Visualization
{
    public class ExpressionAssistantTypeEditor : HistorySnapshotUITypeEditor
    {
        protected override IUITypeEditorDlg GetUITypeEditorDlgInstance(IPropertyEditor propEditor, object value)
        {
            return new ExpressionAssistant(propEditor);
        }
    }
}
