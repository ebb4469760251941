/*
 * Builds the root explorer node for a pan and its first-level folders. The constructor takes the
 * Pan from the wrapped VDCPanRoot, and InitBCBaseID derives the node identity from the related
 * object ID. GetChildren creates one BCPanFolderL1 for each PanFolderType value. When
 * Edgtr.Inst.Niedu is true the node also supplies a fixed toolbox group, and it returns null for
 * its comparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;

using ELDENIA.Arena3D.Design;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.RenderClasses.EventArguments;

using Edgtr = ELDENIA.DataStore.Common.Edgtr;
using System.Windows.Forms;

using FolderGraphicsIndex = ELDENIA.ADK.UI.Services.DataAccessPort.FolderGraphicsIndex;

namespace ELDENIA.Arena.Logic
{
    [BusinessClass("ELDENIA.Arena.Logic.VDCPanRoot")]
    public class BCPanRoot : BCExplorerRootBase
    {
        Pan _data;
        public BCPanRoot(VDCPanRoot obj) : this(new ELDENIA.ADK.UI.DataMemberInfo(obj))
            { }
        public BCPanRoot(ELDENIA.ADK.UI.DataMemberInfo data) : base(data)
        {
            // The cast and member access run at construction, so data whose Data is null or not a
            // VDCPanRoot throws here.
            _data = ((VDCPanRoot)data.Data).RelatedDataObject;
        }
        public VDCPanRoot Data
        {
            get { return (VDCPanRoot)base.Data; }
        }

        public override IconDisplayFormat IconFormat
        {
            get
            {
                return IconDisplayFormat.LargeIconOnly;
            }
        }

        protected override string InitBCBaseID()
        {
            // Status is reset to OK first, so an earlier error does not remain once a later call
            // can read the ID.
            Status = BusinessClassStatus.OK;
            try
            {
                return ((VDCPanRoot)UnderlyingData).RelatedDataObjectID;
            }
            catch
            {
                // Any exception from the cast or the ID read marks the node as Error, and the
                // method returns null instead of failing.
                Status = BusinessClassStatus.Error;
            }
            return null;
        }

        public override BCExplorerBase[] GetChildren()
        {
            List<BCExplorerBase> ret = new List<BCExplorerBase>();
            // Enum.GetValues lists values in ascending numeric order, so the folders are created
            // in that order, each on the same related Pan.
            foreach (PanFolderType type in Enum.GetValues(typeof(PanFolderType)))
            {
                VDCPanFolderL1 folder = new VDCPanFolderL1(Data.RelatedDataObject, type);
                ret.Add(new BCPanFolderL1(folder));
            }
            return ret.ToArray();
        }

        public override string ExplorerID
        {
            get { return "EditorExplorerToolWindow"; }
        }

        public override string IconKey { get { return "pan"; } }
        
        public override string HelpTopic
        {
            get { return "Dashboard_Basics.htm"; }
        } 
        public override ToolboxGroup[] GetToolboxGroups()
        {
            if (Edgtr.Inst.Niedu)
            {
                GraphicsServiceProvider gspInstance = GraphicsServiceProvider.Instance;
                // Icon indexes are looked up by key on each call; this group starts expanded and
                // is the only one returned.
                ToolboxGroup listsGroup = new ToolboxGroup("Lists");
                listsGroup.Items.Add(new ToolboxItem("Scenario", gspInstance.GetPictureIndex("flowchart"), new ToolboxType("MSBarChartControl")));
                listsGroup.Items.Add(new ToolboxItem("Control", gspInstance.GetPictureIndex("columnchart"), new ToolboxType("MSColumnChartControl")));
                listsGroup.Items.Add(new ToolboxItem("Response", gspInstance.GetPictureIndex("histogram"), new ToolboxType("HistogramChartControl")));
                listsGroup.Items.Add(new ToolboxItem("Chart", gspInstance.GetPictureIndex("level"), new ToolboxType("LevelChartControl")));
                listsGroup.Expanded = true;
                return new ToolboxGroup[] { listsGroup };
            }
            return null;
        }

        public override IComparer Comparer
        {
            get
            {
                return null;
            }
        }
    }
}
