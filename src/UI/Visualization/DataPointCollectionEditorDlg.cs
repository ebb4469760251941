/*
 * Edits the data points of a chart series in a property-grid collection editor. The dialog creates
 * new points from the chart that owns the root editor. It picks a pie wrapper when the editing
 * context is pie chart properties and a plain wrapper otherwise. Each list entry is labelled with
 * its legend text or position, plus its expression or first Y value. The wrappers expose color,
 * value and an expression kept in the point's "expression" custom property, and setting Value or
 * Exploded redraws the chart at once.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.ProUI.Integration.Design;

namespace ELDENIA.Arena.UI.Visualization
{
	class DataPointCollectionEditorDlg : CollectionEditorDlg<DataPoint>
	{
		#region Constructors
		public DataPointCollectionEditorDlg(IPropertyEditor context, IList<DataPoint> list) : base(context, list)
		{
		}
		#endregion

		#region Properties
		public Chart Chart
		{
			get
			{
				// Walks up to the outermost collection editor. Its Properties must be a
				// ChartProperties whose Parent is an MSChartControl, otherwise these casts throw.
				return ((MSChartControl)((ChartProperties)(GetRootCollectionEditorDlg(this).Properties)).Parent).chart1;
			}
		}
		#endregion

		#region Overriden members

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			// The topic is opened only when no earlier handler has handled the request, and
			// whether it opened decides the Handled flag the base class then sees.
			if (!hevent.Handled)
				hevent.Handled = ELDENIA.ADK.UI.Services.CHelpServiceProvider.Instance.OpenContextHelp("Data_-_Points_Editor.htm");
			base.OnHelpRequested(hevent);
		}

		protected override DataPoint CreateItem()
		{
			// New items come from the chart's own point generator, so they get its defaults; only
			// the single generated point is used.
			return Chart.GeneratePoints(1)[0];
		}

		protected override CollectionItemWrapper<DataPoint> CreateItemWrapper(DataPoint item)
		{
			// A pie context gets the wrapper that adds Name and Exploded to the plain point
			// properties.
			if (m_context is PieChartProperties)
				return new PieDataPointWrapper(this, item);

			return new DataPointWrapper(this, item);
		}

		protected override string GetDialogName()
		{
			return CServiceManager.Instance.ApplicationResourceReader.GetString("DataPointCollectionEditor.DialogName");
		}

		protected override string GetItemName()
		{
			return CServiceManager.Instance.ApplicationResourceReader.GetString("DataPointCollectionEditor.ItemName");
		}

		protected override string GetItemString(DataPoint item)
		{
			// This wrapper is built only to read Value and Expression for the label.
			DataPointWrapper wrapper = new DataPointWrapper(this, item);

			// Example: a point at index 2 with no legend text, no expression and Y value 7 shows
			// as "Point 3 [7]"; with legend text "A" and expression "X" it shows as "A [X]".
			return string.Format("{0} [{1}]", string.IsNullOrEmpty(item.LegendText) ? "Point " + (m_list.IndexOf(item) + 1) : item.LegendText, string.IsNullOrEmpty(wrapper.Expression) ? wrapper.Value.ToString() : wrapper.Expression);
		}

		protected override DataPoint CloneItem(DataPoint template)
		{
			return template.Clone();
		}

		#endregion
	}

	/// <summary>
	/// This is a base wrapper class for the items of a collection editor.
	/// </summary>
	public class CollectionItemWrapper<TItem> : PGWBase, ICollectionItemWrapper
	{
		/// <summary>
		/// The wrapped item and the owning dialog, both set once in the constructor and used
		/// directly by subclasses.
		/// </summary>
		protected TItem m_item;
		protected CollectionEditorDlg<TItem> m_parent;

		public CollectionItemWrapper(CollectionEditorDlg<TItem> parent, TItem item) : base(item)
		{
			m_item = item;
			m_parent = parent;
		}

		[System.ComponentModel.Browsable(false)]
		public CollectionEditorDlg<TItem> Parent
		{
			get { return m_parent; }
		}

		[System.ComponentModel.Browsable(false)]
		public TItem Item
		{
			get { return m_item; }
		}

		/// <summary>
		/// The explicit interface member returns the same dialog, typed as the non-generic editor
		/// interface.
		/// </summary>
		IUITypeEditorDlg ICollectionItemWrapper.Parent
		{
			get { return m_parent; }
		}
	}

	/// <summary>
	/// This is a wrapper class for the basic chart DataPoint class.
	/// </summary>
	[PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.Editors.DataPointWrapper")]
	class DataPointWrapper : CollectionItemWrapper<DataPoint>
	{
		#region Constructors

		public DataPointWrapper(DataPointCollectionEditorDlg parent, DataPoint item) : base(parent, item)
		{
		}

		#endregion

		#region Properties

		[System.ComponentModel.Category("CatBasic")]
		public System.Drawing.Color Color
		{
			get { return m_item.Color; }
			set { m_item.Color = value; }
		}

		[System.ComponentModel.Category("CatBasic")]
		public double Value
		{
			// A point without Y values reads as 0 instead of throwing.
			get { return m_item.YValues.Length > 0 ? m_item.YValues[0] : 0; }
			// Writes the first Y value and redraws. The cast holds because the constructor only
			// accepts a DataPointCollectionEditorDlg.
			set { m_item.SetValueY(value); ((DataPointCollectionEditorDlg)Parent).Chart.RefreshChart(); }
		}

		[System.ComponentModel.TypeConverterAttribute(typeof(ExpressionConverter))]
		[System.ComponentModel.Category("CatBasic")]
		public string ExpressionBuilder
		{
			get
			{
				return this.Expression;
			}
			set
			{
				// Picking the "<Build Expression...>" entry opens the expression editor on the
				// current expression and stores its result; any other string is stored as typed.
				if (value == "<Build Expression...>")
				{
					ExpressionEditor exprEditor = new ExpressionEditor();
					this.Expression = (string)exprEditor.EditValue(this, Expression);
				}
				else
					this.Expression = value;
			}
		}

		/// <summary>
		/// Hidden from the grid and edited through ExpressionBuilder. The value lives in the
		/// point's "expression" custom property, which MSPieChartControl.LoadExpressions reads to
		/// bind points to expressions.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Editor(typeof(ExpressionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.Category("CatBasic")]
		public string Expression
		{
			get { return m_item.GetCustomProperty("expression"); }
			set { m_item.SetCustomProperty("expression", value); }
		}
		#endregion
	}

	/// <summary>
	/// This is a wrapper class for the pie DataPoint class.
	/// </summary>
	[PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.Editors.PieDataPointWrapper")]
	class PieDataPointWrapper : DataPointWrapper
	{
		#region Constructors
		public PieDataPointWrapper(DataPointCollectionEditorDlg parent, DataPoint item) : base(parent, item)
		{
		}
		#endregion

		#region Properties
		[System.ComponentModel.Category("CatBasic")]
		public string Name
		{
			get { return m_item.LegendText; }
			set { m_item.LegendText = value; }
		}

		[System.ComponentModel.Category("CatBasic")]
		public bool Exploded
		{
			// The flag is kept as text in the "Exploded" custom property, and a missing or empty
			// value means false.
			get { return !string.IsNullOrEmpty(m_item.GetCustomProperty("Exploded")) && bool.Parse(m_item.GetCustomProperty("Exploded")); }
			// bool.ToString writes "True" or "False", which bool.Parse in the getter reads back.
			set { m_item.SetCustomProperty("Exploded", value.ToString()); ((DataPointCollectionEditorDlg)Parent).Chart.RefreshChart(); }
		}
		#endregion
	}
}
