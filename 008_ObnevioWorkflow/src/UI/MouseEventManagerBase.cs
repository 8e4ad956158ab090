using Obnevio.Workflow.ComponentModel;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// An abstract implementation of <see cref="IMouseEventHandler"/> that
    /// provides default-behavior for activity interactions.
    /// </summary>
    public abstract class MouseEventManagerBase : ICanvasDragSupport, IMouseEventHandler, IDisposable
    {
        #region Initialization

        /// <summary>
        /// Initializes a new instance of <see cref="MouseEventManagerBase"/>.
        /// </summary>
        /// <param name="canvas">A reference to the canvas associated with these mouse events.</param>
        public MouseEventManagerBase(ICanvasUI canvas)
        {
            // Dispose sets this to null, so any handler called after Dispose fails when it reaches
            // the canvas.
            this.canvas = canvas;
        }

        #endregion

        /// <summary>
        /// Determines if a user is performing a drag operation with
        /// activities on this canvas.
        /// </summary>
        public bool IsDragOperationInProgress 
        {
            get 
            {
                // While an adornment holds the capture, it alone reports drag state. The local
                // flag is set only by OnDragOperationIsBeginning and cleared by
                // OnDragOperationHasEnded.
                if (dragDropThief != null) 
                {
                    return dragDropThief.IsDragOperationInProgress;
                }
                else 
                {
                    return doingDragOperation;
                }
            }
        }

        // cursorShadowBounds
        // Specifies the bounds of a cursor shadow to be drawn on the canvas.
        private Rectangle? cursorShadowBounds = null;
        /// <summary>
        /// Specifies the bounds of a cursor shadow to be drawn on the canvas.
        /// </summary>
        public Rectangle? CursorShadowBounds 
        {
            get { return this.cursorShadowBounds; }
            set 
            {
                // Equal values, including two nulls, cause no repaint.
                if (this.cursorShadowBounds != value)
                {
                    // The old bounds are invalidated before the field is replaced so the previous
                    // shadow gets erased. The new bounds are invalidated afterwards so the shadow
                    // is drawn in its new place.
                    if (this.cursorShadowBounds != null)
                        this.canvas.Invalidate(this.cursorShadowBounds.Value);

                    this.cursorShadowBounds = value;

                    if (this.cursorShadowBounds != null)
                        this.canvas.Invalidate(this.cursorShadowBounds.Value);
                }
            }
        }

        /// <summary>
        /// If an adornment has captured all drag-drop events, this
        /// property will hold a reference to the adornment.
        /// </summary>
        public IMouseEventHandler DragDropThief 
        {
            get { return this.dragDropThief; }
        }

        /// <summary>
        /// The canvas associated with these mouse events.
        /// </summary>
        protected ICanvasUI Canvas
        {
            get { return canvas; }
        }

        /// <summary>
        /// Indicates if the user had Ctrl down when they began the drag operation.
        /// </summary>
        protected bool WasDragCopy
        {
            get { return this.wasDragCopy; }
            set { this.wasDragCopy = value; }
        }

        // canvas
        // A reference to the canvas associated with theses mouse events.
        private ICanvasUI canvas = null;

        // doingDragOperation
        // This flag is true if a drag operation is in progress.
        private bool doingDragOperation = false;

        // The last activity to have the mouse over it when this control was running
        // a drag event.
        private IActivityUI previousHotActivity = null;

        // The last activity to have the mouse over it when this control was running
        // a drag event.
        private IActivityUIAdornment previousHotAdornment = null;

        // wasDragCopy
        // Indicates if the user had Ctrl down when they began the drag operation.  This
        // is then used by the derived class to mimic this behavior because CheckKeyState
        // isn't allowed over DirectX to this would break if DirectX was enabled.
        private bool wasDragCopy = false;

        // activityWasSelectedBeforeMouseDown
        // If the user was holding down the ctrl key when they click an activity this stores
        // if that activity was selected before the click.  This is used for mouse up logic.
        private bool activityWasSelectedBeforeMouseDown = false;

        // deselectAllButFocusOnMouseUp
        // This flag if set indicates when the user has released the mouse that all remaining
        // activities in the SelectionList should be removed, leaving only the activity with 
        // focus.
        private bool deselectAllButFocusOnMouseUp = false;

        // dragDropThief
        // The adornment that has captured all mouse and drag-drop events, if any.
        private IMouseEventHandler dragDropThief = null;

        #region ICanvasDragSupport
        #region GetDropTarget

        /// <summary>
        /// Gets the activity to drop to and the index point for the specified location.
        /// </summary>
        /// <param name="location">The current location of the drag event.</param>
        /// <param name="target">The activity to drop to</param>
        /// <param name="index">the index point</param>
        public abstract void GetDropTarget(Point location, out ICompositeActivityProxyEx target, out int index);

        #endregion

        #region UpdateCursorShadowBounds

        /// <summary>
        /// Update the cursor shadow bounds and invalidate the region
        /// needed to redraw the cursor shadow.
        /// </summary>
        /// <param name="location">The location for the cursor shadow.</param>
        /// <param name="draggedActivities">The activities being dragged.</param>
        protected abstract void UpdateCursorShadowBounds(Point location, ReadOnlyCollection<IActivityProxyEx> draggedActivities);

        #endregion
        #endregion
        #region IMouseEventHandler

        /// <summary>
        /// This method is called when the user does a MouseDown.
        /// </summary>
        /// <param name="location">Where the user did the MouseDown at.</param>
        /// <param name="button">Which mouse button was clicked.</param>
        /// <returns>True to stop the parent from also handling this event.</returns>
        public virtual bool OnMouseDown(Point location, MouseButtons button)
        {
            // Reset on every press so a flag left over from an earlier press cannot narrow the
            // selection on this mouse up.
            this.deselectAllButFocusOnMouseUp = false;
            // This holds the state of the Ctrl key, not Shift. Every use of it below refers to
            // Ctrl.
            bool shiftDown = Control.ModifierKeys.HasFlag(Keys.Control);

            // First attempt to find the adornment and associated activity.
            IActivityUI activity = this.canvas.GetActivityAtPoint(location);
            IActivityUIAdornment adornment = this.canvas.GetAdornmentAtPoint(location);
            // An unselectable adornment is discarded so the press falls through to the activity
            // beneath it. A selectable one redirects the press to the activity that owns it.
            if (adornment != null && !adornment.Flags.HasFlag(ActivityUIAdornmentFlags.Unselectable))
            {
                activity = adornment.Activity;
            }
            else if (adornment != null)
            {
                adornment = null;
            }

            // If we didn't find one, look for an activity (since adornments are always above activities).
            bool activityHit = activity != null && activity.IsPointWithinBounds(location);

            // In compact layout the root activity can be hit anywhere within its bounds.
            if (!activityHit && this.canvas.UseCompactLayout)
            {
                if (this.canvas.RootActivityUI.Bounds.Contains(location))
                {
                    activity = this.canvas.RootActivityUI;
                    activityHit = true;
                }
            }

            if (activityHit || adornment != null)
            {
                // Recorded before the selection changes below. OnMouseUp uses it to turn a
                // Ctrl-click on an already selected activity into a deselect.
                this.activityWasSelectedBeforeMouseDown = activity.IsSelected;

                // Handle selection of the activity right-away so that users
                // can see that activity is being affected (i.e. refresh order, or creation link)
                if (button == MouseButtons.Left)
                {
                    // Pressing on an activity that is already selected, without Ctrl, keeps the
                    // group selected so it can still be dragged together. Narrowing to the focused
                    // activity is deferred to mouse up.
                    this.deselectAllButFocusOnMouseUp = activity.IsSelected && !shiftDown;
                    // The second argument is true only when Ctrl is up and the activity was not
                    // yet selected.
                    this.canvas.SelectionManager.SelectActivity(activity, !shiftDown && !activity.IsSelected);
                }
                else if (button == MouseButtons.Right)
                {
                    if (shiftDown)
                    {
                        // Deselect the activity.
                        this.canvas.SelectionManager.SelectActivity(activity, false);
                    }
                    else
                    {
                        if (activity.IsSelected)
                        {
                            // Deselect all but this item and prepare to select this item on 'MouseUp'
                            this.canvas.SelectionManager.SelectActivity(activity, false);
                        }
                        else
                        {
                            this.canvas.SelectionManager.SelectActivity(activity, true);
                        }
                    }
                }

                // Determine which manager should handle clicking the mouse button
                if (adornment is IMouseEventHandler)
                {
                    // From here on, every mouse and drag event goes to this adornment until mouse
                    // up or drop clears the field.
                    this.dragDropThief = (IMouseEventHandler)adornment;
                    ((IMouseEventHandler)adornment).OnMouseDown(location, button);
                }
                else
                {
                    // Presses on a plain activity, or on an adornment that does not handle mouse
                    // events, go to the shared drag-drop manager.
                    CanvasDragDropManager.HandleMouseDown(this.canvas, activity, location, button);
                }
            }

            // We don't want the scrolling panel to take the event.
            return true;
        }

        /// <summary>
        /// This method is called when the user does a MouseUp.
        /// </summary>
        /// <param name="mouseUpLocation">Where the user did the MouseUp at.</param>
        /// <param name="mouseDownLocation">Where the user did the preceding MouseDown at.</param>
        /// <param name="button">Which mouse button was clicked.</param>
        /// <returns>True to stop the parent from also handling this event.</returns>
        public virtual bool OnMouseUp(Point mouseUpLocation, Point mouseDownLocation, MouseButtons button)
        {
            bool handled = false;

            if (dragDropThief != null)
            {
                // The capture lasts for a single press, so it is cleared as soon as the adornment
                // has seen the release.
                handled |= dragDropThief.OnMouseUp(mouseUpLocation, mouseDownLocation, button);
                dragDropThief = null;
            }
            else
            {
                // Let the drag-drop-manager have a chance to handler this
                CanvasDragDropManager.HandleMouseUp(this.canvas, mouseUpLocation, button);
            }

            // First give the adornment a chance to handle the click.
            IActivityUIAdornment adornment = this.canvas.GetAdornmentAtPoint(mouseDownLocation);
            // Hit tests use the mouse-down location, so the click goes to what was pressed even if
            // the button is released elsewhere.
            if (adornment != null)
            {
                handled |= adornment.HandleClick(mouseDownLocation, button);
            }

            // Then look for an activity (since adornments are always above activities).
            IActivityUI activity = this.canvas.GetActivityAtPoint(mouseDownLocation);
            bool activityHit = activity != null && activity.IsPointWithinBounds(mouseDownLocation);

            // In compact layout the root activity can be hit anywhere within its bounds.
            if (!activityHit && this.canvas.UseCompactLayout)
            {
                if (this.canvas.RootActivityUI.Bounds.Contains(mouseDownLocation))
                {
                    activity = this.canvas.RootActivityUI;
                    activityHit = true;
                }
            }

            if (activityHit)
            {
                if (!handled)
                {
                    // The activity sees the click only if neither the capturing adornment nor an
                    // adornment under the pointer handled it.
                    handled |= activity.HandleClick(mouseDownLocation, button);
                }

                // Check if we've remaining selection items that need to be deselected because the user 
                // selected all current items and only releases their mouse (without moving).
                if (!handled && button == MouseButtons.Left && 
                    this.deselectAllButFocusOnMouseUp)
                {
                    // Select only the item with focus.
                    this.canvas.SelectionManager.SelectActivity(this.canvas.SelectionManager.SelectionFocus, true);
                }

                // If the mouse is released while holding Ctrl, and the activity was previously selected before the
                // mouse was first pressed, then this is an unselect action.
                if (!handled && button == MouseButtons.Left && Control.ModifierKeys.HasFlag(Keys.Control) &&
                    this.activityWasSelectedBeforeMouseDown)
                {
                    // A Ctrl-click on an activity that was already selected before the press
                    // removes it from the selection.
                    this.canvas.SelectionManager.DeselectActivity(activity);
                }
                else if (!handled && button == MouseButtons.Right)
                {
                    // Show the context menu only after the item has been created otherwise the context
                    // menu will display when the 'create activity' target button is hit.
                    this.canvas.Container.ShowContextMenu(mouseUpLocation, activity);
                    // Marked handled so the parent control does not also respond to the
                    // right-click.
                    handled = true;
                }
            }

            // Reset the state variables
            activityWasSelectedBeforeMouseDown = false;
            // deselectAllButFocusOnMouseUp is not cleared here; the next OnMouseDown resets it.
            return handled;
        }

        /// <summary>
        /// This method is called when the user does a MouseClick.
        /// </summary>
        /// <param name="location">Where the user did the MouseClick at.</param>
        /// <param name="button">Which mouse button was clicked.</param>
        /// <returns>True to stop the parent from also handling this event.</returns>
        public virtual bool OnMouseClick(Point location, MouseButtons button)
        {
            // With no capturing adornment, a click is always reported as unhandled.
            return (this.dragDropThief != null) 
                && this.dragDropThief.OnMouseClick(location, button);
        }

        /// <summary>
        /// This method is called when the user does a MouseDoubleClick.
        /// </summary>
        /// <param name="location">Where the user did the MouseDoubleClick at.</param>
        /// <param name="button">Which mouse button was clicked.</param>
        /// <returns>True to stop the parent from also handling this event.</returns>
        public virtual bool OnMouseDoubleClick(Point location, MouseButtons button)
        {
            bool handled = false;

            // First attempt to find the adornment.
            IActivityUIAdornment adornment = this.canvas.GetAdornmentAtPoint(location);

            if (adornment != null) 
            {
                handled = adornment.HandleDoubleClick(location, button);
            }

            // Did they double-click on an activity?
            if (!handled)
            {
                // If we didn't find one, look for an activity (since adornments are always above activities).
                IActivityUI activity = this.canvas.GetActivityAtPoint(location);
                if (activity != null && activity.IsPointWithinBounds(location))
                {
                    handled = activity.HandleDoubleClick(location, button);
                }
            }

            if (dragDropThief != null) 
            {
                // The capturing adornment still receives the double-click even when an adornment
                // or activity has already handled it.
                handled |= this.dragDropThief.OnMouseDoubleClick(location, button);
            }

            return handled;
        }

        /// <summary>
        /// This method is called when the user moves the mouse over the activity IU.
        /// </summary>
        /// <param name="location">Where the user did the MouseMove at.</param>
        public virtual void OnMouseMove(Point location)
        {
            // Hot highlighting is updated before forwarding, so it follows the pointer even while
            // an adornment holds the capture.
            this.UpdateHotActivity(location);
            this.UpdateHotAdornment(location);

            if (this.dragDropThief != null)
            {
                this.dragDropThief.OnMouseMove(location);
            }
            else
            {
                CanvasDragDropManager.HandleMouseMove(this.canvas, location);
            }
        }

        /// <summary>
        /// This method is called when the user moves the mouse into the area of the activity IU.
        /// </summary>
        public virtual void OnMouseEnter()
        {
            if (this.dragDropThief != null)
            {
                this.dragDropThief.OnMouseEnter();
            }
        }

        /// <summary>
        /// This method is called when the user moves the mouse outside the area of the activity IU.
        /// </summary>
        public virtual void OnMouseLeave()
        {
            // Clear any potentially 'hot' items.
            this.UpdateHotActivity(Point.Empty);
            // Point.Empty is the origin, so the hot items are cleared only if nothing is hit at
            // (0,0).
            this.UpdateHotAdornment(Point.Empty);

            if (this.dragDropThief != null)
            {
                this.dragDropThief.OnMouseLeave();
            }
        }

        /// <summary>
        /// This method is called when the user hovers the mouse over the activity IU.
        /// </summary>
        /// <param name="location">The location of the mouse above this canvas.</param>
        public virtual void OnMouseHover(Point location)
        {
            IActivityUIAdornment adornment = this.canvas.GetAdornmentAtPoint(location);
            if (adornment != null)
            {
                adornment.HandleMouseHover(location);
            }

            if (this.dragDropThief != null)
            {
                this.dragDropThief.OnMouseHover(location);
            }
        }

        /// <summary>
        /// Informs a control that an item is been dragged to it.
        /// </summary>
        /// <param name="location">The current location of the drag event.</param>
        /// <param name="data">The data associated with these drag events.</param>
        public virtual void OnDragEnter(Point location, IDataObject data)
        {
            this.UpdateHotActivity(location);
            this.UpdateHotAdornment(location);

            if (this.dragDropThief != null)
            {
                this.dragDropThief.OnDragEnter(location, data);
            }
            else
            {
                CanvasDragDropManager.HandleDragEnter(this.canvas, location, data);
            }
        }

        /// <summary>
        /// Informs a control that an item that is is being dragged over it.
        /// </summary>
        /// <param name="location">The current location of the drag event.</param>
        /// <param name="data">The data associated with these drag events.</param>
        /// <param name="allowedEffects">The allowed drag effec.</param>
        /// <returns>The effect given to the drag location.</returns>
        public virtual DragDropEffects OnDragOver(Point location, IDataObject data, DragDropEffects allowedEffects)
        {
            this.UpdateHotActivity(location);
            this.UpdateHotAdornment(location);

            if (this.dragDropThief != null)
            {
                return this.dragDropThief.OnDragOver(location, data, allowedEffects);
            }
            else
            {
                return CanvasDragDropManager.HandleDragOver(this.canvas, location, data, allowedEffects);
            }
        }

        /// <summary>
        /// Informs a control that an item that is is being dragged no longer over it.
        /// </summary>
        public virtual void OnDragLeave()
        {
            if (this.dragDropThief != null)
            {
                this.dragDropThief.OnDragLeave();
            }
            else
            {
                CanvasDragDropManager.HandleDragLeave(this.canvas);
            }
        }

        /// <summary>
        /// This method is called when the user drop an item on this canvas.
        /// </summary>
        /// <param name="location">The current location of the drop on this canvas.</param>
        /// <param name="data">The data associated with these drag and drop events.</param>
        /// <param name="effect">The drop effect.</param>
        public virtual void OnDragDrop(Point location, IDataObject data, DragDropEffects effect)
        {
            if (this.dragDropThief != null)
            {
                this.dragDropThief.OnDragDrop(location, data, effect);
                // A drop ends the capture, just as a mouse up does.
                this.dragDropThief = null;
            }
            else
            {
                CanvasDragDropManager.HandleDragDrop(this.canvas, location, data, effect);
            }
        }

        /// <summary>
        /// Informs a control that an item that has been dragged over it has stopped moving.
        /// </summary>
        /// <param name="location">The current location of the drag event.</param>
        /// <param name="data">The data associated with these drag events.</param>
        public virtual void OnDragHover(Point location, IDataObject data)
        {
            if (this.dragDropThief != null)
            {
                this.dragDropThief.OnDragHover(location, data);
            }
            else
            {
                // Uses the hot activity and adornment recorded by the most recent move or
                // drag-over event.
                CanvasDragDropManager.HandleDragHover(this.canvas, this.previousHotActivity, this.previousHotAdornment);
            }
        }

        #endregion
        #region IWorkflowUI Support

        /// <summary>
        /// Updates the UI to show that the workflow now has focus.
        /// </summary>
        public virtual void OnGotFocus()
        {
            // Update the selectable activities to indicate if they have focus.
            foreach (IActivityUI activity in this.canvas.SelectionManager.SelectedActivities)
            {
                // Selected activities are repainted so their focus appearance matches the new
                // focus state.
                this.canvas.Invalidate(activity.Bounds);
            }

            // Continue standard behavior
            if (this.dragDropThief != null)
            {
                this.dragDropThief.OnGotFocus();
            }
        }

        /// <summary>
        /// Updates the UI to show that the workflow now has lost focus.
        /// </summary>
        public virtual void OnLostFocus()
        {
            // Update the selectable activities to indicate if they have focus.
            foreach (IActivityUI activity in this.canvas.SelectionManager.SelectedActivities)
            {
                this.canvas.Invalidate(activity.Bounds);
            }

            // Continue standard behavior
            if (this.dragDropThief != null)
            {
                this.dragDropThief.OnLostFocus();
            }
        }

        #endregion

        #region OnDragOperationIsBeginning

        /// <summary>
        /// Called by the controller when the drag event is about to being for
        /// the activities associated with this drag event.  This is useful for
        /// activities to disable certain features when they are being dragged, 
        /// such as tooltips.
        /// </summary>
        /// <param name="draggedActivities">The activities being dragged.</param>
        public virtual void OnDragOperationIsBeginning(ReadOnlyCollection<IActivityProxyEx> draggedActivities)
        {
            this.doingDragOperation = true;
            // Ctrl is sampled once, at the start of the drag, and kept for the derived class.
            this.wasDragCopy = (Control.ModifierKeys & Keys.Control) == Keys.Control;
        }

        #endregion

        #region OnDragOperationHasEnded
        /// <summary>
        /// Called by the controller when the drag event has finished for
        /// the activities associated with this drag event.  This is useful for
        /// activities to disable certain features when they are being dragged, 
        /// such as tooltips.
        /// </summary>
        public virtual void OnDragOperationHasEnded()
        {
            this.doingDragOperation = false;
        }

        #endregion
        #region GetDragEffect

        /// <summary>
        /// Get the possible drag-drop effects for a drag-drop/cut-paste operation.
        /// </summary>
        /// <param name="location">The current location of the drag event.</param>
        /// <param name="draggedActivities">The activities being dragged.</param>
        /// <returns>Allowed DragDrop effects.</returns>
        public virtual DragDropEffects GetDragEffect(Point location, ReadOnlyCollection<IActivityProxyEx> draggedActivities)
        {
            // Ctrl is re-read on every query, so the effect can switch between copy and move
            // mid-drag.
            bool usingCopyEffect = (Control.ModifierKeys & Keys.Control) == Keys.Control;
            
            // Every effect query also moves the cursor shadow, which acts as the drag's visual
            // feedback.
            this.UpdateCursorShadowBounds(location, draggedActivities);

            if (!usingCopyEffect)
                return DragDropEffects.Move;
            else
                return DragDropEffects.Copy;
        }

        #endregion
        /// <summary>
        /// Releases resources used by this class.
        /// </summary>
        public void Dispose()
        {
            this.previousHotActivity = null;
            this.previousHotAdornment = null;
            // Clears the drag flag, so IsDragOperationInProgress reads false afterwards unless an
            // adornment still holds the capture.
            OnDragOperationHasEnded();
            this.canvas = null;
        }

        /// <summary>
        /// Updates the hot activity for the drag-drop events.
        /// </summary>
        /// <param name="location">The location of the current drag-drop event.</param>
        private void UpdateHotActivity(Point location)
        {
            //Get the mouse and see if there is an actiivty.
            IActivityUI newHotActivity = this.canvas.GetActivityAtPoint(location);

            //Only change if we're pointing at a different activity.
            if (this.previousHotActivity != newHotActivity)
            {
                //Make the new activity hot.
                if (newHotActivity != null)
                    newHotActivity.IsHot = true;

                //Cool off the old activity.
                if (this.previousHotActivity != null)
                    this.previousHotActivity.IsHot = false;

                //Set the hot activity.
                this.previousHotActivity = newHotActivity;
            }
        }

        /// <summary>
        /// Updates the hot adornment for the drag-drop events.
        /// </summary>
        /// <param name="location">The location of the current drag-drop event.</param>
        private void UpdateHotAdornment(Point location)
        {
            //Get the mouse and see if there is an adornment.
            IActivityUIAdornment newHotAdornment = this.canvas.GetAdornmentAtPoint(location);

            //Only change if we're pointing at a different adornment.
            if (this.previousHotAdornment != newHotAdornment)
            {
                //Make the new adornment hot.
                if (newHotAdornment != null)
                {
                    newHotAdornment.IsHot = true;
                    // Adornments are repainted here when their hot state changes. Hot activities
                    // are not invalidated by this class.
                    this.canvas.Invalidate(newHotAdornment.Bounds);
                }

                //Cool off the old adornment.
                if (this.previousHotAdornment != null)
                {
                    this.previousHotAdornment.IsHot = false;
                    // The previous adornment is repainted so its highlight is removed.
                    this.canvas.Invalidate(this.previousHotAdornment.Bounds);
                }

                //Set the hot adornment.
                this.previousHotAdornment = newHotAdornment;
            }
        }
    }
}
