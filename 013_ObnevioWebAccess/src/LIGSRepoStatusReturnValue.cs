/*
 * Carries one repository's check result: success flag, error message, code.
 */
using System;

namespace Obnevio.WebAccess
{
    public class LIGSRepoStatusReturnValue
    {
        public bool Success;
        public String ErrorMessage;
        public int ErrorCode;
    }
}
