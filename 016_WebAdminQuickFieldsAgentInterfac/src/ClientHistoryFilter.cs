/*
 * Persists one named history filter as XML and turns it into the service's filter request. ReadXml
 * and WriteXml handle the same "Filter" element: its attributes are Name, Type, Unit, Value, Start
 * and End, and it holds a nested "Schedules" list. CreateFilter builds the request from the same
 * fields. A "Last" filter gets a date range that ends at the current UTC time and starts at a
 * point GetStartDate computes from the unit and value. A "Range" filter sends its stored dates
 * converted to UTC. The three GetAttributeAs helpers fall back to a default when an attribute is
 * missing or does not parse.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Globalization;
using WebAdminQuickFieldsAgentInterface.QFAServiceReference;
using WebAdminResources;

namespace WebAdminQuickFieldsAgentInterface
{
    public class HistoryFilter
    {
        private decimal lastValue;
        private HistoryUnit lastUnit;
        private string name;
        private DateTime startDate;
        private DateTime endDate;
        private HistoryType type;

        public decimal LastValue
        {
            get { return lastValue; }
            set { lastValue = value; }
        }

        public HistoryUnit LastUnit
        {
            get { return lastUnit; }
            set { lastUnit = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }

        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }

        public HistoryType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// The list starts out empty rather than null, so WriteXml and CreateFilter can loop over
        /// it before any XML has been read.
        /// </summary>
        private List<string> schedules = new List<string>();
        public List<string> Schedules
        {
            get { return schedules; }
            set { schedules = value; }
        }

        /// <summary>
        /// The reader must be positioned on the Filter start tag; otherwise nothing is read and the
        /// reader does not move. On return the reader is past the Filter end tag, which the
        /// collection's reading loop relies on.
        /// </summary>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == "Filter")
            {
                this.name = reader.GetAttribute("Name");
                // A missing or unparseable attribute falls back to a "last 24 hours" filter with
                // no date range limits.
                this.type = this.GetAttributeAsEnum<HistoryType>(reader, "Type", HistoryType.Last);
                this.lastUnit = this.GetAttributeAsEnum<HistoryUnit>(reader, "Unit", HistoryUnit.Hours);
                this.lastValue = this.GetAttributeAsDecimal(reader, "Value", 24);
                // The text is parsed with AssumeUniversal and without AdjustToUniversal, so the
                // UTC value that WriteXml stored comes back converted to local time.
                this.startDate = this.GetAttributeAsInvariantDateTime(reader, "Start", DateTime.MinValue);
                this.endDate = this.GetAttributeAsInvariantDateTime(reader, "End", DateTime.MaxValue);
                //check for the schedule list
                reader.Read();
                // The Read above moves from the Filter start tag to its first child, so only a
                // Schedules element placed first inside Filter is picked up.
                if (reader.Name == "Schedules")
                {
                    // Existing schedules are replaced, not merged, but only when a Schedules
                    // element is present.
                    this.schedules.Clear();
                    // A self-closing Schedules element, which WriteXml produces when the list is
                    // empty, has no end tag, so a single Read steps past it.
                    if (reader.IsEmptyElement)
                        reader.Read();
                    else
                    {
                        reader.Read();
                        do
                        {
                            // ReadElementContentAsString reads one Schedule element and moves to
                            // the node after it, which drives the loop until the reader reaches
                            // the Schedules end tag.
                            this.schedules.Add(reader.ReadElementContentAsString());
                        } while (reader.Name != "Schedules" && reader.NodeType != XmlNodeType.None);
                        // Consumes the Schedules end tag so that the next line can consume the
                        // Filter end tag.
                        reader.ReadEndElement();
                    }
                    reader.ReadEndElement();
                }
            }
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Filter");
            writer.WriteAttributeString("Name", this.name);
            writer.WriteAttributeString("Type", this.type.ToString());
            writer.WriteAttributeString("Unit", this.lastUnit.ToString());
            // Invariant culture keeps the decimal separator a dot, for example 1.5, so the value
            // parses back the same way on any machine.
            writer.WriteAttributeString("Value", this.lastValue.ToString(CultureInfo.InvariantCulture));
            // Dates are written in UTC with invariant formatting, which matches the invariant,
            // universal-assuming parse in GetAttributeAsInvariantDateTime.
            writer.WriteAttributeString("Start", this.startDate.ToUniversalTime().ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("End", this.endDate.ToUniversalTime().ToString(CultureInfo.InvariantCulture));
            writer.WriteStartElement("Schedules");
            foreach (string s in this.schedules)
            {
                writer.WriteElementString("Schedule", s);
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Produces at most one DATERANGE item followed by one SCHEDULE item per schedule. A Type
        /// other than Last or Range gets no date range at all.
        /// </summary>
        public Filter CreateFilter()
        {
            Filter filter = new Filter();
            List<FilterItem> items = new List<FilterItem>();
            switch (this.Type)
            {
                case HistoryType.Last:
                    // The end is the current time in UTC. For example, Last with 24 Hours gives a
                    // start 24 hours before that and an end of now.
                    DateTime endD = DateTime.UtcNow;
                    DateTime startD = GetStartDate(LastUnit, LastValue, endD);

                    // The dates are formatted with DateTime's default ToString under the current
                    // culture and joined as "start|end".
                    string dateRange = string.Format("{0}|{1}", startD, endD); 
                    FilterItem item = new FilterItem();
                    item.name = "DATERANGE";
                    item.value = dateRange;
                    items.Add(item);
                    break;
                case HistoryType.Range:
                    // Stored dates are converted to UTC here, so both branches send the range in
                    // UTC.
                    string dateRange2 = string.Format("{0}|{1}", StartDate.ToUniversalTime(), EndDate.ToUniversalTime());
                    FilterItem item2 = new FilterItem();
                    item2.name = "DATERANGE";
                    item2.value = dateRange2;
                    items.Add(item2);
                    break;
            }

            foreach(string schedule in Schedules)
            {
                FilterItem sitem = new FilterItem();
                sitem.name = "SCHEDULE";
                sitem.value = schedule;
                items.Add(sitem);
            }

            filter.filterItems  = items.ToArray();

            return filter;
        }

        /// returns the start date based on the end date and the last 
        /// history unit and corresponding value.
        private DateTime GetStartDate(HistoryUnit historyUnit, decimal value, DateTime endDate)
        {
           // Subtracts the amount from endDate. A negative value therefore moves the start after
           // the end.
           switch (historyUnit)
            {
                case HistoryUnit.Months:
                    // decimal.ToInt32 truncates, so whole months are subtracted as calendar months
                    // and the remainder is counted as 30-day months. For example, 2.25 gives
                    // AddMonths(-2) and then minus 7.5 days.
                    double frac = decimal.ToDouble(value) - decimal.ToInt32(value);
                    DateTime date = endDate.AddMonths(-decimal.ToInt32(value)); 
					return date.AddDays(-1 * frac * 30.0);
                case HistoryUnit.Weeks:
                   // A week is counted as 7 days, so a value of 1.5 subtracts 10.5 days.
                   return endDate.AddDays(-decimal.ToDouble(value) * 7.0);
                case HistoryUnit.Days:
                    return endDate.AddDays(-decimal.ToDouble(value));
                case HistoryUnit.Hours:
                    return endDate.AddHours(-decimal.ToDouble(value));
                case HistoryUnit.Minutes:
                // Minutes and any unrecognized unit both subtract the value as minutes.
                default:
                    return endDate.AddMinutes(-decimal.ToDouble(value));
            }
        }

        //This replicates older behavior (before .Net 2.0) of catching these errors
        private decimal GetAttributeAsDecimal(XmlReader reader, string attributeName, decimal? defaultValue)
        {
            try
            {
                var result = new Decimal();
                string value = reader.GetAttribute(attributeName);
                // A missing attribute gives null, which TryParse rejects, so the default is used.
                // NumberStyles.Any also accepts forms such as thousands separators or a currency
                // sign.
                if (decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                    return result;
                // With no default, a failed parse throws with the attribute name as the message.
                // The catch below rethrows it because the default is still null.
                if(defaultValue == null)
                    throw new InvalidOperationException(attributeName);
            }
            catch (Exception)
            {
                // With a default, any exception, including reader errors, is swallowed and the
                // default is returned.
                if (defaultValue == null)
                    throw;
            }
            return defaultValue.Value;
        }

        //This replicates older behavior (before .Net 2.0) of catching these errors
        private DateTime GetAttributeAsInvariantDateTime(XmlReader reader, string attributeName, DateTime? defaultValue)
        {
            try
            {
                var result = new DateTime();
                var value = reader.GetAttribute(attributeName);
                // A missing or unparseable value falls back to the default, which is
                // DateTime.MinValue for Start and DateTime.MaxValue for End.
                if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out result))
                    return result;
                if(defaultValue == null)
                    throw new InvalidOperationException(attributeName);
            }
            catch (Exception)
            {
                if (defaultValue == null)
                    throw;
            }
            return defaultValue.Value;
        }

        //This replicates older behavior (before .Net 2.0) of catching these errors
        //Reader is assumed to be pointing on the begining of the element beeing read
        private T GetAttributeAsEnum<T>(XmlReader reader, string attributeName, object defaultValue)
        {
            try
            {
                string value = reader.GetAttribute(attributeName);
                // A Nullable enum type is parsed as its underlying enum. An empty or missing value
                // then yields null, not the supplied default.
                var isNullable = typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(Nullable<>);
                if (isNullable)
                {
                    if (!String.IsNullOrEmpty(value))
                    {
                        var type = typeof(T).GetGenericArguments()[0];
                        return (T) Enum.Parse(type, value);
                    }
                    else
                    {
                       return default(T);
                    }

                }
                // Enum.Parse is case-sensitive here, so "hours" fails with an exception, and the
                // catch handles it like any other failure.
                if (!String.IsNullOrEmpty(value))
                    return (T)Enum.Parse(typeof(T), value);
            }
            catch (Exception)
            {
                // Only a null default makes parse errors propagate. Otherwise the code falls
                // through to return the default.
                if (defaultValue == null)
                    throw;
            }
            // The default is unboxed to T, so it must be a boxed value of exactly the enum type T.
            // A missing attribute with a null default returns default(T) without throwing.
            if (defaultValue != null)
                return (T)defaultValue;
            return default(T);
        }
    }
}
