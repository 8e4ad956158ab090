namespace Obnevio.WebAccess.Resources {
    internal partial class WebAccessStrings {
        
        internal static string ANNOTATIONS_AND_REDACTIONS {
            get {
                return ResourceManager.GetString("ANNOTATIONS_AND_REDACTIONS", resourceCulture);
            }
        }
        
        internal static string ANY {
            get {
                return ResourceManager.GetString("ANY", resourceCulture);
            }
        }
        
        internal static string ANY_FIELD {
            get {
                return ResourceManager.GetString("ANY_FIELD", resourceCulture);
            }
        }
        
        internal static string ANY_LOCATION {
            get {
                return ResourceManager.GetString("ANY_LOCATION", resourceCulture);
            }
        }
        
        internal static string ANY_LOWERCASE {
            get {
                return ResourceManager.GetString("ANY_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string ANYTIME {
            get {
                return ResourceManager.GetString("ANYTIME", resourceCulture);
            }
        }
        
        internal static string ANYTIME_LOWERCASE {
            get {
                return ResourceManager.GetString("ANYTIME_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string API_ACCOUNT_ERROR {
            get {
                return ResourceManager.GetString("API_ACCOUNT_ERROR", resourceCulture);
            }
        }
        
        internal static string APPEARANCE {
            get {
                return ResourceManager.GetString("APPEARANCE", resourceCulture);
            }
        }
        
        internal static string APPLIES_TO_FULL_TEXT_SEARCH_ONLY {
            get {
                return ResourceManager.GetString("APPLIES_TO_FULL_TEXT_SEARCH_ONLY", resourceCulture);
            }
        }
        
        internal static string APPLY {
            get {
                return ResourceManager.GetString("APPLY", resourceCulture);
            }
        }
        
        internal static string APPLY_AUTO_VERSION_TO_SUBFOLDERS {
            get {
                return ResourceManager.GetString("APPLY_AUTO_VERSION_TO_SUBFOLDERS", resourceCulture);
            }
        }
        
        internal static string APPLY_FIELDS_TO_ATTACHMENTS {
            get {
                return ResourceManager.GetString("APPLY_FIELDS_TO_ATTACHMENTS", resourceCulture);
            }
        }
        
        internal static string APPLY_PASSWORD_TO_FILES {
            get {
                return ResourceManager.GetString("APPLY_PASSWORD_TO_FILES", resourceCulture);
            }
        }
        
        internal static string APPLY_PASSWORD_TO_PDF_FILES {
            get {
                return ResourceManager.GetString("APPLY_PASSWORD_TO_PDF_FILES", resourceCulture);
            }
        }
        
        internal static string APPLY_PASSWORD_TO_ZIP_FILES {
            get {
                return ResourceManager.GetString("APPLY_PASSWORD_TO_ZIP_FILES", resourceCulture);
            }
        }
        
        internal static string APPLY_SETTINGS_TEXT {
            get {
                return ResourceManager.GetString("APPLY_SETTINGS_TEXT", resourceCulture);
            }
        }
        
        internal static string APPLY_SETTINGS_TO_ALL_DOCUMENTS {
            get {
                return ResourceManager.GetString("APPLY_SETTINGS_TO_ALL_DOCUMENTS", resourceCulture);
            }
        }
        
        internal static string APPLY_STAMP {
            get {
                return ResourceManager.GetString("APPLY_STAMP", resourceCulture);
            }
        }
        
        internal static string APPLY_TO_ALL {
            get {
                return ResourceManager.GetString("APPLY_TO_ALL", resourceCulture);
            }
        }
        
        internal static string APPLY_WATERMARK_TO_ALL_DOCUMENTS {
            get {
                return ResourceManager.GetString("APPLY_WATERMARK_TO_ALL_DOCUMENTS", resourceCulture);
            }
        }
        
        internal static string APPLY_WATERMARKS_TO_ALL_DOCUMENTS {
            get {
                return ResourceManager.GetString("APPLY_WATERMARKS_TO_ALL_DOCUMENTS", resourceCulture);
            }
        }
        
        internal static string APPLY_WHEN_EXPORTING {
            get {
                return ResourceManager.GetString("APPLY_WHEN_EXPORTING", resourceCulture);
            }
        }
        
        internal static string APPLYANNOTATIONCHANGES_PROMPT_ANNOTATION_NOT_FOUND {
            get {
                return ResourceManager.GetString("APPLYANNOTATIONCHANGES_PROMPT_ANNOTATION_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string AQUA {
            get {
                return ResourceManager.GetString("AQUA", resourceCulture);
            }
        }
        
        internal static string ARROW {
            get {
                return ResourceManager.GetString("ARROW", resourceCulture);
            }
        }
        
        internal static string ASCENDING {
            get {
                return ResourceManager.GetString("ASCENDING", resourceCulture);
            }
        }
        
        internal static string ASSIGNED {
            get {
                return ResourceManager.GetString("ASSIGNED", resourceCulture);
            }
        }
        
        internal static string AT_LEAST_ONE {
            get {
                return ResourceManager.GetString("AT_LEAST_ONE", resourceCulture);
            }
        }
        
        internal static string ATTACH_FILE_PROMPT {
            get {
                return ResourceManager.GetString("ATTACH_FILE_PROMPT", resourceCulture);
            }
        }
        
        internal static string ATTACHMENT {
            get {
                return ResourceManager.GetString("ATTACHMENT", resourceCulture);
            }
        }
        
        internal static string ATTACHMENT_PROPERTIES {
            get {
                return ResourceManager.GetString("ATTACHMENT_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string ATTACHMENTS {
            get {
                return ResourceManager.GetString("ATTACHMENTS", resourceCulture);
            }
        }
        
        internal static string ATTACHMENTS_FILE_SEPARATELY {
            get {
                return ResourceManager.GetString("ATTACHMENTS_FILE_SEPARATELY", resourceCulture);
            }
        }
        
        internal static string ATTACHMENTS_LEAVE_IN {
            get {
                return ResourceManager.GetString("ATTACHMENTS_LEAVE_IN", resourceCulture);
            }
        }
        
        internal static string ATTACHMENTS_LEAVE_IN_AND_FILE_SEPARATELY {
            get {
                return ResourceManager.GetString("ATTACHMENTS_LEAVE_IN_AND_FILE_SEPARATELY", resourceCulture);
            }
        }
        
        internal static string ATTACHMENTS_PROMPT {
            get {
                return ResourceManager.GetString("ATTACHMENTS_PROMPT", resourceCulture);
            }
        }
        
        internal static string ATTEMPTING_TO_CUT_COPY_PASTE_BETWEEN_REPOSITORIES {
            get {
                return ResourceManager.GetString("ATTEMPTING_TO_CUT_COPY_PASTE_BETWEEN_REPOSITORIES", resourceCulture);
            }
        }
        
        internal static string ATTRIBUTE_NAME {
            get {
                return ResourceManager.GetString("ATTRIBUTE_NAME", resourceCulture);
            }
        }
        
        internal static string AUDIT_COMMENTS_FOR_LIGS {
            get {
                return ResourceManager.GetString("AUDIT_COMMENTS_FOR_LIGS", resourceCulture);
            }
        }
        
        internal static string AUDIT_DELETE_SECTION_PROMPT {
            get {
                return ResourceManager.GetString("AUDIT_DELETE_SECTION_PROMPT", resourceCulture);
            }
        }
        
        internal static string AUDIT_REASON_DELETE_PAGE_TITLE {
            get {
                return ResourceManager.GetString("AUDIT_REASON_DELETE_PAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string AUDIT_REASON_PAGE_TITLE {
            get {
                return ResourceManager.GetString("AUDIT_REASON_PAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string AUTHENTICATED_USER_PROMPT_X_FORMATTER {
            get {
                return ResourceManager.GetString("AUTHENTICATED_USER_PROMPT_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string AUTHENTICATION {
            get {
                return ResourceManager.GetString("AUTHENTICATION", resourceCulture);
            }
        }
        
        internal static string AUTHENTICATION_KEY_PROMPT_X_FORMATTER {
            get {
                return ResourceManager.GetString("AUTHENTICATION_KEY_PROMPT_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string AUTHORITY {
            get {
                return ResourceManager.GetString("AUTHORITY", resourceCulture);
            }
        }
        
        internal static string AUTO_DETECT_FORMATTER {
            get {
                return ResourceManager.GetString("AUTO_DETECT_FORMATTER", resourceCulture);
            }
        }
        
        internal static string AUTO_EXTRA_TEXT {
            get {
                return ResourceManager.GetString("AUTO_EXTRA_TEXT", resourceCulture);
            }
        }
        
        internal static string AUTO_LOGIN_NOT_CONFIGURED {
            get {
                return ResourceManager.GetString("AUTO_LOGIN_NOT_CONFIGURED", resourceCulture);
            }
        }
        
        internal static string AUTO_SIGNING {
            get {
                return ResourceManager.GetString("AUTO_SIGNING", resourceCulture);
            }
        }
        
        internal static string AUTO_VERSION_CHILDREN {
            get {
                return ResourceManager.GetString("AUTO_VERSION_CHILDREN", resourceCulture);
            }
        }
        
        internal static string AUTO_VERSION_CHILDREN_OFF_ACTION {
            get {
                return ResourceManager.GetString("AUTO_VERSION_CHILDREN_OFF_ACTION", resourceCulture);
            }
        }
        
        internal static string AUTO_VERSION_CHILDREN_ON_ACTION {
            get {
                return ResourceManager.GetString("AUTO_VERSION_CHILDREN_ON_ACTION", resourceCulture);
            }
        }
        
        internal static string AUTODISCOVER {
            get {
                return ResourceManager.GetString("AUTODISCOVER", resourceCulture);
            }
        }
        
        internal static string AUTODISCOVERY_FAILED {
            get {
                return ResourceManager.GetString("AUTODISCOVERY_FAILED", resourceCulture);
            }
        }
        
        internal static string AUTODISCOVERY_SUCCESSFUL {
            get {
                return ResourceManager.GetString("AUTODISCOVERY_SUCCESSFUL", resourceCulture);
            }
        }
        
        internal static string AUTOMATICALLY {
            get {
                return ResourceManager.GetString("AUTOMATICALLY", resourceCulture);
            }
        }
        
        internal static string AUTOMATICALLY_SIGN_DOCUMENTS_ON_IMPORT {
            get {
                return ResourceManager.GetString("AUTOMATICALLY_SIGN_DOCUMENTS_ON_IMPORT", resourceCulture);
            }
        }
        
        internal static string AUTONAME {
            get {
                return ResourceManager.GetString("AUTONAME", resourceCulture);
            }
        }
        
        internal static string AUTOSIGN_NO_DOCUMENTS_SIGNED_DELETED {
            get {
                return ResourceManager.GetString("AUTOSIGN_NO_DOCUMENTS_SIGNED_DELETED", resourceCulture);
            }
        }
        
        internal static string AUTOSIGN_REQUIRED_BROWSER_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("AUTOSIGN_REQUIRED_BROWSER_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string AVAILABLE_ACTIONS {
            get {
                return ResourceManager.GetString("AVAILABLE_ACTIONS", resourceCulture);
            }
        }
        
        internal static string AVAILABLE_COLUMNS {
            get {
                return ResourceManager.GetString("AVAILABLE_COLUMNS", resourceCulture);
            }
        }
        
        internal static string AVAILABLE_STAMPS {
            get {
                return ResourceManager.GetString("AVAILABLE_STAMPS", resourceCulture);
            }
        }
        
        internal static string AVERAGE_DURATION_PROMPT {
            get {
                return ResourceManager.GetString("AVERAGE_DURATION_PROMPT", resourceCulture);
            }
        }
        
        internal static string BAD_ATTACH_CHECKSUM_PROMPT {
            get {
                return ResourceManager.GetString("BAD_ATTACH_CHECKSUM_PROMPT", resourceCulture);
            }
        }
        
        internal static string BAD_EDOC_CHECKSUM_PROMPT {
            get {
                return ResourceManager.GetString("BAD_EDOC_CHECKSUM_PROMPT", resourceCulture);
            }
        }
        
        internal static string BAD_EMAIL_CHECKSUM_PROMPT {
            get {
                return ResourceManager.GetString("BAD_EMAIL_CHECKSUM_PROMPT", resourceCulture);
            }
        }
        
        internal static string BAD_FOLDER_EXPORT_CHECKSUM_PROMPT {
            get {
                return ResourceManager.GetString("BAD_FOLDER_EXPORT_CHECKSUM_PROMPT", resourceCulture);
            }
        }
        
        internal static string BAD_IMAGE_ANN_EXPORT_CHECKSUM_PROMPT {
            get {
                return ResourceManager.GetString("BAD_IMAGE_ANN_EXPORT_CHECKSUM_PROMPT", resourceCulture);
            }
        }
        
        internal static string BAD_IMAGE_EXPORT_CHECKSUM_PROMPT {
            get {
                return ResourceManager.GetString("BAD_IMAGE_EXPORT_CHECKSUM_PROMPT", resourceCulture);
            }
        }
        
        internal static string BAD_MSG_EMAIL_CHECKSUM_PROMPT {
            get {
                return ResourceManager.GetString("BAD_MSG_EMAIL_CHECKSUM_PROMPT", resourceCulture);
            }
        }
        
        internal static string BAD_PDF_ANN_EXPORT_CHECKSUM_PROMPT {
            get {
                return ResourceManager.GetString("BAD_PDF_ANN_EXPORT_CHECKSUM_PROMPT", resourceCulture);
            }
        }
        
        internal static string BAD_PDF_EXPORT_CHECKSUM_PROMPT {
            get {
                return ResourceManager.GetString("BAD_PDF_EXPORT_CHECKSUM_PROMPT", resourceCulture);
            }
        }
        
        internal static string BAR {
            get {
                return ResourceManager.GetString("BAR", resourceCulture);
            }
        }
        
        internal static string BASIC {
            get {
                return ResourceManager.GetString("BASIC", resourceCulture);
            }
        }
        
        internal static string BASIC_SCANNING_MODE_DESCRIPTION {
            get {
                return ResourceManager.GetString("BASIC_SCANNING_MODE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string BASIC_SEARCH {
            get {
                return ResourceManager.GetString("BASIC_SEARCH", resourceCulture);
            }
        }
        
        internal static string BATCH_IMPORT {
            get {
                return ResourceManager.GetString("BATCH_IMPORT", resourceCulture);
            }
        }
        
        internal static string BATCH_IMPORT_MESSAGE_FILES {
            get {
                return ResourceManager.GetString("BATCH_IMPORT_MESSAGE_FILES", resourceCulture);
            }
        }
        
        internal static string BCC_PROMPT {
            get {
                return ResourceManager.GetString("BCC_PROMPT", resourceCulture);
            }
        }
        
        internal static string BCCS {
            get {
                return ResourceManager.GetString("BCCS", resourceCulture);
            }
        }
        
        internal static string BEFORE {
            get {
                return ResourceManager.GetString("BEFORE", resourceCulture);
            }
        }
        
        internal static string BEFORE_FIRST_PAGE {
            get {
                return ResourceManager.GetString("BEFORE_FIRST_PAGE", resourceCulture);
            }
        }
        
        internal static string BEGINS_WITH {
            get {
                return ResourceManager.GetString("BEGINS_WITH", resourceCulture);
            }
        }
        
        internal static string BETA_LICENSE_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("BETA_LICENSE_NOT_ALLOWED", resourceCulture);
            }
        }
        
        internal static string BETA_LICENSE_REQUIRED {
            get {
                return ResourceManager.GetString("BETA_LICENSE_REQUIRED", resourceCulture);
            }
        }
        
        internal static string BETWEEN {
            get {
                return ResourceManager.GetString("BETWEEN", resourceCulture);
            }
        }
        
        internal static string BETWEEN_LOWERCASE {
            get {
                return ResourceManager.GetString("BETWEEN_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string BITMAP {
            get {
                return ResourceManager.GetString("BITMAP", resourceCulture);
            }
        }
        
        internal static string BLACK {
            get {
                return ResourceManager.GetString("BLACK", resourceCulture);
            }
        }
        
        internal static string BLANK_NAME {
            get {
                return ResourceManager.GetString("BLANK_NAME", resourceCulture);
            }
        }
        
        internal static string BLUE {
            get {
                return ResourceManager.GetString("BLUE", resourceCulture);
            }
        }
        
        internal static string BODY_PROMPT {
            get {
                return ResourceManager.GetString("BODY_PROMPT", resourceCulture);
            }
        }
        
        internal static string BOLD {
            get {
                return ResourceManager.GetString("BOLD", resourceCulture);
            }
        }
        
        internal static string BOOKMARK {
            get {
                return ResourceManager.GetString("BOOKMARK", resourceCulture);
            }
        }
        
        internal static string BOOKMARKED_DOCS_SECTION_HEADER {
            get {
                return ResourceManager.GetString("BOOKMARKED_DOCS_SECTION_HEADER", resourceCulture);
            }
        }
        
        internal static string BOOKMARKED_FOLDERS_SECTION_HEADER {
            get {
                return ResourceManager.GetString("BOOKMARKED_FOLDERS_SECTION_HEADER", resourceCulture);
            }
        }
        
        internal static string BOOKMARKED_RECENT_ENTRIES {
            get {
                return ResourceManager.GetString("BOOKMARKED_RECENT_ENTRIES", resourceCulture);
            }
        }
        
        internal static string BOOKMARKS_TITLE {
            get {
                return ResourceManager.GetString("BOOKMARKS_TITLE", resourceCulture);
            }
        }
        
        internal static string BOOLEAN_FALSE {
            get {
                return ResourceManager.GetString("BOOLEAN_FALSE", resourceCulture);
            }
        }
        
        internal static string BOOLEAN_TRUE {
            get {
                return ResourceManager.GetString("BOOLEAN_TRUE", resourceCulture);
            }
        }
        
        internal static string BORDER_WIDTH_PROMPT {
            get {
                return ResourceManager.GetString("BORDER_WIDTH_PROMPT", resourceCulture);
            }
        }
        
        internal static string BOTTOM {
            get {
                return ResourceManager.GetString("BOTTOM", resourceCulture);
            }
        }
        
        internal static string BP_DATE {
            get {
                return ResourceManager.GetString("BP_DATE", resourceCulture);
            }
        }
        
        internal static string BP_HISTORY_TITLE {
            get {
                return ResourceManager.GetString("BP_HISTORY_TITLE", resourceCulture);
            }
        }
        
        internal static string BP_NAME {
            get {
                return ResourceManager.GetString("BP_NAME", resourceCulture);
            }
        }
        
        internal static string BP_NAME_SEARCH1 {
            get {
                return ResourceManager.GetString("BP_NAME_SEARCH1", resourceCulture);
            }
        }
        
        internal static string BP_NAME_SEARCH2 {
            get {
                return ResourceManager.GetString("BP_NAME_SEARCH2", resourceCulture);
            }
        }
        
        internal static string BP_STARTED {
            get {
                return ResourceManager.GetString("BP_STARTED", resourceCulture);
            }
        }
        
        internal static string BP_STARTED_FORMATTER {
            get {
                return ResourceManager.GetString("BP_STARTED_FORMATTER", resourceCulture);
            }
        }
        
        internal static string BP_STATUS_PROMPT {
            get {
                return ResourceManager.GetString("BP_STATUS_PROMPT", resourceCulture);
            }
        }
        
        internal static string BP_STATUS_SEARCH {
            get {
                return ResourceManager.GetString("BP_STATUS_SEARCH", resourceCulture);
            }
        }
        
        internal static string BPH_CURR_STAGE {
            get {
                return ResourceManager.GetString("BPH_CURR_STAGE", resourceCulture);
            }
        }
        
        internal static string BPH_RUNNING {
            get {
                return ResourceManager.GetString("BPH_RUNNING", resourceCulture);
            }
        }
        
        internal static string BPH_STAGE_FROM_TO {
            get {
                return ResourceManager.GetString("BPH_STAGE_FROM_TO", resourceCulture);
            }
        }
        
        internal static string BPH_STAGE_TO {
            get {
                return ResourceManager.GetString("BPH_STAGE_TO", resourceCulture);
            }
        }
        
        internal static string BRIEFCASE {
            get {
                return ResourceManager.GetString("BRIEFCASE", resourceCulture);
            }
        }
        
        internal static string BRIEFCASE_ENCRYPTED {
            get {
                return ResourceManager.GetString("BRIEFCASE_ENCRYPTED", resourceCulture);
            }
        }
        
        internal static string BRIEFCASE_EXPORT_WARNING_PROMPT {
            get {
                return ResourceManager.GetString("BRIEFCASE_EXPORT_WARNING_PROMPT", resourceCulture);
            }
        }
        
        internal static string BRIEFCASE_HAS_PASSWORD {
            get {
                return ResourceManager.GetString("BRIEFCASE_HAS_PASSWORD", resourceCulture);
            }
        }
        
        internal static string BRIEFCASE_HASH_GENERATION_FAILED {
            get {
                return ResourceManager.GetString("BRIEFCASE_HASH_GENERATION_FAILED", resourceCulture);
            }
        }
        
        internal static string BRIEFCASE_IMPORT_WARNING_PROMPT {
            get {
                return ResourceManager.GetString("BRIEFCASE_IMPORT_WARNING_PROMPT", resourceCulture);
            }
        }
        
        internal static string BRIEFCASE_LOG {
            get {
                return ResourceManager.GetString("BRIEFCASE_LOG", resourceCulture);
            }
        }
        
        internal static string BRIEFCASE_LOG_NOT_FOUND {
            get {
                return ResourceManager.GetString("BRIEFCASE_LOG_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string BRIEFCASE_NAME {
            get {
                return ResourceManager.GetString("BRIEFCASE_NAME", resourceCulture);
            }
        }
        
        internal static string BRIEFCASE_SIGNING_FAILED_OR_CANCELLED {
            get {
                return ResourceManager.GetString("BRIEFCASE_SIGNING_FAILED_OR_CANCELLED", resourceCulture);
            }
        }
        
        internal static string BRIEFCASE_SIGS_INVALID {
            get {
                return ResourceManager.GetString("BRIEFCASE_SIGS_INVALID", resourceCulture);
            }
        }
        
        internal static string BRIEFCASE_SIGS_OK {
            get {
                return ResourceManager.GetString("BRIEFCASE_SIGS_OK", resourceCulture);
            }
        }
        
        internal static string BRIEFCASES {
            get {
                return ResourceManager.GetString("BRIEFCASES", resourceCulture);
            }
        }
        
        internal static string BRING_TO_FRONT {
            get {
                return ResourceManager.GetString("BRING_TO_FRONT", resourceCulture);
            }
        }
        
        internal static string BROWSE {
            get {
                return ResourceManager.GetString("BROWSE", resourceCulture);
            }
        }
        
        internal static string BROWSE_EXPAND {
            get {
                return ResourceManager.GetString("BROWSE_EXPAND", resourceCulture);
            }
        }
        
        internal static string BROWSE_FOLDERS {
            get {
                return ResourceManager.GetString("BROWSE_FOLDERS", resourceCulture);
            }
        }
        
        internal static string BROWSER {
            get {
                return ResourceManager.GetString("BROWSER", resourceCulture);
            }
        }
        
        internal static string BROWSER_COLUMNS {
            get {
                return ResourceManager.GetString("BROWSER_COLUMNS", resourceCulture);
            }
        }
        
        internal static string BROWSER_WEB_SCANNING_UNSUPPORTED_ERROR {
            get {
                return ResourceManager.GetString("BROWSER_WEB_SCANNING_UNSUPPORTED_ERROR", resourceCulture);
            }
        }
        
        internal static string BUSINESS_PROCESS {
            get {
                return ResourceManager.GetString("BUSINESS_PROCESS", resourceCulture);
            }
        }
        
        internal static string BUSINESS_PROCESS_PROMPT {
            get {
                return ResourceManager.GetString("BUSINESS_PROCESS_PROMPT", resourceCulture);
            }
        }
        
        internal static string BUSINESS_PROCESSES {
            get {
                return ResourceManager.GetString("BUSINESS_PROCESSES", resourceCulture);
            }
        }
        
        internal static string BY_ANYONE {
            get {
                return ResourceManager.GetString("BY_ANYONE", resourceCulture);
            }
        }
        
        internal static string BY_THESE_USERS {
            get {
                return ResourceManager.GetString("BY_THESE_USERS", resourceCulture);
            }
        }
        
        internal static string CALCULATE_REVIEW_DATES {
            get {
                return ResourceManager.GetString("CALCULATE_REVIEW_DATES", resourceCulture);
            }
        }
        
        internal static string CALCULATING {
            get {
                return ResourceManager.GetString("CALCULATING", resourceCulture);
            }
        }
        
        internal static string CALENDAR {
            get {
                return ResourceManager.GetString("CALENDAR", resourceCulture);
            }
        }
        
        internal static string CALLOUT {
            get {
                return ResourceManager.GetString("CALLOUT", resourceCulture);
            }
        }
        
        internal static string CALLOUT_TEXT_PROPERTIES {
            get {
                return ResourceManager.GetString("CALLOUT_TEXT_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string CANCEL {
            get {
                return ResourceManager.GetString("CANCEL", resourceCulture);
            }
        }
        
        internal static string CANCEL_CLIPBOARD {
            get {
                return ResourceManager.GetString("CANCEL_CLIPBOARD", resourceCulture);
            }
        }
        
        internal static string CANCEL_DELETION {
            get {
                return ResourceManager.GetString("CANCEL_DELETION", resourceCulture);
            }
        }
        
        internal static string CANCEL_MIGRATION {
            get {
                return ResourceManager.GetString("CANCEL_MIGRATION", resourceCulture);
            }
        }
        
        internal static string CANCEL_MULTI_COLUMN_SORT {
            get {
                return ResourceManager.GetString("CANCEL_MULTI_COLUMN_SORT", resourceCulture);
            }
        }
        
        internal static string CANCEL_MULTI_COLUMN_SORT_DESC {
            get {
                return ResourceManager.GetString("CANCEL_MULTI_COLUMN_SORT_DESC", resourceCulture);
            }
        }
        
        internal static string CANCEL_MULTI_COLUMN_SORT_TITLE {
            get {
                return ResourceManager.GetString("CANCEL_MULTI_COLUMN_SORT_TITLE", resourceCulture);
            }
        }
        
        internal static string CANCEL_PURGING {
            get {
                return ResourceManager.GetString("CANCEL_PURGING", resourceCulture);
            }
        }
        
        internal static string CANCEL_RESTORING {
            get {
                return ResourceManager.GetString("CANCEL_RESTORING", resourceCulture);
            }
        }
        
        internal static string CANCEL_UPLOAD {
            get {
                return ResourceManager.GetString("CANCEL_UPLOAD", resourceCulture);
            }
        }
        
        internal static string CANCELLED {
            get {
                return ResourceManager.GetString("CANCELLED", resourceCulture);
            }
        }
        
        internal static string CANNOT_CHECKED_OUT {
            get {
                return ResourceManager.GetString("CANNOT_CHECKED_OUT", resourceCulture);
            }
        }
        
        internal static string CANNOT_COPY_DOCUMENT_INTO_ITSELF {
            get {
                return ResourceManager.GetString("CANNOT_COPY_DOCUMENT_INTO_ITSELF", resourceCulture);
            }
        }
        
        internal static string CANNOT_DOWNLOAD_ENTRY {
            get {
                return ResourceManager.GetString("CANNOT_DOWNLOAD_ENTRY", resourceCulture);
            }
        }
        
        internal static string CANNOT_LINK_DOCUMENTS_TO_ITSELF {
            get {
                return ResourceManager.GetString("CANNOT_LINK_DOCUMENTS_TO_ITSELF", resourceCulture);
            }
        }
        
        internal static string CANNOT_MOVE_COPY_RECORDSERIES {
            get {
                return ResourceManager.GetString("CANNOT_MOVE_COPY_RECORDSERIES", resourceCulture);
            }
        }
        
        internal static string CANNOT_MOVE_LOCKED {
            get {
                return ResourceManager.GetString("CANNOT_MOVE_LOCKED", resourceCulture);
            }
        }
        
        internal static string CANNOT_MOVE_SAME_LOCATION {
            get {
                return ResourceManager.GetString("CANNOT_MOVE_SAME_LOCATION", resourceCulture);
            }
        }
        
        internal static string CANNOT_PERFORM_ON_DOCUMENT {
            get {
                return ResourceManager.GetString("CANNOT_PERFORM_ON_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string CANNOT_SET_BRIEFCASE_AS_LATEST_DOCUMENT_VERSION_ERROR {
            get {
                return ResourceManager.GetString("CANNOT_SET_BRIEFCASE_AS_LATEST_DOCUMENT_VERSION_ERROR", resourceCulture);
            }
        }
        
        internal static string CANNOT_SET_BRIEFCASE_AS_LATEST_LINKED_GROUPS_VERSION_ERROR {
            get {
                return ResourceManager.GetString("CANNOT_SET_BRIEFCASE_AS_LATEST_LINKED_GROUPS_VERSION_ERROR", resourceCulture);
            }
        }
        
        internal static string CANT_GET_TYPE_FOR_TYPE_NAME_PROMPT_EXCEPTION {
            get {
                return ResourceManager.GetString("CANT_GET_TYPE_FOR_TYPE_NAME_PROMPT_EXCEPTION", resourceCulture);
            }
        }
        
        internal static string CANT_MAKE_OBJECT_FOR_PROMPT_EXCEPTION {
            get {
                return ResourceManager.GetString("CANT_MAKE_OBJECT_FOR_PROMPT_EXCEPTION", resourceCulture);
            }
        }
        
        internal static string CASE_INSENSITIVE {
            get {
                return ResourceManager.GetString("CASE_INSENSITIVE", resourceCulture);
            }
        }
        
        internal static string CASE_SENSITIVE {
            get {
                return ResourceManager.GetString("CASE_SENSITIVE", resourceCulture);
            }
        }
        
        internal static string CC_PROMPT {
            get {
                return ResourceManager.GetString("CC_PROMPT", resourceCulture);
            }
        }
        
        internal static string CCS {
            get {
                return ResourceManager.GetString("CCS", resourceCulture);
            }
        }
        
        internal static string CERTIFICATE {
            get {
                return ResourceManager.GetString("CERTIFICATE", resourceCulture);
            }
        }
        
        internal static string CERTIFICATE_EXPIRED {
            get {
                return ResourceManager.GetString("CERTIFICATE_EXPIRED", resourceCulture);
            }
        }
        
        internal static string CERTIFICATE_INFO_TITLE {
            get {
                return ResourceManager.GetString("CERTIFICATE_INFO_TITLE", resourceCulture);
            }
        }
        
        internal static string CERTIFICATE_SUBJECT_PICKER_TITLE {
            get {
                return ResourceManager.GetString("CERTIFICATE_SUBJECT_PICKER_TITLE", resourceCulture);
            }
        }
        
        internal static string CERTIFICATE_THUMBPRINT {
            get {
                return ResourceManager.GetString("CERTIFICATE_THUMBPRINT", resourceCulture);
            }
        }
        
        internal static string CERTIFICATE_THUMBPRINT_PROMPT {
            get {
                return ResourceManager.GetString("CERTIFICATE_THUMBPRINT_PROMPT", resourceCulture);
            }
        }
        
        internal static string CERTIFICATE_TOOLTIP {
            get {
                return ResourceManager.GetString("CERTIFICATE_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string CHALLENGE_RESPONSE_PROMPT_X_FORMATTER {
            get {
                return ResourceManager.GetString("CHALLENGE_RESPONSE_PROMPT_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string CHANGE {
            get {
                return ResourceManager.GetString("CHANGE", resourceCulture);
            }
        }
        
        internal static string CHANGE_COLOR {
            get {
                return ResourceManager.GetString("CHANGE_COLOR", resourceCulture);
            }
        }
    }
}
