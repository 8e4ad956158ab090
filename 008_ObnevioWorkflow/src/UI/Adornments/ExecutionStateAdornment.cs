/*
 * Draws a colored frame around an activity to show its execution state, and nothing while the
 * activity is unexecuted. The colors are static and shared by every instance, while each instance
 * keeps its own pens, which the pen properties get from DrawingUtil.CheckPen using the current
 * color and cache in fields. Draw asks GetPen for the pen matching the state, then stacks inset
 * one-pixel rectangles into a frame whose thickness follows the zoom level. Dispose releases the
 * cached pens.
 */
namespace Obnevio.Workflow.UI.Adornments
{
    using Obnevio;
    using Obnevio.UI;
    using Obnevio.Workflow;
    using Obnevio.Workflow.ComponentModel;
    using System;
    using System.Drawing;

    public class ExecutionStateAdornment : AdornmentBase
    {
        /// <summary>
        /// These colors are static, so setting one through its public property changes it for every
        /// instance; each pen property passes the current static color to CheckPen on every access.
        /// </summary>
        private static Color completedColor = Color.FromArgb(0x87, 0xf7, 0x17);
        /// <summary>
        /// Frame width in pixels at zoom 1, which Draw scales by the zoom level; it has no setter.
        /// </summary>
        private static int borderThickness = 3;
        private static Color errorColor = Color.FromArgb(0xe1, 0, 40);
        private static Color warningColor = Color.FromArgb(0xff, 0xff, 0);
        private static Color cancelledColor = Color.Purple;
        private Pen completedPen;
        private Pen errorPen;
        private Pen warningPen;
        private Pen cancelledPen;
        private static Color executingColor = Color.Blue;
        private Pen executingPen;

        public ExecutionStateAdornment(IActivityUI activity) : base(activity)
        {
            base.ZOrder = 0x3e8;
            base.Flags = ActivityUIAdornmentFlags.Unselectable;
        }

        public static Color CompletedColor
        {
            get
            {
                return completedColor; }
            set
            {
                completedColor = value; }
        }

        public static int BorderThickness
        {
            get
            {
                return borderThickness; }
        }

        protected Pen CompletedPen
        {
            get
            {
                // Each access hands the cached pen, the current color and width 1 to CheckPen and
                // stores the result, so the field holds the pen last returned and Dispose can
                // release it.
                this.completedPen = DrawingUtil.CheckPen(this.completedPen, CompletedColor, 1);
                return this.completedPen;
            }
        }

        public static Color ErrorColor
        {
            get
            {
                return errorColor; }
            set
            {
                errorColor = value; }
        }

        protected Pen ErrorPen
        {
            get
            {
                this.errorPen = DrawingUtil.CheckPen(this.errorPen, ErrorColor, 1);
                return this.errorPen;
            }
        }

        public static Color WarningColor
        {
            get
            {
                return warningColor; }
            set
            {
                warningColor = value; }
        }

        protected Pen WarningPen
        {
            get
            {
                this.warningPen = DrawingUtil.CheckPen(this.warningPen, WarningColor, 1);
                return this.warningPen;
            }
        }

        public static Color CancelledColor
        {
            get
            {
                return cancelledColor; }
            set
            {
                cancelledColor = value; }
        }

        protected Pen CancelledPen
        {
            get
            {
                this.cancelledPen = DrawingUtil.CheckPen(this.cancelledPen, CancelledColor, 1);
                return this.cancelledPen;
            }
        }

        public static Color ExecutingColor
        {
            get
            {
                return executingColor; }
            set
            {
                executingColor = value; }
        }

        protected Pen ExecutingPen
        {
            get
            {
                this.executingPen = DrawingUtil.CheckPen(this.executingPen, ExecutingColor, 1);
                return this.executingPen;
            }
        }

        public override void Dispose()
        {
            // The base is disposed first, then each cached pen is disposed and cleared; the
            // SystemPens.Window pen from GetPen's fallback is never stored, so it is never
            // disposed here.
            base.Dispose();
            if (this.completedPen != null)
            {
                this.completedPen.Dispose();
                this.completedPen = null;
            }
            if (this.errorPen != null)
            {
                this.errorPen.Dispose();
                this.errorPen = null;
            }
            if (this.warningPen != null)
            {
                this.warningPen.Dispose();
                this.warningPen = null;
            }
            if (this.cancelledPen != null)
            {
                this.cancelledPen.Dispose();
                this.cancelledPen = null;
            }
            if (this.executingPen != null)
            {
                this.executingPen.Dispose();
                this.executingPen = null;
            }
        }

        public override void Draw(Graphics g)
        {
            ExecutionState executionState = base.Activity.ExecutionState;
            if (executionState != ExecutionState.Unexecuted)
            {
                System.Drawing.Pen pen = this.GetPen(executionState);
                System.Drawing.Rectangle bounds = base.Bounds;
                // Compact layout uses a fixed two-pixel frame whatever the zoom.
                bool compactLayout = (base.Activity is ISupportCompactLayout) && ((ISupportCompactLayout) base.Activity).UseCompactLayout;
                // Otherwise the thickness is BorderThickness times zoom, rounded, and at least 1:
                // zoom 2 gives 6, zoom 0.25 gives round(0.75) = 1, and zoom 0.1 gives 0, raised to
                // 1.
                int frameThickness = compactLayout ? 2 : Math.Max((int) Math.Round(BorderThickness * base.Activity.ZoomLevel), 1);
                for (int i = 0; i < frameThickness; i++)
                {
                    // Ring i is inset by i pixels on each side, and the extra -1 is needed because
                    // DrawRectangle covers width + 1 pixels: a 100 by 40 bounds gives 99 by 39 for
                    // i = 0 and 97 by 37 for i = 1, keeping every ring inside the bounds.
                    g.DrawRectangle(pen, bounds.X + i, bounds.Y + i, (bounds.Width - (i * 2)) - 1, (bounds.Height - (i * 2)) - 1);
                }
            }
        }

        /// <summary>
        /// Maps each of the five drawn states to its own pen; any other value returns the system
        /// Window pen, which is neither cached nor disposed.
        /// </summary>
        protected Pen GetPen(ExecutionState executionState)
        {
            if (executionState == ExecutionState.Completed)
            {
                return this.CompletedPen;
            }
            if (executionState == ExecutionState.Error)
            {
                return this.ErrorPen;
            }
            if (executionState == ExecutionState.Warning)
            {
                return this.WarningPen;
            }
            if (executionState == ExecutionState.Cancelled)
            {
                return this.CancelledPen;
            }
            if (executionState == ExecutionState.Executing)
            {
                return this.ExecutingPen;
            }
            return System.Drawing.SystemPens.Window;
        }
    }
}
