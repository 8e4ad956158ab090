using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using LFSO91Lib;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>A change to one property of an annotation on a page (ID: the annotation ID).</summary>
    public class AnnotationChangeInfo
    {
        public string ID { get; set; }
        public string Property { get; set; }
        public string Value { get; set; }
    }

    /// <summary>The annotation changes of one page of a document.</summary>
    public class AnnotationChanges
    {
        public string repository { get; set; }
        public string docid { get; set; }
        public int pageid { get; set; }
        public AnnotationChangeInfo[] changes { get; set; }
    }

    /// <summary>A position in display pixels (96 dots per inch).</summary>
    public class RectangleInfo
    {
        public int Left { get; set; }
        public int Top { get; set; }
    }

    /// <summary>The properties of an annotation as the annotation properties dialog shows them.</summary>
    public class CachedAnnotationInfo
    {
        public Annotation_Type Type { get; set; }
        public string Text { get; set; }
        public string Comment { get; set; }
        public string CreatorName { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? LastModified { get; set; }
        public bool IsNew { get; set; }
        public bool IsPrivate { get; set; }
        public bool Protected { get; set; }
        public bool KeepHistory { get; set; }
        public int FillColor { get; set; }
        public int LineColor { get; set; }
        public int Opacity { get; set; }
        public int Rotation { get; set; }
        public int Thickness { get; set; }
        public int LineStyle { get; set; }
        public int BeginArrow { get; set; }
        public int EndArrow { get; set; }
        public int FocusArrow { get; set; }
        public int BoxStyle { get; set; }
        public int Direction { get; set; }
        public int TextSize { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }
    }

    /// <summary>
    /// Annotation edits of the document viewer: changes are collected per page and annotation in
    /// the entry's unsaved changes ("page_annotation" → property → value) and written on save.
    /// Properties: "Text", "Color", "Rectangle" ("left,top,right,bottom"), "Start", "End",
    /// "Type" (a new annotation, with a negative ID) and "Deleted".
    /// </summary>
    public static class AnnotationUtil
    {
        /// <summary>
        /// The properties of an annotation of a page (of a version, when given); the ID may carry the
        /// "ann_" prefix of the viewer's annotation elements. A negative ID is a new annotation.
        /// </summary>
        public static CachedAnnotationInfo GetAnnotationInfo(string repositoryName, int documentId, int version, int pageNumber, string annotationId, WebAccessSession session)
        {
            // A negative version is read as version 0.
            LFDocumentPages pages = session.GetPages(repositoryName, documentId, Math.Max(0, version));
            LFPage page = pages[pageNumber];
            int id;
            // Strips the viewer's element prefix, so "ann_12" is looked up as annotation 12.
            if (annotationId != null && annotationId.StartsWith("ann_", StringComparison.Ordinal))
            {
                annotationId = annotationId.Substring(4);
            }
            // A null, non-numeric or negative ID gives an empty entry marked new, not a lookup on
            // the page.
            if (!int.TryParse(annotationId, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) || id < 0)
            {
                // A new annotation's creator is the user of the repository connection.
                return new CachedAnnotationInfo { IsNew = true, CreatorName = session.ConnectionManager.GetRepositoryByNameEx(repositoryName).Conn.UserName };
            }
            ILFAnnotation annotation = (ILFAnnotation)page.GetAnnotationByID(id);
            // Fill and line color both come from the annotation's one Color, and opacity is always
            // 100.
            return new CachedAnnotationInfo
            {
                Type = annotation.Type,
                Text = annotation.Text,
                CreatorName = annotation.CreatorName,
                Created = annotation.CreationTime,
                LastModified = annotation.LastModifiedTime,
                FillColor = annotation.Color,
                LineColor = annotation.Color,
                Opacity = 100
            };
        }

        /// <summary>Records a change of an annotation property among the entry's unsaved changes.</summary>
        public static void RegisterChildChange(OpenEntryManager entries, string repositoryName, int documentId, string annotationKey, string property, string value)
        {
            IDictionary<string, object> changes = entries.GetChanges(repositoryName, documentId);
            object held;
            // A null stored under the key is replaced by a new dictionary; any other type fails
            // the cast.
            Dictionary<string, string> properties = changes.TryGetValue(annotationKey, out held) ? (Dictionary<string, string>)held : null;
            if (properties == null)
            {
                properties = new Dictionary<string, string>();
                changes[annotationKey] = properties;
            }
            // A later change of the same property overwrites the earlier one, so only the last
            // value is written.
            properties[property] = value;
        }

        /// <summary>Writes the annotation changes of a page to the document and forgets them.</summary>
        public static void SaveAnnotationChanges(string repositoryName, int documentId, int pageNumber, WebAccessSession session, ILFEntry entry)
        {
            // The given entry is used when it is a document; otherwise the document is opened from
            // the session's open entries.
            LFDocument document = (entry as LFDocument) ?? (LFDocument)session.OpenEntries.GetEntry(repositoryName, documentId, OpenOption.Default, ShortcutOption.Semantic);
            // Only this page's changes are written and removed; changes of other pages stay
            // pending.
            Apply(session.OpenEntries.GetChanges(repositoryName, documentId), document.Pages, pageNumber);
            session.ClearActivePages(repositoryName, documentId);
        }

        /// <summary>Writes the annotation changes made on one document to the copy saved as a new document.</summary>
        public static void SaveAnnotationChangesToNewDoc(string repositoryName, int documentId, int newDocumentId, int pageNumber, WebAccessSession session)
        {
            LFDocument copy = (LFDocument)session.OpenEntries.GetEntry(repositoryName, newDocumentId, OpenOption.Overwrite, ShortcutOption.Semantic);
            Apply(session.OpenEntries.GetChanges(repositoryName, documentId), copy.Pages, pageNumber);
            // Every pending change of the source document is dropped, including other pages', once
            // this page's are on the copy.
            session.OpenEntries.ClearChanges(repositoryName, documentId);
            session.ClearActivePages(repositoryName, newDocumentId);
        }

        static void Apply(IDictionary<string, object> changes, LFDocumentPages pages, int pageNumber)
        {
            // The "_" keeps pages apart: page 1 gives "1_", which the keys "12_5" of page 12 do
            // not match.
            string prefix = pageNumber + "_";
            // The keys are copied first because entries are removed inside the loop, and changing
            // a dictionary while enumerating its keys throws.
            foreach (string key in changes.Keys.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).ToList())
            {
                // Values that are not property dictionaries are skipped and left in place.
                Dictionary<string, string> properties = changes[key] as Dictionary<string, string>;
                if (properties == null)
                {
                    continue;
                }
                LFPage page = pages[pageNumber];
                // The rest of the key is the annotation ID, so "3_-2" gives -2; a non-numeric rest
                // throws.
                int id = int.Parse(key.Substring(prefix.Length), CultureInfo.InvariantCulture);
                ILFAnnotation annotation;
                if (id < 0)
                {
                    annotation = new LFLinkedAnnotation();
                    // A new annotation without a "Type" change gets type 0.
                    annotation.Type = (Annotation_Type)int.Parse(properties.ContainsKey("Type") ? properties["Type"] : "0", CultureInfo.InvariantCulture);
                    Set(annotation, properties);
                    page.AddAnnotation(annotation);
                }
                else
                {
                    annotation = (ILFAnnotation)page.GetAnnotationByID(id);
                    // A deleted annotation is removed and its other changed properties are
                    // ignored.
                    if (properties.ContainsKey("Deleted") && StringUtil.IsYesTrueOrOne(properties["Deleted"]))
                    {
                        page.RemoveAnnotation(annotation);
                    }
                    else
                    {
                        Set(annotation, properties);
                    }
                }
                page.Update();
                // A key is removed only after its page is updated; if anything throws, that key
                // and the ones after it stay pending.
                changes.Remove(key);
            }
        }

        static void Set(ILFAnnotation annotation, Dictionary<string, string> properties)
        {
            string value;
            if (properties.TryGetValue("Text", out value)) annotation.Text = value;
            if (properties.TryGetValue("Color", out value)) annotation.Color = int.Parse(value, CultureInfo.InvariantCulture);
            if (properties.TryGetValue("Rectangle", out value))
            {
                // Needs at least four comma-separated integers, e.g. "10,20,110,60"; parts after
                // the fourth are ignored.
                int[] sides = value.Split(',').Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                annotation.Rectangle = new LFRectangleClass { Left = sides[0], Top = sides[1], Right = sides[2], Bottom = sides[3] };
            }
            // Start and End apply only to linked annotations and are ignored on others.
            ILFLinkedAnnotation linked = annotation as ILFLinkedAnnotation;
            if (linked != null && properties.TryGetValue("Start", out value)) linked.Start = int.Parse(value, CultureInfo.InvariantCulture);
            if (linked != null && properties.TryGetValue("End", out value)) linked.End = int.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The rectangles of the words of the page text between two character offsets.</summary>
        public static LFRectangle[] getRectsFromStartEnd(LFPage page, int start, int end)
        {
            string text = page.Text.Text ?? "";
            LFWordLocations locations = page.WordLocations;
            List<LFRectangle> rectangles = new List<LFRectangle>();
            int word = 0, position = 0;
            // Words are runs of non-whitespace, counted until the text ends or the count reaches
            // the word locations.
            while (position < text.Length && word < locations.Count)
            {
                while (position < text.Length && char.IsWhiteSpace(text[position])) position++;
                int wordStart = position;
                while (position < text.Length && !char.IsWhiteSpace(text[position])) position++;
                if (position > wordStart)
                {
                    // The n-th word, counting from 1, takes locations[n].
                    word++;
                    // A word is kept when it overlaps [start, end): with start 5 and end 9, a word
                    // at offsets 3 to 6 counts and one starting at 9 does not.
                    if (wordStart < end && position > start)
                    {
                        rectangles.Add(locations[word]);
                    }
                }
            }
            return rectangles.ToArray();
        }

        /// <summary>The top-left corner of a rectangle of the page image in display pixels (96 dots per inch).</summary>
        public static RectangleInfo ConvertDisplayDPI(LFPage page, LFRectangle rectangle)
        {
            LFImage image = page.Image;
            // A resolution of 0 or less is treated as 96, leaving the value unscaled.
            int xdpi = image.XDotsPerInch > 0 ? image.XDotsPerInch : 96, ydpi = image.YDotsPerInch > 0 ? image.YDotsPerInch : 96;
            // Integer division truncates: Left 600 at 300 dpi gives 600 * 96 / 300 = 192.
            return new RectangleInfo { Left = rectangle.Left * 96 / xdpi, Top = rectangle.Top * 96 / ydpi };
        }

        /// <summary>A color setting ("#RRGGBB", "R,G,B" or a number) as a six-digit hex string.</summary>
        public static string GetHexString(string color)
        {
            if (string.IsNullOrEmpty(color))
            {
                // No setting gives the default color.
                return "FFFF00";
            }
            // Surrounding whitespace and any leading "#" are removed first.
            string value = color.Trim().TrimStart('#');
            string[] parts = value.Split(',');
            if (parts.Length == 3)
            {
                // Each part is taken as a decimal 0 to 255, so "255, 0, 128" gives "FF0080".
                return string.Concat(parts.Select(p => int.Parse(p.Trim(), CultureInfo.InvariantCulture).ToString("X2")));
            }
            int number;
            // Checked before the decimal case, so "123456" is read as hex RRGGBB, not as a number.
            if (value.Length == 6 && int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out number))
            {
                return value.ToUpperInvariant();
            }
            // Otherwise a decimal Win32 color with red in the low byte: 255 gives "FF0000".
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                Color c = ColorTranslator.FromWin32(number);
                return c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
            }
            return "FFFF00";
        }
    }
}
