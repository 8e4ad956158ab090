/*
 * Describes full-text search servers. FtsStat adds a list of server and repository pairs to the
 * server name, status and error message it inherits from ServerBase. ServerFtsDetail gives the
 * search server and status for one repository.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class FtsRepository
    {
        public string ServerName;
        public string RepositoryName;
    }

    [Serializable]
    public class FtsStat : ServerBase
    {
        public FtsRepository[] RepositoryList;
    }

    [Serializable]
    public class ServerFtsDetail
    {
        public string RepositoryName;
        public string FtsServerName;
        public ServerStatus Status;
    }
}
