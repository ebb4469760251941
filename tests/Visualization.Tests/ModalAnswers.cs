using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace Visualization.Tests
{
    /// <summary>
    /// Answers, as a user would, the modal dialogs and message boxes that the program shows itself (it calls ShowDialog or
    /// MessageBox.Show directly): while an action runs, a timer hands every open modal form to the test's answer, which
    /// may work the form's own controls and gives the button pressed (None: its own click closed the form). A form still
    /// open after a few seconds is cancelled, so that no test can hang; a failing answer cancels the form and is thrown
    /// after the action.
    /// </summary>
    internal static class ModalAnswers
    {
        public static void Run(Func<Form, DialogResult> answer, Action act)
        {
            // Mono's file dialog opens in the folder it was last closed in and makes thumbnails of the pictures there on a
            // thread that closing the dialog can deadlock or crash: the tests' dialogs open in the tests' folder, which has none.
            Type config = typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig");
            if (config != null)
            {
                config.GetMethod("SetValue").Invoke(null, new object[] { "FileDialog", "LastFolder", AppDomain.CurrentDomain.BaseDirectory });
            }
            Exception failure = null;
            int ticks = 0;
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += (sender, e) =>
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                    {
                        try
                        {
                            DialogResult result = ++ticks > 100 ? DialogResult.Cancel : answer(dialog);
                            if (result != DialogResult.None)
                            {
                                dialog.DialogResult = result;
                            }
                        }
                        catch (Exception ex)
                        {
                            failure = failure ?? ex;
                            dialog.DialogResult = DialogResult.Cancel;
                        }
                    }
                };
                timer.Start();
                act();
            }
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        /// <summary>If <paramref name="dialog"/> is a file dialog, types <paramref name="file"/> into it and presses Open.</summary>
        public static bool OpenFile(Form dialog, string file)
        {
            List<Control> controls = Descendants(dialog).ToList();
            Button open = controls.OfType<Button>().FirstOrDefault(b => b.Text == "Open");
            if (open != null)
            {
                controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                open.PerformClick();
            }
            return open != null;
        }

        public static IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }
    }
}
