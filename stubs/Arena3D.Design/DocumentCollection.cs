// Stand-in for the document's collections of uniquely named items (ELDENIA.Arena3D.Design: the dashboards,
// optimizations, macros and pans of a visualization): adding, copying through transfer strings, unique names.
using System;
using System.Text.RegularExpressions;
using System.Xml;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.Arena3D.Design
{
    /// <summary>
    /// Items with names unique within the collection (compared without regard to case).
    /// </summary>
    public class DocumentCollection<T> : DataObjectCollection<T> where T : DataObject
    {
        internal DocumentCollection(DataObject owner, Func<T> create)
            : base(owner, create)
        {
        }

        /// <summary>
        /// Adds a new item; a name already in use is made unique ("Dashboard 1" → "Dashboard 2").
        /// </summary>
        public T Add(string name)
        {
            return Insert(Create(), name);
        }

        /// <summary>
        /// Makes a copy (not yet in the collection) from a transfer string of an item (<see cref="DataObject.CreateXferString"/>).
        /// </summary>
        public T RenderXferString(string xferString, RenderType renderType)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xferString);
            T item = Create();
            if (doc.DocumentElement.Name != item.ElementName)
            {
                throw new ArgumentException(string.Format("The transfer string holds no {0}.", item.ElementName), "xferString");
            }
            item.Read(doc.DocumentElement);
            return item;
        }

        /// <summary>
        /// Adds a copy made by <see cref="RenderXferString"/>, with fresh IDs and a unique name.
        /// </summary>
        public void Paste(T item, RenderType renderType)
        {
            if (item.m_Collection != null)
            {
                throw new InvalidOperationException("The object is in a collection already.");
            }
            item.Renew();
            Insert(item, item.Name);
        }

        internal override string MakeUnique(string name, DataObject item)
        {
            if (!string.IsNullOrWhiteSpace(name) && !IsTaken(name, item))
            {
                return name;
            }
            // the stem without a trailing number, numbered from 1 on
            string stem = string.IsNullOrWhiteSpace(name) ? typeof(T).Name : Regex.Replace(name.Trim(), @"\s+\d+$", "");
            string unique;
            int number = 1;
            do
            {
                unique = stem + " " + number++;
            }
            while (IsTaken(unique, item));
            return unique;
        }

        private bool IsTaken(string name, DataObject except)
        {
            foreach (T other in m_Items)
            {
                if (other != except && string.Equals(other.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
