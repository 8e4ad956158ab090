using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Shared name, status and error text for both ServerStat and FtsStat.
    /// </summary>
    [Serializable]
    public class ServerBase
    {
        public string ServerName;
        public ServerStatus Status;
        public string ErrorMessage;
    }

    [Serializable]
    public class ServerStat : ServerBase
    {
        public ServerType ST;

        /// <summary>
        /// FtsStatus is a second ServerStatus, kept beside the inherited Status.
        /// </summary>
        public ServerStatus FtsStatus;
        public Int32 FullLicenseTotal;		 // Total number of Full licenses
        public Int32 FullLicenseInUse;		 // Number of in use Full licenses
        public Int32 RetrievalLicenseInUse;  // Number of in use Retrival licenses
        public Int32 RetrievalLicenseTotal;  // Total number of Retrival licenses
        public Int32 NamedUserLicenseInUse;
        public Int32 NameUserLicenseTotal;
        public Int32 PublicConcurrentLicenseInUse; // Number of licenses in use
        public Int32 PublicConcurrentLicenseTotal; // Number total
        /// <summary>
        /// IsRunning is stored apart from Status, and nothing here derives one from the other.
        /// </summary>
        public bool IsRunning;

        public String[] RepositoryList;
    }

    [Serializable]
    public class NavServer
    {
        public ServerInfo Info;
        public LicF Features;
        /// <summary>
        /// This is the same plain string list as ServerStat.RepositoryList, but it is not
        /// inherited.
        /// </summary>
        public string[] RepositoryList;
    }

    [Serializable]
    public class ServerInfo
    {
        public ServerStatus ServerStatus;
        public ServerType ST;
        public bool IsSM;

        public String Name;
    }
}
