/*
 * Exposes localized strings, for keys running alphabetically from
 * STR_THIS_TRUSTEE_HAS_THE_MANAGE_TEMPLATES_AND_FIELDS_PRIVILEGE to STR_YOUR_LAST_LOGOUT, as
 * static read-only properties of the partial Resources class. Every getter passes its own key
 * literal and the shared resourceCulture to ResourceManager.GetString and returns the result
 * unchanged. No value is stored here, so each read calls GetString again. The only state involved
 * is ResourceManager and resourceCulture, and the culture held at the moment of the read decides
 * which translation comes back. No getter depends on another, so they can be read in any order and
 * from any caller.
 */
namespace WebAdminResources.Properties {
    public partial class Resources {
        
        /// <summary>
        /// The string literal passed to GetString is what finds the entry, not the property name.
        /// The two match throughout this class, but renaming a property alone leaves its lookup
        /// unchanged, while editing the literal changes which entry is read.
        /// </summary>
        public static string STR_THIS_TRUSTEE_HAS_THE_MANAGE_TEMPLATES_AND_FIELDS_PRIVILEGE {
            get {
                // resourceCulture is passed on every call. When it is null, GetString uses the
                // current thread's UI culture, so the same property can return different text on
                // different threads. If no entry matches the key in that culture or its fallbacks,
                // GetString returns null rather than the key text.
                return ResourceManager.GetString("STR_THIS_TRUSTEE_HAS_THE_MANAGE_TEMPLATES_AND_FIELDS_PRIVILEGE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every getter here, this one only returns text. It does not check or grant any
        /// privilege, and reading it has no effect beyond the resource lookup.
        /// </summary>
        public static string STR_THIS_TRUSTEE_HAS_THE_MANAGE_VOLUMES_PRIVILEGE {
            get {
                return ResourceManager.GetString("STR_THIS_TRUSTEE_HAS_THE_MANAGE_VOLUMES_PRIVILEGE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Nothing here tests any value against a range. The getter supplies only the message text,
        /// and deciding when a value is out of range happens wherever that decision is coded.
        /// </summary>
        public static string STR_THIS_VALUE_IS_OUT_OF_RANGE {
            get {
                return ResourceManager.GetString("STR_THIS_VALUE_IS_OUT_OF_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns the message text only and validates nothing. A missing entry gives null, so code
        /// that concatenates the result would silently show nothing for this part.
        /// </summary>
        public static string STR_THIS_VALUE_IS_REQUIRED {
            get {
                return ResourceManager.GetString("STR_THIS_VALUE_IS_REQUIRED", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key names a kind of number, but the getter counts no digits and formats nothing. It
        /// returns whatever text the resource entry holds.
        /// </summary>
        public static string STR_THREE_DIGIT_NUMBER {
            get {
                return ResourceManager.GetString("STR_THREE_DIGIT_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_THUMB_PRINT and STR_THUMBPRINT below are two separate keys, each looked up on its
        /// own. Editing one resource entry leaves the other's text unchanged, and a translation
        /// must be supplied for each.
        /// </summary>
        public static string STR_THUMB_PRINT {
            get {
                return ResourceManager.GetString("STR_THUMB_PRINT", resourceCulture);
            }
        }
        
        public static string STR_THUMBPRINT {
            get {
                return ResourceManager.GetString("STR_THUMBPRINT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The literal runs TIMESTAMPAUTHORITY together as one word. The resource entry must carry
        /// exactly this name for the lookup to find it.
        /// </summary>
        public static string STR_THUMBPRINT_OF_TIMESTAMPAUTHORITY {
            get {
                return ResourceManager.GetString("STR_THUMBPRINT_OF_TIMESTAMPAUTHORITY", resourceCulture);
            }
        }
        
        /// <summary>
        /// Weekday names are separate keys, with STR_TUESDAY and STR_WEDNESDAY below. Their
        /// language follows resourceCulture at the moment of the read. The getter does not consult
        /// any date or calendar setting.
        /// </summary>
        public static string STR_THURSDAY {
            get {
                return ResourceManager.GetString("STR_THURSDAY", resourceCulture);
            }
        }
        
        public static string STR_TIME {
            get {
                return ResourceManager.GetString("STR_TIME", resourceCulture);
            }
        }
        
        public static string STR_TIME_EVENT {
            get {
                return ResourceManager.GetString("STR_TIME_EVENT", resourceCulture);
            }
        }
        
        public static string STR_TIME_RECEIVED {
            get {
                return ResourceManager.GetString("STR_TIME_RECEIVED", resourceCulture);
            }
        }
        
        public static string STR_TIME_SENT {
            get {
                return ResourceManager.GetString("STR_TIME_SENT", resourceCulture);
            }
        }
        
        public static string STR_TIME_STARTED {
            get {
                return ResourceManager.GetString("STR_TIME_STARTED", resourceCulture);
            }
        }
        
        public static string STR_TIME_ZONE {
            get {
                return ResourceManager.GetString("STR_TIME_ZONE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns the entry's text as stored. The getter applies it to no TimeSpan, so any
        /// formatting with it is done by the code that reads it.
        /// </summary>
        public static string STR_TIMESPAN_FORMAT {
            get {
                return ResourceManager.GetString("STR_TIMESPAN_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        /// A label lookup only. No connection setting is read or written when this property is
        /// accessed.
        /// </summary>
        public static string STR_TNS_SERVICE_NAME {
            get {
                return ResourceManager.GetString("STR_TNS_SERVICE_NAME", resourceCulture);
            }
        }
        
        public static string STR_TODAY {
            get {
                return ResourceManager.GetString("STR_TODAY", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns label text only; nothing is counted here.
        /// </summary>
        public static string STR_TOKEN_COUNT {
            get {
                return ResourceManager.GetString("STR_TOKEN_COUNT", resourceCulture);
            }
        }
        
        public static string STR_TOOLBAR {
            get {
                return ResourceManager.GetString("STR_TOOLBAR", resourceCulture);
            }
        }
        
        public static string STR_TOOLBAR_SELECTION {
            get {
                return ResourceManager.GetString("STR_TOOLBAR_SELECTION", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_TRACK_STICKY_NOTE_HISTORY and STR_TRACK_STICKY_NOTES below are distinct keys with
        /// their own entries, even though their names differ by only a few words.
        /// </summary>
        public static string STR_TRACK_STICKY_NOTE_HISTORY {
            get {
                return ResourceManager.GetString("STR_TRACK_STICKY_NOTE_HISTORY", resourceCulture);
            }
        }
        
        public static string STR_TRACK_STICKY_NOTES {
            get {
                return ResourceManager.GetString("STR_TRACK_STICKY_NOTES", resourceCulture);
            }
        }
        
        public static string STR_TRANSFER {
            get {
                return ResourceManager.GetString("STR_TRANSFER", resourceCulture);
            }
        }
        
        public static string STR_TRANSFER_RECORDS_TO {
            get {
                return ResourceManager.GetString("STR_TRANSFER_RECORDS_TO", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns localized text, not a Boolean. bool.Parse accepts only "True" or "False" in any
        /// letter case, so parsing this value back would fail in any culture whose translation
        /// differs from those words.
        /// </summary>
        public static string STR_TRUE {
            get {
                return ResourceManager.GetString("STR_TRUE", resourceCulture);
            }
        }
        
        public static string STR_TRUST {
            get {
                return ResourceManager.GetString("STR_TRUST", resourceCulture);
            }
        }
        
        public static string STR_TRUSTEE {
            get {
                return ResourceManager.GetString("STR_TRUSTEE", resourceCulture);
            }
        }
        
        public static string STR_TRUSTEE_BELONG {
            get {
                return ResourceManager.GetString("STR_TRUSTEE_BELONG", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key describes a null condition, but the getter performs no null check. It only
        /// provides the message text for code that has already found the condition.
        /// </summary>
        public static string STR_TRUSTEEINFO_IS_NULL {
            get {
                return ResourceManager.GetString("STR_TRUSTEEINFO_IS_NULL", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns a label only. No lock is attempted or taken when this property is read.
        /// </summary>
        public static string STR_TRY_LOCK {
            get {
                return ResourceManager.GetString("STR_TRY_LOCK", resourceCulture);
            }
        }
        
        public static string STR_TUESDAY {
            get {
                return ResourceManager.GetString("STR_TUESDAY", resourceCulture);
            }
        }
        
        /// <summary>
        /// Language names such as this one and STR_VIETNAMESE are chosen by resourceCulture, not by
        /// the language they name. The text comes back in whatever language the current culture's
        /// entry holds.
        /// </summary>
        public static string STR_TURKISH {
            get {
                return ResourceManager.GetString("STR_TURKISH", resourceCulture);
            }
        }
        
        public static string STR_TYPE {
            get {
                return ResourceManager.GetString("STR_TYPE", resourceCulture);
            }
        }
        
        public static string STR_UNDER_THE_OBNEVIO_FILES_DIRECTORY {
            get {
                return ResourceManager.GetString("STR_UNDER_THE_OBNEVIO_FILES_DIRECTORY", resourceCulture);
            }
        }
        
        public static string STR_UNDO_CHECK_OUT {
            get {
                return ResourceManager.GetString("STR_UNDO_CHECK_OUT", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_UNDO_CHECK_OUT and STR_UNDO_CHECK_OUTS are separate entries, so the singular and
        /// plural wording are translated independently.
        /// </summary>
        public static string STR_UNDO_CHECK_OUTS {
            get {
                return ResourceManager.GetString("STR_UNDO_CHECK_OUTS", resourceCulture);
            }
        }
        
        public static string STR_UNDOCHECKOUT_HYPER {
            get {
                return ResourceManager.GetString("STR_UNDOCHECKOUT_HYPER", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_UNKNOW and STR_UNKNOWN below are different keys. A caller using one never receives
        /// the other's entry, and each needs its own translation to return non-null text.
        /// </summary>
        public static string STR_UNKNOW {
            get {
                return ResourceManager.GetString("STR_UNKNOW", resourceCulture);
            }
        }
        
        public static string STR_UNKNOWN {
            get {
                return ResourceManager.GetString("STR_UNKNOWN", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns display text, not a numeric sentinel. Code that stores an unlimited setting
        /// cannot compare against this value in a way that is independent of the culture.
        /// </summary>
        public static string STR_UNLIMITED {
            get {
                return ResourceManager.GetString("STR_UNLIMITED", resourceCulture);
            }
        }
        
        public static string STR_UNLOCK {
            get {
                return ResourceManager.GetString("STR_UNLOCK", resourceCulture);
            }
        }
        
        public static string STR_UNLOCK_REPOSITORY {
            get {
                return ResourceManager.GetString("STR_UNLOCK_REPOSITORY", resourceCulture);
            }
        }
        
        public static string STR_UNLOCK_SECURED_VOLUME {
            get {
                return ResourceManager.GetString("STR_UNLOCK_SECURED_VOLUME", resourceCulture);
            }
        }
        
        public static string STR_UNLOCKED {
            get {
                return ResourceManager.GetString("STR_UNLOCKED", resourceCulture);
            }
        }
        
        public static string STR_UNLOCKSECURE_HYPER {
            get {
                return ResourceManager.GetString("STR_UNLOCKSECURE_HYPER", resourceCulture);
            }
        }
        
        public static string STR_UNREGISTER {
            get {
                return ResourceManager.GetString("STR_UNREGISTER", resourceCulture);
            }
        }
        
        public static string STR_UNREGISTER_REPOSITORY {
            get {
                return ResourceManager.GetString("STR_UNREGISTER_REPOSITORY", resourceCulture);
            }
        }
        
        public static string STR_UNREGISTER_SERVER {
            get {
                return ResourceManager.GetString("STR_UNREGISTER_SERVER", resourceCulture);
            }
        }
        
        /// <summary>
        /// Supplies confirmation wording only. The getter shows no prompt and does not take part in
        /// unregistering anything.
        /// </summary>
        public static string STR_UNREGISTER_SERVER_CONFIRM {
            get {
                return ResourceManager.GetString("STR_UNREGISTER_SERVER_CONFIRM", resourceCulture);
            }
        }
        
        /// <summary>
        /// The success wording is returned as stored. Reading it has no bearing on whether any
        /// operation succeeded.
        /// </summary>
        public static string STR_UNREGISTER_SERVER_SUCCESSFULLY {
            get {
                return ResourceManager.GetString("STR_UNREGISTER_SERVER_SUCCESSFULLY", resourceCulture);
            }
        }
        
        public static string STR_UP {
            get {
                return ResourceManager.GetString("STR_UP", resourceCulture);
            }
        }
        
        /// <summary>
        /// The long key must match the resource entry character for character, or the lookup yields
        /// null.
        /// </summary>
        public static string STR_UPDATE_EXISTING_OBJECTS_OR_CREATE_NEW_OBJECTS {
            get {
                return ResourceManager.GetString("STR_UPDATE_EXISTING_OBJECTS_OR_CREATE_NEW_OBJECTS", resourceCulture);
            }
        }
        
        public static string STR_UPDATING_VOLUME {
            get {
                return ResourceManager.GetString("STR_UPDATING_VOLUME", resourceCulture);
            }
        }
        
        public static string STR_UPPERCASE_CHARACTERS {
            get {
                return ResourceManager.GetString("STR_UPPERCASE_CHARACTERS", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key names a format, but nothing here validates input against it. Only the entry's
        /// text is returned.
        /// </summary>
        public static string STR_URL_RFC_COMPLIANT_TIMESTAMP {
            get {
                return ResourceManager.GetString("STR_URL_RFC_COMPLIANT_TIMESTAMP", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like STR_US_SOCIAL_SECURITY_NUMBER below, this returns a label, with no pattern or check
        /// attached to it in the getter.
        /// </summary>
        public static string STR_US_PHONE_NUMBER {
            get {
                return ResourceManager.GetString("STR_US_PHONE_NUMBER", resourceCulture);
            }
        }
        
        public static string STR_US_SOCIAL_SECURITY_NUMBER {
            get {
                return ResourceManager.GetString("STR_US_SOCIAL_SECURITY_NUMBER", resourceCulture);
            }
        }
        
        public static string STR_USE_CUSTOMIZED_SETTINGS {
            get {
                return ResourceManager.GetString("STR_USE_CUSTOMIZED_SETTINGS", resourceCulture);
            }
        }
        
        public static string STR_USE_DEFAULT_DIRECTORY {
            get {
                return ResourceManager.GetString("STR_USE_DEFAULT_DIRECTORY", resourceCulture);
            }
        }
        
        public static string STR_USE_FIELD_VALUE {
            get {
                return ResourceManager.GetString("STR_USE_FIELD_VALUE", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_USE_GREGORIAN and STR_USE_HIJRI return option labels. Reading them changes no
        /// calendar used for dates.
        /// </summary>
        public static string STR_USE_GREGORIAN {
            get {
                return ResourceManager.GetString("STR_USE_GREGORIAN", resourceCulture);
            }
        }
        
        public static string STR_USE_HIJRI {
            get {
                return ResourceManager.GetString("STR_USE_HIJRI", resourceCulture);
            }
        }
        
        public static string STR_USE_LOCALE {
            get {
                return ResourceManager.GetString("STR_USE_LOCALE", resourceCulture);
            }
        }
        
        public static string STR_USE_PASSWORD {
            get {
                return ResourceManager.GetString("STR_USE_PASSWORD", resourceCulture);
            }
        }
        
        public static string STR_USE_PASSWORD_AUTHENTICATION {
            get {
                return ResourceManager.GetString("STR_USE_PASSWORD_AUTHENTICATION", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_USE_SLL is used exactly as written as the lookup key. The resource entry needs this
        /// same name, or the property returns null.
        /// </summary>
        public static string STR_USE_SLL {
            get {
                return ResourceManager.GetString("STR_USE_SLL", resourceCulture);
            }
        }
        
        public static string STR_USE_SQL_SERVER_AUTHENTICATION {
            get {
                return ResourceManager.GetString("STR_USE_SQL_SERVER_AUTHENTICATION", resourceCulture);
            }
        }
        
        public static string STR_USE_THIS_DIRECTORY {
            get {
                return ResourceManager.GetString("STR_USE_THIS_DIRECTORY", resourceCulture);
            }
        }
        
        public static string STR_USE_WINDOWS_AUTHENTICATION {
            get {
                return ResourceManager.GetString("STR_USE_WINDOWS_AUTHENTICATION", resourceCulture);
            }
        }
        
        public static string STR_USED_DISK_SPACE {
            get {
                return ResourceManager.GetString("STR_USED_DISK_SPACE", resourceCulture);
            }
        }
        
        public static string STR_USER {
            get {
                return ResourceManager.GetString("STR_USER", resourceCulture);
            }
        }
        
        public static string STR_USER_ALREADY_ADDED {
            get {
                return ResourceManager.GetString("STR_USER_ALREADY_ADDED", resourceCulture);
            }
        }
        
        public static string STR_USER_LIST {
            get {
                return ResourceManager.GetString("STR_USER_LIST", resourceCulture);
            }
        }
        
        public static string STR_USER_LOGIN {
            get {
                return ResourceManager.GetString("STR_USER_LOGIN", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_USER_NAME and STR_USER_NAME1 are two independent entries. They may hold the same or
        /// different wording, and each is translated on its own.
        /// </summary>
        public static string STR_USER_NAME {
            get {
                return ResourceManager.GetString("STR_USER_NAME", resourceCulture);
            }
        }
        
        public static string STR_USER_NAME1 {
            get {
                return ResourceManager.GetString("STR_USER_NAME1", resourceCulture);
            }
        }
        
        public static string STR_USERS {
            get {
                return ResourceManager.GetString("STR_USERS", resourceCulture);
            }
        }
        
        public static string STR_USING_TRUSTED_AUTHENTICATION_TO_LOGIN {
            get {
                return ResourceManager.GetString("STR_USING_TRUSTED_AUTHENTICATION_TO_LOGIN", resourceCulture);
            }
        }
        
        public static string STR_VALIDFROM {
            get {
                return ResourceManager.GetString("STR_VALIDFROM", resourceCulture);
            }
        }
        
        public static string STR_VALIDTO {
            get {
                return ResourceManager.GetString("STR_VALIDTO", resourceCulture);
            }
        }
        
        /// <summary>
        /// An entry whose value is the empty string comes back as an empty string. This differs
        /// from a missing entry, which comes back as null, so callers that test only one of the two
        /// cases treat them differently.
        /// </summary>
        public static string STR_VALUE_EMPTY {
            get {
                return ResourceManager.GetString("STR_VALUE_EMPTY", resourceCulture);
            }
        }
        
        public static string STR_VERIFY_PASSWORD {
            get {
                return ResourceManager.GetString("STR_VERIFY_PASSWORD", resourceCulture);
            }
        }
        
        public static string STR_VERIFY_POPUP {
            get {
                return ResourceManager.GetString("STR_VERIFY_POPUP", resourceCulture);
            }
        }
        
        public static string STR_VERIFYING_CHECKSUMS {
            get {
                return ResourceManager.GetString("STR_VERIFYING_CHECKSUMS", resourceCulture);
            }
        }
        
        public static string STR_VERSION {
            get {
                return ResourceManager.GetString("STR_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        /// The numbers in STR_VERSION_6, STR_VERSION_7 and STR_VERSION_8_OR_9 are part of the key
        /// text only. The getters compare no versions.
        /// </summary>
        public static string STR_VERSION_6 {
            get {
                return ResourceManager.GetString("STR_VERSION_6", resourceCulture);
            }
        }
        
        public static string STR_VERSION_7 {
            get {
                return ResourceManager.GetString("STR_VERSION_7", resourceCulture);
            }
        }
        
        public static string STR_VERSION_8_OR_9 {
            get {
                return ResourceManager.GetString("STR_VERSION_8_OR_9", resourceCulture);
            }
        }
        
        public static string STR_VERSION_LOWER {
            get {
                return ResourceManager.GetString("STR_VERSION_LOWER", resourceCulture);
            }
        }
        
        public static string STR_VERSION_NUMBER {
            get {
                return ResourceManager.GetString("STR_VERSION_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_VERSION_TRACKING and STR_VERSION_TRACKING_NOTE are separate entries, a label and a
        /// longer text, with no link between them in code.
        /// </summary>
        public static string STR_VERSION_TRACKING {
            get {
                return ResourceManager.GetString("STR_VERSION_TRACKING", resourceCulture);
            }
        }
        
        public static string STR_VERSION_TRACKING_NOTE {
            get {
                return ResourceManager.GetString("STR_VERSION_TRACKING_NOTE", resourceCulture);
            }
        }
        
        public static string STR_VIETNAMESE {
            get {
                return ResourceManager.GetString("STR_VIETNAMESE", resourceCulture);
            }
        }
        
        public static string STR_VIEW {
            get {
                return ResourceManager.GetString("STR_VIEW", resourceCulture);
            }
        }
        
        public static string STR_VIEW_ACCOUNT_DETAILS {
            get {
                return ResourceManager.GetString("STR_VIEW_ACCOUNT_DETAILS", resourceCulture);
            }
        }
        
        public static string STR_VIEW_ALL_TRUSTEES_ASSIGNED_THIS_TAG {
            get {
                return ResourceManager.GetString("STR_VIEW_ALL_TRUSTEES_ASSIGNED_THIS_TAG", resourceCulture);
            }
        }
        
        public static string STR_VIEW_EFFECTIVE_AUTHENTICATION {
            get {
                return ResourceManager.GetString("STR_VIEW_EFFECTIVE_AUTHENTICATION", resourceCulture);
            }
        }
        
        public static string STR_VIEW_EVENTS {
            get {
                return ResourceManager.GetString("STR_VIEW_EVENTS", resourceCulture);
            }
        }
        
        /// <summary>
        /// The returned text may contain placeholders meant to be filled in, but the getter fills
        /// in nothing. It returns the entry exactly as stored for the culture.
        /// </summary>
        public static string STR_VIEW_EVENTS_PARAMETER {
            get {
                return ResourceManager.GetString("STR_VIEW_EVENTS_PARAMETER", resourceCulture);
            }
        }
        
        public static string STR_VIEW_EXAMPLES {
            get {
                return ResourceManager.GetString("STR_VIEW_EXAMPLES", resourceCulture);
            }
        }
        
        public static string STR_VIEW_NAMED_USERS_MEMBERS {
            get {
                return ResourceManager.GetString("STR_VIEW_NAMED_USERS_MEMBERS", resourceCulture);
            }
        }
        
        public static string STR_VIEW_SUBSET {
            get {
                return ResourceManager.GetString("STR_VIEW_SUBSET", resourceCulture);
            }
        }
        
        public static string STR_VIEW_TAG_TRUSTEE {
            get {
                return ResourceManager.GetString("STR_VIEW_TAG_TRUSTEE", resourceCulture);
            }
        }
        
        public static string STR_VIEW_VOLUMES_ON {
            get {
                return ResourceManager.GetString("STR_VIEW_VOLUMES_ON", resourceCulture);
            }
        }
        
        public static string STR_VIEW_VOLUMES_ON_THIS_DISK {
            get {
                return ResourceManager.GetString("STR_VIEW_VOLUMES_ON_THIS_DISK", resourceCulture);
            }
        }
        
        public static string STR_VIEWEXTERNAL_HYPER {
            get {
                return ResourceManager.GetString("STR_VIEWEXTERNAL_HYPER", resourceCulture);
            }
        }
        
        public static string STR_VIEWSECURITY_HYPER {
            get {
                return ResourceManager.GetString("STR_VIEWSECURITY_HYPER", resourceCulture);
            }
        }
        
        public static string STR_VOLUME {
            get {
                return ResourceManager.GetString("STR_VOLUME", resourceCulture);
            }
        }
        
        /// <summary>
        /// Checksum warning texts such as this one and the LOGIC and UNCHECKSUM variants below are
        /// separate keys. Reading them runs no verification.
        /// </summary>
        public static string STR_VOLUME_CHECKSUM_WARNING {
            get {
                return ResourceManager.GetString("STR_VOLUME_CHECKSUM_WARNING", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_CONTENT_VERIFICATION {
            get {
                return ResourceManager.GetString("STR_VOLUME_CONTENT_VERIFICATION", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_ID {
            get {
                return ResourceManager.GetString("STR_VOLUME_ID", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_LOCATION {
            get {
                return ResourceManager.GetString("STR_VOLUME_LOCATION", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_LOGIC_CHECKSUM_WARNING {
            get {
                return ResourceManager.GetString("STR_VOLUME_LOGIC_CHECKSUM_WARNING", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_LOGIC_UNCHECKSUM_WARNING {
            get {
                return ResourceManager.GetString("STR_VOLUME_LOGIC_UNCHECKSUM_WARNING", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_NAME {
            get {
                return ResourceManager.GetString("STR_VOLUME_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_VOLUME_NAME_IS_EMPTY and STR_VOLUME_PATH_IS_EMPTY only supply messages. Neither
        /// getter inspects a name or a path.
        /// </summary>
        public static string STR_VOLUME_NAME_IS_EMPTY {
            get {
                return ResourceManager.GetString("STR_VOLUME_NAME_IS_EMPTY", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_PATH_IS_EMPTY {
            get {
                return ResourceManager.GetString("STR_VOLUME_PATH_IS_EMPTY", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_TYPE {
            get {
                return ResourceManager.GetString("STR_VOLUME_TYPE", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_UNCHECKSUM_WARNING {
            get {
                return ResourceManager.GetString("STR_VOLUME_UNCHECKSUM_WARNING", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_UPDATING {
            get {
                return ResourceManager.GetString("STR_VOLUME_UPDATING", resourceCulture);
            }
        }
        
        public static string STR_VOLUME_VIEW {
            get {
                return ResourceManager.GetString("STR_VOLUME_VIEW", resourceCulture);
            }
        }
        
        /// <summary>
        /// Another message for a null condition. As with STR_TRUSTEEINFO_IS_NULL, the getter itself
        /// checks nothing.
        /// </summary>
        public static string STR_VOLUMEINFO_IS_NULL {
            get {
                return ResourceManager.GetString("STR_VOLUMEINFO_IS_NULL", resourceCulture);
            }
        }
        
        public static string STR_VOLUMES {
            get {
                return ResourceManager.GetString("STR_VOLUMES", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key refers to a path, but the getter returns the entry's text and resolves no
        /// directory on disk.
        /// </summary>
        public static string STR_VOLUMES_FIXED_PATH {
            get {
                return ResourceManager.GetString("STR_VOLUMES_FIXED_PATH", resourceCulture);
            }
        }
        
        public static string STR_VOLUMES_REMOVABLE_PATH {
            get {
                return ResourceManager.GetString("STR_VOLUMES_REMOVABLE_PATH", resourceCulture);
            }
        }
        
        public static string STR_WARN_EXPIRATION {
            get {
                return ResourceManager.GetString("STR_WARN_EXPIRATION", resourceCulture);
            }
        }
        
        public static string STR_WARNING {
            get {
                return ResourceManager.GetString("STR_WARNING", resourceCulture);
            }
        }
        
        public static string STR_WARNING_ON_DELETE_TEMPLATE {
            get {
                return ResourceManager.GetString("STR_WARNING_ON_DELETE_TEMPLATE", resourceCulture);
            }
        }
        
        public static string STR_WARNING_THERE_ARE_USERS_LOGGED_INTO_THIS_REPOSITORY {
            get {
                return ResourceManager.GetString("STR_WARNING_THERE_ARE_USERS_LOGGED_INTO_THIS_REPOSITORY", resourceCulture);
            }
        }
        
        /// <summary>
        /// The literal joins WARNING and THERE with no separator. The entry name must keep that
        /// exact spelling for the lookup to succeed.
        /// </summary>
        public static string STR_WARNINGTHERE_IS_NO_WAY_TO_RETRIEVE_OR_UNSET_THE_ENCRYPTION_PASSWORD {
            get {
                return ResourceManager.GetString("STR_WARNINGTHERE_IS_NO_WAY_TO_RETRIEVE_OR_UNSET_THE_ENCRYPTION_PASSWORD", resourceCulture);
            }
        }
        
        public static string STR_WATERMARK {
            get {
                return ResourceManager.GetString("STR_WATERMARK", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_WATERMARK, STR_WATERMARK_TEXT and STR_WATERMARKS below are three distinct keys with
        /// independent translations.
        /// </summary>
        public static string STR_WATERMARK_TEXT {
            get {
                return ResourceManager.GetString("STR_WATERMARK_TEXT", resourceCulture);
            }
        }
        
        public static string STR_WATERMARKS {
            get {
                return ResourceManager.GetString("STR_WATERMARKS", resourceCulture);
            }
        }
        
        public static string STR_WE_ARE_UNABLE_TO_AT_THIS_MOMENT {
            get {
                return ResourceManager.GetString("STR_WE_ARE_UNABLE_TO_AT_THIS_MOMENT", resourceCulture);
            }
        }
        
        public static string STR_WEDNESDAY {
            get {
                return ResourceManager.GetString("STR_WEDNESDAY", resourceCulture);
            }
        }
        
        public static string STR_WEEKS {
            get {
                return ResourceManager.GetString("STR_WEEKS", resourceCulture);
            }
        }
        
        public static string STR_WELCOME_TO_THE_OBNEVIO_ADMINISTRATION_WEB_CONSOLE {
            get {
                return ResourceManager.GetString("STR_WELCOME_TO_THE_OBNEVIO_ADMINISTRATION_WEB_CONSOLE", resourceCulture);
            }
        }
        
        public static string STR_WHY_DO_I_NEED_TO_PROVIDE_THIS {
            get {
                return ResourceManager.GetString("STR_WHY_DO_I_NEED_TO_PROVIDE_THIS", resourceCulture);
            }
        }
        
        public static string STR_WHY_IT_WAS_INCLUDED {
            get {
                return ResourceManager.GetString("STR_WHY_IT_WAS_INCLUDED", resourceCulture);
            }
        }
        
        public static string STR_WHY_RIGHTS_ARE_GRANTED_OR_NOT_GRANTED {
            get {
                return ResourceManager.GetString("STR_WHY_RIGHTS_ARE_GRANTED_OR_NOT_GRANTED", resourceCulture);
            }
        }
        
        public static string STR_WIDTH {
            get {
                return ResourceManager.GetString("STR_WIDTH", resourceCulture);
            }
        }
        
        /// <summary>
        /// The 1 and 4000 appear only in the key name. This getter enforces no width, and any
        /// numbers shown to the user come from the entry's text, not from code.
        /// </summary>
        public static string STR_WIDTH_MUST_BE_BETWEEN_1_AND_4000_CHARACTERS {
            get {
                return ResourceManager.GetString("STR_WIDTH_MUST_BE_BETWEEN_1_AND_4000_CHARACTERS", resourceCulture);
            }
        }
        
        /// <summary>
        /// As with the previous key, 200 is part of the name only. No comparison is made here.
        /// </summary>
        public static string STR_WIDTH_MUST_BE_LESS_THAN_200 {
            get {
                return ResourceManager.GetString("STR_WIDTH_MUST_BE_LESS_THAN_200", resourceCulture);
            }
        }
        
        public static string STR_WINDOWS {
            get {
                return ResourceManager.GetString("STR_WINDOWS", resourceCulture);
            }
        }
        
        public static string STR_WINDOWS_ACCOUNT {
            get {
                return ResourceManager.GetString("STR_WINDOWS_ACCOUNT", resourceCulture);
            }
        }
        
        public static string STR_WINDOWS_ACCOUNT_LIST {
            get {
                return ResourceManager.GetString("STR_WINDOWS_ACCOUNT_LIST", resourceCulture);
            }
        }
        
        public static string STR_WINDOWS_ACCOUNTS {
            get {
                return ResourceManager.GetString("STR_WINDOWS_ACCOUNTS", resourceCulture);
            }
        }
        
        public static string STR_WINDOWS_AUTHENTICATION_LOGIN {
            get {
                return ResourceManager.GetString("STR_WINDOWS_AUTHENTICATION_LOGIN", resourceCulture);
            }
        }
        
        public static string STR_WINDOWS_GROUP {
            get {
                return ResourceManager.GetString("STR_WINDOWS_GROUP", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns a label only. No TLS or authentication setting is read or applied.
        /// </summary>
        public static string STR_WINDOWS_TLS {
            get {
                return ResourceManager.GetString("STR_WINDOWS_TLS", resourceCulture);
            }
        }
        
        public static string STR_WINDOWS_USER {
            get {
                return ResourceManager.GetString("STR_WINDOWS_USER", resourceCulture);
            }
        }
        
        public static string STR_WINDOWS_USERS_GROUPS {
            get {
                return ResourceManager.GetString("STR_WINDOWS_USERS_GROUPS", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_WORKERBURFFEREDPORT is used exactly as written as the lookup key. Like
        /// STR_WORKERSTREAMINGPORT below, it returns label text and no port value.
        /// </summary>
        public static string STR_WORKERBURFFEREDPORT {
            get {
                return ResourceManager.GetString("STR_WORKERBURFFEREDPORT", resourceCulture);
            }
        }
        
        public static string STR_WORKERSTREAMINGPORT {
            get {
                return ResourceManager.GetString("STR_WORKERSTREAMINGPORT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns question wording only. The getter neither asks the user nor replaces any
        /// password.
        /// </summary>
        public static string STR_WOULD_YOU_LIKE_TO_REPLACE_THE_CURRENT_PASSWORD {
            get {
                return ResourceManager.GetString("STR_WOULD_YOU_LIKE_TO_REPLACE_THE_CURRENT_PASSWORD", resourceCulture);
            }
        }
        
        public static string STR_WRITING_TO_FILE {
            get {
                return ResourceManager.GetString("STR_WRITING_TO_FILE", resourceCulture);
            }
        }
        
        public static string STR_YEAR_MONTH {
            get {
                return ResourceManager.GetString("STR_YEAR_MONTH", resourceCulture);
            }
        }
        
        public static string STR_YEARS {
            get {
                return ResourceManager.GetString("STR_YEARS", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_YES returns a localized label. Comparing it with user input is tied to the culture
        /// that was active when the text was read.
        /// </summary>
        public static string STR_YES {
            get {
                return ResourceManager.GetString("STR_YES", resourceCulture);
            }
        }
        
        public static string STR_YOU_HAVE_SUCCESSFULLY {
            get {
                return ResourceManager.GetString("STR_YOU_HAVE_SUCCESSFULLY", resourceCulture);
            }
        }
        
        public static string STR_YOUR_CREDENTIALS_ARE_NECESSARY_BECAUSE_KERBEROS_HAS_NOT_BEEN_CONFIGURED {
            get {
                return ResourceManager.GetString("STR_YOUR_CREDENTIALS_ARE_NECESSARY_BECAUSE_KERBEROS_HAS_NOT_BEEN_CONFIGURED", resourceCulture);
            }
        }
        
        /// <summary>
        /// STR_YOUR_LAST_LOGIN and STR_YOUR_LAST_LOGOUT return label text. No login or logout times
        /// are fetched here.
        /// </summary>
        public static string STR_YOUR_LAST_LOGIN {
            get {
                return ResourceManager.GetString("STR_YOUR_LAST_LOGIN", resourceCulture);
            }
        }
        
        public static string STR_YOUR_LAST_LOGOUT {
            get {
                return ResourceManager.GetString("STR_YOUR_LAST_LOGOUT", resourceCulture);
            }
        }
    }
}
