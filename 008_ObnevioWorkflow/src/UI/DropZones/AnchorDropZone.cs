using System;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using System.Drawing;
#if !CLIENT_LIB
using System.ComponentModel.Design;
#else
using Obnevio.Workflow.ClientLibrary;
#endif

using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI.DropZones
{
    /// <summary>
    /// Represents a drop zone for ICompositeActivityUI objects.
    /// </summary>
    public class AnchorDropZone : IDropZone, IDisposable
    {
        static Image image;
        static Image mirroredImage;

        private WeakReference target;
        private System.Drawing.Rectangle bounds;
        private int index = -1;

        /// <summary>
        /// Initializes an instance of AnchorDropZone.
        /// </summary>
        /// <param name="target">The target activity UI for this drop target.</param>
        /// <param name="index">The index within the collection to drop into.</param>
        public AnchorDropZone(ICompositeActivityUI target, int index)
        {
            this.target = new WeakReference(target);
            this.index = index;
        }

        /// <summary>
        /// Gets the target composite activity UI for this drop zone.
        /// </summary>
        public ICompositeActivityUI Target
        {
            get
            {
                // Since our Target only contains a weak reference, we need to retrieve the real object.
                if ((this.target != null) && (this.target.IsAlive))
                {
                    return (ICompositeActivityUI)target.Target;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the index position into the target which the drop zone represents.
        /// </summary>
        public int Index
        {
            get
            {
                return this.index;
            }
        }

        /// <summary>
        /// Gets or sets the bounds of this drop zone.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Note that if you choose to override this behavior with your own use of the Bounds property,
        /// you will need to override the Bounds property as well, otherwise you will have unexcpected behavior.
        /// </para>
        /// </remarks>
        public System.Drawing.Rectangle Bounds
        {
            get
            {
                // We need to calculate the drop bounds based upon the size and position of the Target.

                // The virtual canvas does not support negative numbers.  To avoid this we need to
                // use a statc sized area for our drop location.  This isn't perfect since it means
                // we need to compensate when the view is scrolled, but it is better than nothing and
                // gets us past the virtual canvas problem.

                Rectangle result = new Rectangle(this.Target.Left + this.bounds.X, this.Target.Top + this.bounds.Y, this.bounds.Width, this.bounds.Height);
                return result;
            }
            set
            {
                // We need to base our calculations off of the target bounds.  Therefore, we should translate
                // the provided value into an absolute value that is independent of the target activity
                // bounds.
                this.bounds = new Rectangle(value.X - this.Target.Left, value.Y - this.Target.Top, value.Width, value.Height);
            }
        }

        /// <summary>
        /// Gets a rectangle that indicates any additional regions of the drop zone that must be invalidated when
        /// forcing a redraw.
        /// By default this is the bounds of the drop zone, but you can override this behavior to invalidate a
        /// different portion of the drop zone.
        /// </summary>
        public virtual Rectangle InvalidateBounds
        {
            get
            {
                return this.Bounds;
            }
        }

        /// <summary>
        /// Gets a point that indicates a location to snap the mouse to during a drop zone operation.
        /// </summary>
        /// <remarks>
        /// The default implementation returns the center of the drop zone.
        /// If your DropZone subclass does not want mouse snapping to occur during a drop zone operation,
        /// you can override and return Point.Empty from this property.
        /// </remarks>
        public virtual Point SnapToLocation
        {
            get
            {
                Rectangle bounds = this.Bounds;
                return new Point(bounds.X + (bounds.Width / 2), bounds.Y + (bounds.Height / 2));
            }
        }

        /// <summary>
        /// Gets or sets the drop anchor image.
        /// </summary>
        protected static Image Image
        {
            get
            {
                if (AnchorDropZone.image == null)
                {
                    AnchorDropZone.image = Obnevio.Workflow.Resources.DropAnchor;
                }

                return AnchorDropZone.image;
            }
        }

        protected static Image MirroredImage
        {
            get
            {
                if (mirroredImage == null)
                {
                    mirroredImage = (Image)Obnevio.Workflow.Resources.DropAnchor.Clone();
                    mirroredImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }

                return mirroredImage;
            }
        }

        protected bool UseCompactLayout
        {
            get
            {
                return this.Target is ISupportCompactLayout && ((ISupportCompactLayout)this.Target).UseCompactLayout;
            }
        }

        protected int AnchorSize
        {
            get
            {
                if (this.UseCompactLayout)
                {
                    return 5;
                }
                else
                {
                    if (this.Target.ZoomLevel == (decimal)2.0)
                    {
                        return Image.Width * 2;
                    }
                    else if (this.Target.ZoomLevel == (decimal)1.0 ||
                        this.Target.ZoomLevel >= (decimal)0.75)
                    {
                        return Image.Width;
                    }
                    else if (this.Target.ZoomLevel == (decimal).5)
                    {
                        return 5;
                    }
                    else if (this.Target.ZoomLevel == (decimal).25)
                    {
                        return 3;
                    }
                    else
                    {
                        return Image.Width;
                    }
                }
            }
        }

        /// <summary>
        /// This method will be called during the paint operation for the drop zone when
        /// the drop zone is not active.  Implement this method to do any drawing required
        /// to visualize the drop zone when not active.
        /// </summary>
        /// <param name="g">The graphics surface used for drawing.</param>
        /// <param name="dragOperationInProgress">If a drag operation is currently in progress; Otherwise false.</param>
        public virtual void DrawInactive(System.Drawing.Graphics g, bool dragOperationInProgress)
        {
            // The Anchor drop zone does not render anything in the inactive state.
            return;
        }

        /// <summary>
        /// This method will be called during the paint operation for the drop zone when
        /// the drop zone is active.  Implement this method to do any drawing required
        /// to visualize the drop zone when active.
        /// </summary>
        /// <param name="g">A System.Drawing.Graphics instance that represents the drawing surface to perform the drawing on.</param>
        /// <param name="currentlySnappedTo">A value indicating if the mouse is currently over the drop zone.</param>
        /// <remarks>The default implementation will manage highlighting the activity that will receive the drop.</remarks>
        public virtual void DrawActive(System.Drawing.Graphics g, bool currentlySnappedTo)
        {
            Rectangle bounds = this.Bounds;
                        
            if (!currentlySnappedTo)
            {
                if (this.UseCompactLayout || this.Target.ZoomLevel < (decimal)0.75)
                {
                    int left = bounds.X + ((bounds.Width - AnchorSize) / 2);
                    int top = bounds.Y + ((bounds.Height - AnchorSize) / 2);
                    g.FillRectangle(CanvasTheme.ActivityDropZoneLineBrush, left, top,
                        AnchorSize, AnchorSize);
                }
                else
                {
                    Image image = (this.Target.RightToLeft) ? MirroredImage : Image;
                    int left = bounds.X + (int)Math.Ceiling((bounds.Width - AnchorSize) / 2.0);
                    int top = bounds.Y + (int)Math.Floor((bounds.Height - AnchorSize) / 2.0);

                    // Compensate for the deviating placement with RTL and vertical orientation
                    if (this.Target.RightToLeft && this.Target.Orientation == Orientation.Vertical)
                    {
                        left--;
                    }

                    g.DrawImage(image, left, top, AnchorSize, AnchorSize);
                }
            }
            else
            {
                decimal zoom = (this.UseCompactLayout) ? (decimal)1.0 : this.Target.ZoomLevel;
                // compensate for collapsed activity image bounds size = 16 x 16

                Rectangle imageBounds = (this.Target.ComponentBounds.ContainsKey("Image")) ?
                    this.Target.ComponentBounds["Image"] :
                    new Rectangle(0, 0, (int)(16 * zoom), (int)(16 * zoom));

                int left = bounds.X + ((bounds.Width - imageBounds.Width) / 2);
                int top = bounds.Y + ((bounds.Height - imageBounds.Height) / 2) - 1;

                g.FillRectangle(CanvasTheme.CanvasBackgroundBrush, left, top, imageBounds.Width, imageBounds.Height + 1);
            }
        }

        /// <summary>
        /// Releases any resources.
        /// </summary>
        public virtual void Dispose()
        {
        }

        protected int Ceiling(double value)
        {
            return (int)Math.Ceiling(value);
        }
    }
}
