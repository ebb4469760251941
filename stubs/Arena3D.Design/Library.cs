// Stand-in for the document's graphic resources (ELDENIA.Arena3D.Design.Library, ResourceFile, ResourceType)
// and for resources of an outside content library (LibraryResource, ResourceDependency): named files whose
// content the document keeps, with the files they depend on.
using System;
using System.IO;
using System.Xml;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.Arena3D.Design
{
    /// <summary>
    /// Kinds of resource files.
    /// </summary>
    public enum ResourceType
    {
        CAD,
        BMP,
        BackgroundImage,
        Images
    }

    /// <summary>
    /// The document's graphic files.
    /// </summary>
    public class Library : DataObject
    {
        private readonly ResourceFileCollection m_GraphicResources;

        internal Library()
        {
            m_GraphicResources = new ResourceFileCollection(this);
        }

        public ResourceFileCollection GraphicResources
        {
            get { return m_GraphicResources; }
        }

        /// <summary>
        /// Whether no graphic file but <paramref name="except"/> (null: none) has the name (compared without regard to case).
        /// </summary>
        public bool IsResourceFileNameUnique(ResourceFile except, string name)
        {
            ResourceFile found = m_GraphicResources.GetByName(name);
            return found == null || found == except;
        }

        internal override void Write(XmlElement element)
        {
            base.Write(element);
            m_GraphicResources.Write(element);
        }

        internal override void Read(XmlElement element)
        {
            base.Read(element);
            m_GraphicResources.Read(element);
        }
    }

    /// <summary>
    /// Resource files with unique names (compared without regard to case).
    /// </summary>
    public class ResourceFileCollection : DataObjectCollection<ResourceFile>
    {
        internal ResourceFileCollection(DataObject owner)
            : base(owner, () => new ResourceFile())
        {
        }

        /// <summary>
        /// The file of that name, or null.
        /// </summary>
        public ResourceFile GetByName(string name)
        {
            foreach (ResourceFile file in m_Items)
            {
                if (string.Equals(file.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return file;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds an empty file; the name must not be in use.
        /// </summary>
        public ResourceFile Add(string name, ResourceType type)
        {
            ResourceFile file = Create();
            file.Type = type;
            return Add(file, name);
        }

        /// <summary>
        /// Adds a file from its XML form (as in <see cref="DataObject.CreateXferString"/>; the content may be missing),
        /// its dependencies included; <paramref name="newIds"/> gives the file and its dependencies fresh IDs.
        /// </summary>
        public ResourceFile AddFromXmlTemplate(string xml, bool newIds)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            ResourceFile file = Create();
            file.Read(doc.DocumentElement);
            if (newIds)
            {
                file.Renew();
            }
            return Add(file, file.Name);
        }

        private ResourceFile Add(ResourceFile file, string name)
        {
            if (string.IsNullOrEmpty(name) || GetByName(name) != null)
            {
                throw new ArgumentException(string.Format("The resource file name '{0}' is empty or in use.", name), "name");
            }
            return Insert(file, name);
        }
    }

    /// <summary>
    /// A file of the document (an image, a CAD file, ...) with its content and the files it depends on.
    /// Its XML form: <c>&lt;ResourceFile&gt;</c> with the elements ID, Data (the content, base64), IsApplicationResource,
    /// Name, NumberOfFrames, PolygonCount, Type, Units, Dependencies (ResourceFile elements), NeverNeedAddToBrowseList.
    /// </summary>
    public class ResourceFile : DataObject
    {
        private readonly ResourceFileCollection m_Dependencies;
        private bool m_NeverNeedAddToBrowseList;

        internal ResourceFile()
        {
            m_Dependencies = new ResourceFileCollection(this);
        }

        public ResourceType Type { get; internal set; }

        /// <summary>
        /// Whether the file belongs to the application rather than to the user.
        /// </summary>
        public bool IsApplicationResource { get; private set; }

        /// <summary>
        /// Whether another file of the document depends on this one.
        /// </summary>
        public bool IsUsed
        {
            get { return m_Owner is ResourceFile; }
        }

        /// <summary>
        /// Whether the document file held content for this file that could not be read.
        /// </summary>
        public bool ExistLoadError { get; private set; }

        /// <summary>
        /// The content; the stream set is the stream kept (and written when the document is saved).
        /// </summary>
        public Stream ResourceStream { get; set; }

        /// <summary>
        /// The library, or the file this one is a dependency of.
        /// </summary>
        public object Owner
        {
            get { return m_Owner; }
        }

        public ResourceFileCollection Dependencies
        {
            get { return m_Dependencies; }
        }

        public int NumberOfFrames { get; set; }

        public int PolygonCount { get; set; }

        public string Units { get; set; }

        /// <summary>
        /// Takes the file out of the library (or out of the dependencies of its owner).
        /// </summary>
        public void Remove()
        {
            RemoveFromCollection();
        }

        internal override void Write(XmlElement element)
        {
            AddElement(element, "ID").InnerText = ID;
            AddElement(element, "Data").InnerText = ResourceStream == null ? "" : Convert.ToBase64String(ReadAll(ResourceStream));
            AddElement(element, "IsApplicationResource").InnerText = XmlConvert.ToString(IsApplicationResource);
            AddElement(element, "Name").InnerText = Name;
            AddElement(element, "NumberOfFrames").InnerText = XmlConvert.ToString(NumberOfFrames);
            AddElement(element, "PolygonCount").InnerText = XmlConvert.ToString(PolygonCount);
            AddElement(element, "Type").InnerText = Type.ToString();
            AddElement(element, "Units").InnerText = Units ?? "";
            m_Dependencies.Write(AddElement(element, "Dependencies"));
            AddElement(element, "NeverNeedAddToBrowseList").InnerText = XmlConvert.ToString(m_NeverNeedAddToBrowseList);
        }

        internal override void Read(XmlElement element)
        {
            SetID(Text(element, "ID"));
            Name = Text(element, "Name");
            IsApplicationResource = XmlConvert.ToBoolean(Text(element, "IsApplicationResource"));
            NumberOfFrames = XmlConvert.ToInt32(Text(element, "NumberOfFrames"));
            PolygonCount = XmlConvert.ToInt32(Text(element, "PolygonCount"));
            Type = (ResourceType)Enum.Parse(typeof(ResourceType), Text(element, "Type"));
            Units = Text(element, "Units");
            m_NeverNeedAddToBrowseList = XmlConvert.ToBoolean(Text(element, "NeverNeedAddToBrowseList"));
            string data = element["Data"] == null ? "" : element["Data"].InnerText.Trim();
            if (data.Length > 0)
            {
                try
                {
                    byte[] bytes = Convert.FromBase64String(data);
                    MemoryStream stream = new MemoryStream();
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Position = 0;
                    ResourceStream = stream;
                }
                catch (FormatException)
                {
                    ExistLoadError = true;
                }
            }
            XmlElement dependencies = element["Dependencies"];
            if (dependencies != null)
            {
                m_Dependencies.Read(dependencies);
            }
        }

        internal override void Renew()
        {
            base.Renew();
            foreach (ResourceFile dependency in m_Dependencies)
            {
                dependency.Renew();
            }
        }

        private static string Text(XmlElement element, string name)
        {
            XmlElement child = element[name];
            if (child == null)
            {
                throw new XmlException(string.Format("A resource file has no {0}.", name));
            }
            return child.InnerText.Trim();
        }

        /// <summary>
        /// The whole content of a stream; its position is kept.
        /// </summary>
        private static byte[] ReadAll(Stream stream)
        {
            long position = stream.Position;
            stream.Position = 0;
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            stream.Position = position;
            return copy.ToArray();
        }
    }

    /// <summary>
    /// A file of an outside content library, with the files it depends on.
    /// </summary>
    public class LibraryResource
    {
        private readonly SerializableCollection<ResourceDependency> m_Dependencies = new SerializableCollection<ResourceDependency>();

        public LibraryResource(string name, ResourceType type, Stream data, params ResourceDependency[] dependencies)
        {
            Name = name;
            Type = type;
            Data = data;
            m_Dependencies.m_Items.AddRange(dependencies);
        }

        public string Name { get; private set; }

        public ResourceType Type { get; private set; }

        public Stream Data { get; private set; }

        public int NumberOfFrames { get; set; }

        public int PolygonCount { get; set; }

        public string Units { get; set; }

        public SerializableCollection<ResourceDependency> Dependencies
        {
            get { return m_Dependencies; }
        }
    }

    /// <summary>
    /// A file that a <see cref="LibraryResource"/> depends on.
    /// </summary>
    public class ResourceDependency
    {
        public ResourceDependency(string name, Stream data)
        {
            Name = name;
            Data = data;
        }

        public string Name { get; private set; }

        public Stream Data { get; private set; }
    }
}
