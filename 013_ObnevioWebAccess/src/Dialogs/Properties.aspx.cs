/*
 * Renders a read-only properties dialog for one repository entry named by the query string,
 * following a shortcut to the entry it references. OnLoad reads the entry ID, repository name and
 * optional tunnel ID, then calls LoadInfo. LoadInfo opens the session's repository, fills the
 * shared header fields and branches to FillDocumentProperties or FillFolderProperties by entry
 * type. It then builds the rights table, the first page-info table and the classification section.
 * LoadInfo stores the database in m_db and rewrites EntryID to the referenced entry;
 * FillRightsTable, GetLocalizedARString, FillFirstPageInfoPage and the record-button check in
 * OnLoad depend on both, so LoadInfo must run before them. FormatFileSize and roundSigFigure turn
 * byte counts into the size strings shown throughout.
 */
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Dialogs;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.Controls;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using LFSO91Lib;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccessHandlers;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class Properties : DialogPage
    {
        /// <summary>
        /// Pixel widths for the page-info table columns built in FillFirstPageInfoPage; the path
        /// width is used for both the image and text path columns, and the size width for both size
        /// columns.
        /// </summary>
        public const int PAGENUM_COL_WIDTH = 30;
        public const int PAGEPATH_COL_WIDTH = 120;
        public const int PAGESIZE_COL_WIDTH = 40;
        protected string FolderFilterHelpFile;
        /// <summary>
        /// Set in LoadInfo from the connection's MoreInfo feature right; when false, the entry ID
        /// row, file size and path, and the whole page-info table are hidden or blanked.
        /// </summary>
        protected bool HasMoreInfo;
        protected bool HasManageFilterExp;
        /// <summary>
        /// Starts as the "i" query value, but LoadInfo overwrites it with the shortcut target's ID,
        /// so every later use refers to the effective entry.
        /// </summary>
        int m_entryID;
        string m_repositoryName;
        string m_entryType;
        /// <summary>
        /// Zero when the "t" query value is missing or not numeric, which selects the plain
        /// repository path in LoadInfo instead of the tunnel path.
        /// </summary>
        int m_tunnelId;
        /// <summary>
        /// Chosen from the localized _DIRECTION string on every load; for "rtl" the pair is swapped
        /// so layout values follow the reading direction.
        /// </summary>
        protected string hDirection;
        protected string opposite_hDirection;

        /// <summary>
        /// Assigned only in LoadInfo; FillRightsTable and GetLocalizedARString read its Server to
        /// get the valid access-right lists.
        /// </summary>
        LFDatabase m_db;

        #region properties
        #region EntryID
        public int EntryID
        {
            get { return m_entryID; }
            set { m_entryID = value; }
        }
        #endregion
        #region RepositoryName
        public string RepositoryName
        {
            get { return m_repositoryName; }
            set { m_repositoryName = value; }
        }
        #endregion
        #region m_entryType
        /// <summary>
        /// Read-only; holds the enum name of the effective entry's type, written by LoadInfo.
        /// </summary>
        public string EntryType
        {
            get { return m_entryType; }
        }
        #endregion

        #region m_tunnelId
        /// <summary>
        /// Read-only; parsed from the "t" query value in OnLoad.
        /// </summary>
        public int TunnelId
        {
            get { return m_tunnelId; }
        }
        #endregion

        #endregion

        /// <summary>
        /// Sets direction fields, reads the query string, fills all entry data through LoadInfo,
        /// and on the first request decides which records-management buttons to show.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Update nested tunnel css values for RTL languages.
            if (Resources.StringTable.GetString("_DIRECTION") == "rtl")
            {
                hDirection = "right";
                opposite_hDirection = "left";
            }
            else
            {
                hDirection = "left";
                opposite_hDirection = "right";
            }

            // Pins the check-out details link to the side opposite the text start, so it follows
            // the reading direction.
            CheckOutDetailsButton.Style[opposite_hDirection] = "0px";

            PageInfo.Attributes["title"] = StringTable.GetString("PAGE_INFO");
            FolderFilterHelpFile = Configuration.GetHelpUrl("#Document_Folder%20Properties.htm");
            // int.Parse throws if "i" is missing or not numeric, so the dialog requires a valid
            // entry ID in its URL.
            EntryID = int.Parse(Request.QueryString["i"]);
            RepositoryName = Request.QueryString["r"];
            int.TryParse(Request.QueryString["t"], out m_tunnelId);
            // Runs on every request, postbacks included, and must precede the button check below
            // because it replaces EntryID with the shortcut target's ID.
            LoadInfo();          
            InheritFilter.Text = StringTable.GetString("INHERIT_FILTER_EXPRESSION_FROM_PARENT_FOLDER");
            AutoVersion.Text = StringTable.GetString("AUTO_VERSION_CHILDREN");
            NoPagesMessage.Text = StringTable.GetString("DOCUMENT_HAS_NO_PAGES");
            OKName = StringTable.GetString("OK");
            OKFunc = "OKSubmit";
            HelpFile = Configuration.GetHelpUrl("#Document_Folder%20Properties.htm");

            // Button visibility is decided only on the first request; on a postback this block is
            // skipped.
            if (!IsPostBack)
            {
                RecordPropertiesBtn.Style["display"] = "none";
                SeriesPropertiesBtn.Style["display"] = "none";
                DocumentRecordPropertiesBtn.Style["display"] = "none";
                RecordPropertiesBtn.Value = Obnevio.WebAccess.Resources.StringTable.GetString("RECORD_PROPERTIES_EXPAND");
                SeriesPropertiesBtn.Value = Obnevio.WebAccess.Resources.StringTable.GetString("SERIES_PROPERTIES_EXPAND");
                DocumentRecordPropertiesBtn.Value = Obnevio.WebAccess.Resources.StringTable.GetString("RECORD_PROPERTIES_EXPAND");

                // Any exception raised while checking privileges or the entry is swallowed, which
                // leaves all three record buttons hidden.
                try
                {
                    ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                    Repository repo = cm.GetRepositoryByNameEx(RepositoryName);
                    LFDatabase db = repo.DB;
                    LFConnection conn = repo.Conn;
                    ILFEntry entry = db.GetEntryByID(EntryID);
                    // At most one button is revealed, and only for users with the Records
                    // privilege: the series button for a series, the record button for a record
                    // folder, and the document-record button for a non-folder record.
                    if ( conn.HasPrivilege(Privilege.Records) )
                    {
                        if ( entry.EntryType == Entry_Type.Series )
                        {
                            SeriesPropertiesBtn.Style["display"] = "";
                        }
                        else if ( entry.EntryType == Entry_Type.Folder && ( entry as LFFolder).IsRecordFolder )
                        {
                            RecordPropertiesBtn.Style["display"] = "";
                        }
                        else if ( entry.EntryType != Entry_Type.Folder && entry.IsRecord)
                        {
                            DocumentRecordPropertiesBtn.Style["display"] = "";
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // The base load runs last, after OKName, OKFunc and HelpFile have been assigned.
            base.OnLoad(e);
        }

        /// <summary>
        /// Resolves the entry, fills the common header fields (icon, path, dates, creator, owner,
        /// ID, tag count, user name), then delegates to the type-specific fillers and the table
        /// builders.
        /// </summary>
        private void LoadInfo()
        {
            ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
            Repository repo = cm.GetRepositoryByNameEx(RepositoryName);
            LFDatabase db = repo.DB;
            m_db = db;
            LFConnection conn = repo.Conn;

            // Both flags are stored in fields because FillDocumentProperties, FillFolderProperties
            // and FillFirstPageInfoPage read them later.
            HasMoreInfo = conn.HasFeatureRight(Feature_Right.Webclient_MoreInfo);
            HasManageFilterExp = conn.HasPrivilege(Privilege.WebClient_ManageFilterExp);

            ILFEntry entry = db.GetEntryByID(EntryID);
            ILFEntry effEntry;
            // A shortcut is replaced by the entry it references, so every displayed property
            // belongs to the target; the original entry is kept only for its effective rights.
            if (entry.EntryType == Entry_Type.Shortcut)
                effEntry = (entry as LFSO91Lib.LFShortcut).EntryReferenced;
            else
                effEntry = entry;
            EntryIcon.Attributes["src"] = "../" + EntryHelper.GetIconPathFromEntry(effEntry.ID, db, Server);
            // From here on EntryID is the effective entry's ID, which the breadcrumb lookup and
            // the page-info listing both use.
            EntryID = effEntry.ID;
            // The "G" format yields the enum member name rather than its number.
            this.m_entryType = effEntry.EntryType.ToString("G");

            String fullPath = null;
            // With a tunnel ID the path is rebuilt from breadcrumb nodes, starting at the tunnel
            // node instead of the repository root.
            if (m_tunnelId > 0)
            {
                fullPath = "";
                var bcs = new BreadCrumbService();
                System.Collections.Generic.Dictionary<string, object>[] ret = bcs.GetPathNodesToRoot(repo.Name, EntryID);

                int tunnelId = m_tunnelId;
                // If no node ID matches the tunnel ID the index stays 0, so the path covers every
                // node returned.
                int tunnelIdIdx = 0;

                for (int i = 0; i < ret.Length; i++)
                {
                    if ((int)ret[i]["id"] == tunnelId)
                    {
                        tunnelIdIdx = i;
                        break;
                    }
                }

                // Appends each label from the matched node to the end of the array with a trailing
                // backslash; for labels A, B, C after the match the result is A\B\C\ before
                // trimming.
                for (int i = tunnelIdIdx; i < ret.Length; i++)
                {
                    fullPath += (string)ret[i]["label"] + @"\";
                }
            }
            else
            {
                fullPath = repo.Name + effEntry.FullPath;
            }
            // Removes the trailing backslash left by the tunnel loop, and any trailing backslash
            // from the joined repository path.
            fullPath = fullPath.TrimEnd(new char[] { '\\' });
            this.tbEntryPathTextBox.Text = fullPath;

            // The split is taken from the textbox text, so it uses the trimmed path.
            String[] pathParts = this.tbEntryPathTextBox.Text.Split('\\');
            // RTL language make sure to show both root and entry slash pair up 
            if (Resources.StringTable.GetString("_DIRECTION") == "rtl" && pathParts.Length > 1)
            {
                // Budget in characters, counting one per backslash, for the RTL rendering; middle
                // segments that do not fit are replaced by an ellipsis.
                const int charactersAllowed = 65;
                this.tbEntryPathTextBox.Visible = false;
                int charactersCnt = 0;
                //Set the path root name first, then we append the rest parts individually to ensure the path are forming properly under RTL
                this.tbEntryPath.Controls.Add(new LiteralControl("<nobr><span style=\"unicode-bidi:embed;\">&lrm;" + HttpUtility.HtmlEncode(pathParts[0]) + "&lrm;</span>"));
                // The root and the last segment are always shown, so their lengths plus one
                // separator are counted first and cannot be elided.
                charactersCnt += pathParts[0].Length;
                // The first literal opens a nobr element and the third closes it, so every segment
                // inserted later falls inside it and the path does not wrap.
                this.tbEntryPath.Controls.Add(new LiteralControl("<span >\\</span>"));
                // Each segment is wrapped in left-to-right marks with embedded bidi, so names keep
                // their own direction and stay in order inside right-to-left text.
                this.tbEntryPath.Controls.Add(new LiteralControl("<span style=\"unicode-bidi:embed;\">&lrm;" + HttpUtility.HtmlEncode(pathParts[pathParts.Length - 1]) + "&lrm;</span></nobr>"));
                charactersCnt += pathParts[pathParts.Length - 1].Length + 1; //Slash count

                // Walks the middle segments from the one nearest the entry back toward the root.
                // Each AddAt(2) is inserted in front of earlier inserts, and the separator is
                // added before the name. For R\A\B\C, inserting B then A gives R \ A \ B \ C.
                for (int i = pathParts.Length - 2; i > 0; i--)
                {
                    charactersCnt += (pathParts[i].Length + 1); //Slash count
                    // Example: root 10 chars and last 20 give 31; a 30-char B makes 62 and is
                    // shown, then a 5-char A makes 68, so it becomes "...\" and the path reads
                    // R\...\B\C.
                    if (charactersCnt < charactersAllowed)
                    {
                        this.tbEntryPath.Controls.AddAt(2, new LiteralControl("<span>\\</span>"));
                        this.tbEntryPath.Controls.AddAt(2, new LiteralControl("<span style=\"unicode-bidi:embed;\">&lrm;" + HttpUtility.HtmlEncode(pathParts[i]) + "&lrm;</span>"));
                    }
                    else
                    {
                        // Once a segment overflows, the remaining segments nearer the root are all
                        // dropped behind a single ellipsis.
                        this.tbEntryPath.Controls.AddAt(2, new LiteralControl("<span>...\\</span>"));
                        break;
                    }
                }
            }
            else
            {
                // For left-to-right languages, or a single-segment path, only the plain textbox is
                // shown.
                this.tbEntryPath.Visible = false;
            }

            CreateDate.InnerText = DateTimeUtil.GetString(effEntry.CreateDate);
            ModifiedDate.InnerText = DateTimeUtil.GetString(effEntry.LastChanged);
            Creater.InnerText = effEntry.CreatorName;
            EntryOwner.Text = effEntry.OwnerName;
            // Only an Administration license leaves the owner field editable.
            if (conn.LicenseType != License_Type.Administration)
                EntryOwner.Enabled = false;

            if (HasMoreInfo)
            {
                EntryIDSpan.InnerText = effEntry.ID.ToString();
            }
            else
            {
                EntryIDRow.Visible = false;
            }

            LFTagData tags = effEntry.TagData;
            TagsNum.InnerText = tags.Count.ToString();

            trusteename.InnerText = conn.UserName;

            // Page statistics are read only for documents and stay null otherwise;
            // FillDocumentProperties and FillFirstPageInfoPage rely on that pairing.
            LFDocumentPageStats pagestats = null;
            if (effEntry.EntryType == Entry_Type.Document)
            {
                pagestats = (effEntry as LFDocument).PageStats;
            }
            // Documents, folders and series each get a title and a type-specific filler; other
            // types keep the default title and skip both. The rights table that follows uses the
            // original entry's effective rights, which for a shortcut are the shortcut's own.
            switch (effEntry.EntryType)
            {
                case Entry_Type.Document:
                    this.Title = StringTable.GetString("DOCUMENT_PROPERTIES");
                    FillDocumentProperties(db, effEntry, pagestats);
                    break;

                case Entry_Type.Folder:
                case Entry_Type.Series:
                    this.Title = StringTable.GetString("FOLDER_PROPERTIES");
                    FillFolderProperties(db, effEntry);
                    break;

                default:
                    break;
            }
            // Rights Table
            FillRightsTable(entry.EffectiveRights);

            // Page Info
            FillFirstPageInfoPage(repo, effEntry, pagestats);
            // Runs for every entry type and shows or hides the classification section itself.
            PopulateClassificationLevels(repo, effEntry);
        }

        /// <summary>
        /// Fills in the data fields for document properties information.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="effEntry"></param>
        /// <param name="pagestats"></param>
        private void FillDocumentProperties(LFDatabase db, ILFEntry effEntry, LFDocumentPageStats pagestats)
        {
            // Called only for documents, so the cast succeeds and pagestats is non-null here.
            LFDocument doc = (effEntry as LFDocument);
            LFTemplate template = doc.Template;
            if (template == null)
            {
                RelateTemplate.InnerText = StringTable.GetString("NO_TEMPLATE_ASSIGNED");
            }
            else
            {
                RelateTemplate.InnerText = template.Name;
            }

            LFFieldData dat = doc.FieldData;

            // Switches the markup to the document panel and hides the folder panel.
            Folder.Visible = false;
            Document.Visible = true;
            EntryName.Attributes["Title"] = StringTable.GetString("DOCUMENT");

            PageInfo.Visible = true;
            PageNum.InnerText = pagestats.PageCount.ToString();
            if (doc.IsIndexed)
            {
                Indexed.InnerText = StringTable.GetString("YES");
            }
            else
            {
                Indexed.InnerText = StringTable.GetString("NO");
            }
            VolumeName.InnerText = doc.Volume.Name;

            #region electronic file properties
            LFSO91Lib.LFElectFile f;
            // The electronic-file fields are filled only when the document's ATTR_ELECT flag bit
            // is set; otherwise the size field shows the localized no-electronic-file text and the
            // rest are blanked.
            if ( (doc.Flags & (int)LFSO91Lib.Document_Flags.ATTR_ELECT) != 0 )
            {
                f = doc.ElectFile;
                // Size and storage path appear only with the MoreInfo right; extension and MIME
                // type are always shown.
                if ( HasMoreInfo )
                {
                    Filesize.InnerText = FormatFileSize(f.FileInfo.Size);
                }
                else
                {
                    Filesize.InnerText = "";
                }

                Ext.InnerText = f.Extension;
                MType.InnerText = f.MimeType;
                if ( HasMoreInfo )
                {
                    Filepath.InnerText = f.FileInfo.Path;
                }
                else
                {
                    Filepath.InnerText = "";
                }
            }
            else
            {
                Filesize.InnerText = StringTable.GetString("DOCUMENT_HAS_NO_ELECTRONIC_FILE_PARAN");
                Ext.InnerText = "";
                MType.InnerText = "";
                Filepath.InnerText = "";
            }
            #endregion
            #region page properties
            // Page Properties
            MyPager.TotalPageCount = pagestats.PageCount;
            #endregion
            #region check out info
            // Check out state
            LFPLockData lock_data = doc.PLockData;
            // When no lock data is returned, the check-out name and button visibility are left as
            // the markup defines them.
            if (lock_data != null)
            {
                if (lock_data.IsLocked)
                {
                    CheckoutName.InnerText = lock_data.OwnerName;
                    CheckOutDetailsButton.Visible = true;
                }
                else
                {
                    CheckOutDetailsButton.Visible = false;
                }
            }			
            #endregion

            // Sums image and text sizes over every page into longs, giving the document-wide
            // totals shown below.
            long imageSum = 0;
            long textSum = 0;
            foreach (LFPage pg in doc.Pages)
            {
                imageSum += pg.ImageSize;
                textSum += pg.TextSize;
            }

            TotalImageSize.InnerText = FormatFileSize(imageSum);
            TotalTextSize.InnerText = FormatFileSize(textSum);
        }

        /// <summary>
        /// Fills in the data fields for folder properties information.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="effEntry"></param>
        private void FillFolderProperties(LFDatabase db, ILFEntry effEntry)
        {
            EntryName.Attributes["Title"] = StringTable.GetString("FOLDER");
            PageInfo.Visible = false;
            // Called for folders and series; the cast is used directly, so a series is treated as
            // an LFFolder here.
            LFFolder folder = (effEntry as LFFolder);
            LFTemplate template = folder.Template;
            if (template == null)
            {
                RelateTemplate.InnerText = StringTable.GetString("NO_TEMPLATE_ASSIGNED");
            }
            else
            {
                RelateTemplate.InnerText = template.Name;
            }

            LFFieldData dat = folder.FieldData;

            Folder.Visible = true;
            Document.Visible = false;

            LFFolderStats stats = folder.get_Stats(true);
            ChildF.InnerText = stats.NumberOfFolders.ToString();
            ChildD.InnerText = stats.NumberOfDocuments.ToString();

            // Each line reads as a count, the localized files text, then the formatted total size.
            ImageNum.InnerText = stats.NumberOfImagePages + " " + StringTable.GetString("FILES_COMMA") + " " + FormatFileSize(stats.ImageFileSize);
            TextNum.InnerText = stats.NumberOfTextPages + " " + StringTable.GetString("FILES_COMMA") + " " + FormatFileSize(stats.TextFileSize);
            ElecNum.InnerText = stats.NumberOfElectronicFiles + " " + StringTable.GetString("FILES_COMMA") + " " + FormatFileSize(stats.ElectronicFileSize);

            // The first option has an empty value and stands for no default volume.
            VolumeList.Items.Add(new ListItem(StringTable.GetString("NO_VOLUME_ASSIGNED_LISTITEM"), ""));
            // Only writable volumes on which the user may create child entries are offered.
            ILFCollection vols = db.GetWritableVolumes();
            foreach (LFVolume vol in vols)
            {
                if (vol.EffectiveRights.HasRight(Access_Right.CreateChildEntries))
                {
                    VolumeList.Items.Add(vol.Name);
                }
            }
            if (folder.DefaultVolume == null)
            {
                VolumeList.SelectedIndex = 0;
            }
            else
            {
                // Items added by name have that name as both text and value, so a new ListItem
                // with the same name matches it in IndexOf.
                VolumeList.SelectedIndex = VolumeList.Items.IndexOf(new ListItem((folder.DefaultVolume as LFVolume).Name));
            }

            // With the filter privilege the checkbox mirrors inheritance, and the own expression
            // is editable only when not inherited; without it both filter rows are hidden through
            // CSS and still rendered.
            if (HasManageFilterExp)
            {
                InheritFilter.Checked = folder.InheritFilter;
                if (folder.InheritFilter == false)
                {
                    FilterExp.Enabled = true;
                    FilterExp.Text = folder.FilterExpression;
                }
                else
                {
                    FilterExp.Enabled = false;
                    FilterExp.Attributes["class"] = "Readonly";
                }
            }
            else
            {
                FilterExpRow1.Style["display"] = "none";
                FilterExpRow2.Style["display"] = "none";
            }

            // The checkbox always shows the folder's setting, but it can be changed only when
            // version tracking is enabled for the database and the user holds the
            // StartVersionTracking right.
            AutoVersion.Checked = folder.AutoVersionChildren;

            AutoVersion.Enabled = !( db.DatabaseOptions.VersionTrackingDisabled ) && folder.EffectiveRights.HasRight( Access_Right.StartVersionTracking );
            CanStartTrackingDocumentVersions = !( db.DatabaseOptions.VersionTrackingDisabled ) && folder.EffectiveRights.HasRight( Access_Right.StartVersionTracking );
        }


        /// <summary>
        /// Set only by FillFolderProperties with the same rule as AutoVersion.Enabled; for
        /// documents it keeps its default of false.
        /// </summary>
        public bool CanStartTrackingDocumentVersions { get; set; }

        /// <summary>
        /// Fills in the rights information table. Writes out the information to each table row and cell.
        /// </summary>
        /// <param name="rights"></param>
        private void FillRightsTable(LFEffectiveRights rights)
        {
            // The container is emptied before the new table is added, so it holds exactly one
            // rights table.
            RightsTableContainer.Controls.Clear();
            HtmlTable rightsTable = new HtmlTable();
            rightsTable.Attributes["class"] = "dojoxGrid-content dojoxGrid";
            rightsTable.Style["position"] = "relative";
            rightsTable.Width = "100%";
            rightsTable.CellSpacing = 0;
            RightsTableContainer.Controls.Add(rightsTable);
            HtmlTableRow row = new HtmlTableRow();
            row.Attributes["class"] = "dojoxGrid-header";
            row.Style["position"] = "relative";
            int totalWidth = 500;
            int grantedWidth = 80;
            // The localized value lets translations widen the Granted column; an unparsable value
            // falls back to 80, where the 420px header cell matches the fixed data cells.
            if (!int.TryParse(StringTable.GetString("_PROPERTIES_RIGHTS_GRANTED_WIDTH"), out grantedWidth))
            {
                grantedWidth = 80;
            }

            HtmlTableCell cell = new HtmlTableCell();
            cell.Width = (totalWidth - grantedWidth) + "px";
            cell.InnerText = StringTable.GetString("RIGHT");
            cell.Attributes["class"] = "dojoxGrid-cell";
            row.Cells.Add(cell);
            cell = new HtmlTableCell();
            cell.Width = grantedWidth + "px";
            cell.Align = "center";
            cell.InnerText = StringTable.GetString("GRANTED");
            cell.Attributes["class"] = "dojoxGrid-cell";
            row.Cells.Add(cell);
            rightsTable.Rows.Add(row);
            // The rights array and the string array read in GetLocalizedARString are both indexed
            // by i, so they must list rights in the same order.
            Access_Right[] validEntryAccessRights = AccessRightsHelpers.Instance.getValidEntryAccessRights(m_db.Server);
            for (int i = 0; i < validEntryAccessRights.Length; i++)
            {
                string arString = GetLocalizedARString(i);
                bool hasRight = rights.HasRight(validEntryAccessRights[i]);
                row = new HtmlTableRow();
                // Row classes alternate starting with the even class at index 0, giving striped
                // rows.
                row.Attributes["class"] = (i % 2 == 0) ? "dojoxGrid-row" : "dojoxGrid-row-odd";

                cell = new HtmlTableCell();
                cell.Width = "420px";
                cell.InnerText = arString;
                cell.Attributes["class"] = "dojoxGrid-cell";
                row.Cells.Add(cell);


                cell = new HtmlTableCell();
                cell.Width = "80px";
                cell.Align = "center";
                cell.Attributes["class"] = "dojoxGrid-cell";
                cell.Style["text-align"] = "center";

                // The checkbox is disabled, so it only displays whether the right is held.
                HtmlInputCheckBox hasRightCheckBox = new HtmlInputCheckBox();
                hasRightCheckBox.Disabled = true;
                hasRightCheckBox.Checked = hasRight;
                cell.Controls.Add(hasRightCheckBox);
                row.Cells.Add(cell);
                rightsTable.Rows.Add(row);
            }
        }

        /// <summary>
        /// Builds the first page of the page-info table for documents with the MoreInfo right, or
        /// shows the no-pages message when the document is empty.
        /// </summary>
        private void FillFirstPageInfoPage(Common.Repository repo, ILFEntry en, LFDocumentPageStats pagestats)
        {
            LFConnection conn = repo.Conn;
            // This check comes first because pagestats is null for non-documents; any other type,
            // or a user without MoreInfo, gets the whole page-info area hidden.
            if (en.EntryType != Entry_Type.Document || !HasMoreInfo)
            {
                this.PageInfo.Visible = false;
                MyPager.Visible = false;
                this.PageInfoTableContainer.Visible = false;
                return;
            }

            // An empty document hides the pager and table and shows the no-pages label instead.
            if (pagestats.PageCount == 0)
            {
                MyPager.Visible = false;
                this.PageInfoTableContainer.Visible = false;
                NoPagesMessage.Visible = true;
                return;
            }

            this.PageInfo.Visible = true;
            // The container is emptied before the new table is added, so it holds exactly one
            // page-info table.
            PageInfoTableContainer.Controls.Clear();
            HtmlTable pageInfoTable = new HtmlTable();
            pageInfoTable.Attributes["class"] = "dojoxGrid-content dojoxGrid";
            pageInfoTable.Style["position"] = "relative";
            pageInfoTable.Width = "458px";
            pageInfoTable.CellSpacing = 0;
            PageInfoTableContainer.Controls.Add(pageInfoTable);

            HtmlTableRow row = new HtmlTableRow();
            row.Attributes["class"] = "dojoxGrid-header";
            row.Style["position"] = "relative";

            HtmlTableCell cell = new HtmlTableCell();
            cell.Width = PAGENUM_COL_WIDTH.ToString() + "px";
            cell.InnerText = StringTable.GetString("PAGE");
            cell.Style["text-align"] = "center";
            cell.Attributes["class"] = "dojoxGrid-cell";
            row.Cells.Add(cell);

            cell = new HtmlTableCell();
            cell.Width = PAGEPATH_COL_WIDTH.ToString() + "px";
            cell.Align = "center";
            cell.Style["text-align"] = "left";
            cell.InnerText = StringTable.GetString("IMAGE_PATH");
            cell.Attributes["class"] = "dojoxGrid-cell";
            row.Cells.Add(cell);

            cell = new HtmlTableCell();
            cell.Width = PAGESIZE_COL_WIDTH.ToString() + "px";
            cell.Align = "center";
            cell.Style["text-align"] = "center";
            cell.InnerText = StringTable.GetString("SIZE");
            cell.Attributes["class"] = "dojoxGrid-cell";
            row.Cells.Add(cell);

            cell = new HtmlTableCell();
            cell.Width = PAGEPATH_COL_WIDTH.ToString() + "px";
            cell.Align = "center";
            cell.Style["text-align"] = "left";
            cell.InnerText = StringTable.GetString("TEXT_PATH");
            cell.Attributes["class"] = "dojoxGrid-cell";
            row.Cells.Add(cell);

            cell = new HtmlTableCell();
            cell.Width = PAGESIZE_COL_WIDTH.ToString() + "px";
            cell.Align = "center";
            cell.InnerText = StringTable.GetString("SIZE");
            cell.Style["text-align"] = "center";
            cell.Attributes["class"] = "dojoxGrid-cell";
            row.Cells.Add(cell);
            pageInfoTable.Rows.Add(row);
            // Caps the rows at the smaller of the pager's table page count and the document's page
            // count; with 20 and 7 it requests 7.
            int rowCount = Math.Min(MyPager.TablePageCount, pagestats.PageCount);

            // Uses the rewritten EntryID, so a shortcut lists its target's pages.
            PageInfoListingDatum infoRows = Listings.GetPageInfoListing(Session, RepositoryName, EntryID, 1, rowCount);
            for (int i = 0; i < infoRows.Length; i++)
            {
                row = new HtmlTableRow();
                cell = new HtmlTableCell();
                row.Attributes["class"] = (i % 2 == 0) ? "dojoxGrid-row" : "dojoxGrid-row-odd";
                cell = new HtmlTableCell();
                cell.Width = PAGENUM_COL_WIDTH.ToString() + "px";
                cell.Style["text-align"] = "right";
                // The page number column is right-aligned and shows each result's pageID.
                cell.InnerText = infoRows.Results[i].pageID.ToString();
                cell.Attributes["class"] = "dojoxGrid-cell";
                row.Cells.Add(cell);

                cell = new HtmlTableCell();
                cell.Width = PAGEPATH_COL_WIDTH.ToString() + "px";
                cell.Align = "center";
                cell.Style["text-align"] = "left";
                // An empty path or a zero size shows &nbsp; so the cell keeps its height instead
                // of collapsing.
                if (string.IsNullOrEmpty(infoRows.Results[i].imagePath))
                {
                    cell.InnerHtml = "&nbsp;";
                }
                else
                {
                    cell.InnerText = infoRows.Results[i].imagePath;
                }
                cell.Attributes["class"] = "dojoxGrid-cell";
                row.Cells.Add(cell);

                cell = new HtmlTableCell();
                cell.Width = PAGESIZE_COL_WIDTH.ToString() + "px";
                cell.Align = "center";
                cell.Style["text-align"] = "right";
                // A zero size shows a non-breaking space instead of "0 b", matching the empty-path
                // handling.
                if (infoRows.Results[i].imageSize == 0)
                {
                    cell.InnerHtml = "&nbsp;";
                }
                else
                {
                    cell.InnerText = FormatFileSize(infoRows.Results[i].imageSize);
                }
                cell.Attributes["class"] = "dojoxGrid-cell";
                row.Cells.Add(cell);

                cell = new HtmlTableCell();
                cell.Width = PAGEPATH_COL_WIDTH.ToString() + "px";
                cell.Align = "center";
                cell.Style["text-align"] = "left";
                if (string.IsNullOrEmpty(infoRows.Results[i].textPath))
                {
                    cell.InnerHtml = "&nbsp;";
                }
                else
                {
                    cell.InnerText = infoRows.Results[i].textPath;
                }
                cell.Attributes["class"] = "dojoxGrid-cell";
                row.Cells.Add(cell);

                cell = new HtmlTableCell();
                cell.Width = PAGESIZE_COL_WIDTH.ToString() + "px";
                cell.Align = "center";
                cell.Style["text-align"] = "right";
                if (infoRows.Results[i].textSize == 0)
                {
                    cell.InnerHtml = "&nbsp;";
                }
                else
                {
                    cell.InnerText = FormatFileSize(infoRows.Results[i].textSize);
                }
                cell.Attributes["class"] = "dojoxGrid-cell";
                row.Cells.Add(cell);
                pageInfoTable.Rows.Add(row);
            }
        }

        /// <summary>
        /// Shows the classification section when the database has classification levels and either
        /// the parent level is above zero or the entry is not a document; otherwise hides it.
        /// </summary>
        private void PopulateClassificationLevels(Common.Repository repo, ILFEntry entry)
        {
            ClassificationLevels classlevels = new ClassificationLevels(entry);
            if (classlevels.DatabaseHasClassificationLevels)
            {
                if (classlevels.ParentLevel > 0 || entry.EntryType != Entry_Type.Document)
                {
                    classlevels.PopulateControls(VersClassSelect, ParentClassLevel);

                    // After populating, the select may still be disabled depending on the
                    // connection's privileges and license type.
                    if (repo.Conn.HasPrivilege(Privilege.Security) == false || repo.Conn.LicenseType == License_Type.Administration)
                    {
                        VersClassSelect.Enabled = false;
                    }
                    // Returning here keeps the section visible; every other path reaches the hide
                    // below.
                    return;
                }
            }

            VersClassSection.Visible = false;
        }
        /// <summary>
        /// Localizes the access right since GetARDesc() does not currently return
        /// a localized access right.
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private string GetLocalizedARString(int i)
        {
            // The string list is fetched again on each call and indexed by the same position as
            // the rights array.
            string[] validEntryAccessRightsString = AccessRightsHelpers.Instance.getValidEntryAccessRightsString(m_db.Server);
            string arInternalString = validEntryAccessRightsString[i];
            // Builds a resource key such as ACCESS_RIGHT_X_DESC for an internal name X and returns
            // its localized text.
            string arDescString = StringTable.GetString(string.Format("{0}_{1}_{2}", "ACCESS_RIGHT", arInternalString, "DESC"));
            return arDescString;
        }

        /// <summary>
        /// Rounds a value to a certain number of significant digits.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="sigdigits"></param>
        /// <returns></returns>
        private static double roundSigFigure(double value, int sigdigits)
        {
            // Zero is returned unchanged because Log10(0) is negative infinity.
            if (value == 0)
                return value;

            double d = Math.Log10(value);
            // The magnitude sets the rounding step. For 12345 with 3 digits, Floor(Log10) is 4, so
            // the step is 10^(4-3+1) = 100. Round(123.45) is 123, giving 12300.
            double magnitude = Math.Pow(10, Math.Floor(d) - sigdigits + 1);
            // Math.Round uses banker's rounding, so an exact .5 rounds to the even neighbour.
            value = Math.Round(value / magnitude) * magnitude;
            return value;
        }

        /// <summary>
        /// Formats a file size in KB, MB, GB, TB.
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        private static string FormatFileSize(long size)
        {
            // Index 0 is a placeholder, so unit i is used for sizes below 1024^i, with i running
            // from 1 to 5.
            string fileSize = string.Empty;
            string[] sizesInBytes = { "", "b", "KB", "MB", "GB", "TB" };

            // Zero is handled first because it is below 1024 and would otherwise reach the
            // significant-figure rounding.
            if (size == 0)
            {
                return "0 b";
            }
            for (int i = 0; i < sizesInBytes.Length; i++)
            {
                if (i == 0)
                    continue;
                // Picks the first unit whose upper bound exceeds the size. For 1536, 1024^1 is too
                // small and 1024^2 fits, so 1536/1024 = 1.5 gives "1.5 KB".
                if (size < Math.Pow(1024, i))
                {
                    // Rounding to three significant figures means 1023 bytes shows as "1020 b".
                    // The number is formatted with the current culture's decimal separator.
                    var rounded = roundSigFigure(size / Math.Pow(1024, i - 1), 3);
                    fileSize = string.Format("{0} {1}", rounded, sizesInBytes[i]);
                    break;
                }
            }
            // A size of 1024^5 bytes or more matches no unit, and the initial empty string is
            // returned.
            return fileSize;
        }
    } // end of class Properties : DialogPage
}
