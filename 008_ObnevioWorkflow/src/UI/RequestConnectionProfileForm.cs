using System;
using System.Windows.Forms;
using Obnevio.Project;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.UI;
using Obnevio.Connection;

namespace Obnevio.Workflow.UI
{
    /// <summary>Represents a dialog that is used to request the default connection profile for the workflow and in some cases the tasks in the workflow.</summary>
    /// <remarks>This dialog is typically shown to ask the user for the default connection profile for the workflow. The RepositoryInfo control is used for user interaction.
    /// This form can also be used to validate the default connection profile for a workflow.
    /// A WorkflowConnectionProfile object can be retrieved with the public read-only WorkflowProfile property.
    /// </remarks>
    public partial class RequestConnectionProfileForm : Form

    {

        #region Construction/Desctruction

        /// <summary>Constructor</summary>
        public RequestConnectionProfileForm()
        {
            this.InitializeComponent();
        }
        #endregion // Construction/Destruction

        #region Public Properties

        /// <summary>
        /// The WorkflowConnectionProfile created using the settings in the dialog.
        /// </summary>
        public WorkflowConnectionProfile WorkflowProfile
        {
            get
            {
                // Each read builds new profile objects from the control's current contents, so two
                // reads return distinct instances.
                WorkflowConnectionProfile workflowProfile = new WorkflowConnectionProfile();
                ConnectionProfile profile = new ConnectionProfile();
                this.uxRepInfo.SetConnectionProfile(profile);
                // The profile name is copied from the repository only after the control has filled
                // in the profile.
                profile.ProfileName = profile.Repository;
                workflowProfile.SetProfile(profile);
                return workflowProfile;
            }
        }

        /// <summary>Gets and sets whether the user wants to be prompted when changing connections or opening workflows without a profile</summary>
        public bool DoNotShowAgain
        {
            get
            {
                return this.uxDoNotShowAgain.Checked;
            }
            set
            {
                this.uxDoNotShowAgain.Checked = value;
            }
        }
        #endregion // Public Properties

        #region Overrides
        /// <summary>Used to make sure the information is valid when closing the dialog with OK.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                // Closing with OK runs validation first. If validation fails, the close is
                // cancelled and the dialog stays open.
                this.uxRepInfo.ValidateInfo();
                if (!this.uxRepInfo.HasBeenValidated)
                {
                    e.Cancel = true;
                    // Returning here skips base.OnFormClosing, so FormClosing handlers do not see
                    // a rejected OK.
                    return;
                }
            }
            if (this.DialogResult == DialogResult.Cancel)
            {
                // The warning is skipped once the user has chosen not to be asked again.
                if (!this.uxDoNotShowAgain.Checked)
                {
                    // Button2 is the default button, so pressing Enter chooses No and keeps the
                    // dialog open.
                    DialogResult confirmResult = RtlMessageBox.Show(this, Resources.Warning_ConnectionRequired,
                        "Obnevio Workflow Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2,
                        default(MessageBoxOptions));
                    if (confirmResult == DialogResult.No)
                    {
                        e.Cancel = true;
                    }
                }
            }
            base.OnFormClosing(e);
        }
        #endregion


        #region Event Handlers

        private void HandleHelpClicked(object sender, EventArgs e)
        {
            this.ShowHelp(true);
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Handled is set before help is shown so the default F1 processing does not act as
            // well.
            hevent.Handled = true;
            this.ShowHelp(false);
            base.OnHelpRequested(hevent);
        }

        #endregion // Event Handles

        #region Private Methods

        /// <summary>Displays help based on when help is called (i.e. from the button or F1)</summary>
        private void ShowHelp(bool fromButton)
        {
            // The topic is fixed in the helpTopic field rather than taken from an attribute.
            LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, this.helpTopic, true, fromButton ? HelpEventSource.HelpButton : HelpEventSource.PressingF1, null);
        }
        #endregion // Private Methods
    }
}
