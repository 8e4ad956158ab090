/*
 * Lets a designer manage the distributed processing server references attached to a workflow,
 * keeping each reference's Id, Name, Host and IsDefault flag. AddItem and EditItem open the server
 * configuration dialog over a WorkflowConnection. They use the caller's connection when options
 * supplies one and otherwise open a default connection of their own, which they dispose before
 * returning. GetAllLinkedPropertiesFromServer builds references from the server's settings, and
 * SynchronizeLocalItem copies Host and IsDefault from those onto local items. The remaining
 * overrides set the equality rule, add an extra list column and build the text summary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    public class DistributedProcessingServerReferenceDesigner : AttachedPropertyCollectionDesigner<DistributedProcessingServerReference>
    {
        /// <summary>
        /// ActivityPropertyName returns this value.
        /// </summary>
        public const string ActivityPropertyId = "DPSServerId";

        /// <summary>
        /// GetItemColumns uses this as the column's name and GetItemText matches on it, so both
        /// must keep using this constant for the Yes/No text to appear.
        /// </summary>
        public const string ColumnName_IsDefault = "IsDefault";

        public DistributedProcessingServerReferenceDesigner()
        {
            // Add, edit, synchronize and reassign are enabled, but remove is not among these
            // flags.
            this.Flags = AttachedPropertyDesignerFlags.SupportsAdd | AttachedPropertyDesignerFlags.SupportsEdit | AttachedPropertyDesignerFlags.SupportsSynchronize | AttachedPropertyDesignerFlags.SupportsReassign;
        }

        public override string PropertyName
        {
            get { return "DistributedProcessingServerReferenceCollection"; }
        }

        public override AttachedPropertyType ActivityPropertyType
        {
            get { return AttachedPropertyType.DPSServerReference; }
        }

        public override string ActivityPropertyName
        {
            get { return DistributedProcessingServerReferenceDesigner.ActivityPropertyId; }
        }

        public override IAttachedPropertyCollection CreateCollection()
        {
            return new DistributedProcessingServerReferenceCollection();
        }

        /// <summary>
        /// Returning true, together with IsDefaultItem below, lets the base designer treat the
        /// server's default processing server as a default item.
        /// </summary>
        protected override bool ServerSupportedDefaultItem
        {
            get { return true; }
        }

        public override IEnumerable<IAttachedProperty> AddItem(PropertyDesignerOptions options)
        {
            try
            {
                // A connection supplied by the caller is used as is; only when none is given is a
                // default one created, and the finally block disposes only that one.
                WorkflowConnection connection = options.WorkflowConnection;
                if (connection == null)
                {
                    connection = WorkflowConnection.CreateDefaultConnection();
                }
                try
                {
                    using (Workflow.UI.ConfigureDistributedProcessingServerDialog dialog = new Workflow.UI.ConfigureDistributedProcessingServerDialog(connection))
                    {
                        // When the caller suggests a reference, its Name and Host prefill the
                        // dialog, for example to re-add a server that an imported workflow already
                        // refers to.
                        if (options.SuggestedProperty is DistributedProcessingServerReference)
                        {
                            DistributedProcessingServerReference suggestedDps = (DistributedProcessingServerReference)options.SuggestedProperty;
                            dialog.SetSuggestedProperties(suggestedDps.Name, suggestedDps.Host);
                        }
                        if (dialog.ShowDialog(options.OwnerWindow) == DialogResult.OK)
                        {
                            // The new reference takes Id, Name and IsDefault from the server
                            // object the dialog returns; Host is not set on this path.
                            DistributedProcessingServerReference dpsReference = new DistributedProcessingServerReference();
                            dpsReference.Id = dialog.DistributedProcessingServer.Id;
                            dpsReference.Name = dialog.DistributedProcessingServer.Name;
                            dpsReference.IsDefault = dialog.DistributedProcessingServer.IsDefaultDistributedProcessingServer;
                            // The reference is added to this designer's collection before it is
                            // returned as a one-element list.
                            this.Collection.Add(dpsReference);
                            return new List<IAttachedProperty>() { dpsReference };
                        }
                    }
                }
                finally
                {
                    // This checks options.WorkflowConnection again rather than a local flag, so a
                    // caller-owned connection stays open for the caller.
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
            // Reached on cancel or after an error has been shown, so callers get null rather than
            // an empty list.
            return null;
        }

        public override bool EditItem(IAttachedProperty property, PropertyDesignerOptions options)
        {
            try
            {
                // A cast of null gives null and is caught by the check below, while a property of
                // another type throws InvalidCastException, which ends in the error dialog and a
                // false result.
                DistributedProcessingServerReference dpsReference = (DistributedProcessingServerReference)property;
                if (dpsReference != null)
                {
                    WorkflowConnection connection = options.WorkflowConnection;
                    if (connection == null)
                    {
                        connection = WorkflowConnection.CreateDefaultConnection();
                    }
                    try
                    {
                        // The server object is looked up by the reference's Name, so a reference
                        // whose name no longer exists on the server depends on what GetItem
                        // returns.
                        Obnevio.Workflow.Objects.DistributedProcessingServer dps = connection.Settings.DistributedProcessingServers.GetItem(dpsReference.Name);

                        using (Workflow.UI.ConfigureDistributedProcessingServerDialog dialog = new Workflow.UI.ConfigureDistributedProcessingServerDialog(connection))
                        {
                            dialog.DistributedProcessingServer = dps;
                            if (dialog.ShowDialog(options.OwnerWindow) == DialogResult.OK)
                            {
                                // IsDefault and Host are read back from the same server object
                                // that was handed to the dialog; Host is left unchanged when no
                                // configuration options exist.
                                dpsReference.IsDefault = dps.IsDefaultDistributedProcessingServer;
                                Obnevio.Workflow.Objects.Options.DistributedProcessingServerOptions dpsOptions = dps.GetConfigurationOptions();
                                if (dpsOptions != null)
                                {
                                    dpsReference.Host = dpsOptions.Host;
                                }
                            }
                            return true;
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
            }
            catch (Exception exception)
            {
                ShortErrorDialog.ShowDialog(exception, options.OwnerWindow);
            }
            return false;
        }

        protected override bool IsDefaultItem(DistributedProcessingServerReference synchedItem)
        {
            return synchedItem.IsDefault;
        }

        protected override bool PropertiesAreEqual(DistributedProcessingServerReference sourceProperty, DistributedProcessingServerReference targetProperty)
        {
            // Two references match on the same InternalId, or else on Name and Host ignoring case
            // plus an equal IsDefault. For example, "Build"/"host1" and "BUILD"/"HOST1", both
            // non-default, are equal even with different InternalIds.
            return sourceProperty.InternalId == targetProperty.InternalId || ( string.Equals(sourceProperty.Name, targetProperty.Name, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(sourceProperty.Host, targetProperty.Host, StringComparison.OrdinalIgnoreCase) &&
                sourceProperty.IsDefault == targetProperty.IsDefault );
        }

        protected internal override IEnumerable<ItemColumn> GetItemColumns(PropertyDesignerOptions options)
        {
            List<ItemColumn> retval = new List<ItemColumn>(base.GetItemColumns(options));
            // Index 1 places the IsDefault column right after the first base column. List.Insert
            // throws ArgumentOutOfRangeException if the base returns no columns.
            retval.Insert(1, new ItemColumn(DistributedProcessingServerReferenceDesigner.ColumnName_IsDefault, Workflow.Resources.ColumnNameIsDefault, 100));
            return retval;
        }

        protected override string GetItemText(ItemColumn column, DistributedProcessingServerReference property, PropertyDesignerOptions options)
        {
            if (column.Name == DistributedProcessingServerReferenceDesigner.ColumnName_IsDefault)
            {
                // The IsDefault column shows a yes/no string, and every other column falls through
                // to the base text.
                return StringConvert.GetYesNoString(property.IsDefault);
            }
            return base.GetItemText(column, property, options);
        }

        protected override List<DistributedProcessingServerReference> GetAllLinkedPropertiesFromServer(WorkflowConnection connection)
        {
            List<DistributedProcessingServerReference> retval = new List<DistributedProcessingServerReference>();

            // One reference is built for each server in the settings, and Host is filled only when
            // the server has configuration options.
            foreach (Obnevio.Workflow.Objects.DistributedProcessingServer dps in connection.Settings.DistributedProcessingServers.GetAllItems())
            {
                DistributedProcessingServerReference dpsRef = new DistributedProcessingServerReference();
                dpsRef.Id = dps.Id;
                dpsRef.Name = dps.Name;
                dpsRef.IsDefault = dps.IsDefaultDistributedProcessingServer;

                Obnevio.Workflow.Objects.Options.DistributedProcessingServerOptions options = dps.GetConfigurationOptions();
                if (options != null)
                {
                    dpsRef.Host = options.Host;
                }
                retval.Add(dpsRef);
            }

            return retval;
        }

        protected override void SynchronizeLocalItem(DistributedProcessingServerReference localItem, DistributedProcessingServerReference serverItem)
        {
            // Only Host and IsDefault are copied here before the base call runs; Id and Name are
            // not touched by this override.
            localItem.Host = serverItem.Host;
            localItem.IsDefault = serverItem.IsDefault;
            base.SynchronizeLocalItem(localItem, serverItem);
        }

        protected internal override string GetSummaryOfAttachedProperties()
        {
            // When no referenced items are found, the base summary is returned instead.
            IAttachedPropertyCollection prefix = this.GetReferencedProperties(true);
            if (prefix.Count > 0)
            {
                StringBuilder summaryStr = new StringBuilder();
                summaryStr.AppendSummaryLine("{0}:", new object[] { Workflow.CommonWorkflowStrings.DistributedProcessingServers });

                foreach (DistributedProcessingServerReference prop in prefix)
                {
                    // Name and Host are compared ignoring case. For example, Name "Build" with
                    // Host "node7" prints "Build (node7)", while Name "node7" with Host "NODE7"
                    // prints just "node7".
                    if (!string.Equals(prop.Name, prop.Host, StringComparison.OrdinalIgnoreCase))
                    {
                        summaryStr.AppendBulletLine("{0} ({1})", new object[] { prop.Name, prop.Host });
                    }
                    else
                    {
                        summaryStr.AppendBulletLine(prop.Name, false);
                    }
                }

                return summaryStr.ToString();
            }
            return base.GetSummaryOfAttachedProperties();
        }

    }
}
