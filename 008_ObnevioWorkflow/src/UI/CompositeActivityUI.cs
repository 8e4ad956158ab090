using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Obnevio.ComponentModel;
using Obnevio.UI;
using static Obnevio.UI.ToolTipEx;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI.Adornments;
using Obnevio.Workflow.UI.DropZones;
using Graphics = System.Drawing.Graphics;
using RectangleF = System.Drawing.RectangleF;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Represents a composite activity block that may contain child blocks.
    /// </summary>
    [PrintableActivityUI(typeof(PrintableCompositeActivityUI), Orientation.Vertical)]
    public class CompositeActivityUI : ActivityUI, ICompositeActivityUI, ISupportMinimapComponent
    {
        /// <summary>
        /// Member variables.
        /// </summary>
        private List<IActivityUI> children = new List<IActivityUI>();
        private ReadOnlyCollection<IActivityUI> childrenAsReadOnly;
        private List<IDropZone> dropZones = new List<IDropZone>();
        private ExpandCollapseAdornment expandCollapseAdornment;
        private Orientation orientation = Orientation.Vertical;
        private bool expanded = true;
        private bool drawConnectingLinesDashed;

        /// <summary>
        /// Constructs a CompositeActivityUI object.
        /// </summary>
        /// <param name="activity">The composite activity proxy object.</param>
        public CompositeActivityUI(ICompositeActivityProxyEx activity) : base(activity)
        {
            Orientation = Orientation.Vertical;
        }

        /// <summary>
        /// The brush used to draw connecting lines.
        /// </summary>
        public static Brush ConnectingLineBrush
        {
            get { return CanvasTheme.ConnectingLineBrush; }
        }

        /// <summary>
        /// A solid pen used to drawing connecting lines.
        /// </summary>
        public static Pen ConnectingLinePenSolid
        {
            get { return CanvasTheme.ConnectingLinePen; }
        }

        /// <summary>
        /// A dashed pen used to drawing connecting lines.
        /// </summary>
        public static Pen ConnectingLinePenDashed
        {
            get
            {
                // CheckPen may return a new pen when the theme colour changes. The dash pattern is
                // set only when the instance changed, so an existing pen is not reconfigured on
                // every get.
                var origValue = connectingLinePenDashed;
                connectingLinePenDashed = DrawingUtil.CheckPen(connectingLinePenDashed, CanvasTheme.ConnectingLine);

                if (connectingLinePenDashed != origValue)
                    connectingLinePenDashed.DashPattern = new[] { 3f, 2f };

                return connectingLinePenDashed;
            }
        }
        private static Pen connectingLinePenDashed;

        /// <summary>
        /// A dashed pen used to drawing connecting lines.
        /// </summary>
        public static Pen ConnectingLinePenDashedShort
        {
            get
            {
                var origValue = connectingLinePenDashedShort;
                connectingLinePenDashedShort = DrawingUtil.CheckPen(connectingLinePenDashedShort, CanvasTheme.ConnectingLine);

                if (connectingLinePenDashedShort != origValue)
                    connectingLinePenDashedShort.DashPattern = new[] { 2f, 1f };

                return connectingLinePenDashedShort;
            }
        }
        private static Pen connectingLinePenDashedShort;

        /// <summary>
        /// A dashed pen used to drawing connecting lines.
        /// </summary>
        public static Pen ConnectingLinePenDashedLong
        {
            get
            {
                var origValue = connectingLinePenDashedLong;
                connectingLinePenDashedLong = DrawingUtil.CheckPen(connectingLinePenDashedLong, CanvasTheme.ConnectingLine);

                if (connectingLinePenDashedLong != origValue)
                    connectingLinePenDashedLong.DashPattern = new[] { 6f, 4f };

                return connectingLinePenDashedLong;
            }
        }
        private static Pen connectingLinePenDashedLong;

        /// <summary>
        /// A dashed pen used to drawing connecting lines.
        /// </summary>
        public static Pen ConnectingLinePenDotted
        {
            get
            {
                var origValue = connectingLinePenDotted;
                connectingLinePenDotted = DrawingUtil.CheckPen(connectingLinePenDotted, CanvasTheme.ConnectingLine);

                if (connectingLinePenDotted != origValue)
                    connectingLinePenDotted.DashPattern = new[] { 1f, 1f };

                return connectingLinePenDotted;
            }
        }
        private static Pen connectingLinePenDotted;

        /// <summary>
        /// Gets the child activities of the current composite activity.
        /// </summary>
        public ReadOnlyCollection<IActivityUI> Children
        {
            get
            {
                // The read-only wrapper is built lazily and reset to null by each method that
                // changes the list. A caller holding an older wrapper still sees the same live
                // list.
                if (childrenAsReadOnly == null)
                    childrenAsReadOnly = new ReadOnlyCollection<IActivityUI>(children);

                return childrenAsReadOnly;
            }
        }

        /// <summary>
        /// Gets the drop zones for this block.
        /// </summary>
        public ReadOnlyCollection<IDropZone> DropZones
        {
            // A new wrapper is made on every call. Callers should not rely on reference equality
            // between calls.
            get { return dropZones.AsReadOnly(); }
        }

        /// <summary>
        /// Gets or sets the orientation of the child blocks.
        /// </summary>
        public Orientation Orientation
        {
            get { return orientation; }
            set
            {
                if (orientation != value)
                {
                    orientation = value;
                    UpdateConstants();

                    if (!SuppressPropertyChangedNotifications)
                        UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether whether the activity child blocks are shown or they are collapsed.
        /// </summary>
        public virtual bool IsExpanded
        {
            get { return expanded; }
            set
            {
                if (expanded != value)
                {
                    // The field is set before the undo transaction and the project update run,
                    // because both read IsExpanded to record the new state.
                    expanded = value;
                    // Padding depends on the expanded state (see UpdatePadding), so it must be
                    // recomputed before any layout.
                    UpdatePadding();

                    if (!SuppressPropertyChangedNotifications)
                        OnExpandedChanged();

                    // This property must be set prior to calling OnExpandedChanged because it
                    // determines whether the composition for this block will be reflected in
                    // the workflow project.
                    Update("ExpandedChanged");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to draw the connecting lines between
        /// parent and child blocks with dashes or as a solid line.
        /// </summary>
        protected bool DrawConnectingLinesDashed
        {
            get { return drawConnectingLinesDashed; }
            set
            {
                if (drawConnectingLinesDashed != value)
                {
                    drawConnectingLinesDashed = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the expand/collapse adornment.
        /// </summary>
        protected ExpandCollapseAdornment ExpandCollapseAdornment
        {
            get { return expandCollapseAdornment; }
            set { expandCollapseAdornment = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the invalid indicator will be shown for the current state of this block.
        /// </summary>
        protected override bool ShowValidationIndicator
        {
            get
            {
                if (!Enabled || IsAncestorDisabled || ReadOnly)
                    return false;

                bool value = !Activity.IsValid;

                // A collapsed block hides its children, so a descendant's invalid state is shown
                // on this block instead.
                if (!IsExpanded)
                    value |= !AreAllDescendentsValid(this, out var _);

                return value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the validation indicator should be warnings or errors.
        /// </summary>
        protected override bool ShowValidationIndicatorAsWarnings
        {
            get
            {
                if (Activity.HasErrors)
                    return false;

                // When the block is expanded, descendants show their own indicators, so only this
                // activity's error state decides the type.
                if (!IsExpanded && !AreAllDescendentsValid(this, out var onlyWarnings))
                    return onlyWarnings;

                return true;
            }
        }

        /// <summary>
        /// Gets or sets an optional sorter for this activity, which ensures that child activities are added
        /// to the block in a particular order.
        /// </summary>
        protected Comparison<IActivityUI> ChildSorter { get; set; }

        /// <summary>
        /// Returns the pen to use to draw connecting lines.
        /// </summary>
        /// <param name="scale">The scale as a <see cref="decimal"/>.</param>
        /// <param name="zoomLevel">The zoom level.</param>
        /// <returns>A <see cref="Pen"/> representing the brush to use to draw the connecting line between this block and its children.</returns>
        public static Pen GetConnectingLinePen(bool dashedPen, decimal scale, decimal zoomLevel)
        {
            if (dashedPen)
            {
                // Only a full-scale draw picks its dash pattern from the zoom level. Any other
                // scale, such as the minimap, always gets the dotted pen.
                if (scale == new decimal(10, 0, 0, false, 1)) // 1.0
                {
                    if (zoomLevel == new decimal(20, 0, 0, false, 1)) // 2.0
                        return ConnectingLinePenDashedLong;
                    if (zoomLevel == new decimal(10, 0, 0, false, 1) || zoomLevel == new decimal(75, 0, 0, false, 2)) // 1.0 or 0.75
                        return ConnectingLinePenDashed;
                    if (zoomLevel == new decimal(5, 0, 0, false, 1)) // 0.5
                        return ConnectingLinePenDashedShort;
                    if (zoomLevel == new decimal(25, 0, 0, false, 2)) // 0.25
                        return ConnectingLinePenDotted;

                    // At full scale, only the zoom levels 2.0, 1.0, 0.75, 0.5 and 0.25 are
                    // supported. Any other zoom throws instead of falling back to a pen.
                    throw WER.NewInvalidOperationException(633, zoomLevel);
                }

                return ConnectingLinePenDotted;
            }
            
            return ConnectingLinePenSolid;
        }

        /// <summary>
        /// Handles the double-click event.
        /// </summary>
        /// <param name="location">Parameters of the mouse event.</param>
        /// <param name="button">The which mouse button was pressed.</param>
        /// <returns>True if the event was handled successfully</returns>
        public override bool HandleDoubleClick(Point location, MouseButtons button)
        {
            // See if the double-click was on the header of a block and expand/collapse it.
            if (button == MouseButtons.Left && ComponentBounds.ContainsKey("Header"))
            {
                Rectangle bounds = ComponentBounds["Header"];
                // ComponentBounds are relative to the block, while location is in canvas
                // coordinates.
                bounds.Offset(Left, Top);

                if (bounds.Contains(location))
                {
                    IsExpanded = !IsExpanded;
                    return true;
                }
            }

            return base.HandleDoubleClick(location, button);
        }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        public override void Dispose()
        {
            childrenAsReadOnly = null;

            // Iterate over a copy, because the list is changed inside the loop.
            foreach (IActivityUI child in children.ToArray())
            {
                child.Dispose();
                children.Remove(child);
            }

            base.Dispose();
        }

        /// <summary>
        /// Informs the block that the specified named object has been updated.
        /// </summary>
        /// <param name="reason">The name of the object that has been updated.</param>
        public override void Update(string reason)
        {
            base.Update(reason);

            // A change to enabled state cascades down so that descendants can re-evaluate
            // IsAncestorDisabled.
            if (reason == "Enabled" || reason == "AncestorEnabledChanged")
            {
                foreach (IActivityUI child in children)
                    child.Update("AncestorEnabledChanged");
            }
            else if (reason == "ShowExpandCollapseAdornmentChanged")
            {
                UpdateExpandCollapseAdornmentVisibility();

                foreach (IActivityUI child in children)
                {
                    if (child is ICompositeActivityUI)
                        child.Update("ShowExpandCollapseAdornmentChanged");
                }
            }
            else if (reason == "ActivityExpandedChanged" || reason == "ActivityIsValidChanged" || reason == "ActivityEnabledChanged")
            {
                UpdateValidationIndicatorVisibility();
                UpdateValidationIndicatorType();

                if (Parent != null)
                    Parent.Update(reason);
            }
            else if (reason == "ActivityDisplayNameChanged" || reason == "ActivityDescriptionChanged")
            {
                if (Parent != null)
                    Parent.Update(reason);
            }
            else if (reason == "ExpandedChanged")
            {
                // Update the validation indicator based on the expanded state of this block.
                UpdateValidationIndicatorVisibility();
                UpdateValidationIndicatorType();

                // The composition has changed, so be sure to update related blocks.
                if (Parent != null)
                    Parent.Update("ActivityExpandedChanged");
            }
        }

        /// <summary>
        /// Updates the layout of the block based on its name, description, state, etc.
        /// </summary>
        public override void UpdateLayout()
        {
            if (IsLayoutSuspended)
            {
                // The layout is deferred, and the flag asks ResumeLayout to run it later.
                UpdateOnResumeLayout = true;
                return;
            }

            // Compact layout always lays out at a zoom of 1.0 whatever ZoomLevel is.
            decimal layoutZoom = UseCompactLayout ? new decimal(10, 0, 0, false, 1) : ZoomLevel;
            // A collapsed block ignores its children's widths.
            int width = IsExpanded ? Math.Max(GetWidthBasedOnChildren(), MinimumSize.Width) : MinimumSize.Width;

            int imageSize = (int)(new decimal(16) * layoutZoom);
            int expandCollapseSize = (int)(new decimal(16) * layoutZoom);

            int expandCollapseAreaWidth = (ExpandCollapseAdornment != null && ExpandCollapseAdornment.Visible)
                ? expandCollapseSize + LayoutConstants["ExpandCollapseToImageGap"] : 0;

            int imageAreaWidth = (Image != null)
                ? imageSize + LayoutConstants["ImageToNameGap"] : 0;

            int nameStartOffset = expandCollapseAreaWidth + imageAreaWidth;
            Size nameArea = GetNameArea(width, nameStartOffset, 2);
            string descOrSummary = GetDescriptionAndSummary();

            // Determine whether to draw the description/summary.
            bool showDescOrSummary = !string.IsNullOrEmpty(descOrSummary) && !UseCompactLayout;
            int descAreaWidth = 0;

            if (showDescOrSummary)
            {
                int maxDescWidth = ((ICanvasUI)GetWorkflowUI())?.MaxDescriptionWidth
                                    ?? WFSettings.Current.DefaultMaxDescriptionSummaryWidth;

                // If the maxDescWidth is max int then don't wrap and
                // just deal with an ellipses being drawn by GDI+.
                if (maxDescWidth == int.MaxValue)
                    descOrSummary = ActivityDescription.EnforceSummaryLineLength(descOrSummary);
                else
                    maxDescWidth = (int)Math.Ceiling((decimal)maxDescWidth * layoutZoom);

                descAreaWidth = MeasureText(descOrSummary, new Size(maxDescWidth, int.MaxValue), DescriptionFlags, true).Width;

                // The description can only widen the block. If it is narrower than the block, it
                // keeps its measured width so it can be centred.
                if (descAreaWidth + Padding.Horizontal > width)
                    width = descAreaWidth + Padding.Horizontal;
                else
                    descAreaWidth = Math.Min(descAreaWidth, width - Padding.Horizontal);
            }

            // Determine the width of this block based on the name
            // and the description/summary, whichever is greater.
            width = Math.Max(nameArea.Width + Padding.Horizontal + nameStartOffset, width);

            // Determine the width and height of the header area (union of image/name area).
            int headerWidth = nameStartOffset + nameArea.Width;
            int headerHeight = Math.Max(nameArea.Height, Math.Max(expandCollapseSize, Image != null ? imageSize : 0));

            // Determine the first start location X of the header to center it horizontally.
            int x = Padding.Left + (width - Padding.Horizontal - headerWidth) / 2;

            if (Image != null)
            {
                // Determine the location of the image based on the centered X location of the header area.
                int imageX = x + (RightToLeft ? headerWidth - expandCollapseAreaWidth - imageSize : expandCollapseAreaWidth);
                int imageY = Padding.Top + (headerHeight - imageSize) / 2;

                ComponentBounds["Image"] = new Rectangle(imageX, imageY, imageSize, imageSize);
            }
            else
            {
                ComponentBounds["Image"] = Rectangle.Empty;
            }

            // Determine the location of the name based on the centered X location of the header area.
            int nameX = x + (RightToLeft ? 0 : nameStartOffset);
            int nameY = Padding.Top + (headerHeight - nameArea.Height) / 2;

            ComponentBounds["Name"] = new Rectangle(nameX, nameY, nameArea.Width, nameArea.Height);

            if (showDescOrSummary)
            {
                // Determine the first start location X of the description/summary to center it horizontally.
                int descX = Padding.Left + (width - Padding.Horizontal - descAreaWidth) / 2;

                // Determine the location of the description/summary based on the centered X location of the name.
                int descY = Padding.Top + headerHeight + LayoutConstants["NameToDescGap"];
                int descAreaHeight = MeasureText(descOrSummary, new Size(descAreaWidth, int.MaxValue), DescriptionFlags, true).Height;

                // Printable blocks are never truncated; only the on-screen layout caps the line
                // count. The extra line reserves room for the truncation marker.
                if (WFSettings.Current.EnforceMaxDescriptionLineCount && descAreaHeight > (DescriptionFont.Height * WFSettings.Current.MaxDescriptionLineCount) && !(this is IPrintableActivityUI))
                {
                    descAreaHeight = DescriptionFont.Height * (WFSettings.Current.MaxDescriptionLineCount + 1);
                    IsDescriptionTruncated = true;
                }
                else
                {
                    IsDescriptionTruncated = false;
                }

                ComponentBounds["Description"] = new Rectangle(descX, descY, descAreaWidth, descAreaHeight);
            }
            else
            {
                ComponentBounds.Remove("Description");
            }

            // Determine the bounds of the header area (union of image/name area).
            ComponentBounds["Header"] = new Rectangle(x, Padding.Top, headerWidth, headerHeight);

            // Be sure that the total width is an even number so the connecting
            // lines for child blocks will be drawn through the center of the block.
            if (width % 2 == 1)
                width++;

            int descToCenterOffset = showDescOrSummary ? (LayoutConstants["NameToDescGap"] + ComponentBounds["Description"].Height) : 0;
            int centerToContentsOffset = headerHeight + descToCenterOffset;
            Rectangle contentBounds = new Rectangle(Padding.Left, Padding.Top + centerToContentsOffset, width - Padding.Horizontal, 0);

            // Determine the bounds for the contents, whose height depends on the child blocks.
            ComponentBounds["Contents"] = contentBounds;
            Point[] childLocations;

            // In compact layout an expanded block with no children takes no content space.
            // Otherwise an empty block reserves three description lines for the drop target.
            if (IsExpanded && (!UseCompactLayout || Children.Count > 0))
            {
                int topPadding = LayoutConstants["SpaceAboveChildren"];
                int bottomPadding = LayoutConstants["SpaceBelowChildren"];

                if (children.Count > 0)
                {
                    if (Orientation == Orientation.Horizontal)
                    {
                        int childrenHeight = UpdateChildLocationsHorizontally(width, out childLocations);
                        contentBounds.Height = topPadding + childrenHeight + bottomPadding;
                    }
                    else
                    {
                        int childrenHeight = UpdateChildLocationsVertically(width, out childLocations);
                        contentBounds.Height = topPadding + childrenHeight + bottomPadding;
                    }
                }
                else
                {
                    contentBounds.Height = topPadding + DescriptionFont.Height * 3 + bottomPadding;
                    childLocations = null;
                }

                // Be sure to include the header space below the header area.
                contentBounds.Height += LayoutConstants["HeaderToLinesGap"];
            }
            else
            {
                contentBounds.Height = 0;
                childLocations = null;
            }

            // Now that we know our total height, we can set our height.
            int height = Padding.Top + centerToContentsOffset + contentBounds.Height + Padding.Bottom;

            // Contents is stored again because the height was only known after the children were
            // laid out. Drop zones and adornments read this entry.
            ComponentBounds["Contents"] = contentBounds;
            // These steps must run in this order. Adornments and drop zones use the new child
            // locations before ApplyLayoutUpdate moves the children, and they add Left and Top
            // themselves.
            UpdateAdornments(width, height, childLocations);
            UpdateDropZones(width, height, childLocations);
            ApplyLayoutUpdate(width, height, childLocations);
        }

        /// <summary>
        /// Gets the index to insert a child block based on the specified point.
        /// </summary>
        /// <param name="point">The location to get the insert index.</param>
        /// <returns>The insert index at the specified point.</returns>
        /// <remarks>
        /// The location is typically the the bounds of the block as it is dragged around
        /// the canvas. If this location crosses just over the middle of another child block,
        /// the returned index will reflect where this block would like to be so the user
        /// can re-arrange blocks by dragging them around.
        /// </remarks>
        public virtual int GetInsertIndex(Point point)
        {
            ReadOnlyCollection<IActivityUI> list = Children;

            // A collapsed block always inserts at the end.
            if (IsExpanded)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (Orientation == Orientation.Vertical)
                    {
                        // The comparison is with the child's top edge, not its midpoint, so a
                        // point inside a child maps to the next index.
                        if (point.Y < list[i].Top)
                            return i;
                    }
                    else
                    {
                        if (point.X < list[i].Left)
                            return i;
                    }
                }
            }

            return list.Count;
        }

        /// <summary>
        /// Adds a child block to this composite block.
        /// </summary>
        /// <param name="child">The child block to add to this block.</param>
        /// <param name="index">The index at which to insert the block.</param>
        public void AddChild(IActivityUI child, int index)
        {
            // An index of -1 or any other out-of-range value appends to the end.
            if (index < 0 || index >= children.Count)
                children.Add(child);
            else
                children.Insert(index, child);

            // When a sorter is set, it overrides the requested index.
            if (ChildSorter != null)
                children.Sort(ChildSorter);

            childrenAsReadOnly = null;

            // Be sure to expand all parents
            for (ICompositeActivityUI parent = this; parent != null; parent = parent.Parent)
            {
                parent.IsExpanded = true;
            }

            SetInheritedProperties(child);
        }

        /// <summary>
        /// Removes a child block from this composite activity.
        /// </summary>
        /// <param name="child">The child block to remove.</param>
        public void RemoveChild(IActivityUI child)
        {
            children.Remove(child);
            childrenAsReadOnly = null;
        }

        /// <summary>
        /// Moves a child activity to a different location within the set of child blocks.
        /// </summary>
        /// <param name="child">The child block that should be moved.</param>
        /// <param name="newIndex">The new index for the child block.</param>
        public void MoveChild(IActivityUI child, int newIndex)
        {
            // newIndex refers to the list after removal. When moving forward this means the target
            // index should already allow for the removed item.
            children.Remove(child);
            children.Insert(newIndex, child);

            if (ChildSorter != null)
                children.Sort(ChildSorter);

            childrenAsReadOnly = null;
        }

        /// <summary>
        /// Reads the Xml from an XmlReader.
        /// </summary>
        /// <param name="reader"></param>
        public override void ReadXml(XmlReader reader)
        {
            base.ReadXml(reader);

            // Notifications are suppressed so that restoring state does not create undo entries or
            // repeated layouts. The flag is not restored if reading throws.
            SuppressPropertyChangedNotifications = true;

            if (reader.IsStartElement("Expanded"))
                IsExpanded = bool.Parse(reader.ReadElementString("Expanded"));

            while (reader.IsStartElement("Activity"))
            {
                string key = reader.GetAttribute("Key");
                IActivityUI activityUI = null;

                // Children are matched by Key when one is present, otherwise by display name. With
                // duplicate names, the first match gets the state.
                if (!string.IsNullOrWhiteSpace(key))
                {
                    activityUI = children.FirstOrDefault(x => x.Activity.Key == key);
                }
                else
                {
                    string name = reader.GetAttribute("Name");
                    activityUI = children.Find(x => x.Activity.DisplayName == name);
                }

                if (activityUI != null)
                {
                    // An empty element has no end tag, so it is skipped with a single Read.
                    // Calling ReadEndElement would fail.
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                    }
                    else
                    {
                        reader.ReadStartElement("Activity");
                        activityUI.ReadXml(reader);
                        reader.ReadEndElement();
                    }
                }
                else
                {
                    // Unmatched entries are skipped. reader.Skip moves past the whole element,
                    // including its child nodes.
                    reader.Skip();
                }
            }

            SuppressPropertyChangedNotifications = false;
        }

        /// <summary>
        /// Writes the Xml from this object to an XmlWriter.
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);

            writer.WriteElementString("Expanded", IsExpanded.ToString());

            foreach (IActivityUI activityUI in children)
            {
                writer.WriteStartElement("Activity");
                writer.WriteAttributeString("Name", activityUI.Activity != null ? activityUI.Activity.DisplayName : string.Empty);
                writer.WriteAttributeString("Key", activityUI.Activity != null ? activityUI.Activity.Key : string.Empty);
                activityUI.WriteXml(writer);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Draws the activity at the specified scale that appears on the minimap.
        /// </summary>
        /// <param name="g">The graphics object to draw into.</param>
        /// <param name="scale">The scale as a <see cref="decimal"/></param>
        /// <param name="bounds">Where to draw the activity (already scaled).</param>
        public override void DrawMinimap(Graphics g, decimal scale, Rectangle bounds)
        {
            var workflowUI = GetWorkflowUI();
            var container = workflowUI?.Container;

            if (container != null && IsExpanded)
            {
                // Draw children
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    IActivityUI activityUI = children[i];

                    if (activityUI is ISupportMinimapComponent minimapActivityUI)
                    {
                        int xOffset = 0;
                        if (!RightToLeft)
                        {
                            xOffset = container.EffectiveHorizontalScrollBarValue;
                        }
                        else
                        {
                            // In right-to-left mode the horizontal offset is measured from the
                            // right end of the scroll range, less the vertical scrollbar width.
                            xOffset = -container.EffectiveVerticalScrollBarWidth + (container.HorizontalScrollBar.IsVisible ? container.HorizontalScrollBar.MaximumScrollValue - container.HorizontalScrollBar.Value : 0);
                        }

                        int childX = DrawingUtil.ScaleValue(scale, activityUI.Left + xOffset);
                        int childY = DrawingUtil.ScaleValue(scale, activityUI.Top + container.EffectiveVerticalScrollBarValue);
                        int childWidth = DrawingUtil.ScaleValueAndMakeEven(scale, activityUI.Width);
                        int childHeight = DrawingUtil.ScaleValue(scale, activityUI.Height);

                        minimapActivityUI.DrawMinimap(g, scale, new Rectangle(childX, childY, childWidth, childHeight));
                    }
                }

                // Draw Connecting Lines
                Point offset = Point.Empty;
                if (!RightToLeft)
                {
                    offset = new Point(container.EffectiveHorizontalScrollBarValue, container.EffectiveVerticalScrollBarValue);
                }
                else
                {
                    int xOffset = -container.EffectiveVerticalScrollBarWidth + (container.HorizontalScrollBar.IsVisible ? container.HorizontalScrollBar.MaximumScrollValue - container.HorizontalScrollBar.Value : 0);
                    offset = new Point(xOffset, container.EffectiveVerticalScrollBarValue);
                }
                DrawConnectingLines(g, scale, offset);
            }

            base.DrawMinimap(g, scale, bounds);
        }

        void ISupportMinimapComponent.GetToolTip(ShowingToolTipEventArgs e, decimal scale, Point originOffset)
        {
            // Cancel starts as true, so nothing is shown unless a child or this block accepts the
            // tooltip below.
            e.Cancel = true;

            var workflowUI = GetWorkflowUI();
            var container = workflowUI?.Container;

            if (container != null)
            {
                // Get ToolTip from child
                if (IsExpanded)
                {
                    // First search children such that all child activities will put the TooltipControl
                    // in a mode where it would ignore any composite activities during mouseover.
                    // This ensures that composite activities' tooltips are not shown when a leaf
                    // activity is hovered over.  Once a composite activity is hovered over, however, we
                    // still handle that normally as usual.
                    List<Rectangle> childRectangles = new List<Rectangle>();

                    foreach (IActivityUI activity in children)
                    {
                        int xOffset = 0;
                        if (!RightToLeft)
                        {
                            xOffset = container.EffectiveHorizontalScrollBarValue;
                        }
                        else
                        {
                            xOffset = -container.EffectiveVerticalScrollBarWidth + (container.HorizontalScrollBar.IsVisible ? container.HorizontalScrollBar.MaximumScrollValue - container.HorizontalScrollBar.Value : 0);
                        }

                        int childX = originOffset.X + DrawingUtil.ScaleValue(scale, activity.Left + xOffset);
                        int childY = originOffset.Y + DrawingUtil.ScaleValue(scale, activity.Top + container.EffectiveVerticalScrollBarValue);
                        int childWidth = DrawingUtil.ScaleValueAndMakeEven(scale, activity.Width);
                        int childHeight = DrawingUtil.ScaleValue(scale, activity.Height);

                        Rectangle rect = new Rectangle(childX, childY, childWidth, childHeight);

                        if (ShouldShowMinimapToolTip(activity, rect, e))
                        {
                            // A composite child recurses into its own children. If it leaves
                            // Cancel true, the search continues with the next sibling.
                            if (activity is ICompositeActivityUI compositeActivityUI && activity is ISupportMinimapComponent minimapActivityUI)
                            {
                                minimapActivityUI.GetToolTip(e, scale, originOffset);
                            }
                            else
                            {
                                e.Cancel = false;
                                e.MouseMoveBounds = rect;
                                e.MouseMoveExceptions.Clear();
                                SetToolTipTextAndTitle(e, activity.Activity, false, false);
                            }
                            if (!e.Cancel)
                            {
                                return;
                            }
                        }

                        // Cache rectangle of child
                        childRectangles.Add(rect);
                    }

                    // Inform tooltip control to ignore all child rectangles that we just looked at
                    e.MouseMoveExceptions.Clear();
                    foreach (Rectangle rect in childRectangles)
                    {
                        e.MouseMoveExceptions.Add(rect);
                    }
                }

                // Get own ToolTip
                if (Parent != null)
                {
                    int xOffset = 0;
                    if (!RightToLeft)
                    {
                        xOffset = container.EffectiveHorizontalScrollBarValue;
                    }
                    else
                    {
                        xOffset = -container.EffectiveVerticalScrollBarWidth + (container.HorizontalScrollBar.IsVisible ? container.HorizontalScrollBar.MaximumScrollValue - container.HorizontalScrollBar.Value : 0);
                    }

                    int x = originOffset.X + DrawingUtil.ScaleValue(scale, Left + xOffset);
                    int y = originOffset.Y + DrawingUtil.ScaleValue(scale, Top + container.EffectiveVerticalScrollBarValue);
                    int width = DrawingUtil.ScaleValueAndMakeEven(scale, Width);
                    int height = DrawingUtil.ScaleValue(scale, Height);

                    Rectangle rect = new Rectangle(x, y, width, height);

                    e.Cancel = false;
                    e.MouseMoveBounds = rect;

                    SetToolTipTextAndTitle(e, Activity, false, false);
                }
            }
        }

        /// <summary>
        /// Determines whether the minimap tooltip of the specified child block should be shown.
        /// </summary>
        /// <param name="activityUI">The child block.</param>
        /// <param name="bounds">The scaled bounds of the child block on the minimap.</param>
        /// <param name="e">The tooltip event arguments.</param>
        /// <returns>True if the tooltip position lies within the bounds.</returns>
        protected virtual bool ShouldShowMinimapToolTip(IActivityUI activityUI, Rectangle bounds, ShowingToolTipEventArgs e)
        {
            return bounds.Contains(e.Position);
        }

        /// <summary>
        /// Sets the tooltip text and title for the specified activity.
        /// </summary>
        /// <param name="e">The tooltip event arguments.</param>
        /// <param name="activity">The activity whose information is shown.</param>
        /// <param name="includeDescription">Whether to show the description.</param>
        /// <param name="includeSummary">Whether to show the summary.</param>
        protected void SetToolTipTextAndTitle(ShowingToolTipEventArgs e, IActivityProxyEx activity, bool includeDescription, bool includeSummary)
        {
            if (includeDescription && includeSummary)
            {
                e.ToolTipTitle = activity.DisplayName;

                string description = activity.Description.Description;
                string summary = activity.Description.Summary;

                if (string.IsNullOrEmpty(description))
                    e.ToolTipText = summary;
                else if (string.IsNullOrEmpty(summary))
                    e.ToolTipText = description;
                else
                    e.ToolTipText = description + Environment.NewLine + Environment.NewLine + summary;

                if (string.IsNullOrEmpty(e.ToolTipText))
                    e.ToolTipText = Resources.ToolTip_NoDescriptionOrSummary;
            }
            else if (includeDescription)
            {
                e.ToolTipTitle = activity.DisplayName;
                e.ToolTipText = activity.Description.Description;

                if (string.IsNullOrEmpty(e.ToolTipText))
                    e.ToolTipText = Resources.ToolTip_NoDescription;
            }
            else if (includeSummary)
            {
                e.ToolTipTitle = activity.DisplayName;
                e.ToolTipText = activity.Description.Summary;

                if (string.IsNullOrEmpty(e.ToolTipText))
                    e.ToolTipText = Resources.ToolTip_NoSummary;
            }
            else
            {
                e.ToolTipTitle = null;
                e.ToolTipText = activity.DisplayName;
            }
        }

        /// <summary>
        /// Initializes this block by creating UI blocks for all its children (recursively).
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // Child UIs are added with index -1, so they append in the activity's order unless a
            // sorter reorders them. The parent is assigned after AddChild, so the
            // ancestor-expansion loop in AddChild stops at this block.
            foreach (IActivityProxyEx child in ((ICompositeActivityProxyEx)Activity).Children)
            {
                IActivityUI activityUI = CreateActivityUI(child);

                if (activityUI != null)
                {
                    AddChild(activityUI, -1);
                    activityUI.Parent = this;
                }
            }
        }

        /// <summary>
        /// Create an <see cref="IActivityUI"/> for the specified activity.
        /// </summary>
        /// <param name="child">The activity represented by the <see cref="IActivityUI"/>.</param>
        /// <returns>An <see cref="IActivityUI"/> that represents the specified activity.</returns>
        protected virtual IActivityUI CreateActivityUI(IActivityProxyEx child)
        {
            return ActivityUIFactory.CreateActivityUI(child);
        }

        /// <summary>
        /// Called when the left coordinate of this block changes, used to update the sub-blocks.
        /// </summary>
        /// <param name="oldX">The original X coordinate of the block.</param>
        /// <param name="newX">The new X coordinate of the block.</param>
        protected override void OnLeftChanged(int oldX, int newX)
        {
            base.OnLeftChanged(oldX, newX);

            // Children are shifted by the same delta. Composite children then move their own
            // children through this same override.
            foreach (IActivityUI child in children)
                child.Left = child.Left + (newX - oldX);
        }

        /// <summary>
        /// Called when the top coordinate of this block changes, used to update the sub-blocks.
        /// </summary>
        /// <param name="oldY">The original Y coordinate of the block.</param>
        /// <param name="newY">The new Y coordinate of the block.</param>
        protected override void OnTopChanged(int oldY, int newY)
        {
            base.OnTopChanged(oldY, newY);

            foreach (IActivityUI child in children)
                child.Top = child.Top + (newY - oldY);
        }

        /// <summary>
        /// Called when the parent of this block changes.
        /// </summary>
        protected override void OnParentChanged()
        {
            base.OnParentChanged();

            foreach (IActivityUI child in children)
            {
                child.Update("IsValid");
                child.Update("ShowDescriptionsByDefaultChanged");
                child.Update("ShowSummariesByDefaultChanged");
            }

            Update("ShowExpandCollapseAdornmentChanged");
        }

        /// <summary>
        /// Updates the adorners placed on the block.
        /// </summary>
        /// <param name="width">The maximum width for the background area.</param>
        /// <param name="height">The maximum height for the background area.</param>
        /// <param name="additionalData">An system.object containing additional data.</param>
        protected override void UpdateAdornments(int width, int height, object additionalData)
        {
            base.UpdateAdornments(width, height, additionalData);
            UpdateExpandCollapseAdornment(width, height, additionalData);
        }

        /// <summary>
        /// Updates the expand/collapse adornment placed on the block.
        /// </summary>
        /// <param name="width">The maximum width for the background area.</param>
        /// <param name="height">The maximum height for the background area.</param>
        /// <param name="additionalData">An system.object containing additional data.</param>
        protected virtual void UpdateExpandCollapseAdornment(int width, int height, object additionalData)
        {
            if (expandCollapseAdornment != null)
            {
                Rectangle before = expandCollapseAdornment.Bounds;
                // In compact layout the adornment is always 16 pixels. Otherwise its size is 16
                // times the zoom.
                int size = UseCompactLayout ? 16 : (int)(new decimal(16) * ZoomLevel);

                int x = Left;

                if (!RightToLeft)
                {
                    // In left-to-right mode the adornment sits to the left of the image, or to the
                    // left of the name when there is no image.
                    if (!ComponentBounds.ContainsKey("Image") || ComponentBounds["Image"].IsEmpty)
                        x += ComponentBounds["Name"].Left;
                    else
                        x += ComponentBounds["Image"].Left - LayoutConstants["ExpandCollapseToImageGap"];

                    x -= size;
                }
                else
                {
                    if (!ComponentBounds.ContainsKey("Image") || ComponentBounds["Image"].IsEmpty)
                        x += ComponentBounds["Name"].Right;
                    else
                        x += ComponentBounds["Image"].Right + LayoutConstants["ExpandCollapseToImageGap"] ;
                }

                int y = Top + Padding.Top + (ComponentBounds["Header"].Height - size) / 2;

                expandCollapseAdornment.Bounds = new Rectangle(x, y, size, size);

                // Update invalidated area.
                Invalidate(before);
                Invalidate(expandCollapseAdornment.Bounds);
            }
        }

        /// <summary>
        /// Updates the drop zones placed on the block.
        /// </summary>
        /// <param name="width">The maximum width for the background area.</param>
        /// <param name="height">The maximum height for the background area.</param>
        /// <param name="additionalData">An system.object containing additional data.</param>
        protected virtual void UpdateDropZones(int width, int height, object additionalData)
        {
            ClearDropZones();

            // This is null unless the block is expanded with children. It is read only in the
            // branch that has children.
            Point[] locations = (Point[])additionalData;
            Rectangle contentBounds = ComponentBounds["Contents"];

            if (IsExpanded)
            {
                int topPadding = LayoutConstants["SpaceAboveChildren"];
                int bottomPadding = LayoutConstants["SpaceBelowChildren"];
                // Define the orientation requirement for this DZ, for calculating the size of any drop-zone-allotted space between activity blocks.
                Size extraSpace = Size.Empty;

                if (UseCompactLayout)
                    extraSpace = new Size(5, 4);
                else
                {
                    extraSpace.Width = (int)Math.Floor(new decimal(6) * ZoomLevel);
                    extraSpace.Height = (int)Math.Floor(new decimal(7) * ZoomLevel);
                }

                decimal scale = UseCompactLayout ? new decimal(10, 0, 0, false, 1) : ZoomLevel;

                if (children.Count == 0)
                {
                    // Empty Composite activity, there's no child activities so drop zone is the plus box area
                    EmptyCompositeDropZone emptyCompositeDZ = new EmptyCompositeDropZone(this, 0);

                    if (UseCompactLayout && Parent != null)
                    {
                        Rectangle header = base.ComponentBounds["Header"];
                        emptyCompositeDZ.Bounds = new Rectangle(Left + header.X, Top + header.Y, header.Width, header.Height);
                    }
                    else
                    {
                        int offsetY = LayoutConstants["HeaderToLinesGap"];
                        int width2 = Math.Min(contentBounds.Width, (int)Math.Floor(new decimal(90) * scale));
                        emptyCompositeDZ.Bounds = new Rectangle(base.Left + contentBounds.Left + (contentBounds.Width - width2) / 2, base.Top + contentBounds.Top + topPadding + offsetY, width2, contentBounds.Height - topPadding - bottomPadding - offsetY);
                    }

                    // extraSpace is empty only when ZoomLevel is small enough that the floored
                    // values are both zero.
                    if(extraSpace != Size.Empty)
                        // Make the drop zones a bit easier to find by making them larger
                        emptyCompositeDZ.Bounds = new Rectangle(emptyCompositeDZ.Bounds.X - extraSpace.Width,
                        emptyCompositeDZ.Bounds.Y - extraSpace.Height, emptyCompositeDZ.Bounds.Width + (2 * extraSpace.Width), emptyCompositeDZ.Bounds.Height + (2 * extraSpace.Height));

                    AddDropZone(emptyCompositeDZ);
                }
                else
                {
                    if (Orientation == Orientation.Vertical)
                    {
                        // Vertical Composite Activity with child activities

                        int spaceBetween = LayoutConstants["SpaceBetweenChildren_Vert"];

                        int width2 = (int)Math.Floor(new decimal(50) * scale);

                        int x = Left + contentBounds.Left + (contentBounds.Width - width2) / 2;

                        for (int i = 0; i <= children.Count; i++)
                        {
                            AnchorDropZone anchorDZ = new AnchorDropZone(this, i);

                            // An expanded vertical composite above already ends with bottom
                            // padding, so this zone is only grown downward, not up into it.
                            bool directlyAboveIsExpandedComposite = (i > 0 && children[i-1] is ICompositeActivityUI prev && prev.Orientation == Orientation.Vertical && prev.IsExpanded);

                            if (i == children.Count)
                            {
                                // The last zone is shorter inside the root block or a horizontal
                                // parent. This subtracts nothing, so the zone keeps the full
                                // bottom padding.
                                bool shortHeightNeeded = (Activity == Activity.RootActivity || (Parent != null && Parent.Orientation == Orientation.Horizontal));
                                anchorDZ.Bounds = new Rectangle(x, Top + contentBounds.Bottom - bottomPadding, width2, bottomPadding - (shortHeightNeeded ? 0 : extraSpace.Height));
                            }
                            else
                            {
                                // Use childLocations point to calculate approximately where the top of the 
                                // child block is based on the point at which we want the y for.
                                var y = locations[i].Y - spaceBetween;
                                anchorDZ.Bounds = new Rectangle(x, y, width2, spaceBetween);
                                
                            }

                            if(extraSpace != Size.Empty)
                            {
                                // Make the drop zones a bit easier to find by making them larger
                                // Vertical Space between children, 1st, and last children drop zones require changes in their Y value.
                                if(directlyAboveIsExpandedComposite)
                                    anchorDZ.Bounds = new Rectangle(anchorDZ.Bounds.X - extraSpace.Width,
                                    anchorDZ.Bounds.Y, anchorDZ.Bounds.Width + (2 * extraSpace.Width), anchorDZ.Bounds.Height + extraSpace.Height);
                                else
                                    anchorDZ.Bounds = new Rectangle(anchorDZ.Bounds.X - extraSpace.Width,
                                    anchorDZ.Bounds.Y - extraSpace.Height, anchorDZ.Bounds.Width + (2 * extraSpace.Width), anchorDZ.Bounds.Height + (2 * extraSpace.Height));
                            }

                            AddDropZone(anchorDZ);
                        }
                    }
                    else if(Orientation == Orientation.Horizontal)
                    {
                        // Horizontal Composite Activity with child activities

                        int y = Top + contentBounds.Top + topPadding + LayoutConstants["HeaderToLinesGap"];
                        int zoneHeight = contentBounds.Height - topPadding - bottomPadding - LayoutConstants["HeaderToLinesGap"];
                        int spaceBetween = LayoutConstants["SpaceBetweenChildren_Horz"];

                        for (int i = 0; i <= children.Count; i++)
                        {
                            IDropZone lineDZ = CreateLineDropZone(this, i);
                                                        
                            if (i == 0)
                            {
                                // First
                                if (!RightToLeft)
                                {
                                    // In left-to-right mode the first zone runs from the block's
                                    // left edge to the first child.
                                    int width2 = locations[0].X - Left;
                                    lineDZ.Bounds = new Rectangle(Left, y, width2, zoneHeight);
                                }
                                else
                                {
                                    // In right-to-left mode the first child is rightmost, so the
                                    // first zone runs from its right edge to the block's right
                                    // edge.
                                    int width3 = Left + width - locations[0].X - children[0].Width;
                                    lineDZ.Bounds = new Rectangle(locations[0].X + children[0].Width, y, width3, zoneHeight);
                                }
                            }
                            else if (i == children.Count)
                            {
                                // Last
                                if (!RightToLeft)
                                {
                                    int right = Left + width;
                                    int posX4 = locations[children.Count - 1].X + (children[children.Count - 1].Width);
                                    int width5 = right - posX4;
                                    lineDZ.Bounds = new Rectangle(right - width5, y, width5, zoneHeight);
                                }
                                else
                                {
                                    int width5 = locations[i - 1].X - Left;
                                    lineDZ.Bounds = new Rectangle(Left, y, width5, zoneHeight);
                                }
                            }
                            else
                            {
                                // All other drop zones are spaced between children and are offset to the left by a little
                                if (!RightToLeft)
                                {
                                    var x = locations[i].X - spaceBetween;
                                    lineDZ.Bounds = new Rectangle(x, y, spaceBetween, zoneHeight);
                                }
                                else
                                {
                                    var x = locations[i].X + children[i].Width;
                                    lineDZ.Bounds = new Rectangle(x, y, spaceBetween, zoneHeight);
                                }
                            }

                            // Make the drop zones a bit easier to find by making them larger
                            if(extraSpace != Size.Empty)
                                lineDZ.Bounds = new Rectangle(lineDZ.Bounds.X - extraSpace.Width, 
                                    lineDZ.Bounds.Y - extraSpace.Height, lineDZ.Bounds.Width + (2 * extraSpace.Width), lineDZ.Bounds.Height + (2 * extraSpace.Height));

                            AddDropZone(lineDZ);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the visibility of the expand/collapse adornment.
        /// </summary>
        protected virtual void UpdateExpandCollapseAdornmentVisibility()
        {
            if (ExpandCollapseAdornment != null)
            {
                ExpandCollapseAdornment.Visible = (GetWorkflowUI() as CanvasUIBase)?.ShowExpandCollapseAdornment ?? true;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Creates the adornments for the activity.
        /// </summary>
        /// <returns>An adornment array.</returns>
        protected override IActivityUIAdornment[] CreateAdornments()
        {
            List<IActivityUIAdornment> adornments = new List<IActivityUIAdornment>(base.CreateAdornments());
            int width = UseCompactLayout ? 16 : (int)(new decimal(16) * ZoomLevel);

            ExpandCollapseAdornment = new ExpandCollapseAdornment(this);
            ExpandCollapseAdornment.Bounds = new Rectangle(0, 0, width, width);
            adornments.Add(ExpandCollapseAdornment);

            return adornments.ToArray();
        }

        /// <summary>
        /// Applies the layout update, specifically updating the child blocks.
        /// </summary>
        /// <param name="width">The new width of the activity block.</param>
        /// <param name="height">The new height of the activity block.</param>
        /// <param name="data">System.Object containing layout data.</param>
        protected override void ApplyLayoutUpdate(int width, int height, object data)
        {
            // Keep copies of original values, because the base functionality
            // does Invalidate calls which render Bounds values incorrect.
            int oldLeft = Left;
            int oldTop = Top;

            base.ApplyLayoutUpdate(width, height, data);

            if (data is Point[] childLocations)
            {
                // This assumes childLocations has one entry per child, which holds while no child
                // is added between layout and apply.
                for (int i = 0; i < children.Count; i++)
                {
                    // Clone original value because we'll need it for Invalidation.
                    Rectangle childBounds = children[i].Bounds;

                    children[i].Left = childLocations[i].X + (Left - oldLeft);
                    children[i].Top = childLocations[i].Y + (Top - oldTop);

                    // The child is invalidated at both its old and new bounds so that both areas
                    // repaint.
                    Invalidate(childBounds);
                    Invalidate(children[i].Bounds);
                }
            }
        }

        /// <summary>
        /// Draws the content of the activity.
        /// </summary>
        /// <param name="g">The graphics to use for drawing.</param>
        protected override void DrawContent(Graphics g)
        {
            base.DrawContent(g);

            if (IsExpanded)
            {
                // Draw Connecting Lines
                DrawConnectingLines(g, new decimal(10, 0, 0, false, 1), Point.Empty);

                // Draw children
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    IActivityUI child = children[i];
                    child.Draw(g);
                }
            }
        }

        /// <summary>
        /// Draws the line at the top of the expanded parent block.
        /// </summary>
        /// <param name="g">The graphic object to paint in.</param>
        /// <param name="scale">The scale to paint at.</param>
        /// <param name="origin">The origin point of the drawing.</param>
        /// <param name="drawArrowHeads">A boolean indicating whether to draw dark arrow heads onto the lines.</param>
        protected virtual void DrawTopmostLine(Graphics g, decimal scale, Point origin, bool drawArrowHeads)
        {
            var pen = GetConnectingLinePen(DrawConnectingLinesDashed, scale, ZoomLevel);
            var contentBounds = ComponentBounds["Contents"];
            // The block width is kept even by UpdateLayout, so Ceiling(Width / 2.0) - 1 is the
            // left pixel of the two centre columns. Example: width 120 gives an x offset of 59.
            var vertLineX = Left + (int)Math.Ceiling(Width / 2.0) - 1;
            var vertLineTopY = Top + contentBounds.Top + LayoutConstants["HeaderToLinesGap"];
            var topPadding = LayoutConstants["SpaceAboveChildren"];

            DrawingUtil.DrawLineScaled(g, scale, origin, pen, vertLineX, vertLineTopY, vertLineX, vertLineTopY + topPadding - 1);

            if (drawArrowHeads)
            {
                Size arrowBounds = new Size((int)(new decimal(6) * ZoomLevel), (int)(new decimal(6) * ZoomLevel));

                DrawingUtil.DrawArrowHead(g, ConnectingLineBrush, new Point(vertLineX, vertLineTopY + topPadding),
                    ArrowDirection.Down, arrowBounds.Height, arrowBounds.Width, 0, null);
            }
        }

        /// <summary>
        /// Draws the connecting lines between parent and children.
        /// </summary>
        /// <param name="g">The graphic object to paint in.</param>
		/// <param name="scale">The scale in decimal.</param>
        /// <param name="origin">The origin point of the drawing.</param>
		protected virtual void DrawConnectingLines(Graphics g, decimal scale, Point origin)
        {
            // Line geometry is in canvas units; DrawLineScaled maps them through scale and origin.
            // Arrow heads are drawn only at full scale, so 1.0 is the only scale where they can
            // appear.
            bool fullScale = scale == new decimal(10, 0, 0, false, 1); // 1.0m
            // For a disabled block, the empty non-compact case draws one continuous line instead
            // of the split line with a gap.
            bool showingArrows = (Activity.Enabled && !IsAncestorDisabled);
            bool showArrowHeads = !UseCompactLayout
                                    && fullScale
                                    && ZoomLevel >= new decimal(10, 0, 0, false, 1); // 1.0m;
            var pen = GetConnectingLinePen(DrawConnectingLinesDashed, scale, ZoomLevel);

            Rectangle contentBounds = ComponentBounds["Contents"];

            // The same centre formula is used for the parent and for every child, so vertical
            // lines meet exactly when the widths are even.
            int vertLineX = Left + (int)Math.Ceiling(Width / 2.0) - 1;
            int vertLineTopY = Top + contentBounds.Top + LayoutConstants["HeaderToLinesGap"];
            int vertLineBottomY = Top + contentBounds.Bottom;

            int topPadding = LayoutConstants["SpaceAboveChildren"];
            int bottomPadding = LayoutConstants["SpaceBelowChildren"];

            if (children.Count == 0)
            {
                // Composite activities with no children use a different 
                // arrangement of lines than a standard composite activity.

                if (!UseCompactLayout)
                {
                    // No children, not compact.
                    if (showingArrows && fullScale)
                    {
                        // Draw the topmost line without an arrowhead.
                        DrawTopmostLine(g, scale, origin, false);

                        // Draw a short vertical line at the bottom of the block.
                        DrawingUtil.DrawLineScaled(g, scale, origin, pen, vertLineX, vertLineBottomY - 1, vertLineX, vertLineBottomY - bottomPadding);
                    }
                    else
                    {
                        // Not drawing arrows, so draw a full line from beginning to end.
                        DrawingUtil.DrawLineScaled(g, scale, origin, pen, vertLineX, vertLineTopY, vertLineX, vertLineBottomY - 1);
                    }
                }
            }
            else if (children.Count == 1)
            {
                // Only one child is a different usage of these lines than a standard composite activity.

                // Draw the topmost line with an arrowhead.
                DrawTopmostLine(g, scale, origin, showArrowHeads);

                // Draw a vertical line from the end of the child activity to the bottom
                // of the composite activity block.
                DrawingUtil.DrawLineScaled(g, scale, origin, pen, vertLineX, vertLineBottomY, vertLineX, vertLineBottomY - bottomPadding);
            }
            else
            {
                // Standard Composite Activity

                if (Orientation == Orientation.Horizontal)
                {
                    IActivityUI bottommostChild = children[children.Count - 1];

                    int childVertLineX = children[0].Left + (int)Math.Ceiling(children[0].Width / 2.0) - 1;
                    int childVertLineX2 = bottommostChild.Left + (int)Math.Ceiling(bottommostChild.Width / 2.0) - 1;

                    // The horizontal rails sit halfway through the top and bottom padding.
                    // Example: padding 24 puts the upper rail 12 pixels below the line top.
                    int horLineTopY = vertLineTopY + (int)Math.Ceiling(topPadding / 2.0);
                    int horLineBottomY = vertLineBottomY - (int)Math.Ceiling(bottomPadding / 2.0);

                    // Draw a vertical line from the composite activity header to the first child block.
                    DrawingUtil.DrawLineScaled(g, scale, origin, ConnectingLinePenSolid, vertLineX, vertLineTopY, vertLineX, horLineTopY);

                    // Draw a horizontal line between the first and last child blocks at the middle of the vertSpacing.
                    DrawingUtil.DrawLineScaled(g, scale, origin, pen, childVertLineX, horLineTopY, childVertLineX2, horLineTopY);

                    // Draw a horizontal line between the first and last child blocks at the non middle of the lower vertSpacing.
                    DrawingUtil.DrawLineScaled(g, scale, origin, pen, childVertLineX, horLineBottomY, childVertLineX2, horLineBottomY);

                    // Draw a vertical line from the composite activity bottom bend to the last child block bend.
                    DrawingUtil.DrawLineScaled(g, scale, origin, ConnectingLinePenSolid, vertLineX, vertLineBottomY, vertLineX, horLineBottomY);

                    // Draw a vertical line between each child block.
                    foreach (IActivityUI child in children)
                    {
                        int childVertLine = child.Left + (int)Math.Ceiling(child.Width / 2.0) - 1;
                        DrawingUtil.DrawLineScaled(g, scale, origin, pen, childVertLine, horLineTopY, childVertLine, child.Top - 1);
                        // The bottom leg runs upward from the rail to the child's bottom edge.
                        DrawingUtil.DrawLineScaled(g, scale, origin, pen, childVertLine, horLineBottomY, childVertLine, child.Top + child.Height);

                        // Draw an arrow head pointing down into child blocks.
                        if (showArrowHeads)
                        {
                            int arrowHead = (int)(new decimal(6) * ZoomLevel);
                            DrawingUtil.DrawArrowHead(g, ConnectingLineBrush, new Point(childVertLine, child.Top),
                                ArrowDirection.Down, arrowHead, arrowHead, 0, null);
                        }
                    }
                }
                else
                {
                    /// First (topmost) Line
                    /// Draw the topmost line with an arrowhead.
                    DrawTopmostLine(g, scale, origin, showArrowHeads);

                    /// Middle Lines
                    foreach (IActivityUI child in children)
                    {
                        if (child != children[0])
                        {
                            // Get the bottom edge of the last child block.
                            int lastChildY = children[children.IndexOf(child) - 1].Top + children[children.IndexOf(child) - 1].Height;

                            // Draw a vertical line from the last child block to the next child block.
                            DrawingUtil.DrawLineScaled(g, scale, origin, ConnectingLinePenSolid, vertLineX, lastChildY, vertLineX, child.Top - 1);

                            // Draw an arrow head pointing down into child blocks.
                            if (showArrowHeads)
                            {
                                int arrowHead = (int)(new decimal(6) * ZoomLevel);
                                DrawingUtil.DrawArrowHead(g, ConnectingLineBrush, new Point(vertLineX, child.Top),
                                    ArrowDirection.Down, arrowHead, arrowHead, 0, null);
                            }
                        }
                    }

                    /// Last line
                    // Draw a vertical line from the end of the last child block to the bottom of the composite activity block.
                    DrawingUtil.DrawLineScaled(g, scale, origin, pen, vertLineX, vertLineBottomY, vertLineX, vertLineBottomY - bottomPadding);
                }
            }
        }

        /// <summary>
        /// Gets the width of the block based on its children.
        /// </summary>
        /// <returns>System.Int32.</returns>
        protected virtual int GetWidthBasedOnChildren()
        {
            int width = this.MinimumSize.Width;

            if (Orientation == Orientation.Horizontal)
            {
                // When we are horizontal, we add up the widths
                // of the children, accounting for the vertSpacing.
                width = Padding.Horizontal;

                for (int i = 0; i < children.Count; i++)
                {
                    width += children[i].Width;

                    if (i > 0)
                        width += LayoutConstants["SpaceBetweenChildren_Horz"];
                }
            }
            else
            {
                // When we are vertical, we need the width of the
                // widest child (or the MinimumLayoutSize.Width).
                int max = 0;

                foreach (IActivityUI child in children)
                    max = Math.Max(child.Width, max);

                width = Padding.Horizontal + max;
            }

            return width;
        }

        /// <summary>
        /// Updates the child block locations, with a horizontal orientation.
        /// </summary>
        /// <param name="width">The width of the activity block.</param>
        /// <param name="childLocations">An array of points to enclose the child locations.</param>
        /// <returns>The children height.</returns>
        protected virtual int UpdateChildLocationsHorizontally(int width, out Point[] childLocations)
        {
            childLocations = new Point[children.Count];

            int spaceBetween = LayoutConstants["SpaceBetweenChildren_Horz"];
            int max = 0;
            int averageWidth = 0;

            for (int i = 0; i < children.Count; i++)
            {
                max = Math.Max(children[i].Height, max);

                // Accumulate the total child block widths.
                bool last = (i == children.Count - 1);
                averageWidth += children[i].Width + ((last) ? 0 : spaceBetween);
            }

            // Determine the first start location of the child blocks.
            int x = Left + (int)Math.Ceiling((width - averageWidth) / 2.0) + (RightToLeft ? averageWidth : 0);
            int y = Top + ComponentBounds["Contents"].Top + LayoutConstants["HeaderToLinesGap"] + LayoutConstants["SpaceAboveChildren"];

            for (int i = 0; i < children.Count; i++)
            {
                // Center the child block to the maximum height.
                int childY = y + (max - children[i].Height) / 2;

                if (!RightToLeft)
                {
                    childLocations[i] = new Point(x, childY);
                    x += children[i].Width + spaceBetween;
                }
                else
                {
                    childLocations[i] = new Point(x - children[i].Width, childY);
                    x -= children[i].Width + spaceBetween;
                }
            }

            return max;
        }

        /// <summary>
        /// Updates the child block locations, with a vertical orientation.
        /// </summary>
        /// <param name="width">The width of the activity block.</param>
        /// <param name="childLocations">An array of points to enclose the child locations.</param>
        /// <returns>The children height.</returns>
        protected virtual int UpdateChildLocationsVertically(int width, out Point[] childLocations)
        {
            childLocations = new Point[children.Count];

            int spaceBetween = LayoutConstants["SpaceBetweenChildren_Vert"];
            int y = Top + ComponentBounds["Contents"].Top + LayoutConstants["SpaceAboveChildren"] + LayoutConstants["HeaderToLinesGap"];
            int averageHeight = 0;

            for (int i = 0; i < children.Count; i++)
            {
                // Center the child block to the maximum width.
                int childX = Left + (int)Math.Ceiling((width - children[i].Width) / 2.0);
                childLocations[i] = new Point(childX, y);

                y += children[i].Height + spaceBetween;

                // Accumulate the total child block heights.
                bool last = (i == children.Count - 1);
                // Gaps are counted between children only. Example: heights 40 and 60 with a gap of
                // 18 give 118.
                averageHeight += children[i].Height + ((last) ? 0 : spaceBetween);
            }

            return averageHeight;
        }

        /// <summary>
        /// Creates a drop zone that represents the space between this block and its children.
        /// </summary>
        /// <param name="target">The block that is the target of the drop.</param>
        /// <param name="index">The index at which the block will be dropped.</param>
        /// <returns>IDropZone.</returns>
        protected virtual IDropZone CreateLineDropZone(ICompositeActivityUI target, int index)
        {
            return new LineDropZone(target, index);
        }

        /// <summary>
        /// Adds a dropzone to the block.
        /// </summary>
        /// <param name="zone">The dropzone to add.</param>
        protected virtual void AddDropZone(IDropZone zone)
        {
            dropZones.Add(zone);
        }

        /// <summary>
        /// Removes a drop zone from the composite.
        /// </summary>
        /// <param name="zone">The zone to remove.</param>
        protected virtual void RemoveDropZone(IDropZone zone)
        {
            dropZones.Remove(zone);
        }

        /// <summary>
        /// Removes all dropzones from the block.
        /// </summary>
        protected virtual void ClearDropZones()
        {
            var zones = dropZones.ToArray();

            foreach (var dropZone in zones)
            {
                // Zones are disposed as they are dropped. A copy is iterated because the list
                // shrinks inside the loop.
                dropZone.Dispose();
                dropZones.Remove(dropZone);
            }
        }

        /// <summary>
        /// Called when the expanded state of the block has changed.
        /// </summary>
        protected virtual void OnExpandedChanged()
        {
            IWorkflowUI workflowUI = GetWorkflowUI();

            if (workflowUI != null && workflowUI.Workflow != null)
            {
                if (workflowUI.Workflow.UndoManager != null)
                {
                    string undoText = string.Format(
                        IsExpanded ? Resources.UndoTransaction_ActivityExpanded : Resources.UndoTransaction_ActivityCollapsed,
                        Activity.DisplayName);

                    // One transaction per toggle, so a single undo reverts the expand or collapse.
                    workflowUI.Workflow.UndoManager.BeginTransaction();
                    workflowUI.Workflow.UndoManager.Add(UndoOperation.ExpandedChanged, new UndoDataForExpandedChanged((ICompositeActivityProxyEx)Activity, IsExpanded));
                    workflowUI.Workflow.UndoManager.EndTransaction(undoText);
                }

                workflowUI.Workflow.UpdateActivity(Activity, "ExpandedChanged");
            }
        }

        /// <summary>
        /// Called when the right to left property changes.
        /// </summary>
        protected override void OnRightToLeftChanged()
        {
            base.OnRightToLeftChanged();

            if (ExpandCollapseAdornment != null)
                ExpandCollapseAdornment.RightToLeft = RightToLeft;

            foreach (IActivityUI child in children)
                child.RightToLeft = RightToLeft;
        }

        /// <summary>
        /// Updates the padding around this block.
        /// </summary>
        protected override void UpdatePadding()
        {
            // Layout is suspended so that setting Padding does not relayout; ResumeLayout(true)
            // runs one layout at the end.
            SuspendLayout();

            if (UseCompactLayout)
            {
                Padding = IsExpanded && (Orientation == Orientation.Horizontal)
                        ? new Padding(6, 1, 6, 1)
                        : new Padding(1, 1, 1, 1);
            }
            else
            {
                int horz = (int)(new decimal(12) * ZoomLevel);
                int vert = (int)(new decimal(8) * ZoomLevel);

                if (IsExpanded)
                    Padding = new Padding(horz, vert, horz, 0);
                else
                    Padding = new Padding(vert);
            }

            ResumeLayout(true);
        }

        /// <summary>
        /// Updates the layout constants based on the orientation of this block.
        /// </summary>
        protected override void UpdateConstants()
        {
            SuspendLayout();

            base.UpdateConstants();

            if (UseCompactLayout)
            {
                LayoutConstants["HeaderToLinesGap"] = 1;
                LayoutConstants["ExpandCollapseToImageGap"] = 2;

                if (Orientation == Orientation.Horizontal)
                {
                    LayoutConstants["SpaceBetweenChildren_Horz"] = 6;
                    // Only the spacing key for the current orientation exists. Reading the other
                    // key will fail until the orientation changes.
                    LayoutConstants.Remove("SpaceBetweenChildren_Vert");
                    LayoutConstants["SpaceAboveChildren"] = 12;
                    LayoutConstants["SpaceBelowChildren"] = 6;
                }
                else
                {
                    LayoutConstants.Remove("SpaceBetweenChildren_Horz");
                    LayoutConstants["SpaceBetweenChildren_Vert"] = 9;
                    LayoutConstants["SpaceAboveChildren"] = 9;
                    LayoutConstants["SpaceBelowChildren"] = 6;
                }
            }
            else
            {
                LayoutConstants["HeaderToLinesGap"] = (int)Math.Ceiling(new decimal(2) * ZoomLevel);
                LayoutConstants["ExpandCollapseToImageGap"] = (int)Math.Ceiling(new decimal(2) * ZoomLevel);

                if (Orientation == Orientation.Horizontal)
                {
                    LayoutConstants["SpaceBetweenChildren_Horz"] = (int)(new decimal(12) * ZoomLevel);
                    LayoutConstants.Remove("SpaceBetweenChildren_Vert");
                    LayoutConstants["SpaceAboveChildren"] = (int)(new decimal(24) * ZoomLevel);
                    LayoutConstants["SpaceBelowChildren"] = (int)(new decimal(12) * ZoomLevel) + 1; // This extra 1 is to match the connecting line pixels of when the compact layout is being used, for aesthetic reasons only.
                }
                else
                {
                    LayoutConstants.Remove("SpaceBetweenChildren_Horz");
                    LayoutConstants["SpaceBetweenChildren_Vert"] = (int)Math.Ceiling(new decimal(18) * ZoomLevel);
                    LayoutConstants["SpaceAboveChildren"] = (int)Math.Ceiling(new decimal(18) * ZoomLevel);
                    LayoutConstants["SpaceBelowChildren"] = (int)(new decimal(12) * ZoomLevel);
                }
            }

            ResumeLayout(true);
        }

        /// <summary>
        /// Sets inherited properties (e.g., the composite UI for composite activities)
        /// from this activity on the specified activity and all of its children.
        /// </summary>
        /// <param name="activityUI">The child activity UI to update.</param>
        protected virtual void SetInheritedProperties(IActivityUI activityUI)
        {
            // Settings are pushed down recursively so that a subtree added here matches this
            // block's compact mode, direction and zoom.
            if (activityUI is ISupportCompactLayout)
                ((ISupportCompactLayout)activityUI).UseCompactLayout = UseCompactLayout;

            activityUI.RightToLeft = RightToLeft;
            activityUI.ZoomLevel = ZoomLevel;

            if (activityUI is ICompositeActivityUI)
            {
                foreach (IActivityUI childActivity in ((ICompositeActivityUI)activityUI).Children)
                    SetInheritedProperties(childActivity);
            }
        }

        /// <summary>
        /// Determines whether all descendents (children activities recursively) are valid in the specified parent.
        /// </summary>
        /// <param name="parent">The composite activity to check.</param>
        /// <returns><see langword="true"/> if all the descendents are valid for the specified composite activity, <see langword="false"/>.</returns>
        /// <remarks>If <see langword="false"/> is returned we check if there are only warnings with descendents, and set <paramref name="onlyWarnings"/> accordingly.</remarks>
        protected virtual bool AreAllDescendentsValid(ICompositeActivityUI parent, out bool onlyWarnings)
        {
            onlyWarnings = true;

            foreach (IActivityUI child in parent.Children)
            {
                // Disabled children and their subtrees are ignored. The scan stops at the first
                // invalid descendant, so onlyWarnings reflects that one alone.
                if (child.Enabled && !child.Activity.IsValid)
                {
                    // Check if there are only warnings
                    onlyWarnings = onlyWarnings && !child.Activity.HasErrors;
                    return false;
                }
                
                if (child.Enabled && child is ICompositeActivityUI && !AreAllDescendentsValid((ICompositeActivityUI)child, out var hasOnlyWarnings))
                {
                    // Check if there are only warnings
                    onlyWarnings = onlyWarnings && hasOnlyWarnings;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Calculates the smallest integer that is not less than the specified nudge.
        /// </summary>
        /// <param name="value">The double value to ceil.</param>
        /// <returns>The smallest integer that is not less than the specified nudge.</returns>
        protected int Ceiling(double value)
        {
            return (int)Math.Ceiling(value);
        }

    }
}
