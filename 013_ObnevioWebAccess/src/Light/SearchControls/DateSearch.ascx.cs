/*
 * Builds the created-or-modified date filter of a search form, where the user picks anytime, a
 * span counted back from today, or an absolute start and/or end date. Initialize fills the unit
 * list, and GetSearchQuery turns the checked radio button into a query that matches an entry when
 * either its modified or its created date fits. BuildSearchDefinition saves the choice as named
 * props on a "CreatedModified" attribute, and LoadFromSearchDefinition puts those props back into
 * the inputs. Every date written to a query or a prop uses the pattern from GetDateFormatter, so
 * saved and queried dates share one format. Anytime is checked first, then Relative, and any other
 * state is read as the absolute mode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Common;


using Resources = Obnevio.WebAccess.Resources;
using System.Globalization;

namespace Obnevio.WebAccess.Light.SearchControls
{
    public class DateSearch : UserControl
    {
        private LFSO91Lib.LFDatabase m_db;
        protected RadioButton AnytimeButton;
        protected RadioButton RelativeDateButton;
        protected HtmlInputText IntervalCountInput;
        protected HtmlSelect IntervalSizeSelect;
        protected RadioButton AbsoluteDateButton;
        protected HtmlInputText StartDateInput;
        protected HtmlInputText EndDateInput;
        #region Properties
        
        public LFSO91Lib.LFDatabase Database
        {
            get { return m_db; }
            set { m_db = value; }
        }
        #endregion

        /// <summary>
        /// Sets the localized radio button labels on every load, so they follow the current
        /// resource culture even after a postback.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            AnytimeButton.Text = Resources.StringTable.GetString("ANYTIME_LOWERCASE");
            RelativeDateButton.Text = Resources.StringTable.GetString("WITHIN_THE_LAST_LOWERCASE");
            AbsoluteDateButton.Text = Resources.StringTable.GetString("BETWEEN_LOWERCASE");
        }

        #region ISearchControl Members

        /// <summary>
        /// Does nothing for a hidden control; otherwise fills the unit list once.
        /// </summary>
        public void Initialize()
        {
            if (!this.Visible)
                return;

            // Items are added only to an empty list, so a second call adds no duplicates, and the
            // count is reset to 1 only at that point. Each option value is the TIME_UNIT number as
            // text, which GetSearchQuery and BuildSearchDefinition parse back.
            if (IntervalSizeSelect.Items.Count == 0)
            {
                IntervalCountInput.Value = "1";
                IntervalSizeSelect.Items.Add(new ListItem(Resources.StringTable.GetString("DAYS_LOWERCASE"), ((int)TIME_UNIT.DAY).ToString()));
                IntervalSizeSelect.Items.Add(new ListItem(Resources.StringTable.GetString("WEEKS_LOWERCASE"), ((int)TIME_UNIT.WEEK).ToString()));
                IntervalSizeSelect.Items.Add(new ListItem(Resources.StringTable.GetString("MONTHS_LOWERCASE"), ((int)TIME_UNIT.MONTH).ToString()));
                IntervalSizeSelect.Items.Add(new ListItem(Resources.StringTable.GetString("YEARS_LOWERCASE"), ((int)TIME_UNIT.YEAR).ToString()));
            }

        }

        /// <summary>
        /// Takes the UI culture's short date pattern and widens a two-digit year to four, e.g.
        /// "dd.MM.yy" becomes "dd.MM.yyyy", while "M/d/yyyy" is kept as it is.
        /// </summary>
        private string GetDateFormatter()
        {
            string format = CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern;
            // if the year does not have four digits, make it four
            if (!format.Contains("yyyy"))
                format = format.Replace("yy", "yyyy");
            return format;            
        }

        /// <summary>
        /// Returns an empty string when no date filter applies and throws an Exception with a
        /// localized message when the typed input is not usable.
        /// </summary>
        public string GetSearchQuery()
        {
            string format = GetDateFormatter();
                
            // Empty case
            if (AnytimeButton.Checked)
                return "";

            if (RelativeDateButton.Checked)
            {
                DateTime today = DateTime.Today;
                int count = -1;

                // Text that does not parse as an int is turned into -1, so it fails the same range
                // check as a typed negative count.
                if (!int.TryParse(IntervalCountInput.Value, out count))
                    count = -1;

                if (count < 0)
                    throw new Exception(string.Format(Resources.StringTable.GetString("X_NOT_VALID_TIME_INTERVAL"), IntervalCountInput.Value));

                // today case
                if (count == 0)
                {
                    // In string.Format a doubled brace is a literal brace, and in a verbatim
                    // string a doubled quote is a single quote, so a count of 0 matches entries
                    // modified or created exactly today.
                    string dayquery = @"({{LF:modified=""{0}""}}|{{LF:created=""{0}""}})";
                    return string.Format(dayquery, today.ToString(format));
                }

                DateTime time = today;
                // The select's value is the TIME_UNIT number set in Initialize; text that is not
                // an int makes int.Parse throw.
                TIME_UNIT unit = (TIME_UNIT)int.Parse(IntervalSizeSelect.Value);

                // Steps back from today by the count, e.g. 3 with WEEK gives 21 days back.
                // AddMonths and AddYears move to the last valid day when the same day does not
                // exist in the target month.
                switch (unit)
                {
                    case TIME_UNIT.DAY:
                        time = time.AddDays(-count);
                        break;
                    case TIME_UNIT.WEEK:
                        time = time.AddDays(-count * 7);
                        break;
                    case TIME_UNIT.MONTH:
                        time = time.AddMonths(-count);
                        break;
                    case TIME_UNIT.YEAR:
                        time = time.AddYears(-count);
                        break;
                }
                // Yields a lower bound only, so anything modified or created on or after the
                // computed day matches.
                string query = @"({{LF:modified>=""{0}""}}|{{LF:created>=""{0}""}})";
                return string.Format(query, time.ToString(format));
            }
            else
            {
                // date
                bool hasStart = !string.IsNullOrEmpty(StartDateInput.Value);
                // In the absolute mode either bound may be left blank, which gives an open-ended
                // range; at least one is required.
                bool hasEnd = !string.IsNullOrEmpty(EndDateInput.Value);

                if (hasStart)
                {
                    DateTime start;
                    // A typed date is parsed and then written out again in the four-digit-year
                    // pattern, so a two-digit year the user enters reaches the query with four
                    // digits.
                    if (!DateTime.TryParse(StartDateInput.Value, out start))
                        throw new Exception(string.Format(Resources.StringTable.GetString("X_NOT_VALID_DATE"), StartDateInput.Value));

                    if (hasEnd)
                    {
                        DateTime end;
                        if (!DateTime.TryParse(EndDateInput.Value, out end))
                            throw new Exception(string.Format(Resources.StringTable.GetString("X_NOT_VALID_DATE"), EndDateInput.Value));

                        // Both bounds are inclusive, and each date field is bounded by its own
                        // pair, so an entry matches when its modified date or its created date
                        // lies in the range.
                        string query = @"({{LF:modified>=""{0}"", modified<=""{1}""}}|{{LF:created>=""{0}"", created<=""{1}""}})";
                        return string.Format(query, start.ToString(format), end.ToString(format));
                    }
                    else
                    {
                        string query = @"({{LF:modified>=""{0}""}}|{{LF:created>=""{0}""}})";
                        return string.Format(query, start.ToString(format));
                    }
                }
                else if (hasEnd)
                {
                    DateTime end;
                    if (!DateTime.TryParse(EndDateInput.Value, out end))
                        throw new Exception(string.Format(Resources.StringTable.GetString("X_NOT_VALID_DATE"), EndDateInput.Value));

                    string query = @"({{LF:modified<=""{0}""}}|{{LF:created<=""{0}""}})";
                    return string.Format(query, end.ToString(format));
                }
                else
                {
                    // Reached when the absolute mode is chosen with both inputs blank.
                    throw new Exception(Resources.StringTable.GetString("ENTER_A_DATE"));
                }
            }
        }

        /// <summary>
        /// Props may come in any order, so the span type is only remembered while looping and the
        /// date inputs are filled after the loop, once Date1 and Date2 have been read.
        /// </summary>
        public void LoadFromSearchDefinition(SearchDefinition def, SearchAttribute attribute)
        {
            DateTime? date1 = null;
            DateTime? date2 = null;
            string spanType = null;
            string format = GetDateFormatter();

            foreach (SearchAttributeProp prop in attribute.Definition)
            {
                if (prop.Name == "SpanType")
                {
                    // "Relative" selects the relative button; any other span type selects the
                    // absolute button and decides below which inputs receive the dates.
                    if (prop.Value == "Relative")
                    {
                        AnytimeButton.Checked = false;
                        AbsoluteDateButton.Checked = false;
                        RelativeDateButton.Checked = true;
                    }
                    else
                    {
                        spanType = prop.Value;
                        AnytimeButton.Checked = false;
                        RelativeDateButton.Checked = false;
                        AbsoluteDateButton.Checked = true;
                    }
                }
                else if (prop.Name == "Number")
                {
                    IntervalCountInput.Value = prop.Value;
                }
                else if (prop.Name == "Unit")
                {
                    // Maps the unit names written by BuildSearchDefinition back to the option
                    // values; an unknown name leaves the selection unchanged.
                    if (prop.Value == "Days")
                        IntervalSizeSelect.Value = ((int)TIME_UNIT.DAY).ToString();
                    else if (prop.Value == "Weeks")
                        IntervalSizeSelect.Value = ((int)TIME_UNIT.WEEK).ToString();
                    else if (prop.Value == "Months")
                        IntervalSizeSelect.Value = ((int)TIME_UNIT.MONTH).ToString();
                    else if (prop.Value == "Years")
                        IntervalSizeSelect.Value = ((int)TIME_UNIT.YEAR).ToString();
                }
                else if (prop.Name == "Date1")
                {
                    // DateTime.Parse throws on text that is not a date in the UI culture, so
                    // a stored date that is not a valid date fails the whole load.
                    date1 = DateTime.Parse(prop.Value, CultureInfo.CurrentUICulture);
                }
                else if (prop.Name == "Date2")
                {
                    date2 = DateTime.Parse(prop.Value, CultureInfo.CurrentUICulture);
                }
            }

            // Date1 fills the end input for Before, the start input for After, and both inputs for
            // Exactly, which gives a one-day range; Between takes its end from Date2.
            if (spanType != null)
            {
                if (spanType == "Before")
                    EndDateInput.Value = date1.Value.ToString(format);
                else if (spanType == "After")
                    StartDateInput.Value = date1.Value.ToString(format);
                else if (spanType == "Exactly")
                {
                    StartDateInput.Value = date1.Value.ToString(format);
                    EndDateInput.Value = date1.Value.ToString(format);
                }
                else if (spanType == "Between")
                {
                    StartDateInput.Value = date1.Value.ToString(format);
                    EndDateInput.Value = date2.Value.ToString(format);
                }
            }

        }

        /// <summary>
        /// Sets attributesToAdd to null when the filter is Anytime; otherwise it yields a list with
        /// one "CreatedModified" attribute holding the props that LoadFromSearchDefinition reads
        /// back.
        /// </summary>
        public void BuildSearchDefinition(SearchDefinition def, out List<SearchAttribute> attributesToAdd)
        {
            if (AnytimeButton.Checked)
            {
                attributesToAdd = null;
                return;
            }

            string format = GetDateFormatter();

            attributesToAdd = new List<SearchAttribute>();
            List<SearchAttributeProp> props = new List<SearchAttributeProp>();

            if (RelativeDateButton.Checked)
            {
                props.Add(new SearchAttributeProp("SpanType", "Relative"));
                // Passing the count through int.Parse stores it in canonical form, e.g. " 05" is
                // stored as "5"; text that is not a number throws a FormatException here, because
                // this method has no range check like the one in GetSearchQuery.
                props.Add(new SearchAttributeProp("Number", int.Parse(IntervalCountInput.Value).ToString()));

                TIME_UNIT unit = (TIME_UNIT)int.Parse(IntervalSizeSelect.Value);
                // The unit names written here are the same strings LoadFromSearchDefinition
                // compares against.
                switch (unit)
                {
                    case TIME_UNIT.DAY:
                        props.Add(new SearchAttributeProp("Unit", "Days"));
                        break;
                    case TIME_UNIT.WEEK:
                        props.Add(new SearchAttributeProp("Unit", "Weeks"));
                        break;
                    case TIME_UNIT.MONTH:
                        props.Add(new SearchAttributeProp("Unit", "Months"));
                        break;
                    case TIME_UNIT.YEAR:
                        props.Add(new SearchAttributeProp("Unit", "Years"));
                        break;
                }
            }
            else
            {
                bool hasStart = !string.IsNullOrEmpty(StartDateInput.Value);
                bool hasEnd = !string.IsNullOrEmpty(EndDateInput.Value);

                DateTime? start = null;
                DateTime? end = null;
                // Dates are parsed with DateTime.Parse, so a date that does not parse throws here
                // instead of producing the localized message GetSearchQuery gives.
                if (hasStart)
                    start = DateTime.Parse(StartDateInput.Value);
                if (hasEnd)
                    end = DateTime.Parse(EndDateInput.Value);

                if (hasStart)
                {
                    if (hasEnd)
                    {
                        props.Add(new SearchAttributeProp("SpanType", "Between"));
                        props.Add(new SearchAttributeProp("Date1", start.Value.ToString(format)));
                        props.Add(new SearchAttributeProp("Date2", end.Value.ToString(format)));
                    }
                    else
                    {
                        props.Add(new SearchAttributeProp("SpanType", "After"));
                        props.Add(new SearchAttributeProp("Date1", start.Value.ToString(format)));
                    }
                }
                else if (hasEnd)
                {
                    // An end-only range is saved in Date1 with span type Before, and
                    // LoadFromSearchDefinition puts it back into the end input. This method never
                    // writes "Exactly", although the load accepts it.
                    props.Add(new SearchAttributeProp("SpanType", "Before"));
                    props.Add(new SearchAttributeProp("Date1", end.Value.ToString(format)));
                }
            }

            SearchAttribute attribute = new SearchAttribute();
            attribute.ID = "CreatedModified";
            attribute.Definition = props.ToArray();

            attributesToAdd.Add(attribute);
        }

        #endregion

        /// <summary>
        /// Numbered from 1, giving DAY 1, WEEK 2, MONTH 3 and YEAR 4, which are the option values
        /// of the unit list.
        /// </summary>
        private enum TIME_UNIT
        {
            DAY = 1,
            WEEK,
            MONTH,
            YEAR
        }
    }
}
