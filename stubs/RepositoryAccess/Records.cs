// Stands in for the repository server's client library (Obnevio.RepositoryAccess.Records): the
// records-management objects (locations, events, calendar cycles, cutoff instructions, retention
// schedules), over the in-memory server of Store.cs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Obnevio.RepositoryAccess.Records
{
    /// <summary>Base of the records-management objects: saved with the records-manager privilege.</summary>
    public abstract class RecordsInfo : InfoBase
    {
        protected RecordsInfo() { }
        protected RecordsInfo(Session session) { Session = session; }

        public string Name { get; set; }
        string m_description;
        public string Description { get { return m_description ?? ""; } set { m_description = value; } }
        internal override string Key { get { return Name; } }
        internal override void AddSuffix(string suffix) { Name += suffix; }

        internal override void OnSave(RepositoryState repo)
        {
            if (!Session.HasAnyPrivileges(Privileges.RecordManager))
                throw Store.Denied();
            if (string.IsNullOrEmpty(Key))
                throw new ObnevioRepositoryException("The object needs a name.", Errors.InvalidEntryId);
        }

        internal override void OnDelete(RepositoryState repo)
        {
            OnSave(repo);
            if (UsedBy(repo))
                throw new ObnevioRepositoryException(string.Format("{0} is in use.", Key), Errors.InUse);
        }

        internal virtual bool UsedBy(RepositoryState repo) { return false; }

        internal static IEnumerable<T> All<T>(RepositoryState repo) { return repo.Table(typeof(T)).Cast<T>(); }
    }

    // ---- locations ----

    public static class Location
    {
        public static LocationInfo Create(LocationInfo info, bool freeName, Session session) { return Store.Create(info, freeName, session); }
        public static LocationInfoReader EnumAll(Session session) { return new LocationInfoReader(Store.All<LocationInfo>(session)); }
        public static LocationInfo GetInfo(int id, Session session) { return Store.Get<LocationInfo>(session, id); }
        public static LocationInfo GetInfo(string name, Session session) { return Store.Get<LocationInfo>(session, name); }
    }

    public sealed class LocationInfoReader : InfoReader<LocationInfo> { internal LocationInfoReader(IEnumerable<LocationInfo> e) : base(e) { } }

    /// <summary>A place records are transferred to.</summary>
    public class LocationInfo : RecordsInfo
    {
        public LocationInfo() { }
        public LocationInfo(Session session) : base(session) { }

        // Contact fields the user left unset read as empty text, as the server gives them.
        string m_address, m_contact1, m_contact2, m_phone1, m_phone2, m_email1, m_email2, m_fax;
        public string Address { get { return m_address ?? ""; } set { m_address = value; } }
        public string Contact1 { get { return m_contact1 ?? ""; } set { m_contact1 = value; } }
        public string Contact2 { get { return m_contact2 ?? ""; } set { m_contact2 = value; } }
        public string Phone1 { get { return m_phone1 ?? ""; } set { m_phone1 = value; } }
        public string Phone2 { get { return m_phone2 ?? ""; } set { m_phone2 = value; } }
        public string Email1 { get { return m_email1 ?? ""; } set { m_email1 = value; } }
        public string Email2 { get { return m_email2 ?? ""; } set { m_email2 = value; } }
        public string Fax { get { return m_fax ?? ""; } set { m_fax = value; } }

        internal override bool UsedBy(RepositoryState repo)
        {
            return All<CutoffCriterionInfo>(repo).Any(c => c.TriggerLocationId == Id)
                || All<DispositionScheduleInfo>(repo).Any(d => d.FinalLocationId == Id || d.TransferList.Any(t => t.LocationId == Id));
        }
    }

    // ---- events ----

    public static class Event
    {
        public static EventInfo Create(EventInfo info, bool freeName, Session session) { return Store.Create(info, freeName, session); }
        public static EventInfoReader EnumAll(Session session) { return new EventInfoReader(Store.All<EventInfo>(session)); }
        public static EventInfo GetInfo(int id, Session session) { return Store.Get<EventInfo>(session, id); }
        public static EventInfo GetInfo(string name, Session session) { return Store.Get<EventInfo>(session, name); }
    }

    public sealed class EventInfoReader : InfoReader<EventInfo> { internal EventInfoReader(IEnumerable<EventInfo> e) : base(e) { } }

    /// <summary>An event that starts a retention period.</summary>
    public class EventInfo : RecordsInfo
    {
        public EventInfo() { }
        public EventInfo(Session session) : base(session) { }

        internal override bool UsedBy(RepositoryState repo)
        {
            return All<CutoffCriterionInfo>(repo).Any(c => c.Events.Contains(Id)) || All<DispositionScheduleInfo>(repo).Any(d => d.AlternateScheduleTriggerEventId == Id);
        }
    }

    // ---- calendar cycles ----

    /// <summary>A cycle of months or of weekdays; Month and Monthly name the same value.</summary>
    public enum CalendarCycleType { Month = 0, Monthly = 0, Day = 1 }
    public enum MonthOfYear { January = 1, February, March, April, May, June, July, August, September, October, November, December }

    public class PeriodAndDescription
    {
        internal PeriodAndDescription(DayOfWeek day, MonthOfYear month, string description) { DayOfWeek = day; Month = month; Description = description; }
        public DayOfWeek DayOfWeek { get; private set; }
        public MonthOfYear Month { get; private set; }
        public string Description { get; private set; }
    }

    public static class CalendarCycle
    {
        /// <summary>Creates a cycle; a taken code gets the first free " (n)" suffix.</summary>
        public static CalendarCycleInfo Create(CalendarCycleInfo info, Session session) { return Store.Create(info, true, session); }
        public static CalendarCycleInfoReader EnumAll(Session session) { return new CalendarCycleInfoReader(Store.All<CalendarCycleInfo>(session)); }
        public static CalendarCycleInfo GetInfo(int id, Session session) { return Store.Get<CalendarCycleInfo>(session, id); }
        public static CalendarCycleInfo GetInfo(string code, Session session) { return Store.Get<CalendarCycleInfo>(session, code); }
    }

    public sealed class CalendarCycleInfoReader : InfoReader<CalendarCycleInfo> { internal CalendarCycleInfoReader(IEnumerable<CalendarCycleInfo> e) : base(e) { } }

    /// <summary>A cycle of cutoff dates: months of the year or days of the week, each with a description.</summary>
    public class CalendarCycleInfo : RecordsInfo
    {
        internal List<PeriodAndDescription> Items = new List<PeriodAndDescription>();

        public CalendarCycleInfo() { }
        public CalendarCycleInfo(Session session) : base(session) { }

        public string Code { get { return Name; } set { Name = value; } }
        public CalendarCycleType CalendarCycleType { get; set; }
        public int ItemCount { get { return Items.Count; } }
        public PeriodAndDescription this[int index] { get { return Items[index]; } }

        public void Add(MonthOfYear month, string description) { Items.Add(new PeriodAndDescription(0, month, description)); }
        public void Add(DayOfWeek day, string description) { Items.Add(new PeriodAndDescription(day, 0, description)); }
        public void ClearItems() { Items.Clear(); }

        internal override InfoBase Clone()
        {
            CalendarCycleInfo c = (CalendarCycleInfo)base.Clone();
            c.Items = Items.ToList();
            return c;
        }

        internal override bool UsedBy(RepositoryState repo) { return All<CutoffCriterionInfo>(repo).Any(c => c.CalendarCycleId == Id); }
    }

    // ---- cutoff instructions ----

    public enum RetentionType { Event = 1, Period = 2, PeriodEvent = 3, PageRange = 4, SourceTracking = 5, PeriodPage = 6, PageRangeEvent = 7 }
    public enum RetentionTriggerAction { AnyLocation = 65, SubLocation = 70, DirectLocation = 88 }

    public static class CutoffCriterion
    {
        public static CutoffCriterionInfo Create(CutoffCriterionInfo info, bool freeName, Session session) { return Store.Create(info, freeName, session); }
        public static CutoffCriterionInfoReader EnumAll(Session session) { return new CutoffCriterionInfoReader(Store.All<CutoffCriterionInfo>(session)); }
        public static CutoffCriterionInfo GetInfo(int id, Session session) { return Store.Get<CutoffCriterionInfo>(session, id); }
        public static CutoffCriterionInfo GetInfo(string name, Session session) { return Store.Get<CutoffCriterionInfo>(session, name); }
    }

    public sealed class CutoffCriterionInfoReader : InfoReader<CutoffCriterionInfo> { internal CutoffCriterionInfoReader(IEnumerable<CutoffCriterionInfo> e) : base(e) { } }

    /// <summary>When a record series is cut off: after a period, on events, or by link to another entry.</summary>
    public class CutoffCriterionInfo : RecordsInfo
    {
        internal List<int> Events = new List<int>();

        public CutoffCriterionInfo() { }
        public CutoffCriterionInfo(Session session) : base(session) { }

        public RetentionType RetentionType { get; set; }
        public int Interval { get; set; }
        public int CalendarCycleId { get; set; }
        public bool IsEligibleByAnyEvent { get; set; }
        public RetentionTriggerAction TriggerAction { get; set; }
        public int TriggerLinkTypeId { get; set; }
        public int TriggerLocationId { get; set; }
        public int[] EventIds { get { return Events.ToArray(); } }
        public int EventCount { get { return Events.Count; } }

        public void AddEvent(int eventId) { if (!Events.Contains(eventId)) Events.Add(eventId); }
        public void ClearEvents() { Events.Clear(); }

        internal override InfoBase Clone()
        {
            CutoffCriterionInfo c = (CutoffCriterionInfo)base.Clone();
            c.Events = Events.ToList();
            return c;
        }

        internal override void OnSave(RepositoryState repo)
        {
            base.OnSave(repo);
            if (Events.Any(e => !repo.Table(typeof(EventInfo)).Any(x => x.Id == e))
                || (CalendarCycleId != 0 && !repo.Table(typeof(CalendarCycleInfo)).Any(x => x.Id == CalendarCycleId))
                || (TriggerLocationId != 0 && !repo.Table(typeof(LocationInfo)).Any(x => x.Id == TriggerLocationId))
                || (TriggerLinkTypeId != 0 && !repo.Table(typeof(EntryLinkTypeInfo)).Any(x => x.Id == TriggerLinkTypeId)))
                throw new ObnevioRepositoryException("The cutoff instruction names an event, cycle, location or link type that does not exist.", Errors.InvalidEntryId);
        }
    }

    // ---- retention schedules ----

    public enum DispositionType { LocationAccession = 1, Destruction = 2, PermanentRetention = 3 }
    public enum RetentionInstructions { AcceptToNewLocation = 1, DestroyRecords = 2, KeepRecords = 3, DoNothing = 4 }

    public class TransferInfo
    {
        internal TransferInfo(int index, int locationId, int months, RetentionInstructions instructions, string description)
        {
            Index = index; LocationId = locationId; RetentionMonths = months; Instructions = instructions; Description = description;
        }

        public int Index { get; internal set; }
        public int LocationId { get; private set; }
        public int RetentionMonths { get; private set; }
        public RetentionInstructions Instructions { get; private set; }
        public string Description { get; private set; }
    }

    public sealed class TransferCollection : ReadOnlyCollection<TransferInfo> { internal TransferCollection(IList<TransferInfo> e) : base(e) { } }

    public static class DispositionSchedule
    {
        public static DispositionScheduleInfo Create(DispositionScheduleInfo info, bool freeName, Session session) { return Store.Create(info, freeName, session); }
        public static DispositionScheduleInfoReader EnumAll(Session session) { return new DispositionScheduleInfoReader(Store.All<DispositionScheduleInfo>(session)); }
        public static DispositionScheduleInfo GetInfo(int id, Session session) { return Store.Get<DispositionScheduleInfo>(session, id); }
        public static DispositionScheduleInfo GetInfo(string name, Session session) { return Store.Get<DispositionScheduleInfo>(session, name); }
    }

    public sealed class DispositionScheduleInfoReader : InfoReader<DispositionScheduleInfo> { internal DispositionScheduleInfoReader(IEnumerable<DispositionScheduleInfo> e) : base(e) { } }

    /// <summary>A retention schedule: how long records are kept, where they are transferred and how they end.</summary>
    public class DispositionScheduleInfo : RecordsInfo
    {
        internal List<TransferInfo> TransferList = new List<TransferInfo>();

        public DispositionScheduleInfo() { }
        public DispositionScheduleInfo(Session session) : base(session) { }

        public int RetentionMonths { get; set; }
        public DispositionType FinalDisposition { get; private set; }
        public RetentionInstructions DispositionAction { get; private set; }
        public int FinalLocationId { get; private set; }
        public int AlternateScheduleId { get; private set; }
        public int AlternateScheduleTriggerEventId { get; private set; }
        public bool HasAlternateSchedule { get { return AlternateScheduleId != 0; } }
        public int TransferCount { get { return TransferList.Count; } }
        public TransferCollection Transfers { get { return new TransferCollection(TransferList.ToList()); } }

        /// <summary>The transfer at a 1-based position.</summary>
        public TransferInfo GetTransfer(int index) { return TransferList[index - 1]; }

        public void AddTransfer(int locationId, int retentionMonths, RetentionInstructions instructions, string description)
        {
            InsertTransfer(TransferList.Count + 1, locationId, retentionMonths, instructions, description);
        }

        /// <summary>Inserts a transfer at a 1-based position.</summary>
        public void InsertTransfer(int index, int locationId, int retentionMonths, RetentionInstructions instructions, string description)
        {
            TransferList.Insert(Math.Max(0, Math.Min(index - 1, TransferList.Count)), new TransferInfo(index, locationId, retentionMonths, instructions, description));
            for (int i = 0; i < TransferList.Count; i++)
                TransferList[i].Index = i + 1;
        }

        public void ClearTransfers() { TransferList.Clear(); }

        public void SetFinalDisposition(DispositionType type, RetentionInstructions action) { SetFinalDisposition(type, action, 0); }

        public void SetFinalDisposition(DispositionType type, RetentionInstructions action, int locationId)
        {
            FinalDisposition = type;
            DispositionAction = action;
            FinalLocationId = type == DispositionType.LocationAccession ? locationId : 0;
        }

        public void SetAlternateSchedule(int triggerEventId, int scheduleId)
        {
            AlternateScheduleTriggerEventId = triggerEventId;
            AlternateScheduleId = scheduleId;
        }

        internal override InfoBase Clone()
        {
            DispositionScheduleInfo c = (DispositionScheduleInfo)base.Clone();
            c.TransferList = TransferList.Select(t => new TransferInfo(t.Index, t.LocationId, t.RetentionMonths, t.Instructions, t.Description)).ToList();
            return c;
        }

        internal override void OnSave(RepositoryState repo)
        {
            base.OnSave(repo);
            IEnumerable<int> locations = TransferList.Select(t => t.LocationId).Concat(FinalLocationId != 0 ? new[] { FinalLocationId } : new int[0]);
            if (locations.Any(l => !repo.Table(typeof(LocationInfo)).Any(x => x.Id == l))
                || (AlternateScheduleTriggerEventId != 0 && !repo.Table(typeof(EventInfo)).Any(x => x.Id == AlternateScheduleTriggerEventId))
                || (AlternateScheduleId != 0 && (AlternateScheduleId == Id || !repo.Table(typeof(DispositionScheduleInfo)).Any(x => x.Id == AlternateScheduleId))))
                throw new ObnevioRepositoryException("The schedule names a location, event or schedule that does not exist.", Errors.InvalidEntryId);
        }

        internal override bool UsedBy(RepositoryState repo) { return All<DispositionScheduleInfo>(repo).Any(d => d.AlternateScheduleId == Id); }
    }
}
