/*
 * Groups a sign-in kind (AuthType) with a user name, password, server and repository into one
 * serializable record, all as public fields with no checks.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class Authentication
    {
        public AuthType AuthType;
        public string UserName;
        public string Password;
        public string Server;
        public string Repos;
    }
}
