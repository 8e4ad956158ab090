namespace Obnevio.WebAccess.Resources {
    internal partial class WebAccessStrings {
        
        internal static string EXPORTTYPE_ELECTRONICFILE_ZIP {
            get {
                return ResourceManager.GetString("EXPORTTYPE_ELECTRONICFILE_ZIP", resourceCulture);
            }
        }
        
        internal static string EXPORTTYPE_IMAGE {
            get {
                return ResourceManager.GetString("EXPORTTYPE_IMAGE", resourceCulture);
            }
        }
        
        internal static string EXPORTTYPE_IMAGE_ZIP {
            get {
                return ResourceManager.GetString("EXPORTTYPE_IMAGE_ZIP", resourceCulture);
            }
        }
        
        internal static string EXPORTTYPE_PDF {
            get {
                return ResourceManager.GetString("EXPORTTYPE_PDF", resourceCulture);
            }
        }
        
        internal static string EXPORTTYPE_TEXT {
            get {
                return ResourceManager.GetString("EXPORTTYPE_TEXT", resourceCulture);
            }
        }
        
        internal static string EXPORTTYPE_TEXT_ZIP {
            get {
                return ResourceManager.GetString("EXPORTTYPE_TEXT_ZIP", resourceCulture);
            }
        }
        
        internal static string EXTENSION {
            get {
                return ResourceManager.GetString("EXTENSION", resourceCulture);
            }
        }
        
        internal static string EXTENSION_CONVERSION_WARNING_PROMPT {
            get {
                return ResourceManager.GetString("EXTENSION_CONVERSION_WARNING_PROMPT", resourceCulture);
            }
        }
        
        internal static string EXTENSION_PROMPT {
            get {
                return ResourceManager.GetString("EXTENSION_PROMPT", resourceCulture);
            }
        }
        
        internal static string EXTRACT_FROM_EFILE {
            get {
                return ResourceManager.GetString("EXTRACT_FROM_EFILE", resourceCulture);
            }
        }
        
        internal static string EXTRACT_FROM_IMAGE {
            get {
                return ResourceManager.GetString("EXTRACT_FROM_IMAGE", resourceCulture);
            }
        }
        
        internal static string EXTRACT_TEXT {
            get {
                return ResourceManager.GetString("EXTRACT_TEXT", resourceCulture);
            }
        }
        
        internal static string EXTRACT_TEXT_PDF_FILES_PROMPT {
            get {
                return ResourceManager.GetString("EXTRACT_TEXT_PDF_FILES_PROMPT", resourceCulture);
            }
        }
        
        internal static string EXTRACT_TEXT_WARNING_LINE1_MULTI {
            get {
                return ResourceManager.GetString("EXTRACT_TEXT_WARNING_LINE1_MULTI", resourceCulture);
            }
        }
        
        internal static string EXTRACT_TEXT_WARNING_LINE1_PDF_IMPORT {
            get {
                return ResourceManager.GetString("EXTRACT_TEXT_WARNING_LINE1_PDF_IMPORT", resourceCulture);
            }
        }
        
        internal static string EXTRACT_TEXT_WARNING_LINE1_SINGLE {
            get {
                return ResourceManager.GetString("EXTRACT_TEXT_WARNING_LINE1_SINGLE", resourceCulture);
            }
        }
        
        internal static string EXTRACT_TEXT_WARNING_LINE2 {
            get {
                return ResourceManager.GetString("EXTRACT_TEXT_WARNING_LINE2", resourceCulture);
            }
        }
        
        internal static string EXTRACT_TEXT_WARNING_LINE3 {
            get {
                return ResourceManager.GetString("EXTRACT_TEXT_WARNING_LINE3", resourceCulture);
            }
        }
        
        internal static string EXTRACT_TEXT_WARNING_LINE4 {
            get {
                return ResourceManager.GetString("EXTRACT_TEXT_WARNING_LINE4", resourceCulture);
            }
        }
        
        internal static string FAILED {
            get {
                return ResourceManager.GetString("FAILED", resourceCulture);
            }
        }
        
        internal static string FAILED_ERROR_COUNT_EQUALS {
            get {
                return ResourceManager.GetString("FAILED_ERROR_COUNT_EQUALS", resourceCulture);
            }
        }
        
        internal static string FAILED_REDO {
            get {
                return ResourceManager.GetString("FAILED_REDO", resourceCulture);
            }
        }
        
        internal static string FAILED_TO_IMPORT_BRIEFCASE {
            get {
                return ResourceManager.GetString("FAILED_TO_IMPORT_BRIEFCASE", resourceCulture);
            }
        }
        
        internal static string FAILED_TO_IMPORT_FILE {
            get {
                return ResourceManager.GetString("FAILED_TO_IMPORT_FILE", resourceCulture);
            }
        }
        
        internal static string FAILED_TO_LOAD_ALL_VERSION_INFO {
            get {
                return ResourceManager.GetString("FAILED_TO_LOAD_ALL_VERSION_INFO", resourceCulture);
            }
        }
        
        internal static string FAILED_TO_UNDO_ALL_COPY {
            get {
                return ResourceManager.GetString("FAILED_TO_UNDO_ALL_COPY", resourceCulture);
            }
        }
        
        internal static string FAILED_TO_UNDO_SOME_COPY {
            get {
                return ResourceManager.GetString("FAILED_TO_UNDO_SOME_COPY", resourceCulture);
            }
        }
        
        internal static string FAILED_UNDO {
            get {
                return ResourceManager.GetString("FAILED_UNDO", resourceCulture);
            }
        }
        
        internal static string FAILURE_LOCATE_REPO {
            get {
                return ResourceManager.GetString("FAILURE_LOCATE_REPO", resourceCulture);
            }
        }
        
        internal static string FAILURE_TO_AUTOLOGIN {
            get {
                return ResourceManager.GetString("FAILURE_TO_AUTOLOGIN", resourceCulture);
            }
        }
        
        internal static string FAILURE_TO_FEDERATE {
            get {
                return ResourceManager.GetString("FAILURE_TO_FEDERATE", resourceCulture);
            }
        }
        
        internal static string FIELD {
            get {
                return ResourceManager.GetString("FIELD", resourceCulture);
            }
        }
        
        internal static string FIELD_ASSOCIATIONS {
            get {
                return ResourceManager.GetString("FIELD_ASSOCIATIONS", resourceCulture);
            }
        }
        
        internal static string FIELD_BLOB {
            get {
                return ResourceManager.GetString("FIELD_BLOB", resourceCulture);
            }
        }
        
        internal static string FIELD_CONFLICT_ENTRY_VALUES_ERROR {
            get {
                return ResourceManager.GetString("FIELD_CONFLICT_ENTRY_VALUES_ERROR", resourceCulture);
            }
        }
        
        internal static string FIELD_DATE {
            get {
                return ResourceManager.GetString("FIELD_DATE", resourceCulture);
            }
        }
        
        internal static string FIELD_DATETIME {
            get {
                return ResourceManager.GetString("FIELD_DATETIME", resourceCulture);
            }
        }
        
        internal static string FIELD_EMPTY_ERROR {
            get {
                return ResourceManager.GetString("FIELD_EMPTY_ERROR", resourceCulture);
            }
        }
        
        internal static string FIELD_INTEGER {
            get {
                return ResourceManager.GetString("FIELD_INTEGER", resourceCulture);
            }
        }
        
        internal static string FIELD_LIST {
            get {
                return ResourceManager.GetString("FIELD_LIST", resourceCulture);
            }
        }
        
        internal static string FIELD_LONG {
            get {
                return ResourceManager.GetString("FIELD_LONG", resourceCulture);
            }
        }
        
        internal static string FIELD_NOT_DATE {
            get {
                return ResourceManager.GetString("FIELD_NOT_DATE", resourceCulture);
            }
        }
        
        internal static string FIELD_NOT_DATE_DOJO_FORMATTER {
            get {
                return ResourceManager.GetString("FIELD_NOT_DATE_DOJO_FORMATTER", resourceCulture);
            }
        }
        
        internal static string FIELD_NOT_DATETIME {
            get {
                return ResourceManager.GetString("FIELD_NOT_DATETIME", resourceCulture);
            }
        }
        
        internal static string FIELD_NOT_FORMATTED_WARNING {
            get {
                return ResourceManager.GetString("FIELD_NOT_FORMATTED_WARNING", resourceCulture);
            }
        }
        
        internal static string FIELD_NOT_IN_LIST {
            get {
                return ResourceManager.GetString("FIELD_NOT_IN_LIST", resourceCulture);
            }
        }
        
        internal static string FIELD_NOT_LONG_INT {
            get {
                return ResourceManager.GetString("FIELD_NOT_LONG_INT", resourceCulture);
            }
        }
        
        internal static string FIELD_NOT_NUMBER {
            get {
                return ResourceManager.GetString("FIELD_NOT_NUMBER", resourceCulture);
            }
        }
        
        internal static string FIELD_NOT_SHORT_INT {
            get {
                return ResourceManager.GetString("FIELD_NOT_SHORT_INT", resourceCulture);
            }
        }
        
        internal static string FIELD_NOT_TIME {
            get {
                return ResourceManager.GetString("FIELD_NOT_TIME", resourceCulture);
            }
        }
        
        internal static string FIELD_NUMBER {
            get {
                return ResourceManager.GetString("FIELD_NUMBER", resourceCulture);
            }
        }
        
        internal static string FIELD_STRING {
            get {
                return ResourceManager.GetString("FIELD_STRING", resourceCulture);
            }
        }
        
        internal static string FIELD_TIME {
            get {
                return ResourceManager.GetString("FIELD_TIME", resourceCulture);
            }
        }
        
        internal static string FIELD_TOO_LONG_ERROR {
            get {
                return ResourceManager.GetString("FIELD_TOO_LONG_ERROR", resourceCulture);
            }
        }
        
        internal static string FIELD_TYPE_BLOB {
            get {
                return ResourceManager.GetString("FIELD_TYPE_BLOB", resourceCulture);
            }
        }
        
        internal static string FIELD_TYPE_DATE {
            get {
                return ResourceManager.GetString("FIELD_TYPE_DATE", resourceCulture);
            }
        }
        
        internal static string FIELD_TYPE_DATETIME {
            get {
                return ResourceManager.GetString("FIELD_TYPE_DATETIME", resourceCulture);
            }
        }
        
        internal static string FIELD_TYPE_LIST {
            get {
                return ResourceManager.GetString("FIELD_TYPE_LIST", resourceCulture);
            }
        }
        
        internal static string FIELD_TYPE_LONG {
            get {
                return ResourceManager.GetString("FIELD_TYPE_LONG", resourceCulture);
            }
        }
        
        internal static string FIELD_TYPE_NUMBER {
            get {
                return ResourceManager.GetString("FIELD_TYPE_NUMBER", resourceCulture);
            }
        }
        
        internal static string FIELD_TYPE_SHORT {
            get {
                return ResourceManager.GetString("FIELD_TYPE_SHORT", resourceCulture);
            }
        }
        
        internal static string FIELD_TYPE_STRING {
            get {
                return ResourceManager.GetString("FIELD_TYPE_STRING", resourceCulture);
            }
        }
        
        internal static string FIELD_TYPE_TIME {
            get {
                return ResourceManager.GetString("FIELD_TYPE_TIME", resourceCulture);
            }
        }
        
        internal static string FIELD_TYPE_UNKNOWN {
            get {
                return ResourceManager.GetString("FIELD_TYPE_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string FIELD_UNKNOWN {
            get {
                return ResourceManager.GetString("FIELD_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string FIELDS {
            get {
                return ResourceManager.GetString("FIELDS", resourceCulture);
            }
        }
        
        internal static string FIELDS_AND_TEMPLATES {
            get {
                return ResourceManager.GetString("FIELDS_AND_TEMPLATES", resourceCulture);
            }
        }
        
        internal static string FIELDS_EXPAND {
            get {
                return ResourceManager.GetString("FIELDS_EXPAND", resourceCulture);
            }
        }
        
        internal static string FIELDS_INVALID {
            get {
                return ResourceManager.GetString("FIELDS_INVALID", resourceCulture);
            }
        }
        
        internal static string FILE {
            get {
                return ResourceManager.GetString("FILE", resourceCulture);
            }
        }
        
        internal static string FILE_CONVERSION {
            get {
                return ResourceManager.GetString("FILE_CONVERSION", resourceCulture);
            }
        }
        
        internal static string FILE_DISTRIBUTION_LIST {
            get {
                return ResourceManager.GetString("FILE_DISTRIBUTION_LIST", resourceCulture);
            }
        }
        
        internal static string FILE_FORMAT_OPTIONS {
            get {
                return ResourceManager.GetString("FILE_FORMAT_OPTIONS", resourceCulture);
            }
        }
        
        internal static string FILE_NAME {
            get {
                return ResourceManager.GetString("FILE_NAME", resourceCulture);
            }
        }
        
        internal static string FILE_NAME_PROMPT {
            get {
                return ResourceManager.GetString("FILE_NAME_PROMPT", resourceCulture);
            }
        }
        
        internal static string FILE_NAMING {
            get {
                return ResourceManager.GetString("FILE_NAMING", resourceCulture);
            }
        }
        
        internal static string FILE_NOT_FOUND_ERROR {
            get {
                return ResourceManager.GetString("FILE_NOT_FOUND_ERROR", resourceCulture);
            }
        }
        
        internal static string FILE_PATH_PROMPT {
            get {
                return ResourceManager.GetString("FILE_PATH_PROMPT", resourceCulture);
            }
        }
        
        internal static string FILE_PROMPT {
            get {
                return ResourceManager.GetString("FILE_PROMPT", resourceCulture);
            }
        }
        
        internal static string FILE_SIZE_PROMPT {
            get {
                return ResourceManager.GetString("FILE_SIZE_PROMPT", resourceCulture);
            }
        }
        
        internal static string FILE_TYPE_PROMPT {
            get {
                return ResourceManager.GetString("FILE_TYPE_PROMPT", resourceCulture);
            }
        }
        
        internal static string FILE_WITH_IMAGE_AND_EDOC_CHOICE_DESCRIPTION {
            get {
                return ResourceManager.GetString("FILE_WITH_IMAGE_AND_EDOC_CHOICE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string FILES {
            get {
                return ResourceManager.GetString("FILES", resourceCulture);
            }
        }
        
        internal static string FILES_COMMA {
            get {
                return ResourceManager.GetString("FILES_COMMA", resourceCulture);
            }
        }
        
        internal static string FILES_TO_IMPORT_PROMPT {
            get {
                return ResourceManager.GetString("FILES_TO_IMPORT_PROMPT", resourceCulture);
            }
        }
        
        internal static string FILING_DATE {
            get {
                return ResourceManager.GetString("FILING_DATE", resourceCulture);
            }
        }
        
        internal static string FILING_DATE_PROMPT {
            get {
                return ResourceManager.GetString("FILING_DATE_PROMPT", resourceCulture);
            }
        }
        
        internal static string FILL_COLOR {
            get {
                return ResourceManager.GetString("FILL_COLOR", resourceCulture);
            }
        }
        
        internal static string FILTER_EXPRESSION_PROMPT {
            get {
                return ResourceManager.GetString("FILTER_EXPRESSION_PROMPT", resourceCulture);
            }
        }
        
        internal static string FILTER_TYPE_HEADER {
            get {
                return ResourceManager.GetString("FILTER_TYPE_HEADER", resourceCulture);
            }
        }
        
        internal static string FINAL_DISPOSITION {
            get {
                return ResourceManager.GetString("FINAL_DISPOSITION", resourceCulture);
            }
        }
        
        internal static string FINAL_DISPOSITION_ELIGIBILITY_DATE {
            get {
                return ResourceManager.GetString("FINAL_DISPOSITION_ELIGIBILITY_DATE", resourceCulture);
            }
        }
        
        internal static string FINAL_DISPOSITION_LOCATION_PROMPT {
            get {
                return ResourceManager.GetString("FINAL_DISPOSITION_LOCATION_PROMPT", resourceCulture);
            }
        }
        
        internal static string FINAL_DISPOSITION_TYPE_PROMPT {
            get {
                return ResourceManager.GetString("FINAL_DISPOSITION_TYPE_PROMPT", resourceCulture);
            }
        }
        
        internal static string FINAL_EVENT_DATE {
            get {
                return ResourceManager.GetString("FINAL_EVENT_DATE", resourceCulture);
            }
        }
        
        internal static string FIND {
            get {
                return ResourceManager.GetString("FIND", resourceCulture);
            }
        }
        
        internal static string FIND_BY_COMMENT {
            get {
                return ResourceManager.GetString("FIND_BY_COMMENT", resourceCulture);
            }
        }
        
        internal static string FIND_BY_DATE {
            get {
                return ResourceManager.GetString("FIND_BY_DATE", resourceCulture);
            }
        }
        
        internal static string FIND_BY_NOT_SIGNER {
            get {
                return ResourceManager.GetString("FIND_BY_NOT_SIGNER", resourceCulture);
            }
        }
        
        internal static string FIND_BY_SIGNER {
            get {
                return ResourceManager.GetString("FIND_BY_SIGNER", resourceCulture);
            }
        }
        
        internal static string FIND_BY_SINGING_REASON {
            get {
                return ResourceManager.GetString("FIND_BY_SINGING_REASON", resourceCulture);
            }
        }
        
        internal static string FIND_BY_VOLUMES {
            get {
                return ResourceManager.GetString("FIND_BY_VOLUMES", resourceCulture);
            }
        }
        
        internal static string FIND_ENTRIES_WITH_THE_FOLLOWING_CUTOFF_INSTRUCTION_PROMPT {
            get {
                return ResourceManager.GetString("FIND_ENTRIES_WITH_THE_FOLLOWING_CUTOFF_INSTRUCTION_PROMPT", resourceCulture);
            }
        }
        
        internal static string FIND_ENTRIES_WITH_THE_FOLLOWING_RETENTION_SCHEDULES_PROMPT {
            get {
                return ResourceManager.GetString("FIND_ENTRIES_WITH_THE_FOLLOWING_RETENTION_SCHEDULES_PROMPT", resourceCulture);
            }
        }
        
        internal static string FIND_ENTRIES_WITH_THE_FOLLOWING_REVIEW_CYCLE {
            get {
                return ResourceManager.GetString("FIND_ENTRIES_WITH_THE_FOLLOWING_REVIEW_CYCLE", resourceCulture);
            }
        }
        
        internal static string FIND_FROZEN_RECORDS {
            get {
                return ResourceManager.GetString("FIND_FROZEN_RECORDS", resourceCulture);
            }
        }
        
        internal static string FIND_NARA_RECORDS {
            get {
                return ResourceManager.GetString("FIND_NARA_RECORDS", resourceCulture);
            }
        }
        
        internal static string FIND_NON_NARA_RECORDS {
            get {
                return ResourceManager.GetString("FIND_NON_NARA_RECORDS", resourceCulture);
            }
        }
        
        internal static string FIND_NON_PERMANENT_RECORDS {
            get {
                return ResourceManager.GetString("FIND_NON_PERMANENT_RECORDS", resourceCulture);
            }
        }
        
        internal static string FIND_NON_VITAL_RECORDS {
            get {
                return ResourceManager.GetString("FIND_NON_VITAL_RECORDS", resourceCulture);
            }
        }
        
        internal static string FIND_PARTIAL_MATCHES {
            get {
                return ResourceManager.GetString("FIND_PARTIAL_MATCHES", resourceCulture);
            }
        }
        
        internal static string FIND_PERMANENT_RECORDS {
            get {
                return ResourceManager.GetString("FIND_PERMANENT_RECORDS", resourceCulture);
            }
        }
        
        internal static string FIND_RECORDS_THAT {
            get {
                return ResourceManager.GetString("FIND_RECORDS_THAT", resourceCulture);
            }
        }
        
        internal static string FIND_RECORDS_THAT_ARE_NOT_FROZEN {
            get {
                return ResourceManager.GetString("FIND_RECORDS_THAT_ARE_NOT_FROZEN", resourceCulture);
            }
        }
        
        internal static string FIND_RECORDS_THAT_ARE_PROMPT {
            get {
                return ResourceManager.GetString("FIND_RECORDS_THAT_ARE_PROMPT", resourceCulture);
            }
        }
        
        internal static string FIND_RECORDS_THAT_HAVE_ONE_OR_MORE_OF_THE_SELECTED_EVENTS {
            get {
                return ResourceManager.GetString("FIND_RECORDS_THAT_HAVE_ONE_OR_MORE_OF_THE_SELECTED_EVENTS", resourceCulture);
            }
        }
        
        internal static string FIND_VITAL_RECORDS {
            get {
                return ResourceManager.GetString("FIND_VITAL_RECORDS", resourceCulture);
            }
        }
        
        internal static string FINGERPRINT_TITLE {
            get {
                return ResourceManager.GetString("FINGERPRINT_TITLE", resourceCulture);
            }
        }
        
        internal static string FINISHED_IMPORTING_ALL_X_ITEMS_CLOSING_IN_Y_SECONDS_FORMATTER {
            get {
                return ResourceManager.GetString("FINISHED_IMPORTING_ALL_X_ITEMS_CLOSING_IN_Y_SECONDS_FORMATTER", resourceCulture);
            }
        }
        
        internal static string FINISHED_IMPORTING_ITEMS {
            get {
                return ResourceManager.GetString("FINISHED_IMPORTING_ITEMS", resourceCulture);
            }
        }
        
        internal static string FIRST_PAGE {
            get {
                return ResourceManager.GetString("FIRST_PAGE", resourceCulture);
            }
        }
        
        internal static string FIT_HEIGHT {
            get {
                return ResourceManager.GetString("FIT_HEIGHT", resourceCulture);
            }
        }
        
        internal static string FIT_TO_HEIGHT {
            get {
                return ResourceManager.GetString("FIT_TO_HEIGHT", resourceCulture);
            }
        }
        
        internal static string FIT_TO_WIDTH {
            get {
                return ResourceManager.GetString("FIT_TO_WIDTH", resourceCulture);
            }
        }
        
        internal static string FIT_TO_WINDOW {
            get {
                return ResourceManager.GetString("FIT_TO_WINDOW", resourceCulture);
            }
        }
        
        internal static string FIT_WIDTH {
            get {
                return ResourceManager.GetString("FIT_WIDTH", resourceCulture);
            }
        }
        
        internal static string FIT_WINDOW {
            get {
                return ResourceManager.GetString("FIT_WINDOW", resourceCulture);
            }
        }
        
        internal static string FLAGGED_TO_BE_COPIED {
            get {
                return ResourceManager.GetString("FLAGGED_TO_BE_COPIED", resourceCulture);
            }
        }
        
        internal static string FLAGS_PROMPT_X_FORMATTER {
            get {
                return ResourceManager.GetString("FLAGS_PROMPT_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string FOCUS_STYLE {
            get {
                return ResourceManager.GetString("FOCUS_STYLE", resourceCulture);
            }
        }
        
        internal static string FOLDER {
            get {
                return ResourceManager.GetString("FOLDER", resourceCulture);
            }
        }
        
        internal static string FOLDER_CONFLICT_OPTION_PROMPT {
            get {
                return ResourceManager.GetString("FOLDER_CONFLICT_OPTION_PROMPT", resourceCulture);
            }
        }
        
        internal static string FOLDER_CONTENTS {
            get {
                return ResourceManager.GetString("FOLDER_CONTENTS", resourceCulture);
            }
        }
        
        internal static string FOLDER_LISTING_JUMP_BUTTON_NOT_FOUND_ERROR_MESSAGE_FORMATTER {
            get {
                return ResourceManager.GetString("FOLDER_LISTING_JUMP_BUTTON_NOT_FOUND_ERROR_MESSAGE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string FOLDER_LISTING_JUMP_BUTTON_NULL_PREFIX_ERROR_MESSAGE {
            get {
                return ResourceManager.GetString("FOLDER_LISTING_JUMP_BUTTON_NULL_PREFIX_ERROR_MESSAGE", resourceCulture);
            }
        }
        
        internal static string FOLDER_LISTING_JUMP_TOOLTIP {
            get {
                return ResourceManager.GetString("FOLDER_LISTING_JUMP_TOOLTIP", resourceCulture);
            }
        }
        
        internal static string FOLDER_LISTING_SUMMARY_TEXT_FORMATTER {
            get {
                return ResourceManager.GetString("FOLDER_LISTING_SUMMARY_TEXT_FORMATTER", resourceCulture);
            }
        }
        
        internal static string FOLDER_NAME_PROMPT {
            get {
                return ResourceManager.GetString("FOLDER_NAME_PROMPT", resourceCulture);
            }
        }
        
        internal static string FOLDER_NOT_SUPPORT_FORMAT {
            get {
                return ResourceManager.GetString("FOLDER_NOT_SUPPORT_FORMAT", resourceCulture);
            }
        }
        
        internal static string FOLDER_OPERATIONS_HEADER {
            get {
                return ResourceManager.GetString("FOLDER_OPERATIONS_HEADER", resourceCulture);
            }
        }
        
        internal static string FOLDER_PROMPT {
            get {
                return ResourceManager.GetString("FOLDER_PROMPT", resourceCulture);
            }
        }
        
        internal static string FOLDER_PROPERTIES {
            get {
                return ResourceManager.GetString("FOLDER_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string FOLDER_TREE_LOAD_MORE_FOLDERS {
            get {
                return ResourceManager.GetString("FOLDER_TREE_LOAD_MORE_FOLDERS", resourceCulture);
            }
        }
        
        internal static string FOLDER_TREE_MAX_FOLDER_WARNING {
            get {
                return ResourceManager.GetString("FOLDER_TREE_MAX_FOLDER_WARNING", resourceCulture);
            }
        }
        
        internal static string FOLDERS {
            get {
                return ResourceManager.GetString("FOLDERS", resourceCulture);
            }
        }
        
        internal static string FOLDERS_FORMATTER {
            get {
                return ResourceManager.GetString("FOLDERS_FORMATTER", resourceCulture);
            }
        }
        
        internal static string FOLDERS_ONLY {
            get {
                return ResourceManager.GetString("FOLDERS_ONLY", resourceCulture);
            }
        }
        
        internal static string FOLDERS_ONLY_LOWERCASE {
            get {
                return ResourceManager.GetString("FOLDERS_ONLY_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string FOLLOWING_FILES_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("FOLLOWING_FILES_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string FOLLOWING_ITEMS_COPIED {
            get {
                return ResourceManager.GetString("FOLLOWING_ITEMS_COPIED", resourceCulture);
            }
        }
        
        internal static string FOLLOWING_ITEMS_DELETED_PROMPT {
            get {
                return ResourceManager.GetString("FOLLOWING_ITEMS_DELETED_PROMPT", resourceCulture);
            }
        }
        
        internal static string FOLLOWING_ITEMS_LOCKED {
            get {
                return ResourceManager.GetString("FOLLOWING_ITEMS_LOCKED", resourceCulture);
            }
        }
        
        internal static string FOLLOWING_ITEMS_MOVED {
            get {
                return ResourceManager.GetString("FOLLOWING_ITEMS_MOVED", resourceCulture);
            }
        }
        
        internal static string FOLLOWING_ITEMS_MOVEDCOPIED {
            get {
                return ResourceManager.GetString("FOLLOWING_ITEMS_MOVEDCOPIED", resourceCulture);
            }
        }
        
        internal static string FONT_HEIGHT_PROMPT {
            get {
                return ResourceManager.GetString("FONT_HEIGHT_PROMPT", resourceCulture);
            }
        }
        
        internal static string FONT_PROMPT {
            get {
                return ResourceManager.GetString("FONT_PROMPT", resourceCulture);
            }
        }
        
        internal static string FONT_SIZE {
            get {
                return ResourceManager.GetString("FONT_SIZE", resourceCulture);
            }
        }
        
        internal static string FOR_THE_ENTRY {
            get {
                return ResourceManager.GetString("FOR_THE_ENTRY", resourceCulture);
            }
        }
        
        internal static string FORMAT {
            get {
                return ResourceManager.GetString("FORMAT", resourceCulture);
            }
        }
        
        internal static string FORMAT_SELECTION_PROMPT {
            get {
                return ResourceManager.GetString("FORMAT_SELECTION_PROMPT", resourceCulture);
            }
        }
        
        internal static string FORMAT_TEXT_USING_UNICODE {
            get {
                return ResourceManager.GetString("FORMAT_TEXT_USING_UNICODE", resourceCulture);
            }
        }
        
        internal static string FOUND_PROMPT {
            get {
                return ResourceManager.GetString("FOUND_PROMPT", resourceCulture);
            }
        }
        
        internal static string FREEHAND {
            get {
                return ResourceManager.GetString("FREEHAND", resourceCulture);
            }
        }
        
        internal static string FREEHAND_PROPERTIES {
            get {
                return ResourceManager.GetString("FREEHAND_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string FREEZE_DATE {
            get {
                return ResourceManager.GetString("FREEZE_DATE", resourceCulture);
            }
        }
        
        internal static string FREEZE_REASON {
            get {
                return ResourceManager.GetString("FREEZE_REASON", resourceCulture);
            }
        }
        
        internal static string FREEZE_RECORD {
            get {
                return ResourceManager.GetString("FREEZE_RECORD", resourceCulture);
            }
        }
        
        internal static string FREEZE_RECORDS {
            get {
                return ResourceManager.GetString("FREEZE_RECORDS", resourceCulture);
            }
        }
        
        internal static string FREEZE_STATUS_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("FREEZE_STATUS_UPDATE_FAILED", resourceCulture);
            }
        }
        
        internal static string FREEZE_STATUS_UPDATE_FAILED_MULTI {
            get {
                return ResourceManager.GetString("FREEZE_STATUS_UPDATE_FAILED_MULTI", resourceCulture);
            }
        }
        
        internal static string FREEZE_STATUS_UPDATE_FAILED_SINGLE {
            get {
                return ResourceManager.GetString("FREEZE_STATUS_UPDATE_FAILED_SINGLE", resourceCulture);
            }
        }
        
        internal static string FREEZES_APPLIED {
            get {
                return ResourceManager.GetString("FREEZES_APPLIED", resourceCulture);
            }
        }
        
        internal static string FREEZES_APPLIED_SINGLE {
            get {
                return ResourceManager.GetString("FREEZES_APPLIED_SINGLE", resourceCulture);
            }
        }
        
        internal static string FRIDAY {
            get {
                return ResourceManager.GetString("FRIDAY", resourceCulture);
            }
        }
        
        internal static string FROM_PROMPT {
            get {
                return ResourceManager.GetString("FROM_PROMPT", resourceCulture);
            }
        }
        
        internal static string FROM_TO_FORMATTER {
            get {
                return ResourceManager.GetString("FROM_TO_FORMATTER", resourceCulture);
            }
        }
        
        internal static string FROZEN {
            get {
                return ResourceManager.GetString("FROZEN", resourceCulture);
            }
        }
        
        internal static string FROZEN_RECORDS {
            get {
                return ResourceManager.GetString("FROZEN_RECORDS", resourceCulture);
            }
        }
        
        internal static string FROZEN_STATUS {
            get {
                return ResourceManager.GetString("FROZEN_STATUS", resourceCulture);
            }
        }
        
        internal static string FROZEN_STATUS_DESCRIPTION {
            get {
                return ResourceManager.GetString("FROZEN_STATUS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string FUCHSIA {
            get {
                return ResourceManager.GetString("FUCHSIA", resourceCulture);
            }
        }
        
        internal static string FULL_PATH {
            get {
                return ResourceManager.GetString("FULL_PATH", resourceCulture);
            }
        }
        
        internal static string FULL_TEXT_INDEXED_PROMPT {
            get {
                return ResourceManager.GetString("FULL_TEXT_INDEXED_PROMPT", resourceCulture);
            }
        }
        
        internal static string FULL_TEXT_PROMPT {
            get {
                return ResourceManager.GetString("FULL_TEXT_PROMPT", resourceCulture);
            }
        }
        
        internal static string FUZZY_IS_OFF {
            get {
                return ResourceManager.GetString("FUZZY_IS_OFF", resourceCulture);
            }
        }
        
        internal static string FUZZY_IS_ON {
            get {
                return ResourceManager.GetString("FUZZY_IS_ON", resourceCulture);
            }
        }
    }
}
