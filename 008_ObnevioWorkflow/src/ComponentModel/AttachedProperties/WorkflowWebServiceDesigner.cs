/*
 * Lets a designer manage the web service references attached to a workflow, keeping Id, Name,
 * ServiceURL, User and Type for each. AddItem and EditItem open the web service references dialog
 * over a WorkflowConnection. They use the caller's connection when given and otherwise open a
 * default one that they dispose afterwards. A WorkflowWebServiceOptions object in DesignerOptions
 * limits both the dialog and the visible items to its service types.
 * GetAllLinkedPropertiesFromServer reads every reference from the server settings, and
 * SynchronizeLocalItem then copies ServiceURL onto the matching local items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    public class WorkflowWebServiceDesigner : AttachedPropertyCollectionDesigner<WorkflowWebService>
    {
        public const string ActivityPropertyId = "WebServiceId";

        public WorkflowWebServiceDesigner()
        {
            // Add, edit, synchronize and reassign are enabled, but remove is not among these
            // flags.
            this.Flags = AttachedPropertyDesignerFlags.SupportsAdd | AttachedPropertyDesignerFlags.SupportsEdit | AttachedPropertyDesignerFlags.SupportsSynchronize | AttachedPropertyDesignerFlags.SupportsReassign;
        }

        public override string PropertyName
        {
            get { return "WorkflowWebServiceCollection"; }
        }

        public override AttachedPropertyType ActivityPropertyType
        {
            get { return AttachedPropertyType.WorkflowWebService; }
        }

        public override string ActivityPropertyName
        {
            get { return WorkflowWebServiceDesigner.ActivityPropertyId; }
        }

        public override IAttachedPropertyCollection CreateCollection()
        {
            return new WorkflowWebServiceCollection();
        }

        public override IEnumerable<IAttachedProperty> AddItem(PropertyDesignerOptions options)
        {
            try
            {
                // Only a connection created here is disposed in the finally block; one supplied by
                // the caller stays open.
                WorkflowConnection connection = options.WorkflowConnection;
                if (connection == null)
                {
                    connection = WorkflowConnection.CreateDefaultConnection();
                }
                try
                {
                    using (Workflow.UI.Configuration.WebServiceReferencesDialog dialog = new Workflow.UI.Configuration.WebServiceReferencesDialog(connection))
                    {
                        // With web service options present, the dialog offers only the service
                        // types those options list.
                        if (options.DesignerOptions is WorkflowWebServiceOptions)
                        {
                            dialog.IncludedTypes = ((WorkflowWebServiceOptions)options.DesignerOptions).ServiceTypes;
                        }
                        if (options.SuggestedProperty is WorkflowWebService)
                        {
                            WorkflowWebService suggestedWebService = (WorkflowWebService)options.SuggestedProperty;
                            // A suggested web service prefills name, URL, user and type, which is
                            // useful when re-adding a reference a workflow already names.
                            dialog.SetSuggestedProperties(suggestedWebService.Name, suggestedWebService.ServiceURL, suggestedWebService.User, suggestedWebService.Type);
                        }
                        if (dialog.ShowDialog(options.OwnerWindow) == DialogResult.OK)
                        {
                            // All five fields are copied from the reference the dialog returns,
                            // and the new item is added to the collection before it is returned.
                            WorkflowWebService webService = new WorkflowWebService();
                            Obnevio.Workflow.Objects.WebServiceReference webServiceRef = dialog.WebServiceReference;
                            webService.Id = webServiceRef.Id;
                            webService.Name = webServiceRef.Name;
                            Obnevio.Workflow.Objects.Options.WebServiceOptions options2 = webServiceRef.GetWebServiceOptions();
                            webService.ServiceURL = options2.ServiceURL;
                            webService.User = options2.User;
                            webService.Type = options2.WebServiceType;
                            this.Collection.Add(webService);
                            return new List<IAttachedProperty>() { webService };
                        }
                    }
                }
                finally
                {
                    if (options.WorkflowConnection == null)
                    {
                        connection.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, options.OwnerWindow);
            }
            // Cancel and errors both end here with null, not an empty list.
            return null;
        }

        public override bool EditItem(IAttachedProperty property, PropertyDesignerOptions options)
        {
            try
            {
                // A property of another type throws InvalidCastException, which lands in the
                // catch, shows the error and returns false.
                WorkflowWebService webService = (WorkflowWebService)property;
                WorkflowConnection connection = options.WorkflowConnection;
                if (connection == null)
                {
                    connection = WorkflowConnection.CreateDefaultConnection();
                }
                try
                {
                    // The server reference is looked up by the local item's Name and handed to the
                    // dialog to edit.
                    Obnevio.Workflow.Objects.WebServiceReference webServiceRef = connection.Settings.WebServices.GetItem(webService.Name);

                    using (Workflow.UI.Configuration.WebServiceReferencesDialog dialog = new Workflow.UI.Configuration.WebServiceReferencesDialog(webServiceRef, connection))
                    {
                        if (options.DesignerOptions is WorkflowWebServiceOptions)
                        {
                            dialog.IncludedTypes = ((WorkflowWebServiceOptions)options.DesignerOptions).ServiceTypes;
                        }
                        if (dialog.ShowDialog(options.OwnerWindow) == DialogResult.OK)
                        {
                            // The dialog's reference replaces the looked-up one, and Id and Name
                            // are copied too, so a rename in the dialog carries over to the local
                            // item.
                            webServiceRef = dialog.WebServiceReference;
                            webService.Id = webServiceRef.Id;
                            webService.Name = webServiceRef.Name;
                            Obnevio.Workflow.Objects.Options.WebServiceOptions serviceOptions = webServiceRef.GetWebServiceOptions();
                            webService.ServiceURL = serviceOptions.ServiceURL;
                            webService.User = serviceOptions.User;
                            webService.Type = serviceOptions.WebServiceType;
                            // True is returned only on OK; cancel falls through to false.
                            return true;
                        }
                    }
                }
                finally
                {
                    if (options.WorkflowConnection == null)
                    {
                        connection.Dispose();
                    }
                }
            }
            catch (Exception exception)
            {
                ShortErrorDialog.ShowDialog(exception, options.OwnerWindow);
            }
            return false;
        }

        protected override bool PropertiesAreEqual(WorkflowWebService sourceProperty, WorkflowWebService targetProperty)
        {
            // Two items match on InternalId, or else on Name, ServiceURL and Type ignoring case;
            // User is not compared, so two entries differing only by user count as equal.
            return sourceProperty.InternalId == targetProperty.InternalId || (
                string.Equals(sourceProperty.Name, targetProperty.Name, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(sourceProperty.ServiceURL, targetProperty.ServiceURL, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(sourceProperty.Type, targetProperty.Type, StringComparison.OrdinalIgnoreCase) );
        }

        protected override bool GetItemIsVisible(WorkflowWebService property, PropertyDesignerOptions options)
        {
            WorkflowWebServiceOptions designerOptions = options != null ? options.DesignerOptions as WorkflowWebServiceOptions : null;
            // A filter applies only when the options list at least one service type; a null
            // options object, other designer options or an empty list fall back to the base
            // visibility.
            if (designerOptions != null && designerOptions.ServiceTypes.Count > 0)
            {
                return designerOptions.CheckServiceType(property.Type);
            }
            return base.GetItemIsVisible(property, options);
        }

        protected override List<WorkflowWebService> GetAllLinkedPropertiesFromServer(WorkflowConnection connection)
        {
            List<WorkflowWebService> retval = new List<WorkflowWebService>();

            foreach (Obnevio.Workflow.Objects.WebServiceReference webServiceRef in connection.Settings.WebServices.GetAllItems())
            {
                WorkflowWebService webService = new WorkflowWebService();
                webService.Id = webServiceRef.Id;
                webService.Name = webServiceRef.Name;

                // URL, user and type are set only when the reference has options, and otherwise
                // stay unset on the built item.
                Obnevio.Workflow.Objects.Options.WebServiceOptions options = webServiceRef.GetWebServiceOptions();
                if (options != null)
                {
                    webService.ServiceURL = options.ServiceURL;
                    webService.User = options.User;
                    webService.Type = options.WebServiceType;
                }

                retval.Add(webService);
            }

            return retval;
        }

        protected override void SynchronizeLocalItem(WorkflowWebService localItem, WorkflowWebService serverItem)
        {
            // Only ServiceURL is copied here before the base call runs; User and Type are not
            // synchronized by this override.
            localItem.ServiceURL = serverItem.ServiceURL;
            base.SynchronizeLocalItem(localItem, serverItem);
        }

        protected internal override string GetSummaryOfAttachedProperties()
        {
            // An empty set of referenced services falls back to the base summary.
            IAttachedPropertyCollection webServices = this.GetReferencedProperties(true);
            if (webServices.Count > 0)
            {
                StringBuilder summaryStr = new StringBuilder();
                summaryStr.AppendSummaryLine("{0}:", new object[] { Workflow.CommonWorkflowStrings.WebServices });

                foreach (WorkflowWebService ws in webServices)
                {
                    // When Name equals ServiceURL ignoring case, only the name is printed.
                    if (!string.Equals(ws.Name, ws.ServiceURL, StringComparison.OrdinalIgnoreCase))
                    {
                        StringBuilder builder = new StringBuilder();
                        // A blank Type is left out, and an empty User is shown as the lowercased
                        // default-authentication text. For example, Name "Orders", Type "REST",
                        // URL U and no user print as "Orders (REST, U, <default text>)".
                        if (!string.IsNullOrWhiteSpace(ws.Type))
                        {
                            builder.Append(ws.Type);
                            builder.Append(", ");
                        }
                        builder.Append(ws.ServiceURL);
                        builder.Append(", ");
                        string user = string.IsNullOrEmpty(ws.User) ? Workflow.CommonWorkflowStrings.DefaultAuthentication.ToLower() : ws.User;
                        builder.Append(user);

                        summaryStr.AppendBulletLine("{0} ({1})", new object[] { ws.Name, builder.ToString() });
                    }
                    else
                    {
                        summaryStr.AppendBulletLine(ws.Name, false);
                    }
                }

                return summaryStr.ToString();
            }
            return base.GetSummaryOfAttachedProperties();
        }

    }
}
