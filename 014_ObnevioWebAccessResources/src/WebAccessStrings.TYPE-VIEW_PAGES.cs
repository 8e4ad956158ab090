namespace Obnevio.WebAccess.Resources {
    internal partial class WebAccessStrings {
        
        internal static string TYPE {
            get {
                return ResourceManager.GetString("TYPE", resourceCulture);
            }
        }
        
        internal static string TYPE_PROMPT {
            get {
                return ResourceManager.GetString("TYPE_PROMPT", resourceCulture);
            }
        }
        
        internal static string UNABLE_TO_BRING_ANNOTATION_TO_FRONT {
            get {
                return ResourceManager.GetString("UNABLE_TO_BRING_ANNOTATION_TO_FRONT", resourceCulture);
            }
        }
        
        internal static string UNABLE_TO_FIND_LICENSE_FILE_FOR_WEB_ACCESS_IN_LOCATION_PROMPT {
            get {
                return ResourceManager.GetString("UNABLE_TO_FIND_LICENSE_FILE_FOR_WEB_ACCESS_IN_LOCATION_PROMPT", resourceCulture);
            }
        }
        
        internal static string UNABLE_TO_GET_THE_CURRENT_LOCATIONS {
            get {
                return ResourceManager.GetString("UNABLE_TO_GET_THE_CURRENT_LOCATIONS", resourceCulture);
            }
        }
        
        internal static string UNABLE_TO_GET_THE_CUTOFF_INSTRUCTIONS {
            get {
                return ResourceManager.GetString("UNABLE_TO_GET_THE_CUTOFF_INSTRUCTIONS", resourceCulture);
            }
        }
        
        internal static string UNABLE_TO_GET_THE_EVENT_TYPES {
            get {
                return ResourceManager.GetString("UNABLE_TO_GET_THE_EVENT_TYPES", resourceCulture);
            }
        }
        
        internal static string UNABLE_TO_GET_THE_RETENTION_SCHEDULES {
            get {
                return ResourceManager.GetString("UNABLE_TO_GET_THE_RETENTION_SCHEDULES", resourceCulture);
            }
        }
        
        internal static string UNABLE_TO_GET_THE_REVIEW_CYCLE {
            get {
                return ResourceManager.GetString("UNABLE_TO_GET_THE_REVIEW_CYCLE", resourceCulture);
            }
        }
        
        internal static string UNABLE_TO_LOCATE_A_LICENSE_FILE_FOR_WEB_ACCESS {
            get {
                return ResourceManager.GetString("UNABLE_TO_LOCATE_A_LICENSE_FILE_FOR_WEB_ACCESS", resourceCulture);
            }
        }
        
        internal static string UNABLE_TO_PEFORM_ACTION {
            get {
                return ResourceManager.GetString("UNABLE_TO_PEFORM_ACTION", resourceCulture);
            }
        }
        
        internal static string UNABLE_TO_SEND_ANNOTATION_TO_BACK {
            get {
                return ResourceManager.GetString("UNABLE_TO_SEND_ANNOTATION_TO_BACK", resourceCulture);
            }
        }
        
        internal static string UNABLE_TO_SEND_EMAIL_ERROR {
            get {
                return ResourceManager.GetString("UNABLE_TO_SEND_EMAIL_ERROR", resourceCulture);
            }
        }
        
        internal static string UNABLE_TO_SHARE_CONNECTION_KEY {
            get {
                return ResourceManager.GetString("UNABLE_TO_SHARE_CONNECTION_KEY", resourceCulture);
            }
        }
        
        internal static string UNASSOCIATE_THIS_DOCUMENT {
            get {
                return ResourceManager.GetString("UNASSOCIATE_THIS_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string UNAUTHORIZED {
            get {
                return ResourceManager.GetString("UNAUTHORIZED", resourceCulture);
            }
        }
        
        internal static string UNAUTHORIZED_SHARING_KEY_ACCESS_VIOLATION {
            get {
                return ResourceManager.GetString("UNAUTHORIZED_SHARING_KEY_ACCESS_VIOLATION", resourceCulture);
            }
        }
        
        internal static string UNCUTOFF {
            get {
                return ResourceManager.GetString("UNCUTOFF", resourceCulture);
            }
        }
        
        internal static string UNDEFINED {
            get {
                return ResourceManager.GetString("UNDEFINED", resourceCulture);
            }
        }
        
        internal static string UNDERLINE {
            get {
                return ResourceManager.GetString("UNDERLINE", resourceCulture);
            }
        }
        
        internal static string UNDERLINE_PROPERTIES {
            get {
                return ResourceManager.GetString("UNDERLINE_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string UNDO {
            get {
                return ResourceManager.GetString("UNDO", resourceCulture);
            }
        }
        
        internal static string UNDO_CHECK_OUT {
            get {
                return ResourceManager.GetString("UNDO_CHECK_OUT", resourceCulture);
            }
        }
        
        internal static string UNDO_CHECKOUT_CONFIRM_FORMATTER {
            get {
                return ResourceManager.GetString("UNDO_CHECKOUT_CONFIRM_FORMATTER", resourceCulture);
            }
        }
        
        internal static string UNDO_CHECKOUT_FAILED_FORMATTER {
            get {
                return ResourceManager.GetString("UNDO_CHECKOUT_FAILED_FORMATTER", resourceCulture);
            }
        }
        
        internal static string UNDO_COULD_NOT_RENAME_ENTRY {
            get {
                return ResourceManager.GetString("UNDO_COULD_NOT_RENAME_ENTRY", resourceCulture);
            }
        }
        
        internal static string UNDO_RENAME_ENTRY {
            get {
                return ResourceManager.GetString("UNDO_RENAME_ENTRY", resourceCulture);
            }
        }
        
        internal static string UNKNOWN {
            get {
                return ResourceManager.GetString("UNKNOWN", resourceCulture);
            }
        }
        
        internal static string UNKNOWN_CHECKIN_ERROR {
            get {
                return ResourceManager.GetString("UNKNOWN_CHECKIN_ERROR", resourceCulture);
            }
        }
        
        internal static string UNKNOWN_ERROR {
            get {
                return ResourceManager.GetString("UNKNOWN_ERROR", resourceCulture);
            }
        }
        
        internal static string UNKNOWN_ERROR_MSG {
            get {
                return ResourceManager.GetString("UNKNOWN_ERROR_MSG", resourceCulture);
            }
        }
        
        internal static string UNKNOWN_ERROR_OCCURED {
            get {
                return ResourceManager.GetString("UNKNOWN_ERROR_OCCURED", resourceCulture);
            }
        }
        
        internal static string UNKNOWN_EXPORT_RETURN_CODE_EREROR {
            get {
                return ResourceManager.GetString("UNKNOWN_EXPORT_RETURN_CODE_EREROR", resourceCulture);
            }
        }
        
        internal static string UNKNOWN_SENDER_EMAIL {
            get {
                return ResourceManager.GetString("UNKNOWN_SENDER_EMAIL", resourceCulture);
            }
        }
        
        internal static string UNKNOWN_SIGNER {
            get {
                return ResourceManager.GetString("UNKNOWN_SIGNER", resourceCulture);
            }
        }
        
        internal static string UNLINK {
            get {
                return ResourceManager.GetString("UNLINK", resourceCulture);
            }
        }
        
        internal static string UNREGISTERED_VERSION {
            get {
                return ResourceManager.GetString("UNREGISTERED_VERSION", resourceCulture);
            }
        }
        
        internal static string UNSET_EVENT {
            get {
                return ResourceManager.GetString("UNSET_EVENT", resourceCulture);
            }
        }
        
        internal static string UNSET_EVENT_DATE {
            get {
                return ResourceManager.GetString("UNSET_EVENT_DATE", resourceCulture);
            }
        }
        
        internal static string UNSIGNED {
            get {
                return ResourceManager.GetString("UNSIGNED", resourceCulture);
            }
        }
        
        internal static string UNSIGNED_DOCUMENTS_PROMPT {
            get {
                return ResourceManager.GetString("UNSIGNED_DOCUMENTS_PROMPT", resourceCulture);
            }
        }
        
        internal static string UNTITLED {
            get {
                return ResourceManager.GetString("UNTITLED", resourceCulture);
            }
        }
        
        internal static string UNTRUSTED_CERT_CHAIN_MSG {
            get {
                return ResourceManager.GetString("UNTRUSTED_CERT_CHAIN_MSG", resourceCulture);
            }
        }
        
        internal static string UNTRUSTED_SIGNATURE_MSG {
            get {
                return ResourceManager.GetString("UNTRUSTED_SIGNATURE_MSG", resourceCulture);
            }
        }
        
        internal static string UP {
            get {
                return ResourceManager.GetString("UP", resourceCulture);
            }
        }
        
        internal static string UP_FOLDER {
            get {
                return ResourceManager.GetString("UP_FOLDER", resourceCulture);
            }
        }
        
        internal static string UPDATE_FIELDS {
            get {
                return ResourceManager.GetString("UPDATE_FIELDS", resourceCulture);
            }
        }
        
        internal static string UPGRADE_AVAILABLE {
            get {
                return ResourceManager.GetString("UPGRADE_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string UPLOAD {
            get {
                return ResourceManager.GetString("UPLOAD", resourceCulture);
            }
        }
        
        internal static string UPLOAD_ATTACHMENT_FORM_TITLE {
            get {
                return ResourceManager.GetString("UPLOAD_ATTACHMENT_FORM_TITLE", resourceCulture);
            }
        }
        
        internal static string UPLOAD_BITMAP_FORM_TITLE {
            get {
                return ResourceManager.GetString("UPLOAD_BITMAP_FORM_TITLE", resourceCulture);
            }
        }
        
        internal static string UPLOAD_FILE_PAGE_TITLE {
            get {
                return ResourceManager.GetString("UPLOAD_FILE_PAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string UPLOAD_FILE_TOOLTIP {
            get {
                return ResourceManager.GetString("UPLOAD_FILE_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string UPLOAD_FILES {
            get {
                return ResourceManager.GetString("UPLOAD_FILES", resourceCulture);
            }
        }
        
        internal static string UPLOAD_FILES_TITLE {
            get {
                return ResourceManager.GetString("UPLOAD_FILES_TITLE", resourceCulture);
            }
        }
        
        internal static string UPLOAD_NEW_VERSION {
            get {
                return ResourceManager.GetString("UPLOAD_NEW_VERSION", resourceCulture);
            }
        }
        
        internal static string UPLOAD_PROGRESS_CANCELLED_HEADER {
            get {
                return ResourceManager.GetString("UPLOAD_PROGRESS_CANCELLED_HEADER", resourceCulture);
            }
        }
        
        internal static string UPLOAD_PROGRESS_COMPLETED_HEADER {
            get {
                return ResourceManager.GetString("UPLOAD_PROGRESS_COMPLETED_HEADER", resourceCulture);
            }
        }
        
        internal static string UPLOAD_PROGRESS_ERROR_HEADER {
            get {
                return ResourceManager.GetString("UPLOAD_PROGRESS_ERROR_HEADER", resourceCulture);
            }
        }
        
        internal static string UPLOAD_PROGRESS_REJECTED_HEADER {
            get {
                return ResourceManager.GetString("UPLOAD_PROGRESS_REJECTED_HEADER", resourceCulture);
            }
        }
        
        internal static string UPLOAD_SETTING_LOCATION {
            get {
                return ResourceManager.GetString("UPLOAD_SETTING_LOCATION", resourceCulture);
            }
        }
        
        internal static string UPLOAD_STAMP_FORM_TITLE {
            get {
                return ResourceManager.GetString("UPLOAD_STAMP_FORM_TITLE", resourceCulture);
            }
        }
        
        internal static string UPLOADED_FILE_NAME_PROMPT {
            get {
                return ResourceManager.GetString("UPLOADED_FILE_NAME_PROMPT", resourceCulture);
            }
        }
        
        internal static string UPSIDE_DOWN {
            get {
                return ResourceManager.GetString("UPSIDE_DOWN", resourceCulture);
            }
        }
        
        internal static string URL_COPIED_TO_CLIPBOARD {
            get {
                return ResourceManager.GetString("URL_COPIED_TO_CLIPBOARD", resourceCulture);
            }
        }
        
        internal static string URL_COPIED_TO_CLIPBOARD_FORMATTER {
            get {
                return ResourceManager.GetString("URL_COPIED_TO_CLIPBOARD_FORMATTER", resourceCulture);
            }
        }
        
        internal static string URL_LINKS {
            get {
                return ResourceManager.GetString("URL_LINKS", resourceCulture);
            }
        }
        
        internal static string URLS_COPIED_TO_CLIPBOARD {
            get {
                return ResourceManager.GetString("URLS_COPIED_TO_CLIPBOARD", resourceCulture);
            }
        }
        
        internal static string USE_AUTO_LOGIN {
            get {
                return ResourceManager.GetString("USE_AUTO_LOGIN", resourceCulture);
            }
        }
        
        internal static string USE_DEFAULT_DOCUMENT_WHEN_PROMPT {
            get {
                return ResourceManager.GetString("USE_DEFAULT_DOCUMENT_WHEN_PROMPT", resourceCulture);
            }
        }
        
        internal static string USE_DEFAULT_SIGNATURE {
            get {
                return ResourceManager.GetString("USE_DEFAULT_SIGNATURE", resourceCulture);
            }
        }
        
        internal static string USE_DOCUMENT_ICONS_FOR_ED {
            get {
                return ResourceManager.GetString("USE_DOCUMENT_ICONS_FOR_ED", resourceCulture);
            }
        }
        
        internal static string USE_FUZZY_SEARCH {
            get {
                return ResourceManager.GetString("USE_FUZZY_SEARCH", resourceCulture);
            }
        }
        
        internal static string USE_GREGORIAN {
            get {
                return ResourceManager.GetString("USE_GREGORIAN", resourceCulture);
            }
        }
        
        internal static string USE_HIJRI {
            get {
                return ResourceManager.GetString("USE_HIJRI", resourceCulture);
            }
        }
        
        internal static string USE_IFILTER_TEXT_EXTRACTION {
            get {
                return ResourceManager.GetString("USE_IFILTER_TEXT_EXTRACTION", resourceCulture);
            }
        }
        
        internal static string USE_IMAGE_VIEWER {
            get {
                return ResourceManager.GetString("USE_IMAGE_VIEWER", resourceCulture);
            }
        }
        
        internal static string USE_LF_AUTH {
            get {
                return ResourceManager.GetString("USE_LF_AUTH", resourceCulture);
            }
        }
        
        internal static string USE_LOSSLESS_PDF_MSG {
            get {
                return ResourceManager.GetString("USE_LOSSLESS_PDF_MSG", resourceCulture);
            }
        }
        
        internal static string USE_MY_COLUMNS_DESCRIPTION {
            get {
                return ResourceManager.GetString("USE_MY_COLUMNS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string USE_MY_COLUMNS_FRIENDLY_NAME {
            get {
                return ResourceManager.GetString("USE_MY_COLUMNS_FRIENDLY_NAME", resourceCulture);
            }
        }
        
        internal static string USE_NATIVE_TEXT_EXTRACTION {
            get {
                return ResourceManager.GetString("USE_NATIVE_TEXT_EXTRACTION", resourceCulture);
            }
        }
        
        internal static string USE_PARENT_FOLDER_DEFAULT_TEMPLATE {
            get {
                return ResourceManager.GetString("USE_PARENT_FOLDER_DEFAULT_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string USE_PARENT_FOLDER_DEFAULT_VOLUME {
            get {
                return ResourceManager.GetString("USE_PARENT_FOLDER_DEFAULT_VOLUME", resourceCulture);
            }
        }
        
        internal static string USE_PARENT_FOLDERS_DEFAULT_VOLUME_OPTION {
            get {
                return ResourceManager.GetString("USE_PARENT_FOLDERS_DEFAULT_VOLUME_OPTION", resourceCulture);
            }
        }
        
        internal static string USE_PROFILES {
            get {
                return ResourceManager.GetString("USE_PROFILES", resourceCulture);
            }
        }
        
        internal static string USE_SSL {
            get {
                return ResourceManager.GetString("USE_SSL", resourceCulture);
            }
        }
        
        internal static string USE_SYSTEM_DEFAULT {
            get {
                return ResourceManager.GetString("USE_SYSTEM_DEFAULT", resourceCulture);
            }
        }
        
        internal static string USE_THE_FOLLOWING_CHARACTER_PROMPT {
            get {
                return ResourceManager.GetString("USE_THE_FOLLOWING_CHARACTER_PROMPT", resourceCulture);
            }
        }
        
        internal static string USE_THIS_PREFIX_FOR_PAGE_NUMBERS_PROMPT {
            get {
                return ResourceManager.GetString("USE_THIS_PREFIX_FOR_PAGE_NUMBERS_PROMPT", resourceCulture);
            }
        }
        
        internal static string USE_WIN_AUTH {
            get {
                return ResourceManager.GetString("USE_WIN_AUTH", resourceCulture);
            }
        }
        
        internal static string USER {
            get {
                return ResourceManager.GetString("USER", resourceCulture);
            }
        }
        
        internal static string USER_NAME_PROMPT {
            get {
                return ResourceManager.GetString("USER_NAME_PROMPT", resourceCulture);
            }
        }
        
        internal static string USER_NAME_SELECT_OPTION {
            get {
                return ResourceManager.GetString("USER_NAME_SELECT_OPTION", resourceCulture);
            }
        }
        
        internal static string USER_READONLY_DISPLAY {
            get {
                return ResourceManager.GetString("USER_READONLY_DISPLAY", resourceCulture);
            }
        }
        
        internal static string USER_SELECT_COOKIE_PROFILE_DESC {
            get {
                return ResourceManager.GetString("USER_SELECT_COOKIE_PROFILE_DESC", resourceCulture);
            }
        }
        
        internal static string USERNAME {
            get {
                return ResourceManager.GetString("USERNAME", resourceCulture);
            }
        }
        
        internal static string USERNAME_CANNOT_BE_BLANK {
            get {
                return ResourceManager.GetString("USERNAME_CANNOT_BE_BLANK", resourceCulture);
            }
        }
        
        internal static string USERNAME_DENIED {
            get {
                return ResourceManager.GetString("USERNAME_DENIED", resourceCulture);
            }
        }
        
        internal static string USERNAME_EMPTY_ERROR_MSG {
            get {
                return ResourceManager.GetString("USERNAME_EMPTY_ERROR_MSG", resourceCulture);
            }
        }
        
        internal static string USERNAME_HEADER {
            get {
                return ResourceManager.GetString("USERNAME_HEADER", resourceCulture);
            }
        }
        
        internal static string USERNAME_PASSWORD_INCORRECT_MSG {
            get {
                return ResourceManager.GetString("USERNAME_PASSWORD_INCORRECT_MSG", resourceCulture);
            }
        }
        
        internal static string USERNAME_TOKEN {
            get {
                return ResourceManager.GetString("USERNAME_TOKEN", resourceCulture);
            }
        }
        
        internal static string UTC_OFFSET_DISPLAY_FORMATTER {
            get {
                return ResourceManager.GetString("UTC_OFFSET_DISPLAY_FORMATTER", resourceCulture);
            }
        }
        
        internal static string VALID {
            get {
                return ResourceManager.GetString("VALID", resourceCulture);
            }
        }
        
        internal static string VALID_DATA_IN_X_FIELDS_REQUIRED {
            get {
                return ResourceManager.GetString("VALID_DATA_IN_X_FIELDS_REQUIRED", resourceCulture);
            }
        }
        
        internal static string VALID_FILES {
            get {
                return ResourceManager.GetString("VALID_FILES", resourceCulture);
            }
        }
        
        internal static string VALID_PAGE_RANGE_FORMATTER {
            get {
                return ResourceManager.GetString("VALID_PAGE_RANGE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string VALID_SIG_COUNT_COL_HEADER {
            get {
                return ResourceManager.GetString("VALID_SIG_COUNT_COL_HEADER", resourceCulture);
            }
        }
        
        internal static string VALID_SIGNATURE_COUNT {
            get {
                return ResourceManager.GetString("VALID_SIGNATURE_COUNT", resourceCulture);
            }
        }
        
        internal static string VALID_SIGNATURES {
            get {
                return ResourceManager.GetString("VALID_SIGNATURES", resourceCulture);
            }
        }
        
        internal static string VALID_SIGNATURES_FORMATTER {
            get {
                return ResourceManager.GetString("VALID_SIGNATURES_FORMATTER", resourceCulture);
            }
        }
        
        internal static string VALID_SIGNATURES_PROMPT {
            get {
                return ResourceManager.GetString("VALID_SIGNATURES_PROMPT", resourceCulture);
            }
        }
        
        internal static string VALIDATE {
            get {
                return ResourceManager.GetString("VALIDATE", resourceCulture);
            }
        }
        
        internal static string VALIDATE_ALL {
            get {
                return ResourceManager.GetString("VALIDATE_ALL", resourceCulture);
            }
        }
        
        internal static string VALIDATE_BRIEFCASE_SIGNATURES {
            get {
                return ResourceManager.GetString("VALIDATE_BRIEFCASE_SIGNATURES", resourceCulture);
            }
        }
        
        internal static string VALIDATE_CERTIFICATE {
            get {
                return ResourceManager.GetString("VALIDATE_CERTIFICATE", resourceCulture);
            }
        }
        
        internal static string VALIDATE_DOCUSIGN_EMAIL {
            get {
                return ResourceManager.GetString("VALIDATE_DOCUSIGN_EMAIL", resourceCulture);
            }
        }
        
        internal static string VALIDATE_LATEST_VERSION {
            get {
                return ResourceManager.GetString("VALIDATE_LATEST_VERSION", resourceCulture);
            }
        }
        
        internal static string VALIDATE_SELECTED {
            get {
                return ResourceManager.GetString("VALIDATE_SELECTED", resourceCulture);
            }
        }
        
        internal static string VALIDATE_SIGNATURE {
            get {
                return ResourceManager.GetString("VALIDATE_SIGNATURE", resourceCulture);
            }
        }
        
        internal static string VALIDATE_SIGNATURES {
            get {
                return ResourceManager.GetString("VALIDATE_SIGNATURES", resourceCulture);
            }
        }
        
        internal static string VALIDATE_VERSION_FORMATTER {
            get {
                return ResourceManager.GetString("VALIDATE_VERSION_FORMATTER", resourceCulture);
            }
        }
        
        internal static string VALIDATE_WITH_PASSWORD_PROMPT {
            get {
                return ResourceManager.GetString("VALIDATE_WITH_PASSWORD_PROMPT", resourceCulture);
            }
        }
        
        internal static string VALIDATING_SIGNATURES {
            get {
                return ResourceManager.GetString("VALIDATING_SIGNATURES", resourceCulture);
            }
        }
        
        internal static string VALIDATING_SIGNATURES_PROMPT {
            get {
                return ResourceManager.GetString("VALIDATING_SIGNATURES_PROMPT", resourceCulture);
            }
        }
        
        internal static string VALIDATION_FAILURE {
            get {
                return ResourceManager.GetString("VALIDATION_FAILURE", resourceCulture);
            }
        }
        
        internal static string VALIDATION_TIME {
            get {
                return ResourceManager.GetString("VALIDATION_TIME", resourceCulture);
            }
        }
        
        internal static string VALIDATION_TIME_FORMATTER {
            get {
                return ResourceManager.GetString("VALIDATION_TIME_FORMATTER", resourceCulture);
            }
        }
        
        internal static string VALIDATION_TIME_PROMPT {
            get {
                return ResourceManager.GetString("VALIDATION_TIME_PROMPT", resourceCulture);
            }
        }
        
        internal static string VALIDITY {
            get {
                return ResourceManager.GetString("VALIDITY", resourceCulture);
            }
        }
        
        internal static string VERIFIED {
            get {
                return ResourceManager.GetString("VERIFIED", resourceCulture);
            }
        }
        
        internal static string VERIFY {
            get {
                return ResourceManager.GetString("VERIFY", resourceCulture);
            }
        }
        
        internal static string VERIFY_ACCOUNT_LIST {
            get {
                return ResourceManager.GetString("VERIFY_ACCOUNT_LIST", resourceCulture);
            }
        }
        
        internal static string VERIFY_ACCOUNTS_DIALOG_DESCRIPTION {
            get {
                return ResourceManager.GetString("VERIFY_ACCOUNTS_DIALOG_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string VERIFY_ACCOUNTS_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("VERIFY_ACCOUNTS_DIALOG_TITLE", resourceCulture);
            }
        }
        
        internal static string VERIFY_EMPTY_LIST_MSG {
            get {
                return ResourceManager.GetString("VERIFY_EMPTY_LIST_MSG", resourceCulture);
            }
        }
        
        internal static string VERIFY_LIGS_FOR_SELECTED_REPOSITORY {
            get {
                return ResourceManager.GetString("VERIFY_LIGS_FOR_SELECTED_REPOSITORY", resourceCulture);
            }
        }
        
        internal static string VERIFY_LIGS_SETTING_SUCCEED {
            get {
                return ResourceManager.GetString("VERIFY_LIGS_SETTING_SUCCEED", resourceCulture);
            }
        }
        
        internal static string VERIFYING {
            get {
                return ResourceManager.GetString("VERIFYING", resourceCulture);
            }
        }
        
        internal static string VERS_CLASSIFICATION_LEVEL {
            get {
                return ResourceManager.GetString("VERS_CLASSIFICATION_LEVEL", resourceCulture);
            }
        }
        
        internal static string VERSION {
            get {
                return ResourceManager.GetString("VERSION", resourceCulture);
            }
        }
        
        internal static string VERSION_ADD_PICKER_CONFIRM_MESSAGE {
            get {
                return ResourceManager.GetString("VERSION_ADD_PICKER_CONFIRM_MESSAGE", resourceCulture);
            }
        }
        
        internal static string VERSION_ADD_PICKER_TITLE {
            get {
                return ResourceManager.GetString("VERSION_ADD_PICKER_TITLE", resourceCulture);
            }
        }
        
        internal static string VERSION_ALL_EXISTING_DOCS_WARNING_MESSAGE {
            get {
                return ResourceManager.GetString("VERSION_ALL_EXISTING_DOCS_WARNING_MESSAGE", resourceCulture);
            }
        }
        
        internal static string VERSION_COMMENT {
            get {
                return ResourceManager.GetString("VERSION_COMMENT", resourceCulture);
            }
        }
        
        internal static string VERSION_COMMENT_GENERATED_PAGES {
            get {
                return ResourceManager.GetString("VERSION_COMMENT_GENERATED_PAGES", resourceCulture);
            }
        }
        
        internal static string VERSION_COMMENT_GENERATED_TEXT {
            get {
                return ResourceManager.GetString("VERSION_COMMENT_GENERATED_TEXT", resourceCulture);
            }
        }
        
        internal static string VERSION_COMMENT_PROMPT {
            get {
                return ResourceManager.GetString("VERSION_COMMENT_PROMPT", resourceCulture);
            }
        }
        
        internal static string VERSION_COMMENT_TITLE {
            get {
                return ResourceManager.GetString("VERSION_COMMENT_TITLE", resourceCulture);
            }
        }
        
        internal static string VERSION_GROUP {
            get {
                return ResourceManager.GetString("VERSION_GROUP", resourceCulture);
            }
        }
        
        internal static string VERSION_HISTORIES {
            get {
                return ResourceManager.GetString("VERSION_HISTORIES", resourceCulture);
            }
        }
        
        internal static string VERSION_HISTORY {
            get {
                return ResourceManager.GetString("VERSION_HISTORY", resourceCulture);
            }
        }
        
        internal static string VERSION_IMPORT1_TITLE {
            get {
                return ResourceManager.GetString("VERSION_IMPORT1_TITLE", resourceCulture);
            }
        }
        
        internal static string VERSION_IS_LATEST_FORMATTER {
            get {
                return ResourceManager.GetString("VERSION_IS_LATEST_FORMATTER", resourceCulture);
            }
        }
        
        internal static string VERSION_LABEL {
            get {
                return ResourceManager.GetString("VERSION_LABEL", resourceCulture);
            }
        }
        
        internal static string VERSION_LABELS_PLACEHOLDER_TEXT {
            get {
                return ResourceManager.GetString("VERSION_LABELS_PLACEHOLDER_TEXT", resourceCulture);
            }
        }
        
        internal static string VERSION_LABELS_PROMPT {
            get {
                return ResourceManager.GetString("VERSION_LABELS_PROMPT", resourceCulture);
            }
        }
        
        internal static string VERSION_NOT_DOC_ERROR {
            get {
                return ResourceManager.GetString("VERSION_NOT_DOC_ERROR", resourceCulture);
            }
        }
        
        internal static string VERSION_TRACKING {
            get {
                return ResourceManager.GetString("VERSION_TRACKING", resourceCulture);
            }
        }
        
        internal static string VERSION_X_JS_FORMATTER {
            get {
                return ResourceManager.GetString("VERSION_X_JS_FORMATTER", resourceCulture);
            }
        }
        
        internal static string VERSIONING {
            get {
                return ResourceManager.GetString("VERSIONING", resourceCulture);
            }
        }
        
        internal static string VERSIONING_CHECK_IN {
            get {
                return ResourceManager.GetString("VERSIONING_CHECK_IN", resourceCulture);
            }
        }
        
        internal static string VERSIONING_CHECK_OUT {
            get {
                return ResourceManager.GetString("VERSIONING_CHECK_OUT", resourceCulture);
            }
        }
        
        internal static string VERSIONING_COMMENT {
            get {
                return ResourceManager.GetString("VERSIONING_COMMENT", resourceCulture);
            }
        }
        
        internal static string VERSIONING_DETAILS {
            get {
                return ResourceManager.GetString("VERSIONING_DETAILS", resourceCulture);
            }
        }
        
        internal static string VERSIONING_UNDO_CHECK_OUT {
            get {
                return ResourceManager.GetString("VERSIONING_UNDO_CHECK_OUT", resourceCulture);
            }
        }
        
        internal static string VERSIONS {
            get {
                return ResourceManager.GetString("VERSIONS", resourceCulture);
            }
        }
        
        internal static string VERSIONS_CONTROL_DELETE_QUESTION_FORMATTER {
            get {
                return ResourceManager.GetString("VERSIONS_CONTROL_DELETE_QUESTION_FORMATTER", resourceCulture);
            }
        }
        
        internal static string VERTICAL {
            get {
                return ResourceManager.GetString("VERTICAL", resourceCulture);
            }
        }
        
        internal static string VERTICAL_PADDING_PROMPT {
            get {
                return ResourceManager.GetString("VERTICAL_PADDING_PROMPT", resourceCulture);
            }
        }
        
        internal static string VIEW {
            get {
                return ResourceManager.GetString("VIEW", resourceCulture);
            }
        }
        
        internal static string VIEW_ADVANCED_SEARCH {
            get {
                return ResourceManager.GetString("VIEW_ADVANCED_SEARCH", resourceCulture);
            }
        }
        
        internal static string VIEW_CERTIFICATE {
            get {
                return ResourceManager.GetString("VIEW_CERTIFICATE", resourceCulture);
            }
        }
        
        internal static string VIEW_COUNTERSIGNATURES_TEXT {
            get {
                return ResourceManager.GetString("VIEW_COUNTERSIGNATURES_TEXT", resourceCulture);
            }
        }
        
        internal static string VIEW_DIFF {
            get {
                return ResourceManager.GetString("VIEW_DIFF", resourceCulture);
            }
        }
        
        internal static string VIEW_IMAGE {
            get {
                return ResourceManager.GetString("VIEW_IMAGE", resourceCulture);
            }
        }
        
        internal static string VIEW_METADATA {
            get {
                return ResourceManager.GetString("VIEW_METADATA", resourceCulture);
            }
        }
        
        internal static string VIEW_NOT_AVAILABLE_IN_RB {
            get {
                return ResourceManager.GetString("VIEW_NOT_AVAILABLE_IN_RB", resourceCulture);
            }
        }
        
        internal static string VIEW_OFFICE_DOC {
            get {
                return ResourceManager.GetString("VIEW_OFFICE_DOC", resourceCulture);
            }
        }
        
        internal static string VIEW_OPTIONS_TITLE {
            get {
                return ResourceManager.GetString("VIEW_OPTIONS_TITLE", resourceCulture);
            }
        }
        
        internal static string VIEW_PAGES {
            get {
                return ResourceManager.GetString("VIEW_PAGES", resourceCulture);
            }
        }
    }
}
