using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>An error as shown to the user: its text and, for repository errors, the repository error code.</summary>
    public class WebAccessException : Exception
    {
        public WebAccessException(string message, int lfErrorCode, Exception inner) : base(message, inner)
        {
            LfErrorCode = lfErrorCode;
        }

        /// <summary>The repository error code (e.g. 9010), or 0 when the error did not come from the repository.</summary>
        public int LfErrorCode { get; private set; }
    }

    /// <summary>Turns the errors of the repository library into messages for the user, and logs them.</summary>
    public static class ErrorHandler
    {
        const int LfFacility = unchecked((int)0x80040000);

        /// <summary>The repository error code of an HRESULT of the repository's facility (0x8004xxxx); any other value is returned as it is.</summary>
        public static int ConvertToLfError(int hresult)
        {
            return (hresult & unchecked((int)0xFFFF0000)) == LfFacility ? hresult & 0xFFFF : hresult;
        }

        /// <summary>
        /// The exception to report: a repository error gets the localized text of its code
        /// (resource LFERR_&lt;code&gt;), else the library's own message. The error is logged.
        /// </summary>
        public static WebAccessException Standardize(Exception exception)
        {
            if (exception is TargetInvocationException && exception.InnerException != null)
            {
                return Standardize(exception.InnerException);
            }
            WebAccessException standard = exception as WebAccessException;
            if (standard != null)
            {
                return standard;
            }
            Logger.LogException(exception);
            COMException comException = exception as COMException;
            if (comException != null)
            {
                int code = ConvertToLfError(comException.ErrorCode);
                string key = "LFERR_" + code;
                string text = StringTable.GetErrorString(key);
                return new WebAccessException(text == key ? comException.Message : text, code, exception);
            }
            return new WebAccessException(exception == null ? string.Empty : exception.Message, 0, exception);
        }
    }
}
