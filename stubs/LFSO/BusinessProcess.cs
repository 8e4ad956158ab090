// Stands in for LFSO91Lib's business processes: the processes of the seed, the process entities
// started on entries, and their journals.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LFSO91Lib
{
    public class LFBusinessProcessDatabase : ILFObject
    {
        public LFCollection GetAllProcesses() { return new LFCollection(Db.R.Processes.Select(p => new LFBusinessProcess { Db = Db, P = p })); }
        public LFBusinessProcess LookupProcessByID(int id) { var p = Db.R.Processes.FirstOrDefault(x => x.Id == id); if (p == null) throw Err.NotFound(); return new LFBusinessProcess { Db = Db, P = p }; }
        public LFCollection GetEntitiesByEntryID(int entryId) { return new LFCollection(Db.R.Entities.Where(e => e.EntryId == entryId).Select(e => new LFBusinessProcessEntity { Db = Db, E = e })); }
        public LFBusinessProcessEntity LookupEntityByID(long id) { var e = Db.R.Entities.FirstOrDefault(x => x.Id == id); if (e == null) throw Err.NotFound(); return new LFBusinessProcessEntity { Db = Db, E = e }; }
    }

    public class LFBusinessProcess : ILFObject
    {
        internal SProcess P;
        public int ID { get { return P.Id; } }
        public string Name { get { return P.Name; } }
        public int Flags { get { return P.Flags; } }
        /// <summary>Mean run time, in seconds, of the process's finished entities.</summary>
        public double AverageDuration { get { var done = Db.R.Entities.Where(e => e.ProcessId == P.Id && e.End != null).ToList(); return done.Count == 0 ? 0 : done.Average(e => (e.End.Value - e.Start).TotalSeconds); } }
        public object StartInstructions { get { return P.StartInstructions; } }
        public object SecurityPolicy { get { return P.SecurityPolicy; } }
        /// <summary>Starts the process on the entries: one entity each, its first journal line written.</summary>
        public void ReportBPEvent(object entries, object data)
        {
            foreach (ILFEntry e in (System.Collections.IEnumerable)entries)
            {
                var ent = new SEntity { Id = Db.R.NextId(), ProcessId = P.Id, EntryId = e.ID, Name = P.Name + " - " + e.Name, Status = "Started" };
                ent.Journal.Add(new[] { "Started", "Process started by " + Db.User.Name, DateTime.Now.ToString("o") });
                lock (Db.R.Entities) Db.R.Entities.Add(ent);
            }
        }
    }

    public class LFBusinessProcessEntity : ILFObject
    {
        internal SEntity E;
        public int ID { get { return E.Id; } }
        public int BusinessProcessID { get { return E.ProcessId; } }
        public string Name { get { return E.Name; } }
        public string Status { get { return E.Status; } }
        public DateTime StartDate { get { return E.Start; } }
        public object EndDate { get { return E.End; } }
        public string UserInstructions { get { return string.IsNullOrEmpty(E.Instructions) ? "<instructions/>" : E.Instructions; } }
    }

    public class ILFJournal : ILFObject
    {
        internal List<string[]> Lines = new List<string[]>(); int pos = -1;
        public bool MoveNext() { return ++pos < Lines.Count; }
        public int CurrentEntryID { get { return pos + 1; } }
        public string CurrentEntrySchema { get { return Lines[pos][0]; } }
        public string CurrentEntryText { get { return Lines[pos][1]; } }
        public DateTime CurrentEntryTimestamp { get { return DateTime.Parse(Lines[pos][2], null, System.Globalization.DateTimeStyles.RoundtripKind); } }
        /// <summary>Opens the journal named "BPE$id" (a process entity's).</summary>
        public void ReadJournal(LFConnection connection, string name)
        {
            int id; var e = name.StartsWith("BPE$") && int.TryParse(name.Substring(4), out id) ? connection.Database.R.Entities.FirstOrDefault(x => x.Id == id) : null;
            if (e == null) throw Err.NotFound();
            Lines = e.Journal.ToList(); pos = -1;
        }
    }
    public class LFJournal : ILFJournal { }
    public class LFJournalClass : LFJournal { }

    public class LFMessage : ILFObject { public string Message { get; set; } = ""; }
}
