/*
 * Enumerates kinds of attached property. Each of the first eleven members carries a display name
 * and an EnumDesigner attribute naming its collection type together with
 * IAttachedPropertyCollection. Custom and the members after it carry no attributes. No member sets
 * a value, so values follow declaration order from Profiles = 0.
 */
using System.Security.Permissions;

using Obnevio.Serialization;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Values are positional: DistributedProcessingServers is 10, Custom 11, Connected 12 and
    /// ActivityTypeTreeNodeCollection 23. Inserting or reordering a member renumbers everything
    /// after it.
    /// </summary>
    public enum AttachedPropertyType
    {
        [CommonWorkflowDisplayName( "ConnectionProfiles" )]
        [Obnevio.ComponentModel.EnumDesigner( typeof( WorkflowConnectionProfileCollection ), typeof( IAttachedPropertyCollection ) )]
        Profiles,

        [CommonWorkflowDisplayName( "EmailServers" )]
        [Obnevio.ComponentModel.EnumDesigner( typeof( EmailServerReferenceCollection ), typeof( IAttachedPropertyCollection ) )]
        EmailServers,

        [CommonWorkflowDisplayName( "Attachments" )]
        [Obnevio.ComponentModel.EnumDesigner( typeof( WorkflowAttachmentFileCollection ), typeof( IAttachedPropertyCollection ) )]
        Attachments,

        [CommonWorkflowDisplayName( "FolderCollections" )]
        [Obnevio.ComponentModel.EnumDesigner( typeof( WorkflowFolderMapCollection ), typeof( IAttachedPropertyCollection ) )]
        FolderMaps,

        [Obnevio.ComponentModel.EnumDesigner( typeof( WorkflowDataSourceCollection ), typeof( IAttachedPropertyCollection ) )]
        [CommonWorkflowDisplayName( "DataSources" )]
        DataSources,

        [Obnevio.ComponentModel.EnumDesigner( typeof( WorkflowTrusteeDirectoryCollection ), typeof( IAttachedPropertyCollection ) )]
        [CommonWorkflowDisplayName( "TrusteeDirectories" )]
        TrusteeDirectories,

        [Obnevio.ComponentModel.EnumDesigner( typeof( WorkflowTrusteeReferenceCollection ), typeof( IAttachedPropertyCollection ) )]
        [CommonWorkflowDisplayName( "Trustees" )]
        Trustees,

        [CommonWorkflowDisplayName( "X509Certificates" )]
        [Obnevio.ComponentModel.EnumDesigner( typeof( X509CertificateReferenceCollection ), typeof( IAttachedPropertyCollection ) )]
        X509Certificates,

        [Obnevio.ComponentModel.EnumDesigner( typeof( WorkflowWebServiceCollection ), typeof( IAttachedPropertyCollection ) )]
        [CommonWorkflowDisplayName( "WebServices" )]
        WebServices,

        [CommonWorkflowDisplayName( "ProcessRoles" )]
        [Obnevio.ComponentModel.EnumDesigner( typeof( WorkflowProcessRoleCollection ), typeof( IAttachedPropertyCollection ) )]
        ProcessRoles,

        [CommonWorkflowDisplayName( "DistributedProcessingServers" )]
        [Obnevio.ComponentModel.EnumDesigner( typeof( DistributedProcessingServerReferenceCollection ), typeof( IAttachedPropertyCollection ) )]
        DistributedProcessingServers,

        /// <summary>
        /// Unlike the eleven collection kinds before it, Custom carries no designer attribute.
        /// </summary>
        Custom,

        // kinds of activity properties that refer to an attached property (designers' ActivityPropertyType)
        Connected,
        SynchronizedId,
        PropertyId,
        /// <summary>
        /// String here is an enum member (value 15), not System.String.
        /// </summary>
        String,
        EntryMap,
        /// <summary>
        /// Trustee (17) is a separate member from Trustees (6).
        /// </summary>
        Trustee,
        WorkflowWebService,
        DataSource,
        TrusteeDirectory,
        DPSServerReference,
        ProcessRoleRelatedId,
        ActivityTypeTreeNodeCollection,
    }
}
