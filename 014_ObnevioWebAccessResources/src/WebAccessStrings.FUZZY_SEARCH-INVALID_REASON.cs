namespace Obnevio.WebAccess.Resources
{
    internal partial class WebAccessStrings
    {
        internal static string FUZZY_SEARCH
        {
            get
            {
                return ResourceManager.GetString("FUZZY_SEARCH", resourceCulture);
            }
        }

        internal static string GENERAL
        {
            get
            {
                return ResourceManager.GetString("GENERAL", resourceCulture);
            }
        }

        internal static string GENERAL_INFORMATION
        {
            get
            {
                return ResourceManager.GetString("GENERAL_INFORMATION", resourceCulture);
            }
        }

        internal static string GENERATE_OBNEVIO_PAGES
        {
            get
            {
                return ResourceManager.GetString("GENERATE_OBNEVIO_PAGES", resourceCulture);
            }
        }

        internal static string GENERATE_PAGE_STATUS_INPROG_FORMATTER
        {
            get
            {
                return ResourceManager.GetString("GENERATE_PAGE_STATUS_INPROG_FORMATTER", resourceCulture);
            }
        }

        internal static string GENERATE_PAGES
        {
            get
            {
                return ResourceManager.GetString("GENERATE_PAGES", resourceCulture);
            }
        }

        internal static string GENERATE_PAGES_AS_MONOCHROME
        {
            get
            {
                return ResourceManager.GetString("GENERATE_PAGES_AS_MONOCHROME", resourceCulture);
            }
        }

        internal static string GENERATE_PAGES_PDF_FILES_PROMPT
        {
            get
            {
                return ResourceManager.GetString("GENERATE_PAGES_PDF_FILES_PROMPT", resourceCulture);
            }
        }

        internal static string GENERATE_SEARCHABLE_TEXT
        {
            get
            {
                return ResourceManager.GetString("GENERATE_SEARCHABLE_TEXT", resourceCulture);
            }
        }

        internal static string GENERATE_TEXT
        {
            get
            {
                return ResourceManager.GetString("GENERATE_TEXT", resourceCulture);
            }
        }

        internal static string GENERATE_TEXT_AND_PAGES
        {
            get
            {
                return ResourceManager.GetString("GENERATE_TEXT_AND_PAGES", resourceCulture);
            }
        }

        internal static string GLOBAL_RESETTING
        {
            get
            {
                return ResourceManager.GetString("GLOBAL_RESETTING", resourceCulture);
            }
        }

        internal static string GO
        {
            get
            {
                return ResourceManager.GetString("GO", resourceCulture);
            }
        }

        internal static string GO_TO_ENTRY
        {
            get
            {
                return ResourceManager.GetString("GO_TO_ENTRY", resourceCulture);
            }
        }

        internal static string GOTO_LFWA8
        {
            get
            {
                return ResourceManager.GetString("GOTO_LFWA8", resourceCulture);
            }
        }

        internal static string GRANTED
        {
            get
            {
                return ResourceManager.GetString("GRANTED", resourceCulture);
            }
        }

        internal static string GRAY
        {
            get
            {
                return ResourceManager.GetString("GRAY", resourceCulture);
            }
        }

        internal static string GREATER_THAN
        {
            get
            {
                return ResourceManager.GetString("GREATER_THAN", resourceCulture);
            }
        }

        internal static string GREEN
        {
            get
            {
                return ResourceManager.GetString("GREEN", resourceCulture);
            }
        }

        internal static string GRID_SEARCH_ERROR_MSG
        {
            get
            {
                return ResourceManager.GetString("GRID_SEARCH_ERROR_MSG", resourceCulture);
            }
        }

        internal static string GROUP_BY_FOLDERS_AND_DOCUMENTS
        {
            get
            {
                return ResourceManager.GetString("GROUP_BY_FOLDERS_AND_DOCUMENTS", resourceCulture);
            }
        }

        internal static string HAS_CHECKED_OUT
        {
            get
            {
                return ResourceManager.GetString("HAS_CHECKED_OUT", resourceCulture);
            }
        }

        internal static string HAS_INVALID_SIGNATURE_PROMPT
        {
            get
            {
                return ResourceManager.GetString("HAS_INVALID_SIGNATURE_PROMPT", resourceCulture);
            }
        }

        internal static string HAVE_BEEN
        {
            get
            {
                return ResourceManager.GetString("HAVE_BEEN", resourceCulture);
            }
        }

        internal static string HEAD_STYLE
        {
            get
            {
                return ResourceManager.GetString("HEAD_STYLE", resourceCulture);
            }
        }

        internal static string HELP
        {
            get
            {
                return ResourceManager.GetString("HELP", resourceCulture);
            }
        }

        internal static string HEX_PROMPT
        {
            get
            {
                return ResourceManager.GetString("HEX_PROMPT", resourceCulture);
            }
        }

        internal static string HIDE
        {
            get
            {
                return ResourceManager.GetString("HIDE", resourceCulture);
            }
        }

        internal static string HIDE_PAGE_SELECTION_FOR_MULTI_DOCUMENT_IMAGE_EXPORT
        {
            get
            {
                return ResourceManager.GetString("HIDE_PAGE_SELECTION_FOR_MULTI_DOCUMENT_IMAGE_EXPORT", resourceCulture);
            }
        }

        internal static string HIDE_PROPS
        {
            get
            {
                return ResourceManager.GetString("HIDE_PROPS", resourceCulture);
            }
        }

        internal static string HIDE_SEARCH_OPTIONS
        {
            get
            {
                return ResourceManager.GetString("HIDE_SEARCH_OPTIONS", resourceCulture);
            }
        }

        internal static string HIDE_THIS_WINDOW
        {
            get
            {
                return ResourceManager.GetString("HIDE_THIS_WINDOW", resourceCulture);
            }
        }

        internal static string HIGH
        {
            get
            {
                return ResourceManager.GetString("HIGH", resourceCulture);
            }
        }

        internal static string HIGHLIGHT
        {
            get
            {
                return ResourceManager.GetString("HIGHLIGHT", resourceCulture);
            }
        }

        internal static string HIGHLIGHT_PROPERTIES
        {
            get
            {
                return ResourceManager.GetString("HIGHLIGHT_PROPERTIES", resourceCulture);
            }
        }

        internal static string HIGHLIGHT_SAMPLE
        {
            get
            {
                return ResourceManager.GetString("HIGHLIGHT_SAMPLE", resourceCulture);
            }
        }

        internal static string HISTORY
        {
            get
            {
                return ResourceManager.GetString("HISTORY", resourceCulture);
            }
        }

        internal static string HISTORY_DURATION
        {
            get
            {
                return ResourceManager.GetString("HISTORY_DURATION", resourceCulture);
            }
        }

        internal static string HISTORY_RESOLUTION_LABEL
        {
            get
            {
                return ResourceManager.GetString("HISTORY_RESOLUTION_LABEL", resourceCulture);
            }
        }

        internal static string HISTORY_STEP_LABEL
        {
            get
            {
                return ResourceManager.GetString("HISTORY_STEP_LABEL", resourceCulture);
            }
        }

        internal static string HIT_LOWERCASE
        {
            get
            {
                return ResourceManager.GetString("HIT_LOWERCASE", resourceCulture);
            }
        }

        internal static string HITCOUNT
        {
            get
            {
                return ResourceManager.GetString("HITCOUNT", resourceCulture);
            }
        }

        internal static string HITS_LOWERCASE
        {
            get
            {
                return ResourceManager.GetString("HITS_LOWERCASE", resourceCulture);
            }
        }

        internal static string HOME
        {
            get
            {
                return ResourceManager.GetString("HOME", resourceCulture);
            }
        }

        internal static string HORIZONTAL
        {
            get
            {
                return ResourceManager.GetString("HORIZONTAL", resourceCulture);
            }
        }

        internal static string HORIZONTAL_PADDING_PROMPT
        {
            get
            {
                return ResourceManager.GetString("HORIZONTAL_PADDING_PROMPT", resourceCulture);
            }
        }

        internal static string HOUR_PLURAL
        {
            get
            {
                return ResourceManager.GetString("HOUR_PLURAL", resourceCulture);
            }
        }

        internal static string HOUR_SINGULAR
        {
            get
            {
                return ResourceManager.GetString("HOUR_SINGULAR", resourceCulture);
            }
        }

        internal static string ID
        {
            get
            {
                return ResourceManager.GetString("ID", resourceCulture);
            }
        }

        internal static string IGNORE
        {
            get
            {
                return ResourceManager.GetString("IGNORE", resourceCulture);
            }
        }

        internal static string IGNORE_ALL_FIELD_DATA_IN_THIS_BRIEFCASE
        {
            get
            {
                return ResourceManager.GetString("IGNORE_ALL_FIELD_DATA_IN_THIS_BRIEFCASE", resourceCulture);
            }
        }

        internal static string IGNORE_BOTH_EFILE_AND_IMAGE
        {
            get
            {
                return ResourceManager.GetString("IGNORE_BOTH_EFILE_AND_IMAGE", resourceCulture);
            }
        }

        internal static string IMAGE
        {
            get
            {
                return ResourceManager.GetString("IMAGE", resourceCulture);
            }
        }

        internal static string IMAGE_CHECKSUM_WARNING
        {
            get
            {
                return ResourceManager.GetString("IMAGE_CHECKSUM_WARNING", resourceCulture);
            }
        }

        internal static string IMAGE_COUNT_PROMPT
        {
            get
            {
                return ResourceManager.GetString("IMAGE_COUNT_PROMPT", resourceCulture);
            }
        }

        internal static string IMAGE_FORM_LABEL_VALUE
        {
            get
            {
                return ResourceManager.GetString("IMAGE_FORM_LABEL_VALUE", resourceCulture);
            }
        }

        internal static string IMAGE_FORMAT_PROMPT
        {
            get
            {
                return ResourceManager.GetString("IMAGE_FORMAT_PROMPT", resourceCulture);
            }
        }

        internal static string IMAGE_PAGE_RANGE_PICKER_DESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("IMAGE_PAGE_RANGE_PICKER_DESCRIPTION", resourceCulture);
            }
        }

        internal static string IMAGE_PATH
        {
            get
            {
                return ResourceManager.GetString("IMAGE_PATH", resourceCulture);
            }
        }

        internal static string IMAGE_PROMPT
        {
            get
            {
                return ResourceManager.GetString("IMAGE_PROMPT", resourceCulture);
            }
        }

        internal static string IMAGE_PROPERTIES
        {
            get
            {
                return ResourceManager.GetString("IMAGE_PROPERTIES", resourceCulture);
            }
        }

        internal static string IMAGE_QUALITY_PROMPT
        {
            get
            {
                return ResourceManager.GetString("IMAGE_QUALITY_PROMPT", resourceCulture);
            }
        }

        internal static string IMAGE_ROTATION_AMOUNT_PROMPT
        {
            get
            {
                return ResourceManager.GetString("IMAGE_ROTATION_AMOUNT_PROMPT", resourceCulture);
            }
        }

        internal static string IMAGES
        {
            get
            {
                return ResourceManager.GetString("IMAGES", resourceCulture);
            }
        }

        internal static string IMPEDED
        {
            get
            {
                return ResourceManager.GetString("IMPEDED", resourceCulture);
            }
        }

        internal static string IMPORT
        {
            get
            {
                return ResourceManager.GetString("IMPORT", resourceCulture);
            }
        }

        internal static string IMPORT_BRIEFCASE
        {
            get
            {
                return ResourceManager.GetString("IMPORT_BRIEFCASE", resourceCulture);
            }
        }

        internal static string IMPORT_BRIEFCASE_TITLE
        {
            get
            {
                return ResourceManager.GetString("IMPORT_BRIEFCASE_TITLE", resourceCulture);
            }
        }

        internal static string IMPORT_DOCUMENT_ACTIVEX_CONTROL_NOT_FOUND_SIGNING
        {
            get
            {
                return ResourceManager.GetString("IMPORT_DOCUMENT_ACTIVEX_CONTROL_NOT_FOUND_SIGNING", resourceCulture);
            }
        }

        internal static string IMPORT_DOCUMENT_ACTIVEX_CONTROL_NOT_YET_LOADED
        {
            get
            {
                return ResourceManager.GetString("IMPORT_DOCUMENT_ACTIVEX_CONTROL_NOT_YET_LOADED", resourceCulture);
            }
        }

        internal static string IMPORT_DOCUMENT_IN_RECORD_SERIES
        {
            get
            {
                return ResourceManager.GetString("IMPORT_DOCUMENT_IN_RECORD_SERIES", resourceCulture);
            }
        }

        internal static string IMPORT_DOCUMENT_RENAME_TITLE
        {
            get
            {
                return ResourceManager.GetString("IMPORT_DOCUMENT_RENAME_TITLE", resourceCulture);
            }
        }

        internal static string IMPORT_DOCUMENT_TITLE
        {
            get
            {
                return ResourceManager.GetString("IMPORT_DOCUMENT_TITLE", resourceCulture);
            }
        }

        internal static string IMPORT_DOCUMENT_X_TITLE
        {
            get
            {
                return ResourceManager.GetString("IMPORT_DOCUMENT_X_TITLE", resourceCulture);
            }
        }

        internal static string IMPORT_ENTRY
        {
            get
            {
                return ResourceManager.GetString("IMPORT_ENTRY", resourceCulture);
            }
        }

        internal static string IMPORT_EXPORT_PICKER_PAGE_TITLE
        {
            get
            {
                return ResourceManager.GetString("IMPORT_EXPORT_PICKER_PAGE_TITLE", resourceCulture);
            }
        }

        internal static string IMPORT_FAILED
        {
            get
            {
                return ResourceManager.GetString("IMPORT_FAILED", resourceCulture);
            }
        }

        internal static string IMPORT_FAILED_PROMPT
        {
            get
            {
                return ResourceManager.GetString("IMPORT_FAILED_PROMPT", resourceCulture);
            }
        }

        internal static string IMPORT_FAILED_TO_FIND_FILE_TIMEOUT
        {
            get
            {
                return ResourceManager.GetString("IMPORT_FAILED_TO_FIND_FILE_TIMEOUT", resourceCulture);
            }
        }

        internal static string IMPORT_FAILED_UNKNOWN_REASON_ERROR
        {
            get
            {
                return ResourceManager.GetString("IMPORT_FAILED_UNKNOWN_REASON_ERROR", resourceCulture);
            }
        }

        internal static string IMPORT_FILE
        {
            get
            {
                return ResourceManager.GetString("IMPORT_FILE", resourceCulture);
            }
        }

        internal static string IMPORT_FILE_CANCELLED_FORMATTER
        {
            get
            {
                return ResourceManager.GetString("IMPORT_FILE_CANCELLED_FORMATTER", resourceCulture);
            }
        }

        internal static string IMPORT_FILE_FAILED_FORMATTER
        {
            get
            {
                return ResourceManager.GetString("IMPORT_FILE_FAILED_FORMATTER", resourceCulture);
            }
        }

        internal static string IMPORT_FILE_SUCCEED_FORMATTER
        {
            get
            {
                return ResourceManager.GetString("IMPORT_FILE_SUCCEED_FORMATTER", resourceCulture);
            }
        }

        internal static string IMPORT_FROM_EXISTING_FILE
        {
            get
            {
                return ResourceManager.GetString("IMPORT_FROM_EXISTING_FILE", resourceCulture);
            }
        }

        internal static string IMPORT_INVALID_VOLUME_SELECTED_ERROR
        {
            get
            {
                return ResourceManager.GetString("IMPORT_INVALID_VOLUME_SELECTED_ERROR", resourceCulture);
            }
        }

        internal static string IMPORT_INVALID_VOLUME_SELECTED_ERROR_FOLDER
        {
            get
            {
                return ResourceManager.GetString("IMPORT_INVALID_VOLUME_SELECTED_ERROR_FOLDER", resourceCulture);
            }
        }

        internal static string IMPORT_INVALID_VOLUME_SELECTED_ERROR_SETTINGS
        {
            get
            {
                return ResourceManager.GetString("IMPORT_INVALID_VOLUME_SELECTED_ERROR_SETTINGS", resourceCulture);
            }
        }

        internal static string IMPORT_ITEM_X_OF_Y_FORMATTER
        {
            get
            {
                return ResourceManager.GetString("IMPORT_ITEM_X_OF_Y_FORMATTER", resourceCulture);
            }
        }

        internal static string IMPORT_LINKED_GROUPS_EXPAND
        {
            get
            {
                return ResourceManager.GetString("IMPORT_LINKED_GROUPS_EXPAND", resourceCulture);
            }
        }

        internal static string IMPORT_LOG
        {
            get
            {
                return ResourceManager.GetString("IMPORT_LOG", resourceCulture);
            }
        }

        internal static string IMPORT_METADATA_FAILED_FORMATTER
        {
            get
            {
                return ResourceManager.GetString("IMPORT_METADATA_FAILED_FORMATTER", resourceCulture);
            }
        }

        internal static string IMPORT_MONOCHROME_IMAGES
        {
            get
            {
                return ResourceManager.GetString("IMPORT_MONOCHROME_IMAGES", resourceCulture);
            }
        }

        internal static string IMPORT_PROMPT
        {
            get
            {
                return ResourceManager.GetString("IMPORT_PROMPT", resourceCulture);
            }
        }

        internal static string IMPORT_STATUS_PAGE_TITLE
        {
            get
            {
                return ResourceManager.GetString("IMPORT_STATUS_PAGE_TITLE", resourceCulture);
            }
        }

        internal static string IMPORT_VERSION_FAILED_ERROR
        {
            get
            {
                return ResourceManager.GetString("IMPORT_VERSION_FAILED_ERROR", resourceCulture);
            }
        }

        internal static string IMPORTED_X_OF_Y_ITEMS_FORMATTER
        {
            get
            {
                return ResourceManager.GetString("IMPORTED_X_OF_Y_ITEMS_FORMATTER", resourceCulture);
            }
        }

        internal static string IMPORTED_X_OF_Y_ITEMS_FORMATTER_CLOSING_IN_Y_SECONDS_FORMATTER
        {
            get
            {
                return ResourceManager.GetString("IMPORTED_X_OF_Y_ITEMS_FORMATTER_CLOSING_IN_Y_SECONDS_FORMATTER", resourceCulture);
            }
        }

        internal static string IMPORTING
        {
            get
            {
                return ResourceManager.GetString("IMPORTING", resourceCulture);
            }
        }

        internal static string IMPORTING_BRIEFCASE
        {
            get
            {
                return ResourceManager.GetString("IMPORTING_BRIEFCASE", resourceCulture);
            }
        }

        internal static string IMPORTING_EMAILS_AND_ATTACHMENTS
        {
            get
            {
                return ResourceManager.GetString("IMPORTING_EMAILS_AND_ATTACHMENTS", resourceCulture);
            }
        }

        internal static string IMPORTING_EXPANDED
        {
            get
            {
                return ResourceManager.GetString("IMPORTING_EXPANDED", resourceCulture);
            }
        }

        internal static string IMPORTING_FILES
        {
            get
            {
                return ResourceManager.GetString("IMPORTING_FILES", resourceCulture);
            }
        }

        internal static string IMPORTING_X_EXPAND_FORMATTER
        {
            get
            {
                return ResourceManager.GetString("IMPORTING_X_EXPAND_FORMATTER", resourceCulture);
            }
        }

        internal static string IN_ALL_OF_THESE_WAYS
        {
            get
            {
                return ResourceManager.GetString("IN_ALL_OF_THESE_WAYS", resourceCulture);
            }
        }

        internal static string IN_ANY_OF_THESE_WAYS
        {
            get
            {
                return ResourceManager.GetString("IN_ANY_OF_THESE_WAYS", resourceCulture);
            }
        }

        internal static string IN_LOWERCASE
        {
            get
            {
                return ResourceManager.GetString("IN_LOWERCASE", resourceCulture);
            }
        }

        internal static string IN_MENU
        {
            get
            {
                return ResourceManager.GetString("IN_MENU", resourceCulture);
            }
        }

        internal static string IN_PROGRESS
        {
            get
            {
                return ResourceManager.GetString("IN_PROGRESS", resourceCulture);
            }
        }

        internal static string IN_PROGRESS_STATUS
        {
            get
            {
                return ResourceManager.GetString("IN_PROGRESS_STATUS", resourceCulture);
            }
        }

        internal static string IN_THE_COMING
        {
            get
            {
                return ResourceManager.GetString("IN_THE_COMING", resourceCulture);
            }
        }

        internal static string IN_THE_PAST
        {
            get
            {
                return ResourceManager.GetString("IN_THE_PAST", resourceCulture);
            }
        }

        internal static string INCLUDE_ANNOTATIONS_ON_EXPORTED_IMAGES
        {
            get
            {
                return ResourceManager.GetString("INCLUDE_ANNOTATIONS_ON_EXPORTED_IMAGES", resourceCulture);
            }
        }

        internal static string INCLUDE_FOLDER_STRUCTURE
        {
            get
            {
                return ResourceManager.GetString("INCLUDE_FOLDER_STRUCTURE", resourceCulture);
            }
        }

        internal static string INCLUDE_PDF_ANNOTATIONS
        {
            get
            {
                return ResourceManager.GetString("INCLUDE_PDF_ANNOTATIONS", resourceCulture);
            }
        }

        internal static string INCLUDE_REDACTIONS_ON_EXPORTED_IMAGES
        {
            get
            {
                return ResourceManager.GetString("INCLUDE_REDACTIONS_ON_EXPORTED_IMAGES", resourceCulture);
            }
        }

        internal static string INCLUDE_SHORTCUTS_IN_SEARCH_RESULTS
        {
            get
            {
                return ResourceManager.GetString("INCLUDE_SHORTCUTS_IN_SEARCH_RESULTS", resourceCulture);
            }
        }

        internal static string INDEPENDENT_FIELDS_PROMPT
        {
            get
            {
                return ResourceManager.GetString("INDEPENDENT_FIELDS_PROMPT", resourceCulture);
            }
        }

        internal static string INDETERMINATE
        {
            get
            {
                return ResourceManager.GetString("INDETERMINATE", resourceCulture);
            }
        }

        internal static string INDEX_BROWSER_WARNING
        {
            get
            {
                return ResourceManager.GetString("INDEX_BROWSER_WARNING", resourceCulture);
            }
        }

        internal static string INDEX_COOKIE_WARNING
        {
            get
            {
                return ResourceManager.GetString("INDEX_COOKIE_WARNING", resourceCulture);
            }
        }

        internal static string INDEX_IE_COMPAT_MODE_WARNING
        {
            get
            {
                return ResourceManager.GetString("INDEX_IE_COMPAT_MODE_WARNING", resourceCulture);
            }
        }

        internal static string INFORMATIONAL_TAG
        {
            get
            {
                return ResourceManager.GetString("INFORMATIONAL_TAG", resourceCulture);
            }
        }

        internal static string INHERIT_FILTER_EXPRESSION_FROM_PARENT_FOLDER
        {
            get
            {
                return ResourceManager.GetString("INHERIT_FILTER_EXPRESSION_FROM_PARENT_FOLDER", resourceCulture);
            }
        }

        internal static string INHERIT_RIGHTS_FROM_PARENTS_CHKBOX_DESC
        {
            get
            {
                return ResourceManager.GetString("INHERIT_RIGHTS_FROM_PARENTS_CHKBOX_DESC", resourceCulture);
            }
        }

        internal static string INHERITED_FROM
        {
            get
            {
                return ResourceManager.GetString("INHERITED_FROM", resourceCulture);
            }
        }

        internal static string INSERT
        {
            get
            {
                return ResourceManager.GetString("INSERT", resourceCulture);
            }
        }

        internal static string INSERT_BEFORE_PAGE
        {
            get
            {
                return ResourceManager.GetString("INSERT_BEFORE_PAGE", resourceCulture);
            }
        }

        internal static string INSERT_BITMAP
        {
            get
            {
                return ResourceManager.GetString("INSERT_BITMAP", resourceCulture);
            }
        }

        internal static string INSERT_PAGE_BREAK_BETWEEN_PAGES
        {
            get
            {
                return ResourceManager.GetString("INSERT_PAGE_BREAK_BETWEEN_PAGES", resourceCulture);
            }
        }

        internal static string INSERT_PAGE_PICKER_TITLE
        {
            get
            {
                return ResourceManager.GetString("INSERT_PAGE_PICKER_TITLE", resourceCulture);
            }
        }

        internal static string INSERT_PAGES
        {
            get
            {
                return ResourceManager.GetString("INSERT_PAGES", resourceCulture);
            }
        }

        internal static string INSERT_PAGES_PROMPT
        {
            get
            {
                return ResourceManager.GetString("INSERT_PAGES_PROMPT", resourceCulture);
            }
        }

        internal static string INSTALL
        {
            get
            {
                return ResourceManager.GetString("INSTALL", resourceCulture);
            }
        }

        internal static string INSTALL_LFM
        {
            get
            {
                return ResourceManager.GetString("INSTALL_LFM", resourceCulture);
            }
        }

        internal static string INSTRUCTIONS
        {
            get
            {
                return ResourceManager.GetString("INSTRUCTIONS", resourceCulture);
            }
        }

        internal static string INSUFFICIENT_RIGHTS_TO_DELETE
        {
            get
            {
                return ResourceManager.GetString("INSUFFICIENT_RIGHTS_TO_DELETE", resourceCulture);
            }
        }

        internal static string INSUFFICIENT_RIGHTS_TOMOVE
        {
            get
            {
                return ResourceManager.GetString("INSUFFICIENT_RIGHTS_TOMOVE", resourceCulture);
            }
        }

        internal static string INTEGER
        {
            get
            {
                return ResourceManager.GetString("INTEGER", resourceCulture);
            }
        }

        internal static string INTERVAL
        {
            get
            {
                return ResourceManager.GetString("INTERVAL", resourceCulture);
            }
        }

        internal static string INTERVAL_EVENT
        {
            get
            {
                return ResourceManager.GetString("INTERVAL_EVENT", resourceCulture);
            }
        }

        internal static string INTERVAL_PROMPT
        {
            get
            {
                return ResourceManager.GetString("INTERVAL_PROMPT", resourceCulture);
            }
        }

        internal static string INVALID
        {
            get
            {
                return ResourceManager.GetString("INVALID", resourceCulture);
            }
        }

        internal static string INVALID_BRIEFCASE_SIG_CONTINUE_MSG
        {
            get
            {
                return ResourceManager.GetString("INVALID_BRIEFCASE_SIG_CONTINUE_MSG", resourceCulture);
            }
        }

        internal static string INVALID_CHECKSUM_DETECTED_IN_EMAIL_PROMPT
        {
            get
            {
                return ResourceManager.GetString("INVALID_CHECKSUM_DETECTED_IN_EMAIL_PROMPT", resourceCulture);
            }
        }

        internal static string INVALID_CHECKSUM_WARNING
        {
            get
            {
                return ResourceManager.GetString("INVALID_CHECKSUM_WARNING", resourceCulture);
            }
        }

        internal static string INVALID_CHECKSUM_WARNING_LINE_FORMATTER
        {
            get
            {
                return ResourceManager.GetString("INVALID_CHECKSUM_WARNING_LINE_FORMATTER", resourceCulture);
            }
        }

        internal static string INVALID_CLIPBOARD_COMBINATIONS
        {
            get
            {
                return ResourceManager.GetString("INVALID_CLIPBOARD_COMBINATIONS", resourceCulture);
            }
        }

        internal static string INVALID_COMMAND_ERROR
        {
            get
            {
                return ResourceManager.GetString("INVALID_COMMAND_ERROR", resourceCulture);
            }
        }

        internal static string INVALID_CONFIG_FILE
        {
            get
            {
                return ResourceManager.GetString("INVALID_CONFIG_FILE", resourceCulture);
            }
        }

        internal static string INVALID_CONNECTION
        {
            get
            {
                return ResourceManager.GetString("INVALID_CONNECTION", resourceCulture);
            }
        }

        internal static string INVALID_CREDENTIAL_ERROR_FORMATTER
        {
            get
            {
                return ResourceManager.GetString("INVALID_CREDENTIAL_ERROR_FORMATTER", resourceCulture);
            }
        }

        internal static string INVALID_DATE
        {
            get
            {
                return ResourceManager.GetString("INVALID_DATE", resourceCulture);
            }
        }

        internal static string INVALID_DOCINFO_OBJECT
        {
            get
            {
                return ResourceManager.GetString("INVALID_DOCINFO_OBJECT", resourceCulture);
            }
        }

        internal static string INVALID_EMAIL_ADDRESS_LIST_ERROR
        {
            get
            {
                return ResourceManager.GetString("INVALID_EMAIL_ADDRESS_LIST_ERROR", resourceCulture);
            }
        }

        internal static string INVALID_EMAIL_FORMAT
        {
            get
            {
                return ResourceManager.GetString("INVALID_EMAIL_FORMAT", resourceCulture);
            }
        }

        internal static string INVALID_EMAIL_REENTER_ERROR
        {
            get
            {
                return ResourceManager.GetString("INVALID_EMAIL_REENTER_ERROR", resourceCulture);
            }
        }

        internal static string INVALID_FIELD_DATA_DETECTED_ERROR
        {
            get
            {
                return ResourceManager.GetString("INVALID_FIELD_DATA_DETECTED_ERROR", resourceCulture);
            }
        }

        internal static string INVALID_FIELD_DATA_DETECTED_HIGHLIGHTED_FIED_CORRECTION_REQUEST_ERROR
        {
            get
            {
                return ResourceManager.GetString("INVALID_FIELD_DATA_DETECTED_HIGHLIGHTED_FIED_CORRECTION_REQUEST_ERROR", resourceCulture);
            }
        }

        internal static string INVALID_FIELD_DOES_NOT_MATCH_CONSTRAINTS
        {
            get
            {
                return ResourceManager.GetString("INVALID_FIELD_DOES_NOT_MATCH_CONSTRAINTS", resourceCulture);
            }
        }

        internal static string INVALID_FIELD_LONG_STRING_PROMPT
        {
            get
            {
                return ResourceManager.GetString("INVALID_FIELD_LONG_STRING_PROMPT", resourceCulture);
            }
        }

        internal static string INVALID_FIELD_NOT_A_BLOB
        {
            get
            {
                return ResourceManager.GetString("INVALID_FIELD_NOT_A_BLOB", resourceCulture);
            }
        }

        internal static string INVALID_FIELD_NOT_A_NUMBER
        {
            get
            {
                return ResourceManager.GetString("INVALID_FIELD_NOT_A_NUMBER", resourceCulture);
            }
        }

        internal static string INVALID_FIELD_NOT_DATE
        {
            get
            {
                return ResourceManager.GetString("INVALID_FIELD_NOT_DATE", resourceCulture);
            }
        }

        internal static string INVALID_FIELD_NOT_UNSIGNED_LONG
        {
            get
            {
                return ResourceManager.GetString("INVALID_FIELD_NOT_UNSIGNED_LONG", resourceCulture);
            }
        }

        internal static string INVALID_FIELD_NOT_UNSIGNED_SHORT
        {
            get
            {
                return ResourceManager.GetString("INVALID_FIELD_NOT_UNSIGNED_SHORT", resourceCulture);
            }
        }

        internal static string INVALID_FIELD_NOT_VALID_DATETIME
        {
            get
            {
                return ResourceManager.GetString("INVALID_FIELD_NOT_VALID_DATETIME", resourceCulture);
            }
        }

        internal static string INVALID_FIELD_NOT_VALID_TIME
        {
            get
            {
                return ResourceManager.GetString("INVALID_FIELD_NOT_VALID_TIME", resourceCulture);
            }
        }

        internal static string INVALID_FIELD_REQUIRED_FIELD_EMPTY
        {
            get
            {
                return ResourceManager.GetString("INVALID_FIELD_REQUIRED_FIELD_EMPTY", resourceCulture);
            }
        }

        internal static string INVALID_FILES
        {
            get
            {
                return ResourceManager.GetString("INVALID_FILES", resourceCulture);
            }
        }

        internal static string INVALID_GRID_OPERATION
        {
            get
            {
                return ResourceManager.GetString("INVALID_GRID_OPERATION", resourceCulture);
            }
        }

        internal static string INVALID_IMAGE_PASTE_AS_SC_ERROR
        {
            get
            {
                return ResourceManager.GetString("INVALID_IMAGE_PASTE_AS_SC_ERROR", resourceCulture);
            }
        }

        internal static string INVALID_LICENSE_EXCEPTION
        {
            get
            {
                return ResourceManager.GetString("INVALID_LICENSE_EXCEPTION", resourceCulture);
            }
        }

        internal static string INVALID_LICENSE_MSG_1
        {
            get
            {
                return ResourceManager.GetString("INVALID_LICENSE_MSG_1", resourceCulture);
            }
        }

        internal static string INVALID_LICENSE_MSG_2
        {
            get
            {
                return ResourceManager.GetString("INVALID_LICENSE_MSG_2", resourceCulture);
            }
        }

        internal static string INVALID_NAME
        {
            get
            {
                return ResourceManager.GetString("INVALID_NAME", resourceCulture);
            }
        }

        internal static string INVALID_OPERATION_ERROR
        {
            get
            {
                return ResourceManager.GetString("INVALID_OPERATION_ERROR", resourceCulture);
            }
        }

        internal static string INVALID_PAGENUMARRAY_ARRAY
        {
            get
            {
                return ResourceManager.GetString("INVALID_PAGENUMARRAY_ARRAY", resourceCulture);
            }
        }

        internal static string INVALID_PARAMETERS
        {
            get
            {
                return ResourceManager.GetString("INVALID_PARAMETERS", resourceCulture);
            }
        }

        internal static string INVALID_REASON
        {
            get
            {
                return ResourceManager.GetString("INVALID_REASON", resourceCulture);
            }
        }
    }
}
