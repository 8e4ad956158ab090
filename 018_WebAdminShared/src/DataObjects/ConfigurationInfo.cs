/*
 * Bundles configuration flags, a log level string, a system name and account credentials into one
 * serializable record; the fields are public and nothing here validates them.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class ConfigurationInfo
    {
        public bool NeedSystemCheck;
        public bool CanSetLogLevel;
        public bool KerberosInUsed;
        public bool LFAuthServerOn;
        public String LogLevel;
        public String SystemName;
        public String PassWord;
        public String UserName;
    }
}
