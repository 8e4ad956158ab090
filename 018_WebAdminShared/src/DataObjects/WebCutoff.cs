/*
 * Describes a retention cutoff: its type, period, trigger settings and event lists, along with
 * arrays of cycles, document links and locations.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebCutoff
    {
        public int ID;
        public String Name;
        public String Description;
        public WebRetentionType Type;
        /// <summary>
        /// Period is a string while Interval is an int; both are stored as given, with no parsing
        /// or checks.
        /// </summary>
        public String Period;
        public int CycyleId;
        public int TriggerLinkType;
        public WebRetentionTriggerAction LinkAction;
        public int TriggerLocation;
        public String[] Events;
        /// <summary>
        /// Events and RemainingEvents are separate arrays; nothing here checks whether they
        /// overlap.
        /// </summary>
        public String[] RemainingEvents;
        public bool IsTriggerWithAnyEvent;
        public String DocLink;
        public String Location;
        public WebCycle[] Cycles;
        public WebDocLink[] DocLinks;
        public WebLocation[] Locations;
        public int Interval;
    }
}
