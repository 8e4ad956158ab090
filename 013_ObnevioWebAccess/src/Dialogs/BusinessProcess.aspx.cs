/*
 * Builds the start business process dialog for one or more entries listed in the "eid" query
 * value. OnLoad picks the open tab and shows either the entry path and icons for one entry or a
 * shared caption for several. It then serializes the entry ids and the startable processes to JSON
 * strings that the page markup embeds for client script. Processes come from
 * BusinessProcessService and are limited to those that can start or are favorites, with favorites
 * first. RepositoryName lives in ViewState and must be set before CurrentDatabase is first read,
 * since the database is looked up by that name and then cached.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.Util;
using System.Web.Services;
using System.Web.Script.Serialization;
using LFSO91Lib;
using Obnevio.WebAccessHandlers;

namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// Business process dialog class
    /// </summary>
    public partial class BusinessProcess : DialogPage
    {
        protected string hDirection;

        protected string BusinessProcessArray { get; set; }
        protected string EntryIds { get; set; }
        protected string EntryPath { get; set; }
        protected string EntryPathForURLObj { get; set; }
        protected string noStartableBP { get; set; }
        protected bool isMultiEntry { get; set; }

        private int SelectedTab { get; set; }
        /// <summary>
        /// Returns the strings "true" or "false" rather than a bool so the value can be written
        /// straight into script.
        /// </summary>
        protected string Tab1Selected
        {
            get
            {
                return (SelectedTab == 1 ? "true" : "false");
            }
        }

        protected string Tab2Selected
        {
            get
            {
                return (SelectedTab == 2 ? "true" : "false");
            }
        }

        protected bool IsDirty
        {
            get
            {
                return (Request.QueryString["isDirty"] == "true");
            }
        }

        /// <summary>
        /// Serializing wraps the text in quotes and escapes quotes inside it; stripping the outer
        /// pair leaves text to paste inside a script string, e.g. Say "hi" becomes Say \"hi\".
        /// </summary>
        protected string RETIRED
        {
            get
            {
                //need to escape " and ' in LZ (file saved as ANSI). It is done by double quotificaiton with \.
                string suspendedString = new JavaScriptSerializer().Serialize(StringTable.GetString("RETIRED"));
                if (suspendedString.Length > 2)
                {
                    suspendedString = suspendedString.Substring(1, suspendedString.Length - 2);
                }
                return suspendedString;
            }
        }

        #region event

        // must set this before any button before pre render phase
        protected override void OnLoad(EventArgs e)
        {
            styleCss.Href = PATH_TO_WA_BASE + "/Assets/Styles.css";
            SelectedTab = 1;
            // Any tab value other than exactly "2", including none, leaves the first tab selected.
            if (Request.QueryString["tab"] == "2")
            {
                SelectedTab = 2;
            }

            HelpFile = Configuration.GetHelpUrl("#BusinessProcesses.htm");
            OKName = StringTable.GetString("START_BP");
            CancelName = StringTable.GetString("CLOSE");
            OKFunc = "OKClick";
            ShowOK = false;
            noStartableBP = StringTable.GetString("NO_STARTABLE_BUSINESS_PROCESS");

            base.OnLoad(e);
            RepositoryName = Request.QueryString["r"];
            EntryIds = Request.QueryString["eid"];
            hDirection = (StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left");

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            //when a single entry is selected:
            if (!Request.QueryString["eid"].Contains(',') && !Request.QueryString["eid"].Contains(';'))
            {
                ILFEntry entry = CurrentDatabase.GetEntryByID(Int32.Parse(Request.QueryString["eid"]));
                ILFEntry item = (entry.EntryType == EntryType.Shortcut) ? (entry as LFShortcut).EntryReferenced : entry;
                isMultiEntry = false;
                EntryPath = RepositoryName + item.FullPath;
                //set icon
                EntryIcon1.Attributes["src"] = "../" + Common.EntryHelper.GetIconPathFromEntry(Int32.Parse(Request.QueryString["eid"]), CurrentDatabase, Server);
                EntryIcon2.Attributes["src"] = "../" + Common.EntryHelper.GetIconPathFromEntry(Int32.Parse(Request.QueryString["eid"]), CurrentDatabase, Server);
            }
            else
            {
                EntryPath = StringTable.GetString("MULTIPLE_ENTRIES_SELECTED");
                // This raw caption is overwritten below by its HTML-encoded form.
                EntryPathLabel.Text = EntryPath;
                EntryIcon1.Attributes["Style"] = "display:none;";
                EntryIcon2.Attributes["Style"] = "display:none;";
                isMultiEntry = true;
            }
            EntryPathForURLObj = new JavaScriptSerializer().Serialize(EntryPath);
            // Strips the quotes the serializer adds, for the same script-string use as RETIRED.
            EntryPathForURLObj = EntryPathForURLObj.Substring(1, EntryPathForURLObj.Length - 2);
            // Ids become a JSON number array, e.g. "12,15;20" gives [12,15,20]; a non-numeric id
            // makes Int32.Parse throw.
            EntryIds = serializer.Serialize(Request.QueryString["eid"].Split(',', ';').Select(id => { return Int32.Parse(id); }));


            EntryPathLabel.Text = Server.HtmlEncode(EntryPath);
            EntryPathLabe2.Text = Server.HtmlEncode(EntryPath);

            BusinessProcessService bpService = new BusinessProcessService();
            Obnevio.WebAccessHandlers.BusinessProcess[] StartableBPs = bpService.GetStartableProcesses(RepositoryName, true)
                .Where(bp => bp.CanStart || bp.IsFavorite).ToArray();

            // If it's a favorite, put it at the top
            Array.Sort(StartableBPs, (left, right) =>
            {
                // Favorites sort before non-favorites; within each group names compare
                // case-insensitively in the current culture.
                if (left.IsFavorite !=right.IsFavorite)
                    return left.IsFavorite ? -1 : 1; 
                else // break tie with name
                    return String.Compare(left.Name, right.Name, StringComparison.CurrentCultureIgnoreCase);
            }); 

            // process instruction line breaks
            foreach (var bp in StartableBPs)
            {
                // Encoding first and then inserting the line breaks keeps the added tags from
                // being escaped; only CRLF pairs are converted.
                bp.Instructions = Server.HtmlEncode(bp.Instructions).Replace("\r\n", "<br />");
            }

            BusinessProcessArray = serializer.Serialize(StartableBPs);
            UpdateInitializeScript();


            history.RepoName = Request["r"];
            // The history control reads the entry id from "i", not from "eid".
            history.EntryId = int.Parse(Request["i"]);
            history.ImgPath = PATH_TO_WA_BASE + "/assets/images/";
        }

        #endregion event

        protected LFDatabase m_db = null;
        public LFDatabase CurrentDatabase
        {
            get
            {
                // Looked up once per page instance and cached; the name is HTML-decoded first.
                if (m_db == null)
                {
                    WebAccessSession session = WebAccessSession.GetSessionObject();
                    m_db = session.ConnectionManager.GetRepositoryByName(Server.HtmlDecode(RepositoryName), false);
                }
                return m_db;
            }
        }

        public string RepositoryName
        {
            // Stored in ViewState so it survives postbacks; reads as an empty string before it is
            // set.
            get { return ((ViewState["RepositoryName"] == null) ? "" : (string)ViewState["RepositoryName"]); }
            set { ViewState["RepositoryName"] = value; }
        }

        public void SaveValues()
        {
        }

        private UserSettings m_userSettings = null;
        public UserSettings UserSettings
        {
            get { return m_userSettings; }
            set { m_userSettings = value; }
        }
    }
}
