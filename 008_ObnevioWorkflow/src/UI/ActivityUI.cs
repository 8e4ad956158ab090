using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using Obnevio.Collections;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI.Adornments;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The drawn block of one activity on the canvas: its image, name and description or summary,
    /// the validation and run-state adornments, and the selection and hot indicators. Layout puts
    /// the parts in ComponentBounds (relative to the block) and sets the block's size; the parent
    /// places the block with Left and Top.
    /// </summary>
    public class ActivityUI : IActivityUI, ISupportMinimapComponent, ISupportCompactLayout
    {
        /// <summary>
        /// This is the name width at zoom 1. Names up to this width times the zoom stay on one
        /// line, even when the block is narrower.
        /// </summary>
        private const int MaxNameWidth = 150;

        private IActivityProxyEx activity;
        private ICompositeActivityUI parent;
        private int left;
        private int top;
        private int width;
        private int height;
        private Padding padding;
        private decimal zoomLevel = 1.0m;
        private bool rightToLeft;
        private bool useCompactLayout;
        private bool readOnly;
        private bool isHot;
        private bool isCut;
        private ExecutionState executionState = ExecutionState.Unexecuted;
        /// <summary>
        /// Each SuspendLayout adds one. Layout runs only when the count is back to zero.
        /// </summary>
        private int suspendLayoutCount;
        private List<IActivityUIAdornment> adornments = new List<IActivityUIAdornment>();
        private ValidationAdornment validationAdornment;
        private ExecutionStateAdornment executionStateAdornment;
        private Dictionary<string, Rectangle> componentBounds = new Dictionary<string, Rectangle>();
        private Dictionary<string, int> layoutConstants = new Dictionary<string, int>();
        private Font nameFont;
        private Font descriptionFont;
        private bool disposed;

        public ActivityUI(IActivityProxyEx activity)
        {
            if (activity == null)
            {
                throw WER.NewArgumentNullException("activity");
            }
            this.activity = activity;

            // Nothing is laid out while the block is built; the first resume after it does that.
            this.SuspendLayout();
            // The constants must exist before anything lays out, because UpdateLayout reads
            // ImageToNameGap and NameToDescGap. The padding change only marks a pending layout,
            // because layout is suspended.
            this.UpdateConstants();
            this.UpdatePadding();

            this.adornments.AddRange(this.CreateAdornments());
            // Adornments are sorted by ascending ZOrder and drawn in that order. HandleClick walks
            // the list backwards, so the topmost adornment gets a click first. List.Sort is not
            // stable, so adornments with equal ZOrder may swap.
            this.adornments.Sort((a, b) => a.ZOrder.CompareTo(b.ZOrder));

            // Initialize is virtual and runs before a derived class's constructor body.
            this.Initialize();

            // Dispose unsubscribes this handler. Until then, the activity keeps the block
            // reachable.
            this.activity.PropertyChanged += this.Activity_PropertyChanged;
            this.UpdateValidationIndicatorVisibility();
            this.UpdateValidationIndicatorType();
            // The count is lowered directly, not through ResumeLayout, so no layout runs here. The
            // block keeps size zero until the first ResumeLayout, which lays out because
            // IsLayoutInitialized is still false.
            this.suspendLayoutCount--;
        }

        #region IActivityUI Properties

        public IActivityProxyEx Activity
        {
            get { return this.activity; }
        }

        public ICompositeActivityUI Parent
        {
            get { return this.parent; }
            set
            {
                if (this.parent != value)
                {
                    this.parent = value;
                    // The parent chain decides the workflow view, read-only state and validation
                    // indicator.
                    this.OnParentChanged();
                }
            }
        }

        public int Left
        {
            get { return this.left; }
            set
            {
                if (this.left != value)
                {
                    int old = this.left;
                    this.left = value;
                    // Adornment bounds include Left and Top (see UpdateAdornments), and only
                    // layout refreshes them.
                    this.OnLeftChanged(old, value);
                }
            }
        }

        public int Top
        {
            get { return this.top; }
            set
            {
                if (this.top != value)
                {
                    int old = this.top;
                    this.top = value;
                    this.OnTopChanged(old, value);
                }
            }
        }

        public int Width
        {
            get { return this.width; }
        }

        public int Height
        {
            get { return this.height; }
        }

        public Rectangle Bounds
        {
            // Bounds are in canvas coordinates, while ComponentBounds are relative to the block.
            get { return new Rectangle(this.left, this.top, this.width, this.height); }
        }

        public bool IsSelected
        {
            get
            {
                IWorkflowUI workflowUI = this.GetWorkflowUI();
                // This is false while the block is not under a workflow view that has a selection
                // manager.
                return workflowUI != null && workflowUI.SelectionManager != null && workflowUI.SelectionManager.SelectedActivities.Contains(this);
            }
        }

        public bool IsSelectionFocus
        {
            get
            {
                IWorkflowUI workflowUI = this.GetWorkflowUI();
                return workflowUI != null && workflowUI.SelectionManager != null && workflowUI.SelectionManager.SelectionFocus == this;
            }
        }

        public bool IsLayoutSuspended
        {
            get { return this.suspendLayoutCount > 0; }
        }

        public ExecutionState ExecutionState
        {
            get { return this.executionState; }
            set
            {
                if (this.executionState != value)
                {
                    this.executionState = value;
                    // A change of state needs only a repaint, not a new layout.
                    this.Invalidate();
                }
            }
        }

        public bool IsHot
        {
            get { return this.isHot; }
            set
            {
                if (this.isHot != value)
                {
                    this.isHot = value;
                    this.OnIsHotChanged();
                }
            }
        }

        public bool IsCut
        {
            get { return this.isCut; }
            set
            {
                if (this.isCut != value)
                {
                    this.isCut = value;
                    this.Invalidate();
                }
            }
        }

        public bool Enabled
        {
            get { return this.activity.Enabled; }
        }

        /// <summary>
        /// Read-only when set on the block or when its workflow view is read-only.
        /// </summary>
        public virtual bool ReadOnly
        {
            get
            {
                if (this.readOnly)
                {
                    return true;
                }
                IWorkflowUI workflowUI = this.GetWorkflowUI();
                // A block that is itself the workflow view finds itself here. Asking its own
                // ReadOnly would call this getter again without end.
                return workflowUI != null && workflowUI != this && workflowUI.ReadOnly;
            }
            set
            {
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    // This refreshes only the validation indicator and the paint. Child blocks are
                    // not told.
                    this.Update("ReadOnlyChanged");
                }
            }
        }

        public bool RightToLeft
        {
            get { return this.rightToLeft; }
            set
            {
                if (this.rightToLeft != value)
                {
                    this.rightToLeft = value;
                    this.OnRightToLeftChanged();
                }
            }
        }

        public decimal ZoomLevel
        {
            get { return this.zoomLevel; }
            set
            {
                if (this.zoomLevel != value)
                {
                    decimal old = this.zoomLevel;
                    this.zoomLevel = value;
                    this.OnZoomLevelChanged(old, value);
                }
            }
        }

        public bool IsAncestorDisabled
        {
            // This comes from the activity, unlike IsAncestorCollapsed, which walks the UI
            // parents.
            get { return this.activity.IsAncestorDisabled; }
        }

        public bool IsAncestorCollapsed
        {
            get
            {
                for (ICompositeActivityUI ancestor = this.parent; ancestor != null; ancestor = ancestor.Parent)
                {
                    if (!ancestor.IsExpanded)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public Padding Padding
        {
            get { return this.padding; }
            protected set
            {
                if (this.padding != value)
                {
                    this.padding = value;
                    // While layout is suspended, this only marks a layout for the resume.
                    this.UpdateLayout();
                }
            }
        }

        public bool SuppressPropertyChangedNotifications { get; set; }

        public ReadOnlyCollection<IActivityUIAdornment> Adornments
        {
            // AsReadOnly wraps the live list, so the wrapper shows later changes to it.
            get { return this.adornments.AsReadOnly(); }
        }

        Obnevio.Collections.ReadOnlyDictionary<string, Rectangle> IActivityUI.ComponentBounds
        {
            get { return new Obnevio.Collections.ReadOnlyDictionary<string, Rectangle>(this.componentBounds); }
        }

        Obnevio.Collections.ReadOnlyDictionary<string, int> IActivityUI.LayoutConstants
        {
            get { return new Obnevio.Collections.ReadOnlyDictionary<string, int>(this.layoutConstants); }
        }

        /// <summary>
        /// The activity's own choice, else the canvas default, else the user's setting.
        /// </summary>
        public bool ShowDescription
        {
            get
            {
                ActivityDescription description = this.activity.Description;
                if (description != null && description.ShowDescription.HasValue)
                {
                    return description.ShowDescription.Value;
                }
                ICanvasUI canvas = this.GetWorkflowUI() as ICanvasUI;
                return canvas != null ? canvas.ShowActivityDescriptionsByDefault : WFSettings.Current.ShowActivityDescriptionsByDefault;
            }
        }

        public bool ShowSummary
        {
            get
            {
                ActivityDescription description = this.activity.Description;
                if (description != null && description.ShowSummary.HasValue)
                {
                    return description.ShowSummary.Value;
                }
                ICanvasUI canvas = this.GetWorkflowUI() as ICanvasUI;
                return canvas != null ? canvas.ShowActivitySummariesByDefault : WFSettings.Current.ShowActivitySummariesByDefault;
            }
        }

        public bool UseCompactLayout
        {
            get { return this.useCompactLayout; }
            set
            {
                if (this.useCompactLayout != value)
                {
                    this.useCompactLayout = value;
                    // The layout is suspended so that the constant and padding changes produce one
                    // layout at the resume.
                    this.SuspendLayout();
                    this.UpdateConstants();
                    this.UpdatePadding();
                    this.ResumeLayout(true);
                }
            }
        }

        #endregion

        #region Protected Properties

        /// <summary>Parts of the block (Image, Name, Header, Description...) relative to the block.</summary>
        protected Dictionary<string, Rectangle> ComponentBounds
        {
            get { return this.componentBounds; }
        }

        /// <summary>Spacing used by layout, recomputed by UpdateConstants for the zoom.</summary>
        protected Dictionary<string, int> LayoutConstants
        {
            get { return this.layoutConstants; }
        }

        protected ExecutionStateAdornment ExecutionStateAdornment
        {
            get { return this.executionStateAdornment; }
        }

        /// <summary>Set when layout was asked for while suspended.</summary>
        protected bool UpdateOnResumeLayout { get; set; }

        /// <summary>False until the block has been laid out once.</summary>
        protected bool IsLayoutInitialized { get; set; }

        protected bool IsDescriptionTruncated { get; set; }

        protected virtual Size MinimumSize
        {
            get
            {
                // Compact layout ignores the zoom: its minimum is 60 by 24. Otherwise the minimum
                // is 100 by 24 scaled; at zoom 1.5 that is 150 by 36.
                decimal zoom = this.UseCompactLayout ? 1.0m : this.ZoomLevel;
                return new Size((int)(new decimal(this.UseCompactLayout ? 60 : 100) * zoom), (int)(new decimal(24) * zoom));
            }
        }

        protected virtual Image Image
        {
            // The grey image is used when the activity or any ancestor is disabled.
            get { return ActivityUIFactory.GetActivityImage(this.activity, this.UseCompactLayout ? 1.0m : this.ZoomLevel, !this.Enabled || this.IsAncestorDisabled); }
        }

        protected virtual Font NameFont
        {
            get
            {
                if (this.nameFont == null)
                {
                    // The font is kept until ResetFonts runs (on a zoom change or Dispose). The
                    // next read then builds a font for the current zoom.
                    this.nameFont = ActivityUIFactory.GetFont(SystemFonts.DefaultFont, this.UseCompactLayout ? 1.0m : this.ZoomLevel);
                }
                return this.nameFont;
            }
        }

        protected virtual Font DescriptionFont
        {
            get
            {
                if (this.descriptionFont == null)
                {
                    this.descriptionFont = ActivityUIFactory.GetFont(SystemFonts.DefaultFont, this.UseCompactLayout ? 1.0m : this.ZoomLevel);
                }
                return this.descriptionFont;
            }
        }

        protected virtual TextFormatFlags NameFlags
        {
            get { return this.TextFlags(TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis); }
        }

        protected virtual TextFormatFlags DescriptionFlags
        {
            get { return this.TextFlags(TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis); }
        }

        protected virtual bool ShowValidationIndicator
        {
            // The badge is hidden for a valid, disabled or read-only activity, and for one under a
            // disabled ancestor.
            get { return this.Enabled && !this.IsAncestorDisabled && !this.ReadOnly && !this.activity.IsValid; }
        }

        protected virtual bool ShowValidationIndicatorAsWarnings
        {
            // An invalid activity without errors shows warnings.
            get { return !this.activity.HasErrors; }
        }

        #endregion

        #region IActivityUI Methods

        public void Invalidate()
        {
            this.Invalidate(this.Bounds);
        }

        public void Invalidate(int? previousLeft = null, int? previousTop = null)
        {
            if (previousLeft.HasValue || previousTop.HasValue)
            {
                // The old and new areas are both repainted, so a moved block leaves no trace. A
                // missing coordinate takes the current value.
                this.Invalidate(new Rectangle(previousLeft ?? this.left, previousTop ?? this.top, this.width, this.height));
            }
            this.Invalidate(this.Bounds);
        }

        public void Invalidate(bool forceImmediateRedraw = false)
        {
            this.Invalidate(this.Bounds);
            if (forceImmediateRedraw)
            {
                IWorkflowUI workflowUI = this.GetWorkflowUI();
                if (workflowUI != null && workflowUI.Container != null)
                {
                    workflowUI.Container.Redraw();
                }
            }
        }

        /// <summary>
        /// Repaints the canvas-relative area (slightly enlarged for the indicators drawn on the edge).
        /// </summary>
        public void Invalidate(Rectangle bounds)
        {
            IWorkflowUI workflowUI = this.GetWorkflowUI();
            if (workflowUI != null && workflowUI.Container != null && !bounds.IsEmpty)
            {
                // The area grows 2 pixels on each side. For example, (10, 10, 100, 40) becomes (8,
                // 8, 104, 44).
                bounds.Inflate(2, 2);
                workflowUI.Container.Invalidate(bounds);
            }
        }

        /// <summary>
        /// The topmost adornment under the point handles the click first.
        /// </summary>
        public virtual bool HandleClick(Point location, MouseButtons button)
        {
            // The list runs from bottom to top, so it is walked from the end. An adornment that
            // returns false lets those below it try.
            for (int i = this.adornments.Count - 1; i >= 0; i--)
            {
                IActivityUIAdornment adornment = this.adornments[i];
                if (adornment.Visible && adornment.Bounds.Contains(location) && adornment.HandleClick(location, button))
                {
                    return true;
                }
            }
            return false;
        }

        public virtual bool HandleDoubleClick(Point location, MouseButtons button)
        {
            for (int i = this.adornments.Count - 1; i >= 0; i--)
            {
                IActivityUIAdornment adornment = this.adornments[i];
                if (adornment.Visible && adornment.Bounds.Contains(location) && adornment.HandleDoubleClick(location, button))
                {
                    return true;
                }
            }
            return false;
        }

        public virtual void OnBeforeShowingToolTip(Obnevio.UI.ToolTipEx.ShowingToolTipEventArgs e, bool includeDescription, bool includeSummary)
        {
        }

        /// <summary>
        /// Draws the block if it is in the area being painted: background, selection and hot
        /// indicators, contents, then adornments.
        /// </summary>
        public void Draw(Graphics g)
        {
            // A block with zero size, which has not been laid out yet, is not drawn. Neither is
            // one outside the clip.
            if (this.width <= 0 || this.height <= 0 || !g.ClipBounds.IntersectsWith(this.Bounds))
            {
                return;
            }

            // Background comes first and adornments last, so adornments are drawn over the
            // content.
            this.DrawBackground(g);
            this.DrawSelectionIndicator(g);
            if (this.IsHot)
            {
                this.DrawHotIndicator(g);
            }
            this.DrawContent(g);
            this.DrawAdornments(g);
        }

        /// <summary>
        /// Reacts to a change in the activity, the view or the settings. Changes that alter the
        /// block's text relayout it; the parent hears of name, description, validity and enabled
        /// changes.
        /// </summary>
        public virtual void Update(string reason)
        {
            switch (reason)
            {
                case ActivityProxyBase.DisplayNamePropertyName:
                    // A new name can change the block's size. The parent is told after this
                    // block's layout.
                    this.UpdateLayout();
                    if (this.parent != null)
                    {
                        this.parent.Update("ActivityDisplayNameChanged");
                    }
                    break;

                case ActivityProxyBase.DescriptionPropertyName:
                case "SummaryRefreshed":
                    this.UpdateLayout();
                    if (this.parent != null)
                    {
                        this.parent.Update("ActivityDescriptionChanged");
                    }
                    break;

                case ActivityProxyBase.IsValidPropertyName:
                    this.UpdateValidationIndicatorVisibility();
                    this.UpdateValidationIndicatorType();
                    if (this.parent != null)
                    {
                        this.parent.Update("ActivityIsValidChanged");
                    }
                    break;

                // The image turns grey, so layout runs again. The explicit repaint still happens
                // while layout is deferred.
                case ActivityProxyBase.EnabledPropertyName:
                    this.UpdateValidationIndicatorVisibility();
                    this.UpdateLayout();
                    this.Invalidate();
                    if (this.parent != null)
                    {
                        this.parent.Update("ActivityEnabledChanged");
                    }
                    break;

                // These reasons change only the indicator and the colours, not the size.
                case "AncestorEnabledChanged":
                case "CanvasUIReadOnlyChanged":
                case "ReadOnlyChanged":
                    this.UpdateValidationIndicatorVisibility();
                    this.Invalidate();
                    break;

                case "ShowDescriptionChanged":
                case "ShowSummaryChanged":
                case "ShowDescriptionsByDefaultChanged":
                case "ShowSummariesByDefaultChanged":
                case "DescriptionLineCountChanged":
                case "ForceActivityToUpdateLayout":
                case WorkflowBase.ProvidedTokensChanged:
                    // Reasons not listed here are ignored.
                    this.UpdateLayout();
                    break;
            }
        }

        public virtual void OnIsSelectionFocusChanged()
        {
            this.Invalidate();
        }

        public virtual void OnSelectedChanged()
        {
            this.Invalidate();
        }

        /// <summary>
        /// The view (canvas) that holds the block: the first IWorkflowUI up the parents.
        /// </summary>
        public IWorkflowUI GetWorkflowUI()
        {
            // The walk starts at this block, so a block that is itself an IWorkflowUI returns
            // itself.
            for (IActivityUI current = this; current != null; current = current.Parent)
            {
                if (current is IWorkflowUI)
                {
                    return (IWorkflowUI)current;
                }
            }
            return null;
        }

        public virtual bool IsPointWithinBounds(Point point)
        {
            return this.Bounds.Contains(point);
        }

        public void SuspendLayout()
        {
            this.suspendLayoutCount++;
        }

        /// <summary>
        /// Layout runs when the last suspension ends and it was asked for (or never done).
        /// </summary>
        public void ResumeLayout(bool updateLayout)
        {
            // An extra ResumeLayout does not take the count below zero.
            if (this.suspendLayoutCount > 0)
            {
                this.suspendLayoutCount--;
            }
            if (this.suspendLayoutCount > 0)
            {
                // A layout request is remembered for the last resume.
                this.UpdateOnResumeLayout |= updateLayout;
                return;
            }
            // The first resume lays out even with false, because the block has never been laid
            // out.
            if (updateLayout || this.UpdateOnResumeLayout || !this.IsLayoutInitialized)
            {
                this.UpdateOnResumeLayout = false;
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// Lays out the image, name and description of a block without children.
        /// </summary>
        public virtual void UpdateLayout()
        {
            // While suspended, layout is only marked and runs at the last resume.
            if (this.IsLayoutSuspended)
            {
                this.UpdateOnResumeLayout = true;
                return;
            }

            decimal zoom = this.UseCompactLayout ? 1.0m : this.ZoomLevel;
            // The image is 16 pixels at zoom 1 and 24 at zoom 1.5. Compact layout always uses 16.
            int imageSize = (int)(new decimal(16) * zoom);
            int layoutWidth = this.MinimumSize.Width;
            // The image area includes the gap before the name: 16 + 4 = 20 at zoom 1.
            int imageAreaWidth = (this.Image != null) ? imageSize + this.layoutConstants["ImageToNameGap"] : 0;

            Size nameArea = this.GetNameArea(layoutWidth, imageAreaWidth, 2);
            // The block widens to fit the header. With a minimum of 100, a 120 pixel name, a 20
            // pixel image area and 8 + 8 padding, the width is 156.
            layoutWidth = Math.Max(layoutWidth, nameArea.Width + imageAreaWidth + this.Padding.Horizontal);

            string descOrSummary = this.GetDescriptionAndSummary();
            bool showDescOrSummary = !string.IsNullOrEmpty(descOrSummary) && !this.UseCompactLayout;
            Size descArea = Size.Empty;
            if (showDescOrSummary)
            {
                ICanvasUI canvas = this.GetWorkflowUI() as ICanvasUI;
                int maxDescWidth = (canvas != null ? canvas.MaxDescriptionWidth : null) ?? WFSettings.Current.DefaultMaxDescriptionSummaryWidth;
                // int.MaxValue means no width limit. The text is then cut into lines by
                // EnforceSummaryLineLength, and the value is not scaled, because at zoom above 1
                // the product would not fit an int.
                if (maxDescWidth == int.MaxValue)
                {
                    descOrSummary = ActivityDescription.EnforceSummaryLineLength(descOrSummary);
                }
                else
                {
                    // For example, 300 at zoom 1.25 becomes 375.
                    maxDescWidth = (int)Math.Ceiling(maxDescWidth * zoom);
                }
                descArea = this.MeasureText(descOrSummary, new Size(maxDescWidth, int.MaxValue), this.DescriptionFlags, true);
                // Printable blocks are never cut. A longer description gets room for one line more
                // than the limit: with 13 pixel lines and a limit of 3, anything over 39 pixels
                // becomes 52.
                if (WFSettings.Current.EnforceMaxDescriptionLineCount && descArea.Height > this.DescriptionFont.Height * WFSettings.Current.MaxDescriptionLineCount && !(this is IPrintableActivityUI))
                {
                    descArea.Height = this.DescriptionFont.Height * (WFSettings.Current.MaxDescriptionLineCount + 1);
                    this.IsDescriptionTruncated = true;
                }
                else
                {
                    this.IsDescriptionTruncated = false;
                }
                layoutWidth = Math.Max(layoutWidth, descArea.Width + this.Padding.Horizontal);
            }

            int headerWidth = imageAreaWidth + nameArea.Width;
            int headerHeight = Math.Max(nameArea.Height, this.Image != null ? imageSize : 0);
            // The header is centred between the paddings. With a width of 200, 8 + 8 padding and a
            // 120 pixel header, x = 8 + (184 - 120) / 2 = 40.
            int x = this.Padding.Left + (layoutWidth - this.Padding.Horizontal - headerWidth) / 2;

            if (this.Image != null)
            {
                // In right-to-left layout, the image goes at the header's right end and the name
                // to its left.
                int imageX = this.RightToLeft ? x + headerWidth - imageSize : x;
                this.componentBounds["Image"] = new Rectangle(imageX, this.Padding.Top + (headerHeight - imageSize) / 2, imageSize, imageSize);
            }
            else
            {
                // The Image entry is always present (empty when there is no image), while
                // Description is removed. DrawContent checks both cases.
                this.componentBounds["Image"] = Rectangle.Empty;
            }

            int nameX = x + (this.RightToLeft ? 0 : imageAreaWidth);
            this.componentBounds["Name"] = new Rectangle(nameX, this.Padding.Top + (headerHeight - nameArea.Height) / 2, nameArea.Width, nameArea.Height);
            this.componentBounds["Header"] = new Rectangle(x, this.Padding.Top, headerWidth, headerHeight);

            int layoutHeight = this.Padding.Top + headerHeight;
            if (showDescOrSummary)
            {
                int descY = layoutHeight + this.layoutConstants["NameToDescGap"];
                this.componentBounds["Description"] = new Rectangle(this.Padding.Left + (layoutWidth - this.Padding.Horizontal - descArea.Width) / 2, descY, descArea.Width, descArea.Height);
                layoutHeight = descY + descArea.Height;
            }
            else
            {
                this.componentBounds.Remove("Description");
            }
            // The bottom padding is added before the minimum height applies.
            layoutHeight = Math.Max(layoutHeight + this.Padding.Bottom, this.MinimumSize.Height);

            // an even width keeps the parent's connecting line on the block's center
            if (layoutWidth % 2 == 1)
            {
                layoutWidth++;
            }

            // Adornments take the new size from the arguments. ApplyLayoutUpdate then invalidates
            // and may lay out the parent.
            this.UpdateAdornments(layoutWidth, layoutHeight, null);
            this.ApplyLayoutUpdate(layoutWidth, layoutHeight, null);
        }

        public virtual void Dispose()
        {
            // Repeated calls do nothing.
            if (this.disposed)
            {
                return;
            }
            this.disposed = true;
            this.activity.PropertyChanged -= this.Activity_PropertyChanged;
            foreach (IActivityUIAdornment adornment in this.adornments)
            {
                adornment.Dispose();
            }
            this.adornments.Clear();
            // This frees the fonts built for this block but not the shared system fonts.
            this.ResetFonts();
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The block itself keeps no view state; composites and canvases add theirs.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
        }

        public virtual void WriteXml(XmlWriter writer)
        {
        }

        #endregion

        #region ISupportMinimapComponent

        /// <summary>
        /// On the minimap a block is a filled rectangle (the bounds are already scaled).
        /// </summary>
        public virtual void DrawMinimap(Graphics g, decimal scale, Rectangle bounds)
        {
            // The root block draws nothing on the minimap. An expanded composite draws only an
            // outline, so its children show inside it.
            if (this.parent == null)
            {
                return;
            }
            Brush brush = (this.Enabled && !this.IsAncestorDisabled) ? CanvasTheme.EnabledActivityBackgroundBrush : CanvasTheme.DisabledActivityBackgroundBrush;
            if (this is ICompositeActivityUI && ((ICompositeActivityUI)this).IsExpanded)
            {
                using (Pen pen = new Pen(brush))
                {
                    // Width and height are at least 1, so a tiny block still leaves a mark.
                    g.DrawRectangle(pen, bounds.X, bounds.Y, Math.Max(bounds.Width - 1, 1), Math.Max(bounds.Height - 1, 1));
                }
            }
            else
            {
                g.FillRectangle(brush, bounds);
            }
        }

        void ISupportMinimapComponent.GetToolTip(Obnevio.UI.ToolTipEx.ShowingToolTipEventArgs e, decimal scale, Point originOffset)
        {
            // Blocks show no tooltip on the minimap.
            e.Cancel = true;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Builds the parts of the block that depend on its activity (children for composites).
        /// </summary>
        protected virtual void Initialize()
        {
        }

        protected virtual IActivityUIAdornment[] CreateAdornments()
        {
            // These fields are used by UpdateAdornments and the indicator methods. An override
            // that does not call this leaves them null, and those methods then skip them.
            this.validationAdornment = new ValidationAdornment(this);
            this.executionStateAdornment = new ExecutionStateAdornment(this);
            return new IActivityUIAdornment[] { this.validationAdornment, this.executionStateAdornment };
        }

        protected virtual void UpdateConstants()
        {
            if (this.UseCompactLayout)
            {
                // Compact layout uses fixed gaps. Otherwise each gap is 4 times the zoom, rounded
                // up: zoom 1.1 gives 5.
                this.layoutConstants["ImageToNameGap"] = 3;
                this.layoutConstants["NameToDescGap"] = 1;
            }
            else
            {
                this.layoutConstants["ImageToNameGap"] = (int)Math.Ceiling(new decimal(4) * this.ZoomLevel);
                this.layoutConstants["NameToDescGap"] = (int)Math.Ceiling(new decimal(4) * this.ZoomLevel);
            }
        }

        protected virtual void UpdatePadding()
        {
            if (this.UseCompactLayout)
            {
                // Compact padding is 2 on every side. Otherwise it is 8 by 6 scaled and truncated:
                // zoom 1.5 gives 12 by 9, and zoom 0.9 gives 7 by 5.
                this.Padding = new Padding(2);
            }
            else
            {
                int horz = (int)(new decimal(8) * this.ZoomLevel);
                int vert = (int)(new decimal(6) * this.ZoomLevel);
                this.Padding = new Padding(horz, vert, horz, vert);
            }
        }

        /// <summary>
        /// Places the validation badge in the top corner and the run-state frame over the block.
        /// </summary>
        protected virtual void UpdateAdornments(int width, int height, object additionalData)
        {
            // The badge sits 2 pixels inside the top right corner, or the top left in
            // right-to-left layout. Its bounds are in canvas coordinates, because Left and Top are
            // added.
            int size = this.UseCompactLayout ? 16 : (int)(new decimal(16) * this.ZoomLevel);
            if (this.validationAdornment != null)
            {
                int x = this.RightToLeft ? this.Left + 2 : this.Left + width - size - 2;
                this.validationAdornment.Bounds = new Rectangle(x, this.Top + 2, size, size);
            }
            if (this.executionStateAdornment != null)
            {
                this.executionStateAdornment.Bounds = new Rectangle(this.Left, this.Top, width, height);
            }
        }

        /// <summary>
        /// Takes the new size; a block that changed size has its parent laid out again.
        /// </summary>
        protected virtual void ApplyLayoutUpdate(int width, int height, object data)
        {
            // The block counts as laid out even when its size did not change. Only a size change
            // makes the parent lay out again.
            this.IsLayoutInitialized = true;
            if (this.width != width || this.height != height)
            {
                Rectangle before = this.Bounds;
                this.width = width;
                this.height = height;
                // Both the old and the new area are repainted, because the block may have shrunk.
                this.Invalidate(before);
                this.Invalidate(this.Bounds);
                if (this.parent != null)
                {
                    // The parent's layout may move this block through Left and Top.
                    this.parent.UpdateLayout();
                }
            }
            else
            {
                this.Invalidate(this.Bounds);
            }
        }

        protected virtual void OnParentChanged()
        {
            // A new parent can change the read-only and ancestor state that the badge depends on.
            this.UpdateValidationIndicatorVisibility();
        }

        protected virtual void OnLeftChanged(int oldX, int newX)
        {
        }

        protected virtual void OnTopChanged(int oldY, int newY)
        {
        }

        protected virtual void OnIsHotChanged()
        {
            this.Invalidate();
        }

        protected virtual void OnRightToLeftChanged()
        {
            if (this.validationAdornment != null)
            {
                // The badge takes the new direction, and layout moves it to the other corner.
                this.validationAdornment.RightToLeft = this.RightToLeft;
            }
            this.UpdateLayout();
        }

        protected virtual void OnZoomLevelChanged(decimal oldZoomLevel, decimal newZoomLevel)
        {
            // Fonts are dropped before the layout so that text is measured with the new zoom's
            // font.
            this.ResetFonts();
            this.SuspendLayout();
            this.UpdateConstants();
            this.UpdatePadding();
            this.ResumeLayout(true);
        }

        protected void UpdateValidationIndicatorVisibility()
        {
            if (this.validationAdornment != null)
            {
                bool visible = this.ShowValidationIndicator;
                // A repaint happens only when visibility flips.
                if (this.validationAdornment.Visible != visible)
                {
                    this.validationAdornment.Visible = visible;
                    this.Invalidate(this.validationAdornment.Bounds);
                }
            }
        }

        protected void UpdateValidationIndicatorType()
        {
            if (this.validationAdornment != null)
            {
                this.validationAdornment.IsShowingError = !this.ShowValidationIndicatorAsWarnings;
                this.Invalidate(this.validationAdornment.Bounds);
            }
        }

        /// <summary>
        /// The name's size: on one line when it fits the block (or the maximum name width), else
        /// wrapped to at most maxLines lines.
        /// </summary>
        protected Size GetNameArea(int width, int nameStartOffset, int maxLines)
        {
            // An empty name is measured as one space, so the header keeps one line's height.
            string name = string.IsNullOrEmpty(this.activity.DisplayName) ? " " : this.activity.DisplayName;
            Size singleLine = this.MeasureText(name, new Size(int.MaxValue, int.MaxValue), this.NameFlags & ~TextFormatFlags.WordBreak, false);

            decimal zoom = this.UseCompactLayout ? 1.0m : this.ZoomLevel;
            // The name may use the room inside the block or MaxNameWidth times the zoom, whichever
            // is larger. For a 100 pixel block with 16 pixels of padding and a 20 pixel image
            // area, the room is 64, so 150 applies at zoom 1.
            int maxWidth = Math.Max(width - this.Padding.Horizontal - nameStartOffset, (int)(MaxNameWidth * zoom));
            if (singleLine.Width <= maxWidth)
            {
                return singleLine;
            }

            Size wrapped = this.MeasureText(name, new Size(maxWidth, int.MaxValue), this.NameFlags, false);
            // The name is capped at maxLines lines, and EndEllipsis cuts the rest when it is
            // drawn.
            return new Size(Math.Min(wrapped.Width, maxWidth), Math.Min(wrapped.Height, this.GetNameFontHeight() * maxLines));
        }

        /// <summary>
        /// The description and/or summary the block shows, one under the other.
        /// </summary>
        protected string GetDescriptionAndSummary()
        {
            ActivityDescription description = this.activity.Description;
            if (description == null)
            {
                return string.Empty;
            }

            List<string> parts = new List<string>();
            if (this.ShowDescription && !string.IsNullOrEmpty(description.Description))
            {
                parts.Add(description.Description);
            }
            if (this.ShowSummary && !string.IsNullOrEmpty(description.Summary))
            {
                parts.Add(description.Summary);
            }
            // The description and summary are separated by one newline here, not the tree's blank
            // line.
            return string.Join(Environment.NewLine, parts);
        }

        protected virtual Size MeasureText(string text, Size proposedSize, TextFormatFlags flags, bool useDescriptionFont)
        {
            return TextRenderer.MeasureText(text, useDescriptionFont ? this.DescriptionFont : this.NameFont, proposedSize, flags);
        }

        protected virtual int GetNameFontHeight()
        {
            return this.NameFont.Height;
        }

        protected virtual void DrawBackground(Graphics g)
        {
            // The root block draws no background.
            if (this.parent == null)
            {
                return;
            }

            Rectangle bounds = this.Bounds;
            // A selected compact block fills only its header, grown by 2 pixels sideways and 1
            // pixel up and down.
            if (this.UseCompactLayout && this.IsSelected && this.componentBounds.ContainsKey("Header"))
            {
                Rectangle header = this.componentBounds["Header"];
                header.Offset(this.left, this.top);
                header.Inflate(2, 1);
                g.FillRectangle((this.Enabled && !this.IsAncestorDisabled) ? CanvasTheme.EnabledActivityBackgroundBrush : CanvasTheme.DisabledActivityBackgroundBrush, header);
            }
            else if (!(this is ICompositeActivityUI) || !((ICompositeActivityUI)this).IsExpanded)
            {
                // An expanded composite leaves its area unfilled.
                g.FillRectangle(CanvasTheme.CanvasBackgroundBrush, bounds);
            }

            if (this.IsCut)
            {
                // A cut block gets a dashed border: 2 pixels on, 2 pixels off.
                using (Pen pen = new Pen(CanvasTheme.CutActivityBorder) { DashPattern = new[] { 2f, 2f } })
                {
                    g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                }
            }
        }

        /// <summary>
        /// Selected blocks get a frame in the selection color (solid while the canvas has the
        /// focus).
        /// </summary>
        protected virtual void DrawSelectionIndicator(Graphics g)
        {
            // Compact blocks show selection through the header fill, and the root shows none.
            if (this.UseCompactLayout || this.parent == null)
            {
                return;
            }

            bool selected = this.IsSelected;
            if (selected || this.IsCut)
            {
                using (Brush brush = CanvasTheme.CreateSelectionBrush(this.GetWorkflowUI(), this.IsCut, selected, this.IsSelectionFocus))
                {
                    // The border is 2 pixels times the zoom, truncated, and never less than 1:
                    // zoom 0.4 gives 1.
                    DrawingUtil.DrawBorder(g, brush, Math.Max((int)(new decimal(2) * this.ZoomLevel), 1), this.Bounds);
                }
            }
        }

        protected virtual void DrawHotIndicator(Graphics g)
        {
            if (this.parent == null)
            {
                return;
            }
            Rectangle bounds = this.Bounds;
            // DrawRectangle covers width + 1 pixels, so the 1 pixel reduction keeps the right and
            // bottom edges inside Bounds.
            g.DrawRectangle(SystemPens.HotTrack, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
        }

        /// <summary>
        /// Draws the image, the name and the description or summary where layout put them.
        /// </summary>
        protected virtual void DrawContent(Graphics g)
        {
            bool enabled = this.Enabled && !this.IsAncestorDisabled;
            Image image = this.Image;
            Rectangle bounds;
            if (image != null && this.componentBounds.TryGetValue("Image", out bounds) && !bounds.IsEmpty)
            {
                // Layout stores parts relative to the block, so they are moved to canvas
                // coordinates before drawing.
                bounds.Offset(this.left, this.top);
                this.DrawImage(g, image, bounds);
            }

            if (this.componentBounds.TryGetValue("Name", out bounds))
            {
                bounds.Offset(this.left, this.top);
                Color color = CanvasTheme.GetActivityNameColor(this.UseCompactLayout, this.IsSelected, enabled);
                this.DrawText(g, this.activity.DisplayName, bounds, color, this.NameFlags, false);
            }

            if (this.componentBounds.TryGetValue("Description", out bounds))
            {
                bounds.Offset(this.left, this.top);
                Color color = enabled ? CanvasTheme.EnabledActivityDescription : CanvasTheme.DisabledActivityDescription;
                this.DrawText(g, this.GetDescriptionAndSummary(), bounds, color, this.DescriptionFlags, true);
            }
        }

        protected virtual void DrawAdornments(Graphics g)
        {
            foreach (IActivityUIAdornment adornment in this.adornments)
            {
                if (adornment.Visible)
                {
                    adornment.Draw(g);
                }
            }
        }

        protected virtual void DrawText(Graphics g, string text, Rectangle bounds, Color foreColor, TextFormatFlags flags, bool useDescriptionFont)
        {
            TextRenderer.DrawText(g, text, useDescriptionFont ? this.DescriptionFont : this.NameFont, bounds, foreColor, flags);
        }

        protected virtual void DrawImage(Graphics g, Image image, Rectangle bounds)
        {
            g.DrawImage(image, bounds);
        }

        #endregion

        #region Private Methods

        private TextFormatFlags TextFlags(TextFormatFlags flags)
        {
            // NoPrefix shows an ampersand as itself rather than as an underlined mnemonic.
            flags |= TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix;
            if (this.RightToLeft)
            {
                flags |= TextFormatFlags.RightToLeft;
            }
            return flags;
        }

        private void ResetFonts()
        {
            // System and default fonts are shared, so they are not disposed. The description font
            // is not disposed when it is the same object as the name font.
            if (this.nameFont != null && !this.nameFont.IsSystemFont && this.nameFont != SystemFonts.DefaultFont)
            {
                this.nameFont.Dispose();
            }
            if (this.descriptionFont != null && this.descriptionFont != this.nameFont && !this.descriptionFont.IsSystemFont && this.descriptionFont != SystemFonts.DefaultFont)
            {
                this.descriptionFont.Dispose();
            }
            this.nameFont = null;
            this.descriptionFont = null;
        }

        private void Activity_PropertyChanged(object sender, ComponentModel.PropertyChangedEventArgs e)
        {
            // The property name is the reason passed to Update.
            this.Update(e.PropertyName);
        }

        #endregion
    }
}
