/*
 * Builds the rename prompt shown for a new document, filling a text box with a proposed name and,
 * when blank-document auto-naming is on, an explanatory message. OnLoad reads the repository and
 * parent folder from the query string, then gets a default name and a suggestion as a pair. The
 * suggestion comes either from the caller's "suggestion" parameter or from GetSuggestedName.
 * GetSuggestedName reads ParentFolderID, so that property must be set before it is called.
 */
using System;
using System.Linq;
using System.Text;
using Obnevio.WebAccess.Common.Util;
using Web.Util;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web.UI.WebControls;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public class NewDocRenameDialog : DialogPage
    {
     
        /// <summary>
        /// Holds the raw "folID" query value as text; it is parsed to an int each time the folder
        /// is looked up.
        /// </summary>
        private string m_parentEntryId;
        private string m_RepositoryName;

        //Protected vars
        protected HtmlForm form1;
        protected HtmlGenericControl displayMsgDiv;
        protected Label displayMsg;
        protected TextBox tbNewName;

        //Properties
        public string ParentFolderID
        {
            get { return m_parentEntryId; }
            set { m_parentEntryId = value; }
        }
        public string RepositoryName
        {
            get { return m_RepositoryName; }
            set { m_RepositoryName = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            OKName = Obnevio.WebAccess.Resources.StringTable.GetString("OK");
            OKFunc = "OKClick";
            CloseFunc = "CloseClick";
            base.OnLoad(e);
            // These query values are read after base.OnLoad. A missing or non-numeric "folID"
            // makes int.Parse throw here, before any repository access.
            RepositoryName = Request.QueryString["r"];
            ParentFolderID = Request.QueryString["folID"];
            int parentFolderId = int.Parse(ParentFolderID);

            Pair<string, string> defaultAndSuggestion = null;
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase db = session.ConnectionManager.GetRepositoryByName(RepositoryName);
            Obnevio.WebAccess.Common.UserSettings.UserSettings curSettings = session.ConnectionManager.GetUserSettings(db);
            // With a caller-supplied suggestion, the folder is not asked for one; the pair's first
            // value is still the computed default, which is used in the message below.
            if (!string.IsNullOrEmpty(Request.QueryString["suggestion"]))
            {
                defaultAndSuggestion = new Pair<string, string>(GetDefaultName(curSettings), Request.QueryString["suggestion"]);
            }
            else
            {
                defaultAndSuggestion = GetSuggestedName(db, curSettings);
            }
            // The message appears only when the AutonameBlanks setting is exactly "Yes". The
            // "already exists" text is the default, replaced for an empty name (cannot be null) or
            // a whitespace-only or backslash-containing name (invalid characters).
            if (string.Equals(curSettings["[SETTINGS]AutonameBlanks"], "Yes")) 
            {      
                string errorMessage = Obnevio.WebAccess.Resources.StringTable.GetString("OBJECT_X_ALREADY_EXIST_IN_FOLDER_FORMATTER");
                if (String.IsNullOrEmpty(defaultAndSuggestion.First))
                {
                    errorMessage = Obnevio.WebAccess.Resources.StringTable.GetString("OBJECT_X_CANNOT_BE_NULL_STRING_FORMATTER");
                }
                else if (String.IsNullOrEmpty(defaultAndSuggestion.First.Trim()) || defaultAndSuggestion.First.Contains("\\"))
                {
                    errorMessage = Obnevio.WebAccess.Resources.StringTable.GetString("OBJECT_X_HAS_INVALID_CHARS_FORMATTER");
                }
                // Every message resource is a format string whose {0} receives the default name,
                // e.g. "New Document".
                displayMsg.Text = string.Format(errorMessage, defaultAndSuggestion.First);
                // An empty display value removes the hiding so the message div becomes visible.
                displayMsgDiv.Style.Add(HtmlTextWriterStyle.Display, "");
            }
            else
            {
                displayMsgDiv.Style.Add(HtmlTextWriterStyle.Display, "none");
            }
            // The box always gets the suggestion, never the raw default, whether or not the
            // message is shown.
            tbNewName.Text = defaultAndSuggestion.Second;
        }

        /// <summary>
        /// Returns the localized NEW_DOCUMENT text unless AutonameBlanks is "Yes" and
        /// AutonameDefDocName is non-empty, in which case that setting wins.
        /// </summary>
        protected string GetDefaultName(Obnevio.WebAccess.Common.UserSettings.UserSettings settings)
        {
            string defaultName = string.Empty;
            defaultName = Obnevio.WebAccess.Resources.StringTable.GetString("NEW_DOCUMENT");

            string settingDefaultName = string.Equals(settings["[SETTINGS]AutonameBlanks"], "Yes") ?
                    settings["[SETTINGS]AutonameDefDocName"] : null;
            if (!String.IsNullOrEmpty(settingDefaultName))
            {
                defaultName = settingDefaultName;
            }
            return defaultName;
        }

        /// <summary>
        /// Returns the pair (default name, the parent folder's suggestion built from that default),
        /// so the caller can report on the default while showing the suggestion.
        /// </summary>
        protected Pair<string, string> GetSuggestedName(LFDatabase db, Common.UserSettings.UserSettings curSettings)
        {
            // Get parent folder
            LFFolder parentFolder = (LFFolder)db.GetEntryByID(int.Parse(ParentFolderID));

            // Get name suggestion
            string suggested = String.Empty;
            string defaultName = GetDefaultName(curSettings);
            // The folder's own GetNameSuggestion produces the final name, with the default name as
            // its base.
            suggested = parentFolder.GetNameSuggestion(defaultName);
            return new Pair<string, string>(defaultName, suggested);
        }
    }
}
