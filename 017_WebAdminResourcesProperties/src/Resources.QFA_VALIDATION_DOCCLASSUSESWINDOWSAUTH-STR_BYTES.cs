/*
 * Exposes localized text as read-only static string properties of the Resources partial class, one
 * property per resource key. Every getter makes the same single call, ResourceManager.GetString
 * with its key literal and resourceCulture, and returns the result unchanged. The getters hold no
 * state of their own and keep no copy of any string, so each read performs a fresh lookup. Because
 * the properties are static, every caller shares the same resourceCulture value. No getter depends
 * on another, so they can be read in any order.
 */
namespace WebAdminResources.Properties {
    public partial class Resources {
        
        /// <summary>
        /// Get-only static property with no backing field, so the class stores nothing here. Each
        /// read runs the lookup again rather than returning a cached value. Code that needs the
        /// same text many times in a loop pays for one lookup per read. Copying the value into a
        /// local avoids that, but the copy then no longer follows later changes to resourceCulture.
        /// </summary>
        public static string QFA_VALIDATION_DOCCLASSUSESWINDOWSAUTH {
            get {
                // The string literal, not the property name, selects the entry. Renaming the
                // property alone leaves the lookup unchanged, while editing the literal makes the
                // getter read a different key. Here the literal matches the property name
                // character for character, as it does in every getter in this class.
                return ResourceManager.GetString("QFA_VALIDATION_DOCCLASSUSESWINDOWSAUTH", resourceCulture);
            }
        }
        
        /// <summary>
        /// This property and the two below it (REQUIRELOGIN and USESWINDOWSAUTH) use three distinct
        /// keys that share a prefix. Each getter looks up only its own key. The code neither
        /// combines nor relates them, so any grouping a caller relies on comes from the caller, not
        /// from here.
        /// </summary>
        public static string QFA_VALIDATION_LFCECONFIRMDELETE {
            get {
                // There is no try/catch around the call. Any exception raised by GetString, for
                // example while resolving resources for the requested culture, reaches whoever
                // read the property.
                return ResourceManager.GetString("QFA_VALIDATION_LFCECONFIRMDELETE", resourceCulture);
            }
        }
        
        public static string QFA_VALIDATION_LFCEREQUIRELOGIN {
            get {
                // The result goes back as is: it is not trimmed, checked or replaced with a
                // default. If the lookup yields null or an empty string, the caller receives
                // exactly that and must be ready for it before using the value, for example in
                // concatenation or formatting.
                return ResourceManager.GetString("QFA_VALIDATION_LFCEREQUIRELOGIN", resourceCulture);
            }
        }
        
        public static string QFA_VALIDATION_LFCEUSESWINDOWSAUTH {
            get {
                // resourceCulture is read at the moment of each call, not captured when the class
                // is loaded. If resourceCulture changes between two reads of this property, the
                // second read looks up the key under the new value. A string saved from the first
                // read keeps the old text.
                return ResourceManager.GetString("QFA_VALIDATION_LFCEUSESWINDOWSAUTH", resourceCulture);
            }
        }
        
        public static string QFA_VALIDATION_NOUNIDENTIFIEDDOCSSETTINGS {
            get {
                // The getter applies no string formatting. If the stored text carries
                // placeholders, filling them is the caller's job, for example with string.Format
                // on the returned value and the caller's own arguments.
                return ResourceManager.GetString("QFA_VALIDATION_NOUNIDENTIFIEDDOCSSETTINGS", resourceCulture);
            }
        }
        
        public static string QFA_VALIDATION_SCANNERENGINE {
            get {
                // Like every getter here, this one only reads shared members and writes nothing.
                // Running it does not change any value the other properties depend on, so the
                // order of reads never affects their results.
                return ResourceManager.GetString("QFA_VALIDATION_SCANNERENGINE", resourceCulture);
            }
        }
        
        public static string QFA_VALIDATION_SESSIONHASSCRIPTS {
            get {
                return ResourceManager.GetString("QFA_VALIDATION_SESSIONHASSCRIPTS", resourceCulture);
            }
        }
        
        public static string QFA_VALIDATION_UNIDENTIFIEDDOCSREQUIRESLOGIN {
            get {
                return ResourceManager.GetString("QFA_VALIDATION_UNIDENTIFIEDDOCSREQUIRESLOGIN", resourceCulture);
            }
        }
        
        public static string QFA_VALIDATION_UNKNOWN {
            get {
                return ResourceManager.GetString("QFA_VALIDATION_UNKNOWN", resourceCulture);
            }
        }
        
        /// <summary>
        /// A single abbreviated day key. No code here ties it to the other day-related keys,
        /// derives it from a date or computes it per culture. Whatever text the lookup yields is
        /// the whole result.
        /// </summary>
        public static string QFA_WEDNESDAY_ABB {
            get {
                return ResourceManager.GetString("QFA_WEDNESDAY_ABB", resourceCulture);
            }
        }
        
        /// <summary>
        /// One key, returned as one string. The getter does not split it into parts, so code that
        /// needs separate items must parse the returned text itself.
        /// </summary>
        public static string QFA_WEEKDAYS {
            get {
                return ResourceManager.GetString("QFA_WEEKDAYS", resourceCulture);
            }
        }
        
        public static string QFA_WEEKLY_ON {
            get {
                return ResourceManager.GetString("QFA_WEEKLY_ON", resourceCulture);
            }
        }
        
        /// <summary>
        /// FIRST, FOURTH, SECOND and THIRD are declared in this order, but nothing in the code
        /// assigns them positions or numbers. A caller that needs them in week order must map each
        /// property to its position explicitly rather than rely on declaration order.
        /// </summary>
        public static string QFA_WHICHWEEK_FIRST {
            get {
                return ResourceManager.GetString("QFA_WHICHWEEK_FIRST", resourceCulture);
            }
        }
        
        public static string QFA_WHICHWEEK_FOURTH {
            get {
                return ResourceManager.GetString("QFA_WHICHWEEK_FOURTH", resourceCulture);
            }
        }
        
        public static string QFA_WHICHWEEK_SECOND {
            get {
                return ResourceManager.GetString("QFA_WHICHWEEK_SECOND", resourceCulture);
            }
        }
        
        public static string QFA_WHICHWEEK_THIRD {
            get {
                return ResourceManager.GetString("QFA_WHICHWEEK_THIRD", resourceCulture);
            }
        }
        
        /// <summary>
        /// Declared public static, so any code that can see the Resources class can read this text
        /// without an instance. There is no access check in the getter itself.
        /// </summary>
        public static string QFA_WRONG_SESSION_PASSWORD {
            get {
                return ResourceManager.GetString("QFA_WRONG_SESSION_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key literal is longer than most here, but the lookup works the same way. The whole
        /// literal is compared as one key, and no part of it is parsed or used to build the result.
        /// </summary>
        public static string STR_A_COPY_OF_THIS_VOLUME_WILL_BE_MADE {
            get {
                return ResourceManager.GetString("STR_A_COPY_OF_THIS_VOLUME_WILL_BE_MADE", resourceCulture);
            }
        }
        
        public static string STR_ABOUT {
            get {
                return ResourceManager.GetString("STR_ABOUT", resourceCulture);
            }
        }
        
        public static string STR_ABOUT_DIALOG_SPECIFICATION {
            get {
                return ResourceManager.GetString("STR_ABOUT_DIALOG_SPECIFICATION", resourceCulture);
            }
        }
        
        public static string STR_ACCESS_DENIED {
            get {
                return ResourceManager.GetString("STR_ACCESS_DENIED", resourceCulture);
            }
        }
        
        public static string STR_ACCESS_TYPE {
            get {
                return ResourceManager.GetString("STR_ACCESS_TYPE", resourceCulture);
            }
        }
        
        public static string STR_ACCESSION {
            get {
                return ResourceManager.GetString("STR_ACCESSION", resourceCulture);
            }
        }
        
        public static string STR_ACCOUNT_BELONGS_TO_THESE_GROUPS {
            get {
                return ResourceManager.GetString("STR_ACCOUNT_BELONGS_TO_THESE_GROUPS", resourceCulture);
            }
        }
        
        public static string STR_ACCOUNT_ID_IS_NULL {
            get {
                return ResourceManager.GetString("STR_ACCOUNT_ID_IS_NULL", resourceCulture);
            }
        }
        
        public static string STR_ACCOUNT_IS_NOT_ADMIN {
            get {
                return ResourceManager.GetString("STR_ACCOUNT_IS_NOT_ADMIN", resourceCulture);
            }
        }
        
        public static string STR_ACCOUNT_LOCKOUT {
            get {
                return ResourceManager.GetString("STR_ACCOUNT_LOCKOUT", resourceCulture);
            }
        }
        
        public static string STR_ACCOUNT_LOGIN {
            get {
                return ResourceManager.GetString("STR_ACCOUNT_LOGIN", resourceCulture);
            }
        }
        
        public static string STR_ACCOUNT_NAME {
            get {
                return ResourceManager.GetString("STR_ACCOUNT_NAME", resourceCulture);
            }
        }
        
        public static string STR_ACCOUNT_NAME_CANNOT_BE_EMPTY {
            get {
                return ResourceManager.GetString("STR_ACCOUNT_NAME_CANNOT_BE_EMPTY", resourceCulture);
            }
        }
        
        public static string STR_ACCOUNT_PWD_LDAP_SERVER {
            get {
                return ResourceManager.GetString("STR_ACCOUNT_PWD_LDAP_SERVER", resourceCulture);
            }
        }
        
        public static string STR_ACCOUNT_STATUS {
            get {
                return ResourceManager.GetString("STR_ACCOUNT_STATUS", resourceCulture);
            }
        }
        
        public static string STR_ACCOUNTS {
            get {
                return ResourceManager.GetString("STR_ACCOUNTS", resourceCulture);
            }
        }
        
        public static string STR_ACCOUNTS_BELONG {
            get {
                return ResourceManager.GetString("STR_ACCOUNTS_BELONG", resourceCulture);
            }
        }
        
        public static string STR_ACTION {
            get {
                return ResourceManager.GetString("STR_ACTION", resourceCulture);
            }
        }
        
        public static string STR_ACTION_PLEASE_CHECK_THE_EVENT_VIEWER {
            get {
                return ResourceManager.GetString("STR_ACTION_PLEASE_CHECK_THE_EVENT_VIEWER", resourceCulture);
            }
        }
        
        public static string STR_ACTIVE {
            get {
                return ResourceManager.GetString("STR_ACTIVE", resourceCulture);
            }
        }
        
        public static string STR_ACTIVE_DIRECTORY {
            get {
                return ResourceManager.GetString("STR_ACTIVE_DIRECTORY", resourceCulture);
            }
        }
        
        public static string STR_ADD {
            get {
                return ResourceManager.GetString("STR_ADD", resourceCulture);
            }
        }
        
        public static string STR_ADD_A_REINDEX_TASK {
            get {
                return ResourceManager.GetString("STR_ADD_A_REINDEX_TASK", resourceCulture);
            }
        }
        
        public static string STR_ADD_ATTRIBUTE {
            get {
                return ResourceManager.GetString("STR_ADD_ATTRIBUTE", resourceCulture);
            }
        }
        
        public static string STR_ADD_BLANK_TO_THE_LIST {
            get {
                return ResourceManager.GetString("STR_ADD_BLANK_TO_THE_LIST", resourceCulture);
            }
        }
        
        public static string STR_ADD_CLASSIFICATION_LEVEL {
            get {
                return ResourceManager.GetString("STR_ADD_CLASSIFICATION_LEVEL", resourceCulture);
            }
        }
        
        public static string STR_ADD_CUTOFF_INSTRUCTION {
            get {
                return ResourceManager.GetString("STR_ADD_CUTOFF_INSTRUCTION", resourceCulture);
            }
        }
        
        public static string STR_ADD_CYCLE_DEFINITION {
            get {
                return ResourceManager.GetString("STR_ADD_CYCLE_DEFINITION", resourceCulture);
            }
        }
        
        public static string STR_ADD_DOCUMENT_RELATIONSHIP {
            get {
                return ResourceManager.GetString("STR_ADD_DOCUMENT_RELATIONSHIP", resourceCulture);
            }
        }
        
        public static string STR_ADD_EVENT {
            get {
                return ResourceManager.GetString("STR_ADD_EVENT", resourceCulture);
            }
        }
        
        public static string STR_ADD_FIELD {
            get {
                return ResourceManager.GetString("STR_ADD_FIELD", resourceCulture);
            }
        }
        
        public static string STR_ADD_FILES {
            get {
                return ResourceManager.GetString("STR_ADD_FILES", resourceCulture);
            }
        }
        
        public static string STR_ADD_HYPER {
            get {
                return ResourceManager.GetString("STR_ADD_HYPER", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key literal keeps the name exactly as written. Looking up any variant spelling would
        /// select a different entry, so the literal must stay in step with the stored key name.
        /// </summary>
        public static string STR_ADD_OBNEVIO_GROUPS {
            get {
                return ResourceManager.GetString("STR_ADD_OBNEVIO_GROUPS", resourceCulture);
            }
        }
        
        public static string STR_ADD_OBNEVIO_USERS {
            get {
                return ResourceManager.GetString("STR_ADD_OBNEVIO_USERS", resourceCulture);
            }
        }
        
        /// <summary>
        /// This property is declared after the OBNEVIO pair even though its name would sort
        /// earlier. Declaration order has no effect on lookups, so entries can sit anywhere within
        /// the partial class without changing what any getter returns.
        /// </summary>
        public static string STR_ADD_LDAP_ACCOUNTS {
            get {
                return ResourceManager.GetString("STR_ADD_LDAP_ACCOUNTS", resourceCulture);
            }
        }
        
        public static string STR_ADD_LOCATION {
            get {
                return ResourceManager.GetString("STR_ADD_LOCATION", resourceCulture);
            }
        }
        
        public static string STR_ADD_NAMED_ACCOUNT {
            get {
                return ResourceManager.GetString("STR_ADD_NAMED_ACCOUNT", resourceCulture);
            }
        }
        
        public static string STR_ADD_NAMED_DEVICE {
            get {
                return ResourceManager.GetString("STR_ADD_NAMED_DEVICE", resourceCulture);
            }
        }
        
        public static string STR_ADD_NAMED_USER_HYPER {
            get {
                return ResourceManager.GetString("STR_ADD_NAMED_USER_HYPER", resourceCulture);
            }
        }
        
        public static string STR_ADD_NODE {
            get {
                return ResourceManager.GetString("STR_ADD_NODE", resourceCulture);
            }
        }
        
        public static string STR_ADD_NOT_SUPPORT {
            get {
                return ResourceManager.GetString("STR_ADD_NOT_SUPPORT", resourceCulture);
            }
        }
        
        public static string STR_ADD_RECIPIENT {
            get {
                return ResourceManager.GetString("STR_ADD_RECIPIENT", resourceCulture);
            }
        }
        
        public static string STR_ADD_REMOVE_COLUMNS {
            get {
                return ResourceManager.GetString("STR_ADD_REMOVE_COLUMNS", resourceCulture);
            }
        }
        
        public static string STR_ADD_REMOVE_LOG_SERVER {
            get {
                return ResourceManager.GetString("STR_ADD_REMOVE_LOG_SERVER", resourceCulture);
            }
        }
        
        public static string STR_ADD_RETENTION_SCHEDULE {
            get {
                return ResourceManager.GetString("STR_ADD_RETENTION_SCHEDULE", resourceCulture);
            }
        }
        
        public static string STR_ADD_TAG {
            get {
                return ResourceManager.GetString("STR_ADD_TAG", resourceCulture);
            }
        }
        
        public static string STR_ADD_TEMPLATE {
            get {
                return ResourceManager.GetString("STR_ADD_TEMPLATE", resourceCulture);
            }
        }
        
        public static string STR_ADD_TO_NAMEDUSER_LIST {
            get {
                return ResourceManager.GetString("STR_ADD_TO_NAMEDUSER_LIST", resourceCulture);
            }
        }
        
        public static string STR_ADD_TRUSTEE {
            get {
                return ResourceManager.GetString("STR_ADD_TRUSTEE", resourceCulture);
            }
        }
        
        public static string STR_ADD_WINDOWS_ACCOUNTS {
            get {
                return ResourceManager.GetString("STR_ADD_WINDOWS_ACCOUNTS", resourceCulture);
            }
        }
        
        public static string STR_ADDRESS {
            get {
                return ResourceManager.GetString("STR_ADDRESS", resourceCulture);
            }
        }
        
        public static string STR_ADMIN_CURRENT_VERSION {
            get {
                return ResourceManager.GetString("STR_ADMIN_CURRENT_VERSION", resourceCulture);
            }
        }
        
        public static string STR_ADMIN_GUIDE {
            get {
                return ResourceManager.GetString("STR_ADMIN_GUIDE", resourceCulture);
            }
        }
        
        public static string STR_AFTER_ENABLING_FUNCTIONALITY {
            get {
                return ResourceManager.GetString("STR_AFTER_ENABLING_FUNCTIONALITY", resourceCulture);
            }
        }
        
        public static string STR_AGE_LIMITS_ON_RECYCLED_ITEMS {
            get {
                return ResourceManager.GetString("STR_AGE_LIMITS_ON_RECYCLED_ITEMS", resourceCulture);
            }
        }
        
        public static string STR_ALERT {
            get {
                return ResourceManager.GetString("STR_ALERT", resourceCulture);
            }
        }
        
        public static string STR_ALIAS {
            get {
                return ResourceManager.GetString("STR_ALIAS", resourceCulture);
            }
        }
        
        public static string STR_ALL {
            get {
                return ResourceManager.GetString("STR_ALL", resourceCulture);
            }
        }
        
        /// <summary>
        /// The digit is only part of the key name. The code computes no count from it and
        /// substitutes nothing into the text.
        /// </summary>
        public static string STR_ALL_3_EVENTS {
            get {
                return ResourceManager.GetString("STR_ALL_3_EVENTS", resourceCulture);
            }
        }
        
        public static string STR_ALL_EVENTS {
            get {
                return ResourceManager.GetString("STR_ALL_EVENTS", resourceCulture);
            }
        }
        
        public static string STR_ALL_FULL_TEXT_INDEX_INFORMATION_WILL_BE_LOST {
            get {
                return ResourceManager.GetString("STR_ALL_FULL_TEXT_INDEX_INFORMATION_WILL_BE_LOST", resourceCulture);
            }
        }
        
        public static string STR_ALL_ITEMS {
            get {
                return ResourceManager.GetString("STR_ALL_ITEMS", resourceCulture);
            }
        }
        
        public static string STR_ALL_RIGHTS_RESERVED {
            get {
                return ResourceManager.GetString("STR_ALL_RIGHTS_RESERVED", resourceCulture);
            }
        }
        
        public static string STR_ALL_SESSIONS {
            get {
                return ResourceManager.GetString("STR_ALL_SESSIONS", resourceCulture);
            }
        }
        
        public static string STR_ALLOW {
            get {
                return ResourceManager.GetString("STR_ALLOW", resourceCulture);
            }
        }
        
        public static string STR_ALLOW_ACCESS {
            get {
                return ResourceManager.GetString("STR_ALLOW_ACCESS", resourceCulture);
            }
        }
        
        public static string STR_ALLOW_ALL {
            get {
                return ResourceManager.GetString("STR_ALLOW_ALL", resourceCulture);
            }
        }
        
        public static string STR_ALLOW_MULTIPLE_VALUES {
            get {
                return ResourceManager.GetString("STR_ALLOW_MULTIPLE_VALUES", resourceCulture);
            }
        }
        
        public static string STR_ALLOW_NODE_TO_EXECUTE_TASKS {
            get {
                return ResourceManager.GetString("STR_ALLOW_NODE_TO_EXECUTE_TASKS", resourceCulture);
            }
        }
        
        public static string STR_ALLOW_PASSWORD {
            get {
                return ResourceManager.GetString("STR_ALLOW_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and STR_ALREADY_EXISTS_IN_THIS_COLLECTION below differ by one letter and are
        /// two separate lookups. Each getter reads only its own literal, and changing one leaves
        /// the other untouched. Callers get whichever text belongs to the property they name.
        /// </summary>
        public static string STR_ALREADY_EXIST_IN_THIS_COLLECTION {
            get {
                return ResourceManager.GetString("STR_ALREADY_EXIST_IN_THIS_COLLECTION", resourceCulture);
            }
        }
        
        /// <summary>
        /// The companion key to the property above. The two getters share no code path beyond the
        /// common GetString call, and their results are independent.
        /// </summary>
        public static string STR_ALREADY_EXISTS_IN_THIS_COLLECTION {
            get {
                return ResourceManager.GetString("STR_ALREADY_EXISTS_IN_THIS_COLLECTION", resourceCulture);
            }
        }
        
        public static string STR_ALTERNATE_INSTRUCTIONS {
            get {
                return ResourceManager.GetString("STR_ALTERNATE_INSTRUCTIONS", resourceCulture);
            }
        }
        
        public static string STR_ALWAYS_CREATE_NEW_OBJECT {
            get {
                return ResourceManager.GetString("STR_ALWAYS_CREATE_NEW_OBJECT", resourceCulture);
            }
        }
        
        public static string STR_ALWAYS_INDEX_ON_DOCUMENT_CREATION {
            get {
                return ResourceManager.GetString("STR_ALWAYS_INDEX_ON_DOCUMENT_CREATION", resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses the literal exactly as spelled, so the text comes from the entry with
        /// this precise name.
        /// </summary>
        public static string STR_AN_ERROR_OCCURED {
            get {
                return ResourceManager.GetString("STR_AN_ERROR_OCCURED", resourceCulture);
            }
        }
        
        public static string STR_AND {
            get {
                return ResourceManager.GetString("STR_AND", resourceCulture);
            }
        }
        
        public static string STR_ANY_LOCATION {
            get {
                return ResourceManager.GetString("STR_ANY_LOCATION", resourceCulture);
            }
        }
        
        /// <summary>
        /// As with every getter, the literal must match the stored key exactly. Changing even one
        /// letter of it makes the call look up a key of a different name.
        /// </summary>
        public static string STR_APPEND_SEVERS_TO_XML_FILE {
            get {
                return ResourceManager.GetString("STR_APPEND_SEVERS_TO_XML_FILE", resourceCulture);
            }
        }
        
        public static string STR_APPLICATION {
            get {
                return ResourceManager.GetString("STR_APPLICATION", resourceCulture);
            }
        }
        
        public static string STR_APPLY {
            get {
                return ResourceManager.GetString("STR_APPLY", resourceCulture);
            }
        }
        
        public static string STR_APPLY_EMAIL_FIELDS_TO_ATTACHMENTS {
            get {
                return ResourceManager.GetString("STR_APPLY_EMAIL_FIELDS_TO_ATTACHMENTS", resourceCulture);
            }
        }
        
        public static string STR_APRIL {
            get {
                return ResourceManager.GetString("STR_APRIL", resourceCulture);
            }
        }
        
        public static string STR_ARABIC {
            get {
                return ResourceManager.GetString("STR_ARABIC", resourceCulture);
            }
        }
        
        public static string STR_ARCHIVAL_LOCATION {
            get {
                return ResourceManager.GetString("STR_ARCHIVAL_LOCATION", resourceCulture);
            }
        }
        
        public static string STR_ARCHIVAL_LOCATION_CANNOT_BE_EMPTY {
            get {
                return ResourceManager.GetString("STR_ARCHIVAL_LOCATION_CANNOT_BE_EMPTY", resourceCulture);
            }
        }
        
        public static string STR_ARE_NOW_ON_THE {
            get {
                return ResourceManager.GetString("STR_ARE_NOW_ON_THE", resourceCulture);
            }
        }
        
        public static string STR_ARE_YOU_SURE_STOP_INDEX_SERVER {
            get {
                return ResourceManager.GetString("STR_ARE_YOU_SURE_STOP_INDEX_SERVER", resourceCulture);
            }
        }
        
        public static string STR_ARE_YOU_SURE_STOP_SERVER {
            get {
                return ResourceManager.GetString("STR_ARE_YOU_SURE_STOP_SERVER", resourceCulture);
            }
        }
        
        public static string STR_ARGUMENT_INVALID {
            get {
                return ResourceManager.GetString("STR_ARGUMENT_INVALID", resourceCulture);
            }
        }
        
        public static string STR_ASCENDING {
            get {
                return ResourceManager.GetString("STR_ASCENDING", resourceCulture);
            }
        }
        
        public static string STR_ASSIGN_DEFAULT_DOCUMENT_OWNERSHIP_DURING_CREATION {
            get {
                return ResourceManager.GetString("STR_ASSIGN_DEFAULT_DOCUMENT_OWNERSHIP_DURING_CREATION", resourceCulture);
            }
        }
        
        public static string STR_ASSIGN_RIGHTS {
            get {
                return ResourceManager.GetString("STR_ASSIGN_RIGHTS", resourceCulture);
            }
        }
        
        public static string STR_ASSIGN_TAGS {
            get {
                return ResourceManager.GetString("STR_ASSIGN_TAGS", resourceCulture);
            }
        }
        
        public static string STR_ASSIGNED {
            get {
                return ResourceManager.GetString("STR_ASSIGNED", resourceCulture);
            }
        }
        
        public static string STR_ASSIGNED_FIELD_TEMPLATES {
            get {
                return ResourceManager.GetString("STR_ASSIGNED_FIELD_TEMPLATES", resourceCulture);
            }
        }
        
        public static string STR_ASSIGNED_RIGHTS_OF {
            get {
                return ResourceManager.GetString("STR_ASSIGNED_RIGHTS_OF", resourceCulture);
            }
        }
        
        public static string STR_ASSIGNED_TEMPLATES {
            get {
                return ResourceManager.GetString("STR_ASSIGNED_TEMPLATES", resourceCulture);
            }
        }
        
        public static string STR_ASSOCIATED_FIELD_MANY {
            get {
                return ResourceManager.GetString("STR_ASSOCIATED_FIELD_MANY", resourceCulture);
            }
        }
        
        public static string STR_ASSOCIATED_FIELD_SINGLE {
            get {
                return ResourceManager.GetString("STR_ASSOCIATED_FIELD_SINGLE", resourceCulture);
            }
        }
        
        public static string STR_ASSOCIATED_TRUSTEE {
            get {
                return ResourceManager.GetString("STR_ASSOCIATED_TRUSTEE", resourceCulture);
            }
        }
        
        public static string STR_ATTACH {
            get {
                return ResourceManager.GetString("STR_ATTACH", resourceCulture);
            }
        }
        
        public static string STR_ATTACH_EXPORTED_VOLUME {
            get {
                return ResourceManager.GetString("STR_ATTACH_EXPORTED_VOLUME", resourceCulture);
            }
        }
        
        public static string STR_ATTACH_HYPER {
            get {
                return ResourceManager.GetString("STR_ATTACH_HYPER", resourceCulture);
            }
        }
        
        public static string STR_ATTACH_VOLUME {
            get {
                return ResourceManager.GetString("STR_ATTACH_VOLUME", resourceCulture);
            }
        }
        
        public static string STR_ATTACHING_VOLUME {
            get {
                return ResourceManager.GetString("STR_ATTACHING_VOLUME", resourceCulture);
            }
        }
        
        public static string STR_ATTACHMENT_FILES_CHECKED {
            get {
                return ResourceManager.GetString("STR_ATTACHMENT_FILES_CHECKED", resourceCulture);
            }
        }
        
        public static string STR_ATTACHMENT_FILES_MISMATCHES {
            get {
                return ResourceManager.GetString("STR_ATTACHMENT_FILES_MISMATCHES", resourceCulture);
            }
        }
        
        public static string STR_ATTACHMENT_FILES_MISSING_CHECKSUM {
            get {
                return ResourceManager.GetString("STR_ATTACHMENT_FILES_MISSING_CHECKSUM", resourceCulture);
            }
        }
        
        public static string STR_ATTACHMENT_FILES_MISSING_DATA {
            get {
                return ResourceManager.GetString("STR_ATTACHMENT_FILES_MISSING_DATA", resourceCulture);
            }
        }
        
        public static string STR_ATTACHMENTS {
            get {
                return ResourceManager.GetString("STR_ATTACHMENTS", resourceCulture);
            }
        }
        
        public static string STR_ATTRIBUTE_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("STR_ATTRIBUTE_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        public static string STR_ATTRIBUTE_IMPORT_CONTINUE {
            get {
                return ResourceManager.GetString("STR_ATTRIBUTE_IMPORT_CONTINUE", resourceCulture);
            }
        }
        
        public static string STR_ATTRIBUTE_IMPORT_EXIST_HANDLER {
            get {
                return ResourceManager.GetString("STR_ATTRIBUTE_IMPORT_EXIST_HANDLER", resourceCulture);
            }
        }
        
        public static string STR_ATTRIBUTE_IMPORT_REPLACE {
            get {
                return ResourceManager.GetString("STR_ATTRIBUTE_IMPORT_REPLACE", resourceCulture);
            }
        }
        
        public static string STR_ATTRIBUTE_IMPORT_RETAIN {
            get {
                return ResourceManager.GetString("STR_ATTRIBUTE_IMPORT_RETAIN", resourceCulture);
            }
        }
        
        public static string STR_ATTRIBUTE_IMPORT_STOP {
            get {
                return ResourceManager.GetString("STR_ATTRIBUTE_IMPORT_STOP", resourceCulture);
            }
        }
        
        public static string STR_ATTRIBUTE_STORE {
            get {
                return ResourceManager.GetString("STR_ATTRIBUTE_STORE", resourceCulture);
            }
        }
        
        public static string STR_ATTRIBUTES {
            get {
                return ResourceManager.GetString("STR_ATTRIBUTES", resourceCulture);
            }
        }
        
        public static string STR_AUDIT_EVENTS {
            get {
                return ResourceManager.GetString("STR_AUDIT_EVENTS", resourceCulture);
            }
        }
        
        public static string STR_AUDIT_LOG_PATH {
            get {
                return ResourceManager.GetString("STR_AUDIT_LOG_PATH", resourceCulture);
            }
        }
        
        public static string STR_AUDITING {
            get {
                return ResourceManager.GetString("STR_AUDITING", resourceCulture);
            }
        }
        
        public static string STR_AUGUST {
            get {
                return ResourceManager.GetString("STR_AUGUST", resourceCulture);
            }
        }
        
        public static string STR_AUTHENTICATION {
            get {
                return ResourceManager.GetString("STR_AUTHENTICATION", resourceCulture);
            }
        }
        
        public static string STR_AUTHENTICATION_FOR_WINDOWS {
            get {
                return ResourceManager.GetString("STR_AUTHENTICATION_FOR_WINDOWS", resourceCulture);
            }
        }
        
        public static string STR_AUTHENTICATION_MODE_COLON {
            get {
                return ResourceManager.GetString("STR_AUTHENTICATION_MODE_COLON", resourceCulture);
            }
        }
        
        public static string STR_AUTO_DETECT {
            get {
                return ResourceManager.GetString("STR_AUTO_DETECT", resourceCulture);
            }
        }
        
        public static string STR_AUTOINDEX {
            get {
                return ResourceManager.GetString("STR_AUTOINDEX", resourceCulture);
            }
        }
        
        public static string STR_AUTOMATICALLY_COMPRESS_ROLLEDOVER_AUDIT_LOGS {
            get {
                return ResourceManager.GetString("STR_AUTOMATICALLY_COMPRESS_ROLLEDOVER_AUDIT_LOGS", resourceCulture);
            }
        }
        
        public static string STR_AUTOMATICALLY_CREATE_A_NEW_VOLUME_WHEN_SIZE_LIMIT_REACHED {
            get {
                return ResourceManager.GetString("STR_AUTOMATICALLY_CREATE_A_NEW_VOLUME_WHEN_SIZE_LIMIT_REACHED", resourceCulture);
            }
        }
        
        public static string STR_AUTOMATICALLY_LOG_IN_IN_THE_FUTURE {
            get {
                return ResourceManager.GetString("STR_AUTOMATICALLY_LOG_IN_IN_THE_FUTURE", resourceCulture);
            }
        }
        
        public static string STR_AVAILABLE_COLUMNS {
            get {
                return ResourceManager.GetString("STR_AVAILABLE_COLUMNS", resourceCulture);
            }
        }
        
        public static string STR_AVAILABLE_DISK_SPACE {
            get {
                return ResourceManager.GetString("STR_AVAILABLE_DISK_SPACE", resourceCulture);
            }
        }
        
        public static string STR_AVAILABLE_GROUPS {
            get {
                return ResourceManager.GetString("STR_AVAILABLE_GROUPS", resourceCulture);
            }
        }
        
        public static string STR_AVAILABLE_TRUSTEE {
            get {
                return ResourceManager.GetString("STR_AVAILABLE_TRUSTEE", resourceCulture);
            }
        }
        
        public static string STR_BACK {
            get {
                return ResourceManager.GetString("STR_BACK", resourceCulture);
            }
        }
        
        public static string STR_BACK_TO_FIELD_LIST {
            get {
                return ResourceManager.GetString("STR_BACK_TO_FIELD_LIST", resourceCulture);
            }
        }
        
        public static string STR_BACK_TO_OBNEVIO_GROUPS_LIST {
            get {
                return ResourceManager.GetString("STR_BACK_TO_OBNEVIO_GROUPS_LIST", resourceCulture);
            }
        }
        
        public static string STR_BACK_TO_OBNEVIO_USERS_LIST {
            get {
                return ResourceManager.GetString("STR_BACK_TO_OBNEVIO_USERS_LIST", resourceCulture);
            }
        }
        
        public static string STR_BACK_TO_LDAP_ACCOUNTS_LIST {
            get {
                return ResourceManager.GetString("STR_BACK_TO_LDAP_ACCOUNTS_LIST", resourceCulture);
            }
        }
        
        public static string STR_BACK_TO_SERVER_PROFILES_LIST {
            get {
                return ResourceManager.GetString("STR_BACK_TO_SERVER_PROFILES_LIST", resourceCulture);
            }
        }
        
        public static string STR_BACK_TO_TAGS_LIST {
            get {
                return ResourceManager.GetString("STR_BACK_TO_TAGS_LIST", resourceCulture);
            }
        }
        
        public static string STR_BACK_TO_TEMPLATES_LIST {
            get {
                return ResourceManager.GetString("STR_BACK_TO_TEMPLATES_LIST", resourceCulture);
            }
        }
        
        public static string STR_BACK_TO_VOLUMES_LIST {
            get {
                return ResourceManager.GetString("STR_BACK_TO_VOLUMES_LIST", resourceCulture);
            }
        }
        
        public static string STR_BACK_TO_WINDOWS_ACCOUNTS_LIST {
            get {
                return ResourceManager.GetString("STR_BACK_TO_WINDOWS_ACCOUNTS_LIST", resourceCulture);
            }
        }
        
        public static string STR_BAD_LOGIN_DOMAIN {
            get {
                return ResourceManager.GetString("STR_BAD_LOGIN_DOMAIN", resourceCulture);
            }
        }
        
        public static string STR_BASE_DISTINGUISHED_NAME {
            get {
                return ResourceManager.GetString("STR_BASE_DISTINGUISHED_NAME", resourceCulture);
            }
        }
        
        public static string STR_BASE_DN {
            get {
                return ResourceManager.GetString("STR_BASE_DN", resourceCulture);
            }
        }
        
        public static string STR_BCCS {
            get {
                return ResourceManager.GetString("STR_BCCS", resourceCulture);
            }
        }
        
        /// <summary>
        /// The digit belongs to the key name only. The getter does not check or format any numbers,
        /// so any values the text refers to are supplied by the caller after the string is
        /// returned.
        /// </summary>
        public static string STR_BETWEEN_2_NUM {
            get {
                return ResourceManager.GetString("STR_BETWEEN_2_NUM", resourceCulture);
            }
        }
        
        public static string STR_BLANK_ALTERNATE_RETENTION_SCHEDULE {
            get {
                return ResourceManager.GetString("STR_BLANK_ALTERNATE_RETENTION_SCHEDULE", resourceCulture);
            }
        }
        
        public static string STR_BOUND_FIELDS {
            get {
                return ResourceManager.GetString("STR_BOUND_FIELDS", resourceCulture);
            }
        }
        
        public static string STR_BOUND_PARENT_FIELDS {
            get {
                return ResourceManager.GetString("STR_BOUND_PARENT_FIELDS", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is used exactly as written. Code that reads this message must use the property
        /// name as declared, since the compiler resolves the name and no alias is provided.
        /// </summary>
        public static string STR_BROSER_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("STR_BROSER_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        public static string STR_BROWSE_FOR_FOLDER {
            get {
                return ResourceManager.GetString("STR_BROWSE_FOR_FOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        /// Another literal that must be kept verbatim. The getter has no fallback to a similar key
        /// if the lookup finds nothing under this exact name.
        /// </summary>
        public static string STR_BURFFEREDPORTNUM_COLON {
            get {
                return ResourceManager.GetString("STR_BURFFEREDPORTNUM_COLON", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last member of this part of the partial class. A new text entry follows the same shape:
        /// a public static get-only string property whose getter passes a unique key literal and
        /// resourceCulture to ResourceManager.GetString. Declaring a property name that already
        /// exists in any part of the class fails to compile, because all parts form one type.
        /// </summary>
        public static string STR_BYTES {
            get {
                return ResourceManager.GetString("STR_BYTES", resourceCulture);
            }
        }
    }
}
