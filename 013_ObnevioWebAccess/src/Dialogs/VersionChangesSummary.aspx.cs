/*
 * Builds a summary of the changes between two versions of a repository document. OnLoad reads the
 * document and version numbers from the request, puts the pair in order, asks the versioning
 * manager for a diff report and hangs each record, with its nested children, under a category
 * section (electronic file, pages, text, annotations, fields) or the general report section. A
 * record's children go into a "Child" container placed beside the record's title, and a title
 * counts as changed once that container exists. Section headings are filled after the records,
 * because their Modified or Not Modified status reads that structure.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using Obnevio.WebAccess.Resources;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;
using Web.Util;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class VersionChangesSummary : DialogPage
    {
        public int AVersionNumber
        {
            get;
            set;
        }

        public int BVersionNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Rebuilds the query with the ordered version pair; e.g. "v=5,3" in the request becomes
        /// "v=3,5" here.
        /// </summary>
        public string TextQuery
        {
            get { return String.Format("r={0}&i={1}&v={2},{3}", Request.QueryString["r"], Request.QueryString["i"], AVersionNumber, BVersionNumber); }
        }
        public string Extension;
        /// <summary>
        /// Stays 0 unless only one version was requested, in which case it holds the newest version
        /// number.
        /// </summary>
        public int LastVersion = 0;


        protected override void OnLoad(EventArgs e)
        {
            // With exactly two values the smaller becomes A. With any other count only the first
            // is used, compared against the newest version, whose number is the history count.
            string[] verions = Request["v"].Split(",".ToCharArray());

            var doc = GetDoc();
            var verHist = doc.VersionControlInfo.VersionHistory; ;

            if (verions.Length == 2)
            {
                AVersionNumber = Convert.ToInt32(verions[0]);
                BVersionNumber = Convert.ToInt32(verions[1]);
                if (AVersionNumber > BVersionNumber)
                { 
                    int temp = BVersionNumber;
                    BVersionNumber = AVersionNumber;
                    AVersionNumber = temp;
                }
            }
            else
            {
                AVersionNumber = Convert.ToInt32(verions[0]);
                BVersionNumber = verHist.Count;
                LastVersion = verHist.Count;
            }


            // Must come after both version numbers are settled, since it looks up each version.
            Extension = GetDiffExtension(verHist);

            VersionDiffReport report = VersioningManager.Instance.GetVersionDiffReport(doc, AVersionNumber, BVersionNumber);
            FillSummary(report.VersionDiffReportRecords);
            FillDocumentInfo(doc);

            // Must follow FillSummary: CheckChanges marks a section Modified only if records were
            // attached beneath it.
            FillSectionTitles();
            ShowCancel = false;
            base.OnLoad(e);
        }

        /// <summary>
        /// Returns the shared extension only when both versions have an electronic file of nonzero
        /// size and the extensions match exactly, case included; otherwise returns an empty string.
        /// </summary>
        private string GetDiffExtension(LFVersionHistory verHist)
        {
            var elA = verHist.get_VersionByNumber(AVersionNumber).ElectFile;
            var elB = verHist.get_VersionByNumber(BVersionNumber).ElectFile;
            if (elA != null && elB != null &&
                elA.FileInfo.Size > 0 && elB.FileInfo.Size > 0)
            {
                if (string.Equals(elA.Extension, elB.Extension))
                    return elA.Extension;
            }
            return String.Empty;
        }

        private LFDocument GetDoc()
        {
            string repo = Request["r"];
            int doc = int.Parse(Request["i"]);

            var session = WebAccessSession.GetSessionObject();
            var db = session.ConnectionManager.GetRepositoryByName(repo);
            // The as cast yields null when the entry is not a document.
            return db.GetEntryByID(doc) as LFDocument;

        }

        private void FillDocumentInfo(LFDocument doc)
        {
            DocName.InnerText = doc.Name;
            DocIcon.Src = "../" + EntryHelper.GetIconPathFromEntry(doc.ID, doc.Database, null);
            HeaderText.InnerText = String.Format(GetString("COMPARING_REV_X_AND_Y"), this.AVersionNumber, this.BVersionNumber);
        }

        /// <summary>
        /// Fills in the titles with either "Modified" or "Not Modified"
        /// </summary>
        private void FillSectionTitles()
        {
            // Setting InnerText replaces the heading's own controls, which is why records are kept
            // in a sibling container rather than inside the heading.
            EdocDiv.InnerText = GetString("ELECTRONIC_DOCUMENT");
            PageDiv.InnerText = GetString("PAGES");
            TextDiv.InnerText = GetString("TEXT");
            AnnDiv.InnerText = GetString("ANNOTATIONS");
            MetaDiv.InnerText = GetString("FIELDS_AND_TEMPLATES");
            CheckChanges(EdocDiv);
            CheckChanges(PageDiv);
            CheckChanges(TextDiv);
            CheckChanges(AnnDiv);
            CheckChanges(MetaDiv);
        }

        /// <summary>
        /// At the top level each record goes under the child container of its category section,
        /// which is created on first use.
        /// </summary>
        private void FillSummary(List<VersionDiffReportRecord> records)
        {
            foreach (var record in records)
            {
                FillSummary(record, GetChildNode(GetCategory(record)));
            }
        }

        /// <summary>
        /// records may be parent or child. children will recursively go thru here
        /// </summary>
        private void FillSummary(VersionDiffReportRecord record, HtmlGenericControl div)
        {
            // Every record gets a wrapper div that holds its title div; GetChildNode later adds
            // the children container as the wrapper's second control, next to the title.
            HtmlGenericControl o = new HtmlGenericControl("div");
            div.Controls.Add(o);

            HtmlGenericControl sectionTitle = new HtmlGenericControl("div");
            o.Controls.Add(sectionTitle);
            FillNode(record, sectionTitle);
            if (record.ReportRecordChildren != null && record.ReportRecordChildren.Count > 0)
            {
                FillSummary(record.ReportRecordChildren, GetChildNode(sectionTitle));
            }

        }

        private void FillSummary(List<VersionDiffReportRecord> records, HtmlGenericControl div)
        {
            foreach (var record in records)
            {
                FillSummary(record, div);
            }
        }

        /// <summary>
        /// Group all the summaries into their respective categories
        /// </summary>
        private HtmlGenericControl GetCategory(VersionDiffReportRecord record)
        {
            // A version-level record has no category of its own. It takes the category of its
            // first child, recursively, or the general report section if it has no children.
            if (record.diffType == Version_Diff_Type.DIFF_TYPE_VERSION)
            {
                if (record.ReportRecordChildren == null || record.ReportRecordChildren.Count == 0)
                {
                    return ReportDiv;
                }
                return GetCategory(record.ReportRecordChildren[0]);
            }
            switch (record.diffType)
            {
                case Version_Diff_Type.DIFF_TYPE_FILE:
                case Version_Diff_Type.DIFF_TYPE_SPECIAL_DOC_FILE:
                    return EdocDiv;
                case Version_Diff_Type.DIFF_TYPE_TEXT:
                    return TextDiv;
                case Version_Diff_Type.DIFF_TYPE_RECTANGLE_NO_TEXT:
                case Version_Diff_Type.DIFF_TYPE_RECTANGLE_WITH_TEXT:
                    return PageDiv;
                case Version_Diff_Type.DIFF_TYPE_REDACTION:
                    return AnnDiv;
                case Version_Diff_Type.DIFF_TYPE_TEMPLATE:
                    return MetaDiv;
            }
            // Types not listed also fall back to the general report section.
            return ReportDiv;
        }

        private void FillNode(VersionDiffReportRecord record, HtmlGenericControl div)
        {
            // Text changes on a numbered page show only the page number and carry pageNum and the
            // TextChange class. Rectangle changes without text show only the page. Redactions on a
            // page show the page, " - " and the description. Special document files add a
            // view-difference link.
            switch (record.diffType)
            {
                case Version_Diff_Type.DIFF_TYPE_TEXT:
                    if (record.pageIndex > 0)
                    {
                        div.Controls.Add(GetPageNumber(record));
                        div.Attributes["pageNum"] = record.pageIndex.ToString();
                        div.Attributes["class"] = "TextChange";
                    }
                    else
                    {
                        div.Controls.Add(GetActionDescription(record));
                    }
                    break;
                case Version_Diff_Type.DIFF_TYPE_RECTANGLE_NO_TEXT:
                    div.Controls.Add(GetPageNumber(record));
                    break;
                case Version_Diff_Type.DIFF_TYPE_REDACTION:
                    if (record.pageIndex > 0)
                    {
                        div.Controls.Add(GetPageNumberAndActionDescription(record));
                    }
                    else
                    {
                        div.Controls.Add(GetActionDescription(record));
                    }
                    break;
                case Version_Diff_Type.DIFF_TYPE_SPECIAL_DOC_FILE:
                    div.Controls.Add(GetActionDescription(record));
                    div.Controls.Add(new LiteralControl("<a class=\"OfficeDocLink\">" + GetString("VIEW_DIFF") + "</a>"));
                    break;
                default:
                    div.Controls.Add(GetActionDescription(record));
                    break;
            }
        }

        /// <summary>
        /// Gets the child node, if the child node doesn't exist, creates it
        /// </summary>
        /// <param name="parentDiv">The parent div</param>
        /// <returns>The child div</returns>
        private HtmlGenericControl GetChildNode(HtmlGenericControl parentDiv)
        {
            // A div counts as a parent when its own parent already holds two or more controls. The
            // first call marks the div Parent and appends a Child div to the div's parent, which
            // puts it at index 1 when the div is that parent's first control; later calls return
            // that index-1 control.
            if (!IsParent(parentDiv))
            {
                MakeParent(parentDiv);
                HtmlGenericControl childDiv = new HtmlGenericControl("div");
                MakeChild(childDiv);
                parentDiv.Parent.Controls.Add(childDiv);
                return childDiv;
            }
            else
                return parentDiv.Parent.Controls[1] as HtmlGenericControl;
        }

        private void CheckChanges(HtmlGenericControl categoryDiv)
        {
            HtmlGenericControl status = new HtmlGenericControl("div");
            status.Attributes["class"] = "Status";
            // A section is Modified exactly when GetChildNode has created its child container;
            // otherwise it also gets the NoChange class.
            if (IsParent(categoryDiv))
            {
                HtmlGenericControl strong = new HtmlGenericControl("strong");
                strong.InnerText = GetString("MODIFIED");
                status.Controls.Add(strong);
            }
            else
            {
                HtmlGenericControl span = new HtmlGenericControl("span");
                span.InnerText = GetString("NOT_MODIFIED");
                status.Controls.Add(span);
                categoryDiv.Attributes["class"] = "NoChange";
            }
            categoryDiv.Controls.Add(status);
        }

        /// <summary>
        /// This method determines whether the div is a parent by checking the number 
        /// of controls held by the div's parent.
        /// </summary>
        private bool IsParent(HtmlGenericControl div)
        {
            return div.Parent.Controls.Count >= 2; 
        }

        private void MakeParent(HtmlGenericControl div)
        {
            div.Attributes["class"] = "Parent";
        }

        private void MakeChild(HtmlGenericControl div)
        {
            div.Attributes["class"] = "Child";
        }

        private HtmlGenericControl GetPageNumber(VersionDiffReportRecord record)
        {
            HtmlGenericControl control = new HtmlGenericControl("strong");
            // The page number is a localized format string filled with pageIndex.
            control.InnerText = string.Format(GetString("PAGE_FORMATTER"), record.pageIndex);
            control.Attributes["class"] = "ActionDetail";
            return control;
        }

        private HtmlGenericControl GetActionDescription(VersionDiffReportRecord record)
        {
            HtmlGenericControl control = new HtmlGenericControl("span");
            control.Attributes["class"] = "ActionDetail";
            // A null or empty detail is assigned as it is; anything else passes through
            // HtmlSanitizer before it is used as markup.
            control.InnerHtml = string.IsNullOrEmpty(record.actionDetail) ? record.actionDetail : new HtmlSanitizer().Sanitize(record.actionDetail);
            return control;
        }

        private HtmlGenericControl GetPageNumberAndActionDescription(VersionDiffReportRecord record)
        {
            HtmlGenericControl parent = new HtmlGenericControl("div");
            HtmlGenericControl separator = new HtmlGenericControl("span");
            separator.Attributes["class"] = "ActionDetail";
            separator.InnerText = " - ";
            parent.Controls.Add(GetPageNumber(record));
            parent.Controls.Add(separator);
            parent.Controls.Add(GetActionDescription(record));
            return parent;
        }
    }
}
