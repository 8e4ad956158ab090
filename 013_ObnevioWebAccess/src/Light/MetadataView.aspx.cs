/*
 * Renders a read-only metadata page for one repository entry. It picks the entry from a path, an
 * id or the first posted selection, follows a shortcut to its target, and builds a breadcrumb of
 * ancestor folders. On the first request it also fills the fields, tags, document links and
 * version group sections. The page's state lives in ViewState through the properties at the end:
 * repository, path, id, scale, page count and folder flag. OnLoad must set those before
 * PrepareMetadata reads IsFolder, EntryID, RepositoryName and Scale. Failures from OnLoad, and
 * errors raised by the Footer control, are shown as text in the ErrorMessage element.
 */
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;
using System;
using System.Runtime.InteropServices;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Web.Util;
using System.Collections.Generic;

namespace Obnevio.WebAccess.Light
{
    public class MetadataView : WebAccessPage
    {
        protected HtmlForm form1;
        protected Header LightHeader;
        protected HtmlGenericControl ErrorMessage;
        protected HtmlGenericControl LocationSpan;
        protected HtmlGenericControl FieldsHeader;
        protected HtmlGenericControl EditFieldsMessage;
        protected HtmlAnchor EditFields;
        protected HtmlGenericControl FieldsContainer;
        protected HtmlGenericControl TagsHeader;
        protected HtmlGenericControl EditTagsMessage;
        protected HtmlAnchor EditTags;
        protected HtmlGenericControl TagsContainer;
        protected HtmlGenericControl DocumentRelationshipsHeader;
        protected HtmlAnchor EditDocumentRelationships;
        protected HtmlGenericControl DocumentRelationshipsContainer;
        protected HtmlGenericControl LinkGroupsHeader;
        protected HtmlAnchor EditLinkGroups;
        protected HtmlGenericControl LinkGroupsContainer;
        protected HtmlAnchor ViewPagesLink;
        protected HtmlAnchor ViewThumbnailsLink;
        protected Footer Footer;

        /// <summary>
        /// A child control error handler
        /// </summary>
        /// <param name="sender">The child control that has raised the callback.</param>
        /// <param name="args">The event args.</param>
        void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            // Shows the child control's exception text in the same element that OnLoad's catch
            // block writes standardized messages to.
            ErrorMessage.InnerText = args.Exception.Message;
            ErrorMessage.Visible = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Footer errors reach the shared error element through this subscription, which is
            // made again on every request.
            Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);
            ILFEntry entryToProcess = null;

            // Hidden at the start so that it only appears when something during this request
            // writes to it.
            ErrorMessage.Visible = false;
            try
            {
                // If the "db" parameter is missing, this stores null, and the RepositoryName
                // getter then falls back to the logged-in or default repository name.
                RepositoryName = Request["db"];
                                              
                // When the connection check fails, processing stops here. The check receives the
                // login URL with needlogin=1 and the request's profile value.
                if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                {
                    return;
                }

                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFDatabase repositoryObject = session.ConnectionManager.GetRepositoryByName(RepositoryName);

                // The entry is chosen in order of precedence: a non-empty "path" wins, then "id",
                // then the first posted SelectedEntries value. For example, ?path=X&id=5 uses X
                // and ignores the id.
                string entryPath = Request["path"];
                if (!String.IsNullOrEmpty(entryPath))
                {
                    Path = entryPath;
                }
                else
                {
                    string entryId = Request["id"];
                    if (!String.IsNullOrEmpty(entryId))
                    {
                        int id = 0;
                        // A non-numeric id leaves EntryID at whatever ViewState already holds,
                        // which is 0 on a first request.
                        if (int.TryParse(entryId, out id))
                        {
                            EntryID   = id;
                        }
                    }
                    else
                    {
                        // Only the first selected entry is used. With no selection at all, the
                        // user is sent to Main.aspx.
                        string[] selectedEntries = Request.Form.GetValues("SelectedEntries");
                        if (selectedEntries == null || selectedEntries.Length < 1)
                        {
                            Response.Redirect("Main.aspx");//if select no entry back to Main.aspx
                            return;
                        }
                        int id = 0;
                        if (int.TryParse(selectedEntries[0], out id))
                        {
                            EntryID = id;
                        }
                    }
                }

                string strScale = Request["s"];
                if (!String.IsNullOrEmpty(strScale))
                {
                    // int.Parse throws on a non-numeric "s". That exception reaches the outer
                    // catch and is shown as the page error.
                    Scale = int.Parse(strScale);
                }

                // If there is neither a path nor a nonzero id, no entry is looked up and
                // entryToProcess stays null.
                if (!String.IsNullOrEmpty(Path) || EntryID != 0)
                {
                    if (!String.IsNullOrEmpty(Path))
                    {
                        entryToProcess = repositoryObject.GetEntryByPath(Path);
                    }
                    else
                    {
                        entryToProcess = repositoryObject.GetEntryByID(EntryID);
                    }

                    // A shortcut is swapped for the entry it references. The shortcut object is
                    // disposed first, so the finally block later disposes only the target.
                    if (entryToProcess.EntryType == EntryType.LF_SHORTCUT_ENTRY)
                    {
                        ILFEntry tempEntry = ((ILFShortcut)entryToProcess).EntryReferenced;
                        entryToProcess.Dispose();
                        entryToProcess = tempEntry;
                    }

                    EntryName   = entryToProcess.DisplayName;
                    // Path is rebuilt as the repository name followed by the entry's full path.
                    // For example, repository "Repo" and full path "\A\Doc" give "Repo\A\Doc".
                    // This value is later recorded as a recent entry.
                    Path        = RepositoryName + entryToProcess.FullPath;
                    EntryID     = entryToProcess.ID;
                    
                    // Cannot modify metadata on checked-out documents.
                    EditFieldsMessage.Visible = EditTagsMessage.Visible = false;
                    // Only document entries can be locked. When one is locked, both edit messages
                    // show the checked-out text and the field and tag edit links are hidden.
                    if (entryToProcess.EntryType == EntryType.LF_DOCUMENT_ENTRY)
                    {
                        ILFDocument document = (ILFDocument)entryToProcess;
                        if (document.PLockData.IsLocked)
                        {
                            EditFieldsMessage.InnerText = EditTagsMessage.InnerText = StringTable.GetString("CHECKEDOUT_DOCS_NOT_MODIFIED");
                            EditFieldsMessage.Visible = EditTagsMessage.Visible = true;
                            EditFields.Visible = EditTags.Visible = false;
                        }
                    }
                }

                // create list of ancestry for constructing nav bar
                List<Pair<int, string>> ancestry = new List<Pair<int, string>>();

                // Both variables drive the upward walk below: parent is read before next is
                // disposed, so the loop can continue after releasing each folder.
                ILFEntry next, parent;

                try
                {
                    // Climbs from the entry's parent folder until ParentFolder yields null,
                    // collecting id and name pairs. The folder whose id equals ROOT_ID is labelled
                    // with the repository name instead of its display name.
                    for (next = (ILFEntry)entryToProcess.ParentFolder; next != null; next = parent)
                    {
                        if (next.ID == ROOT_ID)
                        {
                            ancestry.Add(new Pair<int, string>(next.ID, RepositoryName));
                        }
                        else
                        {
                            ancestry.Add(new Pair<int, string>(next.ID, next.DisplayName));
                        }
                        parent = (ILFEntry)next.ParentFolder;
                        next.Dispose();
                    }
                }
                catch (COMException comException)
                {
                    // When access is denied during the walk, a repository link followed by "\...\"
                    // is rendered. Pairs collected before the failure are still rendered after it.
                    // Any other COM error is standardized and rethrown to the outer catch.
                    long lfError = ErrorHandler.ConvertToLfError(comException.ErrorCode);
                    if (lfError == (long)LfErrorEnum.LF_E_ACCESS_DENIED)
                    {
                        // no permission to view current entry, we just render repo name to the Entry Info.
                        HtmlAnchor repoAnchor = new HtmlAnchor();
                        repoAnchor.HRef = String.Format("FolderListing.aspx?db={0}&id={1}", Server.UrlEncode(RepositoryName), ROOT_ID);
                        repoAnchor.InnerText = RepositoryName;
                        LocationSpan.Controls.Add(repoAnchor);
                        LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode(@"\...\")));
                    }
                    else
                    {
                        WebAccessException webAccessException = ErrorHandler.Standardize(comException);
                        throw webAccessException;
                    }
                }
                // Ancestors are collected nearest first, so they are reversed into root-first
                // order. For example, a document in \A\B yields [B, A, root], which becomes [root,
                // A, B].
                ancestry.Reverse();

                // Right-to-left mode is taken from the string table's direction entry and controls
                // the direction markers around names and paths.
                bool rtl = StringTable.GetString("_DIRECTION") == "rtl";
                // Each ancestor becomes a FolderListing link followed by a backslash separator.
                foreach (Pair<int, string> entry in ancestry)
                {
                    HtmlAnchor ancestorHtmlAnchor = new HtmlAnchor();
                    ancestorHtmlAnchor.HRef = String.Format("FolderListing.aspx?db={0}&id={1}",Server.UrlEncode(RepositoryName), entry.First);
                    ancestorHtmlAnchor.InnerHtml = StringUtil.GetHtmlWithDirectionMarkers(entry.Second, rtl);
                    LocationSpan.Controls.Add(ancestorHtmlAnchor);
                    LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode(@"\")));
                }
                
                // The entry itself ends the breadcrumb as plain text, without a link.
                LocationSpan.Controls.Add(new LiteralControl(StringUtil.GetHtmlWithDirectionMarkers(EntryName, rtl)));
                // The page-count, recent-entry, link and metadata steps run only on the first
                // request. A postback repeats only the entry lookup, lock check and breadcrumb
                // above.
                if (!Page.IsPostBack)
                {
                    if (entryToProcess.EntryType == EntryType.LF_DOCUMENT_ENTRY)
                    {
                        // Documents take their page count. Any other entry type is marked as a
                        // folder, and that flag decides which cast PrepareMetadata uses.
                        TotalPages = ((LFDocument)entryToProcess).PageStats.PageCount;
                    }
                    else
                    {
                        IsFolder = true;
                    }

                    UserSettings userSettings = session.ConnectionManager.GetUserSettings(repositoryObject);
                    // Records the repository-anchored Path built above, together with the folder
                    // flag.
                    EntryHelper.RecordRecentEntry(repositoryObject, userSettings, Path, IsFolder);

                    // The page and thumbnail links appear only when there is at least one page.
                    // Folders keep TotalPages at 0, so both links stay hidden for them.
                    ViewPagesLink.Visible = TotalPages > 0;
                    ViewThumbnailsLink.Visible = TotalPages > 0;

                    string encodedRepositoryName = Server.UrlEncode(RepositoryName);
                    ViewPagesLink.HRef = String.Format("DocumentView.aspx?db={0}&id={1}&s={2}",encodedRepositoryName,EntryID,Scale.ToString());
                    ViewThumbnailsLink.HRef = String.Format("ThumbnailView.aspx?db={0}&id={1}",encodedRepositoryName,EntryID,Scale.ToString());

                    // All four edit pages receive the URL-encoded repository name and the resolved
                    // entry id.
                    EditFields.HRef = "EditFields.aspx?db=" + encodedRepositoryName + "&id=" + EntryID.ToString();
                    EditTags.HRef = "EditTags.aspx?db=" + encodedRepositoryName + "&id=" + EntryID.ToString();
                    EditDocumentRelationships.HRef = "EditDocumentRelationships.aspx?db=" + encodedRepositoryName + "&id=" + EntryID.ToString();
                    EditLinkGroups.HRef = "EditLinkGroups.aspx?db=" + encodedRepositoryName + "&id=" + EntryID.ToString();

                    // A read-only trustee loses all four edit links, in addition to any hidden
                    // earlier by the checked-out check.
                    if (((ILFSecurableTrustee)repositoryObject.CurrentConnection.Trustee).ReadOnlyAccess)
                    {
                        EditFields.Visible = false;
                        EditTags.Visible = false;
                        EditDocumentRelationships.Visible = false;
                        EditLinkGroups.Visible = false;
                    }

                    // The entry is still undisposed here. The finally block releases it only after
                    // metadata rendering finishes.
                    PrepareMetadata(entryToProcess);
                }
            }
            catch (Exception exception)
            {
                // Any failure, including standardized COM errors rethrown from the ancestor walk,
                // is turned into the visible error message rather than propagating.
                ErrorMessage.InnerText = ErrorHandler.Standardize(exception).Message;
                ErrorMessage.Visible = true;
            }
            finally
            {
                // Disposes either the resolved entry or a shortcut's target, since the shortcut
                // itself was already disposed above.
                if (entryToProcess != null)
                {
                    entryToProcess.Dispose();
                }
            }
        }

        /// <summary>
        /// Puts the metadata of an entry into the appropriate fields and relationships messages and containers.
        /// </summary>
        /// <param name="entry">LFSO91Lib.ILFEntry : The entry to obtain metadata from.</param>
        private void PrepareMetadata(ILFEntry entry)
        {
            // Folders hide the relationships and link-group headers and only read field data.
            // Documents also list their links and version group members. Fields and tags are then
            // rendered for both kinds.
            bool rtl = StringTable.GetString("_DIRECTION") == "rtl";
            ILFFieldData fieldData = null;
            LFTagData tagData = entry.TagData;
            if (IsFolder)
            {
                DocumentRelationshipsHeader.Visible = false;
                LinkGroupsHeader.Visible = false;
                LFFolder folder = (LFFolder)entry;
                fieldData = folder.get_FieldDataEx(true);
            }
            else
            {
                LFDocument document = (LFDocument)entry;
                fieldData = document.get_FieldDataEx(true);

                // find links
                ILFCollection links = document.FindLinks();
                // A document with no links shows the localized no-links text instead of a list.
                if (links.Count == 0)
                {
                    DocumentRelationshipsContainer.Controls.Add(new LiteralControl(StringTable.GetString("NO_LINKS")));
                }
                else
                {
                    bool firstTime = true;
                    foreach (LFEntryLink link in links)
                    {
                        string thatText = "";
                        string thisText = "";
                        LFLinkType linkType = link.LinkType;
                        ILFEntry document2 = (LFEntry)link.Target;
                        // A link may have the current document on either end. If it is the target,
                        // the other document is the link's source and the role names swap. Either
                        // way, the bold label is the current document's role and the parenthesized
                        // name is the other document's role.
                        if (document2.ID == EntryID)
                        {
                            thatText = linkType.SourceName;
                            thisText = linkType.TargetName;
                            // The target object is released before the variable is reused for the
                            // source, so each fetched end is disposed once.
                            document2.Dispose();
                            document2 = (LFEntry)link.Source;
                        }
                        else
                        {
                            thatText = linkType.TargetName;
                            thisText = linkType.SourceName;
                        }

                        string displayName = document2.DisplayName;
                        string path = RepositoryName + document2.FullPath;
                        int documentId = document2.ID;
                        // The URL is HTML-attribute encoded because it is placed inside a
                        // single-quoted href.
                        string documentUrl = System.Web.HttpUtility.HtmlAttributeEncode(String.Format("DocumentView.aspx?db={0}&id={1}&s={2}", Server.UrlEncode(RepositoryName), documentId, Scale.ToString()));

                        string documentIconPath = EntryHelper.GetIconPathFromEntry(document2.ID, document2.Database, Server);
                        // The firstTime flag puts a line break between entries but not before the
                        // first one.
                        if (firstTime)
                        {
                            firstTime = false;
                        }
                        else
                        {
                            DocumentRelationshipsContainer.Controls.Add(new LiteralControl("<br />"));
                        }
                        DocumentRelationshipsContainer.Controls.Add(new LiteralControl(String.Format("<b>{0}:</b> <a href='{1}'> <img src='../{2}' alt='{3}' />{4}</a> ({5})<br /><span class='Details'>{6}</span><br />", Server.HtmlEncode(thisText), documentUrl, documentIconPath, StringTable.GetString("DOCUMENT_ICON"), StringUtil.GetHtmlWithDirectionMarkers(displayName, rtl), Server.HtmlEncode(thatText), StringUtil.GetHtmlWithDirectionMarkers(path, rtl))));
                        document2.Dispose();
                    }
                }

                LFVersionData vData = document.VersionData;
                LFVersionGroup versionGroup = vData.VersionGroup;

                // A null version group means the document belongs to no linked group, and the
                // localized message is shown instead.
                if (versionGroup == null)
                {
                    LinkGroupsContainer.Controls.Add(new LiteralControl(StringTable.GetString("NOT_IN_LINKED_GROUP")));
                }
                else
                {
                    bool firstTime = true;
                    foreach (LFDocument document2 in versionGroup)
                    {
                        LFVersionData dvData = document2.VersionData;
                        int version = dvData.Version;
                        string displayName = document2.DisplayName;
                        int documentId = document2.ID;
                        string documentUrl = System.Web.HttpUtility.HtmlAttributeEncode(String.Format("DocumentView.aspx?db={0}&id={1}&s={2}", Server.UrlEncode(RepositoryName), documentId, Scale.ToString()));
                        string documentIconPath = EntryHelper.GetIconPathFromEntry(document2.ID, document2.Database, Server);
                        string path = RepositoryName + document2.FullPath;
                        string dateString = document2.LastChanged.ToString();
                        string createdBy = document2.CreatorName;
                        // The creator part is left out entirely when the creator name is empty.
                        // Date and path are always added after it.
                        string user = string.IsNullOrEmpty(createdBy) ? "" : "<span>" + StringUtil.GetHtmlWithDirectionMarkers(createdBy, rtl) + "</span> - ";
                        string notes = dvData.VersionNotes;
                        user += "<span>" + dateString + "</span> - <span>" + StringUtil.GetHtmlWithDirectionMarkers(path, rtl) + "</span>";
                        if (firstTime)
                        {
                            firstTime = false;
                        }
                        else
                        {
                            LinkGroupsContainer.Controls.Add(new LiteralControl("<br />"));
                        }
                        // The current document is shown in bold without a link. Other group
                        // members link to DocumentView. The two formats number their placeholders
                        // differently because only the second includes documentUrl.
                        if (documentId == EntryID)
                        {
                            LinkGroupsContainer.Controls.Add(new LiteralControl(String.Format("<b>{0} {1}: <img src='../{2}' alt='{3}' />{4}</b><br /><span class='Details ForceFlow'><b>{6}:</b> {7}</span><br/><span class='Details'>{5}</span><br />", StringTable.GetString("LINK"), version, documentIconPath, StringTable.GetString("DOCUMENT_ICON"), StringUtil.GetHtmlWithDirectionMarkers(displayName, rtl), user, StringTable.GetString("COMMENTS"), Server.HtmlEncode(notes))));
                        }
                        else
                        {
                            LinkGroupsContainer.Controls.Add(new LiteralControl(String.Format("<b>{0} {1}:</b> <a href='{2}'> <img src='../{3}' alt='{4}' />{5}</a><br /><span class='Details ForceFlow'><b>{7}:</b> {8}</span><br/><span class='Details'>{6}</span><br />", StringTable.GetString("LINK"), version, documentUrl, documentIconPath, StringTable.GetString("DOCUMENT_ICON"), StringUtil.GetHtmlWithDirectionMarkers(displayName, rtl), user, StringTable.GetString("COMMENTS"), Server.HtmlEncode(notes))));
                        }
                        document2.Dispose();
                    }
                }
            }
            int fieldCount = fieldData.FieldCount;
            int supplementalFieldCount = fieldData.SupplementalFieldCount;
            LFTemplate template = fieldData.Template;
            // Falls back to the localized no-template text when no template is assigned.
            string templateName = template == null ? StringTable.GetString("NO_TEMPLATE_ASSIGNED") : template.Name;

            FieldsContainer.Controls.Add(new LiteralControl(String.Format("<b>{0}: {1}</b><br /><br />", StringTable.GetString("TEMPLATE"), Server.HtmlEncode(templateName))));
            bool supplementalFirstTime = true;
            // Field indexes are 1-based and run up to FieldCount. Fields with a null value are
            // skipped entirely.
            for (int i = 1; i <= fieldCount; i++)
            {
                object value = fieldData.get_FieldByIndex(i);
                if (value != null)
                {

                    string name = fieldData.get_FieldName(i);
                    Field_Type type = fieldData.get_FieldTypeByIndex(i);
                    string output = "";
                    // Multi-value fields arrive as an object array and are joined with "; ". A
                    // null item leaves an empty slot, so [a, null, c] becomes "a; ; c".
                    if (value.GetType() == typeof(object[]))
                    {
                        object[] valueArray = (object[])value;
                        for (int j = 0; j < valueArray.Length; j++)
                        {
                            if (j != 0)
                            {
                                output += "; ";
                            }
                            object item = valueArray[j];
                            output += item == null ? "" : GetFieldString(type, item);
                        }
                    }
                    else
                    {
                        output = GetFieldString(type, value);
                    }

                    // Fields with empty output are not printed, whether supplemental or not.
                    bool supplemental = fieldData.get_IsSupplementalField(name);
                    if (!String.IsNullOrEmpty(output))
                    {
                        if (supplemental)
                        {
                            // A single break is inserted before the first printed supplemental
                            // field to set it apart. The break is skipped when that field is at
                            // index 1, since nothing precedes it.
                            if (supplementalFirstTime)
                            {
                                supplementalFirstTime = false;
                                if (i > 1)
                                {
                                    FieldsContainer.Controls.Add(new LiteralControl("<br />"));
                                }
                            }
                        }
                        FieldsContainer.Controls.Add(new LiteralControl(String.Format("<b>{0}:</b> {1}<br />", Server.HtmlEncode(name), Server.HtmlEncode(output))));
                    }
                }
            }

            // Missing tag data counts as zero tags. Tags are indexed from 1, like fields.
            int tagCount = tagData == null ? 0 : tagData.Count;
            for (int i = 1; i <= tagCount; i++)
            {
                LFTag tag = tagData[i];
                string icon = "iTagInfo.gif";
                string type = StringTable.GetString("INFORMATIONAL_TAG");
                // Secure tags get the security icon and label. All other tags use the
                // informational ones.
                if (tag.IsSecure)
                {
                    icon = "iTagSecurity.gif";
                    type = StringTable.GetString("SECURITY_TAG");
                }
                string notes = tagData.get_Notes(tag);

                TagsContainer.Controls.Add(new LiteralControl(String.Format("<img src='../Assets/images/icons/{0}' alt='{1}' /> {2} <span class='Details'>{3}</span><br />", icon, type, Server.HtmlEncode(tag.Name), Server.HtmlEncode(notes))));
            }

            // With no tags, the localized no-tags text fills the container.
            if (tagCount == 0)
            {
                TagsContainer.Controls.Add(new LiteralControl(StringTable.GetString("NO_TAGS")));
            }
        }

        /// <summary>
        /// Formats one field value according to its field type. Date, time and timestamp types are
        /// cast to DateTime and formatted through DateTimeUtil. Every other type uses the value's
        /// own ToString.
        /// </summary>
        private string GetFieldString(Field_Type type, object value)
        {
            string output;
            switch (type)
            {
                case Field_Type.LF_FT_DATE:
                    // The date type shows only the short date form.
                    output = DateTimeUtil.GetShortDateString((System.DateTime)value);
                    break;
                case Field_Type.LF_FT_TIME:
                    output = DateTimeUtil.GetString((System.DateTime)value);
                    break;
                case Field_Type.LF_FT_TIMESTAMP:
                    // Print the stamp as time because the LF Client doesn't print the date.
                    output = DateTimeUtil.GetLongTimeString((System.DateTime)value);
                    break;
                default:
                    output = value.ToString();
                    break;
            }
            return output;
        }

        /// <summary>
        /// The path of the current Entry, anchored with the repository
        /// </summary>
        public string Path
        {
            get
            {
                // Backed by ViewState so the value survives postbacks. It returns null until set.
                if (this.ViewState["Path"] != null)
                {
                    return (string)this.ViewState["Path"];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                this.ViewState["Path"] = value;
            }
        }

        /// <summary>
        /// The name of the current Entry
        /// </summary>
        public string EntryName
        {
            get
            {
                // Returns an empty string rather than null when unset, so the breadcrumb and
                // direction-marker calls always receive text.
                if (this.ViewState["EntryName"] != null)
                {
                    return (string)this.ViewState["EntryName"];
                }
                else
                {
                    return "";
                }
            }
            set
            {
                this.ViewState["EntryName"] = value;
            }
        }

        /// <summary>
        /// If the current Entry is a folder
        /// </summary>
        public bool IsFolder
        {
            get
            {
                // Defaults to false, so an entry is treated as a document until OnLoad sets the
                // flag on a first request.
                if (this.ViewState["IsFolder"] != null)
                {
                    return (bool)this.ViewState["IsFolder"];
                }
                else
                {
                    return false;
                }
            }
            set
            {
                ViewState["IsFolder"] = value;
            }
        }

        /// <summary>
        /// The Total Pages of the document
        /// </summary>
        public int TotalPages
        {
            get
            {
                // Defaults to 0 when unset, which keeps the page and thumbnail links hidden.
                if (this.ViewState["TotalPages"] != null)
                {
                    return (int)this.ViewState["TotalPages"];
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                this.ViewState["TotalPages"] = value;
            }
        }

        /// <summary>
        /// The Entry ID
        /// </summary>
        public int EntryID
        {
            get
            {
                // Stored under the ViewState key "ID". It defaults to 0, which OnLoad treats as
                // "no id given".
                if (this.ViewState["ID"] != null)
                {
                    return (int)this.ViewState["ID"];
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                ViewState["ID"] = value;
            }
        }

        /// <summary>
        /// The Scale
        /// </summary>
        public int Scale
        {
            get
            {
                // Defaults to 0 when no "s" parameter was supplied. It is then passed unchanged
                // into DocumentView links.
                if (this.ViewState["Scale"] != null)
                {
                    return (int)this.ViewState["Scale"];
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                this.ViewState["Scale"] = value;
            }
        }

        /// <summary>
        /// The current RepositoryName
        /// </summary>
        public string RepositoryName
        {
            get
            {
                // Uses the stored name when there is one. Otherwise it takes the logged-in
                // repository, or the default repository when that name is empty or not logged in,
                // and caches the result in ViewState so later reads skip the lookup.
                if (this.ViewState["RepositoryName"] != null)
                {
                    return (string)this.ViewState["RepositoryName"];
                }
                else
                {
                    //try to retrieve the repository name from ConnectionManager if current page is being redirected from Login.aspx
                    ConnectionManager conn = ConnectionManager.GetConnectionManager(Session);
                    string repositoryName = conn.GetLoggedInRepositoryName();

                    //if there is no repositories open, open the default repository
                    if (string.IsNullOrEmpty(repositoryName) || !ConnectionManager.IsLoggedIn(repositoryName, Session))
                    {
                        repositoryName = conn.GetDefaultRepositoryName();
                    }

                    ViewState["RepositoryName"] = repositoryName;
                    return repositoryName;
                }
            }
            set
            {
                this.ViewState["RepositoryName"] = value;
            }
        }

        /// <summary>
        /// Compared with each ancestor's id during the breadcrumb walk and used as the id in the
        /// repository-level FolderListing link.
        /// </summary>
        protected int ROOT_ID = (1);
    }
}
