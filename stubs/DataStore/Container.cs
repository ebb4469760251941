// Stand-in for the document store's file container (ELDENIA.DataStore.Container, IContainer,
// CommonHeaderPropertiesEnum): a document file of the stand-in's own plain XML form, a header of named
// properties ("VersionFormat", "UniqueID", ...) beside the document's content.
using System;
using System.IO;
using System.Xml;

namespace ELDENIA.DataStore
{
    /// <summary>
    /// Header properties that every document file has.
    /// </summary>
    public enum CommonHeaderPropertiesEnum
    {
        VersionFormat,
        UniqueID
    }

    /// <summary>
    /// A document file opened for reading its header or writing it back.
    /// </summary>
    public interface IContainer : IDisposable
    {
        void LoadFile(string path, bool writeAccess);

        string GetCommonHeaderPropertyValue(string name);

        void SetCommonHeaderPropertyValue(string name, string value);

        void UpdateContainer();

        void Close();
    }

    /// <summary>
    /// The document file: <c>&lt;Document&gt;&lt;Header&gt;&lt;Property Name="" Value=""/&gt;...&lt;/Header&gt;</c>
    /// and the content element. Header names are matched without regard to case.
    /// </summary>
    public class Container : IContainer
    {
        /// <summary>
        /// The format the files are written in (the one the program reports as current).
        /// </summary>
        internal const int CurrentFormat = 18;

        private const string RootElement = "Document";
        private const string HeaderElement = "Header";
        private const string PropertyElement = "Property";

        private XmlDocument m_Document;
        private string m_Path;
        private bool m_WriteAccess;

        public Container()
        {
        }

        public Container(FileInfo file, bool writeAccess)
        {
            LoadFile(file.FullName, writeAccess);
        }

        /// <summary>
        /// Reads the file; with write access the file must be writable.
        /// </summary>
        public void LoadFile(string path, bool writeAccess)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.PreserveWhitespace = true;
            using (FileStream stream = new FileStream(path, FileMode.Open, writeAccess ? FileAccess.ReadWrite : FileAccess.Read, FileShare.Read))
            {
                doc.Load(stream);
            }
            if (doc.DocumentElement == null || doc.DocumentElement.Name != RootElement || HeaderOf(doc) == null)
            {
                throw new InvalidDataException(string.Format("'{0}' is not a document file.", path));
            }
            m_Document = doc;
            m_Path = System.IO.Path.GetFullPath(path);
            m_WriteAccess = writeAccess;
        }

        /// <summary>
        /// The header property's value, or null when the file has none of that name.
        /// </summary>
        public string GetCommonHeaderPropertyValue(string name)
        {
            XmlElement property = FindProperty(name);
            return property == null ? null : property.GetAttribute("Value");
        }

        public void SetCommonHeaderPropertyValue(string name, string value)
        {
            XmlElement property = FindProperty(name);
            if (property == null)
            {
                property = Document.CreateElement(PropertyElement);
                property.SetAttribute("Name", name);
                HeaderOf(Document).AppendChild(property);
            }
            property.SetAttribute("Value", value);
        }

        /// <summary>
        /// Writes the file back (header changes included).
        /// </summary>
        public void UpdateContainer()
        {
            if (!m_WriteAccess)
            {
                throw new UnauthorizedAccessException(string.Format("'{0}' was opened without write access.", m_Path));
            }
            SaveAs(m_Path);
        }

        public void Close()
        {
            m_Document = null;
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Starts a new file in memory with an empty header and the content element of the given name.
        /// </summary>
        internal XmlElement Create(string contentElement)
        {
            m_Document = new XmlDocument();
            XmlElement root = m_Document.CreateElement(RootElement);
            m_Document.AppendChild(root);
            root.AppendChild(m_Document.CreateElement(HeaderElement));
            m_WriteAccess = true;
            return (XmlElement)root.AppendChild(m_Document.CreateElement(contentElement));
        }

        /// <summary>
        /// The content element of the given name.
        /// </summary>
        internal XmlElement Content(string contentElement)
        {
            XmlElement content = Document.DocumentElement[contentElement];
            if (content == null)
            {
                throw new InvalidDataException(string.Format("'{0}' holds no {1}.", m_Path, contentElement));
            }
            return content;
        }

        /// <summary>
        /// The header element of the file.
        /// </summary>
        internal XmlElement Header
        {
            get { return HeaderOf(Document); }
        }

        /// <summary>
        /// Copies every property of a header (null: none) into this file's header.
        /// </summary>
        internal void CopyHeader(XmlElement header)
        {
            if (header == null)
            {
                return;
            }
            foreach (XmlNode node in header.ChildNodes)
            {
                XmlElement property = node as XmlElement;
                if (property != null)
                {
                    SetCommonHeaderPropertyValue(property.GetAttribute("Name"), property.GetAttribute("Value"));
                }
            }
        }

        internal void SaveAs(string path)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                Document.Save(writer);
            }
            m_Path = System.IO.Path.GetFullPath(path);
        }

        private XmlDocument Document
        {
            get
            {
                if (m_Document == null)
                {
                    throw new InvalidOperationException("The container holds no file.");
                }
                return m_Document;
            }
        }

        private static XmlElement HeaderOf(XmlDocument doc)
        {
            return doc.DocumentElement[HeaderElement];
        }

        private XmlElement FindProperty(string name)
        {
            foreach (XmlNode node in HeaderOf(Document).ChildNodes)
            {
                XmlElement property = node as XmlElement;
                if (property != null && string.Equals(property.GetAttribute("Name"), name, StringComparison.OrdinalIgnoreCase))
                {
                    return property;
                }
            }
            return null;
        }
    }
}
