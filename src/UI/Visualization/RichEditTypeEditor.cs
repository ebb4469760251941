/*
 * Supplies the property-grid editor for rich text: the history-snapshot editor base asks for a
 * dialog, and this returns a RichEditor bound to the property editor, leaving the value argument
 * unused.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.TypeGallery;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.ADK.UI.ToolWindows.ExpProp;
using ELDENIA.ADK.UI.ToolWindows.PropGrid;
using ELDENIA.ADK.UI.Localization;
using ELDENIA.ADK.UI.BusinessClasses;

using ELDENIA.Arena;

namespace ELDENIA.Arena.UI.Visualization
{
	public class RichEditTypeEditor :  HistorySnapshotUITypeEditor
	{
		protected override IUITypeEditorDlg GetUITypeEditorDlgInstance(IPropertyEditor propEditor, object value)
		{
			return new RichEditor(propEditor);
		}
	}
}
