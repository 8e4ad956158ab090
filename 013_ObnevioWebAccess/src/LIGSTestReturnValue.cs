/*
 * Gathers the outcome of each connection check; the constructor starts every flag false and the
 * repository map empty, so checks that never ran read as failed.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.WebAccess
{
    [Serializable]
    public class LIGSTestReturnValue
    {
        public LIGSTestReturnValue()
        {
            PingStatus = false;
            TilingStatus = false;
            PasswordStatus = false;
            RepoStatus = new Dictionary<String, LIGSRepoStatusReturnValue>();
        }

        public bool PingStatus;
        public bool TilingStatus;
        public bool PasswordStatus;
        public Dictionary<String, LIGSRepoStatusReturnValue> RepoStatus;
    }
}
