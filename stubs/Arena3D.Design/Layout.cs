// Stand-in for the document's stored dashboard layout (ELDENIA.Arena3D.Design.Panel, Container, Control and
// IControl; ELDENIA.Arena3D.Design.Layout.IPanel and IContainer): a tree of panels, each holding nothing, one
// control or one split container with two panels.
using Orientation = System.Windows.Forms.Orientation;
using System.Xml;
using ELDENIA.Arena3D.Design.Layout;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.Arena3D.Design.Layout
{
    /// <summary>
    /// A panel of a stored layout: its component is an <see cref="IContainer"/>, an <see cref="IControl"/> or null.
    /// </summary>
    public interface IPanel
    {
        object Component { get; }

        /// <summary>
        /// Replaces the component with a new, empty split container and returns it.
        /// </summary>
        IContainer SetComponentContainer();

        /// <summary>
        /// Replaces the component with a new, empty control and returns it.
        /// </summary>
        IControl SetComponentControl();
    }

    /// <summary>
    /// A split of a stored layout into two panels.
    /// </summary>
    public interface IContainer
    {
        double DistanceRatio { get; set; }

        Orientation Orientation { get; set; }

        IPanel Panel1 { get; }

        IPanel Panel2 { get; }

        /// <summary>
        /// Replaces the first panel with a new, empty one and returns it.
        /// </summary>
        IPanel SetPanel1Panel();

        /// <summary>
        /// Replaces the second panel with a new, empty one and returns it.
        /// </summary>
        IPanel SetPanel2Panel();
    }
}

namespace ELDENIA.Arena3D.Design
{
    /// <summary>
    /// A control of a stored layout: its class name, index, name and its properties (an XML string).
    /// </summary>
    public interface IControl
    {
        string Type { get; set; }

        int Index { get; set; }

        string Name { get; set; }

        string PropertyBag { get; set; }
    }

    /// <summary>
    /// A panel of a dashboard's layout.
    /// </summary>
    public class Panel : DataObject, IPanel
    {
        private DataObject m_Component;

        internal Panel()
        {
        }

        /// <summary>
        /// A <see cref="Control"/>, a <see cref="Container"/> or null.
        /// </summary>
        public object Component
        {
            get { return m_Component; }
        }

        public IContainer SetComponentContainer()
        {
            return (IContainer)SetComponent(new Container());
        }

        public IControl SetComponentControl()
        {
            return (IControl)SetComponent(new Control());
        }

        private DataObject SetComponent(DataObject component)
        {
            component.m_Owner = this;
            m_Component = component;
            return component;
        }

        internal override void Write(XmlElement element)
        {
            base.Write(element);
            if (m_Component != null)
            {
                m_Component.Write(AddElement(element, m_Component.ElementName));
            }
        }

        internal override void Read(XmlElement element)
        {
            base.Read(element);
            m_Component = null;
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child != null)
                {
                    DataObject component = child.Name == "Container" ? (DataObject)new Container() : new Control();
                    component.Read(child);
                    SetComponent(component);
                    break;
                }
            }
        }

        internal override void Renew()
        {
            base.Renew();
            if (m_Component != null)
            {
                m_Component.Renew();
            }
        }
    }

    /// <summary>
    /// A split of a dashboard's layout into two panels.
    /// </summary>
    public class Container : DataObject, IContainer
    {
        private Panel m_Panel1;
        private Panel m_Panel2;

        internal Container()
        {
            // negative: the split's default (the layout panel's convention)
            DistanceRatio = -1;
        }

        public double DistanceRatio { get; set; }

        public Orientation Orientation { get; set; }

        /// <summary>
        /// The first panel, or null when it is empty.
        /// </summary>
        public Panel Panel1
        {
            get { return m_Panel1; }
        }

        /// <summary>
        /// The second panel, or null when it is empty.
        /// </summary>
        public Panel Panel2
        {
            get { return m_Panel2; }
        }

        IPanel IContainer.Panel1
        {
            get { return m_Panel1; }
        }

        IPanel IContainer.Panel2
        {
            get { return m_Panel2; }
        }

        public IPanel SetPanel1Panel()
        {
            m_Panel1 = NewPanel();
            return m_Panel1;
        }

        public IPanel SetPanel2Panel()
        {
            m_Panel2 = NewPanel();
            return m_Panel2;
        }

        private Panel NewPanel()
        {
            Panel panel = new Panel();
            panel.m_Owner = this;
            return panel;
        }

        internal override void Write(XmlElement element)
        {
            base.Write(element);
            element.SetAttribute("DistanceRatio", XmlConvert.ToString(DistanceRatio));
            element.SetAttribute("Orientation", Orientation.ToString());
            WritePanel(element, "Panel1", m_Panel1);
            WritePanel(element, "Panel2", m_Panel2);
        }

        private static void WritePanel(XmlElement element, string name, Panel panel)
        {
            if (panel != null)
            {
                panel.Write(AddElement(element, name));
            }
        }

        internal override void Read(XmlElement element)
        {
            base.Read(element);
            DistanceRatio = XmlConvert.ToDouble(element.GetAttribute("DistanceRatio"));
            Orientation = (Orientation)System.Enum.Parse(typeof(Orientation), element.GetAttribute("Orientation"));
            m_Panel1 = ReadPanel(element["Panel1"]);
            m_Panel2 = ReadPanel(element["Panel2"]);
        }

        private Panel ReadPanel(XmlElement element)
        {
            if (element == null)
            {
                return null;
            }
            Panel panel = NewPanel();
            panel.Read(element);
            return panel;
        }

        internal override void Renew()
        {
            base.Renew();
            if (m_Panel1 != null)
            {
                m_Panel1.Renew();
            }
            if (m_Panel2 != null)
            {
                m_Panel2.Renew();
            }
        }
    }

    /// <summary>
    /// A control of a dashboard's layout.
    /// </summary>
    public class Control : DataObject, IControl
    {
        internal Control()
        {
        }

        /// <summary>
        /// The control's class name, e.g. "PictureControl".
        /// </summary>
        public string Type { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// The control's properties, an XML string of the control's own.
        /// </summary>
        public string PropertyBag { get; set; }

        internal override void Write(XmlElement element)
        {
            base.Write(element);
            SetAttribute(element, "Type", Type);
            element.SetAttribute("Index", XmlConvert.ToString(Index));
            if (PropertyBag != null)
            {
                AddElement(element, "PropertyBag").InnerText = PropertyBag;
            }
        }

        internal override void Read(XmlElement element)
        {
            base.Read(element);
            Type = GetAttribute(element, "Type");
            Index = XmlConvert.ToInt32(element.GetAttribute("Index"));
            XmlElement bag = element["PropertyBag"];
            PropertyBag = bag == null ? null : bag.InnerText;
        }
    }
}
