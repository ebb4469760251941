// Jobs of the control settings, their editors and dialogs, and the chart series values set through ChartProperties.
// Each test runs in the shell booted by the start: a saved dashboard holding the control is
// opened in its editor as the Document Explorer opens it, in edit mode, and the control is selected as a click selects
// it, so the shell's property window shows its settings. The licence check stays in force: the panel is locked and
// the grid read-only, so the settings are set through the grid items' own SetValue (the code the lock guards), and
// undo goes through the editor's history. The dialogs the program opens itself (font, file, library) are answered
// by ModalAnswers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms.Design;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.Arena.Logic;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.Arena.UI.Visualization.Design;
using IControl = ELDENIA.Arena3D.Design.IControl;
using Xunit;
using Vis = ELDENIA.Arena3D.Design.Visualization;

namespace Visualization.Tests
{
    /// <summary>
    /// Opens a dashboard holding a single control in the booted shell and works that control's
    /// settings the way the property window does. Open&lt;T&gt; saves and loads the document, then
    /// passes the test the editor, the control and the object the property window shows. Item, Get,
    /// Set and Edit walk a dotted path through TypeDescriptor and each item's converter, and Edit
    /// also checks the editor's undo history. EditWith runs an item's type editor through a Grid
    /// whose Dialog delegate stands in for the user, and ModalAnswers answers the dialogs the
    /// program opens itself. Reopen saves and reloads the document to check what was stored; it and
    /// Png need the document that Open has opened.
    /// </summary>
    public class PropertiesJobsTests
    {
        /// <summary>
        /// This filter passes only items the grid would show, so an item hidden with
        /// Browsable(false) is not found: Item returns null for it and Shown reports false.
        /// </summary>
        private static readonly Attribute[] Browsable = { BrowsableAttribute.Yes };

        #region Helpers

        /// <summary>
        /// Saves a dashboard holding one control of <typeparamref name="T"/> in a temp folder, opens it in the booted
        /// shell and its editor in edit mode, selects the control and runs <paramref name="test"/> with the editor,
        /// the control and what the property window shows.
        /// </summary>
        private static void Open<T>(Action<DashboardEditor, T, object> test) where T : LayoutControl
        {
            // Booted.Run gives the body the shell; everything below runs inside that callback.
            Booted.Run(shell =>
            {
                // Each call gets its own folder ("N" format: 32 hex digits, no hyphens), so tests
                // that call Open twice, such as the column and bar test, never share a file.
                string folder = Path.Combine(Path.GetTempPath(), "props-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                try
                {
                    Vis document = Vis.CreateDocument();
                    // The new dashboard's layout gets a single component control, so the editor's
                    // panel later holds exactly one control.
                    IControl stored = document.Dashboards.Add("Dashboard 1").Layout.SetComponentControl();
                    // The chained assignment gives Name and Type the same string, the class name,
                    // e.g. "MSColumnChartControl"; the shell uses Type to build a control of T.
                    stored.Type = stored.Name = typeof(T).Name;
                    // Png later writes its pictures beside this file, so they land in the same
                    // folder and are deleted with it.
                    document.Save(Path.Combine(folder, "p.a23"));
                    DashboardEditor editor = OpenEditor(Path.Combine(folder, "p.a23"));
                    // Single fails unless the panel holds exactly one control, and the cast fails
                    // if the stored type did not load as T.
                    T control = (T)editor.Panel.AllControls.Single();
                    // The tests rely on the lock being on; if it were off, the test stops here.
                    Assert.True(editor.Panel.Locked);
                    // The selection has to put the control's own Properties object into the
                    // property window; the test's grid argument is that same object.
                    Assert.Same(control.Properties, PropertyToolWindow.Instance.SelectedObject);
                    test(editor, control, PropertyToolWindow.Instance.SelectedObject);
                }
                finally
                {
                    // The shell keeps a saved document open, as after the boot.
                    CDataAccessServiceProvider.Instance.SaveDocument();
                    // Runs after the document has been saved, and the recursive delete also
                    // removes the pictures that Png wrote.
                    Directory.Delete(folder, true);
                }
            });
        }

        /// <summary>Opens the document and its dashboard's editor in edit mode and selects the dashboard's control.</summary>
        private static DashboardEditor OpenEditor(string path)
        {
            // A failed open stops the test here, before the casts below can fail with a less clear
            // error.
            Assert.True(CDataAccessServiceProvider.Instance.OpenDocument(path));
            BCVisualization root = (BCVisualization)CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot;
            // The document holds one dashboard, so the first dashboard is the one the test built.
            DashboardEditor editor = (DashboardEditor)EditorWindowsServiceProvider.Instance.OpenEditor(new BCDashboard(root.Data.Dashboards.First()));
            ModeServiceProvider.Instance.SetPackageMode("Edit");
            // Selecting the single control is what fills the property window with its settings.
            editor.Panel.AllControls.Single().Select();
            return editor;
        }

        /// <summary>Saves the open document and opens it again.</summary>
        private static DashboardEditor Reopen()
        {
            // The save must succeed; otherwise the reload would bring back the old file.
            Assert.True(CDataAccessServiceProvider.Instance.SaveDocument());
            // The reloaded editor holds new control instances read from the file, so asserts on
            // them check what was saved, not the controls in memory.
            return OpenEditor(CDataAccessServiceProvider.Instance.DocumentPort.DocumentFullName);
        }

        /// <summary>The grid item at a dotted path ("YAxis.Scale.Minimum") and the object that owns it; null while hidden.</summary>
        private static PropertyDescriptor Item(object grid, string path, out object owner)
        {
            // Example "YAxis.Scale.Minimum": YAxis is found on the grid object, Scale among the
            // items YAxis's converter gives for its value, and Minimum among Scale's; owner ends
            // as the Scale value.
            owner = grid;
            PropertyDescriptor item = null;
            foreach (string name in path.Split('.'))
            {
                // The first name is looked up on the object itself; later names come from the
                // previous item's converter, as the grid expands a nested item.
                PropertyDescriptorCollection items = item == null ? TypeDescriptor.GetProperties(owner, Browsable)
                    : item.Converter.GetProperties(new Grid(owner, item), owner = item.GetValue(owner), Browsable);
                // The collection's string indexer returns null for a name it lacks, so a hidden or
                // unknown step ends the walk.
                if ((item = items[name]) == null)
                {
                    return null;
                }
            }
            return item;
        }

        private static object Get(object grid, string path)
        {
            object owner;
            // No null check: on a hidden item, Item returns null and this throws
            // NullReferenceException.
            return Item(grid, path, out owner).GetValue(owner);
        }

        /// <summary>Sets a grid item as the grid does.</summary>
        private static void Set(object grid, string path, object value)
        {
            object owner;
            // Calls the descriptor's SetValue directly, so it works even on items the locked grid
            // reports as read-only, such as the chart Title.
            Item(grid, path, out owner).SetValue(owner, value);
        }

        private static bool Shown(object grid, string path)
        {
            object owner;
            return Item(grid, path, out owner) != null;
        }

        /// <summary>
        /// Sets a grid item and checks that it made one undo step of the editor, which undo takes back and redo does again,
        /// as <paramref name="seen"/> shows it.
        /// </summary>
        private static void Edit(DashboardEditor editor, object grid, string path, object value, Func<object> seen)
        {
            // seen returns boxed values or strings, so the asserts below compare by Equals, not by
            // reference.
            object before = seen();
            int steps = editor.History.Count;
            Set(grid, path, value);
            object after = seen();
            // The edit has to change what seen shows; an edit that leaves the value unchanged
            // fails here.
            Assert.NotEqual(before, after);
            // Example: for Title "Sales", the title text changes to "Sales" and the history grows
            // by exactly one step.
            Assert.Equal(steps + 1, editor.History.Count);
            editor.History.Undo();
            // Undo has to bring back exactly what was seen before the set.
            Assert.Equal(before, seen());
            editor.History.Redo();
            // Redo has to give the same value as the set did.
            Assert.Equal(after, seen());
        }

        /// <summary>What the grid hands to the converter and type editor of the item at <paramref name="path"/>.</summary>
        private static Grid At(object grid, string path)
        {
            object owner;
            PropertyDescriptor item = Item(grid, path, out owner);
            // The owner is the object that holds the item, not the grid root, as Item's walk
            // leaves it.
            return new Grid(owner, item);
        }

        /// <summary>The values the grid's drop-down offers for an item, as the grid shows them.</summary>
        private static string[] Offered(object grid, string path)
        {
            Grid context = At(grid, path);
            // Each standard value goes back through the same converter and context, so the strings
            // match the drop-down's text, e.g. "Auto" for an axis interval.
            return context.Converter.GetStandardValues(context).Cast<object>().Select(v => context.Converter.ConvertToString(context, v)).ToArray();
        }

        /// <summary>Opens the item's type editor as the grid's "..." or arrow button does; <paramref name="dialog"/> drives it.</summary>
        private static object EditWith(object grid, string path, Func<Control, DialogResult> dialog)
        {
            Grid context = At(grid, path);
            // The type editor reaches the dialog through the Grid's ShowDialog or DropDownControl,
            // both of which hand the control to this delegate.
            context.Dialog = dialog;
            // The Grid serves both as the type descriptor context and as the service provider.
            // EditWith only returns the new value and does not set it, so any change seen on the
            // control afterwards comes from the editor itself.
            return context.Editor.EditValue(context, context, context.Value);
        }

        /// <summary>Clicks a button of a dialog (found by its name or text, else by its field) as the user does.</summary>
        private static void Click(Control dialog, string button)
        {
            // Looks first for a descendant whose Name or Text matches, then falls back to a
            // private field of that name; if neither exists, GetField returns null and the test
            // fails with NullReferenceException.
            Control found = ModalAnswers.Descendants(dialog).FirstOrDefault(c => c.Name == button || c.Text == button)
                ?? (Control)dialog.GetType().GetField(button, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
            // Calling the protected OnClick works for any control, not only buttons; a button
            // whose DialogResult is set passes it to its form in OnClick.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(found, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Drives a type editor's dialog, shown without its modal loop: does what the user does in it and closes it with
        /// <paramref name="button"/>.
        /// </summary>
        private static Func<Control, DialogResult> User(Action<Form> user, string button)
        {
            // Grid.ShowDialog stores the value this delegate returns as the dialog's result, so it
            // returns whatever the clicked button set.
            return control =>
            {
                Form dialog = (Form)control;
                // Whatever the user does in the dialog happens before the closing click.
                user(dialog);
                Click(dialog, button);
                return dialog.DialogResult;
            };
        }

        /// <summary>Selects a row of a collection editor's list; returns the item wrapper its grid shows.</summary>
        private static object Row(Form dialog, int index)
        {
            ((ListView)dialog.Controls.Find("lstTupples", true).Single()).Items[index].Selected = true;
            // Selecting a row is what loads its wrapper into the dialog's property grid; the
            // selection is read back right after it.
            return ((PropertyGrid)dialog.Controls.Find("pGrid", true).Single()).SelectedObject;
        }

        /// <summary>A small PNG file of that name beside the open document, in its temp folder.</summary>
        private static string Png(string name)
        {
            // Needs an open document, since the file goes beside it in the test's temp folder.
            string path = Path.Combine(Path.GetDirectoryName(CDataAccessServiceProvider.Instance.DocumentPort.DocumentFullName), name);
            // A blank 4 by 4 bitmap is enough to make a valid PNG file.
            using (Bitmap bitmap = new Bitmap(4, 4))
            {
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        private static Series First(MSChartControl control)
        {
            // Tests check the first series, the one the controls below start with.
            return control.chart1.Series[0];
        }

        #endregion

        #region Charts

        [Fact]
        public void ChartSettings_EachGridEditIsOneUndoStepAndTheGridFollows()
        {
            Open<MSColumnChartControl>((editor, control, grid) =>
            {
                Assert.Same(control.Properties, grid);
                // The Title item reports itself read-only, yet Edit below still sets it through
                // the descriptor's SetValue.
                Assert.True(At(grid, "Title").PropertyDescriptor.IsReadOnly);
                Chart chart = control.chart1;
                Edit(editor, grid, "Title", "Sales", () => chart.Titles[0].Text);
                // Docking and Alignment are joined into one string, so a single Edit checks that
                // both change and both come back on undo.
                Edit(editor, grid, "TitlePosition", ElementPosition.BottomFar, () => chart.Titles[0].Docking + " " + chart.Titles[0].Alignment);
                // Turning 3D style off hides the Inclination item, so what is checked is whether
                // that item is shown.
                Edit(editor, grid, "Enable3DStyle", false, () => Shown(grid, "Inclination"));
                // The series colour is set directly, without an undo step, so undoing the palette
                // change has to bring back "Red" along with the palette.
                First(control).Color = Color.Red;
                Edit(editor, grid, "ChartPalette", ChartColorPalette.Fire, () => chart.Palette + " " + First(control).Color.Name);
            });
        }

        [Fact]
        public void ChartSettings_3DTrackbarPreviewsWhileDraggingAndMakesOneUndoStep()
        {
            Open<MSColumnChartControl>((editor, control, grid) =>
            {
                ChartArea3DStyle style = control.chart1.ChartAreas[0].Area3DStyle;
                // Both are read before the drop-down opens, so the asserts inside it can tell a
                // preview from a committed change.
                int steps = editor.History.Count, before = style.Inclination;
                object result = EditWith(grid, "Inclination", dropDown =>
                {
                    TrackBar trackBar = dropDown.Controls.OfType<TrackBar>().Single();
                    Assert.Equal(-90, trackBar.Minimum);
                    // Two moves stand for dragging, which must still end as a single undo step.
                    trackBar.Value = 10;
                    trackBar.Value = 60;
                    // The chart follows the trackbar at once, while the history is still
                    // unchanged.
                    Assert.Equal(60, style.Inclination);
                    Assert.Equal(steps, editor.History.Count);
                    return DialogResult.OK;
                });
                // The editor returns the last trackbar position as the new value, boxed as an int.
                Assert.Equal(60, result);
                // Closing with OK adds exactly one step for the whole drag.
                Assert.Equal(steps + 1, editor.History.Count);
                editor.History.Undo();
                Assert.Equal(before, style.Inclination);
            });
        }

        [Fact]
        public void AxisSettings_CustomScaleFreezesTheRangeAndLimitsSetTheInterval()
        {
            Open<MSColumnChartControl>((editor, control, grid) =>
            {
                Axis axis = control.chart1.ChartAreas[0].AxisY;
                // Switching to a custom scale makes the Minimum item appear.
                Edit(editor, grid, "YAxis.Scale.Scale", AxisScale.Custom, () => Shown(grid, "YAxis.Scale.Minimum"));
                Edit(editor, grid, "YAxis.Scale.Maximum", 90.0, () => axis.Maximum + "/" + axis.Interval);
                // With the maximum at 90, the test expects an interval of 30.
                Assert.Equal(30, axis.Interval);
                Edit(editor, grid, "YAxis.GridLines", GridLines.None, () => axis.MajorGrid.Enabled);
                // The interval drop-down offers Auto and then powers of a thousand, in this order.
                Assert.Equal("Auto|1|1,000|1,000,000|1,000,000,000", string.Join("|", Offered(grid, "XAxis.Interval")));
            });
        }

        [Fact]
        public void FormatSettings_BuildTheLabelFormatAndShowOnlyTheMembersThatFit()
        {
            Open<MSColumnChartControl>((editor, control, grid) =>
            {
                // Precision stays hidden until a number format is chosen.
                Assert.False(Shown(grid, "DataLabelsFormat.Precision"));
                Edit(editor, grid, "DataLabelsFormat.Format", FormatEnum.Number, () => Shown(grid, "DataLabelsFormat.Precision"));
                Edit(editor, grid, "DataLabelsFormat.Precision", 3, () => First(control).LabelFormat);
                Edit(editor, grid, "DataLabelsFormat.UseSeparator", true, () => First(control).LabelFormat);
                // Precision 3 with the separator turned on gives the .NET format string "N3".
                Assert.Equal("N3", First(control).LabelFormat);
                // Switching to DateTime has to show the date and time format item.
                Edit(editor, grid, "DataLabelsFormat.Format", FormatEnum.DateTime, () => Shown(grid, "DataLabelsFormat.DateTimeFormat"));
            });
        }

        [Fact]
        public void ColumnAndBarCharts_OfferTheirOwnChartTypes()
        {
            Open<MSColumnChartControl>((editor, control, grid) =>
            {
                // The column chart offers 12 chart types, the bar chart below offers 3.
                Assert.Equal(12, Offered(grid, "ChartType").Length);
                Assert.True(Shown(grid, "XAxis.Interval"));
                Assert.False(Shown(grid, "XAxis.Format"));
                Assert.Equal("Dashboard_Controls_-_Column.htm", control.Properties.HelpTopic);
                // The column control accepts Line as the type of its first series.
                Edit(editor, grid, "ChartType", SeriesChartType.Line, () => First(control).ChartType);
            });
            Open<MSBarChartControl>((editor, control, grid) =>
            {
                Assert.Equal(3, Offered(grid, "ChartType").Length);
                Edit(editor, grid, "ChartType", SeriesChartType.StackedBar, () => First(control).ChartType);
                Assert.True(Shown(grid, "BarDataLabelsPosition"));
            });
        }

        [Fact]
        public void PlotChart_HidesZoomIn3DAndKeepsItWithTheDashboard()
        {
            Open<MSPlotChartControl>((editor, control, grid) =>
            {
                Assert.Equal(4, Offered(grid, "ChartType").Length);
                Assert.False(Shown(grid, "DataLabelsPosition"));
                // EnableZoom is checked on the control itself.
                Edit(editor, grid, "EnableZoom", true, () => control.EnableZoom);
                // Turning 3D style on hides the zoom item.
                Edit(editor, grid, "Enable3DStyle", true, () => Shown(grid, "EnableZoom"));
                // Set here adds no history check; the title is only there to test what is saved.
                Set(grid, "Title", "Queue");
                DashboardEditor reopened = Reopen();
                MSPlotChartControl saved = (MSPlotChartControl)reopened.Panel.AllControls.Single();
                Assert.True(saved.EnableZoom);
                Assert.Equal("Queue", saved.chart1.Titles[0].Text);
                // The reloaded plot chart's properties still give FastLine to a new series.
                Assert.Equal(SeriesChartType.FastLine, ((SeriesChartProperties)saved.Properties).GetNewSeries().ChartType);
            });
        }

        [Fact]
        public void PieChart_LabelStyleIsOneUndoStep()
        {
            Open<MSPieChartControl>((editor, control, grid) =>
            {
                // The pie control shows none of the series, X axis and chart type items.
                Assert.False(Shown(grid, "Series") || Shown(grid, "XAxis") || Shown(grid, "ChartType"));
                Edit(editor, grid, "Style", PieLabelStyle.Outside, () => Get(grid, "Style"));
                // The label style is stored as the pie series' "PieLabelStyle" custom property, as
                // a string.
                Assert.Equal("Outside", First(control).GetCustomProperty("PieLabelStyle"));
                // The pie format drop-down offers exactly these five formats, in this order.
                Assert.Equal(new[] { "Number", "Auto", "Currency", "Percentage", "Scientific" }, Offered(grid, "DataLabelsFormat.Format"));
            });
        }

        [Fact]
        public void HistogramSettings_KeepTheBoundsInOrderAndSetTheColumns()
        {
            Open<HistogramChartControl>((editor, control, grid) =>
            {
                Assert.False(Shown(grid, "LegendPosition") || Shown(grid, "ChartType"));
                // Setting the maximum to 10 first means the minimum below can only equal it.
                Edit(editor, grid, "Maximum", 10.0, () => control.Maximum);
                // A minimum equal to the maximum is refused, so the bounds have to stay strictly
                // in order.
                Assert.Throws<ArgumentOutOfRangeException>(() => Set(grid, "Minimum", 10.0));
                // Zero columns is refused.
                Assert.Throws<ArgumentOutOfRangeException>(() => Set(grid, "NumberOfColumns", 0));
                // Each column is one point of the histogram series, so 4 columns give 4 points.
                Edit(editor, grid, "NumberOfColumns", 4, () => control.HistogramSeries.Points.Count);
                // The point count and the column count the grid reports are joined, so a change in
                // either one satisfies the edit.
                Edit(editor, grid, "ShowExteriorColumns", true, () => control.HistogramSeries.Points.Count + "/" + Get(grid, "NumberOfColumns"));
            });
        }

        [Fact]
        public void LevelChartSettings_PreviewDrawStyleAndHalfRangeInterval()
        {
            Open<LevelChartControl>((editor, control, grid) =>
            {
                // The level chart offers 2 chart types.
                Assert.Equal(2, Offered(grid, "ChartType").Length);
                // The preview value moves the level point's first Y value.
                Edit(editor, grid, "PreviewValue", 40.5, () => control.LevelPoint.YValues[0]);
                Set(grid, "YAxis.Scale.Scale", AxisScale.Custom);
                Edit(editor, grid, "YAxis.Scale.Maximum", 90.0, () => control.chart1.ChartAreas[0].AxisY.Interval);
                // With the maximum at 90, the test expects an interval of 45, half of the 90.
                Assert.Equal(45, control.chart1.ChartAreas[0].AxisY.Interval);
            });
        }

        [Fact]
        public void SwappingTheControlType_CarriesTheSettingsOverTheNewControlsDefaults()
        {
            Open<MSColumnChartControl>((editor, control, grid) =>
            {
                // Sets without history checks; these two values are what must survive the type
                // swap.
                Set(grid, "Title", "Sales");
                Set(grid, "DataLabelsColor", Color.Red);
                int steps = editor.History.Count;
                // Under the lock the insert is refused: no undo step and the same control stays in
                // place.
                editor.Panel.ActionInsertControl(new LayoutControlType("MSBarChartControl", null), true);
                Assert.Equal(steps, editor.History.Count);
                Assert.Same(control, editor.Panel.Control);
                // What the refused insert does behind the lock.
                MSBarChartControl bar = new MSBarChartControl();
                // Places a bar chart with the column chart's properties object, which carries the
                // title and the label colour onto it.
                editor.Panel.PlaceLayoutControl(bar, control.Properties, true);
                Assert.Equal("Sales", bar.chart1.Titles[0].Text);
                Assert.Equal(Color.Red, ((ChartProperties)bar.Properties).DataLabelsColor);
            });
        }

        #endregion

        #region Dialogs

        [Fact]
        public void ColumnChartSeriesValues_SetThroughTheSeriesAndPointEditors_AreTheChartsValues()
        {
            Open<MSColumnChartControl>((editor, control, grid) =>
            {
                int steps = editor.History.Count;
                // Opens the series editor, picks the first series, opens its points editor, and
                // closes both dialogs with btOK.
                EditWith(grid, "Series", User(series => EditWith(Row(series, 0), "Points", User(points =>
                {
                    for (int i = 0; i < 5; i++)
                    {
                        // The values become 0, 10, 20, 30, 40, one for each of the five points.
                        Set(Row(points, i), "Value", 10.0 * i);
                    }
                }, "btOK")), "btOK"));
                Assert.Equal(new[] { 0.0, 10, 20, 30, 40 }, First(control).Points.Select(p => p.YValues[0]));
                // The nested edit, both dialogs included, counts as a single undo step.
                Assert.Equal(steps + 1, editor.History.Count);
                MSColumnChartControl saved = (MSColumnChartControl)Reopen().Panel.AllControls.Single();
                // The reloaded chart holds the same five values, so they were saved.
                Assert.Equal(new[] { 0.0, 10, 20, 30, 40 }, First(saved).Points.Select(p => p.YValues[0]));
            });
        }

        [Fact]
        public void SeriesEditor_AddCopyRemoveAndMoveOkIsOneUndoStep_CancelRestores()
        {
            Open<MSColumnChartControl>((editor, control, grid) =>
            {
                Grid series = At(grid, "Series");
                // The locked grid shows no edit button for Series, yet EditValue below still runs
                // the editor.
                Assert.Equal(UITypeEditorEditStyle.None, series.Editor.GetEditStyle(series));
                // Each series is shown as name:point count, so clones, moves, removals and new
                // series all show up in one string.
                Func<string> names = () => string.Join(",", control.chart1.Series.Select(x => x.Name + ":" + x.Points.Count));
                string before = names();
                int steps = editor.History.Count;
                EditWith(grid, "Series", User(dialog =>
                {
                    Row(dialog, 0);
                    Click(dialog, "btClone");
                    Row(dialog, 0);
                    Click(dialog, "btClone");
                    Click(dialog, "btUp");
                    Row(dialog, 1);
                    Click(dialog, "btRemove");
                    Click(dialog, "btCreate");
                }, "btOK"));
                // The dialog's button actions leave four series with five points each, in this
                // order and with these names.
                Assert.Equal("Series1:5,Copy (2) of Series1:5,Copy of Series1:5,Series2:5", names());
                Assert.Equal(steps + 1, editor.History.Count);
                editor.History.Undo();
                // Everything the dialog did is undone in one step.
                Assert.Equal(before, names());
                // A series created in a dialog that is then cancelled leaves the chart as it was.
                EditWith(grid, "Series", User(dialog => Click(dialog, "btCreate"), "btCancel"));
                Assert.Equal(before, names());
                // The count is still steps + 1 after the undo above, so the history count includes
                // undone steps, and cancelling adds none.
                Assert.Equal(steps + 1, editor.History.Count);
            });
        }

        [Fact]
        public void PiePointEditor_NamesExplodesAndAddsPoints()
        {
            Open<MSPieChartControl>((editor, control, grid) =>
            {
                int count = First(control).Points.Count;
                EditWith(grid, "Points", User(dialog =>
                {
                    // The wrapper of the first point, as the dialog's grid shows it.
                    object point = Row(dialog, 0);
                    Set(point, "Name", "North");
                    Set(point, "Exploded", true);
                    Click(dialog, "btCreate");
                }, "btOK"));
                // The name the user types becomes the point's legend text.
                Assert.Equal("North", First(control).Points[0].LegendText);
                // Exploded is stored as the point's "Exploded" custom property, as the string
                // "True".
                Assert.Equal("True", First(control).Points[0].GetCustomProperty("Exploded"));
                Assert.Equal(count + 1, First(control).Points.Count);
                editor.History.Undo();
                // Undo takes out the added point.
                Assert.Equal(count, First(control).Points.Count);
            });
        }

        [Fact]
        public void ChartTypePictures_ArePaintedInTheGrid()
        {
            Open<MSColumnChartControl>((editor, control, grid) =>
            {
                Grid context = At(grid, "ChartType");
                // The editor paints a picture into the grid cell beside each chart type.
                Assert.True(context.Editor.GetPaintValueSupported(context));
                using (Bitmap bitmap = new Bitmap(20, 20))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // Every value of SeriesChartType must have a preview image and paint without
                    // throwing into a 20 by 20 box.
                    foreach (SeriesChartType type in Enum.GetValues(typeof(SeriesChartType)))
                    {
                        Assert.NotNull(ChartTypeEditor.GetChartPreviewImage(type));
                        context.Editor.PaintValue(new PaintValueEventArgs(context, type, graphics, new Rectangle(0, 0, 20, 20)));
                    }
                }
            });
        }

        [Fact]
        public void ChartWizard_PicksATypeAmongTheSamplesAndKeepsTheSeriesValues()
        {
            Open<MSColumnChartControl>((editor, control, grid) =>
            {
                int steps = editor.History.Count;
                // The wizard's type editor is built directly, but it receives the same context the
                // grid would give the ChartType item.
                Grid context = At(grid, "ChartType");
                context.Dialog = User(dialog =>
                {
                    ChartWizard wizard = (ChartWizard)dialog;
                    // The wizard lists 9 sample types.
                    Assert.Equal(9, wizard.listView1.Items.Count);
                    wizard.SetSelectedItem("Bar");
                    // chart2 may be a field of the wizard rather than a named control; Click's
                    // field fallback finds it either way.
                    Click(wizard, "chart2");
                    Click(wizard, "btNext");
                    // The next page works on the control's own chart, not a copy of it.
                    Assert.Equal(control.chart1, wizard.expressionGrid.ChartControl);
                }, "btFinish");
                object chosen = new ChartWizardTypeEditor().EditValue(context, context, context.Value);
                // Picking Bar and its second sample gives StackedBar.
                Assert.Equal(SeriesChartType.StackedBar, chosen);
                Assert.Equal(steps + 1, editor.History.Count);
            });
        }

        #endregion

        #region Other controls and dialogs

        [Fact]
        public void ScoreboardSettings_RowsColumnsAndSelectedCellsAreUndoableAndSaved()
        {
            Open<ScoreBoardControl>((editor, control, grid) =>
            {
                ScoreBoardGrid cells = control.dataGridView1;
                // Grows the table to 10 by 10 first, so that the edits below change the counts.
                Set(grid, "Columns", 10);
                Set(grid, "Rows", 10);
                Edit(editor, grid, "Columns", 2, () => cells.Columns.Count);
                Edit(editor, grid, "Rows", 3, () => cells.Rows.Count);
                // 51 rows is refused.
                Assert.Throws<ArgumentOutOfRangeException>(() => Set(grid, "Rows", 51));
                // The cell settings below apply to the selected cells, here row 3, column 2.
                cells.Rows[2].Cells[1].Selected = true;
                Edit(editor, grid, "CellBackColor", Color.Yellow, () => cells.Rows[2].Cells[1].Style.BackColor);
                Edit(editor, grid, "CellTextAlignment", DataGridViewContentAlignment.MiddleRight, () => cells.Rows[2].Cells[1].Style.Alignment);
                Edit(editor, grid, "CellFormat.Format", FormatEnum.Percentage, () => Get(grid, "CellFormat.Format"));
                // The percentage format gives a cell format string starting with "P".
                Assert.StartsWith("P", cells.Rows[2].Cells[1].Style.Format);
                int steps = editor.History.Count;
                // The border drop-down's Outline button adds one undo step and gives the selected
                // cells a thin top border.
                EditWith(grid, "CellBorderLines", dropDown => { Click(dropDown, "Outline"); return DialogResult.OK; });
                Assert.Equal(steps + 1, editor.History.Count);
                Assert.Equal(LineStyle.Thin, ((ScoreBoardControlProperties)control.Properties).GetBorderLineStyle(cells.SelectedCells.ToPoints(), BorderLine.Top));
                // The report hook is saved so it can be put back after the shrink below.
                Func<string, string, MessageBoxButtons, DialogResult> answer = CReports.TestAnswer;
                // Shrinking to one row would drop rows, and the question that asks about it is
                // answered with Cancel.
                CReports.TestAnswer = (caption, text, buttons) => DialogResult.Cancel;
                Set(grid, "Rows", 1);
                CReports.TestAnswer = answer;
                // The rows stay at 3 because the shrink was cancelled.
                Assert.Equal(3, cells.Rows.Count);
                ScoreBoardGrid saved = ((ScoreBoardControl)Reopen().Panel.AllControls.Single()).dataGridView1;
                // The colour and the format of the selected cell are saved with the document.
                Assert.Equal(Color.Yellow, saved.Rows[2].Cells[1].Style.BackColor);
                Assert.StartsWith("P", saved.Rows[2].Cells[1].Style.Format);
            });
        }

        /// <summary>
        /// The chart's Title category shows in the property window, also after switching to Alphabetical with a title item
        /// selected and back (Mono's grid confuses a category and an item of the same text, and crashed on the way back).
        /// </summary>
        [Fact]
        public void ChartTitle_HasItsCategoryInThePropertyWindow()
        {
            Open<MSColumnChartControl>((editor, control, grid) =>
            {
                PropertyGrid window = PropertyToolWindow.Instance.Controls.OfType<PropertyGrid>().Single();
                // The title text item is picked while the window is sorted alphabetically, then
                // the window goes back to categories with it still selected.
                window.PropertySort = PropertySort.Alphabetical;
                window.SelectedGridItem = window.SelectedGridItem.Parent.GridItems["Title text"];
                window.PropertySort = PropertySort.CategorizedAlphabetical;
                // The Title category still holds its five items, in label order.
                Assert.Equal(new[] { "Title back color", "Title color", "Title font", "Title position", "Title text" },
                    window.SelectedGridItem.Parent.Parent.GridItems["Title"].GridItems.Cast<GridItem>().Select(item => item.Label));
            });
        }

        [Fact]
        public void TextboxSettings_AreUndoableAndSaved()
        {
            Open<TextboxControl>((editor, control, grid) =>
            {
                // The Text item sets the control's format string.
                Edit(editor, grid, "Text", "Queue {0:f0}", () => control.Format);
                // Five border dash styles are offered.
                Assert.Equal(5, Offered(grid, "BorderDashStyle").Length);
                TextboxControl saved = (TextboxControl)Reopen().Panel.AllControls.Single();
                Assert.Equal("Queue {0:f0}", saved.Format);
            });
        }

        [Fact]
        public void PictureSettings_OfferTheProjectImagesAndShowThePlaceholderWithoutOne()
        {
            Open<PictureControl>((editor, control, grid) =>
            {
                string name = "logo.png";
                // The name is passed by ref, so it may be changed; the test uses the name that
                // comes back.
                control.SaveFileToProjectResources(new MemoryStream(File.ReadAllBytes(Png(name))), ref name);
                // Project images come first, then the two browse entries.
                Assert.Equal(new[] { name, "<Browse folders...>", "<Browse library...>" }, Offered(grid, "ImageResource"));
                Edit(editor, grid, "ImageResource", name, () => control.pictureBox1.Image != null);
                editor.History.Undo();
                // Once the picture is undone, the control shows its placeholder as the background
                // image.
                Assert.NotNull(control.pictureBox1.BackgroundImage);
                editor.History.Redo();
                // Redo brings back the picture before the layout is checked.
                Assert.Equal(4, Offered(grid, "Layout").Length);
                Edit(editor, grid, "Layout", PictureBoxSizeMode.StretchImage, () => control.pictureBox1.SizeMode);
                PictureControl saved = (PictureControl)Reopen().Panel.AllControls.Single();
                // The reloaded control keeps the resource name and shows the picture.
                Assert.Equal(name, ((PictureControlProperties)saved.Properties).ImageResource);
                Assert.NotNull(saved.pictureBox1.Image);
            });
        }

        [Fact]
        public void PictureFromAFile_BecomesAGraphicFileOfTheDocumentAndIsShown()
        {
            Open<PictureControl>((editor, control, grid) =>
            {
                string file = Png("photo.png");
                // The file dialog gets the path and returns None, because the Open click closes it
                // itself; any other modal form is cancelled.
                ModalAnswers.Run(dialog => ModalAnswers.OpenFile(dialog, file) ? DialogResult.None : DialogResult.Cancel,
                    () => Set(grid, "ImageResource", "<Browse folders...>"));
                Assert.Equal("photo.png", Get(grid, "ImageResource"));
                // The picture is stored as a resource of the document, byte for byte the same
                // length as the file.
                Assert.Equal(File.ReadAllBytes(file).Length, control.GetResourceFile("photo.png").ResourceStream.Length);
                Assert.NotNull(control.pictureBox1.Image);
            });
        }

        [Fact]
        public void PictureFromTheLibrary_IsCopiedIntoTheDocumentAndShown()
        {
            Open<PictureControl>((editor, control, grid) =>
            {
                string file = Png("library.png");
                ModalAnswers.Run(dialog =>
                {
                    // The user types the library folder and presses Return, then picks its image and presses OK.
                    TextBox folder = ModalAnswers.Descendants(dialog).OfType<TextBox>().Single();
                    folder.Text = Path.GetDirectoryName(file);
                    // The protected OnKeyDown is invoked directly to send Return to the folder
                    // box, as if the user pressed the key there.
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(folder, new object[] { new KeyEventArgs(Keys.Return) });
                    ListView files = ModalAnswers.Descendants(dialog).OfType<ListView>().Single();
                    // The folder holds only the one picture that Png wrote.
                    Assert.Equal("library.png", files.Items.Cast<ListViewItem>().Single().Text);
                    files.Items[0].Selected = true;
                    Click(dialog, "OK");
                    // None, since clicking OK already closed the dialog.
                    return DialogResult.None;
                }, () => Set(grid, "ImageResource", "<Browse library...>"));
                Assert.Equal("library.png", Get(grid, "ImageResource"));
                // The library picture is copied into the document with its full length.
                Assert.Equal(File.ReadAllBytes(file).Length, control.GetResourceFile("library.png").ResourceStream.Length);
                Assert.NotNull(control.pictureBox1.Image);
            });
        }

        [Fact]
        public void LevelGaugeSettings_AreUndoableAndSaved()
        {
            Open<LevelGauge>((editor, control, grid) =>
            {
                // The gauge's small tick count is set and saved.
                Edit(editor, grid, "SmallTicksCount", 2, () => control.slidingScale1.SmallTickCount);
                LevelGauge saved = (LevelGauge)Reopen().Panel.AllControls.Single();
                Assert.Equal(2, saved.slidingScale1.SmallTickCount);
            });
        }

        [Fact]
        public void LevelBarSettings_AreUndoableAndSaved()
        {
            Open<LevelControl>((editor, control, grid) =>
            {
                // The level bar's maximum and title go to its progress bar and label.
                Edit(editor, grid, "Maximum", 50, () => control.progressBar1.Maximum);
                Edit(editor, grid, "Title", "Stock", () => control.lblTitle.Text);
                LevelControl saved = (LevelControl)Reopen().Panel.AllControls.Single();
                Assert.Equal(50, saved.progressBar1.Maximum);
                Assert.Equal("Stock", saved.lblTitle.Text);
            });
        }

        [Fact]
        public void RichTextEditor_OkIsOneUndoStep()
        {
            Open<RichTextBoxControl>((editor, control, grid) =>
            {
                int steps = editor.History.Count;
                EditWith(grid, "TextEditor", User(dialog =>
                    ((RichTextBox)dialog.GetType().GetField("rtbText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).Text = "Shift A", "btOK"));
                Assert.Contains("Shift A", control.Rtf);
                // OK adds a single undo step for the rich text.
                Assert.Equal(steps + 1, editor.History.Count);
                editor.History.Undo();
                Assert.DoesNotContain("Shift A", control.Rtf);
            });
        }

        #endregion

        #region Fonts, formats and drop-downs

        [Fact]
        public void DashboardFonts_ShowTheFontAndSetItAsOneUndoStep()
        {
            Open<MSColumnChartControl>((editor, control, grid) =>
            {
                Title title = control.chart1.Titles[0];
                Edit(editor, grid, "TitleDashboardFont.Size", 12f, () => title.Font.Size);
                // The font's display string starts with its name, then ", 12pt".
                Assert.StartsWith(title.Font.Name + ", 12pt", At(grid, "TitleDashboardFont").Converter.ConvertToString(Get(grid, "TitleDashboardFont")));
            });
        }

        [Fact]
        public void FontDialog_SetsThePickedFontAsOneUndoStep()
        {
            Open<MSColumnChartControl>((editor, control, grid) =>
            {
                Title title = control.chart1.Titles[0];
                string before = title.Font.ToString();
                int steps = editor.History.Count;
                ModalAnswers.Run(dialog =>
                {
                    foreach (string item in new[] { "Bold", "14" })
                    {
                        // Finds the list that holds the style and the list that holds the size by
                        // their exact entries, then selects the entry in each.
                        ListBox list = ModalAnswers.Descendants(dialog).OfType<ListBox>().First(l => l.FindStringExact(item) >= 0);
                        list.SelectedIndex = list.FindStringExact(item);
                    }
                    // The font dialog closes itself on OK, so the answer returns None.
                    Click(dialog, "OK");
                    return DialogResult.None;
                }, () => EditWith(grid, "TitleDashboardFont", null));
                Assert.Equal(14f, title.Font.Size);
                Assert.True(title.Font.Bold);
                // The picked font adds one undo step.
                Assert.Equal(steps + 1, editor.History.Count);
                editor.History.Undo();
                Assert.Equal(before, title.Font.ToString());
            });
        }

        [Fact]
        public void TextboxFont_ExpandsThroughTheFontConverterAndHasNoButtonWhileReadOnly()
        {
            Open<TextboxControl>((editor, control, grid) =>
            {
                Grid context = At(grid, "Font");
                // While read-only, the font item gets no "..." button.
                Assert.Equal(UITypeEditorEditStyle.None, context.Editor.GetEditStyle(context));
                Assert.Equal(new FontConverter().ConvertToString(control.Font), context.Converter.ConvertToString(context, control.Font));
                System.Collections.Hashtable values = new System.Collections.Hashtable();
                // Copies every sub-item of the font, as the grid shows it when the font is
                // expanded.
                foreach (PropertyDescriptor member in context.Converter.GetProperties(context, control.Font, Browsable))
                {
                    values[member.Name] = member.GetValue(control.Font);
                }
                values["Bold"] = true;
                // A font built from those values with Bold set is what the grid would set.
                Edit(editor, grid, "Font", context.Converter.CreateInstance(context, values), () => control.Font.Bold);
            });
        }

        [Fact]
        public void DropDowns_ShowLocalizedMixedTypesAndCulturesByName()
        {
            Open<MSColumnChartControl>((editor, control, grid) =>
            {
                // With the first series a line and the rest columns, the type shows as the mixed
                // "Line + Column".
                First(control).ChartType = SeriesChartType.Line;
                Grid context = At(grid, "ChartType");
                Assert.Equal("Line + Column", context.Converter.ConvertToString(context, context.Value));
                Set(grid, "DataLabelsFormat.Format", FormatEnum.Number);
                // Cultures are only offered once the format is a number.
                string[] cultures = Offered(grid, "DataLabelsFormat.Culture");
                // Cultures are offered sorted by their display names under the current culture.
                Assert.Equal(cultures.OrderBy(name => name, StringComparer.CurrentCulture), cultures);
                // The chosen culture becomes the data label culture and is undoable.
                Edit(editor, grid, "DataLabelsFormat.Culture", new CultureInfo("de-DE"), () => control.DataLabelCulture.Name);
            });
        }

        [Fact]
        public void XAxisLabels_ExpandToOneItemAPointAndSetTheLabels()
        {
            Open<MSColumnChartControl>((editor, control, grid) =>
            {
                Grid context = At(grid, "XAxisLabels");
                string[] labels = (string[])context.Value;
                // The whole array shows as "(Labels)".
                Assert.Equal("(Labels)", context.Converter.ConvertToString(context, labels));
                PropertyDescriptorCollection elements = context.Converter.GetProperties(context, labels, Browsable);
                // One item for each of the five points, numbered from 1.
                Assert.Equal(new[] { "[1]", "[2]", "[3]", "[4]", "[5]" }, elements.Cast<PropertyDescriptor>().Select(e => e.Name));
                // Item [2] is array index 1, so "Tue" becomes the second point's axis label.
                elements["[2]"].SetValue(labels, "Tue");
                // The array was changed in place, but before is read from the chart, so the edit
                // still sees a change.
                Edit(editor, grid, "XAxisLabels", labels, () => First(control).Points[1].AxisLabel);
                // An interval of 1 shows every label.
                Assert.Equal(1, control.chart1.ChartAreas[0].AxisX.Interval);
            });
        }

        [Fact]
        public void NumberFormats_GoWithScoreboardCellsThroughSpreadsheetXml()
        {
            Open<ScoreBoardControl>((editor, control, grid) =>
            {
                ScoreBoardGrid cells = control.dataGridView1;
                // A 1 by 2 table with only the first cell given a percentage format.
                Set(grid, "Columns", 2);
                Set(grid, "Rows", 1);
                cells.Rows[0].Cells[0].Selected = true;
                Set(grid, "CellFormat.Format", FormatEnum.Percentage);
                // The cells are written as spreadsheet XML and read back into a cell table.
                CellTable table = ScoreBoardClipboardFormatProcessing.GetCellTableFromXmlStream(ScoreBoardClipboardFormatProcessing.CreateXMLSpreadsheet(cells));
                // Pastes that table at row 0, column 1, so the copy lands in the second cell.
                ScoreBoardClipboardFormatProcessing.PasteCellTable(cells, 0, 1, DragDropEffects.Copy, table, true);
                // The number format went with the cell.
                Assert.Equal(cells.Rows[0].Cells[0].Style.Format, cells.Rows[0].Cells[1].Style.Format);
            });
        }

        [Fact]
        public void Percentages_AreReadInEveryPercentPatternOfTheCulture()
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            // A writable copy of the invariant culture, so its percent patterns can be changed.
            CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // In .NET, positive pattern 3 is "% n" and negative pattern 7 is "-% n".
            culture.NumberFormat.PercentPositivePattern = 3;
            culture.NumberFormat.PercentNegativePattern = 7;
            Thread.CurrentThread.CurrentCulture = culture;
            try
            {
                double value;
                Assert.True(Percentage.TryParse("% 12.5", out value));
                // Percentages are read as fractions: "% 12.5" gives 0.125, checked to 10 decimal
                // places.
                Assert.Equal(0.125, value, 10);
                Assert.True(Percentage.TryParse("-% 50", out value));
                Assert.Equal(-0.5, value, 10);
                // Text that is no number is rejected.
                Assert.False(Percentage.TryParse("abc", out value));
            }
            finally
            {
                // Puts back the thread's culture, even when an assert fails.
                Thread.CurrentThread.CurrentCulture = old;
            }
        }

        #endregion
    }
}
