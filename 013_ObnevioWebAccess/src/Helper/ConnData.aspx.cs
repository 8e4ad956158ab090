using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Script.Serialization;
using System.Linq;
using System.Text;
using System.Threading;
using LFSO91Lib;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using System.Collections;
using System.Xml;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using Obnevio.WebAccess.Common.Security;

namespace Obnevio.WebAccess.Helper
{
    /* <summary>
     * Web page that produces a javascript file which initializes the client
     * side settings object.  This script, therefore, must be registered after
     * the javascript files that declare or set values in the WebAccess object.
     * </summary>
     */
    public class ConnData : ConnectedPage
    {
        protected Literal myScriptData;

        protected Int32 STRING_FIELD = 1;
        protected Int32 LIST_FIELD = 2;
        protected Int32 NUMERIC_FIELD = 3;
        protected Int32 DATE_FIELD = 4;
        protected Int32 DATETIME_FIELD = 5;
        protected Int32 TIME_FIELD = 6;
        protected Int32 DATA_FIELD = 7;
        protected Int32 LONG_FIELD = 8;
        protected Int32 SHORT_FIELD = 9;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            try
            {
                StringBuilder sb = new StringBuilder();

                myScriptData.Text = String.Empty;
                // This must run first. It logs in or throws when no repository is connected, and
                // every getter below relies on FirstLoggedInRepo being set.
                ProcessQueryStringArgs();

                // Define the global WebAccess object
                List<string> connData = new List<string>();
                connData.Add(String.Format("{0}:{1}", "Settings", DefineSettings()));
                connData.Add(String.Format("{0}:{1}", "DocViewAnnMode", GetDocViewAnnMode()));
                connData.Add(String.Format("{0}:{1}", "LoginInfo", DefineLoginInfo()));
                connData.Add(String.Format("{0}:{1}", "SettingsTZ", GetSettingsTZ()));
                connData.Add(String.Format("{0}:{1}", "RootFolderRightsJS", RootFolderRightsJS()));
                connData.Add(String.Format("{0}:{1}", "DefineVolumeRightsJS", DefineVolumeRightsJS()));
                connData.Add(String.Format("{0}:{1}", "LastLoginInfo", LastLoginInfo()));
                connData.Add(String.Format("{0}:{1}", "RecentItemsInfo", RecentItemsInfo()));
                connData.Add(String.Format("{0}:{1}", "ColumnProfilesInfo", ColumnProfilesInfo()));
                connData.Add(String.Format("{0}:{1}", "IsBrowserRecommended", IsBrowserRecommended()));
                connData.Add(String.Format("{0}:{1}", "HijriInfo", GetHijriInfo()));
                connData.Add(String.Format("{0}:{1}", "DetectedOffsets", GetDetectedOffsets()));
                connData.Add(String.Format("{0}:{1}", "QuickBarDef", GetQuickBarDefinition()));
                connData.Add(String.Format("{0}:{1}", "LoggedInRepos", GetLoggedInRepos()));
                connData.Add(String.Format("{0}:{1}", "Languages", GetLanguages(this.Context.Request)));
                //[DOI:E109144]
                connData.Add(String.Format("{0}:{1}", "RegisteredCompany", GetRegisteredCompany()));
                connData.Add(String.Format("{0}:{1}", "TruncatedRegisteredCompany", GetTruncatedRegisteredCompany()));
                connData.Add(String.Format("{0}:{1}", "templateColorMap", TemplateColorUtil.Instance.GetPaletteTableInJson(Server)));
                connData.Add(String.Format("{0}:{1}", "rootTemplateColor", RootFolderTemplateColor));

                IConfiguration c = Configuration.GetConfiguration();
                DocuSignConversionSettings docuSignConversionSettings = c.DocuSignConversionSettings;
                JavaScriptSerializer js = new JavaScriptSerializer();

                // [CQa60] docusign filter key
                connData.Add(String.Format("{0}:{1}", "docuSignAllowedConversionList", js.Serialize(docuSignConversionSettings.SupportedExtensions ?? new string[]{})));

                // [ ==Script of custom actions== ]
                // add a definition of a function that generates the new items for the custom action submenus
                string customActionsJavascriptFunc = string.Format("function() {{ {0} }}", DefineCustomActionsJavascript());
                connData.Add(String.Format("{0}:{1}", "CustomActionsJavascriptFunc", customActionsJavascriptFunc));

                // [ ==Script of searchMenu== ]
                // add a definition of a function that generates the new items for the Search Menu
                string searchMenuJavascriptFunc = string.Format("function(searchPanel) {{ {0} }}", DefineSearchMenuJavascript());
                connData.Add(String.Format("{0}:{1}", "SearchMenuJavascript", searchMenuJavascriptFunc));

                // [ ==SetAutoLoginOption== ]
                // Check the repository setting to determine whether to show the AutoLogin button or not.
                bool checkAccess = false;
                try
                {
                    // AutoLogin is false whenever the repository configuration cannot be read,
                    // because any exception is swallowed.
                    checkAccess = ConnectionManager.GetRepositoryConfiguration(RepositoryName).AutoLogon != null;
                }
                catch
                {
                }
                // Written as a bare true/false literal, not a string, so the client reads it as a
                // boolean.
                connData.Add(String.Format("{0}:{1}", "AutoLogin", (checkAccess ? "true" : "false")));

                // [DOI:E109144]
                sb.AppendFormat("{0} = {1}", "connData", "{" + string.Join(",", connData.ToArray()) + "}");
                myScriptData.Text = sb.ToString();
            }
            catch (Exception)
            {
                myScriptData.Text = string.Empty;
            }
        }

        //[DOI:E109144]
        protected String GetRegisteredCompany()
        {
            var jsSerializer = new JavaScriptSerializer();
            try
            {
                return jsSerializer.Serialize(License.GetLicense().RegisteredOrganization);
            }
            catch (Exception)
            {
                return jsSerializer.Serialize("UNREGISTERED VERSION");
            }
        }

        //[DOI:E109144]
        /// <summary>
        /// Returns a JSON string of a substring of the Registered Company with "..."
        /// such that the substring is truncated at a word ending as closely as
        /// possible before 33 characters.
        /// </summary>
        /// <returns>A JSON string of a substring of the Registered Company ending with "..."</returns>
        protected String GetTruncatedRegisteredCompany()
        {
            var jsSerializer = new JavaScriptSerializer();
            try
            {
                const int MAX_LENGTH = 33;
                String registeredCompany = License.GetLicense().RegisteredOrganization;
                int currLength = 0, lastCutoff = 0;
                // Splitting on single spaces gives empty words for doubled spaces; each empty word
                // still adds one to the running length.
                string[] words = registeredCompany.Split(" ".ToCharArray());
                for (int i = 0; i < words.Length; i++)
                {
                    // A word is kept only if it plus one trailing space stays under 33. For
                    // example, words of 10, 12 and 9 characters reach 11, 24 and then 34, so the
                    // third word fails the test.
                    if (currLength + words[i].Length + 1 < MAX_LENGTH)
                    {
                        currLength = currLength + words[i].Length;
                        currLength++;
                    }
                    else
                    {
                        // The first word is too long, truncate it in the middle of the word and exit.
                        if (currLength == 0 && lastCutoff == 0)
                            return jsSerializer.Serialize(registeredCompany.Substring(0, MAX_LENGTH - 3) + "...");

                        //This is the first word that causes us to go over
                        //the limit. Reset, and iterate once more)
                        else if (lastCutoff == 0)
                        {
                            // Records the length kept so far, then steps the loop back so the
                            // failing word is tested again against a count of zero.
                            lastCutoff = currLength;
                            // Set the counter back to be on the current word so we can re-analyze it
                            --i;
                            currLength = 0;
                        }

                        //Oh crap! the word we're analyzing again can still
                        //fit in our cutoff...stupid font size estimator!
                        else
                        {
                            // On the second failure, currLength is forced to 33, so the cut point
                            // becomes lastCutoff + 33. That can go past the string length, and the
                            // ternary below then returns the whole name unchanged.
                            currLength = MAX_LENGTH;
                            break;
                        }
                    }
                }

                // Truncate whatever we cut off at
                string returnString = ((registeredCompany.Length > (lastCutoff + currLength)) ? registeredCompany.Substring(0, (lastCutoff + currLength) - 3) + "..." : registeredCompany);
                return jsSerializer.Serialize(returnString);
            }
            catch (Exception)
            {
                return jsSerializer.Serialize("UNREGISTERED VERSION");
            }
        }

        /* <summary>
         * This function starts the process of automatic login if the user specified 
         * a database(db) and/or a profile(profile) or if the user specified in 
         * WebAccess.config certain profiles to be used with certain repositories.
         * 
         * If no db and no profile specified, then the controller will determine
         * the db to login to.  
         * 
         * Once the db is determined, the controller checks to see if the 
         * WebAccess.config specifies a profile for that db.
         * 
         * </summary>
         */
        private void ProcessQueryStringArgs()
        {
            String repoName = Request["db"];
            String profileName = Request["profile"];
            ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);

            if (String.IsNullOrEmpty(repoName))
            {
                repoName = cm.GetDefaultRepositoryName();
            }

            // User might have explicitly chosen to switch repos with the query string
            if (!String.IsNullOrEmpty(repoName) && FirstLoggedInRepo != null &&
                !String.Equals(FirstLoggedInRepo.Name, repoName, StringComparison.InvariantCultureIgnoreCase))
            {
                // NOTE: In this scenario, we will just disconnect from the current repo.
                cm.Disconnect(FirstLoggedInRepo.Name);
                // Clear stored repository name so we force the logon page to display
                this.RepositoryName = "";
            }

            if (FirstLoggedInRepo == null)
            {
                // A named profile is tried only when both db and profile are present. Otherwise
                // the connection manager's auto-logon chooses, using whichever of the two was
                // given.
                if (!(String.IsNullOrEmpty(repoName) || String.IsNullOrEmpty(profileName)))
                {
                    LoadProfile(repoName, profileName);
                }
                else
                {
                    try
                    {
                        cm.AutoLogon(repoName, profileName, Request, Response);
                    }
                    catch (Exception)
                    { // If there was a failure trying to autologin, dont let user know
                        // And continue - main page will launch logon form.
                    }
                }

            }

            // [DOIBUG#WA8290] If login failed or if the user never tried to login, always produce the login page.
            if (FirstLoggedInRepo == null)
            {
                throw new Exception("Not currently logged in.");
            }
        }

        private bool LoadProfile(string repoName, string profileName)
        {
            IEnumerable<IRepositoryConfiguration> repositoryConfigurations =
              Configuration.GetConfiguration().GetRepositories();
            License lic = License.GetLicense();
            int maxDBs = lic.Databases;

            // Only the first lic.Databases configured repositories are considered. With a limit of
            // 2, a match in the third entry is never tried.
            int i = 0;
            foreach (IRepositoryConfiguration repoConfig in repositoryConfigurations)
            {
                if (string.Compare(repoConfig.RepositoryName, repoName, true) == 0)
                {
                    ICollection<IAutoLogon> aloColl = repoConfig.Profiles;
                    // Hopefully profile names are unique in WA.config file.
                    foreach (IAutoLogon alo in aloColl)
                    {
                        // Profile and repository names are matched case-insensitively, and the
                        // first profile whose logon succeeds wins.
                        if (string.Compare(alo.ProfileName, profileName, true) == 0)
                        {
                            // Found a profile that matches the one specified.
                            // Attempt to login. 
                            ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                            bool loginResult = cm.AutoLogon(repoConfig.RepositoryName, alo.ProfileName, System.Web.HttpContext.Current.Request, System.Web.HttpContext.Current.Response);
                            if (loginResult)
                            {
                                return true;
                            }
                        }
                    }
                }
                // The counter goes up for every configuration entry, matched or not, so the
                // licence cap counts position in the list rather than successful logins.
                i++;

                // Exceeding licensed number of repositories
                if (i >= maxDBs) // i index equals the number of items in the current order
                {
                    break;
                }
            }

            return false;
        }


        private bool CheckForAutologin(string dbName)
        {
            IEnumerable<IRepositoryConfiguration> repositoryConfigurations =
              Configuration.GetConfiguration().GetRepositories();
            License lic = License.GetLicense();
            int maxDBs = lic.Databases;

            int i = 0;
            foreach (IRepositoryConfiguration repoConfig in repositoryConfigurations)
            {
                // With no dbName, only the default repository with an auto-logon entry qualifies.
                // With a dbName, the names must match case-insensitively and auto-logon must be
                // configured.
                if (((string.IsNullOrEmpty(dbName)
                     && repoConfig.Default
                     && repoConfig.AutoLogon != null))
                    || string.Equals(dbName, repoConfig.RepositoryName, StringComparison.InvariantCultureIgnoreCase)
                    && repoConfig.AutoLogon != null)
                {
                    ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                    bool loginResult = cm.AutoLogon(repoConfig.RepositoryName, string.Empty, System.Web.HttpContext.Current.Request, System.Web.HttpContext.Current.Response);
                    if (loginResult)
                    {
                        return true;
                    }
                }
                i++;

                // Exceeding licensed number of repositories
                if (i >= maxDBs) // i index equals the number of items in the current order
                {
                    break;
                }
            }

            return false;
        }

        protected string GetLoggedInRepos()
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            List<string> repoListJSOjb = new List<string>();

            ICollection<LFDatabase> repos = WASession.ConnectionManager.GetRepositories();
            foreach (LFDatabase db in repos)
            {
                if (Common.ConnectionManager.IsLoggedIn(db))
                {
                    repoListJSOjb.Add(db.Name);
                }
            }

            return js.Serialize(repoListJSOjb.ToArray());
        }

        /* <summary>
         * This function returns a string containing Javascript that defines
         * a UserSettings object.  This object contains a pointer to an xml data island 
         * which contains both the repository and the user registry.
         * </summary>
         */
        protected string DefineSettings()
        {
            return WASession.ConnectionManager.GetUserSettings(FirstLoggedInRepo).GetJsonRepresentation();
        }

        public string GetDocViewAnnMode()
        {
            UserSettings settings = WASession.ConnectionManager.GetUserSettings(this.FirstLoggedInRepo);
            var annsListMode = settings["[WEBACCESS]DocViewAnnListMode"];
            // Any stored value other than "1", including a missing one, maps to "0".
            switch (annsListMode)
            {
                case "1":
                    return "1";
                default:
                    return "0";
            }
        }

        /* <summary>
         * This function returns a string containing Javascript that defines
         * a LoginInfo object.
         * </summary>
         */
        protected string DefineLoginInfo()
        {
            var repos = WASession.ConnectionManager.GetRepositoriesEx();
            return Common.Util.ConnectionData.GetLoginInfoJSON(repos, exposeServerSideDetails: true);
        }

        protected string RootFolderTemplateColor
        {
            get
            {
                try
                {
                    // Entry ID 1 is treated as the root folder. If it cannot be read, or it has no
                    // template, "-1" is sent.
                    LFFolder rootFolder = (LFFolder)CurrentDatabase.GetEntryByID((int)SpecialEntryNumber.RootFolder);
                    return rootFolder.Template.Color.ToString();
                }
                catch (Exception)
                {
                    return "-1";
                }
            }
        }

        /* <summary>
         * This function returns a string containing Javascript that when inserted into 
         * the page adds custom commands to the Actions registry
         * </summary>
         */
        protected string DefineCustomActionsJavascript()
        {
            var sb = new StringBuilder();

            string filePath = Page.MapPath("../Config/CustomActions.xml");
            //Access the CustomActions file
            XmlDocument xmldoc = new XmlDocument();

            // A missing or malformed CustomActions.xml throws here, which aborts the whole script
            // in OnLoad.
            xmldoc.Load(filePath);

            //For each custom action
            XmlNodeList nodeList = xmldoc.SelectNodes("/CustomActions/ActionDefinition");
            for (int i = 0; i < nodeList.Count; i++)
            {
                string aId = null;
                string aTitle = null;
                string aAction = null;
                string aEnabled = null;
                string aIcon = null;
                int AToolbars = 1;
                XmlNode node = nodeList[i];

                XmlAttribute idAttr = node.Attributes["ID"];
                if (idAttr != null)
                {
                    aId = idAttr.InnerText;
                    aTitle = aId;
                }

                XmlNode subNode = node.SelectSingleNode("Action");
                if (subNode != null)
                {
                    // The Action text goes into the output as raw JavaScript, wrapped in a
                    // function that takes context. An empty Action element makes FirstChild null
                    // and throws.
                    aAction = subNode.FirstChild.Value;
                    aAction = "function(context) { " + aAction + " }";
                }

                subNode = node.SelectSingleNode("Title");
                if (subNode != null)
                {
                    aTitle = subNode.InnerText;
                }

                subNode = node.SelectSingleNode("Enabled");
                if (subNode != null)
                {
                    aEnabled = subNode.InnerText;
                }
                // The Enabled body is also read from FirstChild.Value and wrapped as raw
                // JavaScript taking processedInfo and context.
                if (aEnabled != null)
                {
                    aEnabled = subNode.FirstChild.Value;
                    aEnabled = "function(processedInfo, context) { " + aEnabled + " }";
                }

                subNode = node.SelectSingleNode("IconClass");
                if (subNode != null)
                {
                    aIcon = subNode.InnerText; ;
                }

                subNode = node.SelectSingleNode("Toolbars");
                if (subNode != null)
                {
                    // A non-numeric Toolbars value throws and aborts the whole script. When the
                    // element is absent, the default is 1.
                    AToolbars = int.Parse(subNode.InnerText);
                }

                // Entries without an ID attribute are skipped entirely. The title defaults to the
                // ID when no Title element is given.
                if (aId != null)
                {
                    sb.Append("waWindow.myAppController.Actions.registerAction(\"");
                    sb.Append(aId);
                    sb.Append("\",\"");
                    // Backslashes are escaped before quotes so the added escape characters are not
                    // doubled. The ID and icon class are emitted without any escaping.
                    sb.Append(aTitle.Replace("\\", "\\\\").Replace("\"", "\\\""));
                    sb.Append("\",");
                    sb.Append(aAction == null ? "null" : aAction);
                    sb.Append(",");
                    sb.Append(aEnabled == null ? "null" : aEnabled);
                    sb.Append(",");
                    sb.Append(aIcon == null ? "null" : "\"" + aIcon + "\"");
                    sb.Append(",");
                    //This parameter is depreciated. aFolderRights is sent across the network but not used.
                    sb.Append("null");
                    sb.Append(",");
                    sb.Append(AToolbars.ToString());
                    //This parameter is depreciated. PAGE_NAV_ACTION is sent across the network but not used.
                    sb.Append(", 4");
                    sb.Append(");");
                }

            }

            return sb.ToString();
        }


        /* <summary>
         * This function returns a string containing Javascript that when inserted into 
         * the page adds custom fields to the SearchPanel
         * </summary>
         */
        protected string DefineSearchMenuJavascript()
        {
            UserSettings settings = WASession.ConnectionManager.GetUserSettings(FirstLoggedInRepo);
            // A per-user SearchMenu setting takes precedence over the file, which is read only
            // when the user has none.
            XmlDocument xmlDoc = settings.GetXmlAttribute("WEBACCESS", "SearchMenu");
            XmlNodeList nodeList;
            XmlNode node;
            string searchItemName;
            bool isAField;
            if (xmlDoc == null)
            {
                string filePath = Page.MapPath("../Config/SearchMenu.xml");
                //Access the SearchMenu file
                xmlDoc = new XmlDocument();
                xmlDoc.Load(filePath);
            }

            //For each SearchMenuItem
            StringBuilder sbSM = new StringBuilder();
            sbSM.Append("searchPanel.setMenu([");

            bool isFirst = true;
            nodeList = xmlDoc.SelectNodes("/SearchMenuDefinition/SearchItem");
            for (int i = 0; i < nodeList.Count; i++)
            {
                node = nodeList[i];
                // Item names are XML-encoded in the source, so they are decoded before the
                // template field lookup.
                searchItemName = XmlConvert.DecodeName(node.FirstChild.Value);
                isAField = false;
                XmlAttribute type = node.Attributes["IsField"];
                if (type != null)
                {
                    // Field items are prefixed "f<type>:", for example "f3:Amount" for a numeric
                    // field, where the digit is one of the *_FIELD constants.
                    isAField = type.InnerText == "1";
                }
                try
                {
                    if (isAField)
                    {
                        LFTemplateField myTemplateField = FirstLoggedInRepo.GetTemplateFieldByName(searchItemName);

                        int numField = 1;
                        switch (myTemplateField.Type)
                        {
                            case Field_Type.STRING: numField = STRING_FIELD; break;
                            case Field_Type.LIST: numField = LIST_FIELD; break;
                            case Field_Type.NUMERIC: numField = NUMERIC_FIELD; break;
                            case Field_Type.DATE: numField = DATE_FIELD; break;
                            case Field_Type.DATE_TIME: numField = DATETIME_FIELD; break;
                            case Field_Type.TIME: numField = TIME_FIELD; break;
                            case Field_Type.DATA: numField = DATA_FIELD; break;
                            case Field_Type.LONG: numField = LONG_FIELD; break;
                            case Field_Type.SHORT: numField = SHORT_FIELD; break;
                            default:
                                numField = STRING_FIELD;
                                break;
                        }
                        searchItemName = "f" + numField.ToString() + ":" + searchItemName;
                    }
                    else
                    {
                        // A non-field name beginning with "f" is checked as a field name after its
                        // first three characters. If the lookup throws, the item is dropped.
                        if (searchItemName.StartsWith("f"))
                        {
                            LFTemplateField myTemplateField = FirstLoggedInRepo.GetTemplateFieldByName(searchItemName.Substring(3));

                        }
                    }
                }
                catch (Exception)
                {
                    //don't add a menu item
                    searchItemName = null;
                }
                if (searchItemName != null)
                {
                    //Fix issue where we weren't adding the , because we weren't appending to the right stringbuilder. is first
                    if (isFirst)
                        isFirst = false;
                    else
                        sbSM.Append(",");
                    sbSM.Append("\"" + searchItemName.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
                }
            }
            sbSM.Append("]);");
            return sbSM.ToString();
        }

        public string GetSettingsTZ()
        {
            // return a JS object literal: { name:'', offset: <minutes>}
            LFConnection conn;
            DateTime localtime;
            int min;
            string rsltstr;

            try
            {
                conn = FirstLoggedInRepo.CurrentConnection;
                localtime = conn.Locale.ToLocalTime(DateTime.Now);
                TimeSpan ts = localtime - DateTime.Now;
                // The offset is rounded to whole minutes. For example, a 5.5 hour difference
                // becomes 330.
                min = (int)Math.Round(ts.TotalMinutes);

                // The time zone ID goes inside single quotes without escaping.
                rsltstr = string.Format("{{ {0}:'{1}' , {2}:{3} }}", "name", conn.Locale.TimeZoneID, "offset", min);
            }
            catch (Exception)
            {
                // If the locale cannot be read, the fallback is an empty name with an offset of
                // -480 minutes.
                rsltstr = string.Format("{{ {0}:'{1}' , {2}:{3} }}", "name", "", "offset", -8 * 60);
            }
            return rsltstr;
        }

        protected string RootFolderRightsJS()
        {
            // Rights are calculated for entry 1 alone, so index 0 of the result is the root
            // folder.
            int[] parentIDs = { 1 };
            EntrySecurityObject[] parentRights = SecurityUtil.CalculateSecurity2(parentIDs, this.FirstLoggedInRepo.Name);

            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(parentRights[0]);
        }

        protected string DefineVolumeRightsJS()
        {
            return ConnectionData.GetVolumeRightsJSON(this.FirstLoggedInRepo);
        }

        protected string LastLoginInfo()
        {
            LFDatabaseOptions dbOptions = this.FirstLoggedInRepo.DatabaseOptions;
            LFConnection conn = this.FirstLoggedInRepo.CurrentConnection;

            Dictionary<String, Object> returnDict = new Dictionary<String, Object>();

            if (dbOptions.DisplayLastLogin)
            {
                returnDict["DisplayLastLogin"] = true;

                try
                {
                    returnDict["LastLogin"] = conn.LastLogin == null ? null : conn.LastLogin.ToString();
                    returnDict["LastLogout"] = conn.LastLogout == null ? null : conn.LastLogout.ToString();
                }
                catch (Exception)
                {
                    returnDict["LastLogin"] = null;
                    returnDict["LastLogout"] = null;
                }
            }
            else
            {
                returnDict["DisplayLastLogin"] = false;
                returnDict["LastLogin"] = null;
                returnDict["LastLogout"] = null;
            }

            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(returnDict);
        }

        protected string ColumnProfilesInfo()
        {
            UserSettings userSettings = WASession.ConnectionManager.GetUserSettings(this.CurrentDatabase);

            var colProfiles = new List<string>();

            foreach (string name in WASession.ColumnProfiles.GetAvailableColumnProfileNames())
            {
                colProfiles.Add(name);
            }
            // Personal column profile names come first, and names shared with everyone are added
            // only if not already listed.
            foreach (string name in WASession.ColumnProfilesEveryone.GetAvailableColumnProfileNames())
            {
                if (!colProfiles.Contains(name))
                    colProfiles.Add(name);
            }

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Serialize(colProfiles.ToArray());
        }

        protected string RecentItemsInfo()
        {
            UserSettings userSettings = WASession.ConnectionManager.GetUserSettings(this.FirstLoggedInRepo);
            String repoName = this.FirstLoggedInRepo.Name;
            List<Dictionary<String, Object>> returnList = new List<Dictionary<string, object>>();

            for (int i = 1; i <= Common.EntryHelper.NUM_RECENT_ITEMS; i++)
            {
                Dictionary<String, Object> returnDict;
                String settingsPath = userSettings[String.Format("[RECENTITEMS]RecentDocument{0}", i)];
                // Only recent documents whose stored path starts with the current repository name
                // are kept. The prefix is then stripped to get the path inside the repository.
                if (!String.IsNullOrEmpty(settingsPath) && settingsPath.StartsWith(repoName, StringComparison.CurrentCultureIgnoreCase))
                {
                    returnDict = new Dictionary<String, Object>();
                    returnDict["path"] = settingsPath;

                    Regex reg = new Regex(String.Format(@"^{0}(.*)$", Regex.Escape(repoName)));
                    MatchCollection mc = reg.Matches(settingsPath);

                    // These defaults are sent when the entry no longer exists or its columns
                    // cannot be read, so every item keeps the same keys.
                    returnDict["name"] = "";
                    returnDict["id"] = 0;
                    returnDict["hasImage"] = false;
                    returnDict["hasElect"] = false;

                    if (mc.Count > 0)
                    {
                        string slashPath = mc[0].Groups[1].Value;
                        LFSingleEntryListing entry = null;
                        LFSingleListingParams listParams = new LFSingleListingParamsClass();
                        listParams.AddStandardColumn(Column_Type.ID);
                        listParams.AddStandardColumn(Column_Type.ISIMAGE);
                        listParams.AddStandardColumn(Column_Type.NAME);
                        listParams.AddStandardColumn(Column_Type.PARENTID);

                        try
                        {
                            entry = (LFSingleEntryListing)FirstLoggedInRepo.GetSingleEntryListingByPath(slashPath, listParams);
                        }
                        catch (Exception) { }

                        if (entry != null)
                        {
                            try
                            {
                                returnDict["name"] = entry.get_DatumByColTypeAsString(1, Column_Type.NAME);
                                returnDict["id"] = entry.get_DatumByColTypeAsString(1, Column_Type.ID);
                                returnDict["hasImage"] = ((int)entry.get_DatumByColType(1, Column_Type.ISIMAGE) > 0);
                                // hasElect is set true whenever the parent ID column is non-empty.
                                returnDict["hasElect"] = entry.get_DatumByColTypeAsString(1, Column_Type.PARENTID) != "";
                            }
                            catch (Exception) { }
                        }
                    }

                    returnList.Add(returnDict);
                }
            }

            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(returnList.ToArray());
        }

        protected string IsBrowserRecommended()
        {
            int majorVersion = Request.Browser.MajorVersion;
            bool isBeta = Request.Browser.Beta;
            string browser = Request.Browser.Browser;
            
            // IE 5 should have been the last IE version recommended based on the WAS
            if (WebServerUtil.IsMobileBrowser(Request, this.Page))
            {
                return "false";
            }

            if (String.Equals(browser, "IE"))
            {
                // Only IE 6 through 9 and Firefox 3 or later count as recommended, and mobile
                // browsers never do.
                if (majorVersion > 5 && majorVersion < 10)
                {
                    return "true";
                }
            }
            else if (String.Equals(browser, "Firefox"))
            {
                if (majorVersion > 2)
                {
                    return "true";
                }
            }

            return "false";
        }

        //DOBUG WA8285
        //Hijri is a special calendar that is popular in the saudi arabic region,
        //we do not want to always get the Hijri date, even in Euro locales.
        protected string GetHijriInfo()
        {
            JavaScriptSerializer js = new JavaScriptSerializer();

            // UseHijriDate is always false here. Only the current date string is filled in, and
            // only when the culture's language is Arabic.
            bool useHijriDate = false;
            string currentDateTime = string.Empty;
            // we only want to set the current date and time in arabic local format to be in the hijri date time format
            if (Thread.CurrentThread.CurrentCulture.ThreeLetterISOLanguageName.ToUpper() == "ARA")
                currentDateTime = DateTimeUtil.GetString(DateTime.Now, "yyyy/MM/dd HH:mm:ss");

            Dictionary<String, Object> returnDict = new Dictionary<String, Object>();
            returnDict["UseHijriDate"] = useHijriDate;
            returnDict["CurrentHijriDate"] = currentDateTime;

            return js.Serialize(returnDict);
        }

        protected string GetDetectedOffsets()
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            Dictionary<String, Object> returnDict = new Dictionary<String, Object>();
            // These values come straight from session state and are null until something stores
            // them.
            returnDict["UTCOffset"] = Session["UTCOffset"];
            returnDict["DSTOffset"] = Session["DSTOffset"];

            return js.Serialize(returnDict);
        }

        protected string GetQuickBarDefinition()
        {
            Dictionary<String, Object>[] returnDicts;
            XmlDocument xdoc = null;
            string filePath = Page.MapPath("../Config/QuickBars.xml"), nodePath = "/QuickBarDefinitions/BrowseQuickBar";

            // The first stage of the process is to find the appropriate quickbar file. 
            // If the user has logged into a database, and has a personalized quickbar for that database,
            // deliver that to the browser. Otherwise deliver the system one (from Config/QuickBars.xml)
            WebAccessSession was;
            Repository repo;
            UserSettings userSettings;
            // A per-user QuickBars setting is used only when the repository is logged in.
            // Otherwise the system file is loaded.
            if (!string.IsNullOrEmpty(this.FirstLoggedInRepo.Name))
            {
                was = WebAccessSession.GetSessionObject();
                repo = was.ConnectionManager.GetRepositoryByNameEx(this.FirstLoggedInRepo.Name);
                if (ConnectionManager.IsLoggedIn(repo))
                {
                    userSettings = was.ConnectionManager.GetUserSettings(repo);
                    xdoc = userSettings.GetXmlAttribute("WEBACCESS", "QuickBars");
                }
            }

            if (xdoc == null)
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    return "[]";
                }
                xdoc = new XmlDocument();
                xdoc.Load(filePath);
            }

            XmlNodeList nodeList = xdoc.SelectNodes(nodePath + "/QuickBarItem");

            returnDicts = new Dictionary<String, Object>[nodeList.Count];
            for (int i = 0; i < nodeList.Count; i++)
            {
                Dictionary<String, Object> returnDict = new Dictionary<String, Object>();
                XmlNode node = nodeList[i];

                // ShowText is written only when it is true, so clients treat a missing key as
                // false.
                XmlAttribute iconAttr = node.Attributes["ShowText"];
                if (iconAttr != null && String.Equals(iconAttr.InnerText, "true", StringComparison.InvariantCultureIgnoreCase))
                {
                    returnDict.Add("ShowText", true);
                }

                XmlNode subNode = node.SelectSingleNode("Action");
                if (subNode != null)
                {
                    returnDict.Add("Action", subNode.InnerText);
                }
                subNode = node.SelectSingleNode("Title");
                if (subNode != null)
                {
                    returnDict.Add("Title", subNode.InnerText);
                }
                subNode = node.SelectSingleNode("Icon");
                if (subNode != null)
                {
                    returnDict.Add("Icon", subNode.InnerText);
                }
                subNode = node.SelectSingleNode("IconClass");
                if (subNode != null)
                {
                    returnDict.Add("IconClass", subNode.InnerText);
                }

                returnDicts[i] = returnDict;
            }

            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(returnDicts);
        }

        protected string GetLanguages(HttpRequest request)
        {
            HtmlSelect languageList = new HtmlSelect();

            // Collect the resources for languages that may be selectable, and check that we have 
            // a resources dll for it
            Dictionary<String, Object> languages = WebServerUtil.GetLanguageList(request);

            // Create a json serializer that will do our bidding
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            return serializer.Serialize(languages);
        }
    }
}
