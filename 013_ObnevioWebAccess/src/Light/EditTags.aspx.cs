/*
 * Lets a user see and change which tags are on a repository entry and the note stored with each
 * tag. OnLoad connects to the repository named by the "db" request value and loads the entry named
 * by "id", following a shortcut to its target. It builds a breadcrumb of folder links and, on
 * first load only, copies the entry's tag IDs and notes into ViewState. PrepareTagData uses that
 * copy to draw one row per authorized tag, with a checkbox and a note box. SaveButton_Click
 * compares the posted form with the entry's current tags, applies the differences, commits them
 * and redirects to the metadata view. EntryID and RepositoryName carry the entry and repository
 * across postbacks through ViewState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using Web.Util;
using LFSO91Lib;

namespace Obnevio.WebAccess.Light
{
    public class EditTags : WebAccessPage
    {
        /// <summary>
        /// The entry type is cast to int once here, so OnLoad can compare it with a plain int.
        /// </summary>
        private const int SHORTCUT_ENTRY_TYPE = (int)Entry_Type.SHORTCUT;

        protected HtmlForm form1;
        protected Header LightHeader;
        protected HtmlGenericControl ErrorMessage;
        protected HtmlGenericControl LocationSpan;
        protected HtmlGenericControl TagsList;
        protected Button SaveButton;
        protected Footer Footer;

        /// <summary>
        /// The root folder is shown in the breadcrumb under the repository name rather than its
        /// display name. It is also the link target when the parent folders cannot be read.
        /// </summary>
        protected int ROOT_ID = 1;      // The Root of the Repository is entry 1

        #region Fields (ViewState)
        /// <summary>
        /// Returns the Entry ID from ViewState
        /// </summary>
        public int EntryID
        {
            // Returns 0 until a numeric id has been stored.
            get
            {
                if (ViewState["ID"] != null)
                    return (int)ViewState["ID"];

                return 0;
            }
            set
            {
                ViewState["ID"] = value;
            }
        }
        /// <summary>
        /// Returns the repository name from ViewState
        /// </summary>
        public string RepositoryName
        {
            // When nothing is cached, uses the logged-in repository if the session is still logged
            // into it, and otherwise the default repository. The result is cached in ViewState so
            // later reads skip the ConnectionManager lookup.
            get
            {
                if (ViewState["RepositoryName"] != null)
                    return (string)ViewState["RepositoryName"];
                else
                {
                    ConnectionManager cManager = ConnectionManager.GetConnectionManager(Session);
                    String repName = cManager.GetLoggedInRepositoryName();
                    if (String.IsNullOrEmpty(repName) || !ConnectionManager.IsLoggedIn(repName, Session))
                        repName = cManager.GetDefaultRepositoryName();
                    ViewState["RepositoryName"] = repName;
                    return repName;
                }
            }
            set
            {
                ViewState["RepositoryName"] = value;
            }
        }
        /// <summary>
        /// Returns the selected tags from ViewState
        /// </summary>
        public IDictionary<int, string> SelectedTags
        {
            // Maps tag ID to note, and is null until the first OnLoad fills it. PrepareTagData
            // calls ContainsKey on it, so this must be set first.
            get
            {
                if (ViewState["SelectedTags"] != null)
                    return (IDictionary<int, string>)ViewState["SelectedTags"];
                else
                    return null;
            }
            set
            {
                ViewState["SelectedTags"] = value;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Page Load Event Handler
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Subscribe to Footer's OnError event
            Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);

            // Set button values
            SaveButton.Text = StringTable.GetString("SAVE_CHANGES");

            ILFEntry currentEntry = null;

            ErrorMessage.Visible = false;
            try
            {
                #region Connect to Repository

                // The "db" request value is read on every load and replaces the ViewState value.
                RepositoryName = Request["db"];
                // CheckConnected returns false only after it has already sent the redirect to the
                // login page, so the handler just stops.
                if (!Common.ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                    return; //Not logged in and could not log in automatically, redirect already sent to log in.

                WebAccessSession wasession = WebAccessSession.GetSessionObject();
                LFDatabase database = wasession.ConnectionManager.GetRepositoryByName(RepositoryName);

                #endregion Connect to Repository

                #region Check required parameters

                // A missing id sends the user to Main.aspx. A non-numeric id leaves EntryID
                // unchanged, which is 0 on a first request.
                string entryID = Request["id"];
                if (!string.IsNullOrEmpty(entryID))
                {
                    int tempID = 0;
                    if (int.TryParse(entryID, out tempID))
                        this.EntryID = tempID;
                }
                else
                {
                    Response.Redirect("Main.aspx");
                    return;
                }
                #endregion Get request parameters

                #region Get Entry's metadata and create location string

                currentEntry = ((ILFDatabase)database).GetEntryByID(EntryID) as ILFEntry;
                ILFEntry tempEntry;
                // For a shortcut, the page works on the entry it points to and EntryID takes its
                // ID, so the save writes the target's tags; the shortcut object is disposed once
                // its target has been read.
                if ((int)((ILFEntry)currentEntry).EntryType == SHORTCUT_ENTRY_TYPE)
                {
                    tempEntry = ((LFShortcut)currentEntry).EntryReferenced as ILFEntry;
                    currentEntry.Dispose();
                    currentEntry = tempEntry as ILFEntry;
                    this.EntryID = currentEntry.ID;
                }

                // Holds (folder ID, label) pairs, gathered from the nearest parent upward.
                List<Pair<int, string>> locations = new List<Pair<int, string>>();

                ILFEntry parentEntry = currentEntry.ParentFolder as ILFEntry;
                try
                {
                    // The walk ends when ParentFolder gives null. Each parent is disposed only
                    // after its own parent has been read. Example: for an entry in \A\B, this
                    // collects B, A, then the root (ID 1) under the repository name.
                    while (parentEntry != null)
                    {
                        if (parentEntry.ID == ROOT_ID)
                        {
                            locations.Add(new Pair<int, string>(parentEntry.ID, RepositoryName));
                        }
                        else
                        {
                            locations.Add(new Pair<int, string>(parentEntry.ID, parentEntry.DisplayName));
                        }

                        tempEntry = parentEntry.ParentFolder as ILFEntry;
                        parentEntry.Dispose();
                        parentEntry = tempEntry as ILFEntry;
                    }
                }
                catch (System.Runtime.InteropServices.COMException exc)
                {
                    // If access is denied partway up, a root link and "\...\" are written first.
                    // The pairs collected before the failure are still appended after them by the
                    // loop below. Any other COM error is standardized and rethrown to the outer
                    // catch.
                    if (ErrorHandler.ConvertToLfError(exc.ErrorCode) == (int)LfErrorEnum.LF_E_ACCESS_DENIED)
                    {
                        HtmlAnchor anchor = new HtmlAnchor();
                        anchor.HRef = string.Format("FolderListing.aspx?db={0}&id={1}",
                            RepositoryName, ROOT_ID);
                        anchor.InnerText = RepositoryName;
                        LocationSpan.Controls.Add(anchor);
                        LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode(@"\...\")));
                    }
                    else
                    {
                        throw ErrorHandler.Standardize(exc);
                    }
                }

                // Reversing gives root-first order. Each folder link is followed by a backslash,
                // and the entry's own name ends the breadcrumb as encoded plain text.
                locations.Reverse();
                foreach (Pair<int, string> x in locations)
                {
                    HtmlAnchor anchor = new HtmlAnchor();
                    anchor.HRef = string.Format("FolderListing.aspx?db={0}&id={1}",
                        RepositoryName, x.First);
                    anchor.InnerText = x.Second;
                    LocationSpan.Controls.Add(anchor);
                    LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode(@"\")));
                }
                LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode(currentEntry.DisplayName)));
                #endregion

                // On a postback the tags come from ViewState instead, so they are not rebuilt
                // here.
                if (!this.Page.IsPostBack)
                {
                    #region Build Tagging Info from EntryID
                    LFTagData allTags = currentEntry.TagData;
                    Dictionary<int, string> selectedTags = new Dictionary<int, string>();
                    // The tag collection is indexed from 1, and a null TagData counts as no tags.
                    int len = (allTags == null ? 0 : allTags.Count);
                    for (int i = 1; i <= len; i++)
                    {
                        LFTag tag = allTags[i];
                        // Dictionary.Add throws on a duplicate tag ID; the outer catch would then
                        // show the error.
                        selectedTags.Add((int)tag.ID, allTags.get_Notes(tag));
                    }
                    SelectedTags = selectedTags;
                    #endregion

                    PrepareTagData();
                }
            }
            catch (Exception exc)
            {
                // Any failure while loading is shown in ErrorMessage rather than thrown from the
                // page.
                ErrorMessage.InnerText = ErrorHandler.Standardize(exc).Message;
                ErrorMessage.Visible = true;
            }
            finally
            {
                // After a shortcut has been followed, this disposes the target entry, because
                // currentEntry was replaced.
                if (currentEntry != null)
                    ((ILFEntry)currentEntry).Dispose();
            }
        }
        /// <summary>
        /// Appends one row to TagsList for each tag the current connection is authorized to use,
        /// and marks the entry's tags as checked. Tags on the entry that are not in the authorized
        /// list get no row.
        /// </summary>
        private void PrepareTagData()
        {
            WebAccessSession wasession = WebAccessSession.GetSessionObject();
            LFDatabase database = wasession.ConnectionManager.GetRepositoryByName(RepositoryName);
            IDictionary<int, string> selectedTags = SelectedTags;
            ILFCollection taggingInfoPrivilege = database.CurrentConnection.GetAuthorizedTags();
            foreach (LFTag tag in taggingInfoPrivilege)
            {
                int tagID = (int)tag.ID;

                // Create a div for each tag
                HtmlGenericControl div = new HtmlGenericControl("div");
                div.Attributes["class"] = "TagRow";

                LiteralControl checkbox = new LiteralControl();
                // Every checkbox shares the name "Tags", so the posted form carries the list of
                // checked tag IDs. For example, tag 7 gets the ID "tag7check". The checkbox is
                // literal HTML, so its state is read only through Request.Form.
                String elementID = "tag" + tagID + "check";
                String elementName = "Tags";
                bool checkerValue = selectedTags.ContainsKey(tagID);
                checkbox.Text = string.Format(
                    "<input type='checkbox' id='{0}' name='{1}' value='{2}' {3} />",
                    elementID, elementName, tagID, checkerValue ? "checked" : "");
                string tagType = "iTagInfo.gif";
                string tagTooltip = StringTable.GetString("INFORMATIONAL_TAG");
                // Security tags get a different icon and tooltip from informational tags.
                if (tag.IsSecure)
                {
                    tagType = "iTagSecurity.gif";
                    tagTooltip = StringTable.GetString("SECURITY_TAG");
                }

                HtmlGenericControl tagNameLabel = new HtmlGenericControl("label");
                tagNameLabel.Attributes["for"] = elementID;
                // The tooltip always shows the name, and adds the description on a second line
                // only when one exists.
                string titleString = StringTable.GetString("NAME") + ": " + tag.Name;
                string rtDescription = tag.Description;
                if (!string.IsNullOrEmpty(rtDescription))
                    titleString += "\n" + StringTable.GetString("DESCRIPTION") + ": " + rtDescription;
                tagNameLabel.Attributes["title"] = titleString;
                // Only the tag name is HTML-encoded here; the icon file and alt text come from
                // fixed values and the string table.
                tagNameLabel.InnerHtml = string.Format("<img src='../Assets/images/icons/{0}' alt='{1}' /> {2}<br />",
                    tagType, tagTooltip, Server.HtmlEncode(tag.Name));

                div.Controls.Add(checkbox);
                div.Controls.Add(tagNameLabel);

                // The note box ID "tag{ID}comment" pairs with the checkbox. SaveButton_Click reads
                // Request.Form under that key to get the note for each checked ID.
                String inputFieldID = "tag" + tagID + "comment";
                HtmlInputText inputField = new HtmlInputText();
                inputField.Attributes["class"] = "CommentInput";
                inputField.Attributes["title"] = string.Format(
                    StringTable.GetString("COMMENT_FORMATTER"), tag.Name
                    );
                inputField.ID = inputFieldID;
                // Only checked tags start with their stored note; other note boxes start empty.
                if (checkerValue)
                {
                    inputField.Value = selectedTags[tagID];
                }

                div.Controls.Add(inputField);

                TagsList.Controls.Add(div);
            }
        }
        /// <summary>
        /// Turns the posted checkboxes and notes into edits, removals and additions on the entry's
        /// tag data, then commits them with a single Update.
        /// </summary>
        protected void SaveButton_Click(object sender, EventArgs e)
        {
            // connect to repository
            WebAccessSession wasession = WebAccessSession.GetSessionObject();
            LFDatabase database = wasession.ConnectionManager.GetRepositoryByName(RepositoryName);

            // get entry's tag data object
            ILFHasTemplate currentEntry = ((ILFDatabase)database).GetEntryByID(EntryID) as ILFHasTemplate;
            try
            {
                LFTagData tagData = currentEntry.TagData;

                // GetValues gives null when no box is checked, so tagsToSet stays empty and every
                // existing tag is removed.
                string[] selectedTags = Request.Form.GetValues("Tags");
                Dictionary<int, string> tagsToSet = new Dictionary<int, string>();
                if (selectedTags != null)
                {
                    for (int i = 0; i < selectedTags.Length; i++)
                    {
                        string tagIDString = selectedTags[i];
                        // A non-numeric or repeated ID throws, and the catch below shows the
                        // error. A missing note box gives a null note.
                        tagsToSet.Add(int.Parse(tagIDString), Request.Form["tag" + tagIDString + "comment"]);
                    }
                }

                // Removals are gathered here and applied after the loop, so tagData is not changed
                // while it is being enumerated.
                List<object> tagsToRemove = new List<object>();
                foreach (LFTag existingTag in tagData)
                {
                    int tagID = (int)existingTag.ID;
                    // For a kept tag, the note is written only if it differs. The tag is then
                    // taken out of tagsToSet, so what is left afterwards are tags to add.
                    if (tagsToSet.ContainsKey(tagID))
                    {
                        string existingValue = tagData.get_Notes(existingTag);
                        string newValue = tagsToSet[tagID];
                        if (!String.Equals(existingValue, newValue))
                            tagData.set_Notes(existingTag, newValue);
                        tagsToSet.Remove(tagID);
                    }
                    else
                    {
                        tagsToRemove.Add(existingTag);
                    }
                }

                foreach (LFTag existingTag in tagsToRemove)
                {
                    tagData.RemoveTag(existingTag);
                }

                // Only tags not already on the entry remain here. A null note is stored as an
                // empty string.
                foreach (KeyValuePair<int, string> newTag in tagsToSet)
                {
                    string comment = newTag.Value;
                    if (comment == null) comment = "";
                    LFTag lftag = ((ILFDatabase)database).GetTagByID(newTag.Key);
                    tagData.AddTag(lftag, comment);
                }

                // Update commits the note changes, removals and additions together.
                tagData.Update();

                // By this point tagsToSet holds only added tags, so changes to notes alone do not
                // call ClearActivePages.
                if (tagsToRemove.Count > 0 || tagsToSet.Count > 0)
                {
                    wasession.ClearActivePages(RepositoryName, currentEntry.ID);
                }

                Response.Redirect(String.Format("MetadataView.aspx?db={0}&id={1}", RepositoryName, EntryID));
            }
            catch (Exception ex)
            {
                // The tag rows are built in code and OnLoad draws them only on the first request,
                // so they are redrawn here from the ViewState copy.
                ErrorMessage.Visible = true;
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                PrepareTagData();
            }
            finally
            {
                // The entry is disposed whether the save succeeded or failed.
                if (currentEntry != null)
                    ((ILFEntry)currentEntry).Dispose();
            }
        }
        #endregion Event Handlers

        /// <summary>
        /// Errors raised by the Footer are shown in the same message box the page uses for its own
        /// errors.
        /// </summary>
        private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            ErrorMessage.InnerText = args.Exception.Message;
            ErrorMessage.Visible = true;
        }
    }
}
