// Stands in for LFSO91Lib's page objects (LFDocumentPages, LFPage, images, text, word locations,
// page statistics), electronic files and their read/write streams: the pages and files held by the
// entries of Store.cs. An image is kept as it was imported; a page without one reads as a blank PNG
// of the page size.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace LFSO91Lib
{
    public class ILFDocumentPages : ILFCollection, System.Collections.IEnumerable
    {
        internal ILFDocument Doc; internal List<SPage> P; internal HashSet<SPage> Marked = new HashSet<SPage>();
        internal ILFDocumentPages(ILFDocument doc, List<SPage> pages) : base(new object[0]) { Doc = doc; P = pages; Db = doc.Db; }
        public new int Count { get { return P.Count; } }
        public new LFPage this[int number] { get { if (number < 1 || number > P.Count) throw Err.Make(LFError.INVALID_PARAMETER, "The page selected is invalid."); return new LFPage(this, P[number - 1]); } }
        public new System.Collections.IEnumerator GetEnumerator() { return P.Select(p => new LFPage(this, p)).ToList().GetEnumerator(); }
        public object Document { get { return Doc; } }
        public LFDatabase Database { get { return Doc.Db; } }
        internal bool ReadOnly;
        void Writable() { if (ReadOnly) throw Err.Denied(); Doc.Need(Access_Right.WriteContent); Doc.CheckLock(); }

        public LFPage CreateNewPage(int pageNumber)
        {
            Writable();
            var p = new SPage { Id = Doc.R.NextId() };
            int at = pageNumber < 1 || pageNumber > P.Count ? P.Count : pageNumber - 1;
            P.Insert(at, p); Doc.Touch(); return new LFPage(this, p);
        }
        public void MarkPage(object page) { if (page is ILFPage) Marked.Add(((ILFPage)page).P); else MarkPageByIndex(Convert.ToInt32(page)); }
        public void MarkPageByIndex(int pageNumber) { if (pageNumber >= 1 && pageNumber <= P.Count) Marked.Add(P[pageNumber - 1]); }
        public void MarkAllPages() { foreach (var p in P) Marked.Add(p); }
        public void UnmarkAllPages() { Marked.Clear(); }
        public void DeleteMarkedPages()
        {
            Writable();
            var gone = P.Where(Marked.Contains).ToList();
            if (gone.Count > 0) LFRecycleBin.RecyclePages(Doc.Db, Doc.N, gone);
            P.RemoveAll(Marked.Contains); Marked.Clear(); Doc.Touch();
        }
        /// <summary>Copies the marked pages into target before page number position (past the end appends).</summary>
        public void CopyMarkedPages(int position, LFDocumentPages target) { Place(position, target, false); }
        public void MoveMarkedPages(int position, LFDocumentPages target) { Place(position, target, true); }
        void Place(int position, LFDocumentPages target, bool move)
        {
            target.Writable(); if (move) Writable();
            var sel = P.Where(Marked.Contains).ToList();
            int at = Math.Max(0, Math.Min(position - 1, target.P.Count));
            if (move)
            {
                at -= target.P.Take(at).Count(sel.Contains);
                P.RemoveAll(sel.Contains);
                target.P.InsertRange(Math.Min(at, target.P.Count), sel);
            }
            else target.P.InsertRange(at, sel.Select(p => p.Copy(Doc.R)));
            Marked.Clear(); Doc.Touch(); target.Doc.Touch();
        }
        public void Update() { Doc.Touch(); }
        public void LockObject(Lock_Type type) { Doc.LockObject(type); }
        public void UnlockObject() { Doc.UnlockObject(); }
    }
    public class LFDocumentPages : ILFDocumentPages { internal LFDocumentPages(ILFDocument doc, List<SPage> pages, int flags) : base(doc, pages) { } }

    public class LFPagePartLoadParams : ILFObject { internal Page_Part Parts; public void AddPagePart(Page_Part part) { Parts |= part; } }
    public class LFPagePartLoadParamsClass : LFPagePartLoadParams { }

    public class ILFPage : ILFObject
    {
        internal ILFDocumentPages Pages; internal SPage P;
        public string PageID { get { return P.Id.ToString(); } }
        public long ImageSize { get { return P.Image == null ? 0 : P.Image.Length; } }
        public long TextSize { get { return P.Text == null ? 0 : P.Text.Length; } }
        /// <summary>
        /// Does nothing in this stub, because every page part is always held in memory; the library
        /// loads the page parts named in the parameters from the server here.
        /// </summary>
        public void LoadPageParts(LFPagePartLoadParams parts) { }
        public int PageNumber { get { return Pages.P.IndexOf(P) + 1; } }
    }
    public class LFPage : ILFPage
    {
        internal LFPage(ILFDocumentPages pages, SPage p) { Pages = pages; P = p; Db = pages.Db; }
        public LFImage Image { get { return new LFImage(this); } }
        public LFText Text { get { return new LFText(this); } }
        public LFWordLocations WordLocations { get { return new LFWordLocations(this); } }
        public int get_AnnotationCount(Annotation_Type type) { return P.Anns.Count(a => a.Type == type); }
        public object get_Annotation(Annotation_Type type, int index) { return LFAnnotationFactory.Wrap(this, P.Anns.Where(a => a.Type == type).ElementAt(index - 1)); }
        public object GetAnnotationByID(int id)
        {
            var a = P.Anns.FirstOrDefault(x => x.Id == id); if (a == null) throw Err.NotFound(); return LFAnnotationFactory.Wrap(this, a);
        }
        public void RemoveAnnotation(object annotation) { Pages.Doc.Need(Access_Right.Annotate); P.Anns.Remove(((ILFAnnotation)annotation).A); }
        public void AddAnnotation(object annotation) { Pages.Doc.Need(Access_Right.Annotate); var a = ((ILFAnnotation)annotation).A; a.Id = Pages.Doc.R.NextId(); a.Creator = Db.User.Name; a.Created = a.Modified = DateTime.Now; P.Anns.Add(a); }
        public void Update() { P.Changed = DateTime.Now; Pages.Doc.Touch(); }
    }

    public class ILFImage : ILFObject
    {
        internal LFPage Page; internal SPage P { get { return Page.P; } }
        public bool IsEmpty { get { return P.Image == null; } }
        public int Width { get { return P.Width; } }
        public int Height { get { return P.Height; } }
        public int XDotsPerInch { get { return P.XDpi; } }
        public int YDotsPerInch { get { return P.YDpi; } }
        public int BitsPerPixel { get { return P.Bpp; } }
        public Rotation_Amount Rotation { get { return (Rotation_Amount)P.Rotation; } set { P.Rotation = (int)value; } }
        public string ETag { get { return P.Changed.Ticks.ToString("X"); } }
        public LFImageReadStream ReadStream { get { return new LFImageReadStream { Data = Bytes(P) }; } }
        public ILFImageWriteStream WriteStream { get { Page.Pages.Doc.Need(Access_Right.WriteContent); return new ILFImageWriteStream { Page = Page }; } }
        public void Update() { Page.Update(); }

        /// <summary>The stored image, or a blank white PNG of the page size when there is none.</summary>
        internal static byte[] Bytes(SPage p)
        {
            if (p.Image != null) return p.Image;
            using (var bmp = new Bitmap(Math.Max(1, p.Width / 4), Math.Max(1, p.Height / 4)))
            using (var g = Graphics.FromImage(bmp))
            using (var ms = new MemoryStream())
            {
                g.Clear(Color.White); bmp.Save(ms, ImageFormat.Png); return ms.ToArray();
            }
        }
        /// <summary>Stores image bytes and reads their size and resolution.</summary>
        internal static void Store(SPage p, byte[] data)
        {
            p.Image = data; p.Changed = DateTime.Now;
            try
            {
                using (var ms = new MemoryStream(data)) using (var img = System.Drawing.Image.FromStream(ms))
                {
                    p.Width = img.Width; p.Height = img.Height;
                    p.XDpi = Math.Max(1, (int)img.HorizontalResolution); p.YDpi = Math.Max(1, (int)img.VerticalResolution);
                    p.Bpp = System.Drawing.Image.GetPixelFormatSize(img.PixelFormat);
                }
            }
            catch (ArgumentException) { }
        }
    }
    public class LFImage : ILFImage { internal LFImage(LFPage page) { Page = page; Db = page.Db; } }

    public class ILFText : ILFObject
    {
        internal LFPage Page;
        public string Text { get { return Page.P.Text; } set { Page.Pages.Doc.Need(Access_Right.WriteContent); Page.P.Text = value ?? ""; Page.P.Words.Clear(); } }
        public object Document { get { return Page.Pages.Doc; } }
        IList<string> Words() { return Splitter.Words(Page.P.Text); }
        public int WordCount { get { return Words().Count; } }
        public LFWordClass get_Word(int index)
        {
            var words = Words(); var w = new LFWordClass { Text = words[index - 1] };
            if (index <= Page.P.Words.Count) { var s = Page.P.Words[index - 1]; w.Dimensions = new LFRectangleClass { Left = s.Left, Top = s.Top, Right = s.Right, Bottom = s.Bottom }; }
            return w;
        }
        public ILFTextWriteStream WriteStream { get { Page.Pages.Doc.Need(Access_Right.WriteContent); return new ILFTextWriteStream { Page = Page }; } }
        public void Update() { Page.Update(); }
    }
    public class LFText : ILFText { internal LFText(LFPage page) { Page = page; Db = page.Db; } }

    internal static class Splitter
    {
        public static IList<string> Words(string text) { return (text ?? "").Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries); }
    }

    public class ILFWord : ILFObject
    {
        public string Text { get; set; } = "";
        public string TrailingDelimiters { get; set; } = " ";
        public LFRectangle Dimensions { get; set; } = new LFRectangleClass();
    }
    public class LFWord : ILFWord { }
    public class LFWordClass : LFWord { }

    public class ILFRectangle : ILFObject { public int Left { get; set; } public int Top { get; set; } public int Right { get; set; } public int Bottom { get; set; } }
    public class LFRectangle : ILFRectangle { }
    public class LFRectangleClass : LFRectangle { }

    public class ILFWordLocations : ILFObject
    {
        internal LFPage Page; List<SWord> W { get { return Page.P.Words; } }
        public int Count { get { return W.Count; } }
        public LFRectangle this[int index] { get { var w = W[index - 1]; return new LFRectangleClass { Left = w.Left, Top = w.Top, Right = w.Right, Bottom = w.Bottom }; } }
        public void AppendLocation(LFRectangle r) { W.Add(new SWord { Left = r.Left, Top = r.Top, Right = r.Right, Bottom = r.Bottom }); }
        public void RemoveLocation(int index) { W.RemoveAt(index - 1); }
        public void Update() { Page.Update(); }
    }
    public class LFWordLocations : ILFWordLocations { internal LFWordLocations(LFPage page) { Page = page; Db = page.Db; } }

    public class ILFDocumentPageStats : ILFObject
    {
        public int PageCount { get; internal set; }
        public int ImageCount { get; internal set; }
        public int TextCount { get; internal set; }
        public int ThumbnailCount { get; internal set; }
        public int DeletedPageCount { get; internal set; }
    }
    public class LFDocumentPageStats : ILFDocumentPageStats
    {
        internal LFDocumentPageStats(IList<SPage> pages)
        {
            PageCount = pages.Count; ImageCount = pages.Count(p => p.Image != null); TextCount = pages.Count(p => !string.IsNullOrEmpty(p.Text)); ThumbnailCount = ImageCount;
        }
    }

    // ---- streams ----
    public class ILFReadStream : ILFObject
    {
        internal byte[] Data; int pos;
        public long DataLength { get { return Data == null ? 0 : Data.Length; } }
        public void Open() { pos = 0; }
        public void Close() { }
        /// <summary>Returns up to count bytes; an empty array at the end.</summary>
        public byte[] ReadData(int count)
        {
            if (Data == null) return new byte[0];
            int n = Math.Max(0, Math.Min(count, Data.Length - pos)); var b = new byte[n]; Array.Copy(Data, pos, b, 0, n); pos += n; return b;
        }
    }
    public class ILFElectFileReadStream : ILFReadStream { }
    public class LFElectFileReadStream : ILFElectFileReadStream { }
    public class LFImageReadStream : ILFReadStream { }

    public class ILFImageWriteStream : ILFObject
    {
        internal LFPage Page;
        public void Import(string path) { ILFImage.Store(Page.P, File.ReadAllBytes(path)); Page.Update(); }
        public void Write(object data) { ILFImage.Store(Page.P, (byte[])data); Page.Update(); }
    }
    public class ILFTextWriteStream : ILFObject
    {
        internal LFPage Page;
        public void Import(string path) { Page.P.Text = File.ReadAllText(path); Page.P.Words.Clear(); Page.Update(); }
    }

    public class ILFElectFileWriteStream : ILFObject
    {
        internal ILFDocument Doc; internal string MimeType; MemoryStream buffer;
        public void Open(long length) { buffer = new MemoryStream(); }
        public void Open() { buffer = new MemoryStream(); }
        public void Write(object data) { if (buffer == null) Open(); var b = (byte[])data; buffer.Write(b, 0, b.Length); }
        public void Import(string path)
        {
            buffer = new MemoryStream(File.ReadAllBytes(path));
            if (string.IsNullOrEmpty(Doc.N.Elect?.Extension)) Ext = Path.GetExtension(path).TrimStart('.');
        }
        internal string Ext;
        public void Close() { Update(); }
        public void Update()
        {
            if (buffer == null) return;
            Doc.Need(Access_Right.WriteContent); Doc.CheckLock();
            var e = Doc.N.Elect ?? new SElect();
            e.Data = buffer.ToArray(); e.Changed = DateTime.Now;
            if (Ext != null) e.Extension = Ext;
            if (MimeType != null) e.MimeType = MimeType;
            Doc.N.Elect = e; buffer = null; Doc.Touch();
        }
    }
    public class LFElectFileWriteStream : ILFElectFileWriteStream { }

    public class LFElectFileInfo : ILFObject { public long Size { get; internal set; } public string Path { get; internal set; } }

    public class ILFElectFile : ILFObject
    {
        internal ILFDocument Doc; internal SElect E { get { return Doc.N.Elect; } }
        string ext, mime;
        public bool IsEmpty { get { return E == null || E.Data == null; } }
        public string Extension { get { return ext ?? E?.Extension ?? ""; } set { ext = value?.TrimStart('.'); } }
        public string MimeType { get { return mime ?? E?.MimeType ?? ""; } set { mime = value; } }
        public LFElectFileInfo FileInfo { get { return new LFElectFileInfo { Size = E?.Data?.Length ?? 0, Path = Doc.FullPath + "." + Extension }; } }
        public LFElectFileReadStream ReadStream { get { Doc.Need(Access_Right.Read); return new LFElectFileReadStream { Data = E?.Data }; } }
        public LFElectFileWriteStream WriteStream { get { return new LFElectFileWriteStream { Doc = Doc, MimeType = mime, Ext = ext }; } }
        public void Update()
        {
            Doc.Need(Access_Right.WriteContent);
            if (Doc.N.Elect == null) Doc.N.Elect = new SElect();
            if (ext != null) Doc.N.Elect.Extension = ext;
            if (mime != null) Doc.N.Elect.MimeType = mime;
            Doc.Touch();
        }
        public void Delete()
        {
            Doc.Need(Access_Right.WriteContent); Doc.CheckLock();
            if (E != null && E.Data != null) LFRecycleBin.RecycleElect(Doc.Db, Doc.N);
            Doc.N.Elect = null; Doc.Touch();
        }
    }
    public class LFElectFile : ILFElectFile { internal LFElectFile(ILFDocument doc) { Doc = doc; Db = doc.Db; } }
}
