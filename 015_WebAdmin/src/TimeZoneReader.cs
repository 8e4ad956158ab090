/*
 * Turns a language-specific XML list of time zones into display data. It produces a map from
 * "(UTC±hh:mm) label" to Olson name, and looks up one zone's Olson name and label by name or by
 * UTC offset. The parsed document, the built map and the language they were loaded for are static,
 * so all instances and sessions share one copy guarded by s_lock. The constructor loads the file
 * if none is loaded. Each lookup then compares the cached language with the caller's profile
 * language and, when they differ, resets and reloads before answering.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.DirectoryServices;
using Resources = WebAdminResources.Properties.Resources;
using RepAccessInterface;
using WebAdmin.QuickRetrieval;
using WebAdminShared.DataObjects;

using Obnevio.RepositoryAccess;

namespace WebAdmin
{
    public class TimeZoneReader : QuickRetrieval.QuickRetrievalType
    {
        private const string SessionKey = "TimeZoneReader_{EBC7F9FE-51C5-4489-87FD-4A20C0FF5C30}"; 
        /// <summary>
        /// Cached result of GetTimeZones, shared by all instances; it is filled once per loaded
        /// document and emptied by Reset.
        /// </summary>
        static Dictionary<string, string> m_dict = new Dictionary<string, string>();
        /// <summary>
        /// Parsed time zone file shared by all instances; null or an empty InnerXml means it must
        /// be loaded again.
        /// </summary>
        static XmlDocument m_xmlDoc = null;
        /// <summary>
        /// Lowercased profile language the document was last loaded for; it is compared
        /// case-insensitively with each caller's language to detect a switch.
        /// </summary>
        static string lang = "";
        static readonly object s_lock = new object();
        /// <summary>
        /// Only the constructor taking an HttpContext is usable from outside, because the profile
        /// lookups read Context.Session.
        /// </summary>
        private TimeZoneReader() { }

        public TimeZoneReader( HttpContext c)
        {
            Context = c;
            // Context must be set first, since loading reads the session's profile language.
            Initialize();
        }
        
        /// <summary>
        /// Open the xml doc and load it into the xml doc object.
        /// </summary>
        private void LoadXMLFile()
        {
            m_xmlDoc = new XmlDocument();
            // With no resolver, external entities or DTDs referenced by the file are not fetched.
            m_xmlDoc.XmlResolver = null;
            String TimeZoneFile = "";
            // lang is set before the load is attempted, so it records the requested language even
            // if the file then fails to load.
            lang = new QuickRetrieval.SessionCache(Context.Session).GetProfileHelper().Language;
            lang = lang.ToLower();
            // Only the prefix is tested, so "fr-ca" and "fr" both pick the French file; no two
            // tested prefixes overlap, so the order of the checks does not change the result.
            if (lang.StartsWith("ar"))
            {
                TimeZoneFile = HttpContext.Current.Server.MapPath("~/TimeZones/TimeZones_ar.xml");
            }
            else if (lang.StartsWith("es"))
            {
                TimeZoneFile = HttpContext.Current.Server.MapPath("~/TimeZones/TimeZones_es.xml");
            }
            else if (lang.StartsWith("fr"))
            {
                TimeZoneFile = HttpContext.Current.Server.MapPath("~/TimeZones/TimeZones_fr.xml");
            }
            else if (lang.StartsWith("it"))
            {
                TimeZoneFile = HttpContext.Current.Server.MapPath("~/TimeZones/TimeZones_it.xml");
            }
            else if (lang.StartsWith("ko"))
            {
                TimeZoneFile = HttpContext.Current.Server.MapPath("~/TimeZones/TimeZones_ko.xml");
            }
            else if (lang.StartsWith("pt"))
            {
                // Every pt value, not only pt-BR, uses the pt-BR file.
                TimeZoneFile = HttpContext.Current.Server.MapPath("~/TimeZones/TimeZones_pt-BR.xml");
            }
            else if (lang.StartsWith("tr"))
            {
                TimeZoneFile = HttpContext.Current.Server.MapPath("~/TimeZones/TimeZones_tr.xml");
            }
            else if (lang.StartsWith("vi"))
            {
                TimeZoneFile = HttpContext.Current.Server.MapPath("~/TimeZones/TimeZones_vi.xml");
            }
            else if (lang.StartsWith("zh"))
            {
                // A zh value outside both lists falls back to the default file.
                TimeZoneFile = HttpContext.Current.Server.MapPath("~/TimeZones/TimeZones.xml");
                if (lang.Equals("zh-hans", StringComparison.InvariantCultureIgnoreCase) ||
                    lang.Equals("zh-chs", StringComparison.InvariantCultureIgnoreCase) ||
                    lang.Equals("zh-cn", StringComparison.InvariantCultureIgnoreCase) ||
                    lang.Equals("zh-sg", StringComparison.InvariantCultureIgnoreCase))
                {
                    TimeZoneFile = HttpContext.Current.Server.MapPath("~/TimeZones/TimeZones_zh-Hans.xml");
                }
                if (lang.Equals("zh-hant", StringComparison.InvariantCultureIgnoreCase) ||
                    lang.Equals("zh-cht", StringComparison.InvariantCultureIgnoreCase) ||
                    lang.Equals("zh-hk", StringComparison.InvariantCultureIgnoreCase) ||
                    lang.Equals("zh-tw", StringComparison.InvariantCultureIgnoreCase) ||
                    lang.Equals("zh-mo", StringComparison.InvariantCultureIgnoreCase))
                {
                    TimeZoneFile = HttpContext.Current.Server.MapPath("~/TimeZones/TimeZones_zh-Hant.xml");
                }
            }
            else
            {
                // Any language not matched above uses the default file.
                TimeZoneFile = HttpContext.Current.Server.MapPath("~/TimeZones/TimeZones.xml");
            }
            try
            {
                // A missing file is ignored and leaves the new document empty; the empty InnerXml
                // then makes Initialize and the lookups try to load again on their next call.
                m_xmlDoc.Load(TimeZoneFile);
            }
            catch (Exception)
            {
            }
        }

        private void Initialize()
        {
            // The static lock serializes access to the static document across sessions; a session
            // lock is taken only inside it, as in GetTimeZones, so the two cannot deadlock.
            lock (s_lock)
            {
                // Loads only when nothing usable is cached, so creating many readers costs one
                // file read until Reset or a language switch.
                if (m_xmlDoc == null || m_xmlDoc.InnerXml == "")
                {
                    LoadXMLFile();
                }
            }
        }

        /// <summary>
        /// Gets a Dictionary of String to String containing the display name and the olson names
        /// </summary>
        /// <returns> A Dictionary of String to String containing the display name and the olson names </returns>
        public Dictionary<string, string> GetTimeZones()
        {
            lock (s_lock)
            {
            // A caller whose profile language differs from the cached one rebuilds the shared
            // document and map, so sessions in different languages trigger a reload each time they
            // alternate.
            if (!lang.Equals(new QuickRetrieval.SessionCache(Context.Session).GetProfileHelper().Language, StringComparison.InvariantCultureIgnoreCase))
            {
                Reset();
                LoadXMLFile(); 
            }
            // The map is built once per loaded document; later calls in the same language only
            // copy it.
            if (m_dict.Count == 0)
            {
                if (m_xmlDoc == null || m_xmlDoc.InnerXml == "")
                {
                    LoadXMLFile();
                }

                // If the file could not be loaded, SelectSingleNode returns null and the loop
                // below throws NullReferenceException to the caller.
                XmlNode node = m_xmlDoc.SelectSingleNode("TimeZones");
                foreach (XmlNode item in node.ChildNodes)
                {
                    // Offset is in minutes; each child is read for its Offset, Label and OlsonTZ
                    // attributes.
                    int offsetInMins = int.Parse(item.Attributes["Offset"].Value);

                    // Integer division truncates toward zero and the remainder keeps the sign,
                    // hence Math.Abs: 330 gives 5 and 30, and -210 gives -3 and 30.
                    int hours = (offsetInMins / 60);
                    int minutes = Math.Abs(offsetInMins % 60);

                    string offsetHoursAndMinutes = "";
                    // An offset of 0 leaves the text empty, so the key reads "(UTC) label".
                    if (hours != 0 || minutes != 0)
                    {
                        // Hours get a sign and two digits: 5 gives "+05", 10 gives "+10", -3 gives
                        // "-03" and -10 gives "-10".
                        string sTmpHour = (hours > 0 && hours < 10) ? "+0" + hours :
                            (hours >= 10) ? "+" + hours : (hours < 0 && hours > -10) ? "-0" + (-hours) : "-" + (-hours);
                        string sTmpMinutes = (minutes < 10) ? "0" + minutes : minutes.ToString();

                        // Worked: Offset 330 becomes "+05:30" and Offset -210 becomes "-03:30".
                        offsetHoursAndMinutes = sTmpHour + ":" + sTmpMinutes;
                    }

                    // Keys are display text and values are Olson names; two entries with the same
                    // offset text and label make Add throw ArgumentException.
                    m_dict.Add("(UTC" + offsetHoursAndMinutes + ") " + item.Attributes["Label"].Value, item.Attributes["OlsonTZ"].Value);
                }
            }

            // Returns a copy, so callers can change their dictionary without touching the shared
            // cache.
            return new Dictionary<string, string>(m_dict);
            }
        }

        /// <summary>
        /// Gets the olson name and the label of the timezone with the given name,
        /// or else of a timezone with the given offset
        /// </summary>
        /// <param name="name">The name of the timezone</param>
        /// <param name="offset">The offset in minutes to retrieve the timezone by</param>
        /// <returns>The olson name and the label of the timezone</returns>
        public string[] GetTimeZoneByName(string name, int offset)
        {
            List<string> tz = new List<string>();
            XmlNode node;
            lock (s_lock)
            {
                // Same language check as GetTimeZones; a reload here also empties the map, which
                // GetTimeZones rebuilds on its next call.
                if (!lang.Equals(new QuickRetrieval.SessionCache(Context.Session).GetProfileHelper().Language, StringComparison.InvariantCultureIgnoreCase))
                {
                    Reset();
                    LoadXMLFile();
                }
                if (m_xmlDoc == null || m_xmlDoc.InnerXml == "")
                {
                    LoadXMLFile();
                }

                node = m_xmlDoc.SelectSingleNode("TimeZones");
            }

            // Certain timeZones are not observed by DST, which is represented by the absence of the DST attribute.
            if (!string.IsNullOrEmpty( name ))
            {
                foreach (XmlNode item in node.ChildNodes)
                {
                    // Matched case-insensitively against the Name attribute, and the first match
                    // wins; the result is {OlsonTZ, Label}.
                    if (name.Equals(item.Attributes["Name"].Value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        tz.Add(item.Attributes["OlsonTZ"].Value);
                        tz.Add(item.Attributes["Label"].Value);
                        break;
                    }
                }
            }
            
            // Reached when no name was given or no entry has that name; the zone is then chosen by
            // offset.
            if (tz.ToArray().Length == 0)
            {
                //default will always take us to strand time
                string defaultOlson = "";
                string defaultLabel = "";
                string DaylightOlson = "";
                string DaylightLabel = "";

                // Among entries whose Offset equals offset, remembers the first one carrying a DST
                // attribute and the first one without it.
                foreach (XmlNode item in node.ChildNodes)
                {
                    int iOffset = 0;
                    iOffset = Convert.ToInt32(item.Attributes["Offset"].Value);
                    if (iOffset == offset)
                    {
                        if (item.Attributes["DST"] != null)
                        {
                            if (DaylightOlson == "")
                            {
                                DaylightOlson = item.Attributes["OlsonTZ"].Value;
                                DaylightLabel = item.Attributes["Label"].Value;
                            }
                        }
                        else if (defaultOlson == "")
                        {
                            defaultOlson = item.Attributes["OlsonTZ"].Value;
                            defaultLabel = item.Attributes["Label"].Value;
                        }
                    }
                }

                //did not find particular zone, we will investigate with daylight savings time
                bool inDaylightSavings = false;
                //determine if the server is in daylight saving time
                if (TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now))
                {
                    inDaylightSavings = true;
                }
                // The DST entry wins when the server is in daylight time and one exists, or when
                // no non-DST entry exists. For offset -300 with A marked DST and B not, the result
                // is A during daylight time and B otherwise. With no entry at that offset, {"",
                // ""} is returned.
                if ((inDaylightSavings && DaylightOlson != "") || defaultOlson == "")
                {
                    tz.Add(DaylightOlson);
                    tz.Add(DaylightLabel);
                }
                else
                {
                    tz.Add(defaultOlson);
                    tz.Add(defaultLabel);
                }



            }

            // Always two elements, {OlsonTZ, Label}, which may be empty strings.
            return tz.ToArray();
        }

        public string GetCurrentDateTimeById(LocalizationDateTimeSetting setting)
        {
            // clientTime is the server's current local time converted to UTC.
            DateTime clientTime = TimeZoneInfo.ConvertTimeToUtc(DateTime.Now,
                                                          TimeZoneInfo.Local);
            
            // The locale is built from the setting alone, without a repository session, and
            // setting.Pattern then drives the formatting.
            OfflineLocale locale = RepositoryConnection.GetOfflineLocale( setting );

            string displayTime = locale.FormatCustom( clientTime, setting.Pattern );
            return displayTime;
        }

        public void Reset()
        {
            // Monitor locks are re-entrant, so GetTimeZones and GetTimeZoneByName can call Reset
            // while already holding s_lock; the next load reads the file for the caller's
            // language.
            lock (s_lock)
            {
                m_xmlDoc = null;
                if (m_dict != null)
                {
                    m_dict.Clear();
                }
            }
        }
    }

}
