// The start: does the host's part and no more. It creates the host stand-in's shell, has it register the plug-in and
// registers the .a23 document type, opens the document named on the command line (a second argument is the
// document's model file) or creates a new one from the "Dashboard" template, and runs the shell.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Services;
using ELDENIA.Arena.UI.Visualization;

namespace ELDENIA.Arena.Start
{
    /// <summary>Starts the plug-in in the host stand-in.</summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.Run(Boot(args));
        }

        /// <summary>
        /// The host's part before its message loop: the shell with the plug-in registered and a document open
        /// (<paramref name="args"/>: [document.a23 [model file]]; without a document a new one from the "Dashboard" template).
        /// </summary>
        public static ShellWindow Boot(params string[] args)
        {
            ShellWindow shell = new ShellWindow();
            shell.RegisterPackage(typeof(VisualizationDocumentManagement).Assembly);
            CDataAccessServiceProvider data = CDataAccessServiceProvider.Instance;
            data.RegisterDocumentType("A23", new VisualizationDocumentManagement(), DocumentExtensionCategory.FileDocumentCategory, "Dashboard");
            // What the explorer nodes of the plug-in's document insert ("New ...", imports), and under which nodes.
            string document = "ELDENIA.Arena3D.Design.Visualization", design = "ELDENIA.Arena3D.Design.", logic = "ELDENIA.Arena.Logic.";
            data.RegisterInsertClass(design + "Dashboard", "New &Dashboard", document, logic + "VDCDashboards");
            data.RegisterInsertClass(design + "Optimization", "New &Optimization", document, logic + "VDCOptimizations");
            data.RegisterInsertClass(design + "ImportOpt", "&Import Optimization File...", document, logic + "VDCOptimizations");
            data.RegisterInsertClass(design + "Macro", "New &Macro", document, logic + "VDCMacros");
            data.RegisterInsertClass(design + "Pan", "New &Pan", document, logic + "VDCPans");
            data.RegisterInsertClass(design + "ImportPan", "Import Pa&n File...", document, logic + "VDCPans");
            if (args.Length > 0)
            {
                data.OpenDocument(args[0], true, args.Skip(1).Cast<object>().ToArray());
            }
            else
            {
                data.CreateDocument(Path.Combine(Path.GetTempPath(), "Visualization1.a23"), "Dashboard");
            }
            return shell;
        }
    }
}
