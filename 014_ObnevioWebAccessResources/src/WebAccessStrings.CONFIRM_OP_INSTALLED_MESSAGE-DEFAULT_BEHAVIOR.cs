namespace Obnevio.WebAccess.Resources {
    internal partial class WebAccessStrings {
        
        internal static string CONFIRM_OP_INSTALLED_MESSAGE {
            get {
                return ResourceManager.GetString("CONFIRM_OP_INSTALLED_MESSAGE", resourceCulture);
            }
        }
        
        internal static string CONFIRM_OP_INSTALLED_MESSAGE_FORMATTER {
            get {
                return ResourceManager.GetString("CONFIRM_OP_INSTALLED_MESSAGE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string CONFIRM_OVERRIDE_VERSION_LABEL {
            get {
                return ResourceManager.GetString("CONFIRM_OVERRIDE_VERSION_LABEL", resourceCulture);
            }
        }
        
        internal static string CONFIRM_REVERT_ABANDON_FIELDS_CONTENT {
            get {
                return ResourceManager.GetString("CONFIRM_REVERT_ABANDON_FIELDS_CONTENT", resourceCulture);
            }
        }
        
        internal static string CONFIRM_SELECTION {
            get {
                return ResourceManager.GetString("CONFIRM_SELECTION", resourceCulture);
            }
        }
        
        internal static string CONFIRM_START_BUSINESS_PROCESS {
            get {
                return ResourceManager.GetString("CONFIRM_START_BUSINESS_PROCESS", resourceCulture);
            }
        }
        
        internal static string CONFIRM_TRANSFER {
            get {
                return ResourceManager.GetString("CONFIRM_TRANSFER", resourceCulture);
            }
        }
        
        internal static string CONFIRM_TURN_AUTO_VERSION_OFF {
            get {
                return ResourceManager.GetString("CONFIRM_TURN_AUTO_VERSION_OFF", resourceCulture);
            }
        }
        
        internal static string CONFIRM_TURN_AUTO_VERSION_ON {
            get {
                return ResourceManager.GetString("CONFIRM_TURN_AUTO_VERSION_ON", resourceCulture);
            }
        }
        
        internal static string CONFIRM_UNCHECK_REMOTE_ACCESS {
            get {
                return ResourceManager.GetString("CONFIRM_UNCHECK_REMOTE_ACCESS", resourceCulture);
            }
        }
        
        internal static string CONFIRM_UNCHECK_REMOTE_ACCESS_TITLE {
            get {
                return ResourceManager.GetString("CONFIRM_UNCHECK_REMOTE_ACCESS_TITLE", resourceCulture);
            }
        }
        
        internal static string CONFIRM_WEB_SCANNING_INSTALLED_MESSAGE {
            get {
                return ResourceManager.GetString("CONFIRM_WEB_SCANNING_INSTALLED_MESSAGE", resourceCulture);
            }
        }
        
        internal static string CONFIRMATIONS {
            get {
                return ResourceManager.GetString("CONFIRMATIONS", resourceCulture);
            }
        }
        
        internal static string CONFLICTED {
            get {
                return ResourceManager.GetString("CONFLICTED", resourceCulture);
            }
        }
        
        internal static string CONNECTION_LIMIT_DEMO_ERROR_MESSAGE {
            get {
                return ResourceManager.GetString("CONNECTION_LIMIT_DEMO_ERROR_MESSAGE", resourceCulture);
            }
        }
        
        internal static string CONNECTION_OPTIONS {
            get {
                return ResourceManager.GetString("CONNECTION_OPTIONS", resourceCulture);
            }
        }
        
        internal static string CONNECTION_TYPE_PROMPT {
            get {
                return ResourceManager.GetString("CONNECTION_TYPE_PROMPT", resourceCulture);
            }
        }
        
        internal static string CONTACT1 {
            get {
                return ResourceManager.GetString("CONTACT1", resourceCulture);
            }
        }
        
        internal static string CONTACT2 {
            get {
                return ResourceManager.GetString("CONTACT2", resourceCulture);
            }
        }
        
        internal static string CONTAINS {
            get {
                return ResourceManager.GetString("CONTAINS", resourceCulture);
            }
        }
        
        internal static string CONTAINS_ALL_OF_THESE_TAGS {
            get {
                return ResourceManager.GetString("CONTAINS_ALL_OF_THESE_TAGS", resourceCulture);
            }
        }
        
        internal static string CONTAINS_AN_ELECTRONIC_FILE {
            get {
                return ResourceManager.GetString("CONTAINS_AN_ELECTRONIC_FILE", resourceCulture);
            }
        }
        
        internal static string CONTAINS_ANY_OF_THESE_TAGS {
            get {
                return ResourceManager.GetString("CONTAINS_ANY_OF_THESE_TAGS", resourceCulture);
            }
        }
        
        internal static string CONTAINS_FOLLOWING_TAGS {
            get {
                return ResourceManager.GetString("CONTAINS_FOLLOWING_TAGS", resourceCulture);
            }
        }
        
        internal static string CONTAINS_IMAGE_OR_TEXT_PAGES {
            get {
                return ResourceManager.GetString("CONTAINS_IMAGE_OR_TEXT_PAGES", resourceCulture);
            }
        }
        
        internal static string CONTAINS_NO_PAGES {
            get {
                return ResourceManager.GetString("CONTAINS_NO_PAGES", resourceCulture);
            }
        }
        
        internal static string CONTAINS_NONE_OF_THESE_TAGS {
            get {
                return ResourceManager.GetString("CONTAINS_NONE_OF_THESE_TAGS", resourceCulture);
            }
        }
        
        internal static string CONTAINS_OCR_TEXT_ON {
            get {
                return ResourceManager.GetString("CONTAINS_OCR_TEXT_ON", resourceCulture);
            }
        }
        
        internal static string CONTAINS_UPPER {
            get {
                return ResourceManager.GetString("CONTAINS_UPPER", resourceCulture);
            }
        }
        
        internal static string CONTENT {
            get {
                return ResourceManager.GetString("CONTENT", resourceCulture);
            }
        }
        
        internal static string CONTEXT {
            get {
                return ResourceManager.GetString("CONTEXT", resourceCulture);
            }
        }
        
        internal static string CONTEXT_HEADER_FORMATTER {
            get {
                return ResourceManager.GetString("CONTEXT_HEADER_FORMATTER", resourceCulture);
            }
        }
        
        internal static string CONTEXT_HIT_TYPE {
            get {
                return ResourceManager.GetString("CONTEXT_HIT_TYPE", resourceCulture);
            }
        }
        
        internal static string CONTEXTHIT_FTS_FORMATTER_1_ARGS {
            get {
                return ResourceManager.GetString("CONTEXTHIT_FTS_FORMATTER_1_ARGS", resourceCulture);
            }
        }
        
        internal static string CONTEXTHIT_FTS_FORMATTER_2_ARGS {
            get {
                return ResourceManager.GetString("CONTEXTHIT_FTS_FORMATTER_2_ARGS", resourceCulture);
            }
        }
        
        internal static string CONTEXTHIT_FTS_FORMATTER_3_ARGS {
            get {
                return ResourceManager.GetString("CONTEXTHIT_FTS_FORMATTER_3_ARGS", resourceCulture);
            }
        }
        
        internal static string CONTINUE_EXPORT_WITHOUT_SIGNING {
            get {
                return ResourceManager.GetString("CONTINUE_EXPORT_WITHOUT_SIGNING", resourceCulture);
            }
        }
        
        internal static string CONTINUE_IMPORTING {
            get {
                return ResourceManager.GetString("CONTINUE_IMPORTING", resourceCulture);
            }
        }
        
        internal static string CONTINUE_IMPORTING_REST {
            get {
                return ResourceManager.GetString("CONTINUE_IMPORTING_REST", resourceCulture);
            }
        }
        
        internal static string CONTINUE_SIGNING_WITHOUT_UPGRADING {
            get {
                return ResourceManager.GetString("CONTINUE_SIGNING_WITHOUT_UPGRADING", resourceCulture);
            }
        }
        
        internal static string CONTINUE_TO_WEB_ACCESS {
            get {
                return ResourceManager.GetString("CONTINUE_TO_WEB_ACCESS", resourceCulture);
            }
        }
        
        internal static string CONTINUE_WITHOUT_PDF_PASSWORD {
            get {
                return ResourceManager.GetString("CONTINUE_WITHOUT_PDF_PASSWORD", resourceCulture);
            }
        }
        
        internal static string CONTINUE_WITHOUT_SAVING {
            get {
                return ResourceManager.GetString("CONTINUE_WITHOUT_SAVING", resourceCulture);
            }
        }
        
        internal static string CONTINUE_WITHOUT_UPGRADING {
            get {
                return ResourceManager.GetString("CONTINUE_WITHOUT_UPGRADING", resourceCulture);
            }
        }
        
        internal static string CONVERT_ANNOTATIONS_INTO_PDF_ANNOTATIONS {
            get {
                return ResourceManager.GetString("CONVERT_ANNOTATIONS_INTO_PDF_ANNOTATIONS", resourceCulture);
            }
        }
        
        internal static string CONVERT_PDF_ANNOTATIONS {
            get {
                return ResourceManager.GetString("CONVERT_PDF_ANNOTATIONS", resourceCulture);
            }
        }
        
        internal static string CONVERT_PDF_TO_LF_PAGES {
            get {
                return ResourceManager.GetString("CONVERT_PDF_TO_LF_PAGES", resourceCulture);
            }
        }
        
        internal static string COPY {
            get {
                return ResourceManager.GetString("COPY", resourceCulture);
            }
        }
        
        internal static string COPY_ACLS {
            get {
                return ResourceManager.GetString("COPY_ACLS", resourceCulture);
            }
        }
        
        internal static string COPY_ENTRY_CONFIRM_FORMATTER {
            get {
                return ResourceManager.GetString("COPY_ENTRY_CONFIRM_FORMATTER", resourceCulture);
            }
        }
        
        internal static string COPY_ENTRY_To_PAGE_FORMATTER {
            get {
                return ResourceManager.GetString("COPY_ENTRY_To_PAGE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string COPY_ERROR_FORMATTER {
            get {
                return ResourceManager.GetString("COPY_ERROR_FORMATTER", resourceCulture);
            }
        }
        
        internal static string COPY_ERROR_FORMATTER_SINGLE {
            get {
                return ResourceManager.GetString("COPY_ERROR_FORMATTER_SINGLE", resourceCulture);
            }
        }
        
        internal static string COPY_FOLDERS_ONLY_CONFIRM_FORMATTER {
            get {
                return ResourceManager.GetString("COPY_FOLDERS_ONLY_CONFIRM_FORMATTER", resourceCulture);
            }
        }
        
        internal static string COPY_LINK {
            get {
                return ResourceManager.GetString("COPY_LINK", resourceCulture);
            }
        }
        
        internal static string COPY_LINK_AND_CLOSE {
            get {
                return ResourceManager.GetString("COPY_LINK_AND_CLOSE", resourceCulture);
            }
        }
        
        internal static string COPY_LINK_DESCRIPTION {
            get {
                return ResourceManager.GetString("COPY_LINK_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string COPY_LINK_TITLE {
            get {
                return ResourceManager.GetString("COPY_LINK_TITLE", resourceCulture);
            }
        }
        
        internal static string COPY_LINKS_AND_CLOSE {
            get {
                return ResourceManager.GetString("COPY_LINKS_AND_CLOSE", resourceCulture);
            }
        }
        
        internal static string COPY_PAGE {
            get {
                return ResourceManager.GetString("COPY_PAGE", resourceCulture);
            }
        }
        
        internal static string COPY_PAGE_AS_DOC_CONFIRM_FORMATTER {
            get {
                return ResourceManager.GetString("COPY_PAGE_AS_DOC_CONFIRM_FORMATTER", resourceCulture);
            }
        }
        
        internal static string COPY_PAGES_TO_PAGES_CONFIRM_FORMATTER {
            get {
                return ResourceManager.GetString("COPY_PAGES_TO_PAGES_CONFIRM_FORMATTER", resourceCulture);
            }
        }
        
        internal static string COPY_SC_ENTRY_CONFIRM_FORMATTER {
            get {
                return ResourceManager.GetString("COPY_SC_ENTRY_CONFIRM_FORMATTER", resourceCulture);
            }
        }
        
        internal static string COPY_TO_CLIPBOARD_COOKIE_SIZE_LIMIT_ERROR {
            get {
                return ResourceManager.GetString("COPY_TO_CLIPBOARD_COOKIE_SIZE_LIMIT_ERROR", resourceCulture);
            }
        }
        
        internal static string COPYING_ENTRIES_FORMATTER {
            get {
                return ResourceManager.GetString("COPYING_ENTRIES_FORMATTER", resourceCulture);
            }
        }
        
        internal static string COPYRIGHT {
            get {
                return ResourceManager.GetString("COPYRIGHT", resourceCulture);
            }
        }
        
        internal static string COPYRIGHT_FULL_TEXT {
            get {
                return ResourceManager.GetString("COPYRIGHT_FULL_TEXT", resourceCulture);
            }
        }
        
        internal static string COULD_NOT_CHECK_OUT_THE_DOCUMENT_PROMPT {
            get {
                return ResourceManager.GetString("COULD_NOT_CHECK_OUT_THE_DOCUMENT_PROMPT", resourceCulture);
            }
        }
        
        internal static string COULD_NOT_LOCATE_PAGE_X_FORMATTER {
            get {
                return ResourceManager.GetString("COULD_NOT_LOCATE_PAGE_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string COULD_NOT_MOVE_ALL_ENTRY {
            get {
                return ResourceManager.GetString("COULD_NOT_MOVE_ALL_ENTRY", resourceCulture);
            }
        }
        
        internal static string COULD_NOT_MOVE_ANY_ENTRY {
            get {
                return ResourceManager.GetString("COULD_NOT_MOVE_ANY_ENTRY", resourceCulture);
            }
        }
        
        internal static string COULD_NOT_RESTORE_ALL_DELETED_ITEMS {
            get {
                return ResourceManager.GetString("COULD_NOT_RESTORE_ALL_DELETED_ITEMS", resourceCulture);
            }
        }
        
        internal static string COULD_NOT_RESTORE_DELETED_ITEMS {
            get {
                return ResourceManager.GetString("COULD_NOT_RESTORE_DELETED_ITEMS", resourceCulture);
            }
        }
        
        internal static string COULD_NOT_RETRIEVE_FILE_INFORMATION_FOR_TOKEN_X_FORMATTER {
            get {
                return ResourceManager.GetString("COULD_NOT_RETRIEVE_FILE_INFORMATION_FOR_TOKEN_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string COULD_NOT_UNDO_RESTORE_ALL_DELETED_ITEMS {
            get {
                return ResourceManager.GetString("COULD_NOT_UNDO_RESTORE_ALL_DELETED_ITEMS", resourceCulture);
            }
        }
        
        internal static string COULDNT_FIND_TEXT_OR_IMAGE_FORMATTER {
            get {
                return ResourceManager.GetString("COULDNT_FIND_TEXT_OR_IMAGE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string COUNT {
            get {
                return ResourceManager.GetString("COUNT", resourceCulture);
            }
        }
        
        internal static string COUNTER_CLOCKWISE {
            get {
                return ResourceManager.GetString("COUNTER_CLOCKWISE", resourceCulture);
            }
        }
        
        internal static string COUNTERSIGN_INVALID_MESSAGE {
            get {
                return ResourceManager.GetString("COUNTERSIGN_INVALID_MESSAGE", resourceCulture);
            }
        }
        
        internal static string COUNTERSIGNATURE_DETAILS {
            get {
                return ResourceManager.GetString("COUNTERSIGNATURE_DETAILS", resourceCulture);
            }
        }
        
        internal static string COUNTERSIGNATURES {
            get {
                return ResourceManager.GetString("COUNTERSIGNATURES", resourceCulture);
            }
        }
        
        internal static string COUNTERSIGNATURES_FORMATTER {
            get {
                return ResourceManager.GetString("COUNTERSIGNATURES_FORMATTER", resourceCulture);
            }
        }
        
        internal static string COUNTERSIGNS {
            get {
                return ResourceManager.GetString("COUNTERSIGNS", resourceCulture);
            }
        }
        
        internal static string CREATE {
            get {
                return ResourceManager.GetString("CREATE", resourceCulture);
            }
        }
        
        internal static string CREATE_AS_PDF_A {
            get {
                return ResourceManager.GetString("CREATE_AS_PDF_A", resourceCulture);
            }
        }
        
        internal static string CREATE_BRIEFCASE {
            get {
                return ResourceManager.GetString("CREATE_BRIEFCASE", resourceCulture);
            }
        }
        
        internal static string CREATE_BRIEFCASE_LOAD {
            get {
                return ResourceManager.GetString("CREATE_BRIEFCASE_LOAD", resourceCulture);
            }
        }
        
        internal static string CREATE_DOCUMENT_LINK {
            get {
                return ResourceManager.GetString("CREATE_DOCUMENT_LINK", resourceCulture);
            }
        }
        
        internal static string CREATE_ELECTRONIC_ZIP_LOAD {
            get {
                return ResourceManager.GetString("CREATE_ELECTRONIC_ZIP_LOAD", resourceCulture);
            }
        }
        
        internal static string CREATE_EMAIL {
            get {
                return ResourceManager.GetString("CREATE_EMAIL", resourceCulture);
            }
        }
        
        internal static string CREATE_FILE_PER_PAGE {
            get {
                return ResourceManager.GetString("CREATE_FILE_PER_PAGE", resourceCulture);
            }
        }
        
        internal static string CREATE_FOLDER_CONTENTS {
            get {
                return ResourceManager.GetString("CREATE_FOLDER_CONTENTS", resourceCulture);
            }
        }
        
        internal static string CREATE_FOLDER_OR_DOCUMENT {
            get {
                return ResourceManager.GetString("CREATE_FOLDER_OR_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string CREATE_IMAGE_ZIP_LOAD {
            get {
                return ResourceManager.GetString("CREATE_IMAGE_ZIP_LOAD", resourceCulture);
            }
        }
        
        internal static string CREATE_LINK_GROUP {
            get {
                return ResourceManager.GetString("CREATE_LINK_GROUP", resourceCulture);
            }
        }
        
        internal static string CREATE_LINK_GROUP_MESSAGE {
            get {
                return ResourceManager.GetString("CREATE_LINK_GROUP_MESSAGE", resourceCulture);
            }
        }
        
        internal static string CREATE_NEW_FOLDER_ON_IMPORT {
            get {
                return ResourceManager.GetString("CREATE_NEW_FOLDER_ON_IMPORT", resourceCulture);
            }
        }
        
        internal static string CREATE_NEW_STAMP {
            get {
                return ResourceManager.GetString("CREATE_NEW_STAMP", resourceCulture);
            }
        }
        
        internal static string CREATE_NEW_TAG_TEXT {
            get {
                return ResourceManager.GetString("CREATE_NEW_TAG_TEXT", resourceCulture);
            }
        }
        
        internal static string CREATE_PDF_LOAD {
            get {
                return ResourceManager.GetString("CREATE_PDF_LOAD", resourceCulture);
            }
        }
        
        internal static string CREATE_QUICK_SEARCH {
            get {
                return ResourceManager.GetString("CREATE_QUICK_SEARCH", resourceCulture);
            }
        }
        
        internal static string CREATE_RECORD_SERIES {
            get {
                return ResourceManager.GetString("CREATE_RECORD_SERIES", resourceCulture);
            }
        }
        
        internal static string CREATE_REPORT {
            get {
                return ResourceManager.GetString("CREATE_REPORT", resourceCulture);
            }
        }
        
        internal static string CREATE_SC_FOR_X_ENTRIES_FORMATTER {
            get {
                return ResourceManager.GetString("CREATE_SC_FOR_X_ENTRIES_FORMATTER", resourceCulture);
            }
        }
        
        internal static string CREATE_SHORTCUT {
            get {
                return ResourceManager.GetString("CREATE_SHORTCUT", resourceCulture);
            }
        }
        
        internal static string CREATE_SHORTCUT_FOR {
            get {
                return ResourceManager.GetString("CREATE_SHORTCUT_FOR", resourceCulture);
            }
        }
        
        internal static string CREATE_SINGLE_FILE_ALL_PAGES {
            get {
                return ResourceManager.GetString("CREATE_SINGLE_FILE_ALL_PAGES", resourceCulture);
            }
        }
        
        internal static string CREATE_STAMP {
            get {
                return ResourceManager.GetString("CREATE_STAMP", resourceCulture);
            }
        }
        
        internal static string CREATE_STAMP_ERR_PROMPT {
            get {
                return ResourceManager.GetString("CREATE_STAMP_ERR_PROMPT", resourceCulture);
            }
        }
        
        internal static string CREATE_STAMP_TITLE {
            get {
                return ResourceManager.GetString("CREATE_STAMP_TITLE", resourceCulture);
            }
        }
        
        internal static string CREATE_TEXT_ZIP_LOAD {
            get {
                return ResourceManager.GetString("CREATE_TEXT_ZIP_LOAD", resourceCulture);
            }
        }
        
        internal static string CREATE_WATERMARK_PROMPT {
            get {
                return ResourceManager.GetString("CREATE_WATERMARK_PROMPT", resourceCulture);
            }
        }
        
        internal static string CREATED {
            get {
                return ResourceManager.GetString("CREATED", resourceCulture);
            }
        }
        
        internal static string CREATED_BY {
            get {
                return ResourceManager.GetString("CREATED_BY", resourceCulture);
            }
        }
        
        internal static string CREATED_BY_PROMPT {
            get {
                return ResourceManager.GetString("CREATED_BY_PROMPT", resourceCulture);
            }
        }
        
        internal static string CREATED_DATE_TIME {
            get {
                return ResourceManager.GetString("CREATED_DATE_TIME", resourceCulture);
            }
        }
        
        internal static string CREATED_LAST_MODIFIED {
            get {
                return ResourceManager.GetString("CREATED_LAST_MODIFIED", resourceCulture);
            }
        }
        
        internal static string CREATESHORTCUT_LINK {
            get {
                return ResourceManager.GetString("CREATESHORTCUT_LINK", resourceCulture);
            }
        }
        
        internal static string CREATESHORTCUT_PROMPT {
            get {
                return ResourceManager.GetString("CREATESHORTCUT_PROMPT", resourceCulture);
            }
        }
        
        internal static string CREATING_A_BLANK_DOCUMENT {
            get {
                return ResourceManager.GetString("CREATING_A_BLANK_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string CREATING_A_DOCUMENT_FROM_EXISTING_PAGES {
            get {
                return ResourceManager.GetString("CREATING_A_DOCUMENT_FROM_EXISTING_PAGES", resourceCulture);
            }
        }
        
        internal static string CREATING_OUTLOOK_MSG_FILE {
            get {
                return ResourceManager.GetString("CREATING_OUTLOOK_MSG_FILE", resourceCulture);
            }
        }
        
        internal static string CREATION_DATE {
            get {
                return ResourceManager.GetString("CREATION_DATE", resourceCulture);
            }
        }
        
        internal static string CREATOR_PROMPT {
            get {
                return ResourceManager.GetString("CREATOR_PROMPT", resourceCulture);
            }
        }
        
        internal static string CURRENT_ACTIONS {
            get {
                return ResourceManager.GetString("CURRENT_ACTIONS", resourceCulture);
            }
        }
        
        internal static string CURRENT_COLUMNS {
            get {
                return ResourceManager.GetString("CURRENT_COLUMNS", resourceCulture);
            }
        }
        
        internal static string CURRENT_CONNECTION {
            get {
                return ResourceManager.GetString("CURRENT_CONNECTION", resourceCulture);
            }
        }
        
        internal static string CURRENT_COUNT_TOKEN_VALUE_PROMPT {
            get {
                return ResourceManager.GetString("CURRENT_COUNT_TOKEN_VALUE_PROMPT", resourceCulture);
            }
        }
        
        internal static string CURRENT_FOLDER {
            get {
                return ResourceManager.GetString("CURRENT_FOLDER", resourceCulture);
            }
        }
        
        internal static string CURRENT_FOLDER_AND_SUBFOLDERS {
            get {
                return ResourceManager.GetString("CURRENT_FOLDER_AND_SUBFOLDERS", resourceCulture);
            }
        }
        
        internal static string CURRENT_FOLDER_PROMPT {
            get {
                return ResourceManager.GetString("CURRENT_FOLDER_PROMPT", resourceCulture);
            }
        }
        
        internal static string CURRENT_LOCATION {
            get {
                return ResourceManager.GetString("CURRENT_LOCATION", resourceCulture);
            }
        }
        
        internal static string CURRENT_PAGE {
            get {
                return ResourceManager.GetString("CURRENT_PAGE", resourceCulture);
            }
        }
        
        internal static string CURRENTLY_ELIGIBLE_FOR_DISPOSITION {
            get {
                return ResourceManager.GetString("CURRENTLY_ELIGIBLE_FOR_DISPOSITION", resourceCulture);
            }
        }
        
        internal static string CUSTOM {
            get {
                return ResourceManager.GetString("CUSTOM", resourceCulture);
            }
        }
        
        internal static string CUSTOM_SEARCHES {
            get {
                return ResourceManager.GetString("CUSTOM_SEARCHES", resourceCulture);
            }
        }
        
        internal static string CUSTOM_SEARCHES_MESSAGE {
            get {
                return ResourceManager.GetString("CUSTOM_SEARCHES_MESSAGE", resourceCulture);
            }
        }
        
        internal static string CUSTOM_SEARCHES_SEARCH_QUERY {
            get {
                return ResourceManager.GetString("CUSTOM_SEARCHES_SEARCH_QUERY", resourceCulture);
            }
        }
        
        internal static string CUSTOMIZE {
            get {
                return ResourceManager.GetString("CUSTOMIZE", resourceCulture);
            }
        }
        
        internal static string CUSTOMIZE_COLUMNS_EXPAND {
            get {
                return ResourceManager.GetString("CUSTOMIZE_COLUMNS_EXPAND", resourceCulture);
            }
        }
        
        internal static string CUSTOMIZE_SEARCH {
            get {
                return ResourceManager.GetString("CUSTOMIZE_SEARCH", resourceCulture);
            }
        }
        
        internal static string CUSTOMIZE_TOOLBAR {
            get {
                return ResourceManager.GetString("CUSTOMIZE_TOOLBAR", resourceCulture);
            }
        }
        
        internal static string CUT {
            get {
                return ResourceManager.GetString("CUT", resourceCulture);
            }
        }
        
        internal static string CUT_ERROR_FORMATTER {
            get {
                return ResourceManager.GetString("CUT_ERROR_FORMATTER", resourceCulture);
            }
        }
        
        internal static string CUT_ERROR_FORMATTER_SINGLE {
            get {
                return ResourceManager.GetString("CUT_ERROR_FORMATTER_SINGLE", resourceCulture);
            }
        }
        
        internal static string CUT_PAGE {
            get {
                return ResourceManager.GetString("CUT_PAGE", resourceCulture);
            }
        }
        
        internal static string CUTOFF {
            get {
                return ResourceManager.GetString("CUTOFF", resourceCulture);
            }
        }
        
        internal static string CUTOFF_CRITERION {
            get {
                return ResourceManager.GetString("CUTOFF_CRITERION", resourceCulture);
            }
        }
        
        internal static string CUTOFF_CTRL_MSG {
            get {
                return ResourceManager.GetString("CUTOFF_CTRL_MSG", resourceCulture);
            }
        }
        
        internal static string CUTOFF_CTRL_MSG_2 {
            get {
                return ResourceManager.GetString("CUTOFF_CTRL_MSG_2", resourceCulture);
            }
        }
        
        internal static string CUTOFF_CTRL_MSG_IND_REC {
            get {
                return ResourceManager.GetString("CUTOFF_CTRL_MSG_IND_REC", resourceCulture);
            }
        }
        
        internal static string CUTOFF_ELIGIBILITY_DATE {
            get {
                return ResourceManager.GetString("CUTOFF_ELIGIBILITY_DATE", resourceCulture);
            }
        }
        
        internal static string CUTOFF_INFO_HIDDEN_FOR_INDIV_CUTOFF_RECORD {
            get {
                return ResourceManager.GetString("CUTOFF_INFO_HIDDEN_FOR_INDIV_CUTOFF_RECORD", resourceCulture);
            }
        }
        
        internal static string CUTOFF_INSTRUCTION {
            get {
                return ResourceManager.GetString("CUTOFF_INSTRUCTION", resourceCulture);
            }
        }
        
        internal static string CUTOFF_INSTRUCTION_TYPE {
            get {
                return ResourceManager.GetString("CUTOFF_INSTRUCTION_TYPE", resourceCulture);
            }
        }
        
        internal static string CUTOFF_PERIOD {
            get {
                return ResourceManager.GetString("CUTOFF_PERIOD", resourceCulture);
            }
        }
        
        internal static string CUTOMIZE_QUICK_SEARCH_TITLE {
            get {
                return ResourceManager.GetString("CUTOMIZE_QUICK_SEARCH_TITLE", resourceCulture);
            }
        }
        
        internal static string CYCLE_PROMPT {
            get {
                return ResourceManager.GetString("CYCLE_PROMPT", resourceCulture);
            }
        }
        
        internal static string DASH_OBNEVIO_WEB_ACCESS {
            get {
                return ResourceManager.GetString("DASH_OBNEVIO_WEB_ACCESS", resourceCulture);
            }
        }
        
        internal static string DATA {
            get {
                return ResourceManager.GetString("DATA", resourceCulture);
            }
        }
        
        internal static string DATE {
            get {
                return ResourceManager.GetString("DATE", resourceCulture);
            }
        }
        
        internal static string DATE_CHECKED_OUT_PROMPT {
            get {
                return ResourceManager.GetString("DATE_CHECKED_OUT_PROMPT", resourceCulture);
            }
        }
        
        internal static string DATE_CREATED_PROMPT {
            get {
                return ResourceManager.GetString("DATE_CREATED_PROMPT", resourceCulture);
            }
        }
        
        internal static string DATE_FIELD_VALIDATOR_INVALID_MESSAGE {
            get {
                return ResourceManager.GetString("DATE_FIELD_VALIDATOR_INVALID_MESSAGE", resourceCulture);
            }
        }
        
        internal static string DATE_FORMATTER {
            get {
                return ResourceManager.GetString("DATE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DATE_SELECT_OPTION {
            get {
                return ResourceManager.GetString("DATE_SELECT_OPTION", resourceCulture);
            }
        }
        
        internal static string DATE_SLASH_TIME {
            get {
                return ResourceManager.GetString("DATE_SLASH_TIME", resourceCulture);
            }
        }
        
        internal static string DATE_TIME_FIELD_VALIDATOR {
            get {
                return ResourceManager.GetString("DATE_TIME_FIELD_VALIDATOR", resourceCulture);
            }
        }
        
        internal static string DATETIME_FORMATTER {
            get {
                return ResourceManager.GetString("DATETIME_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DATETIME_SELECT_OPTION {
            get {
                return ResourceManager.GetString("DATETIME_SELECT_OPTION", resourceCulture);
            }
        }
        
        internal static string DAY_PLURAL {
            get {
                return ResourceManager.GetString("DAY_PLURAL", resourceCulture);
            }
        }
        
        internal static string DAY_SINGULAR {
            get {
                return ResourceManager.GetString("DAY_SINGULAR", resourceCulture);
            }
        }
        
        internal static string DAYS {
            get {
                return ResourceManager.GetString("DAYS", resourceCulture);
            }
        }
        
        internal static string DAYS_LOWERCASE {
            get {
                return ResourceManager.GetString("DAYS_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string DEBUG_TEXT {
            get {
                return ResourceManager.GetString("DEBUG_TEXT", resourceCulture);
            }
        }
        
        internal static string DECOLUMNIZE {
            get {
                return ResourceManager.GetString("DECOLUMNIZE", resourceCulture);
            }
        }
        
        internal static string DEFAULT {
            get {
                return ResourceManager.GetString("DEFAULT", resourceCulture);
            }
        }
        
        internal static string DEFAULT_ANN_STYLE_PROMPT {
            get {
                return ResourceManager.GetString("DEFAULT_ANN_STYLE_PROMPT", resourceCulture);
            }
        }
        
        internal static string DEFAULT_BEHAVIOR {
            get {
                return ResourceManager.GetString("DEFAULT_BEHAVIOR", resourceCulture);
            }
        }
    }
}
