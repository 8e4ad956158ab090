/*
 * Renders and edits the properties of one repository entry. OnLoad finds the entry ID in one of
 * three places: view state, then the "id" request value, then the first posted SelectedEntries
 * value. It follows a shortcut to its target and builds the location breadcrumb. On the first
 * request only, it applies the user's rights to the form before PreparePropertiesData fills it.
 * SaveButton_Click later reopens the same entry by the ID kept in view state, writes back the
 * owner and, for folders, the default volume and filter expression, and calls Update once if
 * anything differed.
 */
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;
using System;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Runtime.InteropServices;
using Web.Util;

namespace Obnevio.WebAccess.Light
{
    public class EntryProperties : WebAccessPage
    {
        protected HtmlForm form1;
        protected Header LightHeader;
        protected HtmlGenericControl MessageDiv;
        protected HtmlGenericControl ErrorMessage;
        protected HtmlGenericControl LocationSpan;
        protected HtmlGenericControl CreateDateSpan;
        protected HtmlGenericControl ModifyDateSpan;
        protected HtmlGenericControl CreatorSpan;
        protected HtmlInputText OwnerInput;
        protected HtmlGenericControl EntryIDRow;
        protected HtmlGenericControl EntryIDSpan;
        protected HtmlGenericControl TemplateSpan;
        protected HtmlGenericControl NumSuppFieldsSpan;
        protected HtmlGenericControl NumTagsSpan;
        protected HtmlGenericControl DocumentSection;
        protected HtmlGenericControl NumPagesSpan;
        protected HtmlGenericControl IndexedSpan;
        protected HtmlGenericControl VolumeSpan;
        protected HtmlGenericControl ElectronicSection;
        protected HtmlGenericControl FileSizeRow;
        protected HtmlGenericControl FileSizeSpan;
        protected HtmlGenericControl ExtensionSpan;
        protected HtmlGenericControl FileTypeSpan;
        protected HtmlGenericControl FilePathRow;
        protected HtmlGenericControl FilePathSpan;
        protected HtmlGenericControl CheckedOutRow;
        protected HtmlGenericControl FolderSection;
        protected HtmlGenericControl ChildFoldersSpan;
        protected HtmlGenericControl ChildDocsSpan;
        protected HtmlGenericControl ImageCountSpan;
        protected HtmlGenericControl TextCountSpan;
        protected HtmlGenericControl ElecCountSpan;
        protected HtmlSelect DefaultVolumeSelect;
        protected HtmlGenericControl FilterExpressionSection;
        protected HtmlInputText FilterExpressionInput;
        protected System.Web.UI.WebControls.CheckBox InheritFilterCheck;
        protected System.Web.UI.WebControls.Button SaveButton;
        protected Footer Footer;

        /// <summary>
        /// ID of the repository root folder; the breadcrumb shows the repository name for it
        /// instead of the folder's display name.
        /// </summary>
        protected int ROOT_ID = 1;
        protected string EntryName = "";

        /// <summary>
        /// Shows an error raised by the Footer control in the same ErrorMessage element the page
        /// uses for its own failures.
        /// </summary>
        private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
          this.ErrorMessage.InnerText = args.Exception.Message;
          this.ErrorMessage.Visible = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Attached on every load because each request gets a new page object, so the
            // subscription is not carried over from earlier requests.
            Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);

            InheritFilterCheck.Text = StringTable.GetString("INHERIT_FILTER_EXPRESSION_FROM_PARENT_FOLDER");
            SaveButton.Text = StringTable.GetString("SAVE_CHANGES");
            
            MessageDiv.InnerText = "";
            InheritFilterCheck.InputAttributes["value"] = "1"; //workaround for asp.net skipping setting checkbox from viewstate with no value

            // Declared outside the try so the finally block can dispose whichever entry ends up
            // here, including a shortcut's target.
            ILFEntry entry = null;
            ErrorMessage.Visible = false;
          
            try
            {
                // Request["db"] may be null; the setter then stores null, and the next read of
                // RepositoryName falls back to the logged-in or default repository name.
                RepositoryName = Request["db"];
                if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                    return;

                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFDatabase db = session.ConnectionManager.GetRepositoryByName(RepositoryName);

                // EntryID is -1 only while view state holds no ID, that is on the first request;
                // postbacks reuse the stored ID. A non-numeric value leaves it at -1.
                if (EntryID < 0)
                {
                    string entryId = Request["id"];
                    if (!string.IsNullOrEmpty(entryId))
                    {
                        int id = 0;
                        if (int.TryParse(entryId, out id))
                            EntryID = id;
                    }
                    else
                    {
                        // With no "id" value, only the first posted SelectedEntries value is used;
                        // with none posted the request redirects to Main.aspx.
                        string[] selectedID = Request.Form.GetValues("SelectedEntries");
                        if (selectedID == null || selectedID.Length < 1)
                        {
                            Response.Redirect("Main.aspx");
                            return;
                        }

                        int id = 0;
                        if (int.TryParse(selectedID[0], out id))
                            EntryID = id;
                    }
                }

                entry = (ILFEntry)(db.GetEntryByID(EntryID));

                ILFEntry referencedEntry;
                // A shortcut is swapped for the entry it references, and EntryID is overwritten
                // with the target's ID. The breadcrumb, the property fields and a later save
                // therefore all act on the target. The shortcut object is disposed here because
                // entry no longer refers to it.
                if (entry.EntryType == Entry_Type.SHORTCUT)
                {
                    referencedEntry = (ILFEntry)(((LFShortcut)entry).EntryReferenced);
                    entry.Dispose();
                    entry = referencedEntry;
                    EntryID = entry.ID;
                }

                EntryName = entry.DisplayName;


                //update location breadcrumbs
                List<Pair<int, string>> parentList = new List<Pair<int, string>>();

                try
                {
                    // Walks up from the entry's parent, collecting ID/name pairs nearest-first
                    // until ParentFolder yields null. referencedEntry is reused to hold the next
                    // parent so the current one can be disposed before moving on.
                    for (ILFEntry parent = (ILFEntry)(entry.ParentFolder); parent != null; parent = referencedEntry)
                    {
                        if (parent.ID == ROOT_ID)
                            parentList.Add(new Pair<int, string>(parent.ID, RepositoryName));
                        else
                            parentList.Add(new Pair<int, string>(parent.ID, parent.DisplayName));
                        referencedEntry = (ILFEntry)(parent.ParentFolder);
                        parent.Dispose();
                    }
                }
                catch (COMException exc)
                {
                    // This error ends the walk early: the breadcrumb then starts with a root link
                    // and "\...\", followed by the parents collected before the failure. Any other
                    // COM error is rethrown in standardized form and shown by the outer catch.
                    if (ErrorHandler.ConvertToLfError(exc.ErrorCode) == LFError.Ldpd_Cant_Move_Ancestor_Folder_To_Descendant)
                    {
                        HtmlAnchor anchor = new HtmlAnchor();
                        anchor.HRef = string.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, ROOT_ID);
                        anchor.InnerText = RepositoryName;
                        LocationSpan.Controls.Add(anchor);
                        LocationSpan.Controls.Add(new System.Web.UI.LiteralControl(Server.HtmlEncode("\\...\\")));
                    }
                    else
                        throw ErrorHandler.Standardize(exc);
                }
                // Reversal puts the list in root-first order. Example: an entry in \A\B collects
                // [B, A, root], which becomes [root, A, B] and renders as "repository\A\B\"
                // followed by the entry name.
                parentList.Reverse();

                foreach (Pair<int, string> pair in parentList)
                {
                    HtmlAnchor anchor = new HtmlAnchor();
                    anchor.HRef = string.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, pair.First);
                    anchor.InnerText = pair.Second;
                    LocationSpan.Controls.Add(anchor);
                    LocationSpan.Controls.Add(new System.Web.UI.LiteralControl(Server.HtmlEncode("\\")));
                }
                LocationSpan.Controls.Add(new System.Web.UI.LiteralControl(Server.HtmlEncode(entry.DisplayName)));


                // Rights are applied before PreparePropertiesData because that method reads row
                // and section visibility to decide which fields to fill. On postbacks the form
                // keeps its posted and view-state values rather than being refilled.
                if (!Page.IsPostBack)
                {
                    LFConnection connection = db.CurrentConnection;

                    bool readOnly = connection.Trustee.ReadOnlyAccess;
                    bool canViewEntryID = connection.get_HasFeatureRight(Feature_Right.DISPLAY_ENTRY_ID_FR);
                    bool isAdmin = connection.get_HasPrivilege(Privilege.SECURABLE_OBJECT_ADDMINISTRATOR_PRIV);                                     

                    // Without the entry-ID feature right, the ID, file size and file path rows are
                    // hidden, and PreparePropertiesData then skips reading those values.
                    if (!canViewEntryID)
                    {
                        EntryIDRow.Visible = false;
                        FileSizeRow.Visible = false;
                        FilePathRow.Visible = false;
                    }

                    // SaveButton_Click also checks this section's visibility, so for
                    // non-administrators the filter expression is neither shown nor written.
                    if (!isAdmin)
                    {
                        FilterExpressionSection.Visible = false;
                    }

                    // Read-only users still see every value but get no editable inputs and no save
                    // button.
                    if (readOnly)
                    {
                        OwnerInput.Attributes["readonly"] = "readonly";
                        OwnerInput.Style["border"] = "0px";
                        DefaultVolumeSelect.Disabled = true;
                        FilterExpressionInput.Disabled = true;
                        InheritFilterCheck.Enabled = false;
                        SaveButton.Visible = false;
                    }

                    PreparePropertiesData();
                }
            }
            catch (Exception exc)
            {
                // Any failure, including a standardized rethrow from the breadcrumb walk, is shown
                // in ErrorMessage instead of failing the page.
                ErrorMessage.InnerText = ErrorHandler.Standardize(exc).Message;
                ErrorMessage.Visible = true;
            }
            finally
            {
                if (entry != null)
                    entry.Dispose();
            }
        }


        /// <summary>
        /// Opens the entry again by EntryID and fills the spans and inputs. Documents hide the
        /// folder section and show page count, index state and volume, plus electronic-file details
        /// when one is attached. Folders and virtual folders hide both document sections and show
        /// child counts, per-kind page totals, the default-volume list and the filter expression.
        /// Other entry types get only the common fields. It is also called after a failed save to
        /// reload the stored values.
        /// </summary>
        private void PreparePropertiesData()
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase db = session.ConnectionManager.GetRepositoryByName(RepositoryName);
            ILFHasTemplate entry = (ILFHasTemplate)db.GetEntryByID(EntryID);

            CreateDateSpan.InnerText = DateTimeUtil.GetString(entry.CreateDate);
            ModifyDateSpan.InnerText = DateTimeUtil.GetString(entry.LastChanged);
            CreatorSpan.InnerText = entry.CreatorName;
            OwnerInput.Value = entry.OwnerName;
            if (EntryIDRow.Visible)
                EntryIDSpan.InnerText = entry.ID.ToString();

            LFTemplate template = entry.Template;
            TemplateSpan.InnerText =
                template == null ?
                StringTable.GetString("NO_TEMPLATE_ASSIGNED") :
                template.Name;

            NumTagsSpan.InnerText = entry.TagData.Count.ToString();

            if (entry.EntryType == Entry_Type.DOCUMENT)
            {
                LFDocument doc = (LFDocument)entry;

                FolderSection.Visible = false;

                LFDocumentPageStats stats = doc.PageStats;

                NumPagesSpan.InnerText = stats.PageCount.ToString();
                IndexedSpan.InnerText = doc.IsIndexed ? StringTable.GetString("YES") : StringTable.GetString("NO");
                VolumeSpan.InnerText = doc.Volume.Name;

                // Electronic-file fields are filled only when the document flags include
                // LFDOC_FLAGS_HAS_ELEC; otherwise the whole ElectronicSection is hidden.
                if ((doc.Flags & LFDocumentFlags.LFDOC_FLAGS_HAS_ELEC) != 0)
                {
                    ILFElectFile electronicFile = doc.ElectFile;
                    
                    if (FileSizeRow.Visible)
                        FileSizeSpan.InnerText = FormatFileSize(electronicFile.FileInfo.Size);
                    ExtensionSpan.InnerText = electronicFile.Extension;
                    FileTypeSpan.InnerText = electronicFile.MimeType;
                    if (FilePathRow.Visible)
                        FilePathSpan.InnerText = electronicFile.FileInfo.Path;

                    // The checked-out row stays hidden unless lock data exists and is locked, and
                    // then names the lock owner.
                    bool showCheckedOutRow = false;
                    ILFPLockData pLockData = doc.PLockData;
                    if (pLockData != null && pLockData.IsLocked)
                    {
                        CheckedOutRow.InnerText = StringTable.GetString("CHECKED_OUT_BY") + " " + pLockData.OwnerName;
                        showCheckedOutRow = true;
                    }

                    CheckedOutRow.Visible = showCheckedOutRow;
                }
                else
                {
                    ElectronicSection.Visible = false;
                }
            }
            else if (entry.EntryType == Entry_Type.FOLDER || entry.EntryType == Entry_Type.VIRTUALFOLDER)
            {
                LFFolder folder = (LFFolder)entry;

                DocumentSection.Visible = false;
                ElectronicSection.Visible = false;

                LFFolderStats stats = folder.get_Stats(true);

                ChildFoldersSpan.InnerText = (stats.NumberOfFolders).ToString();
                ChildDocsSpan.InnerText = (stats.NumberOfDocuments).ToString();
                // Each total reads as count, the localized separator, then FormatFileSize of the
                // byte total, e.g. "12 <separator> 1.46 KB".
                ImageCountSpan.InnerText = stats.NumberOfImagePages + " " + StringTable.GetString("FILES_COMMA") + " " + FormatFileSize(stats.ImageFileSize);
                TextCountSpan.InnerText = stats.NumberOfTextPages + " " + StringTable.GetString("FILES_COMMA") + " " + FormatFileSize(stats.TextFileSize);
                ElecCountSpan.InnerText = stats.NumberOfElectronicFiles + " " + StringTable.GetString("FILES_COMMA") + " " + FormatFileSize(stats.ElectronicFileSize);

                //default vols
                if (DefaultVolumeSelect.Items.Count == 0)
                {
                    DefaultVolumeSelect.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("NO_VOLUME_ASSIGNED_LISTITEM"), ""));
                    ILFCollection volumes = db.GetWritableVolumes();
                    foreach (LFVolume volume in volumes)
                    {
                        if (volume.EffectiveRights.get_HasRight(Access_Right.SET_DEF_VOL_AR))
                            DefaultVolumeSelect.Items.Add(volume.Name);
                    }
                }
                LFVolume vol = folder.DefaultVolume;
                // With no default volume, item 0 is selected; otherwise the item whose value
                // equals the volume's name is selected.
                if (vol == null)
                {
                    DefaultVolumeSelect.SelectedIndex = 0;
                }
                else
                {
                    DefaultVolumeSelect.Value = vol.Name;
                }

                //filter expression
                if (FilterExpressionSection.Visible)
                {
                    // The expression box is filled only when the folder does not inherit its
                    // filter, so an inheriting folder shows an empty box.
                    InheritFilterCheck.Checked = folder.InheritFilter;
                    if (!InheritFilterCheck.Checked)
                        FilterExpressionInput.Value = folder.FilterExpression;
                }
            }
        }

        /// <summary>
        /// Runs after OnLoad, which has already restored EntryID and RepositoryName from view
        /// state. Each field is compared with the stored value and set only when different. Update
        /// is called once at the end; with nothing changed it reports that without writing.
        /// </summary>
        protected void SaveButton_Click(object sender, EventArgs e)
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase db = session.ConnectionManager.GetRepositoryByName(RepositoryName);

            ILFEntry entry = (ILFEntry)(db.GetEntryByID(EntryID));
            try
            {
                
                bool stateChanged = false;

                //owner
                if (entry.OwnerName != OwnerInput.Value)
                {
                    // The typed owner name is resolved through GetTrusteeByName; any failure there
                    // is handled by the catch below.
                    entry.Owner = (ILFSecurableTrustee)(db.GetTrusteeByName(OwnerInput.Value));
                    stateChanged = true;
                }

                // PreparePropertiesData hides FolderSection for documents, so this branch treats
                // the entry as a folder and casts it to LFFolder.
                if (FolderSection.Visible)
                {
                    LFFolder folder = (LFFolder)entry;
                    LFVolume volume = folder.DefaultVolume;
                    bool volumeChanged = false;

                    // Index 0 is the "no volume" item. A change is detected when a folder without
                    // a volume gets a real choice, or when a folder with a volume gets any other
                    // item, including item 0, whose empty value differs from every name.
                    if (volume == null && DefaultVolumeSelect.SelectedIndex != 0)
                    {
                        volumeChanged = true;
                    }
                    else if (volume != null && DefaultVolumeSelect.Value != volume.Name)
                    {
                        volumeChanged = true;
                    }

                    if (volumeChanged)
                    {
                        // Item 0 clears the default volume; any other item is looked up by name.
                        if (DefaultVolumeSelect.SelectedIndex == 0)
                            folder.DefaultVolume = null;
                        else
                            folder.DefaultVolume = db.GetVolumeByName(DefaultVolumeSelect.Value);
                        stateChanged = true;
                    }

                    if (FilterExpressionSection.Visible)
                    {
                        if (InheritFilterCheck.Checked)
                        {
                            if (!folder.InheritFilter)
                            {
                                // The current expression is passed back unchanged, so only the
                                // inherit flag flips.
                                folder.SetFilterExpression(true, folder.FilterExpression);
                                stateChanged = true;
                            }
                        }
                        else
                        {
                            // A change is detected when the folder was inheriting (the box was
                            // unchecked) or the typed text differs from the stored expression.
                            // Either way, the typed text is written with inheritance turned off.
                            bool expressionChanged = folder.InheritFilter || folder.FilterExpression != FilterExpressionInput.Value;
                            if (expressionChanged)
                            {
                                folder.SetFilterExpression(false, FilterExpressionInput.Value);
                                stateChanged = true;
                            }
                        }
                    }
                }

                if (stateChanged)
                {
                    // A single Update commits every change above; the modify date is then re-read
                    // so the page shows the new timestamp.
                    entry.Update();
                    ModifyDateSpan.InnerText = DateTimeUtil.GetString(entry.LastChanged);
                    MessageDiv.InnerText = StringTable.GetString("CHANGES_APPLIED");
                }
                else
                {
                    MessageDiv.InnerText = StringTable.GetString("NO_CHANGES_TO_SAVE");
                }


            }
            catch (Exception exc)
            {
                // After a failure, PreparePropertiesData reloads the fields from the stored entry,
                // so the form shows saved values rather than the rejected ones.
                ErrorMessage.Visible = true;
                ErrorMessage.InnerText = ErrorHandler.Standardize(exc).Message;
                PreparePropertiesData();
            }
            finally
            {
                if (entry != null)
                    entry.Dispose();
            }

        }

        /// <summary>
        /// Rounds to the given number of significant digits using a power of ten derived from the
        /// value's magnitude. Zero is returned as-is since Log10(0) is negative infinity. Example:
        /// 1.4648 with 3 digits: floor(log10) = 0, step 10^(0-3+1) = 0.01, round(146.48) = 146,
        /// giving 1.46.
        /// </summary>
        private static double roundSigFigure(double value, int sigdigits)
        {
            if (value == 0)
            {
                return value;
            }
            double val = Math.Log10(value);
            double temp = Math.Pow(10, Math.Floor(val) - sigdigits + 1);
            value = Math.Round(value / (double)temp) * temp;
            return value;
        }

        /// <summary>
        /// Picks the first unit index i (from 1) where size &lt; 1024^i and divides by 1024^(i-1),
        /// rounded to 3 significant digits. Examples: 500 gives "500 b"; 1500 gives i=2, 1500/1024
        /// = 1.4648, giving "1.46 KB". Sizes of 1024^5 bytes or more match no unit and return an
        /// empty string.
        /// </summary>
        private static string FormatFileSize(long size)
        {
            string result = string.Empty;
            var suffixes = new string[] { "", "b", "KB", "MB", "GB", "TB" };

            if (size == 0)
                return "0 b";
            for (int i = 0; i < suffixes.Length; i++)
            {
                if (i != 0 && size < Math.Pow(1024, i))
                {
                    double roundedFileSize = roundSigFigure(size / Math.Pow(1024, i - 1), 3);
                    result = string.Format("{0} {1}", roundedFileSize, suffixes[i]);
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Kept in view state so postbacks and SaveButton_Click act on the same entry; -1 means no
        /// ID has been stored yet.
        /// </summary>
        public int EntryID
        {
            get
            {
                if (ViewState["ID"] != null)
                    return (int)ViewState["ID"];
                else
                    return -1;
            }
            set
            {
                ViewState["ID"] = value;
            }
        }

        /// <summary>
        /// On the first read without a stored value, the getter caches a fallback name in view
        /// state. The fallback is the logged-in repository name, or the default name when none is
        /// logged in. Setting null makes the next read fall back again.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (ViewState["RepositoryName"] != null)
                    return (string)ViewState["RepositoryName"];
                ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
                string repositoryName = manager.GetLoggedInRepositoryName();
                if (string.IsNullOrEmpty(repositoryName) || !ConnectionManager.IsLoggedIn(repositoryName, Session))
                    repositoryName = manager.GetDefaultRepositoryName();
                ViewState["RepositoryName"] = repositoryName;
                return repositoryName;
            }
            set
            {
                ViewState["RepositoryName"] = value;
            }
        }
    }
}
