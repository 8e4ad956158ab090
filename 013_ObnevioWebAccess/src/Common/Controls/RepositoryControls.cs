using System;
using System.Globalization;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using LFSO91Lib;

namespace Obnevio.WebAccess.Common.Controls
{
    /// <summary>
    /// A part of a page that the browser client fills through the listing and metadata
    /// handlers: it renders its container with the data it was given as data- attributes
    /// (e.g. data-repository-name, data-entry-id), which the client reads to load it.
    /// </summary>
    public abstract class ClientControl : WebControl
    {
        protected ClientControl()
            : base(HtmlTextWriterTag.Div)
        {
        }

        public string RepositoryName { get; set; }

        /// <summary>
        /// Renders the control's type name and the string or primitive values of its public
        /// properties as data- attributes, for the client to load the control from.
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute("data-control", GetType().Name);
            // DeclaredOnly takes only properties declared on the runtime type itself, never those
            // of a base class.
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                // Write-only properties read as null and so give no attribute.
                object value = property.CanRead ? property.GetValue(this, null) : null;
                // Null values give no attribute. Arrays, enums and objects (such as AttachmentList
                // or groupWatermarks) never become attributes.
                if (value != null && (value is string || value.GetType().IsPrimitive))
                {
                    // Invariant culture keeps the numbers the same on any server. A bool renders
                    // as "True" or "False".
                    writer.AddAttribute("data-" + ToAttributeName(property.Name), Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
            // RepositoryName is declared on this base class, so the DeclaredOnly lookup on a
            // derived type never finds it; it is added here instead.
            if (RepositoryName != null)
            {
                writer.AddAttribute("data-repository-name", RepositoryName);
            }
        }

        /// <summary>
        /// Puts a hyphen before an upper-case letter that follows a non-upper-case one, then
        /// lower-cases everything: "StartingFolderID" gives "starting-folder-id" and "SNoteID"
        /// gives "snote-id".
        /// </summary>
        private static string ToAttributeName(string name)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]) && !char.IsUpper(name[i - 1]))
                {
                    result.Append('-');
                }
                result.Append(char.ToLowerInvariant(name[i]));
            }
            return result.ToString();
        }
    }

    public class EntryListingControl : ClientControl
    {
        public string IconPath { get; set; }
        public string StartingFolderID { get; set; }
    }

    public class SearchResultListingControl : ClientControl { }

    public class ContextHitListingControl : ClientControl { }

    public class FolderThumbnailControl : ClientControl { }

    public class ThumbnailControl : ClientControl { }

    public class PreviewPane : ClientControl { }

    public class AnnotationListView : ClientControl { }

    public class EmailBasketCtrl : ClientControl { }

    public class CheckedOutDocsCtrl : ClientControl { }

    public class AvailableStampsGrid : ClientControl { }

    public class OutlookImportDistributionList : ClientControl { }

    /// <summary>The folder tree; at most MaxFolders folders are listed under a folder.</summary>
    public class FolderTreeControl : ClientControl
    {
        public FolderTreeControl()
        {
            MaxFolders = 100;
        }

        public int MaxFolders { get; set; }
    }

    public class VersioningGrid : ClientControl
    {
        public string EntryID { get; set; }
    }

    public class AccessRightsControl : ClientControl
    {
        public string EntryID { get; set; }
        public string JavascriptSource { get; set; }
        public bool SetDisabled { get; set; }
    }

    public class AccessControlEntryControl : AccessRightsControl { }

    public class AnnotationAccessListControl : ClientControl
    {
        public string EntryID { get; set; }
        public string PageID { get; set; }
        public string AnnotationID { get; set; }
        public string Version { get; set; }
        public bool AutoLoadJavascript { get; set; }
        public bool SetDisabled { get; set; }
    }

    public class StickyNoteHistoryControl : ClientControl
    {
        public int DocID { get; set; }
        public int PageID { get; set; }
        public int SNoteID { get; set; }
    }

    /// <summary>The attached files of an Outlook message, each with a check box to import it.</summary>
    public class OutlookImportAttachments : ClientControl
    {
        public string[] AttachmentList { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            for (int i = 0; AttachmentList != null && i < AttachmentList.Length; i++)
            {
                // Each box gets its own id so its label targets it. All boxes share UniqueID as
                // their name, so the checked file names post back under one key.
                string id = ClientID + "_" + i;
                writer.Write("<div><input type=\"checkbox\" id=\"{0}\" name=\"{1}\" value=\"{2}\" checked=\"checked\" /><label for=\"{0}\">{3}</label></div>",
                    id, UniqueID, HttpUtility.HtmlAttributeEncode(AttachmentList[i]), HttpUtility.HtmlEncode(AttachmentList[i]));
            }
        }
    }

    /// <summary>The watermarks a document can be exported with: its group's and its tags'.</summary>
    public class WatermarksControl2 : ClientControl
    {
        public string EntryID { get; set; }
        public string PreloadEntryIDs { get; set; }
        public bool AutoLoadJavascript { get; set; }
        public LFGroupWatermarks groupWatermarks { get; set; }
        public ILFTagWatermarkListing tagListings { get; set; }

        /// <summary>The group watermarks ticked in the posted form.</summary>
        public System.Collections.Generic.List<string> SelectedGroupWatermarks
        {
            // GetValues returns null when no box is ticked; this gives an empty list instead. It
            // reads Page.Request, so it works only while the control is on a page in a request.
            get { return new System.Collections.Generic.List<string>(Page.Request.Form.GetValues(UniqueID) ?? new string[0]); }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // The group watermarks are read from index 1 through Count inclusive.
            for (int i = 1; groupWatermarks != null && i <= groupWatermarks.Count; i++)
            {
                writer.Write("<div class=\"groupWatermark\"><label><input type=\"checkbox\" name=\"{0}\" value=\"{1}\" />{2}</label></div>",
                    UniqueID, HttpUtility.HtmlAttributeEncode(groupWatermarks[i]), HttpUtility.HtmlEncode(groupWatermarks[i]));
            }
            for (int row = 1; tagListings != null && row <= tagListings.RowCount; row++)
            {
                // Only the tag's ID is rendered. The client fills the element.
                writer.Write("<div class=\"tagWatermark\" data-tag-id=\"{0}\"></div>", tagListings.get_DatumByColType(row, Tag_Column.COL_TAR_ID));
            }
        }
    }

    /// <summary>Pages of a table: "Page 1 2 3" links, TablePageCount rows a page.</summary>
    public class SimplePagerControl : ClientControl
    {
        public SimplePagerControl()
        {
            TablePageCount = 20;
        }

        public int TablePageCount { get; set; }
        public int TotalPageCount { get; set; }
        public string PagePrompt { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // Rounds up to whole pages, with at least one: 45 rows at 20 a page gives (45 + 19) /
            // 20 = 3, and 0 rows gives 1.
            int pages = Math.Max(1, (TotalPageCount + TablePageCount - 1) / Math.Max(1, TablePageCount));
            if (!string.IsNullOrEmpty(PagePrompt))
            {
                writer.Write("<span>{0}</span> ", HttpUtility.HtmlEncode(PagePrompt));
            }
            for (int page = 1; page <= pages; page++)
            {
                // The links only carry the page number in data-page; the client handles the click.
                writer.Write("<a href=\"#\" data-page=\"{0}\">{0}</a> ", page);
            }
        }
    }

    public class ValidateSigsPagerControl : SimplePagerControl { }

    /// <summary>
    /// A link advertising the repository's search to the browser (OpenSearch); the description is
    /// told the page's address (path), whose folder the searches go to.
    /// </summary>
    public class OpenSearchLink : Control
    {
        public string Repository { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            // GetLeftPart(Path) drops the query and the fragment, so path carries only the page's
            // address.
            writer.Write("<link rel=\"search\" type=\"application/opensearchdescription+xml\" title=\"{0}\" href=\"OpenSearch.aspx?db={1}&amp;path={2}\" />",
                HttpUtility.HtmlAttributeEncode(Repository), HttpUtility.UrlEncode(Repository), HttpUtility.UrlEncode(Page.Request.Url.GetLeftPart(UriPartial.Path)));
        }
    }

    /// <summary>The buttons of a quick bar, read from the definition file at DefinitionXPath (Button elements with ID, Title, Icon).</summary>
    public class QuickBar : ClientControl
    {
        public string DefinitionFile { get; set; }
        public string DefinitionXPath { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            XmlDocument definitions = new XmlDocument();
            // The file is loaded on every render, and a missing file throws.
            definitions.Load(DefinitionFile);
            XmlNode bar = definitions.SelectSingleNode(DefinitionXPath);
            if (bar == null)
            {
                // When the XPath matches nothing, the bar renders empty.
                return;
            }
            // Only direct Button children count. GetAttribute gives an empty string for a missing
            // attribute.
            foreach (XmlElement button in bar.SelectNodes("Button"))
            {
                writer.Write("<button type=\"button\" data-action=\"{0}\" class=\"{1}\">{2}</button>", HttpUtility.HtmlAttributeEncode(button.GetAttribute("ID")),
                    HttpUtility.HtmlAttributeEncode(button.GetAttribute("Icon")), HttpUtility.HtmlEncode(button.GetAttribute("Title")));
            }
        }
    }
}
