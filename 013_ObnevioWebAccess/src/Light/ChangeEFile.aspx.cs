/*
 * Lets a user attach or replace the electronic file of one repository document. The first request
 * reads the selected entry ID, the db parameter and the page's own URL, resolves a shortcut to its
 * target, shows the entry's path and keeps these values in ViewState. The button postback reads
 * them back, moves the upload to a randomly named temp file and imports it into the document's
 * electronic file. On success it redirects to the stored return address.
 */
using System;
using System.Text;
using System.Web.UI;
using System.IO;

using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;
using Brettle.Web.NeatUpload;

using LFSO91Lib;

namespace Obnevio.WebAccess.Light
{
    public partial class ChangeEFile : WebAccessPage
    {
        /// <summary>
        /// Works on the EntryID and RepositoryName that OnLoad stored in ViewState on the first
        /// request. An entry that is not an LFDocument makes the cast throw, so the catch shows the
        /// error and no redirect happens.
        /// </summary>
        protected void AddReplaceFile_Click(object sender, System.EventArgs e)
        {
            WebAccessSession webSession = WebAccessSession.GetSessionObject();

            // Only this flag decides whether the method ends by redirecting; a caught exception
            // keeps the user on the page with the error shown.
            bool hasError = false;
            try
            {
                LFDatabase repository = webSession.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                LFDocument document = (LFDocument)repository.GetEntryByID(this.EntryID);

                //UPLOAD
                if (this.NewFile.HasFile)
                {
                    string fileName = this.NewFile.FileName;

                    if (!String.IsNullOrEmpty(fileName))
                    {
                        // get the UploadManager singleton
                        UploadManager uploadManager = UploadManager.Instance;

                        // Path.GetRandomFileName gives a fresh random name for each upload, so
                        // concurrent uploads into the shared temp directory do not collide.
                        string filePath = System.IO.Path.Combine(Common.Configuration.GetTempDirectoryPath(), Path.GetRandomFileName());

                        this.NewFile.MoveTo(filePath, MoveToOptions.Overwrite);

                        string pathFile = filePath;
                        string requestFileContentType = this.NewFile.ContentType;

                        // Returning here skips the redirect at the end, so the page renders again.
                        if (String.IsNullOrEmpty(pathFile) || document == null)
                        {
                            return;
                        }

                        ILFElectFile electronicFile = document.ElectFile;
                        // The extension is taken from the client's file name, e.g. "report.pdf"
                        // gives ".pdf", because the temp file's random name carries no meaningful
                        // extension.
                        electronicFile.Extension = System.IO.Path.GetExtension(this.NewFile.FileName);

                        // When the browser sent no content type, the electronic file keeps the
                        // MIME type it already had.
                        if (!String.IsNullOrEmpty(requestFileContentType))
                        {
                            electronicFile.MimeType = requestFileContentType;
                        }

                        ILFElectFileWriteStream lfElectFileWriteStream = electronicFile.WriteStream;

                        // Import copies the temp file into the write stream. The stream is
                        // committed with Update before the electronic file and then the document
                        // are updated.
                        lfElectFileWriteStream.Import(pathFile);
                        lfElectFileWriteStream.Update();

                        electronicFile.Update();
                        document.Update();

                        // delete the temp file
                        File.Delete(filePath);
                    }
                }
            }
            catch (Exception ex)
            {
                hasError = true;
                this.ErrorMessage.InnerText = Common.Util.ErrorHandler.Standardize(ex).Message;
                this.ErrorMessage.Visible = true;
            }

            // Response.Redirect(url) ends the response with a ThreadAbortException. With the
            // redirect outside the try, the catch above never turns that exception into an error
            // message.
            if (!hasError)
            {
                webSession.ClearListing();
                Response.Redirect(this.ReturnAddress);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            // Setup runs only on the first request. On postbacks the values come back from
            // ViewState, where the set-once setters keep the first ReturnAddress and EntryID.
            if (!IsPostBack)
            {
                Uri uriResult = Request.Url;
                // Keeps only the last path segment plus the query, e.g.
                // /web/Light/ChangeEFile.aspx?db=Main gives "ChangeEFile.aspx?db=Main".
                this.ReturnAddress = uriResult.Segments[uriResult.Segments.Length - 1] + uriResult.Query;
                this.ReturnLink.HRef = this.ReturnAddress;

                string [] entriesSelected = Request.Form.GetValues("SelectedEntries");

                if(entriesSelected != null) 
                {
                    // Only the first selected entry is used. When none are posted, EntryID stays
                    // unset, and reading it inside the try below throws into the catch.
                    this.EntryID = Int32.Parse(entriesSelected[0]);
                }

                this.RepositoryName = Request["db"];
                // Points the upload control's storage at the same temp directory that the click
                // handler moves files into.
                this.NewFile.StorageConfig["tempDirectory"] = Configuration.GetTempDirectoryPath();
                if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                {
                    return;
                }

                this.ErrorMessage.Visible = false;

                try 
                {
                    WebAccessSession webSession = WebAccessSession.GetSessionObject();

                    LFDatabase repository = webSession.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                    ILFEntry entry = (ILFEntry)repository.GetEntryByID(this.EntryID);
                    if(entry.EntryType == LFEntryType.leShortcut)
                    {
                        entry = ((LFShortcut) entry).EntryReferenced;
                        // Written to ViewState directly because the EntryID setter ignores a
                        // second value. This makes the postback open the shortcut's target rather
                        // than the shortcut itself.
                        ViewState["EntryID"] = entry.ID;
                    }
                    ElecPath.InnerText = this.RepositoryName + entry.FullPath;

                    AddReplaceFile.Text = StringTable.GetString("ADD_REPLACE");
                    
                }
                catch (Exception ex) 
                {
                    this.ErrorMessage.InnerText = Common.Util.ErrorHandler.Standardize(ex).Message;
                    this.ErrorMessage.Visible = true;
                    // Hiding the upload section keeps the user from posting a file against an
                    // entry that failed to load.
                    this.ReplaceElecSection.Visible = false;
                }
            }
        }

        /// <summary>
        /// Falls back to the session's logged-in repository, or to the default one when that name
        /// is empty or no longer logged in, and caches the choice in ViewState. The setter ignores
        /// null, so a missing db parameter leaves the cached or fallback value in place.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (this.ViewState["RepositoryName"] != null)
                    return (string)this.ViewState["RepositoryName"];
                else
                {
                    ConnectionManager conMgr = ConnectionManager.GetConnectionManager(Session);
                    string repoName = conMgr.GetLoggedInRepositoryName();
                    if (String.IsNullOrEmpty(repoName) || !ConnectionManager.IsLoggedIn(repoName, Session))
                        repoName = conMgr.GetDefaultRepositoryName();

                    this.ViewState["RepositoryName"] = repoName;
                    return repoName;
                }
            }
            set
            {
                if (value != null)
                {
                    this.ViewState["RepositoryName"] = value;
                }
            }
        }

        /// <summary>
        /// Set-once, so the first value sticks across postbacks. Reading it before any value is set
        /// throws, since a null ViewState item cannot be unboxed to int.
        /// </summary>
        public int EntryID
        {
            get
            {
                return (int)this.ViewState["EntryID"];
            }
            set
            {
                if (this.ViewState["EntryID"] == null)
                {
                    this.ViewState["EntryID"] = value;
                }
            }
        }

        /// <summary>
        /// Also set-once, so the address captured on the first request survives every postback.
        /// </summary>
        public string ReturnAddress
        {
            get
            {
                return (string)this.ViewState["ReturnAddress"];
            }
            set
            {
                if (this.ViewState["ReturnAddress"] == null)
                {
                    this.ViewState["ReturnAddress"] = value;
                }
            }
        }
    }
}
