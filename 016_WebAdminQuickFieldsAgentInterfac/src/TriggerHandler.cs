/*
 * Copies a QFASchedule onto a service Trigger, choosing the trigger's concrete type by which
 * handler is used. The base handler writes the fields all triggers share and sets the type to
 * None. Each subclass creates its own trigger subtype, calls the base update first, and then
 * stamps its own type and its own fields. The trigger passed to UpdateTrigger should come from the
 * same handler's CreateTrigger, because the subclasses cast it to their subtype.
 */
using System;
using System.Linq;
using WebAdminShared.DataObjects;

namespace WebAdminQuickFieldsAgentInterface
{
    public class TriggerHandler
    {
        /// <summary>
        /// Returns a plain Trigger, so a schedule handled only by the base class gets a trigger
        /// whose type stays None.
        /// </summary>
        public virtual QFAServiceReference.Trigger CreateTrigger()
        {
            return new QFAServiceReference.Trigger();
        }

        //Update trigger fields from QFASchedule
        public virtual void UpdateTrigger(QFASchedule data, QFAServiceReference.Trigger trigger)
        {
            // The type is reset to None here and each subclass sets the real type after calling
            // base, so the base call must come first or the subclass type would be overwritten.
            trigger.type = QFAServiceReference.TriggerType.None;
            trigger.beginYear = data.BeginYear;
            trigger.beginMonth = data.BeginMonth;
            trigger.beginDay = data.BeginDay;
            trigger.disabled = data.Disabled;

            // Start hour and minute are copied only when the trigger is a StartableTrigger; for
            // any other trigger these schedule values are dropped without error.
            if (trigger is QFAServiceReference.StartableTrigger)
            {
                var startableTrigger = (QFAServiceReference.StartableTrigger)trigger;
                startableTrigger.startHour = data.StartHour;
                startableTrigger.startMinute = data.StartMinute;
            }
            trigger.endYear = data.EndYear;
            trigger.endMonth = data.EndMonth;
            trigger.endDay = data.EndDay;
            trigger.endHour = data.EndHour;
            trigger.endMinute = data.EndMinute;
            trigger.interval = data.Interval;
            trigger.duration = data.Duration;
        }
    }

    public class RunOnceTriggerHandler : TriggerHandler
    {
        public override QFAServiceReference.Trigger CreateTrigger()
        {
            return new QFAServiceReference.RunOnceTrigger();
        }

        //Update fields specific to this TriggerType
        public override void UpdateTrigger(QFASchedule data, QFAServiceReference.Trigger trigger)
        {
            // This override adds no fields of its own; it differs from the base only in the type
            // written after the shared fields.
            base.UpdateTrigger(data, trigger);
            trigger.type = QFAServiceReference.TriggerType.RunOnce;
        }
    }

    public class DailyTriggerHandler : TriggerHandler
    {
        public override QFAServiceReference.Trigger CreateTrigger()
        {
            return new QFAServiceReference.DailyTrigger();
        }

        public override void UpdateTrigger(QFASchedule data, QFAServiceReference.Trigger trigger)
        {
            // The cast runs before any field is written, so a trigger of the wrong subtype throws
            // InvalidCastException and is left unchanged.
            var dailyTrigger = (QFAServiceReference.DailyTrigger)trigger;
            base.UpdateTrigger(data, dailyTrigger);

            dailyTrigger.type = QFAServiceReference.TriggerType.RunDaily;
            dailyTrigger.daysInterval = data.DaysInterval;
        }
    }

    public class WeeklyTriggerHandler : TriggerHandler
    {
        public override QFAServiceReference.Trigger CreateTrigger()
        {
            return new QFAServiceReference.WeeklyTrigger();
        }

        public override void UpdateTrigger(QFASchedule data, QFAServiceReference.Trigger trigger)
        {
            var weeklyTrigger = (QFAServiceReference.WeeklyTrigger)trigger;
            base.UpdateTrigger(data, trigger);

            weeklyTrigger.type = QFAServiceReference.TriggerType.RunWeekly;
            weeklyTrigger.weeklyInterval = data.WeeklyInterval;
            // The day flags are converted by number, so the schedule must use the same bits; for
            // example, 2 | 8 = 10 gives Monday and Wednesday.
            weeklyTrigger.daysOfWeek = (QFAServiceReference.DaysOfTheWeek)data.DaysOfWeek;            
        }
    }

    public class MonthlyTriggerHandler : TriggerHandler
    {
        public override QFAServiceReference.Trigger CreateTrigger()
        {
            return new QFAServiceReference.MonthlyTrigger();
        }

        public override void UpdateTrigger(QFASchedule data, QFAServiceReference.Trigger trigger)
        {
            var monthlyTrigger = (QFAServiceReference.MonthlyTrigger)trigger;
            base.UpdateTrigger(data, trigger);

            monthlyTrigger.type = QFAServiceReference.TriggerType.RunMonthly;
            monthlyTrigger.dayOfMonth = data.DayOfMonth;
            // MonthsOfTheYear is also converted by its numeric value, so the schedule's month
            // values must use the same numbering as the service enum.
            monthlyTrigger.monthsOfTheYear = (QFAServiceReference.MonthsOfTheYear)data.MonthsOfTheYear;
        }
    }

    public class MonthlyDOWTriggerHandler : TriggerHandler
    {
        public override QFAServiceReference.Trigger CreateTrigger()
        {
            // This creates the same MonthlyTrigger as the day-of-month handler; the two differ
            // only in the type and fields that UpdateTrigger sets.
            return new QFAServiceReference.MonthlyTrigger();
        }

        public override void UpdateTrigger(QFASchedule data, QFAServiceReference.Trigger trigger)
        {
            var monthlyTrigger = (QFAServiceReference.MonthlyTrigger)trigger;
            base.UpdateTrigger(data, trigger);

            monthlyTrigger.type = QFAServiceReference.TriggerType.RunMonthlyDOW;
            // dayOfMonth is not written here, so it keeps whatever value the trigger already held.
            monthlyTrigger.whichWeek = (QFAServiceReference.WhichWeek)data.WhichWeek;
            monthlyTrigger.dayOfWeek = (QFAServiceReference.DaysOfTheWeek)data.DayOfWeek;
            monthlyTrigger.monthsOfTheYear = (QFAServiceReference.MonthsOfTheYear)data.MonthsOfTheYear;
        }
    }
}
