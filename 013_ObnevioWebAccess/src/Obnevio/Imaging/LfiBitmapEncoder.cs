using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;

namespace Obnevio.Imaging
{
    /// <summary>
    /// The file formats a bitmap can be encoded in.
    /// </summary>
    public enum LfiContainerFormat
    {
        Png
    }

    /// <summary>
    /// One image of an encoded file.
    /// </summary>
    public class LfiBitmapFrame
    {
        public LfiBitmapFrame(LfiBitmapSource source)
        {
            Source = source;
        }

        internal LfiBitmapSource Source { get; private set; }
    }

    /// <summary>
    /// Encodes bitmaps in a file format; a PNG holds the first frame.
    /// </summary>
    public class LfiBitmapEncoder
    {
        private readonly LfiContainerFormat m_format;

        public LfiBitmapEncoder(LfiContainerFormat format)
        {
            m_format = format;
            Frames = new List<LfiBitmapFrame>();
        }

        public List<LfiBitmapFrame> Frames { get; set; }

        public void Save(Stream stream)
        {
            Frames[0].Source.Bitmap.Save(stream, ImageFormat.Png);
        }

        /// <summary>
        /// Writes the encoded image over the start of the buffer; throws when it does not fit.
        /// </summary>
        public void Save(byte[] buffer)
        {
            using (MemoryStream stream = new MemoryStream(buffer, true))
            {
                Save(stream);
            }
        }
    }
}
