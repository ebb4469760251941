/*
 * Explorer folder node for a visualization's macros, reached through a VDCMacros wrapper. Its
 * children are the business classes the data access service creates for each Macro. Insert adds a
 * new macro named "Macro 1". Drag and drop copies a dragged macro into the collection:
 * GetTargetEffects decides whether a drop is offered, and TransferData then performs it. Inserting
 * requires Edgtr.Inst.Niedu to be true. Offering a drop also requires update rights and a stopped
 * simulation, through IsEditable.
 */
using System;
using System.Collections.Generic;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.DataStore.Engine;
using ELDENIA.Arena3D.Design;
using ELDENIA.ADK.UI.States;
using System.Windows.Forms;

namespace ELDENIA.Arena.Logic
{
    [BusinessClassAttribute("ELDENIA.Arena.Logic.VDCMacros")]
    public class BCMacros:BCExplorerBase , IDataTargetItem 
    {
        private CDataAccessServiceProvider m_dasp;
        public BCMacros(VDCMacros vdcMacros)
            : this(new DataMemberInfo(vdcMacros)) {
        }

        public BCMacros(DataMemberInfo data)
            : base(data) {
            m_dasp = CDataAccessServiceProvider.Instance;
        }

        /// <summary>
        /// Exposes the wrapped Visualization rather than the VDCMacros wrapper itself.
        /// </summary>
        protected ELDENIA.Arena3D.Design.Visualization Data {
            get {
                return ((VDCMacros)base.Data).RelatedDataObject;
            }
        }

        #region Implement BCExplorerBase
        public override BCExplorerBase[] GetChildren() {
            List<BCExplorerBase> children = new List<BCExplorerBase>();
            foreach (Macro macro in Data.Macros) {
                // Results of CreateBusinessClass that are not BCExplorerBase are dropped by the
                // as-cast, so the array can hold fewer entries than Data.Macros.
                BCExplorerBase child = ELDENIA.ADK.UI.Services.CDataAccessServiceProvider.Instance.CreateBusinessClass(macro) as BCExplorerBase;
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

        /// <summary>
        /// Only the Macro class string is handled. An empty DataClass, any other class, or
        /// Edgtr.Inst.Niedu being false leaves bc null and returns false. On success, InsertedList
        /// holds the single new business class.
        /// </summary>
        public override bool Insert(InsertInfo info) {
            if (!String.IsNullOrEmpty(info.DataClass)) {
                BCBase bc = null;
                switch (info.DataClass) {
                    case "ELDENIA.Arena3D.Design.Macro":
                        if (!Edgtr.Inst.Niedu)
                            break;
                        bc = AddMacro(Data);
                        break;
                }
                if (bc != null) {
                    info.InsertedList = new object[] { bc };
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// All three conditions must hold: the document edit mode maps to CAN_UPDATE, the
        /// simulation is stopped, and Edgtr.Inst.Niedu is true.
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

        public void TransferData(TransferDataDTArgs tda)
        {
            IDataObject dataObject = tda.Data;
            // ObjectsToUpdate is set to the visualization before the format check, so it is set
            // even when nothing is pasted.
            tda.ObjectsToUpdate = new object[] { Data };
            if (dataObject.GetDataPresent(DtoHelper.FormatName))
            {
                DataItem[] items = DtoHelper.DataItemsFromDataObject(dataObject);
                if (items != null && items.Length > 0)
                {                    
                    // A dropped macro is pasted into the visualization's Macros collection, and
                    // only the first item is used.
                    Macro macroCopy = Data.Macros.RenderXferString((string)items[0].Data, RenderType.Local);
                    Data.Macros.Paste(macroCopy, RenderType.Local);                    
                }
            }
        }

        /// <summary>
        /// Returns Copy only when the DtoHelper format is present, IsEditable holds, and the first
        /// item's FullClassName equals Macro's; otherwise it returns None. Items after the first
        /// are not inspected.
        /// </summary>
        public DragDropEffects GetTargetEffects(IDataObject data)
        {
            DragDropEffects ret = DragDropEffects.None;
            if (data.GetDataPresent(DtoHelper.FormatName))
            {
                if (IsEditable)
                {
                    DataItem[] items = DtoHelper.DataItemsFromDataObject(data);
                    if (items != null && items.Length > 0)
                    {
                        // The only drag type accepted here is Macro, as a copy.
                        if (items[0].FullClassName == typeof(Macro).FullName)
                        {
                            ret |= DragDropEffects.Copy;
                        }
                    }
                }
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// The new macro always gets the name "Macro 1". The cast throws if the created business
        /// class is not a BCObjectBase.
        /// </summary>
        public static BCObjectBase AddMacro(Arena3D.Design.Visualization data)
        {
            return (BCObjectBase)CDataAccessServiceProvider.Instance.CreateBusinessClass(data.Macros.Add("Macro 1"));
        }

    }
}
