/*
 * Code-behind for a page whose helper methods each return a JavaScript or JSON text fragment
 * describing the current repository, the user's rights, settings and menus. Page_Load runs first.
 * It reads the query string and checks the session connection, stopping early when that fails on a
 * non-callback request. It then fills the public fields for the browser warning, the Hijri
 * calendar and the user settings. The other methods read CurrentDatabase, WASession and the
 * connection manager, so they only give useful output once a connection exists. Most build their
 * text by hand with StringBuilder and string.Format, escaping backslashes and double quotes in
 * quoted names, while a few use JavaScriptSerializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using System.Text;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using System.Xml.XPath;
using Obnevio.WebAccess.Common.Security;
using System.Web.Script.Serialization;
using System.Xml;
using Obnevio.WebAccess.Common.Search;

namespace Obnevio.WebAccess
{
    public class ImportDialog : ConnectedPage
    {

        /// <summary>
        /// Numeric type codes sent to the client as the digit in the "f&lt;code&gt;:" prefix of
        /// search menu items (see DefineSearchMenuJavascript), so a numeric field named Amount
        /// becomes "f3:Amount".
        /// </summary>
        protected int STRING_FIELD = 1;
        protected int LIST_FIELD = 2;
        protected int NUMERIC_FIELD = 3;
        protected int DATE_FIELD = 4;
        protected int DATETIME_FIELD = 5;
        protected int TIME_FIELD = 6;
        protected int DATA_FIELD = 7;
        protected int LONG_FIELD = 8;
        protected int SHORT_FIELD = 9;

        /// <summary>
        /// Holds either an inline style attribute that hides an element or an empty string, set in
        /// Page_Load from IsBrowserRecommended.
        /// </summary>
        protected string BROWSER_WARNING_DISPLAY;
        /// <summary>
        /// These are lowercase "true"/"false" strings rather than bools. The value is "false"
        /// unless the culture is Arabic and the user's calendar setting is Hijri. CurrentHijriDate
        /// is only set in that Arabic branch and stays null otherwise.
        /// </summary>
        protected string UseHijriDate;
        protected string CurrentHijriDate;
        /// <summary>
        /// JSON of the logged-in user's settings. It stays null on callbacks or when the repository
        /// is not logged in.
        /// </summary>
        protected string SettingsString;
        protected int InitLPWidth;
        protected int InitPreviewHeight;
        protected System.Web.UI.HtmlControls.HtmlHead TheHeader;
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            ProcessQueryString();

            // Evaluated before the connection check, so a mobile browser is redirected to the
            // light client even when the session is not connected.
            BROWSER_WARNING_DISPLAY = IsBrowserRecommended() ? "style=\"display:none\"" : "";

            // First of all, check if connection manager has been obtained
            // Or if the user is logged in (as someone did).
            // if not, redirect to session timeout page
            if (!this.Page.IsCallback
                && !ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx", ProfileName))
            {
                // Only non-callback requests stop here. A callback skips the check entirely and
                // continues with the repository lookup.
                return;
            }

            LFDatabase repository = ConnectionManager.GetConnectionManager(Session).GetRepositoryByName(RepositoryName);
            UseHijriDate = "false";
            // The three-letter code "ARA" selects Arabic cultures. Only then is the user's
            // calendar preference read and the current time formatted through DateTimeUtil.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.ThreeLetterISOLanguageName.ToUpper() == "ARA")
            {
                Obnevio.WebAccess.Common.Util.WebAccessSession webAccessSession = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase LoggedInRepository = webAccessSession.ConnectionManager.GetLoggedInRepository();
                Obnevio.WebAccess.Common.UserSettings.UserSettings UserSettings = webAccessSession.ConnectionManager.GetUserSettings(LoggedInRepository);
                UseHijriDate = UserSettings["[SETTINGS]Calendar"] == "Hijri" ? "true" : "false";
                CurrentHijriDate = Common.Util.DateTimeUtil.GetString(DateTime.Now, "yyyy/MM/dd HH:mm:ss");
            }

            // Settings are serialized only for full page loads of a logged-in repository.
            if (!this.Page.IsCallback && ConnectionManager.IsLoggedIn(repository))
            {
                Obnevio.WebAccess.Common.Util.WebAccessSession webAccessSession = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase LoggedInRepository = webAccessSession.ConnectionManager.GetLoggedInRepository();
                Obnevio.WebAccess.Common.UserSettings.UserSettings UserSettings = webAccessSession.ConnectionManager.GetUserSettings(LoggedInRepository);
                SettingsString = UserSettings.GetJsonRepresentation();
            }
        }

        /// <summary>
        /// Returns true for IE 6 through 9, for any browser whose name contains "safari" from
        /// version 4, and for Firefox, whose version condition holds for every value. Everything
        /// else, including unknown browsers, gets false, which leaves BROWSER_WARNING_DISPLAY
        /// empty.
        /// </summary>
        protected bool IsBrowserRecommended()
        {
            // browser setting
            // Commonly used browsers:
            // http://www.w3schools.com/browsers/browsers_explorer.asp 
            // IE       10, 9, 8, 7, 6, 5
            // FireFox  10
            // Safari   5
            // Chrome   17
            int majorVer = Request.Browser.MajorVersion; //IE -  8.0.0.0
            bool betaVer = Request.Browser.Beta;
            String browser = Request.Browser.Browser; // IE

            if (WebServerUtil.IsMobileBrowser(Request, Page))
            {
                // mobile browsers are redirected to the light client
                Response.Redirect("Light/Main.aspx");
                return false;
            }

            if (string.Equals(browser, "IE"))
            {
                if (majorVer > 5 && majorVer < 10)
                {
                    return true;
                }
            }
            else if (string.Equals(browser, "Firefox"))
            {
                if (majorVer >= 2 || majorVer <= 3)
                {
                    return true;
                }
            }
            else if (browser.ToLower().Contains("safari") && majorVer >= 4)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The result already includes its surrounding double quotes and is built from the current
        /// repository's name.
        /// </summary>
        protected string GetOpenSearchName()
        {
            String name = "\"Obnevio: " + CurrentDatabase.Name + "\"";
            return name;
        }

        /// <summary>
        /// Both the current request URL and the repository name are URL-encoded into the
        /// OpenSearch.aspx query string. The whole result is wrapped in double quotes, like
        /// GetOpenSearchName.
        /// </summary>
        protected string GetOpenSearchPath()
        {
            String path = String.Format("\"OpenSearch.aspx?path={0}&db={1}\"", HttpUtility.UrlEncode(Context.Request.Url.ToString()), HttpUtility.UrlEncode(CurrentDatabase.Name));
            return path;
        }

        /// <summary>
        /// Any exception while reading the license falls through to the UNREGISTERED VERSION text.
        /// </summary>
        protected string GetRegisteredCompany()
        {
            try
            {
                string regCompany = License.GetLicense().RegisteredOrganization;

                return regCompany;
            }
            catch (Exception)
            {
            }
            return "UNREGISTERED VERSION";
        }

        /// <summary>
        /// Fits the registered organization into two space-delimited lines of under 33 characters
        /// each, counting each word as its length plus one, and marks any cut with "...". A null
        /// name or any other exception yields UNREGISTERED VERSION.
        /// </summary>
        protected string GetTruncatedRegisteredCompany()
        {
            try
            {
                int MAX_LOGINBOX_LENGTH_WITH_ELLIPSE = 33;

                string regCompany = License.GetLicense().RegisteredOrganization;

                int nLastTextTest = 0;
                int nLastText = 0;

                char[] delimiter = " ".ToCharArray();
                string[] split = regCompany.Split(delimiter);

                int j;
                for (j = 0; j < split.Length; j++)
                {
                    // The comparison is strictly less-than: a word fits only if the running total
                    // after it and its trailing space stays below 33.
                    if (nLastTextTest + split[j].Length + 1 < MAX_LOGINBOX_LENGTH_WITH_ELLIPSE)
                    {
                        nLastTextTest += split[j].Length;
                        nLastTextTest++;
                    }
                    else
                    {
                        // The very first word alone is too long, so it is hard-cut to 30
                        // characters plus "..." to make 33.
                        if (nLastTextTest == 0 && nLastText == 0)
                        {
                            return regCompany.Substring(0, MAX_LOGINBOX_LENGTH_WITH_ELLIPSE - 3) + "...";
                        }
                        else
                        {
                            if (nLastText == 0)
                            {
                                // The first line is full: its length is kept, and j steps back so
                                // the same word is retried at the start of the second line.
                                nLastText = nLastTextTest;
                                j--;
                                nLastTextTest = 0;
                            }
                            else
                            {
                                // We are forcing J to exit so we save some time
                                nLastTextTest = MAX_LOGINBOX_LENGTH_WITH_ELLIPSE;
                                // The second line is full. Setting its count to 33 makes the final
                                // substring end 30 characters into the second line.
                                break;
                            }
                        }
                    }
                }

                // Example: seven 10-letter words (76 characters) give a first line of 22, and the
                // second line ends the loop at 33, so the result is the first 52 characters plus
                // "...". A name that fits entirely counts one extra trailing space and is returned
                // unchanged.
                if (regCompany.Length > nLastText + nLastTextTest)
                {
                    return regCompany.Substring(0, nLastText + nLastTextTest - 3) + "...";
                }

                return regCompany;
            }
            catch (Exception)
            {
            }
            return "UNREGISTERED VERSION";
        }

        /// <summary>
        /// Returns "1" only when the user's DocViewAnnListMode setting is exactly "1"; any other
        /// value gives "0".
        /// </summary>
        public string GetDocViewAnnMode()
        {
            Obnevio.WebAccess.Common.UserSettings.UserSettings usrSetting = WASession.ConnectionManager.GetUserSettings(CurrentDatabase);
            if (usrSetting["[WEBACCESS]DocViewAnnListMode"] == "1")
                return "1";
            else
                return "0";
        }

        
        /// <summary>
        /// Builds a JavaScript object literal keyed by repository name, with unquoted property
        /// names, so it is not strict JSON. It holds one entry of feature rights, privileges and
        /// options per repository the connection manager reports as logged in, and returns {} when
        /// there are none.
        /// </summary>
        protected string DefineLoginInfo()
        {
            StringBuilder sb = new StringBuilder();

            ICollection<LFDatabase> databases = WASession.ConnectionManager.GetRepositories();

            sb.Append("{");

            bool first = true;
            foreach (LFDatabase database in databases)
            {
                if (ConnectionManager.IsLoggedIn(database))
                {
                    LFDatabase db = (LFDatabase)database;
                    LFConnection conn = db.CurrentConnection;

                    if (!first)
                        sb.Append(",");
                    else
                        first = false;

                    // The database name may have quotation marks and backslashes in it so let's escape those
                    sb.Append("\"" + database.Name.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\":{");
                    sb.Append("Scan: " + (conn.get_HasFeatureRight(Feature_Right.FEAT_RIGHT_SCAN_DOCUMENT) ? "true" : "false"));
                    sb.Append(", Import: " + (conn.get_HasFeatureRight(Feature_Right.FEAT_RIGHT_IMPORT_DOCUMENT) ? "true" : "false"));
                    sb.Append(", Search: " + (conn.get_HasFeatureRight(Feature_Right.FEAT_RIGHT_SEARCH_REPOSITORY) ? "true" : "false"));
                    sb.Append(", Print: " + (conn.get_HasFeatureRight(Feature_Right.FEAT_RIGHT_PRINT_DOCUMENT) ? "true" : "false"));
                    sb.Append(", Export: " + (conn.get_HasFeatureRight(Feature_Right.FEAT_RIGHT_EXPORT_DOCUMENT) ? "true" : "false"));
                    sb.Append(", EditText: " + (conn.get_HasFeatureRight(Feature_Right.FEAT_RIGHT_EDIT_TEXT_DOCUMENT) ? "true" : "false"));
                    sb.Append(", Move: " + (conn.get_HasFeatureRight(Feature_Right.FEAT_RIGHT_MOVE) ? "true" : "false"));
                    sb.Append(", Process: " + (conn.get_HasFeatureRight(Feature_Right.FEAT_RIGHT_BROWSE_PROCESSES) ? "true" : "false"));
                    sb.Append(", MoreInfo: " + (conn.get_HasFeatureRight(Feature_Right.FEAT_RIGHT_DISPLAY_OTHER_TABS) ? "true" : "false"));
                    sb.Append(", Delete: " + (conn.get_HasFeatureRight(Feature_Right.FEAT_RIGHT_DELETE) ? "true" : "false"));
                    sb.Append(", Migrate: " + (conn.get_HasFeatureRight(Feature_Right.FEAT_RIGHT_MIGRATE) ? "true" : "false"));
                    
                    sb.Append(", ACL: " + (conn.get_HasPrivilege(Privilege.FS_PRIV_WORK_WITH_RIGHTS) ? "true" : "false"));
                    sb.Append(", Purge: " + (conn.get_HasPrivilege(Privilege.FS_PRIV_PURGE) ? "true" : "false"));
                    sb.Append(", FilterExp: " + (conn.get_HasPrivilege(Privilege.FS_PRIV_WORK_WITH_RIGHT_FILTER_EXPRESSION) ? "true" : "false"));
                    // Mapi and HasRM ask the repository's server whether the named feature is
                    // available, rather than checking the user's connection rights.
                    sb.Append(", Mapi: " + (((ILFServer)database.Server).HasFeature("Mapi") ? "true" : "false"));
                    sb.Append(", ManageRM: " + (conn.get_HasPrivilege(Privilege.FS_PRIV_MANAGE_RETENTION) ? "true" : "false"));
                    sb.Append(", HasRM: " + (((ILFServer)conn.Database.Server).HasFeature("Records Management") ? "true" : "false"));
                    sb.Append(", User: \"" + conn.UserName.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
                    sb.Append(", ReadonlyAccess: " + ((conn.LicenseType == License_Type.LIC_TYPE_ACTION_USER) ? "true" : "false"));
                    sb.Append(", ManageTags: " + (conn.get_HasPrivilege(Privilege.FS_PRIV_MANAGE_TAG) ? "true" : "false"));
                    // If reading the NARA option throws, the flag falls back to false instead of
                    // aborting the whole object.
                    try
                    {
                        sb.Append(", NARA: " + 
                            (conn.Database.DatabaseOptions.TransferOrAccessionToNARA ? "true" : "false"));
                    }
                    catch (Exception)
                    {
                        sb.Append(", NARA: false");
                    }
                    sb.Append(", UseSSL: " + (conn.Secure ? "true" : "false"));
                    MailSettings mailSettings = Configuration.GetConfiguration().MailSettings;
                    // Email is true when the configured mail settings are marked verified ("yes"
                    // in any case) or when the host and reply address pass EmailHelper's check.
                    sb.Append(", Email: " +
                        (mailSettings.Verified.Equals("yes", StringComparison.InvariantCultureIgnoreCase)
                        || EmailHelper.IsValidMailSetings(mailSettings.Host, mailSettings.ReplyEmail) ?
                        "true" : "false"));

                    // WebDavServer is added only for the repository that is its server's default
                    // database, compared case-insensitively; other entries lack the property.
                    if (string.Equals(database.Name, ((ILFServer)database.Server).DefaultDatabase,
                        StringComparison.InvariantCultureIgnoreCase))
                    {
                        String webdavServerName = ((ILFServer)database.Server).Name;
                        sb.Append(", WebDavServer: \"" + webdavServerName + "\"");
                    }

                    LFDatabaseOptions dbOptions = database.DatabaseOptions;

                    sb.Append(", HasRecyclebin: " + ((dbOptions.UseRecycleBin) ? "true" : "false"));
                    // Only the count of effective group watermarks is sent, not their contents.
                    sb.Append(", GroupWatermarkCount: " + conn.GetEffectiveWatermarks().Count);

                    Dictionary<string, string> tagWatermarks = new Dictionary<string, string>();
                    ILFCollection allTags = database.GetAllTags();
                    // The tag collection is 1-based, so the loop runs from 1 through Count. Tags
                    // with empty watermark text are left out, and entries are keyed by the tag ID
                    // as a string.
                    for (int i = 1; i <= allTags.Count; i++)
                    {
                        LFTag tag = ((LFTag)(allTags[i]));
                        if (!string.IsNullOrEmpty(tag.WatermarkText))
                        {
                            tagWatermarks[tag.ID.ToString()] = tag.WatermarkText;
                        }
                    }
                    sb.Append(", TagWatermarkCount : " + tagWatermarks.Count);
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    // JavaScriptSerializer writes the map as a JSON object such as {"12":"text"},
                    // unlike the hand-built properties around it.
                    sb.Append(", TagWatermarks : " + serializer.Serialize(tagWatermarks));

                    sb.Append("}");
                }
            }

            sb.Append("}");

            return sb.ToString();
        }

        /// <summary>
        /// Reads Config/CustomActions.xml and emits one registerAction call per ActionDefinition
        /// that has an ID attribute; definitions without an ID are skipped. Title defaults to the
        /// ID and Toolbars defaults to 1. A missing Action, Enabled or IconClass becomes null.
        /// </summary>
        protected string DefineCustomActionsJavascript()
        {
            StringBuilder jstext = new StringBuilder();

            string caXmlFile = this.Page.MapPath("Config/CustomActions.xml");
            XmlDocument caDoc = new XmlDocument();
            // A null XmlResolver stops the loader from fetching external DTDs or entities
            // referenced by the file.
            caDoc.XmlResolver = null;
            caDoc.Load(caXmlFile);
            XmlNodeList actionDefList = caDoc.SelectNodes("/CustomActions/ActionDefinition");

            for (int i = 0; i < actionDefList.Count; i++)
            {
                string actionId = null;
                string actionTitle = null;
                string actionAction = null;
                string actionEnabled = null;
                string actionIconClass = null;
                int actionToolbars = 1 /* 1 is default: main menu bar */;

                XmlNode actionDefinition = actionDefList[i];

                XmlAttribute idAttr = actionDefinition.Attributes["ID"];
                if (idAttr != null)
                {
                    actionId = idAttr.InnerText;
                    actionTitle = actionId;
                }

                XmlNode actionSubNode = actionDefinition.SelectSingleNode("Action");
                if (actionSubNode != null)
                {
                    // The Action body is taken from the node's first child and wrapped as a
                    // JavaScript function of context, so the XML holds raw script statements.
                    actionAction = actionSubNode.FirstChild.Value;
                    actionAction = "function(context) { " + actionAction + " }";
                }

                actionSubNode = actionDefinition.SelectSingleNode("Title");
                if (actionSubNode != null)
                {
                    actionTitle = actionSubNode.InnerText;
                }

                actionSubNode = actionDefinition.SelectSingleNode("Enabled");
                if (actionSubNode != null)
                {
                    actionEnabled = actionSubNode.InnerText;
                }

                // Enabled is wrapped the same way, as a function of processedInfo and context.
                if (actionEnabled != null)
                {
                    actionEnabled = actionSubNode.FirstChild.Value;
                    actionEnabled = "function(processedInfo, context) { " + actionEnabled + " }";
                }

                actionSubNode = actionDefinition.SelectSingleNode("IconClass");
                if (actionSubNode != null)
                {
                    actionIconClass = actionSubNode.InnerText;
                }

                actionSubNode = actionDefinition.SelectSingleNode("Toolbars");
                if (actionSubNode != null)
                {
                    // A non-numeric Toolbars value makes int.Parse throw, and the exception leaves
                    // this method.
                    actionToolbars = int.Parse(actionSubNode.InnerText);
                }

                if (actionId != null)
                {
                    // Example output: registerAction("MyAction","My Action",function(context) {
                    // ... },null,null,null,1); The sixth argument is always null. The ID and icon
                    // class are inserted as written, while the title has backslashes and quotes
                    // escaped.
                    jstext.Append("waWindow.myAppController.Actions.registerAction(\"");
                    jstext.Append(actionId);
                    jstext.Append("\",\"");
                    jstext.Append(actionTitle.Replace("\\", "\\\\").Replace("\"", "\\\""));
                    jstext.Append("\",");
                    jstext.Append(actionAction == null ? "null" : actionAction);
                    jstext.Append(",");
                    jstext.Append(actionEnabled == null ? "null" : actionEnabled);
                    jstext.Append(",");
                    jstext.Append(actionIconClass == null ? "null" : "\"" + actionIconClass + "\"");
                    jstext.Append(",");
                    jstext.Append("null");
                    jstext.Append(",");
                    jstext.Append(actionToolbars.ToString());
                    jstext.Append(");");
                }
            }

            return jstext.ToString();
        }

        /// <summary>
        /// Builds a searchPanel.setMenu([...]) call from the user's SearchMenu settings XML,
        /// falling back to Config/SearchMenu.xml when the user has none.
        /// </summary>
        protected string DefineSearchMenuJavascript()
        {
            UserSettings userSettings = WASession.ConnectionManager.GetUserSettings(CurrentDatabase);

            XmlDocument searchMenuDoc = userSettings.GetXmlAttribute("WEBACCESS", "SearchMenu");
            if (searchMenuDoc == null)
            {
                string menuXmlFile = this.Page.MapPath("Config/SearchMenu.xml");
                searchMenuDoc = new XmlDocument();
                searchMenuDoc.XmlResolver = null;
                searchMenuDoc.Load(menuXmlFile);
            }

            StringBuilder jstext = new StringBuilder();
            jstext.Append("searchPanel.setMenu([");
            bool first = true;
            XmlNodeList itemList = searchMenuDoc.SelectNodes("/SearchMenuDefinition/SearchItem");
            for (int i = 0; i < itemList.Count; i++)
            {
                XmlNode item = itemList[i];
                // Item names are stored with XmlConvert name encoding, such as _x0020_ for a
                // space, and are decoded here.
                string itemName = System.Xml.XmlConvert.DecodeName(item.FirstChild.Value);
                bool isField = false;
                XmlAttribute isFieldAttr = item.Attributes["IsField"];
                if (isFieldAttr != null)
                {
                    isField = isFieldAttr.InnerText == "1";
                }
                try
                {
                    // Field items are looked up by name among the repository's template fields and
                    // prefixed with their type code, so a date field Due becomes "f4:Due".
                    if (isField)
                    {
                        LFTemplateField fiel = ((ILFDatabase)this.CurrentDatabase).GetTemplateFieldByName(itemName);
                        int fieldType = 1 /* string field */;
                        switch (fiel.Type)
                        {
                            case (LFSO91Lib.Field_Type.FIELD_TYPE_STRING):
                                fieldType = STRING_FIELD;
                                break;
                            case (LFSO91Lib.Field_Type.FIELD_TYPE_LIST):
                                fieldType = LIST_FIELD;
                                break;
                            case (LFSO91Lib.Field_Type.FIELD_TYPE_NUMERIC):
                                fieldType = NUMERIC_FIELD;
                                break;
                            case (LFSO91Lib.Field_Type.FIELD_TYPE_DATE):
                                fieldType = DATE_FIELD;
                                break;
                            case (LFSO91Lib.Field_Type.FIELD_TYPE_DATE_TIME):
                                fieldType = DATETIME_FIELD;
                                break;
                            case (LFSO91Lib.Field_Type.FIELD_TYPE_TIME):
                                fieldType = TIME_FIELD;
                                break;
                            case (LFSO91Lib.Field_Type.FIELD_TYPE_BLOB):
                                fieldType = DATA_FIELD;
                                break;
                            case (LFSO91Lib.Field_Type.FIELD_TYPE_LONG_INTEGER):
                                fieldType = LONG_FIELD;
                                break;
                            case (LFSO91Lib.Field_Type.FIELD_TYPE_SHORT_INTEGER):
                                fieldType = SHORT_FIELD;
                                break;
                            default:
                                fieldType = STRING_FIELD;
                                break;
                        }
                        itemName = "f" + fieldType.ToString() + ":" + itemName;
                    }
                    else
                    {
                        // Non-field items starting with "f" are treated as already prefixed. The
                        // name after the first three characters (as in "f4:") is looked up, and if
                        // that throws, or the name is too short for Substring, the item is
                        // dropped. Other items pass through unchanged.
                        if(itemName.StartsWith("f")) {
                            // check the field exists
                            LFTemplateField fiel = ((ILFDatabase)this.CurrentDatabase).GetTemplateFieldByName(itemName.Substring(3));
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure drops just this item from the menu.
                    itemName = null;
                }

                // Commas are written only between kept items, so dropped items leave no gaps in
                // the array.
                if (itemName != null)
                {
                    if (first)
                        first = false;
                    else
                        jstext.Append(",");

                    jstext.Append("\"" + itemName.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
                }
            }
            jstext.Append("]);");

            return jstext.ToString();
        }

        /// <summary>
        /// Returns a JavaScript object literal {name:'&lt;zone ID&gt;' , offset:&lt;minutes&gt;}
        /// for the connection locale's time zone. Any exception yields an empty name and an offset
        /// of -480.
        /// </summary>
        public string GetSettingsTZ()
        {
            // Outputs a string of format:
            // var settingsTimeZoneName	= "US/Pacific";
            // var settingsTimeZoneOffset	= -360;		/* arbitrarily set to negative 360 minutes = minus 6 hours */
            string str;

            try
            {
                LFConnection Conn = CurrentDatabase.CurrentConnection;

                // The offset is the locale time minus server time, rounded to whole minutes. A
                // difference of 5.5 hours gives 330.
                DateTime LocTime = ((ILFLocale)Conn.Locale).ToLocalTime(DateTime.Now);
                // The two times come from separate reads of DateTime.Now. The small gap between
                // those reads is absorbed by rounding to whole minutes.
                DateTime ServerTime = DateTime.Now;
                TimeSpan now = LocTime - ServerTime;
                int OffSetInMin = (int)Math.Round(now.TotalMinutes);

                str = string.Format("{{ {0}:'{1}' , {2}:{3} }}",
                            "name", ((ILFLocale)Conn.Locale).TimeZoneID,     // always escape ':
                            "offset", OffSetInMin);             // Be aware of the Thrown exception

            }
            catch (Exception err)
            {
                str = string.Format("{{ {0}:'{1}' , {2}:{3} }}",
                            "name", "",     // always escape ':
                            "offset", -480);             // Be aware of the Thrown exception

            }

            return str;
        }
        
        /// <summary>
        /// The security helper is given a one-element array, so index 0 holds the root folder's
        /// result, which is serialized to JSON.
        /// </summary>
        protected string RootFolderRightsJS()
        {
            // The root folder has entry id 1
            int[] entryIds = new int[] { 1 };
            EntrySecurityObject[] securityObjects = SecurityUtil.CalculateSecurity2(entryIds, CurrentDatabase.Name);

            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            string json = jsSerializer.Serialize(securityObjects[0]);

            return json;
        }

        /// <summary>
        /// Returns an object literal keyed by volume ID, for example {
        /// "7":{VolReadOnly:false,VolDisabled:false,VolAddFiles:true,VolName:'Vol1',VolEffectiveRights:'...'}
        /// }, covering at most 25 volumes.
        /// </summary>
        protected string DefineVolumeRightsJS()
        {
            ILFCollection VolumesList = CurrentDatabase.GetAllVolumes();

            List<string> volJson = new List<string>();
            List<int> volumeIds = new List<int>();

            int VolCount = 1;
            foreach (LFVolume vol in VolumesList)
            {
                volumeIds.Add(vol.ID);
                // VolCount starts at 1 and is incremented after each add, so the loop stops right
                // after the 25th volume.
                if (++VolCount > 25)
                    break;
            }

            // Results are read by position, so the i-th security object is paired with
            // volumeIds[i].
            VolumeSecurityObject[] volSecObjects = SecurityUtil.CalculateVolumeSecurity(volumeIds.ToArray(), CurrentDatabase.Name);
            for (int i = 0; i < volumeIds.Count; i++)
            {
                VolumeSecurityObject volsec = volSecObjects[i];

                List<string> lst = new List<string>();
                lst.Add(string.Format("{0}:{1}", "VolReadOnly", (volsec.VolReadOnly ? "true" : "false")));
                lst.Add(string.Format("{0}:{1}", "VolDisabled", (volsec.VolDisabled ? "true" : "false")));
                lst.Add(string.Format("{0}:{1}", "VolAddFiles", (volsec.VolAddFiles ? "true" : "false")));
                // Only the volume name goes through StringUtil.JsEscape before being placed in
                // single quotes.
                lst.Add(string.Format("{0}:'{1}'", "VolName", StringUtil.JsEscape(volsec.VolName)));
                lst.Add(string.Format("{0}:'{1}'", "VolEffectiveRights", volsec.VolEffectiveRights));
                volJson.Add(string.Format("\"{0}\":{{{1}}}", volumeIds[i].ToString(), string.Join(",", lst.ToArray())));
            }

            StringBuilder json = new StringBuilder();
            json.Append(string.Format("{{ {0} }}", string.Join(",", volJson.ToArray())));

            return json.ToString();
        }

        protected string LastLoginInfo()
        {
            // Both the logged in repository and the login box will call into this
            // method.  If the login box made the call, the current database
            // stored in session will be null so nothing will be returned.
            // Meanwhile the logged in repository will have current
            // database stored in session and retrieve the last login info for the
            // current database.

            LFDatabaseOptions dbOptions = CurrentDatabase.DatabaseOptions;
            LFConnection conn = CurrentDatabase.CurrentConnection;

            Dictionary<string, object> info = new Dictionary<string, object>();
            // When DisplayLastLogin is off, both times are null regardless of the connection; when
            // it is on, a failure reading them also yields nulls. Output looks like
            // {"DisplayLastLogin":true,"LastLogin":"...","LastLogout":null}.
            if (dbOptions.DisplayLastLogin)
            {
                info["DisplayLastLogin"] = true;
                try
                {
                    info["LastLogin"] = conn.LastLogin == null ? null : conn.LastLogin.ToString();
                    info["LastLogout"] = conn.LastLogout == null ? null : conn.LastLogout.ToString();
                }
                catch (Exception)
                {
                    info["LastLogin"] = null;
                    info["LastLogout"] = null;
                }
            }
            else
            {
                info["DisplayLastLogin"] = false;
                info["LastLogin"] = null;
                info["LastLogout"] = null;
            }

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Serialize(info);
        }

        /// <summary>
        /// Returns a JSON array with one object per recent-document setting, RecentDocument1
        /// through NUM_RECENT_ITEMS, whose path starts with the current repository name ignoring
        /// case. Paths for other repositories and empty settings are skipped.
        /// </summary>
        protected string RecentItemsInfo()
        {
            UserSettings usrSetting = WASession.ConnectionManager.GetUserSettings(CurrentDatabase);
            string repoName = CurrentDatabase.Name;
            List<Dictionary<string, object>> retInfo = new List<Dictionary<string, object>>();
            for (int i = 1; i <= EntryHelper.NUM_RECENT_ITEMS; i++)
            {
                string strPath = usrSetting["[RECENTITEMS]RecentDocument" + i];
                if (!string.IsNullOrEmpty(strPath) && strPath.StartsWith(repoName, StringComparison.CurrentCultureIgnoreCase))
                {
                    Dictionary<string, object> refItem = new Dictionary<string, object>();
                    refItem["path"] = strPath;

                    // remove the repository part of path
                    System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(
                        String.Format("^{0}(.*)$", System.Text.RegularExpressions.Regex.Escape(repoName)));

                    // The regex strips the escaped repository name from the start of the path and
                    // is case-sensitive. A path whose prefix matched only when ignoring case
                    // therefore keeps the default values below.
                    System.Text.RegularExpressions.MatchCollection collection = re.Matches(strPath);
                    // These defaults remain whenever the entry cannot be found or read: empty
                    // name, id 0, and both flags false.
                    refItem["name"] = "";
                    refItem["id"] = 0;
                    refItem["hasImage"] = false;
                    refItem["hasElect"] = false;

                    if (collection.Count > 0)
                    {
                        // obtain the relative path after the repository name
                        string entryPathName = collection[0].Groups[1].Value;
                        // get the LFEntry
                        LFSingleEntryListing entry = null;
                        // Requesting these four columns lets one listing call supply the name, ID,
                        // page count and electronic-document presence.
                        LFSingleListingParams listingParams = new LFSingleListingParamsClass();
                        listingParams.AddStandardColumn(Column_Type.COL_PAGE_COUNT);
                        listingParams.AddStandardColumn(Column_Type.COL_ELECTRONIC_DOCUMENT);
                        listingParams.AddStandardColumn(Column_Type.COL_ENTRY_ID);
                        listingParams.AddStandardColumn(Column_Type.COL_NAME);
                        try
                        {
                            // If the search failed for any reason, it is probably a temporary folder
                            // so remove it quietly
                            entry = this.CurrentDatabase.GetSingleEntryListingByPath(entryPathName, listingParams);
                        }
                        catch (Exception)
                        {
                        }

                        if (entry != null)
                        {
                            try
                            {
                                // Row 1 is the single row of this listing. The ID is stored as a
                                // string here but stays the number 0 in the default case.
                                refItem["name"] = entry.get_DatumByColTypeAsString(1, Column_Type.COL_NAME);
                                refItem["id"] = entry.get_DatumByColTypeAsString(1, Column_Type.COL_ENTRY_ID);

                                // hasImage means a page count above zero, and hasElect means the
                                // electronic-document column is non-empty.
                                refItem["hasImage"] = (((int)entry.get_DatumByColType(1,
                                    Column_Type.COL_PAGE_COUNT) > 0) ? true : false);
                                refItem["hasElect"] = (entry.get_DatumByColTypeAsString(1,
                                    Column_Type.COL_ELECTRONIC_DOCUMENT) != "");
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                    // Items are added even when the lookup failed, so every matching path appears
                    // in the output.
                    retInfo.Add(refItem);
                }
            }

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Serialize(retInfo.ToArray());
        }

        /// <summary>
        /// Returns the request URL up to and including its last '/', dropping the page name. The
        /// search covers the whole URL string, query included.
        /// </summary>
        protected string GetRootUrl()
        {
            string url = this.Page.Request.Url.ToString();

            int lastSlash = url.LastIndexOf('/');

            url = url.Substring(0, lastSlash + 1);

            return url;
        }
    }
}
