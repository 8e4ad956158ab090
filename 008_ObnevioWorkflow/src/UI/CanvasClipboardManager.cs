using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Drawing;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Collections;
using Obnevio.UI;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Represents a canvas clipboard manager for the workflow program.
    /// </summary>
    public static class CanvasClipboardManager
    {
        /// <summary>
        ///gets a readonly collection of activities that were last cut or copied to the clipboard.
        /// </summary>
        public static ReadOnlyCollection<IActivityProxyEx> ActivitiesOnClipboard
        {
            get { return activitiesOnClipboard; }
        }
        private static ReadOnlyCollection<IActivityProxyEx> activitiesOnClipboard;

        /// <summary>
        /// gets an IReadOnlyList of activities that were last cut to the clipboard, or returns null if those activities were not cut.
        /// This function handles if activities were deleted.
        /// </summary>
        public static ReadOnlyCollection<IActivityProxyEx> CutActivities
        {
            get
            {
                // Only activities whose state info was selected at cut or copy time are counted.
                // This is null when nothing is on the clipboard.
                if (stateInfosAtTimeOfCutOrCopy != null)
                {
                    List<IActivityProxyEx> _CutActivities = new List<IActivityProxyEx>();
                    foreach (var pair in stateInfosAtTimeOfCutOrCopy)
                    {
                        if (pair.Value.IsSelected)
                        {
                            _CutActivities.Add(pair.Key);
                        }
                    }
                    return _CutActivities.AsReadOnly();
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the activities on the clipboard were cut from the clipboard source.
        /// </summary>
        public static bool WasCut
        {
            get { return wasCut; }
            private set
            {
                // The cut marks on the source canvas are only touched when the value changes.
                // Reset clears this first, while sourceCanvas and the state infos still exist, so
                // the marks can still be removed.
                if (wasCut != value)
                {
                    wasCut = value;

                    var cutActivities = CutActivities;
                    if (cutActivities != null)
                    {
                        foreach (var activityProxy in cutActivities)
                        {
                            var activityUI = (sourceCanvas != null) ? sourceCanvas.GetActivityUI(activityProxy) : null;
                            if (activityUI != null)
                            {
                                activityUI.IsCut = wasCut;
                            }
                        }
                    }
                }
            }
        }
        private static bool wasCut = false;

        /// <summary>
        /// gets the source workflow IWorkflowUI from which the activities on the clipboard were from.
        /// </summary>
        public static IWorkflowUI SourceWorkflowUI
        {
            get { return sourceCanvas; }
        }

        #region CutCopy
        /// <summary>
        /// Cuts or copy the selected activities in the specified canvas to the clipboard.
        /// </summary>
        /// <param name="canvas">The canvas control whose active selected activities will be cut or copied.</param>
        /// <param name="isCut">A value indicating whether the activities will be cut or copied to the clipboard.</param>
        public static void CutCopy(ICanvasUI canvas, bool isCut)
        {
            // Clear any clipboard data.
            Reset();

            // Set the source
            sourceCanvas = canvas;

            // Save references to the actual activities to remove when Paste is called instead of duplicates.
            activitiesOnClipboard = WorkflowUIUtil.GetMinimumSelectedActivities(canvas);
            // State infos key the clipboard activities, and CutActivities reads selection from
            // them. They must be set before WasCut below.
            stateInfosAtTimeOfCutOrCopy = WorkflowUIUtil.GetStateInfo(canvas, activitiesOnClipboard);

            // Canvas 1 is a flowchart ? Get bound data as well
            if (canvas is IFlowchartCanvasUI)
            {
                boundsAtTimeOfCutOrCopy = WorkflowUIUtil.GetBounds(canvas, activitiesOnClipboard);
            }

            // This is set after the state infos exist, so the originals on the source canvas are
            // marked as cut. It also runs before the copy branch replaces them with duplicates.
            WasCut = isCut;

            // A copy duplicates straight away, so later edits to the source do not change what
            // gets pasted. Connectors, state infos and bounds are rekeyed to the duplicates.
            if (isCut == false)
            {
                // Duplicate so any pasted activities are new copies.
                IDictionary<IActivityProxyEx, IActivityProxyEx> mapping;
                activitiesOnClipboard = WorkflowUIUtil.Duplicate(sourceCanvas, activitiesOnClipboard, out mapping);
                WorkflowUIUtil.UpdateFlowchartConnectors(mapping);
                stateInfosAtTimeOfCutOrCopy = WorkflowUIUtil.DuplicateStateInfo(mapping, stateInfosAtTimeOfCutOrCopy);
                if (canvas is IFlowchartCanvasUI)
                {
                    boundsAtTimeOfCutOrCopy = WorkflowUIUtil.DuplicateBounds(mapping, boundsAtTimeOfCutOrCopy);
                }
            }
        }
        #endregion

        #region Paste
        /// <summary>
        /// Pastes activities from the clipboard (which was specified in the Cut or Copy operation) to the canvas.
        /// </summary>
        /// <param name="point">The canvas x- and y-coordinate where the activities will be pasted.</param>
        public static void Paste(ICanvasUI canvas, Point point)
        {
            // If Canvas is flowchart
            if (canvas is IFlowchartCanvasUI)
            {
                Paste(canvas, (object)point);
                return;
            }

            // Else, it's sequential canvas
            // Default values.
            ICompositeActivityProxyEx parent = null;
            // These defaults are overwritten on both branches below.
            int insertIndex = -1;
            // Convert the point to a actual parent and insert index
            IActivityProxyEx focusedActivityProxy = (canvas.SelectionManager.SelectionFocus != null) ? canvas.SelectionManager.SelectionFocus.Activity : null;
            if (focusedActivityProxy == null)
            {
                return;
            }
            if (focusedActivityProxy is ICompositeActivityProxyEx && ((ICompositeActivityProxyEx)focusedActivityProxy).SupportsChildren)
            {
                ICompositeActivityUI compositeUI = (ICompositeActivityUI)canvas.SelectionManager.SelectionFocus;
                parent = (ICompositeActivityProxyEx)focusedActivityProxy;
                // For a composite that accepts children, the index comes from where the point
                // falls inside it.
                insertIndex = compositeUI.GetInsertIndex(point);
            }
            else
            {
                parent = focusedActivityProxy.Parent;
                insertIndex = parent.Children.IndexOf(focusedActivityProxy) + 1; // + 1 inserts it after the focused one, instead of before it.
            }

            Paste(canvas, new Pair<ICompositeActivityProxyEx, int>(parent, insertIndex));
        }

        /// <summary>
        /// Pastes the clipboard data in to the workflow control given its selection/focus.
        /// </summary>
        public static void Paste(ICanvasUI canvas)
        {
            // Start out with the activity UI where the focus is set.
            IActivityProxyEx focusedActivityProxy = (canvas.SelectionManager.SelectionFocus != null) ? canvas.SelectionManager.SelectionFocus.Activity : null;
            if (focusedActivityProxy != null)
            {
                // If the canvas is a flowchart
                if (canvas is IFlowchartCanvasUI)
                {
                    // Focused on a connector?   
                    IActivityUI activityUi = canvas.GetActivityUI(focusedActivityProxy);
                    if (activityUi != null)
                    {
                        //paste in the middle of the child
                        Paste(canvas, new Point(activityUi.Left + activityUi.Width / 2, activityUi.Top + activityUi.Height / 2));
                        return;
                    }
                }
                else
                {
                    bool activityIsCompositeActivity = focusedActivityProxy is ICompositeActivityProxyEx && ((ICompositeActivityProxyEx)focusedActivityProxy).SupportsChildren;
                    ICompositeActivityProxyEx parent = activityIsCompositeActivity ? (ICompositeActivityProxyEx)focusedActivityProxy : focusedActivityProxy.Parent;

                    // if the parent is an activity that supports children, insert it at the end.
                    int insertIndex = activityIsCompositeActivity ? parent.Children.Count : parent.Children.IndexOf(focusedActivityProxy) + 1; // + 1 inserts it after the focused one, instead of before it.

                    // Paste!
                    Paste(canvas, new Pair<ICompositeActivityProxyEx, int>(parent, insertIndex));
                }
            }
        }
        #endregion

        #region CanPaste
        /// <summary>
        /// Returns whether the activity in the clipboard can be pasted to the specified position
        /// </summary>
        /// <param name="canvas">The Canvas UI</param>
        /// <returns>Whether the activities can be pasted to the specified position</returns>
        public static bool CanPaste(ICanvasUI canvas)
        {
            if (sourceCanvas != null)
            {
                Type targetWorkflowType = canvas.Workflow.GetType();
                Type sourceWorkflowType = sourceCanvas.Workflow.GetType();
                // Pasting is allowed into the same workflow type or a subclass of it, never into a
                // base type.
                bool canPasteInCanvas = (targetWorkflowType == sourceWorkflowType) || targetWorkflowType.IsSubclassOf(sourceWorkflowType);
                // The collection of activities that can be pasted
                ICompositeActivityUI parent = null; // Suppress "Use of unassigned local variable 'parent'" warning.
                int index = -1;

                // Flowchart, only root as parent
                if (canvas is IFlowchartCanvasUI)
                {
                    parent = canvas.RootActivityUI;
                    // A flowchart always takes pasted activities into its root.
                    index = 0;
                }
                // Sequential, can be added at focused activity or at the end
                else
                {
                    if (canvas.SelectionManager.SelectionFocus is ICompositeActivityUI)
                    {
                        parent = (ICompositeActivityUI)canvas.SelectionManager.SelectionFocus;
                        // An index of -1 is passed when the focus is a composite that would
                        // receive the activities.
                        index = -1;
                    }
                    else if (canvas.SelectionManager.SelectionFocus != null)
                    {
                        parent = canvas.SelectionManager.SelectionFocus.Parent;
                        index = parent.Children.IndexOf(canvas.SelectionManager.SelectionFocus);
                    }
                }

                // Check to see if the activities can be added
                int? errorIndice;
                // The last flag tells CanAddChildren whether the activities would be added as
                // copies (not cut) or moved.
                bool droppingCollectionCanAcceptDroppingCollection = parent != null && ((ICompositeActivityProxyEx)parent.Activity).CanAddChildren(activitiesOnClipboard, index, !WasCut, out errorIndice);

                // Only when there is something on the clipboard
                if (activitiesOnClipboard.Count > 0)
                {
                    // Try to see if the activities can be added
                    if (canPasteInCanvas && parent != null && !parent.ReadOnly)
                    {
                        return droppingCollectionCanAcceptDroppingCollection;
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns whether the activity in the clipboard can be pasted to the specified position
        /// For compatibility.
        /// </summary>
        /// <param name="canvas">The Canvas UI</param>
        /// <param name="point">The specified position</param>
        /// <returns>Whether the activities can be pasted to the specified position</returns>
        public static bool CanPaste(ICanvasUI canvas, Point point)
        {
            return CanPaste(canvas);
        }
        #endregion

        #region Delete
        /// <summary>
        /// Deletes all the selected activities in the specified cavnas.
        /// </summary>
        public static void Delete(ICanvasUI canvas)
        {
            // This climbs from the focus's parent until it reaches a container that
            // HasSelectedAncestor reports false for. Focus is restored there after the delete.
            ICompositeActivityUI previousFocus = canvas.SelectionManager.SelectionFocus.Parent;
            while (previousFocus != null)
            {
                if (!WorkflowUIUtil.HasSelectedAncestor(previousFocus))
                {
                    break;
                }
                previousFocus = previousFocus.Parent;
            }

            ReadOnlyCollection<IActivityProxyEx> activitiesToRemove = WorkflowUIUtil.GetMinimumSelectedActivities(canvas);
            if (activitiesToRemove.Count == 0)
            {
                // With nothing selected, no undo transaction is opened and layout is left alone.
                return;
            }

            canvas.SuspendLayout(true);

            canvas.Workflow.UndoManager.BeginTransaction();

            // Cut activities that are being deleted are dropped from the clipboard, along with
            // their state info and bounds, so a later paste does not move deleted activities. If
            // every cut activity is deleted, the clipboard is reset.
            if (WasCut && activitiesOnClipboard != null)
            {
                List<IActivityProxyEx> remove = new List<IActivityProxyEx>();
                foreach (var item in activitiesToRemove)
                {
                    if (activitiesOnClipboard.Contains(item))
                    {
                        remove.Add(item);
                    }
                }

                if (remove.Count == activitiesOnClipboard.Count)
                {
                    Reset();
                }
                else
                {
                    List<IActivityProxyEx> stay = new List<IActivityProxyEx>();
                    foreach (var item in activitiesOnClipboard)
                    {
                        if (remove.Contains(item))
                        {
                            if (stateInfosAtTimeOfCutOrCopy != null)
                            {
                                stateInfosAtTimeOfCutOrCopy.Remove(item);
                            }

                            if (boundsAtTimeOfCutOrCopy != null)
                            {
                                boundsAtTimeOfCutOrCopy.Remove(item);
                            }
                        }
                        else
                        {
                            stay.Add(item);
                        }
                    }

                    activitiesOnClipboard = stay.AsReadOnly();
                }
            }

            // Deselect all the activities
            canvas.SelectionManager.DeselectAllActivities();
            // Remove the selected activities
            foreach (var item in activitiesToRemove)
            {
                canvas.Workflow.RemoveActivity(item);
            }

            // End the undo/redo transaction
            string concatenation = WorkflowUIUtil.ActivitiesToString(activitiesToRemove);
            // The undo text is singular or plural depending on how many activities were removed.
            string transactionName = (activitiesToRemove.Count > 1)
                ? Resources.UndoTransaction_ActivitiesDeleted
                : Resources.UndoTransaction_ActivityDeleted;
            canvas.Workflow.UndoManager.EndTransaction(String.Format(transactionName, concatenation));

            // Resume layout
            canvas.ResumeLayout(true, false);

            // Refresh focus at the end,otherwise, the property view may contain a not-exist actitivity
            canvas.SelectionManager.SelectActivity(previousFocus ?? canvas.RootActivityUI, true);
        }
        #endregion

        /// <summary>
        /// Resets the clipboard data regarding the activities that were cut or copied.
        /// </summary>
        public static void Reset()
        {
            // This must come before sourceCanvas and the state infos are cleared, because WasCut
            // uses both to remove the cut marks.
            WasCut = false;
            sourceCanvas = null;
            activitiesOnClipboard = null;
            if (stateInfosAtTimeOfCutOrCopy != null)
            {
                stateInfosAtTimeOfCutOrCopy.Clear();
                stateInfosAtTimeOfCutOrCopy = null;
            }

            if (boundsAtTimeOfCutOrCopy != null)
            {
                boundsAtTimeOfCutOrCopy.Clear();
                boundsAtTimeOfCutOrCopy = null;
            }
        }

        #region private
        private static ICanvasUI sourceCanvas;
        private static IDictionary<IActivityProxyEx, ActivityUIStateInfo> stateInfosAtTimeOfCutOrCopy;
        private static IDictionary<IActivityProxyEx, Rectangle> boundsAtTimeOfCutOrCopy;

        /// <summary>
        /// The data is a Point for a flowchart canvas and a Pair of parent and insert index for a
        /// sequential canvas. The whole paste is one undo transaction in the target workflow, with
        /// layout suspended until it ends.
        /// </summary>
        private static void Paste(ICanvasUI canvas, object data)
        {
            canvas.SuspendLayout(true);

            // Start transaction
            canvas.Workflow.UndoManager.BeginTransaction();

            string undoTransactionString = String.Empty;
            // The names are captured before a cut paste swaps the clipboard for duplicates, so the
            // undo text names the activities that were actually pasted.
            string insertedActivityNames = WorkflowUIUtil.ActivitiesToString(activitiesOnClipboard);
            // A cut paste moves the original activities; a copy paste inserts fresh copies of the
            // duplicates already on the clipboard.
            if (WasCut)
            {
                // if not pasting to itself
                if (sourceCanvas != canvas)
                {
                    // Start undo transaction in source workflow
                    sourceCanvas.Workflow.UndoManager.BeginTransaction();
                }

                HandlePasteAfterCut(sourceCanvas, canvas, data);

                // Set our flags so it won't run with CTRL+V later.
                WasCut = false;

                // Replace our ActivitiesOnClipboard with duplicates so they can be pasted again
                IDictionary<IActivityProxyEx, IActivityProxyEx> mapping;
                // After a cut paste the originals now belong to the target, so the clipboard is
                // refilled with duplicates. State info and bounds are rekeyed through the mapping
                // so later lookups by activity still succeed.
                activitiesOnClipboard = WorkflowUIUtil.Duplicate(sourceCanvas, activitiesOnClipboard, out mapping);
                stateInfosAtTimeOfCutOrCopy = WorkflowUIUtil.DuplicateStateInfo(mapping, stateInfosAtTimeOfCutOrCopy);

                // Canvas 1 is a flowchart ? Get bound data as well
                if (canvas is IFlowchartCanvasUI)
                {
                    boundsAtTimeOfCutOrCopy = WorkflowUIUtil.DuplicateBounds(mapping, boundsAtTimeOfCutOrCopy);
                }

                if (sourceCanvas != canvas)
                {
                    // Transaction string
                    string transactionName = (activitiesOnClipboard.Count > 1)
                        ? Resources.UndoTransaction_ActivitiesDeleted
                        : Resources.UndoTransaction_ActivityDeleted;
                    string activitiesPasted = String.Format(transactionName, insertedActivityNames);

                    // The source transaction is named as a deletion because, from the source
                    // workflow's side, the activities were removed.
                    sourceCanvas.Workflow.UndoManager.EndTransaction(activitiesPasted);

                    // Transaction string
                    transactionName = (activitiesOnClipboard.Count > 1)
                        ? Resources.UndoTransaction_ActivitiesAdded
                        : Resources.UndoTransaction_ActivityAdded;
                    undoTransactionString = String.Format(transactionName, insertedActivityNames);
                }
                else
                {
                    // Transaction string
                    string transactionName = (activitiesOnClipboard.Count > 1)
                        ? Resources.UndoTransaction_ActivitiesMoved
                        : Resources.UndoTransaction_ActivityMoved;
                    undoTransactionString = String.Format(transactionName, insertedActivityNames);
                }
            }
            else
            {
                HandlePasteAfterCopy(sourceCanvas, canvas, data);

                // Transaction string
                string transactionName =
                    (activitiesOnClipboard.Count > 1)
                    ? Resources.UndoTransaction_ActivitiesAdded
                    : Resources.UndoTransaction_ActivityAdded;

                undoTransactionString = String.Format(transactionName, insertedActivityNames);
            }

            // End transaction
            canvas.Workflow.UndoManager.EndTransaction(undoTransactionString);

            // Resue layout
            canvas.ResumeLayout(true, false);
        }

        /// <summary>
        /// When the target is another canvas, the activities are copied into it and the originals
        /// are then removed from the source. Within one canvas the originals are moved in place.
        /// </summary>
        private static void HandlePasteAfterCut(ICanvasUI sourceCanvas, ICanvasUI targetCanvas, object data)
        {
            // Suspend selection event
            targetCanvas.SelectionManager.SuspendChangedEvents();

            // Cut/Paste to/from different workflow?
            if (targetCanvas != sourceCanvas)
            {
                // Save a reference of the pasting collections before re-assigning
                ReadOnlyCollection<IActivityProxyEx> activities = activitiesOnClipboard;

                // Call the method
                HandlePasteAfterCopy(sourceCanvas, targetCanvas, data);

                // Remove activities from the source workflow
                sourceCanvas.Workflow.RemoveActivities(activities);

                // Set state info
                WorkflowUIUtil.SetStateInfo(targetCanvas, activitiesOnClipboard, stateInfosAtTimeOfCutOrCopy, null, SetStateInfoReason.CopyPasteToOtherCanvas);
            }
            // Cut/paste within the same workflow
            else
            {
                // Add the cut activities to the new destination parent
                ICompositeActivityProxyEx parent;
                int insertIndex;

                // If the data is Pair, it is the target's Pair of parent and insert index
                if (data is Pair<ICompositeActivityProxyEx, int>)
                {
                    parent = ((Pair<ICompositeActivityProxyEx, int>)data).First;
                    insertIndex = ((Pair<ICompositeActivityProxyEx, int>)data).Second;
                }
                // For flowchart: if the data is Point, use root activity and 0
                else
                {
                    parent = targetCanvas.Workflow.RootActivity;
                    insertIndex = 0;

                    // The pasted group is centred on the paste point. For example, with a union of
                    // 200x100 and a point of (300,300), topLeft is (200,250). An activity whose
                    // bounds started at (90,60) inside a union at (50,40) has a delta of (40,20)
                    // and lands at (240,270).
                    Rectangle unionRectangle = ControlExtensions.Union(boundsAtTimeOfCutOrCopy.Values);
                    Point topLeft = new Point(((Point)data).X - unionRectangle.Width / 2, ((Point)data).Y - unionRectangle.Height / 2);
                    foreach (var act in activitiesOnClipboard)
                    {
                        // How far from its parent container top-left corner
                        int deltaX = boundsAtTimeOfCutOrCopy[act].Left - unionRectangle.X;
                        int deltaY = boundsAtTimeOfCutOrCopy[act].Top - unionRectangle.Y;

                        // Calculate the new location
                        Point newLocation = new Point(topLeft.X + deltaX, topLeft.Y + deltaY);
                        ((IFlowchartCanvasUI)targetCanvas).SetLocation(act, newLocation, true);

                        // Set custom data for undo/redo
                        if (act is IFlowchartConnector)
                        {
                            // Undo data for connectors is stored relative to the canvas and
                            // divided by the zoom. For example, X 240 with canvas Left 40 at zoom
                            // 2 gives newX 100.
                            stateInfosAtTimeOfCutOrCopy[act].CustomData["newX"] = (decimal)(newLocation.X - targetCanvas.Left) / targetCanvas.ZoomLevel;
                            stateInfosAtTimeOfCutOrCopy[act].CustomData["newY"] = (decimal)(newLocation.Y - targetCanvas.Top) / targetCanvas.ZoomLevel;

                            // The old position is scaled by the zoom recorded at cut time, not the
                            // current zoom, so undo restores it correctly even if the zoom has
                            // changed since.
                            decimal originalZoomLevel = (decimal)stateInfosAtTimeOfCutOrCopy[act].CustomData["ZoomLevel"];
                            stateInfosAtTimeOfCutOrCopy[act].CustomData["oldX"] = (decimal)(boundsAtTimeOfCutOrCopy[act].Left - sourceCanvas.Left) / originalZoomLevel;
                            stateInfosAtTimeOfCutOrCopy[act].CustomData["oldY"] = (decimal)(boundsAtTimeOfCutOrCopy[act].Top - sourceCanvas.Top) / originalZoomLevel;
                        }
                    }
                }

                // Move the activities
                targetCanvas.Workflow.MoveActivities(activitiesOnClipboard, parent, insertIndex, WorkflowProcessorOptions.None);

                // Set state info
                WorkflowUIUtil.SetStateInfo(targetCanvas, activitiesOnClipboard, stateInfosAtTimeOfCutOrCopy, null, SetStateInfoReason.CutPaste);
            }

            // Resume selection event
            targetCanvas.SelectionManager.ResumeChangedEvents();
        }

        /// <summary>
        /// Copies are inserted at the parent and index from the data. For a flowchart they go into
        /// the root at index 0 and are then positioned around the paste point.
        /// </summary>
        private static void HandlePasteAfterCopy(ICanvasUI sourceCanvas, ICanvasUI targetCanvas, object data)
        {
            // Suspend selection event
            targetCanvas.SelectionManager.SuspendChangedEvents();

            // Add the cut activities to the new destination parent
            ICompositeActivityProxyEx parent;
            int insertIndex;
            // If the data is Pair, it is the target's Pair of parent and insert index
            if (data is Pair<ICompositeActivityProxyEx, int>)
            {
                parent = ((Pair<ICompositeActivityProxyEx, int>)data).First;
                insertIndex = ((Pair<ICompositeActivityProxyEx, int>)data).Second;
            }
            // For flowchart: the data is Point, use root activity and 0
            else
            {
                parent = targetCanvas.Workflow.RootActivity;
                insertIndex = 0;
            }

            // CopyActivities returns the new instances in the same order as the clipboard, which
            // is what CreateMapping pairs against.
            ReadOnlyCollection<IActivityProxyEx> pastedCopiedActivities = targetCanvas.Workflow.CopyActivities(activitiesOnClipboard, parent, insertIndex, WorkflowProcessorOptions.None);

            // Profiles and validation depend on the owning workflow, so they are only transferred
            // and refreshed when pasting into a different canvas.
            if (targetCanvas != sourceCanvas)
            {
                WorkflowUIUtil.TransferProfilesToCanvas(sourceCanvas, targetCanvas, pastedCopiedActivities);
                WorkflowUIUtil.RefreshValidationOfActivitiesAndDescendents(pastedCopiedActivities);
            }

            // Create a mapping from the copied activities to the new actiivties for state info reasons.
            IDictionary<IActivityProxyEx, IActivityProxyEx> finalCopiedActivityToActivityMapping = WorkflowUIUtil.CreateMapping(activitiesOnClipboard, pastedCopiedActivities);

            // If flowchart
            if (targetCanvas is IFlowchartCanvasUI)
            {
                // Start from {0, 0}
                Rectangle containerRectangle = ControlExtensions.Union(boundsAtTimeOfCutOrCopy.Values);
                // Offsets are worked out around the origin first and added to the paste point
                // afterwards, so the group's centre lands on the point.
                Point topLeft = new Point(0 - containerRectangle.Width / 2, 0 - containerRectangle.Height / 2);
                foreach (var act in activitiesOnClipboard)
                {
                    // How far from its parent container top-left corner
                    int deltaX = boundsAtTimeOfCutOrCopy[act].Left - containerRectangle.X;
                    int deltaY = boundsAtTimeOfCutOrCopy[act].Top - containerRectangle.Y;

                    // Calculate the positions
                    decimal originalZoomLevel = (decimal)stateInfosAtTimeOfCutOrCopy[act].CustomData["ZoomLevel"];
                    int originalX = topLeft.X + deltaX;
                    int originalY = topLeft.Y + deltaY;

                    // If copying to another flowchart, scale the position
                    if (targetCanvas != sourceCanvas)
                    {
                        // Positions are converted between zoom levels. For example, an offset of
                        // -100 taken at zoom 1 becomes -150 on a target at zoom 1.5.
                        originalX = (int)Math.Round(originalX / originalZoomLevel * targetCanvas.ZoomLevel);
                        originalY = (int)Math.Round(originalY / originalZoomLevel * targetCanvas.ZoomLevel);
                    }

                    // Move the new copies
                    IActivityProxyEx copiedActivity = finalCopiedActivityToActivityMapping[act];
                    // The copy is positioned with the final flag false. The positions are queued
                    // and applied together by MoveActivitiesToLocations below.
                    Point newLocation = new Point(((Point)data).X + originalX, ((Point)data).Y + originalY);
                    ((IFlowchartCanvasUI)targetCanvas).SetLocation(copiedActivity, newLocation, false);

                    // Set custom data for undo/redo
                    if (act is IFlowchartConnector)
                    {
                        // The undo data is written on the clipboard activity's state info.
                        // SetStateInfo later applies it to the copy through the mapping.
                        stateInfosAtTimeOfCutOrCopy[act].CustomData["newX"] = (decimal)(newLocation.X - targetCanvas.Left) / targetCanvas.ZoomLevel;
                        stateInfosAtTimeOfCutOrCopy[act].CustomData["newY"] = (decimal)(newLocation.Y - targetCanvas.Top) / targetCanvas.ZoomLevel;

                        stateInfosAtTimeOfCutOrCopy[act].CustomData["oldX"] = (decimal)(boundsAtTimeOfCutOrCopy[act].Left - sourceCanvas.Left) / originalZoomLevel;
                        stateInfosAtTimeOfCutOrCopy[act].CustomData["oldY"] = (decimal)(boundsAtTimeOfCutOrCopy[act].Top - sourceCanvas.Top) / originalZoomLevel;
                    }
                }

                // Move the activities
                ((IFlowchartCanvasUI)targetCanvas).MoveActivitiesToLocations();
            }

            // Fix bindings and connectors of the pasted activities
            try
            {
                // Bindings on a copy that point at another activity in the pasted set are
                // redirected to that activity's copy. Bindings to activities outside the set are
                // left unchanged.
                foreach (var mapping in finalCopiedActivityToActivityMapping)
                {
                    if (mapping.Key is ISupportBindingValidation)
                    {
                        ISupportBindingValidation newSupportBindingValidation = (ISupportBindingValidation)mapping.Value;
                        foreach (string propertyName in newSupportBindingValidation.GetPropertiesWithBindingsToValidate())
                        {
                            ActivityBindingProxy[] newBindings = newSupportBindingValidation.GetBindings(propertyName);
                            if (newBindings != null)
                            {
                                foreach (var newBinding in newBindings)
                                {
                                    // Replace the bound activities if the mapping contains them.
                                    ActivityBindingUtil.ReplaceBoundActivity(newBinding, finalCopiedActivityToActivityMapping);
                                }
                            }
                            mapping.Value.RefreshPropertyValidationErrors(propertyName);
                            mapping.Value.Description.RefreshSummary();
                        }
                    }

                    // Fix any ambiguous references in flowchart activities
                    if (mapping.Key is IFlowchartConnector && mapping.Value is IFlowchartConnector)
                    {
                        // Connectors are rewired so that copies link to copies rather than back to
                        // the clipboard activities.
                        WorkflowUIUtil.UpdateFlowchartConnectors((IFlowchartConnector)mapping.Key, (IFlowchartConnector)mapping.Value, finalCopiedActivityToActivityMapping);
                    }
                }
            }
            catch (Exception)
            {
            }

            // This runs before selection events resume, so restored selection and state raise no
            // change events partway through the paste.
            WorkflowUIUtil.SetStateInfo(targetCanvas, activitiesOnClipboard, stateInfosAtTimeOfCutOrCopy, finalCopiedActivityToActivityMapping, (sourceCanvas != targetCanvas) ? SetStateInfoReason.CopyPasteToOtherCanvas : SetStateInfoReason.CopyPaste);

            // Resume selection event
            targetCanvas.SelectionManager.ResumeChangedEvents();

            // Set all pasted activities to Unexecuted
            foreach (IActivityProxyEx act in pastedCopiedActivities)
            {
                // Copies start as unexecuted, including every descendant of a composite, so they
                // carry no execution state from the activities they were copied from.
                IActivityUI actUI = targetCanvas.GetActivityUI(act);
                if (actUI != null)
                {
                    actUI.ExecutionState = ExecutionState.Unexecuted;
                    if (actUI is ICompositeActivityUI)
                    {
                        ReadOnlyCollection<IActivityUI> allDescendents = WorkflowUIUtil.GetAllDescendents((ICompositeActivityUI)actUI);
                        foreach (IActivityUI desc in allDescendents)
                        {
                            desc.ExecutionState = ExecutionState.Unexecuted;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
