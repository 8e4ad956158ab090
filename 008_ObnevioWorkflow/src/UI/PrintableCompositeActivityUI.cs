/*
 * Prints a composite activity by mirroring the single-activity printable view, and it also manages
 * the child views. Setting DpiX or DpiY to a new value stores it and passes it to every child that
 * implements IPrintableActivityUI, so one assignment on the root reaches the whole printable tree.
 * DpiY also rebuilds this node's fonts. Children created later are built through ActivityUIFactory
 * with the current DPI values. Layout waits until both values are non-negative, no adornments are
 * drawn, and a composite with no children reports itself collapsed.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using Obnevio.UI.Printing;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    public class PrintableCompositeActivityUI : CompositeActivityUI, IPrintableActivityUI
    {
        /// <summary>
        /// -1 means not yet set. UpdateLayout returns early while either value is negative, and
        /// CreateActivityUI hands these same values to new children.
        /// </summary>
        private float dpiX = -1;

        private float dpiY = -1;

        /// <summary>
        /// UpdateFonts never disposes this initial system font; it only disposes replaced fonts
        /// that are not system fonts.
        /// </summary>
        private Font nameFont = SystemFonts.DefaultFont;

        private Font descriptionFont = SystemFonts.DefaultFont;

        public PrintableCompositeActivityUI(ICompositeActivityProxyEx activity)
            : base(activity)
        {
            this.UpdatePadding();
        }

        public PrintableCompositeActivityUI(ICompositeActivityProxyEx activity, Orientation orientation)
            : base(activity)
        {
            // Matches the one-argument constructor except that Orientation is assigned before the
            // padding update.
            this.Orientation = orientation;
            this.UpdatePadding();
        }

        public override bool IsExpanded
        {
            get
            {
                // Reports collapsed whenever there are no children, even if the base flag is set.
                // The setter still writes the base flag as given.
                return base.IsExpanded && this.Children.Count > 0;
            }
            set
            {
                base.IsExpanded = value;
            }
        }

        public float DpiX
        {
            get
            {
                return dpiX;
            }
            set
            {
                // The equality check stops repeated assignments from walking the child list again.
                // Children that are not printable keep their own DPI.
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
            get
            {
                return dpiY;
            }
            set
            {
                if (dpiY != value)
                {
                    dpiY = value;
                    // Only DpiY triggers a font rebuild, both here and in each printable child it
                    // reaches.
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
            // Setting DPI on this node also sets it on its printable children, so one pair of
            // assignments is enough before layout takes effect down the tree.
            if ((dpiX < 0) || (dpiY < 0))
            {
                return;
            }

            //base will call MeasureText().
            base.UpdateLayout();
        }

        protected override void OnZoomLevelChanged(decimal oldZoomLevel, decimal newZoomLevel)
        {
            UpdateFonts();
            base.OnZoomLevelChanged(oldZoomLevel, newZoomLevel);
        }

        protected virtual void UpdateFonts()
        {
            if (nameFont != null && nameFont.IsSystemFont == false)
            {
                nameFont.Dispose();
            }

            // In compact layout the scale is 1.0; otherwise it follows ZoomLevel. In both cases
            // the font is sized with dpiY.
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

        protected override IActivityUIAdornment[] CreateAdornments()
        {
            IActivityUIAdornment[] adornments = base.CreateAdornments();
            // The base adornments are kept, but the expand/collapse toggle is hidden, and
            // DrawAdornments below draws nothing.
            this.ExpandCollapseAdornment.Visible = false;

            return adornments;
        }

        protected override void DrawAdornments(Graphics g)
        { }

        protected override void DrawBackground(Graphics g)
        { }

        protected override void DrawHotIndicator(Graphics g)
        { }

        protected override void DrawSelectionIndicator(Graphics g)
        { }

        protected override Size MeasureText(string text, Size proposedSize, TextFormatFlags flags, bool useDescriptionFont)
        {
            // Converts the proposed size to pixels with the stored DPI, measures with the print
            // font, and converts the result back with ConvertToInches.
            Size pixelSize = LfPrintManager.ConvertToPixels(proposedSize, dpiX, dpiY);
            Size measuredSize = TextRenderer.MeasureText(text, useDescriptionFont ? this.DescriptionFont : this.NameFont, pixelSize, flags);
            return LfPrintManager.ConvertToInches(measuredSize, dpiX, dpiY);
        }

        protected override int GetNameFontHeight()
        {
            // A truncated DPI of exactly 100 on both axes measures a sample string at unbounded
            // size. Any other DPI uses the base height.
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

            // Draws in pixel bounds on a white background.
            TextRenderer.DrawText(g, text, useDescriptionFont ? this.DescriptionFont : this.NameFont, pixelBounds, foreColor, Color.White, flags);
        }

        protected override IActivityUI CreateActivityUI(IActivityProxyEx child)
        {
            // New children get this node's current DPI when they are created, so they are ready to
            // print without waiting for the next DPI change.
            return ActivityUIFactory.CreatePrintableActivityUI(child, dpiX, dpiY);
        }

        protected override void DrawImage(Graphics g, Image image, Rectangle bounds)
        {
            // Unlike the single-activity view, this always uses the enlarged source rectangle. For
            // example, a 16×16 image is sampled from (-2,-2) with size 18×18.
            g.DrawImage(image, bounds, new Rectangle(-2, -2, image.Width + 2, image.Height + 2), GraphicsUnit.Pixel);
        }
    }
}
