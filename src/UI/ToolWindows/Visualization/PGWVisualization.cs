/*
 * Exposes a visualization's basic settings in a property grid: name, speed factor, project file
 * and animation flag. Each property reads and writes the wrapped Visualization data object
 * directly. The grid is forced read-only while a simulation is not stopped, so the settings can
 * only be edited when the simulation is stopped. Changing the project file also resets the Arena
 * service provider.
 */
#region Using directives
using System.CodeDom;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Defines;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.ADK.UI.States;
using ELDENIA.Arena.Logic;
using ELDENIA.Arena3D.Design;
using ELDENIA.DataStore.Common;
using ELDENIA.DataStore.Engine;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.Arena.UI.Services.Visualization;

using DObj = ELDENIA.DataStore.Engine.DataObject;

#endregion

namespace ELDENIA.Arena.UI.ToolWindows.Visualization
{
    /// <summary>
    /// Property grid wrapper for a visualization.
    /// </summary>
    [PropertyWrapperClass("ELDENIA.Arena3D.Design.Visualization")]
    [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.DataProperties.PGWVisualization")]
    public class PGWVisualization : PGWBase
    {
        public PGWVisualization(BCExplorerBase bcObj,bool readOnly)
            : base((object)bcObj,readOnly)
        {
            // A request for an editable grid is downgraded to read-only while a simulation is not
            // stopped. A read-only request is never made editable here.
            if (!readOnly && !ArenaServiceProvider.Instance.IsSimulationStopped())
            {
                IsReadOnly = true;
            }

        }

        #region Instance Members

        private ELDENIA.Arena3D.Design.Visualization Data
        {
            // Every property goes through this cast, so the business object's underlying data must
            // be a Visualization.
            get { return (ELDENIA.Arena3D.Design.Visualization)m_BCBaseObject.UnderlyingData; }
        }

        [Category("CatBasic")]
        public string Name
        {
            get { return Data.Name; }
            set
            {
                // Null, empty or whitespace-only names are silently ignored, so the visualization
                // keeps its previous name.
                if (!string.IsNullOrWhiteSpace(value))
                    Data.Name = value;
            }
        }

        [Category("CatBasic")]
        public double SimulationSpeedFactor
        {
            // The grid shows the visualization's time units per frame under the speed factor
            // label, without converting the value.
            get { return Data.TimeUnitsPerFrame; }
            set
            {
                // Writes only when the value differs, so setting the same number again does not
                // touch the data object.
                if (Data.TimeUnitsPerFrame != value)
                    Data.TimeUnitsPerFrame = value;
            }
        }


        [Editor(typeof(SelectProjectEditor), typeof(UITypeEditor))]
        [Category("CatBasic")]
        public string ProjectFile
        {
            get { return Data.ProjectFile; }
            set
            {
                // The new path is stored first and the provider is reset after, so the reset
                // already sees the new project file.
                Data.ProjectFile = value;
                ArenaServiceProvider.Instance.Reset();
            }
        }

        [Category("CatBasic")]
        public bool EnableArenaAnimation
        {
            get { return Data.EnableArenaAnimation; }
            set
            {
                Data.EnableArenaAnimation = value;
            }
        }

        #endregion
    }
}
