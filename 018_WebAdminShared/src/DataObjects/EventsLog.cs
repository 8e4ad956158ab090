/*
 * Represents one event log entry; its level uses StandardEventLevel from
 * System.Diagnostics.Eventing.Reader.
 */
using System;
using System.Diagnostics.Eventing.Reader;

namespace WebAdminShared.DataObjects
{
    public class EventsLog
    {
        public StandardEventLevel Type;
        public WebDateTime DateTime;
        /// <summary>
        /// Fully qualified because the field named DateTime above would otherwise be found first
        /// when the name is looked up inside this class.
        /// </summary>
        public System.DateTime TimeCreated;
        public UInt16 Category;
        public String User;
        public String Source;
        public String ComputerName;
        public String Message;
        public UInt16 EventID;
        public int ID;
        public Int64 DaysToNow;
    }
}
