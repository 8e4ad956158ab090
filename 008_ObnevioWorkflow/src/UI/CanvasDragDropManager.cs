using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

using Obnevio.UI.Toolbox2;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI{

	/// <summary>
	/// Provides static methods to process all drag drop operations targeted on a <see cref="ICanvasUI"/> implementaion.
	/// </summary>    
    public static class CanvasDragDropManager{
        

        /// <summary>
        /// This event is triggered when a drag start should be processed by the CanvasDragDropManager.
        /// </summary>
        public static event EventHandler<CanvasDragStartEventArgs> HandleCanvasDragStart;

        /// <summary>
        /// This event is triggered when a drag over should be processed by the CanvasDragDropManager.
        /// </summary>
        public static event EventHandler<CanvasDragOverEventArgs> HandleCanvasDragOver;

        /// <summary>
        /// This event is triggered when a drag and drop should be processed by the CanvasDragDropManager.
        /// </summary>
        public static event EventHandler<CanvasDragDropEventArgs> HandleCanvasDragDrop;


        private static Rectangle mouseMoveBounds = Rectangle.Empty;
        private static Point mouseDownLocation = Point.Empty;
        private static Point mouseDownScrollValues = Point.Empty;
        private static ReadOnlyCollection<IActivityProxyEx> draggedActivities = null;
        private static bool mouseDownOverCanvas = false;
        private static bool draggedActivitiesAreReadOnly = false;
        private static IWorkflowUI sourceCanvas = null;

        /// <summary>
        /// Gets a read-only list of all the activities currently under a drag and drop operation.
        /// </summary>
        public static ReadOnlyCollection<IActivityProxyEx> DraggedActivities{
            get { return draggedActivities; }
        }

        /// <summary>
        /// Gets whether or not all the activities currently under a drag and drop operation are read-only.
        /// </summary>
        public static bool DraggedActivitiesAreReadOnly{
            get { return draggedActivitiesAreReadOnly; }
        }

        /// <summary>
        /// Gets the source canvas of the activities currently under a drag and drop operation
		/// </summary>
        public static IWorkflowUI DraggedActivitiesCanvas {
            get { return sourceCanvas; }
        }

        /// <summary>
        /// Gets the location of the last mouse down. Default is <see cref="Point.Empty"/>.
        /// </summary>
        public static Point MouseDownLocation {
            get { return mouseDownLocation; }
        }

        /// <summary>
        /// Gets the location of the last mouse down scroll values. Default is <see cref="Point.Empty"/>.
        /// </summary>
        public static Point MouseDownScrollValues {
            get { return mouseDownScrollValues; }
        }

		/// <summary>
		/// Handles the mouse down event on a <see cref="ICanvasUI"/> control
        /// and maintains drag icon generation information.
		/// </summary>
		/// <param name="canvas">The <see cref="ICanvasUI"/> control the event is coming from.</param>
		/// <param name="activity">The activity under the mouse left button.</param>
        /// <param name="location">The location of the mouse.</param>
		/// <param name="button">Which button on the mouse is depressed.</param>
		public static void HandleMouseDown(ICanvasUI canvas, IActivityUI activity, Point location, MouseButtons button){
			bool mouseDownOverCanvas = activity != null && activity.Parent == null;
			bool ctrlDown = (Control.ModifierKeys & Keys.Control) == Keys.Control;
			bool canDrag = activity != null && !activity.Activity.IsRequiredByParent;
			if (activity is IDragDroppable){
				canDrag &= ((IDragDroppable)activity).CanStartDragDropFromLocation(location);
            }

            // Press state is recorded only for a left-button press on a step with a parent, or on
            // the canvas itself with Ctrl held. A step required by its parent is never dragged.
            if (button == MouseButtons.Left && activity != null){
                
                // store mouse down information
                if (!mouseDownOverCanvas || ctrlDown){

                    if (canDrag){
                        Size dragSize = SystemInformation.DragSize;
                        // The threshold box is centred on the press point. With a 4x4 drag size at
                        // (100, 50) it becomes (98, 48, 4, 4), and moving out of it starts the
                        // drag.
                        mouseMoveBounds = new Rectangle(location.X - dragSize.Width / 2, location.Y - dragSize.Height / 2, dragSize.Width, dragSize.Height);
                        // The local of the same name shadows the static field, so the class name
                        // is needed to store into the field that HandleMouseMove reads.
                        CanvasDragDropManager.mouseDownOverCanvas = mouseDownOverCanvas;
                        mouseDownLocation = location;
                        // The scroll position at press time is kept so that scrolling during the
                        // drag can be subtracted when the drop location is computed.
                        mouseDownScrollValues = new Point(canvas.Container.EffectiveHorizontalScrollBarValue, canvas.Container.EffectiveVerticalScrollBarValue);
                    }
                }
            }
		}

		/// <summary>
		/// Handles the mouse move event on a <see cref="ICanvasUI"/> control
		/// and conditionally initiates a drag and drop operation based on drag icon generation information.
		/// </summary>
		/// <param name="canvas">The <see cref="ICanvasUI"/> control the event is coming from.</param>
		/// <param name="location">The current location of the mouse.</param>
		public static void HandleMouseMove(ICanvasUI canvas, Point location){
			// The threshold box works only once: it is cleared before the drag starts, so one
			// press starts at most one drag.
			if (mouseMoveBounds != Rectangle.Empty && !mouseMoveBounds.Contains(location)){
				mouseMoveBounds = Rectangle.Empty;

				if ((canvas.SelectionManager.SelectionFocus != null) && (canvas.SelectionManager.SelectionFocus.Parent != null)) {
					ReadOnlyCollection<IActivityProxyEx> activities = WorkflowUIUtil.GetMinimumSelectedActivities(canvas);
					CanvasDragDropManager.draggedActivities = activities;
					sourceCanvas = canvas;
					draggedActivitiesAreReadOnly = AreDraggedActivitiesReadOnly(canvas);
					DataObject data = new DataObject();
					// The data is keyed by the canvas type. HandleDragOver and HandleDragDrop
					// check for that key, so only canvases of the same type take part in internal
					// step drags.
					data.SetData(canvas.GetType(), canvas.InstanceKey);

					((Control)canvas.Container).DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
					draggedActivities = null;
					sourceCanvas = null;
				} else if (mouseDownOverCanvas && (Control.ModifierKeys & Keys.Control) == Keys.Control && HandleCanvasDragStart != null) {
					CanvasDragStartEventArgs e = new CanvasDragStartEventArgs(canvas);
					HandleCanvasDragStart(null, e);

					// A cancelled start, or one with no allowed effect, starts no drag and runs no
					// callback.
					if (!e.Cancel && e.AllowedEffect != DragDropEffects.None) {
						DragDropEffects effect = ((Control)canvas.Container).DoDragDrop(e.Data, e.AllowedEffect);
						if (e.Callback != null) {
							e.Callback(e.Data, effect);
						}
					}
				}
			}
		}

		/// <summary>
		/// Handles the mouse up event on a <see cref="ICanvasUI"/> control
		/// and resets drag icon generation information.
		/// </summary>
		/// <param name="canvas">The <see cref="ICanvasUI"/> control the event is coming from.</param>
		/// <param name="location">The current location of the mouse.</param>
		/// <param name="button">The button on the mouse that dispatched this event.</param>
        public static void HandleMouseUp(ICanvasUI canvas, Point location, MouseButtons button)
        {
            // The drag state is reset on left-button release, so a drag that ended without a drop
            // leaves no dragged steps behind.
            if (button == MouseButtons.Left)
            {
                mouseMoveBounds = Rectangle.Empty;

                // if something went wrong and a drag and drop operation is still in effect
                draggedActivities = null;
                sourceCanvas = null;
                canvas.OnDragOperationHasEnded();
            }
        }

		/// <summary>
		/// Handles the drag enter event on a <see cref="ICanvasUI"/> control.
		/// </summary>
		/// <param name="canvas">The <see cref="ICanvasUI"/> control the event is coming from.</param>
		/// <param name="location">The current location of the drag and drop operation.</param>
		/// <param name="data">The data the drag operation is carrying.</param>
		public static void HandleDragEnter(ICanvasUI canvas, Point location, IDataObject data){
			// A drag that started on a canvas already has its steps. Otherwise a toolbox item
			// carries a step type, and a new step is created for it on each enter.
			if (draggedActivities != null) {
				canvas.OnDragOperationIsBeginning(draggedActivities);
			} else if (data.GetDataPresent(typeof(IToolboxItem))) {
				Type activityType = (Type)data.GetData(typeof(IToolboxItem));
				IActivityProxyEx activity = canvas.Workflow.CreateActivity(activityType);
				if (activity != null) {
					draggedActivities = new List<IActivityProxyEx>(new IActivityProxyEx[]{activity}).AsReadOnly();
					sourceCanvas = null;
					draggedActivitiesAreReadOnly = false;
					canvas.OnDragOperationIsBeginning(draggedActivities);
					// The toolbox data gets the canvas-type key with a null value, so the drag
					// over and drop handlers treat it as an internal drag. A null source canvas
					// then marks it as a new step.
					data.SetData(canvas.GetType(), null);
				}
			}
		}

		/// <summary>
		/// Handles the drag over event on a <see cref="ICanvasUI"/> control.
		/// </summary>
		/// <param name="canvas">The <see cref="ICanvasUI"/> control the event is coming from.</param>
		/// <param name="location">The current location of the drag and drop operation.</param>
		/// <param name="data">The data the drag operation is carrying.</param>
		/// <param name="allowedEffects">The allowed drag drop effects.</param>
		/// <returns>The allowed drag drop effects</returns>
		public static DragDropEffects HandleDragOver(ICanvasUI canvas, Point location, IDataObject data, DragDropEffects allowedEffects){
            // Anything that is not an internal step drag goes to HandleCanvasDragOver subscribers.
            // With none, the drop is refused.
            if (draggedActivities != null && data.GetDataPresent(canvas.GetType())){
				return canvas.GetDragEffect(location, draggedActivities);
			} else if (HandleCanvasDragOver != null){
				CanvasDragOverEventArgs e = new CanvasDragOverEventArgs(data, allowedEffects);
				HandleCanvasDragOver(null, e);
				return e.Effect;
			}else{
				return DragDropEffects.None;
            }
        }

        /// <summary>
        /// Handles the drag leave event on a <see cref="ICanvasUI"/> control.
        /// </summary>
        /// <param name="canvas">The <see cref="ICanvasUI"/> control the event is coming from.</param>
        public static void HandleDragLeave(ICanvasUI canvas){
			if (draggedActivities != null) {
				// A step created from the toolbox is dropped on leave and recreated on the next
				// enter. Steps dragged from a canvas are kept, because their DoDragDrop is still
				// running.
				if (sourceCanvas == null) {
					draggedActivities = null;
				}
				canvas.OnDragOperationHasEnded();
			}
        }

		/// <summary>
		/// Handles the drag drop event on a <see cref="ICanvasUI"/> control.
		/// </summary>
		/// <param name="canvas">The <see cref="ICanvasUI"/> control the event is coming from.</param>
		/// <param name="location">The current location of the drag and drop operation.</param>
		/// <param name="data">The data the drag operation is carrying.</param>
        /// <param name="effect">The effect the source is requesting of the drop operation.</param>
		public static void HandleDragDrop(ICanvasUI canvas, Point location, IDataObject data, DragDropEffects effect){
            if (draggedActivities != null && data.GetDataPresent(canvas.GetType())){
				string instanceKey = (string)data.GetData(canvas.GetType());
				// A null source canvas means the steps came from the toolbox.
				ICanvasUI sourceCanvas = DraggedActivitiesCanvas as ICanvasUI;
				ICompositeActivityProxyEx target;
				int index;
				canvas.GetDropTarget(location, out target, out index);
				IDictionary<IActivityProxyEx, Rectangle> boundsOfDraggedActivities = null;

				// Positions are computed only for flowchart canvases. Elsewhere the bounds stay
				// null and only target and index place the steps.
				if (canvas is IFlowchartCanvasUI) {
					boundsOfDraggedActivities = new Dictionary<IActivityProxyEx, Rectangle>();
					int scrollOffsetX = 0;
					int scrollOffsetY = 0;
					if (canvas == sourceCanvas) {
						// This subtracts scrolling done since the press. If the press was at
						// scroll 200 and the canvas is now at 260, the offset is -60, and
						// subtracting it moves the drop 60 pixels further into the content.
						scrollOffsetX = mouseDownScrollValues.X - canvas.Container.EffectiveHorizontalScrollBarValue;
						scrollOffsetY = mouseDownScrollValues.Y - canvas.Container.EffectiveVerticalScrollBarValue;
					} else if (sourceCanvas != null) {
						// Offsets are divided by the source zoom and multiplied by the target
						// zoom, converting between canvases. For example, 30 px at zoom 1.5
						// becomes 20, then 10 at zoom 0.5. Decimal keeps the division exact before
						// Math.Round.
						scrollOffsetX = (int)Math.Round(((decimal)(mouseDownScrollValues.X - sourceCanvas.Container.EffectiveHorizontalScrollBarValue) / sourceCanvas.ZoomLevel) * canvas.ZoomLevel);
						scrollOffsetY = (int)Math.Round(((decimal)(mouseDownScrollValues.Y - sourceCanvas.Container.EffectiveVerticalScrollBarValue) / sourceCanvas.ZoomLevel) * canvas.ZoomLevel);
					}

					if (draggedActivities.Count == 1) {
						IActivityProxyEx dragActivity = draggedActivities[0];
						int offsetX = 0;
						int offsetY = 0;
						if (sourceCanvas != null) {
							IActivityUI dragActivityUI = sourceCanvas.GetActivityUI(dragActivity);
							// This is the grab offset inside the step, so the step lands with the
							// pointer at the same spot it was picked up. A toolbox step has no
							// source and uses zero.
							offsetX = mouseDownLocation.X - dragActivityUI.Left;
							offsetY = mouseDownLocation.Y - dragActivityUI.Top;
							if (canvas != sourceCanvas) {
								offsetX = (int)Math.Round(((decimal)offsetX / sourceCanvas.ZoomLevel) * canvas.ZoomLevel);
								offsetY = (int)Math.Round(((decimal)offsetY / sourceCanvas.ZoomLevel) * canvas.ZoomLevel);
							}
						}
						// Only Location is used, so width and height are left at zero.
						boundsOfDraggedActivities[dragActivity] = new Rectangle(location.X - offsetX - scrollOffsetX, location.Y - offsetY - scrollOffsetY, 0, 0);
					} else {
						// With several steps the source canvas is always set, because a toolbox
						// drag holds only one step. The first step is the anchor that the press
						// offset is measured from.
						IActivityUI mouseDownActivity = sourceCanvas.GetActivityUI(draggedActivities[0]);
						int mouseDownOffsetX = mouseDownLocation.X - mouseDownActivity.Left;
						int mouseDownOffsetY = mouseDownLocation.Y - mouseDownActivity.Top;
						if (canvas != sourceCanvas) {
							mouseDownOffsetX = (int)Math.Round(((decimal)mouseDownOffsetX / sourceCanvas.ZoomLevel) * canvas.ZoomLevel);
							mouseDownOffsetY = (int)Math.Round(((decimal)mouseDownOffsetY / sourceCanvas.ZoomLevel) * canvas.ZoomLevel);
						}

						foreach (IActivityProxyEx draggedActivity in draggedActivities) {
							IFlowchartActivityUI draggedActivityUI = (IFlowchartActivityUI)sourceCanvas.GetActivityUI(draggedActivity);
							// A step whose object type is Canvas gets no bounds entry and is not
							// repositioned.
							if (draggedActivityUI.ObjectType != FlowchartObjectType.Canvas) {
								int offsetX = draggedActivityUI.Left - mouseDownActivity.Left;
								int offsetY = draggedActivityUI.Top - mouseDownActivity.Top;
								if (canvas != sourceCanvas) {
									offsetX = (int)Math.Round(((decimal)offsetX / sourceCanvas.ZoomLevel) * canvas.ZoomLevel);
									offsetY = (int)Math.Round(((decimal)offsetY / sourceCanvas.ZoomLevel) * canvas.ZoomLevel);
								}
								// Each step keeps its distance from the anchor. If the anchor was
								// grabbed 10 px in and another step sits 50 px to its right,
								// dropping at X 300 puts that step at 300 + 50 - 10 = 340, before
								// the scroll offset.
								boundsOfDraggedActivities[draggedActivity] = new Rectangle(location.X + offsetX - mouseDownOffsetX - scrollOffsetX, location.Y + offsetY - mouseDownOffsetY - scrollOffsetY, 0, 0);
							}
						}
					}
				}

				// An index equal to the child count appends. A missing target or an out-of-range
				// index ends the drag with no change.
				if (target != null && index >= 0 && index <= target.Children.Count) {
					canvas.SuspendLayout(true);
					// Every change below goes into one transaction, so the whole drop is undone as
					// one step.
					canvas.Workflow.UndoManager.BeginTransaction();

					string undoTransactionDescription = string.Empty;
					string formattedActivities = WorkflowUIUtil.ActivitiesToString(draggedActivities);

					if (sourceCanvas != null) {
						if (effect == DragDropEffects.Move) {
							if (sourceCanvas != canvas) {
                                // Moving between canvases also changes the source workflow. It
                                // gets its own transaction, so the removal there is undone
                                // separately.
                                sourceCanvas.SuspendLayout(true);
                                sourceCanvas.Workflow.UndoManager.BeginTransaction();
							}
							HandleDragMove(sourceCanvas, canvas, target, index, boundsOfDraggedActivities);
							if (sourceCanvas != canvas) {
                                string transaction1Description = (draggedActivities.Count > 1) ? Resources.UndoTransaction_ActivitiesDeleted : Resources.UndoTransaction_ActivityDeleted;
								string undoTransactionDescription1 = String.Format(transaction1Description, formattedActivities);
								sourceCanvas.Workflow.UndoManager.EndTransaction(undoTransactionDescription1);
								sourceCanvas.ResumeLayout(true, false);

								string transaction2Description = (draggedActivities.Count > 1) ? Resources.UndoTransaction_ActivitiesAdded : Resources.UndoTransaction_ActivityAdded;
								undoTransactionDescription = String.Format(transaction2Description, formattedActivities);

								canvas.Container.Focus();
							} else {
                                string transactionDescription = (draggedActivities.Count > 1) ? Resources.UndoTransaction_ActivitiesMoved : Resources.UndoTransaction_ActivityMoved;
								undoTransactionDescription = String.Format(transactionDescription, formattedActivities);
							}
						} else if (effect == DragDropEffects.Copy) {
							HandleDragCopy(sourceCanvas, canvas, target, index, boundsOfDraggedActivities);
							String transactionDescription = (draggedActivities.Count > 1) ? Resources.UndoTransaction_ActivitiesAdded : Resources.UndoTransaction_ActivityAdded;
							undoTransactionDescription = String.Format(transactionDescription, formattedActivities);
						} else {
							// An effect that is neither Move nor Copy changes nothing, and the
							// transaction below ends with an empty description.
							canvas.OnDragOperationHasEnded();
							sourceCanvas.OnDragOperationHasEnded();
						}
					} else {
						HandleNewActivityDragDrop(canvas, target, index, boundsOfDraggedActivities);
                        string transactionDescription = (draggedActivities.Count > 1) ? Resources.UndoTransaction_ActivitiesAdded : Resources.UndoTransaction_ActivityAdded;
						undoTransactionDescription = String.Format(transactionDescription, formattedActivities);
                    }

					canvas.Workflow.UndoManager.EndTransaction(undoTransactionDescription);
					canvas.ResumeLayout(true, false);
				} else {
					canvas.OnDragOperationHasEnded();
					if (sourceCanvas != null) {
						sourceCanvas.OnDragOperationHasEnded();
					}
            	}
				// Clearing here makes the next drag enter build its state afresh.
				draggedActivities = null;
				return;
			}
            // Drops that are not internal step drags go to subscribers.
            if (HandleCanvasDragDrop != null) {
                HandleCanvasDragDrop(null, new CanvasDragDropEventArgs(data, effect));
            }
        }

        /// <summary>
        /// Handles the drag hover event on a <see cref="ICanvasUI"/> control.
        /// </summary>
        /// <param name="canvas">The <see cref="ICanvasUI"/> control the event is coming from.</param>
        /// <param name="activity">The <see cref="IActivityUI"/> associated with the location of the drag and drop operation.</param>
        /// <param name="adornment">The <see cref="IActivityUIAdornment"/> associated with the location of the drag and drop operation.
        /// This is specified as <see langword="null"/> if the location of the drag and drop operation is not over an <see cref="IActivityUIAdornment"/>.</param>
        public static void HandleDragHover(ICanvasUI canvas, IActivityUI activity, IActivityUIAdornment adornment){
            ICompositeActivityUI drop = null;
            if (activity is ICompositeActivityUI) {
                drop = (ICompositeActivityUI)activity;
            } else if (adornment != null && adornment.Activity is ICompositeActivityUI) {
				drop = (ICompositeActivityUI)adornment.Activity;
            }

            // A collapsed composite under the drag is expanded. The canvas is notified again so
            // that drop positions include the children just shown.
            if (drop != null && !drop.IsExpanded) {
                drop.IsExpanded = true;
                canvas.OnDragOperationIsBeginning(draggedActivities);
            }
        }

        private static void HandleDragMove(ICanvasUI sourceCanvas, ICanvasUI targetCanvas, ICompositeActivityProxyEx target, int index, IDictionary<IActivityProxyEx, Rectangle> boundsOfDraggedActivities) {
            targetCanvas.SelectionManager.SuspendChangedEvents();
            // A move between canvases is a copy followed by removal. The copy must come first,
            // because it reads the source's UI state for steps that the removal deletes.
            if (targetCanvas != sourceCanvas) {
                HandleDragCopy(sourceCanvas, targetCanvas, target, index, boundsOfDraggedActivities);
                sourceCanvas.Workflow.RemoveActivities(draggedActivities);
                sourceCanvas.OnDragOperationHasEnded();
            } else {
                // State is captured before the move, because the move can rebuild the steps' UI.
                IDictionary<IActivityProxyEx, ActivityUIStateInfo> infos = WorkflowUIUtil.GetStateInfo(sourceCanvas, draggedActivities);
                if (targetCanvas is IFlowchartCanvasUI) {
                    foreach (KeyValuePair<IActivityProxyEx, Rectangle> selectionData in boundsOfDraggedActivities) {
                        ((IFlowchartCanvasUI)targetCanvas).SetLocation(selectionData.Key, selectionData.Value.Location, false);

						if (selectionData.Key is IFlowchartConnector) {
							IActivityUI activityUI = targetCanvas.GetActivityUI(selectionData.Key);
							// Connector positions are stored relative to the canvas origin and
							// divided by zoom, so the saved values do not depend on zoom.
							infos[selectionData.Key].CustomData["newX"] = (decimal)(selectionData.Value.Left - targetCanvas.Left) / targetCanvas.ZoomLevel;
							infos[selectionData.Key].CustomData["newY"] = (decimal)(selectionData.Value.Top - targetCanvas.Top) / targetCanvas.ZoomLevel;
							infos[selectionData.Key].CustomData["oldX"] = (decimal)(activityUI.Left - sourceCanvas.Left) / sourceCanvas.ZoomLevel;
							infos[selectionData.Key].CustomData["oldY"] = (decimal)(activityUI.Top - sourceCanvas.Top) / sourceCanvas.ZoomLevel;
						}
                    }
                }
                // SetLocation above passes false and does not apply the position.
                // MoveActivitiesToLocations applies all queued positions after the model move.
                targetCanvas.Workflow.MoveActivities(draggedActivities, target, index, WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired);

                if (targetCanvas is IFlowchartCanvasUI) {
                    ((IFlowchartCanvasUI)targetCanvas).MoveActivitiesToLocations();
                }

                WorkflowUIUtil.SetStateInfo(targetCanvas, draggedActivities, infos, null, SetStateInfoReason.DragMove);
                targetCanvas.OnDragOperationHasEnded();
            }
            targetCanvas.SelectionManager.ResumeChangedEvents();
        }

        /// <summary>
        /// The copied steps take the original steps' positions, bindings and connections, remapped
        /// to the copies, and start unexecuted.
        /// </summary>
        private static void HandleDragCopy(ICanvasUI sourceCanvas, ICanvasUI targetCanvas, ICompositeActivityProxyEx target, int index, IDictionary<IActivityProxyEx, Rectangle> boundsOfDraggedActivities) {
            // suspend selection events
            targetCanvas.SelectionManager.SuspendChangedEvents();

            // get state info...
            IDictionary<IActivityProxyEx, ActivityUIStateInfo> stateInfo = WorkflowUIUtil.GetStateInfo(sourceCanvas, draggedActivities);

            // copy activities
            ReadOnlyCollection<IActivityProxyEx> pastedActivities = targetCanvas.Workflow.CopyActivities(draggedActivities, target, index, WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired);

            // transfer profile info
            if (sourceCanvas != targetCanvas) {
                // Profiles and validation are refreshed only between canvases. Within one canvas
                // the copies share its profiles.
                WorkflowUIUtil.TransferProfilesToCanvas(sourceCanvas, targetCanvas, pastedActivities);
                WorkflowUIUtil.RefreshValidationOfActivitiesAndDescendents(pastedActivities);
            }

            // build a mapping between the selection deltas
            IDictionary<IActivityProxyEx, IActivityProxyEx> mapping = WorkflowUIUtil.CreateMapping(draggedActivities, pastedActivities);

            // set locations of pasted activities
            if (targetCanvas is IFlowchartCanvasUI) {
                // The drop bounds are keyed by the original steps and are rekeyed to the copies
                // here.
                IDictionary<IActivityProxyEx, Rectangle> newLocationsOfDraggedActivities = WorkflowUIUtil.DuplicateBounds(mapping, boundsOfDraggedActivities);
                foreach (IActivityProxyEx activity in mapping.Keys) {
                    IActivityProxyEx newActivity = mapping[activity];
					Rectangle selectionData = newLocationsOfDraggedActivities[newActivity];
                    ((IFlowchartCanvasUI)targetCanvas).SetLocation(newActivity, selectionData.Location, false);
					
					if (activity is IFlowchartConnector) {
						IActivityUI activityUI = sourceCanvas.GetActivityUI(activity);
						stateInfo[activity].CustomData["newX"] = (decimal)(selectionData.Left - targetCanvas.Left) / targetCanvas.ZoomLevel;
						stateInfo[activity].CustomData["newY"] = (decimal)(selectionData.Top - targetCanvas.Top) / targetCanvas.ZoomLevel;
						stateInfo[activity].CustomData["oldX"] = (decimal)(activityUI.Left - sourceCanvas.Left) / sourceCanvas.ZoomLevel;
						stateInfo[activity].CustomData["oldY"] = (decimal)(activityUI.Top - sourceCanvas.Top) / sourceCanvas.ZoomLevel;
					}
				}
                ((IFlowchartCanvasUI)targetCanvas).MoveActivitiesToLocations();
            }

            // update bindings
            try {
                // Bindings and connectors on the copies still point at the originals. The mapping
                // redirects them to the matching copies, so a copied group refers to itself, not
                // to the source.
                foreach (KeyValuePair<IActivityProxyEx, IActivityProxyEx> activityPair in mapping) {
                    if (activityPair.Key is ISupportBindingValidation) {
                        ISupportBindingValidation bindingSource = (ISupportBindingValidation)activityPair.Value;
                        IList<string> properties = bindingSource.GetPropertiesWithBindingsToValidate();
                        foreach (string propertyName in properties) {
                            ActivityBindingProxy[] bindings = bindingSource.GetBindings(propertyName);
                            if (bindings != null) {
                                foreach (ActivityBindingProxy binding in bindings) {
                                    ActivityBindingUtil.ReplaceBoundActivity(binding, mapping);
                                }
                            }
                        }
                    }

                    if (activityPair.Key is IFlowchartConnector && activityPair.Value is IFlowchartConnector) {
                        WorkflowUIUtil.UpdateFlowchartConnectors((IFlowchartConnector)activityPair.Key, (IFlowchartConnector)activityPair.Value, mapping);
                    }
                }
            }
            catch (Exception) {
			}

            // update history and execution state info
            WorkflowUIUtil.SetStateInfo(targetCanvas, draggedActivities, stateInfo, mapping,
                (sourceCanvas != targetCanvas) ? SetStateInfoReason.DragCopyToOtherCanvas : SetStateInfoReason.DragCopy);

			// set unexecuted for all newly created activities...
			foreach (IActivityProxyEx pastedActivity in pastedActivities) {
				// A copy without UI on the target is skipped.
				IActivityUI pastedActivityUI = targetCanvas.GetActivityUI(pastedActivity);
				if (pastedActivityUI != null) {
					// Copies start unexecuted, including every descendant of a copied composite,
					// so no execution state carries over from the source.
					pastedActivityUI.ExecutionState = ExecutionState.Unexecuted;
					if (pastedActivityUI is ICompositeActivityUI) {
						ReadOnlyCollection<IActivityUI> descendants = WorkflowUIUtil.GetAllDescendents((ICompositeActivityUI)pastedActivityUI);
						foreach (IActivityUI descendant in descendants){
							descendant.ExecutionState = ExecutionState.Unexecuted;
						}
					}
				}
			}

			// invoke callback
			targetCanvas.OnDragOperationHasEnded();

            // resume selection events
            targetCanvas.SelectionManager.ResumeChangedEvents();
        }

		private static void HandleNewActivityDragDrop(ICanvasUI targetCanvas, ICompositeActivityProxyEx target, int index, IDictionary<IActivityProxyEx, Rectangle> boundsOfDraggedActivities){
            // An empty list adds nothing but still ends the drag on the canvas.
            if (draggedActivities.Count > 0){
                if (targetCanvas is IFlowchartCanvasUI) {
                    foreach (KeyValuePair<IActivityProxyEx, Rectangle> selectionData in boundsOfDraggedActivities) {
                        ((IFlowchartCanvasUI)targetCanvas).SetLocation(selectionData.Key, selectionData.Value.Location, false);
                    }
                }

                // begin new transaction...
                targetCanvas.Workflow.UndoManager.BeginTransaction();

                // add activity
                IActivityProxyEx activity = draggedActivities[0];
                // Only the first step is added. A toolbox drag always carries exactly one.
                targetCanvas.Workflow.AddActivity(target, activity, index, WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired);
                targetCanvas.SelectionManager.SelectActivity(activity, true);
                targetCanvas.Container.Focus();

                // auto-bind properties
                if (activity is ISupportBindingValidation) {
                    foreach (string propertyName in ((ISupportBindingValidation)activity).GetPropertiesWithBindingsToValidate()) {
                        // Each property that allows auto-binding is bound to the closest binding
                        // target in scope, if one exists.
                        if (activity.IsAutoScopeBindingAllowed(propertyName)) {
                            ActivityBindingProxy binding = ActivityBindingUtil.GetMostInScopeBindingTarget(activity, propertyName);
                            if (binding != null) {
                                activity.SetBinding(propertyName, binding);
                            }
						}
					}
                }

                // end transaction...
                string undoTransactionDescription = String.Format(Resources.UndoTransaction_ActivityAdded, activity.DisplayName);
                targetCanvas.Workflow.UndoManager.EndTransaction(undoTransactionDescription);
            }
			targetCanvas.OnDragOperationHasEnded();
        }
        
        private static bool AreDraggedActivitiesReadOnly(ICanvasUI canvas) {
            foreach (IActivityProxyEx activity in draggedActivities) {
				IActivityUI activityUI = canvas.GetActivityUI(activity);
				// One step under a read-only parent makes the whole set read-only.
				if (activityUI.Parent.ReadOnly) {
					return true;
				}
            }
            return false;
        }

		#region CanvasDragStartEventArgs

		/// <summary>
		/// Provides data for the <see cref="CanvasDragDropManager.HandleCanvasDragStart"/> event.
		/// </summary>
		public class CanvasDragStartEventArgs : System.ComponentModel.CancelEventArgs {
			private ICanvasUI canvas;
			private IDataObject data;
			private DragDropEffects allowedEffect;
			private CanvasDragEndCallback callback;

			/// <summary>
			/// A default <see cref="CanvasDragStartEventArgs"/> constructor.
			/// </summary>
			/// <param name="canvas">The <see cref="ICanvasUI"/> component from where the drag drop activity originated.</param>
			public CanvasDragStartEventArgs(ICanvasUI canvas){
				this.canvas = canvas;
			}

			/// <summary>
			/// Gets the <see cref="ICanvasUI"/> component from where the drag drop activity originated.
			/// </summary>
			public ICanvasUI Canvas {
				get { return canvas; }
			}

			/// <summary>
			/// The <see cref="IDataObject"/> that stores the data being dragged from the source.
			/// </summary>
			/// <remarks>
			/// If a non-null <see cref="IDataObject"/> is not specified,
			/// an empty <see cref="DataObject"/> is provided.
			/// </remarks>
			public IDataObject Data {
				get {
					// Data is created on first read, so subscribers can fill it without assigning
					// it first.
					if (data == null) {
                        data = new DataObject();
					}
					return data;
				}
				set { data = value; }
			}

			/// <summary>
			/// Any value of the <see cref="DragDropEffects"/> flag indicating the effects allowed for this drag drop operation.
			/// Default value is <see cref="DragDropEffects.None"/>.
			/// </summary>
			public DragDropEffects AllowedEffect {
				get { return allowedEffect; }
				set { allowedEffect = value; }
			}

			/// <summary>
			/// A <see cref="CanvasDragEndCallback"/> delegate that indicates the method to invoke when drag operation has completed.
			/// </summary>
			public CanvasDragEndCallback Callback {
				get { return callback; }
				set { callback = value; }
			}
		}

		#endregion

		#region CanvasDragOverEventArgs

		/// <summary>
		/// Provides data for the <see cref="CanvasDragDropManager.HandleCanvasDragOver"/> event.
		/// </summary>
		public class CanvasDragOverEventArgs : EventArgs {
			private IDataObject data;
			private DragDropEffects allowedEffect;
			private DragDropEffects effect;

			/// <summary>
			/// A default <see cref="CanvasDragOverEventArgs"/> constructor.
			/// </summary>
			/// <param name="data">The <see cref="IDataObject"/> that stores the data being dragged from the source.</param>
			/// <param name="allowedEffect">Any value of the <see cref="DragDropEffects"/> flag indicating the effects allowed for this drag drop operation.</param>
			public CanvasDragOverEventArgs(IDataObject data, DragDropEffects allowedEffect){
				this.data = data;
				this.allowedEffect = allowedEffect;
			}

			/// <summary>
			/// The <see cref="IDataObject"/> that stores the data being dragged from the source.
			/// </summary>
			public IDataObject Data {
				get { return data; }
			}

			/// <summary>
			/// Any value of the <see cref="DragDropEffects"/> flag indicating the effect that this <see cref="ICanvasUI.Container"/> can accept from the source of this drag event.
			/// </summary>
			/// <remarks>This value will be forced to an allowed effect.</remarks>
			public DragDropEffects Effect {
				get { return effect; }
				// The set value is masked by the allowed effects. If only Copy is allowed, setting
				// Move|Copy stores Copy, and setting Move stores None.
				set { effect = value & this.AllowedEffect; }
			}

			/// <summary>
			/// Any value of the <see cref="DragDropEffects"/> flag indicating the combination of the effects that the source of this drag event allows.
			/// </summary>
			public DragDropEffects AllowedEffect {
				get { return allowedEffect; }
			}
		}

		#endregion

		#region CanvasDragEndCallback

		/// <summary>
		/// A method that will handle the end of the drag drop operation.  If specified,
		/// this method will always be invoked.
		/// </summary>
		/// <param name="data">The <see cref="IDataObject"/> that stores the data being dragged from the source.</param>
		/// <param name="result">A value from the <see cref="DragDropEffects"/> flag that represents ending result status of the drag and drop operation.</param>
		public delegate void CanvasDragEndCallback(IDataObject data, DragDropEffects result);

		#endregion

		#region CanvasDragDropEventArgs

		/// <summary>
		/// Provides data for the <see cref="CanvasDragDropManager.HandleCanvasDragDrop"/> event.
		/// </summary>
		public class CanvasDragDropEventArgs : EventArgs {
            private IDataObject data;
            private DragDropEffects effect;

            /// <summary>
			/// A default <see cref="CanvasDragDropEventArgs"/> constructor.
			/// </summary>
            /// <param name="data">The <see cref="IDataObject"/> that stores the data being dragged from the source.</param>
            /// <param name="effect">Any value of the <see cref="DragDropEffects"/> flag indicating the effect that this <see cref="ICanvasUI.Container"/> can accept from the source of this drag event.</param>
            public CanvasDragDropEventArgs(IDataObject data, DragDropEffects effect) {
                this.data = data;
                this.effect = effect;
            }

			/// <summary>
			/// A default <see cref="CanvasDragDropEventArgs"/> constructor.
			/// </summary>
            /// <param name="e">The <see cref="DragEventArgs"/> that were delivered by the <see langword="DragDrop" /> event.</param>
            public CanvasDragDropEventArgs(DragEventArgs e) : this(e.Data, e.Effect) { }

			/// <summary>
			/// The <see cref="IDataObject"/> that stores the data being dragged from the source.
			/// </summary>
			public IDataObject Data {
				get { return data; }
			}

			/// <summary>
			/// Any value of the <see cref="DragDropEffects"/> flag indicating the effect that this <see cref="ICanvasUI.Container"/> can accept from the source of this drag event.
			/// </summary>
			public DragDropEffects Effect{
                get { return effect; }
			}
		}

		#endregion
	}
}
