/*
 * Shows an expand or collapse toggle on a composite activity and flips the activity's IsExpanded
 * on a left click. The picture is chosen anew on every read of Image or LargeImage from the
 * current expanded state and the right-to-left flag, so the adornment stores no image of its own.
 * Normal 16-pixel and large 32-pixel bitmaps, and horizontally flipped copies for right-to-left,
 * are created lazily and cached in static fields shared by all instances.
 */
namespace Obnevio.Workflow.UI.Adornments
{
    using Obnevio.Workflow;
    using Obnevio.Workflow.ComponentModel;
    using Obnevio.Workflow.UI.Adornments;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class ExpandCollapseAdornment : ImageAdornment
    {
        private bool rightToLeft;
        private static Image expandedImage;
        private static Image collapsedImage;
        private static Image expandedImageLarge;
        private static Image collapsedImageLarge;
        private static Image expandedImageMirrored;
        private static Image collapsedImageMirrored;
        private static Image expandedImageLargeMirrored;
        private static Image collapsedImageLargeMirrored;

        /// <summary>
        /// Returns the cached flipped copy, creating it on first use by cloning the source and
        /// flipping it about the vertical axis, so the shared source bitmap stays unchanged and
        /// each mirrored variant is built only once.
        /// </summary>
        private static Image Mirrored(Image source, ref Image mirrored)
        {
            if (mirrored == null)
            {
                mirrored = (Image)source.Clone();
                mirrored.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }
            return mirrored;
        }

        /// <summary>
        /// Passes a null image because the ImageAdornment constructor assigns Image and LargeImage
        /// through their virtual setters, which here accept only null; the default AdornmentOptions
        /// fill and outline the toggle only while it is hot.
        /// </summary>
        public ExpandCollapseAdornment(ICompositeActivityUI activity) : base(activity, null, new AdornmentOptions())
        {
        }

        public override bool HandleClick(Point location, MouseButtons button)
        {
            // A left click toggles the state and reports the click as handled even when the
            // activity is not composite; other buttons go to the base handling.
            if (button == MouseButtons.Left)
            {
                ICompositeActivityUI owner = this.Activity as ICompositeActivityUI;
                if (owner != null)
                {
                    owner.IsExpanded = !owner.IsExpanded;
                }
                return true;
            }
            return base.HandleClick(location, button);
        }

        protected override void OnVisibleChanged()
        {
            base.OnVisibleChanged();
            // After the base handling, the activity is asked to update with the
            // ForceActivityToUpdateLayout key.
            this.Activity.Update("ForceActivityToUpdateLayout");
        }

        public override Image Image
        {
            get
            {
                ICompositeActivityUI owner = this.Activity as ICompositeActivityUI;
                if (owner != null)
                {
                    if (owner.IsExpanded)
                    {
                        // The expanded state shows the bitmap built from the CollapseActivity
                        // icon, the collapsed state the one built from ExpandActivity.
                        return this.rightToLeft ? Mirrored(ExpandCollapseAdornment.ExpandedImage, ref expandedImageMirrored) : ExpandCollapseAdornment.ExpandedImage;
                    }
                    return this.rightToLeft ? Mirrored(ExpandCollapseAdornment.CollapsedImage, ref collapsedImageMirrored) : ExpandCollapseAdornment.CollapsedImage;
                }
                return null;
            }
            // Only null is accepted, since the base constructor assigns null; any other image
            // throws NotSupportedException because the picture is derived from the state.
            set
            {
                if (value != null)
                {
                    throw new NotSupportedException();
                }
            }
        }

        public override Image LargeImage
        {
            get
            {
                ICompositeActivityUI owner = this.Activity as ICompositeActivityUI;
                if (owner != null)
                {
                    if (owner.IsExpanded)
                    {
                        // ImageAdornment.Draw uses this 32-pixel image only when the scale is
                        // exactly 2.
                        return this.rightToLeft ? Mirrored(ExpandedImageLarge, ref expandedImageLargeMirrored) : ExpandedImageLarge;
                    }
                    return this.rightToLeft ? Mirrored(CollapsedImageLarge, ref collapsedImageLargeMirrored) : CollapsedImageLarge;
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    throw new NotSupportedException();
                }
            }
        }

        protected static Image ExpandedImage
        {
            get
            {
                // Loaded on first access and then kept for all instances, with the temporary Icon
                // disposed once converted; these static bitmaps never reach the inherited image
                // fields, so ImageAdornment.Dispose does not dispose them.
                if (expandedImage == null)
                {
                    using (System.Drawing.Icon icon = new Icon(Obnevio.Workflow.Resources.CollapseActivity, 0x10, 0x10))
                    {
                        expandedImage = icon.ToBitmap();
                    }
                }
                return expandedImage;
            }
        }

        protected static Image CollapsedImage
        {
            get
            {
                if (collapsedImage == null)
                {
                    using (System.Drawing.Icon icon = new Icon(Obnevio.Workflow.Resources.ExpandActivity, 0x10, 0x10))
                    {
                        collapsedImage = icon.ToBitmap();
                    }
                }
                return collapsedImage;
            }
        }

        protected static Image ExpandedImageLarge
        {
            get
            {
                if (expandedImageLarge == null)
                {
                    using (System.Drawing.Icon icon = new Icon(Obnevio.Workflow.Resources.CollapseActivity, 0x20, 0x20))
                    {
                        expandedImageLarge = icon.ToBitmap();
                    }
                }
                return expandedImageLarge;
            }
        }

        protected static Image CollapsedImageLarge
        {
            get
            {
                if (collapsedImageLarge == null)
                {
                    using (System.Drawing.Icon icon = new Icon(Obnevio.Workflow.Resources.ExpandActivity, 0x20, 0x20))
                    {
                        collapsedImageLarge = icon.ToBitmap();
                    }
                }
                return collapsedImageLarge;
            }
        }

        public bool RightToLeft
        {
            get
            {
                return this.rightToLeft; }
            set
            {
                // No redraw is requested here; the new flag takes effect the next time Image or
                // LargeImage is read.
                if (this.rightToLeft != value)
                {
                    this.rightToLeft = value;
                }
            }
        }
    }
}
