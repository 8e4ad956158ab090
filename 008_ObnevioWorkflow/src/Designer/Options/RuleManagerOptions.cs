using System;
using System.Drawing;

using Obnevio.Workflow.UI;

#pragma warning disable 618

namespace Obnevio.Workflow.Designer.Options
{

    /// <summary>
    /// This class is used in a call to have the option page displayed
    /// It is defined here in order to be used as an option page
    /// </summary>
    [SROptionGroup("OptionGroup_Designer", "WFdesigner"), Obnevio.UI.OptionRank(50)]
    public partial class RuleManagerOptions : Obnevio.UI.OptionsPageBase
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
        public RuleManagerOptions()
        {
            InitializeComponent();

            HelpTopic = "Rule Manager (Options)";

            // The icon is sized to 16x16 and copied to a bitmap, so it can be disposed at once
            // while the page keeps its own Image.
            using (Icon pageIcon = new Icon(Resources.RuleMgr, 16, 16)) { Image = pageIcon.ToBitmap(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles beforeshow event. The options page is visible tot he user.
        /// </summary>
        protected override void OnBeforeShow()
        {
            // Load settings into the controls only on the first display, so edits kept while the
            // page is hidden survive later shows.
            if (!valuesLoaded)
            {
                SetValuesToUI();
                // Set only after the controls are filled; HandleItemChanged tests this flag, so
                // the CheckedChanged events raised by loading do not mark the page dirty.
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

            // Cancel reloads the stored values over the controls, so the next display shows the
            // saved state, not the discarded edits.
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
            uxExpandAllWorkflowsFolder.Checked = WFSettings.Current.RuleManagerAutoExpandAllWorkflowsFolder;
            uxShowAllWorkflowsFolder.Checked = WFSettings.Current.RuleManagerShowAllWorkflowsFolder;
            uxShowActiveRulesFolder.Checked = WFSettings.Current.RuleManagerShowActiveRulesFolder;
            uxShowInactiveRulesFolder.Checked = WFSettings.Current.RuleManagerShowInactiveRulesFolder;
            uxShowExecutingRulesFolder.Checked = WFSettings.Current.RuleManagerShowExecutingRulesFolder;
            uxShowIdleRulesFolder.Checked = WFSettings.Current.RuleManagerShowIdleRulesFolder;
            uxShowMyRecentlyPublishedFolder.Checked = WFSettings.Current.RuleManagerShowMyRecentlyPublishedFolder;
            // Setting names and control names differ here: the "all recent" box maps to
            // RuleManagerShowRecentlyPublishedFolder.
            uxShowAllRecentWorkflows.Checked = WFSettings.Current.RuleManagerShowRecentlyPublishedFolder;
            uxShowMyWorkflows.Checked = WFSettings.Current.RuleManagerShowMyWorkflowsFolder;
        }


        /// <summary>
        /// Gets settings from the UI.
        /// </summary>
        private void GetValuesFromUI()
        {
            WFSettings.Current.RuleManagerAutoExpandAllWorkflowsFolder = uxExpandAllWorkflowsFolder.Checked;
            WFSettings.Current.RuleManagerShowAllWorkflowsFolder = uxShowAllWorkflowsFolder.Checked;
            WFSettings.Current.RuleManagerShowActiveRulesFolder = uxShowActiveRulesFolder.Checked;
            WFSettings.Current.RuleManagerShowInactiveRulesFolder = uxShowInactiveRulesFolder.Checked;
            WFSettings.Current.RuleManagerShowExecutingRulesFolder = uxShowExecutingRulesFolder.Checked;
            WFSettings.Current.RuleManagerShowIdleRulesFolder = uxShowIdleRulesFolder.Checked;
            WFSettings.Current.RuleManagerShowMyRecentlyPublishedFolder = uxShowMyRecentlyPublishedFolder.Checked;
            WFSettings.Current.RuleManagerShowRecentlyPublishedFolder = uxShowAllRecentWorkflows.Checked;
            WFSettings.Current.RuleManagerShowMyWorkflowsFolder = uxShowMyWorkflows.Checked;
        }

        private void ShowAllWorkflowsFolder_CheckedChanged(object sender, EventArgs e)
        {
            // Runs before the enable step so the dirty flag is set even if the line below throws.
            HandleItemChanged(sender, e);

            // Auto-expand only applies while the all-workflows folder is shown, so the box is
            // disabled otherwise; its checked value is still saved.
            uxExpandAllWorkflowsFolder.Enabled = uxShowAllWorkflowsFolder.Checked;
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
        #endregion
    }
}
