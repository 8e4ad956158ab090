/*
 * Lets a workflow designer attach email-server references to an activity, presenting them as a
 * collection whose items store a server's Id, Name, Host and default flag. AddItem and EditItem
 * open ConfigureEmailServerDialog against a WorkflowConnection, using the caller's connection when
 * one is supplied and otherwise creating a default one that is disposed afterwards.
 * GetAllLinkedPropertiesFromServer reads every configured email server from the connection's
 * settings. The base class uses PropertiesAreEqual to pair those server items with local
 * references, and SynchronizeLocalItem to copy Host and IsDefault across. Failures in the dialogs
 * are reported through ShortErrorDialog instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.Objects.Options;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Designer for the collection stored under "EmailServerReferenceCollection", the same key
    /// AttachedPropertyUtils.GetEmailServers uses to look it up.
    /// </summary>
    public class EmailServerReferenceDesigner : AttachedPropertyCollectionDesigner<EmailServerReference>
    {
        public const string ActivityPropertyId = "EmailServerId";
        public const string ColumnName_IsDefault = "IsDefault";

        public EmailServerReferenceDesigner()
            : base()
        {
            // Add, edit, synchronize and reassign are enabled; no remove flag is set here.
            this.Flags = AttachedPropertyDesignerFlags.SupportsAdd
                | AttachedPropertyDesignerFlags.SupportsEdit
                | AttachedPropertyDesignerFlags.SupportsSynchronize
                | AttachedPropertyDesignerFlags.SupportsReassign;
        }

        public override string PropertyName
        {
            get { return "EmailServerReferenceCollection"; }
        }

        public override AttachedPropertyType ActivityPropertyType
        {
            get { return AttachedPropertyType.PropertyId; }
        }

        public override string ActivityPropertyName
        {
            // The activity refers to a chosen server through its "EmailServerId" property, read as
            // a property id.
            get { return ActivityPropertyId; }
        }

        public override IAttachedPropertyCollection CreateCollection()
        {
            return new EmailServerReferenceCollection();
        }

        /// <summary>
        /// Returns a one-item list holding the new reference, or null when the dialog is cancelled
        /// or any step throws; the error is shown to the user first.
        /// </summary>
        public override IEnumerable<IAttachedProperty> AddItem(PropertyDesignerOptions options)
        {
            try
            {
                WorkflowConnection connection = options.WorkflowConnection;
                bool createdConnection = connection == null;
                // A connection created here belongs to this method and is disposed in the finally
                // block, while one taken from options is left open for its owner.
                if (createdConnection)
                {
                    connection = WorkflowConnection.CreateDefaultConnection();
                }

                try
                {
                    using (ConfigureEmailServerDialog dialog = new ConfigureEmailServerDialog(connection))
                    {
                        if (dialog.ShowDialog(options.OwnerWindow) == DialogResult.OK)
                        {
                            EmailServerReference newReference = new EmailServerReference();
                            newReference.Id = dialog.EmailServer.Id;
                            newReference.Name = dialog.EmailServer.Name;
                            // Added to the designer's collection before returning, so callers
                            // receive an item that is already attached.
                            base.Collection.Add(newReference);
                            return new List<IAttachedProperty>() { newReference };
                        }
                    }
                }
                finally
                {
                    if (createdConnection)
                    {
                        connection.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, options.OwnerWindow);
            }

            return null;
        }

        /// <summary>
        /// Returns true once the dialog has closed, whatever button was pressed, and false for a
        /// null property or after an error. A property of another type fails the cast, and that
        /// error is shown through the catch block.
        /// </summary>
        public override bool EditItem(IAttachedProperty property, PropertyDesignerOptions options)
        {
            try
            {
                EmailServerReference reference = (EmailServerReference)property;
                if (reference != null)
                {
                    WorkflowConnection connection = options.WorkflowConnection;
                    bool createdConnection = connection == null;
                    if (createdConnection)
                    {
                        connection = WorkflowConnection.CreateDefaultConnection();
                    }

                    try
                    {
                        // The server's current settings are loaded by the stored Id so the dialog
                        // edits the live configuration, not the cached Name and Host.
                        var emailServer = connection.Settings.EmailServers.GetItem(reference.Id);
                        using (ConfigureEmailServerDialog dialog = new ConfigureEmailServerDialog(connection))
                        {
                            dialog.EmailServer = emailServer;
                            dialog.ShowDialog(options.OwnerWindow);
                            return true;
                        }
                    }
                    finally
                    {
                        if (createdConnection)
                        {
                            connection.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, options.OwnerWindow);
            }

            return false;
        }

        /// <summary>
        /// Two references match when their InternalId values are equal, or when both Name and Host
        /// agree ignoring case. For example, Name "Mail" with Host "h1" matches Name "MAIL" with
        /// Host "H1" even when the ids differ.
        /// </summary>
        protected override bool PropertiesAreEqual(EmailServerReference sourceProperty, EmailServerReference targetProperty)
        {
            return (sourceProperty.InternalId == targetProperty.InternalId)
                || (String.Equals(sourceProperty.Name, targetProperty.Name, StringComparison.OrdinalIgnoreCase) &&
                    String.Equals(sourceProperty.Host, targetProperty.Host, StringComparison.OrdinalIgnoreCase));
        }

        protected internal override IEnumerable<ItemColumn> GetItemColumns(PropertyDesignerOptions options)
        {
            List<ItemColumn> columns = new List<ItemColumn>(base.GetItemColumns(options));
            // Placed at index 1, just after the first base column, with width 100; this needs the
            // base list to hold at least one column.
            columns.Insert(1, new ItemColumn(ColumnName_IsDefault, Resources.ColumnNameIsDefault, 100));
            return columns;
        }

        protected override string GetItemText(ItemColumn column, EmailServerReference property, PropertyDesignerOptions options)
        {
            if (column.Name == ColumnName_IsDefault)
            {
                // Shown as a yes/no string, not as a raw boolean.
                return StringConvert.GetYesNoString(property.IsDefault);
            }
            return base.GetItemText(column, property, options);
        }

        /// <summary>
        /// Builds one reference per configured server. Host is left unset when a server has no
        /// email options.
        /// </summary>
        protected override List<EmailServerReference> GetAllLinkedPropertiesFromServer(WorkflowConnection connection)
        {
            List<EmailServerReference> propertyList = new List<EmailServerReference>();
            foreach (var emailServerOption in connection.Settings.EmailServers.GetAllItems())
            {
                EmailServerReference property = new EmailServerReference();
                property.Id = emailServerOption.Id;
                property.Name = emailServerOption.Name;
                property.IsDefault = emailServerOption.IsDefaultEmailServer;
                var emailOptions = emailServerOption.GetEmailServerOptions();
                if (emailOptions != null)
                {
                    property.Host = emailOptions.Host;
                }
                propertyList.Add(property);
            }
            return propertyList;
        }

        protected override void SynchronizeLocalItem(EmailServerReference localItem, EmailServerReference serverItem)
        {
            // Host and IsDefault are copied here because the base class does not handle these
            // members; the base call then handles the rest.
            localItem.Host = serverItem.Host;
            localItem.IsDefault = serverItem.IsDefault;
            base.SynchronizeLocalItem(localItem, serverItem);
        }

        protected internal override string GetSummaryOfAttachedProperties()
        {
            var properties = this.GetReferencedProperties(true);
            if (properties.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendSummaryLine("{0}:", CommonWorkflowStrings.EmailServers);
                foreach (EmailServerReference property in properties)
                {
                    // A server whose name already equals its host, ignoring case, is listed once,
                    // for example "h1" instead of "h1 (h1)".
                    if (!String.Equals(property.Name, property.Host, StringComparison.OrdinalIgnoreCase))
                    {
                        sb.AppendBulletLine("{0} ({1})", property.Name, property.Host);
                    }
                    else
                    {
                        sb.AppendBulletLine(property.Name);
                    }
                }
                return sb.ToString();
            }

            // With no referenced servers, the base summary is returned.
            return base.GetSummaryOfAttachedProperties();
        }
    }
}
