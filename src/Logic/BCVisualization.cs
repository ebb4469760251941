/*
 * Wraps a loaded visualization document as the root business class of the document explorer. It
 * builds the explorer's child nodes, saves the document and keeps a running Arena model's
 * visualization file name in step with it. It adds optimizations, macros, dashboards and pans,
 * including ones imported from files the user picks, and accepts dashboards dropped onto the root.
 * It also reports design and runtime validation items for playback use. The file's resolved
 * project path is the key for finding the matching Arena model, and `Save` and `ArenaModel` both
 * depend on it.
 */
namespace ELDENIA.Arena.Logic
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.IO;
    using ELDENIA.ADK.UI;
    using ELDENIA.ADK.UI.Navigation;
    using ELDENIA.ADK.UI.Logging;
    using ELDENIA.ADK.UI.BusinessClasses;
    using ELDENIA.ADK.UI.Services;
    using ELDENIA.ADK.UI.States;
    using ELDENIA.Arena.Utility.Helper;
    using ELDENIA.Arena.UI.Visualization;
    using ELDENIA.DataStore.Engine;
    using ELDENIA.Arena.SimanDataProvider;
    using ELDENIA.Arena3D.Design;
    using ELDENIA.Arena.UI.Services.Layout;
    using ELDENIA.Arena.UI.Services.Visualization;
    using ELDENIA.ADK.UI.Automation;
    using Visualization = ELDENIA.Arena3D.Design.Visualization;

    /// <summary>
    /// Implementation of the Visualization BC.
    /// </summary>
    public class BCVisualization : BCRootBase, IDataTargetItem, IProjectValidation
    {
        /// <summary>
        /// Get the user option ID in order to remove the file.
        /// </summary>
        private string m_strOptID = null;

        /// <summary>
        /// Loads a visualization document and returns a BC for it.
        /// </summary>
        public static BCVisualization LoadDocument(string path, bool writeAccess)
        {
            // The writeAccess flag is passed straight to the design layer, and the new BC wraps
            // whatever object it returns.
            Visualization visualization = Visualization.LoadDocument(path, writeAccess);
            return new BCVisualization(visualization);
        }

        /// <summary>
        /// Creates an "empty" visualization and returns a BC for it.
        /// </summary>
        public static BCVisualization CreateDocument(string template)
        {
            // The creation build number is stamped here, and `Save` later stamps the modified
            // build number, so a document carries both values.
            BCVisualization bcVisualization = new BCVisualization(Visualization.CreateDocument());
            bcVisualization.Data.AppBuildNumberCreated = ADKSetup.ProductInfo.BuildVersion;

            // Only the exact, case-sensitive template "Dashboard" adds a dashboard. A null or any
            // other template gives a document with no dashboards and so no Dashboards node.
            if (template == "Dashboard")
            {
                BCDashboard bcd = BCDashboards.AddDashboard(bcVisualization.Data);

                // add a task so that the new dashboard is opened after the document (and explorer)
                // is fully loaded (and not before it gets loaded)
                // this ensures, that the left pane window (explorer) is loaded and shows the new (empty) dashboard editor node
                ApplicationServerServiceProvider.Instance.AddTask<BCDashboard>(
                    delegate() { return (CStateServiceProvider.Instance.GetState(typeof(DataAccess_DocumentOpened)) as StateBoolean).Value; },
                    delegate(BCDashboard bcDashboard) { EditorWindowsServiceProvider.Instance.OpenEditor(bcDashboard); return; },
                    bcd);
            }

            return bcVisualization;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BCVisualization(Visualization obj)
            : this(new DataMemberInfo(obj))
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BCVisualization(DataMemberInfo data)
            : base(data)
        {
        }

        /// <summary>
        /// Returns the name of our underlying visualization object.
        /// </summary>
        public override string Name
        {
            get
            {
                // Once the underlying object is disposed, this returns null rather than reading
                // `Data.Name`.
                if (Data.IsDisposed)
                    return null;
                else
                    return Data.Name;
            }
        }

        /// <summary>
        /// Returns a list of child business classes.
        /// </summary>
        public override BCExplorerBase[] GetChildren()
        {
            // The Library node is always first. Each group node is added only when its collection
            // is non-empty, in the order dashboards, optimizations, macros, pans. For example, a
            // document with two macros and nothing else gives [Library, Macros].
            List<BCExplorerBase> bcList = new List<BCExplorerBase>();

            bcList.Add(new BCLibrary(this.Data.Library));

            if (this.Data.Dashboards.Count > 0)
            {
                VDCDashboards vDCDashboards = new VDCDashboards(this.Data);
                bcList.Add(new BCDashboards(vDCDashboards));
            }
            if (this.Data.Optimizations.Count > 0)
            {
                VDCOptimizations vDCOptimizations = new VDCOptimizations(this.Data);
                bcList.Add(new BCOptimizations(vDCOptimizations));
            }
            if (this.Data.Macros.Count > 0)
            {
                VDCMacros vDCMacros = new VDCMacros(this.Data);
                bcList.Add(new BCMacros(vDCMacros));
            }
            if (this.Data.Pans.Count > 0)
            {
                VDCPans vDCPans = new VDCPans(this.Data);
                bcList.Add(new BCPans(vDCPans));
            }

            return bcList.ToArray() ;
        }

        /// <summary>
        /// Return the ID of the explorer for our children.
        /// </summary>
        public override string ExplorerID
        {
            // `GetNavigationInfo` uses the same ID as its second segment, so validation items
            // point into this explorer. Change both together.
            get { return "DocumentExplorerToolWindow"; }
        }

        /// <summary>
        /// Save the document to the specified path.
        /// </summary>
        public override void Save(string documentPath)
        {
            // The modified build number is set before `Data.Save` so that the written file
            // contains it.
            Data.AppBuildNumberModified = ADKSetup.ProductInfo.BuildVersion;
            Data.Save(documentPath);
            // The model link is touched only when a project file is set and Arena is running. The
            // model's file name is written only when it differs from `Data.Path`, which is read
            // after the save.
            if (!string.IsNullOrEmpty(Data.ProjectFile) && ArenaObject.IsArenaApplicationRunning)
            {
                IModel model = this.ArenaModel;
                if (model != null)
                {
                    if (model.VisualizationFileName != Data.Path)
                    {
                        model.VisualizationFileName = Data.Path;
                    }
                }
            }
        }

        /// <summary>
        /// Return the format of the icon.
        /// </summary>
        public override IconDisplayFormat IconFormat
        {
            get
            {
                return IconDisplayFormat.OpenIcon;
            }
        }

        /// <summary>
        /// Return a key for the icon.
        /// </summary>
        public override string IconKey
        {
            get
            {
                return "project";
            }
        }

        public Visualization Data
        {
            get
            {
                // Returns null if the base data is not a `Visualization`.
                return base.Data as Visualization;
            }
        }
        #region IProjectValidation Members

        public string ArenaProjectFilePath
        {
            get
            {
                // A relative `ProjectFile` is resolved against the folder of the visualization
                // file. For example, `Data.Path` C:\work\vis\a.a23 with ProjectFile
                // ..\models\m.doe gives C:\work\models\m.doe. A rooted path is returned unchanged.
                string relativePath = this.Data.ProjectFile;
                string absolutePath = relativePath;
                if (!Path.IsPathRooted(relativePath))
                {
                    string basePath = Path.GetDirectoryName(this.Data.Path);
                    absolutePath = Path.GetFullPath(Path.Combine(basePath, relativePath));
                }
                return absolutePath;
            }
        }

        public IModel ArenaModel
        {
            get
            {
                // Returns the first open model whose `FullName` equals the resolved project path,
                // ignoring case. It returns null when Arena is not running or no model matches.
                if (ArenaObject.IsArenaApplicationRunning)
                {
                    string name = this.ArenaProjectFilePath;
                    foreach (IModel model in ArenaObject.Instance.Models)
                    {
                        if (string.Compare(model.FullName, name, true) == 0)
                        {
                            return model;
                        }
                    }
                }
                return null;
            }
        }

        protected virtual bool IsEditable
        {
            get
            {
                // Editing needs all three conditions: the document port's edit mode maps to Edit,
                // the simulation is stopped, and `Edgtr.Inst.Niedu` is true. `GetTargetEffects`
                // relies on this to allow drops.
                var editMode = this.GetEditMode(CDataAccessServiceProvider.Instance.DocumentPort.DocumentEditMode);
                return editMode == EditMode.Edit && ArenaServiceProvider.Instance.IsSimulationStopped() && Edgtr.Inst.Niedu;
            }
        }

        #endregion

        #region IInsertable Members

        public override bool Insert(InsertInfo info)
        {
            // An empty or null `DataClass` skips the switch and returns false. An unknown class
            // falls to the default case and also returns false.
            if (!string.IsNullOrEmpty(info.DataClass))
            {
                BCObjectBase objBase = null;
                switch (info.DataClass)
                {
                    case "ELDENIA.Arena3D.Design.Optimization":
                        // Each of the four plain adds happens only while `Edgtr.Inst.Niedu` is
                        // true. Otherwise objBase stays null and `Insert` returns false.
                        if (Edgtr.Inst.Niedu)
                        {
                            objBase = BCOptimizations.AddOptimization(Data);
                        }
                        break;
                    case "ELDENIA.Arena3D.Design.Macro":
                        if (Edgtr.Inst.Niedu)
                        {
                            objBase = BCMacros.AddMacro(Data);
                        }
                        break;
                    case "ELDENIA.Arena3D.Design.Dashboard":
                        if (Edgtr.Inst.Niedu)
                        {
                            objBase = BCDashboards.AddDashboard(Data);
                        }
                        break;
                    case "ELDENIA.Arena3D.Design.Pan":
                        if (Edgtr.Inst.Niedu)
                        {
                            objBase = BCPans.AddPan(Data);
                        }
                        break;
                    case "ELDENIA.Arena3D.Design.ImportOpt":
                        OpenFileDialog openOptDlg = new OpenFileDialog();
                        openOptDlg.Filter = "opt files (*.opt)|*.opt|All files (*.*)|*.*";
                        // Cancelling the file dialog returns false at once, without reaching the
                        // shared result check below.
                        if (DialogResult.OK == openOptDlg.ShowDialog())
                        {
                            // The text before the last dot of the file name becomes the
                            // optimization name, so "plan.v2.opt" gives "plan.v2"; a name with no
                            // dot is kept whole.
                            string strOptName = Path.GetFileNameWithoutExtension(openOptDlg.SafeFileName);

                            // `IsOptExist` must run before the delete state is built, because it
                            // stores the matching node's ID in `m_strOptID`. Answering No leaves
                            // objBase null, so `Insert` returns false.
                            if (IsOptExist(strOptName))
                            {
                                DialogResult dlgResult = MessageBox.Show("The file " + strOptName + " exists. Do you want to replace it?",
                                    GeneralProperties.Instance.ProductName, MessageBoxButtons.YesNo);

                                if (dlgResult == DialogResult.Yes)
                                {
                                    // The existing node is deleted through a state change, and
                                    // only then is a new optimization of the same name added.
                                    DeleteDocumentOptNode deleteState = new DeleteDocumentOptNode(m_strOptID);
                                    CStateServiceProvider.Instance.SetState(deleteState);
                                    objBase = BCOptimizations.AddOptimization(Data, strOptName);
                                    // The name comes from `SafeFileName`, but `strFileName` keeps
                                    // the full path that was chosen.
                                    objBase.strFileName = openOptDlg.FileName;
                                }
                            }
                            else
                            {
                                objBase = BCOptimizations.AddOptimization(Data, strOptName);
                                objBase.strFileName = openOptDlg.FileName;
                            }
                        }
                        else
                            return false;
                        break;
                    case "ELDENIA.Arena3D.Design.ImportPan":
                        OpenFileDialog openPanDlg = new OpenFileDialog();
                        openPanDlg.Filter = "Process Analyzer files (*.pan)|*.pan|All files (*.*)|*.*";
                        if (DialogResult.OK == openPanDlg.ShowDialog())
                        {
                            // The text before the last dot of the file name becomes the analyzer
                            // set name. The same rule applies as for optimization files.
                            string panName = Path.GetFileNameWithoutExtension(openPanDlg.SafeFileName);

                            // Only a pan of that name makes the question: Yes replaces it, No adds nothing.
                            Pan oldPan = Data.Pans.FirstOrDefault(pan => string.Equals(pan.Name, panName, System.StringComparison.OrdinalIgnoreCase));
                            if (oldPan != null && MessageBox.Show("The file " + panName + " exists. Do you want to replace it?",
                                GeneralProperties.Instance.ProductName, MessageBoxButtons.YesNo) != DialogResult.Yes)
                                break;
                            // The old pan is removed before the new one is added, so only one pan
                            // carries that name afterwards.
                            if (oldPan != null)
                                oldPan.Remove();
                            objBase = BCPans.AddPan(Data, panName);
                            objBase.strFileName = openPanDlg.FileName;
                        }
                        else
                            return false;
                        break;
                    default  :
                        break ;
                }
                if (objBase != null)
                {
                    // On success the inserted list holds exactly the one new object.
                    info.InsertedList = new object[] { objBase };
                    return true;
                }
            }
            return false;
        }

        private bool IsOptExist(string sName)
        {
            // Every BC in the editor service's `bcList` is checked, not only optimizations, and
            // the name match is exact and case-sensitive. `m_strOptID` changes only on a match and
            // otherwise keeps its previous value.
            foreach (BCExplorerBase bc in EditorWindowsServiceProvider.Instance.bcList)
            {
                if (string.Equals(bc.Name, sName))
                {
                    m_strOptID = bc.ID;
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region IDataTarget Members

        public void TransferData(TransferDataDTArgs tda)
        {
            // `ObjectsToUpdate` is set before the format check, so the document is reported as
            // modified even when nothing is pasted.
            IDataObject dataObject = tda.Data;

            // Report that this object was modified so that it will be marked as dirty
            tda.ObjectsToUpdate = new object[] { this.Data };

            // make sure the d&d operation is about dashboards
            if (dataObject.GetDataPresent(DtoHelper.FormatName))
            {
                DataItem[] items = DtoHelper.DataItemsFromDataObject(dataObject);
                if (items != null)
                {
                    // Only the first item is used. Its data is cast to a transfer string, rendered
                    // as a dashboard layout and pasted into the dashboards collection. Any further
                    // items are ignored.
                    if (items.Length > 0)
                    {
                        Dashboard dash = this.Data.Dashboards.RenderXferString((string)items[0].Data, RenderType.RenderLayout);
                        this.Data.Dashboards.Paste(dash, DataStore.Engine.RenderType.RenderLayout);
                    }
                }
            }
        }

        public DragDropEffects GetTargetEffects(IDataObject data)
        {
            // The result is Copy only when the data has the DTO format, the document is editable,
            // and the first item's class is exactly `Dashboard`. In every other case it stays
            // None.
            DragDropEffects result = DragDropEffects.None;
            if (data.GetDataPresent(DtoHelper.FormatName) && IsEditable)
            {
                DataItem[] items = DtoHelper.DataItemsFromDataObject(data);
                if (items != null && items.Length > 0)
                {
                    if (items[0].FullClassName == typeof(Dashboard).FullName)
                    {
                        result |= DragDropEffects.Copy ;
                    }
                }
            }
            return result;
        }

        #endregion
        #region IProjectValidation Members

        /// <summary>
        /// Gets the navigation info.
        /// </summary>
        /// <returns>
        /// The navigation info.
        /// </returns>
        private NavigationInfo GetNavigationInfo()
        {
            // The path leads to the tool windows service, then to the document explorer node whose
            // property ID is this visualization's ID, so a task list item can navigate to this
            // root.
            return new NavigationInfo(new[]
                                              {
                                                  new NavigationSegment(ToolWindowsServiceProvider.Instance.ID),
                                                  new NavigationSegment("DocumentExplorerToolWindow", new [] { 
                                                      new NavigationAttribute(NavigationAttributeType.PropertyID, Data.ID) } )
                                              });
        }

        public bool ValidateDesign(ProjectValidationScope scope, ref List<TaskListItemBase> items)
        {
            // Design validation never fails. It only adds a warning naming the playback file when
            // `Playback` is set.
            if (this.Data.Playback)
            {
                items.Add(ValidationHelper.CreateWarning(GetNavigationInfo(), "W_VISUALIZATION_PLAYBACK_FILE_USE_1", this.Data.PlaybackFile));
            }
            return true;
        }

        /// <summary>
        /// Validates runtime errors/warnings.
        /// </summary>
        public bool ValidateRuntime(ref List<TaskListItemBase> items)
        {
            // A missing engine adds an error and returns false. A playback interpreter engine adds
            // only a warning and leaves the result true.
            bool result = true;
            if (ArenaServiceProvider.Instance.Engine == null)
            {
                items.Add(ValidationHelper.CreateError(GetNavigationInfo(), "E_VISUALIZATION_SIMULATION_ENGINE_UNINITIALIZED_0"));
                result = false;
            }
            else if (ArenaServiceProvider.Instance.Engine is SimanPBFInterpreter)
            {
                items.Add(ValidationHelper.CreateWarning(GetNavigationInfo(), "W_VISUALIZATION_PLAYBACK_FILE_USE_1", this.Data.PlaybackFile));
            }
            return result;
        }
        #endregion
    }
}
