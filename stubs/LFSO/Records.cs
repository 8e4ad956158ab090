// Stands in for LFSO91Lib's records management: record series, record folder and record
// properties, the repository's retention schedules, cutoff criteria, review cycles, events,
// locations and transfers (from the seed), freezes, cutoff and final disposition.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LFSO91Lib
{
    public class ILFRetentionSchedule : ILFObject
    {
        internal SNamed S;
        public int ID { get { return S.Id; } }
        public string Name { get { return S.Name; } }
        public int HoldDuration { get { return S.Number; } }
        public Disposition_Action FinalDispositionAction { get { return (Disposition_Action)S.Kind; } }
        /// <summary>
        /// In this stub the final location is the repository's first location and the alternate
        /// schedule, trigger event and transfers below are fixed, whatever the seed holds; the
        /// library returns the values configured on the schedule itself.
        /// </summary>
        public LFLocation FinalDispositionLocation { get { var l = Db.R.Locations.FirstOrDefault(); return l == null ? null : new LFLocation { Name = l.Name }; } }
        public Retention_Instruction KeepMetadata { get { return Retention_Instruction.KeepMetadataDestroyOriginal; } }
        public LFRetentionSchedule AltRetentionSchedule { get { return null; } }
        public LFEvent TriggerEvent { get { return null; } }
        public int TransferCount { get { return 0; } }
        public LFTransfer get_Transfer(int index) { throw Err.Make(LFError.INVALID_PARAMETER, "The schedule has no transfers."); }
        public int get_IndexOfTransfer(object transfer) { return 0; }
    }
    public class LFRetentionSchedule : ILFRetentionSchedule { }

    public class ILFTransfer : ILFObject { public int Duration { get; internal set; } public LFLocation Location { get; internal set; } public Retention_Instruction RetentionInstructions { get; internal set; } }
    public class LFTransfer : ILFTransfer { }
    public class ILFLocation : ILFObject { public string Name { get; internal set; } }
    public class LFLocation : ILFLocation { }
    public class ILFEvent : ILFObject { public int ID { get; internal set; } public string Name { get; internal set; } }
    public class LFEvent : ILFEvent { }
    public class ILFCycle : ILFObject { public int ID { get; internal set; } public string Code { get; internal set; } public string Description { get; internal set; } }
    public class LFCycle : ILFCycle { }

    public class ILFCutoffCriterion : ILFObject
    {
        internal SNamed S;
        public int ID { get { return S.Id; } }
        public string Name { get { return S.Name; } }
        public int Interval { get { return S.Number; } }
        public LFCycle Cycle { get { return Db.RecordMgrProperties.Cycle(S.Code); } }
        /// <summary>Cut off by time, or when its events (from the seed) have dates.</summary>
        public Disposition_Type Type { get { return S.Events.Count == 0 ? Disposition_Type.DISPOSITION_TIME : Disposition_Type.DISPOSITION_EVENT; } }
        /// <summary>
        /// The trigger values below are fixed in this stub; the library reports what the cutoff
        /// criterion is configured with.
        /// </summary>
        public Disposition_Trigger_Action TriggerAction { get { return Disposition_Trigger_Action.DispositionTriggerActionDoNotPerformDisposition; } }
        public ILFLinkType TriggerLinkType { get { return null; } }
        public LFLocation TriggerLocation { get { return null; } }
        public bool IsTriggerWithAnyEvent { get { return false; } }
        public int Count { get { return S.Events.Count; } }
        /// <summary>The criterion's events, from 1.</summary>
        public LFEvent this[int index]
        {
            get
            {
                if (index < 1 || index > S.Events.Count) throw Err.Make(LFError.INVALID_PARAMETER, "The criterion has no event " + index + ".");
                var e = Db.R.Events.First(x => x.Id == S.Events[index - 1]); return new LFEvent { ID = e.Id, Name = e.Name };
            }
        }
    }
    public class LFCutoffCriterion : ILFCutoffCriterion { }

    public class ILFRecordMgrProperties : ILFObject
    {
        public LFCollection GetAllRetentionSchedules() { return new LFCollection(Db.R.Retention.Select(s => new LFRetentionSchedule { Db = Db, S = s })); }
        public LFCollection GetAllCutoffCriteria() { return new LFCollection(Db.R.Cutoffs.Select(s => new LFCutoffCriterion { Db = Db, S = s })); }
        public LFCollection GetAllCycles() { return new LFCollection(Db.R.Cycles.Select(c => Cycle(c.Code))); }
        public LFCollection GetAllEvents() { return new LFCollection(Db.R.Events.Select(e => new LFEvent { ID = e.Id, Name = e.Name })); }
        public LFCollection GetAllLocations() { return new LFCollection(Db.R.Locations.Select(l => new LFLocation { Name = l.Name })); }
        public LFRetentionSchedule GetRetentionScheduleByID(int id) { var s = Db.R.Retention.FirstOrDefault(x => x.Id == id); if (s == null) throw Err.NotFound(); return new LFRetentionSchedule { Db = Db, S = s }; }
        public LFCutoffCriterion GetCutoffCriterionByID(int id) { var s = Db.R.Cutoffs.FirstOrDefault(x => x.Id == id); if (s == null) throw Err.NotFound(); return new LFCutoffCriterion { Db = Db, S = s }; }
        public LFCycle GetCycleByCode(string code) { var c = Cycle(code); if (c == null) throw Err.NotFound(); return c; }
        internal LFCycle Cycle(string code) { var c = Db.R.Cycles.FirstOrDefault(x => x.Code == code); return c == null ? null : new LFCycle { ID = c.Id, Code = c.Code, Description = c.Text }; }
    }
    public class LFRecordMgrProperties : ILFRecordMgrProperties { }

    public class ILFFreezeData : ILFObject
    {
        internal ILFEntry E;
        List<SFreeze> F { get { return E.N.Record.Freezes; } }
        public int Count { get { return F.Count; } }
        public LFFreeze this[int index] { get { return new LFFreeze { E = E, F = F[index - 1] }; } }
        public void Freeze(string reason) { E.Db.Need(E.N, Access_Right.RecordProperties); F.Add(new SFreeze { Id = E.R.NextId(), Reason = reason ?? "" }); }
        public void Unfreeze() { E.Db.Need(E.N, Access_Right.RecordProperties); F.Clear(); }
        public LFFreeze RetrieveFreeze() { return F.Count == 0 ? null : new LFFreeze { E = E, F = F[F.Count - 1] }; }
        public void Update() { }
    }
    public class LFFreezeData : ILFFreezeData { }
    public class LFFreeze : ILFObject
    {
        internal ILFEntry E; internal SFreeze F;
        public string Reason { get { return F.Reason; } set { F.Reason = value ?? ""; } }
        public DateTime Date { get { return F.Date; } }
        public LFSingleEntryListing GetSingleEntryListing(object listingParams) { return new LFSingleEntryListing(E.Db, E.N, listingParams as ILFSingleListingParams); }
        public void Update() { }
    }

    public class LFEventDate : ILFObject { public int EventID { get; set; } public object Date { get; set; } }
    public class LFEventDateClass : LFEventDate { }

    /// <summary>What record folders and records share.</summary>
    public class ILFRecordBase : ILFObject
    {
        internal ILFEntry E; internal SRecord Rec { get { return E.N.Record ?? (E.N.Record = new SRecord()); } }
        public LFDatabase Database { get { return E.Db; } }
        public LFRetentionSchedule RetentionSchedule
        {
            get { var s = E.R.Retention.FirstOrDefault(x => x.Id == Rec.RetentionId); return s == null ? null : new LFRetentionSchedule { Db = E.Db, S = s }; }
            set { Rec.RetentionId = value == null ? 0 : value.ID; }
        }
        public LFCutoffCriterion CutoffCriterion
        {
            get { var s = E.R.Cutoffs.FirstOrDefault(x => x.Id == Rec.CutoffId); return s == null ? null : new LFCutoffCriterion { Db = E.Db, S = s }; }
            set { Rec.CutoffId = value == null ? 0 : value.ID; }
        }
        public bool IsCutoff { get { return Rec.Cutoff; } }
        public object CutoffDate { get { return Rec.CutoffDate; } }
        public object TriggerDate { get { return Rec.TriggerDate; } set { Rec.TriggerDate = value as DateTime?; } }
        public object LastTransfer { get { return Rec.LastTransfer == 0 ? null : (object)Rec.LastTransfer; } }
        public LFFreezeData FreezeData { get { return new LFFreezeData { E = E, Db = E.Db }; } }
        public bool IsPermanent { get { return Rec.Permanent; } set { Rec.Permanent = value; } }
        public void Cutoff() { E.Db.Need(E.N, Access_Right.RecordProperties); Rec.Cutoff = true; Rec.CutoffDate = DateTime.Today; }
        public void UnCutoff() { E.Db.Need(E.N, Access_Right.RecordProperties); Rec.Cutoff = false; Rec.CutoffDate = null; }
        public void ConfirmTransfer(object transfer) { Rec.LastTransfer++; }
        /// <summary>The hold of the retention schedule, counted from the cutoff date (or the given date).</summary>
        public object CalcDispEligDate(object date)
        {
            var rs = RetentionSchedule; var from = date as DateTime? ?? Rec.CutoffDate ?? DateTime.Today;
            return rs == null ? (object)null : from.AddMonths(rs.HoldDuration);
        }
        /// <summary>
        /// The event dates are ignored in this stub, so this gives the same date as
        /// CalcDispEligDate(null).
        /// </summary>
        public object CalcDispEligDateByEv(object eventDates) { return CalcDispEligDate(null); }
        public object CalcCutoffEligDateByEv(object eventDates)
        {
            var c = CutoffCriterion; var d = (eventDates as Array)?.Cast<object>().OfType<LFEventDate>().Select(x => x.Date as DateTime?).FirstOrDefault(x => x != null) ?? DateTime.Today;
            return c == null ? d : d.AddMonths(c.Interval);
        }
        /// <summary>Carries out the schedule's final action: destroy moves the entry to the recycle bin.</summary>
        public void ConfirmFinalDisposition()
        {
            E.Db.Need(E.N, Access_Right.RecordProperties);
            if (Rec.Freezes.Count > 0) throw Err.Make(LFError.ACCESS_DENIED, "The record is frozen.");
            Rec.Disposed = true;
            var rs = RetentionSchedule;
            if (rs != null && rs.FinalDispositionAction == Disposition_Action.DA_DESTROY) LFRecycleBin.Recycle(E.Db, E.N, Recycle_Bin_Type.RB_FULLENTRY);
        }
        public void Update() { E.Touch(); }
    }

    public class ILFRecordFolderProperties : ILFRecordBase
    {
        public LFFolder RecordFolder { get { return (LFFolder)E; } }
        public bool IsClosed { get { return Rec.Closed; } set { Rec.Closed = value; } }
        public string Authority { get { return Rec.Authority ?? ""; } set { Rec.Authority = value; } }
        public object FilingDate { get { return Rec.FilingDate; } set { Rec.FilingDate = value as DateTime?; } }
        public LFCycle ReviewCycle { get { return E.Db.RecordMgrProperties.Cycle(Rec.ReviewCycle); } set { Rec.ReviewCycle = value == null ? null : value.Code; } }
        public int ReviewInterval { get { return Rec.ReviewInterval; } set { Rec.ReviewInterval = value; } }
        public Review_Interval_Unit ReviewIntervalUnit { get { return Rec.ReviewUnit; } set { Rec.ReviewUnit = value; } }
        public void set_EventDate(object evt, object date) { var id = evt is ILFEvent ? ((ILFEvent)evt).ID : Convert.ToInt32(evt); Rec.Events[id] = date as DateTime?; }
        public object get_EventDate(object evt) { DateTime? d; return Rec.Events.TryGetValue(evt is ILFEvent ? ((ILFEvent)evt).ID : Convert.ToInt32(evt), out d) ? d : null; }
        /// <summary>
        /// Always false in this stub; the library checks the records against the folder's schedule.
        /// </summary>
        public bool AreRecordsEligibleForTransfer() { return false; }
        public void ConfirmTransferForRecords(object transfer) { foreach (var r in Records()) (r.Record ?? (r.Record = new SRecord())).LastTransfer++; }
        IEnumerable<SNode> Records() { return E.R.Children(E.N.Id).Where(c => c.IsRecord); }
        public bool IsEligibleForFinalDisposition { get { var d = CalcDispEligDate(null) as DateTime?; return Rec.Cutoff && d != null && d <= DateTime.Today; } }
        public bool AreRecordsEligibleForDisp() { return GetRecordsEligibleForDisp().Count > 0; }
        public LFCollection GetRecordsEligibleForDisp()
        {
            return new LFCollection(Records().Where(r => r.Record != null && r.Record.Cutoff).Select(r => LFEntry.Wrap(E.Db, r)));
        }
    }
    public class LFRecordFolderProperties : ILFRecordFolderProperties { internal LFRecordFolderProperties(ILFEntry e) { E = e; Db = e.Db; } }

    public class ILFRecordProperties : ILFRecordBase
    {
        public object Record { get { return E; } }
        public LFFolder RecordFolder { get { return E.ParentFolder; } }
        public object LastReviewDate { get { return Rec.LastReview; } set { Rec.LastReview = value as DateTime?; } }
        public object CalcNextReviewDate(object date)
        {
            var f = E.R.Node(E.N.ParentId); var rec = f?.Record; var from = date as DateTime? ?? Rec.LastReview ?? DateTime.Today;
            if (rec == null || rec.ReviewInterval <= 0) return from;
            return rec.ReviewUnit == Review_Interval_Unit.LFReviewIntervalUnitDay ? from.AddDays(rec.ReviewInterval) : from.AddMonths(rec.ReviewInterval);
        }
    }
    public class LFRecordProperties : ILFRecordProperties { internal LFRecordProperties(ILFEntry e) { E = e; Db = e.Db; } }

    public class LFRecordSeriesProperties : ILFObject
    {
        internal ILFEntry E; SRecord Rec { get { return E.N.Record ?? (E.N.Record = new SRecord()); } }
        internal LFRecordSeriesProperties(ILFEntry e) { E = e; Db = e.Db; }
        public string Code { get { return Rec.Code ?? ""; } set { Rec.Code = value; } }
        public string Authority { get { return Rec.Authority ?? ""; } set { Rec.Authority = value; } }
        public bool Cascade { get { return Rec.Cascade; } set { Rec.Cascade = value; } }
        public bool IsPermanent { get { return Rec.Permanent; } set { Rec.Permanent = value; } }
        public LFRetentionSchedule RetentionSchedule
        {
            get { var s = E.R.Retention.FirstOrDefault(x => x.Id == Rec.RetentionId); return s == null ? null : new LFRetentionSchedule { Db = E.Db, S = s }; }
            set { Rec.RetentionId = value == null ? 0 : value.ID; }
        }
        public LFCutoffCriterion CutoffCriterion
        {
            get { var s = E.R.Cutoffs.FirstOrDefault(x => x.Id == Rec.CutoffId); return s == null ? null : new LFCutoffCriterion { Db = E.Db, S = s }; }
            set { Rec.CutoffId = value == null ? 0 : value.ID; }
        }
        public LFCycle ReviewCycle { get { return E.Db.RecordMgrProperties.Cycle(Rec.ReviewCycle); } set { Rec.ReviewCycle = value == null ? null : value.Code; } }
        public int ReviewInterval { get { return Rec.ReviewInterval; } set { Rec.ReviewInterval = value; } }
        public Review_Interval_Unit ReviewIntervalUnit { get { return Rec.ReviewUnit; } set { Rec.ReviewUnit = value; } }
        public LFFreezeData FreezeData { get { return new LFFreezeData { E = E, Db = E.Db }; } }
        public void Update() { E.Db.Need(E.N, Access_Right.RecordProperties); E.Touch(); }
    }
}
