namespace Obnevio.UI.Toolbox2
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A named member of a toolbox: a category or an item.
    /// </summary>
    public interface IToolboxMember
    {
        string Name { get; }
    }

    /// <summary>
    /// An item of a toolbox, which stands for the data kept under its key.
    /// </summary>
    public interface IToolboxItem
    {
        string DataKey { get; }
    }

    /// <summary>
    /// A category of a toolbox, which holds items.
    /// </summary>
    public interface IToolboxCategory
    {
        IList<IToolboxItem> Items { get; }
    }

    /// <summary>
    /// How the members of one kind behave.
    /// </summary>
    public class ToolboxMemberSettings
    {
        public ToolboxMemberSettings()
        {
            ConfirmDelete = true;
        }

        /// <summary>
        /// Gets or sets whether the user is asked before a member is removed.
        /// </summary>
        public bool ConfirmDelete { get; set; }
    }

    /// <summary>
    /// A toolbox: items in categories, each standing for the data kept under its key.
    /// </summary>
    public interface IToolbox
    {
        /// <summary>
        /// The images of the items, by their keys.
        /// </summary>
        IDictionary<string, Image> ImageList { get; }

        /// <summary>
        /// Gets or sets whether items can be activated (double click, Enter) and dragged.
        /// </summary>
        bool CanItemsBeActivated { get; set; }

        ToolboxMemberSettings ItemSettings { get; }

        ToolboxMemberSettings CategorySettings { get; }

        /// <summary>
        /// Adds an item to the category (made when missing) at the index (-1: the end).
        /// </summary>
        IToolboxItem AddItem(string text, string dataKey, string description, string category, string imageKey, int index);

        /// <summary>
        /// The data kept under the key.
        /// </summary>
        object GetData(string dataKey);
    }

    /// <summary>
    /// A toolbox shown as a tree of categories and their items. An item is activated by a double
    /// click or Enter, and dragged as its data under the <see cref="IToolboxItem"/> format.
    /// </summary>
    public class Toolbox : UserControl, IToolbox
    {
        private readonly TreeView tree = new TreeView();
        private readonly ToolboxImages images;
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();
        private readonly ToolboxMemberSettings itemSettings = new ToolboxMemberSettings();
        private readonly ToolboxMemberSettings categorySettings = new ToolboxMemberSettings();
        private bool canItemsBeActivated = true;

        public Toolbox()
        {
            tree.Dock = DockStyle.Fill;
            tree.HideSelection = false;
            tree.ShowLines = false;
            tree.ShowRootLines = false;
            tree.FullRowSelect = true;
            tree.ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
            tree.ShowNodeToolTips = true;
            tree.NodeMouseDoubleClick += (sender, e) => Activate(e.Node);
            tree.KeyDown += HandleTreeKeyDown;
            tree.ItemDrag += HandleItemDrag;
            Controls.Add(tree);
            images = new ToolboxImages(tree.ImageList);
        }

        /// <summary>
        /// Occurs when an item was activated.
        /// </summary>
        public event EventHandler<ItemActivatedEventArgs> ItemActivated;

        /// <summary>
        /// Occurs after an item was dragged and dropped (or the drag was given up).
        /// </summary>
        public event EventHandler<EventArgs<DragDropEffects>> DragDropEnded;

        public IDictionary<string, Image> ImageList
        {
            get { return images; }
        }

        [DefaultValue(true)]
        public bool CanItemsBeActivated
        {
            get { return canItemsBeActivated; }
            set { canItemsBeActivated = value; }
        }

        [Browsable(false)]
        public ToolboxMemberSettings ItemSettings
        {
            get { return itemSettings; }
        }

        [Browsable(false)]
        public ToolboxMemberSettings CategorySettings
        {
            get { return categorySettings; }
        }

        /// <summary>
        /// The categories, in the order shown.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<ToolboxCategory> Categories
        {
            get
            {
                foreach (TreeNode node in tree.Nodes)
                {
                    yield return (ToolboxCategory)node.Tag;
                }
            }
        }

        public IToolboxItem AddItem(string text, string dataKey, string description, string category, string imageKey, int index)
        {
            ToolboxCategory owner = GetCategory(category) ?? AddCategory(category);
            ToolboxItem item = new ToolboxItem(text, dataKey, description, imageKey);
            TreeNode node = new TreeNode(text) { Tag = item, ToolTipText = description, ImageKey = imageKey, SelectedImageKey = imageKey };
            item.Node = node;
            if (index < 0 || index > owner.Node.Nodes.Count)
            {
                owner.Node.Nodes.Add(node);
            }
            else
            {
                owner.Node.Nodes.Insert(index, node);
            }
            return item;
        }

        public ToolboxCategory AddCategory(string name)
        {
            ToolboxCategory category = new ToolboxCategory(name);
            TreeNode node = new TreeNode(name) { Tag = category, NodeFont = new Font(Font, FontStyle.Bold) };
            category.Node = node;
            tree.Nodes.Add(node);
            node.Expand();
            return category;
        }

        /// <summary>
        /// The category with the name; null when there is none.
        /// </summary>
        public ToolboxCategory GetCategory(string name)
        {
            foreach (TreeNode node in tree.Nodes)
            {
                if (string.Equals(((ToolboxCategory)node.Tag).Name, name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return (ToolboxCategory)node.Tag;
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps the data under the key.
        /// </summary>
        public void SetData(string dataKey, object value)
        {
            data[dataKey] = value;
        }

        /// <summary>
        /// The data kept under the key; else, for a key that names a type, the type.
        /// </summary>
        public virtual object GetData(string dataKey)
        {
            object value;
            if (data.TryGetValue(dataKey, out value))
            {
                return value;
            }
            return Type.GetType(dataKey, false);
        }

        /// <summary>
        /// Removes the member, after asking when its kind's settings say so.
        /// </summary>
        public bool RemoveMember(IToolboxMember member)
        {
            ToolboxCategory category = member as ToolboxCategory;
            ToolboxItem item = member as ToolboxItem;
            ToolboxMemberSettings settings = category != null ? categorySettings : itemSettings;
            if (settings.ConfirmDelete && RtlMessageBox.Show(this, string.Format(UIStrings.Toolbox_ConfirmDelete, member.Name), UIStrings.Toolbox_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return false;
            }
            TreeNode node = category != null ? category.Node : item != null ? item.Node : null;
            if (node != null)
            {
                node.Remove();
            }
            return node != null;
        }

        protected virtual void OnItemActivated(ItemActivatedEventArgs e)
        {
            if (ItemActivated != null)
            {
                ItemActivated(this, e);
            }
        }

        protected virtual void OnDragDropEnded(EventArgs<DragDropEffects> e)
        {
            if (DragDropEnded != null)
            {
                DragDropEnded(this, e);
            }
        }

        private void Activate(TreeNode node)
        {
            ToolboxItem item = node != null ? node.Tag as ToolboxItem : null;
            if (item != null && canItemsBeActivated)
            {
                OnItemActivated(new ItemActivatedEventArgs(item, GetData(item.DataKey)));
            }
        }

        private void HandleTreeKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                Activate(tree.SelectedNode);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Delete && tree.SelectedNode != null)
            {
                RemoveMember((IToolboxMember)tree.SelectedNode.Tag);
                e.Handled = true;
            }
        }

        private void HandleItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = e.Item as TreeNode;
            ToolboxItem item = node != null ? node.Tag as ToolboxItem : null;
            object value = item != null ? GetData(item.DataKey) : null;
            if (value == null || !canItemsBeActivated)
            {
                return;
            }
            DataObject dragged = new DataObject();
            dragged.SetData(typeof(IToolboxItem), value);
            dragged.SetData(DataFormats.Text, item.Name);
            DragDropEffects effect = DoDragDrop(dragged, DragDropEffects.Copy);
            OnDragDropEnded(new EventArgs<DragDropEffects>(effect));
        }

        /// <summary>
        /// The item activated and its data.
        /// </summary>
        public class ItemActivatedEventArgs : EventArgs
        {
            public ItemActivatedEventArgs(IToolboxItem item, object data)
            {
                this.Item = item;
                this.Data = data;
            }

            public IToolboxItem Item { get; private set; }

            public object Data { get; private set; }
        }

        /// <summary>
        /// The images of the tree's image list, by key.
        /// </summary>
        private sealed class ToolboxImages : Dictionary<string, Image>, IDictionary<string, Image>
        {
            private readonly ImageList list;

            public ToolboxImages(ImageList list)
            {
                this.list = list;
            }

            void IDictionary<string, Image>.Add(string key, Image value)
            {
                Add(key, value);
                list.Images.Add(key, value);
            }

            bool IDictionary<string, Image>.Remove(string key)
            {
                list.Images.RemoveByKey(key);
                return Remove(key);
            }
        }
    }

    /// <summary>
    /// A category of a <see cref="Toolbox"/>.
    /// </summary>
    public class ToolboxCategory : IToolboxCategory, IToolboxMember
    {
        internal ToolboxCategory(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }

        public IList<IToolboxItem> Items
        {
            get
            {
                List<IToolboxItem> items = new List<IToolboxItem>();
                foreach (TreeNode node in Node.Nodes)
                {
                    items.Add((IToolboxItem)node.Tag);
                }
                return items.AsReadOnly();
            }
        }

        internal TreeNode Node { get; set; }
    }

    /// <summary>
    /// An item of a <see cref="Toolbox"/>.
    /// </summary>
    public class ToolboxItem : IToolboxItem, IToolboxMember
    {
        internal ToolboxItem(string name, string dataKey, string description, string imageKey)
        {
            this.Name = name;
            this.DataKey = dataKey;
            this.Description = description;
            this.ImageKey = imageKey;
        }

        public string Name { get; private set; }

        public string DataKey { get; private set; }

        public string Description { get; private set; }

        public string ImageKey { get; private set; }

        internal TreeNode Node { get; set; }
    }
}
