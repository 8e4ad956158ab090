namespace Obnevio.WebAccess.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class WebAccessStrings {
        
        internal static string RMSEARCHTYPE_PERMANENT_RECORDS_DESCRIPTION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_PERMANENT_RECORDS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_RECORD_FOLDER_NAME {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_RECORD_FOLDER_NAME", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_RECORD_FOLDER_NAME_DESCRIPTION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_RECORD_FOLDER_NAME_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_RECORDS_SERIES {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_RECORDS_SERIES", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_RECORDS_SERIES_DESCRIPTION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_RECORDS_SERIES_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_RETENTION_SCHEDULE {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_RETENTION_SCHEDULE", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_RETENTION_SCHEDULE_DESCRIPTION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_RETENTION_SCHEDULE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_VITAL_RECORDS {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_VITAL_RECORDS", resourceCulture);
            }
        }
        
        internal static string RMSEARCHTYPE_VITAL_RECORDS_DESCRIPTION {
            get {
                return ResourceManager.GetString("RMSEARCHTYPE_VITAL_RECORDS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string ROOT_FOLDER {
            get {
                return ResourceManager.GetString("ROOT_FOLDER", resourceCulture);
            }
        }
        
        internal static string ROTATE {
            get {
                return ResourceManager.GetString("ROTATE", resourceCulture);
            }
        }
        
        internal static string ROTATE_CLOCKWISE {
            get {
                return ResourceManager.GetString("ROTATE_CLOCKWISE", resourceCulture);
            }
        }
        
        internal static string ROTATE_COUNTERCLOCKWISE {
            get {
                return ResourceManager.GetString("ROTATE_COUNTERCLOCKWISE", resourceCulture);
            }
        }
        
        internal static string ROTATE_IMAGE {
            get {
                return ResourceManager.GetString("ROTATE_IMAGE", resourceCulture);
            }
        }
        
        internal static string ROTATE_LEFT {
            get {
                return ResourceManager.GetString("ROTATE_LEFT", resourceCulture);
            }
        }
        
        internal static string ROTATE_PAGE_FAILED_ERROR {
            get {
                return ResourceManager.GetString("ROTATE_PAGE_FAILED_ERROR", resourceCulture);
            }
        }
        
        internal static string ROTATE_RIGHT {
            get {
                return ResourceManager.GetString("ROTATE_RIGHT", resourceCulture);
            }
        }
        
        internal static string ROTATE_UPSIDE_DOWN {
            get {
                return ResourceManager.GetString("ROTATE_UPSIDE_DOWN", resourceCulture);
            }
        }
        
        internal static string ROTATION {
            get {
                return ResourceManager.GetString("ROTATION", resourceCulture);
            }
        }
        
        internal static string ROTATION_ANGLE_INVALID {
            get {
                return ResourceManager.GetString("ROTATION_ANGLE_INVALID", resourceCulture);
            }
        }
        
        internal static string ROTATION_ANGLE_NEGATIVE {
            get {
                return ResourceManager.GetString("ROTATION_ANGLE_NEGATIVE", resourceCulture);
            }
        }
        
        internal static string ROTATION_VALUE_NOT_VALID_MSG {
            get {
                return ResourceManager.GetString("ROTATION_VALUE_NOT_VALID_MSG", resourceCulture);
            }
        }
        
        internal static string ROUND {
            get {
                return ResourceManager.GetString("ROUND", resourceCulture);
            }
        }
        
        internal static string ROUNDED {
            get {
                return ResourceManager.GetString("ROUNDED", resourceCulture);
            }
        }
        
        internal static string ROUNDED_RECTANGLE {
            get {
                return ResourceManager.GetString("ROUNDED_RECTANGLE", resourceCulture);
            }
        }
        
        internal static string RUN_SEARCH {
            get {
                return ResourceManager.GetString("RUN_SEARCH", resourceCulture);
            }
        }
        
        internal static string SAME_FOR_ALL_FOLDERS {
            get {
                return ResourceManager.GetString("SAME_FOR_ALL_FOLDERS", resourceCulture);
            }
        }
        
        internal static string SAMPLE_FILE_NAME {
            get {
                return ResourceManager.GetString("SAMPLE_FILE_NAME", resourceCulture);
            }
        }
        
        internal static string SAVE {
            get {
                return ResourceManager.GetString("SAVE", resourceCulture);
            }
        }
        
        internal static string SAVE_AND_VERIFY {
            get {
                return ResourceManager.GetString("SAVE_AND_VERIFY", resourceCulture);
            }
        }
        
        internal static string SAVE_ANNOTATION_CHANGES_CONFIRM {
            get {
                return ResourceManager.GetString("SAVE_ANNOTATION_CHANGES_CONFIRM", resourceCulture);
            }
        }
        
        internal static string SAVE_AS_A_NEW_COLUMN_PROFILE {
            get {
                return ResourceManager.GetString("SAVE_AS_A_NEW_COLUMN_PROFILE", resourceCulture);
            }
        }
        
        internal static string SAVE_AS_A_NEW_SEARCH {
            get {
                return ResourceManager.GetString("SAVE_AS_A_NEW_SEARCH", resourceCulture);
            }
        }
        
        internal static string SAVE_AS_DEFAULT {
            get {
                return ResourceManager.GetString("SAVE_AS_DEFAULT", resourceCulture);
            }
        }
        
        internal static string SAVE_AS_NEW_DOCUMENT {
            get {
                return ResourceManager.GetString("SAVE_AS_NEW_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string SAVE_AS_NEW_DOCUMENT_IN_LINK_GROUP {
            get {
                return ResourceManager.GetString("SAVE_AS_NEW_DOCUMENT_IN_LINK_GROUP", resourceCulture);
            }
        }
        
        internal static string SAVE_AS_NEW_VERSION {
            get {
                return ResourceManager.GetString("SAVE_AS_NEW_VERSION", resourceCulture);
            }
        }
        
        internal static string SAVE_AS_NEWDOC_IN_LINKGROUP {
            get {
                return ResourceManager.GetString("SAVE_AS_NEWDOC_IN_LINKGROUP", resourceCulture);
            }
        }
        
        internal static string SAVE_CHANGES {
            get {
                return ResourceManager.GetString("SAVE_CHANGES", resourceCulture);
            }
        }
        
        internal static string SAVE_CHANGES_TO_DOCUMENT_CONFIRM {
            get {
                return ResourceManager.GetString("SAVE_CHANGES_TO_DOCUMENT_CONFIRM", resourceCulture);
            }
        }
        
        internal static string SAVE_COLUMN_PROFILE {
            get {
                return ResourceManager.GetString("SAVE_COLUMN_PROFILE", resourceCulture);
            }
        }
        
        internal static string SAVE_CURRENT_SEARCH {
            get {
                return ResourceManager.GetString("SAVE_CURRENT_SEARCH", resourceCulture);
            }
        }
        
        internal static string SAVE_DOCUMENT {
            get {
                return ResourceManager.GetString("SAVE_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string SAVE_DOCUMENT_AS_TITLE {
            get {
                return ResourceManager.GetString("SAVE_DOCUMENT_AS_TITLE", resourceCulture);
            }
        }
        
        internal static string SAVE_DOCUMENT_TO_HARD_DRIVE {
            get {
                return ResourceManager.GetString("SAVE_DOCUMENT_TO_HARD_DRIVE", resourceCulture);
            }
        }
        
        internal static string SAVE_FAILED {
            get {
                return ResourceManager.GetString("SAVE_FAILED", resourceCulture);
            }
        }
        
        internal static string SAVE_ON_ROTATION {
            get {
                return ResourceManager.GetString("SAVE_ON_ROTATION", resourceCulture);
            }
        }
        
        internal static string SAVE_REQUIRED_BEFORE_VIEW_EDIT_ERROR {
            get {
                return ResourceManager.GetString("SAVE_REQUIRED_BEFORE_VIEW_EDIT_ERROR", resourceCulture);
            }
        }
        
        internal static string SAVE_SEARCH_TITLE {
            get {
                return ResourceManager.GetString("SAVE_SEARCH_TITLE", resourceCulture);
            }
        }
        
        internal static string SAVE_SUCCESSFUL {
            get {
                return ResourceManager.GetString("SAVE_SUCCESSFUL", resourceCulture);
            }
        }
        
        internal static string SAVE_THIS_SEARCH {
            get {
                return ResourceManager.GetString("SAVE_THIS_SEARCH", resourceCulture);
            }
        }
        
        internal static string SAVED_CHANGES_FORMATTER {
            get {
                return ResourceManager.GetString("SAVED_CHANGES_FORMATTER", resourceCulture);
            }
        }
        
        internal static string SAVED_SEARCHES {
            get {
                return ResourceManager.GetString("SAVED_SEARCHES", resourceCulture);
            }
        }
        
        internal static string SAVING_ANNOTATION_PAGE {
            get {
                return ResourceManager.GetString("SAVING_ANNOTATION_PAGE", resourceCulture);
            }
        }
        
        internal static string SCALE {
            get {
                return ResourceManager.GetString("SCALE", resourceCulture);
            }
        }
        
        internal static string SCAN {
            get {
                return ResourceManager.GetString("SCAN", resourceCulture);
            }
        }
        
        internal static string SCAN_DOWNLOAD_TITLE {
            get {
                return ResourceManager.GetString("SCAN_DOWNLOAD_TITLE", resourceCulture);
            }
        }
        
        internal static string SCAN_MODE {
            get {
                return ResourceManager.GetString("SCAN_MODE", resourceCulture);
            }
        }
        
        internal static string SCANNING_A_DOCUMENT {
            get {
                return ResourceManager.GetString("SCANNING_A_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string SCANNING_INSTALLATION_CHECK_ERROR {
            get {
                return ResourceManager.GetString("SCANNING_INSTALLATION_CHECK_ERROR", resourceCulture);
            }
        }
        
        internal static string SCANNING_MODE_TITLE {
            get {
                return ResourceManager.GetString("SCANNING_MODE_TITLE", resourceCulture);
            }
        }
        
        internal static string SCANNING_NOT_SUPPORTED_ON_IE_X64 {
            get {
                return ResourceManager.GetString("SCANNING_NOT_SUPPORTED_ON_IE_X64", resourceCulture);
            }
        }
        
        internal static string SCANNING_PUBLISH_INTRODUCTION_FOUR {
            get {
                return ResourceManager.GetString("SCANNING_PUBLISH_INTRODUCTION_FOUR", resourceCulture);
            }
        }
        
        internal static string SCANNING_PUBLISH_INTRODUCTION_ONE {
            get {
                return ResourceManager.GetString("SCANNING_PUBLISH_INTRODUCTION_ONE", resourceCulture);
            }
        }
        
        internal static string SCANNING_PUBLISH_INTRODUCTION_THREE {
            get {
                return ResourceManager.GetString("SCANNING_PUBLISH_INTRODUCTION_THREE", resourceCulture);
            }
        }
        
        internal static string SCANNING_PUBLISH_INTRODUCTION_TWO {
            get {
                return ResourceManager.GetString("SCANNING_PUBLISH_INTRODUCTION_TWO", resourceCulture);
            }
        }
        
        internal static string SCANNING_PUBLISH_NOTE_ONE {
            get {
                return ResourceManager.GetString("SCANNING_PUBLISH_NOTE_ONE", resourceCulture);
            }
        }
        
        internal static string SCANNING_PUBLISH_TITLE {
            get {
                return ResourceManager.GetString("SCANNING_PUBLISH_TITLE", resourceCulture);
            }
        }
        
        internal static string SCANNING_RUNNING_BODY {
            get {
                return ResourceManager.GetString("SCANNING_RUNNING_BODY", resourceCulture);
            }
        }
        
        internal static string SCANNING_RUNNING_TITLE {
            get {
                return ResourceManager.GetString("SCANNING_RUNNING_TITLE", resourceCulture);
            }
        }
        
        internal static string SCANNING_UPGRADE_FOUND_FORMATTER {
            get {
                return ResourceManager.GetString("SCANNING_UPGRADE_FOUND_FORMATTER", resourceCulture);
            }
        }
        
        internal static string SCANNING_UPGRADE_FOUND_METRO_MODE_FORMATTER {
            get {
                return ResourceManager.GetString("SCANNING_UPGRADE_FOUND_METRO_MODE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string SCOPE {
            get {
                return ResourceManager.GetString("SCOPE", resourceCulture);
            }
        }
        
        internal static string SCOPE_DESCRIPTION {
            get {
                return ResourceManager.GetString("SCOPE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SCOPE_DOCS_ONLY_DESC {
            get {
                return ResourceManager.GetString("SCOPE_DOCS_ONLY_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_DOCS_ONLY_LONG_DESC {
            get {
                return ResourceManager.GetString("SCOPE_DOCS_ONLY_LONG_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_ENTRY_ONLY_DESC {
            get {
                return ResourceManager.GetString("SCOPE_ENTRY_ONLY_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_ENTRY_ONLY_LONG_DESC {
            get {
                return ResourceManager.GetString("SCOPE_ENTRY_ONLY_LONG_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_FOLDERS_DESC {
            get {
                return ResourceManager.GetString("SCOPE_FOLDERS_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_FOLDERS_LONG_DESC {
            get {
                return ResourceManager.GetString("SCOPE_FOLDERS_LONG_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_FOLDERS_ONLY_DESC {
            get {
                return ResourceManager.GetString("SCOPE_FOLDERS_ONLY_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_FOLDERS_ONLY_LONG_DESC {
            get {
                return ResourceManager.GetString("SCOPE_FOLDERS_ONLY_LONG_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_IMMEDIATE_CHILDREN_DESC {
            get {
                return ResourceManager.GetString("SCOPE_IMMEDIATE_CHILDREN_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_IMMEDIATE_CHILDREN_LONG_DESC {
            get {
                return ResourceManager.GetString("SCOPE_IMMEDIATE_CHILDREN_LONG_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_IMMEDIATE_DESC {
            get {
                return ResourceManager.GetString("SCOPE_IMMEDIATE_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_IMMEDIATE_DOCS_DESC {
            get {
                return ResourceManager.GetString("SCOPE_IMMEDIATE_DOCS_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_IMMEDIATE_DOCS_LONG_DESC {
            get {
                return ResourceManager.GetString("SCOPE_IMMEDIATE_DOCS_LONG_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_IMMEDIATE_LONG_DESC {
            get {
                return ResourceManager.GetString("SCOPE_IMMEDIATE_LONG_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_NONE_DESC {
            get {
                return ResourceManager.GetString("SCOPE_NONE_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_NONE_LONG_DESC {
            get {
                return ResourceManager.GetString("SCOPE_NONE_LONG_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_NOT_ENTRY_DESC {
            get {
                return ResourceManager.GetString("SCOPE_NOT_ENTRY_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_NOT_ENTRY_LONG_DESC {
            get {
                return ResourceManager.GetString("SCOPE_NOT_ENTRY_LONG_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_SELECTION {
            get {
                return ResourceManager.GetString("SCOPE_SELECTION", resourceCulture);
            }
        }
        
        internal static string SCOPE_TOTAL_DESC {
            get {
                return ResourceManager.GetString("SCOPE_TOTAL_DESC", resourceCulture);
            }
        }
        
        internal static string SCOPE_TOTAL_LONG_DESC {
            get {
                return ResourceManager.GetString("SCOPE_TOTAL_LONG_DESC", resourceCulture);
            }
        }
        
        internal static string SEARCH {
            get {
                return ResourceManager.GetString("SEARCH", resourceCulture);
            }
        }
        
        internal static string SEARCH_ANNOTATIONS {
            get {
                return ResourceManager.GetString("SEARCH_ANNOTATIONS", resourceCulture);
            }
        }
        
        internal static string SEARCH_ATTRIBUTES_TITLE {
            get {
                return ResourceManager.GetString("SEARCH_ATTRIBUTES_TITLE", resourceCulture);
            }
        }
        
        internal static string SEARCH_BUILDER {
            get {
                return ResourceManager.GetString("SEARCH_BUILDER", resourceCulture);
            }
        }
        
        internal static string SEARCH_CUSTOMIZE_QUICK_SEARCH {
            get {
                return ResourceManager.GetString("SEARCH_CUSTOMIZE_QUICK_SEARCH", resourceCulture);
            }
        }
        
        internal static string SEARCH_DEFAULTS {
            get {
                return ResourceManager.GetString("SEARCH_DEFAULTS", resourceCulture);
            }
        }
        
        internal static string SEARCH_DEFAULTS_KEYWORD {
            get {
                return ResourceManager.GetString("SEARCH_DEFAULTS_KEYWORD", resourceCulture);
            }
        }
        
        internal static string SEARCH_DEFAULTS_KEYWORD_PROMPT {
            get {
                return ResourceManager.GetString("SEARCH_DEFAULTS_KEYWORD_PROMPT", resourceCulture);
            }
        }
        
        internal static string SEARCH_DISPLAY {
            get {
                return ResourceManager.GetString("SEARCH_DISPLAY", resourceCulture);
            }
        }
        
        internal static string SEARCH_DOCUMENT {
            get {
                return ResourceManager.GetString("SEARCH_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string SEARCH_DOCUMENT_EXPAND {
            get {
                return ResourceManager.GetString("SEARCH_DOCUMENT_EXPAND", resourceCulture);
            }
        }
        
        internal static string SEARCH_ENTRY_NAMES {
            get {
                return ResourceManager.GetString("SEARCH_ENTRY_NAMES", resourceCulture);
            }
        }
        
        internal static string SEARCH_FIELDS {
            get {
                return ResourceManager.GetString("SEARCH_FIELDS", resourceCulture);
            }
        }
        
        internal static string SEARCH_FOR {
            get {
                return ResourceManager.GetString("SEARCH_FOR", resourceCulture);
            }
        }
        
        internal static string SEARCH_FOR_RECORD_SERIES_CODE {
            get {
                return ResourceManager.GetString("SEARCH_FOR_RECORD_SERIES_CODE", resourceCulture);
            }
        }
        
        internal static string SEARCH_FOR_RECORDS_WITH_THE_FOLLOWING_DISPOSITION_ACTION_PROMPT {
            get {
                return ResourceManager.GetString("SEARCH_FOR_RECORDS_WITH_THE_FOLLOWING_DISPOSITION_ACTION_PROMPT", resourceCulture);
            }
        }
        
        internal static string SEARCH_HIT_HIGHLIGHT {
            get {
                return ResourceManager.GetString("SEARCH_HIT_HIGHLIGHT", resourceCulture);
            }
        }
        
        internal static string SEARCH_IN_FREEZE_REASONS_PROMPT {
            get {
                return ResourceManager.GetString("SEARCH_IN_FREEZE_REASONS_PROMPT", resourceCulture);
            }
        }
        
        internal static string SEARCH_JOURNAL {
            get {
                return ResourceManager.GetString("SEARCH_JOURNAL", resourceCulture);
            }
        }
        
        internal static string SEARCH_LIST {
            get {
                return ResourceManager.GetString("SEARCH_LIST", resourceCulture);
            }
        }
        
        internal static string SEARCH_MODIFIER_COMMENTS_CHANGES {
            get {
                return ResourceManager.GetString("SEARCH_MODIFIER_COMMENTS_CHANGES", resourceCulture);
            }
        }
        
        internal static string SEARCH_ON {
            get {
                return ResourceManager.GetString("SEARCH_ON", resourceCulture);
            }
        }
        
        internal static string SEARCH_OPTIONS {
            get {
                return ResourceManager.GetString("SEARCH_OPTIONS", resourceCulture);
            }
        }
        
        internal static string SEARCH_OPTIONS_EXPAND {
            get {
                return ResourceManager.GetString("SEARCH_OPTIONS_EXPAND", resourceCulture);
            }
        }
        
        internal static string SEARCH_OPTIONS_TITLE {
            get {
                return ResourceManager.GetString("SEARCH_OPTIONS_TITLE", resourceCulture);
            }
        }
        
        internal static string SEARCH_PROMPT {
            get {
                return ResourceManager.GetString("SEARCH_PROMPT", resourceCulture);
            }
        }
        
        internal static string SEARCH_PROVIDER_INTRODUCTION_FOUR {
            get {
                return ResourceManager.GetString("SEARCH_PROVIDER_INTRODUCTION_FOUR", resourceCulture);
            }
        }
        
        internal static string SEARCH_PROVIDER_INTRODUCTION_ONE {
            get {
                return ResourceManager.GetString("SEARCH_PROVIDER_INTRODUCTION_ONE", resourceCulture);
            }
        }
        
        internal static string SEARCH_PROVIDER_INTRODUCTION_THREE {
            get {
                return ResourceManager.GetString("SEARCH_PROVIDER_INTRODUCTION_THREE", resourceCulture);
            }
        }
        
        internal static string SEARCH_PROVIDER_INTRODUCTION_TWO {
            get {
                return ResourceManager.GetString("SEARCH_PROVIDER_INTRODUCTION_TWO", resourceCulture);
            }
        }
        
        internal static string SEARCH_PROVIDER_NOTE_ONE {
            get {
                return ResourceManager.GetString("SEARCH_PROVIDER_NOTE_ONE", resourceCulture);
            }
        }
        
        internal static string SEARCH_PROVIDER_PUBLISH_TITLE {
            get {
                return ResourceManager.GetString("SEARCH_PROVIDER_PUBLISH_TITLE", resourceCulture);
            }
        }
        
        internal static string SEARCH_QUERY {
            get {
                return ResourceManager.GetString("SEARCH_QUERY", resourceCulture);
            }
        }
        
        internal static string SEARCH_QUERY_VIEW {
            get {
                return ResourceManager.GetString("SEARCH_QUERY_VIEW", resourceCulture);
            }
        }
        
        internal static string SEARCH_REPOSITORY_PROMPT {
            get {
                return ResourceManager.GetString("SEARCH_REPOSITORY_PROMPT", resourceCulture);
            }
        }
        
        internal static string SEARCH_RESULTS {
            get {
                return ResourceManager.GetString("SEARCH_RESULTS", resourceCulture);
            }
        }
        
        internal static string SEARCH_RESULTS_CANCELLED {
            get {
                return ResourceManager.GetString("SEARCH_RESULTS_CANCELLED", resourceCulture);
            }
        }
        
        internal static string SEARCH_RESULTS_DASH_OBNEVIO_WEB_ACCESS {
            get {
                return ResourceManager.GetString("SEARCH_RESULTS_DASH_OBNEVIO_WEB_ACCESS", resourceCulture);
            }
        }
        
        internal static string SEARCH_RESULTS_FOR {
            get {
                return ResourceManager.GetString("SEARCH_RESULTS_FOR", resourceCulture);
            }
        }
        
        internal static string SEARCH_RESULTS_LIMITED {
            get {
                return ResourceManager.GetString("SEARCH_RESULTS_LIMITED", resourceCulture);
            }
        }
        
        internal static string SEARCH_SAVED_AS_X {
            get {
                return ResourceManager.GetString("SEARCH_SAVED_AS_X", resourceCulture);
            }
        }
        
        internal static string SEARCH_STRING_MAY_NOT_BE_EMPTY {
            get {
                return ResourceManager.GetString("SEARCH_STRING_MAY_NOT_BE_EMPTY", resourceCulture);
            }
        }
        
        internal static string SEARCH_SUBFOLDERS {
            get {
                return ResourceManager.GetString("SEARCH_SUBFOLDERS", resourceCulture);
            }
        }
        
        internal static string SEARCH_TERMS {
            get {
                return ResourceManager.GetString("SEARCH_TERMS", resourceCulture);
            }
        }
        
        internal static string SEARCH_TERMS_PROMPT {
            get {
                return ResourceManager.GetString("SEARCH_TERMS_PROMPT", resourceCulture);
            }
        }
        
        internal static string SEARCH_TEXT {
            get {
                return ResourceManager.GetString("SEARCH_TEXT", resourceCulture);
            }
        }
        
        internal static string SEARCH_TOOLTIP {
            get {
                return ResourceManager.GetString("SEARCH_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string SEARCH_WAS_NOT_FOUND {
            get {
                return ResourceManager.GetString("SEARCH_WAS_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string SEARCH_WAS_NOT_FOUND_RERUN_SEARCH {
            get {
                return ResourceManager.GetString("SEARCH_WAS_NOT_FOUND_RERUN_SEARCH", resourceCulture);
            }
        }
        
        internal static string SEARCH_WEB_ACCESS {
            get {
                return ResourceManager.GetString("SEARCH_WEB_ACCESS", resourceCulture);
            }
        }
        
        internal static string SEARCH_WITHIN {
            get {
                return ResourceManager.GetString("SEARCH_WITHIN", resourceCulture);
            }
        }
        
        internal static string SEARCH_WITHIN_PROMPT {
            get {
                return ResourceManager.GetString("SEARCH_WITHIN_PROMPT", resourceCulture);
            }
        }
        
        internal static string SEARCH_WITHIN_RECORD_SERIES_DESCRIPTIONS {
            get {
                return ResourceManager.GetString("SEARCH_WITHIN_RECORD_SERIES_DESCRIPTIONS", resourceCulture);
            }
        }
        
        internal static string SEARCH_WITHIN_RESULTS {
            get {
                return ResourceManager.GetString("SEARCH_WITHIN_RESULTS", resourceCulture);
            }
        }
        
        internal static string SEARCHES {
            get {
                return ResourceManager.GetString("SEARCHES", resourceCulture);
            }
        }
        
        internal static string SEARCHING_EXPAND {
            get {
                return ResourceManager.GetString("SEARCHING_EXPAND", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_ANNOTATION_TEXT {
            get {
                return ResourceManager.GetString("SEARCHTYPE_ANNOTATION_TEXT", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_ANNOTATION_TEXT_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_ANNOTATION_TEXT_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_ANYFIELD {
            get {
                return ResourceManager.GetString("SEARCHTYPE_ANYFIELD", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_ANYFIELD_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_ANYFIELD_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_BASIC {
            get {
                return ResourceManager.GetString("SEARCHTYPE_BASIC", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_BASIC_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_BASIC_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_BP_STATUS {
            get {
                return ResourceManager.GetString("SEARCHTYPE_BP_STATUS", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_BP_STATUS_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_BP_STATUS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_CHECKED_OUT_BY {
            get {
                return ResourceManager.GetString("SEARCHTYPE_CHECKED_OUT_BY", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_CHECKED_OUT_BY_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_CHECKED_OUT_BY_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_COMMENTS {
            get {
                return ResourceManager.GetString("SEARCHTYPE_COMMENTS", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_COMMENTS_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_COMMENTS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_CREATED {
            get {
                return ResourceManager.GetString("SEARCHTYPE_CREATED", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_CREATED_BY {
            get {
                return ResourceManager.GetString("SEARCHTYPE_CREATED_BY", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_CREATED_BY_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_CREATED_BY_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_CREATED_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_CREATED_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_CUSTOM {
            get {
                return ResourceManager.GetString("SEARCHTYPE_CUSTOM", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_CUSTOM_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_CUSTOM_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_DIGITAL_SIGNATURES {
            get {
                return ResourceManager.GetString("SEARCHTYPE_DIGITAL_SIGNATURES", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_DIGITAL_SIGNATURES_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_DIGITAL_SIGNATURES_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string SEARCHTYPE_ECF {
            get {
                return ResourceManager.GetString("SEARCHTYPE_ECF", resourceCulture);
            }
        }
    }
}
