/*
 * Opens published workflows in the designer canvas. Execute picks its source in a fixed order: a
 * supplied list, then an id with a version, an id alone, a name, and finally a choose dialog.
 * Everything except a supplied list is fetched over a fresh default connection. Each workflow's
 * XML is downloaded and opened as a UI document, marked as published, and stamped with canvas
 * metadata for its server, id, version and publish date. Fetch errors and open errors are shown
 * separately, and the action always returns an empty notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Notifications;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Actions
{
    public sealed class OpenWorkflowAction : DesignerAction
    {
        public OpenWorkflowAction()
        {
        }

        public OpenWorkflowAction(PublishedWorkflow workflow)
        {
            // Wraps the single workflow in a list so Execute sees a supplied list and does no
            // server lookup.
            Workflows = new List<PublishedWorkflow>(new PublishedWorkflow[] { workflow });
        }

        public OpenWorkflowAction(IEnumerable<PublishedWorkflow> workflows)
        {
            // The List constructor copies the sequence, so later changes to the caller's
            // collection don't affect what is opened.
            Workflows = new List<PublishedWorkflow>(workflows);
        }

        public OpenWorkflowAction(int workflowId, int workflowVersion)
        {
            WorkflowId = workflowId;
            WorkflowVersion = workflowVersion;
        }

        public OpenWorkflowAction(int workflowId)
        {
            WorkflowId = workflowId;
        }

        public OpenWorkflowAction(string workflowName)
        {
            WorkflowName = workflowName;
        }

        //The list of workflows to open, if they should be passed in blindly
        public IEnumerable<PublishedWorkflow> Workflows { get; set; }

        /// <summary>
        /// Zero means no specific version; only a positive value selects the version-specific path.
        /// </summary>
        private int WorkflowVersion { get; set; }

        /// <summary>
        /// Only a positive id counts as set; zero falls through to the name and then to the dialog.
        /// </summary>
        private int WorkflowId { get; set; }

        private string WorkflowName { get; set; }

        protected internal override DesignerNotification Execute()
        {
            IEnumerable<PublishedWorkflow> workflows = Workflows;

            // A supplied list, even an empty one, skips every server lookup below.
            if (workflows == null)
            {
                //Try to get the workflow from the server...
                try
                {
                    using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
                    {
                        if (WorkflowId > 0)
                        {
                            // A specific version is opened right here, so workflows stays null and
                            // the later OpenWorkflowsInCanvas call does nothing.
                            if (WorkflowVersion > 0)
                            {
                                PublishedWorkflow workflow = connection.Database.GetPublishedWorkflow(WorkflowId);
                                WorkflowVersion version = workflow.GetVersion(WorkflowVersion);
                                this.OpenWorkflowInCanvas(workflow, version);
                            }
                            else
                            {
                                workflows = new List<PublishedWorkflow>(new PublishedWorkflow[] { connection.Database.GetPublishedWorkflow(WorkflowId)});
                            }
                        }
                        else if (WorkflowName != null)
                        {
                            workflows = new List<PublishedWorkflow>(new PublishedWorkflow[] { connection.Database.GetPublishedWorkflow(WorkflowName, true) });
                        }
                        else
                        {
                            using (ChooseWorkflowDialog dialog = new ChooseWorkflowDialog(false, connection))
                            {
                                // If the dialog is cancelled, workflows stays null and nothing is
                                // opened.
                                if (DUIManagerBase.Instance.ShowDialog(dialog) == DialogResult.OK)
                                    workflows = dialog.SelectedWorkflows;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failed fetch is shown but does not end Execute; workflows is still null,
                    // so the open step below does nothing.
                    DUIManagerBase.Instance.ShowException(ex);
                }
            }

            try
            {
                // This is a separate try so opening errors are reported on their own; an exception
                // here stops the remaining workflows in the list.
                OpenWorkflowsInCanvas(workflows);
            }
            catch (Exception ex)
            {
                DUIManagerBase.Instance.ShowException(ex);
            }
            
            return DesignerNotification.Empty;
        }

        private void OpenWorkflowInCanvas(PublishedWorkflow workflow, WorkflowVersion version)
        {
            using (var sw = version.DownloadXml())
            using (StreamReader reader = new StreamReader(sw.InnerStream))
            {
                OpenDownloadedWorkflowFlags flags = OpenDownloadedWorkflowFlags.None;
                // A version other than the workflow's current one is opened with a new key, and
                // its title gets the version appended. For example, version 3 of a workflow now at
                // version 5 becomes "Name [3]".
                if (version.Version != workflow.Version)
                {
                    flags = OpenDownloadedWorkflowFlags.GenerateNewKey;
                }

                IWorkflowUIDocument uiDocument = DUIManagerBase.Instance.OpenDownloadedWorkflow(reader, flags);

                // A null document means the canvas did not open the workflow, so no metadata is
                // set.
                if (uiDocument != null)
                {
                    if (flags == OpenDownloadedWorkflowFlags.GenerateNewKey)
                    {
                        uiDocument.Title = string.Format("{0} [{1}]", uiDocument.Title, version.Version);
                    }

                    uiDocument.HasBeenPublished = true;
                    // Metadata is stamped only when the root activity supports it. The values come
                    // from the version object, so an older version records its own number and
                    // date.
                    ComponentModel.ISupportCanvasMetadata designerMetadata = uiDocument.Workflow.RootActivity as ComponentModel.ISupportCanvasMetadata;
                    if (designerMetadata != null)
                    {
                        designerMetadata.MetadataStore.SetMetadataItem(ComponentModel.CanvasMetadataItem.PublishedDate, version.LastUpdatedUTC);
                        designerMetadata.MetadataStore.SetMetadataItem(ComponentModel.CanvasMetadataItem.WorkflowId, version.WorkflowID);
                        designerMetadata.MetadataStore.SetMetadataItem(ComponentModel.CanvasMetadataItem.WorkflowVersion, version.Version);
                        designerMetadata.MetadataStore.SetMetadataItem(ComponentModel.CanvasMetadataItem.WorkflowServerURL, version.Connection.ServerName);
                        designerMetadata.MetadataStore.SetMetadataItem(ComponentModel.CanvasMetadataItem.WorkflowServerId, version.Connection.ServerId);
                        // Refreshes the summary so the description reflects the metadata just set.
                        uiDocument.Workflow.RootActivity.Description.RefreshSummary();
                    }
                }
            }
        }

        /// <summary>
        /// Static entry used outside Execute; it opens the workflow as downloaded, without the
        /// new-key flag.
        /// </summary>
        public static void OpenWorkflowInCanvas(PublishedWorkflow workflow)
        {
            OpenWorkflowsInCanvas(new[] { workflow });
        }

        /// <summary>
        /// A null sequence is accepted and ignored. Each workflow is opened with the default
        /// overload, so no new key is generated, unlike the version path.
        /// </summary>
        public static void OpenWorkflowsInCanvas(IEnumerable<PublishedWorkflow> workflows)
        {
            if (workflows != null)
            {
                foreach (var workflow in workflows)
                {
                    // The download and the reader are both disposed after each workflow, before
                    // the next one is fetched.
                    using (var downloadedStream = workflow.DownloadXml())
                    using (StreamReader reader = new StreamReader(downloadedStream.InnerStream))
                    {                        
                        IWorkflowUIDocument uiDocument = DUIManagerBase.Instance.OpenDownloadedWorkflow(reader);

                        if (uiDocument != null)
                        {
                            uiDocument.HasBeenPublished = true;

                            ComponentModel.ISupportCanvasMetadata designerMetadata = uiDocument.Workflow.RootActivity as ComponentModel.ISupportCanvasMetadata;
                            if (designerMetadata != null)
                            {
                                designerMetadata.MetadataStore.SetMetadataItem(ComponentModel.CanvasMetadataItem.PublishedDate, workflow.LastUpdatedUTC);
                                designerMetadata.MetadataStore.SetMetadataItem(ComponentModel.CanvasMetadataItem.WorkflowId, workflow.Id);
                                designerMetadata.MetadataStore.SetMetadataItem(ComponentModel.CanvasMetadataItem.WorkflowVersion, workflow.Version);
                                designerMetadata.MetadataStore.SetMetadataItem(ComponentModel.CanvasMetadataItem.WorkflowServerURL, workflow.Connection.ServerName);
                                designerMetadata.MetadataStore.SetMetadataItem(ComponentModel.CanvasMetadataItem.WorkflowServerId, workflow.Connection.ServerId);
                                uiDocument.Workflow.RootActivity.Description.RefreshSummary();
                            }
                        }
                    }
                }
            }
        }
    }
}
