/*
 * Runs the modal delete dialog over a fresh default connection and turns whatever the dialog
 * reports as deleted into a notification. The notification holds templates or published workflows,
 * depending on the mode the dialog ends in. It is built from the dialog's DeletedWorkflows however
 * the dialog was closed, so nothing deleted yields a notification with an empty list. Exceptions
 * go to ReportError and an empty notification is returned.
 */
using System;
using System.Collections.Generic;

using Obnevio.Workflow.Notifications;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Actions
{
    /// <summary>Deletes a workflow through the DeleteWorkflowDialog.</summary>
    public class DeleteWorkflowsAction : DesignerAction
    {
        /// <summary>Creates a new instance.</summary>
        public DeleteWorkflowsAction()
        {
            this.DeleteTemplates = false;
        }

        /// <summary>Creates a new instance.</summary>
        public DeleteWorkflowsAction(bool deleteTemplates)
        {
            this.DeleteTemplates = deleteTemplates;
        }

        /// <summary>Gets or sets a value indicating whether this action will allow templates (rather than workflows) to be deleted.</summary>
        public bool DeleteTemplates { get; set; }

        /// <summary>Runs the Delete Workflow dialog.</summary>
        protected internal override DesignerNotification Execute()
        {
            try
            {
                using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
                using (DeleteWorkflowDialog dialog = new DeleteWorkflowDialog(connection))
                {
					// The mode is read back from the dialog after it closes, not from
					// DeleteTemplates, so the branch below follows the dialog's final state.
					dialog.DeletingTemplates = this.DeleteTemplates;
                    
					// The dialog result is not checked; deletions made inside the dialog are
					// reported either way.
					DUIManagerBase.Instance.ShowDialog(dialog);
                    if (dialog.DeletingTemplates)
                    {
                        List<TemplateWorkflow> deletedTemplates = new List<TemplateWorkflow>();
                        foreach (WorkflowObject template in dialog.DeletedWorkflows)
                        {                           
                            // In template mode every item is cast to TemplateWorkflow; an item of
                            // another type throws InvalidCastException, which the catch below
                            // reports.
                            TemplateWorkflow deletedTemplate = (TemplateWorkflow)template;
                            deletedTemplates.Add(deletedTemplate);
                        }
                        return new TemplatesDeletedNotification(deletedTemplates);  
                    }
                    else 
                    {
                        List<PublishedWorkflow> deletedWorkflows = new List<PublishedWorkflow>();
                        // The foreach loop casts each deleted item to PublishedWorkflow
                        // implicitly.
                        foreach (PublishedWorkflow workflow in dialog.DeletedWorkflows)
                        {
                            deletedWorkflows.Add( workflow);
                        }
                        return new WorkflowsDeletedNotification(deletedWorkflows);  
                    }                    
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }

            return DesignerNotification.Empty;
        }
    }
}
