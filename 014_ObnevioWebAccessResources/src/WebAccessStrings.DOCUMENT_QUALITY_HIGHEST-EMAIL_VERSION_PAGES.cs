namespace Obnevio.WebAccess.Resources {
    internal partial class WebAccessStrings {
        
        internal static string DOCUMENT_QUALITY_HIGHEST {
            get {
                return ResourceManager.GetString("DOCUMENT_QUALITY_HIGHEST", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_QUALITY_LOW {
            get {
                return ResourceManager.GetString("DOCUMENT_QUALITY_LOW", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_QUALITY_LOWEST {
            get {
                return ResourceManager.GetString("DOCUMENT_QUALITY_LOWEST", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_QUALITY_MEDIUM {
            get {
                return ResourceManager.GetString("DOCUMENT_QUALITY_MEDIUM", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_RELATIONSHIP {
            get {
                return ResourceManager.GetString("DOCUMENT_RELATIONSHIP", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_RELATIONSHIP_PROMPT {
            get {
                return ResourceManager.GetString("DOCUMENT_RELATIONSHIP_PROMPT", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_SECURITY_OPTIONAL_PROMPT {
            get {
                return ResourceManager.GetString("DOCUMENT_SECURITY_OPTIONAL_PROMPT", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_SELECTED_TO_BE_SENT_IN_EMAIL {
            get {
                return ResourceManager.GetString("DOCUMENT_SELECTED_TO_BE_SENT_IN_EMAIL", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_SELECTED_TO_BE_SENT_IN_EMAIL_LIGHT {
            get {
                return ResourceManager.GetString("DOCUMENT_SELECTED_TO_BE_SENT_IN_EMAIL_LIGHT", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_TEXT {
            get {
                return ResourceManager.GetString("DOCUMENT_TEXT", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_UNVERSIONED {
            get {
                return ResourceManager.GetString("DOCUMENT_UNVERSIONED", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_VERSION {
            get {
                return ResourceManager.GetString("DOCUMENT_VERSION", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_VIEW_GENERAL {
            get {
                return ResourceManager.GetString("DOCUMENT_VIEW_GENERAL", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_VIEWER {
            get {
                return ResourceManager.GetString("DOCUMENT_VIEWER", resourceCulture);
            }
        }
        
        internal static string DOCUMENTS {
            get {
                return ResourceManager.GetString("DOCUMENTS", resourceCulture);
            }
        }
        
        internal static string DOCUMENTS_AND_FOLDERS {
            get {
                return ResourceManager.GetString("DOCUMENTS_AND_FOLDERS", resourceCulture);
            }
        }
        
        internal static string DOCUMENTS_CAN_ONLY_LINK_TO_OTHER_DOCUMENTS {
            get {
                return ResourceManager.GetString("DOCUMENTS_CAN_ONLY_LINK_TO_OTHER_DOCUMENTS", resourceCulture);
            }
        }
        
        internal static string DOCUMENTS_FORMATTER {
            get {
                return ResourceManager.GetString("DOCUMENTS_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DOCUMENTS_LOWERCASE {
            get {
                return ResourceManager.GetString("DOCUMENTS_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string DOCUMENTS_ONLY {
            get {
                return ResourceManager.GetString("DOCUMENTS_ONLY", resourceCulture);
            }
        }
        
        internal static string DOCUMENTS_SELECTED_PROMPT {
            get {
                return ResourceManager.GetString("DOCUMENTS_SELECTED_PROMPT", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_ACCOUNT {
            get {
                return ResourceManager.GetString("DOCUSIGN_ACCOUNT", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_ACCOUNT_VALIDATE {
            get {
                return ResourceManager.GetString("DOCUSIGN_ACCOUNT_VALIDATE", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_API_CONFIGURATION_NOT_VALID {
            get {
                return ResourceManager.GetString("DOCUSIGN_API_CONFIGURATION_NOT_VALID", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_CREDENTIALS_INVALID_MESSAGE {
            get {
                return ResourceManager.GetString("DOCUSIGN_CREDENTIALS_INVALID_MESSAGE", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_DEFAULT_ERROR {
            get {
                return ResourceManager.GetString("DOCUSIGN_DEFAULT_ERROR", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_DOCUMENTS_ORDER {
            get {
                return ResourceManager.GetString("DOCUSIGN_DOCUMENTS_ORDER", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_EMAIL {
            get {
                return ResourceManager.GetString("DOCUSIGN_EMAIL", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_EMAIL_INVALID {
            get {
                return ResourceManager.GetString("DOCUSIGN_EMAIL_INVALID", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_EMAIL_PROMPT {
            get {
                return ResourceManager.GetString("DOCUSIGN_EMAIL_PROMPT", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_EMAIL_VALIDATION_FAILED {
            get {
                return ResourceManager.GetString("DOCUSIGN_EMAIL_VALIDATION_FAILED", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_ERROR_INVALID_DOCUMENT {
            get {
                return ResourceManager.GetString("DOCUSIGN_ERROR_INVALID_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_ERROR_MESSAGE {
            get {
                return ResourceManager.GetString("DOCUSIGN_ERROR_MESSAGE", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_ERROR_MESSAGE_LABEL {
            get {
                return ResourceManager.GetString("DOCUSIGN_ERROR_MESSAGE_LABEL", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_ERROR_PROMPT {
            get {
                return ResourceManager.GetString("DOCUSIGN_ERROR_PROMPT", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_INVALID_EMAIL_ADDRESS {
            get {
                return ResourceManager.GetString("DOCUSIGN_INVALID_EMAIL_ADDRESS", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_NAME {
            get {
                return ResourceManager.GetString("DOCUSIGN_NAME", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_ORDER {
            get {
                return ResourceManager.GetString("DOCUSIGN_ORDER", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_PASSWORD_PROMPT {
            get {
                return ResourceManager.GetString("DOCUSIGN_PASSWORD_PROMPT", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_REQUIRED_FIELD_EMPTY {
            get {
                return ResourceManager.GetString("DOCUSIGN_REQUIRED_FIELD_EMPTY", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_ROLE {
            get {
                return ResourceManager.GetString("DOCUSIGN_ROLE", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_ROLE_ERROR_PROMPT {
            get {
                return ResourceManager.GetString("DOCUSIGN_ROLE_ERROR_PROMPT", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_ROLES {
            get {
                return ResourceManager.GetString("DOCUSIGN_ROLES", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_SEND_WARNING {
            get {
                return ResourceManager.GetString("DOCUSIGN_SEND_WARNING", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_TEMPLATE {
            get {
                return ResourceManager.GetString("DOCUSIGN_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_TEMPLATE_DESCRIPTION {
            get {
                return ResourceManager.GetString("DOCUSIGN_TEMPLATE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_TUTORIAL_STEP_1 {
            get {
                return ResourceManager.GetString("DOCUSIGN_TUTORIAL_STEP_1", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_TUTORIAL_STEP_2 {
            get {
                return ResourceManager.GetString("DOCUSIGN_TUTORIAL_STEP_2", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_TUTORIAL_STEP_3 {
            get {
                return ResourceManager.GetString("DOCUSIGN_TUTORIAL_STEP_3", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_TUTORIAL_STEP_4 {
            get {
                return ResourceManager.GetString("DOCUSIGN_TUTORIAL_STEP_4", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_TUTORIAL_STEP_5 {
            get {
                return ResourceManager.GetString("DOCUSIGN_TUTORIAL_STEP_5", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_TUTORIAL_TITLE {
            get {
                return ResourceManager.GetString("DOCUSIGN_TUTORIAL_TITLE", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_USER_NOT_SETUP {
            get {
                return ResourceManager.GetString("DOCUSIGN_USER_NOT_SETUP", resourceCulture);
            }
        }
        
        internal static string DOCUSIGN_USERNAME_INVALID {
            get {
                return ResourceManager.GetString("DOCUSIGN_USERNAME_INVALID", resourceCulture);
            }
        }
        
        internal static string DOCVIEW_WARNING_CHANGES_FORMATTER {
            get {
                return ResourceManager.GetString("DOCVIEW_WARNING_CHANGES_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DOES_NOT_CONTAIN_AN_ELECTRONIC_FILE {
            get {
                return ResourceManager.GetString("DOES_NOT_CONTAIN_AN_ELECTRONIC_FILE", resourceCulture);
            }
        }
        
        internal static string DOMAIN {
            get {
                return ResourceManager.GetString("DOMAIN", resourceCulture);
            }
        }
        
        internal static string DOMAIN_GROUPS {
            get {
                return ResourceManager.GetString("DOMAIN_GROUPS", resourceCulture);
            }
        }
        
        internal static string DOMAIN_USERS {
            get {
                return ResourceManager.GetString("DOMAIN_USERS", resourceCulture);
            }
        }
        
        internal static string DONE {
            get {
                return ResourceManager.GetString("DONE", resourceCulture);
            }
        }
        
        internal static string DONOT_SUPPORT_FOLDER {
            get {
                return ResourceManager.GetString("DONOT_SUPPORT_FOLDER", resourceCulture);
            }
        }
        
        internal static string DOUBLE_CLICK_TO_END {
            get {
                return ResourceManager.GetString("DOUBLE_CLICK_TO_END", resourceCulture);
            }
        }
        
        internal static string DOWN {
            get {
                return ResourceManager.GetString("DOWN", resourceCulture);
            }
        }
        
        internal static string DOWNLOAD {
            get {
                return ResourceManager.GetString("DOWNLOAD", resourceCulture);
            }
        }
        
        internal static string DOWNLOAD_FILE {
            get {
                return ResourceManager.GetString("DOWNLOAD_FILE", resourceCulture);
            }
        }
        
        internal static string DOWNLOAD_FORMATTER {
            get {
                return ResourceManager.GetString("DOWNLOAD_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DOWNLOAD_OBNEVIO_MOBILE_APP {
            get {
                return ResourceManager.GetString("DOWNLOAD_OBNEVIO_MOBILE_APP", resourceCulture);
            }
        }
        
        internal static string DOWNLOAD_SCANNING_LP_FOR_X_LANGUAGE {
            get {
                return ResourceManager.GetString("DOWNLOAD_SCANNING_LP_FOR_X_LANGUAGE", resourceCulture);
            }
        }
        
        internal static string DOWNLOAD_SEARCH_CONNECTOR {
            get {
                return ResourceManager.GetString("DOWNLOAD_SEARCH_CONNECTOR", resourceCulture);
            }
        }
        
        internal static string DP_PORT_NUMBER {
            get {
                return ResourceManager.GetString("DP_PORT_NUMBER", resourceCulture);
            }
        }
        
        internal static string DP_SAVE_FAILED {
            get {
                return ResourceManager.GetString("DP_SAVE_FAILED", resourceCulture);
            }
        }
        
        internal static string DP_SAVE_SUCCESSFUL {
            get {
                return ResourceManager.GetString("DP_SAVE_SUCCESSFUL", resourceCulture);
            }
        }
        
        internal static string DP_SCHEDULER_NAME {
            get {
                return ResourceManager.GetString("DP_SCHEDULER_NAME", resourceCulture);
            }
        }
        
        internal static string DP_SETTINGS_EMPTY {
            get {
                return ResourceManager.GetString("DP_SETTINGS_EMPTY", resourceCulture);
            }
        }
        
        internal static string DP_TEST_SUCCESSFUL {
            get {
                return ResourceManager.GetString("DP_TEST_SUCCESSFUL", resourceCulture);
            }
        }
        
        internal static string DPS_SCHEDULER_DOES_NOT_MEET_MIN_ERROR_FORMATTER {
            get {
                return ResourceManager.GetString("DPS_SCHEDULER_DOES_NOT_MEET_MIN_ERROR_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DROP_DOCUMENT_CONFIRM_ONE {
            get {
                return ResourceManager.GetString("DROP_DOCUMENT_CONFIRM_ONE", resourceCulture);
            }
        }
        
        internal static string DROP_DOCUMENT_CONFIRM_TWO {
            get {
                return ResourceManager.GetString("DROP_DOCUMENT_CONFIRM_TWO", resourceCulture);
            }
        }
        
        internal static string DROP_DOCUMENT_DELETE_DOCUMENT_CONFIRM {
            get {
                return ResourceManager.GetString("DROP_DOCUMENT_DELETE_DOCUMENT_CONFIRM", resourceCulture);
            }
        }
        
        internal static string DROP_ME_HERE {
            get {
                return ResourceManager.GetString("DROP_ME_HERE", resourceCulture);
            }
        }
        
        internal static string DS_ADD_ME {
            get {
                return ResourceManager.GetString("DS_ADD_ME", resourceCulture);
            }
        }
        
        internal static string DS_EXT_NOT_SUPPORTED_FORMATTER {
            get {
                return ResourceManager.GetString("DS_EXT_NOT_SUPPORTED_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DS_NO_PAGES_ERROR_FORMATTER {
            get {
                return ResourceManager.GetString("DS_NO_PAGES_ERROR_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DS_NO_RECIPIENT_WARNING {
            get {
                return ResourceManager.GetString("DS_NO_RECIPIENT_WARNING", resourceCulture);
            }
        }
        
        internal static string DS_NO_TEMPLATE_FREE_FORM {
            get {
                return ResourceManager.GetString("DS_NO_TEMPLATE_FREE_FORM", resourceCulture);
            }
        }
        
        internal static string DS_NO_TEMPLATE_FREE_FORM_DEFAULT_SUBJECT {
            get {
                return ResourceManager.GetString("DS_NO_TEMPLATE_FREE_FORM_DEFAULT_SUBJECT", resourceCulture);
            }
        }
        
        internal static string DS_NO_TEMPLATE_FREE_FORM_DEFAULT_TEXT {
            get {
                return ResourceManager.GetString("DS_NO_TEMPLATE_FREE_FORM_DEFAULT_TEXT", resourceCulture);
            }
        }
        
        internal static string DS_NO_TEMPLATE_FREE_FORM_DESC {
            get {
                return ResourceManager.GetString("DS_NO_TEMPLATE_FREE_FORM_DESC", resourceCulture);
            }
        }
        
        internal static string DS_NO_TEMPLATES_FOUND {
            get {
                return ResourceManager.GetString("DS_NO_TEMPLATES_FOUND", resourceCulture);
            }
        }
        
        internal static string DS_NO_TEMPLATES_FOUND_DESC {
            get {
                return ResourceManager.GetString("DS_NO_TEMPLATES_FOUND_DESC", resourceCulture);
            }
        }
        
        internal static string DS_NO_TEMPLATES_FOUND_NAME {
            get {
                return ResourceManager.GetString("DS_NO_TEMPLATES_FOUND_NAME", resourceCulture);
            }
        }
        
        internal static string DS_NO_TEMPLATES_FOUND_VALUE {
            get {
                return ResourceManager.GetString("DS_NO_TEMPLATES_FOUND_VALUE", resourceCulture);
            }
        }
        
        internal static string DS_NOT_SELECT_TEMPLATE {
            get {
                return ResourceManager.GetString("DS_NOT_SELECT_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string DS_ONLY_DOCUMENTS_ERROR_MESSAGE {
            get {
                return ResourceManager.GetString("DS_ONLY_DOCUMENTS_ERROR_MESSAGE", resourceCulture);
            }
        }
        
        internal static string DS_PLACEHOLDER_NAME {
            get {
                return ResourceManager.GetString("DS_PLACEHOLDER_NAME", resourceCulture);
            }
        }
        
        internal static string DS_PLACEHOLDER_OPTIONAL {
            get {
                return ResourceManager.GetString("DS_PLACEHOLDER_OPTIONAL", resourceCulture);
            }
        }
        
        internal static string DS_PLACEHOLDER_REQUIRED {
            get {
                return ResourceManager.GetString("DS_PLACEHOLDER_REQUIRED", resourceCulture);
            }
        }
        
        internal static string DS_PLACEHOLDER_SIGNER_EMAIL {
            get {
                return ResourceManager.GetString("DS_PLACEHOLDER_SIGNER_EMAIL", resourceCulture);
            }
        }
        
        internal static string DS_PLACEHOLDER_SIGNER_NAME {
            get {
                return ResourceManager.GetString("DS_PLACEHOLDER_SIGNER_NAME", resourceCulture);
            }
        }
        
        internal static string DS_RECIPIENT {
            get {
                return ResourceManager.GetString("DS_RECIPIENT", resourceCulture);
            }
        }
        
        internal static string DS_SPINNER_TEXT {
            get {
                return ResourceManager.GetString("DS_SPINNER_TEXT", resourceCulture);
            }
        }
        
        internal static string DUE_DATE {
            get {
                return ResourceManager.GetString("DUE_DATE", resourceCulture);
            }
        }
        
        internal static string DUE_FOR_CUTOFF_BEFORE {
            get {
                return ResourceManager.GetString("DUE_FOR_CUTOFF_BEFORE", resourceCulture);
            }
        }
        
        internal static string DUPLICATE_LABEL {
            get {
                return ResourceManager.GetString("DUPLICATE_LABEL", resourceCulture);
            }
        }
        
        internal static string DUPLICATE_LINK_ALREADY_EXISTS_ERROR {
            get {
                return ResourceManager.GetString("DUPLICATE_LINK_ALREADY_EXISTS_ERROR", resourceCulture);
            }
        }
        
        internal static string DUPLICATE_STAMP_ERR_MESSAGE {
            get {
                return ResourceManager.GetString("DUPLICATE_STAMP_ERR_MESSAGE", resourceCulture);
            }
        }
        
        internal static string DURATION {
            get {
                return ResourceManager.GetString("DURATION", resourceCulture);
            }
        }
        
        internal static string DURATION_D_H_PP {
            get {
                return ResourceManager.GetString("DURATION_D_H_PP", resourceCulture);
            }
        }
        
        internal static string DURATION_D_H_PS {
            get {
                return ResourceManager.GetString("DURATION_D_H_PS", resourceCulture);
            }
        }
        
        internal static string DURATION_D_H_SP {
            get {
                return ResourceManager.GetString("DURATION_D_H_SP", resourceCulture);
            }
        }
        
        internal static string DURATION_D_H_SS {
            get {
                return ResourceManager.GetString("DURATION_D_H_SS", resourceCulture);
            }
        }
        
        internal static string DURATION_FORMATTER {
            get {
                return ResourceManager.GetString("DURATION_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DURATION_H_M_PP {
            get {
                return ResourceManager.GetString("DURATION_H_M_PP", resourceCulture);
            }
        }
        
        internal static string DURATION_H_M_PS {
            get {
                return ResourceManager.GetString("DURATION_H_M_PS", resourceCulture);
            }
        }
        
        internal static string DURATION_H_M_SP {
            get {
                return ResourceManager.GetString("DURATION_H_M_SP", resourceCulture);
            }
        }
        
        internal static string DURATION_H_M_SS {
            get {
                return ResourceManager.GetString("DURATION_H_M_SS", resourceCulture);
            }
        }
        
        internal static string DURATION_M_S_PP {
            get {
                return ResourceManager.GetString("DURATION_M_S_PP", resourceCulture);
            }
        }
        
        internal static string DURATION_M_S_PS {
            get {
                return ResourceManager.GetString("DURATION_M_S_PS", resourceCulture);
            }
        }
        
        internal static string DURATION_M_S_SP {
            get {
                return ResourceManager.GetString("DURATION_M_S_SP", resourceCulture);
            }
        }
        
        internal static string DURATION_M_S_SS {
            get {
                return ResourceManager.GetString("DURATION_M_S_SS", resourceCulture);
            }
        }
        
        internal static string DURATION_MONTHS {
            get {
                return ResourceManager.GetString("DURATION_MONTHS", resourceCulture);
            }
        }
        
        internal static string DURATION_PROMPT {
            get {
                return ResourceManager.GetString("DURATION_PROMPT", resourceCulture);
            }
        }
        
        internal static string DURATION_S_P {
            get {
                return ResourceManager.GetString("DURATION_S_P", resourceCulture);
            }
        }
        
        internal static string DURATION_S_S {
            get {
                return ResourceManager.GetString("DURATION_S_S", resourceCulture);
            }
        }
        
        internal static string DYNAMIC_FIELDS_RESULTS_TRUNCATED {
            get {
                return ResourceManager.GetString("DYNAMIC_FIELDS_RESULTS_TRUNCATED", resourceCulture);
            }
        }
        
        internal static string EARLIEST_EVENT_DATE {
            get {
                return ResourceManager.GetString("EARLIEST_EVENT_DATE", resourceCulture);
            }
        }
        
        internal static string EDIT {
            get {
                return ResourceManager.GetString("EDIT", resourceCulture);
            }
        }
        
        internal static string EDIT_DETAILS {
            get {
                return ResourceManager.GetString("EDIT_DETAILS", resourceCulture);
            }
        }
        
        internal static string EDIT_DOCUMENT_RELATIONSHIPS {
            get {
                return ResourceManager.GetString("EDIT_DOCUMENT_RELATIONSHIPS", resourceCulture);
            }
        }
        
        internal static string EDIT_ELECTRONIC_FILE {
            get {
                return ResourceManager.GetString("EDIT_ELECTRONIC_FILE", resourceCulture);
            }
        }
        
        internal static string EDIT_FIELDS {
            get {
                return ResourceManager.GetString("EDIT_FIELDS", resourceCulture);
            }
        }
        
        internal static string EDIT_INSUFFICIENT_RIGHTS_ERROR {
            get {
                return ResourceManager.GetString("EDIT_INSUFFICIENT_RIGHTS_ERROR", resourceCulture);
            }
        }
        
        internal static string EDIT_LINK_GROUPS {
            get {
                return ResourceManager.GetString("EDIT_LINK_GROUPS", resourceCulture);
            }
        }
        
        internal static string EDIT_OFFICE_DOC {
            get {
                return ResourceManager.GetString("EDIT_OFFICE_DOC", resourceCulture);
            }
        }
        
        internal static string EDIT_TAGS {
            get {
                return ResourceManager.GetString("EDIT_TAGS", resourceCulture);
            }
        }
        
        internal static string EDIT_TEXT {
            get {
                return ResourceManager.GetString("EDIT_TEXT", resourceCulture);
            }
        }
        
        internal static string EDITING {
            get {
                return ResourceManager.GetString("EDITING", resourceCulture);
            }
        }
        
        internal static string EDOC_CONTEXT_HIT_FORMAT {
            get {
                return ResourceManager.GetString("EDOC_CONTEXT_HIT_FORMAT", resourceCulture);
            }
        }
        
        internal static string EF_PAGE_TITLE {
            get {
                return ResourceManager.GetString("EF_PAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string EFFECTIVE_RIGHTS {
            get {
                return ResourceManager.GetString("EFFECTIVE_RIGHTS", resourceCulture);
            }
        }
        
        internal static string EFFECTIVE_RIGHTS_FOR {
            get {
                return ResourceManager.GetString("EFFECTIVE_RIGHTS_FOR", resourceCulture);
            }
        }
        
        internal static string EFFECTIVE_RIGHTS_PROMPT {
            get {
                return ResourceManager.GetString("EFFECTIVE_RIGHTS_PROMPT", resourceCulture);
            }
        }
        
        internal static string EFILE_EXTENSION {
            get {
                return ResourceManager.GetString("EFILE_EXTENSION", resourceCulture);
            }
        }
        
        internal static string ELAPSED {
            get {
                return ResourceManager.GetString("ELAPSED", resourceCulture);
            }
        }
        
        internal static string ELEC_FILE_FORMATTER {
            get {
                return ResourceManager.GetString("ELEC_FILE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string ELECTFILE_SUFFIX {
            get {
                return ResourceManager.GetString("ELECTFILE_SUFFIX", resourceCulture);
            }
        }
        
        internal static string ELECTRIC_DOCUMENTS {
            get {
                return ResourceManager.GetString("ELECTRIC_DOCUMENTS", resourceCulture);
            }
        }
        
        internal static string ELECTRONIC {
            get {
                return ResourceManager.GetString("ELECTRONIC", resourceCulture);
            }
        }
        
        internal static string ELECTRONIC_COUNT_PROMPT {
            get {
                return ResourceManager.GetString("ELECTRONIC_COUNT_PROMPT", resourceCulture);
            }
        }
        
        internal static string ELECTRONIC_DOCUMENT {
            get {
                return ResourceManager.GetString("ELECTRONIC_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string ELECTRONIC_DOCUMENT_PROPERTIES {
            get {
                return ResourceManager.GetString("ELECTRONIC_DOCUMENT_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string ELECTRONIC_FILE {
            get {
                return ResourceManager.GetString("ELECTRONIC_FILE", resourceCulture);
            }
        }
        
        internal static string ELECTRONIC_FILE_AUDIT_DELETE_PROMPT {
            get {
                return ResourceManager.GetString("ELECTRONIC_FILE_AUDIT_DELETE_PROMPT", resourceCulture);
            }
        }
        
        internal static string ELECTRONIC_FILE_PROMPT {
            get {
                return ResourceManager.GetString("ELECTRONIC_FILE_PROMPT", resourceCulture);
            }
        }
        
        internal static string ELECTRONIC_FILE_SIZE {
            get {
                return ResourceManager.GetString("ELECTRONIC_FILE_SIZE", resourceCulture);
            }
        }
        
        internal static string ELIGIBLE_FOR_ACCESSION {
            get {
                return ResourceManager.GetString("ELIGIBLE_FOR_ACCESSION", resourceCulture);
            }
        }
        
        internal static string ELIGIBLE_FOR_CUTOFF {
            get {
                return ResourceManager.GetString("ELIGIBLE_FOR_CUTOFF", resourceCulture);
            }
        }
        
        internal static string ELIGIBLE_FOR_DESTRUCTION {
            get {
                return ResourceManager.GetString("ELIGIBLE_FOR_DESTRUCTION", resourceCulture);
            }
        }
        
        internal static string ELIGIBLE_FROM {
            get {
                return ResourceManager.GetString("ELIGIBLE_FROM", resourceCulture);
            }
        }
        
        internal static string ELLIPSE {
            get {
                return ResourceManager.GetString("ELLIPSE", resourceCulture);
            }
        }
        
        internal static string EMAIL {
            get {
                return ResourceManager.GetString("EMAIL", resourceCulture);
            }
        }
        
        internal static string EMAIL_ACTION_LOAD_FAIL_FORMATTER {
            get {
                return ResourceManager.GetString("EMAIL_ACTION_LOAD_FAIL_FORMATTER", resourceCulture);
            }
        }
        
        internal static string EMAIL_BASKET_TITLE {
            get {
                return ResourceManager.GetString("EMAIL_BASKET_TITLE", resourceCulture);
            }
        }
        
        internal static string EMAIL_COULD_NOT_BE_SENT {
            get {
                return ResourceManager.GetString("EMAIL_COULD_NOT_BE_SENT", resourceCulture);
            }
        }
        
        internal static string EMAIL_ERROR_COULD_NOT_ATTACH_DOCS {
            get {
                return ResourceManager.GetString("EMAIL_ERROR_COULD_NOT_ATTACH_DOCS", resourceCulture);
            }
        }
        
        internal static string EMAIL_EXCEED_PDF_PAGE_LIMIT_FORMATTER {
            get {
                return ResourceManager.GetString("EMAIL_EXCEED_PDF_PAGE_LIMIT_FORMATTER", resourceCulture);
            }
        }
        
        internal static string EMAIL_MAXIMUM_CHARACTERS_WARNING_FORMAT {
            get {
                return ResourceManager.GetString("EMAIL_MAXIMUM_CHARACTERS_WARNING_FORMAT", resourceCulture);
            }
        }
        
        internal static string EMAIL_PROPERTY {
            get {
                return ResourceManager.GetString("EMAIL_PROPERTY", resourceCulture);
            }
        }
        
        internal static string EMAIL_SEND_FAILED_FORMATTER {
            get {
                return ResourceManager.GetString("EMAIL_SEND_FAILED_FORMATTER", resourceCulture);
            }
        }
        
        internal static string EMAIL_SETTINGS_EXPAND {
            get {
                return ResourceManager.GetString("EMAIL_SETTINGS_EXPAND", resourceCulture);
            }
        }
        
        internal static string EMAIL_SIZE_ERROR_FORMATTER {
            get {
                return ResourceManager.GetString("EMAIL_SIZE_ERROR_FORMATTER", resourceCulture);
            }
        }
        
        internal static string EMAIL_SUBJECT_MESSAGE {
            get {
                return ResourceManager.GetString("EMAIL_SUBJECT_MESSAGE", resourceCulture);
            }
        }
        
        internal static string EMAIL_SUCCESSFULLY_SENT {
            get {
                return ResourceManager.GetString("EMAIL_SUCCESSFULLY_SENT", resourceCulture);
            }
        }
        
        internal static string EMAIL_UNAVAILABLE_FOR_INSTALLATION_ERROR {
            get {
                return ResourceManager.GetString("EMAIL_UNAVAILABLE_FOR_INSTALLATION_ERROR", resourceCulture);
            }
        }
        
        internal static string EMAIL_VERSION {
            get {
                return ResourceManager.GetString("EMAIL_VERSION", resourceCulture);
            }
        }
        
        internal static string EMAIL_VERSION_PAGES {
            get {
                return ResourceManager.GetString("EMAIL_VERSION_PAGES", resourceCulture);
            }
        }
    }
}
