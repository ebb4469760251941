// Stand-in for the document store's object base (ELDENIA.DataStore.Engine.DataObject) and its render kinds
// (ELDENIA.DataStore.Engine.RenderType): every object of a document has a unique ID, a name, an owner and
// an XML form of the stand-in's own that the document file and the transfer strings use.
using System;
using System.Xml;

namespace ELDENIA.DataStore.Engine
{
    /// <summary>
    /// How a copy is made from a transfer string. The stand-in renders every kind alike: the whole object.
    /// </summary>
    public enum RenderType
    {
        XferString,
        Local,
        RenderLayout
    }

    /// <summary>
    /// An object of a document: unique ID, name, owner (the object that holds it) and root (the document).
    /// </summary>
    public abstract class DataObject : IMember
    {
        private string m_ID = NewID();
        private string m_Name;
        internal DataObject m_Owner;
        internal SerializableCollection m_Collection;

        internal DataObject()
        {
        }

        /// <summary>
        /// Unique among all objects; a copy pasted into a document gets a fresh one.
        /// </summary>
        public string ID
        {
            get { return m_ID; }
        }

        /// <summary>
        /// The name; an object held by a collection of uniquely named objects gets a unique one.
        /// </summary>
        public virtual string Name
        {
            get { return m_Name; }
            set { m_Name = m_Collection == null ? value : m_Collection.MakeUnique(value, this); }
        }

        /// <summary>
        /// The document the object belongs to (the top of its owner chain); kept after the object is removed.
        /// </summary>
        public object Root
        {
            get
            {
                DataObject obj = this;
                while (obj.m_Owner != null)
                {
                    obj = obj.m_Owner;
                }
                return obj;
            }
        }

        /// <summary>
        /// The XML form of the object (without a document around it), as a copy is made from.
        /// </summary>
        public string CreateXferString()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement(ElementName);
            doc.AppendChild(element);
            Write(element);
            return element.OuterXml;
        }

        /// <summary>
        /// Takes the object out of the collection that holds it.
        /// </summary>
        internal void RemoveFromCollection()
        {
            if (m_Collection == null)
            {
                throw new InvalidOperationException("The object is in no collection.");
            }
            m_Collection.RemoveItem(this);
        }

        internal virtual string ElementName
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Writes the object into its (empty) element.
        /// </summary>
        internal virtual void Write(XmlElement element)
        {
            element.SetAttribute("ID", m_ID);
            SetAttribute(element, "Name", m_Name);
        }

        /// <summary>
        /// Reads the object from its element (written by Write).
        /// </summary>
        internal virtual void Read(XmlElement element)
        {
            SetID(GetAttribute(element, "ID"));
            m_Name = GetAttribute(element, "Name");
        }

        /// <summary>
        /// Gives the object and everything it holds fresh IDs (for a pasted copy).
        /// </summary>
        internal virtual void Renew()
        {
            m_ID = NewID();
        }

        internal void SetID(string id)
        {
            m_ID = string.IsNullOrEmpty(id) ? NewID() : id;
        }

        internal static string NewID()
        {
            return Guid.NewGuid().ToString();
        }

        internal static string GetAttribute(XmlElement element, string name)
        {
            return element.HasAttribute(name) ? element.GetAttribute(name) : null;
        }

        internal static void SetAttribute(XmlElement element, string name, string value)
        {
            if (value != null)
            {
                element.SetAttribute(name, value);
            }
        }

        /// <summary>
        /// Adds an empty child element for a part of this object and returns it.
        /// </summary>
        internal static XmlElement AddElement(XmlElement parent, string name)
        {
            XmlElement child = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(child);
            return child;
        }
    }
}
