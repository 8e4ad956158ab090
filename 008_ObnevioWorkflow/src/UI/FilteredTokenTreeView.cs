/*
 * Shows the tokens available to a workflow activity as a filterable tree grouped under the
 * activity hierarchy, and relays clicks on tokens to the host. SetContext calls BuildTree, which
 * builds a complete Node model from the root proxy and a token list. UpdateTree then rebuilds the
 * visible TreeNodes from that model with the current filter applied, so the model always keeps
 * every node while the TreeView shows only the matching subset. Filter edits go through
 * ApplyFilter, expand and collapse events record each node's remembered state, and BeforeExpand
 * replaces delay-loaded placeholder tokens with their loaded tokens. rootNode is only set by
 * BuildTree, so SetContext has to run before the filter or expand paths rebuild anything.
 */
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The non-generic IComparer is installed as the TreeView's node sorter, and the Token comparer
    /// sorts delay-loaded tokens by name.
    /// </summary>
    public class FilteredTokenTreeView : RtlUserControl, IComparer, IComparer<Obnevio.Workflow.ComponentModel.Token>
    {
        // Fields
        private IContainer components;
        /// <summary>
        /// Holds images under string keys: the constructor adds the fixed group and property keys,
        /// and GetImageKey adds one entry per proxy type, keyed by its assembly-qualified name.
        /// </summary>
        private System.Windows.Forms.ImageList uxImageList;
        private System.Windows.Forms.Label uxNoTokensLabel;
        /// <summary>
        /// Shows a still bitmap of the token tree on top of it while ApplyFilter clears and refills
        /// the tree.
        /// </summary>
        private System.Windows.Forms.PictureBox uxRevengeOfTheHideyScreen;
        /// <summary>
        /// Root of the full model. It keeps every node whatever the filter is, and UpdateTree
        /// copies the matching part of it into uxTokens.
        /// </summary>
        private Node rootNode;
        private Obnevio.UI.SearchTextBox uxFilter;
        private Obnevio.Workflow.UI.TokenTreeView uxTokens;


        // Events
        public event EventHandler<TokenDelayLoadedEventArgs> TokenDelayLoaded;

        /// <summary>
        /// Raised again from the inner tree's click, with this control as the sender.
        /// </summary>
        public event EventHandler<EventArgs<Obnevio.Workflow.ComponentModel.Token>> TokenClicked;

        // Properties
        public Control PostClickFocusTarget
        {
            get { return this.uxTokens.PostClickFocusTarget; }
            set { this.uxTokens.PostClickFocusTarget = value; }
        }

        // Methods
        public FilteredTokenTreeView()
        {
            // Must come first because uxTokens and uxImageList are created inside
            // InitializeComponent.
            this.InitializeComponent();
            this.uxTokens.TokenClicked += new EventHandler<EventArgs<Obnevio.Workflow.ComponentModel.Token>>(this.Tokens_TokenClicked);
            // Each resource icon is loaded at 16x16, copied to a bitmap and then disposed. The
            // keys match the ImageKey strings that BuildTree assigns to group nodes.
            using (Icon propertyIcon = new Icon(global::Obnevio.Workflow.Resources.SelectionIndicator, 0x10, 0x10))
            {
                this.uxImageList.Images.Add("property", propertyIcon.ToBitmap());
            }
            using (Icon globalIcon = new Icon(global::Obnevio.Workflow.CommonWorkflowTokens.GlobalTokens, 0x10, 0x10))
            {
                this.uxImageList.Images.Add("GlobalTokens", globalIcon.ToBitmap());
            }
            using (Icon inputIcon = new Icon(global::Obnevio.Workflow.CommonWorkflowTokens.InputParameterTokens, 0x10, 0x10))
            {
                this.uxImageList.Images.Add("InputParameterTokens", inputIcon.ToBitmap());
            }
            using (Icon outputIcon = new Icon(global::Obnevio.Workflow.CommonWorkflowTokens.OutputParameterTokens, 0x10, 0x10))
            {
                this.uxImageList.Images.Add("OutputParameterTokens", outputIcon.ToBitmap());
            }
            using (Icon businessProcessIcon = new Icon(global::Obnevio.Workflow.CommonWorkflowTokens.BusinessProcessTokens, 0x10, 0x10))
            {
                this.uxImageList.Images.Add("BusinessProcessTokens", businessProcessIcon.ToBitmap());
            }
        }

        /// <summary>
        /// Copies the tokens into a fresh list because BuildTree removes each token it places,
        /// which leaves the caller's sequence untouched. A null sequence gives an empty list, so
        /// the tree holds only the bare root activity and UpdateTree shows the no-tokens label.
        /// </summary>
        public void SetContext(IActivityProxyEx currentProxy, IEnumerable<Token> availableTokens)
        {
            List<Obnevio.Workflow.ComponentModel.Token> tokens = new List<Obnevio.Workflow.ComponentModel.Token>();
            if (availableTokens != null)
            {
                tokens.AddRange(availableTokens);
            }
            // Null parents mark this as the root call, which lets BuildTree group unprefixed
            // tokens and assign rootNode.
            this.BuildTree(currentProxy, tokens, null, null);
            this.uxTokens.SuspendLayout();
            // An empty filter makes every token pass, and each node opens or closes according to
            // its remembered ShouldBeExpanded.
            this.UpdateTree(this.rootNode, string.Empty);
            this.uxTokens.ResumeLayout();
        }

        /// <summary>
        /// Searches the top-level nodes in order and stops at the first subtree that contains a
        /// branch whose text equals the proxy's display name.
        /// </summary>
        public void EnsureVisible(IActivityProxyEx proxy)
        {
            foreach (TreeNode node in this.uxTokens.Nodes)
            {
                if (this.EnsureVisible(node, proxy))
                {
                    return;
                }
            }
        }

        // Helpers
        protected override void Dispose(bool disposing)
        {
            if ((disposing && (this.components != null)))
            {
                this.components.Dispose();
            }
            // The picture box image is a bitmap snapshot owned by this control, so it is disposed
            // before the box itself.
            if (disposing && (this.uxRevengeOfTheHideyScreen != null))
            {
                if (this.uxRevengeOfTheHideyScreen.Image != null)
                {
                    this.uxRevengeOfTheHideyScreen.Image.Dispose();
                    this.uxRevengeOfTheHideyScreen.Image = null;
                }
                this.uxRevengeOfTheHideyScreen.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Loads the activity image only the first time a proxy type is seen and reuses the cached
        /// entry after that. When the factory returns null, nothing is cached and null is returned,
        /// so the node has no image and later calls ask the factory again.
        /// </summary>
        private string GetImageKey(IActivityProxyEx proxy)
        {
            Type key = proxy.GetType();
            if (!this.uxImageList.Images.ContainsKey(key.AssemblyQualifiedName))
            {
                Image activityImage = ActivityUIFactory.GetActivityImage(key, 1.0M, false);
                if (activityImage != null)
                {
                    this.uxImageList.Images.Add(key.AssemblyQualifiedName, activityImage);
                }
                else
                {
                    return null;
                }
            }
            return key.AssemblyQualifiedName;
        }

        /// <summary>
        /// An empty filter matches everything. Otherwise the lowered node text must contain the
        /// filter, which callers pass already lowered, so "ord" matches "OrderId". Delay-loaded
        /// placeholders always pass so they stay visible and can still be expanded to load.
        /// </summary>
        private bool DoesNodeSatisfyFilter(Node node, string filter)
        {
            return (string.IsNullOrEmpty(filter)
                || node.TreeNode.Text.ToLower().Contains(filter)
                || (node.Token is CustomToken && ((CustomToken)node.Token).IsDelayLoadedToken));
        }

        /// <summary>
        /// Works recursively from the model. It clears parentNode's visible children and re-adds
        /// only those that survive. A node with model children is added only if at least one
        /// descendant survived, and its own text is not tested. A leaf is added only if it holds a
        /// token that passes the filter. The sorter is removed during the rebuild so additions keep
        /// model order until the root step reinstates it.
        /// </summary>
        private void UpdateTree(Node parentNode, string filter)
        {
            this.uxTokens.TreeViewNodeSorter = null;
            parentNode.TreeNode.Nodes.Clear();
            foreach (Node node in parentNode.Children)
            {
                if (node.Children.Count > 0)
                {
                    this.UpdateTree(node, filter);
                    if (node.TreeNode.Nodes.Count > 0)
                    {
                        // While a filter is active, every surviving branch is opened so matches
                        // are visible. Without a filter, the state the user last chose is
                        // restored.
                        if (node.ShouldBeExpanded || !string.IsNullOrEmpty(filter))
                        {
                            node.TreeNode.Expand();
                        }
                        else
                        {
                            node.TreeNode.Collapse();
                        }
                        parentNode.TreeNode.Nodes.Add(node.TreeNode);
                    }
                }
                else if (node.Token != null && DoesNodeSatisfyFilter(node, filter))
                {
                    if (node.ShouldBeExpanded || !String.IsNullOrEmpty(filter))
                    {
                        node.TreeNode.Expand();
                    }
                    else
                    {
                        node.TreeNode.Collapse();
                    }
                    parentNode.TreeNode.Nodes.Add(node.TreeNode);
                }
            }
            // Only the outermost call swaps the rebuilt root into the control. If nothing
            // survived, the tree is hidden and the no-tokens label takes its place.
            if (parentNode == this.rootNode)
            {
                this.uxTokens.Nodes.Clear();
                if (parentNode.TreeNode.Nodes.Count > 0)
                {
                    this.uxTokens.Visible = true;
                    this.uxNoTokensLabel.Visible = false;
                    if (this.rootNode.ShouldBeExpanded || !string.IsNullOrEmpty(filter))
                    {
                        this.rootNode.TreeNode.Expand();
                    }
                    else
                    {
                        this.rootNode.TreeNode.Collapse();
                    }
                    // Setting the sorter makes the TreeView order its nodes with IComparer.Compare
                    // below.
                    this.uxTokens.TreeViewNodeSorter = this;
                    this.uxTokens.Nodes.Add(this.rootNode.TreeNode);
                    return;
                }
                this.uxTokens.Visible = false;
                this.uxNoTokensLabel.Visible = true;
            }
        }

        /// <summary>
        /// Walks the proxy hierarchy depth-first and claims every token whose ActivityName equals
        /// the proxy's SafeName. Claimed tokens are removed from the shared list, so each token
        /// lands under the first matching proxy visited and descendants only see what is left.
        /// Model order becomes display order: the proxy's own tokens and groups in first-seen
        /// order, then prefix groups, then child activities.
        /// </summary>
        private void BuildTree(IActivityProxyEx proxy, List<Obnevio.Workflow.ComponentModel.Token> tokens, TreeNode parentTreeNode, Node parentNode)
        {
            TreeNode activityTreeNode = new TreeNode(proxy.DisplayName);
            activityTreeNode.ImageKey = this.GetImageKey(proxy);
            activityTreeNode.SelectedImageKey = activityTreeNode.ImageKey;
            Node activityNode = new Node(activityTreeNode, proxy);
            activityTreeNode.Tag = activityNode;
            Node globalNode = null;
            Node inputNode = null;
            Node outputNode = null;
            Node businessProcessNode = null;
            int index = 0;
            int count = tokens.Count;
            Dictionary<string, List<Obnevio.Workflow.ComponentModel.Token>> tokensByPrefix = null;
            // count is fixed before the loop and i only counts passes, while index is the live
            // position that advances only past kept tokens, because RemoveAt shifts later items
            // down. For [A(x), B(y), C(x)] and proxy x: A is removed, leaving [B, C] at index 0; B
            // is kept and index becomes 1; C is removed, leaving [B].
            for (int i = 0; i < count; i++)
            {
                Obnevio.Workflow.ComponentModel.Token token = tokens[index];
                // Grouping by flag happens only in the root call. In a nested call, a flagged
                // token whose name matches fails this test and falls to the next branch as a plain
                // property node. Group nodes are created lazily and carry the proxy, not a token.
                if (token.HasMetaFlag(TokenMetaFlags.NoActivityName) && token.ActivityName == proxy.SafeName && parentTreeNode == null)
                {
                    TreeNode tokenTreeNode = new TreeNode(token.Name);
                    tokenTreeNode.Name = token.Name;
                    tokenTreeNode.ImageKey = "property";
                    tokenTreeNode.SelectedImageKey = "property";
                    tokenTreeNode.ForeColor = Color.Blue;
                    Node tokenNode = new Node(tokenTreeNode, token);
                    tokenTreeNode.Tag = tokenNode;
                    tokens.RemoveAt(index);
                    if (token.HasMetaFlag(TokenMetaFlags.InputParameter))
                    {
                        if (inputNode == null)
                        {
                            TreeNode inputTreeNode = new TreeNode(CommonWorkflowTokens.InputParametersTokenItems);
                            inputTreeNode.ImageKey = "InputParameterTokens";
                            inputTreeNode.SelectedImageKey = inputTreeNode.ImageKey;
                            inputNode = new Node(inputTreeNode, proxy);
                            inputTreeNode.Tag = inputNode;
                            activityNode.AddChild(inputNode);
                        }
                        inputNode.AddChild(tokenNode);
                    }
                    else if (token.HasMetaFlag(TokenMetaFlags.OutputParameter))
                    {
                        if (outputNode == null)
                        {
                            TreeNode outputTreeNode = new TreeNode(CommonWorkflowTokens.OutputParametersTokenItems);
                            outputTreeNode.ImageKey = "OutputParameterTokens";
                            outputTreeNode.SelectedImageKey = outputTreeNode.ImageKey;
                            outputNode = new Node(outputTreeNode, proxy);
                            outputTreeNode.Tag = outputNode;
                            activityNode.AddChild(outputNode);
                        }
                        outputNode.AddChild(tokenNode);
                    }
                    else if (token.HasMetaFlag(TokenMetaFlags.BusinessProcess))
                    {
                        if (businessProcessNode == null)
                        {
                            TreeNode businessProcessTreeNode = new TreeNode(CommonWorkflowTokens.BusinessProcessTokenItems);
                            businessProcessTreeNode.ImageKey = "BusinessProcessTokens";
                            businessProcessTreeNode.SelectedImageKey = businessProcessTreeNode.ImageKey;
                            businessProcessNode = new Node(businessProcessTreeNode, proxy);
                            businessProcessTreeNode.Tag = businessProcessNode;
                            activityNode.AddChild(businessProcessNode);
                        }
                        businessProcessNode.AddChild(tokenNode);
                    }
                    else
                    {
                        if (globalNode == null)
                        {
                            TreeNode globalTreeNode = new TreeNode(CommonWorkflowTokens.GlobalTokenItems);
                            globalTreeNode.ImageKey = "GlobalTokens";
                            globalTreeNode.SelectedImageKey = globalTreeNode.ImageKey;
                            globalNode = new Node(globalTreeNode, proxy);
                            globalTreeNode.Tag = globalNode;
                            activityNode.AddChild(globalNode);
                        }
                        globalNode.AddChild(tokenNode);
                    }
                }
                else if (token.ActivityName == proxy.SafeName)
                {
                    // Custom tokens are held back by Prefix so each prefix becomes a single group
                    // after the loop. The dictionary is created only when the first one appears.
                    if (token is CustomToken)
                    {
                        string prefix = ((CustomToken)token).Prefix;
                        if (tokensByPrefix == null)
                        {
                            tokensByPrefix = new Dictionary<string, List<Obnevio.Workflow.ComponentModel.Token>>();
                        }
                        if (!tokensByPrefix.ContainsKey(prefix))
                        {
                            tokensByPrefix[prefix] = new List<Obnevio.Workflow.ComponentModel.Token>();
                        }
                        tokensByPrefix[prefix].Add(token);
                        tokens.RemoveAt(index);
                    }
                    else
                    {
                        TreeNode propertyTreeNode = new TreeNode(token.Name);
                        propertyTreeNode.Name = token.Name;
                        propertyTreeNode.ImageKey = "property";
                        propertyTreeNode.SelectedImageKey = "property";
                        propertyTreeNode.ForeColor = Color.Blue;
                        Node propertyNode = new Node(propertyTreeNode, token);
                        propertyTreeNode.Tag = propertyNode;
                        tokens.RemoveAt(index);
                        activityNode.AddChild(propertyNode);
                    }
                }
                else
                {
                    // The token belongs to another activity, so it stays in the list for child
                    // proxies.
                    index++;
                }
            }
            // Prefix groups carry neither an activity nor a token and start collapsed. Every entry
            // is a CustomToken by construction, so the cast in the inner loop holds.
            if (tokensByPrefix != null)
            {
                foreach (string prefixKey in tokensByPrefix.Keys)
                {
                    TreeNode prefixTreeNode = new TreeNode(prefixKey);
                    Node prefixNode = new Node(prefixTreeNode, (IActivityProxyEx)null);
                    prefixTreeNode.Tag = prefixNode;
                    prefixNode.ShouldBeExpanded = false;
                    foreach (CustomToken customToken in tokensByPrefix[prefixKey])
                    {
                        TreeNode fieldTreeNode = new TreeNode(customToken.Name);
                        fieldTreeNode.Name = customToken.Name;
                        fieldTreeNode.ImageKey = "field";
                        fieldTreeNode.SelectedImageKey = "field";
                        fieldTreeNode.ForeColor = Color.Blue;
                        Node fieldNode = new Node(fieldTreeNode, customToken);
                        fieldTreeNode.Tag = fieldNode;
                        prefixNode.AddChild(fieldNode);
                    }
                    if (prefixNode.Children.Count > 0)
                    {
                        activityNode.AddChild(prefixNode);
                    }
                }
            }
            // Children are visited only while unclaimed tokens remain, and all of them share the
            // same shrinking list.
            if (proxy is ICompositeActivityProxyEx && tokens.Count > 0)
            {
                foreach (IActivityProxyEx childProxy in ((ICompositeActivityProxyEx)proxy).Children)
                {
                    this.BuildTree(childProxy, tokens, activityTreeNode, activityNode);
                }
            }
            // The root call stores its node as rootNode, expanded. A nested activity is attached
            // to its parent only if it received children, so activities with no tokens disappear
            // from the tree.
            if (parentTreeNode == null)
            {
                this.rootNode = activityNode;
                this.rootNode.ShouldBeExpanded = true;
            }
            else if (activityNode.Children.Count > 0)
            {
                // A child with no token is a group, prefix or child activity. An activity whose
                // children are all plain tokens therefore starts collapsed, and one with any
                // nested branch starts open.
                bool allTokens = true;
                foreach (Node childNode in activityNode.Children)
                {
                    allTokens &= childNode.Token != null;
                }
                activityNode.ShouldBeExpanded = !allTokens;
                parentNode.AddChild(activityNode);
            }
        }

        /// <summary>
        /// InitializeComponent wires both the search-text and the plain text-changed events of the
        /// filter box here.
        /// </summary>
        private void Filter_TextChanged(object sender, EventArgs e)
        {
            ApplyFilter(this.uxFilter.Text);
        }
        /// <summary>
        /// The filter is trimmed and lowered with the invariant culture, and null becomes empty.
        /// The tree is captured as a bitmap and shown in front of it while UpdateTree clears and
        /// refills the tree. Any leftover image is disposed first, and the snapshot is hidden and
        /// released once the rebuild ends.
        /// </summary>
        private void ApplyFilter(string filter)
        {
            string lowerFilter = (filter == null) ? string.Empty : filter.ToLowerInvariant().Trim();
            using (Bitmap bitmap = Obnevio.UI.HideyScreenForm.ControlToBitmap(this.uxTokens))
            {
                if (this.uxRevengeOfTheHideyScreen.Image != null)
                {
                    this.uxRevengeOfTheHideyScreen.Image.Dispose();
                    this.uxRevengeOfTheHideyScreen.Image = null;
                }
                this.uxRevengeOfTheHideyScreen.Image = bitmap;
                this.uxRevengeOfTheHideyScreen.BringToFront();
                this.uxRevengeOfTheHideyScreen.Visible = true;
                this.uxTokens.SuspendLayout();
                this.UpdateTree(this.rootNode, lowerFilter);
                this.uxTokens.ResumeLayout();
                this.uxRevengeOfTheHideyScreen.Visible = false;
                if (this.uxRevengeOfTheHideyScreen.Image != null)
                {
                    this.uxRevengeOfTheHideyScreen.Image.Dispose();
                }
                this.uxRevengeOfTheHideyScreen.Image = null;
            }
        }
        /// <summary>
        /// Leaves are rejected before the text test, so only nodes with children can match.
        /// Matching is by exact text against the display name, in pre-order. On a match,
        /// TreeNode.EnsureVisible scrolls to the node and opens its ancestors, and the node itself
        /// is then expanded.
        /// </summary>
        private bool EnsureVisible(TreeNode parent, IActivityProxyEx proxy)
        {
            if (parent.Nodes.Count == 0)
            {
                return false;
            }
            if (parent.Text == proxy.DisplayName)
            {
                parent.EnsureVisible();
                parent.Expand();
                return true;
            }
            if (parent.Nodes.Count > 0)
            {
                foreach (TreeNode node in parent.Nodes)
                {
                    if (this.EnsureVisible(node, proxy))
                    {
                        return true;
                    }
                }
            }
            return false;
        }



        /// <summary>
        /// The click is forwarded with this control as the sender, so subscribers see the outer
        /// control.
        /// </summary>
        private void Tokens_TokenClicked(object sender, EventArgs<Obnevio.Workflow.ComponentModel.Token> e)
        {
            if (this.TokenClicked != null)
            {
                this.TokenClicked(this, e);
            }
        }

        /// <summary>
        /// For each delay-loaded placeholder among the expanding node's children, this runs its
        /// callback. TokenDelayLoaded subscribers then see the result, and if they set Handled
        /// their Value replaces it. The tokens are sorted by name, and the placeholder is removed
        /// from both the model and the visible tree. The loop walks a copy because RemoveChild
        /// changes the live Children view.
        /// </summary>
        private void Tokens_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            Node parentNode = e.Node.Tag as Node;
            if (parentNode != null)
            {
                List<Obnevio.Workflow.ComponentModel.Token> tokens = new List<Obnevio.Workflow.ComponentModel.Token>();
                foreach (Node childNode in new List<Node>(parentNode.Children))
                {
                    CustomToken token = childNode.Token as CustomToken;
                    if ((token != null) && token.IsDelayLoadedToken)
                    {
                        this.Cursor = Cursors.WaitCursor;
                        try
                        {
                            System.Collections.Generic.IEnumerable<Obnevio.Workflow.ComponentModel.Token> collection = token.InvokeCallback();
                            if (this.TokenDelayLoaded != null)
                            {
                                TokenDelayLoadedEventArgs delayLoadedArgs = new TokenDelayLoadedEventArgs(token, new ReadOnlyCollection<Obnevio.Workflow.ComponentModel.Token>(new List<Obnevio.Workflow.ComponentModel.Token>(collection)));
                                this.TokenDelayLoaded(this, delayLoadedArgs);
                                if (delayLoadedArgs.Handled)
                                {
                                    collection = delayLoadedArgs.Value;
                                }
                            }
                            List<Obnevio.Workflow.ComponentModel.Token> loadedTokens = new List<Obnevio.Workflow.ComponentModel.Token>(collection);
                            loadedTokens.Sort(this);
                            tokens.AddRange(loadedTokens);
                            parentNode.RemoveChild(childNode);
                            parentNode.TreeNode.Nodes.Remove(childNode.TreeNode);
                        }
                        catch (Exception exception)
                        {
                            Obnevio.Workflow.ShortErrorDialog.ShowDialog(exception, this);
                            e.Cancel = true;
                        }
                        finally
                        {
                            this.Cursor = Cursors.Default;
                        }
                    }
                }
                // Normalised the same way as in ApplyFilter. New field nodes always join the
                // model, but they join the visible tree only if they pass the current filter, so
                // clearing the filter later brings them all back.
                string lowerFilter = this.uxFilter.Text.ToLowerInvariant().Trim();
                foreach (Obnevio.Workflow.ComponentModel.Token loadedToken in tokens)
                {
                    TreeNode fieldTreeNode = new TreeNode(loadedToken.Name);
                    fieldTreeNode.Name = loadedToken.Name;
                    fieldTreeNode.ImageKey = "field";
                    fieldTreeNode.SelectedImageKey = "field";
                    fieldTreeNode.ForeColor = Color.Blue;
                    Node fieldNode = new Node(fieldTreeNode, loadedToken);
                    fieldTreeNode.Tag = fieldNode;
                    parentNode.AddChild(fieldNode);
                    if (this.DoesNodeSatisfyFilter(fieldNode, lowerFilter))
                    {
                        parentNode.TreeNode.Nodes.Add(fieldNode.TreeNode);
                    }
                }
            }
        }

        /// <summary>
        /// The collapse is remembered only while no filter is active. Otherwise the forced
        /// expansion done by UpdateTree would overwrite the state the user chose.
        /// </summary>
        private void Tokens_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            string filter = this.uxFilter.Text.ToLowerInvariant().Trim();
            if (string.IsNullOrEmpty(filter))
            {
                Node node = e.Node.Tag as Node;
                if (node != null)
                {
                    node.ShouldBeExpanded = false;
                }
            }
        }

        /// <summary>
        /// The same rule as for collapse: an expansion counts as the user's choice only when no
        /// filter is applied.
        /// </summary>
        private void Tokens_AfterExpand(object sender, TreeViewEventArgs e)
        {
            string filter = this.uxFilter.Text.ToLowerInvariant().Trim();
            if (string.IsNullOrEmpty(filter))
            {
                Node node = e.Node.Tag as Node;
                if (node != null)
                {
                    node.ShouldBeExpanded = true;
                }
            }
        }

        /// <summary>
        /// Delay-loaded placeholders sort before their siblings. Any other pair is ordered by
        /// position in the parent's model Children, so the build order is kept. For example, a
        /// placeholder at index 2 still comes before a property at index 0. The TreeView compares
        /// siblings only, and every non-root node received its Parent through AddChild.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            if ((x is TreeNode) && (y is TreeNode))
            {
                if (x == y)
                {
                    return 0;
                }
                Node xNode = ((TreeNode)x).Tag as Node;
                Node yNode = ((TreeNode)y).Tag as Node;
                bool xDelayLoaded = (xNode.Token is CustomToken) && ((CustomToken)xNode.Token).IsDelayLoadedToken;
                bool yDelayLoaded = (yNode.Token is CustomToken) && ((CustomToken)yNode.Token).IsDelayLoadedToken;
                if (xDelayLoaded && !yDelayLoaded)
                {
                    return -1;
                }
                if (yDelayLoaded && !xDelayLoaded)
                {
                    return 1;
                }
                int xIndex = xNode.Parent.Children.IndexOf(xNode);
                int yIndex = yNode.Parent.Children.IndexOf(yNode);
                return xIndex.CompareTo(yIndex);
            }
            throw new InvalidOperationException("Only TreeNodes can be compared.");
        }

        /// <summary>
        /// Tokens are ordered by Name using the current culture's string comparison, with nulls
        /// placed last. BeforeExpand uses this to order loaded tokens.
        /// </summary>
        int IComparer<Obnevio.Workflow.ComponentModel.Token>.Compare(Obnevio.Workflow.ComponentModel.Token x, Obnevio.Workflow.ComponentModel.Token y)
        {
            if (x == y)
            {
                return 0;
            }
            if (x == null)
            {
                return 1;
            }
            if (y == null)
            {
                return -1;
            }
            return x.Name.CompareTo(y.Name);
        }

        /// <summary>
        /// Creates the child controls, applies localised resources and wires the filter and tree
        /// events. The picture box is added last, which places it at the back of the z-order until
        /// ApplyFilter brings it to the front.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilteredTokenTreeView));
            this.uxNoTokensLabel = new System.Windows.Forms.Label();
            this.uxImageList = new System.Windows.Forms.ImageList(this.components);
            this.uxRevengeOfTheHideyScreen = new System.Windows.Forms.PictureBox();
            this.uxFilter = new Obnevio.UI.SearchTextBox();
            this.uxTokens = new Obnevio.Workflow.UI.TokenTreeView();
            ((System.ComponentModel.ISupportInitialize)(this.uxRevengeOfTheHideyScreen)).BeginInit();
            this.SuspendLayout();
            // 
            // uxNoTokensLabel
            // 
            resources.ApplyResources(this.uxNoTokensLabel, "uxNoTokensLabel");
            this.uxNoTokensLabel.Name = "uxNoTokensLabel";
            // 
            // uxImageList
            // 
            this.uxImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.uxImageList, "uxImageList");
            this.uxImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // uxRevengeOfTheHideyScreen
            // 
            resources.ApplyResources(this.uxRevengeOfTheHideyScreen, "uxRevengeOfTheHideyScreen");
            this.uxRevengeOfTheHideyScreen.Name = "uxRevengeOfTheHideyScreen";
            this.uxRevengeOfTheHideyScreen.TabStop = false;
            // 
            // uxFilter
            // 
            this.uxFilter.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
            this.uxFilter.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.None;
            this.uxFilter.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.uxFilter, "uxFilter");
            this.uxFilter.InstructionsColor = System.Drawing.SystemColors.GrayText;
            this.uxFilter.Name = "uxFilter";
            this.uxFilter.RightToLeftLayout = false;
            this.uxFilter.SearchTextChanged += new System.EventHandler(this.Filter_TextChanged);
            ((System.Windows.Forms.UserControl)this.uxFilter).TextChanged += new System.EventHandler(this.Filter_TextChanged);
            // 
            // uxTokens
            // 
            resources.ApplyResources(this.uxTokens, "uxTokens");
            this.uxTokens.BackColor = System.Drawing.SystemColors.Control;
            this.uxTokens.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxTokens.HotTracking = true;
            this.uxTokens.ImageList = this.uxImageList;
            this.uxTokens.Name = "uxTokens";
            this.uxTokens.PostClickFocusTarget = null;
            this.uxTokens.ShowRootLines = false;
            this.uxTokens.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.Tokens_AfterCollapse);
            this.uxTokens.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.Tokens_BeforeExpand);
            this.uxTokens.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.Tokens_AfterExpand);
            // 
            // FilteredTokenTreeView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxNoTokensLabel);
            this.Controls.Add(this.uxFilter);
            this.Controls.Add(this.uxTokens);
            this.Controls.Add(this.uxRevengeOfTheHideyScreen);
            this.Name = "FilteredTokenTreeView";
            ((System.ComponentModel.ISupportInitialize)(this.uxRevengeOfTheHideyScreen)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }



        /// <summary>
        /// Carries the placeholder as UserData and the loaded tokens as Value. BeforeExpand reads
        /// Value back only when a subscriber sets Handled, which lets the subscriber substitute the
        /// token list.
        /// </summary>
        public class TokenDelayLoadedEventArgs : RequestEventArgs<ReadOnlyCollection<Obnevio.Workflow.ComponentModel.Token>, CustomToken>
        {
            public TokenDelayLoadedEventArgs(CustomToken token, ReadOnlyCollection<Obnevio.Workflow.ComponentModel.Token> tokensBeingLoaded)
            : base(tokensBeingLoaded, token)
            {
            }

            public CustomToken CustomToken
            {
                get { return base.UserData; }
            }

            public ReadOnlyCollection<Obnevio.Workflow.ComponentModel.Token> TokensBeingLoaded
            {
                get { return base.Value; }
                set { base.Value = value; }
            }
        }
        /// <summary>
        /// Model counterpart of one TreeNode, whose Tag points back to it. It holds either an
        /// activity, for activity and group nodes, or a token, and prefix groups hold neither. The
        /// model keeps all children even while the filter hides their TreeNodes.
        /// </summary>
        public class Node
        {
            // Fields
            private Node parent;
            private readonly Obnevio.Workflow.ComponentModel.IActivityProxyEx activity;
            private Obnevio.Workflow.ComponentModel.Token token;
            private readonly List<Node> children = new List<Node>();
            private readonly TreeNode treeNode;
            /// <summary>
            /// Starts true, so nodes open unless BuildTree or a collapse event changes this.
            /// </summary>
            private bool shouldBeExpanded = true;

            public Node(TreeNode treeNode, Obnevio.Workflow.ComponentModel.IActivityProxyEx activity)
            {
                this.treeNode = treeNode;
                this.activity = activity;
            }

            public Node(TreeNode treeNode, Obnevio.Workflow.ComponentModel.Token token)
            {
                this.treeNode = treeNode;
                this.token = token;
            }

            /// <summary>
            /// Sets the child's Parent but does not remove it from any earlier parent.
            /// </summary>
            public void AddChild(Node child)
            {
                this.children.Add(child);
                child.Parent = this;
            }

            /// <summary>
            /// Clears the child's Parent before removal, even when the node was not in this list.
            /// </summary>
            public bool RemoveChild(Node child)
            {
                child.Parent = null;
                return this.children.Remove(child);
            }

            /// <summary>
            /// Searches direct children only. A child matches if it holds the same token object or
            /// a token with an equal Name.
            /// </summary>
            public bool ContainsToken(Obnevio.Workflow.ComponentModel.Token token)
            {
                foreach (Node node in this.children)
                {
                    if ((node.Token == token) || (node.Token.Name == token.Name))
                    {
                        return true;
                    }
                }
                return false;
            }

            public void ClearChildren()
            {
                foreach (Node node in this.children)
                {
                    node.Parent = null;
                }
                this.children.Clear();
            }

            /// <summary>
            /// Counts children holding an activity, which includes group nodes, separately from
            /// token children; for example "Orders (1 Activities, 2 Tokens)". Prefix groups count
            /// as neither, and a node without children returns its text alone.
            /// </summary>
            public override string ToString()
            {
                if (this.children.Count > 0)
                {
                    int activityCount = 0;
                    int tokenCount = 0;
                    foreach (Node node in this.children)
                    {
                        if (node.Activity != null)
                        {
                            activityCount++;
                        }
                        else if (node.Token != null)
                        {
                            tokenCount++;
                        }
                    }
                    return string.Format("{0} ({1} Activities, {2} Tokens)", this.treeNode.Text, activityCount, tokenCount);
                }
                return this.treeNode.Text;
            }

            // Properties
            public TreeNode TreeNode
            {
                get { return this.treeNode; }
            }

            public bool ShouldBeExpanded
            {
                get { return this.shouldBeExpanded; }
                set { this.shouldBeExpanded = value; }
            }

            public ReadOnlyCollection<Node> Children
            {
                // A read-only view over the live list, so it reflects later AddChild and
                // RemoveChild calls.
                get { return this.children.AsReadOnly(); }
            }

            public Obnevio.Workflow.ComponentModel.IActivityProxyEx Activity
            {
                get { return this.activity; }
            }

            public Obnevio.Workflow.ComponentModel.Token Token
            {
                get { return this.token; }
                set { this.token = value; }
            }

            public Node Parent
            {
                get { return this.parent; }
                // Only AddChild, RemoveChild and ClearChildren change the parent link.
                private set { this.parent = value; }
            }
        }
    }
}
