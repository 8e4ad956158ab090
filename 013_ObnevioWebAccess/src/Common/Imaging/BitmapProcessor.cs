using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Common.Imaging
{
    /// <summary>
    /// Cuts a rectangle out of a cached page image, resizes it and encodes it as PNG.
    /// </summary>
    public class BitmapProcessor : IDisposable
    {
        private Bitmap m_bitmap;
        private int m_cropPadding;

        public int imgWidth
        {
            get { return m_bitmap.Width; }
        }

        public int imgHeight
        {
            get { return m_bitmap.Height; }
        }

        /// <summary>
        /// Pixels added on each side of the rectangles cut later (kept within the image).
        /// </summary>
        public void SetCropPadding(int padding)
        {
            m_cropPadding = padding;
        }

        /// <summary>
        /// Loads the whole image.
        /// </summary>
        public void LoadBitmapRectFromPath(WebAccessSession session, string path, int entryId)
        {
            LoadBitmapRectFromPath(session, path, 0, Rectangle.Empty);
        }

        /// <summary>
        /// Loads the part of the image within the rectangle (the whole image when it is empty).
        /// </summary>
        public void LoadBitmapRectFromPath(WebAccessSession session, string path, int pageNumber, Rectangle rect)
        {
            using (Bitmap source = new Bitmap(path))
            {
                Rectangle whole = new Rectangle(0, 0, source.Width, source.Height);
                if (rect.IsEmpty)
                {
                    rect = whole;
                }
                else
                {
                    rect.Inflate(m_cropPadding, m_cropPadding);
                    rect.Intersect(whole);
                    if (rect.IsEmpty)
                    {
                        throw new ArgumentOutOfRangeException("rect");
                    }
                }
                Replace(source.Clone(rect, PixelFormat.Format32bppArgb));
            }
        }

        /// <summary>
        /// Scales the image to the size given in pixels, smoothly when asked.
        /// </summary>
        public void Resize(int width, int height, bool highQuality)
        {
            Bitmap resized = new Bitmap(Math.Max(1, width), Math.Max(1, height), PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(resized))
            {
                g.InterpolationMode = highQuality ? InterpolationMode.HighQualityBicubic : InterpolationMode.NearestNeighbor;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.DrawImage(m_bitmap, 0, 0, resized.Width, resized.Height);
            }
            Replace(resized);
        }

        /// <summary>
        /// The image as PNG.
        /// </summary>
        public byte[] GetData()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                m_bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        public void Dispose()
        {
            Replace(null);
        }

        private void Replace(Bitmap bitmap)
        {
            if (m_bitmap != null)
            {
                m_bitmap.Dispose();
            }
            m_bitmap = bitmap;
        }
    }
}
