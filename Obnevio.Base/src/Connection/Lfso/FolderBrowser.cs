/*
 * Defines the options and results of a repository folder picker, plus a modal WinForms dialog that
 * shows the repository's entries as a tree. Show builds the dialog, runs it under the options'
 * parent window, and copies the selected node's entry path and id into the results; any exception
 * is caught into Error instead of being thrown. Each node carries its library entry in Tag. Folder
 * nodes start with one empty placeholder child so they show an expand sign, and Fill swaps it for
 * the real children the first time they expand. Before the dialog shows, FindPath reuses Fill to
 * open the tree down to the initial path.
 */
namespace Obnevio.Connection.Lfso
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// What the repository folder browser shows and returns.
    /// </summary>
    public class FolderBrowserOptions
    {
        /// <summary>
        /// Folders-only is the default; with FoldersOnly false, documents and shortcuts are both
        /// listed and pickable.
        /// </summary>
        public FolderBrowserOptions()
        {
            this.FoldersOnly = true;
        }

        /// <summary>
        /// The path of the entry selected when the browser opens.
        /// </summary>
        public string InitialPath { get; set; }

        public IWin32Window ParentWindow { get; set; }

        public RightToLeft RightToLeft { get; set; }

        /// <summary>
        /// The caller wants the entry id rather than its path.
        /// </summary>
        public bool ReturnId { get; set; }

        /// <summary>
        /// Only folders can be picked (else documents and shortcuts too).
        /// </summary>
        public bool FoldersOnly { get; set; }

        /// <summary>
        /// The help topic of the browser.
        /// </summary>
        public string HelpTopic { get; set; }
    }

    /// <summary>
    /// What the user did in the folder browser.
    /// </summary>
    public class FolderBrowserResults
    {
        public DialogResult Result { get; set; }

        public string SelectedPath { get; set; }

        public int SelectedEntryId { get; set; }

        /// <summary>
        /// The error that stopped the browser, or null.
        /// </summary>
        public Exception Error { get; set; }
    }

    /// <summary>
    /// A dialog showing the repository's folders as a tree, each read when it is expanded.
    /// </summary>
    internal sealed class FolderBrowserDialog : Form
    {
        private readonly TreeView tree = new TreeView();
        private readonly FolderBrowserOptions options;
        private readonly LFRepository repository;

        private FolderBrowserDialog(LFRepository repository, FolderBrowserOptions options)
        {
            this.repository = repository;
            this.options = options;
            this.Text = repository.DatabaseName;
            this.RightToLeft = options.RightToLeft;
            // Mirrored layout is turned on only for RightToLeft.Yes; Inherit and No leave it off.
            this.RightToLeftLayout = options.RightToLeft == RightToLeft.Yes;
            this.ClientSize = new Size(360, 420);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            // Buttons are placed from the bottom-right corner, OK to the left of Cancel with
            // 8-pixel gaps; their anchors keep them there when the dialog is resized.
            cancel.Location = new Point(this.ClientSize.Width - cancel.Width - 8, this.ClientSize.Height - cancel.Height - 8);
            ok.Location = new Point(cancel.Left - ok.Width - 8, cancel.Top);
            // The tree spans from 8 pixels in to 8 pixels above the buttons, and its four anchors
            // let it grow with the dialog.
            this.tree.SetBounds(8, 8, this.ClientSize.Width - 16, cancel.Top - 16);
            this.tree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tree.HideSelection = false;
            // Expanding a node reads its children only then, so large repositories are not walked
            // up front.
            this.tree.BeforeExpand += (sender, e) => this.Fill(e.Node);
            // OK is disabled whenever the new selection cannot be returned, such as a document
            // while FoldersOnly is set.
            this.tree.AfterSelect += (sender, e) => ok.Enabled = this.CanPick(e.Node);
            this.Controls.AddRange(new Control[] { this.tree, ok, cancel });
            this.AcceptButton = ok;
            this.CancelButton = cancel;

            // Entry id 1 is taken as the root folder; CreateNode labels it with the repository
            // name instead of its entry name.
            LFSO91Lib.ILFEntry root = repository.Database.GetEntryByID(1);
            TreeNode rootNode = this.CreateNode(root);
            this.tree.Nodes.Add(rootNode);
            // The root is selected when InitialPath is empty or any part of it is not found.
            this.tree.SelectedNode = this.FindPath(rootNode, options.InitialPath) ?? rootNode;
        }

        public static FolderBrowserResults Show(LFRepository repository, FolderBrowserOptions options)
        {
            // SelectedPath starts as InitialPath, so a cancel or an error hands the caller's path
            // back unchanged; SelectedEntryId stays 0 unless OK is pressed.
            FolderBrowserResults results = new FolderBrowserResults { Result = DialogResult.None, SelectedPath = options.InitialPath };
            try
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog(repository, options))
                {
                    results.Result = dialog.ShowDialog(options.ParentWindow);
                    if (results.Result == DialogResult.OK && dialog.tree.SelectedNode != null)
                    {
                        LFSO91Lib.ILFEntry entry = (LFSO91Lib.ILFEntry)dialog.tree.SelectedNode.Tag;
                        results.SelectedPath = entry.FullPath;
                        results.SelectedEntryId = entry.ID;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from building the dialog, such as reading the root or the initial
                // path, leaves Result at None.
                results.Error = ex;
            }
            return results;
        }

        private TreeNode CreateNode(LFSO91Lib.ILFEntry entry)
        {
            TreeNode node = new TreeNode(entry.ID == 1 ? this.repository.DatabaseName : entry.Name);
            node.Tag = entry;
            if (entry is LFSO91Lib.ILFFolder)
            {
                // The placeholder has a null Tag, which is how Fill tells an unread folder from a
                // read one.
                node.Nodes.Add(new TreeNode());
            }
            return node;
        }

        /// <summary>
        /// Reads the children of a folder node the first time it is expanded.
        /// </summary>
        private void Fill(TreeNode node)
        {
            LFSO91Lib.ILFFolder folder = node.Tag as LFSO91Lib.ILFFolder;
            // A read folder has zero children, several children, or a single child whose Tag is an
            // entry, so each folder is read at most once.
            if (folder == null || node.Nodes.Count != 1 || node.Nodes[0].Tag != null)
            {
                return;
            }
            node.Nodes.Clear();
            // Children are sorted by name, ignoring case in the current culture.
            foreach (LFSO91Lib.ILFEntry child in folder.GetChildren().Cast<LFSO91Lib.ILFEntry>().OrderBy(c => c.Name, StringComparer.CurrentCultureIgnoreCase))
            {
                if (!this.options.FoldersOnly || child is LFSO91Lib.ILFFolder)
                {
                    node.Nodes.Add(this.CreateNode(child));
                }
            }
        }

        private bool CanPick(TreeNode node)
        {
            return node != null && (!this.options.FoldersOnly || node.Tag is LFSO91Lib.ILFFolder);
        }

        /// <summary>
        /// Expands the tree down to the entry with the path ("\" separated), or null.
        /// </summary>
        private TreeNode FindPath(TreeNode node, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            // Empty parts are dropped, so "\A\\B\" walks A, then B, starting from the root; the
            // root's own name is not part of the path.
            foreach (string name in path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                this.Fill(node);
                // Matching is against node text, which is the entry name, ignoring case in the
                // current culture.
                node = node.Nodes.Cast<TreeNode>().FirstOrDefault(n => string.Equals(n.Text, name, StringComparison.CurrentCultureIgnoreCase));
                if (node == null)
                {
                    return null;
                }
            }
            return node;
        }
    }
}
