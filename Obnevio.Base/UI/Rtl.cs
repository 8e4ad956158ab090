namespace Obnevio.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Mirrors the children of a container from left to right, for containers that lay
    /// themselves out right-to-left.
    /// </summary>
    public static class RtlLayout
    {
        /// <summary>
        /// True when the control reads right-to-left, its own setting or inherited.
        /// </summary>
        public static bool IsRightToLeft(Control control)
        {
            return control != null && control.RightToLeft == RightToLeft.Yes;
        }

        /// <summary>
        /// Moves each child to the mirror position of where it stands and swaps its left and
        /// right anchors; doing it twice restores the layout.
        /// </summary>
        public static void Mirror(Control parent)
        {
            int width = parent.ClientSize.Width;
            parent.SuspendLayout();
            foreach (Control child in parent.Controls)
            {
                if (child.Dock != DockStyle.None)
                {
                    if (child.Dock == DockStyle.Left)
                    {
                        child.Dock = DockStyle.Right;
                    }
                    else if (child.Dock == DockStyle.Right)
                    {
                        child.Dock = DockStyle.Left;
                    }
                    continue;
                }
                AnchorStyles anchor = child.Anchor;
                bool left = (anchor & AnchorStyles.Left) != 0, right = (anchor & AnchorStyles.Right) != 0;
                if (left != right)
                {
                    anchor ^= AnchorStyles.Left | AnchorStyles.Right;
                }
                child.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                child.Left = width - child.Right;
                child.Anchor = anchor;
            }
            parent.ResumeLayout();
        }

        /// <summary>
        /// Mirrors the children when the wanted state differs from the one they are in, and
        /// returns the new state.
        /// </summary>
        internal static bool Apply(Control parent, bool mirrored, bool rightToLeftLayout)
        {
            bool wanted = rightToLeftLayout && IsRightToLeft(parent);
            if (wanted != mirrored && parent.Controls.Count > 0)
            {
                Mirror(parent);
            }
            return wanted;
        }
    }

    /// <summary>
    /// A user control that can lay its children out right-to-left.
    /// </summary>
    public class RtlUserControl : UserControl
    {
        private bool rightToLeftLayout = true;
        private bool mirrored;

        /// <summary>
        /// Gets or sets whether the children are mirrored when the control reads right-to-left.
        /// </summary>
        [DefaultValue(true)]
        [Localizable(true)]
        public virtual bool RightToLeftLayout
        {
            get { return rightToLeftLayout; }
            set
            {
                rightToLeftLayout = value;
                this.mirrored = RtlLayout.Apply(this, this.mirrored, value);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            this.mirrored = RtlLayout.Apply(this, this.mirrored, rightToLeftLayout);
            base.OnLoad(e);
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            if (this.Created)
            {
                this.mirrored = RtlLayout.Apply(this, this.mirrored, rightToLeftLayout);
            }
        }
    }

    /// <summary>
    /// A panel that can lay its children out right-to-left.
    /// </summary>
    public class RtlPanel : Panel
    {
        private bool rightToLeftLayout = true;
        private bool mirrored;

        [DefaultValue(true)]
        [Localizable(true)]
        public bool RightToLeftLayout
        {
            get { return rightToLeftLayout; }
            set
            {
                rightToLeftLayout = value;
                this.mirrored = RtlLayout.Apply(this, this.mirrored, value);
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            this.mirrored = RtlLayout.Apply(this, this.mirrored, rightToLeftLayout);
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            if (this.Created)
            {
                this.mirrored = RtlLayout.Apply(this, this.mirrored, rightToLeftLayout);
            }
        }
    }

    /// <summary>
    /// A tab page that can lay its children out right-to-left.
    /// </summary>
    public class RtlTabPage : TabPage
    {
        private bool rightToLeftLayout = true;
        private bool mirrored;

        [DefaultValue(true)]
        [Localizable(true)]
        public bool RightToLeftLayout
        {
            get { return rightToLeftLayout; }
            set
            {
                rightToLeftLayout = value;
                this.mirrored = RtlLayout.Apply(this, this.mirrored, value);
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            this.mirrored = RtlLayout.Apply(this, this.mirrored, rightToLeftLayout);
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            if (this.Created)
            {
                this.mirrored = RtlLayout.Apply(this, this.mirrored, rightToLeftLayout);
            }
        }
    }

    /// <summary>
    /// A group box that can lay its children out right-to-left.
    /// </summary>
    public class RtlGroupBox : GroupBox
    {
        private bool rightToLeftLayout = true;
        private bool mirrored;

        [DefaultValue(true)]
        [Localizable(true)]
        public bool RightToLeftLayout
        {
            get { return rightToLeftLayout; }
            set
            {
                rightToLeftLayout = value;
                this.mirrored = RtlLayout.Apply(this, this.mirrored, value);
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            this.mirrored = RtlLayout.Apply(this, this.mirrored, rightToLeftLayout);
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            if (this.Created)
            {
                this.mirrored = RtlLayout.Apply(this, this.mirrored, rightToLeftLayout);
            }
        }
    }

    /// <summary>
    /// A split container that can lay the contents of its panels out right-to-left, and draws
    /// its splitter in a color of its own.
    /// </summary>
    public class RtlSplitContainer : SplitContainer
    {
        private bool rightToLeftLayout = true;
        private bool mirrored;
        private Color splitterColor = Color.Empty;

        [DefaultValue(true)]
        [Localizable(true)]
        public bool RightToLeftLayout
        {
            get { return rightToLeftLayout; }
            set
            {
                rightToLeftLayout = value;
                ApplyLayout();
            }
        }

        /// <summary>
        /// Gets or sets the color the splitter is painted with; empty paints the back color.
        /// </summary>
        public Color SplitterColor
        {
            get { return splitterColor; }
            set
            {
                splitterColor = value;
                Invalidate();
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyLayout();
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            if (this.Created)
            {
                ApplyLayout();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!splitterColor.IsEmpty)
            {
                using (SolidBrush brush = new SolidBrush(splitterColor))
                {
                    e.Graphics.FillRectangle(brush, this.SplitterRectangle);
                }
            }
        }

        private void ApplyLayout()
        {
            bool wanted = rightToLeftLayout && RtlLayout.IsRightToLeft(this);
            if (wanted != mirrored)
            {
                mirrored = wanted;
                RtlLayout.Mirror(Panel1);
                RtlLayout.Mirror(Panel2);
            }
        }
    }

    /// <summary>
    /// A context menu that opens right-to-left over a control that reads right-to-left.
    /// </summary>
    public class RtlContextMenu : ContextMenuStrip
    {
        public RtlContextMenu()
        {
        }

        public RtlContextMenu(IContainer container)
            : base(container)
        {
        }

        protected override void OnOpening(CancelEventArgs e)
        {
            this.RightToLeft = RtlLayout.IsRightToLeft(this.SourceControl) ? RightToLeft.Yes : RightToLeft.No;
            base.OnOpening(e);
        }
    }

    /// <summary>
    /// Message boxes that read right-to-left when their owner does.
    /// </summary>
    public static class RtlMessageBox
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1, default(MessageBoxOptions));
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options)
        {
            if (owner.GetRightToLeftSetting() == RightToLeft.Yes)
            {
                options |= MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign;
            }
            return owner != null
                ? MessageBox.Show(owner, text, caption, buttons, icon, defaultButton, options)
                : MessageBox.Show(text, caption, buttons, icon, defaultButton, options);
        }

        /// <summary>
        /// Shows an error with an OK button.
        /// </summary>
        public static DialogResult ShowError(IWin32Window owner, string text, string caption)
        {
            return Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows what keeps the user's input from being accepted, with an OK button.
        /// </summary>
        public static DialogResult ShowValidationError(IWin32Window owner, string text, string caption)
        {
            return Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }
}
