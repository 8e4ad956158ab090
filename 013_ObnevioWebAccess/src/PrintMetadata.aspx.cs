/*
 * Writes a print-ready HTML page of metadata for the entries listed in the query string, bypassing
 * normal control rendering. OnLoad parses the repository name, section flags and ";"-separated IDs
 * into fields. GenerateHTML then checks print rights for all entries, writes a shared stylesheet
 * and appends one block per entry from GenerateSingleHTML. It ends the response with a script that
 * opens the print dialog. GenerateSingleHTML consults the section flags and calls the Display
 * helpers, which HTML-encode repository text before it is joined into markup.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using LFSO91Lib;

using Obnevio.WebAccess;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.Security;

namespace Obnevio.WebAccess
{
    public class PrintMetadata : WebAccessPage
    {
        #region Fields
        /// <summary>
        /// Set only by ProcessQueryString; each bool selects one optional section of every entry's
        /// block.
        /// </summary>
        private string m_repositoryName;
        private string[] m_entries;
        private bool m_entryProperties;
        private bool m_documentProperties;
        private bool m_securityString;
        private bool m_tags;
        private bool m_links;
        private bool m_fields;
        #endregion

        #region Html Controls
        protected HtmlForm form1;
        #endregion

        #region System Event Handlers
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ProcessQueryString();
            GenerateHTML();
        }
        #endregion

        #region Utility Functions
        private void ProcessQueryString()
        {
            m_repositoryName = Request["r"];
            // A flag is on only when its value is "true" in any letter case; absent or other
            // values leave it off.
            m_entryProperties = Request["ep"] != null && Request["ep"].ToString().ToLower() == "true";
            m_documentProperties = Request["dp"] != null && Request["dp"].ToString().ToLower() == "true";
            m_securityString = Request["ss"] != null && Request["ss"].ToString().ToLower() == "true";
            m_tags = Request["t"] != null && Request["t"].ToString().ToLower() == "true";
            m_links = Request["l"] != null && Request["l"].ToString().ToLower() == "true";
            m_fields = Request["f"] != null && Request["f"].ToString().ToLower() == "true";
            // IDs are separated by ';'; without an "ids" value, m_entries stays null.
            if (Request["ids"] != null)
            {
                m_entries = Request["ids"].ToString().Split(";".ToCharArray());
            }
        }
        private void GenerateHTML()
        {
            // Clearing first drops anything already buffered, so the markup written below is the
            // whole response.
            Response.Clear();

            ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
            LFDatabase db = cm.GetRepositoryByName(m_repositoryName);

            // Print rights are checked once for the whole ID set. Denial writes a minimal page
            // whose title and body both carry the localized message, and Response.End stops the
            // request.
            if (!SecurityUtil.CalculateAllowPrint(db, m_entries))
            {
                Response.Write(string.Format("<html><title>{0}</title><body>{0}</body></html>", StringTable.GetString("NO_PRINT_RIGHTS_EXCEPTION")));
                Response.End();
                return;
            }

            // The body's onLoad calls bodyOnLoad, which is defined in the script written after the
            // closing body tag.
            Response.Write("<html><head><title></title>\r\n" +
                        "                        <STYLE type=\"text/css\">\r\n" +
                        "                        body, table { font-family: Arial, Sans-Serif; }\r\n" +
                        "                        table { border: 1px solid #8E97B8; }\r\n" +
                        "                        td, th{ border-right: 1px solid #8E97B8; border-bottom: 1px solid #8E97B8; }\r\n" +
                        "                        th { background-color: #E9EBF9; }\r\n" +
                        "                        .Alt{ background-color: #F3F5FF; }\r\n" +
                        "                        span.CHClass { font-weight : bold; }\r\n" +
                        "                        ul.NoBullet { list-style-type: none; }\r\n" +
                        "                        ul.SolidCircle { list-style-type: disc; }\r\n" +
                        "                        ul.Circle { list-style-type: circle; }\r\n" +
                        "                        .TitleFont { font-size:120% }\r\n" +
                        "                        </STYLE>\r\n" +
                        "                        </head><body dir=\"" + Resources.StringTable.GetString("_DIRECTION") + "\" onLoad=bodyOnLoad()>");

            // Each ID goes through int.Parse, so a non-numeric piece throws. The index is passed
            // so that only the first block skips the page break.
            for (int i = 0; i < m_entries.Length; ++i)
            {
                Response.Write(GenerateSingleHTML(db, int.Parse(m_entries[i]), i));
            }

            Response.Write("</body>");
            Response.Write("<script>function bodyOnLoad() { ");
            // Printing starts 100 ms after the load event rather than inside it.
            Response.Write("setTimeout(function() { window.print(); }, 100);");
            Response.Write("}</script>");

            Response.Write("</html>");
            Response.End();
        }
        private string GenerateSingleHTML(LFDatabase db, int id, int index)
        {
            string html = "";
            // Every entry is treated as ILFHasTemplate for names, dates and fields; document-only
            // details come from the LFDocument cast below.
            LFEntry tempEntry = (LFEntry)db.GetEntryByID(id);
            ILFHasTemplate entry = (ILFHasTemplate)tempEntry;

            LFDocument doc = null;
            LFPLockData sessions = null;
            LFElectFile elecFile = null;

            // These stay empty strings for entries that are not documents, so the document section
            // still prints its labels with blank values.
            string electronicFileSizeString = string.Empty;
            string documentPageCount = string.Empty;
            string creationDate = string.Empty;
            string lastModified = string.Empty;
            string checkedOutBy = string.Empty;
            string volume = string.Empty;
            string fileExtention = string.Empty;
            string mimeType = string.Empty;

            creationDate = DateTimeUtil.GetString(entry.CreateDate);
            lastModified = DateTimeUtil.GetString(entry.LastChanged);

            LFTemplate template = entry.Template;

            // Only plain document entries fill page count, volume, file size, extension, MIME type
            // and lock owner. A missing electronic file leaves size, extension and MIME type
            // blank.
            if (tempEntry.EntryType == EntryType.eEntryTypeLFDocument)
            {
                doc = (LFDocument)tempEntry;

                sessions = doc.PLockData;
                elecFile = doc.ElectFile;

                documentPageCount = doc.PageStats.PageCount.ToString();

                electronicFileSizeString = elecFile != null ? MakeFilesizeString(elecFile.FileInfo.Size) : string.Empty;
                // The owner name comes from the document's lock data and is empty when there is
                // none.
                checkedOutBy = sessions != null ? sessions.OwnerName : "";

                volume = doc.Volume.Name;

                if (elecFile != null)
                {
                    fileExtention = elecFile.Extension;
                    mimeType = elecFile.MimeType;
                }
            }

            // page-break-before on every block after the first makes each entry start a new
            // printed page.
            html += string.Format("<div {0}>", index > 0 ? "style='page-break-before: always'" : "");
            html += string.Format("<h2 style='text-align:center;'>{0}</h2>", StringTable.GetString("METADATA_SUMMARY"));
            html += string.Format("<h3>{0}</h3>", StringTable.GetString("GENERAL_INFORMATION"));
            html += string.Format("<h4>{0}: {1}</h4>", StringTable.GetString("NAME"), Server.HtmlEncode(entry.DisplayName));

            if (m_entryProperties)
            {
                html += "<div>";

                html += string.Format("<h3>{0}</h3>", StringTable.GetString("ENTRY_PROPERTIES"));
                html += string.Format("<b>{0}:</b> {1}<br />", StringTable.GetString("CREATION_DATE"), Server.HtmlEncode(creationDate));
                html += string.Format("<b>{0}:</b> {1}<br />", StringTable.GetString("LAST_MODIFIED"), Server.HtmlEncode(lastModified));
                html += string.Format("<b>{0}:</b> {1}<br />", StringTable.GetString("CREATED_BY"), Server.HtmlEncode(entry.CreatorName));
                html += string.Format("<b>{0}:</b> {1}<br />", StringTable.GetString("OWNED_BY"), Server.HtmlEncode(entry.OwnerName));
                // The ID is an int, so it is inserted without encoding.
                html += string.Format("<b>{0}:</b> {1}<br />", StringTable.GetString("ENTRY_ID"), id);

                html += "</div><br />";
            }

            if (m_documentProperties)
            {
                html += "<div>";

                html += string.Format("<h3>{0}</h3>", StringTable.GetString("DOCUMENT_PROPERTIES"));
                html += string.Format("<b>{0}:</b> {1}<br />", StringTable.GetString("PAGES"), documentPageCount);
                html += string.Format("<b>{0}:</b> {1}<br />", StringTable.GetString("INDEXED"), Server.HtmlEncode(StringTable.GetString(entry.IsIndexed ? "YES" : "NO")));
                html += string.Format("<b>{0}:</b> {1}<br />", StringTable.GetString("VOLUME"), Server.HtmlEncode(volume));

                html += "<div>";

                html += string.Format("<b>{0}:</b> {1}<br />", StringTable.GetString("ELECTRONIC_FILE_SIZE"), Server.HtmlEncode(electronicFileSizeString));
                html += string.Format("<b>{0}:</b> {1}<br />", StringTable.GetString("EXTENSION"), Server.HtmlEncode(fileExtention));
                // The type label is the localized string keyed by the EntryType enum name.
                html += string.Format("<b>{0}:</b> {1}<br />", StringTable.GetString("TYPE"), Server.HtmlEncode(StringTable.GetString(tempEntry.EntryType.ToString())));
                html += string.Format("<b>{0}:</b> {1}<br />", StringTable.GetString("MIME_TYPE"), Server.HtmlEncode(mimeType));
                html += string.Format("<b>{0}:</b> {1}<br />", StringTable.GetString("CHECKED_OUT_BY"), Server.HtmlEncode(checkedOutBy));
                html += "</div>";

                html += "</div><br />";
            }

            if (m_securityString)
            {
                // The rights string is HTML-encoded before the soft hyphens are added, so the
                // inserted "&shy;" entities are not escaped.
                html += string.Format("<div><b>{0}:</b> {1}</div><br />",
                                StringTable.GetString("SECURITY"), HyphenateSecurity(Server.HtmlEncode(((ILFEffectiveRights)entry.EffectiveRights).RightsString)));
            }

            if (m_tags)
            {
                html += string.Format("<div><b>{0}:</b> {1}</div><br />", StringTable.GetString("TAGS"), DisplayTags(entry));
            }

            // Links are listed only for documents, because DisplayLinks casts the entry to
            // LFDocument.
            if (m_links && tempEntry.EntryType == EntryType.eEntryTypeLFDocument)
            {
                html += string.Format("<div>{0}</div><br />", DisplayLinks(entry));
            }

            if (m_fields)
            {
                html += "<div>";
                html += string.Format("<h3>{0}</h3><br />", StringTable.GetString("FIELDS"));
                // Without a template, only the supplemental fields are listed; with one, its name
                // and the non-supplemental fields come first.
                if (template != null)
                {
                    html += string.Format("<span><b>{0}: </b></span>", StringTable.GetString("TEMPLATE"));
                    html += Server.HtmlEncode(template.Name) + "<br />" + DisplayFields(false, entry) + "<br />";
                }
                html += DisplayFields(true, entry);
                html += "</div>";
            }

            html += "</div>";

            return html;
        }
        private string MakeFilesizeString(long size)
        {
            // units[0] is never read because the loop skips i = 0. The first unit whose power of
            // 1024 exceeds the size picks the scale.
            string str = string.Empty;
            string[] units = { "", "b", "KB", "MB", "GB", "TB" };

            if (size == 0)
                return "0 b";

            for (int i = 0; i < units.Length; i++)
            {
                if (i != 0)
                {
                    // Example: 1536 is not below 1024 but is below 1024², so it becomes 1536 /
                    // 1024 = 1.5 and prints "1.5 KB"; 500 prints "500 b". Sizes of 1024⁵ or more
                    // match no unit and return an empty string.
                    if (size < Math.Pow(1024, i))
                    {
                        double val = roundSigFigure(size / Math.Pow(1024, i - 1), 3);
                        str = string.Format("{0} {1}", val, units[i]);
                        break;
                    }
                }
            }

            return str;
        }
        private double roundSigFigure(double value, int sigdigits)
        {
            if (value == 0.0)
                return value;

            // Example with 1234.5 and 3 digits: floor(log10) is 3 and power is 10^(3-3+1) = 10, so
            // Math.Round(123.45) * 10 gives 1230. Math.Round sends exact midpoints to the even
            // neighbour.
            double log = Math.Log10(value);
            double power = Math.Pow(10, Math.Floor(log) - sigdigits + 1);
            value = Math.Round(value / power) * power;

            return value;
        }
        private string HyphenateSecurity(string str)
        {
            string retVal = "";

            for (int i = 0; i < str.Length; i++)
            {
                // A soft hyphen goes before characters 24, 48 and so on, giving the browser break
                // points in a long rights string; a 50-character string gets two.
                if (i % 24 == 0 && i != 0)
                {
                    retVal += "&shy;";
                }
                retVal += str[i];
            }
            return retVal;
        }
        private string DisplayTags(ILFHasTemplate metadata)
        {
            // TagData is 1-based, so the first tag is read at index 1 and each later one is
            // prefixed with "; ".
            LFTagData tagData = metadata.TagData;
            string tagString = "";
            if (tagData != null)
            {
                int tagCount = tagData.Count;
                if (tagCount > 0)
                {
                    tagString += Server.HtmlEncode(tagData.get_Item(1).Name);
                    for (int i = 2; i <= tagCount; ++i)
                    {
                        tagString += "; " + Server.HtmlEncode(tagData.get_Item(i).Name);
                    }
                }
            }
            return tagString;
        }
        private string DisplayLinks(ILFHasTemplate metadata)
        {
            string linkOutput = "";
            // The cast requires a document, which GenerateSingleHTML checks before calling.
            LFDocument source = (LFDocument)metadata;
            LFCollection linkList = source.FindLinks();
            string linkedTo;
            string linkType;
            if (linkList != null)
            {
                int linkCount = linkList.Count;
                if (linkCount > 0)
                {
                    linkOutput = "<span style='text-align:center'><h3>" +
                                    StringTable.GetString("LINKS") +
                                    ":</h3></span>";
                    for (int i = 1; i <= linkCount; ++i)
                    {
                        LFEntryLink link = (LFEntryLink)linkList[i];
                        source = (LFDocument)link.Source;
                        // Each link is described from this entry's side by comparing display
                        // names. When this entry is the source, the target is listed under the
                        // link type's target label; otherwise the source is listed under its
                        // source label.
                        if (source.DisplayName == metadata.DisplayName)
                        {
                            source = (LFDocument)link.Target;
                            linkedTo = Server.HtmlEncode(source.DisplayName);
                            linkType = Server.HtmlEncode(link.LinkType.TargetName);
                        }
                        else
                        {
                            linkedTo = Server.HtmlEncode(source.DisplayName);
                            linkType = Server.HtmlEncode(link.LinkType.SourceName);
                        }
                        linkOutput += string.Format("<span><b>{0}:</b> {1}</span><br />", linkType, linkedTo);
                    }
                }
            }
            return linkOutput;
        }
        private string DisplayFields(bool bTemplate, ILFHasTemplate metadata)
        {
            LFFieldData fieldData = metadata.FieldData;
            string fieldString = "";
            string fieldName = "";
            LFTemplateField field = null;

            if (metadata != null)
            {
                // Field indexes run from 1 to FieldCount. bTemplate true keeps only supplemental
                // fields; false keeps only the others.
                for (int i = fieldData.FieldCount, j = 1; j <= i; ++j)
                {
                    field = fieldData.get_FieldObjectByIndex(j);
                    if (field != null)
                    {
                        fieldName = Server.HtmlEncode(field.Name);
                        // fieldName is already HTML-encoded here, so it is written into the label
                        // unchanged.
                        if ((bTemplate && fieldData.get_IsSupplementalField(fieldName)) || (!bTemplate && !fieldData.get_IsSupplementalField(fieldName)))
                        {
                            fieldString += string.Format("<span><b>{0}:</b> {1}</span><br />", fieldName, Server.HtmlEncode(GetFieldData(fieldData, field)));
                        }
                    }
                }
            }

            return fieldString;
        }
        /// <summary>
        /// Multi-valued fields come back as an object array; a single value is wrapped in a
        /// one-element array so both take the same path.
        /// </summary>
        private string GetFieldData(ILFFieldData fieldData, ILFTemplateField field)
        {
            //  general function for determining the display text for 
            //  a multivalued or single value field

            string fieldOutput = "";

            object[] fieldValues;
            if (field.MultiValued)
            {
                fieldValues = (object[])fieldData.get_Field(field.Name);
            }
            else
            {
                fieldValues = new object[1];
                fieldValues[0] = fieldData.get_Field(field.Name);
            }

            // Null values are skipped and the rest joined with "; ". For example, {"a", null, "b"}
            // becomes "a; b; " and then "a; b" after trimming.
            for (int i = 0; i < fieldValues.Length; ++i)
            {
                if (fieldValues[i] != null)
                {
                    fieldOutput += fieldValues[i].ToString() + "; ";
                }
            }

            return fieldOutput.TrimEnd(" ;".ToCharArray());

        }
        #endregion
    }
}
