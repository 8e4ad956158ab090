/*
 * Prepares the dialog that imports an uploaded briefcase file into a repository folder. OnLoad
 * reads the repository name, the target folder or entry id and an upload token from the query
 * string, and checks that both ids are numeric. It then looks up the uploaded file's path. When a
 * path exists, it shows a cleaned-up display name and the destination folder path. It also lists
 * the writable volumes the user may use and restores the last volume the user picked. The getPath
 * and getVolumeCollection helpers each resolve the repository again from RepositoryName, so that
 * property must be set before they are called.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.Text;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    public class ImportBriefcase : DialogPage
    {
        /// <summary>
        /// These backing fields are plain members, not ViewState, so OnLoad fills them from the
        /// query string on every request.
        /// </summary>
        private string m_repositoryName = null;

        private string m_pathID = null;
        private string m_fullPath = null;

        private string m_fileToken = null;

        protected HtmlForm form1;
        protected TextBox InputNameTextBox;
        protected TextBox TextBoxFolder;
        protected Button Browse;
        protected DropDownList DropDownVolume;
        protected CheckBox cbMergeWithConflictedFolder;
        protected Label LabelStatus;
        protected ProgressBar pb1;

        /// <summary>
        /// Each double quote in the localized template is prefixed with a backslash, so a template
        /// containing "a" becomes \"a\".
        /// </summary>
        public string waitMsgFormatter = Regex.Replace(StringTable.GetString("WAITING_FOR_USER_TEMPLATE_MATCHES_FORMATTER"), "\"", "\\\"");

        public string RepositoryName
        {
            get { return m_repositoryName; }
            set { m_repositoryName = value; }
        }
        public string PathID
        {
            get { return m_pathID; }
            set { m_pathID = value; }
        }
        public string DestPath
        {
            get { return m_fullPath; }
            set { m_fullPath = value; }
        }
        public string FileToken
        {
            get { return m_fileToken; }
            set { m_fileToken = value; }
        }

        protected string hDirection;
        protected override void OnLoad(System.EventArgs e)
        {
            // Right-to-left languages offset the controls from the right edge, and all others from
            // the left edge.
            hDirection = StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";
            InputNameTextBox.Style[hDirection] = "70px";
            DropDownVolume.Style[hDirection] = "70px";

            Browse.Text = StringTable.GetString("BROWSE_EXPAND");
            LabelStatus.Text = StringTable.GetString("STATUS_PROMPT");

            OKName = StringTable.GetString("NEXT");
            OKFunc = "NextClick";
            CancelFunc = "CancelClick";
            CloseFunc = "CancelClick";
            ShowButtons = true;
            ShowCancel = true;

            // The base load runs before the query string is read. This method has no try/catch, so
            // parsing or lookup failures below propagate out of it.
            base.OnLoad(e);

            RepositoryName = Request.QueryString["RepositoryName"];

            PathID = Request.QueryString["FullPathID"];
            FileToken = Request.QueryString["FileToken"];

            // Both identifiers must be numeric.
            int.Parse(PathID);
            // Both parse results are thrown away; the calls only make a missing or non-numeric id
            // throw before any repository work.
            int.Parse(FileToken);

            // Only accept what we know as a valid repository. 
            // This will throw an exception if we pass a bogus repository name.
            LFSO91Lib.LFDatabase repository = ConnectionManager.GetConnectionManager(HttpContext.Current.Session).GetRepositoryByName(RepositoryName);
            // These two values appear only in the title, HTML-encoded, as the position of this
            // import within a batch.
            string curImp = Request.QueryString["CurImport"];
            string numImp = Request.QueryString["TotalNumImport"];
						
            this.cbMergeWithConflictedFolder.Text = GetString("MERGE_WHEN_IMPORTING_WITH_CONFLICTED_FOLDER");

            UploadManager um = UploadManager.Instance;
            string filePath = um.getFilePath(FileToken);

            // If the token has no stored path, the name, folder and volume controls are left
            // empty.
            if (!string.IsNullOrEmpty(filePath))
            {
                // extract the name and set it in the textbox
                string displayName = getDisplayName(filePath);
                InputNameTextBox.Text = displayName;

                // The name is cut to at most 65 characters for the title. The format places it
                // after the heading, followed by the counters: "heading : name (2/5)".
                string tempName = displayName.Substring(0, displayName.Length <= 65 ? displayName.Length : 65);
                Page.Title = String.Format("{0} : {3} ({1}/{2}) ", Obnevio.WebAccess.Resources.StringTable.GetString("IMPORT_BRIEFCASE"), HttpUtility.HtmlEncode(curImp), HttpUtility.HtmlEncode(numImp), HttpUtility.HtmlEncode(tempName));

                TextBoxFolder.Text = getPath(int.Parse(PathID));

                LFSO91Lib.ILFCollection volumes = getVolumeCollection();

                // The "-1" entry comes first and stands for using the parent folder's default
                // volume.
                DropDownVolume.Items.Add(new ListItem(StringTable.GetString("USE_PARENT_FOLDERS_DEFAULT_VOLUME_OPTION"), "-1"));
                foreach (LFSO91Lib.LFVolume volume in volumes)
                {
                    LFSO91Lib.LFEffectiveRights effectiveRights = volume.EffectiveRights;
                    // A volume is listed only if the user holds both the briefcase-access right
                    // and the folder-create right on it.
                    if (effectiveRights.get_HasRight(LFSO91Lib.Access_Right.BriefcaseAccess) 
                        && effectiveRights.get_HasRight(LFSO91Lib.Access_Right.FolderCreate)
                        )
                        DropDownVolume.Items.Add(new ListItem(volume.Name, volume.ID.ToString()));
                }
                
                ConnectionManager cManager = ConnectionManager.GetConnectionManager(Session);
                Common.UserSettings.UserSettings settings = cManager.GetUserSettings(repository);
                string prevVol = settings["[SETTINGS]ImportVolume"];
                if (prevVol != null)
                {
                    // The saved volume is preselected only if it is still among the listed values;
                    // otherwise the default first entry stays selected.
                    ListItem preSelection = this.DropDownVolume.Items.FindByValue(prevVol);
                    if (preSelection != null)
                        preSelection.Selected = true;
                }
            }
        }

        /// <summary>
        /// For a document or a shortcut, returns the path of the folder that contains it; for a
        /// folder, returns the folder's own path.
        /// </summary>
        protected string getPath(int id)
        {
            // Only accept what we know as a valid repository. 
            // This will throw an exception if we pass a bogus repository name.
            LFSO91Lib.LFDatabase repository = ConnectionManager.GetConnectionManager(HttpContext.Current.Session).GetRepositoryByName(RepositoryName);

            LFSO91Lib.ILFEntry entry = repository.GetEntryByID(id);

            if (entry.EntryType == LFSO91Lib.EntryType.DocumentType
                || entry.EntryType == LFSO91Lib.EntryType.ShortcutLink)
            {
                LFSO91Lib.ILFEntry parent = entry.ParentFolder as LFSO91Lib.ILFEntry;
                return parent.FullPath;
            }
            else
            {
                return entry.FullPath;
            }
        }

        /// <summary>
        /// Drops the extension and the first two underscore-separated parts, and keeps the rest
        /// joined by underscores. For example, "12_34_report_final.tif" becomes "report_final",
        /// while "a_b.tif" keeps "a_b" because it has only two parts.
        /// </summary>
        protected string getDisplayName(string filePath)
        {
            string displayFileName = Path.GetFileNameWithoutExtension(filePath);
            string[] splitFileName = displayFileName.Split(new char[] { '_' });

            if (splitFileName.Length > 2)
            {
                displayFileName = "";
                for (int i = 2; i < splitFileName.Length; i++)
                {
                    if (i > 2)
                        displayFileName += "_";
                    displayFileName += splitFileName[i];
                }
            }

            return displayFileName;
        }

        /// <summary>
        /// Returns the repository's writable volumes; OnLoad filters them further by access rights.
        /// </summary>
        protected LFSO91Lib.ILFCollection getVolumeCollection()
        {
            // Only accept what we know as a valid repository.
            // This will throw an exception if we pass a bogus repository name.
            LFSO91Lib.LFDatabase repository = ConnectionManager.GetConnectionManager(HttpContext.Current.Session).GetRepositoryByName(RepositoryName);

            return repository.GetWritableVolumes();
        }
    }
}
