/*
 * Tracks a long-running operation: its ID, account, operation type, start time and a completion
 * percentage.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]

    public class WebLongOperation
    {
        public String ID;
        public String AccountName;
        public WebOperationType OperationType;
        public WebDateTime StartedTime;
        public int CompletedPercent;
    }
}
