using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Obnevio.WebAccess.Common.Imaging
{
    /// <summary>
    /// The picture shown for a signature that has no image: the text, centred on white.
    /// </summary>
    public static class NoSignatureImageHandler
    {
        public static byte[] GetNoImageBitmapBytes(string text, bool drawBorder)
        {
            // 200 × 60 pixels. The text wraps and clips within that box.
            using (Bitmap bitmap = new Bitmap(200, 60))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 10))
            using (StringFormat centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            using (MemoryStream stream = new MemoryStream())
            {
                g.Clear(Color.White);
                g.DrawString(text, font, Brushes.Gray, new RectangleF(0, 0, bitmap.Width, bitmap.Height), centred);
                if (drawBorder)
                {
                    // Width - 1 and Height - 1 keep the right and bottom edges of the border
                    // inside the bitmap.
                    g.DrawRectangle(Pens.Gray, 0, 0, bitmap.Width - 1, bitmap.Height - 1);
                }
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
