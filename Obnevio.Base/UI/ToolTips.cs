namespace Obnevio.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// A tooltip that reads right-to-left when asked to, and wraps its text at a greatest width.
    /// </summary>
    public class ToolTip : System.Windows.Forms.ToolTip
    {
        private readonly bool rightToLeft;

        public ToolTip()
            : this(false)
        {
        }

        public ToolTip(bool rightToLeft)
        {
            this.rightToLeft = rightToLeft;
            MaxWidth = 400;
        }

        public ToolTip(IContainer container)
            : base(container)
        {
            MaxWidth = 400;
        }

        /// <summary>
        /// Gets or sets the width (in pixels) the text is wrapped at; 0 leaves it unwrapped.
        /// </summary>
        public int MaxWidth { get; set; }

        public new void SetToolTip(Control control, string caption)
        {
            base.SetToolTip(control, Wrap(caption, control));
        }

        public new void Show(string text, IWin32Window window, int x, int y, int duration)
        {
            if (IsShown(window))
            {
                base.Show(Wrap(text, window as Control), window, x, y, duration);
            }
        }

        public new void Show(string text, IWin32Window window, int x, int y)
        {
            if (IsShown(window))
            {
                base.Show(Wrap(text, window as Control), window, x, y);
            }
        }

        public new void Show(string text, IWin32Window window, int duration)
        {
            if (IsShown(window))
            {
                base.Show(Wrap(text, window as Control), window, duration);
            }
        }

        internal static string WrapText(string text, Font font, int maxWidth)
        {
            if (string.IsNullOrEmpty(text) || maxWidth <= 0)
            {
                return text;
            }
            StringBuilder result = new StringBuilder();
            foreach (string paragraph in text.Replace("\r\n", "\n").Split('\n'))
            {
                if (result.Length > 0)
                {
                    result.Append(Environment.NewLine);
                }
                StringBuilder line = new StringBuilder();
                foreach (string word in paragraph.Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && TextRenderer.MeasureText(candidate, font).Width > maxWidth)
                    {
                        result.Append(line).Append(Environment.NewLine);
                        line.Length = 0;
                        line.Append(word);
                    }
                    else
                    {
                        line.Length = 0;
                        line.Append(candidate);
                    }
                }
                result.Append(line);
            }
            return result.ToString();
        }

        /// <summary>
        /// A tooltip is shown only over a control that shows in a window, as Windows does (Mono's
        /// tooltip fails on one that doesn't).
        /// </summary>
        private static bool IsShown(IWin32Window window)
        {
            Control control = window as Control;
            if (control == null)
            {
                return true;
            }
            Form form = control.FindForm();
            return control.IsHandleCreated && control.Visible && form != null && form.Visible;
        }

        private string Wrap(string text, Control control)
        {
            string wrapped = WrapText(text, control != null ? control.Font : SystemFonts.StatusFont, MaxWidth);
            // Right-to-left marks keep the line order and punctuation of a right-to-left text.
            return rightToLeft && !string.IsNullOrEmpty(wrapped) ? "\u200F" + wrapped.Replace(Environment.NewLine, Environment.NewLine + "\u200F") : wrapped;
        }
    }

    /// <summary>
    /// A tooltip for the parts of a control: when the mouse rests over the control the owner is
    /// asked (<see cref="ShowingToolTip"/>) what to show at that point and over which bounds it
    /// stays; the tooltip hides when the mouse leaves them.
    /// </summary>
    public class ToolTipEx : Component
    {
        private readonly Control control;
        private readonly System.Windows.Forms.ToolTip toolTip = new System.Windows.Forms.ToolTip();
        private readonly Timer timer = new Timer();
        private Point lastPosition = new Point(-1, -1);
        private Rectangle? shownBounds;
        private List<Rectangle> shownExceptions;
        private bool shown;
        private string shownText;

        public ToolTipEx(Control control)
        {
            this.control = control;
            ToolTipMaxWidth = 400;
            timer.Interval = 500;
            timer.Tick += HandleTimerTick;
            toolTip.ShowAlways = true;
            toolTip.Draw += (sender, e) =>
            {
                if (ToolTipDraw != null)
                {
                    ToolTipDraw(this, e);
                }
                else
                {
                    e.DrawBackground();
                    e.DrawBorder();
                    e.DrawText();
                }
            };
            toolTip.Popup += HandlePopup;
            control.MouseMove += HandleMouseMove;
            control.MouseLeave += delegate { HideToolTip(); };
            control.MouseDown += delegate { HideToolTip(); };
        }

        /// <summary>
        /// Occurs when the mouse rested over the control: the handler sets what to show, or
        /// cancels.
        /// </summary>
        public event EventHandler<ShowingToolTipEventArgs> ShowingToolTip;

        /// <summary>
        /// Occurs when an owner-drawn tooltip is to be drawn.
        /// </summary>
        public event DrawToolTipEventHandler ToolTipDraw;

        /// <summary>
        /// Occurs before the tooltip shows, so that the owner can size an owner-drawn tooltip.
        /// </summary>
        public event EventHandler<GetToolTipSizeEventArgs> GetToolTipSize;

        /// <summary>
        /// Gets or sets how long (ms) the mouse rests before the tooltip shows.
        /// </summary>
        public int InitialDelay
        {
            get { return timer.Interval; }
            set { timer.Interval = Math.Max(1, value); }
        }

        /// <summary>
        /// Gets or sets the width (in pixels) the text is wrapped at.
        /// </summary>
        public int ToolTipMaxWidth { get; set; }

        public bool OwnerDraw
        {
            get { return toolTip.OwnerDraw; }
            set { toolTip.OwnerDraw = value; }
        }

        public void HideToolTip()
        {
            timer.Stop();
            if (shown)
            {
                toolTip.Hide(control);
                shown = false;
            }
            shownBounds = null;
            shownExceptions = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                control.MouseMove -= HandleMouseMove;
                timer.Dispose();
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Location == lastPosition)
            {
                return;
            }
            lastPosition = e.Location;
            if (shown && StaysShownAt(e.Location))
            {
                return;
            }
            HideToolTip();
            timer.Start();
        }

        private bool StaysShownAt(Point position)
        {
            if (shownBounds.HasValue && !shownBounds.Value.Contains(position))
            {
                return false;
            }
            if (shownExceptions != null)
            {
                foreach (Rectangle exception in shownExceptions)
                {
                    if (exception.Contains(position))
                    {
                        return false;
                    }
                }
            }
            return shownBounds.HasValue;
        }

        private void HandleTimerTick(object sender, EventArgs e)
        {
            timer.Stop();
            if (!control.IsHandleCreated || !control.ClientRectangle.Contains(lastPosition))
            {
                return;
            }
            ShowingToolTipEventArgs args = new ShowingToolTipEventArgs(lastPosition);
            if (ShowingToolTip != null)
            {
                ShowingToolTip(this, args);
            }
            if (args.Cancel || string.IsNullOrEmpty(args.ToolTipText))
            {
                return;
            }
            toolTip.ToolTipTitle = args.ToolTipTitle ?? string.Empty;
            shownBounds = args.MouseMoveBounds ?? new Rectangle(lastPosition.X - 2, lastPosition.Y - 2, 5, 5);
            shownExceptions = args.MouseMoveExceptions;
            string text = OwnerDraw ? args.ToolTipText : ToolTip.WrapText(args.ToolTipText, control.Font, ToolTipMaxWidth);
            shownText = text;
            toolTip.Show(text, control, lastPosition.X, lastPosition.Y + Cursor.Current.Size.Height / 2);
            shown = true;
        }

        private void HandlePopup(object sender, PopupEventArgs e)
        {
            if (GetToolTipSize != null)
            {
                GetToolTipSizeEventArgs args = new GetToolTipSizeEventArgs(shownText, e.ToolTipSize);
                GetToolTipSize(this, args);
                e.ToolTipSize = args.ToolTipSize;
            }
        }

        /// <summary>
        /// What the tooltip shows at a point of the control and where it stays shown.
        /// </summary>
        public class ShowingToolTipEventArgs : CancelEventArgs
        {
            public ShowingToolTipEventArgs(Point position)
            {
                this.Position = position;
                this.MouseMoveExceptions = new List<Rectangle>();
            }

            /// <summary>
            /// Gets the point of the control (client coordinates) the mouse rests on.
            /// </summary>
            public Point Position { get; private set; }

            public string ToolTipText { get; set; }

            public string ToolTipTitle { get; set; }

            /// <summary>
            /// Gets or sets the bounds the mouse may move in while the tooltip stays.
            /// </summary>
            public Rectangle? MouseMoveBounds { get; set; }

            /// <summary>
            /// Gets the parts of <see cref="MouseMoveBounds"/> where the tooltip goes.
            /// </summary>
            public List<Rectangle> MouseMoveExceptions { get; private set; }
        }

        /// <summary>
        /// The size an owner-drawn tooltip takes for its text.
        /// </summary>
        public class GetToolTipSizeEventArgs : EventArgs
        {
            public GetToolTipSizeEventArgs(string toolTipText, Size toolTipSize)
            {
                this.ToolTipText = toolTipText;
                this.ToolTipSize = toolTipSize;
            }

            public string ToolTipText { get; private set; }

            public Size ToolTipSize { get; set; }
        }
    }
}
