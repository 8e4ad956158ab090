/*
 * Models QFA servers, their settings, email reporting, schedules, sessions and run history. A
 * QFAServer holds its schedules, a QFASession lists the schedules that reference it, and a
 * QFAHistory holds the results, log lines and events of one run. QFASchedule carries display
 * strings, DateTime values and, under the model section, separate integer date and time parts.
 */
using System;
using System.Collections.Generic;

namespace WebAdminShared.DataObjects
{
    public class QFAServer
    {
        /// <summary>
        /// Computed on every read with IdnMapping.GetAscii, so non-ASCII labels in Name come back
        /// as Punycode with the xn-- prefix. GetAscii throws ArgumentNullException when Name is
        /// null and ArgumentException when it is invalid, so reading Id before Name is set fails.
        /// </summary>
        public string Id { get { return new System.Globalization.IdnMapping().GetAscii(Name); } }
        public string Name { get; set; }
        public int Port { get; set; }
        public QFAServerStatus Status { get; set; }
        /// <summary>
        /// Not initialised, so it stays null until assigned.
        /// </summary>
        public List<QFASchedule> Schedules { get; set; }
        public bool ShowEmailNotification { get; set; }
    }

    public class QFAServerSettings
    {
        public string CultureSetting { get; set; }
        public QFALoggingLevel LoggingLevel { get; set; }
        /// <summary>
        /// Retention is stored apart from EnableRetention; nothing here makes one depend on the
        /// other.
        /// </summary>
        public int Retention { get; set; }
        public bool EnableRetention { get; set; }
        public QFALanguage[] AvailableLanguages { get; set; }
        public int NumberOfAgents { get; set; }
        public int Inactivity { get; set; }
    }

    public class QFAEmailProperties
    {
        public string From { get; set; }
        public string Password { get; set; }
        public int Port { get; set; }
        public QFASchedulingOption Schedule { get; set; }
        public string ServerName { get; set; }
        public string Subject { get; set; }
        public string To { get; set; }
        public bool Invalid { get; set; }
        public bool UseDefaultAuthentication { get; set; }
        public bool UseSSL { get; set; }
        public string UserName { get; set; }
    }

    public class QFASchedulingOption
    {
        public QFATimerDays DaysOfWeek { get; set; }
        public QFAEmailReportType EmailReport { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// Stored as a raw tick count, not as a DateTime or TimeSpan.
        /// </summary>
        public long Ticks { get; set; }
        public bool RunOnSessionEnd { get; set; }
    }

    public class QFALanguage
    {
        public string LanguageCode { get; set; }
        public string LanguageDisplayName { get; set; }
    }

    /// <summary>
    /// One schedule entry; the same type is used in QFAServer.Schedules and in
    /// QFASession.ScheduleReferences.
    /// </summary>
    public class QFASchedule
    {
        public string SessionId { get; set; }
        /// <summary>
        /// ScheduleStatus and ScheduleStatusDec are strings held beside the typed Status; none of
        /// them is derived from the others here.
        /// </summary>
        public string ScheduleStatus { get; set; }
        public QFAScheduleStatus Status { get; set; }
        public string ScheduleStatusDec { get; set; }
        /// <summary>
        /// Nullable, so a missing last or next run time needs no sentinel value.
        /// </summary>
        public DateTime? LastRun { get; set; }
        public DateTime? NextRun { get; set; }
        public string LastOutcome { get; set; }
        public int PlaceInQueue { get; set; }
        /// <summary>
        /// StartDate and StartTime are separate from the integer Begin and Start parts below; this
        /// class does not keep the two sets in step.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime StartTime { get; set; }
        public string TriggerTypeDec { get; set; }
        public string Name { get; set; }
        public string SessionReferenceName { get; set; }
        public QFATriggerType TriggerType { get; set; }

        // model
        public bool Disabled { get; set; }
        /// <summary>
        /// Plain integers with no range checks, so values such as a month of 13 or an hour of 25
        /// are accepted here.
        /// </summary>
        public int EndYear { get; set; }
        public int EndMonth { get; set; }
        public int EndDay { get; set; }
        public int EndHour { get; set; }
        public int EndMinute { get; set; }
        public int BeginYear { get; set; }
        public int BeginMonth { get; set; }
        public int BeginDay { get; set; }
        public int StartHour { get; set; }
        public int StartMinute { get; set; }
        // periodic
        public int DaysInterval { get; set; }
        // weekly
        public int WeeklyInterval { get; set; }
        /// <summary>
        /// Following the weekly and monthly sections, DaysOfWeek belongs to the weekly case and
        /// DayOfWeek, with WhichWeek, to the monthly case; both use QFADaysOfTheWeek.
        /// </summary>
        public QFADaysOfTheWeek DaysOfWeek { get; set; }
        // monthly
        public QFAMonthsOfTheYear MonthsOfTheYear { get; set; }
        public int DayOfMonth { get; set; }
        public QFAWhichWeek WhichWeek { get; set; }
        public QFADaysOfTheWeek DayOfWeek { get; set; }
        public int Interval { get; set; }
        public int Duration { get; set; }
        public int SchedulePriority { get; set; }
        public QFAScheduleOptionFlags Options { get; set; }
    }

    public class QFASession
    {
        public string ImportId { get; set; }
        public string SessionId { get; set; }
        public string SessionName { get; set; }
        public string SessionDescription { get; set; }
        public string ValidationId { get; set; }
        /// <summary>
        /// Not initialised, so it stays null until assigned.
        /// </summary>
        public List<string> Messages { get; set; }
        public bool PasswordNeeded { get; set; }
        public int PasswordStatus { get; set; }
        public QFAsyncOperationStatus SessionStatus { get; set; }
        public string SessionFilePath { get; set; }
        /// <summary>
        /// SessionInUsedString is a text form held beside the SessionInUsed flag.
        /// </summary>
        public bool SessionInUsed { get; set; }
        public string SessionInUsedString { get; set; }
        public List<QFASchedule> ScheduleReferences { get; set; }
    }

    public class QFAHistory
    {
        public string Name { get; set; }
        public string InstanceId { get; set; }
        public string ScheduleId { get; set; }
        /// <summary>
        /// Start and end times are kept as strings here, unlike the DateTime values in QFASchedule.
        /// </summary>
        public string EndTime { get; set; }
        public string StartTime { get; set; }
        public List<QFAResult> Results { get; set; }
        public string Monitor { get; set; }
        public string Summary { get; set; }
        public List<string> Logs { get; set; }
        public List<QFAEvent> Events { get; set; }
    }

    /// <summary>
    /// A file name paired with its contents as a string.
    /// </summary>
    public class QFAExport
    {
        public string FileName { get; set; }
        public string Data { get; set; }
    }

    public class QFAResult
    {
        public string Id { get; set; }
        public string Value { get; set; }
    }

    public class QFAEvent
    {
        public string Time { get; set; }
        public string Type { get; set; }
        public string Message { get; set; }
        public string Content { get; set; }
        public QFAEventType EventType { get; set; }
    }
}
