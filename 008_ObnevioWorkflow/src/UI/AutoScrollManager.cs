/*
 * Implements middle-button auto-scrolling on a control. A middle press while either scrollbar is
 * visible records the press point as the origin, captures the mouse and starts a 25 ms timer. On
 * each tick, Scroll moves each visible scrollbar by a step that grows with the mouse's distance
 * from the origin. Draw paints a shaded circle with a no-move cursor image at the origin, and
 * UpdateCursor picks a pan cursor that matches the scroll direction. The mode ends on any mouse
 * press while it is active, on a middle release after scrolling has happened, or when the control
 * loses focus.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Timers;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Timer = System.Timers.Timer;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Handles scrolling on a control which uses scrollbars.
    /// </summary>
    public class AutoScrollManager : IDisposable
    {
        /// <summary>
        /// Half the side of the square dead zone around the origin; it is also subtracted from each
        /// axis distance before a speed zone is chosen.
        /// </summary>
        int radius = 16;
        /// <summary>
        /// Width in pixels of each speed zone beyond the dead zone.
        /// </summary>
        int zoneSize = 50;
        /// <summary>
        /// Scroll step per tick for each zone, from nearest to farthest; any distance past the last
        /// zone keeps the largest step.
        /// </summary>
        int[] zoneSpeeds = new int[] { 2, 4, 8, 16, 32, 64 };

        Control control;
        HorizontalScrollBar uxHorizontalScrollBar;
        VerticalScrollBar uxVerticalScrollBar;
        bool enabled;

        Point origin = Point.Empty;
        /// <summary>
        /// Square of side 2 * radius centred on the origin; while the mouse is inside it, a timer
        /// tick only updates the cursor.
        /// </summary>
        Rectangle noMoveBounds = Rectangle.Empty;
        /// <summary>
        /// Tells a press-drag-release apart from a plain middle click, so that MouseUp ends only
        /// the first.
        /// </summary>
        bool scrolledSinceInitiated;

        Timer timer;

        Cursor preferredCursor = Cursors.Default;

        public AutoScrollManager(Control control, HorizontalScrollBar horizontalScroll, VerticalScrollBar verticalScroll)
        {
            this.control = control;
            this.uxHorizontalScrollBar = horizontalScroll;
            this.uxVerticalScrollBar = verticalScroll;

            this.control.MouseDown += new MouseEventHandler(Control_MouseDown);
            this.control.MouseUp += new MouseEventHandler(Control_MouseUp);
            this.control.LostFocus += new EventHandler(Control_LostFocus);

            timer = new Timer();
            timer.Interval = 25;
            timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
            // Raises Elapsed on the control's UI thread, so Timer_Elapsed can use the control and
            // the scrollbars directly.
            timer.SynchronizingObject = this.control;
        }

        /// <summary>
        /// Is the scrolling currently enabled?
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            // Keeps mouse capture, the cursor, the timer and the painted circle in step with the
            // flag. Capture lets mouse moves outside the control still reach it. The cursor update
            // reads the new value, so it shows a no-move cursor when turning on and Default when
            // turning off.
            private set
            {
                if (enabled != value)
                {
                    enabled = value;

                    control.Capture = enabled;
                    UpdateCursor(null, null);

                    timer.Enabled = enabled;

                    control.Invalidate();
                }
            }
        }

        private EventHandler preferredCursorChanged;

        public event EventHandler PreferredCursorChanged
        {
            add
            {
                preferredCursorChanged += value;
            }
            remove
            {
                preferredCursorChanged -= value;
            }
        }

        public Cursor PreferredCursor
        {
            get
            {
                return preferredCursor;
            }
            // Changes only on a real change. With no subscriber the cursor goes straight onto the
            // control; otherwise the subscribers apply it.
            private set
            {
                if (preferredCursor != value)
                {
                    preferredCursor = value;
                    if (preferredCursorChanged == null)
                    {
                        control.Cursor = value;
                    }
                    else
                    {
                        preferredCursorChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Paints nothing unless the mode is active. The circle is shifted one pixel up and left
        /// and made one pixel larger than the dead zone, and the cursor image drawn in it matches
        /// the visible scrollbars. The caller's smoothing mode is restored afterwards.
        /// </summary>
        public void Draw(Graphics g)
        {
            if (Enabled)
            {
                SmoothingMode initialSmoothing = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                Rectangle adjustedNoMoveBounds = new Rectangle(noMoveBounds.X - 1, noMoveBounds.Y - 1, noMoveBounds.Width + 1, noMoveBounds.Height + 1);
                using (Brush shadingBrush = new SolidBrush(Color.FromArgb(128, CanvasTheme.CanvasBackground)))
                {
                    g.FillEllipse(shadingBrush, adjustedNoMoveBounds);
                }

                g.DrawEllipse(Pens.Black, adjustedNoMoveBounds);

                if (uxVerticalScrollBar.Visible && uxHorizontalScrollBar.Visible)
                {
                    Cursors.NoMove2D.Draw(g, noMoveBounds);
                }
                else if (uxVerticalScrollBar.Visible)
                {
                    Cursors.NoMoveVert.Draw(g, noMoveBounds);
                }
                else if (uxHorizontalScrollBar.Visible)
                {
                    Cursors.NoMoveHoriz.Draw(g, noMoveBounds);
                }

                g.SmoothingMode = initialSmoothing;
            }
        }

        /// <summary>
        /// Computes each axis step separately from the offset to the origin. For example, with
        /// radius 16 and zoneSize 50, a mouse 120 px right gives (120 - 16) / 50 = 2, so the step
        /// is 8. At 400 px the result is 7, which is clamped to 5, so the step is 64. At 10 px left
        /// there is no horizontal step.
        /// </summary>
        public void Scroll(Point position)
        {
            int xDifference = position.X - origin.X;
            int yDifference = position.Y - origin.Y;

            int hStep = 0;

            if (uxHorizontalScrollBar.Visible)
            {
                int xDiffAbs = Math.Abs(xDifference) - radius;
                if (xDiffAbs > 0)
                {
                    int index = Math.Min(xDiffAbs / zoneSize, zoneSpeeds.Length - 1);
                    hStep = zoneSpeeds[index];
                    if (xDifference < 0)
                    {
                        hStep = -hStep;
                    }
                }
            }

            int vStep = 0;

            if (uxVerticalScrollBar.Visible)
            {
                int yDiffAbs = Math.Abs(yDifference) - radius;
                if (yDiffAbs > 0)
                {
                    int index = Math.Min(yDiffAbs / zoneSize, zoneSpeeds.Length - 1);
                    vStep = zoneSpeeds[index];
                    if (yDifference < 0)
                    {
                        vStep = -vStep;
                    }
                }
            }

            // In right-to-left layout the horizontal step is negated; the direction flags and the
            // cursor are worked out after this flip.
            if (control.RightToLeft == RightToLeft.Yes)
            {
                hStep = -hStep;
            }

            // Null means no scrolling on that axis; true means a positive step (right or down) and
            // false a negative one.
            bool? scrollingHorizontally = hStep == 0 ? (bool?)null : (hStep > 0);
            bool? scrollingVertically = vStep == 0 ? (bool?)null : (vStep > 0);

            UpdateCursor(scrollingHorizontally, scrollingVertically);

            if (scrollingHorizontally.HasValue || scrollingVertically.HasValue)
            {
                // Drawing is suspended so that both scrollbar moves repaint once; without that
                // support the control is repainted immediately with Update.
                ISuspendDrawing suspensibleControl = control as ISuspendDrawing;

                if (suspensibleControl != null)
                {
                    suspensibleControl.SuspendDrawing();
                }

                if (scrollingHorizontally.HasValue)
                {
                    uxHorizontalScrollBar.Scroll(hStep);
                }

                if (scrollingVertically.HasValue)
                {
                    uxVerticalScrollBar.Scroll(vStep);
                }

                if (suspensibleControl != null)
                {
                    suspensibleControl.ResumeDrawing();
                }
                else
                {
                    control.Update();
                }
            }
        }

        /// <summary>
        /// Shows Default when the mode is off. It shows a no-move cursor for the visible scrollbars
        /// when neither axis moves, and otherwise a pan cursor named for the direction. A true
        /// vertical flag is south, and a true horizontal flag is east.
        /// </summary>
        private void UpdateCursor(bool? scrollingHorizontally, bool? scrollingVertically)
        {
            Cursor newCursor = Cursors.Default;

            if (Enabled)
            {
                if (scrollingHorizontally == null && scrollingVertically == null)
                {
                    if (uxHorizontalScrollBar.Visible && uxVerticalScrollBar.Visible)
                    {
                        newCursor = Cursors.NoMove2D;
                    }
                    else if (uxVerticalScrollBar.Visible)
                    {
                        newCursor = Cursors.NoMoveVert;
                    }
                    else if (uxHorizontalScrollBar.Visible)
                    {
                        newCursor = Cursors.NoMoveHoriz;
                    }
                }
                else
                {
                    // Both flags being null is handled above, so here the vertical flag has a
                    // value.
                    if (scrollingHorizontally == null)
                    {
                        if (scrollingVertically.Value)
                        {
                            newCursor = Cursors.PanSouth;
                        }
                        else
                        {
                            newCursor = Cursors.PanNorth;
                        }
                    }
                    else if (scrollingHorizontally.Value)
                    {
                        if (scrollingVertically == null)
                        {
                            newCursor = Cursors.PanEast;
                        }
                        else if (scrollingVertically.Value)
                        {
                            newCursor = Cursors.PanSE;
                        }
                        else
                        {
                            newCursor = Cursors.PanNE;
                        }
                    }
                    else
                    {
                        if (scrollingVertically == null)
                        {
                            newCursor = Cursors.PanWest;
                        }
                        else if (scrollingVertically.Value)
                        {
                            newCursor = Cursors.PanSW;
                        }
                        else
                        {
                            newCursor = Cursors.PanNW;
                        }
                    }
                }
            }

            PreferredCursor = newCursor;
        }

        #region Event Handlers

        /// <summary>
        /// Reads the live mouse position in client coordinates, so scrolling continues while the
        /// mouse is held still outside the dead zone.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Point mousePosition = control.PointToClient(Control.MousePosition);

            if (!noMoveBounds.Contains(mousePosition))
            {
                Scroll(mousePosition);

                scrolledSinceInitiated = true;
            }
            else
            {
                UpdateCursor(null, null);
            }
        }

        /// <summary>
        /// Any button pressed while the mode is active only ends it. The early return keeps that
        /// same press from starting the mode again.
        /// </summary>
        private void Control_MouseDown(object sender, MouseEventArgs e)
        {
            if (Enabled)
            {
                Enabled = false;
                return;
            }

            if (e.Button == MouseButtons.Middle)
            {
                if (uxHorizontalScrollBar.Visible || uxVerticalScrollBar.Visible)
                {
                    Enabled = true;
                    origin = e.Location;
                    noMoveBounds = new Rectangle(origin.X - radius, origin.Y - radius, 2 * radius, 2 * radius);
                    scrolledSinceInitiated = false;
                }
            }
        }

        /// <summary>
        /// A release after scrolling ends the mode. A release without scrolling leaves it on, so a
        /// plain middle click switches to hands-free scrolling until the next press.
        /// </summary>
        private void Control_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Middle)
            {
                if (uxHorizontalScrollBar.Visible || uxVerticalScrollBar.Visible)
                {
                    if (scrolledSinceInitiated && Enabled)
                    {
                        Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Leaving the control always ends the mode, which also releases capture and stops the
        /// timer.
        /// </summary>
        private void Control_LostFocus(object sender, EventArgs e)
        {
            Enabled = false;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// References are cleared and the timer is disposed, so the manager cannot be used after
        /// this call.
        /// </summary>
        public void Dispose()
        {
            if (uxHorizontalScrollBar != null)
            {
                uxHorizontalScrollBar = null;
            }

            if (uxVerticalScrollBar != null)
            {
                uxVerticalScrollBar = null;
            }

            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }

            if (control != null)
            {
                // The handlers are removed by delegate equality. All three are removed before the
                // control reference is cleared.
                control.MouseDown -= new MouseEventHandler(Control_MouseDown);
                control.MouseUp -= new MouseEventHandler(Control_MouseUp);
                control.LostFocus -= new EventHandler(Control_LostFocus);
                control = null;
            }
        }

        #endregion
    }
}
