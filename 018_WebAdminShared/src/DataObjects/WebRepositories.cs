/*
 * Describes repository setup: database connection details, repository options and named email
 * properties. WebDatabaseInfo and WebRepositoryOption each declare HasPriConfigureSettings and
 * RepositoryPath themselves rather than sharing a base class.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebDatabaseInfo
    {
        public bool HasPriConfigureSettings;
        public String RepositoryPath;
        public String Driver;
        public String DataSource;
        public String DatabaseName;
        public String UserName;
        public bool IsTrustedAuthUsed;
    }

    [Serializable]
    public class WebRepositoryOption
    {
        public bool HasPriConfigureSettings;
        public String RepositoryPath;
        public bool OverWrite;
        /// <summary>
        /// A plain int with no range check.
        /// </summary>
        public int NumberOfWipePasses;
        public int ConflictNumberWidth;
        public bool SaveStickyNoteHistory;
        public String SearchCollationRule;
        public bool BackgroundThumbnailGenerator;
        /// <summary>
        /// Uses AccessControlTrusee, the same type WebFieldSecurity uses for its trustee.
        /// </summary>
        public AccessControlTrusee DefaultEntryOwner;
        public AttachmentOption AttachOption;
        public bool ApplyEMailField;
        public bool FileDistributionList;
        public String DefaultTemplate;
        /// <summary>
        /// Each property pairs an ID and name with an EmailProperty value.
        /// </summary>
        public WebProperty[] Properties;
        public string[] TemplateNames;
        public bool HasManageRMPrivilege;
        public bool RequireUniqueSeriesCode;
        public bool TransferOrAccessionToNARA;
        /// <summary>
        /// IdleDisconnect and NumberOfInactivityMinute are separate fields; the minute count is
        /// kept even when the flag is off.
        /// </summary>
        public bool IdleDisconnect;
        public int NumberOfInactivityMinute;
        public bool DisplayLastLogin;
        public int CounterTokenValue;
        public bool VersionTracking;
        public bool AlwaysRedactForWebLink;
    }

    [Serializable]
    public class WebProperty
    {
        public String ID;
        public String Name;
        public EmailProperty Value;
    }
}
