namespace Obnevio.WebAccess.Common
{
    /// <summary>Repository error codes (the low word of the library's HRESULTs) the pages test for.</summary>
    public enum LfErrorEnum
    {
        LF_E_NOENTRY = 9001,
        LF_E_NAMECONFLICT = 9002,
        LF_E_ALREADYLOCKED = 9003,
        LF_E_OBJECT_DELETED = 9004,
        LF_E_NOCONNECTION = 9005,
        LF_E_NODATABASE = 9009,
        LF_E_CONNNOTTHERE = 9011,
        LF_E_NOTLOGGEDIN = 9012,
        LF_E_ACCESS_DENIED = 9013,
        LF_E_OBJECT_NOT_FOUND = 9014,
        LF_E_PATH_INVALID = 9015,
        /// <summary>The parent folder of a new entry is gone.</summary>
        LF_E_PARENTNOAMECACHE = 9016,
        FCSERR_PASSWORD_SIMPLE = 9027,
        FCSERR_PASSWORD_PREVIOUSLY_USED = 9113,
        FCSERR_PASSWORD_NOT_MATCH = 9114,
        FCSERR_PASSWORD_USERNAME_CONTAINED = 9157,
        FCSERR_PASSWORD_MINIMUM_LENGTH_EXCEPTION = 9158,
        LF_E_DUPLICATE_VERSION_LABEL = 9164,
        LFERR_RM_ENTRY_DESTROYED = 9200,
        /// <summary>Windows ERROR_NOT_FOUND, raised by directory lookups.</summary>
        ERROR_NOT_FOUND = 1168
    }
}
