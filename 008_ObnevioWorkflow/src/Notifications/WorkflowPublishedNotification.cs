using System;

using Obnevio.Workflow.Objects;

namespace Obnevio.Workflow.Notifications
{
	/// <summary>
	/// Notifies workflow published.
	/// </summary>
	public sealed class WorkflowPublishedNotification : DesignerNotification
	{
		#region Constructor

		/// <summary>
		/// Creates an instance of the <see cref="WorkflowPublishedNotification"/> class.
		/// </summary>
		public WorkflowPublishedNotification()
		{
			// The parameterless form describes a publish that was cancelled.
			IsCancelled = true;
            CreatedNew = false;
		}

		/// <summary>
		/// Creates an instance of the <see cref="WorkflowPublishedNotification"/> class.
		/// </summary>
		public WorkflowPublishedNotification(PublishedWorkflow workflow, bool createdNew)
		{
			// A successful publish: IsCancelled is cleared and CreatedNew tells creation apart
			// from update.
			this.WorkflowObject = workflow;
            this.CreatedNew = createdNew;
            this.IsCancelled = false;
		}

		/// <summary>
		/// Creates an instance of the <see cref="WorkflowPublishedNotification"/> class.
		/// </summary>
		public WorkflowPublishedNotification(Exception error)
		{
			// Sets only Error; IsCancelled and CreatedNew stay at their default of false.
			this.Error = error;
		}

		#endregion

        #region Public Properties

        /// <summary>
        /// True if a new object was created. False if the current object was updated.
        /// </summary>
        public bool CreatedNew { get; set; }

		/// <summary>
		/// Gets whether the operation was cancelled. Only valid for operations that
		/// have a user making a choice.
		/// </summary>
		public bool IsCancelled { get; set; }

        /// <summary>
        /// Whether publish was triggered from local test run or published version test from the Configure DUIs dialog.
        /// </summary>
        public bool PublishedFromRunWorkflow { get; set; }
        #endregion

		/// <summary>
		/// Gets the type of the notification.
		/// </summary>
		public override DesignerNotificationType Type
		{
			get { return DesignerNotificationType.WorkflowPublished; }
		}

		/// <summary>
		/// Returns the Name of the rule
		/// </summary>
		public PublishedWorkflow WorkflowObject { get; set; }
	}
}
