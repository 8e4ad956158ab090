namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    using Obnevio.Workflow.UI;
    using PropertyDesignerItemColumn = AttachedPropertyCollectionDesigner<WorkflowAttachmentFile>.ItemColumn;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using System.Text;
    using System.Collections;
    using Obnevio.Workflow.Objects.Options;
    using Obnevio.Workflow.Objects;
    using Obnevio.Workflow.Activities;

    /// <summary>
    /// Class responsible for facilitating the <see cref="WorkflowAttachmentFileCollection"/> property on an
    /// <see cref="IAttachedPropertyContainer"/> (i.e. <see cref="IActivityProxy"/> or <see cref="IWorkflowTemplate"/>)
    /// during design-time activities.
    /// </summary>
    public class WorkflowAttachmentFileDesigner : AttachedPropertyCollectionDesigner<WorkflowAttachmentFile>
    {
        #region Constants

        /// <summary>
        /// The name of the activity property used to connect activity to attachment.
        /// </summary>
        public const string ActivityPropertyId = "AttachmentId";

        /// <summary>
        /// The name of collection property of WorkflowAttachmentFiles.
        /// </summary>
        public const string AttachmentCollectionPropertyName = "AttachmentCollection";

        /// <summary>
        /// The extension column name.
        /// </summary>
        public const string ColumnName_Extension = "Extension";

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new instance of <see cref="WorkflowAttachmentFileDesigner"/>.
        /// </summary>
        public WorkflowAttachmentFileDesigner()
        {
            // Attachments can be added, edited, synchronized with the server and reassigned.
            // Manage is not enabled here, unlike the profiles designer.
            Flags = AttachedPropertyDesignerFlags.SupportsAdd | 
                AttachedPropertyDesignerFlags.SupportsEdit |
                AttachedPropertyDesignerFlags.SupportsSynchronize |
                AttachedPropertyDesignerFlags.SupportsReassign;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The name of the single <see cref="IAttachedProperty"/> contained
        /// in this designer's collection, if applicable
        /// (i.e. only if <see cref="ActivityPropertyType"/>
        /// is <see cref="AttachedPropertyType.Synchronized"/> or <see cref="AttachedPropertyType.Connected"/>).
        /// </summary>
        public override string ActivityPropertyName
        {
            get { return ActivityPropertyId; }
        }

        /// <summary>
        /// Type of property to which <see cref="ActivityPropertyName"/> refers.
        /// </summary>
        public override AttachedPropertyType ActivityPropertyType
        {
            // Connected is one of the two types for which ActivityPropertyName names a single
            // linked property, so activities link to an attachment through AttachmentId.
            get { return AttachedPropertyType.Connected; }
        }

        /// <summary>
        /// The name of the public collection property.
        /// </summary>
        public override string PropertyName
        {
            get { return AttachmentCollectionPropertyName; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Create the <see cref="WorkflowAttachmentFileCollection"/>.
        /// </summary>
        /// <returns></returns>
        public override IAttachedPropertyCollection CreateCollection()
        {
            return new WorkflowAttachmentFileCollection();
        }

        /// <summary>
        /// Add a new <see cref="WorkflowAttachmentFile"/> to the container.
        /// </summary>
        /// <param name="options">A <see cref="PropertyDesignerOptions"/> containing information about the request.</param>
        /// <returns>A list holding the new <see cref="WorkflowAttachmentFile"/>, or an empty list.</returns>
        public override IEnumerable<IAttachedProperty> AddItem(PropertyDesignerOptions options)
        {
            // Cancelling either dialog, or any error, returns this list empty. Callers never
            // receive null.
            List<IAttachedProperty> result = new List<IAttachedProperty>();
            try
            {
                // options must not be null here, because the error handler below also reads
                // options.OwnerWindow.
                WorkflowConnection connection = options.WorkflowConnection;
                // Only a connection created here is disposed. A connection passed in through
                // options belongs to the caller.
                bool needsToBeDisposed = connection == null;
                if (needsToBeDisposed)
                    connection = WorkflowConnection.CreateDefaultConnection();
                try
                {
                    using (OpenFileDialog dialog = new OpenFileDialog())
                    {
                        // Other option types are ignored. The file dialog then keeps its default
                        // empty Filter, which lists every file, and uses the generic caption.
                        WorkflowAttachmentOptions attachmentOptions = options.DesignerOptions as WorkflowAttachmentOptions;

                        if (attachmentOptions != null)
                        {
                            dialog.Filter = attachmentOptions.FileDialogFilter;
                            dialog.Title = attachmentOptions.FileDialogCaption;
                        }
                        else
                        {
                            dialog.Title = Obnevio.Workflow.CommonWorkflowStrings.Attachment;
                        }
                        
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            // The browse settings are copied so that browsing again from the
                            // configuration dialog uses the same filter, caption and extension as
                            // the first dialog.
                            using (ConfigureAttachmentDialog fileDialog = new ConfigureAttachmentDialog(connection))
                            {
                                fileDialog.FileName = dialog.FileName;
                                if (attachmentOptions != null)
                                {
                                    fileDialog.BrowseFilter = attachmentOptions.FileDialogFilter;
                                    fileDialog.BrowseCaption = attachmentOptions.FileDialogCaption;
                                    fileDialog.BrowseExtension = attachmentOptions.ExtensionFilter;
                                }

                                if (fileDialog.ShowDialog(options.OwnerWindow) == DialogResult.OK)
                                {
                                    // Id comes from the record returned by the configuration
                                    // dialog. Extension comes from the chosen path with its
                                    // leading dot, so "Plan.PDF" gives ".PDF".
                                    WorkflowAttachmentFile attachment = new WorkflowAttachmentFile();
                                    attachment.Name = fileDialog.AttachmentName;
                                    attachment.Id = fileDialog.Attachment.Id;
                                    attachment.Extension = Path.GetExtension(fileDialog.FileName);

                                    // The item goes into the designer's collection and into the
                                    // result, so the caller sees exactly what was added.
                                    this.Collection.Add(attachment);
                                    result.Add(attachment);

                                    // Returning here still runs the finally block below, so a
                                    // connection created here is disposed.
                                    return result;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (needsToBeDisposed)
                        connection.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Errors are shown and swallowed, and the caller gets the empty list.
                ShortErrorDialog.ShowDialog(ex, options.OwnerWindow);
            }
            return result;
        }

        /// <summary>
        /// Edit an existing <see cref="WorkflowAttachmentFile"/>.
        /// </summary>
        /// <param name="property">The <see cref="IAttachedProperty"/> to edit.</param>
        /// <param name="options">A <see cref="PropertyDesignerOptions"/> containing information about the request.</param>
        /// <returns>True if the property was successfully edited; otherwise false.</returns>
        public override bool EditItem(IAttachedProperty property, PropertyDesignerOptions options)
        {
            try
            {
                // A null property returns false without opening a dialog.
                if (property == null)
                    return false;

                WorkflowConnection connection = null;
                WorkflowAttachmentOptions attachmentOptions = null;
                // Any other IAttachedProperty type throws here. The handler below catches it and
                // shows it as an error.
                WorkflowAttachmentFile attachment = (WorkflowAttachmentFile)property;
                // options is optional in this method. When it is null, there is no owner window
                // and no browse settings.
                if (options != null)
                {
                    connection = options.WorkflowConnection;
                    attachmentOptions = options.DesignerOptions as WorkflowAttachmentOptions;
                }

                bool needsToBeDisposed = connection == null;
                if (needsToBeDisposed)
                    connection = WorkflowConnection.CreateDefaultConnection();
                try
                {
                    using (ConfigureAttachmentDialog dlg = new ConfigureAttachmentDialog(connection))
                    {
                        // The server record is looked up by Name, not by Id. The dialog's
                        // Attachment can still be null after OK, which is why it is checked below.
                        dlg.Attachment = connection.Settings.Attachments.GetItem(attachment.Name);

                        if (attachmentOptions != null)
                        {
                            dlg.BrowseFilter = attachmentOptions.FileDialogFilter;
                            dlg.BrowseCaption = attachmentOptions.FileDialogCaption;
                            dlg.BrowseExtension = attachmentOptions.ExtensionFilter;
                        }

                        if (dlg.ShowDialog(options != null ? options.OwnerWindow : null) == DialogResult.OK)
                        {
                            // Only Description is copied back. Name, Id and Extension stay as they
                            // were, and true is returned even when no record was found.
                            if (dlg.Attachment != null)
                                attachment.Description = dlg.Attachment.Description;
                            return true;
                        }
                    }
                }
                finally
                {
                    if (needsToBeDisposed)
                        connection.Dispose();
                }
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, options != null ? options.OwnerWindow : null);
            }
            return false;
        }

        /// <summary>
        /// Returns a list of columns that should be displayed for collections of <see cref="IAttachedProperty"/> items.
        /// </summary>
        /// <param name="options">A <see cref="PropertyDesignerOptions"/> with information about the current property
        /// designer state and requesting UI controls.</param>
        /// <returns>List of columns to display for lists of properties.</returns>
        protected internal override IEnumerable<PropertyDesignerItemColumn> GetItemColumns(PropertyDesignerOptions options)
        {
            List<PropertyDesignerItemColumn> results = new List<PropertyDesignerItemColumn>(base.GetItemColumns(options));
            // Inserting at index 1 puts Extension right after the first base column. The base list
            // must hold at least one column, or Insert throws ArgumentOutOfRangeException.
            results.Insert(1, new PropertyDesignerItemColumn(ColumnName_Extension, Resources.ColumnName_Extension));
            results.Add(PropertyDesignerItemColumn.DescriptionColumn);
            return results;
        }

        /// <summary>
        /// Return if the given property should be considered visible.
        /// </summary>
        /// <param name="property">The <see cref="WorkflowAttachmentFile"/> to check</param>
        protected override bool GetItemIsVisible(WorkflowAttachmentFile property, PropertyDesignerOptions options)
        {
            WorkflowAttachmentOptions attachmentOptions = options != null ? options.DesignerOptions as WorkflowAttachmentOptions : null;
            // A non-empty extension filter replaces the base visibility rule completely, and the
            // base rule is not consulted.
            if (attachmentOptions != null && !string.IsNullOrEmpty(attachmentOptions.ExtensionFilter))
            {
                // "*.docx; *.PDF" becomes ".docx;.PDF" and then the set {".docx", ".PDF"}. The
                // match ignores case, so ".pdf" is visible. A trailing ";" adds an empty entry,
                // which matches an empty Extension.
                string filter = attachmentOptions.ExtensionFilter.Replace("*", string.Empty);
                filter = filter.Replace(" ", string.Empty);
                HashSet<string> extensionsFilter = new HashSet<string>(filter.Split(';'), StringComparer.OrdinalIgnoreCase);
                return extensionsFilter.Contains(property.Extension);
            }

            return base.GetItemIsVisible(property, options);
        }

        /// <summary>
        /// Return the text for the given property item in the given column.
        /// </summary>
        /// <param name="column">The name of the column.</param>
        /// <param name="property">The <see cref="WorkflowAttachmentFile"/> containing the data.</param>
        /// <param name="options">A <see cref="PropertyDesignerOptions"/> with information about the current property
        /// designer state and requesting UI controls.</param>
        /// <returns>The text for the given column and object.</returns>
        protected override string GetItemText(PropertyDesignerItemColumn column, WorkflowAttachmentFile property, PropertyDesignerOptions options)
        {
            if (column.Name == ColumnName_Extension)
                return property.Extension;
            else
                return base.GetItemText(column, property, options);
        }

        /// <summary>
        /// Return the description for the given property item in the given column.
        /// </summary>
        /// <param name="property">The <see cref="WorkflowAttachmentFile"/> containing the data.</param>
        /// <param name="options">A <see cref="PropertyDesignerOptions"/> with information about the current property
        /// designer state and requesting UI controls.</param>
        /// <returns>The text for the given column and object.</returns>
        protected override string GetItemDescription(WorkflowAttachmentFile property, PropertyDesignerOptions options)
        {
            return property.Description;
        }

        /// <summary>
        /// Gets whether the given properties should be considered equal.
        /// </summary>
        /// <param name="sourceProperty">The property from the source.</param>
        /// <param name="targetProperty">The property from the target.</param>
        /// <returns>True if they should be considered equal; otherwise false.</returns>
        protected override bool PropertiesAreEqual(WorkflowAttachmentFile sourceProperty, WorkflowAttachmentFile targetProperty)
        {
            // Items match on InternalId, or on Name plus Extension ignoring case, so "Logo" ".png"
            // equals "LOGO" ".PNG". Id is only compared in the server-synchronization overload.
            return sourceProperty.InternalId == targetProperty.InternalId ||
                (String.Equals(sourceProperty.Name, targetProperty.Name, StringComparison.OrdinalIgnoreCase) &&
                String.Equals(sourceProperty.Extension, targetProperty.Extension, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns whether two properties should be considered equal in certain circumstances.
        /// </summary>
        /// <param name="sourceProperty">The <see cref="WorkflowAttachmentFile"/> that is the source.</param>
        /// <param name="targetProperty">The <see cref="WorkflowAttachmentFile"/> that is the target.</param>
        /// <param name="forServerSynchronization">True if this method is for server-synchronizations; otherwise false.</param>
        /// <returns>True if the properties should be considered equal; otherwise false.</returns>
        protected override bool PropertiesAreEqual(WorkflowAttachmentFile sourceProperty, WorkflowAttachmentFile targetProperty, bool forServerSynchronization)
        {
            // For server synchronization, a matching server Id also counts. A local item whose
            // name differs from the server record still pairs with that record.
            if (forServerSynchronization)
            {
                if (PropertiesAreEqual(sourceProperty, targetProperty))
                    return true;
                else if (sourceProperty.Id == targetProperty.Id)
                    return true;
            }
            return base.PropertiesAreEqual(sourceProperty, targetProperty, forServerSynchronization);
        }

        /// <summary>
        /// Gets an enumerable collection of all properties belonging to this designer that exist on the server.
        /// </summary>
        /// <param name="connection">The connection to use.</param>
        /// <returns>Enumerable collection of properties.</returns>
        protected override List<WorkflowAttachmentFile> GetAllLinkedPropertiesFromServer(WorkflowConnection connection)
        {
            List<WorkflowAttachmentFile> results = new List<WorkflowAttachmentFile>();
            // Builds one new item per server attachment, copying every field the local item keeps
            // in step with the server.
            foreach (var sqlAttachment in connection.Settings.Attachments.GetAllItems())
            {
                WorkflowAttachmentFile attachment = new WorkflowAttachmentFile();
                attachment.Id = sqlAttachment.Id;
                attachment.Name = sqlAttachment.Name;
                attachment.Extension = sqlAttachment.Extension;
                attachment.Description = sqlAttachment.Description;
                attachment.Version = sqlAttachment.Version;
                results.Add(attachment);
            }
            return results;
        }

        /// <summary>
        /// Updates the given local item to match the given server item.
        /// </summary>
        /// <param name="localItem">The item to update.</param>
        /// <param name="serverItem">The property to match.</param>
        protected override void SynchronizeLocalItem(WorkflowAttachmentFile localItem, WorkflowAttachmentFile serverItem)
        {
            // Name is overwritten as well, so a local rename gives way to the server name. Id is
            // left untouched.
            localItem.Extension = serverItem.Extension;
            localItem.Description = serverItem.Description;
            localItem.Version = serverItem.Version;
            localItem.Name = serverItem.Name;
            base.SynchronizeLocalItem(localItem, serverItem);
        }

        /// <summary>
        /// Returns a summary of the properties for this instance (which may be empty).
        /// </summary>
        /// <returns>String summarizing property values.</returns>
        protected internal override string GetSummaryOfAttachedProperties()
        {
            IAttachedPropertyCollection collection = GetReferencedProperties(true);
            if (collection.Count > 0)
            {
                StringBuilder stringBuilder = new StringBuilder();

                stringBuilder.AppendSummaryLine("{0}:", CommonWorkflowStrings.Attachments);
                foreach (WorkflowAttachmentFile item in collection)
                {
                    string extension = item.Extension;

                    // The extension is appended only when the name does not already end with it.
                    // "Budget" + ".xlsx" and "Budget.xlsx" + ".xlsx" both show as "Budget.xlsx".
                    if (!string.IsNullOrEmpty(extension) && item.Name.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                        extension = string.Empty;
                        
                    // A description, when present, is shown in parentheses after the file name.
                    if (!string.IsNullOrEmpty(item.Description))
                    {
                        stringBuilder.AppendBulletLine("{0} ({1})", item.Name + extension, item.Description);
                    }
                    else
                    {
                        stringBuilder.AppendBulletLine(item.Name + extension, false);
                    }
                }
                return stringBuilder.ToString();
            }
            // With nothing to list, the base summary is used.
            return base.GetSummaryOfAttachedProperties();
        }

        /// <summary>
        /// Gets whether a default property is added to each new activity; always false for attachments.
        /// </summary>
        protected override bool AddDefaultPropertyToNewActivities
        {
            get { return false; }
        }

        #endregion
    }
}
