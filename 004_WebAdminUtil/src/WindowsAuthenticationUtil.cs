/*
 * Declares the numeric logon provider and logon type values used for Windows logon calls.
 */
namespace WebAdminUtil
{
  public enum LOGON_PROVIDER : int
  {
    LOGON32_PROVIDER_DEFAULT = 0,
    LOGON32_PROVIDER_WINNT35 = 1,
    LOGON32_PROVIDER_WINNT40 = 2,
    LOGON32_PROVIDER_WINNT50 = 3
  }
  public enum LOGON_TYPE : int
  {
    LOGON32_LOGON_NETWORK = 3,
    LOGON32_LOGON_INTERACTIVE = 2
  }
}
