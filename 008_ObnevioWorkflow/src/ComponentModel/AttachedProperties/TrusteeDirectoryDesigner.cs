using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Objects.DirectoryServices;
using Obnevio.Workflow.UI.DirectoryServices;
using Obnevio.Workflow;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Design-time support for working with <see cref="WorkflowTrusteeDirectory"/> collections.
    /// </summary>
    public class TrusteeDirectoryDesigner : AttachedPropertyCollectionDesigner<WorkflowTrusteeDirectory>
    {
        /// <summary>
        /// Refers to the activity property which contains the ID for a trustee directory within
        /// a Obnevio Trustee Directory Collection.
        /// </summary>
        public const string ActivityPropertyId = "TrusteeDirectoryId";

        /// <summary>
        /// The name of the attached trustee directory collection property.
        /// </summary>
        public const string TrusteeDirectoryCollectionPropertyName = "TrusteeDirectoryCollection";

        /// <summary>
        /// Initializes a new instance of the <see cref="TrusteeDirectoryDesigner"/> class.
        /// </summary>
        public TrusteeDirectoryDesigner()
        {
            // Supports manage and synchronize only, so adding, editing and removing directories
            // happen in the manager dialog rather than on the canvas.
            this.Flags = AttachedPropertyDesignerFlags.SupportsManage | AttachedPropertyDesignerFlags.SupportsSynchronize;
        }

        /// <summary>
        /// Used to get the name of the activity property that should reference the attached properties.
        /// </summary>
        /// <value>The name of the activity property.</value>
        public override string ActivityPropertyName
        {
            get { return ActivityPropertyId; }
        }

        /// <summary>
        /// Used to categorize the types of attached properties.
        /// </summary>
        /// <value>The type of the attached property.</value>
        public override AttachedPropertyType ActivityPropertyType
        {
            get { return AttachedPropertyType.TrusteeDirectory; }
        }

        /// <summary>
        /// The name of the attached property.
        /// </summary>
        public override string PropertyName
        {
            get { return TrusteeDirectoryCollectionPropertyName; }
        }

        /// <summary>
        /// Gets a value indicating whether the trustees are supported for publishing from a completed workflow.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if trustee directories are dynamic and the directories are cached after 
        /// the first retrieval; <c>false</c> if trustee directories are retrieved each time from the server.
        /// </value>
        public override bool PublishToServer
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the strongly-typed <see cref="WorkflowTrusteeDirectoryCollection" /> stored in the <see cref="AttachedPropertyDesigner.Container"/>.
        /// </summary>
        /// <value>The collection.</value>
        private new WorkflowTrusteeDirectoryCollection Collection
        {
            get { return (WorkflowTrusteeDirectoryCollection)base.Collection; }
        }

        /// <summary>
        /// Creates a collection that implements the <see cref="IAttachedPropertyCollection" /> interface.
        /// </summary>
        /// <returns></returns>
        public override IAttachedPropertyCollection CreateCollection()
        {
            return new WorkflowTrusteeDirectoryCollection();
        }

        /// <summary>
        /// Adds an item to the attached property collection.
        /// </summary>
        /// <param name="options">The <see cref="PropertyDesignerOptions"/> instance to use when adding.</param>
        /// <returns>A <see cref="IEnumerable&lt;IAttachedProperty&gt;"/> instance containing new properties added.</returns>
        public override IEnumerable<IAttachedProperty> AddItem(PropertyDesignerOptions options)
        {
            return base.AddItem(options);
        }

        /// <summary>
        /// Edits the item.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="options">The options.</param>
        /// <returns>A value indicating whether the property has been changed during the editing process.</returns>
        public override bool EditItem(IAttachedProperty property, PropertyDesignerOptions options)
        {
            return base.EditItem(property, options);
        }

        /// <summary>
        /// Determines whether two property instances are equal to each other for the purpose of building a state snapshot.
        /// </summary>
        /// <param name="sourceProperty">The source property.</param>
        /// <param name="targetProperty">The target property.</param>
        /// <returns>
        /// 	<c>true</c> if the specified source property is equal; otherwise, <c>false</c>.
        /// </returns>
        protected override bool PropertiesAreEqual(WorkflowTrusteeDirectory sourceProperty, WorkflowTrusteeDirectory targetProperty)
        {
            // A match on internal ID or on exact, case-sensitive name counts as the same
            // directory, so a renamed copy with the same ID still matches.
            return sourceProperty.InternalId == targetProperty.InternalId || String.Equals(sourceProperty.Name, targetProperty.Name);
        }

        /// <summary>
        /// Requests the designer manage the attached property collection.
        /// </summary>
        /// <param name="options">The <see cref="PropertyDesignerOptions"/> instance to use when managing.</param>
        /// <returns>
        /// 	<c>true</c> if the canvas needs to be refreshed; otherwise, return <c>false</c>.
        /// </returns>
        public override bool Manage(PropertyDesignerOptions options)
        {
            try
            {
                WorkflowConnection con = options.WorkflowConnection;
                // Only a connection created here is disposed; a connection passed in through the
                // options belongs to the caller and stays open.
                bool disposable = (null == con);
                if (disposable)
                {
                    con = WorkflowConnection.CreateDefaultConnection();
                }

                try
                {
                    using (TrusteeDirectoryManager dialog = new TrusteeDirectoryManager(con))
                    {
                        dialog.ShowDialog(options.OwnerWindow);
                        // Synchronize runs after the dialog closes whatever its result, because
                        // the manager may have changed directories on the server before it was
                        // cancelled.
                        Synchronize(options);
                    }
                }
                finally
                {
                    if (disposable)
                    {
                        con.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including failing to create the default connection, is shown to the
                // user and not rethrown.
                ShortErrorDialog.ShowDialog(ex, options.OwnerWindow);
            }

            // Always returns false, even after a successful synchronize, so the caller does not
            // refresh the canvas on this path.
            return false;
        }

        /// <summary>
        /// Determines whether to add this attached property to new activities automatically when added.
        /// </summary>
        protected override bool AddDefaultPropertyToNewActivities
        {
            get { return false; }
        }

        /// <summary>
        /// Called when an activity is added to the workflow.
        /// </summary>
        /// <param name="workflow">The workflow.</param>
        /// <param name="activity">The activity that was added.</param>
        public override void OnActivityAdded(IWorkflow workflow, IActivityProxyEx activity)
        {
            base.OnActivityAdded(workflow, activity);
        }

        /// <summary>
        /// Called after a server and local item are synchronized.
        /// </summary>
        /// <param name="localItem">The local item.</param>
        /// <param name="serverItem">The server item.</param>
        protected override void SynchronizeLocalItem(WorkflowTrusteeDirectory localItem, WorkflowTrusteeDirectory serverItem)
        {
            // Type and domain are taken from the server before properties are reconciled, and the
            // base call at the end runs after this per-type merge.
            localItem.DirectoryType = serverItem.DirectoryType;
            localItem.Domain = serverItem.Domain;

            var localMap = localItem.Properties.BuildMap();
            var serverMap = serverItem.Properties.BuildMap();
            // Starts with every local property name; names that match a server property are
            // removed in the loop, and those left over no longer exist on the server.
            var names = new HashSet<string>(localMap.Keys);

            WorkflowTrusteePropertyReference serverProperty;
            WorkflowTrusteePropertyReference localProperty;
            foreach (var name in localMap.Keys)
            {
                if (serverMap.TryGetValue(name, out serverProperty))
                {
                    // Matched names are removed from the server map so only server properties
                    // without a local match remain to be added afterwards.
                    serverMap.Remove(name);

                    localProperty = localMap[name];
                    // Only the display name is copied from a matched server property; the local
                    // reference object itself is kept.
                    localProperty.PropertyDisplayName = serverProperty.PropertyDisplayName;
                    names.Remove(name);
                }
            }


            foreach (var name in names)
            {
                // Removal happens after the loop over localMap.Keys, because removing while
                // enumerating the map's keys would be unsafe.
                localItem.Properties.Remove(name);
            }

            foreach (var serverKvp in serverMap)
            {
                // Each server property without a local counterpart is added as the server's own
                // instance.
                localItem.Properties.Add(serverKvp.Value);
            }

            base.SynchronizeLocalItem(localItem, serverItem);
        }

        /// <summary>
        /// Gets the references from the server given the current host name.
        /// </summary>
        /// <param name="connection">The connection to reference to get the items.</param>
        /// <returns>An <see cref="List&lt;WorkflowTrusteeDirectory&gt;"/> of available items.</returns>
        protected override List<WorkflowTrusteeDirectory> GetAllLinkedPropertiesFromServer(WorkflowConnection connection)
        {
            List<WorkflowTrusteeDirectory> directories = new List<WorkflowTrusteeDirectory>();
            WorkflowTrusteeDirectory workflowDirectory;
            WorkflowTrusteePropertyReference propertyRef;

            foreach (TrusteeDirectory current in connection.Settings.Directories.GetAllItems())
            {
                workflowDirectory = new WorkflowTrusteeDirectory();
                workflowDirectory.Id = current.Id;
                workflowDirectory.Name = current.DisplayName;
                workflowDirectory.QualifiedName = current.QualifiedName;
                // The enum is stored as its name; the summary later parses it back to get a
                // localized label.
                workflowDirectory.DirectoryType = current.Type.ToString();
                workflowDirectory.Domain = current.Domain;

                foreach (TrusteeProperty prop in current.Properties.EnumerateProperties())
                {
                    // Directory-object properties are skipped, so they never appear in the
                    // workflow copy or in the synchronized property list.
                    if (prop.PropertyType == TrusteePropertyType.DirectoryObject)
                    {
                        continue;
                    }
                    propertyRef = new WorkflowTrusteePropertyReference();
                    propertyRef.PropertyDisplayName = prop.Display;
                    propertyRef.PropertyName = prop.Name;
                    propertyRef.IsAdditionalProperty = prop.IsAdditionalProperty;
                    workflowDirectory.Properties.Add(propertyRef);
                }
                directories.Add(workflowDirectory);
            }
            return directories;
        }

        /// <summary>
        /// Gets a string representation of the attached properties.
        /// </summary>
        /// <returns>A window title bar "version" of the attached properties.</returns>
        protected internal override string GetSummaryOfAttachedProperties()
        {
            IAttachedPropertyCollection collection = GetReferencedProperties(true);

            if (collection.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendSummaryLine("{0}:", CommonWorkflowStrings.TrusteeDirectories);

                string type;
                TrusteeDirectoryType nativeType;
                string directoryDescription;
                foreach (WorkflowTrusteeDirectory directory in collection)
                {
                    type = directory.DirectoryType;
                    // If the stored type no longer parses as a TrusteeDirectoryType, the raw
                    // string is shown instead of failing.
                    if (Enum.TryParse(type, out nativeType))
                    {
                        type = StringConvert.GetString(nativeType);
                    }
                    // For example a directory "Staff" of type X in domain "corp" gives the bullet
                    // "Staff (X, corp)", with X localized.
                    directoryDescription = String.Format("{0}, {1}", type, directory.Domain);
                    sb.AppendBulletLine("{0} ({1})", directory.Name, directoryDescription);
                }
                return sb.ToString();
            }
            // With no referenced directories the base summary is used, so no empty header line is
            // written.
            return base.GetSummaryOfAttachedProperties();
        }
    }
}
