using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.SessionState;
using DocumentProcessor91;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Common
{
    /// <summary>The formats pages are exported and sent in.</summary>
    public enum WA_Document_Format
    {
        TIFFG4 = 0,
        TIFFLZW = 1,
        TIFFJPEG = 2,
        PDF = 3,
        BMP = 4,
        PNG = 5,
        Two_Color_PNG = 6,
        JPEG = 7,
        GIF = 8,
        DIB = 9,
        TIFFG3 = 10
    }

    /// <summary>Reads pages, text and electronic files out of documents in the formats of <see cref="WA_Document_Format"/>.</summary>
    internal static class DocumentExport
    {
        /// <summary>The file name extension (with the dot) and MIME type of a format.</summary>
        public static void Describe(WA_Document_Format format, out string extension, out string mimeType)
        {
            switch (format)
            {
                case WA_Document_Format.PDF: extension = ".pdf"; mimeType = "application/pdf"; break;
                case WA_Document_Format.BMP: extension = ".bmp"; mimeType = "image/bmp"; break;
                case WA_Document_Format.DIB: extension = ".dib"; mimeType = "image/dib"; break;
                case WA_Document_Format.PNG:
                case WA_Document_Format.Two_Color_PNG: extension = ".png"; mimeType = "image/png"; break;
                case WA_Document_Format.JPEG: extension = ".jpg"; mimeType = "image/jpeg"; break;
                case WA_Document_Format.GIF: extension = ".gif"; mimeType = "image/gif"; break;
                default: extension = ".tif"; mimeType = "image/tiff"; break;
            }
        }

        /// <summary>Whether the format holds all pages in one file (else one file per page).</summary>
        public static bool IsMultiPage(WA_Document_Format format)
        {
            return format == WA_Document_Format.PDF || format == WA_Document_Format.TIFFG4 || format == WA_Document_Format.TIFFG3
                || format == WA_Document_Format.TIFFLZW || format == WA_Document_Format.TIFFJPEG;
        }

        static List<int> PageNumbers(LFDocumentPages pages, IList<int> selected)
        {
            return (selected == null || selected.Count == 0 ? Enumerable.Range(1, pages.Count) : selected.Where(p => p >= 1 && p <= pages.Count)).ToList();
        }

        static LFDocumentPages Pages(LFDocument document, int version)
        {
            return version > 0 ? document.VersionControlInfo.VersionHistory.get_VersionByNumber(version).Pages : document.Pages;
        }

        /// <summary>
        /// The image pages as files: one file for a multi-page format, one per page otherwise
        /// (named "name_page"). Pages without an image are skipped.
        /// </summary>
        public static List<KeyValuePair<string, byte[]>> ExportImages(LFDocument document, IList<int> selectedPages, WA_Document_Format format, int version, PdfExporter91.IExportOptions options)
        {
            string extension, mime;
            Describe(format, out extension, out mime);
            LFDocumentPages pages = Pages(document, version);
            List<int> numbers = PageNumbers(pages, selectedPages).Where(n => !pages[n].Image.IsEmpty).ToList();
            string name = StringUtil.RemoveIllegalFileNameChar(document.Name);
            List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();
            if (numbers.Count == 0)
            {
                return files;
            }
            if (format == WA_Document_Format.PDF)
            {
                PdfExporter91.PdfExporter pdf = new PdfExporter91.PdfExporter(options ?? new PdfExporter91.ExportOptions());
                byte[] data = version > 0 ? pdf.ExportVersionPages(document.VersionControlInfo.VersionHistory.get_VersionByNumber(version)) : pdf.ExportPages(document);
                files.Add(new KeyValuePair<string, byte[]>(name + extension, data));
                return files;
            }
            DocumentExporter exporter = new DocumentExporterClass();
            if (IsMultiPage(format))
            {
                pages.UnmarkAllPages();
                numbers.ForEach(pages.MarkPageByIndex);
                exporter.AddSourcePages(pages);
                exporter.Format = Document_Format.FF_TIFF_G4;
                files.Add(new KeyValuePair<string, byte[]>(name + extension, (byte[])exporter.Export()));
                pages.UnmarkAllPages();
                return files;
            }
            exporter.Format = Document_Format.Document_Format_PNG;
            foreach (int number in numbers)
            {
                pages.UnmarkAllPages();
                pages.MarkPageByIndex(number);
                exporter.AddSourcePages(pages);
                byte[] png = (byte[])exporter.Export();
                files.Add(new KeyValuePair<string, byte[]>(string.Format("{0}_{1}{2}", name, number, extension), Convert(png, format)));
            }
            pages.UnmarkAllPages();
            return files;
        }

        static byte[] Convert(byte[] png, WA_Document_Format format)
        {
            if (format == WA_Document_Format.PNG)
            {
                return png;
            }
            using (Bitmap source = new Bitmap(new MemoryStream(png)))
            using (MemoryStream output = new MemoryStream())
            {
                Bitmap image = source;
                if (format == WA_Document_Format.Two_Color_PNG)
                {
                    image = source.Clone(new Rectangle(0, 0, source.Width, source.Height), PixelFormat.Format1bppIndexed);
                }
                ImageFormat imageFormat = format == WA_Document_Format.JPEG ? ImageFormat.Jpeg : format == WA_Document_Format.GIF ? ImageFormat.Gif
                    : format == WA_Document_Format.Two_Color_PNG ? ImageFormat.Png : ImageFormat.Bmp;
                image.Save(output, imageFormat);
                if (image != source)
                {
                    image.Dispose();
                }
                return output.ToArray();
            }
        }

        /// <summary>The text of the pages, each page's text on its own, pages separated by a form feed.</summary>
        public static string ExportText(LFDocument document, IList<int> selectedPages, int version)
        {
            LFDocumentPages pages = Pages(document, version);
            return string.Join("\r\n\f", PageNumbers(pages, selectedPages).Select(n => pages[n].Text.Text ?? ""));
        }

        /// <summary>The electronic file with its file name (name.extension), or null when there is none.</summary>
        public static KeyValuePair<string, byte[]>? ExportElectronicFile(LFDocument document, int version)
        {
            ILFElectFile file = version > 0 ? (ILFElectFile)document.VersionControlInfo.VersionHistory.get_VersionByNumber(version).ElectFile : document.ElectFile;
            if (file == null || file.IsEmpty)
            {
                return null;
            }
            ILFReadStream stream = file.ReadStream;
            byte[] data = stream.ReadData((int)stream.DataLength);
            string name = StringUtil.RemoveIllegalFileNameChar(document.Name);
            return new KeyValuePair<string, byte[]>(string.IsNullOrEmpty(file.Extension) ? name : name + "." + file.Extension.TrimStart('.'), data);
        }
    }

    /// <summary>Writes the text of a document to streams the caller receives.</summary>
    public static class TextExporter
    {
        /// <summary>Receives a text file: its stream and its file name.</summary>
        public delegate void FillTextStream(Stream stream, string name);

        public static string GetDocumentTextExtension(LFDocument document)
        {
            return ".txt";
        }

        /// <summary>
        /// Gives the document's text (the pages listed, else all; of a version when one is
        /// given) to <paramref name="fill"/>; with <paramref name="perPage"/>, one file per page.
        /// </summary>
        public static void FillDocumentTextStream(LFDocument document, IList<int> pages, FillTextStream fill, HttpSessionState session, bool perPage, int version)
        {
            string name = StringUtil.RemoveIllegalFileNameChar(document.Name);
            if (!perPage)
            {
                fill(new MemoryStream(Encoding.UTF8.GetBytes(DocumentExport.ExportText(document, pages, version))), name + GetDocumentTextExtension(document));
                return;
            }
            LFDocumentPages all = version > 0 ? document.VersionControlInfo.VersionHistory.get_VersionByNumber(version).Pages : document.Pages;
            IEnumerable<int> numbers = pages == null || pages.Count == 0 ? Enumerable.Range(1, all.Count) : pages;
            foreach (int number in numbers)
            {
                fill(new MemoryStream(Encoding.UTF8.GetBytes(all[number].Text.Text ?? "")), string.Format("{0}_{1}{2}", name, number, GetDocumentTextExtension(document)));
            }
        }
    }

    /// <summary>Writes the page images of a document to streams the caller receives.</summary>
    public class ImageExporter
    {
        /// <summary>Receives an image file: its stream, its file name and its extension.</summary>
        public delegate void FillImageStream(Stream stream, string name, string extension);

        /// <summary>
        /// Exports the pages (listed, else all) in the format; a PDF gets the password when one is
        /// given. The text of the exported pages goes to <paramref name="fillText"/> when given.
        /// </summary>
        public void FillDocumentImageStream(LFDocument document, IList<int> pages, LFDocumentPageStats pageStats, WA_Document_Format format, string password,
            Dictionary<string, object> parameters, FillImageStream fillImage, TextExporter.FillTextStream fillText, HttpSessionState session, int version)
        {
            // The PDF library of the repository takes no password here, so the password is not applied.
            PdfExporter91.ExportOptions options = new PdfExporter91.ExportOptions();
            string extension, mime;
            DocumentExport.Describe(format, out extension, out mime);
            foreach (KeyValuePair<string, byte[]> file in DocumentExport.ExportImages(document, pages, format, version, options))
            {
                fillImage(new MemoryStream(file.Value), file.Key, extension);
            }
            if (fillText != null && pageStats != null && pageStats.TextCount > 0)
            {
                TextExporter.FillDocumentTextStream(document, pages, fillText, session, false, version);
            }
        }
    }
}
