// Stand-in for the visualization document (ELDENIA.Arena3D.Design.Visualization): its settings, graphic files,
// dashboards, optimizations, macros and pans, created empty, loaded from and saved to a document file
// (ELDENIA.DataStore.Container, plain XML of the stand-in's own).
using System;
using System.IO;
using System.Xml;
using ELDENIA.DataStore;
using FileContainer = ELDENIA.DataStore.Container;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.Arena3D.Design
{
    /// <summary>
    /// A visualization document.
    /// </summary>
    public class Visualization : DataObject, IDisposable
    {
        private readonly Library m_Library;
        private readonly DocumentCollection<Dashboard> m_Dashboards;
        private readonly DocumentCollection<Optimization> m_Optimizations;
        private readonly DocumentCollection<Macro> m_Macros;
        private readonly DocumentCollection<Pan> m_Pans;
        private string m_Path;
        private XmlElement m_Header;

        private Visualization()
        {
            m_Library = NewLibrary();
            m_Dashboards = new DocumentCollection<Dashboard>(this, () => new Dashboard());
            m_Optimizations = new DocumentCollection<Optimization>(this, () => new Optimization());
            m_Macros = new DocumentCollection<Macro>(this, () => new Macro());
            m_Pans = new DocumentCollection<Pan>(this, () => new Pan());
            TimeUnitsPerFrame = 1;
            EnableArenaAnimation = true;
        }

        /// <summary>
        /// A new, empty document (not yet saved).
        /// </summary>
        public static Visualization CreateDocument()
        {
            return new Visualization();
        }

        /// <summary>
        /// Loads a document file; with <paramref name="writeAccess"/> the file must be writable.
        /// </summary>
        public static Visualization LoadDocument(string path, bool writeAccess)
        {
            FileContainer container = new FileContainer();
            container.LoadFile(path, writeAccess);
            Visualization visualization = new Visualization();
            visualization.Read(container.Content(visualization.ElementName));
            visualization.KeepHeader(container);
            visualization.m_Path = System.IO.Path.GetFullPath(path);
            container.Close();
            return visualization;
        }

        /// <summary>
        /// Writes the document to a file, which becomes its <see cref="Path"/>. The header properties of the
        /// file written over are kept (those of the document's own file for a new one).
        /// </summary>
        public void Save(string path)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            FileContainer container = new FileContainer();
            Write(container.Create(ElementName));
            XmlElement header = m_Header;
            if (File.Exists(path))
            {
                try
                {
                    FileContainer existing = new FileContainer();
                    existing.LoadFile(path, false);
                    header = existing.Header;
                }
                catch (Exception ex) when (ex is XmlException || ex is InvalidDataException)
                {
                    // not a document file: nothing to keep of it
                }
            }
            container.CopyHeader(header);
            container.SetCommonHeaderPropertyValue(CommonHeaderPropertiesEnum.VersionFormat.ToString(), XmlConvert.ToString(FileContainer.CurrentFormat));
            container.SaveAs(path);
            KeepHeader(container);
            m_Path = System.IO.Path.GetFullPath(path);
        }

        /// <summary>
        /// The full path of the document's file; null until it is saved or when it was created.
        /// </summary>
        public string Path
        {
            get { return m_Path; }
        }

        public Library Library
        {
            get { return m_Library; }
        }

        public DocumentCollection<Dashboard> Dashboards
        {
            get { return m_Dashboards; }
        }

        public DocumentCollection<Optimization> Optimizations
        {
            get { return m_Optimizations; }
        }

        public DocumentCollection<Macro> Macros
        {
            get { return m_Macros; }
        }

        public DocumentCollection<Pan> Pans
        {
            get { return m_Pans; }
        }

        /// <summary>
        /// The simulation model file, relative to the document's folder or rooted; empty when none is linked.
        /// </summary>
        public string ProjectFile
        {
            get { return m_ProjectFile; }
            set { m_ProjectFile = value ?? ""; }
        }

        private string m_ProjectFile = "";

        /// <summary>
        /// The playback file that runs stand in for the model, if any (kept in the document file).
        /// </summary>
        public string PlaybackFile { get; private set; }

        /// <summary>
        /// Whether runs play a playback file back.
        /// </summary>
        public bool Playback
        {
            get { return !string.IsNullOrEmpty(PlaybackFile); }
        }

        public double TimeUnitsPerFrame { get; set; }

        public bool EnableArenaAnimation { get; set; }

        /// <summary>
        /// The build of the program that created the document.
        /// </summary>
        public string AppBuildNumberCreated { get; set; }

        /// <summary>
        /// The build of the program that saved the document last.
        /// </summary>
        public string AppBuildNumberModified { get; set; }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }

        private Library NewLibrary()
        {
            Library library = new Library();
            library.m_Owner = this;
            return library;
        }

        /// <summary>
        /// Keeps a copy of the header of the document's file.
        /// </summary>
        private void KeepHeader(FileContainer container)
        {
            m_Header = (XmlElement)new XmlDocument().ImportNode(container.Header, true);
        }

        internal override void Write(XmlElement element)
        {
            base.Write(element);
            SetAttribute(element, "ProjectFile", ProjectFile);
            SetAttribute(element, "PlaybackFile", PlaybackFile);
            element.SetAttribute("TimeUnitsPerFrame", XmlConvert.ToString(TimeUnitsPerFrame));
            element.SetAttribute("EnableArenaAnimation", XmlConvert.ToString(EnableArenaAnimation));
            SetAttribute(element, "AppBuildNumberCreated", AppBuildNumberCreated);
            SetAttribute(element, "AppBuildNumberModified", AppBuildNumberModified);
            m_Library.Write(AddElement(element, "Library"));
            m_Dashboards.Write(AddElement(element, "Dashboards"));
            m_Optimizations.Write(AddElement(element, "Optimizations"));
            m_Macros.Write(AddElement(element, "Macros"));
            m_Pans.Write(AddElement(element, "Pans"));
        }

        internal override void Read(XmlElement element)
        {
            base.Read(element);
            ProjectFile = GetAttribute(element, "ProjectFile");
            PlaybackFile = GetAttribute(element, "PlaybackFile");
            TimeUnitsPerFrame = XmlConvert.ToDouble(element.GetAttribute("TimeUnitsPerFrame"));
            EnableArenaAnimation = XmlConvert.ToBoolean(element.GetAttribute("EnableArenaAnimation"));
            AppBuildNumberCreated = GetAttribute(element, "AppBuildNumberCreated");
            AppBuildNumberModified = GetAttribute(element, "AppBuildNumberModified");
            m_Library.Read(element["Library"]);
            m_Dashboards.Read(element["Dashboards"]);
            m_Optimizations.Read(element["Optimizations"]);
            m_Macros.Read(element["Macros"]);
            m_Pans.Read(element["Pans"]);
        }
    }
}
