/*
 * Reports one operation's status, error code and message, and the client application and host that
 * started it.
 */
using System;

namespace WebAdminShared.DataObjects
{
    public class OperationInfo
    {
        public bool AsyncOperation { get; set; }
        public string ClientApplicationName { get; set; }
        public String ClientHostName { get; set; }
        public String Description { get; set; }
        public OperationErrorCode ErrorCode { get; set; }
        public String Message { get; set; }
        public OperationStatus Status { get; set; }
        /// <summary>
        /// IsFailed is a separate flag; nothing in this class ties it to Status or ErrorCode.
        /// </summary>
        public bool IsFailed { get; set; }
    }
}
