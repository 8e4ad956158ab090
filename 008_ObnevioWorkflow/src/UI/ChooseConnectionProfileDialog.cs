/*
 * Lets the user pick one connection profile from a drop-down list and exposes the pick through
 * SelectedConnectionProfile. Profiles come from the collection attached to the given activity's
 * root activity, each decoded from its stored XML. When that yields none, the user and system
 * profiles of a ConnectionProfileManager are listed instead. The profile named as the default in
 * the settings is preselected, otherwise the first item is. The manage link, or an empty list at
 * construction, opens a profile manager, and the list is reloaded once it closes.
 */
using System;
using System.Collections.Generic;
using Obnevio.Connection;
using System.Windows.Forms;
using Obnevio.Project;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Dialog that is used to choose a connection profile.
    /// </summary>
    public class ChooseConnectionProfileDialog : Form
    {
        /// <summary>
        /// Written only by HandleConnectionProfileChanged, so it follows the combo box selection
        /// and is null while nothing is selected.
        /// </summary>
        private ConnectionProfile selectedProfile = null;
        /// <summary>
        /// Null when the parameterless constructor is used; the dialog then lists only the
        /// manager's user and system profiles.
        /// </summary>
        private IActivityProxyEx activity = null;
        /// <summary>
        /// Applied in OnShown rather than in the constructor, because this constructor body runs
        /// only after the chained constructor has finished.
        /// </summary>
        private bool doNotShowManageLink = false;
        private string helpTopic = "Connection Profiles";

        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private ComboBox uxConnectionProfiles;
        private Button uxHelpButton;
        private Button uxCancel;
        private Button uxOK;
        private LinkLabel uxManageProfiles;

        /// <summary>
        /// Initializes an new instance of the class
        /// </summary>
        public ChooseConnectionProfileDialog()
            : this(null)
        { }

        /// <summary>
        /// Initializes an new instance of the class
        /// </summary>
        public ChooseConnectionProfileDialog(IActivityProxyEx activity)
        {
            // Must run first: it creates the combo box and wires SelectedIndexChanged, so the
            // selection that RefreshProfiles makes already updates selectedProfile and the OK
            // button.
            this.InitializeComponent();

            this.activity = activity;

            this.RefreshProfiles();

            // Opens the manager straight away when no profile exists anywhere, so one can be
            // created before the dialog is shown; ShowManagerDialog reloads the list afterwards.
            if (uxConnectionProfiles.Items.Count == 0)
            {
                ShowManagerDialog();
            }
        }

        /// <summary>
        /// Initializes a new instance of the class. Setting doNotShowManageLink to true will hide the manage link.
        /// </summary>
        public ChooseConnectionProfileDialog(IActivityProxyEx activity, bool doNotShowManageLink)
            : this(activity)
        {
            this.doNotShowManageLink = doNotShowManageLink;
        }

        /// <summary>
        /// Gets the selected connection profile.
        /// </summary>
        public ConnectionProfile SelectedConnectionProfile
        {
            get { return this.selectedProfile; }
        }

        /// <summary>
        /// Raises the <see cref="Form.Shown"/> event.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (doNotShowManageLink)
            {
                uxManageProfiles.Visible = false;
            }
        }

        /// <summary>
        /// Refreshes the profile list.
        /// </summary>
        private void RefreshProfiles()
        {
            List<ConnectionProfile> loadedProfiles = new List<ConnectionProfile>();
            this.uxConnectionProfiles.Items.Clear();

            if (activity != null)
            {
                IAttachedPropertyContainer container = activity.RootActivity as IAttachedPropertyContainer;
                if (container != null)
                {
                    WorkflowConnectionProfileCollection prfCollection = AttachedPropertyUtils.GetProfiles(container, false);
                    if (prfCollection != null)
                    {
                        ConnectionProfile profile;
                        foreach (WorkflowConnectionProfile item in prfCollection)
                        {
                            profile = new ConnectionProfile();
                            // Each attached entry is parsed from its OfflineXml into a new
                            // ConnectionProfile instance.
                            profile.FromXML(item.OfflineXml);

                            loadedProfiles.Add(profile);
                        }
                    }
                }
            }

            // The fallback runs only when the workflow supplied nothing, so the two sources are
            // never mixed: a workflow with two attached profiles lists exactly those two.
            if (loadedProfiles.Count == 0)
            {
                using (ConnectionProfileManager manager = new ConnectionProfileManager())
                {
                    loadedProfiles.AddRange(manager.UserProfiles);
                    loadedProfiles.AddRange(manager.SystemProfiles);
                }
            }

            string defaultProfile = WFSettings.Current.DefaultConnectionProfileName;
            foreach (ConnectionProfile item in loadedProfiles)
            {
                this.uxConnectionProfiles.Items.Add(item);
                // This is an exact, case-sensitive name match, and each match reassigns
                // SelectedItem, so if several profiles share the default name, the last one stays
                // selected.
                if (item.ProfileName == defaultProfile)
                {
                    this.uxConnectionProfiles.SelectedItem = item;
                }
            }

            // Falls back to the first item when no profile matched the default name; with an empty
            // list nothing is selected.
            if (this.uxConnectionProfiles.Items.Count > 0 && this.uxConnectionProfiles.SelectedItem == null)
            {
                this.uxConnectionProfiles.SelectedItem = this.uxConnectionProfiles.Items[0];
            }
        }

        /// <summary>
        /// Disposes of the dialog
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Runs on both the disposing and the finalizer path, before the base class tears the
            // form down.
            LfHelpProvider.UnregisterControl(this);

            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows the editor dialog to manage profiles
        /// </summary>
        private void ShowManagerDialog()
        {
            try
            {
                // Stays true unless the workflow's attached collection can be managed through its
                // own designer; only then is the standalone manager dialog skipped.
                bool showManagerDialog = true;
                if (activity != null)
                {
                    IAttachedPropertyContainer container = activity.RootActivity as IAttachedPropertyContainer;
                    WorkflowConnectionProfileCollection prfCollection = AttachedPropertyUtils.GetProfiles(container, true);
                    if (prfCollection != null)
                    {
                        PropertyDesignerOptions options = new PropertyDesignerOptions(this);
                        options.ContextActivity = activity;
                        // Hands the current selection to the designer so it can start on that
                        // profile.
                        options.SelectedConnectionProfile = this.SelectedConnectionProfile;
                        AttachedPropertyCollectionDesigner designer = container.CreateDesigner(prfCollection);
                        designer.Manage(options);

                        showManagerDialog = false;
                    }
                }

                if (showManagerDialog)
                {
                    using (ConnectionProfileMgrDlg dlg = new ConnectionProfileMgrDlg())
                    {
                        dlg.ShowDialogRtl(this);
                        this.RefreshProfiles();
                    }
                }

                // Reloads after either path so that profiles added or removed in the manager
                // appear in the list.
                this.RefreshProfiles();
            }
            catch (Exception ex)
            {
                // Errors from either manager are shown to the user instead of propagating,
                // including when this runs from the constructor.
                ShortErrorDialog.ShowDialog(ex, this);
            }
        }

        /// <summary>
        /// Called to handle the selected index changed event on the connection profiles combobox
        /// </summary>
        private void HandleConnectionProfileChanged(object sender, EventArgs e)
        {
            // The as cast yields null when the selection is cleared, which also disables OK.
            this.selectedProfile = this.uxConnectionProfiles.SelectedItem as ConnectionProfile;
            this.uxOK.Enabled = this.selectedProfile != null;
        }

        /// <summary>
        /// Called when the link in the manage profiles link label is clicked.
        /// </summary>
        private void HandleManageProfilesLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowManagerDialog();
        }

        private void HandleHelpClicked(object sender, EventArgs e)
        {
            ShowHelp(true);
        }

        /// <summary>
        /// Called when f1 or the help button are clicked.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Marking the event as handled before showing help stops the default help processing;
            // F1 is reported with the KeyPress source.
            hevent.Handled = true;
            ShowHelp(false);
            base.OnHelpRequested(hevent);
        }

        /// <summary>
        /// Displays the help for this page.
        /// </summary>
        private void ShowHelp(bool fromButton)
        {
            LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, helpTopic, true, fromButton ? HelpEventSource.ControlButton : HelpEventSource.KeyPress);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// uxOK and uxCancel carry DialogResult values and are the AcceptButton and CancelButton,
        /// so Enter and Esc close the dialog without extra handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseConnectionProfileDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.uxConnectionProfiles = new System.Windows.Forms.ComboBox();
            this.uxHelpButton = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxManageProfiles = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxConnectionProfiles
            // 
            resources.ApplyResources(this.uxConnectionProfiles, "uxConnectionProfiles");
            this.uxConnectionProfiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxConnectionProfiles.FormattingEnabled = true;
            this.uxConnectionProfiles.Name = "uxConnectionProfiles";
            this.uxConnectionProfiles.SelectedIndexChanged += new System.EventHandler(this.HandleConnectionProfileChanged);
            // 
            // uxHelpButton
            // 
            resources.ApplyResources(this.uxHelpButton, "uxHelpButton");
            this.uxHelpButton.Name = "uxHelpButton";
            this.uxHelpButton.UseVisualStyleBackColor = true;
            this.uxHelpButton.Click += new System.EventHandler(this.HandleHelpClicked);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxManageProfiles
            // 
            resources.ApplyResources(this.uxManageProfiles, "uxManageProfiles");
            this.uxManageProfiles.Name = "uxManageProfiles";
            this.uxManageProfiles.TabStop = true;
            this.uxManageProfiles.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleManageProfilesLinkClicked);
            // 
            // ChooseConnectionProfileDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxManageProfiles);
            this.Controls.Add(this.uxHelpButton);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxConnectionProfiles);
            this.Controls.Add(this.label1);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChooseConnectionProfileDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
