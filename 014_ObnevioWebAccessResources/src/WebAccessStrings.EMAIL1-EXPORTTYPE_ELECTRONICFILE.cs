namespace Obnevio.WebAccess.Resources {
    internal partial class WebAccessStrings {
        
        internal static string EMAIL1 {
            get {
                return ResourceManager.GetString("EMAIL1", resourceCulture);
            }
        }
        
        internal static string EMAIL2 {
            get {
                return ResourceManager.GetString("EMAIL2", resourceCulture);
            }
        }
        
        internal static string EMBEDDABLE_REPOSITORY_NOT_FOUND_FORMATTER {
            get {
                return ResourceManager.GetString("EMBEDDABLE_REPOSITORY_NOT_FOUND_FORMATTER", resourceCulture);
            }
        }
        
        internal static string EMPTY_ACE_HEADER {
            get {
                return ResourceManager.GetString("EMPTY_ACE_HEADER", resourceCulture);
            }
        }
        
        internal static string EMPTY_DOCUMENT_NAME_ERROR {
            get {
                return ResourceManager.GetString("EMPTY_DOCUMENT_NAME_ERROR", resourceCulture);
            }
        }
        
        internal static string EMPTY_FOLDER_NAME_ERROR {
            get {
                return ResourceManager.GetString("EMPTY_FOLDER_NAME_ERROR", resourceCulture);
            }
        }
        
        internal static string EMPTY_PASSWORD_WARNING {
            get {
                return ResourceManager.GetString("EMPTY_PASSWORD_WARNING", resourceCulture);
            }
        }
        
        internal static string ENABLE_ALL {
            get {
                return ResourceManager.GetString("ENABLE_ALL", resourceCulture);
            }
        }
        
        internal static string ENABLE_LFSO_TRACING {
            get {
                return ResourceManager.GetString("ENABLE_LFSO_TRACING", resourceCulture);
            }
        }
        
        internal static string ENABLE_SSL {
            get {
                return ResourceManager.GetString("ENABLE_SSL", resourceCulture);
            }
        }
        
        internal static string ENABLE_STEMMING_MSG {
            get {
                return ResourceManager.GetString("ENABLE_STEMMING_MSG", resourceCulture);
            }
        }
        
        internal static string ENABLE_THUMBNAIL_VIEW {
            get {
                return ResourceManager.GetString("ENABLE_THUMBNAIL_VIEW", resourceCulture);
            }
        }
        
        internal static string ENABLE_VERSIONING {
            get {
                return ResourceManager.GetString("ENABLE_VERSIONING", resourceCulture);
            }
        }
        
        internal static string ENABLE_WINHTTP_TRACING {
            get {
                return ResourceManager.GetString("ENABLE_WINHTTP_TRACING", resourceCulture);
            }
        }
        
        internal static string ENABLED {
            get {
                return ResourceManager.GetString("ENABLED", resourceCulture);
            }
        }
        
        internal static string ENCRYPT {
            get {
                return ResourceManager.GetString("ENCRYPT", resourceCulture);
            }
        }
        
        internal static string ENDED {
            get {
                return ResourceManager.GetString("ENDED", resourceCulture);
            }
        }
        
        internal static string ENDS_WITH {
            get {
                return ResourceManager.GetString("ENDS_WITH", resourceCulture);
            }
        }
        
        internal static string ENFORCE_NSA_SUITE_B {
            get {
                return ResourceManager.GetString("ENFORCE_NSA_SUITE_B", resourceCulture);
            }
        }
        
        internal static string ENGINE {
            get {
                return ResourceManager.GetString("ENGINE", resourceCulture);
            }
        }
        
        internal static string ENTER_A_DATE {
            get {
                return ResourceManager.GetString("ENTER_A_DATE", resourceCulture);
            }
        }
        
        internal static string ENTER_A_FILE_EXTENSION_PROMPT {
            get {
                return ResourceManager.GetString("ENTER_A_FILE_EXTENSION_PROMPT", resourceCulture);
            }
        }
        
        internal static string ENTER_A_NAME {
            get {
                return ResourceManager.GetString("ENTER_A_NAME", resourceCulture);
            }
        }
        
        internal static string ENTER_A_NEW_NAME_PROMPT {
            get {
                return ResourceManager.GetString("ENTER_A_NEW_NAME_PROMPT", resourceCulture);
            }
        }
        
        internal static string ENTER_FREEZE_REASON {
            get {
                return ResourceManager.GetString("ENTER_FREEZE_REASON", resourceCulture);
            }
        }
        
        internal static string ENTER_FREEZE_REASON_SINGLE {
            get {
                return ResourceManager.GetString("ENTER_FREEZE_REASON_SINGLE", resourceCulture);
            }
        }
        
        internal static string ENTER_PASSWORD_PROMPT {
            get {
                return ResourceManager.GetString("ENTER_PASSWORD_PROMPT", resourceCulture);
            }
        }
        
        internal static string ENTER_PDF_PASSWORD {
            get {
                return ResourceManager.GetString("ENTER_PDF_PASSWORD", resourceCulture);
            }
        }
        
        internal static string ENTER_PDF_PASSWORD_PROMPT {
            get {
                return ResourceManager.GetString("ENTER_PDF_PASSWORD_PROMPT", resourceCulture);
            }
        }
        
        internal static string ENTER_SAVED_SEARCH_NAME {
            get {
                return ResourceManager.GetString("ENTER_SAVED_SEARCH_NAME", resourceCulture);
            }
        }
        
        internal static string ENTER_SEARCH_CRITERIA {
            get {
                return ResourceManager.GetString("ENTER_SEARCH_CRITERIA", resourceCulture);
            }
        }
        
        internal static string ENTERED_COLUMN_PROFILE_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("ENTERED_COLUMN_PROFILE_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        internal static string ENTIRE_DOCUMENT {
            get {
                return ResourceManager.GetString("ENTIRE_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string ENTIRE_REPOSITORY {
            get {
                return ResourceManager.GetString("ENTIRE_REPOSITORY", resourceCulture);
            }
        }
        
        internal static string ENTRIES_FAILED_TO_DELETE_FORMATTER {
            get {
                return ResourceManager.GetString("ENTRIES_FAILED_TO_DELETE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string ENTRIES_LOWERCASE {
            get {
                return ResourceManager.GetString("ENTRIES_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string ENTRIES_PER_PAGE {
            get {
                return ResourceManager.GetString("ENTRIES_PER_PAGE", resourceCulture);
            }
        }
        
        internal static string ENTRIES_TITLE {
            get {
                return ResourceManager.GetString("ENTRIES_TITLE", resourceCulture);
            }
        }
        
        internal static string ENTRIES_XYZ_RECYCLED {
            get {
                return ResourceManager.GetString("ENTRIES_XYZ_RECYCLED", resourceCulture);
            }
        }
        
        internal static string ENTRY_BEING_EDITED {
            get {
                return ResourceManager.GetString("ENTRY_BEING_EDITED", resourceCulture);
            }
        }
        
        internal static string ENTRY_CANNOT_BE_NULL {
            get {
                return ResourceManager.GetString("ENTRY_CANNOT_BE_NULL", resourceCulture);
            }
        }
        
        internal static string ENTRY_CONTENTS_HEADER {
            get {
                return ResourceManager.GetString("ENTRY_CONTENTS_HEADER", resourceCulture);
            }
        }
        
        internal static string ENTRY_DISPLAY {
            get {
                return ResourceManager.GetString("ENTRY_DISPLAY", resourceCulture);
            }
        }
        
        internal static string ENTRY_ID {
            get {
                return ResourceManager.GetString("ENTRY_ID", resourceCulture);
            }
        }
        
        internal static string ENTRY_ID_PROMPT {
            get {
                return ResourceManager.GetString("ENTRY_ID_PROMPT", resourceCulture);
            }
        }
        
        internal static string ENTRY_ID_SELECT_OPTION {
            get {
                return ResourceManager.GetString("ENTRY_ID_SELECT_OPTION", resourceCulture);
            }
        }
        
        internal static string ENTRY_IS_LOCKED {
            get {
                return ResourceManager.GetString("ENTRY_IS_LOCKED", resourceCulture);
            }
        }
        
        internal static string ENTRY_LISTING_WEB_PART_DESCRIPTION {
            get {
                return ResourceManager.GetString("ENTRY_LISTING_WEB_PART_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string ENTRY_LOCKED_NO_ACTION {
            get {
                return ResourceManager.GetString("ENTRY_LOCKED_NO_ACTION", resourceCulture);
            }
        }
        
        internal static string ENTRY_LOWERCASE {
            get {
                return ResourceManager.GetString("ENTRY_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string ENTRY_NAME_CANNOT_BE_EMPTY {
            get {
                return ResourceManager.GetString("ENTRY_NAME_CANNOT_BE_EMPTY", resourceCulture);
            }
        }
        
        internal static string ENTRY_NAME_PROMPT {
            get {
                return ResourceManager.GetString("ENTRY_NAME_PROMPT", resourceCulture);
            }
        }
        
        internal static string ENTRY_NAME_TITLE {
            get {
                return ResourceManager.GetString("ENTRY_NAME_TITLE", resourceCulture);
            }
        }
        
        internal static string ENTRY_NAMES {
            get {
                return ResourceManager.GetString("ENTRY_NAMES", resourceCulture);
            }
        }
        
        internal static string ENTRY_NOT_FOUND {
            get {
                return ResourceManager.GetString("ENTRY_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ENTRY_PICKER_ERR_MSG_MULTIPLE {
            get {
                return ResourceManager.GetString("ENTRY_PICKER_ERR_MSG_MULTIPLE", resourceCulture);
            }
        }
        
        internal static string ENTRY_PICKER_ERR_MSG_SINGLE {
            get {
                return ResourceManager.GetString("ENTRY_PICKER_ERR_MSG_SINGLE", resourceCulture);
            }
        }
        
        internal static string ENTRY_PICKER_EXCLUDE_ERROR_MSG {
            get {
                return ResourceManager.GetString("ENTRY_PICKER_EXCLUDE_ERROR_MSG", resourceCulture);
            }
        }
        
        internal static string ENTRY_PROPERTIES {
            get {
                return ResourceManager.GetString("ENTRY_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string ENTRY_TYPE {
            get {
                return ResourceManager.GetString("ENTRY_TYPE", resourceCulture);
            }
        }
        
        internal static string ENTRY_TYPE_DOCUMENT {
            get {
                return ResourceManager.GetString("ENTRY_TYPE_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string ENTRY_TYPE_EDOC {
            get {
                return ResourceManager.GetString("ENTRY_TYPE_EDOC", resourceCulture);
            }
        }
        
        internal static string ENTRY_TYPE_FOLDER {
            get {
                return ResourceManager.GetString("ENTRY_TYPE_FOLDER", resourceCulture);
            }
        }
        
        internal static string ENTRY_TYPE_FULLENTRY {
            get {
                return ResourceManager.GetString("ENTRY_TYPE_FULLENTRY", resourceCulture);
            }
        }
        
        internal static string ENTRY_TYPE_PAGE {
            get {
                return ResourceManager.GetString("ENTRY_TYPE_PAGE", resourceCulture);
            }
        }
        
        internal static string ENTRY_TYPE_SERIES {
            get {
                return ResourceManager.GetString("ENTRY_TYPE_SERIES", resourceCulture);
            }
        }
        
        internal static string ENTRY_TYPE_SHORTCUT {
            get {
                return ResourceManager.GetString("ENTRY_TYPE_SHORTCUT", resourceCulture);
            }
        }
        
        internal static string ENTRY_TYPES_TO_RETURN {
            get {
                return ResourceManager.GetString("ENTRY_TYPES_TO_RETURN", resourceCulture);
            }
        }
        
        internal static string ENTRY_X_RECYCLED {
            get {
                return ResourceManager.GetString("ENTRY_X_RECYCLED", resourceCulture);
            }
        }
        
        internal static string ENTRY_X_SELECTED_FOR_MIGRATION_FORMATTER {
            get {
                return ResourceManager.GetString("ENTRY_X_SELECTED_FOR_MIGRATION_FORMATTER", resourceCulture);
            }
        }
        
        internal static string ERASER {
            get {
                return ResourceManager.GetString("ERASER", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_EXTRACT_TEXT_FROZEN_REC {
            get {
                return ResourceManager.GetString("ERR_CANNOT_EXTRACT_TEXT_FROZEN_REC", resourceCulture);
            }
        }
        
        internal static string ERR_DIST_LIST {
            get {
                return ResourceManager.GetString("ERR_DIST_LIST", resourceCulture);
            }
        }
        
        internal static string ERR_OWNER_PW_DIFF {
            get {
                return ResourceManager.GetString("ERR_OWNER_PW_DIFF", resourceCulture);
            }
        }
        
        internal static string ERR_OWNER_PW_REQ {
            get {
                return ResourceManager.GetString("ERR_OWNER_PW_REQ", resourceCulture);
            }
        }
        
        internal static string ERR_SAVE_ANNOTATIONS {
            get {
                return ResourceManager.GetString("ERR_SAVE_ANNOTATIONS", resourceCulture);
            }
        }
        
        internal static string ERR_SELECT_GROUP_WATERMARK {
            get {
                return ResourceManager.GetString("ERR_SELECT_GROUP_WATERMARK", resourceCulture);
            }
        }
        
        internal static string ERR_START_BP {
            get {
                return ResourceManager.GetString("ERR_START_BP", resourceCulture);
            }
        }
        
        internal static string ERR_START_BP2 {
            get {
                return ResourceManager.GetString("ERR_START_BP2", resourceCulture);
            }
        }
        
        internal static string ERR_USER_PW_DIFF {
            get {
                return ResourceManager.GetString("ERR_USER_PW_DIFF", resourceCulture);
            }
        }
        
        internal static string ERROR {
            get {
                return ResourceManager.GetString("ERROR", resourceCulture);
            }
        }
        
        internal static string ERROR_BITMAP_TOO_BIG_1 {
            get {
                return ResourceManager.GetString("ERROR_BITMAP_TOO_BIG_1", resourceCulture);
            }
        }
        
        internal static string ERROR_BITMAP_TOO_BIG_2 {
            get {
                return ResourceManager.GetString("ERROR_BITMAP_TOO_BIG_2", resourceCulture);
            }
        }
        
        internal static string ERROR_BORDER_WIDTH_NOT_NUMBER {
            get {
                return ResourceManager.GetString("ERROR_BORDER_WIDTH_NOT_NUMBER", resourceCulture);
            }
        }
        
        internal static string ERROR_BORDER_WIDTH_OUT_OF_RANGE_FORMATTER {
            get {
                return ResourceManager.GetString("ERROR_BORDER_WIDTH_OUT_OF_RANGE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string ERROR_CANNOT_VERSION_ONE_OR_MORE_DOCS {
            get {
                return ResourceManager.GetString("ERROR_CANNOT_VERSION_ONE_OR_MORE_DOCS", resourceCulture);
            }
        }
        
        internal static string ERROR_CONTACT_ADMIN_HELP {
            get {
                return ResourceManager.GetString("ERROR_CONTACT_ADMIN_HELP", resourceCulture);
            }
        }
        
        internal static string ERROR_DOC_CREATION_FAILED {
            get {
                return ResourceManager.GetString("ERROR_DOC_CREATION_FAILED", resourceCulture);
            }
        }
        
        internal static string ERROR_DOCUMENT_ALREADY_IN_LINKED_GROUP {
            get {
                return ResourceManager.GetString("ERROR_DOCUMENT_ALREADY_IN_LINKED_GROUP", resourceCulture);
            }
        }
        
        internal static string ERROR_DURING_UPDATE_X_FORMATTER {
            get {
                return ResourceManager.GetString("ERROR_DURING_UPDATE_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string ERROR_EMAIL_ATTACH {
            get {
                return ResourceManager.GetString("ERROR_EMAIL_ATTACH", resourceCulture);
            }
        }
        
        internal static string ERROR_EMPTY_NEW_FOLDER_NAME {
            get {
                return ResourceManager.GetString("ERROR_EMPTY_NEW_FOLDER_NAME", resourceCulture);
            }
        }
        
        internal static string ERROR_ENTRY_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_ENTRY_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERROR_FONT_SIZE_NOT_NUMBER {
            get {
                return ResourceManager.GetString("ERROR_FONT_SIZE_NOT_NUMBER", resourceCulture);
            }
        }
        
        internal static string ERROR_FONT_SIZE_OUT_OF_RANGE_FORMATTER {
            get {
                return ResourceManager.GetString("ERROR_FONT_SIZE_OUT_OF_RANGE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string ERROR_GENERIC {
            get {
                return ResourceManager.GetString("ERROR_GENERIC", resourceCulture);
            }
        }
        
        internal static string ERROR_HORIZONTAL_PADDING_NOT_NUMBER {
            get {
                return ResourceManager.GetString("ERROR_HORIZONTAL_PADDING_NOT_NUMBER", resourceCulture);
            }
        }
        
        internal static string ERROR_HORIZONTAL_PADDING_OUT_OF_RANGE_FORMATTER {
            get {
                return ResourceManager.GetString("ERROR_HORIZONTAL_PADDING_OUT_OF_RANGE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string ERROR_KEY_MISMATCH {
            get {
                return ResourceManager.GetString("ERROR_KEY_MISMATCH", resourceCulture);
            }
        }
        
        internal static string ERROR_MESSAGE_FORMATTER {
            get {
                return ResourceManager.GetString("ERROR_MESSAGE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string ERROR_MULTISORT_MISSING_COLUMN {
            get {
                return ResourceManager.GetString("ERROR_MULTISORT_MISSING_COLUMN", resourceCulture);
            }
        }
        
        internal static string ERROR_MULTISORT_NO_COLUMNS {
            get {
                return ResourceManager.GetString("ERROR_MULTISORT_NO_COLUMNS", resourceCulture);
            }
        }
        
        internal static string ERROR_NEED_SETUP {
            get {
                return ResourceManager.GetString("ERROR_NEED_SETUP", resourceCulture);
            }
        }
        
        internal static string ERROR_NO_METADATA_RIGHTS_FOR_SUBFOLDERS {
            get {
                return ResourceManager.GetString("ERROR_NO_METADATA_RIGHTS_FOR_SUBFOLDERS", resourceCulture);
            }
        }
        
        internal static string ERROR_PAGE_TITLE {
            get {
                return ResourceManager.GetString("ERROR_PAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string ERROR_PROMPT {
            get {
                return ResourceManager.GetString("ERROR_PROMPT", resourceCulture);
            }
        }
        
        internal static string ERROR_SAVING_TEXT {
            get {
                return ResourceManager.GetString("ERROR_SAVING_TEXT", resourceCulture);
            }
        }
        
        internal static string ERROR_SIGNING_TOOL_IE_ONLY {
            get {
                return ResourceManager.GetString("ERROR_SIGNING_TOOL_IE_ONLY", resourceCulture);
            }
        }
        
        internal static string ERROR_STAMP_NAME_EMPTY {
            get {
                return ResourceManager.GetString("ERROR_STAMP_NAME_EMPTY", resourceCulture);
            }
        }
        
        internal static string ERROR_STAMP_TEXT_EMPTY {
            get {
                return ResourceManager.GetString("ERROR_STAMP_TEXT_EMPTY", resourceCulture);
            }
        }
        
        internal static string ERROR_UNABLE_TO_DELETE_SIGNATURE {
            get {
                return ResourceManager.GetString("ERROR_UNABLE_TO_DELETE_SIGNATURE", resourceCulture);
            }
        }
        
        internal static string ERROR_VERT_PADDING_NOT_NUMBER {
            get {
                return ResourceManager.GetString("ERROR_VERT_PADDING_NOT_NUMBER", resourceCulture);
            }
        }
        
        internal static string ERROR_VERT_PADDING_OUT_OF_RANGE_FORMATTER {
            get {
                return ResourceManager.GetString("ERROR_VERT_PADDING_OUT_OF_RANGE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string EVENT {
            get {
                return ResourceManager.GetString("EVENT", resourceCulture);
            }
        }
        
        internal static string EVENT_DATE_SET_NOT_ELIGIBLE_FOR_CUTOFF {
            get {
                return ResourceManager.GetString("EVENT_DATE_SET_NOT_ELIGIBLE_FOR_CUTOFF", resourceCulture);
            }
        }
        
        internal static string EVENT_LOG_LEVEL {
            get {
                return ResourceManager.GetString("EVENT_LOG_LEVEL", resourceCulture);
            }
        }
        
        internal static string EVENT_PROJECTION_ERROR {
            get {
                return ResourceManager.GetString("EVENT_PROJECTION_ERROR", resourceCulture);
            }
        }
        
        internal static string EVENT_TYPE {
            get {
                return ResourceManager.GetString("EVENT_TYPE", resourceCulture);
            }
        }
        
        internal static string EVERYONE {
            get {
                return ResourceManager.GetString("EVERYONE", resourceCulture);
            }
        }
        
        internal static string EVERYONE_GROUP_BYPASS_BROWSER_WARNING_1 {
            get {
                return ResourceManager.GetString("EVERYONE_GROUP_BYPASS_BROWSER_WARNING_1", resourceCulture);
            }
        }
        
        internal static string EVERYONE_GROUP_BYPASS_BROWSER_WARNING_2 {
            get {
                return ResourceManager.GetString("EVERYONE_GROUP_BYPASS_BROWSER_WARNING_2", resourceCulture);
            }
        }
        
        internal static string EWS_AUTODISCOVER_DIALOG_DESCRIPTION {
            get {
                return ResourceManager.GetString("EWS_AUTODISCOVER_DIALOG_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string EWS_AUTODISCOVER_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("EWS_AUTODISCOVER_DIALOG_TITLE", resourceCulture);
            }
        }
        
        internal static string EWS_LOCATION_HEADER {
            get {
                return ResourceManager.GetString("EWS_LOCATION_HEADER", resourceCulture);
            }
        }
        
        internal static string EWS_REQUIRES_GR_EX2007_NOTE {
            get {
                return ResourceManager.GetString("EWS_REQUIRES_GR_EX2007_NOTE", resourceCulture);
            }
        }
        
        internal static string EXACTLY {
            get {
                return ResourceManager.GetString("EXACTLY", resourceCulture);
            }
        }
        
        internal static string EXACTLY_LOWERCASE {
            get {
                return ResourceManager.GetString("EXACTLY_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string EXCEED_PDF_PAGE_LIMIT_FORMATTER {
            get {
                return ResourceManager.GetString("EXCEED_PDF_PAGE_LIMIT_FORMATTER", resourceCulture);
            }
        }
        
        internal static string EXCHANGE_PASSWORD_REQUIRED_HEADER {
            get {
                return ResourceManager.GetString("EXCHANGE_PASSWORD_REQUIRED_HEADER", resourceCulture);
            }
        }
        
        internal static string EXPAND_FOLDER_ALL {
            get {
                return ResourceManager.GetString("EXPAND_FOLDER_ALL", resourceCulture);
            }
        }
        
        internal static string EXPIRES_ON_TITLE {
            get {
                return ResourceManager.GetString("EXPIRES_ON_TITLE", resourceCulture);
            }
        }
        
        internal static string EXPORT {
            get {
                return ResourceManager.GetString("EXPORT", resourceCulture);
            }
        }
        
        internal static string EXPORT_BRIEFCASE {
            get {
                return ResourceManager.GetString("EXPORT_BRIEFCASE", resourceCulture);
            }
        }
        
        internal static string EXPORT_DISPLAY_TITLE {
            get {
                return ResourceManager.GetString("EXPORT_DISPLAY_TITLE", resourceCulture);
            }
        }
        
        internal static string EXPORT_ELECTRONIC_DOCUMENT {
            get {
                return ResourceManager.GetString("EXPORT_ELECTRONIC_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string EXPORT_ELECTRONIC_FILE {
            get {
                return ResourceManager.GetString("EXPORT_ELECTRONIC_FILE", resourceCulture);
            }
        }
        
        internal static string EXPORT_ELECTRONIC_FILE_AND_DOWNLOAD {
            get {
                return ResourceManager.GetString("EXPORT_ELECTRONIC_FILE_AND_DOWNLOAD", resourceCulture);
            }
        }
        
        internal static string EXPORT_ELECTRONIC_FILE_VERSION {
            get {
                return ResourceManager.GetString("EXPORT_ELECTRONIC_FILE_VERSION", resourceCulture);
            }
        }
        
        internal static string EXPORT_FILE_FORMATTER {
            get {
                return ResourceManager.GetString("EXPORT_FILE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string EXPORT_FILE_PLAN_DISPOSITION_INSTRUCTION {
            get {
                return ResourceManager.GetString("EXPORT_FILE_PLAN_DISPOSITION_INSTRUCTION", resourceCulture);
            }
        }
        
        internal static string EXPORT_FOLDER_CONTENTS {
            get {
                return ResourceManager.GetString("EXPORT_FOLDER_CONTENTS", resourceCulture);
            }
        }
        
        internal static string EXPORT_FOR_ACCESSION {
            get {
                return ResourceManager.GetString("EXPORT_FOR_ACCESSION", resourceCulture);
            }
        }
        
        internal static string EXPORT_FOR_TRANSFER {
            get {
                return ResourceManager.GetString("EXPORT_FOR_TRANSFER", resourceCulture);
            }
        }
        
        internal static string EXPORT_HILIGHTS_COLOR {
            get {
                return ResourceManager.GetString("EXPORT_HILIGHTS_COLOR", resourceCulture);
            }
        }
        
        internal static string EXPORT_IMAGE {
            get {
                return ResourceManager.GetString("EXPORT_IMAGE", resourceCulture);
            }
        }
        
        internal static string EXPORT_IMAGE_VERSION {
            get {
                return ResourceManager.GetString("EXPORT_IMAGE_VERSION", resourceCulture);
            }
        }
        
        internal static string EXPORT_LISTING {
            get {
                return ResourceManager.GetString("EXPORT_LISTING", resourceCulture);
            }
        }
        
        internal static string EXPORT_LOG {
            get {
                return ResourceManager.GetString("EXPORT_LOG", resourceCulture);
            }
        }
        
        internal static string EXPORT_MULTI_FROM_SAME_DOC_PROMPT {
            get {
                return ResourceManager.GetString("EXPORT_MULTI_FROM_SAME_DOC_PROMPT", resourceCulture);
            }
        }
        
        internal static string EXPORT_MULTIPLE_AS_MULTIPAGE_TIFF {
            get {
                return ResourceManager.GetString("EXPORT_MULTIPLE_AS_MULTIPAGE_TIFF", resourceCulture);
            }
        }
        
        internal static string EXPORT_OBJECT_FORMATTER {
            get {
                return ResourceManager.GetString("EXPORT_OBJECT_FORMATTER", resourceCulture);
            }
        }
        
        internal static string EXPORT_OUTLOOK_MSG {
            get {
                return ResourceManager.GetString("EXPORT_OUTLOOK_MSG", resourceCulture);
            }
        }
        
        internal static string EXPORT_PAGES {
            get {
                return ResourceManager.GetString("EXPORT_PAGES", resourceCulture);
            }
        }
        
        internal static string EXPORT_PDF {
            get {
                return ResourceManager.GetString("EXPORT_PDF", resourceCulture);
            }
        }
        
        internal static string EXPORT_PROMPT {
            get {
                return ResourceManager.GetString("EXPORT_PROMPT", resourceCulture);
            }
        }
        
        internal static string EXPORT_SEARCH_RESULT_FORMATTER {
            get {
                return ResourceManager.GetString("EXPORT_SEARCH_RESULT_FORMATTER", resourceCulture);
            }
        }
        
        internal static string EXPORT_SEARCH_RESULTS {
            get {
                return ResourceManager.GetString("EXPORT_SEARCH_RESULTS", resourceCulture);
            }
        }
        
        internal static string EXPORT_SETTINGS {
            get {
                return ResourceManager.GetString("EXPORT_SETTINGS", resourceCulture);
            }
        }
        
        internal static string EXPORT_SETTINGS_NOTE_FORMATTER {
            get {
                return ResourceManager.GetString("EXPORT_SETTINGS_NOTE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string EXPORT_STATUS_DOWNLOADING {
            get {
                return ResourceManager.GetString("EXPORT_STATUS_DOWNLOADING", resourceCulture);
            }
        }
        
        internal static string EXPORT_STATUS_EXPORTED {
            get {
                return ResourceManager.GetString("EXPORT_STATUS_EXPORTED", resourceCulture);
            }
        }
        
        internal static string EXPORT_STATUS_EXPORTING {
            get {
                return ResourceManager.GetString("EXPORT_STATUS_EXPORTING", resourceCulture);
            }
        }
        
        internal static string EXPORT_STATUS_FAILED {
            get {
                return ResourceManager.GetString("EXPORT_STATUS_FAILED", resourceCulture);
            }
        }
        
        internal static string EXPORT_STATUS_FINISHED {
            get {
                return ResourceManager.GetString("EXPORT_STATUS_FINISHED", resourceCulture);
            }
        }
        
        internal static string EXPORT_STATUS_NEED_AUDIT_REASON {
            get {
                return ResourceManager.GetString("EXPORT_STATUS_NEED_AUDIT_REASON", resourceCulture);
            }
        }
        
        internal static string EXPORT_STATUS_NOT_STARTED {
            get {
                return ResourceManager.GetString("EXPORT_STATUS_NOT_STARTED", resourceCulture);
            }
        }
        
        internal static string EXPORT_STATUS_UNKNOWN {
            get {
                return ResourceManager.GetString("EXPORT_STATUS_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string EXPORT_STATUS_WAITING_WATERMARK_SELECTION {
            get {
                return ResourceManager.GetString("EXPORT_STATUS_WAITING_WATERMARK_SELECTION", resourceCulture);
            }
        }
        
        internal static string EXPORT_TEXT {
            get {
                return ResourceManager.GetString("EXPORT_TEXT", resourceCulture);
            }
        }
        
        internal static string EXPORT_TEXT_VERSION {
            get {
                return ResourceManager.GetString("EXPORT_TEXT_VERSION", resourceCulture);
            }
        }
        
        internal static string EXPORT_TRANSFER_DIALOG_MESSAGE {
            get {
                return ResourceManager.GetString("EXPORT_TRANSFER_DIALOG_MESSAGE", resourceCulture);
            }
        }
        
        internal static string EXPORT_XMLFILE_NAME {
            get {
                return ResourceManager.GetString("EXPORT_XMLFILE_NAME", resourceCulture);
            }
        }
        
        internal static string EXPORT_ZIP_PICKER_PAGE_TITLE {
            get {
                return ResourceManager.GetString("EXPORT_ZIP_PICKER_PAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string ExportImagePagePrefix_DEFAULT {
            get {
                return ResourceManager.GetString("ExportImagePagePrefix_DEFAULT", resourceCulture);
            }
        }
        
        internal static string EXPORTTYPE_BRIEFCASE {
            get {
                return ResourceManager.GetString("EXPORTTYPE_BRIEFCASE", resourceCulture);
            }
        }
        
        internal static string EXPORTTYPE_ELECTRONICFILE {
            get {
                return ResourceManager.GetString("EXPORTTYPE_ELECTRONICFILE", resourceCulture);
            }
        }
    }
}
