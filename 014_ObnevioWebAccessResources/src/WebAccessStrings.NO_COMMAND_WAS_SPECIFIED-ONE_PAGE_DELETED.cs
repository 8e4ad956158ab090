namespace Obnevio.WebAccess.Resources {
    internal partial class WebAccessStrings {
        
        internal static string NO_COMMAND_WAS_SPECIFIED {
            get {
                return ResourceManager.GetString("NO_COMMAND_WAS_SPECIFIED", resourceCulture);
            }
        }
        
        internal static string NO_CONTEXT_HITS_AVAILABLE {
            get {
                return ResourceManager.GetString("NO_CONTEXT_HITS_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string NO_CONTROL_LOADED_FORMATTER {
            get {
                return ResourceManager.GetString("NO_CONTROL_LOADED_FORMATTER", resourceCulture);
            }
        }
        
        internal static string NO_CUTOFF_INSTRUCTION_AVAILABLE {
            get {
                return ResourceManager.GetString("NO_CUTOFF_INSTRUCTION_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string NO_DISPOSITION_AUTHORITY_ASSIGNED {
            get {
                return ResourceManager.GetString("NO_DISPOSITION_AUTHORITY_ASSIGNED", resourceCulture);
            }
        }
        
        internal static string NO_DOC_ANNOTATIONS {
            get {
                return ResourceManager.GetString("NO_DOC_ANNOTATIONS", resourceCulture);
            }
        }
        
        internal static string NO_DOCUMENT_ADDED_WARNING {
            get {
                return ResourceManager.GetString("NO_DOCUMENT_ADDED_WARNING", resourceCulture);
            }
        }
        
        internal static string NO_DOCUMENTS_WITH_JOB {
            get {
                return ResourceManager.GetString("NO_DOCUMENTS_WITH_JOB", resourceCulture);
            }
        }
        
        internal static string NO_ED_SELECTED_ERROR {
            get {
                return ResourceManager.GetString("NO_ED_SELECTED_ERROR", resourceCulture);
            }
        }
        
        internal static string NO_ELECT_FILE {
            get {
                return ResourceManager.GetString("NO_ELECT_FILE", resourceCulture);
            }
        }
        
        internal static string NO_ELECTRONIC_FILE {
            get {
                return ResourceManager.GetString("NO_ELECTRONIC_FILE", resourceCulture);
            }
        }
        
        internal static string NO_ENTRIES_WERE_FOUND_MATCHING_THE_CRITERIA {
            get {
                return ResourceManager.GetString("NO_ENTRIES_WERE_FOUND_MATCHING_THE_CRITERIA", resourceCulture);
            }
        }
        
        internal static string NO_ENTRY_BP {
            get {
                return ResourceManager.GetString("NO_ENTRY_BP", resourceCulture);
            }
        }
        
        internal static string NO_ENTRY_SELECTED {
            get {
                return ResourceManager.GetString("NO_ENTRY_SELECTED", resourceCulture);
            }
        }
        
        internal static string NO_EVENT_DATES_ARE_SET {
            get {
                return ResourceManager.GetString("NO_EVENT_DATES_ARE_SET", resourceCulture);
            }
        }
        
        internal static string NO_EVENT_TYPE_AVAILABLE {
            get {
                return ResourceManager.GetString("NO_EVENT_TYPE_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string NO_EXPORT_RIGHTS_EXCEPTION {
            get {
                return ResourceManager.GetString("NO_EXPORT_RIGHTS_EXCEPTION", resourceCulture);
            }
        }
        
        internal static string NO_FILE_UPLOAD_ERROR {
            get {
                return ResourceManager.GetString("NO_FILE_UPLOAD_ERROR", resourceCulture);
            }
        }
        
        internal static string NO_FILTER {
            get {
                return ResourceManager.GetString("NO_FILTER", resourceCulture);
            }
        }
        
        internal static string NO_FOLDER_SELECTED {
            get {
                return ResourceManager.GetString("NO_FOLDER_SELECTED", resourceCulture);
            }
        }
        
        internal static string NO_IMAGE {
            get {
                return ResourceManager.GetString("NO_IMAGE", resourceCulture);
            }
        }
        
        internal static string NO_IMAGE_LOCATION_FOR_TEXT {
            get {
                return ResourceManager.GetString("NO_IMAGE_LOCATION_FOR_TEXT", resourceCulture);
            }
        }
        
        internal static string NO_IMAGE_LOCATION_FOR_TEXT_LINE_1 {
            get {
                return ResourceManager.GetString("NO_IMAGE_LOCATION_FOR_TEXT_LINE_1", resourceCulture);
            }
        }
        
        internal static string NO_IMAGE_LOCATION_FOR_TEXT_LINE_2 {
            get {
                return ResourceManager.GetString("NO_IMAGE_LOCATION_FOR_TEXT_LINE_2", resourceCulture);
            }
        }
        
        internal static string NO_IMAGES_TO_EXPORT {
            get {
                return ResourceManager.GetString("NO_IMAGES_TO_EXPORT", resourceCulture);
            }
        }
        
        internal static string NO_IMAGES_TO_EXPORT_EXCEPTION {
            get {
                return ResourceManager.GetString("NO_IMAGES_TO_EXPORT_EXCEPTION", resourceCulture);
            }
        }
        
        internal static string NO_ITEMS_TO_REDO {
            get {
                return ResourceManager.GetString("NO_ITEMS_TO_REDO", resourceCulture);
            }
        }
        
        internal static string NO_ITEMS_TO_UNDO {
            get {
                return ResourceManager.GetString("NO_ITEMS_TO_UNDO", resourceCulture);
            }
        }
        
        internal static string NO_ITEMS_WERE_SELECTED_ERROR {
            get {
                return ResourceManager.GetString("NO_ITEMS_WERE_SELECTED_ERROR", resourceCulture);
            }
        }
        
        internal static string NO_JOURNAL_AVAILABLE {
            get {
                return ResourceManager.GetString("NO_JOURNAL_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string NO_JOURNAL_FOR_MULTIPLE_ENTRIES {
            get {
                return ResourceManager.GetString("NO_JOURNAL_FOR_MULTIPLE_ENTRIES", resourceCulture);
            }
        }
        
        internal static string NO_LINKS {
            get {
                return ResourceManager.GetString("NO_LINKS", resourceCulture);
            }
        }
        
        internal static string NO_LOCATIONS_AVAILABLE {
            get {
                return ResourceManager.GetString("NO_LOCATIONS_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string NO_LOCATIONS_FOR_RANGE_MSG {
            get {
                return ResourceManager.GetString("NO_LOCATIONS_FOR_RANGE_MSG", resourceCulture);
            }
        }
        
        internal static string NO_LOCATIONS_FOR_RANGE_TITLE {
            get {
                return ResourceManager.GetString("NO_LOCATIONS_FOR_RANGE_TITLE", resourceCulture);
            }
        }
        
        internal static string NO_LOCATIONS_FOR_RANGE_WARNING {
            get {
                return ResourceManager.GetString("NO_LOCATIONS_FOR_RANGE_WARNING", resourceCulture);
            }
        }
        
        internal static string NO_MATCHES_FOUND_FOR_FORMATTER {
            get {
                return ResourceManager.GetString("NO_MATCHES_FOUND_FOR_FORMATTER", resourceCulture);
            }
        }
        
        internal static string NO_PAGE_ANNOTATIONS {
            get {
                return ResourceManager.GetString("NO_PAGE_ANNOTATIONS", resourceCulture);
            }
        }
        
        internal static string NO_PAGE_SELECTED_MOVE_ERROR {
            get {
                return ResourceManager.GetString("NO_PAGE_SELECTED_MOVE_ERROR", resourceCulture);
            }
        }
        
        internal static string NO_PAGES {
            get {
                return ResourceManager.GetString("NO_PAGES", resourceCulture);
            }
        }
        
        internal static string NO_PAGES_SELECTED {
            get {
                return ResourceManager.GetString("NO_PAGES_SELECTED", resourceCulture);
            }
        }
        
        internal static string NO_PATH_ERROR {
            get {
                return ResourceManager.GetString("NO_PATH_ERROR", resourceCulture);
            }
        }
        
        internal static string NO_PERMISSION_TO_CREATE_SPECIFIED_PARENT_FOLDER_STRUCTURE {
            get {
                return ResourceManager.GetString("NO_PERMISSION_TO_CREATE_SPECIFIED_PARENT_FOLDER_STRUCTURE", resourceCulture);
            }
        }
        
        internal static string NO_PRINT_RIGHTS_EXCEPTION {
            get {
                return ResourceManager.GetString("NO_PRINT_RIGHTS_EXCEPTION", resourceCulture);
            }
        }
        
        internal static string NO_PROJECTED_DATE_SELECTED {
            get {
                return ResourceManager.GetString("NO_PROJECTED_DATE_SELECTED", resourceCulture);
            }
        }
        
        internal static string NO_RETENTION_SCHEDULES_AVAILABLE {
            get {
                return ResourceManager.GetString("NO_RETENTION_SCHEDULES_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string NO_REVIEW_CYCLE_AVAILABLE {
            get {
                return ResourceManager.GetString("NO_REVIEW_CYCLE_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string NO_RIGHTS_CHANGE_ERROR_ERROR {
            get {
                return ResourceManager.GetString("NO_RIGHTS_CHANGE_ERROR_ERROR", resourceCulture);
            }
        }
        
        internal static string NO_SAVED_SEARCHES {
            get {
                return ResourceManager.GetString("NO_SAVED_SEARCHES", resourceCulture);
            }
        }
        
        internal static string NO_SEARCH_RESULTS_FOUND {
            get {
                return ResourceManager.GetString("NO_SEARCH_RESULTS_FOUND", resourceCulture);
            }
        }
        
        internal static string NO_SIGNATURE_SUBJECT_SELECTED_ERROR {
            get {
                return ResourceManager.GetString("NO_SIGNATURE_SUBJECT_SELECTED_ERROR", resourceCulture);
            }
        }
        
        internal static string NO_STAMP_NAME_ERROR {
            get {
                return ResourceManager.GetString("NO_STAMP_NAME_ERROR", resourceCulture);
            }
        }
        
        internal static string NO_STAMP_SELECTED_ERROR {
            get {
                return ResourceManager.GetString("NO_STAMP_SELECTED_ERROR", resourceCulture);
            }
        }
        
        internal static string NO_STARTABLE_BUSINESS_PROCESS {
            get {
                return ResourceManager.GetString("NO_STARTABLE_BUSINESS_PROCESS", resourceCulture);
            }
        }
        
        internal static string NO_TAGS {
            get {
                return ResourceManager.GetString("NO_TAGS", resourceCulture);
            }
        }
        
        internal static string NO_TEMPLATE_ASSIGNED {
            get {
                return ResourceManager.GetString("NO_TEMPLATE_ASSIGNED", resourceCulture);
            }
        }
        
        internal static string NO_TEXT_CHANGES_TO_DISCARD {
            get {
                return ResourceManager.GetString("NO_TEXT_CHANGES_TO_DISCARD", resourceCulture);
            }
        }
        
        internal static string NO_TEXT_DATA_AVAILABLE_FOR_EXPORT {
            get {
                return ResourceManager.GetString("NO_TEXT_DATA_AVAILABLE_FOR_EXPORT", resourceCulture);
            }
        }
        
        internal static string NO_TRUSTEE_SELECTED_ERROR {
            get {
                return ResourceManager.GetString("NO_TRUSTEE_SELECTED_ERROR", resourceCulture);
            }
        }
        
        internal static string NO_USERNAME_ENTERED {
            get {
                return ResourceManager.GetString("NO_USERNAME_ENTERED", resourceCulture);
            }
        }
        
        internal static string NO_VALID_IMAGE_UPLOAD_ERROR {
            get {
                return ResourceManager.GetString("NO_VALID_IMAGE_UPLOAD_ERROR", resourceCulture);
            }
        }
        
        internal static string NO_VALID_SEARCH_CRITERIA_SPECIFIED {
            get {
                return ResourceManager.GetString("NO_VALID_SEARCH_CRITERIA_SPECIFIED", resourceCulture);
            }
        }
        
        internal static string NO_VOLUME_ASSIGNED_LISTITEM {
            get {
                return ResourceManager.GetString("NO_VOLUME_ASSIGNED_LISTITEM", resourceCulture);
            }
        }
        
        internal static string NO_WATERMARK_SELECTED {
            get {
                return ResourceManager.GetString("NO_WATERMARK_SELECTED", resourceCulture);
            }
        }
        
        internal static string NON_NUMERICAL_PORT_NUMBER {
            get {
                return ResourceManager.GetString("NON_NUMERICAL_PORT_NUMBER", resourceCulture);
            }
        }
        
        internal static string NON_VERSIONED {
            get {
                return ResourceManager.GetString("NON_VERSIONED", resourceCulture);
            }
        }
        
        internal static string NONE {
            get {
                return ResourceManager.GetString("NONE", resourceCulture);
            }
        }
        
        internal static string NONE_ASSIGNED {
            get {
                return ResourceManager.GetString("NONE_ASSIGNED", resourceCulture);
            }
        }
        
        internal static string NONE_PARENTHESES {
            get {
                return ResourceManager.GetString("NONE_PARENTHESES", resourceCulture);
            }
        }
        
        internal static string NORMAL {
            get {
                return ResourceManager.GetString("NORMAL", resourceCulture);
            }
        }
        
        internal static string NOT_A_DOCUMENT {
            get {
                return ResourceManager.GetString("NOT_A_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string NOT_A_FOLDER {
            get {
                return ResourceManager.GetString("NOT_A_FOLDER", resourceCulture);
            }
        }
        
        internal static string NOT_A_OBNEVIO_DOCUMENT {
            get {
                return ResourceManager.GetString("NOT_A_OBNEVIO_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string NOT_APPLICABLE {
            get {
                return ResourceManager.GetString("NOT_APPLICABLE", resourceCulture);
            }
        }
        
        internal static string NOT_CONNECTED {
            get {
                return ResourceManager.GetString("NOT_CONNECTED", resourceCulture);
            }
        }
        
        internal static string NOT_IMAGE_FILE_ERROR {
            get {
                return ResourceManager.GetString("NOT_IMAGE_FILE_ERROR", resourceCulture);
            }
        }
        
        internal static string NOT_IN {
            get {
                return ResourceManager.GetString("NOT_IN", resourceCulture);
            }
        }
        
        internal static string NOT_IN_LINK_GROUP {
            get {
                return ResourceManager.GetString("NOT_IN_LINK_GROUP", resourceCulture);
            }
        }
        
        internal static string NOT_IN_LINKED_GROUP {
            get {
                return ResourceManager.GetString("NOT_IN_LINKED_GROUP", resourceCulture);
            }
        }
        
        internal static string NOT_INHERITED {
            get {
                return ResourceManager.GetString("NOT_INHERITED", resourceCulture);
            }
        }
        
        internal static string NOT_INHERITED_DESC {
            get {
                return ResourceManager.GetString("NOT_INHERITED_DESC", resourceCulture);
            }
        }
        
        internal static string NOT_LOWERCASE {
            get {
                return ResourceManager.GetString("NOT_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string NOT_MODIFIED {
            get {
                return ResourceManager.GetString("NOT_MODIFIED", resourceCulture);
            }
        }
        
        internal static string NOT_NOW {
            get {
                return ResourceManager.GetString("NOT_NOW", resourceCulture);
            }
        }
        
        internal static string NOT_SAVED {
            get {
                return ResourceManager.GetString("NOT_SAVED", resourceCulture);
            }
        }
        
        internal static string NOT_SELECT_TEMPLATE {
            get {
                return ResourceManager.GetString("NOT_SELECT_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string NOT_VALID {
            get {
                return ResourceManager.GetString("NOT_VALID", resourceCulture);
            }
        }
        
        internal static string NOT_VALID_DP_SCHEDULER_ERROR_MSG {
            get {
                return ResourceManager.GetString("NOT_VALID_DP_SCHEDULER_ERROR_MSG", resourceCulture);
            }
        }
        
        internal static string NOT_VALID_STAMP_IMAGE_ERROR {
            get {
                return ResourceManager.GetString("NOT_VALID_STAMP_IMAGE_ERROR", resourceCulture);
            }
        }
        
        internal static string NOT_VERIFIED {
            get {
                return ResourceManager.GetString("NOT_VERIFIED", resourceCulture);
            }
        }
        
        internal static string NOTE_PROMPT {
            get {
                return ResourceManager.GetString("NOTE_PROMPT", resourceCulture);
            }
        }
        
        internal static string NULL_SESSION_OBJECT_AND_NO_HTTP_CONTEXT_SESSION_ERROR {
            get {
                return ResourceManager.GetString("NULL_SESSION_OBJECT_AND_NO_HTTP_CONTEXT_SESSION_ERROR", resourceCulture);
            }
        }
        
        internal static string NUM_TO_BOOKMARK {
            get {
                return ResourceManager.GetString("NUM_TO_BOOKMARK", resourceCulture);
            }
        }
        
        internal static string NUM_TO_BOOKMARK_DETAIL {
            get {
                return ResourceManager.GetString("NUM_TO_BOOKMARK_DETAIL", resourceCulture);
            }
        }
        
        internal static string NUMBER {
            get {
                return ResourceManager.GetString("NUMBER", resourceCulture);
            }
        }
        
        internal static string NUMBER_FIELD_VALIDATOR_INVALID_MESSAGE {
            get {
                return ResourceManager.GetString("NUMBER_FIELD_VALIDATOR_INVALID_MESSAGE", resourceCulture);
            }
        }
        
        internal static string NUMBER_OF_LETTERS_PROMPT {
            get {
                return ResourceManager.GetString("NUMBER_OF_LETTERS_PROMPT", resourceCulture);
            }
        }
        
        internal static string NUMBER_OF_PAGES_PROMPT {
            get {
                return ResourceManager.GetString("NUMBER_OF_PAGES_PROMPT", resourceCulture);
            }
        }
        
        internal static string OBJECT_IS_NOT_A_TRUSTEELISTITEM {
            get {
                return ResourceManager.GetString("OBJECT_IS_NOT_A_TRUSTEELISTITEM", resourceCulture);
            }
        }
        
        internal static string OBJECT_WITH_THAT_NAME_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("OBJECT_WITH_THAT_NAME_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        internal static string OBJECT_X_ALREADY_EXIST_IN_FOLDER_FORMATTER {
            get {
                return ResourceManager.GetString("OBJECT_X_ALREADY_EXIST_IN_FOLDER_FORMATTER", resourceCulture);
            }
        }
        
        internal static string OBJECT_X_CANNOT_BE_NULL_STRING_FORMATTER {
            get {
                return ResourceManager.GetString("OBJECT_X_CANNOT_BE_NULL_STRING_FORMATTER", resourceCulture);
            }
        }
        
        internal static string OBJECT_X_HAS_INVALID_CHARS_FORMATTER {
            get {
                return ResourceManager.GetString("OBJECT_X_HAS_INVALID_CHARS_FORMATTER", resourceCulture);
            }
        }
        
        internal static string OCR_ALL {
            get {
                return ResourceManager.GetString("OCR_ALL", resourceCulture);
            }
        }
        
        internal static string OCR_CONFIRM_FAIL_LINE_1 {
            get {
                return ResourceManager.GetString("OCR_CONFIRM_FAIL_LINE_1", resourceCulture);
            }
        }
        
        internal static string OCR_CONFIRM_SUCCESS_LINE_1 {
            get {
                return ResourceManager.GetString("OCR_CONFIRM_SUCCESS_LINE_1", resourceCulture);
            }
        }
        
        internal static string OCR_CONFIRM_SUCCESS_LINE_2_FORMATTER {
            get {
                return ResourceManager.GetString("OCR_CONFIRM_SUCCESS_LINE_2_FORMATTER", resourceCulture);
            }
        }
        
        internal static string OCR_CONFIRM_TASK_MENU_LINK_TEXT {
            get {
                return ResourceManager.GetString("OCR_CONFIRM_TASK_MENU_LINK_TEXT", resourceCulture);
            }
        }
        
        internal static string OCR_DOCUMENT_LOAD_LIST_ERROR {
            get {
                return ResourceManager.GetString("OCR_DOCUMENT_LOAD_LIST_ERROR", resourceCulture);
            }
        }
        
        internal static string OCR_ENGINE {
            get {
                return ResourceManager.GetString("OCR_ENGINE", resourceCulture);
            }
        }
        
        internal static string OCR_ERRORS_HAVE_OCCURRED_FORMAT {
            get {
                return ResourceManager.GetString("OCR_ERRORS_HAVE_OCCURRED_FORMAT", resourceCulture);
            }
        }
        
        internal static string OCR_ERRORS_LEARN_MORE_LINK_TEXT {
            get {
                return ResourceManager.GetString("OCR_ERRORS_LEARN_MORE_LINK_TEXT", resourceCulture);
            }
        }
        
        internal static string OCR_IMPEDED_FORMAT {
            get {
                return ResourceManager.GetString("OCR_IMPEDED_FORMAT", resourceCulture);
            }
        }
        
        internal static string OCR_JOB_STATUS {
            get {
                return ResourceManager.GetString("OCR_JOB_STATUS", resourceCulture);
            }
        }
        
        internal static string OCR_JOB_STATUS_COLUMN_HEADERS {
            get {
                return ResourceManager.GetString("OCR_JOB_STATUS_COLUMN_HEADERS", resourceCulture);
            }
        }
        
        internal static string OCR_JOB_STATUS_COLUMN_WIDTHS {
            get {
                return ResourceManager.GetString("OCR_JOB_STATUS_COLUMN_WIDTHS", resourceCulture);
            }
        }
        
        internal static string OCR_JOB_STATUS_DESCRIPTION {
            get {
                return ResourceManager.GetString("OCR_JOB_STATUS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string OCR_JOB_STATUS_DESCRIPTION_PLURAL {
            get {
                return ResourceManager.GetString("OCR_JOB_STATUS_DESCRIPTION_PLURAL", resourceCulture);
            }
        }
        
        internal static string OCR_JOB_STATUS_DESCRIPTION_SINGULAR {
            get {
                return ResourceManager.GetString("OCR_JOB_STATUS_DESCRIPTION_SINGULAR", resourceCulture);
            }
        }
        
        internal static string OCR_JOB_STATUS_LINK {
            get {
                return ResourceManager.GetString("OCR_JOB_STATUS_LINK", resourceCulture);
            }
        }
        
        internal static string OCR_LANGUAGE {
            get {
                return ResourceManager.GetString("OCR_LANGUAGE", resourceCulture);
            }
        }
        
        internal static string OCR_LANGUAGES {
            get {
                return ResourceManager.GetString("OCR_LANGUAGES", resourceCulture);
            }
        }
        
        internal static string OCR_MODULE_NOT_AVALIABLE_ERROR_MSG {
            get {
                return ResourceManager.GetString("OCR_MODULE_NOT_AVALIABLE_ERROR_MSG", resourceCulture);
            }
        }
        
        internal static string OCR_NO_IMAGE_TO_OCR_BODY {
            get {
                return ResourceManager.GetString("OCR_NO_IMAGE_TO_OCR_BODY", resourceCulture);
            }
        }
        
        internal static string OCR_NO_IMAGE_TO_OCR_HEADER {
            get {
                return ResourceManager.GetString("OCR_NO_IMAGE_TO_OCR_HEADER", resourceCulture);
            }
        }
        
        internal static string OCR_NO_PAGES {
            get {
                return ResourceManager.GetString("OCR_NO_PAGES", resourceCulture);
            }
        }
        
        internal static string OCR_NONE {
            get {
                return ResourceManager.GetString("OCR_NONE", resourceCulture);
            }
        }
        
        internal static string OCR_OPTIMIZATION {
            get {
                return ResourceManager.GetString("OCR_OPTIMIZATION", resourceCulture);
            }
        }
        
        internal static string OCR_SETTINGS {
            get {
                return ResourceManager.GetString("OCR_SETTINGS", resourceCulture);
            }
        }
        
        internal static string OCR_SOME {
            get {
                return ResourceManager.GetString("OCR_SOME", resourceCulture);
            }
        }
        
        internal static string OCR_STATUS_JOB_RETRIEVAL_ERROR_MESSAGE {
            get {
                return ResourceManager.GetString("OCR_STATUS_JOB_RETRIEVAL_ERROR_MESSAGE", resourceCulture);
            }
        }
        
        internal static string OCR_STATUS_TABLE_EMPTY_MESSAGE {
            get {
                return ResourceManager.GetString("OCR_STATUS_TABLE_EMPTY_MESSAGE", resourceCulture);
            }
        }
        
        internal static string OCR_SUBMIT_CONFIRM_HEADER {
            get {
                return ResourceManager.GetString("OCR_SUBMIT_CONFIRM_HEADER", resourceCulture);
            }
        }
        
        internal static string OCRLanguages {
            get {
                return ResourceManager.GetString("OCRLanguages", resourceCulture);
            }
        }
        
        internal static string OF_LOWERCASE {
            get {
                return ResourceManager.GetString("OF_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string OFFICE_INTEGRATION {
            get {
                return ResourceManager.GetString("OFFICE_INTEGRATION", resourceCulture);
            }
        }
        
        internal static string OFFICE_PLUGIN_INSTALL_JUST_CHECKIN {
            get {
                return ResourceManager.GetString("OFFICE_PLUGIN_INSTALL_JUST_CHECKIN", resourceCulture);
            }
        }
        
        internal static string OFFICE_PLUGIN_INSTALL_JUST_CHECKOUT {
            get {
                return ResourceManager.GetString("OFFICE_PLUGIN_INSTALL_JUST_CHECKOUT", resourceCulture);
            }
        }
        
        internal static string OFFICE_PLUGIN_INSTALL_JUST_EXPORT {
            get {
                return ResourceManager.GetString("OFFICE_PLUGIN_INSTALL_JUST_EXPORT", resourceCulture);
            }
        }
        
        internal static string OFFICE_PLUGIN_NOT_INSTALLED {
            get {
                return ResourceManager.GetString("OFFICE_PLUGIN_NOT_INSTALLED", resourceCulture);
            }
        }
        
        internal static string OFFICE_PLUGIN_NOT_INSTALLED_REDIRECT {
            get {
                return ResourceManager.GetString("OFFICE_PLUGIN_NOT_INSTALLED_REDIRECT", resourceCulture);
            }
        }
        
        internal static string OFFICE_PLUGIN_UPGRADE_PROMPT {
            get {
                return ResourceManager.GetString("OFFICE_PLUGIN_UPGRADE_PROMPT", resourceCulture);
            }
        }
        
        internal static string OFFICEPLUGIN_DOWNLOAD_TITLE {
            get {
                return ResourceManager.GetString("OFFICEPLUGIN_DOWNLOAD_TITLE", resourceCulture);
            }
        }
        
        internal static string OFFICEPLUGIN_NOT_SUPPORTED_ON_IE_X64 {
            get {
                return ResourceManager.GetString("OFFICEPLUGIN_NOT_SUPPORTED_ON_IE_X64", resourceCulture);
            }
        }
        
        internal static string OFFICEPLUGIN_PUBLISH_INTRODUCTION_FOUR {
            get {
                return ResourceManager.GetString("OFFICEPLUGIN_PUBLISH_INTRODUCTION_FOUR", resourceCulture);
            }
        }
        
        internal static string OFFICEPLUGIN_PUBLISH_INTRODUCTION_ONE {
            get {
                return ResourceManager.GetString("OFFICEPLUGIN_PUBLISH_INTRODUCTION_ONE", resourceCulture);
            }
        }
        
        internal static string OFFICEPLUGIN_PUBLISH_INTRODUCTION_THREE {
            get {
                return ResourceManager.GetString("OFFICEPLUGIN_PUBLISH_INTRODUCTION_THREE", resourceCulture);
            }
        }
        
        internal static string OFFICEPLUGIN_PUBLISH_INTRODUCTION_TWO {
            get {
                return ResourceManager.GetString("OFFICEPLUGIN_PUBLISH_INTRODUCTION_TWO", resourceCulture);
            }
        }
        
        internal static string OFFICEPLUGIN_PUBLISH_NOTE_ONE {
            get {
                return ResourceManager.GetString("OFFICEPLUGIN_PUBLISH_NOTE_ONE", resourceCulture);
            }
        }
        
        internal static string OFFICEPLUGIN_PUBLISH_TITLE {
            get {
                return ResourceManager.GetString("OFFICEPLUGIN_PUBLISH_TITLE", resourceCulture);
            }
        }
        
        internal static string OFFICEPLUGIN_RUNNING_BODY {
            get {
                return ResourceManager.GetString("OFFICEPLUGIN_RUNNING_BODY", resourceCulture);
            }
        }
        
        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        internal static string OK_TO_SAVE_CANCEL_TO_DISCARD_MESSAGE {
            get {
                return ResourceManager.GetString("OK_TO_SAVE_CANCEL_TO_DISCARD_MESSAGE", resourceCulture);
            }
        }
        
        internal static string OLD_PASSWORD_IS_INCORRECT_ERROR {
            get {
                return ResourceManager.GetString("OLD_PASSWORD_IS_INCORRECT_ERROR", resourceCulture);
            }
        }
        
        internal static string OLD_PASSWORD_PROMPT {
            get {
                return ResourceManager.GetString("OLD_PASSWORD_PROMPT", resourceCulture);
            }
        }
        
        internal static string OLDER {
            get {
                return ResourceManager.GetString("OLDER", resourceCulture);
            }
        }
        
        internal static string OLDEST_TO_NEWEST {
            get {
                return ResourceManager.GetString("OLDEST_TO_NEWEST", resourceCulture);
            }
        }
        
        internal static string OLIVE {
            get {
                return ResourceManager.GetString("OLIVE", resourceCulture);
            }
        }
        
        internal static string ONE_ANN {
            get {
                return ResourceManager.GetString("ONE_ANN", resourceCulture);
            }
        }
        
        internal static string ONE_ANNOTATION_ADDED {
            get {
                return ResourceManager.GetString("ONE_ANNOTATION_ADDED", resourceCulture);
            }
        }
        
        internal static string ONE_ANNOTATION_CHANGED {
            get {
                return ResourceManager.GetString("ONE_ANNOTATION_CHANGED", resourceCulture);
            }
        }
        
        internal static string ONE_ANNOTATION_DELETED {
            get {
                return ResourceManager.GetString("ONE_ANNOTATION_DELETED", resourceCulture);
            }
        }
        
        internal static string ONE_ENTRY_ALLOWED {
            get {
                return ResourceManager.GetString("ONE_ENTRY_ALLOWED", resourceCulture);
            }
        }
        
        internal static string ONE_ENTRY_FAILED_TO_DELETE {
            get {
                return ResourceManager.GetString("ONE_ENTRY_FAILED_TO_DELETE", resourceCulture);
            }
        }
        
        internal static string ONE_FIELD {
            get {
                return ResourceManager.GetString("ONE_FIELD", resourceCulture);
            }
        }
        
        internal static string ONE_FIELD_ADDED {
            get {
                return ResourceManager.GetString("ONE_FIELD_ADDED", resourceCulture);
            }
        }
        
        internal static string ONE_FIELD_CHANGED {
            get {
                return ResourceManager.GetString("ONE_FIELD_CHANGED", resourceCulture);
            }
        }
        
        internal static string ONE_FIELD_DELETED {
            get {
                return ResourceManager.GetString("ONE_FIELD_DELETED", resourceCulture);
            }
        }
        
        internal static string ONE_MONTH {
            get {
                return ResourceManager.GetString("ONE_MONTH", resourceCulture);
            }
        }
        
        internal static string ONE_PAGE {
            get {
                return ResourceManager.GetString("ONE_PAGE", resourceCulture);
            }
        }
        
        internal static string ONE_PAGE_ADDED {
            get {
                return ResourceManager.GetString("ONE_PAGE_ADDED", resourceCulture);
            }
        }
        
        internal static string ONE_PAGE_DELETED {
            get {
                return ResourceManager.GetString("ONE_PAGE_DELETED", resourceCulture);
            }
        }
    }
}
