/*
 * Edits a string property that holds the internal id of a web server for a workflow activity,
 * offering a combo box of the servers known to the activity's root attached-property container.
 * The list is filled lazily through the combo box's delay-load event, filtered by
 * GetWebServiceOptions, and always ends with an entry whose value is null, which opens the manage
 * dialog instead of being saved. Load maps the stored id back to a list entry and fills the host
 * and authentication labels, while Save writes the selected entry's id back into Value. The
 * isLoading and isRefreshingServerList flags make Save return without writing while the control is
 * itself changing the selection or building the list. When the base class reports a value change,
 * OnValueChanged reloads, so writing Value from Save or ManageServers also refreshes the labels.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.Collections;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Provides a user control for selecting the web server used by an activity.
    /// </summary>
    public class ActivityWebServerEditControl : Obnevio.UI.EditPanel.EditPanelControlBase
    {
        #region Fields

        private bool ignoreIndexChange;
        /// <summary>
        /// True only for the duration of Load, so any selection events that Load itself causes
        /// reach Save and are ignored rather than written back.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// True only while the delay-load handler adds entries to the list, so Save does nothing
        /// while the list is half built.
        /// </summary>
        private bool isRefreshingServerList;
        private System.ComponentModel.IContainer components;
        private ComboBoxEx uxServers;
        private AutoSizingLabel uxAuthentication;
        private FlowPanelWithLabels uxFlowPanel;
        private System.Windows.Forms.ToolTip uxTooltip;
        private AutoSizingLabel uxAuthenticationLabel;
        private AutoSizingLabel uxHostName;
        private Label uxHostLabel;
        private FlatButton uxRefresh;

        #endregion Fields

        #region Properties

        /// <inheritdoc/>
        public override Type ExpectedValueType
        {
            get
            {
                // The edited value is the server's InternalId string, not the WorkflowWebService
                // object; Load and Save convert between the two.
                return typeof(string);
            }
        }

        /// <summary>
        /// Gets the selected server.
        /// </summary>
        public WorkflowWebService SelectedServer
        {
            get
            {
                // Yields null when nothing is selected, when the item is not a
                // Display<WorkflowWebService>, and also for the trailing manage entry, whose Value
                // is null.
                Display<WorkflowWebService> display = uxServers.SelectedItem as Display<WorkflowWebService>;
                if (display != null)
                {
                    return display.Value;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the servers.
        /// </summary>
        public WorkflowWebServiceCollection Servers
        {
            get
            {
                // Returns a collection only when the context instance is an IActivityProxyEx whose
                // RootActivity is an IAttachedPropertyContainer; any break in that chain gives
                // null.
                IActivityProxyEx activity = (Context != null && Context.Instance is IActivityProxyEx) ? (Context.Instance as IActivityProxyEx) : null;
                IAttachedPropertyContainer propertyContainer = (activity != null) ? activity.RootActivity as IAttachedPropertyContainer : null;

                if (propertyContainer != null)
                {
                    return propertyContainer.GetWebServices(true);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets a string of the selected server's authentication.
        /// Returns "Not specified" if no value is set, returns
        /// "default" if no authenticaion is set, but the host
        /// is set.
        /// </summary>
        protected virtual string FormattedAuthentication
        {
            get
            {
                WorkflowWebService selectedServer = SelectedServer;
                string authentication = null;
                string serviceUrl = null;
                if (selectedServer != null)
                {
                    authentication = selectedServer.User;
                    serviceUrl = selectedServer.ServiceURL;
                }

                // Worked cases: User "svc" gives "svc"; User empty and ServiceURL set gives the
                // default-authentication text; both empty, or no server selected, gives the
                // not-specified text.
                if (string.IsNullOrEmpty(authentication))
                {
                    if (string.IsNullOrEmpty(serviceUrl))
                    {
                        authentication = Resources.Not_Specified;
                    }
                    else
                    {
                        authentication = CommonWorkflowStrings.DefaultAuthentication;
                    }
                }

                return authentication;
            }
        }

        /// <summary>
        /// Gets a string of the selected server's
        /// ServiceURL. Returns "Not specified" if no value
        /// is set.
        /// </summary>
        protected virtual string FormattedHostName
        {
            get
            {
                WorkflowWebService selectedServer = SelectedServer;
                string host = null;

                if (selectedServer != null)
                {
                    host = selectedServer.ServiceURL;
                }

                // A null or empty ServiceURL, or no selected server, shows the not-specified text
                // instead of a blank label.
                if (string.IsNullOrEmpty(host))
                {
                    host = Resources.Not_Specified;
                }

                return host;
            }
        }

        /// <summary>
        /// Gets the context instance as an IActivityProxy.
        /// </summary>
        private IActivityProxyEx ContextActivity
        {
            get
            {
                if (Context != null && Context.Instance is IActivityProxyEx)
                {
                    return Context.Instance as IActivityProxyEx;
                }

                return null;
            }
        }

        #endregion Properties

        /// <summary>
        /// Initializes a new instance of the ActivityWebServerEditControl class.
        /// </summary>
        public ActivityWebServerEditControl()
        {
            this.InitializeComponent();

            // Both labels start as not specified until Load finds a matching server.
            this.uxHostName.Text = Resources.Not_Specified;
            this.uxAuthentication.Text = Resources.Not_Specified;

            // The icon is disposed once converted; the bitmap it produced is kept on the button
            // and disposed in Dispose.
            using (Icon icon = new Icon(Obnevio.Workflow.CommonWorkflowIcons.Refresh, 16, 16))
            {
                this.uxRefresh.Image = icon.ToBitmap();
            }

            // Both labels share one handler, since a height change in either one changes the flow
            // panel's layout and so the control's height.
            uxHostName.HeightChanged += HandleHostNameHeightChanged;
            uxAuthentication.HeightChanged += HandleHostNameHeightChanged;
        }

        /// <inheritdoc/>
        public override void EditProperty()
        {
            this.uxServers.Focus();

            // With nothing selected, the list is opened at once so the user can pick a server
            // straight away.
            if (this.uxServers.SelectedItem == null)
            {
                this.uxServers.DroppedDown = true;
            }
        }

        /// <inheritdoc/>
        public override int GetHeight(int proposedWidth)
        {
            // Use the height of the FlowPanel
            return uxFlowPanel.Top + uxFlowPanel.GetPreferredSize(new System.Drawing.Size(proposedWidth, Height)).Height + uxFlowPanel.Margin.Bottom;
        }

        /// <inheritdoc/>
        public override void Load()
        {
            this.isLoading = true;
            try
            {
                // The cast accepts null; an id that is null or empty skips the lookup and takes
                // the cleared branch below.
                string internalId = (string)this.Value;
                WorkflowWebServiceCollection servers = Servers;
                WorkflowWebService httpExtension = null;
                if (servers != null && !string.IsNullOrEmpty(internalId))
                {
                    // Looks the server up by its internal id; an id that is not found leaves
                    // httpExtension null, so the labels show not specified.
                    httpExtension = servers.GetProperty(internalId);
                }

                if (httpExtension != null)
                {
                    Display<WorkflowWebService> display = new Display<WorkflowWebService>(httpExtension);
                    // A new wrapper is passed each time; any selection event this raises reaches
                    // Save while isLoading is true and is therefore not written back.
                    this.uxServers.SelectItem(display, true);
                    this.uxHostName.Text = this.FormattedHostName;
                    this.uxAuthentication.Text = this.FormattedAuthentication;
                }
                else
                {
                    // HandleServersSelectedIndexChanged returns on a null selection, so clearing
                    // the selection here never triggers a save or the manage dialog.
                    this.uxServers.SelectedItem = null;
                    this.uxServers.SelectedIndex = -1;
                    this.uxHostName.Text = Resources.Not_Specified;
                    this.uxAuthentication.Text = Resources.Not_Specified;
                }
            }
            finally
            {
                // Reset in finally so that an exception during lookup does not leave Save blocked
                // permanently.
                this.isLoading = false;
            }
        }

        /// <inheritdoc/>
        public override void RefreshValue()
        {
            this.Load();
        }

        /// <inheritdoc/>
        public override void Save()
        {
            // Writes nothing while the control is loading the value or building the list, because
            // those selection changes do not come from the user.
            if (this.isLoading || this.isRefreshingServerList)
            {
                return;
            }

            WorkflowWebService selectedHttpExtension = this.SelectedServer;

            string currentValue = this.Value as string;
            // No selection, including the manage entry, is stored as an empty string, not null.
            string selectedValue = selectedHttpExtension != null ? selectedHttpExtension.InternalId : string.Empty;
            // Example: stored "a" and selected "b" writes "b" to Value. Equal ids are rewritten
            // only when the control is invalid; otherwise the value stays and only validation is
            // refreshed below.
            if (!string.Equals(currentValue, selectedValue) || !this.IsValid)
            {
                this.Value = selectedValue;
                return;
            }
            else
            {
                // With an unchanged value, the activity's validation errors for this property,
                // named by PropertyDescriptor.Name, are recomputed if the activity is currently
                // invalid.
                if (this.Context != null && this.ContextActivity != null && !this.ContextActivity.IsValid)
                {
                    this.ContextActivity.RefreshPropertyValidationErrors(this.Context.PropertyDescriptor.Name);
                }
            }
        }

        /// <inheritdoc/>
        protected override void OnContextChanged()
        {
            // Marks the list stale so the next drop-down delay-loads servers from the new
            // context's container instead of showing the old list.
            this.uxServers.IsDataLoaded = false;
            base.OnContextChanged();
        }

        /// <inheritdoc/>
        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            this.uxServers.Enabled = !this.ReadOnly;
            this.uxRefresh.Visible = !this.ReadOnly;

            // When read-only, the combo box takes the full width because the refresh button is
            // hidden; otherwise it leaves room for the button and the margins between them.
            this.uxServers.Width = (this.ReadOnly) ? this.Width : this.Width - this.uxRefresh.Width - this.uxRefresh.Margin.Left - this.uxServers.Margin.Right;
        }

        /// <inheritdoc/>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Reloads after the base handler has stored the new value, so the selection and labels
            // follow external changes.
            this.Load();
        }

        /// <summary>
        /// Handles layout when the height of the host or authentication name label changes.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// Event arguments about the new Height.
        /// </param>
        private void HandleHostNameHeightChanged(object sender, Obnevio.ChangedEventArgs<int> e)
        {
            // UpdateLayout returns the panel's new size; the control's height becomes the panel's
            // top plus that height.
            Size size = this.uxFlowPanel.UpdateLayout();
            this.Height = this.uxFlowPanel.Top + size.Height; // NOTE: assuming that there is no label to the left of the flow panel
        }

        /// <summary>
        /// Handles a click on the refresh button.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void HandleRefreshLinkClicked(object sender, EventArgs e)
        {
            // Clearing IsDataLoaded before UpdateList makes the combo box run the delay-load
            // handler again, which resynchronizes the servers.
            this.uxServers.IsDataLoaded = false;
            this.uxServers.UpdateList();
        }

        /// <summary>
        /// Handles when the project data is delay loaded.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void HandleServersDelayLoadData(object sender, ComboBoxEx.DelayLoadEventArgs e)
        {
            // Passes false so IsDataLoaded is not set here; the flag is raised only after this
            // call and covers only the building of entries.
            WorkflowWebServiceCollection properties = this.RefreshServers(false);
            this.isRefreshingServerList = true;

            // filter out by type or emailoptions
            WorkflowWebServiceOptions options = this.GetWebServiceOptions();

            try
            {
                // RefreshServers returns null when the context has no attached-property container;
                // the loop is then skipped.
                if (properties != null)
                foreach (WorkflowWebService webService in properties)
                {
                    // Only servers whose Type is accepted by the options appear; the rest stay in
                    // the container but are not offered.
                    if (options.CheckServiceType(webService.Type))
                    {
                        Display<WorkflowWebService> display = new Display<WorkflowWebService>(webService);
                        e.Add(display);
                    }
                }

                // The null-valued entry is always added last, even when no server passes the
                // filter, so the manage dialog is always reachable.
                e.Add(new Display<WorkflowWebService>(null, Resources.Web_ManageServers));
            }
            finally
            {
                this.isRefreshingServerList = false;
            }
        }

        /// <summary>
        /// Gets the web service options used for filtering, and creating.
        /// </summary>
        /// <returns>
        /// A <see cref="WorkflowWebServiceOptions"/> object that is used to filter and create
        /// the web services.
        /// </returns>
        protected virtual WorkflowWebServiceOptions GetWebServiceOptions()
        {
            // Subclasses override this to change both which service types are listed and the
            // options passed to the manage dialog in ManageServers.
            return WorkflowWebServiceOptions.CreateForWebRequest();
        }

        /// <summary>
        /// Handles a change to the selected server. Either
        /// changes the currently selected server pointer, or launches a dialog box to manage servers.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void HandleServersSelectedIndexChanged(object sender, EventArgs e)
        {
            object newSelectedItem = this.uxServers.SelectedItem;
            // A cleared selection, as set by Load, is ignored.
            if (newSelectedItem == null || this.ignoreIndexChange)
            {
                return;
            }

            // A null Value marks the trailing manage entry; any other selection is saved as the
            // new id.
            if (newSelectedItem is Display<WorkflowWebService> && ((Display<WorkflowWebService>)newSelectedItem).Value == null)
            {
                this.ManageServers();
            }
            else
            {
                this.Save();
            }
        }

        /// <summary>
        /// Launches the manage server dialog box, and retrieves a server.
        /// </summary>
        private void ManageServers()
        {
            // Set when the stored id does not change, so Load must run explicitly to restore the
            // selection and labels; a changed id is written to Value instead.
            bool forceLoad = false;
            try
            {
                WorkflowWebServiceCollection properties = this.Servers;
                using (WorkflowConnection workflowConnection = WorkflowConnection.CreateDefaultConnection())
                {
                    GenericManagerOptions dialogOptions = new GenericManagerOptions(false);
                    dialogOptions.AutoAddIfEmpty = true; // only if entirely empty...

                    PropertyDesignerOptions designerOptions = new PropertyDesignerOptions(this);
                    designerOptions.DesignerOptions = this.GetWebServiceOptions();
                    designerOptions.SelectedProperty = this.SelectedServer;
                    designerOptions.ReadOnly = this.ReadOnly;
                    designerOptions.WorkflowConnection = workflowConnection;

                    IActivityProxyEx activity = (Context != null && Context.Instance is IActivityProxyEx) ? (Context.Instance as IActivityProxyEx) : null;
                    IAttachedPropertyContainer propertyContainer = (activity != null) ? activity.RootActivity as IAttachedPropertyContainer : null;

                    if (propertyContainer != null)
                    {
                        // Any result that is not a WorkflowWebService is treated as no server
                        // returned.
                        WorkflowWebService httpExtension = (propertyContainer.ShowManager(this.ContextActivity, designerOptions, dialogOptions, properties)) as WorkflowWebService;

                        // The dialog may have added or edited servers, so the list is marked stale
                        // to be rebuilt on the next drop-down.
                        this.uxServers.IsDataLoaded = false;
                        if (httpExtension != null)
                        {
                            // Same id: Value is left alone and the entry reselected, then Load
                            // refreshes the labels; a different id goes to Value, which reloads
                            // through OnValueChanged.
                            if ((string)this.Value == httpExtension.InternalId)
                            {
                                this.uxServers.SelectItem(new Display<WorkflowWebService>(httpExtension), true);
                                forceLoad = true;
                            }
                            else
                            {
                                this.Value = httpExtension.InternalId;
                            }
                        }
                        else
                        {
                            // With no server returned, Load replaces the manage entry that is
                            // still selected with the entry for the stored id, or clears the
                            // selection.
                            forceLoad = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user rather than thrown; Load below still runs if
                // forceLoad was already set before the error.
                ShortErrorDialog.ShowDialog(ex, this);
            }

            if (forceLoad)
            {
                this.Load();
            }
        }

        /// <summary>
        /// Refreshes the server list.
        /// </summary>
        /// <param name="updateUI">
        /// Indicates whether the UI should be updated.
        /// </param>
        /// <returns>
        /// A collection of WorkflowWebServiceCollections.
        /// </returns>
        private WorkflowWebServiceCollection RefreshServers(bool updateUI = true)
        {
            // Uses the same context chain as Servers but synchronizes the container's web services
            // and returns the synchronized collection.
            IActivityProxyEx activity = (Context != null && Context.Instance is IActivityProxyEx) ? (Context.Instance as IActivityProxyEx) : null;
            IAttachedPropertyContainer propertyContainer = (activity != null) ? activity.RootActivity as IAttachedPropertyContainer : null;

            if (propertyContainer != null)
            {
                WorkflowWebServiceCollection properties = propertyContainer.SynchronizeWebServices(new PropertyDesignerOptions(this), true);
                if (updateUI)
                {
                    // Only callers passing true mark the list as loaded; the delay-load handler
                    // passes false.
                    this.uxServers.IsDataLoaded = true;
                }

                return properties;
            }

            return null;
        }

        /// <summary>
        /// Updates the host name and authentication fields based on the selected server.
        /// </summary>
        private void SetServerInfo()
        {
            WorkflowWebService selectedServer = this.SelectedServer;

            if (selectedServer != null)
            {
                this.uxHostName.Text = this.FormattedHostName;
                this.uxAuthentication.Text = this.FormattedAuthentication;
            }
            else
            {
                this.uxHostName.Text = Resources.Not_Specified;
                this.uxAuthentication.Text = Resources.Not_Specified;
            }
        }

        /// <summary>
        /// Handles element selection after the list has been updated.
        /// </summary>
        /// <param name="sender">
        /// the sender.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void uxServers_AfterDataDelayLoaded(object sender, EventArgs e)
        {
            // The list is finished and isRefreshingServerList is false again, so Save compares the
            // selection with Value and writes or revalidates.
            this.Save();
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be disposed;
        /// otherwise, False.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            // The refresh bitmap built in the constructor is disposed whether or not disposing is
            // true.
            if (this.uxRefresh.Image != null)
            {
                this.uxRefresh.Image.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the child controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivityWebServerEditControl));
            this.uxServers = new ComboBoxEx();
            this.uxAuthentication = new AutoSizingLabel();
            this.uxAuthenticationLabel = new AutoSizingLabel();
            this.uxFlowPanel = new FlowPanelWithLabels();
            this.uxHostName = new AutoSizingLabel();
            this.uxHostLabel = new Label();
            this.uxTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.uxRefresh = new FlatButton();
            this.uxFlowPanel.SuspendLayout();
            this.SuspendLayout();

            // uxServers
            resources.ApplyResources(this.uxServers, "uxServers");
            this.uxServers.DropDownMaxExtraWidth = 39;
            this.uxServers.DropDownStyle = ComboBoxStyle.DropDownList;
            this.uxServers.DropDownWidth = 214;
            this.uxServers.FormattingEnabled = true;
            this.uxServers.InstructionTextColor = SystemColors.GrayText;
            this.uxServers.IsDataLoaded = false;
            this.uxServers.Name = "uxServers";
            this.uxServers.UserDelayLoadData = null;
            this.uxServers.ValueChanged += this.HandleServersSelectedIndexChanged;
            this.uxServers.DelayLoadData += this.HandleServersDelayLoadData;
            this.uxServers.AfterDataDelayLoaded += this.uxServers_AfterDataDelayLoaded;

            // uxAuthentication
            resources.ApplyResources(this.uxAuthentication, "uxAuthentication");
            this.uxAuthentication.AutoEllipsis = true;
            this.uxAuthentication.MaximumHeight = 0;
            this.uxAuthentication.Name = "uxAuthentication";

            // uxAuthenticationLabel
            resources.ApplyResources(this.uxAuthenticationLabel, "uxAuthenticationLabel");
            this.uxAuthenticationLabel.MaximumHeight = 0;
            this.uxAuthenticationLabel.Name = "uxAuthenticationLabel";

            // uxFlowPanel
            resources.ApplyResources(this.uxFlowPanel, "uxFlowPanel");
            this.uxFlowPanel.Control1 = this.uxHostName;
            this.uxFlowPanel.Control2 = this.uxAuthentication;
            this.uxFlowPanel.Controls.Add(this.uxHostName);
            this.uxFlowPanel.Controls.Add(this.uxAuthentication);
            this.uxFlowPanel.Controls.Add(this.uxHostLabel);
            this.uxFlowPanel.Controls.Add(this.uxAuthenticationLabel);
            this.uxFlowPanel.Label1 = this.uxHostLabel;
            this.uxFlowPanel.Label2 = this.uxAuthenticationLabel;
            this.uxFlowPanel.MinimumControlWidth = 0;
            this.uxFlowPanel.Name = "uxFlowPanel";
            this.uxFlowPanel.TabStop = false;

            // uxHostName
            resources.ApplyResources(this.uxHostName, "uxHostName");
            this.uxHostName.AutoEllipsis = true;
            this.uxHostName.MaximumHeight = 0;
            this.uxHostName.Name = "uxHostName";

            // uxHostLabel
            resources.ApplyResources(this.uxHostLabel, "uxHostLabel");
            this.uxHostLabel.Name = "uxHostLabel";

            // uxRefresh
            resources.ApplyResources(this.uxRefresh, "uxRefresh");
            this.uxRefresh.DisabledAlpha = 200;
            this.uxRefresh.HotColor = SystemColors.Control;
            this.uxRefresh.Name = "uxRefresh";
            this.uxRefresh.PressedColor = SystemColors.ControlDark;
            this.uxRefresh.RightToLeftLayout = false;
            this.uxRefresh.Click += this.HandleRefreshLinkClicked;

            // ActivityWebServerEditControl
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxRefresh);
            this.Controls.Add(this.uxServers);
            this.Controls.Add(this.uxFlowPanel);
            this.DoubleBuffered = true;
            this.Name = "WebServerEditControl";
            this.uxFlowPanel.ResumeLayout(false);
            this.uxFlowPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
