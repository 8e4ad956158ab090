/*
 * Extension methods on IAttachedPropertyContainer for reading, creating, replacing and refreshing
 * the typed collections a container holds. Most getters look a collection up by a fixed string key
 * and cast it to its concrete type; folder maps use an AttachedPropertyType value instead. When
 * asked, they create an empty collection and store it on the container. Each Synchronize wrapper
 * ensures the collection exists, then calls the shared Synchronize, which builds a designer for
 * the collection and returns any error instead of throwing. The wrapper either rethrows that error
 * wrapped in a new Exception or ignores it, depending on its flag. ShowManager opens the generic
 * manager dialog and returns the property selected there.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    public static class AttachedPropertyUtils
    {
        /// <summary>
        /// Read-only lookup: returns null when the container has no profile collection and does not
        /// create one.
        /// </summary>
        public static AttachedProperties.WorkflowConnectionProfileCollection GetProfiles(this IAttachedPropertyContainer container)
        {
            return GetProfiles(container, false);
        }

        /// <summary>
        /// With addIfNotFound true the result is never null, because a fresh empty collection is
        /// created and attached to the container. With false, a missing collection comes back as
        /// null.
        /// </summary>
        public static AttachedProperties.WorkflowConnectionProfileCollection GetProfiles(this IAttachedPropertyContainer container, bool addIfNotFound)
        {
            // The explicit cast throws InvalidCastException if something of another type is stored
            // under "ProfileCollection".
            AttachedProperties.WorkflowConnectionProfileCollection attachedContainer = (AttachedProperties.WorkflowConnectionProfileCollection)container.GetAttachedPropertyContainer("ProfileCollection");
            if (attachedContainer == null)
            {
                if (addIfNotFound)
                {
                    attachedContainer = new AttachedProperties.WorkflowConnectionProfileCollection();
                    // Stored before returning, so later lookups return this same instance instead
                    // of creating another.
                    container.SetPropertyCollection(attachedContainer);
                }
            }

            return attachedContainer;
        }

        /// <summary>
        /// SetPropertyCollection receives only the collection, so the collection itself must
        /// identify the slot it fills.
        /// </summary>
        public static void SetProfiles(this IAttachedPropertyContainer container, AttachedProperties.WorkflowConnectionProfileCollection collection)
        {
            container.SetPropertyCollection(collection);
        }

        public static AttachedProperties.X509CertificateReferenceCollection GetCertificates(this IAttachedPropertyContainer container)
        {
            return GetCertificates(container, false);
        }

        /// <summary>
        /// Same lookup-or-create rule as GetProfiles, keyed by
        /// "X509CertificateReferenceCollection".
        /// </summary>
        public static AttachedProperties.X509CertificateReferenceCollection GetCertificates(this IAttachedPropertyContainer container, bool addIfNotFound)
        {
            AttachedProperties.X509CertificateReferenceCollection attachedContainer = (AttachedProperties.X509CertificateReferenceCollection)container.GetAttachedPropertyContainer(
                "X509CertificateReferenceCollection");
            if (attachedContainer == null)
            {
                if (addIfNotFound)
                {
                    attachedContainer = new AttachedProperties.X509CertificateReferenceCollection();
                    container.SetPropertyCollection(attachedContainer);
                }
            }

            return attachedContainer;
        }

        /// <summary>
        /// Creates the collection if needed, so the result is not null. It is returned even after a
        /// failed synchronize unless throwIfError is set.
        /// </summary>
        public static AttachedProperties.X509CertificateReferenceCollection SynchronizeCertificates(this IAttachedPropertyContainer container, AttachedProperties.PropertyDesignerOptions options, bool throwIfError = false)
        {
            AttachedProperties.X509CertificateReferenceCollection certificates = container.GetCertificates(true);
            // Synchronize returns the failure as an Exception value; null means success.
            Exception ex = certificates.Synchronize(container, options);
            if (ex != null)
            {
                if (throwIfError)
                {
                    // The new Exception keeps the original as InnerException and repeats its
                    // message, so callers see the same text either way.
                    throw new Exception(ex.Message, ex);
                }
            }

            return certificates;
        }

        /// <summary>
        /// Despite the name, this overload stores a certificate collection; overload resolution by
        /// argument type picks it over the attachment version.
        /// </summary>
        public static void SetAttachments(this IAttachedPropertyContainer container, AttachedProperties.X509CertificateReferenceCollection certificates)
        {
            container.SetPropertyCollection(certificates);
        }

        public static AttachedProperties.WorkflowAttachmentFileCollection GetAttachments(this IAttachedPropertyContainer container)
        {
            return GetAttachments(container, false);
        }

        /// <summary>
        /// Attachment counterpart of SynchronizeCertificates; by default errors are ignored and the
        /// collection is still returned.
        /// </summary>
        public static AttachedProperties.WorkflowAttachmentFileCollection SynchronizeAttachments(this IAttachedPropertyContainer container, AttachedProperties.PropertyDesignerOptions options, bool throwIfError = false)
        {
            AttachedProperties.WorkflowAttachmentFileCollection fileCollection = container.GetAttachments(true);
            Exception ex = fileCollection.Synchronize(container, options);
            if (ex != null)
            {
                if (throwIfError)
                {
                    throw new Exception(ex.Message, ex);
                }
            }

            return fileCollection;
        }

        /// <summary>
        /// Lookup-or-create keyed by "AttachmentCollection".
        /// </summary>
        public static AttachedProperties.WorkflowAttachmentFileCollection GetAttachments(this IAttachedPropertyContainer container, bool addIfNotFound)
        {
            AttachedProperties.WorkflowAttachmentFileCollection attachedContainer = (AttachedProperties.WorkflowAttachmentFileCollection)container.GetAttachedPropertyContainer(
                "AttachmentCollection");
            if (attachedContainer == null)
            {
                if (addIfNotFound)
                {
                    attachedContainer = new AttachedProperties.WorkflowAttachmentFileCollection();
                    container.SetPropertyCollection(attachedContainer);
                }
            }

            return attachedContainer;
        }

        public static void SetAttachments(this IAttachedPropertyContainer container, AttachedProperties.WorkflowAttachmentFileCollection attachments)
        {
            container.SetPropertyCollection(attachments);
        }

        /// <summary>
        /// Returns null when no trustee collection exists; use the two-argument overload to create
        /// one.
        /// </summary>
        public static AttachedProperties.WorkflowTrusteeReferenceCollection GetTrustees(this IAttachedPropertyContainer container)
        {
            return GetTrustees(container, false);
        }

        /// <summary>
        /// Lookup-or-create keyed by "TrusteeReferenceCollection".
        /// </summary>
        public static AttachedProperties.WorkflowTrusteeReferenceCollection GetTrustees(this IAttachedPropertyContainer container, bool addIfNotFound)
        {
            AttachedProperties.WorkflowTrusteeReferenceCollection attachedContainer = (AttachedProperties.WorkflowTrusteeReferenceCollection)container.GetAttachedPropertyContainer(
                "TrusteeReferenceCollection");
            if (attachedContainer == null)
            {
                if (addIfNotFound)
                {
                    attachedContainer = new AttachedProperties.WorkflowTrusteeReferenceCollection();
                    container.SetPropertyCollection(attachedContainer);
                }
            }

            return attachedContainer;
        }

        public static AttachedProperties.WorkflowTrusteeDirectoryCollection GetTrusteeDirectories(this IAttachedPropertyContainer container)
        {
            return GetTrusteeDirectories(container, false);
        }

        /// <summary>
        /// Lookup-or-create keyed by "TrusteeDirectoryCollection".
        /// </summary>
        public static AttachedProperties.WorkflowTrusteeDirectoryCollection GetTrusteeDirectories(this IAttachedPropertyContainer container, bool addIfNotFound)
        {
            AttachedProperties.WorkflowTrusteeDirectoryCollection attachedContainer = (AttachedProperties.WorkflowTrusteeDirectoryCollection)container.GetAttachedPropertyContainer(
                "TrusteeDirectoryCollection");
            if (attachedContainer == null)
            {
                if (addIfNotFound)
                {
                    attachedContainer = new AttachedProperties.WorkflowTrusteeDirectoryCollection();
                    container.SetPropertyCollection(attachedContainer);
                }
            }

            return attachedContainer;
        }

        /// <summary>
        /// The default throwError is false, so a failed directory refresh is silent unless the
        /// caller asks otherwise.
        /// </summary>
        public static AttachedProperties.WorkflowTrusteeDirectoryCollection SynchronizeTrusteeDirectories(this IAttachedPropertyContainer container, AttachedProperties.PropertyDesignerOptions options, bool throwError = false)
        {
            AttachedProperties.WorkflowTrusteeDirectoryCollection directories = container.GetTrusteeDirectories(true);
            Exception error = directories.Synchronize(container, options);
            if (throwError && error != null)
            {
                throw new Exception(error.Message, error);
            }
            return directories;
        }

        /// <summary>
        /// Returns null when the container holds no server collection.
        /// </summary>
        public static AttachedProperties.DistributedProcessingServerReferenceCollection GetDpsServers(this IAttachedPropertyContainer container)
        {
            return GetDpsServers(container, false);
        }

        /// <summary>
        /// Unlike the other Synchronize wrappers here, throwError defaults to true, so a failed
        /// refresh throws unless the caller passes false.
        /// </summary>
        public static AttachedProperties.DistributedProcessingServerReferenceCollection SynchronizeDpsServers(this IAttachedPropertyContainer container, AttachedProperties.PropertyDesignerOptions options, bool throwError = true)
        {
            AttachedProperties.DistributedProcessingServerReferenceCollection servers = container.GetDpsServers(true);
            Exception error = servers.Synchronize(container, options);
            if (throwError && error != null)
            {
                throw new Exception(error.Message, error);
            }
            return servers;
        }

        /// <summary>
        /// Lookup-or-create keyed by "DistributedProcessingServerReferenceCollection".
        /// </summary>
        public static AttachedProperties.DistributedProcessingServerReferenceCollection GetDpsServers(this IAttachedPropertyContainer container, bool addIfNotFound)
        {
            AttachedProperties.DistributedProcessingServerReferenceCollection attachedContainer = (AttachedProperties.DistributedProcessingServerReferenceCollection)container.GetAttachedPropertyContainer(
                "DistributedProcessingServerReferenceCollection");
            if (attachedContainer == null)
            {
                if (addIfNotFound)
                {
                    attachedContainer = new AttachedProperties.DistributedProcessingServerReferenceCollection();
                    container.SetPropertyCollection(attachedContainer);
                }
            }

            return attachedContainer;
        }

        public static void SetDistributedProcessingServers(this IAttachedPropertyContainer container, AttachedProperties.DistributedProcessingServerReferenceCollection servers)
        {
            container.SetPropertyCollection(servers);
        }

        /// <summary>
        /// Plain lookup; null when absent.
        /// </summary>
        public static AttachedProperties.EmailServerReferenceCollection GetEmailServers(this IAttachedPropertyContainer container)
        {
            return GetEmailServers(container, false);
        }

        /// <summary>
        /// Ensures the email-server collection exists and refreshes it through
        /// EmailServerReferenceDesigner, whose server query lists every configured email server.
        /// </summary>
        public static AttachedProperties.EmailServerReferenceCollection SynchronizeEmailServers(this IAttachedPropertyContainer container, AttachedProperties.PropertyDesignerOptions options, bool throwError = false)
        {
            AttachedProperties.EmailServerReferenceCollection servers = container.GetEmailServers(true);
            Exception error = servers.Synchronize(container, options);
            if (throwError && error != null)
            {
                throw new Exception(error.Message, error);
            }
            return servers;
        }

        public static AttachedProperties.EmailServerReferenceCollection GetEmailServers(this IAttachedPropertyContainer container, bool addIfNotFound)
        {
            // The key matches EmailServerReferenceDesigner.PropertyName, which ties this getter to
            // that designer.
            AttachedProperties.EmailServerReferenceCollection attachedContainer = (AttachedProperties.EmailServerReferenceCollection)container.GetAttachedPropertyContainer(
                "EmailServerReferenceCollection");
            if (attachedContainer == null)
            {
                if (addIfNotFound)
                {
                    attachedContainer = new AttachedProperties.EmailServerReferenceCollection();
                    container.SetPropertyCollection(attachedContainer);
                }
            }

            return attachedContainer;
        }

        public static void SetEmailServers(this IAttachedPropertyContainer container, AttachedProperties.EmailServerReferenceCollection servers)
        {
            container.SetPropertyCollection(servers);
        }

        /// <summary>
        /// Plain lookup of the data-source collection; null when absent.
        /// </summary>
        public static AttachedProperties.WorkflowDataSourceCollection GetDataSources(this IAttachedPropertyContainer container)
        {
            return GetDataSources(container, false);
        }

        /// <summary>
        /// Errors are ignored by default; the collection is returned either way.
        /// </summary>
        public static AttachedProperties.WorkflowDataSourceCollection SynchronizeDataSources(this IAttachedPropertyContainer container, AttachedProperties.PropertyDesignerOptions options, bool throwError = false)
        {
            AttachedProperties.WorkflowDataSourceCollection servers = container.GetDataSources(true);
            Exception error = servers.Synchronize(container, options);
            if (throwError && error != null)
            {
                throw new Exception(error.Message, error);
            }
            return servers;
        }

        /// <summary>
        /// Lookup-or-create keyed by "WorkflowDataSourceCollection".
        /// </summary>
        public static AttachedProperties.WorkflowDataSourceCollection GetDataSources(this IAttachedPropertyContainer container, bool addIfNotFound)
        {
            AttachedProperties.WorkflowDataSourceCollection attachedContainer = (AttachedProperties.WorkflowDataSourceCollection)container.GetAttachedPropertyContainer(
                "WorkflowDataSourceCollection");
            if (attachedContainer == null)
            {
                if (addIfNotFound)
                {
                    attachedContainer = new AttachedProperties.WorkflowDataSourceCollection();
                    container.SetPropertyCollection(attachedContainer);
                }
            }

            return attachedContainer;
        }

        public static void SetDataSources(this IAttachedPropertyContainer container, AttachedProperties.WorkflowDataSourceCollection dataSources)
        {
            container.SetPropertyCollection(dataSources);
        }

        /// <summary>
        /// Plain lookup of the web-service collection; null when absent.
        /// </summary>
        public static AttachedProperties.WorkflowWebServiceCollection GetWebServices(this IAttachedPropertyContainer container)
        {
            return GetWebServices(container, false);
        }

        /// <summary>
        /// Same ensure-then-synchronize sequence as the other wrappers, applied to web services.
        /// </summary>
        public static AttachedProperties.WorkflowWebServiceCollection SynchronizeWebServices(this IAttachedPropertyContainer container, AttachedProperties.PropertyDesignerOptions options, bool throwError = false)
        {
            AttachedProperties.WorkflowWebServiceCollection servers = container.GetWebServices(true);
            Exception error = servers.Synchronize(container, options);
            if (throwError && error != null)
            {
                throw new Exception(error.Message, error);
            }
            return servers;
        }

        /// <summary>
        /// Lookup-or-create keyed by "WorkflowWebServiceCollection".
        /// </summary>
        public static AttachedProperties.WorkflowWebServiceCollection GetWebServices(this IAttachedPropertyContainer container, bool addIfNotFound)
        {
            AttachedProperties.WorkflowWebServiceCollection attachedContainer = (AttachedProperties.WorkflowWebServiceCollection)container.GetAttachedPropertyContainer(
                "WorkflowWebServiceCollection");
            if (attachedContainer == null)
            {
                if (addIfNotFound)
                {
                    attachedContainer = new AttachedProperties.WorkflowWebServiceCollection();
                    container.SetPropertyCollection(attachedContainer);
                }
            }

            return attachedContainer;
        }

        public static void SetWebServices(this IAttachedPropertyContainer container, AttachedProperties.WorkflowWebServiceCollection webServices)
        {
            container.SetPropertyCollection(webServices);
        }

        /// <summary>
        /// Unlike the other one-argument getters, this passes true, so calling it creates and
        /// attaches an empty folder-map collection when none exists.
        /// </summary>
        public static AttachedProperties.WorkflowFolderMapCollection GetFolderMaps(this IAttachedPropertyContainer container)
        {
            return GetFolderMaps(container, true);
        }

        public static AttachedProperties.WorkflowFolderMapCollection GetFolderMaps(this IAttachedPropertyContainer container, bool addIfNotFound)
        {
            // Folder maps are looked up by AttachedPropertyType.FolderMaps rather than by a string
            // key.
            AttachedProperties.WorkflowFolderMapCollection attachedContainer = (AttachedProperties.WorkflowFolderMapCollection)container.GetAttachedPropertyContainer(AttachedProperties.AttachedPropertyType.FolderMaps);
            // A null result can only reach the caller when addIfNotFound is false.
            if (attachedContainer == null)
            {
                if (addIfNotFound)
                {
                    attachedContainer = new AttachedProperties.WorkflowFolderMapCollection();
                    container.SetPropertyCollection(attachedContainer);
                }
            }

            return attachedContainer;
        }

        public static void SetFolderMaps(this IAttachedPropertyContainer container, AttachedProperties.WorkflowFolderMapCollection folderMaps)
        {
            container.SetPropertyCollection(folderMaps);
        }

        /// <summary>
        /// Plain lookup of the process-role collection; null when absent.
        /// </summary>
        public static AttachedProperties.WorkflowProcessRoleCollection GetProcessRoles(this IAttachedPropertyContainer container)
        {
            return GetProcessRoles(container, false);
        }

        public static AttachedProperties.WorkflowProcessRoleCollection GetProcessRoles(this IAttachedPropertyContainer container, bool addIfNotFound)
        {
            // Process roles are stored under "RolesCollection".
            AttachedProperties.WorkflowProcessRoleCollection attachedContainer = (AttachedProperties.WorkflowProcessRoleCollection)container.GetAttachedPropertyContainer("RolesCollection");
            if (attachedContainer == null)
            {
                if (addIfNotFound)
                {
                    attachedContainer = new AttachedProperties.WorkflowProcessRoleCollection();
                    container.SetPropertyCollection(attachedContainer);
                }
            }

            return attachedContainer;
        }

        /// <summary>
        /// This overload takes a process-role collection, so it stores roles even though it shares
        /// the web-service setter's name.
        /// </summary>
        public static void SetWebServices(this IAttachedPropertyContainer container, AttachedProperties.WorkflowProcessRoleCollection processRoles)
        {
            container.SetPropertyCollection(processRoles);
        }

        /// <summary>
        /// Opens the manager modally and returns the property selected in it after it closes, which
        /// may be null.
        /// </summary>
        public static AttachedProperties.IAttachedProperty ShowManager(
            this IAttachedPropertyContainer container,
            IActivityProxyEx contextActivity,
            AttachedProperties.PropertyDesignerOptions options,
            AttachedProperties.GenericManagerOptions managerOptions,
            AttachedProperties.IAttachedPropertyCollection defaultCollection = null)
        {
            using (UI.AttachedProperties.GenericManagerDialog dialog = new UI.AttachedProperties.GenericManagerDialog(contextActivity))
            {
                // A null HelpTopic in options leaves the dialog's own HelpTopic untouched.
                if (options.HelpTopic != null)
                {
                    dialog.HelpTopic = options.HelpTopic;
                }

                dialog.Options = options;
                // Without manager options, the dialog is limited to the selected collection
                // whenever a default collection is passed. With options, it is limited unless
                // ShowOtherCollections is true.
                dialog.SelectedCollectionEditOnly = managerOptions == null ? defaultCollection != null : !managerOptions.ShowOtherCollections;
                dialog.InstructionText = managerOptions != null ? managerOptions.InstructionText : null;
                // Without manager options there is no instruction text and no automatic add for an
                // empty collection.
                dialog.AutoAddIfEmpty = managerOptions != null ? managerOptions.AutoAddIfEmpty : false;
                if (managerOptions != null && !String.IsNullOrEmpty(managerOptions.Title))
                {
                    dialog.Text = managerOptions.Title;
                }

                // May be null when no default collection was given.
                dialog.SelectedCollection = defaultCollection;
                dialog.ReadOnly = options.ReadOnly;

                // Blocks until the dialog closes; the return value of ShowDialogRtl is not
                // examined.
                dialog.ShowDialogRtl(options.OwnerWindow);

                return dialog.SelectedLocalProperty;
            }
        }

        /// <summary>
        /// Shared by every Synchronize wrapper above. It gets a designer for the collection from
        /// the container and returns the designer's error, or null, without throwing itself.
        /// </summary>
        public static Exception Synchronize(this AttachedProperties.IAttachedPropertyCollection collection, IAttachedPropertyContainer container, AttachedProperties.PropertyDesignerOptions options)
        {
            var designer = container.CreateDesigner(collection);
            return designer.Synchronize(options);
        }
    }
}
