/*
 * Renders a single activity for printing. It keeps its own DPI pair and fonts. Setting DpiY
 * rebuilds both fonts from the base fonts, scaled by zoom and DPI, while DpiX is only stored.
 * Layout is skipped until both DPI values are non-negative. Measurement and text drawing convert
 * sizes through LfPrintManager using those values. Background, hot and selection indicators are
 * never drawn, and the execution-state adornment is the only one that can appear.
 */
using System.Drawing;
using System.Windows.Forms;

using Obnevio.UI.Printing;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    public class PrintableActivityUI : ActivityUI, IPrintableActivityUI
    {
        /// <summary>
        /// -1 marks the value as unset, and UpdateLayout does nothing while either DPI value is
        /// negative.
        /// </summary>
        private float dpiX = -1;

        private float dpiY = -1;

        /// <summary>
        /// Starts as a system font, so the first UpdateFonts call does not dispose it.
        /// </summary>
        private Font nameFont = SystemFonts.DefaultFont;

        private Font descriptionFont = SystemFonts.DefaultFont;

        public PrintableActivityUI(IActivityProxyEx activity)
            : base(activity)
        { }

        public float DpiX
        {
            get
            {
                return dpiX;
            }
            set
            {
                // Only the value is stored here, because font size is computed from dpiY alone.
                if (dpiX != value)
                {
                    dpiX = value;
                }
            }
        }

        public float DpiY
        {
            get
            {
                return dpiY;
            }
            set
            {
                if (dpiY != value)
                {
                    dpiY = value;
                    UpdateFonts();
                }
            }
        }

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

        //Note:  When printing, we don't want any clipping at all.  Otherwise, it is difficult to print FlowchartUIs and SearchDocActivityUIs.
        protected override TextFormatFlags NameFlags
        {
            get
            {
                return (base.NameFlags | TextFormatFlags.PreserveGraphicsClipping);
            }
        }

        protected override TextFormatFlags DescriptionFlags
        {
            get
            {
                return (base.DescriptionFlags | TextFormatFlags.PreserveGraphicsClipping);
            }
        }

        public override void UpdateLayout()
        {
            // Returning here keeps the -1 sentinel out of the size conversions. Layout only takes
            // effect on a call made after both setters have run.
            if ((dpiX < 0) || (dpiY < 0))
            {
                return;
            }

            //base will call MeasureText().
            base.UpdateLayout();
        }

        protected override void OnZoomLevelChanged(decimal oldZoomLevel, decimal newZoomLevel)
        {
            // Fonts are rebuilt before the base handles the change, so anything the base does in
            // response already sees fonts for the new zoom.
            UpdateFonts();
            base.OnZoomLevelChanged(oldZoomLevel, newZoomLevel);
        }

        protected virtual void UpdateFonts()
        {
            // Replaced fonts are disposed unless they are system fonts, such as the initial
            // SystemFonts.DefaultFont. Compact layout pins the scale at 1.0 whatever ZoomLevel is.
            if (nameFont != null && nameFont.IsSystemFont == false)
            {
                nameFont.Dispose();
            }

            nameFont = ActivityUIFactory.GetFont(
                base.NameFont,
                UseCompactLayout ? 1.0m : ZoomLevel,
                dpiY);

            if (descriptionFont != null && descriptionFont.IsSystemFont == false)
            {
                descriptionFont.Dispose();
            }

            descriptionFont = ActivityUIFactory.GetFont(
                base.DescriptionFont,
                UseCompactLayout ? 1.0m : ZoomLevel,
                dpiY);
        }

        protected override void DrawAdornments(Graphics g)
        {
            // The execution-state marker is drawn only when it exists and is visible, and the
            // parent exists and reports itself expanded.
            if (this.ExecutionStateAdornment != null &&
                this.ExecutionStateAdornment.Visible &&
                this.Parent != null &&
                this.Parent.IsExpanded)
            {
                this.ExecutionStateAdornment.Draw(g);
            }
        }

        protected override void DrawBackground(Graphics g)
        { }

        protected override void DrawHotIndicator(Graphics g)
        { }

        protected override void DrawSelectionIndicator(Graphics g)
        { }

        protected override System.Drawing.Size MeasureText(string text, Size proposedSize, TextFormatFlags flags, bool useDescriptionFont)
        {
            // Converts the proposed size to pixels with the stored DPI and measures with the print
            // font. The measured size is converted back with ConvertToInches before it returns to
            // the base layout.
            Size pixelSize = LfPrintManager.ConvertToPixels(proposedSize, dpiX, dpiY);
            Size measuredSize = TextRenderer.MeasureText(text, useDescriptionFont ? this.DescriptionFont : this.NameFont, pixelSize, flags);
            return LfPrintManager.ConvertToInches(measuredSize, dpiX, dpiY);
        }

        protected override int GetNameFontHeight()
        {
            // The casts truncate, so any DPI from 100.0 up to 100.99 on both axes takes this path.
            // It measures a sample string at unbounded size to get the line height from the print
            // font, and other DPI values defer to the base.
            if ((int)dpiX == 100 && (int)dpiY == 100)
            {
                return TextRenderer.MeasureText("Test", this.NameFont, new Size(int.MaxValue, int.MaxValue), this.NameFlags).Height;
            }
            else
            {
                return base.GetNameFontHeight();
            }
        }

        protected override void DrawText(Graphics g, string text, Rectangle bounds, Color foreColor, TextFormatFlags flags, bool useDescriptionFont)
        {
            Rectangle pixelBounds = LfPrintManager.ConvertToPixels(bounds, this.dpiX, this.dpiY);

            if (foreColor == SystemColors.HighlightText)
            {
                //If we aren't using black, the text won't show up in the printout.
                foreColor = Color.Black;
            }

            // The background is always white, and the bounds are the pixel-converted ones.
            TextRenderer.DrawText(g, text, useDescriptionFont ? this.DescriptionFont : this.NameFont, pixelBounds, foreColor, Color.White, flags);
        }

        protected override void DrawImage(Graphics g, Image image, Rectangle bounds)
        {
            Rectangle srcRect = new Rectangle(0, 0, image.Width, image.Height);

            // At any device DPI other than 100, the source rectangle shifts 2 pixels up and left
            // and grows by 2. A 32×32 image becomes (-2,-2,34,34), which covers -2 to 32 on each
            // axis.
            if ((int)g.DpiX != 100 || (int)g.DpiY != 100)
            {
                //We prefer when the high-resolution image looks a little too big versus a little too small (to fit evenly pixel color differences).
                srcRect = new Rectangle(-2, -2, srcRect.Width + 2, srcRect.Height + 2);
            }

            g.DrawImage(image, bounds, srcRect, GraphicsUnit.Pixel);
        }
    }
}
