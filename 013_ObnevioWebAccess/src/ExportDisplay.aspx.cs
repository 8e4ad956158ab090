/*
 * Shows the progress dialog for an export, starting the export on the server or picking up one
 * that is already running. OnLoad first loads localized status strings and dialog button settings,
 * then parses the export type from the "t" request value. Image zip, text zip and folder-contents
 * exports go to their own helper methods and return early. Every other type falls through to
 * shared parsing of repository, ids, pages, watermarks and versions, and then starts an export
 * through ExportServiceManager. Each path ends by storing an export token: either a new token from
 * a start call, or the numeric "e" value when it is present, in which case no export is started.
 * Image zip exports read their per-file settings either from JSON arrays in the query string or
 * from a one-time session entry named by "tok".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess
{
    public class ExportDisplay : DialogPage
    {
        /// <summary>
        /// Holds the text "false" or "true" rather than a bool. OnLoad switches it to "true" when
        /// the notexport request value is non-empty.
        /// </summary>
        protected string NOT_EXPORT_BOOL = "false";

        /// <summary>
        /// Parsed from "t" in OnLoad without regard to case. It decides which helper runs and which
        /// wording STATUS_EXPORTING gets.
        /// </summary>
        public Common.ExportType exportType;

        public string repositoryName;

        /// <summary>
        /// Entry ids kept as strings, split on commas from "i", or taken from the session options
        /// on the image zip session path. The array is empty when "i" is missing. Ids are converted
        /// with int.Parse only where a single entry has to be fetched.
        /// </summary>
        public string[] idList;

        /// <summary>
        /// Identifies the export job. It is set either from the value returned by an
        /// ExportServiceManager start call or by parsing the "e" request value.
        /// </summary>
        public int exportToken;

        /// <summary>
        /// Raw "p" value. On the general path it is a single range string applied to every id. The
        /// image zip and text zip paths instead expect a JSON array holding one range string per
        /// file.
        /// </summary>
        public string pages;

        /// <summary>
        /// Raw "w" value. The general path and the PDF password path pass it on as one watermark.
        /// The image zip query path deserializes it as a JSON list with one entry per file.
        /// </summary>
        public string watermark;

        /// <summary>
        /// Key into the session SearchCache. When it is set, the cached search object goes to the
        /// export and the label uses the search-result wording.
        /// </summary>
        public string searchHandle;

        /// <summary>
        /// The list of Ids for which the tag watermarks will be applied.
        /// </summary>
        public List<int> tagWatermarksIdsList;

        /// <summary>
        /// An optional set of version numbers to go along with the Ids.
        /// </summary>
        public int[] versionNumbers;

        /// <summary>
        /// This status text and the ones below are filled from StringTable at the start of OnLoad.
        /// STATUS_EXPORTING may then be overwritten by the export-type switch, and STATUS_FAILED by
        /// the notexport branch.
        /// </summary>
        protected string STATUS_NOT_STARTED;

        protected string STATUS_EXPORTING;

        protected string STATUS_EXPORTED;

        protected string STATUS_DOWNLOADING;

        protected string STATUS_FINISHED;

        protected string STATUS_FAILED;

        protected string STATUS_AUDIT_REASON;

        protected string UNKNOWN_STATUS_MSG;

        protected string AUDIT_FAILED_MSG;

        /// <summary>
        /// Declared with new, so it hides an inherited member of the same name. Only this field is
        /// assigned in OnLoad.
        /// </summary>
        protected new string STATUS_WAITING_WATERMARK_SELECTION;

        /// <summary>
        /// Gets a value indicating whether [force new window].
        /// </summary>
        /// <value><c>true</c> if [force new window]; otherwise, <c>false</c>.</value>
        public bool ForceNewWindow
        {
            get
            {
                // Any non-empty "nw" value gives true; the content of the value is not examined.
                return !string.IsNullOrEmpty(this.Request["nw"]);
            }
        }

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblMsg;

        protected global::System.Web.UI.WebControls.Label statusMsg;

        /// <summary>
        /// OnLoad gives this element a background image whose URL is built from PATH_TO_WA_BASE.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl throbber;

        /// <summary>
        /// Gets whether it is briefcase export.
        /// </summary>
        /// <value><c>true</c> if t is briefcase ; otherwise, <c>false</c>.</value>
        public bool IsBriefcaseExport
        {
            get
            {
                // Compares "t" with the Briefcase name while ignoring case, so "briefcase" and
                // "BRIEFCASE" both match. A missing "t" gives false.
                return string.Equals(Request["t"], ExportType.Briefcase.ToString("G"), StringComparison.InvariantCultureIgnoreCase);
            }
        }
        /// <summary>
        /// Gets whether sign after export is necessary or not.
        /// </summary>
        /// <value><c>true</c> if sign after export; otherwise, <c>false</c>.</value>
        public bool OptTokenSignFlag
        {
            get
            {
                // Returns true only when all of these hold: the export is a briefcase export, the
                // option token is positive, and the session holds an option set for that token.
                // The result is then that option's SignAfterExport value.
                if (!IsBriefcaseExport)
                {
                    return false;
                }
                if (BriefcaseExportOptToken <= 0)
                {
                    return false;
                }
                WebAccessSession session = WebAccessSession.GetSessionObject();
                // A token with no stored option set yields false instead of an error.
                BriefcaseExportOption curBriefcaseOption = session.GetBriefcaseExportOptionByToken(BriefcaseExportOptToken);
                if(curBriefcaseOption == null)
                {
                    return false;
                }
                return curBriefcaseOption.SignAfterExport;
            }
        }

        /// <summary>
        /// Gets the briefcase export opt token. 
        /// </summary>
        /// <value>The option token, or 0 if it is missing or invalid.</value>
        public int BriefcaseExportOptToken
        {
            get
            {
                // A missing or non-numeric optToken gives 0. A negative number is returned as
                // parsed: "-5" gives -5, which OptTokenSignFlag rejects through its <= 0 check.
                int optToken = 0;
                if (string.IsNullOrEmpty(this.Request["optToken"]))
                {
                    return 0;
                }
                if (!int.TryParse(this.Request["optToken"], out optToken))
                {
                    return 0;
                }
                return optToken;
            }
        }

        /// <summary>
        /// The OnLoad event handler. 
        /// Raises the Load event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            STATUS_NOT_STARTED = StringTable.GetString("EXPORT_STATUS_NOT_STARTED");
            STATUS_EXPORTING = StringTable.GetString("EXPORT_STATUS_EXPORTING");
            STATUS_EXPORTED = StringTable.GetString("EXPORT_STATUS_EXPORTED");
            STATUS_DOWNLOADING = StringTable.GetString("EXPORT_STATUS_DOWNLOADING");
            STATUS_FINISHED = StringTable.GetString("EXPORT_STATUS_FINISHED");
            STATUS_FAILED = StringTable.GetString("EXPORT_STATUS_FAILED");
            STATUS_AUDIT_REASON = StringTable.GetString("EXPORT_STATUS_NEED_AUDIT_REASON");
            UNKNOWN_STATUS_MSG = StringTable.GetString("EXPORT_STATUS_UNKNOWN");
            AUDIT_FAILED_MSG = StringTable.GetString("SET_AUDIT_REASON_ERROR");
            STATUS_WAITING_WATERMARK_SELECTION = StringTable.GetString("EXPORT_STATUS_WAITING_WATERMARK_SELECTION");
            // For a base path of "/wa" this produces url(/wa/Assets/images/progress_tile.gif).
            throbber.Style[HtmlTextWriterStyle.BackgroundImage] = string.Format("url({0}/Assets/images/progress_tile.gif)", PATH_TO_WA_BASE);
            
            // Binds the dialog's close and cancel actions to script function names. Only the
            // Cancel button is shown, with localized text; OK is hidden.
            this.CloseFunc = "CloseClick";
            this.ShowButtons = true;
            this.ShowCancel = true;
            this.ShowOK = false;
            this.CancelFunc = "CancelClick";
            this.CancelName = StringTable.GetString("CANCEL");

            base.OnLoad(e);

            // Any non-empty notexport value switches the title, NOT_EXPORT_BOOL and the failure
            // text to open-document wording.
            bool notExport = !string.IsNullOrEmpty(this.Request["notexport"]);
            
            this.Title = notExport ? StringTable.GetString("OPEN_DOC_LOAD") : StringTable.GetString("EXPORT_LOAD");
            if (notExport)
            {
                NOT_EXPORT_BOOL = "true";
                STATUS_FAILED = StringTable.GetString("OPEN_DOC_ERROR");
            }
            
            // Enum.Parse with ignoreCase true also accepts numeric text. A missing or unknown "t"
            // throws, which ends the page load before any export starts.
            this.exportType = (ExportType)Enum.Parse(typeof(ExportType), this.Request["t"], true);
            // Builds a resource key from the enum name; ExportType.PDF, for example, gives the key
            // "EXPORTTYPE_PDF".
            string exportTypeName = StringTable.GetString(string.Format("{0}_{1}", "EXPORTTYPE", exportType.ToString("G")));

            // extract version information if it exists
            string versions = this.Request.QueryString["v"];
            // Versions are parsed before the switch so that the zip helpers, which return early,
            // still see versionNumbers. "3,1" becomes [3, 1], and any non-numeric part makes
            // int.Parse throw. The image zip session path can later replace this array.
            if (!string.IsNullOrEmpty(versions))
            {
                string[] vArr = versions.Split(",".ToCharArray());
                versionNumbers = new int[vArr.Length];
                for (int i = 0; i < versionNumbers.Length; i++)
                {
                    versionNumbers[i] = int.Parse(vArr[i]);
                }
            }

            #region Image/Text/Folder zip case

            // ImageZip, TextZip and FolderContents run their own helper and return, which skips
            // all of the parsing, recent-entry and label code below. Briefcase, PDF and
            // ElectronicZip only change the status text and then continue. Every other type
            // continues with the default status text.
            switch (exportType)
            {
                case ExportType.ImageZip:
                    STATUS_EXPORTING = StringTable.GetString("CREATE_IMAGE_ZIP_LOAD");
                    this.ExportImageZip();
                    return;
                case ExportType.TextZip:
                    STATUS_EXPORTING = StringTable.GetString("CREATE_TEXT_ZIP_LOAD");
                    this.ExportTextZip();
                    return;
                case ExportType.FolderContents:
                    STATUS_EXPORTING = StringTable.GetString("CREATE_FOLDER_CONTENTS");
                    this.ExportFolderContents();
                    return;
                case ExportType.Briefcase:
                    STATUS_EXPORTING = StringTable.GetString("CREATE_BRIEFCASE_LOAD");
                    break;
                case ExportType.PDF:
                    STATUS_EXPORTING = StringTable.GetString("CREATE_PDF_LOAD");
                    break;
                case ExportType.ElectronicZip:
                    STATUS_EXPORTING = StringTable.GetString("CREATE_ELECTRONIC_ZIP_LOAD");
                    break;
                default:
                    // no message settings for other cases, show nothing
                    break;
            }
            #endregion

            this.repositoryName = this.Request["r"];
            this.pages = this.Request["p"];
            this.searchHandle = this.Request["sh"];

            // Stays null without a search handle. With one, the search object is fetched from the
            // session's search cache.
            LFSO91Lib.LFSearch searchObject = null;
            if (!string.IsNullOrEmpty(this.searchHandle))
            {
                SearchCache searchCache = SearchCache.GetCache(this.Session);
                searchObject = searchCache.GetSearch(this.searchHandle);
            }

            // extract page ranges
            List<int> pageRange = string.IsNullOrEmpty(this.pages) ? null : RangeTokenizer.GetPages(this.pages);
            // "i" is split on commas exactly as given, so "12,15" gives two ids.
            this.idList = string.IsNullOrEmpty(this.Request["i"]) ? new string[0] : this.Request["i"].Split(",".ToCharArray());
            this.watermark = this.Request["w"];

            // "tw" is a semicolon-separated list of tag ids: "4;9" becomes [4, 9]. A blank value
            // leaves tagWatermarksIdsList null, and a non-numeric part makes int.Parse throw.
            if (this.Request["tw"] != null)
            {
                string tagWatermarksIdsString = this.Request["tw"].ToString().Trim();

                if (!string.IsNullOrEmpty(tagWatermarksIdsString))
                {
                    this.tagWatermarksIdsList = new List<int>();
                    string[] idsParts = tagWatermarksIdsString.Split(";".ToCharArray());

                    for (int j = 0; j < idsParts.Length; j++)
                    {
                        this.tagWatermarksIdsList.Add(int.Parse(idsParts[j]));
                    }
                }
            }
            
            #region Recent entry

            // Only single-entry Electronic exports are recorded as a recent entry. The recorded
            // path is the repository name joined directly to the entry's FullPath, and the last
            // argument says whether the entry is a document.
            if (exportType == Common.ExportType.Electronic && this.idList.Length == 1)
            {
                // record this entry
                ConnectionManager conMgr = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
                Repository repository = conMgr.GetRepositoryByNameEx(repositoryName);

                LFSO91Lib.LFDatabase database = repository.DB;
                LFSO91Lib.ILFEntry entry = (LFSO91Lib.ILFEntry)database.GetEntryByID(int.Parse(this.idList[0]));
                Common.UserSettings.UserSettings userSettings = conMgr.GetUserSettings(database);
                Common.EntryHelper.RecordRecentEntry(repository, userSettings, this.repositoryName + entry.FullPath, entry.EntryType == LFSO91Lib.Entry_Type.FT_DOCUMENT);
            }
            #endregion

            // Every id gets a reference to the same pageRange list, or null when "p" is empty.
            // With three ids, all three slots point to one list.
            List<int>[] allPageRange = new List<int>[this.idList.Length];
            for (int j = 0; j < allPageRange.Length; j++)
            {
                allPageRange[j] = pageRange;
            }

            #region Display label messages
            // The label is chosen in this order: the Outlook message first, then search-result
            // wording, then a count when there are several ids, and otherwise the name of the
            // single entry.
            if (exportType == Common.ExportType.OutlookEmail)
            {
                lblMsg.Text = StringTable.GetString("EXPORT_OUTLOOK_MSG");
            }
            else if (!string.IsNullOrEmpty(this.searchHandle))
            {
                lblMsg.Text = string.Format(StringTable.GetString("EXPORT_SEARCH_RESULT_FORMATTER"), exportTypeName);
            }
            else if (this.idList.Length > 1)
            {                
                // The count message is formatted with the number of ids and the localized export
                // type name.
                if (notExport)
                {
                    lblMsg.Text = string.Format(StringTable.GetString("OPEN_FILE_FORMATTER"), this.idList.Length, exportTypeName);
                }
                else
                {
                    lblMsg.Text = string.Format(StringTable.GetString("EXPORT_FILE_FORMATTER"), this.idList.Length, exportTypeName);
                }
            }
            else
            {
                // This branch reads idList[0], so it requires at least one id.
                ConnectionManager conMgr = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
                LFSO91Lib.LFDatabase database = conMgr.GetRepositoryByName(repositoryName);
                LFSO91Lib.ILFEntry entry = (LFSO91Lib.ILFEntry)database.GetEntryByID(int.Parse(this.idList[0]));

                if (notExport)
                {
                    // The whole formatted text, including the entry name, is
                    // HTML-attribute-encoded before it goes into the label, because Label.Text is
                    // rendered without encoding.
                    lblMsg.Text = HttpUtility.HtmlAttributeEncode(string.Format(StringTable.GetString("EXPORT_OBJECT_FORMATTER"), entry.Name, exportTypeName));
                }
                else
                {
                    lblMsg.Text = HttpUtility.HtmlAttributeEncode(string.Format(StringTable.GetString("EXPORT_OBJECT_FORMATTER"), entry.Name, exportTypeName));
                }
            }
            #endregion

            // int.TryParse writes 0 to its out argument when it fails. A missing or non-numeric
            // "loc" therefore reaches StartExport as 0, not -1.
            string location = this.Request["loc"];

            #region Initiate export if the export Id isn't given in the query string
            // A new export starts only when "e" is absent. Otherwise "e" must be numeric, or
            // int.Parse throws.
            if (string.IsNullOrEmpty(this.Request["e"]))
            {
                // do additional handling when the user wishes to password protect the export generated document
                string exportTypeString = this.Request["f"];
                string pdfPassword = this.Request.QueryString["pw"];
                // Applies when "f" is exactly the text of 3 and "pw" is non-empty. The same
                // password is used as both owner and user password, together with the page range
                // and the watermark.
                if (string.Equals(exportTypeString, 3.ToString()) && !string.IsNullOrEmpty(pdfPassword))
                {
                    Dictionary<string, object> options = new Dictionary<string, object>();
                    options["PageRange"] = pageRange;
                    options["UseSecurity"] = true;
                    options["OwnerPassword"] = pdfPassword;
                    options["UserPassword"] = pdfPassword;
                    options["Watermark"] = watermark;
                    // Passes ExportType.PDF explicitly instead of exportType. The return that
                    // follows skips the briefcase token step and the general StartExport call.
                    this.exportToken = ExportServiceManager.Instance.StartExportWithOptions(repositoryName, Common.ExportType.PDF, this.idList, options, true, versionNumbers);

                    return;
                }

                int serverLocation = -1;
                int.TryParse(location, out serverLocation);
                WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();
                // Before a briefcase export starts, the current option token is stored on the
                // session object; a missing or invalid token is stored as 0.
                if (webAccessSession != null && exportType == Common.ExportType.Briefcase)
                {
                    webAccessSession.CurBriefcaseExportOptToken = BriefcaseExportOptToken;
                }
                // The raw "f" string goes through unchanged as the format, along with the shared
                // page list array, the watermark and the tag watermark ids.
                this.exportToken = ExportServiceManager.Instance.StartExport(repositoryName, exportType, this.idList, allPageRange, searchObject, watermark, tagWatermarksIdsList, this.Request["f"], serverLocation, true, versionNumbers);
            }
            else
            {
                // Reuses an export that has already started, so nothing new is queued when the
                // page is requested again with "e".
                this.exportToken = int.Parse(this.Request["e"]);
            }
            #endregion
        }

        /// <summary>
        /// Export an image zip.
        /// </summary>
        /// <returns></returns>
        private bool ExportImageZip()
        {
            LFSO91Lib.LFSearch searchObject;
            List<List<int>> exportedPages;
            List<string> watermarksList;
            List<List<int>> allTagWatermarks;
            List<string> formats;
            List<string> pdfPasswordsList;
            // If "tok" is present, the settings come from the session; otherwise they come from
            // the query string. Either way the six out values are filled and repositoryName and
            // idList are set.
            if (string.IsNullOrEmpty(this.Request["tok"]))
            {
                this.ExtractParamsFromQueryString(out searchObject, out exportedPages, out watermarksList, out allTagWatermarks, out formats, out pdfPasswordsList);
            }
            else
            {
                this.ExtractParamsFromSessionObject(out searchObject, out exportedPages, out watermarksList, out allTagWatermarks, out formats, out pdfPasswordsList);
            }

            // Recomputed here because OnLoad returned before building its own type name and
            // notExport flag.
            string exportTypeName = StringTable.GetString(string.Format("{0}_{1}", "EXPORTTYPE", exportType.ToString("G")));
            bool notExport = !string.IsNullOrEmpty(this.Request["notexport"]);
            
            #region Display label message
            // On this path only ExtractParamsFromQueryString assigns searchHandle, since OnLoad
            // assigns it only after the switch has returned.
            if (!string.IsNullOrEmpty(this.searchHandle))
            {
                lblMsg.Text = string.Format(StringTable.GetString("EXPORT_SEARCH_RESULT_FORMATTER"), exportTypeName);
            }
            else if (this.idList.Length > 1)
            {
                if (notExport)
                {
                    lblMsg.Text = string.Format(StringTable.GetString("OPEN_FILE_FORMATTER"), this.idList.Length, exportTypeName);
                }
                else
                {
                    lblMsg.Text = string.Format(StringTable.GetString("EXPORT_FILE_FORMATTER"), this.idList.Length, exportTypeName);
                }
            }
            else
            {
                // Like the matching OnLoad branch, this reads idList[0] and needs at least one id.
                ConnectionManager conMgr = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
                LFSO91Lib.LFDatabase database = conMgr.GetRepositoryByName(repositoryName);
                LFSO91Lib.ILFEntry entry = (LFSO91Lib.ILFEntry)database.GetEntryByID(int.Parse(this.idList[0]));

                if (notExport)
                {
                    lblMsg.Text = HttpUtility.HtmlAttributeEncode(string.Format(StringTable.GetString("EXPORT_OBJECT_FORMATTER"), entry.Name, exportTypeName));
                }
                else
                {
                    lblMsg.Text = HttpUtility.HtmlAttributeEncode(string.Format(StringTable.GetString("EXPORT_OBJECT_FORMATTER"), entry.Name, exportTypeName));
                }
            }
            #endregion

            #region Initiate export if the export Id isn't given in the query string
            // A new export starts only when "e" is absent; otherwise the numeric "e" token is
            // reused.
            if (string.IsNullOrEmpty(this.Request["e"]))
            {
                List<Dictionary<string, object>> options = null;
                bool isPDFPasswordsValid = false;
                // A null password list, meaning no "pw" in the query, is treated as an empty list.
                // One non-empty password is enough to build options for every file. For passwords
                // ["", "x"], both files get options, and the first one has UseSecurity true with
                // an empty password.
                foreach (string pdfPassword in pdfPasswordsList ?? new List<string>())
                {
                    if (!string.IsNullOrEmpty(pdfPassword))
                    {
                        isPDFPasswordsValid = true;
                        break;
                    }
                }

                if (isPDFPasswordsValid)
                {
                    // We need the option for each pdf file if there are passwords in the list
                    options = new List<Dictionary<string, object>>();
                    // Entries are matched by position. exportedPages, pdfPasswordsList and
                    // watermarksList each need at least as many items as idList.
                    for (int i = 0; i < this.idList.Length; i++)
                    {
                        Dictionary<string, object> op = new Dictionary<string, object>();
                        op["PageRange"] = exportedPages[i];
                        op["UseSecurity"] = true;
                        op["OwnerPassword"] = pdfPasswordsList[i];
                        op["UserPassword"] = pdfPasswordsList[i];
                        op["Watermark"] = watermarksList[i];
                        options.Add(op);
                    }
                }
                
                int serverLocation = -1;
                string location = Request["loc"];
                // As in OnLoad, a missing or non-numeric "loc" ends up as 0 after TryParse.
                int.TryParse(location, out serverLocation);
                // The per-file lists become arrays whose indexes line up with idList. options
                // stays null when no password was given.
                this.exportToken = ExportServiceManager.Instance.StartExportEx(repositoryName, exportType, this.idList, exportedPages.ToArray(), searchObject, watermarksList.ToArray(), allTagWatermarks.ToArray(), formats.ToArray(), serverLocation, options, true, versionNumbers);
            }
            else
            {
                this.exportToken = int.Parse(this.Request["e"]);
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Extracts the params from session object.
        /// </summary>
        /// <param name="searchObject">The search object.</param>
        /// <param name="exportedPages">The exported pages.</param>
        /// <param name="watermarksList">The watermarks list.</param>
        /// <param name="allTagWatermarks">The list of tagWatermarks.</param>
        /// <param name="formats">The formats.</param>
        /// <param name="pdfPasswordsList">The PDF passwords list.</param>
        private void ExtractParamsFromSessionObject(out LFSO91Lib.LFSearch searchObject, out List<List<int>> exportedPages, out List<string> watermarksList, out List<List<int>> allTagWatermarks, out List<string> formats, out List<string> pdfPasswordsList)
        {
            // try to extract the parameter information from the session object
            string token = this.Request["tok"];
            // The session value must be a dictionary whose keys repository, pages, ids, format,
            // watermark, password and tagWatermark hold values of the types cast below. A missing
            // key or a wrong type throws.
            Dictionary<string, object> exportOptions = (Dictionary<string, object>)Session["ExportSettings_" + token];
            if (exportOptions == null)
            {
                // When no settings are stored under this token, an exception ends the page load
                // before any export starts.
                throw new Exception("");
            }

            // extract general settings
            this.repositoryName = (string)exportOptions["repository"];
            // The session settings list ids one by one, so no search object is used.
            searchObject = null;  // since a session object contains params on a per-file basis, we don't need to search

            // extract exported pages
            exportedPages = new List<List<int>>();
            // Each file gets one slot: a page list from its range string, or null when that string
            // is empty.
            string[] allPages = (string[])exportOptions["pages"];
            foreach (string page in allPages)
            {
                exportedPages.Add(string.IsNullOrEmpty(page) ? null : RangeTokenizer.GetPages(page));
            }
            //extract id list, file formats, watermarksList, PDFPasswords
            this.idList = (string[])exportOptions["ids"];
            // The arrays are copied into new lists, which keeps their order and so their pairing
            // with idList.
            formats = new List<string>((string[])exportOptions["format"]);
            watermarksList = new List<string>((string[])exportOptions["watermark"]);
            pdfPasswordsList = new List<string>((string[])exportOptions["password"]);

            //extract tag watermarks 
            allTagWatermarks = new List<List<int>>();
            // Each string is split on ';' and parsed. An empty string gives an empty list, not
            // null, so every file keeps its position. ["1;2", ""] becomes [[1, 2], []].
            List<string> allTags = new List<string>((string[])exportOptions["tagWatermark"]);
            foreach (string tagWatermarkIdString in allTags)
            {
                string subTagIdsString = tagWatermarkIdString.Trim();
                List<int> subTagIdsList = new List<int>();

                // We only store the tag Ids for watermark. Other properties such as position or descriptions properties are fetched from settings.
                if (!string.IsNullOrEmpty(subTagIdsString))
                {
                    string[] idsParts = subTagIdsString.Split(";".ToCharArray());

                    for (int i = 0; i < idsParts.Length; i++)
                    {
                        subTagIdsList.Add(int.Parse(idsParts[i]));
                    }
                }

                allTagWatermarks.Add(subTagIdsList);
            }

            // extract version information, if there is any
            object versionInfo = null;
            // The "versions" key is optional and is used only when it holds a string[]. When
            // present, it replaces any versionNumbers parsed from "v" in OnLoad.
            if (exportOptions.TryGetValue("versions", out versionInfo))
            {
                string[] versions = versionInfo as string[];
                if (versions != null)
                {
                    versionNumbers = new int[versions.Length];
                    for (int i = 0; i < versionNumbers.Length; i++)
                    {
                        versionNumbers[i] = int.Parse(versions[i]);
                    }
                }
            }

            // clean the options session object
            Session.Remove("ExportSettings_" + token);
        }

        /// <summary>
        /// Extracts the params from query string.
        /// </summary>
        /// <param name="searchObject">The search object.</param>
        /// <param name="exportedPages">The exported pages.</param>
        /// <param name="watermarksList">The watermarks list.</param>
        /// <param name="allTagWatermarks">The list of tagWatermarks.</param>
        /// <param name="formats">The formats.</param>
        /// <param name="pdfPasswordsList">The PDF passwords list.</param>
        private void ExtractParamsFromQueryString(out LFSO91Lib.LFSearch searchObject, out List<List<int>> exportedPages, out List<string> watermarksList, out List<List<int>> allTagWatermarks, out List<string> formats, out List<string> pdfPasswordsList)
        {
            // extract params from the query string
            this.repositoryName = this.Request["r"];
            // Assigned here so that ExportImageZip's label check can see the search handle.
            this.searchHandle = this.Request["sh"];

            searchObject = null;
            if (!string.IsNullOrEmpty(this.searchHandle))
            {
                SearchCache searchCache = SearchCache.GetCache(this.Session);
                searchObject = searchCache.GetSearch(this.searchHandle);
            }
            // On this path "p", "w", "tw", "f" and "pw" are JSON arrays of strings; for example p
            // = ["1-3",""] describes two files.
            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            pages = this.Request["p"];
            exportedPages = new List<List<int>>();
            // An empty "p" leaves exportedPages with no items, not one null slot per id.
            if (!string.IsNullOrEmpty(this.pages))
            {
                string[] allPages = serializer.Deserialize<string[]>(this.pages);
                foreach (string page in allPages)
                {
                    exportedPages.Add(string.IsNullOrEmpty(page) ? null : RangeTokenizer.GetPages(page));
                }
            }
            this.idList = string.IsNullOrEmpty(this.Request["i"]) ? new string[0] : this.Request["i"].Split(",".ToCharArray());
            this.watermark = this.Request["w"];
            watermarksList = new List<string>();
            if (!string.IsNullOrEmpty(this.watermark))
            {
                // The list starts empty and is replaced by the deserialized list only when "w" is
                // non-empty.
                watermarksList = serializer.Deserialize<List<string>>(this.watermark);
            }

            string tagWatermark = this.Request["tw"];
            allTagWatermarks = new List<List<int>>();
            // Tag ids are parsed the same way as on the session path: one list per JSON string,
            // and an empty list for a blank string.
            if (!string.IsNullOrEmpty(tagWatermark))
            {
                List<string> allTags = serializer.Deserialize<List<string>>(tagWatermark);
                foreach (string tagWatermarkIdString in allTags)
                {
                    string subTagIdsString = tagWatermarkIdString.Trim();
                    List<int> subTagIdsList = new List<int>();

                    // We only store the tag Ids for watermark. Other properties such as position or descriptions properties are fetched from settings.
                    if (!string.IsNullOrEmpty(subTagIdsString))
                    {
                        string[] idsParts = subTagIdsString.Split(";".ToCharArray());

                        for (int i = 0; i < idsParts.Length; i++)
                        {
                            subTagIdsList.Add(int.Parse(idsParts[i]));
                        }
                    }

                    allTagWatermarks.Add(subTagIdsList);
                }
                
            }

            string formatslist = this.Request["f"];
            // Unlike the optional values above, "f" is deserialized without any emptiness check.
            formats = serializer.Deserialize<List<string>>(formatslist);

            string passwordslist = this.Request["pw"];
            // Stays null when "pw" is absent. ExportImageZip treats that as having no passwords.
            pdfPasswordsList = null;
            if (!string.IsNullOrEmpty(passwordslist))
            {
                pdfPasswordsList = serializer.Deserialize<List<string>>(passwordslist);
            }
        }

        /// <summary>
        /// Export a text zip.
        /// </summary>
        /// <returns></returns>
        private bool ExportTextZip()
        {
            // Reads its own parameters because OnLoad returns before its general parsing. Here "p"
            // is a JSON array with one range string per file.
            this.repositoryName = this.Request["r"];

            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            this.pages = this.Request["p"];
            List<List<int>> exportedPages = new List<List<int>>();
            if (!string.IsNullOrEmpty(this.pages))
            {
                string[] allPages = serializer.Deserialize<string[]>(this.pages);
                foreach (string page in allPages)
                {
                    exportedPages.Add(string.IsNullOrEmpty(page) ? null : RangeTokenizer.GetPages(page));
                }
            }
            this.idList = string.IsNullOrEmpty(this.Request["i"]) ? new string[0] : this.Request["i"].Split(",".ToCharArray());

            string exportTypeName = StringTable.GetString(string.Format("{0}_{1}", "EXPORTTYPE", exportType.ToString("G")));
            bool notExport = !string.IsNullOrEmpty(this.Request["notexport"]);
            
            #region Display label message
            // searchHandle has not been assigned on this path before this test, because OnLoad
            // assigns it only after the switch.
            if (!string.IsNullOrEmpty(this.searchHandle))
            {
                lblMsg.Text = string.Format(StringTable.GetString("EXPORT_SEARCH_RESULT_FORMATTER"), exportTypeName);
            }
            else if (this.idList.Length > 1)
            {
                if (notExport)
                {
                    lblMsg.Text = string.Format(StringTable.GetString("OPEN_FILE_FORMATTER"), this.idList.Length, exportTypeName);
                }
                else
                {
                    lblMsg.Text = string.Format(StringTable.GetString("EXPORT_FILE_FORMATTER"), this.idList.Length, exportTypeName);
                }
            }
            else
            {
                ConnectionManager conMgr = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
                LFSO91Lib.LFDatabase database = conMgr.GetRepositoryByName(repositoryName);
                // Reads idList[0], so this branch needs at least one id.
                LFSO91Lib.ILFEntry entry = (LFSO91Lib.ILFEntry)database.GetEntryByID(int.Parse(this.idList[0]));

                if (notExport)
                {
                    lblMsg.Text = HttpUtility.HtmlAttributeEncode(string.Format(StringTable.GetString("EXPORT_OBJECT_FORMATTER"), entry.Name, exportTypeName));
                }
                else
                {
                    lblMsg.Text = HttpUtility.HtmlAttributeEncode(string.Format(StringTable.GetString("EXPORT_OBJECT_FORMATTER"), entry.Name, exportTypeName));
                }
            }
            #endregion

            #region Initiate export if the export Id isn't given in the query string
            if (string.IsNullOrEmpty(this.Request["e"]))
            {
                int serverLocation = -1;
                string location = Request["loc"];
                int.TryParse(location, out serverLocation);
                // Sends only the per-file page lists, the location and the versions. Search
                // object, watermarks, tag watermarks, formats and options are all passed as null.
                this.exportToken = ExportServiceManager.Instance.StartExportEx(repositoryName, exportType, this.idList, exportedPages.ToArray(), null, null, null, null, serverLocation, null, true, versionNumbers);
            }
            else
            {
                this.exportToken = int.Parse(this.Request["e"]);
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Export folder contents.
        /// </summary>
        /// <returns></returns>
        private bool ExportFolderContents()
        {
            // Uses only the repository and the ids. It sets no label text, so lblMsg keeps
            // whatever text it already has.
            this.repositoryName = this.Request["r"];
            this.idList = string.IsNullOrEmpty(this.Request["i"]) ? new string[0] : this.Request["i"].Split(",".ToCharArray());
            
            #region Initiate export if the export Id isn't given in the query string
            if (string.IsNullOrEmpty(this.Request["e"]))
            {
                // Starts a folder-contents export without page ranges, location or versions,
                // unless "e" supplies an existing token.
                this.exportToken = ExportServiceManager.Instance.StartExportFolderContents(repositoryName, this.idList, true);
            }
            else
            {
                this.exportToken = int.Parse(this.Request["e"]);
            }
            #endregion

            return true;
        }
    }
}
