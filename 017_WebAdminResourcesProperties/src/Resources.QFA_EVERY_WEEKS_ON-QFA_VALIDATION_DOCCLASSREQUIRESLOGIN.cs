namespace WebAdminResources.Properties {
    public partial class Resources {
        
        public static string QFA_EVERY_WEEKS_ON {
            get {
                return ResourceManager.GetString("QFA_EVERY_WEEKS_ON", resourceCulture);
            }
        }
        
        public static string QFA_EVERYDAY {
            get {
                return ResourceManager.GetString("QFA_EVERYDAY", resourceCulture);
            }
        }
        
        public static string QFA_FILTER_ALL {
            get {
                return ResourceManager.GetString("QFA_FILTER_ALL", resourceCulture);
            }
        }
        
        public static string QFA_FILTER_DIAGNOSTIC {
            get {
                return ResourceManager.GetString("QFA_FILTER_DIAGNOSTIC", resourceCulture);
            }
        }
        
        public static string QFA_FILTER_ERRORS {
            get {
                return ResourceManager.GetString("QFA_FILTER_ERRORS", resourceCulture);
            }
        }
        
        public static string QFA_FILTER_INFORMATION {
            get {
                return ResourceManager.GetString("QFA_FILTER_INFORMATION", resourceCulture);
            }
        }
        
        public static string QFA_FILTER_LARGE {
            get {
                return ResourceManager.GetString("QFA_FILTER_LARGE", resourceCulture);
            }
        }
        
        public static string QFA_FILTER_MEDIUM {
            get {
                return ResourceManager.GetString("QFA_FILTER_MEDIUM", resourceCulture);
            }
        }
        
        public static string QFA_FILTER_SMALL {
            get {
                return ResourceManager.GetString("QFA_FILTER_SMALL", resourceCulture);
            }
        }
        
        public static string QFA_FILTER_TINY {
            get {
                return ResourceManager.GetString("QFA_FILTER_TINY", resourceCulture);
            }
        }
        
        public static string QFA_FILTER_UNSPECIFIED {
            get {
                return ResourceManager.GetString("QFA_FILTER_UNSPECIFIED", resourceCulture);
            }
        }
        
        public static string QFA_FILTERPLACEHOLDER {
            get {
                return ResourceManager.GetString("QFA_FILTERPLACEHOLDER", resourceCulture);
            }
        }
        
        public static string QFA_FOR {
            get {
                return ResourceManager.GetString("QFA_FOR", resourceCulture);
            }
        }
        
        public static string QFA_FREQUENCY {
            get {
                return ResourceManager.GetString("QFA_FREQUENCY", resourceCulture);
            }
        }
        
        public static string QFA_FREQUENCY_DAILY {
            get {
                return ResourceManager.GetString("QFA_FREQUENCY_DAILY", resourceCulture);
            }
        }
        
        public static string QFA_FREQUENCY_MONTHLY {
            get {
                return ResourceManager.GetString("QFA_FREQUENCY_MONTHLY", resourceCulture);
            }
        }
        
        public static string QFA_FREQUENCY_ONCE {
            get {
                return ResourceManager.GetString("QFA_FREQUENCY_ONCE", resourceCulture);
            }
        }
        
        public static string QFA_FREQUENCY_WEEKLY {
            get {
                return ResourceManager.GetString("QFA_FREQUENCY_WEEKLY", resourceCulture);
            }
        }
        
        public static string QFA_FRIDAY_ABB {
            get {
                return ResourceManager.GetString("QFA_FRIDAY_ABB", resourceCulture);
            }
        }
        
        public static string QFA_GENERAL_SETTINGS {
            get {
                return ResourceManager.GetString("QFA_GENERAL_SETTINGS", resourceCulture);
            }
        }
        
        public static string QFA_GRID_AGGREGATE_LABEL {
            get {
                return ResourceManager.GetString("QFA_GRID_AGGREGATE_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_GRID_GROUP_PANEL_DESCRIPTION {
            get {
                return ResourceManager.GetString("QFA_GRID_GROUP_PANEL_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string QFA_GRID_MENU_LABEL {
            get {
                return ResourceManager.GetString("QFA_GRID_MENU_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_GRID_PAGE_FIRST_TITLE {
            get {
                return ResourceManager.GetString("QFA_GRID_PAGE_FIRST_TITLE", resourceCulture);
            }
        }
        
        public static string QFA_GRID_PAGE_LAST_TITLE {
            get {
                return ResourceManager.GetString("QFA_GRID_PAGE_LAST_TITLE", resourceCulture);
            }
        }
        
        public static string QFA_GRID_PAGE_NEXT_TITLE {
            get {
                return ResourceManager.GetString("QFA_GRID_PAGE_NEXT_TITLE", resourceCulture);
            }
        }
        
        public static string QFA_GRID_PAGE_PREV_TITLE {
            get {
                return ResourceManager.GetString("QFA_GRID_PAGE_PREV_TITLE", resourceCulture);
            }
        }
        
        public static string QFA_GRID_PAGE_SIZE_LABEL {
            get {
                return ResourceManager.GetString("QFA_GRID_PAGE_SIZE_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_GRID_SELECTED_ITEMS_LABEL {
            get {
                return ResourceManager.GetString("QFA_GRID_SELECTED_ITEMS_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_GRID_SHOWING_ITEMS_LABEL {
            get {
                return ResourceManager.GetString("QFA_GRID_SHOWING_ITEMS_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_GRID_TOTAL_ITEMS_LABEL {
            get {
                return ResourceManager.GetString("QFA_GRID_TOTAL_ITEMS_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_HISTORY {
            get {
                return ResourceManager.GetString("QFA_HISTORY", resourceCulture);
            }
        }
        
        public static string QFA_HOUR {
            get {
                return ResourceManager.GetString("QFA_HOUR", resourceCulture);
            }
        }
        
        public static string QFA_HOURS {
            get {
                return ResourceManager.GetString("QFA_HOURS", resourceCulture);
            }
        }
        
        public static string QFA_INACTIVITY_TIMEOUT {
            get {
                return ResourceManager.GetString("QFA_INACTIVITY_TIMEOUT", resourceCulture);
            }
        }
        
        public static string QFA_INSTANCE_HISTORY {
            get {
                return ResourceManager.GetString("QFA_INSTANCE_HISTORY", resourceCulture);
            }
        }
        
        public static string QFA_INSTANCE_TITLE {
            get {
                return ResourceManager.GetString("QFA_INSTANCE_TITLE", resourceCulture);
            }
        }
        
        public static string QFA_INTERVAL_LABEL {
            get {
                return ResourceManager.GetString("QFA_INTERVAL_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_INVALID_DOCUMENTS {
            get {
                return ResourceManager.GetString("QFA_INVALID_DOCUMENTS", resourceCulture);
            }
        }
        
        public static string QFA_LAST {
            get {
                return ResourceManager.GetString("QFA_LAST", resourceCulture);
            }
        }
        
        public static string QFA_LAST_RUN_RESULT {
            get {
                return ResourceManager.GetString("QFA_LAST_RUN_RESULT", resourceCulture);
            }
        }
        
        public static string QFA_LAST_RUN_TIME {
            get {
                return ResourceManager.GetString("QFA_LAST_RUN_TIME", resourceCulture);
            }
        }
        
        public static string QFA_LATER_THIS_YEAR {
            get {
                return ResourceManager.GetString("QFA_LATER_THIS_YEAR", resourceCulture);
            }
        }
        
        public static string QFA_LOGGING_LEVEL {
            get {
                return ResourceManager.GetString("QFA_LOGGING_LEVEL", resourceCulture);
            }
        }
        
        public static string QFA_LOGGING_LEVEL_CRITICAL {
            get {
                return ResourceManager.GetString("QFA_LOGGING_LEVEL_CRITICAL", resourceCulture);
            }
        }
        
        public static string QFA_LOGGING_LEVEL_DIAGNOSTIC {
            get {
                return ResourceManager.GetString("QFA_LOGGING_LEVEL_DIAGNOSTIC", resourceCulture);
            }
        }
        
        public static string QFA_LOGGING_LEVEL_DIAGNOSTIC_VERBOSE {
            get {
                return ResourceManager.GetString("QFA_LOGGING_LEVEL_DIAGNOSTIC_VERBOSE", resourceCulture);
            }
        }
        
        public static string QFA_LOGGING_LEVEL_HIGH {
            get {
                return ResourceManager.GetString("QFA_LOGGING_LEVEL_HIGH", resourceCulture);
            }
        }
        
        public static string QFA_LOGGING_LEVEL_LOW {
            get {
                return ResourceManager.GetString("QFA_LOGGING_LEVEL_LOW", resourceCulture);
            }
        }
        
        public static string QFA_LOGGING_LEVEL_MEDIUM {
            get {
                return ResourceManager.GetString("QFA_LOGGING_LEVEL_MEDIUM", resourceCulture);
            }
        }
        
        public static string QFA_LOGS {
            get {
                return ResourceManager.GetString("QFA_LOGS", resourceCulture);
            }
        }
        
        public static string QFA_LONG_TIME_AGO {
            get {
                return ResourceManager.GetString("QFA_LONG_TIME_AGO", resourceCulture);
            }
        }
        
        public static string QFA_MAIL_SERVER {
            get {
                return ResourceManager.GetString("QFA_MAIL_SERVER", resourceCulture);
            }
        }
        
        public static string QFA_MESSAGE {
            get {
                return ResourceManager.GetString("QFA_MESSAGE", resourceCulture);
            }
        }
        
        public static string QFA_MILLISECOND {
            get {
                return ResourceManager.GetString("QFA_MILLISECOND", resourceCulture);
            }
        }
        
        public static string QFA_MINUTE {
            get {
                return ResourceManager.GetString("QFA_MINUTE", resourceCulture);
            }
        }
        
        public static string QFA_MINUTE_S {
            get {
                return ResourceManager.GetString("QFA_MINUTE_S", resourceCulture);
            }
        }
        
        public static string QFA_MINUTES {
            get {
                return ResourceManager.GetString("QFA_MINUTES", resourceCulture);
            }
        }
        
        public static string QFA_MINUTES_CAP {
            get {
                return ResourceManager.GetString("QFA_MINUTES_CAP", resourceCulture);
            }
        }
        
        public static string QFA_MONDAY_ABB {
            get {
                return ResourceManager.GetString("QFA_MONDAY_ABB", resourceCulture);
            }
        }
        
        public static string QFA_MONTHLY_ON_THE {
            get {
                return ResourceManager.GetString("QFA_MONTHLY_ON_THE", resourceCulture);
            }
        }
        
        public static string QFA_MONTHLY_ON_THE_THE_DAY {
            get {
                return ResourceManager.GetString("QFA_MONTHLY_ON_THE_THE_DAY", resourceCulture);
            }
        }
        
        public static string QFA_MONTHLYTEXT_THE_OF {
            get {
                return ResourceManager.GetString("QFA_MONTHLYTEXT_THE_OF", resourceCulture);
            }
        }
        
        public static string QFA_NAME_LABEL {
            get {
                return ResourceManager.GetString("QFA_NAME_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_NEXT_RUN {
            get {
                return ResourceManager.GetString("QFA_NEXT_RUN", resourceCulture);
            }
        }
        
        public static string QFA_NEXT_RUN_TIME {
            get {
                return ResourceManager.GetString("QFA_NEXT_RUN_TIME", resourceCulture);
            }
        }
        
        public static string QFA_NOT_REFERENCED_IN_ANY_SCHEDULES {
            get {
                return ResourceManager.GetString("QFA_NOT_REFERENCED_IN_ANY_SCHEDULES", resourceCulture);
            }
        }
        
        public static string QFA_OF {
            get {
                return ResourceManager.GetString("QFA_OF", resourceCulture);
            }
        }
        
        public static string QFA_OF_THE_MONTH_LABEL {
            get {
                return ResourceManager.GetString("QFA_OF_THE_MONTH_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_OPEN {
            get {
                return ResourceManager.GetString("QFA_OPEN", resourceCulture);
            }
        }
        
        public static string QFA_OTHER {
            get {
                return ResourceManager.GetString("QFA_OTHER", resourceCulture);
            }
        }
        
        public static string QFA_PAGES_CREATED {
            get {
                return ResourceManager.GetString("QFA_PAGES_CREATED", resourceCulture);
            }
        }
        
        public static string QFA_PAGES_PER_MINUTE {
            get {
                return ResourceManager.GetString("QFA_PAGES_PER_MINUTE", resourceCulture);
            }
        }
        
        public static string QFA_PARALLEL_PROCESSING {
            get {
                return ResourceManager.GetString("QFA_PARALLEL_PROCESSING", resourceCulture);
            }
        }
        
        public static string QFA_PATH {
            get {
                return ResourceManager.GetString("QFA_PATH", resourceCulture);
            }
        }
        
        public static string QFA_PATH_LABEL {
            get {
                return ResourceManager.GetString("QFA_PATH_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_PLACE_IN_QUEUE {
            get {
                return ResourceManager.GetString("QFA_PLACE_IN_QUEUE", resourceCulture);
            }
        }
        
        public static string QFA_PRIORITY_HIGH {
            get {
                return ResourceManager.GetString("QFA_PRIORITY_HIGH", resourceCulture);
            }
        }
        
        public static string QFA_PRIORITY_LABEL {
            get {
                return ResourceManager.GetString("QFA_PRIORITY_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_PRIORITY_LOW {
            get {
                return ResourceManager.GetString("QFA_PRIORITY_LOW", resourceCulture);
            }
        }
        
        public static string QFA_PRIORITY_NORMAL {
            get {
                return ResourceManager.GetString("QFA_PRIORITY_NORMAL", resourceCulture);
            }
        }
        
        public static string QFA_PROCESS_DOCUMENTS {
            get {
                return ResourceManager.GetString("QFA_PROCESS_DOCUMENTS", resourceCulture);
            }
        }
        
        public static string QFA_PROCESS_STORE_DOCUMENTS {
            get {
                return ResourceManager.GetString("QFA_PROCESS_STORE_DOCUMENTS", resourceCulture);
            }
        }
        
        public static string QFA_PROCESSING_ERRORS {
            get {
                return ResourceManager.GetString("QFA_PROCESSING_ERRORS", resourceCulture);
            }
        }
        
        public static string QFA_PROCESSING_SETTINGS {
            get {
                return ResourceManager.GetString("QFA_PROCESSING_SETTINGS", resourceCulture);
            }
        }
        
        public static string QFA_PROCESSING_WARNINGS {
            get {
                return ResourceManager.GetString("QFA_PROCESSING_WARNINGS", resourceCulture);
            }
        }
        
        public static string QFA_RECIPIENTS {
            get {
                return ResourceManager.GetString("QFA_RECIPIENTS", resourceCulture);
            }
        }
        
        public static string QFA_RECURRING {
            get {
                return ResourceManager.GetString("QFA_RECURRING", resourceCulture);
            }
        }
        
        public static string QFA_RECURRING_LABEL {
            get {
                return ResourceManager.GetString("QFA_RECURRING_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_REFERENCE_NAME {
            get {
                return ResourceManager.GetString("QFA_REFERENCE_NAME", resourceCulture);
            }
        }
        
        public static string QFA_REFERENCE_SESSION {
            get {
                return ResourceManager.GetString("QFA_REFERENCE_SESSION", resourceCulture);
            }
        }
        
        public static string QFA_REFERENCED_FOLLOWING_SCHEDULES {
            get {
                return ResourceManager.GetString("QFA_REFERENCED_FOLLOWING_SCHEDULES", resourceCulture);
            }
        }
        
        public static string QFA_REFERENCED_IN_SCHEDULES {
            get {
                return ResourceManager.GetString("QFA_REFERENCED_IN_SCHEDULES", resourceCulture);
            }
        }
        
        public static string QFA_REFERENCENAMEINUSE {
            get {
                return ResourceManager.GetString("QFA_REFERENCENAMEINUSE", resourceCulture);
            }
        }
        
        public static string QFA_REMAINNING_PAGES {
            get {
                return ResourceManager.GetString("QFA_REMAINNING_PAGES", resourceCulture);
            }
        }
        
        public static string QFA_REPEATING {
            get {
                return ResourceManager.GetString("QFA_REPEATING", resourceCulture);
            }
        }
        
        public static string QFA_REQUIRE_SESSION_PASSWORD {
            get {
                return ResourceManager.GetString("QFA_REQUIRE_SESSION_PASSWORD", resourceCulture);
            }
        }
        
        public static string QFA_RETURN_SCHEDULE_LIST {
            get {
                return ResourceManager.GetString("QFA_RETURN_SCHEDULE_LIST", resourceCulture);
            }
        }
        
        public static string QFA_RETURN_SESSIONS_LIST {
            get {
                return ResourceManager.GetString("QFA_RETURN_SESSIONS_LIST", resourceCulture);
            }
        }
        
        public static string QFA_RUN_NOW {
            get {
                return ResourceManager.GetString("QFA_RUN_NOW", resourceCulture);
            }
        }
        
        public static string QFA_RUN_SESSION_ON_LABEL {
            get {
                return ResourceManager.GetString("QFA_RUN_SESSION_ON_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_RUNS_ONCE_ON {
            get {
                return ResourceManager.GetString("QFA_RUNS_ONCE_ON", resourceCulture);
            }
        }
        
        public static string QFA_SATURDAY_ABB {
            get {
                return ResourceManager.GetString("QFA_SATURDAY_ABB", resourceCulture);
            }
        }
        
        public static string QFA_SCHEDULE_NAME {
            get {
                return ResourceManager.GetString("QFA_SCHEDULE_NAME", resourceCulture);
            }
        }
        
        public static string QFA_SCHEDULES {
            get {
                return ResourceManager.GetString("QFA_SCHEDULES", resourceCulture);
            }
        }
        
        public static string QFA_SCHEDULES_LABEL {
            get {
                return ResourceManager.GetString("QFA_SCHEDULES_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_SELECT_A_DATE_OR_DATE_RANGE {
            get {
                return ResourceManager.GetString("QFA_SELECT_A_DATE_OR_DATE_RANGE", resourceCulture);
            }
        }
        
        public static string QFA_SEND_TEST {
            get {
                return ResourceManager.GetString("QFA_SEND_TEST", resourceCulture);
            }
        }
        
        public static string QFA_SENDER_EMAIL_ADDRESS {
            get {
                return ResourceManager.GetString("QFA_SENDER_EMAIL_ADDRESS", resourceCulture);
            }
        }
        
        public static string QFA_SERVER_ALREADY_REGISTERED {
            get {
                return ResourceManager.GetString("QFA_SERVER_ALREADY_REGISTERED", resourceCulture);
            }
        }
        
        public static string QFA_SERVER_PROPERTIES {
            get {
                return ResourceManager.GetString("QFA_SERVER_PROPERTIES", resourceCulture);
            }
        }
        
        public static string QFA_SERVERERROR {
            get {
                return ResourceManager.GetString("QFA_SERVERERROR", resourceCulture);
            }
        }
        
        public static string QFA_SERVERNOTFOUND {
            get {
                return ResourceManager.GetString("QFA_SERVERNOTFOUND", resourceCulture);
            }
        }
        
        public static string QFA_SERVERNOTFOUND_DESC {
            get {
                return ResourceManager.GetString("QFA_SERVERNOTFOUND_DESC", resourceCulture);
            }
        }
        
        public static string QFA_SESSION_FILE_PATH {
            get {
                return ResourceManager.GetString("QFA_SESSION_FILE_PATH", resourceCulture);
            }
        }
        
        public static string QFA_SESSION_FILES {
            get {
                return ResourceManager.GetString("QFA_SESSION_FILES", resourceCulture);
            }
        }
        
        public static string QFA_SESSION_IS_INVALID {
            get {
                return ResourceManager.GetString("QFA_SESSION_IS_INVALID", resourceCulture);
            }
        }
        
        public static string QFA_SESSION_IS_VALID {
            get {
                return ResourceManager.GetString("QFA_SESSION_IS_VALID", resourceCulture);
            }
        }
        
        public static string QFA_SESSION_NAME_LABEL {
            get {
                return ResourceManager.GetString("QFA_SESSION_NAME_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_SESSION_PASSWORD {
            get {
                return ResourceManager.GetString("QFA_SESSION_PASSWORD", resourceCulture);
            }
        }
        
        public static string QFA_SESSION_PASSWORD_LABEL {
            get {
                return ResourceManager.GetString("QFA_SESSION_PASSWORD_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_SESSION_REF_NAME_LABEL {
            get {
                return ResourceManager.GetString("QFA_SESSION_REF_NAME_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_SESSION_USED {
            get {
                return ResourceManager.GetString("QFA_SESSION_USED", resourceCulture);
            }
        }
        
        public static string QFA_SESSION_USED_LABEL {
            get {
                return ResourceManager.GetString("QFA_SESSION_USED_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_SESSION_VALIDATION_LABEL {
            get {
                return ResourceManager.GetString("QFA_SESSION_VALIDATION_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_SESSIONALREADYEXISTS {
            get {
                return ResourceManager.GetString("QFA_SESSIONALREADYEXISTS", resourceCulture);
            }
        }
        
        public static string QFA_SESSIONFILENOTFOUND {
            get {
                return ResourceManager.GetString("QFA_SESSIONFILENOTFOUND", resourceCulture);
            }
        }
        
        public static string QFA_SESSIONREFERENCENAMEINVALID {
            get {
                return ResourceManager.GetString("QFA_SESSIONREFERENCENAMEINVALID", resourceCulture);
            }
        }
        
        public static string QFA_SESSIONS {
            get {
                return ResourceManager.GetString("QFA_SESSIONS", resourceCulture);
            }
        }
        
        public static string QFA_SETUP_EMAIL_NOTIFICATIONS {
            get {
                return ResourceManager.GetString("QFA_SETUP_EMAIL_NOTIFICATIONS", resourceCulture);
            }
        }
        
        public static string QFA_SHOW_ALL {
            get {
                return ResourceManager.GetString("QFA_SHOW_ALL", resourceCulture);
            }
        }
        
        public static string QFA_SIMULTANEOUS_SESSIONS {
            get {
                return ResourceManager.GetString("QFA_SIMULTANEOUS_SESSIONS", resourceCulture);
            }
        }
        
        public static string QFA_SIMULTANEOUS_SESSIONS_WARNING {
            get {
                return ResourceManager.GetString("QFA_SIMULTANEOUS_SESSIONS_WARNING", resourceCulture);
            }
        }
        
        public static string QFA_SNAPSHOTNODE_ACTIVE {
            get {
                return ResourceManager.GetString("QFA_SNAPSHOTNODE_ACTIVE", resourceCulture);
            }
        }
        
        public static string QFA_SNAPSHOTNODE_DISABLED {
            get {
                return ResourceManager.GetString("QFA_SNAPSHOTNODE_DISABLED", resourceCulture);
            }
        }
        
        public static string QFA_SNAPSHOTNODE_ERROR {
            get {
                return ResourceManager.GetString("QFA_SNAPSHOTNODE_ERROR", resourceCulture);
            }
        }
        
        public static string QFA_SNAPSHOTNODE_EXPIRED {
            get {
                return ResourceManager.GetString("QFA_SNAPSHOTNODE_EXPIRED", resourceCulture);
            }
        }
        
        public static string QFA_SNAPSHOTNODE_FINISHED {
            get {
                return ResourceManager.GetString("QFA_SNAPSHOTNODE_FINISHED", resourceCulture);
            }
        }
        
        public static string QFA_SNAPSHOTNODE_KILLED {
            get {
                return ResourceManager.GetString("QFA_SNAPSHOTNODE_KILLED", resourceCulture);
            }
        }
        
        public static string QFA_SNAPSHOTNODE_QUEUED {
            get {
                return ResourceManager.GetString("QFA_SNAPSHOTNODE_QUEUED", resourceCulture);
            }
        }
        
        public static string QFA_SNAPSHOTNODE_RUNNING {
            get {
                return ResourceManager.GetString("QFA_SNAPSHOTNODE_RUNNING", resourceCulture);
            }
        }
        
        public static string QFA_SNAPSHOTNODE_SUCCESS {
            get {
                return ResourceManager.GetString("QFA_SNAPSHOTNODE_SUCCESS", resourceCulture);
            }
        }
        
        public static string QFA_SNAPSHOTNODE_SUCCESSSTAR {
            get {
                return ResourceManager.GetString("QFA_SNAPSHOTNODE_SUCCESSSTAR", resourceCulture);
            }
        }
        
        public static string QFA_SNAPSHOTNODE_TIMEDOUT {
            get {
                return ResourceManager.GetString("QFA_SNAPSHOTNODE_TIMEDOUT", resourceCulture);
            }
        }
        
        public static string QFA_SNAPSHOTNODE_UNLINKED {
            get {
                return ResourceManager.GetString("QFA_SNAPSHOTNODE_UNLINKED", resourceCulture);
            }
        }
        
        public static string QFA_SOMETIME_IN_THE_FUTURE {
            get {
                return ResourceManager.GetString("QFA_SOMETIME_IN_THE_FUTURE", resourceCulture);
            }
        }
        
        public static string QFA_START_ON_LABEL {
            get {
                return ResourceManager.GetString("QFA_START_ON_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_START_TIME {
            get {
                return ResourceManager.GetString("QFA_START_TIME", resourceCulture);
            }
        }
        
        public static string QFA_STATUS_DESCRIPTION {
            get {
                return ResourceManager.GetString("QFA_STATUS_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string QFA_STATUSDESCRIPTION_ERRORCODE {
            get {
                return ResourceManager.GetString("QFA_STATUSDESCRIPTION_ERRORCODE", resourceCulture);
            }
        }
        
        public static string QFA_STATUSDESCRIPTION_GENERICERROR {
            get {
                return ResourceManager.GetString("QFA_STATUSDESCRIPTION_GENERICERROR", resourceCulture);
            }
        }
        
        public static string QFA_STATUSDESCRIPTION_KILLED {
            get {
                return ResourceManager.GetString("QFA_STATUSDESCRIPTION_KILLED", resourceCulture);
            }
        }
        
        public static string QFA_STATUSDESCRIPTION_SUCCESS {
            get {
                return ResourceManager.GetString("QFA_STATUSDESCRIPTION_SUCCESS", resourceCulture);
            }
        }
        
        public static string QFA_STATUSDESCRIPTION_TIMEOUT {
            get {
                return ResourceManager.GetString("QFA_STATUSDESCRIPTION_TIMEOUT", resourceCulture);
            }
        }
        
        public static string QFA_STOP_LABEL {
            get {
                return ResourceManager.GetString("QFA_STOP_LABEL", resourceCulture);
            }
        }
        
        public static string QFA_STOP_SCHEDULE_ON {
            get {
                return ResourceManager.GetString("QFA_STOP_SCHEDULE_ON", resourceCulture);
            }
        }
        
        public static string QFA_STOP_TIME_LESS_START_TIME {
            get {
                return ResourceManager.GetString("QFA_STOP_TIME_LESS_START_TIME", resourceCulture);
            }
        }
        
        public static string QFA_STORAGE_ERRORS {
            get {
                return ResourceManager.GetString("QFA_STORAGE_ERRORS", resourceCulture);
            }
        }
        
        public static string QFA_STORAGE_WARNINGS {
            get {
                return ResourceManager.GetString("QFA_STORAGE_WARNINGS", resourceCulture);
            }
        }
        
        public static string QFA_STORE_DOCUMENTS {
            get {
                return ResourceManager.GetString("QFA_STORE_DOCUMENTS", resourceCulture);
            }
        }
        
        public static string QFA_STORED_DOCUMENTS {
            get {
                return ResourceManager.GetString("QFA_STORED_DOCUMENTS", resourceCulture);
            }
        }
        
        public static string QFA_STR_CONFIGURE {
            get {
                return ResourceManager.GetString("QFA_STR_CONFIGURE", resourceCulture);
            }
        }
        
        public static string QFA_STR_QUICK_FIELDS_AGENT_SERVERS {
            get {
                return ResourceManager.GetString("QFA_STR_QUICK_FIELDS_AGENT_SERVERS", resourceCulture);
            }
        }
        
        public static string QFA_SUMMARY {
            get {
                return ResourceManager.GetString("QFA_SUMMARY", resourceCulture);
            }
        }
        
        public static string QFA_SUNDAY_ABB {
            get {
                return ResourceManager.GetString("QFA_SUNDAY_ABB", resourceCulture);
            }
        }
        
        public static string QFA_TERMINATE {
            get {
                return ResourceManager.GetString("QFA_TERMINATE", resourceCulture);
            }
        }
        
        public static string QFA_TEST_EMAIL_ADDRESS {
            get {
                return ResourceManager.GetString("QFA_TEST_EMAIL_ADDRESS", resourceCulture);
            }
        }
        
        public static string QFA_THE {
            get {
                return ResourceManager.GetString("QFA_THE", resourceCulture);
            }
        }
        
        public static string QFA_THE_DAY_OF {
            get {
                return ResourceManager.GetString("QFA_THE_DAY_OF", resourceCulture);
            }
        }
        
        public static string QFA_THIS_VALUE_IS_INVALID_EMAIL {
            get {
                return ResourceManager.GetString("QFA_THIS_VALUE_IS_INVALID_EMAIL", resourceCulture);
            }
        }
        
        public static string QFA_THURSDAY_ABB {
            get {
                return ResourceManager.GetString("QFA_THURSDAY_ABB", resourceCulture);
            }
        }
        
        public static string QFA_TIME {
            get {
                return ResourceManager.GetString("QFA_TIME", resourceCulture);
            }
        }
        
        public static string QFA_TUESDAY_ABB {
            get {
                return ResourceManager.GetString("QFA_TUESDAY_ABB", resourceCulture);
            }
        }
        
        public static string QFA_UNIDENTIFIED_DOCUMENTS {
            get {
                return ResourceManager.GetString("QFA_UNIDENTIFIED_DOCUMENTS", resourceCulture);
            }
        }
        
        public static string QFA_UNREGISTER_QFA_CONFIRM {
            get {
                return ResourceManager.GetString("QFA_UNREGISTER_QFA_CONFIRM", resourceCulture);
            }
        }
        
        public static string QFA_UNSTORED_DOCUMENTS {
            get {
                return ResourceManager.GetString("QFA_UNSTORED_DOCUMENTS", resourceCulture);
            }
        }
        
        public static string QFA_USE_DEFAULT_AUTHENTICATION {
            get {
                return ResourceManager.GetString("QFA_USE_DEFAULT_AUTHENTICATION", resourceCulture);
            }
        }
        
        public static string QFA_VALID_SESSION {
            get {
                return ResourceManager.GetString("QFA_VALID_SESSION", resourceCulture);
            }
        }
        
        public static string QFA_VALIDATE_SESSION {
            get {
                return ResourceManager.GetString("QFA_VALIDATE_SESSION", resourceCulture);
            }
        }
        
        public static string QFA_VALIDATING {
            get {
                return ResourceManager.GetString("QFA_VALIDATING", resourceCulture);
            }
        }
        
        public static string QFA_VALIDATION_BADFILE {
            get {
                return ResourceManager.GetString("QFA_VALIDATION_BADFILE", resourceCulture);
            }
        }
        
        public static string QFA_VALIDATION_BLANKREQUIREDFIELD {
            get {
                return ResourceManager.GetString("QFA_VALIDATION_BLANKREQUIREDFIELD", resourceCulture);
            }
        }
        
        public static string QFA_VALIDATION_DOCCLASSREQUIRESLOGIN {
            get {
                return ResourceManager.GetString("QFA_VALIDATION_DOCCLASSREQUIRESLOGIN", resourceCulture);
            }
        }
    }
}
