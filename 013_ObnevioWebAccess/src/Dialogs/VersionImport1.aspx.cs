/*
 * Handles the first step of importing a file as a new version of an existing document. OnLoad
 * reads the repository ("r"), entry ID ("i") and version flag ("v"). It resolves the entry,
 * following a document shortcut to its target, and keeps the parent folder path, escaped for
 * script, and the volume ID. BttnUpload_Click rejects briefcase files, stores any other posted
 * file in UploadManager and keeps the returned token. It then swaps the file picker for the
 * trimmed file name, the hidden token and a check image. FileType, FileExt and FileName look the
 * stored upload up by that token and return "0" until a file has been accepted.
 */
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// This files show if Import Version dialog was opend from version tab Import Version menu
    /// </summary>
    public class VersionImport1 : DialogPage
    {
        protected HtmlForm form1;
        protected CheckBox CheckBoxInclude;
        protected FileUpload FileUpload1;
        protected Button BttnHiddenUpload;
        protected Label LblMessage;
        protected Label LblType;
        protected LinkButton LinkRemove;
        protected Image StatusImage;
        protected Label LblToken;
        protected Label LblFileName;
        protected Label LabelStatus;
        protected Label LabelStatusMsg;
        protected ProgressBar pb1;
        protected TextBox Dummy1;

        public string RepositoryName;
        public int EntryID;
        public string FileToken;
        public string DestinationName;
        public string DestinationPath;
        /// <summary>
        /// Set in OnLoad when the "v" request value is present; it switches PageTitle and
        /// BriefcaseUploadError between their two wordings.
        /// </summary>
        public bool IsVersionControlVersion = false;
        public int VolumeID;

        public string FileType
        {
            get
            {
                // The file type is resolved with the user's "[OPTIONS]ImportConversionList"
                // setting for the current repository.
                if (this.FileToken != null)
                {
                    ConnectionManager connectionManager = WebAccessSession.GetSessionObject().ConnectionManager;
                    LFDatabase repo = connectionManager.GetRepositoryByName(RepositoryName);
                    Common.UserSettings.UserSettings settings = connectionManager.GetUserSettings(repo);
                    return UploadManager.Instance.getFileType(this.FileToken, settings["[OPTIONS]ImportConversionList"]);
                }
                // "0" marks that no file has been uploaded on this request yet.
                return "0";
            }
        }

        public string FileExt 
        {
            get
            {
                if (this.FileToken != null)
                {
                    return UploadManager.Instance.getFileExt(this.FileToken);
                }
                return "0";
            }
        }

        public string FileName
        {
            get
            {
                if (this.FileToken != null)
                {
                    return UploadManager.Instance.getFileNameWithoutExtension(this.FileToken);
                }
                return "0";
            }
        }

        public string PageTitle
        {
            get
            {
                if (this.IsVersionControlVersion)
                {
                    return StringTable.GetString("UPLOAD_NEW_VERSION");
                }
                else
                {
                    return StringTable.GetString("VERSION_IMPORT1_TITLE");
                }
            }
        }

        public string BriefcaseUploadError
        {
            get
            {
                if (this.IsVersionControlVersion)
                {
                    return GetString("CANNOT_SET_BRIEFCASE_AS_LATEST_DOCUMENT_VERSION_ERROR");
                }
                else
                {
                    return GetString("CANNOT_SET_BRIEFCASE_AS_LATEST_LINKED_GROUPS_VERSION_ERROR");
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            this.LabelStatus.Text = StringTable.GetString("STATUS_PROMPT");
            this.FileUpload1.ToolTip = StringTable.GetString("UPLOAD_FILE_TOOLTIP");
            // The HttpRequest indexer searches the query string, form, cookies and server
            // variables in turn, so these values can also arrive by POST.
            this.RepositoryName = this.Request["r"];
            // Convert.ToInt32 turns a missing "i" into 0 and throws FormatException on non-numeric
            // text.
            this.EntryID = Convert.ToInt32(this.Request["i"]);

            string versionStr = this.Request["v"];

            // Only the presence of "v" matters; its value is not used.
            this.IsVersionControlVersion = !string.IsNullOrEmpty(versionStr);

            LFDatabase repo = ConnectionManager.GetConnectionManager(this.Page.Session).GetRepositoryByName(RepositoryName);
            ILFEntry entry = repo.GetEntryByID(this.EntryID);
            // A document shortcut is replaced by the document it references, so the path and
            // volume below describe the real document.
            if (entry != null && entry.EntryType == Entry_Type.ET_DOCSHORTCUT)
            {
                entry = (entry as ILFShortcut).EntryReferenced;
            }
            LFDocument doc = (LFDocument)entry;
            // Escaped because the path is written into client script.
            DestinationPath = StringUtil.JsEscape(doc.ParentFolder.FullPath);
            VolumeID = doc.Volume.ID;

            // The OK button is labelled Next and calls OKClick, but buttons start hidden.
            this.OKFunc = "OKClick";
            this.OKName = StringTable.GetString("NEXT");
            this.ShowButtons = false; this.ShowCancel = false;
            base.OnLoad(e);
        }

        /// <summary>
        /// Function for uploading a file
        /// </summary>
        /// <param name="sender">Object that is sending the FireEvent</param>
        protected void BttnUpload_Click(object sender, EventArgs e)
        {
            //Checks if file is not null
            if ((FileUpload1.PostedFile != null) && (!String.IsNullOrEmpty(FileUpload1.PostedFile.FileName)))
            {
                UploadManager uploadMan = UploadManager.Instance;

                // FileUpload.FileName is the client-side file name; only its extension and base
                // name are used here.
                String myFile = FileUpload1.FileName;

                //Checks for file type of briefcase, challenge message if it is briefcase
                if (System.IO.Path.GetExtension(myFile).Equals(".lfb"))
                {
                    this.LblMessage.Text = BriefcaseUploadError;
                    this.LblMessage.CssClass = "FileUploadError";
                    this.LblMessage.Style.Add(HtmlTextWriterStyle.Display, "block");
                    LblMessage.Visible = true;
                    // Returning before put means no token is stored, so FileType, FileExt and
                    // FileName keep returning "0".
                    return;
                }

                //For other file types, process as usual
                this.FileToken = uploadMan.put(FileUpload1.PostedFile.InputStream, myFile, Session.SessionID);
                this.CheckBoxInclude.Checked = true;
                this.CheckBoxInclude.Visible = true;
                this.LblMessage.Text = System.IO.Path.GetFileNameWithoutExtension(myFile);
                //Trims title text if it's too long
                int maximumLength = 64;
                // Example: a 70-character name keeps its first 61 characters plus "...", giving
                // exactly 64 characters.
                if (this.LblMessage.Text.Length > maximumLength)
                    this.LblMessage.Text = this.LblMessage.Text.Substring(0, maximumLength - 3) + "...";

                this.LblMessage.CssClass = "File_Name";
                this.LblMessage.Visible = true;
                // Escaped for script use, like DestinationPath.
                this.DestinationName = StringUtil.JsEscape(System.IO.Path.GetFileNameWithoutExtension(myFile));
                this.LblFileName.Text = this.DestinationName;
                this.LblFileName.Visible = true;
                // Visible stays true so the label is rendered into the page, while the style keeps
                // it off screen.
                this.LblFileName.Attributes.Add("style", "display:none");
                // The token is rendered in the page under the File_Hash CSS class.
                this.LblToken.Text = this.FileToken;
                this.LblToken.CssClass = "File_Hash";
                this.LblToken.Visible = true;
                // The picker is hidden once a file is accepted, so this request shows one file.
                this.FileUpload1.Visible = false;
                this.StatusImage.Visible = true;
                this.StatusImage.ImageUrl = "../Assets/images/ImportDialog/check.gif";
                this.StatusImage.ToolTip = "";
                this.StatusImage.Width = 16;
                this.StatusImage.Height = 16;
                this.StatusImage.ImageAlign = ImageAlign.Top;
            }
            else
            {
                // Reached when nothing was posted or the posted file has an empty name.
                this.LblMessage.Text = StringTable.GetString("FILE_NOT_FOUND_ERROR");
                this.LblMessage.CssClass = "FileUploadError";
                this.LblMessage.Style.Add(HtmlTextWriterStyle.Display, "block");
                LblMessage.Visible = true;
            }
        }
    }
}
