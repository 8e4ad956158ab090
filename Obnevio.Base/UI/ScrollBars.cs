namespace Obnevio.ComponentModel
{
    /// <summary>
    /// A scroll bar of a control that scrolls its content itself.
    /// </summary>
    public interface IScrollBarEx
    {
        /// <summary>
        /// Gets whether the bar is shown (set visible), whatever its parents.
        /// </summary>
        bool IsVisible { get; }

        int Value { get; }

        int SmallChange { get; }

        int LargeChange { get; }

        /// <summary>
        /// Gets the greatest value the bar can be scrolled to: its maximum less a page.
        /// </summary>
        int MaximumScrollValue { get; }

        int Width { get; }

        int Height { get; }
    }
}

namespace Obnevio.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using Obnevio.ComponentModel;

    /// <summary>
    /// Scrolls a scroll bar by steps or to values and tells of each move with old and new value.
    /// </summary>
    internal sealed class ScrollBarLogic
    {
        private readonly ScrollBar bar;
        private readonly Action<ScrollEventArgs> raise;
        private int pending;
        private bool pendingPosted;

        public ScrollBarLogic(ScrollBar bar, Action<ScrollEventArgs> raise)
        {
            this.bar = bar;
            this.raise = raise;
        }

        public bool UseCumulativeScroll { get; set; }

        public bool HideWhenNotNeeded { get; set; }

        public int MaximumScrollValue
        {
            get { return Math.Max(0, bar.Maximum - bar.LargeChange + 1); }
        }

        public void Scroll(int delta)
        {
            if (!UseCumulativeScroll || !bar.IsHandleCreated)
            {
                ScrollTo(bar.Value + delta);
                return;
            }
            // Steps given in one burst (wheel, timer) are applied together once the burst ends.
            pending += delta;
            if (!pendingPosted)
            {
                pendingPosted = true;
                bar.BeginInvoke(new MethodInvoker(() =>
                {
                    pendingPosted = false;
                    int steps = pending;
                    pending = 0;
                    ScrollTo(bar.Value + steps);
                }));
            }
        }

        public void ScrollTo(int value)
        {
            value = Math.Max(bar.Minimum, Math.Min(value, MaximumScrollValue));
            int old = bar.Value;
            if (value == old)
            {
                return;
            }
            bar.Value = value;
            raise(new ScrollEventArgs(ScrollEventType.ThumbPosition, old, value));
        }

        /// <summary>
        /// Scrolls as little as makes the span [start, start + length) (in content coordinates)
        /// visible, or puts it in the middle.
        /// </summary>
        public void ScrollIntoView(int start, int length, bool center)
        {
            int page = bar.LargeChange;
            if (center)
            {
                ScrollTo(start + length / 2 - page / 2);
            }
            else if (start < bar.Value || length > page)
            {
                ScrollTo(start);
            }
            else if (start + length > bar.Value + page)
            {
                ScrollTo(start + length - page);
            }
        }

        public void UpdateVisibility()
        {
            if (HideWhenNotNeeded)
            {
                bar.Visible = bar.Maximum >= bar.LargeChange;
            }
        }
    }

    /// <summary>
    /// A horizontal scroll bar that the control it scrolls moves by steps or to values.
    /// </summary>
    public class HorizontalScrollBar : HScrollBar, IScrollBarEx
    {
        private readonly ScrollBarLogic logic;

        public HorizontalScrollBar()
        {
            logic = new ScrollBarLogic(this, OnScrolled);
        }

        /// <summary>
        /// Occurs when the value changed, by the user or by the control.
        /// </summary>
        public event ScrollEventHandler Scrolled;

        [Browsable(false)]
        public bool IsVisible
        {
            get { return ControlState.IsShown(this); }
        }

        [Browsable(false)]
        public int MaximumScrollValue
        {
            get { return logic.MaximumScrollValue; }
        }

        /// <summary>
        /// Gets or sets whether the arrow keys reach the bar.
        /// </summary>
        [DefaultValue(false)]
        public bool CaptureInputKeys { get; set; }

        [DefaultValue(false)]
        public bool HideWhenNotNeeded
        {
            get { return logic.HideWhenNotNeeded; }
            set { logic.HideWhenNotNeeded = value; }
        }

        /// <summary>
        /// Gets or sets whether steps given together are applied as one move.
        /// </summary>
        [DefaultValue(false)]
        public bool UseCumulativeScroll
        {
            get { return logic.UseCumulativeScroll; }
            set { logic.UseCumulativeScroll = value; }
        }

        public new void Scroll(int delta)
        {
            logic.Scroll(delta);
        }

        public void ScrollTo(int value)
        {
            logic.ScrollTo(value);
        }

        public void ScrollIntoView(int start, int length)
        {
            logic.ScrollIntoView(start, length, false);
        }

        public void ScrollIntoView(int start, int length, bool centerWithinView)
        {
            logic.ScrollIntoView(start, length, centerWithinView);
        }

        protected virtual void OnScrolled(ScrollEventArgs e)
        {
            if (Scrolled != null)
            {
                Scrolled(this, e);
            }
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            if (se.Type != ScrollEventType.EndScroll && se.OldValue != se.NewValue)
            {
                OnScrolled(se);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return CaptureInputKeys && (keyData == Keys.Left || keyData == Keys.Right) || base.IsInputKey(keyData);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            logic.UpdateVisibility();
        }
    }

    /// <summary>
    /// A vertical scroll bar that the control it scrolls moves by steps or to values.
    /// </summary>
    public class VerticalScrollBar : VScrollBar, IScrollBarEx
    {
        private readonly ScrollBarLogic logic;

        public VerticalScrollBar()
        {
            logic = new ScrollBarLogic(this, OnScrolled);
        }

        /// <summary>
        /// Occurs when the value changed, by the user or by the control.
        /// </summary>
        public event ScrollEventHandler Scrolled;

        [Browsable(false)]
        public bool IsVisible
        {
            get { return ControlState.IsShown(this); }
        }

        [Browsable(false)]
        public int MaximumScrollValue
        {
            get { return logic.MaximumScrollValue; }
        }

        [DefaultValue(false)]
        public bool CaptureInputKeys { get; set; }

        [DefaultValue(false)]
        public bool HideWhenNotNeeded
        {
            get { return logic.HideWhenNotNeeded; }
            set { logic.HideWhenNotNeeded = value; }
        }

        [DefaultValue(false)]
        public bool UseCumulativeScroll
        {
            get { return logic.UseCumulativeScroll; }
            set { logic.UseCumulativeScroll = value; }
        }

        public new void Scroll(int delta)
        {
            logic.Scroll(delta);
        }

        public void ScrollTo(int value)
        {
            logic.ScrollTo(value);
        }

        public void ScrollIntoView(int start, int length)
        {
            logic.ScrollIntoView(start, length, false);
        }

        public void ScrollIntoView(int start, int length, bool centerWithinView)
        {
            logic.ScrollIntoView(start, length, centerWithinView);
        }

        protected virtual void OnScrolled(ScrollEventArgs e)
        {
            if (Scrolled != null)
            {
                Scrolled(this, e);
            }
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            if (se.Type != ScrollEventType.EndScroll && se.OldValue != se.NewValue)
            {
                OnScrolled(se);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return CaptureInputKeys && (keyData == Keys.Up || keyData == Keys.Down) || base.IsInputKey(keyData);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            logic.UpdateVisibility();
        }
    }

    /// <summary>
    /// While something is dragged over a control, shows arrows at the edges it can be scrolled
    /// towards and scrolls it when the mouse comes near one of them.
    /// </summary>
    public class ScrollArrows : IDisposable
    {
        private const int EdgeSize = 24;
        private const int Step = 12;
        private readonly Control control;
        private readonly HorizontalScrollBar horizontal;
        private readonly VerticalScrollBar vertical;
        private readonly Timer timer = new Timer();
        private bool enabled;

        public ScrollArrows(Control control, HorizontalScrollBar horizontal, VerticalScrollBar vertical)
        {
            this.control = control;
            this.horizontal = horizontal;
            this.vertical = vertical;
            timer.Interval = 50;
            timer.Tick += HandleTick;
        }

        /// <summary>
        /// Gets or sets whether the arrows show and scroll (while a drag is over the control).
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    timer.Enabled = value;
                    control.Invalidate();
                }
            }
        }

        /// <summary>
        /// Draws the arrows of the edges the control can be scrolled towards.
        /// </summary>
        public void Draw(Graphics g)
        {
            if (!enabled)
            {
                return;
            }
            Rectangle area = ScrollArea;
            bool rtl = control.RightToLeft == RightToLeft.Yes;
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(96, SystemColors.ControlDarkDark)))
            {
                SmoothingMode smoothing = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                if (CanScroll(horizontal, rtl ? 1 : -1))
                {
                    DrawArrow(g, brush, new Point(area.Left + 4, area.Top + area.Height / 2), -1, 0);
                }
                if (CanScroll(horizontal, rtl ? -1 : 1))
                {
                    DrawArrow(g, brush, new Point(area.Right - 4, area.Top + area.Height / 2), 1, 0);
                }
                if (CanScroll(vertical, -1))
                {
                    DrawArrow(g, brush, new Point(area.Left + area.Width / 2, area.Top + 4), 0, -1);
                }
                if (CanScroll(vertical, 1))
                {
                    DrawArrow(g, brush, new Point(area.Left + area.Width / 2, area.Bottom - 4), 0, 1);
                }
                g.SmoothingMode = smoothing;
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }

        private Rectangle ScrollArea
        {
            get
            {
                Rectangle area = control.ClientRectangle;
                if (vertical.IsVisible)
                {
                    area.Width -= vertical.Width;
                    if (control.RightToLeft == RightToLeft.Yes)
                    {
                        area.X += vertical.Width;
                    }
                }
                if (horizontal.IsVisible)
                {
                    area.Height -= horizontal.Height;
                }
                return area;
            }
        }

        private static bool CanScroll(IScrollBarEx bar, int direction)
        {
            return bar.IsVisible && (direction < 0 ? bar.Value > 0 : bar.Value < bar.MaximumScrollValue);
        }

        private static void DrawArrow(Graphics g, Brush brush, Point tip, int dx, int dy)
        {
            const int size = 8;
            Point[] points = dx != 0
                ? new[] { tip, new Point(tip.X - dx * size, tip.Y - size), new Point(tip.X - dx * size, tip.Y + size) }
                : new[] { tip, new Point(tip.X - size, tip.Y - dy * size), new Point(tip.X + size, tip.Y - dy * size) };
            g.FillPolygon(brush, points);
        }

        private void HandleTick(object sender, EventArgs e)
        {
            if (!control.IsHandleCreated)
            {
                return;
            }
            Point mouse = control.PointToClient(Control.MousePosition);
            Rectangle area = ScrollArea;
            if (!area.Contains(mouse))
            {
                return;
            }
            bool rtl = control.RightToLeft == RightToLeft.Yes;
            if (mouse.X < area.Left + EdgeSize && horizontal.IsVisible)
            {
                horizontal.Scroll(rtl ? Step : -Step);
            }
            else if (mouse.X > area.Right - EdgeSize && horizontal.IsVisible)
            {
                horizontal.Scroll(rtl ? -Step : Step);
            }
            if (mouse.Y < area.Top + EdgeSize && vertical.IsVisible)
            {
                vertical.Scroll(-Step);
            }
            else if (mouse.Y > area.Bottom - EdgeSize && vertical.IsVisible)
            {
                vertical.Scroll(Step);
            }
        }
    }

    /// <summary>
    /// The edges of an area of a control that the user can drag to resize it: it tells which
    /// cursor the control should show where the mouse is.
    /// </summary>
    public class ResizableEdges
    {
        private const int Grip = 4;
        private readonly Control control;
        private readonly Func<Rectangle> bounds;
        private Cursor preferredCursor = Cursors.Default;
        private bool enabled = true;

        /// <param name="bounds">Gives the area's bounds, in the control's client coordinates.</param>
        public ResizableEdges(Control control, Func<Rectangle> bounds)
        {
            this.control = control;
            this.bounds = bounds;
            control.MouseMove += HandleMouseMove;
        }

        public event EventHandler PreferredCursorChanged;

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                if (!value)
                {
                    PreferredCursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Gets the cursor for where the mouse is: a sizing cursor over an edge, else the default.
        /// </summary>
        public Cursor PreferredCursor
        {
            get { return preferredCursor; }
            private set
            {
                if (preferredCursor != value)
                {
                    preferredCursor = value;
                    if (PreferredCursorChanged != null)
                    {
                        PreferredCursorChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            if (!enabled || e.Button != MouseButtons.None)
            {
                return;
            }
            Rectangle area = bounds();
            Rectangle outer = Rectangle.Inflate(area, Grip, Grip);
            if (!outer.Contains(e.Location))
            {
                PreferredCursor = Cursors.Default;
                return;
            }
            bool horizontalEdge = Math.Abs(e.X - area.Left) <= Grip || Math.Abs(e.X - area.Right) <= Grip;
            bool verticalEdge = Math.Abs(e.Y - area.Top) <= Grip || Math.Abs(e.Y - area.Bottom) <= Grip;
            PreferredCursor = horizontalEdge && verticalEdge
                ? ((e.X < area.Left + Grip) == (e.Y < area.Top + Grip) ? Cursors.SizeNWSE : Cursors.SizeNESW)
                : horizontalEdge ? Cursors.SizeWE : verticalEdge ? Cursors.SizeNS : Cursors.Default;
        }
    }
}
