// Stands in for the repository server's client library (Obnevio.RepositoryAccess.Audit): audit
// classes and events, audit reasons, the repository's audit logs and the server's time-stamp
// authorities, over the in-memory server of Store.cs. The audit trail is kept as text lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;

namespace Obnevio.RepositoryAccess.Audit
{
    /// <summary>Audit classes (bit values as the Web Admin's WebAuditClasses).</summary>
    [Flags]
    public enum AuditClasses
    {
        None = 0, Session = 1, AuditConfiguration = 4, Account = 16, Volume = 64, PrivilegedOperation = 256, Entry = 1024,
        Metadata = 4096, RecordsManagement = 16384, Search = 65536, Annotation = 262144, Page = 1048576, View = 4194304,
        Export = 16777216, FilePlan = 67108864, Custom = 268435456, EntryListing = 1073741824
    }

    public enum AuditEventType
    {
        DeleteVolume = 20, GeneralDelete = 24, Export = 32, Print = 33, DeletePages = 39, ExportFromBriefcase = 95, DeleteElectronicDocument = 113,
        DeleteVersion = 139, DeleteSuccess = 200, DeleteFailure = 201, UserModifyUser = 202, UserModifyGroup = 203, UserRenameUserOrGroup = 204
    }

    /// <summary>A reason a trustee can give for one kind of audited event.</summary>
    public class AuditReason : InfoBase
    {
        public AuditReason(SecurityIdentifier trusteeSid, AuditEventType eventType, Session session)
        {
            TrusteeSid = trusteeSid;
            EventType = eventType;
            Session = session;
        }

        public SecurityIdentifier TrusteeSid { get; private set; }
        public AuditEventType EventType { get; private set; }
        public string ReasonText { get; set; }

        internal override void OnSave(RepositoryState repo)
        {
            if (!Session.HasAnyPrivileges(Privileges.ConfigureAudit))
                throw Store.Denied();
            if (string.IsNullOrEmpty(ReasonText))
                throw new ObnevioRepositoryException("An audit reason needs a text.", Errors.InvalidEntryId);
        }

        internal override void OnDelete(RepositoryState repo) { OnSave(repo); }
    }

    /// <summary>An event a client reports to the audit trail.</summary>
    public class AuditEvent
    {
        readonly Session session;
        readonly AuditEventType type;

        public AuditEvent(AuditEventType type, Session session)
        {
            this.type = type;
            this.session = session;
        }

        public int EntryId { get; set; }
        public int AuditReasonId { get; set; }
        public string Comment { get; set; }

        public void ReportAuditEvent(VolumeInfo volume)
        {
            string reason = AuditReasonId > 0 ? Store.Get<AuditReason>(session, AuditReasonId).ReasonText : "";
            Auditing.Write(session, string.Format("{0}\tvolume {1} ({2})\tentry {3}\treason \"{4}\"\t{5}", type, volume.Name, volume.Id, EntryId, reason, Comment));
        }
    }

    /// <summary>An archived audit log.</summary>
    public class AuditLog
    {
        internal List<string> Lines = new List<string>();
        public string Name { get; internal set; }
        public DateTime StartTimestamp { get; internal set; }
        public DateTime EndTimestamp { get; internal set; }
        public bool IsCompressed { get; internal set; }
        public int Version { get; internal set; }
    }

    public sealed class AuditLogReader : InfoReader<AuditLog> { internal AuditLogReader(IEnumerable<AuditLog> e) : base(e) { } }

    public class AuditLogOptions
    {
        public bool Current { get; set; }
        public string LogName { get; set; }
        public int MaxLogFormatVersion { get; set; }
    }

    public static class Auditing
    {
        internal static void Write(Session session, string text)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                AuditLog log = r.Content.CurrentAuditLog;
                if (log.Lines.Count == 0)
                    log.StartTimestamp = DateTime.UtcNow;
                log.Lines.Add(string.Format("{0:o}\t{1}\t{2}", DateTime.UtcNow, session.UserName, text));
                log.EndTimestamp = DateTime.UtcNow;
            }
        }

        public static IEnumerable<AuditReason> GetAuditReasons(SecurityIdentifier trusteeSid, AuditEventType type, Session session)
        {
            return Store.All<AuditReason>(session).Where(a => a.TrusteeSid == trusteeSid && a.EventType == type).ToList();
        }

        public static AuditLogReader EnumArchivedAuditLogs(Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                return new AuditLogReader(r.Content.ArchivedAuditLogs.ToList());
        }

        /// <summary>Closes the current log into the archive and starts a new one.</summary>
        public static void RolloverCurrentLog(Session session)
        {
            if (!session.HasAnyPrivileges(Privileges.ConfigureAudit))
                throw Store.Denied();
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                AuditLog log = r.Content.CurrentAuditLog;
                log.Name = string.Format("{0}_{1:yyyyMMddHHmmssfff}.log", r.Name, DateTime.UtcNow);
                log.Version = 1;
                log.IsCompressed = r.Options.CompressAuditLogs;
                r.Content.ArchivedAuditLogs.Add(log);
                r.Content.CurrentAuditLog = new AuditLog();
            }
        }

        public static void DeleteAuditLog(string name, Session session)
        {
            if (!session.HasAnyPrivileges(Privileges.ConfigureAudit))
                throw Store.Denied();
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                if (r.Content.ArchivedAuditLogs.RemoveAll(l => l.Name == name) == 0)
                    throw new ObjectNotFoundException(string.Format("The audit log {0} was not found.", name));
        }

        /// <summary>The text of the current or a named archived log.</summary>
        public static Stream GetLogContents(AuditLogOptions options, Session session)
        {
            if (!session.HasAnyPrivileges(Privileges.ViewAudit))
                throw Store.Denied();
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                AuditLog log = options.Current ? r.Content.CurrentAuditLog : r.Content.ArchivedAuditLogs.FirstOrDefault(l => l.Name == options.LogName);
                if (log == null)
                    throw new ObjectNotFoundException(string.Format("The audit log {0} was not found.", options.LogName));
                return new MemoryStream(Encoding.UTF8.GetBytes(string.Join(Environment.NewLine, log.Lines)));
            }
        }
    }

    /// <summary>A time-stamp authority the server uses to seal audit records.</summary>
    public class ServerTimeStampAuthority
    {
        ServerState server;
        string name;

        public string TSAPath { get; set; }
        public string ThumbPrint { get; set; }

        internal ServerTimeStampAuthority Copy(ServerState s, string authority)
        {
            ServerTimeStampAuthority c = (ServerTimeStampAuthority)MemberwiseClone();
            c.server = s;
            c.name = authority;
            return c;
        }

        public void Save()
        {
            lock (Store.Gate)
                server.TimeStampAuthorities[name] = Copy(null, null);
        }
    }
}
