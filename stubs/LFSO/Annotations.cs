// Stands in for LFSO91Lib's page annotations (highlights, redactions, sticky notes, stamps,
// bitmaps, attachments), each with the user who added it and when it was added and last changed,
// and the repository's stamps.
using System;
using System.Linq;

namespace LFSO91Lib
{
    /// <summary>
    /// Wraps stored annotation records: the factory picks the stamp, bitmap or attachment class by
    /// type, any other type as text-linked, and ties each to its page and database. Most setters
    /// also set the modified time, Update calls the page's Update, and a stamp with no data of its
    /// own takes the data of the repository stamp with its id.
    /// </summary>
    internal static class LFAnnotationFactory
    {
        public static ILFAnnotation Wrap(LFPage page, SAnnotation a)
        {
            ILFAnnotation x;
            switch (a.Type)
            {
                case Annotation_Type.ANN_STAMP: x = new LFStampAnnotation(); break;
                case Annotation_Type.ANN_BITMAP: x = new LFBitmapAnnotation(); break;
                case Annotation_Type.ANN_ATTACHMENT: x = new LFAttachmentAnnotation(); break;
                default: x = new LFLinkedAnnotation(); break;
            }
            x.A = a; x.Page = page; x.Db = page.Db; return x;
        }
    }

    public class ILFAnnotation : ILFObject
    {
        internal SAnnotation A = new SAnnotation(); internal LFPage Page;
        public int ID { get { return A.Id; } }
        public Annotation_Type Type { get { return A.Type; } set { A.Type = value; } }
        public int Color { get { return A.Color; } set { A.Color = value; A.Modified = DateTime.Now; } }
        public string Text { get { return A.Text; } set { A.Text = value ?? ""; A.Modified = DateTime.Now; } }
        public LFRectangle Rectangle { get { return new LFRectangleClass { Left = A.Left, Top = A.Top, Right = A.Right, Bottom = A.Bottom }; } set { A.Left = value.Left; A.Top = value.Top; A.Right = value.Right; A.Bottom = value.Bottom; A.Modified = DateTime.Now; } }
        /// <summary>The user whose connection added the annotation to its page, and when it was added and last changed.</summary>
        public string CreatorName { get { return A.Creator; } }
        public DateTime CreationTime { get { return A.Created; } }
        public DateTime LastModifiedTime { get { return A.Modified; } }
        public void Update() { Page?.Update(); }
    }
    /// <summary>An annotation linked to text (highlight, redaction, strike-out): Start/End are text offsets.</summary>
    public class ILFLinkedAnnotation : ILFAnnotation
    {
        public int Start { get { return A.Start; } set { A.Start = value; A.Modified = DateTime.Now; } }
        public int End { get { return A.End; } set { A.End = value; A.Modified = DateTime.Now; } }
        public int RectangleCount { get { return A.Right > A.Left ? 1 : 0; } }
    }
    public class LFLinkedAnnotation : ILFLinkedAnnotation { }
    public class LFStampAnnotation : ILFAnnotation { public object Data { get { return A.Data ?? Page.Db.R.Stamps.FirstOrDefault(s => s.Id == A.StampId)?.Data; } } }
    public class LFBitmapAnnotation : ILFAnnotation { public object Bitmap { get { return A.Data; } set { A.Data = (byte[])value; } } }
    public class LFAttachmentAnnotation : ILFAnnotation
    {
        public string Filename { get { return A.Filename; } set { A.Filename = value; } }
        public string MimeType { get { return A.MimeType; } set { A.MimeType = value; } }
        public object ReadStream { get { return new LFElectFileReadStream { Data = A.Data }; } }
    }

    public class LFCommonStamp : ILFObject
    {
        internal SStamp S;
        public int ID { get { return S.Id; } }
        public string Name { get { return S.Name; } }
        public object Data { get { return S.Data; } }
    }
}
