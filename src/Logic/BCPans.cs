/*
 * Represents the folder of pans under a visualization in the document explorer and creates new
 * pans in it. GetChildren wraps each Pan of the visualization in a BCPan. Insert turns an
 * InsertInfo data class into either a blank pan or one imported from a .pan file the user picks,
 * and reports the result through InsertedList. Both insert paths add pans through the static
 * AddPan overloads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using ELDENIA.Arena3D.Design;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.Arena.UI.Services.Visualization;
using Edgtr = ELDENIA.DataStore.Common.Edgtr;

namespace ELDENIA.Arena.Logic
{
    [BusinessClass("ELDENIA.Arena.Logic.VDCPans")]
    public class BCPans : BCExplorerBase
    {
        public BCPans(VDCPans vdcPans)
            : this(new DataMemberInfo(vdcPans)) { }

        public BCPans(DataMemberInfo data)
            : base(data) { }

        protected Visualization Data { get { return ((VDCPans)base.Data).RelatedDataObject; } }
        public override BCExplorerBase[] GetChildren()
        {
            var ret = new List<BCExplorerBase>();
            // Children follow the order of Data.Pans, with one BCPan per pan.
            foreach (Pan pan in Data.Pans)
            {
                ret.Add(new BCPan(pan));
            }
            return ret.ToArray();
        }

        public override string ExplorerID
        {
            get { return "DocumentExplorerToolWindow"; }
        }
        public override int SortingPriority
        {
            get { return 50; }
        }
        public override string IconKey
        {
            get { return "Folder"; }
        }
        public override bool StartExpanded
        {
            get { return true; }
        }

        public override bool Insert(InsertInfo info)
        {
            // A null or empty data class, or any class other than the two handled below, leaves
            // newPan null and returns false.
            if (!string.IsNullOrEmpty(info.DataClass))
            {
                BCPan newPan = null;
                switch (info.DataClass)
                {
                    case "ELDENIA.Arena3D.Design.Pan":
                        // A blank pan is added only when Edgtr.Inst.Niedu is true; otherwise
                        // newPan stays null and Insert returns false.
                        if (Edgtr.Inst.Niedu)
                        {
                            newPan = AddPan(Data);
                        }
                        break;
                    case "ELDENIA.Arena3D.Design.ImportPan":
                        var ofd = new System.Windows.Forms.OpenFileDialog();
                        ofd.Filter = "Process Analyzer files (*.pan)|*.pan|" + "All files (*.*)|*.*";
                        // Cancelling the dialog returns false at once, so the InsertedList step is
                        // never reached.
                        if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // The dashboard name is the file name without its last extension, e.g.
                            // "Line A.v2.pan" gives "Line A.v2"; a name with no dot is kept whole.
                            var panName = System.IO.Path.GetFileNameWithoutExtension(ofd.SafeFileName);
                            // Only a pan of that name makes the question: Yes replaces it, No adds nothing.
                            Pan oldPan = Data.Pans.FirstOrDefault(pan => string.Equals(pan.Name, panName, StringComparison.OrdinalIgnoreCase));
                            if (oldPan != null && System.Windows.Forms.MessageBox.Show("The file " + panName + " exists. Do you want to replace it?",
                GeneralProperties.Instance.ProductName, System.Windows.Forms.MessageBoxButtons.YesNo) != System.Windows.Forms.DialogResult.Yes)
                                break;
                            // The old pan is removed before the new pan of the same name is added.
                            if (oldPan != null)
                                oldPan.Remove();
                            newPan = AddPan(Data, panName);
                            // FileName keeps the full path, while the pan name above came from
                            // SafeFileName, which holds only the file name.
                            newPan.strFileName = ofd.FileName;
                        }
                        else
                        {
                            return false;
                        }
                        break;

                }
                if (newPan != null)
                {
                    // The new BCPan is reported to the caller as the single inserted object.
                    info.InsertedList = new Object[] { newPan };
                    return true;
                }
            }
            return false;
        }

        protected virtual bool IsEditable
        {
            get
            {
                // Editing requires all three conditions: the document edit mode maps to Editable
                // for this node, the simulation is stopped, and Edgtr.Inst.Niedu is true.
                return (this.GetEditMode(CDataAccessServiceProvider.Instance.DocumentPort.DocumentEditMode) == EditMode.Editable)
                    && ArenaServiceProvider.Instance.IsSimulationStopped() && Edgtr.Inst.Niedu;
            }
        }
        public static BCPan AddPan(Visualization data)
        {
            // Always uses the fixed name "Pan 1", whatever names the collection already holds.
            return new BCPan(data.Pans.Add("Pan 1"));
        }
        public static BCPan AddPan(Visualization data, string name)
        {
            return new BCPan(data.Pans.Add(name));
        }
    }
}
