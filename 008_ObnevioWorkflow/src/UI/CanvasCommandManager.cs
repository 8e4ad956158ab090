/*
 * Handles keyboard shortcuts, a Properties context-menu item and edit-menu actions for one
 * workflow canvas. A key press is offered first to the focused activity UI, unless that UI is the
 * root. Otherwise arrow keys and Home move the selection through the canvas's navigation, and Ctrl
 * shortcuts run a Can* check before the matching action. Undo and redo go to the workflow's undo
 * manager; cut, copy, paste and delete go to the static CanvasClipboardManager. The Properties
 * item is created once, moved between context menus as they change, and disposed together with the
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Workflow.ComponentModel;

using Obnevio.ComponentModel;
using Obnevio.Workflow;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
	public class CanvasCommandManager : ICustomCommandHandler, ISupportEditMenu, IDisposable
	{
		/// <summary>
		/// Set to null in Dispose, so any member called after Dispose throws NullReferenceException
		/// when it reads the canvas.
		/// </summary>
		private ICanvasUI canvas;
        /// <summary>
        /// One instance is shared by every context menu this manager serves, so
        /// OnContextMenuChanged takes it out of the old menu before inserting it into the new one.
        /// </summary>
        private ToolStripMenuItem uxProperties;

        public CanvasCommandManager(ICanvasUI canvas)
		{
			this.canvas = canvas;

            // menu items
            this.uxProperties = new ToolStripMenuItem();
            this.uxProperties.Name = "uxProperties";
            this.uxProperties.Text = Resources.ViewProperties;
        }

        protected ICanvasUI Canvas
		{
			get { return this.canvas; }
		}

        /// <summary>
        /// The new menu must contain an item keyed "uxOptions", because the Properties item is
        /// inserted at that item's index and so sits directly above it.
        /// </summary>
        public virtual void OnContextMenuChanged(ContextMenuStrip oldMenu, ContextMenuStrip newMenu)
        {
            if (oldMenu != null)
            { oldMenu.Items.Remove(this.uxProperties); }
            if (newMenu != null)
            { 
                int index = newMenu.Items.IndexOfKey("uxOptions");
                newMenu.Items.Insert(index, this.uxProperties); 
            }
        }

		#region ICustomCommandHandler Members

        /// <summary>
        /// Keys are compared as exact values that include modifiers, so a combination such as
        /// Ctrl+Down matches no branch and returns false. The root UI is left out of the delegation
        /// step, so when the root has focus the canvas navigation below always applies.
        /// </summary>
        public virtual bool HandleCommandKeyPress(ref Message msg, Keys key)
        {
            if (this.canvas.SelectionManager.SelectionFocus is ICustomCommandHandler
                && this.canvas.SelectionManager.SelectionFocus != this.canvas.RootActivityUI
                && ((ICustomCommandHandler)this.canvas.SelectionManager.SelectionFocus).HandleCommandKeyPress(ref msg, key))
            {
                return true;
            }

            //Navigate to the next node on the same level.
            if (key == Keys.Down)
            {
                // Each arrow key has a plain branch and a Shift branch. They differ only in
                // SelectActivity's second argument: true in the plain branch and false in the
                // Shift branch.
                IActivityUI nextActivity = this.canvas.GetNextActivity(this.canvas.SelectionManager.SelectionFocus, ActivityNavigationType.SkipHorizontalSiblings);
                this.canvas.SelectionManager.SelectActivity(nextActivity, true);
                this.canvas.Container.ScrollIntoView(nextActivity);
                return true;
            }

            //If shift key is down, select that node.
            if (key == (Keys.Down | Keys.Shift))
            {
                IActivityUI nextActivity = this.canvas.GetNextActivity(this.canvas.SelectionManager.SelectionFocus, ActivityNavigationType.SkipHorizontalSiblings);
                this.canvas.SelectionManager.SelectActivity(nextActivity, false);
                this.canvas.Container.ScrollIntoView(nextActivity);
                return true;
            }

            //Navigate to the prev node on the same level.
            if (key == Keys.Up)
            {
                IActivityUI prevActivity = this.canvas.GetNextActivity(this.canvas.SelectionManager.SelectionFocus, ActivityNavigationType.PreviousSkipHorizontalSiblings);
                this.canvas.SelectionManager.SelectActivity(prevActivity, true);
                this.canvas.Container.ScrollIntoView(prevActivity);
                return true;
            }

            //If shift key is down, select that node.
            if (key == (Keys.Up | Keys.Shift))
            {
                IActivityUI prevActivity = this.canvas.GetNextActivity(this.canvas.SelectionManager.SelectionFocus, ActivityNavigationType.PreviousSkipHorizontalSiblings);
                this.canvas.SelectionManager.SelectActivity(prevActivity, false);
                this.canvas.Container.ScrollIntoView(prevActivity);
                return true;
            }

            //Navigate to the next node to the right. (Includes vertical siblings)
            if (key == Keys.Right)
            {
                // Active RTL Start
                IActivityUI rightActivity = this.canvas.GetNextActivity(this.canvas.SelectionManager.SelectionFocus, this.canvas.RightToLeft ? ActivityNavigationType.PreviousSkipVerticalSiblings : ActivityNavigationType.SkipVerticalSiblings);
                // In the line above, the direction is chosen by RightToLeft. In a right-to-left
                // layout Right moves to the previous vertical sibling; otherwise it moves to the
                // next one. Left does the reverse.
                this.canvas.SelectionManager.SelectActivity(rightActivity, true);
                this.canvas.Container.ScrollIntoView(rightActivity);
                // Active RTL End
                return true;
            }

            //If shift key is down, select that node.
            if (key == (Keys.Right | Keys.Shift))
            {
                // Active RTL Start
                IActivityUI rightActivity = this.canvas.GetNextActivity(this.canvas.SelectionManager.SelectionFocus, this.canvas.RightToLeft ? ActivityNavigationType.PreviousSkipVerticalSiblings : ActivityNavigationType.SkipVerticalSiblings);
                this.canvas.SelectionManager.SelectActivity(rightActivity, false);
                this.canvas.Container.ScrollIntoView(rightActivity);
                // Active RTL End
                return true;
            }

            //Navigate to the next node to the left. (Includes vertical siblings)
            if (key == Keys.Left)
            {
                // Active RTL Start
                IActivityUI leftActivity = this.canvas.GetNextActivity(this.canvas.SelectionManager.SelectionFocus, this.canvas.RightToLeft ? ActivityNavigationType.SkipVerticalSiblings : ActivityNavigationType.PreviousSkipVerticalSiblings);
                this.canvas.SelectionManager.SelectActivity(leftActivity, true);
                this.canvas.Container.ScrollIntoView(leftActivity);
                // Active RTL End
                return true;
            }

            //If shift key is down, select that node.
            if (key == (Keys.Left | Keys.Shift))
            {
                // Active RTL Start
                IActivityUI leftActivity = this.canvas.GetNextActivity(this.canvas.SelectionManager.SelectionFocus, this.canvas.RightToLeft ? ActivityNavigationType.SkipVerticalSiblings : ActivityNavigationType.PreviousSkipVerticalSiblings);
                this.canvas.SelectionManager.SelectActivity(leftActivity, false);
                this.canvas.Container.ScrollIntoView(leftActivity);
                // Active RTL End
                return true;
            }

            if (key == Keys.Home)
            {
                this.canvas.SelectionManager.SelectActivity(this.canvas.RootActivityUI, true);
                this.canvas.Container.ScrollIntoView(this.canvas.RootActivityUI);
                
            }
            // Reached after Home has selected and scrolled to the root, and for every key not
            // matched above. Unlike the arrow branches, Home therefore reports the key as
            // unhandled.
            return false;
        }

        /// <summary>
        /// Each recognised shortcut returns true even when its Can* check fails, so the key is
        /// consumed without any action. Ctrl+Shift+Z is an alternative for Redo, and Shift+Delete
        /// is treated the same as Delete.
        /// </summary>
        public virtual bool HandleDialogKeyPress(Keys key)
        {
            if (this.canvas.SelectionManager.SelectionFocus is ICustomCommandHandler
                && this.canvas.SelectionManager.SelectionFocus != this.canvas.RootActivityUI
                && ((ICustomCommandHandler)this.canvas.SelectionManager.SelectionFocus).HandleDialogKeyPress(key))
            {
                return true;
            }

            // Undo
            if (key == (Keys.Control | Keys.Z))
            {
                if (CanUndo())
                { Undo(); }
                return true;
            }
            // Redo
            if (key == (Keys.Control | Keys.Y) ||
                key == (Keys.Control | Keys.Z | Keys.Shift))
		    {
                if (CanRedo())
                { Redo(); }
                return true;
            }
            // Cut
            if (key == (Keys.Control | Keys.X))
            {
                if (CanCut())
                { Cut(); }
                return true;
            }
            // Copy
            if (key == (Keys.Control | Keys.C))
            {
                if (CanCopy())
                { Copy(); }
                return true;
            }
            // Paste
            if (key == (Keys.Control | Keys.V))
            {
                if (CanPaste())
                { Paste(); }
                return true;
            }
            // Delete
            if (key == Keys.Delete || key == (Keys.Delete | Keys.Shift))
            {
                if (CanDelete())
                { Delete(); }
                return true;
            }
            // Select All
            if (key == (Keys.Control | Keys.A))
            {
                // Select All does not call CanSelectAll; it selects directly.
                this.canvas.SelectionManager.SelectAllActivities();
                return true;
            }
            return false;
        }

        public virtual void HandleKeyUp(Keys key)
		{
			// do nothing
		}

		#endregion

		#region IContextMenuHandler Members

        /// <summary>
        /// The item is enabled and visible only when the root activity is a
        /// SequentialWorkflowActivityProxy. For any other root type it is hidden.
        /// </summary>
        public virtual void HandleContextMenuOpening(ContextMenuStrip contextMenu, IActivityUI target, CancelEventArgs e)
        {
            // Update Properties menu item
            this.uxProperties.Enabled = this.canvas.Workflow.RootActivity is Activities.Proxies.SequentialWorkflowActivityProxy;
            this.uxProperties.Visible = this.uxProperties.Enabled;
        }

        /// <summary>
        /// Always returns false, including after the Properties item has been handled.
        /// </summary>
        public virtual bool HandleContextMenuItemClicked(ContextMenuStrip contextMenu, IActivityUI target, ToolStripItem item)
        {
            if (item == this.uxProperties)
            {
                using (WorkflowMetadataProperties pr = new WorkflowMetadataProperties())
                {
                    // The cast relies on the root still being a SequentialWorkflowActivityProxy,
                    // the same condition under which the opening handler enabled this item. If the
                    // root is another type, the cast throws InvalidCastException.
                    Activities.Proxies.SequentialWorkflowActivityProxy seqWorkflow = (Activities.Proxies.SequentialWorkflowActivityProxy)this.canvas.Workflow.RootActivity;
                    // The dialog edits a clone, so Cancel leaves the workflow's store untouched.
                    // Only OK assigns the edited store back.
                    pr.MetadataStore = seqWorkflow.MetadataStore.Clone();
                    pr.ContextActivity = seqWorkflow;
                    pr.ReadOnly = seqWorkflow.ReadOnly;
                    if (pr.ShowDialogRtl(this.canvas.Container) == DialogResult.OK)
                    {
                        seqWorkflow.MetadataStore = pr.MetadataStore;
                    }
                }
            }
            return false;
        }

		#endregion

        #region ISupportEditMenu Members

        public virtual bool CanUndo()
        {
            // If there is no workflow or no undo manager, this returns false instead of throwing.
            // A read-only canvas blocks undo even when history exists.
            return this.canvas.Workflow != null
                && this.canvas.Workflow.UndoManager != null
                && this.canvas.Workflow.UndoManager.CanUndo()
                && !this.canvas.ReadOnly;
        }

        public virtual bool CanRedo()
        {
            return this.canvas.Workflow != null
                && this.canvas.Workflow.UndoManager != null
                && this.canvas.Workflow.UndoManager.CanRedo()
                && !this.canvas.ReadOnly;
        }

        public virtual bool CanCut()
        {
            // Cut is allowed only where both copying and deleting the current selection are
            // allowed.
            return CanCopy() && CanDelete();
        }

        public virtual bool CanCopy()
        {
            return IsSomethingSelected();
        }

        public virtual bool CanPaste()
        {
            // Needs a focused activity, not just a selection, presumably as the paste target; the
            // clipboard manager then decides whether its contents fit this canvas.
            return this.canvas.SelectionManager.SelectionFocus != null
                && !this.canvas.ReadOnly
                && CanvasClipboardManager.CanPaste(this.canvas);
        }

        public virtual bool CanDelete()
        {
            if (!this.canvas.ReadOnly && IsSomethingSelected())
            {
                // A single read-only UI, or one whose parent is read-only, rejects the whole
                // delete. Otherwise the collected activities are checked together by
                // CompositeActivityProxyEx.CanRemoveChildren.
                ReadOnlyCollection<IActivityUI> activityUIs = WorkflowUIUtil.GetMinimumSelectedActivityUIs(this.canvas);
                List<IActivityProxyEx> activities = new List<IActivityProxyEx>();
                foreach (IActivityUI ui in activityUIs)
                {
                    if (ui.ReadOnly || ui.Parent.ReadOnly)
                    { return false; }
                    activities.Add(ui.Activity);
                }
                return ComponentModel.CompositeActivityProxyEx.CanRemoveChildren(activities.AsReadOnly());
            }
            else
            { return false; }
        }

        public virtual bool CanSelectAll()
        {
            return true;
        }

        /// <summary>
        /// No checks are made here, and the undo manager must exist. HandleDialogKeyPress calls
        /// CanUndo first, and other callers should do the same; Redo works the same way.
        /// </summary>
        public virtual void Undo()
        {
            this.canvas.Workflow.UndoManager.Undo();
        }

        public virtual void Redo()
        {
			this.canvas.Workflow.UndoManager.Redo();
        }

        /// <summary>
        /// The second argument to CutCopy is the only difference between cut (true) and copy
        /// (false).
        /// </summary>
        public virtual void Cut()
        {
            CanvasClipboardManager.CutCopy(this.canvas, true);
        }

        public virtual void Copy()
        {
            CanvasClipboardManager.CutCopy(this.canvas, false);
        }

        public virtual void Paste()
        {
            CanvasClipboardManager.Paste(this.canvas);
        }

        public virtual void Delete()
        {
            CanvasClipboardManager.Delete(this.canvas);
        }

        public virtual void SelectAll()
        {
            this.canvas.SelectionManager.SelectAllActivities();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The clipboard manager keeps static state that can point at this canvas. The comparison
        /// has to run before the field is cleared, otherwise the reset would never match.
        /// </summary>
        public virtual void Dispose()
        {
            // Remove the source handler
            if (CanvasClipboardManager.SourceWorkflowUI == this.canvas)
            { CanvasClipboardManager.Reset(); }
            this.canvas = null;
            // Disposing the item also removes it from whichever context menu currently owns it.
            DisposeItem(this.uxProperties);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The item is removed from its owner's collection before it is disposed. Setting the
        /// parameter to null changes only the local copy, so the caller's field still refers to the
        /// disposed item. The IsDisposed check makes a second call do nothing.
        /// </summary>
        protected void DisposeItem(ToolStripItem item)
        {
            if (item != null && !item.IsDisposed)
            {
                if (item.Owner != null)
                {
                    item.Owner.Items.Remove(item);
                }
                item.Dispose();
                item = null;
            }
        }
        
        /// <summary>
        /// Returns true when there is either a focused activity or at least one selected activity;
        /// either one alone is enough.
        /// </summary>
        protected bool IsSomethingSelected()
        {
            if (this.canvas.SelectionManager.SelectionFocus != null)
            { return true; }
            if (this.canvas.SelectionManager.SelectedActivities.Count > 0)
            { return true; }
            return false;
        }
	    #endregion
    }
}
