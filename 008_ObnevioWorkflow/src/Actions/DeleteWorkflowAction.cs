using System;
using System.Windows.Forms;

using Obnevio.UI;
using Obnevio.Workflow.Notifications;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Actions
{
	/// <summary>Deletes a specific workflow.</summary>
	public sealed class DeleteWorkflowAction : DesignerAction
	{
		/// <summary>Creates a new action that can delete a specific published workflow.</summary>
		public DeleteWorkflowAction(PublishedWorkflow workflow)
		{
			Workflow = workflow;
		}

		/// <summary>Creates a new action that can delete a specific published workflow.</summary>
		public DeleteWorkflowAction(int workflowId)
		{
			WorkflowId = workflowId;
		}

		/// <summary>Gets or sets a workflow ID.</summary>
		int WorkflowId { get; set; }

		/// <summary>Gets or sets an already fetched workflow.</summary>
		PublishedWorkflow Workflow { get; set; }

		/// <summary>Deletes the specified workflow after an optional confirmation.</summary>
		protected internal override DesignerNotification Execute()
		{
			try
			{
				// The connection stays open until after the confirmation dialog closes, because
				// the workflow may have been fetched through it.
				using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
				{
					PublishedWorkflow workflow = Workflow;
					// When built from an id, the workflow is looked up here; an id that is not
					// found returns Empty without any message.
					if (workflow == null)
						workflow = connection.Database.GetPublishedWorkflow(WorkflowId, false);

					if (workflow != null)
					{
						if(WFSettings.Current.ConfirmDelete )
						{
							string message = String.Format(Resources.DeleteWorkflowConfirmation, workflow.Name);
							using (MessagePromptDialog dialog = new MessagePromptDialog(message, MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button1, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2 ))
							{
								dialog.Text = "Obnevio Workflow Designer";
								dialog.AllowKeyboardCancel = true;
								DialogResult result = DUIManagerBase.Instance.ShowDialog(dialog);
								// Only Yes deletes. The "show again" choice is saved only on Yes,
								// so a No leaves the confirm setting unchanged.
								if( result == DialogResult.Yes )
								{
									WFSettings.Current.ConfirmDelete = dialog.ShowAgain;
								}
								else
									return DesignerNotification.Empty;
							}

						}
						workflow.Delete();
						return new WorkflowsDeletedNotification(workflow);
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are reported through ReportError and the action returns Empty, so the
				// caller gets no deleted notification.
				ReportError(ex);
			}

			return DesignerNotification.Empty;
		}
	}
}
