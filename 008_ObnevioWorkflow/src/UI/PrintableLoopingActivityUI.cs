/*
 * Prints a looping activity, with text sized to the printer's dpi and no backgrounds, highlights
 * or adornments drawn. DpiX and DpiY begin at -1, and UpdateLayout does nothing until both are
 * non-negative. Assigning them forwards the value to every printable child, and a new DpiY also
 * rebuilds the fonts at the current zoom. Measuring and drawing convert rectangles to pixels at
 * these dpi values, and children are made printable through ActivityUIFactory. The loop-back line
 * itself still comes from LoopingActivityUI.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;
using Obnevio.UI.Printing;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// This class is the same as <see cref="LoopingActivityUI"/> except uses the appropriate
    /// DPI for drawing the text and sizes the UI appropriately when printing.
    /// </summary>
    public class PrintableLoopingActivityUI : LoopingActivityUI, IPrintableActivityUI
    {

        #region Fields

        /// <summary>
        /// A negative dpi means not yet assigned, and layout is held back while either value is
        /// negative.
        /// </summary>
        private float dpiX = -1;
        private float dpiY = -1;
        /// <summary>
        /// These are replaced by UpdateFonts; the initial system font is never disposed there.
        /// </summary>
        private Font nameFont = SystemFonts.DefaultFont;
        private Font descriptionFont = SystemFonts.DefaultFont;

        #endregion Fields

        #region Constructors

        public PrintableLoopingActivityUI(ICompositeActivityProxyEx activity)
            : base(activity)
        {
            UpdatePadding();
        }

        #endregion Constructors

        #region Properties

        public override bool IsExpanded
        {
            get
            {
                // A loop with no children reports collapsed, so the loop-back line, which requires
                // IsExpanded, is not drawn for it.
                return base.IsExpanded && this.Children.Count > 0;
            }
            set
            {
                base.IsExpanded = value;
            }
        }

        public float DpiX
        {
            get { return dpiX; }
            set
            {
                // The value is forwarded only when it changes. Each IPrintableActivityUI child
                // gets the same value, so nested printable composites pass it further down.
                if (dpiX != value)
                {
                    dpiX = value;
                    foreach (IActivityUI child in Children)
                    {
                        if (child is IPrintableActivityUI)
                        {
                            ((IPrintableActivityUI)child).DpiX = dpiX;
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
                    // Fonts depend only on the vertical dpi, so they are rebuilt here and not in
                    // the DpiX setter.
                    UpdateFonts();
                    foreach (IActivityUI child in Children)
                    {
                        if (child is IPrintableActivityUI)
                        {
                            ((IPrintableActivityUI)child).DpiY = dpiY;
                        }
                    }
                }
            }
        }

        #endregion Properties

        #region Protected Members

        protected override Font NameFont
        {
            get
            {
                return nameFont;
            }
        }

        protected override Font DescriptionFont
        {
            get
            {
                return descriptionFont;
            }
        }

        protected override TextFormatFlags NameFlags
        {
            get
            {
                // This flag keeps the text within the clip already set on the Graphics.
                return base.NameFlags | TextFormatFlags.PreserveGraphicsClipping;
            }
        }

        protected override TextFormatFlags DescriptionFlags
        {
            get
            {
                return base.DescriptionFlags | TextFormatFlags.PreserveGraphicsClipping;
            }
        }

        public override void UpdateLayout()
        {
            // Text cannot be measured without both dpi values, so layout is deferred.
            if (DpiX < 0 || DpiY < 0)
                return;

            base.UpdateLayout();
        }

        protected override void OnZoomLevelChanged(decimal oldZoomLevel, decimal newZoomLevel)
        {
            // The fonts are updated first, so the base zoom handling works with fonts at the new
            // size.
            UpdateFonts();
            base.OnZoomLevelChanged(oldZoomLevel, newZoomLevel);
        }

        protected virtual void UpdateFonts()
        {
            // Fonts from an earlier call are disposed, but system fonts are not. In compact layout
            // the zoom passed to GetFont is fixed at 1, otherwise it is the current ZoomLevel.
            if (nameFont != null && !nameFont.IsSystemFont)
            {
                nameFont.Dispose();
            }
            nameFont = ActivityUIFactory.GetFont(base.NameFont, this.UseCompactLayout ? 1.0m : ZoomLevel, this.dpiY);

            if (descriptionFont != null && !descriptionFont.IsSystemFont)
            {
                descriptionFont.Dispose();
            }
            descriptionFont = ActivityUIFactory.GetFont(base.DescriptionFont, this.UseCompactLayout ? 1.0m : ZoomLevel, this.dpiY);
        }

        protected override IActivityUIAdornment[] CreateAdornments()
        {
            // Don't use adornments when printing
            IActivityUIAdornment[] adornments = base.CreateAdornments();
            // The expand/collapse adornment is hidden and the list is returned as built; nothing
            // is drawn from it, because DrawAdornments is empty.
            ExpandCollapseAdornment.Visible = false;
            return adornments;
        }

        protected override void DrawAdornments(Graphics g)
        {
            // do nothing
        }

        /// <summary>
        /// Background, hot and selection painting are all suppressed for print output.
        /// </summary>
        protected override void DrawBackground(Graphics g)
        {
            // do nothing
        }

        protected override void DrawHotIndicator(Graphics g)
        {
            // do nothing
        }

        protected override void DrawSelectionIndicator(Graphics g)
        {
            // do nothing
        }

        protected override Size MeasureText(string text, Size proposedSize, TextFormatFlags flags, bool useDescriptionFont)
        {
            // Sizes go to pixels at the current dpi for TextRenderer, and the result is turned
            // back into layout units.
            Size proposedSizeInPixels = LfPrintManager.ConvertToPixels(proposedSize, dpiX, dpiY);
            Size textSize = TextRenderer.MeasureText(text, useDescriptionFont ? DescriptionFont : NameFont, proposedSizeInPixels, flags);
            return LfPrintManager.ConvertToInches(textSize, dpiX, dpiY);
        }

        protected override int GetNameFontHeight()
        {
            // The dpi values are truncated, so for example 100.9 by 100.2 counts as 100 by 100 and
            // uses a direct measurement; other values fall back to the base height.
            if ((int)dpiX == 100 && (int)dpiY == 100)
            {
                return TextRenderer.MeasureText("Test", NameFont, new Size(Int32.MaxValue, Int32.MaxValue), NameFlags).Height;
            }
            return base.GetNameFontHeight();
        }

        protected override void DrawText(Graphics g, string text, Rectangle bounds, Color foreColor,
                                                TextFormatFlags flags, bool useDescriptionFont)
        {
            Rectangle boundsInPixels = LfPrintManager.ConvertToPixels(bounds, dpiX, dpiY);
            // Highlight colours would need a highlight background, so such text prints in black.
            if (foreColor == SystemColors.HighlightText)
            {
                // Don't want to draw highlighted text since we don't have a highlight background color.
                // Just draw it in black.
                foreColor = Color.Black;
            }
            TextRenderer.DrawText(g, text, useDescriptionFont ? DescriptionFont : NameFont, boundsInPixels, foreColor, Color.White, flags);
        }

        protected override IActivityUI CreateActivityUI(IActivityProxyEx child)
        {
            // Children take the current dpi; if it is still -1, the setters update them once real
            // values arrive.
            return ActivityUIFactory.CreatePrintableActivityUI(child, this.dpiX, this.dpiY);
        }

        protected override void DrawImage(Graphics g, Image image, Rectangle bounds)
        {
            // The source rectangle (-2,-2,width+2,height+2) includes two pixels beyond the
            // top-left of the image, shifting the picture toward the bottom right of bounds.
            g.DrawImage(image, bounds, 
                new Rectangle(-2, -2, image.Width + 2, image.Height + 2), GraphicsUnit.Pixel);
        }

        #endregion Protected Members
    }
}
