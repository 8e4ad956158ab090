/*
 * Describes one connection: its user, idle time, running long operation, client machine, license
 * type, application and repository, plus flags for the current user and the system user.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebConnection
    {
        public int ID;
        public string UserName;

        public TimeSpan InactiveDuration;
        public WebOperationType LongOperation;
        public string ClientMachine;
        public WebLicenseType LicenseType;
        public string Application;
        public string Repository;

        public bool IsCurrent;
        public bool IsSystemUser;
    }
}
