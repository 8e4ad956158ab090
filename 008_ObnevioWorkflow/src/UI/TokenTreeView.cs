/*
 * A tree of tokens that behaves like a set of clickable links rather than a selectable tree.
 * Selection is always cancelled. A left click on a node's label raises TokenClicked for token
 * nodes and then posts a focus change to PostClickFocusTarget, while other nodes just expand or
 * collapse. On mouse entry it snapshots the nodes so that mouse moves can show a hand cursor over
 * them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    public class TokenTreeView : TreeView
    {
        /// <summary>
        /// Held weakly so the tree does not keep the target control alive.
        /// </summary>
        WeakReference postClickFocusTarget;
        List<TreeNode> allNodes;

        public TokenTreeView()
            : base()
        {
        }

        public event EventHandler<EventArgs<Obnevio.Workflow.ComponentModel.Token>> TokenClicked;

        public Control PostClickFocusTarget
        {
            get
            {
                // Returns null both when nothing was set and when the target has been collected.
                // Setting null also reads back as null, because that weak reference is never
                // alive.
                if (postClickFocusTarget != null &&
                    postClickFocusTarget.IsAlive)
                    return (postClickFocusTarget.Target as Control);
                else
                    return null;
            }
            set
            {
                postClickFocusTarget = new WeakReference(value);
            }
        }

        protected virtual void OnTokenClicked(EventArgs<Obnevio.Workflow.ComponentModel.Token> e)
        {
            if (TokenClicked != null)
                TokenClicked(this, e);
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            // Cancelling every selection keeps nodes from highlighting; clicks are handled in
            // OnNodeMouseClick instead.
            e.Cancel = true;
            base.OnBeforeSelect(e);
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Bounds covers only the node's label, so clicks on the indent or expand-glyph
                // area are ignored here. The base method is not called, so NodeMouseClick
                // subscribers are not notified.
                if (e.Node.Bounds.Contains(e.Location))
                {
                    Token t = GetTokenFromNode(e.Node);

                    if (t != null)
                    {
                        OnTokenClicked(new Obnevio.EventArgs<Obnevio.Workflow.ComponentModel.Token>(t));
                        // Posted with BeginInvoke so the focus moves only after the click
                        // handling, including TokenClicked handlers, has returned.
                        BeginInvoke(new VoidDelegate(GiveFocusToPostClickFocusTarget));
                    }
                    else
                    {
                        if (e.Node.IsExpanded)
                            e.Node.Collapse();
                        else
                            e.Node.Expand();
                    }
                }
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // The list is rebuilt on each entry, so nodes added while the pointer stays inside are
            // missed until it leaves and re-enters.
            allNodes = GetAllNodes();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            foreach (TreeNode node in allNodes)
            {
                if (node.Bounds.Contains(e.Location))
                {
                    Cursor = Cursors.Hand;
                    return;
                }
            }

            Cursor = Cursors.Default;
        }

        [System.Diagnostics.DebuggerStepThrough]
        protected override void WndProc(ref Message m)
        {
            // Messages with code 20 are marked handled by clearing Msg and never reach the base
            // TreeView.
            if (m.Msg == 20)
            {
                m.Msg = 0;
                return;
            }

            base.WndProc(ref m);
        }

        private List<TreeNode> GetAllNodes()
        {
            List<TreeNode> list = new List<TreeNode>();
            Queue<TreeNode> queue = new Queue<TreeNode>();

            // Only the first top-level node is enqueued, so the result holds that node and its
            // descendants in breadth-first order. An empty tree yields an empty list.
            if (Nodes.Count > 0)
                queue.Enqueue(Nodes[0]);

            while (queue.Count > 0)
            {
                TreeNode node = queue.Dequeue();
                list.Add(node);

                if (node.Nodes.Count > 0)
                {
                    foreach (TreeNode n in node.Nodes)
                        queue.Enqueue(n);
                }
            }


            return list;
        }

        private void GiveFocusToPostClickFocusTarget()
        {
            if (PostClickFocusTarget != null)
                PostClickFocusTarget.Focus();
        }

        private Token GetTokenFromNode(TreeNode node)
        {
            Token t = null;

            if (node.Tag is Token)
                t = node.Tag as Token;
            else if (node.Tag is FilteredTokenTreeView.Node)
                t = (node.Tag as FilteredTokenTreeView.Node).Token;

            // A token with a null or empty Name counts as no token, so its node toggles expansion
            // instead of raising TokenClicked.
            if (t != null && !String.IsNullOrEmpty(t.Name))
                return t;
            else
                return null;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // TokenTreeView
            //
            this.Indent = 8;
            this.ResumeLayout(false);

        }
    }
}
