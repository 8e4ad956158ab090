using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using Obnevio.Connection;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Objects.DirectoryServices;
using Obnevio.Workflow.UI;
using Obnevio.Workflow.Actions;
using Obnevio.Workflow;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    public class WorkflowTrusteeDesigner : AttachedPropertyCollectionDesigner<WorkflowTrusteeReference>
    {
        public const string ActivityPropertyId = "TrusteeId";

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowTrusteeDesigner"/> class.
        /// </summary>
        public WorkflowTrusteeDesigner()
        {
            // Manage is the only supported operation; the trustee is edited through the user
            // search dialog.
            Flags = AttachedPropertyDesignerFlags.SupportsManage;
        }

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
            get { return AttachedPropertyType.Trustee; }
        }

        /// <summary>
        /// Gets a value indicating whether these properties are supported for publishing from a completed workflow.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if trustees are dynamic and the directories are cached after the first retrieval; 
        /// otherwise, retrieved each time from the server.
        /// </value>
        public override bool PublishToServer
        {
            get { return false; }
        }

        /// <summary>
        /// Determines whether to add this attached property to new activities automatically when added.
        /// </summary>
        protected override bool AddDefaultPropertyToNewActivities
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the name of the attached property, useful for diagnostics.
        /// </summary>
        /// <param name="property">The <see cref="IAttachedProperty"/> instance to extract a display name from.</param>
        /// <returns>A name of the attached property.</returns>
        public override string GetPropertyDisplayName(IAttachedProperty property)
        {
            return ((WorkflowTrusteeReference)property).ToString();
        }

        /// <summary>
        /// Determines whether two property instances are equal to each other for the purpose of building a state snapshot.
        /// </summary>
        /// <param name="sourceProperty">The source property.</param>
        /// <param name="targetProperty">The target property.</param>
        /// <returns>
        /// 	<c>true</c> if the specified source property is equal; otherwise, <c>false</c>.
        /// </returns>
        protected override bool PropertiesAreEqual(WorkflowTrusteeReference sourceProperty, WorkflowTrusteeReference targetProperty)
        {
            // Same internal ID or same account ID counts as the same trustee.
            return sourceProperty.InternalId == targetProperty.InternalId || sourceProperty.AccountId == targetProperty.AccountId;
        }

        /// <summary>
        /// Creates a collection that implements the <see cref="IAttachedPropertyCollection" /> interface.
        /// </summary>
        /// <returns></returns>
        public override IAttachedPropertyCollection CreateCollection()
        {
            return new WorkflowTrusteeReferenceCollection();
        }

        /// <summary>
        /// Gets a string representation of the attached properties.
        /// </summary>
        /// <returns>A window title bar "version" of the attached properties.</returns>
        protected internal override string GetSummaryOfAttachedProperties()
        {
            return base.GetSummaryOfAttachedProperties();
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
            // With no trustee selected nothing happens and the canvas is not refreshed.
            if (null == options.SelectedProperty)
            {
                return false;
            }

            try
            {
                WorkflowConnection con = options.WorkflowConnection;
                bool disposable = (null == con);

                if (disposable)
                {
                    con = WorkflowConnection.CreateDefaultConnection();
                }

                try
                {
                    WorkflowTrusteeReference reference = (WorkflowTrusteeReference)options.SelectedProperty;

                    List<TrusteeDirectory> directories = (List<TrusteeDirectory>)ActivityActions.GetTrusteeDirectories(con);
                    // The directory is looked up from the container's local directory collection
                    // by the reference's internal directory ID, then resolved to the server
                    // directory.
                    TrusteeDirectory provider = ActivityActions.GetTrusteeDirectory(AttachedPropertyUtils.GetTrusteeDirectories(Container).Find(reference.InternalDirectoryId));
                    Trustee current = ActivityActions.GetTrustee(reference.QualifiedName, directories);

                    // If the directory can no longer be resolved, no dialog is shown and no
                    // synchronize runs.
                    if (null != provider)
                    {
                        using (WorkflowUserSearchDialog dialog = new WorkflowUserSearchDialog())
                        {
                            dialog.SingleProfileMode = false;
                            List<ConnectionProfile> profilesForSingleDirectoryConfiguration = new List<ConnectionProfile>();
                            WorkflowUserSearchDialog.ProcessProfilesForSingleDirectoryConfiguration(dialog, provider, profilesForSingleDirectoryConfiguration, null);
                            dialog.SelectedProvider = provider;
                            dialog.SelectedUser = current;
                            dialog.FolderBrowse += new EventHandler(WorkflowUserSearchDialog.DefaultFolderBrowserHandler);
                            // Only OK takes the chosen trustee, from the same directory, into the
                            // reference; the canvas is then refreshed.
                            if (dialog.ShowDialogRtl(options.OwnerWindow) == DialogResult.OK && null != dialog.SelectedUser)
                            {
                                reference.QualifiedName = dialog.SelectedUser.QualifiedName;
                                reference.AccountName = dialog.SelectedUser.AccountName;
                                reference.DisplayName = dialog.SelectedUser.DisplayName;
                                Synchronize(options);
                                return true;
                            }
                        }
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
                ShortErrorDialog.ShowDialog(ex, options.OwnerWindow);
            }

            return false;
        }

        /// <summary>
        /// Called to transfer properties from one canvas to another.
        /// </summary>
        /// <param name="sourceCanvas">The source canvas.</param>
        /// <param name="targetCanvas">The target canvas.</param>
        /// <param name="sourceContainer">The source container.</param>
        /// <param name="targetContainer">The target container.</param>
        /// <param name="activities">The activities being transferred.</param>
        public override void TransferToCanvas(IWorkflowUI sourceCanvas, IWorkflowUI targetCanvas, IAttachedPropertyContainer sourceContainer, IAttachedPropertyContainer targetContainer, ReadOnlyCollection<IActivityProxyEx> activities)
        {
            base.TransferToCanvas(sourceCanvas, targetCanvas, sourceContainer, targetContainer, activities);
        }

        /// <summary>
        /// Used to copy additional attached properties from the source container to the target container. For
        /// example, if a trustee is transferred from one container to another, the referenced directory should
        /// also be transferred.
        /// </summary>
        /// <param name="sourceProperty">The property being transferred from the source container.</param>
        /// <param name="targetProperty">The property in the target container that was transferred.</param>
        /// <param name="sourceContainer">The source container, from where the property originated.</param>
        /// <param name="targetContainer">The target container, where the property ended up.</param>
        protected override void UpdateAdditionalPropertiesDuringCanvasTransfer(WorkflowTrusteeReference sourceProperty, WorkflowTrusteeReference targetProperty, IAttachedPropertyContainer sourceContainer, IAttachedPropertyContainer targetContainer, bool createdNew)
        {
            try
            {
                // does the local container have the collection
                WorkflowTrusteeDirectoryCollection sourceDirectories = AttachedPropertyUtils.GetTrusteeDirectories(sourceContainer, false);
                if (null != sourceDirectories)
                {
                    // does the target container have a destination collection
                    WorkflowTrusteeDirectoryCollection destinationDirectories = AttachedPropertyUtils.GetTrusteeDirectories(targetContainer, false);
                    // Creates the target's directory collection when it is missing, so the later
                    // lookup by name has a collection to search.
                    if (null == destinationDirectories)
                    {
                        // create it.
                        destinationDirectories = AttachedPropertyUtils.SynchronizeTrusteeDirectories(targetContainer, new PropertyDesignerOptions(), false);
                    }

                    WorkflowTrusteeDirectory sourceDirectory = sourceDirectories.Find(sourceProperty.InternalDirectoryId);

                    // is there a directory associated with this item?
                    if (null != sourceDirectory)
                    {
                        // try to find a target equivalent
                        WorkflowTrusteeDirectory targetDirectory = destinationDirectories.GetPropertyByName(sourceDirectory.Name);
                        // If no directory of that name exists in the target, a copy of the source
                        // directory is added to it under a new ID.
                        if (null == targetDirectory)
                        {
                            targetDirectory = (WorkflowTrusteeDirectory)sourceDirectory.Clone();
                            targetDirectory.InternalId = Guid.NewGuid().ToString();
                            destinationDirectories.Add(targetDirectory);
                        }

                        // update the reference
                        targetProperty.InternalDirectoryId = targetDirectory.InternalId;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged only, so the transfer goes on and the base update still
                // runs.
                ExceptionHandler.DiagnosticException(ex);
            }
            base.UpdateAdditionalPropertiesDuringCanvasTransfer(sourceProperty, targetProperty, sourceContainer, targetContainer, createdNew);
        }
    }
}
