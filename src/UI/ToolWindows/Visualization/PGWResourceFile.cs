/*
 * Exposes a design-time resource file to a property grid as two read-only properties under the
 * Basic category. These are its name and its resource type, both read directly from the data
 * object that the wrapped explorer item holds.
 */
namespace ELDENIA.Arena.UI.ToolWindows.Visualization
{
    using System.Drawing;
    using System.Drawing.Design;

    using ELDENIA.DataStore.Common;
    using ELDENIA.DataStore.Engine;
    using ELDENIA.Arena3D.Design;
    using ELDENIA.ADK.UI.BusinessClasses;
    using ELDENIA.ADK.UI.ToolWindows;
    using ELDENIA.ADK.UI;
    using ELDENIA.Arena.UI.Visualization;
    using System.ComponentModel;

    ///<summary>
    ///This is the PropertyGridWindow definition for Resource.
    ///</summary>
    [PGWResourceFileAttribute("ELDENIA.Arena.UI.Localization.VisCore.DataProperties.PGWResourceFile")]
    [ELDENIA.ADK.UI.Registration.PropertyWrapperClassAttribute("ELDENIA.Arena3D.Design.ResourceFile")]
    public class PGWResourceFile : PGWBase
    {
        private Size m_Size = Size.Empty;

        public PGWResourceFile(BCExplorerBase bcObj, bool readOnly) : base(bcObj, readOnly) { }

        /// <summary>
        /// Casts the wrapped object's underlying data on every read, so an item whose data is not a
        /// ResourceFile throws InvalidCastException here.
        /// </summary>
        protected ResourceFile Data {
            get { return (ResourceFile)m_BCBaseObject.UnderlyingData; }
        }

        [Category("Basic")]
        public string Name {
            get {
                // Reads Name through the DataObject view of the same data object.
                return ((DataObject)Data).Name;
            }
        }

        [Category("Basic")]
        public ResourceType Type {
            get {
                return Data.Type;
            }
        }
    }
}
