using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;

namespace ELDENIA.Arena.UI.Visualization.States
{
    #region Visualization_SimulationMode

    /// <summary>
    /// State which indicates that Simulation has been changed.
    /// State is raised only if splitViewer mode has been removed.
    /// Removing the SplitViewer mode is recognized as Pause.
    /// </summary>
    [ELDENIA.ADK.UI.Registration.State]    
    public class Visualization_SimulationMode : StateBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="runMode">Specifies run mode.</param>
        public Visualization_SimulationMode(ELDENIA.Arena.SimanDataProvider.RunMode runMode)
        {
            // The mode is fixed at construction; the state exposes it read-only.
            m_mode = runMode;
        }

        /// <summary>
        /// Run mode which is used in the simulation. Eg. full run, trace run, normal run etc.
        /// </summary>
        public ELDENIA.Arena.SimanDataProvider.RunMode RunMode
        {
            get
            {
                return m_mode;
            }
        }

        /// <summary>
        /// Returns the string representation of the object.
        /// </summary>
        /// <returns>String representation of the object.</returns>
        public override string ToString()
        {
            return m_mode.ToString();
        }

        #region Data

        /// <summary>
        /// Stores run mod (eg. full run, trace run etc).
        /// </summary>
        protected ELDENIA.Arena.SimanDataProvider.RunMode m_mode;
        #endregion
    }
    #endregion
}
