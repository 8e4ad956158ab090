/*
 * Draws an image centered in an activity adornment's bounds, optionally over a filled background
 * and inside a border whose colors depend on whether the adornment is hot. AdornmentOptions holds
 * the normal and hot colors and the border thickness, and decides whether each of those parts is
 * drawn. Draw scales the image by the activity's zoom level, except in compact layout, and
 * switches to the separate large image at zoom 2 if one is set. The adornment owns both images and
 * disposes them along with itself.
 */
namespace Obnevio.Workflow.UI.Adornments
{
    using Obnevio.Workflow.ComponentModel;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class ImageAdornment : AdornmentBase
    {
        private Image image;
        private Image largeImage;
        private AdornmentOptions options;

        public ImageAdornment(IActivityUI activity) : this(activity, null, null)
        {
        }

        public ImageAdornment(IActivityUI activity, Image image) : this(activity, image, null)
        {
        }

        public ImageAdornment(IActivityUI activity, Image image, AdornmentOptions options) : this(activity, image, null, options)
        {
        }

        /// <summary>
        /// The assignments go through the virtual properties, so overrides in derived classes run
        /// during construction; Options may be null, in which case Draw paints only the image.
        /// </summary>
        public ImageAdornment(IActivityUI activity, Image image, Image largeImage, AdornmentOptions options) : base(activity)
        {
            this.Image = image;
            this.LargeImage = largeImage;
            this.Options = options;
        }

        /// <summary>
        /// Images passed in are disposed here, so a caller must not share them with other owners or
        /// use them afterwards; only the backing fields are disposed, so an override of Image that
        /// never stores into them leaves its own images alone.
        /// </summary>
        public override void Dispose()
        {
            if (this.image != null)
            {
                this.image.Dispose();
                this.image = null;
            }
            if (this.largeImage != null)
            {
                this.largeImage.Dispose();
                this.largeImage = null;
            }
            base.Dispose();
        }

        public override void Draw(Graphics g)
        {
            System.Drawing.Rectangle bounds = base.Bounds;
            if (this.Options != null)
            {
                if (this.Options.ShouldFillBackgrond(base.IsHot))
                {
                    using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(base.IsHot ? this.Options.HotBackColor : this.Options.BackColor))
                    {
                        g.FillRectangle(brush, bounds);
                    }
                }
                if (this.Options.ShouldDrawBorder(base.IsHot))
                {
                    using (System.Drawing.Pen pen = new System.Drawing.Pen(base.IsHot ? this.Options.HotBorderColor : this.Options.BorderColor, this.Options.BorderThickness))
                    {
                        // Width and height are reduced by one because DrawRectangle covers width +
                        // 1 pixels.
                        g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    }
                }
            }
            if (this.Image != null)
            {
                try
                {
                    // Compact layout ignores zoom and draws the image at its natural size.
                    decimal scale = base.UseCompactLayout ? 1.0M : base.Activity.ZoomLevel;
                    // At a scale of exactly 2 with a large image set, that image's own size is
                    // used unscaled; otherwise the small image is scaled and rounded up, so 16
                    // pixels gives 24 at zoom 1.5 and 12 at zoom 0.75.
                    int width = (scale == 2.0M) && (this.LargeImage != null) ? this.LargeImage.Width : ((int) Math.Ceiling(this.Image.Width * scale));
                    int height = (scale == 2.0M) && (this.LargeImage != null) ? this.LargeImage.Height : ((int) Math.Ceiling(this.Image.Height * scale));
                    // Centers the image when it fits, so 24 pixels in 40 gives an offset of 8; an
                    // image larger than the bounds starts at the left or top edge and overflows.
                    int x = (width > bounds.Width) ? 0 : ((bounds.Width - width) / 2);
                    int y = (height > bounds.Height) ? 0 : ((bounds.Height - height) / 2);
                    Image image = (scale == 2.0M) && (this.LargeImage != null) ? this.LargeImage : this.Image;
                    // Any exception from sizing or drawing is swallowed, leaving the background
                    // and border already drawn.
                    g.DrawImage(image, new Rectangle(bounds.X + x, bounds.Y + y, width, height));
                }
                catch
                {
                }
            }
        }

        public virtual Image Image
        {
            get
            {
                return this.image; }
            set
            {
                this.image = value; }
        }

        public virtual Image LargeImage
        {
            get
            {
                return this.largeImage; }
            set
            {
                this.largeImage = value; }
        }

        public virtual AdornmentOptions Options
        {
            get
            {
                return this.options; }
            set
            {
                this.options = value; }
        }

        public class AdornmentOptions
        {
            /// <summary>
            /// With these defaults nothing is drawn when not hot, and a black one-pixel border over
            /// ControlLight is drawn when hot.
            /// </summary>
            private Color borderColor = Color.Empty;
            private Color backColor = Color.Empty;
            private Color hotBorderColor = Color.Black;
            private Color hotBackColor = SystemColors.ControlLight;
            private int borderThickness = 1;

            public AdornmentOptions()
            {
            }

            public AdornmentOptions(Color borderColor, Color backColor, Color hotBorderColor, Color hotBackColor, int borderThickness)
            {
                this.borderColor = borderColor;
                this.backColor = backColor;
                this.hotBorderColor = hotBorderColor;
                this.hotBackColor = hotBackColor;
                this.borderThickness = borderThickness;
            }

            public Color BackColor
            {
                get
                {
                    return this.backColor; }
                set
                {
                    this.backColor = value; }
            }

            public int BorderThickness
            {
                get
                {
                    return this.borderThickness; }
                set
                {
                    this.borderThickness = value; }
            }

            public Color BorderColor
            {
                get
                {
                    return this.borderColor; }
                set
                {
                    this.borderColor = value; }
            }

            public Color HotBackColor
            {
                get
                {
                    return this.hotBackColor; }
                set
                {
                    this.hotBackColor = value; }
            }

            public Color HotBorderColor
            {
                get
                {
                    return this.hotBorderColor; }
                set
                {
                    this.hotBorderColor = value; }
            }

            /// <summary>
            /// A border needs a color other than Empty or Transparent and a positive thickness;
            /// Color equality also compares named-color state, so a transparent color built with
            /// FromArgb does not match Transparent and still counts as drawable.
            /// </summary>
            public bool ShouldDrawBorder(bool isHot)
            {
                if (isHot)
                {
                    return (((this.hotBorderColor != Color.Empty) && (this.hotBorderColor != Color.Transparent)) && (this.borderThickness > 0));
                }
                return (((this.borderColor != Color.Empty) && (this.borderColor != Color.Transparent)) && (this.borderThickness > 0));
            }

            /// <summary>
            /// Uses the same color test as the border, without the thickness check.
            /// </summary>
            public bool ShouldFillBackgrond(bool isHot)
            {
                if (isHot)
                {
                    return ((this.hotBackColor != Color.Empty) && (this.hotBackColor != Color.Transparent));
                }
                return ((this.backColor != Color.Empty) && (this.backColor != Color.Transparent));
            }
        }
    }
}
