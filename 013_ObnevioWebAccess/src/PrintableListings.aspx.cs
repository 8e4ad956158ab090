/*
 * Writes a folder listing, a recycle bin listing or a cached search result set either as a print
 * page (an HTML table or label/value lines) or as a delimited download. OnLoad reads the query
 * parameters into fields and logs on if needed. It checks print or export rights for the folder
 * id, writes the HTML head for print modes or the headers and byte order mark for CSV, fetches the
 * listing and hands it to RenderResults, which writes the rows using those same fields. The
 * listing type chooses both the framing written around RenderResults and the body it writes.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Security;
using Obnevio.WebAccess.Common.UserSettings;
using LFSO91Lib;

namespace Obnevio.WebAccess
{
    public class PrintableListings : WebAccessPage
    {
        /// <summary>
        /// The values match the numeric "t" parameter. Any other number follows the print path in
        /// OnLoad, but RenderResults writes no rows for it.
        /// </summary>
        private enum ListingType
        {
            Html = 0,
            PlainText = 1,
            Csv = 2
        }

        private string m_repositoryName;
        private int m_listingType;
        private int m_folderID;
        private string m_searchHandle;
        private string m_searchString;
        private string m_sortColumn;
        private bool m_sortIsAsc;
        /// <summary>
        /// Field separator for CSV output; a missing "sep" becomes a comma.
        /// </summary>
        private string m_sepChar = string.Empty;
        private string m_listingRowFormatter;
        /// <summary>
        /// {0} is the cell content and {1} holds extra attributes such as right alignment.
        /// </summary>
        private string m_tableCellFormatter;
        private string m_defaultFileName = string.Empty;

        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
           
            m_repositoryName    = string.Empty;
            m_listingType       = (int)ListingType.PlainText;
            m_folderID          = 0;
            m_searchHandle      = string.Empty;
            m_searchString      = string.Empty;
            m_sortColumn        = string.Empty; 
            m_sortIsAsc         = false; 

            m_repositoryName    = Request["r"];
            // TryParse writes 0 when "t" is missing or non-numeric, which replaces the PlainText
            // default above with Html; a missing "i" likewise gives folder id 0.
            Int32.TryParse(Request["t"], out m_listingType);
            Int32.TryParse(Request["i"], out m_folderID);
            m_searchHandle      = Request["handle"];
            m_searchString      = Request["search"];
            m_sortColumn        = Request["sortcol"];
            m_sepChar           = Request["sep"];

            int sortIsAsc = 0;
            Int32.TryParse(Request["sortasc"], out sortIsAsc);
            // Any non-zero sortasc means ascending.
            m_sortIsAsc = sortIsAsc != 0;

            // Each value is HTML-decoded and its no-break spaces become ordinary spaces; missing
            // or empty values become empty strings.
            m_repositoryName = (string.IsNullOrEmpty(m_repositoryName)) ? string.Empty : HttpUtility.HtmlDecode(m_repositoryName).Replace('\u00A0', ' ');
            m_searchHandle = (string.IsNullOrEmpty(m_searchHandle)) ? string.Empty : HttpUtility.HtmlDecode(m_searchHandle).Replace('\u00A0', ' ');
            m_searchString = (string.IsNullOrEmpty(m_searchString)) ? string.Empty : HttpUtility.HtmlDecode(m_searchString).Replace('\u00A0', ' ');
            m_sortColumn   = (string.IsNullOrEmpty(m_sortColumn)) ? string.Empty : HttpUtility.HtmlDecode(m_sortColumn).Replace('\u00A0', ' ');
            m_sepChar = (string.IsNullOrEmpty(m_sepChar)) ? "," : HttpUtility.HtmlDecode(m_sepChar).Replace('\u00A0', ' ');
            m_defaultFileName = Resources.StringTable.GetString("DEFAULT_PRINTABLE_LIST_FILENAME")+".csv";

            m_listingRowFormatter = "<span class=\"CHClass\">{0}:</span><span class=\"CDClass\"> {1}</span><br />\n";
            m_tableCellFormatter = "<td {1}>{0}</td>";


            //Attempt Login
            if (!ConnectionManager.IsLoggedIn(m_repositoryName, Session))
            {
                // The logon result is not checked; the repository lookup below depends on what the
                // session then holds.
                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                cm.AutoLogon(m_repositoryName, "", Request, Response);
            }
            
            // Clears anything already buffered, so only this page's own output is sent.
            Response.Clear();
            LFDatabase db = ConnectionManager.GetConnectionManager(Session).GetRepositoryByName(m_repositoryName);
            
            switch (m_listingType)
            {
                case (int)ListingType.Csv:
                    UserSettings userSettings = ConnectionManager.GetConnectionManager(Session).GetUserSettings(db);
                    // The user's export delimiter setting is stored from the separator, one value
                    // for a tab and another for any other separator, and is saved with Update.
                    userSettings["[Settings]ListExportDelimiter"] = m_sepChar == "\t"? "9": "44";
                    userSettings.Update();
                    byte[] byteOrderMarkUtf16 = { 0xFF, 0xFE }; // this will show excel that the file is in unicode format
                    Response.Charset = "utf-16";
                    Response.Buffer = true;
                    // true, will include preamble byte-order marker 
                    Response.ContentEncoding = (new UnicodeEncoding(false, true));
                    Response.ContentType = "text/csv";
                    // The download is named after the localized default file name plus ".csv",
                    // with the header string built for the requesting browser.
                    Response.AddHeader("Content-Disposition", StringUtil.GetContentDispositionString(m_defaultFileName, Request.Browser));
                    Response.BinaryWrite(byteOrderMarkUtf16);
                    // Export rights are checked against the folder id after the CSV headers are
                    // set, so a denied request still downloads a file that holds only the
                    // localized refusal line.
                    if(!SecurityUtil.CalculateAllowExport(db, new string[]{m_folderID.ToString()}))
                    {
                        Response.Write(Resources.StringTable.GetString("NO_EXPORT_RIGHTS_EXCEPTION")+"\n");
                        Response.Flush();
                        Response.End();
                        return;
                    }
                    break;
                case (int)ListingType.PlainText:
                case (int)ListingType.Html:
                default:
                    // Print modes check print rights and answer a denied request with a small HTML
                    // page whose title and body are the refusal message.
                    if(!SecurityUtil.CalculateAllowPrint(db, new string[]{m_folderID.ToString()}))
                    {
                        Response.Write("<html><title>"+Resources.StringTable.GetString("NO_PRINT_RIGHTS_EXCEPTION")+"</title><body>"+Resources.StringTable.GetString("NO_PRINT_RIGHTS_EXCEPTION")+"</body></html>");
                        Response.End();
                        return;
                    }
                    // Opens the document with the table styles; the body's text direction comes
                    // from _DIRECTION, and bodyOnLoad is defined by the script written after the
                    // listing.
                    Response.Write(@"<html><head><title></title>
                        <STYLE type=""text/css"">
                        body, table { font-family: Arial, Sans-Serif; }
                        table { border: 1px solid #8E97B8; }
                        td, th{ border-right: 1px solid #8E97B8; border-bottom: 1px solid #8E97B8; }
                        th { background-color: #E9EBF9; }
                        .Alt{ background-color: #F3F5FF; }
                        span.CHClass { font-weight : bold; }
                        </STYLE>
                        </head><body dir=""" + Resources.StringTable.GetString("_DIRECTION") + @""" onLoad=bodyOnLoad()>");
                    break;
            }

            Common.ListingDatum data = null;
            // A folder id of 1 or more without a handle selects a folder listing, -1 without a
            // handle selects the recycle bin, and 0 with a handle selects search results; any
            // other combination leaves data null.
            if (m_folderID >= 1 && String.IsNullOrEmpty(m_searchHandle)) // getting a folder entry listing
            {
                // Per-folder columns are used only when the setting is exactly "Yes"; otherwise
                // the general display columns apply.
                bool uniqueFolderColumns = (ConnectionManager.GetConnectionManager(Session).GetUserSettings(db)["[SETTINGS]UniqueFolderColumns"] == "Yes");
                DisplayColumnListing columns = null;
                if(uniqueFolderColumns)
                {
                    columns = new Obnevio.WebAccess.Common.UserSettings.FolderDisplayColumnListing(m_folderID);
                }
                else
                {
                    columns = new Obnevio.WebAccess.Common.UserSettings.DisplayColumnListing();
                }
                data = Listings.GetEntryListingToPrint(this.Page.Session, m_repositoryName, m_folderID, m_sortColumn, m_sortIsAsc, columns);
            }
            else if (m_folderID == -1 && String.IsNullOrEmpty(m_searchHandle)) // getting a recyclebin listing
            {
                data = Listings.GetRecyclebinEntryListingToPrint(this.Page.Session, m_repositoryName, m_sortColumn, m_sortIsAsc);
            }
            else if (m_folderID == 0 && !String.IsNullOrEmpty(m_searchHandle)) // getting a search results listing
            {
                data = Listings.GetSearchListingToPrint(this.Page.Session, m_repositoryName, m_searchHandle, m_sortColumn, m_sortIsAsc, -1);
            }

            RenderResults(data);

            switch (m_listingType)
            {
                case (int)ListingType.Csv:
                    // CSV output is only flushed. Print modes close the body and add the script
                    // that calls window.print 100 ms after load.
                    Response.Flush();
                    break;
                case (int)ListingType.PlainText:
                case (int)ListingType.Html:
                default:
                    Response.Write(@"</body>");
                    Response.Write(@"<script>function bodyOnLoad() { setTimeout(function() { window.print(); }, 100) }</script>");
                    Response.Write(@"</html>");
                    break;
            }

            Response.End();
        }

        /// <summary>
        /// Writes data in the format chosen by m_listingType. Each mode reads columnNames.Length
        /// cells from every row, so each row needs at least that many cells.
        /// </summary>
        private void RenderResults(Common.ListingDatum data)
        {
            // Header cells align right when the localized direction is "rtl", and left otherwise.
            string align = (Resources.StringTable.GetString("_DIRECTION") == "rtl") ? "right" : "left";
            switch (m_listingType)
            {
                default:
                    return;
                case (int)ListingType.Html:
                    Response.Write("<table cellpadding=3 cellspacing=0>");
                    Response.Write("<tr>");
                    for (int i = 0; i < data.columnNames.Length; i++)
                    {
                        Response.Write(string.Format("<th align={0}>{1}</th>", align, Server.HtmlEncode(data.columnNames[i])));
                    }
                    Response.Write("</tr>\n");
                    bool alt = false;
                    // Rows alternate starting with a plain row, so the second, fourth and later
                    // even rows get the Alt background.
                    foreach (string[] aRow in data.result)
                    {
                        if (alt)
                        {
                            Response.Write("<tr class=Alt>");
                        }
                        else
                        {
                            Response.Write("<tr>");
                        }

                        for (int i = 0; i < data.columnNames.Length; i++)
                        {
                            string html = Server.HtmlEncode(aRow[i]);
                            // An empty cell gets a non-breaking space so the cell still has
                            // content.
                            if (string.IsNullOrEmpty(html))
                            {
                                html = "&nbsp;";
                            }
                            // Columns marked numeric are right-aligned; other columns get no extra
                            // attribute.
                            Response.Write(string.Format(m_tableCellFormatter, html, data.isNumeric[i] ? "style=\"text-align:right\"" : ""));
                        }

                        Response.Write("</tr>\n");
                        alt = !alt;
                    }
                    Response.Write("</table>");
                    break;

                case (int)ListingType.PlainText:
                    // PlainText
                    foreach (string[] aRow in data.result)
                    {
                        // 1 entry ...
                        for (int i = 0; i < data.columnNames.Length; i++)
                        {
                            // Each entry becomes one "label: value" line per column, both
                            // HTML-encoded, with an extra line break between entries.
                            Response.Write(string.Format(m_listingRowFormatter, Server.HtmlEncode(data.columnNames[i]), Server.HtmlEncode(aRow[i])));
                        }
                        Response.Write("<br />\n");
                    }
                    break;
                case (int)ListingType.Csv:
                    //writes out csv file with each row as an entry and each entry as a column.
                    
                    //write the headers
                    for (int i = 0; i < data.columnNames.Length; i++)
                    {
                        if (i != 0)
                        {
                            Response.Write(m_sepChar);
                        }

                        // Process any potential delimiters in the text and escape them accordingly
                        string value = data.columnNames[i];
                        // A value that contains the separator, a quote, CR or LF is wrapped in
                        // quotes with inner quotes doubled; e.g. with a comma separator, say "5",
                        // big becomes "say ""5"", big".
                        if (!string.IsNullOrEmpty(value) && (value.Contains(m_sepChar) || value.Contains("\"") || value.Contains("\n") || value.Contains("\r")))
                        {
                            value = '"' + value.Replace("\"", "\"\"") + '"';
                        }

                        Response.Write(string.Format("{0}", value));
                    }
                    // Lines end with "\n" alone, both after the header and after each row.
                    Response.Write("\n");

                    //write the results
                    foreach (string[] aRow in data.result)
                    {
                        for (int i = 0; i < data.columnNames.Length; i++)
                        {
                            if (i != 0)
                            {
                                Response.Write(m_sepChar);
                            }

                            // Process any potential delimiters in the text and escape them accordingly
                            string value = aRow[i];
                            // Cells are quoted by the same rule as the headers.
                            if (!string.IsNullOrEmpty(value) && (value.Contains(m_sepChar) || value.Contains("\"") || value.Contains("\n") || value.Contains("\r")))
                            {
                                value = '"' + value.Replace("\"", "\"\"") + '"';
                            }

                            Response.Write(value);
                        }
                        Response.Write("\n");
                    }
                    break;
            }
        }
    }
}
