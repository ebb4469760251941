/*
 * Exposes a dashboard root business object to a property grid. The List property reads and writes
 * straight through to the underlying VDCDashboardRoot data. Changes to List are marked as Preload
 * before the base class handles the change notification.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using ELDENIA.UI.General;
using ELDENIA.Arena.UI;
using ELDENIA.Arena.GlobalAccess;
using ELDENIA.Arena.VDC;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.BusinessClasses.PropertyWrapperGrid;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.BusinessClasses.Serialization;
using ELDENIA.ADK.UI.ExplorerMenuItems;
using ELDENIA.ADK.UI.EmailTab;
using ELDENIA.DirectX;
using ELDENIA.Utilities;
using ELDENIA.Utilities.Mapping;
using ELDENIA.DataStore.Client;
using ELDENIA.DataStore.Common;
using ELDENIA.Arena.Logic;

namespace ELDENIA.Arena.UI.ToolWindows.Visualization
{
    #region Properties Wrapper

    // *********************************************************************
    //  Class: PGWDashboardRoot
    //
    //  Business Class Wrapper for RootDashboard Object
    //                    
    // *********************************************************************
    [PropertyWrapperClassAttribute("ELDENIA.Arena.Logic.VDCDashboardRoot")]
    public class PGWDashboardRoot : PGWDashboard
    {
        public PGWDashboardRoot(BCExplorerBase bcObj, bool readOnly)
            : base(bcObj, readOnly) { }

        /// <summary>
        /// Hidden from the property grid. Both accessors cast the underlying data to
        /// VDCDashboardRoot, so any other underlying type throws InvalidCastException.
        /// </summary>
        [Browsable(false)]
        public DisplayList List
        {
            get { return ((VDCDashboardRoot)m_BCBaseObject.UnderlyingData).List; }
            set { ((VDCDashboardRoot)m_BCBaseObject.UnderlyingData).List = value; }
        }
 
        protected override void OnPropertyChanged(PropertyChangedArgs args)
        {
            // The tag must be set before the base call so that the base class sees it. Other
            // property names pass through with their tag left as it was.
            if (args.PropertyName == "List")
            {
                args.ModificationType = ModificationType.Preload;
            }

            base.OnPropertyChanged(args);
        }

    }

    #endregion
}
