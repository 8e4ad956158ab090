using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Obnevio.WebAccess.Common.Util;
using System.Drawing.Imaging;

namespace Obnevio.WebAccess {
    /// <summary>
    /// This class will create a sticky note image of the specified color.  The original sticky note image is a palettized BMP which is
    /// 255*alpha + background*(1-alpha) pixels white and while pixels black.  This version of the sticky note image manipulates the palettized
    /// colors such that the sticky note becomes its desired color while preserving the alpha relationship between the sticky note and its
    /// background.
    /// The sticky note has been exported into a BMP of 8-bits per pixel (bpp).  We make 255 variations of colors from the original image
    /// by varying the red, green and blue components of the original.  This creates a unique palette which can be used to color the image in
    /// the desired way (maintaing the original image's alpha value per pixel).
    /// </summary>

    public class StickyNoteImage : WebAccessPage {
        protected string m_hexcolor;
        /// <summary>
        /// Override the OnLoad event of the page.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            Response.ContentType = "image/gif";

            Response.Expires = 0;
            ProcessQueryString();
            GenerateStickyNoteImage(Response.OutputStream); //This will write the sticky note image with the given color to the output stream for the webrequest
        }

        /// <summary>
        ///  Extract the hexadecimal color representation from the query string of the HttpRequest
        /// </summary>
        protected void ProcessQueryString() {
            m_hexcolor = HttpContext.Current.Request.QueryString["color"];
        }

        /// <summary>
        /// This function will generate the sticky note image with the given URL and output the result to the output stream of the HttpRequest to
        /// display in a web page.
        /// </summary>
        /// <param name="output">A stream containing the resulting image</param>
        private void GenerateStickyNoteImage(Stream output) {
            //Get the path for the location of the stickies folder containing all available colors of sticky notes.
            string stickiesFolder = Page.MapPath("~/Assets/images/stickies");

            // The colour must start with six hex digits, RRGGBB, with no "#". Example: "FFCC00"
            // gives 255, 204, 0. Characters after the sixth are ignored.
            int red = int.Parse(m_hexcolor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            int green = int.Parse(m_hexcolor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            int blue = int.Parse(m_hexcolor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            System.Drawing.Image outputimage = GetMaskedImage(stickiesFolder + "\\base.bmp", red, green, blue);
            // A failed save to the stickies folder is ignored, and the image is still written to
            // the response.
            try {
                //Save the sticky note for future use.
                outputimage.Save(Path.Combine(stickiesFolder, m_hexcolor.Substring(0, 6) + ".gif"), ImageFormat.Gif);
            } catch (Exception) //if the save fails and an exception is thrown, the user must not have privileges to save the file
            {
            }

            outputimage.Save(output, System.Drawing.Imaging.ImageFormat.Gif);
            outputimage.Dispose();
        }

        /// <summary>
        /// Each output channel is ALPHA*base + (1-ALPHA)*chosen, truncated. Example: a base of 200
        /// and a chosen value of 100 give 0.4*200 + 0.6*100 = 140.
        /// </summary>
        protected double ALPHA = 0.40; //This represents the alpha of the original stickynote image.  We guessed that the value was around 40% and performed various.
        // We can adjust this value (between 0 and 1) to tweak the alpha of the sticky notes.  We discovered that using 40% produced the cleanest colors.
        private int WHITE = int.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber); //the hexadecimal representation of WHITE (16777215)
        protected Color TRANSPARENT = Color.FromArgb(0, 255, 255, 255);

        /// <summary>
        /// This function converts the exported image into a palettized BMP and creates the appropriate version to use for the desired color.
        /// </summary>
        /// <param name="location">address for where the base.bmp is stored on the disk.  base.bmp is a 255 alpha exported image representing white (with alpha) on white</param>
        /// <param name="red">The desired red from 0 to 255</param>
        /// <param name="green">The desired green component from 0 to 255</param>
        /// <param name="blue">The desired blue component from 0 to 255</param>
        /// <returns>The output image with the desired color</returns>
        private System.Drawing.Image GetMaskedImage(string location, int red, int green, int blue) {
            //Open a stream for the base.bmp and load the bytes from base.bmp into a bitmap.
            FileStream fs = new FileStream(location, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] data = new byte[fs.Length];

            fs.Read(data, 0, (int)fs.Length);
            fs.Close();
            // The bytes are copied into memory because GDI+ needs the source stream open for the
            // image's lifetime. This lets the file close at once.
            MemoryStream polystream = new MemoryStream(data);
            System.Drawing.Image img = System.Drawing.Image.FromStream(polystream);

            Bitmap bmp = (Bitmap)img;
            int width = img.Width;
            int height = img.Height;


            //Create an indexed-color bitmap which will contain the original exported image in the BMP indexes we specify.
            //The output image starts out black to white with 255 alpha and ends up our desired color and the same alpha.
            Bitmap bmp2 = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

            ColorPalette pal = bmp2.Palette;



            Dictionary<int, int> colors = new Dictionary<int, int>();
            //We specify indexes 0-255, the first entirely transparent so we have room for extra transparent colors
            pal.Entries[0] = TRANSPARENT; //This is an entirely transparent value used in under-exposed areas.
            // Pure white pixels all share index 0 and come out transparent.
            colors.Add(WHITE, 0); //To save space for other entries, we only use white + alpha (we reuse 255 * ALPHA times to create stickynote+background-alpha palette entries)
            int nextEntry = 1;

            //Lock bits to write into the palette
            Rectangle rect = new Rectangle(0, 0, width, height);
            System.Drawing.Imaging.BitmapData outBmpData = bmp2.LockBits(rect,
            System.Drawing.Imaging.ImageLockMode.WriteOnly, bmp2.PixelFormat);

            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    //This is the color of the exported image
                    Color c = bmp.GetPixel(x, y);
                    

                    int r = c.R, g = c.G, b = c.B; //The color components of the exported image
                    // Packs the pixel into a 24-bit key. Example: (255,255,255) gives 16777215,
                    // which equals WHITE.
                    int ind = r * 256 * 256 + g * 256 + b;
                    Color color = TRANSPARENT;
                    //If the white value of the exported image isn't completely transparent, overlay the image using ALPHA over the desired color.
                    if (ind != WHITE) {
                        //Convert (r,g,b) into 255 different variations per color component because that's how many #'s are available between 1 and 255 in the BMP.
                        // - Use alpha equation color1*ALPHA + color2*(1-ALPHA) per color component to separate the alpha values calculated for the exported image
                        //from the given background color we proposed when setting GetMaskedImage(...)
                        int newred = (int)(ALPHA * r + (1.0 - ALPHA) * red);
                        int newgreen = (int)(ALPHA * g + (1.0 - ALPHA) * green);
                        int newblue = (int)(ALPHA * b + (1.0 - ALPHA) * blue);
                        Color newcolor = Color.FromArgb(newred, newgreen, newblue);
                        // The key is recomputed from the blended colour, so source colours that
                        // blend to the same result share one palette index. Truncation keeps any
                        // non-white pixel's key below WHITE.
                        ind = newred * 256 * 256 + newgreen * 256 + newblue;
                        color = newcolor;
                    }
                    int colorIndex;
                    //If we've already used the color as a BMP index, reuse it, otherwise add it to the list.
                    if (colors.ContainsKey(ind)) {
                        colorIndex = colors[ind];
                    } else {
                        //This is a new color, so increment the colors used index
                        colorIndex = nextEntry;
                        // The palette holds 256 entries. base.bmp must therefore yield at most 255
                        // distinct blended colours; one more would index past the palette and
                        // throw.
                        pal.Entries[colorIndex] = color; //setting this value of the new palette
                        colors.Add(ind, colorIndex); //Mark that we have this value
                        nextEntry++; //Increment so it is the next available entry.

                    }

                    // Each index is one byte per pixel, and rows are offset by Stride to skip row
                    // padding.
                    Marshal.WriteByte(outBmpData.Scan0, outBmpData.Stride * y + x,
                System.Convert.ToByte(colorIndex));
                }
            }
            //Set the palette and write the indexes
            bmp2.UnlockBits(outBmpData);
            // The palette is a copy and must be assigned back after editing.
            bmp2.Palette = pal;


            // bmp is the same object as img, so neither may be used past this point.
            img.Dispose();
            polystream.Close();
            return bmp2;

        }


    }
}
