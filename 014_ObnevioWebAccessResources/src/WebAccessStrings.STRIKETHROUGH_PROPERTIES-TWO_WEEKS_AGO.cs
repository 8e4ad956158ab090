namespace Obnevio.WebAccess.Resources {
    internal partial class WebAccessStrings {
        
        internal static string STRIKETHROUGH_PROPERTIES {
            get {
                return ResourceManager.GetString("STRIKETHROUGH_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string STRING {
            get {
                return ResourceManager.GetString("STRING", resourceCulture);
            }
        }
        
        internal static string STRING_GENERIC_ERROR_MESSAGE {
            get {
                return ResourceManager.GetString("STRING_GENERIC_ERROR_MESSAGE", resourceCulture);
            }
        }
        
        internal static string STYLE {
            get {
                return ResourceManager.GetString("STYLE", resourceCulture);
            }
        }
        
        internal static string SUBJECT {
            get {
                return ResourceManager.GetString("SUBJECT", resourceCulture);
            }
        }
        
        internal static string SUBJECT_INFO_TITLE {
            get {
                return ResourceManager.GetString("SUBJECT_INFO_TITLE", resourceCulture);
            }
        }
        
        internal static string SUBJECT_PROMPT {
            get {
                return ResourceManager.GetString("SUBJECT_PROMPT", resourceCulture);
            }
        }
        
        internal static string SUCCESS {
            get {
                return ResourceManager.GetString("SUCCESS", resourceCulture);
            }
        }
        
        internal static string SUCCESS_PROMPT_X_FORMATTER {
            get {
                return ResourceManager.GetString("SUCCESS_PROMPT_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string SUNDAY {
            get {
                return ResourceManager.GetString("SUNDAY", resourceCulture);
            }
        }
        
        internal static string SUPERSEDED {
            get {
                return ResourceManager.GetString("SUPERSEDED", resourceCulture);
            }
        }
        
        internal static string SUPP_FIELDS_TITLE {
            get {
                return ResourceManager.GetString("SUPP_FIELDS_TITLE", resourceCulture);
            }
        }
        
        internal static string SUPPLEMENTAL_FIELDS_SELECTION_TITLE {
            get {
                return ResourceManager.GetString("SUPPLEMENTAL_FIELDS_SELECTION_TITLE", resourceCulture);
            }
        }
        
        internal static string SUPPORT_SITE {
            get {
                return ResourceManager.GetString("SUPPORT_SITE", resourceCulture);
            }
        }
        
        internal static string TAB {
            get {
                return ResourceManager.GetString("TAB", resourceCulture);
            }
        }
        
        internal static string TABLE_STYLE {
            get {
                return ResourceManager.GetString("TABLE_STYLE", resourceCulture);
            }
        }
        
        internal static string TAG {
            get {
                return ResourceManager.GetString("TAG", resourceCulture);
            }
        }
        
        internal static string TAG_COMMENT {
            get {
                return ResourceManager.GetString("TAG_COMMENT", resourceCulture);
            }
        }
        
        internal static string TAG_DISPLAY_NAME_HEADING {
            get {
                return ResourceManager.GetString("TAG_DISPLAY_NAME_HEADING", resourceCulture);
            }
        }
        
        internal static string TAGS {
            get {
                return ResourceManager.GetString("TAGS", resourceCulture);
            }
        }
        
        internal static string TAGS_ASSIGNED_PROMPT {
            get {
                return ResourceManager.GetString("TAGS_ASSIGNED_PROMPT", resourceCulture);
            }
        }
        
        internal static string TAGS_CONFLICTED {
            get {
                return ResourceManager.GetString("TAGS_CONFLICTED", resourceCulture);
            }
        }
        
        internal static string TAGS_ONLY_APPLY_TO_LATEST_VERSION {
            get {
                return ResourceManager.GetString("TAGS_ONLY_APPLY_TO_LATEST_VERSION", resourceCulture);
            }
        }
        
        internal static string TAIL_STYLE {
            get {
                return ResourceManager.GetString("TAIL_STYLE", resourceCulture);
            }
        }
        
        internal static string TASKS {
            get {
                return ResourceManager.GetString("TASKS", resourceCulture);
            }
        }
        
        internal static string TEAL {
            get {
                return ResourceManager.GetString("TEAL", resourceCulture);
            }
        }
        
        internal static string TEMPLATE {
            get {
                return ResourceManager.GetString("TEMPLATE", resourceCulture);
            }
        }
        
        internal static string TEMPLATE_FROM_BRIEFCASE {
            get {
                return ResourceManager.GetString("TEMPLATE_FROM_BRIEFCASE", resourceCulture);
            }
        }
        
        internal static string TEMPLATE_IN_REPOSITORY {
            get {
                return ResourceManager.GetString("TEMPLATE_IN_REPOSITORY", resourceCulture);
            }
        }
        
        internal static string TEMPLATE_LOAD_FAILED {
            get {
                return ResourceManager.GetString("TEMPLATE_LOAD_FAILED", resourceCulture);
            }
        }
        
        internal static string TEMPLATE_MATCHER_PAGE_TITLE {
            get {
                return ResourceManager.GetString("TEMPLATE_MATCHER_PAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string TEMPLATE_PROMPT {
            get {
                return ResourceManager.GetString("TEMPLATE_PROMPT", resourceCulture);
            }
        }
        
        internal static string TEMPLATES {
            get {
                return ResourceManager.GetString("TEMPLATES", resourceCulture);
            }
        }
        
        internal static string TERMS_LOWERCASE {
            get {
                return ResourceManager.GetString("TERMS_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string TEST {
            get {
                return ResourceManager.GetString("TEST", resourceCulture);
            }
        }
        
        internal static string TEST_CAPITAL {
            get {
                return ResourceManager.GetString("TEST_CAPITAL", resourceCulture);
            }
        }
        
        internal static string TEXT {
            get {
                return ResourceManager.GetString("TEXT", resourceCulture);
            }
        }
        
        internal static string TEXT_ANGLE {
            get {
                return ResourceManager.GetString("TEXT_ANGLE", resourceCulture);
            }
        }
        
        internal static string TEXT_ANGLE_PROMPT {
            get {
                return ResourceManager.GetString("TEXT_ANGLE_PROMPT", resourceCulture);
            }
        }
        
        internal static string TEXT_BOX {
            get {
                return ResourceManager.GetString("TEXT_BOX", resourceCulture);
            }
        }
        
        internal static string TEXT_BOX_PROPERTIES {
            get {
                return ResourceManager.GetString("TEXT_BOX_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string TEXT_COUNT_PROMPT {
            get {
                return ResourceManager.GetString("TEXT_COUNT_PROMPT", resourceCulture);
            }
        }
        
        internal static string TEXT_EXTRACT_IFILTER_NOT_INSTALLED_EXT {
            get {
                return ResourceManager.GetString("TEXT_EXTRACT_IFILTER_NOT_INSTALLED_EXT", resourceCulture);
            }
        }
        
        internal static string TEXT_EXTRACT_IFILTER_NOT_INSTALLED_NO_EXT {
            get {
                return ResourceManager.GetString("TEXT_EXTRACT_IFILTER_NOT_INSTALLED_NO_EXT", resourceCulture);
            }
        }
        
        internal static string TEXT_EXTRACT_IMPORTING_FORMATTER {
            get {
                return ResourceManager.GetString("TEXT_EXTRACT_IMPORTING_FORMATTER", resourceCulture);
            }
        }
        
        internal static string TEXT_EXTRACT_PROCESS_DOCUMENT_ERROR {
            get {
                return ResourceManager.GetString("TEXT_EXTRACT_PROCESS_DOCUMENT_ERROR", resourceCulture);
            }
        }
        
        internal static string TEXT_EXTRACT_START_FAILURE_ERROR {
            get {
                return ResourceManager.GetString("TEXT_EXTRACT_START_FAILURE_ERROR", resourceCulture);
            }
        }
        
        internal static string TEXT_EXTRACT_STATUS_FINISHED_FORMATTER {
            get {
                return ResourceManager.GetString("TEXT_EXTRACT_STATUS_FINISHED_FORMATTER", resourceCulture);
            }
        }
        
        internal static string TEXT_EXTRACT_STATUS_INPROG_FORMATTER {
            get {
                return ResourceManager.GetString("TEXT_EXTRACT_STATUS_INPROG_FORMATTER", resourceCulture);
            }
        }
        
        internal static string TEXT_EXTRACT_TITLE {
            get {
                return ResourceManager.GetString("TEXT_EXTRACT_TITLE", resourceCulture);
            }
        }
        
        internal static string TEXT_EXTRACT_UNKNOWN_ERROR {
            get {
                return ResourceManager.GetString("TEXT_EXTRACT_UNKNOWN_ERROR", resourceCulture);
            }
        }
        
        internal static string TEXT_FILE_DESCRIPTION {
            get {
                return ResourceManager.GetString("TEXT_FILE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string TEXT_FORMATTING {
            get {
                return ResourceManager.GetString("TEXT_FORMATTING", resourceCulture);
            }
        }
        
        internal static string TEXT_PATH {
            get {
                return ResourceManager.GetString("TEXT_PATH", resourceCulture);
            }
        }
        
        internal static string TEXT_SIZE {
            get {
                return ResourceManager.GetString("TEXT_SIZE", resourceCulture);
            }
        }
        
        internal static string TEXT_SIZE_PROMPT {
            get {
                return ResourceManager.GetString("TEXT_SIZE_PROMPT", resourceCulture);
            }
        }
        
        internal static string TEXT_STYLE_PROMPT {
            get {
                return ResourceManager.GetString("TEXT_STYLE_PROMPT", resourceCulture);
            }
        }
        
        internal static string TEXTBOX {
            get {
                return ResourceManager.GetString("TEXTBOX", resourceCulture);
            }
        }
        
        internal static string THE_ASSOCIATED_APPLICATION {
            get {
                return ResourceManager.GetString("THE_ASSOCIATED_APPLICATION", resourceCulture);
            }
        }
        
        internal static string THE_CODE_FIELD_MAY_NOT_BE_LEFT_BLANK {
            get {
                return ResourceManager.GetString("THE_CODE_FIELD_MAY_NOT_BE_LEFT_BLANK", resourceCulture);
            }
        }
        
        internal static string THE_FOLLOWING_DISPOSITION_AUTHORITY_PROMPT {
            get {
                return ResourceManager.GetString("THE_FOLLOWING_DISPOSITION_AUTHORITY_PROMPT", resourceCulture);
            }
        }
        
        internal static string THE_METADATA_DIALOG {
            get {
                return ResourceManager.GetString("THE_METADATA_DIALOG", resourceCulture);
            }
        }
        
        internal static string THE_METHOD_OR_OPERATION_IS_NOT_IMPLEMENTED {
            get {
                return ResourceManager.GetString("THE_METHOD_OR_OPERATION_IS_NOT_IMPLEMENTED", resourceCulture);
            }
        }
        
        internal static string THE_NAME_FIELD_MAY_NOT_BE_LEFT_BLANK {
            get {
                return ResourceManager.GetString("THE_NAME_FIELD_MAY_NOT_BE_LEFT_BLANK", resourceCulture);
            }
        }
        
        internal static string THE_PATH_DOES_NOT_APPEAR_TO_BE_VALID_ERROR {
            get {
                return ResourceManager.GetString("THE_PATH_DOES_NOT_APPEAR_TO_BE_VALID_ERROR", resourceCulture);
            }
        }
        
        internal static string THE_UPLOADED_FILE_IS_MISSING {
            get {
                return ResourceManager.GetString("THE_UPLOADED_FILE_IS_MISSING", resourceCulture);
            }
        }
        
        internal static string THEN_BY {
            get {
                return ResourceManager.GetString("THEN_BY", resourceCulture);
            }
        }
        
        internal static string THERE_ARE_NO_IMAGES_TO_EXPORT {
            get {
                return ResourceManager.GetString("THERE_ARE_NO_IMAGES_TO_EXPORT", resourceCulture);
            }
        }
        
        internal static string THERE_IS_NO_TEXT_OR_IMAGE_FOR_PAGE {
            get {
                return ResourceManager.GetString("THERE_IS_NO_TEXT_OR_IMAGE_FOR_PAGE", resourceCulture);
            }
        }
        
        internal static string THERE_IS_UNSPECIFIED_SORT_COLUMN {
            get {
                return ResourceManager.GetString("THERE_IS_UNSPECIFIED_SORT_COLUMN", resourceCulture);
            }
        }
        
        internal static string THESE_LOWERCASE {
            get {
                return ResourceManager.GetString("THESE_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string THICKNESS {
            get {
                return ResourceManager.GetString("THICKNESS", resourceCulture);
            }
        }
        
        internal static string THICKNESS_VALUE_INVALID {
            get {
                return ResourceManager.GetString("THICKNESS_VALUE_INVALID", resourceCulture);
            }
        }
        
        internal static string THIS_COMING_MONTH {
            get {
                return ResourceManager.GetString("THIS_COMING_MONTH", resourceCulture);
            }
        }
        
        internal static string THIS_COMING_WEEK {
            get {
                return ResourceManager.GetString("THIS_COMING_WEEK", resourceCulture);
            }
        }
        
        internal static string THIS_CONTROL_DOES_NOT_SUPPORT_SORTING {
            get {
                return ResourceManager.GetString("THIS_CONTROL_DOES_NOT_SUPPORT_SORTING", resourceCulture);
            }
        }
        
        internal static string THIS_COPY_IS_REGISTERED_TO_PROMPT {
            get {
                return ResourceManager.GetString("THIS_COPY_IS_REGISTERED_TO_PROMPT", resourceCulture);
            }
        }
        
        internal static string THIS_DOCUMENT_ALREADY_EXISTS_ERROR {
            get {
                return ResourceManager.GetString("THIS_DOCUMENT_ALREADY_EXISTS_ERROR", resourceCulture);
            }
        }
        
        internal static string THIS_DOCUMENT_CONTAINS_NO_PAGES {
            get {
                return ResourceManager.GetString("THIS_DOCUMENT_CONTAINS_NO_PAGES", resourceCulture);
            }
        }
        
        internal static string THIS_FOLDER_CONTAINS_NO_ENTRIES {
            get {
                return ResourceManager.GetString("THIS_FOLDER_CONTAINS_NO_ENTRIES", resourceCulture);
            }
        }
        
        internal static string THIS_IMAGE_WILL_HAVE_NO_HEIGHT {
            get {
                return ResourceManager.GetString("THIS_IMAGE_WILL_HAVE_NO_HEIGHT", resourceCulture);
            }
        }
        
        internal static string THIS_IMAGE_WILL_HAVE_NO_WIDTH {
            get {
                return ResourceManager.GetString("THIS_IMAGE_WILL_HAVE_NO_WIDTH", resourceCulture);
            }
        }
        
        internal static string THIS_IS_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("THIS_IS_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string THIS_MONTH {
            get {
                return ResourceManager.GetString("THIS_MONTH", resourceCulture);
            }
        }
        
        internal static string THIS_PAGE_CONTAINS_NO_IMAGE {
            get {
                return ResourceManager.GetString("THIS_PAGE_CONTAINS_NO_IMAGE", resourceCulture);
            }
        }
        
        internal static string THIS_PAST_MONTH {
            get {
                return ResourceManager.GetString("THIS_PAST_MONTH", resourceCulture);
            }
        }
        
        internal static string THIS_PAST_WEEK {
            get {
                return ResourceManager.GetString("THIS_PAST_WEEK", resourceCulture);
            }
        }
        
        internal static string THIS_WEEK {
            get {
                return ResourceManager.GetString("THIS_WEEK", resourceCulture);
            }
        }
        
        internal static string THREE_WEEKS_AGO {
            get {
                return ResourceManager.GetString("THREE_WEEKS_AGO", resourceCulture);
            }
        }
        
        internal static string THROUGH_LOWERCASE {
            get {
                return ResourceManager.GetString("THROUGH_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string THUMBNAIL_TYPE {
            get {
                return ResourceManager.GetString("THUMBNAIL_TYPE", resourceCulture);
            }
        }
        
        internal static string THUMBNAILS {
            get {
                return ResourceManager.GetString("THUMBNAILS", resourceCulture);
            }
        }
        
        internal static string THUMBNAILS_COULD_NOT_BE_LOADED {
            get {
                return ResourceManager.GetString("THUMBNAILS_COULD_NOT_BE_LOADED", resourceCulture);
            }
        }
        
        internal static string THUMBNAILS_PER_PAGE {
            get {
                return ResourceManager.GetString("THUMBNAILS_PER_PAGE", resourceCulture);
            }
        }
        
        internal static string THUMBPRINT_PROMPT {
            get {
                return ResourceManager.GetString("THUMBPRINT_PROMPT", resourceCulture);
            }
        }
        
        internal static string THURSDAY {
            get {
                return ResourceManager.GetString("THURSDAY", resourceCulture);
            }
        }
        
        internal static string TIFF_IMAGE_FILE_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("TIFF_IMAGE_FILE_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string TILE_DATA_SESSION_ERROR_FORMATTER {
            get {
                return ResourceManager.GetString("TILE_DATA_SESSION_ERROR_FORMATTER", resourceCulture);
            }
        }
        
        internal static string TILE_DATA_SESSION_ERROR_FORMATTER_THREE {
            get {
                return ResourceManager.GetString("TILE_DATA_SESSION_ERROR_FORMATTER_THREE", resourceCulture);
            }
        }
        
        internal static string TILE_DATA_SESSION_ERROR_FORMATTER_TWO {
            get {
                return ResourceManager.GetString("TILE_DATA_SESSION_ERROR_FORMATTER_TWO", resourceCulture);
            }
        }
        
        internal static string TIME {
            get {
                return ResourceManager.GetString("TIME", resourceCulture);
            }
        }
        
        internal static string TIME_EVENT {
            get {
                return ResourceManager.GetString("TIME_EVENT", resourceCulture);
            }
        }
        
        internal static string TIME_FIELD_VALIDATOR_INVALID_MESSAGE {
            get {
                return ResourceManager.GetString("TIME_FIELD_VALIDATOR_INVALID_MESSAGE", resourceCulture);
            }
        }
        
        internal static string TIME_FORMATTER {
            get {
                return ResourceManager.GetString("TIME_FORMATTER", resourceCulture);
            }
        }
        
        internal static string TIME_LIMIT_TWO_HOURS_EXPIRED_MESSAGE {
            get {
                return ResourceManager.GetString("TIME_LIMIT_TWO_HOURS_EXPIRED_MESSAGE", resourceCulture);
            }
        }
        
        internal static string TIME_RECEIVED {
            get {
                return ResourceManager.GetString("TIME_RECEIVED", resourceCulture);
            }
        }
        
        internal static string TIME_SELECT_OPTION {
            get {
                return ResourceManager.GetString("TIME_SELECT_OPTION", resourceCulture);
            }
        }
        
        internal static string TIME_SENT {
            get {
                return ResourceManager.GetString("TIME_SENT", resourceCulture);
            }
        }
        
        internal static string TIME_ZONE {
            get {
                return ResourceManager.GetString("TIME_ZONE", resourceCulture);
            }
        }
        
        internal static string TIMEOUT_CONDITION_DETECTED_AUTO_LOGIN_SUCCESSFUL {
            get {
                return ResourceManager.GetString("TIMEOUT_CONDITION_DETECTED_AUTO_LOGIN_SUCCESSFUL", resourceCulture);
            }
        }
        
        internal static string TITLE_CONFIRM_DELETE {
            get {
                return ResourceManager.GetString("TITLE_CONFIRM_DELETE", resourceCulture);
            }
        }
        
        internal static string TITLE_CONFIRM_DELETE_DOCUMENT {
            get {
                return ResourceManager.GetString("TITLE_CONFIRM_DELETE_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string TITLE_CONFIRM_DELETE_ENTRIES {
            get {
                return ResourceManager.GetString("TITLE_CONFIRM_DELETE_ENTRIES", resourceCulture);
            }
        }
        
        internal static string TITLE_CONFIRM_DELETE_VERSION {
            get {
                return ResourceManager.GetString("TITLE_CONFIRM_DELETE_VERSION", resourceCulture);
            }
        }
        
        internal static string TITLE_CONFIRM_EFILE_DELETE {
            get {
                return ResourceManager.GetString("TITLE_CONFIRM_EFILE_DELETE", resourceCulture);
            }
        }
        
        internal static string TITLE_DELETE_ANNOTATION_CONFIRM {
            get {
                return ResourceManager.GetString("TITLE_DELETE_ANNOTATION_CONFIRM", resourceCulture);
            }
        }
        
        internal static string TITLE_IMAGE_LOC_NOT_FOUND {
            get {
                return ResourceManager.GetString("TITLE_IMAGE_LOC_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string TITLE_REVERT_ABANDON_FIELDS {
            get {
                return ResourceManager.GetString("TITLE_REVERT_ABANDON_FIELDS", resourceCulture);
            }
        }
        
        internal static string TITLE_SAVE_CHANGES {
            get {
                return ResourceManager.GetString("TITLE_SAVE_CHANGES", resourceCulture);
            }
        }
        
        internal static string TO_LOWERCASE {
            get {
                return ResourceManager.GetString("TO_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string TO_PROMPT {
            get {
                return ResourceManager.GetString("TO_PROMPT", resourceCulture);
            }
        }
        
        internal static string TODAY {
            get {
                return ResourceManager.GetString("TODAY", resourceCulture);
            }
        }
        
        internal static string TOGGLE_EDIT_TEXT {
            get {
                return ResourceManager.GetString("TOGGLE_EDIT_TEXT", resourceCulture);
            }
        }
        
        internal static string TOGGLE_LISTING_MODE {
            get {
                return ResourceManager.GetString("TOGGLE_LISTING_MODE", resourceCulture);
            }
        }
        
        internal static string TOKEN_COUNT_FRIENDLYNAME {
            get {
                return ResourceManager.GetString("TOKEN_COUNT_FRIENDLYNAME", resourceCulture);
            }
        }
        
        internal static string TOKEN_COUNT_TOKENTEXT {
            get {
                return ResourceManager.GetString("TOKEN_COUNT_TOKENTEXT", resourceCulture);
            }
        }
        
        internal static string TOKEN_DATE_FRIENDLYNAME {
            get {
                return ResourceManager.GetString("TOKEN_DATE_FRIENDLYNAME", resourceCulture);
            }
        }
        
        internal static string TOKEN_DATE_TOKENTEXT {
            get {
                return ResourceManager.GetString("TOKEN_DATE_TOKENTEXT", resourceCulture);
            }
        }
        
        internal static string TOKEN_DATETIME_FRIENDLYNAME {
            get {
                return ResourceManager.GetString("TOKEN_DATETIME_FRIENDLYNAME", resourceCulture);
            }
        }
        
        internal static string TOKEN_DATETIME_TOKENTEXT {
            get {
                return ResourceManager.GetString("TOKEN_DATETIME_TOKENTEXT", resourceCulture);
            }
        }
        
        internal static string TOKEN_GCOUNT_FRIENDLYNAME {
            get {
                return ResourceManager.GetString("TOKEN_GCOUNT_FRIENDLYNAME", resourceCulture);
            }
        }
        
        internal static string TOKEN_GCOUNT_TOKENTEXT {
            get {
                return ResourceManager.GetString("TOKEN_GCOUNT_TOKENTEXT", resourceCulture);
            }
        }
        
        internal static string TOKEN_ID_FRIENDLYNAME {
            get {
                return ResourceManager.GetString("TOKEN_ID_FRIENDLYNAME", resourceCulture);
            }
        }
        
        internal static string TOKEN_ID_TOKENTEXT {
            get {
                return ResourceManager.GetString("TOKEN_ID_TOKENTEXT", resourceCulture);
            }
        }
        
        internal static string TOKEN_NAME_FRIENDLYNAME {
            get {
                return ResourceManager.GetString("TOKEN_NAME_FRIENDLYNAME", resourceCulture);
            }
        }
        
        internal static string TOKEN_NAME_TOKENTEXT {
            get {
                return ResourceManager.GetString("TOKEN_NAME_TOKENTEXT", resourceCulture);
            }
        }
        
        internal static string TOKEN_PARENT_FRIENDLYNAME {
            get {
                return ResourceManager.GetString("TOKEN_PARENT_FRIENDLYNAME", resourceCulture);
            }
        }
        
        internal static string TOKEN_PARENT_TOKENTEXT {
            get {
                return ResourceManager.GetString("TOKEN_PARENT_TOKENTEXT", resourceCulture);
            }
        }
        
        internal static string TOKEN_PARENTID_FRIENDLYNAME {
            get {
                return ResourceManager.GetString("TOKEN_PARENTID_FRIENDLYNAME", resourceCulture);
            }
        }
        
        internal static string TOKEN_PARENTID_TOKENTEXT {
            get {
                return ResourceManager.GetString("TOKEN_PARENTID_TOKENTEXT", resourceCulture);
            }
        }
        
        internal static string TOKEN_PARENTNAME_FRIENDLYNAME {
            get {
                return ResourceManager.GetString("TOKEN_PARENTNAME_FRIENDLYNAME", resourceCulture);
            }
        }
        
        internal static string TOKEN_PARENTNAME_TOKENTEXT {
            get {
                return ResourceManager.GetString("TOKEN_PARENTNAME_TOKENTEXT", resourceCulture);
            }
        }
        
        internal static string TOKEN_PROMPT_X {
            get {
                return ResourceManager.GetString("TOKEN_PROMPT_X", resourceCulture);
            }
        }
        
        internal static string TOKEN_PROMPT_X_LENGTH_PROMPT_Y_FORMATTER {
            get {
                return ResourceManager.GetString("TOKEN_PROMPT_X_LENGTH_PROMPT_Y_FORMATTER", resourceCulture);
            }
        }
        
        internal static string TOKEN_TIME_FRIENDLYNAME {
            get {
                return ResourceManager.GetString("TOKEN_TIME_FRIENDLYNAME", resourceCulture);
            }
        }
        
        internal static string TOKEN_TIME_TOKENTEXT {
            get {
                return ResourceManager.GetString("TOKEN_TIME_TOKENTEXT", resourceCulture);
            }
        }
        
        internal static string TOKEN_USERNAME_FRIENDLYNAME {
            get {
                return ResourceManager.GetString("TOKEN_USERNAME_FRIENDLYNAME", resourceCulture);
            }
        }
        
        internal static string TOKEN_USERNAME_TOKENTEXT {
            get {
                return ResourceManager.GetString("TOKEN_USERNAME_TOKENTEXT", resourceCulture);
            }
        }
        
        internal static string TOOLBAR {
            get {
                return ResourceManager.GetString("TOOLBAR", resourceCulture);
            }
        }
        
        internal static string TOOLS {
            get {
                return ResourceManager.GetString("TOOLS", resourceCulture);
            }
        }
        
        internal static string TOP {
            get {
                return ResourceManager.GetString("TOP", resourceCulture);
            }
        }
        
        internal static string TOTAL {
            get {
                return ResourceManager.GetString("TOTAL", resourceCulture);
            }
        }
        
        internal static string TRACE_FILE_PATH_HEADER {
            get {
                return ResourceManager.GetString("TRACE_FILE_PATH_HEADER", resourceCulture);
            }
        }
        
        internal static string TRACE_FOLDER_PATH_HEADER {
            get {
                return ResourceManager.GetString("TRACE_FOLDER_PATH_HEADER", resourceCulture);
            }
        }
        
        internal static string TRACE_LOG_LEVEL {
            get {
                return ResourceManager.GetString("TRACE_LOG_LEVEL", resourceCulture);
            }
        }
        
        internal static string TRANSFER {
            get {
                return ResourceManager.GetString("TRANSFER", resourceCulture);
            }
        }
        
        internal static string TRANSFER_ACCESSION_TO_NARA {
            get {
                return ResourceManager.GetString("TRANSFER_ACCESSION_TO_NARA", resourceCulture);
            }
        }
        
        internal static string TRANSFER_CONTAINS_PDFS_WARNING {
            get {
                return ResourceManager.GetString("TRANSFER_CONTAINS_PDFS_WARNING", resourceCulture);
            }
        }
        
        internal static string TRANSFER_CTRL_MSG {
            get {
                return ResourceManager.GetString("TRANSFER_CTRL_MSG", resourceCulture);
            }
        }
        
        internal static string TRANSFER_ELIGIBILITY_DATE {
            get {
                return ResourceManager.GetString("TRANSFER_ELIGIBILITY_DATE", resourceCulture);
            }
        }
        
        internal static string TRANSFER_INSTRUCTION {
            get {
                return ResourceManager.GetString("TRANSFER_INSTRUCTION", resourceCulture);
            }
        }
        
        internal static string TRANSFER_LOCATION {
            get {
                return ResourceManager.GetString("TRANSFER_LOCATION", resourceCulture);
            }
        }
        
        internal static string TRANSFER_MAY_CONTAIN_PDFS_WARNING {
            get {
                return ResourceManager.GetString("TRANSFER_MAY_CONTAIN_PDFS_WARNING", resourceCulture);
            }
        }
        
        internal static string TRANSFERRED {
            get {
                return ResourceManager.GetString("TRANSFERRED", resourceCulture);
            }
        }
        
        internal static string TRUSTEE {
            get {
                return ResourceManager.GetString("TRUSTEE", resourceCulture);
            }
        }
        
        internal static string TRUSTEE_AND_SCOPE_WERE_NOT_FOUND_IN_THE_LIST_ERROR {
            get {
                return ResourceManager.GetString("TRUSTEE_AND_SCOPE_WERE_NOT_FOUND_IN_THE_LIST_ERROR", resourceCulture);
            }
        }
        
        internal static string TRUSTEE_COULD_NOT_BE_FOUND {
            get {
                return ResourceManager.GetString("TRUSTEE_COULD_NOT_BE_FOUND", resourceCulture);
            }
        }
        
        internal static string TRUSTEE_COULD_NOT_BE_VALIDATED {
            get {
                return ResourceManager.GetString("TRUSTEE_COULD_NOT_BE_VALIDATED", resourceCulture);
            }
        }
        
        internal static string TRUSTEE_LIST_HEADER {
            get {
                return ResourceManager.GetString("TRUSTEE_LIST_HEADER", resourceCulture);
            }
        }
        
        internal static string TRUSTEE_PICKER_TITLE {
            get {
                return ResourceManager.GetString("TRUSTEE_PICKER_TITLE", resourceCulture);
            }
        }
        
        internal static string TRUSTEE_PICKER_TRUSTEE_PROMPT {
            get {
                return ResourceManager.GetString("TRUSTEE_PICKER_TRUSTEE_PROMPT", resourceCulture);
            }
        }
        
        internal static string TRUSTEE_PROMPT_X_COUNT_PROMPT_Y_FORMATTER {
            get {
                return ResourceManager.GetString("TRUSTEE_PROMPT_X_COUNT_PROMPT_Y_FORMATTER", resourceCulture);
            }
        }
        
        internal static string TRUSTEE_SCOPE_ALREADY_EXIST_ERROR_FORMATTER {
            get {
                return ResourceManager.GetString("TRUSTEE_SCOPE_ALREADY_EXIST_ERROR_FORMATTER", resourceCulture);
            }
        }
        
        internal static string TRUSTEE_SCOPE_PICKER_SEARCH_PROMPT {
            get {
                return ResourceManager.GetString("TRUSTEE_SCOPE_PICKER_SEARCH_PROMPT", resourceCulture);
            }
        }
        
        internal static string TRUSTEE_SCOPE_PICKER_TITLE {
            get {
                return ResourceManager.GetString("TRUSTEE_SCOPE_PICKER_TITLE", resourceCulture);
            }
        }
        
        internal static string TRYING_AUTODISCOVER {
            get {
                return ResourceManager.GetString("TRYING_AUTODISCOVER", resourceCulture);
            }
        }
        
        internal static string TUESDAY {
            get {
                return ResourceManager.GetString("TUESDAY", resourceCulture);
            }
        }
        
        internal static string TWO_WEEKS_AGO {
            get {
                return ResourceManager.GetString("TWO_WEEKS_AGO", resourceCulture);
            }
        }
    }
}
