using System;
using System.Windows.Forms;
using System.Net.Mail;
using System.Drawing;

using Obnevio.ComponentModel;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Designer.Options
{
    /// <summary>
    /// This class is used in a call to have the option page displayed
    /// It is defined here in order to be used as an option page
    /// </summary>
    [SROptionGroup("OptionGroup_Workflows", "Workflow"), SRBitmapAttribute("Publish"), Obnevio.UI.OptionRank(60)]
    public partial class PublishingWizardOptions : Obnevio.UI.OptionsPageBase, INameValidation
    {
        #region Fields
        /// <summary>
        /// Indictes whether the values have been loaded.
        /// </summary>
        private bool valuesLoaded;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public PublishingWizardOptions()
        {
            InitializeComponent();

            HelpTopic = "Publishing Wizard (under Options)";

            // The page itself validates the address box, so every edit of uxEmail runs
            // INameValidation.ValidateName below.
            uxEmail.Validator = this;

            // The icon is sized to 16x16 and copied to a bitmap, so it can be disposed at once
            // while the page keeps its own Image.
            using (Icon pageIcon = new Icon(Resources.Publish, new Size(16, 16))) { Image = pageIcon.ToBitmap(); }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Handles beforeshow event. The options page is visible to the user.
        /// </summary>
        protected override void OnBeforeShow()
        {
            // Load settings into the controls only on the first display, so edits kept while the
            // page is hidden survive later shows.
            if (!valuesLoaded)
            {
                SetValuesToUI();
                // Set only after the controls are filled; the change handlers test this flag, so
                // loading the stored values never marks the page dirty.
                valuesLoaded = true;
            }

            base.OnBeforeShow();
        }

        /// <summary>
        /// Handles cancelchanges event. This event is raised when the user presses the Cancel button. 
        /// </summary>
        protected override void OnCancelChanges()
        {
            //Put back the original value
            SetValuesToUI();

            base.OnCancelChanges();
        }

        /// <summary>
        /// Handles applychanges event. This event is raised when the user presses the OK button.
        /// </summary>
        protected override void OnApplyChanges()
        {
            GetValuesFromUI();
            base.OnApplyChanges();
        }

        /// <summary>
        /// Sets setting's values to the UI.
        /// </summary>
        private void SetValuesToUI()
        {
            // The box shows the inverse of the stored setting: checked means the wizard does not
            // always set up the starting rule.
            uxNavigateSummary.Checked = !WFSettings.Current.AlwaysSetupStartingRuleInWizard;
            uxValidateMetadata.Checked = WFSettings.Current.ValidateMetadataOnPublish;
            uxValidateDesignByDefault.Checked = WFSettings.Current.ValidateDesign;
            uxAutoSelectPublishedWorkflow.Checked = WFSettings.Current.AutoSelectPublishedWorkflowInRuleManager;
            uxAutoSelectUpdatedWorkflow.Checked = WFSettings.Current.AutoSelectUpdatedWorkflowInRuleManager;
            uxAutoSubscribeToWorkflows.Checked = WFSettings.Current.AutoSubscribeToTerminationEmails;
            uxEmail.Text = WFSettings.Current.EmailAddressForPublisher;
        }

        /// <summary>
        /// Gets settings from the UI.
        /// </summary>
        private void GetValuesFromUI()
        {
            // Stored inverted to match the load above; both lines must change together.
            WFSettings.Current.AlwaysSetupStartingRuleInWizard = !uxNavigateSummary.Checked;
            WFSettings.Current.ValidateMetadataOnPublish = uxValidateMetadata.Checked;
            WFSettings.Current.ValidateDesign = uxValidateDesignByDefault.Checked;
            WFSettings.Current.AutoSelectPublishedWorkflowInRuleManager = uxAutoSelectPublishedWorkflow.Checked;
            WFSettings.Current.AutoSelectUpdatedWorkflowInRuleManager = uxAutoSelectUpdatedWorkflow.Checked;
            WFSettings.Current.AutoSubscribeToTerminationEmails = uxAutoSubscribeToWorkflows.Checked;

            //Validate email
            if (uxEmail.IsValid)
            {
                //If email address is valid, convert the email address to MailAddress then to string
                //to get rid of any excess space and tabs that normalize the address ensuring validation
                MailAddressCollection mails = new MailAddressCollection();
                // Parsing and reprinting through MailAddressCollection normalises the text, so
                // spacing and tabs are not saved.
                if (!string.IsNullOrEmpty(uxEmail.Text)) mails.Add(uxEmail.Text);
                // When the address fails validation this assignment is skipped and the previously
                // saved address stays, while the other options are still applied.
                WFSettings.Current.EmailAddressForPublisher = mails.ToString();
            }
        }
        /// <summary>
        /// Pass down changed event from user controls that don't handle their own change event. Setting dirty
        /// flag.
        /// </summary>
        /// <param name="sender">Options page object.</param>
        /// <param name="e">Event arguments.</param>
        internal void HandleItemChanged(object sender, EventArgs e)
        {
            if (valuesLoaded)
            {
                SetDirty();
            }
        }

        /// <summary>
        /// Handles checked event for AutoSubscribeToTerminationEmails check box
        /// </summary>
        /// <param name="sender">Event originator.</param>
        /// <param name="e">Event arguments.</param>
        private void uxAutoSubscribeToWorkflows_CheckedChanged(object sender, EventArgs e)
        {
            if (valuesLoaded)
            {
                SetDirty();
            }
            // The address box is enabled only while auto-subscribe is checked; this runs on every
            // change, including the one raised while values load.
            uxEmail.Enabled = uxAutoSubscribeToWorkflows.Checked;
        }

        /// <summary>
        /// Fires when text is change in the customer email box
        /// </summary>
        /// <param name="sender">Event originator.</param>
        /// <param name="e">Event arguments.</param>
        private void uxEmail_TextChanged(object sender, EventArgs e)
        {
            if (valuesLoaded)
            {
                SetDirty();
            }
        }

        /// <summary>
        /// Validates email address string.
        /// </summary>
        /// <param name="name">The email string.</param>
        /// <param name="validationError">Validation error message.</param>
        /// <returns>Indicates whether the email is valid.</returns>
        bool INameValidation.ValidateName(string name, out string validationError)
        {
            // When email is empty, return error if auto select is on, return ok otherwise. 
            if (string.IsNullOrEmpty(uxEmail.Text))
            {
                // An empty address is an error only when auto-subscribe is on; with it off, empty
                // is accepted with an empty message.
                validationError = uxAutoSubscribeToWorkflows.Checked ? WER.FormatErrorMessage(581) : string.Empty;
                return !uxAutoSubscribeToWorkflows.Checked;
            }

            // Validity is decided by whether MailAddressCollection.Add accepts the text; any
            // exception it throws becomes the shown error message.
            try
            {
                MailAddressCollection mails = new MailAddressCollection();
                mails.Add(name);

                validationError = null;
                return true;
            }
            catch (Exception ex)
            {
                // The exception is reported as a diagnostic and not rethrown, so bad input only
                // produces a validation failure.
                Obnevio.ExceptionHandler.DiagnosticException(ex);
                validationError = ex.Message;
                return false;
            }
        }
        #endregion
    }
}
