/*
 * Defines integer enums whose values match the Win32 logon provider and logon type constants, so
 * they can be passed unchanged as int arguments.
 */
namespace RepAccessInterface
{
    public enum LOGON_PROVIDER : int
    {
        LOGON32_PROVIDER_DEFAULT = 0,
        LOGON32_PROVIDER_WINNT35 = 1,
        LOGON32_PROVIDER_WINNT40 = 2,
        LOGON32_PROVIDER_WINNT50 = 3
    }

    /// <summary>
    /// The gaps in numbering follow the Win32 constants, so these values must not be renumbered.
    /// </summary>
    public enum LOGON_TYPE : int
    {
        LOGON32_LOGON_INTERACTIVE = 2,
        LOGON32_LOGON_NETWORK = 3,
        LOGON32_LOGON_BATCH = 4,
        LOGON32_LOGON_SERVICE = 5,
        LOGON32_LOGON_UNLOCK = 7,
        LOGON32_LOGON_NEW_CREDENTIALS = 9
    }
}
