namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// The kinds of server objects that linked properties refer to.
    /// </summary>
    public enum WorkflowExternalObjectType
    {
        Attachment,
        ConnectionProfile,
        DataSource,
        DistributedProcessingServer,
        EmailServer,
        FolderMap,
        Role,
        TrusteeDirectory,
        WebService,
        X509Certificate
    }
}
