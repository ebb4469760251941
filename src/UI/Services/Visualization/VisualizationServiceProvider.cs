/*
 * Context-menu commands and document upkeep for the visualization document, run as a package
 * service that is created on request and found through the service manager. The constructor caches
 * the state, data-access and Arena service singletons, and later calls use those references.
 * CleanUnusedResources gathers library graphic resources that are neither application resources
 * nor flagged as used. It drops any name a dashboard still references, asks the user to confirm,
 * and removes the rest. It then repaints the thumbnails window, marks the document dirty, posts a
 * modification state and clears the undo history. SetProjectFile queues a task on the application
 * server that updates the visualization's project file when the given document is the open one,
 * and a nested post rule refreshes undo/redo enablement.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.DataStore.Engine;
using ELDENIA.Arena.Logic;
using ELDENIA.Arena3D.Design;
using VisProps = ELDENIA.Arena3D.Design.Visualization;

namespace ELDENIA.Arena.UI.Services.Visualization
{
    /// <summary>
    /// VisualizationServiceProvider - service provider that handles the visualization context
    /// </summary>
    [ServiceProvider(ServiceStartup.OnRequest, new string[]{"ArenaServiceProvider"})]
    public class VisualizationServiceProvider : IPackageService
    {
        // Used only to post the DataAccess_ObjectModified state after unused graphic files are
        // removed.
        private CStateServiceProvider m_stateService;
        private CDataAccessServiceProvider DASP = null;
        private ArenaServiceProvider ASP = null;

        #region Public methods

        /// <summary>
        /// Class constructor
        /// </summary>
        public VisualizationServiceProvider()
        {
            // Each service is read once, here, so these fields keep the instances that were
            // current when this provider was built.
            m_stateService = CStateServiceProvider.Instance;
            DASP = CDataAccessServiceProvider.Instance;
            ASP = ArenaServiceProvider.Instance;
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public void Initialize()
        {
        }

        // Disposal does nothing; the fields only hold references obtained from the services'
        // Instance properties.
        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// Retrieves the singleton instance of the this service provider class.
        /// </summary>
        public static VisualizationServiceProvider Instance
        {
            // Looks the provider up in the service manager's registry by type instead of keeping a
            // static field, so it returns whatever object the manager created for this class.
            get { return (VisualizationServiceProvider)(CServiceManager.Instance.Services)[typeof(VisualizationServiceProvider)]; }
        }

        /// <summary>
        /// Root business class associated with the document business classes.
        /// </summary>
        protected BCVisualization Root
        {
            // The cast throws InvalidCastException if the open document's root is a different
            // business class.
            get { return (BCVisualization)DASP.DocumentPort.DocumentRoot; }
        }

        /// <summary>
        /// Checks if the whole project is in an editable state (e.g. not running simulation, etc.).
        /// </summary>
        /// <returns>True or false if the project is editable.</returns>
        public bool IsEditable()
        {
            // Both conditions must hold; because && short-circuits, Edgtr.Inst.Niedu is read only
            // once the simulation is stopped. The CleanResources menu item names this method in
            // its attribute.
            return (ASP.IsSimulationStopped() && Edgtr.Inst.Niedu);
        }

        // Registers a Properties context-menu item, ordered at 1000, for the listed type names;
        // the handler only brings the property tool window forward.
        [ContextMenuItemServiceProviderMethod("Properties", "&Properties", 1000, "Properties",
            "Displays object's properties", Shortcut.None,
            "ELDENIA.Arena3D.Design.Visualization",
            "ELDENIA.Arena3D.Design.Library",
            "ELDENIA.Arena3D.Design.ResourceFile",
            "ELDENIA.Arena.Logic.VDCDashboards",
            "ELDENIA.Arena3D.Design.Dashboard",
            "ELDENIA.Arena.Logic.VDCLayoutControl",
            "ELDENIA.Arena.Logic.VDCLayoutControl",
            "ELDENIA.Arena.Logic.VDCOptimizations",
            "ELDENIA.Arena.Logic.VDCMacros")]
        public void FocusPropertiesToolWindow(object sender, EventArgs e)
        {
            ((ToolWindow)PropertyToolWindow.Instance).ActivateTool(true);
        }

        // Registers the cleanup item for Library objects and names IsEditable as its condition
        // method.
        [ContextMenuItemServiceProviderMethod("CleanResources", "&Remove Unused Graphic Files", 100, null,
            "Deletes all unused graphic files from the project.", Shortcut.None,
            "service.VisualizationServiceProvider.IsEditable",
            null, null,
            "ELDENIA.Arena3D.Design.Library")]
        public void CleanUnusedResources(object sender, EventArgs e)
        {
            // Any exception below is reported through CReports.ReportError, and files removed
            // before the failure stay removed.
            try
            {
                BCVisualization visualizationBC = (BCVisualization)CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot;

                // With no graphic resources at all, nothing is shown, not even the "none found"
                // message.
                if (visualizationBC.Data.Library.GraphicResources.Count > 0)
                {
                    Dictionary<string, ResourceFile> allGraphicFileResources = new Dictionary<string, ResourceFile>();
                    foreach (ResourceFile resourceFile in visualizationBC.Data.Library.GraphicResources)
                    {
                        // Not an application resource AND not used means unused resource, so
                        // add it to the dictionary.
                        if (!resourceFile.IsApplicationResource && !resourceFile.IsUsed)
                        {
                            // Keys are lower-cased so dashboard matches ignore case; two unused
                            // resources whose names differ only in case make Add throw, and the
                            // outer catch then reports it and aborts the cleanup.
                            allGraphicFileResources.Add(resourceFile.Name.ToLower(), resourceFile);
                        }
                    }

                    // Each dashboard is wrapped in a new BCDashboard only to ask for the graphic
                    // file names it references.
                    foreach (Dashboard dashboard in visualizationBC.Data.Dashboards)
                    {
                        BCDashboard dashboardBC = new BCDashboard(dashboard);
                        string[] usedGraphicFiles = dashboardBC.GetUsedGraphicFiles();
                        // A null or empty name array means the dashboard references no graphics
                        // and is skipped.
                        if (usedGraphicFiles != null && usedGraphicFiles.Length > 0)
                        {
                            for (int i = 0; i < usedGraphicFiles.Length; i++)
                            {
                                string graphicName = usedGraphicFiles[i].ToLower();
                                if (allGraphicFileResources.ContainsKey(graphicName))
                                {
                                    // The entry is set to null rather than removed, which marks it
                                    // as referenced. For example, unused {"a.png","b.png"} and a
                                    // dashboard using "A.PNG" leave only b.png with a value.
                                    allGraphicFileResources[graphicName] = null;
                                }
                            }
                        }
                    }

                    List<ResourceFile> allUnusedFileResources = new List<ResourceFile>();
                    foreach (string key in allGraphicFileResources.Keys)
                    {
                        // Only entries still holding a resource, meaning no dashboard named them,
                        // go on to removal.
                        if (allGraphicFileResources[key] != null)
                        {
                            allUnusedFileResources.Add(allGraphicFileResources[key]);
                        }
                    }

                    if (allUnusedFileResources.Count > 0)
                    {
                        string message = CServiceManager.Instance.ApplicationResourceReader.GetString("", "VisualizationServiceProvider.UnusedFound");
                        // The resource text holds literal \r\n sequences, which are turned into
                        // real line breaks before the unused count is passed as the first format
                        // argument.
                        string msg = string.Format(message.Replace("\\r\\n", "\r\n"), allUnusedFileResources.Count);
                        string summary = "";
                        int counter = 1;
                        foreach (ResourceFile resourceFile in allUnusedFileResources)
                        {
                            // The counter is format argument {1} and the name is {0}, so the first
                            // line reads "\r\n1) logo.png".
                            summary += string.Format("\r\n{1}) {0}", resourceFile.Name, counter++);
                        }
                        // Nothing is removed unless the user answers Yes.
                        if (CReports.UniReport("Arena Visual Designer", msg, summary, ReportButtons.YesNo, ReportIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                        {
                            foreach (ResourceFile resourceFile in allUnusedFileResources)
                            {
                                // A file gets at most two tries: a plain Remove, then a retry with
                                // ResourceStream cleared. If both fail, its name is reported and
                                // the loop goes on to the next file.
                                bool removeFailed = false;

                                try
                                {
                                    resourceFile.Remove();
                                }
                                catch
                                {
                                    removeFailed = true;
                                }

                                if (removeFailed)
                                {
                                    try
                                    {
                                        resourceFile.ResourceStream = null;
                                        resourceFile.Remove();
                                    }
                                    catch
                                    {
                                        CReports.ReportInfo(string.Format(CServiceManager.Instance.ApplicationResourceReader.GetString("", "VisualizationServiceProvider.RemoveFailed"), resourceFile.Name));
                                    }
                                }
                            }

                            // need to repaint the thumbnails tool window or the recently removed graphics will still show in the list.
                            ToolWindowsServiceProvider tws = ToolWindowsServiceProvider.Instance;
                            // The control is found by the keys "ThumbnailsTW" and
                            // "teThumbnailsCtrl". If the lookup yields null, Invalidate throws
                            // after the files are gone but before the document is marked dirty,
                            // and the outer catch reports it.
                            System.Windows.Forms.Control ctrl = ((System.Windows.Forms.Control)tws.ToolWindows["ThumbnailsTW"]).Controls["teThumbnailsCtrl"];
                            ctrl.Invalidate();

                            // Mark the doc as dirty and provide it's business class
                            CDataAccessServiceProvider.Instance.DocumentPort.SetDocumentDirty();
                            // The library's business class is wrapped in a Modify state, so state
                            // listeners learn that the library changed.
                            BCBase libraryBC = CDataAccessServiceProvider.Instance.CreateBusinessClass(visualizationBC.Data.Library);
                            DataAccess_ObjectModified modifiedState = new DataAccess_ObjectModified(libraryBC, ModificationType.Modify);
                            m_stateService.SetState(modifiedState);

                            // Now clear the undo history and disable the undo button.
                            ApplicationServiceProvider.Instance.UpdateUndoEnableStatus(false);
                            // After removal, undo is disabled and the recorded action history is
                            // cleared, so no earlier action is offered for undo.
                            ApplicationServiceProvider.Instance.ClearActionHistory();
                        }
                    }
                    else
                    {
                        // Reached when resources exist but each one is an application resource,
                        // flagged used, or referenced by a dashboard.
                        CReports.ReportInfo(CServiceManager.Instance.ApplicationResourceReader.GetString("", "VisualizationServiceProvider.NoUnusedFound"));
                    }
                }
            }
            catch (Exception ex)
            {
                CReports.ReportError(ex);
            }
        }

        // The work is queued through AddTask, and both paths are passed as task arguments that the
        // lambda receives as a23 and doe.
        public void SetProjectFile(string a23Document, string doeDocument)
        {
                ApplicationServerServiceProvider ASSP = ApplicationServerServiceProvider.Instance;
                ASSP.AddTask<string, string>((a23, doe) => {
                    var root = ((BCObjectBase)CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot).Data;
                    // The task does nothing unless the open document's root data is a
                    // Visualization.
                    if (root is VisProps)
                    {
                        string fullPath = CDataAccessServiceProvider.Instance.DocumentPort.DocumentFullName;
                        // Acts only when a23 names the open document; the comparison ignores case.
                        if (string.Compare(a23, fullPath, true) == 0)
                        {
                            // A project in the model's own folder is stored as a bare file name,
                            // and one elsewhere as the given path. For example, folder\model.a23
                            // with folder\plan.doe stores "plan.doe". A blank doe gives an empty
                            // doeDir, so doe itself is stored.
                            string doeDir = string.IsNullOrWhiteSpace(doe) ? string.Empty : Path.GetDirectoryName(doe);
                            string a23Dir = Path.GetDirectoryName(fullPath);
                            string newProjFile = string.Empty;
                            if (string.Compare(doeDir, a23Dir, true) == 0)
                            {
                                newProjFile = Path.GetFileName(doe);
                            }
                            else
                            {
                                newProjFile = doe;
                            }
                            var visualization = (VisProps)root;
                            // When the stored value already matches (ignoring case), nothing is
                            // reset and the document stays clean; otherwise the Arena service is
                            // reset, the document marked dirty and the property window refreshed.
                            if (string.Compare(visualization.ProjectFile, newProjFile, true) != 0)
                            {
                                visualization.ProjectFile = newProjFile;
                                ArenaServiceProvider.Instance.Reset();
                                CStateServiceProvider.Instance.SetState(new DataAccess_Dirty(true));
                                PropertyToolWindow.Instance.RefreshContent();
                            }
                        }
                    }
                }, a23Document, doeDocument);
        }

        // Registered for the Application_PackageMode state with priority 13; Apply ignores
        // newState, only refreshes undo/redo enablement and returns Continue so state processing
        // proceeds.
        [StatePostRule("Application_PackageMode", 13)]
        private class PackageModeStatePostRule : StateRuleBase
        {
            public PackageModeStatePostRule(string packageId, int priority) : base(packageId, priority) { }
            public override RuleResult Apply(ref StateBase newState)
            {
                ApplicationServiceProvider.Instance.UpdateUndoRedoEnabledStates();
                return RuleResult.Continue;
            }
        }

        #endregion
    }
}
