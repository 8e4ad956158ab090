#pragma warning disable 1591

namespace Obnevio.WebAccess.Resources {

    internal partial class WebAccessStrings {
        
        internal static string DEFAULT_COLLATION_FORMAT {
            get {
                return ResourceManager.GetString("DEFAULT_COLLATION_FORMAT", resourceCulture);
            }
        }
        
        internal static string DEFAULT_COLLATION_UNKNOWN {
            get {
                return ResourceManager.GetString("DEFAULT_COLLATION_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string DEFAULT_CREATE_STAMP_NAME {
            get {
                return ResourceManager.GetString("DEFAULT_CREATE_STAMP_NAME", resourceCulture);
            }
        }
        
        internal static string DEFAULT_CREATE_STAMP_TEXT {
            get {
                return ResourceManager.GetString("DEFAULT_CREATE_STAMP_TEXT", resourceCulture);
            }
        }
        
        internal static string DEFAULT_DOCUMENT_NAME {
            get {
                return ResourceManager.GetString("DEFAULT_DOCUMENT_NAME", resourceCulture);
            }
        }
        
        internal static string DEFAULT_EMAIL_FOOTER_TITLE {
            get {
                return ResourceManager.GetString("DEFAULT_EMAIL_FOOTER_TITLE", resourceCulture);
            }
        }
        
        internal static string DEFAULT_EMAIL_MESSAGE_MULTIPLE {
            get {
                return ResourceManager.GetString("DEFAULT_EMAIL_MESSAGE_MULTIPLE", resourceCulture);
            }
        }
        
        internal static string DEFAULT_EMAIL_MESSAGE_MULTIPLE_WITH_TOKEN {
            get {
                return ResourceManager.GetString("DEFAULT_EMAIL_MESSAGE_MULTIPLE_WITH_TOKEN", resourceCulture);
            }
        }
        
        internal static string DEFAULT_EMAIL_MESSAGE_SINGLE {
            get {
                return ResourceManager.GetString("DEFAULT_EMAIL_MESSAGE_SINGLE", resourceCulture);
            }
        }
        
        internal static string DEFAULT_EMAIL_MESSAGE_TITLE {
            get {
                return ResourceManager.GetString("DEFAULT_EMAIL_MESSAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string DEFAULT_EMAIL_SUBJECT_MULTIPLE {
            get {
                return ResourceManager.GetString("DEFAULT_EMAIL_SUBJECT_MULTIPLE", resourceCulture);
            }
        }
        
        internal static string DEFAULT_EMAIL_SUBJECT_SINGLE {
            get {
                return ResourceManager.GetString("DEFAULT_EMAIL_SUBJECT_SINGLE", resourceCulture);
            }
        }
        
        internal static string DEFAULT_IMAGE_FORMAT {
            get {
                return ResourceManager.GetString("DEFAULT_IMAGE_FORMAT", resourceCulture);
            }
        }
        
        internal static string DEFAULT_INDEX {
            get {
                return ResourceManager.GetString("DEFAULT_INDEX", resourceCulture);
            }
        }
        
        internal static string DEFAULT_MESSAGE {
            get {
                return ResourceManager.GetString("DEFAULT_MESSAGE", resourceCulture);
            }
        }
        
        internal static string DEFAULT_PRINTABLE_LIST_FILENAME {
            get {
                return ResourceManager.GetString("DEFAULT_PRINTABLE_LIST_FILENAME", resourceCulture);
            }
        }
        
        internal static string DEFAULT_RM_FILEPLAN_FILENAME {
            get {
                return ResourceManager.GetString("DEFAULT_RM_FILEPLAN_FILENAME", resourceCulture);
            }
        }
        
        internal static string DEFAULT_VOLUME_PROMPT {
            get {
                return ResourceManager.GetString("DEFAULT_VOLUME_PROMPT", resourceCulture);
            }
        }
        
        internal static string DEFAULT_WATERMARK {
            get {
                return ResourceManager.GetString("DEFAULT_WATERMARK", resourceCulture);
            }
        }
        
        internal static string DEFAULT_ZOOM {
            get {
                return ResourceManager.GetString("DEFAULT_ZOOM", resourceCulture);
            }
        }
        
        internal static string DEFAULTS {
            get {
                return ResourceManager.GetString("DEFAULTS", resourceCulture);
            }
        }
        
        internal static string DEGREES_LOWERCASE {
            get {
                return ResourceManager.GetString("DEGREES_LOWERCASE", resourceCulture);
            }
        }
        
        internal static string DELETE {
            get {
                return ResourceManager.GetString("DELETE", resourceCulture);
            }
        }
        
        internal static string DELETE_ANNOTATION_CONFIRM {
            get {
                return ResourceManager.GetString("DELETE_ANNOTATION_CONFIRM", resourceCulture);
            }
        }
        
        internal static string DELETE_ASSOCIATED_ELECTRONIC_FILE_FORMATTER {
            get {
                return ResourceManager.GetString("DELETE_ASSOCIATED_ELECTRONIC_FILE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DELETE_BOTH_ANNOTATIONS {
            get {
                return ResourceManager.GetString("DELETE_BOTH_ANNOTATIONS", resourceCulture);
            }
        }
        
        internal static string DELETE_DOC_ON_ALL_PAGES_REMOVED_CONFIRM_ONE {
            get {
                return ResourceManager.GetString("DELETE_DOC_ON_ALL_PAGES_REMOVED_CONFIRM_ONE", resourceCulture);
            }
        }
        
        internal static string DELETE_DOC_ON_ALL_PAGES_REMOVED_CONFIRM_ONE_PLACEHOLDER {
            get {
                return ResourceManager.GetString("DELETE_DOC_ON_ALL_PAGES_REMOVED_CONFIRM_ONE_PLACEHOLDER", resourceCulture);
            }
        }
        
        internal static string DELETE_DOC_ON_ALL_PAGES_REMOVED_CONFIRM_TWO {
            get {
                return ResourceManager.GetString("DELETE_DOC_ON_ALL_PAGES_REMOVED_CONFIRM_TWO", resourceCulture);
            }
        }
        
        internal static string DELETE_ELECTRONIC_FILE {
            get {
                return ResourceManager.GetString("DELETE_ELECTRONIC_FILE", resourceCulture);
            }
        }
        
        internal static string DELETE_ELECTRONIC_FILES {
            get {
                return ResourceManager.GetString("DELETE_ELECTRONIC_FILES", resourceCulture);
            }
        }
        
        internal static string DELETE_ENTRIES_FAILED {
            get {
                return ResourceManager.GetString("DELETE_ENTRIES_FAILED", resourceCulture);
            }
        }
        
        internal static string DELETE_ENTRY {
            get {
                return ResourceManager.GetString("DELETE_ENTRY", resourceCulture);
            }
        }
        
        internal static string DELETE_IMAGE_ANNOTATION_ONLY {
            get {
                return ResourceManager.GetString("DELETE_IMAGE_ANNOTATION_ONLY", resourceCulture);
            }
        }
        
        internal static string DELETE_IN_PROGRESS {
            get {
                return ResourceManager.GetString("DELETE_IN_PROGRESS", resourceCulture);
            }
        }
        
        internal static string DELETE_LEVEL {
            get {
                return ResourceManager.GetString("DELETE_LEVEL", resourceCulture);
            }
        }
        
        internal static string DELETE_LINK_GROUP_FAILED {
            get {
                return ResourceManager.GetString("DELETE_LINK_GROUP_FAILED", resourceCulture);
            }
        }
        
        internal static string DELETE_PAGES {
            get {
                return ResourceManager.GetString("DELETE_PAGES", resourceCulture);
            }
        }
        
        internal static string DELETE_PROFILE {
            get {
                return ResourceManager.GetString("DELETE_PROFILE", resourceCulture);
            }
        }
        
        internal static string DELETE_PROFILE_FAILED_MSG {
            get {
                return ResourceManager.GetString("DELETE_PROFILE_FAILED_MSG", resourceCulture);
            }
        }
        
        internal static string DELETE_PUBLICSTAMP_CONFIRM {
            get {
                return ResourceManager.GetString("DELETE_PUBLICSTAMP_CONFIRM", resourceCulture);
            }
        }
        
        internal static string DELETE_SHORTCUTS_PERMANTELY_FORMATTER {
            get {
                return ResourceManager.GetString("DELETE_SHORTCUTS_PERMANTELY_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DELETE_SIGNATURE_PROMPT {
            get {
                return ResourceManager.GetString("DELETE_SIGNATURE_PROMPT", resourceCulture);
            }
        }
        
        internal static string DELETE_SIGNATURE_WARNING {
            get {
                return ResourceManager.GetString("DELETE_SIGNATURE_WARNING", resourceCulture);
            }
        }
        
        internal static string DELETE_TEXT_ANNOTATION_ONLY {
            get {
                return ResourceManager.GetString("DELETE_TEXT_ANNOTATION_ONLY", resourceCulture);
            }
        }
        
        internal static string DELETE_VERSION_WARNING {
            get {
                return ResourceManager.GetString("DELETE_VERSION_WARNING", resourceCulture);
            }
        }
        
        internal static string DELETE_WITH_COUNTERSIGS_PROMPT {
            get {
                return ResourceManager.GetString("DELETE_WITH_COUNTERSIGS_PROMPT", resourceCulture);
            }
        }
        
        internal static string DELETED {
            get {
                return ResourceManager.GetString("DELETED", resourceCulture);
            }
        }
        
        internal static string DELETED_ALL_UNDO {
            get {
                return ResourceManager.GetString("DELETED_ALL_UNDO", resourceCulture);
            }
        }
        
        internal static string DELETED_COLUMN_PROFILE_CANNOT_BE_BLANK {
            get {
                return ResourceManager.GetString("DELETED_COLUMN_PROFILE_CANNOT_BE_BLANK", resourceCulture);
            }
        }
        
        internal static string DELETED_ENTRY {
            get {
                return ResourceManager.GetString("DELETED_ENTRY", resourceCulture);
            }
        }
        
        internal static string DELETING {
            get {
                return ResourceManager.GetString("DELETING", resourceCulture);
            }
        }
        
        internal static string DELETING_EDOCS_FORMATTER {
            get {
                return ResourceManager.GetString("DELETING_EDOCS_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DELETING_ENTRIES_FORMATTER {
            get {
                return ResourceManager.GetString("DELETING_ENTRIES_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DEMONSTRATION_LICENSE {
            get {
                return ResourceManager.GetString("DEMONSTRATION_LICENSE", resourceCulture);
            }
        }
        
        internal static string DENIED {
            get {
                return ResourceManager.GetString("DENIED", resourceCulture);
            }
        }
        
        internal static string DENY {
            get {
                return ResourceManager.GetString("DENY", resourceCulture);
            }
        }
        
        internal static string DENY_ALL {
            get {
                return ResourceManager.GetString("DENY_ALL", resourceCulture);
            }
        }
        
        internal static string DESCENDING {
            get {
                return ResourceManager.GetString("DESCENDING", resourceCulture);
            }
        }
        
        internal static string DESCRIPTION {
            get {
                return ResourceManager.GetString("DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string DESCRIPTION_PROMPT {
            get {
                return ResourceManager.GetString("DESCRIPTION_PROMPT", resourceCulture);
            }
        }
        
        internal static string DESIGNATE_RECORDS_WITHIN_THIS_COLLECTION_AS_VITAL {
            get {
                return ResourceManager.GetString("DESIGNATE_RECORDS_WITHIN_THIS_COLLECTION_AS_VITAL", resourceCulture);
            }
        }
        
        internal static string DESIGNATE_THESE_RECORDS_AS_PERMANENT {
            get {
                return ResourceManager.GetString("DESIGNATE_THESE_RECORDS_AS_PERMANENT", resourceCulture);
            }
        }
        
        internal static string DESKEW_IMAGE {
            get {
                return ResourceManager.GetString("DESKEW_IMAGE", resourceCulture);
            }
        }
        
        internal static string DESPECKLE_IMAGE {
            get {
                return ResourceManager.GetString("DESPECKLE_IMAGE", resourceCulture);
            }
        }
        
        internal static string DESTROY {
            get {
                return ResourceManager.GetString("DESTROY", resourceCulture);
            }
        }
        
        internal static string DESTROY_CONFIRM_NO_RETAIN_MSG {
            get {
                return ResourceManager.GetString("DESTROY_CONFIRM_NO_RETAIN_MSG", resourceCulture);
            }
        }
        
        internal static string DESTROY_CONFIRM_RETAIN_MSG {
            get {
                return ResourceManager.GetString("DESTROY_CONFIRM_RETAIN_MSG", resourceCulture);
            }
        }
        
        internal static string DESTROY_CTRL_MSG {
            get {
                return ResourceManager.GetString("DESTROY_CTRL_MSG", resourceCulture);
            }
        }
        
        internal static string DESTROY_CTRL_MSG_IND_REC {
            get {
                return ResourceManager.GetString("DESTROY_CTRL_MSG_IND_REC", resourceCulture);
            }
        }
        
        internal static string DESTROY_RECORDS {
            get {
                return ResourceManager.GetString("DESTROY_RECORDS", resourceCulture);
            }
        }
        
        internal static string DESTROYED {
            get {
                return ResourceManager.GetString("DESTROYED", resourceCulture);
            }
        }
        
        internal static string DESTRUCTION {
            get {
                return ResourceManager.GetString("DESTRUCTION", resourceCulture);
            }
        }
        
        internal static string DETAILS {
            get {
                return ResourceManager.GetString("DETAILS", resourceCulture);
            }
        }
        
        internal static string DETAILS_EXPAND {
            get {
                return ResourceManager.GetString("DETAILS_EXPAND", resourceCulture);
            }
        }
        
        internal static string DETERMINE_ICON_COLOR_BY_PROMPT {
            get {
                return ResourceManager.GetString("DETERMINE_ICON_COLOR_BY_PROMPT", resourceCulture);
            }
        }
        
        internal static string DIALOG_CLOSE_ALERT_FORMATTER {
            get {
                return ResourceManager.GetString("DIALOG_CLOSE_ALERT_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DIALOG_WRAPPER_NOT_FOUND_UNABLE_TO_DISPLAY_STAMPMANAGER_ERROR {
            get {
                return ResourceManager.GetString("DIALOG_WRAPPER_NOT_FOUND_UNABLE_TO_DISPLAY_STAMPMANAGER_ERROR", resourceCulture);
            }
        }
        
        internal static string DIALOG_WRAPPER_NOT_FOUND_UNABLE_TO_DISPLAY_UPLOADATTACHMENTFORM_ERROR {
            get {
                return ResourceManager.GetString("DIALOG_WRAPPER_NOT_FOUND_UNABLE_TO_DISPLAY_UPLOADATTACHMENTFORM_ERROR", resourceCulture);
            }
        }
        
        internal static string DIALOG_WRAPPER_NOT_FOUND_UNABLE_TO_DISPLAY_UPLOADBITMAPFORM_ERROR {
            get {
                return ResourceManager.GetString("DIALOG_WRAPPER_NOT_FOUND_UNABLE_TO_DISPLAY_UPLOADBITMAPFORM_ERROR", resourceCulture);
            }
        }
        
        internal static string DIAMOND {
            get {
                return ResourceManager.GetString("DIAMOND", resourceCulture);
            }
        }
        
        internal static string DIFFERENT_FOR_ALL_FOLDERS {
            get {
                return ResourceManager.GetString("DIFFERENT_FOR_ALL_FOLDERS", resourceCulture);
            }
        }
        
        internal static string DIGITAL_SIGNATURE {
            get {
                return ResourceManager.GetString("DIGITAL_SIGNATURE", resourceCulture);
            }
        }
        
        internal static string DIGITAL_SIGNATURES {
            get {
                return ResourceManager.GetString("DIGITAL_SIGNATURES", resourceCulture);
            }
        }
        
        internal static string DIGSIG_DOWNLOAD_TITLE {
            get {
                return ResourceManager.GetString("DIGSIG_DOWNLOAD_TITLE", resourceCulture);
            }
        }
        
        internal static string DIGSIG_LOAD_ERROR {
            get {
                return ResourceManager.GetString("DIGSIG_LOAD_ERROR", resourceCulture);
            }
        }
        
        internal static string DIGSIG_PUBLISH_INTRODUCTION_ONE {
            get {
                return ResourceManager.GetString("DIGSIG_PUBLISH_INTRODUCTION_ONE", resourceCulture);
            }
        }
        
        internal static string DIGSIG_PUBLISH_INTRODUCTION_ONE_UPGRADE {
            get {
                return ResourceManager.GetString("DIGSIG_PUBLISH_INTRODUCTION_ONE_UPGRADE", resourceCulture);
            }
        }
        
        internal static string DIGSIG_PUBLISH_INTRODUCTION_TWO {
            get {
                return ResourceManager.GetString("DIGSIG_PUBLISH_INTRODUCTION_TWO", resourceCulture);
            }
        }
        
        internal static string DIGSIG_PUBLISH_INTRODUCTION_TWO_UPGRADE {
            get {
                return ResourceManager.GetString("DIGSIG_PUBLISH_INTRODUCTION_TWO_UPGRADE", resourceCulture);
            }
        }
        
        internal static string DIGSIG_PUBLISH_TITLE {
            get {
                return ResourceManager.GetString("DIGSIG_PUBLISH_TITLE", resourceCulture);
            }
        }
        
        internal static string DIGSIG_PUBLISH_TITLE_UPGRADE {
            get {
                return ResourceManager.GetString("DIGSIG_PUBLISH_TITLE_UPGRADE", resourceCulture);
            }
        }
        
        internal static string DIGSIG_UPGRADE_PROMPT {
            get {
                return ResourceManager.GetString("DIGSIG_UPGRADE_PROMPT", resourceCulture);
            }
        }
        
        internal static string DIGSIG_UPGRADE_WARNING_LINE_1 {
            get {
                return ResourceManager.GetString("DIGSIG_UPGRADE_WARNING_LINE_1", resourceCulture);
            }
        }
        
        internal static string DIGSIG_UPGRADE_WARNING_LINE_2 {
            get {
                return ResourceManager.GetString("DIGSIG_UPGRADE_WARNING_LINE_2", resourceCulture);
            }
        }
        
        internal static string DIGSIG_UPGRADE_WARNING_LINE_3 {
            get {
                return ResourceManager.GetString("DIGSIG_UPGRADE_WARNING_LINE_3", resourceCulture);
            }
        }
        
        internal static string DIGSIG_VALIDATE_ERROR {
            get {
                return ResourceManager.GetString("DIGSIG_VALIDATE_ERROR", resourceCulture);
            }
        }
        
        internal static string DIRECTION {
            get {
                return ResourceManager.GetString("DIRECTION", resourceCulture);
            }
        }
        
        internal static string DIRECTION_DOWN {
            get {
                return ResourceManager.GetString("DIRECTION_DOWN", resourceCulture);
            }
        }
        
        internal static string DIRECTION_LEFT {
            get {
                return ResourceManager.GetString("DIRECTION_LEFT", resourceCulture);
            }
        }
        
        internal static string DIRECTION_UP {
            get {
                return ResourceManager.GetString("DIRECTION_UP", resourceCulture);
            }
        }
        
        internal static string DISABLE_EDITING {
            get {
                return ResourceManager.GetString("DISABLE_EDITING", resourceCulture);
            }
        }
        
        internal static string DISCARD_TEXT_CHANGES {
            get {
                return ResourceManager.GetString("DISCARD_TEXT_CHANGES", resourceCulture);
            }
        }
        
        internal static string DISPLAY_COLUMNS_DESCRIPTION {
            get {
                return ResourceManager.GetString("DISPLAY_COLUMNS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string DISPLAY_COLUMNS_FRIENDLY_NAME {
            get {
                return ResourceManager.GetString("DISPLAY_COLUMNS_FRIENDLY_NAME", resourceCulture);
            }
        }
        
        internal static string DISPLAYING_METADATA_FOR_ENTRY {
            get {
                return ResourceManager.GetString("DISPLAYING_METADATA_FOR_ENTRY", resourceCulture);
            }
        }
        
        internal static string DISPOSED {
            get {
                return ResourceManager.GetString("DISPOSED", resourceCulture);
            }
        }
        
        internal static string DISPOSITION {
            get {
                return ResourceManager.GetString("DISPOSITION", resourceCulture);
            }
        }
        
        internal static string DISPOSITION_ACTION {
            get {
                return ResourceManager.GetString("DISPOSITION_ACTION", resourceCulture);
            }
        }
        
        internal static string DISPOSITION_ACTION_ACCESSION {
            get {
                return ResourceManager.GetString("DISPOSITION_ACTION_ACCESSION", resourceCulture);
            }
        }
        
        internal static string DISPOSITION_ACTION_DESTROY {
            get {
                return ResourceManager.GetString("DISPOSITION_ACTION_DESTROY", resourceCulture);
            }
        }
        
        internal static string DISPOSITION_ACTION_NONE {
            get {
                return ResourceManager.GetString("DISPOSITION_ACTION_NONE", resourceCulture);
            }
        }
        
        internal static string DISPOSITION_AUTHORITY {
            get {
                return ResourceManager.GetString("DISPOSITION_AUTHORITY", resourceCulture);
            }
        }
        
        internal static string DISPOSITION_AUTHORITY_ASSIGNED {
            get {
                return ResourceManager.GetString("DISPOSITION_AUTHORITY_ASSIGNED", resourceCulture);
            }
        }
        
        internal static string DISPOSITION_AUTHORITY_PROMPT {
            get {
                return ResourceManager.GetString("DISPOSITION_AUTHORITY_PROMPT", resourceCulture);
            }
        }
        
        internal static string DISPOSITION_TYPE_EVENT {
            get {
                return ResourceManager.GetString("DISPOSITION_TYPE_EVENT", resourceCulture);
            }
        }
        
        internal static string DISPOSITION_TYPE_INTERVAL {
            get {
                return ResourceManager.GetString("DISPOSITION_TYPE_INTERVAL", resourceCulture);
            }
        }
        
        internal static string DISPOSITION_TYPE_INTERVAL_EVENT {
            get {
                return ResourceManager.GetString("DISPOSITION_TYPE_INTERVAL_EVENT", resourceCulture);
            }
        }
        
        internal static string DISPOSITION_TYPE_LINKED_DISPOSITION {
            get {
                return ResourceManager.GetString("DISPOSITION_TYPE_LINKED_DISPOSITION", resourceCulture);
            }
        }
        
        internal static string DISPOSITION_TYPE_SUPERSEDED {
            get {
                return ResourceManager.GetString("DISPOSITION_TYPE_SUPERSEDED", resourceCulture);
            }
        }
        
        internal static string DISPOSITION_TYPE_TIME {
            get {
                return ResourceManager.GetString("DISPOSITION_TYPE_TIME", resourceCulture);
            }
        }
        
        internal static string DISPOSITION_TYPE_TIME_EVENT {
            get {
                return ResourceManager.GetString("DISPOSITION_TYPE_TIME_EVENT", resourceCulture);
            }
        }
        
        internal static string DISTRIBUTED_PROCESSING_SERVER_NOT_LOCATED_ERROR_MSG {
            get {
                return ResourceManager.GetString("DISTRIBUTED_PROCESSING_SERVER_NOT_LOCATED_ERROR_MSG", resourceCulture);
            }
        }
        
        internal static string DISTRIBUTION_LIST {
            get {
                return ResourceManager.GetString("DISTRIBUTION_LIST", resourceCulture);
            }
        }
        
        internal static string DISTRIBUTION_LIST_NAME_FORMATTER {
            get {
                return ResourceManager.GetString("DISTRIBUTION_LIST_NAME_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DIVIDER {
            get {
                return ResourceManager.GetString("DIVIDER", resourceCulture);
            }
        }
        
        internal static string DND_IMPORT_INFORMATION {
            get {
                return ResourceManager.GetString("DND_IMPORT_INFORMATION", resourceCulture);
            }
        }
        
        internal static string DND_NO_RIGHT_IMPORT_INFORMATION {
            get {
                return ResourceManager.GetString("DND_NO_RIGHT_IMPORT_INFORMATION", resourceCulture);
            }
        }
        
        internal static string DO_NOT_SHOW_DIALOG_AGAIN {
            get {
                return ResourceManager.GetString("DO_NOT_SHOW_DIALOG_AGAIN", resourceCulture);
            }
        }
        
        internal static string DO_NOT_SHOW_THIS_DIALOG_AGAIN {
            get {
                return ResourceManager.GetString("DO_NOT_SHOW_THIS_DIALOG_AGAIN", resourceCulture);
            }
        }
        
        internal static string DO_NOT_USE_OFFICE_PLUGIN {
            get {
                return ResourceManager.GetString("DO_NOT_USE_OFFICE_PLUGIN", resourceCulture);
            }
        }
        
        internal static string DO_YOU_WANT_TO_PROMPT {
            get {
                return ResourceManager.GetString("DO_YOU_WANT_TO_PROMPT", resourceCulture);
            }
        }
        
        internal static string DOC_NAME_AND_REV_FORMATTER {
            get {
                return ResourceManager.GetString("DOC_NAME_AND_REV_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DOC_VIEW_CONNECTION_LOST_ALERT {
            get {
                return ResourceManager.GetString("DOC_VIEW_CONNECTION_LOST_ALERT", resourceCulture);
            }
        }
        
        internal static string DOCPAGE_TITLE_FORMATTER {
            get {
                return ResourceManager.GetString("DOCPAGE_TITLE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string DOCUMENT {
            get {
                return ResourceManager.GetString("DOCUMENT", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_ALLOWED {
            get {
                return ResourceManager.GetString("DOCUMENT_ALLOWED", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_CANT_OPEN {
            get {
                return ResourceManager.GetString("DOCUMENT_CANT_OPEN", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_COUNT {
            get {
                return ResourceManager.GetString("DOCUMENT_COUNT", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_FORMAT_2_COLOR_PNG {
            get {
                return ResourceManager.GetString("DOCUMENT_FORMAT_2_COLOR_PNG", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_FORMAT_2_COLOR_TIFF_LZW {
            get {
                return ResourceManager.GetString("DOCUMENT_FORMAT_2_COLOR_TIFF_LZW", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_FORMAT_BMP {
            get {
                return ResourceManager.GetString("DOCUMENT_FORMAT_BMP", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_FORMAT_DIB {
            get {
                return ResourceManager.GetString("DOCUMENT_FORMAT_DIB", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_FORMAT_GIF {
            get {
                return ResourceManager.GetString("DOCUMENT_FORMAT_GIF", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_FORMAT_JPEG {
            get {
                return ResourceManager.GetString("DOCUMENT_FORMAT_JPEG", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_FORMAT_PDF {
            get {
                return ResourceManager.GetString("DOCUMENT_FORMAT_PDF", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_FORMAT_PNG {
            get {
                return ResourceManager.GetString("DOCUMENT_FORMAT_PNG", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_FORMAT_TIFFG4 {
            get {
                return ResourceManager.GetString("DOCUMENT_FORMAT_TIFFG4", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_FORMAT_TIFFJPEG {
            get {
                return ResourceManager.GetString("DOCUMENT_FORMAT_TIFFJPEG", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_FORMAT_TIFFLZW {
            get {
                return ResourceManager.GetString("DOCUMENT_FORMAT_TIFFLZW", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_HAS_BEEN_MODIFIED_MESSAGE {
            get {
                return ResourceManager.GetString("DOCUMENT_HAS_BEEN_MODIFIED_MESSAGE", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_HAS_BEEN_MODIFIED_TITLE {
            get {
                return ResourceManager.GetString("DOCUMENT_HAS_BEEN_MODIFIED_TITLE", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_HAS_NO_DIGITAL_SIGNATURES {
            get {
                return ResourceManager.GetString("DOCUMENT_HAS_NO_DIGITAL_SIGNATURES", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_HAS_NO_ELECTRONIC_FILE_PARAN {
            get {
                return ResourceManager.GetString("DOCUMENT_HAS_NO_ELECTRONIC_FILE_PARAN", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_HAS_NO_PAGES {
            get {
                return ResourceManager.GetString("DOCUMENT_HAS_NO_PAGES", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_HAS_NO_TEXT_ERROR {
            get {
                return ResourceManager.GetString("DOCUMENT_HAS_NO_TEXT_ERROR", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_ICON {
            get {
                return ResourceManager.GetString("DOCUMENT_ICON", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_ICONS {
            get {
                return ResourceManager.GetString("DOCUMENT_ICONS", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_LIST {
            get {
                return ResourceManager.GetString("DOCUMENT_LIST", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_LIST_HEADER {
            get {
                return ResourceManager.GetString("DOCUMENT_LIST_HEADER", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_MODIFIED_MSG {
            get {
                return ResourceManager.GetString("DOCUMENT_MODIFIED_MSG", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_NAME {
            get {
                return ResourceManager.GetString("DOCUMENT_NAME", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_NAME_LOOKUP_FAILURE_DEFAULT {
            get {
                return ResourceManager.GetString("DOCUMENT_NAME_LOOKUP_FAILURE_DEFAULT", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_NAME_PROMPT {
            get {
                return ResourceManager.GetString("DOCUMENT_NAME_PROMPT", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_NO_IMAGE_ERROR {
            get {
                return ResourceManager.GetString("DOCUMENT_NO_IMAGE_ERROR", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_NOT_VERSIONED {
            get {
                return ResourceManager.GetString("DOCUMENT_NOT_VERSIONED", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_PROMPT {
            get {
                return ResourceManager.GetString("DOCUMENT_PROMPT", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_PROPERTIES {
            get {
                return ResourceManager.GetString("DOCUMENT_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_PROPERTIES_PROMPT {
            get {
                return ResourceManager.GetString("DOCUMENT_PROPERTIES_PROMPT", resourceCulture);
            }
        }
        
        internal static string DOCUMENT_QUALITY_HIGH {
            get {
                return ResourceManager.GetString("DOCUMENT_QUALITY_HIGH", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
