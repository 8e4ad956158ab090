/*
 * Sets up the search-attributes dialog from the query string on each request. ProcessQueryString
 * reads the repository name, the search control name and the records-management flag. It rejects a
 * control name that holds any character other than letters, digits, comma, underscore or dollar.
 * Only on the first load does OnLoad check the server for the records management feature, fill the
 * filter-type drop-down, and turn the saved per-user search settings into a JavaScript array
 * literal exposed through SearchAttributeSettingsJS.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LFSO91Lib;

using Obnevio.WebAccess.Common.Util;
using System.Text.RegularExpressions;
using Obnevio.WebAccess.Common.UserSettings;

namespace Obnevio.WebAccess.Dialogs
{
    public class SearchAttributes : DialogPage
    {
        // true when records management options should be shown on start
        protected bool m_showRM = false;

        // true when the server has the records management feature
        protected bool m_hasRM = false;

        // true when the server is in NARA compliance mode
        protected bool m_isNARA = false;

        /// <summary>
        /// Repository name from the "r" query string value; set by ProcessQueryString before any
        /// repository lookup in OnLoad.
        /// </summary>
        protected string m_dbname = null;
        /// <summary>
        /// Raw "control" query string value, accepted only if it passes the character check in
        /// ProcessQueryString.
        /// </summary>
        protected string m_searchControl = null;

        protected HtmlForm form1;
        protected HtmlSelect FilterTypeDropDown;

        /// <summary>
        /// Exposed as JavaScript source text, so the default is the literal text null. It stays
        /// that way on postbacks, when records management options are requested, or when no
        /// settings are saved.
        /// </summary>
        private string m_searchAttributeSettingsJS = "null";
        public string SearchAttributeSettingsJS { get { return m_searchAttributeSettingsJS; } }

        public string RepositoryName
        {
            get
            {
                return m_dbname;
            }
        }

        /// <summary>
        /// ProcessQueryString must run before the first-load block, because that block looks up the
        /// repository by m_dbname and InitializeFilterTypeDropDown reads m_showRM.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            OKFunc = "OKClick";
            CancelFunc = "CancelClick";

            HelpFile = Common.Configuration.GetHelpUrl("#Searching.htm");
            base.OnLoad(e);

            UpdateInitializeScript();
            ProcessQueryString();

            if (!Page.IsPostBack)
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                session.StartGetSearchAttributesResult(m_dbname);
                LFDatabase db = session.ConnectionManager.GetRepositoryByName(m_dbname);

                ILFServer lfServer = db.Server as ILFServer;
                // Must be set before InitializeFilterTypeDropDown, which adds the records
                // management entry only when this is true. Fields are rebuilt on every request, so
                // on postbacks it stays false.
                m_hasRM = lfServer.HasFeature("Records Management");

                InitializeFilterTypeDropDown();

                ReadSelectedFilterSettings();
            }
        }

        protected void ProcessQueryString()
        {
            m_dbname = HttpContext.Current.Request.QueryString["r"];
            m_searchControl = HttpContext.Current.Request.QueryString["control"];

            // user could possibly inject script by changing searchControl to be something like
            // "searchControl1,function x() { alert('you just got hacked!') }"
            Regex re = new Regex(@"[^a-zA-Z0-9,_$]");
            // Any character outside letters, digits, comma, underscore and dollar fails the
            // request; for example "ctl1,alert(1)" is rejected for the parentheses. A missing
            // "control" value gives null, which Regex.IsMatch rejects with ArgumentNullException.
            if (re.IsMatch(m_searchControl))
            {
                throw new ArgumentException("Invalid search control name");
            }

            // Any non-empty "RM" value, even "0", turns the option on.
            m_showRM = !string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["RM"]);
        }

        private void ReadSelectedFilterSettings()
        {
            // When the dialog opens on records management, saved settings are not loaded and
            // SearchAttributeSettingsJS keeps its default.
            if (m_showRM)
                return;

            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase db = session.ConnectionManager.GetRepositoryByName(m_dbname);
            UserSettings settingsDb = session.ConnectionManager.GetUserSettings(db);
            string searchSettings = settingsDb["[WEBACCESS]SearchAttributes-Settings"];

            if (!String.IsNullOrEmpty(searchSettings))
            {
                // Each ';'-separated part becomes one quoted array element. For example "a;b"
                // gives ["a","b"], and a trailing ';' as in "a;b;" adds an empty "" element.
                string[] controls = searchSettings.Split(";".ToCharArray());
                this.m_searchAttributeSettingsJS = "[";
                for (int i = 0; i < controls.Length; i++)
                {
                    // Double quotes inside a part are backslash-escaped so they do not end the
                    // JavaScript string early.
                    this.m_searchAttributeSettingsJS += String.Format("\"{0}\",", controls[i].Replace("\"", "\\\""));
                }
                // Drops the comma left after the last element. Split always returns at least one
                // part, so at least one comma is there to remove.
                this.m_searchAttributeSettingsJS = this.m_searchAttributeSettingsJS.Substring(0, this.m_searchAttributeSettingsJS.Length - 1);
                this.m_searchAttributeSettingsJS += "]";
            }
        }

        private void InitializeFilterTypeDropDown()
        {
            // Item values are the strings "1", "2" and, with records management, "3".
            FilterTypeDropDown.Items.Add(new ListItem(Resources.StringTable.GetString("BASIC_SEARCH"), 1.ToString()));
            FilterTypeDropDown.Items.Add(new ListItem(Resources.StringTable.GetString("FIELDS"), 2.ToString()));

            if (m_hasRM)
            {
                FilterTypeDropDown.Items.Add(new ListItem(Resources.StringTable.GetString("RECORDS_MANAGEMENT"), 3.ToString()));

                if (m_showRM)
                {
                    // The records management item is the last one added, at index 2, so it is
                    // preselected. Without the feature, m_showRM does not change the selection.
                    FilterTypeDropDown.SelectedIndex = FilterTypeDropDown.Items.Count - 1;
                }
            }
        }
    }
}
