/*
 * Serves a page that creates a new folder or document under a parent folder and then redirects to
 * the address stored on the first request. On first load, OnLoad fills the type drop-down and,
 * when the user settings turn on automatic naming, pre-fills the name from a token template.
 * Create_Click creates the entry from the chosen type and name. For a document it picks a volume
 * from the import settings, then either redirects to the field editor or applies the configured
 * import template directly. Repository name, parent ID and return address are kept in view state
 * across the postback.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;
using System.IO;


namespace Obnevio.WebAccess.Light
{
    public partial class NewDocumentFolderAction : WebAccessPage
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Uri RequestedPage = Request.Url;
            // The return address is this page's own last path segment plus query, for example
            // "NewDocumentFolderAction.aspx?db=Repo&id=7"; the setter keeps only the first value.
            this.ReturnAddress = RequestedPage.Segments[RequestedPage.Segments.Length - 1] + RequestedPage.Query;
            ReturnLink.HRef = this.ReturnAddress;

            RepositoryName = Request["db"];
            // A missing id is stored as "1" by the ParentID setter.
            ParentID = Request["id"];

            // Stops before any repository work when the connection check fails.
            if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
            {
                return;
            }

            WebAccessSession session = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject();

            // The drop-down and the name field are filled only on the first request, so a postback
            // keeps what the user chose and typed.
            if (!IsPostBack)
            {
                // Folder has value "0" and is preselected; document has value "1", which
                // Create_Click treats as any value other than "0".
                ListItem newFolder = new ListItem(StringTable.GetString("NEW_FOLDER"), "0", true);
                ListItem newDoc = new ListItem(StringTable.GetString("NEW_DOCUMENT"), "1");
                SelectType.Items.Add(newFolder);

                string option = Request["option"];
                // With option=onlyfolder, the document choice is never added and the list is
                // disabled.
                if (option == "onlyfolder")
                {
                    SelectType.Enabled = false;
                }
                else
                {
                    SelectType.Items.Add(newDoc);
                }

                // Any failure in the auto-naming step is swallowed, so the name field stays empty.
                try
                {
                    LFSO91Lib.LFDatabase db = session.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                    UserSettings settings = session.ConnectionManager.GetUserSettings(db);

                    // The template is used only when AutonameBlanks is exactly "Yes"
                    // (case-sensitive) and a template is set.
                    string autonameOptions =
                        String.Equals(settings["[SETTINGS]AutonameBlanks"], "Yes") ?
                        settings["[SETTINGS]AutonameDefDocName"] :
                        null;
                    if (!string.IsNullOrEmpty(autonameOptions))
                    {
                        string autonameTemplate = autonameOptions;
                        // replace the template with the correct values
                        TokenReplacer tokenReplacer = new TokenReplacer(db);
                        autonameTemplate = tokenReplacer.ReplaceTokens(autonameTemplate);
                        // Update the name template count.
                        tokenReplacer.UpdateCount();
                        this.NewName.Value = autonameTemplate;
                    }
                }
                catch (Exception)
                { }
            }

            this.ErrorMessage.Visible = false;
            // Only fetches the repository to confirm it is reachable; on failure the creation form
            // is hidden and the error shown.
            try
            {
                LFSO91Lib.LFDatabase db = session.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                this.ChangeName.Text = Obnevio.WebAccess.Resources.StringTable.GetString("CREATE");
            }
            catch (Exception exc)
            {
                this.ErrorMessage.InnerText = ErrorHandler.Standardize(exc).Message;
                this.ErrorMessage.Visible = true;
                this.CreateNewFolderDocumentSection.Visible = false;
            }
        }

        /// <summary>
        /// Creates the entry on postback; on success it clears the cached listing and redirects to
        /// ReturnAddress.
        /// </summary>
        protected void Create_Click(object sender, EventArgs e)
        {
            Obnevio.WebAccess.Common.Util.WebAccessSession session = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject();

            // Set only by the outer catch; it decides whether the final redirect happens.
            bool exceptionOccurred = false;
            try
            {
                LFSO91Lib.LFDatabase db = session.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                string desiredEntryName = this.NewName.Value;

                // "sanitize" the name
                if (desiredEntryName == "")
                {
                    // A blank name shows an error and returns at once, skipping the redirect; a
                    // name of only spaces is not treated as blank.
                    this.ErrorMessage.Visible = true;
                    this.ErrorMessage.InnerText = Obnevio.WebAccess.Resources.StringTable.GetString("BLANK_NAME");
                    return;
                }

                // The cast throws when the parent ID is not a folder, and the outer catch reports
                // it.
                LFSO91Lib.LFFolder parentFolder = (LFSO91Lib.LFFolder)db.GetEntryByID(int.Parse(ParentID));
                    
                if (SelectType.SelectedValue == "0")
                {
                    // We need to create a new folder here.
                    LFSO91Lib.LFFolder folder = new LFSO91Lib.LFFolderClass();
                    folder.Create(desiredEntryName, parentFolder, true);
                }
                else
                {
                    // Create a doc, and also try to set the template if specified.
                    UserSettings settings = session.ConnectionManager.GetUserSettings(db);

                    // Taking care of the weird case that the import volume is set to None ("-1")
                    LFSO91Lib.LFVolume volume = null;
                    // A missing ImportVolume setting counts as -1. A value above 0 picks that
                    // volume by ID, while 0 or less, such as -1, uses the parent folder's default
                    // volume. A non-numeric value makes int.Parse throw.
                    string importVolumeIDString = settings["[SETTINGS]ImportVolume"];
                    if (importVolumeIDString == null)
                    {
                        importVolumeIDString = "-1";
                    }
                    int importVolumeID = int.Parse(importVolumeIDString);
                    if (importVolumeID > 0)
                    {
                        volume = db.GetVolumeByID(importVolumeID);
                    }
                    else
                    {
                        volume = parentFolder.DefaultVolume;
                    }

                    LFSO91Lib.LFDocument doc = new LFSO91Lib.LFDocumentClass();
                    doc.Create(desiredEntryName, parentFolder, volume, true);

                    // The editor URL points at the new document in the same repository.
                    string url = string.Format("EditFields.aspx?db={0}&id={1}", db.Name, doc.ID);
                    string importtemplatename = settings["[SETTINGS]ImportTemplateName"];

                    // With MImportShowTemplate set to "Yes", the user is sent to the field editor
                    // with the template name appended, and the template is not applied here.
                    if (string.Equals(settings["[SETTINGS]MImportShowTemplate"], "Yes"))
                    {
                        if (importtemplatename != "")
                        {
                            url += "&ct=" + Server.UrlEncode(importtemplatename);
                        }

                        Response.Redirect(url);
                    }
                    else
                    {
                        // Otherwise the import template is set on the document's field data and
                        // saved with Update; if that fails, the user is sent to the field editor
                        // instead.
                        if (!string.IsNullOrEmpty(importtemplatename))
                        {
                            try
                            {
                                LFTemplate tmp = db.GetTemplateByName(importtemplatename);

                                LFSO91Lib.ILFFieldData fieldData = doc.get_FieldDataEx(false);
                                fieldData.Template = tmp;

                                if (importtemplatename != "")
                                {
                                    url += "&ct=" + Server.UrlEncode(importtemplatename);
                                }

                                fieldData.Update();
                            }
                            catch (Exception)
                            {
                                Response.Redirect(url);
                            }
                        }
                    }
                }

                // Hides the form after a successful creation, before the redirect below.
                this.CreateNewFolderDocumentSection.Visible = false;
            }
            catch (Exception exc)
            {
                exceptionOccurred = true;
                this.ErrorMessage.InnerText = ErrorHandler.Standardize(exc).Message;
                this.ErrorMessage.Visible = true;
                this.CreateNewFolderDocumentSection.Visible = false;
            }

            if (!exceptionOccurred)
            {
                session.ClearListing();
                Response.Redirect(this.ReturnAddress);
            }
        }

        // Properties copied by design from: http://support.microsoft.com/?scid=kb%3Ben-us%3B312629&x=9&y=8
        public string RepositoryName
        {
            get
            {
                if (this.ViewState["RepositoryName"] != null)
                {
                    return (string)this.ViewState["RepositoryName"];
                }
                else
                {
                    ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                    string dbName = cm.GetLoggedInRepositoryName();
                    if (string.IsNullOrEmpty(dbName) || !ConnectionManager.IsLoggedIn(dbName, Session))
                    {
                        dbName = cm.GetDefaultRepositoryName();
                    }
                    this.ViewState["RepositoryName"] = dbName;
                    return dbName;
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

        public string ReturnAddress
        {
            get
            {
                return (string)(this.ViewState["ReturnAddress"]);
            }
            set
            {
                if (this.ViewState["ReturnAddress"] == null)
                {
                    this.ViewState["ReturnAddress"] = value;
                }
            }
        }

        public string ParentID
        {
            get
            {
                return (string)ViewState["ParentID"];
            }
            set
            {
                // A null value is stored as "1", so ParentID always holds a string once set.
                ViewState["ParentID"] = value == null ? "1" : value;
            }
        }
    }
}
