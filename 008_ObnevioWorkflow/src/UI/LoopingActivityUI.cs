/*
 * Draws a composite activity whose connecting lines also show a loop-back path. After the base
 * class draws its ordinary lines, a four-point line runs from below the children out to the side
 * padding, up to just under the header, and back in to the centre line. An arrowhead marks the end
 * of the line only at scale 1, outside compact layout and at zoom 1.0 or more. Subclasses can turn
 * the loop-back off through DrawLoopbackLine, and the attribute names PrintableLoopingActivityUI
 * as the type used for printing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// This class is the same as <see cref="CompositeActivityUI"/> except that it drawns a line
    /// from the last child to the header of the activity.
    /// </summary>
    [PrintableActivityUI(typeof(PrintableLoopingActivityUI))]
    public class LoopingActivityUI : CompositeActivityUI
    {
        #region Constructors

        public LoopingActivityUI(ICompositeActivityProxyEx activity)
            : base(activity)
        {
        }

        #endregion Constructors

        /// <summary>
        /// Lets subclasses drop the loop-back path while keeping the base connecting lines; here it
        /// is always drawn.
        /// </summary>
        protected virtual bool DrawLoopbackLine
        {
            get
            {
                return true;
            }
        }

        protected override void DrawConnectingLines(Graphics g, decimal scale, Point origin)
        {
            base.DrawConnectingLines(g, scale, origin);

            // The loop is only drawn in vertical orientation, and only while this activity is
            // expanded and not under a collapsed ancestor.
            if (Orientation == Orientation.Vertical &&
                IsExpanded && !IsAncestorCollapsed && DrawLoopbackLine)
            {
                // In compact layout an empty loop has nothing to go around, so no path is drawn.
                if (UseCompactLayout && Children.Count == 0)
                {
                    return;
                }

                // Determine if the drawing is at full scale.
                bool antiAlias = (scale == 1.0m);

                // Determine if should draw arrowheads.
                bool drawArrowhead = !this.UseCompactLayout &&
                                     antiAlias &&
                                     this.ZoomLevel >= 1.0m;

                int topY = Top + ComponentBounds["Contents"].Top + LayoutConstants["HeaderToLinesGap"];
                int bottomY = Top + ComponentBounds["Contents"].Bottom;

                // Adjust the line so that the arrow head shows without getting dwarfed by the 
                // activity icons below.
                int arrowHeadSize = (int)(6 * ZoomLevel);
                // When an arrowhead will be drawn, the top leg is raised by the arrowhead size so
                // the arrow sits clear of the first child. For example, at zoom 1.0 arrowHeadSize
                // is 6, so a SpaceAboveChildren of 20 leaves 14 and middleY becomes topY + 7
                // instead of topY + 10.
                int shrinkBottomBy = Children.Count > 0 && !UseCompactLayout && drawArrowhead ? arrowHeadSize : 0;

                int spaceBetween = LayoutConstants["SpaceAboveChildren"] - shrinkBottomBy;

                int middleY = topY + (int)Math.Ceiling(spaceBetween / 2d);
                // The bottom leg sits halfway down the space below the children, rounded up, less
                // one pixel.
                int newBottomY = bottomY - (int)Math.Ceiling(LayoutConstants["SpaceBelowChildren"] / 2d) - 1;

                int middleX = Left + (int)Math.Ceiling(Width / 2d) - 1;
                // The side leg runs through the middle of the right padding, measured from the
                // left edge in right-to-left layout. For example, Left 100, Width 200 and
                // Padding.Right 20 give middleX 199, with otherEndX 290 left-to-right or 110
                // right-to-left.
                int otherEndX = RightToLeft ? Left + Padding.Right / 2 : Left + Width - Padding.Right / 2;

                // The points run from bottom centre to the side, up, then back to the centre, so
                // linePoints[3] is where the arrowhead goes.
                Point[] linePoints = new Point[]{new Point(middleX, newBottomY),
                                                new Point(otherEndX, newBottomY),
                                                new Point(otherEndX, middleY),
                                                new Point(middleX, middleY)};

                Pen connectingLinePen = GetConnectingLinePen(true, scale, ZoomLevel);
                // The points are worked out from Left and Top without scaling; scale and origin
                // are handed to DrawLinesScaled along with them.
                DrawingUtil.DrawLinesScaled(g, scale, origin, connectingLinePen, linePoints);

                // Draw arrow head
                if (drawArrowhead)
                {
                    // No scale is passed here, because drawArrowhead is only true at scale 1. The
                    // arrow points back toward the centre line, which is left, or right in
                    // right-to-left layout.
                    DrawingUtil.DrawArrowHead(g,
                                                ConnectingLineBrush,
                                                linePoints[3],
                                                RightToLeft ? ArrowDirection.Right : ArrowDirection.Left,
                                                arrowHeadSize,
                                                arrowHeadSize);
                }
            }
        }
    }
}
