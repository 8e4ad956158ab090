/*
 * Shows the results of a batch signature check that already ran and whose results are cached in
 * the web session. It shows counts of selected, signed, unsigned, all-valid and invalid documents,
 * plus the first page of a signed-documents grid and an unsigned-documents grid. OnLoad localizes
 * the labels and reads the repository name and key from the query string. It refuses to continue
 * unless the key equals the session's validation key. It then takes the session's list-cache lock
 * and calls FillDocumentStats, FillFirstPageSigned and FillFirstPageUnsigned in turn, all reading
 * the same session lists and building the grids server-side as HtmlTable controls whose cells hold
 * read-only input boxes.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Controls;
using Obnevio.WebAccess.Resources;
using Utils = Obnevio.WebAccess.Common.Util;
using System.Text;

namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// Code-behind for the validation results dialog; it only reads the validation lists from the
    /// session and does not run any validation itself.
    /// </summary>
    public class ValidateSignatures : DialogPage
    {
        /// <summary>
        /// Physical side for leading-edge content: "left" normally and "right" when the string
        /// table's _DIRECTION is "rtl"; it is protected so the page markup, which derives from this
        /// class, can use it.
        /// </summary>
        protected string hDirection;
        /// <summary>
        /// Always the side opposite hDirection; OnLoad uses it to place the report button 10px from
        /// the trailing edge.
        /// </summary>
        protected string opposite_hDirection;
        string m_repositoryName;
        /// <summary>
        /// Value of query parameter k; OnLoad requires it to equal the session's ValidationKey.
        /// </summary>
        int m_keyID;
        /// <summary>
        /// These four counters are copied from the session list sizes by FillDocumentStats and stay
        /// 0 until OnLoad has run.
        /// </summary>
        int m_allValidSigCount;
        int m_invalidSigCount;
        int m_signedCount;
        int m_unsignedCount;
        /// <summary>
        /// Repository looked up in OnLoad; GetLocalizedARString reads its Server, so that method
        /// works only after OnLoad has set it.
        /// </summary>
        ILFDatabase m_db;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label DocumentCountersHeader;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divBttnGenerateReport;
        protected System.Web.UI.WebControls.Button bttnGenerateReport;
        protected System.Web.UI.WebControls.Label lblDocSSelected;
        protected System.Web.UI.WebControls.Label lblDocSSelectedCount;
        protected System.Web.UI.WebControls.Label lblSignedDocs;
        protected System.Web.UI.WebControls.Label lblSignedDocsCount;
        protected System.Web.UI.WebControls.Label lblValidSigs;
        protected System.Web.UI.WebControls.Label lblValidSigsCount;
        protected System.Web.UI.WebControls.Label lblInvalidSigs;
        protected System.Web.UI.WebControls.Label lblInvalidSigsCount;
        protected System.Web.UI.WebControls.Label lblUnsignedDocs;
        protected System.Web.UI.WebControls.Label lblUnsignedDocsCount;
        protected System.Web.UI.HtmlControls.HtmlGenericControl SignedDocumentGrid;
        protected System.Web.UI.HtmlControls.HtmlAnchor linkAllSigned;
        protected System.Web.UI.HtmlControls.HtmlAnchor linkAllValid;
        protected System.Web.UI.HtmlControls.HtmlAnchor linkInvalid;
        protected System.Web.UI.HtmlControls.HtmlGenericControl SignedDocumentsTableContainer;
        /// <summary>
        /// MyPager covers all signed documents, MyPagerValid and MyPagerInvalid the all-valid and
        /// has-invalid lists, and MyPagerUnsigned the unsigned list; each gets its list's size as
        /// TotalPageCount.
        /// </summary>
        protected ValidateSigsPagerControl MyPager;
        protected ValidateSigsPagerControl MyPagerValid;
        protected ValidateSigsPagerControl MyPagerInvalid;
        protected System.Web.UI.HtmlControls.HtmlGenericControl UnsignedDocumentGrid;
        protected System.Web.UI.HtmlControls.HtmlGenericControl UnsignedDocumentsTableContainer;
        protected ValidateSigsPagerControl MyPagerUnsigned;
        protected System.Web.UI.WebControls.Literal InfoScript;

        #region Public properites
        public string RepositoryName
        {
            get { return m_repositoryName; }
            set { m_repositoryName = value; }
        }

        public int KeyID
        {
            get { return m_keyID; }
            set { m_keyID = value; }
        }

        public int AllValidSigCount
        {
            get { return m_allValidSigCount; }
        }

        public int InvalidSigCount
        {
            get { return m_invalidSigCount; }
        }

        public int SignedCount
        {
            get { return m_signedCount; }
        }

        public int UnsignedCount
        {
            get { return m_unsignedCount; }
        }

        #endregion Public properites

        /// <summary>
        /// Order matters here: labels first, then the key check, and only after that are the
        /// session lists read under the lock; base.OnLoad runs last, after every control has been
        /// filled.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            OKName = StringTable.GetString("CLOSE");
            OKFunc = "OKSubmit";
            ShowCancel = false;
            HelpFile = Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#Batch_Validate_Signatures.htm");

            // Any value other than "rtl" gives the left-to-right layout.
            if (StringTable.GetString("_DIRECTION") == "rtl")
            {
                hDirection = "right";
                opposite_hDirection = "left";
            }
            else
            {
                hDirection = "left";
                opposite_hDirection = "right";
            }
            divBttnGenerateReport.Style[opposite_hDirection] = "10px";
            SignedDocumentGrid.Attributes["title"] = StringTable.GetString("SIGNED");
            UnsignedDocumentGrid.Attributes["title"] = StringTable.GetString("UNSIGNED");
            DocumentCountersHeader.Text = StringTable.GetString("DOCUMENT_COUNT");
            bttnGenerateReport.Text = StringTable.GetString("CREATE_REPORT");
            lblDocSSelected.Text = StringTable.GetString("DOCUMENTS_SELECTED_PROMPT");
            lblSignedDocs.Text = StringTable.GetString("SIGNED_DOCUMENTS_PROMPT");
            lblValidSigs.Text = StringTable.GetString("ALL_VALID_SIGNATURES_PROMPT");
            lblInvalidSigs.Text = StringTable.GetString("HAS_INVALID_SIGNATURE_PROMPT");
            lblUnsignedDocs.Text = StringTable.GetString("UNSIGNED_DOCUMENTS_PROMPT");
            linkAllSigned.InnerText = StringTable.GetString("ALL");

            // A missing or non-numeric k makes Int32.Parse throw, so the page fails before any
            // session data is read.
            RepositoryName = Request.QueryString["r"];
            KeyID = Int32.Parse(Request.QueryString["k"]);

            ConnectionManager cm = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
            LFDatabase db = cm.GetRepositoryByName(RepositoryName);
            m_db = db;

            Utils.WebAccessSession WASession = Utils.WebAccessSession.GetSessionObject();
            // If a later validation run has replaced the session key, this request's key no longer
            // matches and the dialog throws instead of showing lists that belong to the newer run.
            if (WASession.ValidationKey != KeyID)
            {
                throw new Exception("Error: The requested key does not match the session. Unable to display dialog information.");
            }
            // Holding the cache lock across all three fills means the counters and both first
            // pages come from one state of the lists, with no other holder of this lock changing
            // them in between.
            lock (WASession.ValidationListCacheLock)
            {
                FillDocumentStats(WASession);
                FillFirstPageSigned();
                FillFirstPageUnsigned();
            }

            // The link text is the valid icon, the localized caption and the list size in
            // parentheses, so a list of 12 ends with " (12)".
            linkAllValid.InnerHtml = string.Format("{0}{1} ({2})", "<img class=\"ValidateSigIcon2\" src=\"../Assets/images/sign_valid.png\" />"
                ,StringTable.GetString("ALL_SIGS_ARE_VALID"), WASession.ValidationValidSignedDocumentsList.Count);

            linkInvalid.InnerHtml = string.Format("{0}{1} ({2})", "<img class=\"ValidateSigIcon2\" src=\"../Assets/images/sign_invalid.png\" />"
                , StringTable.GetString("WITH_INVALID_SIGNATURES"), WASession.ValidationInvalidSignedDocumentsList.Count);

            base.OnLoad(e);
        }

        /// <summary>
        /// Writes each list size both to its label and to the matching counter field; lists of
        /// sizes 10, 7, 5, 2 and 3 show those numbers in the selected, signed, valid, invalid and
        /// unsigned labels.
        /// </summary>
        private void FillDocumentStats(Utils.WebAccessSession WASession)
        {
            lblDocSSelectedCount.Text = WASession.ValidationAllDocumentsList.Count.ToString();
            lblSignedDocsCount.Text = WASession.ValidationSignedDocumentsList.Count.ToString();
            lblValidSigsCount.Text = WASession.ValidationValidSignedDocumentsList.Count.ToString();
            lblInvalidSigsCount.Text = WASession.ValidationInvalidSignedDocumentsList.Count.ToString();
            lblUnsignedDocsCount.Text = WASession.ValidationUnsignedDocumentsList.Count.ToString();

            m_allValidSigCount = WASession.ValidationValidSignedDocumentsList.Count;
            m_invalidSigCount = WASession.ValidationInvalidSignedDocumentsList.Count;
            m_signedCount = WASession.ValidationSignedDocumentsList.Count;
            m_unsignedCount = WASession.ValidationUnsignedDocumentsList.Count;
        }

        /// <summary>
        /// Rebuilds the signed grid: it clears the container, adds a header row with five columns
        /// (name, location, valid count, invalid count, validation time), then adds one row per
        /// document for the first page only.
        /// </summary>
        private void FillFirstPageSigned()
        {
            // Header and data cells share these widths so that both kinds of row use the same
            // column sizes.
            string docNameCellWidth = "210px";
            string locationCellWidth = "260px";
            string validSigCellWidth = "35px";
            string invalidSigCellWidth = "45px";
            string validationTimeCellwidth = "145px";

            Utils.WebAccessSession WASession = Utils.WebAccessSession.GetSessionObject();
            List<Utils.ValidateDocumentGridItem> cachedSignedDocs = WASession.ValidationSignedDocumentsList;
            // TotalPageCount receives the number of items in each list, not a number of pages.
            MyPager.TotalPageCount = cachedSignedDocs.Count;
            MyPagerValid.TotalPageCount = WASession.ValidationValidSignedDocumentsList.Count;
            MyPagerInvalid.TotalPageCount = WASession.ValidationInvalidSignedDocumentsList.Count;
            MyPager.Visible = true;
            MyPagerValid.Visible = true;
            MyPagerInvalid.Visible = true;
            MyPager.PagePrompt = StringTable.GetString("DOCUMENTS");
            MyPagerValid.PagePrompt = StringTable.GetString("DOCUMENTS");
            MyPagerInvalid.PagePrompt = StringTable.GetString("DOCUMENTS");
            SignedDocumentGrid.Visible = true;
            SignedDocumentsTableContainer.Visible = true;
            // Clearing first keeps a repeated call from stacking a second table into the
            // container.
            SignedDocumentsTableContainer.Controls.Clear();

            HtmlTable outerTable = new HtmlTable();
            outerTable.Attributes["class"] = "dojoxGrid-content dojoxGrid";
            outerTable.Style["position"] = "relative";
            outerTable.Width = "653px";
            outerTable.CellSpacing = 0;
            SignedDocumentsTableContainer.Controls.Add(outerTable);
            HtmlTableRow r = new HtmlTableRow();
            r.Attributes["class"] = "dojoxGrid-header";
            r.Style["position"] = "relative";
            
            HtmlTableCell c = new HtmlTableCell();
            c.Width = docNameCellWidth;
            c.InnerText = StringTable.GetString("DOCUMENT_NAME");
            c.Style["text-align"] = "left";
            c.Attributes["class"] = "dojoxGrid-cell";
            r.Cells.Add(c);
            c = new HtmlTableCell();
            c.Width = locationCellWidth;
            c.Align = "center";
            c.Style["text-align"] = "left";
            c.InnerText = StringTable.GetString("LOCATION");
            c.Attributes["class"] = "dojoxGrid-cell";
            r.Cells.Add(c);
            c = new HtmlTableCell();
            c.Width = validSigCellWidth;
            c.Align = "center";
            c.Style["text-align"] = "center";
            c.InnerText = StringTable.GetString("VALID_SIG_COUNT_COL_HEADER");
            c.Attributes["class"] = "dojoxGrid-cell";
            r.Cells.Add(c);
            c = new HtmlTableCell();
            c.Width = invalidSigCellWidth;
            c.Align = "center";
            c.Style["text-align"] = "center";
            c.InnerText = StringTable.GetString("INVALID_SIG_COUNT_COL_HEADER");
            c.Attributes["class"] = "dojoxGrid-cell";
            r.Cells.Add(c);
            c = new HtmlTableCell();
            c.Width = validationTimeCellwidth;
            c.Align = "left";
            c.Style["text-align"] = "left";
            c.InnerText = StringTable.GetString("VALIDATION_TIME");
            c.Attributes["class"] = "dojoxGrid-cell";
            r.Cells.Add(c);
            outerTable.Rows.Add(r);

            // Only the first page is rendered: the row count is the smaller of the pager's
            // TablePageCount and the list size, so a list of 3 with a TablePageCount of 20 gives 3
            // rows, and an empty list leaves only the header.
            int numRowsCreate = Math.Min(MyPager.TablePageCount, cachedSignedDocs.Count);
            // Each text value is shown in a borderless, transparent, read-only input whose pixel
            // width is the second placeholder; the first placeholder lands inside a double-quoted
            // value attribute.
            string cellScriptStub = "<input value=\"{0}\" readonly=\"readonly\" style=\"background-color: transparent;border: 0 solid transparent;width:{1}px\">";
            for (int i = 0; i < numRowsCreate; i++)
            {
                HtmlTableRow tr = new HtmlTableRow();
                HtmlTableCell td = new HtmlTableCell();
                Utils.ValidateDocumentGridItem item = cachedSignedDocs[i];
                // Row parity picks the stripe class: indexes 0, 2 and 4 get dojoxGrid-row, and 1,
                // 3 and 5 get dojoxGrid-row-odd.
                tr.Attributes["class"] = (i % 2 == 0 ? "dojoxGrid-row" : "dojoxGrid-row-odd");
                // The row id is tableRowId_ followed by the item's ID, so ids are unique as long
                // as item IDs are.
                tr.Attributes["id"] = "tableRowId_" + item.ID.ToString();

                td = new HtmlTableCell();
                td.Width = docNameCellWidth;
                td.Style["text-align"] = "left";
                // Double quotes are replaced with &quot; because the name is placed inside the
                // quoted value attribute. Here 167px leaves room for the status icon in the 210px
                // cell.
                string inputScript = string.Format(cellScriptStub, item.DocumentName.Replace("\"", "&quot;"), 167);
                // The status icon from GetImageOuterHTML comes before the name box in the same
                // cell.
                td.InnerHtml = String.Format("{0}{1}", GetImageOuterHTML(item), inputScript);
                td.Attributes["class"] = "dojoxGrid-cell";
                // The tooltip carries the full HTML-encoded name, since the fixed-width box can
                // cut long names off visually.
                td.Attributes["title"] = HttpUtility.HtmlEncode(item.DocumentName);
                tr.Cells.Add(td);

                td = new HtmlTableCell();
                td.Width = locationCellWidth;
                td.Align = "center";
                td.Style["text-align"] = "left";
                // Same quote handling as the name cell; 254px fits the box inside the 260px
                // location cell.
                td.InnerHtml = string.Format(cellScriptStub, item.DocumentPath.Replace("\"", "&quot;"), 254);
                td.Attributes["class"] = "dojoxGrid-cell";
                td.Attributes["title"] = HttpUtility.HtmlEncode(item.DocumentPath);
                tr.Cells.Add(td);

                td = new HtmlTableCell();
                td.Width = validSigCellWidth;
                td.Align = "center";
                td.Style["text-align"] = "center";
                td.InnerText = item.ValidSignatureCount.ToString();
                td.Attributes["class"] = "dojoxGrid-cell";
                tr.Cells.Add(td);

                td = new HtmlTableCell();
                td.Width = invalidSigCellWidth;
                td.Align = "center";
                td.Style["text-align"] = "center";
                td.InnerText = item.InvalidSignatureCount.ToString();
                td.Attributes["class"] = "dojoxGrid-cell";
                tr.Cells.Add(td);

                td = new HtmlTableCell();
                td.Width = validationTimeCellwidth;
                td.Align = "left";
                td.Style["text-align"] = "left";
                // The validation time goes into the box as it is, 137px wide inside the 145px
                // cell, and the cell gets no tooltip.
                td.InnerHtml = string.Format(cellScriptStub, item.ValidationTime, 137);
                td.Attributes["class"] = "dojoxGrid-cell";
                tr.Cells.Add(td);

                outerTable.Rows.Add(tr);
            }
        }

        /// <summary>
        /// Picks the row's status icon: no signatures at all gives an empty div with the icon
        /// class, any invalid signature gives the invalid icon, and otherwise the valid icon; 3
        /// valid and 1 invalid shows the invalid icon, 3 valid and 0 invalid the valid one.
        /// </summary>
        private string GetImageOuterHTML(Utils.ValidateDocumentGridItem item)
        {
            if (item.ValidSignatureCount == 0 && item.InvalidSignatureCount == 0)
            {
                return "<div class=\"ValidateSigIcon2\" />";
            }
            else if (item.InvalidSignatureCount > 0)
            {
                return "<img class=\"ValidateSigIcon2\" src=\"../Assets/images/sign_invalid.png\" />";
            }

            return "<img class=\"ValidateSigIcon2\" src=\"../Assets/images/sign_valid.png\" />";
        }

        /// <summary>
        /// Same pattern as FillFirstPageSigned, applied to the unsigned list, with only name and
        /// location columns and no status icon or signature counts.
        /// </summary>
        private void FillFirstPageUnsigned()
        {
            Utils.WebAccessSession WASession = Utils.WebAccessSession.GetSessionObject();
            List<Utils.ValidateDocumentGridItem> cachedUnsignedDocs = WASession.ValidationUnsignedDocumentsList;
            MyPagerUnsigned.TotalPageCount = cachedUnsignedDocs.Count;
            MyPagerUnsigned.Visible = true;
            MyPagerUnsigned.PagePrompt = StringTable.GetString("DOCUMENTS");
            UnsignedDocumentGrid.Visible = true;
            UnsignedDocumentsTableContainer.Visible = true;
            UnsignedDocumentsTableContainer.Controls.Clear();

            var outerTable = new System.Web.UI.HtmlControls.HtmlTable();
            outerTable.Attributes["class"] = "dojoxGrid-content dojoxGrid";
            outerTable.Style["position"] = "relative";
            outerTable.Width = "683px";
            outerTable.CellSpacing = 0;
            UnsignedDocumentsTableContainer.Controls.Add(outerTable);
            var r = new System.Web.UI.HtmlControls.HtmlTableRow();
            r.Attributes["class"] = "dojoxGrid-header";
            r.Style["position"] = "relative";

            var c = new System.Web.UI.HtmlControls.HtmlTableCell();
            c.Width = "229px";
            c.InnerText = StringTable.GetString("DOCUMENT_NAME");
            c.Style["text-align"] = "left";
            c.Attributes["class"] = "dojoxGrid-cell";
            r.Cells.Add(c);
            c = new System.Web.UI.HtmlControls.HtmlTableCell();
            c.Width = "604px";
            c.Align = "center";
            c.Style["text-align"] = "left";
            c.InnerText = StringTable.GetString("LOCATION");
            c.Attributes["class"] = "dojoxGrid-cell";
            r.Cells.Add(c);

            outerTable.Rows.Add(r);

            // As in the signed grid, only min(TablePageCount, list size) rows are created.
            int numRowsCreate = Math.Min(MyPagerUnsigned.TablePageCount, cachedUnsignedDocs.Count);
            string cellScriptStub = "<input value=\"{0}\" readonly=\"readonly\" style=\"background-color: transparent;border: 0 solid transparent;width:{1}px\">";
            for (int i = 0; i < numRowsCreate; i++)
            {
                var tr = new System.Web.UI.HtmlControls.HtmlTableRow();
                var td = new System.Web.UI.HtmlControls.HtmlTableCell();
                Utils.ValidateDocumentGridItem item = cachedUnsignedDocs[i];
                tr.Attributes["class"] = (i % 2 == 0 ? "dojoxGrid-row" : "dojoxGrid-row-odd");
                tr.Attributes["id"] = "tableRowId_" + item.ID.ToString();

                td = new System.Web.UI.HtmlControls.HtmlTableCell();
                td.Width = "220px";
                td.Style["text-align"] = "left";
                string inputScript = string.Format(cellScriptStub, item.DocumentName.Replace("\"", "&quot;"), 212);
                // The name box sits in a 20px-high inline-block div; with no icon in this cell,
                // the box gets 212px of the 220px width.
                td.InnerHtml = "<div style=\"height:20px;display:inline-block;\">" + inputScript + "</div>";
                td.Attributes["class"] = "dojoxGrid-cell";
                td.Attributes["title"] = HttpUtility.HtmlEncode(item.DocumentName);
                tr.Cells.Add(td);

                td = new System.Web.UI.HtmlControls.HtmlTableCell();
                td.Width = "335px";
                td.Align = "center";
                td.Style["text-align"] = "left";
                // The location box is 440px wide, with the full encoded path as the tooltip.
                td.InnerHtml = string.Format(cellScriptStub, item.DocumentPath.Replace("\"", "&quot;"), 440);
                td.Attributes["title"] = HttpUtility.HtmlEncode(item.DocumentPath);
                td.Attributes["class"] = "dojoxGrid-cell";
                tr.Cells.Add(td);

                outerTable.Rows.Add(tr);
            }
        }

        /// <summary>
        /// Uses i as an index into the server's array of valid entry access-right names and returns
        /// the localized text stored under ACCESS_RIGHT_&lt;name&gt;_DESC; an index outside the
        /// array throws IndexOutOfRangeException.
        /// </summary>
        private string GetLocalizedARString(int i)
        {
            string[] accessRights = AccessRightsHelpers.Instance.getValidEntryAccessRightsString(this.m_db.Server);
            string mappedAR = accessRights[i];
            return StringTable.GetString(String.Format("{0}_{1}_{2}", "ACCESS_RIGHT", mappedAR, "DESC"));
        }

        /// <summary>
        /// Rounds to a number of significant digits by scaling with a power of ten taken from the
        /// value's magnitude: 123456 with 3 digits has Floor(Log10) of 5, so the scale is 10^3, and
        /// Round(123.456) * 1000 gives 123000. Zero returns at once because Log10(0) is negative
        /// infinity.
        /// </summary>
        private static double roundSigFigure(double value, int sigdigits)
        {
            if (value == 0) return value;
            double temp = Math.Log10(value);
            double scale = Math.Pow(10, Math.Floor(temp) - sigdigits + 1);
            value = Math.Round(value / scale) * scale;
            return value;
        }

        /// <summary>
        /// Finds the first unit whose power of 1024 exceeds the size, divides by the previous power
        /// and keeps three significant digits: 500 gives "500 b", and 1536 gives 1536 / 1024 = 1.5,
        /// so "1.5 KB". Index 0 is skipped, so b is the smallest unit.
        /// </summary>
        private static string FormatFileSize(Int64 size)
        {
            string retVal = String.Empty;
            string[] displayUnits = { "", "b", "KB", "MB", "GB", "TB" };

            // Returns the same "0 b" the loop would give, without taking a logarithm of zero.
            if (size == 0)
            {
                return "0 b";
            }

            for (int i = 0; i < displayUnits.Length; i++)
            {
                if (i != 0 && size < Math.Pow(1024, i))
                {
                    double adjustedValue = roundSigFigure(size / Math.Pow(1024, i - 1), 3);
                    retVal = String.Format("{0} {1}", adjustedValue, displayUnits[i]);
                    break;
                }
            }

            // A size of 1024^5 or more matches no unit, so the empty string is returned.
            return retVal;
        }
    }
}
