/*
 * Turns workflow starting-rule settings into localized text for display.
 * GenerateStartingEventSummary and GenerateWorkflowTargetSummary map a trigger, and for the latter
 * a target as well, to resource strings. A target-specific phrase wins over the generic phrase for
 * the trigger. GenerateScheduleSummary builds a multi-line description of a StartableTrigger from
 * a start line, an optional repetition line, a line chosen by trigger kind and an optional
 * end-date line, using the two private helpers to render day and month bit masks as lists. The
 * class keeps no state, so every call depends only on its arguments and the resources.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Obnevio.Project.TaskScheduler;
using Obnevio.Workflow.Objects;
using static Obnevio.Workflow.CommonWorkflowSR;
using Obnevio.Workflow;

namespace Obnevio.Workflow.UI
{
    public static class StartingRuleUtil
    {
        /// <summary>
        /// Each of these read-only properties returns one resource string unchanged, so the text
        /// follows the resource culture at the time of the call; GenerateWorkflowTargetSummary
        /// returns them for trigger and target pairs that name a specific folder or entry.
        /// </summary>
        public static string EntryFolder
        {
            get { return Resources.StartingRule_EntryFolder; }
        }

        public static string CopiedEntryFolder
        {
            get { return Resources.StartingRule_CopiedEntryFolder; }
        }

        public static string EntryChanged
        {
            get { return Resources.StartingRule_EntryChanged; }
        }

        public static string EntryDestinationFolder
        {
            get { return Resources.StartingRule_EntryDestinationFolder; }
        }

        public static string EntrySourceFolder
        {
            get { return Resources.StartingRule_EntrySourceFolder; }
        }

        public static string SourceEntry
        {
            get { return Resources.StartingRule_SourceEntry; }
        }

        public static string SourceEntryFolder
        {
            get { return Resources.StartingRule_SourceEntryFolder; }
        }

        public static string UseOtherEntry
        {
            get { return Resources.StartingRule_UseOtherEntry; }
        } 
     

        /// <summary>
        /// Returns the special no-event text only for None; any other value is rendered through its
        /// display-name attribute by AttributeHelper.
        /// </summary>
        public static string GenerateStartingEventSummary( ConditionStartingRuleTrigger creationTriggers)
        {
            if (creationTriggers == ConditionStartingRuleTrigger.None)
            {
                return Resources.StartingRulePreview_NoStartingEvent;                
            }            

            return AttributeHelper.GetEnumDisplayName(creationTriggers);
        }

        /// <summary>
        /// Resolves the text in two passes: the first switch returns a phrase only for trigger and
        /// target pairs it recognizes, and every other pair falls through to the generic phrase for
        /// the trigger alone. For example, EntryMoved with OtherFolder gives EntrySourceFolder,
        /// while EntryMoved with OtherEntry matches nothing in the first switch and yields
        /// StartingRule_EntryMoved.
        /// </summary>
        public static string GenerateWorkflowTargetSummary(ConditionStartingRuleTrigger creationTriggers, ConditionStartingRuleTarget target)
        {
            switch (creationTriggers)
            {
                case ConditionStartingRuleTrigger.EntryCreated:
                case ConditionStartingRuleTrigger.EntryDeleted:
                case ConditionStartingRuleTrigger.EntryChanged:
                case ConditionStartingRuleTrigger.EntryRestored:
                case ConditionStartingRuleTrigger.DocumentSigned:
                    // For these five triggers only ParentFolder has its own phrase; any other
                    // target breaks out to the generic text.
                    if (target == ConditionStartingRuleTarget.ParentFolder)
                        return EntryFolder;
                    break;

                case ConditionStartingRuleTrigger.EntryMoved:
                    switch (target)
                    {
                        case ConditionStartingRuleTarget.ParentFolder:
                            return EntryDestinationFolder;
                        case ConditionStartingRuleTarget.OtherFolder:
                            return EntrySourceFolder;
                    }
                    break;

                // EntryCopied is the only trigger with a phrase for OtherEntry.
                case ConditionStartingRuleTrigger.EntryCopied:
                    switch (target)
                    {
                        case ConditionStartingRuleTarget.ParentFolder:
                            return CopiedEntryFolder;
                        case ConditionStartingRuleTarget.OtherEntry:
                            return SourceEntry;
                        case ConditionStartingRuleTarget.OtherFolder:
                            return SourceEntryFolder;                            
                    }
                    break;                
            }

            // Reached when no target-specific phrase applied; a trigger listed in neither switch,
            // None included, ends with an empty string.
            switch ((ConditionStartingRuleTrigger)creationTriggers)
            {
                case ConditionStartingRuleTrigger.EntryCreated:
                    return Resources.StartingRule_EntryCreated;

                case ConditionStartingRuleTrigger.EntryDeleted:
                    return Resources.StartingRule_EntryDeleted;

                case ConditionStartingRuleTrigger.EntryChanged:
                    return Resources.StartingRule_EntryChanged;

                case ConditionStartingRuleTrigger.EntryRestored:
                    return Resources.StartingRule_EntryRestored;

                case ConditionStartingRuleTrigger.DocumentSigned:
                    return Resources.StartingRule_DocumentSigned;

                case ConditionStartingRuleTrigger.EntryMoved:
                    return Resources.StartingRule_EntryMoved;

                case ConditionStartingRuleTrigger.EntryCopied:
                    return Resources.StartingRule_EntryCopied;                  
            }

            return string.Empty;
        }

        /// <summary>
        /// Generates a summary string that explains when and how often a task runs based
        /// on the StartableTrigger's schedule.
        /// </summary>
        /// <param name="currentTrigger">The StartableTrigger to summarize.</param>
        /// <returns>A string explaining when and how often a task runs.</returns>
        public static string GenerateScheduleSummary(StartableTrigger currentTrigger)
        {
            // Every line is added with AppendLine, so the result holds one line per part of the
            // schedule, in the order built below.
            StringBuilder sb = new StringBuilder();

            // The DateTime constructor throws if the stored year, month, day, hour or minute is
            // out of range, so invalid trigger fields surface here as an exception rather than as
            // text. Seconds are fixed at zero.
            DateTime beginTime = new DateTime(currentTrigger.BeginYear, currentTrigger.BeginMonth, currentTrigger.BeginDay, currentTrigger.StartHour, currentTrigger.StartMinute, 0);
            sb.AppendLine(String.Format(Resources.FrequencySummary_Start, beginTime.ToShortDateString(), StringConvert.GetTimeString(beginTime)));

            // A value of -1 in either field means no repetition, and both must be set for the
            // interval line to appear. For example, 30 and 120 minutes become TimeSpans of 30
            // minutes and 2 hours before conversion to long text.
            if (currentTrigger.IntervalMinutes != -1 &&
                currentTrigger.DurationMinutes != -1)
            {
                string whenIt = CommonWorkflowSR.Convert.ConvertTimeSpanToLongString(new TimeSpan(0, currentTrigger.IntervalMinutes, 0), 3, false);
                string forHowLong = CommonWorkflowSR.Convert.ConvertTimeSpanToLongString(new TimeSpan(0, currentTrigger.DurationMinutes, 0), 3, false);
                sb.AppendLine(String.Format(Resources.FrequencySummary_Interval, whenIt, forHowLong));
            }

            // Each branch requires both the TriggerType value and the matching runtime class, so a
            // mismatch between them falls through to the final else.
            if (currentTrigger.TriggerType == TriggerType.Daily && currentTrigger is DailyTrigger)
            {
                DailyTrigger dailyTrigger = (DailyTrigger)currentTrigger;
                // An interval of 1 uses the plain daily text; any other value, such as 3, is
                // passed into the every-N-days format together with the start date and time.
                if (dailyTrigger.DaysInterval == 1)
                {
                    sb.AppendLine(Resources.FrequencySummary_Daily);
                }
                else
                {
                    sb.AppendLine(String.Format(Resources.FrequencySummary_EveryNDays,
                        dailyTrigger.DaysInterval,
                        beginTime.ToShortDateString(),
                        StringConvert.GetTimeString(beginTime)));
                }
            }
            else if (currentTrigger.TriggerType == TriggerType.Weekly && currentTrigger is WeeklyTrigger)
            {
                WeeklyTrigger weekylTrigger = (WeeklyTrigger)currentTrigger;
                // Weekday-only schedules get their own phrase, but only when the interval is 1;
                // for larger intervals the explicit day list is used even if it covers weekdays.
                if (weekylTrigger.WeeksInterval == 1)
                {
                    if (weekylTrigger.IsWeekdays)
                    {
                        sb.AppendLine(String.Format(Resources.FrequencySummary_Weekdays,
                            beginTime.ToShortDateString(),
                            StringConvert.GetTimeString(beginTime)));
                    }
                    else
                    {
                        sb.AppendLine(String.Format(Resources.FrequencySummary_Weekly,
                            GetDaysOfTheWeekString(weekylTrigger.WeekDays),
                            beginTime.ToShortDateString(),
                            StringConvert.GetTimeString(beginTime)));
                    }
                }
                else
                {
                    sb.AppendLine(String.Format(Resources.FrequencySummary_EveryNWeeks,
                        weekylTrigger.WeeksInterval,
                        GetDaysOfTheWeekString(weekylTrigger.WeekDays),
                        beginTime.ToShortDateString(),
                        StringConvert.GetTimeString(beginTime)));
                }
            }
            else if (currentTrigger.TriggerType == TriggerType.MonthlyDate && currentTrigger is MonthlyTrigger)
            {
                MonthlyTrigger monthlyTrigger = (MonthlyTrigger)currentTrigger;
                // Comparing against AllMonths chooses between the every-month phrase and a text
                // that lists the selected months.
                if (monthlyTrigger.Months == MonthsOfTheYear.AllMonths)
                {
                    sb.AppendLine(String.Format(Resources.FrequencySummary_Monthly,
                        StringConvert.GetDayOfMonth(monthlyTrigger.DayOfMonth),
                        beginTime.ToShortDateString(),
                        StringConvert.GetTimeString(beginTime)));
                }
                else
                {
                    sb.AppendLine(String.Format(Resources.FrequencySummary_SpecificMonths,
                        StringConvert.GetDayOfMonth(monthlyTrigger.DayOfMonth),
                        GetMonthsOfTheYearString(monthlyTrigger.Months),
                        beginTime.ToShortDateString(),
                        StringConvert.GetTimeString(beginTime)));
                }
            }
            else if (currentTrigger.TriggerType == TriggerType.MonthlyDOW && currentTrigger is MonthlyTrigger)
            {
                MonthlyTrigger monthlyTrigger = (MonthlyTrigger)currentTrigger;
                if (monthlyTrigger.Months == MonthsOfTheYear.AllMonths)
                {
                    sb.AppendLine(String.Format(Resources.FrequencySummary_MonthlyByWeek,
                        StringConvert.GetWhichWeekString(monthlyTrigger.WhichWeeks).ToLower(),
                        StringConvert.GetDayOfTheWeekString(monthlyTrigger.DayOfWeek),
                        beginTime.ToShortDateString(),
                        StringConvert.GetTimeString(beginTime)));
                }
                else
                {
                    sb.AppendLine(String.Format(Resources.FrequencySummary_SpecificMonthsByWeek,
                        StringConvert.GetWhichWeekString(monthlyTrigger.WhichWeeks).ToLower(),
                        StringConvert.GetDayOfTheWeekString(monthlyTrigger.DayOfWeek),
                        GetMonthsOfTheYearString(monthlyTrigger.Months),
                        beginTime.ToShortDateString(),
                        StringConvert.GetTimeString(beginTime)));
                }
            }
            else if (currentTrigger.TriggerType == TriggerType.RunOnce && currentTrigger is RunOnceTrigger)
            {
                // Don't do anything special right now
            }
            else
            {
                // An unrecognized combination returns empty text, dropping the start and interval
                // lines already built.
                return string.Empty;
            }
            
            // Checks the last two characters for a carriage return and line feed, so the break
            // left by the final AppendLine is removed. The start line is always appended first, so
            // the buffer is never shorter than two characters here.
            if (currentTrigger.HasEndDate)
                sb.AppendLine(String.Format(Resources.FrequencySummary_EndDate, currentTrigger.EndDate.ToShortDateString()));
            
            // If this string ends in a new line, remove it.
            if (sb[sb.Length - 2] == '\r' && sb[sb.Length - 1] == '\n')
                sb.Remove(sb.Length - 2, 2);

            return sb.ToString();
        }

        /// <summary>
        /// Returns a comma delimited string of days of the week,
        /// based on the bit mask from the DaysOfTheWeek enumeration.
        /// </summary>
        static string GetDaysOfTheWeekString(DaysOfTheWeek value)
        {
            // Enum.GetValues returns the members in ascending numeric order, so the names appear
            // in the enum's bit order rather than the order in which they were chosen.
            List<string> daysOfTheWeek = new List<string>();
            Array dayOfWeekValues = Enum.GetValues(typeof(DaysOfTheWeek));

            foreach (DaysOfTheWeek dayOfTheWeek in dayOfWeekValues)
            {
                // A member is included only when all of its bits are set in the mask, compared as
                // 16-bit values. None is skipped because its zero bits would match any mask.
                if (((ushort)(value & dayOfTheWeek)) == (ushort)dayOfTheWeek && dayOfTheWeek != DaysOfTheWeek.None)
                {
                    daysOfTheWeek.Add(StringConvert.GetDayOfTheWeekString(dayOfTheWeek));
                }
            }

            // When the count equals the number of declared members less one, which leaves out
            // None, the list is replaced by the single everyday text.
            if (daysOfTheWeek.Count == dayOfWeekValues.Length-1)
            {
                return Resources.Day_Everyday; // everyday
            }

            return String.Join(", ", daysOfTheWeek.ToArray());
        }

        /// <summary>
        /// Returns a comma delimited string of months of the year,
        /// based on the bit mask from the MonthsOfTheYear enumeration.
        /// </summary>
        static string GetMonthsOfTheYearString(MonthsOfTheYear value)
        {
            // Same procedure as GetDaysOfTheWeekString, applied to the months mask; names follow
            // the enum's ascending numeric order.
            List<string> monthsOfTheYear = new List<string>();
            Array monthOfYearValues = Enum.GetValues(typeof(MonthsOfTheYear));

            foreach (MonthsOfTheYear month in monthOfYearValues)
            {
                if (((ushort)(value & month)) == (ushort)month && month != MonthsOfTheYear.None)
                {
                    monthsOfTheYear.Add(StringConvert.GetMonthString(month));
                }
            }

            // A match on the member count less one, again leaving out None, yields the every-month
            // text instead of a list.
            if (monthsOfTheYear.Count == monthOfYearValues.Length-1)
            {
                return CommonWorkflowStrings.Frequency_EveryMonth; // every month
            }

            return String.Join(", ", monthsOfTheYear.ToArray());
        }
    }
}
