using System;
using System.Collections.Generic;
using Objects = Obnevio.Workflow.Objects;

namespace Obnevio.Workflow.Notifications
{
    public sealed class UpdateWorkflowListingNotification : DesignerNotification
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateWorkflowListingNotification"/> class.
        /// </summary>
        public UpdateWorkflowListingNotification(IEnumerable<Objects.PublishedWorkflow> workflows)
        {
            // A null sequence is kept as null; only the error constructor guarantees a non-null
            // empty list.
            this.Workflows = workflows;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateWorkflowListingNotification"/> class.
        /// </summary>
        public UpdateWorkflowListingNotification(Exception error)
        {
            // An empty list lets the UI clear the listing without a null check while still reading
            // Error.
            this.Workflows = new List<Objects.PublishedWorkflow>();
            this.Error = error;
        }

        /// <summary>
        /// The updated workflows.
        /// </summary>
        public IEnumerable<Objects.PublishedWorkflow> Workflows
        {
            get;
            private set;
        }

        public override DesignerNotificationType Type
        {
            get { return DesignerNotificationType.UpdateWorkflowListing; }
        }
    }
}
