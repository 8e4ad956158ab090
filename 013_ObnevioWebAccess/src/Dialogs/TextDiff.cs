/*
 * Shows two versions of a document's text side by side, with line-level changes marked. OnLoad
 * loads the version history of entry "i" in repository "r", picks two version numbers from "v" and
 * extracts each version's text. It then runs SimpleDiff over the two texts and hands the result to
 * FillDiff, which writes one div per line into the A and B columns. Each column moves through its
 * lines with its own cursor, and filler rows keep the columns the same height where one side has
 * extra lines.
 */
using LFSO91Lib;
using System;
using System.Text;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    public class TextDiff : DialogPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl AVersionText;
        protected System.Web.UI.HtmlControls.HtmlGenericControl BVersionText;

        public int AVersionNumber { get; set; }
        public int BVersionNumber { get; set; }
        public string DocumentName { get; set; }
        /// <summary>
        /// Formatted with DocumentName, which GetVersionHistory sets, so the name is empty until
        /// OnLoad has run.
        /// </summary>
        public string AVersionTitle
        {
            get
            {
                return string.Format(StringTable.GetString("DOC_NAME_AND_REV_FORMATTER"), DocumentName, AVersionNumber);
            }
        }
        public string BVersionTitle
        {
            get
            {
                return string.Format(StringTable.GetString("DOC_NAME_AND_REV_FORMATTER"), DocumentName, BVersionNumber);
            }
        }

        protected override void OnLoad(EventArgs e)
        {            
            // Called first because it also sets DocumentName for the titles.
            ILFVersionHistory history = GetVersionHistory(); 

            string[] versions = Request["v"].Split(",".ToCharArray());

            // Two numbers are ordered so that A is the older version: "5,3" gives A=3 and B=5. A
            // single number such as "4" compares version 4 with version 5.
            if (versions.Length == 2)
            {
                AVersionNumber = int.Parse(versions[0]);
                BVersionNumber = int.Parse(versions[1]);
                int  temp;
                if (AVersionNumber > BVersionNumber)
                {
                    temp = BVersionNumber;
                    BVersionNumber = AVersionNumber;
                    AVersionNumber = temp;
                }
            }
            else
            {
                AVersionNumber = int.Parse(versions[0]);
                BVersionNumber = AVersionNumber + 1;
            }

            string versionTextA = GetText(history[AVersionNumber]);
            string versionTextB = GetText(history[BVersionNumber]);

            Common.SimpleDiff.DiffItem[] diff = Common.SimpleDiff.DiffText(versionTextA, versionTextB);

            Common.SimpleDiff.DiffItem[] diffOld = diff;

            // Lines are split on '\n' only, so any '\r' stays at the end of each line. The diff
            // positions are used as indexes into these arrays.
            string[] linesA = versionTextA.Split(new char[] { '\n' });
            string[] linesB = versionTextB.Split(new char[] { '\n' });

            FillDiff(diffOld, linesA, linesB);

            
            ShowCancel = false;
            base.OnLoad(e);
        }

        private ILFVersionHistory GetVersionHistory()
        {
            string repositoryString = Request["r"];
            int entryID = int.Parse(Request["i"]);

            WebAccessSession waSession = WebAccessSession.GetSessionObject();
            ILFDatabase repository= waSession.ConnectionManager.GetRepositoryByName(repositoryString);
            
            LFDocument doc = repository.GetEntryByID(entryID) as LFDocument;
            DocumentName = doc.Name;
            return doc.VersionControlInfo.VersionHistory;
        }

        /// <summary>
        /// With a "p" query value, only that page's text is taken. Otherwise the text of each page
        /// whose TextSize is above zero is appended, with no separator between pages.
        /// </summary>
        private string GetText(ILFDocumentVersion version)
        {
            StringBuilder text = new StringBuilder();

            LFDocumentPages pages = version.Pages;

            if (!string.IsNullOrEmpty(Request["p"]))
            {
                int pageNum = int.Parse(Request["p"]);
                text.Append(pages[pageNum].Text.Text);
            }
            else
            {
                foreach (LFPage page in version.Pages)
                {
                    if (page.TextSize > 0)
                    {
                        text.Append(page.Text.Text);
                    }
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// pos1 and pos2 track the next unwritten line on each side. For each diff item, the
        /// unchanged lines before it are written first. Then as many lines as both sides share are
        /// marked modified, and the remainder is marked deleted in A or inserted in B, with the
        /// same number of filler rows on the other side. Example: deletedA=3 and insertedB=1 give
        /// one modified row on each side, two deleted rows in A and two filler rows in B.
        /// </summary>
        private void FillDiff(Common.SimpleDiff.DiffItem[] diff, string[] linesA, string[] linesB)
        {
            int pos1 = 0;
            int pos2 = 0;

            foreach (Common.SimpleDiff.DiffItem item in diff)
            {
                AddLines(linesA, ref pos1, item.StartA, AVersionText, "nochange");
                AddLines(linesB, ref pos2, item.StartB, BVersionText, "nochange");
                if (item.insertedB == item.deletedA)
                {
                    AddLines(linesA, ref pos1, pos1 + item.deletedA, AVersionText, "modified");
                    AddLines(linesB, ref pos2, pos2 + item.insertedB, BVersionText, "modified");
                }
                else
                {
                    //number of modified lines
                    int changeLines = Math.Min(item.insertedB, item.deletedA);
                    AddLines(linesA, ref pos1, pos1 + changeLines, AVersionText, "modified");
                    AddLines(linesB, ref pos2, pos2 + changeLines, BVersionText, "modified");
                    if (item.insertedB < item.deletedA)
                    {
                        int deleteLines = item.deletedA - changeLines;
                        AddLines(linesA, ref pos1, pos1 + deleteLines, AVersionText, "deleted");
                        AddFillerLines(deleteLines, BVersionText);
                    }
                    else if (item.insertedB > item.deletedA)
                    {
                        int insertedLines = item.insertedB - changeLines;
                        AddLines(linesB, ref pos2, pos2 + insertedLines, BVersionText, "inserted");
                        AddFillerLines(insertedLines, AVersionText);
                    }
                }
            }

            // Whatever follows the last change is written as unchanged.
            AddLines(linesA, ref pos1, linesA.Length, AVersionText, "nochange");
            AddLines(linesB, ref pos2, linesB.Length, BVersionText, "nochange");
        }

        /// <summary>
        /// Writes lines[pos] up to end, exclusive, and leaves pos at end. An end at or below pos
        /// writes nothing.
        /// </summary>
        private void AddLines(string[] lines, ref int pos, int end, HtmlGenericControl div, string className)
        {
            while (pos < end)
            {
                // Spaces become U+00A0 so that runs of spaces keep their width in HTML. InnerText
                // encodes the line.
                string line = lines[pos].Replace(" ", Char.ConvertFromUtf32(160));
                HtmlGenericControl div1 = new HtmlGenericControl("div");
                div1.InnerText = line;
                div.Controls.Add(div1);
                div1.Attributes["class"] = className;

                pos++;
            }
        }

        private void AddFillerLines(int count, HtmlGenericControl div)
        {
            for (int i = 0; i < count; i++)
            {
                HtmlGenericControl div1 = new HtmlGenericControl("div");
                // A single non-breaking space keeps the filler div from being empty.
                div1.InnerText = Char.ConvertFromUtf32(160);
                div.Controls.Add(div1);
                div1.Attributes["class"] = "fill";
            }
        }
    }
}
