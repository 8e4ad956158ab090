/*
 * Holds server ports and general settings: manager names, the default repository and the full
 * repository list.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebServerPort
    {
        public int Port;
        public int NotificationsPort;
        public int LFAPIPort;
    }

    [Serializable]
    public class WebServerSettings
    {
        public WebServerPort Port;
        public String[] Managers;
        public String DefaultRepository;
        /// <summary>
        /// Nothing here checks that DefaultRepository appears in AllRepositories.
        /// </summary>
        public String[] AllRepositories;
        public bool Usepudge;
    }
}
