/*
 * Offers an int property as a trackbar in the property grid's drop-down. The range comes from a
 * TrackbarEditorPropertiesAttribute on the property, or 0 to 100 without one. EditValue puts the
 * trackbar and a value label in a panel and shows it through IWindowsFormsEditorService, which
 * blocks until the drop-down closes. It then picks the result from the trackbar, the Escape flag
 * and the original value, and reports moves and the outcome to an edited object that implements
 * ITrackbarEditorFeedback. Read-only PGWBase instances get no editor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.Arena.UI.Visualization.Design
{
    /// <summary>
    /// The range of values a TrackbarEditor offers for the property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TrackbarEditorPropertiesAttribute : Attribute
    {
        public TrackbarEditorPropertiesAttribute(int minimum, int maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public int Minimum { get; private set; }

        public int Maximum { get; private set; }
    }

    /// <summary>
    /// Drop-down trackbar for an int property. An edited object that implements
    /// ITrackbarEditorFeedback gets a Preview for every move of the trackbar and, when the drop-down
    /// closes on a changed value, one Commit with the value from before the drag; Escape puts the
    /// value from before the drag back.
    /// </summary>
    public class TrackbarEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Only a PGWBase marked read-only loses the drop-down; any other instance, or none,
            // gets it.
            PGWBase instance = context != null ? context.Instance as PGWBase : null;
            if (instance != null && instance.IsReadOnly)
            {
                return UITypeEditorEditStyle.None;
            }
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService edSvc = provider != null ? provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService : null;
            // Without the editor service, a context or an int value, nothing is shown and the
            // value goes back as it came.
            if (edSvc == null || context == null || !(value is int))
            {
                return value;
            }

            int original = (int)value;
            // The context must carry a PropertyDescriptor here; a property without the attribute
            // gets the default range below.
            TrackbarEditorPropertiesAttribute range = context.PropertyDescriptor.Attributes[typeof(TrackbarEditorPropertiesAttribute)] as TrackbarEditorPropertiesAttribute;
            ITrackbarEditorFeedback feedback = context.Instance as ITrackbarEditorFeedback;
            bool cancelled = false;

            TrackBar trackBar = new TrackBar();
            trackBar.Minimum = range != null ? range.Minimum : 0;
            trackBar.Maximum = range != null ? range.Maximum : 100;
            // About twelve ticks across the range, never closer than one value apart. For example,
            // 0 to 100 gives a tick every 8 values, and 0 to 5 gives one every value.
            trackBar.TickFrequency = Math.Max(1, (trackBar.Maximum - trackBar.Minimum) / 12);
            // The value is clamped for display only, while original keeps the real value. With an
            // original of 150 and a maximum of 100, the trackbar shows 100, so closing by any way
            // but Escape returns 100 even without a move.
            trackBar.Value = Math.Max(trackBar.Minimum, Math.Min(trackBar.Maximum, original));
            trackBar.Dock = DockStyle.Top;

            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            label.Text = trackBar.Value.ToString(CultureInfo.CurrentCulture);

            trackBar.ValueChanged += delegate
            {
                label.Text = trackBar.Value.ToString(CultureInfo.CurrentCulture);
                if (feedback != null)
                {
                    // Each move, including keyboard steps, sends a Preview carrying the new value
                    // and the original.
                    feedback.TrackbarEditorValueChanged(context, trackBar.Value, original, TrackbarEditorFeedbackValueChangeType.Preview);
                }
            };
            trackBar.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape)
                {
                    // Return and Escape both close the drop-down; only Escape sets the flag, which
                    // is read once DropDownControl returns.
                    cancelled = e.KeyCode == Keys.Escape;
                    edSvc.CloseDropDown();
                }
            };

            using (Panel panel = new Panel())
            {
                // The width is fixed, and the height fits the trackbar and the label with a few
                // pixels to spare.
                panel.Size = new System.Drawing.Size(200, trackBar.PreferredSize.Height + label.PreferredHeight + 4);
                panel.Controls.Add(label);
                panel.Controls.Add(trackBar);
                // Blocks until the drop-down closes, whether by Return, Escape or a click
                // elsewhere.
                edSvc.DropDownControl(panel);
            }

            // Escape restores the original even after moves; any other close keeps the trackbar's
            // value.
            int result = cancelled ? original : trackBar.Value;
            if (result == original)
            {
                // When the result equals the original but the trackbar stands elsewhere (moved,
                // then Escape), a final Preview of the original undoes the earlier previews. No
                // Commit is sent.
                if (feedback != null && trackBar.Value != original)
                {
                    feedback.TrackbarEditorValueChanged(context, original, original, TrackbarEditorFeedbackValueChangeType.Preview);
                }
                return value;
            }
            if (feedback != null)
            {
                // The Commit passes the original as well, so the receiver can record the change
                // from the value before the drag.
                feedback.TrackbarEditorValueChanged(context, result, original, TrackbarEditorFeedbackValueChangeType.Commit);
            }
            // After a Commit the property already holds the result, so a grid that compares it with
            // the current value sets nothing more.
            return result;
        }
    }
}
