using System;
using Obnevio.Workflow.Notifications;

namespace Obnevio.Workflow.Actions
{
    /// <summary>
    /// Action used to update the workflow list.
    /// </summary>
    public class UpdateWorkflowListingAction : DesignerAction
    {
        /// <summary>
        /// Creates a new instance of the <see cref="UpdateWorkflowListingAction"/> class.
        /// </summary>
        public UpdateWorkflowListingAction()
        {
            // Errors are sent through ReportError in Execute rather than shown as exception
            // dialogs, so a failed refresh does not interrupt the designer.
            ShowExceptions = false;
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <returns>A <see cref="DesignerNotification"/> object.</returns>
        protected internal override DesignerNotification Execute()
        {
            try
            {
                // A fresh default connection is created and disposed for each refresh, so no
                // connection is held between calls.
                using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
                {
                    return new UpdateWorkflowListingNotification(connection.Database.GetAllPublishedWorkflows());
                }
            }
            catch (Exception e)
            {
                // Only the error report happens here; control falls through to the empty
                // notification so the current listing stays as it is.
                this.ReportError(e);
            }

            // some error message was displayed, don't change anything
            return DesignerNotification.Empty;
        }
    }
}
