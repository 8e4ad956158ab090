namespace Obnevio.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.Collections;
    using Obnevio.Project;

    /// <summary>
    /// A document or tool window shown by the main window.
    /// </summary>
    public interface IBackendItem
    {
        /// <summary>
        /// Gets the key that tells the item apart from the others.
        /// </summary>
        string Key { get; }

        /// <summary>
        /// Gets or sets the text of the item's tab or caption.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Gets whether the item is a document (a tab of the document area) rather than a tool
        /// window.
        /// </summary>
        bool IsTabbedDocument { get; }

        /// <summary>
        /// Gets the control that shows the item.
        /// </summary>
        Control Control { get; }

        bool Visible { get; set; }
    }

    /// <summary>
    /// An item that wants to know when it is shown or made the active one.
    /// </summary>
    public interface IBackendItemNotifications
    {
        void OnIsVisibleChanged(bool isVisible);

        void OnIsActiveChanged(bool isActive);
    }

    /// <summary>
    /// What keeps the documents and tool windows of the main window.
    /// </summary>
    public interface IBackend
    {
        NoisyList<IBackendItem> Items { get; }

        /// <summary>
        /// Asks whether the item may be closed (for example after saving it).
        /// </summary>
        bool ItemCanClose(IBackendItem item);
    }

    /// <summary>
    /// A view that can be refreshed.
    /// </summary>
    public interface IRefreshView
    {
        bool CanRefresh { get; }

        void Refresh();
    }

    /// <summary>
    /// A user control shown by the main window as a document or a tool window.
    /// </summary>
    public class BackendUserControl : RtlUserControl, IBackendItem
    {
        private string title;
        private string description;

        /// <summary>
        /// Occurs when <see cref="Title"/> or <see cref="Description"/> changed.
        /// </summary>
        public event EventHandler TitleChanged;

        [DefaultValue(null)]
        public string Key { get; set; }

        [Localizable(true)]
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnTitleChanged();
            }
        }

        /// <summary>
        /// Gets or sets the longer text shown as the tab's tooltip.
        /// </summary>
        [Localizable(true)]
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnTitleChanged();
            }
        }

        [DefaultValue(false)]
        public bool IsTabbedDocument { get; set; }

        Control IBackendItem.Control
        {
            get { return this; }
        }

        /// <summary>
        /// The control inside this one that has the focus; null when none has.
        /// </summary>
        public Control FindFocus()
        {
            if (!ContainsFocus)
            {
                return null;
            }
            Control focused = this;
            ContainerControl container = this;
            while (container != null && container.ActiveControl != null)
            {
                focused = container.ActiveControl;
                container = focused as ContainerControl;
            }
            return focused == this ? null : focused;
        }

        protected virtual void OnTitleChanged()
        {
            if (TitleChanged != null)
            {
                TitleChanged(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A setting of a tool window of the main window.
    /// </summary>
    public enum ToolWindowSetting
    {
        /// <summary>Whether the tool window draws its own border (bool); otherwise the main window
        /// frames it.</summary>
        BorderInUseType
    }

    /// <summary>
    /// A main window that closes several documents at once.
    /// </summary>
    public interface IAbstractUIFormEx
    {
        bool IsClosingMultipleDocuments { get; }
    }

    /// <summary>
    /// The main window: the documents of the backend in tabs, its tool windows in a pane beside
    /// them, and a status line.
    /// </summary>
    public class AbstractUIForm : Form, IAbstractUIFormEx
    {
        private readonly TabControl documents = new TabControl();
        private readonly TabControl toolWindows = new TabControl();
        private readonly SplitContainer split = new SplitContainer();
        private readonly StatusStrip statusStrip = new StatusStrip();
        private readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        private readonly Dictionary<IBackendItem, TabPage> pages = new Dictionary<IBackendItem, TabPage>();
        private readonly Dictionary<IBackendItem, Dictionary<ToolWindowSetting, object>> toolWindowSettings = new Dictionary<IBackendItem, Dictionary<ToolWindowSetting, object>>();
        private IBackend backend;
        private IBackendItem activeItem;

        public AbstractUIForm()
        {
            documents.Dock = DockStyle.Fill;
            toolWindows.Dock = DockStyle.Fill;
            split.Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(documents);
            split.Panel2.Controls.Add(toolWindows);
            split.Panel2Collapsed = true;
            split.FixedPanel = FixedPanel.Panel2;
            statusLabel.Spring = true;
            statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            statusStrip.Items.Add(statusLabel);
            Controls.Add(split);
            Controls.Add(statusStrip);
            documents.SelectedIndexChanged += HandleSelectedTabChanged;
            toolWindows.SelectedIndexChanged += HandleSelectedTabChanged;
            BaseProject.StatusMessageChanged += HandleStatusMessageChanged;
        }

        /// <summary>
        /// Occurs when another document was selected.
        /// </summary>
        public event EventHandler SelectedDocumentChanged;

        /// <summary>
        /// Gets or sets what keeps the documents and tool windows shown.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IBackend Backend
        {
            get { return backend; }
            set
            {
                if (backend != null)
                {
                    backend.Items.ItemAdded -= HandleItemAdded;
                    backend.Items.ItemRemoved -= HandleItemRemoved;
                }
                backend = value;
                if (backend != null)
                {
                    backend.Items.ItemAdded += HandleItemAdded;
                    backend.Items.ItemRemoved += HandleItemRemoved;
                    foreach (IBackendItem item in backend.Items)
                    {
                        ShowItem(item);
                    }
                }
            }
        }

        /// <summary>
        /// The document of the selected tab; null when there is none.
        /// </summary>
        [Browsable(false)]
        public IBackendItem SelectedDocument
        {
            get { return documents.SelectedTab != null ? documents.SelectedTab.Tag as IBackendItem : null; }
        }

        [Browsable(false)]
        public bool IsClosingMultipleDocuments { get; private set; }

        /// <summary>
        /// Brings the item's tab to the front and gives it the focus.
        /// </summary>
        public void Activate(IBackendItem item)
        {
            TabPage page;
            if (item == null || !pages.TryGetValue(item, out page))
            {
                return;
            }
            TabControl tabs = (TabControl)page.Parent;
            if (tabs == toolWindows)
            {
                split.Panel2Collapsed = false;
            }
            tabs.SelectedTab = page;
            item.Control.Focus();
            SetActiveItem(item);
        }

        /// <summary>
        /// True when the item is the one last activated.
        /// </summary>
        public bool IsActive(IBackendItem item)
        {
            return item != null && item == activeItem;
        }

        /// <summary>
        /// Closes the item when the backend allows it.
        /// </summary>
        public void CloseWindow(IBackendItem item)
        {
            if (item == null || !pages.ContainsKey(item))
            {
                return;
            }
            if (backend == null)
            {
                RemoveItem(item);
            }
            else if (backend.ItemCanClose(item))
            {
                backend.Items.Remove(item);
            }
        }

        /// <summary>
        /// Closes every document the backend allows to close.
        /// </summary>
        public void CloseAllDocuments()
        {
            IsClosingMultipleDocuments = true;
            try
            {
                foreach (IBackendItem item in new List<IBackendItem>(pages.Keys))
                {
                    if (item.IsTabbedDocument)
                    {
                        CloseWindow(item);
                    }
                }
            }
            finally
            {
                IsClosingMultipleDocuments = false;
            }
            GC.Collect();
        }

        public void SetToolWindowSetting(IBackendItem item, ToolWindowSetting setting, object value)
        {
            Dictionary<ToolWindowSetting, object> settings;
            if (!toolWindowSettings.TryGetValue(item, out settings))
            {
                settings = new Dictionary<ToolWindowSetting, object>();
                toolWindowSettings.Add(item, settings);
            }
            settings[setting] = value;
            TabPage page;
            if (setting == ToolWindowSetting.BorderInUseType && pages.TryGetValue(item, out page))
            {
                page.Padding = true.Equals(value) ? Padding.Empty : new Padding(1);
            }
        }

        public object GetToolWindowSetting(IBackendItem item, ToolWindowSetting setting)
        {
            Dictionary<ToolWindowSetting, object> settings;
            object value;
            return toolWindowSettings.TryGetValue(item, out settings) && settings.TryGetValue(setting, out value) ? value : null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BaseProject.StatusMessageChanged -= HandleStatusMessageChanged;
                Backend = null;
            }
            base.Dispose(disposing);
        }

        private void HandleItemAdded(object sender, NoisyList<IBackendItem>.ItemAddedEventArgs e)
        {
            ShowItem(e.Item);
        }

        private void HandleItemRemoved(object sender, NoisyList<IBackendItem>.ItemRemovedEventArgs e)
        {
            RemoveItem(e.Item);
        }

        private void ShowItem(IBackendItem item)
        {
            if (pages.ContainsKey(item) || item.Control == null)
            {
                return;
            }
            TabPage page = new TabPage(item.Title ?? item.Key ?? string.Empty);
            page.Tag = item;
            item.Control.Dock = DockStyle.Fill;
            page.Controls.Add(item.Control);
            pages.Add(item, page);
            BackendUserControl control = item as BackendUserControl;
            if (control != null)
            {
                page.ToolTipText = control.Description;
                control.TitleChanged += HandleTitleChanged;
            }
            object border = GetToolWindowSetting(item, ToolWindowSetting.BorderInUseType);
            page.Padding = border == null || true.Equals(border) ? Padding.Empty : new Padding(1);
            if (item.IsTabbedDocument)
            {
                documents.TabPages.Add(page);
                documents.SelectedTab = page;
            }
            else
            {
                toolWindows.TabPages.Add(page);
                split.Panel2Collapsed = false;
                if (split.Width > 300)
                {
                    split.SplitterDistance = split.Width * 2 / 3;
                }
            }
            item.Control.Visible = item.Visible = true;
            Notify(item, n => n.OnIsVisibleChanged(true));
            if (item.IsTabbedDocument)
            {
                SetActiveItem(item);
                OnSelectedDocumentChanged();
            }
        }

        private void RemoveItem(IBackendItem item)
        {
            TabPage page;
            if (!pages.TryGetValue(item, out page))
            {
                return;
            }
            pages.Remove(item);
            toolWindowSettings.Remove(item);
            BackendUserControl control = item as BackendUserControl;
            if (control != null)
            {
                control.TitleChanged -= HandleTitleChanged;
            }
            TabControl tabs = (TabControl)page.Parent;
            page.Controls.Remove(item.Control);
            tabs.TabPages.Remove(page);
            page.Dispose();
            if (tabs == toolWindows && toolWindows.TabCount == 0)
            {
                split.Panel2Collapsed = true;
            }
            Notify(item, n => n.OnIsVisibleChanged(false));
            if (activeItem == item)
            {
                activeItem = null;
            }
            if (tabs == documents)
            {
                OnSelectedDocumentChanged();
            }
        }

        private void HandleTitleChanged(object sender, EventArgs e)
        {
            TabPage page;
            BackendUserControl control = (BackendUserControl)sender;
            if (pages.TryGetValue(control, out page))
            {
                page.Text = control.Title;
                page.ToolTipText = control.Description;
            }
        }

        private void HandleSelectedTabChanged(object sender, EventArgs e)
        {
            TabControl tabs = (TabControl)sender;
            IBackendItem item = tabs.SelectedTab != null ? tabs.SelectedTab.Tag as IBackendItem : null;
            if (item != null)
            {
                SetActiveItem(item);
            }
            if (tabs == documents)
            {
                OnSelectedDocumentChanged();
            }
        }

        private void SetActiveItem(IBackendItem item)
        {
            if (activeItem == item)
            {
                return;
            }
            IBackendItem old = activeItem;
            activeItem = item;
            if (old != null)
            {
                Notify(old, n => n.OnIsActiveChanged(false));
            }
            Notify(item, n => n.OnIsActiveChanged(true));
        }

        private void OnSelectedDocumentChanged()
        {
            if (SelectedDocumentChanged != null)
            {
                SelectedDocumentChanged(this, EventArgs.Empty);
            }
        }

        private void HandleStatusMessageChanged(object sender, EventArgs<string> e)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => statusLabel.Text = e.Value ?? string.Empty));
                return;
            }
            statusLabel.Text = e.Value ?? string.Empty;
        }

        private static void Notify(IBackendItem item, Action<IBackendItemNotifications> action)
        {
            IBackendItemNotifications notifications = item as IBackendItemNotifications;
            if (notifications != null)
            {
                action(notifications);
            }
        }
    }
}
