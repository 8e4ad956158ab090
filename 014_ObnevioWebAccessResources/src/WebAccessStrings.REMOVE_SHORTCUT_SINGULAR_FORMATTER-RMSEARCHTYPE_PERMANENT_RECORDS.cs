namespace Obnevio.WebAccess.Resources {
    internal partial class WebAccessStrings {
        
        internal static string REMOVE_SHORTCUT_SINGULAR_FORMATTER {
            get {
                return ResourceManager.GetString("REMOVE_SHORTCUT_SINGULAR_FORMATTER", resourceCulture);
            }
        }
        
        internal static string REMOVE_SIGNATURE {
            get {
                return ResourceManager.GetString("REMOVE_SIGNATURE", resourceCulture);
            }
        }
        
        internal static string REMOVE_SIGNATURE_EXPANDO {
            get {
                return ResourceManager.GetString("REMOVE_SIGNATURE_EXPANDO", resourceCulture);
            }
        }
        
        internal static string REMOVE_USER {
            get {
                return ResourceManager.GetString("REMOVE_USER", resourceCulture);
            }
        }
        
        internal static string REMOVED_MULTIPLE_ENTRIES {
            get {
                return ResourceManager.GetString("REMOVED_MULTIPLE_ENTRIES", resourceCulture);
            }
        }
        
        internal static string REMOVED_USERS_FORMATTER {
            get {
                return ResourceManager.GetString("REMOVED_USERS_FORMATTER", resourceCulture);
            }
        }
        
        internal static string REMOVESYMBOL {
            get {
                return ResourceManager.GetString("REMOVESYMBOL", resourceCulture);
            }
        }
        
        internal static string RENAME {
            get {
                return ResourceManager.GetString("RENAME", resourceCulture);
            }
        }
        
        internal static string RENAME_ENTRY {
            get {
                return ResourceManager.GetString("RENAME_ENTRY", resourceCulture);
            }
        }
        
        internal static string RENAME_FOLDER_FORMATTER {
            get {
                return ResourceManager.GetString("RENAME_FOLDER_FORMATTER", resourceCulture);
            }
        }
        
        internal static string RENAME_FORMATTER {
            get {
                return ResourceManager.GetString("RENAME_FORMATTER", resourceCulture);
            }
        }
        
        internal static string RENAME_FORMATTER2 {
            get {
                return ResourceManager.GetString("RENAME_FORMATTER2", resourceCulture);
            }
        }
        
        internal static string REOPEN {
            get {
                return ResourceManager.GetString("REOPEN", resourceCulture);
            }
        }
        
        internal static string REPLACE_AN_EXISTING_COLUMN_PROFILE {
            get {
                return ResourceManager.GetString("REPLACE_AN_EXISTING_COLUMN_PROFILE", resourceCulture);
            }
        }
        
        internal static string REPLACE_AS_EXISTING_SEARCH {
            get {
                return ResourceManager.GetString("REPLACE_AS_EXISTING_SEARCH", resourceCulture);
            }
        }
        
        internal static string REPLACE_ELECTRONIC_FILE_ASSOCIATED_WITH_PROMPT {
            get {
                return ResourceManager.GetString("REPLACE_ELECTRONIC_FILE_ASSOCIATED_WITH_PROMPT", resourceCulture);
            }
        }
        
        internal static string REPLACE_ELECTRONIC_FILE_TITLE {
            get {
                return ResourceManager.GetString("REPLACE_ELECTRONIC_FILE_TITLE", resourceCulture);
            }
        }
        
        internal static string REPLACE_ELECTRONIC_FILES {
            get {
                return ResourceManager.GetString("REPLACE_ELECTRONIC_FILES", resourceCulture);
            }
        }
        
        internal static string REPLACE_REDACTED_TEXT {
            get {
                return ResourceManager.GetString("REPLACE_REDACTED_TEXT", resourceCulture);
            }
        }
        
        internal static string REPLY_ADDRESS {
            get {
                return ResourceManager.GetString("REPLY_ADDRESS", resourceCulture);
            }
        }
        
        internal static string REPLY_ADDRESS_HEADER {
            get {
                return ResourceManager.GetString("REPLY_ADDRESS_HEADER", resourceCulture);
            }
        }
        
        internal static string REPLY_DISPLAY_NAME_HEADER {
            get {
                return ResourceManager.GetString("REPLY_DISPLAY_NAME_HEADER", resourceCulture);
            }
        }
        
        internal static string REPORT_FORMAT_OPTIONS {
            get {
                return ResourceManager.GetString("REPORT_FORMAT_OPTIONS", resourceCulture);
            }
        }
        
        internal static string REPOS_NAME {
            get {
                return ResourceManager.GetString("REPOS_NAME", resourceCulture);
            }
        }
        
        internal static string REPOSITORIES {
            get {
                return ResourceManager.GetString("REPOSITORIES", resourceCulture);
            }
        }
        
        internal static string REPOSITORIES_LOWERCASE {
            get {
                return ResourceManager.GetString("REPOSITORIES_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string REPOSITORY {
            get {
                return ResourceManager.GetString("REPOSITORY", resourceCulture);
            }
        }
        
        internal static string REPOSITORY_COUNT_SELECT_OPTION {
            get {
                return ResourceManager.GetString("REPOSITORY_COUNT_SELECT_OPTION", resourceCulture);
            }
        }
        
        internal static string REPOSITORY_LOWERCASE {
            get {
                return ResourceManager.GetString("REPOSITORY_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string REPOSITORY_NAME_ALREADY_EXIST_ERROR_FORMATTER {
            get {
                return ResourceManager.GetString("REPOSITORY_NAME_ALREADY_EXIST_ERROR_FORMATTER", resourceCulture);
            }
        }
        
        internal static string REPOSITORY_NAME_HEADING {
            get {
                return ResourceManager.GetString("REPOSITORY_NAME_HEADING", resourceCulture);
            }
        }
        
        internal static string REPOSITORY_NOT_CONFIGURED_ERROR {
            get {
                return ResourceManager.GetString("REPOSITORY_NOT_CONFIGURED_ERROR", resourceCulture);
            }
        }
        
        internal static string REPOSITORY_NOT_FOUND_ERROR_FORMATTER {
            get {
                return ResourceManager.GetString("REPOSITORY_NOT_FOUND_ERROR_FORMATTER", resourceCulture);
            }
        }
        
        internal static string REQUEST_CANCELLED {
            get {
                return ResourceManager.GetString("REQUEST_CANCELLED", resourceCulture);
            }
        }
        
        internal static string REQUEST_OBJECT_IS_NULL {
            get {
                return ResourceManager.GetString("REQUEST_OBJECT_IS_NULL", resourceCulture);
            }
        }
        
        internal static string REQUEST_SIGNATURE {
            get {
                return ResourceManager.GetString("REQUEST_SIGNATURE", resourceCulture);
            }
        }
        
        internal static string REQUESTED_OPERATION_FAILED_ACCESS_OR_FEATURE_RIGHTS_ERROR {
            get {
                return ResourceManager.GetString("REQUESTED_OPERATION_FAILED_ACCESS_OR_FEATURE_RIGHTS_ERROR", resourceCulture);
            }
        }
        
        internal static string REQUIRE_SUPERSEDED {
            get {
                return ResourceManager.GetString("REQUIRE_SUPERSEDED", resourceCulture);
            }
        }
        
        internal static string REQUIRED {
            get {
                return ResourceManager.GetString("REQUIRED", resourceCulture);
            }
        }
        
        internal static string REQUIRED_LOWERCASE {
            get {
                return ResourceManager.GetString("REQUIRED_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string RESET {
            get {
                return ResourceManager.GetString("RESET", resourceCulture);
            }
        }
        
        internal static string RESET_FILTERS {
            get {
                return ResourceManager.GetString("RESET_FILTERS", resourceCulture);
            }
        }
        
        internal static string RESET_SEARCH_TYPES {
            get {
                return ResourceManager.GetString("RESET_SEARCH_TYPES", resourceCulture);
            }
        }
        
        internal static string RESETTING {
            get {
                return ResourceManager.GetString("RESETTING", resourceCulture);
            }
        }
        
        internal static string RESETTING_CONFIRMATION_DESCRIPTION {
            get {
                return ResourceManager.GetString("RESETTING_CONFIRMATION_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RESETTING_CONFIRMATION_NOTE {
            get {
                return ResourceManager.GetString("RESETTING_CONFIRMATION_NOTE", resourceCulture);
            }
        }
        
        internal static string RESETTING_TO_DEFAULT {
            get {
                return ResourceManager.GetString("RESETTING_TO_DEFAULT", resourceCulture);
            }
        }
        
        internal static string RESETTING_TO_DESCRIPTION {
            get {
                return ResourceManager.GetString("RESETTING_TO_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RESTORE {
            get {
                return ResourceManager.GetString("RESTORE", resourceCulture);
            }
        }
        
        internal static string RESTORE_DEFAULT_SETTINGS {
            get {
                return ResourceManager.GetString("RESTORE_DEFAULT_SETTINGS", resourceCulture);
            }
        }
        
        internal static string RESTORE_ENTRY_CONFIRM_FORMATTER {
            get {
                return ResourceManager.GetString("RESTORE_ENTRY_CONFIRM_FORMATTER", resourceCulture);
            }
        }
        
        internal static string RESTORE_FAILED {
            get {
                return ResourceManager.GetString("RESTORE_FAILED", resourceCulture);
            }
        }
        
        internal static string RESTORE_MISMATCH {
            get {
                return ResourceManager.GetString("RESTORE_MISMATCH", resourceCulture);
            }
        }
        
        internal static string RESTORE_PAGE_AFTER_LAST {
            get {
                return ResourceManager.GetString("RESTORE_PAGE_AFTER_LAST", resourceCulture);
            }
        }
        
        internal static string RESTORE_PAGE_AFTER_PAGE {
            get {
                return ResourceManager.GetString("RESTORE_PAGE_AFTER_PAGE", resourceCulture);
            }
        }
        
        internal static string RESTORE_PAGE_BEFORE_FIRST {
            get {
                return ResourceManager.GetString("RESTORE_PAGE_BEFORE_FIRST", resourceCulture);
            }
        }
        
        internal static string RESTORE_PAGE_ORIGINAL_LOCATION {
            get {
                return ResourceManager.GetString("RESTORE_PAGE_ORIGINAL_LOCATION", resourceCulture);
            }
        }
        
        internal static string RESTORE_SUCCESSFUL {
            get {
                return ResourceManager.GetString("RESTORE_SUCCESSFUL", resourceCulture);
            }
        }
        
        internal static string RESTORE_TO_ENTRYS_ORIGINAL_LOCATION {
            get {
                return ResourceManager.GetString("RESTORE_TO_ENTRYS_ORIGINAL_LOCATION", resourceCulture);
            }
        }
        
        internal static string RESTORE_TO_THE_SPECIFIED_FOLDER {
            get {
                return ResourceManager.GetString("RESTORE_TO_THE_SPECIFIED_FOLDER", resourceCulture);
            }
        }
        
        internal static string RESTORED_ALL_DELETED_ITEM {
            get {
                return ResourceManager.GetString("RESTORED_ALL_DELETED_ITEM", resourceCulture);
            }
        }
        
        internal static string RESTORED_DELETED_ITEM {
            get {
                return ResourceManager.GetString("RESTORED_DELETED_ITEM", resourceCulture);
            }
        }
        
        internal static string RESTORES_DEFAULT_ZOOM {
            get {
                return ResourceManager.GetString("RESTORES_DEFAULT_ZOOM", resourceCulture);
            }
        }
        
        internal static string RESTORING {
            get {
                return ResourceManager.GetString("RESTORING", resourceCulture);
            }
        }
        
        internal static string RESTORING_ENTRIES_FORMATTER {
            get {
                return ResourceManager.GetString("RESTORING_ENTRIES_FORMATTER", resourceCulture);
            }
        }
        
        internal static string RESTORING_PAGE_FORMATTER {
            get {
                return ResourceManager.GetString("RESTORING_PAGE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string RESULT_PROMPT_X_FORMATTER {
            get {
                return ResourceManager.GetString("RESULT_PROMPT_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string RESULTS_DISPLAY {
            get {
                return ResourceManager.GetString("RESULTS_DISPLAY", resourceCulture);
            }
        }
        
        internal static string RESULTS_PROMPT {
            get {
                return ResourceManager.GetString("RESULTS_PROMPT", resourceCulture);
            }
        }
        
        internal static string RESUME_BRIEFCASEIMPORT_DATA_NOT_FOUND {
            get {
                return ResourceManager.GetString("RESUME_BRIEFCASEIMPORT_DATA_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string RETAIN_ALL_DATA {
            get {
                return ResourceManager.GetString("RETAIN_ALL_DATA", resourceCulture);
            }
        }
        
        internal static string RETAIN_EDOC_EXTENSIONS {
            get {
                return ResourceManager.GetString("RETAIN_EDOC_EXTENSIONS", resourceCulture);
            }
        }
        
        internal static string RETAIN_FOR {
            get {
                return ResourceManager.GetString("RETAIN_FOR", resourceCulture);
            }
        }
        
        internal static string RETAIN_FOR_PROMPT {
            get {
                return ResourceManager.GetString("RETAIN_FOR_PROMPT", resourceCulture);
            }
        }
        
        internal static string RETAIN_METADATA {
            get {
                return ResourceManager.GetString("RETAIN_METADATA", resourceCulture);
            }
        }
        
        internal static string RETENTION {
            get {
                return ResourceManager.GetString("RETENTION", resourceCulture);
            }
        }
        
        internal static string RETENTION_CTRL_MSG {
            get {
                return ResourceManager.GetString("RETENTION_CTRL_MSG", resourceCulture);
            }
        }
        
        internal static string RETENTION_CTRL_MSG_2 {
            get {
                return ResourceManager.GetString("RETENTION_CTRL_MSG_2", resourceCulture);
            }
        }
        
        internal static string RETENTION_CTRL_MSG_IND_REC {
            get {
                return ResourceManager.GetString("RETENTION_CTRL_MSG_IND_REC", resourceCulture);
            }
        }
        
        internal static string RETENTION_INSTRUCTION {
            get {
                return ResourceManager.GetString("RETENTION_INSTRUCTION", resourceCulture);
            }
        }
        
        internal static string RETENTION_INSTRUCTION_DELETE_RECORD {
            get {
                return ResourceManager.GetString("RETENTION_INSTRUCTION_DELETE_RECORD", resourceCulture);
            }
        }
        
        internal static string RETENTION_INSTRUCTION_DELETE_RECORD_WARNING {
            get {
                return ResourceManager.GetString("RETENTION_INSTRUCTION_DELETE_RECORD_WARNING", resourceCulture);
            }
        }
        
        internal static string RETENTION_INSTRUCTION_KEEP_METADATA_ONLY {
            get {
                return ResourceManager.GetString("RETENTION_INSTRUCTION_KEEP_METADATA_ONLY", resourceCulture);
            }
        }
        
        internal static string RETENTION_INSTRUCTION_KEEP_METADATA_ONLY_WARNING {
            get {
                return ResourceManager.GetString("RETENTION_INSTRUCTION_KEEP_METADATA_ONLY_WARNING", resourceCulture);
            }
        }
        
        internal static string RETENTION_INSTRUCTION_NULL {
            get {
                return ResourceManager.GetString("RETENTION_INSTRUCTION_NULL", resourceCulture);
            }
        }
        
        internal static string RETENTION_INSTRUCTION_RETAIN_ALL_DATA {
            get {
                return ResourceManager.GetString("RETENTION_INSTRUCTION_RETAIN_ALL_DATA", resourceCulture);
            }
        }
        
        internal static string RETENTION_PROJECTION_FROM_EVENTS {
            get {
                return ResourceManager.GetString("RETENTION_PROJECTION_FROM_EVENTS", resourceCulture);
            }
        }
        
        internal static string RETENTION_SCHEDULE {
            get {
                return ResourceManager.GetString("RETENTION_SCHEDULE", resourceCulture);
            }
        }
        
        internal static string RETENTION_SCHEDULE_PROJECTION_FROM_CUTOFF {
            get {
                return ResourceManager.GetString("RETENTION_SCHEDULE_PROJECTION_FROM_CUTOFF", resourceCulture);
            }
        }
        
        internal static string RETIRED {
            get {
                return ResourceManager.GetString("RETIRED", resourceCulture);
            }
        }
        
        internal static string RETREIVE_METADATA_FAILED_FOR_X {
            get {
                return ResourceManager.GetString("RETREIVE_METADATA_FAILED_FOR_X", resourceCulture);
            }
        }
        
        internal static string RETREIVING_EFFECTIVE_RIGHTS_ERROR {
            get {
                return ResourceManager.GetString("RETREIVING_EFFECTIVE_RIGHTS_ERROR", resourceCulture);
            }
        }
        
        internal static string RETRIEVING_BRIEFCASE_HASH_STATUS {
            get {
                return ResourceManager.GetString("RETRIEVING_BRIEFCASE_HASH_STATUS", resourceCulture);
            }
        }
        
        internal static string RETROACTIVE_RETENTION_SCHEDULE {
            get {
                return ResourceManager.GetString("RETROACTIVE_RETENTION_SCHEDULE", resourceCulture);
            }
        }
        
        internal static string RETURN {
            get {
                return ResourceManager.GetString("RETURN", resourceCulture);
            }
        }
        
        internal static string RETURN_ONLY_THE_LATEST_DOCUMENT_IN_A_LINK_GROUP {
            get {
                return ResourceManager.GetString("RETURN_ONLY_THE_LATEST_DOCUMENT_IN_A_LINK_GROUP", resourceCulture);
            }
        }
        
        internal static string RETURN_TO_METADATA {
            get {
                return ResourceManager.GetString("RETURN_TO_METADATA", resourceCulture);
            }
        }
        
        internal static string RETURN_TO_SETTINGS {
            get {
                return ResourceManager.GetString("RETURN_TO_SETTINGS", resourceCulture);
            }
        }
        
        internal static string RETURN_TO_WEB_ACCESS {
            get {
                return ResourceManager.GetString("RETURN_TO_WEB_ACCESS", resourceCulture);
            }
        }
        
        internal static string RETYPE_NEW_PASSWORD_PROMPT {
            get {
                return ResourceManager.GetString("RETYPE_NEW_PASSWORD_PROMPT", resourceCulture);
            }
        }
        
        internal static string REVERT {
            get {
                return ResourceManager.GetString("REVERT", resourceCulture);
            }
        }
        
        internal static string REVERT_TO_VERSION {
            get {
                return ResourceManager.GetString("REVERT_TO_VERSION", resourceCulture);
            }
        }
        
        internal static string REVERT_TO_VERSION_WARNING {
            get {
                return ResourceManager.GetString("REVERT_TO_VERSION_WARNING", resourceCulture);
            }
        }
        
        internal static string REVERTED_TO_VERSION_X_FORMATTER {
            get {
                return ResourceManager.GetString("REVERTED_TO_VERSION_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string REVIEW_CYCLE {
            get {
                return ResourceManager.GetString("REVIEW_CYCLE", resourceCulture);
            }
        }
        
        internal static string REVIEW_CYCLE_PROMPT {
            get {
                return ResourceManager.GetString("REVIEW_CYCLE_PROMPT", resourceCulture);
            }
        }
        
        internal static string REVIEW_INTERVAL_MAY_NOT_BE_LEFT_BLANK_ERROR {
            get {
                return ResourceManager.GetString("REVIEW_INTERVAL_MAY_NOT_BE_LEFT_BLANK_ERROR", resourceCulture);
            }
        }
        
        internal static string REVIEW_INTERVAL_PROMPT {
            get {
                return ResourceManager.GetString("REVIEW_INTERVAL_PROMPT", resourceCulture);
            }
        }
        
        internal static string REVIEW_INTERVAL_UNIT_DAY {
            get {
                return ResourceManager.GetString("REVIEW_INTERVAL_UNIT_DAY", resourceCulture);
            }
        }
        
        internal static string REVIEW_INTERVAL_UNIT_MONTH {
            get {
                return ResourceManager.GetString("REVIEW_INTERVAL_UNIT_MONTH", resourceCulture);
            }
        }
        
        internal static string REVIEW_STATUS_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("REVIEW_STATUS_UPDATE_FAILED", resourceCulture);
            }
        }
        
        internal static string REVIEW_STATUS_UPDATE_FAILED_MULTI {
            get {
                return ResourceManager.GetString("REVIEW_STATUS_UPDATE_FAILED_MULTI", resourceCulture);
            }
        }
        
        internal static string REVIEW_STATUS_UPDATE_FAILED_SINGLE {
            get {
                return ResourceManager.GetString("REVIEW_STATUS_UPDATE_FAILED_SINGLE", resourceCulture);
            }
        }
        
        internal static string REVIEW_VITAL_RECORD {
            get {
                return ResourceManager.GetString("REVIEW_VITAL_RECORD", resourceCulture);
            }
        }
        
        internal static string REVIEW_VITAL_RECORDS {
            get {
                return ResourceManager.GetString("REVIEW_VITAL_RECORDS", resourceCulture);
            }
        }
        
        internal static string REVIEWED_BETWEEN {
            get {
                return ResourceManager.GetString("REVIEWED_BETWEEN", resourceCulture);
            }
        }
        
        internal static string RIGHT {
            get {
                return ResourceManager.GetString("RIGHT", resourceCulture);
            }
        }
        
        internal static string RIGHTS {
            get {
                return ResourceManager.GetString("RIGHTS", resourceCulture);
            }
        }
        
        internal static string RIGHTS_ASSIGNMENT_PROMPT {
            get {
                return ResourceManager.GetString("RIGHTS_ASSIGNMENT_PROMPT", resourceCulture);
            }
        }
        
        internal static string RM_DATA {
            get {
                return ResourceManager.GetString("RM_DATA", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_ALTRETSCHED {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_ALTRETSCHED", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_ALTRETSCHEDEVENT {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_ALTRETSCHEDEVENT", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_AUTHORITY {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_AUTHORITY", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_CUTOFFCRITERION {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_CUTOFFCRITERION", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_CUTOFFDOCUMENTRELATION {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_CUTOFFDOCUMENTRELATION", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_CUTOFFEVENTS {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_CUTOFFEVENTS", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_CUTOFFEVENTSREQUIRED {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_CUTOFFEVENTSREQUIRED", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_CUTOFFLINKEDDOCUMENTACTION {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_CUTOFFLINKEDDOCUMENTACTION", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_CUTOFFLOCATION {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_CUTOFFLOCATION", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_CUTOFFPERIOD {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_CUTOFFPERIOD", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_CUTOFFTYPE {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_CUTOFFTYPE", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_DETAILS_PATH {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_DETAILS_PATH", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_ENTRYTYPE {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_ENTRYTYPE", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_FILINGDATE {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_FILINGDATE", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_FINALDISP {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_FINALDISP", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_FINALLOCATION {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_FINALLOCATION", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_INTERVAL {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_INTERVAL", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_ISFROZEN {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_ISFROZEN", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_RETAINFOR {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_RETAINFOR", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_RETAINMETADATA {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_RETAINMETADATA", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_RETROACTIVESCHED {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_RETROACTIVESCHED", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_RETSCHED {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_RETSCHED", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_SERIESCODE {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_SERIESCODE", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_SERIESDESC {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_SERIESDESC", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_TRANSFERSCHED {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_TRANSFERSCHED", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_FILEPLAN_VITALCYCLE {
            get {
                return ResourceManager.GetString("RM_EXPORT_FILEPLAN_VITALCYCLE", resourceCulture);
            }
        }
        
        internal static string RM_EXPORT_LOCATION {
            get {
                return ResourceManager.GetString("RM_EXPORT_LOCATION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_CURRENT_LOCATION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_CURRENT_LOCATION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_CURRENT_LOCATION_DESCRIPTION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_CURRENT_LOCATION_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_CUTOFF {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_CUTOFF", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_CUTOFF_DESCRIPTION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_CUTOFF_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_CUTOFF_INSTRUCTION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_CUTOFF_INSTRUCTION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_CUTOFF_INSTRUCTION_DESCRIPTION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_CUTOFF_INSTRUCTION_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_CUTOFF_INSTRUCTION_TYPE {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_CUTOFF_INSTRUCTION_TYPE", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_CUTOFF_INSTRUCTION_TYPE_DESCRIPTION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_CUTOFF_INSTRUCTION_TYPE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_DISPOSITION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_DISPOSITION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_DISPOSITION_AUTHORITY {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_DISPOSITION_AUTHORITY", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_DISPOSITION_AUTHORITY_DESCRIPTION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_DISPOSITION_AUTHORITY_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_DISPOSITION_DESCRIPTION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_DISPOSITION_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_EVENT_TYPE {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_EVENT_TYPE", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_EVENT_TYPE_DESCRIPTION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_EVENT_TYPE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_FROZEN_RECORDS {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_FROZEN_RECORDS", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_FROZEN_RECORDS_DESCRIPTION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_FROZEN_RECORDS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_NARA_RECORDS {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_NARA_RECORDS", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_NARA_RECORDS_DESCRIPTION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_NARA_RECORDS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_PERMANENT_RECORDS {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_PERMANENT_RECORDS", resourceCulture);
            }
        }
    }
}
