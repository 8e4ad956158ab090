/*
 * Prepares the import dialog for one uploaded file bound for a repository folder, either as a new
 * document or as a new version of an existing document. OnLoad reads the query string and user
 * settings, finds the uploaded file by its token or by a temp-directory path, and works out the
 * file's type. It then fills the name, folder, volume, template, classification and version
 * controls in a fixed order, because later helpers read DocumentType, IsOutlookMsg and PathID set
 * by earlier steps. For .msg files it opens the message, lists its attachments and builds template
 * field values, which it writes into the page as a script variable. The public properties pass the
 * computed state to the page, some of it HTML-encoded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Security.Permissions;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.OutlookStorage;
using Obnevio.WebAccess.Common.Controls.Metadata;

using Recipient = Obnevio.WebAccess.Common.OutlookStorage.Recipient;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// Dialog page for one file of a possibly multi-file import; each file gets its own load, with
    /// CurImport and TotalNumImport giving its position in the batch.
    /// </summary>
    public class ImportDocument : DialogPage
    {
        /// <summary>
        /// Backing state taken from the query string, user settings and repository lookups during
        /// OnLoad and read back through the public properties below.
        /// </summary>
        private string m_repositoryName;
        private string m_pathID;
        private string m_fullPath;
        private string m_fileToken;
        private string m_fileName;
        private string m_defaultTemplateId;
        /// <summary>
        /// Holds the string "True" once a file path is present; it stays null otherwise.
        /// </summary>
        private string m_showMetadata;
        private bool m_showGeneralTab;
        private bool m_showFieldsTab;
        private bool m_showTagsTab;
        private bool m_showVersionsTab;
        /// <summary>
        /// Zero means no check-in source; OnLoad may replace it with m_newVersionEntryId when that
        /// document is checked out by the current user.
        /// </summary>
        private int m_checkInSrcID;
        /// <summary>
        /// A value above zero switches the dialog into new-version mode: name, volume and folder
        /// are locked and the versions tab is shown.
        /// </summary>
        private int m_newVersionEntryId;
        private int m_prevEntryID;
        private string m_documentType;
        /// <summary>
        /// Filled from the FileExt query value or, failing that, from the last four characters of
        /// the file path; IsPDF and IsZIP read it.
        /// </summary>
        private string m_fileExt;
        private bool m_showDistList;
        private bool m_showAttachOptions;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Literal OriginalName;
        protected System.Web.UI.WebControls.TextBox InputNameTextBox;
        protected System.Web.UI.WebControls.TextBox TextBoxFolder;
        protected System.Web.UI.WebControls.Button Browse;
        protected System.Web.UI.WebControls.DropDownList DropDownVolume;
        protected System.Web.UI.WebControls.CheckBox generateText;
        protected System.Web.UI.WebControls.CheckBox GeneratePages;
        protected System.Web.UI.HtmlControls.HtmlGenericControl VersSection;
        protected System.Web.UI.WebControls.DropDownList VersClassLevelSelect;
        protected Obnevio.WebAccess.Common.Controls.Metadata.MetadataCoordinator newDocumentMetadataControl;
        protected Obnevio.WebAccess.Common.Controls.Metadata.FieldControl newDocumentFieldsControl;
        protected System.Web.UI.WebControls.Literal emailMetadata;
        protected Obnevio.WebAccess.Common.Controls.Metadata.TagsControl newDocumentTagsControl;
        protected Obnevio.WebAccess.Controls.VersionDetailsEditor VersionDetailsEditor;
        protected System.Web.UI.WebControls.CheckBox signDocument;
        protected Obnevio.WebAccess.Common.Controls.OutlookImportAttachments AttachmentsList;
        protected Obnevio.WebAccess.Common.Controls.OutlookImportDistributionList DistributionList;
        protected System.Web.UI.WebControls.Label LabelStatus;
        protected System.Web.UI.WebControls.Label LabelStatusMsg;
        protected ProgressBar pb1;
        protected System.Web.UI.WebControls.CheckBox EachDocCheckBox;
        private string m_defaultDocumentName = string.Empty;
        private string m_nameSuggestion = string.Empty;
        private string m_parentPath = string.Empty;
        /// <summary>
        /// Starts true and is cleared only by AddCurrentVersionInfo when no new-version entry is
        /// given.
        /// </summary>
        private bool m_showVersionControl = true;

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

        /// <summary>
        /// Returns the HTML-encoded token; the raw value stays in m_fileToken, which OnLoad uses to
        /// look up or build the file path.
        /// </summary>
        public string FileToken
        {
            get { return HttpUtility.HtmlEncode(m_fileToken); }
            set { m_fileToken = value; }
        }

        /// <summary>
        /// Returns the HTML-encoded name, while the raw m_fileName is what OnLoad joins into the
        /// temp-directory path.
        /// </summary>
        public string FileName
        {
            get { return HttpUtility.HtmlEncode(m_fileName); }
            set { m_fileName = value; }
        }

        /// <summary>
        /// Attribute-encoded on every read, so the stored value is never altered; only the returned
        /// copy is encoded.
        /// </summary>
        public string defaultDocumentName
        {
            get { return HttpUtility.HtmlAttributeEncode(m_defaultDocumentName); }
            set { m_defaultDocumentName = value; }
        }

        public string nameSuggestion
        {
            get { return m_nameSuggestion; }
            set { m_nameSuggestion = value; }
        }

        public string parentPath
        {
            get { return HttpUtility.HtmlAttributeEncode(m_parentPath); }
            set { m_parentPath = value; }
        }

        public string defaultTemplateId
        {
            get { return m_defaultTemplateId; }
            set { m_defaultTemplateId = value; }
        }

        /// <summary>
        /// Same value as PathID, which OnLoad has already turned from a document or shortcut ID
        /// into its parent folder's ID.
        /// </summary>
        public string parentEntryId
        {
            get { return PathID; }
        }

        public string showMetadata
        {
            get { return m_showMetadata; }
        }

        public bool ShowGeneralTab
        {
            get { return m_showGeneralTab; }
        }

        public bool ShowFieldsTab
        {
            get { return m_showFieldsTab; }
        }

        public bool ShowTagsTab
        {
            get { return m_showTagsTab; }
        }

        public bool ShowVersionsTab
        {
            get { return m_showVersionsTab; }
        }

        public int CheckInSourceID
        {
            get { return m_checkInSrcID; }
        }

        public int NewVersionEntryId
        {
            get { return m_newVersionEntryId; }
        }

        public int PreviousEntryID
        {
            get { return m_prevEntryID; }
        }

        public string DocumentType
        {
            get { return m_documentType; }
            set { m_documentType = value; }
        }

        public string FileExt
        {
            get { return m_fileExt; }
        }

        public string IsPDF
        {
            // Returns the text "true" or "false" rather than a bool; SetIFilterTBStyle turns it
            // back into a bool with bool.Parse. The comparison lowercases the extension, so ".PDF"
            // also yields "true".
            get 
            {
                if (string.IsNullOrEmpty(m_fileExt)) return "false";
                if (m_fileExt.ToLower() != ".pdf") return "false";
                return "true"; 
            }
        }

        public string IsZIP
        {
            // Same pattern as IsPDF for ".zip"; a null or empty extension gives "false".
            get
            {
                if (string.IsNullOrEmpty(m_fileExt)) return "false";
                if (m_fileExt.ToLower() != ".zip") return "false";
                return "true";
            }
        }

        public bool IsOutlookMsg { get; set; }

        /// <summary>
        /// Set in OnLoad when the DoDROEMDFs setting is "Yes" or "True" in any letter case; any
        /// other value, including a missing one, leaves it false.
        /// </summary>
        public bool EnableDoDROEMDFs { get; set; }

        public string MsgTemplateName { get; set; }

        /// <summary>
        /// Builds a JSON array of the IDs of the message-import template's fields whose
        /// MsgImp_Field_&lt;name&gt; setting parses to a nonzero number, e.g. fields 12 and 15
        /// mapped to codes 7 and 8 give "[12,15]". A missing repository name, repository or
        /// template setting, or any exception during the lookup, yields "[]".
        /// </summary>
        public string MsgTemplateDROEMDFFieldIds
        {
            get
            {
                try
                {
                    if (!string.IsNullOrEmpty(this.RepositoryName))
                    {
                        WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();
                        LFSO91Lib.LFDatabase repo = webAccessSession.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                        if (repo != null)
                        {
                            UserSettings usettings = webAccessSession.ConnectionManager.GetUserSettings(repo);
                            string msgTemp = usettings["[SETTINGS]MsgImp_Template"];
                            if (!string.IsNullOrEmpty(msgTemp))
                            {
                                LFSO91Lib.ILFTemplate msgTempILF = repo.GetTemplateByName(msgTemp);
                                // get fields
                                List<int> droeFields = new List<int>();
                                foreach (LFSO91Lib.ILFTemplateField templateField in msgTempILF)
                                {
                                    int temp = 0;
                                    // A setting that is missing or not a number makes TryParse
                                    // return 0, so that field is left out of the array.
                                    int.TryParse(usettings[string.Format("[SETTINGS]MsgImp_Field_{0}", templateField.Name)], out temp);
                                    if (temp != 0)
                                    {
                                        droeFields.Add(templateField.ID);
                                    }
                                }
                                System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                                string output = serializer.Serialize(droeFields.ToArray());
                                return output;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                return "[]";
            }
        }

        public bool ShowDistList
        {
            get { return m_showDistList; }
            set { m_showDistList = value; }
        }

        public bool ShowAttachOptions
        {
            get { return m_showAttachOptions; }
            set { m_showAttachOptions = value; }
        }

        public bool ShowVersionControl
        {
            get { return m_showVersionControl; }
            set { m_showVersionControl = value; }
        }

        public bool CanWriteMetadata { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            // Captions and dialog-button wiring are set before base.OnLoad runs, and so is
            // RepositoryName on the two list controls.
            Browse.Text = StringTable.GetString("BROWSE_EXPAND");
            generateText.Text = StringTable.GetString("GENERATE_SEARCHABLE_TEXT");
            GeneratePages.Text = StringTable.GetString("GENERATE_OBNEVIO_PAGES");
            LabelStatus.Text = StringTable.GetString("STATUS_PROMPT");
            EachDocCheckBox.Text = StringTable.GetString("BATCH_IMPORT");

            this.OKName = StringTable.GetString("NEXT");
            this.OKFunc = "NextClick";
            this.CancelFunc = "CancelClick";
            this.CloseFunc = "CancelClick";
            this.ShowButtons = true;
            this.ShowCancel = true;
            this.HelpFile = Configuration.GetHelpUrl("#Create%20Documents%20by%20Importing.htm");

            this.RepositoryName = Request.QueryString["RepositoryName"];
            DistributionList.RepositoryName = this.RepositoryName;
            AttachmentsList.RepositoryName = this.RepositoryName;

            base.OnLoad(e);
            
            form1.Style.Add(HtmlTextWriterStyle.Width, GetString("_IMPORT_DOCUMENT_DIALOG_FORM_WIDTH"));

            // getPathID needs RepositoryName already set, because it looks the entry up in that
            // repository.
            PathID = getPathID(Request.QueryString["FullPathID"]);
            FileToken = Request.QueryString["FileToken"];
            m_fileExt = Request.QueryString["FileExt"];
            FileName = Request.QueryString["FileName"];
            // TryParse leaves each of these three IDs at 0 when its query value is missing or not
            // numeric; the code below treats 0 as "not given".
            int.TryParse(Request.QueryString["CISrcID"], out m_checkInSrcID);
            int.TryParse(Request.QueryString["NewVerEnId"], out m_newVersionEntryId);
            int.TryParse(Request.QueryString["PrevEntryID"], out m_prevEntryID);


            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();
            Repository   repo = webAccessSession.ConnectionManager.GetRepositoryByNameEx(this.RepositoryName);
            LFSO91Lib.LFDatabase   db   = repo.DB;
            LFSO91Lib.LFConnection conn = repo.Conn;

            UserSettings userSettings = webAccessSession.ConnectionManager.GetUserSettings(db);

            // override check-in source ID if needed
            if (m_checkInSrcID == 0 && m_newVersionEntryId > 0)
            {
                try
                {
                    LFSO91Lib.ILFDocument child = (LFSO91Lib.ILFDocument) db.GetEntryByID(m_newVersionEntryId);
                    if (child.IsCheckedOutByMe)
                    {
                            m_checkInSrcID = m_newVersionEntryId;
                    }
                }
                catch( Exception ){}
            }

            generateText.Checked = userSettings.ExtractEdocText;
            GeneratePages.Checked = userSettings.ImportPdfPages;
            // The setting is read twice, once for each accepted spelling; both compares ignore
            // case.
            EnableDoDROEMDFs = string.Equals(userSettings["[SETTINGS]DoDROEMDFs"], "Yes", StringComparison.InvariantCultureIgnoreCase) || string.Equals(userSettings["[SETTINGS]DoDROEMDFs"], "True", StringComparison.InvariantCultureIgnoreCase);
            MsgTemplateName = userSettings["[SETTINGS]MsgImp_Template"];

            string curNum = Request.QueryString["CurImport"];
            string totalNumImport = Request.QueryString["TotalNumImport"];
            // int.Parse throws if TotalNumImport is missing or not numeric. With a single file the
            // batch check box is hidden.
            if (int.Parse(totalNumImport) < 2) { EachDocCheckBox.Visible = false; }

            UploadManager manager = UploadManager.Instance;
            // A token the upload manager knows gives the path directly. Otherwise the path is
            // rebuilt as <temp dir>/di_<token>_<name>, and IsPathInDirectory rejects it with HTTP
            // 400 if the combined name resolves outside the temp directory, for example through
            // ".." segments.
            string filePath = manager.getFilePath(m_fileToken);
            if (filePath == null)
            {
                string saveDirectory = this.getSaveDirectory();
                filePath = Path.Combine(saveDirectory, "di_" + this.m_fileToken + "_" + this.m_fileName);
                if (!IsPathInDirectory(filePath, saveDirectory))
                {
                    throw new HttpException(400, "Invalid file name.");
                }
            }

            signDocument.Text = StringTable.GetString("SIGN_DOCUMENT");

            // Fallback extension from the path: the last four characters are used only if they
            // start with a dot, so "x.pdf" gives ".pdf" while "x.docx" gives "docx" and the
            // extension stays empty. A path shorter than four characters throws, and the empty
            // catch leaves the extension unset.
            if (string.IsNullOrEmpty(this.m_fileExt))
            {
                try
                {
                    // get file extension
                    string f = filePath.Substring(filePath.Length-4);
                    bool startWithDot = f.StartsWith(".");
                    this.m_fileExt = startWithDot ? f : this.m_fileExt;
                }
                catch {}
            }

            if (string.IsNullOrEmpty(this.RepositoryName)) { throw new Exception("B"); }

            if (!string.IsNullOrEmpty(filePath))
            {
                if( string.Equals(Path.GetExtension(filePath), ".msg", StringComparison.InvariantCultureIgnoreCase) )
                {
                    EachDocCheckBox.Text = StringTable.GetString("BATCH_IMPORT_MESSAGE_FILES");
                }


                // DocumentType must be set here, because getDisplayName, getTruncatedFileName,
                // getImportFileNameSuggestion and SetIFilterTBStyle all branch on it.
                string retainedExts = userSettings["[OPTIONS]ImportConversionList"];
                this.DocumentType = FileImportType.getDocumentType(filePath, retainedExts);

                if( string.IsNullOrEmpty(this.RepositoryName) ) { throw new Exception("C"); }
                // Must run before getImportFileNameSuggestion, which reads the IsOutlookMsg flag
                // this call sets.
                processOutlookMsg(filePath);

                string displayName = getDisplayName(filePath, userSettings);
                string truncated = getTruncatedFileName(totalNumImport, displayName, userSettings );
                
                m_nameSuggestion = getImportFileNameSuggestion(db, userSettings, displayName);
                InputNameTextBox.Text = m_nameSuggestion;
                // Names over 28 characters are cut to 25 plus "...", so a 30-character name shows
                // as 28 characters inside the quotes.
                if (displayName.Length > 28)
                {
                    OriginalName.Text = "\"" + displayName.Substring(0, 25) + "...\"";
                }
                else
                {
                    OriginalName.Text = "\"" + displayName + "\"";
                }
                    
                
                // The format skips index 0 in the brackets: the title reads "<IMPORTING text>
                // [<truncated name>] (<current>/<total>)", for example "(2/5)".
                this.Page.Title = string.Format("{0} [{3}] ({1}/{2})", StringTable.GetString("IMPORTING"), curNum, totalNumImport, truncated);
                TextBoxFolder.Text = getFullPathString(int.Parse(PathID));

                // The volume list and default template come before AddCurrentVersionInfo, which
                // may add the document's own volume and select it, overriding the saved default.
                PopulateVolumeDropdown(db, userSettings);
                SetDefaultTemplate(db, userSettings); 
                
                m_showMetadata = "True";
                // New-version mode always opens the versions tab. Otherwise a missing DefaultTab
                // opens General, and a given value picks general, fields or tags in any case; an
                // unknown value leaves all three tab flags false.
                if (NewVersionEntryId > 0)
                {
                    m_showVersionsTab = true;
                }
                else
                {
                    m_showGeneralTab = String.IsNullOrEmpty(Request.QueryString["DefaultTab"]);
                    if (!m_showGeneralTab)
                    {
                        m_showGeneralTab = (String.Equals(Request.QueryString["DefaultTab"].ToLower(), "general"));
                        m_showFieldsTab = (String.Equals(Request.QueryString["DefaultTab"].ToLower(), "fields"));
                        m_showTagsTab = (String.Equals(Request.QueryString["DefaultTab"].ToLower(), "tags"));
                    }
                }

                // Classification levels are filled from the parent folder first; in new-version
                // mode AddCurrentVersionInfo then replaces the selection with the document's own
                // level when it has one.
                LFSO91Lib.LFFolder parent = db.GetEntryByID(Convert.ToInt32(parentEntryId)) as LFSO91Lib.LFFolder;
                this.PopulateClassificationLevels(parent);

                SetIFilterTBStyle(repo);
 
                AddCurrentVersionInfo(db);
            }
        }

        private string getSaveDirectory()
        {
            return Obnevio.WebAccess.Common.Configuration.GetTempDirectoryPath();
        }

        /// <summary>
        /// Resolves both paths to full form and checks that the file path begins with the directory
        /// plus a trailing separator, ignoring case. The added separator stops "C:\temp" from
        /// matching "C:\temp2\file". An empty directory means the current directory.
        /// </summary>
        private static bool IsPathInDirectory(string path, string directory)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private void processOutlookMsg(string filePath)
        {
            // Writes a script that sets emailMetadata to null up front, so the page gets the
            // variable even for non-message files or when reading the message fails.
            emailMetadata.Text = @"<script>emailMetadata = null;</script>";

            List<string> attachNames = new List<string>();
            if (String.Equals(Path.GetExtension(filePath), ".msg", StringComparison.InvariantCultureIgnoreCase))
            {
                // Exceptions are swallowed. Flags set before a failure stay set: IsOutlookMsg can
                // be true while ShowDistList stays false, and the distribution list is then hidden
                // below.
                try
                {
                    Message msg = new Message(filePath);
                    if (msg != null)
                    {
                        string from = msg.From;

                        if (msg.AllAttachments.Count > 0)
                        {
                            ShowAttachOptions = true;
                            // Attachment options
                            foreach (IGenericAttachment attachment in msg.AllAttachments)
                            {
                                // Show attachment option
                                attachNames.Add(Path.GetFileName(attachment.Filename));
                            }
                        }

                        IsOutlookMsg = true;

                        // GetEmailMetadataInfo returns null when no message-import template is
                        // configured, and the script keeps emailMetadata null in that case.
                        MetadataInfo outlookMetaInfo = GetEmailMetadataInfo(msg);
                        if (outlookMetaInfo != null)
                        {
                            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                            emailMetadata.Text = string.Format(@"<script>{0} = {1};</script>", "emailMetadata", serializer.Serialize(outlookMetaInfo));
                        }

                        msg.Dispose();
                        ShowDistList = true;
                    }
                }
                catch (Exception)
                {
                }
            }
            // The repository name is passed to both list controls again here, and their visibility
            // depends on the two flags set by the message-reading block above.
            if (string.IsNullOrEmpty(this.RepositoryName)) { throw new Exception("D"); }
            DistributionList.RepositoryName = this.RepositoryName;
            AttachmentsList.RepositoryName = this.RepositoryName;

            if (ShowDistList == false)
            {
                DistributionList.Visible = false;
            }

            if (ShowAttachOptions)
            {
                AttachmentsList.AttachmentList = attachNames.ToArray();
            }
            else 
            {
                AttachmentsList.Visible = false; 
            }
        }

        /// <summary>
        /// Maps each field of the configured message-import template to a message property using
        /// the numeric MsgImp_Field_&lt;name&gt; setting, then sizes the value to fit the field. A
        /// field whose code is 0 or unknown is still added, with a null value.
        /// </summary>
        private MetadataInfo GetEmailMetadataInfo(Message msg)
        {
            // check if we should populate metadata
            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();
            LFSO91Lib.LFDatabase db = webAccessSession.ConnectionManager.GetRepositoryByName(this.RepositoryName);
            UserSettings usettings = webAccessSession.ConnectionManager.GetUserSettings(db);
            string msgTemp = usettings["[SETTINGS]MsgImp_Template"];
            if (string.IsNullOrEmpty(msgTemp))
            {
                return null;
            }

            // Found template to use
            LFSO91Lib.ILFTemplate msgTempILF = db.GetTemplateByName(msgTemp);
            MetadataInfo metaInfo = new MetadataInfo();
            metaInfo.AllowTemplateChange = true;
            metaInfo.isTemplateConflicted = false;
            metaInfo.templateId = msgTempILF.ID;
            metaInfo.supplementalFields = new EntryFieldValue[0];

            List<EntryFieldValue> fields = new List<EntryFieldValue>();

            // Copies the mail settings' web-service location, user and password onto the message
            // before any recipient or sender property is read.
            IConfiguration temp = Configuration.GetConfiguration();
            msg.wsLocation = temp.MailSettings.EWSUrl;
            msg.wsUser = temp.MailSettings.EWSUser;
            msg.wsPass = temp.MailSettings.EWSPassword;
            if (string.Equals(usettings["[SETTINGS]AllowEXAddress"], "true", StringComparison.InvariantCultureIgnoreCase))
            {
                msg.AllowEXAddress = true;
            }

            // Field assignments
            foreach (LFSO91Lib.ILFTemplateField msgField in msgTempILF)
            {
                int assignment = 0;
                int.TryParse(usettings[string.Format("[SETTINGS]MsgImp_Field_{0}", msgField.Name)], out assignment);
                object fieldVal = null;
                // A property that throws while being read leaves fieldVal null for that field
                // instead of stopping the loop.
                try
                {
                    switch (assignment)
                    {
                        case 1: // from
                            fieldVal = msg.From;
                            break;
                        case 2: // From msg
                            fieldVal = msg.FromEmail;
                            break;
                        case 3: // to
                            // Only recipients of type To are collected, joined by commas by
                            // display name, e.g. "Ann Lee,Bo Chen".
                            List<string> to = new List<string>();
                            foreach (Recipient recep in msg.Recipients)
                            {
                                if (recep.Type == Obnevio.WebAccess.Common.OutlookStorage.RecipientType.To)
                                    to.Add(recep.DisplayName);
                            }
                            fieldVal = string.Join(",", to.ToArray());
                            break;
                        case 4: // cc
                            fieldVal = msg.RecipientsCC;
                            break;
                        case 5: // bcc
                            fieldVal = msg.RecipientsBCC;
                            break;
                        case 6: // send to
                            string receiveEmail = msg.ReceivedByEmail;
                            fieldVal = receiveEmail;
                            break;
                        case 7: // subject
                            fieldVal = msg.Subject;
                            break;
                        case 8: // sent date
                            fieldVal = msg.TimeSent;
                            break;
                        case 9: // received date
                            fieldVal = msg.TimeReceived;
                            break;
                        case 10: // priority
                            // When XPriority is missing or not numeric, TryParse overwrites the 3
                            // with 0. That value, like 3, maps to NORMAL in getPriorityString.
                            int priority = 3;
                            int.TryParse(msg.XPriority, out priority);
                            fieldVal = this.getPriorityString(priority);
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception)
                {
                }

                if (msgField.MultiValued)
                {
                    // to, cc, bcc
                    if ((assignment == 3 || assignment == 4 || assignment == 5) && fieldVal != null)
                    {
                        string[] recpParts = fieldVal.ToString().Split(";,".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        if (recpParts != null)
                        {
                            for (int i = 0; i < recpParts.Length; i++)
                            {
                                recpParts[i] = recpParts[i].Trim();

                                if (msgField.Type == LFSO91Lib.Field_Type.FT_STRING)
                                {
                                    if (msgField.Size < recpParts[i].Length)
                                    {
                                        recpParts[i] = recpParts[i].Substring(0, msgField.Size);
                                    }
                                }
                            }
                        }
                        fieldVal = recpParts;
                    }
                    else
                    {
                        if (fieldVal != null && msgField.Type == LFSO91Lib.Field_Type.FT_STRING)
                        {
                            if (msgField.Size < fieldVal.ToString().Length)
                            {
                                fieldVal = fieldVal.ToString().Substring(0, msgField.Size);
                            }
                        }
                        fieldVal = new object[] { fieldVal };
                    }
                }
                else
                {
                    // Single-valued string fields are cut to Size as well; with Size 10, the
                    // subject "Quarterly results" becomes "Quarterly ".
                    if (fieldVal != null && msgField.Type == LFSO91Lib.Field_Type.FT_STRING)
                    {
                        if (msgField.Size < fieldVal.ToString().Length)
                        {
                            fieldVal = fieldVal.ToString().Substring(0, msgField.Size);
                        }
                    }
                }

                EntryFieldValue fieldValue = new EntryFieldValue(
                    msgField.Name,
                    msgField.ID,
                    false,
                    true,
                    fieldVal,
                    msgField.Type,
                    true,
                    true,
                    null,
                    null);
                fields.Add(fieldValue);
            }

            metaInfo.templateFields = fields.ToArray();

            return metaInfo;
        }

        /// <summary>
        /// Only 1 and 5 have their own strings; every other number, including 0 from a failed
        /// parse, gives NORMAL.
        /// </summary>
        private string getPriorityString(int priority)
        {
            switch (priority)
            {
                case 1:
                    return StringTable.GetString("HIGH");
                case 5:
                    return StringTable.GetString("LOW");
                default:
                    return StringTable.GetString("NORMAL");
            }
        }

        /// <summary>
        /// In new-version mode the name, volume and folder are fixed to the existing document's
        /// values and locked. The version comment comes from the query string, or else from the
        /// document's lock when the current user owns it. Metadata editing depends on the
        /// document's FL right. For new documents, version controls are hidden and metadata writing
        /// is allowed.
        /// </summary>
        private void AddCurrentVersionInfo(LFSO91Lib.LFDatabase lfdb)
        {
            if (NewVersionEntryId > 0)
            {
                LFSO91Lib.ILFDocument doc = lfdb.GetEntryByID(NewVersionEntryId) as LFSO91Lib.ILFDocument;

                InputNameTextBox.Enabled = false;
                InputNameTextBox.Text = doc.Name;

                // The volume ID is used as the list value. If the document's volume is not among
                // the writable volumes that PopulateVolumeDropdown added, it is appended so that
                // SelectedValue can find it.
                string volName = ((LFSO91Lib.ILFVolume)doc.Volume).ID.ToString();
                ListItem item = DropDownVolume.Items.FindByValue(volName);
                if (item == null)
                {
                    DropDownVolume.Items.Add(new ListItem(doc.Volume.Name, volName));
               } 

                DropDownVolume.SelectedValue = volName;
                
                DropDownVolume.Enabled = false;
                TextBoxFolder.Enabled = false;
                Browse.Visible = false;

                // current classification level
                if (doc.ClassificationLevel > 0)
                {
                    // SelectedValue needs a matching item. PopulateClassificationLevels adds items
                    // only when VersSection is shown.
                    VersClassLevelSelect.SelectedValue = doc.ClassificationLevel.ToString();
                }

                string strComment = Request.QueryString["versioncomment"];
                if (String.IsNullOrEmpty(strComment))
                {
                    LFSO91Lib.ILFPLockData lockData = doc.PLockData;
                    if (lockData.IsOwnedByMe)
                    {
                        VersionDetailsEditor.Comment = lockData.Comment;
                    }
                }
                else
                {
                    VersionDetailsEditor.Comment = strComment;
                }

                this.CanWriteMetadata = doc.EffectiveRights.get_HasRight(LFSO91Lib.Access_Right.FL_RIGHT);
                this.VersionDetailsEditor.AllowEditingLabels = this.CanWriteMetadata;
            }
            else
            {
                // disable version control - not applicable to new document imports
                m_showVersionControl = false;
                this.CanWriteMetadata = true;
            }
        }

        /// <summary>
        /// Both hide helpers also uncheck their box, so a default taken from user settings in
        /// OnLoad is not submitted for an option that is hidden.
        /// </summary>
        private void HideGeneratePages()
        {
            GeneratePages.Style[HtmlTextWriterStyle.Display] = "none";
            GeneratePages.Checked = false;
        }

        private void HideGenerateText()
        {
            generateText.Style[HtmlTextWriterStyle.Display] = "none";
            generateText.Checked = false;
        }

        /// <summary>
        /// Without the scan-plugins feature right, both options are hidden. Otherwise searchable
        /// text stays visible only for non-ZIP Electronic files, and page generation only for PDFs.
        /// </summary>
        private void SetIFilterTBStyle(Repository repo)
        {
            if (!repo.Conn.get_HasFeatureRight(LFSO91Lib.Feature_Right.FR_SCAN_PLUGINS))
            {
                HideGeneratePages();
                HideGenerateText();
                return;
            }
            if (!(String.Equals("Electronic", DocumentType)) || (bool.Parse(this.IsZIP)))
            {
                HideGenerateText();
            }
            if (!bool.Parse(this.IsPDF))
            {
                HideGeneratePages();
            }
        }

        /// <summary>
        /// An empty setting gives "0". The setting value "&lt;Use parent folder's template&gt;"
        /// (any case) uses the template of the PathID entry, with negative results raised to 0. Any
        /// other name is looked up, and a lookup failure also gives "0".
        /// </summary>
        private void SetDefaultTemplate(LFSO91Lib.LFDatabase lfdb, UserSettings curSettings)
        {
            string template = curSettings["[SETTINGS]ImportTemplateName"];
            if (!string.IsNullOrEmpty(template))
            {
                try
                {
                    if (String.Equals(template, "<Use parent folder's template>", StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.m_defaultTemplateId = Math.Max(0, MetadataUtility.GetTemplateIDByEntryID(lfdb, Int32.Parse(this.PathID))).ToString();
                    }
                    else
                    {
                        LFSO91Lib.LFTemplate tmpl;
                        try
                        {
                            tmpl = lfdb.GetTemplateByName(template) as LFSO91Lib.LFTemplate;
                            this.m_defaultTemplateId = tmpl.ID.ToString();
                        }
                        catch (Exception)
                        {
                            this.m_defaultTemplateId = "0";
                        }
                    }
                }
                catch (Exception excep)
                {
                    Logger.LogMessage(Logger.LogLevel.Debug, "Exception: {0} \n Trace {1}\n", excep.Message, excep.StackTrace);
                    this.m_defaultTemplateId = "0";
                }
            }
            else
            {
                this.m_defaultTemplateId = "0";
            }

        }

        /// <summary>
        /// The first item, valued "-1", stands for the parent folder's default volume. After it
        /// come the writable volumes on which the user holds both FD and FW rights. The saved
        /// ImportVolume value is selected only if it matches one of these items; otherwise the
        /// first item stays selected.
        /// </summary>
        private void PopulateVolumeDropdown(LFSO91Lib.LFDatabase lfdb, UserSettings curSettings)
        {
            LFSO91Lib.ILFCollection volumeCollection = lfdb.GetWritableVolumes();

            this.DropDownVolume.Items.Add(new ListItem(StringTable.GetString("USE_PARENT_FOLDER_DEFAULT_VOLUME"), "-1"));
            foreach (LFSO91Lib.LFVolume volume in volumeCollection)
            {
                LFSO91Lib.LFEffectiveRights rights = volume.EffectiveRights;
                if (rights.get_HasRight(LFSO91Lib.Access_Right.FD_RIGHT) && rights.get_HasRight(LFSO91Lib.Access_Right.FW_RIGHT))
                {
                    DropDownVolume.Items.Add(new ListItem(volume.Name, volume.ID.ToString()));
                }
            }

            string sDefaultVolume = curSettings["[SETTINGS]ImportVolume"];            
            if (sDefaultVolume != null)
            {
                ListItem item = this.DropDownVolume.Items.FindByValue(sDefaultVolume);
                if (item != null)
                {
                    item.Selected = true;
                }
            }
        }

        /// <summary>
        /// The level picker is shown only when the parent has a level above zero, the database
        /// defines levels and the connection may change levels. In that case it starts on the
        /// parent's level.
        /// </summary>
        private void PopulateClassificationLevels(LFSO91Lib.LFFolder parent)
        {
            ClassificationLevels vcl = new ClassificationLevels(parent);
            if ((vcl.ParentLevel > 0) && (vcl.DatabaseHasClassificationLevels) && parent.Database.CurrentConnection.get_HasPrivilege(LFSO91Lib.Privilege.FL_PRIV_CHANGE_CLASS_LEVELS))
            {
                vcl.PopulateControls(this.VersClassLevelSelect, null);

                this.VersClassLevelSelect.SelectedValue = vcl.ParentLevel.ToString();
            }
            else
            {
                this.VersSection.Visible = false;
            }
        }             
                        
        /// <summary>
        /// Allowed length is 47 minus twice the floor of log10(total), e.g. total 5 gives 47, 12
        /// gives 45, 150 gives 43. Longer names are cut to that length minus 3 and end in "...".
        /// For Electronic files, unless RetainFileExtensions is "No", the text from the name's last
        /// dot is then appended after the result.
        /// </summary>
        private string getTruncatedFileName(string totalImports, string entryName, UserSettings curSettings)
        {
            string sReturn = string.Empty, sFileExtension = ""; 
            
            
            // character count formula: 47 - (2 * # of digits in total number of docs)
            int iCharCount = 47 - 2 * (int) Math.Floor( Math.Log10( Double.Parse(totalImports) ) );

            if(entryName.Length <= iCharCount)
                sReturn = entryName;
            else
            {
                sReturn = entryName.Substring(0, iCharCount - 3) + "...";
            }

            // check to see if we keep the file extension
            if (String.Equals("Electronic", DocumentType) && !String.Equals(curSettings["[OPTIONS]RetainFileExtensions"], "No")) 
            {
                int j = entryName.LastIndexOf(".");
                if (j >= 0)
                {
                    sFileExtension = entryName.Substring(j);
                }
            }

            return sReturn + sFileExtension;
        }

        /// <summary>
        /// The final flag is true for .msg files and also when the request marks the file as a
        /// message attachment with IsMsgAttachment=true in any case.
        /// </summary>
        private string getImportFileNameSuggestion(LFSO91Lib.LFDatabase lfdb, UserSettings curSettings, string entryName)
        {
            ImportServiceManager manager = ImportServiceManager.Instance;
            return manager.getImportFileNameSuggestion(lfdb, curSettings, entryName, this.DocumentType, (this.IsOutlookMsg || String.Equals(Request["IsMsgAttachment"], "true", StringComparison.InvariantCultureIgnoreCase)));
        }

        /// <summary>
        /// gets the full path name of the entry with the specified ID
        /// </summary>
        /// <param name="id">The specified entry's ID</param>
        /// <returns>full path name string</returns>
        protected string getFullPathString( int id )
        {
            ConnectionManager cManager = ConnectionManager.GetConnectionManager( System.Web.HttpContext.Current.Session );
            LFSO91Lib.LFDatabase lfdb= cManager.GetRepositoryByName( RepositoryName );
            LFSO91Lib.LFEntry entry = lfdb.GetEntryByID( id ) as LFSO91Lib.LFEntry;

            // Documents and shortcuts show their parent folder's path; any other entry shows its
            // own full path.
            if( entry.EntryType == LFSO91Lib.Entry_Type.FT_DOCUMENT ||
                entry.EntryType == LFSO91Lib.Entry_Type.FT_SHORTCUT )
                return (entry.ParentFolder as LFSO91Lib.LFEntry).FullPath;
            else
                return entry.FullPath;
        }

        /// <summary>
        /// Throws if idString is not an integer. A document or shortcut ID is replaced by its
        /// parent folder's ID, so PathID always names the entry under which the import lands.
        /// </summary>
        protected string getPathID( string idString )
        {
            int id = int.Parse( idString );
            ConnectionManager cManager = ConnectionManager.GetConnectionManager( System.Web.HttpContext.Current.Session );
            LFSO91Lib.LFDatabase lfdb= cManager.GetRepositoryByName( RepositoryName );
            LFSO91Lib.LFEntry entry = lfdb.GetEntryByID( id ) as LFSO91Lib.LFEntry;

            if( entry.EntryType == LFSO91Lib.Entry_Type.FT_DOCUMENT ||
                entry.EntryType == LFSO91Lib.Entry_Type.FT_SHORTCUT )
            {
                int pID = (entry.ParentFolder as LFSO91Lib.LFEntry).ID;
                return pID.ToString();
            }
            else
                return entry.ID.ToString();
        }

        protected string getDisplayName(string filePath, UserSettings curSettings )
        {
            string initialName = null;
            // The extension is kept in the name only for Electronic files whose
            // RetainFileExtensions setting is not exactly "No".
            if (String.Equals("Electronic", DocumentType) && !String.Equals(curSettings["[OPTIONS]RetainFileExtensions"], "No")) 
            {
                initialName = Path.GetFileName(filePath);
            }
            else
            {
                initialName = Path.GetFileNameWithoutExtension(filePath);
            }

            // Drops the first two underscore-separated parts, matching the di_<token>_ prefix
            // OnLoad builds for temp-directory paths, e.g. "di_ab12_report_final.pdf" becomes
            // "report_final.pdf". A name with a single underscore gives an empty string.
            string[] parts = initialName.Split("_".ToCharArray());
            string displayName = string.Join("_", parts, 2, (parts.Length - 2));
            return displayName;
        }

        /// <summary>
        /// Opens the repository named by RepositoryName through the session's connection manager
        /// and returns all of its writable volumes, without the rights filter that
        /// PopulateVolumeDropdown applies.
        /// </summary>
        protected LFSO91Lib.ILFCollection getVolumeCollection()
        {
            ConnectionManager cManager = ConnectionManager.GetConnectionManager( System.Web.HttpContext.Current.Session );
            LFSO91Lib.LFDatabase lfdb= cManager.GetRepositoryByName( RepositoryName );
            return lfdb.GetWritableVolumes();
        }
    }
}
