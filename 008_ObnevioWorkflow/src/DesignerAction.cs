using System;

using Obnevio.Workflow.UI;

namespace Obnevio.Workflow
{
    /// <summary>Represents a command to be executed by the Designer.</summary>
    public abstract class DesignerAction
    {
        /// <summary>Invokes an action synchronously. Executed on the UI Thread.</summary>
        protected internal abstract DesignerNotification Execute();

        /// <summary>Creates a new instance of the action.</summary>
        public DesignerAction()
        {
            // Each instance gets its own id on construction; CorrelationId is left empty until a
            // caller sets it.
            this.CommandId = Guid.NewGuid();
            // Errors show the exception dialog by default; subclasses that want the quieter
            // project error message clear this in their constructor.
            this.ShowExceptions = true;
        }

        /// <summary>Gets or sets a callback to be run when the command has finished.</summary>
        public System.Action<DesignerAction, DesignerNotification> FinishedCallback { get; set; }

        /// <summary>Gets the unique Id associated with this action.</summary>
        public Guid CommandId { get; protected set; }

        /// <summary>Gets or sets a Id used to correlate this instance to another, similiar action.</summary>
        public Guid CorrelationId { get; set; }

        /// <summary>Gets a value associated with this instance.</summary>
        public object State { get; set; }


        /// <summary>Controls whether calling ReportError will show an exception dialog.</summary>
        public bool ShowExceptions { get; set; }

        /// <summary>Internal use only.</summary>
        protected internal bool IsExecutedOnBackground { get; set; }


        /// <summary>Exposes a method to report an error. By default, this will show a porup, but it can be overriden to report errors differently.</summary>
        public virtual void ReportError(Exception ex)
        {
            // Both branches report the error, so ShowExceptions only chooses how it is shown,
            // never whether.
            if (this.ShowExceptions)
            {
                DUIManagerBase.Instance.ShowException(ex);
            }
            else
            {
                Obnevio.Project.BaseProject.ShowErrorMessage(ex, true);
            }
        }


        /// <summary>Invokes the DesignerAction synchronously, using the Default NotificationProcessor.</summary>
        public virtual DesignerNotification Invoke()
        {
            return DUIManagerBase.Instance.Processor.ExecuteCommand(this);
        }


        /// <summary>Invokes the DesignerAction synchronously using the specified processor.</summary>
        public virtual DesignerNotification Invoke(IDesignerNotificationProcessor processor)
        {
            // The call still goes through the default manager's processor, which receives the
            // given processor as an argument rather than being replaced by it.
            return DUIManagerBase.Instance.Processor.ExecuteCommand(this, processor);
        }


        /// <summary>Starts to process the designer action, with no callback.</summary>
        public void BeginInvoke()
        {
            this.BeginInvoke(null, false);
        }
        /// <summary>Starts to process the designer action, with no callback, but runs the task on a seperate thread if specified to do so.</summary>
        public void BeginInvoke(bool runOnBackground)
        {
            this.BeginInvoke(null, runOnBackground);
        }

        /// <summary>Starts to process the designer action.</summary>
        /// <param name="callback">Gets called once the action is done. The thread the callback will be raised on is unspecified.</param>
        /// <param name="runOnBackground">Determines whether or not Execute() is run on the UI thread.</param>
        public virtual void BeginInvoke(System.Action<DesignerAction, DesignerNotification> callback, bool runOnBackground)
        {
            // A null callback leaves any FinishedCallback set earlier in place instead of clearing
            // it.
            if (callback != null)
            {
                this.FinishedCallback = callback;
            }

            // Processing is handed to the manager; whether Execute runs on the UI thread depends
            // on runOnBackground.
            DUIManagerBase.ProcessAction(this, runOnBackground);
        }
    }
}
