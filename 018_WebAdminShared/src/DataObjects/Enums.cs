/*
 * Enumerations and two small structs used by the data classes, covering server status and service
 * actions, access rights, trustee status, database kind, email properties, alerts, clipboard
 * object kinds, search index status, scheduled agent settings, and distributed node and job
 * states. Members without an explicit value are numbered from 0 in declaration order, so the first
 * member is what an unset field holds. Reordering members changes their numbers, which changes
 * numeric values written by binary serialization, while XmlSerializer writes member names. Several
 * enums hold single-bit values meant to be combined with |; only three carry [Flags], and that
 * attribute affects ToString and parsing but not the arithmetic.
 */
using System;

namespace WebAdminShared.DataObjects
{
#region DataSet Type

    [Serializable]
    public enum DataSetType{Small,Medium,Huge}

#endregion
#region Server

    /// <summary>
    /// Being a struct, the value is copied on assignment, so changing a copy leaves the original as
    /// it was.
    /// </summary>
    [Serializable]
    public struct RegisterServerReturnValue
    {
        #region Fields

        public string ServerName;
        public bool HasAdministratorAccess;

        #endregion
    }

    /// <summary>
    /// Running is the zero value, so an unset ServerStatus field reads as Running, not Unknown.
    /// </summary>
    [Serializable]
    public enum ServerStatus
    {
        Running,
        Stopped,
        Hung,
        Unknown,
        StopPending,
        StartPending
    }

    [Serializable]
    public enum SERVICE_CALLBACK_METHODS
    {
        GetStatus,
        Stop,
        Start,
    }

    [Serializable]
    public struct LicF
    {
        public string LT;
        public int W;
        public int AAT;
        public int AT;
        public int DS;
        public int RM;
        public int EAT;
        public int AA;
    }
    [Serializable]
    public enum ServerType
    {
        Classic,
        Rio,
        Avante
    }

    /// <summary>
    /// Allow is the zero value, so a field of this type that was never set reads as Allow.
    /// </summary>
    [Serializable]
    public enum AccessRightType
    {
        Allow,
        Deny,
        NotSet,
        Unknow,
        Invisible
    }

    public enum ImageFormat
    {
        BMP,
        PNG,
        TIFF
    }

    [Serializable]
    public enum AttachmentOption
    {
        LeaveInEmailDocument,
        FileSeparately,
        LeaveInAndFileCopy
    }
  
    [Serializable]
    public enum AuthType
    {
        None,
        Windows,
        Obnevio,
    }

    /// <summary>
    /// Explicit numbers make NOSET the default, so an unset field reads as neither TRUE nor FALSE.
    /// </summary>
    [Serializable]
    public enum PType
    {
        NOSET = 0,
        TRUE = 1,
        FALSE = 2,
    }

    public enum TrusteeStatus
    {
        Active,
        Inactive
    }

    [Serializable]
    public enum VolPathType
    {
        Fixed, Removable
    }

    public enum DbmsType
    {
        SqlServer,
        Oracle,
    }

    /// <summary>
    /// NONE is 0 and so is the value of any unset field of this type.
    /// </summary>
    [Serializable]
    public enum EmailProperty
    {
        NONE = 0, //Default case, if not field choosen
        SENDER = 1, //Sender's Name
        SENDER_EMAIL = 2, //Sender's email
        QFA_RECIPIENTS = 3, //qfa recipients Name
        CCS = 4, //Carbon Copy Recipients name
        BCCS = 5, //Blind Carbon Copy Recipients (mail server may exclude)
        RECIPIENT_EMIAL = 6, //recipient email
        SUBJECT = 7, //Email Subject
        TIME_SENT = 8, //emial's Sent time
        TIME_RECEIVED = 9, //email's received time
        PRIORITY = 10, //email's priority , VERY LOW ... HIGH
    }
    #region Alert

    [Serializable]
    public enum AlertType
    {
        FullLicensesUsed,
        RetrievalLicensesUsed,
        PublicPortalLicensesUsed,
        ServerNotRunning,
        SearchServiceNotRunning
    }
#endregion
#endregion

#region LF user
    [Serializable]
    public enum AttrConflictReolution
    {
        Replace,
        Retain,
        ReturnErrorStop,
        ReturnErrorContinue,
        Cancel,
    }
    [Serializable]
    public enum ConflictReolution
    {
        NotExistCreate,
        AlwaysCreate,
        Update,
        UpdateCreate,
    }
    [Serializable]
    public enum NamedUsersDevicesType
    {
        LFNamedUser,
        NamedUser,
        NamedDevice
    }
#endregion

#region Window & LDAP

#endregion
#region Client control
    [Serializable]
    public enum ClipboardObjectType
    {
        Field,
        Template,
        Tag,
        DocLink,
        PublicStamp,
        ObnevioUsers,
        ObnevioGroups,
        WindowsAccounts,
        LdapAccounts,
        NamedUsers,
        Location,
        Cycle,
        Cutoff,
        RetSchedule,
        Event
    }
#endregion

#region Query Engine

    [Serializable]
    public enum IndexStatus {Stopped, Idle, Indexing, Paused, Unknown, ErrorState, CouldNotContactService}

#endregion

#region Agent

    /// <summary>
    /// As with ServerStatus, an unset field reads as Running rather than Unknown.
    /// </summary>
    public enum QFAServerStatus
    {
        Running,
        Stopped,
        Unknown
    }

    public enum QFAScheduleStatus
    {
        NeverRun,
        Active,
        Running,
        Unlinked,
        Disabled,
        Expired,
        UnlinkedTask,
        Finished,
        Queued
    }

    /// <summary>
    /// The numbering skips 2 and 4; casting either number produces a value with no named member,
    /// which ToString prints as the bare number.
    /// </summary>
    public enum QFALoggingLevel { Critical = 0, Low = 1, Medium = 3, High = 5, DiagnosticError = 6, Diagnostic = 7 }

    /// <summary>
    /// Each option is its own bit, so options combine; for example ScanPages | StoreDocuments |
    /// SendsEmail is 0x0001 + 0x0002 + 0x0010 = 0x13, and HasFlag(StoreDocuments) is true for it.
    /// </summary>
    [Flags]
    public enum QFAScheduleOptionFlags
    {
        None = 0,
        ScanPages = 0x0001,
        StoreDocuments = 0x0002,
        SendsEmail = 0x0010,
        SendEmailOnErrors = 0x0020,
        SendEmailIfInactive = 0x0040,
        StartTask = 0x0100,
        StartTaskIfError = 0x0200,
        StartTaskIfInactive = 0x0400
    }

    /// <summary>
    /// RunOnce is 0 and OnLogon is 7, while None is 1000, so an unset field reads as RunOnce, not
    /// None.
    /// </summary>
    public enum QFATriggerType
    {
        RunOnce,
        RunDaily,
        RunWeekly,
        RunMonthly,
        RunMonthlyDOW,
        OnIdle,
        OnSystemStart,
        OnLogon,
        None = 1000

    }

    /// <summary>
    /// The values are single bits without [Flags], so they can still be combined: Monday | Friday
    /// is 0x22, and ToString prints 34 for it.
    /// </summary>
    public enum QFADaysOfTheWeek
    {
        None = 0,
        Sunday = 0x01,
        Monday = 0x02,
        Tuesday = 0x04,
        Wednesday = 0x08,
        Thursday = 0x10,
        Friday = 0x20,
        Saturday = 0x40
    }

    /// <summary>
    /// The bit values match QFADaysOfTheWeek one for one, so casting between the two enums keeps
    /// every day; for example Tuesday is 0x04 in both.
    /// </summary>
    public enum QFATimerDays
    {
        None = 0,
        Sunday = 0x01,
        Monday = 0x02,
        Tuesday = 0x04,
        Wednesday = 0x08,
        Thursday = 0x10,
        Friday = 0x20,
        Saturday = 0x40
    }

    public enum QFAWhichWeek
    {
        None,
        FirstWeek,
        SecondWeek,
        ThirdWeek,
        FourthWeek,
        LastWeek
    }

    /// <summary>
    /// None is 0 as the first member; all twelve months together make 0x0FFF, which is 4095.
    /// </summary>
    public enum QFAMonthsOfTheYear
    {
        None,
        January = 0x0001,
        February = 0x0002,
        March = 0x0004,
        April = 0x0008,
        May = 0x0010,
        June = 0x0020,
        July = 0x0040,
        August = 0x0080,
        September = 0x0100,
        October = 0x0200,
        November = 0x0400,
        December = 0x0800
    }

    /// <summary>
    /// QFA Agent HTTP API enums
    /// </summary>
    public enum QFAsyncOperationStatus
    {
        NotStarted,
        Running,
        RunningProgressAvailable,
        Finished,
        Canceled
    }

    /// <summary>
    /// All is int.MaxValue, which sets every bit from 0 to 30, so All &amp; Errors equals Errors
    /// and a check for any single bit succeeds.
    /// </summary>
    [Flags]
    public enum QFAEmailReportType
    {
        None = 0x00,
        Warnings = 0x01,
        Errors = 0x02,
        All = int.MaxValue
    }

    public enum QFAEventType
    {
        Information,
        Diagnostic,
        Error
    }

    /// <summary>
    /// Codes combine; for example Error | StorageError is 0x002 + 0x080 = 0x082, which is 130.
    /// </summary>
    [Flags]
    public enum QFALastRunStatusCode
    {
        None = 0x000,
        Success = 0x001,
        Error = 0x002,
        Inactive = 0x004,
        Killed = 0x008,
        Unstored = 0x010,
        Unidentified = 0x020,
        ProcessingError = 0x040,
        StorageError = 0x080,
        NoLogError = 0x100
    }
#endregion

#region Distributed processing [Removed]


#region A/P for Node management & job management

    public enum LFProductType
    {
        Webadmin,
        QFA,
        DPS
    }

    public enum DPAuthorizationRole
    {
        ReadWriteAdministrator,
        Client,
        InterNode,
        ReadOnlyAdministrator
    }

    public enum DPAuthenticationMode
    {
        None,
        Windows
    }

    public enum DPPrivacySecurityMode
    {
        None,
        WindowsTLS,
        CertificateSSL
    }


    /// <summary>
    /// InProgress is the zero value, so an unset job status reads as in progress.
    /// </summary>
    public enum DPJobStatus
    {
        InProgress,
        Done,
        HasFailed,
        IsCancelled,
        IsPaused,
        IsImpeded
    }

    public enum OperationStatus
    {
        Unknown,
        InProgress,
        Done,
        Failed
    }

    #region Error Code

    /// <summary>
    /// Unknown is 0 and so is what an unset error code field holds.
    /// </summary>
    public enum OperationErrorCode
    {
        Unknown,
        NodeAlreadyExists,
        ErrorInContactingNode,
        CouldNotFindAlternateNode,
        NodeNotFound,
        NodeBeingRemovedIsScheduler,
        AddressCouldNotBeResolved
    }
    #endregion

#endregion

#endregion
}
