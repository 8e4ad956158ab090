namespace Obnevio.UI
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.ComponentModel;

    /// <summary>
    /// A link label that underlines its link only under the mouse, unless told to look like the
    /// standard one, and that the space bar can click.
    /// </summary>
    public class LfLinkLabel : LinkLabel
    {
        private bool lookLikeStandard;
        private bool useSystemPainting = true;
        private bool spaceClicksLink = true;

        public LfLinkLabel()
        {
            LinkBehavior = LinkBehavior.HoverUnderline;
        }

        /// <summary>
        /// Gets or sets whether the link is always underlined, as in the standard link label.
        /// </summary>
        [DefaultValue(false)]
        public bool LookStupidLikeStandardLinkLabel
        {
            get { return lookLikeStandard; }
            set
            {
                lookLikeStandard = value;
                LinkBehavior = value ? LinkBehavior.AlwaysUnderline : LinkBehavior.HoverUnderline;
            }
        }

        /// <summary>
        /// Gets or sets whether the text is drawn by the system (GDI) rather than by GDI+.
        /// </summary>
        [DefaultValue(true)]
        public bool UseSystemPainting
        {
            get { return useSystemPainting; }
            set
            {
                useSystemPainting = value;
                UseCompatibleTextRendering = !value;
            }
        }

        /// <summary>
        /// Gets or sets whether the space bar clicks the focused link.
        /// </summary>
        [DefaultValue(true)]
        public bool SpaceClicksLink
        {
            get { return spaceClicksLink; }
            set { spaceClicksLink = value; }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && e.Modifiers == Keys.None)
            {
                e.Handled = true;
                if (spaceClicksLink && Links.Count > 0 && Links[0].Enabled)
                {
                    OnLinkClicked(new LinkLabelLinkClickedEventArgs(Links[0], MouseButtons.Left));
                }
                return;
            }
            base.OnKeyDown(e);
        }
    }

    /// <summary>
    /// A link label that sizes its height to its wrapped text.
    /// </summary>
    public class AutoSizingLinkLabel : LfLinkLabel, ComponentModel.IHeightDependsOnWidth
    {
        private readonly AutoSizer sizer;

        public AutoSizingLinkLabel()
        {
            sizer = new AutoSizer(this, 0);
        }

        public event EventHandler<ChangedEventArgs<int>> HeightChanged
        {
            add { sizer.HeightChanged += value; }
            remove { sizer.HeightChanged -= value; }
        }

        [DefaultValue(0)]
        public int MaximumHeight
        {
            get { return sizer.MaximumHeight; }
            set { sizer.MaximumHeight = value; }
        }

        public int GetHeight(int proposedWidth)
        {
            return sizer.GetHeight(proposedWidth);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            sizer.Update();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            sizer.Update();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            sizer.Update();
        }
    }

    /// <summary>
    /// A link that shows a piece of help: its tooltip text in a balloon, and the web page or video
    /// it names.
    /// </summary>
    public class HelpLink : LfLinkLabel
    {
        private readonly ToolTip toolTip = new ToolTip();
        private HelpLinkStyle helpLinkStyle;
        private string toolTipText;
        private bool helpShown;

        public HelpLink()
        {
            ImageAlign = ContentAlignment.MiddleLeft;
            AutoSize = true;
            LinkClicked += HandleLinkClicked;
        }

        public HelpLinkStyle HelpLinkStyle
        {
            get { return helpLinkStyle; }
            set
            {
                helpLinkStyle = value;
                if (value == HelpLinkStyle.Icon && Image == null)
                {
                    Image = new Icon(SystemIcons.Question, 16, 16).ToBitmap();
                }
                UpdateSize();
            }
        }

        public new Image Image
        {
            get { return base.Image; }
            set
            {
                base.Image = value;
                UpdateSize();
            }
        }

        /// <summary>
        /// Gets or sets the help shown when the link is pointed at or clicked.
        /// </summary>
        [Localizable(true)]
        public string ToolTipText
        {
            get { return toolTipText; }
            set
            {
                toolTipText = value;
                toolTip.SetToolTip(this, value);
            }
        }

        /// <summary>
        /// Gets or sets the web page the link opens.
        /// </summary>
        public string WebsiteUrl { get; set; }

        /// <summary>
        /// Gets or sets the video the link opens.
        /// </summary>
        public string VideoUrl { get; set; }

        /// <summary>
        /// Gets or sets whether the space bar shows the help.
        /// </summary>
        public bool SpaceBarClicksLink
        {
            get { return SpaceClicksLink; }
            set { SpaceClicksLink = value; }
        }

        /// <summary>
        /// Hides the help balloon.
        /// </summary>
        public void CloseHelp()
        {
            if (helpShown)
            {
                toolTip.Hide(this);
                helpShown = false;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateSize();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible)
            {
                CloseHelp();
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

        private void HandleLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string url = !string.IsNullOrEmpty(WebsiteUrl) ? WebsiteUrl : VideoUrl;
            if (!string.IsNullOrEmpty(url))
            {
                Process.Start(url);
            }
            else if (!string.IsNullOrEmpty(toolTipText))
            {
                toolTip.Show(toolTipText, this, 0, Height);
                helpShown = true;
            }
        }

        private void UpdateSize()
        {
            // Only the image shows when there is no text.
            if (string.IsNullOrEmpty(Text) && base.Image != null)
            {
                AutoSize = false;
                Size = new Size(base.Image.Width + Padding.Horizontal, base.Image.Height + Padding.Vertical);
            }
            else if (base.Image != null)
            {
                AutoSize = false;
                Size textSize = TextRenderer.MeasureText(Text, Font);
                Padding = new Padding(base.Image.Width + 2, 0, 0, 0);
                Size = new Size(textSize.Width + base.Image.Width + 2, Math.Max(textSize.Height, base.Image.Height));
            }
        }
    }
}
