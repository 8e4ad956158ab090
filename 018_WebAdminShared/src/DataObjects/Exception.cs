/*
 * Defines a base exception for the web admin code and two subclasses that keep their text in a
 * public field instead of passing it to the base constructor.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [global::System.Serializable]
    public class WebAdminException : Exception
    {
        public WebAdminException() { }
        public WebAdminException(string msg) : base(msg) { }
        public WebAdminException( string message, Exception innerException ) : base( message, innerException ) { }  
    }

    public class NoAuthenException : WebAdminException
    {
        public string message;
        /// <summary>
        /// Calls the parameterless base, so Message keeps the default text; callers read the
        /// message field instead.
        /// </summary>
        public NoAuthenException(string msg)
        {
            message = msg;
        }
    }

    public class NoNeedSysAuthenException:WebAdminException
    {
        public string message;
        public NoNeedSysAuthenException(string msg)
        {
            message = msg;
        }
    }
}
