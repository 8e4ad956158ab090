/*
 * Shows the tasks of one workflow instance in a virtual-mode grid and keeps their status display
 * current. A context arrives through SetContextInformation or RefreshView, and Process queues
 * LoadTasks on a pool thread, which copies and optionally sorts the instance's tasks.
 * FinishLoadingTasks then moves back to the UI thread and installs the list only if its context is
 * still the current one. The grid asks for cell values and tooltips by row index, so the tasks
 * list and the grid's RowCount must stay in step. A 1000 ms timer is stopped while a load is
 * pending and restarted when a load is installed; each tick polls the unfinished tasks and
 * repaints them, while context-menu commands act on the selected row's task.
 */
namespace Obnevio.Workflow.UI.Search
{
    using Obnevio.Project.Feedback;
    using Obnevio.UI;
    using Obnevio.Workflow;
    using Obnevio.Workflow.ComponentModel;
    using Obnevio.Workflow.Objects;
    using Obnevio.Workflow.Objects.Instances;
    using Obnevio.Workflow.UI;
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Implements ISearchInstanceView so a host can push a context in and read ItemsCount and
    /// IsRetryEnabled; grid rows carry no data of their own and exist only as indexes into the
    /// tasks field.
    /// </summary>
    public class TaskGridControl : RtlUserControl, ISearchInstanceView
    {
        /// <summary>
        /// The search details context.
        /// </summary>
        private SearchDetailsContext context;

        /// <summary>
        /// The tasks list being displayed.
        /// </summary>
        private System.Collections.Generic.List<Obnevio.Workflow.Objects.Instances.Task> tasks = new System.Collections.Generic.List<Obnevio.Workflow.Objects.Instances.Task>();

        /// <summary>
        /// The generic activity icon.
        /// </summary>
        private Image generalActivityIcon;

        /// <summary>
        /// Occurs after the selection changes.
        /// </summary>
        public event EventHandler AfterTaskGridSelectionChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskGridControl"/> class.
        /// </summary>
        public TaskGridControl()
        {
            // InitializeImageList must run after InitializeComponent, because uxImageList is
            // created there.
            this.InitializeComponent();
            this.InitializeImageList();

            // DisplayedCells sizes only the rows on screen, which keeps large task lists cheap in
            // virtual mode.
            this.uxActiveTasks.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.uxActiveTasks.UseCustomSorting = true;
            // When the user changes the sort column, the grid calls RefreshView, so re-sorting is
            // a full reload that sorts on the pool thread in LoadTasks.
            this.uxActiveTasks.CustomSortCallback = this.RefreshView;
            // GetSortValue supplies the per-task key for each sortable column.
            this.uxActiveTasks.CustomSortValueCallback = this.GetSortValue;
        }

        /// <summary>
        /// Gets the selected task.
        /// </summary>
        internal Obnevio.Workflow.Objects.Instances.Task SelectedTask
        {
            get
            {
                // MultiSelect is false and selection is by full row, so at most one row is
                // selected, and its index maps directly into tasks because rows follow the list's
                // order.
                if (this.uxActiveTasks.SelectedRows.Count > 0)
                {
                    return this.tasks[this.uxActiveTasks.SelectedRows[0].Index];
                }

                // Also null between the RowCount reset and the new rows appearing during a reload.
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the host of this search instance view.
        /// </summary>
        public ISearchInstanceHost Host { get; set; }

        /// <summary>
        /// Gets the number of details items.
        /// </summary>
        public int ItemsCount
        {
            get
            {
                // Equals tasks.Count once a load has been installed, and zero before the first
                // load or after a load that returned no list.
                return this.uxActiveTasks.Rows.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether retry is enabled.
        /// </summary>
        public bool IsRetryEnabled
        {
            get
            {
                // Reflects the state last set by RefreshCommands, which runs on selection change
                // and when the context menu opens.
                return this.uxRetryTask.Enabled;
            }
        }

        /// <summary>
        /// Refreshes this view.
        /// </summary>
        public void RefreshView()
        {
            // With no host or no current context nothing is reloaded, and the rows already shown
            // stay as they are.
            if (this.Host != null && this.Host.CurrentContext != null)
            {
                this.SetContextInformation(this.Host.CurrentContext);
            }
        }

        /// <summary>
        /// Sets the context information into the view.
        /// </summary>
        /// <param name="context">The context.</param>
        public void SetContextInformation(SearchDetailsContext context)
        {
            // The field is set before the load is queued so the finished load compares equal to
            // it; a later call replaces the field, and any older load still in flight is then
            // dropped by the reference check in FinishLoadingTasks.
            this.context = context;
            this.Process();
        }

        /// <summary>
        /// Processes the current context.
        /// </summary>
        private void Process()
        {
            // Stopping the timer keeps ticks from polling the old list while the new one is
            // loading; the single-argument FinishLoadingTasks turns it back on.
            this.uxUpdateTimer.Enabled = false;
            // Fetching tasks may be slow, so it runs on a pool thread to keep the UI responsive.
            // Each call queues its own load for the current context; a load whose context is no
            // longer current when it finishes is dropped.
            System.Threading.ThreadPool.QueueUserWorkItem(this.LoadTasks, this.context);
        }

        /// <summary>
        /// Loads tasks from the context.
        /// </summary>
        /// <param name="state">The context captured when the load was queued.</param>
        private void LoadTasks(object state)
        {
            // Stays null when the state is not a SearchDetailsContext, and FinishLoadingTasks then
            // leaves the grid empty.
            System.Collections.Generic.List<Obnevio.Workflow.Objects.Instances.Task> tasks = null;
            var loadContext = state as SearchDetailsContext;
            try
            {
                if (loadContext != null)
                {
                    // The context captured when the load was queued is used, so a later
                    // SetContextInformation call cannot change what is fetched. The copy into a new
                    // list means sorting never touches the collection returned by GetAllTasks.
                    tasks = new System.Collections.Generic.List<Obnevio.Workflow.Objects.Instances.Task>(loadContext.WorkflowInstance.GetAllTasks());
                    // The designer sets CustomSortColumn to null, so until the user picks a column
                    // the list keeps the order GetAllTasks returned.
                    if (this.uxActiveTasks.CustomSortColumn != null)
                    {
                        // Sorting here, on the pool thread and before the UI sees the list, keeps
                        // the UI thread free for large lists.
                        tasks.Sort(this.uxActiveTasks.CreateComparer<Obnevio.Workflow.Objects.Instances.Task>());
                    }
                }

                // Called even when no context was supplied, so a null list still reaches the UI
                // thread and clears the grid.
                this.FinishLoadingTasks(tasks, loadContext);
            }
            catch (Exception exception)
            {
                // An exception from fetching or sorting is reported through DiagnosticException;
                // nothing is installed, and the timer stays stopped until a later load succeeds.
                ExceptionHandler.DiagnosticException(exception);
            }
        }

        /// <summary>
        /// Finishes loading tasks on the main thread if the load's context is still current.
        /// </summary>
        /// <param name="tasks">The loading tasks.</param>
        /// <param name="loadContext">The context the tasks were loaded for.</param>
        private void FinishLoadingTasks(System.Collections.Generic.List<Obnevio.Workflow.Objects.Instances.Task> tasks, SearchDetailsContext loadContext)
        {
            // From the pool thread this re-enters itself on the UI thread through Invoke, which
            // blocks the pool thread until the UI-thread call returns.
            if (this.InvokeRequired && !this.Disposing && this.IsHandleCreated)
            {
                try
                {
                    // Any exception from the marshalled call, including one raised inside the
                    // UI-thread call itself, is swallowed so the pool thread ends quietly.
                    this.Invoke(new Action<System.Collections.Generic.List<Workflow.Objects.Instances.Task>, SearchDetailsContext>(this.FinishLoadingTasks), tasks, loadContext);
                }
                catch
                {
                }

                return;
            }

            // Reference comparison drops stale results; for example, if contexts A and then B are
            // set and A's load finishes after B was set, A's tasks are ignored and B's load fills
            // the grid.
            if (loadContext == this.context)
            {
                this.FinishLoadingTasks(tasks);
            }
        }

        /// <summary>
        /// Finishes loading tasks on the main thread.
        /// </summary>
        /// <param name="tasks">The loading tasks.</param>
        private void FinishLoadingTasks(System.Collections.Generic.List<Obnevio.Workflow.Objects.Instances.Task> tasks)
        {
            // The same marshalling guard as the overload above, so this overload also runs its
            // body on the UI thread.
            if (this.InvokeRequired && !this.Disposing && this.IsHandleCreated)
            {
                try
                {
                    this.Invoke(new Action<System.Collections.Generic.List<Workflow.Objects.Instances.Task>>(this.FinishLoadingTasks), tasks);
                }
                catch
                {
                }

                return;
            }

            // RowCount drops to zero before the list changes; otherwise the grid could raise
            // CellValueNeeded for row indexes beyond the end of a new, shorter list.
            this.uxActiveTasks.RowCount = 0;
            // Empties the list being replaced; if the new list is null, the grid stays empty with
            // no rows.
            this.tasks.Clear();
            if (tasks != null)
            {
                // The loaded list is adopted by reference; from here on it is read and refreshed
                // by the UI-thread handlers and the timer.
                this.tasks = tasks;

                // Work around a rendering bug in the grid
                this.uxActiveTasks.Enabled = false;

                // The grid will get a call to CellValueNeeded for each of the rows listed here
                this.uxActiveTasks.RowCount = this.tasks.Count;

                // Re-enabling after RowCount is set completes the grid rendering workaround noted
                // above.
                this.uxActiveTasks.Enabled = true;
                // Lays out the control again after the row count changes.
                this.PerformLayout();
            }

            // The timer restarts whether or not a list arrived; with an empty list its tick does
            // nothing.
            this.uxUpdateTimer.Enabled = true;
        }

        /// <summary>
        /// Gets sort value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="column">The column.</param>
        /// <returns>The sort value.</returns>
        private object GetSortValue(object value, DataGridViewColumn column)
        {
            // The cast relies on the comparer being built for Task in LoadTasks, so every value
            // passed here is a task.
            var task = (Workflow.Objects.Instances.Task)value;
            if (column == this.uxImageColumn)
            {
                // Status sorts by the enum name as a string, so the order is alphabetical; for
                // example, "Completed" sorts before "Executing".
                return task.Progress.Status.ToString();
            }
            else if (column == this.uxActivityColumn)
            {
                return task.TaskType;
            }
            else if (column == this.uxStartTimeColumn)
            {
                return task.StartTime;
            }
            else if (column == this.uxAttemptColumn)
            {
                // Uses the same plus-one value the Attempt column shows, so sorting matches what
                // the user sees.
                return task.RetryCount + 1;
            }
            else if (column == this.uxProgressColumn)
            {
                return task.Progress.Message;
            }

            // Any other column gives every task the same empty key, so they all compare equal.
            return string.Empty;
        }

        /// <summary>
        /// Handles cell value being needed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void HandleCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // The index is in range because RowCount was set to tasks.Count when the list was
            // installed.
            var task = this.tasks[e.RowIndex];

            if (e.ColumnIndex == this.uxImageColumn.Index)
            {
                // The image is looked up by the status name used as the key in
                // InitializeImageList; a status with no entry gets no image.
                e.Value = this.uxImageList.Images[task.Progress.Status.ToString()];
            }
            else if (e.ColumnIndex == this.uxActivityColumn.Index)
            {
                // The activity's UI is resolved through the current context on every request, so
                // the icon follows whatever that context knows about the activity name.
                var activityUI = this.context.GetActivityUI(task.ActivityName);
                var activityProxy = activityUI != null ? activityUI.Activity : null;
                if (activityProxy != null)
                {
                    // Scale 1.0 draws the activity's own image at normal size.
                    e.Value = ActivityUIFactory.GetActivityImage(activityProxy, 1.0M, false);
                }
                else
                {
                    // Falls back to the generic 16x16 bitmap when the context has no UI or proxy
                    // for the activity.
                    e.Value = this.generalActivityIcon;
                }
            }
            else if (e.ColumnIndex == this.uxStartTimeColumn.Index)
            {
                e.Value = task.StartTime;
            }
            else if (e.ColumnIndex == this.uxAttemptColumn.Index)
            {
                // Shows RetryCount plus one as the attempt number; for example, a task retried
                // twice shows attempt 3.
                e.Value = task.RetryCount + 1;
            }
            else if (e.ColumnIndex == this.uxProgressColumn.Index)
            {
                var activityUI = this.context.GetActivityUI(task.ActivityName);
                var activityProxy = activityUI != null ? activityUI.Activity : null;
                // Both the task and its Progress are passed, because the retry branch also needs
                // NextTryUTC and StatusTimeUTC from the task.
                e.Value = this.GetTaskProgress(task, task.Progress, activityProxy);
            }
        }

        /// <summary>
        /// Handles getting a tool tip.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void HandleToolTipNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            // The bounds check covers header cells, which have a negative row index, and requests
            // that arrive while tasks holds fewer items than the grid shows.
            if (e.RowIndex >= 0 && e.RowIndex < this.tasks.Count)
            {
                var task = this.tasks[e.RowIndex];

                if (e.ColumnIndex == this.uxImageColumn.Index)
                {
                    // Shows the status's display name rather than its raw enum name.
                    e.ToolTipText = Obnevio.AttributeHelper.GetEnumDisplayName(task.Progress.Status);
                }
                else if (e.ColumnIndex == this.uxActivityColumn.Index)
                {
                    // Resolves the activity the same way as the activity cell, so the tooltip
                    // matches its icon.
                    var activityUI = this.context.GetActivityUI(task.ActivityName);
                    var activityProxy = activityUI != null ? activityUI.Activity : null;
                    if (activityProxy != null)
                    {
                        e.ToolTipText = activityProxy.DisplayName;
                    }
                    else
                    {
                        // Without a proxy the raw activity name is the only label available.
                        e.ToolTipText = task.ActivityName;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the task progress.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="progress">The task progress.</param>
        /// <param name="proxy">The activity proxy.</param>
        /// <returns>The progress information.</returns>
        private DataGridViewProgressInformation GetTaskProgress(Obnevio.Workflow.Objects.Instances.Task task, Obnevio.Workflow.Objects.Instances.TaskProgress progress, IActivityProxyEx proxy)
        {
            // Builds the progress bar value (0 to 100) and the status text for the Status column,
            // choosing the branch by progress status.
            var result = new DataGridViewProgressInformation();
            var message = progress.Message;
            // An executing task shows the progress and message it reported itself.
            if (progress.Status == TaskStatus.Executing)
            {
                result.Progress = progress.Progress;
                result.Status = progress.Message;
                if (string.IsNullOrEmpty(result.Status))
                {
                    // If the developer did not supply a status message, we want to generate our end user friendly message ourselves
                    if (proxy != null)
                    {
                        // With a proxy the generated message names the activity by its display
                        // name; without one, generic text is used.
                        result.Status = string.Format(Resources.TaskStatus_ExecutingSpecific, proxy.DisplayName);
                    }
                    else
                    {
                        result.Status = Resources.TaskStatus_Executing;
                    }
                }
            }
            else if (progress.Status == TaskStatus.Queued || progress.Status == TaskStatus.Qualifying)
            {
                // Queued and Qualifying share an empty bar and the queued text.
                result.Progress = 0f;
                result.Status = Resources.TaskStatus_Queued;
            }
            else if (progress.Status == TaskStatus.Retrying)
            {
                result.Progress = 0f;
                // Without a next-try time there is nothing to count down to, so the task is shown
                // as queued.
                if (task.NextTryUTC != null)
                {
                    // Time left until the next try is measured against the current UTC time on
                    // each call.
                    var retryTimeLeft = Workflow.CommonWorkflowSR.Convert.ConvertTimeSpanToLongString(task.NextTryUTC.Value - DateTime.UtcNow, 2, false);
                    var basicRetryMessage = string.Format(Resources.TaskStatus_BasicRetry, retryTimeLeft);
                    if (!string.IsNullOrEmpty(progress.Message))
                    {
                        // Any reported message goes first, then a line break, then the retry
                        // countdown line.
                        result.Status = string.Format("{0} {1}{2}", progress.Message, Environment.NewLine, basicRetryMessage);
                    }
                    else
                    {
                        result.Status = basicRetryMessage;
                    }

                    // Compute the amount of time left for us to do our progress bar
                    var total = task.NextTryUTC.Value - task.StatusTimeUTC;
                    var left = task.NextTryUTC.Value - DateTime.UtcNow;
                    // The bar fills as the retry time approaches; for example, with 10 minutes
                    // between StatusTimeUTC and NextTryUTC and 6 minutes left, (10 - 6) / 10 * 100
                    // = 40.
                    result.Progress = ((float)(total.Ticks - left.Ticks) / total.Ticks) * 100;
                }
                else
                {
                    result.Status = Resources.TaskStatus_Queued;
                }
            }
            else if (progress.Status == TaskStatus.Failed)
            {
                // A failed task shows an empty bar and its message as-is.
                result.Progress = 0f;
                result.Status = progress.Message;
            }
            else
            {
                // Every remaining status, such as Starting, Executed, Completed and Aborted, shows
                // a full bar.
                result.Progress = 100f;
                if (string.IsNullOrEmpty(progress.Message) ||
                    progress.Status == TaskStatus.Aborted ||
                    progress.Status == TaskStatus.Completed)
                {
                    // Completed and Aborted always show the completed text, and other statuses in
                    // this branch show it only when they have no message.
                    result.Status = Resources.TaskStatus_Completed;
                }
                else
                {
                    result.Status = progress.Message;
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the task's image.
        /// </summary>
        /// <param name="progress">The progress.</param>
        /// <param name="imageCell">The image cell.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "It's a fairly compartmentalized algorithm")]
        private void SetTaskImage(TaskProgress progress, DataGridViewImageCell imageCell)
        {
            // Sets an image cell's value and tooltip from a status, using the same key lookup as
            // HandleCellValueNeeded and the same display name as the tooltip handler.
            imageCell.ValueIsIcon = false;
            imageCell.ToolTipText = Obnevio.AttributeHelper.GetEnumDisplayName(progress.Status);
            imageCell.Value = this.uxImageList.Images[progress.Status.ToString()];
        }

        /// <summary>
        /// Sets the activity's image.
        /// </summary>
        /// <param name="actualName">The actual name.</param>
        /// <param name="proxy">The proxy.</param>
        /// <param name="activityCell">The activity cell.</param>
        private void SetActivityProxyImage(string actualName, IActivityProxyEx proxy, DataGridViewImageCell activityCell)
        {
            // With a proxy the activity's own image and display name are used.
            if (proxy != null)
            {
                activityCell.ValueIsIcon = false;
                activityCell.Value = ActivityUIFactory.GetActivityImage(proxy, 1.0M, false);
                activityCell.ToolTipText = proxy.DisplayName;
            }
            else
            {
                // Without a proxy the generic bitmap is shown and the raw activity name becomes
                // the tooltip.
                activityCell.ValueIsIcon = true;
                activityCell.ToolTipText = actualName;
                activityCell.Value = this.generalActivityIcon;
            }
        }

        /// <summary>
        /// Handles getting data error.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void HandleDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Eat out errors like: "Cannot cast the actual value type System.String to the value type System.Windows.Forms.Image since the formatting also fails." cause when this grid comes up
            // and the vertical scroll bar is hidden, it does some kind of thing
        }

        /// <summary>
        /// Handles the update timer ticked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a tough loop")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", MessageId = "System.Exception", Justification = "Lack of the checks causes an exception that would crash the product.")]
        private void HandleUpdateTimerTicked(object sender, EventArgs e)
        {
            try
            {
                // The timer is stopped for the pass and re-enabled at its end, so the next
                // interval starts counting only after this pass has finished.
                this.uxUpdateTimer.Enabled = false;

                // Records whether any row was polled, so the grid is repainted only when something
                // may have changed.
                bool refreshPerformed = false;
                // Walks the list installed by the last load, in grid row order, so rowIndex is
                // also the grid row.
                for (int rowIndex = 0; rowIndex < this.tasks.Count; rowIndex++)
                {
                    var task = this.tasks[rowIndex];
                    // The status is taken before the refresh so a change can be detected
                    // afterwards.
                    var oldProgress = task.Progress;
                    var oldProgressStatus = oldProgress.Status;
                    var oldRetryCount = task.RetryCount;

                    // Completed and Aborted tasks are skipped, and every other status is polled on
                    // each tick.
                    var needsUpdate = oldProgress.Status != TaskStatus.Completed && oldProgress.Status != TaskStatus.Aborted;
                    if (needsUpdate)
                    {
                        // We are assuming that if a task is done, the counter won't update
                        // That defeats the purpose of our update-this-status-display timer.
                        refreshPerformed = true;
                        // Re-reads this task's progress in place, and the grid reads the new
                        // values when the row is repainted.
                        oldProgress.Refresh();
                        needsUpdate = oldProgress.Status != TaskStatus.Completed && oldProgress.Status != TaskStatus.Aborted;
                        // A status change triggers a full task refresh, so fields such as
                        // RetryCount and NextTryUTC shown by other columns catch up as well.
                        if (oldProgressStatus != oldProgress.Status)
                        {
                            task.Refresh();
                        }

                        // We know that something changed, so invalidate the row
                        this.uxActiveTasks.InvalidateRow(rowIndex);
                    }
                }

                if (refreshPerformed)
                {
                    // A full repaint follows the per-row invalidations whenever at least one row
                    // was polled.
                    this.uxActiveTasks.Invalidate();
                }
            }
            catch
            {
                // The refresh can fail if something changed, but the code to detect the change is pretty complicated.
                // We don't need to fret because it'll get it on the next go round.
            }

            try
            {
                // Re-enabling sits in its own try block so the timer restarts even after the
                // polling pass has thrown.
                this.uxUpdateTimer.Enabled = true;
            }
            catch
            {
                // If it fails, just move on, it'll get it next time
            }
        }

        /// <summary>
        /// Initializes the image list.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a huge switch statement.")]
        private void InitializeImageList()
        {
            // Adds one image per status that has an icon, keyed by status.ToString(), the key that
            // HandleCellValueNeeded and SetTaskImage look up.
            foreach (TaskStatus status in Enum.GetValues(typeof(TaskStatus)))
            {
                Image image = null;
                switch (status)
                {
                    case TaskStatus.Starting: image = Resources.TaskStatus_StartingIcon; break;
                    case TaskStatus.Queued: image = Resources.TaskStatus_QueueIcon; break;
                    case TaskStatus.Executing: image = Resources.TaskStatus_ExecutingIcon; break;
                    case TaskStatus.Executed: image = Resources.TaskStatus_ExecutedIcon; break;
                    case TaskStatus.Retrying: image = Resources.TaskStatus_RetryingIcon; break;
                    case TaskStatus.Failed: image = Resources.TaskStatus_TerminationAlertIcon; break;
                    case TaskStatus.Completed: image = Resources.TaskStatus_FinishedIcon; break;
                    case TaskStatus.Qualifying: image = Resources.TaskStatus_WaitingForAnotherTaskIcon; break;
                    // Aborted reuses the finished icon, so it looks the same as Completed in the
                    // grid.
                    case TaskStatus.Aborted: image = Resources.TaskStatus_FinishedIcon; break;
                }

                // A status left out of the switch gets no entry, and its lookups return no image.
                if (image != null)
                {
                    this.uxImageList.Images.Add(status.ToString(), image);
                }
            }

            // The icon is loaded at 16x16 to match the image list size; its bitmap copy is kept,
            // and that copy is disposed in Dispose.
            using (Icon activityIcon = new Icon(Resources.GenericActivityIcon, 16, 16))
            {
                this.generalActivityIcon = activityIcon.ToBitmap();
            }
        }

        /// <summary>
        /// Handles the context menu opening.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void HandleContextMenuOpening(object sender, CancelEventArgs e)
        {
            this.RefreshCommands();
        }

        /// <summary>
        /// Refreshes the commands.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Not that complex.")]
        private void RefreshCommands()
        {
            // Reads the selection through SelectedTask, which returns null when no row is
            // selected.
            var selectedTask = this.SelectedTask;

            // Retry is offered only for tasks that are retrying or have failed.
            this.uxRetryTask.Enabled = selectedTask != null &&
                (selectedTask.Status == TaskStatus.Retrying ||
                selectedTask.Status == TaskStatus.Failed);

            // Terminate and Complete are offered for any status except Completed, Aborted
            // included; these checks read the task's Status, not the Progress.Status the timer
            // refreshes.
            this.uxTerminate.Enabled =
                selectedTask != null &&
                selectedTask.Status != TaskStatus.Completed;

            this.uxCompleteWorkflow.Enabled =
                selectedTask != null &&
                selectedTask.Status != TaskStatus.Completed;
        }

        /// <summary>
        /// Handles the terminate clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void HandleTerminateClicked(object sender, EventArgs e)
        {
            try
            {
                // Does nothing unless a row is selected and a list is loaded.
                if (this.uxActiveTasks.SelectedRows.Count > 0 && this.tasks != null && this.tasks.Count > 0)
                {
                    CommandTracker.RecordCommand("InstanceDetails.TaskGrid.TerminateWorkflow", "ContextMenu");
                    // The selected row's index maps directly into tasks.
                    var theTask = this.tasks[this.uxActiveTasks.SelectedRows[0].Index];
                    // The dialog works through the task's own connection and is disposed once it
                    // closes.
                    using (var performWorkflowInstanceActionDialog = new PerformWorkflowInstanceActionDialog(theTask.Connection))
                    {
                        // TerminateWorkflows set to true makes this the terminate action; the
                        // complete handler uses the same dialog with false.
                        performWorkflowInstanceActionDialog.TerminateWorkflows = true;
                        // Only the selected task's workflow instance is passed to the dialog.
                        performWorkflowInstanceActionDialog.SetWorkflows(new WorkflowInstance[] { theTask.Instance });
                        performWorkflowInstanceActionDialog.ShowDialog(this);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from inside the dialog, is shown to the user instead
                // of escaping the click handler.
                ShortErrorDialog.ShowDialog(ex);
            }
        }

        /// <summary>
        /// Handles the complete workflow clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void HandleCompleteWorkflowClicked(object sender, EventArgs e)
        {
            try
            {
                if (this.uxActiveTasks.SelectedRows.Count > 0 && this.tasks != null && this.tasks.Count > 0)
                {
                    CommandTracker.RecordCommand("InstanceDetails.TaskGrid.CompleteWorkflow", "ContextMenu");
                    var theTask = this.tasks[this.uxActiveTasks.SelectedRows[0].Index];
                    using (var performWorkflowInstanceActionDialog = new PerformWorkflowInstanceActionDialog(theTask.Connection))
                    {
                        // The same dialog as terminate, with TerminateWorkflows set to false.
                        performWorkflowInstanceActionDialog.TerminateWorkflows = false;
                        performWorkflowInstanceActionDialog.SetWorkflows(new WorkflowInstance[] { theTask.Instance });
                        performWorkflowInstanceActionDialog.ShowDialog(this);
                    }
                }
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex);
            }
        }

        /// <summary>
        /// Attempts to retry the task.
        /// </summary>
        /// <param name="contextMenu">if set to <c>true</c> called from context menu.</param>
        public void AttemptRetry(bool contextMenu)
        {
            try
            {
                // The command is recorded before the selection is checked, so it is counted even
                // when no row is selected; the argument records whether the context menu or a link
                // started it.
                CommandTracker.RecordCommand("InstanceDetails.TaskGrid.RetryTask", contextMenu ? "ContextMenu" : "Link");
                if (this.uxActiveTasks.SelectedRows.Count > 0)
                {
                    var task = this.tasks[this.uxActiveTasks.SelectedRows[0].Index];
                    // The retry is requested on the task itself; the grid picks up the new status
                    // on a later timer tick.
                    task.RetryTask();
                }
            }
            catch (Exception ex)
            {
                // Errors from the retry request are shown in a short error dialog.
                ShortErrorDialog.ShowDialog(ex);
            }
        }

        /// <summary>
        /// Handles retry task clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void HandleRetryTaskClicked(object sender, EventArgs e)
        {
            // True marks the request as coming from the context menu.
            this.AttemptRetry(true);
        }

        /// <summary>
        /// Handles the selection changed on the grid.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void uxActiveTasks_SelectionChanged(object sender, EventArgs e)
        {
            // Commands are refreshed before subscribers are told, so a handler that reads
            // IsRetryEnabled sees the new selection's state.
            this.RefreshCommands();
            var handler = this.AfterTaskGridSelectionChanged;
            if (handler != null)
            {
                // Passes the grid as the sender, not this control.
                handler(sender, e);
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="TaskGridControl"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "generalActivityIcon", Justification = "The 'Dispose' function takes care of disposing 'generalActivityIcon'.")]
        protected override void Dispose(bool disposing)
        {
            // The components container owns the timer, the image list and the context menu created
            // in InitializeComponent.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            // The generic bitmap is disposed whatever the value of disposing, and the field is
            // cleared so a second Dispose call skips it.
            if (this.generalActivityIcon != null)
            {
                this.generalActivityIcon.Dispose();
                this.generalActivityIcon = null;
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "components", Justification = "The 'Dispose' function takes care of disposing 'components'.")]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.uxActiveTasks = new Obnevio.UI.DataGridViewEx();
            this.uxImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.uxActivityColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.uxStartTimeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxAttemptColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxProgressColumn = new Obnevio.UI.DataGridViewBackgroundProgressColumn();
            this.uxTaskItemContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.uxRetryTask = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.uxCompleteWorkflow = new System.Windows.Forms.ToolStripMenuItem();
            this.uxTerminate = new System.Windows.Forms.ToolStripMenuItem();
            this.uxUpdateTimer = new System.Windows.Forms.Timer(this.components);
            this.uxImageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.uxActiveTasks)).BeginInit();
            this.uxTaskItemContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxActiveTasks
            // 
            this.uxActiveTasks.AllowUserToAddRows = false;
            this.uxActiveTasks.AllowUserToDeleteRows = false;
            this.uxActiveTasks.AllowUserToResizeColumns = false;
            this.uxActiveTasks.BackgroundColor = System.Drawing.SystemColors.Window;
            this.uxActiveTasks.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxActiveTasks.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.uxImageColumn,
            this.uxActivityColumn,
            this.uxStartTimeColumn,
            this.uxAttemptColumn,
            this.uxProgressColumn});
            this.uxActiveTasks.ContextMenuStrip = this.uxTaskItemContextMenuStrip;
            this.uxActiveTasks.CustomSecondarySortColumn = null;
            this.uxActiveTasks.CustomSecondarySortDescending = true;
            this.uxActiveTasks.CustomSortColumn = null;
            this.uxActiveTasks.CustomSortDescending = true;
            this.uxActiveTasks.DefaultCustomSortOrder = System.Windows.Forms.SortOrder.Descending;
            this.uxActiveTasks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uxActiveTasks.Location = new System.Drawing.Point(0, 0);
            this.uxActiveTasks.MultiSelect = false;
            this.uxActiveTasks.Name = "uxActiveTasks";
            this.uxActiveTasks.ReadOnly = true;
            this.uxActiveTasks.RowHeadersVisible = false;
            this.uxActiveTasks.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.uxActiveTasks.Size = new System.Drawing.Size(768, 306);
            this.uxActiveTasks.TabIndex = 4;
            this.uxActiveTasks.VirtualMode = true;
            this.uxActiveTasks.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.HandleToolTipNeeded);
            this.uxActiveTasks.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.HandleCellValueNeeded);
            this.uxActiveTasks.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.HandleDataError);
            this.uxActiveTasks.SelectionChanged += new System.EventHandler(this.uxActiveTasks_SelectionChanged);
            // 
            // uxImageColumn
            // 
            this.uxImageColumn.HeaderText = " ";
            this.uxImageColumn.Name = "uxImageColumn";
            this.uxImageColumn.ReadOnly = true;
            this.uxImageColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.uxImageColumn.Width = 38;
            // 
            // uxActivityColumn
            // 
            this.uxActivityColumn.HeaderText = " ";
            this.uxActivityColumn.Name = "uxActivityColumn";
            this.uxActivityColumn.ReadOnly = true;
            this.uxActivityColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.uxActivityColumn.Width = 38;
            // 
            // uxStartTimeColumn
            // 
            this.uxStartTimeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.uxStartTimeColumn.HeaderText = "Start Time";
            this.uxStartTimeColumn.Name = "uxStartTimeColumn";
            this.uxStartTimeColumn.ReadOnly = true;
            this.uxStartTimeColumn.Width = 80;
            // 
            // uxAttemptColumn
            // 
            this.uxAttemptColumn.HeaderText = "Attempt";
            this.uxAttemptColumn.Name = "uxAttemptColumn";
            this.uxAttemptColumn.ReadOnly = true;
            this.uxAttemptColumn.Width = 50;
            // 
            // uxProgressColumn
            // 
            this.uxProgressColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.uxProgressColumn.HeaderText = "Status";
            this.uxProgressColumn.Name = "uxProgressColumn";
            this.uxProgressColumn.ReadOnly = true;
            this.uxProgressColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // uxTaskItemContextMenuStrip
            // 
            this.uxTaskItemContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxRetryTask,
            this.toolStripSeparator1,
            this.uxCompleteWorkflow,
            this.uxTerminate});
            this.uxTaskItemContextMenuStrip.Name = "uxTaskItemContextMenuStrip";
            this.uxTaskItemContextMenuStrip.Size = new System.Drawing.Size(183, 76);
            this.uxTaskItemContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.HandleContextMenuOpening);
            // 
            // uxRetryTask
            // 
            this.uxRetryTask.Name = "uxRetryTask";
            this.uxRetryTask.Size = new System.Drawing.Size(182, 22);
            this.uxRetryTask.Text = "&Retry";
            this.uxRetryTask.Click += new System.EventHandler(this.HandleRetryTaskClicked);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(179, 6);
            // 
            // uxCompleteWorkflow
            // 
            this.uxCompleteWorkflow.Name = "uxCompleteWorkflow";
            this.uxCompleteWorkflow.Size = new System.Drawing.Size(182, 22);
            this.uxCompleteWorkflow.Text = "&Complete Workflow";
            this.uxCompleteWorkflow.Click += new System.EventHandler(this.HandleCompleteWorkflowClicked);
            // 
            // uxTerminate
            // 
            this.uxTerminate.Name = "uxTerminate";
            this.uxTerminate.Size = new System.Drawing.Size(182, 22);
            this.uxTerminate.Text = "&Terminate Workflow";
            this.uxTerminate.Click += new System.EventHandler(this.HandleTerminateClicked);
            // 
            // uxUpdateTimer
            // 
            this.uxUpdateTimer.Interval = 1000;
            this.uxUpdateTimer.Tick += new System.EventHandler(this.HandleUpdateTimerTicked);
            // 
            // uxImageList
            // 
            this.uxImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.uxImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.uxImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // TaskGridControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxActiveTasks);
            this.Name = "TaskGridControl";
            this.Size = new System.Drawing.Size(768, 306);
            ((System.ComponentModel.ISupportInitialize)(this.uxActiveTasks)).EndInit();
            this.uxTaskItemContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// A virtual-mode grid: rows hold no values, and every cell is filled by
        /// HandleCellValueNeeded from tasks.
        /// </summary>
        private Obnevio.UI.DataGridViewEx uxActiveTasks;
        /// <summary>
        /// Ticks every 1000 ms; Process, FinishLoadingTasks and the tick handler switch it on and
        /// off.
        /// </summary>
        private System.Windows.Forms.Timer uxUpdateTimer;
        /// <summary>
        /// Keys are TaskStatus names, filled by InitializeImageList.
        /// </summary>
        private System.Windows.Forms.ImageList uxImageList;
        private System.Windows.Forms.ContextMenuStrip uxTaskItemContextMenuStrip;
        /// <summary>
        /// Its Enabled state is set by RefreshCommands and reported by IsRetryEnabled.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem uxRetryTask;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem uxCompleteWorkflow;
        private System.Windows.Forms.ToolStripMenuItem uxTerminate;
        private System.Windows.Forms.DataGridViewImageColumn uxImageColumn;
        private System.Windows.Forms.DataGridViewImageColumn uxActivityColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxStartTimeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxAttemptColumn;
        /// <summary>
        /// Receives DataGridViewProgressInformation values built by GetTaskProgress.
        /// </summary>
        private Obnevio.UI.DataGridViewBackgroundProgressColumn uxProgressColumn;
    }
}
