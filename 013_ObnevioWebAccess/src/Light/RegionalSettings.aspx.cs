/*
 * Lets the user pick a time zone and, under Arabic cultures, a Hijri or Gregorian calendar. Both
 * choices are stored in the repository's user settings and applied to the connection's locale. On
 * the first request OnLoad builds the time-zone list from an XML asset. Building the list also
 * runs server-side time-zone detection and labels the first, auto-detect entry with the detected
 * zone. OnLoad then selects the saved zone and sets the calendar radios. Save writes the settings,
 * works out the effective zone, and calls locale.Update only when the calendar or the zone
 * actually changed.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.XPath;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;
using System.IO;

namespace Obnevio.WebAccess.Light
{
    public class RegionalSettings : WebAccessPage
    {
        protected HtmlForm form1;
        protected Header LightHeader;
        protected HtmlGenericControl ErrorMessage;
        protected DropDownList TimeZoneList;
        protected HtmlGenericControl CalendarSelectionDiv;
        protected RadioButton UseHijriButton;
        protected RadioButton UseGregorianButton;
        protected Button SaveChangesButton;
        protected Footer Footer;

        private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            ErrorMessage.InnerText = args.Exception.Message;
            ErrorMessage.Visible = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ErrorMessage.InnerText = "";
            ErrorMessage.Visible = false;
            this.Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);

            SaveChangesButton.Text = StringTable.GetString("SAVE_CHANGES");

            RepositoryName = Request["db"];
            ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx");

            if (!IsPostBack)
            {
                try
                {
                    ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase repository = cm.GetRepositoryByName(RepositoryName);
                    UserSettings settings = cm.GetUserSettings(repository);

                    // Must run before the selection below, which needs the items to exist.
                    LoadTimeZoneList();

                    string tz = settings["[SETTINGS]TimeZone"];

                    if (string.IsNullOrEmpty(tz))
                    {
                        // Item 0 is the auto-detect entry, whose value is empty.
                        TimeZoneList.SelectedIndex = 0;
                    }
                    else
                    {
                        // A saved value missing from the list makes DropDownList throw, and the
                        // catch shows that as the page error.
                        TimeZoneList.SelectedValue = tz;
                    }

                    UseHijriButton.Text = StringTable.GetString("USE_HIJRI");
                    UseGregorianButton.Text = StringTable.GetString("USE_GREGORIAN");
                    
                    //see if we need to display it or not
                    CultureInfo Culture = Thread.CurrentThread.CurrentCulture;
                    // The calendar choice is offered only for Arabic cultures. Elsewhere the div
                    // stays hidden and Save skips the calendar block.
                    if (Culture.ThreeLetterISOLanguageName.ToUpper() == "ARA")
                    {
                        CalendarSelectionDiv.Visible = true;
                        //figure out which radio to default to
                        string calTypeName = Culture.DateTimeFormat.Calendar.GetType().Name;
                        // Pre-selects Hijri when the culture uses either of these two calendar
                        // types.
                        if(calTypeName == "HijriCalendar" || calTypeName == "UmAlQuraCalendar")
                        {
                            UseHijriButton.Checked = true;
                        }
                        else
                        {
                            UseGregorianButton.Checked = true;
                        }
                    }
                    else
                    {
                        CalendarSelectionDiv.Visible = false;
                    }
                }
                catch (Exception ex)
                {
                    ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                    ErrorMessage.Visible = true;
                }
            }
        }

        protected void SaveChangesButton_Click(object sender, EventArgs e)
        {
            try
            {
                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                LFDatabase repository = cm.GetRepositoryByName(RepositoryName);
                UserSettings settings = cm.GetUserSettings(repository);
                LFLocale locale = repository.CurrentConnection.Locale;
                bool dirty = false;
                //save calendar type
                if (CalendarSelectionDiv.Visible)
                {
                    // A locale calendar type starting with "islamic" counts as Hijri. The choice
                    // is written only when the radio differs from what the locale already uses.
                    bool currHijri = locale.CalendarType.StartsWith("islamic");
                    if (currHijri != UseHijriButton.Checked)
                    {
                        string val = UseHijriButton.Checked ? "Hijri" : "Gregorian";
                        // The choice goes to the session and to the user settings, which are saved
                        // at once. UpdateCalendarType's return value decides whether the locale
                        // must be updated later.
                        Session["Calendar"] = val;
                        settings.SetAttribute("[SETTINGS]Calendar", val);
                        settings.Update();
                        dirty = DateTimeUtil.UpdateCalendarType(repository.CurrentConnection);
                    }
                }

                //save time zone setting
                settings.SetAttribute("[SETTINGS]TimeZone", TimeZoneList.SelectedValue);
                settings.Update();

                //set the time zone in the database
                string newTZ = null;
                // The auto-detect entry saves "" in the settings, but the locale gets the zone
                // held in Session["DetectedTZ"], which LoadTimeZoneList also reads after
                // detection.
                if (TimeZoneList.SelectedIndex == 0)
                {
                    newTZ = (string)Session["DetectedTZ"];
                }
                else
                {
                    newTZ = TimeZoneList.SelectedValue;
                }

                if (locale.TimeZoneID != newTZ)
                {
                    locale.TimeZoneID = newTZ;
                    dirty = true;
                }
                
                // One locale.Update covers both a calendar change and a zone change. When neither
                // changed, the locale is left alone.
                if (dirty)
                {
                    locale.Update();
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
            // Runs even after an error.
            this.Footer.LoadQuickEntries();
        }

        public void LoadTimeZoneList()
        {
            TimeZoneList.Items.Clear();
            // A placeholder whose text is replaced at the end, once the detected zone's label is
            // known.
            TimeZoneList.Items.Add(new ListItem(StringTable.GetString("DEFAULT"), ""));

            XmlDocument doc = new XmlDocument();
            // With no resolver, the asset's external references are not fetched while loading.
            doc.XmlResolver = null;
            string locale = StringTable.GetString("_TWO_LETTER_ISO_LANGUAGE_STRING");
            string path = Server.MapPath("~/Assets/TimeZones/TimeZones");
            // Prefers a file for the UI language, such as TimeZones_de.xml when the string is
            // "de", and otherwise falls back to TimeZones.xml.
            string localePath = path + "_" + locale + ".xml";

            if (File.Exists(localePath))
            {
                doc.Load(localePath);
            }
            else
            {
                doc.Load(path + ".xml");
            }

            XmlNodeList items = doc.SelectNodes("/TimeZones/TimeZone");

            //detect current time zone
            DetectTimeZone(RepositoryName);
            string currTz = (string)Session["DetectedTZ"];
            string defaultTz = null;

            //add each time zone to the list
            foreach(XmlNode item in items)
            {
                XPathNavigator nav = item.CreateNavigator();
                // Offset is in minutes. int.Parse throws on a missing or non-numeric attribute,
                // which aborts the whole list build.
                int offset = int.Parse(nav.GetAttribute("Offset", ""));
                string label = nav.GetAttribute("Label", "");
                string value = nav.GetAttribute("OlsonTZ", "");

                if (StringTable.GetString("_DIRECTION") == "rtl")
                {
                    // In right-to-left layouts, left-to-right marks keep the label and signed
                    // offsets such as "+05:30" in their written order.
                    label = '\u200E' + label + '\u200E';
                }

                // Keeps the label, marks included, of the entry matching the detected zone. With
                // no match it stays null, and the auto-detect text gets an empty label.
                if (value == currTz)
                {
                    defaultTz = label;
                }
                string displayText = string.Format(StringTable.GetString("UTC_OFFSET_DISPLAY_FORMATTER"), getHourString(offset), label);

                if (StringTable.GetString("_DIRECTION") == "rtl")
                {
                    displayText = '\u200E' + displayText + '\u200E';
                }

                TimeZoneList.Items.Add(new ListItem(displayText, value));
            }

            //update the default
            TimeZoneList.Items[0].Text = string.Format(StringTable.GetString("AUTO_DETECT_FORMATTER"), defaultTz);
        }

        /// <summary>
        /// Formats a minute offset as a signed hh:mm string. For example, 330 gives "+05:30", -210
        /// gives "-03:30", and 0 gives "", so UTC entries show no offset.
        /// </summary>
        private string getHourString(int hour)
        {
            if (hour == 0)
                return "";

            int absHour = Math.Abs(hour);
            string theString = "";

            theString += hour > 0 ? "+" : "-";
            
            int intHour = absHour/60;
            
            if (intHour < 10)
                theString += "0";

            theString += intHour + ":";
            
            int remainder = absHour % 60;
            if (remainder < 10)
                theString += "0";
            theString += remainder;

            return theString;
        }
        
        private void DetectTimeZone(string dbname)
        {
            // Get the DST boundaries
            DateTime dtNow = DateTime.Now;
            // This is the local zone of the web server process, not of the browser.
            System.TimeZone CurrTimeZone = System.TimeZone.CurrentTimeZone;
            DaylightTime dtCurrDST = CurrTimeZone.GetDaylightChanges(dtNow.Year);

            // Get the DST delta i.e how many minutes is DST
            int nDelta = (int)dtCurrDST.Delta.TotalMinutes;

            // Get the standard UTC offset, one day after DST ends
            int minutesWorkstationOffset = (int)CurrTimeZone.GetUtcOffset(dtCurrDST.End.AddDays(1)).TotalMinutes;

            // Notify the server of the time zone offset from UTC
            ConnectionManager.GetConnectionManager(Session).NotifyTimeZoneChange(minutesWorkstationOffset, nDelta, dbname, Session);
        }

        public string RepositoryName
        {
            get
            {
                if (this.ViewState["RepositoryName"] != null)
                {
                    return (string)this.ViewState["RepositoryName"];
                }
                else
                {
                    // Used only when view state holds nothing for this page. It prefers the
                    // logged-in repository, falls back to the default one, and caches the name.
                    ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                    string name = cm.GetLoggedInRepositoryName();
                    if (string.IsNullOrEmpty(name) || !ConnectionManager.IsLoggedIn(name, Session))
                    {
                        name = cm.GetDefaultRepositoryName();
                    }
                    this.ViewState["RepositoryName"] = name;
                    return name;
                }
            }
            set
            {
                this.ViewState["RepositoryName"] = value;
            }
        }
    }
}
