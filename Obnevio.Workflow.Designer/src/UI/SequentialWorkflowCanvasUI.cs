using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI.Printing;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The canvas of a sequential workflow: the workflow's name at the top and its activities in a
    /// column below it, joined by connecting lines. The canvas fills at least the pane showing it.
    /// </summary>
    [PrintableActivityUI(typeof(PrintableSequentialWorkflowCanvasUI))]
    public class SequentialWorkflowCanvasUI : CanvasUIBase, ICustomCommandHandler
    {
        public SequentialWorkflowCanvasUI(IWorkflow workflow)
            : base(workflow)
        {
        }

        /// <summary>
        /// Closes the canvas menu before the clicked item does its job: Mono's menu raises the
        /// click while it is still open and, once a dialog the item shows has taken the mouse
        /// away, never closes, so it stays on screen and keeps taking the clicks.
        /// </summary>
        bool ICustomCommandHandler.HandleContextMenuItemClicked(ContextMenuStrip contextMenu, IActivityUI target, ToolStripItem item)
        {
            if (!(item is ToolStripDropDownItem) || !((ToolStripDropDownItem)item).HasDropDownItems)
            {
                contextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
            }
            return HandleContextMenuItemClicked(contextMenu, target, item);
        }

        /// <summary>
        /// Lays the canvas out as a vertical composite (header, then the children centred below it
        /// in the Contents area), widened and lengthened to the pane; laid out again with the
        /// vertical scroll bar's width taken off when the children need more height than the pane.
        /// </summary>
        protected override void UpdateLayout(bool useVScrollBar)
        {
            decimal zoom = UseCompactLayout ? 1.0m : ZoomLevel;
            int imageSize = (int)(new decimal(16) * zoom);
            int imageAreaWidth = (Image != null) ? imageSize + LayoutConstants["ImageToNameGap"] : 0;

            int width = Math.Max(GetWidthBasedOnChildren(), MinimumSize.Width);
            Size nameArea = GetNameArea(width, imageAreaWidth, 2);
            width = Math.Max(width, nameArea.Width + imageAreaWidth + Padding.Horizontal);
            // an even width keeps the connecting lines on the centre of the canvas and its children
            width += width % 2;

            Size pane = Size.Empty;
            if (Container != null)
            {
                pane = Container.MinimumCanvasSize;
                if (useVScrollBar)
                {
                    pane.Width -= Container.VerticalScrollBar.Width;
                }
                pane.Width -= pane.Width % 2;
            }
            width = Math.Max(width, pane.Width);

            int headerWidth = imageAreaWidth + nameArea.Width;
            int headerHeight = Math.Max(nameArea.Height, Image != null ? imageSize : 0);
            int x = Padding.Left + (width - Padding.Horizontal - headerWidth) / 2;
            ComponentBounds["Image"] = (Image != null)
                ? new Rectangle(x + (RightToLeft ? headerWidth - imageSize : 0), Padding.Top + (headerHeight - imageSize) / 2, imageSize, imageSize)
                : Rectangle.Empty;
            ComponentBounds["Name"] = new Rectangle(x + (RightToLeft ? 0 : imageAreaWidth), Padding.Top + (headerHeight - nameArea.Height) / 2, nameArea.Width, nameArea.Height);
            ComponentBounds["Header"] = new Rectangle(x, Padding.Top, headerWidth, headerHeight);
            ComponentBounds.Remove("Description");

            // the children are placed from the top of Contents, so it is stored before and after
            Rectangle contents = new Rectangle(Padding.Left, Padding.Top + headerHeight, width - Padding.Horizontal, 0);
            ComponentBounds["Contents"] = contents;
            Point[] childLocations = null;
            // an empty workflow keeps three lines of room for the drop zone that takes the first activity
            int childrenHeight = DescriptionFont.Height * 3;
            if (Children.Count > 0)
            {
                childrenHeight = UpdateChildLocationsVertically(width, out childLocations);
            }
            contents.Height = LayoutConstants["SpaceAboveChildren"] + childrenHeight + LayoutConstants["SpaceBelowChildren"] + LayoutConstants["HeaderToLinesGap"];
            ComponentBounds["Contents"] = contents;

            int height = contents.Bottom + Padding.Vertical;
            bool needsVScrollBar = false;
            if (Container != null)
            {
                bool needsHScrollBar = Container.IsHorizontalScrollBarNeeded(width, useVScrollBar);
                needsVScrollBar = Container.IsVerticalScrollBarNeeded(height, needsHScrollBar);
                height = Math.Max(height, pane.Height - (needsHScrollBar ? Container.HorizontalScrollBar.Height : 0));
            }

            UpdateAdornments(width, height, childLocations);
            UpdateDropZones(width, height, childLocations);
            ApplyLayoutUpdate(width, height, childLocations);

            if (needsVScrollBar && !useVScrollBar)
            {
                UpdateLayout(true);
            }
        }

        /// <summary>
        /// The canvas is always expanded, so it shows no expand/collapse button.
        /// </summary>
        protected override void UpdateExpandCollapseAdornmentVisibility()
        {
            if (ExpandCollapseAdornment != null)
            {
                ExpandCollapseAdornment.Visible = false;
            }
        }
    }

    /// <summary>
    /// The canvas drawn for printing and image export: laid out in hundredths of an inch, drawn at
    /// the resolution given, with printable activity blocks and no selection or adornments.
    /// </summary>
    public class PrintableSequentialWorkflowCanvasUI : SequentialWorkflowCanvasUI, IPrintableActivityUI
    {
        private float dpiX = -1;
        private float dpiY = -1;
        private Font nameFont = SystemFonts.DefaultFont;
        private Font descriptionFont = SystemFonts.DefaultFont;

        public PrintableSequentialWorkflowCanvasUI(IWorkflow workflow, float dpiX, float dpiY)
            : base(workflow)
        {
            SuspendLayout();
            DpiX = dpiX;
            DpiY = dpiY;
            ResumeLayout(true);
        }

        public float DpiX
        {
            get { return dpiX; }
            set
            {
                if (dpiX != value)
                {
                    dpiX = value;
                    foreach (IActivityUI child in Children)
                    {
                        if (child is IPrintableActivityUI printableActivity)
                        {
                            printableActivity.DpiX = dpiX;
                        }
                    }
                }
            }
        }

        public float DpiY
        {
            get { return dpiY; }
            set
            {
                if (dpiY != value)
                {
                    dpiY = value;
                    UpdateFonts();
                    foreach (IActivityUI child in Children)
                    {
                        if (child is IPrintableActivityUI printableActivity)
                        {
                            printableActivity.DpiY = dpiY;
                        }
                    }
                }
            }
        }

        protected override Font NameFont
        {
            get { return nameFont; }
        }

        protected override Font DescriptionFont
        {
            get { return descriptionFont; }
        }

        public override void UpdateLayout()
        {
            // measuring converts between inches and pixels, so layout waits for both resolutions
            if (dpiX < 0 || dpiY < 0)
            {
                return;
            }
            base.UpdateLayout();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (!nameFont.IsSystemFont)
            {
                nameFont.Dispose();
            }
            if (!descriptionFont.IsSystemFont)
            {
                descriptionFont.Dispose();
            }
        }

        protected override void OnZoomLevelChanged(decimal oldZoomLevel, decimal newZoomLevel)
        {
            UpdateFonts();
            base.OnZoomLevelChanged(oldZoomLevel, newZoomLevel);
        }

        protected override IActivityUI CreateActivityUI(IActivityProxyEx child)
        {
            return ActivityUIFactory.CreatePrintableActivityUI(child, dpiX, dpiY);
        }

        protected override Size MeasureText(string text, Size proposedSize, TextFormatFlags flags, bool useDescriptionFont)
        {
            Size pixelSize = LfPrintManager.ConvertToPixels(proposedSize, dpiX, dpiY);
            Size measuredSize = TextRenderer.MeasureText(text, useDescriptionFont ? DescriptionFont : NameFont, pixelSize, flags);
            return LfPrintManager.ConvertToInches(measuredSize, dpiX, dpiY);
        }

        protected override void DrawText(Graphics g, string text, Rectangle bounds, Color foreColor, TextFormatFlags flags, bool useDescriptionFont)
        {
            TextRenderer.DrawText(g, text, useDescriptionFont ? DescriptionFont : NameFont, LfPrintManager.ConvertToPixels(bounds, dpiX, dpiY), Color.Black, Color.White, flags | TextFormatFlags.PreserveGraphicsClipping);
        }

        protected override void DrawSelectionIndicator(Graphics g)
        {
        }

        protected override void DrawHotIndicator(Graphics g)
        {
        }

        protected override void DrawAdornments(Graphics g)
        {
        }

        private void UpdateFonts()
        {
            if (!nameFont.IsSystemFont)
            {
                nameFont.Dispose();
            }
            nameFont = ActivityUIFactory.GetFont(base.NameFont, UseCompactLayout ? 1.0m : ZoomLevel, dpiY);
            if (!descriptionFont.IsSystemFont)
            {
                descriptionFont.Dispose();
            }
            descriptionFont = ActivityUIFactory.GetFont(base.DescriptionFont, UseCompactLayout ? 1.0m : ZoomLevel, dpiY);
        }
    }
}
