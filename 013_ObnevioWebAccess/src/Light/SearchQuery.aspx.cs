/*
 * Lets the user type a search query, optionally save it under a name, and run it. OnLoad sets the
 * localized labels, checks the connection and, on first display, fills the box with the last query
 * run against the repository. RunSearchButton_Click validates the input and saves the search when
 * asked. It then configures an LFSearch from the user's stored search settings and the UI
 * culture's date order, starts it through the session's SearchCache, and redirects to
 * SearchResults.aspx with the returned handle. Errors from the footer control and from both
 * handlers are shown in ErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Search;

namespace Obnevio.WebAccess.Light
{
    public class SearchQuery : WebAccessPage
    {
        protected HtmlForm form1;
        protected Header LightHeader;
        protected HtmlGenericControl MessageDiv;
        protected HtmlGenericControl ErrorMessage;
        protected HtmlTextArea QueryInput;
        protected CheckBox SaveSearchCheck;
        protected HtmlInputText SaveSearchNameInput;
        protected Button RunSearchButton;
        protected Footer Footer;

        /// <summary>
        /// Reading falls back to the logged-in or default repository and caches the result. The
        /// setter stores null as well, so a request without db makes the next read compute the
        /// fallback again.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (ViewState["RepositoryName"] != null)
                {
                    return (string)ViewState["RepositoryName"];
                }

                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                string loggedInRepository = cm.GetLoggedInRepositoryName();
                if (string.IsNullOrEmpty(loggedInRepository) || !ConnectionManager.IsLoggedIn(loggedInRepository, Session))
                {
                    loggedInRepository = cm.GetDefaultRepositoryName();
                }

                ViewState["RepositoryName"] = loggedInRepository;

                return loggedInRepository;
            }
            set
            {
                ViewState["RepositoryName"] = value;
            }
        }

        /// <summary>
        /// Shows errors raised by the footer using the raw exception message, without the
        /// standardizing done in the other handlers.
        /// </summary>
        private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            ErrorMessage.InnerText = args.Exception.Message;
            ErrorMessage.Visible = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            MessageDiv.InnerText = "";
            MessageDiv.Visible = false;

            // The handler is attached on each load because every request builds a new page
            // instance.
            Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);

            try
            {
                SaveSearchCheck.Text = StringTable.GetString("SAVE_THIS_SEARCH");
                RunSearchButton.Text = StringTable.GetString("RUN_SEARCH");
                SaveSearchCheck.InputAttributes["value"] = "1";

                RepositoryName = Request["db"];

                // Check if connected
                if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                {
                    return;
                }

                // Done only on the first request, so a query typed before a postback is not
                // overwritten by the stored one.
                if (!this.Page.IsPostBack)
                {
                    string lastSearchQuery = SavedSearches.GetLastSearchQuery(RepositoryName);
                    if (!string.IsNullOrEmpty(lastSearchQuery))
                    {
                        this.QueryInput.Value = lastSearchQuery;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
        }

        protected void RunSearchButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Both validation failures are thrown so that the shared catch block shows them.
                if (QueryInput.Value.Length == 0)
                {
                    throw new Exception(StringTable.GetString("ENTER_SEARCH_CRITERIA"));
                }

                if (SaveSearchCheck.Checked)
                {
                    if (SaveSearchNameInput.Value.Length == 0)
                    {
                        throw new Exception(StringTable.GetString("ENTER_SAVED_SEARCH_NAME"));
                    }

                    // The search is saved before it is started, so it stays saved even if
                    // configuring or starting it fails below.
                    SaveSearch();
                }

                WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
                LFDatabase repository = sessionObject.ConnectionManager.GetRepositoryByName(RepositoryName);
                UserSettings userSettings = sessionObject.ConnectionManager.GetUserSettings(repository);

                SearchCache searchCache = sessionObject.SearchCache;

                LFSearch search = repository.CreateSearch();
                search.DateFormat = GetSearchDateFormat();
                string fuzzy = userSettings["[SEARCH]Option"];
                // The fuzzy mode defaults to 2 when no setting exists. A setting that is present
                // but not an integer makes TryParse leave 0.
                int fuzzyType = 2;
                if (fuzzy != null)
                {
                    int.TryParse(fuzzy, out fuzzyType);
                }

                Fuzzy_Type ft;
                try
                {
                    ft = FuzzyTypeTranslation.ClientFuzzyTypeToFuzzyType((Client_Fuzzy_Type)fuzzyType);
                }
                catch (Exception)
                {
                    // A value the translation rejects falls back to word proximity.
                    ft = Fuzzy_Type.FuzzyType_WordProximity;
                }

                search.Fuzzy = ft;
                string error = userSettings["[SEARCH]Error"];
                // The error setting is a letter count for letter fuzziness (default 1) and a
                // percentage for word proximity (default 25). An unparsable value becomes 0, and
                // any other fuzzy type sets neither.
                switch (ft)
                {
                    case Fuzzy_Type.FuzzyType_Letter:
                        int letters = 1;
                        if (error != null)
                        {
                            int.TryParse(error, out letters);
                        }

                        search.FuzzyLetterNum = letters;
                        break;
                    case Fuzzy_Type.FuzzyType_WordProximity:
                        int percentage = 25;
                        if (error != null)
                        {
                            int.TryParse(error, out percentage);
                        }

                        search.FuzzyPercent = percentage;
                        break;
                }

                // Shortcuts are included only when the setting is exactly Yes, compared
                // case-sensitively.
                search.IncludeShortcut = string.Equals(userSettings["[SEARCH]IncludeShortcuts"], "Yes");
                search.Command = QueryInput.Value;
                if (!userSettings.Search_UseDefaultCollation)
                {
                    search.ComparisonCollation = userSettings.Search_CollationRule;
                }

                search.EnableStemming = userSettings.Search_EnableStemming;
                // Stored as the last query before the search starts; this is the text OnLoad fills
                // in next time.
                SavedSearches.SetLastSearchQuery(RepositoryName, QueryInput.Value);
                // The handle identifies the running search in the session cache and is passed to
                // the results page. A non-empty save name is appended URL-encoded.
                string handle = searchCache.BeginSearch(search, true, new SearchInfo());
                string target = string.Format("SearchResults.aspx?db={0}&handle={1}", RepositoryName, handle);
                if (!string.IsNullOrEmpty(SaveSearchNameInput.Value))
                {
                    target = target + "&searchname=" + Server.UrlEncode(SaveSearchNameInput.Value);
                }

                Response.Redirect(target);
            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
        }

        /// <summary>
        /// Reduces the UI culture's short date pattern to the order of its date parts. Each letter
        /// is upper-cased and kept only on its first appearance, and everything else is dropped.
        /// For example, M/d/yyyy gives MDY and dd.MM.yyyy gives DMY.
        /// </summary>
        private string GetSearchDateFormat()
        {
            string shortDatePattern = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern;
            Dictionary<char, bool> formatTable = new Dictionary<char, bool>();
            string dateFormat = string.Empty;
            for (int i = 0; i < shortDatePattern.Length; i++)
            {
                char c = char.ToUpper(shortDatePattern[i]);
                if (Char.IsLetter(c) && !formatTable.ContainsKey(c))
                {
                    dateFormat += c;
                    formatTable.Add(c, true);
                }
            }

            return dateFormat;
        }

        /// <summary>
        /// Stores a search definition for the current repository under the typed name. It holds a
        /// single attribute with ID Custom, carrying one Query property with the raw query text.
        /// </summary>
        private void SaveSearch()
        {
            SearchDefinition sd = new SearchDefinition();
            sd.Name = SaveSearchNameInput.Value;

            List<SearchAttribute> sds = new List<SearchAttribute>();
            SearchAttribute customSA = new SearchAttribute();
            sds.Add(customSA);

            customSA.ID = "Custom";

            List<SearchAttributeProp> searchAttrProps = new List<SearchAttributeProp>();
            searchAttrProps.Add(new SearchAttributeProp("Query", QueryInput.Value));
            customSA.Definition = searchAttrProps.ToArray();

            sd.Attributes = sds.ToArray();

            SavedSearches.SaveSearch(RepositoryName, sd, true, true);
        }
    }
}
