#pragma warning disable 1591

namespace Obnevio.WebAccess.Resources {
    internal partial class WebAccessStrings {
        
        internal static string ONE_PAGE_WITH_ANNOTATIONS_ADDED {
            get {
                return ResourceManager.GetString("ONE_PAGE_WITH_ANNOTATIONS_ADDED", resourceCulture);
            }
        }
        
        internal static string ONE_PAGE_WITH_ANNOTATIONS_CHANGED {
            get {
                return ResourceManager.GetString("ONE_PAGE_WITH_ANNOTATIONS_CHANGED", resourceCulture);
            }
        }
        
        internal static string ONE_PAGE_WITH_ANNOTATIONS_DELETED {
            get {
                return ResourceManager.GetString("ONE_PAGE_WITH_ANNOTATIONS_DELETED", resourceCulture);
            }
        }
        
        internal static string ONE_PAGE_WITH_IMAGE_CHANGED {
            get {
                return ResourceManager.GetString("ONE_PAGE_WITH_IMAGE_CHANGED", resourceCulture);
            }
        }
        
        internal static string ONE_PAGE_WITH_TEXT_CHANGED {
            get {
                return ResourceManager.GetString("ONE_PAGE_WITH_TEXT_CHANGED", resourceCulture);
            }
        }
        
        internal static string ONLY_FOLDERS_OR_DOCUMENTS_ARE_CURRENTLY_SUPPORTED {
            get {
                return ResourceManager.GetString("ONLY_FOLDERS_OR_DOCUMENTS_ARE_CURRENTLY_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string ONLY_SUPPORTED_ON_THE_ACTIVE_LISTING_EXCEPTION {
            get {
                return ResourceManager.GetString("ONLY_SUPPORTED_ON_THE_ACTIVE_LISTING_EXCEPTION", resourceCulture);
            }
        }
        
        internal static string OPACITY {
            get {
                return ResourceManager.GetString("OPACITY", resourceCulture);
            }
        }
        
        internal static string OPACITY_PCT {
            get {
                return ResourceManager.GetString("OPACITY_PCT", resourceCulture);
            }
        }
        
        internal static string OPACITY_VALUE_INVALID {
            get {
                return ResourceManager.GetString("OPACITY_VALUE_INVALID", resourceCulture);
            }
        }
        
        internal static string OPEN {
            get {
                return ResourceManager.GetString("OPEN", resourceCulture);
            }
        }
        
        internal static string OPEN_CONTAINING_FOLDER {
            get {
                return ResourceManager.GetString("OPEN_CONTAINING_FOLDER", resourceCulture);
            }
        }
        
        internal static string OPEN_DOC_ERROR {
            get {
                return ResourceManager.GetString("OPEN_DOC_ERROR", resourceCulture);
            }
        }
        
        internal static string OPEN_DOC_FOR_EDITING_PROMPT {
            get {
                return ResourceManager.GetString("OPEN_DOC_FOR_EDITING_PROMPT", resourceCulture);
            }
        }
        
        internal static string OPEN_DOC_LOAD {
            get {
                return ResourceManager.GetString("OPEN_DOC_LOAD", resourceCulture);
            }
        }
        
        internal static string OPEN_ELECTRIC_DOCUMENTS_USING_PROMPT {
            get {
                return ResourceManager.GetString("OPEN_ELECTRIC_DOCUMENTS_USING_PROMPT", resourceCulture);
            }
        }
        
        internal static string OPEN_ELECTRONIC_FILE {
            get {
                return ResourceManager.GetString("OPEN_ELECTRONIC_FILE", resourceCulture);
            }
        }
        
        internal static string OPEN_FILE {
            get {
                return ResourceManager.GetString("OPEN_FILE", resourceCulture);
            }
        }
        
        internal static string OPEN_FILE_FORMATTER {
            get {
                return ResourceManager.GetString("OPEN_FILE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string OPEN_FILES_IN_READ_ONLY_STATE {
            get {
                return ResourceManager.GetString("OPEN_FILES_IN_READ_ONLY_STATE", resourceCulture);
            }
        }
        
        internal static string OPEN_FOLDER_USING_WEBDAV {
            get {
                return ResourceManager.GetString("OPEN_FOLDER_USING_WEBDAV", resourceCulture);
            }
        }
        
        internal static string OPEN_PAGE {
            get {
                return ResourceManager.GetString("OPEN_PAGE", resourceCulture);
            }
        }
        
        internal static string OPEN_PAGES {
            get {
                return ResourceManager.GetString("OPEN_PAGES", resourceCulture);
            }
        }
        
        internal static string OPEN_PDF_FILES_USING_PROMPT {
            get {
                return ResourceManager.GetString("OPEN_PDF_FILES_USING_PROMPT", resourceCulture);
            }
        }
        
        internal static string OPEN_REVERSED {
            get {
                return ResourceManager.GetString("OPEN_REVERSED", resourceCulture);
            }
        }
        
        internal static string OPEN_SEARCH_FAILED_FORMATTER {
            get {
                return ResourceManager.GetString("OPEN_SEARCH_FAILED_FORMATTER", resourceCulture);
            }
        }
        
        internal static string OPEN_USING_WEBDAV {
            get {
                return ResourceManager.GetString("OPEN_USING_WEBDAV", resourceCulture);
            }
        }
        
        internal static string OPEN_WEB_ADMIN_LINK_TEXT {
            get {
                return ResourceManager.GetString("OPEN_WEB_ADMIN_LINK_TEXT", resourceCulture);
            }
        }
        
        internal static string OPEN_WITH {
            get {
                return ResourceManager.GetString("OPEN_WITH", resourceCulture);
            }
        }
        
        internal static string OPEN_ZERO_PAGE_DOCUMENTS_USING_PROMPT {
            get {
                return ResourceManager.GetString("OPEN_ZERO_PAGE_DOCUMENTS_USING_PROMPT", resourceCulture);
            }
        }
        
        internal static string OPERATION_FAILED {
            get {
                return ResourceManager.GetString("OPERATION_FAILED", resourceCulture);
            }
        }
        
        internal static string OPERATION_IN_PROGRESS {
            get {
                return ResourceManager.GetString("OPERATION_IN_PROGRESS", resourceCulture);
            }
        }
        
        internal static string OPERATION_TRUNCATED_MSG {
            get {
                return ResourceManager.GetString("OPERATION_TRUNCATED_MSG", resourceCulture);
            }
        }
        
        internal static string OPTIONAL_WATERMARK {
            get {
                return ResourceManager.GetString("OPTIONAL_WATERMARK", resourceCulture);
            }
        }
        
        internal static string OPTIONAL_WATERMARKS {
            get {
                return ResourceManager.GetString("OPTIONAL_WATERMARKS", resourceCulture);
            }
        }
        
        internal static string OPTIONS {
            get {
                return ResourceManager.GetString("OPTIONS", resourceCulture);
            }
        }
        
        internal static string OR_LOWERCASE {
            get {
                return ResourceManager.GetString("OR_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string ORANGE {
            get {
                return ResourceManager.GetString("ORANGE", resourceCulture);
            }
        }
        
        internal static string ORDER {
            get {
                return ResourceManager.GetString("ORDER", resourceCulture);
            }
        }
        
        internal static string ORGANIZATION_TITLE {
            get {
                return ResourceManager.GetString("ORGANIZATION_TITLE", resourceCulture);
            }
        }
        
        internal static string ORIGINAL_ERROR_PROMPT {
            get {
                return ResourceManager.GetString("ORIGINAL_ERROR_PROMPT", resourceCulture);
            }
        }
        
        internal static string OS_WEB_SCANNING_UNSUPPORTED_ERROR {
            get {
                return ResourceManager.GetString("OS_WEB_SCANNING_UNSUPPORTED_ERROR", resourceCulture);
            }
        }
        
        internal static string OTHER_FOLDER_EXPAND {
            get {
                return ResourceManager.GetString("OTHER_FOLDER_EXPAND", resourceCulture);
            }
        }
        
        internal static string OUTLOOK {
            get {
                return ResourceManager.GetString("OUTLOOK", resourceCulture);
            }
        }
        
        internal static string OUTPUT_AS_CSV {
            get {
                return ResourceManager.GetString("OUTPUT_AS_CSV", resourceCulture);
            }
        }
        
        internal static string OUTPUT_AS_HTML {
            get {
                return ResourceManager.GetString("OUTPUT_AS_HTML", resourceCulture);
            }
        }
        
        internal static string OUTPUT_FORMAT_QUESTION {
            get {
                return ResourceManager.GetString("OUTPUT_FORMAT_QUESTION", resourceCulture);
            }
        }
        
        internal static string OVERWRITE {
            get {
                return ResourceManager.GetString("OVERWRITE", resourceCulture);
            }
        }
        
        internal static string OVERWRITE_EXISTING_DOCUMENT {
            get {
                return ResourceManager.GetString("OVERWRITE_EXISTING_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string OWNED_BY {
            get {
                return ResourceManager.GetString("OWNED_BY", resourceCulture);
            }
        }
        
        internal static string OWNER_PROMPT {
            get {
                return ResourceManager.GetString("OWNER_PROMPT", resourceCulture);
            }
        }
        
        internal static string PAGE {
            get {
                return ResourceManager.GetString("PAGE", resourceCulture);
            }
        }
        
        internal static string PAGE_DELETE {
            get {
                return ResourceManager.GetString("PAGE_DELETE", resourceCulture);
            }
        }
        
        internal static string PAGE_FORMATTER {
            get {
                return ResourceManager.GetString("PAGE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string PAGE_HAS_NO_IMAGE {
            get {
                return ResourceManager.GetString("PAGE_HAS_NO_IMAGE", resourceCulture);
            }
        }
        
        internal static string PAGE_HEIGHT {
            get {
                return ResourceManager.GetString("PAGE_HEIGHT", resourceCulture);
            }
        }
        
        internal static string PAGE_INFO {
            get {
                return ResourceManager.GetString("PAGE_INFO", resourceCulture);
            }
        }
        
        internal static string PAGE_IS_BLANK {
            get {
                return ResourceManager.GetString("PAGE_IS_BLANK", resourceCulture);
            }
        }
        
        internal static string PAGE_LOWERCASE {
            get {
                return ResourceManager.GetString("PAGE_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string PAGE_NUMBER {
            get {
                return ResourceManager.GetString("PAGE_NUMBER", resourceCulture);
            }
        }
        
        internal static string PAGE_OPERATION_FAILED {
            get {
                return ResourceManager.GetString("PAGE_OPERATION_FAILED", resourceCulture);
            }
        }
        
        internal static string PAGE_OUT_OF_RANGE_ERR {
            get {
                return ResourceManager.GetString("PAGE_OUT_OF_RANGE_ERR", resourceCulture);
            }
        }
        
        internal static string PAGE_PICKER_PAGE_TITLE {
            get {
                return ResourceManager.GetString("PAGE_PICKER_PAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string PAGE_RANGE_CANNOT_CONTAIN_ZERO {
            get {
                return ResourceManager.GetString("PAGE_RANGE_CANNOT_CONTAIN_ZERO", resourceCulture);
            }
        }
        
        internal static string PAGE_RANGE_EXAMPLE {
            get {
                return ResourceManager.GetString("PAGE_RANGE_EXAMPLE", resourceCulture);
            }
        }
        
        internal static string PAGE_RANGE_EXCEEDED {
            get {
                return ResourceManager.GetString("PAGE_RANGE_EXCEEDED", resourceCulture);
            }
        }
        
        internal static string PAGE_RANGE_INVALID {
            get {
                return ResourceManager.GetString("PAGE_RANGE_INVALID", resourceCulture);
            }
        }
        
        internal static string PAGE_RANGE_PROMPT {
            get {
                return ResourceManager.GetString("PAGE_RANGE_PROMPT", resourceCulture);
            }
        }
        
        internal static string PAGE_RANGE_SAMPLE_DESCRIPTION {
            get {
                return ResourceManager.GetString("PAGE_RANGE_SAMPLE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PAGE_RANGES_CANNOT_BE_BLANK {
            get {
                return ResourceManager.GetString("PAGE_RANGES_CANNOT_BE_BLANK", resourceCulture);
            }
        }
        
        internal static string PAGE_S {
            get {
                return ResourceManager.GetString("PAGE_S", resourceCulture);
            }
        }
        
        internal static string PAGE_SELECTION_PROMPT {
            get {
                return ResourceManager.GetString("PAGE_SELECTION_PROMPT", resourceCulture);
            }
        }
        
        internal static string PAGE_WIDTH {
            get {
                return ResourceManager.GetString("PAGE_WIDTH", resourceCulture);
            }
        }
        
        internal static string PAGES {
            get {
                return ResourceManager.GetString("PAGES", resourceCulture);
            }
        }
        
        internal static string PAGES_COPIED_FORMATTER {
            get {
                return ResourceManager.GetString("PAGES_COPIED_FORMATTER", resourceCulture);
            }
        }
        
        internal static string PAGES_DELETED_FORMATTER {
            get {
                return ResourceManager.GetString("PAGES_DELETED_FORMATTER", resourceCulture);
            }
        }
        
        internal static string PAGES_EXPORT_IMAGE_NO_DATA {
            get {
                return ResourceManager.GetString("PAGES_EXPORT_IMAGE_NO_DATA", resourceCulture);
            }
        }
        
        internal static string PAGES_LOWERCASE {
            get {
                return ResourceManager.GetString("PAGES_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string PAGES_MOVE_FAILED {
            get {
                return ResourceManager.GetString("PAGES_MOVE_FAILED", resourceCulture);
            }
        }
        
        internal static string PAGES_MOVED_FORMATTER {
            get {
                return ResourceManager.GetString("PAGES_MOVED_FORMATTER", resourceCulture);
            }
        }
        
        internal static string PAGES_PROMPT {
            get {
                return ResourceManager.GetString("PAGES_PROMPT", resourceCulture);
            }
        }
        
        internal static string PAGES_X_Y_OF_Z {
            get {
                return ResourceManager.GetString("PAGES_X_Y_OF_Z", resourceCulture);
            }
        }
        
        internal static string PAN {
            get {
                return ResourceManager.GetString("PAN", resourceCulture);
            }
        }
        
        internal static string PAN_TOOL {
            get {
                return ResourceManager.GetString("PAN_TOOL", resourceCulture);
            }
        }
        
        internal static string PARAGRAPHS_OF_LOWERCASE {
            get {
                return ResourceManager.GetString("PARAGRAPHS_OF_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string PARENT_CLASSIFICATION_LEVEL_PROMPT {
            get {
                return ResourceManager.GetString("PARENT_CLASSIFICATION_LEVEL_PROMPT", resourceCulture);
            }
        }
        
        internal static string PARENT_ID_SELECT_OPTION {
            get {
                return ResourceManager.GetString("PARENT_ID_SELECT_OPTION", resourceCulture);
            }
        }
        
        internal static string PARENT_NAME_SELECT_OPTION {
            get {
                return ResourceManager.GetString("PARENT_NAME_SELECT_OPTION", resourceCulture);
            }
        }
        
        internal static string PARTIAL_ACCESSION {
            get {
                return ResourceManager.GetString("PARTIAL_ACCESSION", resourceCulture);
            }
        }
        
        internal static string PARTIAL_DESTRUCTION {
            get {
                return ResourceManager.GetString("PARTIAL_DESTRUCTION", resourceCulture);
            }
        }
        
        internal static string PARTICIPANT {
            get {
                return ResourceManager.GetString("PARTICIPANT", resourceCulture);
            }
        }
        
        internal static string PARTICIPANTS {
            get {
                return ResourceManager.GetString("PARTICIPANTS", resourceCulture);
            }
        }
        
        internal static string PASSWORD {
            get {
                return ResourceManager.GetString("PASSWORD", resourceCulture);
            }
        }
        
        internal static string PASSWORD_CHANGE_SUCCESS {
            get {
                return ResourceManager.GetString("PASSWORD_CHANGE_SUCCESS", resourceCulture);
            }
        }
        
        internal static string PASSWORD_DO_NOT_MATCH_ERROR {
            get {
                return ResourceManager.GetString("PASSWORD_DO_NOT_MATCH_ERROR", resourceCulture);
            }
        }
        
        internal static string PASSWORD_ENTERED_NOT_VALID {
            get {
                return ResourceManager.GetString("PASSWORD_ENTERED_NOT_VALID", resourceCulture);
            }
        }
        
        internal static string PASSWORD_EXPIRED_CHANGE_REQUEST_FORMATTER {
            get {
                return ResourceManager.GetString("PASSWORD_EXPIRED_CHANGE_REQUEST_FORMATTER", resourceCulture);
            }
        }
        
        internal static string PASSWORD_EXPIRED_EXCEPTION_WARNING {
            get {
                return ResourceManager.GetString("PASSWORD_EXPIRED_EXCEPTION_WARNING", resourceCulture);
            }
        }
        
        internal static string PASSWORD_FOR_PDF_PROMPT {
            get {
                return ResourceManager.GetString("PASSWORD_FOR_PDF_PROMPT", resourceCulture);
            }
        }
        
        internal static string PASSWORD_HEADER {
            get {
                return ResourceManager.GetString("PASSWORD_HEADER", resourceCulture);
            }
        }
        
        internal static string PASSWORD_MINIMUM_LENGTH_EXCEPTION_ERROR {
            get {
                return ResourceManager.GetString("PASSWORD_MINIMUM_LENGTH_EXCEPTION_ERROR", resourceCulture);
            }
        }
        
        internal static string PASSWORD_MISMATCH_ERROR {
            get {
                return ResourceManager.GetString("PASSWORD_MISMATCH_ERROR", resourceCulture);
            }
        }
        
        internal static string PASSWORD_OPTIONAL {
            get {
                return ResourceManager.GetString("PASSWORD_OPTIONAL", resourceCulture);
            }
        }
        
        internal static string PASSWORD_PREVIOUSLY_USED_ERROR {
            get {
                return ResourceManager.GetString("PASSWORD_PREVIOUSLY_USED_ERROR", resourceCulture);
            }
        }
        
        internal static string PASSWORD_PROMPT {
            get {
                return ResourceManager.GetString("PASSWORD_PROMPT", resourceCulture);
            }
        }
        
        internal static string PASSWORD_SIMPLE_ERROR {
            get {
                return ResourceManager.GetString("PASSWORD_SIMPLE_ERROR", resourceCulture);
            }
        }
        
        internal static string PASSWORD_USERNAME_CONTAINED_ERROR {
            get {
                return ResourceManager.GetString("PASSWORD_USERNAME_CONTAINED_ERROR", resourceCulture);
            }
        }
        
        internal static string PASTE {
            get {
                return ResourceManager.GetString("PASTE", resourceCulture);
            }
        }
        
        internal static string PASTE_FOLDER_ONLY {
            get {
                return ResourceManager.GetString("PASTE_FOLDER_ONLY", resourceCulture);
            }
        }
        
        internal static string PASTE_OPERATION_INVALID {
            get {
                return ResourceManager.GetString("PASTE_OPERATION_INVALID", resourceCulture);
            }
        }
        
        internal static string PASTE_PAGE {
            get {
                return ResourceManager.GetString("PASTE_PAGE", resourceCulture);
            }
        }
        
        internal static string PASTE_SC_INTO_DOCUMENT_ERROR {
            get {
                return ResourceManager.GetString("PASTE_SC_INTO_DOCUMENT_ERROR", resourceCulture);
            }
        }
        
        internal static string PASTE_SHORTCUT {
            get {
                return ResourceManager.GetString("PASTE_SHORTCUT", resourceCulture);
            }
        }
        
        internal static string PATH {
            get {
                return ResourceManager.GetString("PATH", resourceCulture);
            }
        }
        
        internal static string PATH_PROMPT {
            get {
                return ResourceManager.GetString("PATH_PROMPT", resourceCulture);
            }
        }
        
        internal static string PAUSED {
            get {
                return ResourceManager.GetString("PAUSED", resourceCulture);
            }
        }
        
        internal static string PDF_ENCRYPTED {
            get {
                return ResourceManager.GetString("PDF_ENCRYPTED", resourceCulture);
            }
        }
        
        internal static string PDF_JPEG_QUALITY_PROMPT {
            get {
                return ResourceManager.GetString("PDF_JPEG_QUALITY_PROMPT", resourceCulture);
            }
        }
        
        internal static string PDF_PAGE_LIMIT_PROMPT {
            get {
                return ResourceManager.GetString("PDF_PAGE_LIMIT_PROMPT", resourceCulture);
            }
        }
        
        internal static string PDF_TEXT_CONFLICT_MESSAGE {
            get {
                return ResourceManager.GetString("PDF_TEXT_CONFLICT_MESSAGE", resourceCulture);
            }
        }
        
        internal static string PENCIL {
            get {
                return ResourceManager.GetString("PENCIL", resourceCulture);
            }
        }
        
        internal static string PERCENT_LOWERCASE {
            get {
                return ResourceManager.GetString("PERCENT_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string PERCENT_OF_PAGE_SPANNED {
            get {
                return ResourceManager.GetString("PERCENT_OF_PAGE_SPANNED", resourceCulture);
            }
        }
        
        internal static string PERCENT_SIGN_SELECT_OPTION {
            get {
                return ResourceManager.GetString("PERCENT_SIGN_SELECT_OPTION", resourceCulture);
            }
        }
        
        internal static string PERCENTAGE_OF_WORD_PROMPT {
            get {
                return ResourceManager.GetString("PERCENTAGE_OF_WORD_PROMPT", resourceCulture);
            }
        }
        
        internal static string PERFORM_CLOSE {
            get {
                return ResourceManager.GetString("PERFORM_CLOSE", resourceCulture);
            }
        }
        
        internal static string PERFORM_CUTOFF {
            get {
                return ResourceManager.GetString("PERFORM_CUTOFF", resourceCulture);
            }
        }
        
        internal static string PERFORM_IMAGE_ENHANCEMENT {
            get {
                return ResourceManager.GetString("PERFORM_IMAGE_ENHANCEMENT", resourceCulture);
            }
        }
        
        internal static string PERM_DELETE_EFILE_CONFIRM {
            get {
                return ResourceManager.GetString("PERM_DELETE_EFILE_CONFIRM", resourceCulture);
            }
        }
        
        internal static string PERMANENT {
            get {
                return ResourceManager.GetString("PERMANENT", resourceCulture);
            }
        }
        
        internal static string PERMANENT_RECORDS {
            get {
                return ResourceManager.GetString("PERMANENT_RECORDS", resourceCulture);
            }
        }
        
        internal static string PERMANENT_STATUS {
            get {
                return ResourceManager.GetString("PERMANENT_STATUS", resourceCulture);
            }
        }
        
        internal static string PERMANENTLY_DELETE_MULTIPLE_ENTRY_CONFIRM_FORMATTER {
            get {
                return ResourceManager.GetString("PERMANENTLY_DELETE_MULTIPLE_ENTRY_CONFIRM_FORMATTER", resourceCulture);
            }
        }
        
        internal static string PERMANENTLY_DELETE_PAGE_X_FORMATTER {
            get {
                return ResourceManager.GetString("PERMANENTLY_DELETE_PAGE_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string PERMANENTLY_DELETE_PAGES_X_FORMATTER {
            get {
                return ResourceManager.GetString("PERMANENTLY_DELETE_PAGES_X_FORMATTER", resourceCulture);
            }
        }
        
        internal static string PERMANENTLY_DELETE_SINGLE_ENTRY_CONFIRM_FORMATTER {
            get {
                return ResourceManager.GetString("PERMANENTLY_DELETE_SINGLE_ENTRY_CONFIRM_FORMATTER", resourceCulture);
            }
        }
        
        internal static string PERMANENTLY_REMOVE_ENTRY_PLURAL_FORMATTER {
            get {
                return ResourceManager.GetString("PERMANENTLY_REMOVE_ENTRY_PLURAL_FORMATTER", resourceCulture);
            }
        }
        
        internal static string PERMANENTLY_REMOVE_ENTRY_SINGULAR_FORMATTER {
            get {
                return ResourceManager.GetString("PERMANENTLY_REMOVE_ENTRY_SINGULAR_FORMATTER", resourceCulture);
            }
        }
        
        internal static string PERMANENTLY_REMOVE_SHORTCUT_ENTRIES_FORMATTER {
            get {
                return ResourceManager.GetString("PERMANENTLY_REMOVE_SHORTCUT_ENTRIES_FORMATTER", resourceCulture);
            }
        }
        
        internal static string PERMANTELY_DELETE_FORMATTER {
            get {
                return ResourceManager.GetString("PERMANTELY_DELETE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DENIED_6317_ERROR {
            get {
                return ResourceManager.GetString("PERMISSION_DENIED_6317_ERROR", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DENIED_9013_ERROR {
            get {
                return ResourceManager.GetString("PERMISSION_DENIED_9013_ERROR", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_ADA {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_ADA", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_ANN {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_ANN", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_BRS {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_BRS", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_CLS {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_CLS", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_COW {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_COW", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_CRD {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_CRD", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_CRF {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_CRF", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_DEL {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_DEL", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_DPG {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_DPG", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_EVT {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_EVT", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_FRZ {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_FRZ", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_MCN {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_MCN", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_RAC {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_RAC", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_REA {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_REA", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_RED {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_RED", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_REN {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_REN", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_SAN {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_SAN", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_SRD {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_SRD", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_WAC {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_WAC", resourceCulture);
            }
        }
        
        internal static string PERMISSION_DESCRIPTION_WME {
            get {
                return ResourceManager.GetString("PERMISSION_DESCRIPTION_WME", resourceCulture);
            }
        }
        
        internal static string PERSONAL {
            get {
                return ResourceManager.GetString("PERSONAL", resourceCulture);
            }
        }
        
        internal static string PHONE1 {
            get {
                return ResourceManager.GetString("PHONE1", resourceCulture);
            }
        }
        
        internal static string PHONE2 {
            get {
                return ResourceManager.GetString("PHONE2", resourceCulture);
            }
        }
        
        internal static string PINK {
            get {
                return ResourceManager.GetString("PINK", resourceCulture);
            }
        }
        
        internal static string PLACE_ALL_DOCS_UNDER_VERSION_CONTROL {
            get {
                return ResourceManager.GetString("PLACE_ALL_DOCS_UNDER_VERSION_CONTROL", resourceCulture);
            }
        }
        
        internal static string PLEASE_CHOOSE_A_NEW_STAMP_NAME {
            get {
                return ResourceManager.GetString("PLEASE_CHOOSE_A_NEW_STAMP_NAME", resourceCulture);
            }
        }
        
        internal static string PLEASE_ENTER_A_DOCUMENT_NAME {
            get {
                return ResourceManager.GetString("PLEASE_ENTER_A_DOCUMENT_NAME", resourceCulture);
            }
        }
        
        internal static string PLEASE_ENTER_A_NAME_PROMPT {
            get {
                return ResourceManager.GetString("PLEASE_ENTER_A_NAME_PROMPT", resourceCulture);
            }
        }
        
        internal static string PLEASE_ENTER_A_NEW_NAME_PROMPT {
            get {
                return ResourceManager.GetString("PLEASE_ENTER_A_NEW_NAME_PROMPT", resourceCulture);
            }
        }
        
        internal static string PLEASE_SELECT_A_DOCUMENT {
            get {
                return ResourceManager.GetString("PLEASE_SELECT_A_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string PLEASE_SELECT_A_VALID_FOLDER {
            get {
                return ResourceManager.GetString("PLEASE_SELECT_A_VALID_FOLDER", resourceCulture);
            }
        }
        
        internal static string PLEASE_SELECT_A_VALID_RESTORE_PATH_MSG {
            get {
                return ResourceManager.GetString("PLEASE_SELECT_A_VALID_RESTORE_PATH_MSG", resourceCulture);
            }
        }
        
        internal static string PLEASE_SELECT_ANOTHER_FOLDER {
            get {
                return ResourceManager.GetString("PLEASE_SELECT_ANOTHER_FOLDER", resourceCulture);
            }
        }
        
        internal static string PLEASE_SELECT_DOCUMENTS_TO_EMAIL {
            get {
                return ResourceManager.GetString("PLEASE_SELECT_DOCUMENTS_TO_EMAIL", resourceCulture);
            }
        }
        
        internal static string PLEASE_SELECT_VALID_ENTRIES {
            get {
                return ResourceManager.GetString("PLEASE_SELECT_VALID_ENTRIES", resourceCulture);
            }
        }
        
        internal static string PLEASE_SELECT_WATERMARK_FOR_FOLLOWING_DOCUMENT_PROMPT {
            get {
                return ResourceManager.GetString("PLEASE_SELECT_WATERMARK_FOR_FOLLOWING_DOCUMENT_PROMPT", resourceCulture);
            }
        }
        
        internal static string POINTER {
            get {
                return ResourceManager.GetString("POINTER", resourceCulture);
            }
        }
    }
}
