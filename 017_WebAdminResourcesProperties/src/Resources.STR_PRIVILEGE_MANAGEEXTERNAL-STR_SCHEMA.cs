namespace WebAdminResources.Properties
{
    #region Using Directives


    #endregion

    public partial class Resources
    {
        public static string STR_PRIVILEGE_MANAGEEXTERNAL
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_MANAGEEXTERNAL", resourceCulture); }
        }

        public static string STR_PRIVILEGE_MANAGEEXTERNAL_DESCRIPTION
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_MANAGEEXTERNAL_DESCRIPTION", resourceCulture); }
        }

        public static string STR_PRIVILEGE_MANAGEFILTER
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_MANAGEFILTER", resourceCulture); }
        }

        public static string STR_PRIVILEGE_MANAGEFILTER_DESCRIPTION
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_MANAGEFILTER_DESCRIPTION", resourceCulture); }
        }

        public static string STR_PRIVILEGE_METADATA
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_METADATA", resourceCulture); }
        }

        public static string STR_PRIVILEGE_METADATA_DESCRIPTION
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_METADATA_DESCRIPTION", resourceCulture); }
        }

        public static string STR_PRIVILEGE_PURGE
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_PURGE", resourceCulture); }
        }

        public static string STR_PRIVILEGE_PURGE_DESCRIPTION
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_PURGE_DESCRIPTION", resourceCulture); }
        }

        public static string STR_PRIVILEGE_REPOSITORY
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_REPOSITORY", resourceCulture); }
        }

        public static string STR_PRIVILEGE_REPOSITORY_DESCRIPTION
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_REPOSITORY_DESCRIPTION", resourceCulture); }
        }

        public static string STR_PRIVILEGE_RM_DESCRIPTION
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_RM_DESCRIPTION", resourceCulture); }
        }

        public static string STR_PRIVILEGE_SETCOMMENT
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_SETCOMMENT", resourceCulture); }
        }

        public static string STR_PRIVILEGE_SETCOMMENT_DESCRIPTION
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_SETCOMMENT_DESCRIPTION", resourceCulture); }
        }

        public static string STR_PRIVILEGE_SETTRUSTEE
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_SETTRUSTEE", resourceCulture); }
        }

        public static string STR_PRIVILEGE_SETTRUSTEE_DESCRIPTION
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_SETTRUSTEE_DESCRIPTION", resourceCulture); }
        }

        public static string STR_PRIVILEGE_STAMPS
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_STAMPS", resourceCulture); }
        }

        public static string STR_PRIVILEGE_STAMPS_DESCRIPTION
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_STAMPS_DESCRIPTION", resourceCulture); }
        }

        public static string STR_PRIVILEGE_TAGS
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_TAGS", resourceCulture); }
        }

        public static string STR_PRIVILEGE_TAGS_DESCRIPTION
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_TAGS_DESCRIPTION", resourceCulture); }
        }

        public static string STR_PRIVILEGE_TRUSTEE
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_TRUSTEE", resourceCulture); }
        }

        public static string STR_PRIVILEGE_TRUSTEE_DESCRIPTION
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_TRUSTEE_DESCRIPTION", resourceCulture); }
        }

        public static string STR_PRIVILEGE_VOLUME
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_VOLUME", resourceCulture); }
        }

        public static string STR_PRIVILEGE_VOLUME_DESCRIPTION
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGE_VOLUME_DESCRIPTION", resourceCulture); }
        }

        public static string STR_PRIVILEGES
        {
            get
            { return ResourceManager.GetString("STR_PRIVILEGES", resourceCulture); }
        }

        public static string STR_PRODUCT_NAME
        {
            get
            { return ResourceManager.GetString("STR_PRODUCT_NAME", resourceCulture); }
        }

        public static string STR_PROFILE_LDAP_EXIST
        {
            get
            { return ResourceManager.GetString("STR_PROFILE_LDAP_EXIST", resourceCulture); }
        }

        public static string STR_PROVIDE_YOUR_SYSTEM_MANAGER_CREDENTIALS
        {
            get
            { return ResourceManager.GetString("STR_PROVIDE_YOUR_SYSTEM_MANAGER_CREDENTIALS", resourceCulture); }
        }

        public static string STR_PUBLIC_CONCURRENT_LICENSES_IN_USETOTAL
        {
            get
            { return ResourceManager.GetString("STR_PUBLIC_CONCURRENT_LICENSES_IN_USETOTAL", resourceCulture); }
        }

        public static string STR_PUBLIC_PORTAL_PROCESSORS_ASSIGNED
        {
            get
            { return ResourceManager.GetString("STR_PUBLIC_PORTAL_PROCESSORS_ASSIGNED", resourceCulture); }
        }

        public static string STR_PUBLIC_STAMPS
        {
            get
            { return ResourceManager.GetString("STR_PUBLIC_STAMPS", resourceCulture); }
        }

        public static string STR_PURGE_MULTI_ENTRY
        {
            get
            { return ResourceManager.GetString("STR_PURGE_MULTI_ENTRY", resourceCulture); }
        }

        public static string STR_PURGE_SINGLE_ENTRY
        {
            get
            { return ResourceManager.GetString("STR_PURGE_SINGLE_ENTRY", resourceCulture); }
        }

        public static string STR_PURGING_ENTRIES
        {
            get
            { return ResourceManager.GetString("STR_PURGING_ENTRIES", resourceCulture); }
        }

        public static string STR_PWD_NO_COMPLEXITY
        {
            get
            { return ResourceManager.GetString("STR_PWD_NO_COMPLEXITY", resourceCulture); }
        }

        public static string STR_PWD_PERIODIC_BASIS
        {
            get
            { return ResourceManager.GetString("STR_PWD_PERIODIC_BASIS", resourceCulture); }
        }

        public static string STR_PWD_POLICY
        {
            get
            { return ResourceManager.GetString("STR_PWD_POLICY", resourceCulture); }
        }

        public static string STR_PWD_REQUIREMENTS
        {
            get
            { return ResourceManager.GetString("STR_PWD_REQUIREMENTS", resourceCulture); }
        }

        public static string STR_PWD_SECURITY_LEVEL
        {
            get
            { return ResourceManager.GetString("STR_PWD_SECURITY_LEVEL", resourceCulture); }
        }

        public static string STR_QUERYING_LDAP
        {
            get
            { return ResourceManager.GetString("STR_QUERYING_LDAP", resourceCulture); }
        }

        public static string STR_QUERYING_LDAP_FOR_CHILDREN
        {
            get
            { return ResourceManager.GetString("STR_QUERYING_LDAP_FOR_CHILDREN", resourceCulture); }
        }

        public static string STR_QUICK_ERASE
        {
            get
            { return ResourceManager.GetString("STR_QUICK_ERASE", resourceCulture); }
        }

        public static string STR_QUICK_FIELDS_AGENT
        {
            get
            { return ResourceManager.GetString("STR_QUICK_FIELDS_AGENT", resourceCulture); }
        }

        public static string STR_QUICK_FIELDS_AGENT_SERVER
        {
            get
            { return ResourceManager.GetString("STR_QUICK_FIELDS_AGENT_SERVER", resourceCulture); }
        }

        public static string STR_READ
        {
            get
            { return ResourceManager.GetString("STR_READ", resourceCulture); }
        }

        public static string STR_READ_ONLY
        {
            get
            { return ResourceManager.GetString("STR_READ_ONLY", resourceCulture); }
        }

        public static string STR_READ_ONLY_VOLUME
        {
            get
            { return ResourceManager.GetString("STR_READ_ONLY_VOLUME", resourceCulture); }
        }

        public static string STR_READ_SECURITY
        {
            get
            { return ResourceManager.GetString("STR_READ_SECURITY", resourceCulture); }
        }

        public static string STR_READ_TEMPLATE_SECURITY
        {
            get
            { return ResourceManager.GetString("STR_READ_TEMPLATE_SECURITY", resourceCulture); }
        }

        public static string STR_READ_VOLUME_SECURITY
        {
            get
            { return ResourceManager.GetString("STR_READ_VOLUME_SECURITY", resourceCulture); }
        }

        public static string STR_READ_WRITE
        {
            get
            { return ResourceManager.GetString("STR_READ_WRITE", resourceCulture); }
        }

        public static string STR_READONLY_ACCESS
        {
            get
            { return ResourceManager.GetString("STR_READONLY_ACCESS", resourceCulture); }
        }

        public static string STR_READONLY_HYPER
        {
            get
            { return ResourceManager.GetString("STR_READONLY_HYPER", resourceCulture); }
        }

        public static string STR_READWRITE_HYPER
        {
            get
            { return ResourceManager.GetString("STR_READWRITE_HYPER", resourceCulture); }
        }

        public static string STR_READY
        {
            get
            { return ResourceManager.GetString("STR_READY", resourceCulture); }
        }

        public static string STR_REAL_NAME
        {
            get
            { return ResourceManager.GetString("STR_REAL_NAME", resourceCulture); }
        }

        public static string STR_REASON_PRAMETER
        {
            get
            { return ResourceManager.GetString("STR_REASON_PRAMETER", resourceCulture); }
        }

        public static string STR_REASONS
        {
            get
            { return ResourceManager.GetString("STR_REASONS", resourceCulture); }
        }

        public static string STR_RECIPIENT_EMIAL
        {
            get
            { return ResourceManager.GetString("STR_RECIPIENT_EMIAL", resourceCulture); }
        }

        public static string STR_RECIPIENTS
        {
            get
            { return ResourceManager.GetString("STR_RECIPIENTS", resourceCulture); }
        }

        public static string STR_RECORD_MANAGEMENT
        {
            get
            { return ResourceManager.GetString("STR_RECORD_MANAGEMENT", resourceCulture); }
        }

        public static string STR_RECORD_SERIES
        {
            get
            { return ResourceManager.GetString("STR_RECORD_SERIES", resourceCulture); }
        }

        public static string STR_RECYCLE_BIN
        {
            get
            { return ResourceManager.GetString("STR_RECYCLE_BIN", resourceCulture); }
        }

        public static string STR_REDACT_FOR_WEB_LINK
        {
            get
            { return ResourceManager.GetString("STR_REDACT_FOR_WEB_LINK", resourceCulture); }
        }

        public static string STR_REDACT_FOR_WEB_LINK_DESCRIPTION
        {
            get
            { return ResourceManager.GetString("STR_REDACT_FOR_WEB_LINK_DESCRIPTION", resourceCulture); }
        }

        public static string STR_REFRESH
        {
            get
            { return ResourceManager.GetString("STR_REFRESH", resourceCulture); }
        }

        public static string STR_REFRESH_SERVER_STATUS
        {
            get
            { return ResourceManager.GetString("STR_REFRESH_SERVER_STATUS", resourceCulture); }
        }

        public static string STR_REGENERATE
        {
            get
            { return ResourceManager.GetString("STR_REGENERATE", resourceCulture); }
        }

        public static string STR_REGISTER
        {
            get
            { return ResourceManager.GetString("STR_REGISTER", resourceCulture); }
        }

        public static string STR_REGISTER_OBNEVIO_SERVER
        {
            get
            { return ResourceManager.GetString("STR_REGISTER_OBNEVIO_SERVER", resourceCulture); }
        }

        public static string STR_REGISTER_NEW_EXTERNAL_TABLE
        {
            get
            { return ResourceManager.GetString("STR_REGISTER_NEW_EXTERNAL_TABLE", resourceCulture); }
        }

        public static string STR_REGISTER_QFA_SUCCESSFULLY
        {
            get
            { return ResourceManager.GetString("STR_REGISTER_QFA_SUCCESSFULLY", resourceCulture); }
        }

        public static string STR_REGISTER_QUICK_FIELDS_AGENT
        {
            get
            { return ResourceManager.GetString("STR_REGISTER_QUICK_FIELDS_AGENT", resourceCulture); }
        }

        public static string STR_REGISTER_REPOSITORY
        {
            get
            { return ResourceManager.GetString("STR_REGISTER_REPOSITORY", resourceCulture); }
        }

        public static string STR_REGISTER_SCHEDULER_SUCCESSFULLY
        {
            get
            { return ResourceManager.GetString("STR_REGISTER_SCHEDULER_SUCCESSFULLY", resourceCulture); }
        }

        public static string STR_REGISTER_SERVER
        {
            get
            { return ResourceManager.GetString("STR_REGISTER_SERVER", resourceCulture); }
        }

        public static string STR_REGISTER_SERVER_SUCCESSFULLY
        {
            get
            { return ResourceManager.GetString("STR_REGISTER_SERVER_SUCCESSFULLY", resourceCulture); }
        }

        public static string STR_REGISTERED
        {
            get
            { return ResourceManager.GetString("STR_REGISTERED", resourceCulture); }
        }

        public static string STR_REGULAR_EXPRESSION_CONSTRAINT
        {
            get
            { return ResourceManager.GetString("STR_REGULAR_EXPRESSION_CONSTRAINT", resourceCulture); }
        }

        public static string STR_REINDEX
        {
            get
            { return ResourceManager.GetString("STR_REINDEX", resourceCulture); }
        }

        public static string STR_REINDEX_HYPER
        {
            get
            { return ResourceManager.GetString("STR_REINDEX_HYPER", resourceCulture); }
        }

        public static string STR_REINDEX_THE_WHOLE_INSTANCE
        {
            get
            { return ResourceManager.GetString("STR_REINDEX_THE_WHOLE_INSTANCE", resourceCulture); }
        }

        public static string STR_REINDEX_VOLUME
        {
            get
            { return ResourceManager.GetString("STR_REINDEX_VOLUME", resourceCulture); }
        }

        public static string STR_REJECT_PWD_USERNAME
        {
            get
            { return ResourceManager.GetString("STR_REJECT_PWD_USERNAME", resourceCulture); }
        }

        public static string STR_RELATIONSHIP
        {
            get
            { return ResourceManager.GetString("STR_RELATIONSHIP", resourceCulture); }
        }

        public static string STR_RELEASE_LOCK
        {
            get
            { return ResourceManager.GetString("STR_RELEASE_LOCK", resourceCulture); }
        }

        public static string STR_RELEASE_LOCKS
        {
            get
            { return ResourceManager.GetString("STR_RELEASE_LOCKS", resourceCulture); }
        }

        public static string STR_RELEASELOCK_HYPER
        {
            get
            { return ResourceManager.GetString("STR_RELEASELOCK_HYPER", resourceCulture); }
        }

        public static string STR_REMOVABLE
        {
            get
            { return ResourceManager.GetString("STR_REMOVABLE", resourceCulture); }
        }

        public static string STR_REMOVABLE_PATH
        {
            get
            { return ResourceManager.GetString("STR_REMOVABLE_PATH", resourceCulture); }
        }

        public static string STR_REMOVABLE_SIZE
        {
            get
            { return ResourceManager.GetString("STR_REMOVABLE_SIZE", resourceCulture); }
        }

        public static string STR_REMOVE
        {
            get
            { return ResourceManager.GetString("STR_REMOVE", resourceCulture); }
        }

        public static string STR_REMOVE_ASSOCIATED_OBNEVIO_NAMED_USERS
        {
            get
            { return ResourceManager.GetString("STR_REMOVE_ASSOCIATED_OBNEVIO_NAMED_USERS", resourceCulture); }
        }

        public static string STR_REMOVE_CHECKSUM_HYPER
        {
            get
            { return ResourceManager.GetString("STR_REMOVE_CHECKSUM_HYPER", resourceCulture); }
        }

        public static string STR_REMOVE_HYPER
        {
            get
            { return ResourceManager.GetString("STR_REMOVE_HYPER", resourceCulture); }
        }

        public static string STR_REMOVE_NAMED_USER
        {
            get
            { return ResourceManager.GetString("STR_REMOVE_NAMED_USER", resourceCulture); }
        }

        public static string STR_REMOVE_NAMED_USER_DEVICE
        {
            get
            { return ResourceManager.GetString("STR_REMOVE_NAMED_USER_DEVICE", resourceCulture); }
        }

        public static string STR_REMOVE_NAMED_USER_HYPER
        {
            get
            { return ResourceManager.GetString("STR_REMOVE_NAMED_USER_HYPER", resourceCulture); }
        }

        public static string STR_REMOVE_NAMED_USERS
        {
            get
            { return ResourceManager.GetString("STR_REMOVE_NAMED_USERS", resourceCulture); }
        }

        public static string STR_REMOVE_NAMED_USERS_DEVICES
        {
            get
            { return ResourceManager.GetString("STR_REMOVE_NAMED_USERS_DEVICES", resourceCulture); }
        }

        public static string STR_REMOVING_EXPIRED_LOCKS
        {
            get
            { return ResourceManager.GetString("STR_REMOVING_EXPIRED_LOCKS", resourceCulture); }
        }

        public static string STR_RENAME
        {
            get
            { return ResourceManager.GetString("STR_RENAME", resourceCulture); }
        }

        public static string STR_REPLACE_CATALOG
        {
            get
            { return ResourceManager.GetString("STR_REPLACE_CATALOG", resourceCulture); }
        }

        public static string STR_REPOSITORY
        {
            get
            { return ResourceManager.GetString("STR_REPOSITORY", resourceCulture); }
        }

        public static string STR_REPOSITORY_COUNT
        {
            get
            { return ResourceManager.GetString("STR_REPOSITORY_COUNT", resourceCulture); }
        }

        public static string STR_REPOSITORY_ID
        {
            get
            { return ResourceManager.GetString("STR_REPOSITORY_ID", resourceCulture); }
        }

        public static string STR_REPOSITORY_LOCATION
        {
            get
            { return ResourceManager.GetString("STR_REPOSITORY_LOCATION", resourceCulture); }
        }

        public static string STR_REPOSITORY_LOCATION_UPPER
        {
            get
            { return ResourceManager.GetString("STR_REPOSITORY_LOCATION_UPPER", resourceCulture); }
        }

        public static string STR_REPOSITORY_NAME
        {
            get
            { return ResourceManager.GetString("STR_REPOSITORY_NAME", resourceCulture); }
        }

        public static string STR_REPOSITORY_NAME_CANNOT_BEGIN_OR_END
        {
            get
            { return ResourceManager.GetString("STR_REPOSITORY_NAME_CANNOT_BEGIN_OR_END", resourceCulture); }
        }

        public static string STR_REPOSITORY_NAME_INVALID
        {
            get
            { return ResourceManager.GetString("STR_REPOSITORY_NAME_INVALID", resourceCulture); }
        }

        public static string STR_REPOSITORY_OPTIONS
        {
            get
            { return ResourceManager.GetString("STR_REPOSITORY_OPTIONS", resourceCulture); }
        }

        public static string STR_REPOSITORY_PATH
        {
            get
            { return ResourceManager.GetString("STR_REPOSITORY_PATH", resourceCulture); }
        }

        public static string STR_REPOSITORY_PATH_UPPER
        {
            get
            { return ResourceManager.GetString("STR_REPOSITORY_PATH_UPPER", resourceCulture); }
        }

        public static string STR_REPOSITORY_SETTINGS
        {
            get
            { return ResourceManager.GetString("STR_REPOSITORY_SETTINGS", resourceCulture); }
        }

        public static string STR_REPOSITORY_TRUSTEES
        {
            get
            { return ResourceManager.GetString("STR_REPOSITORY_TRUSTEES", resourceCulture); }
        }

        public static string STR_REQUIRE_THE_USER_TO_PROVIDE_A_REASON_FOR_THE_FOLLOWING_ACTIONS
        {
            get
            { return ResourceManager.GetString("STR_REQUIRE_THE_USER_TO_PROVIDE_A_REASON_FOR_THE_FOLLOWING_ACTIONS", resourceCulture); }
        }

        public static string STR_REQUIRED
        {
            get
            { return ResourceManager.GetString("STR_REQUIRED", resourceCulture); }
        }

        public static string STR_RESET_TO_DEFAULT
        {
            get
            { return ResourceManager.GetString("STR_RESET_TO_DEFAULT", resourceCulture); }
        }

        public static string STR_RESIZE
        {
            get
            { return ResourceManager.GetString("STR_RESIZE", resourceCulture); }
        }

        public static string STR_RESPONSE_ERROR_FROM_LFAUTHENTICATION_SERVICE
        {
            get
            { return ResourceManager.GetString("STR_RESPONSE_ERROR_FROM_LFAUTHENTICATION_SERVICE", resourceCulture); }
        }

        public static string STR_RESTORE_ENTRY
        {
            get
            { return ResourceManager.GetString("STR_RESTORE_ENTRY", resourceCulture); }
        }

        public static string STR_RESTORE_ENTRY_TO_THE_ORIGINAL_LOCATION
        {
            get
            { return ResourceManager.GetString("STR_RESTORE_ENTRY_TO_THE_ORIGINAL_LOCATION", resourceCulture); }
        }

        public static string STR_RESTORE_ENTRY_TO_THE_SPECIFIED_DIRECTORY
        {
            get
            { return ResourceManager.GetString("STR_RESTORE_ENTRY_TO_THE_SPECIFIED_DIRECTORY", resourceCulture); }
        }

        public static string STR_RESTORE_HYPER
        {
            get
            { return ResourceManager.GetString("STR_RESTORE_HYPER", resourceCulture); }
        }

        public static string STR_RESTORE_PAGE_FIRST
        {
            get
            { return ResourceManager.GetString("STR_RESTORE_PAGE_FIRST", resourceCulture); }
        }

        public static string STR_RESTORE_PAGE_LAST
        {
            get
            { return ResourceManager.GetString("STR_RESTORE_PAGE_LAST", resourceCulture); }
        }

        public static string STR_RESTORE_PAGE_LOCATION
        {
            get
            { return ResourceManager.GetString("STR_RESTORE_PAGE_LOCATION", resourceCulture); }
        }

        public static string STR_RESTORE_PAGE_ORIGINAL
        {
            get
            { return ResourceManager.GetString("STR_RESTORE_PAGE_ORIGINAL", resourceCulture); }
        }

        public static string STR_RESTORE_PAGES
        {
            get
            { return ResourceManager.GetString("STR_RESTORE_PAGES", resourceCulture); }
        }

        public static string STR_RESTORING_ENTRIES
        {
            get
            { return ResourceManager.GetString("STR_RESTORING_ENTRIES", resourceCulture); }
        }

        public static string STR_RESTRICT_VALUES
        {
            get
            { return ResourceManager.GetString("STR_RESTRICT_VALUES", resourceCulture); }
        }

        public static string STR_RESULTS_FOR
        {
            get
            { return ResourceManager.GetString("STR_RESULTS_FOR", resourceCulture); }
        }

        public static string STR_RESUME
        {
            get
            { return ResourceManager.GetString("STR_RESUME", resourceCulture); }
        }

        public static string STR_RETAIN
        {
            get
            { return ResourceManager.GetString("STR_RETAIN", resourceCulture); }
        }

        public static string STR_RETAIN_ALL_DATA
        {
            get
            { return ResourceManager.GetString("STR_RETAIN_ALL_DATA", resourceCulture); }
        }

        public static string STR_RETAIN_BOTH_VALUES
        {
            get
            { return ResourceManager.GetString("STR_RETAIN_BOTH_VALUES", resourceCulture); }
        }

        public static string STR_RETAIN_FIELD_DEFINITIONS
        {
            get
            { return ResourceManager.GetString("STR_RETAIN_FIELD_DEFINITIONS", resourceCulture); }
        }

        public static string STR_RETAIN_FOR
        {
            get
            { return ResourceManager.GetString("STR_RETAIN_FOR", resourceCulture); }
        }

        public static string STR_RETAIN_METADATA
        {
            get
            { return ResourceManager.GetString("STR_RETAIN_METADATA", resourceCulture); }
        }

        public static string STR_RETAIN_METADATA_INFORMATION_IN_THE_REPOSITORY
        {
            get
            { return ResourceManager.GetString("STR_RETAIN_METADATA_INFORMATION_IN_THE_REPOSITORY", resourceCulture); }
        }

        public static string STR_RETAIN_MONTH_IS_INVALID
        {
            get
            { return ResourceManager.GetString("STR_RETAIN_MONTH_IS_INVALID", resourceCulture); }
        }

        public static string STR_RETAIN_MONTHS
        {
            get
            { return ResourceManager.GetString("STR_RETAIN_MONTHS", resourceCulture); }
        }

        public static string STR_RETENTION_SCHEDULE
        {
            get
            { return ResourceManager.GetString("STR_RETENTION_SCHEDULE", resourceCulture); }
        }

        public static string STR_RETENTION_SCHEDULE_LIST
        {
            get
            { return ResourceManager.GetString("STR_RETENTION_SCHEDULE_LIST", resourceCulture); }
        }

        public static string STR_RETENTION_SCHEDULES
        {
            get
            { return ResourceManager.GetString("STR_RETENTION_SCHEDULES", resourceCulture); }
        }

        public static string STR_RETRIEVAL
        {
            get
            { return ResourceManager.GetString("STR_RETRIEVAL", resourceCulture); }
        }

        public static string STR_RETRIEVAL_CONNECTIONS
        {
            get
            { return ResourceManager.GetString("STR_RETRIEVAL_CONNECTIONS", resourceCulture); }
        }

        public static string STR_RETRIEVAL_LICENSES
        {
            get
            { return ResourceManager.GetString("STR_RETRIEVAL_LICENSES", resourceCulture); }
        }

        public static string STR_RETRIEVAL_LICENSES_IN_USETOTAL
        {
            get
            { return ResourceManager.GetString("STR_RETRIEVAL_LICENSES_IN_USETOTAL", resourceCulture); }
        }

        public static string STR_RETRIEVAL_USER
        {
            get
            { return ResourceManager.GetString("STR_RETRIEVAL_USER", resourceCulture); }
        }

        public static string STR_RETRIEVE
        {
            get
            { return ResourceManager.GetString("STR_RETRIEVE", resourceCulture); }
        }

        public static string STR_RETURN
        {
            get
            { return ResourceManager.GetString("STR_RETURN", resourceCulture); }
        }

        public static string STR_RETYPE_NEW_PASSWORD
        {
            get
            { return ResourceManager.GetString("STR_RETYPE_NEW_PASSWORD", resourceCulture); }
        }

        public static string STR_REVERSE_RELATIONSHIP
        {
            get
            { return ResourceManager.GetString("STR_REVERSE_RELATIONSHIP", resourceCulture); }
        }

        public static string STR_REVERSE_RELATIONSHIP_LOWER
        {
            get
            { return ResourceManager.GetString("STR_REVERSE_RELATIONSHIP_LOWER", resourceCulture); }
        }

        public static string STR_RIGHTS
        {
            get
            { return ResourceManager.GetString("STR_RIGHTS", resourceCulture); }
        }

        public static string STR_ROLLOVER
        {
            get
            { return ResourceManager.GetString("STR_ROLLOVER", resourceCulture); }
        }

        public static string STR_ROLLOVER_BASED_ON_A_TIME_SCHEDULE
        {
            get
            { return ResourceManager.GetString("STR_ROLLOVER_BASED_ON_A_TIME_SCHEDULE", resourceCulture); }
        }

        public static string STR_ROLLOVER_DIRECTORY
        {
            get
            { return ResourceManager.GetString("STR_ROLLOVER_DIRECTORY", resourceCulture); }
        }

        public static string STR_ROLLOVER_EVERY
        {
            get
            { return ResourceManager.GetString("STR_ROLLOVER_EVERY", resourceCulture); }
        }

        public static string STR_ROLLOVER_HYPER
        {
            get
            { return ResourceManager.GetString("STR_ROLLOVER_HYPER", resourceCulture); }
        }

        public static string STR_ROLLOVER_LOG_FILE_WHEN_IT_REACHES_A_MAXIMUM_AGE
        {
            get
            { return ResourceManager.GetString("STR_ROLLOVER_LOG_FILE_WHEN_IT_REACHES_A_MAXIMUM_AGE", resourceCulture); }
        }

        public static string STR_ROLLOVER_LOG_FILE_WHEN_IT_REACHES_A_MAXIMUM_SIZE
        {
            get
            { return ResourceManager.GetString("STR_ROLLOVER_LOG_FILE_WHEN_IT_REACHES_A_MAXIMUM_SIZE", resourceCulture); }
        }

        public static string STR_ROLLOVER_LOGS
        {
            get
            { return ResourceManager.GetString("STR_ROLLOVER_LOGS", resourceCulture); }
        }

        public static string STR_ROLLOVER_SIZE_LIMIT
        {
            get
            { return ResourceManager.GetString("STR_ROLLOVER_SIZE_LIMIT", resourceCulture); }
        }

        public static string STR_ROLLOVER_VOLUME_NAME
        {
            get
            { return ResourceManager.GetString("STR_ROLLOVER_VOLUME_NAME", resourceCulture); }
        }

        public static string STR_ROTATION
        {
            get
            { return ResourceManager.GetString("STR_ROTATION", resourceCulture); }
        }

        public static string STR_RUNNING
        {
            get
            { return ResourceManager.GetString("STR_RUNNING", resourceCulture); }
        }

        public static string STR_SAMPLE
        {
            get
            { return ResourceManager.GetString("STR_SAMPLE", resourceCulture); }
        }

        public static string STR_SATURDAY
        {
            get
            { return ResourceManager.GetString("STR_SATURDAY", resourceCulture); }
        }

        public static string STR_SAVE
        {
            get
            { return ResourceManager.GetString("STR_SAVE", resourceCulture); }
        }

        public static string STR_SAVE_CHANGES
        {
            get
            { return ResourceManager.GetString("STR_SAVE_CHANGES", resourceCulture); }
        }

        public static string STR_SAVE_CHANGES_TO_THIS_EVENT
        {
            get
            { return ResourceManager.GetString("STR_SAVE_CHANGES_TO_THIS_EVENT", resourceCulture); }
        }

        public static string STR_SAVE_CHANGES_TO_THIS_TAB
        {
            get
            { return ResourceManager.GetString("STR_SAVE_CHANGES_TO_THIS_TAB", resourceCulture); }
        }

        public static string STR_SCHEDULER
        {
            get
            { return ResourceManager.GetString("STR_SCHEDULER", resourceCulture); }
        }

        public static string STR_SCHEDULER_EXISTS
        {
            get
            { return ResourceManager.GetString("STR_SCHEDULER_EXISTS", resourceCulture); }
        }

        public static string STR_SCHEDULER_HOME
        {
            get
            { return ResourceManager.GetString("STR_SCHEDULER_HOME", resourceCulture); }
        }

        public static string STR_SCHEMA
        {
            get
            { return ResourceManager.GetString("STR_SCHEMA", resourceCulture); }
        }
    }
}
