using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Services;
using ELDENIA.Arena.Logic;
using ELDENIA.Arena.Start;

namespace Visualization.Tests
{
    /// <summary>
    /// Boots the program once, through the start's own boot, and runs test bodies on the thread that owns it (WinForms
    /// objects and the host stand-in's singletons stay with the thread that made them). Reports are answered OK and recorded.
    /// </summary>
    internal static class Booted
    {
        private static readonly BlockingCollection<Action> s_work = new BlockingCollection<Action>();
        private static ShellWindow s_shell;

        static Booted()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action work in s_work.GetConsumingEnumerable())
                {
                    work();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>Every report text, in order.</summary>
        public static List<string> Reports { get; } = new List<string>();

        /// <summary>The reports made while booting.</summary>
        public static string[] BootReports { get; private set; }

        /// <summary>The document root and the active editor right after booting.</summary>
        public static object BootRoot { get; private set; }

        public static object BootEditor { get; private set; }

        /// <summary>Opens the document that was open before a test's own (the boot's) again with its first dashboard, as after the boot.</summary>
        public static void OpenAgain(string previous)
        {
            CDataAccessServiceProvider data = CDataAccessServiceProvider.Instance;
            if (previous != null && File.Exists(previous) && data.OpenDocument(previous))
            {
                ELDENIA.Arena3D.Design.Dashboard first = ((BCVisualization)data.DocumentPort.DocumentRoot).Data.Dashboards.FirstOrDefault();
                if (first != null)
                {
                    EditorWindowsServiceProvider.Instance.OpenEditor(new BCDashboard(first));
                }
            }
        }

        public static void Run(Action<ShellWindow> test)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                s_work.Add(() =>
                {
                    try
                    {
                        if (s_shell == null)
                        {
                            CReports.TestAnswer = (caption, text, buttons) =>
                            {
                                Reports.Add(text);
                                return DialogResult.OK;
                            };
                            s_shell = Program.Boot();
                            BootReports = Reports.ToArray();
                            BootRoot = CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot;
                            BootEditor = EditorWindowsServiceProvider.Instance.ActiveEditorWindow;
                        }
                        test(s_shell);
                    }
                    catch (Exception ex)
                    {
                        error = ExceptionDispatchInfo.Capture(ex);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            if (error != null)
            {
                error.Throw();
            }
        }
    }
}
