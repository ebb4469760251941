/*
 * Property-grid editor that opens an ExpressionBuilder with the current string and the symbols
 * from ArenaServiceProvider, only when ModelReferenceCheck passes; otherwise it supplies no
 * dialog.
 */
using ArenaVis;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.Arena.SimanDataProvider;
using ELDENIA.Arena.UI.Services.Visualization;

namespace ELDENIA.Arena.UI.Visualization
{
	public class ExpressionEditor : HistorySnapshotUITypeEditor
	{
		#region HistorySnapshotUITypeEditor

		protected override IUITypeEditorDlg GetUITypeEditorDlgInstance(IPropertyEditor propEditor, object value)
		{
			// The edited value is cast to string, so this editor fits only string properties.
			return (ArenaServiceProvider.Instance.ModelReferenceCheck() ? new ExpressionBuilder(propEditor, (string)value, ArenaServiceProvider.Instance.GetExpressionSymbols()) : null);
		}

		#endregion
	}
}
