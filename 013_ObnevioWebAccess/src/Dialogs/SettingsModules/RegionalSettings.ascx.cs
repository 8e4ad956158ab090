/*
 * Lets the user choose a time zone and, under an Arabic UI culture, a Hijri or Gregorian calendar.
 * On the first load, LoadTimeZoneList reads a time-zone XML file, choosing a copy localized for
 * the string table's language when one exists. It fills the drop-down with items whose value is
 * the OlsonTZ id, headed by an auto-detect item whose value is empty. The stored TimeZone setting
 * then picks the selected item, and the stored Calendar setting picks a radio button. UserSettings
 * and Database must both be set before the first load.
 */
using System;
using System.Xml;
using System.IO;
using System.Web;
using System.Threading;
using System.Globalization;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class RegionalSettings : System.Web.UI.UserControl
    {
        private UserSettings m_userSettings;
        private LFDatabase m_db;

        protected System.Web.UI.WebControls.DropDownList TimeZoneList;
        protected System.Web.UI.HtmlControls.HtmlGenericControl CalendarSelectionDiv;
        protected System.Web.UI.WebControls.RadioButton UseHijriButton;
        protected System.Web.UI.WebControls.RadioButton UseGregorianButton;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Everything runs only on the first request; on postbacks the list and the selections
            // come from view state and the posted form.
            if (!Page.IsPostBack)
            {
                LoadTimeZoneList();

                // Select the current timezone
                    string userTimeZone = this.UserSettings["[SETTINGS]TimeZone"];
                // An empty or missing setting selects index 0, the auto-detect item. A stored id
                // that matches no item makes the DropDownList SelectedValue setter throw.
                if (String.IsNullOrEmpty(userTimeZone))
                    TimeZoneList.SelectedIndex = 0;
                else
                    TimeZoneList.SelectedValue = userTimeZone;

                // Set the hijri/gregorian button texts and checked states
                UseHijriButton.Text = StringTable.GetString("USE_HIJRI");
                UseGregorianButton.Text = StringTable.GetString("USE_GREGORIAN");

                CultureInfo ci = Thread.CurrentThread.CurrentCulture;

                // Only show calendar select if current language is Arabic
                if (ci.ThreeLetterISOLanguageName.ToUpper() == "ARA")
                {
                    CalendarSelectionDiv.Visible = true;

                    // Check proper calendar button
                    if (String.Equals(this.UserSettings["[SETTINGS]Calendar"], "Hijri"))
                        UseHijriButton.Checked = true;
                    else
                        UseGregorianButton.Checked = true;
                }
                else
                    CalendarSelectionDiv.Visible = false;
            } // end first load settings
        } // end onload

        /// <summary>
        /// Populate the list of timezones using the UTC Timezone XML file
        /// </summary>
        public void LoadTimeZoneList()
        {
            // Clearing first keeps a repeated call from duplicating items. The "Auto-detect" text
            // is a placeholder that is replaced once the loop has run.
            TimeZoneList.Items.Clear();
            TimeZoneList.Items.Add(new System.Web.UI.WebControls.ListItem("Auto-detect", ""));

            string timeZonesXMLPath = Server.MapPath("~/Assets/TimeZones/TimeZones");
            XmlDocument doc = new XmlDocument();

            // Load language specific timezone strings if available
            string currentTwoLetterIsoLanguageCode = StringTable.GetString("_TWO_LETTER_ISO_LANGUAGE_STRING");
            // For example, the language code "fr" gives ".../TimeZones/TimeZones_fr.xml", falling
            // back to TimeZones.xml when that file does not exist.
            string locFile = timeZonesXMLPath + "_" + currentTwoLetterIsoLanguageCode + ".xml";

            if (File.Exists(locFile))
                doc.Load(locFile);
            else
                doc.Load(timeZonesXMLPath + ".xml");

            // Goes through Database.CurrentConnection, so Database must already be set when this
            // runs.
            LFLocale locale = this.Database.CurrentConnection.Locale;

            // Now create the selection list
            XmlNodeList nodes = doc.SelectNodes("/TimeZones/TimeZone");
            // Null when the session holds no detected zone. GetAttribute returns "" rather than
            // null, so no label matches, autoTZDisplay stays null, and string.Format inserts an
            // empty string for it.
            string autoTZ = (string)Session["DetectedTZ"];
            string autoTZDisplay = null;

            foreach (XmlNode node in nodes)
            {
                System.Xml.XPath.XPathNavigator nav = node.CreateNavigator();

                // The offset is in minutes, as getHourString shows. A missing attribute yields "",
                // and int.Parse throws on it.
                int timeZoneOffset = int.Parse(nav.GetAttribute("Offset", ""));
                string timeZoneOlson = nav.GetAttribute("OlsonTZ", "");
                string timeZoneLabel = nav.GetAttribute("Label", "");

                // add unicode characters to enforce RTL if neccessary
                if (StringTable.GetString("_DIRECTION") == "rtl")
                    timeZoneLabel = '\u200E' + timeZoneLabel + '\u200E';

                // The match is taken on the label before it is formatted, so the auto-detect text
                // shows the zone's label without its offset.
                if (timeZoneOlson == autoTZ)
                    autoTZDisplay = timeZoneLabel;

                string display = string.Format(StringTable.GetString("UTC_OFFSET_DISPLAY_FORMATTER"), getHourString(timeZoneOffset), timeZoneLabel);
                // add unicode characters to enfource RTL if necessary
                if (StringTable.GetString("_DIRECTION") == "rtl")
                    display = '\u200E' + display + '\u200E';

                TimeZoneList.Items.Add(new System.Web.UI.WebControls.ListItem(display, timeZoneOlson));

            } // end for each timeZone

            // Insert auto-detect after language file loaded
            TimeZoneList.Items[0].Text = string.Format(StringTable.GetString("AUTO_DETECT_FORMATTER"), autoTZDisplay);
        }

        /// <summary>
        /// Turns an offset in minutes into "+HH:MM" or "-HH:MM", and returns "" for zero so UTC
        /// shows no offset. For example, 330 gives 5 hours and 30 minutes, "+05:30", and -210 gives
        /// "-03:30".
        /// </summary>
        private string getHourString(int hour)
        {
            if (hour == 0)
                return "";

            int hourAbs = Math.Abs(hour);
            string hours = "";

            hours += (hour > 0) ? "+" : "-";
            int hourDispHour = hourAbs / 60;
            if (hourDispHour < 10)
                hours += "0";
            hours += hourDispHour.ToString()+":";
            int hourDispMin = hourAbs % 60;
            if (hourDispMin < 10)
                hours += "0";
            hours += hourDispMin.ToString();

            return hours;
        }
 
        public UserSettings UserSettings
        {
            get
            {
                return m_userSettings;
            }
            set
            {
                m_userSettings = value;
            }
        }

        /// <summary>
        /// Must be set before the first load, because LoadTimeZoneList reads its connection.
        /// </summary>
        public LFDatabase Database
        {
            get
            {
                return m_db;
            }
            set
            {
                m_db = value;
            }
        }        
    }
}
