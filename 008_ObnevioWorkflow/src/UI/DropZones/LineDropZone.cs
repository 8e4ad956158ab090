using System;
using System.Drawing;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI.DropZones
{
    /// <summary>
    /// Represents the strip between two branches of a composite laid out horizontally (and the
    /// strips before the first and after the last branch). A drop there adds a branch at the
    /// index; while a drag goes on the strip shows a vertical line where the branch would go.
    /// </summary>
    public class LineDropZone : AnchorDropZone
    {
        /// <summary>Creates an instance using the specified target and index.</summary>
        /// <param name="target">The composite activity which owns this drop zone.</param>
        /// <param name="index">The index at which the dropped activities become branches.</param>
        public LineDropZone(ICompositeActivityUI target, int index)
            : base(target, index)
        {
        }

        /// <summary>
        /// The mouse snaps to the middle of the strip, where the line is drawn.
        /// </summary>
        public override Point SnapToLocation
        {
            get
            {
                Rectangle bounds = this.Bounds;
                return new Point(this.Middle(bounds), bounds.Y + (bounds.Height / 2));
            }
        }

        /// <summary>Nothing is drawn while no drag goes on.</summary>
        public override void DrawInactive(Graphics g, bool dragOperationInProgress)
        {
        }

        /// <summary>
        /// Draws the line where the branch would be inserted: a thin line while the mouse is
        /// elsewhere, a bar as wide as the anchor when it is over the strip.
        /// </summary>
        public override void DrawActive(Graphics g, bool currentlySnappedTo)
        {
            Rectangle bounds = this.Bounds;
            int middle = this.Middle(bounds);
            if (!currentlySnappedTo)
            {
                g.DrawLine(CanvasTheme.ActivityDropZoneLinePen, middle, bounds.Y, middle, bounds.Bottom - 1);
            }
            else
            {
                int width = Math.Max(3, Math.Min(this.AnchorSize / 4, bounds.Width));
                g.FillRectangle(CanvasTheme.ActivityDropZoneLineBrush, middle - (width / 2), bounds.Y, width, bounds.Height);
            }
        }

        private int Middle(Rectangle bounds)
        {
            return bounds.X + this.Ceiling(bounds.Width / 2.0) - 1;
        }
    }
}
