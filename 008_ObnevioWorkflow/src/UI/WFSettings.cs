using System;
using System.Collections.Generic;

namespace Obnevio.Workflow.UI
{
    using System.Windows.Forms;
    using System.Xml;

    using Microsoft.Win32;

    using Obnevio.Collections;
    using Obnevio.Connection;
    using Obnevio.Project;
    using Obnevio.UI;
    using Obnevio.Workflow.ComponentModel;
    using Obnevio.Workflow.Objects;

    /// <summary>
    /// This class stores configurable user preferences.
    /// </summary>
    public class WFSettings
    {
        #region Fields

        /// <summary>
        /// Fallback width used when no maximum summary width has been stored.
        /// </summary>
        public const int DefaultForDefaultMaxSummaryWidth = 200;

        private static WFSettings currentInstance;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WFSettings" /> class.
        /// </summary>
        public WFSettings()
        {
            // Every change in the project settings is routed to ApplySettingChange, so setters
            // here only store values and the change event does the applying.
            BaseProject.Settings.SettingChanged += new EventHandler<StringArgs>(this.HandleSettingChanged);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the current instance, creating one if it doesn't already exist.
        /// </summary>
        public static WFSettings Current
        {
            get 
            { 
                // Created lazily on first access, with no locking, so the first use should be on
                // the UI thread.
                if (currentInstance == null)
                {
                    // note this probably won't work with multiple subclasses.
                    currentInstance = new WFSettings(); 
                }

                return currentInstance;
            }
        }

        /// <summary>
        /// Gets the options.
        /// </summary>
        /// <value>The options.</value>
        public Settings Options
        {
            get
            {
                return BaseProject.Settings.ApplicationOptions;
            }
        }

        /// <summary>
        /// Gets the startup options.
        /// </summary>
        /// <value>The startup options.</value>
        public Settings StartupOptions
        {
            get
            {
                return BaseProject.Settings.StartupOptions;
            }
        }

        /// <summary>
        /// Gets the DUI shared options
        /// </summary>
        public Settings CommonOptions
        {
            get
            {
                return BaseProject.Settings.CommonOptions;
            }
        }

        /// <summary>
        /// Gets the debug options.
        /// </summary>
        /// <value>The debug options.</value>
        public Settings DebugOptions
        {
            get
            {
                // Debug options are looked up by name in the project settings.
                return BaseProject.Settings["DebugSettings"];
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Called when [startup options loaded].
        /// </summary>
        public virtual void OnStartupOptionsLoaded()
        {
            // Called when the startup options are loaded, before the theme is used, so the color
            // choice takes effect from the start.
            Obnevio.UI.Theme.UseSafeWindowsColors = UseStandardColors;

        }

        /// <summary>
        /// Called when [loaded].
        /// </summary>
        public virtual void OnLoaded()
        {
            // Runs once after the options are loaded: migrates older description settings, then
            // applies settings that the UI does not pick up by itself.
            try
            {
                // Change old ShowActivityDescriptionsSetting in 8.0
                if (Options.ContainsSetting("ShowActivityDescriptions"))
                {
                    bool show = Options.GetSetting<bool>("ShowActivityDescriptions");
                    // A stored true value leaves both new defaults as they are; only false is
                    // carried over, to both of them.
                    if (!show)
                    {
                        // These setters write to the store, which raises SettingChanged and
                        // reaches ApplySettingChange through the handler subscribed in the
                        // constructor.
                        ShowActivityDescriptionsByDefault = false;
                        ShowActivitySummariesByDefault = false;
                    }
                    // The old key is removed after migrating, so this branch runs at most once per
                    // stored options set.
                    Options.Remove("ShowActivityDescriptions");
                }
                else if (Options.ContainsSetting("DescriptionStyle"))
                {
                    // This migration branch runs only when the older "ShowActivityDescriptions"
                    // key is absent; that key takes precedence.
                    DescriptionStyle style = Options.GetSetting<DescriptionStyle>("DescriptionStyle");
                    // Descriptions default to shown for the None and Both styles, and summaries
                    // for the Summary and Both styles.
                    ShowActivityDescriptionsByDefault = (style == DescriptionStyle.None ||  style == DescriptionStyle.Both);
                    ShowActivitySummariesByDefault = (style == DescriptionStyle.Summary || style == DescriptionStyle.Both );
                    Options.Remove("DescriptionStyle");
                }
                else
                {
                    // With no older key present, nothing was written above, so the current values
                    // are pushed to the open canvases explicitly.
                    this.ApplySettingChange("ShowActivityDescriptionsByDefault");
                    this.ApplySettingChange("ShowActivitySummariesByDefault");
                }

                // These settings are applied once at load because the UI parts read them only when
                // told of a change.
                this.ApplySettingChange("MaxDescriptionSummaryWidth");
                this.ApplySettingChange("UseSearchCategories");
                this.ApplySettingChange("DisableSearchPaneToolTips");
                this.ApplySettingChange("ShowFrequentlyUsedToolboxCategory");
                this.ApplySettingChange("ScanNetworkForRepositoriesAndServers");

                try
                {
                    // The feedback setting is applied at load only for users whose domain name
                    // matches this value, compared without regard to case.
                    if (String.Equals(Environment.UserDomainName, "Obnevio", StringComparison.OrdinalIgnoreCase))
                    {
                        this.ApplySettingChange("ParticipatingInFeedbackProgram");
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.DiagnosticException(ex);
                }

                // The profile name is pushed to the provider before subscribing, so setting it
                // here does not echo back through the handler below.
                ConnectionOptionsProvider.ApplicationDefaultProfile = this.DefaultConnectionProfileName;
                // Later changes made in the provider are written back to the store by this
                // handler.
                ConnectionOptionsProvider.DefaultProfileChanged += new EventHandler(this.ConnectionOptionsProvider_DefaultProfileChanged);
            }
            catch (Exception ex)
            {
                // Any failure during loading is shown as an error message rather than thrown, so
                // startup goes on with whatever was applied.
                BaseProject.ShowErrorMessage(WER.NewException(426, ex));
            }
        }

        /// <summary>
        /// Called when [setting change].
        /// </summary>
        /// <param name="setting">The setting that changed.</param>
        protected virtual void ApplySettingChange(string setting)
        {
            // The toolbox is fetched only when the manager exists; toolbox cases check it for null
            // and skip otherwise.
            IActivityToolbox tbox = null;
            if (DUIManagerBase.Instance != null)
            {
                tbox = DUIManagerBase.Instance.Toolbox;
            }

            switch (setting)
            {
                case "ParticipatingInFeedbackProgram":
                    break;
                case "UseLFSOForOptions":
                    // The stored key is "UseLFSOForOptions" while the property is
                    // UseLFSOForConnections; the case uses the key name.
                    ObnevioObjectsCollection.UseLFSOForServers = UseLFSOForConnections;
                    break;
                case "ShowConnectionProfileProperties":
                    // Many cases below use the manager instance directly, so those settings must
                    // only change after it exists.
                    DUIManagerBase.Instance.PropertiesViewer.ShowConnectionProfileProperties = ShowConnectionProfileProperties;
                    break;
                case "FilterToolboxByActivityMetadata":
                    if (tbox != null)
                    {                        
                        tbox.FilterToolboxByActivityMetadata = FilterToolboxByActivityMetadata;
                    }
                    break;
                case "RecentFilesToShow":
                    DUIManagerBase.Instance.UpdateRecentFilesList();
                    break;
                case "DisableToolTips":
                    CanvasUIBase.ShowToolTips = !DisableToolTips;
                    break;
                case "ActivityToolTipsIncludeDescriptions":
                    CanvasUIBase.IncludeDescriptionInToolTip = ActivityToolTipsIncludeDescriptions;
                    break;
                case "ActivityToolTipsIncludeSummaries":
                    CanvasUIBase.IncludeSummaryInToolTip = ActivityToolTipsIncludeSummaries;
                    break;
                case "DisableMinimapToolTips":
                    var mmc = DUIManagerBase.Instance.MinimapContainer;
                    // The minimap container may be absent or empty, in which case the tooltip
                    // setting is only stored.
                    var mm = (mmc != null) ? mmc.Minimap : null;
                    if (mm != null)
                    {
                        mm.ShowToolTips = !DisableMinimapToolTips;
                    }
                    break;
                case "Autosave":
                    DUIManagerBase.Instance.AutosaveEnabled = Autosave;
                    break;
                case "AutosaveFrequency":
                    // The stored frequency is in minutes and the manager takes milliseconds, so 5
                    // minutes becomes 5 * 1000 * 60 = 300000.
                    DUIManagerBase.Instance.AutosaveFrequency = AutosaveFrequency * 1000 * 60;
                    break;
                case "ShowActivityDescriptionsByDefault":
                    // Canvases read the default from the settings themselves; each is only told
                    // which setting changed.
                    foreach (CanvasUIBase canvas in CanvasUIBase.Canvases.Values)
                    {
                        canvas.Update("ShowDescriptionsByDefaultSettingChanged");
                    }
                    break;
                case "ShowActivitySummariesByDefault":
                    foreach (CanvasUIBase canvas in CanvasUIBase.Canvases.Values)
                    {
                        canvas.Update("ShowSummariesByDefaultSettingChanged");
                    }
                    break;
                // Open canvases are told first, then the toolbar choice for the default width is
                // relabelled with the new value.
                case "MaxDescriptionSummaryWidth":
                    foreach (CanvasUIBase canvas in CanvasUIBase.Canvases.Values)
                    {
                        canvas.Update("DefaultMaxDescriptionWidthChanged");
                    }
                    CommandChoice cc = (CommandChoice)BaseProject.CommandManager["View.MaxDescriptionWidth"];
                    // int.MaxValue is the marker for no width limit and is shown as the unlimited
                    // text instead of the number.
                    string val = (this.DefaultMaxDescriptionSummaryWidth == int.MaxValue) ? Resources.MaxDescriptionWidth_Unlimited : this.DefaultMaxDescriptionSummaryWidth.ToString();
                    // Ampersands are stripped from the format so the menu accelerator marker does
                    // not appear in the displayed value.
                    string format = Resources.MaxDescriptionWidth_DefaultFormat.Replace("&", "");
                    ((Display<int?>)cc.Choices[0]).DisplayValue = string.Format(format, val);
                    LfToolbar toolbar = BaseProject.ToolbarSystem.GetFrameToolbar("IDS_TOOLBAR");
                    ((LfToolbarComboBoxItem)toolbar.Items[cc]).RefreshItem(0);
                    break;
                case "MaxDescriptionLineCount":
                    foreach (CanvasUIBase canvas in CanvasUIBase.Canvases.Values)
                    {
                        canvas.Update("DescriptionLineCountSettingChanged");
                    }
                    break;
                case "UseOnlineHelp":
                    // The help provider takes the help method itself, though the case is keyed by
                    // the "UseOnlineHelp" name.
                    LfHelpProvider.ProviderMethod = HelpMethod;
                    break;
                case "HelpCanCheckForInternetConnection":
                    LfHelpProvider.CanCheckForInternet = this.HelpCanCheckForInternetConnection;
                    break;
                case "DefaultConnectionProfileName":
                    ConnectionOptionsProvider.ApplicationDefaultProfile = this.DefaultConnectionProfileName;
                    break;
                case "EnforceToolboxAlphabeticalOrder":
                    if (tbox != null)
                    {
                        tbox.EnforceAlphabeticalOrder = EnforceToolboxAlphabeticalOrder;
                    }
                    break;
                case "DisableToolboxToolTips":
                    if (tbox != null)
                    {
                        tbox.DisableToolTips = DisableToolboxToolTips;
                    }
                    break;
                case "ToolboxConfirmDeleteItems":
                    if (tbox != null)
                    {
                       tbox.ItemSettings.ConfirmDelete = ToolboxConfirmDeleteItems;
                    }
                    break;
                case "ToolboxConfirmDeleteCategories":
                    if (tbox != null)
                    {
                        tbox.CategorySettings.ConfirmDelete = ToolboxConfirmDeleteCategories;
                    }
                    break;
                case "ShowFrequentlyUsedToolboxCategory":
                    if (tbox != null)
                    {
                        tbox.ShowFrequentlyUsedCategory = ShowFrequentlyUsedToolboxCategory;
                    }
                    break;
                case "FrequentlyUsedToolboxCategoryItemCount":
                    if (tbox != null)
                    {
                        tbox.FrequentlyUsedCategoryMaxItemCount = FrequentlyUsedToolboxCategoryItemCount;
                    }
                    break;
                case "OnlyOneToolboxCategoryCanBeExpanded":
                // Both settings feed the same three toolbox values, so either change reapplies all
                // of them from the current stored pair.
                case "AllowMultipleToolboxCategories":
                    // The toolbox container is also needed because its categories button is set
                    // along with the toolbox.
                    if (tbox != null && DUIManagerBase.Instance.ToolboxContainer != null)
                    {   
                        // Auto-collapse is on only when both settings are true; with the defaults
                        // (false and true) it is off and the categories button is hidden.
                        bool autoCollapse = OnlyOneToolboxCategoryCanBeExpanded && AllowMultipleToolboxCategories;
                        tbox.AutoCollapseMode = autoCollapse;

                        DUIManagerBase.Instance.ToolboxContainer.ShowCategoriesButton = autoCollapse;

                        // One master category is used exactly when multiple categories are not
                        // allowed, regardless of the single-expansion setting.
                        tbox.UseOneMasterCategory = !AllowMultipleToolboxCategories;
                    }
                    break;
                case "LimitUndoTransactions":
                case "MaximumUndoTransactions":
                    // The limit is applied to every open document that has a workflow with an undo
                    // manager; others are skipped.
                    foreach (IWorkflowUIDocument doc in DUIManagerBase.Instance.WorkflowDocuments)
                    {
                        if (doc.Workflow != null && doc.Workflow.UndoManager != null)
                        {
                            // When limiting is off, -1 is passed as the transaction count; both
                            // the flag and the count route here, so changing either recomputes the
                            // same value.
                            doc.Workflow.UndoManager.MaximumTransactionCount = LimitUndoTransactions ? MaximumUndoTransactions : -1;
                        }
                    }

                    break;
                case "EnableToolTipsForLongText":
                    LfTextBox.EnableToolTipsForLongText = EnableToolTipsForLongText;
                    break;
                case "ShowExpandCollapseButtons":
                    CanvasUIBase.ShowExpandCollapseButtons = ShowExpandCollapseButtons;
                    break;
                case "ShowCanvasBorder":
                    CanvasUIBase.ShowCanvasBorder = ShowCanvasBorder;
                    break;
                case "RuleManagerShowAllWorkflowsFolder":
                    DUIManagerBase.Instance.RuleManager.UpdateSpecialCategoryVisibilty(WorkflowCategory.SpecialCategory.AllWorkflows, RuleManagerShowAllWorkflowsFolder);
                    break;
                case "RuleManagerShowActiveRulesFolder":
                    DUIManagerBase.Instance.RuleManager.UpdateSpecialCategoryVisibilty(WorkflowCategory.SpecialCategory.ActiveRules, RuleManagerShowActiveRulesFolder);
                    break;
                case "RuleManagerShowInactiveRulesFolder":
                    DUIManagerBase.Instance.RuleManager.UpdateSpecialCategoryVisibilty(WorkflowCategory.SpecialCategory.InactiveRules, RuleManagerShowInactiveRulesFolder);
                    break;
                case "RuleManagerShowExecutingRulesFolder":
                    DUIManagerBase.Instance.RuleManager.UpdateSpecialCategoryVisibilty(WorkflowCategory.SpecialCategory.ExecutingRules, RuleManagerShowExecutingRulesFolder);
                    break;
                case "RuleManagerShowIdleRulesFolder":
                    DUIManagerBase.Instance.RuleManager.UpdateSpecialCategoryVisibilty(WorkflowCategory.SpecialCategory.IdleRules, RuleManagerShowIdleRulesFolder);
                    break;
                case "RuleManagerShowRecentlyPublishedFolder":
                    DUIManagerBase.Instance.RuleManager.UpdateSpecialCategoryVisibilty(WorkflowCategory.SpecialCategory.RecentlyPublished, RuleManagerShowRecentlyPublishedFolder);
                    break;
                case "RuleManagerShowMyRecentlyPublishedFolder":
                    DUIManagerBase.Instance.RuleManager.UpdateSpecialCategoryVisibilty(WorkflowCategory.SpecialCategory.MyRecentlyPublished, RuleManagerShowMyRecentlyPublishedFolder);
                    break;
                case "RuleManagerShowMyWorkflowsFolder":
                    DUIManagerBase.Instance.RuleManager.UpdateSpecialCategoryVisibilty(WorkflowCategory.SpecialCategory.MyWorkflows, RuleManagerShowMyWorkflowsFolder);
                    break;
                case "RuleManagerShowBusinessProcessesFolder":
                    DUIManagerBase.Instance.RuleManager.UpdateSpecialCategoryVisibilty(WorkflowCategory.SpecialCategory.BusinessProcesses, RuleManagerShowBusinessProcessesFolder);
                    break;
                case "SearchArchiveStatus":
                    DUIManagerBase.Instance.SearchManager.ArchiveStatus = SearchArchiveStatus;
                    break;
                case "SearchShowRecentActivityCategory":
                    DUIManagerBase.Instance.SearchToolbox.ShowRecentActivityCategory = SearchShowRecentActivityCategory;
                    break;
                case "SearchShowUserSearchesCategory":
                    DUIManagerBase.Instance.SearchToolbox.ShowUserSearchesCategory = SearchShowUserSearchesCategory;
                    break;
                case "SearchShowWorkflowsCategory":
                    DUIManagerBase.Instance.SearchToolbox.ShowWorkflowsCategory = SearchShowWorkflowsCategory;
                    break;
                case "SearchRecentActivityTimeValue":
                    DUIManagerBase.Instance.SearchToolbox.RecentActivitySearchItem.Value = this.SearchRecentActivityTimeValue;
                    break;
                case "SearchRecentActivityTimeUnit":
                    DUIManagerBase.Instance.SearchToolbox.RecentActivitySearchItem.Unit = this.SearchRecentActivityTimeUnit;
                    break;
                case "UseSearchCategories":
                    DUIManagerBase.Instance.SearchControl.ShowCategories = UseSearchCategories;
                    break;
                case "DisableSearchPaneToolTips":
                    DUIManagerBase.Instance.SearchControl.DisableToolTips = DisableSearchPaneToolTips;
                    break;
                case "SearchDetailsTheme":
                    // Only items that show search details get the theme; other items are left
                    // alone.
                    foreach (IBackendItem backendItem in DUIManagerBase.Instance.Items)
                    {
                        if (backendItem is ISearchDetails) ((ISearchDetails)backendItem).SetTheme(this.SearchDetailsTheme);
                    }
                    break;
                case "CategorizePropertiesInPropertiesPane":
                    DUIManagerBase.Instance.PropertiesViewer.CategorizeProperties = CategorizePropertiesInPropertiesPane;
                    break;
                case "ScanNetworkForRepositoriesAndServers":
                    ObnevioObjectsCollection.ScanNetworkForServers = this.ScanNetworkForRepositoriesAndServers;
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Public Options

        /// <summary>
        /// Gets a value indicating whether enable flowcharts is enabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if enable flowcharts; otherwise, <c>false</c>.
        /// </value>
        public bool EnableFlowcharts
        {
            // this is off for no so we don't expose it yet.
            get
            {
                // Always false; the setting has no stored value.
                return false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use LFSO for connections].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use LFSO for connections]; otherwise, <c>false</c>.
        /// </value>
        public bool UseLFSOForConnections
        {
            get
            {
               // The key name differs from the property name; renaming either would lose stored
               // values.
               return Options.GetSetting<bool>("UseLFSOForOptions", false);
            }

            set
            {
                Options.SetSetting("UseLFSOForOptions", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [auto show web viewer when opening an instance].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [auto show web viewer when opening an instance]; otherwise, <c>false</c>.
        /// </value>
        public bool AutoShowWebViewerWhenOpeningAnInstance
        {
            get
            {
                return Options.GetSetting<bool>("AutoShowWebViewerWhenOpeningAnInstance", false);
            }

            set
            {
                Options.SetSetting("AutoShowWebViewerWhenOpeningAnInstance", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show screen shot feedback icon].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show screen shot feedback icon]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowScreenShotFeedbackIcon
        {
            get
            {
                return Options.GetSetting<bool>("ShowScreenShotFeedbackIcon", true);
            }
            
            set
            {
                Options.SetSetting("ShowScreenShotFeedbackIcon", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [publishing fast wizard].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [publishing fast wizard]; otherwise, <c>false</c>.
        /// </value>
        public bool PublishingFastWizard
        {
            get
            {
                return Options.GetSetting<bool>("PublishingFastWizard", false);
            }

            set
            {
                Options.SetSetting("PublishingFastWizard", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [always setup starting rule in wizard].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [always setup starting rule in wizard]; otherwise, <c>false</c>.
        /// </value>
        public bool AlwaysSetupStartingRuleInWizard
        {
            get
            {
                // Stored under "AlwaysSetupStartingRule", which differs from the property name.
                return Options.GetSetting<bool>("AlwaysSetupStartingRule", false);
            }
            
            set
            {
                Options.SetSetting("AlwaysSetupStartingRule", value);
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether [auto select newly published workflow in rule manager].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [auto select newly published workflow in rule manager]; otherwise, <c>false</c>.
        /// </value>
        public bool AutoSelectPublishedWorkflowInRuleManager
        {
            get
            {
                return Options.GetSetting<bool>("AutoSelectPublishedWorkflowInRuleManager", false);
            }
            
            set
            {
                Options.SetSetting("AutoSelectPublishedWorkflowInRuleManager", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [auto select newly updated workflow in rule manager].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [auto select newly updated workflow in rule manager]; otherwise, <c>false</c>.
        /// </value>
        public bool AutoSelectUpdatedWorkflowInRuleManager
        {
            get
            {
                return Options.GetSetting<bool>("AutoSelectUpdatedWorkflowInRuleManager", false);
            }

            set
            {
                Options.SetSetting("AutoSelectUpdatedWorkflowInRuleManager", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show no rules prompt for new workflows].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show no rules prompt for new workflows]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowNoRulesPromptForNewWorkflows
        {
            get
            {
                return Options.GetSetting<bool>("ShowNoRulesPromptForNewWorkflows", true);
            }

            set
            {
                Options.SetSetting("ShowNoRulesPromptForNewWorkflows", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show no rules prompt for updated workflows].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show no rules prompt for updated workflows]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowNoRulesPromptForUpdatedWorkflows
        {
            get
            {
                return Options.GetSetting<bool>("ShowNoRulesPromptForUpdatedWorkflows", true);
            }

            set
            {
                Options.SetSetting("ShowNoRulesPromptForUpdatedWorkflows", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to prompt the user to confirm deletions.
        /// </summary>
        /// <value><c>true</c> if confirm delete; otherwise, <c>false</c>.</value>
        public bool ConfirmDelete
        {
            get
            {
                return Options.GetSetting<bool>("ConfirmDelete", true);
            }

            set
            {
                Options.SetSetting("ConfirmDelete", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [confirm update workflow].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [confirm update workflow]; otherwise, <c>false</c>.
        /// </value>
        public bool ConfirmUpdateWorkflow
        {
            get
            {
                return Options.GetSetting<bool>("ConfirmUpdateWorkflow", true);
            }

            set
            {
                Options.SetSetting("ConfirmUpdateWorkflow", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show create list item dialog warning again].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show create list item dialog warning again]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowCreateListItemDialogWarningAgain
        {
            get
            {
                return Options.GetSetting<bool>("ShowCreateListItemDialogWarningAgain", true);
            }

            set
            {
                Options.SetSetting("ShowCreateListItemDialogWarningAgain", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show create exchange item dialog warning again].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show create exchange item dialog warning again]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowCreateExchangeItemDialogWarningAgain
        {
            get
            {
                return Options.GetSetting<bool>("ShowCreateExchangeItemDialogWarningAgain", true);
            }

            set
            {
                Options.SetSetting("ShowCreateExchangeItemDialogWarningAgain", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [validate metadata on publish].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [validate metadata on publish]; otherwise, <c>false</c>.
        /// </value>
        public bool ValidateMetadataOnPublish
        {
            get
            {
                return Options.GetSetting<bool>("ValidateMetadataOnPublish", true);
            }

            set
            {
                Options.SetSetting("ValidateMetadataOnPublish", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [validate design].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [validate design]; otherwise, <c>false</c>.
        /// </value>
        public bool ValidateDesign
        {
            get
            {
                return Options.GetSetting<bool>("ValidateDesign", true);
            }

            set
            {
                Options.SetSetting("ValidateDesign", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [validate metadata on load].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [validate metadata on load]; otherwise, <c>false</c>.
        /// </value>
        public bool ValidateMetadataOnLoad
        {
            get
            {
                return Options.GetSetting<bool>("ValidateMetadataOnLoad", false);
            }

            set
            {
                Options.SetSetting("ValidateMetadataOnLoad", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [open recent WFX].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [open recent WFX]; otherwise, <c>false</c>.
        /// </value>
        public bool OpenRecentWfx
        {
            get
            {
                return Options.GetSetting<bool>("OpenRecentWfx", false);
            }

            set
            {
                Options.SetSetting("OpenRecentWfx", value);
            }
        }

        /// <summary>
        /// Gets or sets name of the publishing wizard profile
        /// </summary>
        /// <value>
        /// Name of the publishing wizard profile
        /// </value>
        public string PublishingWizardProfileName
        {
            get
            {
                return Options.GetSetting<string>("PublishingWizardProfileName", string.Empty);
            }

            set
            {
                Options.SetSetting("PublishingWizardProfileName", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show recent files list].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show recent files list]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowRecentFilesList
        {
            get
            {
                return Options.GetSetting<bool>("ShowRecentFilesList", true);
            }

            set
            {
                Options.SetSetting("ShowRecentFilesList", value);
            }
        }

        /// <summary>
        /// Gets or sets the recent files to show.
        /// </summary>
        /// <value>The recent files to show.</value>
        public int RecentFilesToShow
        {
            get 
            {
                return Options.GetSetting<int>("RecentFilesToShow", 10);
            }
            
            set 
            {
                // An unchanged value is not written, so no change event is raised for it.
                if (this.RecentFilesToShow != value)
                {
                    // Values are clamped to the range 0 through the manager's maximum before
                    // storing; for example, with a maximum of 10, 25 is stored as 10 and -3 as 0.
                    if (value > DUIManagerBase.Instance.RecentFilesMax)
                    {
                        value = DUIManagerBase.Instance.RecentFilesMax;
                    }
                    else if (value < 0)
                    {
                        value = 0;
                    }

                    Options.SetSetting("RecentFilesToShow", value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [autosave].
        /// </summary>
        /// <value><c>true</c> if autosave; otherwise, <c>false</c>.</value>
        public bool Autosave
        {
            get
            {
                return Options.GetSetting<bool>("Autosave", true);
            }

            set
            {
                Options.SetSetting("Autosave", value);
            }
        }

        /// <summary>
        /// Gets or sets the autosave frequency.
        /// </summary>
        /// <value>The autosave frequency.</value>
        public int AutosaveFrequency
        {
            get
            {
                return Options.GetSetting<int>("AutosaveFrequency", 5);
            }
            
            set
            {
                Options.SetSetting("AutosaveFrequency", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [large icons].
        /// </summary>
        /// <value><c>true</c> if [large icons]; otherwise, <c>false</c>.</value>
        public bool LargeIcons
        {
            get
            {
                return Options.GetSetting<bool>("LargeIcons", false);
            }

            set
            {
                Options.SetSetting("LargeIcons", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show activity descriptions by default].
        /// </summary>
        /// <value><c>true</c> if [show activity descriptions by default]; otherwise, <c>false</c>.</value>
        public bool ShowActivityDescriptionsByDefault
        {
            get
            {
                return Options.GetSetting<bool>("ShowActivityDescriptionsByDefault", false);
            }

            set
            {
                Options.SetSetting("ShowActivityDescriptionsByDefault", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show activity summaries by default].
        /// </summary>
        /// <value><c>true</c> if [show activity summaries by default]; otherwise, <c>false</c>.</value>
        public bool ShowActivitySummariesByDefault
        {
            get
            {
                return Options.GetSetting<bool>("ShowActivitySummariesByDefault", false);
            }

            set
            {
                Options.SetSetting("ShowActivitySummariesByDefault", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show connection profile properties].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show connection profile properties]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowConnectionProfileProperties
        {
            get
            {
                return Options.GetSetting<bool>("ShowConnectionProfileProperties", false);
            }
            
            set
            {
                Options.SetSetting("ShowConnectionProfileProperties", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [automatic create configurations for email addresses].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [automatic create configurations for email addresses]; otherwise, <c>false</c>.
        /// </value>
        public bool AutomaticallyResolveEmails
        {
            get
            {
                return Options.GetSetting<bool>("AutomaticallyResolveEmails", false);
            }

            set
            {
                Options.SetSetting("AutomaticallyResolveEmails", value);
            }
        }

        /// <summary>
        /// Gets or sets the default maximum description summary width.
        /// </summary>
        /// <value>The default maximum description summary width.</value>
        public int DefaultMaxDescriptionSummaryWidth
        {
            get
            {
                // Stored under "MaxDescriptionSummaryWidth", the same name the apply switch uses.
                return Options.GetSetting<int>("MaxDescriptionSummaryWidth", DefaultForDefaultMaxSummaryWidth);
            }
            
            set
            {
                Options.SetSetting("MaxDescriptionSummaryWidth", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [enforce max description line count].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [enforce max description line count]; otherwise, <c>false</c>.
        /// </value>
        public bool EnforceMaxDescriptionLineCount
        {
            get
            {
                return Options.GetSetting<bool>("EnforceMaxDescriptionLineCount", true);
            }

            set
            {
                Options.SetSetting("EnforceMaxDescriptionLineCount", value);
            }
        }

        /// <summary>
        /// Gets or sets the max description line count.
        /// </summary>
        /// <value>
        /// The max description line count.
        /// </value>
        public int MaxDescriptionLineCount
        {
            get
            {
                return Options.GetSetting<int>("MaxDescriptionLineCount", 20);
            }

            set
            {
                 Options.SetSetting("MaxDescriptionLineCount", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [disable tool tips].
        /// </summary>
        /// <value><c>true</c> if [disable tool tips]; otherwise, <c>false</c>.</value>
        public bool DisableToolTips
        {
            get
            {
                return Options.GetSetting<bool>("DisableToolTips", false);
            }

            set
            {
                Options.SetSetting("DisableToolTips", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [activity tool tips include descriptions].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [activity tool tips include descriptions]; otherwise, <c>false</c>.
        /// </value>
        public bool ActivityToolTipsIncludeDescriptions
        {
            get
            {
                return Options.GetSetting<bool>("ActivityToolTipsIncludeDescriptions", true);
            }
            
            set
            {
                Options.SetSetting("ActivityToolTipsIncludeDescriptions", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [activity tool tips include summaries].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [activity tool tips include summaries]; otherwise, <c>false</c>.
        /// </value>
        public bool ActivityToolTipsIncludeSummaries
        {
            get
            {
                return Options.GetSetting<bool>("ActivityToolTipsIncludeSummaries", false);
            }
            
            set
            {
                Options.SetSetting("ActivityToolTipsIncludeSummaries", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [disable minimap tool tips].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [disable minimap tool tips]; otherwise, <c>false</c>.
        /// </value>
        public bool DisableMinimapToolTips
        {
            get
            {
                return Options.GetSetting<bool>("DisableMinimapToolTips", false);
            }
            
            set
            {
                Options.SetSetting("DisableMinimapToolTips", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [do not track workflow file versions].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [do not track workflow file versions]; otherwise, <c>false</c>.
        /// </value>
        public bool DoNotTrackWorkflowFileVersions
        {
            get
            {
                return Options.GetSetting<bool>("DoNotTrackWorkflowFileVersions", false);
            }

            set
            {
                Options.SetSetting("DoNotTrackWorkflowFileVersions", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show edit parameters link].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show edit parameters link]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowEditParametersLink
        {
            get
            {
                return Options.GetSetting<bool>("ShowEditParametersLink", false);
            }

            set
            {
                Options.SetSetting("ShowEditParametersLink", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show expand collapse buttons].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show expand collapse buttons]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowExpandCollapseButtons
        {
            get
            {
                return Options.GetSetting<bool>("ShowExpandCollapseButtons", true);
            }

            set
            {
                Options.SetSetting("ShowExpandCollapseButtons", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show border around the canvas].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show canvas border]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowCanvasBorder
        {
            get
            {
                return Options.GetSetting<bool>("ShowCanvasBorder", true);
            }

            set
            {
                Options.SetSetting("ShowCanvasBorder", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [scan network for repositories and servers].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [scan network for repositories and servers]; otherwise, <c>false</c>.
        /// </value>
        public bool ScanNetworkForRepositoriesAndServers
        {
            get
            {
                // The default is true unless the checks below change it; a value stored in the
                // common options always wins over this default.
                bool scanNetwork = true;

                // default to false only for Obnevio domain users
                // check DNS suffix from environment because its an easy registry read and almost as accurate as ip address parsing
                try
                {
                    // Users whose domain name matches this value default to not scanning.
                    if (String.Equals(Environment.UserDomainName, "Obnevio", StringComparison.OrdinalIgnoreCase))
                    {
                        scanNetwork = false;
                    }
                    
                    // also scan network if Thunk registry value = 1
                    RegistryKey cuKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Obnevio\Client8\Profile\Settings", false);
                    // The subkey is opened read-only; when it is absent the domain rule alone
                    // decides the default.
                    if (cuKey != null)
                    {
                        // Convert.ToString turns a missing value into an empty string, so only a
                        // stored "1" turns scanning back on.
                        string thunk = Convert.ToString(cuKey.GetValue("Thunk"));

                        // corp rule - if "Thunk" registry setting = "1", return true
                        if (thunk == "1")
                        {
                            // This overrides the domain rule, so a matching value here forces the
                            // default to true for every user.
                            scanNetwork = true;
                        }
                    }
                }
                catch
                {
                }

                // This setting lives in the common options, not the application options, so it is
                // shared across the tools that use that store.
                return CommonOptions.GetSetting<bool>("ScanNetworkForRepositoriesAndServers", scanNetwork);
            }
            
            set
            {
                CommonOptions.SetSetting("ScanNetworkForRepositoriesAndServers", value);
            }
        }

        /// <summary>
        /// Gets or sets the help method.
        /// </summary>
        /// <value>The help method.</value>
        public HelpProviderMethod HelpMethod
        {
            get
            {
                // Help settings are kept in the common options, shared with the other tools that
                // use that store.
                return CommonOptions.GetSetting<HelpProviderMethod>("HelpMethod", HelpProviderMethod.Online);
            }

            set
            {
                CommonOptions.SetSetting("HelpMethod", value);

                // Unlike most setters, this one also pushes the value to the help provider at
                // once.
                LfHelpProvider.ProviderMethod = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [help can check for internet connection].
        /// </summary>
        /// <value><c>true</c> if [help can check for internet connection]; otherwise, <c>false</c>.</value>
        public bool HelpCanCheckForInternetConnection
        {
            get
            {
                return CommonOptions.GetSetting<bool>("HelpCanCheckForInternetConnection", true);
            }

            set
            {
                CommonOptions.SetSetting("HelpCanCheckForInternetConnection", value);
            }
        }

        /// <summary>
        /// Gets or sets name of the default connection profile
        /// </summary>
        /// <value>
        /// Name of the default connection profile
        /// </value>
        public string DefaultConnectionProfileName
        {
            get
            {
                return Options.GetSetting<string>("DefaultConnectionProfileName", string.Empty);
            }

            set
            {
                Options.SetSetting("DefaultConnectionProfileName", value);
            }
        }

        /// <summary>
        /// Gets or sets the error code list.
        /// </summary>
        /// <value>The error code list.</value>
        public string ErrorCodeList
        {
            get
            {
                // A list of error codes to use when the End and Output activities' State field is FAILURE.                
                // Example: 8900,8901,8902
                return Options.GetSetting<string>("ErrorCodeList", string.Empty);
            }

            set
            {
                Options.SetSetting("ErrorCodeList", value);
            }            
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show properties when full screen].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show properties when full screen]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowPropertiesInFullScreen
        {
            get
            {
                return Options.GetSetting<bool>("ShowPropertiesInFullScreen", true);
            }

            set
            {
                Options.SetSetting("ShowPropertiesInFullScreen", value);
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether [export individual workflows with exports].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [export individual workflows with exports]; otherwise, <c>false</c>.
        /// </value>
        public bool ExportIndividualWorkflows
        {
            get
            {
                return Options.GetSetting<bool>("ExportIndividualWorkflows", false);
            }

            set
            {
                Options.SetSetting("ExportIndividualWorkflows", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether toolbox activities should be filtered by activity metdata
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [filter toolbox by activity metadata]; otherwise, <c>false</c>.
        /// </value>
        public bool FilterToolboxByActivityMetadata
        {
            get
            {
                return Options.GetSetting<bool>("FilterToolboxByActivityMetadata", true);
            }

            set
            {
                Options.SetSetting("FilterToolboxByActivityMetadata", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [enforce alphabetical order].
        /// </summary>
        /// <value><c>true</c> if [enforce alphabetical order]; otherwise, <c>false</c>.</value>
        public bool EnforceToolboxAlphabeticalOrder
        {
            get
            {
                return Options.GetSetting<bool>("EnforceToolboxAlphabeticalOrder", true);
            }

            set
            {
                Options.SetSetting("EnforceToolboxAlphabeticalOrder", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [disable tool tips].
        /// </summary>
        /// <value><c>true</c> if [disable tool tips]; otherwise, <c>false</c>.</value>
        /// <remarks>Default is the DisableToolTips setting.</remarks>
        public bool DisableToolboxToolTips
        {
            get
            {
                // With no stored value, the toolbox follows the general tooltip setting; once
                // stored, it is independent of it.
                return Options.GetSetting<bool>("DisableToolboxToolTips", DisableToolTips);
            }

            set
            {
                Options.SetSetting("DisableToolboxToolTips", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [toolbox confirm delete items].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [toolbox confirm delete items]; otherwise, <c>false</c>.
        /// </value>
        public bool ToolboxConfirmDeleteItems
        {
            get
            {
                return Options.GetSetting<bool>("ToolboxConfirmDeleteItems", true);
            }

            set
            {
                Options.SetSetting("ToolboxConfirmDeleteItems", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [toolbox confirm delete categories].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [toolbox confirm delete categories]; otherwise, <c>false</c>.
        /// </value>
        public bool ToolboxConfirmDeleteCategories
        {
            get
            {
                return Options.GetSetting<bool>("ToolboxConfirmDeleteCategories", true);
            }

            set
            {
                Options.SetSetting("ToolboxConfirmDeleteCategories", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [toolbox confirm reset items].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [toolbox confirm reset items]; otherwise, <c>false</c>.
        /// </value>
        public bool ToolboxConfirmResetItems
        {
            get
            {
                return Options.GetSetting<bool>("ToolboxConfirmResetItems", true);
            }

            set
            {
                Options.SetSetting("ToolboxConfirmResetItems", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show frequently used category].
        /// </summary>
        /// <value><c>true</c> if [show frequently used category]; otherwise, <c>false</c>.</value>
        public bool ShowFrequentlyUsedToolboxCategory
        {
            get
            {
                return Options.GetSetting<bool>("ShowFrequentlyUsedToolboxCategory", true);
            }

            set
            {
                Options.SetSetting("ShowFrequentlyUsedToolboxCategory", value);
            }
        }

        /// <summary>
        /// Gets or sets the frequently used category max number of items to show.
        /// </summary>
        public int FrequentlyUsedToolboxCategoryItemCount
        {
            get
            {
                return Options.GetSetting<int>("FrequentlyUsedToolboxCategoryItemCount", 10);
            }

            set
            {
                Options.SetSetting("FrequentlyUsedToolboxCategoryItemCount", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [only one toolbox category can be expanded].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [only one toolbox category can be expanded]; otherwise, <c>false</c>.
        /// </value>
        public bool OnlyOneToolboxCategoryCanBeExpanded
        {
            get
            {
                return Options.GetSetting<bool>("OnlyOneToolboxCategoryCanBeExpanded", false);
            }
            
            set
            {
                Options.SetSetting("OnlyOneToolboxCategoryCanBeExpanded", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow multiple toolbox categories].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [allow multiple toolbox categories]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowMultipleToolboxCategories
        {
            get
            {
                return Options.GetSetting<bool>("AllowMultipleToolboxCategories", true);
            }
            
            set
            {
                Options.SetSetting("AllowMultipleToolboxCategories", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [limit undo transactions].
        /// </summary>
        /// <value><c>true</c> if [limit undo transactions]; otherwise, <c>false</c>.</value>
        public bool LimitUndoTransactions
        {
            get
            {
                return Options.GetSetting<bool>("LimitUndoTransactions", true);
            }
            
            set
            {
                Options.SetSetting("LimitUndoTransactions", value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum undo transactions.
        /// </summary>
        /// <value>The maximum undo transactions.</value>
        public int MaximumUndoTransactions
        {
            get
            {
                return Options.GetSetting<int>("MaximumUndoTransactions", 100);
            }

            set
            {
                Options.SetSetting("MaximumUndoTransactions", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [enable tool tips for long text].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [enable tool tips for long text]; otherwise, <c>false</c>.
        /// </value>
        public bool EnableToolTipsForLongText
        {
            get
            {
                return Options.GetSetting<bool>("EnableToolTipsForLongText", true);
            }

            set
            {
                Options.SetSetting("EnableToolTipsForLongText", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use standard colors].
        /// </summary>
        /// <value><c>true</c> if [use standard colors]; otherwise, <c>false</c>.</value>
        public bool UseStandardColors
        {
            get
            {
                // Kept in the startup options because the theme reads it before the ordinary
                // options are applied.
                return StartupOptions.GetSetting<bool>("UseStandardColors", false);
            }

            set
            {
                StartupOptions.SetSetting("UseStandardColors", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the DPI font warning should be shown again.
        /// </summary>
        /// <value><c>true</c> if [show font DPI warning]; otherwise, <c>false</c>.</value>
        public bool ShowFontDPIWarning
        {
            get
            {
                // Also a startup option, so it can be read before the main options load.
                return StartupOptions.GetSetting<bool>("ShowFontDPIWarning", true);
            }

            set
            {
                StartupOptions.SetSetting("ShowFontDPIWarning", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [script editor confirm close].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [script editor confirm close]; otherwise, <c>false</c>.
        /// </value>
        public bool ScriptEditorConfirmClose
        {
            get
            {
                return Options.GetSetting<bool>("ScriptEditorConfirmClose", true);
            }

            set
            {
                Options.SetSetting("ScriptEditorConfirmClose", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [script editor detect tokens on close].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [script editor detect tokens on close]; otherwise, <c>false</c>.
        /// </value>
        public bool ScriptEditorDetectTokensOnClose
        {
            get
            {
                return Options.GetSetting<bool>("ScriptEditorDetectTokensOnClose", true);
            }

            set
            {
                Options.SetSetting("ScriptEditorDetectTokensOnClose", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [confirm delete rule].
        /// </summary>
        /// <value><c>true</c> if [confirm delete rule]; otherwise, <c>false</c>.</value>
        public bool RuleManagerConfirmDeleteRule
        {
            get
            {
                return Options.GetSetting<bool>("RuleManagerConfirmDeleteRule", true);
            }

            set
            {
                Options.SetSetting("RuleManagerConfirmDeleteRule", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [confirm delete workflow].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [confirm delete workflow]; otherwise, <c>false</c>.
        /// </value>
        public bool RuleManagerConfirmDeleteWorkflow
        {
            get
            {
                return Options.GetSetting<bool>("RuleManagerConfirmDeleteWorkflow", true);
            }

            set
            {
                Options.SetSetting("RuleManagerConfirmDeleteWorkflow", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [confirm delete folder].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [confirm delete folder]; otherwise, <c>false</c>.
        /// </value>
        public bool RuleManagerConfirmDeleteFolder
        {
            get
            {
                return Options.GetSetting<bool>("RuleManagerConfirmDeleteFolder", true);
            }

            set
            {
                Options.SetSetting("RuleManagerConfirmDeleteFolder", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [confirm switch modes].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [confirm switch modes]; otherwise, <c>false</c>.
        /// </value>
        public bool RuleManagerConfirmSwitchModes
        {
            get
            {
                return Options.GetSetting<bool>("RuleManagerConfirmSwitchModes", true);
            }

            set
            {
                Options.SetSetting("RuleManagerConfirmSwitchModes", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [auto expand all workflows folder].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [auto expand all workflows folder]; otherwise, <c>false</c>.
        /// </value>
        public bool RuleManagerAutoExpandAllWorkflowsFolder
        {
            get
            {
                return Options.GetSetting<bool>("RuleManagerAutoExpandAllWorkflowsFolder", false);
            }

            set
            {
                Options.SetSetting("RuleManagerAutoExpandAllWorkflowsFolder", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show all workflows folder].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show all workflows folder]; otherwise, <c>false</c>.
        /// </value>
        public bool RuleManagerShowAllWorkflowsFolder
        {
            get
            {
                return Options.GetSetting<bool>("RuleManagerShowAllWorkflowsFolder", true);
            }

            set
            {
                Options.SetSetting("RuleManagerShowAllWorkflowsFolder", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [rule manager show active rules folder].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [rule manager show active rules folder]; otherwise, <c>false</c>.
        /// </value>
        public bool RuleManagerShowActiveRulesFolder
        {
            get
            {
                return Options.GetSetting<bool>("RuleManagerShowActiveRulesFolder", true);
            }

            set
            {
                Options.SetSetting("RuleManagerShowActiveRulesFolder", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [rule manager show inactive rules folder].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [rule manager show inactive rules folder]; otherwise, <c>false</c>.
        /// </value>
        public bool RuleManagerShowInactiveRulesFolder
        {
            get
            {
                return Options.GetSetting<bool>("RuleManagerShowInactiveRulesFolder", true);
            }

            set
            {
                Options.SetSetting("RuleManagerShowInactiveRulesFolder", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [rule manager show executing rules folder].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [rule manager show executing rules folder]; otherwise, <c>false</c>.
        /// </value>
        public bool RuleManagerShowExecutingRulesFolder
        {
            get
            {
                return Options.GetSetting<bool>("RuleManagerShowExecutingRulesFolder", false);
            }

            set
            {
                Options.SetSetting("RuleManagerShowExecutingRulesFolder", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [rule manager show idle rules folder].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [rule manager show idle rules folder]; otherwise, <c>false</c>.
        /// </value>
        public bool RuleManagerShowIdleRulesFolder
        {
            get
            {
                return Options.GetSetting<bool>("RuleManagerShowIdleRulesFolder", false);
            }

            set
            {
                Options.SetSetting("RuleManagerShowIdleRulesFolder", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [rule manager show recently published folder].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [rule manager show recently published folder]; otherwise, <c>false</c>.
        /// </value>
        public bool RuleManagerShowRecentlyPublishedFolder
        {
            get
            {
                return Options.GetSetting<bool>("RuleManagerShowRecentlyPublishedFolder", true);
            }

            set
            {
                Options.SetSetting("RuleManagerShowRecentlyPublishedFolder", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [rule manager show my recently published folder].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [rule manager show my recently published folder]; otherwise, <c>false</c>.
        /// </value>
        public bool RuleManagerShowMyRecentlyPublishedFolder
        {
            get
            {
                return Options.GetSetting<bool>("RuleManagerShowMyRecentlyPublishedFolder", true);
            }

            set
            {
                Options.SetSetting("RuleManagerShowMyRecentlyPublishedFolder", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [rule manager show my workflows folder].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [rule manager show my workflows folder]; otherwise, <c>false</c>.
        /// </value>
        public bool RuleManagerShowMyWorkflowsFolder
        {
            get
            {
                return Options.GetSetting<bool>("RuleManagerShowMyWorkflowsFolder", true);
            }

            set
            {
                Options.SetSetting("RuleManagerShowMyWorkflowsFolder", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [rule manager show business processesfolder].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [rule manager show business processesfolder]; otherwise, <c>false</c>.
        /// </value>
        public bool RuleManagerShowBusinessProcessesFolder
        {
            get
            {
                return Options.GetSetting<bool>("RuleManagerShowBusinessProcessesFolder", true);
            }

            set
            {
                Options.SetSetting("RuleManagerShowBusinessProcessesFolder", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [confirm dialog cancel].
        /// </summary>
        /// <value><c>true</c> if [confirm dialog cancel]; otherwise, <c>false</c>.</value>
        public bool ConfirmDialogCancel
        {
            get
            {
                return Options.GetSetting<bool>("ConfirmDialogCancel", true);
            }

            set
            {
                Options.SetSetting("ConfirmDialogCancel", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [search show recent activity category].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [search show recent activity category]; otherwise, <c>false</c>.
        /// </value>
        public bool SearchShowRecentActivityCategory
        {
            get
            {
                return Options.GetSetting<bool>("SearchShowRecentActivityCategory", true);
            }

            set
            {
                Options.SetSetting("SearchShowRecentActivityCategory", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [search show user searches category].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [search show user searches category]; otherwise, <c>false</c>.
        /// </value>
        public bool SearchShowUserSearchesCategory
        {
            get
            {
                return Options.GetSetting<bool>("SearchShowUserSearchesCategory", true);
            }

            set
            {
                Options.SetSetting("SearchShowUserSearchesCategory", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [search show workflows category].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [search show workflows category]; otherwise, <c>false</c>.
        /// </value>
        public bool SearchShowWorkflowsCategory
        {
            get
            {
                return Options.GetSetting<bool>("SearchShowWorkflowsCategory", true);
            }

            set
            {
                Options.SetSetting("SearchShowWorkflowsCategory", value);
            }
        }

        /// <summary>
        /// Gets or sets search archive status.
        /// </summary>
        /// <value>Search archive status.</value>
        public SearchFilterOptions.ArchiveStatus SearchArchiveStatus
        {
            get
            {
                return Options.GetSetting<SearchFilterOptions.ArchiveStatus>("SearchArchiveStatus", SearchFilterOptions.ArchiveStatus.Active);
            }

            set
            {
                Options.SetSetting("SearchArchiveStatus", value);
            }
        }

        /// <summary>
        /// Gets or sets the last used search filter Options.
        /// </summary>
        /// <value>Search filter Options.</value>
        public SearchFilterOptions LastUsedSearchFilterOptions
        {
            get
            {
                // Returns null when no filter has been saved.
                return Options.GetSetting<SearchFilterOptions>("LastUsedSearchFilterOptions", null);
            }

            set
            {
                Options.SetSetting("LastUsedSearchFilterOptions", value);
            }
        }

        /// <summary>
        /// Gets or sets the theme for viewing the details of a search result, wf or eform.
        /// </summary>
        /// <value>Search detail theme value.</value>
        public int SearchDetailsTheme
        {
            get
            {
                return Options.GetSetting<int>("SearchDetailsTheme", 0);
            }

            set
            {
                Options.SetSetting("SearchDetailsTheme", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [participating in feedback program].
        /// </summary>
        /// <value><c>true</c> if [participating in feedback program]; otherwise, <c>false</c>.</value>
        public bool? ParticipatingInFeedbackProgram
        {
            get
            {
                // Null means the user has not yet answered; true and false are both real answers.
                return CommonOptions.GetSetting<bool?>("ParticipatingInFeedbackProgram", null);
            }

            set
            {
                // A null value deletes the key, so the getter returns null again rather than a
                // stored false.
                if (!value.HasValue)
                {
                    CommonOptions.Remove("ParticipatingInFeedbackProgram");
                }
                else
                {
                    CommonOptions.SetSetting("ParticipatingInFeedbackProgram", value.Value);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether feedback has been suspended in this session. Use this to suspend the 
        /// PromptForFeedback task without overwriting the important information in the 
        /// ParticipatingInFeedbackProgram configuration value.
        /// </summary>
        /// <value><c>true</c> if feedback is suspended; otherwise, <c>false</c>.</value>
        public bool? FeedbackSuspended
        {
            // Kept apart from ParticipatingInFeedbackProgram so suspending prompts leaves the
            // user's answer untouched.
            get { return BaseProject.Settings.CommonOptions.GetSetting<bool?>("FeedbackSuspended", null); }
            set
            {
                // As with feedback participation, null removes the key instead of storing a value.
                if (!value.HasValue)
                {
                    BaseProject.Settings.CommonOptions.Remove("FeedbackSuspended");
                }
                else
                {
                    BaseProject.Settings.CommonOptions.SetSetting("FeedbackSuspended", value.Value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the search recent activity time value.
        /// </summary>
        /// <value>The search recent activity time value.</value>
        public int SearchRecentActivityTimeValue
        {
            get
            {
                // Together with the unit below, the default recent-activity window is 15 minutes.
                return Options.GetSetting<int>("SearchRecentActivityTimeValue", 15);
            }

            set
            {
                Options.SetSetting("SearchRecentActivityTimeValue", value);
            }
        }

        /// <summary>
        /// Gets or sets the search recent activity time unit.
        /// </summary>
        /// <value>The search recent activity time unit.</value>
        public Obnevio.Workflow.ComponentModel.Search.SearchTimeUnit SearchRecentActivityTimeUnit
        {
            get
            {
                return Options.GetSetting<Obnevio.Workflow.ComponentModel.Search.SearchTimeUnit>("SearchRecentActivityTimeUnit", Obnevio.Workflow.ComponentModel.Search.SearchTimeUnit.Minutes);
            }

            set
            {
                Options.SetSetting("SearchRecentActivityTimeUnit", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use search categories].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use search categories]; otherwise, <c>false</c>.
        /// </value>
        public bool UseSearchCategories
        {
            get
            {
                return Options.GetSetting<bool>("UseSearchCategories", true);
            }
            
            set
            {
                Options.SetSetting("UseSearchCategories", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [disable search pane tool tips].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [disable search pane tool tips]; otherwise, <c>false</c>.
        /// </value>
        public bool DisableSearchPaneToolTips
        {
            get
            {
                return Options.GetSetting<bool>("DisableSearchPaneToolTips", false);
            }
            
            set
            {
                Options.SetSetting("DisableSearchPaneToolTips", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [categrorize properties in property pane].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [auto categorize properties in property pane]; otherwise, <c>false</c>.
        /// </value>
        public bool CategorizePropertiesInPropertiesPane
        {
            get
            {
                return Options.GetSetting<bool>("CategorizePropertiesInPropertiesPane", true);
            }

            set
            {
                Options.SetSetting("CategorizePropertiesInPropertiesPane", value);
            }
        }

        /// <summary>
        /// Gets or sets the publisher's email address.
        /// </summary>
        /// <value>The publisher email address.</value>
        public string EmailAddressForPublisher
        {
            get
            {
                return Options.GetSetting<string>("EmailAddressForPublisher", string.Empty);
            }

            set
            {
                Options.SetSetting("EmailAddressForPublisher", value);
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether [auto subscribe to termination emails].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [auto subscribe to termination emails]; otherwise, <c>false</c>.
        /// </value>
        public bool AutoSubscribeToTerminationEmails
        {
            get
            {
                return Options.GetSetting<bool>("AutoSubscribeToTerminationEmails", false);
            }

            set
            {
                Options.SetSetting("AutoSubscribeToTerminationEmails", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show info tips on startup].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show info tips on startup]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowInfoTipsOnStartup
        {
            get
            {
                return Options.GetSetting<bool>("ShowInfoTipsOnStartup", true);
            }

            set
            {
                Options.SetSetting("ShowInfoTipsOnStartup", value);
            }
        }

        /// <summary>
        /// Gets or sets the current info tip number.
        /// </summary>
        /// <value>
        /// The current tip number.
        /// </value>
        public int CurrentInfoTipNumber
        {
            get
            {
                // -1 is the default when no tip number has been stored.
                return Options.GetSetting<int>("CurrentInfoTipNumber", -1);
            }

            set
            {
                Options.SetSetting("CurrentInfoTipNumber", value);
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Reads the old publishing settings.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public void ReadOldPublishingSettings(XmlReader reader)
        {
            // Reads only when the reader is positioned on a PublishingWizard element; otherwise
            // nothing is consumed.
            if (reader.IsStartElement("PublishingWizard"))
            {
                // Reads old publishing-wizard XML into the current settings, leaving the reader
                // after the element's end tag.
                reader.ReadStartElement();

                // The child elements are read by position, not by name, so the first four must
                // appear in this exact order.
                this.PublishingFastWizard = reader.ReadElementContentAsBoolean();
                this.AlwaysSetupStartingRuleInWizard = reader.ReadElementContentAsBoolean();
                this.ConfirmDelete = reader.ReadElementContentAsBoolean();
                this.ConfirmUpdateWorkflow = reader.ReadElementContentAsBoolean();

                // These two elements are optional; when present their values are read and
                // discarded to move past them.
                if (reader.Name == "ShowWizardOnSave")
                {
                    reader.ReadElementContentAsBoolean();
                }
                
                if (reader.Name == "ShowRuleManager")
                {
                    reader.ReadElementContentAsBoolean();
                }

                // The profile name must be the last child, just before the end tag.
                this.PublishingWizardProfileName = reader.ReadElementContentAsString();

                reader.ReadEndElement();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Connections the options provider_ default profile changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ConnectionOptionsProvider_DefaultProfileChanged(object sender, EventArgs e)
        {
            // Keeps the stored name in step when the provider's default profile is changed
            // elsewhere.
            this.DefaultConnectionProfileName = ConnectionOptionsProvider.ApplicationDefaultProfile;
        }

        /// <summary>
        /// Handles a changed setting.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="StringArgs"/> instance containing the name of the changed setting.</param>
        private void HandleSettingChanged(object sender, StringArgs e)
        {
            // The event carries only the setting's name; the value is read back from the store.
            this.ApplySettingChange(e.StringData);
        }

        #endregion
    }
}
