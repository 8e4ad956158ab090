namespace Obnevio.WebAccess.Resources {
    internal partial class WebAccessStrings {
        
        internal static string SETTINGSMODULES_EMAIL_COMBINECHECK {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_EMAIL_COMBINECHECK", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_EMAIL_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_EMAIL_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_EMAIL_WARNCHECK {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_EMAIL_WARNCHECK", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_ENTRY_DISPLAY_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_ENTRY_DISPLAY_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_EXPORT_FILE_NAMING_DESCRIPTION {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_EXPORT_FILE_NAMING_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_EXPORT_FILE_NAMING_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_EXPORT_FILE_NAMING_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_EXPORT_IMAGES_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_EXPORT_IMAGES_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_EXPORT_TEXT_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_EXPORT_TEXT_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_GENERATE_PAGES_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_GENERATE_PAGES_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_IMAGE_VIEW_TOOLBAR_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_IMAGE_VIEW_TOOLBAR_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_IMPORT_BRIEFCASE_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_IMPORT_BRIEFCASE_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_IMPORT_FILE_CONVERSION_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_IMPORT_FILE_CONVERSION_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_IMPORT_OUTLOOK_FILES_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_IMPORT_OUTLOOK_FILES_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_IMPORT_PDF_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_IMPORT_PDF_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_METADATA_TOOLBAR_DESCRIPTION {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_METADATA_TOOLBAR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_METADATA_TOOLBAR_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_METADATA_TOOLBAR_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_NEW_DOC_DEFAULTS_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_NEW_DOC_DEFAULTS_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_NEW_DOC_NAME_CONFLICT_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_NEW_DOC_NAME_CONFLICT_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_PROMPTS {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_PROMPTS", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_RECYCLE_BIN_COLUMNS_DESCRIPTION {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_RECYCLE_BIN_COLUMNS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_RECYCLE_BIN_COLUMNS_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_RECYCLE_BIN_COLUMNS_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_RESETTING_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_RESETTING_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_SEARCH_COLUMNS_DESCRIPTION {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_SEARCH_COLUMNS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_SEARCH_COLUMNS_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_SEARCH_COLUMNS_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_SEARCH_OPTIONS_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_SEARCH_OPTIONS_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_SEARCH_RESULTS_DISPLAY {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_SEARCH_RESULTS_DISPLAY", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_SET_DOCUSIGN_ACCOUNT_DESCRIPTION {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_SET_DOCUSIGN_ACCOUNT_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_SET_DOCUSIGN_ACCOUNT_PAGE_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_SET_DOCUSIGN_ACCOUNT_PAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string SETTINGSMODULES_WATERMARKS_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_WATERMARKS_TITLE", resourceCulture);
            }
        }
        
        internal static string SHAPE {
            get {
                return ResourceManager.GetString("SHAPE", resourceCulture);
            }
        }
        
        internal static string SHAREDSECRETFAIL_TEXT {
            get {
                return ResourceManager.GetString("SHAREDSECRETFAIL_TEXT", resourceCulture);
            }
        }
        
        internal static string SHAREDSECRETSUCCESS_TEXT {
            get {
                return ResourceManager.GetString("SHAREDSECRETSUCCESS_TEXT", resourceCulture);
            }
        }
        
        internal static string SHORT_FIELD_VALIDATOR_INVALID_MESSAGE {
            get {
                return ResourceManager.GetString("SHORT_FIELD_VALIDATOR_INVALID_MESSAGE", resourceCulture);
            }
        }
        
        internal static string SHORT_STRING_FIELD_VALIDATOR_INVALID_MESSAGE {
            get {
                return ResourceManager.GetString("SHORT_STRING_FIELD_VALIDATOR_INVALID_MESSAGE", resourceCulture);
            }
        }
        
        internal static string SHORTCUT {
            get {
                return ResourceManager.GetString("SHORTCUT", resourceCulture);
            }
        }
        
        internal static string SHORTCUT_LOWERCASE {
            get {
                return ResourceManager.GetString("SHORTCUT_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string SHORTCUT_TO {
            get {
                return ResourceManager.GetString("SHORTCUT_TO", resourceCulture);
            }
        }
        
        internal static string SHORTCUT_TO_X_FORMATTER {
            get {
                return ResourceManager.GetString("SHORTCUT_TO_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string SHORTCUTS {
            get {
                return ResourceManager.GetString("SHORTCUTS", resourceCulture);
            }
        }
        
        internal static string SHORTCUTS_FORMATTER {
            get {
                return ResourceManager.GetString("SHORTCUTS_FORMATTER", resourceCulture);
            }
        }
        
        internal static string SHORTCUTS_LOWERCASE {
            get {
                return ResourceManager.GetString("SHORTCUTS_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string SHOW {
            get {
                return ResourceManager.GetString("SHOW", resourceCulture);
            }
        }
        
        internal static string SHOW_ALL {
            get {
                return ResourceManager.GetString("SHOW_ALL", resourceCulture);
            }
        }
        
        internal static string SHOW_ANNOTATION_PROPERTIES {
            get {
                return ResourceManager.GetString("SHOW_ANNOTATION_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string SHOW_ANNOTATIONS {
            get {
                return ResourceManager.GetString("SHOW_ANNOTATIONS", resourceCulture);
            }
        }
        
        internal static string SHOW_ANNOTATIONS_FOR_PROMPT {
            get {
                return ResourceManager.GetString("SHOW_ANNOTATIONS_FOR_PROMPT", resourceCulture);
            }
        }
        
        internal static string SHOW_ANNOTATIONS_PANE {
            get {
                return ResourceManager.GetString("SHOW_ANNOTATIONS_PANE", resourceCulture);
            }
        }
        
        internal static string SHOW_BPS {
            get {
                return ResourceManager.GetString("SHOW_BPS", resourceCulture);
            }
        }
        
        internal static string SHOW_CHANGES {
            get {
                return ResourceManager.GetString("SHOW_CHANGES", resourceCulture);
            }
        }
        
        internal static string SHOW_CONTEXT_LINES {
            get {
                return ResourceManager.GetString("SHOW_CONTEXT_LINES", resourceCulture);
            }
        }
        
        internal static string SHOW_EFFECTIVE_RIGHTS_FOR_TRUSTEE_PROMPT {
            get {
                return ResourceManager.GetString("SHOW_EFFECTIVE_RIGHTS_FOR_TRUSTEE_PROMPT", resourceCulture);
            }
        }
        
        internal static string SHOW_FIELDS {
            get {
                return ResourceManager.GetString("SHOW_FIELDS", resourceCulture);
            }
        }
        
        internal static string SHOW_HIDE_ANNOTATIONS {
            get {
                return ResourceManager.GetString("SHOW_HIDE_ANNOTATIONS", resourceCulture);
            }
        }
        
        internal static string SHOW_IMAGE {
            get {
                return ResourceManager.GetString("SHOW_IMAGE", resourceCulture);
            }
        }
        
        internal static string SHOW_INHERITED_RIGHTS {
            get {
                return ResourceManager.GetString("SHOW_INHERITED_RIGHTS", resourceCulture);
            }
        }
        
        internal static string SHOW_LATEST_ONLY {
            get {
                return ResourceManager.GetString("SHOW_LATEST_ONLY", resourceCulture);
            }
        }
        
        internal static string SHOW_ME_HOW {
            get {
                return ResourceManager.GetString("SHOW_ME_HOW", resourceCulture);
            }
        }
        
        internal static string SHOW_METADATA {
            get {
                return ResourceManager.GetString("SHOW_METADATA", resourceCulture);
            }
        }
        
        internal static string SHOW_METADATA_DIALOG_ALWAYS {
            get {
                return ResourceManager.GetString("SHOW_METADATA_DIALOG_ALWAYS", resourceCulture);
            }
        }
        
        internal static string SHOW_ONLY_THE_LATEST_DOCUMENT_IN_A_LINK_GROUP {
            get {
                return ResourceManager.GetString("SHOW_ONLY_THE_LATEST_DOCUMENT_IN_A_LINK_GROUP", resourceCulture);
            }
        }
        
        internal static string SHOW_QUERY {
            get {
                return ResourceManager.GetString("SHOW_QUERY", resourceCulture);
            }
        }
        
        internal static string SHOW_SEARCH_OPTIONS {
            get {
                return ResourceManager.GetString("SHOW_SEARCH_OPTIONS", resourceCulture);
            }
        }
        
        internal static string SHOW_TEXT {
            get {
                return ResourceManager.GetString("SHOW_TEXT", resourceCulture);
            }
        }
        
        internal static string SHOW_THUMBNAILS {
            get {
                return ResourceManager.GetString("SHOW_THUMBNAILS", resourceCulture);
            }
        }
        
        internal static string SHOW_WATERMARK_IN_DOCVIEW {
            get {
                return ResourceManager.GetString("SHOW_WATERMARK_IN_DOCVIEW", resourceCulture);
            }
        }
        
        internal static string SHOW_WINAUTH_CHECK {
            get {
                return ResourceManager.GetString("SHOW_WINAUTH_CHECK", resourceCulture);
            }
        }
        
        internal static string SIG_REPORT_FILENAME {
            get {
                return ResourceManager.GetString("SIG_REPORT_FILENAME", resourceCulture);
            }
        }
        
        internal static string SIGCOUNT_IN_VERSION_FORMATTER {
            get {
                return ResourceManager.GetString("SIGCOUNT_IN_VERSION_FORMATTER", resourceCulture);
            }
        }
        
        internal static string SIGN {
            get {
                return ResourceManager.GetString("SIGN", resourceCulture);
            }
        }
        
        internal static string SIGN_BRIEFCASE_WITHOUT_UPGRADING {
            get {
                return ResourceManager.GetString("SIGN_BRIEFCASE_WITHOUT_UPGRADING", resourceCulture);
            }
        }
        
        internal static string SIGN_BRIEFCASES_AFTER_EXPORTING {
            get {
                return ResourceManager.GetString("SIGN_BRIEFCASES_AFTER_EXPORTING", resourceCulture);
            }
        }
        
        internal static string SIGN_DOCUMENT {
            get {
                return ResourceManager.GetString("SIGN_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string SIGN_DOCUMENT_EXPAND {
            get {
                return ResourceManager.GetString("SIGN_DOCUMENT_EXPAND", resourceCulture);
            }
        }
        
        internal static string SIGN_DOCUMENTS_ON_IMPORT {
            get {
                return ResourceManager.GetString("SIGN_DOCUMENTS_ON_IMPORT", resourceCulture);
            }
        }
        
        internal static string SIGN_EXPAND {
            get {
                return ResourceManager.GetString("SIGN_EXPAND", resourceCulture);
            }
        }
        
        internal static string SIGN_THE_BRIEFCASE_AFTER_EXPORTING {
            get {
                return ResourceManager.GetString("SIGN_THE_BRIEFCASE_AFTER_EXPORTING", resourceCulture);
            }
        }
        
        internal static string SIGN_VERSION {
            get {
                return ResourceManager.GetString("SIGN_VERSION", resourceCulture);
            }
        }
        
        internal static string SIGNATURE_COMMENT {
            get {
                return ResourceManager.GetString("SIGNATURE_COMMENT", resourceCulture);
            }
        }
        
        internal static string SIGNATURE_COUNT {
            get {
                return ResourceManager.GetString("SIGNATURE_COUNT", resourceCulture);
            }
        }
        
        internal static string SIGNATURE_DETAILS {
            get {
                return ResourceManager.GetString("SIGNATURE_DETAILS", resourceCulture);
            }
        }
        
        internal static string SIGNATURE_FAILURE_REASON_FORMATTER {
            get {
                return ResourceManager.GetString("SIGNATURE_FAILURE_REASON_FORMATTER", resourceCulture);
            }
        }
        
        internal static string SIGNATURE_SUBJECT {
            get {
                return ResourceManager.GetString("SIGNATURE_SUBJECT", resourceCulture);
            }
        }
        
        internal static string SIGNATURE_VALIDATION_COMPLETE {
            get {
                return ResourceManager.GetString("SIGNATURE_VALIDATION_COMPLETE", resourceCulture);
            }
        }
        
        internal static string SIGNATURE_VERIFICATION_INVALID_SIGNATURE_MSG {
            get {
                return ResourceManager.GetString("SIGNATURE_VERIFICATION_INVALID_SIGNATURE_MSG", resourceCulture);
            }
        }
        
        internal static string SIGNATURE_VERIFICATION_UNKNOWN {
            get {
                return ResourceManager.GetString("SIGNATURE_VERIFICATION_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string SIGNATURE_VERIFICATION_UNTRUSTED_SIGNATURE {
            get {
                return ResourceManager.GetString("SIGNATURE_VERIFICATION_UNTRUSTED_SIGNATURE", resourceCulture);
            }
        }
        
        internal static string SIGNATURES {
            get {
                return ResourceManager.GetString("SIGNATURES", resourceCulture);
            }
        }
        
        internal static string SIGNATURES_COUNTERSIGNED {
            get {
                return ResourceManager.GetString("SIGNATURES_COUNTERSIGNED", resourceCulture);
            }
        }
        
        internal static string SIGNATURES_COUNTERSIGNED_BY_PROMPT {
            get {
                return ResourceManager.GetString("SIGNATURES_COUNTERSIGNED_BY_PROMPT", resourceCulture);
            }
        }
        
        internal static string SIGNATURES_COUNTERSIGNED_FORMATTER {
            get {
                return ResourceManager.GetString("SIGNATURES_COUNTERSIGNED_FORMATTER", resourceCulture);
            }
        }
        
        internal static string SIGNATURES_COUNTERSIGNED_FORMATTER_2 {
            get {
                return ResourceManager.GetString("SIGNATURES_COUNTERSIGNED_FORMATTER_2", resourceCulture);
            }
        }
        
        internal static string SIGNATURES_SIGNEDBY_FORMATTER {
            get {
                return ResourceManager.GetString("SIGNATURES_SIGNEDBY_FORMATTER", resourceCulture);
            }
        }
        
        internal static string SIGNATURES_SIGNEDBY_FORMATTER_2 {
            get {
                return ResourceManager.GetString("SIGNATURES_SIGNEDBY_FORMATTER_2", resourceCulture);
            }
        }
        
        internal static string SIGNED {
            get {
                return ResourceManager.GetString("SIGNED", resourceCulture);
            }
        }
        
        internal static string SIGNED_BY {
            get {
                return ResourceManager.GetString("SIGNED_BY", resourceCulture);
            }
        }
        
        internal static string SIGNED_BY_PROMPT {
            get {
                return ResourceManager.GetString("SIGNED_BY_PROMPT", resourceCulture);
            }
        }
        
        internal static string SIGNED_DATE_TIME {
            get {
                return ResourceManager.GetString("SIGNED_DATE_TIME", resourceCulture);
            }
        }
        
        internal static string SIGNED_DATE_TIME_PROMPT {
            get {
                return ResourceManager.GetString("SIGNED_DATE_TIME_PROMPT", resourceCulture);
            }
        }
        
        internal static string SIGNED_DOCUMENTS_PROMPT {
            get {
                return ResourceManager.GetString("SIGNED_DOCUMENTS_PROMPT", resourceCulture);
            }
        }
        
        internal static string SIGNED_VERSION {
            get {
                return ResourceManager.GetString("SIGNED_VERSION", resourceCulture);
            }
        }
        
        internal static string SIGNED_VERSION_PROMPT {
            get {
                return ResourceManager.GetString("SIGNED_VERSION_PROMPT", resourceCulture);
            }
        }
        
        internal static string SIGNER_COUNTERSIGNED_FOLLOWING_SIGS {
            get {
                return ResourceManager.GetString("SIGNER_COUNTERSIGNED_FOLLOWING_SIGS", resourceCulture);
            }
        }
        
        internal static string SIGNERS_SIGNATURE_WAS_COUNTERSIGNED_BY {
            get {
                return ResourceManager.GetString("SIGNERS_SIGNATURE_WAS_COUNTERSIGNED_BY", resourceCulture);
            }
        }
        
        internal static string SIGNING {
            get {
                return ResourceManager.GetString("SIGNING", resourceCulture);
            }
        }
        
        internal static string SIGNING_IMAGE {
            get {
                return ResourceManager.GetString("SIGNING_IMAGE", resourceCulture);
            }
        }
        
        internal static string SIGNING_NOT_SUPPORTED_ON_IE_X64 {
            get {
                return ResourceManager.GetString("SIGNING_NOT_SUPPORTED_ON_IE_X64", resourceCulture);
            }
        }
        
        internal static string SIGNING_TOOL_IE_ONLY {
            get {
                return ResourceManager.GetString("SIGNING_TOOL_IE_ONLY", resourceCulture);
            }
        }
        
        internal static string SILVER {
            get {
                return ResourceManager.GetString("SILVER", resourceCulture);
            }
        }
        
        internal static string SINCE_YESTERDAY {
            get {
                return ResourceManager.GetString("SINCE_YESTERDAY", resourceCulture);
            }
        }
        
        internal static string SIZE {
            get {
                return ResourceManager.GetString("SIZE", resourceCulture);
            }
        }
        
        internal static string SLASH {
            get {
                return ResourceManager.GetString("SLASH", resourceCulture);
            }
        }
        
        internal static string SMALLEST_TO_LARGEST {
            get {
                return ResourceManager.GetString("SMALLEST_TO_LARGEST", resourceCulture);
            }
        }
        
        internal static string SMTP_PASSWORD_REQUIRED_DESCRIPTION {
            get {
                return ResourceManager.GetString("SMTP_PASSWORD_REQUIRED_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SMTP_PASSWORD_REQUIRED_HEADER {
            get {
                return ResourceManager.GetString("SMTP_PASSWORD_REQUIRED_HEADER", resourceCulture);
            }
        }
        
        internal static string SMTP_SERVER {
            get {
                return ResourceManager.GetString("SMTP_SERVER", resourceCulture);
            }
        }
        
        internal static string SMTP_SERVER_ERROR_MESSAGE {
            get {
                return ResourceManager.GetString("SMTP_SERVER_ERROR_MESSAGE", resourceCulture);
            }
        }
        
        internal static string SMTP_SERVER_HEADER {
            get {
                return ResourceManager.GetString("SMTP_SERVER_HEADER", resourceCulture);
            }
        }
        
        internal static string SOME_PAGES {
            get {
                return ResourceManager.GetString("SOME_PAGES", resourceCulture);
            }
        }
        
        internal static string SOME_RECORDS_ELIGIBLE_FOR_ACCESSION {
            get {
                return ResourceManager.GetString("SOME_RECORDS_ELIGIBLE_FOR_ACCESSION", resourceCulture);
            }
        }
        
        internal static string SOME_RECORDS_ELIGIBLE_FOR_DESTRUCTION {
            get {
                return ResourceManager.GetString("SOME_RECORDS_ELIGIBLE_FOR_DESTRUCTION", resourceCulture);
            }
        }
        
        internal static string SOME_RECORDS_ELIGIBLE_FOR_DISPOSITION {
            get {
                return ResourceManager.GetString("SOME_RECORDS_ELIGIBLE_FOR_DISPOSITION", resourceCulture);
            }
        }
        
        internal static string SORT_ASCENDING {
            get {
                return ResourceManager.GetString("SORT_ASCENDING", resourceCulture);
            }
        }
        
        internal static string SORT_BY {
            get {
                return ResourceManager.GetString("SORT_BY", resourceCulture);
            }
        }
        
        internal static string SORT_BY_THIS_COLUMN {
            get {
                return ResourceManager.GetString("SORT_BY_THIS_COLUMN", resourceCulture);
            }
        }
        
        internal static string SORT_DESCENDING {
            get {
                return ResourceManager.GetString("SORT_DESCENDING", resourceCulture);
            }
        }
        
        internal static string SORT_TITLE {
            get {
                return ResourceManager.GetString("SORT_TITLE", resourceCulture);
            }
        }
        
        internal static string SPAN_PERCENT_NOT_VALID_MSG {
            get {
                return ResourceManager.GetString("SPAN_PERCENT_NOT_VALID_MSG", resourceCulture);
            }
        }
        
        internal static string SPECIFIED_NAME_CONTAINS_INVALID_CHARACTERS {
            get {
                return ResourceManager.GetString("SPECIFIED_NAME_CONTAINS_INVALID_CHARACTERS", resourceCulture);
            }
        }
        
        internal static string SPECIFIED_WINDOWS_GROUP {
            get {
                return ResourceManager.GetString("SPECIFIED_WINDOWS_GROUP", resourceCulture);
            }
        }
        
        internal static string SPECIFY_BY_ID {
            get {
                return ResourceManager.GetString("SPECIFY_BY_ID", resourceCulture);
            }
        }
        
        internal static string SPECIFY_BY_PATH {
            get {
                return ResourceManager.GetString("SPECIFY_BY_PATH", resourceCulture);
            }
        }
        
        internal static string SPECIFY_PAGE_ERR {
            get {
                return ResourceManager.GetString("SPECIFY_PAGE_ERR", resourceCulture);
            }
        }
        
        internal static string SPECIFY_WINDOWS_LOGIN_DOMAIN {
            get {
                return ResourceManager.GetString("SPECIFY_WINDOWS_LOGIN_DOMAIN", resourceCulture);
            }
        }
        
        internal static string SPECKLE_SIZE_PROMPT {
            get {
                return ResourceManager.GetString("SPECKLE_SIZE_PROMPT", resourceCulture);
            }
        }
        
        internal static string SQUARE {
            get {
                return ResourceManager.GetString("SQUARE", resourceCulture);
            }
        }
        
        internal static string SSL_FQDN_WARNING {
            get {
                return ResourceManager.GetString("SSL_FQDN_WARNING", resourceCulture);
            }
        }
        
        internal static string STAMP {
            get {
                return ResourceManager.GetString("STAMP", resourceCulture);
            }
        }
        
        internal static string STAMP_COLOR {
            get {
                return ResourceManager.GetString("STAMP_COLOR", resourceCulture);
            }
        }
        
        internal static string STAMP_CREATION_FAILURE {
            get {
                return ResourceManager.GetString("STAMP_CREATION_FAILURE", resourceCulture);
            }
        }
        
        internal static string STAMP_MANAGER_TITLE {
            get {
                return ResourceManager.GetString("STAMP_MANAGER_TITLE", resourceCulture);
            }
        }
        
        internal static string STAMP_NAME {
            get {
                return ResourceManager.GetString("STAMP_NAME", resourceCulture);
            }
        }
        
        internal static string STAMP_PREVIEW {
            get {
                return ResourceManager.GetString("STAMP_PREVIEW", resourceCulture);
            }
        }
        
        internal static string STAMP_PROPERTIES {
            get {
                return ResourceManager.GetString("STAMP_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string STAMP_TEXT_PROMPT {
            get {
                return ResourceManager.GetString("STAMP_TEXT_PROMPT", resourceCulture);
            }
        }
        
        internal static string STAMP_TOO_BIG_FOR_TARGET_PAGE {
            get {
                return ResourceManager.GetString("STAMP_TOO_BIG_FOR_TARGET_PAGE", resourceCulture);
            }
        }
        
        internal static string STAMP_TYPE_PROMPT {
            get {
                return ResourceManager.GetString("STAMP_TYPE_PROMPT", resourceCulture);
            }
        }
        
        internal static string STANDARD {
            get {
                return ResourceManager.GetString("STANDARD", resourceCulture);
            }
        }
        
        internal static string STANDARD_DOCUMENT_DISPLAY {
            get {
                return ResourceManager.GetString("STANDARD_DOCUMENT_DISPLAY", resourceCulture);
            }
        }
        
        internal static string STANDARD_SCANNING_MODE_DESCRIPTION {
            get {
                return ResourceManager.GetString("STANDARD_SCANNING_MODE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string START {
            get {
                return ResourceManager.GetString("START", resourceCulture);
            }
        }
        
        internal static string START_BP {
            get {
                return ResourceManager.GetString("START_BP", resourceCulture);
            }
        }
        
        internal static string START_BP_NAME {
            get {
                return ResourceManager.GetString("START_BP_NAME", resourceCulture);
            }
        }
        
        internal static string START_BP_SUCCESS {
            get {
                return ResourceManager.GetString("START_BP_SUCCESS", resourceCulture);
            }
        }
        
        internal static string START_BP_UNSAVED {
            get {
                return ResourceManager.GetString("START_BP_UNSAVED", resourceCulture);
            }
        }
        
        internal static string START_IMPORT {
            get {
                return ResourceManager.GetString("START_IMPORT", resourceCulture);
            }
        }
        
        internal static string START_OCR_FAILED_FORMAT {
            get {
                return ResourceManager.GetString("START_OCR_FAILED_FORMAT", resourceCulture);
            }
        }
        
        internal static string START_OCR_FORMAT {
            get {
                return ResourceManager.GetString("START_OCR_FORMAT", resourceCulture);
            }
        }
        
        internal static string START_TRACKING_VERSION_PROMPT {
            get {
                return ResourceManager.GetString("START_TRACKING_VERSION_PROMPT", resourceCulture);
            }
        }
        
        internal static string START_WITH_HEADER {
            get {
                return ResourceManager.GetString("START_WITH_HEADER", resourceCulture);
            }
        }
        
        internal static string STARTED {
            get {
                return ResourceManager.GetString("STARTED", resourceCulture);
            }
        }
        
        internal static string STARTED_OR_ENDED {
            get {
                return ResourceManager.GetString("STARTED_OR_ENDED", resourceCulture);
            }
        }
        
        internal static string STARTING_FOLDER_ID_DESCRIPTION {
            get {
                return ResourceManager.GetString("STARTING_FOLDER_ID_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string STARTING_FOLDER_ID_FRIENDLY_NAME {
            get {
                return ResourceManager.GetString("STARTING_FOLDER_ID_FRIENDLY_NAME", resourceCulture);
            }
        }
        
        internal static string STATUS_FILTER {
            get {
                return ResourceManager.GetString("STATUS_FILTER", resourceCulture);
            }
        }
        
        internal static string STATUS_HEADING {
            get {
                return ResourceManager.GetString("STATUS_HEADING", resourceCulture);
            }
        }
        
        internal static string STATUS_PROMPT {
            get {
                return ResourceManager.GetString("STATUS_PROMPT", resourceCulture);
            }
        }
        
        internal static string STICKY {
            get {
                return ResourceManager.GetString("STICKY", resourceCulture);
            }
        }
        
        internal static string STICKY_NOTE {
            get {
                return ResourceManager.GetString("STICKY_NOTE", resourceCulture);
            }
        }
        
        internal static string STICKY_NOTE_DEFAULT_TEXT {
            get {
                return ResourceManager.GetString("STICKY_NOTE_DEFAULT_TEXT", resourceCulture);
            }
        }
        
        internal static string STICKY_NOTE_PROPERTIES {
            get {
                return ResourceManager.GetString("STICKY_NOTE_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string STICKY_NOTE_PROTECTED_DEFAULT_TEXT {
            get {
                return ResourceManager.GetString("STICKY_NOTE_PROTECTED_DEFAULT_TEXT", resourceCulture);
            }
        }
        
        internal static string STOP_REFRESHING {
            get {
                return ResourceManager.GetString("STOP_REFRESHING", resourceCulture);
            }
        }
        
        internal static string STORING_CHANGES_EXPAND {
            get {
                return ResourceManager.GetString("STORING_CHANGES_EXPAND", resourceCulture);
            }
        }
        
        internal static string STRIKE_DASH_THROUGH {
            get {
                return ResourceManager.GetString("STRIKE_DASH_THROUGH", resourceCulture);
            }
        }
        
        internal static string STRIKETHROUGH {
            get {
                return ResourceManager.GetString("STRIKETHROUGH", resourceCulture);
            }
        }
    }
}
