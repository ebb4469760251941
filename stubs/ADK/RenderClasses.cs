// Stand-in for the host framework's render classes (ELDENIA.ADK.UI.RenderClasses.RCBase): the tree nodes that
// show business classes in the explorers.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.RenderClasses
{
    /// <summary>A tree node showing one explorer business class (its Name is the business class's ID).</summary>
    public class RCBase : TreeNode
    {
        private readonly BCExplorerBase m_bc;
        private readonly IconDisplayFormat m_iconFormat;
        private readonly object m_context;

        public RCBase(BCExplorerBase bc, IconDisplayFormat iconFormat, bool withUpdateNode, object context)
        {
            m_bc = bc;
            m_iconFormat = iconFormat;
            m_context = context;
            UpdateNode(withUpdateNode);
        }

        private RCBase(string text, IconDisplayFormat iconFormat, object context)
            : base(text)
        {
            m_iconFormat = iconFormat;
            m_context = context;
        }

        /// <summary>The business class behind the node; null for an empty node.</summary>
        public BCBase SCReference
        {
            get { return m_bc; }
        }

        /// <summary>Whether a double click expands or collapses the node.</summary>
        public virtual bool ExpandOnDoubleClick
        {
            get { return true; }
        }

        /// <summary>A node without business class that shows a text (an error, "no data").</summary>
        public static RCBase CreateEmpty(string text, IconDisplayFormat iconFormat, object context)
        {
            return new RCBase(text, iconFormat, context);
        }

        /// <summary>Called when the node is selected in the tree.</summary>
        protected internal virtual void OnSelected()
        {
        }

        /// <summary>Passes an insert request to the business class.</summary>
        public bool Insert(InsertInfo info)
        {
            return m_bc != null && m_bc.Insert(info);
        }

        /// <summary>Refreshes text and icon; with <paramref name="withChildren"/> also rebuilds the child nodes.</summary>
        public void UpdateNode(bool withChildren)
        {
            if (m_bc == null)
            {
                return;
            }
            Name = m_bc.ID ?? string.Empty;
            Text = m_iconFormat == IconDisplayFormat.LargeIconOnly ? string.Empty : m_bc.Name;
            ImageKey = SelectedImageKey = m_bc.IconKey;
            GraphicsServiceProvider.Instance.GetPictureIndex(m_bc.IconKey);
            ForeColor = m_bc.ForeColor;
            if (withChildren)
            {
                Nodes.Clear();
                BCExplorerBase[] children = m_bc.GetChildren();
                if (children != null)
                {
                    List<BCExplorerBase> sorted = new List<BCExplorerBase>(children);
                    sorted.RemoveAll(child => child == null);
                    // A null comparer keeps the order GetChildren gave.
                    IComparer comparer = m_bc.Comparer;
                    if (comparer != null)
                    {
                        sorted.Sort((a, b) => comparer.Compare(a, b));
                    }
                    foreach (BCExplorerBase child in sorted)
                    {
                        Nodes.Add(child.GetRenderClass(m_context, m_iconFormat, true));
                    }
                }
                foreach (TreeNode node in Nodes)
                {
                    RCBase child = node as RCBase;
                    if (child != null && child.m_bc != null && child.m_bc.StartExpanded)
                    {
                        child.Expand();
                    }
                }
            }
        }
    }
}
