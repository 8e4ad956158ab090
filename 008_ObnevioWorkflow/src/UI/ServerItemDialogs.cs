using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.Options;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The base of the dialogs that add or change one setting of the workflow server (an email
    /// server, an attachment, a processing server, a web service): its name and description,
    /// the values the server keeps for it (shown, not changed: the server sets them), and the
    /// rows a subclass adds. OK creates the item (when there is none yet) or stores the changes.
    /// </summary>
    public abstract class ServerItemDialog<T> : Obnevio.UI.AbstractDialogForm where T : ServerItem, new()
    {
        private readonly WorkflowConnection connection;
        private readonly TableLayoutPanel uxLayout = new TableLayoutPanel();
        private readonly TextBox uxName = new TextBox();
        private readonly TextBox uxDescription = new TextBox();
        private readonly Button uxOK = new Button();
        private readonly Button uxCancel = new Button();
        private T item;

        protected ServerItemDialog(WorkflowConnection connection)
        {
            this.connection = connection;
            this.SuspendLayout();
            this.uxLayout.Dock = DockStyle.Fill;
            this.uxLayout.Padding = new Padding(9);
            this.uxLayout.ColumnCount = 2;
            this.uxLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.uxLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.uxLayout.AutoScroll = true;

            this.uxName.Name = "uxName";
            this.uxName.TextChanged += delegate { this.UpdateOK(); };
            this.AddRow("ServerItem_Name", this.uxName);
            this.uxDescription.Name = "uxDescription";
            this.uxDescription.Multiline = true;
            this.uxDescription.Height = 48;
            this.uxDescription.ScrollBars = ScrollBars.Vertical;
            this.AddRow("ServerItem_Description", this.uxDescription);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.AutoSize = true;
            buttons.Padding = new Padding(6);
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.Text = Resources.Button_Cancel;
            this.uxCancel.DialogResult = DialogResult.Cancel;
            this.uxOK.Name = "uxOK";
            this.uxOK.Text = Resources.Button_OK;
            this.uxOK.Click += this.HandleOKClick;
            buttons.Controls.Add(this.uxCancel);
            buttons.Controls.Add(this.uxOK);

            this.Controls.Add(this.uxLayout);
            this.Controls.Add(buttons);
            this.AcceptButton = this.uxOK;
            this.CancelButton = this.uxCancel;
            this.ClientSize = new Size(420, 240);
            this.MinimumSize = new Size(320, 200);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ResumeLayout(false);
            this.UpdateOK();
        }

        [Browsable(false)]
        public WorkflowConnection Connection
        {
            get { return connection; }
        }

        /// <summary>
        /// Gets or sets the item the dialog changes; null adds a new one (the new item after OK).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected T Item
        {
            get { return item; }
            set
            {
                item = value;
                this.uxName.Text = value != null ? value.Name : string.Empty;
                this.uxDescription.Text = value != null ? value.Description : string.Empty;
                this.OnItemChanged();
                this.UpdateOK();
            }
        }

        protected string ItemName
        {
            get { return this.uxName.Text.Trim(); }
            set { this.uxName.Text = value; }
        }

        protected string ItemDescription
        {
            get { return this.uxDescription.Text; }
            set { this.uxDescription.Text = value; }
        }

        /// <summary>
        /// Adds a row with a label (a name of <see cref="DesignerStrings"/>) and a control.
        /// </summary>
        protected void AddRow(string labelName, Control control)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Left;
            label.Text = DesignerStrings.GetString(labelName);
            control.Dock = DockStyle.Fill;
            this.uxLayout.Controls.Add(label);
            this.uxLayout.Controls.Add(control);
        }

        /// <summary>
        /// Adds a row that shows a value the server keeps.
        /// </summary>
        protected TextBox AddValueRow(string labelName)
        {
            TextBox box = new TextBox();
            box.ReadOnly = true;
            box.BorderStyle = BorderStyle.None;
            box.BackColor = SystemColors.Control;
            this.AddRow(labelName, box);
            return box;
        }

        /// <summary>
        /// The registry of the server the items come from.
        /// </summary>
        protected abstract ServerItemRegistry<T> GetRegistry(ServerSettings settings);

        /// <summary>
        /// Called when another item is shown, to show its values.
        /// </summary>
        protected virtual void OnItemChanged()
        {
        }

        /// <summary>
        /// Gives a new item what it needs before it is created (its file, for instance).
        /// </summary>
        protected virtual void PrepareNewItem(T newItem)
        {
        }

        protected virtual bool CanAccept
        {
            get { return this.ItemName.Length > 0; }
        }

        protected void UpdateOK()
        {
            this.uxOK.Enabled = this.CanAccept && !this.ReadOnly;
        }

        private void HandleOKClick(object sender, EventArgs e)
        {
            try
            {
                ServerItemRegistry<T> registry = this.GetRegistry(this.connection.Settings);
                T existing = registry.GetItem(this.ItemName);
                if (existing != null && (item == null || existing.Id != item.Id))
                {
                    throw new InvalidOperationException(string.Format(DesignerStrings.GetString("ServerItem_NameTaken"), this.ItemName));
                }
                if (item == null)
                {
                    T newItem = registry.ConstructNewItem();
                    newItem.Name = this.ItemName;
                    newItem.Description = this.ItemDescription;
                    this.PrepareNewItem(newItem);
                    newItem.Create();
                    this.item = registry.GetItem(newItem.Id) ?? newItem;
                }
                else
                {
                    item.Name = this.ItemName;
                    item.Description = this.ItemDescription;
                    item.Update();
                }
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, this);
            }
        }
    }

    /// <summary>
    /// Adds or changes an email server of the workflow server.
    /// </summary>
    public class ConfigureEmailServerDialog : ServerItemDialog<EmailServer>
    {
        private readonly TextBox uxHost;

        public ConfigureEmailServerDialog(WorkflowConnection connection)
            : base(connection)
        {
            this.Name = "ConfigureEmailServerDialog";
            this.Text = DesignerStrings.GetString("EmailServer_Title");
            this.uxHost = this.AddValueRow("ServerItem_Host");
            this.HelpTopic = "Email Servers";
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EmailServer EmailServer
        {
            get { return this.Item; }
            set { this.Item = value; }
        }

        protected override ServerItemRegistry<EmailServer> GetRegistry(ServerSettings settings)
        {
            return settings.EmailServers;
        }

        protected override void OnItemChanged()
        {
            EmailServerOptions options = this.Item != null ? this.Item.GetEmailServerOptions() : null;
            this.uxHost.Text = options == null ? string.Empty : HostAndPort(options.Host, options.Port);
        }

        internal static string HostAndPort(string host, string port)
        {
            return string.IsNullOrEmpty(port) ? host ?? string.Empty : (host ?? string.Empty) + ":" + port;
        }
    }

    /// <summary>
    /// Adds or changes a distributed processing server of the workflow server; Test asks the
    /// server whether it answers.
    /// </summary>
    public class ConfigureDistributedProcessingServerDialog : ServerItemDialog<DistributedProcessingServer>
    {
        private readonly TextBox uxHost;
        private readonly Button uxTest = new Button();
        private string suggestedHost;

        public ConfigureDistributedProcessingServerDialog(WorkflowConnection connection)
            : base(connection)
        {
            this.Name = "ConfigureDistributedProcessingServerDialog";
            this.Text = DesignerStrings.GetString("ProcessingServer_Title");
            this.uxHost = this.AddValueRow("ServerItem_Host");
            this.uxTest.Name = "uxTest";
            this.uxTest.Text = DesignerStrings.GetString("ServerItem_Test");
            this.uxTest.AutoSize = true;
            this.uxTest.Click += this.HandleTestClick;
            this.AddRow("ServerItem_Connection", this.uxTest);
            this.uxTest.Dock = DockStyle.None;
            this.HelpTopic = "Distributed Processing Servers";
            this.OnItemChanged();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DistributedProcessingServer DistributedProcessingServer
        {
            get { return this.Item; }
            set { this.Item = value; }
        }

        /// <summary>
        /// Fills in the name (and shows the host) of a server the workflow already names.
        /// </summary>
        public void SetSuggestedProperties(string name, string host)
        {
            this.ItemName = name;
            this.suggestedHost = host;
            this.uxHost.Text = host ?? string.Empty;
        }

        protected override ServerItemRegistry<DistributedProcessingServer> GetRegistry(ServerSettings settings)
        {
            return settings.DistributedProcessingServers;
        }

        protected override void OnItemChanged()
        {
            DistributedProcessingServerOptions options = this.Item != null ? this.Item.GetConfigurationOptions() : null;
            this.uxHost.Text = options == null ? suggestedHost ?? string.Empty : ConfigureEmailServerDialog.HostAndPort(options.Host, options.Port);
            this.uxTest.Enabled = this.Item != null;
        }

        private void HandleTestClick(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                var node = this.Item.TestConnection(this.Item.GetConfigurationOptions());
                Cursor.Current = Cursors.Default;
                if (node.ErrorMessage == null)
                {
                    MessageBox.Show(this, DesignerStrings.GetString("ServerItem_TestSucceeded"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(this, node.ErrorMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, this);
            }
        }
    }

    /// <summary>
    /// Uploads a file to the workflow server as an attachment, or changes the description of
    /// an attachment already there.
    /// </summary>
    public class ConfigureAttachmentDialog : ServerItemDialog<Attachment>
    {
        private readonly TextBox uxFile = new TextBox();
        private readonly Button uxBrowse = new Button();
        private readonly TextBox uxVersion;

        public ConfigureAttachmentDialog(WorkflowConnection connection)
            : base(connection)
        {
            this.Name = "ConfigureAttachmentDialog";
            this.Text = DesignerStrings.GetString("Attachment_Title");
            Panel filePanel = new Panel();
            filePanel.Height = 23;
            this.uxFile.Name = "uxFile";
            this.uxFile.Dock = DockStyle.Fill;
            this.uxFile.TextChanged += delegate { this.UpdateOK(); };
            this.uxBrowse.Name = "uxBrowse";
            this.uxBrowse.Text = "...";
            this.uxBrowse.Width = 28;
            this.uxBrowse.Dock = DockStyle.Right;
            this.uxBrowse.Click += this.HandleBrowseClick;
            filePanel.Controls.Add(this.uxFile);
            filePanel.Controls.Add(this.uxBrowse);
            this.AddRow("Attachment_File", filePanel);
            this.uxVersion = this.AddValueRow("Attachment_Version");
            this.HelpTopic = "Attachments";
        }

        /// <summary>
        /// Gets or sets the local file uploaded for a new attachment; setting it names the
        /// attachment after the file when it has no name yet.
        /// </summary>
        public string FileName
        {
            get { return this.uxFile.Text.Trim(); }
            set
            {
                this.uxFile.Text = value ?? string.Empty;
                if (string.IsNullOrEmpty(this.ItemName) && !string.IsNullOrEmpty(value))
                {
                    this.ItemName = Path.GetFileNameWithoutExtension(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the filter of the browse dialog ("Text (*.txt)|*.txt").
        /// </summary>
        public string BrowseFilter { get; set; }

        public string BrowseCaption { get; set; }

        /// <summary>
        /// Gets or sets the extension the browse dialog adds to a name typed without one.
        /// </summary>
        public string BrowseExtension { get; set; }

        /// <summary>
        /// Gets the name given to the attachment.
        /// </summary>
        public string AttachmentName
        {
            get { return this.ItemName; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Attachment Attachment
        {
            get { return this.Item; }
            set { this.Item = value; }
        }

        protected override bool CanAccept
        {
            get { return base.CanAccept && (this.Item != null || File.Exists(this.FileName)); }
        }

        protected override ServerItemRegistry<Attachment> GetRegistry(ServerSettings settings)
        {
            return settings.Attachments;
        }

        protected override void OnItemChanged()
        {
            bool existing = this.Item != null;
            this.uxFile.Enabled = !existing;
            this.uxBrowse.Enabled = !existing;
            this.uxVersion.Text = existing ? this.Item.Version.ToString(System.Globalization.CultureInfo.CurrentCulture) : string.Empty;
        }

        protected override void PrepareNewItem(Attachment newItem)
        {
            newItem.SetPendingFileUpload(this.FileName);
        }

        private void HandleBrowseClick(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = string.IsNullOrEmpty(this.BrowseFilter) ? CommonWorkflowSR.Files.JoinFileFilters(DesignerStrings.GetString("Attachment_AllFilesFilter")) : this.BrowseFilter;
                if (!string.IsNullOrEmpty(this.BrowseCaption))
                {
                    dialog.Title = this.BrowseCaption;
                }
                if (!string.IsNullOrEmpty(this.BrowseExtension))
                {
                    dialog.DefaultExt = this.BrowseExtension.TrimStart('*', '.');
                }
                dialog.FileName = this.FileName;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.FileName = dialog.FileName;
                }
            }
        }
    }

    /// <summary>
    /// The base of the dialogs that list one kind of setting of the workflow server and add
    /// (by name and description) or remove them.
    /// </summary>
    public abstract class ServerItemManagerDialog<T> : Obnevio.UI.AbstractDialogForm where T : ServerItem, new()
    {
        private readonly WorkflowConnection connection;
        private readonly ListView uxItems = new ListView();
        private readonly Button uxAdd = new Button();
        private readonly Button uxRemove = new Button();
        private readonly Button uxClose = new Button();

        protected ServerItemManagerDialog(WorkflowConnection connection)
        {
            this.connection = connection;
            this.SuspendLayout();
            this.uxItems.Name = "uxItems";
            this.uxItems.View = View.Details;
            this.uxItems.FullRowSelect = true;
            this.uxItems.HideSelection = false;
            this.uxItems.Sorting = SortOrder.Ascending;
            this.uxItems.SetBounds(12, 12, 366, 240);
            this.uxItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.uxItems.Columns.Add(DesignerStrings.GetString("ServerItem_NameColumn"), 140);
            this.uxItems.Columns.Add(DesignerStrings.GetString("ServerItem_DescriptionColumn"), 200);
            this.uxItems.SelectedIndexChanged += delegate { this.UpdateButtons(); };

            this.uxAdd.Name = "uxAdd";
            this.uxAdd.Text = DesignerStrings.GetString("ServerItem_Add");
            this.uxAdd.SetBounds(387, 12, 85, 23);
            this.uxAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.uxAdd.Click += this.HandleAddClick;
            this.uxRemove.Name = "uxRemove";
            this.uxRemove.Text = DesignerStrings.GetString("ServerItem_Remove");
            this.uxRemove.SetBounds(387, 41, 85, 23);
            this.uxRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.uxRemove.Click += this.HandleRemoveClick;
            this.uxClose.Name = "uxClose";
            this.uxClose.Text = Resources.Button_Close;
            this.uxClose.DialogResult = DialogResult.Cancel;
            this.uxClose.SetBounds(397, 262, 75, 23);
            this.uxClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.CancelButton = this.uxClose;
            this.ClientSize = new Size(484, 297);
            this.MinimumSize = new Size(360, 240);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Controls.AddRange(new Control[] { this.uxItems, this.uxAdd, this.uxRemove, this.uxClose });
            this.ResumeLayout(false);
            this.UpdateButtons();
        }

        [Browsable(false)]
        public WorkflowConnection Connection
        {
            get { return connection; }
        }

        protected abstract ServerItemRegistry<T> GetRegistry(ServerSettings settings);

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.FillList();
        }

        private void FillList()
        {
            this.uxItems.BeginUpdate();
            try
            {
                this.uxItems.Items.Clear();
                foreach (T item in this.GetRegistry(this.connection.Settings).GetAllItems())
                {
                    ListViewItem listItem = new ListViewItem(item.Name);
                    listItem.SubItems.Add(item.Description ?? string.Empty);
                    listItem.Tag = item;
                    this.uxItems.Items.Add(listItem);
                }
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, this);
            }
            finally
            {
                this.uxItems.EndUpdate();
            }
            this.UpdateButtons();
        }

        private void UpdateButtons()
        {
            this.uxAdd.Enabled = !this.ReadOnly;
            this.uxRemove.Enabled = !this.ReadOnly && this.uxItems.SelectedItems.Count > 0;
        }

        private void HandleAddClick(object sender, EventArgs e)
        {
            using (NewServerItemDialog dialog = new NewServerItemDialog(this))
            {
                dialog.Text = this.Text;
                dialog.ShowDialog(this);
            }
            this.FillList();
        }

        private void HandleRemoveClick(object sender, EventArgs e)
        {
            List<T> chosen = this.uxItems.SelectedItems.Cast<ListViewItem>().Select(i => (T)i.Tag).ToList();
            string message = string.Format(DesignerStrings.GetString("ServerItem_ConfirmRemove"), string.Join(", ", chosen.Select(i => i.Name)));
            if (MessageBox.Show(this, message, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }
            try
            {
                foreach (T item in chosen)
                {
                    item.Delete();
                }
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, this);
            }
            this.FillList();
        }

        /// <summary>
        /// Names a new item of the manager.
        /// </summary>
        private sealed class NewServerItemDialog : ServerItemDialog<T>
        {
            private readonly ServerItemManagerDialog<T> owner;

            public NewServerItemDialog(ServerItemManagerDialog<T> owner)
                : base(owner.Connection)
            {
                this.owner = owner;
            }

            protected override ServerItemRegistry<T> GetRegistry(ServerSettings settings)
            {
                return this.owner.GetRegistry(settings);
            }
        }
    }

    /// <summary>
    /// Lists the data sources of the workflow server and adds or removes them.
    /// </summary>
    public class DataSourceManagerDialog : ServerItemManagerDialog<DataSource>
    {
        public DataSourceManagerDialog(WorkflowConnection connection)
            : base(connection)
        {
            this.Name = "DataSourceManagerDialog";
            this.Text = DesignerStrings.GetString("DataSources_Title");
            this.HelpTopic = "Data Sources";
        }

        protected override ServerItemRegistry<DataSource> GetRegistry(ServerSettings settings)
        {
            return settings.DataSources;
        }
    }

    /// <summary>
    /// Opens a file of the workflow server's machine. The workflow server runs on this machine
    /// (see stubs/WorkflowServer), so its files are browsed with the system's file dialog.
    /// </summary>
    public class OpenServerFileDialog : IDisposable
    {
        private readonly OpenFileDialog dialog = new OpenFileDialog();

        /// <summary>
        /// A file of the server.
        /// </summary>
        public class ServerFileItem
        {
            public ServerFileItem(string name)
            {
                this.Name = name;
            }

            /// <summary>
            /// Gets the full path of the file on the server.
            /// </summary>
            public string Name { get; private set; }
        }

        public OpenServerFileDialog()
        {
            this.dialog.CheckFileExists = true;
            this.dialog.Filter = DesignerStrings.GetString("Attachment_AllFilesFilter");
        }

        public string Title
        {
            get { return this.dialog.Title; }
            set { this.dialog.Title = value; }
        }

        public string Filter
        {
            get { return this.dialog.Filter; }
            set { this.dialog.Filter = value; }
        }

        /// <summary>
        /// Gets the file chosen (after OK), or null.
        /// </summary>
        public ServerFileItem SelectedFileItem { get; private set; }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            DialogResult result = this.dialog.ShowDialog(owner);
            this.SelectedFileItem = result == DialogResult.OK ? new ServerFileItem(this.dialog.FileName) : null;
            return result;
        }

        public void Dispose()
        {
            this.dialog.Dispose();
        }
    }
}
