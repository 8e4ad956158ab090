/*
 * Builds a page where a signed-in user views and changes search preferences for one repository,
 * stored in its UserSettings under keys such as "[SEARCH]Option". OnLoad checks the connection and
 * sets captions. On every request it also rebuilds one check box per custom quick search from
 * SearchService, but only the first request reads the stored settings into the controls and fills
 * the collation list. SaveChangesButton_Click writes the controls back and calls SaveQuickSearch,
 * which stores the text/name/field/annotation choices and a bit mask of the custom boxes through
 * SearchService. RepositoryName, kept in view state, is the repository that both steps read and
 * write.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccessHandlers;
using LFSO91Lib;


namespace Obnevio.WebAccess.Light
{
    public class SearchSettings : WebAccessPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Header LightHeader;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected CheckBox ShowContextCheck;
        protected CheckBox IncludeShortcutsCheck;
        protected CheckBox OnlyLatestVersionCheck;
        protected CheckBox SearchTextCheck;
        protected CheckBox SearchNameCheck;
        protected CheckBox SearchFieldCheck;
        protected CheckBox SearchAnnotationCheck;
        protected Panel QuickSearchesSelection;
        protected CheckBox PartialMatchesCheck;
        protected DropDownList SearchCollationDD;
        protected CheckBox FuzzyCheck;
        protected RadioButton PercentButton;
        protected System.Web.UI.HtmlControls.HtmlInputText FuzzyPercent;
        protected RadioButton LettersButton;
        protected System.Web.UI.HtmlControls.HtmlInputText FuzzyLetters;
        protected Button SaveChangesButton;
        protected Footer Footer;

        /// <summary>
        /// Codes stored under "[SEARCH]Option" and "[SEARCH]LastError": "0" means fuzzy search is
        /// off, "1" goes with the letters button and "2" with the percent button.
        /// </summary>
        protected string FUZZY_NONE = 0.ToString();
        protected string FUZZY_BYNUM = 1.ToString();
        protected string FUZZY_BYPER = 2.ToString();

        /// <summary>
        /// Shows the message of an error raised by the footer in the ErrorMessage element; OnLoad
        /// attaches this handler on each request.
        /// </summary>
        private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            ErrorMessage.InnerText = args.Exception.Message;
            ErrorMessage.Visible = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Cleared on every request so an earlier error does not stay on screen; the handler
            // above can make it visible again.
            ErrorMessage.InnerText = "";
            ErrorMessage.Visible = false;
            Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);

            // Takes the repository from the "db" request value on each load; when that is absent,
            // the null stored here makes the RepositoryName getter fall back to the logged-in or
            // default repository.
            RepositoryName = Request["db"];
            // Called before any settings are read, with Login.aspx as the page for an unconnected
            // session.
            ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx");

            //generic header/button
            ShowContextCheck.Text = Resources.StringTable.GetString("SHOW_CONTEXT_LINES");
            IncludeShortcutsCheck.Text = Resources.StringTable.GetString("INCLUDE_SHORTCUTS_IN_SEARCH_RESULTS");
            OnlyLatestVersionCheck.Text = Resources.StringTable.GetString("RETURN_ONLY_THE_LATEST_DOCUMENT_IN_A_LINK_GROUP");
            SearchTextCheck.Text = Resources.StringTable.GetString("SEARCH_TEXT");
            SearchNameCheck.Text = Resources.StringTable.GetString("SEARCH_ENTRY_NAMES");
            SearchFieldCheck.Text = Resources.StringTable.GetString("SEARCH_FIELDS");
            SearchAnnotationCheck.Text = Resources.StringTable.GetString("SEARCH_ANNOTATIONS");
            PartialMatchesCheck.Text = Resources.StringTable.GetString("FIND_PARTIAL_MATCHES");

            //add checkboxes in
            SearchService ss = new SearchService();
            // The boxes are created on every request, postbacks included, and without IDs, so
            // their automatic IDs and posted Checked values match only while this list keeps the
            // same order; SaveQuickSearch relies on that order for the bit positions.
            CustomQuickSearchData[] customQuickSearchDatas = ss.GetCustomQuickSearchItems(RepositoryName);
            foreach(CustomQuickSearchData qsData in customQuickSearchDatas)
            {
                CheckBox cb = new CheckBox();
                cb.Text = qsData.Name;
                // On a postback this initial state is replaced by the posted value before the
                // click handler runs.
                cb.Checked = qsData.IsChecked;
                QuickSearchesSelection.Controls.Add(cb);
                Literal brtag = new Literal();
                brtag.Text = "<br>";
                QuickSearchesSelection.Controls.Add(brtag);
            }

            FuzzyCheck.Text = Resources.StringTable.GetString("USE_FUZZY_SEARCH");
            PercentButton.Text = Resources.StringTable.GetString("PERCENTAGE_OF_WORD_PROMPT");
            LettersButton.Text = Resources.StringTable.GetString("NUMBER_OF_LETTERS_PROMPT");
            SaveChangesButton.Text = Resources.StringTable.GetString("SAVE_CHANGES");

            ShowContextCheck.InputAttributes["value"] = "1";
            IncludeShortcutsCheck.InputAttributes["value"] = "1";
            OnlyLatestVersionCheck.InputAttributes["value"] = "1";
            SearchTextCheck.InputAttributes["value"] = "1";
            SearchNameCheck.InputAttributes["value"] = "1";
            SearchFieldCheck.InputAttributes["value"] = "1";
            SearchAnnotationCheck.InputAttributes["value"] = "1";
            PartialMatchesCheck.InputAttributes["value"] = "1";
            FuzzyCheck.InputAttributes["value"] = "1";
            

            // Stored settings go into the controls only on the first request; on a postback the
            // controls keep what the user submitted, and the collation items return from view
            // state.
            if (!this.Page.IsPostBack)
            {
                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                UserSettings us = cm.GetUserSettings(cm.GetRepositoryByName(RepositoryName));
                // A missing key reads as null, so context lines and partial matches default to
                // checked (anything but "No"), while shortcuts and latest-version default to
                // unchecked (only "Yes").
                ShowContextCheck.Checked = !String.Equals(us["[SETTINGS]DisplayContextLines"], "No");
                IncludeShortcutsCheck.Checked = String.Equals(us["[SEARCH]IncludeShortcuts"], "Yes");
                OnlyLatestVersionCheck.Checked = String.Equals(us["[SEARCH]LatestVersionsSearch"], "Yes");
                PartialMatchesCheck.Checked = !String.Equals(us["[SETTINGS]SearchPartialMatches"], "No");

                // Item values are empty for the system default or a "case,accent" pair such as
                // "CI,AI", which is what the save handler stores under SearchCollationRule.
                String separator = "{0} / {1}";
                SearchCollationDD.Items.Add(new ListItem(Resources.StringTable.GetString("USE_SYSTEM_DEFAULT"), String.Empty));
                SearchCollationDD.Items.Add(new ListItem( String.Format(separator, Resources.StringTable.GetString("CASE_SENSITIVE"), Resources.StringTable.GetString("ACCENT_SENSITIVE")),  "CS,AS"));
                SearchCollationDD.Items.Add(new ListItem(String.Format(separator, Resources.StringTable.GetString("CASE_INSENSITIVE"), Resources.StringTable.GetString("ACCENT_INSENSITIVE")), "CI,AI"));
                SearchCollationDD.Items.Add(new ListItem( String.Format(separator, Resources.StringTable.GetString("CASE_INSENSITIVE"), Resources.StringTable.GetString("ACCENT_SENSITIVE")), "CI,AS"));
                // With default collation on, the stored rule is ignored and the first item is
                // selected.
                if (us.Search_UseDefaultCollation)
                    SearchCollationDD.SelectedValue = String.Empty;
                else
                    SearchCollationDD.SelectedValue = us["[SETTINGS]SearchCollationRule"];

                // The flags are stored as a decimal integer; a missing key selects Text and
                // Fields, and a non-numeric value makes int.Parse throw.
                String searchStr = us.GetAttribute("[SEARCH]QuickSearchFlags");
                SearchTypeFlags defaultSearchFlags = (searchStr != null) ? (SearchTypeFlags)int.Parse(searchStr) : (SearchTypeFlags.Text | SearchTypeFlags.Fields);
                SearchTextCheck.Checked = (defaultSearchFlags & SearchTypeFlags.Text) > 0;
                SearchNameCheck.Checked = (defaultSearchFlags & SearchTypeFlags.Name) > 0;
                SearchFieldCheck.Checked = (defaultSearchFlags & SearchTypeFlags.Fields) > 0;
                SearchAnnotationCheck.Checked = (defaultSearchFlags & SearchTypeFlags.Annotations) > 0;

                //fuzzy search values
                String lastFuzzyByNumber = us["[SEARCH]Error"];
                String lastFuzzyByPercent = us["[SEARCH]AltError"];
                String searchType = us["[SEARCH]Option"];
                // No stored option means fuzzy search is on, by percentage.
                if (searchType == null)
                    searchType = FUZZY_BYPER;
                
                // Picks the mode whose radio button is selected: the option itself when fuzzy is
                // on, otherwise the remembered LastError, which also defaults to percentage. For
                // example, Option "0" with LastError "1" leaves fuzzy unchecked, Letters selected,
                // and FuzzyLetters showing the Error value.
                String lastError = searchType;
                if (searchType.Equals(FUZZY_NONE))
                {
                    FuzzyCheck.Checked = false;
                    lastError = us["[SEARCH]LastError"];
                    if (lastError == null)
                        lastError = FUZZY_BYPER;
                }
                else
                {
                    FuzzyCheck.Checked = true;
                }
                if (lastError.Equals(FUZZY_BYNUM))
                {
                    PercentButton.Checked = false;
                    // Letters mode: Error fills the letters box and AltError the percent box, with
                    // missing values falling back to 25 percent and 1 letter.
                    FuzzyPercent.Value = (lastFuzzyByPercent == null) ? "25" : lastFuzzyByPercent;
                    LettersButton.Checked = true;
                    FuzzyLetters.Value = (lastFuzzyByNumber == null) ? "1" : lastFuzzyByNumber;
                }
                else
                {
                    LettersButton.Checked = false;
                    // Percentage mode mirrors this: Error feeds the percent box and AltError the
                    // letters box.
                    FuzzyLetters.Value = (lastFuzzyByPercent == null) ? "1" : lastFuzzyByPercent;
                    PercentButton.Checked = true;
                    FuzzyPercent.Value = (lastFuzzyByNumber == null) ? "25" : lastFuzzyByNumber;
                }
            }
        }

        /// <summary>
        /// Writes each control's value back to the user settings of RepositoryName, and saves the
        /// quick-search definition.
        /// </summary>
        protected void SaveChangesButton_Click(object sender, EventArgs e)
        {
            ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
            UserSettings us = cm.GetUserSettings(cm.GetRepositoryByName(RepositoryName));

            // Set before any assignment; Update() is called once after all of them, at the end.
            us.WaitToUpdate = true;
            us["[SETTINGS]DisplayContextLines"] = ShowContextCheck.Checked ? "Yes" : "No";
            us["[SEARCH]IncludeShortcuts"] = IncludeShortcutsCheck.Checked ? "Yes" : "No";
            us["[SEARCH]LatestVersionsSearch"] = OnlyLatestVersionCheck.Checked ? "Yes" : "No";
            us["[SETTINGS]SearchPartialMatches"] = PartialMatchesCheck.Checked ? "Yes" : "No";

            // An empty value (the system default item) only sets UseDefaultCollation, so the
            // previously stored SearchCollationRule is left in place.
            string seachCollationRule = SearchCollationDD.SelectedValue;
            if (String.IsNullOrEmpty(seachCollationRule))
                us["[SETTINGS]UseDefaultCollation"] = "Yes";
            else
            {
                us["[SETTINGS]UseDefaultCollation"] = "No";
                us["[SETTINGS]SearchCollationRule"] = seachCollationRule;
            }

            // Saved through SearchService, separately from the user settings written here.
            SaveQuickSearch(); //save quick search check box

            //save fuzzy search
            int p = 25;
            // A "%" typed in the percent box is removed before parsing, so "30%" becomes "30";
            // text that still does not parse as an integer, such as "12.5", is replaced by the
            // defaults 25 and 1. The boxes' text is what is stored below.
            FuzzyPercent.Value = FuzzyPercent.Value.Replace("%", "");
            if (!Int32.TryParse(FuzzyPercent.Value, out p))
                FuzzyPercent.Value = "25"; //error checking should have prevented this
            int l = 1;
            if (!Int32.TryParse(FuzzyLetters.Value, out l))
                FuzzyLetters.Value = "1"; //error checking should have prevented this

            // With fuzzy on, the chosen mode's box goes to Error and the other to AltError. For
            // example, percent mode with boxes 30 and 2 stores Option "2", Error "30", AltError
            // "2" and LastError "2".
            if (FuzzyCheck.Checked)
            {
                //set percent option
                bool byPer = PercentButton.Checked;
                us["[SEARCH]Option"] = byPer ? FUZZY_BYPER : FUZZY_BYNUM;
                us["[SEARCH]Error"] = byPer ? FuzzyPercent.Value : FuzzyLetters.Value;
                us["[SEARCH]AltError"] = byPer ? FuzzyLetters.Value : FuzzyPercent.Value;
                us["[SEARCH]LastError"] = byPer ? FUZZY_BYPER : FUZZY_BYNUM;
            }
            else
            {
                // With fuzzy off, the mode to remember comes from the stored Option, or from
                // LastError if Option is missing or already "0"; null from both counts as
                // percentage.
                string lastError = us["[SEARCH]Option"];
                if ( (String.IsNullOrEmpty(lastError)) || (string.Equals(lastError, FUZZY_NONE)) )
                    lastError = us["[SEARCH]LastError"];
                bool byPer = (!String.Equals(lastError, FUZZY_BYNUM));
                string value = byPer ? us["[SEARCH]Error"] : us["[SEARCH]AltError"];
                string other = byPer ? us["[SEARCH]AltError"] : us["[SEARCH]Error"];
                // Both branches write Error and AltError back to the keys they were read from, so
                // only Option and LastError change and the values in the boxes are not stored.
                us["[SEARCH]Option"] = FUZZY_NONE;
                us["[SEARCH]Error"] = byPer ? value : other;
                us["[SEARCH]AltError"] = byPer ? other : value;
                us["[SEARCH]LastError"] = byPer ? FUZZY_BYPER : FUZZY_BYNUM;
            }
            us.Update();
        }

        /// <summary>
        /// Builds a SearchDefinition from the four search-type boxes and the custom quick-search
        /// boxes, then saves it for RepositoryName.
        /// </summary>
        private void SaveQuickSearch()
        {
            SearchDefinition sd = new SearchDefinition();
            sd.SearchText = this.SearchTextCheck.Checked ? "1" : "0";
            sd.SearchNames = this.SearchNameCheck.Checked ? "1" : "0";
            sd.SearchFields = this.SearchFieldCheck.Checked ? "1" : "0";
            sd.SearchAnnotations = this.SearchAnnotationCheck.Checked ? "1" : "0";

            // index numbers the check boxes from 0; past 31 boxes the shift count wraps, because
            // C# masks an int shift count to five bits.
            int index = 0;
            int flag = 0;

            //now for the custom search ids
            for (int i = 0; i < this.QuickSearchesSelection.Controls.Count; i++)
            {
                // Only CheckBox controls advance index, so the "<br>" literals between them do not
                // shift bit positions.
                if (QuickSearchesSelection.Controls[i] is CheckBox)
                {
                    CheckBox cb = ((CheckBox)QuickSearchesSelection.Controls[i]);
                    if (cb.Checked)
                    {
                        // Bit n stands for the n-th box, checked or not. For example, if the
                        // second and third of three boxes are checked, the mask is 6.
                        flag += (1 << index);
                    }
                    index++;
                }
            }

            //if nothing is checked (for some reason)
            sd.CustomItems = flag.ToString();
            // When no type and no custom search is selected, text search is switched on so the
            // saved definition never selects nothing.
            if (sd.CustomItems == "0" && !this.SearchTextCheck.Checked && !this.SearchNameCheck.Checked
                && !this.SearchFieldCheck.Checked && !this.SearchAnnotationCheck.Checked)
            {
                sd.SearchText = "1";
            }

            SearchService ss = new SearchService();
            ss.SaveSearch(RepositoryName, sd, true);
        }

        /// <summary>
        /// Cached in view state, so once set or computed it survives postbacks; otherwise it uses
        /// the logged-in repository, or the default one when none is logged in for this session,
        /// and caches the result.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (this.ViewState["RepositoryName"] != null)
                {
                    return(string) this.ViewState["RepositoryName"];
                }
                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                String repositoryName = cm.GetLoggedInRepositoryName();
                if (String.IsNullOrEmpty(repositoryName) || !ConnectionManager.IsLoggedIn(repositoryName, Session))
                {
                    repositoryName = cm.GetDefaultRepositoryName();
                }
                this.ViewState["RepositoryName"] = repositoryName;
                return repositoryName;
            }
            set
            {
                this.ViewState["RepositoryName"] = value;
            }
        }
    }
}
