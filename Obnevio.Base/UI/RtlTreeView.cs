namespace Obnevio.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A tree view that reads right-to-left when its parent does (mirrored layout), keeps an
    /// image list of its own, and lets the user drag nodes onto other nodes: a move, or a copy
    /// with Ctrl held. Subclasses say what may be dragged where and carry the change out through
    /// the virtual members.
    /// </summary>
    public class RtlTreeView : TreeView
    {
        public RtlTreeView()
        {
            this.ImageList = new ImageList();
            this.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            this.ImageList.ImageSize = new Size(16, 16);
            this.RightToLeftLayout = true;
        }

        /// <summary>
        /// Whether the node may be dragged.
        /// </summary>
        protected virtual bool CanDrag(TreeNode node)
        {
            return node != null && node.Parent != null;
        }

        /// <summary>
        /// Whether the node can hold other nodes (a drop on it adds to it, else it goes beside
        /// it).
        /// </summary>
        protected virtual bool IsComposite(TreeNode node)
        {
            return node != null;
        }

        protected virtual bool IsDragMoveAllowed(TreeNode source, TreeNode target)
        {
            return source != null && target != null && source != target && !IsAncestor(source, target);
        }

        protected virtual bool IsDragCopyAllowed(TreeNode source, TreeNode target)
        {
            return source != null && target != null && !IsAncestor(source, target);
        }

        protected virtual void AddTreeNode(TreeNode node, TreeNode parent, int index)
        {
            TreeNodeCollection nodes = parent != null ? parent.Nodes : this.Nodes;
            if (index < 0 || index > nodes.Count)
            {
                nodes.Add(node);
            }
            else
            {
                nodes.Insert(index, node);
            }
        }

        protected virtual void DeleteTreeNode(TreeNode node)
        {
            node.Remove();
        }

        protected virtual void MoveTreeNode(TreeNode node, TreeNode parent, int index)
        {
            TreeNodeCollection nodes = parent != null ? parent.Nodes : this.Nodes;
            if (node.Parent == parent && node.Index < index)
            {
                index--;
            }
            node.Remove();
            AddTreeNode(node, parent, index);
        }

        protected virtual void CopyTreeNode(TreeNode sourceNode, TreeNode parent, int index)
        {
            AddTreeNode((TreeNode)sourceNode.Clone(), parent, index);
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            TreeNode node = e.Item as TreeNode;
            if (this.AllowDrop && e.Button == MouseButtons.Left && CanDrag(node))
            {
                this.DoDragDrop(node, DragDropEffects.Move | DragDropEffects.Copy);
            }
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            drgevent.Effect = GetEffect(drgevent);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            DragDropEffects effect = GetEffect(drgevent);
            TreeNode source = (TreeNode)drgevent.Data.GetData(typeof(TreeNode));
            TreeNode target;
            int index;
            if (effect == DragDropEffects.None || !GetDropPlace(drgevent, out target, out index))
            {
                return;
            }
            if (effect == DragDropEffects.Copy)
            {
                CopyTreeNode(source, target, index);
            }
            else
            {
                MoveTreeNode(source, target, index);
            }
        }

        private static bool IsAncestor(TreeNode ancestor, TreeNode node)
        {
            for (TreeNode current = node; current != null; current = current.Parent)
            {
                if (current == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The node the dragged one goes into and its index there: into a composite node under the
        /// mouse (at its end), else beside the node under the mouse.
        /// </summary>
        private bool GetDropPlace(DragEventArgs e, out TreeNode parent, out int index)
        {
            TreeNode over = this.GetNodeAt(this.PointToClient(new Point(e.X, e.Y)));
            parent = null;
            index = -1;
            if (over == null)
            {
                return false;
            }
            if (IsComposite(over))
            {
                parent = over;
                index = over.Nodes.Count;
            }
            else
            {
                parent = over.Parent;
                index = over.Index + 1;
            }
            return parent != null;
        }

        private DragDropEffects GetEffect(DragEventArgs e)
        {
            TreeNode source = e.Data.GetDataPresent(typeof(TreeNode)) ? (TreeNode)e.Data.GetData(typeof(TreeNode)) : null;
            TreeNode target;
            int index;
            if (source == null || source.TreeView != this || !GetDropPlace(e, out target, out index))
            {
                return DragDropEffects.None;
            }
            bool copy = (e.KeyState & 8) != 0;
            if (copy && IsDragCopyAllowed(source, target))
            {
                return DragDropEffects.Copy;
            }
            return IsDragMoveAllowed(source, target) ? DragDropEffects.Move : DragDropEffects.None;
        }
    }
}
