using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.Workflow;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Project;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Handles mouse events on the canvas: hovering over an activity and dragging activities.
    /// </summary>
    public class CanvasMouseEventManager : MouseEventManagerBase
    {
        #region Fields

        private IDropZone snappedToZone;
        private List<IDropZone> validDragMoveZones = new List<IDropZone>();
        private List<IDropZone> validDragCopyZones = new List<IDropZone>();
        /// <summary>
        /// Holds the zones where move and copy validity differ, so only these need repainting when
        /// the Control key toggles between copy and move.
        /// </summary>
        private Collection<IDropZone> copyOnlyOrMoveOnlyZones = new Collection<IDropZone>(); // Zones that are valid for move but not for copy or vice versa

        private Image cursorShadowImage;
        private string cursorShadowText = string.Empty;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CanvasMouseEventManager"/> class.
        /// </summary>
        /// <param name="canvas">The canvas upon which activities are drawn.</param>
        public CanvasMouseEventManager(ICanvasUI canvas)
            : base(canvas)
        {
        }

        #endregion Constructors

        #region Property Wrappers

        /// <summary>
        /// Gets the zones where an activity can be dropped when dragging with a move action.
        /// </summary>
        public ReadOnlyCollection<IDropZone> ValidDragMoveZones
        {
            get { return validDragMoveZones.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the zones where an activity can be dropped when dragging with a copy action.
        /// </summary>
        public ReadOnlyCollection<IDropZone> ValidDragCopyZones
        {
            get { return validDragCopyZones.AsReadOnly(); }
        }

        /// <summary>
        /// Gets or sets the zone where a dragged activity is about to be dropped.
        /// </summary>
        public IDropZone SnappedToZone
        {
            get { return snappedToZone; }
            set
            {
                // The old and new zones are both invalidated, so the indicator is erased from the
                // old area and drawn in the new one; assigning the same zone does nothing.
                if (snappedToZone != value)
                {
                    // Invalidate the zone area to erase the zone indicator.
                    if (snappedToZone != null) { Canvas.Invalidate(snappedToZone.InvalidateBounds); }
                    snappedToZone = value;
                    // Invalidate the zone area to redraw the zone indicator.
                    if (snappedToZone != null) { Canvas.Invalidate(snappedToZone.InvalidateBounds); }
                }
            }
        }

        /// <summary>
        /// Gets the formatting flags to use when drawing shadow text next to the mouse cursor.
        /// </summary>
        public TextFormatFlags CursorShadowFlags
        {
            get
            {
                TextFormatFlags flags =
                    TextFormatFlags.EndEllipsis
                    | TextFormatFlags.NoClipping
                    | TextFormatFlags.NoPrefix
                    | TextFormatFlags.SingleLine
                    | TextFormatFlags.VerticalCenter
                    | TextFormatFlags.LeftAndRightPadding;

                // In right-to-left layouts the text is right-aligned and laid out right to left,
                // matching how UpdateCursorShadowBounds places the shadow to the left of the
                // cursor.
                if (Canvas.Container.RightToLeft == RightToLeft.Yes)
                {
                    flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                }

                return flags;
            }
        }

        /// <summary>
        /// Gets or sets an image of a tool to draw near the mouse cursor.
        /// </summary>
        public Image CursorShadowImage
        {
            get { return cursorShadowImage; }
            set { cursorShadowImage = value; }
        }

        /// <summary>
        /// Gets or sets text to draw near the mouse cursor.
        /// </summary>
        public string CursorShadowText
        {
            get { return cursorShadowText; }
            set { cursorShadowText = value; }
        }

        /// <summary>
        /// Gets the point that represents the distance between the mouse cursor and the top-left corner of the cursor shadow.
        /// </summary>
        public Point CursorShadowOffset
        {
            get
            {
                // In compact layout the zoom is ignored (factor 1). For example, at zoom 1.5 the
                // offset is 12 + 12 = 24 pixels horizontally and always 8 pixels vertically.
                decimal zoomLevelFactor = Canvas.UseCompactLayout ? 1.0m : Canvas.ZoomLevel;
                int xOffset = 12 + (int)(8m * zoomLevelFactor);
                int yOffset = 8;
                Point offset = new Point(xOffset, yOffset);
                return offset;
            }
        }

        public Font CursorShadowFont
        {
                get
                {
                    // The caller disposes this font unless it is a system font; see
                    // UpdateCursorShadowBounds.
                    return ActivityUIFactory.GetFont(SystemFonts.DefaultFont, Canvas.UseCompactLayout ? 1.0m : Canvas.ZoomLevel);
                }
        }

        #endregion Property Wrappers

        #region Methods

        /// <summary>
        /// Called before a drag operation begins.
        /// </summary>
        /// <param name="draggedActivities">The activities being dragged.</param>
        public override void OnDragOperationIsBeginning(ReadOnlyCollection<IActivityProxyEx> draggedActivities)
        {
            base.OnDragOperationIsBeginning(draggedActivities);

            // Move image and text into place for the drag operation
            if (draggedActivities.Count == 1)
            {
                CursorShadowImage = ActivityUIFactory.GetActivityImage(draggedActivities[0], Canvas.UseCompactLayout ? 1.0m : Canvas.ZoomLevel, false);
                CursorShadowText = draggedActivities[0].DisplayName;
            }
            else if (draggedActivities.Count > 1)
            {
                CursorShadowText = Resources.DraggingMultipleActivities;
            }

            // Get the zones that allow us to move or copy
            RefreshDropZones(draggedActivities);
        }

        /// <summary>
        /// Called after a drag operation has ended.
        /// </summary>
        public override void OnDragOperationHasEnded()
        {
            base.OnDragOperationHasEnded();

            CursorShadowImage = null;
            CursorShadowText = string.Empty;
            validDragMoveZones.Clear();
            validDragCopyZones.Clear();
            copyOnlyOrMoveOnlyZones.Clear();
            SnappedToZone = null;
        }

        /// <summary>
        /// Gets the type of operation that can be performed when dropping the dragged activity.
        /// </summary>
        /// <param name="location">The location of the cursor relative to the top left corner of the canvas.</param>
        /// <param name="draggedActivities">The activities being dragged.</param>
        /// <returns>Copy or Move, depending on whether the control key is pressed, or else None if the drag is not allowed at the cursor's location.</returns>
        public override DragDropEffects GetDragEffect(Point location, ReadOnlyCollection<IActivityProxyEx> draggedActivities)
        {
            // The Control key is read on every call, so the user can switch between copy and move
            // mid-drag.
            bool isDragCopy = (Control.ModifierKeys & Keys.Control) == Keys.Control;

            IDropZone snapZone = GetDropZoneAtPoint(location, isDragCopy);
            SnappedToZone = snapZone;

            // When the copy/move mode flips, only zones valid for one mode and not the other
            // change their appearance, so just those are repainted.
            if (WasDragCopy != isDragCopy)
            {
                foreach (IDropZone zone in copyOnlyOrMoveOnlyZones)
                {
                    Canvas.Invalidate(zone.InvalidateBounds);
                }

                // Flag that the drag-copy state has changed.
                WasDragCopy = isDragCopy;
            }

            base.GetDragEffect(location, draggedActivities);

            if (snapZone != null)
            {
                // Move is returned when Control is up and Copy when it is down; None means no
                // valid zone lies under the cursor for the current mode.
                if (!isDragCopy) { return DragDropEffects.Move; }
                else { return DragDropEffects.Copy; }
            }
            else
            {
                return DragDropEffects.None;
            }
        }

        /// <summary>
        /// Gets the composite activity and index for where to drop a dragged activity.
        /// </summary>
        /// <param name="location">The point on the canvas where the activity was dropped.</param>
        /// <param name="target">The composite activity in which to drop the dragged activity.</param>
        /// <param name="index">The index at which the dragged activity is to be added into the target composite activity.</param>
        public override void GetDropTarget(Point location, out ICompositeActivityProxyEx target, out int index)
        {
            if (SnappedToZone != null)
            {
                // The zone target's activity is cast to a composite proxy; RefreshDropZones makes
                // the same cast when it builds the valid zones.
                target = (ICompositeActivityProxyEx)SnappedToZone.Target.Activity;
                index = SnappedToZone.Index;
            }
            else
            {
                target = null;
                // -1 together with a null target means there is no drop target.
                index = -1;
            }
        }

        /// <summary>
        /// Calculates on-screen bounds for the mouse cursor shadow while dragging.
        /// </summary>
        /// <param name="location">The location of the cursor relative to the top left corner of the canvas.</param>
        /// <param name="draggedActivities">The activities being dragged.</param>
        protected override void UpdateCursorShadowBounds(Point location, ReadOnlyCollection<IActivityProxyEx> draggedActivities)
        {
            Font textFont = null;
            int bundleWidth, bundleHeight;
            try
            {
              // The font may be newly created at the current zoom, so the finally block disposes
              // it; system fonts are shared and are not disposed.
              textFont = CursorShadowFont;
              decimal zoomLevelFactor = Canvas.UseCompactLayout ? 1.0m : Canvas.ZoomLevel;

              // Text width is capped at 200 pixels scaled by zoom and kept to one line
              // (EndEllipsis truncates it). At zoom 2 the cap is 400 pixels, and 16 pixels of
              // padding are added.
              Size maxShadowTextSize = new Size((int)(200m * zoomLevelFactor), textFont.Height);
              bundleWidth = TextRenderer.MeasureText(CursorShadowText, textFont, maxShadowTextSize, CursorShadowFlags).Width;
              bundleWidth += (int)(8m * zoomLevelFactor);
              bundleHeight = textFont.Height;

              if (CursorShadowImage != null)
              {
                // The image is 16 pixels square scaled by zoom, and the bundle height grows to fit
                // it if it is taller than the text.
                int imageScaledDimension = (int)(16m * zoomLevelFactor);
                bundleWidth += imageScaledDimension;
                bundleHeight = Math.Max(bundleHeight, imageScaledDimension);
              }
            }
            finally
            {
                if (textFont != null && !textFont.IsSystemFont) { textFont.Dispose(); }
            }

            Point offset = CursorShadowOffset;
            IDropZone snapZone = SnappedToZone;
            if (!Canvas.RightToLeft)
            {
              if (snapZone != null)
              {
                // When snapped, the shadow sits next to the zone's snap point and is centred on it
                // vertically, offset by half the bundle height, instead of following the cursor.
                CursorShadowBounds = new Rectangle(
                  snapZone.SnapToLocation.X - bundleHeight / 2,
                  snapZone.SnapToLocation.Y - bundleHeight / 2,
                  bundleWidth,
                  bundleHeight);
              } else {
                CursorShadowBounds = new Rectangle(location.X + offset.X, location.Y + offset.Y, bundleWidth, bundleHeight);
              }
            } else {
              if (snapZone != null)
              {
                // In right-to-left layouts the shadow extends leftwards, so its left edge is the
                // anchor point minus the bundle width.
                CursorShadowBounds = new Rectangle(
                  snapZone.SnapToLocation.X + bundleHeight / 2 - bundleWidth,
                  snapZone.SnapToLocation.Y - bundleHeight / 2,
                  bundleWidth,
                  bundleHeight);
              }
              else {
                CursorShadowBounds = new Rectangle(location.X - offset.X - bundleWidth, location.Y + offset.Y, bundleWidth, bundleHeight);
              }
            }
        }

        /// <summary>
        /// Updates the zones where the dragged activity can be dropped.
        /// </summary>
        /// <param name="draggedActivities">The activities being dragged.</param>
        private void RefreshDropZones(ReadOnlyCollection<IActivityProxyEx> draggedActivities)
        {
            validDragMoveZones.Clear();
            validDragCopyZones.Clear();
            copyOnlyOrMoveOnlyZones.Clear();

            // A depth-first walk over the composites. Only expanded composites are searched, and
            // read-only ones add no zones of their own but their children are still visited.
            Stack<ICompositeActivityUI> compositeActivities = new Stack<ICompositeActivityUI>();
            compositeActivities.Push(Canvas.RootActivityUI);
            while (compositeActivities.Count > 0)
            {
                ICompositeActivityUI composite = compositeActivities.Pop();
                if (composite.IsExpanded)
                {
                    if (!composite.ReadOnly)
                    {
                        bool canMove, canCopy, checkAllowMultiple;
                        int draggedActivityIndex;

                        foreach (IDropZone zone in composite.DropZones)
                        {
                            canMove = false;

                            // Read-only dragged activities can never be moved, only copied.
                            if (!CanvasDragDropManager.DraggedActivitiesAreReadOnly)
                            {
                                canMove = ((ICompositeActivityProxyEx)zone.Target.Activity).CanAddChildren(draggedActivities, zone.Index, false, out checkAllowMultiple);

                                // If there's only 1 activity being dragged...
                                // we won't allow moves on its own drop zone. That's just a no-op
                                if (canMove && draggedActivities.Count == 1 && draggedActivities[0].Parent != null && draggedActivities[0].Parent == zone.Target.Activity)
                                {
                                    draggedActivityIndex = draggedActivities[0].Parent.Children.IndexOf(draggedActivities[0]);
                                    // For a single activity dragged within its own parent, the
                                    // zones just before (index i) and just after (index i+1) it
                                    // would leave the order unchanged. For example, an activity at
                                    // index 3 cannot be moved to zone 3 or zone 4.
                                    canMove = (zone.Index != draggedActivityIndex && zone.Index != draggedActivityIndex + 1);
                                }

                                if (canMove) { validDragMoveZones.Add(zone); }
                            }

                            canCopy = false;

                            // Read-only activities can still be copied when they are dragged from
                            // another canvas.
                            if (!CanvasDragDropManager.DraggedActivitiesAreReadOnly || Canvas != CanvasDragDropManager.DraggedActivitiesCanvas)
                            {
                                canCopy = ((ICompositeActivityProxyEx)zone.Target.Activity).CanAddChildren(draggedActivities, zone.Index, true, out checkAllowMultiple);
                                if (canCopy) { validDragCopyZones.Add(zone); }
                            }

                            // XOR keeps the zones that are valid for exactly one of move or copy.
                            if (canCopy ^ canMove) { copyOnlyOrMoveOnlyZones.Add(zone); }
                        }
                    }

                    foreach (IActivityUI activity in composite.Children)
                    {
                        if (activity is ICompositeActivityUI)
                        {
                            compositeActivities.Push((ICompositeActivityUI)activity);
                        }
                    }
                }
            }

            // Reverse so that the trailing zone for a child activity will be iterated *before* the leading zone of its parent. This avoids certain clipping problems.
            validDragMoveZones.Reverse();
            // GetDropZoneAtPoint returns the first zone that contains the point, so this order
            // decides which zone wins where zones overlap.
            validDragCopyZones.Reverse();
        }

        /// <summary>
        /// Only the list for the current mode is searched, so a zone that is valid only for the
        /// other mode never snaps. Returns null if no zone contains the point.
        /// </summary>
        private IDropZone GetDropZoneAtPoint(Point location, bool isDragCopy)
        {
            List<IDropZone> dropZonesToConsider = isDragCopy ? validDragCopyZones : validDragMoveZones;
            foreach (IDropZone zone in dropZonesToConsider)
            {
                if (zone.Bounds.Contains(location))
                {
                    return zone;
                }
            }

            return null;
        }

        #endregion Methods
    }
}
