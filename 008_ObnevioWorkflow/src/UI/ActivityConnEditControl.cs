/*
 * Edits a Guid-valued property by letting the user pick a connection profile from a drop-down
 * list. The list is filled from the "ProfileCollection" attached property of the selected
 * activity's root activity. RefreshProfiles rebuilds the list and preselects the profile whose
 * ProfileId equals the current Value; it runs on load, on context change, on refresh, and lazily
 * whenever the list is empty. Load moves the combo selection to match Value while the isLoading
 * flag suppresses write-back. Save, driven by selection changes, writes the selected ProfileId or
 * Guid.Empty into Value. The manage link opens a profile designer inside an undo transaction, then
 * rebuilds the list and reselects the profile.
 */
#region using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.UI.EditPanel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;

#endregion

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Component for edit connection profile.
    /// </summary>
    public class ActivityConnEditControl : EditPanelControlBase
    {
        /// <summary>
        /// Whether the control is currently loading the value.
        /// </summary>
        private bool isLoading = false;
        private System.ComponentModel.IContainer components;
        private ComboBox uxProfiles;
        private Obnevio.UI.LfLinkLabel uxManage;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ActivityConnEditControl()
        {
            InitializeComponent();
        }

        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
                // In read-only mode the combo is disabled and the link offers viewing instead of
                // managing; the manage handler also passes this flag on to the designer and its
                // options.
                this.uxProfiles.Enabled = !this.ReadOnly;
                this.uxManage.Text = this.ReadOnly ? Resources.ObnevioActivity_ConnectionProfile_View : Resources.ObnevioActivity_ConnectionProfile_Manage;
            }
        }

        /// <summary>
        /// Selected profile shown on the control.
        /// </summary>
        protected WorkflowConnectionProfile SelectedProfile
        {
            get
            {
                return (WorkflowConnectionProfile)this.uxProfiles.SelectedItem;
            }
        }

        /// <summary>
        /// Gets the actual value as guid.
        /// </summary>
        protected Guid ValueAsGuid
        {
            get
            {
                // A null Value reads as Guid.Empty, which matches no profile unless one has an
                // empty id; any non-null Value must be a boxed Guid or this unboxing cast throws.
                return (Guid)(this.Value ?? Guid.Empty);
            }
        }

        /// <summary>
        /// See base for documentation.
        /// </summary>
        public override void EditValue()
        {
            //Edit the combo using the keyboard.
            if (this.uxProfiles.ContainsFocus)
            {
                //Open the combobox list
                this.uxProfiles.DroppedDown = true;

                //When the combo list closed, navigate to the next property.
                this.uxProfiles.DropDownClosed += new EventHandler(Combo_DropDownClosed);
            }
            else
            {
                //Default choose next.
                this.SelectNextProperty();
            }
        }

        /// <summary>
        /// See base for documentation.
        /// </summary>
        public override void EditProperty()
        {
            this.uxProfiles.Focus();
        }

        /// <summary>
        /// See base for documentation.
        /// </summary>
        public override void RefreshValue()
        {
            base.RefreshValue();

            this.RefreshProfiles();
        }

        /// <summary>
        /// Called when a different object is selected in the propery editor.
        /// </summary>
        protected override void OnContextChanged()
        {
            base.OnContextChanged();

            this.RefreshProfiles();
        }

        /// <summary>
        /// Called when the control is loaded.
        /// </summary>
        /// <param name="e">
        /// Event args
        /// </param>
        protected override void OnLoad(EventArgs e)
        {
            this.RefreshProfiles();
            base.OnLoad(e);
        }

        /// <summary>
        /// Refersh the list of profiles based on the current activity or workflow.
        /// </summary>
        private void RefreshProfiles()
        {
            // Starts as null, so if no profile's id matches Value the combo ends up with no
            // selection.
            WorkflowConnectionProfile selected = null;
            this.uxProfiles.Items.Clear();

            // Without a context or an activity proxy instance the list is left empty, and
            // HandleDropDown and Load will try again later.
            if (this.Context != null
                && this.Context.Instance is IActivityProxyEx)
            {
                // The root activity must implement IAttachedPropertyContainer or this hard cast
                // throws; a null root skips the fill.
                IAttachedPropertyContainer container = (IAttachedPropertyContainer)((IActivityProxyEx)this.Context.Instance).RootActivity;

                if (container != null)
                {
                    WorkflowConnectionProfileCollection profileCollection = (WorkflowConnectionProfileCollection)container.GetAttachedPropertyContainer("ProfileCollection");
                    
                    if (profileCollection != null)
                    {
                        foreach (WorkflowConnectionProfile profile in profileCollection)
                        {
                            // Matching is by ProfileId, not by reference; if several profiles
                            // share an id, the last one in the collection wins.
                            if (this.ValueAsGuid == profile.ProfileId)
                            {
                                selected = profile;
                            }

                            this.uxProfiles.Items.Add(profile);
                        }

                        // Selection is set only after every profile is added; this raises
                        // SelectedIndexChanged, which routes to Save.
                        this.uxProfiles.SelectedItem = selected;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the combo box.
        /// </summary>
        /// <param name="sender">
        /// Event sender.
        /// </param>
        /// <param name="e">
        /// Event args.
        /// </param>
        private void HandleProfileSelectionChanged(object sender, EventArgs e)
        {
            this.Save();
        }

        /// <summary>
        /// Paired with EditValue, which subscribes this handler each time it opens the list from
        /// the keyboard.
        /// </summary>
        void Combo_DropDownClosed(object sender, EventArgs e)
        {
            // Unsubscribing makes the handler one-shot; otherwise each later close of the list
            // would also advance once for every earlier keyboard edit.
            this.uxProfiles.DropDownClosed -= Combo_DropDownClosed;
            this.SelectNextProperty();
        }

        /// <summary>
        /// See base for documenation.
        /// </summary>
        /// <param name="e">
        /// See base for documentation.
        /// </param>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Re-syncs the combo whenever the property value changes, using Load so the resulting
            // selection change is not saved back.
            this.Load();
        }

        /// <summary>
        /// See base for documentation.
        /// </summary>
        public override void Load()
        {
            // While set, Save ignores the SelectedIndexChanged events that the selection changes
            // below raise.
            this.isLoading = true;

            try
            {
                if (this.uxProfiles.Items.Count == 0)
                {
                    // An empty list is rebuilt in full, and RefreshProfiles already selects the
                    // profile matching Value.
                    this.RefreshProfiles();
                }
                else if (!(this.SelectedProfile != null
                            && this.SelectedProfile.ProfileId == this.ValueAsGuid))
                {
                    // Reached only when the current selection does not already carry Value's id,
                    // for example selection id A while Value holds B.
                    foreach (WorkflowConnectionProfile profile in this.uxProfiles.Items)
                    {
                        if (profile.ProfileId == this.ValueAsGuid)
                        {
                            this.uxProfiles.SelectedItem = profile;
                            // Returning here still runs the finally block, so isLoading is always
                            // reset.
                            return;
                        }
                    }

                    // No profile matches, so the selection is cleared; because isLoading is set,
                    // Save does not write Guid.Empty back over Value.
                    this.uxProfiles.SelectedItem = null;
                }
            }
            finally
            {
                this.isLoading = false;
            }
        }

        /// <summary>
        /// See base for documentation.
        /// </summary>
        public override void Save()
        {
            if (!this.isLoading)
            {
                //Current selected profile
                WorkflowConnectionProfile selected = this.SelectedProfile;

                // Value is written only when the id actually differs, so reselecting the profile
                // that already matches leaves Value untouched.
                if (selected != null
                    && this.ValueAsGuid != selected.ProfileId)
                {
                    this.Value = selected.ProfileId;
                }
                else if (selected == null)
                {
                    // With nothing selected the property is reset to Guid.Empty.
                    this.Value = Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Handles the drop down event.
        /// </summary>
        /// <param name="sender">
        /// Event sender.
        /// </param>
        /// <param name="e">
        /// Event args.
        /// </param>
        private void HandleDropDown(object sender, EventArgs e)
        {
            if (this.uxProfiles.Items.Count == 0)
            {
                // Fills the list on demand when it was empty, for example when no usable context
                // existed at load time.
                this.RefreshProfiles();
            }
        }

        /// <summary>
        /// Manage profiles clicked.
        /// </summary>
        /// <param name="sender">
        /// Event sender.
        /// </param>
        /// <param name="e">
        /// Event args.
        /// </param>
        private void HanldeManageLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (this.Context != null
                    && this.Context.Instance is IActivityProxyEx)
                {
                    // The container comes from the service provider here, while RefreshProfiles
                    // reads it from the root activity of the context instance.
                    IAttachedPropertyContainer container = (IAttachedPropertyContainer)this.Provider.GetService(typeof(IAttachedPropertyContainer));

                    if (container != null)
                    {
                        //Active profile collection
                        WorkflowConnectionProfileCollection profileCollection = AttachedPropertyUtils.GetProfiles(container);

                        AttachedPropertyCollectionDesigner designer = container.CreateDesigner(profileCollection);

                        if (designer != null)
                        {
                            PropertyDesignerOptions options = new PropertyDesignerOptions(this.ParentForm);

                            //Select current.
                            if (this.uxProfiles.SelectedItem is WorkflowConnectionProfile)
                            {
                                // The designer opens on the current profile; failing that it opens
                                // on the first one, and with an empty collection on none.
                                options.SelectedProperty = this.uxProfiles.SelectedItem as WorkflowConnectionProfile;
                            }
                            else if (profileCollection.Count > 0)
                            {
                                options.SelectedProperty = profileCollection[0];
                            }

                            designer.ReadOnly = this.ReadOnly;
                            options.ReadOnly = this.ReadOnly;

                            // When an undo manager is available, the designer's edits are
                            // bracketed by a transaction that is closed in the finally block
                            // below.
                            IWorkflow workflow = (IWorkflow)this.Provider.GetService(typeof(IWorkflow));

                            if (workflow != null
                                && workflow.UndoManager != null)
                            {
                                ((IUndo)workflow.UndoManager).BeginTransaction();
                            }

                            try
                            {
                                //Manage.
                                designer.Manage(options);
                                // The combo is rebuilt from the collection as it stands after
                                // managing, before the designer's chosen profile is reselected.
                                this.RefreshProfiles();

                                //Re-select selected profile.
                                if (options.SelectedProperty != null
                                    && options.SelectedProperty is WorkflowConnectionProfile)
                                {
                                    WorkflowConnectionProfile target = options.SelectedProperty as WorkflowConnectionProfile;

                                    // Matching is by ProfileId across the rebuilt list; setting
                                    // SelectedIndex raises SelectedIndexChanged, so Save stores
                                    // that profile's id in Value.
                                    for (int i = 0; i < this.uxProfiles.Items.Count; i++)
                                    {
                                        WorkflowConnectionProfile profile = this.uxProfiles.Items[i] as WorkflowConnectionProfile;

                                        if (profile != null
                                            && profile.ProfileId == target.ProfileId)
                                        {
                                            this.uxProfiles.SelectedIndex = i;
                                            break;
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // The transaction is ended even when the designer or the selection
                                // throws.
                                if (workflow != null
                                    && workflow.UndoManager != null)
                                {
                                    // The undo entry text is built from the profiles display name
                                    // and the display name of the workflow's root activity.
                                    string text = string.Format(Resources.UndoTransaction_PropertyChanged, Resources.WorkflowProfilesDisplayName, workflow.RootActivity.DisplayName);

                                    ((IUndo)workflow.UndoManager).EndTransaction(text);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from building, running or closing the designer is shown in a short
                // error dialog instead of escaping the click handler.
                ShortErrorDialog.ShowDialog(ex, this);
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivityConnEditControl));
            this.uxProfiles = new System.Windows.Forms.ComboBox();
            this.uxManage = new Obnevio.UI.LfLinkLabel();
            this.SuspendLayout();
            // 
            // uxProfiles
            // 
            resources.ApplyResources(this.uxProfiles, "uxProfiles");
            this.uxProfiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxProfiles.FormattingEnabled = true;
            this.uxProfiles.Name = "uxProfiles";
            this.uxProfiles.SelectedIndexChanged += new System.EventHandler(this.HandleProfileSelectionChanged);
            this.uxProfiles.DropDown += new System.EventHandler(this.HandleDropDown);
            // 
            // uxManage
            // 
            resources.ApplyResources(this.uxManage, "uxManage");
            this.uxManage.Name = "uxManage";
            this.uxManage.TabStop = true;
            this.uxManage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HanldeManageLinkClicked);
            // 
            // ActivityConnEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxManage);
            this.Controls.Add(this.uxProfiles);
            this.Name = "ActivityConnEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// whether to cleanup both managed and unmanaged resources
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
