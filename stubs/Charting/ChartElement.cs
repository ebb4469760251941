// Stand-in for System.Windows.Forms.DataVisualization.Charting: the base classes of the chart elements and their collections.
using System.Collections.ObjectModel;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// Base of every part of a chart. It knows its owner (an element or the chart), so that a change repaints the chart.
    /// </summary>
    public abstract class ChartElement
    {
        private object m_tag;
        internal object m_owner;

        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        internal Chart Chart
        {
            get
            {
                object owner = m_owner;
                while (owner is ChartElement)
                {
                    owner = ((ChartElement)owner).m_owner;
                }
                return owner as Chart;
            }
        }

        /// <summary>Repaints the chart that holds this element, if any.</summary>
        protected void Invalidate()
        {
            Chart chart = Chart;
            if (chart != null)
            {
                chart.Invalidate();
            }
        }
    }

    /// <summary>A chart element with a name, unique within its collection.</summary>
    public abstract class ChartNamedElement : ChartElement
    {
        private string m_name = string.Empty;

        public virtual string Name
        {
            get { return m_name; }
            set { m_name = value ?? string.Empty; Invalidate(); }
        }
    }

    /// <summary>A list of chart elements that hands its owner to every element put into it.</summary>
    public class ChartElementCollection<T> : Collection<T> where T : ChartElement
    {
        private readonly object m_owner;

        internal ChartElementCollection(object owner)
        {
            m_owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            item.m_owner = m_owner;
            base.InsertItem(index, item);
            Changed();
        }

        protected override void SetItem(int index, T item)
        {
            item.m_owner = m_owner;
            base.SetItem(index, item);
            Changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed();
        }

        private void Changed()
        {
            Control chart = m_owner as Control ?? (m_owner is ChartElement ? ((ChartElement)m_owner).Chart : null);
            if (chart != null)
            {
                chart.Invalidate();
            }
        }
    }

    /// <summary>
    /// A list of named chart elements: an element added without a name gets the first free one of the form
    /// "&lt;type&gt;1", "&lt;type&gt;2" ...; a second element of the same name is refused.
    /// </summary>
    public class ChartNamedElementCollection<T> : ChartElementCollection<T> where T : ChartNamedElement
    {
        internal ChartNamedElementCollection(object owner)
            : base(owner)
        {
        }

        public T this[string name]
        {
            get
            {
                T item = FindByName(name);
                if (item == null)
                {
                    throw new ArgumentException("No element named '" + name + "'.", "name");
                }
                return item;
            }
        }

        public T FindByName(string name)
        {
            foreach (T item in this)
            {
                if (item.Name == name)
                {
                    return item;
                }
            }
            return null;
        }

        protected override void InsertItem(int index, T item)
        {
            if (string.IsNullOrEmpty(item.Name))
            {
                int n = 1;
                while (FindByName(typeof(T).Name + n) != null)
                {
                    n++;
                }
                item.Name = typeof(T).Name + n;
            }
            else if (FindByName(item.Name) != null)
            {
                throw new ArgumentException("An element named '" + item.Name + "' exists already.", "item");
            }
            base.InsertItem(index, item);
        }
    }
}
