namespace Obnevio.WebAccess.Resources {
    internal partial class WebAccessStrings {
        
        internal static string CMD_PUT_UNDER_VERSION_CONTROL {
            get {
                return ResourceManager.GetString("CMD_PUT_UNDER_VERSION_CONTROL", resourceCulture);
            }
        }
        
        internal static string CMD_RECENT_DOCUMENTS {
            get {
                return ResourceManager.GetString("CMD_RECENT_DOCUMENTS", resourceCulture);
            }
        }
        
        internal static string CMD_RECORD_MANAGEMENT {
            get {
                return ResourceManager.GetString("CMD_RECORD_MANAGEMENT", resourceCulture);
            }
        }
        
        internal static string CMD_RECORD_MANAGEMENT_ACTIONS {
            get {
                return ResourceManager.GetString("CMD_RECORD_MANAGEMENT_ACTIONS", resourceCulture);
            }
        }
        
        internal static string CMD_RECORD_MANAGEMENT_PROPERTIES {
            get {
                return ResourceManager.GetString("CMD_RECORD_MANAGEMENT_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string CMD_RECORDS {
            get {
                return ResourceManager.GetString("CMD_RECORDS", resourceCulture);
            }
        }
        
        internal static string CMD_RECTANGLE {
            get {
                return ResourceManager.GetString("CMD_RECTANGLE", resourceCulture);
            }
        }
        
        internal static string CMD_RECYCLED_ENTRIES {
            get {
                return ResourceManager.GetString("CMD_RECYCLED_ENTRIES", resourceCulture);
            }
        }
        
        internal static string CMD_REDACTION {
            get {
                return ResourceManager.GetString("CMD_REDACTION", resourceCulture);
            }
        }
        
        internal static string CMD_REDO {
            get {
                return ResourceManager.GetString("CMD_REDO", resourceCulture);
            }
        }
        
        internal static string CMD_RENAME {
            get {
                return ResourceManager.GetString("CMD_RENAME", resourceCulture);
            }
        }
        
        internal static string CMD_REVIEW_VITAL_RECORDS {
            get {
                return ResourceManager.GetString("CMD_REVIEW_VITAL_RECORDS", resourceCulture);
            }
        }
        
        internal static string CMD_RIGHT_TO_LEFT {
            get {
                return ResourceManager.GetString("CMD_RIGHT_TO_LEFT", resourceCulture);
            }
        }
        
        internal static string CMD_ROTATE_LEFT {
            get {
                return ResourceManager.GetString("CMD_ROTATE_LEFT", resourceCulture);
            }
        }
        
        internal static string CMD_ROTATE_RIGHT {
            get {
                return ResourceManager.GetString("CMD_ROTATE_RIGHT", resourceCulture);
            }
        }
        
        internal static string CMD_ROUNDED_RECTANGLE {
            get {
                return ResourceManager.GetString("CMD_ROUNDED_RECTANGLE", resourceCulture);
            }
        }
        
        internal static string CMD_SAVE {
            get {
                return ResourceManager.GetString("CMD_SAVE", resourceCulture);
            }
        }
        
        internal static string CMD_SAVE_AS {
            get {
                return ResourceManager.GetString("CMD_SAVE_AS", resourceCulture);
            }
        }
        
        internal static string CMD_SAVE_NEW_DOC_IN_LINK_GROUP {
            get {
                return ResourceManager.GetString("CMD_SAVE_NEW_DOC_IN_LINK_GROUP", resourceCulture);
            }
        }
        
        internal static string CMD_SAVE_NEW_DOCUMENT {
            get {
                return ResourceManager.GetString("CMD_SAVE_NEW_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string CMD_SAVE_NEW_VERSION {
            get {
                return ResourceManager.GetString("CMD_SAVE_NEW_VERSION", resourceCulture);
            }
        }
        
        internal static string CMD_SCAN_EXPAND {
            get {
                return ResourceManager.GetString("CMD_SCAN_EXPAND", resourceCulture);
            }
        }
        
        internal static string CMD_SCAN_PAGES_EXPAND {
            get {
                return ResourceManager.GetString("CMD_SCAN_PAGES_EXPAND", resourceCulture);
            }
        }
        
        internal static string CMD_SEARCH_RESULTS {
            get {
                return ResourceManager.GetString("CMD_SEARCH_RESULTS", resourceCulture);
            }
        }
        
        internal static string CMD_SELECTION_TOOL {
            get {
                return ResourceManager.GetString("CMD_SELECTION_TOOL", resourceCulture);
            }
        }
        
        internal static string CMD_SEND_EMAIL {
            get {
                return ResourceManager.GetString("CMD_SEND_EMAIL", resourceCulture);
            }
        }
        
        internal static string CMD_SEND_EMAIL_EDOC {
            get {
                return ResourceManager.GetString("CMD_SEND_EMAIL_EDOC", resourceCulture);
            }
        }
        
        internal static string CMD_SEND_EMAIL_EDOC_LBL_DOCUMENT {
            get {
                return ResourceManager.GetString("CMD_SEND_EMAIL_EDOC_LBL_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string CMD_SEND_EMAIL_PAGES {
            get {
                return ResourceManager.GetString("CMD_SEND_EMAIL_PAGES", resourceCulture);
            }
        }
        
        internal static string CMD_SHOW_HIDE_ANNOTATIONS {
            get {
                return ResourceManager.GetString("CMD_SHOW_HIDE_ANNOTATIONS", resourceCulture);
            }
        }
        
        internal static string CMD_SIGN_DOCUMENT {
            get {
                return ResourceManager.GetString("CMD_SIGN_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string CMD_STAMP {
            get {
                return ResourceManager.GetString("CMD_STAMP", resourceCulture);
            }
        }
        
        internal static string CMD_STICKY_NOTE {
            get {
                return ResourceManager.GetString("CMD_STICKY_NOTE", resourceCulture);
            }
        }
        
        internal static string CMD_STRIKETHROUGH {
            get {
                return ResourceManager.GetString("CMD_STRIKETHROUGH", resourceCulture);
            }
        }
        
        internal static string CMD_TASKS {
            get {
                return ResourceManager.GetString("CMD_TASKS", resourceCulture);
            }
        }
        
        internal static string CMD_TEXT_BOX {
            get {
                return ResourceManager.GetString("CMD_TEXT_BOX", resourceCulture);
            }
        }
        
        internal static string CMD_TEXT_EXPAND {
            get {
                return ResourceManager.GetString("CMD_TEXT_EXPAND", resourceCulture);
            }
        }
        
        internal static string CMD_TOOLS {
            get {
                return ResourceManager.GetString("CMD_TOOLS", resourceCulture);
            }
        }
        
        internal static string CMD_TOP_TO_BOTTOM {
            get {
                return ResourceManager.GetString("CMD_TOP_TO_BOTTOM", resourceCulture);
            }
        }
        
        internal static string CMD_UNDERLINE {
            get {
                return ResourceManager.GetString("CMD_UNDERLINE", resourceCulture);
            }
        }
        
        internal static string CMD_UNDO {
            get {
                return ResourceManager.GetString("CMD_UNDO", resourceCulture);
            }
        }
        
        internal static string CMD_UNDO_CHECK_OUT {
            get {
                return ResourceManager.GetString("CMD_UNDO_CHECK_OUT", resourceCulture);
            }
        }
        
        internal static string CMD_UPLOAD_NEW_VERSION {
            get {
                return ResourceManager.GetString("CMD_UPLOAD_NEW_VERSION", resourceCulture);
            }
        }
        
        internal static string CMD_VALIDATE_SIGNATURES {
            get {
                return ResourceManager.GetString("CMD_VALIDATE_SIGNATURES", resourceCulture);
            }
        }
        
        internal static string CMD_VERSION_HISTORY {
            get {
                return ResourceManager.GetString("CMD_VERSION_HISTORY", resourceCulture);
            }
        }
        
        internal static string CMD_VERSION_TRACKING {
            get {
                return ResourceManager.GetString("CMD_VERSION_TRACKING", resourceCulture);
            }
        }
        
        internal static string CMD_VERSIONING {
            get {
                return ResourceManager.GetString("CMD_VERSIONING", resourceCulture);
            }
        }
        
        internal static string CMD_VERSIONING_CHECK_IN {
            get {
                return ResourceManager.GetString("CMD_VERSIONING_CHECK_IN", resourceCulture);
            }
        }
        
        internal static string CMD_VERSIONING_CHECK_OUT {
            get {
                return ResourceManager.GetString("CMD_VERSIONING_CHECK_OUT", resourceCulture);
            }
        }
        
        internal static string CMD_VERSIONING_UNDO_CHECK_OUT {
            get {
                return ResourceManager.GetString("CMD_VERSIONING_UNDO_CHECK_OUT", resourceCulture);
            }
        }
        
        internal static string CMD_VIEW {
            get {
                return ResourceManager.GetString("CMD_VIEW", resourceCulture);
            }
        }
        
        internal static string CMD_VIEW_FIELDS {
            get {
                return ResourceManager.GetString("CMD_VIEW_FIELDS", resourceCulture);
            }
        }
        
        internal static string CMD_VIEW_OFFICE_DOC {
            get {
                return ResourceManager.GetString("CMD_VIEW_OFFICE_DOC", resourceCulture);
            }
        }
        
        internal static string CMD_VIEW_SIGNATURES {
            get {
                return ResourceManager.GetString("CMD_VIEW_SIGNATURES", resourceCulture);
            }
        }
        
        internal static string CMD_ZOOM_IN {
            get {
                return ResourceManager.GetString("CMD_ZOOM_IN", resourceCulture);
            }
        }
        
        internal static string CMD_ZOOM_OUT {
            get {
                return ResourceManager.GetString("CMD_ZOOM_OUT", resourceCulture);
            }
        }
        
        internal static string CMD_ZOOM_TOOL {
            get {
                return ResourceManager.GetString("CMD_ZOOM_TOOL", resourceCulture);
            }
        }
        
        internal static string CMDNAME_MUST_BE_COPY_OR_CUT {
            get {
                return ResourceManager.GetString("CMDNAME_MUST_BE_COPY_OR_CUT", resourceCulture);
            }
        }
        
        internal static string CODE {
            get {
                return ResourceManager.GetString("CODE", resourceCulture);
            }
        }
        
        internal static string CODE_PROMPT {
            get {
                return ResourceManager.GetString("CODE_PROMPT", resourceCulture);
            }
        }
        
        internal static string COLLAPSE_FOLDER_ALL {
            get {
                return ResourceManager.GetString("COLLAPSE_FOLDER_ALL", resourceCulture);
            }
        }
        
        internal static string COLLATION_FORMAT {
            get {
                return ResourceManager.GetString("COLLATION_FORMAT", resourceCulture);
            }
        }
        
        internal static string COLLATION_SEARCH_HEADER {
            get {
                return ResourceManager.GetString("COLLATION_SEARCH_HEADER", resourceCulture);
            }
        }
        
        internal static string COLOR_LOSS_WARNING {
            get {
                return ResourceManager.GetString("COLOR_LOSS_WARNING", resourceCulture);
            }
        }
        
        internal static string COLUMN {
            get {
                return ResourceManager.GetString("COLUMN", resourceCulture);
            }
        }
        
        internal static string COLUMN_PROFILE_SAVE {
            get {
                return ResourceManager.GetString("COLUMN_PROFILE_SAVE", resourceCulture);
            }
        }
        
        internal static string COLUMN_PROFILES {
            get {
                return ResourceManager.GetString("COLUMN_PROFILES", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_AUTOVER_CHILDREN {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_AUTOVER_CHILDREN", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_CHECKED_OUT_BY_NAME {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_CHECKED_OUT_BY_NAME", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_CHECKED_OUT_BY_NAME2 {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_CHECKED_OUT_BY_NAME2", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_CLASSIFICATION_LEVEL {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_CLASSIFICATION_LEVEL", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_COLOR {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_COLOR", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_CREATEDATE {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_CREATEDATE", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_CREATOR_NAME {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_CREATOR_NAME", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_CREATOR_SID {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_CREATOR_SID", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_CUTOFF_CRITERION {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_CUTOFF_CRITERION", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_DISPACTION {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_DISPACTION", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_DISPLAYNAME {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_DISPLAYNAME", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_DISPTYPE {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_DISPTYPE", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_DOC_SIG_COUNT {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_DOC_SIG_COUNT", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_DOCLINK {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_DOCLINK", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_EDOC_LASTMODIFIED {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_EDOC_LASTMODIFIED", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_ELEC_SIZE {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_ELEC_SIZE", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_ENTRYTYPE {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_ENTRYTYPE", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_EXTENSION {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_EXTENSION", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_FILINGDATE {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_FILINGDATE", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_FLAGS {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_FLAGS", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_HAS_SIGNATURES {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_HAS_SIGNATURES", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_HASCHILDFOLDERS {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_HASCHILDFOLDERS", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_HIGHESTPAGE {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_HIGHESTPAGE", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_HITCOUNT {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_HITCOUNT", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_ID {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_ID", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_ISCUTOFF {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_ISCUTOFF", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_ISFROZEN {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_ISFROZEN", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_ISINDEXED {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_ISINDEXED", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_ISLATEST_VER {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_ISLATEST_VER", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_ISVITAL {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_ISVITAL", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_LAST_REVIEWDATE {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_LAST_REVIEWDATE", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_LASTDATE {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_LASTDATE", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_LATEST_REVISION {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_LATEST_REVISION", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_LINKTO {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_LINKTO", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_LINKTYPE {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_LINKTYPE", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_LOCATIONNAME {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_LOCATIONNAME", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_MIMETYPE {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_MIMETYPE", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_MODIFIER_NAME {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_MODIFIER_NAME", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_NAME {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_NAME", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_NEXT_REVIEWDATE {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_NEXT_REVIEWDATE", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_NUMPAGES {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_NUMPAGES", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_OCREDPAGES {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_OCREDPAGES", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_OWNER_NAME {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_OWNER_NAME", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_PARENTID {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_PARENTID", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_PATH {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_PATH", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_PERMISSIONS {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_PERMISSIONS", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_PERMISSIONS_RAW {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_PERMISSIONS_RAW", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_PLOCK_COMMENT {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_PLOCK_COMMENT", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_PLOCK_OWNER_NAME {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_PLOCK_OWNER_NAME", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_PLOCK_OWNER_SID {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_PLOCK_OWNER_SID", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_RELEVANCE_RANKING {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_RELEVANCE_RANKING", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_RETENTION_SCHEDULE {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_RETENTION_SCHEDULE", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_REVIEWCYCLE {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_REVIEWCYCLE", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_TAGS {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_TAGS", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_TEMPLATEID {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_TEMPLATEID", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_TEMPLATENAME {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_TEMPLATENAME", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_TOTAL_DOC_SIZE {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_TOTAL_DOC_SIZE", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_UUID {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_UUID", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_VERSION {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_VERSION", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_VERSIONED {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_VERSIONED", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_VOLUMEID {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_VOLUMEID", resourceCulture);
            }
        }
        
        internal static string COLUMN_TYPE_VOLUMENAME {
            get {
                return ResourceManager.GetString("COLUMN_TYPE_VOLUMENAME", resourceCulture);
            }
        }
        
        internal static string COLUMNS {
            get {
                return ResourceManager.GetString("COLUMNS", resourceCulture);
            }
        }
        
        internal static string COMMA {
            get {
                return ResourceManager.GetString("COMMA", resourceCulture);
            }
        }
        
        internal static string COMMA_SEPARATOR {
            get {
                return ResourceManager.GetString("COMMA_SEPARATOR", resourceCulture);
            }
        }
        
        internal static string COMMENT {
            get {
                return ResourceManager.GetString("COMMENT", resourceCulture);
            }
        }
        
        internal static string COMMENT_FORMATTER {
            get {
                return ResourceManager.GetString("COMMENT_FORMATTER", resourceCulture);
            }
        }
        
        internal static string COMMENT_HEADING {
            get {
                return ResourceManager.GetString("COMMENT_HEADING", resourceCulture);
            }
        }
        
        internal static string COMMENT_PROMPT {
            get {
                return ResourceManager.GetString("COMMENT_PROMPT", resourceCulture);
            }
        }
        
        internal static string COMMENT_TOO_LONG_ERROR {
            get {
                return ResourceManager.GetString("COMMENT_TOO_LONG_ERROR", resourceCulture);
            }
        }
        
        internal static string COMMENTS {
            get {
                return ResourceManager.GetString("COMMENTS", resourceCulture);
            }
        }
        
        internal static string COMMENTS_PROMPT {
            get {
                return ResourceManager.GetString("COMMENTS_PROMPT", resourceCulture);
            }
        }
        
        internal static string COMPARE_CHANGES {
            get {
                return ResourceManager.GetString("COMPARE_CHANGES", resourceCulture);
            }
        }
        
        internal static string COMPARE_CHANGES_TITLE {
            get {
                return ResourceManager.GetString("COMPARE_CHANGES_TITLE", resourceCulture);
            }
        }
        
        internal static string COMPARING_REV_X_AND_Y {
            get {
                return ResourceManager.GetString("COMPARING_REV_X_AND_Y", resourceCulture);
            }
        }
        
        internal static string COMPLETE_CHECKOUT_PROCESS_PROMPT {
            get {
                return ResourceManager.GetString("COMPLETE_CHECKOUT_PROCESS_PROMPT", resourceCulture);
            }
        }
        
        internal static string COMPLETED {
            get {
                return ResourceManager.GetString("COMPLETED", resourceCulture);
            }
        }
        
        internal static string CONFIG_DPS {
            get {
                return ResourceManager.GetString("CONFIG_DPS", resourceCulture);
            }
        }
        
        internal static string CONFIG_LIGS {
            get {
                return ResourceManager.GetString("CONFIG_LIGS", resourceCulture);
            }
        }
        
        internal static string CONFIG_OPTION_AUTO_LOGIN_WITH_LF_ACC {
            get {
                return ResourceManager.GetString("CONFIG_OPTION_AUTO_LOGIN_WITH_LF_ACC", resourceCulture);
            }
        }
        
        internal static string CONFIG_OPTION_AUTO_LOGIN_WITH_WIN_AUTH {
            get {
                return ResourceManager.GetString("CONFIG_OPTION_AUTO_LOGIN_WITH_WIN_AUTH", resourceCulture);
            }
        }
        
        internal static string CONFIG_OPTION_PROMPT_FOR_DOMAIN_LOGIN {
            get {
                return ResourceManager.GetString("CONFIG_OPTION_PROMPT_FOR_DOMAIN_LOGIN", resourceCulture);
            }
        }
        
        internal static string CONFIG_OPTION_PROMPT_FOR_LF_LOGIN {
            get {
                return ResourceManager.GetString("CONFIG_OPTION_PROMPT_FOR_LF_LOGIN", resourceCulture);
            }
        }
        
        internal static string CONFIG_PAGE {
            get {
                return ResourceManager.GetString("CONFIG_PAGE", resourceCulture);
            }
        }
        
        internal static string CONFIG_PAGE_ACCESS {
            get {
                return ResourceManager.GetString("CONFIG_PAGE_ACCESS", resourceCulture);
            }
        }
        
        internal static string CONFIG_WEB_ADMIN {
            get {
                return ResourceManager.GetString("CONFIG_WEB_ADMIN", resourceCulture);
            }
        }
        
        internal static string CONFIG_WIN_AUTH_WARNING_MSG_FORMATTER {
            get {
                return ResourceManager.GetString("CONFIG_WIN_AUTH_WARNING_MSG_FORMATTER", resourceCulture);
            }
        }
        
        internal static string CONFIGURATION {
            get {
                return ResourceManager.GetString("CONFIGURATION", resourceCulture);
            }
        }
        
        internal static string CONFIGURATION_ADD_PROFILE_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("CONFIGURATION_ADD_PROFILE_DIALOG_TITLE", resourceCulture);
            }
        }
        
        internal static string CONFIGURATION_HELP {
            get {
                return ResourceManager.GetString("CONFIGURATION_HELP", resourceCulture);
            }
        }
        
        internal static string CONFIGURATION_HELPER_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("CONFIGURATION_HELPER_DIALOG_TITLE", resourceCulture);
            }
        }
        
        internal static string CONFIGURATION_HELPER_DIALOG_TITLE2 {
            get {
                return ResourceManager.GetString("CONFIGURATION_HELPER_DIALOG_TITLE2", resourceCulture);
            }
        }
        
        internal static string CONFIGURATION_LOCAL_ACCESS_ONLY_ERROR {
            get {
                return ResourceManager.GetString("CONFIGURATION_LOCAL_ACCESS_ONLY_ERROR", resourceCulture);
            }
        }
        
        internal static string CONFIGURE_COLUMNS {
            get {
                return ResourceManager.GetString("CONFIGURE_COLUMNS", resourceCulture);
            }
        }
        
        internal static string CONFIGURE_DOCUMENT_VIEWER_TOOLBAR {
            get {
                return ResourceManager.GetString("CONFIGURE_DOCUMENT_VIEWER_TOOLBAR", resourceCulture);
            }
        }
        
        internal static string CONFIGURE_EMAIL_IMPORT {
            get {
                return ResourceManager.GetString("CONFIGURE_EMAIL_IMPORT", resourceCulture);
            }
        }
        
        internal static string CONFIGURE_EXPANDO {
            get {
                return ResourceManager.GetString("CONFIGURE_EXPANDO", resourceCulture);
            }
        }
        
        internal static string CONFIGURE_NOW {
            get {
                return ResourceManager.GetString("CONFIGURE_NOW", resourceCulture);
            }
        }
        
        internal static string CONFIGURE_SEARCH_COLUMNS {
            get {
                return ResourceManager.GetString("CONFIGURE_SEARCH_COLUMNS", resourceCulture);
            }
        }
        
        internal static string CONFIGURE_STAMP {
            get {
                return ResourceManager.GetString("CONFIGURE_STAMP", resourceCulture);
            }
        }
        
        internal static string CONFIRM {
            get {
                return ResourceManager.GetString("CONFIRM", resourceCulture);
            }
        }
        
        internal static string CONFIRM_ACCESSION {
            get {
                return ResourceManager.GetString("CONFIRM_ACCESSION", resourceCulture);
            }
        }
        
        internal static string CONFIRM_CHECKOUT_FROM_URL {
            get {
                return ResourceManager.GetString("CONFIRM_CHECKOUT_FROM_URL", resourceCulture);
            }
        }
        
        internal static string CONFIRM_CHECKOUT_FROM_URL_TITLE {
            get {
                return ResourceManager.GetString("CONFIRM_CHECKOUT_FROM_URL_TITLE", resourceCulture);
            }
        }
        
        internal static string CONFIRM_CREATE_NEW_FOLDER {
            get {
                return ResourceManager.GetString("CONFIRM_CREATE_NEW_FOLDER", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DELETE {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DELETE_ENTRIES {
            get {
                return ResourceManager.GetString("CONFIRM_DELETE_ENTRIES", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DOCVIEW_REFRESH_LINE1 {
            get {
                return ResourceManager.GetString("CONFIRM_DOCVIEW_REFRESH_LINE1", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DOCVIEW_REFRESH_LINE2 {
            get {
                return ResourceManager.GetString("CONFIRM_DOCVIEW_REFRESH_LINE2", resourceCulture);
            }
        }
        
        internal static string CONFIRM_DOCVIEW_REFRESH_LINE3 {
            get {
                return ResourceManager.GetString("CONFIRM_DOCVIEW_REFRESH_LINE3", resourceCulture);
            }
        }
        
        internal static string CONFIRM_MOVE_COPY {
            get {
                return ResourceManager.GetString("CONFIRM_MOVE_COPY", resourceCulture);
            }
        }
    }
}
