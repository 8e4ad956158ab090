using System;
using Obnevio.Project.TaskScheduler;
using Xunit;

namespace Workflow.Tests.BaseUI
{
    public class TriggerTests
    {
        [Fact]
        public void SchedulesAreReadFromTheirXml()
        {
            // Null and empty XML give no trigger rather than an error; only XML that is present
            // but bad throws.
            Assert.Null(Trigger.Create(null));
            Assert.Null(Trigger.Create(string.Empty));

            // Listing exactly Monday to Friday in WeekDays is what makes IsWeekdays true.
            WeeklyTrigger weekly = (WeeklyTrigger)Trigger.Create("<Trigger Type='Weekly' BeginDate='2024-01-31' StartTime='08:30' WeekDays='Monday, Tuesday, Wednesday, Thursday, Friday' WeeksInterval='2' />");
            Assert.Equal(TriggerType.Weekly, weekly.TriggerType);
            Assert.Equal(new[] { 2024, 1, 31, 8, 30 }, new[] { weekly.BeginYear, weekly.BeginMonth, weekly.BeginDay, weekly.StartHour, weekly.StartMinute });
            Assert.True(weekly.IsWeekdays);
            Assert.Equal(2, weekly.WeeksInterval);
            // No repeat within the day and no end unless the schedule says so.
            Assert.Equal(-1, weekly.IntervalMinutes);
            Assert.Equal(-1, weekly.DurationMinutes);
            Assert.False(weekly.HasEndDate);

            MonthlyTrigger byWeek = new MonthlyTrigger(TriggerType.MonthlyDOW)
            {
                BeginYear = 2025, BeginMonth = 3, BeginDay = 1, StartHour = 23, StartMinute = 5,
                Months = MonthsOfTheYear.January | MonthsOfTheYear.July, DayOfWeek = DaysOfTheWeek.Tuesday, WhichWeeks = WhichWeek.LastWeek,
                IntervalMinutes = 90, DurationMinutes = 240, HasEndDate = true, EndDate = new DateTime(2025, 12, 31),
            };
            // Round trip: every field set above, including repeat, duration and end date, must
            // come back through ToXml and Create.
            MonthlyTrigger read = (MonthlyTrigger)Trigger.Create(byWeek.ToXml());
            Assert.Equal(TriggerType.MonthlyDOW, read.TriggerType);
            Assert.Equal(MonthsOfTheYear.January | MonthsOfTheYear.July, read.Months);
            Assert.Equal(DaysOfTheWeek.Tuesday, read.DayOfWeek);
            Assert.Equal(WhichWeek.LastWeek, read.WhichWeeks);
            Assert.Equal(new[] { 2025, 3, 1, 23, 5, 90, 240 }, new[] { read.BeginYear, read.BeginMonth, read.BeginDay, read.StartHour, read.StartMinute, read.IntervalMinutes, read.DurationMinutes });
            Assert.Equal(new DateTime(2025, 12, 31), read.EndDate);

            // 2024-02-29 is a leap day, so a begin date of 29 February must be accepted.
            DailyTrigger daily = (DailyTrigger)Trigger.Create(new DailyTrigger { DaysInterval = 3, BeginYear = 2024, BeginMonth = 2, BeginDay = 29 }.ToXml());
            Assert.Equal(3, daily.DaysInterval);
            Assert.IsType<RunOnceTrigger>(Trigger.Create("<Trigger Type='RunOnce' BeginDate='2024-05-01' />"));

            // Each of these fails as FormatException: type Hourly, day of month 32, a root other
            // than Trigger, and XML that is cut off.
            Assert.Throws<FormatException>(() => Trigger.Create("<Trigger Type='Hourly' BeginDate='2024-05-01' />"));
            Assert.Throws<FormatException>(() => Trigger.Create("<Trigger Type='MonthlyDate' BeginDate='2024-05-01' DayOfMonth='32' />"));
            Assert.Throws<FormatException>(() => Trigger.Create("<Schedule />"));
            Assert.Throws<FormatException>(() => Trigger.Create("<Trigger"));
        }
    }
}
