/*
 * Prints and previews a block of summary text for a workflow summary page by overriding the hooks
 * of LfPrintManager. The object to print is cast to WorkflowSummaryPage to supply the display
 * name, the owner window and the right-to-left state. CreatePrintDocument combines that name into
 * a title, adds a shared bold title font, and wraps the stored text in a
 * WorkflowSummaryTextPrintDocument. The text is read only when a document is created, so SetText
 * affects later prints but not documents already built.
 */
using System.Drawing;
using Obnevio.ComponentModel;
using Obnevio.UI.Printing;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Obnevio.Workflow.UI.Canvas;
using System.Drawing.Printing;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Print preview and print manager for the workflow summary text.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "TitleFont is a readonly instance.")]
    public class WorkflowSummaryTextPrintManager : LfPrintManager
    {        
        /// <summary>
        /// Shared by all instances and created on first use; nothing here disposes it, so one font
        /// serves every print.
        /// </summary>
        private static Font titleFont;
        /// <summary>
        /// Gets the font used for title.
        /// </summary>
        private static Font TitleFont
        {
            get
            {
                if (titleFont == null)
                {
                    // 18-point bold in the system caption font family.
                    titleFont = new Font(SystemFonts.CaptionFont.FontFamily, 18, FontStyle.Bold);
                }
                return titleFont;
            }
        }

        private string text;
        /// <summary>
        /// Constructor for class text print manager
        /// </summary>
        /// <param name="text">Text to be printed </param>
        public WorkflowSummaryTextPrintManager(string text)            
        {
            this.text = text;  
        }

        /// <summary>
        /// Set the text to be printed
        /// </summary>
        /// <param name="newText">Text to be printed</param>
        public void SetText(string newText)
        {
            text = newText;
        }

        /// <inheritdoc />
        protected override string GetDisplayName(ISupportPrinting objectToPrint)
        {
            // The object must be a WorkflowSummaryPage, or the cast throws.
            return ((WorkflowSummaryPage)objectToPrint).RootActivity.DisplayName;
        }

        /// <inheritdoc />
        protected override IWin32Window GetOwnerWindow(ISupportPrinting objectToPrint)
        {
            // The page itself owns the print dialogs; any other object type makes this cast throw
            // InvalidCastException.
            return (WorkflowSummaryPage)objectToPrint;
        }

        /// <inheritdoc />
        protected override bool IsRightToLeft(ISupportPrinting objectToPrint)
        {
            // Only RightToLeft.Yes gives true; both No and Inherit give false.
            return ((WorkflowSummaryPage)objectToPrint).RightToLeft == RightToLeft.Yes;
        }

        /// <inheritdoc />
        protected override void OnBeforeShowingPrintPreviewDialog(LfPrintPreviewDialog dialog, ISupportPrinting objectToPrint)
        {
            base.OnBeforeShowingPrintPreviewDialog(dialog, objectToPrint);

            // Insets the preview 50 pixels from each side of the main form, e.g. form bounds (0,
            // 0, 1000, 800) give dialog bounds (50, 50, 900, 700).
            Rectangle bounds = DUIManagerBase.Instance.Form.Bounds;
            dialog.Bounds = new Rectangle(bounds.X + 50, bounds.Y + 50, bounds.Width - 100, bounds.Height - 100);
        }
        /// <inheritdoc />
        protected override LfPrintDocument CreatePrintDocument(ISupportPrinting objectToPrint, int currentPage, bool rightToLeft)
        {
            TextPrintOptions options = new TextPrintOptions();

            // The same title string also becomes the document name below.
            options.Title = string.Format(Resources.PrintSummaryTitleFormat, GetDisplayName(objectToPrint));
            options.TitleFont = TitleFont;
            // Adds 10 pixels below the title and nothing on the other sides.
            options.TitlePadding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            options.RightToLeft = rightToLeft;

            return new WorkflowSummaryTextPrintDocument(objectToPrint, text, options, currentPage, rightToLeft) { DocumentName = options.Title };
        }
        /// <inheritdoc />
        public override PageSettings CreateDefaultPageSettings()
        {
            PrinterSettings printerSettings = new PrinterSettings();
            printerSettings.Collate = true;
            printerSettings.PrintRange = PrintRange.AllPages;
            // Cloning means the margin change below leaves the printer's own default page settings
            // unchanged.
            PageSettings pageSettings = (PageSettings)printerSettings.DefaultPageSettings.Clone();
            pageSettings.PrinterSettings = printerSettings;
            // Margins are in hundredths of an inch, so each side gets half an inch.
            pageSettings.Margins = new Margins(50, 50, 50, 50);
            return pageSettings;
        }

    }
}
