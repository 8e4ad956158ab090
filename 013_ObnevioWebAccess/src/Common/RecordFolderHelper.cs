using System;
using System.Collections.Generic;
using System.Linq;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Security;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Common.Security
{
    /// <summary>A records management location with its contact details.</summary>
    public class RMLocation
    {
        public string Location { get; set; }
        public string Description { get; set; }
        public string Address { get; set; }
        public string Contact1 { get; set; }
        public string Contact2 { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Email1 { get; set; }
        public string Email2 { get; set; }
        public string Fax { get; set; }

        /// <summary>
        /// Only the name comes from the location. The other fields are empty strings, never null. A
        /// null location gives null.
        /// </summary>
        internal static RMLocation Of(ILFLocation location)
        {
            return location == null ? null : new RMLocation { Location = location.Name, Description = "", Address = "", Contact1 = "", Contact2 = "",
                Phone1 = "", Phone2 = "", Email1 = "", Email2 = "", Fax = "" };
        }
    }

    /// <summary>A transfer of a retention schedule: after how long, where to, and what to keep.</summary>
    public class RMTransfer
    {
        public int Duration { get; set; }
        public RMLocation RMLocation { get; set; }
        public Retention_Instruction RetentionInstruction { get; set; }
    }
}

namespace Obnevio.WebAccess.Common
{
    /// <summary>The records management properties of an entry (record series, record folder or record), as the file plan shows them.</summary>
    public class RMInfo
    {
        public bool IsValid { get; set; }
        public string EntryName { get; set; }
        public string EntryPath { get; set; }
        public string EntryTypeString { get; set; }
        public bool IsSeries { get; set; }
        public bool IsRecordFolder { get; set; }
        public bool IsIndependentRecord { get; set; }
        public string SeriesName { get; set; }
        public string SeriesDescription { get; set; }
        public string Code { get; set; }
        public string Authority { get; set; }
        public DateTime FilingDate { get; set; }
        public bool IsPermanent { get; set; }
        public bool IsFrozen { get; set; }
        public bool HasCutoffCriterion { get; set; }
        public string CutoffName { get; set; }
        public string CutoffDescription { get; set; }
        public Disposition_Type CutoffDispositionType { get; set; }
        public Disposition_Trigger_Action CutoffTriggerAction { get; set; }
        public string CutoffTriggerDocumentRelationship { get; set; }
        public RMLocation CutoffTriggerLocation { get; set; }
        public bool CutoffTriggerWithAnyEvent { get; set; }
        public List<string> CutoffCriterionEvents { get; set; }
        public string CutoffCycleDescription { get; set; }
        public int Interval { get; set; }
        public bool HasRetentionSchedule { get; set; }
        public string RetentionName { get; set; }
        public string RetentionDescription { get; set; }
        public int RetentionHoldDuration { get; set; }
        public Disposition_Action FinalDispositionAction { get; set; }
        public RMLocation FinalDispositionLocation { get; set; }
        public bool KeepMetadata { get; set; }
        public List<RMTransfer> RMTransfers { get; set; }
        public string AlternateScheduleName { get; set; }
        public string AltTriggerEventName { get; set; }
        public bool HasRetroRetentionSchedule { get; set; }
        public string RetroScheduleName { get; set; }
        public bool HasReviewCycle { get; set; }
        public string ReviewCycleCode { get; set; }
        public string ReviewCycleDescription { get; set; }
        public int ReviewInterval { get; set; }
        public Review_Interval_Unit ReviewIntervalUnit { get; set; }
        /// <summary>For a series or folder, the records filed directly in it.</summary>
        public List<RMInfo> IndependentRecords { get; set; }
    }

    public static class RMHelper
    {
        /// <summary>
        /// Every valid result starts with empty, non-null lists, so callers can iterate them
        /// without null checks.
        /// </summary>
        static RMInfo Base(ILFEntry entry, string typeKey)
        {
            return new RMInfo
            {
                IsValid = true,
                EntryName = entry.Name,
                EntryPath = entry.FullPath,
                EntryTypeString = StringTable.GetString(typeKey),
                CutoffCriterionEvents = new List<string>(),
                RMTransfers = new List<RMTransfer>(),
                IndependentRecords = new List<RMInfo>()
            };
        }

        static void Schedule(RMInfo info, LFRetentionSchedule schedule, LFCutoffCriterion cutoff)
        {
            if (cutoff != null)
            {
                info.HasCutoffCriterion = true;
                info.CutoffName = cutoff.Name;
                // The description is filled with the name.
                info.CutoffDescription = cutoff.Name;
                info.CutoffDispositionType = cutoff.Type;
                info.CutoffTriggerAction = cutoff.TriggerAction;
                info.CutoffTriggerLocation = RMLocation.Of(cutoff.TriggerLocation);
                info.CutoffTriggerDocumentRelationship = cutoff.TriggerLinkType == null ? "" : cutoff.TriggerLinkType.ToString();
                info.CutoffTriggerWithAnyEvent = cutoff.IsTriggerWithAnyEvent;
                // The criterion's events are indexed from 1 to Count inclusive.
                for (int i = 1; i <= cutoff.Count; i++)
                {
                    info.CutoffCriterionEvents.Add(cutoff[i].Name);
                }
                info.CutoffCycleDescription = cutoff.Cycle == null ? "" : cutoff.Cycle.Description;
                info.Interval = cutoff.Interval;
            }
            if (schedule != null)
            {
                info.HasRetentionSchedule = true;
                info.RetentionName = schedule.Name;
                info.RetentionDescription = schedule.Name;
                info.RetentionHoldDuration = schedule.HoldDuration;
                info.FinalDispositionAction = schedule.FinalDispositionAction;
                info.FinalDispositionLocation = RMLocation.Of(schedule.FinalDispositionLocation);
                // Any instruction other than LFRetentionDelete counts as keeping metadata.
                info.KeepMetadata = schedule.KeepMetadata != Retention_Instruction.LFRetentionDelete;
                // Transfers are indexed from 1 to TransferCount inclusive, in schedule order.
                for (int i = 1; i <= schedule.TransferCount; i++)
                {
                    LFTransfer transfer = schedule.get_Transfer(i);
                    info.RMTransfers.Add(new RMTransfer { Duration = transfer.Duration, RMLocation = RMLocation.Of(transfer.Location), RetentionInstruction = transfer.RetentionInstructions });
                }
                LFRetentionSchedule alternate = schedule.AltRetentionSchedule;
                info.AlternateScheduleName = alternate == null ? null : alternate.Name;
                info.AltTriggerEventName = schedule.TriggerEvent == null ? null : schedule.TriggerEvent.Name;
            }
        }

        static void Review(RMInfo info, LFCycle cycle, int interval, Review_Interval_Unit unit)
        {
            // A review cycle counts as present if either a cycle or an interval unit is set.
            info.HasReviewCycle = cycle != null || unit != Review_Interval_Unit.LFReviewIntervalUnitNotSet;
            info.ReviewCycleCode = cycle == null ? null : cycle.Code;
            info.ReviewCycleDescription = cycle == null ? null : cycle.Description;
            info.ReviewInterval = interval;
            info.ReviewIntervalUnit = unit;
        }

        /// <summary>The properties of a record series or record folder (with the records filed in it).</summary>
        public static RMInfo GetRMInfo(LFFolder folder)
        {
            // A record series is checked before a record folder. A folder that is neither gives
            // IsValid false.
            if (folder.IsRecordSeries)
            {
                LFRecordSeriesProperties series = folder.RecordSeriesProperties;
                RMInfo info = Base(folder, "RECORD_SERIES");
                info.IsSeries = true;
                info.SeriesName = folder.Name;
                info.SeriesDescription = folder.Comment;
                info.Code = series.Code;
                info.Authority = series.Authority;
                info.IsPermanent = series.IsPermanent;
                // Any freeze entry makes the entry frozen.
                info.IsFrozen = series.FreezeData.Count > 0;
                Schedule(info, series.RetentionSchedule, series.CutoffCriterion);
                Review(info, series.ReviewCycle, series.ReviewInterval, series.ReviewIntervalUnit);
                AddRecords(info, folder);
                return info;
            }
            if (folder.IsRecordFolder)
            {
                LFRecordFolderProperties properties = folder.RecordFolderProperties;
                RMInfo info = Base(folder, "RECORD_FOLDER");
                info.IsRecordFolder = true;
                info.Authority = properties.Authority;
                // A FilingDate that is not a DateTime, including null, becomes DateTime.MinValue.
                info.FilingDate = properties.FilingDate as DateTime? ?? DateTime.MinValue;
                info.IsPermanent = properties.IsPermanent;
                info.IsFrozen = properties.FreezeData.Count > 0;
                Schedule(info, properties.RetentionSchedule, properties.CutoffCriterion);
                Review(info, properties.ReviewCycle, properties.ReviewInterval, properties.ReviewIntervalUnit);
                AddRecords(info, folder);
                return info;
            }
            // Still gives non-null empty lists, like Base.
            return new RMInfo { IsValid = false, EntryName = folder.Name, EntryPath = folder.FullPath, CutoffCriterionEvents = new List<string>(), RMTransfers = new List<RMTransfer>(), IndependentRecords = new List<RMInfo>() };
        }

        static void AddRecords(RMInfo info, LFFolder folder)
        {
            // Takes only the direct children that are records. Subfolders are not walked, and a
            // record's own result has no IndependentRecords.
            foreach (LFDocument document in folder.GetChildren().OfType<LFDocument>().Where(d => d.IsRecord))
            {
                info.IndependentRecords.Add(GetRMInfo(document));
            }
        }

        /// <summary>The properties of a record.</summary>
        public static RMInfo GetRMInfo(LFDocument document)
        {
            if (!document.IsRecord)
            {
                return new RMInfo { IsValid = false, EntryName = document.Name, EntryPath = document.FullPath, CutoffCriterionEvents = new List<string>(), RMTransfers = new List<RMTransfer>(), IndependentRecords = new List<RMInfo>() };
            }
            LFRecordProperties properties = document.RecordProperties;
            RMInfo info = Base(document, "RECORD");
            info.IsIndependentRecord = true;
            info.IsPermanent = properties.IsPermanent;
            info.IsFrozen = properties.FreezeData.Count > 0;
            Schedule(info, properties.RetentionSchedule, properties.CutoffCriterion);
            return info;
        }
    }

    /// <summary>What the records management dialog offers for a record folder or record, and what it shows.</summary>
    public static class RecordFolderHelper
    {
        static ILFRecordBase Record(object entity)
        {
            // A hard cast, so an entity that is not an ILFRecordBase throws InvalidCastException.
            // Every public member below goes through it.
            return (ILFRecordBase)entity;
        }

        static ILFRecordFolderProperties Folder(object entity)
        {
            // Gives null for a record, so this tells folders and records apart.
            return entity as ILFRecordFolderProperties;
        }

        static bool Frozen(object entity)
        {
            return Record(entity).FreezeData.Count > 0;
        }

        static DateTime? DispositionDate(object entity)
        {
            // A result that is not a DateTime, including null, gives null.
            return Record(entity).CalcDispEligDate(null) as DateTime?;
        }

        static bool Eligible(object entity, Disposition_Action action)
        {
            ILFRecordBase record = Record(entity);
            LFRetentionSchedule schedule = record.RetentionSchedule;
            DateTime? date = DispositionDate(entity);
            // All conditions must hold: the matching final action, cut off, not frozen, and an
            // eligibility date of today or earlier (local date).
            return schedule != null && schedule.FinalDispositionAction == action && record.IsCutoff && !Frozen(entity) && date.HasValue && date.Value <= DateTime.Today;
        }

        static string Date(object value)
        {
            DateTime? date = value as DateTime?;
            return date.HasValue ? DateTimeUtil.GetShortDateString(date.Value) : string.Empty;
        }

        public static bool ShowAltRetentionSection(object entity) { LFRetentionSchedule s = Record(entity).RetentionSchedule; return s != null && s.AltRetentionSchedule != null; }
        /// <summary>
        /// Only record folders whose cutoff criterion is event-based, meaning not DISPOSITION_TIME,
        /// have event dates to set.
        /// </summary>
        public static bool ShowSetEventDate(object entity) { LFCutoffCriterion c = Record(entity).CutoffCriterion; return Folder(entity) != null && c != null && c.Type != Disposition_Type.DISPOSITION_TIME; }
        public static bool ShowRetentionTransfer(object entity) { LFRetentionSchedule s = Record(entity).RetentionSchedule; return s != null && s.TransferCount > 0; }
        public static bool ShowRetentionAccession(object entity) { LFRetentionSchedule s = Record(entity).RetentionSchedule; return s != null && s.FinalDispositionAction == Disposition_Action.DA_ACCESSION; }
        public static bool ShowRetentionDestroy(object entity) { LFRetentionSchedule s = Record(entity).RetentionSchedule; return s != null && s.FinalDispositionAction == Disposition_Action.DA_DESTROY; }

        public static bool AllowClose(object entity) { return Folder(entity) != null && !Folder(entity).IsClosed; }
        public static bool AllowReopen(object entity) { return Folder(entity) != null && Folder(entity).IsClosed; }
        public static bool AllowModifyEventDates(object entity) { return ShowSetEventDate(entity) && !Record(entity).IsCutoff; }
        public static bool AllowCutoff(object entity) { return !Record(entity).IsCutoff && Record(entity).CutoffCriterion != null && !Frozen(entity); }
        public static bool AllowUncutoff(object entity) { return Record(entity).IsCutoff && !Frozen(entity); }
        public static bool AllowExportForTransfer(object entity) { return ShowRetentionTransfer(entity) && Record(entity).IsCutoff; }
        public static bool AllowConfirmTransfer(object entity) { return AllowExportForTransfer(entity); }
        /// <summary>
        /// A caller typed as ILFRecordFolderProperties binds here and gets the same answer as the
        /// object overload.
        /// </summary>
        public static bool AllowConfirmTransfer(ILFRecordFolderProperties entity) { return AllowExportForTransfer(entity); }
        public static bool AllowDestroy(object entity) { return Eligible(entity, Disposition_Action.DA_DESTROY); }
        public static bool AllowExportForAccession(object entity) { return Eligible(entity, Disposition_Action.DA_ACCESSION); }
        public static bool AllowConfirmAccession(object entity) { return Eligible(entity, Disposition_Action.DA_ACCESSION); }
        /// <summary>
        /// A null TriggerDate means the alternate schedule's trigger event has not been recorded
        /// yet.
        /// </summary>
        public static bool AllowAltRetentionSetEvent(object entity) { return ShowAltRetentionSection(entity) && Record(entity).TriggerDate == null; }
        public static bool AllowAltRetentionUnsetEvent(object entity) { return ShowAltRetentionSection(entity) && Record(entity).TriggerDate != null; }
        public static bool IsCutoff(object entity) { return Record(entity).IsCutoff; }
        public static bool HasRetentionSchedule(object entity) { return Record(entity).RetentionSchedule != null; }

        /// <summary>"Frozen", "Closed", "Cut off", "Active"...</summary>
        public static string GetStatusString(object entity)
        {
            // Precedence is Frozen, then Closed, then Cut off, then Active. A frozen closed folder
            // shows only "Frozen".
            if (Frozen(entity)) return StringTable.GetString("FROZEN");
            if (Folder(entity) != null && Folder(entity).IsClosed) return StringTable.GetString("CLOSED");
            if (Record(entity).IsCutoff) return StringTable.GetString("CUTOFF");
            return StringTable.GetString("ACTIVE");
        }

        public static string GetStatusString(ILFRecordFolderProperties entity) { return GetStatusString((object)entity); }
        public static string GetStatusString(ILFRecordProperties entity) { return GetStatusString((object)entity); }

        /// <summary>Where the entry is now: the location of the last confirmed transfer, else none.</summary>
        public static string GetCurrentLocation(object entity)
        {
            ILFRecordBase record = Record(entity);
            // LastTransfer is the 1-based number of the last confirmed transfer. With no number,
            // no schedule, or a number beyond the schedule's count, the entry counts as still in
            // the repository.
            int? transfers = record.LastTransfer as int?;
            LFRetentionSchedule schedule = record.RetentionSchedule;
            if (!transfers.HasValue || schedule == null || transfers.Value > schedule.TransferCount)
            {
                return StringTable.GetString("REPOSITORY");
            }
            return schedule.get_Transfer(transfers.Value).Location.Name;
        }

        public static string GetCurrentLocation(ILFRecordFolderProperties entity) { return GetCurrentLocation((object)entity); }
        public static string GetCurrentLocation(ILFRecordProperties entity) { return GetCurrentLocation((object)entity); }

        /// <summary>The date of the first event of the cutoff criterion that has one.</summary>
        public static string CriticalEventDate(object entity)
        {
            ILFRecordFolderProperties folder = Folder(entity);
            LFCutoffCriterion cutoff = Record(entity).CutoffCriterion;
            if (folder == null || cutoff == null)
            {
                return string.Empty;
            }
            // Gives the first event in the criterion's order that has a date, not the earliest
            // date.
            for (int i = 1; i <= cutoff.Count; i++)
            {
                object date = folder.get_EventDate(cutoff[i]);
                if (date != null)
                {
                    return Date(date);
                }
            }
            return string.Empty;
        }

        public static string GetCutoffEligDate(object entity)
        {
            // The eligibility date comes from the folder's event dates. For a record the event
            // list is empty.
            return Record(entity).CutoffCriterion == null ? string.Empty : Date(Record(entity).CalcCutoffEligDateByEv(EventDates(entity)));
        }

        public static string GetFinalDispEligDate(object entity)
        {
            return Date(DispositionDate(entity));
        }

        /// <summary>The next transfer's location and instruction (none when all are done).</summary>
        static LFTransfer NextTransfer(object entity)
        {
            ILFRecordBase record = Record(entity);
            LFRetentionSchedule schedule = record.RetentionSchedule;
            // No LastTransfer counts as none done. With 3 transfers, LastTransfer 1 gives transfer
            // 2, and LastTransfer 3 gives null.
            int done = record.LastTransfer as int? ?? 0;
            return schedule == null || done >= schedule.TransferCount ? null : schedule.get_Transfer(done + 1);
        }

        public static string GetCurrentTransferLocation(object entity) { LFTransfer t = NextTransfer(entity); return t == null || t.Location == null ? string.Empty : t.Location.Name; }
        public static string GetCurrentTransferInstruction(object entity) { LFTransfer t = NextTransfer(entity); return t == null ? string.Empty : t.RetentionInstructions.ToString(); }

        public static string GetAccessionLocation(object entity)
        {
            LFRetentionSchedule schedule = Record(entity).RetentionSchedule;
            return schedule == null || schedule.FinalDispositionLocation == null ? string.Empty : schedule.FinalDispositionLocation.Name;
        }

        public static string GetAltRetentionEvent(object entity)
        {
            LFRetentionSchedule schedule = Record(entity).RetentionSchedule;
            return schedule == null || schedule.TriggerEvent == null ? string.Empty : schedule.TriggerEvent.Name;
        }

        public static string GetAltEventDateString(object entity)
        {
            return Date(Record(entity).TriggerDate);
        }

        /// <summary>Whether the metadata stays when the entry is destroyed or accessioned.</summary>
        public static bool RetainMetadataAtDisposition(object entity)
        {
            LFRetentionSchedule schedule = Record(entity).RetentionSchedule;
            return schedule != null && schedule.KeepMetadata != Retention_Instruction.LFRetentionDelete;
        }

        static LFEventDate[] EventDates(object entity)
        {
            ILFRecordFolderProperties folder = Folder(entity);
            LFCutoffCriterion cutoff = Record(entity).CutoffCriterion;
            List<LFEventDate> dates = new List<LFEventDate>();
            if (folder != null && cutoff != null)
            {
                for (int i = 1; i <= cutoff.Count; i++)
                {
                    // An event with no date is passed on with a null Date.
                    dates.Add(new LFEventDateClass { EventID = cutoff[i].ID, Date = folder.get_EventDate(cutoff[i]) });
                }
            }
            return dates.ToArray();
        }

        /// <summary>The events of the cutoff criterion: [event ID, name, date].</summary>
        public static List<List<object>> GetEventDateData(object entity)
        {
            ILFRecordFolderProperties folder = Folder(entity);
            LFCutoffCriterion cutoff = Record(entity).CutoffCriterion;
            List<List<object>> events = new List<List<object>>();
            // The null checks sit in the loop condition, so a record, or a folder without a cutoff
            // criterion, gives an empty list.
            for (int i = 1; cutoff != null && folder != null && i <= cutoff.Count; i++)
            {
                events.Add(new List<object> { cutoff[i].ID, cutoff[i].Name, Date(folder.get_EventDate(cutoff[i])) });
            }
            return events;
        }

        /// <summary>The transfers of the retention schedule: [location, date due, instruction].</summary>
        public static List<List<object>> GetTransferLocationData(object entity)
        {
            // An entry that is not yet cut off is projected as if cut off today.
            return GetProjectedTransferLocationData(entity, Record(entity).CutoffDate as DateTime? ?? DateTime.Today);
        }

        /// <summary>The transfers as they would fall if the entry were cut off on <paramref name="cutoffDate"/>.</summary>
        public static List<List<object>> GetProjectedTransferLocationData(object entity, DateTime cutoffDate)
        {
            LFRetentionSchedule schedule = Record(entity).RetentionSchedule;
            List<List<object>> transfers = new List<List<object>>();
            // Durations add up, because each transfer's due date counts from cutoff. With
            // durations 12 and 24 and cutoff 2000-01-31, the dates are 2001-01-31 and 2004-01-31.
            // AddMonths clamps to the month's end, so cutoff 2000-01-31 with a duration of 1 gives
            // 2000-02-29.
            int months = 0;
            for (int i = 1; schedule != null && i <= schedule.TransferCount; i++)
            {
                LFTransfer transfer = schedule.get_Transfer(i);
                months += transfer.Duration;
                // The instruction is given as the enum member's name, not through
                // GetRetentionInstructionsString.
                transfers.Add(new List<object> { transfer.Location == null ? "" : transfer.Location.Name, Date(cutoffDate.AddMonths(months)), transfer.RetentionInstructions.ToString() });
            }
            return transfers;
        }

        public static string GetRetentionInstructionsString(Retention_Instruction instruction)
        {
            // Three display groups: delete, keep metadata only, and retain all. Any other value,
            // including values added later, shows the RETENTION_INSTRUCTION_NULL string.
            switch (instruction)
            {
                case Retention_Instruction.LFRetentionDelete:
                    return StringTable.GetString("RETENTION_INSTRUCTION_DELETE_RECORD");
                case Retention_Instruction.InstructRecordToKeepMetadata:
                case Retention_Instruction.InstructRecordToKeepMetadataDoNotTransferRecords:
                case Retention_Instruction.KeepMetadataDestroyOriginal:
                    return StringTable.GetString("RETENTION_INSTRUCTION_KEEP_METADATA_ONLY");
                case Retention_Instruction.KeepMetadataKeepOriginal:
                case Retention_Instruction.LFRetentionKeepByCopy:
                case Retention_Instruction.LFRetentionKeepByReference:
                    return StringTable.GetString("RETENTION_INSTRUCTION_RETAIN_ALL_DATA");
                default:
                    return StringTable.GetString("RETENTION_INSTRUCTION_NULL");
            }
        }
    }
}
