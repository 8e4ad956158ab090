namespace Obnevio.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    /// <summary>
    /// A borderless image button that lights up under the mouse and darkens while pressed.
    /// </summary>
    public class FlatButton : Control
    {
        private Image image;
        private Image disabledImage;
        private Color hotColor = SystemColors.ControlLight;
        private Color pressedColor = SystemColors.ControlDark;
        private Color borderColor = SystemColors.ControlDark;
        private byte disabledAlpha = 128;
        private DisabledDrawStyle disabledStyle = DisabledDrawStyle.Alpha;
        private bool drawBorder;
        private bool stretchImage;
        private bool rightToLeftLayout;
        private bool hot;
        private bool pressed;

        /// <summary>
        /// How the button draws its image while disabled.
        /// </summary>
        public enum DisabledDrawStyle
        {
            /// <summary>The image, made transparent by <see cref="DisabledAlpha"/>.</summary>
            Alpha,
            /// <summary>The image in shades of gray, made transparent by <see cref="DisabledAlpha"/>.</summary>
            AlphaBlended,
            /// <summary>The image half transparent.</summary>
            Translucent
        }

        public FlatButton()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.StandardDoubleClick, false);
            BackColor = Color.Transparent;
            Size = new Size(20, 20);
        }

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                Invalidate();
            }
        }

        public Image DisabledImage
        {
            get { return disabledImage; }
            set
            {
                disabledImage = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the back color under the mouse.
        /// </summary>
        public Color HotColor
        {
            get { return hotColor; }
            set { hotColor = value; }
        }

        /// <summary>
        /// Gets or sets the back color while pressed.
        /// </summary>
        public Color PressedColor
        {
            get { return pressedColor; }
            set { pressedColor = value; }
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                borderColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets whether a border is drawn around the button under the mouse.
        /// </summary>
        [DefaultValue(false)]
        public bool DrawBorder
        {
            get { return drawBorder; }
            set
            {
                drawBorder = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the opacity (0-255) of the image while disabled.
        /// </summary>
        public byte DisabledAlpha
        {
            get { return disabledAlpha; }
            set
            {
                disabledAlpha = value;
                Invalidate();
            }
        }

        public DisabledDrawStyle DisabledStyle
        {
            get { return disabledStyle; }
            set
            {
                disabledStyle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets whether the image fills the button instead of being centered.
        /// </summary>
        [DefaultValue(false)]
        public bool StretchImage
        {
            get { return stretchImage; }
            set
            {
                stretchImage = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets whether the image is drawn mirrored when the button reads right-to-left.
        /// </summary>
        [DefaultValue(false)]
        public bool RightToLeftLayout
        {
            get { return rightToLeftLayout; }
            set
            {
                rightToLeftLayout = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets whether a double click counts as two clicks.
        /// </summary>
        [DefaultValue(false)]
        public bool TreatDoubleClicksAsTwoSingleClicks { get; set; }

        protected override void OnMouseEnter(EventArgs e)
        {
            hot = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hot = false;
            pressed = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                pressed = true;
                Invalidate();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (TreatDoubleClicksAsTwoSingleClicks && e.Button == MouseButtons.Left)
            {
                OnClick(e);
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle bounds = ClientRectangle;
            if (Enabled && (hot || pressed))
            {
                using (SolidBrush brush = new SolidBrush(pressed ? pressedColor : hotColor))
                {
                    g.FillRectangle(brush, bounds);
                }
                if (drawBorder)
                {
                    using (Pen pen = new Pen(borderColor))
                    {
                        g.DrawRectangle(pen, 0, 0, bounds.Width - 1, bounds.Height - 1);
                    }
                }
            }
            Image drawn = !Enabled && disabledImage != null ? disabledImage : image;
            if (drawn == null)
            {
                return;
            }
            Rectangle target = stretchImage ? bounds
                : new Rectangle((bounds.Width - drawn.Width) / 2, (bounds.Height - drawn.Height) / 2, drawn.Width, drawn.Height);
            if (rightToLeftLayout && RightToLeft == RightToLeft.Yes)
            {
                target = new Rectangle(target.Right, target.Top, -target.Width, target.Height);
            }
            if (Enabled || drawn == disabledImage)
            {
                g.DrawImage(drawn, target);
                return;
            }
            ColorMatrix matrix;
            if (disabledStyle == DisabledDrawStyle.AlphaBlended)
            {
                matrix = new ColorMatrix(new float[][]
                {
                    new float[] { 0.3f, 0.3f, 0.3f, 0, 0 },
                    new float[] { 0.59f, 0.59f, 0.59f, 0, 0 },
                    new float[] { 0.11f, 0.11f, 0.11f, 0, 0 },
                    new float[] { 0, 0, 0, disabledAlpha / 255f, 0 },
                    new float[] { 0, 0, 0, 0, 1 }
                });
            }
            else
            {
                matrix = new ColorMatrix();
                matrix.Matrix33 = disabledStyle == DisabledDrawStyle.Translucent ? 0.5f : disabledAlpha / 255f;
            }
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(matrix);
                Point[] points = { new Point(target.Left, target.Top), new Point(target.Right, target.Top), new Point(target.Left, target.Bottom) };
                g.DrawImage(drawn, points, new Rectangle(0, 0, drawn.Width, drawn.Height), GraphicsUnit.Pixel, attributes);
            }
        }
    }

    /// <summary>
    /// A button that shows itself only while there is an error, and shows the error when it is
    /// pointed at or clicked.
    /// </summary>
    public class ValidationButton : FlatButton
    {
        private readonly ToolTip toolTip = new ToolTip();
        private string errorMessage = string.Empty;

        public ValidationButton()
        {
            Visible = false;
            toolTip.ToolTipIcon = ToolTipIcon.Error;
        }

        /// <summary>
        /// Gets or sets the error shown; the button is hidden while it is empty.
        /// </summary>
        [DefaultValue("")]
        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value ?? string.Empty;
                toolTip.SetToolTip(this, errorMessage);
                if (errorMessage.Length == 0)
                {
                    toolTip.Hide(this);
                }
                Visible = errorMessage.Length > 0;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (errorMessage.Length > 0)
            {
                toolTip.Show(errorMessage, this, 0, Height, 5000);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
