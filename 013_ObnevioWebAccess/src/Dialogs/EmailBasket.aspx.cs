/*
 * Runs a dialog page that sends documents from a repository by email. It can either build a
 * message file for the desktop mail client or send the mail itself through the configured SMTP
 * server. On the first request, OnLoad fills the labels, the image-format list and the profile
 * list. It then checks the server's Mapi feature and the user's email feature right to decide
 * which attachment modes are allowed, and picks the default mail client from configuration and
 * user settings. When the query string carries "r" and "i", it also queues those entries as
 * attachments through GetAttachFromQueryString. SubmitButton_Click copies the form choices into
 * the session's EmailBasketManager, generates or sends the mail, replaces the form with a message,
 * and registers scripts that close the dialog and clear the basket cookie.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Caching;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Net.Mail;
using LFSO91Lib;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Controls;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using Configuration = Obnevio.WebAccess.Common.Configuration;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class EmailBasket : DialogPage
    {
        /// <summary>
        /// Returns the constant 0; ZIP and LINKS below return 1 and 2 in the same way.
        /// </summary>
        public int FILES
        {
            get { return 0; }
        }

        public int ZIP
        {
            get { return 1; }
        }

        public int LINKS
        {
            get { return 2; }
        }

        /// <summary>
        /// Becomes true only at the very end of a SubmitButton_Click that threw nothing; read
        /// through Completed.
        /// </summary>
        private bool m_completed = false;

        /// <summary>
        /// Filled only by the catch blocks of SubmitButton_Click, which pass it to the error page;
        /// read through ErrorMessage.
        /// </summary>
        private string m_errorMessage = "";

        /// <summary>
        /// Delay in milliseconds before the client closes the dialog after a submit: 500 when a
        /// message file was built or user input is still needed, 5000 after a send with no errors.
        /// </summary>
        private int m_closeTimeout = 5000;

        /// <summary>
        /// Built by GetAttachFromQueryString as one script block holding an items.push call for
        /// each document added to the basket; stays empty when the query string path doesn't run.
        /// </summary>
        public string ActualAttachmentList = "";
        /// <summary>
        /// Side names "left" or "right" for the page to use, swapped for right-to-left locales so
        /// the layout can be mirrored.
        /// </summary>
        protected string hDirection;
        protected string opposite_hDirection;

        protected override void OnLoad(EventArgs e)
        {
            // Only the exact value "rtl" makes the start side right; any other direction value
            // gives left and right.
            if (StringTable.GetString("_DIRECTION").Equals("rtl"))
            {
                hDirection = "right";
                opposite_hDirection = "left";
            }
            else
            {
                hDirection = "left";
                opposite_hDirection = "right";
            }
            // Stores the repository name in ViewState whenever the request carries it, so later
            // postbacks without "r" still reach the same repository through RepositoryName.
            if (Request["r"] != null) 
            {
                RepositoryName = Request["r"];
            }
            // Labels, defaults and feature checks are set only on the first request; on postback
            // the controls keep their posted state.
            if (!IsPostBack)
            {
                linksRadio.Text = StringTable.GetString("URL_LINKS");
                filesRadio.Text = StringTable.GetString("FILES");
                zipRadio.Text = StringTable.GetString("ZIP");

                CBPassword.Text = StringTable.GetString("APPLY_PASSWORD_TO_FILES");
                DoUseOutlook.Text = StringTable.GetString("SEND_USING_OUTLOOK");
                DoNotUseOutlook.Text = StringTable.GetString("SEND_USING_WEB_ACCESS");

                // Log into repository.
                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFDatabase db = session.ConnectionManager.GetRepositoryByName(RepositoryName, false);
                UserSettings settings = session.ConnectionManager.GetUserSettings(db);

                // load the image format
                loadImageFormatSelect( settings );
                loadProfile();

                // Without the server's Mapi feature the request is handed to the error page, and
                // Server.Transfer ends this page's processing at this point.
                if (!((ILFServer)db.Server).HasFeature("Mapi"))
                {
                    // Not Available.
                    Server.Transfer("~/Error.aspx?err=" + StringTable.GetString("EMAIL_UNAVAILABLE_FOR_INSTALLATION_ERROR"));
                }
                ConnectionManager cm = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
                Repository rep = cm.GetRepositoryByNameEx(RepositoryName);
                LFConnection conn = rep.Conn;
                // This feature right decides whether document content, not just links, may be
                // emailed.
                bool hasFeatureRightBeSentViaEmail = conn.get_HasFeatureRight(Feature_Right.Email);

                //Only allow export links if user doesn't have permissions to them that being sent via email yet
                if (!hasFeatureRightBeSentViaEmail)
                {
                    // Without the right only links can be sent: the links option is forced and the
                    // two content options are disabled, whatever the saved settings say.
                    linksRadio.Checked = true;
                    filesRadio.Enabled = false;
                    zipRadio.Enabled = false;
                }
                //Then consider the user settings
                else if (string.Equals(settings["[SETTINGS]ExportEmailAttachZip"], "1"))
                {
                    zipRadio.Checked = true;
                }
                else if (string.Equals(settings["[SETTINGS]ExportEmailSendCopy"], "1"))
                {
                    filesRadio.Checked = true;
                }
                else
                {
                    linksRadio.Checked = true;
                }

                //=====================================
                //Determining the default mail client
                //=====================================
                MailSettings mailConfiguration = Configuration.GetConfiguration().MailSettings;

                // Server-side sending is offered when the mail settings are marked verified ("yes"
                // in any letter case) or when the host and reply address pass EmailHelper's check;
                // the saved Outlook preference then picks the default.
                if (mailConfiguration.Verified.Equals("yes", StringComparison.InvariantCultureIgnoreCase) || 
                    EmailHelper.IsValidMailSetings(mailConfiguration.Host, mailConfiguration.ReplyEmail))
                {
                    DoUseOutlook.Checked = settings["[WEBACCESS]Outlook"] == "Yes";
                }
                else
                {
                    // Quit sending email via WebAccess.
                    MailSettingsWarningMessage.Text = StringTable.GetString("WEB_ACCESS_NOT_CONFIGURED_SEND_EMAIL");
                    // Otherwise the desktop client is the only choice, and the warning section is
                    // shown through the visibility rule below.
                    DoUseOutlook.Checked = true;
                    DoNotUseOutlook.Enabled = false;
                }

                // Keeps the two client options mutually exclusive; the warning section is visible
                // exactly when server sending was disabled.
                DoNotUseOutlook.Checked = !DoUseOutlook.Checked;
                MailSettingsWarningMessageSection.Visible = !DoNotUseOutlook.Enabled;
            }

            // Wired on every request, including postbacks, so the handler is attached before the
            // button's click event is raised.
            SubmitButton.Click += new EventHandler(SubmitButton_Click);
            OKName = StringTable.GetString("CREATE_EMAIL");
            CancelName = StringTable.GetString("HIDE_THIS_WINDOW");
            // These name client-side functions; DisplayMsgPage later replaces OKFunc with
            // closeDialogFunc.
            OKFunc = "OKClick";
            CancelFunc = "CancelClick";
            HelpFile = Configuration.GetHelpUrl("#Sending%20Documents%20via%20E-mail.htm");
            base.OnLoad(e);

            // Query-string entries are added to the basket only on a plain first request that
            // carries both "r" and "i"; postbacks and callbacks skip this step.
            if (IsPostBack != true && IsCallback != true && !string.IsNullOrEmpty(Request.QueryString["r"]) && !string.IsNullOrEmpty(Request.QueryString["i"]))
            {
                GetAttachFromQueryString();
            }
        }
        /// <summary>
        /// Copies every form choice into the session's EmailBasketManager, then takes the
        /// desktop-client path or the server-send path. Either way it shows a message, schedules
        /// the dialog close, saves the client choice and clears the basket cookie. An SMTP failure
        /// goes to the error page with a fixed message; any other exception goes there with the
        /// most specific non-empty message.
        /// </summary>
        private void SubmitButton_Click( object Sender, System.EventArgs args )
        {
            try
            {
                int numEntriesWithErrorCode = 0;
                WebAccessSession session = WebAccessSession.GetSessionObject();
                Repository rep = session.ConnectionManager.GetRepositoryByNameEx(RepositoryName, false);
                LFDatabase db = rep.DB;
                LFConnection conn = rep.Conn;
                UserSettings settings = session.ConnectionManager.GetUserSettings(db);
                EmailBasketManager emailBasketManager = session.EmailBasketManager;

                // Links is the fallback when neither content option is checked, which also covers
                // the case where OnLoad disabled them.
                if( zipRadio.Checked )
                {
                    emailBasketManager.AttachmentType = EmailAttachmentType.Zip;
                }
                else if( filesRadio.Checked )
                {
                    emailBasketManager.AttachmentType = EmailAttachmentType.Files;
                }
                else
                {
                    emailBasketManager.AttachmentType = EmailAttachmentType.Links;
                }
                //Set the document format
                emailBasketManager.DocumentFormat = getSelectedDocumentFormat();
                // The password is assigned only when both boxes match exactly; if they differ,
                // Password is not set here.
                if ( CBPassword.Checked )
                {
                    string pass = TBPassword.Text;
                    string pass2 = TBPassword2.Text;
                    if( string.Equals( pass, pass2 ) )
                    {
                        emailBasketManager.Password = pass;
                    }
                }

                //Set the profile
                emailBasketManager.Profile = hfProfileName.Value;

                // The audit reason and comment hidden fields are read only when the repository
                // audits this event class and offers at least one reason.
                if( NeedsAuditReason() )
                {
                    emailBasketManager.AuditReason = CurAuditReason.Value;
                    emailBasketManager.AuditComment = CurAuditComment.Value;
                }

                emailBasketManager.SerializedSelectedWatermarks = hfWatermarkChoice.Value;

                // save setting and create the output files
                if( DoUseOutlook.Checked )
                {
                    int totalnumAttachment;
                    // The attachment count is taken before GenerateMsgFile runs and is reported as
                    // entryCount.
                    totalnumAttachment = emailBasketManager.GetAttachments().Count;
                    int numMissingPages = 0;
                    int token = EmailBasketManager.GenerateMsgFile( RepositoryName, Request, Session, out numMissingPages );
                    // Builds a script object literal; doubled braces escape the format string. For
                    // example, token 7, no missing pages and 3 attachments give "{token: 7,
                    // checksumInvalid: false, outlook: true , warningCount : 0 , entryCount : 3}".
                    ObjectValueToSet = string.Format( "{{token: {0}, checksumInvalid: {1}, outlook: true , warningCount : {2} , entryCount : {3}}}", token, numMissingPages > 0 ? "true" : "false", numMissingPages, totalnumAttachment );
                    if( numMissingPages == 0 )
                    {
                        DisplayMsgPage( StringTable.GetString("MSG_FILE_SUCCESSFULLY_CREATED") );
                    }
                    else
                    {
                        DisplayMsgPage( StringTable.GetString("WAITING_FOR_USER_INPUT") );
                    }
                    // The desktop-client path always uses the short close delay, whatever the
                    // outcome.
                    m_closeTimeout = 500;
                }
                else
                {
                    emailBasketManager.To = hfTo.Value;
                    emailBasketManager.Subject = hfSubject.Value;
                    emailBasketManager.Message = hfMessage.Value;

                    int numEntriesNotExported = 0;
                    // The return value counts entries with errors; zero or less is treated as
                    // success below.
                    numEntriesWithErrorCode = EmailBasketManager.SendEmail( RepositoryName, Request, Session, out numEntriesNotExported );
                    // On this path the token slot carries the error count, and warningCount
                    // carries the number of entries not exported.
                    ObjectValueToSet = string.Format( "{{token: {0}, outlook: false, checksumInvalid: {1} , warningCount : {2} , entryCount : {3} }}", numEntriesWithErrorCode, numEntriesWithErrorCode != 0 ? "true" : "false", numEntriesNotExported, emailBasketManager.GetAttachments().Count );
                    if( numEntriesWithErrorCode <= 0 )
                    {
                        DisplayMsgPage( StringTable.GetString("EMAIL_SUCCESSFULLY_SENT") );
                        m_closeTimeout = 5000;
                    }
                    else
                    {
                        DisplayMsgPage( StringTable.GetString("WAITING_FOR_USER_INPUT") );
                        m_closeTimeout = 500;
                    }
                }
                // The close waits until dojo has loaded and then the timeout runs. With 500 the
                // result is "dojo.addOnLoad(function() { setTimeout(closeDialogFunc, 500); });".
                string closeJS = string.Format( "function() {{ setTimeout(closeDialogFunc, {0}); }}", m_closeTimeout );
                string closeDialogFuncJS = string.Format( "dojo.addOnLoad({0});", closeJS );
                Page.ClientScript.RegisterStartupScript( this.GetType(), this.ClientID + "displayMsgPage", closeDialogFuncJS, true );

                // save all the settings
                settings["[WEBACCESS]Outlook"] = DoUseOutlook.Checked ? "Yes" : "No";
                // Persists the client choice that OnLoad reads back from [WEBACCESS]Outlook the
                // next time the dialog opens.
                settings.Update();
                ClientScriptManager cs = Page.ClientScript;

                // clean the cookie
                string cookieName = HttpUtility.UrlEncode( string.Format( "{0}_{1}_{2}", "emailBasket", rep.Name, conn.UserName ) );
                // For a repository "My Repo" and user "u1", encoding gives
                // "emailBasket_My+Repo_u1", and this replacement turns it into
                // "emailBasket_My%20Repo_u1".
                cookieName = cookieName.Replace( "+", "%20" ); // spaces, since cookieName is encoded and "space" is encoded as "+".
                // Resets the basket cookie in the client window to an empty JSON array.
                string script = string.Format( "waWindow.dojo.cookie(escape(unescape('{0}')),'[]');", cookieName );
                cs.RegisterStartupScript( typeof( System.Type ), "clearCookie", script, true );
                // Reached only when every step above succeeded; an exception goes to a catch block
                // and leaves m_completed false.
                m_completed = true;
                UpdateInitializeScript();
            }
            catch( System.Net.Mail.SmtpException x )
            {
                // SMTP exception details are replaced by a fixed localized message.
                ErrorHandler.Standardize( x );
                m_errorMessage = StringTable.GetString("SMTP_SERVER_ERROR_MESSAGE");
                Server.Transfer( string.Format( @"~/Error.aspx?err={0}&dialog={1}", m_errorMessage, DialogID ) );
            }
            catch( Exception x )
            {
                // Uses the inner exception's message first, then the outer one, then the
                // standardized exception's message, taking the first that is not empty.
                Exception generalException = ErrorHandler.Standardize( x );
                m_errorMessage = string.Empty;
                if( x.InnerException != null && !String.IsNullOrEmpty( x.InnerException.Message ) )
                {
                    m_errorMessage = x.InnerException.Message;
                }
                else if( !String.IsNullOrEmpty( x.Message ) )
                {
                    m_errorMessage = x.Message;
                }
                else
                {
                    m_errorMessage = generalException.Message;
                }
                Server.Transfer( string.Format( @"~/Error.aspx?err={0}&dialog={1}", m_errorMessage, DialogID ) );
            }
        }

        /// <summary>
        /// Hides the form and shows msg in a larger, bold label. It turns OK into a Close button
        /// that calls closeDialogFunc and removes the help link and the Cancel button.
        /// </summary>
        protected void DisplayMsgPage( string msg )
        {
            mainForm.Style[ HtmlTextWriterStyle.Display ] = "none";
            msgLbl.Style[ "display" ] = "";
            msgLbl.Style[ "font-size" ] = "larger";
            msgLbl.Style[ "font-weight" ] = "bold";
            msgLbl.Text = msg;
            OKFunc = "closeDialogFunc";
            OKName = StringTable.GetString("CLOSE");
            HelpFile = null;
            ShowCancel = false;
        }

        /// <summary>
        /// Backed by ViewState so it survives postbacks; returns an empty string when it was never
        /// set.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if( ViewState[ "RepositoryName" ] != null )
                {
                    return (string)ViewState[ "RepositoryName" ];
                }
                return string.Empty;
            }
            set
            {
                ViewState[ "RepositoryName" ] = value;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return m_errorMessage;
            }
        }

        /// <summary>
        /// Reads four parallel JSON arrays from the query string: entry ids "i", "pageRange", edoc
        /// flags "e" and versions "v". It merges them into one entry per id and version and loads
        /// each entry, following shortcuts to their targets. It picks which part to attach, adds
        /// the attachment to the session basket, and writes a matching script line into
        /// ActualAttachmentList.
        /// </summary>
        private void GetAttachFromQueryString() 
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            Object results;

            results = serializer.DeserializeObject(Request.QueryString["i"]);
            // The arrays are read by the same index, so pageRange and e must be at least as long
            // as i, while v may be shorter.
            Int32[] entryIDsInQueryString = serializer.ConvertToType<Int32[]>(results);

            results = serializer.DeserializeObject(Request.QueryString["pageRange"]);
            string[] pageRange = serializer.ConvertToType<string[]>(results);

            results = serializer.DeserializeObject(Request.QueryString["e"]);
            bool[] useEDoc = serializer.ConvertToType<bool[]>(results);

            results = serializer.DeserializeObject(Request.QueryString["v"]);
            Int32[] versions = serializer.ConvertToType<Int32[]>(results);

            Dictionary<string, string> entryPages = new Dictionary<string, string>();

            for (var count = 0; count < entryIDsInQueryString.Length; ++count)
            {
                var versionNumber = String.Empty;
                // A missing version becomes "-1", which later keeps the entry's plain name and its
                // current file.
                if(count >= versions.Length)
                {
                    versionNumber = "-1";
                }
                else
                {
                    versionNumber = versions[count].ToString();
                }
                var idVersionKey = entryIDsInQueryString[count].ToString() + ":" + versionNumber;
                // Edoc requests get an "e:" key with no page range, so one entry can be queued
                // both as an edoc and as pages. For example, i=[5,5], e=[false,false],
                // pageRange=["1-2","4"] and v=[] give the single key "5:-1" with the value
                // "1-2,4".
                if (useEDoc[count])
                {
                    entryPages["e:" + idVersionKey] = "";
                }
                else if (entryPages.ContainsKey(idVersionKey))//has already existed a key with the same entry id
                {
                    // Blank or whitespace-only ranges are not appended to an existing key.
                    if (!Regex.IsMatch(pageRange[count], @"^\s*$"))
                    {
                        entryPages[idVersionKey] += "," + pageRange[count];
                    }
                }
                else
                {
                    // The first occurrence stores its range as given, even when it is blank.
                    entryPages[idVersionKey] = pageRange[count];
                }
            }

            string repoName = Request.QueryString["r"];

            ConnectionManager cm = ConnectionManager.GetConnectionManager(Page.Session);
            LFDatabase db = cm.GetRepositoryByName(repoName);

            ActualAttachmentList += "<script language='javascript' type='text/javascript'>";
            foreach (KeyValuePair<string, string> pair in entryPages)
            {
                ILFEntry entry = null;
                Int32 entryID = 0, versionNumberInt = -1;
                Boolean isMatchExportFileRegex = false;

                // Keys such as "e:5:-1" take the edoc branch; plain keys such as "5:-1" are split
                // directly into id and version.
                if (Regex.IsMatch(pair.Key, @"^e:\d+:-?\d+$"))
                {
                    var keyExport = pair.Key.Split(":".ToCharArray());
                    entryID = int.Parse(keyExport[1]);
                    versionNumberInt = int.Parse(keyExport[2]);
                    isMatchExportFileRegex = true;
                }
                else
                {
                    var key = pair.Key.Split(":".ToCharArray());
                    entryID = int.Parse(key[0]);
                    versionNumberInt = int.Parse(key[1]);
                    isMatchExportFileRegex = false;
                }

                try
                {
                    // A failed lookup is swallowed and leaves entry null, so that key is skipped
                    // below.
                    entry = (ILFEntry)db.GetEntryByID(entryID);
                    if (entry.EntryType == EntryType.Shortcut)
                    {
                        entry = ((LFShortcut)entry).EntryReferenced;
                    }
                }
                catch (Exception) 
                {}

                // send the document
                if (entry != null && entry.EntryType == EntryType.Document)
                {
                    LFDocument doc = (LFDocument)entry;
                    ILFElectFile electFile = doc.ElectFile;
                    LFDocumentPageStats docStats = doc.PageStats;

                    // Only a positive version switches to that version's file and page stats; -1
                    // and 0 keep the current document's.
                    if (versionNumberInt > 0)
                    {
                        LFDocumentVersion docVersion = doc.VersionControlInfo.VersionHistory.get_VersionByNumber(versionNumberInt);
                        electFile = docVersion.ElectFile;
                        docStats = docVersion.PageStats;
                    }

                    EmailAttachmentInfo attachType;
                    // The edoc is attached only when it was requested through the "e" flag and its
                    // file has data; otherwise images are chosen, then text, then None.
                    if (electFile != null && !electFile.IsEmpty && ((ILFReadStream)(electFile.ReadStream)).DataLength > 0 && isMatchExportFileRegex != false)
                    {
                        attachType = new EmailAttachmentInfo(repoName, entry.ID, AttachmentParts.EDoc);
                    }
                    else if (docStats != null && docStats.ImageCount > 0)
                    {
                        attachType = new EmailAttachmentInfo(repoName, entry.ID, AttachmentParts.Image);
                    }
                    else if (docStats != null && docStats.TextCount > 0)
                    {
                        attachType = new EmailAttachmentInfo(repoName, entry.ID, AttachmentParts.Text);
                    }
                    else
                    {
                        attachType = new EmailAttachmentInfo(repoName, entry.ID, AttachmentParts.None);
                    }

                    // Attachments whose chosen part is None are not added.
                    if (attachType.attachEDoc || attachType.attachImage || attachType.attachText)
                    {
                        if (versionNumberInt == -1)
                        {
                            attachType.documentName = entry.Name;
                        }
                        else
                        {
                            // Versioned entries get a name from StringUtil.GetNameWithVersion so
                            // different versions can be told apart.
                            attachType.documentName = StringUtil.GetNameWithVersion(entry.Name, versionNumberInt);
                        }

                        attachType.imagePages = new Int32[] { };
                        // The page count comes from the same stats chosen above, so a versioned
                        // entry reports that version's count.
                        attachType.pageCount = docStats.PageCount;
						attachType.pageRange = pair.Value;
                        attachType.versions = versionNumberInt;

                        EmailBasketManager.GetManager(Session).AddAttachment(attachType);
                        // The repository name has its single quotes escaped and the page range is
                        // JavaScript-encoded before both go into the client items list.
                        ActualAttachmentList += "items.push({ r: '" + repoName.Replace("'", @"\'") + "', i: "
                            + attachType.documentID
                            + ", pageRange: '" + HttpUtility.JavaScriptStringEncode(attachType.pageRange)
                            + "', e: " + (attachType.attachEDoc ? "true" : "false")
                            + ", v: '" + attachType.versions + @"' });";

                    }
                }
            }
            ActualAttachmentList += "</script>";
        }

        /// <summary>
        /// The selected option's value is the format enum's integer, as written by
        /// loadImageFormatSelect, and is cast back to the enum.
        /// </summary>
        private WA_Document_Format getSelectedDocumentFormat()
        {
            WA_Document_Format docFormat = WA_Document_Format.PDF;
            Int32 imageFormatValue = (Int32)docFormat;
            Int32.TryParse(ImageFormatSelect.Value, out imageFormatValue);
            docFormat = (WA_Document_Format)imageFormatValue;
            return docFormat;
        }

        /// <summary>
        /// Adds eight format options, each valued by its enum integer. The saved ExportImageFormat
        /// setting preselects one, and PDF is used when the setting is null.
        /// </summary>
        private void loadImageFormatSelect(UserSettings settings)
        {
            ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_PDF"), Convert.ToInt32(WA_Document_Format.PDF).ToString()));
            ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_TIFFLZW"), Convert.ToInt32(WA_Document_Format.TIFFLZW).ToString()));
            ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_TIFFG4"), Convert.ToInt32(WA_Document_Format.TIFFG4).ToString()));
            ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_BMP"), Convert.ToInt32(WA_Document_Format.BMP).ToString()));
            ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_PNG"), Convert.ToInt32(WA_Document_Format.PNG).ToString()));
            ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_2_COLOR_PNG"), Convert.ToInt32(WA_Document_Format.Two_Color_PNG).ToString()));
            ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_JPEG"), Convert.ToInt32(WA_Document_Format.JPEG).ToString()));
            ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_TIFFJPEG"), Convert.ToInt32(WA_Document_Format.TIFFJPEG).ToString()));

            string keyValue = settings["[SETTINGS]ExportImageFormat"];
            if(keyValue == null)
            {
                keyValue = Convert.ToInt32(WA_Document_Format.PDF).ToString();
            }

            ImageFormatSelect.Value = keyValue;
        }

        /// <summary>
        /// Hides the profile row when the repository has no profiles. Otherwise it adds a prompt
        /// with an empty value first, then each profile name as both text and value.
        /// </summary>
        private void loadProfile()
        {
            IRepositoryConfiguration repConfig = ConnectionManager.GetRepositoryConfiguration(RepositoryName);
            if (repConfig.Profiles == null || repConfig.Profiles.Count == 0)
            {
                profileRow.Style.Add(HtmlTextWriterStyle.Display, "none");
                return;
            }
            profileRow.Style.Add(HtmlTextWriterStyle.Display, "");
            ProfileDropDown.Items.Add(new ListItem(StringTable.GetString("SELECT_A_PROFILE"), String.Empty));
            foreach (IAutoLogon profile in repConfig.Profiles)
            {
                ProfileDropDown.Items.Add(new ListItem(profile.ProfileName));
            }
        }
        /// <summary>
        /// Returns lowercase text rather than a bool, taken from the user's ExportImagePdfA setting
        /// for this repository.
        /// </summary>
        public string IsPDFA()
        {
            ConnectionManager cm = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
            LFDatabase db = cm.GetRepositoryByName(RepositoryName);

            UserSettings settings = ConnectionManager.GetConnectionManager(Session).GetUserSettings(db);
            if (!settings.ExportImagePdfA)
            {
                return "false";
            }
            else
            {
                return "true";
            }
        }
        /// <summary>
        /// Returns true only when the connection audits the Result event class and at least one
        /// audit reason exists for ObjectRead.
        /// </summary>
        protected bool NeedsAuditReason()
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            Repository rep = session.ConnectionManager.GetRepositoryByNameEx(RepositoryName, false);
            LFConnection conn = rep.Conn;

            bool isEventAudited = conn.get_IsEventClassAudited(Audit_Event_Class.Result);
            if (!isEventAudited)
            {
                return false;
            }

            ILFCollection auditReasons = conn.GetAvailableAuditReasons(Audit_Event.ObjectRead);
            bool auditReasonExists = auditReasons.Count > 0;
            if (!auditReasonExists)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// True only after a submit in this request finished without an exception.
        /// </summary>
        public bool Completed
        {
            get { return m_completed; }
        }
    }
}
