using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Actions;
using System.Linq;
using Obnevio.Project;
using Obnevio.Project.Feedback;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The WorkflowUIControl allows the user to view a workflow under the specified display style.
    /// </summary>
    public class WorkflowUIControl : RtlUserControl, IWorkflowUIControl, ISuspendDrawing, ISupportMinimap, ISupportMinimapComponent
    {
        #region Constructors ----------------

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowUIControl"/> class.
        /// </summary>
        public WorkflowUIControl()
            : this((IWorkflowUI)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowUIControl"/> class and displays the
        /// specified <see cref="IWorkflow"/> in the specified <see cref="WorkflowUIDisplayStyle"/>.
        /// </summary>
        /// <param name="workflow">The <see cref="IWorkflow"/> to display.</param>
        /// <param name="style">The <see cref="WorkflowUIDisplayStyle"/> to use when displaying the
        /// workflow.</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public WorkflowUIControl(IWorkflow workflow, WorkflowUIDisplayStyle style)
            : this((IWorkflowUI)null)
        {
            // Each assignment can call UpdateWorkflowUI. Setting Workflow first builds a UI in the
            // default style, and Style then builds it again if the style is different.
            this.Workflow = workflow;
            this.Style = style;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowUIControl"/> class and displays the
        /// specified <see cref="IWorkflowUI"/>.
        /// </summary>
        /// <param name="workflowUI">The <see cref="IWorkflowUI"/> to display.</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public WorkflowUIControl(IWorkflowUI workflowUI)
        {
            InitializeComponent();

            // Prevents flicker when switching tabs and selecting workflow items.
            // Also improves the performance of repainting when resizing the Properties Viewer docking frame.
            this.DoubleBuffered = true;

            // DUIManager expectes us to be a tab stop
            this.TabStop = true;
            this.AllowDrop = true;

            // Hook up the Application.Idle event
            Application.Idle += new EventHandler(Application_Idle);

            // Create timer object to help with mouse hover
            mouseHoverTimer = new System.Windows.Forms.Timer();

            // Use double the mouse hover time so we only fire an OnMouseHover event after the user has hovered and waited for a while
            mouseHoverTimer.Interval = SystemInformation.MouseHoverTime * 2;
            mouseHoverTimer.Tick += new EventHandler(MouseHoverTimer_Tick);

            // Set the image on the menu contained in the context menu strip
            using (Icon icon = new Icon(Resources.UndoIcon, 16, 16))
            {
                uxUndo.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.RedoIcon, 16, 16))
            {
                uxRedo.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.CutIcon, 16, 16))
            {
                uxCut.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.CopyIcon, 16, 16))
            {
                uxCopy.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.PasteIcon, 16, 16))
            {
                uxPaste.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.DeleteIcon, 16, 16))
            {
                uxDelete.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.ExpandActivity, 16, 16))
            {
                /*
                 * NOTE: for some reason, when setting this image directly on the menu item,
                 * no matter what I did to this ToolStripMenuItem, I kept getting a default, placeholder image.  Even
                 * though the image was unset.
                 */
                contextMenuExpandImage = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.CollapseActivity, 16, 16))
            {
                /*
                 * NOTE: for some reason, when setting this image directly on the menu item,
                 * no matter what I did to this ToolStripMenuItem, I kept getting a default, placeholder image.
                 * Even though the image was unset.
                 */
                contextMenuCollapseImage = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.PanTool, 16, 16))
            {
                uxUsePanTool.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.SelectionTool, 16, 16))
            {
                uxUseSelectionTool.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.HelpIcon, 16, 16))
            {
                uxHelp.Image = icon.ToBitmap();
            }

            // associate our display text with the max description widths
            uxWidthDefault.Text = Resources.MaxDescriptionWidth_Default;
            // The format values must match the widths checked in ContextMenu_Opening and set in
            // ContextMenu_ItemClicked (100, 200, 300, 500).
            uxWidthNarrow.Text = string.Format(Resources.MaxDescriptionWidth_Narrow, 100);
            uxWidthNormal.Text = string.Format(Resources.MaxDescriptionWidth_Normal, 200);
            uxWidthWide.Text = string.Format(Resources.MaxDescriptionWidth_Wide, 300);
            uxWidthVeryWide.Text = string.Format(Resources.MaxDescriptionWidth_VeryWide, 500);
            uxWidthUnlimited.Text = Resources.MaxDescriptionWidth_Unlimited;

            uxToolTip = new ToolTipEx(this);
            // A 750 ms initial delay keeps tooltips from showing while the mouse only passes over
            // activities.
            uxToolTip.InitialDelay = 750;
            uxToolTip.ToolTipMaxWidth = 400;
            uxToolTip.ShowingToolTip += new EventHandler<ToolTipEx.ShowingToolTipEventArgs>(ToolTip_ShowingToolTip);

            // Initialize our scroll arrows
            edgeScrollArrows = new ScrollArrows(this, uxHorizontalScrollBar, uxVerticalScrollBar);
            autoScrollManager = new AutoScrollManager(this, uxHorizontalScrollBar, uxVerticalScrollBar);
            autoScrollManager.PreferredCursorChanged += new EventHandler(Component_PreferredCursorChanged);

            // Update workflow and style display
            this.WorkflowUI = workflowUI;
        }

        #endregion ------------ Constructors

        #region Events ----------------

        /// <summary>
        /// Occurs when the <see cref="WorkflowUIControl.WorkflowUI"/> property value changes.
        /// </summary>
        public event EventHandler<ChangedEventArgs<IWorkflowUI>> WorkflowUIChanged;

        event EventHandler ISupportMinimap.ViewableRegionChanged
        {
            add
            {
                ViewableRegionChangedInternal += value;
            }

            remove
            {
                ViewableRegionChangedInternal -= value;
            }
        }

        event EventHandler ISupportMinimap.ScrollableAreaChanged
        {
            add
            {
                ScrollableAreaChangedInternal += value;
            }

            remove
            {
                ScrollableAreaChangedInternal -= value;
            }
        }

        event EventHandler ISupportMinimap.RequestRedraw
        {
            add
            {
                RequestRedrawInternal += value;
            }

            remove
            {
                RequestRedrawInternal -= value;
            }
        }

        private event EventHandler ViewableRegionChangedInternal;

        private event EventHandler ScrollableAreaChangedInternal;

        private event EventHandler RequestRedrawInternal;

        #endregion ------------ Events

        #region Fields ----------------

        private static Cursor panToolCursor;
        private static Cursor panToolCursorInUse;

        private IWorkflow workflow;
        private IWorkflowUI workflowUI;
        private bool readOnly;
        private int suspendDrawingRequests;
        private int suspendMinimapDrawingRequests;
        private ScrollArrows edgeScrollArrows;
        private AutoScrollManager autoScrollManager;
        private ToolTipEx uxToolTip;
        private bool updatingWorkflowUILayout;
        private Image contextMenuExpandImage;
        private Image contextMenuCollapseImage;
        private int dragHoverCount;
        private WorkflowUIDisplayStyle style;
        private Point panStartingLocation;
        private int panInitialHorzScrollValue;
        private int panInitialVertScrollValue;
        private System.Windows.Forms.Timer mouseHoverTimer;
        private bool needToRefreshMinimapImage;
        private bool panMode;

        private bool drawBorder = true;
        private bool showToolTips = true;
        private Padding borderThickness = new Padding(20);

        private Point mouseDownLocation = Point.Empty;
        private Point previousDragLoc = Point.Empty;
        private Point mouseHoverLocation = Point.Empty;
        private Point previousMouseMoveLocation = Point.Empty;
        private Point? dragSelectionOrigin = null;

        private Dictionary<IActivityUI, ResizableEdges> resizableComponents = new Dictionary<IActivityUI, ResizableEdges>();

        #endregion ------------ Fields

        #region Properties ----------------

        /// <summary>
        /// Gets or sets a value indicating the <see cref="WorkflowUI"/> display style.
        /// </summary>
        public WorkflowUIDisplayStyle Style
        {
            get
            {
                return this.style;
            }

            set
            {
                if (this.style != value)
                {
                    this.style = value;
                    UpdateWorkflowUI();
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IWorkflow"/> to display.
        /// </summary>
        public IWorkflow Workflow
        {
            get
            {
                return this.workflow;
            }

            set
            {
                if (this.workflow != value)
                {
                    this.workflow = value;
                    UpdateWorkflowUI();
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IWorkflowUI"/> to display.
        /// </summary>
        public IWorkflowUI WorkflowUI
        {
            get
            {
                return this.workflowUI;
            }

            set
            {
                if (this.workflowUI != value)
                {
                    // The old UI is kept until the end so its expand and collapse state can be
                    // copied to the new UI and it can be detached after listeners have heard of
                    // the change.
                    IWorkflowUI oldWorkflowUI = this.workflowUI;
                    this.workflowUI = value;
                    if (this.workflowUI != null)
                    {
                        // workflow and style are assigned directly to the fields. Using the
                        // Workflow and Style properties would call UpdateWorkflowUI and build yet
                        // another UI from inside this setter.
                        this.workflow = this.workflowUI.Workflow;
                        this.style = this.workflowUI.Style;

                        // The new UI must know its container before layout, because
                        // OnCanvasSizeChanged and Invalidate calls come back through it.
                        this.workflowUI.Container = this;
                        this.workflowUI.RightToLeft = RightToLeft == System.Windows.Forms.RightToLeft.Yes;
                        // The readOnly flag is combined with IsWorkflowReadOnly, the same rule
                        // the ReadOnly setter uses.
                        this.workflowUI.ReadOnly = this.ReadOnly || IsWorkflowReadOnly;
                        if (!ReadOnly)
                        {
                            // This runs when the new UI is not null, and that UI's Workflow has
                            // just been copied into workflow, so the two refer to the same
                            // workflow at this point.
                            workflow.RefreshValidation();
                        }
                        // Only UIs that are real controls become child controls. BringToFront
                        // places the canvas above the scroll bars added in InitializeComponent in
                        // the z-order.
                        if (this.workflowUI is Control)
                        {
                            Controls.Add((Control)this.workflowUI);
                            ((Control)this.workflowUI).BringToFront();
                        }
                        // State is copied only when both UIs show the same workflow, for example
                        // when the display style changes. This keeps expanded and collapsed
                        // activities as they were instead of resetting them.
                        if (oldWorkflowUI != null && oldWorkflowUI.Workflow == this.workflowUI.Workflow)
                        {
                            IDictionary<IActivityProxyEx, ActivityUIStateInfo> stateInfo =
                                WorkflowUIUtil.GetStateInfo(oldWorkflowUI.RootActivityUI);
                            WorkflowUIUtil.SetStateInfo(this.workflowUI.RootActivityUI, stateInfo, SetStateInfoReason.CopyingCanvas);
                        }
                    }
                    // Layout and the minimap are updated before listeners are notified, so
                    // handlers of WorkflowUIChanged see correct scroll bars and positions.
                    UpdateLayout(true);
                    RequestMinimapRedraw();
                    OnWorkflowUIChanged(oldWorkflowUI, value);

                    // The old UI is detached after the change event, so handlers can still reach
                    // it through its container. This setter never disposes it; UpdateWorkflowUI
                    // does that after the new UI is in place.
                    if (oldWorkflowUI != null)
                    {
                        oldWorkflowUI.Container = null;
                        if (oldWorkflowUI is Control)
                        {
                            Controls.Remove((Control)oldWorkflowUI);
                        }
                    }
                    // This runs when the new value is null too, so the parent's color goes back to
                    // SystemColors.Control.
                    UpdateParentBackColor();
                }
            }
        }

        /// <summary>
        /// Gets or sets the drawing behavior when <see cref="WorkflowUI"/> is
        /// <see cref="WorkflowUIDisplayStyle.Tree"/>.
        /// </summary>
        public virtual bool DrawBorder
        {
            get
            {
                return drawBorder;
            }

            set
            {
                if (drawBorder != value)
                {
                    drawBorder = value;
                    UpdateParentBackColor();
                    UpdateLayout(true);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the associated workflow is read-only.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }

            set
            {
                readOnly = value;
                if (workflowUI != null)
                {
                    // The UI is read-only if either this control or the workflow's canvas metadata
                    // says so.
                    workflowUI.ReadOnly = value || IsWorkflowReadOnly;
                }
            }
        }

        /// <summary>
        /// Returns whether the workflow has the <see cref="CanvasAttributeFlag.ReadOnly" />.
        /// </summary>
        public bool IsWorkflowReadOnly
        {
            get
            {
                if (this.Workflow != null)
                {
                    ISupportCanvasMetadata canvasMetadata = this.Workflow.RootActivity as ISupportCanvasMetadata;
                    if (canvasMetadata != null)
                    {
                        // Only a root activity that carries canvas metadata can mark the workflow
                        // read-only. Otherwise this returns false.
                        return canvasMetadata.MetadataStore.HasAttribute(CanvasAttributeFlag.ReadOnly);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show
        /// <see cref="IActivityUI.ToolTip"/> for <see cref="IActivityUI"/> objects in
        /// <see cref="WorkflowUI"/>.
        /// </summary>
        public bool ShowToolTips
        {
            get
            {
                return showToolTips;
            }

            set
            {
                if (showToolTips != value)
                {
                    showToolTips = value;
                    // Turning tooltips off also hides one that is showing now.
                    // ToolTip_ShowingToolTip blocks new ones.
                    if (!showToolTips && uxToolTip != null)
                    {
                        uxToolTip.HideToolTip();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the control is in pan mode.  Mouse clicks in the control will have no effect when
        /// pan mode is enabled.
        /// </summary>
        public bool PanMode
        {
            get
            {
                return panMode;
            }

            set
            {
                if (panMode != value)
                {
                    panMode = value;
                    // Resizable edges are turned off in pan mode so that dragging over an edge
                    // pans the view instead of resizing.
                    foreach (ResizableEdges edges in resizableComponents.Values)
                    {
                        edges.Enabled = !this.PanMode;
                    }
                    UpdateCursor();
                }
            }
        }

        /// <summary>
        /// Gets a reference to the context menu displayed within this control.  This is exposed
        /// to allow for manipulation by subclasses.  DO NOT calling the Dispose() method on this
        /// menu--the WorkflowUIControl is responsible for performing this operation within its
        /// own Dispose() method.
        /// </summary>
        public new ContextMenuStrip ContextMenu
        {
            get
            {
                return uxContextMenu;
            }
        }

        /// <summary>
        /// Gets or sets the thickness of the border on each size of the canvas when
        /// <see cref="DrawBorder"/> is true.
        /// </summary>
        public Padding BorderThickness
        {
            get
            {
                return borderThickness;
            }

            set
            {
                if (borderThickness != value)
                {
                    borderThickness = value;
                    UpdateLayout(true);
                }
            }
        }

        /// <summary>
        /// Determines the minimum size of the canvas based on the size of the workflow designer pane
        /// and whether or not the canvas requires the border.
        /// </summary>
        public Size MinimumCanvasSize
        {
            get
            {
                // this workflowUI has a minimum size of 200 x 200 because of the scroll bars.
                Size size = new Size(Math.Max(this.Width, 200), Math.Max(this.Height, 200));
                if (DrawBorder)
                {
                    // The border thickness needs to be subtracted from the total.
                    size.Height -= BorderThickness.Vertical;
                    size.Width -= BorderThickness.Horizontal;
                }
                return size;
            }
        }

        /// <summary>
        /// Gets a reference to the horizontal scroll bar.
        /// </summary>
        public IScrollBarEx HorizontalScrollBar
        {
            get
            {
                return this.uxHorizontalScrollBar;
            }
        }

        /// <summary>
        /// Gets a reference to the vertical scroll bar.
        /// </summary>
        public IScrollBarEx VerticalScrollBar
        {
            get
            {
                return this.uxVerticalScrollBar;
            }
        }

        /// <summary>
        /// Gets a value indicating the effective value of the <see cref="HorizontalScrollBar"/>, which is 0 if the
        /// bar is not visible.
        /// </summary>
        public int EffectiveHorizontalScrollBarValue
        {
            get
            {
                // A hidden bar counts as 0 even if it keeps an old value, so layout and coordinate
                // conversions ignore stale scroll positions.
                if (!this.HorizontalScrollBar.IsVisible)
                {
                    return 0;
                }
                return this.HorizontalScrollBar.Value;
            }
        }

        /// <summary>
        /// Gets a value indicating the effective value of the <see cref="VerticalScrollBar"/>, which is 0 if the
        /// bar is not visible.
        /// </summary>
        public int EffectiveVerticalScrollBarValue
        {
            get
            {
                if (!this.VerticalScrollBar.IsVisible)
                {
                    return 0;
                }
                return this.VerticalScrollBar.Value;
            }
        }

        /// <summary>
        /// Gets a value indicating the effective height of the <see cref="HorizontalScrollBar"/>, which is 0 if the
        /// bar is not visible.
        /// </summary>
        public int EffectiveHorizontalScrollBarHeight
        {
            get
            {
                if (!this.HorizontalScrollBar.IsVisible)
                {
                    return 0;
                }
                return this.HorizontalScrollBar.Height;
            }
        }

        /// <summary>
        /// Gets a value indicating the effective width of the <see cref="VerticalScrollBar"/>, which is 0 if the
        /// bar is not visible.
        /// </summary>
        public int EffectiveVerticalScrollBarWidth
        {
            get
            {
                if (!this.VerticalScrollBar.IsVisible)
                {
                    return 0;
                }
                return this.VerticalScrollBar.Width;
            }
        }

        /// <summary>
        /// Gets a dictionary of resizable components.  This dictionary is read-only; use the
        /// <see cref="RegisterResizableComponent"/> and <see cref="UnregisterResizableComponent"/>
        /// methods to modify its values.
        /// </summary>
        public Obnevio.Collections.ReadOnlyDictionary<IActivityUI, ResizableEdges> ResizableComponents
        {
            get
            {
                return this.resizableComponents.AsReadOnly();
            }
        }

        #region ISupportMinimap implementation

        bool ISupportMinimap.SupportsMinimap
        {
            get
            {
                // Only the canvas style offers a minimap; the tree style does not.
                return this.style == WorkflowUIDisplayStyle.Canvas;
            }
        }

        Rectangle ISupportMinimap.ViewableRegion
        {
            get
            {
                if (this.WorkflowUI != null)
                {
                    // this is an alternative way to get the current scroll bar value in a right-to-left
                    // display mode
                    int horzScroll = 0;
                    if (this.HorizontalScrollBar.IsVisible)
                    {
                        // In right-to-left mode, the bar's value counts from the right edge. The
                        // minimap needs an offset from the left, so the value is mirrored against
                        // MaximumScrollValue. Example: maximum 400 and value 100 give a left
                        // offset of 300.
                        horzScroll = (RightToLeft == System.Windows.Forms.RightToLeft.No)
                            ? this.HorizontalScrollBar.Value
                            : this.HorizontalScrollBar.MaximumScrollValue - this.HorizontalScrollBar.Value;
                    }
                    // The width and height are the control's visible area without scroll bars. The
                    // origin is in scrollable-area coordinates, which include the border.
                    return new Rectangle(
                        horzScroll,
                        this.EffectiveVerticalScrollBarValue,
                        Width - this.EffectiveVerticalScrollBarWidth,
                        Height - this.EffectiveHorizontalScrollBarHeight);
                }
                return Rectangle.Empty;
            }
        }

        Size ISupportMinimap.ScrollableArea
        {
            get
            {
                IWorkflowUI workflowUI = this.WorkflowUI;
                if (workflowUI != null)
                {
                    Rectangle bounds = workflowUI.Bounds;
                    int borderWidth = DrawBorder ? BorderThickness.Horizontal : 0;
                    int borderHeight = DrawBorder ? BorderThickness.Vertical : 0;
                    // The scrollable area is the canvas plus the border on both sides, and matches
                    // the maximum size used in UpdateScrollBars.
                    return new Size(bounds.Width + borderWidth, bounds.Height + borderHeight);
                }
                return Size.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Returns the open cursor for the Pan Tool.
        /// </summary>
        protected static Cursor PanToolCursor
        {
            get
            {
                // The cursors are created once on first use from embedded resources and shared by
                // all instances as static fields; they are never disposed.
                if (panToolCursor == null)
                {
                    using (var stream = new System.IO.MemoryStream(Obnevio.Workflow.Resources.PanTool_Open))
                    {
                        panToolCursor = new Cursor(stream);
                    }
                }
                return panToolCursor;
            }
        }

        /// <summary>
        /// Returns the active cursor for the Pan Tool.
        /// </summary>
        protected static Cursor PanToolCursorInUse
        {
            get
            {
                if (panToolCursorInUse == null)
                {
                    using (var stream = new System.IO.MemoryStream(Obnevio.Workflow.Resources.PanTool_Closed))
                    {
                        panToolCursorInUse = new Cursor(stream);
                    }
                }
                return panToolCursorInUse;
            }
        }

        /// <summary>
        /// Gets a strongly-typed representation of the <see cref="Control.Bounds"/> that exclude the two scroll bars.
        /// </summary>
        protected virtual Rectangle ClientBounds
        {
            get
            {
                return new Rectangle(0, 0,
                    Width - EffectiveVerticalScrollBarWidth,
                    Height - EffectiveHorizontalScrollBarHeight);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user is currently creating a selection with the drag-select operation.
        /// </summary>
        protected bool DoingDragSelection
        {
            get
            {
                return this.dragSelectionOrigin.HasValue;
            }
        }

        #endregion ------------ Properties

        #region IWorkflowUIControl implementation ----------------

        /// <summary>
        /// Redraws the specified component within this control.
        /// </summary>
        public void Redraw()
        {
            Update();
        }

        /// <summary>
        /// Gets a value indicating whether the specified height exceeds the height of
        /// this control, taking into account the presence of the horizontal
        /// scroll bar and the border thickness of the workflow canvas.
        /// </summary>
        /// <param name="height">Th height to compare.</param>
        /// <param name="horizontalScrollbarIsVisible">Whether the horizontal scroll bar is
        /// showing.</param>
        /// <returns><c>true</c> if a vertical scroll bar is needed; otherwise,
        /// <c>false</c>.</returns>
        public bool IsVerticalScrollBarNeeded(int height, bool horizontalScrollbarIsVisible)
        {
            // The border is added to the height, matching UpdateScrollBars. Example: height 530
            // with a 20-pixel border is 570, which needs a vertical bar in a 560-pixel control.
            int maxHeight = height + (DrawBorder ? BorderThickness.Vertical : 0);
            bool verticalScrollbarIsNeeded = maxHeight > Height;
            if (horizontalScrollbarIsVisible)
            {
                // With the horizontal bar showing, its height is taken from the space available.
                verticalScrollbarIsNeeded = maxHeight > (Height - HorizontalScrollBar.Height);
            }
            return verticalScrollbarIsNeeded;
        }

        /// <summary>
        /// Gets a value indicating whether the specified width exceeds the width of this
        /// control, taking into account the presence of the vertical scroll bar and the border
        /// thickness of the workflow canvas.
        /// </summary>
        /// <param name="width">The width to compare.</param>
        /// <param name="verticalScrollbarIsVisible">Whether the vertical scroll bar is
        /// visible.</param>
        /// <returns><c>true</c> if the horizontal scroll bar is needed; otherwise,
        /// <c>false</c>.</returns>
        public bool IsHorizontalScrollBarNeeded(int width, bool verticalScrollbarIsVisible)
        {
            int maxWidth = width + (DrawBorder ? BorderThickness.Horizontal : 0);
            bool horizontalScrollbarIsNeeded = maxWidth > Width;
            if (verticalScrollbarIsVisible)
            {
                horizontalScrollbarIsNeeded = maxWidth > (Width - VerticalScrollBar.Width);
            }
            return horizontalScrollbarIsNeeded;
        }

        /// <summary>
        /// Called when the size of the canvas changes; this triggers a layout update unless the change
        /// comes from <see cref="UpdateLayout"/> itself.
        /// </summary>
        /// <param name="oldWidth">The old width of the canvas.</param>
        /// <param name="newWidth">The new width of the canvas.</param>
        /// <param name="oldHeight">The old height of the canvas.</param>
        /// <param name="newHeight">The new height of the canvas.</param>
        public void OnCanvasSizeChanged(int oldWidth, int newWidth, int oldHeight, int newHeight)
        {
            // Only update the layout if the change is not coming from UpdateLayout(), which would
            // otherwise cause an infinite loop.
            if (!this.updatingWorkflowUILayout)
            {
                UpdateLayout(false);
            }

            // Minimap listeners are told about every canvas size change, including ones made
            // during UpdateLayout.
            if (this.ScrollableAreaChangedInternal != null)
            {
                this.ScrollableAreaChangedInternal(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when something in a lower level canvas is changed.  If necessary, the minimap
        /// image is marked for refresh.
        /// </summary>
        /// <param name="reason">The reason the update occurred.</param>
        public void OnUpdate(string reason)
        {
            // Only these reasons change what the minimap shows. The flag is handled later in
            // Application_Idle, so many updates in a row cause a single redraw.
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
                needToRefreshMinimapImage = true;
            }
        }

        /// <summary>
        /// Using the scroll bars, scrolls the view of the workflow to the specified
        /// rectangular area.
        /// </summary>
        /// <param name="bounds">The area to make visible.</param>
        public void ScrollIntoView(Rectangle bounds)
        {
            SuspendDrawing();
            // Hidden bars are skipped, because their content already fits along that axis.
            if (HorizontalScrollBar.IsVisible)
            {
                uxHorizontalScrollBar.ScrollIntoView(bounds.X, bounds.Width);
            }
            if (VerticalScrollBar.IsVisible)
            {
                uxVerticalScrollBar.ScrollIntoView(bounds.Y, bounds.Height);
            }
            ResumeDrawing();
        }

        /// <summary>
        /// Using the scroll bars, scrolls the view of the workflow to the specified
        /// <see cref="IActivityUI"/>.
        /// </summary>
        /// <param name="activity">The UI whose corners to ensure are visible.</param>
        public void ScrollIntoView(IActivityUI activity)
        {
            ScrollIntoView(activity, false);
        }

        /// <summary>
        /// Using the scroll bars, scrolls the view of the workflow to the specified
        /// <see cref="IActivityUI"/>.
        /// </summary>
        /// <param name="activity">The UI whose corners to ensure are visible.</param>
        /// <param name="centerWithinView">Indicates whether the specified activity should be scrolled to be centered
        /// within the canvas view area (except for the canvas boundaries).</param>
        public void ScrollIntoView(IActivityUI activity, bool centerWithinView)
        {
            SuspendDrawing();
            if (HorizontalScrollBar.IsVisible)
            {
                // adjust for the scrollbar's current value
                int left = activity.Left + HorizontalScrollBar.Value;
                int right = activity.Left + activity.Width + HorizontalScrollBar.Value;
                // Visible adornments widen the target range, so labels or handles outside the
                // activity also come into view.
                foreach (IActivityUIAdornment adorment in activity.Adornments)
                {
                    if (adorment.Visible)
                    {
                        Rectangle bounds = adorment.Bounds;
                        left = Math.Min(bounds.Left + HorizontalScrollBar.Value, left);
                        right = Math.Max(bounds.Right + HorizontalScrollBar.Value, right);
                    }
                }
                uxHorizontalScrollBar.ScrollIntoView(left, right - left, centerWithinView);
            }

            if (VerticalScrollBar.IsVisible)
            {
                int top = activity.Top + VerticalScrollBar.Value;
                int bottom = activity.Top + activity.Height + VerticalScrollBar.Value;
                foreach (IActivityUIAdornment adornment in activity.Adornments)
                {
                    if (adornment.Visible)
                    {
                        Rectangle bounds = adornment.Bounds;
                        top = Math.Min(bounds.Top + VerticalScrollBar.Value, top);
                        bottom = Math.Max(bounds.Bottom + VerticalScrollBar.Value, bottom);
                    }
                }

                // If the component is larger than the viewable area we don't want to center it.
                if (centerWithinView && (bottom - top) > this.VerticalScrollBar.LargeChange)
                {
                    centerWithinView = false;
                }

                uxVerticalScrollBar.ScrollIntoView(top, bottom - top, centerWithinView);
            }

            ResumeDrawing();
        }

        /// <summary>
        /// Scrolls the workflow without notifying event listeners that the scroll position has
        /// changed.
        /// </summary>
        /// <param name="value">The value to scroll to.</param>
        /// <param name="horizontal"><c>true</c> to perform a horizontal scroll; <c>false</c> to perform a
        ///  vertical scroll.</param>
        public void Scroll(int value, bool horizontal)
        {
            if (horizontal)
            {
                // Scroll is only applied to a visible bar. A hidden bar's value is taken as 0 by
                // the Effective properties.
                if (uxHorizontalScrollBar.Visible)
                {
                    uxHorizontalScrollBar.Scroll(value);
                }
            }
            else
            {
                if (uxVerticalScrollBar.Visible)
                {
                    uxVerticalScrollBar.Scroll(value);
                }
            }
        }

        /// <summary>
        /// Notifies the workflow ui control to withhold processing the
        /// <see cref="Control.OnResize"/> and <see cref="Control.OnPaint"/>.
        /// </summary>
        public void SuspendDrawing()
        {
            suspendDrawingRequests++;
        }

        /// <summary>
        /// Notifies the workflow ui control that drawing operations are permissible given this instance has called
        /// <see cref="SuspendDrawing()"/> previously.
        /// </summary>
        public void ResumeDrawing()
        {
            // Calls are counted, so nested SuspendDrawing/ResumeDrawing pairs repaint only when
            // the outermost pair finishes. An extra ResumeDrawing with the counter at 0 does
            // nothing.
            if (suspendDrawingRequests > 0)
            {
                suspendDrawingRequests--;
                if (suspendDrawingRequests == 0)
                {
                    // Update after Invalidate paints at once instead of waiting for the message
                    // loop, so a burst of scroll changes ends in one immediate repaint.
                    Invalidate();
                    Update();
                }
            }
        }

        /// <summary>
        /// Hides the <see cref="IActivityUI.ToolTip"/> for <see cref="IActivityUI"/> objects
        /// in <see cref="WorkflowUI"/>.
        /// </summary>
        public void HideToolTip()
        {
            uxToolTip.HideToolTip();
        }

        /// <summary>
        /// Shows the context menu at the specified location for the specified activity.
        /// </summary>
        /// <param name="location">The location to show the context menu.</param>
        /// <param name="activity">The activity currently affected by the context menu.</param>
        public void ShowContextMenu(Point location, IActivityUI activity)
        {
            uxToolTip.HideToolTip();
            // The tag carries the target activity to ContextMenu_Opening and
            // ContextMenu_ItemClicked.
            uxContextMenu.Tag = activity;

            if (activity != null)
            {
                // if the activity is in compact layout, and we just need to show the quit menu, we will show
                // the menu at the point right below the activity
                if (activity.Parent != null && activity.ComponentBounds.ContainsKey("Header") && activity is ISupportCompactLayout &&
                    ((ISupportCompactLayout)activity).UseCompactLayout)
                {
                    // only the quit button will be displayed in this mode
                    Rectangle headerBounds = activity.ComponentBounds["Header"];
                    location = new Point(activity.Left + headerBounds.Left - 1, activity.Top + headerBounds.Bottom + 1);
                }
            }

            uxContextMenu.Show(this, location);
        }

        /// <summary>
        /// Updates the cursor based on the current engine state.
        /// </summary>
        public void UpdateCursor()
        {
            // The auto-scroll cursor wins over everything else. Then the first enabled resizable
            // component that wants a cursor is used, then the pan hand, then the default.
            if (autoScrollManager.Enabled && autoScrollManager.PreferredCursor != Cursors.Default)
            {
                Cursor = autoScrollManager.PreferredCursor;
                // Cursor.Current is also set so the change shows right away during a drag, before
                // the next WM_SETCURSOR message.
                Cursor.Current = autoScrollManager.PreferredCursor;
            }
            else
            {
                foreach (ResizableEdges edges in resizableComponents.Values)
                {
                    if (edges.Enabled && edges.PreferredCursor != Cursors.Default)
                    {
                        Cursor = edges.PreferredCursor;
                        return;
                    }
                }

                if (this.PanMode)
                {
                    // The closed hand shows while a pan drag is in progress, which is when
                    // panStartingLocation is set by OnMouseDown. The open hand shows otherwise.
                    this.Cursor = (this.panStartingLocation != Point.Empty) ? PanToolCursorInUse : PanToolCursor;
                }
                else
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Invalidates the specified region of the control (adds it to the control's update
        /// region, which is the area that will be repainted at the next paint operation),
        /// and causes a paint message to be sent to the control.
        /// </summary>
        /// <param name="rect">A <see cref="Rectangle" /> that represents the region to
        /// invalidate.</param>
        void IWorkflowUIControl.Invalidate(Rectangle rect)
        {
            // clip it to our boundaries.
            rect.Intersect(Bounds);
            // Bounds is in the parent's coordinates while rect is in this control's client
            // coordinates, so the clip is only exact when the control sits at the parent's origin.
            // An empty result invalidates nothing.
            if (!rect.IsEmpty)
            {
                Invalidate(rect);
            }
        }

        #endregion ------------ IWorkflowUIControl implementation

        #region ISupportMinimapComponent implementation

        void ISupportMinimap.MoveViewableRegion(Point location)
        {
            // Minimap locations do not include the border, so the left border (in left-to-right
            // mode only) and the top border are added to reach scroll bar coordinates.
            if (DrawBorder)
            {
                // We don't want to include the border in the scrolling area.
                location.X = location.X + ((RightToLeft == System.Windows.Forms.RightToLeft.No) ? this.BorderThickness.Left : 0);
                location.Y = location.Y + this.BorderThickness.Top;
            }

            if (HorizontalScrollBar.IsVisible)
            {
                // In right-to-left mode, the location is mirrored back into the bar's right-based
                // value, the reverse of the ViewableRegion calculation.
                int horzScroll = (RightToLeft == System.Windows.Forms.RightToLeft.No) ? location.X : HorizontalScrollBar.MaximumScrollValue - location.X;
                uxHorizontalScrollBar.ScrollTo(horzScroll);
            }
            if (VerticalScrollBar.IsVisible)
            {
                uxVerticalScrollBar.ScrollTo(location.Y);
            }
        }

        void ISupportMinimap.SuspendMinimapDrawing()
        {
            suspendMinimapDrawingRequests++;
        }

        void ISupportMinimap.ResumeMinimapDrawing()
        {
            if (suspendMinimapDrawingRequests > 0)
            {
                suspendMinimapDrawingRequests--;
                if (suspendMinimapDrawingRequests == 0)
                {
                    RequestMinimapRedraw();
                }
            }
        }

        void ISupportMinimapComponent.DrawMinimap(Graphics g, decimal scale, Rectangle bounds)
        {
            IWorkflowUI workflowUI = this.WorkflowUI;
            ICompositeActivityUI rootActivityUI = (workflowUI != null)
                ? workflowUI.RootActivityUI
                : null;
            if (rootActivityUI != null && rootActivityUI is ISupportMinimapComponent)
            {
                if (DrawBorder)
                {
                    // this is an alternative way to get the current scroll bar value in a right-to-left
                    // display mode
                    int scroll = 0;
                    if (RightToLeft == System.Windows.Forms.RightToLeft.No)
                    {
                        scroll = this.EffectiveHorizontalScrollBarValue;
                    }
                    else
                    {
                        // In right-to-left mode, the mirrored scroll offset is moved by the
                        // vertical bar's width, because that bar sits on the left side of the area
                        // and moves the canvas's drawn position.
                        scroll = -this.EffectiveVerticalScrollBarWidth + (this.HorizontalScrollBar.IsVisible
                            ? this.HorizontalScrollBar.MaximumScrollValue - this.HorizontalScrollBar.Value
                            : 0);
                    }
                    // Root bounds are converted back to unscrolled content coordinates, by adding
                    // the scroll values, before scaling. This keeps the minimap independent of the
                    // current scroll position.
                    int x = DrawingUtil.ScaleValue(scale, rootActivityUI.Left + scroll);
                    int y = DrawingUtil.ScaleValue(scale, rootActivityUI.Top + this.EffectiveVerticalScrollBarValue);
                    // The width is made even, unlike the height, so the minimap drawing of the
                    // root gets an even pixel width at every scale.
                    int width = DrawingUtil.ScaleValueAndMakeEven(scale, rootActivityUI.Width);
                    int height = DrawingUtil.ScaleValue(scale, rootActivityUI.Height);

                    g.FillRectangle(SystemBrushes.AppWorkspace, bounds);

                    // It is necessary to adjust the scaled value relative to the reference value to avoid the case
                    // where scaling the object to the minimum size affects its whole width and height.
                    ((ISupportMinimapComponent)rootActivityUI).DrawMinimap(g, scale, new Rectangle(x, y, width, height));

                    // Unscaled values need to be one less to avoid drawing outside of the designated area.
                    g.DrawRectangle(Pens.Black, x - 1, y - 1, Math.Min(width + 1, bounds.Width - 1), Math.Min(height + 1, bounds.Height - 1));
                }
                else
                {
                    ((ISupportMinimapComponent)rootActivityUI).DrawMinimap(g, scale, bounds);
                }
            }
        }

        void ISupportMinimapComponent.GetToolTip(ToolTipEx.ShowingToolTipEventArgs e, decimal scale,
            Point originOffset)
        {
            // The tooltip is cancelled by default and shown only if the root's minimap component
            // clears Cancel for the point.
            e.Cancel = true;
            IWorkflowUI workflowUI = this.WorkflowUI;
            ISupportMinimapComponent rootMinimapComponent = (workflowUI != null) ? workflowUI.RootActivityUI as ISupportMinimapComponent : null;
            if (rootMinimapComponent != null)
            {
                rootMinimapComponent.GetToolTip(e, scale, originOffset);
            }
        }

        #endregion

        #region Control overrides ----------------

        /// <summary>
        /// Specifies the behavior that will occur when the <see cref="WorkflowUIControl"/>
        /// is resized.
        /// </summary>
        /// <param name="e">Information about the resize function.</param>
        /// <seealso cref="Control.OnResize"/>
        protected override void OnResize(EventArgs e)
        {
            // Any resize recalculates the scroll bars and the canvas position, and tells the
            // minimap that the visible area changed.
            base.OnResize(e);
            UpdateLayout(true);
            if (this.ViewableRegionChangedInternal != null)
            {
                this.ViewableRegionChangedInternal(this, EventArgs.Empty);
            }
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            if (uxContextMenu != null)
            {
                // The menu is a separate window, so its reading direction is copied over by hand.
                uxContextMenu.RightToLeft = this.RightToLeft;
            }
            if (WorkflowUI != null)
            {
                WorkflowUI.RightToLeft = (RightToLeft == System.Windows.Forms.RightToLeft.Yes);
            }
        }

        /// <summary>
        /// See <see cref="Control.OnHelpRequested(HelpEventArgs)"/>.
        /// </summary>
        /// <param name="hevent"></param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, "Designer Pane", true, HelpEventSource.Keyboard, null);

            // Cancel the help event. This will prevent other controls from displaying help keyword that the clicked
            // control doesn't support.
            hevent.Handled = true;

            base.OnHelpRequested(hevent);
        }

        /// <summary>
        /// Handles changes in <see cref="Control.Parent"/>.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> object that contains the event data.</param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            UpdateParentBackColor();
        }

        /// <summary>
        /// Renders this control.
        /// </summary>
        /// <param name="e">A PaintEventArgs object that contains information about the paint event.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // While drawing is suspended, paint messages are dropped. ResumeDrawing invalidates
            // the whole control, so nothing is lost.
            if (suspendDrawingRequests > 0)
            {
                return;
            }

            if (WorkflowUI != null)
            {
                if (DrawBorder)
                {
                    // The border rectangle surrounds the canvas on all sides with BorderThickness.
                    // Example: a canvas at (20, 20) sized 900 by 500 with a 20-pixel border gives
                    // (0, 0, 940, 540).
                    Rectangle border = new Rectangle(WorkflowUI.Left - BorderThickness.Left,
                                                     WorkflowUI.Top - BorderThickness.Top,
                                                     WorkflowUI.Width + BorderThickness.Horizontal,
                                                     WorkflowUI.Height + BorderThickness.Vertical);

                    // Draw the border only inside the client's bounds.
                    DrawingUtil.DrawBorder(e.Graphics, SystemBrushes.AppWorkspace, BorderThickness, border);

                    // Draw a border outside the bounds of the actual workflow canvas
                    e.Graphics.DrawRectangle(
                        Pens.Black,
                        WorkflowUI.Left - 1,
                        WorkflowUI.Top - 1,
                        WorkflowUI.Width + 1,
                        WorkflowUI.Height + 1);

                    // Now, draw a shadow around the entire thing
                    Rectangle shadowBounds = WorkflowUI.Bounds;
                    shadowBounds.Inflate(1, 1);
                    DrawingUtil.DrawShadow(e.Graphics, shadowBounds, 6, 90, RightToLeft == System.Windows.Forms.RightToLeft.Yes);
                }

                // The canvas is drawn after the border and shadow, so it paints over any overlap.
                // The selection rectangle, the arrows and the auto-scroll indicator come after it
                // so they stay on top.
                WorkflowUI.Draw(e.Graphics);

                if (this.DoingDragSelection)
                {
                    Point current = PointToClient(Cursor.Position);
                    Rectangle dragSelectionBounds = this.GetDragSelectionBounds(current);
                    // An alpha of 31 out of 255 gives a light, mostly see-through fill, so the
                    // activities under the selection stay readable.
                    using (Brush backgroundBrush = new SolidBrush(Color.FromArgb(31, Color.CornflowerBlue)))
                    {
                        e.Graphics.FillRectangle(backgroundBrush, dragSelectionBounds);
                    }
                    e.Graphics.DrawRectangle(Pens.CornflowerBlue, dragSelectionBounds);
                }

                edgeScrollArrows.Draw(e.Graphics);
                autoScrollManager.Draw(e.Graphics);
            }
            else // (designerWorkflowUI == null)
            {
                e.Graphics.FillRectangle(SystemBrushes.AppWorkspace, 0, 0, Width, Height);
            }

            // Draw the scroll bar grey area for the non-visible scroll bars
            if (HorizontalScrollBar.IsVisible && VerticalScrollBar.IsVisible)
            {
                e.Graphics.FillRectangle(SystemBrushes.Control, uxVerticalScrollBar.Left, uxHorizontalScrollBar.Top, uxVerticalScrollBar.Width, uxHorizontalScrollBar.Height);
            }
        }

        /// <summary>
        /// Notifies the workflow UI when the mouse moves into the control.
        /// </summary>
        /// <param name="e">An EventArgs that contains no event data.</param>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (this.WorkflowUI is IMouseEventHandler)
            {
                ((IMouseEventHandler)this.WorkflowUI).OnMouseEnter();
            }
        }

        /// <summary>
        /// Handles mouse movement on the workflow designer area.
        /// </summary>
        /// <param name="e">A MouseEventArgs that contains mouse event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Windows can send repeated WM_MOUSEMOVE messages at the same location. Skipping them
            // stops the hover timer from being restarted and avoids repeated work for a mouse that
            // has not moved.
            if (e.Location != previousMouseMoveLocation)
            {
                if (this.PanMode && e.Button == MouseButtons.Left)
                {
                    // SuspendDrawing groups both scroll bar changes into one paint when
                    // ResumeDrawing brings the counter back to zero.
                    SuspendDrawing();
                    if (this.HorizontalScrollBar.IsVisible)
                    {
                        // Panning scrolls against the mouse: in left-to-right mode, dragging right
                        // by 30 pixels lowers the horizontal value by 30, so the content follows
                        // the pointer. Right-to-left mode mirrors the sign because the scroll bar
                        // runs the other way.
                        int offset = (this.RightToLeft == System.Windows.Forms.RightToLeft.No)
                            ? (this.panStartingLocation.X - e.X)
                            : (e.X - this.panStartingLocation.X);
                        // Offsets always start from the values saved on mouse down, not from the
                        // current value, so the pan tracks the whole drag rather than adding up
                        // per-move deltas.
                        this.uxHorizontalScrollBar.ScrollTo(this.panInitialHorzScrollValue + offset);
                    }
                    if (this.VerticalScrollBar.IsVisible)
                    {
                        int offset = this.panStartingLocation.Y - e.Y;
                        this.uxVerticalScrollBar.ScrollTo(this.panInitialVertScrollValue + offset);
                    }
                    ResumeDrawing();
                }
                else if (this.DoingDragSelection)
                {
                    base.Invalidate();
                }
                else if (this.WorkflowUI is IMouseEventHandler)
                {
                    if (this.WorkflowUI is ICanvasUI && !this.PanMode)
                    {
                        // If we're performing a composite operation that may require the user to keep a component within
                        // its container, we want to ensure that the "active" component is not interfered by other
                        // resizable components
                        IActivityUI activity = ((ICanvasUI)WorkflowUI).GetActivityAtPoint(e.Location);
                        foreach (KeyValuePair<IActivityUI, ResizableEdges> keyValue in resizableComponents)
                        {
                            // A registered component stays enabled only when nothing is under the
                            // pointer, when it is the component under the pointer, or when the
                            // component under the pointer is itself registered. Any other
                            // registered component is disabled so it cannot take over a cursor or
                            // resize.
                            if (activity != null && activity != keyValue.Key && !resizableComponents.ContainsKey(activity))
                            {
                                keyValue.Value.Enabled = false;
                            }
                            else
                            {
                                keyValue.Value.Enabled = true;
                            }
                        }
                    }

                    ((IMouseEventHandler)WorkflowUI).OnMouseMove(e.Location);
                }

                if (WorkflowUI is IMouseEventHandler)
                {
                    // Restart the mouse hover timer since it hooverws over the control
                    mouseHoverTimer.Stop();
                    mouseHoverTimer.Start();

                    // The hover location is kept in control coordinates, and MouseHoverTimer_Tick
                    // checks it against ClientBounds.
                    mouseHoverLocation = e.Location;
                }
                previousMouseMoveLocation = e.Location;
            }
        }

        /// <summary>
        /// Overrides OnInvalidated from Control
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);
        }

        /// <summary>
        /// Reset the <see cref="WorkflowUIControl.uxToolTip"/> when mouse leaves the control.
        /// </summary>
        /// <param name="e">An EventArgs that contains no event data.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            Point clientPoint = PointToClient(MousePosition);
            // MouseLeave also fires when the pointer moves onto a child control. The tooltip is
            // hidden only if the pointer really left the control's area.
            if (!new Rectangle(Point.Empty, Size).Contains(clientPoint))
            {
                uxToolTip.HideToolTip();
            }

            if (this.WorkflowUI is IMouseEventHandler)
            {
                ((IMouseEventHandler)WorkflowUI).OnMouseLeave();
            }
        }

        /// <summary>
        /// Handles a single mouse click within the workflow designer control.
        /// </summary>
        /// <param name="e">A MouseEventArgs that contains mouse event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            uxToolTip.HideToolTip();

            // The mouse-down point is stored in scrolled content coordinates. If the view scrolls
            // before mouse up, OnMouseUp and OnMouseDoubleClick subtract the then-current scroll
            // values to get the original point back in client coordinates.
            mouseDownLocation = new Point(e.X + EffectiveHorizontalScrollBarValue, e.Y + EffectiveVerticalScrollBarValue);

            // Clicks on the scroll bars or the corner square fall outside ClientBounds and are not
            // passed to the workflow UI.
            if (this.ClientBounds.Contains(e.Location))
            {
                if (this.PanMode && e.Button == MouseButtons.Left)
                {
                    // panStartingLocation doubles as the "pan in progress" flag. UpdateCursor
                    // shows the closed-hand cursor while it is not Point.Empty, and OnMouseUp
                    // resets it.
                    this.panStartingLocation = e.Location;
                    this.panInitialHorzScrollValue = this.EffectiveHorizontalScrollBarValue;
                    this.panInitialVertScrollValue = this.EffectiveVerticalScrollBarValue;
                    UpdateCursor();
                }
                else if (e.Button == MouseButtons.Left && Control.ModifierKeys.HasFlag(Keys.Shift))
                {
                    this.BeginDragSelection(e.Location);
                }
                else if (this.WorkflowUI is IMouseEventHandler)
                {
                    ((IMouseEventHandler)WorkflowUI).OnMouseDown(e.Location, e.Button);
                }
            }
        }

        /// <summary>
        /// Handles a single mouse click within the workflow designer control.
        /// </summary>
        /// <param name="e">A MouseEventArgs that contains mouse event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (this.DoingDragSelection)
            {
                this.EndDragSelection(e.Location);
            }
            else if (this.WorkflowUI is IMouseEventHandler)
            {
                if (this.PanMode && e.Button == MouseButtons.Left)
                {
                    // In pan mode, a press and release at the same point count as a click. The
                    // click is replayed to the workflow UI as a down/up pair, because OnMouseDown
                    // did not forward it.
                    if (this.panStartingLocation == e.Location)
                    {
                        ((IMouseEventHandler)WorkflowUI).OnMouseDown(e.Location, e.Button);
                        ((IMouseEventHandler)WorkflowUI).OnMouseUp(e.Location, e.Location, e.Button);
                    }
                    this.panStartingLocation = Point.Empty;
                    UpdateCursor();
                }
                else
                {
                    // Example: mouse down at client (50, 40) with horizontal scroll 100 stores
                    // (150, 40). If the view has scrolled to 120 by mouse up, the previous
                    // location becomes (30, 40), the same content point in current client
                    // coordinates.
                    Point previousLocation = new Point(mouseDownLocation.X - EffectiveHorizontalScrollBarValue, mouseDownLocation.Y - EffectiveVerticalScrollBarValue);
                    ((IMouseEventHandler)WorkflowUI).OnMouseUp(e.Location, previousLocation, e.Button);
                }
            }
        }

        /// <summary>
        /// Handles a mouse double-click within the workflow designer control.
        /// </summary>
        /// <param name="e">A MouseEventArgs that contains mouse event data.</param>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.Button == MouseButtons.Left && this.WorkflowUI is IMouseEventHandler)
            {
                Point previousLocation = new Point(mouseDownLocation.X - EffectiveHorizontalScrollBarValue, mouseDownLocation.Y - EffectiveVerticalScrollBarValue);
                // In pan mode, a double-click is forwarded only when it did not move from the
                // mouse-down point, so finishing a pan quickly is not taken as a double-click.
                if (!this.PanMode || previousLocation == e.Location)
                {
                    ((IMouseEventHandler)WorkflowUI).OnMouseDoubleClick(e.Location, e.Button);
                }
            }
        }

        /// <summary>
        /// Raises the MouseWheel event.
        /// </summary>
        /// <param name="e">A MouseEventArgs that contains mouse event data.</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // check to see if the event has been handled already
            if (!((HandledMouseEventArgs)e).Handled)
            {
                // it hasn't seem to matter whether the wheel is scrolled up or down. What matters is how many clicks
                // it has been rotated.  Use this to calculate the sign of the change to make for the scrollbar's value.
                int clickCount = e.Delta / SystemInformation.MouseWheelScrollDelta;
                if (Control.ModifierKeys.HasFlag(Keys.Control) && this.WorkflowUI is ICanvasUI
                    && !((ICanvasUI)this.WorkflowUI).UseCompactLayout)
                {
                    // if the control key is pressed, we intend to zoom in/out
                    decimal zoomLevel = ((ICanvasUI)this.WorkflowUI).ZoomLevel;
                    decimal[] zoomLevels = CanvasUIBase.ZoomLevels;
                    if (clickCount < 0)
                    {
                        // A negative click count moves to the next array entry and a positive one
                        // to the previous entry, so the direction depends on how
                        // CanvasUIBase.ZoomLevels is ordered. A zoom level that is not in the
                        // array, or is already at the end being moved toward, is left unchanged.
                        for (int i = 0; i < zoomLevels.Length - 1; i++)
                        {
                            if (zoomLevels[i] == zoomLevel)
                            {
                                ((ICanvasUI)this.WorkflowUI).ZoomLevel = zoomLevels[i + 1];
                            }
                        }
                    }
                    else
                    {
                        for (int i = 1; i < zoomLevels.Length; i++)
                        {
                            if (zoomLevels[i] == zoomLevel)
                            {
                                ((ICanvasUI)this.WorkflowUI).ZoomLevel = zoomLevels[i - 1];
                            }
                        }
                    }
                    ((HandledMouseEventArgs)e).Handled = true;
                }
                else if (VerticalScrollBar.IsVisible)
                {
                    bool shiftPressed = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);
                    // Shift turns the wheel into horizontal scrolling, but only when both bars are
                    // visible. With only the horizontal bar visible, the branch below scrolls it
                    // without Shift.
                    if (HorizontalScrollBar.IsVisible && shiftPressed)
                    {
                        // Each notch scrolls a tenth of a page. With LargeChange 600 and one notch
                        // away from the user, this scrolls by -60. Multiplying before dividing
                        // keeps precision, so three notches give -180.
                        uxHorizontalScrollBar.Scroll(-clickCount * HorizontalScrollBar.LargeChange / 10);
                        ((HandledMouseEventArgs)e).Handled = true;
                    }
                    else
                    {
                        uxVerticalScrollBar.Scroll(-clickCount * VerticalScrollBar.LargeChange / 10);
                        ((HandledMouseEventArgs)e).Handled = true;
                    }
                }
                else if (HorizontalScrollBar.IsVisible)
                {
                    uxHorizontalScrollBar.Scroll(-clickCount * HorizontalScrollBar.LargeChange / 10);
                    ((HandledMouseEventArgs)e).Handled = true;
                }
            }
        }

        /// <summary>
        /// Processes notifications thrown when focus enters the workflow designer area.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (this.WorkflowUI is IMouseEventHandler)
            {
                ((IMouseEventHandler)WorkflowUI).OnGotFocus();
            }

            // This is a special case for <see cref="IFlowchartCanvasUI" />.  If a new canvas is created not as a result
            // of a in-canvas operation, normally it will grab the focus, and because it's a subclass of
            // WorkflowUIControl, its method <see cref="WorkflowUIControl.OnGotFocus" /> will trigger the behavior to
            // switch the propery viewer to the current workflow canvas.
            if (this.WorkflowUI is IFlowchartCanvasUI)
            {
                // A flowchart canvas that gets focus makes itself the selected control, so the
                // properties viewer follows it.
                DUIManagerBase.Instance.SelectedWorkflowUIControl = this;
            }
        }

        /// <summary>
        /// Processes notifications thrown when focus leaves the workflow designer area.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (this.WorkflowUI is IMouseEventHandler)
            {
                ((IMouseEventHandler)WorkflowUI).OnLostFocus();
                // Update repaints at once, so any focus-dependent drawing disappears as soon as
                // focus leaves.
                Update();
            }
        }

        /// <summary>
        /// Initialize the DragEvent.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            // Drag event coordinates are in screen space, unlike mouse events, so they are
            // converted to client space before being forwarded.
            Point clientPoint = PointToClient(new Point(e.X, e.Y));
            if (this.WorkflowUI is IMouseEventHandler)
            {
                ((IMouseEventHandler)WorkflowUI).OnDragEnter(clientPoint, e.Data);
            }
            // Edge scroll arrows are enabled only between drag enter and drag leave or drop, so
            // they draw and auto-scroll only while something is being dragged over the control.
            edgeScrollArrows.Enabled = true;
            Invalidate();
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            Point clientPoint = PointToClient(new Point(e.X, e.Y));
            if (this.WorkflowUI is IMouseEventHandler)
            {
                // The effect returned by the workflow UI decides the cursor and what arrives later
                // in OnDragDrop's e.Effect.
                e.Effect = ((IMouseEventHandler)WorkflowUI).OnDragOver(clientPoint, e.Data, e.AllowedEffect);
            }

            // Hover counting also requires the workflow UI to handle mouse events; any other UI
            // keeps resetting the counter.
            if (previousDragLoc == clientPoint && this.WorkflowUI is IMouseEventHandler)
            {
                dragHoverCount++;
                // OnDragOver repeats while the pointer is still. More than 15 calls at the same
                // client point raise OnDragHover once; the counters then reset, so a held drag
                // hovers again after another 15 calls.
                if (dragHoverCount > 15) // About 0.8 seconds
                {
                    ((IMouseEventHandler)WorkflowUI).OnDragHover(clientPoint, e.Data);
                    // Setting Point.Empty makes the next DragOver differ from the stored point,
                    // which restarts the count.
                    previousDragLoc = Point.Empty;
                    dragHoverCount = 0;
                }
            }
            else
            {
                previousDragLoc = clientPoint;
                dragHoverCount = 0;
            }
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            if (this.WorkflowUI is IMouseEventHandler)
            {
                ((IMouseEventHandler)WorkflowUI).OnDragLeave();
            }

            edgeScrollArrows.Enabled = false;
            previousDragLoc = Point.Empty;
            dragHoverCount = 0;
            Invalidate();
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            Point clientPoint = PointToClient(new Point(e.X, e.Y));
            if (this.WorkflowUI is IMouseEventHandler)
            {
                ((IMouseEventHandler)WorkflowUI).OnDragDrop(clientPoint, e.Data, e.Effect);
            }

            edgeScrollArrows.Enabled = false;
            previousDragLoc = Point.Empty;
            dragHoverCount = 0;
            Invalidate();
        }

        /// <summary>
        /// Raises the WorkflowUIChanged event.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        protected virtual void OnWorkflowUIChanged(IWorkflowUI oldValue, IWorkflowUI newValue)
        {
            if (WorkflowUIChanged != null)
            {
                WorkflowUIChanged(
                    this,
                    new ChangedEventArgs<IWorkflowUI>(oldValue, newValue));
            }
        }

        /// <summary>
        /// Updates the <see cref="WorkflowUI" /> for the currently selected
        /// <see cref="WorkflowUIDisplayStyle" />.
        /// </summary>
        protected virtual void UpdateWorkflowUI()
        {
            // The new UI must be assigned before the old one is disposed, because the WorkflowUI
            // setter still reads the old UI's state and removes it from Controls.
            IWorkflowUI oldWorkflowUI = this.WorkflowUI;
            // The Code style and a null workflow both leave the control with no UI, so OnPaint
            // only fills the background.
            if ((this.Workflow != null) && (this.Style != WorkflowUIDisplayStyle.Code))
            {
                WorkflowUI = WorkflowSerializer.Instance.CreateWorkflowUI(Workflow, this.Style);
            }
            else
            {
                WorkflowUI = null;
            }
            if (oldWorkflowUI != null)
            {
                oldWorkflowUI.Dispose();
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (this.WorkflowUI is ICustomCommandHandler)
            {
                ((ICustomCommandHandler)this.WorkflowUI).HandleKeyUp(e.KeyData);
            }
        }

        /// <summary>
        /// Processes keys that obtain focus and command keys then passes the keys to the
        /// designer's current active tool.
        /// </summary>
        /// <param name="msg">A command keyboard message.</param>
        /// <param name="keyData">The pressed keys.</param>
        /// <returns>If the key squence has been processed. </returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (WorkflowUI != null)
            {
                // The workflow UI gets command keys first. The built-in Ctrl+arrow scrolling below
                // runs only if it does not handle them.
                if (WorkflowUI is ICustomCommandHandler &&
                    ((ICustomCommandHandler)WorkflowUI).HandleCommandKeyPress(ref msg, keyData))
                {
                    return true;
                }

                // Based on the key code pressed, scroll the workflow.
                switch (keyData)
                {
                    case Keys.Control | Keys.Down:
                        CommandTracker.RecordCommand("WorkflowUI.Scroll.Down", "CommandKey", null);
                        // Ctrl+arrow scrolls half of SmallChange, and Ctrl+PageUp/PageDown half a
                        // page. Integer division rounds toward zero, so a SmallChange of 1 scrolls
                        // by 0.
                        uxVerticalScrollBar.Scroll(VerticalScrollBar.SmallChange / 2);
                        return true;

                    case Keys.Control | Keys.Up:
                        CommandTracker.RecordCommand("WorkflowUI.Scroll.Up", "CommandKey", null);
                        uxVerticalScrollBar.Scroll(-VerticalScrollBar.SmallChange / 2);
                        return true;

                    case Keys.Control | Keys.Left:
                        CommandTracker.RecordCommand("WorkflowUI.Scroll.Left", "CommandKey", null);
                        uxHorizontalScrollBar.Scroll(-HorizontalScrollBar.SmallChange / 2);
                        return true;

                    case Keys.Control | Keys.Right:
                        CommandTracker.RecordCommand("WorkflowUI.Scroll.Right", "CommandKey", null);
                        uxHorizontalScrollBar.Scroll(HorizontalScrollBar.SmallChange / 2);
                        return true;

                    case Keys.Control | Keys.PageUp:
                        CommandTracker.RecordCommand("WorkflowUI.Scroll.PageUp", "CommandKey", null);
                        uxVerticalScrollBar.Scroll(-VerticalScrollBar.LargeChange / 2);
                        return true;

                    case Keys.Control | Keys.PageDown:
                        CommandTracker.RecordCommand("WorkflowUI.Scroll.PageDown", "CommandKey", null);
                        uxVerticalScrollBar.Scroll(VerticalScrollBar.LargeChange / 2);
                        return true;

                    case Keys.Control | Keys.Home:
                        CommandTracker.RecordCommand("WorkflowUI.Scroll.Home", "CommandKey", null);
                        // Ctrl+Home and Ctrl+End move only the vertical bar, to the top and the
                        // last valid scroll position.
                        uxVerticalScrollBar.ScrollTo(0);
                        return true;

                    case Keys.Control | Keys.End:
                        CommandTracker.RecordCommand("WorkflowUI.Scroll.End", "CommandKey", null);
                        uxVerticalScrollBar.ScrollTo(VerticalScrollBar.MaximumScrollValue);
                        return true;

                    default:
                        // no-op
                        break;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (WorkflowUI != null)
            {
                if (WorkflowUI is ICustomCommandHandler &&
                    ((ICustomCommandHandler)WorkflowUI).HandleDialogKeyPress(keyData))
                {
                    return true;
                }

                switch (keyData)
                {
                    case Keys.Apps:
                    case Keys.Apps | Keys.Alt:
                    case Keys.F10 | Keys.Shift:
                        if (WorkflowUI.SelectionManager != null)
                        {
                            IActivityUI activity = WorkflowUI.SelectionManager.SelectionFocus;
                            if (activity != null)
                            {
                                // Menus opened from the keyboard appear at the center of the
                                // focused activity, since there is no mouse location to use.
                                System.Drawing.Point loc = new Point(activity.Left + (activity.Width / 2), activity.Top + (activity.Height / 2));
                                ShowContextMenu(loc, activity);
                            }
                        }
                        // Break lets the key also reach base.ProcessDialogKey after the menu has
                        // been shown.
                        break;

                    default:
                        break;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        #endregion ----------------

        #region Designer pane actions

        /// <summary>
        /// Performs initial handling for the flow chart region.
        /// </summary>
        /// <param name="initialPoint">The initial <see cref="Point" /> where the selection began.</param>
        /// <remarks>This method sets up the initial point of the selection region.</remarks>
        protected void BeginDragSelection(Point initialPoint)
        {
            this.dragSelectionOrigin = initialPoint;
        }

        /// <summary>
        /// After a selection in a designer pane, selects the activities that intersect the selected area. A
        /// <see cref="ICompositeActivityUI"/> whose bounds enclose the whole selected area is not selected.
        /// </summary>
        /// <param name="endPoint">The final <see cref="Point" /> where the selection ended.</param>
        protected void EndDragSelection(Point endPoint)
        {
            // A zero width or zero height, such as a Shift+click without dragging, leaves the
            // current selection as it is. The origin is still cleared below.
            Rectangle dragSelectionBounds = this.GetDragSelectionBounds(endPoint);
            if (dragSelectionBounds.Height > 0 && dragSelectionBounds.Width > 0)
            {
                List<IActivityUI> selectedActivities = new List<IActivityUI>();
                foreach (IActivityUI activity in this.WorkflowUI.GetAllActivities())
                {
                    Rectangle bounds = activity.Bounds;
                    // A composite that fully contains the selection rectangle is skipped, so
                    // dragging inside a container selects its children and not the container.
                    // Activities hidden under a collapsed ancestor are never selected.
                    if ((!(activity is ICompositeActivityUI) || !bounds.Contains(dragSelectionBounds)) &&
                        bounds.IntersectsWith(dragSelectionBounds) && !activity.IsAncestorCollapsed)
                    {
                        selectedActivities.Add(activity);
                    }
                }

                this.WorkflowUI.SelectionManager.SelectActivities(selectedActivities.AsReadOnly(), null);
                this.Invalidate();
            }

            this.dragSelectionOrigin = null;
        }

        /// <summary>
        /// Gets the current selection region using the selection's origin (from the point when
        /// <see cref="BeginDragSelection(Point)" /> is called).
        /// </summary>
        /// <param name="current">The current point within this control where the selection currently
        /// is.</param>
        /// <returns>The <see cref="Rectangle" /> that represents the selection bounds.</returns>
        protected Rectangle GetDragSelectionBounds(Point current)
        {
            // The cast throws if no drag selection is in progress, so callers must check
            // DoingDragSelection first.
            Point origin = (Point)this.dragSelectionOrigin;
            // The result is normalized for any drag direction. Example: origin (200, 50) and
            // current (120, 90) give (120, 50, 80, 40).
            int left = Math.Min(origin.X, current.X);
            int top = Math.Min(origin.Y, current.Y);
            int width = Math.Max(origin.X, current.X) - left;
            int height = Math.Max(origin.Y, current.Y) - top;
            return new Rectangle(left, top, width, height);
        }

        #endregion

        #region Private methods ----------------

        private void VerticalScrollBar_Scrolled(object sender, ScrollEventArgs e)
        {
            // Moving the UI by the scroll delta, not by the absolute value, keeps it in step with
            // UpdateLayout. Example: scrolling from 40 to 100 moves Top up by 60.
            WorkflowUI.Top -= e.NewValue - e.OldValue;
            Invalidate();
            // If suspendDrawingRequests does not equal 0, then the action (Invalidate) will be
            // performed on the next ResumeDrawing()
            if (suspendDrawingRequests == 0)
            {
                Update();
            }
            // Tooltips are positioned for the old scroll position, so they are hidden on every
            // scroll.
            HideToolTip();
            if (this.ViewableRegionChangedInternal != null)
            {
                this.ViewableRegionChangedInternal(this, EventArgs.Empty);
            }
        }

        private void HorizontalScrollBar_Scrolled(object sender, ScrollEventArgs e)
        {
            if (RightToLeft == System.Windows.Forms.RightToLeft.No)
            {
                // In left-to-right mode, a larger value moves the canvas left. Right-to-left mode
                // reverses this to match the mirrored origin used in UpdateLayout.
                WorkflowUI.Left -= e.NewValue - e.OldValue;
            }
            else
            {
                WorkflowUI.Left += e.NewValue - e.OldValue;
            }

            Invalidate();
            // If suspendDrawingRequests does not equal 0, then the action (Invalidate) will be
            // performed on the next ResumeDrawing()
            if (suspendDrawingRequests == 0)
            {
                Update();
            }
            HideToolTip();
            if (this.ViewableRegionChangedInternal != null)
            {
                this.ViewableRegionChangedInternal(this, EventArgs.Empty);
            }
        }

        private void VerticalScrollBar_VisibleChanged(object sender, EventArgs e)
        {
        }

        private void HorizontalScrollBar_VisibleChanged(object sender, EventArgs e)
        {
        }

        private void UpdateScrollBars()
        {
            // If the client control has nonzero width and height, then scroll bars may need to be drawn,
            // otherwise, suppress drawing the scroll bars entirely.
            int width = this.Width;
            int height = this.Height;
            IWorkflowUI workflowUI = this.WorkflowUI;
            // Scroll bars are hidden when the control has no area, when there is no UI, or when
            // the UI does its own scrolling (NeedsContainerScrollBars is false).
            if (width == 0 || height == 0 || workflowUI == null || !workflowUI.NeedsContainerScrollBars)
            {
                this.uxVerticalScrollBar.Visible = false;
                this.uxHorizontalScrollBar.Visible = false;
                return;
            }

            //Calculate the max bounds of the entire workflow designer area
            int maxWidth = workflowUI.Width + (this.DrawBorder ? this.BorderThickness.Horizontal : 0);
            int maxHeight = workflowUI.Height + (this.DrawBorder ? this.BorderThickness.Vertical : 0);

            //Determine whether scroll bars are necessary
            bool horzScroll = (maxWidth > width);
            bool vertScroll = (maxHeight > height);

            //Once the scroll bar is added, the layout changes so we may need to change the
            //visibility of the other scroll bar.
            if (horzScroll)
            {
                vertScroll = (maxHeight > (height - this.uxHorizontalScrollBar.Height));
            }

            if (vertScroll)
            {
                horzScroll = (maxWidth > (width - this.uxVerticalScrollBar.Width));
            }

            //Calculate the max dimensions that scroll bars are allowed.
            base.SuspendLayout();
            this.uxHorizontalScrollBar.Width = width - (vertScroll ? this.uxVerticalScrollBar.Width : 0);
            this.uxVerticalScrollBar.Height = height - (horzScroll ? this.uxHorizontalScrollBar.Height : 0);
            // LargeChange is set to the visible length, so one page equals the visible area. The
            // wheel and Ctrl+PageUp/PageDown scroll by fractions of it.
            this.uxHorizontalScrollBar.LargeChange = width - (vertScroll ? this.uxVerticalScrollBar.Width : 0);
            this.uxVerticalScrollBar.LargeChange = height - (horzScroll ? this.uxHorizontalScrollBar.Height : 0);
            // Maximum is the last valid pixel index, so content of 940 pixels gives a Maximum of
            // 939.
            this.uxHorizontalScrollBar.Maximum = maxWidth - 1;
            this.uxVerticalScrollBar.Maximum = maxHeight - 1;

            //The scroll bar max may decrease so we need to verify that the scrollbar left is valid.
            if (horzScroll)
            {
                // When the content shrinks, the current value is clamped down so the view does not
                // point past the end of the canvas.
                this.uxHorizontalScrollBar.Value = Math.Min(this.uxHorizontalScrollBar.Value, this.uxHorizontalScrollBar.MaximumScrollValue);
            }

            //The scroll bar max may decrease so we need to verify that the scrollbar top is valid.
            if (vertScroll)
            {
                this.uxVerticalScrollBar.Value = Math.Min(this.uxVerticalScrollBar.Value, this.uxVerticalScrollBar.MaximumScrollValue);
            }

            //Set visible property as opposed to visible method to prevent OnPaint event firing too many times.
            this.uxHorizontalScrollBar.Visible = horzScroll;
            this.uxVerticalScrollBar.Visible = vertScroll;
            base.ResumeLayout();
        }

        private void ToolTip_ShowingToolTip(object sender, ToolTipEx.ShowingToolTipEventArgs e)
        {
            // Whenever a component in the Workflow Script Designer is a child of another component (resizable
            // relationship or other), and the context menu is shown, the Resizable Component interferes with the context
            // menu floating above it. Thus, to fix this, we should just make sure that the context menu is not visible
            // to begin with, and the Resizable component tooltips shouldn't be an issue.
            if (ContextMenu.Visible || MouseButtons != MouseButtons.None || !ShowToolTips ||
                !ClientBounds.Contains(e.Position))
            {
                e.Cancel = true;
            }
            else if (WorkflowUI != null)
            {
                WorkflowUI.OnShowingToolTip(e);
            }
        }

        /// <summary>
        /// Provides the setup for the context menu strip. While most items directly correspond to an action of an
        /// object being referenced, there is a special grouping of items which determine the appearance of the
        /// descriptions on selected activities or on all activities. This cannot be confused with regular properties
        /// of the activities.
        /// </summary>
        /// <param name="sender">The object which raised this event.</param>
        /// <param name="e">The properties of the action being triggered, and whether to cancel it.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Review #447, 8.0")]
        private void ContextMenu_Opening(object sender, CancelEventArgs e)
        {
            // activity can be a IActivityUI object, or a IWorkflowUI object.
            IActivityUI activity = uxContextMenu.Tag as IActivityUI;
            bool isWorkflow = activity is IWorkflowUI;
            bool isSupportsEditMenu = WorkflowUI is ISupportEditMenu;
            bool useCompactLayout = (WorkflowUI is ISupportCompactLayout && ((ISupportCompactLayout)WorkflowUI).UseCompactLayout);

            uxEdit.Enabled = (!isWorkflow) && !activity.ReadOnly;
            uxEdit.Visible = (!isWorkflow);

            uxUndo.Enabled = isSupportsEditMenu && ((ISupportEditMenu)WorkflowUI).CanUndo();
            uxUndo.Visible = isSupportsEditMenu;

            uxRedo.Enabled = isSupportsEditMenu && ((ISupportEditMenu)WorkflowUI).CanRedo();
            uxRedo.Visible = isSupportsEditMenu;

            uxSeparator.Visible = (isWorkflow) ? false : isSupportsEditMenu;

            uxCut.Enabled = isSupportsEditMenu && ((ISupportEditMenu)WorkflowUI).CanCut();
            uxCut.Visible = isSupportsEditMenu && !isWorkflow;

            uxCopy.Enabled = isSupportsEditMenu && ((ISupportEditMenu)WorkflowUI).CanCopy();
            uxCopy.Visible = isSupportsEditMenu && !isWorkflow;

            uxPaste.Enabled = isSupportsEditMenu && WorkflowUI.CanPaste(this.uxContextMenu.Bounds.Location);
            uxPaste.Visible = isSupportsEditMenu;

            uxDelete.Enabled = isSupportsEditMenu && ((ISupportEditMenu)WorkflowUI).CanDelete();
            uxDelete.Visible = isSupportsEditMenu && !isWorkflow;

            // Determine if the workflow or the activity is read-only to determine if the menu should be shown.
            uxOpenWorkflow.Visible = (WorkflowUI is ICanvasUI && workflowUI.ReadOnly);
            uxOpenSeparator.Visible = (WorkflowUI is ICanvasUI && workflowUI.ReadOnly);


            uxEditSeparator.Visible = isSupportsEditMenu;

            bool showEnable = !isWorkflow;
            uxEnable.Enabled = (showEnable) && !activity.ReadOnly;
            uxEnable.Visible = showEnable;
            if (showEnable)
            {
                // The item text changes with the current state, so one item both enables and
                // disables.
                uxEnable.Text = (activity.Activity.Enabled)
                    ? CommonWorkflowStrings.Action_Disable
                    : CommonWorkflowStrings.Action_Enable;
                // The tag stores whether the activity was enabled when the menu opened. The click
                // handler reads it as "disable" and sends its inverse.
                uxEnable.Tag = activity.Activity.Enabled;
            }

            bool showCollapse = activity is ICompositeActivityUI && !isWorkflow;
            uxCollapse.Enabled = showCollapse;
            uxCollapse.Visible = showCollapse;
            if (showCollapse)
            {
                bool shouldExpand = ((ICompositeActivityUI)activity).IsExpanded;
                // An expanded composite offers Collapse and a collapsed one offers Expand. The
                // click handler reads the text back to decide which.
                uxCollapse.Text = (shouldExpand)
                    ? CommonWorkflowStrings.Action_Collapse
                    : CommonWorkflowStrings.Action_Expand;

                uxCollapse.Image = (shouldExpand)
                    ? contextMenuCollapseImage
                    : contextMenuExpandImage;
            }

            // Add branch is offered for a composite that has a default child type, or else for any
            // activity whose parent has one, so the new branch becomes a sibling.
            bool canAddBranch = (activity is ICompositeActivityUI) && ((ICompositeActivityProxyEx)activity.Activity).DefaultChildType != null;
            if (!canAddBranch)
            {
                ICompositeActivityUI parent = activity.Parent;
                canAddBranch = parent != null && ((ICompositeActivityProxyEx)parent.Activity).DefaultChildType != null;
            }

            UpdateCategoriesContextMenuItem();

            uxAddBranch.Enabled = (activity.ReadOnly) ? false : canAddBranch;
            // Add branch stays visible even for read-only activities.
            uxAddBranch.Visible = canAddBranch; // Need to show this even when read-only so that we can navigate up.
            uxCompositeSeparator.Visible = (showEnable || showCollapse || canAddBranch);

            uxForThisActivityLabel.Text = isWorkflow ? Resources.ForThisWorkflow : Resources.ForThisActivity;

            uxDescriptionOptions.Enabled = WorkflowUI is ICanvasUI && !useCompactLayout && !(WorkflowUI is IFlowchartCanvasUI);
            uxDescriptionOptions.Visible = WorkflowUI is ICanvasUI && !useCompactLayout && !(WorkflowUI is IFlowchartCanvasUI);

            // NOTE: we only evaluate the option for the activity *actually* clicked.
            ActivityDescription description = activity.Activity.Description;
            // "Default" means neither flag is set on the activity. Its state then comes from the
            // canvas defaults, so none of the explicit items is checked.
            bool usingDefault = description.ShowDescription == null && description.ShowSummary == null; // default condition

            // Only the activity that was clicked is used to set the check marks, even when several
            // activities are selected.
            uxShowDescription.Checked = !usingDefault && activity.ShowDescription;
            uxShowSummary.Checked = !usingDefault && activity.ShowSummary;
            uxShowDefault.Checked = usingDefault;

            if (WorkflowUI is ICanvasUI)
            {
                uxShowDescriptions.Checked = ((ICanvasUI)WorkflowUI).ShowActivityDescriptionsByDefault;
                uxShowSummaries.Checked = ((ICanvasUI)WorkflowUI).ShowActivitySummariesByDefault;
            }

            if (WorkflowUI is ICanvasUI)
            {
                int? maxWidth = ((ICanvasUI)WorkflowUI).MaxDescriptionWidth;
                // Only the exact preset widths get a check mark, so a custom width shows none of
                // the options checked.
                uxWidthDefault.Checked = (maxWidth == null);                                    // No custom value specified, use the default
                uxWidthNarrow.Checked = (maxWidth == 100);
                uxWidthNormal.Checked = (maxWidth == 200);
                uxWidthWide.Checked = (maxWidth == 300);
                uxWidthVeryWide.Checked = (maxWidth == 500);
                uxWidthUnlimited.Checked = (maxWidth == int.MaxValue);

                // Since the default option contains another string, it is necessary to set its text here dynamically
                string maxWidthString = (WFSettings.Current.DefaultMaxDescriptionSummaryWidth == int.MaxValue)
                    ? Resources.MaxDescriptionWidth_Unlimited
                    : WFSettings.Current.DefaultMaxDescriptionSummaryWidth.ToString();
                uxWidthDefault.Text = String.Format(Resources.MaxDescriptionWidth_DefaultFormat, maxWidthString);
            }

            uxDescriptionSeparator.Visible = WorkflowUI is ICanvasUI && !useCompactLayout && !(WorkflowUI is IFlowchartCanvasUI);

            uxViewOptions.Enabled = true;
            uxViewOptions.Visible = true;
            uxUsePanTool.Visible = !PanMode;
            uxUsePanTool.Enabled = !PanMode;
            uxUseSelectionTool.Visible = PanMode;
            uxUseSelectionTool.Enabled = PanMode;

            // The view-as-tree item is always hidden and disabled here; its text is still updated
            // for the current style.
            bool visible = false;
            uxViewAsTree.Visible = visible;
            uxViewAsTree.Enabled = visible;
            uxViewAsTree.Text = (Style == WorkflowUIDisplayStyle.Canvas) ? Resources.ViewAsTree : Resources.ViewAsCanvas;
            uxUseCompactLayout.Visible = WorkflowUI is ISupportCompactLayout && !(WorkflowUI is IFlowchartCanvasUI);
            uxUseCompactLayout.Enabled = WorkflowUI is ISupportCompactLayout && !(WorkflowUI is IFlowchartCanvasUI);
            uxUseCompactLayout.Checked = useCompactLayout;

            uxZoom.Enabled = WorkflowUI is ICanvasUI && !useCompactLayout;
            uxZoom.Visible = WorkflowUI is ICanvasUI && !useCompactLayout;
            if (WorkflowUI is ICanvasUI)
            {
                decimal zoomValue = ((ICanvasUI)WorkflowUI).ZoomLevel;
                uxZoom25.Checked = (zoomValue == .25m);
                uxZoom50.Checked = (zoomValue == .5m);
                uxZoom75.Checked = (zoomValue == .75m);
                uxZoom100.Checked = (zoomValue == 1);
                uxZoom200.Checked = (zoomValue == 2);
            }

            uxViewSeparator.Visible = true;
            uxOptions.Enabled = true;
            uxOptions.Visible = true;
            uxHelp.Enabled = true;
            uxHelp.Visible = true;

            // ask the context menu for this object first
            if (WorkflowUI is ICustomCommandHandler)
            {
                ((ICustomCommandHandler)WorkflowUI).HandleContextMenuOpening(uxContextMenu, activity, e);
            }

            // then ask the activity (allow the canvas to over-ride some of this by letting it go first)
            if (activity is ICustomCommandHandler)
            {
                ((ICustomCommandHandler)activity).HandleContextMenuOpening(uxContextMenu, activity, e);
            }
        }

        private void UpdateCategoriesContextMenuItem()
        {
            // The category switch is shown only when the properties viewer has more than one
            // category.
            bool needDropDownMenu = (DUIManagerBase.Instance.PropertiesViewer != null) && (DUIManagerBase.Instance.PropertiesViewer.Categories != null)
                && (DUIManagerBase.Instance.PropertiesViewer.Categories.Count > 1);
            // Since the dropdown menu is dynamic, it is necessary to clear any related event handlers or menu items
            // before clearing the dropdown list.
            for (int i = 0; i < uxSwitchPropertiesPaneCategory.DropDownItems.Count; i++)
            {
                // Disposing an item also removes it from DropDownItems, so the index is stepped
                // back to read the next item, which has moved into this slot.
                ToolStripItem toolStripItem = uxSwitchPropertiesPaneCategory.DropDownItems[i];
                if (toolStripItem != null)
                {
                    toolStripItem.Click -= OnClickSwitchCategoryItem;
                    toolStripItem.Dispose();
                    i--;
                }
            }
            uxSwitchPropertiesPaneCategory.DropDownItems.Clear();
            uxSwitchPropertiesPaneCategory.Visible = needDropDownMenu;

            if (needDropDownMenu)
            {
                foreach (string category in DUIManagerBase.Instance.PropertiesViewer.Categories)
                {
                    ToolStripItem toolStripItem = uxSwitchPropertiesPaneCategory.DropDownItems.Add(category);
                    toolStripItem.Click += OnClickSwitchCategoryItem;
                    ((ToolStripMenuItem)toolStripItem).Checked = toolStripItem is ToolStripMenuItem
                        && string.Compare(toolStripItem.Text, DUIManagerBase.Instance.PropertiesViewer.ActiveCategory) == 0;
                }
            }
        }

        private void OnClickSwitchCategoryItem(object sender, EventArgs e)
        {
            if (sender is ToolStripItem)
            {
                DUIManagerBase.Instance.PropertiesViewer.ActiveCategory = ((ToolStripItem)sender).Text;
            }
        }

        private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // activity can be a IActivityUI object, or a IWorkflowUI object.
            IActivityUI activity = uxContextMenu.Tag as IActivityUI;

            // see if the WorkflowUI handles it; if so, do not continue
            if (WorkflowUI is ICustomCommandHandler && ((ICustomCommandHandler)WorkflowUI).HandleContextMenuItemClicked(uxContextMenu, activity, e.ClickedItem))
            {
                return;
            }
            // ask the activity to handle them...
            else if (activity != WorkflowUI && activity is ICustomCommandHandler && ((ICustomCommandHandler)activity).HandleContextMenuItemClicked(uxContextMenu, activity, e.ClickedItem))
            {
                return;
            }
            else if (e.ClickedItem == uxEdit)
            {
                CommandTracker.RecordCommand("WorkflowUI.Edit", "ContextMenu", null);
                DUIManagerBase.Instance.EditDefaultProperty();
            }
            else if (e.ClickedItem == uxUndo)
            {
                CommandTracker.RecordCommand("WorkflowUI.Undo", "ContextMenu", null);
                ((ISupportEditMenu)WorkflowUI).Undo();
            }
            else if (e.ClickedItem == uxRedo)
            {
                CommandTracker.RecordCommand("WorkflowUI.Redo", "ContextMenu", null);
                ((ISupportEditMenu)WorkflowUI).Redo();
            }
            else if (e.ClickedItem == uxCut)
            {
                CommandTracker.RecordCommand("WorkflowUI.Cut", "ContextMenu", null);
                ((ISupportEditMenu)WorkflowUI).Cut();
            }
            else if (e.ClickedItem == uxCopy)
            {
                CommandTracker.RecordCommand("WorkflowUI.Copy", "ContextMenu", null);
                ((ISupportEditMenu)WorkflowUI).Copy();
            }
            else if (e.ClickedItem == uxPaste)
            {
                CommandTracker.RecordCommand("WorkflowUI.Paste", "ContextMenu", null);
                WorkflowUI.Paste(this.PointToClient(this.uxContextMenu.Bounds.Location));
            }
            else if (e.ClickedItem == uxDelete)
            {
                CommandTracker.RecordCommand("WorkflowUI.Delete", "ContextMenu", null);
                ((ISupportEditMenu)WorkflowUI).Delete();
            }
            else if (e.ClickedItem == uxCollapse)
            {
                CommandTracker.RecordCommand("WorkflowUI.ToggleCollapse", "ContextMenu", null);
                // The direction comes from the text set in ContextMenu_Opening, so the text and
                // the handler must use the same resource strings.
                bool expand = e.ClickedItem.Text == CommonWorkflowStrings.Action_Expand;
                // With a selection manager, the action applies to all selected composites, not
                // only the one that was clicked.
                if (WorkflowUI.SelectionManager != null)
                {
                    ReadOnlyCollection<ICompositeActivityUI> compositeActivities = WorkflowUIUtil.GetCompositeUIs(WorkflowUI.SelectionManager.SelectedActivities);
                    WorkflowUI.ExpandCollapseActivities(compositeActivities, expand);
                }
                else
                {
                    WorkflowUI.ExpandCollapseActivity((ICompositeActivityUI)activity, expand);
                }
            }
            else if (e.ClickedItem == uxEnable)
            {
                CommandTracker.RecordCommand("WorkflowUI.ToggleEnable", "ContextMenu", null);
                // Tag is true when the activity was enabled, so the new state is !disable. For a
                // multi-selection, all activities follow the clicked activity's old state.
                bool disable = (bool)e.ClickedItem.Tag;
                if (WorkflowUI.SelectionManager != null)
                {

                    ReadOnlyCollection<IActivityProxyEx> activitieProxies = WorkflowUIUtil.GetActivities(WorkflowUI.SelectionManager.SelectedActivities);

                    this.Workflow.EnableDisableActivities(activitieProxies, !disable);
                }
                else
                {
                    this.Workflow.EnableDisableActivity(activity.Activity, !disable);
                }
            }
            else if (e.ClickedItem == uxAddBranch)
            {
                ICompositeActivityProxyEx parent = null;
                try
                {
                    CommandTracker.RecordCommand("WorkflowUI.AddBranch", "ContextMenu", null);
                    // The new child goes under the clicked composite when that composite has a
                    // default child type, and otherwise under its parent, matching the check in
                    // ContextMenu_Opening.
                    if (activity is ICompositeActivityUI && ((ICompositeActivityProxyEx)activity.Activity).DefaultChildType != null)
                    {
                        parent = (ICompositeActivityProxyEx)activity.Activity;
                    }
                    else // Go up a level to add it as a sibling
                    {
                        parent = activity.Activity.Parent;
                    }

                    // Now, create the new activity..
                    IActivityProxyEx child = null;
                    if (parent != null && parent.DefaultChildType != null)
                    {
                        child = WorkflowUI.Workflow.CreateActivity(parent.DefaultChildType);
                    }
                    if (child != null)
                    {
                        WorkflowUI.Workflow.AddActivity(parent, child, -1, WorkflowProcessorOptions.None);

                        // Make sure it's unique before doing anything...
                        child.DisplayName = child.UniquifyName(child.DisplayName);
                        if (WorkflowUI.SelectionManager != null)
                        {
                            WorkflowUI.SelectionManager.SelectActivity(child, true);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // The error includes the parent's default child type name when a parent was
                    // found, and an empty string otherwise.
                    Exception ex = WER.NewException(
                        348,
                        exception,
                        parent != null ? parent.DefaultChildType.FullName : string.Empty);
                    BaseProject.ShowErrorMessage(ex);
                }
            }
            else if (e.ClickedItem == uxZoom25)
            {
                ((ICanvasUI)WorkflowUI).ZoomLevel = .25m;
            }
            else if (e.ClickedItem == uxZoom50)
            {
                ((ICanvasUI)WorkflowUI).ZoomLevel = .5m;
            }
            else if (e.ClickedItem == uxZoom75)
            {
                ((ICanvasUI)WorkflowUI).ZoomLevel = .75m;
            }
            else if (e.ClickedItem == uxZoom100)
            {
                ((ICanvasUI)WorkflowUI).ZoomLevel = 1;
            }
            else if (e.ClickedItem == uxZoom200)
            {
                ((ICanvasUI)WorkflowUI).ZoomLevel = 2;
            }
            else if (e.ClickedItem == uxUsePanTool)
            {
                CommandTracker.RecordCommand("WorkflowUI.UsePanTool", "ContextMenu", null);
                this.PanMode = true;
            }
            else if (e.ClickedItem == uxUseSelectionTool)
            {
                CommandTracker.RecordCommand("WorkflowUI.SelectionTool", "ContextMenu", null);
                this.PanMode = false;
            }
            else if (e.ClickedItem == uxUseCompactLayout)
            {
                CommandTracker.RecordCommand("WorkflowUI.UseCompactLayout", "ContextMenu", null);
                ((ISupportCompactLayout)WorkflowUI).UseCompactLayout = !((ISupportCompactLayout)WorkflowUI).UseCompactLayout;
            }
            else if (e.ClickedItem == uxShowDescriptions)
            {
                CommandTracker.RecordCommand("WorkflowUI.DescriptionStyle.Description", "ContextMenu", null);
                ICanvasUI canvasUI = (ICanvasUI)WorkflowUI;
                canvasUI.ShowActivityDescriptionsByDefault = !canvasUI.ShowActivityDescriptionsByDefault;
            }
            else if (e.ClickedItem == uxShowSummaries)
            {
                CommandTracker.RecordCommand("WorkflowUI.DescriptionStyle.Summary", "ContextMenu", null);
                ICanvasUI canvasUI = (ICanvasUI)WorkflowUI;
                canvasUI.ShowActivitySummariesByDefault = !canvasUI.ShowActivitySummariesByDefault;
            }
            else if (e.ClickedItem == uxShowResetAll)
            {
                CommandTracker.RecordCommand("WorkflowUI.DescriptionStyle.Reset", "ContextMenu", null);
                // Layout is suspended so that resetting every activity causes one relayout at
                // ResumeLayout, not one per activity.
                WorkflowUI.SuspendLayout(true);

                // NOTE: we no longer rest these options, as it is documented that the description/summary
                // values now *only* reset the individual values on activities, and so we don't want to
                // unnecessarily change the canvas defaults.

                // actually do the reset
                foreach (IActivityUI activityUI in WorkflowUI.GetAllActivities())
                {
                    ActivityDescription description = activityUI.Activity.Description;
                    bool showDescription = activityUI.ShowDescription;
                    bool showSummary = activityUI.ShowSummary;

                    // An update is raised only when clearing the override changes what the
                    // activity actually shows, which avoids needless repaints.
                    if (description.ShowDescription != null)
                    {
                        description.ShowDescription = null;
                        if (showDescription != activityUI.ShowDescription)
                        {
                            activityUI.Update("ShowDescriptionChanged");
                        }
                    }
                    if (description.ShowSummary != null)
                    {
                        description.ShowSummary = null;
                        if (showSummary != activityUI.ShowSummary)
                        {
                            activityUI.Update("ShowSummaryChanged");
                        }
                    }
                }

                WorkflowUI.ResumeLayout(true, false);
            }
            else if (e.ClickedItem == uxWidthDefault)
            {
                CommandTracker.RecordCommand("WorkflowUI.DescriptionWidth.Default", "ContextMenu", null);
                ((ICanvasUI)WorkflowUI).MaxDescriptionWidth = null;
            }
            else if (e.ClickedItem == uxWidthNarrow)
            {
                CommandTracker.RecordCommand("WorkflowUI.DescriptionWidth.Narrow", "ContextMenu", null);
                ((ICanvasUI)WorkflowUI).MaxDescriptionWidth = 100;
            }
            else if (e.ClickedItem == uxWidthNormal)
            {
                CommandTracker.RecordCommand("WorkflowUI.DescriptionWidth.Normal", "ContextMenu", null);
                ((ICanvasUI)WorkflowUI).MaxDescriptionWidth = 200;
            }
            else if (e.ClickedItem == uxWidthWide)
            {
                CommandTracker.RecordCommand("WorkflowUI.DescriptionWidth.Wide", "ContextMenu", null);
                ((ICanvasUI)WorkflowUI).MaxDescriptionWidth = 300;
            }
            else if (e.ClickedItem == uxWidthVeryWide)
            {
                CommandTracker.RecordCommand("WorkflowUI.DescriptionWidth.VeryWide", "ContextMenu", null);
                ((ICanvasUI)WorkflowUI).MaxDescriptionWidth = 500;
            }
            else if (e.ClickedItem == uxWidthUnlimited)
            {
                CommandTracker.RecordCommand("WorkflowUI.DescriptionWidth.Unlimited", "ContextMenu", null);
                ((ICanvasUI)WorkflowUI).MaxDescriptionWidth = int.MaxValue;
            }
            else if (e.ClickedItem == uxShowDescription)
            {
                CommandTracker.RecordCommand("WorkflowUI.ToggleDescription", "ContextMenu", null);
                ActivityDescription targetDescription = activity.Activity.Description;
                // The toggle is based on the clicked activity. Example: a clicked activity in
                // default state gives usingDefault true and showDescription false, so every
                // selected activity gets ShowDescription = true and ShowSummary = false.
                bool usingDefault = targetDescription.ShowDescription == null && targetDescription.ShowSummary == null;
                bool showDescription = !usingDefault && activity.ShowDescription;

                foreach (IActivityUI selectedActivity in (WorkflowUI.SelectionManager.SelectedActivities))
                {
                    ActivityDescription description = selectedActivity.Activity.Description;

                    // Annotations are creepy: we respect activities defaults, unless, of course, they've been already set.
                    // So, we have to set the defaults (if the defaults are to be ignored) and appropriate values
                    // for ShowSummary as we go along.

                    if (usingDefault)
                    {
                        // Summary also goes to false.
                        description.ShowSummary = false;
                    }

                    description.ShowDescription = !showDescription;
                    selectedActivity.Update("ShowDescriptionChanged");
                }
            }
            else if (e.ClickedItem == uxShowSummary)
            {
                CommandTracker.RecordCommand("WorkflowUI.ToggleSummary", "ContextMenu", null);
                ActivityDescription targetDescription = activity.Activity.Description;
                bool usingDefault = targetDescription.ShowDescription == null && targetDescription.ShowSummary == null;
                // Summary toggling works like the description case: the clicked activity decides,
                // and in default state the description is set to false.
                bool showSummary = !usingDefault && activity.ShowSummary;

                foreach (IActivityUI activityUI in (WorkflowUI.SelectionManager.SelectedActivities))
                {
                    ActivityDescription description = activityUI.Activity.Description;

                    // Annotations are creepy: we respect activities defaults, unless, of course, they've been already set.
                    // So, we have to set the defaults (if the defaults are to be ignored) and appropriate values
                    // for ShowSummary as we go along.

                    description.ShowSummary = !showSummary;
                    if (usingDefault)
                    {
                        // Description goes to false.
                        description.ShowDescription = false;
                    }

                    activityUI.Update("ShowSummaryChanged");
                }
            }
            else if (e.ClickedItem == uxShowDefault)
            {
                ActivityDescription targetDescription = activity.Activity.Description;
                bool anyDescription = targetDescription.ShowDescription != null;
                bool anySummary = targetDescription.ShowSummary != null;

                foreach (IActivityUI activityUI in (WorkflowUI.SelectionManager.SelectedActivities))
                {
                    ActivityDescription description = activityUI.Activity.Description;
                    bool showDescription = activityUI.ShowDescription;
                    bool showSummary = activityUI.ShowSummary;

                    // When the clicked activity has no overrides, "default" is applied as explicit
                    // false values; as the comment below says, null would let the canvas override
                    // win.
                    if (!anyDescription && !anySummary)
                    {
                        // We should set any to false instead of "null" since canvas.ViewOverride has
                        // a higher precedence.
                        description.ShowDescription = false;
                        description.ShowSummary = false;
                        if (showDescription)
                        {
                            activityUI.Update("ShowDescriptionChanged");
                        }

                        if (showSummary)
                        {
                            activityUI.Update("ShowSummaryChanged");
                        }
                    }
                    else
                    {
                        // If any was set, change it back to null if targeted.
                        if (anyDescription)
                        {
                            description.ShowDescription = null;
                            if (showDescription != activityUI.ShowDescription)
                            {
                                activityUI.Update("ShowDescriptionChanged");
                            }
                        }

                        if (anySummary)
                        {
                            description.ShowSummary = null;
                            if (showSummary != activityUI.ShowSummary)
                            {
                                activityUI.Update("ShowSummaryChanged");
                            }
                        }
                    }
                }
            }
            else if (e.ClickedItem == uxViewAsTree)
            {
                CommandTracker.RecordCommand("WorkflowUI.Tree", "ContextMenu", null);
                Style = (Style == WorkflowUIDisplayStyle.Canvas)
                    ? WorkflowUIDisplayStyle.Tree
                    : WorkflowUIDisplayStyle.Canvas;
            }
            else if (e.ClickedItem == uxOptions)
            {
                CommandTracker.RecordCommand("WorkflowUI.Options", "ContextMenu", null);
                DUIManagerBase.Instance.ShowOptionsDialog(typeof(Designer.Options.CanvasOptions));
            }
            else if (e.ClickedItem == uxHelp)
            {
                try
                {
                    CommandTracker.RecordCommand("WorkflowUI.Help", "ContextMenu", null);
                    // A HelpTopicAttribute on the activity's runtime type picks its help topic;
                    // without one, the general designer topic is shown.
                    System.Type type = activity.Activity.GetType();
                    var attribute = AttributeHelper.GetAttribute<HelpTopicAttribute>(type, false, null);
                    if (attribute != null)
                    {
                        LfHelpProvider.ShowHelp(FindForm(), attribute.Navigator, attribute.Keyword, true,
                            HelpEventSource.ContextMenu, null);
                    }
                    else
                    {
                        LfHelpProvider.ShowHelp(FindForm(), HelpNavigator.Topic, "Designer Pane", true,
                            HelpEventSource.ContextMenu, null);
                    }
                }
                catch
                {
                    // The help file for a particular activity does not exist
                }
            }
        }

        /// <summary>
        /// Updates the background color of the parent form to <see cref="SystemColors.AppWorkspace" /> when a canvas is
        /// exists and <c>DrawBorder</c> is true. Otherwise sets del color to <see cref="SystemColors.Window" />
        /// (white) when the <see cref="WorkflowUIControl.Style" /> is set to <c>Tree</c>, or to
        /// <see cref="SystemColors.Control" /> (soft gray) when there is no workflow canvas.
        /// </summary>
        protected virtual void UpdateParentBackColor()
        {
            // check for null case
            if (Parent != null)
            {
                if (WorkflowUI == null)
                {
                    Parent.BackColor = SystemColors.Control;
                }
                else if (WorkflowUI.Style == WorkflowUIDisplayStyle.Canvas)
                {
                    if (DrawBorder)
                    {
                        Parent.BackColor = SystemColors.AppWorkspace;
                    }
                    else
                    {
                        Parent.BackColor = SystemColors.Window;
                    }
                }
                else // (this.WorkflowUI.Style == WorkflowUIDisplayStyle.Tree)
                {
                    Parent.BackColor = SystemColors.Window;
                }
            }
        }

        /// <summary>
        /// Updates the scroll bars, and sets the location and size of the workflow user interface
        /// component.
        /// </summary>
        protected virtual void UpdateLayout(bool updateCanvasLayout)
        {
            if (WorkflowUI != null)
            {
                if (updateCanvasLayout)
                {
                    // This flag tells OnCanvasSizeChanged that the size change comes from here, so
                    // it does not call UpdateLayout again in a loop. It is cleared after
                    // UpdateLayout returns, and it stays set if that call throws.
                    this.updatingWorkflowUILayout = true;
                    WorkflowUI.UpdateLayout();
                    this.updatingWorkflowUILayout = false;
                }

                // Scroll bars must be updated before the UI is positioned, because the effective
                // scroll values used below are 0 for hidden bars.
                UpdateScrollBars();

                //If a vertical scroll bar is visible, the workflowUI will be larger in width by the scroll bar width.
                //Likewise, the workflowUI is larger in height when the horizontal scroll bar is visible.
                Padding border = DrawBorder ? BorderThickness : Padding.Empty;
                if (RightToLeft == System.Windows.Forms.RightToLeft.No)
                {
                    // In left-to-right mode, the canvas starts after the left border and moves
                    // left as the view scrolls right. Example: border 20 and scroll 100 give Left
                    // = -80.
                    WorkflowUI.Left = border.Left - EffectiveHorizontalScrollBarValue;
                }
                else
                {
                    // In right-to-left mode, the canvas is anchored to the right edge. Example:
                    // control width 800, canvas 500 and border 20 on each side give 800 - 540 + 20
                    // = 280, and scrolling then moves it right.
                    WorkflowUI.Left = this.Width - (WorkflowUI.Width + border.Horizontal) + border.Right + EffectiveHorizontalScrollBarValue;
                }
                // Top works like the left-to-right case: border top minus the vertical scroll
                // value.
                WorkflowUI.Top = border.Top - EffectiveVerticalScrollBarValue;
            }
            Invalidate();
        }

        /// <summary>
        /// Triggers when the mouse hover timer expires. This method checks whether the workflow
        /// UI control has focus and doesn't have a modal dialog box on top of it, and if so,
        /// then it looks for the first <see cref="IActivityUI"/> object at the <see cref="mouseHoverLocation"/>
        /// and sends it an <see cref="IMouseEventHandler.OnMouseHover"/> event.
        /// 
        /// This function needs to do these things in this order because when a user has a tooltip
        /// shown in the workflow designer and then they hit alt+tab and switch to another program,
        /// they don't get an OnMouseLeave event, which is not expected behavior. However, when
        /// you switch back to the workflow designer when the mouse is hovering in the designer area,
        /// the workflow UI control will get the focus. This is normal behavior and not a bug in the
        /// framework.
        /// </summary>
        private void MouseHoverTimer_Tick(object sender, EventArgs e)
        {
            // Focus is read from the form. After Alt+Tab no MouseLeave arrives, so this check
            // stops the hover event from firing for a window that is in the background.
            Form form = FindForm();
            bool hasFocus = form != null ? form.ContainsFocus : false;

            // To minimize the amount of work being performed by this call, need to check focus before any other procedure
            if (WorkflowUI is IMouseEventHandler)
            {
                // Check that the mouse is really within the workflowUIControl area, and not a resize area that's
                // shown outside of the actual control area itself, due to AutoScroll.
                if (this.ClientBounds.Contains(mouseHoverLocation))
                {
                    // EVALUATION CONDITIONS: Check for the caller to verify its window has the focus, a modal dialog
                    // isn't open that might obscure the workflow UI control, and the workflow UI control also has
                    // the focus.  If all of this is true, then we can take action.
                    if (hasFocus)
                    {
                        // immediately stop the timer so it doesn't keep firing
                        mouseHoverTimer.Stop();

                        ((IMouseEventHandler)WorkflowUI).OnMouseHover(mouseHoverLocation);
                    }
                }
            }
        }

        /// <summary>
        /// Invoke the drawing of the minimap.
        /// </summary>
        private void RequestMinimapRedraw()
        {
            // While minimap drawing is suspended, requests are dropped. The final
            // ResumeMinimapDrawing sends one request in their place.
            if (suspendMinimapDrawingRequests > 0)
            {
                return;
            }

            if (this.RequestRedrawInternal != null)
            {
                this.RequestRedrawInternal(this, EventArgs.Empty);
            }
        }

        #region Workflow Idle Event Handler

        /// <summary>
        /// Requests a minimap redraw when the application is idle and the minimap image
        /// needs to be refreshed.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            // The flag is cleared before the redraw request, so a new update raised during the
            // redraw sets it again for the next idle pass.
            if (this.needToRefreshMinimapImage)
            {
                this.needToRefreshMinimapImage = false;
                RequestMinimapRedraw();
            }
        }

        #endregion

        private void Component_PreferredCursorChanged(object sender, EventArgs e)
        {
            UpdateCursor();
        }

        #endregion

        private void uxOpenWorkflow_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.Workflow != null && this.Workflow.RootActivity != null)
                {
                    OpenWorkflowAction action = new OpenWorkflowAction(this.Workflow.RootActivity.DisplayName);
                    action.Execute();
                }
            }
            catch (Exception exception)
            {
                RtlMessageBox.ShowError(this, exception.Message, CommonWorkflowStrings.Error);
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the WorkflowUIControl and
        /// optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">A boolean indicating whether or not to release the managed
        /// resources.</param>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "contextMenuExpandImage", Justification = "Should not be disposed individually; method handles it.")]
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "contextMenuCollapseImage", Justification = "Should not be disposed individually; method handles it.")]
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "uxHorizontalScrollBar", Justification = "Owned by us.")]
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "uxVerticalScrollBar", Justification = "Owned by us.")]
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "uxSwitchPropertiesPaneCategory", Justification = "Should not be disposed individually; method handles it.")]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The Application.Idle subscription lives on a static event, so it must be removed
                // here, or the application would keep this control alive and keep calling it after
                // disposal.
                Application.Idle -= new EventHandler(Application_Idle);

                if (components != null)
                {
                    components.Dispose();
                }
                //workflowUI is disposed by the owning code.
                this.workflowUI = null;

                if (mouseHoverTimer != null)
                {
                    mouseHoverTimer.Stop();
                    mouseHoverTimer.Dispose();
                    mouseHoverTimer = null;
                }

                if (this.edgeScrollArrows != null)
                {
                    this.edgeScrollArrows.Dispose();
                    this.edgeScrollArrows = null;
                }

                if (autoScrollManager != null)
                {
                    // The handler is removed before disposal so that no cursor update can call
                    // back into a disposed control.
                    autoScrollManager.PreferredCursorChanged -= new EventHandler(Component_PreferredCursorChanged);
                    autoScrollManager.Dispose();
                    autoScrollManager = null;
                }

                if (uxToolTip != null)
                {
                    uxToolTip.Dispose();
                    uxToolTip = null;
                }
                // These two images are never attached to a menu item at build time;
                // ContextMenu_Opening assigns them to the collapse item, so this control owns and
                // disposes them.
                if (contextMenuExpandImage != null)
                {
                    contextMenuExpandImage.Dispose();
                    contextMenuExpandImage = null;
                }
                if (contextMenuCollapseImage != null)
                {
                    contextMenuCollapseImage.Dispose();
                    contextMenuCollapseImage = null;
                }

                if (this.workflow != null)
                {
                    //we don't own this.workflow, so don't dispose it
                    this.workflow = null;
                }

                //Remove our event handlers
                if (uxHorizontalScrollBar != null)
                {
                    uxHorizontalScrollBar.Scrolled -= new ScrollEventHandler(HorizontalScrollBar_Scrolled);
                    uxHorizontalScrollBar.VisibleChanged -= new EventHandler(HorizontalScrollBar_VisibleChanged);
                }

                if (uxVerticalScrollBar != null)
                {
                    uxVerticalScrollBar.Scrolled -= new ScrollEventHandler(VerticalScrollBar_Scrolled);
                    uxVerticalScrollBar.VisibleChanged -= new EventHandler(VerticalScrollBar_VisibleChanged);
                }


            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private Obnevio.UI.HorizontalScrollBar uxHorizontalScrollBar;
        private Obnevio.UI.VerticalScrollBar uxVerticalScrollBar;
        private System.Windows.Forms.ContextMenuStrip uxContextMenu;
        private System.Windows.Forms.ToolStripMenuItem uxCut;
        private System.Windows.Forms.ToolStripMenuItem uxCopy;
        private System.Windows.Forms.ToolStripMenuItem uxPaste;
        private System.Windows.Forms.ToolStripMenuItem uxDelete;
        private System.Windows.Forms.ToolStripMenuItem uxEnable;
        private System.Windows.Forms.ToolStripSeparator uxEditSeparator;
        private System.Windows.Forms.ToolStripMenuItem uxCollapse;
        private System.Windows.Forms.ToolStripSeparator uxDescriptionSeparator;
        private System.Windows.Forms.ToolStripMenuItem uxHelp;
        private System.Windows.Forms.ToolStripMenuItem uxAddBranch;
        private System.Windows.Forms.ToolStripMenuItem uxUndo;
        private System.Windows.Forms.ToolStripMenuItem uxRedo;
        private System.Windows.Forms.ToolStripSeparator uxUndoRedoSeparator;
        private System.Windows.Forms.ToolStripMenuItem uxOptions;
        private System.Windows.Forms.ToolStripMenuItem uxEdit;
        private System.Windows.Forms.ToolStripSeparator uxSeparator;
        private System.Windows.Forms.ToolStripSeparator uxViewSeparator;
        private System.Windows.Forms.ToolStripSeparator uxCompositeSeparator;
        private System.Windows.Forms.ToolStripMenuItem uxDescriptionOptions;
        private Obnevio.UI.ToolStripMenuLabel uxForThisActivityLabel;
        private System.Windows.Forms.ToolStripMenuItem uxShowDescription;
        private System.Windows.Forms.ToolStripMenuItem uxShowSummary;
        private System.Windows.Forms.ToolStripMenuItem uxShowDefault;
        private Obnevio.UI.ToolStripMenuLabel uxForAllActivitiesLabel;
        private System.Windows.Forms.ToolStripMenuItem uxShowDescriptions;
        private System.Windows.Forms.ToolStripMenuItem uxShowSummaries;
        private System.Windows.Forms.ToolStripMenuItem uxShowResetAll;
        private System.Windows.Forms.ToolStripSeparator uxForThisActivitySeparator;
        private System.Windows.Forms.ToolStripSeparator uxForAllActivitiesSeparator;
        private System.Windows.Forms.ToolStripMenuItem uxViewOptions;
        private System.Windows.Forms.ToolStripMenuItem uxUsePanTool;
        private System.Windows.Forms.ToolStripMenuItem uxUseSelectionTool;
        private System.Windows.Forms.ToolStripMenuItem uxUseCompactLayout;
        private System.Windows.Forms.ToolStripMenuItem uxViewAsTree;
        private System.Windows.Forms.ToolStripMenuItem uxLimitWidthsLabel;
        private System.Windows.Forms.ToolStripMenuItem uxWidthDefault;
        private System.Windows.Forms.ToolStripMenuItem uxWidthNarrow;
        private System.Windows.Forms.ToolStripMenuItem uxWidthNormal;
        private System.Windows.Forms.ToolStripMenuItem uxWidthWide;
        private System.Windows.Forms.ToolStripMenuItem uxWidthVeryWide;
        private System.Windows.Forms.ToolStripMenuItem uxWidthUnlimited;
        private System.Windows.Forms.ToolStripMenuItem uxZoom;
        private System.Windows.Forms.ToolStripMenuItem uxZoom25;
        private System.Windows.Forms.ToolStripMenuItem uxZoom50;
        private System.Windows.Forms.ToolStripMenuItem uxZoom75;
        private System.Windows.Forms.ToolStripMenuItem uxZoom100;
        private System.Windows.Forms.ToolStripMenuItem uxZoom200;
        private System.Windows.Forms.ToolStripSeparator uxOpenSeparator;
        private System.Windows.Forms.ToolStripMenuItem uxOpenWorkflow;
        private System.Windows.Forms.ToolStripMenuItem uxSwitchPropertiesPaneCategory;

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method
        /// with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkflowUIControl));
            this.uxHorizontalScrollBar = new Obnevio.UI.HorizontalScrollBar();
            this.uxVerticalScrollBar = new Obnevio.UI.VerticalScrollBar();
            this.uxContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.uxEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.uxSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxUndo = new System.Windows.Forms.ToolStripMenuItem();
            this.uxRedo = new System.Windows.Forms.ToolStripMenuItem();
            this.uxUndoRedoSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxCut = new System.Windows.Forms.ToolStripMenuItem();
            this.uxCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.uxPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.uxDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.uxEditSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxEnable = new System.Windows.Forms.ToolStripMenuItem();
            this.uxCollapse = new System.Windows.Forms.ToolStripMenuItem();
            this.uxAddBranch = new System.Windows.Forms.ToolStripMenuItem();
            this.uxCompositeSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxSwitchPropertiesPaneCategory = new System.Windows.Forms.ToolStripMenuItem();
            this.uxDescriptionOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.uxShowDescription = new System.Windows.Forms.ToolStripMenuItem();
            this.uxShowSummary = new System.Windows.Forms.ToolStripMenuItem();
            this.uxShowDefault = new System.Windows.Forms.ToolStripMenuItem();
            this.uxForThisActivitySeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxShowDescriptions = new System.Windows.Forms.ToolStripMenuItem();
            this.uxShowSummaries = new System.Windows.Forms.ToolStripMenuItem();
            this.uxForAllActivitiesSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxShowResetAll = new System.Windows.Forms.ToolStripMenuItem();
            this.uxLimitWidthsLabel = new System.Windows.Forms.ToolStripMenuItem();
            this.uxWidthDefault = new System.Windows.Forms.ToolStripMenuItem();
            this.uxWidthNarrow = new System.Windows.Forms.ToolStripMenuItem();
            this.uxWidthNormal = new System.Windows.Forms.ToolStripMenuItem();
            this.uxWidthWide = new System.Windows.Forms.ToolStripMenuItem();
            this.uxWidthVeryWide = new System.Windows.Forms.ToolStripMenuItem();
            this.uxWidthUnlimited = new System.Windows.Forms.ToolStripMenuItem();
            this.uxDescriptionSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxViewOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.uxUsePanTool = new System.Windows.Forms.ToolStripMenuItem();
            this.uxUseSelectionTool = new System.Windows.Forms.ToolStripMenuItem();
            this.uxViewAsTree = new System.Windows.Forms.ToolStripMenuItem();
            this.uxUseCompactLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.uxZoom = new System.Windows.Forms.ToolStripMenuItem();
            this.uxZoom25 = new System.Windows.Forms.ToolStripMenuItem();
            this.uxZoom50 = new System.Windows.Forms.ToolStripMenuItem();
            this.uxZoom75 = new System.Windows.Forms.ToolStripMenuItem();
            this.uxZoom100 = new System.Windows.Forms.ToolStripMenuItem();
            this.uxZoom200 = new System.Windows.Forms.ToolStripMenuItem();
            this.uxViewSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.uxHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.uxOpenSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxOpenWorkflow = new System.Windows.Forms.ToolStripMenuItem();
            this.uxForThisActivityLabel = new Obnevio.UI.ToolStripMenuLabel();
            this.uxForAllActivitiesLabel = new Obnevio.UI.ToolStripMenuLabel();
            this.uxContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxHorizontalScrollBar
            // 
            resources.ApplyResources(this.uxHorizontalScrollBar, "uxHorizontalScrollBar");
            this.uxHorizontalScrollBar.CaptureInputKeys = false;
            this.uxHorizontalScrollBar.HideWhenNotNeeded = false;
            this.uxHorizontalScrollBar.Name = "uxHorizontalScrollBar";
            this.uxHorizontalScrollBar.UseCumulativeScroll = false;
            this.uxHorizontalScrollBar.Scrolled += new System.Windows.Forms.ScrollEventHandler(this.HorizontalScrollBar_Scrolled);
            this.uxHorizontalScrollBar.VisibleChanged += new System.EventHandler(this.HorizontalScrollBar_VisibleChanged);
            // 
            // uxVerticalScrollBar
            // 
            resources.ApplyResources(this.uxVerticalScrollBar, "uxVerticalScrollBar");
            this.uxVerticalScrollBar.CaptureInputKeys = false;
            this.uxVerticalScrollBar.HideWhenNotNeeded = false;
            this.uxVerticalScrollBar.Name = "uxVerticalScrollBar";
            this.uxVerticalScrollBar.UseCumulativeScroll = false;
            this.uxVerticalScrollBar.Scrolled += new System.Windows.Forms.ScrollEventHandler(this.VerticalScrollBar_Scrolled);
            this.uxVerticalScrollBar.VisibleChanged += new System.EventHandler(this.VerticalScrollBar_VisibleChanged);
            // 
            // uxContextMenu
            // 
            this.uxContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxEdit,
            this.uxSeparator,
            this.uxUndo,
            this.uxRedo,
            this.uxUndoRedoSeparator,
            this.uxCut,
            this.uxCopy,
            this.uxPaste,
            this.uxDelete,
            this.uxEditSeparator,
            this.uxEnable,
            this.uxCollapse,
            this.uxAddBranch,
            this.uxCompositeSeparator,
            this.uxSwitchPropertiesPaneCategory,
            this.uxDescriptionOptions,
            this.uxDescriptionSeparator,
            this.uxViewOptions,
            this.uxZoom,
            this.uxViewSeparator,
            this.uxOptions,
            this.uxHelp,
            this.uxOpenSeparator,
            this.uxOpenWorkflow});
            this.uxContextMenu.Name = "uxContextMenu";
            resources.ApplyResources(this.uxContextMenu, "uxContextMenu");
            this.uxContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenu_Opening);
            this.uxContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ContextMenu_ItemClicked);
            // 
            // uxEdit
            // 
            resources.ApplyResources(this.uxEdit, "uxEdit");
            this.uxEdit.Name = "uxEdit";
            // 
            // uxSeparator
            // 
            this.uxSeparator.Name = "uxSeparator";
            resources.ApplyResources(this.uxSeparator, "uxSeparator");
            // 
            // uxUndo
            // 
            this.uxUndo.Name = "uxUndo";
            resources.ApplyResources(this.uxUndo, "uxUndo");
            // 
            // uxRedo
            // 
            this.uxRedo.Name = "uxRedo";
            resources.ApplyResources(this.uxRedo, "uxRedo");
            // 
            // uxUndoRedoSeparator
            // 
            this.uxUndoRedoSeparator.Name = "uxUndoRedoSeparator";
            resources.ApplyResources(this.uxUndoRedoSeparator, "uxUndoRedoSeparator");
            // 
            // uxCut
            // 
            this.uxCut.Name = "uxCut";
            resources.ApplyResources(this.uxCut, "uxCut");
            // 
            // uxCopy
            // 
            this.uxCopy.Name = "uxCopy";
            resources.ApplyResources(this.uxCopy, "uxCopy");
            // 
            // uxPaste
            // 
            this.uxPaste.Name = "uxPaste";
            resources.ApplyResources(this.uxPaste, "uxPaste");
            // 
            // uxDelete
            // 
            this.uxDelete.Name = "uxDelete";
            resources.ApplyResources(this.uxDelete, "uxDelete");
            // 
            // uxEditSeparator
            // 
            this.uxEditSeparator.Name = "uxEditSeparator";
            resources.ApplyResources(this.uxEditSeparator, "uxEditSeparator");
            // 
            // uxEnable
            // 
            this.uxEnable.Name = "uxEnable";
            resources.ApplyResources(this.uxEnable, "uxEnable");
            // 
            // uxCollapse
            // 
            this.uxCollapse.Name = "uxCollapse";
            resources.ApplyResources(this.uxCollapse, "uxCollapse");
            // 
            // uxAddBranch
            // 
            this.uxAddBranch.Name = "uxAddBranch";
            resources.ApplyResources(this.uxAddBranch, "uxAddBranch");
            // 
            // uxCompositeSeparator
            // 
            this.uxCompositeSeparator.Name = "uxCompositeSeparator";
            resources.ApplyResources(this.uxCompositeSeparator, "uxCompositeSeparator");
            // 
            // uxSwitchPropertiesPaneCategory
            // 
            this.uxSwitchPropertiesPaneCategory.Name = "uxSwitchPropertiesPaneCategory";
            resources.ApplyResources(this.uxSwitchPropertiesPaneCategory, "uxSwitchPropertiesPaneCategory");
            // 
            // uxDescriptionOptions
            // 
            this.uxDescriptionOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxForThisActivityLabel,
            this.uxShowDescription,
            this.uxShowSummary,
            this.uxShowDefault,
            this.uxForThisActivitySeparator,
            this.uxForAllActivitiesLabel,
            this.uxShowDescriptions,
            this.uxShowSummaries,
            this.uxForAllActivitiesSeparator,
            this.uxShowResetAll,
            this.uxLimitWidthsLabel});
            this.uxDescriptionOptions.Name = "uxDescriptionOptions";
            resources.ApplyResources(this.uxDescriptionOptions, "uxDescriptionOptions");
            this.uxDescriptionOptions.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ContextMenu_ItemClicked);
            // 
            // uxShowDescription
            // 
            this.uxShowDescription.Name = "uxShowDescription";
            resources.ApplyResources(this.uxShowDescription, "uxShowDescription");
            // 
            // uxShowSummary
            // 
            this.uxShowSummary.Name = "uxShowSummary";
            resources.ApplyResources(this.uxShowSummary, "uxShowSummary");
            // 
            // uxShowDefault
            // 
            this.uxShowDefault.Name = "uxShowDefault";
            resources.ApplyResources(this.uxShowDefault, "uxShowDefault");
            // 
            // uxForThisActivitySeparator
            // 
            this.uxForThisActivitySeparator.Name = "uxForThisActivitySeparator";
            resources.ApplyResources(this.uxForThisActivitySeparator, "uxForThisActivitySeparator");
            // 
            // uxShowDescriptions
            // 
            this.uxShowDescriptions.Name = "uxShowDescriptions";
            resources.ApplyResources(this.uxShowDescriptions, "uxShowDescriptions");
            // 
            // uxShowSummaries
            // 
            this.uxShowSummaries.Name = "uxShowSummaries";
            resources.ApplyResources(this.uxShowSummaries, "uxShowSummaries");
            // 
            // uxForAllActivitiesSeparator
            // 
            this.uxForAllActivitiesSeparator.Name = "uxForAllActivitiesSeparator";
            resources.ApplyResources(this.uxForAllActivitiesSeparator, "uxForAllActivitiesSeparator");
            // 
            // uxShowResetAll
            // 
            this.uxShowResetAll.Name = "uxShowResetAll";
            resources.ApplyResources(this.uxShowResetAll, "uxShowResetAll");
            // 
            // uxLimitWidthsLabel
            // 
            this.uxLimitWidthsLabel.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxWidthDefault,
            this.uxWidthNarrow,
            this.uxWidthNormal,
            this.uxWidthWide,
            this.uxWidthVeryWide,
            this.uxWidthUnlimited});
            this.uxLimitWidthsLabel.Name = "uxLimitWidthsLabel";
            resources.ApplyResources(this.uxLimitWidthsLabel, "uxLimitWidthsLabel");
            this.uxLimitWidthsLabel.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ContextMenu_ItemClicked);
            // 
            // uxWidthDefault
            // 
            this.uxWidthDefault.Name = "uxWidthDefault";
            resources.ApplyResources(this.uxWidthDefault, "uxWidthDefault");
            // 
            // uxWidthNarrow
            // 
            this.uxWidthNarrow.Name = "uxWidthNarrow";
            resources.ApplyResources(this.uxWidthNarrow, "uxWidthNarrow");
            // 
            // uxWidthNormal
            // 
            this.uxWidthNormal.Name = "uxWidthNormal";
            resources.ApplyResources(this.uxWidthNormal, "uxWidthNormal");
            // 
            // uxWidthWide
            // 
            this.uxWidthWide.Name = "uxWidthWide";
            resources.ApplyResources(this.uxWidthWide, "uxWidthWide");
            // 
            // uxWidthVeryWide
            // 
            this.uxWidthVeryWide.Name = "uxWidthVeryWide";
            resources.ApplyResources(this.uxWidthVeryWide, "uxWidthVeryWide");
            // 
            // uxWidthUnlimited
            // 
            this.uxWidthUnlimited.Name = "uxWidthUnlimited";
            resources.ApplyResources(this.uxWidthUnlimited, "uxWidthUnlimited");
            // 
            // uxDescriptionSeparator
            // 
            this.uxDescriptionSeparator.Name = "uxDescriptionSeparator";
            resources.ApplyResources(this.uxDescriptionSeparator, "uxDescriptionSeparator");
            // 
            // uxViewOptions
            // 
            this.uxViewOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxUsePanTool,
            this.uxUseSelectionTool,
            this.uxViewAsTree,
            this.uxUseCompactLayout});
            this.uxViewOptions.Name = "uxViewOptions";
            resources.ApplyResources(this.uxViewOptions, "uxViewOptions");
            this.uxViewOptions.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ContextMenu_ItemClicked);
            // 
            // uxUsePanTool
            // 
            this.uxUsePanTool.Name = "uxUsePanTool";
            resources.ApplyResources(this.uxUsePanTool, "uxUsePanTool");
            // 
            // uxUseSelectionTool
            // 
            this.uxUseSelectionTool.Name = "uxUseSelectionTool";
            resources.ApplyResources(this.uxUseSelectionTool, "uxUseSelectionTool");
            // 
            // uxViewAsTree
            // 
            this.uxViewAsTree.Name = "uxViewAsTree";
            resources.ApplyResources(this.uxViewAsTree, "uxViewAsTree");
            // 
            // uxUseCompactLayout
            // 
            this.uxUseCompactLayout.Name = "uxUseCompactLayout";
            resources.ApplyResources(this.uxUseCompactLayout, "uxUseCompactLayout");
            // 
            // uxZoom
            // 
            this.uxZoom.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxZoom25,
            this.uxZoom50,
            this.uxZoom75,
            this.uxZoom100,
            this.uxZoom200});
            this.uxZoom.Name = "uxZoom";
            resources.ApplyResources(this.uxZoom, "uxZoom");
            this.uxZoom.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ContextMenu_ItemClicked);
            // 
            // uxZoom25
            // 
            this.uxZoom25.Name = "uxZoom25";
            resources.ApplyResources(this.uxZoom25, "uxZoom25");
            // 
            // uxZoom50
            // 
            this.uxZoom50.Name = "uxZoom50";
            resources.ApplyResources(this.uxZoom50, "uxZoom50");
            // 
            // uxZoom75
            // 
            this.uxZoom75.Name = "uxZoom75";
            resources.ApplyResources(this.uxZoom75, "uxZoom75");
            // 
            // uxZoom100
            // 
            this.uxZoom100.Name = "uxZoom100";
            resources.ApplyResources(this.uxZoom100, "uxZoom100");
            // 
            // uxZoom200
            // 
            this.uxZoom200.Name = "uxZoom200";
            resources.ApplyResources(this.uxZoom200, "uxZoom200");
            // 
            // uxViewSeparator
            // 
            this.uxViewSeparator.Name = "uxViewSeparator";
            resources.ApplyResources(this.uxViewSeparator, "uxViewSeparator");
            // 
            // uxOptions
            // 
            this.uxOptions.Name = "uxOptions";
            resources.ApplyResources(this.uxOptions, "uxOptions");
            // 
            // uxHelp
            // 
            this.uxHelp.Name = "uxHelp";
            resources.ApplyResources(this.uxHelp, "uxHelp");
            // 
            // uxOpenSeparator
            // 
            this.uxOpenSeparator.Name = "uxOpenSeparator";
            resources.ApplyResources(this.uxOpenSeparator, "uxOpenSeparator");
            // 
            // uxOpenWorkflow
            // 
            this.uxOpenWorkflow.Name = "uxOpenWorkflow";
            resources.ApplyResources(this.uxOpenWorkflow, "uxOpenWorkflow");
            this.uxOpenWorkflow.Click += new System.EventHandler(this.uxOpenWorkflow_Click);
            // 
            // uxForThisActivityLabel
            // 
            resources.ApplyResources(this.uxForThisActivityLabel, "uxForThisActivityLabel");
            this.uxForThisActivityLabel.Name = "uxForThisActivityLabel";
            // 
            // uxForAllActivitiesLabel
            // 
            resources.ApplyResources(this.uxForAllActivitiesLabel, "uxForAllActivitiesLabel");
            this.uxForAllActivitiesLabel.Name = "uxForAllActivitiesLabel";
            // 
            // WorkflowUIControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxVerticalScrollBar);
            this.Controls.Add(this.uxHorizontalScrollBar);
            this.Name = "WorkflowUIControl";
            this.uxContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Explicit Interface Members

        bool IWorkflowUIControl.ContainsFocus
        {
            get { return base.ContainsFocus; }
        }

        void IWorkflowUIControl.Invalidate()
        {
            base.Invalidate();
        }

        bool IWorkflowUIControl.Focus()
        {
            return base.Focus();
        }

        #endregion

        /// <summary>
        /// Registers the resizable component to prevent the auto scroll manager from creating a conflict with it.
        /// </summary>
        /// <param name="activity">The activity UI.</param>
        /// <param name="resizableComponent">The resizable component.</param>
        public void RegisterResizableComponent(IActivityUI activity, ResizableEdges resizableComponent)
        {
            // Registering again for the same activity first unhooks the old component, so a
            // replaced component cannot keep changing the cursor.
            if (this.resizableComponents.ContainsKey(activity))
            {
                this.resizableComponents[activity].PreferredCursorChanged -= Component_PreferredCursorChanged;
            }

            // New components start enabled only outside pan mode, the same as PanMode's setter
            // does for existing ones.
            resizableComponent.Enabled = !this.PanMode;
            resizableComponent.PreferredCursorChanged += Component_PreferredCursorChanged;
            this.resizableComponents[activity] = resizableComponent;
        }

        /// <summary>
        /// Unregisters the resizable component (the component does not have to be already registered).
        /// </summary>
        /// <param name="activity">The activity UI.</param>
        public void UnregisterResizableComponent(IActivityUI activity)
        {
            ResizableEdges resizableComponent;
            // Unregistering an activity that was never registered does nothing.
            if (this.resizableComponents.TryGetValue(activity, out resizableComponent))
            {
                this.resizableComponents.Remove(activity);
                resizableComponent.PreferredCursorChanged -= Component_PreferredCursorChanged;
            }
        }
    }
}
