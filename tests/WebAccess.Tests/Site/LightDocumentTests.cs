using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Obnevio.WebAccess.Resources;
using Xunit;
using static WebAccess.Tests.SiteJobs.LightSteps;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>A document in the Light pages: opened by its path, its page image zoomed, rotated, in tiles and as thumbnails, and its fields edited.</summary>
    [Collection("Web Access site")]
    public class LightDocumentTests {
        readonly SiteHost m_host;

        public LightDocumentTests(WebSite site) { m_host = site.Host; }

        /// <summary>
        /// A blank 400 by 300 PNG, imported as a one-page document; the thumbnail test below
        /// expects half of this size.
        /// </summary>
        static byte[] Png() {
            using (var bitmap = new Bitmap(400, 300))
            using (var stream = new MemoryStream()) {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        [Fact]
        public void ZoomsRotatesAndTilesThePageImage() {
            m_host.LogIn("jdoe", "jdoe");
            int folder = m_host.NewProjectFolder("View " + Guid.NewGuid().ToString("N")), scan = m_host.Import(folder, "scan.png", Png());
            string image = "ImageDisplay.aspx?db=Repository&id=" + scan + "&p=1";

            Reply view = m_host.Page("Light/DocumentView.aspx", "db=Repository&id=" + scan, null);
            // Both posts start from the same first view, so the rotate post still carries the
            // view's first zoom of 60, not the 100 just chosen.
            Assert.Contains(image + "&s=100&r=0", m_host.Post(view, Fields("ZoomList", "100", "ChangeZoomButton", "Change")).Body);
            Assert.Contains(image + "&s=60&r=90", m_host.Post(view, Fields("RotationList", "90", "RotateButton", "Rotate")).Body);

            Reply viewer = m_host.Page("Light/ImageView.aspx", "db=Repository&id=" + scan + "&p=1", null);
            Reply zoomed = m_host.Post(viewer, Fields("ZoomList", "100", "ChangeZoomButton", "Change"));
            // The tile's query sits HTML-encoded in the src attribute, so it is decoded before it
            // is requested.
            string tile = HttpUtility.HtmlDecode(Regex.Match(zoomed.Body, "src=\"ImageViewTile.aspx\\?([^\"]*)\"").Groups[1].Value);
            Assert.Contains("&iv=100&", tile);
            Reply png = m_host.Page("Light/ImageViewTile.aspx", tile, null);
            Assert.Equal("image/png", png.ContentType);
            // These are the first four bytes of the PNG signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Data.Take(4));
        }

        [Fact]
        public void ShowsEachPageAsAThumbnailByTheViewsImageLinks() {
            m_host.LogIn("jdoe", "jdoe");
            int folder = m_host.NewProjectFolder("Thumbnails " + Guid.NewGuid().ToString("N")), scan = m_host.Import(folder, "scan.png", Png());

            // the page copied after itself by the view's form, then each page's thumbnail
            Reply view = m_host.Page("Light/ThumbnailView.aspx", "db=Repository&id=" + scan, null);
            // Copying page 1 after itself leaves the document with two pages, so two thumbnails
            // are expected.
            view = m_host.Post(view, Fields("Pages", "1", "CopyCheck", "1", "MoveButton", StringTable.GetString("MOVE_PAGES")));
            MatchCollection links = Regex.Matches(view.Body, "<img [^>]*src=\"Thumbnail.aspx\\?([^\"]*)\"");
            Assert.Equal(2, links.Count);
            foreach (Match link in links) {
                Reply thumbnail = m_host.Page("Light/Thumbnail.aspx", HttpUtility.HtmlDecode(link.Groups[1].Value), null);
                Assert.Equal("image/png", thumbnail.ContentType);
                // the 400 by 300 page's own thumbnail, not the 100 by 120 tile that tells of an error or a missing page
                using (var shown = Image.FromStream(new MemoryStream(thumbnail.Data))) Assert.Equal(new Size(200, 150), shown.Size);
            }
        }

        [Fact]
        public void ShowsThePageTypedInTheImageViewer() {
            m_host.LogIn("jdoe", "jdoe");
            int folder = m_host.NewProjectFolder("Pages " + Guid.NewGuid().ToString("N")), scan = m_host.Import(folder, "scan.png", Png());
            // The copy gives the document the second page that the viewer is asked for below.
            m_host.Post(m_host.Page("Light/ThumbnailView.aspx", "db=Repository&id=" + scan, null), Fields("Pages", "1", "CopyCheck", "1", "MoveButton", StringTable.GetString("MOVE_PAGES")));

            Reply viewer = m_host.Page("Light/ImageView.aspx", "db=Repository&id=" + scan + "&p=1", null);
            Reply second = m_host.Post(viewer, Fields("PageInput", "2", "ChangePageButton", "Go"));
            Assert.Contains("&p=2&", HttpUtility.HtmlDecode(Regex.Match(second.Body, "src=\"ImageViewTile.aspx\\?([^\"]*)\"").Groups[1].Value));
        }

        [Fact]
        public void OpensTheFolderAndTheDocumentByPathsWithTheRepositoryNameInFront() {
            m_host.LogIn("jdoe", "jdoe");
            // The path is URL-encoded here, so the document's name is appended below after %5C,
            // the encoded backslash.
            string name = "Paths " + Guid.NewGuid().ToString("N"), path = HttpUtility.UrlEncode("Repository\\Projects\\" + name);
            int scan = m_host.Import(m_host.NewProjectFolder(name), "scan.png", Png());

            Assert.Contains("id=" + scan + "\">&lrm;scan.png&lrm;</a>", m_host.Page("Light/FolderListing.aspx", "db=Repository&path=" + path, null).Body);
            foreach (string page in new[] { "DocumentView", "ImageView", "ThumbnailView" })
                Assert.Contains("id=" + scan + "&", m_host.Page("Light/" + page + ".aspx", "db=Repository&path=" + path + "%5Cscan.png", null).Body);
        }

        [Fact]
        public void LinksAndTagsADocumentOpenedByItsShortcut() {
            m_host.LogIn("jdoe", "jdoe");
            string name = "Shortcut " + Guid.NewGuid().ToString("N");
            int folder = m_host.NewProjectFolder(name), letter = m_host.Import(folder, "letter.txt", Encoding.UTF8.GetBytes("Dear")), answer = m_host.Import(folder, "answer.txt", Encoding.UTF8.GetBytes("Thanks"));
            m_host.Call("ActionsWebService", "NewShortcut", "{\"repoName\":\"Repository\",\"parentFolderId\":\"" + folder + "\",\"entryIds\":\"" + letter + "\",\"entryCount\":1}");
            // The shortcut's id is found in the listing by its name, which is the formatter
            // applied to the target's name.
            int shortcut = m_host.Listed(folder, "").Single(e => e.Key == string.Format(StringTable.GetString("SHORTCUT_TO_X_FORMATTER"), "letter.txt")).Value;

            string path = "Repository\\Projects\\" + name + "\\answer.txt", answerLink = "DocumentView.aspx?db=Repository&amp;id=" + answer;
            Reply links = m_host.Page("Light/EditDocumentRelationships.aspx", "db=Repository&id=" + shortcut, null);
            // The link type's value is read from its label, since it is an id the server assigns.
            string type = Regex.Match(links.Body, "<option value=\"(S\\d+)\">Original/Copy</option>").Groups[1].Value;
            Reply linked = m_host.Post(links, Fields("LinkEntrySelector$PathButton", "PathButton", "LinkEntrySelector$PathInput", path, "LinkTypeList", type, "AddButton", StringTable.GetString("ADD_LINK")));
            Assert.Null(linked.Error());
            Assert.Contains(answerLink, linked.Body);
            Reply group = m_host.Page("Light/EditLinkGroups.aspx", "db=Repository&id=" + shortcut, null);
            Assert.Contains(answerLink, m_host.Post(group, Fields("VersionSelector$PathButton", "PathButton", "VersionSelector$PathInput", path, "AddButton", StringTable.GetString("ADD_LINK"))).Body);

            Reply tags = m_host.Page("Light/EditTags.aspx", "db=Repository&id=" + shortcut, null);
            // The tag's id is the checkbox value nearest before the "Review" label, with no other
            // input between them; Singleline lets the match span lines.
            string review = Regex.Match(tags.Body, "value='(\\d+)' [^>]*>(?:(?!<input).)*Review", RegexOptions.Singleline).Groups[1].Value;
            // Tags saved on the shortcut go to the letter it points to: the redirect and the
            // metadata page below are both the letter's.
            Assert.Equal("/Light/MetadataView.aspx?db=Repository&id=" + letter, m_host.Post(tags, Fields("Tags", review, "SaveButton", StringTable.GetString("SAVE_CHANGES"))).Location);
            Assert.Contains(" Review <span class='Details'>", m_host.Page("Light/MetadataView.aspx", "db=Repository&id=" + letter, null).Body);
        }

        /// <summary>The field editor of the document, from its metadata view's link.</summary>
        Reply Editor(int document) {
            Reply metadata = m_host.Page("Light/MetadataView.aspx", "db=Repository&id=" + document, null);
            // The field editor's link is read from the metadata page, and its HTML-encoded query
            // is decoded.
            string link = HttpUtility.HtmlDecode(Regex.Match(metadata.Body, "<a id=\"EditFields\" href=\"EditFields.aspx\\?([^\"]*)\">" + StringTable.GetString("EDIT_FIELDS") + "</a>").Groups[1].Value);
            return m_host.Page("Light/EditFields.aspx", link, null);
        }

        [Fact]
        public void EditsTheFieldsOfADocumentAndRefusesAValueNotOfTheFieldsType() {
            m_host.LogIn("jdoe", "jdoe");
            int folder = m_host.NewProjectFolder("Fields " + Guid.NewGuid().ToString("N")), letter = m_host.Import(folder, "letter.txt", Encoding.UTF8.GetBytes("Dear"));

            // no template yet: choose one, then fill its fields
            Reply editor = Editor(letter);
            Assert.Contains("<option selected=\"selected\" value=\"-1\">" + StringTable.GetString("NONE") + "</option>", editor.Body);
            string general = Regex.Match(editor.Body, "<option value=\"(\\d+)\">General</option>").Groups[1].Value;
            editor = m_host.Post(editor, Fields("TemplateList", general, "ChangeTemplateButton", "Change"));
            string subject = Regex.Match(editor.Body, "<label for=\"(field\\d+input)\">Subject</label>").Groups[1].Value;
            string date = Regex.Match(editor.Body, "<label for=\"(field\\d+input)\">Document Date</label>").Groups[1].Value;

            Reply refused = m_host.Post(editor, Fields(subject, "Renewal", date, "soon", "SaveButton", "Save changes"));
            Assert.Equal(StringTable.GetString("FIELDS_INVALID"), refused.Error());
            // The message holds the short date pattern of the test process's current culture,
            // which the site is expected to share.
            Assert.Contains(string.Format(StringTable.GetString("FIELD_NOT_DATE"), System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern), refused.Body);

            // This posts from the same editor page again; an empty date is accepted where "soon"
            // was refused.
            Reply saved = m_host.Post(editor, Fields(subject, "Renewal", date, "", "SaveButton", "Save changes"));
            Assert.Equal("/Light/MetadataView.aspx?db=Repository&id=" + letter, saved.Location);
            Assert.Contains("<b>Subject:</b> Renewal<br />", m_host.Page("Light/MetadataView.aspx", "db=Repository&id=" + letter, null).Body);
            Assert.Contains("value=\"Renewal\"", Editor(letter).Body);
        }
    }
}
