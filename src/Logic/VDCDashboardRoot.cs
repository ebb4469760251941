/*
 * Wraps a Dashboard as a virtual data node. Its display name follows the dashboard's name, and it
 * carries a DisplayList choice that starts as Flat.
 */
using System.Collections.Generic;

using ELDENIA.ADK.ProjectManagement;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.DataStore.Common;
using ELDENIA.ADK.UI.VirtualDataClasses;
using ELDENIA.Arena3D.Design;
using ELDENIA.Arena.Logic;
using ELDENIA.ADK;
using System.Windows.Forms;

namespace ELDENIA.Arena.Logic
{
    public class VDCDashboardRoot: VirtualDataClass
    {
        public VDCDashboardRoot(Dashboard dashboard)
            : base(dashboard)
        {
            // The ID is the dashboard ID plus a fixed suffix, e.g. ID "D1" gives
            // "D1_DASHBOARD_ROOT".
            m_ID = string.Format("{0}_DASHBOARD_ROOT", dashboard.ID);
            m_IsValid = true;
            m_list = DisplayList.Flat;
        }

        #region Public Properties

        public override string Name{ get { return RelatedDataObject.Name; } }
        public Dashboard RelatedDataObject { get { return base.RelatedDataObject as Dashboard; } }
        public DisplayList List { get { return m_list; } set { m_list = value; } }
        #endregion

        #region Private Member Variables
        DisplayList m_list;
        #endregion
    }
}
