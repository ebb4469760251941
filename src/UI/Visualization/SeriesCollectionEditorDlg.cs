/*
 * Edits a chart's series collection in a collection editor dialog. The dialog reads the chart type
 * from its ChartProperties context at construction and uses it to choose each item's wrapper. Line
 * charts get an expression-bound wrapper, and bar and column charts get a bar or column wrapper
 * according to each series' own type. New series come from the SeriesChartProperties context, and
 * copies get a unique "Copy of" name. The wrappers expose name, type and color, plus either the
 * points or the "expression" custom property.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.Arena.UI.Visualization
{
	class SeriesCollectionEditorDlg : CollectionEditorDlg<Series>
	{
		#region Private members
		private SeriesChartType m_type;
		#endregion

		#region Constructors
		public SeriesCollectionEditorDlg(IPropertyEditor context, IList<Series> list) : base(context, list)
		{
			// The chart type is read once here and kept for the dialog's lifetime.
			m_type = ((ChartProperties)context).Type;
		}
		#endregion

		#region Properties
		public SeriesChartType SeriesType
		{
			get { return m_type; }
		}
		#endregion

		#region Overriden members
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			if (!hevent.Handled)
				hevent.Handled = ELDENIA.ADK.UI.Services.CHelpServiceProvider.Instance.OpenContextHelp("Data_-_Series_Editor.htm");
			base.OnHelpRequested(hevent);
		}

		protected override Series CreateItem()
		{
			return ((SeriesChartProperties)m_context).GetNewSeries();
		}

		protected override CollectionItemWrapper<Series> CreateItemWrapper(Series item)
		{
			// Chart types other than Line, Bar and Column produce null.
			switch (m_type)
			{
				case SeriesChartType.Line:
					return new LineSeriesWrapper(this, item);
				case SeriesChartType.Bar:
				case SeriesChartType.Column:
					// Inside a bar or column chart, each series is classed by its own type: any
					// bar variant gets BarSeriesWrapper and every other type gets
					// ColumnSeriesWrapper.
					switch (item.ChartType)
					{
						case SeriesChartType.Bar: case SeriesChartType.StackedBar: case SeriesChartType.StackedBar100:
							return new BarSeriesWrapper(this, item);
						default:
							return new ColumnSeriesWrapper(this, item);
					}
			}
			return null;
		}

		protected override string GetDialogName()
		{
			return CServiceManager.Instance.ApplicationResourceReader.GetString("SeriesCollectionEditor.DialogName");
		}

		protected override string GetItemString(Series item)
		{
			// Plot charts show the bound expression after the name, for example "Series1 [X]";
			// other charts show the name alone.
			return item.Name + (m_context is PlotChartProperties ? " [" + new LineSeriesWrapper(this, item).Expression + "]" : string.Empty);
		}
		#endregion

		#region Private helpers
		private bool IsNameUnique(string name)
		{
			// A case-sensitive linear scan over the dialog's current items.
			foreach (Series s in m_items)
				if (s.Name == name)
					return false;
			return true;
		}
		#endregion

		protected override Series CloneItem(Series template)
		{
			Series copy = new Series();

			string name;
			int n = 0;
			// Tries "Copy of N", then "Copy (2) of N", "Copy (3) of N" and so on, until no current
			// item has that name.
			do
			{
				n++;
				name = string.Format("Copy{0} of {1}", n > 1 ? " (" + n + ")" : "", template.Name);
			}
			while (!IsNameUnique(name));
			copy.Name = name;
			copy.ChartArea = template.ChartArea;
			copy.ChartType = template.ChartType;
			copy.XValueType = template.XValueType;
			copy.Color = template.Color;
			// Only line series carry over the expression binding; bar and column copies keep just
			// their cloned points.
			switch (copy.ChartType)
			{
				case SeriesChartType.Line:
					copy.SetCustomProperty("expression", template.GetCustomProperty("expression"));
					break;
				case SeriesChartType.Bar:
				case SeriesChartType.Column:
					break;
			}

			// Each point is cloned, so the copy shares no DataPoint objects with the template.
			foreach (DataPoint dp in template.Points)
				copy.Points.Add(dp.Clone());

			return copy;
		}
	}

	/// <summary>
	/// Common series wrapper whose name, type and color read and write the series directly.
	/// </summary>
	[PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.Editors.SeriesWrapper")]
	class SeriesWrapper : CollectionItemWrapper<Series>
	{
		#region Constructors
		public SeriesWrapper(SeriesCollectionEditorDlg parent, Series series) : base(parent, series)
		{
		}
		#endregion

		#region Properties
		[System.ComponentModel.Category("CatBasic")]
		public string Name
		{
			get { return m_item.Name; }
			set { m_item.Name = value; }
		}

		[System.ComponentModel.Category("CatBasic")]
		[TypeConverterResourceAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.SeriesChartTypeEnumValues", typeof(ChartProperties))]
		[System.ComponentModel.TypeConverterAttribute(typeof(CustomEnumConverter))]
		[System.ComponentModel.Editor(typeof(ChartTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public virtual SeriesChartType Type
		{
			get { return m_item.ChartType; }
			set { m_item.ChartType = value; }
		}

		[System.ComponentModel.Category("CatBasic")]
		public System.Drawing.Color Color
		{
			get { return m_item.Color; }
			set { m_item.Color = value; }
		}
		#endregion
	}

	/// <summary>
	/// Line series wrapper that edits only the expression binding and hides the type.
	/// </summary>
	[PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.Editors.LineSeriesWrapper")]
	class LineSeriesWrapper : SeriesWrapper
	{
		#region Constructors
		public LineSeriesWrapper(SeriesCollectionEditorDlg parent, Series series) : base(parent, series)
		{
		}
		#endregion

		#region Properties
		[System.ComponentModel.Category("CatBasic")]
		[System.ComponentModel.TypeConverterAttribute(typeof(ExpressionConverter))]
		public string ExpressionBuilder
		{
			get
			{
				return this.Expression;
			}
			set
			{
				if (value == "<Build Expression...>")
				{
					ExpressionEditor exprEditor = new ExpressionEditor();
					this.Expression = (string)exprEditor.EditValue(this, Expression);
				}
				else
					this.Expression = value;
			}
		}

		[System.ComponentModel.Category("CatBasic")]
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Editor(typeof(ExpressionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string Expression
		{
			get { return m_item.GetCustomProperty("expression"); }
			set { m_item.SetCustomProperty("expression", value); }
		}

		/// <summary>
		/// The override exists only to hide Type from the grid.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public override SeriesChartType Type
		{
			get { return base.Type; }
			set { base.Type = value; }
		}
		#endregion
	}

	[PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.Editors.ColumnSeriesWrapper")]
	class ColumnSeriesWrapper : SeriesWrapper
	{
		#region Constructors
		public ColumnSeriesWrapper(SeriesCollectionEditorDlg parent, Series series) : base(parent, series)
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Points open the data point collection editor.
		/// </summary>
		[System.ComponentModel.Editor(typeof(DataPointCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.Category("CatBasic")]
		public DataPointCollection Points
		{
			get { return m_item.Points; }
		}

		/// <summary>
		/// Limits the grid's choices to these kinds. None of them is a bar type, so a series edited
		/// here keeps getting ColumnSeriesWrapper.
		/// </summary>
		[System.ComponentModel.Category("CatBasic")]
		[TypeConverterItemsAttribute(SeriesChartType.Point, SeriesChartType.Bubble, SeriesChartType.Line, SeriesChartType.Spline, SeriesChartType.StepLine, SeriesChartType.Column, SeriesChartType.StackedColumn, SeriesChartType.StackedColumn100, SeriesChartType.Area, SeriesChartType.SplineArea, SeriesChartType.StackedArea, SeriesChartType.StackedArea100)]
		public override SeriesChartType Type
		{
			get { return base.Type; }
			set { base.Type = value; }
		}
		#endregion
	}

	[PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Chart.Editors.BarSeriesWrapper")]
	class BarSeriesWrapper : SeriesWrapper
	{
		#region Constructors
		public BarSeriesWrapper(SeriesCollectionEditorDlg parent, Series series) : base(parent, series)
		{
		}
		#endregion
		
		#region Properties
		[System.ComponentModel.Category("CatBasic")]
		[System.ComponentModel.Editor(typeof(DataPointCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public DataPointCollection Points
		{
			get { return m_item.Points; }
		}

		/// <summary>
		/// Only bar kinds are offered, which are exactly the types that select BarSeriesWrapper.
		/// </summary>
		[System.ComponentModel.Category("CatBasic")]
		[TypeConverterItemsAttribute(SeriesChartType.Bar, SeriesChartType.StackedBar, SeriesChartType.StackedBar100)]
		public override SeriesChartType Type
		{
			get { return base.Type; }
			set { base.Type = value; }
		}
		#endregion
	}
}
