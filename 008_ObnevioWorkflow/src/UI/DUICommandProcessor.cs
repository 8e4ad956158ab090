using System;
using Obnevio.Project;
using Obnevio.Workflow;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Used for queueing and handling the background processing of design
    /// actions.
    /// </summary>
    public sealed class DUICommandProcessor
    {
        #region Member variables
        /// <summary>
        /// The worker runs one command at a time; further background commands wait in
        /// backgroundCommands until the worker reports completion.
        /// </summary>
        private BackgroundWorker worker = new BackgroundWorker();
        private Queue<DesignerAction> pendingCommands = new Queue<DesignerAction>();
        private Queue<DesignerAction> backgroundCommands = new Queue<DesignerAction>();
        /// <summary>
        /// Keeps a nested Idle event, raised while a command is running, from starting a second
        /// queued command before the first one returns.
        /// </summary>
        private bool alreadyExecutingCommandOnIdle = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DUICommandProcessor"/> class.
        /// </summary>
        public DUICommandProcessor()
        {
            this.worker.DoWork += new DoWorkEventHandler(HandleBackgroundWorkerExecuted);
            this.worker.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(HandleBackgroundWorkerCompleted);
            // The handler subscribes to a static event and is never removed, so the static event
            // keeps this processor reachable for the lifetime of the application.
            Application.Idle += new System.EventHandler(HandleApplicationIdle);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Enqueues the specified command so it is executed at the next Application.Idle event.
        /// </summary>
        /// <param name="command">The command to queue.</param>
        public System.Guid QueueCommand(DesignerAction command)
        {
            // A null command is not queued and yields Guid.Empty, so callers can tell that nothing
            // was scheduled.
            if (command != null)
            {
                pendingCommands.Enqueue(command);
                return command.CommandId;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Enqueues the specified command so it is executed on a background thread.
        /// </summary>
        /// <param name="command">The command to queue.</param>
        public System.Guid QueueBackgroundCommand(DesignerAction command)
        {
            if (command != null)
            {
                backgroundCommands.Enqueue(command);
                // If the worker is busy, the command stays queued and
                // HandleBackgroundWorkerCompleted starts it after the current one, so background
                // commands run in the order they were queued.
                if (!worker.IsBusy)
                {
                    worker.RunWorkerAsync(this.backgroundCommands.Dequeue());
                }
                return command.CommandId;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Executes the specified command immediately.
        /// </summary>
        /// <param name="command">The command to execute</param>
        internal DesignerNotification ExecuteCommand(DesignerAction command)
        {
            return this.ExecuteCommand(command, null);
        }

        /// <summary>
        /// Executes the specified command immediately.
        /// </summary>
        /// <param name="command">The command to execute</param>
        internal DesignerNotification ExecuteCommand(DesignerAction command, IDesignerNotificationProcessor owner)
        {
            DesignerNotification notification = null;

            try
            {
                notification = command.Execute();
                if (notification == null)
                {
                    // Replacing a null result with DesignerNotification.Empty lets the code below
                    // set Owner, ActionId and CorrelationId without a null check.
                    notification = DesignerNotification.Empty;
                }
            }
            catch (System.Exception e)
            {
                // A failing command still produces a notification and still runs its callback, so
                // the caller is always answered.
                notification = DesignerNotification.Empty;
                BaseProject.ShowErrorMessage(e, true);
            }

            notification.Owner = owner;
            notification.ActionId = command.CommandId;

            //copying CorrelationId of DesignerActon to Correlation id of DesignerNotification,so that,it can be used to identify which DesignerAction obatined the DesignerNotification in the returned results of GetResult() methods.
            notification.CorrelationId = command.CorrelationId;

            if (command.FinishedCallback != null)
            {
                // Errors thrown by the callback are reported but not rethrown, so notifying the
                // processors below still happens.
                try
                {
                    command.FinishedCallback(command, notification);
                }
                catch (System.Exception e)
                {
                    BaseProject.ShowErrorMessage(e, true);
                }
            }

            // On the worker thread, the notification is marshalled to the form's thread with
            // BeginInvoke, which does not wait, so the worker can finish and start the next
            // command.
            if (!command.IsExecutedOnBackground)
            {
                DUIManagerBase.Instance.NotifyCommandProcessors(notification);
            }
            else
            {
                DUIManagerBase.Instance.Form.BeginInvoke(new Action<DesignerNotification>(DUIManagerBase.Instance.NotifyCommandProcessors),
                                                    notification);
            }
            return notification;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Called back when the background thread performing commands is finished. Starts
        /// a new thread if there are more commands in the queue.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HandleBackgroundWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This completion handler is what keeps the background queue draining; without it,
            // only the first command queued while idle would ever run.
            if (this.backgroundCommands.Count > 0)
            {
                worker.RunWorkerAsync(this.backgroundCommands.Dequeue());
            }
        }

        /// <summary>
        /// Called back when the background worker is performing commands.  We execute
        /// the commands then allow the event notifications to happen in the UI thread.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HandleBackgroundWorkerExecuted(object sender, DoWorkEventArgs e)
        {
            // The worker's thread does not take the interface's culture, so it is set before the
            // command runs.
            BaseProject.SetThreadCulture();
            DesignerAction command = (DesignerAction)e.Argument;
            // This flag makes ExecuteCommand send its notification through the form instead of
            // calling the processors on the worker thread.
            command.IsExecutedOnBackground = true;
            ExecuteCommand(command);
        }

        /// <summary>
        /// Handles the application idle event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HandleApplicationIdle(object sender, System.EventArgs e)
        {
            // Each Idle event runs at most one pending command, so a long queue is spread over
            // several idle cycles.
            if (this.pendingCommands.Count > 0 && !this.alreadyExecutingCommandOnIdle)
            {
                this.alreadyExecutingCommandOnIdle = true;
                try
                {
                    DesignerAction action = this.pendingCommands.Dequeue();
                    this.ExecuteCommand(action);
                }
                finally
                {
                    // Clearing the flag in finally means an exception thrown from ExecuteCommand
                    // cannot block the queue for good.
                    this.alreadyExecutingCommandOnIdle = false;
                }
            }
        }
        #endregion
    }
}
