/*
 * Sets up the main browsing page of the web client. On each load it applies the language cookie,
 * copies time-zone cookies into session, checks the connection, and fills protected fields and
 * child controls. Full (non-callback) loads also compute the import size limit from web.config,
 * fill the language drop-down, configure the quick bar and serialize the user's settings and
 * template color palette. The remaining methods turn repository and user data into JavaScript or
 * JSON text: custom actions, search menu, root folder rights and color, recent items, column
 * profiles and last login. Root folder colors are kept per repository name in a static cache
 * shared by all requests and guarded by a reader-writer lock.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;
using System.Collections.Generic;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Wa = Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.Security;
using System.Text.RegularExpressions;
using LFSO91Lib;
using System.Threading;
using WaCommon = Obnevio.WebAccess.Common.Controls;
using System.Globalization;
using Web.Util;
using System.Xml;
using Util = Obnevio.WebAccess.Common.Util;


namespace Obnevio.WebAccess
{
    [ConnectedState(redirecturl="Login.aspx", querystring="", appendReturnUrl = true, storedatabase = true, profile=true)]
    public class index : ConnectedPage
    {
        /// <summary>
        /// Static, so every request shares one map from repository name to root folder color ID.
        /// When its Value reads null, RootFolderTemplateColor stores a new empty dictionary and the
        /// map refills from there.
        /// </summary>
        private static readonly CachedValue<Dictionary<string,string>> RootColorMap = new CachedValue<Dictionary<string,string>>(60000);
        /// <summary>
        /// Guards reads and writes of the dictionary held in RootColorMap; it is static because the
        /// map is shared across page instances.
        /// </summary>
        private static readonly ReaderWriterLockSlim colorLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Type codes used as the T in the "fT:I:name" strings built by DefineSearchMenuJavascript;
        /// GetTypeNumFromField maps each field type to one of them.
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
        /// Inline style attribute text: it hides the element when the browser is recommended, and
        /// is empty otherwise so the element shows.
        /// </summary>
        protected string BROWSER_WARNING_DISPLAY;
        /// <summary>
        /// Holds the text "true" or "false", not a bool. It becomes "true" only for Arabic cultures
        /// whose calendar setting is "Hijri".
        /// </summary>
        protected string UseHijriDate;
        /// <summary>
        /// Assigned only when the current culture is Arabic, so it stays null otherwise.
        /// </summary>
        protected string CurrentHijriDate;
        /// <summary>
        /// Both this and TemplateColorMapString are filled only on full loads with a logged-in
        /// repository, and stay null otherwise.
        /// </summary>
        protected string SettingsString;
        protected string TemplateColorMapString;
        public bool isMobile = false;

        //maxImportFileSize
        public int maxImportFileSize;

        /// <summary>
        /// True when the repository configuration has any AutoLogon value. Any exception, such as a
        /// failed configuration lookup, gives false instead.
        /// </summary>
        protected bool AutoLogin
        {
            get
            {
                try
                {
                    return ConnectionManager.GetRepositoryConfiguration(RepositoryName).AutoLogon != null;
                }
                catch
                {
                    return false;
                }
            }
        }

        public string WebAccessVersion
        {
            get { return Global.WebAccessVersionString; }
        }

        public string AvailableOfficePluginVersion
        {
            get
            {
                return Global.AvailableOfficePluginVersion(Server);
            }
        }

        /// <summary>
        /// Returns a script statement that sets a key, but only when load testing is enabled in the
        /// integration settings and this machine's domain ends with a fixed suffix. Every other
        /// case returns an empty string.
        /// </summary>
        public string WXIntegration
        {
            get
            {
                IConfiguration config = Wa.Configuration.GetConfiguration();
                LIGSIntegrationSettings settings = config.LIGSIntegrationSettings;
                if (!settings.LoadTestEnabled) return "";
                string domain = GetDomainName();
                // The match ignores case. A failed domain lookup returns an empty string, which
                // never ends with the suffix.
                if (domain.EndsWith("obnevio.com", StringComparison.InvariantCultureIgnoreCase))
                    return "waWindow._key = '<LOAD_TEST_KEY>';";
                return "";
            }
        }

        /// <summary>
        /// Reads this machine's DNS domain from the IP global properties; any exception yields an
        /// empty string, so callers never get null from a failure here.
        /// </summary>
        public static string GetDomainName()
        {
            try
            {
                return System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }
        
        // openSearch
        protected WaCommon.OpenSearchLink OpenSearch;

        // CSRF prevention token.
        protected HiddenField __RequestVerificationToken;

        protected HtmlGenericControl OuterHTMLTag;
        protected HtmlHead TheHeader;
        protected HtmlForm form1;
        protected WaCommon.QuickBar myQuickBar;
        protected WaCommon.FolderTreeControl myFolderTree;
        protected WaCommon.PreviewPane myPreviewPane;
        protected WaCommon.EntryListingControl myEntryBrowser;
        protected WaCommon.FolderThumbnailControl myFolderThumbnailBrowser;
        protected WaCommon.ThumbnailControl myThumbnailControl;
        protected WaCommon.AnnotationListView myAnnotationListView;
        protected WaCommon.Metadata.MetadataCoordinator metadataControl;
        protected WaCommon.Metadata.FieldControl fieldsControl;
        protected WaCommon.Metadata.TagsControl tagsControl;
        protected WaCommon.Metadata.LinksControl linksControl;
        protected WaCommon.Metadata.LinkedGroupsControl linkedGroupsControl;
        protected WaCommon.SearchResultListingControl mySearchResultListingControl;
        protected WaCommon.ContextHitListingControl myContextHitListingControl;
        protected WaCommon.VersioningGrid VersioningGrid;
        protected WaCommon.Metadata.DigitalSignaturesControl digitalSignaturesControl;
        protected WaCommon.Metadata.JournalControl JournalControl;
        protected Controls.BpHistory history;
        protected HtmlGenericControl LanguageDiv;
        protected HtmlSelect LanguageDropDown;

        protected string repoName;

        // widths to initialize drag bars with
        protected int InitLPWidth;
        protected int InitPreviewHeight;

        #region auto-generated stuff

        /// <summary>
        /// OnLoad handler
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Raw "db" query value; it may be null when the parameter is absent.
            repoName = Request.QueryString["db"];

			HttpCookie langCookie = Request.Cookies["_LastLanguage"];
			// Runs before the lang attributes are set, because it may change the thread culture
			// through Global.SetThreadCulture and the attributes should show the result.
			SetLangFromCookie(langCookie);

			// lang and xml:lang both take the current UI culture's IETF tag, for example "en-US".
			OuterHTMLTag.Attributes["lang"] = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
			OuterHTMLTag.Attributes["xml:lang"] = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;

			if (!Page.IsCallback) 
			{
			    // Reads and parses web.config again on every full load; callbacks skip it and
			    // leave the field at 0.
			    maxImportFileSize = getMaxImportFileSize();
			}
			
			if (!Page.IsCallback)
			{
				LoadLanguages();
			}

            ProcessQueryString();

            // Runs on callbacks too, so the session offsets follow the latest cookies on every
            // request.
            ProcessTZCookies();

            BROWSER_WARNING_DISPLAY = IsBrowserRecommended() ? "style=\"display:none\"" : "";

            // Only full loads are checked. If the check reports no connection, the rest of the
            // load is skipped, with "Login.aspx" passed along as the login page. Callbacks always
            // continue.
            if (! Page.IsCallback && !ConnectionManager.CheckConnected(
                Session, Server, Request, Response, RepositoryName, "Login.aspx",
                ProfileName))
                return;

            RedirectToLight();

			Repository repo = ConnectionManager.GetConnectionManager(Session).GetRepositoryByNameEx(RepositoryName);

			// Set on every load, callbacks included, whereas the quick bar below is configured
			// only on full loads.
			VersioningGrid.RepositoryName = RepositoryName;

            if (!Page.IsCallback)
            {
                myQuickBar.RepositoryName = repo.Name;
                myQuickBar.DefinitionFile = Page.MapPath("Config/QuickBars.xml");
                myQuickBar.DefinitionXPath = "/QuickBarDefinitions/BrowseQuickBar";
            }

            Common.Util.WebAccessSession waSession = Common.Util.WebAccessSession.GetSessionObject();
            // Copies the session's request verification token into the hidden field, so the
            // rendered form carries the same value the session holds.
            __RequestVerificationToken.Value = waSession.RequestVerificationToken;

            UseHijriDate = "false";
            // The Hijri option is considered only when the culture's three-letter language name is
            // "ARA". It is then read from the logged-in repository's "[SETTINGS]Calendar" user
            // setting.
            if (Thread.CurrentThread.CurrentCulture.ThreeLetterISOLanguageName.ToUpper() == "ARA")
            {
                LFDatabase database = waSession.ConnectionManager.GetLoggedInRepository();
                var userSettings = waSession.ConnectionManager.GetUserSettings(database);
                UseHijriDate = userSettings["[SETTINGS]Calendar"] == "Hijri" ? "true" : "false";
                CurrentHijriDate = Common.Util.DateTimeUtil.GetString(DateTime.Now, "yyyy/MM/dd HH:mm:ss");
            }

            // Settings JSON and the color palette are built only on full loads while the
            // repository is logged in. DefineSettings also sets the drag bar sizes and
            // Session["TreeMaxFolders"].
            if (!Page.IsCallback && ConnectionManager.IsLoggedIn(repo))
            {
                SettingsString = DefineSettings();
                TemplateColorMapString = DefineTemplateColorMap();
            }

            // Reset runs on every request, callbacks included, after the page data above is built.
            waSession.MetadataServiceManager.Reset();
			OpenSearch.Repository = ((ILFDatabase)CurrentDatabase).Name;
        }

        /// <summary>
        /// Copies the client's UTC and DST offsets from cookies into session as ints. A missing
        /// cookie or a value that does not parse as an int leaves the earlier session value
        /// unchanged; o is reused for both parses.
        /// </summary>
        private void ProcessTZCookies()
        {
            HttpCookie utcCookie = Request.Cookies["_UTCOffset"];
            HttpCookie dstCookie = Request.Cookies["_DSTOffset"];
            int o = 0;
            if (utcCookie != null && int.TryParse(utcCookie.Value, out o))
            {
                Context.Session["UTCOffset"] = o;
            }
            if (dstCookie != null && int.TryParse(dstCookie.Value, out o))
            {
                Context.Session["DSTOffset"] = o;
            }

        }

		/// <summary>
		/// Finds the largest importable file size in bytes from two web.config limits and returns
		/// the smaller one. Worked example: maxRequestLength 51200 KB becomes 52428800 bytes; with
		/// maxAllowedContentLength 30000000, the result is 30000000.
		/// </summary>
		private int getMaxImportFileSize()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(System.IO.Path.Combine(MapPath("~"), "web.config"));
			// Fallbacks used when a node is absent: 30000000 bytes for maxAllowedContentLength and
			// 200000000 KB for maxRequestLength.
			string maxAllowedContentLengthString = "30000000";
			string maxRequestLengthString = "200000000";
			XmlNode node=doc.SelectSingleNode("configuration/system.webServer/security/requestFiltering/requestLimits");
			if (node != null)
			{
				maxAllowedContentLengthString = node.Attributes["maxAllowedContentLength"].Value;
			}
			// SelectSingleNode returns the first httpRuntime found under any location element, in
			// document order.
			node = doc.SelectSingleNode("configuration/location/system.web/httpRuntime");
			if (node != null)
			{
				maxRequestLengthString = node.Attributes["maxRequestLength"].Value;
			}
			int maxAllowedContentLength = Int32.Parse(maxAllowedContentLengthString);
			// maxRequestLength is in kilobytes, so it is scaled by 1024. A long keeps the default
			// 200000000 × 1024 from overflowing.
			long maxRequestLengthBytes = Int64.Parse(maxRequestLengthString) * 1024;
			// The cast is in range because the result is never above maxAllowedContentLength, which already fits in an
			// int.
			int maxImportFileSize = (int)Math.Min(maxRequestLengthBytes, maxAllowedContentLength);
			return maxImportFileSize;
        }
		
		#region Services

        /// <summary>
        /// Returns the request URL with its query string and last path segment removed, keeping the
        /// trailing slash. For example, ".../app/index.aspx?db=r" becomes ".../app/".
        /// </summary>
        protected string GetRootUrl()
        {
            string returnVal = this.Page.Request.Url.ToString();
            int i = returnVal.IndexOf('?');
            if (i > -1)
                returnVal = returnVal.Substring(0, i);
            int j = returnVal.LastIndexOf('/');
            // With no '/' at all, j is -1 and the result is an empty string.
            returnVal = returnVal.Substring(0, j + 1);
            return returnVal;
        }
		
		#endregion

		#region LanguageSelection

		/// <summary>
		/// Does nothing when the cookie is missing or empty. A licensed language is stored in two
		/// session keys. When a repository name is present, it is also applied to the thread
		/// culture and to the connection manager, and a failure in either is ignored on its own. An
		/// unlicensed language resets session, the request cookie and the "Language" and
		/// "_LastLanguage" response cookies to "en-US".
		/// </summary>
		private void SetLangFromCookie(HttpCookie langCookie)
		{
            if (langCookie != null)
            {
                string lang = langCookie.Value;
                if (!String.IsNullOrEmpty(lang))
                {
                    License lc = License.GetLicense();
                    if (lc.HasLanguage(lang))
                    {
                        Session["_LastLanguage"] = lang;
                        Session["SessionLanguage"] = lang;
                        if (!String.IsNullOrEmpty(RepositoryName))
                        {
                            ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                            try
                            {
                                Global.SetThreadCulture(lang);
                            }
                            catch (Exception) { }
                            try
                            {
                                cm.UpdateLanguage(RepositoryName, lang);
                            }
                            catch (Exception) { }
                        }
                    }
                    else
                    {
                        try
                        {
                            Session["_LastLanguage"] = "en-US";
                            Session["SessionLanguage"] = "en-US";
                            // This changes the request cookie object; the response cookies on the
                            // next lines are what reach the browser.
                            langCookie.Value = "en-US";
                            Response.Cookies["Language"].Value = "en-US";
                            Response.Cookies["_LastLanguage"].Value = "en-US";
                        }
                        catch (Exception) { }
                    }
                }
            }
		}

		#endregion

        protected void RedirectToLight()
        {
            WebServerUtil.RedirectToLight(Request, Response, Page);
        }

        protected bool IsBrowserRecommended()
        {
            return WebServerUtil.IsBrowserRecommended(Request, Response, Page);
        }

        /// <summary>
        /// Any exception while reading the license returns the fixed "UNREGISTERED VERSION" text.
        /// </summary>
        protected string GetRegisteredCompany()
        {
            try
            {
                return License.GetLicense().RegisteredOrganization;
            }
            catch (Exception)
            {
                return "UNREGISTERED VERSION";
            }
        }

        /// <summary>
        /// Adds whole words until the next one would reach characterLimit. It allows one more
        /// window of words after that before cutting and appending "...". Any exception returns
        /// "UNREGISTERED VERSION".
        /// </summary>
        protected string GetTruncatedRegisteredCompany()
        {
            //stop adding words when you end up with a string 30 chars 
            //or less.
            int characterLimit = 33;

            try
            {
                    string regCompany = License.GetLicense().RegisteredOrganization;
                    int accum = 0;
                    // Splits on single spaces, so each extra space yields an empty word that still
                    // counts one character.
                    string[] words = regCompany.Split(" ".ToCharArray());
                    int onLastWord = 0;
                    int lastWordBoundary = 0;
                    // A word is taken while accum + length + 1 < 33, and accum counts one trailing
                    // space per word. Example with words of 8, 8, 5, 7, 8 and 5 letters: accum
                    // goes 9, 18, 24, 32, then the fifth word fails, so lastWordBoundary becomes
                    // 32. accum restarts at 0 and goes 9, 15. The 46-character name is not longer
                    // than 47, so it is returned whole.
                    for (onLastWord = 0; onLastWord < words.Length; onLastWord++)
                    {
                        //not quite over the limit            
                        if (accum + words[onLastWord].Length + 1 < characterLimit)
                        {
                            accum = accum + words[onLastWord].Length;
                            accum++; //for the space
                        }
                        else
                        {
                            //not a single word remains below the limit,
                            //work with what you've got.
                            if (accum == 0 && lastWordBoundary == 0) //need to end up with a 30 character word.
                                return regCompany.Substring(0, characterLimit - 3) + "...";
                            else if (lastWordBoundary == 0)
                            {
                                //There is not another word to cut, but there was no word in the 30 characters, use the one you've got.                
                                lastWordBoundary = accum;
                                // Combined with the loop's ++, this retries the same word against
                                // an empty second window.
                                onLastWord--; //rewind back to the last word.
                                accum = 0; //reset the number of added letters
                            }
                            else
                            {
                                // The second window also overflowed. With accum set to the limit,
                                // the result keeps lastWordBoundary + 30 characters plus "...".
                                accum = characterLimit;
                                break;
                            }
                        }
                    }
                    // Because every taken word counts a trailing space, a name that fit completely
                    // gives a sum one above its length and is returned unchanged. A single first
                    // word of 33 or more characters never gets here; it returns its first 30
                    // characters plus "...".
                    if (regCompany.Length > lastWordBoundary + accum)
                        return regCompany.Substring(0, lastWordBoundary + accum - 3) + "...";
                    else
                        return regCompany;
            }
            catch (Exception)
            {
                return "UNREGISTERED VERSION";
            }

        }
        protected string DefineTemplateColorMap()
        {
            return TemplateColorUtil.Instance.GetPaletteTableInJson(Server);
        }

		/// <summary>
		/// Besides returning the user settings as JSON, it sets InitLPWidth and InitPreviewHeight
		/// and stores the folder tree's MaxFolders in Session["TreeMaxFolders"].
		/// </summary>
		protected string DefineSettings()
		{
			UserSettings us = WASession.ConnectionManager.GetUserSettings(CurrentDatabase);
			InitLPWidth = us.LeftPanelWidth;
			InitPreviewHeight = us.PreviewHeight;
            Session["TreeMaxFolders"] = myFolderTree.MaxFolders;
			return us.GetJsonRepresentation();            
		}

        /// <summary>
        /// Returns "1" only when the "[WEBACCESS]DocViewAnnListMode" setting is exactly "1"; a
        /// missing setting or any other value gives "0".
        /// </summary>
        public string GetDocViewAnnMode()
        {
            UserSettings us = WASession.ConnectionManager.GetUserSettings(CurrentDatabase);
            if (!String.Equals(us["[WEBACCESS]DocViewAnnListMode"], "1"))
            {
                return "0";
            }
            else
            {
                return "1";
            }
        }

        protected string DefineLoginInfo()
        {
            ICollection<Repository> repositories = WASession.ConnectionManager.GetRepositoriesEx();
            return ConnectionData.GetLoginInfoJSON(repositories, true);
        }

        /// <summary>
        /// Serializes the configured conversion extensions as a JSON array; null becomes "[]".
        /// </summary>
        public string DocuSignAllowedConversionList
        {
            get
            {
                IConfiguration config = Wa.Configuration.GetConfiguration();
                DocuSignConversionSettings settings = config.DocuSignConversionSettings;
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                var result = serializer.Serialize(settings.SupportedExtensions ?? new string[]{});
                return result;
            }
        }

        /// <summary>
        /// Reads Config/CustomActions.xml on every call and emits one registerAction call for each
        /// ActionDefinition that has an ID attribute. Definitions without an ID produce nothing.
        /// For an ID of A with no children, the output is
        /// registerAction("A","A",null,null,null,null,1, 4);.
        /// </summary>
        protected string DefineCustomActionsJavascript()
        {
            StringBuilder b = new StringBuilder();
            string path = Page.MapPath("Config/CustomActions.xml");
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlNodeList definitons = doc.SelectNodes("/CustomActions/ActionDefinition");
            for (int i = 0; i < definitons.Count; i++)
            {
                string id = null;
                string title = null;
                string onaction = null;
                string enabled = null;
                string icon = null;
                int toolbars = 1;

                XmlNode this_node = definitons[i];
                XmlAttribute idattr = this_node.Attributes["ID"];
                if (idattr != null)
                {
                    id = idattr.InnerText;
                    // Title defaults to the ID and is replaced below if a Title element exists.
                    title = id;
                }

                XmlNode child = this_node.SelectSingleNode("Action");
                if (child != null)
                {
                    // The first child's value, such as a text or CDATA node, becomes the function
                    // body as written. The wrapper below gives it a context parameter.
                    onaction = child.FirstChild.Value;
                    // wrap in a function definition
                    onaction = "function(context) { " + onaction  + " }";
                }

                child = this_node.SelectSingleNode("Title");
                if (child != null)
                    title = child.InnerText;

                child = this_node.SelectSingleNode("Enabled");
                if (child != null)
                    enabled = child.InnerText;
                if (enabled != null)
                {
                    // enabled is non-null only when the Enabled element was found, so child still
                    // points at it here. Its first child's value replaces the InnerText read
                    // above.
                    enabled = child.FirstChild.Value;
                    // wrap in a function definition
                    enabled = "function(processedInfo, context) { " + enabled + " }";
                }
                child = this_node.SelectSingleNode("IconClass");
                if (child != null)
                    icon = child.InnerText;
                child = this_node.SelectSingleNode("Toolbars");
                if (child != null)
                    toolbars = int.Parse(child.InnerText);
 

                if (id != null)
                {
                    b.Append("waWindow.myAppController.Actions.registerAction(\"");
                    b.Append(id);
                    b.Append("\",\"");
                    // Only the title escapes backslashes and quotes; the ID and icon class are
                    // written into the JavaScript as they are.
                    b.Append(title.Replace("\\", "\\\\").Replace("\"", "\\\""));
                    b.Append("\",");
                    b.Append(onaction == null ? "null" : onaction);
                    b.Append(",");
                    b.Append(enabled == null ? "null" : enabled);
                    b.Append(",");
                    b.Append(icon == null ? "null" : "\""+icon+"\"");
                    b.Append(",");
                    b.Append("null");
                    b.Append(",");
                    b.Append(toolbars.ToString());
                    b.Append(", 4");
                    b.Append(");");
                }
            }
            return b.ToString();
        }

        /// <summary>
        /// Builds a searchPanel.setMenuEx call from the user's own "SearchMenu" XML setting, or
        /// from Config/SearchMenu.xml when the user has none. Entries whose field lookup throws are
        /// dropped, and commas go only between kept entries.
        /// </summary>
        protected string DefineSearchMenuJavascript()
        {
            UserSettings userSettings = WASession.ConnectionManager.GetUserSettings(CurrentDatabase);
            XmlDocument doc = userSettings.GetXmlAttribute("WEBACCESS", "SearchMenu");
            if (doc == null)
            {
                string path = Page.MapPath("Config/SearchMenu.xml");
                doc = new XmlDocument();
                doc.Load(path);
            }
            StringBuilder s = new StringBuilder();
            s.Append("searchPanel.setMenuEx([");
            bool noSeparator = true;
            // ReSharper disable PossibleNullReferenceException
            XmlNodeList definitons = doc.SelectNodes("/SearchMenuDefinition/SearchItem");
            // ReSharper restore PossibleNullReferenceException
            for (int i = 0; i < definitons.Count; i++)
            {
                XmlNode thisNode = definitons[i];
                // DecodeName turns XML name escapes of the form _xHHHH_ back into characters
                // before the name is used as a field name.
                String field = XmlConvert.DecodeName(thisNode.FirstChild.Value);
                bool isField = false;
                XmlAttribute isFieldAttr = thisNode.Attributes["IsField"];
                if (isFieldAttr != null)
                {
                    isField = isFieldAttr.InnerText == "1";
                }
                try
                {
                    // An IsField="1" item is a bare template field name and becomes
                    // "f{type}:{indexed}:{name}". For example, an indexed numeric field Amount
                    // gives "f3:1:Amount".
                    if (isField) {
                        LFTemplateField tField = CurrentDatabase.GetTemplateFieldByName(field);
                        int type = GetTypeNumFromField(tField);
                        field = String.Format("f{0}:{1}:{2}", type,
                            tField.Indexed? "1": "0", tField.Name);
                    }
                    else if (field.StartsWith("f"))
                    {
                        // Other items starting with "f" lose their first three characters, as in
                        // "f1:Invoice" becoming "Invoice". The type and indexed flag are then
                        // recomputed from the field itself.
                        LFTemplateField tField = CurrentDatabase.GetTemplateFieldByName(field.Substring(3));
                        int type = GetTypeNumFromField(tField);
                        field = String.Format("f{0}:{1}:{2}", type,
                            tField.Indexed ? "1" : "0", field.Substring(3));
                    }
                }
                catch (Exception)
                {
                    field = null;
                }
                if (field != null)
                {
                    if (noSeparator)
                    {
                        noSeparator = false;
                    }
                    else
                    {
                        s.Append(",");
                    }
                    s.Append("\"" + field.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
                }
            }
            s.Append("]);");
            return s.ToString();
        }

        /// <summary>
        /// Maps the field's type to one of the numeric codes above; any type not listed falls back
        /// to STRING_FIELD.
        /// </summary>
        private int GetTypeNumFromField(LFTemplateField field)
        {
            int type = 1;
            switch (field.Type)
            {
                case Field_Type.FieldString:
                    type = STRING_FIELD;
                    break;
                case Field_Type.FieldStringList:
                    type = LIST_FIELD;
                    break;
                case Field_Type.FieldNumeric:
                    type = NUMERIC_FIELD;
                    break;
                case Field_Type.FieldDate:
                    type = DATE_FIELD;
                    break;
                case Field_Type.FieldDateTime:
                    type = DATETIME_FIELD;
                    break;
                case Field_Type.FieldTime:
                    type = TIME_FIELD;
                    break;
                case Field_Type.FieldData:
                    type = DATA_FIELD;
                    break;
                case Field_Type.FieldLong:
                    type = LONG_FIELD;
                    break;
                case Field_Type.FieldShort:
                    type = SHORT_FIELD;
                    break;
                default:
                    type = STRING_FIELD;
                    break;
            }
            return type;
        }

        /// <summary>
        /// Produces a JavaScript object literal such as { name:'ID' , offset:330 }. The offset is
        /// the repository locale's local time minus the server's local time, in minutes. Any
        /// exception gives an empty name and an offset of -480.
        /// </summary>
        public string GetSettingsTZ()
        {
            string s;
            try
            {
                LFConnection conn = CurrentDatabase.CurrentConnection;
                var curTime = conn.Locale.ToLocalTime(DateTime.Now);
                var diff = curTime - DateTime.Now;
                // Offset is rounded to whole minutes: a 5.5 hour difference gives 330.
                int off = (int)Math.Round(diff.TotalMinutes);
                s = String.Format("{{ {0}:'{1}' , {2}:{3} }}", 
                    "name", conn.Locale.TimeZoneID, "offset", off);
            }
            catch (Exception)
            {
                s = String.Format("{{ {0}:'{1}' , {2}:{3} }}",
                    "name", "", "offset", -480);
            }
            return s;
        }

        /// <summary>
        /// Looks up the color ID under a read lock and returns it on a hit. On a miss it reads the
        /// template color of entry 1 outside any lock, then stores the result under a write lock.
        /// Two requests that miss together both compute it, and the later write stays.
        /// </summary>
        protected string RootFolderTemplateColor
        {
            get
            {
                Dictionary<string, string> all = RootColorMap.Value;
                if (all == null)
                {
                    RootColorMap.Value = all = new Dictionary<string, string>();
                }
                string colorID;
                string repo = CurrentDatabase.Name;
                using (Lock.GetReaderLock(colorLock))
                {
                    if (all.TryGetValue(repo, out colorID))
                    {
                        return colorID;
                    }
                }
                // "-1" is used when the entry has no template or color, or when reading it throws,
                // and that value is cached like any other.
                colorID = "-1";
                try
                {
                    LFFolder rootFolder = (LFFolder)CurrentDatabase.GetEntryByID(1);
                    LFTemplate template = rootFolder.Template;
                    if (template != null)
                    {
                        Object colorValue = template.Color;
                        if (colorValue != null)
                        {
                            colorID = colorValue.ToString();
                        }
                    }
                }
                catch (Exception) { }
                using (Lock.GetWriterLock(colorLock))
                {
                    all[repo] = colorID;
                }

                return colorID;
            }
        }

        /// <summary>
        /// Security is calculated for entry 1 alone, and only that first result is serialized to
        /// JSON.
        /// </summary>
        protected string RootFolderRightsJS() 
        {  // rootFolderRights
            int[] entryIdList = new int[] {  1 };
            EntrySecurityObject[] mylist = SecurityUtil.CalculateSecurity2(entryIdList, this.CurrentDatabase.Name);
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(mylist[0]);
        }

        protected string DefineVolumeRightsJS()
        {
            return ConnectionData.GetVolumeRightsJSON(CurrentDatabase);
        }

        /// <summary>
        /// Always emits all three keys, for example
        /// {"DisplayLastLogin":false,"LastLogin":null,"LastLogout":null}. Timestamps are ToString
        /// text in the current culture, and they become null if reading them throws.
        /// </summary>
        protected string LastLoginInfo()
        {
            LFDatabaseOptions databaseOpt = CurrentDatabase.DatabaseOptions;
            LFConnection conn = CurrentDatabase.CurrentConnection;
            Dictionary<string,object> loginInfo = new Dictionary<string,object>();
            if (databaseOpt.DisplayLastLogin) {
                loginInfo["DisplayLastLogin"] = true;
                try
                {
                    loginInfo["LastLogin"] = conn.LastLogin != null ? (conn.LastLogin).ToString() : null;
                    loginInfo["LastLogout"] = conn.LastLogout != null ? (conn.LastLogout).ToString() : null;
                }
                catch (Exception)
                {
                    loginInfo["LastLogin"] = null;
                    loginInfo["LastLogout"] = null;
                }
            } else {
                loginInfo["DisplayLastLogin"] = false;
                loginInfo["LastLogin"] = null;
                loginInfo["LastLogout"] = null;
            }
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(loginInfo);
        }

        protected string ColumnProfilesInfo()
        {
            //get the user settings, for some reason this perpetuates your ColumnProfiles.
            UserSettings us = WASession.ConnectionManager.GetUserSettings(CurrentDatabase);
            // Personal profile names come first in their own order. Names from the everyone list
            // are appended only when not already present, compared case-sensitively.
            List<String> mashedNames = new List<string>();
            foreach (var name in WASession.ColumnProfiles.GetAvailableColumnProfileNames())
            {
                mashedNames.Add(name);
            }
            foreach (var name in WASession.ColumnProfilesEveryone.GetAvailableColumnProfileNames())
            {
                if (!mashedNames.Contains(name))
                    mashedNames.Add(name);
            }
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(mashedNames.ToArray());
        }

        /// <summary>
        /// Checks recent document slots 1 through NUM_RECENT_ITEMS and keeps only paths that start
        /// with the current repository name, ignoring case. Each kept path is serialized with its
        /// name, ID and image and annotation flags.
        /// </summary>
        protected string RecentItemsInfo()
        {
            UserSettings us = WASession.ConnectionManager.GetUserSettings(CurrentDatabase);
            string repo = CurrentDatabase.Name;
            List<Dictionary<string, object>> ris = new List<Dictionary<string, object>>();
            for (int i = 1; i <= EntryHelper.NUM_RECENT_ITEMS; i++)
            {
                String path = us["[RECENTITEMS]RecentDocument" + i];
                if (! String.IsNullOrEmpty(path) && path.StartsWith(repo, StringComparison.CurrentCultureIgnoreCase))
                {
                    Dictionary<string, object> ri = new Dictionary<string, object>();
                    ri["path"] = path;
                    // The repository name is put into the pattern without escaping. The match is
                    // case-sensitive, so a path that passed the case-insensitive check only by
                    // ignoring case keeps the default values.
                    Regex r = new Regex(String.Format("^{0}(.*)$", repo));
                    MatchCollection matches = r.Matches(path);
                    // These defaults stay when the lookup or any column read fails. The ID is then
                    // the int 0, while a successful read stores it as a string.
                    ri["name"] = "";
                    ri["id"] = 0;
                    ri["hasImage"] = false;
                    ri["hasElect"] = false;
                    if (matches.Count > 0)
                    {
                        // The text after the repository name. For repository "Main" and setting
                        // "Main\A\B", newPath is "\A\B".
                        String newPath = matches[0].Groups[1].Value;
                        LFSingleEntryListing entry = null;
                        LFSingleListingParams param = new LFSingleListingParamsClass();
                        param.AddStandardColumn(Column_Type.AssociatedImageCount);
                        param.AddStandardColumn(Column_Type.MostRecentAnnotation);
                        param.AddStandardColumn(Column_Type.Name);
                        param.AddStandardColumn(Column_Type.ID);
                        try
                        {
                            entry = (LFSingleEntryListing)
                                CurrentDatabase.GetSingleEntryListingByPath(newPath, param);
                        }
                        catch (Exception)
                        {
                        }
                        if (entry != null)
                        {
                            try
                            {
                                ri["name"] = entry.get_DatumByColTypeAsString(1, Column_Type.Name);
                                ri["id"] = entry.get_DatumByColTypeAsString(1, Column_Type.ID);
                                // Row 1 is the single entry returned. hasImage is true when its
                                // associated image count is above zero, and hasElect when its
                                // most-recent-annotation text is non-empty.
                                ri["hasImage"] = (int)entry.get_DatumByColType(1, Column_Type.AssociatedImageCount) > 0;
                                ri["hasElect"] = entry.get_DatumByColTypeAsString(1, Column_Type.MostRecentAnnotation) != "";
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    ris.Add(ri);
                }
            }
            JavaScriptSerializer jser = new JavaScriptSerializer();
            return jser.Serialize(ris.ToArray());
        }

		/// <summary>
		/// Hides the language drop-down and its surrounding div when at most one language is
		/// listed.
		/// </summary>
		protected void LoadLanguages()
		{
			WebServerUtil.PopulateLanguageDropDown(Request, LanguageDropDown);
			if (LanguageDropDown.Items.Count <= 1)
			{
                LanguageDropDown.Visible = false;
                LanguageDiv.Visible = false;
			}
		}

        #endregion
    }
}
