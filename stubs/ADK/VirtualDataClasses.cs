// Stand-in for the host framework's virtual data classes (ELDENIA.ADK.UI.VirtualDataClasses.VirtualDataClass):
// data objects that exist only for the explorer (folders, roots) around a real document object.
namespace ELDENIA.ADK.UI.VirtualDataClasses
{
    /// <summary>An explorer-only data object related to a real data object.</summary>
    public abstract class VirtualDataClass
    {
        protected string m_ID;
        protected bool m_IsValid;
        protected string m_RelatedDataObjectID;
        private readonly object m_relatedDataObject;

        protected VirtualDataClass(object relatedDataObject)
        {
            m_relatedDataObject = relatedDataObject;
            InitVirtualDataClassID();
        }

        /// <summary>Sets the IDs from the related data object's ID.</summary>
        protected virtual void InitVirtualDataClassID()
        {
            object id = DataReflection.GetProperty(m_relatedDataObject, "ID");
            m_RelatedDataObjectID = m_ID = id == null ? null : id.ToString();
        }

        public string ID
        {
            get { return m_ID; }
        }

        public object RelatedDataObject
        {
            get { return m_relatedDataObject; }
        }

        public string RelatedDataObjectID
        {
            get { return m_RelatedDataObjectID; }
        }

        public virtual string Name
        {
            get { return m_ID; }
        }

        /// <summary>The document root of the related data object (its Root property).</summary>
        public virtual object Root
        {
            get { return DataReflection.GetProperty(m_relatedDataObject, "Root"); }
        }

        /// <summary>The data object that owns this one.</summary>
        public virtual object Owner
        {
            get { return m_relatedDataObject; }
        }
    }
}
