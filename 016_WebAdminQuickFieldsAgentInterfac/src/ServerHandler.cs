/*
 * Bridges the web admin's data objects and the remote agent service, with one static method for
 * each admin operation. Each public method calls QFAClientInvoker.Invoke with the server's Name
 * and Port and works against client.Instance inside the lambda. It then returns the lambda's
 * result or writes it onto the QFAServer it was given. Schedule snapshots become QFASchedule rows
 * through Transform, full Schedule objects through _GetSchedule, and TransferSchedule with
 * per-trigger handlers goes the other way. Settings writes read the current Settings item, change
 * only the fields the method owns and send the whole object back. Session import spans several
 * calls: ImportSession opens the transaction and starts validation, CheckAsyncOperationStatus
 * polls it, and CompleteImportReferenceTransaction renames and commits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using WebAdminQuickFieldsAgentInterface.QFAServiceReference;
using WebAdminResources.Properties;
using WebAdminShared.DataObjects;


namespace WebAdminQuickFieldsAgentInterface
{
    /// <summary>
    /// Holds only constants and static methods, so separate callers share no state here; all
    /// lasting state lives in the remote service or in the objects passed in.
    /// </summary>
    public class ServerHandler
    {
        /// <summary>
        /// Key string given to the encryption call when SetQfaEmailSettings stores an SMTP
        /// password.
        /// </summary>
        const string CUSTOMKEY = "CUSTOM_KEY_PLACEHOLDER";
        /// <summary>
        /// Port that GetQfaEmailSettings reports when the stored email port is 0.
        /// </summary>
        const int DEFAULTPORT = 25;
        /// <summary>
        /// Read chunk for copying log streams in RetrieveOutput: 32 * 1024 = 32768 bytes per Read
        /// call.
        /// </summary>
        const int BufferSize = 32 * 1024;

        /// <summary>
        /// Refreshes the Status of every server in the array in place, one Invoke per server. Each
        /// callback captures that iteration's own server variable, so a status always lands on the
        /// matching entry. An empty array does nothing; a null array throws NullReferenceException
        /// at the foreach.
        /// </summary>
        public static void GetServerList(QFAServer[] servers)
        {
            foreach (var server in servers)
            {
                var name = server.Name;
                var port = server.Port;

                // This Invoke overload takes a callback that receives a status value, rather than
                // a client to work with.
                QFAClientInvoker.Invoke(name, port, status => server.Status = status);
            }
        }

        /// <summary>
        /// Single-server form of GetServerList: the callback writes whatever status the invoker
        /// hands back onto this server.
        /// </summary>
        public static void GetServerStatus(QFAServer server)
        {
            QFAClientInvoker.Invoke(server.Name, server.Port, status => server.Status = status);
        }

        /// <summary>
        /// Maps the service's schedule state to a localized label for display. NeverRun shares the
        /// Finished label, and UnlinkedTask shares the Unlinked label. Any value not listed falls
        /// out of the switch and yields an empty string, not an exception.
        /// </summary>
        static string GetStatus(ScheduleStatus scheduleStatus)
        {
            switch (scheduleStatus)
            {
                case ScheduleStatus.NeverRun:
                    return Resources.QFA_SNAPSHOTNODE_FINISHED;
                case ScheduleStatus.Active:
                    return Resources.QFA_SNAPSHOTNODE_ACTIVE;
                case ScheduleStatus.Running:
                    return Resources.QFA_SNAPSHOTNODE_RUNNING;
                case ScheduleStatus.Unlinked:
                    return Resources.QFA_SNAPSHOTNODE_UNLINKED;
                case ScheduleStatus.Disabled:
                    return Resources.QFA_SNAPSHOTNODE_DISABLED;
                case ScheduleStatus.Expired:
                    return Resources.QFA_SNAPSHOTNODE_EXPIRED;
                case ScheduleStatus.UnlinkedTask:
                    return Resources.QFA_SNAPSHOTNODE_UNLINKED;
                case ScheduleStatus.Finished:
                    return Resources.QFA_SNAPSHOTNODE_FINISHED;
                case ScheduleStatus.Queued:
                    return Resources.QFA_SNAPSHOTNODE_QUEUED;
            }
            return string.Empty;
        }

        /// <summary>
        /// True only when every bit of code is also set in lastRunStatusCode. For example, with
        /// stored bits 0b0101 and code 0b0100, the AND gives 0b0100, which equals code, so the
        /// result is true. Several flags can match at once, which is why Transform tests them in a
        /// fixed order.
        /// </summary>
        static bool HasStatus(CurrentScheduleSnapshot item, LastRunStatusCode code)
        {
            return (item.lastRunStatusCode & code) == code;
        }

        /// <summary>
        /// Maps a trigger type to a frequency label. None, OnLogon and any unlisted value all show
        /// the "none" label, and both monthly forms, by date and by day of week, share the monthly
        /// label.
        /// </summary>
        static string GetTriggerType(TriggerType triggerType)
        {
            switch (triggerType)
            {
                case TriggerType.None:
                case TriggerType.OnLogon:
                    return Resources.STR_NONE;
                case TriggerType.RunOnce:
                    return Resources.QFA_FREQUENCY_ONCE;
                case TriggerType.RunDaily:
                    return Resources.QFA_FREQUENCY_DAILY;
                case TriggerType.RunWeekly:
                    return Resources.QFA_FREQUENCY_WEEKLY;
                case TriggerType.RunMonthly:
                case TriggerType.RunMonthlyDOW:
                    return Resources.QFA_FREQUENCY_MONTHLY;
                default:
                    return Resources.STR_NONE;
            }
        }        

        /// <summary>
        /// Turns one schedule snapshot into the QFASchedule row shown in lists. LastOutcome and
        /// ScheduleStatusDec start as the "none" label and are overwritten only if a last-run flag
        /// matches. Times are relabelled as UTC, not converted.
        /// </summary>
        static QFASchedule Transform(CurrentScheduleSnapshot item)
        {
            var schedule = new QFASchedule();
            schedule.Name = item.scheduleId;
            schedule.SessionId = item.sessionId;
            schedule.ScheduleStatus = GetStatus(item.scheduleStatus);
            // A numeric cast, so it relies on ScheduleStatus and QFAScheduleStatus sharing
            // underlying values; the text label comes separately from GetStatus.
            schedule.Status = (QFAScheduleStatus)item.scheduleStatus;
            schedule.LastOutcome = Resources.STR_NONE;
            schedule.ScheduleStatusDec = Resources.STR_NONE;
            // SpecifyKind keeps the ticks and changes only Kind, so 10:00 Unspecified becomes
            // 10:00 Utc. A null lastRun passes through as null.
            schedule.LastRun = item.lastRun.HasValue ? DateTime.SpecifyKind(item.lastRun.Value,DateTimeKind.Utc) : item.lastRun;
            schedule.NextRun = item.nextRun.HasValue ? DateTime.SpecifyKind(item.nextRun.Value, DateTimeKind.Utc) : item.nextRun;
            schedule.PlaceInQueue = item.placeInQueue;
            // StartDate and StartTime both receive the same full startTime value.
            schedule.StartDate = DateTime.SpecifyKind(item.startTime, DateTimeKind.Utc);
            schedule.StartTime = DateTime.SpecifyKind(item.startTime, DateTimeKind.Utc);
            schedule.TriggerTypeDec = GetTriggerType(item.triggerType);            

            // The branches run in precedence order Success, Error, Inactive, Killed. If both the
            // Success and Error bits are set, only the success texts are used.
            if (HasStatus(item, LastRunStatusCode.Success))
            {
                // lastStatusRunData picks the label: 0 gives the plain success label, and any
                // other value, such as 3, gives the starred success label.
                schedule.LastOutcome = item.lastStatusRunData == 0 ? Resources.QFA_SNAPSHOTNODE_SUCCESS : Resources.QFA_SNAPSHOTNODE_SUCCESSSTAR;
                schedule.ScheduleStatusDec = Resources.QFA_STATUSDESCRIPTION_SUCCESS;
            }

            else if (HasStatus(item, LastRunStatusCode.Error))
            {
                schedule.LastOutcome = Resources.QFA_SNAPSHOTNODE_ERROR;
                schedule.ScheduleStatusDec = GetErrorDescription(item);
            }
            else if (HasStatus(item, LastRunStatusCode.Inactive))
            {
                schedule.LastOutcome = Resources.QFA_SNAPSHOTNODE_TIMEDOUT;
                schedule.ScheduleStatusDec = Resources.QFA_STATUSDESCRIPTION_TIMEOUT;
            }
            else if (HasStatus(item, LastRunStatusCode.Killed))
            {
                schedule.LastOutcome = Resources.QFA_SNAPSHOTNODE_KILLED;
                schedule.ScheduleStatusDec = Resources.QFA_STATUSDESCRIPTION_KILLED;
            }            

            return schedule;
        }

        /// <summary>
        /// A nonzero lastStatusRunData is placed into the error-code template; for example 5 yields
        /// that template with 5 in its slot. Zero falls back to the generic error text.
        /// </summary>
        static string GetErrorDescription(CurrentScheduleSnapshot item)
        {
            if (item.lastStatusRunData != 0)
                return string.Format(Resources.QFA_STATUSDESCRIPTION_ERRORCODE, item.lastStatusRunData);
            else
                return Resources.QFA_STATUSDESCRIPTION_GENERICERROR;
        }

        /// <summary>
        /// Replaces server.Schedules with a new list holding every current snapshot passed through
        /// Transform; the previous list is discarded, not merged.
        /// </summary>
        public static void GetSchedules(QFAServer server)
        {           
            QFAClientInvoker.Invoke(server.Name, server.Port, client =>
                {
                    var items = ServiceHelper.GetItems<CurrentScheduleSnapshot>(client.Instance, ItemTransferCategory.ScheduleSnapshot);
                    server.Schedules = (from s in items select Transform(s)).ToList();
                    var settings = ServiceHelper.GetItems<Settings>(client.Instance, ItemTransferCategory.Settings).FirstOrDefault();
                });
        }

        /// <summary>
        /// Reads culture, logging level, retention and the service's available languages into one
        /// QFAServerSettings. It expects the service to return at least one Settings item, because
        /// its fields are read without a null check.
        /// </summary>
        public static QFAServerSettings GetQfaServerSettings(QFAServer server)
        {
            var serverSettings = QFAClientInvoker.Invoke(server.Name, server.Port, client =>
            {
                // GetProperty returns a general object that is cast to LanguageItem[]; a value of
                // another type would throw InvalidCastException.
                var languages = (LanguageItem[])client.Instance.GetProperty(ServicePropertyCode.AvailableLanguages, null);
                var settings = ServiceHelper.GetItems<Settings>(client.Instance, ItemTransferCategory.Settings).FirstOrDefault();
                // Retention 0 is stored to mean "off". Stored 0 becomes Retention 1 with
                // EnableRetention false, and stored 30 becomes Retention 30 with EnableRetention
                // true, so the form never shows a zero period.
                return new QFAServerSettings
                {
                    CultureSetting = settings.cultureSetting,
                    LoggingLevel = (QFALoggingLevel)settings.logging,
                    Retention = Math.Max(1, settings.retention),
                    EnableRetention = settings.retention != 0,
                    AvailableLanguages = languages.Select(l => new QFALanguage { LanguageCode = l.languageCode, LanguageDisplayName = l.languageDisplayName }).ToArray()
                };
            });
            return serverSettings;
        }

        /// <summary>
        /// Read-modify-write: it fetches the current Settings, changes culture, retention and
        /// logging, and sends the whole object back so that fields owned by other methods keep
        /// their values.
        /// </summary>
        public static void SetQfaServerSettings(QFAServer server, QFAServerSettings settings)
        {
            QFAClientInvoker.Invoke(server.Name, server.Port, client =>
            {
                var s = ServiceHelper.GetItems<Settings>(client.Instance, ItemTransferCategory.Settings).FirstOrDefault();
                s.cultureSetting = settings.CultureSetting; ;
                // Disabling retention stores 0, which GetQfaServerSettings reads back as
                // EnableRetention false; the Retention value the user typed is dropped in that
                // case.
                s.retention = settings.EnableRetention ? settings.Retention : 0;
                s.logging = (LoggingLevel)settings.LoggingLevel;
                client.Instance.SetSettings(s);
            });
        }

        /// <summary>
        /// Returns the service's stored agent limit; this Invoke overload passes the lambda's int
        /// result back to the caller.
        /// </summary>
        public static int GetQfaServerMaxNumberOfAgents(QFAServer server)
        {
            return QFAClientInvoker.Invoke(server.Name, server.Port, client =>
            {
                var settings = ServiceHelper.GetItems<Settings>(client.Instance, ItemTransferCategory.Settings).FirstOrDefault();
                return settings.maxNumberOfAgents;
            });
        }

        /// <summary>
        /// Fills only NumberOfAgents and Inactivity; every other QFAServerSettings property keeps
        /// its default, so the result is not a full settings view.
        /// </summary>
        public static QFAServerSettings GetQfaServerProcessing(QFAServer server)
        {
            var serverSettings = QFAClientInvoker.Invoke(server.Name, server.Port, client =>
            {
                var settings = ServiceHelper.GetItems<Settings>(client.Instance, ItemTransferCategory.Settings).FirstOrDefault();
                return new QFAServerSettings
                {
                    NumberOfAgents = settings.numberOfAgents,
                    Inactivity = settings.inactivity
                };
            });
            return serverSettings;
        }

        /// <summary>
        /// Writes just the agent count and inactivity value, keeping all other settings by reading
        /// the current object first and saving it back whole.
        /// </summary>
        public static void SetQfaServerProcessing(QFAServer server, QFAServerSettings settings)
        {
            QFAClientInvoker.Invoke(server.Name, server.Port, client =>
            {
                var s = ServiceHelper.GetItems<Settings>(client.Instance, ItemTransferCategory.Settings).FirstOrDefault();
                s.numberOfAgents = settings.NumberOfAgents;
                s.inactivity = settings.Inactivity;
                client.Instance.SetSettings(s);
            });
        }

        /// <summary>
        /// Builds the email form model from the stored email properties. It returns null when the
        /// service has no Settings item. The password is copied as the service returns it.
        /// </summary>
        public static QFAEmailProperties GetQfaEmailSettings(QFAServer server)
        {
            var qfaEmailSettings = QFAClientInvoker.Invoke(server.Name, server.Port, client =>
            {
                var settings = ServiceHelper.GetItems<Settings>(client.Instance, ItemTransferCategory.Settings).FirstOrDefault();
                // A null return here flows out through Invoke, so callers must handle a null
                // QFAEmailProperties.
                if (settings == null) return null;

                var eProperties = settings.emailProperties;

                return new QFAEmailProperties
                {
                    ServerName = eProperties.serverName,
                    Port = eProperties.port == 0 ? DEFAULTPORT : eProperties.port,
                    UseSSL = eProperties.useSSL,
                    UseDefaultAuthentication = eProperties.useDefaultAuthentication,
                    UserName = eProperties.userName,
                    From = eProperties.from,
                    Subject = eProperties.subject,
                    To = eProperties.to,
                    Password = eProperties.password,
                    Schedule = new QFASchedulingOption
                    {
                        DaysOfWeek = (QFATimerDays)eProperties.schedule.daysOfWeek,
                        EmailReport = (QFAEmailReportType)eProperties.schedule.emailReport,
                        Enabled = eProperties.schedule.enabled,
                        Ticks = eProperties.schedule.startTime.Ticks,
                        RunOnSessionEnd = (eProperties.schedule.startTime == TimeSpan.Zero) && (eProperties.schedule.daysOfWeek == 0)
                    }
                };

            });
            return qfaEmailSettings;
        }

        /// <summary>
        /// Copies the form's email properties into the current Settings. With isTest true it only
        /// sends them to TestEmail and saves nothing; otherwise it saves the whole Settings object.
        /// Nothing happens when the service has no Settings item.
        /// </summary>
        public static void SetQfaEmailSettings(QFAServer server, QFAEmailProperties settings, bool isTest)
        {
            QFAClientInvoker.Invoke(server.Name, server.Port, client =>
            {
                var s = ServiceHelper.GetItems<Settings>(client.Instance, ItemTransferCategory.Settings).FirstOrDefault();
                if (s == null)
                    return;

                s.emailProperties.serverName = settings.ServerName;
                s.emailProperties.port = settings.Port;
                s.emailProperties.useSSL = settings.UseSSL;
                s.emailProperties.useDefaultAuthentication = settings.UseDefaultAuthentication;
                // Default authentication clears the stored user name; the stored password is then
                // left as it was, because the next block runs only for explicit credentials.
                s.emailProperties.userName = settings.UseDefaultAuthentication ? string.Empty : settings.UserName;
                if (!settings.UseDefaultAuthentication)
                {
                    // Only explicit credentials get a new password, encrypted with CUSTOMKEY
                    // before it is stored.
                    s.emailProperties.password = Obnevio.SecureString.Encrypt(settings.Password, false, CUSTOMKEY);
                }
                s.emailProperties.from = settings.From;
                s.emailProperties.subject = settings.Subject;
                s.emailProperties.to = settings.To;
                // A new SchedulingOption replaces the stored one. RunOnSessionEnd forces days 0
                // and time zero, which is the pair GetQfaEmailSettings detects as session-end
                // mode; otherwise the days mask and ticks are used as given.
                s.emailProperties.schedule = new SchedulingOption
                {
                    daysOfWeek = settings.Schedule.RunOnSessionEnd ? (short)0 : (short)settings.Schedule.DaysOfWeek,
                    emailReport = (EmailReportType)settings.Schedule.EmailReport,
                    enabled = settings.Schedule.Enabled,
                    startTime = settings.Schedule.RunOnSessionEnd ? TimeSpan.Zero : new TimeSpan(settings.Schedule.Ticks)
                };
                // The test call receives only emailProperties, so a test run can check unsaved
                // SMTP values without changing the stored settings.
                if (isTest)
                    client.Instance.TestEmail(s.emailProperties);
                else
                    client.Instance.SetSettings(s);
            });
        }

        /// <summary>
        /// Enables or disables each named schedule in turn and builds a row from the snapshot each
        /// action returns. server.Schedules is then replaced by only these affected rows, in input
        /// order; an empty name array leaves it as an empty list.
        /// </summary>
        public static void Activate(QFAServer server, string[] schedules, bool enable)
        {
            var result = QFAClientInvoker.Invoke(server.Name, server.Port, client =>
            {
                var items = new List<QFASchedule>();
                foreach (var scheduleName in schedules)
                {
                    items.Add(Transform(client.Instance.PerformScheduleAction(scheduleName, enable ? CurrentScheduleAction.Enable : CurrentScheduleAction.Disable)));
                }
                return items;
            });
            server.Schedules = result;
        }

        /// <summary>
        /// Same pattern as Activate, with the stop or terminate action; server.Schedules again ends
        /// up holding only the schedules named in the call.
        /// </summary>
        public static void Terminate(QFAServer server, string[] schedules, bool enable)
        {
            var result = QFAClientInvoker.Invoke(server.Name, server.Port, client =>
            {
                var items = new List<QFASchedule>();
                foreach (var scheduleName in schedules)
                {
                    // Here enable picks Stop when true and Terminate when false.
                    items.Add(Transform(client.Instance.PerformScheduleAction(scheduleName, enable ? CurrentScheduleAction.Stop : CurrentScheduleAction.Terminate)));
                }
                return items;
            });
            server.Schedules = result;
        }

        /// <summary>
        /// Deletes schedules one by one: it fetches each Schedule, wraps it as item1 of a
        /// GenericTransfer, and asks for deletion in the Schedule category. Names for which
        /// DeleteItems returns false are left out, so the result lists only the schedules actually
        /// removed.
        /// </summary>
        public static List<string> Delete(QFAServer server, string[] schedules)
        {
            var deletedList = QFAClientInvoker.Invoke(server.Name, server.Port, client =>
                {
                    var deletedSchedules = new List<string>();

                    foreach (var scheduleName in schedules)
                    {
                        var schedule = client.Instance.GetSchedule(scheduleName);
                        var transfer = new WebAdminQuickFieldsAgentInterface.QFAServiceReference.GenericTransfer();

                        transfer.item1 = new WebAdminQuickFieldsAgentInterface.QFAServiceReference.GenericTransferItem();
                        transfer.item1.item = schedule;

                        if (client.Instance.DeleteItems(ItemTransferCategory.Schedule, transfer))
                        {
                            deletedSchedules.Add(scheduleName);
                        }
                    }

                    return deletedSchedules;
                });
            return deletedList;
        }

        /// <summary>
        /// Lists the children of a browse location as FolderNode entries. An empty path means the
        /// top level, where every child is typed "drive". Below that, sessions are typed "session"
        /// and everything else "folder".
        /// </summary>
        public static List<FolderNode> GetBrowseInfo(QFAServer server, string path)
        {
            var items = QFAClientInvoker.Invoke(server.Name, server.Port, client =>
                {
                    var items1 = client.Instance.OpenBrowseStream(path);

                    return items1.children.Select(c => 
                        new FolderNode()
                        {
                            name = c.label,
                            path = c.type == AgentItemBrowseType.Session ? path + "\\" + c.name : c.name,
                            type = string.IsNullOrEmpty(path) ? "drive" : c.type == AgentItemBrowseType.Session ? "session" : "folder"
                        }).ToList();
                });
            return items;
        }

        /// <summary>
        /// Copies form values onto a service Schedule, including a new trigger built by the handler
        /// that matches the trigger type. Types without a dedicated handler, such as None or
        /// OnLogon, use the base TriggerHandler.
        /// </summary>
        static void TransferSchedule(QFASchedule data, Schedule schedule)
        {
            schedule.name = data.Name;
            schedule.sessionReferenceName = data.SessionReferenceName;
            TriggerHandler triggerHandler = null;
            switch ((TriggerType)data.TriggerType)
            {
                case TriggerType.RunOnce:
                    triggerHandler = new RunOnceTriggerHandler();
                    break;
                case TriggerType.RunDaily:
                    triggerHandler = new DailyTriggerHandler();
                    break;
                case TriggerType.RunWeekly:
                    triggerHandler = new WeeklyTriggerHandler();
                    break;
                case TriggerType.RunMonthly:
                    triggerHandler = new MonthlyTriggerHandler();
                    break;
                case TriggerType.RunMonthlyDOW:
                    triggerHandler = new MonthlyDOWTriggerHandler();
                    break;
                default:
                    triggerHandler = new TriggerHandler();
                    break;
            }

            // CreateTrigger must come first because UpdateTrigger fills the object it produced.
            // Any trigger already on the schedule is replaced, not edited.
            schedule.trigger = triggerHandler.CreateTrigger();
            triggerHandler.UpdateTrigger(data, schedule.trigger);

            schedule.schedulePriority = data.SchedulePriority;
            // Priority is copied directly and the option flags are cast numerically, which relies
            // on QFAScheduleOptionFlags matching ScheduleOptionFlags bit for bit.
            schedule.options = (ScheduleOptionFlags)data.Options;
        }

        /// <summary>
        /// Creates a new schedule on the service from the form model. A name clash reported by the
        /// service becomes a localized WebAdminException naming the schedule; any other failure is
        /// rethrown unchanged.
        /// </summary>
        public static void AddSchedule(QFAServer server, QFASchedule schedule)
        {
            QFAClientInvoker.Invoke(server.Name, server.Port, client =>
                {
                    try
                    {
                        var s = new Schedule();
                        s.name = schedule.Name;
                        s.sessionReferenceName = schedule.SessionReferenceName;
                        TransferSchedule(schedule, s);
                        client.Instance.AddSchedule(s);
                    }
                    catch (Exception e)
                    {
                        // The clash is recognised only by an exact, case-sensitive match on the
                        // exception message text.
                        if ("ScheduleNameInUse".Equals(e.Message))
                        {
                            throw new WebAdminException(string.Format(Resources.QFA_REFERENCENAMEINUSE, schedule.Name));
                        }
                        else
                        {
                            // A bare throw keeps the original exception and its stack trace.
                            throw;
                        }
                    }
                });
        }

        /// <summary>
        /// Loads the stored schedule, applies the form values through TransferSchedule, saves it
        /// and reads it back so the result reflects what the service kept. Status and NextRun then
        /// come from the snapshot with the same name, which must exist or reading it throws.
        /// </summary>
        public static QFASchedule EditSchedule(QFAServer server, QFASchedule schedule)
        {
            return QFAClientInvoker.Invoke(server.Name, server.Port, client =>
                {
                    var s = client.Instance.GetSchedule(schedule.Name);
                    s.sessionReferenceName = schedule.SessionReferenceName;
                    TransferSchedule(schedule, s);
                    client.Instance.EditSchedule(s);
                    s = client.Instance.GetSchedule(schedule.Name);

                    var snapshot = ServiceHelper.GetItems<CurrentScheduleSnapshot>(client.Instance, ItemTransferCategory.ScheduleSnapshot).Where(i => i.scheduleId == schedule.Name).FirstOrDefault();
                    QFASchedule outSchedule = _GetSchedule(s);
                    outSchedule.Status = (QFAScheduleStatus)snapshot.scheduleStatus;
                    outSchedule.NextRun = snapshot.nextRun.HasValue ? DateTime.SpecifyKind(snapshot.nextRun.Value, DateTimeKind.Utc) : snapshot.nextRun; 
                    return outSchedule;
                });
        }

        /// <summary>
        /// Returns the names of all session references, with duplicate names collapsed to one.
        /// </summary>
        public static List<string> GetSessionReferences(QFAServer server)
        {
            return QFAClientInvoker.Invoke(server.Name, server.Port, client =>
                {
                    return ServiceHelper.GetSessionReferences(client.Instance).Select(session => session.name).Distinct().ToList();
                });
        }

        /// <summary>
        /// Starts an import transaction for a session file and, when possible, starts its
        /// validation. The returned QFASession carries ImportId, used later for
        /// CompleteImportReferenceTransaction, and ValidationId, used for polling with
        /// CheckAsyncOperationStatus. If the service offers no item, only ImportId is filled.
        /// </summary>
        public static QFASession ImportSession(QFAServer server, string path, string password, string newReferenceName)
        {
            return QFAClientInvoker.Invoke(server.Name, server.Port, client =>
                {
                    QFASession session = new QFASession();
                    Schedule placeHolder = new Schedule();
                    placeHolder.name = "";

                    session.ImportId = client.Instance.BeginImportReferenceTransaction();

                    // The status is a flag set; SessionNotFound stops the import here with a
                    // localized error naming the path, while other bits are checked later.
                    var status = client.Instance.ChangeUNCPath(session.ImportId, path);

                    if ((status & WebAdminQuickFieldsAgentInterface.QFAServiceReference.SessionReferenceTransactionStatus.SessionNotFound) == WebAdminQuickFieldsAgentInterface.QFAServiceReference.SessionReferenceTransactionStatus.SessionNotFound)
                    {
                        throw new WebAdminException(string.Format(Resources.QFA_SESSIONFILENOTFOUND, path));
                    }

                    var newSession = client.Instance.RequestImportTransactionItem(session.ImportId);
                    
                    if (newSession != null)
                    {                        
                        session.SessionId = newSession.sessionId;
                        session.SessionName = newSession.name;
                        session.SessionDescription = newSession.sessionDescription;
                        // PasswordNeeded comes from the status of the path change, not from the
                        // item returned afterwards.
                        session.PasswordNeeded = (status & WebAdminQuickFieldsAgentInterface.QFAServiceReference.SessionReferenceTransactionStatus.PasswordRequired) == WebAdminQuickFieldsAgentInterface.QFAServiceReference.SessionReferenceTransactionStatus.PasswordRequired;

                        if (session.PasswordNeeded)
                        {
                            // A different non-empty newReferenceName replaces SessionName only in
                            // the returned object; nothing is sent to the service here.
                            if (!String.IsNullOrEmpty(newReferenceName) && !newReferenceName.Equals(session.SessionName))
                            {
                                session.SessionName = newReferenceName;
                            }

                            // PasswordStatus is -1 when no password was supplied, 1 when the
                            // service accepts it and 0 when it rejects it. Only 0 returns early;
                            // with -1 validation still starts below.
                            session.PasswordStatus = String.IsNullOrEmpty(password) ? -1 : client.Instance.SetImportTransactionPassword(session.ImportId, password) ? 1 : 0;

                            if (session.PasswordStatus == 0)
                                return session;
                        }                   

                        try
                        {
                            // Validation is started on the transaction id with true as its second
                            // argument, while the by-name overload in StartSessionValidation
                            // passes false.
                            var result = client.Instance.StartSessionValidation(session.ImportId, true);
                            session.ValidationId = result.transferId;
                        }
                        catch(Exception ex)
                        {
                            throw;
                        }
                    }

                    return session;
                });
        }

        /// <summary>
        /// Starts validation of an existing session by name and returns the transfer id to poll
        /// with CheckAsyncOperationStatus.
        /// </summary>
        public static string StartSessionValidation(QFAServer server, string sessionName)
        {
            return QFAClientInvoker.Invoke(server.Name, server.Port, client =>
                {
                    var result = client.Instance.StartSessionValidation(sessionName,false);
                    return result.transferId;
                });
        }

        /// <summary>
        /// Renames the import transaction's reference and then commits it, in that order, so the
        /// commit uses the new name. Each failure flag becomes a localized WebAdminException naming
        /// newReferenceName.
        /// </summary>
        public static void CompleteImportReferenceTransaction(QFAServer server, string transactionId, string newReferenceName)
        {
            QFAClientInvoker.Invoke(server.Name, server.Port, client =>
                {
                    QFASession session = new QFASession();
                    QFAServiceReference.SessionReferenceTransactionStatus status = QFAServiceReference.SessionReferenceTransactionStatus.None;
                   
                    status = client.Instance.ChangeImportTransactionReferenceName(transactionId, newReferenceName);
                    // An invalid name is checked before the in-use flag; if both bits are set, the
                    // invalid-name message wins.
                    if ((status & QFAServiceReference.SessionReferenceTransactionStatus.ReferenceNameInvalid) == QFAServiceReference.SessionReferenceTransactionStatus.ReferenceNameInvalid)
                    {
                        throw new WebAdminException(string.Format(Resources.QFA_SESSIONREFERENCENAMEINVALID, newReferenceName));
                    }
                    
                    if ((status & QFAServiceReference.SessionReferenceTransactionStatus.ReferenceNameInUse) == QFAServiceReference.SessionReferenceTransactionStatus.ReferenceNameInUse)
                    {
                        throw new WebAdminException(string.Format(Resources.QFA_REFERENCENAMEINUSE, newReferenceName));
                    }

                    status = client.Instance.CompleteImportReferenceTransaction(transactionId);

                    // An in-use result from the commit itself is reported with the "already
                    // exists" text rather than the "name in use" text from the rename step.
                    if ((status & QFAServiceReference.SessionReferenceTransactionStatus.ReferenceNameInUse) == QFAServiceReference.SessionReferenceTransactionStatus.ReferenceNameInUse)
                    {
                        throw new WebAdminException(string.Format(Resources.QFA_SESSIONALREADYEXISTS, newReferenceName));
                    }
                });
        }

        /// <summary>
        /// Polls an asynchronous operation once and maps its state. When Finished, it reads the
        /// result messages and then releases the operation; when Canceled, it releases it and
        /// returns no messages. For any other state Messages keeps QFASession's default and the id
        /// stays valid for another poll.
        /// </summary>
        public static QFASession CheckAsyncOperationStatus(QFAServer server, string validationId)
        {
            return QFAClientInvoker.Invoke(server.Name, server.Port, client =>
            {
                QFASession session = new QFASession();
                QFAServiceReference.AsyncOperationResult result = client.Instance.CheckAsyncOperationStatus(validationId);
                session.SessionStatus = (WebAdminShared.DataObjects.QFAsyncOperationStatus)result.status;

                if (session.SessionStatus == WebAdminShared.DataObjects.QFAsyncOperationStatus.Finished)
                {
                    List<string> messages = new List<string>();
                    using (Stream s = client.Instance.RetrieveAsyncOperationResult(validationId))
                    {                        
                        // Skipping whitespace, comments and processing instructions lets each Read
                        // land on an element rather than on whitespace between elements.
                        XmlReaderSettings xmlSettings = new XmlReaderSettings() { IgnoreComments = true, IgnoreProcessingInstructions = true, IgnoreWhitespace = true };
                        using (XmlReader xr = XmlReader.Create(s, xmlSettings))
                        {
                            try
                            {
                                // Expects each Message element to hold two child elements: the
                                // message text first, then a Warning, which is read and discarded.
                                // Looping continues while the node after each end tag is another
                                // Message. An XmlException ends reading, and messages already
                                // collected are still returned.
                                if (xr.ReadToFollowing("Message"))
                                {
                                    do
                                    {
                                        xr.Read();
                                        string message = xr.ReadElementString(); //Message
                                        xr.ReadElementString(); //Warning
                                        messages.Add(message);
                                        xr.ReadEndElement(); //Message
                                    } while (xr.Name == "Message");
                                }
                            }
                            catch (XmlException xe)
                            {
                            }
                        }
                    }     

                    session.Messages = messages;
                    // The server-side operation is released only once it reaches a terminal state,
                    // Finished or Canceled. While it is still running, the same id can be polled
                    // again.
                    client.Instance.FinishAsyncOperation(validationId);
                }
                else if (session.SessionStatus == WebAdminShared.DataObjects.QFAsyncOperationStatus.Canceled)
                {
                    client.Instance.FinishAsyncOperation(validationId);
                    session.Messages = new List<string>();
                }

                return session;
            });
        }        

        /// <summary>
        /// Maps a full service Schedule to QFASchedule. Common trigger fields are always copied,
        /// start hour and minute only for startable triggers, and type-specific fields by casting
        /// the trigger. Status and NextRun are not set here; GetSchedule and EditSchedule add them
        /// from the snapshot.
        /// </summary>
        public static QFASchedule _GetSchedule(Schedule schedule)
        {
            var s = new QFASchedule()
                {
                    Name = schedule.name,
                    SessionReferenceName = schedule.sessionReferenceName,
                    BeginYear = schedule.trigger.beginYear,
                    BeginMonth = schedule.trigger.beginMonth,
                    BeginDay = schedule.trigger.beginDay,
                    TriggerType = (QFATriggerType)schedule.trigger.type,
                    Interval = schedule.trigger.interval,
                    Duration = schedule.trigger.duration,
                    EndYear = schedule.trigger.endYear,
                    EndMonth = schedule.trigger.endMonth,
                    EndDay = schedule.trigger.endDay,
                    SchedulePriority = schedule.schedulePriority,
                    Options = (QFAScheduleOptionFlags)schedule.options,
                    Disabled = schedule.trigger.disabled
                };

            if (schedule.trigger is StartableTrigger)
            {
                s.StartHour = ((StartableTrigger)schedule.trigger).startHour;
                s.StartMinute = ((StartableTrigger)schedule.trigger).startMinute;
            }

            // Each cast assumes the trigger object's class matches trigger.type; a mismatch throws
            // InvalidCastException. RunMonthlyDOW reads its fields through MonthlyTrigger too, and
            // RunOnce or other types add nothing here.
            switch (schedule.trigger.type)
            {
                case TriggerType.RunDaily:
                    s.DaysInterval = ((DailyTrigger)schedule.trigger).daysInterval;
                    break;
                case TriggerType.RunWeekly:
                    s.WeeklyInterval = ((WeeklyTrigger)schedule.trigger).weeklyInterval;
                    s.DaysOfWeek = (QFADaysOfTheWeek)((WeeklyTrigger)schedule.trigger).daysOfWeek;
                    break;
                case TriggerType.RunMonthly:
                    s.DayOfMonth = ((MonthlyTrigger)schedule.trigger).dayOfMonth;
                    s.MonthsOfTheYear = (QFAMonthsOfTheYear)((MonthlyTrigger)schedule.trigger).monthsOfTheYear;
                    break;
                case TriggerType.RunMonthlyDOW:
                    s.MonthsOfTheYear = (QFAMonthsOfTheYear)((MonthlyTrigger)schedule.trigger).monthsOfTheYear;
                    s.WhichWeek = (QFAWhichWeek)((MonthlyTrigger)schedule.trigger).whichWeek;
                    s.DayOfWeek = (QFADaysOfTheWeek)((MonthlyTrigger)schedule.trigger).dayOfWeek;
                    break;
            }
            return s;
        }

        /// <summary>
        /// Combines the stored definition from _GetSchedule with the live status and next run from
        /// the snapshot with the same name; reading the snapshot throws if none matches.
        /// </summary>
        public static QFASchedule GetSchedule(QFAServer server, string scheduleName)
        {
            return QFAClientInvoker.Invoke(server.Name, server.Port, client =>
                {
                    var s = client.Instance.GetSchedule(scheduleName);

                    var snapshot = ServiceHelper.GetItems<CurrentScheduleSnapshot>(client.Instance, ItemTransferCategory.ScheduleSnapshot).Where(i => i.scheduleId == scheduleName).FirstOrDefault();
                    QFASchedule outSchedule = _GetSchedule(s);
                    outSchedule.Status = (QFAScheduleStatus)snapshot.scheduleStatus;
                    outSchedule.NextRun = snapshot.nextRun.HasValue ? DateTime.SpecifyKind(snapshot.nextRun.Value, DateTimeKind.Utc) : snapshot.nextRun;
                    return outSchedule;
                });
        }
        

        /// <summary>
        /// Looks up a value by key in the parallel ids and values arrays; the first matching id
        /// wins. Mismatched lengths or no match give an empty string; for example ids {"A","B"},
        /// values {"1","2"} and key "B" give "2".
        /// </summary>
        static string GetResultValue(string[] ids, string[] values, string key)
        {
            if (ids.Length != values.Length) return string.Empty;
            for (var i = 0; i < ids.Length; i++)
            {
                if (string.Equals(ids[i], key)) return values[i];
            }
            return string.Empty;
        }

        /// <summary>
        /// Fetches every result-log entry for one schedule, using a filter of all history types
        /// restricted to that schedule's name. Null entries are skipped, and each remaining one
        /// becomes a QFAHistory carrying its id/value pairs.
        /// </summary>
        public static List<QFAHistory> GetHistory(QFAServer server, string scheduleName)
        {
            var list = QFAClientInvoker.Invoke(server.Name, server.Port, client =>
                {
                    var filter = new HistoryFilter();
                    filter.Type = HistoryType.All;
                    filter.Schedules = new List<string>();
                    filter.Schedules.Add(scheduleName);

                    var items = new List<Results>();
                    items.AddRange(ServiceHelper.GetItems<Results>(client.Instance, ItemTransferCategory.ResultLog, string.Empty, filter.CreateFilter()));

                    var histories = items.Where(r => r != null).Select(r => new QFAHistory
                    {
                        Results = RetrieveResults(r.resultIds, r.resultValues),
                        InstanceId = r.instanceId,
                        ScheduleId = r.scheduleId
                    }).ToList();

                    return histories;
                });
            return list;
        }

        /// <summary>
        /// Downloads one part of a run's output into a temp file and returns it as text. A null
        /// stream leaves the file empty, so the result is an empty string. The temp file is always
        /// removed, and an IOException during removal is ignored.
        /// </summary>
        static string RetrieveOutput(IAgentService api, OutputLogReference reference, OutputLogPart type)
        {
            string tempFilename = Path.GetTempFileName();
            try
            {
                // FileMode.Create truncates the empty file that GetTempFileName already created.
                using (FileStream outputStream = new FileStream(tempFilename, FileMode.Create))
                {
                    using (Stream s = api.RetrieveLog(reference, type))
                    {
                        if (s != null)
                        {
                            byte[] buf = new byte[BufferSize];
                            int numBytes = 0;

                            // Read returns 0 only at the end of the stream, so this copies
                            // everything in chunks of up to BufferSize bytes.
                            while ((numBytes = s.Read(buf, 0, buf.Length)) > 0)
                            {
                                outputStream.Write(buf, 0, numBytes);
                            }
                        }
                    }
                }

                return File.ReadAllText(tempFilename);
            }
            finally
            {
                try
                {
                    File.Delete(tempFilename);
                }
                catch (IOException) { }
            }
        }

        /// <summary>
        /// Builds the event list for one run: error events parsed from the Errors part come first,
        /// followed by information and diagnostic events from the Monitor part. Any failure while
        /// fetching the Errors part yields no error events instead of an exception.
        /// </summary>
        static List<QFAEvent> RetrieveEvents(IAgentService api, OutputLogReference reference)
        {
            string errorResult = null;
            XDocument errorDocument = null;
            var errors = new List<QFAEvent>();
            try
            {
                errorResult = RetrieveOutput(api, reference, OutputLogPart.Errors);
            }
            catch (Exception a) { }
            if (!string.IsNullOrEmpty(errorResult))
            {
                try
                {
                    errorDocument = XDocument.Parse(errorResult);
                }
                catch (Exception a)
                {
                    // A document that does not parse is retried with a closing Errors tag
                    // appended. If that also fails, the exception reaches the caller.
                    errorDocument = XDocument.Parse(errorResult + "</Errors>");
                }
                // Attributes are read with explicit string casts, which give null for a missing
                // attribute instead of throwing.
                errors = errorDocument.Descendants("Errors").Elements("Error").Select(e => new QFAEvent
                {
                    EventType = QFAEventType.Error,
                    Time = (string)e.Attribute("Time"),
                    Type = (string)e.Attribute("Type"),
                    Message = (string)e.Attribute("Message"),
                    Content = e.ToString()
                }).ToList();
            }

            var results = new List<QFAEvent>();
            var monitorResult = RetrieveOutput(api, reference, OutputLogPart.Monitor);
            string code;
            var myEvent = new QFAEvent();
            // Line feeds are dropped before splitting on carriage returns, so CRLF text yields one
            // entry per line.
            var array = monitorResult.Replace("\n", "").Split('\r');
            foreach (var str in array)
            {
                if (string.IsNullOrEmpty(str)) continue;

                myEvent = new QFAEvent();
                // Only lines starting with "I" or "D" become events; others are skipped.
                code = str.Substring(0, 1);
                if (string.Equals(code, "I"))
                    myEvent.EventType = QFAEventType.Information;
                else if (string.Equals(code, "D"))
                    myEvent.EventType = QFAEventType.Diagnostic;
                else
                    continue;

                // Characters 0 to 2 are skipped, the time runs up to the first ")", and the
                // message starts two characters later. For "I: 12:00) Ready" this gives Time
                // "12:00" and Message "Ready". A line without ")" makes IndexOf return -1 and
                // Substring throw.
                code = str.Substring(3);
                var index = code.IndexOf(")");
                myEvent.Time = code.Substring(0, index);
                myEvent.Message = code.Substring(index + 2);
                results.Add(myEvent);
            }

            return errors.Concat(results).ToList();
        }

        /// <summary>
        /// Returns the Log part split into lines the same way as the monitor text; empty entries
        /// are kept, so text ending in CRLF produces a final empty string.
        /// </summary>
        static List<string> RetrieveLogs(IAgentService api, OutputLogReference reference)
        {
            var result = RetrieveOutput(api, reference, OutputLogPart.Log);
            return result.Replace("\n", "").Split('\r').ToList();
        }

        /// <summary>
        /// Pairs ids and values by index. values must be at least as long as ids or an
        /// IndexOutOfRangeException is thrown; extra values are ignored.
        /// </summary>
        static List<QFAResult> RetrieveResults(string[] ids, string[] values)
        {
            var results = new List<QFAResult>();
            for (int i = 0; i < ids.Length; i++)
            {
                results.Add(new QFAResult
                {
                    Id = ids[i],
                    Value = values[i]
                });
            }
            return results;
        }

        /// <summary>
        /// Gathers everything shown for one run: result pairs when instance details and results
        /// exist, then the Monitor, Summary and Log parts and the event list. Events are optional;
        /// any failure while building them leaves Events unset without failing the whole call.
        /// </summary>
        public static QFAHistory Analysis(QFAServer server, string scheduleId, string instanceId)
        {
            var history = QFAClientInvoker.Invoke(server.Name, server.Port, client =>
            {
                var result = new QFAHistory();
                var instanceDetails = client.Instance.GetInstanceDetails(scheduleId, instanceId);
                Results results = null;

                if (instanceDetails != null)
                {
                    results = client.Instance.GetInstanceResults(instanceDetails);
                    if (results != null)
                    {
                        result.Results = RetrieveResults(results.resultIds, results.resultValues);
                    }
                }

                // The output parts are addressed by schedule and instance id alone, so they are
                // fetched even when no instance details were found.
                var reference = new WebAdminQuickFieldsAgentInterface.QFAServiceReference.OutputLogReference();
                reference.instanceId = instanceId;
                reference.scheduleId = scheduleId;

                result.Monitor = RetrieveOutput(client.Instance, reference, WebAdminQuickFieldsAgentInterface.QFAServiceReference.OutputLogPart.Monitor);
                result.Summary = RetrieveOutput(client.Instance, reference, WebAdminQuickFieldsAgentInterface.QFAServiceReference.OutputLogPart.Summary);
                result.Logs = RetrieveLogs(client.Instance, reference);

                try
                {
                    result.Events = RetrieveEvents(client.Instance, reference);
                }
                catch { }

                return result;
            });
            return history;
        }

        /// <summary>
        /// Builds a two-line CSV export for one run: ids on the first line and values on the
        /// second, both comma-joined. FileName is "scheduleId_instanceId", for example "S1_42".
        /// Data stays unset when the run has no details or results.
        /// </summary>
        public static QFAExport ExportInstace(QFAServer server, string scheduleId, string instanceId)
        {
            var export = QFAClientInvoker.Invoke(server.Name, server.Port, client =>
            {
                var instanceDetails = client.Instance.GetInstanceDetails(scheduleId, instanceId);
                Results results = null;
                var export1 = new QFAExport();
                export1.FileName = string.Format("{0}_{1}", scheduleId, instanceId);

                if (instanceDetails != null)
                {
                    results = client.Instance.GetInstanceResults(instanceDetails);
                    if (results != null)
                    {
                        var data = new StringBuilder();
                        data.AppendLine(string.Join(",", results.resultIds));
                        data.AppendLine(string.Join(",", results.resultValues));
                        export1.Data = data.ToString();
                    }
                }

                return export1;
            });
            return export;
        }

        /// <summary>
        /// Lists every session reference and marks it in use when any current schedule snapshot's
        /// sessionId equals the reference name; the yes/no text mirrors that boolean.
        /// </summary>
        public static List<QFASession> GetQFASessions(QFAServer server)
        {
            var sessions = QFAClientInvoker.Invoke(server.Name, server.Port, client =>
            {
                var items = new List<SessionReference>();
                items.AddRange(ServiceHelper.GetItems<SessionReference>(client.Instance, ItemTransferCategory.SessionReference));
                var itemsSchedule = ServiceHelper.GetItems<CurrentScheduleSnapshot>(client.Instance, ItemTransferCategory.ScheduleSnapshot);
                var sessionsItems = itemsSchedule.Select(s => s.sessionId).ToList();
                var outItems = items.Where(r => r != null).Select(r => new QFASession()
                {
                    SessionName = r.name,
                    SessionFilePath = r.sessionFilePath,
                    SessionInUsed =sessionsItems.Contains(r.name),
                    SessionInUsedString = sessionsItems.Contains(r.name) ? Resources.STR_YES : Resources.STR_NO
                }).ToList();
                return outItems;
            });
            return sessions;
        }

        /// <summary>
        /// Returns one session reference's details plus the schedules whose snapshot sessionId
        /// equals its name, each carrying only Name and Status.
        /// </summary>
        public static QFASession GetQFASessionInfo(QFAServer server, string sessionName)
        {
            var sessions = QFAClientInvoker.Invoke(server.Name, server.Port, client =>
            {
                var sessionReference = client.Instance.GetSessionReference(sessionName);
                var itemsSchedule = ServiceHelper.GetItems<CurrentScheduleSnapshot>(client.Instance, ItemTransferCategory.ScheduleSnapshot).Where(s => s.sessionId == sessionReference.name);
                var outItems = itemsSchedule.Select(s => new QFASchedule() { Status = (QFAScheduleStatus)s.scheduleStatus, Name = s.scheduleId }).ToList();
                QFASession session = new QFASession()
                {
                    SessionName = sessionReference.name,
                    SessionFilePath = sessionReference.sessionFilePath,
                    SessionDescription = sessionReference.sessionDescription,
                    ScheduleReferences = outItems
                };
                return session;
            });
            return sessions;
        }

        /// <summary>
        /// Deletes session references one by one, wrapping each as item1 of a GenericTransfer in
        /// the SessionReference category. The result lists only the names for which DeleteItems
        /// returned true.
        /// </summary>
        public static List<string> DeleteSessions(QFAServer server, string[] sessions)
        {
            var deletedList = QFAClientInvoker.Invoke(server.Name, server.Port, client =>
            {
                var deletedSessions = new List<string>();

                foreach (var sessionName in sessions)
                {
                    var session = client.Instance.GetSessionReference(sessionName);
                    var transfer = new WebAdminQuickFieldsAgentInterface.QFAServiceReference.GenericTransfer();

                    transfer.item1 = new WebAdminQuickFieldsAgentInterface.QFAServiceReference.GenericTransferItem();
                    transfer.item1.item = session;

                    if (client.Instance.DeleteItems(ItemTransferCategory.SessionReference, transfer))
                    {
                        deletedSessions.Add(sessionName);
                    }
                }

                return deletedSessions;
            });
            return deletedList;
        }
    }
}
