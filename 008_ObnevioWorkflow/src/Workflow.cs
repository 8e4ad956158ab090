/*
 * Shared enumerations for the workflow designer: error severity, kinds of designer notifications,
 * kinds of metadata checked during validation, what triggered a validation form, and categories of
 * validation errors.
 */
namespace Obnevio.Workflow
{
    /// <summary>
    /// WorkflowValidator's errors carry an ErrorLevel; unique-error keys start with the level's
    /// name, so the same message at two levels counts as two errors.
    /// </summary>
    public enum ErrorLevel
    {
        None,       //Must remain in order of increasing importance
        DesignWarning,
        Warning,
        Error
    }

    /// <summary>
    /// Kinds of notification a designer can receive, covering server and connection changes,
    /// publish and delete results, searches and rules.
    /// </summary>
    public enum DesignerNotificationType
    {
        NoResult,   //Used to stop updating the workflow listing in the canvas when the user navigates into a subprocess
        Error,      //Used to report errors that need to be displayed to the user in a message box
        UpdateWorkflowListing,
        ServerChanged,
        ConnectionIssueOccurred,
        ConnectionIssueResolved,
        WorkflowsDeleted,
        WorkflowPublished,
        TemplatePublished,
        UpdateUserSearchListing,
        NewUserSearchFilter,
        UpdatedUserSearchFilter,
        MessageBox,
        TemplatesDeleted,
        TrusteeSearchResults,
        RefreshRules,
        RulesCreated,
        RulesDeleted,
        MigratedWorkflow,
        Composite,
        Custom
    }

    /// <summary>
    /// Kinds of metadata a validator can check; most members carry a description resource key
    /// through SRDescriptionAttribute.
    /// </summary>
    public enum MetadataType
    {
        [SRDescriptionAttribute("ValidationActionField")]
        Field,
        [SRDescriptionAttribute("ValidationActionTemplate")]
        Template,
        [SRDescriptionAttribute("ValidationActionTag")]
        Tag,
        [SRDescriptionAttribute("ValidationActionVolume")]
        Volume,
        Link,
        [SRDescriptionAttribute("ValidationActionUser")]
        User,
        [SRDescriptionAttribute("ValidationActionGroup")]
        Group,
        [SRDescriptionAttribute("ValidationActionTrustee")]
        Trustee,
        [SRDescriptionAttribute("ValidationActionDirectory")]
        TrusteeDirectory,
        [SRDescriptionAttribute("ValidationActionAttachment")]
        Attachment,
        [SRDescriptionAttribute("ValidationActionEmailServer")]
        EmailServer,
        [SRDescriptionAttribute("ValidationActionDps")]
        DistributedProcessingServer,
        [SRDescriptionAttribute("ValidationActionDataSource")]
        DataSource,
        Certificate,
        [SRDescriptionAttribute("ValidationActionDatabase")]
        Database,
        Workflow,
        Stamp
    }

    /// <summary>
    /// What caused a validation form to open: opening, publishing, a user request, or running the
    /// current workflow.
    /// </summary>
    public enum ValidationFormType
    {
        WorkflowOpened,
        WorkflowPublishing,
        UserRequested,
        RunCurrentWorkflow
    }

    /// <summary>
    /// Categories of validation error, mostly one per metadata kind, plus connection, setup,
    /// general and fault handler cases.
    /// </summary>
    public enum ValidationErrorType
    {
        ConnectionError,
        UserConnectionError,
        WorkflowConnectionError,
        FieldError,
        TemplateError,
        TagError,
        VolumeError,
        LinkError,
        UserError,
        GroupError,
        TrusteeError,
        AttachmentError,
        DataSourceError,
        EmailServerError,
        DistributedProcessingError,
        CertificateError,
        DatabaseError,
        WorkflowError,
        SetupError,
        StampError,
        UnknownError,
        General,
        FaultTypeCouldNotBeResolved,
        FaultHandlerWillNotExecute
    }
}
