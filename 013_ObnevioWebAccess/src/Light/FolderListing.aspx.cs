/*
 * Renders one page of a repository folder's contents as a lightweight HTML listing, with a
 * breadcrumb, paging links and a box for jumping to an entry by name. OnLoad works out which
 * folder to show from the path or id query values, falls back to the repository root, and stores
 * the result in view state properties. It then builds the breadcrumb and calls BuildListing with
 * the requested start row. BuildListing asks Listings.GetEntryListing for one page, turns each row
 * into a checkbox, icon, link and details line, and sets the paging links from the returned start,
 * count and total. Error events from the actions bar and footer, and the jump button, each rebuild
 * the listing from the folder, start row and listing id kept in view state across postbacks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LFSO91Lib;
using Web.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Light;
using static Obnevio.WebAccess.Resources.StringTable;

namespace Obnevio.WebAccess.Light
{
  public class FolderListing : WebAccessPage
  {
    protected HtmlForm form1;
    protected Header LightHeader;
    protected HtmlGenericControl ErrorMessage;
    protected HtmlGenericControl LocationSpan;
    protected HtmlInputText JumpInput;
    protected Button JumpButton;
    protected Panel ListingPanel;
    protected HtmlAnchor FirstLink;
    protected HtmlAnchor PreviousLink;
    protected HtmlGenericControl SummaryText;
    protected HtmlAnchor NextLink;
    protected HtmlAnchor LastLink;
    protected ActionsBar ActionsBar;
    protected Footer Footer;
    /// <summary>
    /// Rows per page. It is 10 unless the user setting parsed in OnLoad replaces it, and every
    /// paging calculation divides or steps by it.
    /// </summary>
    protected int m_entriesPerPage = 10;

    /// <summary>
    /// Full repository path of the shown folder. It is null until OnLoad sets it from the query
    /// string, the resolved folder or the root fallback.
    /// </summary>
    public string Path
    {
      get
      {
        if (ViewState["Path"] != null)
          return (string) ViewState["Path"];
        return null;
      }
      set => ViewState["Path"] = value;
    }

    /// <summary>
    /// Display name used as the last breadcrumb segment; an empty string when unset.
    /// </summary>
    public string FolderName
    {
      get
      {
        if (ViewState["FolderName"] != null)
          return (string) ViewState["FolderName"];
        return "";
      }
      set => ViewState["FolderName"] = value;
    }

    /// <summary>
    /// Id of the folder being listed. A value of 0 means none was resolved, and OnLoad turns it
    /// into the root id 1; -1 stands for the recycle bin.
    /// </summary>
    public int EntryID
    {
      get
      {
        if (ViewState["ID"] != null)
          return (int) ViewState["ID"];
        return 0;
      }
      set => ViewState["ID"] = value;
    }

    /// <summary>
    /// Sum of documents, folders and shortcuts from the folder stats, used only to clamp an
    /// out-of-range start row.
    /// </summary>
    public int NumChildren
    {
      get
      {
        if (ViewState["NumChildren"] != null)
          return (int) ViewState["NumChildren"];
        return 0;
      }
      set => ViewState["NumChildren"] = value;
    }

    /// <summary>
    /// 1-based row number of the first row on the current page. It is -1 when unset, and
    /// JumpButton_Click raises it to 1 before searching.
    /// </summary>
    public int StartIndex
    {
      get
      {
        if (ViewState["StartIndex"] != null)
          return (int) ViewState["StartIndex"];
        return -1;
      }
      set => ViewState["StartIndex"] = value;
    }

    /// <summary>
    /// Listing id returned by Listings.GetEntryListing and passed back into later calls and paging
    /// links; -1 before one exists.
    /// </summary>
    public int ListingID
    {
      get
      {
        if (ViewState["ListingID"] != null)
          return (int) ViewState["ListingID"];
        return -1;
      }
      set => ViewState["ListingID"] = value;
    }

    /// <summary>
    /// When nothing is stored, picks the repository the session is logged into, or the default
    /// repository if there is none or its login no longer holds. The choice is cached in view
    /// state, so later reads skip the lookup.
    /// </summary>
    public string RepositoryName
    {
      get
      {
        if (ViewState["RepositoryName"] != null)
          return (string) ViewState["RepositoryName"];
        ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
        string repositoryName = connectionManager.GetLoggedInRepositoryName();
        if (string.IsNullOrEmpty(repositoryName) || !ConnectionManager.IsLoggedIn(repositoryName, Session))
          repositoryName = connectionManager.GetDefaultRepositoryName();
        ViewState["RepositoryName"] = repositoryName;
        return repositoryName;
      }
      set => ViewState["RepositoryName"] = value;
    }

    protected int EntriesPerPage
    {
      get => m_entriesPerPage;
      set => m_entriesPerPage = value;
    }

    /// <summary>
    /// Resolves the folder, clamps the start row, writes the breadcrumb and builds the listing. Any
    /// exception from these steps becomes the visible error text instead of propagating.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      JumpInput.Attributes["title"] = GetString("FOLDER_LISTING_JUMP_TOOLTIP");
      JumpButton.Text = GetString("JUMP");
      // Hooking these on every load lets failures in the child controls show in this page's
      // message area and redraw the listing.
      ActionsBar.OnHasError += new ActionsBar.OnErrorEventHandler(ChildControl_OnHasError);
      Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);
      ErrorMessage.Visible = false;
      // Fixed ids for the recycle bin and the repository root, compared against EntryID throughout
      // the method.
      int recycleBinId = -1;
      int rootId = 1;
      try {
        // A missing db value stores null, so the next read of RepositoryName falls back to the
        // logged-in or default repository.
        RepositoryName = Request["db"];
        // CheckConnected receives the login URL; when it returns false, the rest of loading is
        // skipped.
        if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
          return;
        WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
        LFDatabase repositoryByName = sessionObject.ConnectionManager.GetRepositoryByName(RepositoryName);
        // Replaces the requested name with the name the repository object reports, so later paths
        // and links use that form.
        RepositoryName = repositoryByName.Name;
        Obnevio.WebAccess.Common.UserSettings.UserSettings userSettings = sessionObject.ConnectionManager.GetUserSettings(repositoryByName);
        int entriesPerPage = 10;
        // A missing or non-numeric setting leaves EntriesPerPage at its default of 10.
        if (int.TryParse(userSettings["[WEBACCESSLIGHT]EntriesPerPage"], out entriesPerPage))
          EntriesPerPage = entriesPerPage;
        LFFolder lfFolder = null;
        string path = Request["path"];
        // A path in the query takes precedence; the id is read only when path is empty.
        if (!string.IsNullOrEmpty(path))
          Path = path;
        else {
          string idText = Request["id"];
          if (!string.IsNullOrEmpty(idText)) {
            int id = 0;
            if (int.TryParse(idText, out id)) {
              EntryID = id;
              // The recycle bin and root get their path and name here without a lookup; any other
              // id is resolved in the block below.
              if (id == recycleBinId) {
                Path = RepositoryName + "\\" + GetString("RECYCLE_BIN");
                FolderName = GetString("RECYCLE_BIN");
              }
              else if (id == rootId) {
                Path = RepositoryName;
                FolderName = RepositoryName;
              }
            }
          }
        }
        try {
          // Looks an entry up only when a path is given or the id is neither root nor recycle bin.
          // For example, an empty path with id 0 skips the lookup and drops to the root fallback
          // below.
          if (EntryID != rootId && EntryID != recycleBinId && (!string.IsNullOrEmpty(Path) || EntryID != 0)) {
            ILFEntry lfEntry = !string.IsNullOrEmpty(Path) ? (ILFEntry) repositoryByName.GetEntryByPath(Path) : (ILFEntry) repositoryByName.GetEntryByID(EntryID);
            // A shortcut is swapped for the entry it references, and the shortcut object is
            // disposed first.
            if (lfEntry.EntryType == Entry_Type.SHORTCUT) {
              object referencedEntry = ((ILFShortcut) lfEntry).EntryReferenced;
              lfEntry.Dispose();
              lfEntry = (ILFEntry) referencedEntry;
            }
            // Folders and process entries are both accepted. Anything else is disposed and
            // reported as not a folder through the outer catch.
            if (lfEntry.EntryType == Entry_Type.FOLDER || lfEntry.EntryType == Entry_Type.PROCESS)
              lfFolder = (LFFolder) lfEntry;
            else {
              lfEntry.Dispose();
              throw new Exception(GetString("NOT_A_FOLDER"));
            }
            FolderName = lfFolder.DisplayName;
            // FullPath is appended straight after the repository name to form Path.
            Path = RepositoryName + lfFolder.FullPath;
            EntryID = lfFolder.ID;
          }
        }
        catch (COMException ex) {
          // A COM failure here shows its standardized message but does not stop the page.
          // Resetting EntryID to 0 makes the next block list the root instead.
          ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
          ErrorMessage.Visible = true;
          EntryID = 0;
        }
        if (EntryID == 0) {
          EntryID = rootId;
          Path = RepositoryName;
          FolderName = RepositoryName;
        }
        // The root, the recycle bin and the fallback reach this point without a folder object, so
        // it is fetched by id.
        if (lfFolder == null)
          lfFolder = (LFFolder) repositoryByName.GetEntryByID(EntryID);
        ILFFolderStats stats = lfFolder.get_Stats(false);
        NumChildren = stats.NumberOfDocuments + stats.NumberOfFolders + stats.NumberOfShortcuts;
        if (!string.IsNullOrEmpty(Request["start"])) {
          int requestedStart = 1;
          string startText = Request["start"];
          if (int.TryParse(startText, out requestedStart))
            StartIndex = requestedStart;
          else
            requestedStart = 1;
          // A start past the entry count is redirected: to the first page when the folder is
          // empty, otherwise to the start of the last page, keeping any listing value. Example: 23
          // children, 10 per page, start=40 gives (22/10)*10+1 = 21. A non-numeric start leaves
          // StartIndex untouched and skips this clamp.
          if (requestedStart > NumChildren && NumChildren >= 0 && requestedStart > 1) {
            if (NumChildren == 0)
              Response.Redirect(string.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, EntryID));
            else {
              int lastPageStart = (NumChildren - 1) / EntriesPerPage * EntriesPerPage + 1;
              string redirectUrl = string.Format("FolderListing.aspx?db={0}&id={1}&start={2}", RepositoryName, EntryID, lastPageStart);
              if (!string.IsNullOrEmpty(Request["listing"]))
                redirectUrl = redirectUrl + "&listing=" + Request["listing"];
              Response.Redirect(redirectUrl);
            }
          }
        }
        else
          StartIndex = 1;
        // The recycle bin breadcrumb is a root link plus the bin name, and the root shows its name
        // as plain text. Any other folder walks its parents.
        if (EntryID == recycleBinId) {
          HtmlAnchor htmlAnchor = new HtmlAnchor();
          htmlAnchor.HRef = string.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, rootId);
          htmlAnchor.InnerText = RepositoryName;
          LocationSpan.Controls.Add(htmlAnchor);
          LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode("\\" + GetString("RECYCLE_BIN"))));
        }
        else if (EntryID == rootId)
          LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode(RepositoryName)));
        else {
          List<Pair<int, string>> pairList = new List<Pair<int, string>>();
          try {
            // Walks ParentFolder upward until null, disposing each entry after reading its parent.
            // It records id and name pairs nearest-first, and the root is labelled with the
            // repository name.
            for (ILFEntry lfEntry = (ILFEntry) lfFolder.ParentFolder; lfEntry != null; ) {
              if (lfEntry.ID == rootId) {
                pairList.Add(new Pair<int, string>(lfEntry.ID, RepositoryName));
              }
              else {
                pairList.Add(new Pair<int, string>(lfEntry.ID, lfEntry.DisplayName));
              }
              ILFEntry parentEntry = (ILFEntry) lfEntry.ParentFolder;
              lfEntry.Dispose();
              lfEntry = parentEntry;
            }
          }
          catch (COMException ex) {
            // Access denied on an ancestor ends the walk early and writes a root link with an
            // elided segment; ancestors already collected still follow it. Any other COM error is
            // rethrown to the outer catch.
            if (ErrorHandler.ConvertToLfError(ex.ErrorCode) == (int)LfErrorEnum.LF_E_ACCESS_DENIED) {
              HtmlAnchor htmlAnchor = new HtmlAnchor();
              htmlAnchor.HRef = string.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, rootId);
              htmlAnchor.InnerText = RepositoryName;
              LocationSpan.Controls.Add(htmlAnchor);
              LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode("\\...\\")));
            }
            else
              throw ErrorHandler.Standardize(ex);
          }
          // Reversing gives outermost-first order. For a current folder C at root\A\B\C, the pairs
          // B, A, root become root, A, B, each followed by a separator, and then C as text.
          pairList.Reverse();
          foreach (Pair<int, string> pair in pairList) {
            HtmlAnchor htmlAnchor = new HtmlAnchor();
            htmlAnchor.HRef = string.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, pair.First);
            htmlAnchor.InnerText = pair.Second;
            LocationSpan.Controls.Add(htmlAnchor);
            LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode("\\")));
          }
          LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode(FolderName)));
        }
        // The folder object is released before BuildListing, which works only from the stored ids.
        if (lfFolder != null)
          lfFolder.Dispose();
        if (!Page.IsPostBack)
          EntryHelper.RecordRecentEntry(repositoryByName, userSettings, Path, true);
        string query = Request["listing"];
        int listingId = -1;
        // The listing id from the query is kept only when it parses as an integer.
        if (!string.IsNullOrEmpty(query) && int.TryParse(query, out listingId))
          ListingID = listingId;
        BuildListing(StartIndex);
      }
      catch (Exception ex) {
        ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
        ErrorMessage.Visible = true;
      }
    }

    private void ChildControl_OnHasError(object sender, OnErrorEventArgs args) {
      ErrorMessage.InnerText = args.Exception.Message;
      ErrorMessage.Visible = true;
      BuildListing(StartIndex);
    }

    /// <summary>
    /// Requests EntriesPerPage rows from the given 1-based start and rebuilds the panel and the
    /// paging controls from the returned datum. ListingID is replaced whenever the call returns a
    /// different id.
    /// </summary>
    protected void BuildListing(int start) {
      LightColumns lightColumns = new LightColumns(Server.MapPath("../Config/LightColumns.xml"), RepositoryName);
      EntryListingDatum entryListing = Listings.GetEntryListing(Session, RepositoryName, EntryID, EntriesPerPage, start, ListingID, -1, "name", true, false, false, false, new DisplayColumnListing(), lightColumns.RetrieveLightFolderColumns());
      if (entryListing.listingid != ListingID)
        ListingID = entryListing.listingid;
      ListingPanel.Controls.Clear();
      if (entryListing.count > 0) {
        WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
        LFDatabase repositoryByName = sessionObject.ConnectionManager.GetRepositoryByName(RepositoryName);
        LFConnection currentConnection = repositoryByName.CurrentConnection;
        bool hasFeatureRight = currentConnection.get_HasFeatureRight(Feature_Right.EXPORT_DOCUMENTS);
        ListingPanel.Visible = true;
        int length = 0;
        RequiredColumnIndices requiredColumnIndices;
        // When the datum lacks column indices or names, the session's active listing object
        // supplies the column count and indices.
        if (entryListing.requiredColumnIndices == null || entryListing.columnNames == null) {
          ActiveListingObject activeListingObject = sessionObject.CurrentActiveListingObject;
          length = activeListingObject.ActiveListingNumCols;
          requiredColumnIndices = activeListingObject.ActiveListingIndices;
        }
        else {
          length = entryListing.columnNames.Length;
          requiredColumnIndices = entryListing.requiredColumnIndices;
        }
        int idIndex = requiredColumnIndices.idIndex;
        foreach (string[] entry in entryListing.result) {
          string entryId = entry[idIndex];
          string entryName = entry[0];
          // Column 0 is the name; columns 1 through length are formatted into the details text.
          string details = lightColumns.Output(entry, 1, length);
          HtmlGenericControl row = new HtmlGenericControl("div");
          LiteralControl checkbox = new LiteralControl();
          string checkboxId = "check" + entryId;
          // Every checkbox shares the name SelectedEntries, so the form posts all selected entry
          // ids under one field.
          checkbox.Text = string.Format("<input type='checkbox' id='{0}' name='SelectedEntries' value='{1}' />", checkboxId, entryId);
          row.Controls.Add(checkbox);
          HtmlGenericControl label = new HtmlGenericControl("label");
          label.Attributes["for"] = checkboxId;
          row.Controls.Add(label);
          HtmlImage icon = new HtmlImage();
          Obnevio.WebAccess.Common.IconParams iconFromListingParams = EntryHelper.GetIconFromListingParams(Server, entry[requiredColumnIndices.flagIndex], entry[requiredColumnIndices.extIndex], entry[requiredColumnIndices.volIndex], entry[requiredColumnIndices.templateIndex], entry[requiredColumnIndices.typeIndex], false, entryListing.DisableEdocIcons, entryListing.ColorByVolume, entry[requiredColumnIndices.plockOwnerIndex], currentConnection.UserName, entry[requiredColumnIndices.lockOwnerIndex], entry[requiredColumnIndices.linkToIndex], entry[requiredColumnIndices.entryColorIndex], entry[requiredColumnIndices.dispDateIndex], entry[requiredColumnIndices.isDispIndex]);
          icon.Alt = iconFromListingParams.Tooltip;
          icon.Attributes["title"] = iconFromListingParams.Tooltip;
          icon.Src = "../Assets/images/icons/" + iconFromListingParams.Src;
          label.Controls.Add(icon);
          if (iconFromListingParams.LeftOverlay != null) {
            HtmlImage overlay = new HtmlImage();
            overlay.Alt = iconFromListingParams.LeftOverlayTooltip;
            // The overlay titles build on each other: the main tooltip, then main plus left, then
            // main plus left plus right when both overlays exist.
            overlay.Attributes["title"] = iconFromListingParams.Tooltip + ", " + iconFromListingParams.LeftOverlayTooltip;
            overlay.Attributes.Add("class", "OverlayIconLeft");
            overlay.Src = iconFromListingParams.LeftOverlay;
            label.Controls.Add(overlay);
          }
          if (iconFromListingParams.RightOverlay != null) {
            HtmlImage overlay = new HtmlImage();
            overlay.Alt = iconFromListingParams.RightOverlayTooltip;
            overlay.Attributes["title"] = iconFromListingParams.Tooltip + (iconFromListingParams.LeftOverlayTooltip != null ? ", " + iconFromListingParams.LeftOverlayTooltip : "") + ", " + iconFromListingParams.RightOverlayTooltip;
            overlay.Attributes.Add("class", "OverlayIconRight");
            overlay.Src = iconFromListingParams.RightOverlay;
            label.Controls.Add(overlay);
          }
          label.Controls.Add(new LiteralControl(" "));
          HtmlAnchor htmlAnchor = new HtmlAnchor();
          // When bit 256 of the flag column is set, the row links to FolderListing.aspx; otherwise
          // it links to DocumentView.aspx.
          if ((int.Parse(entry[requiredColumnIndices.flagIndex]) & 256) > 0)
            htmlAnchor.HRef = string.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, entryId);
          else
            htmlAnchor.HRef = string.Format("DocumentView.aspx?db={0}&id={1}", RepositoryName, entryId);
          // In a right-to-left UI, a name containing any non-ASCII character is wrapped in
          // right-to-left marks; all other names get left-to-right marks.
          if (GetString("_DIRECTION") == "rtl" && Regex.IsMatch(entryName, "[^\\u0000-\\u007F]"))
            htmlAnchor.InnerHtml = "&rlm;" + Server.HtmlEncode(entryName) + "&rlm;";
          else
            htmlAnchor.InnerHtml = "&lrm;" + Server.HtmlEncode(entryName) + "&lrm;";
          label.Controls.Add(htmlAnchor);
          // The download link appears only with the export right and a non-empty extension column.
          // It carries the page start so the export can return to the same page.
          if (hasFeatureRight && !string.IsNullOrEmpty(entry[requiredColumnIndices.extIndex])) {
            HtmlGenericControl openParen = new HtmlGenericControl("span");
            openParen.InnerHtml = "&nbsp;(";
            label.Controls.Add(openParen);
            HtmlAnchor downloadLink = new HtmlAnchor();
            downloadLink.HRef = string.Format("ExportAction.aspx?db={0}&id={1}&start={2}", RepositoryName, entryId, entryListing.start);
            downloadLink.InnerHtml = GetString("DOWNLOAD");
            label.Controls.Add(downloadLink);
            HtmlGenericControl closeParen = new HtmlGenericControl("span");
            closeParen.InnerHtml = ")";
            label.Controls.Add(closeParen);
          }
          HtmlGenericControl detailsSpan = new HtmlGenericControl("span");
          detailsSpan.Attributes["class"] = "Details";
          detailsSpan.InnerHtml = details;
          label.Controls.Add(new LiteralControl(" "));
          label.Controls.Add(detailsSpan);
          ListingPanel.Controls.Add(row);
        }
        // Example: start 11, count 10, total 23 reads as 11 to 20 of 23. The singular word is used
        // only when total is 1.
        SummaryText.InnerText = string.Format(GetString("FOLDER_LISTING_SUMMARY_TEXT_FORMATTER"), entryListing.start, entryListing.start + entryListing.count - 1, entryListing.total, entryListing.total == 1 ? GetString("ENTRY_LOWERCASE") : GetString("ENTRIES_LOWERCASE"));
        // First is shown when there is more than one page and this is not row 1. Last is shown
        // unless this page ends at the total; for a total of 23 it points to (22/10)*10+1 = 21.
        bool paged = entryListing.total > EntriesPerPage;
        FirstLink.Visible = paged && start != 1;
        FirstLink.HRef = string.Format("FolderListing.aspx?db={0}&id={1}&start=1&listing={2}", RepositoryName, EntryID, ListingID);
        int lastStart = (entryListing.total - 1) / EntriesPerPage * EntriesPerPage + 1;
        LastLink.Visible = paged && start + entryListing.count - 1 != entryListing.total;
        LastLink.HRef = string.Format("FolderListing.aspx?db={0}&id={1}&start={2}&listing={3}", RepositoryName, EntryID, lastStart, ListingID);
        if (start == 1)
          PreviousLink.Visible = false;
        else {
          PreviousLink.Visible = true;
          // Steps back one page but never below row 1; for example, start 5 gives 1.
          int previousStart = Math.Max(start - EntriesPerPage, 1);
          PreviousLink.InnerText = string.Format(GetString("PREVIOUS_X_FORMATTER"), EntriesPerPage);
          PreviousLink.HRef = string.Format("FolderListing.aspx?db={0}&id={1}&start={2}&listing={3}", RepositoryName, EntryID, previousStart, ListingID);
        }
        // Next is hidden when this page ends at the total; otherwise it starts right after the
        // last shown row, e.g. 11+10=21. The jump controls are made visible only in this branch.
        if (start + entryListing.count - 1 == entryListing.total)
          NextLink.Visible = false;
        else {
          int nextStart = start + entryListing.count;
          NextLink.Visible = true;
          NextLink.InnerText = string.Format(GetString("NEXT_X_FORMATTER"), EntriesPerPage);
          NextLink.HRef = string.Format("FolderListing.aspx?db={0}&id={1}&start={2}&listing={3}", RepositoryName, EntryID, nextStart, ListingID);
          JumpInput.Visible = true;
          JumpButton.Visible = true;
        }
      }
      else {
        // An empty folder hides the panel, every paging link and the jump controls.
        ListingPanel.Visible = false;
        SummaryText.InnerText = GetString("THIS_FOLDER_CONTAINS_NO_ENTRIES");
        PreviousLink.Visible = false;
        NextLink.Visible = false;
        FirstLink.Visible = false;
        LastLink.Visible = false;
        JumpInput.Visible = false;
        JumpButton.Visible = false;
      }
    }

    /// <summary>
    /// Asks the active listing for the row number of the typed name, searching from StartIndex,
    /// then rebuilds the listing starting at that row.
    /// </summary>
    protected void JumpButton_Click(object sender, EventArgs e) {
      LightColumns lightColumns = new LightColumns(Server.MapPath("../Config/LightColumns.xml"), RepositoryName);
      if (StartIndex <= 0)
        StartIndex = 1;
      string name = JumpInput.Value;
      if (string.IsNullOrEmpty(name)) {
        ErrorMessage.InnerText = string.Format(GetString("FOLDER_LISTING_JUMP_BUTTON_NULL_PREFIX_ERROR_MESSAGE"));
        ErrorMessage.Visible = true;
        BuildListing(StartIndex);
      }
      else {
        // Trailing whitespace is trimmed unless the input is all whitespace, which is then
        // searched as typed.
        if (!Regex.IsMatch(name, "^\\s*$"))
          name = name.TrimEnd();
        WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
        ActiveListingObject currentActiveListingObject = sessionObject.CurrentActiveListingObject;
        // When the session's active listing is not this page's listing, a one-row request for this
        // listing is made before ActiveListing is read.
        if (ListingID != currentActiveListingObject.ActiveListingID)
          Listings.GetEntryListing(Session, RepositoryName, EntryID, 1, StartIndex, ListingID, -1, "name", true, false, false, false, new DisplayColumnListing(), lightColumns.RetrieveLightFolderColumns());
        LFEntryListing activeListing = currentActiveListingObject.ActiveListing;
        StartIndex = activeListing.GetRowNumberForName(name, StartIndex);
        // A row number of zero or less shows the not-found message, and the page falls back to row
        // 1.
        if (StartIndex <= 0) {
          ErrorMessage.InnerText = string.Format(GetString("FOLDER_LISTING_JUMP_BUTTON_NOT_FOUND_ERROR_MESSAGE_FORMATTER"), name);
          ErrorMessage.Visible = true;
        }
        if (StartIndex <= 0)
          StartIndex = 1;
        BuildListing(StartIndex);
      }
    }
  }
}
