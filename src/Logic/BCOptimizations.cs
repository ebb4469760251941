/*
 * Explorer folder node for a visualization's optimizations, with extra bookkeeping through the
 * editor windows and state services. Insert either adds a blank "Optimization 1", or imports a
 * user-chosen .opt file named after the file without its extension. When a node in m_ewsp.bcList
 * already has that name, the user confirms, a DeleteDocumentOptNode state is set for the old ID,
 * and a new optimization is added. Drops paste a copy, register its business class with AddBcOpt,
 * and set a StateNodeOpt linking the source and copy IDs. m_strOptID is shared state: IsOptExist
 * writes it, and Insert's replace path reads it immediately afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.Arena3D.Design;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.Arena.Logic {
    [BusinessClassAttribute("ELDENIA.Arena.Logic.VDCOptimizations")]
    public class BCOptimizations : BCExplorerBase, IDataTargetItem {
        /// <summary>
        /// The three service singletons are fetched once in the constructor and reused by the
        /// methods below.
        /// </summary>
        private CDataAccessServiceProvider m_dasp;
        private CStateServiceProvider m_ssp;        
        private EditorWindowsServiceProvider m_ewsp;

		// copy OPT 
        private string m_strOptID;

        public BCOptimizations(VDCOptimizations vdcOpt)
            : this(new DataMemberInfo(vdcOpt)) {
        }

        public BCOptimizations(DataMemberInfo data)
            : base(data) {
            m_dasp = CDataAccessServiceProvider.Instance;
            m_ssp = CStateServiceProvider.Instance;
            m_ewsp = EditorWindowsServiceProvider.Instance;
            // Starts empty and only holds a meaningful ID after IsOptExist has returned true.
            m_strOptID = "";
        }

        protected ELDENIA.Arena3D.Design.Visualization Data {
            get {
                return ((VDCOptimizations)base.Data).RelatedDataObject;
            }
        }

        #region Implement BCExplorerBase
        public override BCExplorerBase[] GetChildren() {
            List<BCExplorerBase> children = new List<BCExplorerBase>();
            foreach (Optimization optimization in Data.Optimizations) {
                BCExplorerBase child = m_dasp.CreateBusinessClass(optimization) as BCExplorerBase;
                if (child != null)
                    children.Add(child);
            }
            return children.ToArray();
        }
        public override string ExplorerID {
            get {
                return "DocumentExplorerToolWindow";
            }
        }

        /// <summary>
        /// This folder supplies no context root.
        /// </summary>
        public override BCExplorerRootBase GetContextRoot() {
            return null;
        }

        public override int SortingPriority {
            get {
                return 50;
            }
        }

        public override string IconKey {
            get {
                return "Folder";
            }
        }

        public override bool StartExpanded {
            get {
                return true;
            }
        }

        public override bool Insert(InsertInfo info) {
            if (!String.IsNullOrEmpty(info.DataClass)) {
                BCObjectBase bc = null;
                switch (info.DataClass) {
                    case "ELDENIA.Arena3D.Design.Optimization":
                        // A blank optimization requires Edgtr.Inst.Niedu; the ImportOpt branch
                        // below performs no such check.
                        if (!Edgtr.Inst.Niedu)
                            break;
                        bc = AddOptimization(Data);
                        break;
                    case "ELDENIA.Arena3D.Design.ImportOpt":                        
                        // Select a .opt file and insert it as an optimization.
                        OpenFileDialog optDialog = new OpenFileDialog();                        
                        // Filter pairs are label|pattern, with .opt files listed first and all
                        // files second.
                        optDialog.Filter = "opt files (*.opt)|*.opt|All files (*.*)|*.*";
                        // Cancelling the dialog returns false at once, with nothing inserted.
                        if (optDialog.ShowDialog() != DialogResult.OK)
                            return false;
                        // SafeFileName has no path, and only the last dot is cut. For example,
                        // "plan.v2.opt" gives "plan.v2", and "plan" with no dot stays "plan".
                        int dotIndex = optDialog.SafeFileName.LastIndexOf('.');
                        string strName = dotIndex >= 0 ? optDialog.SafeFileName.Substring(0, dotIndex) : optDialog.SafeFileName;
                        // Insert the same ExpertName: replace or Add
                        if (IsOptExist(strName)) {
                            DialogResult dialogResult = MessageBox.Show("The file " + strName + " exists. Do you want to replace it?", 
                                                                        GeneralProperties.Instance.ProductName, 
                                                                        MessageBoxButtons.YesNo);
                            // Answering No breaks out with bc still null, so Insert returns false
                            // and nothing is deleted or added.
                            if (dialogResult != DialogResult.Yes)
                                break;

                            // Delete Current Experts
                            DeleteDocumentOptNode dlteState = new DeleteDocumentOptNode(m_strOptID);
                            // Removal of the existing optimization is requested through the state
                            // service before its replacement is added.
                            m_ssp.SetState(dlteState);

                            bc = AddOptimization(Data, strName);
                            // The full path chosen in the dialog is recorded on the new business
                            // class.
                            bc.strFileName = optDialog.FileName;                            
                            break;
                        }         
                        // No name clash: the optimization is added directly. This matches the
                        // replace path apart from the delete step.
                        bc = AddOptimization(Data, strName);
                        bc.strFileName = optDialog.FileName;                        
                        break;                        
                }                
                if (bc != null) {
                    info.InsertedList = new object[] { bc };
                    return true;
                }
            }
            return false;
        }

        // Copy Opt
        private BCExplorerBase FindCopyOpt(string ID) {
            // Searches the editor windows service's list for a node with the given ID; the first
            // match is returned.
            foreach (BCExplorerBase bc in m_ewsp.bcList)  {
                if (String.Equals(bc.ID, ID)) {
                    return bc;
                }
            }
            // If no ID matches, the business class of the dragged optimization itself is used.
            return m_dasp.CreateBusinessClass(m_dasp.DocumentPort.DocumentRoot.GetObjectByID(ID)) as BCExplorerBase;
        }

        /// <summary>
        /// Side effect: on a match, the node's ID is written to m_strOptID. When no name matches,
        /// m_strOptID is left as it was.
        /// </summary>
        private bool IsOptExist(string sName) {
            foreach (BCExplorerBase bc in m_ewsp.bcList) {
                if (String.Equals(bc.Name, sName)) {
                    m_strOptID = bc.ID;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same three-way rule as the macro folder: update edit mode, a stopped simulation, and
        /// Edgtr.Inst.Niedu.
        /// </summary>
        protected virtual bool IsEditable {
            get {
                return this.GetEditMode(CDataAccessServiceProvider.Instance.DocumentPort.DocumentEditMode) == EditMode.CAN_UPDATE
                       && (ELDENIA.Arena.UI.Services.Visualization.ArenaServiceProvider.Instance.IsSimulationStopped())
                       && Edgtr.Inst.Niedu;
            }
        }

        #endregion
        #region IDataTargetItem Members

        public void TransferData(TransferDataDTArgs tda) {
            IDataObject dataObject = tda.Data;           
            // Set before the format check, so it is assigned even when nothing is pasted.
            tda.ObjectsToUpdate = new object[] { Data };            
            if (dataObject.GetDataPresent(DtoHelper.FormatName)) {
                DataItem[] items = DtoHelper.DataItemsFromDataObject(dataObject);
                if (items != null && items.Length > 0) {                    
                    // Only the first item is used: its string Data is rendered into a new
                    // Optimization, which is then pasted into the collection.
                    Optimization optimizationCopy = Data.Optimizations.RenderXferString((string)items[0].Data, RenderType.Local);
                    Data.Optimizations.Paste(optimizationCopy, RenderType.Local);                                        
                    // The source node is looked up by the dragged item's DataID after the paste
                    // has completed.
                    BCExplorerBase bcCopied = FindCopyOpt(items[0].DataID);                    
                    BCExplorerBase bcNewOptimization = m_dasp.CreateBusinessClass(optimizationCopy) as BCExplorerBase;                    
                    // The copy's business class is registered with the editor windows service
                    // before the state is built from m_ewsp.bcList.
                    m_ewsp.AddBcOpt(bcNewOptimization);
                    StateNodeOpt state = new StateNodeOpt(bcCopied.ID, bcNewOptimization.ID, m_ewsp.bcList, false, false);
                    m_ssp.SetState(state);
                }
            }
        }

        /// <summary>
        /// Returns Copy only when the format is present, IsEditable holds, and the first item is an
        /// Optimization; otherwise it returns None.
        /// </summary>
        public DragDropEffects GetTargetEffects(IDataObject data) {
            DragDropEffects ret = DragDropEffects.None;
            if (data.GetDataPresent(DtoHelper.FormatName)) {
                if (IsEditable) {
                    DataItem[] items = DtoHelper.DataItemsFromDataObject(data);
                    if (items != null && items.Length > 0) {
                        if (items[0].FullClassName == typeof(Optimization).FullName) {
                            ret |= DragDropEffects.Copy;
                        }
                    }
                }
            }
            return ret;
        }
        #endregion
       
        /// <summary>
        /// The blank optimization always gets the name "Optimization 1".
        /// </summary>
        public static BCObjectBase AddOptimization(Arena3D.Design.Visualization data) {
            return (BCObjectBase)CDataAccessServiceProvider.Instance.CreateBusinessClass(data.Optimizations.Add("Optimization 1"));
        }


        /// <summary>
        /// Adds an optimization with the specified name.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="sName"></param>
        /// <returns></returns>
        public static BCObjectBase AddOptimization(Arena3D.Design.Visualization data, string sName) {
            // Named overload used by the import path, so the optimization takes the file's base
            // name. The cast throws if the result is not a BCObjectBase.
            return (BCObjectBase)CDataAccessServiceProvider.Instance.CreateBusinessClass(data.Optimizations.Add(sName));
        }
    }
}
