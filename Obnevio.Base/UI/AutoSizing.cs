namespace Obnevio.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.ComponentModel;

    /// <summary>
    /// Keeps the height of a control to that of its text wrapped in its width.
    /// </summary>
    internal sealed class AutoSizer
    {
        private readonly Control control;
        private readonly int glyphWidth;
        private bool updating;

        /// <param name="glyphWidth">The width beside the text taken by a check mark or button.</param>
        public AutoSizer(Control control, int glyphWidth)
        {
            this.control = control;
            this.glyphWidth = glyphWidth;
        }

        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        /// <summary>
        /// Gets or sets the greatest height; 0 means none.
        /// </summary>
        public int MaximumHeight { get; set; }

        public int GetHeight(int width)
        {
            int textWidth = Math.Max(1, width - control.Padding.Horizontal - glyphWidth - 2);
            Size size = TextRenderer.MeasureText(string.IsNullOrEmpty(control.Text) ? " " : control.Text, control.Font,
                new Size(textWidth, int.MaxValue), TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);
            int height = Math.Max(size.Height, glyphWidth > 0 ? 17 : 0) + control.Padding.Vertical + 2;
            return MaximumHeight > 0 ? Math.Min(height, MaximumHeight) : height;
        }

        /// <summary>
        /// Sets the height for the current width and tells of the change.
        /// </summary>
        public void Update()
        {
            if (updating || control.Width <= 0)
            {
                return;
            }
            updating = true;
            try
            {
                int old = control.Height;
                int height = GetHeight(control.Width);
                if (height != old)
                {
                    control.Height = height;
                    if (HeightChanged != null)
                    {
                        HeightChanged(control, new ChangedEventArgs<int>(old, height));
                    }
                }
            }
            finally
            {
                updating = false;
            }
        }
    }

    /// <summary>
    /// A label that sizes its height to its text wrapped in its width.
    /// </summary>
    public class AutoSizingLabel : Label, IHeightDependsOnWidth
    {
        private readonly AutoSizer sizer;

        public AutoSizingLabel()
        {
            AutoSize = false;
            sizer = new AutoSizer(this, 0);
        }

        /// <summary>
        /// Occurs when the text made the label taller or shorter.
        /// </summary>
        public event EventHandler<ChangedEventArgs<int>> HeightChanged
        {
            add { sizer.HeightChanged += value; }
            remove { sizer.HeightChanged -= value; }
        }

        /// <summary>
        /// Gets or sets the greatest height; 0 means none. Longer text ends in an ellipsis when
        /// <see cref="Label.AutoEllipsis"/> is set.
        /// </summary>
        [DefaultValue(0)]
        public int MaximumHeight
        {
            get { return sizer.MaximumHeight; }
            set
            {
                sizer.MaximumHeight = value;
                sizer.Update();
            }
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
    /// A check box that sizes its height to its text wrapped in its width.
    /// </summary>
    public class AutoSizingCheckBox : CheckBox, IHeightDependsOnWidth
    {
        private readonly AutoSizer sizer;

        public AutoSizingCheckBox()
        {
            AutoSize = false;
            TextAlign = ContentAlignment.TopLeft;
            CheckAlign = ContentAlignment.TopLeft;
            sizer = new AutoSizer(this, 18);
        }

        public event EventHandler<ChangedEventArgs<int>> HeightChanged
        {
            add { sizer.HeightChanged += value; }
            remove { sizer.HeightChanged -= value; }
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
    /// A radio button that sizes its height to its text wrapped in its width.
    /// </summary>
    public class AutoSizingRadioButton : RadioButton, IHeightDependsOnWidth
    {
        private readonly AutoSizer sizer;

        public AutoSizingRadioButton()
        {
            AutoSize = false;
            TextAlign = ContentAlignment.TopLeft;
            CheckAlign = ContentAlignment.TopLeft;
            sizer = new AutoSizer(this, 18);
        }

        public event EventHandler<ChangedEventArgs<int>> HeightChanged
        {
            add { sizer.HeightChanged += value; }
            remove { sizer.HeightChanged -= value; }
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
}
