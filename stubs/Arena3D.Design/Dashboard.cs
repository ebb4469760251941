// Stand-in for the visualization document's items (ELDENIA.Arena3D.Design.Dashboard, Optimization, Macro, Pan):
// named objects of the document; a dashboard also holds its stored layout and whether it opens at the start of a run.
using System.Xml;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.Arena3D.Design
{
    /// <summary>
    /// A dashboard of the document: name, auto-start flag and stored layout.
    /// </summary>
    public class Dashboard : DataObject
    {
        private Panel m_Layout;

        internal Dashboard()
        {
            m_Layout = NewLayout();
        }

        /// <summary>
        /// Whether the dashboard opens when a run starts.
        /// </summary>
        public bool AutoStart { get; set; }

        /// <summary>
        /// The root panel of the stored layout (empty for a new dashboard).
        /// </summary>
        public Panel Layout
        {
            get { return m_Layout; }
        }

        /// <summary>
        /// Takes the dashboard out of the document.
        /// </summary>
        public void Remove()
        {
            RemoveFromCollection();
        }

        private Panel NewLayout()
        {
            Panel panel = new Panel();
            panel.m_Owner = this;
            return panel;
        }

        internal override void Write(XmlElement element)
        {
            base.Write(element);
            element.SetAttribute("AutoStart", XmlConvert.ToString(AutoStart));
            m_Layout.Write(AddElement(element, "Layout"));
        }

        internal override void Read(XmlElement element)
        {
            base.Read(element);
            AutoStart = XmlConvert.ToBoolean(element.GetAttribute("AutoStart"));
            m_Layout = NewLayout();
            XmlElement layout = element["Layout"];
            if (layout != null)
            {
                m_Layout.Read(layout);
            }
        }

        internal override void Renew()
        {
            base.Renew();
            m_Layout.Renew();
        }
    }

    /// <summary>
    /// An optimization of the document (its name).
    /// </summary>
    public class Optimization : DataObject
    {
        internal Optimization()
        {
        }
    }

    /// <summary>
    /// A macro of the document (its name).
    /// </summary>
    public class Macro : DataObject
    {
        internal Macro()
        {
        }
    }

    /// <summary>
    /// A process analyzer set of the document (its name).
    /// </summary>
    public class Pan : DataObject
    {
        internal Pan()
        {
        }

        /// <summary>
        /// Takes the pan out of the document.
        /// </summary>
        public void Remove()
        {
            RemoveFromCollection();
        }
    }
}
