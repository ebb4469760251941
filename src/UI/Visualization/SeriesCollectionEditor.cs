/*
 * Property-grid editor that opens SeriesCollectionEditorDlg on the edited value, which must be an
 * IList<Series>.
 */
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;

namespace ELDENIA.Arena.UI.Visualization
{
	class SeriesCollectionEditor : HistorySnapshotUITypeEditor
	{
		#region Overriden members
		protected override IUITypeEditorDlg GetUITypeEditorDlgInstance(ELDENIA.ADK.UI.BusinessClasses.IPropertyEditor propEditor, object value)
		{
			return new SeriesCollectionEditorDlg(propEditor, (IList<Series>)value);
		}
		#endregion
	}
}
