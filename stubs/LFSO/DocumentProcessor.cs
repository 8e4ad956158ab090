// Stands in for the document-processing COM libraries DocumentProcessor91 (page export to images,
// import of files, images and text, text extraction, watermark specifications), PdfExporter91
// (pages to PDF) and PdfImporter91 (PDF to pages), working on the pages of the LFSO91Lib stand-in.
// PDF reading and writing is handed to PdfPig; image conversion to System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using LFSO91Lib;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace DocumentProcessor91
{
    public enum Document_Format { Document_Format_PNG = 0, IMG_PNG = 0, FF_TIFF_G4 = 1, FF_TIFFJPEG_G4 = 2, ElectronicDocument = 3 }
    public enum Import_Page_Action { IPA_Overwrite = 0, IPA_Insert = 1 }
    public enum Text_Encoding { TE_UTF8 = 0 }

    internal static class Imaging
    {
        public static byte[] Convert(byte[] data, ImageFormat format, double scale = 1, int maxSide = 0)
        {
            using (var ms = new MemoryStream(data)) using (var img = Image.FromStream(ms))
            {
                double s = scale; if (maxSide > 0) s = Math.Min(s, (double)maxSide / Math.Max(img.Width, img.Height));
                using (var bmp = new Bitmap(img, Math.Max(1, (int)(img.Width * s)), Math.Max(1, (int)(img.Height * s))))
                using (var o = new MemoryStream()) { bmp.Save(o, format); return o.ToArray(); }
            }
        }
        public static bool IsPngOrJpeg(byte[] d) { return d.Length > 4 && ((d[0] == 0x89 && d[1] == 0x50) || (d[0] == 0xFF && d[1] == 0xD8)); }
        public static List<byte[]> Frames(string path)
        {
            var list = new List<byte[]>();
            using (var img = Image.FromFile(path))
            {
                int n = img.GetFrameCount(FrameDimension.Page);
                if (n <= 1) { list.Add(File.ReadAllBytes(path)); return list; }
                for (int i = 0; i < n; i++)
                {
                    img.SelectActiveFrame(FrameDimension.Page, i);
                    using (var bmp = new Bitmap(img)) using (var o = new MemoryStream()) { bmp.Save(o, ImageFormat.Png); list.Add(o.ToArray()); }
                }
            }
            return list;
        }
        public static string Mime(string ext)
        {
            switch ((ext ?? "").ToLowerInvariant())
            {
                case "pdf": return "application/pdf"; case "txt": return "text/plain"; case "htm": case "html": return "text/html";
                case "png": return "image/png"; case "jpg": case "jpeg": return "image/jpeg"; case "tif": case "tiff": return "image/tiff";
                case "doc": return "application/msword"; case "docx": return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case "xml": return "text/xml";
            }
            return "application/octet-stream";
        }
    }

    public class IDocumentExporter
    {
        internal List<SPage> Source = new List<SPage>(); internal ILFDocument Doc;
        public Document_Format Format { get; set; }
        /// <summary>In hundredths of a percent (10000 = full size).</summary>
        public int Scale { get; set; } = 10000;
        public bool Thumbnail { get; set; }
        public object SourceDocument { get { return Doc; } set { Doc = (ILFDocument)value; Source = Doc.N.Pages.ToList(); } }
        public void AddSourcePages(object pages)
        {
            var p = (ILFDocumentPages)pages; Doc = p.Doc;
            Source = p.Marked.Count > 0 ? p.P.Where(p.Marked.Contains).ToList() : p.P.ToList();
        }
        SPage First { get { if (Source.Count == 0) throw Err.Make(LFError.INVALID_PARAMETER, "The page selected is invalid."); return Source[0]; } }
        /// <summary>The first source page as PNG (scaled, or a thumbnail), the pages as TIFF, or the electronic file.</summary>
        public object Export()
        {
            switch (Format)
            {
                case Document_Format.ElectronicDocument:
                    if (Doc?.N.Elect?.Data == null) throw Err.Make(LFError.INVALID_PARAMETER, "The document has no electronic file.");
                    return Doc.N.Elect.Data;
                case Document_Format.Document_Format_PNG:
                    return Imaging.Convert(ILFImage.Bytes(First), ImageFormat.Png, Scale / 10000.0, Thumbnail ? 200 : 0);
                default:
                    return Tiff();
            }
        }
        byte[] Tiff()
        {
            var enc = ImageCodecInfo.GetImageEncoders().First(e => e.FormatID == ImageFormat.Tiff.Guid);
            using (var o = new MemoryStream())
            {
                Bitmap first = null; var p = new EncoderParameters(1);
                foreach (var page in Source)
                {
                    var bmp = new Bitmap(new MemoryStream(ILFImage.Bytes(page)));
                    if (first == null) { first = bmp; p.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.MultiFrame); first.Save(o, enc, p); }
                    else { p.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage); first.SaveAdd(bmp, p); }
                }
                if (first == null) throw Err.Make(LFError.INVALID_PARAMETER, "No pages to export.");
                p.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.Flush); first.SaveAdd(p);
                return o.ToArray();
            }
        }
        public void ExportToFile(string path) { File.WriteAllBytes(path, (byte[])Export()); }
        /// <summary>A page given by its number among the source pages or as a page object.</summary>
        SPage Page(object page) { return page is ILFPage ? ((ILFPage)page).P : Source[System.Convert.ToInt32(page) - 1]; }
        /// <summary>The page image's own size (turned with the page), whatever the scale.</summary>
        int Rotated(object page, bool w) { var p = Page(page); bool swap = p.Rotation == 90 || p.Rotation == 270; return w ^ swap ? p.Width : p.Height; }
        public int get_ImageWidth(object page) { return Rotated(page, true); }
        public int get_ImageHeight(object page) { return Rotated(page, false); }
        public int get_ImageXResolution(object page) { return Page(page).XDpi; }
        public int get_ImageYResolution(object page) { return Page(page).YDpi; }
    }
    public class DocumentExporter : IDocumentExporter { }
    public class DocumentExporterClass : DocumentExporter { }

    public class DocumentImporter
    {
        public object Document { get; set; }
        public int PageIndex { get; set; } = 1;
        public Import_Page_Action PageAction { get; set; } = Import_Page_Action.IPA_Insert;
        public Text_Encoding TextEncoding { get; set; }
        ILFDocument Doc { get { var d = Document as ILFDocument; if (d == null) throw Err.Make(LFError.INVALID_PARAMETER, "No document to import into."); d.Need(Access_Right.WriteContent); return d; } }
        internal static SPage PageAt(ILFDocument d, int index, Import_Page_Action action)
        {
            var pages = d.N.Pages; int i = Math.Max(1, index);
            if (action == Import_Page_Action.IPA_Overwrite && i <= pages.Count) return pages[i - 1];
            var p = new SPage { Id = d.R.NextId() }; pages.Insert(Math.Min(i - 1, pages.Count), p); return p;
        }
        public bool IsAnImageFile(string path) { try { using (Image.FromFile(path)) return true; } catch (Exception) { return false; } }
        public void ImportElectronicFile(string path)
        {
            var d = Doc; var ext = Path.GetExtension(path).TrimStart('.');
            d.N.Elect = new SElect { Data = File.ReadAllBytes(path), Extension = ext, MimeType = Imaging.Mime(ext) }; d.Touch();
        }
        /// <summary>One page per image frame; a single-frame image is stored as given.</summary>
        public void ImportImagesFromFile(string path)
        {
            var d = Doc; int i = PageIndex;
            foreach (var frame in Imaging.Frames(path)) ILFImage.Store(PageAt(d, i++, PageAction), frame);
            d.Touch();
        }
        public void ImportTextFromFile(string path)
        {
            var d = Doc; var p = PageAt(d, PageIndex, PageAction);
            p.Text = File.ReadAllText(path, System.Text.Encoding.UTF8); p.Words.Clear(); d.Touch();
        }
    }
    public class DocumentImporterClass : DocumentImporter { }

    public class TextExtractor
    {
        /// <summary>Puts the text of the document's electronic file (PDF or text) on its pages from pageIndex on.</summary>
        public void ExtractText(object document, int pageIndex, Import_Page_Action action)
        {
            var d = (ILFDocument)document; d.Need(Access_Right.WriteContent);
            var e = d.N.Elect; if (e?.Data == null) throw Err.Make(LFError.INVALID_PARAMETER, "The document has no electronic file.");
            var texts = new List<string>();
            if (e.Extension.Equals("pdf", StringComparison.OrdinalIgnoreCase) || e.MimeType == "application/pdf")
                using (var pdf = PdfDocument.Open(e.Data)) texts.AddRange(pdf.GetPages().Select(p => string.Join(" ", p.GetWords().Select(w => w.Text))));
            else if (e.MimeType.StartsWith("text") || e.Extension.Equals("txt", StringComparison.OrdinalIgnoreCase))
                texts.Add(System.Text.Encoding.UTF8.GetString(e.Data));
            else throw Err.Make(LFError.INVALID_PARAMETER, "Text cannot be extracted from ." + e.Extension + " files.");
            int i = pageIndex;
            foreach (var t in texts) { var p = DocumentImporter.PageAt(d, i++, action); p.Text = t; p.Words.Clear(); }
            d.Touch();
        }
    }
    public class TextExtractorClass : TextExtractor { }

    public class WatermarkSpecificationClass
    {
        public string Text { get; set; } = "";
        public int Rotation { get; set; }
        public int Span { get; set; } = 50;
        public int XPosition { get; set; } = 1;
        public int YPosition { get; set; } = 1;
        public void InitializeFromTag(object tag) { Text = ((ILFTag)tag).WatermarkText; }
    }
}

namespace PdfExporter91
{
    [Flags] public enum DocumentLayers { DOCUMENTLAYERS_IMAGE = 1, LAYER_PageContent = 1, DOCUMENTLAYERS_TEXT = 2, DOCUMENTLAYERS_ANNOTATIONS = 4, LAYER_PageAnnotations = 4, LAYER_FileAnnotations = 8 }
    public enum AnnotationOptions { ExportAnnotationsNone = 0, ANNOTATIONOPTIONS_VECTOR = 1, AO_ImportAnnotation = 1, ANNOTATIONOPTIONS_NONVECTOR = 2, AO_AppendText = 3 }
    public enum RedactionOptions { RO_BlackOut = 0, REDACTIONS_INCLUSIVE_REMAINING_PAGE = 0, RO_ImageRedactions = 1, REDACTIONS_UNREDACTED_IMAGE = 2 }
    public enum PdfConformances { PDFCONFOMRANCE_PDF = 0, PC_PDF_1_3 = 0, PDFCONFOMRANCE_PDFA_1 = 1, PC_PDFA1A = 1 }
    public enum MetaDataOptions { METADATAOPTIONS_ADD = 1, MDO_Extended = 2 }

    public class IExportOptions
    {
        internal DocumentLayers Layers = DocumentLayers.DOCUMENTLAYERS_IMAGE | DocumentLayers.DOCUMENTLAYERS_TEXT;
        internal AnnotationOptions Annotations; internal RedactionOptions Redactions; internal bool BlankOnEmpty = true; internal char BlackoutChar, BlackoutSpace;
        public void SetAnnotationOptions(AnnotationOptions o) { Annotations = o; }
        public void SetLayers(DocumentLayers l) { Layers = l; }
        /// <summary>
        /// The lossless, metadata and conformance settings are ignored by this stub, which always
        /// builds the same plain PdfPig output. The real exporter applies them to the PDF it
        /// writes.
        /// </summary>
        public void SetLossless(bool lossless) { }
        public void SetMetadataOptions(MetaDataOptions o) { }
        public void SetPdfConformance(PdfConformances c) { }
        public void SetRedactionOption(RedactionOptions o) { Redactions = o; }
        /// <summary>Redacted text is written with the first character (whitespace with the second); with '\0' it is left out.</summary>
        public void SetTextBlackoutCharacters(char character, char space) { BlackoutChar = character; BlackoutSpace = space; }
        public bool CreateBlankImageOnEmptyPDF { get { return BlankOnEmpty; } set { BlankOnEmpty = value; } }
    }
    public class ExportOptions : IExportOptions { }

    /// <summary>Writes pages to a PDF with PdfPig: each page's image at its size, its text as an invisible-free text layer below.</summary>
    public class PdfExporter
    {
        readonly IExportOptions options;
        public PdfExporter(IExportOptions options) { this.options = options ?? new ExportOptions(); }
        public byte[] ExportPages(object document) { var d = (ILFDocument)document; d.Need(Access_Right.Read); return Write(d.N.Pages); }
        public byte[] ExportVersionPages(object version) { var v = (ILFDocumentVersion)version; return Write(v.V.Pages); }
        byte[] Write(IList<SPage> pages)
        {
            var b = new PdfDocumentBuilder();
            var font = b.AddStandard14Font(Standard14Font.Helvetica);
            foreach (var p in pages)
            {
                double w = p.Width * 72.0 / Math.Max(1, p.XDpi), h = p.Height * 72.0 / Math.Max(1, p.YDpi);
                var page = b.AddPage(w, h);
                if ((options.Layers & DocumentLayers.DOCUMENTLAYERS_IMAGE) != 0 && (p.Image != null || options.BlankOnEmpty))
                {
                    var img = ILFImage.Bytes(p);
                    if (!DocumentProcessor91.Imaging.IsPngOrJpeg(img)) img = DocumentProcessor91.Imaging.Convert(img, System.Drawing.Imaging.ImageFormat.Png);
                    var rect = new PdfRectangle(0, 0, w, h);
                    if (img[0] == 0xFF) page.AddJpeg(img, rect); else page.AddPng(new MemoryStream(img), rect);
                }
                if ((options.Layers & DocumentLayers.DOCUMENTLAYERS_TEXT) != 0 && !string.IsNullOrEmpty(p.Text))
                {
                    double y = h - 14;
                    foreach (var line in Redact(p).Replace("\r", "").Split('\n'))
                    {
                        if (y < 10) break;
                        var safe = new string(line.Where(c => c >= ' ' && c < 127).ToArray());
                        if (safe.Length > 0) page.AddText(safe, 10, new PdfPoint(10, y), font);
                        y -= 12;
                    }
                }
            }
            return b.Build();
        }
        /// <summary>The page's text with what its redactions cover blacked out (or left out).</summary>
        string Redact(SPage p)
        {
            var text = p.Text.ToCharArray(); var keep = new bool[text.Length];
            for (int i = 0; i < keep.Length; i++) keep[i] = true;
            foreach (var a in p.Anns.Where(a => a.Type == Annotation_Type.ANN_REDACTION && a.Start >= 0))
                for (int i = a.Start; i < Math.Min(a.End, text.Length); i++)
                {
                    if (options.BlackoutChar == '\0') keep[i] = false;
                    else if (text[i] != '\n' && text[i] != '\r') text[i] = char.IsWhiteSpace(text[i]) ? options.BlackoutSpace : options.BlackoutChar;
                }
            return new string(text.Where((c, i) => keep[i]).ToArray());
        }
    }
}

namespace PdfImporter91
{
    public enum PDFDisplayContent { PDC_Document = 0, PDC_PdfDoc = 1 }

    public class PdfImportOptions
    {
        internal bool Images = true, Text = true, Edoc, Pages = true; internal int Resolution = 200;
        public void SetDisplayContent(PDFDisplayContent c) { }
        /// <summary>
        /// This stub never imports annotations, whatever is passed. The real importer brings them
        /// in when this is on.
        /// </summary>
        public void SetImportAnnots(bool on) { }
        public void SetImportImages(bool on) { Images = on; }
        public void SetImportText(bool on) { Text = on; }
        public void SetImportPDFEdoc(bool on) { Edoc = on; }
        public void SetImportPDFPages(bool on) { Pages = on; }
        /// <summary>
        /// Images keep their colour in this stub. The real importer turns them to black and white
        /// when this is on.
        /// </summary>
        public void SetMonochrome(bool on) { }
        public void SetResolution(int dpi) { Resolution = dpi; }
        /// <summary>
        /// This stub ignores both passwords, so a protected PDF is opened without them. The real
        /// importer uses them to open it.
        /// </summary>
        public void SetOwnerPassword(string password) { }
        public void SetUserPassword(string password) { }
    }

    /// <summary>Reads a PDF with PdfPig into pages: the page's single embedded image (or a blank image of the page size) and its text.</summary>
    public class PdfImporter
    {
        readonly PdfImportOptions o;
        public PdfImporter(PdfImportOptions options) { o = options ?? new PdfImportOptions(); }
        public void ImportPDFFile(string path, object document)
        {
            var d = (ILFDocument)document; d.Need(Access_Right.WriteContent);
            var data = File.ReadAllBytes(path);
            if (o.Pages)
                using (var pdf = PdfDocument.Open(data))
                    foreach (var pg in pdf.GetPages())
                    {
                        var p = new SPage { Id = d.R.NextId(), XDpi = o.Resolution, YDpi = o.Resolution, Width = (int)(pg.Width / 72 * o.Resolution), Height = (int)(pg.Height / 72 * o.Resolution) };
                        if (o.Images)
                        {
                            var imgs = pg.GetImages().ToList(); byte[] png;
                            if (imgs.Count == 1 && imgs[0].TryGetPng(out png)) ILFImage.Store(p, png);
                            else if (imgs.Count == 1 && imgs[0].RawBytes.Length > 2 && imgs[0].RawBytes[0] == 0xFF && imgs[0].RawBytes[1] == 0xD8) ILFImage.Store(p, imgs[0].RawBytes.ToArray());
                        }
                        if (o.Text) p.Text = string.Join(" ", pg.GetWords().Select(w => w.Text));
                        d.N.Pages.Add(p);
                    }
            if (o.Edoc) d.N.Elect = new SElect { Data = data, Extension = "pdf", MimeType = "application/pdf" };
            d.Touch();
        }
    }
}
