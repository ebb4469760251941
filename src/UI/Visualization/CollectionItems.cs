using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// The items of a collection editor together with their rows in its list view: row i shows the
    /// index i in the first column and the item's text in the second, and holds the item as its tag.
    /// </summary>
    public class CollectionItems<TItem> : IEnumerable<TItem>
    {
        private ListView m_listView;
        private List<TItem> m_items = new List<TItem>();

        public CollectionItems(ListView listView)
        {
            m_listView = listView;
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public TItem this[int index]
        {
            get { return m_items[index]; }
        }

        public void Clear()
        {
            m_items.Clear();
            m_listView.Items.Clear();
        }

        public void Add(TItem item, string text)
        {
            m_items.Add(item);
            ListViewItem row = new ListViewItem(new string[] { (m_items.Count - 1).ToString(CultureInfo.CurrentCulture), text });
            row.Tag = item;
            m_listView.Items.Add(row);
        }

        public void RemoveAt(int index)
        {
            m_items.RemoveAt(index);
            m_listView.Items.RemoveAt(index);
            Renumber(index);
        }

        /// <summary>
        /// Moves the item, with its row, to the new index.
        /// </summary>
        public void Move(int newIndex, TItem item)
        {
            int oldIndex = m_items.IndexOf(item);
            if (oldIndex < 0 || oldIndex == newIndex)
            {
                return;
            }
            ListViewItem row = m_listView.Items[oldIndex];
            m_items.RemoveAt(oldIndex);
            m_listView.Items.RemoveAt(oldIndex);
            m_items.Insert(newIndex, item);
            m_listView.Items.Insert(newIndex, row);
            Renumber(System.Math.Min(oldIndex, newIndex));
        }

        public IEnumerator<TItem> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        /// <summary>
        /// Rewrites the index column from the given row on.
        /// </summary>
        private void Renumber(int from)
        {
            for (int i = from; i < m_listView.Items.Count; i++)
            {
                m_listView.Items[i].Text = i.ToString(CultureInfo.CurrentCulture);
            }
        }
    }
}
