using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using Obnevio;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Serialization;
using Obnevio.UI;
using static Obnevio.UI.ToolTipEx;
using Obnevio.UI.Printing;
using Obnevio.Workflow.ComponentModel;
using WMain = Obnevio.Workflow.Resources;

namespace Obnevio.Workflow.UI
{
    public abstract class CanvasUIBase : CompositeActivityUI, ICanvasUI, IWorkflowUI, IWorkflowNotifyTarget, IServiceProvider, IXmlSerializable, IDisposable, ICanvasDragSupport, ISupportEditMenu, ISupportCompactLayout, ISupportPrinting, ICustomCommandHandler, IReadOnlyService, ISupportUndoPeeking, IMouseEventHandler
    {
        #region Static Members

        static Dictionary<string, CanvasUIBase> canvases = new Dictionary<string, CanvasUIBase>();
        static bool showExpandCollapseButtons = true;
        static bool showCanvasBorder = true;
        static bool showToolTips = true;
        static bool includeDescriptionInToolTip = true;
        static bool includeSummaryInToolTip = false;

        static CanvasPrintManager printManager = new CanvasPrintManager();
        #endregion

        #region Fields

        // instance fields
        string key = Guid.NewGuid().ToString();
        IWorkflow workflow;
        IWorkflowUIControl container;
        bool readOnly;
        bool showExpandCollapseAdornment = true;
        int? maxSummaryWidth;

        // non serializable instance fields
        Dictionary<IActivityProxyEx, WeakReference> activityUIMapping = new Dictionary<IActivityProxyEx, WeakReference>();
        List<IActivityUI> cachedActivitiesList;
        bool? showActivityDescriptionsByDefault = null;
        bool? showActivitySummariesByDefault = null;
        List<IActivityProxyEx> activitiesInvolvedInUndo;
        Dictionary<IActivityProxyEx, ActivityUIStateInfo> activitiesUIStateInfos;

        // worker objects
        IActivitySelector selectionManager;
        CanvasCommandManager commandManager;
        CanvasMouseEventManager mouseEventManager;
        LfPageSettings printPageSettings;

        #endregion // Fields

        #region "Events"

        /// <summary>
        /// Occurs when the read only property of the workflow has changed.
        /// </summary>
        public event EventHandler ReadOnlyChanged;

        #endregion

        #region Construction

        public CanvasUIBase(IWorkflow workflow)
            : base(workflow.RootActivity)
        {
            this.workflow = workflow;
            // The workflow is subscribed before the managers are created, so a notification raised
            // in the meantime could reach handlers that use null managers.
            this.workflow.SubscribeToNotifications(this);
            RegisterWithUndoManager();

            // instantiate worker objects
            selectionManager = CreateSelectionManager();
            commandManager = CreateCommandManager();
            mouseEventManager = CreateMouseEventHandler();
            printPageSettings = new LfPageSettings();
            printPageSettings.RequestDefaultPageSettings += PrintPageSettings_RequestDefaultPageSettings;

            // This picks up the global expand/collapse setting from the time the canvas is
            // constructed.
            ShowExpandCollapseAdornment = showExpandCollapseButtons;
            // Every canvas is registered in a process-wide table keyed by a fresh GUID. The global
            // display setters iterate this table, so the entry stays until Dispose removes it.
            Canvases[key] = this;
        }

        #endregion // Construction

        #region Properties

        /// <summary>
        /// Gets all canvas UIs.
        /// </summary>
        public static IDictionary<string, CanvasUIBase> Canvases
        {
            get { return canvases; }
        }

        public static decimal[] ZoomLevels
        {
            get
            {
                return new decimal[] {
                    new decimal(2.0),
                    new decimal(1.0),
                    new decimal(0.75),
                    new decimal(0.5),
                    new decimal(0.25),
                };
            }
        }

        /// <summary>
        /// Gets or sets whether or not tooltips should be displayed for activities.
        /// Effects all controls.
        /// </summary>
        public static bool ShowToolTips
        {
            get { return showToolTips; }
            set
            {
                if (showToolTips != value)
                {
                    showToolTips = value;

                    // Canvases without a container are skipped; they pick up the setting when a
                    // container is attached.
                    foreach (CanvasUIBase canvasUI in Canvases.Values)
                    {
                        if (canvasUI.Container != null)
                            canvasUI.Container.ShowToolTips = showToolTips;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not to include the description in the activity tooltip.
        /// </summary>
        public static bool IncludeDescriptionInToolTip
        {
            get { return includeDescriptionInToolTip; }
            set { includeDescriptionInToolTip = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to include the summary in the activity tooltip.
        /// </summary>
        public static bool IncludeSummaryInToolTip
        {
            get { return includeSummaryInToolTip; }
            set { includeSummaryInToolTip = value; }
        }

        /// <summary>
        /// Gets or sets whether or not show expand/collapse adornment for every composite activity UI instance.
        /// </summary>
        public static bool ShowExpandCollapseButtons
        {
            get { return showExpandCollapseButtons; }
            set
            {
                if (showExpandCollapseButtons != value)
                {
                    showExpandCollapseButtons = value;

                    foreach (CanvasUIBase canvasUI in Canvases.Values)
                    {
                        canvasUI.ShowExpandCollapseAdornment = showExpandCollapseButtons;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not to show the canvas border for every canvas UI instance.
        /// </summary>
        public static bool ShowCanvasBorder
        {
            get { return showCanvasBorder; }
            set
            {
                if (showCanvasBorder != value)
                {
                    showCanvasBorder = value;

                    foreach (CanvasUIBase canvasUI in Canvases.Values)
                    {
                        // This casts Container to Control and dereferences it, so canvases without
                        // an attached container are skipped. The border setting is applied only
                        // to canvases hosted on the main designer form.
                        if (canvasUI.Container == null)
                            continue;
                        Form rootForm = ((Control)canvasUI.Container).FindForm();
                        if (rootForm != null)
                            if (rootForm == DUIManagerBase.Instance.Form)
                                canvasUI.Container.DrawBorder = showCanvasBorder;    
                    }
                }
            }
        }

        /// <summary>
        /// Gets the workflow instance.
        /// </summary>
        public IWorkflow Workflow
        {
            get { return workflow; }
        }

        /// <summary>
        /// Gets or sets the workflow container instance.
        /// </summary>
        public IWorkflowUIControl Container
        {
            get { return container; }
            set
            {
                if (container != value)
                {
                    // The old menu is captured before replacement so that the command manager can
                    // unhook it and hook the new one.
                    var oldContextMenu = container != null ? container.ContextMenu : null;

                    container = value;

                    if (container != null)
                    {
                        container.ShowToolTips = ShowToolTips;
                        Container.DrawBorder = ShowCanvasBorder;
                    }

                    var newContextMenu = container != null ? container.ContextMenu : null;
                    commandManager.OnContextMenuChanged(oldContextMenu, newContextMenu);

                    // Fetch all children since the call to Update() on every activity below adds a
                    // a call to Canvas's Update() which calls IsLayoutInitialized = true, and the items
                    // are added to the Canvas's children list.
                    if (!showActivityDescriptionsByDefault.HasValue || !showActivitySummariesByDefault.HasValue)
                    {
                        SuspendLayout(true);

                        foreach (IActivityUI activity in GetAllActivitiesInternal())
                        {
                            if (!showActivityDescriptionsByDefault.HasValue)
                                activity.Update("ShowDescriptionsByDefaultChanged");
                            if (!showActivitySummariesByDefault.HasValue)
                                activity.Update("ShowSummariesByDefaultChanged");
                        }

                        ResumeLayout(true, false);
                    }

                    // Layout is marked initialized only after a container exists, then recomputed
                    // once for the new host.
                    IsLayoutInitialized = true;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets the key that uniquely identifies this instance within this application process.
        /// </summary>
        public string InstanceKey
        {
            get { return key; }
        }

        /// <summary>
        /// Gets or sets whether or not the layout is read only.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                if (readOnly != value)
                {
                    readOnly = value;
                    OnWorkflowReadOnlyChanged();
                }
            }
        }

        /// <summary>
        /// The canvas is always expanded; setting this has no effect.
        /// </summary>
        public override bool IsExpanded
        {
            get { return true; }
            set { }
        }

        public virtual IPropertySelector PropertySelector
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the selection manager that manages selection of activity instances.
        /// </summary>
        public virtual IActivitySelector SelectionManager
        {
            get { return selectionManager; }
        }

        /// <summary>
        /// Gets the top-level activity UI instance.
        /// </summary>
        public ICompositeActivityUI RootActivityUI
        {
            get { return this; }
        }

        /// <summary>
        /// Gets whether or not container should display scrollbars.
        /// </summary>
        public bool NeedsContainerScrollBars
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the style.
        /// </summary>
        public WorkflowUIDisplayStyle Style
        {
            get { return WorkflowUIDisplayStyle.Canvas; }
        }

        /// <summary>
        /// Gets or sets whether or not the expand/collapse adornment is shown for this activity UI.
        /// </summary>
        public bool ShowExpandCollapseAdornment
        {
            get { return showExpandCollapseAdornment; }
            set
            {
                if (showExpandCollapseAdornment != value)
                {
                    showExpandCollapseAdornment = value;

                    SuspendLayout(true);
                    RootActivityUI.Update("ShowExpandCollapseAdornmentChanged");
                    ResumeLayout(true, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not activity descriptions are shown by default.
        /// </summary>
        /// <remarks>
        /// Default: <see cref="WFSettings.ShowActivityDescriptionsByDefault"/>
        /// </remarks>
        public bool ShowActivityDescriptionsByDefault
        {
            // A null field means the global WFSettings default is inherited. In that case WriteXml
            // omits the element, and the settings-change handlers in Update propagate the default.
            get { return showActivityDescriptionsByDefault ?? WFSettings.Current.ShowActivityDescriptionsByDefault; }
            set
            {
                if (showActivityDescriptionsByDefault != value)
                {
                    showActivityDescriptionsByDefault = value;

                    SuspendLayout(true);
                    foreach (IActivityUI activity in GetAllActivitiesInternal())
                    {
                        activity.Update("ShowDescriptionsByDefaultChanged");
                    }
                    ResumeLayout(true, false);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not activity summaries are shown by default.
        /// </summary>
        /// <remarks>
        /// Default: <see cref="WFSettings.ShowActivitySummariesByDefault"/>
        /// </remarks>
        public bool ShowActivitySummariesByDefault
        {
            get { return showActivitySummariesByDefault ?? WFSettings.Current.ShowActivitySummariesByDefault; }
            set
            {
                if (showActivitySummariesByDefault != value)
                {
                    showActivitySummariesByDefault = value;
                    SuspendLayout(true);
                    foreach (IActivityUI activity in GetAllActivitiesInternal())
                    {
                        activity.Update("ShowSummariesByDefaultChanged");
                    }
                    ResumeLayout(true, false);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default maximum activity summary width.
        /// </summary>
        public int? MaxDescriptionWidth
        {
            get { return maxSummaryWidth; }
            set
            {
                // Changing the width needs no per-activity notification, because a full relayout
                // on resume lets activities reread it.
                if (maxSummaryWidth != value)
                {
                    maxSummaryWidth = value;
                    SuspendLayout(true);
                    ResumeLayout(true, true);
                }
            }
        }

        /// <summary>
        /// Gets whether or not this is printable.
        /// </summary>
        bool ISupportPrinting.CanPrint
        {
            get { return true; }
        }

        /// <summary>
        /// Gets and sets page settings to use while printing.
        /// </summary>
        PageSettings ISupportPrinting.PageSettings
        {
            get { return printPageSettings.PageSettings; }
            set { printPageSettings.PageSettings = value; }
        }

        /// <summary>
        /// Gets whether or not a drag-drop operation is in progress.
        /// </summary>
        public bool IsDragOperationInProgress
        {
            get
            {
                if (mouseEventManager == null) return false;
                
                return mouseEventManager.IsDragOperationInProgress;
            }
        }

        #endregion

        #region ICanvasUI Implementation

        public string NextUndoTransaction
        {
            get
            {
                // The IMultiUndo lists put the next step at index 0, and CanUndo and CanRedo guard
                // against empty lists.
                if (Workflow != null)
                    if (Workflow.UndoManager is IMultiUndo)
                        if (Workflow.UndoManager.CanUndo())
                            return ((IMultiUndo)Workflow.UndoManager).UndoTransactions[0];
                return null;
            }
        }

        public string NextRedoTransaction
        {
            get
            {
                if (Workflow != null)
                    if (Workflow.UndoManager is IMultiUndo)
                        if (Workflow.UndoManager.CanRedo())
                            return ((IMultiUndo)Workflow.UndoManager).RedoTransactions[0];
                return null;
            }
        }
        #endregion // ICanvasUI Implementation

        #region ISupportCompactLayout Implementation

        /// <summary>
        /// Gets or sets whether or not to use compact layout.
        /// </summary>
        public new bool UseCompactLayout
        {
            get { return base.UseCompactLayout; }
            set
            {
                // The base field is set first so that the canvas reports the new mode while
                // children are switched.
                if (base.UseCompactLayout != value)
                {
                    base.UseCompactLayout = value;

                    // initialize curosr
                    Cursor cursor = Cursor.Current;

                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        // suspend control drawing
                        if (Container != null)
                            Container.SuspendDrawing();
                        if (Container is ISupportMinimap)
                            ((ISupportMinimap)Container).SuspendMinimapDrawing();

                        // suspend layout
                        SuspendLayout(true);

                        // apply settings to all children
                        foreach (IActivityUI activity in GetAllActivitiesInternal())
                        {
                            // The canvas is in its own activity list and was already updated
                            // through base, so assigning the property on itself would recurse into
                            // this setter.
                            if (activity != this) // cannot modify self
                            {
                                if (activity is ISupportCompactLayout)
                                {
                                    ((ISupportCompactLayout)activity).UseCompactLayout = value;
                                }
                            }
                        }
                    }
                    finally
                    {
                        // resume layout
                        ResumeLayout(true, true);

                        // update size before resuming drawing
                        if (Container != null)
                            Container.ResumeDrawing();
                        if (Container is ISupportMinimap)
                            ((ISupportMinimap)Container).ResumeMinimapDrawing();

                        // de-initialize cursor
                        Cursor.Current = cursor;
                    }
                }
            }
        }

        #endregion // ISupportCompactLayout Implementation

        #region ICanvasUI Methods

        /// <summary>
        /// Gets an activity UI for the specified activity.
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        public IActivityUI GetActivityUI(IActivityProxyEx activity)
        {
            // The map holds only weak references, so an activity UI that has been collected reads
            // as having no UI, which gives null. An activity that was never mapped also gives
            // null.
            WeakReference activityUIWeakReference;
            if (activityUIMapping.TryGetValue(activity, out activityUIWeakReference))
            {
                if (!activityUIWeakReference.IsAlive)
                    return null;
                return (IActivityUI)activityUIWeakReference.Target;
            }
            return null;
        }

        /// <summary>
        /// Gets all of the Activity UI instances in the workflow.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<IActivityUI> GetAllActivities()
        {
            return GetAllActivitiesInternal().AsReadOnly();
        }

        /// <summary>
        /// Called when a tooltip is about to show.
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnShowingToolTip(ShowingToolTipEventArgs e)
        {
            // Cancelled by default, so the tooltip shows only if an adornment or activity below
            // supplies content.
            e.Cancel = true;

            // Check if the mouse is hovering over an adornment
            IActivityUIAdornment adornment = GetAdornmentAtPoint(e.Position);

            if (adornment != null)
            {
                // Set the parameters that designate where the tooltip should show and what it should
                // be showing. TooltipEx will automatically handle updating the tooltip window size based
                // on the size of the content to show. If the adornment bounds are changed at any point
                // in time, the OnMouseLeave event for the parent activity will be fired and the tooltip
                // will be hidden/re-shown.

                if (!string.IsNullOrEmpty(adornment.ToolTipText))
                {
                    e.MouseMoveBounds = adornment.Bounds;
                    e.ToolTipText = adornment.ToolTipText;
                    e.ToolTipTitle = null;
                    e.Cancel = false;
                }
            }

            IActivityUI activity = GetActivityAtPoint(e.Position);
            if (activity != null)
            {
                // The root, which is the canvas itself, gets no tooltip. If an adornment had
                // already enabled one, it is re-cancelled by the line that follows.
                if (activity.Parent == null)
                    return;

                // In compact layout only the header area triggers the tooltip. Header bounds are
                // relative, so they are offset by the activity's position, for example header
                // (4,2,100,20) on an activity at (50,80) gives (54,82,100,20).
                if (UseCompactLayout && activity.ComponentBounds.ContainsKey("Header"))
                {
                    Rectangle bounds = activity.ComponentBounds["Header"];
                    e.MouseMoveBounds = new Rectangle(activity.Left + bounds.X, activity.Top + bounds.Y, bounds.Width, bounds.Height);
                }
                else
                {
                    // Set the parameters that designate where the tooltip should show and what it should
                    // be showing. TooltipEx will automatically handle updating the tooltip window size based
                    // on the size of the content to show. If the activity bounds are changed at any point
                    // in time, the OnMouseLeave event for the parent activity will be fired and the tooltip
                    // will be hidden/re-shown.
                    e.MouseMoveBounds = activity.Bounds;
                }

                if (!e.MouseMoveBounds.HasValue || !e.MouseMoveBounds.Value.Contains(e.Position))
                {
                    e.Cancel = true;
                    return;
                }

                SetToolTipTextAndTitle(e, activity.Activity, IncludeDescriptionInToolTip, IncludeSummaryInToolTip);

                // The child areas are excluded so that moving onto a nested activity leaves this
                // tooltip region and shows the child's tooltip instead.
                if (activity is ICompositeActivityUI)
                {
                    foreach (IActivityUI child in ((ICompositeActivityUI)activity).Children)
                    {
                        e.MouseMoveExceptions.Add(child.Bounds);
                    }
                }



                e.Cancel = false;

                activity.OnBeforeShowingToolTip(e, IncludeDescriptionInToolTip, IncludeSummaryInToolTip);
            }
        }

        /// <summary>
        /// Gets whether or not the clipboard contents may be pasted at the point given.
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public bool CanPaste(Point point)
        {
            return CanvasClipboardManager.CanPaste(this, point);
        }

        /// <summary>
        /// Pastes the contents of the clipboard at the point specified.
        /// </summary>
        /// <param name="point"></param>
        public void Paste(Point point)
        {
            CanvasClipboardManager.Paste(this, point);
        }
        
        /// <summary>
        /// Suspends layout of the control. Same as calling SuspendLayout, except allows specifying whether or not activities should also be suspended.
        /// </summary>
        /// <param name="allActivities"></param>
        public void SuspendLayout(bool allActivities)
        {
            if (allActivities)
            {
                foreach (IActivityUI activity in GetAllActivitiesInternal())
                    activity.SuspendLayout();
            }
            else
            {
                SuspendLayout();
            }
        }

        /// <summary>
        /// Resumes layout of the control. Same as calling ResumeLayout, except allows specifying whether or not activities should also be suspended.
        /// </summary>
        /// <param name="allActivities"></param>
        /// <param name="updateLayout"></param>
        public void ResumeLayout(bool allActivities, bool updateLayout)
        {
            if (allActivities)
            {
                foreach (IActivityUI activity in GetAllActivitiesInternal())
                    activity.ResumeLayout(updateLayout);
            }
            else
            {
                ResumeLayout(updateLayout);
            }
        }

        /// <summary>
        /// Changes the expanded state of the specified activity and add an undo transaction.
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="expand"></param>
        public void ExpandCollapseActivity(ICompositeActivityUI activity, bool expand)
        {
            Workflow.UndoManager.BeginTransaction();
            activity.IsExpanded = expand;
            string undoTransaction = String.Format((expand ? WMain.UndoTransaction_ActivityExpanded : WMain.UndoTransaction_ActivityCollapsed), activity.Activity.DisplayName);
            Workflow.UndoManager.EndTransaction(undoTransaction);
        }

        /// <summary>
        /// Changes the expanded state of the specified activities and add an undo transaction.
        /// </summary>
        /// <param name="activities"></param>
        /// <param name="expand"></param>
        public void ExpandCollapseActivities(ReadOnlyCollection<ICompositeActivityUI> activities, bool expand)
        {
            // A single activity takes the single-item path so its undo label names that activity.
            if (activities.Count == 1)
            {
                ExpandCollapseActivity(activities[0], expand);
                return;
            }

            Workflow.UndoManager.BeginTransaction();
            foreach (ICompositeActivityUI activity in activities)
            {
                // The canvas itself is always expanded and ignores IsExpanded, so it is skipped.
                if (activity != this)
                    activity.IsExpanded = expand;
            }
            string undoTransaction = String.Format((expand ? WMain.UndoTransaction_ActivitiesExpanded : WMain.UndoTransaction_ActivitiesCollapsed), WorkflowUIUtil.ActivitiesToString(activities));
            Workflow.UndoManager.EndTransaction(undoTransaction);
        }

        #endregion

        #region CompositeActivityUI Overrides

        public override void DrawMinimap(Graphics g, decimal scale, Rectangle bounds)
        {
            g.FillRectangle(SystemBrushes.Window, bounds);
            base.DrawMinimap(g, scale, bounds);
        }

        /// <summary>
        /// Updates the layout. Use this method if the contents of the canvas change (children added/removed/expanded/collapsed). This calls UpdateLayout() internally.
        /// </summary>
        public override void UpdateLayout()
        {
            // While layout is suspended, the request is deferred and run when layout resumes.
            if (IsLayoutSuspended)
            {
                UpdateOnResumeLayout = true;
                return;
            }

            UpdateLayout(false);
        }

        protected abstract void UpdateLayout(bool useVScrollBar);

        #endregion // CompositeActivityUI Overrides

        #region ICanvasDragSupport Implementation

        /// <summary>
        /// When a drag operation is called, called by CanvasDragDropManager.
        /// </summary>
        /// <param name="data"></param>
        public void OnDragOperationIsBeginning(ReadOnlyCollection<IActivityProxyEx> draggedActivities)
        {
            mouseEventManager.OnDragOperationIsBeginning(draggedActivities);
        }

        /// <summary>
        /// When a drag operation is called, called by CanvasDragDropManager when drag and drop has completed.
        /// </summary>
        /// <param name="data"></param>
        public void OnDragOperationHasEnded()
        {
            mouseEventManager.OnDragOperationHasEnded();
        }

        /// <summary>
        /// Called while dragging activities across the canvas.
        /// </summary>
        /// <param name="location"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public DragDropEffects GetDragEffect(Point location, ReadOnlyCollection<IActivityProxyEx> draggedActivities)
        {
            return mouseEventManager.GetDragEffect(location, draggedActivities);
        }

        /// <summary>
        /// Called while dragging activities across the canvas.
        /// </summary>
        /// <param name="location"></param>
        /// <param name="target"></param>
        /// <param name="index"></param>
        public void GetDropTarget(Point location, out ICompositeActivityProxyEx target, out int index)
        {
            mouseEventManager.GetDropTarget(location, out target, out index);
        }

        #endregion // ICanvasDragSupport Implementation

        #region ISupportEditMenu Implementation

        /// <summary>
        /// Gets whether or not can undo.
        /// </summary>
        /// <returns></returns>
        public bool CanUndo()
        {
            return commandManager.CanUndo();
        }

        /// <summary>
        /// Gets whether or not can redo.
        /// </summary>
        /// <returns></returns>
        public bool CanRedo()
        {
            return commandManager.CanRedo();
        }

        /// <summary>
        /// Gets whether or not can cut.
        /// </summary>
        /// <returns></returns>
        public bool CanCut()
        {
            return commandManager.CanCut();
        }

        /// <summary>
        /// Gets whether or not can copy.
        /// </summary>
        /// <returns></returns>
        public bool CanCopy()
        {
            return commandManager.CanCopy();
        }

        /// <summary>
        /// Gets whether or not can paste.
        /// </summary>
        /// <returns></returns>
        public bool CanPaste()
        {
            return commandManager.CanPaste();
        }

        /// <summary>
        /// Gets whether or not can delete.
        /// </summary>
        /// <returns></returns>
        public bool CanDelete()
        {
            return commandManager.CanDelete();
        }

        /// <summary>
        /// Gets whether or not can select all.
        /// </summary>
        /// <returns></returns>
        public bool CanSelectAll()
        {
            return commandManager.CanSelectAll();
        }

        /// <summary>
        /// Undo.
        /// </summary>
        public void Undo()
        {
            SelectionManager.SuspendChangedEvents();
            commandManager.Undo();
            SelectionManager.ResumeChangedEvents();

            if (Container != null)
                Container.Focus();
        }

        /// <summary>
        /// Redo.
        /// </summary>
        public void Redo()
        {
            SelectionManager.SuspendChangedEvents();
            commandManager.Redo();
            SelectionManager.ResumeChangedEvents();

            if (Container != null)
                Container.Focus();
        }

        /// <summary>
        /// Cut.
        /// </summary>
        public void Cut()
        {
            commandManager.Cut();
        }

        /// <summary>
        /// Copy.
        /// </summary>
        public void Copy()
        {
            commandManager.Copy();
        }

        /// <summary>
        /// Paste.
        /// </summary>
        public void Paste()
        {
            commandManager.Paste();
        }

        /// <summary>
        /// Delete.
        /// </summary>
        public void Delete()
        {
            commandManager.Delete();
        }

        /// <summary>
        /// Select all.
        /// </summary>
        public void SelectAll()
        {
            commandManager.SelectAll();
        }

        #endregion // ISupportEditMenu Implementation

        #region Handle Command Key Press / Key Up

        public bool HandleCommandKeyPress(ref Message msg, Keys key)
        {
            return commandManager.HandleCommandKeyPress(ref msg, key);
        }

        public bool HandleDialogKeyPress(Keys key)
        {
            return commandManager.HandleDialogKeyPress(key);
        }

        public void HandleKeyUp(Keys key)
        {
            commandManager.HandleKeyUp(key);
        }
        #endregion // Handle Command Key Press / Key Up

        #region ICustomCommandHandler Implementation

        /// <summary>
        /// Called when a context menu opens. Called by implementors of IWorkflowUIControl 
        /// </summary>
        public void HandleContextMenuOpening(ContextMenuStrip contextMenu, IActivityUI target, CancelEventArgs e)
        {
            commandManager.HandleContextMenuOpening(contextMenu, target, e);
        }

        /// <summary>
        /// Called when a context menu item was clicked. Called by implementors of IWorkflowUIControl
        /// </summary>
        public bool HandleContextMenuItemClicked(ContextMenuStrip contextMenu, IActivityUI target, ToolStripItem item)
        {
            return commandManager.HandleContextMenuItemClicked(contextMenu, target, item);
        }

        #endregion // ICustomCommandHandler Implementation

        #region IMouseEventHandler Members

        bool IMouseEventHandler.OnMouseDown(Point location, MouseButtons button)
        {
            return mouseEventManager.OnMouseDown(location, button);
        }

        bool IMouseEventHandler.OnMouseUp(Point mouseUpLocation, Point mouseDownLocation, MouseButtons button)
        {
            return mouseEventManager.OnMouseUp(mouseUpLocation, mouseDownLocation, button);
        }

        bool IMouseEventHandler.OnMouseClick(Point location, MouseButtons button)
        {
            return mouseEventManager.OnMouseClick(location, button);
        }

        bool IMouseEventHandler.OnMouseDoubleClick(Point location, MouseButtons button)
        {
            return mouseEventManager.OnMouseDoubleClick(location, button);
        }

        void IMouseEventHandler.OnMouseMove(Point location)
        {
            mouseEventManager.OnMouseMove(location);
        }

        void IMouseEventHandler.OnMouseEnter()
        {
            mouseEventManager.OnMouseEnter();
        }

        void IMouseEventHandler.OnMouseLeave()
        {
            mouseEventManager.OnMouseLeave();
        }

        void IMouseEventHandler.OnMouseHover(Point location)
        {
            mouseEventManager.OnMouseHover(location);
        }

        void IMouseEventHandler.OnDragEnter(Point location, IDataObject data)
        {
            mouseEventManager.OnDragEnter(location, data);
        }

        DragDropEffects IMouseEventHandler.OnDragOver(Point location, IDataObject data, DragDropEffects allowedEffects)
        {
            return mouseEventManager.OnDragOver(location, data, allowedEffects);
        }

        void IMouseEventHandler.OnDragLeave()
        {
            mouseEventManager.OnDragLeave();
        }

        void IMouseEventHandler.OnDragDrop(Point location, IDataObject data, DragDropEffects effect)
        {
            mouseEventManager.OnDragDrop(location, data, effect);
        }

        void IMouseEventHandler.OnDragHover(Point location, IDataObject data)
        {
            mouseEventManager.OnDragHover(location, data);
        }

        void IMouseEventHandler.OnGotFocus()
        {
            mouseEventManager.OnGotFocus();
        }

        void IMouseEventHandler.OnLostFocus()
        {
            mouseEventManager.OnLostFocus();
        }

        #endregion // IMouseEventHandler Members

        #region IWorkflowNotifyTarget Members

        /// <summary>
        /// Called when an activity instance is added to the workflow 
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="activity"></param>
        public virtual void OnActivityAdded(IWorkflow workflow, IActivityProxyEx activity)
        {
            SuspendLayout(true);

            // The parent UI is resolved before the new UI is created. If the parent has no UI, the
            // new UI is never attached or mapped, though layout is still resumed and the canvas
            // still updated.
            ICompositeActivityUI parentUI = (ICompositeActivityUI)GetActivityUI(activity.Parent);
            int index = activity.Parent.Children.IndexOf(activity);
            IActivityUI activityUI = CreateActivityUI(activity);

            if (activityUI != null)
            {
                activityUI.SuspendLayout();

                if (parentUI != null)
                {
                    // The child index comes from the model's children list, so the UI order
                    // mirrors the model order.
                    parentUI.AddChild(activityUI, index);
                    activityUI.Parent = parentUI;

                    parentUI.UpdateLayout();
                    AddToMapping(activityUI);
                    // The new UI's subtree is now reachable from the root, so the flat activity
                    // cache must be rebuilt.
                    MarkActivitiesCacheDirty();
                }
            }
            // The UI created above was not in the cached list when SuspendLayout(true) ran. After
            // MarkActivitiesCacheDirty this resume loop does reach it, which balances its own
            // SuspendLayout call.
            ResumeLayout(true, false);

            Update("ActivityAdded");
        }

        /// <summary>
        /// Called when an activity is moved in the workflow
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="activity"></param>
        /// <param name="previousParent"></param>
        /// <param name="previousIndex"></param>
        public virtual void OnActivityMoved(IWorkflow workflow, IActivityProxyEx activity, ICompositeActivityProxyEx previousParent, int previousIndex)
        {
            SuspendLayout(true);

            ICompositeActivityUI parentUI = (ICompositeActivityUI)GetActivityUI(activity.Parent);
            int index = activity.Parent.Children.IndexOf(activity);

            // previous parent is same as current parent
            if (previousParent == activity.Parent)
            {
                IActivityUI activityUI = GetActivityUI(activity);
                if (parentUI != null && activityUI != null)
                {
                    parentUI.MoveChild(activityUI, index);
                    parentUI.UpdateLayout();
                }
            }

            // previous parent is different than current parent
            else
            {
                IActivityUI activityUI = CreateActivityUI(activity);
                if (parentUI != null && activityUI != null)
                {
                    // remove from existing parent
                    ICompositeActivityUI previousParentUI = (ICompositeActivityUI)GetActivityUI(previousParent);
                    if (previousParentUI != null)
                    {
                        // The old UI is located by previousIndex rather than by lookup, so that
                        // index must still match the previous parent UI's children at the time
                        // this notification arrives.
                        IActivityUI activityToBeRemovedUI = previousParentUI.Children[previousIndex];
                        previousParentUI.RemoveChild(activityToBeRemovedUI);
                        previousParentUI.UpdateLayout();
                        // The new UI is mapped afterwards with AddToMapping, and that overwrites
                        // the mapping entry for the same activity proxy.
                        activityToBeRemovedUI.Dispose();
                    }

                    // add w/ ui to new parent
                    parentUI.AddChild(activityUI, index);
                    activityUI.Parent = parentUI;

                    parentUI.UpdateLayout();
                    Update("ActivityMoved");
                    AddToMapping(activityUI);
                }
            }

            ResumeLayout(true, false);
            Update("ActivityMoved");

            // The cache is cleared after ResumeLayout, so the resume loop above still iterates the
            // old list. That old list includes the disposed UI and does not include the newly
            // created one.
            MarkActivitiesCacheDirty();
        }

        /// <summary>
        /// Called when an activity is removed from the layout
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="activity"></param>
        /// <param name="previousParent"></param>
        /// <param name="previousIndex"></param>
        public virtual void OnActivityRemoved(IWorkflow workflow, IActivityProxyEx activity, ICompositeActivityProxyEx previousParent, int previousIndex)
        {
            SuspendLayout(true);

            ICompositeActivityUI parentUI = (ICompositeActivityUI)GetActivityUI(previousParent);
            IActivityUI activityUI = GetActivityUI(activity);
            if (parentUI != null && activityUI != null)
            {
                // Before the focused UI is removed, focus moves to the next sibling when one
                // exists after it, and otherwise to the parent. With children A, B, C and B
                // removed, focus goes to C. With C removed, focus goes to the parent.
                if (activityUI.IsSelectionFocus)
                {
                    // if there are more than 1 items in the next/previous action, remove them.  
                    // select the next activity ui after removing it
                    ReadOnlyCollection<IActivityUI> children = parentUI.Children;
                    int childIndex = parentUI.Children.IndexOf(activityUI);
                    if (children.Count > 1 && childIndex < children.Count - 1)
                        SelectionManager.SelectActivity(children[childIndex + 1], true);

                    // otherwise, select the parent
                    else
                        SelectionManager.SelectActivity(parentUI, true);
                }

                parentUI.RemoveChild(activityUI);
                parentUI.UpdateLayout();
                // The UI is removed from the map before it is disposed, so later lookups return
                // null instead of a disposed object.
                RemoveFromMapping(activityUI);
                activityUI.Dispose();
            }

            ResumeLayout(true, false);
            Update("ActivityRemoved");
            MarkActivitiesCacheDirty();
        }

        /// <summary>
        /// Called when an activity instance was copied
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="source"></param>
        /// <param name="copy"></param>
        public virtual void OnActivityCopied(IWorkflow workflow, IActivityProxyEx source, IActivityProxyEx copy)
        {
            // A copy arrives as a brand-new activity under its parent, so it takes the same path
            // as an add.
            OnActivityAdded(workflow, copy);
        }

        /// <summary>
        /// Called when an activity instance is updated.
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="activity"></param>
        public virtual void OnActivityUpdated(IWorkflow workflow, IActivityProxyEx activity, string reason)
        {
            // Notifications may arrive off the UI thread. The call is marshalled synchronously
            // onto the container control's thread, because activity UIs must only be updated
            // there. With no container attached, no marshalling happens.
            if (Container != null && ((Control)Container).InvokeRequired)
            {
                ((Control)Container).Invoke(new Action<IWorkflow, IActivityProxyEx, string>(
                    this.OnActivityUpdated), new object[] { workflow, activity, reason });
                return;
            }

            IActivityUI activityUI = GetActivityUI(activity);

            if (activityUI != null)
            {
                activityUI.Update(reason);
            }
        }

        public virtual object GetService(Type serviceType)
        {
            if (serviceType == typeof(IWorkflow))
                return Workflow;

            if (serviceType == typeof(IWorkflowUIControl))
                return Container;

            if (serviceType == typeof(IReadOnlyService))
                return this;

            if (Workflow != null)
            {
                object obj = Workflow.GetService(serviceType);
                if (obj != null)
                    return obj;
            }
            return null;
        }

        #endregion

        #region Serialization / Deserialization

        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);

            if (printPageSettings != null)
            {
                printPageSettings.WriteXml(writer);
            }

            XmlUtility.WriteElementString(writer, "UseCompactLayout", UseCompactLayout);

            XmlUtility.WriteElementString(writer, "ZoomLevel", ZoomLevel);

            if (MaxDescriptionWidth != null)
            {
                XmlUtility.WriteElementString(writer, "MaxSummaryWidth", MaxDescriptionWidth.Value);
            }

            // Only serialize these settings if they are set.
            if (showActivityDescriptionsByDefault != null)
                XmlUtility.WriteElementString(writer, "ShowActivityDescriptionsByDefault", showActivityDescriptionsByDefault.Value);
            if (showActivitySummariesByDefault != null)
                XmlUtility.WriteElementString(writer, "ShowActivitySummariesByDefault", showActivitySummariesByDefault.Value);
        }

        /// <summary>
        /// Elements must come in the same order WriteXml emits them, because each one is read only
        /// if it is the current start element.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            base.ReadXml(reader);

            if (printPageSettings != null)
            {
                printPageSettings.ReadXml(reader);
            }

            if (reader.IsStartElement("UseCompactLayout"))
            {
                UseCompactLayout = XmlUtility.ReadElementContentAsBoolean(reader, false);
            }

            if (reader.IsStartElement("ZoomLevel"))
            {
                ZoomLevel = XmlUtility.ReadElementContentAsDecimal(reader, 1.0m);
            }

            // if parsing error occurs, do nothing about it.
            if (reader.IsStartElement("MaxSummaryWidth"))
            {
                // An empty element is skipped without a value. Unparseable content is also
                // ignored, so the width keeps its current value.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    string maxDescWidth = reader.ReadElementString("MaxSummaryWidth");
                    int maxDescWidthValue;
                    if (int.TryParse(maxDescWidth, out maxDescWidthValue))
                        MaxDescriptionWidth = maxDescWidthValue;
                }
            }

            // This is the single-enum form of the two default flags. Explicit boolean elements
            // that follow override it. None maps to showing descriptions and hiding summaries.
            if (reader.IsStartElement("DefaultDescriptionStyle"))
            {
                DescriptionStyle style = XmlUtility.ReadElementContentAsEnum<DescriptionStyle>(reader, "DefaultDescriptionStyle");
                showActivityDescriptionsByDefault = style == DescriptionStyle.None || style == DescriptionStyle.Both; // show description if none is passed
                showActivitySummariesByDefault = style == DescriptionStyle.Summary || style == DescriptionStyle.Both;
            }
            if (reader.IsStartElement("ShowActivityDescriptionsByDefault"))
                showActivityDescriptionsByDefault = reader.ReadElementContentAsBoolean();
            if (reader.IsStartElement("ShowActivitySummariesByDefault"))
                showActivitySummariesByDefault = reader.ReadElementContentAsBoolean();
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Selection is cleared first, while the managers still exist, because the base dispose and
        /// the tooltip handler may still query selection.
        /// </summary>
        public override void Dispose()
        {
            // Prevent tooltipEx handler from causing validation errors
            selectionManager.DeselectAllActivities();

            base.Dispose();

            if (workflow != null)
            {
                UnregisterFromUndoManager();
            }

            if (selectionManager is IDisposable)
            {
                ((IDisposable)selectionManager).Dispose();
                selectionManager = null;
            }
            if (commandManager != null)
            {
                ((IDisposable)commandManager).Dispose();
                commandManager = null;
            }
            if (mouseEventManager != null)
            {
                ((IDisposable)mouseEventManager).Dispose();
                mouseEventManager = null;
            }

            // The workflow is unsubscribed after undo unregistration, because
            // UnregisterFromUndoManager dereferences workflow.
            if (workflow != null)
            {
                workflow.UnsubscribeFromNotifications(this);
                workflow = null;
            }

            if (printPageSettings != null)
            {
                printPageSettings.RequestDefaultPageSettings -= this.PrintPageSettings_RequestDefaultPageSettings;
                printPageSettings = null;
            }

            container = null;

            // Removing the canvas from the static registry stops the global setting setters from
            // reaching this disposed instance, and lets it be collected.
            Canvases.Remove(key);
        }

        #endregion // IDisposable

        #region Misc Methods

        protected override void Initialize()
        {
            base.Initialize();

            AddToMapping(this);
        }

        /// <summary>
        /// Registers the UI and its whole subtree, because the children of a composite that is
        /// added or moved come along with it. A duplicate activity key overwrites the earlier entry
        /// rather than throwing.
        /// </summary>
        private void AddToMapping(IActivityUI activityUI)
        {
            activityUIMapping[activityUI.Activity] = new WeakReference(activityUI);

            ICompositeActivityUI compositeUI = activityUI as ICompositeActivityUI;
            if (compositeUI != null)
            {
                foreach (IActivityUI child in compositeUI.Children)
                {
                    AddToMapping(child);
                }
            }
        }

        /// <summary>
        /// Unregisters children before the node itself so that the entire subtree leaves the map
        /// together.
        /// </summary>
        private void RemoveFromMapping(IActivityUI activityUI)
        {
            ICompositeActivityUI compositeUI = activityUI as ICompositeActivityUI;
            if (compositeUI != null)
            {
                foreach (IActivityUI child in compositeUI.Children)
                {
                    RemoveFromMapping(child);
                }
            }

            activityUIMapping.Remove(activityUI.Activity);
        }

        /// <summary>
        /// Returns the first visible activity whose bounds contain the point. The cached list puts
        /// descendants ahead of ancestors, so the innermost activity wins over the composite that
        /// encloses it. Activities under a collapsed ancestor are skipped because they are not
        /// drawn.
        /// </summary>
        public IActivityUI GetActivityAtPoint(Point point)
        {
            IList<IActivityUI> activities = GetAllActivitiesInternal();
            foreach (IActivityUI activity in activities)
            {
                if (activity.Bounds.Contains(point) && !activity.IsAncestorCollapsed)
                {
                    return activity;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same front-to-back order as GetActivityAtPoint, so an adornment on a nested
        /// activity takes precedence over one on its container. Hidden adornments and adornments
        /// under collapsed ancestors are ignored.
        /// </summary>
        public IActivityUIAdornment GetAdornmentAtPoint(Point point)
        {
            IList<IActivityUI> activities = GetAllActivitiesInternal();
            foreach (IActivityUI activity in activities)
            {
                if (!activity.IsAncestorCollapsed)
                    foreach (IActivityUIAdornment adornment in activity.Adornments)
                    {
                        if (adornment.Visible)
                            if (adornment.Bounds.Contains(point))
                            {
                                return adornment;
                            }
                    }
            }
            return null;
        }

        public IActivityUI GetNextActivity(IActivityUI startingPoint, ActivityNavigationType action)
        {
            return ActivityNavigator.GetNextActivity(startingPoint, action);
        }

        public void Invalidate(Rectangle rect)
        {
            base.Invalidate(rect);
        }

        #endregion

        #region ISupportPrinting

        void ISupportPrinting.ShowPageSetupDialog()
        {
            printManager.ShowPageSetupDialog(this);
        }

        void ISupportPrinting.ShowPrintDialog()
        {
            printManager.ShowPrintDialog(this);
        }

        void ISupportPrinting.ShowPrintPreviewDialog()
        {
            printManager.ShowPrintPreviewDialog(this);
        }

        #endregion // ISupportPrinting

        #region Drawing

        protected override void OnIsHotChanged()
        {
            // ignore
        }

        protected virtual void OnWorkflowReadOnlyChanged()
        {
            // because drawing of activity UI objects depends on the "Workflow Read Only" property, we must update all children

            foreach (IActivityUI activity in GetAllActivitiesInternal())
            {
                activity.Update("CanvasUIReadOnlyChanged");
            }

            // trigger read only changed event
            if (ReadOnlyChanged != null)
                ReadOnlyChanged(this, EventArgs.Empty);
        }

        protected override void OnZoomLevelChanged(decimal oldZoomLevel, decimal newZoomLevel)
        {
            SuspendLayout(true);

            // Base applies the canvas's own zoom. Children are then set individually, because the
            // loop skips the canvas to avoid re-entering this override.
            base.OnZoomLevelChanged(oldZoomLevel, newZoomLevel);

            // update the zoom level for every activity apart from the canvas UI since this is overriding the OnZoomLevelChanged setter.
            foreach (IActivityUI activity in GetAllActivitiesInternal())
            {
                if (activity != this)
                {
                    activity.ZoomLevel = ZoomLevel;
                }
            }

            // update layout and redraw (any background elements) with new scale factor
            ResumeLayout(true, true);

            // fire change event so that that external consumers can adjust any settings (scrollbars)
            Update("ActivityZoomChanged");
        }

        protected override void DrawBackground(Graphics g)
        {
            g.FillRectangle(SystemBrushes.Window, this.Left, this.Top, this.Width, this.Height);
            base.DrawBackground(g);
        }

        protected override void DrawAdornments(Graphics g)
        {
            DrawDropZones(g, this);
            base.DrawAdornments(g);

            if (mouseEventManager.IsDragOperationInProgress)
            {
                // draw the shadow cursor
                if (mouseEventManager.CursorShadowBounds != null)
                {
                    DrawCursorShadow(g);
                }
            }
        }

        protected virtual void DrawCursorShadow(Graphics g)
        {
            Rectangle bounds = mouseEventManager.CursorShadowBounds.Value;
            Rectangle textBounds = bounds;
            if (mouseEventManager.CursorShadowImage != null)
            {
                // The shadow icon is always 16 px in compact layout. Otherwise it scales with
                // zoom, for example zoom 0.75 gives int(12.0) = 12 px.
                decimal zoomLevel = UseCompactLayout ? 1.0M : ZoomLevel;
                int iconSize = (int)(16 * zoomLevel);
                int iconX = RightToLeft ? bounds.Right - iconSize : bounds.X;
                int textX = !RightToLeft ? bounds.X + iconSize : bounds.X;
                textBounds = new Rectangle(textX, bounds.Y, bounds.Width - iconSize, bounds.Height);

                if (mouseEventManager.SnappedToZone != null)
                {
                    // grey-out the activity as if the mouse would drop the activity here.
                    g.FillRectangle(SystemBrushes.Window, iconX, bounds.Y, iconSize, iconSize);
                    // The vertical offset centres the grey strip on the icon row. With a 16 px
                    // icon and a 13 px font, the offset is (16-13)/2 = 1.
                    g.FillRectangle(SystemBrushes.Window, textX, bounds.Y + ((iconSize - DescriptionFont.Height) / 2), (int)(8 * zoomLevel), DescriptionFont.Height);
                }

                g.DrawImage(mouseEventManager.CursorShadowImage, iconX, bounds.Y, iconSize, iconSize);
            }

            // draw the text bounds
            Color cursorShadowBackground = mouseEventManager.SnappedToZone != null ? CanvasTheme.CursorShadowBackgroundSnapped : CanvasTheme.CursorShadowBackground;
            Font textFont = mouseEventManager.CursorShadowFont;
            TextRenderer.DrawText(g, mouseEventManager.CursorShadowText, textFont, textBounds, CanvasTheme.CursorShadowText, cursorShadowBackground, mouseEventManager.CursorShadowFlags);

            // Non-system fonts are disposed after each paint, so CursorShadowFont is expected to
            // return a new font on every call.
            if (!textFont.IsSystemFont)
            {
                textFont.Dispose();
            }
        }

        protected virtual void DrawDropZones(Graphics g, ICompositeActivityUI activity)
        {
            bool isControlKeyDown = (Control.ModifierKeys & Keys.Control) == Keys.Control;
            ReadOnlyCollection<IDropZone> validDragZones = isControlKeyDown ? mouseEventManager.ValidDragCopyZones : mouseEventManager.ValidDragMoveZones;

            bool draggingActivities = (CanvasDragDropManager.DraggedActivities != null && CanvasDragDropManager.DraggedActivities.Count > 0);
            
            // Drop zones are drawn only inside expanded composites, and a disabled composite shows
            // them only while activities are being dragged. Clipping prunes whole subtrees outside
            // the paint area.
            if (activity.IsExpanded)
            {
                if (activity.Enabled || draggingActivities)
                {   
                    // Only draw the activity if it intersects with the paint area given
                    if (g.ClipBounds.IntersectsWith(activity.Bounds))
                    {
                        foreach (IDropZone zone in activity.DropZones)
                        {
                            if (mouseEventManager.IsDragOperationInProgress && validDragZones.Contains(zone))
                            {
                                zone.DrawActive(g, mouseEventManager.SnappedToZone == zone);
                            }
                            else
                            {
                                zone.DrawInactive(g, mouseEventManager.IsDragOperationInProgress);
                            }
                        }

                        foreach (IActivityUI child in activity.Children)
                        {
                            if (child is ICompositeActivityUI)
                            {
                                DrawDropZones(g, (ICompositeActivityUI)child);
                            }
                        }
                    }
                }
            }
        }

        protected override void DrawSelectionIndicator(Graphics g)
        {
            if (!UseCompactLayout)
            {
                base.DrawSelectionIndicator(g);
            }
            else
            {
                // draw if hot, selected or focused
                if (IsSelectionFocus)
                {
                    // prepare pen and draw bounding box
                    using (HatchBrush brush = new HatchBrush(HatchStyle.Percent50, CanvasTheme.CanvasSelectionIndicator, CanvasTheme.CanvasSelectionIndicatorBackground))
                        DrawingUtil.DrawBorder(g, brush, 4, Bounds);
                }
            }
        }

        /// <summary>
        /// Width and height are captured before base applies the update, so the container is told
        /// only about real size changes and can adjust scrollbars.
        /// </summary>
        protected override void ApplyLayoutUpdate(int width, int height, object data)
        {
            int oldWidth = Width;
            int oldHeight = Height;

            base.ApplyLayoutUpdate(width, height, data);

            // check if size has changed and update if it has.
            if ((oldWidth != Width) || (oldHeight != Height))
            {
                if (Container != null)
                    Container.OnCanvasSizeChanged(oldWidth, Width, oldHeight, Height);
            }
        }

        /// <summary>
        /// Updates the layout.
        /// </summary>
        public override void Update(string reason)
        {
            base.Update(reason);

            // Only structural or visible-text changes are forwarded to the container, which may
            // rescroll or refresh.
            if (reason == "ActivityAdded" ||
                reason == "ActivityRemoved" ||
                reason == "ActivityMoved" ||
                reason == "ActivityExpandedChanged" ||
                reason == "ActivityIsValidChanged" ||
                reason == "ActivityEnabledChanged" ||
                reason == "ActivityDisplayNameChanged" ||
                reason == "ActivityDescriptionChanged" ||
                reason == "ActivityZoomChanged")
            {
                if (Container != null)
                    Container.OnUpdate(reason);
            }
            else if (reason == "ShowDescriptionsByDefaultSettingChanged")
            {
                // Only update the activities if this canvas is using the default setting.
                if (showActivityDescriptionsByDefault == null)
                {
                    SuspendLayout(true);
                    foreach (IActivityUI activity in GetAllActivitiesInternal())
                        activity.Update("ShowDescriptionsByDefaultChanged");
                    ResumeLayout(true, false);
                }
            }
            else if (reason == "ShowSummariesByDefaultSettingChanged")
            {
                // Only update the activities if this canvas is using the default setting.
                if (showActivitySummariesByDefault == null)
                {
                    SuspendLayout(true);
                    foreach (IActivityUI activity in GetAllActivitiesInternal())
                        activity.Update("ShowSummariesByDefaultChanged");
                    ResumeLayout(true, false);
                }
            }
            else if (reason == "DefaultMaxDescriptionWidthChanged")
            {
                // Only update the activities if this canvas is using the default setting.
                if (maxSummaryWidth == null)
                {
                    SuspendLayout(true);
                    ResumeLayout(true, true);
                }
            }
            else if (reason == "DescriptionLineCountSettingChanged")
            {
                SuspendLayout(true);
                foreach (IActivityUI activity in GetAllActivitiesInternal())
                    activity.Update("DescriptionLineCountChanged");
                ResumeLayout(true, false);
            }
        }

        /// <summary>
        /// Called before an undo action is added.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void HandleBeforeAddingUndoAction(object sender, UndoSystem<UndoOperation>.BeforeAddingUndoActionArgs<UndoOperation> e)
        {
            // Before a remove or move is recorded, this captures the UI state of the affected
            // subtree, such as expansion, so that undo can restore how it looked and not only the
            // model.
            if (e.Data is UndoDataWithUIStateInfo && (e.Operation == UndoOperation.ActivityRemoved || e.Operation == UndoOperation.ActivityMoved))
            {
                IActivityUI activity = GetActivityUI(((UndoDataWithUIStateInfo)e.Data).Activity);
                if (activity != null)
                {
                    ((UndoDataWithUIStateInfo)e.Data).ActivityUIStateInfo = WorkflowUIUtil.GetStateInfo(activity);
                }
            }
            else if (e.Data is UndoDataWithUIStateInfo && (e.Operation == UndoOperation.SettingChanged))
            {
                ((UndoDataWithUIStateInfo)e.Data).ActivityUIStateInfo = WorkflowUIUtil.GetStateInfo(this);
            }
            else if (e.Data is UndoDataForExpandedChanged && e.Operation == UndoOperation.ExpandedChanged)
            {
                // Within one transaction, only the first expanded-state change per activity is
                // kept. Cancelling repeats means that undo restores the state from before the
                // transaction.
                UndoSystem<UndoOperation> undoSystem = (UndoSystem<UndoOperation>)sender;
                UndoDataForExpandedChanged data = (UndoDataForExpandedChanged)e.Data;
                IUndoTransaction<UndoOperation> transaction = undoSystem.CurrentTransaction;

                if (transaction != null)
                {
                    foreach (IUndoAction<UndoOperation> action in transaction.Actions)
                    {
                        // if the current activity for which this action is being added has an action in the current
                        // transaction that also alters its expanded state, do not add this action to the current
                        // transaction.
                        if (action.Operation == UndoOperation.ExpandedChanged)
                        {
                            if (data.Activity == ((UndoDataForExpandedChanged)action.Data).Activity)
                            {
                                e.Cancel = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        protected virtual void HandleAfterPerformingUndoAction(object sender, UndoSystem<UndoOperation>.AfterPerformingUndoActionArgs<UndoOperation> e)
        {
            // State infos from every action in a transaction are accumulated here and applied once
            // in HandleAfterPerformingUndoTransaction. Applying them once avoids relaying out
            // after each individual action.
            if (e.Data is UndoDataWithUIStateInfo && (e.Operation == UndoOperation.ActivityRemoved || e.Operation == UndoOperation.ActivityMoved))
            {
                if (activitiesInvolvedInUndo == null)
                    activitiesInvolvedInUndo = new List<IActivityProxyEx>();
                if (activitiesUIStateInfos == null)
                    activitiesUIStateInfos = new Dictionary<IActivityProxyEx, ActivityUIStateInfo>();
                UndoDataWithUIStateInfo data = (UndoDataWithUIStateInfo)e.Data;
                activitiesInvolvedInUndo.Add(data.Activity);
                activitiesUIStateInfos.AddRange(data.ActivityUIStateInfo, DuplicateKeyResolution.AddNew);
                
                // if activity was removed, make sure the parent is expanded in the new layout
                if (e.Operation == UndoOperation.ActivityRemoved)
                {
                    // loop through all states. we loop through all states since we have no way of finding a particular activity
                    // given an activity.
                    foreach (KeyValuePair<IActivityProxyEx, ActivityUIStateInfo> kvp in activitiesUIStateInfos)
                    {
                        // An activity brought back by undoing a removal must be visible, so its
                        // recorded parent state is forced to expanded.
                        if (kvp.Key == data.Activity.Parent)
                            kvp.Value.IsExpanded = true;
                    }
                }
            }
            else if (e.Data is UndoDataWithUIStateInfo && e.Operation == UndoOperation.SettingChanged)
            {
                if (activitiesInvolvedInUndo == null)
                    activitiesInvolvedInUndo = new List<IActivityProxyEx>();
                if (activitiesUIStateInfos == null)
                    activitiesUIStateInfos = new Dictionary<IActivityProxyEx, ActivityUIStateInfo>();
                UndoDataWithUIStateInfo data = (UndoDataWithUIStateInfo)e.Data;
                activitiesInvolvedInUndo.Add(this.Workflow.RootActivity);
                activitiesUIStateInfos.AddRange(data.ActivityUIStateInfo, DuplicateKeyResolution.AddNew);
            }
        }

        /// <summary>
        /// Applies the accumulated UI state once the whole transaction has been undone or redone,
        /// then clears the buffers so the next transaction starts empty.
        /// </summary>
        protected virtual void HandleAfterPerformingUndoTransaction(object sender, EventArgs<string> e)
        {
            if (activitiesInvolvedInUndo != null && activitiesUIStateInfos != null)
            {
                WorkflowUIUtil.SetStateInfo(this, activitiesInvolvedInUndo.AsReadOnly(), activitiesUIStateInfos, null, SetStateInfoReason.UndoRedo);
                activitiesInvolvedInUndo = null;
                activitiesUIStateInfos = null;
            }
        }
        
        #endregion

        #region Undo Operation Handlers

        protected virtual void UndoExpandedChanged(UndoDataForExpandedChanged e)
        {
            if (GetActivityUI(e.Activity) is ICompositeActivityUI)
            {
                ICompositeActivityUI activity = (ICompositeActivityUI)GetActivityUI(e.Activity);

                if (activity != null)
                {
                    // Undo inverts the flag recorded at the time of the change rather than
                    // restoring an absolute value.
                    activity.IsExpanded = (!e.ActivityWasExpanded);
                }
            }
        }

        #endregion

        #region Protected Methods

        protected void MarkActivitiesCacheDirty()
        {
            cachedActivitiesList = null;
        }
        #endregion

        #region Creation

        /// <summary>
        /// Creates a mouse event handler. Can be overidden by implementors to return a different instance
        /// of a mouse event handler.
        /// </summary>
        /// <returns></returns>
        protected virtual CanvasMouseEventManager CreateMouseEventHandler()
        {
            return new CanvasMouseEventManager(this);
        }
        
        /// <summary>
        /// Creates a selection manager. Can be overidden by implementors to return a different instance
        /// of a selection manager.
        /// </summary>
        /// <returns></returns>
        protected virtual IActivitySelector CreateSelectionManager()
        {
            return new CanvasSelectionManager(this);
        }

        /// <summary>
        /// Creates a command manager. Can be overidden by implementors to return a different instance
        /// of a command manager.
        /// </summary>
        /// <returns></returns>
        protected virtual CanvasCommandManager CreateCommandManager()
        {
            return new CanvasCommandManager(this);
        }

        #endregion

        #region Undo support

        /// <summary>
        /// This is called from the constructor before the worker managers exist, so overrides must
        /// not rely on selection, command or mouse managers.
        /// </summary>
        protected virtual void RegisterWithUndoManager()
        {
            if (workflow.UndoManager != null)
            {
                // app layer only handles ExpandedChanged, everything else is handled in UI layer
                workflow.UndoManager.Register<UndoDataForExpandedChanged>(UndoOperation.ExpandedChanged, UndoExpandedChanged);

                // register for pre and post actions performed in undo system
                if (workflow.UndoManager is UndoSystem<UndoOperation>)
                {
                    ((UndoSystem<UndoOperation>)workflow.UndoManager).BeforeAddingUndoAction += this.HandleBeforeAddingUndoAction;
                    ((UndoSystem<UndoOperation>)workflow.UndoManager).AfterPerformingUndoAction += this.HandleAfterPerformingUndoAction;
                    ((UndoSystem<UndoOperation>)workflow.UndoManager).AfterPerformingUndoTransaction += this.HandleAfterPerformingUndoTransaction;
                }
            }
        }

        /// <summary>
        /// This must detach exactly the handlers that RegisterWithUndoManager attached, or the undo
        /// system will keep this disposed canvas alive and keep calling it.
        /// </summary>
        protected virtual void UnregisterFromUndoManager()
        {
            if (workflow.UndoManager != null)
            {
                // app layer only handles ExpandedChanged, everything else is handled in UI layer
                workflow.UndoManager.Unregister<UndoDataForExpandedChanged>(UndoOperation.ExpandedChanged, UndoExpandedChanged);

                // unregister from pre and post actions performed in undo system
                if (workflow.UndoManager is UndoSystem<UndoOperation>)
                {
                    ((UndoSystem<UndoOperation>)workflow.UndoManager).BeforeAddingUndoAction -= this.HandleBeforeAddingUndoAction;
                    ((UndoSystem<UndoOperation>)workflow.UndoManager).AfterPerformingUndoAction -= this.HandleAfterPerformingUndoAction;
                    ((UndoSystem<UndoOperation>)workflow.UndoManager).AfterPerformingUndoTransaction -= this.HandleAfterPerformingUndoTransaction;
                }
            }
        }

        #endregion

        #region Implementation methods

        /// <summary>
        /// Builds a flat list of every activity UI, including the canvas itself, by depth-first
        /// traversal, and caches it until MarkActivitiesCacheDirty clears it. Any code that adds,
        /// removes or moves a child UI must mark the cache dirty, or hit testing and bulk updates
        /// will act on a stale list. The returned list is the cached instance itself, so callers
        /// must not modify it.
        /// </summary>
        private List<IActivityUI> GetAllActivitiesInternal()
        {
            if (cachedActivitiesList == null)
            {
                List<IActivityUI> activities = new List<IActivityUI>();
                Stack<IActivityUI> stack = new Stack<IActivityUI>();

                // Children are pushed in order and popped in reverse, so for a root with children
                // A and B the traversal yields root, B, A. After the final reversal this becomes
                // A, B, root, which puts the deepest and latest-added UIs ahead of their
                // ancestors.
                stack.Push(RootActivityUI);
                while (stack.Count > 0)
                {
                    IActivityUI activity = stack.Pop();
                    activities.Add(activity);

                    ICompositeActivityUI compositeActivity = activity as ICompositeActivityUI;

                    if (compositeActivity != null)
                    {
                        foreach (IActivityUI child in compositeActivity.Children)
                        {
                            stack.Push(child);
                        }
                    }
                }

                // reverse the list so that new activity UIs appear on top of old ones
                // (needed for adorner hit testing to work)
                activities.Reverse();

                cachedActivitiesList = activities;
            }

            return cachedActivitiesList;
        }

        #endregion // Implentation methods

        #region Event Handlers

        private void PrintPageSettings_RequestDefaultPageSettings(object sender, RequestEventArgs<PageSettings> e)
        {
            e.Value = printManager.CreateDefaultPageSettings();
        }

        #endregion // Event Handlers
    }
}
