using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs.DatePickerModules
{
    /// <summary>
    /// Defines a ValidatedDatePicker object.
    /// </summary>
    public class ValidatedDatePicker : System.Web.UI.UserControl
    {
        //Used to contain the selected date.
        private DateTime m_date;

        protected System.Web.UI.WebControls.TextBox DateTextBox;

        protected System.Web.UI.WebControls.HiddenField HiddenYear;
        protected System.Web.UI.WebControls.HiddenField HiddenMonth;
        protected System.Web.UI.WebControls.HiddenField HiddenDay;

        protected string JS_SUFFIX = ".js";
        protected string DOJO_FILE = "dojo.js";
        protected string DJCONFIG = "";

        /// <summary>
        /// Get or set the string containing the text for the date
        /// </summary>
        public string DateString
        {
            get { return DateTextBox.Text; }
            set { DateTextBox.Text = value; }
        }

        /// <summary>
        /// Get or set the DateTime containing the currently selected date.
        /// </summary>
        public DateTime DateValue
        {
            get { return m_date; }
            set { m_date = value; }
        }

        /// <summary>
        /// Gets the date value represented as the number of milliseconds since JSDate epoch
        /// </summary>
        public double JSDateMilliseconds
        {
            get
            {
                // The JavaScript Date epoch is midnight UTC on 1 January 1970; the selected date
                // is converted to UTC first so the difference is measured on the same clock.
                DateTime epoch = new DateTime(1970, 1, 1);
                DateTime Dt = this.m_date.ToUniversalTime();
                // For example, a UTC value of 1970-01-02 00:00 gives 86,400,000 milliseconds.
                return (Dt - epoch).TotalMilliseconds;
            }
        }

        /// <summary>
        /// Gets the year value from the hidden field, or -1 if it cannot be read.
        /// </summary>
        public int Year
        {
            get
            {
                try
                {
                    return Int32.Parse(HiddenYear.Value);
                }
                catch (System.Exception)
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Gets the month value from the hidden field. Note: The Javascript date
        /// picker is zero-indexed, but DateTime is 1-indexed, so converting
        /// the month to a normal month number is necessary.
        /// </summary>
        public int Month
        {
            get
            {
                try
                {
                    // The hidden field holds a zero-based month from the client picker, so "0"
                    // becomes 1 (January) and "11" becomes 12.
                    return Int32.Parse(HiddenMonth.Value) + 1;
                }
                catch (System.Exception)
                {
                    // An empty, missing or non-numeric value gives -1 rather than throwing, so
                    // callers must check for -1 before building a DateTime.
                    return -1;
                }
            }
        }

        /// <summary>
        /// Gets the day value from the hidden field, or -1 if it cannot be read.
        /// </summary>
        public int Day
        {
            get
            {
                try
                {
                    return Int32.Parse(HiddenDay.Value);
                }
                catch (System.Exception)
                {
                    return -1;
                }
            }
        }

        public bool ReadOnly
        {
            get { return DateTextBox.ReadOnly; }
            set
            {
                // The CSS class is cleared when editable, so any class set in markup is lost once
                // this setter runs.
                DateTextBox.ReadOnly = value;
                DateTextBox.CssClass = value ? "Readonly" : "";
            }
        }

        public string ReadOnlyString
        {
            // Returns a lowercase literal so it can be written straight into client script as a
            // JavaScript boolean.
            get
            {
                string result = "false";
                if (ReadOnly)
                    result = "true";
                return result;
            }
        }
    }
}
