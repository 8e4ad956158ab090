using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    /// <summary>
    /// Session counts and connection termination. Connections are terminated by int ID.
    /// </summary>
    public interface ISession
    {
        SessionCounts GetSessionCounts();

        WebConnection[] GetCurrentConnections();

        void TerminateConnection(int[] ids);

        bool HasManageSesssionPrivilege();
    }
}
