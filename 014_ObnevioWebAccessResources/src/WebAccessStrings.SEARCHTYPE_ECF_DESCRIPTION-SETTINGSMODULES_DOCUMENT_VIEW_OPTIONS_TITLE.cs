/*
 * Returns localized text as static string properties: each getter passes its own key literal and
 * the class's shared resourceCulture to ResourceManager.GetString and returns the result
 * unchanged. Nothing is cached, so every read performs a fresh lookup and reflects whatever
 * resourceCulture holds at that moment. The getters do not format, trim, change case or
 * null-check, so placeholders, casing and absent entries all pass straight through to callers. The
 * properties are independent of one another; none calls another, and their order of use does not
 * matter.
 */
namespace Obnevio.WebAccess.Resources {
    internal partial class WebAccessStrings {
        
        /// <summary>
        /// The string literal, not the property name, selects the resource entry. Renaming the
        /// property keeps the same text, while editing the literal points the getter at a different
        /// entry.
        /// </summary>
        internal static string SEARCHTYPE_ECF_DESCRIPTION {
            get {
                // The lookup runs on every read. If resourceCulture changes between two reads, the
                // second read can return different text.
                return ResourceManager.GetString("SEARCHTYPE_ECF_DESCRIPTION", resourceCulture);
            }
        }

        /// <summary>
        /// SEARCHTYPE_ENTRY_ID and its _DESCRIPTION partner below use separate keys and separate
        /// lookups. Neither getter builds its text from the other, so each entry must exist in its
        /// own right.
        /// </summary>
        internal static string SEARCHTYPE_ENTRY_ID {
            get {
                return ResourceManager.GetString("SEARCHTYPE_ENTRY_ID", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_ENTRY_ID_DESCRIPTION {
            get {
                // The compiler does not check key literals against the resources. A mistyped key
                // here still builds, and its effect appears only when this getter runs.
                return ResourceManager.GetString("SEARCHTYPE_ENTRY_ID_DESCRIPTION", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_ENTRY_TYPE {
            get {
                return ResourceManager.GetString("SEARCHTYPE_ENTRY_TYPE", resourceCulture);
            }
        }

        /// <summary>
        /// Every getter passes the same shared resourceCulture. Changing that one field therefore
        /// switches the language of all these properties together, not one at a time.
        /// </summary>
        internal static string SEARCHTYPE_ENTRY_TYPE_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_ENTRY_TYPE_DESCRIPTION", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_LAST_MODIFIED {
            get {
                return ResourceManager.GetString("SEARCHTYPE_LAST_MODIFIED", resourceCulture);
            }
        }

        /// <summary>
        /// The stored text is returned as is, with no trimming, formatting or concatenation. Any
        /// date or value that goes with it is added by the caller.
        /// </summary>
        internal static string SEARCHTYPE_LAST_MODIFIED_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_LAST_MODIFIED_DESCRIPTION", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_LINKS {
            get {
                return ResourceManager.GetString("SEARCHTYPE_LINKS", resourceCulture);
            }
        }

        /// <summary>
        /// No null check sits between the lookup and the return. Whatever GetString gives for an
        /// absent entry reaches the caller unchanged.
        /// </summary>
        internal static string SEARCHTYPE_LINKS_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_LINKS_DESCRIPTION", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_NAME {
            get {
                return ResourceManager.GetString("SEARCHTYPE_NAME", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_NAME_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_NAME_DESCRIPTION", resourceCulture);
            }
        }

        /// <summary>
        /// Being static, the property needs no instance. Every reader in the assembly shares the
        /// same lookup path and the same culture value.
        /// </summary>
        internal static string SEARCHTYPE_OWNED_BY {
            get {
                return ResourceManager.GetString("SEARCHTYPE_OWNED_BY", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_OWNED_BY_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_OWNED_BY_DESCRIPTION", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_PAGES {
            get {
                return ResourceManager.GetString("SEARCHTYPE_PAGES", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_PAGES_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_PAGES_DESCRIPTION", resourceCulture);
            }
        }

        /// <summary>
        /// Among the SEARCHTYPE getters here, this key has no _DESCRIPTION companion. Code that
        /// pairs each label with a description finds no second entry for it.
        /// </summary>
        internal static string SEARCHTYPE_RELATIONSHIPS {
            get {
                return ResourceManager.GetString("SEARCHTYPE_RELATIONSHIPS", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_STAMP_NAME {
            get {
                return ResourceManager.GetString("SEARCHTYPE_STAMP_NAME", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_STAMP_NAME_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_STAMP_NAME_DESCRIPTION", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_TAGS {
            get {
                return ResourceManager.GetString("SEARCHTYPE_TAGS", resourceCulture);
            }
        }

        /// <summary>
        /// TAGS_BY_COMMENT and TAGS_BY_TAGS share the TAGS stem only in their names. Each is an
        /// independent key, and the lookup matches the whole name, not a prefix.
        /// </summary>
        internal static string SEARCHTYPE_TAGS_BY_COMMENT {
            get {
                return ResourceManager.GetString("SEARCHTYPE_TAGS_BY_COMMENT", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_TAGS_BY_TAGS {
            get {
                return ResourceManager.GetString("SEARCHTYPE_TAGS_BY_TAGS", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_TAGS_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_TAGS_DESCRIPTION", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_TEMPLATE {
            get {
                return ResourceManager.GetString("SEARCHTYPE_TEMPLATE", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_TEMPLATE_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_TEMPLATE_DESCRIPTION", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_TEXT {
            get {
                return ResourceManager.GetString("SEARCHTYPE_TEXT", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_TEXT_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_TEXT_DESCRIPTION", resourceCulture);
            }
        }

        /// <summary>
        /// The VERSIONS getters that follow each fetch their own entry. None composes its text from
        /// this one, so editing the VERSIONS text leaves the others untouched.
        /// </summary>
        internal static string SEARCHTYPE_VERSIONS {
            get {
                return ResourceManager.GetString("SEARCHTYPE_VERSIONS", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_VERSIONS_BY_COMMENT {
            get {
                return ResourceManager.GetString("SEARCHTYPE_VERSIONS_BY_COMMENT", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_VERSIONS_BY_CREATED_DATE {
            get {
                return ResourceManager.GetString("SEARCHTYPE_VERSIONS_BY_CREATED_DATE", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_VERSIONS_BY_LABEL {
            get {
                return ResourceManager.GetString("SEARCHTYPE_VERSIONS_BY_LABEL", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_VERSIONS_BY_MODIFIED_USER {
            get {
                return ResourceManager.GetString("SEARCHTYPE_VERSIONS_BY_MODIFIED_USER", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_VERSIONS_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_VERSIONS_DESCRIPTION", resourceCulture);
            }
        }

        /// <summary>
        /// Only the prefix text itself is returned. Joining it with anything else is left to the
        /// caller.
        /// </summary>
        internal static string SEARCHTYPE_VERSIONS_PREFIX {
            get {
                return ResourceManager.GetString("SEARCHTYPE_VERSIONS_PREFIX", resourceCulture);
            }
        }

        /// <summary>
        /// WITHIN_FOLDER and WITHIN_VOLUME differ only in their last word. Both go through the same
        /// lookup with the same culture, so they cannot fall out of step on language.
        /// </summary>
        internal static string SEARCHTYPE_WITHIN_FOLDER {
            get {
                return ResourceManager.GetString("SEARCHTYPE_WITHIN_FOLDER", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_WITHIN_FOLDER_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_WITHIN_FOLDER_DESCRIPTION", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_WITHIN_VOLUME {
            get {
                return ResourceManager.GetString("SEARCHTYPE_WITHIN_VOLUME", resourceCulture);
            }
        }

        internal static string SEARCHTYPE_WITHIN_VOLUME_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEARCHTYPE_WITHIN_VOLUME_DESCRIPTION", resourceCulture);
            }
        }

        /// <summary>
        /// Neither SECOND_PLURAL nor SECOND_SINGULAR takes a count argument. Choosing between them
        /// is up to the caller; these getters only return the stored words.
        /// </summary>
        internal static string SECOND_PLURAL {
            get {
                return ResourceManager.GetString("SECOND_PLURAL", resourceCulture);
            }
        }

        internal static string SECOND_SINGULAR {
            get {
                return ResourceManager.GetString("SECOND_SINGULAR", resourceCulture);
            }
        }

        /// <summary>
        /// The property is typed as string and filled by GetString, so this entry is read as text,
        /// not as a binary or image resource.
        /// </summary>
        internal static string SECURE_VOLUME_IMAGE {
            get {
                return ResourceManager.GetString("SECURE_VOLUME_IMAGE", resourceCulture);
            }
        }

        /// <summary>
        /// SECURITY is also the start of the two keys below it. The lookup compares whole names, so
        /// this getter fetches only its own entry.
        /// </summary>
        internal static string SECURITY {
            get {
                return ResourceManager.GetString("SECURITY", resourceCulture);
            }
        }

        internal static string SECURITY_OPERATIONS_HEADER {
            get {
                return ResourceManager.GetString("SECURITY_OPERATIONS_HEADER", resourceCulture);
            }
        }

        internal static string SECURITY_TAG {
            get {
                return ResourceManager.GetString("SECURITY_TAG", resourceCulture);
            }
        }

        /// <summary>
        /// SELECT begins many keys in this group, but as a whole key it names a single entry.
        /// Adding or removing SELECT_* entries does not change what this getter returns.
        /// </summary>
        internal static string SELECT {
            get {
                return ResourceManager.GetString("SELECT", resourceCulture);
            }
        }

        internal static string SELECT_A_COLOR_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_A_COLOR_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_A_COLUMN {
            get {
                return ResourceManager.GetString("SELECT_A_COLUMN", resourceCulture);
            }
        }

        internal static string SELECT_A_DESTINATION_FOLDER {
            get {
                return ResourceManager.GetString("SELECT_A_DESTINATION_FOLDER", resourceCulture);
            }
        }

        internal static string SELECT_A_DOCUMENT_DS {
            get {
                return ResourceManager.GetString("SELECT_A_DOCUMENT_DS", resourceCulture);
            }
        }

        internal static string SELECT_A_FILE_TO_IMPORT_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_A_FILE_TO_IMPORT_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_A_FOLDER {
            get {
                return ResourceManager.GetString("SELECT_A_FOLDER", resourceCulture);
            }
        }

        internal static string SELECT_A_FOLDER_TO_SEARCH {
            get {
                return ResourceManager.GetString("SELECT_A_FOLDER_TO_SEARCH", resourceCulture);
            }
        }

        internal static string SELECT_A_LOGIN_DOMAIN {
            get {
                return ResourceManager.GetString("SELECT_A_LOGIN_DOMAIN", resourceCulture);
            }
        }

        internal static string SELECT_A_NEW_VERSION {
            get {
                return ResourceManager.GetString("SELECT_A_NEW_VERSION", resourceCulture);
            }
        }

        internal static string SELECT_A_PROFILE {
            get {
                return ResourceManager.GetString("SELECT_A_PROFILE", resourceCulture);
            }
        }

        internal static string SELECT_A_REASON_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_A_REASON_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_A_RESTORE_LOCATION_MSG {
            get {
                return ResourceManager.GetString("SELECT_A_RESTORE_LOCATION_MSG", resourceCulture);
            }
        }

        internal static string SELECT_A_WATERMARK_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_A_WATERMARK_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_ALL {
            get {
                return ResourceManager.GetString("SELECT_ALL", resourceCulture);
            }
        }

        /// <summary>
        /// The number 200 appears only in the key name. No count is checked here; any limit that
        /// governs when this text is shown is applied by the caller.
        /// </summary>
        internal static string SELECT_ALL_MORE_THAN_200 {
            get {
                return ResourceManager.GetString("SELECT_ALL_MORE_THAN_200", resourceCulture);
            }
        }

        internal static string SELECT_ATTACHMENTS_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_ATTACHMENTS_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_DOC_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_DOC_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_DOCUMENT_TO_CHECK_IN_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_DOCUMENT_TO_CHECK_IN_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_ENTRIES {
            get {
                return ResourceManager.GetString("SELECT_ENTRIES", resourceCulture);
            }
        }

        internal static string SELECT_ENTRY_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_ENTRY_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_FIELDS {
            get {
                return ResourceManager.GetString("SELECT_FIELDS", resourceCulture);
            }
        }

        internal static string SELECT_FILE_TO_UPLOAD {
            get {
                return ResourceManager.GetString("SELECT_FILE_TO_UPLOAD", resourceCulture);
            }
        }

        internal static string SELECT_FILE_UPLOAD_TOOLTIP {
            get {
                return ResourceManager.GetString("SELECT_FILE_UPLOAD_TOOLTIP", resourceCulture);
            }
        }

        internal static string SELECT_FOLDER_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_FOLDER_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_FOLDER_TO_COPY_TO {
            get {
                return ResourceManager.GetString("SELECT_FOLDER_TO_COPY_TO", resourceCulture);
            }
        }

        internal static string SELECT_FOLDER_TO_CREATESHORT {
            get {
                return ResourceManager.GetString("SELECT_FOLDER_TO_CREATESHORT", resourceCulture);
            }
        }

        internal static string SELECT_FOLDER_TOMOVE {
            get {
                return ResourceManager.GetString("SELECT_FOLDER_TOMOVE", resourceCulture);
            }
        }

        internal static string SELECT_IMAGE {
            get {
                return ResourceManager.GetString("SELECT_IMAGE", resourceCulture);
            }
        }

        /// <summary>
        /// The size in the key name is not enforced by this getter. It reads the text and measures
        /// no file.
        /// </summary>
        internal static string SELECT_IMAGE_FILE_512KB_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_IMAGE_FILE_512KB_PROMPT", resourceCulture);
            }
        }

        /// <summary>
        /// This getter takes no count and compares nothing. It returns the warning text whenever it
        /// is read.
        /// </summary>
        internal static string SELECT_LARGE_AMOUNT_OF_ENTRIES_WARNING {
            get {
                return ResourceManager.GetString("SELECT_LARGE_AMOUNT_OF_ENTRIES_WARNING", resourceCulture);
            }
        }

        internal static string SELECT_LINK {
            get {
                return ResourceManager.GetString("SELECT_LINK", resourceCulture);
            }
        }

        internal static string SELECT_ONE_OR_MORE_EVENT_TYPES_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_ONE_OR_MORE_EVENT_TYPES_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_ONE_OR_MORE_LOCATIONS_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_ONE_OR_MORE_LOCATIONS_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_PAGES_TO_EXPORT_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_PAGES_TO_EXPORT_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_RELATIONSHIP_FORMATTER {
            get {
                return ResourceManager.GetString("SELECT_RELATIONSHIP_FORMATTER", resourceCulture);
            }
        }

        internal static string SELECT_REPO_WX_SUPPORT {
            get {
                return ResourceManager.GetString("SELECT_REPO_WX_SUPPORT", resourceCulture);
            }
        }

        internal static string SELECT_REPOSITORY_TO_LOG_INTO_FROM_LIST {
            get {
                return ResourceManager.GetString("SELECT_REPOSITORY_TO_LOG_INTO_FROM_LIST", resourceCulture);
            }
        }

        internal static string SELECT_SEARCH_TO_LOAD {
            get {
                return ResourceManager.GetString("SELECT_SEARCH_TO_LOAD", resourceCulture);
            }
        }

        internal static string SELECT_SEARCH_TO_REMOVE {
            get {
                return ResourceManager.GetString("SELECT_SEARCH_TO_REMOVE", resourceCulture);
            }
        }

        internal static string SELECT_SEARCH_TO_RENAME {
            get {
                return ResourceManager.GetString("SELECT_SEARCH_TO_RENAME", resourceCulture);
            }
        }

        /// <summary>
        /// SELECT_SEARCH_TO_RENAME_REMOVE is its own key. It is not assembled from the RENAME and
        /// REMOVE getters above, so changing either of those leaves this text as it is.
        /// </summary>
        internal static string SELECT_SEARCH_TO_RENAME_REMOVE {
            get {
                return ResourceManager.GetString("SELECT_SEARCH_TO_RENAME_REMOVE", resourceCulture);
            }
        }

        internal static string SELECT_STAMP {
            get {
                return ResourceManager.GetString("SELECT_STAMP", resourceCulture);
            }
        }

        internal static string SELECT_STAMP_FILE_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_STAMP_FILE_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_THE_DESTINATION_VOLUME_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_THE_DESTINATION_VOLUME_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_THE_FIELD_DELIMITER_CHARACTER_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_THE_FIELD_DELIMITER_CHARACTER_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_THE_FILE_TO_ADD_REPLACE_FROM_YOUR_FILE_SYSTEM_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_THE_FILE_TO_ADD_REPLACE_FROM_YOUR_FILE_SYSTEM_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_THE_SEARCH_ATTIRBUTES_TO_DISPLAY_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_THE_SEARCH_ATTIRBUTES_TO_DISPLAY_PROMPT", resourceCulture);
            }
        }

        internal static string SELECT_WATERMARK_PROMPT {
            get {
                return ResourceManager.GetString("SELECT_WATERMARK_PROMPT", resourceCulture);
            }
        }

        /// <summary>
        /// SELECTED and the SELECTED_* keys below are separate entries. Because each key is matched
        /// whole, this short key never picks up a longer one's text.
        /// </summary>
        internal static string SELECTED {
            get {
                return ResourceManager.GetString("SELECTED", resourceCulture);
            }
        }

        internal static string SELECTED_DOCUMENTS_HAVE_NO_IMAGES_PAGES {
            get {
                return ResourceManager.GetString("SELECTED_DOCUMENTS_HAVE_NO_IMAGES_PAGES", resourceCulture);
            }
        }

        internal static string SELECTED_ENTRIES {
            get {
                return ResourceManager.GetString("SELECTED_ENTRIES", resourceCulture);
            }
        }

        internal static string SELECTED_ENTRY {
            get {
                return ResourceManager.GetString("SELECTED_ENTRY", resourceCulture);
            }
        }

        internal static string SELECTED_ENTRY_IS_NOT_A_RECORD_SERIES_FOLDER {
            get {
                return ResourceManager.GetString("SELECTED_ENTRY_IS_NOT_A_RECORD_SERIES_FOLDER", resourceCulture);
            }
        }

        internal static string SELECTED_ENTRY_NEITHER_DOCUMENT_NOR_SHORTCUT_ERROR {
            get {
                return ResourceManager.GetString("SELECTED_ENTRY_NEITHER_DOCUMENT_NOR_SHORTCUT_ERROR", resourceCulture);
            }
        }

        internal static string SELECTED_FOLDERS_PROMPT {
            get {
                return ResourceManager.GetString("SELECTED_FOLDERS_PROMPT", resourceCulture);
            }
        }

        /// <summary>
        /// No image is examined here; the getter only returns text. Whatever size test decides to
        /// show it happens elsewhere.
        /// </summary>
        internal static string SELECTED_IMAGE_TOO_LARGE {
            get {
                return ResourceManager.GetString("SELECTED_IMAGE_TOO_LARGE", resourceCulture);
            }
        }

        internal static string SELECTED_LOGIN_PROFILE_NOT_AUTO_LOGIN {
            get {
                return ResourceManager.GetString("SELECTED_LOGIN_PROFILE_NOT_AUTO_LOGIN", resourceCulture);
            }
        }

        /// <summary>
        /// LOWERCASE in the key name describes the stored text only. The getter applies no ToLower
        /// or other case change, so the casing is exactly what the resource holds.
        /// </summary>
        internal static string SELECTED_LOWERCASE {
            get {
                return ResourceManager.GetString("SELECTED_LOWERCASE", resourceCulture);
            }
        }

        /// <summary>
        /// No page range is parsed or checked. The returned string is static text for the current
        /// culture.
        /// </summary>
        internal static string SELECTED_PAGE_RANGE {
            get {
                return ResourceManager.GetString("SELECTED_PAGE_RANGE", resourceCulture);
            }
        }

        internal static string SELECTION {
            get {
                return ResourceManager.GetString("SELECTION", resourceCulture);
            }
        }

        internal static string SELECTION_TOOL {
            get {
                return ResourceManager.GetString("SELECTION_TOOL", resourceCulture);
            }
        }

        internal static string SEND {
            get {
                return ResourceManager.GetString("SEND", resourceCulture);
            }
        }

        /// <summary>
        /// SEND_AS_EMAIL, SEND_AS_PROMPT and SEND_EMAIL are three keys fetched independently. A
        /// change to one entry's text does not affect the others.
        /// </summary>
        internal static string SEND_AS_EMAIL {
            get {
                return ResourceManager.GetString("SEND_AS_EMAIL", resourceCulture);
            }
        }

        internal static string SEND_AS_PROMPT {
            get {
                return ResourceManager.GetString("SEND_AS_PROMPT", resourceCulture);
            }
        }

        internal static string SEND_DOC_IN_EMAIL {
            get {
                return ResourceManager.GetString("SEND_DOC_IN_EMAIL", resourceCulture);
            }
        }

        internal static string SEND_DOC_IN_EMAIL_LBL_DOCUMENT {
            get {
                return ResourceManager.GetString("SEND_DOC_IN_EMAIL_LBL_DOCUMENT", resourceCulture);
            }
        }

        internal static string SEND_DOC_TO_DOCUSIGN {
            get {
                return ResourceManager.GetString("SEND_DOC_TO_DOCUSIGN", resourceCulture);
            }
        }

        internal static string SEND_DOCUSIGN_ENVELOPE {
            get {
                return ResourceManager.GetString("SEND_DOCUSIGN_ENVELOPE", resourceCulture);
            }
        }

        internal static string SEND_EMAIL {
            get {
                return ResourceManager.GetString("SEND_EMAIL", resourceCulture);
            }
        }

        internal static string SEND_PAGE_IN_EMAIL {
            get {
                return ResourceManager.GetString("SEND_PAGE_IN_EMAIL", resourceCulture);
            }
        }

        internal static string SEND_PAGES_IN_EMAIL {
            get {
                return ResourceManager.GetString("SEND_PAGES_IN_EMAIL", resourceCulture);
            }
        }

        internal static string SEND_TO_BACK {
            get {
                return ResourceManager.GetString("SEND_TO_BACK", resourceCulture);
            }
        }

        internal static string SEND_USING_OUTLOOK {
            get {
                return ResourceManager.GetString("SEND_USING_OUTLOOK", resourceCulture);
            }
        }

        /// <summary>
        /// As with every getter here, the result depends only on this key and resourceCulture. No
        /// other input affects which text comes back.
        /// </summary>
        internal static string SEND_USING_WEB_ACCESS {
            get {
                return ResourceManager.GetString("SEND_USING_WEB_ACCESS", resourceCulture);
            }
        }

        internal static string SENDER {
            get {
                return ResourceManager.GetString("SENDER", resourceCulture);
            }
        }

        internal static string SENDER_EMAIL {
            get {
                return ResourceManager.GetString("SENDER_EMAIL", resourceCulture);
            }
        }

        internal static string SENDING_EMAIL {
            get {
                return ResourceManager.GetString("SENDING_EMAIL", resourceCulture);
            }
        }

        internal static string SENT_BY_USER_TOKEN_FROM_LFWA {
            get {
                return ResourceManager.GetString("SENT_BY_USER_TOKEN_FROM_LFWA", resourceCulture);
            }
        }

        /// <summary>
        /// Like SELECTED_LOWERCASE, the casing comes from the stored entry. Nothing in the getter
        /// adjusts it.
        /// </summary>
        internal static string SENTENCES_OF_LOWERCASE {
            get {
                return ResourceManager.GetString("SENTENCES_OF_LOWERCASE", resourceCulture);
            }
        }

        internal static string SEPARATE_DOCUMENT {
            get {
                return ResourceManager.GetString("SEPARATE_DOCUMENT", resourceCulture);
            }
        }

        /// <summary>
        /// Any X placeholder in the stored text is left as it is. Replacing it with a real
        /// separator is up to the caller.
        /// </summary>
        internal static string SEPARATE_MULTIPLE_VALUES_WITH_X {
            get {
                return ResourceManager.GetString("SEPARATE_MULTIPLE_VALUES_WITH_X", resourceCulture);
            }
        }

        internal static string SERIAL_NUMBER_PROMPT {
            get {
                return ResourceManager.GetString("SERIAL_NUMBER_PROMPT", resourceCulture);
            }
        }

        internal static string SERIES_PROPERTIES_EXPAND {
            get {
                return ResourceManager.GetString("SERIES_PROPERTIES_EXPAND", resourceCulture);
            }
        }

        /// <summary>
        /// SERVER and SERVER_NAME are distinct keys. Looking up one never falls back to the other,
        /// since the match is on the whole name.
        /// </summary>
        internal static string SERVER {
            get {
                return ResourceManager.GetString("SERVER", resourceCulture);
            }
        }

        internal static string SERVER_DO_NOT_HAVE_RM_FEATURE {
            get {
                return ResourceManager.GetString("SERVER_DO_NOT_HAVE_RM_FEATURE", resourceCulture);
            }
        }

        internal static string SERVER_INFORMATION_RETRIEVAL_ERROR {
            get {
                return ResourceManager.GetString("SERVER_INFORMATION_RETRIEVAL_ERROR", resourceCulture);
            }
        }

        internal static string SERVER_NAME {
            get {
                return ResourceManager.GetString("SERVER_NAME", resourceCulture);
            }
        }

        /// <summary>
        /// No host name is inspected by this getter or its _WARNING sibling. Both only return text,
        /// whatever check prompted it.
        /// </summary>
        internal static string SERVER_NAME_IS_NOT_FQDN {
            get {
                return ResourceManager.GetString("SERVER_NAME_IS_NOT_FQDN", resourceCulture);
            }
        }

        internal static string SERVER_NAME_IS_NOT_FQDN_WARNING {
            get {
                return ResourceManager.GetString("SERVER_NAME_IS_NOT_FQDN_WARNING", resourceCulture);
            }
        }

        internal static string SERVER_SERIAL_PROMPT_LOWERCASE {
            get {
                return ResourceManager.GetString("SERVER_SERIAL_PROMPT_LOWERCASE", resourceCulture);
            }
        }

        internal static string SERVER_VERSION_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("SERVER_VERSION_NOT_SUPPORTED", resourceCulture);
            }
        }

        /// <summary>
        /// The text is returned unformatted. If the stored entry holds format placeholders, the
        /// caller's arguments must match them, or string.Format will throw a FormatException when
        /// an index is out of range.
        /// </summary>
        internal static string SERVER_WRONG_VERSION_ERROR_FORMATTER {
            get {
                return ResourceManager.GetString("SERVER_WRONG_VERSION_ERROR_FORMATTER", resourceCulture);
            }
        }

        internal static string SESSION_COUNT_SELECT_OPTION {
            get {
                return ResourceManager.GetString("SESSION_COUNT_SELECT_OPTION", resourceCulture);
            }
        }

        /// <summary>
        /// As with the other FORMATTER keys, no arguments are applied here. A caller that shows
        /// this text without formatting it displays any placeholders literally.
        /// </summary>
        internal static string SESSION_TIMEOUT_ERROR_RELOG_WARNING_FORMATTER {
            get {
                return ResourceManager.GetString("SESSION_TIMEOUT_ERROR_RELOG_WARNING_FORMATTER", resourceCulture);
            }
        }

        internal static string SET {
            get {
                return ResourceManager.GetString("SET", resourceCulture);
            }
        }

        /// <summary>
        /// SET_AUDIT_REASON_ERROR and SET_AUDIT_REASON_FAILED_ERROR are separate entries. Choosing
        /// which one to show is decided outside these getters.
        /// </summary>
        internal static string SET_AUDIT_REASON_ERROR {
            get {
                return ResourceManager.GetString("SET_AUDIT_REASON_ERROR", resourceCulture);
            }
        }

        internal static string SET_AUDIT_REASON_FAILED_ERROR {
            get {
                return ResourceManager.GetString("SET_AUDIT_REASON_FAILED_ERROR", resourceCulture);
            }
        }

        internal static string SET_EVENT {
            get {
                return ResourceManager.GetString("SET_EVENT", resourceCulture);
            }
        }

        internal static string SET_EVENT_DATE {
            get {
                return ResourceManager.GetString("SET_EVENT_DATE", resourceCulture);
            }
        }

        /// <summary>
        /// CTRL_ALL_MSG and CTRL_ANY_MSG differ by one word in their keys. Because literals are not
        /// compile-checked, swapping them would still build and would silently swap the messages.
        /// </summary>
        internal static string SET_EVENT_DATE_CTRL_ALL_MSG {
            get {
                return ResourceManager.GetString("SET_EVENT_DATE_CTRL_ALL_MSG", resourceCulture);
            }
        }

        internal static string SET_EVENT_DATE_CTRL_ANY_MSG {
            get {
                return ResourceManager.GetString("SET_EVENT_DATE_CTRL_ANY_MSG", resourceCulture);
            }
        }

        internal static string SET_EVENT_DATE_STRING {
            get {
                return ResourceManager.GetString("SET_EVENT_DATE_STRING", resourceCulture);
            }
        }

        internal static string SET_TRANSFER_TO_NARA {
            get {
                return ResourceManager.GetString("SET_TRANSFER_TO_NARA", resourceCulture);
            }
        }

        /// <summary>
        /// The three SETTING_* entries here are plain text lookups. None reads an actual setting or
        /// checks whether a feature is enabled.
        /// </summary>
        internal static string SETTING_IMAGE_FORMAT_PROMPT {
            get {
                return ResourceManager.GetString("SETTING_IMAGE_FORMAT_PROMPT", resourceCulture);
            }
        }

        internal static string SETTING_REQUIRES_MAPI_NOTE {
            get {
                return ResourceManager.GetString("SETTING_REQUIRES_MAPI_NOTE", resourceCulture);
            }
        }

        internal static string SETTING_REQUIRES_WATERMARKS_NOTE {
            get {
                return ResourceManager.GetString("SETTING_REQUIRES_WATERMARKS_NOTE", resourceCulture);
            }
        }

        /// <summary>
        /// SETTINGS is a whole key of its own. It is not a prefix lookup over the SETTINGSMODULES
        /// entries that follow.
        /// </summary>
        internal static string SETTINGS {
            get {
                return ResourceManager.GetString("SETTINGS", resourceCulture);
            }
        }

        internal static string SETTINGS_CHANGE_READONLY_CONN_MSG {
            get {
                return ResourceManager.GetString("SETTINGS_CHANGE_READONLY_CONN_MSG", resourceCulture);
            }
        }

        /// <summary>
        /// Each SETTINGSMODULES getter fetches one title or prompt by its full key. The shared
        /// prefix only groups the names and has no effect on the lookup.
        /// </summary>
        internal static string SETTINGSMODULES_AUTONAME_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_AUTONAME_TITLE", resourceCulture);
            }
        }

        internal static string SETTINGSMODULES_AUTOSIGNING_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_AUTOSIGNING_TITLE", resourceCulture);
            }
        }

        internal static string SETTINGSMODULES_BRIEFCASE_EXPORT_ITEMS_PROMPT {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_BRIEFCASE_EXPORT_ITEMS_PROMPT", resourceCulture);
            }
        }

        internal static string SETTINGSMODULES_BRIEFCASES_INTRO_PROMPT {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_BRIEFCASES_INTRO_PROMPT", resourceCulture);
            }
        }

        internal static string SETTINGSMODULES_BRIEFCASES_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_BRIEFCASES_TITLE", resourceCulture);
            }
        }

        /// <summary>
        /// Long keys like this one must match the resource name exactly, letter for letter. A
        /// one-character change in the literal makes the lookup target a different entry.
        /// </summary>
        internal static string SETTINGSMODULES_BROWSER_COLUMNS_CONFIGURE_COLUMN_ALL_FOLDERS {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_BROWSER_COLUMNS_CONFIGURE_COLUMN_ALL_FOLDERS", resourceCulture);
            }
        }

        internal static string SETTINGSMODULES_BROWSER_COLUMNS_CONFIGURE_COLUMN_HEADER {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_BROWSER_COLUMNS_CONFIGURE_COLUMN_HEADER", resourceCulture);
            }
        }

        internal static string SETTINGSMODULES_BROWSER_COLUMNS_PROMPT_ONE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_BROWSER_COLUMNS_PROMPT_ONE", resourceCulture);
            }
        }

        internal static string SETTINGSMODULES_BROWSER_COLUMNS_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_BROWSER_COLUMNS_TITLE", resourceCulture);
            }
        }

        internal static string SETTINGSMODULES_BROWSER_TOOLBAR_DESCRIPTION {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_BROWSER_TOOLBAR_DESCRIPTION", resourceCulture);
            }
        }

        internal static string SETTINGSMODULES_BROWSER_TOOLBAR_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_BROWSER_TOOLBAR_TITLE", resourceCulture);
            }
        }

        internal static string SETTINGSMODULES_CLIPBOARDSETTINGS_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_CLIPBOARDSETTINGS_TITLE", resourceCulture);
            }
        }

        /// <summary>
        /// The last getter follows the same pattern as all the others: one key, the shared
        /// resourceCulture, and the result returned without any check.
        /// </summary>
        internal static string SETTINGSMODULES_DOCUMENT_VIEW_OPTIONS_TITLE {
            get {
                return ResourceManager.GetString("SETTINGSMODULES_DOCUMENT_VIEW_OPTIONS_TITLE", resourceCulture);
            }
        }
    }
}
