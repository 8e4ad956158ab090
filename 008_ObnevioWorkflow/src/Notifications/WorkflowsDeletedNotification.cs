using System;
using System.Collections.Generic;

namespace Obnevio.Workflow.Notifications
{
    /// <summary>
    /// Notification that indicates workflows have been deleted.
    /// </summary>
    public sealed class WorkflowsDeletedNotification : DesignerNotification
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowsDeletedNotification"/> class.
        /// </summary>
        public WorkflowsDeletedNotification(Obnevio.Workflow.Objects.PublishedWorkflow workflow)
        {
            // A null workflow becomes a one-element list holding null.
            this.Workflows = new List<Objects.PublishedWorkflow>() { workflow };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowsDeletedNotification"/> class.
        /// </summary>
        public WorkflowsDeletedNotification(IEnumerable<Obnevio.Workflow.Objects.PublishedWorkflow> workflows)
        {
            // Stored as given: a null sequence stays null.
            this.Workflows = workflows;
        }

        /// <summary>
        /// The deleted workflows.
        /// </summary>
        public IEnumerable<Obnevio.Workflow.Objects.PublishedWorkflow> Workflows
        {
            get;
            private set;
        }

        public override DesignerNotificationType Type
        {
            get { return DesignerNotificationType.WorkflowsDeleted; }
        }
    }
}
