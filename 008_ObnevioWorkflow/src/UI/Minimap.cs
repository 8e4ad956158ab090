/*
 * Shows a scaled-down picture of a scrollable target and lets the user move the target's visible
 * region by clicking or dragging on it. Setting Target subscribes to the target's change events,
 * which either rebuild the cached bitmap through RefreshMinimapImage or only repaint. OnPaint
 * centres that bitmap inside the padding and outlines the current viewable region on top of it.
 * GetScale supplies the shared scale factor used for drawing, hit-testing and tooltip placement.
 * Tooltips are owner-drawn so that an activity's icon can sit beside its name, and they stay
 * hidden while a drag is in progress.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Implements IMinimap so a container can expose it to the workflow component model without
    /// exposing the control type.
    /// </summary>
    public class Minimap : Obnevio.UI.RtlUserControl, Obnevio.Workflow.ComponentModel.IMinimap
    {
        // Member vars

        const int tooltipImageToTextGap = 2;
        /// <summary>
        /// Source of the picture and viewable region; null means nothing is drawn and mouse input
        /// is ignored.
        /// </summary>
        ISupportMinimap target = null;
        /// <summary>
        /// When false, ToolTip_ShowingToolTip cancels every tooltip.
        /// </summary>
        bool showToolTips = true;
        /// <summary>
        /// Set once a left click lands inside the image and cleared on left button up; while set,
        /// mouse moves keep dragging the viewable region and tooltips are suppressed.
        /// </summary>
        bool trackMouseMovement = false;
        ToolTipEx uxToolTip = null;
        /// <summary>
        /// Cached rendering of the whole scrollable area at the current scale, sized to the scaled
        /// area rather than to the control.
        /// </summary>
        Bitmap minimapImage;
        System.ComponentModel.IContainer components;

        public bool ShowToolTips
        {
            get
            {
                return showToolTips;
            }
            set
            {
                // Only a real change does work, and turning tooltips off also hides one that is
                // already on screen.
                if (showToolTips != value)
                {
                    showToolTips = value;

                    if (!showToolTips)
                    {
                        uxToolTip.HideToolTip();
                    }
                }
            }
        }

        public ISupportMinimap Target
        {
            get
            {
                return this.target;
            }
            set
            {
                // The old target is unhooked before the new one is hooked so that a replaced
                // target can no longer trigger redraws of this control.
                if (this.target != value)
                {
                    if (target != null)
                    {
                        target.ViewableRegionChanged -= new EventHandler(Target_ViewableRegionChanged);
                        target.ScrollableAreaChanged -= new EventHandler(Target_ScrollableAreaChanged);
                        target.RequestRedraw -= new EventHandler(Target_RequestRedraw);
                    }
                    this.target = value;
                    if (target != null)
                    {
                        target.ViewableRegionChanged += new EventHandler(Target_ViewableRegionChanged);
                        target.ScrollableAreaChanged += new EventHandler(Target_ScrollableAreaChanged);
                        target.RequestRedraw += new EventHandler(Target_RequestRedraw);
                    }


                    // The cached image belongs to the old target, so it is rebuilt for the new
                    // one, or cleared if the new target is null.
                    RefreshMinimapImage();
                    uxToolTip.HideToolTip();
                }
            }
        }

        /// <summary>
        /// Explicit interface member that forwards to Control.Invalidate: it repaints from the
        /// existing bitmap without rebuilding it.
        /// </summary>
        void Obnevio.Workflow.ComponentModel.IMinimap.Invalidate()
        {
            this.Invalidate();
        }

        Bitmap MinimapImage
        {
            get
            {
                return minimapImage;
            }
            set
            {
                // The control owns the bitmap, so the previous one is disposed when it is
                // replaced; assigning the same instance again does nothing.
                if (minimapImage != value)
                {
                    if (minimapImage != null)
                    {
                        minimapImage.Dispose();
                    }
                    minimapImage = value;
                    this.Invalidate();
                }
            }
        }

        TextFormatFlags ToolTipFlags
        {
            get
            {
                // Shared by the drawing code; WordBreak lets long names wrap within the bounds
                // computed by HandleToolTipDraw.
                TextFormatFlags flags = TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix |
                    TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding;
                // In right-to-left layouts the text is right-aligned and laid out right-to-left as
                // well.
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    flags = flags | TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                }

                return flags;
            }
        }

        // Construct / Destruct

        public Minimap()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            // The tooltip is owner-drawn, so its size and contents come from HandleGetToolTipSize
            // and HandleToolTipDraw rather than from the default renderer.
            uxToolTip = new ToolTipEx(this);
            uxToolTip.InitialDelay = 750;
            uxToolTip.ToolTipMaxWidth = 400;
            uxToolTip.ShowingToolTip += new EventHandler<ToolTipEx.ShowingToolTipEventArgs>(ToolTip_ShowingToolTip);
            uxToolTip.OwnerDraw = true;
            uxToolTip.ToolTipDraw += new DrawToolTipEventHandler(HandleToolTipDraw);
            uxToolTip.GetToolTipSize += new EventHandler<ToolTipEx.GetToolTipSizeEventArgs>(HandleGetToolTipSize);
            // User preference changes such as colour or font settings can change how the target
            // draws, so the image is rebuilt when one arrives.
            Microsoft.Win32.SystemEvents.UserPreferenceChanged += new Microsoft.Win32.UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
        }

        private void SystemEvents_UserPreferenceChanged(object sender, Microsoft.Win32.UserPreferenceChangedEventArgs e)
        {
            try
            {
                // SystemEvents can raise this event on a thread other than the UI thread, so the
                // rebuild is marshalled onto the control's thread in that case.
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new Action(this.RefreshMinimapImage));
                }
                else
                {
                    this.RefreshMinimapImage();
                }
            }
            catch (Exception ex)
            {
                // Failures are reported as diagnostics instead of being allowed to escape into the
                // system event dispatch.
                ExceptionHandler.DiagnosticException(ex);
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // SystemEvents is static and keeps a reference to every subscriber, so
                // unsubscribing here is what lets the disposed control be released.
                Microsoft.Win32.SystemEvents.UserPreferenceChanged -= new Microsoft.Win32.UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);

                if (components != null)
                {
                    components.Dispose();
                }
                if (minimapImage != null)
                {
                    minimapImage.Dispose();
                    minimapImage = null;
                }

                if (uxToolTip != null)
                {
                    uxToolTip.Dispose();
                    uxToolTip = null;
                }

                // Only the field is cleared: the target's events are not unsubscribed here.
                target = null;
            }
            base.Dispose(disposing);
        }

        void HandleToolTipDraw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();

            bool rtl = this.RightToLeft == RightToLeft.Yes;

            // Inset of 3 pixels with visual styles and 2 without; the right inset is then set to
            // 0, so Horizontal equals Left alone.
            Padding toolTipPadding = new Padding(Application.RenderWithVisualStyles ? 3 : 2);

            toolTipPadding.Right = 0;

            Rectangle tooltipTextBounds = new Rectangle(e.Bounds.X + (rtl ? toolTipPadding.Right : toolTipPadding.Left),
                e.Bounds.Y, e.Bounds.Width - toolTipPadding.Horizontal, e.Bounds.Height);

            // Activity icons are only available when the target is a workflow control; for any
            // other target, only the text is drawn.
            IWorkflowUIControl workflowControl = Target as IWorkflowUIControl;

            if (workflowControl != null)
            {
                // Line breaks are stripped so the lookup uses the activity name as a single line.
                string name = e.ToolTipText.Replace(Environment.NewLine, string.Empty);
                Obnevio.Workflow.ComponentModel.IActivityProxyEx activity = workflowControl.Workflow.GetActivityByName(name);

                Image img = activity == null ? null : ActivityUIFactory.GetActivityImage(activity, 1.0M, false);
                if (img != null)
                {
                    // The icon sits at the leading edge: the left inset in left-to-right layouts,
                    // and the right edge minus the icon width minus the left inset in
                    // right-to-left layouts.
                    int x = e.Bounds.X + (rtl ? e.Bounds.Width - img.Width - toolTipPadding.Left : toolTipPadding.Left);
                    int y = e.Bounds.Y + toolTipPadding.Top;
                    // When the font is taller than the icon, the icon is centred against the first
                    // line, e.g. a 16 pixel font with a 12 pixel icon moves it down 2 pixels.
                    if (e.Font.Height > img.Height)
                    {
                        y += (e.Font.Height - img.Height) / 2;
                    }

                    e.Graphics.DrawImage(img, x, y);
                    // In RTL the image sits on the right, so the text keeps its position and only
                    // becomes narrower.
                    tooltipTextBounds.X += rtl ? 0 : img.Width + tooltipImageToTextGap;
                    tooltipTextBounds.Width -= img.Width + tooltipImageToTextGap;
                }
            }

            TextRenderer.DrawText(e.Graphics, e.ToolTipText, e.Font,
                tooltipTextBounds, MinimapTheme.ToolTipText, ToolTipFlags);
        }

        /// <summary>
        /// Sets the size only when an activity icon is found; otherwise e.ToolTipSize keeps
        /// whatever value the event arrived with.
        /// </summary>
        void HandleGetToolTipSize(object sender, ToolTipEx.GetToolTipSizeEventArgs e)
        {
            IWorkflowUIControl workflowControl = Target as IWorkflowUIControl;

            if (workflowControl != null)
            {
                string name = e.ToolTipText;
                Obnevio.Workflow.ComponentModel.IActivityProxyEx activity = workflowControl.Workflow.GetActivityByName(name);
                Image img = activity == null ? null : ActivityUIFactory.GetActivityImage(activity, 1.0M, false);
                if (img != null)
                {
                    // We want to preserve the tooltip multi-line behavior but still account for our custom image -
                    // So wrap the minimap source's activity name text before drawing the tooltip, not after
                    int maxWidth = uxToolTip.ToolTipMaxWidth;
                    // Names wider than the maximum width get explicit line breaks here, so the
                    // measured height below already counts the wrapped lines.
                    if (TextRenderer.MeasureText(name, SystemFonts.StatusFont).Width > maxWidth)
                    {
                        name = name.InsertLineBreaks(maxWidth, SystemFonts.StatusFont);
                    }
                    Size tooltipTextSize = TextRenderer.MeasureText(name, SystemFonts.StatusFont,
                        new Size(maxWidth, int.MaxValue), TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
                    Padding toolTipPadding = new Padding(Application.RenderWithVisualStyles ? 3 : 2);
                    toolTipPadding.Right = 0;
                    // With visual styles the width is text + 3 + 2 + icon, e.g. 100 + 3 + 2 + 16 =
                    // 121, and the height is max(text, icon) + 6.
                    e.ToolTipSize = new Size(tooltipTextSize.Width + toolTipPadding.Horizontal
                        + tooltipImageToTextGap + img.Width,
                        Math.Max(tooltipTextSize.Height, img.Height) + toolTipPadding.Vertical);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            ISupportMinimap target = this.Target;
            // The cached image can be stale if SupportsMinimap has changed, so this is checked
            // again before anything is drawn.
            if (target == null || !target.SupportsMinimap)
            {
                return;
            }

            decimal scale = this.GetScale();
            Bitmap minimap = this.MinimapImage;
            if (scale <= 0 || minimap == null)
            {
                return;
            }

            int scaledScrollableAreaWidth = (int)Math.Round(target.ScrollableArea.Width * scale);
            int scaledScrollableAreaHeight = (int)Math.Round(target.ScrollableArea.Height * scale);
            // The image is centred in the padded client area, e.g. 150x150 with padding 12 and a
            // 126x63 image gives image_x = 12 and image_y = 12 + (126 - 63) / 2 = 43.
            int image_x = this.Padding.Left + (this.Width - this.Padding.Horizontal - scaledScrollableAreaWidth) / 2;
            int image_y = this.Padding.Top + (this.Height - this.Padding.Vertical - scaledScrollableAreaHeight) / 2;

            // The bitmap was rendered at this scale, so it is drawn unscaled and is clipped if it
            // overflows the control.
            e.Graphics.DrawImageUnscaledAndClipped(minimap, new Rectangle(image_x, image_y, minimap.Width, minimap.Height));

            int scaledViewableRegionWidth = (int)Math.Round(target.ViewableRegion.Width * scale);
            int scaledViewableRegionHeight = (int)Math.Round(target.ViewableRegion.Height * scale);

            int view_x = image_x + (int)Math.Round(target.ViewableRegion.Left * scale);
            int view_y = image_y + (int)Math.Round(target.ViewableRegion.Top * scale);

            // The viewer box is drawn only when at least one scaled dimension of the scrollable
            // area is larger than the viewable region; when everything is visible, no box is
            // drawn.
            if (scaledScrollableAreaWidth > scaledViewableRegionWidth || scaledScrollableAreaHeight > scaledViewableRegionHeight)
            {
                // Clamp it so it doesn't stick out - this can happen with small scrollbar amounts, e.g. control width of 1000 height of 1000
                // with an area of 1005 x 1005.
                scaledViewableRegionWidth = Math.Min(scaledViewableRegionWidth, scaledScrollableAreaWidth);
                scaledViewableRegionHeight = Math.Min(scaledViewableRegionHeight, scaledScrollableAreaHeight);

                // The rectangle is drawn one pixel outside the region so it frames the visible
                // part instead of covering its edge pixels.
                e.Graphics.DrawRectangle(MinimapTheme.ViewerBoxPen, view_x - 1, view_y - 1,
                    scaledViewableRegionWidth + 1, scaledViewableRegionHeight + 1);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // A left click jumps the view to the click point and, if the click is inside the
            // image, starts drag tracking.
            if (e.Button == MouseButtons.Left)
            {
                MoveViewableAreaToLocation(e.Location);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                trackMouseMovement = false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (trackMouseMovement)
            {
                MoveViewableAreaToLocation(e.Location);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            try
            {
                // Converts the raw delta to notches; one standard notch is 120 / 120 = 1.
                int delta = e.Delta / SystemInformation.MouseWheelScrollDelta;

                // The wheel scrolls the currently selected workflow control taken from the UI
                // manager, not necessarily Target.
                IWorkflowUIControl workflowControl = DUIManagerBase.Instance.SelectedWorkflowUIControl;

                if (workflowControl != null)
                {
                    // Shift redirects scrolling to the horizontal bar only when both bars are
                    // visible; with only a horizontal bar visible, the wheel always scrolls
                    // horizontally.
                    if (workflowControl.VerticalScrollBar.IsVisible)
                    {
                        bool scrollHorizontally = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;

                        if (workflowControl.HorizontalScrollBar.IsVisible && scrollHorizontally)
                        {
                            // Each notch scrolls a tenth of a large change, in the opposite
                            // direction to the delta, e.g. one notch up with LargeChange 500 gives
                            // -1 * 500 / 10 = -50.
                            workflowControl.Scroll(-delta * workflowControl.HorizontalScrollBar.LargeChange / 10, true);
                            ((HandledMouseEventArgs)e).Handled = true;
                        }
                        else
                        {
                            workflowControl.Scroll(-delta * workflowControl.VerticalScrollBar.LargeChange / 10, false);
                            ((HandledMouseEventArgs)e).Handled = true;
                        }
                    }
                    else if (workflowControl.HorizontalScrollBar.IsVisible)
                    {
                        workflowControl.Scroll(-delta * workflowControl.HorizontalScrollBar.LargeChange / 10, true);
                        ((HandledMouseEventArgs)e).Handled = true;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The scale depends on the control's size, so the bitmap must be re-rendered at the new
        /// size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            RefreshMinimapImage();
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, "Minimap Pane", true, HelpEventSource.Designer, null);
            // Marked handled after showing the minimap help topic so the request is not also
            // handled by parent controls.
            hevent.Handled = true;
            base.OnHelpRequested(hevent);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // RefreshMinimapImage renders nothing while hidden, so becoming visible again needs a
            // fresh render.
            RefreshMinimapImage();
        }

        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            RefreshMinimapImage();
        }

        /// <summary>
        /// A change to the viewable region only moves the box, so the existing bitmap is repainted
        /// immediately without being rebuilt.
        /// </summary>
        void Target_ViewableRegionChanged(object sender, EventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// A new scrollable size changes the scale and the bitmap dimensions, so the image is
        /// rebuilt.
        /// </summary>
        void Target_ScrollableAreaChanged(object sender, EventArgs e)
        {
            RefreshMinimapImage();
        }

        void Target_RequestRedraw(object sender, EventArgs e)
        {
            RefreshMinimapImage();
        }

        /// <summary>
        /// Centres the target's viewable region on the clicked point, turning control coordinates
        /// into unscaled target coordinates.
        /// </summary>
        void MoveViewableAreaToLocation(Point location)
        {
            decimal scale = GetScale();
            ISupportMinimap target = this.Target;
            if (target == null || scale <= 0)
            {
                return;
            }

            int scaledScrollableAreaWidth = (int)Math.Round(target.ScrollableArea.Width * scale);
            int scaledScrollableAreaHeight = (int)Math.Round(target.ScrollableArea.Height * scale);
            // Unlike OnPaint, image_x and image_y here leave out the leading padding, which is
            // added back in the hit test and offset below.
            int image_x = (this.Width - this.Padding.Horizontal - scaledScrollableAreaWidth) / 2;
            int image_y = (this.Height - this.Padding.Vertical - scaledScrollableAreaHeight) / 2;

            // Points outside the drawn image are ignored, and drag tracking does not start from
            // them.
            if (location.X < this.Padding.Left + image_x || location.X >= this.Width - this.Padding.Right - image_x
                || location.Y < this.Padding.Top + image_y || location.Y >= this.Height - this.Padding.Bottom - image_y)
            {
                return;
            }

            int scaledViewableRegionWidth = (int)Math.Round(target.ViewableRegion.Width * scale);
            int scaledViewableRegionHeight = (int)Math.Round(target.ViewableRegion.Height * scale);

            int mouseInImage_x = location.X - this.Padding.Left - image_x;
            int mouseInImage_y = location.Y - this.Padding.Top - image_y;

            // Shifts the point by half the scaled region, e.g. with scale 0.126, a 400x300 region
            // becomes 50x38, and a point at (63, 31) in the image gives (38, 12), which unscales
            // to (302, 95).
            int view_x = mouseInImage_x - scaledViewableRegionWidth / 2;
            int view_y = mouseInImage_y - scaledViewableRegionHeight / 2;

            int unscaled_x = (int)Math.Round(view_x / scale);
            int unscaled_y = (int)Math.Round(view_y / scale);

            target.MoveViewableRegion(new Point(unscaled_x, unscaled_y));
            // Any accepted position turns on tracking, so the following mouse moves keep dragging
            // until the left button is released.
            trackMouseMovement = true;
        }

        /// <summary>
        /// Returns the largest scale at which the whole scrollable area fits inside the padded
        /// client area, or 0 when there is no usable target or the area has a zero dimension;
        /// callers treat 0 as "draw nothing".
        /// </summary>
        decimal GetScale()
        {
            ISupportMinimap target = this.Target;

            if (target == null || !target.SupportsMinimap)
            {
                return 0.0M;
            }

            Size scrollableArea = target.ScrollableArea;
            if (scrollableArea.Height > 0 && scrollableArea.Width > 0)
            {
                decimal scaleX = (decimal)(this.Width - this.Padding.Horizontal) / scrollableArea.Width;
                decimal scaleY = (decimal)(this.Height - this.Padding.Vertical) / scrollableArea.Height;
                // Taking the smaller axis keeps the aspect ratio, e.g. 126x126 available for a
                // 1000x500 area gives min(0.126, 0.252) = 0.126.
                return Math.Min(scaleX, scaleY);
            }
            else
            {
                return 0.0M;
            }
        }

        void ToolTip_ShowingToolTip(object sender, ToolTipEx.ShowingToolTipEventArgs e)
        {
            // Tooltips are cancelled while dragging so they do not pop up over the region being
            // moved.
            e.Cancel = target == null || !this.ShowToolTips || trackMouseMovement || !target.SupportsMinimap;

            if (!e.Cancel)
            {
                decimal scale = GetScale();
                if (scale > 0)
                {
                    Size scrollableArea = target.ScrollableArea;
                    int image_width = (int)Math.Round(scrollableArea.Width * scale);
                    int image_height = (int)Math.Round(target.ScrollableArea.Height * scale);
                    int image_x = this.Padding.Left + (this.Width - this.Padding.Horizontal - image_width) / 2;
                    int image_y = this.Padding.Top + (this.Height - this.Padding.Vertical - image_height) / 2;
                    // The target decides the tooltip text from the hover position, given the same
                    // scale and image origin that OnPaint uses.
                    target.GetToolTip(e, scale, new Point(image_x, image_y));
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        public void RefreshMinimapImage()
        {
            ISupportMinimap target = this.Target;
            // Clearing the image when hidden or unsupported releases the bitmap and makes OnPaint
            // draw nothing.
            if (target != null && target.SupportsMinimap && this.Visible)
            {
                decimal scale = GetScale();
                if (scale > 0)
                {
                    Size scrollableArea = target.ScrollableArea;
                    int width = (int)Math.Round(scrollableArea.Width * scale);
                    int height = (int)Math.Round(target.ScrollableArea.Height * scale);
                    // The bitmap is exactly the scaled scrollable size, so OnPaint can draw it
                    // unscaled.
                    Bitmap image = new Bitmap(width, height);

                    using (Graphics graphics = Graphics.FromImage(image))
                    {
                        // The target draws itself into the bitmap at the given scale, and the
                        // graphics object is released before the bitmap is cached.
                        target.DrawMinimap(graphics, scale, new Rectangle(0, 0, width, height));
                    }

                    MinimapImage = image;
                }
                else
                {
                    MinimapImage = null;
                }
            }
            else
            {
                MinimapImage = null;
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Minimap
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.AppWorkspace;
            this.MinimumSize = new Size(48, 48);
            this.Name = "Minimap";
            this.Padding = new Padding(12);
            this.ResumeLayout(false);
        }
    }
}
