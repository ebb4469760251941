/*
 * Property-grid wrapper registered for Library objects and VDCDashboards nodes. It shows only the
 * folder's name, which it reads from the explorer business object.
 */
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.ADK.UI.ToolWindows.TypeConverters;
using ELDENIA.ADK.UI.ToolWindows.PropertyTypeEditors;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.Arena.Logic;
using ELDENIA.Arena3D.Design;

namespace ELDENIA.Arena.UI.ToolWindows.Visualization
{
    [PGWResourceFileAttribute("ELDENIA.Arena.UI.Localization.VisCore.DataProperties.PGWGenericFolder")]
    [PropertyWrapperClassAttribute("ELDENIA.Arena3D.Design.Library")]
    [PropertyWrapperClassAttribute("ELDENIA.Arena.Logic.VDCDashboards")]
    public class PGWGenericFolder : PGWBase
    {
        /// <summary>
        /// The base always receives true, so the readOnly argument is not passed on and these
        /// folders are always opened read-only.
        /// </summary>
        public PGWGenericFolder(BCExplorerBase bcObj, bool readOnly)
            : base(bcObj, true)
        {
        }

        public string Name { get { return ((BCExplorerBase)m_BCBaseObject).Name; } }
    }
}
