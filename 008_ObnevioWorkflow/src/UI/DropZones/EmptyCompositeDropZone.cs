using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI.DropZones
{
    /// <summary>
    /// Represents a drop target used when a composite activity is completely empty.
    /// </summary>
    public class EmptyCompositeDropZone : AnchorDropZone
    {
        /// <summary>Creates an instance using the specified target and index.</summary>
        /// <param name="target">The composite activity which owns this drop zone.</param>
        /// <param name="index">The index to which activities will be added when they are dropped here.</param>
        public EmptyCompositeDropZone(ICompositeActivityUI target, int index)
            : base(target, index)
        {
        }

        //Font is created per zoom level and not disposed until the the zoom level changes
        private Font font;
        //The zoom level at which the font was created
        private decimal zoomLevelForFont = 1.0M;
        private Font Font
        {
            get
            {
                // The font is rebuilt on first use (font still null) and whenever the target's
                // zoom level differs from the level it was made for, so the text scales with the
                // canvas.
                if (this.font == null || this.zoomLevelForFont != this.Target.ZoomLevel)
                {
                    //dispose the old font
                    if (this.font != null && !this.font.IsSystemFont)
                        this.font.Dispose();

                    //reset and re-create font
                    this.zoomLevelForFont = this.Target.ZoomLevel;
                    this.font = ActivityUIFactory.GetFont(SystemFonts.DefaultFont, this.Target.ZoomLevel, null);
                }
                return font;
            }
        }

        private TextFormatFlags MessageFlags
        {
            get
            {
                TextFormatFlags flags = TextFormatFlags.HorizontalCenter
                    | TextFormatFlags.NoClipping
                    | TextFormatFlags.NoPrefix
                    | TextFormatFlags.VerticalCenter
                    | TextFormatFlags.WordBreak
                    | TextFormatFlags.NoPadding;
                return flags;
            }
        }

        /// <summary>Used to paint the inactive state.</summary>
        public override void DrawInactive(Graphics g, bool dragOperationInProgress)
        {
            Rectangle bounds = this.Bounds;

            // A nested target in compact layout draws nothing while inactive.
            if (this.UseCompactLayout && this.Target.Parent != null)
                return;

            if (dragOperationInProgress)
            {
                // Picks the centre pixel column. For example, width 101 gives X + 50 and width 100
                // gives X + 49.
                int middle = bounds.X + (int)Math.Ceiling(bounds.Width / 2.0) - 1;
                g.DrawLine(CompositeActivityUI.ConnectingLinePenSolid, middle, bounds.Y, middle, bounds.Bottom);
            }
            else
            {
                this.DrawMessage(g, bounds);
            }

        }

        /// <summary>Used to paint the active state.</summary>
        public override void DrawActive(Graphics g, bool currentlySnappedTo)
        {
            Rectangle bounds = this.Bounds;
            int margin = 1;

            // A nested target in compact layout uses the base drop-zone drawing instead of the
            // message.
            if (this.UseCompactLayout && this.Target.Parent != null)
            {
                base.DrawActive(g, currentlySnappedTo);
                return;
            }

            if (!currentlySnappedTo)
            {
                this.DrawMessage(g, bounds);
                // One is subtracted from width and height so the outline stays inside the bounds.
                g.DrawRectangle(CanvasTheme.ActivityDropZoneLinePen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
            else if (Target.ComponentBounds.ContainsKey("Image"))
            {
                Rectangle imageBounds = this.Target.ComponentBounds["Image"];
                int middle = bounds.X + (int)Math.Ceiling(bounds.Width / 2.0) - 1;

                // The image is centred vertically, and the line stops a margin plus one pixel
                // above it. For example, with Y = 0, height 100 and image height 32: floor(68 / 2)
                // - 1 - 1 = 32. The second line then resumes at 32 + 32 + 2 = 66.
                int imageTop = bounds.Y + (int)Math.Floor((bounds.Height - imageBounds.Height) / 2.0) - margin - 1;
                g.DrawLine(CompositeActivityUI.ConnectingLinePenSolid, middle, bounds.Y, middle, imageTop);
                g.DrawLine(CompositeActivityUI.ConnectingLinePenSolid, middle, imageTop + imageBounds.Height + 2 * margin, middle, bounds.Bottom);
            }
        }

        /// <summary>Used to free resources.</summary>
        public override void Dispose()
        {
            //free our font we had created
            if (this.font != null && !this.font.IsSystemFont)
            {
                this.font.Dispose();
                // Clearing the field makes the Font getter create a new font if drawing happens
                // after disposal.
                this.font = null;
            }
            base.Dispose();
        }

        void DrawMessage(Graphics g, Rectangle bounds)
        {
            // Targets that implement IWorkflowUI get the active text colour, and all others get
            // the inactive colour.
            Color color = (this.Target is IWorkflowUI) ? CanvasTheme.ActiveDropZoneText : CanvasTheme.InactiveDropZoneText;
            TextRenderer.DrawText(g, Resources.DropActivitiesHere, this.Font, bounds, color, this.MessageFlags);
        }
    }
}
