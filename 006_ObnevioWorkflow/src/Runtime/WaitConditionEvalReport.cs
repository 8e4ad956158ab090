using System;

namespace Obnevio.Workflow.Runtime
{
    /// <summary>
    /// Message that includes the WaitConditionEvalFlags from an EnvelopeReceived event.
    /// </summary>
    [Serializable]
    public class WaitConditionEvalReport
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public WaitConditionEvalReport(){ }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="flags">The WaitConditionEvalFlags triggering this report.</param>
        /// <param name="userSid">The SID of the analyzer triggering the report.</param>
        /// <param name="userName">The name of the analyzer triggering the report.</param>
        /// <param name="eventId">The modification id of the event triggering the Report</param>
        public WaitConditionEvalReport(WaitConditionEvalFlags flags, string userSid, string userName, long eventId){
            // Stores the values as given. Null names or SIDs are kept as null.
            this.flags = flags;
            this.userSid = userSid;
            this.userName = userName;
            this.eventId = eventId;
        }
        
        private WaitConditionEvalFlags flags;
        /// <summary>
        /// The WaitConditionEvalFlags from the EnvelopeRecievedEventArgs.
        /// </summary>
        public WaitConditionEvalFlags Flags
        {
            get { return flags; }
            set{ flags = value; }
        }

        private string userName;
        /// <summary>
        /// The name of the analyzer triggering the report, usually passed
        /// as the MODIFIEDBYNAME value in the LFENV.
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        private string userSid;
        /// <summary>
        /// The SID of the analyzer triggering the report, usually passed
        /// as the MODIFIEDBY value in the LFENV.
        /// </summary>
        public string UserSID
        {
            get { return userSid; }
            set { userSid = value; }
        }
        private long eventId;
        /// <summary>
        /// The modification ID of the event triggering the report.
        /// </summary>
        public long EventId
        {
            get { return eventId; }
            set { eventId = value; }
        }

        /// <summary>
        /// Checks if the particular flag is set.
        /// </summary>
        /// <param name="flag">Flag</param>
        /// <returns>True if the flag is set, otherwise it's false</returns>
        public bool HasFlag(WaitConditionEvalFlags flag)
        {
            // When flag is zero this is always true, because any value masked with zero equals
            // zero. A combined flag is true only when every bit in it is set.
            return ((flags & flag) == flag);
        }

        /// <summary>
        /// Set or clears a flag
        /// </summary>
        /// <param name="flag">The WaitConditionEvalFlags to set or clear</param>
        /// <param name="isSet">True to set, false to clear</param>
        public void SetFlag(WaitConditionEvalFlags flag, bool isSet)
        {
            if (isSet)
            {
                flags |= flag;
            }
            else
            {
                // Clearing only touches the bits in flag and leaves the others set. Clearing a
                // zero flag changes nothing.
                flags = flags & ~flag;
            }
        }
    }
}
