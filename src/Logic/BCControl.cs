using System;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.Arena3D.Design;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.Arena.Logic
{
    [ELDENIA.ADK.UI.Registration.BusinessClass("ELDENIA.Arena3D.Design.Control")]
    public class BCControl : BCObjectBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="obj">Represents managed object in business class layer. The generic Intooitor always passes an object that
        /// corresponds to the UpperManagedObjectType in 4Ps registration file.</param>
        ///
        public BCControl(ELDENIA.Arena3D.Design.Control obj)
            : this(new ELDENIA.ADK.UI.DataMemberInfo(obj))
        {
        }

        public BCControl(ADK.UI.DataMemberInfo data)
            : base(data)
        {
        }

        /// <summary>
        /// Managed object of the business class.
        /// </summary>
        public new ELDENIA.Arena3D.Design.Control Data
        {
            // This cast assumes the wrapped data is a Control, which the Control-typed constructor
            // guarantees.
            get { return (ELDENIA.Arena3D.Design.Control)base.Data; }
        }

        public System.Type GetTypeFromControlType()
        {
            // The type is resolved by name in this assembly under the Visualization namespace; it
            // returns null if no such type exists there.
            return GetType().Assembly.GetType("ELDENIA.Arena.UI.Visualization." + this.Data.Type);
        }
    }
}
