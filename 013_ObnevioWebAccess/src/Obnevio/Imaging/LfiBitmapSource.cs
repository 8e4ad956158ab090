using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Obnevio.Imaging
{
    /// <summary>
    /// A decoded bitmap (over System.Drawing). Width and Height are in device-independent units
    /// of 1/96 inch, PixelWidth and PixelHeight in pixels.
    /// </summary>
    public abstract class LfiBitmapSource : IDisposable
    {
        private Bitmap m_bitmap;

        internal Bitmap Bitmap
        {
            get
            {
                if (m_bitmap == null)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                return m_bitmap;
            }
            set { m_bitmap = value; }
        }

        public int PixelWidth
        {
            get { return Bitmap.Width; }
        }

        public int PixelHeight
        {
            get { return Bitmap.Height; }
        }

        public double DpiX
        {
            get { return Bitmap.HorizontalResolution; }
        }

        public double DpiY
        {
            get { return Bitmap.VerticalResolution; }
        }

        public double Width
        {
            get { return PixelWidth * 96.0 / DpiX; }
        }

        public double Height
        {
            get { return PixelHeight * 96.0 / DpiY; }
        }

        public void Dispose()
        {
            if (m_bitmap != null)
            {
                m_bitmap.Dispose();
                m_bitmap = null;
            }
        }

        /// <summary>
        /// A 32-bit copy of the bitmap with the same resolution, for drawing into.
        /// </summary>
        internal static Bitmap NewCanvas(Bitmap like, int width, int height)
        {
            Bitmap canvas = new Bitmap(Math.Max(1, width), Math.Max(1, height), PixelFormat.Format32bppArgb);
            canvas.SetResolution(like.HorizontalResolution, like.VerticalResolution);
            return canvas;
        }
    }

    /// <summary>
    /// A bitmap decoded from encoded image data (PNG, BMP, GIF, JPEG, TIFF).
    /// </summary>
    public class LfiWriteableBitmap : LfiBitmapSource
    {
        public LfiWriteableBitmap(byte[] data)
            : this(new MemoryStream(data))
        {
        }

        public LfiWriteableBitmap(Stream stream)
        {
            // decoded into a bitmap of its own, so the stream may be closed afterwards
            using (Image image = Image.FromStream(stream))
            {
                Bitmap copy = NewCanvas((Bitmap)image, image.Width, image.Height);
                using (Graphics g = Graphics.FromImage(copy))
                {
                    g.DrawImage(image, 0, 0, image.Width, image.Height);
                }
                Bitmap = copy;
            }
        }
    }

    /// <summary>
    /// How a bitmap is resampled when it is resized.
    /// </summary>
    public enum LfiResizeOptions
    {
        None,
        DefaultQualityResize,
        HighQuality
    }

    /// <summary>
    /// The source bitmap scaled to a new size in pixels; the resolution stays.
    /// </summary>
    public class LfiResizedBitmap : LfiBitmapSource
    {
        public LfiResizedBitmap(LfiBitmapSource source, double width, double height, LfiResizeOptions options)
        {
            Bitmap canvas = NewCanvas(source.Bitmap, (int)Math.Round(width), (int)Math.Round(height));
            using (Graphics g = Graphics.FromImage(canvas))
            {
                g.InterpolationMode = options == LfiResizeOptions.HighQuality ? InterpolationMode.HighQualityBicubic
                    : options == LfiResizeOptions.None ? InterpolationMode.NearestNeighbor : InterpolationMode.Bilinear;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                using (ImageAttributes edges = new ImageAttributes())
                {
                    // keeps the border pixels from blending with the outside
                    edges.SetWrapMode(WrapMode.TileFlipXY);
                    g.DrawImage(source.Bitmap, new Rectangle(0, 0, canvas.Width, canvas.Height), 0, 0, source.PixelWidth, source.PixelHeight, GraphicsUnit.Pixel, edges);
                }
            }
            Bitmap = canvas;
        }
    }

    /// <summary>
    /// How a bitmap is resampled when it is rotated.
    /// </summary>
    public enum LfiRotationOptions
    {
        DefaultQualityRotation
    }

    /// <summary>
    /// The source bitmap turned clockwise by an angle in degrees. Quarter turns are exact; other
    /// angles give the bounding box of the turned bitmap, transparent around it.
    /// </summary>
    public class LfiRotatedBitmap : LfiBitmapSource
    {
        public LfiRotatedBitmap(LfiBitmapSource source, double angle, LfiRotationOptions options)
        {
            angle = ((angle % 360) + 360) % 360;
            Bitmap rotated = (Bitmap)source.Bitmap.Clone();
            if (angle % 90 == 0)
            {
                rotated.RotateFlip(angle == 90 ? RotateFlipType.Rotate90FlipNone : angle == 180 ? RotateFlipType.Rotate180FlipNone
                    : angle == 270 ? RotateFlipType.Rotate270FlipNone : RotateFlipType.RotateNoneFlipNone);
                Bitmap = rotated;
                return;
            }

            double radians = angle * Math.PI / 180;
            double cos = Math.Abs(Math.Cos(radians)), sin = Math.Abs(Math.Sin(radians));
            int width = (int)Math.Ceiling(rotated.Width * cos + rotated.Height * sin);
            int height = (int)Math.Ceiling(rotated.Width * sin + rotated.Height * cos);
            Bitmap canvas = NewCanvas(rotated, width, height);
            using (Graphics g = Graphics.FromImage(canvas))
            {
                g.InterpolationMode = InterpolationMode.Bilinear;
                g.TranslateTransform(width / 2f, height / 2f);
                g.RotateTransform((float)angle);
                g.DrawImage(rotated, -rotated.Width / 2f, -rotated.Height / 2f, rotated.Width, rotated.Height);
            }
            rotated.Dispose();
            Bitmap = canvas;
        }
    }
}
