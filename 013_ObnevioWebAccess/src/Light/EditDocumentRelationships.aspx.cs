/*
 * Shows the links between one repository document and other documents, and lets the user add or
 * remove them. OnLoad checks the connection, resolves the entry from the query string (following
 * shortcuts), builds a folder path, and sets up the document picker. On the first request it also
 * fills the link type list and renders the current links through PrepareLinkData. AddButton_Click
 * and RemoveButton_Click reload the document from the EntryID kept in ViewState, change its links,
 * then call PrepareLinkData again. A link is identified by the "source-type-target" string from
 * MakeLinkID, which serves both as the checkbox value and as the key matched on removal.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LFSO91Lib;
using Obnevio.WebAccess.Resources;
using System.Collections.Generic;
using Web.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Light 
{
    /// <summary>
    /// The edit document relationships page.
    /// </summary>
    public class EditDocumentRelationships : WebAccessPage 
    {
        /// <summary>
        /// The form.
        /// </summary>
        protected HtmlForm form1;
        
        /// <summary>
        /// The light version header.
        /// </summary>
        protected Header LightHeader;

        /// <summary>
        /// The message div.
        /// </summary>
        protected HtmlGenericControl MessageDiv;
        
        /// <summary>
        /// The error message.
        /// </summary>
        protected HtmlGenericControl ErrorMessage;
        
        /// <summary>
        /// The location span.
        /// </summary>
        protected HtmlGenericControl LocationSpan;

        /// <summary>
        /// The link entry selector.
        /// </summary>
        protected EntrySelector LinkEntrySelector;

        /// <summary>
        /// The link type label.
        /// </summary>
        protected HtmlGenericControl LinkTypeLabel;

        /// <summary>
        /// The link type list.
        /// </summary>
        protected HtmlSelect LinkTypeList;
        
        /// <summary>
        /// The add button.
        /// </summary>
        protected Button AddButton;

        /// <summary>
        /// The links list.
        /// </summary>
        protected HtmlGenericControl LinksList;
        
        /// <summary>
        /// The remove button.
        /// </summary>
        protected Button RemoveButton;

        /// <summary>
        /// The footer
        /// </summary>
        protected Footer Footer;

        /// <summary>
        /// Handles the On Error event for the footer or header subcontrol.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args">Information (message, stack trace) about the error.</param>
        private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            // Header and footer failures are shown in the page's own error element instead of
            // propagating.
            ErrorMessage.InnerText = args.Exception.Message;
            ErrorMessage.Visible = true;
        }

        /// <summary>
        /// Attach handler to onloading of subcontrol after the full creation of page controls.
        /// </summary>
        /// <param name="e">Information carried with this event.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A new page object handles each request, so the footer handler has to be attached
            // again on every load, postbacks included.
            this.Footer.OnHasError += new Footer.OnErrorEventHandler(this.ChildControl_OnHasError);

            ILFEntry entry = null;
            // Message elements are hidden first, so text set during an earlier postback is not
            // shown again unless this request sets it.
            ErrorMessage.Visible = false;
            MessageDiv.Visible = false;
            AddButton.Text = StringTable.GetString("ADD_LINK");
            RemoveButton.Text = StringTable.GetString("REMOVE_LINKS");
            try
            {
                // With no "db" parameter, the RepositoryName getter finds no stored value and
                // falls back to the logged-in or default repository.
                RepositoryName = Request["db"];

                // When the session is not connected, CheckConnected handles the response and the
                // page stops building here.
                if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                {
                    return;
                }

                WebAccessSession wsession = Common.Util.WebAccessSession.GetSessionObject();
                LFDatabase database = wsession.ConnectionManager.GetRepositoryByName(RepositoryName);
                string id = Request["id"];
                // A non-numeric id leaves EntryID unchanged: the ViewState value on postback, or 0
                // on a first request.
                if (!string.IsNullOrEmpty(id))
                {
                    int entryID = 0;
                    if (int.TryParse(id, out entryID))
                    {
                        this.EntryID = entryID;
                    }
                }
                else
                {
                    // Without an id there is no document to show, so the user is sent to the main
                    // page.
                    Response.Redirect("Main.aspx");
                    return;
                }

                entry = database.GetEntryByID(this.EntryID);
                // A shortcut is swapped for the entry it references, and EntryID is updated so
                // later postbacks work on the real document.
                if (entry.EntryType == EntryType.ETShortcut)
                {
                    ILFEntry realEntry = (ILFEntry)((ILFShortcut)entry).EntryReferenced;
                    entry.Dispose();
                    entry = realEntry;
                    this.EntryID = entry.ID;
                }

                // Ancestors are collected from the nearest parent up to the root; 5 is only the
                // starting capacity.
                List<Pair<int,string>> locationPair = new List<Pair<int, string>>(5);
                ILFEntry iter, old;
                try
                {
                    iter = entry.ParentFolder;
                    while(iter != null)
                    {
                        // The root folder is labelled with the repository name rather than its own
                        // display name.
                        if (iter.ID == ROOT_ID)
                        {
                            locationPair.Add(new Pair<int, string>(iter.ID, RepositoryName));

                        }
                        else
                        {
                            locationPair.Add(new Pair<int, string>(iter.ID, iter.DisplayName));
                        }
                        // The next parent is read before the current folder is disposed, because
                        // it cannot be read afterwards.
                        old = iter.ParentFolder;
                        iter.Dispose();
                        iter = old;
                    }
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    // On access denied the path starts with a root link and "\...\". Ancestors
                    // read before the denial are still appended, so a readable parent A under a
                    // hidden folder gives "Repo\...\A\" followed by the entry name.
                    if (ErrorHandler.ConvertToLfError(ex.ErrorCode) == (int)LfErrorEnum.LF_E_ACCESS_DENIED)
                    {
                        HtmlAnchor repoAnchor = new HtmlAnchor();
                        repoAnchor.HRef = string.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, this.ROOT_ID);
                        repoAnchor.InnerText = RepositoryName;
                        LocationSpan.Controls.Add(repoAnchor);
                        LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode("\\...\\")));
                    }
                    else
                    {
                        // Other COM errors are standardized and rethrown to the outer catch, which
                        // displays them.
                        throw ErrorHandler.Standardize(ex);
                    }
                }
                
                // The list was built child-first; reversing it puts the root first, e.g. [Parent,
                // Grand, Root] becomes [Root, Grand, Parent].
                locationPair.Reverse();
                // Names are wrapped with direction markers when the UI string table says
                // right-to-left.
                bool isRTL = StringTable.GetString("_DIRECTION") == "rtl";
                HtmlAnchor link = null;
                foreach (Pair<int, string> pair in locationPair)
                {
                    link = new HtmlAnchor();
                    link.HRef = string.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, pair.First);
                    link.InnerHtml = StringUtil.GetHtmlWithDirectionMarkers(pair.Second, isRTL);
                    LocationSpan.Controls.Add(link);
                    LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode("\\")));
                }
                // The entry's own name ends the path as plain text, not a link.
                LocationSpan.Controls.Add(new LiteralControl(StringUtil.GetHtmlWithDirectionMarkers(entry.DisplayName, isRTL)));

                // Set up link picker.
                LinkTypeLabel.Attributes["for"] = LinkTypeList.ClientID;
                // The label is tied to the select's client id and names the current entry.
                LinkTypeLabel.InnerText = string.Format(StringTable.GetString("SELECT_RELATIONSHIP_FORMATTER"), entry.DisplayName);
                // The picker shows only documents and opens at the current entry's repository
                // path.
                LinkEntrySelector.ShowOnlyDocs = true;
                LinkEntrySelector.CurrentPath = RepositoryName + entry.FullPath;
                LinkEntrySelector.Database = database;
                
                // The link type list is filled only on the first request. On postback its items
                // and selected value come back from ViewState, which AddButton_Click reads.
                if (!Page.IsPostBack)
                {
                    LinkTypeList.Items.Clear();
                    ILFCollection linkTypes = database.GetAllLinkTypes();
                    foreach (LFLinkType lt in linkTypes)
                    {
                        string sourceName = lt.SourceName;
                        string targetName = lt.TargetName;
                        int linkID = lt.ID;
                        // Each link type yields two options, one per direction. A type with id 7
                        // and names "A"/"B" gives "A/B" with value "S7" and "B/A" with value "T7".
                        // The prefix tells AddButton_Click which end the current document takes.
                        LinkTypeList.Items.Add(new ListItem(string.Format("{0}/{1}", sourceName, targetName), "S" + linkID));
                        LinkTypeList.Items.Add(new ListItem(string.Format("{0}/{1}", targetName, sourceName), "T" + linkID));
                    }

                    this.EntryName = entry.Name;

                    // Prepare link data after entering page the first time only. On postback AddButton_Click and RemoveButton_Click will call PrepareLinkData, so we don't want to redundantly call it on every page load.
                    PrepareLinkData((LFDocument)entry);
                }
            }
            catch (Exception ex)
            {
                // Any failure during loading is reported in the error element rather than ending
                // the request.
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
            finally
            {
                if (entry != null)
                {
                    // The finally also runs on the early returns, where entry is still null.
                    entry.Dispose();
                }
            }
        }

        /// <summary>
        /// Prepares the link data to be displayed in the UI.
        /// </summary>
        /// <param name="doc">The LFDocument whose links to display.</param>
        private void PrepareLinkData(LFDocument doc)
        {
            // The repository is looked up again because this method is called from both button
            // handlers as well as from OnLoad.
            WebAccessSession wsession = Common.Util.WebAccessSession.GetSessionObject();
            LFDatabase database = wsession.ConnectionManager.GetRepositoryByName(RepositoryName);

            // Earlier controls are cleared so re-rendering after an add or remove does not
            // duplicate rows.
            this.LinksList.Controls.Clear();

            ILFCollection links = doc.FindLinks();
            // With no links, the list and the remove button are hidden.
            if (links.Count == 0)
            {
                this.LinksList.Visible = false;
                this.RemoveButton.Visible = false;
                return;
            }

            this.LinksList.Visible = true;
            this.RemoveButton.Visible = true;
            bool isRtl = StringTable.GetString("_DIRECTION") == "rtl";
            // The counter makes each checkbox id unique on the page, and the label's "for"
            // attribute refers to it.
            int count = 0;
            foreach (LFEntryLink ellink in links)
            {
                string name = "";
                string relname = "";
                LFLinkType lt = ellink.LinkType;
                ILFEntry iterEnt = ellink.Target;

                // FindLinks returns links in either direction. When this document is the target,
                // the remote entry is the source: the bold label uses TargetName and the
                // parenthesis uses SourceName. Otherwise the two are swapped.
                if (iterEnt.ID == this.EntryID)
                {
                    name = lt.SourceName;
                    relname = lt.TargetName;
                    // The target object is disposed before being replaced by the source.
                    iterEnt.Dispose();
                    iterEnt = (ILFEntry)ellink.Source;
                }
                else
                {
                    name = lt.TargetName;
                    relname = lt.SourceName;
                }

                // Found entry. Add piece of HTML to results page.
                string remoteEntName = iterEnt.DisplayName;
                string remoteEntLoc = RepositoryName + iterEnt.FullPath;
                int remoteEntId = iterEnt.ID;
                // The icon is looked up by the remote entry's id.
                string remoteEntIconPath = EntryHelper.GetIconPathFromEntry(iterEnt.ID, database, Server);

                LinksList.Controls.Add(new LiteralControl("<br />"));


                // The checkbox value is the same key that RemoveButton_Click builds for each link,
                // so posted values can be matched back to links.
                string linkID = MakeLinkID(ellink);
                LiteralControl checkboxControl = new LiteralControl();
                string checkboxID = "link" + count + "check";
                // The checkbox is raw HTML that shares the name "Links", so all checked boxes
                // arrive as one multi-valued form field.
                checkboxControl.Text = string.Format("<input type='checkbox' id='{0}' name='{1}' value='{2}' {3} />", 
                    checkboxID, 
                    "Links", 
                    linkID,
                    false ? "checked" : ""); // Rendering code that's in server controls, need to hack around it since this isn't a server control.

                LinksList.Controls.Add(checkboxControl);
                // Relationship names are HTML-encoded, and display names and paths get direction
                // markers. The view URL carries the URL-encoded repository name and is
                // HTML-encoded as a whole for the href attribute.
                this.LinksList.Controls.Add(
                    new LiteralControl(
                        string.Format(
                            "<label for='{0}'><b>{1}:</b> <a href='{7}'><img src='../{2}' alt='{3}' />{4}</a> ({5})</label><br />" +
                            "<span class='Details Indented'>{6}</span><br />", 
                            checkboxID,
                            Server.HtmlEncode(relname), 
                            remoteEntIconPath, 
                            StringTable.GetString("DOCUMENT_ICON"), 
                            StringUtil.GetHtmlWithDirectionMarkers(remoteEntName, isRtl), 
                            Server.HtmlEncode(name), 
                            StringUtil.GetHtmlWithDirectionMarkers(remoteEntLoc, isRtl),
                            Server.HtmlEncode(string.Format("DocumentView.aspx?db={0}&id={1}", Server.UrlEncode(RepositoryName), remoteEntId))
                            )));

                // Each remote entry is disposed before the next link is processed.
                iterEnt.Dispose();
                count++;
            }
            // Trailing break after the last link row.
            LinksList.Controls.Add(new LiteralControl("<br />"));
        }


        /// <summary>
        /// Occurs when the Add Button is clicked.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The empty event args.</param>
        protected void AddButton_Click(object sender, EventArgs e)
        {
            WebAccessSession wsession = Common.Util.WebAccessSession.GetSessionObject();
            LFDatabase database = wsession.ConnectionManager.GetRepositoryByName(RepositoryName);
            // The document is reloaded by the EntryID kept in ViewState. This line sits outside
            // the try, so a failure here is not caught by this handler.
            LFDocument doc = (LFDocument)database.GetEntryByID(this.EntryID);
            ILFEntry selectedEntry = null;
            try
            {
                // With nothing selected, the exception carries a localized message that the catch
                // below displays.
                selectedEntry = LinkEntrySelector.SelectedEntry;
                if (selectedEntry == null)
                {
                    throw new Exception(StringTable.GetString("ENTRY_PICKER_EXCLUDE_ERROR_MSG"));
                }

                // A selected shortcut is replaced by its referenced entry so the link joins the
                // real document.
                if (selectedEntry.EntryType == EntryType.ETShortcut)
                {
                    ILFEntry realEntry = (ILFEntry)((ILFShortcut)selectedEntry).EntryReferenced;
                    selectedEntry.Dispose();
                    selectedEntry = realEntry;
                }

                // Only documents can be linked; folders and other entries are rejected with a
                // message.
                if (selectedEntry.EntryType != EntryType.ETDocument)
                {
                    throw new Exception(StringTable.GetString("LINK_NOT_DOCUMENT_ERROR"));
                }

                string linkType = LinkTypeList.Value;
                // "S" makes the current document the source. For "T7", direction is false, so the
                // selected document becomes the source, the current one the target, and link type
                // id 7 is used.
                bool direction = linkType.StartsWith("S");

                LFEntryLink newLink = new LFEntryLinkClass();
                // Substring(1) strips the direction prefix; int.Parse throws on a malformed value,
                // and the catch shows that error.
                LFLinkType relationship = database.GetLinkTypeByID(int.Parse(linkType.Substring(1)));
                LFDocument sourceDoc = direction ? doc : ((LFDocument)selectedEntry);
                LFDocument targetDoc = direction ? ((LFDocument)selectedEntry) : doc;

                newLink.Create(sourceDoc, targetDoc, relationship);

                MessageDiv.InnerText = string.Format(StringTable.GetString("LINK_ADDED_FORMATTER"), selectedEntry.DisplayName);
                MessageDiv.Visible = true;
                // Update all active documents.
                wsession.ClearActivePages(RepositoryName, doc.ID);
                wsession.ClearActivePages(RepositoryName, selectedEntry.ID);
            }
            catch (Exception ex)
            {
                ErrorMessage.Visible = true;
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
            }
            finally
            {
                if (selectedEntry != null)
                {
                    selectedEntry.Dispose();
                }

                if (doc != null)
                {
                    // Refreshing in the finally re-renders the list whether or not the add
                    // succeeded; the document is disposed only afterwards.
                    PrepareLinkData(doc);
                    doc.Dispose();
                }
            }
        }

        /// <summary>
        /// Occurs when the RemoveButton is clicked.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The empty event args</param>
        protected void RemoveButton_Click(object sender, EventArgs e)
        {
            WebAccessSession wsession = Common.Util.WebAccessSession.GetSessionObject();
            LFDatabase database = wsession.ConnectionManager.GetRepositoryByName(RepositoryName);
            LFDocument doc = (LFDocument)database.GetEntryByID(this.EntryID);
            try
            {
                // GetValues returns null when no checkbox is checked, which becomes an empty list
                // and deletes nothing.
                string[] checkedValues = Request.Form.GetValues("Links");
                List<string> stringPairs = checkedValues == null ? new List<string>() : new List<string>(checkedValues);
                ILFCollection links = doc.FindLinks();

                // Sorting is required for BinarySearch below; both use the default string
                // comparer, so they agree.
                stringPairs.Sort();

                List<LFEntryLink> toDelete = new List<LFEntryLink>();
                // For each link, build its 'sourceID'-'linkTypeID'-'targetID' key
                // and look in the checked values to see
                // if we should delete it.
                foreach (LFEntryLink ellink in links)
                {
                    string key;
                    int index;
                    key = MakeLinkID(ellink);
                    // A posted "12-3-40" matches the link with source 12, type 3 and target 40.
                    // Removing the matched value lets each posted key select at most one link.
                    index = stringPairs.BinarySearch(key);
                    if (index >= 0)
                    {
                        stringPairs.RemoveAt(index);
                        toDelete.Add(ellink);
                    }
                }
                // Links are deleted after the enumeration ends rather than while the collection is
                // being iterated.
                foreach (LFEntryLink ellink in toDelete)
                {
                    ellink.Delete();
                }

                // Only this document's open pages are cleared, and only when something was
                // deleted.
                if (toDelete.Count > 0)
                {
                    wsession.ClearActivePages(RepositoryName, doc.ID);
                }

                // The message reports the number deleted, which may be 0.
                MessageDiv.InnerText = string.Format(StringTable.GetString("LINKS_REMOVED_FORMATTER"), toDelete.Count);
                MessageDiv.Visible = true;
            }
            catch (Exception ex)
            {
                ErrorMessage.Visible = true;
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                
            }
            finally
            {
                if (doc != null)
                {
                    // As in AddButton_Click, the list is rebuilt whether or not removal succeeded,
                    // then the document is disposed.
                    PrepareLinkData(doc);
                    doc.Dispose();
                }
            }
        }

        /// <summary>
        /// Creates a string representing a link.
        /// The link is a tuple (source, relationship, target) containing the ids of each component.
        /// </summary>
        /// <param name="link">The LFEntryLink to convert to a string representation.</param>
        /// <returns>A string that represents the (source/relationship/target) tuple for the link.</returns>
        private string MakeLinkID(LFEntryLink link)
        {
            // Each endpoint is disposed as soon as its ID has been read.
            ILFEntry entSource = (ILFEntry)link.Source;
            int linkSource = entSource.ID;
            entSource.Dispose();
            ILFEntry entTo = (ILFEntry)link.Target;
            int linkTarget = entTo.ID;
            entTo.Dispose();

            // For source 12, link type 3 and target 40 the result is "12-3-40"; PrepareLinkData
            // uses it as the checkbox value and RemoveButton_Click as the lookup key.
            return string.Format("{0}-{1}-{2}", linkSource, link.LinkType.ID, linkTarget);
        }

        /// <summary>
        /// The ID of the entry. Persists between postback. Contained to the control
        /// </summary>
        public int EntryID
        {
            get
            {
                // Returns 0 until OnLoad stores an id; a parsed id or a resolved shortcut target
                // overwrites it.
                if (this.ViewState["ID"] != null)
                {
                    return (int)this.ViewState["ID"];
                }
                return 0;

            }

            set
            {
                this.ViewState["ID"] = value;
            }
        }

        /// <summary>
        /// The name of the entry. Persists between postback. Contained to the control
        /// </summary>
        public string EntryName
        {
            get
            {
                // Returns an empty string until the first request stores the entry's name.
                if (this.ViewState["EntryName"] != null)
                {
                    return (string)this.ViewState["EntryName"];
                }
                return "";

            }

            set
            {
                this.ViewState["EntryName"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the RepositoryName between postbacks.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                // A value stored in ViewState wins, including one set from the "db" parameter.
                if (this.ViewState["RepositoryName"] != null)
                {
                    return (string)this.ViewState["RepositoryName"];
                }

                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                string repo = cm.GetLoggedInRepositoryName();
                
                // If no repository is logged in, or the named one is not logged in this session,
                // the default repository is used instead.
                if (string.IsNullOrEmpty(repo)
                  || !ConnectionManager.IsLoggedIn(repo, Session))
                {
                    repo = cm.GetDefaultRepositoryName();
                }

                // The resolved name is stored so later reads and postbacks reuse it without
                // another lookup.
                this.ViewState["RepositoryName"] = repo;

                return repo;
            }

            set
            {
                this.ViewState["RepositoryName"] = value;
            }
        }

        /// <summary>
        /// The ID of the repository root folder.
        /// </summary>
        protected int ROOT_ID = 1;
    }
}
