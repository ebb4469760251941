/*
 * Represents the dashboards folder of a visualization in the document explorer. Its children are
 * one BCDashboard per dashboard in the related visualization. New dashboards come in two ways:
 * through the insert command, or by dropping copied dashboard data. GetTargetEffects decides
 * whether a drop is allowed, and TransferData then pastes the dropped item into the same
 * Dashboards collection that GetChildren reads and AddDashboard writes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.Arena3D.Design;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.Arena.Logic
{
    [ELDENIA.ADK.UI.Registration.BusinessClass("ELDENIA.Arena.Logic.VDCDashboards")]
    public class BCDashboards : BCExplorerBase, ELDENIA.ADK.UI.IDataTargetItem
    {
        public BCDashboards(VDCDashboards vdcDB)
            : this(new ELDENIA.ADK.UI.DataMemberInfo(vdcDB))
        {
        }

        public BCDashboards(ELDENIA.ADK.UI.DataMemberInfo data)
            : base(data)
        {
        }

        /// <summary>
        /// Unwraps the VDCDashboards given at construction; the dashboards collection lives on its
        /// related visualization, not on the wrapper itself.
        /// </summary>
        protected ELDENIA.Arena3D.Design.Visualization Data
        {
            get { return ((VDCDashboards)base.Data).RelatedDataObject; }
        }

        /// <summary>
        /// Builds new wrappers on every call, in collection order; an empty collection yields an
        /// empty array.
        /// </summary>
        public override BCExplorerBase[] GetChildren()
        {
            var result = new List<BCExplorerBase>();

            foreach (Dashboard db in Data.Dashboards)
            {
                result.Add(new BCDashboard(db));
            }

            return result.ToArray();
        }

        public override string ExplorerID
        {
            get { return "DocumentExplorerToolWindow"; }
        }

        /// <summary>
        /// Fixed priority used when ordering this node among its explorer siblings.
        /// </summary>
        public override int SortingPriority
        {
            get
            {
                return 50;
            }
        }

        public override string IconKey
        {
            get { return "Folder"; }
        }

		public override bool StartExpanded
        {
            get { return true; }
        }

        /// <summary>
        /// Only the dashboard class name is handled, and only while Edgtr.Inst.Niedu is true. Any
        /// other or empty DataClass returns false and leaves InsertedList untouched. On success the
        /// new wrapper is handed back through info.InsertedList so the caller can mark the document
        /// dirty and announce the insert.
        /// </summary>
        public override bool Insert(InsertInfo info)
        {
            if (!string.IsNullOrEmpty(info.DataClass))
            {
                BCDashboard newDashboard = null;

                switch (info.DataClass)
                {
                    case "ELDENIA.Arena3D.Design.Dashboard":
                        if (Edgtr.Inst.Niedu)
                        {
                            newDashboard = BCDashboards.AddDashboard(Data);
                        }
                        break;
                }

                if (newDashboard != null)
                {
                    info.InsertedList = new object[] {newDashboard};
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// All three conditions must hold: the document edit mode is Editable, the simulation is
        /// stopped, and Edgtr.Inst.Niedu is true.
        /// </summary>
        protected virtual bool IsEditable
        {
            get
            {
                return
                    GetEditMode(CDataAccessServiceProvider.Instance.DocumentPort.DocumentEditMode) == EditMode.Editable &&
                    ArenaServiceProvider.Instance.IsSimulationStopped() && Edgtr.Inst.Niedu;
            }
        }

        /// <summary>
        /// Called when a drop is performed. ObjectsToUpdate is set first, so the visualization is
        /// listed for update even when the data is not in the internal format. Only the first data
        /// item is used: it is rebuilt from its transfer string and then pasted into Dashboards.
        /// </summary>
        public void TransferData(TransferDataDTArgs tda)
        {
            System.Windows.Forms.IDataObject DataObj = tda.Data;
            // Set what needs to be updated
            tda.ObjectsToUpdate = new object[] { Data };

            // Check if the data is internal
            if (DataObj.GetDataPresent(DtoHelper.FormatName))
            {
                // Identify its type
                DataItem[] dataItems = DtoHelper.DataItemsFromDataObject(DataObj);
                if (dataItems != null && dataItems.Length > 0)
                {
                    // Try to insert it into the collection
                    Dashboard db = Data.Dashboards.RenderXferString(
                        (string)dataItems[0].Data, ELDENIA.DataStore.Engine.RenderType.XferString);
                    Data.Dashboards.Paste(db, ELDENIA.DataStore.Engine.RenderType.XferString);
                 }
            }
        }

        /// <summary>
        /// Identify the drop Target effect from DataObject.
        /// </summary>
        /// <param name="data">Data agregated in DataObject.</param>
        /// <returns>Effect of the drop action over this target.</returns>
        public System.Windows.Forms.DragDropEffects GetTargetEffects(System.Windows.Forms.IDataObject data)
        {
            // Starts at None, so any failed check forbids the drop: a foreign format, a
            // non-editable state, no items, or a first item that is not a Dashboard.
            System.Windows.Forms.DragDropEffects effect = System.Windows.Forms.DragDropEffects.None;

            if (data.GetDataPresent(DtoHelper.FormatName) && this.IsEditable)
            {
                DataItem[] dataItems = DtoHelper.DataItemsFromDataObject(data);
                if (dataItems != null && dataItems.Length > 0 &&
                   (dataItems[0].FullClassName == typeof(ELDENIA.Arena3D.Design.Dashboard).FullName))
                {
                    effect = effect | System.Windows.Forms.DragDropEffects.Copy;
                }
            }


            return effect;
        }
        /// <summary>
        /// Passes the fixed name "Dashboard 1" for every new dashboard and returns a wrapper around
        /// the added item to Insert.
        /// </summary>
        public static BCDashboard AddDashboard(ELDENIA.Arena3D.Design.Visualization data)
        {
            return new BCDashboard(data.Dashboards.Add("Dashboard 1"));
        }
    }
}
