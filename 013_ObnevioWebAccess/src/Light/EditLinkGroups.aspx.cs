using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using Web.Util;
using LFSO91Lib;
using System.Web.UI.WebControls;

namespace Obnevio.WebAccess.Light
{
    /// <summary>
    /// This class is the code-behind for the Edit Links Page page of the Obnevio Web Client.
    /// This page allows the user to change view direct links to documents.
    /// </summary>
    public class EditLinkGroups : WebAccessPage
    {
        /// <summary>
        /// The error code returned when the user is denied access to an entry.
        /// </summary>
        private const int ACCESS_DENIED_ERROR = 9013;

        protected HtmlForm form1;
        protected Header LightHeader;
        protected HtmlGenericControl MessageDiv;
        protected HtmlGenericControl ErrorMessage;
        protected HtmlGenericControl LocationSpan;
        protected EntrySelector VersionSelector;
        protected HtmlTextArea VersionComments;
        protected Button AddButton;
        protected HtmlGenericControl VersionsList;
        protected Button RemoveButton;
        protected HtmlGenericControl UnassociateSection;
        protected HtmlGenericControl UnversionMessage;
        protected Button RemoveFromGroupButton;
        protected Footer Footer;

        /// <summary>
        /// The database ID of the root folder.
        /// This is always 1 and should never change. 
        /// </summary>
        protected int ROOT_ID = 1;

        /// <summary>
        /// The ID of the currently selected entry.
        /// </summary>
        public int EntryID
        {
            get
            {
                // 0 means no entry has been chosen yet.
                if (ViewState["ID"] != null)
                {
                    return (int)ViewState["ID"];
                }

                return 0;
            }

            set
            {
                ViewState["ID"] = value;
            }
        }

        /// <summary>
        /// The name of the currently selected entry.
        /// </summary>
        public string EntryName
        {
            get
            {
                if (ViewState["EntryName"] != null)
                {
                    return (string)ViewState["EntryName"];
                }

                return "";
            }

            set
            {
                ViewState["EntryName"] = value;
            }
        }
                
        /// <summary>
        /// The name of the repository that the current entry resides in.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (ViewState["RepositoryName"] != null)
                {
                    return (string)ViewState["RepositoryName"];
                }

                // With no stored name, the logged-in repository is used if its context is open,
                // otherwise the default. The result is cached in view state.
                ConnectionManager m = ConnectionManager.GetConnectionManager(Session);
                string currentRepository = m.GetLoggedInRepositoryName();

                //check if database context is opened
                if (string.IsNullOrEmpty(currentRepository) || !ConnectionManager.IsLoggedIn(currentRepository, Session))
                {
                    currentRepository = m.GetDefaultRepositoryName();
                }

                ViewState["RepositoryName"] = currentRepository;

                return currentRepository;
            }

            set
            {
                ViewState["RepositoryName"] = value;
            }
        }

        /// <summary>
        /// Is called when a child control has a fatal error. The error message is displayed at the bottom of the page. 
        /// </summary>
        /// <param name="sender">The control that has the error.</param>
        /// <param name="args">Object containing the error in the OnErrorEventArgs.Exception property.</param>
        private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            ErrorMessage.InnerText = args.Exception.Message;
            ErrorMessage.Visible = true;
        }

        /// <summary>
        /// Handles any logic that needs to be done during the page load.  Loads all of the 
        /// data from the edit links page.
        /// </summary>
        /// <param name="e">The arguments associated with the page load.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The handler is re-attached on every request, because event subscriptions do not
            // survive between requests.
            Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);

            //Set text

            AddButton.Text = Resources.StringTable.GetString("ADD_LINK");
            RemoveButton.Text = Resources.StringTable.GetString("REMOVE_LINKS");
            RemoveFromGroupButton.Text = Resources.StringTable.GetString("REMOVE_FROM_VERSION_GROUP");
            UnversionMessage.InnerText = Resources.StringTable.GetString("UNASSOCIATE_THIS_DOCUMENT");

            ILFEntry currentEntry = null;
            ErrorMessage.Visible = false;
            MessageDiv.Visible = false;
            try
            {
                // The repository always comes from the query string on each load. The
                // RepositoryName getter's fallback applies only when the value is null.
                RepositoryName = Request["db"];

                //Check if user is connected to repository 
                if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                {
                    return;
                }

                WebAccessSession sessionInfo = WebAccessSession.GetSessionObject();
                LFDatabase repository = sessionInfo.ConnectionManager.GetRepositoryByName(RepositoryName);

                string selectedid = Request["id"];
                if(!string.IsNullOrEmpty(selectedid))
                {
                    int selectedIdAsInt = 0;
                    if (int.TryParse(selectedid, out selectedIdAsInt))
                    {
                        // A non-numeric id leaves EntryID at its previous view-state value, which
                        // is 0 on a first request.
                        EntryID = selectedIdAsInt;
                    }
                }
                else
                {
                    // Without an id there is nothing to edit, so the user goes back to the main
                    // page.
                    Response.Redirect("Main.aspx");
                    return;
                }

                // EntryID holds the requested ID until a shortcut is resolved below, when it
                // takes the target's ID. The handlers re-fetch by this ID and cast it to LFDocument.
                currentEntry = (ILFEntry)repository.GetEntryByID(EntryID);

                // if current entry is a shortcut, update the information to the destined entry
                if (currentEntry.EntryType == FileSystemEntryTypeConstants.FS_ENTRYTYPE_SHORTCUT)
                {
                    ILFEntry destinedEntry = (ILFEntry)(((ILFShortcut)currentEntry).EntryReferenced);
                    EntryID = destinedEntry.ID;
                    // The shortcut is disposed once its target is taken, and the finally block
                    // then disposes the target.
                    currentEntry.Dispose();
                    currentEntry = destinedEntry;
                }

                /*Populate the path.  The way that the has been constructed is <HOME> \ F1 \ F2 \ ... \ L1 where
                * \ is the path separator, F1..FN represent all of the ancestor folders
                * and L1 represents the current entry.  Each of the ancestor folders is an anchor.
                * Here, we get all of the ancestors.  We put them in a list and then 
                * create the HTML to represent the list.
                */
                List<Pair<int, string>> folders = new List<Pair<int, string>>();

                ILFEntry ancestor;
                ILFEntry temp;

                //We are using a try/catch here because if there are errors, the path should simply not show,
                //as opposed to error the entire folderlisting IIS process
                try
                {
                    for (ancestor = (ILFEntry)currentEntry.ParentFolder; ancestor != null; ancestor = temp)
                    {
                        // The root is shown under the repository name rather than its own display
                        // name.
                        if (ancestor.ID == ROOT_ID)
                        {
                            //if it's the top level folder, its DisplayName is the repository's name
                            folders.Add(new Pair<int, string>(ancestor.ID, RepositoryName));
                        }
                        else
                        {
                            folders.Add(new Pair<int, string>(ancestor.ID, ancestor.DisplayName));
                        }
                        temp = (ILFEntry)ancestor.ParentFolder;
                        // The next parent is read before disposing the current ancestor, because
                        // it cannot be reached afterwards.
                        ancestor.Dispose();
                    }
                }
                catch (COMException comException)
                {
                    // if the user doesn't have the permission to see the full path, we have to carry along until we can get full 
                    // path
                    if (ErrorHandler.ConvertToLfError(comException.ErrorCode) == ACCESS_DENIED_ERROR)
                    {
                        // When access is denied partway up, the path collected so far is kept, and
                        // an elided root link "repo\...\" is placed before it.
                        HtmlAnchor repositoryPath = new HtmlAnchor();
                        repositoryPath.HRef = String.Format("FolderListing.aspx?db={0}&id={1}", Server.UrlEncode(RepositoryName), ROOT_ID);
                        repositoryPath.InnerText = RepositoryName;
                        LocationSpan.Controls.Add(repositoryPath);
                        LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode(@"\...\")));
                    }
                    else
                    {
                        // Other COM errors abort the whole load through the outer catch.
                        throw ErrorHandler.Standardize(comException); // we rethrow the appropriate LfException, which calling method will catch
                    }
                }

                // Ancestors are collected from the parent up to the root, so reversing gives
                // root-first order for the path.
                folders.Reverse();

                foreach (Pair<int, string> folder in folders)
                {
                    HtmlAnchor currentLine = new HtmlAnchor();
                    currentLine.HRef = String.Format("FolderListing.aspx?db={0}&id={1}", Server.UrlEncode(RepositoryName), folder.First);
                    currentLine.InnerText = folder.Second;
                    LocationSpan.Controls.Add(currentLine);
                    LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode("\\")));
                }

                //Add the name of the current entry.
                LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode(currentEntry.DisplayName)));

                VersionSelector.ShowOnlyDocs = true;
                VersionSelector.CurrentPath = RepositoryName + currentEntry.FullPath;
                VersionSelector.Database = repository;

                //If this is the first time that the page is loaded, 
                //  it gets the the current name and description fields.
                if(!this.Page.IsPostBack)
                {
                    VersionComments.Value = "";
                    EntryName = currentEntry.Name;
                    // The cast assumes the entry, after resolving any shortcut, is a document. Any
                    // other type throws, and the catch below shows the error.
                    PrepareVersionData((LFDocument)currentEntry);
                }
            }
            catch (Exception err)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(err).Message;
                ErrorMessage.Visible = true;
            }
            finally
            {
                if (currentEntry != null)
                {
                    currentEntry.Dispose();
                }
            }
        }

        /// <summary>
        /// Rebuilds the version list from scratch for the given document. With no group it hides
        /// the list, the remove button and the unassociate section. The document is not disposed
        /// here; the caller owns it.
        /// </summary>
        private void PrepareVersionData(LFDocument doc)
        {
            WebAccessSession sessionInfo = WebAccessSession.GetSessionObject();
            LFDatabase repository = sessionInfo.ConnectionManager.GetRepositoryByName(RepositoryName);
            VersionsList.Controls.Clear();

            LFVersionData docVersionData = doc.VersionData;
            LFVersionGroup versionGroup = docVersionData.VersionGroup;
            if (versionGroup == null)
            {
                VersionsList.Visible = false;
                RemoveButton.Visible = false;
                UnassociateSection.Visible = false;
                return;
            }

            VersionsList.Visible = true;
            RemoveButton.Visible = true;
            // Removal needs at least two members. The current document's checkbox is disabled, so
            // a single-member group has nothing that can be selected.
            RemoveButton.Enabled = versionGroup.Count > 1;
            UnassociateSection.Visible = true;
            foreach (LFDocument version in versionGroup) // aka, is ILFDocList
            {
                LFVersionData vd = version.VersionData;
                int versionNumber = vd.Version;
                string versionName = version.DisplayName;
                int versionID = version.ID;
                string imagePath = EntryHelper.GetIconPathFromEntry(version.ID, repository, Server);
                string fullPath = RepositoryName + version.FullPath;
                string lastChanged = version.LastChanged.ToString();
                string creator = version.CreatorName;
                string creatorLine = String.IsNullOrEmpty(creator) ? "" : creator + " - ";
                creatorLine += lastChanged + " - " + fullPath;

                VersionsList.Controls.Add(new LiteralControl("<br />"));
                LiteralControl checkBoxControl = new LiteralControl();
                // The posted value is the version number, not the entry ID. RemoveButton_Click
                // matches on numbers within the current group.
                string checkBoxValue = versionNumber.ToString();
                // The id is built from the version number, so it is unique only while numbers
                // within the group are unique. The label's for attribute links to it.
                string checkBoxId = "version" + versionNumber + "check";
                string checkBoxName = "Versions";
                string comment = vd.VersionNotes;
                bool isChecked = false;
                // The current document cannot be picked for removal. It leaves its group through
                // RemoveFromGroupButton instead. A disabled checkbox is not posted, so its number
                // never reaches RemoveButton_Click.
                bool isReadOnly = (versionID == EntryID);
                checkBoxControl.Text = string.Format(@"<input type='checkbox' id='{0}' name='{1}' value='{2}' {3} {4} />",
                       checkBoxId, checkBoxName, checkBoxValue, (isChecked ? "checked" : ""), (isReadOnly ? "disabled" : ""));
                VersionsList.Controls.Add(checkBoxControl);

                if (versionID == EntryID)
                {
                    // Make the text bold if this is the current selected doc
                    VersionsList.Controls.Add(new LiteralControl(string.Format(@"<label for='{0}'><b>{1} {2}:</b> <img src='../{3}' alt='{4}' />{5}</label><br /><span class='Details Indented'><b>{7}:</b> {8}</span><br/><span class='Details Indented'>{6}</span><br />",
                        checkBoxId, StringTable.GetString("LINK"), versionNumber, imagePath, StringTable.GetString("DOCUMENT_ICON"), Server.HtmlEncode(versionName), Server.HtmlEncode(creatorLine), StringTable.GetString("COMMENTS"), Server.HtmlEncode(comment))));
                }
                else
                {
                    string href = Server.HtmlEncode(string.Format("DocumentView.aspx?db={0}&id={1}", Server.UrlEncode(RepositoryName), versionID));
                    VersionsList.Controls.Add(new LiteralControl(string.Format(@"<label for='{0}'><b>{1} {2}:</b> <a href='{7}'><img src='../{3}' alt='{4}' />{5}</a></label><br /><span class='Details Indented'><b>{8}:</b> {9}</span><br/><span class='Details Indented'>{6}</span><br />", 
                        checkBoxId, StringTable.GetString("LINK"), versionNumber, imagePath, StringTable.GetString("DOCUMENT_ICON"), Server.HtmlEncode(versionName), Server.HtmlEncode(creatorLine), href, StringTable.GetString("COMMENTS"), Server.HtmlEncode(comment))));
                }
                // Each enumerated document is disposed here. Only primitive values and strings
                // taken from it are kept.
                version.Dispose();
            }
            VersionsList.Controls.Add(new LiteralControl("<br />"));
        }

        /// <summary>
        /// Adds the specified link group to the version of the document
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void AddButton_Click(object sender, EventArgs e)
        {
            WebAccessSession sessionInfo = WebAccessSession.GetSessionObject();
            LFDatabase db = sessionInfo.ConnectionManager.GetRepositoryByName(RepositoryName);
            LFDocument doc = (LFDocument)db.GetEntryByID(EntryID);
            ILFEntry entry = null;
            string linkAddedFormatted = StringTable.GetString("LINK_ADDED_FORMATTER");

            try
            {
                entry = VersionSelector.SelectedEntry; // aka, LFEntry
                if (entry == null)
                {
                    throw new Exception(StringTable.GetString("ENTRY_PICKER_EXCLUDE_ERROR_MSG"));
                }

                if (entry.EntryType == FileSystemEntryTypeConstants.FS_ENTRYTYPE_SHORTCUT)
                {
                    ILFEntry destinedEntry = (ILFEntry)(((ILFShortcut)entry).EntryReferenced);
                    // Shortcuts are resolved so the target document joins the group, not the
                    // shortcut itself.
                    entry.Dispose();
                    entry = destinedEntry;
                }

                // Only documents can carry version data, so folders and other types are rejected.
                if (entry.EntryType != FileSystemEntryTypeConstants.FS_ENTRYTYPE_DOCUMENT)
                {
                    throw new Exception(StringTable.GetString("VERSION_NOT_DOC_ERROR"));
                }

                LFDocument refferedDocument = (LFDocument)entry;
                string comments = VersionComments.Value;
                LFVersionData myVersionData = doc.VersionData;
                LFVersionGroup v2versions = myVersionData.VersionGroup;

                //Add the group IF not already existing
                if (v2versions == null)
                {                    
                    // A document without a group gets a new group, which presumably holds this
                    // document, so there is something to append to.
                    v2versions = myVersionData.AddToNewVersionGroup();
                }

                //Get the latest version in the group
                LFDocument latest = (LFDocument)v2versions[v2versions.Count];
                // Adding the document that is already latest in the group would only renumber it,
                // so that case is refused.
                if (latest.ID == refferedDocument.ID)
                {
                    latest.Dispose();
                    throw new Exception(string.Format(StringTable.GetString("VERSION_IS_LATEST_FORMATTER"), entry.DisplayName));
                }
                latest.Dispose();

                LFVersionData versionData = refferedDocument.VersionData;
                // If the document already belongs to another group, assigning VersionGroup below
                // moves it, and the message reports that it was removed from its old group.
                if (versionData.VersionGroup != null)
                {
                    linkAddedFormatted = StringTable.GetString("LINKGROUP_REMOVED_ADDED_FORMATTER");
                }
                // The added document gets the next number after the highest in the group. With a
                // highest number of 4 it becomes 5, so numbering continues past any gaps left by
                // removals.
                versionData.Version = v2versions.LatestVersionNumber + 1;
                versionData.VersionGroup = v2versions;
                versionData.VersionNotes = comments;

                // Update the document
                versionData.Update();

                MessageDiv.InnerText = string.Format(linkAddedFormatted, entry.DisplayName);
                MessageDiv.Visible = true;

                VersionComments.Value = "";
            }
            catch (Exception ex)
            {
                ErrorMessage.Visible = true;
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
            }
            finally
            {
                // The selected entry is disposed on every path. refferedDocument is the same
                // object, so it is covered too.
                if (entry != null)
                {
                    entry.Dispose();
                }

                // prepare the version data here  
                if (doc != null)
                {
                    PrepareVersionData(doc);
                    doc.Dispose();
                }
            }
        }

        /// <summary>
        /// Removes the specified link group from the version of the document
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RemoveFromGroupButton_Click(object sender, EventArgs e)
        {
            WebAccessSession sessionInfo = WebAccessSession.GetSessionObject();
            LFDatabase db = sessionInfo.ConnectionManager.GetRepositoryByName(RepositoryName);
            LFDocument doc = (LFDocument) db.GetEntryByID(EntryID);

            try
            {
                LFVersionData myVersionData = doc.VersionData;
                if (myVersionData.VersionGroup != null)
                {
                    // Clearing the group and calling Update takes this document out of its group.
                    // It does nothing if the document has no group.
                    myVersionData.VersionGroup = null;
                    myVersionData.Update();
                    MessageDiv.InnerText = StringTable.GetString("DOCUMENT_UNVERSIONED");
                    MessageDiv.Visible = true;
                }
                
            }
            catch (Exception ex)
            {
                ErrorMessage.Visible = true;
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
            }
            finally
            {
                // prepare the version data here
                if (doc != null)
                {
                    PrepareVersionData(doc);
                    doc.Dispose();
                }
            }       
        }

        /// <summary>
        /// Removes the selected links from the version group of the document
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RemoveButton_Click(object sender, EventArgs e)
        {
            WebAccessSession sessionInfo = WebAccessSession.GetSessionObject();
            LFDatabase db = sessionInfo.ConnectionManager.GetRepositoryByName(RepositoryName);
            LFDocument doc = (LFDocument)db.GetEntryByID(EntryID);

            try
            {
                string[] selected = Request.Form.GetValues("Versions");
                // No checked boxes posts no "Versions" values, which is treated as an empty
                // selection, and zero links are reported removed.
                List<string> selectedNumbers = selected == null ? new List<string>() : new List<string>(selected);

                LFVersionData myVersionData = doc.VersionData;
                LFVersionGroup versions = myVersionData.VersionGroup;

                selectedNumbers.Sort();

                List<LFVersionData> versionsToRemove = new List<LFVersionData>();

                if (versions != null)
                {
                    foreach (LFDocument vdoc in versions)
                    {
                        LFVersionData vd = vdoc.VersionData;
                        int versionNumber = vd.Version;
                        // Sort at 495 uses string order, and BinarySearch needs that same order,
                        // so both work on the text form of the number ("10" sorts before "9").
                        // Removing the hit keeps a repeated posted value from matching a second
                        // document.
                        int found = selectedNumbers.BinarySearch(versionNumber.ToString());
                        if (found >= 0)
                        {
                            selectedNumbers.RemoveAt(found);
                            // Removal is deferred until after the loop, so the group is not
                            // changed while it is being enumerated.
                            versionsToRemove.Add(vd);
                        }
                        vdoc.Dispose();
                    }
                }

                // Each removed document is updated on its own. A failure partway leaves the
                // earlier removals saved.
                foreach (LFVersionData vd in versionsToRemove)
                {
                    vd.VersionGroup = null;
                    vd.Update();
                }

                MessageDiv.InnerText = string.Format(Resources.StringTable.GetString("LINKS_REMOVED_FORMATTER"), versionsToRemove.Count);
                MessageDiv.Visible = true;
            }
            catch (Exception ex)
            {
                ErrorMessage.Visible = true;
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
            }
            finally
            {
                // prepare the version data here
                if (doc != null)
                {
                    PrepareVersionData(doc);
                    doc.Dispose();
                }
            }
        }
    }
}
