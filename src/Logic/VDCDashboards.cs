/*
 * Represents the Dashboards folder that sits under a visualization. Its ID is built from the
 * owning visualization's ID, so each visualization gets its own folder, and it is always valid.
 */
#region

using System;
using ELDENIA.ADK.UI.VirtualDataClasses;
using ELDENIA.Arena3D.Design;

#endregion

namespace ELDENIA.Arena.Logic
{
    public class VDCDashboards : VirtualDataClass
    {
        //Constructor
        public VDCDashboards(Visualization vis) : base(vis)
        {
            // The folder ID is the visualization's ID plus a fixed suffix: a visualization with ID
            // "V1" gives "V1_FOLDER_Dashboards".
            m_ID = String.Format("{0}_FOLDER_Dashboards",
                          ((ELDENIA.DataStore.Engine.DataObject)vis).ID);
            m_IsValid = true;
        }


        //Public Properties
        public override string Name
        {
            get
            {
                return "Dashboards";
            }
        }



        public Visualization RelatedDataObject
        {
            // The "as" cast gives null when the base related object is not a Visualization.
            get { return base.RelatedDataObject as Visualization; }
        }

    }
}
