/*
 * Exposes a block of localized user-interface text as static read-only properties. Each property
 * fetches one named string from the class's shared ResourceManager at the moment it is read. Every
 * getter passes its own quoted key, spelled like the property, together with the shared
 * resourceCulture value. So whatever culture resourceCulture holds decides the language of all
 * text returned here. The getters neither cache nor format anything: each read repeats the lookup
 * and returns the stored text as it is, for callers to show or fill in.
 */
namespace Obnevio.WebAccess.Resources {
    internal partial class WebAccessStrings {
        
        /// <summary>
        /// The property name and the quoted key are tied together only by hand. Renaming the
        /// property leaves the lookup untouched, but editing the quoted key makes the getter ask
        /// for a different stored entry, so the two must be changed together.
        /// </summary>
        internal static string CHANGE_CONFIGURATION_ERROR {
            get {
                // The lookup runs on every read rather than once. If resourceCulture changes
                // between two reads of CHANGE_CONFIGURATION_ERROR, the two reads can return text
                // for different cultures.
                return ResourceManager.GetString("CHANGE_CONFIGURATION_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property is static with only a getter, so callers read it without an instance and
        /// cannot replace the text through it. Internal access keeps it off the assembly's public
        /// surface.
        /// </summary>
        internal static string CHANGE_LATER {
            get {
                return ResourceManager.GetString("CHANGE_LATER", resourceCulture);
            }
        }
        
        internal static string CHANGE_LOWERCASE {
            get {
                return ResourceManager.GetString("CHANGE_LOWERCASE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys are matched as whole strings, not by prefix. CHANGE_PASSWORD and
        /// CHANGE_PASSWORD_FOR_USER_HEADER_PROMPT are two unrelated entries, and editing one leaves
        /// the other's text unchanged.
        /// </summary>
        internal static string CHANGE_PASSWORD {
            get {
                return ResourceManager.GetString("CHANGE_PASSWORD", resourceCulture);
            }
        }
        
        internal static string CHANGE_PASSWORD_FOR_USER_HEADER_PROMPT {
            get {
                return ResourceManager.GetString("CHANGE_PASSWORD_FOR_USER_HEADER_PROMPT", resourceCulture);
            }
        }
        
        /// <summary>
        /// CHANGES is its own key. It does not reach any CHANGE_ entry, even though the spellings
        /// differ by one letter.
        /// </summary>
        internal static string CHANGES {
            get {
                return ResourceManager.GetString("CHANGES", resourceCulture);
            }
        }
        
        internal static string CHANGES_APPLIED {
            get {
                return ResourceManager.GetString("CHANGES_APPLIED", resourceCulture);
            }
        }
        
        internal static string CHANGES_NOT_SAVED {
            get {
                return ResourceManager.GetString("CHANGES_NOT_SAVED", resourceCulture);
            }
        }
        
        internal static string CHANGES_SAVED {
            get {
                return ResourceManager.GetString("CHANGES_SAVED", resourceCulture);
            }
        }
        
        internal static string CHANGING_PAGES {
            get {
                return ResourceManager.GetString("CHANGING_PAGES", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every getter in this block, this one returns a string. A caller that wants a number
        /// from it must parse the returned text itself.
        /// </summary>
        internal static string CHAR_PER_CONTEXT_LINE {
            get {
                return ResourceManager.GetString("CHAR_PER_CONTEXT_LINE", resourceCulture);
            }
        }
        
        internal static string CHARACTER {
            get {
                return ResourceManager.GetString("CHARACTER", resourceCulture);
            }
        }
        
        internal static string CHARACTERS_PROMPT {
            get {
                return ResourceManager.GetString("CHARACTERS_PROMPT", resourceCulture);
            }
        }
        
        /// <summary>
        /// CHECK_IN here and CHECKIN_DOCUMENT further down differ by an underscore, so they name
        /// separate stored entries. Using one spelling in place of the other changes which text is
        /// fetched.
        /// </summary>
        internal static string CHECK_IN {
            get {
                return ResourceManager.GetString("CHECK_IN", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter hands back the stored text without substituting any arguments. If a caller
        /// needs values filled in, it does that itself on the returned string, for example with
        /// string.Format.
        /// </summary>
        internal static string CHECK_IN_DOCUMENT_FORMATTER {
            get {
                return ResourceManager.GetString("CHECK_IN_DOCUMENT_FORMATTER", resourceCulture);
            }
        }
        
        internal static string CHECK_IN_DOCUMENT_TITLE {
            get {
                return ResourceManager.GetString("CHECK_IN_DOCUMENT_TITLE", resourceCulture);
            }
        }
        
        internal static string CHECK_IN_EXPAND {
            get {
                return ResourceManager.GetString("CHECK_IN_EXPAND", resourceCulture);
            }
        }
        
        internal static string CHECK_IN_FAILED_PROMPT {
            get {
                return ResourceManager.GetString("CHECK_IN_FAILED_PROMPT", resourceCulture);
            }
        }
        
        internal static string CHECK_IN_OR_OUT {
            get {
                return ResourceManager.GetString("CHECK_IN_OR_OUT", resourceCulture);
            }
        }
        
        internal static string CHECK_IN_PAGE_GENERIC_ERROR_MSG {
            get {
                return ResourceManager.GetString("CHECK_IN_PAGE_GENERIC_ERROR_MSG", resourceCulture);
            }
        }
        
        internal static string CHECK_IN_PAGE_IMPORT_STATUS {
            get {
                return ResourceManager.GetString("CHECK_IN_PAGE_IMPORT_STATUS", resourceCulture);
            }
        }
        
        internal static string CHECK_IN_PAGE_TITLE {
            get {
                return ResourceManager.GetString("CHECK_IN_PAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string CHECK_IN_WITH_OFFICE_PLUGIN_MSG {
            get {
                return ResourceManager.GetString("CHECK_IN_WITH_OFFICE_PLUGIN_MSG", resourceCulture);
            }
        }
        
        internal static string CHECK_ON_DOCUMENT_PROMPT {
            get {
                return ResourceManager.GetString("CHECK_ON_DOCUMENT_PROMPT", resourceCulture);
            }
        }
        
        /// <summary>
        /// CHECK_OUT and CHECKED_OUT are distinct keys. Each getter returns only its own entry, and
        /// the similar spelling links nothing between them.
        /// </summary>
        internal static string CHECK_OUT {
            get {
                return ResourceManager.GetString("CHECK_OUT", resourceCulture);
            }
        }
        
        internal static string CHECK_OUT_DETAILS {
            get {
                return ResourceManager.GetString("CHECK_OUT_DETAILS", resourceCulture);
            }
        }
        
        internal static string CHECK_OUT_DETAILS_EXPAND {
            get {
                return ResourceManager.GetString("CHECK_OUT_DETAILS_EXPAND", resourceCulture);
            }
        }
        
        internal static string CHECK_OUT_DETAILS_TITLE {
            get {
                return ResourceManager.GetString("CHECK_OUT_DETAILS_TITLE", resourceCulture);
            }
        }
        
        internal static string CHECK_OUT_DOC_PAGE_TITLE {
            get {
                return ResourceManager.GetString("CHECK_OUT_DOC_PAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string CHECK_OUT_DOCUMENT_FORMATTER {
            get {
                return ResourceManager.GetString("CHECK_OUT_DOCUMENT_FORMATTER", resourceCulture);
            }
        }
        
        internal static string CHECK_TO_COPYITEMS {
            get {
                return ResourceManager.GetString("CHECK_TO_COPYITEMS", resourceCulture);
            }
        }
        
        internal static string CHECKED_OUT {
            get {
                return ResourceManager.GetString("CHECKED_OUT", resourceCulture);
            }
        }
        
        internal static string CHECKED_OUT_BY {
            get {
                return ResourceManager.GetString("CHECKED_OUT_BY", resourceCulture);
            }
        }
        
        internal static string CHECKED_OUT_BY_PROMPT {
            get {
                return ResourceManager.GetString("CHECKED_OUT_BY_PROMPT", resourceCulture);
            }
        }
        
        internal static string CHECKED_OUT_DOCS_HEADER_PROMPT {
            get {
                return ResourceManager.GetString("CHECKED_OUT_DOCS_HEADER_PROMPT", resourceCulture);
            }
        }
        
        internal static string CHECKED_OUT_DOCS_TITLE {
            get {
                return ResourceManager.GetString("CHECKED_OUT_DOCS_TITLE", resourceCulture);
            }
        }
        
        internal static string CHECKED_OUT_DOCUMENTS {
            get {
                return ResourceManager.GetString("CHECKED_OUT_DOCUMENTS", resourceCulture);
            }
        }
        
        internal static string CHECKEDOUT_DOCS_NOT_MODIFIED {
            get {
                return ResourceManager.GetString("CHECKEDOUT_DOCS_NOT_MODIFIED", resourceCulture);
            }
        }
        
        internal static string CHECKIN_DOCUMENT {
            get {
                return ResourceManager.GetString("CHECKIN_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string CHECKIN_FAILED_GENERIC_PROMPT {
            get {
                return ResourceManager.GetString("CHECKIN_FAILED_GENERIC_PROMPT", resourceCulture);
            }
        }
        
        internal static string CHECKIN_PAGE_AS_NEW_VERSION {
            get {
                return ResourceManager.GetString("CHECKIN_PAGE_AS_NEW_VERSION", resourceCulture);
            }
        }
        
        internal static string CHECKIN_PAGE_ERROR_CHECKED_OUT_OWNER {
            get {
                return ResourceManager.GetString("CHECKIN_PAGE_ERROR_CHECKED_OUT_OWNER", resourceCulture);
            }
        }
        
        internal static string CHECKIN_PAGE_ERROR_DOCUMENT_NOT_FOUND {
            get {
                return ResourceManager.GetString("CHECKIN_PAGE_ERROR_DOCUMENT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string CHECKIN_PAGE_ERROR_LOCK_OWNER {
            get {
                return ResourceManager.GetString("CHECKIN_PAGE_ERROR_LOCK_OWNER", resourceCulture);
            }
        }
        
        internal static string CHECKIN_PAGE_ERROR_REPO_NOT_FOUND {
            get {
                return ResourceManager.GetString("CHECKIN_PAGE_ERROR_REPO_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string CHECKIN_PAGE_NEW_NAME_PROMPT {
            get {
                return ResourceManager.GetString("CHECKIN_PAGE_NEW_NAME_PROMPT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The trailing _1 is part of the key. The lookup is for the exact string
        /// CHECKIN_PAGE_SUCCESS_FORMATTER_1, not for a base name plus an index.
        /// </summary>
        internal static string CHECKIN_PAGE_SUCCESS_FORMATTER_1 {
            get {
                return ResourceManager.GetString("CHECKIN_PAGE_SUCCESS_FORMATTER_1", resourceCulture);
            }
        }
        
        internal static string CHECKOUT_COMMENT_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("CHECKOUT_COMMENT_UPDATE_FAILED", resourceCulture);
            }
        }
        
        internal static string CHECKOUT_COMMENT_UPDATE_SUCCESSFUL {
            get {
                return ResourceManager.GetString("CHECKOUT_COMMENT_UPDATE_SUCCESSFUL", resourceCulture);
            }
        }
        
        internal static string CHILD_DOCUMENTS_PROMPT {
            get {
                return ResourceManager.GetString("CHILD_DOCUMENTS_PROMPT", resourceCulture);
            }
        }
        
        internal static string CHILD_FOLDERS_PROMPT {
            get {
                return ResourceManager.GetString("CHILD_FOLDERS_PROMPT", resourceCulture);
            }
        }
        
        internal static string CHOOSE_A_LAYOUT_FOR_SCANNING_IMAGES_PROMPT {
            get {
                return ResourceManager.GetString("CHOOSE_A_LAYOUT_FOR_SCANNING_IMAGES_PROMPT", resourceCulture);
            }
        }
        
        internal static string CHOOSE_EXPAND {
            get {
                return ResourceManager.GetString("CHOOSE_EXPAND", resourceCulture);
            }
        }
        
        internal static string CHOOSE_LINK_FROM_X_FORMATTER_PROMPT {
            get {
                return ResourceManager.GetString("CHOOSE_LINK_FROM_X_FORMATTER_PROMPT", resourceCulture);
            }
        }
        
        internal static string CHOOSE_LISTING_SEPARATOR_TITLE {
            get {
                return ResourceManager.GetString("CHOOSE_LISTING_SEPARATOR_TITLE", resourceCulture);
            }
        }
        
        internal static string CHOOSE_RM_SEARCH_ATTRIBUTES {
            get {
                return ResourceManager.GetString("CHOOSE_RM_SEARCH_ATTRIBUTES", resourceCulture);
            }
        }
        
        internal static string CHOOSE_SEARCH_ATTRIBUTES {
            get {
                return ResourceManager.GetString("CHOOSE_SEARCH_ATTRIBUTES", resourceCulture);
            }
        }
        
        internal static string CHOOSE_WATERMARK_FOR_DOCUMENTS {
            get {
                return ResourceManager.GetString("CHOOSE_WATERMARK_FOR_DOCUMENTS", resourceCulture);
            }
        }
        
        internal static string CLASSIFICATION_LEVEL {
            get {
                return ResourceManager.GetString("CLASSIFICATION_LEVEL", resourceCulture);
            }
        }
        
        internal static string CLASSIFICATION_LEVEL_PROMPT {
            get {
                return ResourceManager.GetString("CLASSIFICATION_LEVEL_PROMPT", resourceCulture);
            }
        }
        
        internal static string CLEAR {
            get {
                return ResourceManager.GetString("CLEAR", resourceCulture);
            }
        }
        
        internal static string CLEAR_ALL {
            get {
                return ResourceManager.GetString("CLEAR_ALL", resourceCulture);
            }
        }
        
        internal static string CLEAR_BOOKMARKS {
            get {
                return ResourceManager.GetString("CLEAR_BOOKMARKS", resourceCulture);
            }
        }
        
        internal static string CLEAR_BOOKMARKS_DETAIL {
            get {
                return ResourceManager.GetString("CLEAR_BOOKMARKS_DETAIL", resourceCulture);
            }
        }
        
        internal static string CLICK {
            get {
                return ResourceManager.GetString("CLICK", resourceCulture);
            }
        }
        
        internal static string CLICK_CHECKOUT {
            get {
                return ResourceManager.GetString("CLICK_CHECKOUT", resourceCulture);
            }
        }
        
        internal static string CLICK_HERE_TO_VERSION_THE_DOCUMENT {
            get {
                return ResourceManager.GetString("CLICK_HERE_TO_VERSION_THE_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string CLICK_TO_DOWNLOAD_FORMATTER {
            get {
                return ResourceManager.GetString("CLICK_TO_DOWNLOAD_FORMATTER", resourceCulture);
            }
        }
        
        internal static string CLICK_TO_DOWNLOAD_SEARCHCONNECTOR {
            get {
                return ResourceManager.GetString("CLICK_TO_DOWNLOAD_SEARCHCONNECTOR", resourceCulture);
            }
        }
        
        internal static string CLICK_TO_INSTALL_FORMATTER {
            get {
                return ResourceManager.GetString("CLICK_TO_INSTALL_FORMATTER", resourceCulture);
            }
        }
        
        internal static string CLICK_TO_UPGRADE_FORMATTER {
            get {
                return ResourceManager.GetString("CLICK_TO_UPGRADE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string CLIPBOARD_CONFIRM_PAGE_NOT_VALID {
            get {
                return ResourceManager.GetString("CLIPBOARD_CONFIRM_PAGE_NOT_VALID", resourceCulture);
            }
        }
        
        /// <summary>
        /// This entry and CLIPBOARD_CONFIRM_PAGE_RANGE_FORMATTER_2 on the next property are
        /// independent lookups. Callers choose between them by which property they read; nothing
        /// here derives one from the other.
        /// </summary>
        internal static string CLIPBOARD_CONFIRM_PAGE_RANGE_FORMATTER {
            get {
                return ResourceManager.GetString("CLIPBOARD_CONFIRM_PAGE_RANGE_FORMATTER", resourceCulture);
            }
        }
        
        internal static string CLIPBOARD_CONFIRM_PAGE_RANGE_FORMATTER_2 {
            get {
                return ResourceManager.GetString("CLIPBOARD_CONFIRM_PAGE_RANGE_FORMATTER_2", resourceCulture);
            }
        }
        
        internal static string CLIPBOARD_CONFIRM_PAGE_RANGE_NOT_VALID {
            get {
                return ResourceManager.GetString("CLIPBOARD_CONFIRM_PAGE_RANGE_NOT_VALID", resourceCulture);
            }
        }
        
        internal static string CLIPBOARD_CONFIRM_TITLE {
            get {
                return ResourceManager.GetString("CLIPBOARD_CONFIRM_TITLE", resourceCulture);
            }
        }
        
        internal static string CLIPBOARD_EMPTY_ERROR {
            get {
                return ResourceManager.GetString("CLIPBOARD_EMPTY_ERROR", resourceCulture);
            }
        }
        
        internal static string CLIPBOARD_FORMATTER {
            get {
                return ResourceManager.GetString("CLIPBOARD_FORMATTER", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is long, but it is passed exactly as written. Every character, including each
        /// underscore, has to match the stored entry for the lookup to find it.
        /// </summary>
        internal static string CLIPBOARD_PASTE_COMMAND_OR_TARGET_OBJECT_NULL_ERROR {
            get {
                return ResourceManager.GetString("CLIPBOARD_PASTE_COMMAND_OR_TARGET_OBJECT_NULL_ERROR", resourceCulture);
            }
        }
        
        internal static string CLIPBOARD_SETTINGS {
            get {
                return ResourceManager.GetString("CLIPBOARD_SETTINGS", resourceCulture);
            }
        }
        
        internal static string CLIPBOARDCOMMAND_BOTH_FILEDS_FILLED {
            get {
                return ResourceManager.GetString("CLIPBOARDCOMMAND_BOTH_FILEDS_FILLED", resourceCulture);
            }
        }
        
        internal static string CLIPBOARDCOMMAND_EMPTY_FIELDS {
            get {
                return ResourceManager.GetString("CLIPBOARDCOMMAND_EMPTY_FIELDS", resourceCulture);
            }
        }
        
        internal static string CLIPBOARDCOMMAND_INVALID_COMMAND {
            get {
                return ResourceManager.GetString("CLIPBOARDCOMMAND_INVALID_COMMAND", resourceCulture);
            }
        }
        
        internal static string CLIPBOARDCOMMAND_INVALID_DOCTYPE {
            get {
                return ResourceManager.GetString("CLIPBOARDCOMMAND_INVALID_DOCTYPE", resourceCulture);
            }
        }
        
        internal static string CLIPBOARDCOMMAND_NULL_REPOSITORY_NAME {
            get {
                return ResourceManager.GetString("CLIPBOARDCOMMAND_NULL_REPOSITORY_NAME", resourceCulture);
            }
        }
        
        internal static string CLIPBOARDTARGET_INVALID_COMMAND {
            get {
                return ResourceManager.GetString("CLIPBOARDTARGET_INVALID_COMMAND", resourceCulture);
            }
        }
        
        internal static string CLIPBOARDTARGET_INVALID_DOCHANDLE {
            get {
                return ResourceManager.GetString("CLIPBOARDTARGET_INVALID_DOCHANDLE", resourceCulture);
            }
        }
        
        internal static string CLOCKWISE {
            get {
                return ResourceManager.GetString("CLOCKWISE", resourceCulture);
            }
        }
        
        internal static string CLOSE {
            get {
                return ResourceManager.GetString("CLOSE", resourceCulture);
            }
        }
        
        internal static string CLOSE_CTRL_MSG {
            get {
                return ResourceManager.GetString("CLOSE_CTRL_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        /// CLOSE_CTRL_MSG_2 is fetched separately from CLOSE_CTRL_MSG. Reading both costs two
        /// lookups, and each follows the same resourceCulture value current at the time of its
        /// read.
        /// </summary>
        internal static string CLOSE_CTRL_MSG_2 {
            get {
                return ResourceManager.GetString("CLOSE_CTRL_MSG_2", resourceCulture);
            }
        }
        
        internal static string CLOSE_DOCUMENT_SEARCH {
            get {
                return ResourceManager.GetString("CLOSE_DOCUMENT_SEARCH", resourceCulture);
            }
        }
        
        internal static string CLOSED {
            get {
                return ResourceManager.GetString("CLOSED", resourceCulture);
            }
        }
        
        internal static string CLOSED_REVERSED {
            get {
                return ResourceManager.GetString("CLOSED_REVERSED", resourceCulture);
            }
        }
        
        /// <summary>
        /// From here on, keys carry a CMD_ prefix. Only the full key counts, so CMD_CHECK_IN
        /// further down and the earlier CHECK_IN fetch different entries even though their tails
        /// match.
        /// </summary>
        internal static string CMD_ACCESS_RIGHTS {
            get {
                return ResourceManager.GetString("CMD_ACCESS_RIGHTS", resourceCulture);
            }
        }
        
        internal static string CMD_ADD_REPLACE_ELECTRONIC_FILE {
            get {
                return ResourceManager.GetString("CMD_ADD_REPLACE_ELECTRONIC_FILE", resourceCulture);
            }
        }
        
        internal static string CMD_ADD_VERSION_COMMENT {
            get {
                return ResourceManager.GetString("CMD_ADD_VERSION_COMMENT", resourceCulture);
            }
        }
        
        internal static string CMD_ATTACHMENT {
            get {
                return ResourceManager.GetString("CMD_ATTACHMENT", resourceCulture);
            }
        }
        
        internal static string CMD_AUTO_VERSION_CHILDREN_OFF {
            get {
                return ResourceManager.GetString("CMD_AUTO_VERSION_CHILDREN_OFF", resourceCulture);
            }
        }
        
        internal static string CMD_AUTO_VERSION_CHILDREN_ON {
            get {
                return ResourceManager.GetString("CMD_AUTO_VERSION_CHILDREN_ON", resourceCulture);
            }
        }
        
        internal static string CMD_BOTTOM_TO_TOP {
            get {
                return ResourceManager.GetString("CMD_BOTTOM_TO_TOP", resourceCulture);
            }
        }
        
        internal static string CMD_BRIEFCASE_EXPAND {
            get {
                return ResourceManager.GetString("CMD_BRIEFCASE_EXPAND", resourceCulture);
            }
        }
        
        internal static string CMD_CALLOUT_TEXT {
            get {
                return ResourceManager.GetString("CMD_CALLOUT_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is separate from the plain CHECK_IN entry. Changing the text behind one leaves
        /// the other as it was.
        /// </summary>
        internal static string CMD_CHECK_IN {
            get {
                return ResourceManager.GetString("CMD_CHECK_IN", resourceCulture);
            }
        }
        
        internal static string CMD_CHECK_IN_OR_OUT {
            get {
                return ResourceManager.GetString("CMD_CHECK_IN_OR_OUT", resourceCulture);
            }
        }
        
        internal static string CMD_CHECK_OUT {
            get {
                return ResourceManager.GetString("CMD_CHECK_OUT", resourceCulture);
            }
        }
        
        internal static string CMD_CHECK_OUT_DETAILS {
            get {
                return ResourceManager.GetString("CMD_CHECK_OUT_DETAILS", resourceCulture);
            }
        }
        
        internal static string CMD_CHECKED_OUT_DOCUMENTS {
            get {
                return ResourceManager.GetString("CMD_CHECKED_OUT_DOCUMENTS", resourceCulture);
            }
        }
        
        internal static string CMD_COPY {
            get {
                return ResourceManager.GetString("CMD_COPY", resourceCulture);
            }
        }
        
        internal static string CMD_COPY_LINK {
            get {
                return ResourceManager.GetString("CMD_COPY_LINK", resourceCulture);
            }
        }
        
        internal static string CMD_COPY_PAGE {
            get {
                return ResourceManager.GetString("CMD_COPY_PAGE", resourceCulture);
            }
        }
        
        internal static string CMD_CREATE_RECORD_SERIES_EXPAND {
            get {
                return ResourceManager.GetString("CMD_CREATE_RECORD_SERIES_EXPAND", resourceCulture);
            }
        }
        
        internal static string CMD_CUT {
            get {
                return ResourceManager.GetString("CMD_CUT", resourceCulture);
            }
        }
        
        internal static string CMD_CUT_PAGE {
            get {
                return ResourceManager.GetString("CMD_CUT_PAGE", resourceCulture);
            }
        }
        
        internal static string CMD_DELETE {
            get {
                return ResourceManager.GetString("CMD_DELETE", resourceCulture);
            }
        }
        
        internal static string CMD_DELETE_ELECTRONIC_FILE {
            get {
                return ResourceManager.GetString("CMD_DELETE_ELECTRONIC_FILE", resourceCulture);
            }
        }
        
        internal static string CMD_DIGITAL_SIGNATURES {
            get {
                return ResourceManager.GetString("CMD_DIGITAL_SIGNATURES", resourceCulture);
            }
        }
        
        internal static string CMD_DISCARD_TEXT_CHANGES {
            get {
                return ResourceManager.GetString("CMD_DISCARD_TEXT_CHANGES", resourceCulture);
            }
        }
        
        internal static string CMD_EDIT {
            get {
                return ResourceManager.GetString("CMD_EDIT", resourceCulture);
            }
        }
        
        internal static string CMD_EDIT_OFFICE_DOC {
            get {
                return ResourceManager.GetString("CMD_EDIT_OFFICE_DOC", resourceCulture);
            }
        }
        
        internal static string CMD_EDIT_TEXT {
            get {
                return ResourceManager.GetString("CMD_EDIT_TEXT", resourceCulture);
            }
        }
        
        internal static string CMD_ELECTRONIC_FILE_EXPAND {
            get {
                return ResourceManager.GetString("CMD_ELECTRONIC_FILE_EXPAND", resourceCulture);
            }
        }
        
        internal static string CMD_ELLIPSE {
            get {
                return ResourceManager.GetString("CMD_ELLIPSE", resourceCulture);
            }
        }
        
        internal static string CMD_ENABLE_VERSIONING {
            get {
                return ResourceManager.GetString("CMD_ENABLE_VERSIONING", resourceCulture);
            }
        }
        
        internal static string CMD_EXPORT {
            get {
                return ResourceManager.GetString("CMD_EXPORT", resourceCulture);
            }
        }
        
        internal static string CMD_EXPORT_FILE_PLAN_DISPOSITION_INSTRUCTION {
            get {
                return ResourceManager.GetString("CMD_EXPORT_FILE_PLAN_DISPOSITION_INSTRUCTION", resourceCulture);
            }
        }
        
        internal static string CMD_EXPORT_FOLDER_CONTENTS_EXPAND {
            get {
                return ResourceManager.GetString("CMD_EXPORT_FOLDER_CONTENTS_EXPAND", resourceCulture);
            }
        }
        
        internal static string CMD_EXTRACT_TEXT {
            get {
                return ResourceManager.GetString("CMD_EXTRACT_TEXT", resourceCulture);
            }
        }
        
        internal static string CMD_EXTRACT_TEXT_FROM_EDOC {
            get {
                return ResourceManager.GetString("CMD_EXTRACT_TEXT_FROM_EDOC", resourceCulture);
            }
        }
        
        internal static string CMD_FIELDS_EXPAND {
            get {
                return ResourceManager.GetString("CMD_FIELDS_EXPAND", resourceCulture);
            }
        }
        
        internal static string CMD_FILE {
            get {
                return ResourceManager.GetString("CMD_FILE", resourceCulture);
            }
        }
        
        internal static string CMD_FIRST_PAGE {
            get {
                return ResourceManager.GetString("CMD_FIRST_PAGE", resourceCulture);
            }
        }
        
        internal static string CMD_FIT_TO_HEIGHT {
            get {
                return ResourceManager.GetString("CMD_FIT_TO_HEIGHT", resourceCulture);
            }
        }
        
        internal static string CMD_FIT_TO_WIDTH {
            get {
                return ResourceManager.GetString("CMD_FIT_TO_WIDTH", resourceCulture);
            }
        }
        
        internal static string CMD_FIT_TO_WINDOW {
            get {
                return ResourceManager.GetString("CMD_FIT_TO_WINDOW", resourceCulture);
            }
        }
        
        internal static string CMD_FREEHAND {
            get {
                return ResourceManager.GetString("CMD_FREEHAND", resourceCulture);
            }
        }
        
        internal static string CMD_FROZEN_STATUS {
            get {
                return ResourceManager.GetString("CMD_FROZEN_STATUS", resourceCulture);
            }
        }
        
        internal static string CMD_GENERATE_PAGES {
            get {
                return ResourceManager.GetString("CMD_GENERATE_PAGES", resourceCulture);
            }
        }
        
        internal static string CMD_HIGHLIGHT {
            get {
                return ResourceManager.GetString("CMD_HIGHLIGHT", resourceCulture);
            }
        }
        
        internal static string CMD_IMAGE {
            get {
                return ResourceManager.GetString("CMD_IMAGE", resourceCulture);
            }
        }
        
        internal static string CMD_IMAGES_EXPAND {
            get {
                return ResourceManager.GetString("CMD_IMAGES_EXPAND", resourceCulture);
            }
        }
        
        internal static string CMD_IMPORT_EXPAND {
            get {
                return ResourceManager.GetString("CMD_IMPORT_EXPAND", resourceCulture);
            }
        }
        
        internal static string CMD_JOURNAL {
            get {
                return ResourceManager.GetString("CMD_JOURNAL", resourceCulture);
            }
        }
        
        internal static string CMD_LABEL_LATEST_VERSION {
            get {
                return ResourceManager.GetString("CMD_LABEL_LATEST_VERSION", resourceCulture);
            }
        }
        
        internal static string CMD_LAST_PAGE {
            get {
                return ResourceManager.GetString("CMD_LAST_PAGE", resourceCulture);
            }
        }
        
        internal static string CMD_LEFT_TO_RIGHT {
            get {
                return ResourceManager.GetString("CMD_LEFT_TO_RIGHT", resourceCulture);
            }
        }
        
        internal static string CMD_LINE {
            get {
                return ResourceManager.GetString("CMD_LINE", resourceCulture);
            }
        }
        
        internal static string CMD_LIST_CONTENTS_EXPAND {
            get {
                return ResourceManager.GetString("CMD_LIST_CONTENTS_EXPAND", resourceCulture);
            }
        }
        
        internal static string CMD_MIGRATE_ENTRIES {
            get {
                return ResourceManager.GetString("CMD_MIGRATE_ENTRIES", resourceCulture);
            }
        }
        
        internal static string CMD_MOVE_PAGE_TO_FOLDER {
            get {
                return ResourceManager.GetString("CMD_MOVE_PAGE_TO_FOLDER", resourceCulture);
            }
        }
        
        internal static string CMD_MOVE_TO_FOLDER {
            get {
                return ResourceManager.GetString("CMD_MOVE_TO_FOLDER", resourceCulture);
            }
        }
        
        internal static string CMD_NEW_DOCUMENT {
            get {
                return ResourceManager.GetString("CMD_NEW_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string CMD_NEW_FOLDER {
            get {
                return ResourceManager.GetString("CMD_NEW_FOLDER", resourceCulture);
            }
        }
        
        internal static string CMD_NEW_PAGE {
            get {
                return ResourceManager.GetString("CMD_NEW_PAGE", resourceCulture);
            }
        }
        
        internal static string CMD_NEW_SHORTCUT {
            get {
                return ResourceManager.GetString("CMD_NEW_SHORTCUT", resourceCulture);
            }
        }
        
        internal static string CMD_NEXT_DOCUMENT {
            get {
                return ResourceManager.GetString("CMD_NEXT_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string CMD_NEXT_HIT {
            get {
                return ResourceManager.GetString("CMD_NEXT_HIT", resourceCulture);
            }
        }
        
        internal static string CMD_NEXT_PAGE {
            get {
                return ResourceManager.GetString("CMD_NEXT_PAGE", resourceCulture);
            }
        }
        
        internal static string CMD_OCR_STATUS {
            get {
                return ResourceManager.GetString("CMD_OCR_STATUS", resourceCulture);
            }
        }
        
        internal static string CMD_OPEN {
            get {
                return ResourceManager.GetString("CMD_OPEN", resourceCulture);
            }
        }
        
        internal static string CMD_OPEN_IN_WEBDAV {
            get {
                return ResourceManager.GetString("CMD_OPEN_IN_WEBDAV", resourceCulture);
            }
        }
        
        internal static string CMD_PAN_TOOL {
            get {
                return ResourceManager.GetString("CMD_PAN_TOOL", resourceCulture);
            }
        }
        
        /// <summary>
        /// CMD_PASTE, CMD_PASTE_FOLDER_ONLY, CMD_PASTE_PAGE and CMD_PASTE_SHORTCUT are four
        /// distinct keys. A longer key that begins with a shorter one is still its own lookup.
        /// </summary>
        internal static string CMD_PASTE {
            get {
                return ResourceManager.GetString("CMD_PASTE", resourceCulture);
            }
        }
        
        internal static string CMD_PASTE_FOLDER_ONLY {
            get {
                return ResourceManager.GetString("CMD_PASTE_FOLDER_ONLY", resourceCulture);
            }
        }
        
        internal static string CMD_PASTE_PAGE {
            get {
                return ResourceManager.GetString("CMD_PASTE_PAGE", resourceCulture);
            }
        }
        
        internal static string CMD_PASTE_SHORTCUT {
            get {
                return ResourceManager.GetString("CMD_PASTE_SHORTCUT", resourceCulture);
            }
        }
        
        internal static string CMD_PDF_EXPAND {
            get {
                return ResourceManager.GetString("CMD_PDF_EXPAND", resourceCulture);
            }
        }
        
        internal static string CMD_POLYGON {
            get {
                return ResourceManager.GetString("CMD_POLYGON", resourceCulture);
            }
        }
        
        internal static string CMD_PREVIOUS_DOCUMENT {
            get {
                return ResourceManager.GetString("CMD_PREVIOUS_DOCUMENT", resourceCulture);
            }
        }
        
        internal static string CMD_PREVIOUS_HIT {
            get {
                return ResourceManager.GetString("CMD_PREVIOUS_HIT", resourceCulture);
            }
        }
        
        internal static string CMD_PREVIOUS_PAGE {
            get {
                return ResourceManager.GetString("CMD_PREVIOUS_PAGE", resourceCulture);
            }
        }
        
        internal static string CMD_PRINT_FILE_PLAN_DISPOSITION_INSTRUCTION {
            get {
                return ResourceManager.GetString("CMD_PRINT_FILE_PLAN_DISPOSITION_INSTRUCTION", resourceCulture);
            }
        }
        
        internal static string CMD_PRINT_LIST_CONTENTS {
            get {
                return ResourceManager.GetString("CMD_PRINT_LIST_CONTENTS", resourceCulture);
            }
        }
        
        internal static string CMD_PRINT_METADATA_SUMMARY {
            get {
                return ResourceManager.GetString("CMD_PRINT_METADATA_SUMMARY", resourceCulture);
            }
        }
        
        /// <summary>
        /// CMD_PROPERTIES and CMD_PROPERTIES_BRO below are looked up independently. Removing or
        /// renaming the stored entry for one does not affect the other.
        /// </summary>
        internal static string CMD_PROPERTIES {
            get {
                return ResourceManager.GetString("CMD_PROPERTIES", resourceCulture);
            }
        }
        
        internal static string CMD_PROPERTIES_BRO {
            get {
                // Like every getter before it, this one passes its fixed key and the shared
                // resourceCulture. The culture is read at call time, so switching it before this
                // read changes only this and later reads, not text that earlier reads already
                // returned.
                return ResourceManager.GetString("CMD_PROPERTIES_BRO", resourceCulture);
            }
        }
    }
}
