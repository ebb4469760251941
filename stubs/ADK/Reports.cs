// Stand-in for the host framework's message reporting (ELDENIA.ADK.UI.CReports) and progress label (CProgress).
// Reports show a MessageBox; a test, and only a test, may set CReports.TestAnswer to answer them instead.
using System;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI
{
    /// <summary>Buttons of a host report.</summary>
    public enum ReportButtons
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel
    }

    /// <summary>Icon of a host report.</summary>
    public enum ReportIcon
    {
        None,
        Information,
        Question,
        Warning,
        Error
    }

    /// <summary>The host's error, information and question boxes.</summary>
    public static class CReports
    {
        /// <summary>
        /// When set (by a test only), answers every report instead of a MessageBox: (caption, text, buttons) → answer.
        /// </summary>
        public static Func<string, string, MessageBoxButtons, DialogResult> TestAnswer { get; set; }

        public static void ReportError(Exception ex)
        {
            Show("Error", ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ReportError(object sender, Exception ex)
        {
            ReportError(ex);
        }

        public static void ReportInfo(string text)
        {
            Show(GeneralProperties.Instance.ProductName, text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult ReportInfo(string text, MessageBoxButtons buttons)
        {
            return Show(GeneralProperties.Instance.ProductName, text, buttons, MessageBoxIcon.Information);
        }

        public static DialogResult ReportInfo(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(GeneralProperties.Instance.ProductName, text, buttons, icon);
        }

        /// <summary>A report with a caption and details appended below the text.</summary>
        public static DialogResult UniReport(string caption, string text, string details, ReportButtons buttons, ReportIcon icon)
        {
            string message = string.IsNullOrEmpty(details) ? text : text + Environment.NewLine + details;
            return Show(caption, message, (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), buttons.ToString()), ToMessageBoxIcon(icon));
        }

        private static MessageBoxIcon ToMessageBoxIcon(ReportIcon icon)
        {
            switch (icon)
            {
                case ReportIcon.Information:
                    return MessageBoxIcon.Information;
                case ReportIcon.Question:
                    return MessageBoxIcon.Question;
                case ReportIcon.Warning:
                    return MessageBoxIcon.Warning;
                case ReportIcon.Error:
                    return MessageBoxIcon.Error;
                default:
                    return MessageBoxIcon.None;
            }
        }

        private static DialogResult Show(string caption, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (TestAnswer != null)
            {
                return TestAnswer(caption, text, buttons);
            }
            return MessageBox.Show(CServiceManager.Instance.Parent, text, caption, buttons, icon);
        }
    }

    /// <summary>The host's progress label, shown in the status bar while work runs.</summary>
    public class CProgress
    {
        private CProgress()
        {
        }

        /// <summary>Shows the label until <see cref="End"/>.</summary>
        public static void ShowLabel(string text)
        {
            StatusBarServiceProvider.Instance.BeginBusyStatus(text);
        }

        /// <summary>Shows the label while <paramref name="work"/> runs on the calling (UI) thread.</summary>
        public static void ShowLabel(string text, Action<CProgress> work)
        {
            ShowLabel(text);
            try
            {
                work(new CProgress());
            }
            finally
            {
                End();
            }
        }

        public static void End()
        {
            StatusBarServiceProvider.Instance.EndBusyStatus();
        }
    }
}
