namespace Obnevio.WebAccess.Resources {
    internal partial class WebAccessStrings {
        
        internal static string LOGIN_REQUIRED_PROFILES {
            get {
                return ResourceManager.GetString("LOGIN_REQUIRED_PROFILES", resourceCulture);
            }
        }
        
        internal static string LOGIN_REQUIRED_USERNAME {
            get {
                return ResourceManager.GetString("LOGIN_REQUIRED_USERNAME", resourceCulture);
            }
        }
        
        internal static string LOGIN_REQUIRED_WINAUTH_LAST {
            get {
                return ResourceManager.GetString("LOGIN_REQUIRED_WINAUTH_LAST", resourceCulture);
            }
        }
        
        internal static string LOGIN_TITLE {
            get {
                return ResourceManager.GetString("LOGIN_TITLE", resourceCulture);
            }
        }
        
        internal static string LOGIN_TO_CONTINUE {
            get {
                return ResourceManager.GetString("LOGIN_TO_CONTINUE", resourceCulture);
            }
        }
        
        internal static string LOGOUT {
            get {
                return ResourceManager.GetString("LOGOUT", resourceCulture);
            }
        }
        
        internal static string LONG_FIELD_VALIDATOR_INVALID_MESSAGE {
            get {
                return ResourceManager.GetString("LONG_FIELD_VALIDATOR_INVALID_MESSAGE", resourceCulture);
            }
        }
        
        internal static string LONG_INTEGER {
            get {
                return ResourceManager.GetString("LONG_INTEGER", resourceCulture);
            }
        }
        
        internal static string LONG_STRING_FIELD_VALIDATOR_INVALID_MESSAGE {
            get {
                return ResourceManager.GetString("LONG_STRING_FIELD_VALIDATOR_INVALID_MESSAGE", resourceCulture);
            }
        }
        
        internal static string LONG_STRING_FIELD_VALIDATOR_INVALID_MESSAGE_LENGTH_FORMATTER {
            get {
                return ResourceManager.GetString("LONG_STRING_FIELD_VALIDATOR_INVALID_MESSAGE_LENGTH_FORMATTER", resourceCulture);
            }
        }
        
        internal static string LOOK_IN_THIS_DOMAIN_PROMPT {
            get {
                return ResourceManager.GetString("LOOK_IN_THIS_DOMAIN_PROMPT", resourceCulture);
            }
        }
        
        internal static string LOW {
            get {
                return ResourceManager.GetString("LOW", resourceCulture);
            }
        }
        
        internal static string MAGENTA {
            get {
                return ResourceManager.GetString("MAGENTA", resourceCulture);
            }
        }
        
        internal static string MAIL_SERVER_TEST_DIALOG_DESCRIPTION {
            get {
                return ResourceManager.GetString("MAIL_SERVER_TEST_DIALOG_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string MAIL_SERVER_TEST_DIALOG_TEST_EMAIL_PROMPT {
            get {
                return ResourceManager.GetString("MAIL_SERVER_TEST_DIALOG_TEST_EMAIL_PROMPT", resourceCulture);
            }
        }
        
        internal static string MAIL_SERVER_TEST_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("MAIL_SERVER_TEST_DIALOG_TITLE", resourceCulture);
            }
        }
        
        internal static string MAKE_A_COPY {
            get {
                return ResourceManager.GetString("MAKE_A_COPY", resourceCulture);
            }
        }
        
        internal static string MAKE_IMAGE_REDACTION_PERMANENT_IN_BRIEFCASE {
            get {
                return ResourceManager.GetString("MAKE_IMAGE_REDACTION_PERMANENT_IN_BRIEFCASE", resourceCulture);
            }
        }
        
        internal static string MAKE_SELECTED_DEFAULT_FOR_EMAIL {
            get {
                return ResourceManager.GetString("MAKE_SELECTED_DEFAULT_FOR_EMAIL", resourceCulture);
            }
        }
        
        internal static string MANAGE_SAVED_SEARCHES_EXPAND {
            get {
                return ResourceManager.GetString("MANAGE_SAVED_SEARCHES_EXPAND", resourceCulture);
            }
        }
        
        internal static string MANAGER_ALIVE_PROMPT_X_EXPIRE_AT_PROMPT_Y_FORMATTER {
            get {
                return ResourceManager.GetString("MANAGER_ALIVE_PROMPT_X_EXPIRE_AT_PROMPT_Y_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MANAGER_ALIVE_PROMPT_X_EXPIRE_IN_PROMPT_Y_FORMATTER {
            get {
                return ResourceManager.GetString("MANAGER_ALIVE_PROMPT_X_EXPIRE_IN_PROMPT_Y_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MAROON {
            get {
                return ResourceManager.GetString("MAROON", resourceCulture);
            }
        }
        
        internal static string MATCH {
            get {
                return ResourceManager.GetString("MATCH", resourceCulture);
            }
        }
        
        internal static string MATCH_FOUND_LOWERCASE {
            get {
                return ResourceManager.GetString("MATCH_FOUND_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string MATCHES_FOUND_LOWERCASE {
            get {
                return ResourceManager.GetString("MATCHES_FOUND_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string MATCHING_ENTRIES {
            get {
                return ResourceManager.GetString("MATCHING_ENTRIES", resourceCulture);
            }
        }
        
        internal static string MATCHING_ENTRY {
            get {
                return ResourceManager.GetString("MATCHING_ENTRY", resourceCulture);
            }
        }
        
        internal static string MAXIMUM_RESULTS {
            get {
                return ResourceManager.GetString("MAXIMUM_RESULTS", resourceCulture);
            }
        }
        
        internal static string MEMORY_SIZE_ERROR_FORMATTER {
            get {
                return ResourceManager.GetString("MEMORY_SIZE_ERROR_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MERGE {
            get {
                return ResourceManager.GetString("MERGE", resourceCulture);
            }
        }
        
        internal static string MERGE_WHEN_IMPORTING_WITH_CONFLICTED_FOLDER {
            get {
                return ResourceManager.GetString("MERGE_WHEN_IMPORTING_WITH_CONFLICTED_FOLDER", resourceCulture);
            }
        }
        
        internal static string MESSAGE_PROMPT {
            get {
                return ResourceManager.GetString("MESSAGE_PROMPT", resourceCulture);
            }
        }
        
        internal static string MESSAGE_SHOULD_LINK_TO_LIST {
            get {
                return ResourceManager.GetString("MESSAGE_SHOULD_LINK_TO_LIST", resourceCulture);
            }
        }
        
        internal static string METADATA {
            get {
                return ResourceManager.GetString("METADATA", resourceCulture);
            }
        }
        
        internal static string METADATA_FOR {
            get {
                return ResourceManager.GetString("METADATA_FOR", resourceCulture);
            }
        }
        
        internal static string METADATA_FOR_MULTIPLE_ENTRIES {
            get {
                return ResourceManager.GetString("METADATA_FOR_MULTIPLE_ENTRIES", resourceCulture);
            }
        }
        
        internal static string METADATA_LAYOUT {
            get {
                return ResourceManager.GetString("METADATA_LAYOUT", resourceCulture);
            }
        }
        
        internal static string METADATA_PREVIEW_CHANGED_PROMPT {
            get {
                return ResourceManager.GetString("METADATA_PREVIEW_CHANGED_PROMPT", resourceCulture);
            }
        }
        
        internal static string METADATA_PREVIEW_PANE {
            get {
                return ResourceManager.GetString("METADATA_PREVIEW_PANE", resourceCulture);
            }
        }
        
        internal static string METADATA_PROPERTIES {
            get {
                return ResourceManager.GetString("METADATA_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string METADATA_SECTIONS_SHOWN_PROMPT {
            get {
                return ResourceManager.GetString("METADATA_SECTIONS_SHOWN_PROMPT", resourceCulture);
            }
        }
        
        internal static string METADATA_SUMMARY {
            get {
                return ResourceManager.GetString("METADATA_SUMMARY", resourceCulture);
            }
        }
        
        internal static string METADATA_TOOLBAR {
            get {
                return ResourceManager.GetString("METADATA_TOOLBAR", resourceCulture);
            }
        }
        
        internal static string MIDDLE {
            get {
                return ResourceManager.GetString("MIDDLE", resourceCulture);
            }
        }
        
        internal static string MIGRATE {
            get {
                return ResourceManager.GetString("MIGRATE", resourceCulture);
            }
        }
        
        internal static string MIGRATE_ENTRIES {
            get {
                return ResourceManager.GetString("MIGRATE_ENTRIES", resourceCulture);
            }
        }
        
        internal static string MIGRATE_ERROR_9039_FORMATTER {
            get {
                return ResourceManager.GetString("MIGRATE_ERROR_9039_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MIGRATE_ERROR_PROMPT {
            get {
                return ResourceManager.GetString("MIGRATE_ERROR_PROMPT", resourceCulture);
            }
        }
        
        internal static string MIGRATE_TOOLTIP {
            get {
                return ResourceManager.GetString("MIGRATE_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string MIGRATING_ENTRIES_FORMATTER {
            get {
                return ResourceManager.GetString("MIGRATING_ENTRIES_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MIGRATING_EXPAND {
            get {
                return ResourceManager.GetString("MIGRATING_EXPAND", resourceCulture);
            }
        }
        
        internal static string MIME_TYPE {
            get {
                return ResourceManager.GetString("MIME_TYPE", resourceCulture);
            }
        }
        
        internal static string MINIMUM_NUMBER_OF_SELECTED_ENTRIES_PROMPT {
            get {
                return ResourceManager.GetString("MINIMUM_NUMBER_OF_SELECTED_ENTRIES_PROMPT", resourceCulture);
            }
        }
        
        internal static string MINIMUM_PAGE_NUMBER_LENGTH_PROMPT {
            get {
                return ResourceManager.GetString("MINIMUM_PAGE_NUMBER_LENGTH_PROMPT", resourceCulture);
            }
        }
        
        internal static string MINUS_CLICK_TO_DOCK {
            get {
                return ResourceManager.GetString("MINUS_CLICK_TO_DOCK", resourceCulture);
            }
        }
        
        internal static string MINUTE_PLURAL {
            get {
                return ResourceManager.GetString("MINUTE_PLURAL", resourceCulture);
            }
        }
        
        internal static string MINUTE_SINGULAR {
            get {
                return ResourceManager.GetString("MINUTE_SINGULAR", resourceCulture);
            }
        }
        
        internal static string MISSING_SIGNATURES_TARGET {
            get {
                return ResourceManager.GetString("MISSING_SIGNATURES_TARGET", resourceCulture);
            }
        }
        
        internal static string MIXED_CYCLES {
            get {
                return ResourceManager.GetString("MIXED_CYCLES", resourceCulture);
            }
        }
        
        internal static string MIXED_REVIEW_INTERVALS {
            get {
                return ResourceManager.GetString("MIXED_REVIEW_INTERVALS", resourceCulture);
            }
        }
        
        internal static string MOBILE_APP_INSTALLED {
            get {
                return ResourceManager.GetString("MOBILE_APP_INSTALLED", resourceCulture);
            }
        }
        
        internal static string MOBILE_VERSION {
            get {
                return ResourceManager.GetString("MOBILE_VERSION", resourceCulture);
            }
        }
        
        internal static string MODIFIED {
            get {
                return ResourceManager.GetString("MODIFIED", resourceCulture);
            }
        }
        
        internal static string MODIFIED_BY {
            get {
                return ResourceManager.GetString("MODIFIED_BY", resourceCulture);
            }
        }
        
        internal static string MODIFIED_DATE {
            get {
                return ResourceManager.GetString("MODIFIED_DATE", resourceCulture);
            }
        }
        
        internal static string MODIFY_ANNOTATION_ERROR_TEXT_EDIT_ENABLED {
            get {
                return ResourceManager.GetString("MODIFY_ANNOTATION_ERROR_TEXT_EDIT_ENABLED", resourceCulture);
            }
        }
        
        internal static string MODIFY_ANNOTATION_ERROR_TEXT_MODIFIED {
            get {
                return ResourceManager.GetString("MODIFY_ANNOTATION_ERROR_TEXT_MODIFIED", resourceCulture);
            }
        }
        
        internal static string MODIFY_ENTRY_LOCK_FAILED {
            get {
                return ResourceManager.GetString("MODIFY_ENTRY_LOCK_FAILED", resourceCulture);
            }
        }
        
        internal static string MODIFY_SEARCH_TITLE {
            get {
                return ResourceManager.GetString("MODIFY_SEARCH_TITLE", resourceCulture);
            }
        }
        
        internal static string MONDAY {
            get {
                return ResourceManager.GetString("MONDAY", resourceCulture);
            }
        }
        
        internal static string MONTH_LOWER {
            get {
                return ResourceManager.GetString("MONTH_LOWER", resourceCulture);
            }
        }
        
        internal static string MONTH_PLURAL {
            get {
                return ResourceManager.GetString("MONTH_PLURAL", resourceCulture);
            }
        }
        
        internal static string MONTH_SINGULAR {
            get {
                return ResourceManager.GetString("MONTH_SINGULAR", resourceCulture);
            }
        }
        
        internal static string MONTHS {
            get {
                return ResourceManager.GetString("MONTHS", resourceCulture);
            }
        }
        
        internal static string MONTHS_LOWER {
            get {
                return ResourceManager.GetString("MONTHS_LOWER", resourceCulture);
            }
        }
        
        internal static string MONTHS_LOWERCASE {
            get {
                return ResourceManager.GetString("MONTHS_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string MORE_ACTIONS {
            get {
                return ResourceManager.GetString("MORE_ACTIONS", resourceCulture);
            }
        }
        
        internal static string MORE_ATTRIBUTES {
            get {
                return ResourceManager.GetString("MORE_ATTRIBUTES", resourceCulture);
            }
        }
        
        internal static string MORE_COLOR_EXPAND {
            get {
                return ResourceManager.GetString("MORE_COLOR_EXPAND", resourceCulture);
            }
        }
        
        internal static string MORE_EXPAND {
            get {
                return ResourceManager.GetString("MORE_EXPAND", resourceCulture);
            }
        }
        
        internal static string MORE_EXPORT_PROMPT {
            get {
                return ResourceManager.GetString("MORE_EXPORT_PROMPT", resourceCulture);
            }
        }
        
        internal static string MORE_THAN {
            get {
                return ResourceManager.GetString("MORE_THAN", resourceCulture);
            }
        }
        
        internal static string MORE_VALUES_FORMATTER {
            get {
                return ResourceManager.GetString("MORE_VALUES_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MOVE {
            get {
                return ResourceManager.GetString("MOVE", resourceCulture);
            }
        }
        
        internal static string MOVE_COPY_PAGES_TITLE {
            get {
                return ResourceManager.GetString("MOVE_COPY_PAGES_TITLE", resourceCulture);
            }
        }
        
        internal static string MOVE_COPY_SC {
            get {
                return ResourceManager.GetString("MOVE_COPY_SC", resourceCulture);
            }
        }
        
        internal static string MOVE_DOWN {
            get {
                return ResourceManager.GetString("MOVE_DOWN", resourceCulture);
            }
        }
        
        internal static string MOVE_ENTRY {
            get {
                return ResourceManager.GetString("MOVE_ENTRY", resourceCulture);
            }
        }
        
        internal static string MOVE_ENTRY_CONFIRM_FORMATTER {
            get {
                return ResourceManager.GetString("MOVE_ENTRY_CONFIRM_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MOVE_ENTRY_FORMATTER {
            get {
                return ResourceManager.GetString("MOVE_ENTRY_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MOVE_ENTRY_TO_PAGE_FORMATTER {
            get {
                return ResourceManager.GetString("MOVE_ENTRY_TO_PAGE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MOVE_LINK {
            get {
                return ResourceManager.GetString("MOVE_LINK", resourceCulture);
            }
        }
        
        internal static string MOVE_MULTIPLE_ENTRY {
            get {
                return ResourceManager.GetString("MOVE_MULTIPLE_ENTRY", resourceCulture);
            }
        }
        
        internal static string MOVE_OPERATION_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("MOVE_OPERATION_NOT_ALLOWED", resourceCulture);
            }
        }
        
        internal static string MOVE_PAGES {
            get {
                return ResourceManager.GetString("MOVE_PAGES", resourceCulture);
            }
        }
        
        internal static string MOVE_PAGES_LAST_PAGE_HINT_FORMATTER {
            get {
                return ResourceManager.GetString("MOVE_PAGES_LAST_PAGE_HINT_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MOVE_PAGES_TO_PAGES_CONFIRM_FORMATTER {
            get {
                return ResourceManager.GetString("MOVE_PAGES_TO_PAGES_CONFIRM_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MOVE_SELECTED_PAGES_TITLE {
            get {
                return ResourceManager.GetString("MOVE_SELECTED_PAGES_TITLE", resourceCulture);
            }
        }
        
        internal static string MOVE_SLASH_COPY {
            get {
                return ResourceManager.GetString("MOVE_SLASH_COPY", resourceCulture);
            }
        }
        
        internal static string MOVE_TO_PROMPT {
            get {
                return ResourceManager.GetString("MOVE_TO_PROMPT", resourceCulture);
            }
        }
        
        internal static string MOVE_TO_RECYCLE_BIN_FORMATTER {
            get {
                return ResourceManager.GetString("MOVE_TO_RECYCLE_BIN_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MOVE_UP {
            get {
                return ResourceManager.GetString("MOVE_UP", resourceCulture);
            }
        }
        
        internal static string MOVETO_RECYCLEBIN_PAGE_X_FORMATTER {
            get {
                return ResourceManager.GetString("MOVETO_RECYCLEBIN_PAGE_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MOVETO_RECYCLEBIN_PAGES_X_FORMATTER {
            get {
                return ResourceManager.GetString("MOVETO_RECYCLEBIN_PAGES_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MOVING_ENTRIES_FORMATTER {
            get {
                return ResourceManager.GetString("MOVING_ENTRIES_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MSG_FILE_SUCCESSFULLY_CREATED {
            get {
                return ResourceManager.GetString("MSG_FILE_SUCCESSFULLY_CREATED", resourceCulture);
            }
        }
        
        internal static string MSG_FILENAME {
            get {
                return ResourceManager.GetString("MSG_FILENAME", resourceCulture);
            }
        }
        
        internal static string MSG_SITE_CONDITION_IF_PERSISTENT_ADD_TRUSTED_SITES {
            get {
                return ResourceManager.GetString("MSG_SITE_CONDITION_IF_PERSISTENT_ADD_TRUSTED_SITES", resourceCulture);
            }
        }
        
        internal static string MSG_SITE_MUST_USE_FQDN {
            get {
                return ResourceManager.GetString("MSG_SITE_MUST_USE_FQDN", resourceCulture);
            }
        }
        
        internal static string MSG_SITE_NO_WA_URL_CONFIGURED {
            get {
                return ResourceManager.GetString("MSG_SITE_NO_WA_URL_CONFIGURED", resourceCulture);
            }
        }
        
        internal static string MSG_SITE_WA_PROTOCOL_MISMATCH {
            get {
                return ResourceManager.GetString("MSG_SITE_WA_PROTOCOL_MISMATCH", resourceCulture);
            }
        }
        
        internal static string MSG_SITE_WA_URL_DOWN {
            get {
                return ResourceManager.GetString("MSG_SITE_WA_URL_DOWN", resourceCulture);
            }
        }
        
        internal static string MSG_SITE_WA_URL_INVALID_PROTOCOL {
            get {
                return ResourceManager.GetString("MSG_SITE_WA_URL_INVALID_PROTOCOL", resourceCulture);
            }
        }
        
        internal static string MSG_SITE_WA_URL_NOT_FQDN {
            get {
                return ResourceManager.GetString("MSG_SITE_WA_URL_NOT_FQDN", resourceCulture);
            }
        }
        
        internal static string MULTI_COLUMN_SORT {
            get {
                return ResourceManager.GetString("MULTI_COLUMN_SORT", resourceCulture);
            }
        }
        
        internal static string MULTI_IMAGE_OPTIONS {
            get {
                return ResourceManager.GetString("MULTI_IMAGE_OPTIONS", resourceCulture);
            }
        }
        
        internal static string MULTI_PAGE_ZIPPED {
            get {
                return ResourceManager.GetString("MULTI_PAGE_ZIPPED", resourceCulture);
            }
        }
        
        internal static string MULTIPLE_CALCULATED_REVIEW_DATE_MESSAGE {
            get {
                return ResourceManager.GetString("MULTIPLE_CALCULATED_REVIEW_DATE_MESSAGE", resourceCulture);
            }
        }
        
        internal static string MULTIPLE_ENTRIES_IS_SELECTED {
            get {
                return ResourceManager.GetString("MULTIPLE_ENTRIES_IS_SELECTED", resourceCulture);
            }
        }
        
        internal static string MULTIPLE_ENTRIES_SELECTED {
            get {
                return ResourceManager.GetString("MULTIPLE_ENTRIES_SELECTED", resourceCulture);
            }
        }
        
        internal static string MULTIPLE_PAGES {
            get {
                return ResourceManager.GetString("MULTIPLE_PAGES", resourceCulture);
            }
        }
        
        internal static string MULTIPLE_TEMPLATES_SELECTED {
            get {
                return ResourceManager.GetString("MULTIPLE_TEMPLATES_SELECTED", resourceCulture);
            }
        }
        
        internal static string MULTIVALUED {
            get {
                return ResourceManager.GetString("MULTIVALUED", resourceCulture);
            }
        }
        
        internal static string MULTIVALUED_FORMATTER {
            get {
                return ResourceManager.GetString("MULTIVALUED_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MUST_SELECT_ENTRY_TYPE_FORMATTER {
            get {
                return ResourceManager.GetString("MUST_SELECT_ENTRY_TYPE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string MUST_SELECT_WATERMARK_ERROR {
            get {
                return ResourceManager.GetString("MUST_SELECT_WATERMARK_ERROR", resourceCulture);
            }
        }
        
        internal static string NAME {
            get {
                return ResourceManager.GetString("NAME", resourceCulture);
            }
        }
        
        internal static string NAME_ALREADY_EXIST_IN_FOLDER_ERROR {
            get {
                return ResourceManager.GetString("NAME_ALREADY_EXIST_IN_FOLDER_ERROR", resourceCulture);
            }
        }
        
        internal static string NAME_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("NAME_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        internal static string NAME_CONFLICT {
            get {
                return ResourceManager.GetString("NAME_CONFLICT", resourceCulture);
            }
        }
        
        internal static string NAME_CONFLICT_NOT_VER_OPTION_PROMPT {
            get {
                return ResourceManager.GetString("NAME_CONFLICT_NOT_VER_OPTION_PROMPT", resourceCulture);
            }
        }
        
        internal static string NAME_CONFLICT_VER_OPTION_PROMPT {
            get {
                return ResourceManager.GetString("NAME_CONFLICT_VER_OPTION_PROMPT", resourceCulture);
            }
        }
        
        internal static string NAME_CONFLICTS {
            get {
                return ResourceManager.GetString("NAME_CONFLICTS", resourceCulture);
            }
        }
        
        internal static string NAME_PROMPT {
            get {
                return ResourceManager.GetString("NAME_PROMPT", resourceCulture);
            }
        }
        
        internal static string NAME_WITH_VERSION {
            get {
                return ResourceManager.GetString("NAME_WITH_VERSION", resourceCulture);
            }
        }
        
        internal static string NAMES {
            get {
                return ResourceManager.GetString("NAMES", resourceCulture);
            }
        }
        
        internal static string NARA_STATUS {
            get {
                return ResourceManager.GetString("NARA_STATUS", resourceCulture);
            }
        }
        
        internal static string NAVY {
            get {
                return ResourceManager.GetString("NAVY", resourceCulture);
            }
        }
        
        internal static string NEED_TO_BE {
            get {
                return ResourceManager.GetString("NEED_TO_BE", resourceCulture);
            }
        }
        
        internal static string NEITHER_TYPE {
            get {
                return ResourceManager.GetString("NEITHER_TYPE", resourceCulture);
            }
        }
        
        internal static string NETWORK_SERVER_NOT_FOUND_ERROR_FORMATTER {
            get {
                return ResourceManager.GetString("NETWORK_SERVER_NOT_FOUND_ERROR_FORMATTER", resourceCulture);
            }
        }
        
        internal static string NEVER {
            get {
                return ResourceManager.GetString("NEVER", resourceCulture);
            }
        }
        
        internal static string NEW {
            get {
                return ResourceManager.GetString("NEW", resourceCulture);
            }
        }
        
        internal static string NEW_COLUMN_PROFILE_CANNOT_BE_BLANK {
            get {
                return ResourceManager.GetString("NEW_COLUMN_PROFILE_CANNOT_BE_BLANK", resourceCulture);
            }
        }
        
        internal static string NEW_COLUMN_PROFILE_NAME_TOO_LONG {
            get {
                return ResourceManager.GetString("NEW_COLUMN_PROFILE_NAME_TOO_LONG", resourceCulture);
            }
        }
        
        internal static string NEW_DOC_DEFAULTS_IMPORT_PDF_PROMPT {
            get {
                return ResourceManager.GetString("NEW_DOC_DEFAULTS_IMPORT_PDF_PROMPT", resourceCulture);
            }
        }
        
        internal static string NEW_DOC_DEFAULTS_IMPORT_PROMPT {
            get {
                return ResourceManager.GetString("NEW_DOC_DEFAULTS_IMPORT_PROMPT", resourceCulture);
            }
        }
        
        internal static string NEW_DOC_RENAME_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("NEW_DOC_RENAME_DIALOG_TITLE", resourceCulture);
            }
        }
        
        internal static string NEW_DOCUMENT {
            get {
                return ResourceManager.GetString("NEW_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string NEW_DOCUMENT_CREATION_FROM_PAGE_FAILED_ERROR {
            get {
                return ResourceManager.GetString("NEW_DOCUMENT_CREATION_FROM_PAGE_FAILED_ERROR", resourceCulture);
            }
        }
        
        internal static string NEW_DOCUMENT_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("NEW_DOCUMENT_DIALOG_TITLE", resourceCulture);
            }
        }
        
        internal static string NEW_DOCUMENT_FOLDER {
            get {
                return ResourceManager.GetString("NEW_DOCUMENT_FOLDER", resourceCulture);
            }
        }
        
        internal static string NEW_DOCUMENTS {
            get {
                return ResourceManager.GetString("NEW_DOCUMENTS", resourceCulture);
            }
        }
        
        internal static string NEW_ENTRY {
            get {
                return ResourceManager.GetString("NEW_ENTRY", resourceCulture);
            }
        }
        
        internal static string NEW_FOLDER {
            get {
                return ResourceManager.GetString("NEW_FOLDER", resourceCulture);
            }
        }
        
        internal static string NEW_LINK_TITLE {
            get {
                return ResourceManager.GetString("NEW_LINK_TITLE", resourceCulture);
            }
        }
        
        internal static string NEW_NAME {
            get {
                return ResourceManager.GetString("NEW_NAME", resourceCulture);
            }
        }
        
        internal static string NEW_PAGE {
            get {
                return ResourceManager.GetString("NEW_PAGE", resourceCulture);
            }
        }
        
        internal static string NEW_PASSWORD_PROMPT {
            get {
                return ResourceManager.GetString("NEW_PASSWORD_PROMPT", resourceCulture);
            }
        }
        
        internal static string NEW_SHORTCUT {
            get {
                return ResourceManager.GetString("NEW_SHORTCUT", resourceCulture);
            }
        }
        
        internal static string NEW_SHORTCUT_TITLE {
            get {
                return ResourceManager.GetString("NEW_SHORTCUT_TITLE", resourceCulture);
            }
        }
        
        internal static string NEW_TAG_BASE {
            get {
                return ResourceManager.GetString("NEW_TAG_BASE", resourceCulture);
            }
        }
        
        internal static string NEW_VERSION {
            get {
                return ResourceManager.GetString("NEW_VERSION", resourceCulture);
            }
        }
        
        internal static string NEW_VERSION_CANNOT_BE_ADDED_ON_A_CHECKED_OUT_DOCUMENT {
            get {
                return ResourceManager.GetString("NEW_VERSION_CANNOT_BE_ADDED_ON_A_CHECKED_OUT_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string NEWEST_TO_OLDEST {
            get {
                return ResourceManager.GetString("NEWEST_TO_OLDEST", resourceCulture);
            }
        }
        
        internal static string NEXT {
            get {
                return ResourceManager.GetString("NEXT", resourceCulture);
            }
        }
        
        internal static string NEXT_ARROW {
            get {
                return ResourceManager.GetString("NEXT_ARROW", resourceCulture);
            }
        }
        
        internal static string NEXT_DOCUMENT {
            get {
                return ResourceManager.GetString("NEXT_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string NEXT_HIT {
            get {
                return ResourceManager.GetString("NEXT_HIT", resourceCulture);
            }
        }
        
        internal static string NEXT_PAGE {
            get {
                return ResourceManager.GetString("NEXT_PAGE", resourceCulture);
            }
        }
        
        internal static string NEXT_PAGE_ACTION_NOT_SUPPORTED_LAST_DOCUMENT {
            get {
                return ResourceManager.GetString("NEXT_PAGE_ACTION_NOT_SUPPORTED_LAST_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string NEXT_PREVIOUS_ACTION_FAILED_ERROR {
            get {
                return ResourceManager.GetString("NEXT_PREVIOUS_ACTION_FAILED_ERROR", resourceCulture);
            }
        }
        
        internal static string NEXT_REVIEW_DATE {
            get {
                return ResourceManager.GetString("NEXT_REVIEW_DATE", resourceCulture);
            }
        }
        
        internal static string NEXT_STEPS {
            get {
                return ResourceManager.GetString("NEXT_STEPS", resourceCulture);
            }
        }
        
        internal static string NEXT_X_FORMATTER {
            get {
                return ResourceManager.GetString("NEXT_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string NO {
            get {
                return ResourceManager.GetString("NO", resourceCulture);
            }
        }
        
        internal static string NO_ACTION_SELECTED {
            get {
                return ResourceManager.GetString("NO_ACTION_SELECTED", resourceCulture);
            }
        }
        
        internal static string NO_ANNOTATION_IS_SELECTED {
            get {
                return ResourceManager.GetString("NO_ANNOTATION_IS_SELECTED", resourceCulture);
            }
        }
        
        internal static string NO_CANCEL_IMPORTING {
            get {
                return ResourceManager.GetString("NO_CANCEL_IMPORTING", resourceCulture);
            }
        }
        
        internal static string NO_CHANGES_TO_SAVE {
            get {
                return ResourceManager.GetString("NO_CHANGES_TO_SAVE", resourceCulture);
            }
        }
    }
}
