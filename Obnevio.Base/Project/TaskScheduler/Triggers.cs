namespace Obnevio.Project.TaskScheduler
{
    using System;
    using System.Globalization;
    using System.Xml;

    /// <summary>
    /// How a schedule repeats.
    /// </summary>
    public enum TriggerType
    {
        RunOnce,
        Daily,
        Weekly,
        /// <summary>On a day of the month.</summary>
        MonthlyDate,
        /// <summary>On a day of a week of the month (such as the second Tuesday).</summary>
        MonthlyDOW
    }

    /// <summary>
    /// Days of the week, to combine.
    /// </summary>
    [Flags]
    public enum DaysOfTheWeek : ushort
    {
        None = 0,
        Sunday = 0x1,
        Monday = 0x2,
        Tuesday = 0x4,
        Wednesday = 0x8,
        Thursday = 0x10,
        Friday = 0x20,
        Saturday = 0x40
    }

    /// <summary>
    /// Months of the year, to combine.
    /// </summary>
    [Flags]
    public enum MonthsOfTheYear : ushort
    {
        None = 0,
        January = 0x1,
        February = 0x2,
        March = 0x4,
        April = 0x8,
        May = 0x10,
        June = 0x20,
        July = 0x40,
        August = 0x80,
        September = 0x100,
        October = 0x200,
        November = 0x400,
        December = 0x800,
        AllMonths = 0xFFF
    }

    /// <summary>
    /// Which week of the month.
    /// </summary>
    public enum WhichWeek
    {
        FirstWeek = 1,
        SecondWeek = 2,
        ThirdWeek = 3,
        FourthWeek = 4,
        LastWeek = 5
    }

    /// <summary>
    /// The schedule of a task, kept as XML in a scheduled starting rule: one element
    /// <c>Trigger</c> whose attributes are the fields of the schedule.
    /// </summary>
    public abstract class Trigger
    {
        protected const string XmlElementName = "Trigger";

        /// <summary>
        /// The schedule the XML holds; null when there is none.
        /// </summary>
        /// <exception cref="FormatException">The XML is no schedule.</exception>
        public static Trigger Create(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }
            XmlDocument document = new XmlDocument();
            try
            {
                document.LoadXml(xml);
            }
            catch (XmlException ex)
            {
                throw new FormatException(ex.Message, ex);
            }
            XmlElement element = document.DocumentElement;
            if (element.Name != XmlElementName)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "The schedule element is <{0}>, not <{1}>.", element.Name, XmlElementName));
            }
            TriggerType type = ReadEnum<TriggerType>(element, "Type", TriggerType.RunOnce);
            StartableTrigger trigger;
            switch (type)
            {
                case TriggerType.Daily:
                    trigger = new DailyTrigger();
                    break;
                case TriggerType.Weekly:
                    trigger = new WeeklyTrigger();
                    break;
                case TriggerType.MonthlyDate:
                case TriggerType.MonthlyDOW:
                    trigger = new MonthlyTrigger(type);
                    break;
                default:
                    trigger = new RunOnceTrigger();
                    break;
            }
            trigger.Read(element);
            return trigger;
        }

        /// <summary>
        /// The schedule as XML, as <see cref="Create"/> reads it.
        /// </summary>
        public string ToXml()
        {
            XmlDocument document = new XmlDocument();
            XmlElement element = document.CreateElement(XmlElementName);
            document.AppendChild(element);
            Write(element);
            return document.OuterXml;
        }

        protected abstract void Read(XmlElement element);

        protected abstract void Write(XmlElement element);

        protected static int ReadInt(XmlElement element, string name, int defaultValue)
        {
            string text = element.GetAttribute(name);
            return text.Length == 0 ? defaultValue : int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        protected static T ReadEnum<T>(XmlElement element, string name, T defaultValue) where T : struct
        {
            string text = element.GetAttribute(name);
            T value;
            if (text.Length == 0)
            {
                return defaultValue;
            }
            if (!Enum.TryParse(text, out value))
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is no {1}.", text, typeof(T).Name));
            }
            return value;
        }
    }

    /// <summary>
    /// A schedule that starts the task at a time of day from a first day on, and may repeat it
    /// during the day and end on a last day.
    /// </summary>
    public abstract class StartableTrigger : Trigger
    {
        protected StartableTrigger(TriggerType triggerType)
        {
            this.TriggerType = triggerType;
            this.IntervalMinutes = -1;
            this.DurationMinutes = -1;
            DateTime today = DateTime.Today;
            this.BeginYear = today.Year;
            this.BeginMonth = today.Month;
            this.BeginDay = today.Day;
        }

        public TriggerType TriggerType { get; private set; }

        public int BeginYear { get; set; }

        public int BeginMonth { get; set; }

        public int BeginDay { get; set; }

        public int StartHour { get; set; }

        public int StartMinute { get; set; }

        /// <summary>
        /// Gets or sets the minutes between repeats during a day; -1 for none.
        /// </summary>
        public int IntervalMinutes { get; set; }

        /// <summary>
        /// Gets or sets for how many minutes the task repeats each day; -1 for no repeat.
        /// </summary>
        public int DurationMinutes { get; set; }

        public bool HasEndDate { get; set; }

        /// <summary>
        /// Gets or sets the last day (its date only) of the schedule, when <see cref="HasEndDate"/>.
        /// </summary>
        public DateTime EndDate { get; set; }

        protected override void Read(XmlElement element)
        {
            DateTime begin = DateTime.ParseExact(element.GetAttribute("BeginDate"), "yyyy-MM-dd", CultureInfo.InvariantCulture);
            BeginYear = begin.Year;
            BeginMonth = begin.Month;
            BeginDay = begin.Day;
            string start = element.GetAttribute("StartTime");
            if (start.Length > 0)
            {
                TimeSpan time = TimeSpan.ParseExact(start, @"hh\:mm", CultureInfo.InvariantCulture);
                StartHour = time.Hours;
                StartMinute = time.Minutes;
            }
            IntervalMinutes = ReadInt(element, "IntervalMinutes", -1);
            DurationMinutes = ReadInt(element, "DurationMinutes", -1);
            string end = element.GetAttribute("EndDate");
            HasEndDate = end.Length > 0;
            EndDate = HasEndDate ? DateTime.ParseExact(end, "yyyy-MM-dd", CultureInfo.InvariantCulture) : DateTime.MinValue;
        }

        protected override void Write(XmlElement element)
        {
            element.SetAttribute("Type", TriggerType.ToString());
            element.SetAttribute("BeginDate", string.Format(CultureInfo.InvariantCulture, "{0:D4}-{1:D2}-{2:D2}", BeginYear, BeginMonth, BeginDay));
            element.SetAttribute("StartTime", string.Format(CultureInfo.InvariantCulture, "{0:D2}:{1:D2}", StartHour, StartMinute));
            if (IntervalMinutes != -1)
            {
                element.SetAttribute("IntervalMinutes", IntervalMinutes.ToString(CultureInfo.InvariantCulture));
            }
            if (DurationMinutes != -1)
            {
                element.SetAttribute("DurationMinutes", DurationMinutes.ToString(CultureInfo.InvariantCulture));
            }
            if (HasEndDate)
            {
                element.SetAttribute("EndDate", EndDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }
        }
    }

    /// <summary>
    /// Runs the task once, at its start.
    /// </summary>
    public class RunOnceTrigger : StartableTrigger
    {
        public RunOnceTrigger()
            : base(TriggerType.RunOnce)
        {
        }
    }

    /// <summary>
    /// Runs the task every so many days.
    /// </summary>
    public class DailyTrigger : StartableTrigger
    {
        public DailyTrigger()
            : base(TriggerType.Daily)
        {
            DaysInterval = 1;
        }

        public short DaysInterval { get; set; }

        protected override void Read(XmlElement element)
        {
            base.Read(element);
            DaysInterval = (short)ReadInt(element, "DaysInterval", 1);
        }

        protected override void Write(XmlElement element)
        {
            base.Write(element);
            element.SetAttribute("DaysInterval", DaysInterval.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Runs the task on days of the week, every so many weeks.
    /// </summary>
    public class WeeklyTrigger : StartableTrigger
    {
        private const DaysOfTheWeek Weekdays = DaysOfTheWeek.Monday | DaysOfTheWeek.Tuesday | DaysOfTheWeek.Wednesday | DaysOfTheWeek.Thursday | DaysOfTheWeek.Friday;

        public WeeklyTrigger()
            : base(TriggerType.Weekly)
        {
            WeeksInterval = 1;
        }

        public DaysOfTheWeek WeekDays { get; set; }

        public short WeeksInterval { get; set; }

        /// <summary>
        /// Gets whether the days are exactly Monday to Friday.
        /// </summary>
        public bool IsWeekdays
        {
            get { return WeekDays == Weekdays; }
        }

        protected override void Read(XmlElement element)
        {
            base.Read(element);
            WeeksInterval = (short)ReadInt(element, "WeeksInterval", 1);
            WeekDays = ReadEnum(element, "WeekDays", DaysOfTheWeek.None);
        }

        protected override void Write(XmlElement element)
        {
            base.Write(element);
            element.SetAttribute("WeeksInterval", WeeksInterval.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("WeekDays", WeekDays.ToString());
        }
    }

    /// <summary>
    /// Runs the task in months of the year, on a day of the month (<see cref="TriggerType.MonthlyDate"/>)
    /// or on a day of a week of the month (<see cref="TriggerType.MonthlyDOW"/>).
    /// </summary>
    public class MonthlyTrigger : StartableTrigger
    {
        public MonthlyTrigger(TriggerType triggerType)
            : base(triggerType)
        {
            if (triggerType != TriggerType.MonthlyDate && triggerType != TriggerType.MonthlyDOW)
            {
                throw new ArgumentOutOfRangeException("triggerType");
            }
            Months = MonthsOfTheYear.AllMonths;
            DayOfMonth = 1;
            WhichWeeks = WhichWeek.FirstWeek;
        }

        public MonthsOfTheYear Months { get; set; }

        /// <summary>
        /// Gets or sets the day of the month (1-31), for <see cref="TriggerType.MonthlyDate"/>.
        /// </summary>
        public int DayOfMonth { get; set; }

        /// <summary>
        /// Gets or sets the day of the week, for <see cref="TriggerType.MonthlyDOW"/>.
        /// </summary>
        public DaysOfTheWeek DayOfWeek { get; set; }

        /// <summary>
        /// Gets or sets the week of the month, for <see cref="TriggerType.MonthlyDOW"/>.
        /// </summary>
        public WhichWeek WhichWeeks { get; set; }

        protected override void Read(XmlElement element)
        {
            base.Read(element);
            Months = ReadEnum(element, "Months", MonthsOfTheYear.AllMonths);
            if (TriggerType == TriggerType.MonthlyDate)
            {
                DayOfMonth = ReadInt(element, "DayOfMonth", 1);
                if (DayOfMonth < 1 || DayOfMonth > 31)
                {
                    throw new FormatException(string.Format(CultureInfo.InvariantCulture, "{0} is no day of a month.", DayOfMonth));
                }
            }
            else
            {
                DayOfWeek = ReadEnum(element, "DayOfWeek", DaysOfTheWeek.None);
                WhichWeeks = ReadEnum(element, "WhichWeek", WhichWeek.FirstWeek);
            }
        }

        protected override void Write(XmlElement element)
        {
            base.Write(element);
            element.SetAttribute("Months", Months.ToString());
            if (TriggerType == TriggerType.MonthlyDate)
            {
                element.SetAttribute("DayOfMonth", DayOfMonth.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                element.SetAttribute("DayOfWeek", DayOfWeek.ToString());
                element.SetAttribute("WhichWeek", WhichWeeks.ToString());
            }
        }
    }
}
