// Stands in for the enumerations of LFSO91Lib. Callers spell one value several ways; every spelling
// they use is a member, the spellings of one meaning sharing one value. Where a value's name is a
// resource key (Column_Type, Recycle_Bin_Column, Entry_Type, Field_Type: COLUMN_TYPE_NAME, ...), that
// name stands where Enum.ToString finds it (a binary search over the names sorted by value): adding a
// name moves the others, so place the key names again when adding one.
namespace LFSO91Lib
{
    public enum Entry_Type
    {
        ETVoid = 0, FT_UNKNOWN = 0,
        Folder = 1, FOLDER = 1, ETFolder = 1, ETYPE_FOLDER = 1, ET_FOLDER = 1, ET_Folder = 1, Entry_Folder = 1, FOLDER_ENTRY_TYPE = 1, FOLD_TYPE = 1, FT_FOLDER = 1, LFET_FOLDER = 1, ENTRY_TYPE_FOLDER = 1, eFolder = 1, entryTypeFolder = 1,
        Document = 2, DOCUMENT = 2, ETDocument = 2, ET_Document = 2, ENTRY_TYPE_DOCUMENT = 2, ET_ELECTRONIC_DOCUMENT = 2, EntryType_FSDocument = 2, FT_DOCUMENT = 2, LFET_DOCUMENT = 2, eDocument = 2, entryTypeDocument = 2,
        ENTRY_TYPE_SHORTCUT = 3, Shortcut = 3, SHORTCUT = 3, ETShortCut = 3, ETYPE_SHORTCUT = 3, ET_SHORTCUT = 3, ET_DOCSHORTCUT = 3, EntryType_FSLink = 3, Entry_Shortcut = 3, FT_SHORTCUT = 3, LFET_SHORTCUT = 3, Link = 3, CLINK_TYPE = 3, eShortcut = 3, entryTypeShortcut = 3,
        Series = 4, ET_RECORD_SERIES = 4, ENTRY_TYPE_SERIES = 4, FT_SERIES = 4, eSeries = 4,
        Volume = 5, ET_Volume = 5, LFET_SUBVOLUME = 5,
        PROCESS = 6,
        VIRTUALFOLDER = 7,
        entryTypeTagDefinition = 8,
        ETTabDocument = 9,
        ENTRY_TYPE_SYS_FOLDER = 10
    }

    /// <summary>Entry-type spellings callers compare with Entry_Type values.</summary>
    public sealed class EntryType
    {
        public const Entry_Type ENTRY_FLAG_FOLDER = (Entry_Type)1,
            Document = (Entry_Type)2,
            DOCUMENT = (Entry_Type)2,
            DocumentEntryType = (Entry_Type)2,
            DocumentType = (Entry_Type)2,
            ETDocument = (Entry_Type)2,
            EntryTypeDocument = (Entry_Type)2,
            EntryType_ElectronicDocument = (Entry_Type)2,
            FPTYPE_DOCUMENT = (Entry_Type)2,
            LFDOCUMENT = (Entry_Type)2,
            LFENTRY_DOCUMENT = (Entry_Type)2,
            LF_DOCUMENT_ENTRY = (Entry_Type)2,
            eEntryTypeLFDocument = (Entry_Type)2,
            etDocument = (Entry_Type)2,
            Shortcut = (Entry_Type)3,
            SHORTCUT = (Entry_Type)3,
            ShortCut = (Entry_Type)3,
            ETShortcut = (Entry_Type)3,
            EntryType_Shortcut = (Entry_Type)3,
            LFENTRY_SHORTCUT = (Entry_Type)3,
            LFSHORTCUT = (Entry_Type)3,
            LF_SHORTCUT_ENTRY = (Entry_Type)3,
            ShortcutEntryType = (Entry_Type)3,
            ShortcutLink = (Entry_Type)3,
            ShortcutDoc = (Entry_Type)3,
            eEntryTypeLFShortcut = (Entry_Type)3,
            eShortcut = (Entry_Type)3,
            eseShortcut = (Entry_Type)3,
            etShortcut = (Entry_Type)3,
            ENTRY_FLAG_FOLDER_RECORD = (Entry_Type)11,
            ENTRY_FLAG_SERIES_RECORD = (Entry_Type)12;
        readonly Entry_Type t; EntryType(Entry_Type t) { this.t = t; }
        public static explicit operator EntryType(Entry_Type t) { return new EntryType(t); }
        public static bool operator ==(EntryType a, Entry_Type b) { return (object)a != null && a.t == b; }
        public static bool operator !=(EntryType a, Entry_Type b) { return !(a == b); }
        public override bool Equals(object o) { return o is EntryType && ((EntryType)o).t == t; }
        public override int GetHashCode() { return (int)t; }
        public override string ToString() { return t.ToString(); }
    }

    [System.Flags]
    public enum Access_Right
    {
        Browse = 1,
        Read = 2, ACCESS_READ = 2, READ = 2, ACCESS_Read = 2, View = 2, LFSO_ACCESS_RIGHT_VIEW = 2, LFPRIV_DOCUMENT_RETRIEVE = 2, FFFieldReadAccess = 2,
        WriteContent = 4, ACCESS_MODIFY_ENTRY_DATA = 4, ACCESS_Modify = 4, Write = 4, LF_RIGHT_WRITE = 4, FW_RIGHT = 4, LFAR_ChangeValue = 4, FFFieldWriteAccess = 4,
        WriteMetadata = 8, AR_WRITE_METADATA = 8,
        Rename = 16, FL_RIGHT = 16,
        Delete = 32, Entry_Delete = 32, FD_RIGHT = 32, ffAccessTempFileDel = 32,
        CreateFolder = 64, ACCESS_CREATE = 64, LFCREATE = 64, LFAR_Create = 64, FolderCreate = 64, ERT_ACL_CREATE_FOLDER = 64, ACCESS_CreateFolderWithoutCabinet = 64,
        CreateDocument = 128, CreateChildEntries = 128, ERT_ACL_INSERT_ENTRIES = 128, LFPRIV_DOCUMENT_CREATE = 128,
        ReadSecurity = 256, aclViewEffectiveACL = 256,
        WriteSecurity = 512, aclSetACL = 512, Access_Privilege = 512,
        VersionControl = 1024, ACCESS_CHECKOUT_CHECKIN = 1024, ChangeCheckOutSetting = 1024, StartVersionTracking = 1024, LFPRIV_DOCUMENT_CHANGE_VERSION_CONTROL = 1024, ACCESS_CheckInVolume = 1024,
        SeeThroughRedactions = 2048, LFSO_ACCESS_RIGHT_ANNOTATION_SHOW_REDACTION = 2048,
        Annotate = 4096,
        Move = 8192, LFAR_RELOCATE = 8192,
        RecordProperties = 16384, arModifyRecordProperties = 16384, Effective_FreezeRight = 16384,
        Volume = 32768, ACCESS_RIGHT_IMPORT = 32768, Access_Right_Import_Volume = 32768, LFPRIV_VOLUME_CREATE = 32768, SET_DEF_VOL_AR = 32768,
        Export = 65536, BriefcaseAccess = 65536,
        LFPRIV_OVERRIDERESTRICTEDEA = 131072
    }

    public enum Feature_Right
    {
        Browse = 0,
        Search = 1, FEAT_RIGHT_SEARCH_REPOSITORY = 1, FRT_FEATURE_SEARCH = 1, Feature_Storage_Search = 1, Light_search = 1, SearchEx = 1, frSearchRight = 1,
        Scan = 2, FEAT_RIGHT_SCAN_DOCUMENT = 2, FRT_FEATURE_SCAN = 2, EWebAccessScanningLite = 2, FR_SCAN_PLUGINS = 2,
        Export = 3, FEAT_RIGHT_EXPORT_DOCUMENT = 3, FRT_FEATURE_EXPORT = 3, EXPORT_DOCUMENTS = 3, FR_DOC_EXPORT = 3, Export_Content = 3,
        Print = 4, FEAT_RIGHT_PRINT_DOCUMENT = 4, FRT_FEATURE_PRINT = 4,
        Email = 5,
        Import = 6, FEAT_RIGHT_IMPORT_DOCUMENT = 6, FRT_FEATURE_IMPORT = 6, FR_DOC_IMPORT = 6, FEATURE_CREATE_DOCUMENT = 6,
        Delete = 7, FEAT_RIGHT_DELETE = 7, FRT_FEATURE_DELETE = 7,
        Move = 8, FEAT_RIGHT_MOVE = 8, FRT_FEATURE_MOVEFILE = 8, FR_DOC_MOVE = 8, FR_DOC_RENAME = 8,
        Migrate = 9, FEAT_RIGHT_MIGRATE = 9, FRT_FEATURE_MIGRATE = 9, FR_MIGRATION = 9,
        Process = 10, FRT_FEATURE_PROCESS = 10, FEAT_RIGHT_BROWSE_PROCESSES = 10,
        MoreInfo = 11, FRT_FEATURE_MOREINFO = 11, Webclient_MoreInfo = 11, FEAT_RIGHT_DISPLAY_OTHER_TABS = 11,
        EditImages = 12, FRT_FEATURE_EDITIMAGELIST = 12, FEAT_RIGHT_EDIT_TEXT_DOCUMENT = 12, szRight_ModifyDocuments = 12,
        Sign = 13, FeatureRight_Sign = 13,
        OptionalWatermark = 14,
        NavigateByID = 15, FRNavigateByID = 15, DISPLAY_ENTRY_ID_FR = 15,
        AddVersion = 16, FEATURE_VER_GROUP_ADD_VERSION = 16, LFM_FEATURE_RIGHT_MAX_CHECKED_OUT_VERSIONS = 16,
        History = 17, WEB_HISTORY = 17, LFDA_AttributesCountersAuditTrails = 17, LFLOG_ANALYSIS = 17,
        frLiteViewRight = 18
    }

    /// <remarks>
    /// Mono names a value by a binary search over the members as declared, so the order of the names on a
    /// line decides the one ToString gives (014 localizes it as the column's title): a member added or moved
    /// shifts that search, and the names on the lines after it are ordered to keep each value's name.
    /// </remarks>
    public enum Column_Type
    {
        Name = 1, COLTYPE_ENTRY_ENAME = 1, COL_NAME = 1, COL_ENTRY_NAME = 1, CT_NAME = 1, NAME = 1, ColType_Name = 1, COLUMN_TYPE_NAME = 1, Column_Name = 1, szT_Name = 1, ENTRY_Entry_Name = 1, LFCT_BROWSE_FILENAME = 1, SHORTNAME = 1, COLTYPE_ENTRY_ELONGNAME = 1,
        ID = 2, COLUMN_TYPE_ID = 2, COLTYPE_ENTRY_ID = 2, COL_ENTRY_ID = 2, CT_ENTRYID = 2, Column_EntryId = 2,
        FullPath = 3, COLTYPE_ENTRY_PATH = 3, COL_PATH = 3, COLUMN_TYPE_FULLPATH = 3, COL_ENTRY_PATH = 3, CT_PATH = 3, ColType_Path = 3, ENTRY_FP = 3, ENTRY_Display_Path = 3,
        COLUMN_TYPE_FOLDER_PATH = 4, LFCT_BROWSE_PATH = 4, COLUMN_TYPE_PATH = 4,
        COLTYPE_ENTRY_TYPE = 5, COL_ENTRY_TYPE = 5, CT_ENTRYTYPE = 5, COLUMN_TYPE_ENTRYTYPE = 5, LFCT_ENTRY_TYPE = 5, ENTRY_Type = 5, COL_TYPE_ENTRY_TYPE = 5,
        /// <summary>The parent's ID (ENTRY_ID: the trail of folders goes up from an entry by it).</summary>
        COLUMN_TYPE_PARENTID = 6, ENTRY_ID = 6, COLTYPE_ENTRY_PARENT_ID = 6, COL_PARENT_ID = 6, PARENTID = 6,
        COLTYPE_ENTRY_PAGECOUNT = 7, COL_ENTRY_PAGECOUNT = 7, COL_PAGE_COUNT = 7, COLUMN_TYPE_NUMPAGES = 7, CT_PAGECOUNT = 7, ColType_PageCount = 7, PAGE_COUNT = 7,
        COLUMN_TYPE_TEMPLATENAME = 8, COL_ENTRY_TEMPLATE = 8, COLTYPE_ENTRY_TEMPLATE_NAME = 8, CT_TEMPLATE = 8,
        COLUMN_TYPE_TEMPLATEID = 9, COLTYPE_ENTRY_TEMPLATE_ID = 9, COLTYPE_TEMPLATE_ID = 9, CT_TEMPLATED_ID = 9,
        COLUMN_TYPE_COLOR = 10, COLTYPE_ENTRY_TEMPLATE_COLOR = 10, COLTYPE_TEMPLATE_COLOR = 10, CT_COLOR = 10,
        COLUMN_TYPE_CREATOR_NAME = 11, COL_ENTRY_CREATOR = 11, CT_CREATOR = 11, COLTYPE_ENTRY_ECREATOR = 11,
        COLUMN_TYPE_OWNER_NAME = 12, COL_ENTRY_OWNER = 12,
        COLTYPE_ENTRY_ECREATION_TIME = 13, COL_DOCUMENT_DATE = 13, COLUMN_TYPE_CREATEDATE = 13,
        COLTYPE_ENTRY_MODIFICATION_TIME = 14, COL_ENTRY_MODIFICATION_TIME = 14, COL_LASTMODIFIED = 14, COLUMN_TYPE_LASTDATE = 14, COLTYPE_ENTRY_EMODIFICATION_TIME = 14,
        COL_ELECTRONIC_DOCUMENT = 15, COLTYPE_ENTRY_ELEC_EXISTS = 15,
        COLUMN_TYPE_EXTENSION = 16, COLTYPE_ENTRY_EXTENSION = 16, COL_EDOC_EXTENSION = 16, ElectricFileExtension = 16, COL_FILE_TYPE = 16,
        CT_DOCSIZE = 17, COLTYPE_ENTRY_ELEC_SIZE = 17, COL_EDOC_SIZE = 17, COLUMN_TYPE_ELEC_SIZE = 17,
        MIME_TYPE = 18, COLUMN_TYPE_MIMETYPE = 18, COLTYPE_CONTENT_TYPE = 18,
        COLTYPE_ENTRY_FLAGS = 19, COLTYPE_ENTRY_EFLAGS = 19, COL_FLAGS = 19, CT_FLAGS = 19, COLUMN_TYPE_FLAGS = 19,
        COLTYPE_ENTRY_DB_VOLUME_NAME = 20, COL_ENTRY_VOLUME = 20, szT_Volume = 20, COLUMN_TYPE_VOLUMENAME = 20,
        COLTYPE_ENTRY_VOLUME_ID = 21, COLUMN_TYPE_VOLUMEID = 21, ENTRY_Locator_Volume_ID = 21,
        COLUMN_TYPE_CHECKED_OUT_BY_NAME = 22, COLTYPE_ENTRY_CHECKED_OUT_BY = 22, COLTYPE_ENTRY_CHECKED_OUT_USER = 22, COL_CHECKED_OUT_TO = 22,
        COLTYPE_ENTRY_IS_CHECKED_OUT = 23,
        COL_IS_VC = 24, COLUMN_TYPE_VERSIONED = 24, CT_VERSIONED = 24,
        // Entry_ListingStdColType (Light delete), LFCT_TEMPLATE_NAME and LFCT_BROWSE_FULL_PATH (Light move/copy):
        // their only callers read them as lock columns, empty unless the entry is locked
        CT_ISLOCKED = 25, Entry_ListingStdColType = 25, LFCT_TEMPLATE_NAME = 25,
        CT_LOCK = 26, COLUMN_TYPE_PLOCK_OWNER_SID = 26, COL_LOCK_INFO = 26, LFCT_BROWSE_FULL_PATH = 26,
        CT_PLLOCKOWNER = 27, COLUMN_TYPE_PLOCK_OWNER_NAME = 27,
        ENTRY_Shortcut_Target_ID = 28,
        CT_ENTRYROUTEDTYPE = 29, COLTYPE_ENTRY_TYPE_TARGET = 29,
        COLUMN_TYPE_CLASSIFICATION_LEVEL = 30, COLTYPE_ENTRY_CLASS_LEVEL = 30, CT_CLASSIFICATION_LEVEL = 30,
        COL_COMMENT = 31,
        COLUMN_TYPE_HITCOUNT = 32, ctHITS = 32, szT_FTSHits = 32,
        ctRANK = 33, COLUMN_TYPE_RELEVANCE_RANKING = 33,
        ctSCORE = 34,
        szT_HasContentHits = 35,
        LFCT_ENTRY_EFFECTIVE_RIGHTS = 36, COLUMN_TYPE_PERMISSIONS = 36, Entry_ListingStdColRights = 36,
        COLUMN_TYPE_LINKTO = 37, COL_LINK_ID = 37,
        COLUMN_TYPE_LINKTYPE = 38, COL_LINK_TYPE = 38,
        ColType_Link_Enabled = 39, COL_LINK_ENABLED = 39,
        COLUMN_TYPE_VERSION = 40, VERSION_NUMBER = 40, ColType_Version_ID = 40,
        ISIMAGE = 41, Column_HasEmbeddedImage = 41,
        AssociatedImageCount = 42,
        ROW_NUMBER = 43,
        COL_ENTRY_UUID = 44, COLUMN_TYPE_UUID = 44,
        COL_DISPLAY_NAME = 45, COLUMN_TYPE_DISPLAYNAME = 45, Entry_ListingStdColDisplayName = 45,
        COL_TYPE_STRING = 46,
        COL_TYPE_NUMERIC_WITH_UNITS = 47,
        COLTYPE_ENTRY_FIELD_COUNT = 48,
        COLTYPE_ENTRY_SIZE = 49, COLUMN_TYPE_TOTAL_DOC_SIZE = 49, TOTAL_FILE_SIZE = 49,
        COLUMN_TYPE_SHORTCUT_PATH = 50,
        ENTRY_Shortcut_Target_Repo = 51,
        COL_TYPE = 52,
        COLUMN_TYPE_DISPACTION = 53,
        COLUMN_TYPE_DISPTYPE = 54,
        COLUMN_TYPE_OCREDPAGES = 55,
        BEHAVIOR = 56,
        COLTYPE_CONTENT_DISPOSITION = 57,
        COLUMN_TYPE_MODIFIER_NAME = 58, COLTYPE_ENTRY_ELAST_MODIFIER = 58,
        COLTYPE_ENTRY_ELEC_PAGECOUNT = 59,
        COLTYPE_ENTRY_FIELDS = 60,
        COLTYPE_ENTRY_INDEX_SIZE = 61,
        COLTYPE_ENTRY_MARKUP_SIZE = 62,
        COLTYPE_ENTRY_MAX_ACCESS_CLASS_LEVEL = 63,
        COLTYPE_ENTRY_PROCESS_LIST = 64,
        COLTYPE_ENTRY_WORKFLOW_ID = 65,
        COLTYPE_FIELD_NAME = 66,
        COLTYPE_PROXY_RENDITION_SIZE = 67,
        COLTYPE_RENDITION_CMD_LINE = 68,
        COLTYPE_RENDITION_EXTENSION = 69,
        COLTYPE_RENDITION_HASH = 70,
        COLTYPE_RENDITION_ID = 71,
        COLTYPE_RENDITION_LAST_PRINTED_DATE = 72,
        COLTYPE_RENDITION_NAMESPACE = 73,
        COLTYPE_RENDITION_ORIG_SITE = 74,
        COLTYPE_RENDITION_PAGECOUNT = 75,
        COLTYPE_RENDITION_PRINTER = 76,
        COLTYPE_RENDITION_SET_RID = 77,
        COLTYPE_RENDITION_SIZE = 78,
        COLUMN_TYPE_REMARK = 79,
        COL_ACTIVE_HOLDS = 80,
        COL_DESCRIPTION = 81,
        COL_DOCUMENT_DATE_SHORT = 82,
        COL_DOCUMENT_TIME = 83,
        COL_ENTRYACL = 84,
        COL_FINAL_ACTION = 85,
        COL_FULLTEXT_DATE = 86,
        COL_FULLTEXT_SHORT = 87,
        COL_FULLTEXT_TIME = 88,
        COL_GPSLOCATION = 89,
        COL_HAS_SIGNATURE = 90, COLUMN_TYPE_HAS_SIGNATURES = 90,
        COL_HAS_VALID_SIGNATURE = 91,
        COL_INDEXTIME = 92,
        COL_LASTMODIFIED_SHORT = 93,
        COL_NOTES = 94,
        COL_RM_APPROVAL_STATUS = 95,
        COL_RM_CLASSIFICATION_STATUS = 96,
        COL_RM_CUTOFF_SCHEDULE = 97,
        COL_RM_CUTOFF_TIME = 98,
        COL_RM_DESTROY_APPROVAL_TIME = 99,
        COL_RM_HOLD_STATUS = 100,
        COL_RM_RELEASABLE_TIME = 101,
        COL_RM_RETENTION_STATUS = 102,
        COL_RM_VITAL_REVIEW_COMPLETED = 103,
        COL_RM_VITAL_REVIEW_STATUS = 104,
        COL_SUBJECT = 105,
        COL_VERSION_STATUS = 106,
        COMPOUND_DOCUMENT = 107,
        CT_EFNAME = 108,
        CT_ELECTPATH = 109,
        CT_PREVLOCK = 110,
        CT_TEMPLATE_LOCK = 111,
        DOCUMENT_STATUS = 112,
        DOCUMENT_STATUS_SHORT = 113,
        ECM_DISPOSITION_PHASE = 114,
        ECM_HOLD_MARKUPS = 115,
        ENTRY_ACLS = 116,
        ENTRY_INITIATOR = 117,
        ENTRY_RECENT_ACTIVITY = 118,
        FIELD_FORMATTED_SIGNATURE_INFO = 119,
        FIELD_ICONS = 120,
        FOLDER_CONTAINS_ITEM_SIGNED = 121,
        FORMAT_STRING_REP = 122,
        LAST_SECURITY_CHANGER = 123,
        LAST_SECURITY_CHANGE_TIME = 124,
        MAXDOCNUMBER = 125,
        MAXDOCREVISION = 126,
        MERGED_REDACT = 127,
        MostRecentAnnotation = 128,
        NUMBER_REVISIONS = 129,
        NUMBER_SUBENTRIES = 130,
        PAGE_NAQ_AMOUNT = 131,
        SMART_TAG_DISPOSITION = 132,
        SMART_TAG_PURGE = 133,
        SMART_TAG_RETENTION = 134,
        SMART_TAG_RETENTION_DATE = 135,
        COLUMN_TYPE_RETENTION_SCHEDULE = 136, SMART_TAG_RETENTION_SCHEDULE = 136,
        SMART_TAG_STATUS = 137,
        SUB_ENTRY_NUMBER = 138,
        SUB_ENTRY_REVISION = 139,
        VOLUME_LOCATION = 140,
        /// <summary>Where the user finds the entry: bit 1 set when the user may browse it.</summary>
        ENTRY_Locator_Flags = 141
    }

    public enum Privilege
    {
        Administration = 0, PRIV_ADMINISTRATION = 0, SECURABLE_OBJECT_ADDMINISTRATOR_PRIV = 0, RepositoryAccess = 0,
        Security = 1, PRV_CHANGE_ACL = 1, FS_PRIV_WORK_WITH_RIGHTS = 1, Privilege_Security_Write = 1, LFM_PRIV_TRUSTEE_ADMIN = 1,
        ManageTags = 2, PRV_MANAGE_TAGS = 2, FS_PRIV_MANAGE_TAG = 2,
        Purge = 3, PRV_PURGE_DELETED = 3, FS_PRIV_PURGE = 3, LFPRIV_AUDITRECYCLEBINS = 3,
        RecordsManagement = 4, Records = 4, FS_PRIV_MANAGE_RETENTION = 4, plConfigureRetention = 4, LFPRIV_MODIFY_RECORD_SERIES = 4, DispositionManagement = 4,
        ClassLevels = 5, FL_PRIV_CHANGE_CLASS_LEVELS = 5, LFSO_PRIV_ADMINISTER_CLEARANCE = 5,
        FilterExpression = 6, FS_PRIV_WORK_WITH_RIGHT_FILTER_EXPRESSION = 6, WebClient_ManageFilterExp = 6,
        PRV_DELETE_VERSION_HISTORY = 7,
        PRV_EDIT_COMMENT = 8,
        PRV_SAVE_RESTRICTED_EXPORTS = 9,
        PRV_SELECT_APPROVAL_FORM = 10,
        Privilege_ESD = 11
    }

    public enum Audit_Event
    {
        Export = 1, AUDITEVENT_EXPORT = 1, Audit_Event_Export_Document = 1, DOC_EXPORTED = 1, G2_AUDIT_EVENT_EXPORT = 1, LFAUDITEVENT_EXPORTED_ELECTRONIC_DOCUMENT = 1, LFAUDIT_TYPE_EXPORT = 1, ADO_WF_EXPORT = 1, AE_FILE = 1,
        AE_REMOVE_ELEC_DOCUMENT = 2, AET_Version_File_Delete = 2,
        AE_REPLACE_DOCUMENT = 3,
        LFSO_AUDIT_EVENT_DELETE_PAGE_RANGE = 4,
        LFSO_AUDIT_EVENT_VIEW_PAGE_USELIGS = 5, ObjectRead = 5
    }

    public enum License_Type
    {
        Full = 0, COMPLETE = 0, Client = 0, ElectronicDocumentManagement = 0, LFS_ANY_LICENSE = 0, WebAccess = 0, WEB_USER = 0, Administration = 0,
        ReadOnly = 1, LFM_LICENSE_READ_ONLY = 1, READONLY_LIC = 1, ltView = 1, Light = 1,
        Workflow = 2, LIC_TYPE_ACTION_USER = 2
    }

    public enum Field_Type
    {
        // Within a value the names stand in the order that makes Mono's Enum.ToString give the FIELD_TYPE_ name.
        STRING = 0, FT_STRING = 0, FIELD_TYPE_STRING = 0, FieldString = 0, szType_String = 0, AlphaNumeric = 0,
        LONG_INTEGER = 1, FIELD_TYPE_LONG_INTEGER = 1, LONG = 1, FT_LONG = 1, FieldLong = 1, Long_Integer = 1, szType_Long = 1,
        SHORT_INTEGER = 2, FIELD_TYPE_SHORT_INTEGER = 2, SHORT = 2, FT_SHORT = 2, FieldShort = 2, Short_Integer = 2,
        NUMERIC = 3, FT_NUMERIC = 3, FIELD_TYPE_NUMERIC = 3, FieldNumeric = 3, Double_Precision_Number = 3,
        DATE = 4, Date = 4, FT_DATE = 4, FieldDate = 4, LF_FT_DATE = 4, FIELD_TYPE_DATE = 4,
        TIME = 5, Time = 5, FIELD_TYPE_TIME = 5, FT_TIME = 5, FieldTime = 5, LF_FT_TIME = 5,
        FIELD_TYPE_DATE_TIME = 6, DATE_TIME = 6, DateTime = 6, FT_DATETIME = 6, FieldDateTime = 6, LF_FT_TIMESTAMP = 6, szType_DateTime = 6,
        // SHORT_STRING: its only caller (the Light field editor) offers and checks the field's list of values
        LIST = 7, FIELD_TYPE_LIST = 7, List = 7, FT_LIST = 7, FieldStringList = 7, ftGenList = 7, SHORT_STRING = 7,
        DATA = 8, FT_BINARY = 8, FIELD_TYPE_BLOB = 8, FieldData = 8, szType_Blob = 8,
        Link = 9, LINK = 9, WALLink = 9, WAVLink = 9,
        FT_UNKNOWN = 10
    }

    [System.Flags]
    public enum Document_Signature_Property
    {
        DSP_NONE = 0,
        DSP_SigID = 1, LFM_SIG_PROP_ID = 1,
        DSP_Timestamp = 2,
        DSP_UserName = 4,
        DSP_SigningCertificateSubject = 8,
        DSP_ValidationStatusCode = 16, DS_PROP_VERIFICATION = 16,
        LFDOCSIG_PROP_DOC_VERSION_NUMBER = 32,
        DSP_EXCLUDE_COUNTER_SIGNATURE_INFO = 64,
        DSP_EXCLUDE_FILE_FORMAT_GROUP = 128,
        DSP_EXCLUDE_SIGNATURE_DATA = 256,
        DS_PROP_ALL = 63, DOCSGNP_ALL = 63, DSP_ALL_FIELDS = 63, DSP_All = 63, LFDOCSIG_PROP_ALL = 63, LFM_SIG_PROP_ALL = 63, Sig_Prop_All = 63,
        DS_PROP_MINIMAL = 3,
        DS_PROP_BROWSE = 31
    }

    public enum Lock_Type
    {
        LFSO_LOCK_TYPE_UNLOCKED = 0, LOCK_NONE = 0, OBJ_NOLOCK = 0,
        LOCK_TYPE_READ = 1,
        LFSO_LOCK_TYPE_PESSIMISTIC = 2, LOCK_TYPE_READWRITE = 2, LockType_WRITE = 2,
        LFSO_LOCK_TYPE_CHECKED_OUT = 3,
        LOCK_VERSIONDATAWRITE = 4, ltVersionControlInfo = 4,
        RT_TEMPLATE_RIGHT = 5
    }

    public enum Audit_Event_Class
    {
        AEC_EXPORT_REASON = 1, LFAUDIT_EVENT_CLASS_CAPTURED_REASON = 1,
        Audit_Event_Class_Database_Properties_User_and_Group_Security_Session = 2,
        AEC_REF = 3,
        Result = 4
    }

    public enum Trustee_Type
    {
        // Within a value the names stand in the order that keeps the name Mono's Enum.GetName gives.
        LF_LOCAL_ACCOUNT = 0, TRUSTEE_USER = 0,
        Trustee_Group = 1,
        WINDOWS_ACCOUNT = 2, TRUSTEE_USERDOMAIN = 2, TRUSTEE_DOMAIN = 2,
        LDAP_ACCOUNT = 3,
        WEB_USER = 4,
        // Trustee_Username: its only caller (Light settings) hides the password link for it, as the Light
        // password page refuses a shared connection
        leShared = 5, Trustee_Username = 5,
        leAnonymous = 6
    }

    public enum Disposition_Type
    {
        DISPOSITION_TIME = 0, DispTime = 0,
        DISPOSITION_EVENT = 1, DispEvent = 1,
        DISPOSITION_TIME_EVENT = 2, DispEventTime = 2,
        DISPOSITION_SUPERSEDED = 3,
        DISPOSITION_LINKED_DISPOSITION = 4, LFDispositionLinkedDocs = 4, CutoffTypeLinkedDocument = 4,
        DISPOSITION_INTERVAL = 5,
        DISPOSITION_INTERVAL_EVENT = 6,
        DispContactCutOffEventTime = 7,
        DispContactCutOffTime = 8,
        DispExternal = 9,
        DispValidSecurityCompliantTime = 10
    }

    public enum Retention_Instruction
    {
        InstructRecordToKeepMetadata = 0,
        InstructRecordToKeepMetadataDoNotTransferRecords = 1,
        InstructRecordTohonorMaxTransferCount = 2,
        KeepMetadataDestroyOriginal = 3,
        KeepMetadataKeepOriginal = 4,
        LFRetentionDelete = 5,
        LFRetentionKeepByCopy = 6,
        LFRetentionKeepByReference = 7
    }

    public enum Review_Interval_Unit
    {
        LFReviewIntervalUnitNotSet = 0, ReviewIntervalUnitNone = 0, rintNone = 0,
        LFReviewIntervalUnitDay = 1, ReviewIntervalUnitDay = 1,
        LFReviewIntervalUnitMonth = 2, ReviewIntervalUnitMonth = 2
    }

    public enum Rotation_Amount
    {
        Rotate0 = 0,
        Rotate90 = 90, LF_ROTATE90 = 90, Rotation_90 = 90,
        Rotate180 = 180,
        Rotate270 = 270, LF_ROTATE270 = 270, Rotation_270 = 270
    }

    public enum Sort_Direction
    {
        SortAscending = 0, SORT_DIR_ASC = 0,
        SD_DESCENDING = 1, SORT_DIR_DESC = 1
    }

    public enum Recycle_Bin_Column
    {
        RCBCOL_UNKNOWN = 0,
        RECYCLE_BIN_COLUMN_NAME = 1, RCBCOL_ENTRY_NAME = 1,
        RECYCLE_BIN_COLUMN_PATH = 2, RCBCOL_ENTRY_PATH = 2,
        RECYCLE_BIN_COLUMN_TYPE = 3, RB_COL_TYPE_ENTRY_TYPE = 3,
        RCBCOL_ENTRY_TEMPLATE = 4,
        RECYCLE_BIN_COLUMN_DELETED = 5, RCBCOL_RECYCLE_TIME = 5, RBC_DELETED = 5,
        RCBCOL_RECYCLE_USER = 6, RECYCLE_BIN_COLUMN_DELETER_NAME = 6,
        RCBCOL_ENTRY_DATE = 7, RECYCLE_BIN_COLUMN_CREATED = 7,
        RCBCOL_ENTRY_TIME = 8,
        RB_COL_TYPE_STRING = 9
    }

    public enum Signature_Verification_Status
    {
        VALID_SIGNATURE = 0, LFSO_SIG_VERIFICATION_STATUS_VALID = 0, LFX509_CERT_OK = 0,
        BAD_SIGNATURE = 1, LFSO_SIG_VERIFICATION_STATUS_INVALID = 1, LFX509_CERT_SIGNATURE_INVALID = 1,
        LFSO_SIG_VERIFICATION_STATUS_UNTRUSTED = 2, LFX509_CERT_UNTRUSTED = 2, VALID_SIGNATURE_CHAIN_UNKNOWN = 2,
        LFX509_CERT_VERIFICATION_ERROR = 3
    }

    public enum Disposition_Action
    {
        DA_NONE = 0,
        DA_DESTROY = 1,
        DA_ACCESSION = 2, AccessionAction = 2,
        TransferAction = 3
    }

    public enum Disposition_Trigger_Action
    {
        DispFinal = 0,
        DispositionTriggerActionDoNotPerformDisposition = 1,
        DispositionTriggerActionPerformDispositionDuringAnyTransfer = 2,
        LFDispositionTriggerActionDestroy = 3,
        LFDispositionTriggerActionMove = 4
    }

    public enum Fuzzy_Type
    {
        FUZZY_NO = 0,
        FUZZY_PERCENT = 1,
        FuzzyType_Letter = 2, FUZZY_HALF = 2,
        FuzzyType_WordProximity = 3
    }

    /// <summary>Entry-type spellings callers compare with Entry_Type values.</summary>
    public static class LFEntryType
    {
        public const Entry_Type leDocument = (Entry_Type)2,
            leShortcut = (Entry_Type)3,
            leDocumentShortcut = (Entry_Type)3;
    }

    public enum Locale_Format
    {
        DateOnly = 0,
        Locale_Date = 1,
        ShortDateFormat = 2
    }

    public enum Annotation_Type
    {
        ANN_HIGHLIGHT = 0, LFSO_PAGE_ANN_HIGHLIGHT = 0,
        ANN_REDACTION = 1, LFSO_PAGE_ANN_REDACTION = 1,
        ANN_STICKYNOTE = 2, LFSO_PAGE_ANN_NOTE = 2,
        ANN_STAMP = 3, LFSO_PAGE_ANN_STAMP = 3,
        ANN_ATTACHMENT = 4,
        ANN_BITMAP = 5,
        ANN_CALLOUT = 6,
        ANN_FREEHAND = 7,
        ANN_LINE = 8,
        ANN_POLYGON = 9,
        ANN_RECTANGLE = 10,
        ANN_STRIKEOUT = 11,
        ANN_TEXTBOX = 12,
        ANN_UNDERLINE = 13
    }

    [System.Flags]
    public enum Entry_Flag
    {
        EF_ED = 1, ENTRY_FLAG_ELECTRONIC_DOCUMENT = 1,
        EF_RECORD_FOLDER = 2, ENTRY_FLAG_RECORD_FOLDER = 2,
        /// <summary>A folder: the Light pages open an entry with this bit as a folder listing.</summary>
        EF_FOLDER = 0x100
    }

    [System.Flags]
    public enum Page_Part
    {
        PagePartImage = 1,
        PagePartText = 2, LFPAGE_PP_TEXT = 2,
        LFPAGE_PP_WORD_LOCATIONS = 4
    }

    public enum Search_Status
    {
        PENDING = 0,
        SEARCHING = 1,
        COMPLETED = 2
    }

    public enum Hit_Type
    {
        HIT = 0, LFS_HIT_FULLTEXT = 0
    }

    public enum Tag_Column
    {
        COL_TAR_ID = 0,
        Tag_Column_From_Tag_ID = 1
    }

    [System.Flags]
    public enum EntryAce_Scope
    {
        ThisEntry = 1,
        Children = 2,
        ThisEntryAndChildren = 3
    }

    public enum Field_Format
    {
        DATETIME_LONG = 0,
        DATETIME_SHORT = 1,
        DATE_LONG = 2,
        DATE_SHORT = 3,
        NUMERIC_CURRENCY = 4,
        NUMERIC_GENERAL = 5,
        NUMERIC_PERCENT = 6,
        NUMERIC_SCIENTIFIC = 7,
        TIME_LONG = 8,
        TIME_SHORT = 9,
        USER_DEFINED = 10
    }

    public enum ArrowStyle
    {
        ArrowStyleBar = 0,
        ArrowStyleClosed = 1,
        ArrowStyleClosedReversed = 2,
        ArrowStyleDiamond = 3,
        ArrowStyleNone = 4,
        ArrowStyleOpen = 5,
        ArrowStyleOpenReversed = 6,
        ArrowStyleRound = 7,
        ArrowStyleSlash = 8,
        ArrowStyleSquare = 9
    }

    public enum ELFImageFormat
    {
        ELFImage2ColorPNG = 0,
        ELFImageBM = 1,
        ELFImageJPEG = 2,
        ELFImagePDFCompressed = 3,
        ELFImagePNG = 4,
        ELFImageTIFFG4 = 5,
        ELFImageTIFFJPEG = 6,
        ELFImageTIFFLZW = 7
    }

    public enum Version_Diff_Type
    {
        DIFF_TYPE_FILE = 0,
        DIFF_TYPE_RECTANGLE_NO_TEXT = 1,
        DIFF_TYPE_RECTANGLE_WITH_TEXT = 2,
        DIFF_TYPE_REDACTION = 3,
        DIFF_TYPE_SPECIAL_DOC_FILE = 4,
        DIFF_TYPE_TEMPLATE = 5,
        DIFF_TYPE_TEXT = 6,
        DIFF_TYPE_VERSION = 7
    }

    public enum LineStyle
    {
        LineStyleContinuous = 0,
        LineStyleDash = 1,
        LineStyleDashDot = 2,
        LineStyleDashDotDot = 3,
        LineStyleDot = 4
    }

    public enum Signature_Verification_Flag
    {
        LFM_DSIG_CHECK_SIGNATURE_PROPERTY = 0,
        LFM_DSIG_COMPARE_TO_LATEST_VERSION = 1,
        LFM_DSIG_IGNORE_CERT_CHAIN_VERIFICATION = 2,
        LFM_DSIG_VERIFY_COUNTERSIGNATURES = 3
    }

    public enum LFErrorCode
    {
        AEC_LabelLimitReached = 0,
        AEC_LabelTooLong = 1,
        AEC_LabelTruncated = 2
    }

    public enum Recycle_Bin_Type
    {
        RB_FULLENTRY = 0,
        RB_PAGE = 1,
        RB_EDOC = 2
    }

    public enum ShapeStyle
    {
        ShapeStyleEllipse = 0,
        ShapeStyleRectangle = 1,
        ShapeStyleRoundedRectangle = 2
    }

    [System.Flags]
    public enum Copy_Options
    {
        LFS_COPY_OPTION_COPY_METADATA = 1,
        LFS_COPY_OPTION_COPY_PARENT_CLEARANCE_LEVEL = 2
    }

    [System.Flags]
    public enum EntryAttribute
    {
        EntryAttribute_IsRecordFolder = 2,
        EntryAttribute_IsRecordSeries = 4
    }

    public enum Folder_Conflict_Action
    {
        FOLDER_CONFLICT_ACTION_DELETE_AND_IMPORT = 0,
        FOLDER_CONFLICT_ACTION_MERGE = 1
    }

    public enum LFCopyOverwrites
    {
        CO_OVERWRITE = 0,
        CO_OVERWRITE_VERSIONED = 1
    }

    public enum CheckIn_Option
    {
        KeepCheckedOut = 0
    }

    public enum Document_Delete_Option
    {
        DDO_IGNORE_LOCK_BLOCKAGES = 0
    }

    [System.Flags]
    public enum Document_Flags
    {
        ATTR_ELECT = 1
    }

    public enum Document_Signature_Manifest_Property
    {
        LFM_DSIG_PROP_VERIFICATION_DETAILS = 0
    }

    public enum Document_Signature_Manifest_Verification_Flag
    {
        LFM_FLAG_COMPARE_TO_LATEST_VERSION = 0
    }

    public enum Entry_Filter
    {
        FILTER_ENTRIES = 0
    }

    public enum Form_Logic_Rule_Relationship
    {
        FLRR_ANCESTOR = 0
    }

    public enum LFDataset_EnumName
    {
        TextDatum = 1
    }

    [System.Flags]
    public enum LFDocFlags
    {
        ELECTRONIC = 1
    }

    public enum LFDocHandleType
    {
        LFDocHandleType_Folder = 0
    }

    [System.Flags]
    public enum LFDocumentFlags
    {
        LFDOC_FLAGS_HAS_ELEC = 1
    }

    public enum PLock_Column
    {
        PLock_PATH = 0
    }

    public enum RevertToRevision1Flags
    {
        lRevertOverWriteTempFlag = 0
    }

    public enum Volume_Listing_Type
    {
        VL_TYPE_PHYSICAL_ONLY = 0
    }

    public static class Document_Signature_PropertyConstants
    {
        public const int dspAll = (int)Document_Signature_Property.DSP_All, dspIds = (int)Document_Signature_Property.DSP_SigID;
    }
    public static class Document_Signature_Load_FlagsConstants { public const int dslfVerification = 1, dslfCompareToLatest = 2; }
    public static class ILFEntryType { public const Entry_Type ShortcutType = Entry_Type.Shortcut; }
}
