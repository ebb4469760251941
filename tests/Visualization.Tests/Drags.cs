using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ELDENIA.ADK.UI;

namespace Visualization.Tests
{
    /// <summary>Drags as the mouse does: from a node of the shell's explorer, and over and onto a control.</summary>
    internal static class Drags
    {
        /// <summary>Starts the drag of an explorer node; returns what the explorer hands to DoDragDrop, null when it starts none.</summary>
        public static IDataObject DragFrom(TreeNode node)
        {
            IDataObject dragged = null;
            ShellWindow.TestDrag = data => dragged = data;
            try
            {
                typeof(TreeView).GetMethod("OnItemDrag", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(node.TreeView, new object[] { new ItemDragEventArgs(MouseButtons.Left, node) });
            }
            finally
            {
                ShellWindow.TestDrag = null;
            }
            return dragged;
        }

        /// <summary>Drags <paramref name="data"/> over <paramref name="target"/> and drops it; returns the effect shown.</summary>
        public static DragDropEffects Drop(Control target, object data, int keys = 0, Point at = default(Point))
        {
            DragEventArgs e = new DragEventArgs(data as IDataObject ?? new DataObject(data), keys, at.X, at.Y,
                DragDropEffects.Copy | DragDropEffects.Move, DragDropEffects.Copy);
            ((IDropTarget)target).OnDragOver(e);
            ((IDropTarget)target).OnDragDrop(e);
            return e.Effect;
        }

        /// <summary>Drops <paramref name="data"/> on an explorer node.</summary>
        public static DragDropEffects Drop(TreeNode node, IDataObject data)
        {
            return Drop(node.TreeView, data, 0, node.TreeView.PointToScreen(node.Bounds.Location + new Size(1, 1)));
        }
    }
}
