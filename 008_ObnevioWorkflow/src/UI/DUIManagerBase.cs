using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.Compression;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;
using Obnevio.UI.Toolbox2;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.Search;
using Obnevio.Workflow.Notifications;
using Obnevio.Workflow.Objects;

namespace Obnevio.Workflow.UI
{
  /// <summary>
  /// Provides routines for the application frontend. This is the entry point into the backend from the frontend.
  /// </summary>
  public abstract class DUIManagerBase : Obnevio.UI.IBackend
  {
    #region Constants

    /// <summary>
    /// The default auto-save frequency (in minutes).
    /// </summary>
    public const int DefaultAutosaveFrequency = 5;

    #endregion

    #region Fields

    private static DUIManagerBase instance = null;
    public static int MaxCategoriesLimit = 5;
    private static Type instanceType = null;

    private IWorkflowUIControl selectedWorkflowUIControl;
    private IWorkflowUIControl selectedButNotVisibleWorkflowUIControl;

    private ErrorLogView uxErrorLog;
    private IMinimapContainer uxMinimapContainer;
    private IActivityToolboxContainer uxToolboxContainer;
    private IFindActivities uxFindActivities;
    private IPropertiesViewer uxPropertiesViewer;
    private ISearchContainer uxSearchControl;
    private ISearchToolbox uxSearchToolbox;
    private ISearchResults uxSearchResults;
    private RuleManager uxRuleManager;
    private NoisyList<IBackendItem> items = new NoisyList<IBackendItem>();
    private List<IDesignerNotificationProcessor> commandProcessors = new List<IDesignerNotificationProcessor>();
    private List<string> recentFiles = new List<string>();
    private Timer autosaveTimer;
    private BackgroundWorker autosaveWorker;
    private DUIStatusManager statusManager = new DUIStatusManager();
    private DUICommandProcessor processor;
    private ShowDialogDelegate dialogDelegate;
    private ShowCommonDialogDelegate commonDialogDelegate;
    private ShowWorkflowCommonDialogDelegate workflowCommonDialogDelegate;

    #endregion

    #region Delegates

    private delegate DialogResult ShowDialogDelegate(System.Windows.Forms.Form dialog);
    private delegate DialogResult ShowCommonDialogDelegate(CommonDialog dialog);
    private delegate DialogResult ShowWorkflowCommonDialogDelegate(WorkflowCommonDialog dialog);

    #endregion

    #region Events

    /// <summary>
    /// Occurs when the SelectedWorkflowUIControl changes.
    /// </summary>
    public event EventHandler<ChangedEventArgs<IWorkflowUIControl>> SelectedWorkflowUIControlChanged;

    /// <summary>
    /// Occurs when a workflow document is opened or closed.
    /// </summary>
    public event EventHandler WorkflowDocumentOpenedOrClosed;

    #endregion

    #region Abstract Methods

    /// <summary>
    /// Gets the Form object associated with this backend.
    /// </summary>
    public abstract AbstractUIForm Form { get; }

    public abstract ISearchManager SearchManager { get; }

    public abstract void ShowOptionsDialog(Type optionsPageToShow);

    /// <summary>
    /// Determines whether the specified Obnevio UI item can close or not.
    /// </summary>
    /// <param name="item">The item to check.</param>
    /// <returns><c>true</c> if the item can close, otherwise, <c>false</c>.</returns>
    public abstract bool ItemCanClose(IBackendItem item);
    public abstract void ShowException(Exception error);

    /// <summary>
    /// Opens a workflow as a downloaded workflow (e.g. opens a workflow in an anonymous memory stream).
    /// </summary>
    /// <param name="textReader">A TextReader wrapping the serialized workflow to deserialize.</param>
    /// <param name="flags">
    /// A bit-flag enum indicating options on how the workflow should be opened.
    /// </param>
    /// <returns>The workflow document representing the newly-opened document.</returns>
    public abstract IWorkflowUIDocument OpenDownloadedWorkflow(TextReader textReader, OpenDownloadedWorkflowFlags flags);

    public abstract void EditDefaultProperty();

    protected abstract StartingRule ShowCreateRuleWizard(PublishedWorkflow workflow, bool createNewSchedule);
    protected abstract StartingRule ShowEditRuleWizard(PublishedWorkflow workflow, StartingRule rule, bool paste);

    protected abstract void OnAutoSave();

    #endregion

    #region Constructors

    protected DUIManagerBase()
    {
      this.items.ItemAdded += new NoisyList<IBackendItem>.ItemAddedEventHandler(Items_ItemAdded);
      this.items.ItemRemoved += new NoisyList<IBackendItem>.ItemRemovedEventHandler(Items_ItemRemoved);
      this.autosaveTimer = new Timer();
      this.autosaveTimer.Tick += new EventHandler(AutosaveTimer_Tick);
      // 300000 ms is 5 minutes, the same value as DefaultAutosaveFrequency (5 × 60 × 1000).
      // AutosaveFrequency works in milliseconds, so a value in minutes must be multiplied by 60000
      // before it is assigned.
      this.autosaveTimer.Interval = 300000;
      this.autosaveWorker = new BackgroundWorker();
      this.autosaveWorker.DoWork += new DoWorkEventHandler(AutosaveWorker_DoWork);

      //init designer command processor
      this.processor = new DUICommandProcessor();
    }

    #endregion

    #region Public Instance Methods

    /// <summary>
    /// Exports the list of specified workflows to a zip archive.
    /// </summary>
    /// <param name="workflows">The list of workflows to export.</param>
    public abstract void ExportWorkflows(IEnumerable<PublishedWorkflow> workflows);

    public abstract void ManageBusinessProcess(PublishedWorkflow workflow, StartingRule rule, string additionalData = null);

    public abstract void RunWorkflowReport(SearchFilterOptions options);

    #endregion
    #region Properties
    /// <summary>
    /// Gets the single instance of the frontend object.
    /// </summary>
    public static DUIManagerBase Instance
    {
      // The instance is created lazily from the type a derived class registers through
      // InstanceType. Passing true to CreateInstance lets a non-public constructor be used. Any
      // exception from the constructor is swallowed, so this returns null, and construction is
      // tried again on the next access.
      get
      {
        //create the instance on-demand
        if (instance == null && instanceType != null && instanceType.IsAbstract == false)
        {
          try
          {
            instance = (DUIManagerBase)Activator.CreateInstance(instanceType, true);
          }
          catch
          {
          }
        }

        return instance;
      }
    }

    protected static Type InstanceType
    {
      get { return instanceType; }
      set { instanceType = value; }
    }

    /// <summary>
    /// Gets the list of objects associated with UI presentation.
    /// </summary>
    public NoisyList<IBackendItem> Items
    {
      get { return this.items; }
    }

    /// <summary>
    /// Gets the statusManager, which allows us to add or delete various UI form constraints.
    /// </summary>
    public DUIStatusManager StatusManager
    {
      get
      {
        return statusManager;
      }
    }

    /// <summary>
    /// Gets a list of workflow documents contained in this instance.
    /// </summary>
    public ReadOnlyCollection<IWorkflowUIDocument> WorkflowDocuments
    {
      get
      {
        // This returns a new snapshot on every call, so documents opened or closed afterwards do
        // not appear in a list that has already been returned.
        List<IWorkflowUIDocument> documents = new List<IWorkflowUIDocument>();

        foreach (IBackendItem i in this.Items)
        {
          if (i is IWorkflowUIDocument)
          {
            documents.Add((IWorkflowUIDocument)i);
          }
        }

        return documents.AsReadOnly();
      }
    }

    /// <summary>
    /// Gets the single instance of the command processor.
    /// </summary>
    public DUICommandProcessor Processor
    {
      // The processor is created lazily in case a derived class set it to null through the
      // protected setter.
      get
      {
        if (this.processor == null)
        {
          this.processor = new DUICommandProcessor();
        }

        return this.processor;
      }
      protected set
      {
        this.processor = value;
      }
    }

    /// <summary>
    /// Gets or sets the error log control containing warnings, validation issues, and informational messages.
    /// </summary>
    public ErrorLogView ErrorLog
    {
      get { return this.uxErrorLog; }
      set
      {
        if (this.uxErrorLog != value)
        {
          // All tool-pane setters follow the same pattern. The old pane is taken out of Items,
          // which raises ItemRemoved, and then the new one is added. Assigning the same instance
          // again does nothing.
          if ((this.uxErrorLog != null) && (this.items.Contains(this.uxErrorLog)))
          {
            this.items.Remove(this.uxErrorLog);
          }

          this.uxErrorLog = value;

          if (this.uxErrorLog != null)
          {
            this.items.Add(this.uxErrorLog);
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the minimap control.
    /// </summary>
    public IMinimapContainer MinimapContainer
    {
      get { return this.uxMinimapContainer; }
      set
      {
        if (this.uxMinimapContainer != value)
        {
          if ((this.uxMinimapContainer != null) && (this.items.Contains(this.uxMinimapContainer)))
          {
            this.items.Remove(this.uxMinimapContainer);
          }

          this.uxMinimapContainer = value;

          if (this.uxMinimapContainer != null)
          {
            this.items.Add(this.uxMinimapContainer);

            // Without this, the closebutton and the pinbutton will not show.
            this.Form.SetToolWindowSetting(this.uxMinimapContainer, ToolWindowSetting.BorderInUseType, false);
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the activity toolbox control.
    /// </summary>
    public IActivityToolboxContainer ToolboxContainer
    {
      get { return this.uxToolboxContainer; }
      set
      {
        if (this.uxToolboxContainer != value)
        {
          if (this.uxToolboxContainer != null)
          {
            if (this.Items.Contains(this.uxToolboxContainer))
            {
              this.Items.Remove(this.uxToolboxContainer);
            }

            // The old toolbox's callbacks are cleared and its events unhooked, so a replaced
            // toolbox no longer calls back into this manager.
            this.uxToolboxContainer.Toolbox.ItemFilterCallback = null;
            this.uxToolboxContainer.Toolbox.CategoryFilterCallback = null;

            this.uxToolboxContainer.Toolbox.DragDropEnded -= new EventHandler<Obnevio.EventArgs<DragDropEffects>>(Toolbox_DragDropEnded);
            this.uxToolboxContainer.Toolbox.ItemActivated -= new EventHandler<Toolbox.ItemActivatedEventArgs>(Toolbox_ItemActivated);
          }

          this.uxToolboxContainer = value;

          if (this.uxToolboxContainer != null)
          {
            this.Items.Add(this.uxToolboxContainer);

            this.uxToolboxContainer.Toolbox.DragDropEnded += new EventHandler<Obnevio.EventArgs<DragDropEffects>>(Toolbox_DragDropEnded);
            this.uxToolboxContainer.Toolbox.ItemActivated += new EventHandler<Toolbox.ItemActivatedEventArgs>(Toolbox_ItemActivated);

            // The filters are set after the container is in Items and its events are hooked. They
            // are re-applied on every selection change.
            this.uxToolboxContainer.Toolbox.ItemFilterCallback = new ToolboxItemFilterCallback(IsToolboxItemValidForCurrentWorkflow);
            this.uxToolboxContainer.Toolbox.CategoryFilterCallback = new ToolboxCategoryFilterCallback(IsToolboxCategoryValidForCurrentWorkflow);

            // Without this, the closebutton and the pinbutton will not show.
            this.Form.SetToolWindowSetting(this.uxToolboxContainer, ToolWindowSetting.BorderInUseType, false);
          }
        }
      }
    }

    /// <summary>
    /// Gets the activity toolbox.
    /// </summary>
    public IActivityToolbox Toolbox
    {
      get
      {
        if (this.uxToolboxContainer != null) return this.uxToolboxContainer.Toolbox;

        return null;
      }
    }

    /// <summary>
    /// Gets or sets the search and replace container.
    /// </summary>
    public IFindActivities FindReplace
    {
      get { return this.uxFindActivities; }
      set
      {
        if (this.uxFindActivities != value)
        {
          if (this.uxFindActivities != null)
          {
            this.Items.Remove(this.uxFindActivities);
          }

          this.uxFindActivities = value;

          if (this.uxFindActivities != null)
          {
            this.Items.Add(this.uxFindActivities);
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the properties viewer control.
    /// </summary>
    public IPropertiesViewer PropertiesViewer
    {
      get { return this.uxPropertiesViewer; }
      set
      {
        if (this.uxPropertiesViewer != value)
        {
          if ((this.uxPropertiesViewer != null) && (this.Items.Contains(this.uxPropertiesViewer)))
          {
            this.Items.Remove(this.uxPropertiesViewer);
          }

          this.uxPropertiesViewer = value;

          if (this.uxPropertiesViewer != null)
          {
            this.Items.Add(this.uxPropertiesViewer);

            // Without this, the closebutton and the pinbutton will not show.
            this.Form.SetToolWindowSetting(this.uxPropertiesViewer, ToolWindowSetting.BorderInUseType, false);
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the search - search toolbox control.
    /// </summary>
    public ISearchToolbox SearchToolbox
    {
      get { return this.uxSearchToolbox; }
      set
      {
        if (this.uxSearchToolbox != value)
        {
          if ((this.uxSearchToolbox != null && this.Items.Contains(this.uxSearchToolbox)))
          {
            this.Items.Remove(this.uxSearchToolbox);
          }

          this.uxSearchToolbox = value;

          if (this.uxSearchToolbox != null)
          {
            this.Items.Add(this.uxSearchToolbox);
            // Without this, the closebutton and the pinbutton will not show.
            this.Form.SetToolWindowSetting(this.uxSearchToolbox, ToolWindowSetting.BorderInUseType, false);
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the search control.
    /// </summary>
    public ISearchContainer SearchControl
    {
      get { return this.uxSearchControl; }
      set
      {
        if (this.uxSearchControl != value)
        {
          if ((this.uxSearchControl != null && this.Items.Contains(this.uxSearchControl)))
          {
            this.Items.Remove(this.uxSearchControl);
          }

          this.uxSearchControl = value;

          if (this.uxSearchControl != null)
          {
            this.Items.Add(this.uxSearchControl);

            this.Form.SetToolWindowSetting(this.uxSearchControl, ToolWindowSetting.BorderInUseType, false);
          }
        }
      }
    }

    public ISearchResults SearchResults
    {
      get { return this.uxSearchResults; }
      set
      {
        if (this.uxSearchResults != value)
        {
          if (this.uxSearchResults != null && this.Items.Contains(this.uxSearchResults))
          {
            this.Items.Remove(this.uxSearchResults);
          }

          this.uxSearchResults = value;

          if (this.uxSearchResults != null)
          {
            this.Items.Add(this.uxSearchResults);
          }
        }
      }
    }

    public RuleManager RuleManager
    {
      get { return this.uxRuleManager; }
      set
      {
        if (this.uxRuleManager != value)
        {
          if ((this.uxRuleManager != null && this.Items.Contains(this.uxRuleManager)))
          {
            // The wizard events are unhooked only when the old manager is still in Items. One that
            // was already removed keeps its handlers.
            this.Items.Remove(this.uxRuleManager);
            this.uxRuleManager.ShowCreateRuleWizard -= new EventHandler<StartingRulesControl.ShowCreateRuleWizardEventArgs>(RuleManager_ShowCreateRuleWizard);
            this.uxRuleManager.ShowEditRuleWizard -= new EventHandler<StartingRulesControl.ShowEditRuleWizardEventArgs>(RuleManager_ShowEditRuleWizard);
          }

          this.uxRuleManager = value;

          if (this.uxRuleManager != null)
          {
            this.uxRuleManager.ShowCreateRuleWizard += new EventHandler<StartingRulesControl.ShowCreateRuleWizardEventArgs>(RuleManager_ShowCreateRuleWizard);
            this.uxRuleManager.ShowEditRuleWizard += new EventHandler<StartingRulesControl.ShowEditRuleWizardEventArgs>(RuleManager_ShowEditRuleWizard);
            this.Items.Add(this.uxRuleManager);
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the selected workflow UI control.
    /// </summary>
    public IWorkflowUIControl SelectedWorkflowUIControl
    {
      get { return selectedWorkflowUIControl; }
      set
      {
        if (this.selectedWorkflowUIControl != value)
        {
          IWorkflowUIControl old = this.selectedWorkflowUIControl;
          this.selectedWorkflowUIControl = value;
          OnSelectedWorkflowUIControlChanged(old, value);
        }
      }
    }

    /// <summary>
    /// Gets or sets the selected but not visible workflow UI control. This is the workflow view that is currently being viewed within the Task Tabs.
    /// </summary>
    public IWorkflowUIControl SelectedButNotVisibleWorkflowUIControl
    {
      get { return this.selectedButNotVisibleWorkflowUIControl; }
      set { this.selectedButNotVisibleWorkflowUIControl = value; }
    }

    /// <summary>
    /// Gets the current document.
    /// </summary>
    /// <returns>The current document if it is a workflow document, or <c>null</c>.</returns>
    public IWorkflowUIDocument CurrentDocument
    {
      get { return Form.SelectedDocument as IWorkflowUIDocument; }
    }

    public IList<string> RecentFiles
    {
      get { return this.recentFiles; }
    }

    /// <summary>
    /// Gets the maximum char length of filenames to display for recent files.
    /// </summary>
    public int RecentFilesMaxCharLength
    {
      get { return 80; }
    }

    /// <summary>
    /// Gets maximum number of files that can be held in the recent file list.
    /// </summary>
    public int RecentFilesMax
    {
      get { return 20; }
    }

    /// <summary>
    /// Gets or sets the auto-save frequency (in milliseconds).
    /// </summary>
    public int AutosaveFrequency
    {
      get { return this.autosaveTimer.Interval; }
      set { this.autosaveTimer.Interval = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether auto-save is enabled.
    /// </summary>
    public bool AutosaveEnabled
    {
      get { return this.autosaveTimer.Enabled; }
      set { this.autosaveTimer.Enabled = value; }
    }

    public bool IsDesignerOnline { get; set; }

    public WorkflowApplication WorkflowApplication { get { return WorkflowApplication.Default; } }

    protected Timer AutosaveTimer { get { return this.autosaveTimer; } }

    #endregion

    #region Public Static Methods

    /// <summary>
    /// Processes the action.
    /// </summary>
    /// <param name="requestAction">The action to be processed.</param>
    /// <param name="runOnBackground">if set to <c>true</c> runs the designer action on the background threads.</param>
    /// <returns></returns>
    public static Guid ProcessAction(DesignerAction requestAction, bool runOnBackground)
    {
      // Returns the id that the processor assigns to the queued command. The background flag
      // selects which of the processor's queues is used.
      if (runOnBackground)
      {
        return Instance.Processor.QueueBackgroundCommand(requestAction);
      }
      return Instance.Processor.QueueCommand(requestAction);
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Dialogs must be shown on the UI thread. From any other thread the call re-enters itself
    /// through Form.Invoke, which blocks the caller until the dialog closes and hands back its
    /// result. The delegate is created once and then reused.
    /// </summary>
    public virtual DialogResult ShowDialog(System.Windows.Forms.Form dialog)
    {
      // If the current thread is not the UI thread, we must call invoke.
      if (Form.InvokeRequired)
      {
        if (dialogDelegate == null)
        {
          dialogDelegate = new ShowDialogDelegate(ShowDialog);
        }

        return (DialogResult)Form.Invoke(dialogDelegate, new object[] { dialog });
      }
      else
      {
        // The culture is set on the thread that actually shows the dialog, so resources load in
        // the user's language.
        BaseProject.SetThreadCulture();
        return dialog.ShowDialogRtl(Form);
      }
    }

    /// <summary>
    /// Shows the dialog, as a child of the <see cref="Form"/> control.
    /// </summary>
    /// <param name="dialog">Dialog instance.</param>
    /// <returns>
    /// One of the values indicating what button the user pressed to trigger the dialog to close.
    /// </returns>
    public virtual DialogResult ShowDialog(CommonDialog dialog)
    {
      // If the current thread is not the UI thread, we must call invoke.
      if (Form.InvokeRequired)
      {
        if (commonDialogDelegate == null)
        {
          commonDialogDelegate = new ShowCommonDialogDelegate(ShowDialog);
        }

        return (DialogResult)Form.Invoke(commonDialogDelegate, new object[] { dialog });
      }
      else
      {
        BaseProject.SetThreadCulture();
        return dialog.ShowDialog(Form);
      }
    }

    /// <summary>
    /// To be used in place of platform provided commom dialogs because we are no longer guaranteed to have a Form object to pass in as the owner.
    /// </summary>
    /// <param name="dialog"></param>
    /// <returns></returns>
    public virtual DialogResult ShowDialog(WorkflowCommonDialog dialog)
    {
      // If the current thread is not the UI thread, we must call invoke.
      if (this.Form.InvokeRequired)
      {
        if (this.workflowCommonDialogDelegate == null)
        {
          this.workflowCommonDialogDelegate = new ShowWorkflowCommonDialogDelegate(this.ShowDialog);
        }

        return (DialogResult)this.Form.Invoke(this.workflowCommonDialogDelegate, new Object[] { dialog });
      }
      else
      {
        BaseProject.SetThreadCulture();

        // A WorkflowCommonDialog does not take the owner's layout direction on its own, so both
        // right-to-left settings are copied from the main form before it is shown.
        dialog.RightToLeft = this.Form.RightToLeft;
        dialog.RightToLeftLayout = this.Form.RightToLeftLayout;

        return dialog.ShowDialog(this.Form);
      }
    }


    /// <summary>
    /// Opens a workflow as a downloaded workflow (e.g. opens a workflow in an anonymous memory stream).
    /// </summary>
    /// <param name="textReader">A TextReader wrapping the serialized workflow to deserialize.</param>
    /// <returns>The workflow document representing the newly-opened document.</returns>
    public virtual IWorkflowUIDocument OpenDownloadedWorkflow(TextReader textReader)
    {
      return OpenDownloadedWorkflow(textReader, OpenDownloadedWorkflowFlags.None);
    }

    /// <summary>
    /// Adds the specified processor to the processors queue that will be notified whenever an action completes.
    /// </summary>
    /// <param name="processor">The processor to be notified.</param>
    public void AddCommandProcessor(IDesignerNotificationProcessor processor)
    {
      this.commandProcessors.Add(processor);
    }

    /// <summary>
    /// Removes the specified processor from the processors queue that will be notified whenever an action completes.
    /// </summary>
    /// <param name="processor">The processor to be removed.</param>
    public void RemoveCommandProcessor(IDesignerNotificationProcessor processor)
    {
      this.commandProcessors.Remove(processor);
    }

    /// <summary>
    /// Notifies the command processors.
    /// </summary>
    /// <param name="commandResult">The type is DesignerRequestType.EndException if an exception occured.</param>
    public void NotifyCommandProcessors(DesignerNotification commandResult)
    {
      if (commandResult != null)
      {
        // A composite notification is expanded one level. Each child is passed to the processors
        // separately, and the composite itself is never delivered.
        if (commandResult.Type != DesignerNotificationType.Composite)
        {
          NotifyCommandProcessorsInternal(commandResult);
        }
        else
        {
          IEnumerable<DesignerNotification> notifications = commandResult as IEnumerable<DesignerNotification>;

          if (notifications != null)
          {
            foreach (DesignerNotification dn in notifications)
            {
              NotifyCommandProcessorsInternal(dn);
            }
          }
        }
      }
    }

    /// <summary>
    /// Adds the file to recent files list.
    /// </summary>
    /// <param name="file">The filename to add to the recent files list.</param>
    public void AddFileToRecentFilesList(string file)
    {
      // Removing before inserting moves an existing entry to the top instead of duplicating it, so
      // each path appears at most once. For example, [a, b, c] plus b gives [b, a, c].
      this.recentFiles.Remove(file);
      this.recentFiles.Insert(0, file);

      this.UpdateRecentFilesList();
    }

    /// <summary>
    /// This refreshes all RecentFilesMax (20) menu slots, "File.RecentFile0" through
    /// "File.RecentFile19". Slots past the list length or past the user's RecentFilesToShow setting
    /// get empty text, so stale entries are cleared. Entries are numbered from 1 and shortened to
    /// 80 characters.
    /// </summary>
    public void UpdateRecentFilesList()
    {
      try
      {
        for (int index = 0; index < Instance.RecentFilesMax; index++)
        {
          string text = string.Empty;
          if (index < this.recentFiles.Count && index < WFSettings.Current.RecentFilesToShow)
          {
            text = string.Format("{0} {1}", index + 1, this.recentFiles[index].GetShortenedPath(Instance.RecentFilesMaxCharLength));
          }

          Command cmd = BaseProject.CommandManager["File.RecentFile" + index.ToString()];

          if (cmd != null)
          {
            cmd.DisplayName = text;
          }
        }
      }
      catch
      {
        // if the list cannot be updated, it's not a critical error. Don't show.
      }

      // The list is trimmed only after the menu has been updated, and only down to 20 entries. For
      // example, 21 entries lose the last one. RecentFilesToShow limits what is displayed, not
      // what is kept.
      if (this.recentFiles.Count > Instance.RecentFilesMax)
      {
        this.recentFiles.RemoveRange(Instance.RecentFilesMax, this.recentFiles.Count - Instance.RecentFilesMax);
      }
    }

    #endregion

    #region Protected Methods

    protected virtual void OnSelectedWorkflowUIControlChanged(IWorkflowUIControl oldValue, IWorkflowUIControl newValue)
    {
      if (this.SelectedWorkflowUIControlChanged != null)
      {
        this.SelectedWorkflowUIControlChanged(this, new ChangedEventArgs<IWorkflowUIControl>(oldValue, newValue));
      }

      // Update the minimap's target
      IMinimap minimap = this.MinimapContainer != null ? this.MinimapContainer.Minimap : null;

      if (minimap != null)
      {
        minimap.Target = newValue as ISupportMinimap;
      }

      if (this.Toolbox != null)
      {
        // Enable or disable the toolbox to prevent the user from dragging objects.
        this.Toolbox.CanItemsBeActivated = newValue != null && newValue.WorkflowUI != null && !newValue.WorkflowUI.ReadOnly;

        // Apply the filters, which determines what toolbox items are visible based on the type of workflow.
        this.Toolbox.FilterActivities(this.ToolboxContainer.FilterText);
      }
    }

    /// <summary>
    /// This callback determines whether toolbox items should be selectable or not.
    /// </summary>
    protected virtual bool IsToolboxItemValidForCurrentWorkflow(IToolboxItem item)
    {
      if (this.CurrentDocument != null && this.CurrentDocument.Workflow != null)
      {
        // An item whose data is not a Type is passed on as null to IsActivityTypeAllowed.
        Type activityType = this.Toolbox.GetData(item.DataKey) as Type;

        // Return whether the activity type is allowed.
        return this.CurrentDocument.Workflow.IsActivityTypeAllowed(activityType);
      }

      return false;
    }


    /// <summary>
    /// This callback determines whether toolbox categories should be selectable or not.
    /// </summary>
    protected virtual bool IsToolboxCategoryValidForCurrentWorkflow(IToolboxCategory category)
    {
      // Every category is allowed whenever a workflow document is current; only individual items
      // are filtered. Both callbacks return false when no workflow document is open.
      if (this.CurrentDocument != null && this.CurrentDocument.Workflow != null)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Callback when item added into items list.
    /// Derived UI manager may override.
    /// </summary>
    /// <param name="item">added item.</param>
    protected virtual void OnItemAdded(IBackendItem item)
    { }

    /// <summary>
    /// Callback when item removed from items list.
    /// Derived UI manager may override.
    /// </summary>
    /// <param name="item">removed item.</param>
    protected virtual void OnItemRemoved(IBackendItem item)
    {
    }

    #endregion

    #region Private Methods

    void Items_ItemAdded(object sender, NoisyList<IBackendItem>.ItemAddedEventArgs e)
    {
      OnItemAdded(e.Item);

      if (e.Item is IWorkflowUIDocument)
      {
        IWorkflowUIDocument document = (IWorkflowUIDocument)e.Item;

        if (document.Workflow != null && document.Workflow.UndoManager != null)
        {
          // set undo limit from user settings
          document.Workflow.UndoManager.MaximumTransactionCount = WFSettings.Current.LimitUndoTransactions ? WFSettings.Current.MaximumUndoTransactions : -1;
        }

        if (this.WorkflowDocumentOpenedOrClosed != null)
        {
          this.WorkflowDocumentOpenedOrClosed(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// The order of these steps matters. The autosave file is deleted, then the selection is
    /// cleared so the selection-changed handlers never get a disposed control, and only then are
    /// the document and its parts disposed.
    /// </summary>
    void Items_ItemRemoved(object sender, NoisyList<IBackendItem>.ItemRemovedEventArgs e)
    {
      OnItemRemoved(e.Item);

      if (e.Item is IWorkflowUIDocument)
      {
        IWorkflowUIDocument document = (IWorkflowUIDocument)e.Item;
        // The control, the UI and the workflow are read before Dispose is called on the document,
        // because the document may no longer hand them out afterwards.
        IWorkflowUIControl workflowUIControl = document.WorkflowUIControl;
        IWorkflowUI workflowUI = document.WorkflowUI;
        IWorkflow workflow = document.Workflow;

        // Delete the autosave file for the document being closed.
        WorkflowSerializer.Instance.DeleteAutoSaveFile(document);
        if (this.SelectedWorkflowUIControl == workflowUIControl)
        {
          // The hidden selection is cleared together with the visible one, so neither still points
          // at a control that is about to be disposed.
          this.SelectedWorkflowUIControl = null;
          this.SelectedButNotVisibleWorkflowUIControl = null;
        }

        document.Dispose();
        workflowUIControl.Dispose();
        workflowUI.Dispose();
        workflow.Dispose();

        // A forced collection runs only when a single item is closed. During a multi-document
        // close it is skipped so it does not run once per document.
        if (this.Form is IAbstractUIFormEx && !((IAbstractUIFormEx)this.Form).IsClosingMultipleDocuments)
        {
          GC.Collect();
        }

        if (this.WorkflowDocumentOpenedOrClosed != null)
        {
          this.WorkflowDocumentOpenedOrClosed(this, EventArgs.Empty);
        }
      }
      else if (e.Item is ISearchDetails)
      {
        ((ISearchDetails)e.Item).Dispose();

        if (this.Form is IAbstractUIFormEx && !((IAbstractUIFormEx)this.Form).IsClosingMultipleDocuments)
        {
          GC.Collect();
        }
      }
    }

    void Toolbox_DragDropEnded(object sender, Obnevio.EventArgs<DragDropEffects> e)
    {
      if (this.SelectedWorkflowUIControl != null && (this.SelectedWorkflowUIControl.WorkflowUI is ICanvasDragSupport))
      {
        ((ICanvasDragSupport)this.SelectedWorkflowUIControl.WorkflowUI).OnDragOperationHasEnded();
      }
    }

    /// <summary>
    /// This adds the activated toolbox item to the selected workflow. Nothing happens when no
    /// workflow is selected, when the workflow UI is read-only, or when the target parent's UI is
    /// read-only.
    /// </summary>
    void Toolbox_ItemActivated(object sender, Toolbox.ItemActivatedEventArgs e)
    {
      IWorkflowUI workflowUI = (this.SelectedWorkflowUIControl != null) ? this.SelectedWorkflowUIControl.WorkflowUI : null;

      if (workflowUI != null && !workflowUI.ReadOnly)
      {
        bool transactionOpen = false;
        try
        {
          Type type = (Type)e.Data;
          IActivityProxyEx activity = workflowUI.Workflow.CreateActivity(type);

          ICompositeActivityProxyEx parent;
          int indexToInsertAt;

          if (workflowUI.SelectionManager.SelectionFocus != null)
          {
            IActivityUI focus = workflowUI.SelectionManager.SelectionFocus;

            // An expanded composite that has the focus becomes the parent, and -1 appends the new
            // activity to its end. A collapsed composite is treated like a plain task instead.
            if (focus is ICompositeActivityUI && !(focus is CollapsedCompositeActivityUI))
            {
              parent = (ICompositeActivityProxyEx)focus.Activity;
              indexToInsertAt = -1;
            }
            else
            {
              // The new activity goes directly after the focused one among its siblings. For
              // example, focus at index 2 inserts at index 3.
              parent = focus.Activity.Parent;
              //if the user has a task selected, add the new activity below it
              indexToInsertAt = focus.Parent.Children.IndexOf(focus) + 1;
            }
          }
          else
          {
            parent = SelectedWorkflowUIControl.WorkflowUI.Workflow.RootActivity;
            indexToInsertAt = -1;
          }

          IActivityUI parentUI = workflowUI.GetActivityUI(parent);
          if (activity != null && parentUI != null && !parentUI.ReadOnly)
          {
            // The add, the preparation step and the automatic bindings are grouped into one undo
            // transaction, so a single undo removes all of them.
            workflowUI.Workflow.UndoManager.BeginTransaction();
            transactionOpen = true;

            //add the activity
            workflowUI.Workflow.AddActivity(parent, activity, indexToInsertAt, WorkflowProcessorOptions.None);

            //prepare for the new activity.
            this.PrepareForNewActivity(workflowUI, parent, activity);

            //select the new activity and make sure its visible
            workflowUI.SelectionManager.SelectActivity(activity, true);
            this.SelectedWorkflowUIControl.ScrollIntoView(workflowUI.GetActivityUI(activity));
            this.SelectedWorkflowUIControl.Focus();

            // Auto-populate bindings.
            if (activity is ISupportBindingValidation)
            {
              // Each property allowed to auto-bind is bound to the nearest in-scope target.
              // Properties with no such target are left unbound.
              foreach (String propertyName in ((ISupportBindingValidation)activity).GetPropertiesWithBindingsToValidate())
              {
                if (activity.IsAutoScopeBindingAllowed(propertyName))
                {
                  ActivityBindingProxy binding = ActivityBindingUtil.GetMostInScopeBindingTarget(activity, propertyName);

                  if (binding != null)
                  {
                    activity.SetBinding(propertyName, binding);
                  }
                }
              }
            }

            string description = string.Format(Obnevio.Workflow.Resources.UndoTransaction_ActivityAdded, activity.DisplayName);
            transactionOpen = false;
            workflowUI.Workflow.UndoManager.EndTransaction(description);
          }
        }
        catch (Exception ex)
        {
          // The error message is built from the name of the toolbox member the user activated.
          Exception exNew = WER.NewException(354, ex, ((IToolboxMember)e.Item).Name);
          BaseProject.ShowErrorMessage(exNew);

          if (transactionOpen)
          {
            workflowUI.Workflow.UndoManager.EndTransaction(string.Format(Obnevio.Workflow.Resources.UndoTransaction_ActivityAdded, ((IToolboxMember)e.Item).Name));
          }
        }
      }
    }

    private void AutosaveTimer_Tick(object sender, EventArgs e)
    {
      // A tick that arrives while the previous autosave is still running is dropped, not queued,
      // so two saves never run at once. RunWorkerAsync would throw if the worker were still busy.
      if (this.autosaveWorker.IsBusy == false)
      {
        this.autosaveWorker.RunWorkerAsync();
      }
    }

    /// <summary>
    /// This runs on a thread-pool thread, so the thread culture is set here first; culture does not
    /// carry over from the UI thread. Failures are reported from inside the handler because no
    /// RunWorkerCompleted handler is attached to pick up the error.
    /// </summary>
    private void AutosaveWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        BaseProject.SetThreadCulture();
        // Derived classes do the actual saving. Because this runs off the UI thread, any UI work
        // they do has to be marshalled, for example through ShowDialog.
        OnAutoSave();
      }
      catch (Exception ex)
      {
        Exception exNew = WER.NewInvalidOperationException(357, ex);
        BaseProject.ShowErrorMessage(exNew, true);
      }
    }

    void RuleManager_ShowCreateRuleWizard(object sender, StartingRulesControl.ShowCreateRuleWizardEventArgs e)
    {
      e.Value = ShowCreateRuleWizard(e.PublishedWorkflow, e.CreateNewSchedule);
    }

    void RuleManager_ShowEditRuleWizard(object sender, StartingRulesControl.ShowEditRuleWizardEventArgs e)
    {
      e.Value = ShowEditRuleWizard(e.Workflow, e.Rule, e.Paste);
    }

    #endregion

    #region Protected Instance Methods

    /// <summary>
    /// Notifies the command processors.
    /// </summary>
    /// <param name="commandResult">The processed command that has to be notified</param>
    protected virtual void NotifyCommandProcessorsInternal(DesignerNotification commandResult)
    {
      // Errors carried by the notification are shown first, before any subscriber runs.
      if (commandResult != null)
      {
        if(commandResult.Error != null)
        {
          BaseProject.ShowErrorMessage(commandResult.Error, true);
        }

        foreach (IDesignerNotificationProcessor dnp in this.commandProcessors)
        {
          // Each processor gets its own try block, so one failing subscriber does not stop the
          // others from being notified.
          try
          {
            // The processor that raised the notification is skipped, so it never receives its own
            // notification.
            if (dnp != commandResult.Owner)
            {
              dnp.ProcessNotification(commandResult);
            }
          }
          catch (Exception ex)
          {
            BaseProject.ShowErrorMessage(ex);
          }
        }

        // A message box is shown only if no processor marked the notification as handled. An error
        // that carries an exception gets the short error dialog instead of a plain message.
        if (commandResult.Type == DesignerNotificationType.MessageBox)
        {
          MessageBoxNotification mbn = (MessageBoxNotification)commandResult;

          if (!mbn.Handled)
          {
            MessageBoxIcon icon = mbn.IsError ? MessageBoxIcon.Error : MessageBoxIcon.Information;

            if(mbn.IsError && mbn.Error != null)
            {
              ShortErrorDialog.ShowDialog(mbn.Error, mbn.Caption, this.Form);
            }
            else
            {
              RtlMessageBox.Show(this.Form, mbn.Message, mbn.Caption, MessageBoxButtons.OK, icon);
            }
          }
        }
        else if(commandResult.Type == DesignerNotificationType.Error)
        {
          if(commandResult.Error != null && !commandResult.Handled)
          {
            Instance.ShowException(commandResult.Error);
            // The notification is marked handled so the same error is not shown a second time.
            commandResult.Handled = true;
          }
        }
      }
    }

    /// <summary>
    /// A library specific method designed to let subclasses give special new activities extra settings.
    /// </summary>
    /// <param name="workflowUI">The parent workflow UI.</param>
    /// <param name="parent">The parent activity.</param>
    /// <param name="activity">The activity to prepare.</param>
    protected virtual void PrepareForNewActivity(IWorkflowUI workflowUI, ICompositeActivityProxyEx parent, IActivityProxyEx activity)
    {

    }

    #endregion
  }
}
