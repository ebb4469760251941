// Stand-in for the document store's collections (ELDENIA.DataStore.Engine.SerializableCollection): the lists
// of a document's objects, which write themselves into the document file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace ELDENIA.DataStore.Engine
{
    /// <summary>
    /// A list of a document's items.
    /// </summary>
    public abstract class SerializableCollection : IEnumerable
    {
        internal SerializableCollection()
        {
        }

        public abstract int Count { get; }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Enumerate();
        }

        internal abstract IEnumerator Enumerate();

        /// <summary>
        /// The name an item of this collection gets when it asks for <paramref name="name"/>; kept as it is here.
        /// </summary>
        internal virtual string MakeUnique(string name, DataObject item)
        {
            return name;
        }

        internal abstract void RemoveItem(DataObject item);
    }

    /// <summary>
    /// A list of items of one type.
    /// </summary>
    public class SerializableCollection<T> : SerializableCollection, IEnumerable<T>
    {
        internal readonly List<T> m_Items = new List<T>();

        internal SerializableCollection()
        {
        }

        public override int Count
        {
            get { return m_Items.Count; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        internal override IEnumerator Enumerate()
        {
            return m_Items.GetEnumerator();
        }

        internal override void RemoveItem(DataObject item)
        {
            m_Items.Remove((T)(object)item);
        }
    }

    /// <summary>
    /// A list of document objects held by one owner; it writes and reads them as child elements.
    /// </summary>
    public class DataObjectCollection<T> : SerializableCollection<T> where T : DataObject
    {
        private readonly DataObject m_Owner;
        private readonly Func<T> m_Create;

        internal DataObjectCollection(DataObject owner, Func<T> create)
        {
            m_Owner = owner;
            m_Create = create;
        }

        /// <summary>
        /// Makes a new object (not yet in the collection) that belongs to the collection's owner.
        /// </summary>
        internal T Create()
        {
            T item = m_Create();
            item.m_Owner = m_Owner;
            return item;
        }

        internal T Insert(T item, string name)
        {
            item.m_Owner = m_Owner;
            item.m_Collection = this;
            item.Name = name;
            m_Items.Add(item);
            return item;
        }

        internal override void RemoveItem(DataObject item)
        {
            base.RemoveItem(item);
            item.m_Collection = null;
        }

        internal void Write(XmlElement parent)
        {
            foreach (T item in m_Items)
            {
                item.Write(DataObject.AddElement(parent, item.ElementName));
            }
        }

        internal void Read(XmlElement parent)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null)
                {
                    T item = Create();
                    item.Read(element);
                    Insert(item, item.Name);
                }
            }
        }
    }
}
