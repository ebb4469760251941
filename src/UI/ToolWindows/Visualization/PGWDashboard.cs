using System;
using System.Windows.Forms;
using System.ComponentModel;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.ADK.UI.ToolWindows.PropertyTypeEditors;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.Arena3D.Design;
using ELDENIA.Arena.Logic;
using ELDENIA.Arena.UI.Services.Visualization;

namespace ELDENIA.Arena.UI.ToolWindows.Visualization
{
	/// <summary>
	/// The property adapter is just a wrapper around the data object that changes the 
	/// names of certain properties and hides others that the user does not need to or 
	/// need to see.  It is also where the properties are organized into categories and ordered.
	/// </summary>
    [PGWResourceFileAttribute("ELDENIA.Arena.UI.Localization.VisCore.DataProperties.PGWDashboard")]
    [ELDENIA.ADK.UI.Registration.PropertyWrapperClassAttribute("ELDENIA.Arena3D.Design.Dashboard")]
    public class PGWDashboard : PGWBase
    {
        private Dashboard _data;
        public PGWDashboard(BCExplorerBase bcObj, bool readOnly)
            : base(bcObj, readOnly)
        {
            // The wrapper accepts a Dashboard, or a dashboard root node that is unwrapped to its
            // Dashboard; any other data throws.
            if (m_BCBaseObject.UnderlyingData is Dashboard)
                _data = (Dashboard)m_BCBaseObject.UnderlyingData;
            else if (m_BCBaseObject.UnderlyingData is VDCDashboardRoot)
                _data = (m_BCBaseObject.UnderlyingData as VDCDashboardRoot).RelatedDataObject;
            else
                throw new Exception("Unable to cast data to " + typeof(Dashboard).FullName);

            // With && binding tighter than ||, the result is read-only when an editable wrapper is
            // requested while the simulation is not stopped, or whenever Edgtr.Inst.Red is set.
            if (!readOnly && !ArenaServiceProvider.Instance.IsSimulationStopped() || Edgtr.Inst.Red)
                IsReadOnly = true;
        }

        protected Dashboard Data { get { return _data; } }

        #region Public Properties
        [Category("CatBasic")]
        public string Name
        {
            get
            {
                return Data.Name;
            }
            set
            {
                // The change is raised after the dashboard is renamed, so listeners read the new
                // name.
                Data.Name = value;
                OnNameChanged();
            }
        }

        [Category("CatBasic")]
        public bool AutoStart
        {
            get { return Data.AutoStart; }
            set
            {
                // The dashboard is written only when the value actually changes.
                if (Data.AutoStart != value)
                {
                    Data.AutoStart = value;
                }
            }
        }
        #endregion

    }
}
