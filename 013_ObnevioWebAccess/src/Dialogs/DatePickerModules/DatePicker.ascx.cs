using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Dialogs.DatePickerModules
{
    public class DatePicker : System.Web.UI.UserControl
    {
        private string m_dateFormat;

        protected TextBox DateTextBox;
        protected HiddenField HiddenYear;
        protected HiddenField HiddenMonth;
        protected HiddenField HiddenDay;

        protected string JS_SUFFIX = ".js";
        protected string DOJO_FILE = "dojo.js";
        protected string DJCONFIG = "";

        /// <summary>
        /// Get the date value from the picker.
        /// </summary>
        public DateTime DateValue
        {
            get {
                WebAccessSession wasession = WebAccessSession.GetSessionObject();
                Repository repo = wasession.ConnectionManager.GetLoggedInRepositoryEx();

                // Convert the local date into the gregorian calendar
                LFSO91Lib.ILFLocale localeInfo = (LFSO91Lib.ILFLocale)repo.Conn.Locale;
                // The locale's own calendar is filled with the picked parts, then copied into a
                // gregorian calendar so GetOADate yields a standard DateTime whatever calendar the
                // user works in.
                LFSO91Lib.ILFCalendarDate cal = localeInfo.GetCalendar("");
                // If a hidden field failed to parse, Year, Month or Day is -1 and that value goes
                // to the calendar unchanged.
                cal.Year = Year;
                cal.Month = Month;
                cal.DayOfMonth = Day;
                LFSO91Lib.ILFCalendarDate gCal = localeInfo.GetCalendar("gregorian");
                gCal.AssignFrom(cal);
                DateTime ret = gCal.GetOADate();

                return ret;
            }
        }

        /// <summary>
        /// Get the date format used for the current session.
        /// </summary>
        public string DateFormat
        {
            get
            {
                // The pattern is read from the repository locale once and cached for the life of
                // this control instance.
                if (string.IsNullOrEmpty(m_dateFormat))
                {
                    WebAccessSession wasession = WebAccessSession.GetSessionObject();
                    Repository repo = wasession.ConnectionManager.GetLoggedInRepositoryEx();
                    m_dateFormat = ((LFSO91Lib.ILFLocale)repo.Conn.Locale).get_Pattern(LFSO91Lib.Locale_Format.Locale_Date);
                }

                return m_dateFormat;
            }
        }

        /// <summary>
        /// Get/Set the displayed datestring.
        /// </summary>
        public string DateString
        {
            get
            {
                return DateTextBox.Text;
            }
            set
            {
                DateTextBox.Text = value;
            }
        }

        /// <summary>
        /// Get the year from the date picker.
        /// </summary>
        public int Year
        {
            get
            {
                try
                {
                    // Any parse failure, including an empty or missing hidden value, is reported
                    // as -1 rather than thrown.
                    return int.Parse(HiddenYear.Value);
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Get the month from the date picker.
        /// </summary>
        public int Month
        {
            get
            {
                try {
                    // The hidden month is zero-based, so a stored 0 becomes January (1) and 11
                    // becomes December (12).
                    return int.Parse(HiddenMonth.Value) + 1;
                }
                catch(Exception) {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Get the day from the date picker.
        /// </summary>
        public int Day
        {
            get
            {
                try {
                    return int.Parse(HiddenDay.Value);
                } 
                catch(Exception) {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Gets/Sets whether or not the control is read only.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return DateTextBox.ReadOnly;
            }
            set
            {
                DateTextBox.ReadOnly = value;
                // The "Readonly" class is applied together with the flag so the box also looks
                // read only; clearing the flag removes the class.
                DateTextBox.CssClass = value ? "Readonly" : "";
            }
        }
    }
}
