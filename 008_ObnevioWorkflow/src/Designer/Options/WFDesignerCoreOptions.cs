/*
 * Three WinForms options pages (tooltips, search pane and toolbox) each copy a group of
 * WFSettings.Current values into their controls and write them back. Each page loads the settings
 * the first time OnBeforeShow runs, reloads them on cancel and stores them on apply. A per-page
 * valuesLoaded flag stops the change handlers from marking the page dirty until that first load
 * has finished; after it, any control change calls SetDirty. Several settings are stored as
 * "Disable" or "Filter" flags, so the check box shows the negated value.
 */
using System;
using Obnevio.Collections;
using Obnevio.Workflow.UI;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;
using System.Drawing;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel.Search;

namespace Obnevio.Workflow.Designer.Options
{
    #region Tooltips options

    /// <summary>
    /// Options page for the designer's tooltip settings.
    /// </summary>
    [OptionRank(40), SROptionGroup("OptionGroup_Designer", "WFdesigner")]
    public class TooltipOptions : OptionsPageBase
    {
        #region Members

        /// <summary>
        /// Stays false until the first OnBeforeShow has filled the controls from settings;
        /// HandleItemChanged checks it so that filling the controls does not mark the page dirty.
        /// </summary>
        private bool valuesLoaded = false;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Constructor.
        /// </summary>
        public TooltipOptions()
        {
            // Must run first, because it creates the check boxes that every other member of the
            // page reads and writes.
            InitializeComponent();

            this.HelpTopic = "Tooltips";

            // Loads the tooltip icon at 16x16 and converts it to a bitmap; the using block
            // disposes the Icon, while Image keeps the bitmap that ToBitmap returns.
            using (Icon icon = new Icon(Resources.Tooltips, 16, 16))
            {
                this.Image = icon.ToBitmap();
            }
        }

        #endregion

        #region Event Handling

        protected override void OnBeforeShow()
        {
            // Loading happens once, on the first show, so a later show keeps edits that have been
            // neither applied nor cancelled. The flag is set only after SetValuesToUI, so the
            // CheckedChanged events raised while filling the boxes skip SetDirty.
            if (valuesLoaded == false)
            {
                SetValuesToUI();
                valuesLoaded = true;
            }

            base.OnBeforeShow();
        }

        protected override void OnCancelChanges()
        {
            // Cancel reloads the boxes from WFSettings.Current; valuesLoaded is already true, so
            // any box the reload flips goes through HandleItemChanged before base.OnCancelChanges
            // runs.
            SetValuesToUI();
            base.OnCancelChanges();
        }

        protected override void OnApplyChanges()
        {
            // The controls are copied into the settings before the base apply logic runs.
            GetValuesFromUI();
            base.OnApplyChanges();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Set the values to the UI.
        /// </summary>
        private void SetValuesToUI()
        {
            // Settings named Disable... are negated so that each box reads as "show"; for example,
            // DisableToolTips = true leaves uxShowActivityToolTips unchecked.
            uxShowMinimapTooltips.Checked = !WFSettings.Current.DisableMinimapToolTips;
            uxShowActivityToolTips.Checked = !WFSettings.Current.DisableToolTips;
            uxActivityToolTipsIncludeDescriptions.Checked = WFSettings.Current.ActivityToolTipsIncludeDescriptions;
            uxActivityToolTipsIncludeSummaries.Checked = WFSettings.Current.ActivityToolTipsIncludeSummaries;
            uxToolboxToolTips.Checked = !WFSettings.Current.DisableToolboxToolTips;
            uxSearchToolTips.Checked = !WFSettings.Current.DisableSearchPaneToolTips;
            uxEnableToolTipsForLongText.Checked = WFSettings.Current.EnableToolTipsForLongText;
        }

        /// <summary>
        /// Get the values from the UI.
        /// </summary>
        private void GetValuesFromUI()
        {
            // Reverses SetValuesToUI with the same negations, so a load followed by an apply with
            // no edits writes back the same values.
            WFSettings.Current.DisableMinimapToolTips = !uxShowMinimapTooltips.Checked;
            WFSettings.Current.DisableToolTips = !uxShowActivityToolTips.Checked;
            WFSettings.Current.ActivityToolTipsIncludeDescriptions = uxActivityToolTipsIncludeDescriptions.Checked;
            WFSettings.Current.ActivityToolTipsIncludeSummaries = uxActivityToolTipsIncludeSummaries.Checked;
            WFSettings.Current.DisableToolboxToolTips = !uxToolboxToolTips.Checked;
            WFSettings.Current.DisableSearchPaneToolTips = !uxSearchToolTips.Checked;
            WFSettings.Current.EnableToolTipsForLongText = uxEnableToolTipsForLongText.Checked;
        }

        #endregion

        #region UI event handling

        private void ShowMinimapTooltips_CheckedChanged(object sender, EventArgs e)
        {
            HandleItemChanged(sender, e);
        }

        private void ShowActivityToolTips_CheckedChanged(object sender, EventArgs e)
        {
            HandleItemChanged(sender, e);
            // The description and summary options depend on activity tooltips, so they can be
            // edited only while that box is checked; the reload in SetValuesToUI also updates them
            // through this handler.
            uxActivityToolTipsIncludeDescriptions.Enabled = uxShowActivityToolTips.Checked;
            uxActivityToolTipsIncludeSummaries.Enabled = uxShowActivityToolTips.Checked;
        }

        private void HandleItemChanged(object sender, EventArgs e)
        {
            // Changes raised before the first load are ignored, so the designer setup and the
            // initial fill never dirty the page.
            if (valuesLoaded)
            {
                this.SetDirty();
            }
        }

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private CheckBox uxShowMinimapTooltips;
        private CheckBox uxActivityToolTipsIncludeSummaries;
        private CheckBox uxActivityToolTipsIncludeDescriptions;
        private CheckBox uxShowActivityToolTips;
        private CheckBox uxToolboxToolTips;
        private CheckBox uxSearchToolTips;
        private CheckBox uxEnableToolTipsForLongText;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Checked defaults set here are shown only until the first OnBeforeShow; each handler
        /// is attached after its default is set, so building the page raises none of the handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TooltipOptions));
            this.uxShowMinimapTooltips = new CheckBox();
            this.uxActivityToolTipsIncludeSummaries = new CheckBox();
            this.uxActivityToolTipsIncludeDescriptions = new CheckBox();
            this.uxShowActivityToolTips = new CheckBox();
            this.uxToolboxToolTips = new CheckBox();
            this.uxSearchToolTips = new CheckBox();
            this.uxEnableToolTipsForLongText = new CheckBox();
            this.SuspendLayout();
            // 
            // uxShowMinimapTooltips
            // 
            resources.ApplyResources(this.uxShowMinimapTooltips, "uxShowMinimapTooltips");
            this.uxShowMinimapTooltips.AutoEllipsis = true;
            this.uxShowMinimapTooltips.Checked = true;
            this.uxShowMinimapTooltips.CheckState = CheckState.Checked;
            this.uxShowMinimapTooltips.Name = "uxShowMinimapTooltips";
            this.uxShowMinimapTooltips.UseVisualStyleBackColor = true;
            this.uxShowMinimapTooltips.CheckedChanged += new EventHandler(this.ShowMinimapTooltips_CheckedChanged);
            // 
            // uxActivityToolTipsIncludeSummaries
            // 
            resources.ApplyResources(this.uxActivityToolTipsIncludeSummaries, "uxActivityToolTipsIncludeSummaries");
            this.uxActivityToolTipsIncludeSummaries.AutoEllipsis = true;
            this.uxActivityToolTipsIncludeSummaries.Name = "uxActivityToolTipsIncludeSummaries";
            this.uxActivityToolTipsIncludeSummaries.UseVisualStyleBackColor = true;
            this.uxActivityToolTipsIncludeSummaries.CheckedChanged += new EventHandler(this.HandleItemChanged);
            // 
            // uxActivityToolTipsIncludeDescriptions
            // 
            resources.ApplyResources(this.uxActivityToolTipsIncludeDescriptions, "uxActivityToolTipsIncludeDescriptions");
            this.uxActivityToolTipsIncludeDescriptions.AutoEllipsis = true;
            this.uxActivityToolTipsIncludeDescriptions.Checked = true;
            this.uxActivityToolTipsIncludeDescriptions.CheckState = CheckState.Checked;
            this.uxActivityToolTipsIncludeDescriptions.Name = "uxActivityToolTipsIncludeDescriptions";
            this.uxActivityToolTipsIncludeDescriptions.UseVisualStyleBackColor = true;
            this.uxActivityToolTipsIncludeDescriptions.CheckedChanged += new EventHandler(this.HandleItemChanged);
            // 
            // uxShowActivityToolTips
            // 
            resources.ApplyResources(this.uxShowActivityToolTips, "uxShowActivityToolTips");
            this.uxShowActivityToolTips.AutoEllipsis = true;
            this.uxShowActivityToolTips.Checked = true;
            this.uxShowActivityToolTips.CheckState = CheckState.Checked;
            this.uxShowActivityToolTips.Name = "uxShowActivityToolTips";
            this.uxShowActivityToolTips.UseVisualStyleBackColor = true;
            this.uxShowActivityToolTips.CheckedChanged += new EventHandler(this.ShowActivityToolTips_CheckedChanged);
            // 
            // uxToolboxToolTips
            // 
            resources.ApplyResources(this.uxToolboxToolTips, "uxToolboxToolTips");
            this.uxToolboxToolTips.AutoEllipsis = true;
            this.uxToolboxToolTips.Checked = true;
            this.uxToolboxToolTips.CheckState = CheckState.Checked;
            this.uxToolboxToolTips.Name = "uxToolboxToolTips";
            this.uxToolboxToolTips.UseVisualStyleBackColor = true;
            this.uxToolboxToolTips.CheckedChanged += new EventHandler(this.HandleItemChanged);
            // 
            // uxSearchToolTips
            // 
            resources.ApplyResources(this.uxSearchToolTips, "uxSearchToolTips");
            this.uxSearchToolTips.AutoEllipsis = true;
            this.uxSearchToolTips.Checked = true;
            this.uxSearchToolTips.CheckState = CheckState.Checked;
            this.uxSearchToolTips.Name = "uxSearchToolTips";
            this.uxSearchToolTips.UseVisualStyleBackColor = true;
            this.uxSearchToolTips.CheckedChanged += new EventHandler(this.HandleItemChanged);
            // 
            // uxEnableToolTipsForLongText
            // 
            resources.ApplyResources(this.uxEnableToolTipsForLongText, "uxEnableToolTipsForLongText");
            this.uxEnableToolTipsForLongText.AutoEllipsis = true;
            this.uxEnableToolTipsForLongText.Checked = true;
            this.uxEnableToolTipsForLongText.CheckState = CheckState.Checked;
            this.uxEnableToolTipsForLongText.Name = "uxEnableToolTipsForLongText";
            this.uxEnableToolTipsForLongText.UseVisualStyleBackColor = true;
            this.uxEnableToolTipsForLongText.CheckedChanged += new EventHandler(this.HandleItemChanged);
            // 
            // TooltipOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxEnableToolTipsForLongText);
            this.Controls.Add(this.uxSearchToolTips);
            this.Controls.Add(this.uxToolboxToolTips);
            this.Controls.Add(this.uxActivityToolTipsIncludeSummaries);
            this.Controls.Add(this.uxActivityToolTipsIncludeDescriptions);
            this.Controls.Add(this.uxShowActivityToolTips);
            this.Controls.Add(this.uxShowMinimapTooltips);
            this.Name = "TooltipOptions";
            this.ResumeLayout(false);
        }

        #endregion
    }

    #endregion

    #region General designer options

    #region Search options page

    /// <summary>
    /// Options page for the designer's search pane behavior options.
    /// </summary>
    [OptionRank(60), SROptionGroup("OptionGroup_Designer", "WFdesigner")]
    public class SearchToolboxOptions : OptionsPageBase
    {
        #region Members

        /// <summary>
        /// Same role as in TooltipOptions: gates SetDirty until the first load is done.
        /// </summary>
        private bool valuesLoaded = false;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public SearchToolboxOptions()
        {
            InitializeComponent();

            this.HelpTopic = "Search (under Options)";

            // Initialize the UI items
            uxRecentActivityUnit.Items.Clear();
            // Each item pairs a SearchTimeUnit with its display text. SetValuesToUI matches items
            // by Value and GetValuesFromUI casts SelectedItem back to Display<SearchTimeUnit>, so
            // only items of that type may be added. Selecting index 0 (Minutes) gives the combo a
            // selection even if the stored unit matches no item.
            uxRecentActivityUnit.Items.Add(new Display<SearchTimeUnit>(SearchTimeUnit.Minutes, CommonWorkflowStrings.Duration_Minutes2));
            uxRecentActivityUnit.Items.Add(new Display<SearchTimeUnit>(SearchTimeUnit.Hours, CommonWorkflowStrings.Duration_Hours2));
            uxRecentActivityUnit.Items.Add(new Display<SearchTimeUnit>(SearchTimeUnit.Days, CommonWorkflowStrings.Duration_Days2));
            uxRecentActivityUnit.SelectedIndex = 0;

            // Load icons
            using (Icon icon = new Icon(Resources.Search, 16, 16))
            {
                this.Image = icon.ToBitmap();
            }

            // Remove this UI until we have something else to fill the space...
            uxRecentActivityLabel.Visible = false;
            // The recent-activity row is hidden, but its value and unit are still loaded and saved
            // like the visible options.
            uxRecentActivityValue.Visible = false;
            uxRecentActivityUnit.Visible = false;
        }

        #endregion

        #region Event handling

        protected override void OnBeforeShow()
        {
            if (valuesLoaded == false)
            {
                SetValuesToUI();
                valuesLoaded = true;
                // Runs a layout pass on the recent-activity panel once its controls hold the
                // loaded values.
                uxRecentActivityFlowPanel.ResumeLayout();
            }

            base.OnBeforeShow();
        }

        protected override void OnCancelChanges()
        {
            SetValuesToUI();
            base.OnCancelChanges();
        }

        protected override void OnApplyChanges()
        {
            GetValuesFromUI();
            base.OnApplyChanges();
        }

        #endregion

        #region UI helpers

        /// <summary>
        /// Set the values to the UI.
        /// </summary>
        private void SetValuesToUI()
        {
            uxShowRecentActivitySearches.Checked = WFSettings.Current.SearchShowRecentActivityCategory;
            uxShowUserSearches.Checked = WFSettings.Current.SearchShowUserSearchesCategory;
            uxShowWorkflowSearches.Checked = WFSettings.Current.SearchShowWorkflowsCategory;
            // The value control accepts only 1 to 999 (set in InitializeComponent), so the stored
            // SearchRecentActivityTimeValue must fall in that range when assigned here.
            uxRecentActivityValue.Value = WFSettings.Current.SearchRecentActivityTimeValue;
            // Selects the first item whose unit equals the stored one; if none matches, the
            // earlier selection stays, which is Minutes on the first load.
            foreach (Display<SearchTimeUnit> unit in uxRecentActivityUnit.Items)
            {
                if (unit.Value == WFSettings.Current.SearchRecentActivityTimeUnit)
                {
                    uxRecentActivityUnit.SelectedItem = unit;
                    break;
                }
            }
            uxUseCategories.Checked = WFSettings.Current.UseSearchCategories;
        }

        /// <summary>
        /// Get the values from the UI.
        /// </summary>
        private void GetValuesFromUI()
        {
            WFSettings.Current.SearchShowRecentActivityCategory = uxShowRecentActivitySearches.Checked;
            WFSettings.Current.SearchShowUserSearchesCategory = uxShowUserSearches.Checked;
            WFSettings.Current.SearchShowWorkflowsCategory = uxShowWorkflowSearches.Checked;
            // The decimal is cast to int; the 1 to 999 limit keeps it well within int.
            WFSettings.Current.SearchRecentActivityTimeValue = (int)uxRecentActivityValue.Value;
            // The DropDownList style allows only listed items, and index 0 was selected in the
            // constructor, so SelectedItem here is one of the three Display items.
            WFSettings.Current.SearchRecentActivityTimeUnit = ((Display<SearchTimeUnit>)uxRecentActivityUnit.SelectedItem).Value;
            WFSettings.Current.UseSearchCategories = uxUseCategories.Checked;
        }

        #endregion

        /// <summary>
        /// Shared by every check box, the value box's ValueChanged and the unit combo's
        /// SelectedValueChanged.
        /// </summary>
        internal void HandleItemChanged(object sender, EventArgs e)
        {
            if (valuesLoaded)
            {
                this.SetDirty();
            }
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private ComboBox uxRecentActivityUnit;
        private NumericUpDown uxRecentActivityValue;
        private Label uxRecentActivityLabel;
        private CheckBox uxShowWorkflowSearches;
        private CheckBox uxShowUserSearches;
        private Label uxShowCategoryLabel;
        private CheckBox uxShowRecentActivitySearches;
        private Label label1;
        private CheckBox uxUseCategories;
        private FlowPanel uxRecentActivityFlowPanel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The defaults here (value 15, categories checked) last only until the first OnBeforeShow;
        /// handlers are attached after each default is set.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchToolboxOptions));
            this.uxShowWorkflowSearches = new CheckBox();
            this.uxShowUserSearches = new CheckBox();
            this.uxShowCategoryLabel = new Label();
            this.uxShowRecentActivitySearches = new CheckBox();
            this.uxRecentActivityLabel = new Label();
            this.uxRecentActivityUnit = new ComboBox();
            this.uxRecentActivityValue = new NumericUpDown();
            this.label1 = new Label();
            this.uxUseCategories = new CheckBox();
            this.uxRecentActivityFlowPanel = new FlowPanel();
            ((System.ComponentModel.ISupportInitialize)(this.uxRecentActivityValue)).BeginInit();
            this.uxRecentActivityFlowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxShowWorkflowSearches
            // 
            resources.ApplyResources(this.uxShowWorkflowSearches, "uxShowWorkflowSearches");
            this.uxShowWorkflowSearches.Name = "uxShowWorkflowSearches";
            this.uxShowWorkflowSearches.UseVisualStyleBackColor = true;
            this.uxShowWorkflowSearches.CheckedChanged += new EventHandler(this.HandleItemChanged);
            // 
            // uxShowUserSearches
            // 
            resources.ApplyResources(this.uxShowUserSearches, "uxShowUserSearches");
            this.uxShowUserSearches.Name = "uxShowUserSearches";
            this.uxShowUserSearches.UseVisualStyleBackColor = true;
            this.uxShowUserSearches.CheckedChanged += new EventHandler(this.HandleItemChanged);
            // 
            // uxShowCategoryLabel
            // 
            resources.ApplyResources(this.uxShowCategoryLabel, "uxShowCategoryLabel");
            this.uxShowCategoryLabel.Name = "uxShowCategoryLabel";
            // 
            // uxShowRecentActivitySearches
            // 
            resources.ApplyResources(this.uxShowRecentActivitySearches, "uxShowRecentActivitySearches");
            this.uxShowRecentActivitySearches.Name = "uxShowRecentActivitySearches";
            this.uxShowRecentActivitySearches.UseVisualStyleBackColor = true;
            this.uxShowRecentActivitySearches.CheckedChanged += new EventHandler(this.HandleItemChanged);
            // 
            // uxRecentActivityLabel
            // 
            resources.ApplyResources(this.uxRecentActivityLabel, "uxRecentActivityLabel");
            this.uxRecentActivityLabel.Name = "uxRecentActivityLabel";
            // 
            // uxRecentActivityUnit
            // 
            this.uxRecentActivityUnit.DropDownStyle = ComboBoxStyle.DropDownList;
            this.uxRecentActivityUnit.FormattingEnabled = true;
            resources.ApplyResources(this.uxRecentActivityUnit, "uxRecentActivityUnit");
            this.uxRecentActivityUnit.Name = "uxRecentActivityUnit";
            this.uxRecentActivityUnit.SelectedValueChanged += new EventHandler(this.HandleItemChanged);
            // 
            // uxRecentActivityValue
            // 
            resources.ApplyResources(this.uxRecentActivityValue, "uxRecentActivityValue");
            this.uxRecentActivityValue.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.uxRecentActivityValue.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.uxRecentActivityValue.Name = "uxRecentActivityValue";
            this.uxRecentActivityValue.Value = new decimal(new int[] { 15, 0, 0, 0 });
            this.uxRecentActivityValue.ValueChanged += new EventHandler(this.HandleItemChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxUseCategories
            // 
            resources.ApplyResources(this.uxUseCategories, "uxUseCategories");
            this.uxUseCategories.Checked = true;
            this.uxUseCategories.CheckState = CheckState.Checked;
            this.uxUseCategories.Name = "uxUseCategories";
            this.uxUseCategories.UseVisualStyleBackColor = true;
            this.uxUseCategories.CheckedChanged += new EventHandler(this.HandleItemChanged);
            // 
            // uxRecentActivityFlowPanel
            // 
            resources.ApplyResources(this.uxRecentActivityFlowPanel, "uxRecentActivityFlowPanel");
            this.uxRecentActivityFlowPanel.Controls.Add(this.uxRecentActivityLabel);
            this.uxRecentActivityFlowPanel.Controls.Add(this.uxRecentActivityValue);
            this.uxRecentActivityFlowPanel.Controls.Add(this.uxRecentActivityUnit);
            this.uxRecentActivityFlowPanel.Name = "uxRecentActivityFlowPanel";
            this.uxRecentActivityFlowPanel.TabStop = false;
            // 
            // SearchToolboxOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxRecentActivityFlowPanel);
            this.Controls.Add(this.uxUseCategories);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxShowWorkflowSearches);
            this.Controls.Add(this.uxShowUserSearches);
            this.Controls.Add(this.uxShowCategoryLabel);
            this.Controls.Add(this.uxShowRecentActivitySearches);
            this.Name = "SearchToolboxOptions";
            ((System.ComponentModel.ISupportInitialize)(this.uxRecentActivityValue)).EndInit();
            this.uxRecentActivityFlowPanel.ResumeLayout(false);
            this.uxRecentActivityFlowPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
    #endregion

    #region Toolbox options
    /// <summary>
    /// Options page for the designer's toolbox.
    /// </summary>
    [OptionRank(30), SROptionGroup("OptionGroup_Designer", "WFdesigner")]
    public class ToolboxOptions : OptionsPageBase
    {
        #region Members

        /// <summary>
        /// Same role as in the other pages: no SetDirty until the first load.
        /// </summary>
        private bool valuesLoaded = false;
       
        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Constructor.
        /// </summary>
        public ToolboxOptions()
        {
            InitializeComponent();
            
            this.HelpTopic = "Toolbox (under Options)";

            // Same 16x16 icon-to-bitmap conversion as the other pages, using the Size overload.
            using (Icon icon = new Icon(Resources.Toolbox, new Size(16, 16)))
            {
                this.Image = icon.ToBitmap();
            }
        }

        #endregion

        #region Event Handling

        protected override void OnBeforeShow()
        {
            if (valuesLoaded == false)
            {
                SetValuesToUI();
                valuesLoaded = true;
                // Runs a layout pass on the panel that holds the frequently-used count row once
                // its value is loaded.
                uxFlowPanel.ResumeLayout();
            }

            base.OnBeforeShow();
        }

        protected override void OnCancelChanges()
        {
            SetValuesToUI();
            base.OnCancelChanges();
        }

        protected override void OnApplyChanges()
        {
            GetValuesFromUI();
            base.OnApplyChanges();
        }

        #endregion

        #region UI helpers

        /// <summary>
        /// Set the values to the UI.
        /// </summary>
        private void SetValuesToUI()
        {
            uxSortToolbox.Checked = WFSettings.Current.EnforceToolboxAlphabeticalOrder;
            uxShowFrequentlyUsedCategory.Checked = WFSettings.Current.ShowFrequentlyUsedToolboxCategory;
            // InitializeComponent limits this control to 1 to 20, and GetValuesFromUI casts it
            // back to int.
            uxFrequentlyUsedCount.Value = WFSettings.Current.FrequentlyUsedToolboxCategoryItemCount;
            uxAutoCollapseCategories.Checked = WFSettings.Current.OnlyOneToolboxCategoryCanBeExpanded;
            uxAllowMultipleCategories.Checked = WFSettings.Current.AllowMultipleToolboxCategories;
            // The box means "disable", while the setting means "filter", so the value is negated
            // in both directions.
            uxDisableMetadataFiltering.Checked = !WFSettings.Current.FilterToolboxByActivityMetadata;
        }

        /// <summary>
        /// Get the values from the UI.
        /// </summary>
        private void GetValuesFromUI()
        {
            // Writes the same six settings that SetValuesToUI reads, negating the metadata filter
            // back.
            WFSettings.Current.ShowFrequentlyUsedToolboxCategory = uxShowFrequentlyUsedCategory.Checked;
            WFSettings.Current.FrequentlyUsedToolboxCategoryItemCount = (int)uxFrequentlyUsedCount.Value;
            WFSettings.Current.AllowMultipleToolboxCategories = uxAllowMultipleCategories.Checked;
            WFSettings.Current.EnforceToolboxAlphabeticalOrder = uxSortToolbox.Checked;
            WFSettings.Current.OnlyOneToolboxCategoryCanBeExpanded = uxAutoCollapseCategories.Checked;
            WFSettings.Current.FilterToolboxByActivityMetadata = !uxDisableMetadataFiltering.Checked;
        }

        #endregion

        #region UI event handling

        private void ShowFrequentlyUsedCategory_CheckedChanged(object sender, EventArgs e)
        {
            // The item count can be edited only while the frequently-used category is shown; the
            // count is still saved when the box is disabled.
            uxFrequentlyUsedCount.Enabled = uxShowFrequentlyUsedCategory.Checked;
            HandleItemChanged(sender, e);
        }

        private void uxAllowMultipleCategories_CheckedChanged(object sender, EventArgs e)
        {
            // When only one category is allowed, the auto-collapse and sort options are disabled,
            // but their Checked values are still written on apply.
            uxAutoCollapseCategories.Enabled = uxAllowMultipleCategories.Checked;
            uxSortToolbox.Enabled = uxAllowMultipleCategories.Checked;
            HandleItemChanged(sender, e);
        }

        internal void HandleItemChanged(object sender, EventArgs e)
        {
            if (valuesLoaded)
            {
                this.SetDirty();
            }
        }

        /// <summary>
        /// Uses the same valuesLoaded gate as HandleItemChanged, for the count box's ValueChanged.
        /// </summary>
        private void uxFrequentlyUsedCount_ValueChanged(object sender, EventArgs e)
        {
            if (valuesLoaded)
            {
                this.SetDirty();
            }
        }
        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private CheckBox uxDisableMetadataFiltering;
        private CheckBox uxAllowMultipleCategories;
        private Label uxFrequentlyUsedCountLabel;
        private LfNumericUpDown uxFrequentlyUsedCount;
        private CheckBox uxAutoCollapseCategories;
        private CheckBox uxShowFrequentlyUsedCategory;
        private CheckBox uxSortToolbox;
        private FlowPanel uxFlowPanel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The defaults here (multiple categories and sorting checked, count 10 in the range 1 to
        /// 20) show until the first load. Each handler is attached after its default is set, so no
        /// SetDirty runs during construction.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolboxOptions));
            this.uxDisableMetadataFiltering = new CheckBox();
            this.uxAllowMultipleCategories = new CheckBox();
            this.uxFrequentlyUsedCountLabel = new Label();
            this.uxFrequentlyUsedCount = new LfNumericUpDown();
            this.uxAutoCollapseCategories = new CheckBox();
            this.uxShowFrequentlyUsedCategory = new CheckBox();
            this.uxSortToolbox = new CheckBox();
            this.uxFlowPanel = new FlowPanel();
            ((System.ComponentModel.ISupportInitialize)(this.uxFrequentlyUsedCount)).BeginInit();
            this.uxFlowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxDisableMetadataFiltering
            // 
            resources.ApplyResources(this.uxDisableMetadataFiltering, "uxDisableMetadataFiltering");
            this.uxDisableMetadataFiltering.Name = "uxDisableMetadataFiltering";
            this.uxDisableMetadataFiltering.UseVisualStyleBackColor = true;
            this.uxDisableMetadataFiltering.CheckedChanged += new EventHandler(this.HandleItemChanged);
            // 
            // uxAllowMultipleCategories
            // 
            resources.ApplyResources(this.uxAllowMultipleCategories, "uxAllowMultipleCategories");
            this.uxAllowMultipleCategories.Checked = true;
            this.uxAllowMultipleCategories.CheckState = CheckState.Checked;
            this.uxAllowMultipleCategories.Name = "uxAllowMultipleCategories";
            this.uxAllowMultipleCategories.UseVisualStyleBackColor = true;
            this.uxAllowMultipleCategories.CheckedChanged += new EventHandler(this.uxAllowMultipleCategories_CheckedChanged);
            // 
            // uxFrequentlyUsedCountLabel
            // 
            resources.ApplyResources(this.uxFrequentlyUsedCountLabel, "uxFrequentlyUsedCountLabel");
            this.uxFrequentlyUsedCountLabel.Name = "uxFrequentlyUsedCountLabel";
            // 
            // uxFrequentlyUsedCount
            // 
            resources.ApplyResources(this.uxFrequentlyUsedCount, "uxFrequentlyUsedCount");
            this.uxFrequentlyUsedCount.Maximum = new decimal(new int[] { 20, 0, 0, 0 });
            this.uxFrequentlyUsedCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.uxFrequentlyUsedCount.Name = "uxFrequentlyUsedCount";
            this.uxFrequentlyUsedCount.UseCustomContextMenu = true;
            this.uxFrequentlyUsedCount.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.uxFrequentlyUsedCount.ValueChanged += new EventHandler(this.uxFrequentlyUsedCount_ValueChanged);
            // 
            // uxAutoCollapseCategories
            // 
            resources.ApplyResources(this.uxAutoCollapseCategories, "uxAutoCollapseCategories");
            this.uxAutoCollapseCategories.Name = "uxAutoCollapseCategories";
            this.uxAutoCollapseCategories.UseVisualStyleBackColor = true;
            this.uxAutoCollapseCategories.CheckedChanged += new EventHandler(this.HandleItemChanged);
            // 
            // uxShowFrequentlyUsedCategory
            // 
            resources.ApplyResources(this.uxShowFrequentlyUsedCategory, "uxShowFrequentlyUsedCategory");
            this.uxShowFrequentlyUsedCategory.Name = "uxShowFrequentlyUsedCategory";
            this.uxShowFrequentlyUsedCategory.UseVisualStyleBackColor = true;
            this.uxShowFrequentlyUsedCategory.CheckedChanged += new EventHandler(this.ShowFrequentlyUsedCategory_CheckedChanged);
            // 
            // uxSortToolbox
            // 
            resources.ApplyResources(this.uxSortToolbox, "uxSortToolbox");
            this.uxSortToolbox.Checked = true;
            this.uxSortToolbox.CheckState = CheckState.Checked;
            this.uxSortToolbox.Name = "uxSortToolbox";
            this.uxSortToolbox.UseVisualStyleBackColor = true;
            this.uxSortToolbox.CheckedChanged += new EventHandler(this.HandleItemChanged);
            // 
            // uxFlowPanel
            // 
            resources.ApplyResources(this.uxFlowPanel, "uxFlowPanel");
            this.uxFlowPanel.Controls.Add(this.uxFrequentlyUsedCountLabel);
            this.uxFlowPanel.Controls.Add(this.uxFrequentlyUsedCount);
            this.uxFlowPanel.Name = "uxFlowPanel";
            // 
            // ToolboxOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxDisableMetadataFiltering);
            this.Controls.Add(this.uxAllowMultipleCategories);
            this.Controls.Add(this.uxAutoCollapseCategories);
            this.Controls.Add(this.uxShowFrequentlyUsedCategory);
            this.Controls.Add(this.uxSortToolbox);
            this.Controls.Add(this.uxFlowPanel);
            this.Name = "ToolboxOptions";
            ((System.ComponentModel.ISupportInitialize)(this.uxFrequentlyUsedCount)).EndInit();
            this.uxFlowPanel.ResumeLayout(false);
            this.uxFlowPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
    #endregion

    #endregion
}
