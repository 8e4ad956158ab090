/*
 * Flags for repository operations: logon state, IsSM, admin lockout and connection privilege.
 */
namespace WebAdminShared.DataObjects
{
    [System.Serializable]
    public class WebReposOperation
    {
        public bool IsLogon;
        public bool IsSM;
        public bool AdminLockout;
        public bool HasPriConnections;
    }
}
