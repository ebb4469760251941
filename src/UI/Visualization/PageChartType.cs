/*
 * Drives the chart-type page of a chart wizard: it fills a list view with nine main chart types
 * and, when one is picked, redraws a grid of nine preview charts to show that type's variants. The
 * constructor gathers the nine charts from the wizard form, and Init builds two things: a shared
 * routine that adds sample data, and an ordered list of styling actions for each type. On each
 * list selection every chart is hidden, cleared, refilled with the same two sample series, and
 * then styled by the action whose position matches the chart's position. Charts beyond a type's
 * action count stay hidden. Clicking a visible chart marks its host as the single selected one.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using ComCtrlsNet;
using System.Windows.Forms.DataVisualization.Charting;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Page logic that depends on the ChartWizard form exposing chart1 to chart9, listView1,
    /// imageList1 and tableLayoutPanel1.
    /// </summary>
    internal class PageChartType:PageNavigator
    {
        /// <summary>
        /// Host form, reached through the owner control; every handler reads the form's controls
        /// through this field.
        /// </summary>
        private ChartWizard m_wizard;
        /// <summary>
        /// Preview charts in display order; a chart's position in this list is the index used to
        /// pick its styling action from m_actions.
        /// </summary>
        private List<Chart> m_charts;
        /// <summary>
        /// Adds the shared sample area and two series to an emptied chart. It must run before any
        /// styling action, because those actions index ChartAreas[0] and loop over the series it
        /// adds.
        /// </summary>
        private Action<Chart> m_previewAction;
        /// <summary>
        /// Styling variants for each main chart type. The length of a list decides how many
        /// previews appear: Pie has four actions, so only the first four charts are shown.
        /// </summary>
        private Dictionary<SeriesChartType,List<Action<Chart>>> m_actions;

        /// <summary>
        /// Fields and tables are filled before the handlers are attached, so any selection event
        /// finds m_actions and m_previewAction ready.
        /// </summary>
        public PageChartType( WizardControl owner, WizardPage page )
            : base( owner, page )
        {
            // Throws InvalidCastException if the owner's parent form is not a ChartWizard.
            m_wizard = (ChartWizard)m_Owner.ParentForm;
            // The fixed order chart1 to chart9 ties each designer chart to a slot index from 0 to
            // 8.
            m_charts=new List<Chart>(new Chart[]{
              m_wizard.chart1, m_wizard.chart2,
              m_wizard.chart3, m_wizard.chart4,
              m_wizard.chart5, m_wizard.chart6,
              m_wizard.chart7, m_wizard.chart8,
              m_wizard.chart9});

            // Must exist before Init runs, because Init adds one entry per main chart type.
            m_actions = new Dictionary<SeriesChartType, List<Action<Chart>>>();
            Init();

            // Picking a type in the list rebuilds all previews; the initial selection made in
            // LoadPageData also goes through this handler.
            m_wizard.listView1.SelectedIndexChanged += new EventHandler( listView1_SelectedIndexChanged );

            foreach( Chart chart in m_charts )
            {
                // All charts share one click handler, and sender identifies which chart was
                // clicked.
                chart.Click += new EventHandler( chart_Click );
            }
        }

        /// <summary>
        /// Fills m_previewAction and m_actions. A typical action sets the chart type on every
        /// series, turns 3D on or off on ChartAreas[0], and finally makes the chart visible again,
        /// since the selection handler hides every chart first.
        /// </summary>
        private void Init()
        {
            // Every chart gets the same layout: one area named ChartArea1 and two six-point
            // series. The styling actions only change how this data is drawn.
            m_previewAction = delegate( Chart chart )
            {
                // Create a ChartArea.
                ChartArea chartArea = new ChartArea();

                // Walls, axis labels and grid lines are switched off so the small preview shows
                // only the plotted shape.
                chartArea.Area3DStyle.WallWidth = 0;
                chartArea.AxisX.LabelStyle.Enabled = false;
                chartArea.AxisX.MajorGrid.Enabled = false;
                chartArea.AxisY.LabelStyle.Enabled = false;
                chartArea.AxisY.MajorGrid.Enabled = false;
                // The series below bind to this area by its name.
                chartArea.Name = "ChartArea1";

                chart.ChartAreas.Add( chartArea );

                // Create a Series.
                Series series1 = new Series();

                // All points share X = 0 and differ only in Y; series1 holds 60, 65, 60, 20, 50,
                // 35.
                DataPoint dataPoint9 = new DataPoint( 0, 60.0 );
                DataPoint dataPoint10 = new DataPoint( 0, 65.0 );
                DataPoint dataPoint11 = new DataPoint( 0, 60.0 );
                DataPoint dataPoint12 = new DataPoint( 0, 20.0 );
                DataPoint dataPoint13 = new DataPoint( 0, 50.0 );
                DataPoint dataPoint14 = new DataPoint( 0, 35.0 );

                Series series2 = new Series();

                // series2 uses a different Y profile (20, 40, 60, 45, 75, 25), so stacked and
                // multi-series variants show two distinct shapes.
                DataPoint dataPoint15 = new DataPoint( 0, 20.0 );
                DataPoint dataPoint16 = new DataPoint( 0, 40.0 );
                DataPoint dataPoint17 = new DataPoint( 0, 60.0 );
                DataPoint dataPoint18 = new DataPoint( 0, 45.0 );
                DataPoint dataPoint19 = new DataPoint( 0, 75.0 );
                DataPoint dataPoint20 = new DataPoint( 0, 25.0 );

                // Populate series data.
                series1.ChartArea = chartArea.Name;
                series1.Name = "Series1";
                series1.Points.Add( dataPoint9 );
                series1.Points.Add( dataPoint10 );
                series1.Points.Add( dataPoint11 );
                series1.Points.Add( dataPoint12 );
                series1.Points.Add( dataPoint13 );
                series1.Points.Add( dataPoint14 );

                series2.ChartArea = chartArea.Name;
                series2.Name = "Series2";
                series2.Points.Add( dataPoint15 );
                series2.Points.Add( dataPoint16 );
                series2.Points.Add( dataPoint17 );
                series2.Points.Add( dataPoint18 );
                series2.Points.Add( dataPoint19 );
                series2.Points.Add( dataPoint20 );

                // Both series go into the single area, and styling actions loop over ch.Series, so
                // both always get the same chart type.
                chart.Series.Add( series1 );
                chart.Series.Add( series2 );
            };

            // Area variants in slot order: slots 0 to 3 are 2D Area, StackedArea, StackedArea100
            // and SplineArea; slots 4 to 7 repeat them with 3D on.
            List<Action<Chart>> actions = new List<Action<Chart>>();

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Area;
                }

                // The area is recreated on every rebuild, so this 3D setting never carries over
                // from a previously selected type.
                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.StackedArea;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.StackedArea100;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.SplineArea;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Area;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.StackedArea;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.StackedArea100;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.SplineArea;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            // The key matches the SeriesChartType that LoadPageData stores in the list item's Tag,
            // which the selection handler uses for lookup.
            m_actions.Add( SeriesChartType.Area, actions );

            // Column variants: slots 0 to 2 are 2D Column, StackedColumn and StackedColumn100;
            // slots 3 to 6 are 3D.
            actions = new List<Action<Chart>>();

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Column;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.StackedColumn;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.StackedColumn100;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Column;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                // Only this slot sets IsClustered, which sets it apart from slot 6, an otherwise
                // identical 3D Column.
                ch.ChartAreas[0].Area3DStyle.IsClustered = true;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.StackedColumn;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.StackedColumn100;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Column;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            m_actions.Add( SeriesChartType.Column, actions );

            // Bar variants mirror the Column list slot for slot, including IsClustered on the 3D
            // Bar in slot 3 and the plain 3D Bar in slot 6.
            actions = new List<Action<Chart>>();

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Bar;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.StackedBar;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.StackedBar100;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Bar;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.ChartAreas[0].Area3DStyle.IsClustered = true;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.StackedBar;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.StackedBar100;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Bar;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            m_actions.Add( SeriesChartType.Bar, actions );

            // Line variants: slots 0 to 3 are 2D Line, Line with square markers, Spline, and
            // Spline with markers; slots 4 and 5 are 3D Line and 3D Spline.
            actions = new List<Action<Chart>>();

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Line;
                }

                // Slot 0 leaves Enable3D untouched and relies on the default of the area that
                // m_previewAction has just created.
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Line;
                    series.MarkerStyle = MarkerStyle.Square;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Spline;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Spline;
                    series.MarkerStyle = MarkerStyle.Square;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Line;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Spline;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            m_actions.Add( SeriesChartType.Line, actions );

            // Pie variants: plain 2D, plain 3D, then exploded 2D and exploded 3D.
            actions = new List<Action<Chart>>();

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Pie;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Pie;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Pie;
                    // Exploded is set on each point, so every slice of both series is pulled out.
                    foreach( DataPoint point in series.Points )
                        point.SetCustomProperty( "Exploded", "True" );
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Pie;
                    foreach( DataPoint point in series.Points )
                        point.SetCustomProperty( "Exploded", "True" );
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            m_actions.Add( SeriesChartType.Pie, actions );

            // Doughnut uses the same four-slot pattern as Pie: plain 2D, plain 3D, exploded 2D,
            // exploded 3D.
            actions = new List<Action<Chart>>();

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Doughnut;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Doughnut;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Doughnut;
                    foreach( DataPoint point in series.Points )
                        point.SetCustomProperty( "Exploded", "True" );
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Doughnut;
                    foreach( DataPoint point in series.Points )
                        point.SetCustomProperty( "Exploded", "True" );
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            m_actions.Add( SeriesChartType.Doughnut, actions );

            // Radar variants set no 3D flag. RadarDrawingStyle is a series custom property that
            // picks outline (Line) or filled (Area) drawing, and slot 2 adds square markers to the
            // outline style.
            actions = new List<Action<Chart>>();

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Radar;
                    series.SetCustomProperty( "RadarDrawingStyle", "Line" );
                }

                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Radar;
                    series.SetCustomProperty( "RadarDrawingStyle", "Area" );
                }

                ch.Visible = true;
            } );  

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Radar;
                    series.MarkerStyle = MarkerStyle.Square;
                    series.SetCustomProperty( "RadarDrawingStyle", "Line" );
                }

                ch.Visible = true;
            } );

            m_actions.Add( SeriesChartType.Radar, actions );

            // Bubble variants in 2D and 3D; bubble charts need a second Y value on each point.
            actions = new List<Action<Chart>>();

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Bubble;
                    // YValuesPerPoint is set to 2 to match the two-value arrays assigned to each
                    // point just below.
                    series.YValuesPerPoint = 2;
                    // Each point's single Y value is duplicated, so 60 becomes {60, 60} and the
                    // second value matches the height.
                    foreach( DataPoint point in series.Points )
                        point.YValues = new double[] { point.YValues[0], point.YValues[0] };
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Bubble;
                    series.YValuesPerPoint = 2;
                    foreach( DataPoint point in series.Points )
                        point.YValues = new double[] { point.YValues[0], point.YValues[0] };
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            m_actions.Add( SeriesChartType.Bubble, actions );

            // Pyramid has two variants, 2D and 3D, so only the first two charts are shown for it.
            actions = new List<Action<Chart>>();

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Pyramid;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = false;
                ch.Visible = true;
            } );

            actions.Add( delegate( Chart ch )
            {
                foreach( Series series in ch.Series )
                {
                    series.ChartType = SeriesChartType.Pyramid;
                }

                ch.ChartAreas[0].Area3DStyle.Enable3D = true;
                ch.Visible = true;
            } );

            m_actions.Add( SeriesChartType.Pyramid, actions );
        }

        /// <summary>
        /// Keeps a single selection across the grid. Every host SelectControl is cleared, then the
        /// clicked chart's host is marked, but only if that chart is currently shown. Each chart's
        /// Parent is cast to SelectControl, and any other parent throws InvalidCastException.
        /// </summary>
        private void chart_Click( object sender, EventArgs e )
        {
            foreach( Chart chart in m_charts )
            {
                ( (SelectControl)chart.Parent ).IsControlSelected = false;
            }

            if( ( (Chart)sender ).Visible )
                ( ( (SelectControl)( (Chart)sender ).Parent ) ).IsControlSelected = true;
        }

        private void listView1_SelectedIndexChanged( object sender, EventArgs e )
        {
            // ListView also raises SelectedIndexChanged on deselection, when no item is selected.
            // That case is skipped, so the previews stay as they were until a new item is
            // selected.
            if( m_wizard.listView1.SelectedItems.Count > 0 )
            {
                // Hide and deselect every chart first. Only charts that receive a styling action
                // are made visible again, so a selection from the previous type never survives.
                foreach( Chart chart in m_charts )
                {
                    ( (SelectControl)chart.Parent ).IsControlSelected = false;
                    chart.Visible = false;
                }

                // The Tag was set to a SeriesChartType in LoadPageData; the cast throws if it
                // holds anything else.
                SeriesChartType type = (SeriesChartType)m_wizard.listView1.SelectedItems[0].Tag;
                foreach( Chart chart in m_charts )
                {
                    // The rebuild runs between BeginInit and EndInit. Areas and series are cleared
                    // so nothing from the previous type remains, such as markers, custom
                    // properties or 3D settings, and then the sample data is added again.
                    chart.BeginInit();
                    chart.ChartAreas.Clear();
                    chart.Series.Clear();
                    m_previewAction.Invoke( chart );
                    // IndexOf gives the chart's slot, and a chart with no action at that slot
                    // stays hidden. Area has the longest list, with eight actions, so the ninth
                    // chart stays hidden for every type.
                    int index = m_charts.IndexOf( chart );

                    // m_actions holds all nine types from GetMainChartTypes, so lookups for list
                    // items succeed; a Tag missing from the dictionary would throw
                    // KeyNotFoundException.
                    if( m_actions[type].Count > index )
                        m_actions[type][index].Invoke( chart );

                    chart.EndInit();
                }
            }
        }

        /// <summary>
        /// Takes the control at the given table cell and returns its first child as a Chart. It
        /// throws if the cell is empty, because GetControlFromPosition then returns null, or if
        /// that child is not a Chart.
        /// </summary>
        private Chart GetChart( int col, int row )
        {
            return (Chart)m_wizard.tableLayoutPanel1.GetControlFromPosition( col, row ).Controls[0];
        }

        /// <summary>
        /// Fixed order of the list view items, which also matches the key set of m_actions; a new
        /// type needs both an entry here and an action list in Init.
        /// </summary>
        private SeriesChartType[] GetMainChartTypes()
        {
            return new SeriesChartType[] { SeriesChartType.Column,
                                           SeriesChartType.Bar,
                                           SeriesChartType.Line,
                                           SeriesChartType.Pie,
                                           SeriesChartType.Area,
                                           SeriesChartType.Doughnut,
                                           SeriesChartType.Radar,
                                           SeriesChartType.Bubble,
                                           SeriesChartType.Pyramid};

        }
        #region PageNavigator Members

        /// <summary>
        /// Adds one preview image and one list item per main type. Each item's image index is
        /// Images.Count - 1, the image just added; for example, the first type gets index 0 when
        /// imageList1 starts empty. Calling this twice appends a second set of items.
        /// </summary>
        public override void LoadPageData()
        {
            foreach( SeriesChartType type in this.GetMainChartTypes() )
            {
                m_wizard.imageList1.Images.Add( ChartTypeEditor.GetChartPreviewImage( type ) );
                // The item text is the enum name, such as Column, and the Tag keeps the enum value
                // for the selection handler.
                ListViewItem item = new ListViewItem( type.ToString() ,m_wizard.imageList1.Images.Count-1);
                item.Tag = type;
                m_wizard.listView1.Items.Add( item );
            }

            // Selecting the first item, Column, fires SelectedIndexChanged and so draws the
            // initial previews.
            if( m_wizard.listView1.Items.Count > 0 )
                m_wizard.listView1.Items[0].Selected = true;

        }

        #endregion
    }
}
