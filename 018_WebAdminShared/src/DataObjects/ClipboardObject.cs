/*
 * Carries a set of IDs together with the repository and server they belong to.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class ClipboardObject
    {
        public String RepoName;
        public String ServerName;
        public String[] IDs;
    }
}
