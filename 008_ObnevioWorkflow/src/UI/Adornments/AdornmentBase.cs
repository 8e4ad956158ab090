using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI.Adornments
{
    /// <summary>
    /// Represents a base UI adornment.
    /// </summary>
    public abstract class AdornmentBase : IActivityUIAdornment, IDisposable
    {
        #region Private Members

        // Weakly references the activity that owns this UI adornment
        private WeakReference activity;

        // Stores the location and size of the UI adornment relative to the activity that owns this adornment
        private Rectangle bounds = Rectangle.Empty;

        // Stores the tool tip text
        private string toolTipText;

        // Whether the UI adornment is in a hot (highlighted) state
        private bool isHot = false;

        // Whether the UI adornment is visible or not
        private bool visible = true;

        /// <summary>
        /// The flags are set only by derived classes, through the protected setter of Flags.
        /// </summary>
        ActivityUIAdornmentFlags flags;

        // Draws the UI adornment
        public abstract void Draw(Graphics g);

        // Stores the z-order of this UI adornment
        private int zOrder = 10;


        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AdornmentBase"/> class.
        /// </summary>
        /// <param name="activity">The activity that owns this UI adornment.</param>
        public AdornmentBase(IActivityUI activity)
        {
            // The activity is held weakly so that an adornment does not keep a removed activity
            // alive. Because of this, Activity can return null.
            this.activity = new WeakReference(activity);
        }

        #endregion

        #region IActivityUIAdornment Members

        // flags of type ActivityUIAdornmentFlags on whether to show or hide particular
        // adornments (boundary, layout, etc)
        public ActivityUIAdornmentFlags Flags
        {
            get
            {
                return this.flags;
            }
            protected set
            {
                this.flags = value;
            }
        }

        /// <summary>
        /// The activity that owns this UI adornment.
        /// </summary>
        public IActivityUI Activity
        {
            get
            {
                // IsAlive and Target are read separately, so the activity can be collected between
                // the two reads and Target can still be null.
                if (this.activity.IsAlive)
                    return (IActivityUI)this.activity.Target;
                else
                    return null;
            }
        }

        /// <summary>
        /// The location and size of this UI adornment in root WorkflowUI coordinates.
        /// </summary>
        public virtual Rectangle Bounds
        {
            get
            {
                // Bounds are stored relative to the owning activity, which lets the adornment move
                // with it without updating. For example, with the activity at (100, 50) and stored
                // offset (5, 5), the getter returns (105, 55). This throws if the activity has
                // been collected.
                return new Rectangle(this.Activity.Left + this.bounds.X, this.Activity.Top + this.bounds.Y,
                    this.bounds.Width, this.bounds.Height);
            }
            set
            {
                // The comparison is made in root coordinates. Setting the same absolute rectangle
                // does not raise OnBoundsChanged.
                if (this.Bounds != value)
                {
                    Rectangle oldBounds = this.bounds;

                    // The value is converted back to an offset from the activity. Both arguments
                    // passed to OnBoundsChanged are relative rectangles, not root coordinates.
                    this.bounds = new Rectangle(value.X - this.Activity.Left, value.Y - this.Activity.Top,
                        value.Width, value.Height);

                    this.OnBoundsChanged(oldBounds, this.bounds);
                }
            }
        }

        /// <summary>
        /// The tool tip text for this UI adornment.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                return this.toolTipText;
            }
            set
            {
                // The change callback fires only on an actual change. A null value and an empty
                // string count as different.
                if (this.toolTipText != value)
                {
                    string oldToolTipText = this.toolTipText;
                    this.toolTipText = value;

                    this.OnToolTipTextChanged(oldToolTipText, this.toolTipText);
                }
            }
        }

        /// <summary>
        /// Whether the UI adornment is in a hot (highlighted) state or not.
        /// </summary>
        public virtual bool IsHot
        {
            get
            {
                return this.isHot;
            }
            set
            {
                if (this.isHot != value)
                {
                    this.isHot = value;
                    this.OnIsHotChanged();
                }
            }
        }

        /// <summary>
        /// Whether this UI adornment is visible or not.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                if (this.visible != value)
                {
                    this.visible = value;
                    this.OnVisibleChanged();
                }
            }
        }

        /// <summary>
        /// Z-order of the UI adornment.  This property defines
        /// the order in which one UI adornment will be drawn in relation
        /// to another UI adornment.
        /// </summary>
        public int ZOrder
        {
            get
            {
                return this.zOrder;
            }
            protected set
            {
                this.zOrder = value;
            }
        }

        /// <summary>
        /// Returns the canvas control that is backing this UI adornment's activity.
        /// </summary>
        protected Control CanvasControl
        {
            get
            {
                // A composite activity counts as its own starting parent. Otherwise the search
                // starts from the activity's parent and walks up to the first IWorkflowUI.
                ICompositeActivityUI parent = (this.Activity is ICompositeActivityUI) ? (ICompositeActivityUI)this.Activity : this.Activity.Parent;

                while (parent != null)
                {
                    // The container of the workflow UI is assumed to be a Control. Any other type
                    // makes this cast throw.
                    if (parent is IWorkflowUI)
                        return (Control)((IWorkflowUI)parent).Container;

                    parent = parent.Parent;
                }

                // Null means the activity is not attached under a workflow UI.
                return null;
            }
        }

        /// <summary>
        /// Returns whether an activity has the ISupportCompactLayout flag enabled or not.
        /// </summary>
        protected bool UseCompactLayout
        {
            get
            {
                return (this.Activity is ISupportCompactLayout) && ((ISupportCompactLayout)this.Activity).UseCompactLayout;
            }
        }

        /// <summary>
        /// This method is called when the user single-clicks the WorkflowUI control.
        /// </summary>
        /// <param name="location">The location of the click, relative to the WorkflowUI.</param>
        public virtual bool HandleClick(Point location, MouseButtons button)
        {
            // Returning false means the click was not handled here. Derived adornments return true
            // to claim it.
            return false;
        }

        /// <summary>
        /// This method is called when the user double-clicks the WorkflowUI control.
        /// </summary>
        /// <param name="location">The location of the click, relative to the WorkflowUI.</param>
        public virtual bool HandleDoubleClick(Point location, MouseButtons button)
        {
            return false;
        }

        /// <summary>
        /// This method is called when the user hovers the WorkflowUI control.
        /// </summary>
        /// <param name="location">The location of the mouse, relative to the WorkflowUI.</param>
        public virtual bool HandleMouseHover(Point location)
        {
            return false;
        }

        public virtual void Dispose()
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Called after the bounds of the UI adornment have changed.
        /// </summary>
        protected virtual void OnBoundsChanged(Rectangle oldBounds, Rectangle newBounds)
        {
        }

        /// <summary>
        /// Called after the tool tip text of the UI adornment has changed.
        /// </summary>
        protected virtual void OnToolTipTextChanged(string oldToolTipText, string newToolTipText)
        {
        }

        /// <summary>
        /// Called after the hot state of the UI adornment has changed.
        /// </summary>
        protected virtual void OnIsHotChanged()
        {
        }

        /// <summary>
        /// Called after the visibility of the UI adornment has changed.
        /// </summary>
        protected virtual void OnVisibleChanged()
        {
        }

        #endregion
    }
}
