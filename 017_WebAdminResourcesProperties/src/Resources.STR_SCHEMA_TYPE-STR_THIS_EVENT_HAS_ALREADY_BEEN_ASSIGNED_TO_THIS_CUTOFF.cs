namespace WebAdminResources.Properties {
    public partial class Resources {
        public static string STR_SCHEMA_TYPE {
            get {
                return ResourceManager.GetString("STR_SCHEMA_TYPE", resourceCulture);
            }
        }
        public static string STR_SCIENTIFIC {
            get {
                return ResourceManager.GetString("STR_SCIENTIFIC", resourceCulture);
            }
        }
        public static string STR_SEARCH {
            get {
                return ResourceManager.GetString("STR_SEARCH", resourceCulture);
            }
        }
        public static string STR_SEARCH_CATALOG {
            get {
                return ResourceManager.GetString("STR_SEARCH_CATALOG", resourceCulture);
            }
        }
        public static string STR_SEARCH_CERTIFICATE {
            get {
                return ResourceManager.GetString("STR_SEARCH_CERTIFICATE", resourceCulture);
            }
        }
        public static string STR_SEARCH_CLASSIFICATIONLEVEL {
            get {
                return ResourceManager.GetString("STR_SEARCH_CLASSIFICATIONLEVEL", resourceCulture);
            }
        }
        public static string STR_SEARCH_COLLATION {
            get {
                return ResourceManager.GetString("STR_SEARCH_COLLATION", resourceCulture);
            }
        }
        public static string STR_SEARCH_CUTOFFS {
            get {
                return ResourceManager.GetString("STR_SEARCH_CUTOFFS", resourceCulture);
            }
        }
        public static string STR_SEARCH_CYCLES {
            get {
                return ResourceManager.GetString("STR_SEARCH_CYCLES", resourceCulture);
            }
        }
        public static string STR_SEARCH_DIRECTORY {
            get {
                return ResourceManager.GetString("STR_SEARCH_DIRECTORY", resourceCulture);
            }
        }
        public static string STR_SEARCH_DOCUMENT_RELATIONSHIPS {
            get {
                return ResourceManager.GetString("STR_SEARCH_DOCUMENT_RELATIONSHIPS", resourceCulture);
            }
        }
        public static string STR_SEARCH_ENGINE_HOST {
            get {
                return ResourceManager.GetString("STR_SEARCH_ENGINE_HOST", resourceCulture);
            }
        }
        public static string STR_SEARCH_ENGINE_PORT {
            get {
                return ResourceManager.GetString("STR_SEARCH_ENGINE_PORT", resourceCulture);
            }
        }
        public static string STR_SEARCH_ENGINE_SERVER {
            get {
                return ResourceManager.GetString("STR_SEARCH_ENGINE_SERVER", resourceCulture);
            }
        }
        public static string STR_SEARCH_EVENTS {
            get {
                return ResourceManager.GetString("STR_SEARCH_EVENTS", resourceCulture);
            }
        }
        public static string STR_SEARCH_EXTTABLES {
            get {
                return ResourceManager.GetString("STR_SEARCH_EXTTABLES", resourceCulture);
            }
        }
        public static string STR_SEARCH_FIELDS {
            get {
                return ResourceManager.GetString("STR_SEARCH_FIELDS", resourceCulture);
            }
        }
        public static string STR_SEARCH_GROUPS {
            get {
                return ResourceManager.GetString("STR_SEARCH_GROUPS", resourceCulture);
            }
        }
        public static string STR_SEARCH_LDAPS {
            get {
                return ResourceManager.GetString("STR_SEARCH_LDAPS", resourceCulture);
            }
        }
        public static string STR_SEARCH_LOCATIONS {
            get {
                return ResourceManager.GetString("STR_SEARCH_LOCATIONS", resourceCulture);
            }
        }
        public static string STR_SEARCH_LONGOPERATIONS {
            get {
                return ResourceManager.GetString("STR_SEARCH_LONGOPERATIONS", resourceCulture);
            }
        }
        public static string STR_SEARCH_NAMEDUSERS {
            get {
                return ResourceManager.GetString("STR_SEARCH_NAMEDUSERS", resourceCulture);
            }
        }
        public static string STR_SEARCH_PROFILES {
            get {
                return ResourceManager.GetString("STR_SEARCH_PROFILES", resourceCulture);
            }
        }
        public static string STR_SEARCH_REINDEX_PATH {
            get {
                return ResourceManager.GetString("STR_SEARCH_REINDEX_PATH", resourceCulture);
            }
        }
        public static string STR_SEARCH_RETSCGEDULES {
            get {
                return ResourceManager.GetString("STR_SEARCH_RETSCGEDULES", resourceCulture);
            }
        }
        public static string STR_SEARCH_ROLLOVERLOGS {
            get {
                return ResourceManager.GetString("STR_SEARCH_ROLLOVERLOGS", resourceCulture);
            }
        }
        public static string STR_SEARCH_SESSIONS {
            get {
                return ResourceManager.GetString("STR_SEARCH_SESSIONS", resourceCulture);
            }
        }
        public static string STR_SEARCH_TAGS {
            get {
                return ResourceManager.GetString("STR_SEARCH_TAGS", resourceCulture);
            }
        }
        public static string STR_SEARCH_TEMPLATES {
            get {
                return ResourceManager.GetString("STR_SEARCH_TEMPLATES", resourceCulture);
            }
        }
        public static string STR_SEARCH_USERS {
            get {
                return ResourceManager.GetString("STR_SEARCH_USERS", resourceCulture);
            }
        }
        public static string STR_SEARCH_WINDOWS {
            get {
                return ResourceManager.GetString("STR_SEARCH_WINDOWS", resourceCulture);
            }
        }
        public static string STR_SEARCHING {
            get {
                return ResourceManager.GetString("STR_SEARCHING", resourceCulture);
            }
        }
        public static string STR_SECOND_ABBR {
            get {
                return ResourceManager.GetString("STR_SECOND_ABBR", resourceCulture);
            }
        }
        public static string STR_SECURE_HYPER {
            get {
                return ResourceManager.GetString("STR_SECURE_HYPER", resourceCulture);
            }
        }
        public static string STR_SECURED {
            get {
                return ResourceManager.GetString("STR_SECURED", resourceCulture);
            }
        }
        public static string STR_SECURITY {
            get {
                return ResourceManager.GetString("STR_SECURITY", resourceCulture);
            }
        }
        public static string STR_SECURITY_ID_IS_NULL {
            get {
                return ResourceManager.GetString("STR_SECURITY_ID_IS_NULL", resourceCulture);
            }
        }
        public static string STR_SECURITY_TAG {
            get {
                return ResourceManager.GetString("STR_SECURITY_TAG", resourceCulture);
            }
        }
        public static string STR_SECURITY_TAGS {
            get {
                return ResourceManager.GetString("STR_SECURITY_TAGS", resourceCulture);
            }
        }
        public static string STR_SECURITYIDENTIFIER_ID_IS_NULL {
            get {
                return ResourceManager.GetString("STR_SECURITYIDENTIFIER_ID_IS_NULL", resourceCulture);
            }
        }
        public static string STR_SELECT_A_REASON {
            get {
                return ResourceManager.GetString("STR_SELECT_A_REASON", resourceCulture);
            }
        }
        public static string STR_SELECT_A_RIGHT_TO_SEE_WHY_IT_IS_GRANTED_OR_NOT_GRANTED {
            get {
                return ResourceManager.GetString("STR_SELECT_A_RIGHT_TO_SEE_WHY_IT_IS_GRANTED_OR_NOT_GRANTED", resourceCulture);
            }
        }
        public static string STR_SELECT_AT_LEAST_TWO_FIELDS_TO_MERGE {
            get {
                return ResourceManager.GetString("STR_SELECT_AT_LEAST_TWO_FIELDS_TO_MERGE", resourceCulture);
            }
        }
        public static string STR_SELECT_FEATURE_PRIVILEGE {
            get {
                return ResourceManager.GetString("STR_SELECT_FEATURE_PRIVILEGE", resourceCulture);
            }
        }
        public static string STR_SELECT_GROUP {
            get {
                return ResourceManager.GetString("STR_SELECT_GROUP", resourceCulture);
            }
        }
        public static string STR_SELECT_THE_ORACLE_DBMS_AND_PROVIDE_THE_AUTHENTICATION_INFORMATION {
            get {
                return ResourceManager.GetString("STR_SELECT_THE_ORACLE_DBMS_AND_PROVIDE_THE_AUTHENTICATION_INFORMATION", resourceCulture);
            }
        }
        public static string STR_SELECT_TRUSTEE {
            get {
                return ResourceManager.GetString("STR_SELECT_TRUSTEE", resourceCulture);
            }
        }
        public static string STR_SELECTED_ATTRIBUTES {
            get {
                return ResourceManager.GetString("STR_SELECTED_ATTRIBUTES", resourceCulture);
            }
        }
        public static string STR_SELECTED_DIRECTORY {
            get {
                return ResourceManager.GetString("STR_SELECTED_DIRECTORY", resourceCulture);
            }
        }
        public static string STR_SELECTED_EVENTS {
            get {
                return ResourceManager.GetString("STR_SELECTED_EVENTS", resourceCulture);
            }
        }
        public static string STR_SELECTED_EVENTS_USER {
            get {
                return ResourceManager.GetString("STR_SELECTED_EVENTS_USER", resourceCulture);
            }
        }
        public static string STR_SENDER {
            get {
                return ResourceManager.GetString("STR_SENDER", resourceCulture);
            }
        }
        public static string STR_SENDER_EMAIL {
            get {
                return ResourceManager.GetString("STR_SENDER_EMAIL", resourceCulture);
            }
        }
        public static string STR_SENDING_EMAILS {
            get {
                return ResourceManager.GetString("STR_SENDING_EMAILS", resourceCulture);
            }
        }
        public static string STR_SEPTEMBER {
            get {
                return ResourceManager.GetString("STR_SEPTEMBER", resourceCulture);
            }
        }
        public static string STR_SERIAL_NUMBER {
            get {
                return ResourceManager.GetString("STR_SERIAL_NUMBER", resourceCulture);
            }
        }
        public static string STR_SERVER {
            get {
                return ResourceManager.GetString("STR_SERVER", resourceCulture);
            }
        }
        public static string STR_SERVER_ALREADY_REGISTERED {
            get {
                return ResourceManager.GetString("STR_SERVER_ALREADY_REGISTERED", resourceCulture);
            }
        }
        public static string STR_SERVER_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("STR_SERVER_NOT_SUPPORTED", resourceCulture);
            }
        }
        public static string STR_SERVER_PROFILE_DESACRIPTION {
            get {
                return ResourceManager.GetString("STR_SERVER_PROFILE_DESACRIPTION", resourceCulture);
            }
        }
        public static string STR_SERVER_PROFILES {
            get {
                return ResourceManager.GetString("STR_SERVER_PROFILES", resourceCulture);
            }
        }
        public static string STR_SERVER_SETTINGS {
            get {
                return ResourceManager.GetString("STR_SERVER_SETTINGS", resourceCulture);
            }
        }
        public static string STR_SERVER_STATUS {
            get {
                return ResourceManager.GetString("STR_SERVER_STATUS", resourceCulture);
            }
        }
        public static string STR_SERVICE_SETTINGS {
            get {
                return ResourceManager.GetString("STR_SERVICE_SETTINGS", resourceCulture);
            }
        }
        public static string STR_SESSION_COUNT {
            get {
                return ResourceManager.GetString("STR_SESSION_COUNT", resourceCulture);
            }
        }
        public static string STR_SESSION_WILL_DISCONNECT_AFTER_BEING_INACTIVE {
            get {
                return ResourceManager.GetString("STR_SESSION_WILL_DISCONNECT_AFTER_BEING_INACTIVE", resourceCulture);
            }
        }
        public static string STR_SESSIONS {
            get {
                return ResourceManager.GetString("STR_SESSIONS", resourceCulture);
            }
        }
        public static string STR_SET_ALL {
            get {
                return ResourceManager.GetString("STR_SET_ALL", resourceCulture);
            }
        }
        public static string STR_SET_AUDIT {
            get {
                return ResourceManager.GetString("STR_SET_AUDIT", resourceCulture);
            }
        }
        public static string STR_SET_CYCLES_BY {
            get {
                return ResourceManager.GetString("STR_SET_CYCLES_BY", resourceCulture);
            }
        }
        public static string STR_SET_INDEXED_HYPER {
            get {
                return ResourceManager.GetString("STR_SET_INDEXED_HYPER", resourceCulture);
            }
        }
        public static string STR_SET_MIN_PWD_LENGTH {
            get {
                return ResourceManager.GetString("STR_SET_MIN_PWD_LENGTH", resourceCulture);
            }
        }
        public static string STR_SET_TYPICAL {
            get {
                return ResourceManager.GetString("STR_SET_TYPICAL", resourceCulture);
            }
        }
        public static string STR_SET_UNINDEXED_HYPER {
            get {
                return ResourceManager.GetString("STR_SET_UNINDEXED_HYPER", resourceCulture);
            }
        }
        public static string STR_SETTINGS {
            get {
                return ResourceManager.GetString("STR_SETTINGS", resourceCulture);
            }
        }
        public static string STR_SHORT_DATE {
            get {
                return ResourceManager.GetString("STR_SHORT_DATE", resourceCulture);
            }
        }
        public static string STR_SHORT_DATE_TIME {
            get {
                return ResourceManager.GetString("STR_SHORT_DATE_TIME", resourceCulture);
            }
        }
        public static string STR_SHORT_TIME {
            get {
                return ResourceManager.GetString("STR_SHORT_TIME", resourceCulture);
            }
        }
        public static string STR_SHORTCUT {
            get {
                return ResourceManager.GetString("STR_SHORTCUT", resourceCulture);
            }
        }
        public static string STR_SHOW {
            get {
                return ResourceManager.GetString("STR_SHOW", resourceCulture);
            }
        }
        public static string STR_SHOW_PHYSICAL {
            get {
                return ResourceManager.GetString("STR_SHOW_PHYSICAL", resourceCulture);
            }
        }
        public static string STR_SHOW_SYSTEM_ATTRIBUTES {
            get {
                return ResourceManager.GetString("STR_SHOW_SYSTEM_ATTRIBUTES", resourceCulture);
            }
        }
        public static string STR_SHOW_SYSTEM_USERS {
            get {
                return ResourceManager.GetString("STR_SHOW_SYSTEM_USERS", resourceCulture);
            }
        }
        public static string STR_SIGNATURE_ALGORITHM {
            get {
                return ResourceManager.GetString("STR_SIGNATURE_ALGORITHM", resourceCulture);
            }
        }
        public static string STR_SIZE_LIMIT {
            get {
                return ResourceManager.GetString("STR_SIZE_LIMIT", resourceCulture);
            }
        }
        public static string STR_SKIP {
            get {
                return ResourceManager.GetString("STR_SKIP", resourceCulture);
            }
        }
        public static string STR_SOME_FIELDS_ASSIGNED {
            get {
                return ResourceManager.GetString("STR_SOME_FIELDS_ASSIGNED", resourceCulture);
            }
        }
        public static string STR_SORRY {
            get {
                return ResourceManager.GetString("STR_SORRY", resourceCulture);
            }
        }
        public static string STR_SORT_BY {
            get {
                return ResourceManager.GetString("STR_SORT_BY", resourceCulture);
            }
        }
        public static string STR_SORT_COLUMN {
            get {
                return ResourceManager.GetString("STR_SORT_COLUMN", resourceCulture);
            }
        }
        public static string STR_SORT_OPTION {
            get {
                return ResourceManager.GetString("STR_SORT_OPTION", resourceCulture);
            }
        }
        public static string STR_SORT_ORDER {
            get {
                return ResourceManager.GetString("STR_SORT_ORDER", resourceCulture);
            }
        }
        public static string STR_SORTABLE_PROPERTY_NEEDS_TO_IMPLEMENT_ICOMPARABLE {
            get {
                return ResourceManager.GetString("STR_SORTABLE_PROPERTY_NEEDS_TO_IMPLEMENT_ICOMPARABLE", resourceCulture);
            }
        }
        public static string STR_SOURCE {
            get {
                return ResourceManager.GetString("STR_SOURCE", resourceCulture);
            }
        }
        public static string STR_SOURCEBURFFEREDPORT {
            get {
                return ResourceManager.GetString("STR_SOURCEBURFFEREDPORT", resourceCulture);
            }
        }
        public static string STR_SOURCESTREAMINGPORT {
            get {
                return ResourceManager.GetString("STR_SOURCESTREAMINGPORT", resourceCulture);
            }
        }
        public static string STR_SPANISH {
            get {
                return ResourceManager.GetString("STR_SPANISH", resourceCulture);
            }
        }
        public static string STR_SPECIFY_NUMBER_OF_DIGITS_FOR_RENAMING_DUPLICATE_ENTRIES {
            get {
                return ResourceManager.GetString("STR_SPECIFY_NUMBER_OF_DIGITS_FOR_RENAMING_DUPLICATE_ENTRIES", resourceCulture);
            }
        }
        public static string STR_SPECIFY_PERCENT_OF_PAGE_SPANNED {
            get {
                return ResourceManager.GetString("STR_SPECIFY_PERCENT_OF_PAGE_SPANNED", resourceCulture);
            }
        }
        public static string STR_SPECIFY_TEXT_ANGLE {
            get {
                return ResourceManager.GetString("STR_SPECIFY_TEXT_ANGLE", resourceCulture);
            }
        }
        public static string STR_SPECIFY_THE_FULL_PATH {
            get {
                return ResourceManager.GetString("STR_SPECIFY_THE_FULL_PATH", resourceCulture);
            }
        }
        public static string STR_SPECIFY_WATERMARK_POSITION {
            get {
                return ResourceManager.GetString("STR_SPECIFY_WATERMARK_POSITION", resourceCulture);
            }
        }
        public static string STR_SQL_DATABASE {
            get {
                return ResourceManager.GetString("STR_SQL_DATABASE", resourceCulture);
            }
        }
        public static string STR_SQL_SERVER {
            get {
                return ResourceManager.GetString("STR_SQL_SERVER", resourceCulture);
            }
        }
        public static string STR_SQL_SERVER_SETTINGS {
            get {
                return ResourceManager.GetString("STR_SQL_SERVER_SETTINGS", resourceCulture);
            }
        }
        public static string STR_SSL_USING_X509_CERTIFICATE_SSL {
            get {
                return ResourceManager.GetString("STR_SSL_USING_X509_CERTIFICATE_SSL", resourceCulture);
            }
        }
        public static string STR_START {
            get {
                return ResourceManager.GetString("STR_START", resourceCulture);
            }
        }
        public static string STR_START_DATE {
            get {
                return ResourceManager.GetString("STR_START_DATE", resourceCulture);
            }
        }
        public static string STR_START_SERVER {
            get {
                return ResourceManager.GetString("STR_START_SERVER", resourceCulture);
            }
        }
        public static string STR_STARTING {
            get {
                return ResourceManager.GetString("STR_STARTING", resourceCulture);
            }
        }
        public static string STR_STARTING_FROM {
            get {
                return ResourceManager.GetString("STR_STARTING_FROM", resourceCulture);
            }
        }
        public static string STR_STATISTICS {
            get {
                return ResourceManager.GetString("STR_STATISTICS", resourceCulture);
            }
        }
        public static string STR_STATUS {
            get {
                return ResourceManager.GetString("STR_STATUS", resourceCulture);
            }
        }
        public static string STR_STEP1_REPOSITORY_SETTINGS {
            get {
                return ResourceManager.GetString("STR_STEP1_REPOSITORY_SETTINGS", resourceCulture);
            }
        }
        public static string STR_STEP2_SERVER_AND_DBMS_SETTINGS {
            get {
                return ResourceManager.GetString("STR_STEP2_SERVER_AND_DBMS_SETTINGS", resourceCulture);
            }
        }
        public static string STR_STEP3_SEARCH_SETTINGS {
            get {
                return ResourceManager.GetString("STR_STEP3_SEARCH_SETTINGS", resourceCulture);
            }
        }
        public static string STR_STOP {
            get {
                return ResourceManager.GetString("STR_STOP", resourceCulture);
            }
        }
        public static string STR_STOP_ATTACHMENT_PROCESS {
            get {
                return ResourceManager.GetString("STR_STOP_ATTACHMENT_PROCESS", resourceCulture);
            }
        }
        public static string STR_STOP_SERVER {
            get {
                return ResourceManager.GetString("STR_STOP_SERVER", resourceCulture);
            }
        }
        public static string STR_STOP_WORD_LIST {
            get {
                return ResourceManager.GetString("STR_STOP_WORD_LIST", resourceCulture);
            }
        }
        public static string STR_STOP_WORDS {
            get {
                return ResourceManager.GetString("STR_STOP_WORDS", resourceCulture);
            }
        }
        public static string STR_STOP_WORDS_ALREADY_EXISTES_IN_THE_LIST {
            get {
                return ResourceManager.GetString("STR_STOP_WORDS_ALREADY_EXISTES_IN_THE_LIST", resourceCulture);
            }
        }
        public static string STR_STOP_WORDS_INVALID {
            get {
                return ResourceManager.GetString("STR_STOP_WORDS_INVALID", resourceCulture);
            }
        }
        public static string STR_STOPPED {
            get {
                return ResourceManager.GetString("STR_STOPPED", resourceCulture);
            }
        }
        public static string STR_STOPPING {
            get {
                return ResourceManager.GetString("STR_STOPPING", resourceCulture);
            }
        }
        public static string STR_STORE_ID {
            get {
                return ResourceManager.GetString("STR_STORE_ID", resourceCulture);
            }
        }
        public static string STR_STRUCTURE_REPOSITORY_IDENTICAL {
            get {
                return ResourceManager.GetString("STR_STRUCTURE_REPOSITORY_IDENTICAL", resourceCulture);
            }
        }
        public static string STR_SUBJECT {
            get {
                return ResourceManager.GetString("STR_SUBJECT", resourceCulture);
            }
        }
        public static string STR_SUCCESS {
            get {
                return ResourceManager.GetString("STR_SUCCESS", resourceCulture);
            }
        }
        public static string STR_SUNDAY {
            get {
                return ResourceManager.GetString("STR_SUNDAY", resourceCulture);
            }
        }
        public static string STR_SUPERSEDED {
            get {
                return ResourceManager.GetString("STR_SUPERSEDED", resourceCulture);
            }
        }
        public static string STR_SURE_DETACH_SEARCH_CATALOG {
            get {
                return ResourceManager.GetString("STR_SURE_DETACH_SEARCH_CATALOG", resourceCulture);
            }
        }
        public static string STR_SURE_RESET_STOP_WORDS {
            get {
                return ResourceManager.GetString("STR_SURE_RESET_STOP_WORDS", resourceCulture);
            }
        }
        public static string STR_SWEDISH {
            get {
                return ResourceManager.GetString("STR_SWEDISH", resourceCulture);
            }
        }
        public static string STR_SYSTEM {
            get {
                return ResourceManager.GetString("STR_SYSTEM", resourceCulture);
            }
        }
        public static string STR_SYSTEM_MANAGER_DESC {
            get {
                return ResourceManager.GetString("STR_SYSTEM_MANAGER_DESC", resourceCulture);
            }
        }
        public static string STR_SYSTEM_MANAGER_DESC_SHORT {
            get {
                return ResourceManager.GetString("STR_SYSTEM_MANAGER_DESC_SHORT", resourceCulture);
            }
        }
        public static string STR_SYSTEM_MANAGER_DPS_DESC {
            get {
                return ResourceManager.GetString("STR_SYSTEM_MANAGER_DPS_DESC", resourceCulture);
            }
        }
        public static string STR_SYSTEM_MANAGER_EXIST {
            get {
                return ResourceManager.GetString("STR_SYSTEM_MANAGER_EXIST", resourceCulture);
            }
        }
        public static string STR_SYSTEM_MANAGER_LOGGED_IN_AS {
            get {
                return ResourceManager.GetString("STR_SYSTEM_MANAGER_LOGGED_IN_AS", resourceCulture);
            }
        }
        public static string STR_SYSTEM_MANAGER_LOGIN {
            get {
                return ResourceManager.GetString("STR_SYSTEM_MANAGER_LOGIN", resourceCulture);
            }
        }
        public static string STR_SYSTEM_MANAGER_PRIVILEGE {
            get {
                return ResourceManager.GetString("STR_SYSTEM_MANAGER_PRIVILEGE", resourceCulture);
            }
        }
        public static string STR_SYSTEM_MANAGERS {
            get {
                return ResourceManager.GetString("STR_SYSTEM_MANAGERS", resourceCulture);
            }
        }
        public static string STR_TABLE_NAME {
            get {
                return ResourceManager.GetString("STR_TABLE_NAME", resourceCulture);
            }
        }
        public static string STR_TAG {
            get {
                return ResourceManager.GetString("STR_TAG", resourceCulture);
            }
        }
        public static string STR_TAG_LIST {
            get {
                return ResourceManager.GetString("STR_TAG_LIST", resourceCulture);
            }
        }
        public static string STR_TAG_TYPE {
            get {
                return ResourceManager.GetString("STR_TAG_TYPE", resourceCulture);
            }
        }
        public static string STR_TAGS {
            get {
                return ResourceManager.GetString("STR_TAGS", resourceCulture);
            }
        }
        public static string STR_TAGS_DESCRIBE {
            get {
                return ResourceManager.GetString("STR_TAGS_DESCRIBE", resourceCulture);
            }
        }
        public static string STR_TAMPER_DETECTION {
            get {
                return ResourceManager.GetString("STR_TAMPER_DETECTION", resourceCulture);
            }
        }
        public static string STR_TASK {
            get {
                return ResourceManager.GetString("STR_TASK", resourceCulture);
            }
        }
        public static string STR_TASK_EXECUTION {
            get {
                return ResourceManager.GetString("STR_TASK_EXECUTION", resourceCulture);
            }
        }
        public static string STR_TEMP_PWD_EXPIRE {
            get {
                return ResourceManager.GetString("STR_TEMP_PWD_EXPIRE", resourceCulture);
            }
        }
        public static string STR_TEMPLATE {
            get {
                return ResourceManager.GetString("STR_TEMPLATE", resourceCulture);
            }
        }
        public static string STR_TEMPLATE_FIELD_CONSTRAINTS {
            get {
                return ResourceManager.GetString("STR_TEMPLATE_FIELD_CONSTRAINTS", resourceCulture);
            }
        }
        public static string STR_TEMPLATE_LIST {
            get {
                return ResourceManager.GetString("STR_TEMPLATE_LIST", resourceCulture);
            }
        }
        public static string STR_TEMPLATE_MERGING {
            get {
                return ResourceManager.GetString("STR_TEMPLATE_MERGING", resourceCulture);
            }
        }
        public static string STR_TEMPLATE_NAMES_MUST_MATCH {
            get {
                return ResourceManager.GetString("STR_TEMPLATE_NAMES_MUST_MATCH", resourceCulture);
            }
        }
        public static string STR_TEMPLATE_PARAMETER {
            get {
                return ResourceManager.GetString("STR_TEMPLATE_PARAMETER", resourceCulture);
            }
        }
        public static string STR_TEMPLATES {
            get {
                return ResourceManager.GetString("STR_TEMPLATES", resourceCulture);
            }
        }
        public static string STR_TEMPLATES_THAT_THIS_FIELD_BELONGS_TO {
            get {
                return ResourceManager.GetString("STR_TEMPLATES_THAT_THIS_FIELD_BELONGS_TO", resourceCulture);
            }
        }
        public static string STR_TEN_DIGITS {
            get {
                return ResourceManager.GetString("STR_TEN_DIGITS", resourceCulture);
            }
        }
        public static string STR_TEST_DRIVE {
            get {
                return ResourceManager.GetString("STR_TEST_DRIVE", resourceCulture);
            }
        }
        public static string STR_TEXT {
            get {
                return ResourceManager.GetString("STR_TEXT", resourceCulture);
            }
        }
        public static string STR_TEXT_ONLY {
            get {
                return ResourceManager.GetString("STR_TEXT_ONLY", resourceCulture);
            }
        }
        public static string STR_THAI {
            get {
                return ResourceManager.GetString("STR_THAI", resourceCulture);
            }
        }
        public static string STR_THANK_YOU_AGAIN {
            get {
                return ResourceManager.GetString("STR_THANK_YOU_AGAIN", resourceCulture);
            }
        }
        public static string STR_THE_DATA_LOCATION_HAS_CHANGED {
            get {
                return ResourceManager.GetString("STR_THE_DATA_LOCATION_HAS_CHANGED", resourceCulture);
            }
        }
        public static string STR_THE_FIELD_TYPES_CAN_NOT_BE_MERGED {
            get {
                return ResourceManager.GetString("STR_THE_FIELD_TYPES_CAN_NOT_BE_MERGED", resourceCulture);
            }
        }
        public static string STR_THE_SELBETO_SERVER_MOVE_FILES {
            get {
                return ResourceManager.GetString("STR_THE_SELBETO_SERVER_MOVE_FILES", resourceCulture);
            }
        }
        public static string STR_THE_OBNEVIO_SERVER_FAILED_TO_VERIRY_A_VALID_DATABASE {
            get {
                return ResourceManager.GetString("STR_THE_OBNEVIO_SERVER_FAILED_TO_VERIRY_A_VALID_DATABASE", resourceCulture);
            }
        }
        public static string STR_THE_LISTENING_PORT_MUST_BE_DIFFERENT_THAN_THE_PELTENOR_PORT {
            get {
                return ResourceManager.GetString("STR_THE_LISTENING_PORT_MUST_BE_DIFFERENT_THAN_THE_PELTENOR_PORT", resourceCulture);
            }
        }
        public static string STR_THE_LISTENING_PORT_MUST_BE_DIFFERENT_THAN_THE_NOTIFICATION_PORT {
            get {
                return ResourceManager.GetString("STR_THE_LISTENING_PORT_MUST_BE_DIFFERENT_THAN_THE_NOTIFICATION_PORT", resourceCulture);
            }
        }
        public static string STR_THE_NOTIFICATION_PORT_MUST_BE_DIFFERENT_THAN_THE_PELTENOR_PORT {
            get {
                return ResourceManager.GetString("STR_THE_NOTIFICATION_PORT_MUST_BE_DIFFERENT_THAN_THE_PELTENOR_PORT", resourceCulture);
            }
        }
        public static string STR_THE_NUMBER_OF_MINUTES_OF_INACTIVITY {
            get {
                return ResourceManager.GetString("STR_THE_NUMBER_OF_MINUTES_OF_INACTIVITY", resourceCulture);
            }
        }
        public static string STR_THE_PARAMETER_IS_TOO_LONG {
            get {
                return ResourceManager.GetString("STR_THE_PARAMETER_IS_TOO_LONG", resourceCulture);
            }
        }
        public static string STR_THE_SEVER_PATH_PROVIDED_WAS_NOT_IN_THE_PROPER_FORMAT {
            get {
                return ResourceManager.GetString("STR_THE_SEVER_PATH_PROVIDED_WAS_NOT_IN_THE_PROPER_FORMAT", resourceCulture);
            }
        }
        public static string STR_THE_VALUE_ENTERED_IS_NOT_VALID {
            get {
                return ResourceManager.GetString("STR_THE_VALUE_ENTERED_IS_NOT_VALID", resourceCulture);
            }
        }
        public static string STR_THE_VOLUME_IS_ENCRYPTEDPLEASE_ENTER_THE_VOLUME_PASSWORD {
            get {
                return ResourceManager.GetString("STR_THE_VOLUME_IS_ENCRYPTEDPLEASE_ENTER_THE_VOLUME_PASSWORD", resourceCulture);
            }
        }
        public static string STR_THERE_IS_NOITEMS {
            get {
                return ResourceManager.GetString("STR_THERE_IS_NOITEMS", resourceCulture);
            }
        }
        public static string STR_THIS_EVENT_HAS_ALREADY_BEEN_ASSIGNED_TO_THIS_CUTOFF {
            get {
                return ResourceManager.GetString("STR_THIS_EVENT_HAS_ALREADY_BEEN_ASSIGNED_TO_THIS_CUTOFF", resourceCulture);
            }
        }
    }
}
